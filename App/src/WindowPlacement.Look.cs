using System.Windows;
using System.Windows.Media;

/// <summary>
/// The look the settings give every tool window (CaptureOptions2): read it, and put it on a window.
/// </summary>
public static partial class WindowPlacement
{
    /// <summary>The background, or null to keep the window's own.</summary>
    public static Brush? eow(CaptureOptions2 look) => ToBrush(look.qa09d04f0e0d6);

    /// <summary>The text colour, or null to keep the window's own.</summary>
    public static Brush? epo(CaptureOptions2 look) => ToBrush(look.q7168ee545007);

    /// <summary>The font size; 0 keeps the window's own.</summary>
    public static double akdw(CaptureOptions2 look) => look.qd15b47a154e2;

    /// <summary>The opacity, within 0.05 to 1.</summary>
    public static double GetOpacity(CaptureOptions2 look) => System.Math.Clamp(look.q6eeac8cdd84e, 0.05, 1.0);

    public static string akfd(CaptureOptions2 look) => look.q841aa411f8cf;

    public static FontWeight akgd(CaptureOptions2 look) => look.qf9a99e24e885 ? FontWeights.Bold : FontWeights.Normal;

    public static FontStyle eox(CaptureOptions2 look) => look.qfd0268ba6a1a ? FontStyles.Italic : FontStyles.Normal;

    /// <summary>Puts the colours, font size and opacity on a window; null or 0 leaves a value as it is.</summary>
    public static void eow(Window window, Brush? background, Brush? foreground, double fontSize, double opacity)
    {
        if (background != null)
        {
            window.Background = background;
        }
        if (foreground != null)
        {
            window.Foreground = foreground;
        }
        if (fontSize > 0)
        {
            window.FontSize = fontSize;
        }
        window.Opacity = opacity;
    }

    /// <summary>Puts the font on a window; an empty family keeps the window's own.</summary>
    public static void eow(Window window, string family, FontWeight weight, FontStyle style)
    {
        if (!string.IsNullOrWhiteSpace(family))
        {
            window.FontFamily = new FontFamily(family);
        }
        window.FontWeight = weight;
        window.FontStyle = style;
    }

    private static Brush? ToBrush(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        try
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(text));
        }
        catch (System.FormatException)
        {
            return null;
        }
    }
}
