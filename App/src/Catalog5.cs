using System;
using System.Collections.Generic;

public static partial class Catalog5
{
    /// <summary>
    /// The font families are not part of this tree, so the table loads empty.
    /// </summary>
    private static IReadOnlyDictionary<string, IReadOnlyList<CatalogEntry>> BuildFamilies()
    {
        return new Dictionary<string, IReadOnlyList<CatalogEntry>>(StringComparer.OrdinalIgnoreCase);
    }
}
