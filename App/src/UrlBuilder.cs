using System;

public static class UrlBuilder
{
    /// <summary>
    /// The server the program's relative addresses point at (a setting; unset by default).
    /// </summary>
    public static string? BaseAddress { get; set; }

    /// <summary>
    /// The address in absolute, escaped form, ready for RemoteConfig to append its cache-busting
    /// suffix. A relative address is resolved against BaseAddress; without one it throws
    /// UriFormatException.
    /// </summary>
    public static string Resolve(string url)
    {
        return (BaseAddress is { } baseAddress && !Uri.IsWellFormedUriString(url, UriKind.Absolute)
            ? new Uri(new Uri(baseAddress), url)
            : new Uri(url, UriKind.Absolute)).AbsoluteUri;
    }
}
