/// <summary>
/// A bucket of RuleSet2.
/// </summary>
public sealed class Bucket
{
}
