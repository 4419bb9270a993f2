/// <summary>
/// One row of the per-skill table: a unit (FirstId, Label) and one of its skills (SecondId,
/// Description), with the damage (ByteCount), the largest and smallest hit (ReadCount,
/// WriteCount), the average hit (MinBytes), the rate per second (MaxBytes), the share of the
/// total (Ratio), the hit count (Rank) and the flag counts and their percentages.
/// </summary>
public sealed class LatencyStats
{
    public string Label { get; set; } = string.Empty;

    public uint FirstId { get; set; }

    public uint SecondId { get; set; }

    /// <summary>True for the row of the skill's estimated hits.</summary>
    public bool IsEmpty { get; set; }

    public string Description { get; set; } = string.Empty;

    public long ByteCount { get; set; }

    public long ReadCount { get; set; }

    public long WriteCount { get; set; }

    public long MinBytes { get; set; }

    public long MaxBytes { get; set; }

    public double Ratio { get; set; }

    public int Rank { get; set; }

    public int Level { get; set; }

    public double AverageLatency { get; set; }

    public double P50Latency { get; set; }

    public double P95Latency { get; set; }

    public double P99Latency { get; set; }
}
