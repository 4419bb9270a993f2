/// <summary>
/// Settings of a profile record.
/// </summary>
public sealed class ConfigData
{
}
