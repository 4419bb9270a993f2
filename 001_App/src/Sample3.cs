/// <summary>
/// One sample of an item set.
/// </summary>
public readonly record struct Sample3
{
}
