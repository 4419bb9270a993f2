/// <summary>
/// The change a RequestScope applies.
/// </summary>
public sealed class ChangeEntry(long id, long questId, bool isTracked, System.Collections.Generic.IReadOnlyList<bool> objectives)
{
    /// <summary>The held quest's own id.</summary>
    public long nfk() => id;

    /// <summary>The quest's catalog id.</summary>
    public long nfl() => questId;

    public bool amgs() => isTracked;

    /// <summary>Which of its objectives are done.</summary>
    public System.Collections.Generic.IReadOnlyList<bool> amgr() => objectives;
}
