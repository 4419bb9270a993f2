using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Tidies captions (see Projections for their language): a shorter spelling that plays the same
/// notes, a check that two captions play the same notes, and a rewrite from parsed notes.
/// </summary>
internal static class PairMatcher
{
    private static int mode;

    /// <summary>The default octave, less 3, that Parse reads captions with (2 is octave 5, where o5 c is note 60).</summary>
    public static int GetMode() => mode;

    public static void SetMode(int value) => mode = value;

    public static Batch? Parse(string caption)
    {
        return Projections.TryParse(caption, 0, 0, 0d, mode + 3, false, 0, 127, out Batch batch, out _, out _) ? batch : null;
    }

    /// <summary>The caption written from parsed notes; empty when the caption did not parse.</summary>
    public static string Convert(Batch? batch, bool keepRests, bool keepVelocity, bool withTempo)
    {
        if (batch == null)
        {
            return string.Empty;
        }

        return Projections.Write(batch.Notes, withTempo ? batch.Tempos : []);
    }

    /// <summary>
    /// A shorter spelling: octave commands that repeat the current octave go, and note lengths
    /// equal to the default length are dropped. The caption is returned unchanged if it does not
    /// parse.
    /// </summary>
    public static string Simplify(string caption)
    {
        if (!Projections.TryParse(caption, 0, 0, 0d, 5, false, 0, 127, out Batch batch, out _, out _))
        {
            return caption;
        }

        var kept = new List<string>();
        int octave = 5;
        string length = "4";
        foreach (string token in batch.Tokens)
        {
            char head = token[0];
            if (head == 'o' && int.TryParse(token[1..], out int value))
            {
                if (value == octave)
                {
                    continue;
                }

                octave = value;
            }
            else if (head == '<' || head == '>')
            {
                octave += head == '>' ? 1 : -1;
            }
            else if (head == 'l')
            {
                length = token[1..];
            }
            else if (head is >= 'a' and <= 'g' or 'r')
            {
                int body = head == 'r' ? 1 : token.Length > 1 && (token[1] == '+' || token[1] == '#' || token[1] == '-') ? 2 : 1;
                if (token[body..] == length)
                {
                    kept.Add(token[..body]);
                    continue;
                }
            }

            kept.Add(token);
        }

        return string.Join(" ", kept);
    }

    /// <summary>Whether two captions play the same notes at the same ticks with the same tempos.</summary>
    public static bool PlaysSame(string original, string candidate)
    {
        if (!Projections.TryParse(original, 0, 0, 0d, 5, false, 0, 127, out Batch left, out _, out _)
            || !Projections.TryParse(candidate, 0, 0, 0d, 5, false, 0, 127, out Batch right, out _, out _))
        {
            return false;
        }

        return left.Notes.SequenceEqual(right.Notes, NoteComparer.Instance)
            && left.EndTick == right.EndTick
            && left.Tempos.Select(t => (t.LifetimeTicks, t.IdleSeconds)).SequenceEqual(right.Tempos.Select(t => (t.LifetimeTicks, t.IdleSeconds)));
    }

    private sealed class NoteComparer : IEqualityComparer<Batch.Note>
    {
        public static readonly NoteComparer Instance = new();

        // The caret differs between spellings, so it is left out.
        public bool Equals(Batch.Note x, Batch.Note y) => x.Start == y.Start && x.Length == y.Length && x.Pitch == y.Pitch && x.Velocity == y.Velocity;

        public int GetHashCode(Batch.Note obj) => HashCode.Combine(obj.Start, obj.Length, obj.Pitch, obj.Velocity);
    }

    /// <summary>Splits caption text into tokens, keeping each run of whitespace as a token of its own.</summary>
    internal static class StringSplitter
    {
        public static IEnumerable<string> qzm(string text)
        {
            var token = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                bool startsToken = char.IsWhiteSpace(c) ? token.Length > 0 && !char.IsWhiteSpace(token[0])
                    : token.Length > 0 && (char.IsWhiteSpace(token[0]) || (char.IsLetter(c) && c != '-') || c is '<' or '>' or '|');
                if (startsToken)
                {
                    yield return token.ToString();
                    token.Clear();
                }

                token.Append(c);
            }

            if (token.Length > 0)
            {
                yield return token.ToString();
            }
        }
    }
}
