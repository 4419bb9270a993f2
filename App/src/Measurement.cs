/// <summary>
/// A measured value with its three keys and the object it was read from; ItemComparer compares
/// these.
/// </summary>
internal sealed class Measurement
{
    private readonly int first;
    private readonly int second;
    private readonly int third;
    private readonly double value;
    private readonly object source;

    public Measurement(int first, int second, int third, double value, object source)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.value = value;
        this.source = source;
    }

    public int mxh() => first;

    public int mxi() => second;

    public int mxj() => third;

    public double amej() => value;

    public object amek() => source;
}
