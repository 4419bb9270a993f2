/// <summary>
/// Option set held by SceneSettings and ModeState.
/// </summary>
public sealed class FeatureFlags2
{
    public static FeatureFlags2 CreateDefault() => new FeatureFlags2();
}
