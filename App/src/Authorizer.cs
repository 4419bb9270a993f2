/// <summary>
/// The server address a zone's services are reached at.
/// </summary>
public static class Authorizer
{
    /// <summary>The saved address when one is set, else the program's base address (empty when none).</summary>
    public static string ResolveAddress(ZoneRecord zone, string? address)
    {
        return string.IsNullOrWhiteSpace(address) ? UrlBuilder.BaseAddress ?? string.Empty : address.Trim();
    }
}
