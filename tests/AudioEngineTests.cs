using System.IO.Compression;
using System.Reflection;
using System.Text.Json;
using App;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using Xunit;

namespace Tests;

// The engine's jobs without an audio device: offline renders, and the live note calls on an engine
// whose output is a WaveOut that is never started, its mixer read by the test.
public sealed class AudioEngineTests : IDisposable
{
    const int Rate = 48000;
    readonly string dir = Directory.CreateTempSubdirectory("engine").FullName;
    readonly string bank;

    // Program 0, not an active group, so note n plays a sample at n + 12: 2 s sines rooted at 69,
    // of 440 Hz (so note 57 sounds at 440 Hz) and, in a second bank, also of 880 Hz.
    public AudioEngineTests() => bank = Bank("bank.zip", 440);

    string Bank(string name, params int[] hz)
    {
        string path = Path.Combine(dir, name);
        using ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create);
        var catalog = new
        {
            Groups = new[] { new { Identifier = 0, IsActive = false, Codes = hz.Select((_, i) => i).ToArray() } },
            Instruments = hz.Select(f => new { Title = $"{f}", Description = $"{f}.raw", Tag = "", Width = 69, Height = 0, Depth = 127, X = 1, Y = Rate, Z = 32 }),
        };
        using (Stream s = zip.CreateEntry(SongData.CatalogEntry).Open()) JsonSerializer.Serialize(s, catalog);
        foreach (int f in hz)
        {
            using Stream s = zip.CreateEntry($"{f}.raw").Open();
            foreach (float v in Sine(f, 2.0)) s.Write(BitConverter.GetBytes(v));
        }
        return path;
    }

    public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

    static float[] Sine(double hz, double seconds) =>
        Enumerable.Range(0, (int)(Rate * seconds)).Select(i => (float)Math.Sin(2 * Math.PI * hz * (i + 0.5) / Rate)).ToArray();

    // Frequency of the left channel between two times, from its sign changes.
    static double Hz(float[] stereo, double from, double to)
    {
        int a = (int)(from * Rate), b = (int)(to * Rate), crossings = 0;
        for (int i = a + 1; i < b; i++)
            if (stereo[i * 2] >= 0 != stereo[(i - 1) * 2] >= 0) crossings++;
        return crossings / (2 * (to - from));
    }

    static AudioEngine.NoteEvent On(double t, int note) => new(t, true, 1, 0, note, 127, 15, 64);
    static AudioEngine.NoteEvent Off(double t) => new(t, false, 1, 0, 0, 0, 0, 64);

    float[] Render(params AudioEngine.NoteEvent[] events) => Render(bank, events);

    static float[] Render(string bank, params AudioEngine.NoteEvent[] events)
    {
        Assert.True(new AudioEngine().RenderSong(bank, events, Rate, 0.1, null!, CancellationToken.None, out float[] samples));
        return samples;
    }

    AudioEngine Live(out MixingSampleProvider mixer)
    {
        var engine = new AudioEngine();
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(AudioEngine).GetMethod("LoadPresets", flags)!.Invoke(engine, [SongReader.Read(bank)]);
        mixer = new MixingSampleProvider(WaveFormat.CreateIeeeFloatWaveFormat(Rate, 2)) { ReadFully = true };
        typeof(AudioEngine).GetField("mixer", flags)!.SetValue(engine, mixer);
        typeof(AudioEngine).GetField("output", flags)!.SetValue(engine, new WaveOut(WaveCallbackInfo.FunctionCallback()));
        typeof(AudioEngine).GetField("outputReady", flags)!.SetValue(engine, true);
        Assert.True(engine.IsReady());
        return engine;
    }

    [Fact]
    public void Offline_render_is_silent_before_the_first_note_then_sounds_at_its_pitch_until_the_tail()
    {
        float[] samples = Render(On(0.25, 57), Off(0.75));

        Assert.Equal((int)(0.85 * Rate) * 2, samples.Length);
        Assert.All(samples.Take((int)(0.25 * Rate) * 2), s => Assert.Equal(0f, s));
        Assert.InRange(Hz(samples, 0.3, 0.7), 430, 450);
        Assert.All(samples.Skip((int)(0.8 * Rate) * 2), s => Assert.Equal(0f, s));
    }

    static float Peak(float[] stereo, int channel, double from, double to) =>
        Enumerable.Range((int)(from * Rate), (int)((to - from) * Rate)).Max(i => Math.Abs(stereo[i * 2 + channel]));

    // The note editor's export: the score it compiles from the tracks (Clock2), each event as
    // BuildRenderPlan hands it to the engine.
    [Fact]
    public void The_note_editors_score_sounds_each_track_at_its_volume_and_pan_and_each_note_ends()
    {
        AppDocument document = SaveDataCodec.Create();
        document.Steps[0] = new LayoutSettings3 { Columns = 0, Rows = 0, Margin = 15, Caption = "o4 a4" };
        document.Steps.Add(new LayoutSettings3 { Columns = 0, Rows = 127, Margin = 5, Caption = "r4 o4 a4" });
        float[] samples = Render(new Clock2().GetState(document).Views.Select(marker => new AudioEngine.NoteEvent(
            marker.GetTime(), marker.Source == MidiMessageKind.NoteOn, marker.GetData(), marker.GetProgram(), marker.GetNote(), marker.GetVelocity(),
            marker.GetChannel(), marker.GetController(), marker.GetDuration(), marker.GetTrackIndex() ?? -1, marker.Source == MidiMessageKind.ControlChange, marker.GetTag())).ToArray());

        // The first track alone, hard left, for its quarter note (0.5 s at 120); then the second, a third as loud, hard right.
        Assert.InRange(Peak(samples, 0, 0.1, 0.45), 0.1f, 1f);
        Assert.Equal(0f, Peak(samples, 1, 0.1, 0.45));
        Assert.Equal(0f, Peak(samples, 0, 0.6, 0.95));
        Assert.InRange(Peak(samples, 0, 0.1, 0.45) / Peak(samples, 1, 0.6, 0.95), 2.9f, 3.1f);
        Assert.Equal(0f, Peak(samples, 1, 1.05, 1.1));
    }

    [Fact]
    public void A_retrigger_changes_the_pitch_of_the_sounding_voice()
    {
        float[] samples = Render(On(0, 57), new AudioEngine.NoteEvent(0.5, false, 1, 0, 69, 127, 15, 64, retrigger: true), Off(0.7));

        Assert.InRange(Hz(samples, 0.1, 0.45), 430, 450);
        Assert.InRange(Hz(samples, 0.55, 0.65), 860, 900);
    }

    [Fact]
    public void Samples_that_cover_the_same_key_take_turns()
    {
        float[] samples = Render(Bank("two.zip", 440, 880), On(0, 57), Off(0.3), On(0.4, 57), Off(0.7));

        Assert.InRange(Hz(samples, 0.05, 0.25), 430, 450);
        Assert.InRange(Hz(samples, 0.45, 0.65), 860, 900);
    }

    [Fact]
    public void A_cancelled_render_gives_no_samples()
    {
        Assert.False(new AudioEngine().RenderSong(bank, [On(0, 57)], Rate, 1, null!, new CancellationToken(true), out float[] samples));
        Assert.Empty(samples);
    }

    [Fact]
    public void Without_an_output_device_loading_rolls_back()
    {
        var engine = new AudioEngine();

        Assert.False(engine.TryLoadSong(bank));
        Assert.False(engine.IsReady());
        Assert.True(engine.IsStalled());
        Assert.False(engine.TryEnsurePlaying());
    }

    [Fact]
    public void Past_256_voices_the_oldest_is_released_and_a_sounding_key_takes_no_second_voice()
    {
        AudioEngine engine = Live(out _);
        for (int key = 0; key < 256; key++)
            engine.StartNote(key, 0, 57, 127, 15, 64, null, 1, 1, false, 0, null, 1, 0, 0, double.NaN);
        engine.StartNote(1, 0, 57, 127, 15, 64, null, 1, 1, false, 0, null, 1, 0, 0, double.NaN);
        Assert.Equal(256, engine.GetActiveVoiceCount());

        engine.StartNote(256, 0, 57, 127, 15, 64, null, 1, 1, false, 0, null, 1, 0, 0, double.NaN);
        Assert.Equal(256, engine.GetActiveVoiceCount());
        engine.ReleaseVoices(0, 0);
        Assert.Equal(256, engine.GetActiveVoiceCount());
        engine.ReleaseVoices(1, 0);
        Assert.Equal(255, engine.GetActiveVoiceCount());

        // A key list held by another thread's note start is passed over, not waited on: two
        // threads at the limit would otherwise each wait for the other's list.
        engine.StartNote(257, 0, 57, 127, 15, 64, null, 1, 1, false, 0, null, 1, 0, 0, double.NaN);
        var voices = (System.Collections.IDictionary)typeof(AudioEngine).GetField("voices", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(engine)!;
        lock (voices[2]!)
            Assert.True(Task.Run(() => engine.StartNote(258, 0, 57, 127, 15, 64, null, 1, 1, false, 0, null, 1, 0, 0, double.NaN)).Wait(2000));
        Assert.Equal(256, engine.GetActiveVoiceCount());
    }

    [Fact]
    public void PlayFile_plays_a_sample_at_its_own_pitch_and_reloads_it_when_it_changes()
    {
        AudioEngine engine = Live(out MixingSampleProvider mixer);
        string path = Path.Combine(dir, "click.wav");
        float[] Play(int key, double hz, double seconds)
        {
            using (var writer = new WaveFileWriter(path, WaveFormat.CreateIeeeFloatWaveFormat(Rate, 1)))
                writer.WriteSamples(Sine(hz, seconds), 0, (int)(Rate * seconds));
            Assert.True(engine.PlayFile(key, path, 1, false, 0));
            float[] buffer = new float[Rate / 5];
            mixer.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        Assert.InRange(Hz(Play(1, 440, 0.2), 0, 0.08), 430, 450);
        Assert.InRange(Hz(Play(2, 880, 0.3), 0, 0.08), 860, 900);
    }

    [Fact]
    public void Time_and_pitch_helpers()
    {
        Assert.Equal(0.5, AudioEngine.TicksToSeconds(960, 120, 0), 9);
        Assert.Equal(1.16, AudioEngine.BeatsToSeconds(2, 120, 160), 9);
        Assert.Equal(0.16, AudioEngine.TicksToSeconds(960, 0, 160), 9);
        Assert.Equal(2.0, new AudioEngine().GetSecondsForTicks(1920, 60), 9);
        Assert.Equal(2f, AudioEngine.GetPitchRatio(72, 60), 4);
        Assert.Single(Live(out _).ListPresets());

        IReadOnlyList<int[]> orders = AudioEngine.GenerateShuffledOrders(2, 20, 7);
        for (int i = 0; i < orders.Count; i++)
        {
            Assert.Equal([0, 1], orders[i].Order());
            if (i > 0) Assert.NotEqual(orders[i - 1][1], orders[i][0]);
        }
    }
}

// SceneRenderer needs a Direct3D device, which Linux lacks; its geometry builders need none, so
// one frame's dynamic layer (bands and playhead) is built through them directly.
public sealed class SceneRendererTests
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    static FrameState Roll(float playheadX, params TintedRect[] bands) => new(
        new Vortice.Mathematics.Color4(0, 0, 0, 1), 20, 20, 0, 100, 80, 0, 0, playheadX, 24, 96, 10,
        [], 0, [], 0, [], 0, [], 0, [], 0, false, "", "", PanelKind.Roll, 0, 127, 0, 127, -1, 0, 0, bands, bands.Length, 1, 1, 1);

    static int DynamicVertices(FrameState state)
    {
        var renderer = new SceneRenderer();
        typeof(SceneRenderer).GetField("_viewportWidth", Private)!.SetValue(renderer, 200);
        typeof(SceneRenderer).GetField("_viewportHeight", Private)!.SetValue(renderer, 100);
        typeof(SceneRenderer).GetMethod("BuildDynamicLayer", Private)!.Invoke(renderer, [state]);
        return (int)typeof(SceneRenderer).GetField("_vertexCount", Private)!.GetValue(renderer)!;
    }

    [Fact]
    public void A_band_is_a_rounded_shape_clipped_to_the_content_and_the_playhead_a_bar_or_an_arrow()
    {
        var color = new Vortice.Mathematics.Color4(1, 1, 1, 1);
        // Two bars and five slice pairs of six vertices, then six for the playhead.
        Assert.Equal(78, DynamicVertices(Roll(50, new TintedRect(10, 30, 40, 10, color))));
        // Off to the right the playhead is a three-vertex arrow; a band above the content is clipped away.
        Assert.Equal(3, DynamicVertices(Roll(500, new TintedRect(10, 0, 40, 10, color))));
    }

    [Fact]
    public void Without_a_device_the_renderer_does_not_start_and_draws_nothing()
    {
        var renderer = new SceneRenderer();
        Assert.False(renderer.Initialize(IntPtr.Zero, 200, 100));
        Assert.False(renderer.IsReady());
        renderer.Clear(new Vortice.Mathematics.Color4(0, 0, 0, 1));
        Assert.Equal(0, renderer.GetTextDrawCount());
    }
}
