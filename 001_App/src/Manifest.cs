/// <summary>
/// Manifest of a blob envelope.
/// </summary>
public sealed class Manifest
{
}
