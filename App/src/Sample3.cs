/// <summary>
/// One sample of an item set: a marker of the note editor's roll, with its start, length and row.
/// The setters change the sample in place.
/// </summary>
public record struct Sample3
{
    private double start;
    private double length;
    private int row;

    public Sample3(double start, double length, int row)
    {
        this.start = start;
        this.length = length;
        this.row = row;
    }

    public double ajzi() => start;

    public void dwo(double value) => start = value;

    public double dwp() => length;

    public void dwp(double value) => length = value;

    /// <summary>The row (pitch) the marker stands on.</summary>
    public int dwo() => row;
}
