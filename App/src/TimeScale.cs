using System;
using System.Collections.Generic;
using System.Linq;
using App;

/// <summary>
/// A tempo map: converts between seconds and ticks (960 a beat) through a list of tempo markers.
/// The editor places its markers (tempo, time signature, text) at the fixed-rate ticks of their
/// times (Interpolation, 1920 a second); a tempo marker counts from there. Before the first
/// marker, and with no markers, the tempo is 120 beats a minute.
/// </summary>
internal sealed class TimeScale
{
    private readonly double[] ticks;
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

        ticks = new double[sorted.Count];
        seconds = new double[sorted.Count];
        tempos = new double[sorted.Count];
        for (int i = 0; i < sorted.Count; i++)
        {
            seconds[i] = Interpolation.pxs(sorted[i].LifetimeTicks);
            tempos[i] = Math.Clamp(sorted[i].IdleSeconds, 1, 999);
            ticks[i] = i == 0 ? 0d : ticks[i - 1] + (seconds[i] - seconds[i - 1]) * tempos[i - 1] * Interpolation.TicksPerBeat / 60d;
        }
    }

    /// <summary>Tempo markers placed on beat ticks (as captions and MIDI files place them), moved to the fixed-rate ticks of their times.</summary>
    public static List<TimeoutOptions> AtTimes(IEnumerable<TimeoutOptions> markers)
    {
        var result = new List<TimeoutOptions>();
        double time = 0d;
        long tick = 0L;
        int tempo = Interpolation.DefaultTempo;
        foreach (TimeoutOptions marker in markers.OrderBy(marker => marker.LifetimeTicks))
        {
            time += (Math.Max(0L, marker.LifetimeTicks) - tick) * 60d / (tempo * Interpolation.TicksPerBeat);
            tick = Math.Max(0L, marker.LifetimeTicks);
            tempo = Math.Clamp(marker.IdleSeconds, 1, 999);
            result.Add(new TimeoutOptions { LifetimeTicks = Interpolation.ToTicks(time), IdleSeconds = marker.IdleSeconds });
        }

        return result;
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
        int i = Array.BinarySearch(ticks, t);
        if (i < 0)
        {
            i = ~i - 1;
        }

        i = Math.Clamp(i, 0, ticks.Length - 1);
        return seconds[i] + (t - ticks[i]) * 60d / (tempos[i] * Interpolation.TicksPerBeat);
    }

    /// <summary>Ticks that a span of seconds covers from a start time.</summary>
    public double qjo(double startSeconds, double lengthSeconds)
    {
        double start = Math.Max(0d, startSeconds);
        return qjn(start + Math.Max(0d, lengthSeconds)) - qjn(start);
    }

    /// <summary>A time snapped to the nearest multiple of a step in ticks (counted from offset ticks); a step of 0 or less leaves it.</summary>
    public double qjn(double position, double width, double offset)
    {
        if (!(width > 0d))
        {
            return Math.Max(0d, position);
        }

        double steps = Math.Round((qjn(position) - offset) / width);
        return qjo(Math.Max(0d, steps * width + offset));
    }

    /// <summary>Seconds that a span of ticks lasts from a start time.</summary>
    public double qjn(double start, double width) => qjo(qjn(start) + Math.Max(0d, width)) - Math.Max(0d, start);

    /// <summary>The ticks of this map at a marker's fixed-rate tick (its time).</summary>
    public double qjp(double tick)
    {
        return qjn(Interpolation.pxs(tick));
    }
}
