using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace App
{
    /// <summary>
    /// The settings window's helpers: the refresh timer, the lists it rebuilds, the sub-pages and
    /// the row types its lists hold.
    /// </summary>
    public sealed partial class MainWindow5
    {
        /// <summary>
        /// Starts the 45 ms timer again, so a run of changes sends one snapshot once they stop.
        /// Nothing is sent while the window is still loading or a slider is being dragged.
        /// </summary>
        private void RestartTimer()
        {
            if (refreshTimer == null || isLoading)
            {
                return;
            }
            refreshTimer.Stop();
            if (!isDraggingThumb)
            {
                refreshTimer.Start();
            }
        }

        /// <summary>The timer ran out: the live values go to the host once.</summary>
        private void OnRefreshTimerTick(DispatcherTimer timer)
        {
            timer.Stop();
            SendSettingsSnapshot();
        }

        /// <summary>The window was loaded or resized: its content is clipped to the rounded border.</summary>
        private void ClipToBorder(AppSettings configSnapshot)
        {
            double width = ClipBorder.ActualWidth;
            double height = ClipBorder.ActualHeight;
            if (width > 0.0 && height > 0.0)
            {
                double radius = ClipBorder.CornerRadius.TopLeft;
                ClipBorder.Clip = new RectangleGeometry(new Rect(0.0, 0.0, width, height), radius, radius);
            }
        }

        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            isDraggingThumb = true;
            refreshTimer?.Stop();
        }

        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            isDraggingThumb = false;
            RestartTimer();
        }

        private void RestoreWindowState()
        {
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// A preference, a shortcut, a program row or the program order changed: the preferences
        /// and shortcuts are written back into the settings and both host events are raised.
        /// </summary>
        private void NotifySettingsChanged()
        {
            if (isLoading || settings == null)
            {
                return;
            }
            hasChanges = true;
            ReportSettings preferences = settings.Preferences;
            preferences.UseCompactLayout = UseCompactLayout;
            preferences.EnableLogging = EnableLogging;
            preferences.EnableCache = EnableCache;
            preferences.EnableAutoConnect = EnableStartup;
            preferences.EnableNotifications = EnableNotifications;
            preferences.EnableAutoSave = EnableAutoSave;
            preferences.EnableSounds = EnableSounds;
            preferences.EnableShortcuts = EnableShortcuts;
            preferences.EnableAnimations = EnableAnimations;
            preferences.EnableTooltips = EnableTooltips;
            preferences.EnableDarkMode = EnableDarkMode;
            preferences.EnableHighContrast = EnableHighContrast;
            preferences.EnableSpellCheck = EnableSpellCheck;
            preferences.EnableHistory = EnableHistory;
            preferences.EnablePreview = EnablePreview;
            preferences.EnableCompression = EnableCompression;
            preferences.EnableEncryption = EnableEncryption;
            preferences.EnableBackups = EnableBackups;
            preferences.EnableTelemetry = EnableTelemetry;
            preferences.EnableUpdates = EnableUpdates;
            preferences.EnableRemoteAccess = EnableRemoteAccess;
            preferences.EnableWordWrap = EnableWordWrap;
            AppSettings.ChannelSettings channels = settings.Channels ??= new AppSettings.ChannelSettings();
            channels.ChannelOne = ChannelOne;
            channels.ChannelTwo = ChannelTwo;
            channels.ChannelThree = ChannelThree;
            channels.ChannelFour = ChannelFour;
            channels.ChannelFive = ChannelFive;
            channels.ChannelSix = ChannelSix;
            channels.ChannelSeven = ChannelSeven;
            channels.ChannelEight = ChannelEight;
            channels.Mask = channelMask;
            // The program rows are kept in their shown order, with the order of their names.
            settings.HostRows = HostRows.OrderBy(row => row.RetryCount).Select(row => new HostRow { Enabled = row.Enabled, Title = row.Title, OutputFolder = row.OutputFolder, Filter = row.Filter, SelectedName = row.SelectedName, OutputPattern = row.OutputPattern, TimeoutText = row.TimeoutText, LogPath = row.LogPath }).ToList();
            settings.ProgramOrder = recentItems.ToList();
            sessionChanged?.Invoke(settings);
            connectionChanged?.Invoke(preferences);
        }

        private string FormatLocalized(string key)
        {
            return Localization.Translate(key);
        }

        private string Localize(string text)
        {
            return Localizer.Translate(text);
        }

        /// <summary>The 24 hours of the day, each a check box of the hour filter.</summary>
        private void EnsureHours()
        {
            if (Hours.Count > 0)
            {
                return;
            }
            for (int hour = 0; hour < 24; hour++)
            {
                Hours.Add(new SelectableItem(hour.ToString("00", CultureInfo.InvariantCulture), hour) { IsChecked = true });
            }
        }

        /// <summary>
        /// The main window's four tool columns in their saved order (Layout.Tags, as the main
        /// window orders them), each under its tab's key with the label Text156-159 take; moving a
        /// row moves its column, and WriteSettings keeps the order.
        /// </summary>
        private void RebuildColumns(AppSettings configSnapshot)
        {
            EventRows.Clear();
            int[] labels = { -943438862, -943439317, -943439217, -943439417 };
            foreach (string key in MainWindow2.NormalizeToolOrder(configSnapshot.Layout?.Tags))
            {
                EventRows.Add(new EventRow { Header = key, Footer = Localization.Translate(StringTable.Get(labels[Array.IndexOf(MainWindow2.toolNames, key)])) });
            }
        }

        /// <summary>One channel row a saved entry; blank names are left out.</summary>
        private void RebuildEntries(IEnumerable<string> entries)
        {
            Channels.Clear();
            foreach (string name in entries.Where(name => !string.IsNullOrWhiteSpace(name)))
            {
                Channels.Add(new ChannelRow(name.Trim()));
            }
        }

        private void LoadEntries(AppSettings configSnapshot)
        {
            RebuildEntries(configSnapshot.GetEntries());
        }

        /// <summary>The saved program rows and name order are loaded, numbered and their lists built.</summary>
        private void LoadProject(AppSettings configSnapshot)
        {
            foreach (HostRow saved in configSnapshot.HostRows)
            {
                EntryItem2 row = new() { Enabled = saved.Enabled, Title = saved.Title, OutputFolder = saved.OutputFolder, Filter = saved.Filter, SelectedName = saved.SelectedName, OutputPattern = saved.OutputPattern, TimeoutText = saved.TimeoutText, LogPath = saved.LogPath };
                row.PropertyChanged += OnItemPropertyChanged;
                HostRows.Add(row);
            }
            recentItems.AddRange(configSnapshot.ProgramOrder);
            RenumberVisible();
            RebuildChoices();
            RebuildVisibleItems();
        }

        /// <summary>
        /// The window's choices go back where the constructor read them from: the capture device
        /// (the default the capture step resolves), profile, driver, port, host, switches, mode,
        /// layout parts and lists, the tool columns' order, and the six event codes.
        /// </summary>
        public void WriteSettings()
        {
            if (SelectedServer != null)
            {
                settings.process.Defaults.Set(StringTable.Get(-943420428), SelectedServer.Id);
            }
            settings.process.ProfileKey = SelectedProfile2?.ProfileKey ?? string.Empty;
            settings.process.DriverKey = SelectedConnection?.DriverKey ?? string.Empty;
            settings.ListenPort = int.TryParse(ProfileNote?.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int port) && port >= 1 && port <= 65535 ? port : settings.DefaultPort;
            settings.HostName = HostName;
            settings.HostPort = HostPort;
            settings.AutoRefresh = AutoRefresh;
            settings.IsLocked = IsLocked;
            settings.ShowHidden = !ShowHidden;
            settings.Mode = GetMode();
            SceneSettings layout = settings.Layout ??= new SceneSettings();
            layout.Header = new LayoutPart { Enabled = Flag39, Visible = Flag40 };
            layout.Body = new LayoutPart { Enabled = Flag41, Visible = Flag42 };
            layout.Footer = new LayoutPart { Enabled = Flag43, Visible = Flag44 };
            layout.Sidebar = new LayoutPart { Enabled = Flag45, Visible = Flag46 };
            layout.State = new FilterSettings2 { Names = Lines(Text47), Tags = Lines(Text48), Aliases = Lines(Text49), Paths = Lines(Text50), Hosts = Lines(Text51) };
            layout.Tags = EventRows.Select(row => row.Header).ToList();
            WriteNumber(StringTable.Get(-943352430), UserName);
            WriteNumber(StringTable.Get(-943352355), Password);
            WriteNumber(StringTable.Get(-943352573), DatabaseName);
            WriteNumber(StringTable.Get(-943352538), ServerAlias);
            WriteNumber(StringTable.Get(-943352476), ServerGroup);
            WriteNumber(StringTable.Get(-943352690), ServerTag);
        }

        private static List<string> Lines(string text)
        {
            return (text ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
        }

        /// <summary>
        /// A code of the event table that the user changed goes back under its key; an unchanged
        /// one stays as it is, so a key never saved still matches no code.
        /// </summary>
        private void WriteNumber(string key, string text)
        {
            string section = StringTable.Get(-943352443);
            int value = int.TryParse(text, out int parsed) ? parsed : 0;
            if (value != settings.ReadInt(section, key))
            {
                settings.WriteInt(section, key, value);
            }
        }

        private int GetMode()
        {
            return modeIndex;
        }

        /// <summary>
        /// Only 1 selects the second edit mode, which lists every program row; any other value
        /// selects the first, which lists the rows of the chosen program.
        /// </summary>
        private void SetMode(int mode)
        {
            modeIndex = mode == 1 ? 1 : 0;
            RebuildVisibleItems();
        }

        private static Visibility VisibleWhen(bool shown)
        {
            return shown ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Shows the one view of the section whose key matches; the key is remembered.</summary>
        private void ShowViewPanel(string key)
        {
            currentViewPanel = key;
            ContentScroller1.Visibility = VisibleWhen(key == StringTable.Get(-943343993));
            ContentScroller2.Visibility = VisibleWhen(key == StringTable.Get(-943355205));
            ContentScroller3.Visibility = VisibleWhen(key == StringTable.Get(-943354496));
            ContentScroller4.Visibility = VisibleWhen(key == StringTable.Get(-943354480));
        }

        private void ShowModePanel(string key)
        {
            currentModePanel = key;
            LayoutGrid10.Visibility = VisibleWhen(key == StringTable.Get(-942687021));
            LayoutGrid11.Visibility = VisibleWhen(key == StringTable.Get(-942671352));
            LayoutGrid12.Visibility = VisibleWhen(key == StringTable.Get(-942678093));
            LayoutGrid13.Visibility = VisibleWhen(key == StringTable.Get(-942775786));
            LayoutGrid14.Visibility = VisibleWhen(key == StringTable.Get(-943343750));
            LayoutGrid15.Visibility = VisibleWhen(key == StringTable.Get(-942775854));
            LayoutGrid16.Visibility = VisibleWhen(key == StringTable.Get(-942775841));
        }

        private void ShowTabPanel(string key)
        {
            currentTabPanel = key;
            LayoutGrid17.Visibility = VisibleWhen(key == StringTable.Get(-942776727));
            LayoutGrid18.Visibility = VisibleWhen(key == StringTable.Get(-942776100));
            LayoutGrid19.Visibility = VisibleWhen(key == StringTable.Get(-942776080));
            LayoutGrid20.Visibility = VisibleWhen(key == StringTable.Get(-943453899));
            LayoutGrid21.Visibility = VisibleWhen(key == StringTable.Get(-943424237));
            LayoutGrid22.Visibility = VisibleWhen(key == StringTable.Get(-942729147));
        }

        /// <summary>The keys of the section and mode button styles in the window's resources.</summary>
        public static readonly string SelectedSectionStyleKey = StringTable.Get(-942776037);

        public static readonly string SectionStyleKey = StringTable.Get(-942775813);

        public static readonly string SelectedModeStyleKey = StringTable.Get(-942776134);

        public static readonly string ModeStyleKey = StringTable.Get(-942776166);

        /// <summary>The check button on the connection page looks for the service port.</summary>
        private void OnCheckPortClick(object sender, RoutedEventArgs e)
        {
            CheckPort();
        }

        /// <summary>A filter button chooses the key of the row list, as the options' Delimiter.</summary>
        private void ApplyFilterValue(string key)
        {
            SelectedKey = Keys.FirstOrDefault(item => string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase)) ?? SelectedKey;
        }

        /// <summary>Section 8 opens: the names load in the background once.</summary>
        private void StartLoadingFontNames()
        {
            _ = LoadFontNamesAsync();
        }

        /// <summary>The usage page opens: the storage scan runs again.</summary>
        private Task RefreshUsageAsync()
        {
            return BuildRowsAsync();
        }

        /// <summary>The chosen choice is the one whose name is the search text.</summary>
        private void UpdateSelection()
        {
            foreach (ChoiceOption choice in Choices)
            {
                choice.IsEnabled = string.Equals(choice.Name, SearchQuery, StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>The rows of the chosen program, or every row in the second mode, in their order.</summary>
        private void RebuildVisibleItems()
        {
            HostRowsSecondary.Clear();
            foreach (EntryItem2 row in HostRows.Where(row => modeIndex == 1 || string.Equals(row.StatusSummary, SearchQuery, StringComparison.OrdinalIgnoreCase)).OrderBy(row => row.RetryCount))
            {
                HostRowsSecondary.Add(row);
            }
        }

        /// <summary>One choice a program name: in the saved order first, then as the rows list them.</summary>
        private void RebuildChoices()
        {
            List<string> names = recentItems.Concat(HostRows.Select(row => row.StatusSummary))
                .Where(name => !string.IsNullOrWhiteSpace(name) && HostRows.Any(row => string.Equals(row.StatusSummary, name, StringComparison.OrdinalIgnoreCase)))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            Choices.Clear();
            foreach (string name in names)
            {
                Choices.Add(new ChoiceOption(name, string.Equals(name, SearchQuery, StringComparison.OrdinalIgnoreCase)));
            }
            ReplaceTags(names);
        }

        private void ReplaceTags(List<string> names)
        {
            recentItems.Clear();
            recentItems.AddRange(names);
        }

        /// <summary>Every row's RetryCount becomes its place in HostRows.</summary>
        private void RenumberVisible()
        {
            isRenumbering = true;
            try
            {
                for (int i = 0; i < HostRows.Count; i++)
                {
                    HostRows[i].RetryCount = i;
                }
            }
            finally
            {
                isRenumbering = false;
            }
        }

        private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (isRenumbering)
            {
                return;
            }
            NotifySettingsChanged();
        }

        /// <summary>The page items follow the current texts: the row labels are raised again.</summary>
        private void RefreshPageItems()
        {
            foreach (DialogState row in FilterRows)
            {
                row.Reselect(Modes, GroupRows, Keys);
            }
        }

        private void RefreshEntryValues()
        {
            UpdateSelection();
            RebuildVisibleItems();
        }

        /// <summary>The screens of this machine: the whole desktop, then each monitor.</summary>
        private void RebuildScreens()
        {
            GroupRows.Clear();
            GroupRows.Add(new CodePageEntry(0, string.Empty, Localize(StringTable.Get(-942776727))));
            int index = 1;
            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
            {
                GroupRows.Add(new CodePageEntry(index, screen.DeviceName, $"{index}{StringTable.Get(-943354460)}{screen.Bounds.Width}{StringTable.Get(-943326841)}{screen.Bounds.Height}{StringTable.Get(-943354240)}"));
                index++;
            }
        }

        /// <summary>
        /// True when another slot already holds the shortcut the target carries; the slot being
        /// edited is not compared with itself.
        /// </summary>
        private bool IsShortcutTaken(ResourceKey slot, string text, ref ResolvedTarget target)
        {
            return slot != target.slot && !string.IsNullOrWhiteSpace(text) && string.Equals(NormalizeShortcut(text), target.shortcut, StringComparison.OrdinalIgnoreCase);
        }

        internal static string TrimOrDefault(string? text)
        {
            return string.IsNullOrWhiteSpace(text) ? string.Empty : text.Trim();
        }

        /// <summary>A colour as #RRGGBB or #AARRGGBB text; bare hex digits get the #, blank text the fallback.</summary>
        internal static string NormalizeColor(string? colorText, string fallback)
        {
            string text = string.IsNullOrWhiteSpace(colorText) ? fallback : colorText.Trim();
            if (text.StartsWith('#') || (text.Length != 6 && text.Length != 8) || !text.All(Uri.IsHexDigit))
            {
                return text;
            }
            return "#" + text;
        }

        /// <summary>Seconds as text, between 0 and one day; anything else that is not a number becomes 0.</summary>
        internal static string ClampSeconds(string? text)
        {
            int seconds = int.TryParse(text?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed) ? parsed : 0;
            return Math.Clamp(seconds, 0, 86400).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>A log flag is kept trimmed and in lower case; blank text gives the default flag.</summary>
        internal static string NormalizeFlag(string? text)
        {
            return string.IsNullOrWhiteSpace(text) ? StringTable.obq(-943419423) : text.Trim().ToLowerInvariant();
        }

        internal static string GetModeLabel(string flag)
        {
            return Localizer.Translate(flag);
        }

        /// <summary>A new program row takes the time limit a row starts with, in seconds as TimeoutText holds it.</summary>
        private static int GetDefaultTimeoutSeconds(string category)
        {
            return new EntryItem2().TimeoutSeconds;
        }

        /// <summary>A key that is neither the graphics one nor a custom file.</summary>
        private static bool IsPlainKey(HistoryItem model)
        {
            return !model.q2799d6d6f337 && !model.IsCustom;
        }

        public enum ResourceKey
        {
            None,
            Slot1,
            Slot2,
            Slot3,
            Slot4,
            Slot5,
            Slot6,
            Slot7,
            Slot8
        }

        public sealed partial class ActionItem
        {
            private readonly string name;
            private readonly List<string> items;
            private readonly string commandLine;
            private List<string> flags = new List<string>();

            /// <summary>The rule's modes and excluded items, as one line of text.</summary>
            public string CommandLine => commandLine;

            private void SetFlags(List<string> value) => flags = value;

            private List<string> GetFlags() => flags;

            private List<string> GetItems() => items;

            /// <summary>The rule as the options store it: the first mode and item stand as prefix and suffix.</summary>
            public PathFilter ToFilter()
            {
                return new PathFilter
                {
                    Name = name,
                    Prefix = flags.FirstOrDefault() ?? StringTable.obq(-943354808),
                    Includes = flags.ToList(),
                    Suffix = items.FirstOrDefault() ?? string.Empty,
                    Excludes = items.ToList()
                };
            }
        }

        public sealed partial class EntryItem2
        {
            private bool SetProperty<T>(ref T field, T value, string name)
            {
                if (EqualityComparer<T>.Default.Equals(field, value))
                {
                    return false;
                }
                field = value;
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
                return true;
            }

            /// <summary>Puts the row's colour, time limit and log flag back to their defaults and turns it on.</summary>
            public void ResetDefaults()
            {
                Enabled = true;
                OutputPattern = StringTable.obq(-943354561);
                TimeoutText = StringTable.obq(-943432771);
                LogPath = StringTable.obq(-943419423);
            }
        }

        public sealed partial class DialogState
        {
            /// <summary>A preset row, as opposed to the general one.</summary>
            public bool q041f669bf749 { get; init; }

            public static DialogState Create(string key, string label, ProcessingOptions? options, IEnumerable<ChoiceItem> modes, IEnumerable<CodePageEntry> groups, IEnumerable<HistoryItem> keys)
            {
                var row = new DialogState { Key = key, Display = label };
                row.Load(FromOptions(options), modes, groups, keys);
                return row;
            }

            /// <summary>A preset row from its saved entry, or from the options while it has none.</summary>
            public static DialogState Create(string key, string label, ThresholdSettings? settings, ProcessingOptions? options, IEnumerable<ChoiceItem> modes, IEnumerable<CodePageEntry> groups, IEnumerable<HistoryItem> keys)
            {
                var row = new DialogState { Key = key, Display = label, q041f669bf749 = true };
                row.Load(settings ?? FromOptions(options), modes, groups, keys);
                return row;
            }

            public void Apply(ProcessingOptions options, IEnumerable<ChoiceItem> modes, IEnumerable<CodePageEntry> groups, IEnumerable<HistoryItem> keys)
            {
                Load(FromOptions(options), modes, groups, keys);
            }

            public ThresholdSettings ToSettings()
            {
                return new ThresholdSettings
                {
                    Title = Key,
                    Tag = Footer,
                    Retries = Columns,
                    IsActive = HasProfile,
                    ModelPath = SelectedItem?.Key ?? string.Empty,
                    Threshold = Threshold,
                    Scale = Scale,
                    Confidence = FadeOpacity,
                    Overlap = ShadowOpacity,
                    Endpoint = SelectedChoice?.Key ?? string.Empty,
                    Timeout = SelectedOption?.Value ?? 0,
                    Notes = SelectedOption?.GetName() ?? string.Empty,
                    IsEnabled = IsEnabled
                };
            }

            /// <summary>The lists were rebuilt: the same keys are chosen again in the new ones.</summary>
            public void Reselect(IEnumerable<ChoiceItem> modes, IEnumerable<CodePageEntry> groups, IEnumerable<HistoryItem> keys)
            {
                SelectedChoice = modes.FirstOrDefault(mode => mode.Key == SelectedChoice?.Key) ?? modes.FirstOrDefault();
                SelectedOption = groups.FirstOrDefault(group => group.Value == SelectedOption?.Value) ?? groups.FirstOrDefault();
                SelectedItem = keys.FirstOrDefault(item => item.Key == SelectedItem?.Key) ?? keys.FirstOrDefault();
            }

            private void RaisePropertyChanged(string name)
            {
                propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }

            private void Load(ThresholdSettings settings, IEnumerable<ChoiceItem> modes, IEnumerable<CodePageEntry> groups, IEnumerable<HistoryItem> keys)
            {
                Columns = settings.Retries;
                HasProfile = settings.IsActive;
                Footer = settings.Tag;
                Threshold = settings.Threshold;
                Scale = settings.Scale;
                FadeOpacity = settings.Confidence;
                ShadowOpacity = settings.Overlap;
                IsEnabled = settings.IsEnabled;
                SelectedChoice = modes.FirstOrDefault(mode => string.Equals(mode.Key, settings.Endpoint, StringComparison.OrdinalIgnoreCase)) ?? modes.FirstOrDefault();
                SelectedOption = (string.IsNullOrWhiteSpace(settings.Notes) ? null : groups.FirstOrDefault(group => group.GetName() == settings.Notes))
                    ?? groups.FirstOrDefault(group => group.Value == settings.Timeout) ?? groups.FirstOrDefault();
                SelectedItem = keys.FirstOrDefault(item => string.Equals(item.Key, settings.ModelPath, StringComparison.OrdinalIgnoreCase)) ?? keys.FirstOrDefault();
            }

            private static ThresholdSettings FromOptions(ProcessingOptions? options)
            {
                options ??= new ProcessingOptions();
                return new ThresholdSettings
                {
                    Tag = options.Prefix ?? string.Empty,
                    Retries = options.Threads,
                    IsActive = options.Dirty,
                    ModelPath = options.Delimiter ?? string.Empty,
                    Threshold = options.Threshold,
                    Scale = options.Scale,
                    Confidence = options.Ratio,
                    Overlap = options.Confidence,
                    Endpoint = options.Suffix ?? string.Empty,
                    Timeout = options.Revision,
                    Notes = options.Template ?? string.Empty
                };
            }
        }

        /// <summary>The slot being edited and the shortcut it would take.</summary>
        private struct ResolvedTarget
        {
            public ResourceKey slot;
            public string shortcut;
        }

        /// <summary>The choices InitializeCollections selects again after it refills the lists.</summary>
        private sealed class ProbeState
        {
            public string layoutChoice = string.Empty;
            public string keyChoice = string.Empty;
            public int screenChoice;

            public bool Matches(ChoiceItem item) => string.Equals(item.Key, layoutChoice, StringComparison.OrdinalIgnoreCase);

            public bool Matches(HistoryItem item) => string.Equals(item.Key, keyChoice, StringComparison.OrdinalIgnoreCase);

            public bool Matches(CodePageEntry item) => item.Value == screenChoice;
        }

        /// <summary>The port check's result, and the server it matches.</summary>
        private sealed class ModelHolder
        {
            public OperationResult Result = null!;

            public bool MatchesServer(AdapterInfo server) => server.Id == Result.Host;
        }

        /// <summary>The appearance values the host receives, in its own slots.</summary>
        public sealed class ConfigSet
        {
            public string Label01 { get; init; } = string.Empty;
            public string Label02 { get; init; } = string.Empty;
            public string Label03 { get; init; } = string.Empty;
            public string Label04 { get; init; } = string.Empty;
            public string Label05 { get; init; } = string.Empty;
            public string Label06 { get; init; } = string.Empty;
            public string Label07 { get; init; } = string.Empty;
            public string Label08 { get; init; } = string.Empty;
            public string Label09 { get; init; } = string.Empty;
            public string Label10 { get; init; } = string.Empty;
            public string Label11 { get; init; } = string.Empty;
            public string Label12 { get; init; } = string.Empty;
            public string Label13 { get; init; } = string.Empty;
            public string Label14 { get; init; } = string.Empty;
            public string Label15 { get; init; } = string.Empty;
            public string Label16 { get; init; } = string.Empty;
            public string Label17 { get; init; } = string.Empty;
            public string Label18 { get; init; } = string.Empty;
            public string Label19 { get; init; } = string.Empty;
            public string Label20 { get; init; } = string.Empty;
            public string Label22 { get; init; } = string.Empty;
            public string Label23 { get; init; } = string.Empty;
            public string Label24 { get; init; } = string.Empty;
            public string Label25 { get; init; } = string.Empty;
            public string Label26 { get; init; } = string.Empty;
            public string Label28 { get; init; } = string.Empty;
            public string Label29 { get; init; } = string.Empty;
            public string Label30 { get; init; } = string.Empty;
            public string Label32 { get; init; } = string.Empty;
            public string Label33 { get; init; } = string.Empty;
            public int Rank01 { get; init; }
            public int Rank02 { get; init; }
            public double Scale01 { get; init; }
            public double Scale02 { get; init; }
            public double Scale03 { get; init; }
            public double Scale04 { get; init; }
            public double Scale05 { get; init; }
            public double Scale06 { get; init; }
            public double Scale07 { get; init; }
            public double Scale08 { get; init; }
            public double Scale09 { get; init; }
            public double Scale10 { get; init; }
            public double Scale11 { get; init; }
            public double Scale12 { get; init; }
            public double Scale13 { get; init; }
            public double Scale14 { get; init; }
            public double Scale15 { get; init; }
            public double Scale16 { get; init; }
            public double Scale17 { get; init; }
            public double Scale18 { get; init; }
            public double Scale19 { get; init; }
            public double Scale20 { get; init; }
            public double Scale21 { get; init; }
            public double Scale22 { get; init; }
            public double Scale23 { get; init; }
            public double Scale24 { get; init; }
            public double Scale25 { get; init; }
            public double Scale26 { get; init; }
            public double Scale27 { get; init; }
            public double Scale28 { get; init; }
            public double Scale29 { get; init; }
            public double Scale30 { get; init; }
            public double Scale31 { get; init; }
            public double Scale32 { get; init; }
            public double Scale33 { get; init; }
            public double Scale34 { get; init; }
            public double Scale35 { get; init; }
            public double Scale36 { get; init; }
            public double Scale37 { get; init; }
            public double Scale38 { get; init; }
            public double Scale39 { get; init; }
            public double Scale40 { get; init; }
            public double Scale41 { get; init; }
            public double Scale42 { get; init; }
            public double Scale43 { get; init; }
            public double Scale44 { get; init; }
            public double Scale45 { get; init; }
            public double Scale46 { get; init; }
            public double Scale47 { get; init; }
            public double Scale48 { get; init; }
            public double Scale49 { get; init; }
            public double Scale50 { get; init; }
            public double Scale51 { get; init; }
            public double Scale52 { get; init; }
            public double Scale53 { get; init; }
            public double Scale54 { get; init; }
            public double Scale55 { get; init; }
            public double Scale56 { get; init; }
            public double Scale57 { get; init; }
            public double Scale58 { get; init; }
            public double Scale59 { get; init; }
            public double Scale60 { get; init; }
            public bool Flag01 { get; init; }
            public bool Flag02 { get; init; }
            public bool Flag03 { get; init; }
            public bool Flag04 { get; init; }
            public bool Flag05 { get; init; }
            public bool Flag06 { get; init; }
            public bool Flag07 { get; init; }
            public bool Flag08 { get; init; }
            public bool Flag09 { get; init; }
            public bool Flag10 { get; init; }
            public bool Flag11 { get; init; }
            public bool Flag12 { get; init; }
            public bool Flag13 { get; init; }
            public bool Flag14 { get; init; }
            public bool Flag15 { get; init; }
            public bool Flag16 { get; init; }
            public bool Flag17 { get; init; }
            public bool Flag18 { get; init; }
            public bool Flag19 { get; init; }
            public bool Flag20 { get; init; }
            public bool Flag21 { get; init; }
            public bool Flag22 { get; init; }
            public bool Flag23 { get; init; }
            public bool Flag24 { get; init; }
            public bool Flag25 { get; init; }
            public bool Flag26 { get; init; }
            public bool Flag27 { get; init; }
            public bool Flag28 { get; init; }
            public bool Flag30 { get; init; }
        }

        /// <summary>A processing preset: its number and its name.</summary>
        public sealed class ColumnItem
        {
            public ColumnItem(int value, string name)
            {
                Value = value;
                Name = name;
            }

            public int Value { get; }

            public string Name { get; }

            /// <summary>The first preset, the default one.</summary>
            public bool q041f669bf749 => Value == 0;

            public int GetValue() => Value;

            public int GetIndex() => Value;

            public override string ToString() => Name;
        }

        /// <summary>A channel: its name, renamed in the grid.</summary>
        public sealed class ChannelRow
        {
            public ChannelRow(string name)
            {
                Name = name;
            }

            public string Name { get; set; }

            public string qd720f61c8c5e => Name;

            public override string ToString() => Name;
        }

        /// <summary>One hour of the day in the hour filter.</summary>
        public sealed class SelectableItem : INotifyPropertyChanged
        {
            private bool isChecked;

            public SelectableItem(string label, int value)
            {
                Label = label;
                Value = value;
            }

            public event PropertyChangedEventHandler? PropertyChanged;

            public string Label { get; }

            public int Value { get; }

            public bool IsChecked
            {
                get => isChecked;
                set
                {
                    isChecked = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
                }
            }
        }

        /// <summary>One row of the storage usage table; the total row is flagged.</summary>
        public sealed class MetricRow
        {
            public string q99a52df3ff3d { get; init; } = string.Empty;
            public string q1f14a4b85048 { get; init; } = string.Empty;
            public string q65b6c828131c { get; init; } = string.Empty;
            public string q7a985c7d23c5 { get; init; } = string.Empty;
            public string q3c286ff325ef { get; init; } = string.Empty;
            public bool q840dc45b6752 { get; init; }
            public bool qc6c469e8c5bf { get; set; }
        }

        /// <summary>The background work and row tests the window hands to LINQ and Task.Run.</summary>
        private static class DelegateCache
        {
            public static class Predicates
            {
                /// <summary>The installed font families, and those in the program's own Fonts folder.</summary>
                public static (List<string>, List<string>) LoadFontNames()
                {
                    List<string> installed = Fonts.SystemFontFamilies.Select(family => family.Source).OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToList();
                    string folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Fonts");
                    List<string> bundled = System.IO.Directory.Exists(folder)
                        ? Fonts.GetFontFamilies(folder).Select(family => family.Source.Split('#').Last()).OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToList()
                        : new List<string>();
                    return (installed, bundled);
                }

                public static bool IsRowChecked(MetricRow row) => row.qc6c469e8c5bf;

                public static string GetRowKey(MetricRow row) => row.q99a52df3ff3d;
            }
        }

        /// <summary>Types the window declares fields of and does not use further.</summary>
        public sealed class ItemActivatedArgs { }

        public sealed class ChangeArgs { }

        public sealed class CommandArgs { }

        public sealed class ServiceResponse { }

        public sealed class Document { }

        public sealed class Connection { }

        public sealed class EntryItem { }

        public sealed class ColumnItem2 { }
    }
}
