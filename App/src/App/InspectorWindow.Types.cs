using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace App;

public sealed partial class InspectorWindow
{
    private static string AttributeName(string key) => Localize(key);

    private static string ShortStatName(string key) => Localize(key);

    private static string RatingName(string key) => Localize(key);

    private static string ValueOr(string value, string fallback) => string.IsNullOrWhiteSpace(value) ? fallback : value;

    /// <summary>"label: value" in the shared two-part format.</summary>
    private static string Counted(string label, int count) => Localize(StringTable.Get(-943355327), label, count);

    /// <summary>The delegates BuildDetails and the name builders hand to LINQ.</summary>
    private sealed partial class Lookups
    {
        public int KeyOf(KeyValuePair<int, RuntimeMetrics> pair) => pair.Key;
        public RuntimeMetrics ValueOf(KeyValuePair<int, RuntimeMetrics> pair) => pair.Value;
        public bool IsFirstSlot(RuntimeMetrics entry) => entry.ThreadCount == 101;
        public bool IsSecondSlot(RuntimeMetrics entry) => entry.ThreadCount == 111;
        public IEnumerable<RuntimeMetrics.Sample> SamplesOf(RuntimeMetrics entry) => entry.Samples ?? Array.Empty<RuntimeMetrics.Sample>();
        public IEnumerable<RuntimeMetrics.Sample> OptionSamplesOf(RuntimeMetrics entry) => SamplesOf(entry);
        public IEnumerable<RuntimeMetrics.Sample> ItemSetAffixes(RuntimeMetrics entry) => SamplesOf(entry);
        public uint SampleId(RuntimeMetrics.Sample sample) => sample.Id;
        public IEnumerable<uint> AffixOptions(RuntimeMetrics.Sample sample) => sample.Options ?? Array.Empty<uint>();
        public bool HasAffix(RuntimeMetrics.Sample sample) => AffixOptions(sample).Any(IsKnownId);
        public bool IsKnownId(uint id) => id != 0u;
        public bool IsNonZeroId(uint id) => id != 0u;
        public bool IsValidId(uint id) => id != 0u;
        public bool IsSocketed(uint id) => id != 0u;
        public IEnumerable<uint> SocketIdsOf(RuntimeMetrics entry) => new[] { entry.BytesSent, entry.BytesReceived };
        public IEnumerable<(uint, double)> EnchantsOf(RuntimeMetrics entry) => new[] { (entry.MaxTicks, entry.MeanLatency), (entry.LowBucketCount, entry.MidLatency) };
        public IEnumerable<(uint, double)> RunesOf(RuntimeMetrics entry) => new[] { (entry.MidBucketCount, entry.HighLatency), (entry.HighBucketCount, entry.MaxLatency) };
        public bool HasValue((uint, double) pair) => pair.Item1 != 0u;
        public bool IsEnchanted((uint, double) pair) => HasValue(pair);
        public bool IsRuned((uint, double) pair) => HasValue(pair);
        public bool IsServerSide(RuntimeMetrics entry) => entry.IsServer;
        public bool IsServerSideAlt(RuntimeMetrics entry) => IsServerSide(entry);
        public double LevelOf(RuntimeMetrics entry) => entry.GcGen0Count;
        public uint PrimaryIdOf(RuntimeMetrics entry) => entry.Uptime;
        public uint SecondaryIdOf(RuntimeMetrics entry) => entry.Uptime;
        public uint PrimaryTickOf(RuntimeMetrics entry) => entry.MinTicks;
        public uint SecondaryTickOf(RuntimeMetrics entry) => entry.MinTicks;
        public int ColumnIndex(int column) => column;
        public string ColumnName(int column) => (column + 1).ToString(CultureInfo.InvariantCulture);
        public string CountText(int count) => count.ToString(CultureInfo.InvariantCulture);
        public bool HasCount(KeyValuePair<string, int> pair) => pair.Value > 0;
        public bool HasEffect(KeyValuePair<string, int> pair) => pair.Value > 0;
        public bool IsNotBlank(string text) => !string.IsNullOrWhiteSpace(text);
        public bool IsPresent(string text) => !string.IsNullOrWhiteSpace(text);
        public bool IsPlaceholder(string text) => text == StringTable.Get(-943325917);
        public string Identity(string text) => text;
        public uint SameId(uint id) => id;
        public int IdGroupSize(IGrouping<uint, uint> group) => group.Count();
        public uint IdGroupKey(IGrouping<uint, uint> group) => group.Key;
        public int NameGroupSize(IGrouping<string, string> group) => group.Count();
        public string NameGroupKey(IGrouping<string, string> group) => group.Key;
        public string EntryName(Pair9<uint, string> entry) => entry.GetSecond();
        public int GroupCount(IGrouping<string, Pair9<uint, string>> group) => group.Count();
        public string GroupKeyName(IGrouping<string, Pair9<uint, string>> group) => group.Key;
        public string GroupName(IGrouping<string, Pair9<uint, string>> group) => group.Count() == 1 ? group.Key : Counted(group.Key, group.Count());
        public string PairName(Pair9<string, double> pair) => pair.GetFirst();
        public int PairGroupSize(IGrouping<string, Pair9<string, double>> group) => group.Count();
        public string PairGroupName(IGrouping<string, Pair9<string, double>> group) => group.Key;

        /// <summary>An affix's config item; an id the config lacks gives an item without a title.</summary>
        public RemoteConfig.RemoteItem ToRemoteItem(uint id) => RemoteConfig.FindItem(id) ?? new RemoteConfig.RemoteItem(id, string.Empty, 0d, string.Empty, string.Empty);
        public string GroupKeyOf(RemoteConfig.RemoteItem item) => item.Title;
        public int GroupSizeOf(IGrouping<string, RemoteConfig.RemoteItem> group) => group.Count();
        public string GroupTitleOf(IGrouping<string, RemoteConfig.RemoteItem> group) => group.Key;
        public string GroupLabelOf(IGrouping<string, RemoteConfig.RemoteItem> group) => group.Sum(item => item.Weight).ToString(CultureInfo.InvariantCulture);

        public ListLine GroupLineOf(IGrouping<string, RemoteConfig.RemoteItem> group) => new ListLine
        {
            Label = string.IsNullOrWhiteSpace(group.Key) ? Localize(StringTable.Get(-943354174)) : group.Key,
            Value = Localize(StringTable.Get(-943434403), group.Count())
        };

        public OptionSlot ToOptionSlot(RuntimeMetrics.Sample sample) => new OptionSlot
        {
            Index = sample.Index,
            Id = sample.Id,
            Value = sample.Value,
            Name = RemoteConfig.LookupPartName(sample.Id) ?? string.Empty,
            Options = AffixOptions(sample).Select(id => new OptionValue { Id = id, Name = RemoteConfig.FindItem(id)?.Title ?? string.Empty }).ToArray()
        };
    }

    private sealed partial class RenderContext
    {
        private readonly Dictionary<int, string> slotNames = new Dictionary<int, string>();

        public bool InPrimary(RuntimeMetrics entry) => primaryIds.Contains(entry.ThreadCount);
        public bool InSecondary(RuntimeMetrics entry) => secondaryIds.Contains(entry.ThreadCount);
        public bool InPrimaryGroup(RuntimeMetrics entry) => InPrimary(entry);
        public bool InSecondaryGroup(RuntimeMetrics entry) => InSecondary(entry);
        public bool InPrimaryNames(RuntimeMetrics entry) => InPrimary(entry) && entry.Uptime != 0u;
        public bool InSecondaryNames(RuntimeMetrics entry) => InSecondary(entry) && entry.Uptime != 0u;
        public bool InPrimaryTicks(RuntimeMetrics entry) => InPrimary(entry) && entry.MinTicks != 0u;
        public bool InSecondaryTicks(RuntimeMetrics entry) => InSecondary(entry) && entry.MinTicks != 0u;
        public int ColumnCount(int column) => columnCounts[column];

        public void AddSlotName(int slot, string name) => slotNames[slot] = name;

        /// <summary>
        /// One row per id the slot carries: item, label, parts, sockets, tick, enchants and runes.
        /// Ids of 0 are left out unless includeAll is set. An id the config cannot name can be
        /// submitted; every nonzero id can be copied. The code names no kind for a row, so none is
        /// shown or sent.
        /// </summary>
        public IReadOnlyList<ActionRow> BuildRows(RuntimeMetrics entry)
        {
            List<ActionRow> rows = new List<ActionRow>();
            string caption = slotNames.GetValueOrDefault(entry.ThreadCount) ?? string.Empty;
            void Add(uint id, Func<uint, string> lookup)
            {
                if (id == 0u && !includeAll)
                {
                    return;
                }
                (string name, uint missing, _) = ResolveNameTuple(id, lookup, string.Empty);
                rows.Add(new ActionRow
                {
                    Value = name,
                    IsActionable = missing != 0u,
                    CanSubmit = missing != 0u,
                    CanCopy = id != 0u,
                    SlotKey = entry.ThreadCount,
                    IdText = id.ToString(CultureInfo.InvariantCulture),
                    Caption = caption
                });
            }
            Add(entry.HandleCount, RemoteConfig.LookupItemName);
            Add(entry.Uptime, RemoteConfig.LookupLabel);
            foreach (RuntimeMetrics.Sample sample in Lookups.Shared.SamplesOf(entry))
            {
                Add(sample.Id, RemoteConfig.LookupPartName);
            }
            Add(entry.BytesSent, RemoteConfig.LookupSocketName);
            Add(entry.BytesReceived, RemoteConfig.LookupSocketName);
            Add(entry.MinTicks, RemoteConfig.LookupTickName);
            Add(entry.MaxTicks, RemoteConfig.LookupEnchantName);
            Add(entry.LowBucketCount, RemoteConfig.LookupEnchantName);
            Add(entry.MidBucketCount, RemoteConfig.LookupRuneName);
            Add(entry.HighBucketCount, RemoteConfig.LookupRuneName);
            return rows;
        }
    }

    private sealed partial class StatTextMap
    {
        public string Describe(KeyValuePair<string, int> pair) => Counted(labels.GetValueOrDefault(pair.Key) ?? pair.Key, pair.Value);
    }

    private sealed partial class LabelMap
    {
        public string Describe(KeyValuePair<string, int> pair) => Counted(labels.GetValueOrDefault(pair.Key) ?? pair.Key, pair.Value);
    }

    private sealed partial class GroupedSummary
    {
        /// <summary>The tick's name; with showNames off, a group of several also gives its count.</summary>
        public string Describe(IGrouping<uint, uint> group)
        {
            string name = GetNameOr(group.Key, RemoteConfig.LookupTickName, null);
            return showNames || group.Count() == 1 ? name : Counted(name, group.Count());
        }
    }

    private sealed partial class UniqueGrouper
    {
        private readonly HashSet<uint> seen = new HashSet<uint>();

        /// <summary>Each nonzero id counts once.</summary>
        public bool Accepts(uint id) => id != 0u && seen.Add(id);

        public Pair9<uint, string> ToEntry(uint id) => new Pair9<uint, string>(id, showNames ? GetNameOr(id, nameSelector, null) : id.ToString(CultureInfo.InvariantCulture));
    }

    // The four strings the name builders take are the line's label and value colours.
    private sealed partial class NameGroupBuilder
    {
        public string NameOf(uint id) => GetNameOr(id, nameLookup, emptyText);

        public ListLine ToLine(IGrouping<string, string> group) => new ListLine
        {
            Label = group.Key,
            Value = group.Count().ToString(CultureInfo.CurrentUICulture),
            LabelForeground = prefix,
            LabelBackground = emptyText,
            ValueForeground = header,
            ValueBackground = footer
        };
    }

    private sealed partial class DoubleStatGroup
    {
        public Pair9<string, double> ToPair((uint, double) pair) => new Pair9<string, double>(GetNameOr(pair.Item1, nameLookup, emptyText), pair.Item2);

        /// <summary>The name with the sum of its values.</summary>
        public ListLine ToLine(IGrouping<string, Pair9<string, double>> group) => new ListLine
        {
            Label = group.Key,
            Value = group.Sum(pair => pair.GetSecond()).ToString(StringTable.Get(-943354098), CultureInfo.CurrentUICulture),
            LabelForeground = prefix,
            LabelBackground = emptyText,
            ValueForeground = header,
            ValueBackground = footer
        };
    }

    private sealed partial class DialogHolder
    {
        public void Accept(object sender, RoutedEventArgs e) => dialog.DialogResult = true;

        public void Cancel(object sender, RoutedEventArgs e) => dialog.DialogResult = false;
    }

    public sealed partial class ActionRow
    {
        public bool CanCopy { get => canCopy; init => canCopy = value; }
        public bool CanSubmit { get => canSubmit; init => canSubmit = value; }
        public int SlotKey { init => slotKey = value; }
        public string IdText { init => idText = value; }
        public string Caption { init => caption = value; }

        public string GetIdText() => idText;
        public int GetSlotKey() => slotKey;
        public string GetKind() => kind;
        public string GetCaption() => caption;
    }

    public sealed partial class ListLine
    {
        public string Label { get => label; init => label = value; }
        public string Value { get => value; init => this.value = value; }
        public string LabelForeground { get => labelForeground; init => labelForeground = value; }
        public string LabelBackground { get => labelBackground; init => labelBackground = value; }
        public string ValueForeground { get => valueForeground; init => valueForeground = value; }
        public string ValueBackground { get => valueBackground; init => valueBackground = value; }
    }

    public sealed partial class Section
    {
        public string Subtitle { get => subtitle; init => subtitle = value; }
        public string Caption { get => caption; init => caption = value; }
        public IReadOnlyList<ListLine> Lines { get => lines; init => lines = value; }
        public int RowCount { get => rowCount; init => rowCount = value; }
    }

    public sealed partial class DetailCard
    {
        public string Subtitle { get => subtitle; init => subtitle = value; }
        public Brush Accent { get => accent; init => accent = value; }
        public string Detail { get => detail; init => detail = value; }
        public bool IsColumnCard { get => isColumnCard; init => isColumnCard = value; }
        public string Column1 { get => column1; init => column1 = value; }
        public string Column2 { get => column2; init => column2 = value; }
        public string Column3 { get => column3; init => column3 = value; }
        public string Column4 { get => column4; init => column4 = value; }
        public string Column5 { get => column5; init => column5 = value; }
        public string Column6 { get => column6; init => column6 = value; }
        public string ColumnsText { get => columnsText; init => columnsText = value; }
        public Visibility ColumnVisibility { get => columnVisibility; init => columnVisibility = value; }
        public Visibility DetailVisibility { get => detailVisibility; init => detailVisibility = value; }
        public double ValueFontSize { get => valueFontSize; init => valueFontSize = value; }
        public FontWeight ValueFontWeight { get => valueFontWeight; init => valueFontWeight = value; }
        public TextAlignment ValueAlignment { get => valueAlignment; init => valueAlignment = value; }
        public HorizontalAlignment ValueHorizontalAlignment { get => valueHorizontalAlignment; init => valueHorizontalAlignment = value; }
        public Thickness ValuePadding { get => valuePadding; init => valuePadding = value; }
    }

    // The payload's other keys take the snake_case names of JsonOptionsCache's default options.
    private sealed partial class ExportPayload
    {
        public long Timestamp { get => timestamp; set => timestamp = value; }
        public string Kind { get => kind; set => kind = value; }
        public string CharacterName { get => characterName; set => characterName = value; }
        public string Category { get => category; set => category = value; }
        public string ExportLabel { get => exportLabel; set => exportLabel = value; }
        public string ExportHint { get => exportHint; set => exportHint = value; }
        public CharacterInfo Character { get => character; set => character = value; }
        public ExtraInfo Extra { get => extra; set => extra = value; }
        public ItemDetails Item { get => item; set => item = value; }
    }

    private sealed partial class CharacterInfo
    {
        public string Category { get => category; set => category = value; }
        public string Suffix { get => suffix; set => suffix = value; }
        public string ExportLabel { get => exportLabel; set => exportLabel = value; }
        public string ExportHint { get => exportHint; set => exportHint = value; }
    }

    private sealed partial class ExtraInfo
    {
        public uint TargetId { get => targetId; set => targetId = value; }
        public string Kind { get => kind; set => kind = value; }
        public string Text { get => text; set => text = value; }
    }

    private sealed partial class ItemDetails
    {
        public int Slot { get => slot; set => slot = value; }
        public uint ItemId { get => itemId; set => itemId = value; }
        public int Level { get => level; set => level = value; }
        public int Grade { get => grade; set => grade = value; }
        public bool IsServer { get => isServer; set => isServer = value; }
        public int PoolSize { get => poolSize; set => poolSize = value; }
        public int MinPoolSize { get => minPoolSize; set => minPoolSize = value; }
        public int MaxPoolSize { get => maxPoolSize; set => maxPoolSize = value; }
        public int IdleCount { get => idleCount; set => idleCount = value; }
        public int ReadBytesTotal { get => readBytesTotal; set => readBytesTotal = value; }
        public int WriteBytes { get => writeBytes; set => writeBytes = value; }
        public int TotalBytes { get => totalBytes; set => totalBytes = value; }
        public int QueueLength { get => queueLength; set => queueLength = value; }
        public int ActiveCount { get => activeCount; set => activeCount = value; }
        public int ErrorCount { get => errorCount; set => errorCount = value; }
        public uint Uptime { get => uptime; set => uptime = value; }
        public int RetryCount { get => retryCount; set => retryCount = value; }
        public uint BytesSent { get => bytesSent; set => bytesSent = value; }
        public uint BytesReceived { get => bytesReceived; set => bytesReceived = value; }
        public uint MinTicks { get => minTicks; set => minTicks = value; }
        public uint MaxTicks { get => maxTicks; set => maxTicks = value; }
        public double MeanLatency { get => meanLatency; set => meanLatency = value; }
        public uint LowBucketCount { get => lowBucketCount; set => lowBucketCount = value; }
        public double MidLatency { get => midLatency; set => midLatency = value; }
        public uint MidBucketCount { get => midBucketCount; set => midBucketCount = value; }
        public double HighLatency { get => highLatency; set => highLatency = value; }
        public uint HighBucketCount { get => highBucketCount; set => highBucketCount = value; }
        public double MaxLatency { get => maxLatency; set => maxLatency = value; }
        public OptionSlot[] Samples { get => samples; set => samples = value; }
        public string UptimeName { get => uptimeName; set => uptimeName = value; }
        public string BytesSentName { get => bytesSentName; set => bytesSentName = value; }
        public string BytesReceivedName { get => bytesReceivedName; set => bytesReceivedName = value; }
        public string HostName { get => hostName; set => hostName = value; }
        public string MinTicksName { get => minTicksName; set => minTicksName = value; }
        public string MaxTicksName { get => maxTicksName; set => maxTicksName = value; }
        public string LowBucketName { get => lowBucketName; set => lowBucketName = value; }
        public string MidBucketName { get => midBucketName; set => midBucketName = value; }
        public string HighBucketName { get => highBucketName; set => highBucketName = value; }
    }
}
