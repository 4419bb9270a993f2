using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;

namespace App
{
    public sealed partial class OverlayWindow4
    {
        /// <summary>The row menu's commands, by the tag of the item that raised them.</summary>
        public enum MenuCommand
        {
            None,
            Command1,
            Command2,
            Command3,
            Command4,
            Command5
        }

        /// <summary>The tags of the row menu's items, in command order.</summary>
        public static IReadOnlyList<string> MenuTags { get; } = new[]
        {
            StringTable.obq(-942978918), StringTable.obq(-942978907), StringTable.obq(-943343750), StringTable.obq(-943357103), StringTable.obq(-943397947)
        };

        /// <summary>
        /// Shows the entries as rows: filtered by FilterText (the default key shows all), sorted by
        /// value or, for the second sort key, by name, with the selected row first while KeepOnTop
        /// is set. The extra stats are dropped from the last one while the widest row does not fit.
        /// The arguments are kept, so a rebuild repeats the call.
        /// </summary>
        public void aczw(IReadOnlyList<ChannelInfo> entries, uint? selectedId, string headerText, string headerDetail, IReadOnlyDictionary<string, List<string>> badgeMap, IReadOnlyDictionary<string, string> aliasMap)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => aczw(entries, selectedId, headerText, headerDetail, badgeMap, aliasMap));
                return;
            }

            if (!ReferenceEquals(entries, _entries))
                _entries = (entries ?? Array.Empty<ChannelInfo>()).ToList();
            _selectedId = selectedId;
            _headerText = headerText ?? string.Empty;
            _headerDetail = headerDetail ?? string.Empty;
            _badgeMap = badgeMap;
            _aliasMap = aliasMap;

            WindowTitle = string.IsNullOrWhiteSpace(_headerText) ? Localizer.Translate(StringTable.obq(-943342365)) : _headerText;
            Title = WindowTitle;
            FooterText = string.IsNullOrWhiteSpace(_headerDetail) ? Localizer.Translate(StringTable.obq(-942978062)) : _headerDetail;
            SubTitle = FooterText;

            IEnumerable<ChannelInfo> shown = _entries.Where(entry => entry != null &&
                (_filterText == StringTable.obq(-942978259) || string.Equals((entry.Category ?? string.Empty).Trim().ToLowerInvariant(), _filterText, StringComparison.Ordinal)));
            shown = _sortOrder == StringTable.obq(-942978504)
                ? shown.OrderBy(entry => entry.Name, StringComparer.CurrentCultureIgnoreCase)
                : shown.OrderByDescending(entry => entry.Value);
            if (_keepOnTop && selectedId.HasValue)
                shown = shown.OrderByDescending(entry => entry.Id == selectedId.Value);
            List<ChannelInfo> rows = shown.ToList();

            string iconDirectory = Path.Combine(AppContext.BaseDirectory, StringTable.obq(-943433564), StringTable.obq(-943433548), StringTable.obq(-943433496));
            var parts = rows.Select(entry =>
            {
                SplitTitle(entry.Name, out string name, out string suffix);
                string code = NormalizeCode(entry.Code, out bool hadPrefix);
                string tag = ResolveKeyAlias(code, !hadPrefix);
                return (Entry: entry, Name: name, Suffix: suffix, Code: code, Tag: tag,
                    Alias: LookupAlias(aliasMap, name, suffix), Badges: BuildBadges(code, badgeMap),
                    Icon: FindFirstBadge(code, badgeMap)?.Text ?? string.Empty);
            }).ToList();

            // Stats 2 to 5 show while every row fits; the last shown is dropped until they do.
            bool[] showStats = { true, true, true, true };
            double available = AvailableRowWidth();
            for (int drop = 3; drop >= 0; drop--)
            {
                if (parts.All(p => EstimateRowWidth(p.Name, p.Suffix, p.Alias, p.Tag.Length > 0, p.Tag, p.Badges, p.Entry.Note, p.Icon.Length > 0,
                        FormatValue(p.Entry.Value), showStats[0], FormatValue(p.Entry.Rate), showStats[1], FormatShare(p.Entry.Share),
                        showStats[2], FormatCount(p.Entry.Count), showStats[3], FormatValue(p.Entry.Peak)) <= available))
                    break;
                showStats[drop] = false;
            }

            SyncItems(parts.Select(p => new ResultItem
            {
                Id = p.Entry.Id,
                l11liIillllll = p.Entry.Id == selectedId,
                Background = p.Entry.Id == selectedId ? AccentPalette[0] : Brushes.Transparent,
                Il1llI1lii11 = p.Code,
                Title = p.Name,
                Subtitle = p.Suffix,
                AccentBrush = PaletteBrush(p.Entry.Id),
                l1ii1ii1IllIi = p.Tag,
                IIil1lil1II1 = p.Tag.Length > 0 ? Visibility.Visible : Visibility.Collapsed,
                l1ll11IiIlili = p.Icon,
                l1I1lillIi11 = p.Icon.Length > 0 ? Visibility.Visible : Visibility.Collapsed,
                iIlIIlIlllil = p.Badges,
                BadgeVisibility = p.Badges.Count > 0 ? Visibility.Visible : Visibility.Collapsed,
                iIilIlIIlli1 = p.Alias,
                IiI1iI1il1lI = TryParseHexColor(p.Entry.Color, out Color nameColor) ? CreateFrozenBrush(nameColor) : WhiteBrush,
                Status = FormatValue(p.Entry.Value),
                l1liI1lilll1I = FormatValue(p.Entry.Rate),
                lli11i1iIii1 = showStats[0] ? Visibility.Visible : Visibility.Collapsed,
                iiIlIIIl1il1 = FormatShare(p.Entry.Share),
                iIlI1IiI11l1 = showStats[1] ? Visibility.Visible : Visibility.Collapsed,
                Ii111l1l1II1 = FormatCount(p.Entry.Count),
                l1Il1iIi1iii = showStats[2] ? Visibility.Visible : Visibility.Collapsed,
                l1l1Il1Iil11 = FormatValue(p.Entry.Peak),
                I111IlIIil1I = showStats[3] ? Visibility.Visible : Visibility.Collapsed,
                II1I11lIl11i = Math.Clamp(p.Entry.Share, 0d, 1d),
                Detail = p.Entry.Detail ?? string.Empty,
                Note = p.Entry.Note ?? string.Empty,
                Tooltip = p.Entry.Detail ?? string.Empty,
                IsSelectable = !string.IsNullOrEmpty(p.Name)
            }).ToList());
        }

        private static string FormatValue(double value) => value.ToString(StringTable.obq(-943354098), CultureInfo.CurrentUICulture);

        private static string FormatShare(double share) => share.ToString("P1", CultureInfo.CurrentUICulture);

        private static string FormatCount(int count) => count.ToString(CultureInfo.CurrentUICulture);

        /// <summary>Badge entries that are not blank.</summary>
        private static bool SortPredicate(string entry) => !string.IsNullOrWhiteSpace(entry);

        /// <summary>
        /// One entry of the result list: its id, its name (with an optional suffix after the title
        /// separator), a code for badges, aliases and the key tag, a filter category, a hex name
        /// colour and its numbers.
        /// </summary>
        public sealed class ChannelInfo
        {
            public uint Id { get; init; }
            public string Name { get; init; } = string.Empty;
            public string Code { get; init; } = string.Empty;
            public string Category { get; init; } = string.Empty;
            public string Color { get; init; } = string.Empty;
            public double Value { get; init; }
            public double Rate { get; init; }
            public double Share { get; init; }
            public int Count { get; init; }
            public double Peak { get; init; }
            public string Detail { get; init; } = string.Empty;
            public string Note { get; init; } = string.Empty;
        }

        public sealed partial class ResultItem
        {
            public bool l11liIillllll { get; init; }
            public string Il1llI1lii11 { get; init; } = string.Empty;
            public string l1ii1ii1IllIi { get; init; } = string.Empty;
            public Visibility IIil1lil1II1 { get; init; } = Visibility.Collapsed;
            public string l1ll11IiIlili { get; init; } = string.Empty;
            public Visibility l1I1lillIi11 { get; init; } = Visibility.Collapsed;
            public string iIilIlIIlli1 { get; init; } = string.Empty;
            public Brush IiI1iI1il1lI { get; init; } = Brushes.White;
            public string l1liI1lilll1I { get; init; } = string.Empty;
            public Visibility lli11i1iIii1 { get; init; }
            public string iiIlIIIl1il1 { get; init; } = string.Empty;
            public Visibility iIlI1IiI11l1 { get; init; }
            public string iIIl1l11I1il { get; init; } = string.Empty;
            public string Ii111l1l1II1 { get; init; } = string.Empty;
            public Visibility l1Il1iIi1iii { get; init; }
            public string l1l1Il1Iil11 { get; init; } = string.Empty;
            public Visibility I111IlIIil1I { get; init; }
            public string I1i111llIiIl { get; init; } = string.Empty;
            public string I1iII1li1lll { get; init; } = string.Empty;
            public double II1I11lIl11i { get; init; }
            public Visibility IillliIiIiI1 { get; init; } = Visibility.Collapsed;
            public IReadOnlyList<Badge> iIlIIlIlllil { get; init; } = Array.Empty<Badge>();

            /// <summary>The row's content hash: SyncItems replaces a row only when it changes.</summary>
            public int apmk() => ComputeItemHash(this);
        }

        public sealed partial class Badge
        {
            /// <summary>The badge's description, shown as its tooltip.</summary>
            public string l11liIillllll { get; init; } = string.Empty;

            /// <summary>Set for the two emphasised kinds.</summary>
            public bool Il1llI1lii11 { get; init; }

            /// <summary>The label's brush; Foreground is the border's.</summary>
            public Brush l1ii1ii1IllIi { get; init; } = Brushes.White;

            public Brush Background { get; private set; } = Brushes.Transparent;

            public void adfb(Brush background) => Background = background;
        }
    }
}
