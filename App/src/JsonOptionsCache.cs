using System.Text.Json;

/// <summary>
/// Serializes with the given options, or with shared snake_case options, the key style the
/// program's payloads spell out where they name a key.
/// </summary>
public static class JsonOptionsCache
{
    private static readonly JsonSerializerOptions SnakeCase = new JsonSerializerOptions { PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower };

    public static string Serialize(object value, JsonSerializerOptions? options) =>
        JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object), options ?? SnakeCase);
}
