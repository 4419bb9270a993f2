using System.Diagnostics;

/// <summary>
/// A value that follows its target: the first target is taken as it is, and each later one moves
/// the value a fifth of the way towards it. Safe to use from the audio thread.
/// </summary>
public sealed class SmoothedValue
{
    private readonly object gate = new object();
    private double value;
    private double target;
    private bool hasValue;

    public SmoothedSnapshot Snapshot()
    {
        lock (gate)
            return new SmoothedSnapshot(value, target);
    }

    public void Reset()
    {
        lock (gate)
        {
            value = 0d;
            target = 0d;
            hasValue = false;
        }
    }

    /// <summary>
    /// NaN and infinities are ignored.
    /// </summary>
    public void SetTarget(double next)
    {
        if (!double.IsFinite(next))
            return;

        lock (gate)
        {
            target = next;
            value = hasValue ? value + (next - value) * 0.2d : next;
            hasValue = true;
        }
    }

    /// <summary>
    /// Takes the time between two Stopwatch timestamps, in milliseconds, as the next target.
    /// </summary>
    public void Record(long startTimestamp, long endTimestamp)
    {
        SetTarget(Stopwatch.GetElapsedTime(startTimestamp, endTimestamp).TotalMilliseconds);
    }
}

public readonly struct SmoothedSnapshot
{
    private readonly double value;
    private readonly double target;

    public SmoothedSnapshot(double value, double target)
    {
        this.value = value;
        this.target = target;
    }

    public double GetValue() => value;

    public double GetTarget() => target;
}

/// <summary>
/// Left and right levels from two values; NaN and infinities count as 0.
/// </summary>
public static class LevelCalculator
{
    public static StereoLevels Calculate(double left, double right)
    {
        return new StereoLevels(double.IsFinite(left) ? left : 0d, double.IsFinite(right) ? right : 0d);
    }
}

public readonly struct StereoLevels
{
    private readonly double left;
    private readonly double right;

    public StereoLevels(double left, double right)
    {
        this.left = left;
        this.right = right;
    }

    public double GetLeft() => left;

    public double GetRight() => right;
}
