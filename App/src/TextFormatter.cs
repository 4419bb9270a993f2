using System;
using System.IO;

/// <summary>
/// Paths built from the settings' text.
/// </summary>
public static class TextFormatter
{
    /// <summary>The game's name, which is also its process name.</summary>
    public static string GameName => StringTable.obq(-943343338) + StringTable.obq(-943343329) + StringTable.obq(-943343324) + StringTable.obq(-943343315) + StringTable.obq(-943343302) + StringTable.obq(-943343329) + StringTable.obq(-943343293);

    /// <summary>
    /// The game's install folder for a region: the game's name under Program Files (x86), with the
    /// region code as a subfolder when one is chosen.
    /// </summary>
    public static string lvy(string? region)
    {
        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), GameName);
        return string.IsNullOrWhiteSpace(region) ? folder : Path.Combine(folder, region.Trim());
    }
}
