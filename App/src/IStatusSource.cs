/// <summary>
/// Marks a value that pool slots and note spans read state from.
/// </summary>
internal interface IStatusSource
{
}
