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
    // The steps of a port probe's row (NetworkProbe) under their own names.
    Pending = Idle,
    Testing = Running,
    Rejected = Paused,
    Accepted = Completed,
    Error = Failed,
}
