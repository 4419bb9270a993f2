using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace App
{
    /// <summary>
    /// The main window's countdown, aura tracking and overlay state, and the helpers the countdown,
    /// aura and overlay parts share.
    /// </summary>
    public sealed partial class MainWindow2
    {
        // Countdown and readiness.
        private bool autoStartEnabled;
        private bool countdownArmed;
        private bool countdownRunning;
        private bool autoStopOnExpire;
        private bool skipNextStop;
        private TimeSpan countdownDuration;
        private DateTime countdownEndsUtc;
        private bool isPendingFlag;
        private bool isAlertRaised;
        private bool groupResolved;
        private string alertText = string.Empty;
        private bool hasConflict;
        private bool hasRequirement;
        private bool hasTarget;
        private bool hasLimit;
        private bool hasLock;
        private bool hasCooldown;
        private bool hasTimeout;
        private bool hasVersionMismatch;
        private uint expectedVersion;
        private int warningTicks;
        private DateTime warningDeadline;
        private readonly HashSet<string> allowedKeys = new(StringComparer.OrdinalIgnoreCase);
        private string filterText = string.Empty;
        private string currentKey = string.Empty;
        private readonly HashSet<uint> groupMemberIds2 = new();
        private readonly Dictionary<string, ChannelSnapshot> expiringItems = new();
        private readonly ServiceGateway gateway = new();

        // The session's data and the grid snapshot it was last shown as.
        private readonly Dictionary<uint, ChannelSnapshot> snapshots = new();
        private readonly Dictionary<uint, Candidate> channelsById = new();
        private readonly Dictionary<uint, string> namesById = new();
        private readonly Dictionary<uint, string> channelNames = new();
        private readonly Dictionary<string, CacheRecord> recordsByKey = new();
        private readonly RecentSamples fallbackCounts = new();
        private readonly HashSet<uint> excludedIds = new();
        private readonly HashSet<uint> groupMemberIds = new();
        private readonly Dictionary<uint, uint> durations2 = new();
        private StatisticsModel? cachedSample;
        private long dataVersion;
        private (MainWindow9 Sink, long Version, uint BookId, uint Revision)? samplesShown;
        private bool inRaid;
        private bool hasOverride;
        private bool compactView;
        private bool isRefreshing;
        private DateTime lastFlush;
        private uint currentBookId;
        private uint currentRevision;
        private bool hasLevel;
        private int activeLevel2;
        private bool hasOpenChannel;
        private bool forceSelect;
        private DateTime lastActivityTime;
        private DateTime firstSeen2;
        private string preferredName = string.Empty;
        private string pageName = string.Empty;

        // Aura tracking: entries keyed by FormatPair(unit, aura), their aliases, and the aura
        // tables (effect durations of known ids, cooldowns and their kinds, groups).
        private readonly Dictionary<string, CacheCandidate> filesByKey = new();
        private readonly Dictionary<string, string> aliasByName = new();
        private readonly Dictionary<uint, int> durations = new();
        private readonly Dictionary<uint, int> baseDurations = new();
        private readonly Dictionary<uint, int> cooldowns = new();
        private readonly Dictionary<uint, string> cooldownKinds = new();
        private readonly HashSet<uint> reportedDurationIds = new();
        private static readonly HashSet<uint> specialIds = new();
        private readonly Dictionary<uint, List<uint>> childIds = new();
        private readonly Dictionary<uint, ActiveGroup> groupLinks = new();
        private readonly Dictionary<uint, double> holdSeconds = new();
        private readonly Dictionary<uint, double> holdOffsets = new();
        private readonly Dictionary<uint, double> deltaChanges = new();
        private readonly Dictionary<uint, DateTime> firstSeen = new();
        private readonly Dictionary<uint, int> lastSlots = new();
        private readonly Dictionary<uint, ActiveTimer> activeTimers = new();
        private readonly Dictionary<uint, double> chargeMaximums = new();
        private readonly Dictionary<uint, double> chargeValues = new();
        private bool allowEmptyView = true;

        // The overlays: tracked ids, lanes, sticky badge keys, names and the refresh flags.
        private readonly List<uint> itemIds = new();
        private readonly Dictionary<uint, ServiceMode> serviceModes = new();
        private readonly Dictionary<string, byte> alertKeys = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, byte> ignoreFlags = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, byte> holdKeys = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, uint> NameToId = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<uint, int> ordinalIds = new();
        private int nextOrdinal = 1;
        private int refreshForced;
        private int refreshQueued2;
        private int refreshPosted;

        // The badge and row colours.
        private static readonly Brush NeutralBrush = Freeze(Brushes.Gray);
        private static readonly Brush PrimaryBrush = Freeze(new SolidColorBrush(Color.FromRgb(0x4C, 0xAF, 0x50)));
        private static readonly Brush SecondaryBrush2 = Freeze(new SolidColorBrush(Color.FromRgb(0xFF, 0xA7, 0x26)));
        private static readonly Brush NegativeBrush = Freeze(new SolidColorBrush(Color.FromArgb(0x40, 0xFF, 0xA7, 0x26)));
        private static readonly Brush PositiveBrush = Freeze(new SolidColorBrush(Color.FromArgb(0x70, 0xFF, 0xA7, 0x26)));
        private static readonly Brush PositiveHighlightBrush = Freeze(new SolidColorBrush(Color.FromArgb(0x70, 0x4C, 0xAF, 0x50)));
        private static readonly Brush NegativeHighlightBrush = Freeze(new SolidColorBrush(Color.FromArgb(0x40, 0x4C, 0xAF, 0x50)));
        private static readonly Brush chargingBrush = Freeze(new SolidColorBrush(Color.FromRgb(0x42, 0xA5, 0xF5)));
        private static readonly Brush waitingBrush = Freeze(new SolidColorBrush(Color.FromRgb(0xAB, 0x47, 0xBC)));
        private static readonly Brush recoveringBrush = Freeze(new SolidColorBrush(Color.FromRgb(0xEF, 0x53, 0x50)));

        private static Brush Freeze(Brush brush)
        {
            if (brush.CanFreeze && !brush.IsFrozen)
            {
                brush.Freeze();
            }
            return brush;
        }

        // ---- Countdown and readiness ----

        /// <summary>
        /// The countdown overlay's requests: a chosen duration starts the countdown, its edit
        /// switch sets the active state (whose change the overlay shows through SetEditing), clear
        /// resets the countdown, open shows the stats window that gets the countdown's result (a
        /// locked overlay brings up the main window instead), hide hides the overlay, and a
        /// splitter's drag end saves the row weights that ApplyReportSettings gives it back.
        /// </summary>
        private CountdownOverlayWindow WireCountdownOverlay(CountdownOverlayWindow window)
        {
            window.DurationRequested += StartCountdown;
            window.LockChanged += SetActive2;
            window.ClearRequested += ResetCountdownState;
            window.OpenRequested += () =>
            {
                if (activeSink != null && activeSink.IsLoaded)
                {
                    activeSink.Activate();
                    return;
                }
                ToggleTimeline(window, new RoutedEventArgs());
            };
            window.AlternateRequested += () =>
            {
                WindowState = WindowState.Normal;
                Activate();
            };
            window.HideRequested += window.Hide;
            window.DragFinished += () =>
            {
                CountdownOverlayWindow.ProgressSample sample = window.CreateSample();
                ReportSettings report = settings.Report ??= new ReportSettings();
                (report.MarginLeft, report.MarginTop, report.MarginRight, report.MarginBottom) = (sample.FirstValue, sample.SecondValue, sample.ThirdValue, sample.FourthValue);
                configStore.Save(settings);
            };
            window.SetEditing(autoStartEnabled);
            return window;
        }

        /// <summary>Ends the countdown and the readiness and alert state of the cycle.</summary>
        private void ResetCountdownState()
        {
            StopCountdown(true);
            ResetReadinessState();
        }

        /// <summary>Ids other than the selected one and the pinned group that are still watched.</summary>
        private bool HasOtherWatchedIds()
        {
            uint own = selectedId.GetValueOrDefault();
            return groupMemberIds2.Any(id => id != 0u && id != own && !groupMemberIds.Contains(id) && !excludedIds.Contains(id));
        }

        /// <summary>An alert can be raised while the countdown is armed or running and no alert text is set yet.</summary>
        private bool IsAlertActive()
        {
            return isAlertRaised && (countdownArmed || countdownRunning) && string.IsNullOrEmpty(alertText);
        }

        private void RaiseAlert(string text)
        {
            if (string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(alertText))
            {
                return;
            }
            alertText = text;
            groupResolved = false;
            AppendLog(text);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowStatus(true, Localization.Translate(StringTable.Get(-943357512)), Localization.Translate(text));
                audioWindow?.SetStatusText(Localization.Translate(text));
            }));
        }

        /// <summary>Puts an armed cycle back to its start: the pending flag stays, the alert state is cleared. False when no cycle is armed.</summary>
        private bool TryResetCycle()
        {
            if (!isPendingFlag || countdownRunning)
            {
                return false;
            }
            isAlertRaised = false;
            groupResolved = false;
            alertText = string.Empty;
            groupMemberIds2.Clear();
            return true;
        }

        private ServiceSettings? ResolveCurrentRecord()
        {
            uint id = selectedId.GetValueOrDefault();
            if (id == 0u)
            {
                return null;
            }
            return new ServiceSettings { Id = id, Name = TryGetName(id, out string name) ? name : string.Empty };
        }

        /// <summary>Says whether a countdown's unit can be reported by name.</summary>
        private sealed class ServiceGateway
        {
            public bool IsSupported(ServiceSettings record) => record.Id != 0u && !string.IsNullOrWhiteSpace(record.Name);
        }

        /// <summary>
        /// Writes the completed countdown (its length, the alert flags and the alert text) to the log,
        /// refreshes the grid with the final state and sends the request through ApiClient; a failed
        /// send is logged.
        /// </summary>
        private async Task LoadPageAsync(string model, ApiClient.CompletionRequest request)
        {
            AppendLog($"{model} {request.Temperature?.ToString(CultureInfo.InvariantCulture) ?? "-"} {request.IncludeUsage} {request.UseCache} {request.Retry} {request.Verbose} {request.SystemPrompt}");
            if (activeSink != null && activeSink.IsLoaded)
            {
                RefreshGrid(activeSink, true);
            }
            if (await ApiClient.SendAsync(request) is string error)
            {
                AppendLog(error);
            }
        }

        /// <summary>Shows the grid's rows for the selected sample and target from the session's data.</summary>
        private void RefreshGrid(MainWindow9? sink, bool force)
        {
            if (sink == null || !sink.IsLoaded || (!force && !isRefreshing))
            {
                return;
            }
            DateTime now = DateTime.Now;
            uint bookId = selectedId.GetValueOrDefault();
            uint revision = lastSelectedId;
            long version;
            uint group;
            List<PlayerProfile> samples;
            lock (syncLock)
            {
                version = dataVersion;
                durations2.TryGetValue(bookId, out group);
                samples = FilterSamples(bookId, revision, null);
            }
            List<StatisticsModel> records = BuildRows(now, revision);
            ApplySnapshot(new RebuildResult
            {
                Version = version,
                PreviousBookId = currentBookId,
                PreviousRevision = currentRevision,
                BookId = bookId,
                Revision = revision,
                HasLevel = hasLevel,
                Level = activeLevel2,
                RangeStart = firstSeen2 == default ? null : firstSeen2,
                // The chart's range ends before its end, so the end is just after the newest record.
                RangeEnd = lastActivityTime == default ? null : lastActivityTime.AddTicks(1),
                Records = records,
                Samples = samples,
                Downloads = GetCallTree(bookId),
                Groups = BuildSummaryRows(bookId, revision),
                Mappings = GetRankedEntries(bookId, revision, now),
                Measurements = GetRankedCounters(bookId, now),
                Duration = group,
                PinnedRecord = records.FirstOrDefault(row => row.Number == bookId && bookId != 0u),
                ByteCount = (long)records.Where(row => row.Number != 0u).Sum(row => row.Total),
                Count = records.Count(row => row.Number != 0u),
                Total = snapshots.Count,
            });
            isRefreshing = false;
            lastCheck = now;
        }

        /// <summary>The countdown overlay's list shows the badges of the selected unit.</summary>
        private void RefreshListView(CountdownOverlayWindow window)
        {
            ApplyCandidate(window, cachedSample?.Number ?? selectedId.GetValueOrDefault());
        }

        /// <summary>Shows the banner of one unit (its badges) on the countdown overlay.</summary>
        private void ApplyCandidate(CountdownOverlayWindow window, uint id)
        {
            if (!CollectActiveEntries(out List<CacheCandidate> entries) || !CollectActiveEntries(out List<CacheRecord> records))
            {
                return;
            }
            ReportSettings? report = settings?.Report;
            BannerModel banner = BuildSummary(id, entries.Where(candidate => candidate.GetOwnerId() == id).ToList(), records, DateTime.Now, report?.ShowNotes ?? true, report?.ShowFooterText ?? true, report?.ShowSummary ?? true);
            window.SetItems(banner.Title, banner.GetDetail());
        }

        // ---- Overlay refresh ----

        /// <summary>
        /// The overlay's requests, joined as the per-id overlays' are: its primary button pins it
        /// and, pinned, that button or the alternate one unpins it. A row's commands select its
        /// unit (primary), make it the second selection (detail), pin or unpin the unit as the
        /// per-id overlay's secondary button locks it (secondary), or leave it out until it
        /// is attacked again (tertiary). Dismiss closes the overlay.
        /// </summary>
        private OverlayWindow WireChartView(OverlayWindow window)
        {
            window.ActionRequested += () => window.ApplyPinned(true);
            window.AltActionRequested += () => window.ApplyPinned(false);
            window.ItemCommandRequested += (id, command) =>
            {
                if (command <= 1)
                {
                    if (command == 0)
                    {
                        SelectedPageId = id;
                    }
                    else
                    {
                        SelectedViewId = id;
                    }
                    return;
                }
                lock (syncLock)
                {
                    if (command == 3)
                    {
                        excludedIds.Add(id);
                    }
                    else if (!groupMemberIds.Remove(id))
                    {
                        groupMemberIds.Add(id);
                    }
                }
                RequestPanelRefresh(true);
            };
            window.DismissRequested += window.Close;
            return window;
        }

        /// <summary>Closes the per-id overlays when no id is tracked any more.</summary>
        private void CloseOpenPopups()
        {
            List<uint> ids;
            lock (syncLock)
            {
                ids = itemIds.ToList();
            }
            foreach (uint id in detailWindows.Keys.Where(id => !ids.Contains(id)).ToList())
            {
                if (detailWindows.TryGetValue(id, out OverlayWindow2? window))
                {
                    window.Close();
                }
                detailWindows.Remove(id);
            }
        }

        /// <summary>Builds the per-id overlays' rows and shows them.</summary>
        private void RequestRefresh2()
        {
            SyncTrackedIds();
            if (!CollectActiveEntries(out List<CacheCandidate> entries))
            {
                SchedulePendingRefresh();
                return;
            }
            ShowDetailWindows(BuildRows(entries, DateTime.Now));
        }

        /// <summary>The tracked ids are the report's datasets that name an id.</summary>
        private void SyncTrackedIds()
        {
            List<uint> ids = (settings?.Report?.Datasets ?? new List<CaptureOptions2>())
                .Select(dataset => uint.TryParse(dataset.id, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint id) ? id : 0u)
                .Where(id => id != 0u)
                .Distinct()
                .ToList();
            lock (syncLock)
            {
                itemIds.Clear();
                itemIds.AddRange(ids);
            }
        }

        private void ProcessPendingRefresh()
        {
            Interlocked.Exchange(ref refreshPosted, 0);
            RequestPanelRefresh(true);
        }

        /// <summary>Once a second, drops records that ran out more than a minute ago and are no longer checked.</summary>
        private void FlushIfDue(DateTime now)
        {
            if ((now - lastFlush).TotalSeconds < 1.0)
            {
                return;
            }
            lastFlush = now;
            foreach (string key in recordsByKey.Where(pair => !pair.Value.IsChecked && pair.Value.ExpiresAt() is DateTime expires && (now - expires).TotalSeconds > 60.0).Select(pair => pair.Key).ToList())
            {
                recordsByKey.Remove(key);
            }
        }

        private bool IsTracked(CacheRecord record)
        {
            return record.GetOwnerId() != 0u && !excludedIds.Contains(record.GetOwnerId());
        }

        private bool IsRecordFor(CacheRecord record, uint id)
        {
            return record.GetOwnerId() == id || AreSameGroup(record.GetOwnerId(), id);
        }

        /// <summary>A checked record still waiting for its limit.</summary>
        private bool IsWarningFor(CacheRecord record, uint id)
        {
            return record.IsChecked && record.Entry() != null && IsRecordFor(record, id) && !IsAlternateBlockedCode(record.Code());
        }

        private bool IsCurrentRecord(CacheRecord record)
        {
            return record.IsChecked && IsAlternateBlockedCode(record.Code());
        }

        /// <summary>Codes the recovery badge counts (and times by their end): the special auras.</summary>
        private static bool IsAlternateBlockedCode(uint code)
        {
            return code != 0u && specialIds.Contains(code);
        }

        private static bool IsRepeatedEvent(CacheRecord.Rule? rule)
        {
            return rule != null && rule.IsRepeat;
        }

        private static double GetElapsedSeconds(CacheRecord record)
        {
            if (record.LastAt() is DateTime last)
            {
                return Math.Max(0.0, (record.SeenAt() - last).TotalSeconds);
            }
            return record.IntervalSeconds();
        }

        private bool IsActiveCandidate(CacheCandidate candidate) => candidate.IsEnabled;

        private bool IsLiveCandidate(CacheCandidate candidate) => NeedsAttention(candidate, DateTime.Now);

        /// <summary>The number of the unit's entries that are running.</summary>
        private int BuildRowsFor(uint id, List<CacheCandidate> entries)
        {
            return entries.Count(candidate => candidate.IsEnabled && (candidate.GetOwnerId() == id || AreSameGroup(candidate.GetOwnerId(), id)));
        }

        /// <summary>
        /// With running entries, the one with the most time left ("ready"); otherwise the cooldown
        /// that ends first ("waiting"). False when neither exists.
        /// </summary>
        private bool PickBestCandidate(List<CacheCandidate> entries, DateTime now, int running, out CacheCandidate best, out string kind, out double readySeconds, out double waitSeconds)
        {
            best = null;
            kind = string.Empty;
            readySeconds = 0.0;
            waitSeconds = 0.0;
            if (running > 0)
            {
                foreach (CacheCandidate candidate in entries.Where(candidate => candidate.IsEnabled))
                {
                    double left = GetRemainingSeconds(candidate, now);
                    if (best == null || left > readySeconds)
                    {
                        best = candidate;
                        readySeconds = left;
                    }
                }
                if (best != null)
                {
                    kind = StringTable.Get(-943423350);
                    return true;
                }
            }
            foreach (CacheCandidate candidate in entries.Where(candidate => !candidate.IsEnabled && candidate.GetCooldownEnd() is DateTime end && end > now))
            {
                double left = (candidate.GetCooldownEnd().Value - now).TotalSeconds;
                if (best == null || left < waitSeconds)
                {
                    best = candidate;
                    waitSeconds = left;
                }
            }
            if (best == null)
            {
                return false;
            }
            kind = StringTable.Get(-943398389);
            return true;
        }

        /// <summary>The whole cooldown of the entry's aura, shared by its charges; never less than what is left.</summary>
        private double ComputeAdjustedSeconds(CacheCandidate? candidate, double seconds, int charges)
        {
            int cooldown = candidate == null ? 0 : GetDurationSeconds(candidate.GetAuraId());
            if (cooldown <= 0)
            {
                return Math.Max(1.0, seconds);
            }
            return Math.Max(seconds, cooldown / (double)Math.Max(1, charges));
        }

        // ---- Aura tables ----

        private bool IsKnownId(uint auraId) => durations.ContainsKey(auraId);

        private static bool IsSpecialId(uint auraId) => specialIds.Contains(auraId);

        private bool ContainsKnownId(uint auraId)
        {
            return itemIds.Contains(auraId);
        }

        /// <summary>The effect duration of a known aura, in seconds.</summary>
        private int GetPriorityFor(uint auraId) => durations.TryGetValue(auraId, out int seconds) ? seconds : 0;

        /// <summary>The cooldown of an aura, in seconds; 0 when it has none.</summary>
        private int GetDurationSeconds(uint auraId) => cooldowns.TryGetValue(auraId, out int seconds) ? seconds : 0;

        private string GetLabelFor(uint auraId) => cooldownKinds.TryGetValue(auraId, out string? label) ? label : string.Empty;

        /// <summary>Kind A cooldowns count from the effect's end rather than its start.</summary>
        private static bool IsKindA(string label) => string.Equals(label?.Trim(), "A", StringComparison.OrdinalIgnoreCase);

        /// <summary>Auras whose end the event reports itself.</summary>
        private bool IsDisabledCode(uint auraId) => reportedDurationIds.Contains(auraId);

        /// <summary>A duration the feed sends for an effect with no end: the parser's permanent one, 9999 s or more either way.</summary>
        private static bool IsSentinelValue(float seconds) => float.IsFinite(seconds) && MathF.Abs(seconds) >= 9999f;

        private static bool TryAddSeconds(DateTime start, float seconds, out DateTime end)
        {
            if (float.IsNaN(seconds) || seconds <= 0f || seconds >= 9999f)
            {
                end = start;
                return false;
            }
            end = start.AddSeconds(seconds);
            return true;
        }

        /// <summary>The effect duration stored for an id (0 or less is none).</summary>
        private bool TryGetOffset(uint id, out int seconds)
        {
            return baseDurations.TryGetValue(id, out seconds) && seconds > 0;
        }

        private bool TryFindActiveGroup(uint auraId, out ActiveGroup group)
        {
            foreach (ActiveGroup candidate in groupLinks.Values)
            {
                if (candidate.IsEnabled && (candidate.GetPrimaryId() == auraId || candidate.GetMemberIds().Contains(auraId)))
                {
                    group = candidate;
                    return true;
                }
            }
            group = null;
            return false;
        }

        /// <summary>A suppression whose deadline has passed.</summary>
        private static bool IsStaleEntry(CacheCandidate candidate, DateTime now)
        {
            return candidate.IsSuppressed() && candidate.GetSuppressedUntil() is DateTime until && until <= now;
        }

        /// <summary>A special aura counts as running for up to a second past its end.</summary>
        private static bool IsWithinTolerance(CacheCandidate candidate, DateTime now)
        {
            return candidate.GetEndTime() is DateTime end && (now - end).TotalSeconds <= 1.0;
        }

        private static double GetRemainingSeconds(CacheCandidate candidate, DateTime now)
        {
            return candidate.GetEndTime() is DateTime end ? Math.Max(0.0, (end - now).TotalSeconds) : 0.0;
        }

        private static string FormatPair(uint unitId, uint auraId) => unitId.ToString(CultureInfo.InvariantCulture) + ":" + auraId.ToString(CultureInfo.InvariantCulture);

        private static string FormatIdWithText(uint id, string text) => id.ToString(CultureInfo.InvariantCulture) + ":" + text;

        private void RemovePendingKey(string key)
        {
            expiringItems.Remove(key);
        }

        // ---- Names and formats ----

        private uint CurrentKey() => savedSecondary.GetValueOrDefault();

        private string FormatEntryName(uint id, string fallback)
        {
            if (TryGetName(id, out string name))
            {
                return name;
            }
            return string.IsNullOrWhiteSpace(fallback) ? GetAnonymousLabel(id) : fallback.Trim();
        }

        private string GetPlainName(uint id) => StripTrailingNumber(ResolveName(id));

        /// <summary>A name without spaces, punctuation or case differences, for comparing names.</summary>
        private static string NormalizeLabel(string? text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return string.Empty;
            }
            return new string(StripTrailingNumber(text).Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
        }

        private static string TruncateGraphemes(string text, int count)
        {
            StringInfo info = new(text ?? string.Empty);
            return info.LengthInTextElements <= count ? info.String : info.SubstringByTextElements(0, count);
        }

        private static string FormatDecimalSeconds(double seconds) => Math.Max(0.0, seconds).ToString("0.0", CultureInfo.CurrentUICulture);

        private static string FormatWholeSeconds(double seconds) => Math.Ceiling(Math.Max(0.0, seconds)).ToString("0", CultureInfo.CurrentUICulture);

        private static string FormatSecondsLabel(double seconds)
        {
            seconds = Math.Max(0.0, seconds);
            if (seconds < 60.0)
            {
                return FormatDecimalSeconds(seconds);
            }
            TimeSpan span = TimeSpan.FromSeconds(Math.Ceiling(seconds));
            return string.Format(CultureInfo.CurrentUICulture, "{0}:{1:00}", (int)span.TotalMinutes, span.Seconds);
        }

        private static string FormatProgress(double progress) => Math.Clamp(progress, 0.0, 1.0).ToString("P0", CultureInfo.CurrentUICulture);

        /// <summary>Blinking rows alternate every half second.</summary>
        private static bool IsEvenSlot(DateTime now) => (now.Ticks / TimeSpan.TicksPerMillisecond / 500) % 2 == 0;

        /// <summary>Which ids the overlay lists: 0 all, 1 the player's names, 2 the party roster.</summary>
        private int ComputeStatusCode() => Math.Clamp(settings?.Report?.Level ?? 0, 0, 2);

        /// <summary>The party roster's names, in roster order.</summary>
        private Dictionary<string, int> BuildLabelIndex()
        {
            Dictionary<string, int> index = new(StringComparer.OrdinalIgnoreCase);
            foreach (Setting member in settings?.Party?.Members ?? new List<Setting>())
            {
                string name = NormalizeLabel(member.Name);
                if (!string.IsNullOrWhiteSpace(name) && !index.ContainsKey(name))
                {
                    index[name] = index.Count;
                }
            }
            return index;
        }

        /// <summary>0 the selected unit, 1 a unit with the player's name, 2 a roster member, 3 any other.</summary>
        private int GetZeroRank(uint id)
        {
            if (IsOwnUnit(id))
            {
                return 0;
            }
            if (MatchesPlayerName(id))
            {
                return 1;
            }
            return BuildLabelIndex().ContainsKey(NormalizeLabel(ResolveName(id))) ? 2 : 3;
        }

        // ---- Per-id overlays' saved places ----

        /// <summary>The dataset that holds an id's overlay settings; one is added when there is none.</summary>
        private CaptureOptions2 FindOrCreateEntry(uint id)
        {
            IdContext context = new() { Id = id };
            settings ??= new AppSettings();
            settings.Report ??= new ReportSettings();
            CaptureOptions2? entry = settings.Report.Datasets.FirstOrDefault(context.Matches);
            if (entry == null)
            {
                entry = new CaptureOptions2 { id = id.ToString(CultureInfo.InvariantCulture) };
                settings.Report.Datasets.Add(entry);
            }
            return entry;
        }

        // The overlay window's own ranges: opacity 0.2 to 1, scale 0.3 to 1.6.
        private static double GetScaleX(CaptureOptions2 options) => Math.Clamp(options.q6eeac8cdd84e, 0.2, 1.0);

        private static double GetScaleY(CaptureOptions2 options) => options.Scale > 0.0 ? Math.Clamp(options.Scale, 0.3, 1.6) : 1.0;

        private static bool TryGetSavedPoint(CaptureOptions2 options, out Point point)
        {
            point = new Point(options.Left ?? 0.0, options.Top ?? 0.0);
            return options.Left.HasValue && options.Top.HasValue;
        }

        /// <summary>New overlays stack down the right edge of the work area, one row apart.</summary>
        private static (double Left, double Top) ResolvePosition(uint id, int index)
        {
            Rect area = SystemParameters.WorkArea;
            return (area.Right - 320.0, area.Top + 80.0 + index * 72.0);
        }

        /// <summary>Moves a window to a saved point that lies on the screen; elsewhere it stays.</summary>
        private static void TryMoveWindowSilently(Window window, Point point)
        {
            Rect screen = new(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            if (screen.Contains(point))
            {
                window.Left = point.X;
                window.Top = point.Y;
            }
        }

        /// <summary>An icon path relative to the program's folder becomes absolute; blank stays blank.</summary>
        private static string ResolvePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }
            return System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(AppContext.BaseDirectory, path);
        }

        private void SaveOverlayEntry(uint id, Action<CaptureOptions2> change)
        {
            change(FindOrCreateEntry(id));
            configStore.Save(settings);
            RequestPanelRefresh(true);
        }

        // ---- The closures of the overlay parts ----

        /// <summary>The state one BuildOverlayRows pass shares between its steps.</summary>
        private sealed class FilterState
        {
            public MainWindow2 Owner;

            public DateTime syncedAt;

            public Dictionary<uint, List<CacheCandidate>> ItemsById = new();

            public Dictionary<uint, List<CacheCandidate>> PreviousItemsById = new();

            public Dictionary<string, int> Counts = new(StringComparer.OrdinalIgnoreCase);

            public string GroupKey(uint id) => Owner.GroupKeyFor(id);

            public bool IsLabelled(uint id) => Counts.ContainsKey(NormalizeLabel(Owner.ResolveName(id)));

            public bool IsVisible(uint id) => !Owner.excludedIds.Contains(id);

            public int LabelRank(uint id) => Counts.TryGetValue(NormalizeLabel(Owner.ResolveName(id)), out int rank) ? rank : int.MaxValue;

            public int SubRank(uint id) => Owner.IsOwnUnit(id) ? 0 : 1;

            public int DefaultRank(uint id) => Owner.GetZeroRank(id);
        }

        /// <summary>Picks one id per name and remembers the pick under the name.</summary>
        private sealed class ColumnFormat
        {
            public FilterState module;

            public HashSet<string> names;

            public uint PickId(IGrouping<string, uint> group)
            {
                names.Add(group.Key);
                List<uint> members = group.ToList();
                uint pick;
                if (!module.Owner.NameToId.TryGetValue(group.Key, out pick) || !members.Contains(pick))
                {
                    pick = members.OrderByDescending(id => module.ItemsById.TryGetValue(id, out List<CacheCandidate>? found) ? found.Count : 0).ThenBy(id => id).First();
                }
                module.Owner.NameToId[group.Key] = pick;
                module.PreviousItemsById[pick] = members.SelectMany(id => module.ItemsById.TryGetValue(id, out List<CacheCandidate>? found) ? found : new List<CacheCandidate>()).ToList();
                return pick;
            }

            public bool IsStale(string name) => !names.Contains(name);
        }

        /// <summary>The ranks FilterIds keeps one of several same-named ids by.</summary>
        private sealed class ClusterRank
        {
            private readonly uint id;
            private readonly int own;
            private readonly int running;
            private readonly DateTime lastSeen;

            public ClusterRank(uint id, int own, int running, DateTime lastSeen)
            {
                this.id = id;
                this.own = own;
                this.running = running;
                this.lastSeen = lastSeen;
            }

            public uint GetFirst() => id;

            public int GetSecond() => own;

            public int GetThird() => running;

            public DateTime GetFourth() => lastSeen;
        }

        private sealed class ClusterContext
        {
            public Dictionary<uint, List<CacheCandidate>> GroupedEntries;

            public DateTime Cutoff;

            public MainWindow2 Owner;

            public IEnumerable<CacheCandidate> EntriesFor(uint id) => GroupedEntries.TryGetValue(id, out List<CacheCandidate>? found) ? found : Enumerable.Empty<CacheCandidate>();

            public ClusterRank RankOf(uint id)
            {
                List<CacheCandidate> entries = EntriesFor(id).ToList();
                return new ClusterRank(id, Owner.IsOwnUnit(id) ? 1 : 0, entries.Count(candidate => NeedsAttention(candidate, Cutoff)), entries.Select(candidate => candidate.GetLastSeen()).DefaultIfEmpty(DateTime.MinValue).Max());
            }

            public CacheCandidate PickEntry(IGrouping<uint, CacheCandidate> group)
            {
                return group.OrderByDescending(candidate => NeedsAttention(candidate, Cutoff)).ThenByDescending(candidate => candidate.GetLastSeen()).First();
            }
        }

        /// <summary>The selected lane's entries, by aura.</summary>
        private sealed class ByIdFilter
        {
            public uint id;

            public Dictionary<uint, CacheCandidate> lookup = new();

            public bool Matches(CacheCandidate candidate) => candidate.GetUnitId() == id;

            public bool Matches(uint auraId) => lookup.TryGetValue(auraId, out CacheCandidate? candidate) && candidate.IsEnabled;
        }

        /// <summary>A group row's group and the lane filter; matches the lane's entries of the group's counter aura.</summary>
        private sealed class CommandPair
        {
            public ByIdFilter reverse;

            public ActiveGroup command;

            public bool Matches(CacheCandidate candidate) => candidate.GetUnitId() == reverse.id && candidate.GetAuraId() == command.GetCounterId();
        }

        private sealed class DelegateCache2
        {
            public static readonly DelegateCache2 Instance = new();

            public uint SelectCandidateKey(CacheCandidate candidate) => candidate.GetAuraId();

            public uint SelectGroupKey(IGrouping<uint, CacheCandidate> group) => group.Key;

            public CacheCandidate SelectGroupEntry(IGrouping<uint, CacheCandidate> group) => group.OrderByDescending(EnabledFirst).ThenByDescending(NewestFirst).First();

            public bool EnabledFirst(CacheCandidate candidate) => candidate.IsEnabled;

            public bool SecondaryFirst(CacheCandidate candidate) => candidate.Revision > 0u || candidate.GetFallbackRevision() > 0u;

            public DateTime NewestFirst(CacheCandidate candidate) => candidate.GetLastSeen();

            public uint SelectRowId(LaunchOptions row) => row.Id;
        }

        /// <summary>Matches the dataset saved for one id.</summary>
        private sealed class IdContext
        {
            public uint Id;

            public bool Matches(CaptureOptions2 dataset) => string.Equals(dataset?.id?.Trim(), Id.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal);
        }

        /// <summary>One per-id overlay's handlers: they save its place, opacity, scale and mode, and forget it when it closes.</summary>
        private sealed class TextFormat
        {
            public SeenIdsContext layout;

            public uint width;

            // Moved: the new place is saved.
            public void Handle(double left, double top) => layout.Owner.SaveOverlayEntry(width, entry => { entry.Left = left; entry.Top = top; });

            // The primary button turns the compact view on.
            public void Handle() => layout.Owner.SaveOverlayEntry(width, entry => entry.IsVisible = true);

            // In the compact view the same button turns it off.
            public void HandleAlternate() => layout.Owner.SaveOverlayEntry(width, entry => entry.IsVisible = false);

            // The secondary button locks or unlocks the overlay.
            public void HandleSecondary() => layout.Owner.SaveOverlayEntry(width, entry => entry.IsLocked = !entry.IsLocked);

            public void Handle(double opacity) => layout.Owner.SaveOverlayEntry(width, entry => entry.q6eeac8cdd84e = opacity);

            public void HandleAlternate(double scale) => layout.Owner.SaveOverlayEntry(width, entry => entry.Scale = scale);

            public void Handle(object? sender, EventArgs e)
            {
                if (layout.Owner.detailWindows.TryGetValue(width, out OverlayWindow2? window) && ReferenceEquals(window, sender))
                {
                    layout.Owner.detailWindows.Remove(width);
                }
            }
        }

        private sealed partial class SeenIdsContext
        {
            public bool IsNotSeen(uint id) => SeenIds == null || !SeenIds.Contains(id);
        }

        private sealed partial class BannerModel
        {
            public void SetItems(IReadOnlyList<StatusViewModel> list) => items = list ?? Array.Empty<StatusViewModel>();

            public bool IsShown() => items.Count > 0;

            public IReadOnlyList<StatusViewModel> GetDetail() => items;
        }

        /// <summary>A group of auras: its primary aura, its kind and icon, its members and their durations, and its counter and linked auras.</summary>
        private sealed partial class ActiveGroup
        {
            public bool IsEnabled { get; init; } = true;

            public uint GetPrimaryId() => id;

            public string GetKind() => author;

            public string GetIconPath() => summary;

            public List<uint> GetMemberIds() => fileIds;

            public uint GetCounterId() => size;

            public uint GetLinkedId() => revision;

            public List<int> GetDurations() => added;
        }

        /// <summary>
        /// One tracked aura of one unit. The fields hold: firstId the unit, secondId the aura,
        /// extraId the last stack count, firstSeen the end of a suppression, minValue the stack
        /// value, maxValue the cycle seconds, startedAt/expiresAt the effect's start and end,
        /// updatedAt the stack time, retryCount the charges, createdAt the last sighting, isPinned
        /// the suppression and lastChecked the cooldown's end.
        /// </summary>
        private sealed partial class CacheCandidate
        {
            public uint EntryId => secondId;

            public uint GetUnitId() => firstId;

            public void SetUnitId(uint value) => firstId = value;

            public uint GetOwnerId() => firstId;

            public uint GetAuraId() => secondId;

            public void SetAuraId(uint value) => secondId = value;

            public uint GetKindId() => secondId;

            public void SetStacks(uint value) => extraId = value;

            public uint GetFallbackRevision() => extraId;

            public void SetStackTime(DateTime? value) => updatedAt = value;

            public void SetStackValue(double? value) => minValue = value;

            public double? GetRatio() => minValue;

            public void SetCycleCount(double? value) => maxValue = value;

            public double? GetTotalSeconds() => maxValue;

            public DateTime? GetStartTime() => startedAt;

            public DateTime? GetStartedAt() => startedAt;

            public void SetStartTime(DateTime? value) => startedAt = value;

            public DateTime? GetEndTime() => expiresAt;

            public DateTime? GetEndsAt() => expiresAt;

            public DateTime? GetEnabledUntil() => expiresAt;

            public void SetEndTime(DateTime? value) => expiresAt = value;

            public DateTime? GetCooldownEnd() => lastChecked;

            public DateTime? GetExpiresAt() => lastChecked;

            public void SetCooldownEnd(DateTime? value) => lastChecked = value;

            public void SetCharges(int value) => retryCount = value;

            public DateTime GetLastSeen() => createdAt;

            public void SetLastSeen(DateTime value) => createdAt = value;

            public bool IsSuppressed() => isPinned;

            public void SetSuppressed(bool value) => isPinned = value;

            public DateTime? GetSuppressedUntil() => firstSeen;

            public void SetSuppressedUntil(DateTime? value) => firstSeen = value;

            /// <summary>Neither running nor cooling down: nothing of it is shown.</summary>
            public bool IsRemoved() => !isEnabled && !lastChecked.HasValue;

            public CacheCandidate Clone() => (CacheCandidate)MemberwiseClone();
        }

        /// <summary>A row of the per-id overlays; the fields keep their order: processId the id, executablePath the name, arguments the icon, runElevated inactive, and so on.</summary>
        private sealed partial class LaunchOptions
        {
            public uint Id { get => processId; init => processId = value; }

            public string IconPath { get => arguments; init => arguments = value; }

            public bool IsInactive { get => runElevated; init => runElevated = value; }

            public string Status { get => workingFolder; init => workingFolder = value; }

            public string Detail { get => logFile; init => logFile = value; }

            public int Count { get => timeoutMs; init => timeoutMs = value; }

            public int ExtraCount { get => retryCount; init => retryCount = value; }

            public bool ShowExtra { get => showWindow; init => showWindow = value; }

            public bool ShowBadge { get => useShellExecute; init => useShellExecute = value; }

            public double RemainingSeconds { get => scaleX; init => scaleX = value; }

            public string TimeLabel { get => userName; init => userName = value; }

            public double Progress { get => scaleY; init => scaleY = value; }

            public bool IsEscalated { get => isTest; init => isTest = value; }

            public bool IsAlternate { get => isSilent; init => isSilent = value; }

            public bool IsMarked { get => isDebug; init => isDebug = value; }
        }

        /// <summary>The recent hit records: which target a unit hit last.</summary>
        private sealed partial class RecentSamples
        {
            private readonly List<PlayerProfile> samples = new();

            public void Clear()
            {
                samples.Clear();
            }

            /// <summary>The target the unit hit most recently since the given time, skipping excluded ones, and how often it was hit.</summary>
            public uint FindRecent(DateTime since, uint unitId, HashSet<uint> excluded, out long count)
            {
                PlayerProfile? latest = samples.Where(sample => sample.CreatedAt >= since && sample.GetOwnerId() == unitId && sample.DeviceId != 0u && !excluded.Contains(sample.DeviceId)).OrderByDescending(sample => sample.CreatedAt).FirstOrDefault();
                if (latest == null)
                {
                    count = 0L;
                    return 0u;
                }
                count = samples.LongCount(sample => sample.CreatedAt >= since && sample.GetOwnerId() == unitId && sample.DeviceId == latest.DeviceId);
                return latest.DeviceId;
            }
        }
    }

    /// <summary>
    /// One rebuild of the grid: the data version and selection it was built for, the selection it
    /// replaces, the date range, and its rows.
    /// </summary>
    public sealed class RebuildResult
    {
        public long Version { get; init; }
        public uint BookId { get; init; }
        public uint PreviousBookId { get; init; }
        public uint Revision { get; init; }
        public uint PreviousRevision { get; init; }
        public bool HasLevel { get; init; }
        public int Level { get; init; }
        public DateTime? RangeStart { get; init; }
        public DateTime? RangeEnd { get; init; }
        public List<StatisticsModel> Records { get; init; } = new();
        public List<PlayerProfile> Samples { get; init; } = new();
        public List<DownloadProgress> Downloads { get; init; } = new();
        public List<LatencyStats> Groups { get; init; } = new();
        public List<MetricSample2> Mappings { get; init; } = new();
        public List<Measurement2> Measurements { get; init; } = new();
        public uint Duration { get; init; }
        public StatisticsModel? PinnedRecord { get; init; }
        public long ByteCount { get; init; }
        public int Count { get; init; }
        public long Total { get; init; }

        public long GetVersion() => Version;
        public uint GetBookId() => BookId;
        public uint GetPreviousBookId() => PreviousBookId;
        public uint GetRevision() => Revision;
        public uint GetPreviousRevision() => PreviousRevision;
        public bool GetHasLevel() => HasLevel;
        public int GetLevel() => Level;
        public DateTime? GetRangeStart() => RangeStart;
        public DateTime? GetRangeEnd() => RangeEnd;
        public List<StatisticsModel> GetRecords() => Records;
        public List<DownloadProgress> GetDownloads() => Downloads;
        public List<LatencyStats> GetGroups() => Groups;
        public List<Measurement2> GetMeasurements() => Measurements;
        public uint GetDuration() => Duration;
        public int GetCount() => Count;
        public long GetTotal() => Total;
    }
}
