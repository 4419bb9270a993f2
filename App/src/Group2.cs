/// <summary>
/// A group of items.
/// </summary>
public sealed class Group2
{
}
