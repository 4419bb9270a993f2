using System;
using System.Collections.Generic;
using Vortice.Mathematics;
using Rect = System.Windows.Rect;

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>The colours and sizes the note bars are drawn with.</summary>
        private readonly NoteStyle noteStyle = new(0.9f, 0.35f, 1d);

        /// <summary>A note bar's alpha when plain and when marked, and the gap left between rows.</summary>
        private sealed record NoteStyle(float Alpha, float DimAlpha, double RowGap);

        /// <summary>The bars of a block pass.</summary>
        private sealed record NoteBars(TintedRect[] Bars)
        {
            public TintedRect[] owb() => Bars;
        }

        /// <summary>A note's place on the roll: x from the tick at the view's left edge (the note's seconds in ticks), y from the row counted down from the top.</summary>
        private static Rect NoteArea(Profile2 note, double rowHeight, double scale, double left)
        {
            double x = (Interpolation.pxp(note.__nada6703ca9ab2d272d1badbb()) - left) * scale;
            double y = (GeometryHelper.TopRow - note.__need817a507cbbbccf8f9454f()) * rowHeight;
            return new Rect(x, y, Math.Max(1d, Interpolation.pxp(note.NoteLength()) * scale), Math.Max(1d, rowHeight));
        }

        /// <summary>Whether a span in seconds reaches into a range of ticks.</summary>
        private static bool InTicks(double start, double length, double left, double right) => Interpolation.pxp(start + length) >= left && Interpolation.pxp(start) <= right;

        private static Color4 TrackColor(int track, float alpha)
        {
            (byte r, byte g, byte b) = ColorPalette.jdo(track);
            return new Color4(r / 255f, g / 255f, b / 255f, alpha);
        }

        private static TintedRect Bar(Rect area, Color4 color) =>
            new((float)area.X, (float)area.Y, (float)Math.Max(1d, area.Width), (float)Math.Max(1d, area.Height), color);

        private static QueryHelpers.CellKey ToQueryKey(CellKey key) => new((uint)Math.Max(0, key.Track), key.Line.ToString(System.Globalization.CultureInfo.InvariantCulture), key.Caret);

        /// <summary>The note bars of the roll's passes.</summary>
        private static class acl
        {
            /// <summary>Which voices the overlay draws: all valid ones, and whether playback is running.</summary>
            public static aa ksy(bool isPlaying, Func<int, bool> isVoiceValid) => new(isPlaying, isVoiceValid);

            public static aa ksy(Func<int, bool> isVoiceValid) => new(false, isVoiceValid);

            /// <summary>The loader the markers are labelled for.</summary>
            public static Loader ksy(Loader loader) => loader;

            /// <summary>The notes in the visible time range of the chosen track (every track without one); none while a sweep or the crosshair is on.</summary>
            public static HashSet<CellKey> kta<T>(IReadOnlyList<Profile2> notes, Config index, double left, double right, bool loop, bool crosshair, bool sweeping, int track, aa rules)
            {
                var keys = new HashSet<CellKey>();
                if (crosshair || sweeping)
                {
                    return keys;
                }
                foreach (Profile2 note in notes)
                {
                    if ((track < 0 || note.NoteTrack() == track) && rules.Shows(note.NoteTrack())
                        && InTicks(note.__nada6703ca9ab2d272d1badbb(), note.NoteLength(), left, right))
                    {
                        keys.Add(CellKeys.pue(note));
                    }
                }
                return keys;
            }

            /// <summary>The note being moved (start) or resized (end), and the selected notes, in the query keys.</summary>
            public static RangeFilter ksy<T>(Profile2? dragged, IReadOnlySet<CellKey> selected, bool isMoving, bool isResizing, bool endResize)
            {
                QueryHelpers.CellKey? key = dragged.HasValue ? ToQueryKey(CellKeys.pue(dragged.Value)) : null;
                var cells = new HashSet<QueryHelpers.CellKey>();
                foreach (CellKey cell in selected)
                {
                    cells.Add(ToQueryKey(cell));
                }
                return new RangeFilter(isMoving && !endResize ? key : null, (isResizing || isMoving && endResize) ? key : null, cells);
            }

            public static OverlayArgs ksy(int first, int rows, double rowHeight, double scale, double left, double right, double height, int track, aa rules, double opacity, double fontSize,
                IReadOnlySet<CellKey> selected, QueryHelpers.CellKey? moving, IReadOnlySet<CellKey> sounding, bool blink, QueryHelpers.CellKey? resizing, IReadOnlySet<QueryHelpers.CellKey> cells) =>
                new(rows, rowHeight, scale, left, right, height, track, rules, opacity, selected, moving, sounding, blink, resizing);

            public static MarkerArgs ksy(int rows, double rowHeight, double scale, double width, double left, double offset, int track, double opacity, Loader loader, double fontSize, aa rules) =>
                new(rowHeight, scale, left, track, opacity, rules);

            public static BlockArgs ktd<T>(IReadOnlyList<T> notes, int track, double start, double end, double width, double scale, double opacity, double fontSize) =>
                new(track, start, end, scale, opacity, GeometryHelper.pik((float)fontSize));

            /// <summary>The overlay pass: every voice-valid note in view, the selected and sounding ones marked; a moved or resized note is drawn dim.</summary>
            public static RuleSet ktg<T>(IReadOnlyList<Profile2> notes, Config index, OverlayArgs args)
            {
                var regions = new List<TintedRect>();
                var masks = new List<TintedRect>();
                foreach (Profile2 note in notes)
                {
                    if (!args.Rules.Shows(note.NoteTrack()) || !InTicks(note.__nada6703ca9ab2d272d1badbb(), note.NoteLength(), args.Left, args.Right))
                    {
                        continue;
                    }
                    CellKey key = CellKeys.pue(note);
                    QueryHelpers.CellKey queryKey = ToQueryKey(key);
                    bool dragged = queryKey.Equals(args.Moving) || queryKey.Equals(args.Resizing);
                    float alpha = (float)args.Opacity * (dragged ? 0.4f : note.NoteTrack() == args.Track || args.Track < 0 ? 0.9f : 0.45f);
                    Rect area = NoteArea(note, args.RowHeight, args.Scale, args.Left);
                    regions.Add(Bar(area, TrackColor(note.NoteTrack(), alpha)));
                    if (args.Selected.Contains(key) || args.Blink && args.Sounding.Contains(key))
                    {
                        masks.Add(Bar(area, new Color4(1f, 1f, 1f, 0.35f)));
                    }
                }
                return new RuleSet(regions.ToArray(), masks.ToArray(), Array.Empty<Caption>(), regions.Count);
            }

            /// <summary>The marker pass: the chosen track's notes as thin bars at their starts.</summary>
            public static RuleSet ktg<T>(IReadOnlyList<T> notes, NoteStyle style, MarkerArgs args) where T : struct, IStatusSource
            {
                var marks = new List<TintedRect>();
                foreach (T item in notes)
                {
                    if (item is Profile2 note && (args.Track < 0 || note.NoteTrack() == args.Track) && args.Rules.Shows(note.NoteTrack()))
                    {
                        Rect area = NoteArea(note, args.RowHeight, args.Scale, args.Left);
                        marks.Add(Bar(new Rect(area.X, area.Y, 2d, area.Height), TrackColor(note.NoteTrack(), (float)args.Opacity * style.Alpha)));
                    }
                }
                return new RuleSet(Array.Empty<TintedRect>(), marks.ToArray(), Array.Empty<Caption>(), marks.Count);
            }

            /// <summary>The block pass: the chosen track's notes between start and end, in rows of the font's height.</summary>
            public static NoteBars ktg<T>(IReadOnlyList<T> notes, NoteStyle style, BlockArgs args) where T : struct, IStatusSource
            {
                var bars = new List<TintedRect>();
                foreach (T item in notes)
                {
                    if (item is Profile2 note && note.NoteTrack() == args.Track
                        && InTicks(note.__nada6703ca9ab2d272d1badbb(), note.NoteLength(), args.Start, args.End))
                    {
                        Rect area = NoteArea(note, args.RowHeight, args.Scale, args.Start);
                        bars.Add(Bar(new Rect(area.X, area.Y, area.Width, Math.Max(1d, area.Height - style.RowGap)), TrackColor(note.NoteTrack(), (float)args.Opacity * style.Alpha)));
                    }
                }
                return new NoteBars(bars.ToArray());
            }

            /// <summary>The selected notes of a block pass, shifted by the drag so far (the width moved from its base); with bars chosen, only the notes of those bars' rows.</summary>
            public static BlockPlan kte<T>(IReadOnlyList<Profile2> notes, int track, double start, double end, double width, double scale, bool visibleOnly, Dictionary<CellKey, int> selected,
                bool allowOverlap, double baseWidth, double currentWidth, int firstBar, int lastBar) =>
                new(track, start, end, scale, visibleOnly, selected, allowOverlap, currentWidth - baseWidth, firstBar, lastBar);

            public static void kto<T>(List<TintedRect> bars, IReadOnlyList<Profile2> notes, Config index, BlockPlan plan)
            {
                foreach (Profile2 note in notes)
                {
                    CellKey key = CellKeys.pue(note);
                    int row = note.__need817a507cbbbccf8f9454f();
                    if ((plan.Track >= 0 && note.NoteTrack() != plan.Track) || !plan.Selected.ContainsKey(key)
                        || (plan.FirstBar >= 0 && plan.LastBar >= plan.FirstBar && (row < plan.FirstBar || row > plan.LastBar)))
                    {
                        continue;
                    }
                    Profile2 moved = note.qhj(Math.Max(0d, note.__nada6703ca9ab2d272d1badbb() + plan.Shift));
                    if (plan.VisibleOnly && !InTicks(moved.__nada6703ca9ab2d272d1badbb(), moved.NoteLength(), plan.Start, plan.End))
                    {
                        continue;
                    }
                    bars.Add(Bar(NoteArea(moved, GeometryHelper.pik(12f), plan.Scale, plan.Start), TrackColor(note.NoteTrack(), plan.AllowOverlap ? 0.5f : 0.8f)));
                }
            }
        }

        private readonly record struct OverlayArgs(int Rows, double RowHeight, double Scale, double Left, double Right, double Height, int Track, aa Rules, double Opacity,
            IReadOnlySet<CellKey> Selected, QueryHelpers.CellKey? Moving, IReadOnlySet<CellKey> Sounding, bool Blink, QueryHelpers.CellKey? Resizing);

        private readonly record struct MarkerArgs(double RowHeight, double Scale, double Left, int Track, double Opacity, aa Rules);

        private readonly record struct BlockArgs(int Track, double Start, double End, double Scale, double Opacity, double RowHeight);

        private readonly record struct BlockPlan(int Track, double Start, double End, double Scale, bool VisibleOnly, Dictionary<CellKey, int> Selected, bool AllowOverlap, double Shift, int FirstBar, int LastBar);

        /// <summary>The voices an overlay draws.</summary>
        internal readonly partial struct aa
        {
            private readonly bool isPlaying;
            private readonly Func<int, bool>? isVoiceValid;

            public aa(bool isPlaying, Func<int, bool> isVoiceValid)
            {
                this.isPlaying = isPlaying;
                this.isVoiceValid = isVoiceValid;
            }

            public bool Shows(int voice) => isVoiceValid?.Invoke(voice) ?? true;
        }

        /// <summary>The overlay items of the roll (spans with a start, length and row).</summary>
        private static class to
        {
            private static readonly Color4 Fill = new(1f, 0.8f, 0.3f, 0.5f);

            private static Rect ItemArea(ow item, ScaleParams metrics) =>
                new((Interpolation.pxp(item.Start) - metrics.Left) * metrics.Scale, (GeometryHelper.TopRow - item.Row) * metrics.RowHeight, Math.Max(1d, Interpolation.pxp(item.Length) * metrics.Scale), Math.Max(1d, metrics.RowHeight));

            public static void itg(List<TintedRect> bars, ow[] items, ScaleParams metrics, int mode)
            {
                foreach (ow item in items)
                {
                    itg(bars, item, metrics, mode);
                }
            }

            public static void itg(List<TintedRect> bars, ow item, ScaleParams metrics, int mode) => bars.Add(Bar(ItemArea(item, metrics), Fill));

            /// <summary>An item with its label; the loader and period don't change the bar.</summary>
            public static void itg(List<TintedRect> bars, ow item, ScaleParams metrics, Loader loader, int period, string label) => bars.Add(Bar(ItemArea(item, metrics), Fill));

            public static void itg(ref TintedRect[] buffer, ref int index, List<TextLabel> labels, IReadOnlyList<ow> items, ScaleParams metrics, int mode, bool labelled)
            {
                foreach (ow item in items)
                {
                    Rect area = ItemArea(item, metrics);
                    WriteBar(ref buffer, ref index, area.X, area.Y, area.Width, area.Height, Fill);
                }
            }

            public static void itg(ref TintedRect[] buffer, ref int index, List<TextLabel> labels, ow item, ScaleParams metrics, int mode)
            {
                Rect area = ItemArea(item, metrics);
                WriteBar(ref buffer, ref index, area.X, area.Y, area.Width, area.Height, Fill);
            }
        }

        /// <summary>The ruler: a line at every grid position, taller at beats and measures, and a line at each marker and at the pending position.</summary>
        private static class arg
        {
            private static readonly Color4 Grid = new(0.5f, 0.5f, 0.55f, 0.35f);
            private static readonly Color4 Mark = new(0.95f, 0.75f, 0.3f, 0.9f);

            public static void pem(List<TintedRect> bars, List<double> grid, List<TickPoint> beats, List<Sample2> measures, oy ruler)
            {
                double X(double seconds) => (seconds - ruler.Start) * Interpolation.TicksPerSecond * ruler.Scale;
                foreach (double seconds in grid)
                {
                    bars.Add(Bar(new Rect(X(seconds), 0d, 1d, ruler.Height / 4d), Grid));
                }
                foreach (TickPoint beat in beats)
                {
                    bars.Add(Bar(new Rect(X(beat.Seconds), 0d, 1d, ruler.Height / (beat.IsMeasure ? 1d : 2d)), Grid));
                }
                foreach (Sample2 measure in measures)
                {
                    bars.Add(Bar(new Rect(X(measure.GetOffset()), 0d, 1d, ruler.Height), Grid));
                }
                foreach (double marker in ruler.Markers)
                {
                    bars.Add(Bar(new Rect(X(marker), 0d, 2d, ruler.Height), Mark));
                }
                if (ruler.Pending is double pending)
                {
                    bars.Add(Bar(new Rect(X(pending), 0d, 2d, ruler.Height), Mark));
                }
            }
        }

        /// <summary>The measure overlays: lines at measures, markers, tempo and time-signature changes, and the pending and edge positions with their labels.</summary>
        private static class bar
        {
            private static readonly Color4 Measure = new(0.6f, 0.6f, 0.65f, 0.4f);
            private static readonly Color4 Marker = new(0.95f, 0.75f, 0.3f, 0.8f);
            private static readonly Color4 Tempo = new(0.4f, 0.8f, 0.5f, 0.8f);
            private static readonly Color4 Edge = new(0.46f, 0.56f, 1f, 0.82f);

            public static void rhl(List<Note> notes, List<Sample2> measures, List<LabeledValue> markers, List<PriceLabel> tempos, List<FrequencyKey> meters, FilterSettings view)
            {
                void Line(double seconds, Color4 color, string? text)
                {
                    if (seconds < view.Start || seconds > view.End)
                    {
                        return;
                    }
                    notes.Add(new Note(Bar(new Rect((seconds - view.Start) * Interpolation.TicksPerSecond * view.Scale, 0d, 1d, view.Height), color), text));
                }
                foreach (Sample2 measure in measures)
                {
                    Line(measure.GetOffset(), Measure, measure.GetRoundTrip().ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                foreach (LabeledValue marker in markers)
                {
                    Line(marker.Value, Marker, marker.Label);
                }
                foreach (PriceLabel tempo in tempos)
                {
                    Line(tempo.Position, Tempo, tempo.Beats.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
                foreach (FrequencyKey meter in meters)
                {
                    Line(meter.Frequency, Tempo, meter.Index + "/" + meter.Count);
                }
                if (view.Pending is double pending)
                {
                    Line(pending, Edge, view.PendingText);
                }
                if (view.Edge is double edge)
                {
                    Line(edge, Edge, view.EdgeText);
                }
            }
        }
    }
}
