using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Turns a list of chord names (C, F#m, Bb7, Dsus4/A ...) into caption text, each chord lasting
/// the given number of ticks, played in one of the chord styles.
/// </summary>
internal static class InputParser
{
    /// <summary>One caption for every voice of the chords (the split-voices style): voice k plays each chord's k-th note.</summary>
    public static bool TryCombine(IReadOnlyList<string> chords, double ticksPerChord, out Candidates candidates, out string error)
    {
        candidates = new Candidates(new List<string>());
        if (!TryReadAll(chords, out List<int[]> voicings, out error))
        {
            return false;
        }

        long length = Math.Max(1L, (long)Math.Round(ticksPerChord));
        int voices = voicings.Max(chord => chord.Length);
        for (int voice = 0; voice < voices; voice++)
        {
            var notes = new List<Batch.Note>();
            for (int i = 0; i < voicings.Count; i++)
            {
                int[] chord = voicings[i];
                notes.Add(new Batch.Note(i * length, length, chord[Math.Min(voice, chord.Length - 1)], 100, voice, -1));
            }

            candidates.GetItems().Add(Projections.Write(notes, []));
        }

        return true;
    }

    /// <summary>One caption playing every chord in the given style.</summary>
    public static bool TryCombine(IReadOnlyList<string> chords, double ticksPerChord, ChordPlayStyle style, out Combined combined, out string error)
    {
        combined = new Combined(string.Empty);
        if (!TryReadAll(chords, out List<int[]> voicings, out error))
        {
            return false;
        }

        long length = Math.Max(1L, (long)Math.Round(ticksPerChord));
        var notes = new List<Batch.Note>();
        for (int i = 0; i < voicings.Count; i++)
        {
            long start = i * length;
            int[] chord = voicings[i];
            switch (style)
            {
                case ChordPlayStyle.ArpeggioUp:
                case ChordPlayStyle.ArpeggioDown:
                {
                    IEnumerable<int> order = style == ChordPlayStyle.ArpeggioUp ? chord : chord.Reverse();
                    long step = Math.Max(1L, length / chord.Length);
                    int k = 0;
                    foreach (int pitch in order)
                    {
                        notes.Add(new Batch.Note(start + k * step, k == chord.Length - 1 ? length - k * step : step, pitch, 100, 0, -1));
                        k++;
                    }

                    break;
                }
                case ChordPlayStyle.StrumDown:
                {
                    // A quick run from the top note down (a 64th each), the lowest note holding the rest.
                    long grace = Numbers.Get(64, 0);
                    int[] down = chord.Reverse().ToArray();
                    for (int k = 0; k < down.Length; k++)
                    {
                        bool last = k == down.Length - 1;
                        notes.Add(new Batch.Note(start + k * grace, last ? Math.Max(grace, length - k * grace) : grace, down[k], 100, 0, -1));
                    }

                    break;
                }
                default:
                    // Block and root-only: one line cannot hold a chord, so the root sounds for the whole chord.
                    notes.Add(new Batch.Note(start, length, chord[0], 100, 0, -1));
                    break;
            }
        }

        combined = new Combined(Projections.Write(notes, []));
        return true;
    }

    /// <summary>The MIDI notes of a chord name, root first, around middle C; false for a name it cannot read.</summary>
    public static bool TryReadChord(string name, out int[] notes)
    {
        notes = Array.Empty<int>();
        string text = (name ?? string.Empty).Trim();
        if (text.Length == 0 || "CDEFGAB".IndexOf(char.ToUpperInvariant(text[0])) < 0)
        {
            return false;
        }

        int root = PitchClass(char.ToUpperInvariant(text[0]));
        int i = 1;
        if (i < text.Length && (text[i] == '#' || text[i] == 'b'))
        {
            root += text[i] == '#' ? 1 : -1;
            i++;
        }

        int? bass = null;
        int slash = text.IndexOf('/', i);
        string quality = slash < 0 ? text[i..] : text[i..slash];
        if (slash >= 0)
        {
            if (!TryReadChord(text[(slash + 1)..], out int[] bassNotes))
            {
                return false;
            }

            bass = bassNotes[0];
        }

        int[]? intervals = quality switch
        {
            "" or "maj" => new[] { 0, 4, 7 },
            "m" or "min" => new[] { 0, 3, 7 },
            "7" => new[] { 0, 4, 7, 10 },
            "maj7" or "M7" => new[] { 0, 4, 7, 11 },
            "m7" or "min7" => new[] { 0, 3, 7, 10 },
            "dim" => new[] { 0, 3, 6 },
            "aug" or "+" => new[] { 0, 4, 8 },
            "sus2" => new[] { 0, 2, 7 },
            "sus4" or "sus" => new[] { 0, 5, 7 },
            "6" => new[] { 0, 4, 7, 9 },
            "m6" => new[] { 0, 3, 7, 9 },
            "9" => new[] { 0, 4, 7, 10, 14 },
            _ => null,
        };
        if (intervals == null)
        {
            return false;
        }

        int rootNote = 60 + ((root % 12) + 12) % 12;
        var result = intervals.Select(interval => rootNote + interval).ToList();
        if (bass.HasValue)
        {
            result.Insert(0, bass.Value - 12);
        }

        notes = result.ToArray();
        return true;
    }

    private static bool TryReadAll(IReadOnlyList<string> chords, out List<int[]> voicings, out string error)
    {
        voicings = new List<int[]>();
        error = string.Empty;
        if (chords == null || chords.Count == 0)
        {
            error = "No chords.";
            return false;
        }

        foreach (string chord in chords)
        {
            if (!TryReadChord(chord, out int[] notes))
            {
                error = "Unknown chord: " + chord;
                return false;
            }

            voicings.Add(notes);
        }

        return true;
    }

    private static int PitchClass(char letter) => letter switch
    {
        'C' => 0,
        'D' => 2,
        'E' => 4,
        'F' => 5,
        'G' => 7,
        'A' => 9,
        _ => 11,
    };

    /// <summary>The captions of the split-voices style.</summary>
    internal sealed class Candidates
    {
        private readonly List<string> items;

        public Candidates(List<string> items)
        {
            this.items = items;
        }

        public List<string> GetItems() => items;
    }

    /// <summary>The caption of a combined style.</summary>
    internal sealed class Combined
    {
        private readonly string text;

        public Combined(string text)
        {
            this.text = text;
        }

        public string GetText() => text;
    }
}
