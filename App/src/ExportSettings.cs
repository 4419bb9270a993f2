using System.Collections.Generic;

/// <summary>
/// The timer board's state: the session records and which of them is pinned (Title) and last
/// touched (Subtitle). Saved by the host and handed back to the board.
/// </summary>
public sealed class ExportSettings
{
    public bool IsActive { get; set; }

    /// <summary>Id of the pinned record.</summary>
    public string Title { get; set; } = string.Empty;

    /// <summary>Id of the record touched last.</summary>
    public string Subtitle { get; set; } = string.Empty;

    public List<SessionRecord> Filters { get; set; } = [];

    public bool IncludeHidden { get; set; }

    public List<SessionRecord> Exclusions { get; set; } = [];

    public PlacementSettings? Format { get; set; } = new();
}

/// <summary>Message the board sends its host when a record is removed.</summary>
public sealed record ErrorInfo(string Description, int Slot, string Note, string Name);

/// <summary>One shop offer read from the items file.</summary>
public sealed class InputRecord
{
    public string MapName { get; set; } = string.Empty;

    public string NpcName { get; set; } = string.Empty;

    public string RewardName { get; set; } = string.Empty;

    public int RewardCount { get; set; }

    public string RewardKind { get; private set; } = string.Empty;

    public string CurrencyName { get; set; } = string.Empty;

    public int CurrencyAmount { get; set; }

    public int MaxPurchase { get; set; }

    public int ResetInterval { get; private set; }

    public string ResetPeriod { get; private set; } = string.Empty;

    public string ResetMode { get; private set; } = string.Empty;

    public void Apply(string rewardKind) => RewardKind = rewardKind;

    public void Apply(int resetInterval) => ResetInterval = resetInterval;

    public void SetPeriod(string period) => ResetPeriod = period;

    public void SetMode(string mode) => ResetMode = mode;
}

/// <summary>A server or place the catalog names; Host, Address and the aliases identify it.</summary>
public sealed class Endpoint
{
    private IReadOnlyList<string> aliases = [];

    public string Host { get; set; } = string.Empty;

    public string Address { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public IReadOnlyList<string> Aliases => aliases;

    public void SetAliases(IReadOnlyList<string> values) => aliases = values ?? [];
}

/// <summary>The task catalog the board counts its columns from; ready once it holds endpoints.</summary>
public sealed class Catalog4
{
    private readonly IReadOnlyList<Endpoint> endpoints;
    private readonly IReadOnlyList<Endpoint> primaryItems;
    private readonly IReadOnlyList<Endpoint> secondaryItems;
    private readonly IReadOnlyList<Endpoint> extraItems;
    private readonly Dictionary<long, RequestInfo2> requests = new();

    public Catalog4(IReadOnlyList<Endpoint> endpoints, IReadOnlyList<Endpoint> primaryItems, IReadOnlyList<Endpoint> secondaryItems, IReadOnlyList<Endpoint> extraItems)
    {
        this.endpoints = endpoints;
        this.primaryItems = primaryItems;
        this.secondaryItems = secondaryItems;
        this.extraItems = extraItems;
    }

    public bool IsReady() => endpoints.Count > 0;

    public IReadOnlyList<Endpoint> GetEndpoints() => endpoints;

    public IReadOnlyList<Endpoint> GetPrimaryItems() => primaryItems;

    public IReadOnlyList<Endpoint> GetSecondaryItems() => secondaryItems;

    public IReadOnlyList<Endpoint> GetExtraItems() => extraItems;

    /// <summary>The quests, by id.</summary>
    public Dictionary<long, RequestInfo2> ajzw() => requests;
}

/// <summary>The day and week boundaries of one instant; a new value means the day part rolled over.</summary>
public readonly record struct CompositeKey(long DayStart, long WeekStart, long LocalDate, int QuietLevel, int WeekBucket, int ShiftedWeekBucket, int DayIndex);
