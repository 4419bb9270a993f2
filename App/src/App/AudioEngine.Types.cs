using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;

namespace App
{
    public sealed partial class AudioEngine
    {
        private sealed partial class SynthPatch
        {
            public static SynthPatch Create(InstrumentSettings settings, float[] samples, int channels)
            {
                return new SynthPatch(settings, samples, Math.Max(1, channels));
            }

            /// <summary>
            /// Decodes little-endian samples by the settings' bit depth: 8-bit unsigned, 16- and
            /// 24-bit signed, anything else 32-bit float.
            /// </summary>
            public static SynthPatch Create(InstrumentSettings settings, byte[] data)
            {
                float[] samples = settings.Z switch
                {
                    8 => Array.ConvertAll(data, value => (value - 128) / 128f),
                    16 => Array.ConvertAll(MemoryMarshal.Cast<byte, short>(data).ToArray(), value => value / 32768f),
                    24 => Enumerable.Range(0, data.Length / 3)
                        .Select(i => (data[i * 3] | data[i * 3 + 1] << 8 | (sbyte)data[i * 3 + 2] << 16) / 8388608f).ToArray(),
                    _ => MemoryMarshal.Cast<byte, float>(data).ToArray(),
                };
                return Create(settings, samples, settings.X);
            }

            /// <summary>
            /// A standalone sample file plays over the whole keyboard with middle C as its root.
            /// </summary>
            public static SynthPatch Load(string path)
            {
                using AudioFileReader reader = new AudioFileReader(path);
                int channels = reader.WaveFormat.Channels;
                List<float> samples = new List<float>();
                float[] block = new float[4096 * channels];
                int read;
                while ((read = reader.Read(block, 0, block.Length)) > 0)
                    samples.AddRange(block.AsSpan(0, read));

                InstrumentSettings settings = new InstrumentSettings
                {
                    Title = Path.GetFileNameWithoutExtension(path),
                    Description = path,
                    Width = 60,
                    Height = 0,
                    Depth = 127,
                    X = channels,
                    Y = reader.WaveFormat.SampleRate,
                    Z = 32
                };
                return Create(settings, samples.ToArray(), channels);
            }

            public int GetRootKey() => settings.Width;

            public int GetLowKey() => settings.Height;

            public int GetHighKey() => settings.Depth;

            public int GetSampleRate() => settings.Y;

            public int GetChannelCount() => channels;

            public int GetFrameCount() => samples.Length / channels;

            public string GetName() => settings.Title;

            public float[] GetSamples() => samples;
        }

        private sealed partial class Preset
        {
            public List<SynthPatch> GetPatches() => patches;

            public TrackGroup GetGroup() => group;

            /// <summary>
            /// Picks among the patches whose key range holds the note, else the one whose root is
            /// nearest. A variation picks by index; a note tied to a previous one keeps the last
            /// patch when it still fits; otherwise the patches take turns per note, passing over
            /// the last few picked while another is free.
            /// </summary>
            public SynthPatch SelectPatch(int note, int? variation, int? previous)
            {
                lock (selectionLock)
                {
                    List<int> candidates = Enumerable.Range(0, patches.Count)
                        .Where(i => patches[i].GetLowKey() <= note && note <= patches[i].GetHighKey()).ToList();
                    if (candidates.Count == 0)
                        candidates.Add(Enumerable.Range(0, patches.Count).OrderBy(i => Math.Abs(patches[i].GetRootKey() - note)).First());

                    int index;
                    if (variation.HasValue)
                    {
                        index = candidates[Math.Abs(variation.GetValueOrDefault()) % candidates.Count];
                    }
                    else if (previous.HasValue && lastIndex.HasValue && candidates.Contains(lastIndex.GetValueOrDefault()))
                    {
                        index = lastIndex.GetValueOrDefault();
                    }
                    else
                    {
                        counters.TryGetValue(note, out int turn);
                        counters[note] = turn + 1;
                        index = candidates[turn % candidates.Count];
                        for (int i = 0; i < candidates.Count && recentIndices.Contains(index); i++)
                            index = candidates[(turn + i + 1) % candidates.Count];
                    }

                    lastIndex = index;
                    recentIndices.Enqueue(index);
                    while (recentIndices.Count > Math.Min(3, candidates.Count - 1))
                        recentIndices.Dequeue();

                    return patches[index];
                }
            }
        }

        public readonly partial record struct NoteEvent
        {
            public double GetTime() => time;

            public bool IsNoteOn() => noteOn;

            public int GetKey() => key;

            public int GetProgram() => program;

            public int GetNote() => note;

            public int GetVelocity() => velocity;

            public int GetVolume() => volume;

            public int GetPan() => pan;

            public double GetReleaseSeconds() => releaseSeconds;

            public int GetPreviousNote() => previousNote;

            public bool IsRetrigger() => retrigger;

            public double GetGain() => gain;
        }

        internal sealed partial class SongFile
        {
            public static SongFile Create(SongData data)
            {
                return new SongFile(BuildPresets(data));
            }

            /// <summary>
            /// Mixes the events offline into interleaved stereo floats, through the same effect
            /// as live playback. Events are taken by time, and at one time retriggers first, then
            /// note-ons, then releases. The length runs to the last event plus the tail. A
            /// cancelled render returns false with no samples.
            /// </summary>
            public bool Render(IReadOnlyList<NoteEvent> events, int sampleRate, double tailSeconds, IProgress<double> progress,
                CancellationToken cancellationToken, PlaybackOptions options, out float[] samples)
            {
                samples = Array.Empty<float>();
                if (sampleRate <= 0)
                    return false;

                TimedNote[] timeline = BuildTimeline(events.OrderBy(e => e.GetTime()).ThenBy(GetEventOrder).ToArray(), sampleRate);
                double tail = double.IsFinite(tailSeconds) ? Math.Max(0d, tailSeconds) : 0d;
                int frames = (timeline.Length == 0 ? 0 : timeline[timeline.Length - 1].GetSamplePosition()) + (int)Math.Round(tail * sampleRate);
                MixingSampleProvider mixer = new MixingSampleProvider(WaveFormat.CreateIeeeFloatWaveFormat(sampleRate, 2)) { ReadFully = true };
                MeteredSampleProvider output = new MeteredSampleProvider(mixer);
                output.ApplyOptions(options);
                List<SampleVoice> rendered = new List<SampleVoice>();
                Dictionary<int, Queue<SampleVoice>> active = new Dictionary<int, Queue<SampleVoice>>();
                float[] result = new float[frames * 2];
                int frame = 0;
                int next = 0;
                while (frame < frames)
                {
                    if (cancellationToken.IsCancellationRequested)
                        return false;

                    for (; next < timeline.Length && timeline[next].GetSamplePosition() <= frame; next++)
                    {
                        int started = rendered.Count;
                        ApplyEvent(timeline[next].GetEvent(), presets, rendered, active, sampleRate);
                        for (int i = started; i < rendered.Count; i++)
                            mixer.AddMixerInput(rendered[i]);
                    }

                    int end = Math.Min(frame + 4096, next < timeline.Length ? timeline[next].GetSamplePosition() : frames);
                    output.Read(result, frame * 2, (end - frame) * 2);
                    frame = end;
                    progress?.Report((double)frame / frames);
                }

                samples = result;
                return true;
            }
        }

        private readonly partial record struct SongCacheEntry
        {
            public long GetLength() => length;

            public long GetWriteTicks() => writeTicks;

            public SynthPatch GetPatch() => patch;
        }

        private readonly partial record struct PendingRelease
        {
            public int GetKey() => key;

            public SampleVoice GetVoice() => voice;
        }

        private readonly partial record struct TimedNote
        {
            public int GetSamplePosition() => samplePosition;

            public NoteEvent GetEvent() => noteEvent;
        }

        private sealed partial class SampleVoice
        {
            internal readonly partial record struct VoiceEvent
            {
                public long GetFrame() => frame;

                public double GetValue() => amount;
            }
        }

        /// <summary>
        /// A finished live voice leaves its key list and the mixer through the release queue.
        /// </summary>
        private sealed partial class NoteCallbackState
        {
            public void OnFinished() => engine.EnqueueRelease(noteKey, voice);
        }

        private sealed partial class NoteStartState
        {
            public void OnFinished() => engine.EnqueueRelease(noteKey, voice);
        }

        private sealed partial class DelegateCache
        {
            /// <summary>
            /// A rising ramp: 1 to 200 gives 0.005 to 1.
            /// </summary>
            public float SelectFrequency(int index) => index / 200f;

            public void OnReset()
            {
            }

            public void OnRelease()
            {
            }

            public void OnFinish()
            {
            }

            public void OnNoteEnd()
            {
            }

            public List<SampleVoice> CreateVoiceList(int key) => new List<SampleVoice>();

            public List<SampleVoice> CreateVoiceListForKey(int key) => new List<SampleVoice>();

            public bool RemoveStopped(SampleVoice voice) => voice.IsFinished;

            /// <summary>
            /// Voices already releasing are passed over too, so each call releases the next
            /// sounding voice on the key.
            /// </summary>
            public bool RemoveFinished(SampleVoice voice) => voice.IsFinished || voice.IsStopped();

            public bool RemoveEnded(SampleVoice voice) => voice.IsFinished;

            public bool HasActive(SampleVoice voice) => !voice.IsFinished && !voice.IsStopped();

            public bool RemoveDead(SampleVoice voice) => voice.IsFinished;

            public bool RemoveInactive(SampleVoice voice) => voice.IsFinished;

            public int GetPresetKey(KeyValuePair<int, Preset> entry) => entry.Key;

            public bool RemoveQuiet(SampleVoice voice) => voice.IsFinished;
        }
    }
}
