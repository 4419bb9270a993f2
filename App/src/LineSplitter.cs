using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using App;

/// <summary>
/// Standard MIDI files (format 1, 960 ticks a beat) for the editor: Save writes the tempo
/// markers and time signatures to the first track and each editor track, its caption read as
/// notes, to a track of its own; Load reads them back, writing each track's notes as a caption.
/// The file places the markers on beat ticks, the editor at the fixed-rate ticks of their times.
/// </summary>
internal static class LineSplitter
{
    public static void Save(string path, AppDocument document)
    {
        var tracks = new List<byte[]>();
        var conductor = new List<(long Tick, byte[] Data)>();
        var map = new TimeScale(document.Items ?? new List<TimeoutOptions>());
        foreach (TimeoutOptions tempo in document.Items ?? new List<TimeoutOptions>())
        {
            int micros = 60000000 / Math.Clamp(tempo.IdleSeconds, 1, 999);
            conductor.Add(((long)Math.Round(map.qjp(tempo.LifetimeTicks)), new byte[] { 0xFF, 0x51, 3, (byte)(micros >> 16), (byte)(micros >> 8), (byte)micros }));
        }

        foreach (RetryOptions signature in document.Entries ?? new List<RetryOptions>())
        {
            int denominator = Math.Max(1, signature.DelaySeconds);
            byte power = (byte)Math.Round(Math.Log2(denominator));
            conductor.Add(((long)Math.Round(map.qjp(signature.Timestamp)), new byte[] { 0xFF, 0x58, 4, (byte)Math.Clamp(signature.MaxRetries, 1, 255), power, 24, 8 }));
        }

        tracks.Add(EncodeTrack(conductor));
        List<LayoutSettings3> steps = document.Steps ?? new List<LayoutSettings3>();
        for (int i = 0; i < steps.Count; i++)
        {
            LayoutSettings3 step = steps[i];
            // Channel 10 (index 9) is the drum channel, so tracks skip it.
            int channel = i % 15 >= 9 ? i % 15 + 1 : i % 15;
            var events = new List<(long Tick, byte[] Data)>();
            byte[] name = Encoding.UTF8.GetBytes(step.Title ?? string.Empty);
            events.Add((0, new byte[] { 0xFF, 0x03 }.Concat(VarLength(name.Length)).Concat(name).ToArray()));
            events.Add((0, new byte[] { (byte)(0xC0 | channel), (byte)Math.Clamp(step.Columns, 0, 127) }));
            if (Projections.TryParse(step.Caption ?? string.Empty, 0, i, 0d, 5, false, 0, 127, out Batch batch, out _, out _))
            {
                foreach (Batch.Note note in batch.Notes)
                {
                    events.Add((note.Start, new byte[] { (byte)(0x90 | channel), (byte)note.Pitch, (byte)Math.Clamp(note.Velocity, 1, 127) }));
                    events.Add((note.Start + note.Length, new byte[] { (byte)(0x80 | channel), (byte)note.Pitch, 0 }));
                }
            }

            tracks.Add(EncodeTrack(events));
        }

        using var stream = new MemoryStream();
        stream.Write(Encoding.ASCII.GetBytes("MThd"));
        WriteBigEndian(stream, 6, 4);
        WriteBigEndian(stream, 1, 2);
        WriteBigEndian(stream, tracks.Count, 2);
        WriteBigEndian(stream, Interpolation.TicksPerBeat, 2);
        foreach (byte[] track in tracks)
        {
            stream.Write(track);
        }

        File.WriteAllBytes(path, stream.ToArray());
    }

    public static AppDocument Load(string path)
    {
        byte[] data = File.ReadAllBytes(path);
        if (data.Length < 14 || Encoding.ASCII.GetString(data, 0, 4) != "MThd")
        {
            throw new InvalidDataException(path);
        }

        int trackCount = ReadBigEndian(data, 10, 2);
        int division = ReadBigEndian(data, 12, 2);
        if (division <= 0 || (division & 0x8000) != 0)
        {
            throw new InvalidDataException(path);
        }

        double scale = (double)Interpolation.TicksPerBeat / division;
        var document = SaveDataCodec.Create();
        document.Steps.Clear();
        document.Items.Clear();
        document.Entries.Clear();
        int position = 8 + ReadBigEndian(data, 4, 4);
        for (int t = 0; t < trackCount && position + 8 <= data.Length; t++)
        {
            if (Encoding.ASCII.GetString(data, position, 4) != "MTrk")
            {
                throw new InvalidDataException(path);
            }

            int length = ReadBigEndian(data, position + 4, 4);
            int end = Math.Min(data.Length, position + 8 + length);
            ReadTrack(data, position + 8, end, scale, document);
            position = end;
        }

        if (document.Items.Count == 0)
        {
            document.Items.Add(new TimeoutOptions { LifetimeTicks = 0, IdleSeconds = 120 });
        }

        document.Items = TimeScale.AtTimes(document.Items);
        var map = new TimeScale(document.Items);
        foreach (RetryOptions signature in document.Entries)
        {
            signature.Timestamp = Interpolation.ToTicks(map.qjo(signature.Timestamp));
        }

        if (document.Entries.Count == 0)
        {
            document.Entries.Add(new RetryOptions { Timestamp = 0 });
        }

        if (document.Steps.Count == 0)
        {
            document.Steps.Add(new LayoutSettings3 { Title = StringTable.Get(-942972526), Enabled = true, Rows = 64 });
        }

        document.Owner = Path.GetFileNameWithoutExtension(path);
        return document;
    }

    private static void ReadTrack(byte[] data, int index, int end, double scale, AppDocument document)
    {
        long tick = 0;
        byte status = 0;
        string title = string.Empty;
        int program = 0;
        var open = new Dictionary<int, (long Start, int Velocity)>();
        var notes = new List<Batch.Note>();
        while (index < end)
        {
            tick += ReadVarLength(data, ref index);
            if (index >= end)
            {
                break;
            }

            if ((data[index] & 0x80) != 0)
            {
                status = data[index++];
            }

            if (status == 0xFF)
            {
                byte type = data[index++];
                int length = (int)ReadVarLength(data, ref index);
                long at = (long)Math.Round(tick * scale);
                if (type == 0x51 && length == 3)
                {
                    int micros = (data[index] << 16) | (data[index + 1] << 8) | data[index + 2];
                    document.Items.Add(new TimeoutOptions { LifetimeTicks = at, IdleSeconds = (int)Math.Round(60000000d / Math.Max(1, micros)) });
                }
                else if (type == 0x58 && length >= 2)
                {
                    document.Entries.Add(new RetryOptions { Timestamp = at, MaxRetries = data[index], DelaySeconds = 1 << data[index + 1] });
                }
                else if (type == 0x03)
                {
                    title = Encoding.UTF8.GetString(data, index, Math.Min(length, end - index));
                }

                index += length;
                continue;
            }

            if (status is 0xF0 or 0xF7)
            {
                index += (int)ReadVarLength(data, ref index);
                continue;
            }

            int kind = status & 0xF0;
            int first = data[index++];
            int second = kind is 0xC0 or 0xD0 ? 0 : data[index++];
            long now = (long)Math.Round(tick * scale);
            if (kind == 0xC0)
            {
                program = first;
            }
            else if (kind == 0x90 && second > 0)
            {
                open[first] = (now, second);
            }
            else if (kind == 0x80 || kind == 0x90)
            {
                if (open.Remove(first, out var started) && now > started.Start)
                {
                    notes.Add(new Batch.Note(started.Start, now - started.Start, first, started.Velocity, document.Steps.Count, -1));
                }
            }
        }

        if (notes.Count == 0)
        {
            return;
        }

        // The file's tempo changes (on beat ticks so far) go into the first track's caption, from
        // which the editor rebuilds its tempo markers.
        List<TimeoutOptions> tempos = document.Steps.Count == 0 ? document.Items : new List<TimeoutOptions>();
        document.Steps.Add(new LayoutSettings3
        {
            Title = string.IsNullOrWhiteSpace(title) ? StringTable.Get(-942972526) : title,
            Columns = program,
            Rows = 64,
            Enabled = true,
            Caption = Projections.Write(notes, tempos),
        });
    }

    private static byte[] EncodeTrack(List<(long Tick, byte[] Data)> events)
    {
        var body = new List<byte>();
        long tick = 0;
        // Note-offs sort before note-ons on the same tick, so a repeated note is not cut short.
        foreach (var item in events.OrderBy(e => e.Tick).ThenBy(e => (e.Data[0] & 0xF0) == 0x90 ? 1 : 0))
        {
            body.AddRange(VarLength(item.Tick - tick));
            body.AddRange(item.Data);
            tick = item.Tick;
        }

        body.AddRange(new byte[] { 0, 0xFF, 0x2F, 0 });
        var track = new List<byte>(Encoding.ASCII.GetBytes("MTrk"));
        track.AddRange(new[] { (byte)(body.Count >> 24), (byte)(body.Count >> 16), (byte)(body.Count >> 8), (byte)body.Count });
        track.AddRange(body);
        return track.ToArray();
    }

    private static IEnumerable<byte> VarLength(long value)
    {
        var bytes = new Stack<byte>();
        bytes.Push((byte)(value & 0x7F));
        while ((value >>= 7) > 0)
        {
            bytes.Push((byte)((value & 0x7F) | 0x80));
        }

        return bytes;
    }

    private static long ReadVarLength(byte[] data, ref int index)
    {
        long value = 0;
        while (index < data.Length)
        {
            byte b = data[index++];
            value = (value << 7) | (uint)(b & 0x7F);
            if ((b & 0x80) == 0)
            {
                break;
            }
        }

        return value;
    }

    private static void WriteBigEndian(Stream stream, int value, int count)
    {
        for (int i = count - 1; i >= 0; i--)
        {
            stream.WriteByte((byte)(value >> (8 * i)));
        }
    }

    private static int ReadBigEndian(byte[] data, int index, int count)
    {
        int value = 0;
        for (int i = 0; i < count; i++)
        {
            value = (value << 8) | data[index + i];
        }

        return value;
    }
}
