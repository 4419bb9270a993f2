using System.Collections.ObjectModel;
using System.Windows.Media;

/// <summary>One entry of a status list: its accent and its progress (0 to 1).</summary>
public sealed class StatusViewModel
{
    public Brush? Accent { get; set; }

    public double Progress { get; set; }

    /// <summary>Makes the collection hold the given items in order, touching only the slots that differ.</summary>
    public static void Synchronize(ObservableCollection<StatusViewModel> target, IReadOnlyList<StatusViewModel>? items)
    {
        items ??= Array.Empty<StatusViewModel>();
        for (int index = 0; index < items.Count; index++)
        {
            if (index >= target.Count)
            {
                target.Add(items[index]);
            }
            else if (!ReferenceEquals(target[index], items[index]))
            {
                target[index] = items[index];
            }
        }

        while (target.Count > items.Count)
        {
            target.RemoveAt(target.Count - 1);
        }
    }

    public static void hsi(ObservableCollection<StatusViewModel> target, IReadOnlyList<StatusViewModel>? items) => Synchronize(target, items);
}
