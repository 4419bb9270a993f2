/// <summary>
/// Header a lookup key was read from.
/// </summary>
public sealed class ResponseHeader
{
}
