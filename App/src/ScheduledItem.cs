/// <summary>
/// One scheduled item of a series group: at its time the playback worker loads the next group.
/// </summary>
public sealed class ScheduledItem
{
    private readonly double time;
    private readonly int mode;
    private readonly SeriesGroup next;

    internal ScheduledItem(double time, int mode, SeriesGroup next)
    {
        this.time = time;
        this.mode = mode;
        this.next = next;
    }

    public double nbf() => time;

    internal int amfq() => mode;

    internal SeriesGroup amfp() => next;
}
