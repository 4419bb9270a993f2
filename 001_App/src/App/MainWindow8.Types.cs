using System;
using System.Collections.Generic;

namespace App
{
    public sealed partial class MainWindow8
    {
        // Types of the note editor that its files use and the first commit lacks.
        // Types of the note editor (MainWindow8) that its files use and the first commit lacks.

        /// <summary>The piano-roll's visible selection: the notes in view and the view's extent.</summary>
        internal readonly partial struct Selection { }

        /// <summary>Identifies one note of a track's caption: the track, the caption line and the caret where the note starts.</summary>
        internal readonly record struct CellKey(int Track, int Line, int Caret);

        internal sealed partial class LoadoutSet { }
        internal readonly partial struct HitInfo { }
        internal sealed partial class Series { }
        internal sealed partial class ModuleInfo { }
        internal readonly partial struct Range2 { }
        internal readonly partial struct Sample3 { }
        internal readonly partial struct Alert { }
        internal readonly partial struct TickPoint { }
        internal readonly partial struct PriceLabel { }
        internal readonly partial struct Gesture { }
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
        internal sealed partial class Clock2 { }
        internal sealed partial class ChartCache { }
        internal sealed partial class ChartLayoutEngine { }
        internal sealed partial class Sample2<T> { }

        internal enum Loader { Default, qca7981b46ecf, qb10fb966d720, q932da5e8e314, q99a52df3ff3d, qadc95605a1b3 }
        internal enum ChartMode { Off, SongTempo, FixedTempo, Compact, Detailed }
        internal enum RenderMode2 { Standard, Compact, Detailed }

        // Held by fields that no job reads yet.
        internal sealed class Easing { }
        internal sealed class Axis { }
        internal sealed class Tooltip { }
        internal sealed class Timeline { }
        internal sealed class Throttle { }
        internal sealed class Recorder { }
        internal sealed class Queue2<T> { }
        internal sealed class Pool<T> { }
        internal sealed class Player { }
        internal sealed class Pivot { }
        internal sealed class Guide { }
        internal sealed class Gap { }
        internal sealed class Note { }
        internal sealed class Debouncer { }
        internal sealed class ChunkList<T> { }
        internal sealed class Config { public static readonly Config Default = new(); }
        internal sealed class Preset { public static readonly Preset Default = new(); }
        internal sealed class Filter { }
        internal static class Repository { public static Recorder CreateDefault() => new(); }

        internal sealed partial class ScanState { }
        internal sealed partial class PresetInfo { }
        internal sealed partial class Option { }
        internal static partial class Provider { }
        internal sealed partial class AnalyzerFactory { }
        internal sealed partial class CaptionCache { }
        internal sealed partial class PageSelector { }
        internal readonly partial struct ow { }
        internal readonly partial struct ot { }
        internal readonly partial struct oy { }
        internal readonly partial struct oi { }
        internal readonly partial struct bv { }
        internal readonly partial struct aji { }
        internal readonly partial struct aa { }
        internal readonly partial struct ScaleParams { }
        internal readonly partial struct FilterSettings { }
        internal readonly partial struct Checkpoint { }
        internal readonly partial struct PlacementRecord { }
        internal readonly partial struct NoteSpan { }
        internal readonly partial struct Vector3Data { }
        internal readonly partial struct StepResult2 { }
        internal readonly partial struct Span2 { }
        internal readonly partial struct Measurement4 { }
        internal readonly partial struct FrameFlags { }
        internal readonly partial struct DeviceId { }
        internal sealed partial class NoteFormatter { }
        internal sealed partial class LayoutGroup { }
        internal sealed partial class ItemSet2 { }
        internal sealed partial class OptionsWindow : System.Windows.Window { }
        internal enum rl { }
    }

}

internal readonly partial struct Band { }
