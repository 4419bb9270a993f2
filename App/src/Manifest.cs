using System.Collections.Generic;

/// <summary>
/// Manifest of a blob envelope.
/// </summary>
public sealed class Manifest
{
    /// <summary>The instrument segments the note editor lists.</summary>
    public List<ReportModel>? Segments { get; set; }
}
