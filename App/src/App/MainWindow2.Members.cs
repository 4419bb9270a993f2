using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// The main window's shared helpers: notifications, the log, child-window tracking and the
    /// saved tool-window bounds.
    /// </summary>
    public sealed partial class MainWindow2
    {
        private ToastWindow? toastWindow;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shows a toast; a null options object takes the defaults, and a detail line, when given,
        /// follows the message.
        /// </summary>
        private void DispatchNotification(string title, string message, MessageOptions? options, string? iconData, string fallbackLabel, string? detail)
        {
            options ??= BuildMessageOptions();
            string text = string.IsNullOrEmpty(detail) ? message : message + Environment.NewLine + detail;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                toastWindow ??= new ToastWindow();
                toastWindow.Show(title, text, options.Duration, options.Scale, options.BackgroundOpacity, options.Opacity, iconData ?? string.Empty, fallbackLabel);
            }));
        }

        private MessageOptions BuildMessageOptions()
        {
            return new MessageOptions
            {
                Scale = ChartMetrics.GetTextScale(SelectedScale ?? settings?.DisplayScale),
                Opacity = settings == null ? 1.0 : ChartMetrics.GetOpacity(settings.qefb52e7172b7),
            };
        }

        private void WriteLog(string text)
        {
            Trace.WriteLine($"{DateTime.Now:O} {text}");
        }

        private void AppendLog(string text)
        {
            WriteLog(text);
        }

        private void LogMessage(string text)
        {
            WriteLog(text);
        }

        /// <summary>
        /// Runs onClosed once the child window has closed.
        /// </summary>
        private static void TrackChildWindow(Window window, Action onClosed)
        {
            window.Closed += (_, _) => onClosed();
        }

        /// <summary>
        /// Places a tool window at its saved bounds before it is shown, and saves its bounds back
        /// when it closes.
        /// </summary>
        private void ApplyWindowSettings(Window window, RenderOptions3? saved)
        {
            if (saved == null)
            {
                return;
            }
            if (saved.HasBounds)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = saved.Left;
                window.Top = saved.Top;
                window.Width = saved.Width;
                window.Height = saved.Height;
            }
            window.Closing += (_, _) =>
            {
                if (window.WindowState == WindowState.Normal)
                {
                    saved.Left = window.Left;
                    saved.Top = window.Top;
                    saved.Width = window.ActualWidth;
                    saved.Height = window.ActualHeight;
                    saved.HasBounds = true;
                    configStore.Save(settings);
                }
            };
        }

        /// <summary>
        /// Puts a shown window back at its saved bounds; without saved bounds only a forced call
        /// centres it on the main window.
        /// </summary>
        private void RestoreWindowSettings(Window window, RenderOptions3? saved, bool force)
        {
            if (saved != null && saved.HasBounds)
            {
                window.Left = saved.Left;
                window.Top = saved.Top;
                window.Width = saved.Width;
                window.Height = saved.Height;
            }
            else if (force)
            {
                window.Left = Left + (ActualWidth - window.ActualWidth) / 2;
                window.Top = Top + (ActualHeight - window.ActualHeight) / 2;
            }
        }

        /// <summary>
        /// The game folder of the chosen region. Fails with a message when it is not there.
        /// </summary>
        private bool TryGetActivation(out string folder, out string error)
        {
            folder = TextFormatter.lvy(settings?.qcd17de8832bc);
            if (!string.IsNullOrWhiteSpace(folder) && Directory.Exists(folder))
            {
                error = string.Empty;
                return true;
            }
            error = $"Game folder not found: {folder}";
            return false;
        }

        private ThemedShellWindow? stylesWindow;
        private LogViewerWindow? historyWindow;

        public double BottomPanelHeight
        {
            get;
            private set
            {
                field = value;
                RaisePropertyChanged(nameof(BottomPanelHeight));
            }
        }

        public Visibility OverviewVisibility
        {
            get;
            private set
            {
                field = value;
                RaisePropertyChanged(nameof(OverviewVisibility));
            }
        }

        /// <summary>A scale chosen in this session; null follows the settings.</summary>
        public double? SelectedScale
        {
            get;
            set
            {
                field = value;
                RaisePropertyChanged(nameof(SelectedScale));
            }
        }

        private Brush GetBrush(string key)
        {
            return TryFindResource(key) as Brush ?? Brushes.Transparent;
        }

        /// <summary>Closes an open window, or creates and shows it. Returns the open window or null.</summary>
        private T? ToggleWindow<T>(T? window, Func<T> create, Action onClosed) where T : Window
        {
            if (window != null && window.IsLoaded)
            {
                window.Close();
                RefreshStatusFlags();
                return null;
            }
            window = create();
            TrackChildWindow(window, () =>
            {
                onClosed();
                RefreshStatusFlags();
            });
            window.Show();
            window.Topmost = keepOnTop;
            window.Activate();
            RefreshStatusFlags();
            return window;
        }

        // The top panels' buttons.
        private void OnOpenStylesClick(object sender, RoutedEventArgs e)
        {
            stylesWindow = ToggleWindow(stylesWindow, () => new ThemedShellWindow(() => history.ToList()), () => stylesWindow = null);
            if (stylesWindow != null)
            {
                ApplyReportSettings(stylesWindow, null);
            }
        }

        private void OnOpenSettingsClick(object sender, RoutedEventArgs e)
        {
            // The capture devices (IPv4), each offered on the listening port; none when the capture
            // library can't list them.
            List<AdapterInfo> adapters;
            try
            {
                adapters = NetworkProbe.GetCaptureDevices(settings, false).Select(device => new AdapterInfo { Id = device.Name, Port = (ushort)Math.Clamp(settings.ListenPort, 0, ushort.MaxValue) }).ToList();
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message);
                adapters = new List<AdapterInfo>();
            }
            MainWindow5 window = new(settings, adapters)
            {
                Owner = this,
                NodeFactory = ListRunningPrograms,
                ValueProvider = ScanStorage,
                // The check detects the port on the listed devices, which are IPv4 ones.
                PageLoader = (detect, port) => NetworkProbe.RunProbeLoopAsync(settings, adapters.Select(adapter => new AdapterInfo { Id = adapter.Id, Port = (ushort)Math.Clamp(port, 0, ushort.MaxValue) }).ToList(), WriteLog, _ => { }, false, CancellationToken.None),
            };
            window.CommandRequested += options => settings.Options = options;
            window.SettingsSnapshot += ApplySettingsSnapshot;
            window.StatusChanged += configStore.Save;
            window.ConnectionChanged += preferences =>
            {
                settings.Preferences = preferences;
                RequestPanelRefresh(true);
            };
            window.RefreshRequested += () => ApplySettingsWindow(window);
            window.WindowClosed += window.Close;
            window.ShowDialog();
            ApplySettingsWindow(window);
        }

        /// <summary>
        /// The settings window's choices are saved, the tool columns take its order and the capture
        /// restarts on the chosen device and port.
        /// </summary>
        private void ApplySettingsWindow(MainWindow5 window)
        {
            window.WriteSettings();
            AnyTrue(settings.Layout!.Tags);
            configStore.Save(settings);
            _ = ToggleAsync(true);
            RefreshStatusFlags();
        }

        /// <summary>The settings window's appearance values go back to the placement it loads them from.</summary>
        private void ApplySettingsSnapshot(MainWindow5.ConfigSet snapshot)
        {
            PlacementSettings placement = settings.Placement;
            placement.Profile = snapshot.Label01;
            placement.OptionOne = snapshot.Label02;
            placement.OptionTwo = snapshot.Label04;
            placement.OptionThree = snapshot.Label05;
            placement.OptionFour = snapshot.Label06;
            placement.OptionFive = snapshot.Label07;
            placement.OptionSix = snapshot.Label08;
            placement.OptionSeven = snapshot.Label09;
            placement.OptionEight = snapshot.Label17;
            placement.OptionNine = snapshot.Label23;
            placement.OptionTen = snapshot.Label24;
            placement.OptionEleven = snapshot.Label25;
            placement.OptionTwelve = snapshot.Label26;
            placement.OptionThirteen = snapshot.Label10;
            placement.OptionFourteen = snapshot.Label32;
            placement.OptionFifteen = snapshot.Label19;
            placement.OptionSixteen = snapshot.Label11;
            placement.OptionSeventeen = snapshot.Label12;
            placement.OptionEighteen = snapshot.Label13;
            placement.OptionNineteen = snapshot.Label14;
            placement.OptionTwenty = snapshot.Label15;
            placement.OptionTwentyOne = snapshot.Label16;
            placement.OptionTwentyTwo = snapshot.Label18;
            placement.OptionTwentyThree = snapshot.Label22;
            placement.OptionTwentyFour = snapshot.Label20;
            placement.OptionTwentyFive = snapshot.Label28;
            placement.OptionTwentySix = snapshot.Label29;
            placement.Text1 = snapshot.Label30;
            placement.Text2 = snapshot.Label33;
            placement.Measure3 = snapshot.Scale01;
            placement.Measure4 = snapshot.Scale03;
            placement.Measure5 = snapshot.Scale04;
            placement.Measure6 = snapshot.Scale05;
            placement.Measure7 = snapshot.Scale06;
            placement.Measure8 = snapshot.Scale07;
            placement.Measure9 = snapshot.Scale08;
            placement.Measure10 = snapshot.Scale45;
            placement.Measure11 = snapshot.Scale47;
            placement.Measure12 = snapshot.Scale46;
            placement.Measure13 = snapshot.Scale48;
            placement.Measure14 = snapshot.Scale49;
            placement.Measure15 = snapshot.Scale50;
            placement.Measure16 = snapshot.Scale54;
            placement.Flag19 = snapshot.Flag05;
            placement.Flag20 = snapshot.Flag06;
            placement.Flag21 = snapshot.Flag07;
            placement.Flag22 = snapshot.Flag08;
            placement.Flag23 = snapshot.Flag09;
            placement.Flag24 = snapshot.Flag10;
            placement.Flag25 = snapshot.Flag11;
            placement.Flag26 = snapshot.Flag30;
            placement.Flag27 = snapshot.Flag12;
            placement.Flag28 = snapshot.Flag13;
            placement.Flag29 = snapshot.Flag14;
            placement.IsOption14 = snapshot.Flag15;
            placement.IsOption15 = snapshot.Flag16;
            placement.IsOption16 = snapshot.Flag17;
            placement.IsOption17 = snapshot.Flag18;
            placement.IsOption18 = snapshot.Flag19;
            placement.Flag30 = snapshot.Flag21;
            placement.IsBusy2 = snapshot.Flag22;
            placement.Flag31 = snapshot.Flag20;
            placement.Flag32 = snapshot.Flag23;
            placement.Flag33 = snapshot.Flag24;
            placement.Flag34 = snapshot.Flag25;
            placement.Measure57 = snapshot.Scale09;
            placement.Measure58 = snapshot.Scale13;
            placement.Measure59 = snapshot.Scale14;
            placement.Measure60 = snapshot.Scale15;
            placement.Measure61 = snapshot.Scale16;
            placement.Measure62 = snapshot.Scale17;
            placement.Measure63 = snapshot.Scale18;
            placement.Measure64 = snapshot.Scale19;
            placement.Measure65 = snapshot.Scale21;
            placement.Measure66 = snapshot.Scale20;
            placement.Measure67 = snapshot.Scale51;
            placement.Measure68 = snapshot.Scale57;
            placement.Measure69 = snapshot.Scale22;
            placement.Measure70 = snapshot.Scale58;
            placement.Measure71 = snapshot.Scale23;
            placement.Measure72 = snapshot.Scale24;
            placement.Measure73 = snapshot.Scale25;
            placement.Measure74 = snapshot.Scale26;
            placement.Measure75 = snapshot.Scale27;
            placement.Measure76 = snapshot.Scale28;
            placement.Measure77 = snapshot.Scale29;
            placement.Measure78 = snapshot.Scale30;
            placement.Measure79 = snapshot.Scale32;
            placement.Measure80 = snapshot.Scale31;
            placement.Measure81 = snapshot.Scale52;
            placement.Measure82 = snapshot.Scale55;
            placement.Measure83 = snapshot.Scale33;
            placement.Measure84 = snapshot.Scale59;
            placement.Measure85 = snapshot.Scale34;
            placement.Measure86 = snapshot.Scale35;
            placement.Measure87 = snapshot.Scale36;
            placement.Measure88 = snapshot.Scale37;
            placement.Measure89 = snapshot.Scale38;
            placement.Measure90 = snapshot.Scale39;
            placement.Measure91 = snapshot.Scale40;
            placement.Measure92 = snapshot.Scale41;
            placement.Measure93 = snapshot.Scale43;
            placement.Measure94 = snapshot.Scale42;
            placement.Measure95 = snapshot.Scale53;
            placement.Measure96 = snapshot.Scale56;
            placement.Measure97 = snapshot.Scale44;
            placement.Measure98 = snapshot.Scale60;
            configStore.Save(settings);
        }

        private void OnHistoryClick(object sender, RoutedEventArgs e)
        {
            historyWindow = ToggleWindow(historyWindow, () => new LogViewerWindow(ZoneCatalog.Find(settings?.qcd17de8832bc)), () => historyWindow = null);
        }

        private void OnOpenDetailsClick(object sender, RoutedEventArgs e)
        {
            ShowDetailsDialog();
        }

        // The bottom panels' buttons.
        private void OnTimerClick(object sender, RoutedEventArgs e)
        {
            // An overlay hidden by its own hide button shows again rather than closing.
            if (audioWindow != null && audioWindow.IsLoaded && !audioWindow.IsVisible)
            {
                audioWindow.Show();
                return;
            }
            audioWindow = ToggleWindow(audioWindow, () => WireCountdownOverlay(new CountdownOverlayWindow()), () => audioWindow = null);
            if (audioWindow != null)
            {
                ApplyReportSettings(audioWindow, null);
            }
        }

        private void ToggleOptionsWindow(object sender, RoutedEventArgs e)
        {
            chartView = ToggleWindow(chartView, () => WireChartView(new OverlayWindow()), () => chartView = null);
            if (chartView != null)
            {
                ApplyReportSettings(chartView, null);
                RequestPanelRefresh(true);
            }
        }

        private void ToggleTimeline(object sender, RoutedEventArgs e)
        {
            activeSink = ToggleWindow(activeSink, () => new MainWindow9(
                settings.HostName,
                ResetCountdownState,
                level =>
                {
                    hasLevel = level > 0;
                    activeLevel2 = level;
                    settings.Report.Level = level;
                    configStore.Save(settings);
                    RequestPanelRefresh(true);
                },
                id => SelectedPageId = id,
                id => SelectedViewId = id,
                FocusRow,
                (start, end, peak) => RequestPanelRefresh(true),
                () => _ = ToggleAsync(false),
                visible => RefreshStatusFlags()), () => activeSink = null);
        }

        private void OnOpenPanelClicked(object sender, RoutedEventArgs e)
        {
            trendPanel = ToggleWindow(trendPanel, () =>
            {
                InspectorWindow inspector = new();
                inspector.SetServerUrl(Authorizer.ResolveAddress(ZoneCatalog.Find(settings.qcd17de8832bc), settings.q7a7f131fbc9b.qc9d55d47050c));
                return inspector;
            }, () => trendPanel = null);
        }

        /// <summary>The toolbar and status views follow which windows are open.</summary>
        private void RefreshStatusFlags()
        {
            RefreshStatusViews();
            RefreshButtons();
        }

        private void RefreshButtons()
        {
            RaisePropertyChanged(nameof(CanSubmit));
        }

        private void RequestRedraw()
        {
            InvalidateVisual();
        }

        /// <summary>A name without a trailing " (n)" count.</summary>
        private static string StripSuffix(string? name)
        {
            string text = (name ?? string.Empty).Trim();
            int open = text.LastIndexOf(" (", StringComparison.Ordinal);
            return open > 0 && text.EndsWith(')') ? text[..open].TrimEnd() : text;
        }

        private void SelectItem(uint id)
        {
            selectedId = id;
            RequestPanelRefresh(true);
        }

        /// <summary>
        /// A picked grid row selects its unit and is kept as the unit's pick. In the all-units view
        /// the row's display id is hashed from unit and process; the unit's own view shows the
        /// process id.
        /// </summary>
        private void FocusRow(uint id)
        {
            uint unit = GetOwnerId(id);
            lock (syncLock)
            {
                durations2[unit] = unit == selectedId.GetValueOrDefault() ? id : GetRemappedId(id);
            }
            SelectedPageId = unit;
        }

        private void SetHistoryWindow(uint id)
        {
            lastSelectedId = id;
            RequestPanelRefresh(true);
        }

        // The view states' refreshes.
        private void UpdateSummary(bool force)
        {
            RequestPanelRefresh(force);
        }

        private void UpdateView(bool force)
        {
            pendingRefresh = false;
            RequestPanelRefresh(force);
        }

        private void Refresh(DateTime utcNow)
        {
            lastIndexAt = utcNow;
            RefreshStatusViews();
        }

        private void UpdateGroupLists()
        {
            AnyTrue(pageItems.Select(item => item.Header).ToList());
        }

        private void AfterGroupListsUpdated()
        {
            SyncPanelHeights();
        }

        private void ThrottledRefresh()
        {
            if (!panelTimer.IsEnabled)
            {
                panelTimer.Start();
            }
        }

        /// <summary>Replaces the settings with the given ones, or the defaults, saves them and lays the window out again.</summary>
        private void ResetSettings(AppSettings? source)
        {
            settings = source ?? new AppSettings();
            configStore.Save(settings);
            ApplySavedLayout();
            RefreshStatusFlags();
        }

        /// <summary>Lays out the panel grids and tool tabs from the saved layout.</summary>
        private void ApplySavedLayout()
        {
            SceneSettings layout = settings.Layout ??= new SceneSettings();
            ApplyTopLayout(layout.Keys, layout.Depths, layout.Offsets);
            ApplyBottomLayout(layout.Names, layout.Sizes, layout.Ranges);
            ReloadPanelLayout(layout.Aliases, layout.Widths, layout.Heights);
            AnyTrue(layout.Tags);
            ApplyColumnWidths(layout.Weights);
        }

        private void ReportStatus(string text)
        {
            WriteLog(text);
        }

        /// <summary>The scan window's status reports become notifications.</summary>
        private void HandleConfigCommand(string title, string message)
        {
            Dispatcher.BeginInvoke(new Action(() => DispatchNotification(title, message, BuildMessageOptions(), null, Localization.Translate(StringTable.obq(-943428378)), null)));
        }

        private void OnConfigWindowClosed(object? sender, EventArgs e)
        {
            configWindow2 = null;
            RefreshStatusFlags();
        }

        private void OnLinkListWindowClosed(object? sender, EventArgs e)
        {
            linkListWindow = null;
            RefreshStatusFlags();
        }

        private void OnBrowserItemSelected(ulong id)
        {
            Dispatcher.BeginInvoke(new Action(() => SelectedPageId = (uint)id));
        }

        /// <summary>The editor's window takes the tool windows' look.</summary>
        private static void ApplyLayoutToAlert(Window window, CaptureOptions2 look)
        {
            global::WindowPlacement.eow(window, global::WindowPlacement.eow(look), global::WindowPlacement.epo(look), global::WindowPlacement.akdw(look), global::WindowPlacement.GetOpacity(look));
            global::WindowPlacement.eow(window, global::WindowPlacement.akfd(look), global::WindowPlacement.akgd(look), global::WindowPlacement.eox(look));
        }

        // The swap handlers' closures: a pair of panel names and matchers for FindIndex.
        private sealed class PathPair
        {
            public string source;

            public string destination;

            public bool MatchesSource(string name) => name == source;

            public bool MatchesDestination(string name) => name == destination;
        }

        private sealed class PairHolder
        {
            public string First;

            public string Second;

            public bool MatchesFirst(string name) => name == First;

            public bool MatchesSecond(string name) => name == Second;
        }

        /// <summary>The schedule editor saved its export settings.</summary>
        private void OnExportSettingsChanged(ExportSettings export)
        {
            if (settings == null)
            {
                return;
            }
            settings.euh(export);
            configStore.Save(settings);
            UpdateTimerState();
        }

        /// <summary>The schedule editor reports a failed entry.</summary>
        private void OnAlertError(ErrorInfo error)
        {
            WriteLog($"{error.Name}: {error.Description} ({error.Slot}) {error.Note}");
            DispatchNotification(string.IsNullOrWhiteSpace(error.Name) ? Title : error.Name, error.Description, BuildMessageOptions(), null, Localization.Translate(StringTable.obq(-943428378)), error.Note);
        }

        /// <summary>
        /// Brings a profile up to date: sections that an older or first save lacks are created, so
        /// the steps after it can read them. Returns whether anything was added.
        /// </summary>
        private bool FillMissingSections(AppSettings? profile, bool firstRun)
        {
            if (profile == null)
            {
                return false;
            }
            bool changed = firstRun;
            if (profile.Layout == null)
            {
                profile.Layout = new SceneSettings();
                changed = true;
            }
            if (profile.Report == null)
            {
                profile.Report = new ReportSettings();
                changed = true;
            }
            if (profile.Server == null)
            {
                profile.Server = new ServerSettings();
                changed = true;
            }
            if (profile.qefb52e7172b7 == null)
            {
                profile.qefb52e7172b7 = new CaptureOptions2();
                changed = true;
            }
            return changed;
        }

        /// <summary>Opens a document given on the command line in the note editor.</summary>
        public void aezl(string path)
        {
            OpenInNoteEditor(path);
        }

        /// <summary>The note editor's part (MainWindow2.NoteEditor.cs) joins the build with the editor.</summary>
        partial void OpenInNoteEditor(string path);

        /// <summary>An enabled handler keeps the status poll running.</summary>
        private static bool IsActiveDescriptor(StateSnapshot handler)
        {
            return handler.Enabled;
        }

        public MainWindow2()
        {
            InitializeComponent();
            DataContext = this;
            baseMinWidth = MinWidth;
            baseMinHeight = MinHeight;
            // The keys the panels, buttons and splitters answer to come from the string table.
            Border[] top = { TopPanel1, TopPanel2, TopPanel3, TopPanel4 };
            Border[] bottom = { BottomPanel1, BottomPanel2, BottomPanel3, BottomPanel4 };
            Border[] primary = { panelBorder1, panelBorder2, panelBorder3, panelBorder4, panelBorder5, panelBorder6 };
            for (int i = 0; i < top.Length; i++)
            {
                top[i].Tag = topPanelDefaults[i];
                bottom[i].Tag = bottomPanelDefaults[i];
            }
            for (int i = 0; i < primary.Length; i++)
            {
                primary[i].Tag = primaryPanelNames[i];
            }
            TopSplitter1.Tag = StringTable.Get(-943438933);
            TopSplitter2.Tag = StringTable.Get(-943438921);
            TopSplitter3.Tag = StringTable.Get(-943439726);
            BottomSplitter1.Tag = StringTable.Get(-943439710);
            BottomSplitter2.Tag = StringTable.Get(-943439695);
            BottomSplitter3.Tag = StringTable.Get(-943439676);
            refreshTimer.Tick += (_, _) =>
            {
                if (activeSink != null && activeSink.IsLoaded)
                {
                    RefreshGrid(activeSink, true);
                }
                if (audioWindow != null && audioWindow.IsLoaded)
                {
                    RefreshListView(audioWindow);
                }
            };
            countdownTimer.Tick += (_, _) => CompleteCountdown();
            warningTimer.Tick += (_, _) => CheckWarningTimer();
            panelTimer.Tick += (_, _) => RefreshPanels();
            pollTimer.Tick += (_, _) => RefreshStatus();
            Loaded += (_, _) => RunStartupFlow();
            SizeChanged += (_, _) =>
            {
                ClampToMinimumSize();
                UpdateRoundedClip();
            };
            Closing += (_, _) =>
            {
                isClosing2 = true;
                UpdateTimerState();
                refreshTimer.Stop();
                panelTimer.Stop();
            };
            // The toast is only hidden between messages; left open it would keep the program running.
            Closed += (_, _) => toastWindow?.Close();
        }

        /// <summary>The settings window's program picker lists the programs running now.</summary>
        private static ItemPickerWindow.LookupResult ListRunningPrograms()
        {
            List<ItemPickerWindow.CandidateItem> items = new();
            foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
            {
                using (process)
                {
                    try
                    {
                        items.Add(new ItemPickerWindow.CandidateItem { Id = (uint)process.Id, Name = process.ProcessName, Detail = process.MainWindowTitle });
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
            return new ItemPickerWindow.LookupResult { IsAvailable = true, Items = items.OrderBy(item => item.Name, StringComparer.OrdinalIgnoreCase).ToList() };
        }

        /// <summary>The settings window's storage report: the program's folders and the space left on their drive.</summary>
        private static Workspace ScanStorage()
        {
            System.IO.DirectoryInfo root = new(StoragePaths.GetSettingsFolder());
            List<ScanItem> items = new();
            long used = 0;
            foreach (System.IO.DirectoryInfo folder in root.EnumerateDirectories())
            {
                System.IO.FileInfo[] files = folder.GetFiles("*", System.IO.SearchOption.AllDirectories);
                long size = files.Sum(file => file.Length);
                used += size;
                items.Add(new ScanItem(folder.FullName, folder.Name, files.Length, size, files.Length == 0 ? 0 : files.Max(file => file.Length), folder.GetDirectories("*", System.IO.SearchOption.AllDirectories).Length));
            }
            long free = new System.IO.DriveInfo(root.Root.FullName).AvailableFreeSpace;
            return new Workspace(items, used, free);
        }

        // The game-folder patch's buttons.
        private void OnInstallPatchClicked(object sender, RoutedEventArgs e)
        {
            InstallPatch();
        }

        private void OnUninstallPatchClicked(object sender, RoutedEventArgs e)
        {
            UninstallPatch();
        }

        private void OnDeleteLocalCopyClicked(object sender, RoutedEventArgs e)
        {
            DeleteLocalCopy();
        }
    }
}
