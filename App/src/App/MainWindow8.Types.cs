using System;
using System.Collections.Generic;

namespace App
{
    public sealed partial class MainWindow8
    {
        // Types of the note editor nested in MainWindow8: caption keys and edits, roll and ruler
        // geometry, display modes and the track list's drawing surface.

        /// <summary>The piano-roll's visible selection: the notes in view and the view's extent.</summary>

        /// <summary>Identifies one note of a track's caption: the track, the caption line and the caret where the note starts.</summary>
        internal record struct CellKey(int Track, int Line, int Caret)
        {
            // A key may also carry a measure (a start and a length), which equality leaves out
            // while both stay 0.
            public double Start { get; set; }

            public double Length { get; set; }

            public double ajrm() => Start;

            public double ajrn() => Length;

            public void cqz(double value) => Start = value;

            public void cra(double value) => Length = value;
        }

        /// <summary>A time-signature mark of the ruler: where it stands, its beats and its alpha level.</summary>
        internal readonly record struct PriceLabel(double Position, int Beats, int Alpha);
        /// <summary>An edit that set a value: the new caption text, the range written and the note after it.</summary>
        internal readonly partial struct ScopedKey
        {
            private readonly string text;
            private readonly (int Start, int Length) span;
            private readonly Profile2 target;

            public ScopedKey(string text, (int Start, int Length) span, Profile2 target)
            {
                this.text = text;
                this.span = span;
                this.target = target;
            }

            public string ToText() => text ?? string.Empty;

            public (int Start, int Length) GetSpan() => span;

            public Profile2 GetTarget() => target;
        }

        /// <summary>An edit of a note's label: the new caption text, whether it changed, the note after it and the caret.</summary>
        internal readonly partial struct CursorInfo
        {
            private readonly string text;
            private readonly bool modified;
            private readonly Profile2 target;
            private readonly int caret;

            public CursorInfo(string text, bool modified, Profile2 target, int caret)
            {
                this.text = text;
                this.modified = modified;
                this.target = target;
                this.caret = caret;
            }

            public string GetText() => text ?? string.Empty;

            public bool IsModified() => modified;

            public Profile2 GetTarget() => target;

            public int GetCaret() => caret;
        }

        /// <summary>An edit shown as a readout: the new caption text and the note after it.</summary>
        internal readonly partial struct Binding3
        {
            private readonly GroupedItems source;
            private readonly Profile2 target;

            public Binding3(GroupedItems source, Profile2 target)
            {
                this.source = source;
                this.target = target;
            }

            public GroupedItems GetSource() => source;

            public Profile2 GetTarget() => target;
        }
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
        internal sealed class Timeline { }
        internal sealed class Throttle { }
        internal sealed class Recorder { }
        internal sealed class Player { }
        
        internal sealed class Guide { }
        internal sealed class Gap { }
        /// <summary>A measure overlay: its line and its label.</summary>
        internal sealed class Note
        {
            public Note(TintedRect line, string? text)
            {
                Line = line;
                Text = text ?? string.Empty;
            }

            public TintedRect Line { get; }

            public string Text { get; }
        }
        internal sealed class Debouncer { }
        internal sealed class ChunkList<T> { }
        internal sealed class Preset { public static readonly Preset Default = new(); }
        internal sealed class Filter { }
        private static partial class Repository { public static Recorder CreateDefault() => new(); }

        /// <summary>What the ruler is drawn from: the scale, the offsets, the visible range, the extent, the marker positions and the pending position.</summary>
        internal readonly record struct oy(double Scale, double PixelScale, double Left, double Top, double Width, double Height, double Start, double End, double Extent, List<double> Markers, double? Pending);
        /// <summary>The clip the sweep's marks are drawn within: the roll's visible height.</summary>
        internal readonly record struct bv(double Height);
        /// <summary>The ruler's hover line: its time, the scale, the top, the scroll offset and the height.</summary>
        internal readonly record struct aji(double Time, double Scale, double Top, double Offset, double Height);
        internal readonly partial struct aa { }
        /// <summary>The roll's geometry an overlay item is placed by: rows, row height, scale, height, font size and the visible bounds.</summary>
        internal readonly record struct ScaleParams(int Rows, double RowHeight, double Scale, double Height, double FontSize, double Left, double Right);
        /// <summary>What the measure overlays are drawn from: the scale, the first bar, the range, the height, the extent and the pending and edge labels.</summary>
        internal readonly record struct FilterSettings(double Scale, int FirstBar, double Start, double End, double Height, double Extent, double? Pending, string PendingText, double? Edge, string EdgeText);
        /// <summary>How a caption edit is applied: as a readout, as a label, or (default) as a rewritten range.</summary>
        internal enum ye
        {
            qfd04d5c81486 = 1,
            q78b037666357 = 2,
        }

        /// <summary>A caption edit: its kind and the form that kind is applied in.</summary>
        internal readonly partial struct PlacementRecord
        {
            private readonly ye kind;
            private readonly Binding3 readout;
            private readonly CursorInfo label;
            private readonly EdgeKey range;

            public PlacementRecord(ye kind, Binding3 readout, CursorInfo label, EdgeKey range)
            {
                this.kind = kind;
                this.readout = readout;
                this.label = label;
                this.range = range;
            }

            public ye jnh() => kind;

            public Binding3 ally() => readout;

            public CursorInfo allz() => label;

            public EdgeKey almb() => range;
        }
        internal readonly partial struct DeviceId { }
        internal sealed partial class NoteFormatter { }
        /// <summary>What the pointer would pick: the markers under it and how they are chosen.</summary>
        internal sealed partial class ItemSet2
        {
            private readonly Sample3[] samples;
            private readonly ColumnOptions options;

            public ItemSet2(Sample3[] samples, ColumnOptions options)
            {
                this.samples = samples;
                this.options = options;
            }

            public Sample3[] idh() => samples ?? Array.Empty<Sample3>();

            public ColumnOptions alde() => options;
        }
    }

}

/// <summary>The roll's geometry notes are drawn by: rows, row height, scale, height, font size, whether ties are drawn, and the visible bounds.</summary>
internal readonly record struct Band(int Rows, double RowHeight, double Scale, double Height, double FontSize, bool Tied, double Left, double Right);
