using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace App;

/// <summary>
/// MainWindow9's state, its view's fields, the handlers its Connect wires and the calls its host
/// (MainWindow2's activeSink) makes.
/// </summary>
public sealed partial class MainWindow9
{
	private bool contentLoaded;
	private Border headerBorder;
	private Canvas chartCanvas;
	private Button closeButton;
	private MenuItem exportMenuItem;
	private MenuItem importMenuItem;
	private Button refreshButton;
	private ScrollViewer contentScroller;
	private ToggleButton LevelButton0;
	private ToggleButton LevelButton1;
	private ToggleButton LevelButton2;
	private ToggleButton LevelButton3;
	private WrapPanel channelPanel;
	private Border legendBorder;
	private WrapPanel bucketPanel;
	private Border summaryBorder;
	private ListBox summaryList;
	private ListBox detailList;
	private Canvas ChartCanvas;
	private Border TooltipBorder;
	private TextBlock TooltipText;
	private TextBlock emptyMessage;
	private TextBlock statusText;
	private DataGrid recordGrid;
	private DataGridTextColumn recordColumn;
	private DataGrid markerGrid;
	private DataGridTextColumn markerColumn;
	private Border footerBorder;
	private TextBlock footerText;

	private PropertyChangedEventHandler propertyChangedHandler;
	private readonly Action onReset;
	private readonly Action<int> onLevelChanged;
	private readonly Action<uint> codeSelectedHandler;
	private readonly Action<uint> itemIdChangedHandler;
	private readonly Action<uint> focusHandler;
	private readonly Action<DateTime?, DateTime?, long?> rangeChangedHandler;
	private readonly Action stopHandler;
	private readonly Action<bool> onLogVisibilityChanged;

	private readonly List<PlayerProfile> entryList = new List<PlayerProfile>();
	private List<PendingItem> pendingRequests = new List<PendingItem>();
	private MainWindow3 filter;
	private MainWindow chartWindow;
	private StatisticsModel hoveredChannel;
	private int? axisMinimum;
	private int? axisMaximum;
	private int? cursorIndex;
	private Point cursorPosition;
	private bool isMuted;
	private DateTime lastRefresh = DateTime.MinValue;
	private DateTime lastSelection = DateTime.MinValue;
	private int refreshPending;
	private int pageIndex;
	private DateTime? rangeStart;
	private DateTime? rangeEnd;
	private double availableWidth;
	private double bucketPanelWidth;
	private DateTime lastSeenUtc = DateTime.MinValue;
	private bool isDragging;
	private bool isResizing;
	private bool isSelecting;
	private bool isRefreshing;
	private uint defaultRecordId;
	private uint defaultOptionId;

	private string hostName;
	private string totalText = string.Empty;
	private string startTimeText = string.Empty;
	private string endTimeText = string.Empty;
	private string rangeLabel = string.Empty;
	private string averageText = string.Empty;
	private string minimumText = string.Empty;
	private string maximumText = string.Empty;
	private string currentText = string.Empty;
	private string peakText = string.Empty;
	private string warningMessage = string.Empty;
	private string errorMessage = string.Empty;
	private string infoMessage = string.Empty;
	private string noteMessage = string.Empty;
	private string tipMessage = string.Empty;
	private string statusMessage = string.Empty;
	private string footerMessage = string.Empty;
	private string customCountText = string.Empty;
	private bool isExpanded;
	private bool isCompact;
	private bool isPrimaryOn = true;
	private bool isSecondaryOn = true;
	private bool isCustomCountVisible;

	/// <summary>
	/// The host passes its name and the calls that report what the user picks: a reset, the level,
	/// a record, an item, a focused row, the selected time range, a stop and the log window's
	/// visibility.
	/// </summary>
	public MainWindow9(string hostName, Action onReset, Action<int> onLevelChanged, Action<uint> codeSelectedHandler, Action<uint> itemIdChangedHandler, Action<uint> focusHandler, Action<DateTime?, DateTime?, long?> rangeChangedHandler, Action stopHandler, Action<bool> onLogVisibilityChanged)
	{
		this.hostName = hostName ?? string.Empty;
		this.onReset = onReset;
		this.onLevelChanged = onLevelChanged;
		this.codeSelectedHandler = codeSelectedHandler;
		this.itemIdChangedHandler = itemIdChangedHandler;
		this.focusHandler = focusHandler;
		this.rangeChangedHandler = rangeChangedHandler;
		this.stopHandler = stopHandler;
		this.onLogVisibilityChanged = onLogVisibilityChanged;
		InitializeComponent();
		DataContext = this;
		AppState.InteractionKeyChanged += RefreshWindowChromeAsync;
		Closed += OnDetached;
		IsVisibleChanged += OnIsVisibleChanged;
		PreviewMouseDown += OnPreviewMouseDown;
		UpdateDetailLabels();
	}

	public event PropertyChangedEventHandler PropertyChanged
	{
		add => propertyChangedHandler += value;
		remove => propertyChangedHandler -= value;
	}

	public ObservableCollection<PlayerProfile> Entries { get; } = new ObservableCollection<PlayerProfile>();

	public ObservableCollection<StatisticsModel> Channels { get; } = new ObservableCollection<StatisticsModel>();

	public ObservableCollection<DownloadProgress> Options { get; } = new ObservableCollection<DownloadProgress>();

	public ObservableCollection<LatencyStats> Groups { get; } = new ObservableCollection<LatencyStats>();

	public ObservableCollection<Measurement2> Legends { get; } = new ObservableCollection<Measurement2>();

	public ObservableCollection<Row> Alerts { get; } = new ObservableCollection<Row>();

	public StatisticsModel SelectedChannel { get; private set; }

	public DownloadProgress SelectedTrack { get; private set; }

	public LatencyStats SelectedSample { get; private set; }

	/// <summary>True while the user is dragging on the chart or has scrolled or clicked in the last two seconds.</summary>
	public bool IsRecent => isMuted || (DateTime.UtcNow - lastSeenUtc).TotalSeconds < 2.0;

	public string HostName { get => hostName; private set { hostName = value; RaisePropertyChanged(nameof(HostName)); } }
	public string TotalText { get => totalText; private set { totalText = value; RaisePropertyChanged(nameof(TotalText)); } }
	public string StartTimeText { get => startTimeText; private set { startTimeText = value; RaisePropertyChanged(nameof(StartTimeText)); } }
	public string EndTimeText { get => endTimeText; private set { endTimeText = value; RaisePropertyChanged(nameof(EndTimeText)); } }
	public string RangeLabel { get => rangeLabel; private set { rangeLabel = value; RaisePropertyChanged(nameof(RangeLabel)); } }
	public string AverageText { get => averageText; private set { averageText = value; RaisePropertyChanged(nameof(AverageText)); } }
	public string MinimumText { get => minimumText; private set { minimumText = value; RaisePropertyChanged(nameof(MinimumText)); } }
	public string MaximumText { get => maximumText; private set { maximumText = value; RaisePropertyChanged(nameof(MaximumText)); } }
	public string CurrentText { get => currentText; private set { currentText = value; RaisePropertyChanged(nameof(CurrentText)); } }
	public string PeakText { get => peakText; private set { peakText = value; RaisePropertyChanged(nameof(PeakText)); } }
	public string WarningMessage { get => warningMessage; private set { warningMessage = value; RaisePropertyChanged(nameof(WarningMessage)); } }
	public string ErrorMessage { get => errorMessage; private set { errorMessage = value; RaisePropertyChanged(nameof(ErrorMessage)); } }
	public string InfoMessage { get => infoMessage; private set { infoMessage = value; RaisePropertyChanged(nameof(InfoMessage)); } }
	public string NoteMessage { get => noteMessage; private set { noteMessage = value; RaisePropertyChanged(nameof(NoteMessage)); } }
	public string TipMessage { get => tipMessage; private set { tipMessage = value; RaisePropertyChanged(nameof(TipMessage)); } }
	public string StatusMessage { get => statusMessage; private set { statusMessage = value; RaisePropertyChanged(nameof(StatusMessage)); } }
	public string FooterMessage { get => footerMessage; private set { footerMessage = value; RaisePropertyChanged(nameof(FooterMessage)); } }
	public bool IsExpanded { get => isExpanded; set { isExpanded = value; RaisePropertyChanged(nameof(IsExpanded)); } }
	public bool IsCompact { get => isCompact; set { isCompact = value; RaisePropertyChanged(nameof(IsCompact)); } }
	public bool IsPrimaryOn { get => isPrimaryOn; private set { isPrimaryOn = value; RaisePropertyChanged(nameof(IsPrimaryOn)); } }
	public bool IsSecondaryOn { get => isSecondaryOn; private set { isSecondaryOn = value; RaisePropertyChanged(nameof(IsSecondaryOn)); } }
	public bool IsCustomCountVisible { get => isCustomCountVisible; private set { isCustomCountVisible = value; RaisePropertyChanged(nameof(IsCustomCountVisible)); } }
	public string CustomCountText { get => customCountText; set { customCountText = value ?? string.Empty; RaisePropertyChanged(nameof(CustomCountText)); } }

	// The nine texts the Battlesheet window shows (PushDataToChart): the title and the eight sections.
	public string SearchText => HostName;
	public string FilterText => StartTimeText;
	public string SortKey => EndTimeText;
	public string GroupKey => RangeLabel;
	public string ExportPath => TotalText;
	public string ImportPath => AverageText;
	public string LogLine => MaximumText;
	public string ReportFooter => StatusMessage;
	public string ReportTitle => SelectedSample?.Label ?? string.Empty;

	// The host's calls.

	public void ReplaceRows(IReadOnlyList<PlayerProfile> rows)
	{
		Entries.Clear();
		entryList.Clear();
		foreach (PlayerProfile row in rows)
		{
			Entries.Add(row);
			entryList.Add(row);
		}
		filter?.AddItems(Entries);
		RequestRefresh(false);
	}

	public void ReplaceRows(IReadOnlyList<StatisticsModel> rows)
	{
		Replace(Channels, rows);
		defaultRecordId = rows.Count > 0 ? rows[0].Number : 0;
		SelectedChannel = Channels.FirstOrDefault(n => n.Number == SelectedChannel?.Number);
		UpdateDetailLabels();
	}

	public void ReplaceRows(IReadOnlyList<DownloadProgress> rows)
	{
		Replace(Options, rows);
		defaultOptionId = rows.Count > 0 ? rows[0].Retries : 0;
		SelectedTrack = Options.FirstOrDefault(n => n.Retries == SelectedTrack?.Retries);
	}

	public void ReplaceRows(IReadOnlyList<LatencyStats> rows)
	{
		uint? selected = SelectedSample?.SecondId;
		isSelecting = true;
		Replace(Groups, rows);
		recordGrid.SelectedItem = Groups.FirstOrDefault(n => n.SecondId == selected);
		isSelecting = false;
		SelectedSample = recordGrid.SelectedItem as LatencyStats;
	}

	public void ReplaceRows(IReadOnlyList<Row> rows)
	{
		Replace(Alerts, rows);
		PushDataToChart();
	}

	public void ReplaceRows(IReadOnlyList<Measurement2> rows)
	{
		Replace(Legends, rows);
	}

	public void SelectRecordById(uint id)
	{
		SelectedChannel = Channels.FirstOrDefault(n => n.Number == id);
		foreach (StatisticsModel channel in Channels)
		{
			channel.IsSelected = ReferenceEquals(channel, SelectedChannel);
		}
		UpdateDetailLabels();
	}

	public void SelectOptionById(uint id)
	{
		SelectedTrack = Options.FirstOrDefault(n => n.Retries == id);
		RequestRefresh(true);
	}

	public void SelectGroupById(uint id)
	{
		isSelecting = true;
		recordGrid.SelectedItem = Groups.FirstOrDefault(n => n.SecondId == id);
		isSelecting = false;
		SelectedSample = recordGrid.SelectedItem as LatencyStats;
	}

	/// <summary>The record the host keeps in view; its details take the place of the selected one's.</summary>
	public void SetPinnedRecord(StatisticsModel record)
	{
		hoveredChannel = record;
		UpdateDetailLabels();
	}

	/// <summary>Shows the records of one level (page) and time range, or all when hasLevel is false.</summary>
	public void ApplyDateRange(bool hasLevel, int level, DateTime? start, DateTime? end)
	{
		pageIndex = hasLevel ? level : 0;
		rangeStart = start;
		rangeEnd = end;
		int shown = Math.Clamp(pageIndex, 0, 3);
		LevelButton0.IsChecked = shown == 0;
		LevelButton1.IsChecked = shown == 1;
		LevelButton2.IsChecked = shown == 2;
		LevelButton3.IsChecked = shown == 3;
		RequestRefresh(false);
	}

	public void UpdateStatus(long byteCount, int count, long total)
	{
		StatusMessage = $"{count} · {FormatValue(byteCount)} / {FormatValue(total)}";
		statusText.Text = StatusMessage;
	}

	/// <summary>While the host's meter runs, the window refreshes on its own data.</summary>
	public void SetActiveState(bool active)
	{
		isRefreshing = active;
	}

	public void ShowToast(string text)
	{
		if (Dispatcher.CheckAccess())
		{
			PlayToastAnimation(text);
			return;
		}
		// The toast is marshalled because it touches the footer and its animation.
		_ = Dispatcher.BeginInvoke((Action)delegate
		{
			PlayToastAnimation(text);
		});
	}

	// The helpers the window's own code calls.

	private static void Replace<T>(ObservableCollection<T> target, IEnumerable<T> rows)
	{
		target.Clear();
		foreach (T row in rows)
		{
			target.Add(row);
		}
	}

	private DoubleAnimation? toastFade;

	/// <summary>Shows the text at the bottom, then fades it out and hides the footer; a new text ends the last one's fade.</summary>
	private void PlayToastAnimation(string text)
	{
		footerText.Text = text;
		footerBorder.BeginAnimation(OpacityProperty, null);
		footerBorder.Opacity = 1.0;
		footerBorder.Visibility = Visibility.Visible;
		DoubleAnimation fade = new DoubleAnimation(1.0, 0.0, TimeSpan.FromMilliseconds(600)) { BeginTime = TimeSpan.FromSeconds(2) };
		// A fade that a newer toast replaced still completes, but hides nothing.
		toastFade = fade;
		fade.Completed += (sender, args) =>
		{
			if (toastFade == fade)
			{
				HideOverlay(sender, args);
			}
		};
		footerBorder.BeginAnimation(OpacityProperty, fade);
	}

	private void ResetChartOverlay()
	{
		cursorIndex = null;
		ShowTooltip(null);
		statusText.Text = StatusMessage;
	}

	/// <summary>Names the selected seconds under the chart, or the host's status without a selection.</summary>
	private void RefreshChartOverlay()
	{
		statusText.Text = axisMinimum is int first && axisMaximum is int last
			? $"{FormatDuration(Math.Min(first, last))} - {FormatDuration(Math.Max(first, last) + 1)}"
			: StatusMessage;
	}

	private void RefreshSelectionState()
	{
		RequestRefresh(false);
	}

	/// <summary>The selected record's texts: its label, hex id and detail, and the selected row's.</summary>
	private void UpdateSelectedRecordDetails()
	{
		WarningMessage = SelectedChannel?.Label ?? string.Empty;
		ErrorMessage = SelectedChannel?.Hex ?? string.Empty;
		InfoMessage = SelectedChannel?.Detail ?? string.Empty;
		NoteMessage = SelectedSample?.Label ?? string.Empty;
		TipMessage = SelectedSample?.Description ?? string.Empty;
		FooterMessage = SelectedTrack?.Name ?? string.Empty;
	}

	private void RefreshWindowChromeAsync(bool _)
	{
		Dispatcher.BeginInvoke(new Action(RefreshWindowChrome));
	}

	/// <summary>The windows this one opened take its look again.</summary>
	private void RefreshWindowChrome()
	{
		RefreshChartWindow();
		AttachToWindow();
	}

	private void ShowDetailPanel()
	{
		UpdateDetailLabels();
	}

	/// <summary>Closes the windows this one opened.</summary>
	private void ResetVisualState()
	{
		chartWindow?.Close();
		filter?.Close();
	}

	private void ToggleLogWindow()
	{
		if (filter != null && filter.IsLoaded)
		{
			filter.Close();
			return;
		}
		filter = new MainWindow3 { Owner = this };
		filter.Closed += ClearHostWindow;
		filter.Show();
		filter.AddItems(Entries);
		AttachToWindow();
		onLogVisibilityChanged?.Invoke(true);
	}

	/// <summary>Selects the last seconds of the chart, as a drag over them would.</summary>
	private void SelectLastSeconds(int seconds)
	{
		if (pendingRequests.Count == 0 || seconds <= 0)
		{
			return;
		}
		axisMaximum = pendingRequests.Count - 1;
		axisMinimum = Math.Max(0, pendingRequests.Count - seconds);
		RenderChart();
		RaiseRangeChanged();
	}

	private void ClearChartSelection()
	{
		isMuted = false;
		axisMinimum = null;
		axisMaximum = null;
		RenderChart();
		RaiseRangeChanged();
	}

	private void ImportCsv()
	{
		Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = Localization.Translate(StringTable.Get(-942798545)) };
		if (!dialog.ShowDialog(this).GetValueOrDefault())
		{
			return;
		}
		try
		{
			// The first line is the header ExportCsv writes.
			ReplaceRows(File.ReadLines(dialog.FileName).Skip(1).Select(PlayerProfile.FromCsvLine).OfType<PlayerProfile>().ToList());
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, HostName, MessageBoxButton.OK, MessageBoxImage.Error);
		}
	}

	/// <summary>Saves the chart as a PNG picture.</summary>
	private void SaveSnapshot()
	{
		if (ChartCanvas.ActualWidth < 1.0 || ChartCanvas.ActualHeight < 1.0)
		{
			return;
		}
		Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog { Filter = "PNG (*.png)|*.png", FileName = $"Chart_{DateTime.Now:yyyyMMdd_HHmmss}.png" };
		if (!dialog.ShowDialog(this).GetValueOrDefault())
		{
			return;
		}
		try
		{
			RenderTargetBitmap bitmap = new RenderTargetBitmap((int)ChartCanvas.ActualWidth, (int)ChartCanvas.ActualHeight, 96.0, 96.0, PixelFormats.Pbgra32);
			bitmap.Render(ChartCanvas);
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmap));
			using FileStream stream = File.Create(dialog.FileName);
			encoder.Save(stream);
		}
		catch (Exception ex)
		{
			MessageBox.Show(ex.Message, HostName, MessageBoxButton.OK, MessageBoxImage.Error);
		}
	}

	/// <summary>One id of the tooltip's top list: its label from the buckets (or the id) and its total.</summary>
	private string FormatConnectionEntry(KeyValuePair<uint, long> entry)
	{
		string label = pendingRequests.Select(n => n.GetLabelsById()).FirstOrDefault(n => n.ContainsKey(entry.Key))?[entry.Key] ?? entry.Key.ToString();
		return $"{label}: {FormatValue(entry.Value)}";
	}

	// The handlers Connect wires.

	private void OnSnapshotHostSizeChanged(object sender, SizeChangedEventArgs e) => RequestRefresh(false);

	private void OnBackClick(object sender, RoutedEventArgs e) => ResetSelection();

	private void OnTitleBarMouseDown(object sender, MouseButtonEventArgs e)
	{
		if (e.ClickCount == 2)
		{
			OnMaximizeRestoreClick(sender, e);
		}
		else
		{
			DragMove();
		}
	}

	private void OnMenuButtonClick(object sender, RoutedEventArgs e)
	{
		closeButton.ContextMenu.PlacementTarget = closeButton;
		closeButton.ContextMenu.IsOpen = true;
	}

	private void OnPauseToggleClick(object sender, RoutedEventArgs e) => RaiseClosed();

	private void OnFirstActionClick(object sender, RoutedEventArgs e) => OnShowChartClick(sender, e);

	private void OnSecondActionClick(object sender, RoutedEventArgs e) => ResetData();

	private void OnThirdActionClick(object sender, RoutedEventArgs e) => ToggleLogWindow();

	private void OnFourthActionClick(object sender, RoutedEventArgs e) => ExportCsv();

	private void OnFifthActionClick(object sender, RoutedEventArgs e) => ImportCsv();

	private void OnSeventhActionClick(object sender, RoutedEventArgs e) => Close();

	private void OnSaveSnapshotClick(object sender, RoutedEventArgs e) => SaveSnapshot();

	private void OnClearCountClick(object sender, RoutedEventArgs e) => ClearChartSelection();

	private void OnCustomCountToggleClick(object sender, RoutedEventArgs e) => IsCustomCountVisible = !IsCustomCountVisible;

	private void OnCountTagSelected(object sender, RoutedEventArgs e)
	{
		if (sender is Button { Tag: string tag } && int.TryParse(tag, out int seconds))
		{
			SelectLastSeconds(seconds);
		}
	}

	private void OnCustomCountSubmitClick(object sender, RoutedEventArgs e)
	{
		if (int.TryParse(CustomCountText.Trim(), out int seconds))
		{
			SelectLastSeconds(seconds);
			IsCustomCountVisible = false;
		}
	}

	private void OnExtraActionClick(object sender, RoutedEventArgs e) => RefreshWindowChrome();

	private void OnCancelClick(object sender, RoutedEventArgs e) => ClearChartSelection();

	private void OnPrimaryActionClick(object sender, RoutedEventArgs e) => OnShowChartClick(sender, e);

	private void OnMinimizeClick(object sender, RoutedEventArgs e) => WindowState = WindowState.Minimized;

	private void OnMaximizeRestoreClick(object sender, RoutedEventArgs e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;

	private void OnCloseClick(object sender, RoutedEventArgs e) => Close();

	private void OnFilterOneToggleClick(object sender, RoutedEventArgs e) => IsPrimaryOn = !IsPrimaryOn;

	private void OnFilterTwoToggleClick(object sender, RoutedEventArgs e) => IsSecondaryOn = !IsSecondaryOn;

	private void OnLoadingStarted(object sender, RoutedEventArgs e) => RequestRefresh(true);

	/// <summary>Matches the bucket of one second.</summary>
	private sealed class AxisRange
	{
		public int Index;

		public bool Matches(PendingItem bucket) => bucket.GetIndex() == Index;
	}

	/// <summary>A refresh request carried to the dispatcher, at once or after the throttle's delay.</summary>
	private sealed class ActionClosure
	{
		public MainWindow9 HostForDone;
		public bool Done;

		public void Run() => HostForDone.RequestRefresh(Done);

		public void Run(System.Threading.Tasks.Task _) => HostForDone.Dispatcher.BeginInvoke(new Action(Run), System.Windows.Threading.DispatcherPriority.Background);
	}
}
