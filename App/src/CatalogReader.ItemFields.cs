using System.Text.Json;

public static partial class CatalogReader
{
    /// <summary>
    /// An item has the shape of ItemCount (umg.cs), so its name is under ItemCount's JSON name
    /// "itemName". Empty when missing or not text.
    /// </summary>
    private static string ReadName(JsonElement item)
    {
        return item.TryGetProperty("itemName", out JsonElement name) && name.ValueKind == JsonValueKind.String ? name.GetString()! : string.Empty;
    }

    /// <summary>
    /// The count under ItemCount's JSON name "count"; 0, which drops the item, when missing or not a
    /// whole number within int.
    /// </summary>
    private static int ReadCount(JsonElement item)
    {
        return item.TryGetProperty("count", out JsonElement count) && count.ValueKind == JsonValueKind.Number && count.TryGetInt32(out int value) ? value : 0;
    }
}
