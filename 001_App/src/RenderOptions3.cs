/// <summary>
/// Saved state of one tool window, held by SceneSettings.
/// </summary>
public sealed class RenderOptions3
{
}
