/// <summary>
/// One statistics block of an item.
/// </summary>
public sealed class StatsBlock
{
}
