using System;

/// <summary>
/// The tree holds no zone list, so the catalog has one default zone: UTC, with no region or
/// abbreviation, the default region build and no flags. Its addresses are the hidden strings the
/// callers pass as keys (see ZoneRecord.kjb).
/// </summary>
public static class ZoneCatalog
{
    private static readonly ZoneRecord defaultZone = new ZoneRecord(TimeZoneInfo.Utc.Id, false, TimeZoneInfo.Utc.Id, 0, string.Empty, string.Empty, TimeZoneInfo.Utc.Id, TimeSpan.Zero, new TagFilter(TimeZoneInfo.Utc.Id, default), ZoneFlags.ScheduleEditor);

    public static ZoneRecord GetDefault()
    {
        return defaultZone;
    }

    /// <summary>The zone in use: the default one, the only zone the catalog holds.</summary>
    public static ZoneRecord GetCurrent()
    {
        return GetDefault();
    }

    /// <summary>The zone with the given code; the default zone stands for any other code.</summary>
    public static ZoneRecord Find(string? code)
    {
        return GetDefault();
    }

    public static ZoneRecord Resolve()
    {
        return GetDefault();
    }

    /// <summary>The zone with the code; with one zone in the catalog, always the default one.</summary>
    public static ZoneRecord Resolve(string code)
    {
        return GetDefault();
    }

    /// <summary>The game mode a zone runs; the default zone names none.</summary>
    public static string GetMode(string code)
    {
        return string.Empty;
    }

    /// <summary>A zone code as keys use it: trimmed and upper-case; null is empty.</summary>
    public static string Normalize(string? code)
    {
        return (code ?? string.Empty).Trim().ToUpperInvariant();
    }
}
