/// <summary>
/// Source format of a precomputed layout.
/// </summary>
public enum RenderMode
{
}
