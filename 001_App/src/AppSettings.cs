global using Profile = AppSettings;

/// <summary>
/// The program's saved settings. The code reads the one settings object both as AppSettings and
/// as Profile; the alias above keeps them one class.
/// </summary>
public sealed class AppSettings
{
    public SceneSettings Layout { get; set; } = new SceneSettings();

    public ReportSettings Report { get; set; } = new ReportSettings();

    /// <summary>The look every tool window takes: colours, font and opacity.</summary>
    public CaptureOptions2 qefb52e7172b7 { get; set; } = new CaptureOptions2();

    /// <summary>The chosen region's code.</summary>
    public string qcd17de8832bc { get; set; } = string.Empty;

    /// <summary>The interface culture's name; empty follows the system.</summary>
    public string qa4fe65264ef7 { get; set; } = string.Empty;

    /// <summary>Set once the start-up checks have passed for this profile; later starts skip them.</summary>
    public bool q84b1c9e3cc08 { get; set; }

    /// <summary>The text and icon scale of the overlay rows.</summary>
    public double DisplayScale { get; set; } = 1.0;

    /// <summary>The folder of the data cache; empty takes the default.</summary>
    public string DataPath { get; set; } = string.Empty;

    /// <summary>
    /// The TCP port the capture follows.
    /// </summary>
    public int ListenPort { get; set; }

    /// <summary>
    /// Part of a capture device's name or description; empty lets every device be probed.
    /// </summary>
    public string DeviceFilter { get; set; } = string.Empty;

    /// <summary>
    /// Numbered values by section and key, e.g. the event codes the feed's messages carry.
    /// </summary>
    public Dictionary<string, Dictionary<string, int>> Sections { get; set; } = new Dictionary<string, Dictionary<string, int>>();

    public int ReadInt(string section, string key)
    {
        return Sections.TryGetValue(section, out Dictionary<string, int>? values) && values.TryGetValue(key, out int value) ? value : 0;
    }

    /// <summary>
    /// Whether the value stored under section and key is code; a key that is not stored matches
    /// no code, not even 0.
    /// </summary>
    public bool euh(uint code, string section, string key)
    {
        return Sections.TryGetValue(section, out Dictionary<string, int>? values) && values.TryGetValue(key, out int value) && (uint)value == code;
    }
}
