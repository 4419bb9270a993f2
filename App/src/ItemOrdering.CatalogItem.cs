internal static partial class ItemOrdering
{
    /// <summary>
    /// Number and suffix as one key: the number in the high bits, so 12b sorts after 12a and
    /// before 13.
    /// </summary>
    private static long CombineKey(int number, char suffix)
    {
        return ((long)number << 16) | suffix;
    }

    /// <summary>
    /// An item with the keys ItemComparer orders by.
    /// </summary>
    private sealed class CatalogItem
    {
        private readonly int group;
        private readonly int section;
        private readonly int number;
        private readonly char suffix;
        private readonly int part;
        private readonly string name;

        public CatalogItem(int group, int section, int number, char suffix, int part, string name)
        {
            this.group = group;
            this.section = section;
            this.number = number;
            this.suffix = suffix;
            this.part = part;
            this.name = name;
        }

        public int GetGroup() => group;

        public int GetSection() => section;

        public int GetNumber() => number;

        public char GetSuffix() => suffix;

        public int GetPart() => part;

        public string GetName() => name;
    }
}
