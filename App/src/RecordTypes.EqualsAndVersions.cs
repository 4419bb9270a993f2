public static partial class RecordTypes
{
    private readonly record struct ColorValue(float Red, float Green, float Blue, float Alpha);

    /// <summary>
    /// One resource entry: its id, name and block, its aliases, its key in codeLabels and its slot
    /// (-1 for none).
    /// </summary>
    private sealed record LabelSet(uint Id, string Name, string Block, string[] Aliases, int Code, int Slot);

    private readonly partial struct Descriptor
    {
        /// <summary>
        /// Compares the fields GetHashCode walks, in the same order.
        /// </summary>
        public bool Equals(Descriptor other)
        {
            return global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(Offset, other.Offset)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(Length, other.Length)
                && global::System.Collections.Generic.EqualityComparer<uint>.Default.Equals(Flags, other.Flags)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(Position, other.Position)
                && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(Index, other.Index)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Title, other.Title)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(Size, other.Size)
                && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(Count, other.Count)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(StartTime, other.StartTime)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(EndTime, other.EndTime)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(Duration, other.Duration)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsEnabled, other.IsEnabled)
                && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(Priority, other.Priority)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsVisible, other.IsVisible)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsLocked, other.IsLocked)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsHidden, other.IsHidden)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsReadOnly, other.IsReadOnly)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsDefault, other.IsDefault)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsArchived, other.IsArchived)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Author, other.Author)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Description, other.Description)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Category, other.Category)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Tag, other.Tag)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Color, other.Color)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Notes, other.Notes)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Comment, other.Comment)
                && global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.IReadOnlyDictionary<int, float>>.Default.Equals(Weights, other.Weights)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Path, other.Path)
                && global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.IReadOnlyList<int>>.Default.Equals(Ids, other.Ids)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Code, other.Code)
                && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(Rank, other.Rank)
                && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(Level, other.Level)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsExpanded, other.IsExpanded)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Alias, other.Alias)
                && global::System.Collections.Generic.EqualityComparer<global::System.Collections.Generic.IReadOnlyList<int>>.Default.Equals(Steps, other.Steps)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(IsSelected, other.IsSelected)
                && global::System.Collections.Generic.EqualityComparer<global::System.Nullable<bool>>.Default.Equals(Preferred, other.Preferred)
                && global::System.Collections.Generic.EqualityComparer<global::System.Nullable<bool>>.Default.Equals(Override, other.Override)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(Prefix, other.Prefix)
                && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(Version, other.Version);
        }
    }

    private readonly partial struct CacheRecord
    {
        /// <summary>
        /// Compares the fields GetHashCode walks, in the same order.
        /// </summary>
        public bool Equals(CacheRecord other)
        {
            return global::System.Collections.Generic.EqualityComparer<CacheSource>.Default.Equals(source, other.source)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(firstTick, other.firstTick)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(end, other.end)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(created, other.created)
                && global::System.Collections.Generic.EqualityComparer<long>.Default.Equals(expiryTicks, other.expiryTicks)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(isFrozen, other.isFrozen)
                && global::System.Collections.Generic.EqualityComparer<bool>.Default.Equals(isShared, other.isShared)
                && global::System.Collections.Generic.EqualityComparer<string>.Default.Equals(note, other.note)
                && global::System.Collections.Generic.EqualityComparer<int>.Default.Equals(attempts, other.attempts);
        }
    }

    /// <summary>
    /// code packs a version: the top byte, the next byte and the low 16 bits.
    /// </summary>
    private sealed partial record class RankedStamp
    {
        private int GetMajor() => (int)(code >> 24);

        private int GetMinor() => (int)((code >> 16) & 0xFF);

        private int GetBuild() => (int)(code & 0xFFFF);
    }

    /// <summary>
    /// seed packs a version the same way as RankedStamp's code.
    /// </summary>
    private sealed partial class ItemSource
    {
        private int GetFirstPart() => (int)(seed >> 24);

        private int GetSecondPart() => (int)((seed >> 16) & 0xFF);

        private int GetThirdPart() => (int)(seed & 0xFFFF);
    }
}
