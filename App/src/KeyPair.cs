/// <summary>
/// A key and its value.
/// </summary>
public sealed class KeyPair
{
}
