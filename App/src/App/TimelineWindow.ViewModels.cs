using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace App
{
    public sealed partial class TimelineWindow
    {
        /// <summary>
        /// The countdown text and progress of an item: before its start the time left to it, while
        /// its longest duration runs the time left in it, and afterwards the resting text and a full
        /// bar.
        /// </summary>
        private static (string Label, double Progress) DescribeProgress(SearchCriteria item, DateTime now)
        {
            double untilStart = (item.ajvb() - now).TotalSeconds;
            if (untilStart > 0)
            {
                return (FormatDuration(untilStart, false), 0.0);
            }

            double duration = GetLongestDuration(item);
            if (-untilStart < duration)
            {
                return (FormatDuration(duration + untilStart, true), -untilStart / duration);
            }

            return (StringTable.obq(-942688971), 1.0);
        }

        private sealed partial class ScheduleGroup
        {
            /// <summary>Whether the items are the ones the group already shows, so it can be kept.</summary>
            public bool HasSameItems(IReadOnlyList<SearchCriteria> newItems)
            {
                return newItems.Count == items.Count && newItems.Select((item, index) => ItemsEqual(item, items[index])).All(same => same);
            }

            /// <summary>Takes the new items in place and refreshes the texts that read them.</summary>
            public void ReplaceItems(IReadOnlyList<SearchCriteria> newItems, DateTime now)
            {
                items = newItems;
                firstItem = newItems[0];
                if (!IsAllInactive)
                {
                    cells.Clear();
                    foreach (CellViewModel cell in BuildCells(firstItem))
                    {
                        cells.Add(cell);
                    }
                }

                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
                UpdateCountdown(now);
            }

            /// <summary>Moves the countdowns of the group and of its slots to the given time.</summary>
            public void UpdateCountdown(DateTime now)
            {
                (StatusText, ScrollOffset) = DescribeProgress(FirstItem, now);
                foreach (SlotViewModel slot in slots)
                {
                    slot.UpdateCountdown(now);
                }
            }

            public void SetCellSize(double width, double height, Thickness margin)
            {
                CellWidth = width;
                CellHeight = height;
                CellMargin = margin;
            }

            private void SetProperty<T>(ref T field, T value, string propertyName)
            {
                if (EqualityComparer<T>.Default.Equals(field, value))
                {
                    return;
                }

                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private sealed partial class EntryViewModel
        {
            public string SummaryText => summaryText;

            public string DurationText => durationText;

            public string StartText => startText;

            public CacheKey GetEntry() => entry;
        }

        private sealed partial class SlotViewModel
        {
            public void UpdateCountdown(DateTime now)
            {
                (Label, Progress) = DescribeProgress(Item, now);
            }

            private void SetProperty<T>(ref T field, T value, string propertyName)
            {
                if (EqualityComparer<T>.Default.Equals(field, value))
                {
                    return;
                }

                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private sealed partial class CellViewModel
        {
            private void SetProperty<T>(ref T field, T value, string propertyName)
            {
                if (EqualityComparer<T>.Default.Equals(field, value))
                {
                    return;
                }

                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
