using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using EventKind = App.CombatEventParser.EventKind;

namespace App
{
    /// <summary>
    /// The combat-event pipeline's state and helpers: the attack calls and routes that self damage
    /// is matched with, the per-unit totals and buff records the tables are built from, and the
    /// tables' caches.
    /// </summary>
    public sealed partial class MainWindow2
    {
        // The hit flags counted per unit and skill, in the order of the level, p50, p95 and p99
        // counts: the first four flags of the parser's flag table.
        private static readonly string[] tagNames = { StringTable.Get(-943344227), StringTable.Get(-943039160), StringTable.Get(-943039148), StringTable.Get(-943039127) };

        private readonly Dictionary<string, ArchiveHeader> entriesByKey = new();
        private readonly Dictionary<long, List<ArchiveHeader>> callsBySession = new();
        private readonly Dictionary<string, ChunkInfo> sessionIds = new();
        private readonly Dictionary<long, List<ItemRecord>> pendingBySession = new();
        private readonly Dictionary<string, uint> idByKey = new();
        private readonly Dictionary<uint, string> cachedNames = new();
        private readonly Dictionary<CompositeKey, Queue<long>> rateLimitWindows = new();
        private readonly HashSet<uint> knownSessionIds = new();
        private readonly HashSet<uint> allIds = new();
        private readonly HashSet<uint> activeIds = new();
        private readonly Dictionary<(uint, uint), MeterReading> aggregatesByKey = new();
        private readonly Dictionary<uint, int> reportedCounts = new();
        private readonly Dictionary<uint, long> reportedAt = new();
        private readonly Dictionary<(long, long, uint), List<StatisticsModel>> rowCache = new();
        private readonly Dictionary<(long, uint), List<DownloadProgress>> treeCache = new();
        private readonly Dictionary<(long, long, uint, uint), CacheEntry2> summaryCache = new();
        private readonly Dictionary<(long, long, uint, uint), List<MetricSample2>> rankedEntryCache = new();
        private readonly Dictionary<(long, long, uint), List<Measurement2>> rankedCounterCache = new();
        private readonly Dictionary<uint, uint> cachedPrimary = new();
        private readonly Dictionary<uint, uint> cachedSecondary = new();
        private long callCounter;
        private long tickBucket;
        private string? currentSession2;
        private string currentLabel = string.Empty;
        private bool hasPendingStart;
        private bool hasPending;

        // ---- Filters ----

        /// <summary>Remote events count only from the own units and units already seen fighting.</summary>
        private bool IsTrackedSource(uint id)
        {
            lock (syncLock)
            {
                return IsPinned(id) || IsWatched(id);
            }
        }

        /// <summary>The selected unit and the pinned group.</summary>
        private bool IsPinned(uint id) => id != 0u && (IsOwnUnit(id) || groupMemberIds.Contains(id));

        /// <summary>A unit seen attacking or dealing damage, unless it is excluded.</summary>
        private bool IsWatched(uint id) => id != 0u && !excludedIds.Contains(id) && (knownSessionIds.Contains(id) || snapshots.ContainsKey(id));

        /// <summary>The entered account is one of the allowed keys (the readiness check reads the same).</summary>
        private bool IsAllowedAccount() => allowedKeys.Contains(filterText?.Trim().ToUpperInvariant() ?? string.Empty);

        private static bool IsBatchable(CombatEventParser.CombatEvent e) => e.Kind is EventKind.Action or EventKind.BuffStart or EventKind.BuffUpdate or EventKind.BuffEnd;

        private static bool IsRepeatedEvent(CombatEventParser.CombatEvent e) => e.IsRepeat;

        /// <summary>The records count while the countdown runs, and are kept while a cycle is armed.</summary>
        private bool IsMeterActive() => countdownRunning;

        private bool IsSuspended() => isPendingFlag && !countdownRunning;

        /// <summary>
        /// Counts the self damage of units other than the selected one; the count reaches the
        /// per-id overlays at most once a second.
        /// </summary>
        private void ReportCountThrottled(uint id)
        {
            reportedCounts.TryGetValue(id, out int count);
            reportedCounts[id] = ++count;
            long ticks = Environment.TickCount64;
            if (reportedAt.TryGetValue(id, out long last) && ticks - last < 1000L)
            {
                return;
            }
            reportedAt[id] = ticks;
            _ = DelayAsync(id, count, TimeSpan.FromMilliseconds(250));
        }

        // ---- What an event tells about its units ----

        /// <summary>An action names its unit; a better name replaces a placeholder or shorter one.</summary>
        private void HandleStatusChange(CombatEventParser.CombatEvent e)
        {
            if (e.Kind != EventKind.Action || e.SourceId == 0u)
            {
                return;
            }
            string name = ResolveAlias(e.ActorName());
            if (IsPlaceholderName(name))
            {
                return;
            }
            lock (syncLock)
            {
                if (!namesById.TryGetValue(e.SourceId, out string? known) || IsBetterName(known ?? string.Empty, name))
                {
                    namesById[e.SourceId] = name;
                }
            }
        }

        /// <summary>Every unit that acts or hits joins the roster the raid table lists.</summary>
        private void HandleSignal(CombatEventParser.CombatEvent e)
        {
            if (e.SourceId == 0u || e.Kind is not (EventKind.Action or EventKind.Attack or EventKind.SelfDamage))
            {
                return;
            }
            lock (syncLock)
            {
                allIds.Add(e.SourceId);
            }
        }

        /// <summary>Units with buff activity are the active ids the tables keep a row for.</summary>
        private void IndexPageKey(CombatEventParser.CombatEvent e, DateTime now)
        {
            uint unit = e.TargetId != 0u ? e.TargetId : e.SourceId;
            if (unit != 0u && e.Kind != EventKind.Action)
            {
                activeIds.Add(unit);
            }
        }

        /// <summary>Break, shield and immune updates mark their target as seen.</summary>
        private void HandleUpdate(CombatEventParser.CombatEvent e, DateTime now)
        {
            if (e.TargetId == 0u)
            {
                return;
            }
            allIds.Add(e.TargetId);
            UpsertEndpoint(channelsById, e.TargetId, now, string.Empty);
        }

        /// <summary>A changed table bumps the data version, so the cached tables are rebuilt.</summary>
        private void RequestRefresh(bool changed)
        {
            if (changed)
            {
                Interlocked.Increment(ref dataVersion);
            }
            RequestPanelRefresh(false);
        }

        // ---- Resets ----

        private void ReleaseView()
        {
            cachedSample = null;
            savedPrimary = null;
            savedSecondary = null;
        }

        private void ClearCaches()
        {
            rowCache.Clear();
            treeCache.Clear();
            summaryCache.Clear();
            rankedEntryCache.Clear();
            rankedCounterCache.Clear();
            cachedPrimary.Clear();
            cachedSecondary.Clear();
        }

        /// <summary>Queued self damage is stored without a call.</summary>
        private void CommitPending()
        {
            foreach (ItemRecord entry in pendingBySession.Values.SelectMany(list => list).ToList())
            {
                StoreCall(entry.Command, null, entry.Timestamp, entry.Reason);
            }
            pendingBySession.Clear();
        }

        /// <summary>Queued self damage that no call can match any more (older than 5 s) is stored without one.</summary>
        private void ProcessDueEntries(DateTime now)
        {
            foreach (long session in pendingBySession.Keys.ToList())
            {
                List<ItemRecord> pending = pendingBySession[session];
                foreach (ItemRecord entry in pending.Where(item => (now - item.Timestamp).TotalSeconds > 5.0).ToList())
                {
                    pending.Remove(entry);
                    StoreCall(entry.Command, null, entry.Timestamp, entry.Reason);
                }
                if (pending.Count == 0)
                {
                    pendingBySession.Remove(session);
                }
            }
        }

        private void ResetRaidState()
        {
            RefreshStatusFlags();
            RequestPanelRefresh(true);
        }

        private void ResetOverrideState()
        {
            RequestPanelRefresh(true);
        }

        /// <summary>After an override ends, only the buff state stays: the damage totals start again.</summary>
        private void KeepBatchableOnly()
        {
            lock (syncLock)
            {
                snapshots.Clear();
                channelsById.Clear();
                fallbackCounts.Clear();
                firstSeen2 = default;
                lastActivityTime = default;
                ClearCaches();
            }
            RequestRefresh(true);
        }

        // ---- Names and keys ----

        private string ResolveAlias(string? name)
        {
            string text = (name ?? string.Empty).Trim();
            return aliasByName.TryGetValue(text, out string? alias) && !string.IsNullOrWhiteSpace(alias) ? alias.Trim() : text;
        }

        /// <summary>A real name beats a placeholder, and a longer real name a shorter one.</summary>
        private static bool IsBetterName(string current, string candidate)
        {
            return !IsPlaceholderName(candidate) && (IsPlaceholderName(current) || candidate.Trim().Length > current.Trim().Length);
        }

        /// <summary>A blank name, a bare number, or the "id" label a unit gets when no name is known.</summary>
        private static bool IsPlaceholderName(string? name)
        {
            return string.IsNullOrWhiteSpace(name)
                || name.Trim().All(char.IsDigit)
                || name.Trim().StartsWith(StringTable.Get(-943356848), StringComparison.OrdinalIgnoreCase);
        }

        private bool HasKnownName(uint id) => TryGetName(id, out _) || cachedNames.ContainsKey(id);

        private string ResolveDisplayLabel(uint id)
        {
            if (TryGetName(id, out string name))
            {
                return name;
            }
            return cachedNames.TryGetValue(id, out string? alias) && !string.IsNullOrWhiteSpace(alias) ? alias : ResolveName(id);
        }

        /// <summary>A known name only; blank when none is known.</summary>
        private string GetDisplayLabel(uint id)
        {
            if (TryGetName(id, out string name))
            {
                return name;
            }
            return cachedNames.TryGetValue(id, out string? alias) ? alias ?? string.Empty : string.Empty;
        }

        private static string GetTitle() => Localization.Translate(StringTable.Get(-943416949));

        /// <summary>An attack's code, when it is the 8-byte hex key, starts with its owner's id.</summary>
        private static ContentInfo? ParseCodeEntry(string? code)
        {
            if (string.IsNullOrWhiteSpace(code) || code.Length != 16)
            {
                return null;
            }
            try
            {
                return new ContentInfo { OwnerId = BitConverter.ToUInt32(Convert.FromHexString(code), 0) };
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private static string FormatPairKey(uint first, uint second) => first.ToString(CultureInfo.InvariantCulture) + ":" + second.ToString(CultureInfo.InvariantCulture);

        private static string FormatLongPairKey(long first, uint second) => first.ToString(CultureInfo.InvariantCulture) + ":" + second.ToString(CultureInfo.InvariantCulture);

        /// <summary>Blank for a blank text, so no label is stored for it.</summary>
        private static string FormatIdLabel(uint id, string? text) => string.IsNullOrWhiteSpace(text) ? string.Empty : FormatIdWithText(id, text.Trim());

        // ---- Records and totals ----

        /// <summary>
        /// A buff start or update keeps its record (per unit and buff instance) running: the unit
        /// is the target, or the source when there is none; Flags carries the stacks.
        /// </summary>
        private void ResolvePendingEntry(CombatEventParser.CombatEvent e, DateTime now)
        {
            string label = FormatIdLabel(e.SourceId, e.Fingerprint);
            uint unit = e.TargetId != 0u ? e.TargetId : e.SourceId;
            if (label.Length == 0 || unit == 0u || e.BuffId == 0u)
            {
                return;
            }
            if (!recordsByKey.TryGetValue(label, out CacheRecord? record))
            {
                record = new CacheRecord { VehicleId = unit, DisplayPid = e.BuffId, Rules = new CacheRecord.Rule() };
                recordsByKey[label] = record;
            }
            // A record that ran out without a buff end is closed at its end time, so the gap
            // before this start is not counted as uptime.
            if (record.IsChecked && record.Expires is DateTime expires && expires <= now)
            {
                CloseRecord(record, now);
            }
            if (!record.IsChecked)
            {
                record.IsChecked = true;
                record.Last = now;
                record.Count++;
            }
            record.Seen = now;
            record.MaxCount = Math.Max(record.MaxCount, e.Flags);
            record.Length = e.Flags;
            // A permanent buff (no or a very long duration) has no end time.
            bool timed = e.Duration > 0f && e.Duration < 9999f;
            record.Interval = timed ? (int)Math.Ceiling(e.Duration) : 0;
            record.Expires = timed ? now.AddSeconds(e.Duration) : null;
            record.Next = record.Expires;
            activeIds.Add(unit);
        }

        /// <summary>The seconds a running record has been up, to its end time at most.</summary>
        private static double GetAccumulatedSeconds(CacheRecord record, DateTime now)
        {
            if (!record.IsChecked || record.Last is not DateTime start)
            {
                return 0.0;
            }
            DateTime end = record.Expires is DateTime expires && expires < now ? expires : now;
            return Math.Max(0.0, (end - start).TotalSeconds);
        }

        /// <summary>How many buffs run on the unit at the given time.</summary>
        private int ResolveEntryLevel(uint id, DateTime at)
        {
            return recordsByKey.Values.Count(record => record.VehicleId == id && record.IsChecked && (!record.Expires.HasValue || record.Expires.Value > at));
        }

        private bool IsPriorityRow(Measurement2 row) => IsSpecialId(row.MaxValue);

        /// <summary>A hit record: the hitting unit, the unit hit, the amount, the skill and owner of the matched call, why it matched, and the level (page) chosen when it was taken.</summary>
        private PlayerProfile BuildStatRecord(CombatEventParser.CombatEvent e, ArchiveHeader? call, bool active, string reason)
        {
            return new PlayerProfile
            {
                CreatedAt = e.ReceivedAt() == default ? DateTime.Now : e.ReceivedAt(),
                Rank = e.SourceId,
                Wins = e.TargetId,
                PlayTime = e.Amount,
                Level = call?.SkillId ?? e.SkillId,
                Kills = call?.OwnerId ?? e.OwnerId(),
                Title = call?.Code ?? e.Code(),
                Nickname = e.SourceId != 0u ? ResolveDisplayLabel(e.SourceId) : string.Empty,
                Motto = reason ?? string.Empty,
                IsActive = active,
                Page = activeLevel2,
            };
        }

        /// <summary>
        /// Self damage adds to its unit's, its target's and their skills' totals, and to the
        /// damage done under each buff running on the unit; a buff end closes its record and
        /// keeps its uptime in the unit's aggregate.
        /// </summary>
        private void ApplyEntryToStats(CombatEventParser.CombatEvent e, PlayerProfile record, DateTime time)
        {
            if (e.Kind == EventKind.SelfDamage && e.Amount > 0L && e.SourceId != 0u)
            {
                bool[] flags = tagNames.Select(tag => TagPresence(e.TagCounts, tag) != 0).ToArray();
                if (firstSeen2 == default)
                {
                    firstSeen2 = time;
                }
                lastActivityTime = time;
                ChannelSnapshot span = GetOrCreateSpan(e.SourceId, time);
                span.AddHit(e.Amount, flags);
                List<CacheRecord> running = recordsByKey.Values.Where(buff => buff.VehicleId == e.SourceId && buff.IsChecked).ToList();
                AddSkillHit(span.GetBuckets(), e, record.Level, flags, running, time);
                if (e.TargetId != 0u)
                {
                    Candidate target = UpsertEndpoint(span.GetCandidates(), e.TargetId, time, string.Empty);
                    target.AddHit(e.Amount, flags);
                    AddSkillHit(target.GetBuckets(), e, record.Level, flags, running, time);
                    UpsertEndpoint(channelsById, e.TargetId, time, string.Empty).AddHit(e.Amount, flags);
                }
                allIds.Add(e.SourceId);
            }
            else if (e.Kind == EventKind.BuffEnd)
            {
                string label = FormatIdLabel(e.SourceId, e.Fingerprint);
                if (label.Length > 0 && recordsByKey.TryGetValue(label, out CacheRecord? buff) && buff.IsChecked)
                {
                    CloseRecord(buff, time);
                }
            }
        }

        /// <summary>Ends a running record and keeps its uptime, to its end time at most, in the unit's aggregate.</summary>
        private void CloseRecord(CacheRecord buff, DateTime time)
        {
            (uint, uint) key = (buff.VehicleId, buff.DisplayPid);
            aggregatesByKey.TryGetValue(key, out MeterReading reading);
            reading.Max = Math.Max(reading.Max, buff.MaxCount);
            reading.Weight += GetAccumulatedSeconds(buff, time);
            reading.Level += buff.Count;
            aggregatesByKey[key] = reading;
            buff.IsChecked = false;
            buff.Count = 0;
            buff.MaxCount = 0u;
            buff.Length = 0u;
            buff.Expires = time;
            buff.Next = null;
        }

        private static void AddSkillHit(Dictionary<uint, BucketStats> buckets, CombatEventParser.CombatEvent e, uint skillId, bool[] flags, List<CacheRecord> running, DateTime time)
        {
            BucketStats stats = UpsertNamedStats(buckets, skillId, string.Empty);
            RecordSample(stats, e.Amount, flags[0] ? 1 : 0, flags[1] ? 1 : 0, flags[2] ? 1 : 0, flags[3] ? 1 : 0, time, e.IsEstimated);
            if (e.IsEstimated)
            {
                return;
            }
            foreach (CacheRecord buff in running)
            {
                stats.Support[buff.DisplayPid] = stats.Support.GetValueOrDefault(buff.DisplayPid) + e.Amount;
                stats.DefaultSupport[buff.DisplayPid] = stats.DefaultSupport.GetValueOrDefault(buff.DisplayPid) + 1;
            }
        }

        /// <summary>A first hit goes to the feed and is the links window's single item.</summary>
        private void SendLogEvent(PlayerProfile record)
        {
            linkItem = record;
            linkListWindow?.AddItem(record);
        }

        /// <summary>A repeated hit goes to the feed and is kept as its unit's item.</summary>
        private void SendChannelEvent(PlayerProfile record)
        {
            linkItems[record.GetOwnerId()] = record;
            linkListWindow?.AddItem(record);
        }

        // ---- Table helpers ----

        /// <summary>One-second buckets: the tables are rebuilt at most once a second for the same data.</summary>
        private static long ToTickBucket(DateTime at) => at.Ticks / TimeSpan.TicksPerSecond;

        /// <summary>A new bucket drops the tables cached for older ones.</summary>
        private void SetBucket(long bucket)
        {
            if (bucket == tickBucket)
            {
                return;
            }
            tickBucket = bucket;
            rowCache.Clear();
            treeCache.Clear();
            summaryCache.Clear();
            rankedEntryCache.Clear();
            rankedCounterCache.Clear();
        }

        /// <summary>Seconds from the first time to the last (or the given time); 0 without a first time.</summary>
        private static double ComputeElapsedSeconds(DateTime? first, DateTime? last, DateTime at)
        {
            if (first is not DateTime start || start == default)
            {
                return 0d;
            }
            DateTime end = last is DateTime until && until != default ? until : at;
            return Math.Max(0d, (end - start).TotalSeconds);
        }

        private static double PercentOf(long part, long whole) => whole > 0 ? part * 100d / whole : 0d;

        /// <summary>The part against the rest of the whole: 1 of 4 gives 33.3.</summary>
        private static double PercentOverRemainder(long part, long whole) => whole - part > 0 ? part * 100d / (whole - part) : 0d;

        // ---- Types ----

        /// <summary>The folded uptime of a unit's buff: most stacks, up now, seconds up, applications.</summary>
        private struct MeterReading
        {
            public uint Max;
            public bool Active;
            public double Weight;
            public int Level;
        }

        private sealed class CacheEntry2
        {
            private Dictionary<uint, uint> primaryIds = new();
            private Dictionary<uint, uint> secondaryIds = new();

            public List<LatencyStats> Items { get; init; } = new();

            public Dictionary<uint, uint> PrimaryIds() => primaryIds;

            public void PrimaryIds(Dictionary<uint, uint> ids) => primaryIds = ids;

            public Dictionary<uint, uint> SecondaryIds() => secondaryIds;

            public void SecondaryIds(Dictionary<uint, uint> ids) => secondaryIds = ids;
        }

        /// <summary>An attack by the unit (Key) within 5 s of the time.</summary>
        private sealed class CallQuery
        {
            public uint Key { get; init; }

            public DateTime Timestamp { get; init; }

            public bool Matches(ArchiveHeader call) => call.SourceId == Key && Math.Abs((Timestamp - call.Timestamp).TotalSeconds) <= 5.0;
        }

        /// <summary>Calls and routes older than the 5 s every match allows are expired.</summary>
        private sealed class PurgeContext2
        {
            public DateTime at;

            public bool IsExpired(KeyValuePair<string, ArchiveHeader> entry) => IsOlder(entry.Value.Timestamp);

            public bool IsExpired(KeyValuePair<long, List<ArchiveHeader>> entry) => entry.Value.All(call => IsOlder(call.Timestamp));

            public bool IsExpired(KeyValuePair<string, ChunkInfo> entry) => IsOlder(entry.Value.Timestamp);

            private bool IsOlder(DateTime time) => (at - time).TotalSeconds > 5.0;
        }

        private sealed class ContentInfo
        {
            public uint OwnerId { get; init; }
        }

        /// <summary>An attack call: its fields in order hold these values.</summary>
        private sealed partial class ArchiveHeader
        {
            public uint SourceId { get => majorVersion; init => majorVersion = value; }

            public uint TargetId { get => minorVersion; init => minorVersion = value; }

            public uint OwnerId { get => buildNumber; init => buildNumber = value; }

            public uint SkillId { get => flags; init => flags = value; }

            public string Code { get => name; init => name = value ?? string.Empty; }

            public long SessionId { get => size; init => size = value; }

            public DateTime Timestamp { get => created; init => created = value; }

            public Dictionary<string, int> Detail { get => index; init => index = new Dictionary<string, int>(value ?? new Dictionary<string, int>(), StringComparer.OrdinalIgnoreCase); }
        }

        /// <summary>A route: the owner an action named for a unit in a session, and when.</summary>
        private sealed partial class ChunkInfo
        {
            public long SessionId { get => offset; init => offset = value; }

            public uint SourceId { get => length; init => length = value; }

            public uint OwnerId { get => checksum; init => checksum = value; }

            public DateTime Timestamp { get => stamp; init => stamp = value; }
        }

        /// <summary>Self damage waiting for its call.</summary>
        private sealed partial class ItemRecord
        {
            public DateTime Timestamp { get => createdAt; init => createdAt = value; }

            public CombatEventParser.CombatEvent Command { get => payload; init => payload = value; }

            public string Reason { get => label; set => label = value; }
        }

        /// <summary>
        /// A skill's hits: damage and count (bytesReceived, retryCount), the largest and smallest
        /// hit, the four flag counts, the estimated hits apart (PidDetail*), and the damage and
        /// hits under each buff (Support, DefaultSupport).
        /// </summary>
        internal sealed partial class BucketStats
        {
            public uint VersionId { get => totalSize; init => totalSize = value; }

            public Dictionary<uint, long> Support => bytesById;

            public Dictionary<uint, int> DefaultSupport => sizesById;

            public int SuccessCount { get => errorCount; set => errorCount = value; }

            public int FailCount { get => warningCount; set => warningCount = value; }

            public int TimeoutCount { get => fileCount; set => fileCount = value; }

            public int NodataCount { get => doneCount; set => doneCount = value; }

            public int PidDetailPollCount { get => failedCount; set => failedCount = value; }

            public long PidDetailSeconds { get => bytesExpected; set => bytesExpected = value; }

            public long MaxPidDetailPollSeconds { get => bytesWritten; set => bytesWritten = value; }

            public long MinPidDetailPollSeconds { get => bytesSkipped; set => bytesSkipped = value; }

            public long MaxPollTimeSeconds { get => lastBytes; set => lastBytes = value; }

            public long MinPollTimeSeconds { get => peakBytes; set => peakBytes = value; }

            public DateTime LastSeenLocal { get => startedAt; set => startedAt = value; }

            public uint GetProcessId() => VersionId;

            public long GetReadCount() => MaxPollTimeSeconds;

            public long GetWriteCount() => MinPollTimeSeconds;

            public int GetUdpCount() => PidDetailPollCount;

            public long GetUdpBytes() => PidDetailSeconds;

            public long GetUdpReadCount() => MaxPidDetailPollSeconds;

            public long GetUdpWriteCount() => MinPidDetailPollSeconds;

            public int GetLevelCount() => SuccessCount;

            public int GetP50Count() => FailCount;

            public int GetP95Count() => TimeoutCount;

            public int GetP99Count() => NodataCount;
        }

        private sealed partial class RecentSamples
        {
            /// <summary>Keeps the newest 4096 hit records; valid ones are those counted while the meter ran or a cycle was armed.</summary>
            public void Submit(PlayerProfile record, bool valid)
            {
                record.IsValid = valid;
                samples.Add(record);
                if (samples.Count > 4096)
                {
                    samples.RemoveRange(0, samples.Count - 4096);
                }
            }

            public List<PlayerProfile> Snapshot(Func<PlayerProfile, bool> predicate) => samples.Where(predicate).ToList();
        }
    }

    /// <summary>A unit's damage totals: amount, hits, the four flag counts and its skills.</summary>
    public sealed partial class ChannelSnapshot
    {
        private readonly Dictionary<uint, MainWindow2.BucketStats> buckets = new();
        private readonly int[] flagCounts = new int[4];

        public long ByteCount { get; private set; }

        public int ItemCount { get; private set; }

        internal Dictionary<uint, MainWindow2.BucketStats> CurrentRows => buckets;

        internal Dictionary<uint, MainWindow2.BucketStats> GetBuckets() => buckets;

        public int GetLevelCount() => flagCounts[0];

        public int GetP50Count() => flagCounts[1];

        public int GetP95Count() => flagCounts[2];

        public int GetP99Count() => flagCounts[3];

        /// <summary>A unit not seen for 30 minutes leaves the tables.</summary>
        public bool IsExpired(DateTime now) => LastSeenLocal != default && (now - LastSeenLocal).TotalMinutes > 30.0;

        public void AddHit(long amount, bool[] flags)
        {
            ByteCount += amount;
            ItemCount++;
            for (int i = 0; i < flagCounts.Length && i < flags.Length; i++)
            {
                flagCounts[i] += flags[i] ? 1 : 0;
            }
        }
    }

    /// <summary>A target's totals from one unit: amount (Size), hits (Revision), flag counts and skills.</summary>
    public sealed partial class Candidate
    {
        private readonly Dictionary<uint, MainWindow2.BucketStats> buckets = new();
        private readonly int[] flagCounts = new int[4];

        internal Dictionary<uint, MainWindow2.BucketStats> GetBuckets() => buckets;

        public int GetLevelCount() => flagCounts[0];

        public int GetP50Count() => flagCounts[1];

        public int GetP95Count() => flagCounts[2];

        public int GetP99Count() => flagCounts[3];

        public void AddHit(long amount, bool[] flags)
        {
            Size += amount;
            Revision++;
            for (int i = 0; i < flagCounts.Length && i < flags.Length; i++)
            {
                flagCounts[i] += flags[i] ? 1 : 0;
            }
        }
    }
}
