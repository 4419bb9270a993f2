using System.Collections.Generic;
using System.Windows;

/// <summary>Helpers shared by the program's windows.</summary>
public static class WindowHelper
{
    private static readonly List<Window> attached = new List<Window>();

    /// <summary>The windows attached and not yet closed.</summary>
    public static IReadOnlyList<Window> Attached => attached;

    /// <summary>Keeps the window in Attached until it closes.</summary>
    public static void Attach(Window window)
    {
        if (attached.Contains(window))
        {
            return;
        }
        attached.Add(window);
        window.Closed += (sender, args) => attached.Remove(window);
    }
}
