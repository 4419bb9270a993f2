using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>What the start-up check found.</summary>
public enum ErrorChoice
{
    /// <summary>Nothing stands in the way.</summary>
    None,
    /// <summary>The game is running: it has to be closed before the program starts.</summary>
    ValSwitchApp,
    /// <summary>The check could not be made.</summary>
    Unknown,
}

/// <summary>
/// The start-up check on the running programs: the game must not be running while the program
/// starts, since the program installs files into its folder.
/// </summary>
public static class uj
{
    public static ErrorChoice iyb(IReadOnlyCollection<string>? runningPrograms)
    {
        if (runningPrograms == null)
        {
            return ErrorChoice.Unknown;
        }
        return runningPrograms.Contains(TextFormatter.GameName, StringComparer.OrdinalIgnoreCase) ? ErrorChoice.ValSwitchApp : ErrorChoice.None;
    }
}
