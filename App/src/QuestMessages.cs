using System;
using System.Collections.Generic;

/// <summary>
/// A character's quest list as the game sends it: whose it is (name, slot), when it was taken,
/// the quests held (WindowSettings) and the finished ones with their times (LinkEntry).
/// </summary>
public sealed class RequestOptions2(string name, int slot, DateTime takenAt, IReadOnlyList<WindowSettings> quests, IReadOnlyList<LinkEntry> finished, bool isComplete)
{
    public string akws() => name;

    public int hdl() => slot;

    public DateTime akwr() => takenAt;

    public IReadOnlyList<WindowSettings> akxf() => quests;

    public IReadOnlyList<LinkEntry> akxg() => finished;

    /// <summary>Whether the list is whole; a partial one is not applied.</summary>
    public bool akya() => isComplete;
}

/// <summary>A quest of the catalog: its category, title, two description texts and id.</summary>
public sealed class RequestInfo2(long id, string category, string title, string subtitle, string details)
{
    public string Title { get; } = title;

    public string aldh() => category;

    public string iej() => subtitle;

    public string iem() => details;

    public long ieg() => id;
}

/// <summary>A finished quest: its two completion counts, its catalog id and when (Unix milliseconds).</summary>
public sealed class LinkEntry(int count, int repeatCount, long questId, long finishedAtUnixMs)
{
    public int aljj() => count;

    public int alji() => repeatCount;

    public long jbe() => questId;

    public long jbg() => finishedAtUnixMs;
}

/// <summary>The character the quest sync counts for: its name and server slot.</summary>
public sealed class CacheEntry(string name, int slot)
{
    public string umd() => name;

    public int aoej() => slot;
}
