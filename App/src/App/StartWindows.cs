using System;
using System.Collections.Generic;
using System.Windows;

namespace App
{
    /// <summary>
    /// The windows that nothing in the main window opens. The start opens one of them by its class
    /// name, given as the first command-line argument, instead of the main window; the arguments
    /// after the name go to the windows that take texts.
    /// </summary>
    internal static class StartWindows
    {
        private static readonly Dictionary<string, Func<string[], Window>> factories = new(StringComparer.OrdinalIgnoreCase)
        {
            [nameof(MainWindow8)] = _ => new MainWindow8(),
            [nameof(MainWindow11)] = _ => new MainWindow11(),
            [nameof(ExportWindow)] = _ => new ExportWindow(),
            [nameof(EditorWindow)] = _ => new EditorWindow(new ProfileSettings(default, 0, 0, 0, 0, 0, false, false)),
            [nameof(OverlayWindow3)] = _ => new OverlayWindow3(),
            [nameof(OverlayWindow4)] = _ => new OverlayWindow4(),
            [nameof(StatusWindow)] = args => new StatusWindow(Argument(args, 1), Argument(args, 2)),
            [nameof(ChatWindow)] = _ => new ChatWindow(),
            [nameof(ResultsWindow)] = _ => new ResultsWindow(),
            [nameof(LogWindow)] = args => new LogWindow(Argument(args, 1), Argument(args, 2)),
            [nameof(InputDialog)] = _ => new InputDialog(new ColorScheme()),
            [nameof(ConfirmDialog)] = _ => new ConfirmDialog(FeatureFlags2.CreateDefault()),
        };

        /// <summary>The names the start accepts.</summary>
        public static IEnumerable<string> Names => factories.Keys;

        public static bool TryCreate(string[]? args, out Window? window)
        {
            window = null;
            if (args is not { Length: > 0 } || !factories.TryGetValue(args[0].Trim(), out Func<string[], Window>? create))
            {
                return false;
            }
            window = create(args);
            return true;
        }

        /// <summary>Shows a start window; the dialogs, which close by setting DialogResult, as dialogs.</summary>
        public static void Show(Window window)
        {
            if (window is InputDialog or ConfirmDialog)
            {
                window.ShowDialog();
                return;
            }
            window.Show();
        }

        private static string Argument(string[] args, int index)
        {
            return index < args.Length ? args[index] : string.Empty;
        }
    }
}
