using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace App
{
    /// <summary>
    /// The screen-scan tool window: its state, start, scan loop, keyboard hook and Win32 calls.
    /// </summary>
    public sealed partial class MainWindow6
    {
        private bool _contentLoaded;

        /// <summary>
        /// Loads the window's markup (MainWindow6.xaml, compiled to BAML without generated code),
        /// which calls the hand-written Connect for ids 1-123.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/control-center-wpf;component/src/app/mainwindow6.xaml", UriKind.Relative));
        }

        private partial struct CaptureStateMachine
        {
            public AsyncTaskMethodBuilder builder;
            public MainWindow6 owner;
            public CancellationToken token;
            public int state;
            private TaskAwaiter awaiter;

            /// <summary>
            /// The scan loop: one frame, then a wait, until the token is cancelled.
            /// </summary>
            public void MoveNext()
            {
                try
                {
                    if (state == 0)
                    {
                        TaskAwaiter pending = awaiter;
                        awaiter = default;
                        state = -1;
                        pending.GetResult();
                    }
                    while (!token.IsCancellationRequested)
                    {
                        TimeSpan wait = owner.ScanFrame(token);
                        awaiter = Task.Delay(wait, token).GetAwaiter();
                        if (!awaiter.IsCompleted)
                        {
                            state = 0;
                            builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                            return;
                        }
                        awaiter.GetResult();
                    }
                }
                catch (OperationCanceledException)
                {
                }
                catch (Exception ex)
                {
                    // A failing pass stops the scan with its message.
                    owner.ShowMessage(ex.Message);
                    state = -2;
                    builder.SetException(ex);
                    return;
                }
                state = -2;
                builder.SetResult();
            }
        }

        private Task RunScanAsync(CancellationToken token)
        {
            CaptureStateMachine machine = new CaptureStateMachine
            {
                builder = AsyncTaskMethodBuilder.Create(),
                owner = this,
                token = token,
                state = -1
            };
            machine.builder.Start(ref machine);
            return machine.builder.Task;
        }

        #region Elements
        private ScrollViewer scrollViewer;
        private Button resetButton, noticeButton, clearRegionButton, selectRegionButton, captureButton, modeButton;
        private ToggleButton flagToggle1, flagToggle2, flagToggle3;
        private TextBlock regionText, hintText, statusText;
        private ToggleButton paletteToggle1, paletteToggle2, paletteToggle3, maskToggle1, maskToggle2, maskToggle3;
        private ToggleButton pointToggle1A, pointToggle1B, pointToggle1C, pointToggle2A, pointToggle2B, pointToggle2C, pointToggle3A, pointToggle3B, pointToggle3C;
        private Image previewImage1, previewImage2, previewImage3;
        private Border swatchBorder1, swatchBorder2, swatchBorder3;
        private Button previewButton1, previewButton2, previewButton3, pickColorButton1, pickColorButton2, pickColorButton3, nameButton1, nameButton2, nameButton3;
        private ComboBox colorCombo1, colorCombo2, colorCombo3;
        private Slider thresholdSlider1, thresholdSlider2, thresholdSlider3;
        private TextBlock thresholdText1, thresholdText2, thresholdText3;
        private TextBox channelBox1R, channelBox1G, channelBox1B, channelBox2R, channelBox2G, channelBox2B, channelBox3R, channelBox3G, channelBox3B;
        private Slider channelSlider1R, channelSlider1G, channelSlider1B, channelSlider2R, channelSlider2G, channelSlider2B, channelSlider3R, channelSlider3G, channelSlider3B;
        private TextBlock channelText1R, channelText1G, channelText1B, channelText2R, channelText2G, channelText2B, channelText3R, channelText3G, channelText3B;
        private ZoomCanvas previewCanvas;
        #endregion

        #region State
        private readonly ColorSlot[] colorSlots = { new ColorSlot(), new ColorSlot(), new ColorSlot() };
        private readonly string[] comboTexts = new string[3];
        private readonly List<string> presetColors = new List<string>();
        private readonly bool[] flagStates = { true, true, true };
        private readonly bool[] maskStates = { true, true, true };
        // One lock guards the colour slots; the code names it three ways.
        private readonly object stateLock = new object();
        private object slotLock => stateLock;
        private object adve => stateLock;
        private readonly object samplesLock = new object();
        private readonly object arcLock = new object();
        private readonly object captureLock = new object();
        private readonly object resultLock = new object();
        private readonly object pressedKeysLock = new object();
        private readonly HashSet<int> pressedKeys = new HashSet<int>();
        private readonly FrameSource frameSource = new FrameSource();
        private ScanOverlayWindow overlay;
        private ColorPickerOverlay previewWindow;
        private RegionSelectWindow regionWindow;
        private DispatcherTimer previewTimer;
        private DispatcherTimer repeatTimer;
        private int previewIndex = -1;
        private bool initialized;
        private bool isClosing;
        private bool updatingControls;
        private bool populatingCombos;
        private bool autoMode = true;
        private bool invertKeys;
        private CaptureMethod detectionMode = CaptureMethod.ScreenCopy;
        private int sampleSize = 100;
        private int scanInterval = 10;
        private double zoomLevel = 1.0;
        /// <summary>How far past the marker radius the flood mask may reach, in pixels.</summary>
        private int advo = 6;
        private System.Drawing.Bitmap captureBitmap;
        private System.Drawing.Graphics captureGraphics;
        private CancellationTokenSource scanCancellation;
        private Task scanTask;
        private nint targetWindow;
        private Point[] samplePoints = Array.Empty<Point>();
        private Point arcCenter;
        private bool hasArcCenter;
        private Point arcOrigin;
        private double arcRadius;
        private double arcAngle;
        private bool arcValid;
        private bool repeatRunning;
        private DateTime repeatStartedAt = DateTime.MinValue;
        private bool captureRequested;
        private DateTime captureRequestedAt = DateTime.MinValue;
        private bool captureLogged;
        private bool countdownActive;
        private DateTime countdownStart = DateTime.MinValue;
        private DateTime countdownDeadline = DateTime.MinValue;
        private int countdownTicks;
        private DateTime nextCheckAt = DateTime.MinValue;
        private DetectionResult lastResult;
        private byte[] labelBuffer = Array.Empty<byte>();
        private DateTime adwl = DateTime.MinValue;
        private string lastReportText = string.Empty;
        private bool baselineReady;
        private bool baselineStable;
        private double? baselineScore;
        private DateTime baselineTime = DateTime.MinValue;
        private DateTime lastDetectionAt = DateTime.MinValue;
        private BitmapSource lastCapture;
        private Int32Rect selectedRect;
        private bool hasSelection;
        private int framePending;
        private HookProc keyboardProc;
        private nint keyboardHook;
        /// <summary>The overlay keeps a fifth of each colour and dims the rest to 55 %.</summary>
        private const double OverlayDesaturation = 0.2;
        private const double OverlayIntensity = 0.55;
        private const string SettingsFile = "MainWindow6.json";
        #endregion

        /// <summary>Title and message of each status report to the owner.</summary>
        public event Action<string, string> StatusReported;

        /// <summary>The owner's handler for status reports (MainWindow2 sets it).</summary>
        public Action<string, string> ajnk { get; set; }

        public MainWindow6()
        {
            InitializeComponent();
            statusText = (TextBlock)FindName(nameof(statusText));
            StatusReported += (title, message) => ajnk?.Invoke(title, message);
            LoadSettings();
            RefreshAll();
            RefreshFlags();
            UpdateModeIndicator();
            modeButton.Content = autoMode ? Localize(StringTable.Get(-942768325)) : Localize(StringTable.Get(-942768347));
            statusText.Text = Localize(StringTable.Get(-942768547));
            Loaded += OnWindowLoaded;
            Closing += OnWindowClosing;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            RefreshColorCombos();
            overlay = new ScanOverlayWindow();
            keyboardProc = OnKeyboardHook;
            try
            {
                keyboardHook = SetWindowsHookEx(13, keyboardProc, GetModuleHandle(null), 0);
            }
            catch (Exception ex)
            {
                LogStatus(ex.Message);
            }
            initialized = true;
        }

        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            isClosing = true;
            CancelScan();
            DisposeCapture();
            StopRepeatTimer();
            ClosePreviewWindow();
            regionWindow?.Close();
            overlay?.Close();
            overlay = null;
            if (keyboardHook != 0)
            {
                UnhookWindowsHookEx(keyboardHook);
                keyboardHook = 0;
            }
            SaveSettings();
        }

        #region Handlers
        private void OnTitleBarMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void OnMinimizeClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Opens a screen-wide layer on which a drag picks the region to scan.
        /// </summary>
        private void OnSelectRegionClick(object sender, RoutedEventArgs e)
        {
            regionWindow?.Close();
            regionWindow = new RegionSelectWindow();
            regionWindow.Selected += rect =>
            {
                hasSelection = true;
                UpdateRect(rect);
            };
            regionWindow.Closed += (s, args) => regionWindow = null;
            regionWindow.Show();
        }

        /// <summary>
        /// Asks for a snapshot of the next captured frame, and starts a scan if none runs.
        /// </summary>
        private void OnCaptureClick(object sender, RoutedEventArgs e)
        {
            captureRequested = true;
            captureRequestedAt = DateTime.UtcNow;
            captureLogged = false;
            statusText.Text = Localize(StringTable.Get(-942769006));
            if (scanTask == null || scanTask.IsCompleted)
            {
                StartScan();
            }
        }
        #endregion

        #region Window helpers
        private static string Localize(string key)
        {
            return Localizer.Translate(key);
        }

        private static string Localize(string key, params object[] args)
        {
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, Localizer.Translate(key), args);
        }

        private void UpdateModeIndicator()
        {
            modeButton.BorderBrush = autoMode ? Brushes.LimeGreen : Brushes.Gray;
        }

        private void RefreshFlags()
        {
            flagToggle1.IsChecked = flagStates[0];
            flagToggle2.IsChecked = flagStates[1];
            flagToggle3.IsChecked = flagStates[2];
        }

        private void OnColorsChanged()
        {
            SaveSettings();
        }

        private void AttachComboEditor(ComboBox combo)
        {
            SharedHandlers.TextChanged ??= OnComboTextChanged2;
            combo.ApplyTemplate();
            foreach (TextBox box in FindDescendants<TextBox>(combo))
            {
                box.TextChanged -= SharedHandlers.TextChanged;
                box.TextChanged += SharedHandlers.TextChanged;
            }
        }

        private void FocusComboText(int slot)
        {
            ComboBox combo = GetColorCombo(slot);
            if (combo == null)
            {
                return;
            }
            TextBox box = FindDescendants<TextBox>(combo).FirstOrDefault();
            if (box == null)
            {
                combo.Focus();
                return;
            }
            box.Focus();
            box.CaretIndex = box.Text.Length;
        }

        /// <summary>
        /// Loads what SaveSettings wrote; a missing or unreadable file keeps the defaults.
        /// </summary>
        private void LoadSettings()
        {
            for (int slot = 0; slot < colorSlots.Length; slot++)
            {
                colorSlots[slot].IsActive = true;
                colorSlots[slot].SetColor(Colors.White);
                colorSlots[slot].SetTolerance(16);
                colorSlots[slot].SetRedTolerance(16);
                colorSlots[slot].SetGreenTolerance(16);
                colorSlots[slot].SetBlueTolerance(16);
            }
            ScanOptions options;
            try
            {
                string path = Path.Combine(StoragePaths.GetSettingsFolder(), SettingsFile);
                if (!File.Exists(path))
                {
                    // First start: the two default favourites.
                    EnsurePresets();
                    return;
                }
                options = JsonSerializer.Deserialize<ScanOptions>(File.ReadAllText(path));
            }
            catch (Exception ex)
            {
                LogStatus(ex.Message);
                return;
            }
            if (options == null)
            {
                return;
            }
            for (int slot = 0; slot < colorSlots.Length && slot < options.Overlays.Count; slot++)
            {
                OverlayItem item = options.Overlays[slot];
                colorSlots[slot].SetColor(Color.FromRgb(item.Red, item.Green, item.Blue));
                colorSlots[slot].IsActive = item.IsEnabled;
                colorSlots[slot].SetZones(new[] { item.ShowBorder, item.ShowShadow, item.ShowLabels });
                colorSlots[slot].SetTolerance(item.Width);
                colorSlots[slot].SetRedTolerance(item.Height);
                colorSlots[slot].SetGreenTolerance(item.OffsetX);
                colorSlots[slot].SetBlueTolerance(item.OffsetY);
            }
            presetColors.Clear();
            presetColors.AddRange(options.Tags);
            flagStates[0] = options.ShowGrid;
            flagStates[1] = options.ShowLabels;
            flagStates[2] = options.SnapToGrid;
            sampleSize = options.ZoomPercent;
            scanInterval = options.Interval;
        }

        /// <summary>
        /// Writes the slots (colour, active flag, zones, tolerances), the favourite colours, the
        /// three flags, the scale percentage and the frame interval as JSON.
        /// </summary>
        private void SaveSettings()
        {
            ScanOptions options = new ScanOptions
            {
                Tags = presetColors.ToList(),
                ShowGrid = flagStates[0],
                ShowLabels = flagStates[1],
                SnapToGrid = flagStates[2],
                ZoomPercent = sampleSize,
                Interval = scanInterval
            };
            lock (stateLock)
            {
                foreach (ColorSlot slot in colorSlots)
                {
                    bool[] zones = slot.GetZones();
                    options.Overlays.Add(new OverlayItem
                    {
                        Red = slot.GetColor().R,
                        Green = slot.GetColor().G,
                        Blue = slot.GetColor().B,
                        IsEnabled = slot.IsActive,
                        ShowBorder = zones[0],
                        ShowShadow = zones[1],
                        ShowLabels = zones[2],
                        Width = slot.GetTolerance(),
                        Height = slot.GetRedTolerance(),
                        OffsetX = slot.GetGreenTolerance(),
                        OffsetY = slot.GetBlueTolerance()
                    });
                }
            }
            try
            {
                File.WriteAllText(Path.Combine(StoragePaths.GetSettingsFolder(), SettingsFile), JsonSerializer.Serialize(options));
            }
            catch (Exception ex)
            {
                LogStatus(ex.Message);
            }
        }
        #endregion

        #region Scan loop
        /// <summary>
        /// One pass of the scan: find and capture the target window, find the markers, the card
        /// and the colour matches, draw the overlay, save a requested snapshot and rebuild the
        /// cursor targets. Returns the wait before the next pass.
        /// </summary>
        private TimeSpan ScanFrame(CancellationToken token)
        {
            TimeSpan interval = TimeSpan.FromMilliseconds(Math.Max(1, scanInterval));
            DateTime now = DateTime.UtcNow;
            if (countdownActive)
            {
                // The countdown ends the scan with the fixed message once its deadline passes;
                // before its first check it only waits.
                if (now >= countdownDeadline)
                {
                    countdownActive = false;
                    ShowMessage();
                    return interval;
                }
                if (now < nextCheckAt)
                {
                    return interval;
                }
                countdownTicks++;
            }
            lock (pressedKeysLock)
            {
                if (pressedKeys.Count > 0)
                {
                    ScheduleRepeatTimer();
                }
            }
            if (!FindTargetWindow(out Int32Rect windowRect, out nint handle, out Int32Rect clientRect))
            {
                LogCapture(Localize(StringTable.Get(-942771468)), clientRect);
                return TimeSpan.FromMilliseconds(Math.Max(250, scanInterval));
            }
            ScaleForDpi(handle, ref windowRect, ref clientRect);
            AdjustToWindow(handle, ref windowRect, ref clientRect);
            Int32Rect captureRect = hasSelection && selectedRect.Width > 0 && selectedRect.Height > 0 ? selectedRect : clientRect;
            if (captureRect.Width <= 0 || captureRect.Height <= 0)
            {
                return interval;
            }
            Candidate[] candidates = SnapshotColorSlots();
            DetectionResult result;
            SampleMask mask = new SampleMask();
            BitmapSource image;
            lock (captureLock)
            {
                System.Drawing.Bitmap bitmap = GetCaptureBitmap(captureRect.Width, captureRect.Height);
                if (!frameSource.Capture(detectionMode, handle, windowRect, captureRect, bitmap, captureGraphics))
                {
                    LogCapture(Localize(StringTable.Get(-942771468)), captureRect);
                    return interval;
                }
                token.ThrowIfCancellationRequested();
                result = MatchColors(bitmap, candidates);
                mask.SetBounds(new Int32Rect(0, 0, bitmap.Width, bitmap.Height));
                mask.SetPoints(result.MatchedPoints);
                mask.SetRadius(result.Radius);
                mask.SetPrimaryMask(result.FloodMask);
                mask.SetSecondaryMask(Array.Empty<bool>());
                mask.SetTertiaryMask(result.MatchMask);
                System.Drawing.Bitmap work = bitmap;
                SampleMask workMask = mask;
                bool scaled = TryDownscale(bitmap, mask, GetSampleSize(), out System.Drawing.Bitmap small, out SampleMask smallMask);
                if (scaled)
                {
                    work = small;
                    workMask = smallMask;
                }
                try
                {
                    DetectionResult labels = BuildDetection(work, candidates, workMask);
                    bool[] drivers;
                    lock (stateLock)
                    {
                        drivers = (bool[])maskStates.Clone();
                    }
                    image = RenderOverlay(work, workMask.Points, workMask.Radius * 2, labels.Labels, (bool[])flagStates.Clone(), workMask.FloodMask, workMask.OverlayMask, drivers, DateTime.Now, OverlayDesaturation, OverlayIntensity);
                    RebuildSamples(new Int32Rect(0, 0, work.Width, work.Height), captureRect, workMask, true);
                }
                finally
                {
                    if (scaled)
                    {
                        small.Dispose();
                    }
                }
            }
            if (result.MatchedPoints.Count > 0)
            {
                lastDetectionAt = now;
            }
            // Calibration: the first frame with matched markers sets the baseline, their count its
            // score; it is stable once that count has held for a second, and a lost or changed
            // count starts it over. A stable baseline ends the countdown; the scan goes on.
            if (result.MatchedPoints.Count == 0 || baselineScore != result.MatchedPoints.Count)
            {
                baselineReady = result.MatchedPoints.Count > 0;
                baselineStable = false;
                baselineScore = baselineReady ? result.MatchedPoints.Count : null;
                baselineTime = now;
            }
            else if (now - baselineTime >= TimeSpan.FromSeconds(1))
            {
                baselineStable = true;
            }
            if (baselineStable && countdownActive)
            {
                countdownActive = false;
                Dispatcher.BeginInvoke(new Action(RefreshLabel));
            }
            lock (resultLock)
            {
                lastResult = result;
            }
            // A frame still waiting for the UI thread is not queued behind; this one is dropped.
            if (Interlocked.Exchange(ref framePending, 1) == 0)
            {
                Dispatcher.BeginInvoke(new Action(() => ShowFrame(token, captureRect, result, image)));
            }
            (double monitorScaleX, double monitorScaleY) = GetMonitorScale(MonitorFromWindow(handle, 2u), handle);
            ReportStatus(captureRect, clientRect, monitorScaleX, monitorScaleY, result);
            return interval;
        }

        /// <summary>
        /// Puts one analysed frame on the overlay window and writes a requested snapshot.
        /// </summary>
        private void ShowFrame(CancellationToken token, Int32Rect captureRect, DetectionResult result, BitmapSource image)
        {
            Volatile.Write(ref framePending, 0);
            if (token.IsCancellationRequested || isClosing || overlay == null)
            {
                return;
            }
            DpiScale dpi = VisualTreeHelper.GetDpi(this);
            double scaleX = dpi.DpiScaleX;
            double scaleY = dpi.DpiScaleY;
            overlay.Place(new Rect(captureRect.X / scaleX, captureRect.Y / scaleY, captureRect.Width / scaleX, captureRect.Height / scaleY));
            lastCapture = image;
            overlay.SetOverlay(image);
            overlay.SetOverlay(ScalePoints(result.SamplePoints[0], scaleX, scaleY).ToArray(), ScalePoints(result.SamplePoints[1], scaleX, scaleY).ToArray(), ScalePoints(result.SamplePoints[2], scaleX, scaleY).ToArray());
            overlay.SetOverlay(ScalePoints(result.CirclePoints, scaleX, scaleY).ToArray(), result.Radius / scaleX);
            overlay.SetOverlay(ScalePoints(result.Rectangles, scaleX, scaleY).ToArray());
            overlay.SetHighlight(result.MatchedPoints.Count > 0);
            overlay.SetOverlay(true, true);
            overlay.EnsureVisible();
            overlay.Redraw();
            if (countdownActive)
            {
                int left = (int)Math.Max(0, Math.Round((countdownDeadline - DateTime.UtcNow).TotalSeconds));
                hintText.Text = Localize(StringTable.Get(-942769128), left);
            }
            SaveCapture(captureRect);
        }
        #endregion

        #region Keyboard hook
        /// <summary>
        /// Low-level keyboard hook: W/A/S/D/Q/E are held for the repeat timer, 1-3 jump to a
        /// detected sample. Keys always pass on to the other hooks.
        /// </summary>
        private nint OnKeyboardHook(int code, nint wParam, nint lParam)
        {
            if (code >= 0)
            {
                MemoryInfo info = Marshal.PtrToStructure<MemoryInfo>(lParam);
                int key = (int)info.Width;
                bool down = wParam == 0x100 || wParam == 0x104;
                bool up = wParam == 0x101 || wParam == 0x105;
                if (key is 87 or 65 or 83 or 68 or 81 or 69)
                {
                    lock (pressedKeysLock)
                    {
                        if (down)
                        {
                            pressedKeys.Add(key);
                        }
                        else if (up)
                        {
                            pressedKeys.Remove(key);
                        }
                    }
                    if (down)
                    {
                        ScheduleRepeatTimer();
                    }
                }
                else if (down && key >= 0x31 && key <= 0x33)
                {
                    MoveToSample(key - 0x31);
                }
            }
            return CallNextHookEx(keyboardHook, code, wParam, lParam);
        }

        private bool CanMoveCursor()
        {
            return !isClosing && IsTargetProcessRunning();
        }

        private static bool IsModifierHeld()
        {
            return (GetAsyncKeyState(0x10) & 0x8000) != 0 || (GetAsyncKeyState(0x11) & 0x8000) != 0 || (GetAsyncKeyState(0x12) & 0x8000) != 0;
        }
        #endregion

        #region Native
        private static bool TryGetPointerLocation(out CircleLocation position)
        {
            try
            {
                return GetPhysicalCursorPos(out position);
            }
            catch
            {
                position = default;
                return false;
            }
        }

        private static bool TryGetCursorLocation(out CircleLocation position)
        {
            try
            {
                return GetCursorPos(out position);
            }
            catch
            {
                position = default;
                return false;
            }
        }

        /// <summary>
        /// The bounds of a visible window in screen pixels, from its WINDOWINFO.
        /// </summary>
        private static bool TryGetWindowBounds(nint window, out Int32Rect bounds)
        {
            bounds = default;
            // 0x10000000 is WS_VISIBLE.
            if (!TryGetWindowInfo(window, out RegionResult info) || (info.Mode & 0x10000000) == 0)
            {
                return false;
            }
            return TryToRect(info.Source, out bounds);
        }

        private static bool TryGetClientBounds(nint window, out Int32Rect bounds)
        {
            bounds = default;
            return TryGetWindowInfo(window, out RegionResult info) && TryToRect(info.Target, out bounds);
        }

        private static bool TryGetWindowInfo(nint window, out RegionResult info)
        {
            info = new RegionResult { Size = (uint)Marshal.SizeOf<RegionResult>() };
            try
            {
                return GetWindowInfo(window, ref info);
            }
            catch
            {
                return false;
            }
        }

        private static bool TryToRect(Box2 box, out Int32Rect rect)
        {
            rect = new Int32Rect(box.Left, box.Top, box.Right - box.Left, box.Bottom - box.Top);
            return rect.Width > 0 && rect.Height > 0;
        }

        /// <summary>
        /// Maps a rectangle in the window's logical coordinates to physical screen pixels.
        /// </summary>
        private static bool TryMapToWindow(nint window, Int32Rect rect, out Int32Rect mapped)
        {
            mapped = default;
            CircleLocation topLeft = new CircleLocation { X = rect.X, Y = rect.Y };
            CircleLocation bottomRight = new CircleLocation { X = rect.X + rect.Width, Y = rect.Y + rect.Height };
            try
            {
                if (!LogicalToPhysicalPointForPerMonitorDPI(window, ref topLeft) || !LogicalToPhysicalPointForPerMonitorDPI(window, ref bottomRight))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            mapped = new Int32Rect(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            return mapped.Width > 0 && mapped.Height > 0;
        }

        /// <summary>
        /// The monitor's effective scale on each axis (1.0 at 96 DPI); the window's own DPI when
        /// the monitor can't be asked.
        /// </summary>
        private static (double, double) GetMonitorScale(nint monitor, nint window)
        {
            try
            {
                if (monitor != 0 && GetDpiForMonitor(monitor, 0, out uint dpiX, out uint dpiY) == 0 && dpiX != 0 && dpiY != 0)
                {
                    return (dpiX / 96.0, dpiY / 96.0);
                }
                uint dpi = GetDpiForWindow(window);
                return dpi == 0 ? (1.0, 1.0) : (dpi / 96.0, dpi / 96.0);
            }
            catch
            {
                return (1.0, 1.0);
            }
        }

        private static Int32Rect ScaleRect(Int32Rect rect, double factor)
        {
            return new Int32Rect((int)Math.Round(rect.X * factor), (int)Math.Round(rect.Y * factor), Math.Max(1, (int)Math.Round(rect.Width * factor)), Math.Max(1, (int)Math.Round(rect.Height * factor)));
        }

        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);
        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out CircleLocation point);
        [DllImport("user32.dll")]
        private static extern bool GetPhysicalCursorPos(out CircleLocation point);
        [DllImport("user32.dll")]
        private static extern nint GetForegroundWindow();
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(nint window, out uint processId);
        [DllImport("user32.dll")]
        private static extern uint GetDpiForWindow(nint window);
        [DllImport("user32.dll")]
        private static extern nint MonitorFromWindow(nint window, uint flags);
        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(nint monitor, int dpiType, out uint dpiX, out uint dpiY);
        [DllImport("user32.dll")]
        private static extern bool LogicalToPhysicalPointForPerMonitorDPI(nint window, ref CircleLocation point);
        [DllImport("user32.dll")]
        private static extern bool GetWindowInfo(nint window, ref RegionResult info);
        [DllImport("user32.dll")]
        private static extern nint GetDC(nint window);
        [DllImport("user32.dll")]
        private static extern nint GetWindowDC(nint window);
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(nint window, nint deviceContext);
        [DllImport("gdi32.dll")]
        private static extern uint GetPixel(nint deviceContext, int x, int y);
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(nint target, int x, int y, int width, int height, nint source, int sourceX, int sourceY, uint operation);
        [DllImport("user32.dll")]
        private static extern bool PrintWindow(nint window, nint deviceContext, uint flags);
        [DllImport("comdlg32.dll", CharSet = CharSet.Auto)]
        private static extern bool ChooseColor(ref NativeColorDialogData data);
        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(int key);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern nint SetWindowsHookEx(int hookId, HookProc proc, nint module, uint threadId);
        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(nint hook);
        [DllImport("user32.dll")]
        private static extern nint CallNextHookEx(nint hook, int code, nint wParam, nint lParam);
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern nint GetModuleHandle(string name);
        #endregion

        /// <summary>
        /// Copies the target's pixels into the capture bitmap by the chosen method. WinRt and
        /// DxgiDesktopDuplication read the same screen pixels as ScreenCopy.
        /// </summary>
        private sealed class FrameSource
        {
            private System.Drawing.Bitmap windowBitmap;

            public bool Capture(CaptureMethod method, nint window, Int32Rect windowRect, Int32Rect captureRect, System.Drawing.Bitmap target, System.Drawing.Graphics graphics)
            {
                try
                {
                    switch (method)
                    {
                        case CaptureMethod.WindowBitBlt:
                            return CopyFromWindow(window, windowRect, captureRect, graphics);
                        case CaptureMethod.PrintWindow:
                            return PrintFromWindow(window, windowRect, captureRect, graphics);
                        default:
                            graphics.CopyFromScreen(captureRect.X, captureRect.Y, 0, 0, new System.Drawing.Size(captureRect.Width, captureRect.Height), System.Drawing.CopyPixelOperation.SourceCopy);
                            return true;
                    }
                }
                catch
                {
                    return false;
                }
            }

            private static bool CopyFromWindow(nint window, Int32Rect windowRect, Int32Rect captureRect, System.Drawing.Graphics graphics)
            {
                nint source = GetWindowDC(window);
                if (source == 0)
                {
                    return false;
                }
                nint target = graphics.GetHdc();
                try
                {
                    // 0x00CC0020 is SRCCOPY.
                    return BitBlt(target, 0, 0, captureRect.Width, captureRect.Height, source, captureRect.X - windowRect.X, captureRect.Y - windowRect.Y, 0x00CC0020);
                }
                finally
                {
                    graphics.ReleaseHdc(target);
                    ReleaseDC(window, source);
                }
            }

            private bool PrintFromWindow(nint window, Int32Rect windowRect, Int32Rect captureRect, System.Drawing.Graphics graphics)
            {
                if (windowBitmap == null || windowBitmap.Width != windowRect.Width || windowBitmap.Height != windowRect.Height)
                {
                    Reset();
                    windowBitmap = new System.Drawing.Bitmap(windowRect.Width, windowRect.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                }
                using (System.Drawing.Graphics windowGraphics = System.Drawing.Graphics.FromImage(windowBitmap))
                {
                    nint deviceContext = windowGraphics.GetHdc();
                    bool printed;
                    try
                    {
                        // 2 is PW_RENDERFULLCONTENT, which also draws DirectX content.
                        printed = PrintWindow(window, deviceContext, 2);
                    }
                    finally
                    {
                        windowGraphics.ReleaseHdc(deviceContext);
                    }
                    if (!printed)
                    {
                        return false;
                    }
                }
                System.Drawing.Rectangle source = new System.Drawing.Rectangle(captureRect.X - windowRect.X, captureRect.Y - windowRect.Y, captureRect.Width, captureRect.Height);
                graphics.DrawImage(windowBitmap, new System.Drawing.Rectangle(0, 0, captureRect.Width, captureRect.Height), source, System.Drawing.GraphicsUnit.Pixel);
                return true;
            }

            public void Reset()
            {
                windowBitmap?.Dispose();
                windowBitmap = null;
            }
        }

        /// <summary>
        /// The cached point-ordering delegate (distance from the origin).
        /// </summary>
        private sealed class DelegateCache
        {
            public static readonly DelegateCache PointDistance = new DelegateCache();
            public static Func<Point, double> PointMeasure;

            public double Measure(Point point)
            {
                return Math.Sqrt(point.X * point.X + point.Y * point.Y);
            }
        }
    }
}
