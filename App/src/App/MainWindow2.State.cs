using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Sample = PlayerProfile;

namespace App
{
    /// <summary>
    /// The main window's state: what its other parts read and write.
    /// </summary>
    public sealed partial class MainWindow2
    {
        // The panel and tool keys, in default order; FindTopBorder, FindBottomBorder,
        // FindPanelBorder and CreateToolItem map them to their elements.
        private static readonly string[] topPanelDefaults = { StringTable.Get(-943354644), StringTable.Get(-943343805), StringTable.Get(-943343750), StringTable.Get(-943357103) };
        private static readonly string[] bottomPanelDefaults = { StringTable.Get(-943355205), StringTable.Get(-943354496), StringTable.Get(-943354480), StringTable.Get(-943343993) };
        private static readonly string[] primaryPanelNames = { StringTable.Get(-943355205), StringTable.Get(-943343768), StringTable.Get(-943354644), StringTable.Get(-943343793), StringTable.Get(-943343778), StringTable.Get(-943343805) };
        internal static readonly string[] toolNames = { StringTable.Get(-943354808), StringTable.Get(-943357039), StringTable.Get(-943357103), StringTable.Get(-943356989) };

        // The same defaults as SceneSettings' lists.
        private static readonly double[] topColumnDefaults = { 3, 3, 3 };
        private static readonly double[] topRowDefaults = { 1, 1 };
        private static readonly double[] bottomColumnDefaults = { 4, 3, 3 };
        private static readonly double[] bottomRowDefaults = { 3, 7 };
        private static readonly double[] defaultToolColumnWeights = { 1, 1, 1, 1 };
        private static readonly double[] defaultPanelColumnWeights = { 4, 3, 3 };
        private static readonly double[] defaultPanelRowWeights = { 2, 3 };

        private readonly object syncLock = new();
        private readonly ConfigStore configStore = new();
        // Null until the start-up flow loads the saved profile (SaveSettingAsync, LoadProfile).
        private AppSettings settings = null!;

        private readonly DispatcherTimer refreshTimer = new() { Interval = TimeSpan.FromSeconds(1) };
        private readonly DispatcherTimer countdownTimer = new() { Interval = TimeSpan.FromMilliseconds(200) };
        private readonly DispatcherTimer warningTimer = new() { Interval = TimeSpan.FromSeconds(5) };
        private readonly DispatcherTimer panelTimer = new() { Interval = TimeSpan.FromMilliseconds(250) };
        private readonly DispatcherTimer pollTimer = new() { Interval = TimeSpan.FromSeconds(2) };

        // Layout.
        private readonly List<string> topOrder = new();
        private readonly List<string> bottomOrder = new();
        private readonly List<string> panelOrder = new();
        private readonly ObservableCollection<TabHeader> pageItems = new();
        private string? pendingToolDrag;
        private string? toolDragSource;
        private Point toolDragStartPoint;
        private bool toolDropAccepted;
        private string? pendingPanelDrag;
        private string? panelDragSource;
        private Point panelDragStartPoint;
        private bool panelDropAccepted;
        private double baseMinWidth;
        private double baseMinHeight;
        private ConnectionState connectionState;

        // Windows this one opens or drives.
        private CountdownOverlayWindow? audioWindow;
        private OverlayWindow? chartView;
        private MainWindow9? activeSink;
        private InspectorWindow? trendPanel;
        private MainWindow6? configWindow2;
        private TimelineWindow? browserWindow;
        private ScheduleWindow? alertWindow;
        private MainWindow3? linkListWindow;
        private FilePathWindow? statusView;
        private readonly Dictionary<uint, OverlayWindow2> detailWindows = new();
        // Backing lists of the view's bound collections.
        private readonly ObservableCollection<AccentStyle> firstGroupItems = new();
        private readonly ObservableCollection<AccentStyle> secondGroupItems = new();
        private readonly ObservableCollection<AccentStyle> thirdGroupItems = new();
        private readonly ObservableCollection<AccentStyle> fourthGroupItems = new();
        private readonly ObservableCollection<AccentStyle> leftItems = new();
        private readonly ObservableCollection<AccentStyle> rightItems = new();
        private readonly ObservableCollection<MapLabel> mapLabels = new();
        private readonly ObservableCollection<LabelOptions> reminders = new();
        private readonly ObservableCollection<NotificationItem> summaryItems = new();
        private readonly ObservableCollection<AlertItem> alertItems = new();
        private readonly ObservableCollection<HostItem> hostItems = new();
        private readonly ObservableCollection<ChannelEntry> chartSeries = new();
        private readonly ObservableCollection<ChannelOptions> legendItems = new();
        private readonly ObservableCollection<DiagnosticEntry> listEntries = new();
        private readonly ObservableCollection<StyleOptions> summaryRows = new();
        private readonly ObservableCollection<DetailRow> detailRows = new();
        private readonly ObservableCollection<EventEntry> listRows = new();
        private readonly ObservableCollection<ThemedShellWindow.TileItem> history = new();
        private readonly ObservableCollection<ColumnOption> sampleOptions = new();
        private readonly ObservableCollection<ColumnOption> channelOptions = new();
        private uint? savedPrimary;
        private uint? savedSecondary;

        // The links window's items: keyed ones, or the single one when there are none.
        private readonly Dictionary<uint, Sample> linkItems = new();
        private Sample? linkItem;
        // The schedule editor's catalog, and the items whose names the editor's target path takes.
        private Catalog4? catalog;
        private readonly Dictionary<uint, RenderSettings> channels = new();
        private RenderSettings? fallbackEntry;
        private PatchSource? entrySource;

        // Selection and refresh state.
        private uint? selectedId;
        private uint lastSelectedId;
        private bool pendingRefresh;
        private DateTime lastIndexAt;
        private DateTime lastCheck;
        private bool isBusy;
        private bool isAutoRefresh = true;
        private bool keepPolling;
        private int busyCounter;
        private bool keepOnTop;
        private bool isClosing2;
    }
}
