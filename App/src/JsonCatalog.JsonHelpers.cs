using System.Globalization;
using System.Text.Json;

public static partial class JsonCatalog
{
    /// <summary>
    /// Stores name under key; a null or blank key is skipped.
    /// </summary>
    private static void AddName(Dictionary<string, string> map, string? key, string name)
    {
        if (!string.IsNullOrWhiteSpace(key))
        {
            map[key] = name;
        }
    }

    /// <summary>
    /// Finds the property under its first name, else under its second.
    /// </summary>
    private static bool TryGetEither(JsonElement item, string name, string otherName, out JsonElement value)
    {
        return item.TryGetProperty(name, out value) || item.TryGetProperty(otherName, out value);
    }

    /// <summary>
    /// Reads a uint given as a JSON number or as invariant decimal text.
    /// </summary>
    private static bool TryReadUInt32(JsonElement element, out uint value)
    {
        value = 0;
        return element.ValueKind switch
        {
            JsonValueKind.Number => element.TryGetUInt32(out value),
            JsonValueKind.String => uint.TryParse(element.GetString(), NumberStyles.None, CultureInfo.InvariantCulture, out value),
            _ => false,
        };
    }
}
