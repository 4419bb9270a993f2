/// <summary>
/// What a zone offers.
/// </summary>
[System.Flags]
public enum ZoneFlags
{
    None = 0,
    /// <summary>The schedule editor works with this zone.</summary>
    ScheduleEditor = 1,
    /// <summary>The zone's catalog must also list secondary channels.</summary>
    SecondaryChannels = 2,
}

public static class ZoneFlagsExtensions
{
    public static bool alzk(this ZoneFlags flags) => flags.HasFlag(ZoneFlags.ScheduleEditor);

    public static bool lxd(this ZoneFlags flags) => flags.HasFlag(ZoneFlags.SecondaryChannels);
}
