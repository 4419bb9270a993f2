using System.Collections.Generic;
using System.Linq;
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

            /// <summary>Shows the chords, their length and the play style in the pattern box as a template string.</summary>
            public void RefreshPattern()
            {
                if (FirstBox != null)
                {
                    FirstBox.Text = BuildSettingsString(Entries, Ratio, Template);
                }
            }

            public void RefreshPattern(object sender, RoutedEventArgs e)
            {
                RefreshPattern();
            }

            /// <summary>
            /// Replaces the chord list with the pattern box's: a template string also sets the chord
            /// length and the play style (their combos follow); plain text is a list of chords.
            /// </summary>
            public void ApplyPattern(object sender, RoutedEventArgs e)
            {
                Entries.Clear();
                if (ParseSettingsString(FirstBox.Text, out List<string> chords, out double ratio, out ChordPlayStyle style))
                {
                    Entries.AddRange(chords.Where(chord => chord.Length > 0));
                    Ratio = ratio;
                    Template = style;
                    FirstCombo.SelectedItem = FirstCombo.Items.OfType<ComboBoxItem>().FirstOrDefault(item => item.Tag is double ticks && ticks == ratio) ?? FirstCombo.SelectedItem;
                    SecondCombo.SelectedItem = SecondCombo.Items.OfType<ComboBoxItem>().FirstOrDefault(item => Equals(item.Tag, style)) ?? SecondCombo.SelectedItem;
                }
                else
                {
                    foreach (string chord in (FirstBox.Text ?? string.Empty).Split(new[] { ' ', ',', ';', '|' }, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        Entries.Add(chord);
                    }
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

namespace App
{
    public sealed partial class MainWindow8
    {
        /// <summary>State of the time-signature dialog (ShowSettingsDialog).</summary>
        private sealed class DurationDialogState
        {
            public bool useCurrentPosition;
            public double normalizedValue;
            public int normalizedBarCount;
            public int normalizedChannel;
            public Window dialog = null!;
            public TextBox beatInput = null!;
            public TextBox barCountInput = null!;
            public TextBox Third = null!;

            /// <summary>Reads the boxes; a value that does not parse keeps the suggestion.</summary>
            public void OnOkClick(object sender, RoutedEventArgs e)
            {
                if (useCurrentPosition && double.TryParse(beatInput.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value))
                {
                    normalizedValue = System.Math.Max(0d, value);
                }
                if (int.TryParse(barCountInput.Text, out int count))
                {
                    normalizedBarCount = System.Math.Max(1, count);
                }
                if (int.TryParse(Third.Text, out int channel) && IsSmallPowerOfTwo(channel))
                {
                    normalizedChannel = channel;
                }
                dialog.DialogResult = true;
            }
        }

        /// <summary>State of the text-marker dialog (ShowEntryDialog).</summary>
        private sealed class EntryDialogState
        {
            public bool useCurrentPosition;
            public double normalizedValue;
            public string normalizedText = string.Empty;
            public Window dialog = null!;
            public TextBox beatInput = null!;
            public TextBox outputBox = null!;

            public void OnOkClick(object sender, RoutedEventArgs e)
            {
                if (useCurrentPosition && double.TryParse(beatInput.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value))
                {
                    normalizedValue = System.Math.Max(0d, value);
                }
                normalizedText = (outputBox.Text ?? string.Empty).Trim();
                dialog.DialogResult = true;
            }
        }

        /// <summary>The tick of a time signature being added, to find it again after the list is rebuilt.</summary>
        private sealed class PointBuilder
        {
            public long ticks;

            public bool agfw(Clip clip) => clip.GetTrackId() == ticks;
        }

        /// <summary>The edited time signature, to find it again after the list is rebuilt.</summary>
        private sealed class ImportState
        {
            public long ByteCount;
            public int ChannelCount;
            public int Duration;

            public bool agvu(Clip clip) => clip.GetTrackId() == ByteCount && clip.GetTrackValue() == ChannelCount && clip.GetTrackLabel() == Duration;
        }

        /// <summary>Finds the instrument item of a program.</summary>
        private sealed class ChoiceFilter
        {
            public int agpa;

            public bool agpb(CachedItem item) => item.agtf() == agpa;
        }

        /// <summary>Keeps the row under the pointer after a wheel zoom.</summary>
        private sealed class MouseWheelState
        {
            public MainWindow8 agur = null!;
            public double agus;

            public void agut() => agur.SetVerticalOffset(agus, true);
        }

        /// <summary>Puts the follow mark on the caption box after a click, once the caret has moved.</summary>
        private sealed class TextBoxContext
        {
            public MainWindow8 window = null!;
            public TextBox? inputBox;

            public void agkr()
            {
                if (inputBox == null)
                {
                    return;
                }
                window.aflk = inputBox.CaretIndex;
                window.SetFollowChecked(window.GetInputBoxIndex(inputBox));
                window.RequestRender(false, -1);
            }
        }

        /// <summary>The pointer position a timeline build is for, and the item bounds it uses.</summary>
        private sealed class SizeContext
        {
            public MainWindow8 owner = null!;
            public int itemIndex;
            public double pointerX;
            public double pointerY;

            public Rect GetItemBounds(Profile2 note) => owner.GetNoteBounds(note);
        }

        /// <summary>An encoder choice of the render-options dialog.</summary>
        private sealed class Option
        {
            public Option(string key, string label)
            {
                Key = key;
                Label = label;
            }

            private string Key { get; }

            public string Label { get; }

            public string GetKey() => Key;
        }

        private static class Provider
        {
            /// <summary>The video encoders found; this program ships none.</summary>
            public static IReadOnlyList<Option> GetOptions() => System.Array.Empty<Option>();
        }

        /// <summary>The page of the score the status bar shows.</summary>
        private sealed class PageSelector
        {
            public int SelectedIndex { get; private set; } = -1;

            public void SetSelectedIndex(int index) => SelectedIndex = index;
        }

        /// <summary>Asks how to import a project file before it is read.</summary>
        private sealed class OptionsWindow : Window
        {
            private readonly CheckBox tempo = new() { Content = "Keep tempo markers", IsChecked = true, Margin = new Thickness(0, 0, 0, 6) };
            private readonly CheckBox muted = new() { Content = "Import muted tracks", IsChecked = true, Margin = new Thickness(0, 0, 0, 6) };

            public OptionsWindow(string path)
            {
                Title = System.IO.Path.GetFileName(path);
                Width = 320;
                SizeToContent = SizeToContent.Height;
                ResizeMode = ResizeMode.NoResize;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                var ok = new Button { Content = "OK", Width = 80, IsDefault = true, Margin = new Thickness(0, 0, 6, 0) };
                ok.Click += (_, _) => DialogResult = true;
                var cancel = new Button { Content = "Cancel", Width = 80, IsCancel = true };
                var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
                buttons.Children.Add(ok);
                buttons.Children.Add(cancel);
                var panel = new StackPanel { Margin = new Thickness(12) };
                panel.Children.Add(tempo);
                panel.Children.Add(muted);
                panel.Children.Add(buttons);
                Content = panel;
            }

            public ScanState GetOptions() => new() { KeepTempo = tempo.IsChecked == true, KeepMuted = muted.IsChecked == true };
        }

        /// <summary>Checks the sound bank and the instrument list in the background at start-up.</summary>
        private sealed class AnalyzerFactory : System.IDisposable
        {
            public static AnalyzerFactory okw() => new();

            public System.Threading.Tasks.Task<FrameFlags> okw(System.Threading.CancellationToken token)
            {
                return System.Threading.Tasks.Task.Run(() =>
                {
                    token.ThrowIfCancellationRequested();
                    var bank = new System.IO.FileInfo(CacheKeys.oxx());
                    List<ReportModel> segments = CacheKeys.LoadManifest(CacheKeys.GetManifestKey())?.Segments ?? CacheKeys.GetDefaultSegments();
                    return new FrameFlags(segments.Count, bank.Exists ? bank.Length / 1024 : 0);
                }, token);
            }

            public void Dispose()
            {
            }
        }

        /// <summary>What the start-up check found: instruments listed and the sound bank's size in KiB.</summary>
        private readonly struct FrameFlags
        {
            private readonly int instruments;
            private readonly long bankKilobytes;

            public FrameFlags(int instruments, long bankKilobytes)
            {
                this.instruments = instruments;
                this.bankKilobytes = bankKilobytes;
            }

            public int ajzb() => instruments;

            public long ajzc() => bankKilobytes;
        }
    }
}
