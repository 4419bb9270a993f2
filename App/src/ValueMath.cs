/// <summary>
/// Figures read off cached filters.
/// </summary>
internal static class ValueMath
{
    /// <summary>
    /// A filter reports its highest cutoff, in Hz, as its count.
    /// </summary>
    public static double MaxCutoff<T>(T filter) where T : struct, ICountable
    {
        return filter.GetCount();
    }

    /// <summary>
    /// The time under the pointer while it is over the ruler (0 to top), else none, and whether it
    /// moved by more than the tolerance.
    /// </summary>
    public static HoverLine pph(double? current, double y, double top, double time, double tolerance)
    {
        double? next = y >= 0d && y <= top ? System.Math.Max(0d, time) : null;
        bool changed = next.HasValue != current.HasValue || (next.HasValue && System.Math.Abs(next.Value - current!.Value) > tolerance);
        return new HoverLine(next, changed);
    }
}

/// <summary>The hover line of the note editor's ruler and whether it changed.</summary>
internal readonly record struct HoverLine(double? Value, bool Changed)
{
    public double? nwd() => Value;

    public bool amlh() => Changed;
}
