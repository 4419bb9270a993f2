using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace App
{
    /// <summary>
    /// The main window's shared helpers: notifications, the log, child-window tracking and the
    /// saved tool-window bounds.
    /// </summary>
    public sealed partial class MainWindow2
    {
        private ToastWindow? toastWindow;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shows a toast; a null options object takes the defaults, and a detail line, when given,
        /// follows the message.
        /// </summary>
        private void DispatchNotification(string title, string message, MessageOptions? options, string? iconData, string fallbackLabel, string? detail)
        {
            options ??= BuildMessageOptions();
            string text = string.IsNullOrEmpty(detail) ? message : message + Environment.NewLine + detail;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ViewModelContext context = new() { Owner = this, Model = toastWindow ?? new ToastWindow() };
                toastWindow = context.Model;
                context.Model.Show(title, text, options.Duration, options.Scale, options.BackgroundOpacity, options.Opacity, iconData ?? string.Empty, fallbackLabel);
            }));
        }

        private MessageOptions BuildMessageOptions()
        {
            return new MessageOptions
            {
                Scale = ChartMetrics.GetTextScale(SelectedScale ?? settings?.DisplayScale),
                Opacity = settings == null ? 1.0 : ChartMetrics.eqm(settings.qefb52e7172b7),
            };
        }

        private void WriteLog(string text)
        {
            Trace.WriteLine($"{DateTime.Now:O} {text}");
        }

        private void AppendLog(string text)
        {
            WriteLog(text);
        }

        private void anvg(string text)
        {
            WriteLog(text);
        }

        /// <summary>
        /// Runs onClosed once the child window has closed.
        /// </summary>
        private static void TrackChildWindow(Window window, Action onClosed)
        {
            window.Closed += (_, _) => onClosed();
        }

        /// <summary>
        /// Places a tool window at its saved bounds before it is shown, and saves its bounds back
        /// when it closes.
        /// </summary>
        private void ApplyWindowSettings(Window window, RenderOptions3? saved)
        {
            if (saved == null)
            {
                return;
            }
            if (saved.HasBounds)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = saved.Left;
                window.Top = saved.Top;
                window.Width = saved.Width;
                window.Height = saved.Height;
            }
            window.Closing += (_, _) =>
            {
                if (window.WindowState == WindowState.Normal)
                {
                    saved.Left = window.Left;
                    saved.Top = window.Top;
                    saved.Width = window.ActualWidth;
                    saved.Height = window.ActualHeight;
                    saved.HasBounds = true;
                    configStore.Save(settings);
                }
            };
        }

        /// <summary>
        /// Puts a shown window back at its saved bounds; without saved bounds only a forced call
        /// centres it on the main window.
        /// </summary>
        private void RestoreWindowSettings(Window window, RenderOptions3? saved, bool force)
        {
            if (saved != null && saved.HasBounds)
            {
                window.Left = saved.Left;
                window.Top = saved.Top;
                window.Width = saved.Width;
                window.Height = saved.Height;
            }
            else if (force)
            {
                window.Left = Left + (ActualWidth - window.ActualWidth) / 2;
                window.Top = Top + (ActualHeight - window.ActualHeight) / 2;
            }
        }

        /// <summary>
        /// The game folder of the chosen region. Fails with a message when it is not there.
        /// </summary>
        private bool TryGetActivation(out string folder, out string error)
        {
            folder = TextFormatter.lvy(settings?.qcd17de8832bc);
            if (!string.IsNullOrWhiteSpace(folder) && Directory.Exists(folder))
            {
                error = string.Empty;
                return true;
            }
            error = $"Game folder not found: {folder}";
            return false;
        }
    }
}
