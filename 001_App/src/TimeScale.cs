using System;
using System.Collections.Generic;
using System.Linq;
using App;

/// <summary>
/// A tempo map: converts between seconds and ticks (960 a beat) through a list of tempo markers.
/// Before the first marker, and with no markers, the tempo is 120 beats a minute.
/// </summary>
internal sealed class TimeScale
{
    private readonly long[] ticks;
    private readonly double[] seconds;
    private readonly double[] tempos;

    public TimeScale(IEnumerable<TimeoutOptions> markers)
    {
        List<TimeoutOptions> sorted = (markers ?? Enumerable.Empty<TimeoutOptions>())
            .Where(marker => marker != null)
            .OrderBy(marker => marker.LifetimeTicks)
            .ToList();
        if (sorted.Count == 0 || sorted[0].LifetimeTicks > 0)
        {
            sorted.Insert(0, new TimeoutOptions { LifetimeTicks = 0, IdleSeconds = Interpolation.DefaultTempo });
        }

        ticks = new long[sorted.Count];
        seconds = new double[sorted.Count];
        tempos = new double[sorted.Count];
        for (int i = 0; i < sorted.Count; i++)
        {
            ticks[i] = Math.Max(0L, sorted[i].LifetimeTicks);
            tempos[i] = Math.Clamp(sorted[i].IdleSeconds, 1, 999);
            seconds[i] = i == 0 ? 0d : seconds[i - 1] + (ticks[i] - ticks[i - 1]) * 60d / (tempos[i - 1] * Interpolation.TicksPerBeat);
        }
    }

    /// <summary>A tempo map from caption text; its t commands give the markers.</summary>
    public static TimeScale qjn(string text)
    {
        return new TimeScale(Projections.BuildSegments(new List<string> { text ?? string.Empty }));
    }

    /// <summary>Ticks at a time in seconds.</summary>
    public double qjn(double time)
    {
        double t = Math.Max(0d, time);
        int i = Array.BinarySearch(seconds, t);
        if (i < 0)
        {
            i = ~i - 1;
        }

        i = Math.Clamp(i, 0, seconds.Length - 1);
        return ticks[i] + (t - seconds[i]) * tempos[i] * Interpolation.TicksPerBeat / 60d;
    }

    /// <summary>Seconds at a tick.</summary>
    public double qjo(double tick)
    {
        double t = Math.Max(0d, tick);
        int i = Array.BinarySearch(ticks, (long)Math.Floor(t));
        if (i < 0)
        {
            i = ~i - 1;
        }

        i = Math.Clamp(i, 0, ticks.Length - 1);
        return seconds[i] + (t - ticks[i]) * 60d / (tempos[i] * Interpolation.TicksPerBeat);
    }

    /// <summary>Seconds that a span of ticks lasts when it starts at the given time.</summary>
    public double qjo(double startSeconds, double lengthTicks)
    {
        return qjo(qjn(startSeconds) + Math.Max(0d, lengthTicks)) - Math.Max(0d, startSeconds);
    }

    /// <summary>Ticks that a span of seconds covers from position + offset.</summary>
    public double qjn(double position, double width, double offset)
    {
        double start = Math.Max(0d, position + offset);
        return qjn(start + Math.Max(0d, width)) - qjn(start);
    }

    /// <summary>Ticks that a span of seconds covers from a start time.</summary>
    public double qjn(double start, double width) => qjn(start, width, 0d);

    /// <summary>A tick position as this map counts it: never before tick 0.</summary>
    public double qjp(double tick)
    {
        return Math.Max(0d, tick);
    }
}
