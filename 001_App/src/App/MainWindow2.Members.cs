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
                Opacity = settings == null ? 1.0 : ChartMetrics.eqm(settings.qefb52e7172b7),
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

        private void anvg(string text)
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
            // The capture devices, each offered on the listening port.
            List<AdapterInfo> adapters = NetworkProbe.GetCaptureDevices(settings, false).Select(device => new AdapterInfo { Id = device.Name, Port = (ushort)Math.Clamp(settings.ListenPort, 0, ushort.MaxValue) }).ToList();
            MainWindow5 window = new(settings, adapters)
            {
                Owner = this,
                NodeFactory = ListRunningPrograms,
                ValueProvider = ScanStorage,
                PageLoader = (useIpv6, port) => NetworkProbe.RunProbeLoopAsync(settings, adapters.Select(adapter => new AdapterInfo { Id = adapter.Id, Port = (ushort)Math.Clamp(port, 0, ushort.MaxValue) }).ToList(), WriteLog, _ => { }, useIpv6, CancellationToken.None),
            };
            window.ShowDialog();
            configStore.Save(settings);
            RefreshStatusFlags();
        }

        private void OnHistoryClick(object sender, RoutedEventArgs e)
        {
            historyWindow = ToggleWindow(historyWindow, () => new LogViewerWindow(ZoneCatalog.pgn(settings?.qcd17de8832bc)), () => historyWindow = null);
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
                ResetAll2,
                level =>
                {
                    hasLevel = level > 0;
                    activeLevel2 = level;
                    settings.Report.Level = level;
                    configStore.andb(settings);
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
                inspector.SetServerUrl(Authorizer.mgv(ZoneCatalog.pgn(settings.qcd17de8832bc), settings.q7a7f131fbc9b.qc9d55d47050c));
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
            configStore.andb(settings);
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
            Dispatcher.BeginInvoke(new Action(() => DispatchNotification(title, message, BuildMessageOptions(), null, Localization.amsh(StringTable.obq(-943428378)), null)));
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
            global::WindowPlacement.eow(window, global::WindowPlacement.eow(look), global::WindowPlacement.epo(look), global::WindowPlacement.akdw(look), global::WindowPlacement.eqm(look));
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
            configStore.andb(settings);
            UpdateTimerState();
        }

        /// <summary>The schedule editor reports a failed entry.</summary>
        private void OnAlertError(ErrorInfo error)
        {
            WriteLog($"{error.Name}: {error.Description} ({error.Slot}) {error.Note}");
            DispatchNotification(string.IsNullOrWhiteSpace(error.Name) ? Title : error.Name, error.Description, BuildMessageOptions(), null, Localization.amsh(StringTable.obq(-943428378)), error.Note);
        }

        /// <summary>
        /// Brings a profile up to date: sections that an older or first save lacks are created, so
        /// the steps after it can read them. Returns whether anything was added.
        /// </summary>
        private bool tmm(AppSettings? profile, bool firstRun)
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
            System.IO.DirectoryInfo root = new(StoragePaths.ioc());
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
