using System;
using System.Collections.Generic;

namespace App;

/// <summary>
/// What one source unit (VehicleId) did in the session: when it was first and last seen, and one
/// Candidate per target it hit.
/// </summary>
public sealed partial class ChannelSnapshot
{
    private readonly Dictionary<uint, Candidate> candidates = new();

    public uint VehicleId { get; set; }

    public DateTime FirstSeenLocal { get; set; }

    public DateTime LastSeenLocal { get; set; }

    public uint GetId() => VehicleId;

    public Dictionary<uint, Candidate> GetCandidates() => candidates;

    public DateTime? GetFirstSeen() => FirstSeenLocal == default ? null : FirstSeenLocal;

    public DateTime? GetLastSeen() => LastSeenLocal == default ? null : LastSeenLocal;

    public void SetFirstSeen(DateTime value) => FirstSeenLocal = value;

    public void SetLastSeen(DateTime value) => LastSeenLocal = value;
}

/// <summary>
/// One target (VersionId) of a source unit: its label (VersionString), its span, and what it took
/// (Size) in how many hits (Revision).
/// </summary>
public sealed partial class Candidate
{
    public uint VersionId { get; set; }

    public string VersionString { get; set; } = string.Empty;

    public DateTime StartedLocal { get; set; }

    public DateTime LastSeenLocal { get; set; }

    public long Size { get; set; }

    public int Revision { get; set; }

    public uint GetId() => VersionId;

    public string GetLabel() => VersionString;

    /// <summary>The hit count, which breaks ties between targets of equal size.</summary>
    public long Bonus() => Revision;

    public DateTime? GetFirstSeen() => StartedLocal == default ? null : StartedLocal;

    public DateTime? GetLastSeen() => LastSeenLocal == default ? null : LastSeenLocal;

    public void SetFirstSeen(DateTime value) => StartedLocal = value;

    public void SetLastSeen(DateTime value) => LastSeenLocal = value;
}
