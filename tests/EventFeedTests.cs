using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using App;
using Xunit;
using static App.CombatEventParser;

namespace Tests;

// The event feed: JSON messages captured from the server's TCP traffic (live, on the loopback
// device: the tests need libpcap and the right to capture), the search for the port that carries
// them, and the combat events and server messages parsed from them.
[Collection(nameof(UrlBuilder.BaseAddress))]
public sealed class EventFeedTests
{
    private static readonly string CodeSection = StringTable.Get(-943352443);

    // The profile maps each kind's key in the code section to a code; the test uses 1, 2, ...
    private static AppSettings ProfileWithCodes(params int[] keyIds)
    {
        var profile = new AppSettings();
        for (int i = 0; i < keyIds.Length; i++)
            profile.WriteInt(CodeSection, StringTable.Get(keyIds[i]), i + 1);
        return profile;
    }

    private static string Message(int code, byte[] payload, double? seconds = 1700000000.25, long sequence = 77)
    {
        var message = new Dictionary<string, object> { [StringTable.Get(-943392716)] = code, [StringTable.Get(-943395188)] = sequence, ["payload"] = Convert.ToBase64String(payload) };
        if (seconds.HasValue)
            message[StringTable.Get(-943395153)] = seconds.Value;
        return JsonSerializer.Serialize(message);
    }

    private static byte[] Bytes(int length, params (int Offset, object Value)[] fields)
    {
        byte[] bytes = new byte[length];
        foreach (var (offset, value) in fields)
        {
            byte[] field = value switch
            {
                uint v => BitConverter.GetBytes(v),
                int v => BitConverter.GetBytes(v),
                long v => BitConverter.GetBytes(v),
                ulong v => BitConverter.GetBytes(v),
                float v => BitConverter.GetBytes(v),
                byte v => new[] { v },
                byte[] v => v,
                _ => throw new ArgumentException(value.ToString()),
            };
            field.CopyTo(bytes, offset);
        }
        return bytes;
    }

    [Fact]
    public void EachEventKindParsesFromItsPayload()
    {
        int[] keys = { -943346289, -943346259, -943346208, -943346428, -943346391, -943346351, -943039386, -943041642, -943041597, -943041552, -943041746, -943041706 };
        AppSettings profile = ProfileWithCodes(keys);
        byte[] fingerprint = { 1, 2, 3, 4, 5, 6, 7, 0xAB };
        byte[] buff = Bytes(36, (0, 7UL), (8, fingerprint), (16, 1234u), (20, 10f), (24, 2u), (28, 9UL));
        var cases = new (EventKind Kind, byte[] Payload, Func<CombatEvent, object> Read, object Expected)[]
        {
            (EventKind.Attack, Bytes(31, (0, 7u), (8, 9u), (16, 5u), (20, 100u), (24, (byte)1)), e => (e.TargetId, e.Damage, e.HitFlags[StringTable.Get(-943344227)]), (9u, 100u, 1)),
            (EventKind.Action, Bytes(19, (0, 7u), (8, 3), (12, Encoding.UTF8.GetBytes("Bob")), (15, 42u)), e => (e.ActionName, e.SkillId), ("Bob", 42u)),
            (EventKind.SelfDamage, Bytes(20, (0, 7u), (8, 9u), (16, 50u)), e => (e.TargetId, e.Amount), (9u, 50L)),
            (EventKind.BuffStart, buff, e => (e.BuffId, e.Duration, e.Flags, e.TargetId), (1234u, 10f, 2u, 9u)),
            (EventKind.BuffEnd, Bytes(16, (0, 7u), (8, fingerprint)), e => e.Fingerprint, BitConverter.ToString(fingerprint).Replace(StringTable.Get(-943325917), "").ToLowerInvariant()),
            (EventKind.BuffUpdate, buff, e => e.GetAuraId(), 1234u),
            (EventKind.BreakOn, Bytes(16, (0, 9u), (8, 3u), (12, 0.5f)), e => (e.BreakValue, e.BreakRatio), (3u, 0.5f)),
            (EventKind.BreakOff, Bytes(4, (0, 9u)), e => e.TargetId, 9u),
            (EventKind.BreakCheck, Bytes(13, (0, 9u), (8, 0.25f), (12, (byte)1)), e => (e.CheckValue, e.IsBroken), (0.25f, true)),
            (EventKind.BreakMaximumUpdate, Bytes(16, (0, 9u), (8, 1000L)), e => e.BreakMaximum, 1000L),
            (EventKind.ShieldUpdate, Bytes(24, (0, 9u), (8, 5L), (16, 10L)), e => (e.Shield, e.ShieldMaximum), (5L, 10L)),
            (EventKind.ImmuneUpdate, Bytes(13, (0, 9u), (8, 2)), e => (e.ImmuneFlags, e.IsImmune), (2, true)),
        };
        for (int i = 0; i < cases.Length; i++)
        {
            var (kind, payload, read, expected) = cases[i];
            Assert.True(TryParseJsonEvent(Message(i + 1, payload), profile, out CombatEvent e, out string error), kind + ": " + error);
            Assert.Equal((kind, (uint)(i + 1), 77L), (e.Kind, e.EventCode, e.Sequence));
            Assert.Equal(expected, read(e));
        }
        Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20, 250, DateTimeKind.Utc), TryParseJsonEvent(Message(1, cases[0].Payload), profile, out CombatEvent timed, out _) ? timed.Timestamp.ToUniversalTime() : default);
    }

    [Fact]
    public void TruncatedOrUnknownEventsAreRefusedWithTheirError()
    {
        AppSettings profile = ProfileWithCodes(-943346289, -943346259);
        Assert.False(TryParseJsonEvent(Message(1, new byte[30]), profile, out CombatEvent attack, out string error));
        Assert.Equal($"{StringTable.Get(-943041667)}30{StringTable.Get(-943354240)}", error);
        Assert.Equal(EventKind.Unknown, attack.Kind);
        Assert.False(TryParseJsonEvent(Message(3, new byte[40]), profile, out _, out error));
        Assert.Equal(StringTable.Get(-943391492), error);
        // Every offset an action was tried at is named in its error, not only the last one.
        Assert.False(TryParseJsonEvent(Message(2, new byte[12]), profile, out _, out error));
        foreach (int offset in new[] { 0, 2, 4 })
            Assert.Contains($"{StringTable.Get(-943041859)}{offset}{StringTable.Get(-943353952)}", error);
    }

    [Fact]
    public void AnEventWithoutATimeGetsTheEpochOnTheJsonPathAndNowOnTheLegacyPath()
    {
        AppSettings profile = ProfileWithCodes(-943346259);
        using JsonDocument document = JsonDocument.Parse(Message(1, Bytes(19, (0, 7u), (8, 3), (12, Encoding.UTF8.GetBytes("Bob"))), seconds: null));
        DateTime before = DateTime.Now;
        Assert.True(TryParseJsonElement(document.RootElement, profile, out CombatEvent json, out _));
        Assert.True(TryParseLegacyEvent(document.RootElement, 1, out CombatEvent legacy, out _, RegionBuild.LegacyPreJuly16, false));
        Assert.Equal(DateTimeOffset.UnixEpoch.LocalDateTime, json.Timestamp);
        Assert.InRange(legacy.Timestamp, before, DateTime.Now);
    }

    [Fact]
    public void RegionalBuildsReadTheRegionalActionLayout()
    {
        // An 8-byte source, the UTF-16 name's byte length, the name, then the 29-byte trailer.
        byte[] payload = Bytes(45, (0, 7UL), (8, 4), (12, Encoding.Unicode.GetBytes("ab")), (24, 1.5f), (28, 2.5f), (33, 9UL), (41, 42u));
        using JsonDocument document = JsonDocument.Parse(Message(1, payload));
        Assert.True(TryParseLegacyEvent(document.RootElement, 1, out CombatEvent action, out string error, RegionBuild.KoreaOct15, true), error);
        Assert.Equal(("ab", 7u, 9u, 42u, 1.5f), (action.ActionName, action.SourceId, action.TargetId, action.SkillId, action.PositionX));
        Assert.False(TryParseLegacyEvent(document.RootElement, 1, out _, out _, RegionBuild.KoreaOct15, false));
    }

    // A server on 127.0.0.1 that sends each message in the list in turn, split across writes.
    private static async Task ServeAsync(TcpListener listener, Func<int, string> message, int count, int pauseMs, CancellationToken cancel)
    {
        using TcpClient client = new TcpClient();
        Task connecting = client.ConnectAsync(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port, cancel).AsTask();
        using Socket server = await listener.AcceptSocketAsync(cancel);
        await connecting;
        server.NoDelay = true;
        for (int i = 0; i < count && !cancel.IsCancellationRequested; i++)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message(i) + "\n");
            await server.SendAsync(bytes.AsMemory(0, bytes.Length / 2), cancel);
            await Task.Delay(pauseMs / 2, cancel);
            await server.SendAsync(bytes.AsMemory(bytes.Length / 2), cancel);
            await Task.Delay(pauseMs / 2, cancel);
        }
    }

    private static string CodeMessage(int code, int number) => $"{{\"{StringTable.Get(-943392716)}\": {code}, \"n\": {number}}}";

    // The start-up flow fills the profile's code table from the zone's catalog (here served on
    // 127.0.0.1); the capture then hands each message of the port, in order, to the parser: one
    // split over two writes, one sent after unreadable bytes, and one on the FIN segment.
    [Fact]
    public async Task TheCatalogsCodesLetCapturedEventsParseInOrder()
    {
        var (catalogServer, url) = LocalHttp.Listen("/");
        using var catalogListener = catalogServer;
        _ = Task.Run(async () =>
        {
            HttpListenerContext context = await catalogServer.GetContextAsync();
            await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes($"[{{\"itemName\": \"{StringTable.Get(-943346289)}\", \"count\": 11}}, {{\"itemName\": \"{StringTable.Get(-943346259)}\", \"count\": 12}}]"));
            context.Response.Close();
        });
        UrlBuilder.BaseAddress = url;
        NameIndex? catalog;
        try
        {
            catalog = await CatalogReader.ParseCatalogAsync(null, null);
        }
        finally
        {
            UrlBuilder.BaseAddress = null;
        }
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var profile = new AppSettings { ListenPort = ((IPEndPoint)listener.LocalEndpoint).Port };
        catalog!.WriteTo(profile, CodeSection);

        var received = new List<CombatEvent>();
        var done = new TaskCompletionSource();
        var monitor = new NetworkCaptureMonitor(profile, async message =>
        {
            await Task.Delay(20); // a slow handler still gets the messages one at a time, in order
            lock (received)
            {
                if (TryParseJsonEvent(message, profile, out CombatEvent e, out _))
                    received.Add(e);
                if (received.Count == 3)
                    done.TrySetResult();
            }
        }, _ => { }, null);
        monitor.Start("lo");
        try
        {
            byte[] attack = Encoding.UTF8.GetBytes(Message(11, Bytes(31, (0, 7u), (8, 9u), (20, 100u)), sequence: 1) + "\n");
            using TcpClient client = new TcpClient();
            Task connecting = client.ConnectAsync(IPAddress.Loopback, profile.ListenPort);
            using Socket server = await listener.AcceptSocketAsync();
            await connecting;
            server.NoDelay = true;
            foreach (byte[] part in new[] { attack[..(attack.Length / 2)], attack[(attack.Length / 2)..], Encoding.UTF8.GetBytes("xx}{" + Message(12, Bytes(19, (0, 7u), (8, 3), (12, Encoding.UTF8.GetBytes("Bob"))), sequence: 2)) })
            {
                await server.SendAsync(part);
                await Task.Delay(100);
            }
            server.SetRawSocketOption(6, 3, BitConverter.GetBytes(1)); // TCP_CORK: the last bytes leave with the FIN
            await server.SendAsync(Encoding.UTF8.GetBytes(Message(11, Bytes(31, (0, 8u), (8, 9u), (20, 5u)), sequence: 3)));
            server.Shutdown(SocketShutdown.Send);
            await done.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }
        finally
        {
            monitor.Stop();
        }
        Assert.Equal(new[] { (EventKind.Attack, 1L, 100u), (EventKind.Action, 2L, 0u), (EventKind.Attack, 3L, 5u) }, received.Select(e => (e.Kind, e.Sequence, e.Damage)));
    }

    [Fact]
    public async Task DiscoveryFindsThePortCarryingTheGamesMessagesOrReportsNotFound()
    {
        using var quiet = new TcpListener(IPAddress.Loopback, 0);
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        quiet.Start();
        listener.Start();
        ushort port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
        var targets = new[] { new AdapterInfo { Port = (ushort)((IPEndPoint)quiet.LocalEndpoint).Port }, new AdapterInfo { Port = port } };
        AppSettings settings = ProfileWithCodes();
        settings.DeviceFilter = "lo";
        using var cancel = new CancellationTokenSource();
        Task serving = ServeAsync(listener, i => CodeMessage(5, i), 1000, 200, cancel.Token);
        try
        {
            // Code 5 is no code of the game's until the profile names it.
            OperationResult none = await NetworkProbe.RunProbeLoopAsync(settings, targets, _ => { }, null, false, CancellationToken.None);
            Assert.Equal(ErrorCodes.NotFound, none.GetErrorCode());

            settings.WriteInt(CodeSection, StringTable.Get(-943349561), 5);
            var progress = new List<CellEntry>();
            OperationResult found = await NetworkProbe.RunProbeLoopAsync(settings, targets, _ => { }, progress.Add, false, CancellationToken.None);
            Assert.True(found.IsSuccess());
            Assert.Equal(("lo", port), (found.Host, found.Port));
            Assert.Equal(new[] { 1, 2 }, progress.Select(entry => entry.Number));

            DiscoveryResult probe = await NetworkProbe.RunProbeAsync(settings, targets[1..], _ => { }, null, false, CancellationToken.None);
            Assert.Equal(ErrorCodes.Found, probe.Code);
            Assert.Equal(PathMode.Accepted, probe.Best.Mode);
            Assert.True(probe.Best.Depth > 1);
        }
        finally
        {
            cancel.Cancel();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => serving);
        }
    }
}
