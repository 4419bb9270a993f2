using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using App;

/// <summary>
/// Reads a track's caption: the note text of the editor, a music macro language. Notes are
/// c d e f g a b with an optional accidental (+ or # raise, - lowers), a length (1, 2, 4, 8, 16,
/// 32 or 64) and dots; r is a rest, n60 a MIDI note number; o sets the octave (o5 c is note 60),
/// &lt; and &gt; step it, l sets the default length, v the velocity (0-127) and t the tempo in
/// beats a minute. Whitespace and | bar lines are ignored.
/// </summary>
internal static class Projections
{
    /// <summary>
    /// Parses a caption from startTick on. trackIndex is stored on the notes, offset (ticks) is
    /// added to every start, defaultOctave is the octave before any o command, strict rejects
    /// notes outside minNote..maxNote (otherwise they are clamped). On failure errorIndex is the
    /// character where parsing stopped and error says why.
    /// </summary>
    public static bool TryParse(string caption, long startTick, int trackIndex, double offset, int defaultOctave, bool strict, int minNote, int maxNote, out Batch batch, out int errorIndex, out string error)
    {
        batch = new Batch(trackIndex);
        errorIndex = -1;
        error = string.Empty;
        string text = caption ?? string.Empty;
        long tick = startTick;
        int octave = defaultOctave;
        int defaultLength = 4;
        int defaultDots = 0;
        int velocity = 100;
        int i = 0;
        while (i < text.Length)
        {
            char c = char.ToLowerInvariant(text[i]);
            int at = i;
            if (char.IsWhiteSpace(c) || c == '|')
            {
                i++;
                continue;
            }

            if (c is >= 'a' and <= 'g' || c == 'r' || c == 'n')
            {
                int pitch = -1;
                i++;
                if (c == 'n')
                {
                    if (!ReadNumber(text, ref i, out pitch))
                    {
                        return Fail(at, "note number expected", out errorIndex, out error);
                    }
                }
                else if (c != 'r')
                {
                    pitch = 12 * octave + PitchClass(c);
                    if (i < text.Length && (text[i] == '+' || text[i] == '#'))
                    {
                        pitch++;
                        i++;
                    }
                    else if (i < text.Length && text[i] == '-')
                    {
                        pitch--;
                        i++;
                    }
                }

                int length = defaultLength;
                int dots = defaultDots;
                if (c != 'n' && ReadNumber(text, ref i, out int value))
                {
                    if (!IsNoteValue(value))
                    {
                        return Fail(at, "invalid length", out errorIndex, out error);
                    }

                    length = value;
                    dots = 0;
                }

                while (i < text.Length && text[i] == '.')
                {
                    dots++;
                    i++;
                }

                long duration = Numbers.Get(length, dots);
                if (pitch >= 0)
                {
                    if (pitch < minNote || pitch > maxNote)
                    {
                        if (strict)
                        {
                            return Fail(at, "note out of range", out errorIndex, out error);
                        }

                        pitch = Math.Clamp(pitch, minNote, maxNote);
                    }

                    batch.Notes.Add(new Batch.Note((long)Math.Round(tick + offset), duration, pitch, velocity, trackIndex, at));
                }

                batch.Tokens.Add(text.Substring(at, i - at).ToLowerInvariant());
                tick += duration;
                continue;
            }

            if (c == '<' || c == '>')
            {
                octave += c == '>' ? 1 : -1;
                batch.Tokens.Add(c.ToString());
                i++;
                continue;
            }

            if (c is 'o' or 'l' or 'v' or 't')
            {
                i++;
                if (!ReadNumber(text, ref i, out int value))
                {
                    return Fail(at, "number expected", out errorIndex, out error);
                }

                switch (c)
                {
                    case 'o':
                        octave = value;
                        break;
                    case 'l':
                        if (!IsNoteValue(value))
                        {
                            return Fail(at, "invalid length", out errorIndex, out error);
                        }

                        defaultLength = value;
                        defaultDots = 0;
                        while (i < text.Length && text[i] == '.')
                        {
                            defaultDots++;
                            i++;
                        }

                        break;
                    case 'v':
                        velocity = Math.Clamp(value, 0, 127);
                        break;
                    default:
                        if (value < 1 || value > 999)
                        {
                            return Fail(at, "invalid tempo", out errorIndex, out error);
                        }

                        batch.Tempos.Add(new TimeoutOptions { LifetimeTicks = (long)Math.Round(tick + offset), IdleSeconds = value });
                        break;
                }

                batch.Tokens.Add(text.Substring(at, i - at).ToLowerInvariant());
                continue;
            }

            return Fail(at, "unexpected character", out errorIndex, out error);
        }

        batch.EndTick = (long)Math.Round(tick + offset);
        return true;
    }

    /// <summary>
    /// The tempo markers set by the captions' t commands, sorted, at the fixed-rate ticks of their
    /// times; where two captions set a tempo on the same tick the later caption wins. Captions
    /// that do not parse add nothing.
    /// </summary>
    public static List<TimeoutOptions> BuildSegments(List<string> captions)
    {
        var byTick = new SortedDictionary<long, int>();
        for (int i = 0; i < (captions?.Count ?? 0); i++)
        {
            if (string.IsNullOrWhiteSpace(captions[i]) || !TryParse(captions[i], 0, i, 0d, 5, false, 0, 127, out Batch batch, out _, out _))
            {
                continue;
            }

            foreach (TimeoutOptions tempo in batch.Tempos)
            {
                byTick[tempo.LifetimeTicks] = tempo.IdleSeconds;
            }
        }

        var result = new List<TimeoutOptions>(byTick.Count);
        foreach (KeyValuePair<long, int> pair in byTick)
        {
            result.Add(new TimeoutOptions { LifetimeTicks = pair.Key, IdleSeconds = pair.Value });
        }

        return TimeScale.AtTimes(result);
    }

    /// <summary>The lowest and highest note of a caption, and its length in ticks.</summary>
    public static bool TryGetBounds(string caption, long startTick, int trackIndex, double offset, out int lowest, out int highest, out long endTick)
    {
        lowest = 0;
        highest = 0;
        endTick = 0;
        if (!TryParse(caption, startTick, trackIndex, offset, 5, false, 0, 127, out Batch batch, out _, out _) || batch.Notes.Count == 0)
        {
            return false;
        }

        lowest = int.MaxValue;
        highest = int.MinValue;
        foreach (Batch.Note note in batch.Notes)
        {
            lowest = Math.Min(lowest, note.Pitch);
            highest = Math.Max(highest, note.Pitch);
        }

        endTick = batch.EndTick;
        return true;
    }

    /// <summary>
    /// Writes notes back as caption text that reads back as they are: each tempo (beat ticks) at
    /// its tick, velocity and octave changes, each note with its length and the rests between.
    /// A caption is one line: a note that overlaps the next is cut where the next starts, and of
    /// notes starting together only the first is kept. There are no ties: a length that no note
    /// value spells is written as the longest that fits (a 64th at least), and the rests after it
    /// still reach the next note's tick wherever rests can spell the gap.
    /// </summary>
    public static string Write(IReadOnlyList<Batch.Note> notes, IReadOnlyList<TimeoutOptions> tempos)
    {
        var builder = new StringBuilder();
        var sorted = notes.OrderBy(note => note.Start).ToList();
        var changes = tempos.OrderBy(tempo => tempo.LifetimeTicks).ToList();
        int octave = -1;
        int velocity = 100;
        int next = 0;
        long tick = 0;
        for (int i = 0; i <= sorted.Count; i++)
        {
            long start = i < sorted.Count ? sorted[i].Start : long.MaxValue;
            for (; next < changes.Count && changes[next].LifetimeTicks <= start; next++)
            {
                tick = AppendRests(builder, tick, changes[next].LifetimeTicks);
                builder.Append(" t").Append(changes[next].IdleSeconds.ToString(CultureInfo.InvariantCulture));
            }

            if (i == sorted.Count || (i > 0 && sorted[i - 1].Start == start))
            {
                continue;
            }

            Batch.Note note = sorted[i];
            tick = AppendRests(builder, tick, start);
            if (note.Velocity != velocity)
            {
                velocity = note.Velocity;
                builder.Append(" v").Append(velocity.ToString(CultureInfo.InvariantCulture));
            }

            int noteOctave = note.Pitch / 12;
            if (noteOctave != octave)
            {
                octave = noteOctave;
                builder.Append(" o").Append(octave.ToString(CultureInfo.InvariantCulture));
            }

            long end = note.Start + note.Length;
            int following = sorted.FindIndex(i, later => later.Start > start);
            if (following >= 0)
            {
                end = Math.Min(end, sorted[following].Start);
            }

            KeyValuePair<long, string> length = Fit(end - tick);
            builder.Append(' ').Append(NoteNames[note.Pitch % 12]).Append(length.Value);
            tick += length.Key;
        }

        return builder.ToString().TrimStart();
    }

    private static readonly string[] NoteNames = { "c", "c+", "d", "d+", "e", "f", "f+", "g", "g+", "a", "a+", "b" };

    /// <summary>Each length one note value with its dots reads as, with its spelling (fewer dots first).</summary>
    private static readonly SortedDictionary<long, string> Lengths = BuildLengths();

    /// <summary>For each span up to two whole notes, the longest of the fewest rests that spell it exactly (0 where none do).</summary>
    private static readonly long[] Rests = BuildRests(2 * Numbers.Get(1, 0));

    private static SortedDictionary<long, string> BuildLengths()
    {
        var lengths = new SortedDictionary<long, string>();
        foreach (int value in new[] { 1, 2, 4, 8, 16, 32, 64 })
        {
            for (int dots = 0; dots == 0 || Numbers.Get(value, dots) > Numbers.Get(value, dots - 1); dots++)
            {
                lengths.TryAdd(Numbers.Get(value, dots), value.ToString(CultureInfo.InvariantCulture) + new string('.', dots));
            }
        }

        return lengths;
    }

    private static long[] BuildRests(long longest)
    {
        var count = new int[longest + 1];
        var rests = new long[longest + 1];
        for (long span = 1; span <= longest; span++)
        {
            foreach (long length in Lengths.Keys.Where(length => length == span || (length < span && rests[span - length] > 0)))
            {
                if (rests[span] == 0 || count[span - length] + 1 <= count[span])
                {
                    count[span] = count[span - length] + 1;
                    rests[span] = length;
                }
            }
        }

        return rests;
    }

    /// <summary>The longest length one value spells that fits in ticks (a 64th where none does).</summary>
    private static KeyValuePair<long, string> Fit(long ticks) => Lengths.LastOrDefault(pair => pair.Key <= ticks, Lengths.First());

    /// <summary>
    /// Rests from tick to target: whole rests down to two whole notes, then the fewest that spell
    /// the rest exactly, or else the longest span short of it that rests spell; returns where they end.
    /// </summary>
    private static long AppendRests(StringBuilder builder, long tick, long target)
    {
        for (; target - tick >= Rests.Length; tick += Numbers.Get(1, 0))
        {
            builder.Append(" r1");
        }

        long span = target - tick;
        while (span > 0 && Rests[span] == 0)
        {
            span--;
        }

        for (; span > 0; span -= Rests[span])
        {
            builder.Append(" r").Append(Lengths[Rests[span]]);
            tick += Rests[span];
        }

        return tick;
    }

    private static int PitchClass(char letter) => letter switch
    {
        'c' => 0,
        'd' => 2,
        'e' => 4,
        'f' => 5,
        'g' => 7,
        'a' => 9,
        _ => 11,
    };

    private static bool IsNoteValue(int value) => value is 1 or 2 or 4 or 8 or 16 or 32 or 64;

    private static bool ReadNumber(string text, ref int index, out int value)
    {
        value = 0;
        int start = index;
        while (index < text.Length && char.IsAsciiDigit(text[index]) && index - start < 6)
        {
            value = value * 10 + (text[index] - '0');
            index++;
        }

        return index > start;
    }

    private static bool Fail(int index, string reason, out int errorIndex, out string error)
    {
        errorIndex = index;
        error = reason;
        return false;
    }
}

/// <summary>A parsed caption: its notes, tempo changes, end tick and tokens.</summary>
internal sealed class Batch
{
    public Batch(int trackIndex)
    {
        TrackIndex = trackIndex;
    }

    public int TrackIndex { get; }

    public List<Note> Notes { get; } = new();

    public List<TimeoutOptions> Tempos { get; } = new();

    public List<string> Tokens { get; } = new();

    public long EndTick { get; set; }

    /// <summary>The caption in its tidy form: lower case, one space between commands.</summary>
    public string Format() => string.Join(" ", Tokens);

    /// <summary>One note: start and length in ticks, MIDI pitch and velocity, its track and where it starts in the caption.</summary>
    public readonly record struct Note(long Start, long Length, int Pitch, int Velocity, int Track, int Caret);
}
