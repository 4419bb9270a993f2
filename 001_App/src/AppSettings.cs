global using Profile = AppSettings;

/// <summary>
/// The program's saved settings. The code reads the one settings object both as AppSettings and
/// as Profile; the alias above keeps them one class.
/// </summary>
public sealed class AppSettings
{
    public SceneSettings Layout { get; set; } = new SceneSettings();

    public ReportSettings Report { get; set; } = new ReportSettings();
}
