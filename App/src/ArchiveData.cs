using System;
using System.Collections.Generic;

/// <summary>
/// One logged message: its time, code, length and named fields.
/// </summary>
public static class ArchiveData
{
    public sealed class ArchiveHeader(DateTime time, uint code, int length, IReadOnlyList<ArchiveEntry> entries)
    {
        public DateTime hvc() => time;

        public uint alcl() => code;

        public int alcn() => length;

        public IReadOnlyList<ArchiveEntry> alco() => entries;
    }

    /// <summary>A field of a message: its name, raw value and the kind or decimal form of it.</summary>
    public sealed class ArchiveEntry(string name, string value, string kind)
    {
        public string Name => name;

        public string Value => value;

        public string Kind => kind;
    }
}
