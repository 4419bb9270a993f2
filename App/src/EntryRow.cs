/// <summary>
/// One row of a change record or measurement list.
/// </summary>
public sealed class EntryRow
{
}
