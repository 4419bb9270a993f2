using System;

/// <summary>
/// The go/no-go check before the application object exists: the program runs only on the Windows
/// release its build targets (10.0.19041, whose screen-capture and desktop APIs it calls).
/// </summary>
public static class StartupGate
{
    public static bool ljl()
    {
        return OperatingSystem.IsWindowsVersionAtLeast(10, 0, 19041);
    }
}
