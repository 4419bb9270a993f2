using System;
using System.Windows.Media;

namespace App;

/// <summary>
/// One badge of an overlay row's banner: its text, colour and opacity, and its rank. A lower
/// Priority wins; the first group's badges take 0/4/8 and the cooldown and recovery badges the
/// numbers between, on the same scale.
/// </summary>
public sealed class BadgeStyle
{
    public string Label { get; init; } = string.Empty;

    public string Tooltip { get; init; } = string.Empty;

    public Brush? Fill { get; init; }

    public double Opacity { get; init; } = 1.0;

    public int Priority { get; private set; }

    public void SetPriority(int value) => Priority = value;

    public void SetRank(int value) => Priority = value;

    public StatusViewModel ToViewModel() => new StatusViewModel { Accent = Fill, Progress = Opacity };
}

/// <summary>
/// A counted record of one id on one unit (VehicleId): its counts, when it was seen, its rule and
/// its timing.
/// </summary>
public sealed class CacheRecord
{
    /// <summary>The rule a record follows: its category, its limit (0 or less is unlimited) and whether it repeats.</summary>
    public sealed class Rule
    {
        public string Category { get; init; } = string.Empty;

        public int Limit { get; init; }

        public bool IsRepeat { get; init; }
    }

    public uint VehicleId { get; set; }

    public uint DisplayPid { get; set; }

    public uint MaxCount { get; set; }

    public uint Length { get; set; }

    public bool IsChecked { get; set; }

    public int Count { get; set; }

    public Rule? Rules { get; set; }

    public DateTime Seen { get; set; }

    public DateTime? Expires { get; set; }

    public DateTime? Last { get; set; }

    public DateTime? Next { get; set; }

    public int Interval { get; set; }

    public double PerSecond { get; set; }

    public uint GetOwnerId() => VehicleId;

    public uint Code() => DisplayPid;

    public Rule? Entry() => Rules;

    public DateTime SeenAt() => Seen;

    public DateTime? ExpiresAt() => Expires;

    public DateTime? LastAt() => Last;

    public DateTime? NextAt() => Next;

    public int IntervalSeconds() => Interval;

    public double Rate() => PerSecond;

    public long Total() => Count;

    public CacheRecord Clone() => (CacheRecord)MemberwiseClone();
}

/// <summary>A running timer of one unit: its length in seconds (Average), its start and whether it recharges.</summary>
public sealed class ActiveTimer
{
    public double Average { get; set; }

    public DateTime Started { get; set; }

    public bool Recharging { get; set; }

    public DateTime StartedAt() => Started;

    public bool IsRecharging() => Recharging;
}

/// <summary>How a lane's queue is served.</summary>
public enum ServiceMode
{
    Normal,
    Focus,
}

/// <summary>The unit a countdown ran for.</summary>
public sealed class ServiceSettings
{
    public uint Id { get; init; }

    public string Name { get; init; } = string.Empty;
}
