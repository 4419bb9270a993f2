using System;
using System.Collections.Generic;

/// <summary>The toolbar's saved settings: the two fixed entries' values and one snapshot per handler.</summary>
public sealed class ServerSettings
{
    public string BasePath { get; set; } = string.Empty;

    public bool UseCompression { get; set; }

    public int RetryCount { get; set; } = 1;

    public string LogPath { get; set; } = string.Empty;

    private Dictionary<string, StateSnapshot> handlers = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Handlers by key, any case; a loaded table keeps that comparison.</summary>
    public Dictionary<string, StateSnapshot> Handlers
    {
        get => handlers;
        set => handlers = new Dictionary<string, StateSnapshot>(value ?? new Dictionary<string, StateSnapshot>(), StringComparer.OrdinalIgnoreCase);
    }
}

/// <summary>One toolbar handler's state.</summary>
public sealed class StateSnapshot
{
    public bool Enabled { get; set; }

    public string Label { get; set; } = string.Empty;

    public int Level { get; set; }
}
