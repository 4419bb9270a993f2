/// <summary>
/// A queued query: its filter, position figures and path mode, as ItemStatusView shows them.
/// </summary>
public sealed class QueryOptions
{
    public string Filter { get; set; } = string.Empty;
    public int Offset { get; set; }
    public int Depth { get; set; }
    public int Width { get; set; }
    public int Height { get; set; }
    public int Index { get; set; }
    public PathMode Mode { get; set; }

    public PathMode GetPathMode() => Mode;
}
