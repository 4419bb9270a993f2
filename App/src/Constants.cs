/// <summary>
/// Shared defaults.
/// </summary>
public static class Constants
{
    /// <summary>
    /// No relay server is named until one is chosen.
    /// </summary>
    public static readonly string DefaultV1RelayServerId = string.Empty;
}
