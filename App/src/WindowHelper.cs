global using AppState = WindowHelper;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

/// <summary>
/// Click-through for locked overlay windows and the interaction key (Ctrl) that lifts it. The key
/// is polled, because a click-through window never gets keyboard input. Callers use it under two
/// names (AppState, WindowHelper), and some members under two names; the extra ones point at the
/// full.
/// </summary>
public static class WindowHelper
{
    private const int GWL_EXSTYLE = -20;
    private const int WS_EX_TRANSPARENT = 0x20;
    private const int WS_EX_LAYERED = 0x80000;
    private const int LWA_ALPHA = 0x2;
    private const int VK_CONTROL = 0x11;

    private static DispatcherTimer? keyTimer;
    private static bool keyDown;

    /// <summary>Raised with the new state when the interaction key is pressed or released.</summary>
    public static event Action<bool>? InteractionKeyChanged;

    public static event Action<bool>? InteractKeyChanged { add => InteractionKeyChanged += value; remove => InteractionKeyChanged -= value; }

    /// <summary>Starts watching the interaction key on the window's dispatcher.</summary>
    public static void Register(Window window)
    {
        if (keyTimer != null)
            return;
        keyTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(50), DispatcherPriority.Input, (_, _) =>
        {
            var down = IsInteractionKeyDown();
            if (down == keyDown)
                return;
            keyDown = down;
            InteractionKeyChanged?.Invoke(down);
        }, window.Dispatcher);
    }

    public static void Attach(Window window) => Register(window);
    public static void Apply(Window window) => Register(window);

    public static bool IsInteractionKeyDown() => (GetAsyncKeyState(VK_CONTROL) & 0x8000) != 0;

    public static bool IsInteractKeyDown() => IsInteractionKeyDown();

    /// <summary>
    /// Lets mouse input pass through the window to whatever lies below. Before the window has a
    /// handle the change waits for SourceInitialized.
    /// </summary>
    public static void SetClickThrough(Window window, bool enabled)
    {
        var hwnd = new WindowInteropHelper(window).Handle;
        if (hwnd == IntPtr.Zero)
        {
            EventHandler? apply = null;
            apply = (_, _) =>
            {
                window.SourceInitialized -= apply;
                SetClickThrough(window, enabled);
            };
            window.SourceInitialized += apply;
            return;
        }

        var style = GetWindowLong(hwnd, GWL_EXSTYLE);
        if (enabled && (style & WS_EX_LAYERED) == 0)
        {
            // A layered window needs its alpha set, or it is not drawn.
            SetWindowLong(hwnd, GWL_EXSTYLE, style | WS_EX_LAYERED);
            SetLayeredWindowAttributes(hwnd, 0, 255, LWA_ALPHA);
            style |= WS_EX_LAYERED;
        }

        SetWindowLong(hwnd, GWL_EXSTYLE, enabled ? style | WS_EX_TRANSPARENT : style & ~WS_EX_TRANSPARENT);
    }


    [DllImport("user32.dll")]
    private static extern short GetAsyncKeyState(int key);

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(IntPtr hwnd, int index);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr hwnd, int index, int value);

    [DllImport("user32.dll")]
    private static extern bool SetLayeredWindowAttributes(IntPtr hwnd, uint key, byte alpha, uint flags);
}
