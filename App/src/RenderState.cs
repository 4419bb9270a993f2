/// <summary>
/// Render configuration of StoreOptions.
/// </summary>
public sealed class RenderState
{
}
