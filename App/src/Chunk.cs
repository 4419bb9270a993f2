/// <summary>
/// A chunk of RuleSet2.
/// </summary>
public sealed class Chunk
{
}
