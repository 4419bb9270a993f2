using System;
using System.Collections.Generic;

/// <summary>
/// Search a cache key stands for: one scheduled item of the timeline, with its start, its
/// durations, its records and the slots that place them.
/// </summary>
public sealed class SearchCriteria
{
    private readonly ulong id;
    private readonly DateTime startsAt;
    private readonly bool isInactive;
    private readonly bool hasDetail;
    private readonly string note;
    private readonly bool? isConfirmed;
    private readonly string summary;
    private readonly int count;
    private readonly bool isRepeated;
    private readonly IReadOnlyList<double> durations;
    private readonly IReadOnlyList<Record> records;
    private readonly IReadOnlyList<VersionNumber> slots;

    public SearchCriteria(ulong id, string title, string code, DateTime startsAt, bool isInactive, bool hasDetail, string note, bool? isConfirmed, string summary, int count, bool isRepeated, IReadOnlyList<double> durations, IReadOnlyList<Record> records, IReadOnlyList<VersionNumber> slots)
    {
        this.id = id;
        Title = title ?? string.Empty;
        Code = code ?? string.Empty;
        this.startsAt = startsAt;
        this.isInactive = isInactive;
        this.hasDetail = hasDetail;
        this.note = note ?? string.Empty;
        this.isConfirmed = isConfirmed;
        this.summary = summary ?? string.Empty;
        this.count = count;
        this.isRepeated = isRepeated;
        this.durations = durations ?? Array.Empty<double>();
        this.records = records ?? Array.Empty<Record>();
        this.slots = slots ?? Array.Empty<VersionNumber>();
    }

    public string Title { get; }

    public string Code { get; }

    public ulong ajuw() => id;

    /// <summary>When the item starts (local time).</summary>
    public DateTime ajvb() => startsAt;

    /// <summary>Whether the item is inactive; inactive items share one group.</summary>
    public bool dfp() => isInactive;

    public bool ajux() => hasDetail;

    public string ajuy() => note;

    /// <summary>False shows a warning; null means unknown.</summary>
    public bool? ajuz() => isConfirmed;

    public string ajvg() => summary;

    public int ajva() => count;

    public bool dfq() => isRepeated;

    /// <summary>Durations in seconds.</summary>
    public IReadOnlyList<double> ajvc() => durations;

    public IReadOnlyList<Record> ajvd() => records;

    public IReadOnlyList<VersionNumber> ajve() => slots;
}
