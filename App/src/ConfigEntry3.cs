/// <summary>
/// One entry of SessionData.
/// </summary>
public sealed class ConfigEntry3
{
}
