using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace App
{
    /// <summary>
    /// The start-up flow's steps, the update check and install, the data cache and the toolbar
    /// settings.
    /// </summary>
    public sealed partial class MainWindow2
    {
        private bool hiddenModeActive;
        private readonly Dictionary<string, CacheLoader.CacheEntry> sourceRecords = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<CacheLoader.CacheGroupItem>> sourceGroups = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<uint, int> queueCounts = new();

        private sealed class RecordHolder
        {
            public ConfigRecord Record;

            public bool MatchesName(string name)
            {
                return string.Equals(name, Record.GetKey(), StringComparison.OrdinalIgnoreCase);
            }
        }

        private sealed class OwnerRef
        {
            public MainWindow2 owner;

            public uint id;

            public int count;

            public void Apply()
            {
                owner.queueCounts[id] = count;
                owner.RequestPanelRefresh(true);
            }
        }

        private sealed class ErrorHolder2
        {
            public ProgressDialog? error;

            public void Report(string text)
            {
                error?.Dispatcher.BeginInvoke(new Action(() => error.SetDetail(text)));
            }

            public void Report(double? progress)
            {
                error?.Dispatcher.BeginInvoke(new Action(() => error.SetProgress(progress)));
            }
        }

        /// <summary>A missing handler table is created, so the branches below can write to it.</summary>
        private static void NormalizeSettings(ServerSettings server)
        {
            server.Handlers ??= new Dictionary<string, StateSnapshot>(StringComparer.OrdinalIgnoreCase);
            server.RetryCount = Math.Clamp(server.RetryCount, 1, 60);
        }

        private bool ConfirmDiscardChanges()
        {
            return MessageBox.Show(this, "Switch to hidden mode? Unsaved changes are discarded.", Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>A hotkey as stored: trimmed, with no spaces around its '+' separators.</summary>
        private static string NormalizeHotkeyText(string? text)
        {
            return string.Join("+", (text ?? string.Empty).Split('+', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
        }

        /// <summary>The hotkey and handler settings take effect: the toolbar lists follow them.</summary>
        private void ApplyHotkeySettings()
        {
            RefreshStatusFlags();
        }

        private void RefreshToolbarItems()
        {
            RaisePropertyChanged(nameof(ShortcutItems));
            RaisePropertyChanged(nameof(MenuItems));
        }

        /// <summary>Saves the settings off the UI thread; false when the write failed.</summary>
        private async Task<bool> SaveAsync(bool force = false)
        {
            AppSettings current = settings;
            if (current == null && !force)
            {
                return true;
            }
            try
            {
                await Task.Run(() => configStore.Save(current));
                return true;
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message);
                return false;
            }
        }

        // The update check's answer: a JSON object with "version", "url", "notes" and "force".
        private static bool TryReadBooleanFlag(JsonElement root, out bool value)
        {
            value = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("force", out JsonElement element) && element.ValueKind == JsonValueKind.True;
            return value;
        }

        private static bool TryReadValueAsString(JsonElement root, out string value)
        {
            value = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("version", out JsonElement element) ? (element.ValueKind == JsonValueKind.String ? element.GetString() ?? string.Empty : element.GetRawText()).Trim() : string.Empty;
            return value.Length > 0;
        }

        private static string? ExtractUrlFromJson(JsonElement root)
        {
            return root.ValueKind == JsonValueKind.Object && root.TryGetProperty("url", out JsonElement element) && element.ValueKind == JsonValueKind.String && Uri.TryCreate(element.GetString(), UriKind.Absolute, out Uri? uri) ? uri.ToString() : null;
        }

        private static string? ReadTrimmedStringValue(JsonElement root)
        {
            return root.ValueKind == JsonValueKind.Object && root.TryGetProperty("notes", out JsonElement element) && element.ValueKind == JsonValueKind.String ? element.GetString()?.Trim() : null;
        }

        /// <summary>Opens the download page that a forced update points to.</summary>
        private static void OpenLinkInBrowser()
        {
            OpenUrl(StringTable.Get(-943348832));
        }

        private static void OpenUrl(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException)
            {
            }
        }

        private static void TerminateApplication()
        {
            Application.Current?.Shutdown();
        }

        /// <summary>Shows the error, ends the program and returns false for the caller to pass on.</summary>
        private bool ShowErrorAndQuit(string title, string message)
        {
            MessageBox.Show(this, message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            TerminateApplication();
            return false;
        }

        /// <summary>
        /// Tells the user the zone can't be used, offers its page and ends the program: false, for
        /// the start-up flow to stop.
        /// </summary>
        private bool ConfirmAndShutdown(ZoneRecord zone, string address, string title, string message)
        {
            if (MessageBox.Show(this, message, Localization.Translate(title), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
            {
                OpenUrl(address);
            }
            TerminateApplication();
            return false;
        }

        /// <summary>
        /// Downloads the new version's installer for the channel, reporting progress, and starts it
        /// for the program to be replaced once it exits. (true, "") on success; (false, reason)
        /// otherwise.
        /// </summary>
        private static async Task<(bool, string)> ExecuteWithProgressAsync(string version, string url, string channel, Action<string> report, Action<double?> progress)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"update-{channel}-{version}.exe");
            try
            {
                using HttpClient client = new() { Timeout = TimeSpan.FromMinutes(10) };
                using HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                long? total = response.Content.Headers.ContentLength;
                await using (System.IO.Stream source = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                await using (System.IO.FileStream target = System.IO.File.Create(path))
                {
                    byte[] buffer = new byte[81920];
                    long done = 0;
                    int read;
                    while ((read = await source.ReadAsync(buffer).ConfigureAwait(false)) > 0)
                    {
                        await target.WriteAsync(buffer.AsMemory(0, read)).ConfigureAwait(false);
                        done += read;
                        progress(total > 0 ? done * 100.0 / total.Value : null);
                    }
                }
                report(version);
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
                TerminateApplicationLater();
                return (true, string.Empty);
            }
            catch (Exception ex) when (ex is HttpRequestException or System.IO.IOException or TaskCanceledException or UnauthorizedAccessException or System.ComponentModel.Win32Exception or InvalidOperationException)
            {
                return (false, ex.Message);
            }
        }

        private static void TerminateApplicationLater()
        {
            Application.Current?.Dispatcher.BeginInvoke(new Action(TerminateApplication));
        }

        // RunStartupFlow's state: the re-entry guard, the hidden flag and the programs the check saw.
        private bool startupFlowStarted;
        private bool isHidden;
        private IReadOnlyCollection<string> currentItems = Array.Empty<string>();
        private NetworkCaptureMonitor? captureMonitor;

        /// <summary>Stores the region in the settings; false when the settings can't be written.</summary>
        private async Task<bool> SaveSettingAsync(ProgressDialog dialog, string? region)
        {
            settings ??= configStore.Load();
            settings.qcd17de8832bc = region ?? string.Empty;
            dialog.SetProgress(5.0);
            return await SaveAsync(true);
        }

        /// <summary>The names of the programs running now, for the start-up check.</summary>
        private IReadOnlyCollection<string> GetRunningProcessNames(AppSettings? profile)
        {
            try
            {
                Process[] processes = Process.GetProcesses();
                try
                {
                    return processes.Select(process => process.ProcessName).ToList();
                }
                finally
                {
                    foreach (Process process in processes)
                    {
                        process.Dispose();
                    }
                }
            }
            catch (InvalidOperationException)
            {
                return null!;
            }
        }

        /// <summary>Takes the loaded profile, or the saved one, and lays the window out from it.</summary>
        private void LoadProfile(AppSettings? profile)
        {
            settings = profile ?? configStore.Load();
            // The saved server address is the one the program's relative addresses resolve against.
            if (!string.IsNullOrWhiteSpace(settings.q7a7f131fbc9b.qc9d55d47050c))
            {
                UrlBuilder.BaseAddress = settings.q7a7f131fbc9b.qc9d55d47050c;
            }
            currentItems = GetRunningProcessNames(settings);
            ApplySavedLayout();
        }

        /// <summary>Starts loading the zone's name tables; the flow does not wait on the answer.</summary>
        private async Task<bool> LoadZoneNameTablesAsync()
        {
            await ChannelCatalog.LoadAsync(ZoneCatalog.Find(settings?.qcd17de8832bc));
            return ChannelCatalog.Counts().Available;
        }

        /// <summary>Fetches the zone's current text map; an unreachable server leaves the last one.</summary>
        private async Task<bool> FetchTextMapAsync()
        {
            await JsonCatalog.FetchMapAsync();
            return true;
        }

        /// <summary>The zone's catalog must be there: CheckAccessAsync stops the program otherwise.</summary>
        private Task<bool> CheckCatalogAsync(ProgressDialog dialog)
        {
            return CheckAccessAsync();
        }

        /// <summary>
        /// Takes the server's time, at the address the timeline window asks, into the clock that
        /// window reads; an unreachable server leaves the local clock in use.
        /// </summary>
        private async Task<bool> RunSyncAsync()
        {
            ZoneRecord zone = ZoneCatalog.Find(settings?.qcd17de8832bc);
            serverClock = new ServerClock(Authorizer.ResolveAddress(zone, settings?.q7a7f131fbc9b?.qc9d55d47050c).TrimEnd('/') + StringTable.obq(-943400953));
            await serverClock.SyncAsync(System.Threading.CancellationToken.None);
            return true;
        }

        private ServerClock? serverClock;

        private Task<bool> LoadCacheAsync()
        {
            return RefreshCacheAsync();
        }

        /// <summary>
        /// Loads the zone's catalog, which names each event kind's code: it fills the profile's
        /// event-code table, which the next step saves. A missing catalog leaves the saved table.
        /// </summary>
        private async Task<bool> RefreshDataAsync()
        {
            NameIndex? index = await CatalogReader.ParseCatalogAsync(ZoneCatalog.Find(settings?.qcd17de8832bc), WriteLog);
            if (settings != null)
            {
                index?.WriteTo(settings, StringTable.Get(-943352443));
            }
            return true;
        }

        /// <summary>
        /// Starts or stops the capture of combat events on the device the settings window picked
        /// (kept in settings.process.Defaults under StringTable.Get(-943420428), as it reads it). A
        /// device that is missing or fails is logged, and the start goes on without capture.
        /// </summary>
        private Task ToggleAsync(bool on)
        {
            captureMonitor?.Stop();
            captureMonitor = null;
            // A new offset drops what a stopped monitor still hands on.
            Interlocked.Increment(ref busyCounter);
            if (on && settings != null)
            {
                NetworkCaptureMonitor monitor = CreateViewModel(settings);
                try
                {
                    monitor.Start(settings.process.Defaults.Resolve(StringTable.Get(-943420428)));
                    captureMonitor = monitor;
                }
                catch (Exception ex)
                {
                    WriteLog(ex.Message);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>Writes the settings file once, so the other windows find it.</summary>
        private Task<bool> ExportAsync()
        {
            return SaveAsync(true);
        }

        /// <summary>The capture needs a port to listen on.</summary>
        private Task<bool> ValidateAsync()
        {
            if (settings != null && (settings.ListenPort <= 0 || settings.ListenPort > 65535))
            {
                settings.ListenPort = settings.DefaultPort;
            }
            return Task.FromResult(settings != null);
        }

        private async Task<bool> RunStartupAsync()
        {
            await ToggleAsync(true);
            return true;
        }

        /// <summary>Stops the capture when the window closes.</summary>
        private Task<bool> RunShutdownAsync()
        {
            Closed += (_, _) => captureMonitor?.Stop();
            return Task.FromResult(true);
        }

        private Task InitializeAsync()
        {
            ApplyViewState(ConnectionState.Progress);
            return Task.CompletedTask;
        }

        /// <summary>Shows the first view; a failure is logged and the view tried once more when the window is idle.</summary>
        private void LoadPageWithRetry(ProgressDialog dialog)
        {
            try
            {
                ApplyViewState(ConnectionState.Overview);
            }
            catch (InvalidOperationException ex)
            {
                WriteLog(ex.Message);
                Dispatcher.BeginInvoke(new Action(() => ApplyViewState(ConnectionState.Overview)), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>Starts the window's timers.</summary>
        private void StartTimers()
        {
            refreshTimer.Start();
            UpdateTimerState();
        }

        /// <summary>Runs once the window shows: the status views and buttons follow the start.</summary>
        private void RefreshAfterStartup()
        {
            RefreshStatusFlags();
        }

        private void MarkRefreshed()
        {
            lastCheck = DateTime.UtcNow;
        }

        /// <summary>After a failed start the capture still runs, so events are not lost; the window stays hidden.</summary>
        private async Task StartBackgroundWorkAsync()
        {
            try
            {
                await ToggleAsync(true);
            }
            catch (Exception ex)
            {
                WriteLog(ex.Message);
            }
        }
    }
}
