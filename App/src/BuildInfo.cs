using System.Globalization;
using System.Reflection;

/// <summary>
/// The program's own version, read from its assembly, and the update check's comparison of dotted versions.
/// </summary>
public static class BuildInfo
{
    public static string GetVersion()
    {
        Assembly assembly = typeof(BuildInfo).Assembly;
        string? informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        // The build appends "+<commit>" to the informational version; the update check compares the dotted part.
        return string.IsNullOrWhiteSpace(informational) ? assembly.GetName().Version?.ToString() ?? string.Empty : informational.Split('+')[0];
    }

    public static string hwz() => GetVersion();

    internal static bool TryParseVersionParts(string version, out int[] parts)
    {
        parts = Array.Empty<int>();
        string[] pieces = (version ?? string.Empty).Trim().TrimStart('v', 'V').Split('.');
        List<int> values = new();
        foreach (string piece in pieces)
        {
            if (!int.TryParse(piece, NumberStyles.None, CultureInfo.InvariantCulture, out int value))
            {
                return false;
            }
            values.Add(value);
        }
        parts = values.ToArray();
        return parts.Length > 0;
    }

    /// <summary>Compares dotted versions part by part; a missing part counts as 0, and text that is no version sorts first.</summary>
    internal static int CompareVersionStrings(string left, string right)
    {
        bool leftValid = TryParseVersionParts(left, out int[] a);
        bool rightValid = TryParseVersionParts(right, out int[] b);
        if (!leftValid || !rightValid)
        {
            return leftValid.CompareTo(rightValid);
        }
        for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
        {
            int difference = (i < a.Length ? a[i] : 0).CompareTo(i < b.Length ? b[i] : 0);
            if (difference != 0)
            {
                return difference;
            }
        }
        return 0;
    }
}
