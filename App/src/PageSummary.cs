/// <summary>
/// One preset row of the export window: number, name, content, the associated device's name, slot
/// and channel, operation type, device selection type and the text the search matches. Rows on
/// the same device slot share one device name.
/// </summary>
public sealed class PageSummary
{
    public string l11liIillllll { get; set; } = string.Empty;

    public string q208fd2709aef { get; set; } = string.Empty;

    public string Il1llI1lii11 { get; set; } = string.Empty;

    public string q64cecb8a6ef3 { get; set; } = string.Empty;

    public string q782b365edd4c { get; set; } = string.Empty;

    public string q16914d8d34bb { get; set; } = string.Empty;

    public string qf7bab49fbeb8 { get; set; } = string.Empty;

    public string qd69a2a9b4009 { get; set; } = string.Empty;

    public string q2dbb65bfb4a1 { get; set; } = string.Empty;

    /// <summary>The key whose rows share the device name: the device slot.</summary>
    public string oto() => q782b365edd4c;
}
