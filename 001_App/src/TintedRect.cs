/// <summary>
/// A coloured rectangle of a rule set.
/// </summary>
public sealed class TintedRect
{
}
