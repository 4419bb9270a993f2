/// <summary>
/// A record of an item group.
/// </summary>
public sealed class Record2
{
}
