using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>One note-on or note-off of the score, at a tick, with what the player needs.</summary>
        private readonly struct Alert
        {
            private readonly double tick;
            private readonly bool noteOn;
            private readonly ViewOptions2 view;

            public Alert(double tick, bool noteOn, ViewOptions2 view)
            {
                this.tick = tick;
                this.noteOn = noteOn;
                this.view = view;
            }

            public double gpj() => tick;

            public bool aktv() => noteOn;

            /// <summary>Whether the event re-sounds a held note; the score has none.</summary>
            public bool aktx() => false;

            public int aktw() => view.GetVoice();

            public int gpm() => view.GetProgram();

            public int akty() => view.GetNote();

            public int gpk() => view.GetVelocity();

            public int gpn() => view.GetChannel();

            public int gpo() => view.GetController();

            public int gpl() => int.MinValue;

            public double aktz() => 0d;

            public int gpp() => -1;

            public double akua() => view.GetTag();
        }

        /// <summary>A note of the score from its start tick to its end tick.</summary>
        private readonly struct NoteSpan
        {
            private readonly ViewOptions2 view;

            public NoteSpan(ViewOptions2 view)
            {
                this.view = view;
            }

            public int akur() => view.GetVoice();

            public int grz() => view.GetProgram();

            public int gsa() => view.GetNote();

            public int gsb() => view.GetVelocity();

            public int gsc() => view.GetChannel();

            public int gsd() => view.GetController();

            public int gry() => int.MinValue;

            public double akuu() => 0d;

            public int gse() => -1;

            public double akus() => view.GetTag();

            public double akuv() => view.GetTime();

            public double akuw() => view.GetTime() + view.GetDuration();
        }

        private static class EventIndex
        {
            /// <summary>The score as note-on and note-off events by tick; offs come before ons on the same tick.</summary>
            public static Alert[] jsd(ImmutableArray<ViewOptions2> markers)
            {
                var alerts = new List<Alert>(markers.Length * 2);
                foreach (ViewOptions2 marker in markers)
                {
                    if (marker.Source != MidiMessageKind.NoteOn)
                    {
                        continue;
                    }
                    alerts.Add(new Alert(marker.GetTime(), true, marker));
                    alerts.Add(new Alert(marker.GetTime() + marker.GetDuration(), false, marker));
                }
                return alerts.OrderBy(alert => alert.gpj()).ThenBy(alert => alert.aktv() ? 1 : 0).ToArray();
            }

            /// <summary>The index of the first event at or after a tick.</summary>
            public static int jsd(Alert[] alerts, double tick)
            {
                int low = 0;
                int high = alerts.Length;
                while (low < high)
                {
                    int middle = (low + high) / 2;
                    if (alerts[middle].gpj() < tick)
                    {
                        low = middle + 1;
                    }
                    else
                    {
                        high = middle;
                    }
                }
                return low;
            }
        }

        private static class Scheduler
        {
            /// <summary>The notes sounding at a tick, or with sounding false those starting at or after it.</summary>
            public static IReadOnlyList<NoteSpan> lmg(ImmutableArray<ViewOptions2> markers, double tick, bool sounding)
            {
                return markers
                    .Where(marker => marker.Source == MidiMessageKind.NoteOn)
                    .Where(marker => sounding
                        ? marker.GetTime() <= tick && marker.GetTime() + marker.GetDuration() > tick
                        : marker.GetTime() >= tick)
                    .Select(marker => new NoteSpan(marker))
                    .ToList();
            }
        }

        private static class ChordBuilder
        {
            /// <summary>Which of the given tracks have a note sounding at a tick.</summary>
            public static SoundingTracks din(HashSet<int> tracks, ImmutableArray<ViewOptions2> markers, double tick)
            {
                return new SoundingTracks(markers
                    .Where(marker => marker.Source == MidiMessageKind.NoteOn && tracks.Contains(marker.GetVoice())
                        && marker.GetTime() <= tick && marker.GetTime() + marker.GetDuration() > tick)
                    .Select(marker => marker.GetVoice())
                    .Distinct()
                    .ToArray());
            }
        }

        private readonly struct SoundingTracks
        {
            private readonly int[] tracks;

            public SoundingTracks(int[] tracks)
            {
                this.tracks = tracks;
            }

            public int[] hib() => tracks ?? Array.Empty<int>();
        }

        /// <summary>
        /// Renders the song offline through the player, at 48 kHz in 32-bit float; the tail after
        /// the last note-on runs to the plan's duration.
        /// </summary>
        private (bool, float[]) apfy(string bank, string output, List<AudioEngine.NoteEvent> events, double duration, int bits, IProgress<double> progress)
        {
            double lastStart = events.Count == 0 ? 0d : events.Max(note => note.GetTime());
            bool ok = logger.RenderSong(bank, events, 48000, Math.Max(0.05, duration - lastStart), progress, System.Threading.CancellationToken.None, out float[] samples);
            return (ok, samples);
        }
    }
}
