/// <summary>
/// Musical time to milliseconds at a tempo in beats a minute, with the output latency added. A
/// tempo that is not positive gives no musical time, only the latency.
/// </summary>
public static class TimeMath
{
    public static double TicksToMilliseconds(double ticks, double tempo, double latencyMs)
    {
        return BeatsToMilliseconds(ticks / Interpolation.TicksPerBeat, tempo, latencyMs);
    }

    /// <summary>
    /// Example: 2 beats at 120 with 160 ms latency give 1000 + 160 = 1160 ms.
    /// </summary>
    public static double BeatsToMilliseconds(double beats, double tempo, double latencyMs)
    {
        return (double.IsFinite(tempo) && tempo > 0d ? beats * 60000d / tempo : 0d) + latencyMs;
    }
}

/// <summary>
/// Turns tick steps into whole sample frames. The remainder is carried, so many small steps give
/// the same frames as one large step.
/// </summary>
public struct TickCounter
{
    private long remainder;

    public void Reset()
    {
        remainder = 0L;
    }

    public long Advance(long ticks, int sampleRate)
    {
        long scaled = ticks * sampleRate + remainder;
        long frames = scaled / Interpolation.TicksPerSecond;
        remainder = scaled - frames * Interpolation.TicksPerSecond;
        return frames;
    }
}
