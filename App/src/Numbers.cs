/// <summary>
/// Tick lengths of note values.
/// </summary>
public static class Numbers
{
    /// <summary>
    /// A whole note is four beats; each dot adds half of the part before it. Example: 64 gives 60
    /// ticks, and 8 with one dot gives 480 + 240 = 720.
    /// </summary>
    public static long Get(int noteValue, int dots)
    {
        long part = Interpolation.TicksPerBeat * 4L / Math.Max(1, noteValue);
        long ticks = part;
        for (int i = 0; i < dots; i++)
        {
            part /= 2;
            ticks += part;
        }

        return ticks;
    }
}
