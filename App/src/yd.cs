/// <summary>
/// Kind of a playback frame.
/// </summary>
public enum yd
{
}
