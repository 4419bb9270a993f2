/// <summary>
/// Converts between seconds and ticks. A beat is 960 ticks; without a tempo map the tempo is 120
/// beats a minute, so a second is 1920 ticks.
/// </summary>
internal static partial class Interpolation
{
    public const int TicksPerBeat = 960;
    public const int DefaultTempo = 120;
    public const int TicksPerSecond = TicksPerBeat * DefaultTempo / 60;

    /// <summary>
    /// Rounds to the nearest tick. Example: 0.5 s gives 960.
    /// </summary>
    public static long ToTicks(double seconds)
    {
        return double.IsFinite(seconds) ? (long)Math.Round(seconds * TicksPerSecond) : 0L;
    }
}
