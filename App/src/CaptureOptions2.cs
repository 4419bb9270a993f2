/// <summary>
/// One look of a window, held by the settings (for every tool window) and by the report settings'
/// datasets: colours, font, opacity and the topmost flag.
/// </summary>
public sealed class CaptureOptions2
{
    public string id { get; set; } = string.Empty;

    /// <summary>Keep the window above others.</summary>
    public bool q9817e137928e { get; set; }

    /// <summary>Background colour, as a colour string; empty keeps the window's own.</summary>
    public string qa09d04f0e0d6 { get; set; } = string.Empty;

    /// <summary>Foreground colour, as a colour string; empty keeps the window's own.</summary>
    public string q7168ee545007 { get; set; } = string.Empty;

    /// <summary>Font size; 0 keeps the window's own.</summary>
    public double qd15b47a154e2 { get; set; }

    /// <summary>Opacity, 0.05 to 1.</summary>
    public double q6eeac8cdd84e { get; set; } = 1.0;

    /// <summary>Font family; empty keeps the window's own.</summary>
    public string q841aa411f8cf { get; set; } = string.Empty;

    /// <summary>Bold text.</summary>
    public bool qf9a99e24e885 { get; set; }

    /// <summary>Italic text.</summary>
    public bool qfd0268ba6a1a { get; set; }

    public bool q2d490dfeb085 { get; set; }

    public bool qda143a6480a1 { get; set; }

    public bool q90431f4ad065 { get; set; }

    public bool q16bc46fdc3e0 { get; set; }

    public bool q49a42911f28f { get; set; }

    public bool qccd66684e86c { get; set; }

    public bool qe0f9d9b80cd2 { get; set; }

    public bool qbf9339bf5ccf { get; set; }

    /// <summary>A per-id overlay's lane: the channel (Prefix) and name (Suffix) it shows for; blank is any.</summary>
    public string Prefix { get; set; } = string.Empty;

    public string Suffix { get; set; } = string.Empty;

    /// <summary>A per-id overlay stays topmost while locked or compact (IsVisible).</summary>
    public bool IsLocked { get; set; }

    public bool IsVisible { get; set; }

    /// <summary>A per-id overlay's saved place and scale; no place keeps the default one.</summary>
    public double? Left { get; set; }

    public double? Top { get; set; }

    public double Scale { get; set; } = 1.0;
}
