using System;
using System.Collections.Generic;

namespace App
{
    public sealed partial class MainWindow8
    {
        // Types of the note editor that its files use and the first commit lacks.
        // Types of the note editor (MainWindow8) that its files use and the first commit lacks.

        /// <summary>The piano-roll's visible selection: the notes in view and the view's extent.</summary>

        /// <summary>Identifies one note of a track's caption: the track, the caption line and the caret where the note starts.</summary>
        internal readonly record struct CellKey(int Track, int Line, int Caret);

        internal readonly partial struct PriceLabel { }
        internal readonly partial struct ScopedKey { }
        internal readonly partial struct CursorInfo { }
        internal readonly partial struct Binding3 { }
        /// <summary>A surface the track list draws through.</summary>
        internal interface IDataSource
        {
            void SetFont(string family);
            void SetBars(TintedRect[] items, int count);
            void SetMeterBars(TintedRect[] items, int count);
            void SetLabels(TextLabel[] items, int count);
        }
        internal sealed partial class Sample2<T> { }

        internal enum Loader { Default, qca7981b46ecf, qb10fb966d720, q932da5e8e314, q99a52df3ff3d, qadc95605a1b3 }
        internal enum ChartMode { Off, SongTempo, FixedTempo, Compact, Detailed }
        internal enum RenderMode2 { Standard, Compact, Detailed }

        // Held by fields that no job reads yet.
        internal sealed class Easing { }
        internal sealed class Tooltip { }
        internal sealed class Timeline { }
        internal sealed class Throttle { }
        internal sealed class Recorder { }
        internal sealed class Player { }
        
        internal sealed class Guide { }
        internal sealed class Gap { }
        internal sealed class Note { }
        internal sealed class Debouncer { }
        internal sealed class ChunkList<T> { }
        internal sealed class Preset { public static readonly Preset Default = new(); }
        internal sealed class Filter { }
        internal static class Repository { public static Recorder CreateDefault() => new(); }

        internal readonly partial struct oy { }
        internal readonly partial struct bv { }
        internal readonly partial struct aji { }
        internal readonly partial struct aa { }
        internal readonly partial struct ScaleParams { }
        internal readonly partial struct FilterSettings { }
        internal readonly partial struct PlacementRecord { }
        internal readonly partial struct DeviceId { }
        internal sealed partial class NoteFormatter { }
        internal sealed partial class ItemSet2 { }
    }

}

internal readonly partial struct Band { }
