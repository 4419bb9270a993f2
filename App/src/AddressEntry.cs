using System.Net;

/// <summary>
/// One address of an adapter.
/// </summary>
public sealed record AddressEntry(IPAddress Address);
