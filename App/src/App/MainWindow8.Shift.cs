using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>Inserts or deletes a stretch of time in the captions and the timeline lists.</summary>
        private static class ProjectionCaches
        {
            /// <summary>The tempo map the captions' shift converts the timeline's fixed-rate ticks to beat ticks through.</summary>
            public static TimeScale Tempo = new(null);

            /// <summary>
            /// A caption with time inserted at start (later notes move later) or deleted (notes in
            /// the stretch go, later ones move earlier); start and length in fixed-rate ticks. Notes
            /// outside minNote..maxNote make it fail.
            /// </summary>
            public static bool red(string caption, long startTick, int track, double offset, double start, double length, bool insert, int minNote, int maxNote, out LayoutGroup group, out int errorIndex, out string error)
            {
                group = new LayoutGroup(caption ?? string.Empty);
                if (string.IsNullOrWhiteSpace(caption))
                {
                    errorIndex = -1;
                    error = string.Empty;
                    return true;
                }
                if (!Projections.TryParse(caption, startTick, track, offset, 5, true, minNote, maxNote, out Batch batch, out errorIndex, out error))
                {
                    return false;
                }
                var notes = new List<Batch.Note>();
                double beat = Tempo.qjp(start);
                double beats = Tempo.qjp(start + length) - beat;
                foreach (Batch.Note note in batch.Notes)
                {
                    long shifted = Shift(note.Start, beat, beats, insert, out bool removed);
                    if (!removed)
                    {
                        notes.Add(note with { Start = shifted });
                    }
                }
                var tempos = new List<TimeoutOptions>();
                foreach (TimeoutOptions tempo in batch.Tempos)
                {
                    // A tempo change inside a deleted stretch still sets the tempo where the stretch was.
                    long shifted = Shift(tempo.LifetimeTicks, beat, beats, insert, out bool removed);
                    tempos.Add(new TimeoutOptions { LifetimeTicks = removed ? (long)Math.Round(beat) : shifted, IdleSeconds = tempo.IdleSeconds });
                }
                group = new LayoutGroup(Projections.Write(notes, tempos));
                return true;
            }

            public static List<RetryOptions> red(List<RetryOptions> signatures, double start, double length, bool insert)
            {
                var result = new List<RetryOptions>();
                foreach (RetryOptions signature in signatures)
                {
                    long tick = Shift(signature.Timestamp, start, length, insert, out bool removed);
                    if (!removed || signature.Timestamp == 0)
                    {
                        result.Add(new RetryOptions { Timestamp = removed ? 0 : tick, MaxRetries = signature.MaxRetries, DelaySeconds = signature.DelaySeconds });
                    }
                }
                return result;
            }

            public static List<ItemRecord> red(List<ItemRecord> markers, double start, double length, bool insert)
            {
                var result = new List<ItemRecord>();
                foreach (ItemRecord marker in markers)
                {
                    long tick = Shift(marker.Id, start, length, insert, out bool removed);
                    if (!removed)
                    {
                        result.Add(new ItemRecord { Id = tick, Text = marker.Text });
                    }
                }
                return result;
            }

            private static long Shift(long tick, double start, double length, bool insert, out bool removed)
            {
                removed = false;
                if (tick < start)
                {
                    return tick;
                }
                if (insert)
                {
                    return tick + (long)Math.Round(length);
                }
                if (tick < start + length)
                {
                    removed = true;
                    return tick;
                }
                return tick - (long)Math.Round(length);
            }
        }

        /// <summary>A caption rewritten by a time shift.</summary>
        private sealed class LayoutGroup
        {
            private readonly string text;

            public LayoutGroup(string text)
            {
                this.text = text;
            }

            public string ambr() => text;
        }

        /// <summary>Whether playback is running, which locks the edits that would fight it.</summary>
        private bool apvw() => isPlaying;

        /// <summary>No custom shortcuts are configured in this window, so keys go to the built-in map.</summary>
        private bool TryHandleShortcut(KeyEventArgs e) => false;

        private static class afz
        {
            /// <summary>The next frame counter; it never wraps to 0.</summary>
            public static ulong lyu(ulong counter) => counter == ulong.MaxValue ? 1UL : counter + 1UL;
        }
    }
}
