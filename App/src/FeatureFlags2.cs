/// <summary>
/// Option set held by SceneSettings and ModeState.
/// </summary>
public sealed class FeatureFlags2
{
    public static FeatureFlags2 CreateDefault() => new FeatureFlags2();

    // The inspector's panels; each starts shown.
    public bool ShowRulers { get; set; } = true;
    public bool AutoScroll { get; set; } = true;
    public bool ConfirmDelete { get; set; } = true;
    public bool ShowTooltips { get; set; } = true;
    public bool EnableUndo { get; set; } = true;
    public bool AllowDrag { get; set; } = true;
    public bool HighlightSelection { get; set; } = true;

    /// <summary>The option set used when a caller passes none.</summary>
    public static FeatureFlags2 alcp() => CreateDefault();

    /// <summary>A copy, so a dialog can change it without touching the original.</summary>
    public FeatureFlags2 hwx() => (FeatureFlags2)MemberwiseClone();

    public bool ShowGrid { get; set; }
}
