using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace App
{
    /// <summary>A tool tab: its key (Header), its texts and the entries it lists.</summary>
    public sealed class TabHeader
    {
        public string Header { get; init; } = string.Empty;

        public string Subheader { get; init; } = string.Empty;

        public string Description { get; init; } = string.Empty;

        public ObservableCollection<AccentStyle> Entries { get; init; } = new();
    }

    /// <summary>A row of one of the main window's grouped lists.</summary>
    public sealed class AccentStyle
    {
    }

    public sealed class AlertItem
    {
    }

    public sealed class MapLabel
    {
    }

    public sealed class LabelOptions
    {
    }

    public sealed class NotificationItem
    {
    }

    public sealed class ChannelEntry
    {
    }

    public sealed class ChannelOptions
    {
    }

    public sealed class DetailRow
    {
    }

    public sealed class ColumnOption
    {
    }

    public sealed class NavigationEntry
    {
    }

    /// <summary>A line of a job's list.</summary>
    public sealed class Annotation2
    {
        /// <summary>Makes the collection hold the given items in order.</summary>
        public static void hsi(ObservableCollection<Annotation2> target, IReadOnlyList<Annotation2>? items)
        {
            target.Clear();
            foreach (Annotation2 item in items ?? System.Array.Empty<Annotation2>())
            {
                target.Add(item);
            }
        }
    }
}

namespace App
{
    /// <summary>
    /// The installed add-on the toolbar and the game-folder patch come from: the toolbar entries it
    /// offers, its handlers' states and the patch file it ships.
    /// </summary>
    public sealed class PatchSource
    {
        private readonly List<string> entries = new();
        private readonly List<StateSnapshot> handlers = new();
        private readonly string patchPath;

        public PatchSource(string patchPath, IEnumerable<string> entries, IEnumerable<StateSnapshot> handlers)
        {
            this.patchPath = patchPath;
            this.entries.AddRange(entries);
            this.handlers.AddRange(handlers);
        }

        public IEnumerable<string> GetEntries() => entries;

        public IEnumerable<StateSnapshot> amub() => handlers;

        public string amua() => patchPath;
    }
}

namespace App
{
    // Types the main window's nested records hold; the code reads no members of them.
    public sealed class UsageRecord
    {
    }

    public sealed class HotkeyAction
    {
    }

    public sealed class FileSizeEntry
    {
    }

    public sealed class Worker
    {
    }

    public sealed class Checkpoint2
    {
    }

    public sealed class ui
    {
    }

    public sealed class SeriesBundle
    {
    }

    public sealed class DocumentLoader
    {
    }

    public static class KeywordTables
    {
        public sealed class Header
        {
        }
    }
}
