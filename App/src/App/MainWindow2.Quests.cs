using System;
using System.Collections.Generic;
using System.Linq;

namespace App
{
    /// <summary>
    /// The quest progress sync's state (MainWindow2.QuestSync.cs) and the helpers of the
    /// checklist rules (MainWindow2.QuestRules.cs).
    /// </summary>
    public sealed partial class MainWindow2
    {
        // The three synced categories: weekly (-943355862), the flagged weekly list (-943355844)
        // and daily (-943355817).
        private static readonly string[] categoryNames = { StringTable.obq(-943355862), StringTable.obq(-943355844), StringTable.obq(-943355817) };

        /// <summary>The session (character) the sync counts for; the catalog is MainWindow2.State.cs's.</summary>
        private CacheEntry? activeSession;

        private readonly Dictionary<long, CachedItem> cachedItems = new();
        private readonly Dictionary<long, AccountDetails> itemSnapshots = new();
        private readonly Dictionary<string, HashSet<long>> categoryIds = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> categoryStamps = new(StringComparer.OrdinalIgnoreCase);
        private readonly ProgressCounter progressCounter = new();
        // The account key the state belongs to.
        private string tab = string.Empty;
        private bool needsCount;
        private bool hasSnapshot;
        private DateTime lastSnapshotTime = DateTime.MinValue;
        private long tag;
        private long secondCounter;
        private long thirdCounter;

        /// <summary>
        /// The record of the session in the board's state, found by name and slot or added; it
        /// becomes the last touched one. A null session takes the active one; none gives null.
        /// </summary>
        private SessionRecord? SelectCurrentEntry(ExportSettings board, CacheEntry? session, DateTime now, ref bool changed)
        {
            session ??= activeSession;
            if (session == null)
            {
                return null;
            }
            SessionRecord? record = board.Filters.FirstOrDefault(item => IsSameRecord(session, item.Name, item.Slot));
            if (record == null)
            {
                record = new SessionRecord { Name = Translations.Clean(session.umd()), Slot = session.aoej(), Description = Translations.Resolve(session.aoej()), CreatedAt = now };
                board.Filters.Add(record);
                changed = true;
            }
            if (!string.Equals(board.Subtitle, record.Id, StringComparison.Ordinal))
            {
                board.Subtitle = record.Id;
                changed = true;
            }
            return record;
        }

        /// <summary>The session's server (room): the name of its slot.</summary>
        private static string GetServerName(CacheEntry session)
        {
            return Translations.Resolve(session.aoej());
        }

        /// <summary>Whether the session is the character with this name (case ignored) and slot.</summary>
        private static bool IsSameRecord(CacheEntry session, string? name, int slot)
        {
            return session.aoej() == slot && string.Equals(Translations.Clean(session.umd()), Translations.Clean(name), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Writes the cap; true when it changed.</summary>
        private static bool SetValue(ItemRecord2 entry, int limit)
        {
            if (entry.Height == limit)
            {
                return false;
            }
            entry.Height = limit;
            return true;
        }

        /// <summary>Writes the count held in 0..limit; true when it changed.</summary>
        private static bool SetClampedValue(ItemRecord2 entry, int count, int limit)
        {
            int value = Math.Clamp(count, 0, Math.Max(0, limit));
            if (entry.Width == value)
            {
                return false;
            }
            entry.Width = value;
            return true;
        }

        private void PersistAndRefresh(string reason)
        {
            try
            {
                configStore.Save(settings);
            }
            catch (Exception ex)
            {
                WriteLog(reason + ex.Message);
            }
        }

        private void RefreshBoard()
        {
            RefreshStatusFlags();
        }

        /// <summary>The daily cycle's label: the date of the 06:00 day start in the board's zone.</summary>
        internal static string GetCycleStartLabel(DateTime utcNow)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(ScheduleWindow.GetDayStartUtc(utcNow), ScheduleWindow.timeZone).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The '|'-separated tokens of a list, trimmed, without blanks and repeats.</summary>
        private static List<string> SplitDistinctTokens(string? text)
        {
            return (text ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct(StringComparer.Ordinal).ToList();
        }

        private static string JoinDistinctNames(IEnumerable<string> names)
        {
            return string.Join("|", names.Where(name => !string.IsNullOrWhiteSpace(name)).Select(name => name.Trim()).Distinct(StringComparer.Ordinal));
        }

        /// <summary>The choices of the one-choice weekly list (-943355751): the catalog's primary items, or the fixed ones until it is ready.</summary>
        private IReadOnlyList<string> GetKnownCategories()
        {
            if (catalog?.IsReady() ?? false)
            {
                return catalog.GetPrimaryItems().Select(room => room.Host).Where(host => !string.IsNullOrWhiteSpace(host)).Distinct(StringComparer.Ordinal).ToList();
            }
            return new FixedList<string>(new string[6]
            {
                StringTable.obq(-943411706),
                StringTable.obq(-943411699),
                StringTable.obq(-943411678),
                StringTable.obq(-943411665),
                StringTable.obq(-943411652),
                StringTable.obq(-943411633)
            });
        }

        private sealed partial class CachedItem
        {
            public long q39da0b197fbd { get => firstValue; init => firstValue = value; }

            public long q9bccdf4d10b6 { get => secondValue; init => secondValue = value; }

            public string q14d1b6b3dccd { get => key; init => key = value; }

            public string qdcd1d5223f73 { get => subtitle; init => subtitle = value; }

            public string q46930f53841a { get => details; init => details = value; }

            public bool wu { get => isLoaded; set => isLoaded = value; }

            public bool x0 { get => isStale; set => isStale = value; }

            public DateTime x1 { get => updatedAt; set => updatedAt = value; }
        }

        /// <summary>A quest of the catalog as last seen.</summary>
        private sealed class AccountDetails
        {
            public long q39da0b197fbd { get; init; }

            public string q14d1b6b3dccd { get; init; } = string.Empty;

            public string Title { get; init; } = string.Empty;

            public string qdcd1d5223f73 { get; init; } = string.Empty;

            public string q46930f53841a { get; init; } = string.Empty;

            public DateTime x1 { get; init; }
        }

        /// <summary>The known choices and the chosen ones of a list entry.</summary>
        private sealed class ListFilterState
        {
            public IReadOnlyList<string> ReadOnlyItems = Array.Empty<string>();

            public List<string> Items = new();

            public bool IsKnownItem(string item) => ReadOnlyItems.Contains(item, StringComparer.Ordinal);

            public bool IsSelectedItem(string item) => Items.Contains(item, StringComparer.Ordinal);
        }

        /// <summary>
        /// Per category: the progress a snapshot showed and the ids counted then. The count is that
        /// progress plus the ids seen since (never fewer than the ids), or the ids alone before any
        /// snapshot; it is held in 0..limit.
        /// </summary>
        private sealed class ProgressCounter
        {
            private readonly Dictionary<string, (int Done, int Ids)> seeds = new(StringComparer.OrdinalIgnoreCase);

            public void Clear() => seeds.Clear();

            public void Remove(string key) => seeds.Remove(key);

            public void Seed(string key, int limit, int done, int ids) => seeds[key] = (Math.Clamp(done, 0, Math.Max(0, limit)), ids);

            public int GetCount(string key, int ids, int limit)
            {
                int count = seeds.TryGetValue(key, out (int Done, int Ids) seed) ? Math.Max(ids, seed.Done + Math.Max(0, ids - seed.Ids)) : ids;
                return Math.Clamp(count, 0, Math.Max(0, limit));
            }
        }
    }
}
