using System;
using System.Collections.Generic;

/// <summary>The set bonus the inspector lists: its modifiers, then its items, with a tier and a name.</summary>
public sealed class BonusSet
{
    public IReadOnlyList<Modifier> Modifiers { get; init; } = Array.Empty<Modifier>();
    public IReadOnlyList<RemoteConfig.RemoteItem> Items { get; init; } = Array.Empty<RemoteConfig.RemoteItem>();
    public int Tier { get; init; }
    public string Name { get; init; } = string.Empty;
}

public sealed class Modifier
{
    public string Name { get; init; } = string.Empty;
    public string Detail { get; init; } = string.Empty;
    public bool IsActive { get; init; }
}
