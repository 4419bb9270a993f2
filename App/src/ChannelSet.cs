/// <summary>
/// Profile section of SceneSettings.
/// </summary>
public sealed class ChannelSet
{
}
