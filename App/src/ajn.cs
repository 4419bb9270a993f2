/// <summary>
/// Value carried by a lookup key.
/// </summary>
public sealed class ajn
{
}
