using System;

public static class UrlBuilder
{
    /// <summary>
    /// The address in absolute, escaped form, ready for RemoteConfig to append its cache-busting
    /// suffix. An address that is not absolute throws UriFormatException.
    /// </summary>
    public static string jrw(string url)
    {
        return new Uri(url, UriKind.Absolute).AbsoluteUri;
    }
}
