/// <summary>
/// Place a lookup key points at.
/// </summary>
public sealed class Placemark
{
}
