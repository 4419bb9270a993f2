using System.IO;
using System.IO.Compression;
using System.Text.Json;

/// <summary>
/// A sound bank: a ZIP archive whose entry "catalog.json" lists the instruments and the groups
/// that make presets of them, and whose other entries hold each instrument's raw samples, named
/// by its Description.
/// </summary>
public sealed class SongData
{
    public const string CatalogEntry = "catalog.json";

    private readonly SongCatalog catalog;
    private readonly Dictionary<string, byte[]> entries;

    public SongData(SongCatalog catalog, Dictionary<string, byte[]> entries)
    {
        this.catalog = catalog;
        this.entries = entries;
    }

    public SongCatalog GetCatalog() => catalog;

    /// <summary>
    /// A missing entry throws KeyNotFoundException.
    /// </summary>
    public MemoryStream ReadSampleData(InstrumentSettings settings)
    {
        return new MemoryStream(entries[settings.Description], false);
    }
}

public static class SongReader
{
    public static SongData Read(string path)
    {
        Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        using (ZipArchive archive = ZipFile.OpenRead(path))
        {
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                using Stream source = entry.Open();
                using MemoryStream copy = new MemoryStream();
                source.CopyTo(copy);
                entries[entry.FullName] = copy.ToArray();
            }
        }

        return new SongData(JsonSerializer.Deserialize<SongCatalog>(entries[SongData.CatalogEntry]) ?? new SongCatalog(), entries);
    }
}

public sealed class SongCatalog
{
    public List<TrackGroup> Groups { get; set; } = new List<TrackGroup>();
    public List<InstrumentSettings> Instruments { get; set; } = new List<InstrumentSettings>();
}

/// <summary>
/// One preset: its program number, whether its notes keep the sample's own pitch, and the
/// indexes of its instruments in the catalog.
/// </summary>
public sealed class TrackGroup
{
    public int Identifier { get; set; }
    public bool IsActive { get; set; }
    public List<int> Codes { get; set; } = new List<int>();
}

/// <summary>
/// One sample: Width is its root key, Height and Depth the lowest and highest key it plays, X the
/// channel count, Y the sample rate and Z the bits per sample (8, 16 or 24 for integer PCM, 32
/// for float).
/// </summary>
public sealed class InstrumentSettings
{
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Tag { get; set; } = string.Empty;
    public int Width { get; set; }
    public int Height { get; set; }
    public int Depth { get; set; }
    public int X { get; set; }
    public int Y { get; set; }
    public int Z { get; set; }
}
