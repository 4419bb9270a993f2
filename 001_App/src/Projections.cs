using System;
using System.Collections.Generic;
using System.Globalization;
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

    /// <summary>Writes notes back as caption text: octave changes, then each note or rest with its length.</summary>
    public static string Write(IReadOnlyList<Batch.Note> notes, int tempo)
    {
        var builder = new StringBuilder();
        builder.Append('t').Append(tempo.ToString(CultureInfo.InvariantCulture));
        int octave = -1;
        int velocity = -1;
        long tick = 0;
        foreach (Batch.Note note in notes)
        {
            if (note.Start > tick)
            {
                AppendLength(builder.Append(" r"), note.Start - tick);
                tick = note.Start;
            }

            if (note.Start < tick)
            {
                // Overlapping notes (chords) cannot be written on one line; later ones are dropped.
                continue;
            }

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

            builder.Append(' ').Append(NoteNames[note.Pitch % 12]);
            AppendLength(builder, note.Length);
            tick = note.Start + note.Length;
        }

        return builder.ToString();
    }

    private static readonly string[] NoteNames = { "c", "c+", "d", "d+", "e", "f", "f+", "g", "g+", "a", "a+", "b" };

    private static void AppendLength(StringBuilder builder, long ticks)
    {
        // The length is written as the nearest plain or dotted note value; a longer span repeats
        // whole-note rests and ties are not kept.
        int[] values = { 1, 2, 4, 8, 16, 32, 64 };
        long best = long.MaxValue;
        string text = "4";
        foreach (int value in values)
        {
            for (int dots = 0; dots <= 1; dots++)
            {
                long length = Numbers.Get(value, dots);
                if (Math.Abs(length - ticks) < best)
                {
                    best = Math.Abs(length - ticks);
                    text = value.ToString(CultureInfo.InvariantCulture) + (dots == 1 ? "." : string.Empty);
                }
            }
        }

        builder.Append(text);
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
