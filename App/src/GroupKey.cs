/// <summary>
/// Device group an item reference points into.
/// </summary>
public sealed class GroupKey
{
}
