using System;

/// <summary>
/// Records the MainWindow11 list shows.
/// </summary>
public static class Records
{
    /// <summary>
    /// One saved settings record: when it was taken, whether it is active (unknown when null) and
    /// when it ended (Unix milliseconds, 0 for not yet), with its values.
    /// </summary>
    public sealed class SettingsRecord(DateTime timestamp, bool? activeState, long endMillis)
    {
        public DateTime GetTimestamp() => timestamp;

        public bool? GetActiveState() => activeState;

        public long GetEndMillis() => endMillis;

        public uint Revision { get; set; }

        public float Weight { get; set; }

        public float Scale { get; set; }

        public float Offset { get; set; }

        public long Duration { get; set; }

        public string Notes { get; set; } = string.Empty;

        public string Query { get; set; } = string.Empty;

        public string Owner { get; set; } = string.Empty;

        public string Prefix { get; set; } = string.Empty;

        public string Label { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public string Category { get; set; } = string.Empty;

        public string Source { get; set; } = string.Empty;

        public string Target { get; set; } = string.Empty;

        public string Suffix { get; set; } = string.Empty;

        public string Version { get; set; } = string.Empty;

        public string Region { get; set; } = string.Empty;

        public string Locale { get; set; } = string.Empty;

        public string Culture { get; set; } = string.Empty;

        public string Url { get; set; } = string.Empty;

        public string Host { get; set; } = string.Empty;

        public string Path { get; set; } = string.Empty;

        public string Token { get; set; } = string.Empty;

        public string Secret { get; set; } = string.Empty;

        public string Remark { get; set; } = string.Empty;

        public string Alias { get; set; } = string.Empty;

        public string Tag { get; set; } = string.Empty;

        public string Group { get; set; } = string.Empty;

        public string Section { get; set; } = string.Empty;

        public string Key { get; set; } = string.Empty;

        public string Payload { get; set; } = string.Empty;

        public string Header { get; set; } = string.Empty;

        public string Footer { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;

        public string Signature { get; set; } = string.Empty;

        public string Checksum { get; set; } = string.Empty;

        public string Format { get; set; } = string.Empty;

        public string Encoding { get; set; } = string.Empty;

        public string Mode { get; set; } = string.Empty;

        public string Strategy { get; set; } = string.Empty;

        public string Provider { get; set; } = string.Empty;
    }
}
