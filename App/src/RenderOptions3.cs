/// <summary>
/// Saved state of one tool window, held by SceneSettings: its last normal bounds.
/// </summary>
public sealed class RenderOptions3
{
    public bool HasBounds { get; set; }

    public double Left { get; set; }

    public double Top { get; set; }

    public double Width { get; set; }

    public double Height { get; set; }
}
