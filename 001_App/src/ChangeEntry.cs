/// <summary>
/// The change a RequestScope applies.
/// </summary>
public sealed class ChangeEntry
{
}
