/// <summary>
/// Flags of a zone record.
/// </summary>
public enum ZoneFlags
{
}
