/// <summary>
/// Note attached to an item group.
/// </summary>
public sealed class Annotation
{
}
