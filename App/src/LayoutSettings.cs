/// <summary>
/// The timeline window's layout: whether inactive entries are hidden, which parts and columns
/// show, and the six column widths.
/// </summary>
public sealed class LayoutSettings
{
    private readonly bool hideInactive;
    private readonly bool showHeader;
    private readonly bool showTopPane;
    private readonly bool showBottomPane;
    private readonly bool showColumnFour;
    private readonly bool showColumnFive;
    private readonly bool showColumnSix;
    private readonly bool showFooter;
    private double columnOneWidth;
    private double columnTwoWidth;
    private double columnThreeWidth;
    private double columnFourWidth;
    private double columnFiveWidth;
    private double columnSixWidth;

    public LayoutSettings(bool hideInactive, bool showHeader, bool showTopPane, bool showBottomPane, bool showColumnFour, bool showColumnFive, bool showColumnSix, bool showFooter, double columnOneWidth, double columnTwoWidth, double columnThreeWidth, double columnFourWidth, double columnFiveWidth, double columnSixWidth)
    {
        this.hideInactive = hideInactive;
        this.showHeader = showHeader;
        this.showTopPane = showTopPane;
        this.showBottomPane = showBottomPane;
        this.showColumnFour = showColumnFour;
        this.showColumnFive = showColumnFive;
        this.showColumnSix = showColumnSix;
        this.showFooter = showFooter;
        this.columnOneWidth = columnOneWidth;
        this.columnTwoWidth = columnTwoWidth;
        this.columnThreeWidth = columnThreeWidth;
        this.columnFourWidth = columnFourWidth;
        this.columnFiveWidth = columnFiveWidth;
        this.columnSixWidth = columnSixWidth;
    }

    public bool amcp() => hideInactive;
    public bool mtf() => showHeader;
    public bool mtg() => showTopPane;
    public bool mth() => showBottomPane;
    public bool mti() => showColumnFour;
    public bool mtj() => showColumnFive;
    public bool mtk() => showColumnSix;
    public bool mtl() => showFooter;

    public double amcq() => columnOneWidth;
    public double amcs() => columnTwoWidth;
    public double amct() => columnThreeWidth;
    public double amcu() => columnFourWidth;
    public double amcv() => columnFiveWidth;
    public double amcw() => columnSixWidth;

    /// <summary>A copy whose widths can be changed.</summary>
    public LayoutSettings amcr() => (LayoutSettings)MemberwiseClone();

    // Width setters, columns one to six.
    public void mte(double width) => columnOneWidth = width;
    public void mtf(double width) => columnTwoWidth = width;
    public void mtg(double width) => columnThreeWidth = width;
    public void mth(double width) => columnFourWidth = width;
    public void mti(double width) => columnFiveWidth = width;
    public void mtj(double width) => columnSixWidth = width;
}
