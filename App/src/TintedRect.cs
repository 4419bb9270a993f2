using Vortice.Mathematics;

/// <summary>
/// A coloured rectangle of a rule set.
/// </summary>
public sealed class TintedRect
{
    private readonly float x;
    private readonly float y;
    private readonly float width;
    private readonly float height;
    private readonly Color4 color;

    public TintedRect(float x, float y, float width, float height, Color4 color)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
        this.color = color;
    }

    public float X() => x;

    public float Y() => y;

    public float Width() => width;

    public float Height() => height;

    public Color4 Color() => color;
}
