using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using App;

public sealed partial class PinnableToolWindow
{
    private static ResourceDictionary? s_styles;
    private bool _ownerClosing;

    /// <summary>Whether the window with this id was left open when its owner closed.</summary>
    public static bool IsPinned(string windowId) => s_states.TryGetValue(windowId, out var state) && state.IsLocked;

    public static bool phh(string windowId) => IsPinned(windowId);

    /// <summary>Makes the caption and menu styles available to the whole application.</summary>
    public static void EnsureStyles()
    {
        var resources = Application.Current?.Resources;
        if (resources != null && !resources.MergedDictionaries.Contains(GetCaptionStyles()))
            resources.MergedDictionaries.Add(GetCaptionStyles());
    }

    /// <summary>Gives a context menu the dark look of the tool windows.</summary>
    public static void StyleMenu(ContextMenu menu)
    {
        menu.Background = new SolidColorBrush(Color.FromRgb(23, 23, 23));
        menu.Foreground = Brushes.White;
        menu.BorderBrush = new SolidColorBrush(Color.FromRgb(69, 64, 79));
    }

    public static void phh(ContextMenu menu) => StyleMenu(menu);

    public object HostedContent
    {
        get => _contentHost.Content;
        set => _contentHost.Content = value;
    }

    public object ajit
    {
        get => HostedContent;
        set => HostedContent = value;
    }

    /// <summary>A window with no saved size grows to fit its content.</summary>
    public void EnableAutoSize()
    {
        if (!s_states.ContainsKey(_windowId))
            SizeToContent = SizeToContent.WidthAndHeight;
    }

    public void amsu() => EnableAutoSize();

    /// <summary>The hosted element keeps at least the given size.</summary>
    public void FitContent(FrameworkElement element, double width, double height)
    {
        element.MinWidth = width;
        element.MinHeight = height;
    }

    public void phh(FrameworkElement element, double width, double height) => FitContent(element, width, height);

    private static Dictionary<string, WindowPlacement> LoadStates()
    {
        try
        {
            if (File.Exists(s_settingsPath))
                return JsonSerializer.Deserialize<Dictionary<string, WindowPlacement>>(File.ReadAllText(s_settingsPath)) ?? new();
        }
        catch (Exception ex) when (ex is IOException or JsonException or UnauthorizedAccessException)
        {
        }

        return new();
    }

    private static void SaveStates()
    {
        try
        {
            File.WriteAllText(s_settingsPath, JsonSerializer.Serialize(s_states));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
        }
    }

    /// <summary>IsLocked marks a window that is open; only a close by the user clears it.</summary>
    private void SaveState(bool open = true)
    {
        var state = s_states.GetValueOrDefault(_windowId) ?? new WindowPlacement();
        state.IsLocked = open;
        state.Left = Left;
        state.Top = Top;
        state.Width = ActualWidth > 0 ? ActualWidth : Width;
        // A collapsed window keeps the height it had open.
        if (!_collapsed)
            state.Height = ActualHeight > 0 ? ActualHeight : Height;
        state.Topmost = Topmost;
        state.Collapsed = _collapsed;
        s_states[_windowId] = state;
        SaveStates();
    }

    /// <summary>Caption button styles under both keys the constructor looks up.</summary>
    private static ResourceDictionary GetCaptionStyles()
    {
        if (s_styles != null)
            return s_styles;

        var caption = new Style(typeof(Button));
        caption.Setters.Add(new Setter(BackgroundProperty, Brushes.Transparent));
        caption.Setters.Add(new Setter(ForegroundProperty, Brushes.White));
        caption.Setters.Add(new Setter(BorderThicknessProperty, new Thickness(0)));
        caption.Setters.Add(new Setter(WidthProperty, 24.0));
        caption.Setters.Add(new Setter(HeightProperty, 22.0));
        caption.Setters.Add(new Setter(PaddingProperty, new Thickness(0)));
        caption.Setters.Add(new Setter(CursorProperty, Cursors.Hand));
        s_styles = new ResourceDictionary
        {
            [StringTable.obq(-942700141)] = caption,
            [StringTable.obq(-942699922)] = caption
        };
        return s_styles;
    }

    private static object CreateGlyph(string glyph) => new TextBlock
    {
        Text = glyph,
        HorizontalAlignment = HorizontalAlignment.Center,
        VerticalAlignment = VerticalAlignment.Center
    };

    /// <summary>
    /// Speed mode locks the window: it lets clicks through and hides its caption, unless the
    /// interaction key is held.
    /// </summary>
    private void SpeedModeToggle(object sender, RoutedEventArgs e)
    {
        _speedMode = !_speedMode;
        ApplySpeedMode();
        SaveState();
    }

    private void ApplySpeedMode()
    {
        var locked = _speedMode && !_visualEffectsEnabled;
        WindowHelper.SetClickThrough(this, locked);
        _titleBar.Opacity = locked ? 0 : 1;
    }

    private void PinToggle(object sender, RoutedEventArgs e)
    {
        Topmost = !Topmost;
        ((Button)sender).Content = CreateGlyph(Topmost ? StringTable.obq(-942699995) : StringTable.obq(-942700018));
        SaveState();
    }

    private void CollapseToggle(object sender, RoutedEventArgs e)
    {
        _collapsed = !_collapsed;
        ((Button)sender).Content = CreateGlyph(_collapsed ? StringTable.obq(-942699947) : StringTable.obq(-942699972));
        ApplyCollapsed();
        SaveState();
    }

    /// <summary>Collapsed, only the caption bar stays; opened again, the saved height returns.</summary>
    private void ApplyCollapsed()
    {
        _contentHost.Visibility = _collapsed ? Visibility.Collapsed : Visibility.Visible;
        if (_collapsed)
        {
            SizeToContent = SizeToContent.Height;
            return;
        }

        SizeToContent = SizeToContent.Manual;
        Height = Math.Max(MinHeight, s_states.GetValueOrDefault(_windowId)?.Height ?? new WindowPlacement().Height);
    }

    private void RevealTitleBar(object sender, MouseEventArgs e)
    {
        if (!_speedMode || _visualEffectsEnabled)
            _titleBar.Opacity = 1;
    }

    private void DismissTitleBar(object sender, MouseEventArgs e)
    {
        _titleBar.Opacity = 0;
    }

    private void OnVisualEffectsChanged(bool interactionKeyDown)
    {
        if (!Dispatcher.CheckAccess())
        {
            Dispatcher.BeginInvoke(() => OnVisualEffectsChanged(interactionKeyDown));
            return;
        }

        _visualEffectsEnabled = interactionKeyDown;
        ApplySpeedMode();
    }

    /// <summary>Closing with the owner keeps the entry, so the window opens again next time.</summary>
    private void OwnerClosing(object? sender, System.ComponentModel.CancelEventArgs e)
    {
        _ownerClosing = true;
        SaveState();
        Close();
    }

    private void OwnerClosed(object? sender, EventArgs e)
    {
        WindowHelper.InteractionKeyChanged -= OnVisualEffectsChanged;
        if (Owner != null)
            Owner.Closing -= OwnerClosing;
        if (_ownerClosing)
            return;

        // Closed by the user: the placement is kept, but the window is no longer open.
        SaveState(open: false);
    }

    private void SizeChange(object sender, SizeChangedEventArgs e)
    {
        if (IsLoaded)
            SaveState();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        if (_collapsed)
            ApplyCollapsed();
        ApplySpeedMode();
        SaveState();
    }
}
