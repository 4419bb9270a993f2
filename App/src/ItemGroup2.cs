/// <summary>A name offered by the ordering dialog, with the text shown for it.</summary>
public sealed class ItemGroup2
{
    private string name = string.Empty;

    public ItemGroup2(string name = "", string text = "")
    {
        this.name = name;
        q1f14a4b85048 = text;
    }

    /// <summary>The text shown for the name.</summary>
    public string q1f14a4b85048 { get; set; }

    /// <summary>The name.</summary>
    public string enm() => name;

    public void enm(string value) => name = value ?? string.Empty;

    /// <summary>The lists show the text, or the name where there is none.</summary>
    public override string ToString() => string.IsNullOrWhiteSpace(q1f14a4b85048) ? name : q1f14a4b85048;
}
