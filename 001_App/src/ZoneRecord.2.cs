using System;

public sealed partial class ZoneRecord
{
    /// <summary>
    /// The tree holds no base address for a zone, so the hidden string the caller passes as key is
    /// the whole address, the same for every zone.
    /// </summary>
    public string kjb(string key)
    {
        return key;
    }

    public string BuildUrl(string key)
    {
        return kjb(key);
    }

    /// <summary>
    /// The zone's code, which names it as a source.
    /// </summary>
    public string kjb()
    {
        return _code;
    }

    public TagFilter GetSettings()
    {
        return _tags;
    }

    public TimeZoneInfo GetTimeZone()
    {
        return _timeZone;
    }

    /// <summary>
    /// The system zone with id system when this machine has it; otherwise a zone named id with the
    /// fixed offset and no daylight-saving rules.
    /// </summary>
    private static TimeZoneInfo kjb(string system, TimeSpan offset, string id)
    {
        return TimeZoneInfo.TryFindSystemTimeZoneById(system, out TimeZoneInfo? zone) ? zone : TimeZoneInfo.CreateCustomTimeZone(id, offset, id, id);
    }
}
