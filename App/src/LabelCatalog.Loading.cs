using System;
using System.Collections.Generic;

public static partial class LabelCatalog
{
    /// <summary>
    /// The catalog's entries are not part of this tree, so it loads empty.
    /// </summary>
    private static IReadOnlyDictionary<string, IReadOnlyList<TextEntry>> LoadCatalog()
    {
        return new Dictionary<string, IReadOnlyList<TextEntry>>(StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The aliases turned round: each short code finds its long name, ignoring case.
    /// </summary>
    private static IReadOnlyDictionary<string, string> BuildLookup()
    {
        var lookup = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, string> alias in _aliases)
        {
            lookup[alias.Value] = alias.Key;
        }

        return lookup;
    }
}
