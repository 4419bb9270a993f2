using System;
using System.Collections.Generic;

/// <summary>
/// The project document that LookupCache keeps.
/// </summary>
public sealed class AppDocument
{
    public string Code { get; set; } = string.Empty;

    public int Version { get; set; } = 1;

    /// <summary>The document's name.</summary>
    public string Owner { get; set; } = string.Empty;

    public string Note { get; set; } = string.Empty;

    public DateTime CreatedAt { get; set; } = DateTime.UtcNow;

    public DateTime UpdatedAt { get; set; } = DateTime.UtcNow;

    public Dictionary<string, string> Metadata { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    public PlaybackOptions Options { get; set; } = new();

    /// <summary>The tempo markers.</summary>
    public List<App.TimeoutOptions> Items { get; set; } = new();

    /// <summary>The time signatures.</summary>
    public List<RetryOptions> Entries { get; set; } = new();

    /// <summary>The text markers: tick and text.</summary>
    public List<ItemRecord> Links { get; set; } = new();

    /// <summary>The tracks.</summary>
    public List<LayoutSettings3> Steps { get; set; } = new();
}
