/// <summary>
/// Column choice of an item set or batch.
/// </summary>
public enum ColumnOptions
{
}
