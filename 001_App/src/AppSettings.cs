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

    /// <summary>The party roster the overlay can list (by name, in roster order).</summary>
    public PartySettings Party { get; set; } = new PartySettings();

    /// <summary>The per-id overlays show as tool windows (no taskbar button).</summary>
    public bool UseToolWindows { get; set; }
}

/// <summary>The party roster: one Setting (Name) per member.</summary>
public sealed class PartySettings
{
    public System.Collections.Generic.List<Setting> Members { get; set; } = new System.Collections.Generic.List<Setting>();
}
