/// <summary>
/// Colour gradient of a graph layout.
/// </summary>
public sealed class Gradient
{
}
