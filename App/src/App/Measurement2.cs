namespace App;

/// <summary>
/// One row of the ranked uptime table: a unit (MinValue, Name) and one of its buffs (MaxValue,
/// Unit), with the most stacks (Count), whether it is up now (IsEnabled), its uptime in percent
/// (Scale) and seconds (Offset), and how often it was applied (Precision).
/// </summary>
public sealed class Measurement2
{
    public string Name { get; set; } = string.Empty;

    public uint MinValue { get; set; }

    public uint MaxValue { get; set; }

    public string Unit { get; set; } = string.Empty;

    public uint Count { get; set; }

    public bool IsEnabled { get; set; }

    public double Scale { get; set; }

    public double Offset { get; set; }

    public int Precision { get; set; }
}
