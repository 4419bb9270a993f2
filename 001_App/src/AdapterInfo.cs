/// <summary>A capture adapter the program can listen on.</summary>
public sealed class AdapterInfo
{
    public string Id { get; set; } = string.Empty;

    public ushort Port { get; set; }

    public override string ToString() => Id;
}
