using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

/// <summary>
/// Colour gradient of a graph layout. The note editor uses it as its render layout: the song's
/// note events in seconds.
/// </summary>
public sealed class Gradient
{
    private readonly ImmutableArray<ViewOptions2> markers;

    public Gradient()
    {
        markers = ImmutableArray<ViewOptions2>.Empty;
    }

    internal Gradient(ImmutableArray<ViewOptions2> markers)
    {
        this.markers = markers.IsDefault ? ImmutableArray<ViewOptions2>.Empty : markers;
    }

    internal IReadOnlyList<ViewOptions2> GetMarkers() => markers;

    /// <summary>Seconds until the last event ends.</summary>
    internal double akcz() => markers.Length == 0 ? 0d : markers.Max(marker => marker.GetTime() + marker.GetDuration());
}
