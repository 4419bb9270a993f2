/// <summary>
/// One compiled fragment of CompileInputs: in the note editor, a time signature from its tick.
/// </summary>
public sealed class Fragment
{
    public Fragment(long tick, int beats, int unit)
    {
        Tick = tick;
        Beats = beats;
        Unit = unit;
    }

    public long Tick { get; }

    public int Beats { get; }

    public int Unit { get; }
}
