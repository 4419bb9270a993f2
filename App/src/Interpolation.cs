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

    // The note editor's conversions (MainWindow8), at the same fixed rate.

    /// <summary>Ticks at a time in seconds.</summary>
    public static double pxt(double seconds) => Math.Max(0d, seconds) * TicksPerSecond;

    /// <summary>Seconds at a tick.</summary>
    public static double pxs(double ticks) => Math.Max(0d, ticks) / TicksPerSecond;

    /// <summary>Seconds at a whole tick.</summary>
    public static double pxp(long ticks) => pxs(ticks);

    /// <summary>Ticks in a span of seconds.</summary>
    public static double pxp(double seconds) => seconds * TicksPerSecond;

    /// <summary>Ticks between two times in seconds.</summary>
    public static double pxp(double from, double to) => (to - from) * TicksPerSecond;

    public static double pxq(double ticks) => pxs(ticks);

    public static double pxr(double ticks) => pxs(ticks);

    public static double pxo(double ticks) => pxs(ticks);

    /// <summary>Whole ticks at a time in seconds, never negative.</summary>
    public static long amvr(double seconds) => Math.Max(0L, ToTicks(seconds));

    public static long amvs(long ticks) => Normalize(ticks);

    /// <summary>A tick position: never before tick 0.</summary>
    public static long Normalize(long ticks) => Math.Max(0L, ticks);

    public static double ToSeconds(long ticks) => pxs(ticks);

    public static double ToTimeValue(double ticks) => pxs(ticks);

    /// <summary>A tick as minutes, seconds and milliseconds. Example: 2880 gives "0:01.500".</summary>
    public static string FormatTicks(long ticks) => TimeSpan.FromSeconds(pxs(ticks)).ToString(@"m\:ss\.fff", System.Globalization.CultureInfo.InvariantCulture);
}
