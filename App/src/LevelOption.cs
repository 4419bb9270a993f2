/// <summary>
/// A level to choose.
/// </summary>
public sealed class LevelOption
{
}
