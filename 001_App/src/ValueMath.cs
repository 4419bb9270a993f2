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
}
