/// <summary>
/// Column choice of an item set or batch.
/// </summary>
public enum ColumnOptions
{
    /// <summary>Nothing under the pointer.</summary>
    qe981ddae45d8,

    /// <summary>The edit was refused.</summary>
    q96c34a0719eb,
}
