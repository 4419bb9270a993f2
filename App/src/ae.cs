/// <summary>
/// Accidental of a playback frame.
/// </summary>
public enum ae
{
}
