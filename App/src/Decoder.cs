using System.Text.Json;

/// <summary>
/// Takes the binary payload out of a feed message, which carries it as a base64 string.
/// </summary>
public static class Decoder
{
    private const string PayloadProperty = "payload";

    public static bool TryReadPayload(JsonElement element, out byte[] payload, out string error)
    {
        payload = Array.Empty<byte>();
        error = string.Empty;
        if (element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(PayloadProperty, out JsonElement value))
        {
            error = "The message has no payload.";
            return false;
        }
        if (value.ValueKind != JsonValueKind.String || !value.TryGetBytesFromBase64(out byte[]? bytes))
        {
            error = "The payload is not base64 text.";
            return false;
        }
        payload = bytes;
        return true;
    }
}
