/// <summary>
/// A slot table of RuleSet2.
/// </summary>
public sealed class SlotTable
{
}
