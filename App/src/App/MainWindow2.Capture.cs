using System.Threading;
using System.Threading.Tasks;

namespace App
{
    public sealed partial class MainWindow2
    {
        /// <summary>
        /// Hands the capture monitor's messages to HandleMessage as combat events, while the monitor
        /// made with this offset is still the current one; messages that are no combat event are
        /// passed over.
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
