using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>
        /// The piano roll's view: the notes in view (times in seconds), the row count and height, the
        /// view's end (ticks), the horizontal scale (pixels a tick) and the first row.
        /// </summary>
        private readonly struct Selection
        {
            private readonly ImmutableArray<Profile2> notes;
            private readonly int rows;
            private readonly double rowHeight;
            private readonly double end;
            private readonly double scale;
            private readonly int firstRow;

            public Selection(ImmutableArray<Profile2> notes, int rows, double rowHeight, double end, double scale, int firstRow)
            {
                this.notes = notes;
                this.rows = rows;
                this.rowHeight = rowHeight;
                this.end = end;
                this.scale = scale;
                this.firstRow = firstRow;
            }

            public ImmutableArray<Profile2> dkx() => notes.IsDefault ? ImmutableArray<Profile2>.Empty : notes;

            public int dky() => rows;

            public double ajwf() => rowHeight;

            public double ajwg() => end;

            public double ajwh() => scale;

            public int ajwe() => firstRow;
        }

        /// <summary>Where the pointer is in the roll: its point (x in the view, y in the roll), its content point, the time and the row under it.</summary>
        private readonly struct HitInfo
        {
            private readonly Point point;
            private readonly Point content;
            private readonly double time;
            private readonly int row;

            public HitInfo(Point point, Point content, double time, int row)
            {
                this.point = point;
                this.content = content;
                this.time = time;
                this.row = row;
            }

            public Point hak() => point;

            public Point haj() => content;

            public double akwn() => time;

            public int akwo() => row;
        }

        private static class HitTester
        {
            /// <summary>Whether a point lies inside an element of the given size.</summary>
            public static bool eau(Point point, double width, double height) => point.X >= 0d && point.Y >= 0d && point.X < width && point.Y < height;

            /// <summary>The time and row under a point of the roll.</summary>
            public static HitInfo eau(LayoutMetrics metrics)
            {
                Point point = metrics.GetCenter();
                // The roll's content point: the point plus the scroll offsets (the viewport's extent,
                // GetPrice1X, bounds the view and moves nothing).
                var content = new Point(point.X + metrics.GetNameX(), point.Y + metrics.GetNameY());
                double scale = Math.Max(1e-07, metrics.GetPrice1Y());
                double rowHeight = Math.Max(1e-07, metrics.GetPrice2Y());
                int row = Math.Clamp(GeometryHelper.TopRow - (int)Math.Floor(content.Y / rowHeight) - metrics.GetWidth(), 0, GeometryHelper.TopRow);
                // The roll point is placed as the overlay's bars are: x in the view, y in the roll.
                return new HitInfo(new Point(point.X, content.Y), content, Interpolation.pxs(content.X / scale), row);
            }
        }

        /// <summary>The roll's drawing area.</summary>
        private readonly struct Gesture
        {
            private readonly double span;
            private readonly double top;
            private readonly double bottom;

            public Gesture(double span, double top, double bottom)
            {
                this.span = span;
                this.top = top;
                this.bottom = bottom;
            }

            /// <summary>The visible height of the roll.</summary>
            public double rio() => span;

            public double riq() => top;

            public double rir() => bottom;
        }

        /// <summary>An overlay item of the roll: a span with its start, length and row.</summary>
        private readonly record struct ow(double Start, double Length, int Row)
        {
            public double __nada6703ca9ab2d272d1badbb() => Start;

            public int __n0e7515cdd1fae50105d1e11d() => Row;
        }

        /// <summary>What the roll's overlay shows: the active item, the pending and text items and the mode they are drawn in.</summary>
        private struct LoadoutSet
        {
            private ow? active;
            private ow? hovered;
            private ow[]? pending;
            private ow[]? texts;
            private int mode;

            public ow? amcc() => active;

            public ow? mhe() => hovered;

            public void mhe(ow? value) => hovered = value;

            public void mhe(ow[] values) => pending = values;

            public ow[] mhd() => pending ?? Array.Empty<ow>();

            public ow[] amce() => texts ?? Array.Empty<ow>();

            public int amcd() => mode;
        }

        /// <summary>A region of the roll: its start and length.</summary>
        private readonly struct Range2
        {
            private readonly double start;
            private readonly double length;

            public Range2(double start, double length)
            {
                this.start = start;
                this.length = length;
            }

            public double ajzf() => start;

            public double ajzg() => length;

            public Range2 dwc(double value) => new(value, length);

            public Range2 dwd(double value) => new(start, value);
        }

        /// <summary>A horizontal window of the roll: its first and last visible time.</summary>
        private readonly struct ot
        {
            private readonly double first;
            private readonly double last;

            public ot(double first, double last)
            {
                this.first = first;
                this.last = last;
            }

            public double his() => first;

            public double hit() => last;
        }

        /// <summary>A scroll step: the new offset and whether it moved.</summary>
        private readonly struct oi
        {
            private readonly double offset;
            private readonly bool moved;

            public oi(double offset, bool moved)
            {
                this.offset = offset;
                this.moved = moved;
            }

            public double akzb() => offset;

            public bool hha() => moved;
        }

        private enum rl
        {
            None,
            Select,
            Move,
        }

        /// <summary>The index of the notes a frame was built from: their count and the frame.</summary>
        private sealed class Config
        {
            public static readonly Config Default = new(0, 0UL);

            private readonly int count;
            private readonly ulong frame;

            public Config(int count, ulong frame)
            {
                this.count = count;
                this.frame = frame;
            }

            public int alzy() => count;

            public ulong alzw() => frame;
        }

        /// <summary>A hash of the notes a frame drew.</summary>
        private readonly struct Measurement4
        {
            private readonly ulong hash;

            public Measurement4(ulong hash)
            {
                this.hash = hash;
            }

            public ulong ajvv() => hash;
        }

        /// <summary>Remembers the caption layout last drawn, so an unchanged one is not drawn again.</summary>
        private sealed class CaptionCache
        {
            private Layout? last;

            public void ancp() => last = null;

            public bool rkv(in Layout layout)
            {
                if (last.HasValue && last.Value.Equals(layout))
                {
                    return false;
                }
                last = layout;
                return true;
            }
        }

        /// <summary>Everything a caption overlay depends on.</summary>
        private readonly record struct Layout(double End, ulong State, int Count, RenderMode Mode, int Track, ulong Frame, bool HasEdge, double Edge, double Left, double Right, double Offset, int Rows, double RowHeight, double Scale, double Span, double FontScale);

        /// <summary>The note the roll holds under the pointer, from the notes in view.</summary>
        private sealed class Pool<T> where T : struct
        {
            private T? last;

            /// <summary>The first note of a track sounding at a time, if any.</summary>
            public T? nuo(ImmutableArray<Profile2> notes, Config index, int track, double time, double end)
            {
                last = null;
                foreach (Profile2 note in notes)
                {
                    double start = note.__nada6703ca9ab2d272d1badbb();
                    if (note.NoteTrack() == track && start <= time && start + note.NoteLength() > time && note is T found)
                    {
                        last = found;
                        break;
                    }
                }
                return last;
            }

            public T? nut() => last;
        }

        /// <summary>The notes sounding at a time.</summary>
        private sealed class Queue2<T>
        {
            public Measurement4 ibc(ImmutableArray<Profile2> notes, Config index, double time, double end, ulong frame, List<Profile2> into, Func<int, bool> visible)
            {
                into.Clear();
                ulong hash = 1469598103934665603UL;
                foreach (Profile2 note in notes)
                {
                    double start = note.__nada6703ca9ab2d272d1badbb();
                    if (start <= time && start + note.NoteLength() > time && visible(note.NoteTrack()))
                    {
                        into.Add(note);
                        hash = (hash ^ (ulong)note.GetHashCode()) * 1099511628211UL;
                    }
                }
                return new Measurement4(hash ^ frame);
            }

            public void ibd()
            {
            }
        }

        /// <summary>Pixel geometry of the roll.</summary>
        private static class GeometryHelper
        {
            /// <summary>The pitch of the roll's top row, as the keyboard's highest row (maxCandles): the roll shows 0 to 119.</summary>
            public const int TopRow = 119;

            /// <summary>Pixels a tick at zoom 1: a 960-tick beat is 48 pixels.</summary>
            private const double PixelsPerTick = 0.05d;

            /// <summary>The scale, in pixels a tick, of a zoom factor.</summary>
            public static double pij(double zoom) => Math.Max(1e-07, zoom) * PixelsPerTick;

            /// <summary>The x of a time in seconds at a scale in pixels a tick, plus an offset.</summary>
            public static double pij(double seconds, double scale, double offset) => Interpolation.pxt(seconds) * scale + offset;

            /// <summary>The roll's drawing area from the heights around it.</summary>
            public static Gesture pij(double rulerHeight, double headerHeight, double topSpacing, double bottomSpacing, double viewportHeight,
                double? scrollerTop, double? scrollerHeight, double? indicatorTop, double? indicatorHeight, double scrollHeight)
            {
                double top = scrollerTop ?? indicatorTop ?? rulerHeight + headerHeight + topSpacing;
                double span = scrollerHeight ?? indicatorHeight ?? Math.Max(1d, Math.Min(scrollHeight, viewportHeight - top - bottomSpacing));
                return new Gesture(Math.Max(1d, span), top, top + Math.Max(1d, span));
            }

            /// <summary>A row's height for a font size.</summary>
            public static double pik(float fontSize) => Math.Max(4d, fontSize + 4d);
        }

        /// <summary>Timing rules of the playback worker.</summary>
        private static class OffsetMath
        {
            /// <summary>The playback offset for the time elapsed; a seek's easing is spent before time moves on.</summary>
            public static double aljt(double elapsed, double easing) => Math.Max(0d, elapsed - Math.Max(0d, easing) * Math.Exp(-elapsed * 8d));

            /// <summary>How much of a seek's easing is still to be spent.</summary>
            public static double jdb(double elapsed, double easing) => Math.Max(0d, easing) * Math.Exp(-Math.Max(0d, elapsed) * 8d);

            public static double jdb(double time) => time;

            /// <summary>Whether an item is due.</summary>
            public static bool jcz(double time, double now) => time <= now;

            /// <summary>Whether an item is over already, allowing for the output latency.</summary>
            public static bool jcz(double time, double now, double latencyMs) => time + Math.Max(0d, latencyMs) / 1000d < now;

            public static double jda(double time) => time;

            public static bool jda(double time, double now) => time <= now;

            /// <summary>Whether a scheduled item is still on time, allowing for the output latency.</summary>
            public static bool jda(double time, double now, double latencyMs) => time + Math.Max(0d, latencyMs) / 1000d >= now;
        }

        /// <summary>Grid steps and snapping of the roll.</summary>
        private static class Layout2
        {
            /// <summary>The finest halving of a beat whose width stays at 12 pixels or more; a chosen step wins.</summary>
            public static double iop(double ticksPerBeat, double? chosen, double width, double duration, double scale)
            {
                if (chosen.HasValue && chosen.Value > 0d)
                {
                    return chosen.Value;
                }
                double step = Math.Max(1d, width);
                double pixels = duration * scale;
                while (step / 2d >= ticksPerBeat / 16d && pixels / 2d >= 12d)
                {
                    step /= 2d;
                    pixels /= 2d;
                }
                return step;
            }

            /// <summary>The step to use: the chosen one, else the coarser of the fitted and the grid's.</summary>
            public static double iop(double ticksPerBeat, double fitted, double grid, double? chosen) => chosen ?? Math.Max(fitted, grid);

            /// <summary>Snaps a time (seconds) to the nearest note edge of a track within tolerance pixels.</summary>
            public static bool iop<T>(IReadOnlyList<Profile2> notes, int track, int from, double time, double scale, double tolerance, out double snapped)
            {
                snapped = time;
                double best = Math.Max(0d, tolerance) / Math.Max(1e-07, scale) / Interpolation.TicksPerSecond;
                bool found = false;
                foreach (Profile2 note in notes)
                {
                    if (note.NoteTrack() != track)
                    {
                        continue;
                    }
                    foreach (double edge in new[] { note.__nada6703ca9ab2d272d1badbb(), note.__nada6703ca9ab2d272d1badbb() + note.NoteLength() })
                    {
                        if (Math.Abs(edge - time) <= best)
                        {
                            best = Math.Abs(edge - time);
                            snapped = edge;
                            found = true;
                        }
                    }
                }
                return found;
            }
        }

        /// <summary>The ticks a pixel window covers, from its left edge (the origin the overlay items are placed from), at least minSpan ticks wide.</summary>
        private static class wx
        {
            public static ot jpa(double startPixels, double endPixels, double scale, double minTime, double minSpan)
            {
                double pixelsPerTick = Math.Max(1e-07, scale);
                double first = Math.Max(minTime, startPixels / pixelsPerTick);
                double last = Math.Max(first + Math.Max(0d, minSpan), endPixels / pixelsPerTick);
                return new ot(first, last);
            }
        }

        /// <summary>Scrolling while the pointer is held near an edge of the roll.</summary>
        private static class aft
        {
            /// <summary>The offset moves by how far the pointer is inside the margin of either edge; it never goes below 0.</summary>
            public static oi lxo(double x, double width, double offset, double margin)
            {
                double step = 0d;
                if (x < margin)
                {
                    step = x - margin;
                }
                else if (x > width - margin)
                {
                    step = x - (width - margin);
                }
                double next = Math.Max(0d, offset + step);
                return new oi(next, Math.Abs(next - offset) > 1e-09);
            }
        }

        /// <summary>Tokens and hashes that tell the overlay's frames apart.</summary>
        private static class tt
        {
            /// <summary>The next frame token.</summary>
            public static ulong itz(ulong token) => unchecked(token + 1UL);

            /// <summary>An FNV-1a hash of the note under the pointer or of the notes sounding.</summary>
            public static ulong itz<T>(T? single, IReadOnlyList<T>? list) where T : struct
            {
                ulong hash = 1469598103934665603UL;
                if (single.HasValue)
                {
                    hash = unchecked((hash ^ (ulong)single.Value.GetHashCode()) * 1099511628211UL);
                }
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        hash = unchecked((hash ^ (ulong)list[i].GetHashCode()) * 1099511628211UL);
                    }
                }
                return hash;
            }
        }

        /// <summary>What the roll's overlay draws and how many entries that takes.</summary>
        private static class axb
        {
            /// <summary>Without notes nothing is highlighted; a chosen track highlights its one note, otherwise every sounding note is.</summary>
            public static RenderMode qmz(bool isPlaying, int track, ImmutableArray<Profile2> notes)
            {
                if (notes.IsDefaultOrEmpty)
                {
                    return default;
                }
                return track >= 0 && !isPlaying ? RenderMode.qf1f354675c02 : RenderMode.q6b588a4ce435;
            }

            /// <summary>The entries of the highlighted notes.</summary>
            public static int qmz(bool hasSingle, int listCount) => (hasSingle ? 1 : 0) + Math.Max(0, listCount);

            /// <summary>All overlay entries of a frame.</summary>
            public static int qmz(int noteCount, int textCount, bool hasHovered, bool hasEdge, bool isDragging, int selectedCount, bool hasRect)
            {
                int count = Math.Max(0, noteCount) + Math.Max(0, textCount) + (hasHovered ? 1 : 0) + (hasEdge ? 1 : 0);
                if (isDragging)
                {
                    count += Math.Max(0, selectedCount) + (hasRect ? 1 : 0);
                }
                return count;
            }

            /// <summary>The bars of the highlighted notes (a tied run is drawn brighter), within the visible bounds.</summary>
            public static void qnb<TNote>(ref TintedRect[] buffer, ref int index, List<TextLabel> labels, IReadOnlyList<TNote> notes, Band band) where TNote : struct, ICountable
            {
                foreach (TNote item in notes)
                {
                    if (item is Profile2 note)
                    {
                        qnc<Profile2>(ref buffer, ref index, labels, note, band);
                    }
                }
            }

            /// <summary>The bar of one highlighted note, when it lies within the visible bounds.</summary>
            public static void qnc<T>(ref TintedRect[] buffer, ref int index, List<TextLabel> labels, Profile2 note, Band band)
            {
                if (!InTicks(note.__nada6703ca9ab2d272d1badbb(), note.NoteLength(), band.Left, band.Right))
                {
                    return;
                }
                Rect area = NoteArea(note, band.RowHeight, band.Scale, band.Left);
                WriteBar(ref buffer, ref index, area.X, area.Y, area.Width, area.Height, band.Tied ? Highlight : Single);
            }

            private static readonly Vortice.Mathematics.Color4 Single = new(1f, 0.85f, 0.35f, 0.85f);
            private static readonly Vortice.Mathematics.Color4 Highlight = new(1f, 0.95f, 0.6f, 0.7f);
        }

        /// <summary>The overlay's entry buffer.</summary>
        private static class atv
        {
            /// <summary>Grows the buffer to hold at least count entries; it never shrinks.</summary>
            public static void pum(ref TintedRect[] buffer, int count)
            {
                if (buffer == null || buffer.Length < count)
                {
                    Array.Resize(ref buffer, Math.Max(count, (buffer?.Length ?? 0) * 2));
                }
            }
        }

        /// <summary>The colours of the tracks.</summary>
        private static class ColorPalette
        {
            private static readonly (byte, byte, byte)[] Colors =
            {
                (86, 156, 214), (220, 120, 90), (120, 200, 120), (206, 145, 220),
                (230, 200, 90), (90, 200, 200), (240, 130, 170), (160, 160, 240),
            };

            /// <summary>The colour of a track; the list repeats, and a negative index counts as 0.</summary>
            public static (byte, byte, byte) jdo(int index) => Colors[Math.Max(0, index) % Colors.Length];
        }

        /// <summary>The keys that select notes.</summary>
        private static class CellKeys
        {
            /// <summary>A note's key, the same as the selection's converters give.</summary>
            public static CellKey pue(Profile2 note) => new(note.GetCount(), note.GetLimit(), note.GetPriority());
        }

        /// <summary>The text forms of notes and rows that the clipboard carries.</summary>
        private static class Parser
        {
            /// <summary>The length of the note text that starts at a caret: the pitch, its accidental, then length digits and dots.</summary>
            internal static int NoteTextLength(string text, int caret)
            {
                if (caret < 0 || caret >= text.Length || !IsPitchToken(text.Substring(caret, 1)))
                {
                    return 0;
                }
                int i = caret + 1;
                if (i < text.Length && (text[i] == '+' || text[i] == '#' || text[i] == '-'))
                {
                    i++;
                }
                while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                {
                    i++;
                }
                return i - caret;
            }

            /// <summary>The text of one note of a caption; false when no note starts at its caret.</summary>
            public static bool ott<T>(string caption, Profile2 note, out NoteFormatter formatter)
            {
                string text = caption ?? string.Empty;
                int caret = note.GetCaretIndex();
                int length = NoteTextLength(text, caret);
                formatter = new NoteFormatter(length > 0 ? text.Substring(caret, length) : string.Empty);
                return length > 0;
            }

            /// <summary>The texts of the selected notes, in caption order, joined by spaces.</summary>
            public static DeviceId otu<TNote, TKey>(IReadOnlyList<Profile2> notes, ISet<CellKey> keys, Func<Profile2, CellKey> keyOf, Func<int, string> captionOf)
            {
                var parts = new List<string>();
                foreach (Profile2 note in notes.OrderBy(n => n.GetCount()).ThenBy(n => n.GetCaretIndex()))
                {
                    if (keys.Contains(keyOf(note)) && ott<Profile2>(captionOf(note.GetCount()) ?? string.Empty, note, out NoteFormatter formatter))
                    {
                        parts.Add(formatter.ncm());
                    }
                }
                return new DeviceId(string.Join(" ", parts), parts.Count);
            }

            /// <summary>Nothing copied.</summary>
            public static DeviceId ott() => new(string.Empty, 0);

            /// <summary>Clipboard text read as notes: the lines joined by spaces.</summary>
            public static DeviceId ott(string text)
            {
                string[] parts = (text ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                return new DeviceId(string.Join(" ", parts), parts.Length);
            }

            /// <summary>Text inserted at a caret; the caret ends after it.</summary>
            public static ItemDescriptor ott(string text, string insert, int caret)
            {
                string source = text ?? string.Empty;
                int at = Math.Clamp(caret, 0, source.Length);
                string added = insert ?? string.Empty;
                if (at > 0 && !char.IsWhiteSpace(source[at - 1]))
                {
                    added = " " + added;
                }
                if (at < source.Length && !char.IsWhiteSpace(source[at]))
                {
                    added += " ";
                }
                return new ItemDescriptor(source.Insert(at, added), at + added.Length, string.Empty);
            }

            /// <summary>Rows from the text CopyRows puts on the clipboard: its opening, the captions between separators, its closing.</summary>
            public static bool ott(string text, out Bundle bundle)
            {
                string source = (text ?? string.Empty).Trim();
                string open = StringTable.Get(-942972615);
                string close = StringTable.Get(-942972604);
                if (!source.StartsWith(open, StringComparison.Ordinal) || !source.EndsWith(close, StringComparison.Ordinal) || source.Length < open.Length + close.Length)
                {
                    bundle = new Bundle(Array.Empty<LayoutSettings3>(), string.Empty);
                    return false;
                }
                string body = source.Substring(open.Length, source.Length - open.Length - close.Length);
                var rows = new List<LayoutSettings3>();
                foreach (string caption in body.Split(StringTable.Get(-943424048)))
                {
                    rows.Add(new LayoutSettings3 { Caption = caption.Trim() });
                }
                bundle = new Bundle(rows, string.Empty);
                return true;
            }
        }

        /// <summary>The text of one note.</summary>
        internal sealed partial class NoteFormatter
        {
            private readonly string text;

            public NoteFormatter(string text) => this.text = text;

            public string ncm() => text;
        }

        /// <summary>Notes copied as text: the text and how many notes it holds.</summary>
        internal readonly partial struct DeviceId
        {
            public DeviceId(string name, int count)
            {
                Name = name;
                Count = count;
            }

            public string Name { get; }

            public int Count { get; }

            /// <summary>The text kept for a later paste.</summary>
            public string jko() => Name;

            /// <summary>What the log shows: the count of notes.</summary>
            public int allm() => Count;

            /// <summary>The text to paste.</summary>
            public string dwi() => Name ?? string.Empty;
        }

        /// <summary>Whether edits may overlap other notes of the same row.</summary>
        private bool apwx() => allowOverlap;

        /// <summary>Warns about an edit that was refused.</summary>
        private void agbm(string message)
        {
            ShowTip(Localize(message));
        }

        /// <summary>The topmost note whose drawn bounds hold a point.</summary>
        private Profile2? apyw(Selection selection, Point point)
        {
            ImmutableArray<Profile2> notes = selection.dkx();
            for (int i = notes.Length - 1; i >= 0; i--)
            {
                if (GetNoteBounds(notes[i]).Contains(point))
                {
                    return notes[i];
                }
            }
            return null;
        }

        /// <summary>Whether a note moves with others: it is one of several selected notes.</summary>
        private bool apyu(Profile2 note) => watchedSymbols.Count > 1 && watchedSymbols.Contains(CellKeys.pue(note));

        /// <summary>The selection a sweep starts from (and, once it ends, the one it made).</summary>
        private void agem()
        {
            selectedSymbols = new HashSet<CellKey>(watchedSymbols);
        }

        /// <summary>Selects the notes whose drawn bounds meet a sweep's rectangle, added to the sweep's start selection when additive.</summary>
        private void agbb(IReadOnlyList<Profile2> notes, int rows, double rowHeight, double scale, Rect area, bool additive, bool live)
        {
            watchedSymbols.Clear();
            if (additive)
            {
                watchedSymbols.UnionWith(selectedSymbols);
            }
            for (int i = 0; i < notes.Count; i++)
            {
                if (GetNoteBounds(notes[i]).IntersectsWith(area))
                {
                    watchedSymbols.Add(CellKeys.pue(notes[i]));
                }
            }
        }

        /// <summary>Ends a velocity paint: the log gets the message and the roll is drawn again.</summary>
        private void apwk(string message)
        {
            afms = false;
            lastBar = -1;
            AppendLog(message);
            RequestRender(true, -1);
        }

        /// <summary>Ends a velocity paint from its element, releasing the mouse.</summary>
        private void agbb(FrameworkElement element, string message)
        {
            if (element != null && element.IsMouseCaptured)
            {
                element.ReleaseMouseCapture();
            }
            apwk(message);
        }

        /// <summary>Ends a move, resize or pen gesture: its flags are cleared, the cursor is reset and the roll may be drawn again.</summary>
        private void agbb(FrameworkElement element, bool redraw)
        {
            isPanning = false;
            isResizing = false;
            afma = false;
            ClearSelection();
            if (element != null)
            {
                element.Cursor = null;
            }
            if (redraw)
            {
                RequestRender(true, -1);
            }
        }

        /// <summary>Puts text into a caption box, then the caret; the change handlers run unless quiet.</summary>
        private void agbb(TextBox box, int index, string text, int? caret, bool notify)
        {
            SetTextBoxText(box, text, !notify);
            if (caret.HasValue)
            {
                SetEditCaret(index, caret.Value);
            }
        }

        /// <summary>Moves every selected note by the same offset; later notes of a caption go first, so the earlier ones' carets stay valid.</summary>
        private bool agbb(Profile2 anchor, double deltaStart, int deltaRow, out Profile2? moved)
        {
            moved = null;
            if (afll is not { } selection)
            {
                return false;
            }
            var keys = new HashSet<CellKey>(watchedSymbols);
            var done = new HashSet<CellKey>();
            foreach (Profile2 note in selection.dkx().Where(n => keys.Contains(CellKeys.pue(n))).OrderByDescending(n => n.GetCaretIndex()).ToList())
            {
                double start = Math.Max(0d, note.__nada6703ca9ab2d272d1badbb() + deltaStart);
                int row = Math.Clamp(note.__need817a507cbbbccf8f9454f() + deltaRow, 0, 127);
                if (TryResolveEditByIndex(note, start, row, out Profile2 updated))
                {
                    done.Add(CellKeys.pue(updated));
                    if (note == anchor)
                    {
                        moved = updated;
                    }
                }
            }
            if (done.Count == 0)
            {
                return false;
            }
            watchedSymbols.Clear();
            watchedSymbols.UnionWith(done);
            return true;
        }

        /// <summary>Selects one note and puts the caret on it.</summary>
        private bool apyt(Profile2 note)
        {
            watchedSymbols.Clear();
            watchedSymbols.Add(CellKeys.pue(note));
            MoveCaretTo(note);
            RequestRender(true, -1);
            return true;
        }

        /// <summary>Cuts the selected notes (or the anchor note) out of their captions; false when none was removed.</summary>
        private bool apvz()
        {
            var notes = new List<Profile2>();
            if (afll is { } selection)
            {
                notes.AddRange(selection.dkx().Where(n => watchedSymbols.Contains(CellKeys.pue(n))));
            }
            if (notes.Count == 0 && anchorKeyframe.HasValue)
            {
                notes.Add(anchorKeyframe.Value);
            }
            if (notes.Count == 0)
            {
                return false;
            }
            CommitCurrentState();
            int removed = 0;
            foreach (Profile2 note in notes.OrderByDescending(n => n.GetCaretIndex()))
            {
                TextBox box = GetInputBox(note.GetCount());
                string text = box?.Text ?? string.Empty;
                int caret = note.GetCaretIndex();
                int length = Parser.NoteTextLength(text, caret);
                if (box == null || length <= 0)
                {
                    continue;
                }
                SetTextBoxText(box, text.Remove(caret, length), false);
                removed++;
            }
            watchedSymbols.Clear();
            anchorKeyframe = null;
            RequestRender(true, -1);
            return removed > 0;
        }

        /// <summary>Shows the note the pointer would draw as the overlay's hovered item, and the note the select or move tool would pick; true when that changed.</summary>
        private bool UpdateHoverTrack(Selection selection, Point position)
        {
            (Sample3[] markers, ColumnOptions options) = GetHoverInfo(selection, position);
            return ApplySelectionPlan(null, selection.dkx(), HitTestTrack(selection, position), null, markers, options);
        }

        /// <summary>Whether a pointer over a note moves it or resizes it.</summary>
        private readonly record struct DragKind(bool Move)
        {
            public bool nbz() => Move;
        }

        private static class DragMath
        {
            /// <summary>Within 6 pixels of a note's end (3 when precise) the note is resized; elsewhere it is moved.</summary>
            public static DragKind eyv(Profile2 note, double x, double scale, double offset, bool precise)
            {
                double end = Interpolation.pxp(note.__nada6703ca9ab2d272d1badbb() + note.NoteLength()) * Math.Max(1e-07, scale) + offset;
                double grip = precise ? 3d : 6d;
                return new DragKind(end - x > grip);
            }
        }

        /// <summary>A level meter's step: the new level it keeps and the level it shows.</summary>
        private readonly record struct StepResult2(double Ratio, double Scale)
        {
            public double kvn() => Ratio;

            public double kvo() => Scale;
        }

        /// <summary>The track list's level meters.</summary>
        private static class Distributor
        {
            /// <summary>Counts, per track, the notes sounding at a time; a solo track leaves the others at 0, and a disabled track stays at 0.</summary>
            public static void dwk<T>(IReadOnlyList<Profile2> notes, Config config, int count, double time, int solo, Func<int, bool> enabled, int[] counts)
            {
                Array.Clear(counts, 0, Math.Min(count, counts.Length));
                for (int i = 0; i < notes.Count; i++)
                {
                    Profile2 note = notes[i];
                    int track = note.NoteTrack();
                    double start = note.__nada6703ca9ab2d272d1badbb();
                    if (track < 0 || track >= count || track >= counts.Length || start > time || start + note.NoteLength() <= time)
                    {
                        continue;
                    }
                    if ((solo >= 0 && track != solo) || !enabled(track))
                    {
                        continue;
                    }
                    counts[track]++;
                }
            }

            /// <summary>A sounding track jumps to its velocity's level; a silent one falls back over about a quarter second.</summary>
            public static StepResult2 dwj(int sounding, int velocity, double level, bool isPlaying, double stepMs)
            {
                double target = isPlaying && sounding > 0 ? Math.Clamp(velocity / 127d, 0d, 1d) : 0d;
                double next = target >= level ? target : level * Math.Exp(-Math.Max(0d, stepMs) / 250d);
                if (next < 0.001)
                {
                    next = 0d;
                }
                return new StepResult2(next, next);
            }
        }

        private static class ExpressionHelpers
        {
            /// <summary>The note the selection stands for: the one selected note, else the anchor note while it is still in view.</summary>
            public static bool izn<TNote, TKey>(ImmutableArray<Profile2> notes, ISet<CellKey> keys, Func<Profile2, CellKey> keyOf, Profile2? anchor, out Profile2 found)
            {
                found = default;
                foreach (Profile2 note in notes)
                {
                    if (keys.Count == 1 ? keys.Contains(keyOf(note)) : anchor.HasValue && note == anchor.Value)
                    {
                        found = note;
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Rewrites a note in its caption (the music macro language Projections reads): its pitch
        /// and length in place, its start through the rest before it. A later start inserts a rest;
        /// an earlier one shortens the rest before the note, which must be long enough.
        /// </summary>
        private static class ValueRules
        {
            private static readonly string[] Letters = { "c", "c+", "d", "d+", "e", "f", "f+", "g", "g+", "a", "a+", "b" };

            /// <summary>Resize: a new start and length.</summary>
            public static bool qee(string text, int line, int track, Profile2 note, double scale, double start, double length, bool allowOverlap, int minNote, int maxNote, out PlacementRecord edit, out string error)
            {
                if (!Rewrite(text, track, note, start, length, note.__need817a507cbbbccf8f9454f(), minNote, maxNote, out string written, out Profile2 updated, out int count, out error))
                {
                    edit = default;
                    return false;
                }
                edit = new PlacementRecord(ye.q78b037666357, default, new CursorInfo(written, !string.Equals(written, text, StringComparison.Ordinal), updated, updated.GetCaretIndex() + count), default);
                return true;
            }

            /// <summary>Move: a new start and row, the length kept.</summary>
            public static bool qee(string text, int line, int track, Profile2 note, double scale, double start, int row, bool allowOverlap, int minNote, int maxNote, out PlacementRecord edit, out string error)
            {
                if (!Rewrite(text, track, note, start, null, row, minNote, maxNote, out string written, out Profile2 updated, out int count, out error))
                {
                    edit = default;
                    return false;
                }
                edit = new PlacementRecord(default, default, default, new EdgeKey(new GroupedItems(Array.Empty<Point2>(), default, written), note, updated, count));
                return true;
            }

            /// <summary>start and seconds are times as the caption's own tempo counts them; no seconds keeps the note's length.</summary>
            private static bool Rewrite(string text, int track, Profile2 note, double start, double? seconds, int row, int minNote, int maxNote, out string written, out Profile2 updated, out int count, out string error)
            {
                written = text ?? string.Empty;
                updated = note;
                count = 0;
                if (row < minNote || row > maxNote)
                {
                    error = "note out of range";
                    return false;
                }
                if (!Projections.TryParse(written, 0, track, 0, 5, false, 0, 127, out Batch batch, out _, out error))
                {
                    return false;
                }
                int caret = note.GetCaretIndex();
                int index = batch.Notes.FindIndex(n => n.Caret == caret);
                if (index < 0)
                {
                    error = "note not found";
                    return false;
                }
                Batch.Note old = batch.Notes[index];
                TimeScale tempo = TimeScale.qjn(written);
                long length = seconds.HasValue ? (long)Math.Round(tempo.qjo(start, seconds.Value)) : old.Length;
                int tokenLength = Parser.NoteTextLength(written, caret);
                if (tokenLength <= 0 || char.ToLowerInvariant(written[caret]) == 'n')
                {
                    error = "note number expected";
                    return false;
                }
                if (!TryLength(length, out string lengthText))
                {
                    error = "invalid length";
                    return false;
                }
                // The octave in force at the note: its pitch less the pitch class its token names.
                string oldToken = written.Substring(caret, tokenLength).ToLowerInvariant();
                int accidental = oldToken.Length > 1 && (oldToken[1] == '+' || oldToken[1] == '#') ? 1 : oldToken.Length > 1 && oldToken[1] == '-' ? -1 : 0;
                int octave = (int)Math.Floor((old.Pitch - PitchClassOf(oldToken[0]) - accidental) / 12d);
                int shift = (int)Math.Floor(row / 12d) - octave;
                string token = new string('>', Math.Max(0, shift)) + new string('<', Math.Max(0, -shift)) + Letters[((row % 12) + 12) % 12] + lengthText + new string('<', Math.Max(0, shift)) + new string('>', Math.Max(0, -shift));
                string result = written.Remove(caret, tokenLength).Insert(caret, token);
                long delta = (long)Math.Round(tempo.qjn(start)) - old.Start;
                int newCaret = caret;
                if (delta > 0)
                {
                    if (!TryLength(delta, out string restText))
                    {
                        error = "invalid length";
                        return false;
                    }
                    string rest = "r" + restText + " ";
                    result = result.Insert(caret, rest);
                    newCaret += rest.Length;
                }
                else if (delta < 0)
                {
                    // The token before the note must be a rest at least as long as the move.
                    int restStart = caret - 1;
                    while (restStart >= 0 && char.IsWhiteSpace(result[restStart]))
                    {
                        restStart--;
                    }
                    int restEnd = restStart + 1;
                    while (restStart >= 0 && (char.IsDigit(result[restStart]) || result[restStart] == '.'))
                    {
                        restStart--;
                    }
                    if (restStart < 0 || char.ToLowerInvariant(result[restStart]) != 'r' || !Projections.TryParse(result.Substring(restStart, restEnd - restStart), 0, track, 0, 5, false, 0, 127, out Batch restBatch, out _, out _) || restBatch.Tokens.Count != 1)
                    {
                        error = "no rest before the note";
                        return false;
                    }
                    if (!TryTicks(result.Substring(restStart, restEnd - restStart), out long restTicks) || restTicks < -delta)
                    {
                        error = "no rest before the note";
                        return false;
                    }
                    string replacement = string.Empty;
                    if (restTicks + delta > 0)
                    {
                        if (!TryLength(restTicks + delta, out string shorter))
                        {
                            error = "invalid length";
                            return false;
                        }
                        replacement = "r" + shorter;
                    }
                    result = result.Remove(restStart, restEnd - restStart).Insert(restStart, replacement);
                    newCaret += replacement.Length - (restEnd - restStart);
                }
                written = result;
                count = token.Length;
                updated = note.WithNote(row, newCaret + Math.Max(0, shift) + Math.Max(0, -shift), Math.Max(0d, start), seconds ?? note.NoteLength());
                error = string.Empty;
                return true;
            }

            private static int PitchClassOf(char letter) => letter switch
            {
                'c' => 0, 'd' => 2, 'e' => 4, 'f' => 5, 'g' => 7, 'a' => 9, _ => 11,
            };

            /// <summary>The length text (value and dots) of a span of ticks, when one exists.</summary>
            private static bool TryLength(long ticks, out string text)
            {
                foreach (int value in new[] { 1, 2, 4, 8, 16, 32, 64 })
                {
                    for (int dots = 0; dots <= 2; dots++)
                    {
                        if (Numbers.Get(value, dots) == ticks)
                        {
                            text = value + new string('.', dots);
                            return true;
                        }
                    }
                }
                text = string.Empty;
                return false;
            }

            /// <summary>The ticks of a rest token with an explicit length.</summary>
            private static bool TryTicks(string rest, out long ticks)
            {
                ticks = 0;
                string body = rest.Substring(1);
                int dots = body.Length - body.TrimEnd('.').Length;
                if (!int.TryParse(body.TrimEnd('.'), out int value))
                {
                    return false;
                }
                ticks = Numbers.Get(value, dots);
                return true;
            }
        }

        /// <summary>The index of the notes a frame is built from.</summary>
        private static class avp
        {
            public static Config qex<T>(IReadOnlyList<Profile2> notes, ulong frame) => new(notes.Count, frame);
        }

        /// <summary>The hit areas of the notes in view.</summary>
        private static class PanelSorting
        {
            /// <summary>
            /// Each note inside the range gets its drawn bounds as its hit area, and its track the
            /// indices, starts and first start of those notes. With a focus track only that track's
            /// notes get hit areas, since only its caption can be edited.
            /// </summary>
            public static void mup<T>(IReadOnlyList<Profile2> notes, Config index, int focus, double start, double end, Func<Profile2, Rect> boundsOf,
                Dictionary<CellKey, Rect> areas, Dictionary<int, List<int>> indices, Dictionary<int, double[]> starts, Dictionary<int, double> firstStarts)
            {
                areas.Clear();
                indices.Clear();
                starts.Clear();
                firstStarts.Clear();
                for (int i = 0; i < notes.Count; i++)
                {
                    Profile2 note = notes[i];
                    double noteStart = note.__nada6703ca9ab2d272d1badbb();
                    if (!InTicks(noteStart, note.NoteLength(), start, end))
                    {
                        continue;
                    }
                    int track = note.NoteTrack();
                    if (!indices.TryGetValue(track, out List<int>? list))
                    {
                        indices[track] = list = new List<int>();
                        firstStarts[track] = noteStart;
                    }
                    list.Add(i);
                    if (focus < 0 || track == focus)
                    {
                        areas[CellKeys.pue(note)] = boundsOf(note);
                    }
                }
                foreach (KeyValuePair<int, List<int>> pair in indices)
                {
                    starts[pair.Key] = pair.Value.Select(i => notes[i].__nada6703ca9ab2d272d1badbb()).ToArray();
                }
            }
        }

        private static class StatisticsHelpers
        {
            /// <summary>A value put into a format, rounded to a whole number when asked.</summary>
            public static string jjy(string format, double value, bool whole) => string.Format(System.Globalization.CultureInfo.InvariantCulture, format ?? "{0}", whole ? Math.Round(value) : value);
        }

        /// <summary>Writes overlay bars into the overlay's buffer.</summary>
        private static void WriteBar(ref TintedRect[] buffer, ref int index, double x, double y, double width, double height, Vortice.Mathematics.Color4 color)
        {
            atv.pum(ref buffer, index + 1);
            buffer[index++] = new TintedRect((float)x, (float)y, (float)Math.Max(1d, width), (float)Math.Max(1d, height), color);
        }

        /// <summary>The sweep selection's marks.</summary>
        private static class baw
        {
            private static readonly Vortice.Mathematics.Color4 Fill = new(0.35f, 0.55f, 0.95f, 0.18f);
            private static readonly Vortice.Mathematics.Color4 Edge = new(0.45f, 0.65f, 1f, 0.9f);

            /// <summary>Whether a sweep rectangle is big enough to draw.</summary>
            public static bool rif(Rect area) => !area.IsEmpty && area.Width >= 1d && area.Height >= 1d;

            /// <summary>The clip of the sweep's marks.</summary>
            public static bv rif(double height) => new(Math.Max(0d, height));

            /// <summary>Outlines the selected notes that have hit areas (the overlay clips them to the roll).</summary>
            public static void rig<T>(ref TintedRect[] buffer, ref int index, List<TextLabel> labels, Dictionary<CellKey, Rect> areas, ISet<CellKey> selected, Func<Profile2, CellKey> keyOf, bv clip)
            {
                foreach (CellKey key in selected)
                {
                    if (areas.TryGetValue(key, out Rect r))
                    {
                        WriteBar(ref buffer, ref index, r.X, r.Y, r.Width, r.Height, Fill);
                    }
                }
            }

            /// <summary>The sweep rectangle itself (the overlay clips it to the roll).</summary>
            public static void rif(ref TintedRect[] buffer, ref int index, List<TextLabel> labels, Rect area, bv clip)
            {
                if (!rif(area))
                {
                    return;
                }
                double top = area.Top;
                double bottom = area.Bottom;
                WriteBar(ref buffer, ref index, area.Left, top, area.Width, bottom - top, Fill);
                WriteBar(ref buffer, ref index, area.Left, top, area.Width, 1d, Edge);
                WriteBar(ref buffer, ref index, area.Left, bottom - 1d, area.Width, 1d, Edge);
                WriteBar(ref buffer, ref index, area.Left, top, 1d, bottom - top, Edge);
                WriteBar(ref buffer, ref index, area.Right - 1d, top, 1d, bottom - top, Edge);
            }
        }

        /// <summary>The ruler's hover line.</summary>
        private static class aij
        {
            private static readonly Vortice.Mathematics.Color4 Line = new(0.46f, 0.56f, 1f, 0.82f);

            /// <summary>A one-pixel line at the hovered time, from the top down the roll's height.</summary>
            public static void mun(ref TintedRect[] buffer, ref int index, List<TextLabel> labels, aji line)
            {
                double x = line.Time * line.Scale - line.Offset;
                WriteBar(ref buffer, ref index, x, line.Top, 1d, line.Height, Line);
            }
        }

        /// <summary>
        /// Starts the roll's gestures that its move and release handlers carry on: the right button
        /// presses a click or sweep (afmo, ended by OnTrackMouseUp2); the left button on a note
        /// starts a move or an end resize (isPanning, ended by OnMouseUpCommit), or with the erase
        /// tool cuts the note; off a note, the draw tool starts a pen stroke (afma).
        /// </summary>
        private void OnRollButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not FrameworkElement element || afll is not { } selection || isPlaying)
            {
                return;
            }
            HitInfo hit = CreateHitContext(element, selection, e.GetPosition(element));
            Profile2? note = apyw(selection, hit.hak());
            if (e.ChangedButton == MouseButton.Right)
            {
                afmo = true;
                afmp = false;
                crosshairPoint = hit.hak();
                dragCurrentPoint = hit.hak();
                pendingCell = note;
                isAdditive = (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0;
                element.CaptureMouse();
                e.Handled = true;
                return;
            }
            if (e.ChangedButton == MouseButton.Left && note is null && activeMode == CursorTool.Draw)
            {
                // The pen: OnMouseMove stretches the note from here on the pen's row, OnMouseUpCommit ends it through agel.
                anchorBar = ClampSelectedIndex(-1);
                frameIndex = fromIndex >= 0 ? fromIndex : 0;
                afls = ComputeSnappedEnd(selection.dkx(), selection.ajwh(), hit.akwn(), anchorBar, frameIndex);
                afme = Interpolation.pxs(Math.Max(selection.ajwg(), (horizontalOffset + GetViewportWidth()) / Math.Max(1e-07, selection.ajwh())));
                dragStartY = afls;
                penRow = hit.akwo();
                afma = anchorBar >= 0;
                defaultPeriod = agbb(anchorBar, frameIndex, afls);
                element.CaptureMouse();
                e.Handled = true;
                return;
            }
            if (e.ChangedButton != MouseButton.Left || note is not { } target)
            {
                return;
            }
            if (activeMode == CursorTool.Erase)
            {
                watchedSymbols.Clear();
                watchedSymbols.Add(CellKeys.pue(target));
                apvz();
                e.Handled = true;
                return;
            }
            bool precise = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            double start = target.__nada6703ca9ab2d272d1badbb();
            anchorKeyframe = target;
            isPanning = true;
            aflo = true;
            aflp = DragMath.eyv(target, hit.haj().X, selection.ajwh(), 0, precise).nbz();
            aflr = hit.hak();
            afls = start;
            aflt = start + target.NoteLength();
            afly = target.NoteLength();
            isDragging = false;
            anchorIndex = target.__need817a507cbbbccf8f9454f();
            currentStart = start;
            currentRow = anchorIndex;
            if (!watchedSymbols.Contains(CellKeys.pue(target)))
            {
                watchedSymbols.Clear();
                watchedSymbols.Add(CellKeys.pue(target));
            }
            MoveCaretTo(target);
            element.CaptureMouse();
            e.Handled = true;
        }
    }
}
