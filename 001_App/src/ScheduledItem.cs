/// <summary>
/// One scheduled item of a series group.
/// </summary>
public sealed class ScheduledItem
{
}
