using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

/// <summary>
/// The note editor's older project files: JSON in the document's shape (names in any case),
/// read once and kept while the file is unchanged.
/// </summary>
public static partial class LookupCache
{
    private static readonly Dictionary<string, (DateTime Written, AppDocument Document)> loaded = new(StringComparer.OrdinalIgnoreCase);
    private static readonly JsonSerializerOptions legacyOptions = new() { PropertyNameCaseInsensitive = true, WriteIndented = true };

    /// <summary>The document read before, if the file has not changed since.</summary>
    public static bool TryLoad(string path, ScanState? options, out AppDocument document)
    {
        document = null!;
        lock (loaded)
        {
            if (!loaded.TryGetValue(path, out var entry) || entry.Written != File.GetLastWriteTimeUtc(path))
            {
                return false;
            }

            document = JsonSerializer.Deserialize<AppDocument>(JsonSerializer.Serialize(entry.Document, legacyOptions), legacyOptions)!;
        }

        Apply(document, options);
        return true;
    }

    public static AppDocument Load(string path, ScanState? options, IProgress<Reading>? progress)
    {
        var info = new FileInfo(path);
        progress?.Report(new Reading(0d, path, "bytes"));
        AppDocument document = JsonSerializer.Deserialize<AppDocument>(File.ReadAllText(path), legacyOptions) ?? throw new InvalidDataException(path);
        Prepare(document);
        lock (loaded)
        {
            loaded[path] = (info.LastWriteTimeUtc, document);
        }

        progress?.Report(new Reading(info.Length, path, "bytes"));
        AppDocument copy = JsonSerializer.Deserialize<AppDocument>(JsonSerializer.Serialize(document, legacyOptions), legacyOptions)!;
        Apply(copy, options);
        return copy;
    }

    /// <summary>Fills what an older file leaves out, so the editor always has lists and one track.</summary>
    public static void Prepare(AppDocument document)
    {
        document.Steps ??= new List<LayoutSettings3>();
        document.Items ??= new List<App.TimeoutOptions>();
        document.Entries ??= new List<RetryOptions>();
        document.Links ??= new List<ItemRecord>();
        document.Metadata ??= new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        document.Options ??= new PlaybackOptions();
        if (document.Steps.Count == 0)
        {
            document.Steps.Add(new LayoutSettings3 { Title = StringTable.Get(-942972526), Enabled = true, Rows = 64 });
        }
    }

    private static void Apply(AppDocument document, ScanState? options)
    {
        if (options == null)
        {
            return;
        }

        if (!options.KeepTempo)
        {
            document.Items.Clear();
        }

        if (!options.KeepMuted)
        {
            document.Steps.RemoveAll(step => !step.Enabled);
            Prepare(document);
        }
    }
}
