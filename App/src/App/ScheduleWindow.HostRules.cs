using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Linq;
using System.Text.Json;
using System.Windows;

namespace App
{
    public sealed partial class ScheduleWindow
    {
        /// <summary>Id of a record waiting to be highlighted; nothing sets it yet.</summary>
        private string pendingGroupId = string.Empty;

        /// <summary>Whether the host reports its patch installed; the title bar shows it.</summary>
        public bool IsRunning { get; private set; }

        public void SetRunning(bool running)
        {
            IsRunning = running;
            RaisePropertyChanged(nameof(IsRunning));
        }

        private void StartRefreshTimer(object? sender, RoutedEventArgs e) => refreshTimer.Start();

        private void StopRefreshTimer(object? sender, EventArgs e) => refreshTimer.Stop();

        private void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        // The rule tables and cycle updaters are the host's (MainWindow2.QuestRules.cs) under other names.
        private static string TranslateZoneName(string code) => MainWindow2.GetDisplayName(code);

        private static int MapZoneNameToValue(string code) => MainWindow2.GetDefaultLimit(code);

        private static int MapZoneNameToCode(string code, bool extended) => MainWindow2.GetMaxLimit(code, extended);

        private static int ParseOffsetMinutes(string code) => MainWindow2.GetPeriodMinutes(code);

        private static string GetWeekKey(DateTime utcNow) => MainWindow2.FormatWeekKey(utcNow);

        private static string GetDailyKey(DateTime utcNow) => MainWindow2.GetCycleStartLabel(utcNow);

        private static int ComputeWeekBucket(DateTime utcNow, bool perfectWeekly) => MainWindow2.GetWeekSlot(utcNow, perfectWeekly);

        private static bool UpdateWeekState(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshWeekly(entry, now);

        private static bool ApplyRollingCycle(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshCountedList(entry, now);

        private static bool ApplyDailySuffix(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshFlagValue(entry, now);

        private bool UpdateDayState(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshMonthlyCount(entry, now, snapshot.IncludeHidden);

        private static bool ApplyDailyCycle(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshDayKey(entry, now);

        private static bool ApplySimpleDailyCycle(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshDailyKey(entry, now);

        private static bool ApplyWeeklyCycle(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshBiweekly(entry, now);

        private static bool ApplyTrimmedList(ItemRecord2 entry, DateTime now) => MainWindow2.RefreshTruncatedList(entry, now);

        /// <summary>The one-choice weekly entry follows the host's rule, which also keeps only the known choices.</summary>
        private static bool ApplyTextSelection(ItemRecord2 entry, DateTime now) => Application.Current?.MainWindow is MainWindow2 host && host.RefreshListLimit(entry, now);

        /// <summary>The limited weekly entry: cleared each week, its count held to the days the week has opened.</summary>
        private static bool ApplyLimitedCycle(ItemRecord2 entry, DateTime now, bool isActive) => ResetWeekly(entry, now, GetDayIndex(now));

        private static bool ResetWeekly(ItemRecord2 entry, DateTime now, int limit)
        {
            bool changed = false;
            string weekKey = GetWeekKey(now);
            if (!string.Equals(entry.Owner, weekKey, StringComparison.Ordinal))
            {
                entry.Owner = weekKey;
                entry.Width = 0;
                entry.Author = string.Empty;
                changed = true;
            }

            int width = Math.Clamp(entry.Width, 0, limit);
            changed |= width != entry.Width;
            entry.Width = width;
            return changed;
        }

        /// <summary>Unknown names sort after the days, the secondary ones after the primary ones.</summary>
        private static int MapZoneNameToSlot(string name, bool isPrimary) => IndexOfDayName(name) + (isPrimary ? 0 : dayNames.Length + 1);

        /// <summary>How many cycles have come due since the entry's start time: one at the start, then one per Depth minutes.</summary>
        private static int CountIntervalsSince(ItemRecord2 entry, DateTime now)
        {
            if (entry.Depth <= 0 || !entry.StartDate.HasValue || now < entry.StartDate.Value)
            {
                return 0;
            }

            return 1 + (int)((now - entry.StartDate.Value).TotalMinutes / entry.Depth);
        }

        /// <summary>The week's start, Monday 06:00, for a time in the board's zone.</summary>
        private static DateTime GetWeekStart(DateTime local)
        {
            DateTime start = local.Date.AddDays(-(((int)local.DayOfWeek + 6) % 7)).AddHours(6);
            return local < start ? start.AddDays(-7) : start;
        }

        /// <summary>1 on weekend nights before the 06:00 day start, when only entries above it show; else 0.</summary>
        private static int IsWeekendQuietHours(DateTime utcNow)
        {
            DateTime local = TimeZoneInfo.ConvertTimeFromUtc(utcNow, timeZone);
            return (local.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday) && local.Hour < 6 ? 1 : 0;
        }

        private static string FormatDays(int days) => LocalizeFormat("schedule-days-left {0}", days);

        private static string TrimOrFallback(string? text) => string.IsNullOrWhiteSpace(text) ? Constants.DefaultV1RelayServerId : text.Trim();

        /// <summary>The record's name, or its slot's name, or the default name for its place.</summary>
        private string FormatOffsetLabel(SessionRecord record)
        {
            string name = (record.Name ?? string.Empty).Trim();
            if (!string.IsNullOrWhiteSpace(name))
            {
                return name;
            }

            string slot = Translations.Resolve(record.Slot);
            return string.IsNullOrWhiteSpace(slot) ? Translations.DefaultName(snapshot.Filters.IndexOf(record) + 1) : slot;
        }

        private static string ResolveZoneName(SessionRecord record) => Translations.Resolve(record.Slot);

        private bool IsCurrentGroup(SessionRecord record) => MatchesPrimaryKind(record);

        private bool IsPrimaryKind(SessionRecord record) => MatchesPrimaryKind(record);

        private bool MatchesPrimaryKind(SessionRecord record) => string.Equals(record.Id, snapshot.Title, StringComparison.Ordinal);

        private bool IsQualifiedSecondary(SessionRecord record) => IsSecondaryKind(record);

        private bool IsSecondaryKind(SessionRecord record) => string.Equals(record.Id, snapshot.Subtitle, StringComparison.Ordinal);

        private bool MatchesPendingGroup(SessionRecord record) => string.Equals(record.Id, pendingGroupId, StringComparison.Ordinal);

        private static TallyRow ToTallyRow(ItemRecord2 entry)
        {
            int limit = MapZoneNameToValue(entry.Code);
            return new TallyRow(entry.Code, entry.Description, entry.IsHidden, entry.Order, limit, Math.Max(0, limit - Math.Max(0, entry.Width)));
        }

        private static int GetItemRank(TallyRow row) => row.Order;

        private static int GetItemOrder(TallyRow row) => row.Remaining;

        private static string GetItemText(TallyRow row) => row.Text;

        /// <summary>The record's attachment rows summed into one row; none when it has no attachments.</summary>
        private static TallyRow? BuildSummaryRow(SessionRecord record)
        {
            if (record.Attachments.Count == 0)
            {
                return null;
            }

            int total = record.Attachments.Sum(row => Math.Max(0, row.Depth));
            int done = record.Attachments.Sum(row => Math.Clamp(row.Rank, 0, Math.Max(0, row.Depth)));
            return new TallyRow(string.Empty, Localize("schedule-attachments"), false, int.MaxValue, total, total - done);
        }

        /// <summary>Primary rows and the others as two groups, or all rows as one.</summary>
        private static IReadOnlyList<IReadOnlyList<TallyRow>> GroupRows(List<TallyRow> rows, bool showGroups)
        {
            if (!showGroups)
            {
                return [rows];
            }

            return rows.GroupBy(row => row.IsPrimary).Select(group => (IReadOnlyList<TallyRow>)group.ToList()).ToList();
        }

        /// <summary>The status of the record's entry with the code, or empty when it has none.</summary>
        private static string DescribeEntry(SessionRecord record, string code, DateTime now)
        {
            ItemRecord2? entry = record.Entries.FirstOrDefault(item => string.Equals(item.Code, code, StringComparison.OrdinalIgnoreCase));
            return entry is null ? string.Empty : DescribeStatus(entry, now);
        }

        /// <summary>
        /// The wide board: every visible record to pick from, and one column per timer code listing
        /// each record's countdown for it.
        /// </summary>
        private void BuildSchedule(List<SessionRecord> records, DateTime now)
        {
            HistoryItems.Clear();
            foreach (SessionRecord record in records)
            {
                HistoryItems.Add(new AddressOptions(record.Id, FormatOffsetLabel(record), ResolveZoneName(record)));
            }

            Groups.Clear();
            foreach (string code in new[] { StringTable.Get(-943355479), StringTable.Get(-943355489) })
            {
                Groups.Add(new ContactCard(code, TranslateZoneName(code), records.Select(record => new NameValue(
                    record.Id,
                    FormatOffsetLabel(record),
                    DescribeEntry(record, code, now),
                    record.Entries.FirstOrDefault(item => string.Equals(item.Code, code, StringComparison.OrdinalIgnoreCase))?.Width ?? 0)).ToList()));
            }
        }

        /// <summary>A hash of the whole state, to skip rebuilds and saves that would change nothing.</summary>
        private static ulong ComputeHash(ExportSettings settings) => BitConverter.ToUInt64(SHA256.HashData(JsonSerializer.SerializeToUtf8Bytes(settings)));

        private static ExportSettings CloneConfig(ExportSettings settings) => JsonSerializer.Deserialize<ExportSettings>(JsonSerializer.SerializeToUtf8Bytes(settings)) ?? new ExportSettings();

        private static IReadOnlyList<InputRecord> ParseItems(string json) =>
            (JsonSerializer.Deserialize<List<ShopListing>>(json) ?? []).Where(item => item != null).Select(ToListEntry).ToList();

        private sealed class ProfileContext
        {
            public ExportSettings Settings = new();

            /// <summary>The record touched last.</summary>
            public bool IsLastTouched(SessionRecord record) => string.Equals(record.Id, Settings.Subtitle, StringComparison.Ordinal);

            /// <summary>The pinned record.</summary>
            public bool IsPinned(SessionRecord record) => string.Equals(record.Id, Settings.Title, StringComparison.Ordinal);
        }
    }

    /// <summary>Base of the board's rows: tells the view when a value changes.</summary>
    public abstract class ScheduleRow : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The pinned record's card.</summary>
    public sealed class ReportDocument
    {
        public string Key { get; private set; } = string.Empty;

        public string Subtitle { get; set; } = string.Empty;

        public double TitleSize { get; set; }

        public FontWeight TitleWeight { get; set; }

        public string Author { get; set; } = string.Empty;

        public string Footer { get; set; } = string.Empty;

        public string ProgressText { get; set; } = string.Empty;

        public string StatusText { get; private set; } = string.Empty;

        public string ZoneName { get; set; } = string.Empty;

        public IReadOnlyList<ConnectionInfo2> Actions { get; set; } = [];

        public IReadOnlyList<NotifyingModel> Items { get; set; } = [];

        public IReadOnlyList<TallyRow> Sections { get; set; } = [];

        public IReadOnlyList<IReadOnlyList<TallyRow>> GroupedRows { get; set; } = [];

        public void SetKey(string key) => Key = key ?? string.Empty;

        public void SetStatusText(string text) => StatusText = text ?? string.Empty;

        public string GetProfileId() => Key;
    }

    /// <summary>A timer of the pinned card: its code, icon, count texts, countdown and whether its cap is reached.</summary>
    public sealed class NotifyingModel : ScheduleRow
    {
        private string prefix = string.Empty;
        private string suffix = string.Empty;
        private string key = string.Empty;
        private bool isComplete;

        public string Title { get; set; } = string.Empty;

        public string Subtitle { get; set; } = string.Empty;

        public string Prefix { get => prefix; set => Set(ref prefix, value, nameof(Prefix)); }

        public string Suffix { get => suffix; set => Set(ref suffix, value, nameof(Suffix)); }

        /// <summary>The countdown text.</summary>
        public string Key { get => key; set => Set(ref key, value, nameof(Key)); }

        public bool IsComplete { get => isComplete; set => Set(ref isComplete, value, nameof(IsComplete)); }

        /// <summary>Shown above a threshold of 0; hidden in quiet hours.</summary>
        public int Limit { get; set; } = 1;

        public int Remaining => IsComplete ? 0 : 1;

        public void SetTimes(string countText, string pendingText, string remainingText, bool complete)
        {
            Prefix = countText;
            Suffix = pendingText;
            Key = remainingText;
            IsComplete = complete;
        }
    }

    /// <summary>A counted entry of the pinned card: its cap (Limit) and what is left of it.</summary>
    public sealed class TallyRow : ScheduleRow
    {
        private int pending;
        private bool isCapped;
        private string status = string.Empty;

        public TallyRow(string key, string text, bool isPrimary, int order, int limit, int remaining)
        {
            Key = key;
            Text = text;
            IsPrimary = isPrimary;
            Order = order;
            Limit = limit;
            Remaining = remaining;
        }

        public string Key { get; }

        public string Text { get; }

        public bool IsPrimary { get; }

        public int Order { get; }

        public int Limit { get; }

        public int Remaining { get; }

        public int Pending { get => pending; private set => Set(ref pending, value, nameof(Pending)); }

        public bool IsCapped { get => isCapped; private set => Set(ref isCapped, value, nameof(IsCapped)); }

        public string Status { get => status; private set => Set(ref status, value, nameof(Status)); }

        public void SetProgress(int pendingCount, bool capped, string statusText)
        {
            Pending = pendingCount;
            IsCapped = capped;
            Status = statusText;
        }
    }

    /// <summary>A detail shared by the records of one alias.</summary>
    public sealed class ConnectionInfo2
    {
        public string Host { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string Address { get; set; } = string.Empty;

        public string Path { get; set; } = string.Empty;

        public bool IsReached { get; set; }

        /// <summary>Shown above a threshold of 0; hidden in quiet hours.</summary>
        public int Limit { get; set; } = 1;

        public int Remaining => IsReached ? 0 : 1;
    }

    /// <summary>A record offered for selection on the wide board.</summary>
    public sealed class AddressOptions(string profileId, string title, string zoneName)
    {
        public string Title { get; } = title;

        public string ZoneName { get; } = zoneName;

        public string GetProfileId() => profileId;
    }

    /// <summary>A column of the wide board: one timer code and each record's state for it.</summary>
    public sealed class ContactCard(string name, string title, List<NameValue> tags)
    {
        public string Name { get; } = name;

        public string Title { get; } = title;

        public List<NameValue> Tags { get; } = tags;
    }

    /// <summary>One record's state in a column.</summary>
    public sealed class NameValue(string sourceId, string label, string text, int count) : ScheduleRow
    {
        private string text = text;

        public string SourceId { get; } = sourceId;

        public string Label { get; } = label;

        public string Text { get => text; set => Set(ref text, value, nameof(Text)); }

        public int Count { get; } = count;
    }
}
