using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App
{
    public sealed partial class MainWindow8
    {
        // Small control helpers.

        /// <summary>Replaces a box's text; quiet keeps the change handlers from reacting.</summary>
        private void SetTextBoxText(TextBox box, string text, bool quiet)
        {
            if (box == null)
            {
                return;
            }
            bool previous = suppressEvents;
            suppressEvents = quiet || previous;
            try
            {
                box.Text = text ?? string.Empty;
            }
            finally
            {
                suppressEvents = previous;
            }
        }

        /// <summary>Puts the caret of an input box at a position within its text.</summary>
        private void SetEditCaret(int index, int caret)
        {
            TextBox box = GetInputBox(index);
            if (box == null)
            {
                return;
            }
            box.CaretIndex = Math.Clamp(caret, 0, box.Text?.Length ?? 0);
            aflk = box.CaretIndex;
        }

        private static void SetItemContentByIndex(ComboBox combo, int index, string content)
        {
            if (combo != null && index >= 0 && index < combo.Items.Count && combo.Items[index] is ComboBoxItem item)
            {
                item.Content = content;
            }
        }

        private static void SetItemContentByTag(ComboBox combo, string tag, string content)
        {
            if (combo == null)
            {
                return;
            }
            foreach (object entry in combo.Items)
            {
                if (entry is ComboBoxItem item && string.Equals(item.Tag?.ToString() ?? string.Empty, tag ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    item.Content = content;
                }
            }
        }

        /// <summary>Shows what an edit did in the status label; keep leaves the caret where it is.</summary>
        private void SetEntryLabel(int index, string label, bool keep, int caret)
        {
            if (valueLabel != null)
            {
                valueLabel.Text = label ?? string.Empty;
            }
            if (!keep && caret >= 0)
            {
                SetEditCaret(index, caret);
            }
        }

        /// <summary>After a caption edit: selects the changed span and shows the label.</summary>
        private void ApplyEntryText(int index, (int Start, int Length) span, int textLength, string label, bool keep)
        {
            TextBox box = GetInputBox(index);
            if (box != null)
            {
                int start = Math.Clamp(span.Start, 0, textLength);
                box.Select(start, Math.Clamp(span.Length, 0, textLength - start));
            }
            SetEntryLabel(index, label, keep, -1);
            ApplyNameText();
            MarkDirty();
        }

        /// <summary>The index of an input box, or -1 for a box that is not one.</summary>
        private int GetInputBoxIndex(TextBox box) => ReferenceEquals(box, LeftInputBox) ? 0 : -1;

        private bool IsOpacityEnabled() => IsNewLayout();

        private void OnSearchBoxGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            fromIndex = 0;
            SetFollowChecked(0);
        }

        private void OnSearchBoxLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            CommitSearchEdit();
        }

        /// <summary>Applies a pending inline name edit before the selection moves or the document is saved.</summary>
        private void CommitSearchEdit()
        {
            CloseInlineEditor(true);
        }

        private void UpdateToolbarState()
        {
            UpdateViewButtons();
            if (loopToggle != null)
            {
                loopToggle.IsChecked = loopEnabled;
            }
        }

        private void UpdateToggleStates()
        {
            if (editModeCombo != null && editModeCombo.SelectedIndex != (int)chartMode)
            {
                SelectClamped(editModeCombo, (int)chartMode);
            }
            if (FlagOneItem != null)
            {
                FlagOneItem.IsChecked = afrg;
            }
            if (FlagTwoItem != null)
            {
                FlagTwoItem.IsChecked = isAutoScroll;
            }
        }

        private void UpdateSelectionState()
        {
            selectedIndex = helperFactory.Steps.Count == 0 ? -1 : Math.Clamp(selectedIndex, 0, helperFactory.Steps.Count - 1);
            UpdateToolbarState();
            UpdateToggleStates();
        }

        /// <summary>Sizes the track list's surface to its grid.</summary>
        private void UpdateContentLayout()
        {
            if (RenderCanvas is FrameworkElement surface && CanvasGrid != null)
            {
                surface.Width = Math.Max(0d, CanvasGrid.ActualWidth);
                surface.Height = Math.Max(0d, CanvasGrid.ActualHeight);
            }
        }

        private void HideOverlay()
        {
            if (suggestionPopup != null)
            {
                suggestionPopup.IsOpen = false;
            }
        }

        private void ClearStatistics()
        {
            seriesIndexMap.Clear();
            seriesValues.Clear();
            seriesOffsets.Clear();
            afte = false;
        }

        private void ClearCaches()
        {
            visibleBars.Clear();
            pendingBars.Clear();
            cachedBars.Clear();
            highlightBars.Clear();
            selectedBars.Clear();
            overlayBars.Clear();
            afto.Clear();
            aftl.Clear();
            labels.Clear();
        }

        /// <summary>Alt+wheel over the roll zooms it through the zoom slider.</summary>
        private void HandleZoomWheel(FrameworkElement target, MouseWheelEventArgs e)
        {
            if (zoomSlider == null)
            {
                return;
            }
            zoomSlider.Value = Math.Clamp(zoomSlider.Value * (e.Delta > 0 ? 1.1 : 1d / 1.1), zoomSlider.Minimum, zoomSlider.Maximum);
            e.Handled = true;
        }

        /// <summary>Ends the key preview started by SelectRow unless a newer preview replaced it.</summary>
        private async void AnimateToRowAsync(int row, long sequence, int durationMs)
        {
            await Task.Delay(Math.Max(10, durationMs));
            if (sequence != afrr || barOffset != row)
            {
                return;
            }
            EndDragSequence();
        }

        /// <summary>The track list's context menu.</summary>
        private void ShowItemMenu(FrameworkElement target, Point position, int index)
        {
            if (index < 0 || index >= helperFactory.Steps.Count)
            {
                return;
            }
            SelectEntry(index, false, false);
            var menu = new ContextMenu { PlacementTarget = target };
            AddMenuItem(menu, Localize("Rename..."), () => ShowRenameDialog(index));
            AddMenuItem(menu, Localize("Mute"), () => ToggleItemAt(index));
            AddMenuItem(menu, Localize("Solo"), () => SelectItemAt(index));
            AddMenuItem(menu, Localize("Duplicate"), () => OnAddStepClick(this, new RoutedEventArgs()));
            AddMenuItem(menu, Localize("Move up"), () => OnMoveStepUpClick(this, new RoutedEventArgs()));
            AddMenuItem(menu, Localize("Move down"), () => OnMoveStepDownClick(this, new RoutedEventArgs()));
            AddMenuItem(menu, Localize("Remove"), () => OnRemoveStepClick(this, new RoutedEventArgs()));
            ApplyContextMenuStyle(menu);
            menu.IsOpen = true;
        }

        /// <summary>The piano roll's context menu for a note.</summary>
        private void ShowKeyframeMenu(FrameworkElement target, Point position, Profile2 note)
        {
            anchorKeyframe = note;
            var menu = new ContextMenu { PlacementTarget = target };
            AddMenuItem(menu, Localize("Copy"), CopyPendingNote);
            AddMenuItem(menu, Localize("Cut"), () => TryCutSelection());
            AddMenuItem(menu, Localize("Paste"), PasteFromClipboard);
            ApplyContextMenuStyle(menu);
            menu.IsOpen = true;
        }

        private static void AddMenuItem(ContextMenu menu, string header, Action action)
        {
            var item = new MenuItem { Header = header };
            item.Click += (_, _) => action();
            menu.Items.Add(item);
        }

        /// <summary>Where a note is drawn in the piano roll: x in the view, y in the roll (the overlay scrolls it).</summary>
        private Rect GetNoteBounds(Profile2 note)
        {
            double scale = afll?.ajwh() ?? afok;
            double rowHeight = GeometryHelper.pik(GetFontSize());
            double x = Interpolation.pxp(note.__nada6703ca9ab2d272d1badbb()) * scale - horizontalOffset;
            double y = (GeometryHelper.TopRow - note.__need817a507cbbbccf8f9454f()) * rowHeight;
            return new Rect(x, y, Math.Max(1d, Interpolation.pxp(note.NoteLength()) * scale), rowHeight);
        }

        // The instrument list.

        private static CachedItem CreateCachedItem(ReportModel segment) => new CachedItem(segment.Identifier) { Label = segment.Name };

        private static bool IsSegmentIndex(ReportModel segment, int index) => segment.Identifier == index;

        private static int SelectSegmentOrder(ReportModel segment) => segment.Identifier;

        private static int SelectDefaultSegmentOrder(ReportModel segment) => segment.Identifier;

        private static int SelectSegmentSortOrder(ReportModel segment) => segment.Identifier;

        private static int SelectSegmentKey(ReportModel segment) => segment.Identifier;

        private static int SelectItemIndex(CachedItem item) => item.GetIndex();

        private static CachedItem SelectFirstInGroup(IGrouping<int, CachedItem> group) => group.First();

        private static int SelectItemStart(CachedItem item) => item.GetIndex();

        private static int SelectItemKey(CachedItem item) => item.agtf();

        private sealed partial class CachedItem
        {
            public CachedItem(int id)
            {
                Id = id;
            }

            public int GetId() => Id;

            public int GetIndex() => Id;

            /// <summary>The program number the item sets.</summary>
            public int agtf() => Math.Clamp(Id, 0, 127);
        }

        /// <summary>Where the editor's resources are: the instrument manifest and the sound bank.</summary>
        private static class CacheKeys
        {
            private static string Folder => Path.Combine(AppContext.BaseDirectory, "sounds");

            public static string GetManifestKey() => Path.Combine(Folder, "instruments.json");

            /// <summary>The instrument manifest: a JSON list of segments (Identifier, Name, Description); null when missing or unreadable.</summary>
            public static Manifest? LoadManifest(string path)
            {
                try
                {
                    return File.Exists(path) ? new Manifest { Segments = System.Text.Json.JsonSerializer.Deserialize<List<ReportModel>>(File.ReadAllText(path)) } : null;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            /// <summary>The 128 programs, named by number, when no manifest is present.</summary>
            public static List<ReportModel> GetDefaultSegments() => Enumerable.Range(0, 128)
                .Select(program => new ReportModel { Identifier = program, Name = "Program " + (program + 1), Description = "Program " + (program + 1), IsActive = true })
                .ToList();

            /// <summary>The sound bank the player loads.</summary>
            public static string oxx() => Path.Combine(Folder, "bank.zip");
        }

        /// <summary>Folders under the program's data folder.</summary>
        private static class TempFolders
        {
            public static string ixu(string name) => Path.Combine(StoragePaths.GetDataDirectory(), name ?? string.Empty);
        }

        private static class Clock
        {
            /// <summary>Whether at least intervalMs have passed since last.</summary>
            public static bool gjr(DateTime now, DateTime last, int intervalMs) => (now - last).TotalMilliseconds >= intervalMs;
        }

        private static class CollectionExtensions2
        {
            /// <summary>Makes the set hold exactly the given items.</summary>
            public static void hlk<T>(HashSet<T> set, IEnumerable<T>? items)
            {
                set.Clear();
                if (items != null)
                {
                    set.UnionWith(items);
                }
            }

            public static void hll<T>(HashSet<T> set, T item) => set.Add(item);

            /// <summary>Same items in the same order; null counts as empty.</summary>
            public static bool hlo<T>(IReadOnlyList<T>? left, IReadOnlyList<T>? right) => (left ?? Array.Empty<T>()).SequenceEqual(right ?? Array.Empty<T>());
        }
    }
}
