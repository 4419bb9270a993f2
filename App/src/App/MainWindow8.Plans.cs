using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>The notes the status line looks up: those of the roll's current view.</summary>
        private IReadOnlyList<Profile2> afws => afll is { } selection ? selection.dkx() : ImmutableArray<Profile2>.Empty;

        /// <summary>The shortest length, in seconds, the edit planner gives a note (a 64th of a 960-tick beat at the fixed rate).</summary>
        private readonly double afpl = Interpolation.pxs(960d / 64d);

        /// <summary>Sets the message of the last edit; a null message and a negative index clear the pending edit.</summary>
        private void apwi(string? message, int index)
        {
            lastMessage = message ?? string.Empty;
            if (index < 0)
            {
                pendingEdit = null;
                hasPendingEdit = false;
            }
        }

        /// <summary>Shows a planned overlay state; true when it changed.</summary>
        private bool agbb(LoadoutSet state) => TrySetState(state);

        /// <summary>The pen's note so far: from where the pen went down to end on the pen's row, shown as the hovered item unless the edit planner refuses it; returns its length in whole grid steps (at least 1).</summary>
        private int agbb(int track, int line, double end)
        {
            double step = Math.Max(1e-07, ComputeFittedWidth(afll?.ajwh() ?? 1d, afls));
            double start = Math.Max(0d, afls);
            TimeScale frames = GetFrameIndexTable();
            int steps = Math.Max(1, (int)Math.Round((frames.qjn(end) - frames.qjn(start)) / step));
            var pen = new Sample3(start, frames.qjn(start, steps * step), penRow);
            (Sample3[] markers, ColumnOptions options) = ComputeEditResult(pen);
            ApplySelectionPlan(null, afws, pen, null, markers, options);
            return steps;
        }

        /// <summary>Ends a pen stroke: the pen's note is written into its track's caption (one undo step), the pen's overlay item goes, the pen state resets and the roll redraws.</summary>
        private void agel()
        {
            if (afma && afou.mhe() is { } pen && TryReadTrack(anchorBar, out Batch batch))
            {
                CommitCurrentState();
                TimeScale frames = GetFrameIndexTable();
                var notes = batch.Notes.Append(new Batch.Note((long)Math.Round(frames.qjn(pen.Start)), Math.Max(1L, (long)Math.Round(frames.qjo(pen.Start, pen.Length))), pen.Row, 100, anchorBar, 0)).OrderBy(note => note.Start).ToList();
                helperFactory.Steps[anchorBar].Caption = Projections.Write(notes, batch.Tempos);
                LoadSelectedEntry();
            }
            afma = false;
            anchorBar = -1;
            defaultPeriod = 15;
            ClearSelection();
            RequestRender(true, -1);
        }

        /// <summary>
        /// Velocity paint: each note that sounds between from and to (both ways) gets a "v" token of
        /// the painted level before it in its caption; a "v" token already there is replaced. Later
        /// notes of a caption go first, so the earlier ones' carets stay valid.
        /// </summary>
        private void agbb(IReadOnlyList<Profile2> notes, double from, double to, int level)
        {
            double low = Math.Min(from, to);
            double high = Math.Max(from, to);
            string token = "v" + Math.Clamp(level, 0, 127).ToString(CultureInfo.InvariantCulture);
            foreach (Profile2 note in notes.Where(n => n.__nada6703ca9ab2d272d1badbb() <= high && n.__nada6703ca9ab2d272d1badbb() + n.NoteLength() >= low).OrderByDescending(n => n.GetCaretIndex()))
            {
                TextBox box = GetInputBox(note.GetCount());
                string text = box?.Text ?? string.Empty;
                int caret = note.GetCaretIndex();
                if (box == null || caret < 0 || caret > text.Length)
                {
                    continue;
                }
                Match previous = Regex.Match(text.Substring(0, caret), @"v\d+\s*$");
                string written = previous.Success
                    ? text.Substring(0, previous.Index) + token + text.Substring(caret)
                    : text.Substring(0, caret) + token + text.Substring(caret);
                SetTextBoxText(box, written, false);
            }
        }

        /// <summary>The status line's counts.</summary>
        private static class Renderer
        {
            /// <summary>How many notes sound at a position: while playing the live voice count, else the notes that span it.</summary>
            public static int npa<T>(IReadOnlyList<Profile2> notes, Config index, double position, int activeVoices, bool isPlaying) =>
                isPlaying ? activeVoices : notes.Count(n => n.__nada6703ca9ab2d272d1badbb() <= position && position < n.__nada6703ca9ab2d272d1badbb() + n.NoteLength());
        }

        /// <summary>Finds the note the status line describes.</summary>
        private static class Navigator
        {
            /// <summary>The note of the track (any track when negative) that sounds at the time, and how far into it the time is; false when none does.</summary>
            public static bool eyu(IReadOnlyList<Profile2> notes, Preset preset, double time, int track, out Span2 span)
            {
                for (int i = 0; i < notes.Count; i++)
                {
                    Profile2 note = notes[i];
                    double start = note.__nada6703ca9ab2d272d1badbb();
                    double length = note.NoteLength();
                    if ((track < 0 || note.NoteTrack() == track) && start <= time && time < start + length)
                    {
                        span = new Span2(new SpanNote(i, note), length > 0 ? (time - start) / length : 0d);
                        return true;
                    }
                }
                span = default;
                return false;
            }
        }

        /// <summary>A note found by the status line, and the fraction of it that has passed.</summary>
        private readonly record struct Span2(SpanNote Note, double Fraction)
        {
            public SpanNote crx() => Note;

            public double ajrt() => Fraction;
        }

        /// <summary>The status line's reading of a note: its index and pitch, its length, its start and end, its track and its line.</summary>
        private readonly struct SpanNote
        {
            private readonly int index;
            private readonly Profile2 note;

            public SpanNote(int index, Profile2 note)
            {
                this.index = index;
                this.note = note;
                qf5387f9bb6ed = note.__need817a507cbbbccf8f9454f();
            }

            public readonly int qf5387f9bb6ed;

            public int anba() => index;

            public double rea() => note.NoteLength();

            public double anbb() => note.__nada6703ca9ab2d272d1badbb();

            public double anbc() => note.__nada6703ca9ab2d272d1badbb() + note.NoteLength();

            public int anbe() => note.NoteTrack();

            public int anbf() => note.__n0e7515cdd1fae50105d1e11d();
        }

        /// <summary>What the pointer's tool would do.</summary>
        private static class SelectionPlanner
        {
            /// <summary>The overlay state with nothing shown.</summary>
            public static LoadoutSet pbt() => default;

            /// <summary>
            /// The marker of the note the draw tool would add (at the snapped start, one zoom step
            /// long once the view is ready, one grid step before) or of the split tool's cut (where
            /// the pointer is not over a note's edge); null for other tools.
            /// </summary>
            public static Sample3? pbt(HitInfo hit, bool draw, bool split, bool canCut, double scale, double fitted, double visibleWidth, bool isReady, double minStart, double snappedStart)
            {
                if (draw)
                {
                    return new Sample3(Math.Max(minStart, snappedStart), isReady ? visibleWidth : fitted, hit.akwo());
                }
                if (split && canCut)
                {
                    return new Sample3(Math.Max(minStart, snappedStart), 0d, hit.akwo());
                }
                return null;
            }
        }

        /// <summary>What the pointer would pick.</summary>
        private static class avq
        {
            /// <summary>The select and move tools pick the note under the pointer; other tools, or no note, pick nothing.</summary>
            public static ItemSet2 qfa<T>(rl mode, IReadOnlyList<Profile2> notes, Profile2? hovered, double time, double fitted, double pixels)
            {
                if (mode == rl.None || hovered is not { } note)
                {
                    return new ItemSet2(Array.Empty<Sample3>(), ColumnOptions.qe981ddae45d8);
                }
                return new ItemSet2(new[] { new Sample3(note.__nada6703ca9ab2d272d1badbb(), note.NoteLength(), note.__need817a507cbbbccf8f9454f()) }, default);
            }
        }

        /// <summary>Plans a note edit in a caption: the markers it would leave, or a refusal.</summary>
        private static class bbb
        {
            private static ItemSet Refused() => new(Array.Empty<Sample3>(), ColumnOptions.q96c34a0719eb);

            /// <summary>A new note at the marker, refused outside the note range.</summary>
            public static ItemSet rji(double minLength, string text, int line, int track, double scale, Sample3 marker, int minNote, int maxNote, bool allowOverlap)
            {
                if (marker.dwo() < minNote || marker.dwo() > maxNote)
                {
                    return Refused();
                }
                return new ItemSet(new[] { new Sample3(marker.ajzi(), Math.Max(minLength, marker.dwp()), marker.dwo()) }, default);
            }

            /// <summary>A note moved to a position and row; refused when its caption can't be rewritten so.</summary>
            public static ItemSet rji(double minLength, string text, int line, int track, double scale, Profile2 note, double position, double span, int row, bool allowOverlap, int minNote, int maxNote)
            {
                if (!ValueRules.qee(text, line, track, note, scale, position, row, allowOverlap, minNote, maxNote, out _, out _))
                {
                    return Refused();
                }
                return new ItemSet(new[] { new Sample3(position, Math.Max(minLength, span), row) }, default);
            }
        }

        private static partial class Repository
        {
            /// <summary>The overlay state a pick leaves: the picked markers pending, the first (else the last) hovered; nothing when the pick found nothing.</summary>
            public static LoadoutSet pbu<TNote, TAnchor>(Profile2? anchor, int track, int line, IReadOnlyList<Profile2> notes, Sample3? first, Sample3? last, IReadOnlyList<Sample3> markers, ColumnOptions options)
            {
                LoadoutSet state = default;
                if (options == ColumnOptions.q96c34a0719eb)
                {
                    return state;
                }
                state.mhe(markers.Select(m => new ow(m.ajzi(), m.dwp(), m.dwo())).ToArray());
                Sample3? shown = first ?? last;
                state.mhe(shown is { } s ? new ow(s.ajzi(), s.dwp(), s.dwo()) : (ow?)null);
                return state;
            }
        }
    }
}
