/// <summary>
/// Attachment of a session record: a counted row whose rank resets daily or weekly.
/// </summary>
public sealed class RecordMetadata
{
    public string Category { get; set; } = string.Empty;

    /// <summary>The reset period.</summary>
    public string Notes { get; set; } = string.Empty;

    /// <summary>The sharing mode.</summary>
    public string Comment { get; set; } = string.Empty;

    public int Level { get; set; }

    public int Depth { get; set; }

    public int SubRank { get; set; }

    public int Rank { get; set; }

    public int Priority { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    public DateTime CreatedUtc { get; set; }
}
