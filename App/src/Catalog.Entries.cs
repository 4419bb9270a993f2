using System.Collections.Generic;

public static partial class Catalog
{
    /// <summary>
    /// The catalog's entries are not part of this tree, so it loads empty.
    /// </summary>
    private static IReadOnlyList<CatalogEntry> LoadEntries()
    {
        return new List<CatalogEntry>();
    }
}
