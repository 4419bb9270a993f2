using System;
using System.Collections.Generic;
using System.Linq;

namespace App
{
    public sealed partial class MainWindow8
    {
        // Keyboard edits of the selected notes. A selected note is a CellKey (track, line, caret)
        // in watchedSymbols; the edit rewrites the track's caption from its notes.

        /// <summary>Parses a track's caption; false when it does not parse.</summary>
        private bool TryReadTrack(int track, out Batch batch)
        {
            batch = null!;
            return track >= 0 && track < helperFactory.Steps.Count
                && Projections.TryParse(helperFactory.Steps[track].Caption ?? string.Empty, 0, track, GetDefaultOffset(helperFactory.Steps[track]), 5, false, 0, 127, out batch, out _, out _);
        }

        private bool IsSelected(Batch.Note note) => watchedSymbols.Any(key => key.Track == note.Track && key.Caret == note.Caret);

        /// <summary>Applies a change to the selected notes of every track that has some, as one undo step.</summary>
        private bool EditSelectedNotes(Func<Batch.Note, Batch.Note?> change)
        {
            var tracks = watchedSymbols.Select(key => key.Track).Distinct().ToList();
            var rewritten = new Dictionary<int, string>();
            foreach (int track in tracks)
            {
                if (!TryReadTrack(track, out Batch batch))
                {
                    continue;
                }
                var notes = new List<Batch.Note>();
                bool changed = false;
                foreach (Batch.Note note in batch.Notes)
                {
                    if (!IsSelected(note))
                    {
                        notes.Add(note);
                        continue;
                    }
                    Batch.Note? edited = change(note);
                    changed = true;
                    if (edited.HasValue)
                    {
                        notes.Add(edited.Value);
                    }
                }
                if (changed)
                {
                    notes.Sort((left, right) => left.Start.CompareTo(right.Start));
                    rewritten[track] = Projections.Write(notes, batch.Tempos);
                }
            }
            if (rewritten.Count == 0)
            {
                return false;
            }
            CommitCurrentState();
            foreach (KeyValuePair<int, string> pair in rewritten)
            {
                helperFactory.Steps[pair.Key].Caption = pair.Value;
            }
            // The rewritten captions have new carets, so the old selection no longer names notes.
            watchedSymbols.Clear();
            LoadSelectedEntry();
            ResetView(true, true);
            return true;
        }

        private bool TransposeSelection(int steps, bool octave)
        {
            return EditSelectedNotes(note => note with { Pitch = Math.Clamp(note.Pitch + steps, 0, 127) });
        }

        private bool MoveSelection(double ticks)
        {
            return EditSelectedNotes(note => note with { Start = Math.Max(0L, note.Start + (long)Math.Round(ticks)) });
        }

        private bool ResizeSelection(double ticks)
        {
            return EditSelectedNotes(note => note with { Length = Math.Max(Numbers.Get(64, 0), note.Length + (long)Math.Round(ticks)) });
        }

        private bool TryDeleteSelection()
        {
            return EditSelectedNotes(_ => null);
        }

        /// <summary>Deletes the selected notes and closes the gap each leaves in its track.</summary>
        private bool TryDeleteSelectionWithShift()
        {
            var removed = new List<(int Track, long Start, long Length)>();
            foreach (CellKey key in watchedSymbols)
            {
                if (TryReadTrack(key.Track, out Batch batch) && batch.Notes.FirstOrDefault(note => note.Caret == key.Caret) is { Length: > 0 } note)
                {
                    removed.Add((key.Track, note.Start, note.Length));
                }
            }
            return EditSelectedNotes(_ => null) | CloseGaps(removed);
        }

        private bool CloseGaps(List<(int Track, long Start, long Length)> removed)
        {
            foreach (var group in removed.GroupBy(item => item.Track))
            {
                if (!TryReadTrack(group.Key, out Batch batch))
                {
                    continue;
                }
                var notes = batch.Notes.Select(note => note with { Start = note.Start - group.Where(gap => gap.Start < note.Start).Sum(gap => gap.Length) }).ToList();
                // The tempo changes move with the notes after them.
                var tempos = batch.Tempos.Select(tempo => new TimeoutOptions { LifetimeTicks = tempo.LifetimeTicks - group.Where(gap => gap.Start < tempo.LifetimeTicks).Sum(gap => gap.Length), IdleSeconds = tempo.IdleSeconds }).ToList();
                helperFactory.Steps[group.Key].Caption = Projections.Write(notes, tempos);
            }
            return removed.Count > 0;
        }

        /// <summary>Deletes the note under the anchor.</summary>
        private bool TryDeleteKeyframe(Profile2 note)
        {
            watchedSymbols.Clear();
            watchedSymbols.Add(new CellKey(note.__n0e7515cdd1fae50105d1e11d(), 0, note.__nae31926d1310c0c1087a24b2()));
            anchorKeyframe = null;
            return TryDeleteSelection();
        }

        /// <summary>Moves the selected notes to the track above (1) or below (-1).</summary>
        private void MoveSelectionToAdjacentTrack(int direction)
        {
            var moved = new Dictionary<int, List<Batch.Note>>();
            foreach (int track in watchedSymbols.Select(key => key.Track).Distinct())
            {
                int target = track - direction;
                if (target < 0 || target >= helperFactory.Steps.Count || !TryReadTrack(track, out Batch batch))
                {
                    continue;
                }
                if (!moved.TryGetValue(target, out List<Batch.Note>? list))
                {
                    moved[target] = list = new List<Batch.Note>();
                }
                list.AddRange(batch.Notes.Where(IsSelected));
            }
            if (moved.Count == 0 || !EditSelectedNotes(_ => null))
            {
                return;
            }
            foreach (KeyValuePair<int, List<Batch.Note>> pair in moved)
            {
                TryReadTrack(pair.Key, out Batch target);
                var notes = (target?.Notes ?? new List<Batch.Note>()).Concat(pair.Value).OrderBy(note => note.Start).ToList();
                helperFactory.Steps[pair.Key].Caption = Projections.Write(notes, target?.Tempos ?? []);
            }
            ResetView(true, true);
        }

        /// <summary>Selects every note of the selected track.</summary>
        private bool TrySelectAllItems()
        {
            if (!TryReadTrack(selectedIndex, out Batch batch) || batch.Notes.Count == 0)
            {
                return false;
            }
            watchedSymbols.Clear();
            foreach (Batch.Note note in batch.Notes)
            {
                watchedSymbols.Add(new CellKey(selectedIndex, 0, note.Caret));
            }
            RequestRender(false, -1);
            return true;
        }

        /// <summary>Cutting is refused while the song plays.</summary>
        private bool IsCutBlocked() => isPlaying;

        /// <summary>Drops any gesture in progress on the track list.</summary>
        private void ResetInteraction()
        {
            isReordering = false;
            isBarDragging = false;
            dragFromIndex = -1;
            dragToIndex = -1;
            pendingBar = -1;
            EndRowsDrag(CanvasGrid);
        }
    }
}
