using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

/// <summary>
/// Click-through for the overlay windows, and the interaction key (Ctrl) that lifts it while held.
/// Callers name the same members kqf/ajfj, and the class AppState.
/// </summary>
public static class WindowHelper
{
    private const int ExtendedStyleIndex = -20;
    private const int TransparentStyle = 0x20;
    private const int LayeredStyle = 0x80000;
    private const int ControlKey = 0x11;

    private static DispatcherTimer? keyTimer;
    private static bool keyDown;

    /// <summary>Raised on the UI thread when the interaction key is pressed or released.</summary>
    public static event Action<bool>? InteractionKeyChanged;

    public static event Action<bool>? InteractKeyChanged
    {
        add => InteractionKeyChanged += value;
        remove => InteractionKeyChanged -= value;
    }

    public static event Action<bool>? ajfj
    {
        add => InteractionKeyChanged += value;
        remove => InteractionKeyChanged -= value;
    }

    /// <summary>Starts watching the interaction key for the window's thread.</summary>
    public static void Register(Window window)
    {
        keyTimer ??= new DispatcherTimer(TimeSpan.FromMilliseconds(50), DispatcherPriority.Background, OnKeyTimerTick, window.Dispatcher);
    }

    public static void Attach(Window window) => Register(window);

    public static void kqf(Window window) => Register(window);

    /// <summary>Lets mouse input pass through the window to what lies below, or stops it.</summary>
    public static void SetClickThrough(Window window, bool enabled)
    {
        IntPtr handle = new WindowInteropHelper(window).EnsureHandle();
        int style = GetWindowLong(handle, ExtendedStyleIndex);
        int updated = enabled ? style | TransparentStyle | LayeredStyle : style & ~TransparentStyle;
        if (updated != style)
        {
            SetWindowLong(handle, ExtendedStyleIndex, updated);
        }
    }

    public static void kqf(Window window, bool enabled) => SetClickThrough(window, enabled);

    public static bool IsInteractionKeyDown() => keyDown;

    public static bool IsInteractKeyDown() => keyDown;

    public static bool kqf() => keyDown;

    private static void OnKeyTimerTick(object? sender, EventArgs e)
    {
        bool down = (GetAsyncKeyState(ControlKey) & 0x8000) != 0;
        if (down != keyDown)
        {
            keyDown = down;
            InteractionKeyChanged?.Invoke(down);
        }
    }

    [DllImport("user32.dll")]
    private static extern short GetAsyncKeyState(int key);

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(IntPtr handle, int index);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr handle, int index, int value);
}

/// <summary>The same helper under the name some windows use.</summary>
public static class AppState
{
    public static event Action<bool>? ajfj
    {
        add => WindowHelper.InteractionKeyChanged += value;
        remove => WindowHelper.InteractionKeyChanged -= value;
    }

    public static void kqf(Window window) => WindowHelper.Register(window);

    public static void kqf(Window window, bool enabled) => WindowHelper.SetClickThrough(window, enabled);

    public static bool kqf() => WindowHelper.IsInteractionKeyDown();
}
