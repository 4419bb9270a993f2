internal static partial class Comparers
{
    private sealed partial class DefaultComparer<T>
    {
        /// <summary>
        /// Orders by count, smallest first.
        /// </summary>
        public int Compare(T x, T y) => x.GetCount().CompareTo(y.GetCount());
    }
}
