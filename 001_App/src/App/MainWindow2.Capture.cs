using System.Threading;
using System.Threading.Tasks;

namespace App
{
    public sealed partial class MainWindow2
    {
        /// <summary>
        /// Hands the capture's messages to HandleMessage as combat events, for as long as
        /// busyCounter still holds the value it had when the capture was made; messages that are no
        /// combat event are passed over.
        /// </summary>
        private sealed class OwnedOffsetCapture
        {
            public MainWindow2 Owner;

            public int Offset;

            public Task InvokeAsync(string message)
            {
                if (Volatile.Read(ref Owner.busyCounter) == Offset && CombatEventParser.TryParseJsonEvent(message, Owner.settings, out CombatEventParser.CombatEvent combatEvent, out _))
                {
                    Owner.HandleMessage(combatEvent);
                }
                return Task.CompletedTask;
            }
        }
    }
}
