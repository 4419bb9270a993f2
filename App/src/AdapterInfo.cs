/// <summary>A capture adapter the program can listen on.</summary>
public sealed class AdapterInfo
{
    public string Id { get; set; } = string.Empty;

    public ushort Port { get; set; }

    /// <summary>The addresses the adapter is reached at.</summary>
    public List<AddressEntry> Addresses { get; set; } = new List<AddressEntry>();

    public bool Enabled { get; set; } = true;

    public IReadOnlyList<AddressEntry> GetAddresses() => Addresses;

    public bool IsEnabled() => Enabled;

    public override string ToString() => Id;
}
