using App;
using Xunit;

namespace Tests;

public class NoteEditorTests
{
    [Fact]
    public void CaptionParsesNotesLengthsOctavesAndTempo()
    {
        Assert.True(Projections.TryParse("t90 o4 l8 c d+ e-4. r n60 > c", 0, 2, 0d, 5, false, 0, 127, out Batch batch, out _, out _));

        Assert.Equal(new[] { 48, 51, 51, 60, 60 }, batch.Notes.Select(n => n.Pitch));
        Assert.Equal(new long[] { 0, 480, 960, 2880, 3360 }, batch.Notes.Select(n => n.Start));
        Assert.Equal(1440, batch.Notes[2].Length);
        Assert.All(batch.Notes, n => Assert.Equal(2, n.Track));
        Assert.Equal(90, Assert.Single(batch.Tempos).IdleSeconds);
        Assert.Equal("t90 o4 l8 c d+ e-4. r n60 > c", batch.Format());
    }

    [Fact]
    public void CaptionErrorsStopAtTheBadCharacter()
    {
        Assert.False(Projections.TryParse("c d x", 0, 0, 0d, 5, false, 0, 127, out _, out int at, out string error));
        Assert.Equal(4, at);
        Assert.NotEmpty(error);
        Assert.False(Projections.TryParse("c3", 0, 0, 0d, 5, false, 0, 127, out _, out _, out _));
        // Out of range notes are clamped unless strict.
        Assert.True(Projections.TryParse("o11 c", 0, 0, 0d, 5, false, 0, 127, out Batch clamped, out _, out _));
        Assert.Equal(127, clamped.Notes[0].Pitch);
        Assert.False(Projections.TryParse("o11 c", 0, 0, 0d, 5, true, 0, 127, out _, out _, out _));
    }

    [Fact]
    public void TempoMarkersComeFromTheCaptionsLaterCaptionWinning()
    {
        var markers = Projections.BuildSegments(new List<string> { "t100 c1 t140 c", "bad x", "t90" });

        // The whole note at 90 a minute lasts 8/3 s: the second marker stands at 5120 fixed-rate ticks.
        Assert.Equal(new long[] { 0, 5120 }, markers.Select(m => m.LifetimeTicks));
        Assert.Equal(new[] { 90, 140 }, markers.Select(m => m.IdleSeconds));
    }

    [Fact]
    public void TempoMapConvertsBothWaysAcrossATempoChange()
    {
        var scale = new TimeScale(new[] { new TimeoutOptions { LifetimeTicks = 1920, IdleSeconds = 60 } });

        // 120 BPM until tick 1920 (1 s), then 60 BPM: 960 ticks a second.
        Assert.Equal(1920d, scale.qjn(1d), 6);
        Assert.Equal(2880d, scale.qjn(2d), 6);
        Assert.Equal(2d, scale.qjo(2880d), 6);
        Assert.Equal(0.5d, scale.qjo(960d), 6);
        Assert.Equal(960d, scale.qjo(1d, 1d), 6);
        // The roll's snap: 1.3 s is tick 2208, nearest to 2400 on a 480-tick grid, which is 1.5 s.
        Assert.Equal(1.5d, scale.qjn(1.3d, 480d, 0d), 6);
    }

    [Fact]
    public void NativeProjectRoundTrips()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mie");
        try
        {
            AppDocument document = SaveDataCodec.Create();
            document.Owner = "song";
            document.Steps[0].Caption = "o4 c d e";
            document.Links.Add(new ItemRecord { Id = 960, Text = "verse" });
            document.Options.Title = "style";
            SaveDataCodec.Save(path, document);

            AppDocument loaded = SaveDataCodec.Load(path);
            Assert.Equal("song", loaded.Owner);
            Assert.Equal("o4 c d e", Assert.Single(loaded.Steps).Caption);
            Assert.Equal("verse", Assert.Single(loaded.Links).Text);
            Assert.Equal("style", loaded.Options.Title);
            Assert.Equal(120, Assert.Single(loaded.Items).IdleSeconds);
        }
        finally
        {
            File.Delete(path);
        }
    }

    static IEnumerable<(long, long, int, int)> Notes(string caption)
    {
        Assert.True(Projections.TryParse(caption, 0, 0, 0d, 5, false, 0, 127, out Batch batch, out _, out _));
        return batch.Notes.Select(n => (n.Start, n.Length, n.Pitch, n.Velocity)).ToList();
    }

    // Two tempo changes, a rest longer than a dotted whole and a double-dotted length.
    const string Song = "t150 o4 l8 c e g4 r1 r1 r4 t60 v90 b-4.. > c2";

    [Fact]
    public void AnEditsRewriteReadsBackAsTheCaptionSaid()
    {
        Assert.True(Projections.TryParse(Song, 0, 0, 0d, 5, false, 0, 127, out Batch batch, out _, out _));
        string rewritten = Projections.Write(batch.Notes, batch.Tempos);

        Assert.Equal(Notes(Song), Notes(rewritten));
        Assert.Equal(Projections.BuildSegments(new List<string> { Song }).Select(m => (m.LifetimeTicks, m.IdleSeconds)),
            Projections.BuildSegments(new List<string> { rewritten }).Select(m => (m.LifetimeTicks, m.IdleSeconds)));
        // No tempo where the caption had none; an overlapped note ends where the next starts; a
        // length no value spells (100) is cut to one that does, and rests still reach the next note.
        Assert.Equal("o4 c4 d64. r8.... r8... e4", Projections.Write(new Batch.Note[] { new(0, 1920, 48, 100, 0, 0), new(960, 100, 50, 100, 0, 0), new(2880, 960, 52, 100, 0, 0) }, []));
    }

    [Fact]
    public void MidiExportReadsBackNotesTempoAndTimeSignature()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".mid");
        try
        {
            AppDocument document = SaveDataCodec.Create();
            document.Entries[0].MaxRetries = 3;
            // Markers stand at the fixed-rate ticks of their times; the file counts beats.
            document.Entries.Add(new RetryOptions { Timestamp = 3840, MaxRetries = 2 });
            document.Steps[0].Title = "lead";
            document.Steps[0].Columns = 24;
            document.Steps[0].Caption = Song;
            document.Steps.Add(new LayoutSettings3 { Caption = "o3 c1" });
            // The editor's tempo markers come from the captions (SyncTempoMarkers).
            document.Items = Projections.BuildSegments(document.Steps.Select(step => step.Caption).ToList());
            LineSplitter.Save(path, document);

            AppDocument loaded = LineSplitter.Load(path);
            var tempos = document.Items.Select(m => (m.LifetimeTicks, m.IdleSeconds)).ToList();
            Assert.Equal(2, tempos.Count);
            Assert.Equal(tempos, loaded.Items.Select(m => (m.LifetimeTicks, m.IdleSeconds)));
            Assert.Equal(tempos, Projections.BuildSegments(loaded.Steps.Select(step => step.Caption).ToList()).Select(m => (m.LifetimeTicks, m.IdleSeconds)));
            Assert.Equal(new[] { (0L, 3), (3840L, 2) }, loaded.Entries.Select(m => (m.Timestamp, m.MaxRetries)));
            Assert.Equal(("lead", 24), (loaded.Steps[0].Title, loaded.Steps[0].Columns));
            Assert.Equal(Notes(Song), Notes(loaded.Steps[0].Caption));
            Assert.Equal("o3 c1", loaded.Steps[1].Caption);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void ChordsCombineIntoCaptionsByStyle()
    {
        Assert.True(InputParser.TryReadChord("F#m7/A", out int[] notes));
        Assert.Equal(new[] { 57, 66, 69, 73, 76 }, notes);

        Assert.True(InputParser.TryCombine(new List<string> { "C", "G" }, 1920, ChordPlayStyle.ArpeggioUp, out InputParser.Combined arpeggio, out _));
        Assert.True(Projections.TryParse(arpeggio.GetText(), 0, 0, 0d, 5, false, 0, 127, out Batch up, out _, out _));
        Assert.Equal(new[] { 60, 64, 67, 67, 71, 74 }, up.Notes.Select(n => n.Pitch));

        Assert.True(InputParser.TryCombine(new List<string> { "C", "Am" }, 1920, out InputParser.Candidates voices, out _));
        Assert.Equal(3, voices.GetItems().Count);
        Assert.True(Projections.TryParse(voices.GetItems()[1], 0, 0, 0d, 5, false, 0, 127, out Batch second, out _, out _));
        Assert.Equal(new[] { 64, 72 }, second.Notes.Select(n => n.Pitch));

        Assert.False(InputParser.TryCombine(new List<string> { "C", "Hx" }, 1920, ChordPlayStyle.Block, out _, out string error));
        Assert.Contains("Hx", error);
    }

    [Fact]
    public void ShorterCaptionSpellingPlaysTheSameNotes()
    {
        string original = "o5 l8 c8 d8 o5 e4 f8";
        string simplified = PairMatcher.Simplify(original);

        Assert.Equal("l8 c d e4 f", simplified);
        Assert.True(PairMatcher.PlaysSame(original, simplified));
        Assert.False(PairMatcher.PlaysSame(original, "l8 c d e f"));
        Assert.Equal(new[] { "c4", " ", "d", "<", "e8." }, PairMatcher.StringSplitter.qzm("c4 d<e8.").ToArray());
    }

    [Fact]
    public void LegacyProjectLoadsWithImportOptionsAndFillsGaps()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
        try
        {
            File.WriteAllText(path, "{\"owner\":\"old\",\"steps\":[{\"title\":\"a\",\"enabled\":true,\"caption\":\"c d\"},{\"title\":\"b\",\"enabled\":false}],\"items\":[{\"lifetimeTicks\":0,\"idleSeconds\":90}]}");

            AppDocument all = LookupCache.Load(path, new ScanState(), null);
            Assert.Equal("old", all.Owner);
            Assert.Equal(2, all.Steps.Count);
            Assert.NotNull(all.Links);
            Assert.Equal(90, Assert.Single(all.Items).IdleSeconds);

            Assert.True(LookupCache.TryLoad(path, new ScanState { KeepMuted = false, KeepTempo = false }, out AppDocument cached));
            Assert.Equal("a", Assert.Single(cached.Steps).Title);
            Assert.Empty(cached.Items);
            // The cache hands out copies: the first load is untouched.
            Assert.Equal(2, all.Steps.Count);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void SavedStateOpensThroughTheOlderProjectReader()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
        try
        {
            AppDocument document = SaveDataCodec.Create();
            document.Steps[0].Caption = Song;
            document.Steps[0].Margin = 9;
            LookupCache.Write(path, new Clock2().GetState(document));

            AppDocument loaded = LookupCache.Load(path, null, null);
            Assert.Equal((Song, 9), (Assert.Single(loaded.Steps).Caption, loaded.Steps[0].Margin));
            Assert.Equal(120, Assert.Single(loaded.Items).IdleSeconds);
        }
        finally
        {
            File.Delete(path);
        }
    }
}
