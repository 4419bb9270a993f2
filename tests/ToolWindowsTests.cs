using System.Net;
using System.Text;
using Xunit;

namespace Tests;

public sealed class ToolWindowsTests
{
    // A server on this machine answers every probe with its time, or with an error status.
    private static (HttpListener Listener, string Url) StartTimeServer(Func<long?> serverMilliseconds)
    {
        var (listener, url) = LocalHttp.Listen("/time/");
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                long? value = serverMilliseconds();
                context.Response.StatusCode = value.HasValue ? 200 : 500;
                byte[] body = Encoding.UTF8.GetBytes(value.HasValue ? $"{{\"UnixTimeMilliseconds\":{value}}}" : "{}");
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        return (listener, url);
    }

    // The timeline shows the server's time: after a sync the clock runs an hour ahead with a server that does.
    [Fact]
    public async Task ServerClockFollowsTheServerAfterSync()
    {
        var (listener, url) = StartTimeServer(() => DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeMilliseconds());
        try
        {
            var clock = new ServerClock(url);
            Assert.InRange((clock.qfj() - DateTimeOffset.UtcNow).TotalSeconds, -2, 2);
            Assert.True(await clock.qfj(CancellationToken.None));
            Assert.InRange((clock.qfj() - DateTimeOffset.UtcNow.AddHours(1)).TotalSeconds, -2, 2);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public async Task ServerClockKeepsTheLocalTimeWhenEveryProbeFails()
    {
        var (listener, url) = StartTimeServer(() => null);
        try
        {
            var clock = new ServerClock(url);
            Assert.False(await clock.qfj(CancellationToken.None));
            Assert.InRange((clock.qfj() - DateTimeOffset.UtcNow).TotalSeconds, -2, 2);
        }
        finally
        {
            listener.Stop();
        }
    }
}
