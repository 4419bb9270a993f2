using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

/// <summary>
/// The shared look: the application resources the views name, and the scales and opacity read from
/// the settings.
/// </summary>
public static class ChartMetrics
{
    /// <summary>
    /// Puts the surface, divider and text brushes and the visibility converter that the views look
    /// up into the application's resources.
    /// </summary>
    public static void eow(ResourceDictionary resources)
    {
        resources["MainSurfaceBrush"] = Frozen(30, 33, 41);
        resources["MainSurfaceSecondaryBrush"] = Frozen(38, 42, 51);
        resources["MainSurfaceTertiaryBrush"] = Frozen(47, 52, 63);
        resources["MainSurfaceBorderBrush"] = Frozen(58, 64, 76);
        resources["DashboardDividerBrush"] = Frozen(58, 64, 76);
        resources["MainForegroundBrush"] = Frozen(230, 232, 235);
        resources["BoolToVisibility"] = new BooleanToVisibilityConverter();
    }

    /// <summary>The text scale; no saved scale, or one that is not a positive number, gives 1.</summary>
    public static double GetTextScale(double? scale)
    {
        return scale is double value && double.IsFinite(value) && value > 0 ? value : 1.0;
    }

    /// <summary>Icons follow the text scale.</summary>
    public static double GetIconScale(double? scale)
    {
        return GetTextScale(scale);
    }

    /// <summary>The saved opacity as the tool windows take it, or 1 without a saved look.</summary>
    public static double GetOpacity(CaptureOptions2? look)
    {
        return look == null ? 1.0 : WindowPlacement.GetOpacity(look);
    }

    private static SolidColorBrush Frozen(byte red, byte green, byte blue)
    {
        SolidColorBrush brush = new(Color.FromRgb(red, green, blue));
        brush.Freeze();
        return brush;
    }
}
