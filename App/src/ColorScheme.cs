/// <summary>
/// The two colours of a theme, as colour strings (for example "#1E2129").
/// </summary>
public sealed class ColorScheme
{
    public string BackgroundColor { get; set; } = "#1E2129";

    public string ForegroundColor { get; set; } = "#EAF0FF";

    /// <summary>A copy that can be edited without touching this scheme.</summary>
    public ColorScheme dbe() => (ColorScheme)MemberwiseClone();
}
