using System;
using System.Collections.Generic;

/// <summary>The toolbar's saved settings: the two fixed entries' values and one snapshot per handler.</summary>
public sealed class ServerSettings
{
    public string BasePath { get; set; } = string.Empty;

    public bool UseCompression { get; set; }

    public int RetryCount { get; set; } = 1;

    public string LogPath { get; set; } = string.Empty;

    public Dictionary<string, StateSnapshot> Handlers { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}

/// <summary>One toolbar handler's state.</summary>
public sealed class StateSnapshot
{
    public bool Enabled { get; set; }

    public string Label { get; set; } = string.Empty;

    public int Level { get; set; }
}
