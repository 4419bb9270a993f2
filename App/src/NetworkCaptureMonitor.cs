using System.Net;
using System.Text;
using System.Text.Json;
using PacketDotNet;
using SharpPcap;

/// <summary>
/// Follows what the server sends from the configured port, through a capture device, and hands
/// each JSON message of those TCP streams to the handler, one at a time and in order. With an
/// address provider, only servers at the addresses it gives are followed.
/// </summary>
public sealed class NetworkCaptureMonitor
{
    private readonly AppSettings settings;

    private readonly Func<string, Task> handler;

    private readonly Action<string> log;

    private readonly Func<IReadOnlyList<AddressEntry>>? addressProvider;

    /// <summary>
    /// The bytes of each stream not yet read as a whole message, and the sequence number the next
    /// segment is expected at.
    /// </summary>
    private readonly Dictionary<string, (uint Next, byte[] Pending)> streams = new Dictionary<string, (uint Next, byte[] Pending)>();

    private readonly object sync = new object();

    private ICaptureDevice? device;

    private Task delivery = Task.CompletedTask;

    public NetworkCaptureMonitor(AppSettings settings, Func<string, Task> handler, Action<string> log, Func<IReadOnlyList<AddressEntry>>? addressProvider)
    {
        this.settings = settings;
        this.handler = handler;
        this.log = log;
        this.addressProvider = addressProvider;
    }

    /// <summary>
    /// Opens the capture device of this name and starts following; throws when there is no such
    /// device or it can't be opened.
    /// </summary>
    public void Start(string deviceName)
    {
        string filter = "tcp src port " + settings.ListenPort.ToString(System.Globalization.CultureInfo.InvariantCulture);
        IReadOnlyList<AddressEntry> addresses = addressProvider?.Invoke() ?? Array.Empty<AddressEntry>();
        if (addresses.Count > 0)
            filter += " and (" + string.Join(" or ", addresses.Select(entry => "src host " + entry.Address)) + ")";
        ILiveDevice opened = CaptureDeviceList.New().FirstOrDefault(candidate => candidate.Name == deviceName)
            ?? throw new InvalidOperationException("No capture device is named " + deviceName + ".");
        opened.Open(DeviceModes.None, 100);
        try
        {
            opened.Filter = filter;
            opened.OnPacketArrival += OnPacketArrival;
            opened.StartCapture();
        }
        catch
        {
            opened.Close();
            throw;
        }
        lock (sync)
        {
            device = opened;
        }
    }

    /// <summary>
    /// Stops following and closes the device; messages already taken are still handed on.
    /// </summary>
    public void Stop()
    {
        ICaptureDevice? opened;
        lock (sync)
        {
            opened = device;
            device = null;
            streams.Clear();
        }
        if (opened == null)
            return;
        opened.OnPacketArrival -= OnPacketArrival;
        try
        {
            opened.StopCapture();
        }
        finally
        {
            opened.Close();
        }
    }

    private void OnPacketArrival(object sender, PacketCapture capture)
    {
        RawCapture raw = capture.GetPacket();
        Packet packet = Packet.ParsePacket(raw.LinkLayerType, raw.Data);
        IPPacket? ip = packet.Extract<IPPacket>();
        TcpPacket? tcp = packet.Extract<TcpPacket>();
        if (ip == null || tcp == null)
            return;
        string key = ip.SourceAddress + " " + tcp.SourcePort + " " + ip.DestinationAddress + " " + tcp.DestinationPort;
        lock (sync)
        {
            if (device == null)
                return;
            if (tcp.Synchronize)
            {
                // A new connection starts after its SYN.
                streams[key] = (tcp.SequenceNumber + 1, Array.Empty<byte>());
                return;
            }
            byte[] data = tcp.PayloadData ?? Array.Empty<byte>();
            if (data.Length > 0)
                Read(key, tcp.SequenceNumber, data);
            // A closed connection keeps only its end once the bytes its last segment carries are read,
            // so a retransmitted last segment is dropped; a new SYN starts it again.
            if ((tcp.Reset || tcp.Finished) && streams.TryGetValue(key, out var closed))
                streams[key] = (closed.Next, Array.Empty<byte>());
        }
    }

    private void Read(string key, uint sequence, byte[] data)
    {
        uint end = sequence + (uint)data.Length;
        // A stream first seen mid-way is read from this segment on.
        (uint next, byte[] pending) = streams.TryGetValue(key, out var stream) ? stream : (sequence, Array.Empty<byte>());
        int ahead = (int)(sequence - next);
        if (ahead > 0)
        {
            // Bytes were missed, so what is pending can't be completed.
            log("Capture missed " + ahead + " bytes of " + key + ".");
            pending = Array.Empty<byte>();
        }
        else if (-ahead >= data.Length)
        {
            return; // a retransmission of bytes already read
        }
        else
        {
            data = data[-ahead..];
        }
        streams[key] = (end, TakeMessages([.. pending, .. data], key));
    }

    /// <summary>
    /// Hands on every whole JSON value at the front of the bytes and returns the rest.
    /// </summary>
    private byte[] TakeMessages(byte[] pending, string key)
    {
        var reader = new Utf8JsonReader(pending, false, new JsonReaderState(new JsonReaderOptions { AllowMultipleValues = true }));
        int consumed = 0;
        try
        {
            while (reader.Read())
            {
                int start = (int)reader.TokenStartIndex;
                if (!reader.TrySkip())
                    break;
                string message = Encoding.UTF8.GetString(pending, start, (int)reader.BytesConsumed - start);
                consumed = (int)reader.BytesConsumed;
                delivery = delivery.ContinueWith(_ => DeliverAsync(message), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default).Unwrap();
            }
        }
        catch (JsonException ex)
        {
            // Only the unreadable message is dropped: reading goes on at the next opening brace
            // after the start of the value that failed.
            int next = Array.IndexOf(pending, (byte)'{', consumed + 1);
            log("Capture dropped unreadable data of " + key + ": " + ex.Message);
            return next < 0 ? Array.Empty<byte>() : TakeMessages(pending[next..], key);
        }
        return pending[consumed..];
    }

    private async Task DeliverAsync(string message)
    {
        try
        {
            await handler(message).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            log("Capture handler failed: " + ex.GetBaseException().Message);
        }
    }
}
