/// <summary>
/// One drawn item of a series group.
/// </summary>
public sealed class RenderItem
{
}
