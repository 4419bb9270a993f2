/// <summary>
/// Where a queued item stands; ItemStatusView turns it into text.
/// </summary>
public enum PathMode
{
    Idle,
    Running,
    Paused,
    Completed,
    Failed,
}
