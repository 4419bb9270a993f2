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
    private static TimeZoneInfo FindTimeZone(string system, TimeSpan offset, string id)
    {
        return TimeZoneInfo.TryFindSystemTimeZoneById(system, out TimeZoneInfo? zone) ? zone : TimeZoneInfo.CreateCustomTimeZone(id, offset, id, id);
    }

    public TimeZoneInfo alqg()
    {
        return _timeZone;
    }

    public ZoneFlags alqi()
    {
        return _flags;
    }

    public TagFilter alqh()
    {
        return _tags;
    }

    /// <summary>The zone's code, stamped on a profile once its start-up checks pass.</summary>
    public string alqf()
    {
        return _code;
    }

    /// <summary>The zone's data folder, under the program's folder.</summary>
    public string GetPath()
    {
        return System.IO.Path.Combine(StoragePaths.GetSettingsFolder(), "cache", _code);
    }

    public string GetPath(string name)
    {
        return System.IO.Path.Combine(GetPath(), name);
    }

    public Source GetSource()
    {
        return new Source(GetPath());
    }

    /// <summary>A data folder or file that may not exist yet.</summary>
    public sealed class Source
    {
        private readonly string path;

        public Source(string path)
        {
            this.path = path;
        }

        public bool Exists()
        {
            return System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
        }
    }
}
