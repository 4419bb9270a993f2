using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace App
{
    /// <summary>The compiled state of a document: its notes in seconds and its timeline lists.</summary>
    internal sealed class ModuleInfo
    {
        public ModuleInfo(AppDocument document, ImmutableArray<ViewOptions2> views, ImmutableArray<Operation> operations, ImmutableArray<Fragment> fragments, ImmutableArray<Block> blocks, ulong identity)
        {
            Document = document;
            Views = views;
            Operations = operations;
            Fragments = fragments;
            Blocks = blocks;
            Identity = identity;
        }

        /// <summary>The document the state was compiled from.</summary>
        public AppDocument Document { get; }

        /// <summary>Each note as a note-on at its start and a note-off at its end (in seconds), in time order.</summary>
        public ImmutableArray<ViewOptions2> Views { get; }

        public ImmutableArray<Operation> Operations { get; }

        public ImmutableArray<Fragment> Fragments { get; }

        public ImmutableArray<Block> Blocks { get; }

        private ulong Identity { get; }

        public ulong GetIdentityHash() => Identity;
    }

    /// <summary>Compiles a document's captions and timeline lists.</summary>
    internal sealed class Clock2
    {
        public ModuleInfo GetState(AppDocument document)
        {
            var tempo = new TimeScale(document.Items ?? new List<TimeoutOptions>());
            var views = ImmutableArray.CreateBuilder<ViewOptions2>();
            ulong identity = 1469598103934665603UL;
            List<LayoutSettings3> steps = document.Steps ?? new List<LayoutSettings3>();
            for (int i = 0; i < steps.Count; i++)
            {
                LayoutSettings3 step = steps[i];
                identity = (identity ^ (ulong)(step.Caption ?? string.Empty).GetHashCode()) * 1099511628211UL;
                identity = (identity ^ (ulong)(step.Enabled ? 1 : 2) ^ (ulong)step.Columns << 8 ^ (ulong)step.Margin << 16 ^ (ulong)step.Rows << 24) * 1099511628211UL;
                // Captions start at tick 0 (the editor's GetDefaultOffset).
                if (!Projections.TryParse(step.Caption ?? string.Empty, 0, i, 0d, 5, false, 0, 127, out Batch batch, out _, out _))
                {
                    continue;
                }
                foreach (Batch.Note note in batch.Notes)
                {
                    // The note-off ends the note. The duration slot, which the render reads as the
                    // release, stays 0: the program's own release, as in playback.
                    views.Add(ViewOptions2.ForNote(MidiMessageKind.NoteOn, tempo.qjo(note.Start), 0d, note, step));
                    views.Add(ViewOptions2.ForNote(MidiMessageKind.NoteOff, tempo.qjo(note.Start + note.Length), 0d, note with { Velocity = 0 }, step));
                }
            }
            return new ModuleInfo(
                document,
                views.OrderBy(view => view.GetTime()).ToImmutableArray(),
                (document.Items ?? new List<TimeoutOptions>()).Select(item => new Operation(item.LifetimeTicks, item.IdleSeconds)).ToImmutableArray(),
                (document.Entries ?? new List<RetryOptions>()).Select(item => new Fragment(item.Timestamp, item.MaxRetries, item.DelaySeconds)).ToImmutableArray(),
                (document.Links ?? new List<ItemRecord>()).Select(item => new Block(item.Id, item.Text)).ToImmutableArray(),
                identity);
        }
    }

    public sealed partial class MainWindow8
    {
        /// <summary>The timeline lists of a compiled state, kept while the state is unchanged.</summary>
        private sealed class ChartCache
        {
            private ModuleInfo? state;
            private CompileInputs? inputs;

            public CompileInputs myr(ModuleInfo value)
            {
                if (!ReferenceEquals(state, value) || inputs == null)
                {
                    ulong hash = value.GetIdentityHash() ^ (ulong)value.Operations.Length << 1 ^ (ulong)value.Fragments.Length << 17 ^ (ulong)value.Blocks.Length << 33;
                    inputs = new CompileInputs(value.Operations, value.Fragments, value.Blocks, hash);
                    state = value;
                }
                return inputs;
            }
        }

        private static class LayoutBuilder
        {
            /// <summary>The render layout of a compiled state: its notes in seconds.</summary>
            public static Gradient Build(ModuleInfo state, IReadOnlyList<Series> series, bool compact, object? options)
            {
                return new Gradient(state.Views);
            }
        }

        /// <summary>A key map of one program: the pitch each note plays and its release.</summary>
        private sealed class Series
        {
            private readonly PresetInfo[] keys;
            private readonly double release;

            public Series(int program, PresetInfo[] keys, double release)
            {
                amna = program;
                this.keys = keys;
                this.release = release;
            }

            public int amna { get; }

            public PresetInfo? ammz(int note) => keys.FirstOrDefault(key => key.Covers(note));

            public double amnb() => release;
        }

        /// <summary>How one note range of a program sounds: the pitch it maps to and the sample it uses.</summary>
        private sealed class PresetInfo
        {
            private readonly int pitch;
            private readonly int low;
            private readonly int high;
            private readonly int sample;

            public PresetInfo(int pitch, int low, int high, string name, int sample)
            {
                this.pitch = pitch;
                this.low = low;
                this.high = high;
                Name = name;
                this.sample = sample;
            }

            public string Name { get; }

            public bool Covers(int note) => note >= low && note <= high;

            public int enw() => pitch;

            public int? enx() => sample;
        }

        private static class SelectorCaches
        {
            /// <summary>No key maps are configured: every program plays its notes as they are.</summary>
            public static IReadOnlyList<Series> GetDefaultSeries() => Array.Empty<Series>();
        }

        /// <summary>A time signature as the playback layout reads it.</summary>
        private readonly record struct Checkpoint(long Tick, int Beats, int Unit);

        private static Checkpoint ToCheckpoint(Clip clip) => new(clip.GetTrackId(), clip.GetTrackValue(), clip.GetTrackLabel());

        private static Measurement3 ToMeasurement(TimeoutOptions frame) => new(frame.LifetimeTicks, frame.IdleSeconds);

        /// <summary>The playback worker's layout settings. The score's times are fixed-rate ticks, already through the tempo map, so ChartFactory reads none of them.</summary>
        private sealed class ChartLayoutEngine
        {
            public ChartLayoutEngine(RenderMode2 mode, int tempo, Checkpoint[] checkpoints, double epsilon)
            {
            }

            /// <summary>The tempo markers; the score's times already follow them.</summary>
            public void SetMeasurements(Measurement3[] measurements)
            {
            }
        }

        private static class ChartFactory
        {
            /// <summary>
            /// The worker's items for the score from startTick on (both in fixed-rate ticks): each note
            /// of a shown track as a note-on and a note-off, in seconds from startTick; notes already
            /// sounding are left out.
            /// </summary>
            public static SeriesGroup Render(IReadOnlyList<ViewOptions2> markers, double startTick, double songEnd, double cursor, ChartLayoutEngine engine, IReadOnlySet<int>? hidden, bool compact)
            {
                double origin = Interpolation.pxs(startTick);
                var items = new List<RenderItem>();
                foreach (ViewOptions2 marker in markers)
                {
                    double on = Interpolation.pxs(marker.GetTime()) - origin;
                    if (marker.Source != MidiMessageKind.NoteOn || on < 0d || (hidden != null && hidden.Contains(marker.GetVoice())))
                    {
                        continue;
                    }
                    double off = Interpolation.pxs(marker.GetTime() + marker.GetDuration()) - origin;
                    items.Add(new RenderItem(on, true, off, marker.GetVoice(), marker.GetProgram(), marker.GetNote(), marker.GetVelocity(), marker.GetChannel(), marker.GetController()));
                    items.Add(new RenderItem(off, false, off, marker.GetVoice(), marker.GetProgram(), marker.GetNote(), 0, marker.GetChannel(), marker.GetController()));
                }
                items.Sort((left, right) => left.dlo() != right.dlo() ? left.dlo().CompareTo(right.dlo()) : left.ajwi().CompareTo(right.ajwi()));
                return new SeriesGroup(items, Array.Empty<ScheduledItem>(), origin);
            }
        }

        /// <summary>The renderer settings the piano roll was set up with.</summary>
        private sealed class Axis
        {
            public Axis(Vector3Data settings)
            {
                Settings = settings;
            }

            public Vector3Data Settings { get; }
        }

        /// <summary>Renderer settings: the roll's background colour.</summary>
        private readonly record struct Vector3Data(float Red, float Green, float Blue)
        {
            public static Vector3Data CreateDefault() => new(0.11f, 0.11f, 0.13f);
        }

        private static class RendererFactory
        {
            public static Axis Create(Vector3Data settings) => new(settings);
        }

        /// <summary>A beat or measure line of the ruler: its time in seconds and whether it starts a measure.</summary>
        private readonly record struct TickPoint(double Seconds, bool IsMeasure);

        /// <summary>Shared delegate instances and the conversions they wrap.</summary>
        private static class CachedDelegates
        {
            public static Func<Entry, string>? SelectAkcText;
            public static Func<Profile2, CellKey>? SelectAwaJEleventh;
            public static Func<Profile2, CellKey>? SelectAwaJTwelfth;
            public static Func<Profile2, CellKey>? itemSelector;

            public static class Converters
            {
                public static string GetKey(Entry entry) => entry.GetKey();

                public static TimeoutOptions agjq(Operation operation) => new() { LifetimeTicks = operation.GetDuration(), IdleSeconds = operation.GetKind() };

                public static Clip agjq(Fragment fragment) => new(fragment.Tick, fragment.Beats, fragment.Unit);

                public static ItemRecord agjq(Block block) => new() { Id = block.Tick, Text = block.Text };

                public static (long, string) agjq(KeyValuePair<long, string> pair) => (pair.Key, pair.Value);

                public static int agjq(TickPoint left, TickPoint right) => left.Seconds.CompareTo(right.Seconds);

                public static int agjq(Sample2 left, Sample2 right) => left.GetOffset().CompareTo(right.GetOffset());

                public static RetryOptions agjr(Clip clip) => clip.agqo();

                public static CellKey agkg(Profile2 note) => NoteKey(note);

                public static CellKey agkh(Profile2 note) => NoteKey(note);

                public static CellKey agkk(Profile2 note) => NoteKey(note);

                private static CellKey NoteKey(Profile2 note) => new(note.GetCount(), note.GetLimit(), note.GetPriority());
            }
        }
    }
}
