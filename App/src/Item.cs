/// <summary>
/// One item of a batch or slot set.
/// </summary>
public sealed class Item
{
}
