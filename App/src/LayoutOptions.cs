/// <summary>
/// Layout choice attached to an item group.
/// </summary>
public sealed class LayoutOptions
{
}
