/// <summary>
/// Display text for stored values.
/// </summary>
public static class TextHelper
{
    /// <summary>
    /// The shown label of a mode such as "audio": its localized text.
    /// </summary>
    public static string DescribeMode(string mode) => Localizer.Translate(mode);
}
