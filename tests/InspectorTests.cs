using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using App;
using Xunit;

namespace Tests;

public sealed class InspectorTests
{
    // The profile editor selects the profile's method among these, and throws when it is missing.
    [Fact]
    public void DefaultModesOfferEveryCaptureMethod()
    {
        Assert.Equal(Enum.GetValues<CaptureMethod>().OrderBy(m => m), DefaultModes.eyq().OrderBy(m => m));
    }

    [Fact]
    public void ReportCountsUseTheGivenFormat()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal("1,234", ReportModels.kjl(1234, "N0"));
            Assert.Equal("1234", ReportModels.kjl(1234, ""));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // OverlayWindow4 tags a row with its code's alias, matched whatever the case.
    [Fact]
    public void KeyAliasesIgnoreCase()
    {
        Assert.True(KeyAliases.njd(StringTable.obq(-942700432).ToUpperInvariant(), out var alias));
        Assert.Equal(StringTable.obq(-942698621), alias);
        Assert.False(KeyAliases.njd("no such key", out alias));
        Assert.Equal(string.Empty, alias);
    }

    [Fact]
    public void ColorSchemeCopyIsIndependent()
    {
        var scheme = new ColorScheme { BackgroundColor = "#000000" };
        var copy = scheme.dbe();
        copy.BackgroundColor = "#FFFFFF";
        Assert.Equal("#000000", scheme.BackgroundColor);
    }

    // The inspector names ids through RemoteConfig; its tables load from the server the base
    // address points at, here a small server on this machine.
    [Fact]
    public async Task RemoteConfigLoadsOnLookupAndReloadsForAnotherSource()
    {
        var reply = Tables("Sword", "Hilt");
        var requests = 0;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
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
        UrlBuilder.BaseAddress = $"http://127.0.0.1:{port}/";
        try
        {
            // Nothing has loaded yet: the first lookup asks for the load and answers later.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (RemoteConfig.LookupItemName(7) == null && DateTime.UtcNow < deadline)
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

    // The inspector posts its payload with these options: keys it does not name are snake_case.
    [Fact]
    public void PayloadKeysAreSnakeCase()
    {
        Assert.Equal("{\"target_id\":3,\"item_name\":\"x\"}", JsonOptionsCache.Serialize(new Payload(), null));
    }

    sealed class Payload
    {
        public uint TargetId { get; set; } = 3;
        [System.Text.Json.Serialization.JsonPropertyName("item_name")]
        public string Name { get; set; } = "x";
    }
}
