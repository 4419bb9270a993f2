using Vortice.Mathematics;

internal enum PanelKind
{
    Roll,
    Overview,
    Keyboard,
}

/// <summary>
/// Everything SceneRenderer draws in one frame of a panel: layout in pixels, the pitch range, the
/// shapes and texts with how many of each array are used, and the signatures that let unchanged
/// background, bands and text be kept from the previous frame (zero turns a cache off).
/// </summary>
internal readonly struct FrameState(
    Color4 backgroundColor,
    float headerHeight,
    float contentTop,
    float footerHeight,
    float footerTop,
    float contentHeight,
    float scrollX,
    float scrollY,
    float playheadX,
    float beatWidth,
    float barWidth,
    float rowHeight,
    TextLabel[] labels,
    int labelCount,
    Caption[] captions,
    int captionCount,
    TintedRect[] regions,
    int regionCount,
    TintedRect[] blocks,
    int blockCount,
    TintedRect[] footerBlocks,
    int footerBlockCount,
    bool isGridHidden,
    string headerFontFamily,
    string labelFontFamily,
    PanelKind kind,
    int lowestPitch,
    int highestPitch,
    int rangeLow,
    int rangeHigh,
    int activePitch,
    float gridDivision,
    float gridUnitWidth,
    TintedRect[] bands,
    int bandCount,
    ulong backgroundSignature,
    ulong bandSignature,
    ulong textSignature)
{
    public string HeaderFontFamily => headerFontFamily;
    public string LabelFontFamily => labelFontFamily;

    public Color4 BackgroundColor() => backgroundColor;
    public float HeaderHeight() => headerHeight;
    public float ContentTop() => contentTop;
    public float FooterHeight() => footerHeight;
    public float FooterTop() => footerTop;
    public float ContentHeight() => contentHeight;
    public float ScrollX() => scrollX;
    public float ScrollY() => scrollY;
    public float PlayheadX() => playheadX;
    public float BeatWidth() => beatWidth;
    public float BarWidth() => barWidth;
    public float RowHeight() => rowHeight;
    public TextLabel[] Labels() => labels;
    public int LabelCount() => labelCount;
    public Caption[] Captions() => captions;
    public int CaptionCount() => captionCount;
    public TintedRect[] Regions() => regions;
    public int RegionCount() => regionCount;
    public TintedRect[] Blocks() => blocks;
    public int BlockCount() => blockCount;
    public TintedRect[] FooterBlocks() => footerBlocks;
    public int FooterBlockCount() => footerBlockCount;
    public bool IsGridHidden() => isGridHidden;
    public PanelKind Kind() => kind;
    public int LowestPitch() => lowestPitch;
    public int HighestPitch() => highestPitch;
    public int RangeLow() => rangeLow;
    public int RangeHigh() => rangeHigh;
    public int ActivePitch() => activePitch;
    public float GridDivision() => gridDivision;
    public float GridUnitWidth() => gridUnitWidth;
    public TintedRect[] Bands() => bands;
    public int BandCount() => bandCount;
    public ulong BackgroundSignature() => backgroundSignature;
    public ulong BandSignature() => bandSignature;
    public ulong TextSignature() => textSignature;
}

/// <summary>
/// Tells whether a frame's signature differs from the one its cache was built for.
/// </summary>
internal static class IdentityComparer
{
    public static bool Differs(ulong current, ulong cached) => current != cached;
}

/// <summary>
/// Bar numbers and octave names as text in the current culture, each made once and reused, so
/// drawing a frame allocates no strings.
/// </summary>
internal sealed class LocalizedTextCache
{
    private readonly Dictionary<int, string> barNumbers = new Dictionary<int, string>();
    private readonly string[] octaveNames = new string[10];

    public string BarNumber(int bar)
    {
        if (!barNumbers.TryGetValue(bar, out string? text))
            barNumbers[bar] = text = bar.ToString(System.Globalization.CultureInfo.CurrentCulture);
        return text;
    }

    /// <summary>
    /// Octaves 0 to 9, named by their C: 5 gives "C5".
    /// </summary>
    public string OctaveName(int octave)
    {
        octave = Math.Clamp(octave, 0, 9);
        return octaveNames[octave] ??= "C" + octave.ToString(System.Globalization.CultureInfo.CurrentCulture);
    }
}
