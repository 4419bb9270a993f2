using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using App;

/// <summary>
/// The editor's own project format: the whole document as indented JSON.
/// </summary>
internal static class SaveDataCodec
{
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true };

    /// <summary>A new document: one empty track, tempo 120 at tick 0 and 4/4 at tick 0.</summary>
    public static AppDocument Create()
    {
        return new AppDocument
        {
            Steps = new List<LayoutSettings3> { new LayoutSettings3 { Title = StringTable.Get(-942972526), Enabled = true, Rows = 64 } },
            Items = new List<TimeoutOptions> { new TimeoutOptions { LifetimeTicks = 0, IdleSeconds = 120 } },
            Entries = new List<RetryOptions> { new RetryOptions { Timestamp = 0 } },
        };
    }

    public static AppDocument Load(string path)
    {
        AppDocument document = JsonSerializer.Deserialize<AppDocument>(File.ReadAllText(path), Options)
            ?? throw new InvalidDataException(path);
        document.Steps ??= new List<LayoutSettings3>();
        document.Items ??= new List<TimeoutOptions>();
        document.Entries ??= new List<RetryOptions>();
        document.Links ??= new List<ItemRecord>();
        document.Metadata ??= new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
        document.Options ??= new PlaybackOptions();
        return document;
    }

    /// <summary>Writes to a temporary file first, so a failed write leaves the old file whole.</summary>
    public static void Save(string path, AppDocument document)
    {
        string temp = path + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(document, Options));
        File.Move(temp, path, true);
    }
}

/// <summary>Makes the editor's documents.</summary>
internal static class DocumentFactory
{
    public static AppDocument Create() => SaveDataCodec.Create();

    /// <summary>A fresh document for when loading the last one failed.</summary>
    public static AppDocument mba() => SaveDataCodec.Create();
}
