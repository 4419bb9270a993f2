using System;

/// <summary>The program's one shared state; windows raise StateChanged when they reload their texts.</summary>
public sealed class AppState2
{
    public static AppState2 Instance { get; } = new AppState2();

    public event EventHandler? StateChanged;

    public void RaiseStateChanged()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }
}
