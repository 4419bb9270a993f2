using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// Reads the data cache: one JSON file, cache.json, in a zone's data folder (or the file itself),
/// whose "entries" object maps names to entries and whose "groups" object maps names to arrays.
/// </summary>
public static class CacheLoader
{
    public static async Task<CacheCatalog?> LoadAsync(ZoneRecord package)
    {
        string path = package.GetPath();
        if (Directory.Exists(path))
        {
            path = Path.Combine(path, "cache.json");
        }
        if (!File.Exists(path))
        {
            return null;
        }
        try
        {
            using FileStream stream = File.OpenRead(path);
            using JsonDocument document = await JsonDocument.ParseAsync(stream).ConfigureAwait(false);
            CacheCatalog catalog = new();
            if (document.RootElement.TryGetProperty("entries", out JsonElement entries) && entries.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty entry in entries.EnumerateObject())
                {
                    catalog.GetEntries()[entry.Name] = new CacheEntry(entry.Value.Clone());
                }
            }
            if (document.RootElement.TryGetProperty("groups", out JsonElement groups) && groups.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty group in groups.EnumerateObject())
                {
                    List<CacheGroupItem> items = new();
                    if (group.Value.ValueKind == JsonValueKind.Array)
                    {
                        foreach (JsonElement item in group.Value.EnumerateArray())
                        {
                            items.Add(new CacheGroupItem(item.Clone()));
                        }
                    }
                    catalog.GetGroups()[group.Name] = items;
                }
            }
            return catalog;
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    public sealed class CacheCatalog
    {
        private readonly Dictionary<string, CacheEntry> entries = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<CacheGroupItem>> groups = new(StringComparer.OrdinalIgnoreCase);

        public Dictionary<string, CacheEntry> GetEntries() => entries;

        public Dictionary<string, List<CacheGroupItem>> GetGroups() => groups;
    }

    /// <summary>One cached entry, as stored.</summary>
    public sealed class CacheEntry
    {
        public CacheEntry(JsonElement value)
        {
            Value = value;
        }

        public JsonElement Value { get; }
    }

    /// <summary>One item of a cached group, as stored.</summary>
    public sealed class CacheGroupItem
    {
        public CacheGroupItem(JsonElement value)
        {
            Value = value;
        }

        public JsonElement Value { get; }
    }
}
