public static partial class RemoteConfig
{
    private static void SetMessage(string message)
    {
        lastMessage = message;
    }

    // The readers of the tables. A lookup while nothing is loaded asks for a load in the
    // background, at most once per retry interval, and answers from the tables as they are; the
    // tree does not say which table names which kind of id, so each reader takes one of them.

    public static ItemInfo? Find(uint id) => Read(infos, id);

    public static (int Primary, int Items, int Infos, bool Available) Counts() => (primaryNames.Count, itemNames.Count, infoNames.Count, isLoaded);

    public static RemoteItem? FindItem(uint id) => Read(items, id);

    public static string? LookupItemName(uint id) => Read(itemNames, id);

    public static string? LookupLabel(uint id) => Read(infoNames, id);

    public static string? LookupPartName(uint id) => Read(primaryNames, id);

    public static string? LookupSocketName(uint id) => Read(groupNames, id);

    public static string? LookupEnchantName(uint id) => Read(tagNames, id);

    public static string? LookupRuneName(uint id) => Read(modeNames, id);

    public static string? LookupTickName(uint id) => Read(typeNames, id);

    private static T? Read<T>(System.Collections.Generic.Dictionary<uint, T> table, uint id) where T : class
    {
        EnsureLoadRequested();
        return table.TryGetValue(id, out var value) ? value : null;
    }

    private static void EnsureLoadRequested()
    {
        var now = System.DateTime.UtcNow;
        if (isLoaded || now - lastAttempt < retryInterval)
        {
            return;
        }
        loadRequested = true;
        lastAttempt = now;
        _ = FetchConfigAsync();
    }

    // The tree holds none of the property names of these tables, so an entry is read as a JSON
    // object whose properties are named after the fields they fill, in camelCase. Id 0 stands for
    // no id, as in the callers that look ids up, so an entry whose id is missing, 0 or not a whole
    // number within uint is not read.

    /// <summary>
    /// True for an entry with an id and a non-blank name.
    /// </summary>
    private static bool TryReadName(System.Text.Json.JsonElement entry, out uint id, out string name)
    {
        id = ReadUInt32(entry, "id");
        name = ReadText(entry, "name");
        return id != 0 && !string.IsNullOrWhiteSpace(name);
    }

    /// <summary>
    /// True for an entry with an id; its other fields default to empty or 0 when missing.
    /// </summary>
    private static bool TryReadItem(System.Text.Json.JsonElement entry, out RemoteItem item)
    {
        item = new RemoteItem(ReadUInt32(entry, "id"), ReadText(entry, "title"), ReadDouble(entry, "weight"), ReadText(entry, "category"), ReadText(entry, "note"));
        return item.gvb() != 0;
    }

    /// <summary>
    /// Same rule as the RemoteItem reader.
    /// </summary>
    private static bool TryReadInfo(System.Text.Json.JsonElement entry, out ItemInfo info)
    {
        info = new ItemInfo(ReadUInt32(entry, "id"), ReadText(entry, "label"), ReadText(entry, "detail"), ReadInt32(entry, "firstValue"), ReadInt32(entry, "secondValue"));
        return info.gvi() != 0;
    }

    private static bool TryRead(System.Text.Json.JsonElement entry, string property, System.Text.Json.JsonValueKind kind, out System.Text.Json.JsonElement value)
    {
        value = default;
        return entry.ValueKind == System.Text.Json.JsonValueKind.Object && entry.TryGetProperty(property, out value) && value.ValueKind == kind;
    }

    private static uint ReadUInt32(System.Text.Json.JsonElement entry, string property)
    {
        return TryRead(entry, property, System.Text.Json.JsonValueKind.Number, out var value) && value.TryGetUInt32(out var number) ? number : 0;
    }

    private static int ReadInt32(System.Text.Json.JsonElement entry, string property)
    {
        return TryRead(entry, property, System.Text.Json.JsonValueKind.Number, out var value) && value.TryGetInt32(out var number) ? number : 0;
    }

    private static double ReadDouble(System.Text.Json.JsonElement entry, string property)
    {
        return TryRead(entry, property, System.Text.Json.JsonValueKind.Number, out var value) ? value.GetDouble() : 0;
    }

    private static string ReadText(System.Text.Json.JsonElement entry, string property)
    {
        return TryRead(entry, property, System.Text.Json.JsonValueKind.String, out var value) ? value.GetString()! : string.Empty;
    }

    public sealed partial class RemoteItem
    {
        internal RemoteItem(uint id, string title, double weight, string category, string note)
        {
            this.id = id;
            this.title = title;
            this.weight = weight;
            this.category = category;
            this.note = note;
        }

        public uint gvb()
        {
            return id;
        }
    }

    public sealed partial class ItemInfo
    {
        internal ItemInfo(uint id, string label, string detail, int firstValue, int secondValue)
        {
            this.id = id;
            this.label = label;
            this.detail = detail;
            this.firstValue = firstValue;
            this.secondValue = secondValue;
        }

        public uint gvi()
        {
            return id;
        }

        /// <summary>The entry's grade, as its detail text.</summary>
        public string GetGrade() => detail;
    }
}

public static partial class RemoteConfig
{
    /// <summary>
    /// The name with this id in the primary, item, info or group table (0 to 3); empty when unknown.
    /// </summary>
    internal static string NameById(int table, uint id)
    {
        var names = table switch { 0 => primaryNames, 1 => itemNames, 2 => infoNames, _ => groupNames };
        return names.TryGetValue(id, out var name) ? name : string.Empty;
    }
}
