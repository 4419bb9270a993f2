using System.Globalization;

/// <summary>
/// Text shown for a key in the chosen language. No translation table ships with the program, so
/// each key stands for its own text.
/// </summary>
public static class Localizer
{
    private static string cultureName = CultureInfo.CurrentUICulture.Name;

    public static string Translate(string key) => key;

    public static string Get(string key) => Translate(key);

    public static string GetString(string key) => Translate(key);

    public static string T(string key) => Translate(key);

    /// <summary>The language chosen last, or the UI culture's name.</summary>
    public static string GetLanguage() => cultureName;

    /// <summary>Chooses the language; a blank name keeps the current one.</summary>
    public static void SetLanguage(string? name)
    {
        if (!string.IsNullOrWhiteSpace(name))
        {
            cultureName = name;
        }
    }
}

/// <summary>The same lookup under the name some callers use.</summary>
public static class Localization
{
    public static string Translate(string key) => Localizer.Translate(key);

    public static string Get(string key) => Localizer.Translate(key);

    public static string GetString(string key) => Localizer.Translate(key);

    public static string GetCultureName() => Localizer.GetLanguage();
}
