using System.Reflection;

/// <summary>
/// The program's own version, read from its assembly.
/// </summary>
public static class BuildInfo
{
    public static string GetVersion()
    {
        Assembly assembly = typeof(BuildInfo).Assembly;
        string? informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        return string.IsNullOrWhiteSpace(informational) ? assembly.GetName().Version?.ToString() ?? string.Empty : informational;
    }

    public static string hwz() => GetVersion();
}
