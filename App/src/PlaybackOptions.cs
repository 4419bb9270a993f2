/// <summary>
/// The playback style: a preset (Title, with its key and format in Subtitle and Caption) and two
/// levels from 0 to 1. The player takes Volume as the reverb's wet share and leaves it dry when
/// the style is not Active.
/// </summary>
public sealed class PlaybackOptions
{
    public bool Active { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Subtitle { get; set; } = string.Empty;
    public string Caption { get; set; } = string.Empty;
    public double Speed { get; set; }
    public double Volume { get; set; }
}
