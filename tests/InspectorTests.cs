using System.Net;
using System.Text;
using App;
using Xunit;

namespace Tests;

[Collection(nameof(UrlBuilder.BaseAddress))]
public sealed class InspectorTests
{
    // The inspector names ids through RemoteConfig; its tables load from the server the base
    // address points at, here a small server on this machine.
    [Fact]
    public async Task RemoteConfigLoadsOnLookupAndReloadsForAnotherSource()
    {
        var reply = Tables("Sword", "Hilt");
        var requests = 0;
        var (listener, url) = LocalHttp.Listen("/");
        using var server = listener;
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                Interlocked.Increment(ref requests);
                var body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        });
        UrlBuilder.BaseAddress = url;
        try
        {
            // Nothing has loaded yet: the first lookup asks for the load and answers once all tables are in.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while ((RemoteConfig.LookupItemName(7) == null || !RemoteConfig.Counts().Available) && DateTime.UtcNow < deadline)
                await Task.Delay(50);
            Assert.Equal("Sword", RemoteConfig.LookupItemName(7));
            Assert.Equal("Hilt", RemoteConfig.LookupPartName(9));
            Assert.Equal("Label5", RemoteConfig.LookupLabel(5));
            Assert.Equal("A", RemoteConfig.Find(5)?.GetGrade());
            Assert.Equal(2.5, RemoteConfig.FindItem(7)?.Weight);
            Assert.Null(RemoteConfig.LookupPartName(8));
            Assert.Null(RemoteConfig.LookupSocketName(9));
            var loads = requests;

            // Loaded tables answer without asking again; another source clears and reloads them.
            Assert.True(await RemoteConfig.ReloadAsync());
            Assert.Equal(loads, requests);
            reply = Tables("Axe", "Blade");
            var other = new ZoneRecord("TEST", false, "TEST", 1, string.Empty, string.Empty, "UTC", TimeSpan.Zero, new TagFilter("TEST", default), default);
            Assert.True(await RemoteConfig.ReloadAsync(other));
            Assert.Equal("Axe", RemoteConfig.LookupItemName(7));
            Assert.Equal("Blade", RemoteConfig.LookupPartName(9));
        }
        finally
        {
            UrlBuilder.BaseAddress = null;
            listener.Stop();
        }
    }

    static string Tables(string item, string part) =>
        $$"""
        {"{{StringTable.obq(-942979146)}}": [{"id": 7, "name": "{{item}}", "title": "{{item}}", "weight": 2.5}],
         "{{StringTable.obq(-942979129)}}": [{"id": 5, "name": "Label5", "detail": "A"}],
         "{{StringTable.obq(-942979161)}}": [{"id": 9, "name": "{{part}}"}, {"id": 0, "name": "none"}]}
        """;
}
