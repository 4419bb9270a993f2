using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>State of the render-options dialog (ShowOptionsDialog).</summary>
        private sealed class OptionsState2
        {
            public int FormatIndex;
            public ScaleMode Format;
            public int Rate;
            public bool IsMono;
            public int Depth;
            public Window Host = null!;
            public ComboBox FormatBox = null!;
            public ComboBox ColorBox = null!;
            public ComboBox DepthBox = null!;
            public TextBox PathBox = null!;
            public TextBox NameBox = null!;

            public void OnCancelClick(object sender, RoutedEventArgs e)
            {
                Host.DialogResult = false;
            }

            public void OnConfirmClick(object sender, RoutedEventArgs e)
            {
                // The chosen preset index and the thumbnail choice are read from the tags the
                // dialog gave its items.
                if (FormatBox.SelectedItem is ComboBoxItem { Tag: int index })
                {
                    FormatIndex = index;
                }
                if (DepthBox.SelectedItem is ComboBoxItem { Tag: bool embed })
                {
                    IsMono = embed;
                }
                Depth = ColorBox.SelectedIndex;
                Host.DialogResult = true;
            }
        }

        /// <summary>State of the per-row offset dialog (ShowTableDialog).</summary>
        private sealed class LayoutState
        {
            public int Count;
            public List<int> Offsets = new();
            public int[] Heights = System.Array.Empty<int>();
            public int[] Widths = System.Array.Empty<int>();
            public bool[] HasRange = System.Array.Empty<bool>();
            public int[] LeftMargins = System.Array.Empty<int>();
            public int[] RightMargins = System.Array.Empty<int>();
            public Window Host = null!;
            public TextBlock[] Values = System.Array.Empty<TextBlock>();
            public TextBlock[] OffsetLabels = System.Array.Empty<TextBlock>();
            public TextBlock StatusLabel = null!;
            public Button? ConfirmButton;

            /// <summary>
            /// Applies a button code to one row: 0 resets the row, any other code shifts it. A row
            /// with a known range is kept inside its margins.
            /// </summary>
            public void Apply(int row, int code)
            {
                if (row < 0 || row >= Count)
                {
                    return;
                }
                int offset = code == 0 ? 0 : Offsets[row] + code;
                if (HasRange[row])
                {
                    offset = System.Math.Clamp(offset, LeftMargins[row] - Heights[row], RightMargins[row] - Widths[row]);
                }
                Offsets[row] = offset;
            }

            public void Refresh()
            {
                int shifted = 0;
                for (int row = 0; row < Count; row++)
                {
                    if (OffsetLabels[row] != null)
                    {
                        OffsetLabels[row].Text = FormatCount(Offsets[row]);
                    }
                    if (Offsets[row] != 0)
                    {
                        shifted++;
                    }
                }
                StatusLabel.Text = LocalizeFormat("{0} of {1} timeline(s) shifted.", new object[] { shifted, Count });
                if (ConfirmButton != null)
                {
                    ConfirmButton.IsEnabled = Count > 0;
                }
            }

            /// <summary>The cancel button's handler: closes without confirming.</summary>
            public void Refresh(object sender, RoutedEventArgs e)
            {
                Host.DialogResult = false;
            }

            public void OnConfirmClick(object sender, RoutedEventArgs e)
            {
                Host.DialogResult = true;
            }
        }

        /// <summary>One of the common buttons: applies its code to every row.</summary>
        private sealed class ButtonHandlerContext
        {
            public LayoutState State = null!;
            public Button Button = null!;

            public void OnClick(object sender, RoutedEventArgs e)
            {
                int code = Button.Tag is int value ? value : 0;
                for (int row = 0; row < State.Count; row++)
                {
                    State.Apply(row, code);
                }
                State.Refresh();
            }
        }

        /// <summary>The row a set of row buttons belongs to.</summary>
        private sealed class EntryContext
        {
            public LayoutState entry = null!;
            public int index;
        }

        /// <summary>One of a row's buttons: applies its code to that row.</summary>
        private sealed class ButtonContext
        {
            public EntryContext Context = null!;
            public Button Button = null!;

            public void OnClick(object sender, RoutedEventArgs e)
            {
                Context.entry.Apply(Context.index, Button.Tag is int value ? value : 0);
                Context.entry.Refresh();
            }
        }
        /// <summary>
        /// State of the chord/template import dialog (ShowExportDialog): the chord list being
        /// built, the chord length in ticks and the play style.
        /// </summary>
        private sealed class DialogState
        {
            public List<string> Entries = new();
            public double Ratio;
            public ChordPlayStyle Template;
            public Window Dialog = null!;
            public List<string> Names = new();
            public int Index;
            public ComboBox FirstCombo = null!;
            public ComboBox SecondCombo = null!;
            public WrapPanel Panel = null!;
            public TextBox? SecondBox;
            public TextBox FirstBox = null!;
            public TextBlock Header = null!;
            public TextBlock Caption = null!;
            public string Title = string.Empty;
            public string Prefix = string.Empty;
            public string Suffix = string.Empty;
            public int Width;

            /// <summary>The chord the name, quality and bass buttons currently spell.</summary>
            public string CurrentChord => Title.Length == 0 ? string.Empty : Title + Prefix + Suffix;

            public void Add(string chord)
            {
                if (string.IsNullOrWhiteSpace(chord))
                {
                    return;
                }
                for (int i = 0; i < System.Math.Max(1, Width); i++)
                {
                    Entries.Add(chord.Trim());
                }
                RefreshList();
                RefreshPattern();
            }

            public void RefreshList()
            {
                if (Panel == null)
                {
                    return;
                }
                Panel.Children.Clear();
                for (int i = 0; i < Entries.Count; i++)
                {
                    int index = i;
                    var chip = new Button { Content = Entries[i], Margin = new Thickness(0, 0, 4, 4), MinWidth = 40, Height = 26 };
                    // Clicking a chord in the list removes it.
                    chip.Click += (_, _) => { Entries.RemoveAt(index); RefreshList(); RefreshPattern(); };
                    Panel.Children.Add(chip);
                }
                if (Caption != null)
                {
                    Caption.Text = LocalizeFormat("{0} chord(s)", new object[] { Entries.Count });
                }
            }

            /// <summary>The style combo's handler: takes the chosen play style.</summary>
            public void RefreshList(object sender, RoutedEventArgs e)
            {
                if (SecondCombo?.SelectedItem is ComboBoxItem { Tag: ChordPlayStyle style })
                {
                    Template = style;
                }
                RefreshList();
            }

            public void RefreshPreview()
            {
                if (FirstCombo?.SelectedItem is ComboBoxItem { Tag: double ticks })
                {
                    Ratio = System.Math.Max(1d, ticks);
                }
                if (Header != null)
                {
                    Header.Text = CurrentChord.Length == 0 ? Localize("Pick a chord root.") : CurrentChord;
                }
            }

            /// <summary>The size combo's and the add button's handler.</summary>
            public void RefreshPreview(object sender, RoutedEventArgs e)
            {
                RefreshPreview();
                if (sender is Button)
                {
                    Add(CurrentChord);
                }
            }

            public void RefreshPattern()
            {
                if (FirstBox != null)
                {
                    FirstBox.Text = string.Join(" ", Entries);
                }
            }

            public void RefreshPattern(object sender, RoutedEventArgs e)
            {
                RefreshPattern();
            }

            /// <summary>Replaces the chord list with the chords typed in the pattern box.</summary>
            public void ApplyPattern(object sender, RoutedEventArgs e)
            {
                Entries.Clear();
                foreach (string chord in (FirstBox.Text ?? string.Empty).Split(new[] { ' ', ',', ';', '|' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    Entries.Add(chord);
                }
                RefreshList();
            }

            public void BrowseOutput(object sender, RoutedEventArgs e)
            {
                var dialog = new Microsoft.Win32.SaveFileDialog { FileName = SecondBox?.Text ?? string.Empty };
                if (dialog.ShowDialog(Dialog) == true && SecondBox != null)
                {
                    SecondBox.Text = dialog.FileName;
                }
            }

            /// <summary>The presets step through the dialog's template names, one chord each.</summary>
            public void OnPresetAClick(object sender, RoutedEventArgs e) => AddPreset(0);

            public void OnPresetBClick(object sender, RoutedEventArgs e) => AddPreset(Index);

            public void OnPresetCClick(object sender, RoutedEventArgs e)
            {
                Entries.Clear();
                Index = 0;
                RefreshList();
                RefreshPattern();
            }

            private void AddPreset(int start)
            {
                if (Names.Count == 0)
                {
                    return;
                }
                Index = ((start % Names.Count) + Names.Count) % Names.Count;
                // The names alternate with blanks; a blank ends one chord's group.
                while (Index < Names.Count && string.IsNullOrEmpty(Names[Index]))
                {
                    Index++;
                }
                if (Index < Names.Count)
                {
                    Add(Names[Index]);
                    Index = (Index + 1) % Names.Count;
                }
            }

            public void OnCancelClick(object sender, RoutedEventArgs e)
            {
                Dialog.DialogResult = false;
            }

            public void OnOkClick(object sender, RoutedEventArgs e)
            {
                RefreshPreview();
                Dialog.DialogResult = true;
            }
        }

        /// <summary>A chord-root button: sets the root and adds the chord.</summary>
        private sealed class OptionsState
        {
            public DialogState State = null!;
            public string Text = string.Empty;

            public void OnClick(object sender, RoutedEventArgs e)
            {
                State.Title = Text;
                State.RefreshPreview();
                State.Add(State.CurrentChord);
            }
        }

        /// <summary>A chord-quality button.</summary>
        private sealed class FileRequest
        {
            public DialogState State = null!;
            public string Value = string.Empty;

            public void OnClick(object sender, RoutedEventArgs e)
            {
                State.Prefix = Value;
                State.RefreshPreview();
            }
        }

        /// <summary>A chord-extension button.</summary>
        private sealed class NodeContext
        {
            public DialogState State = null!;
            public string Value = string.Empty;

            public void OnClick(object sender, RoutedEventArgs e)
            {
                State.Suffix = Value;
                State.RefreshPreview();
            }
        }
    }
}
