/// <summary>
/// One item kept by ConfigStore.
/// </summary>
public sealed class ItemInfo2
{
}
