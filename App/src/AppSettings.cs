global using Profile = AppSettings;
using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// The program's saved settings. The code reads the one settings object both as AppSettings and
/// as Profile; the alias above keeps them one class.
/// </summary>
public sealed class AppSettings
{
    public SceneSettings Layout { get; set; } = new SceneSettings();

    public ReportSettings Report { get; set; } = new ReportSettings();

    /// <summary>The look every tool window takes: colours, font and opacity.</summary>
    public CaptureOptions2 qefb52e7172b7 { get; set; } = new CaptureOptions2();

    /// <summary>The chosen region's code.</summary>
    public string qcd17de8832bc { get; set; } = string.Empty;

    /// <summary>The interface culture's name; empty follows the system.</summary>
    public string qa4fe65264ef7 { get; set; } = string.Empty;

    /// <summary>Skips the start-up check on running programs and the update step.</summary>
    public bool q84b1c9e3cc08 { get; set; }

    /// <summary>The zone code the start-up check last passed with.</summary>
    public string q6f0e3452ed3f { get; set; } = string.Empty;

    /// <summary>The text and icon scale of the overlay rows.</summary>
    public double DisplayScale { get; set; } = 1.0;

    /// <summary>The server address that overrides the zone's.</summary>
    public ServerAddress q7a7f131fbc9b { get; set; } = new ServerAddress();

    /// <summary>The poll switch: keeps the status poll running.</summary>
    public PollSettings q72244ea575fa { get; set; } = new PollSettings();

    /// <summary>The tasks whose titles the schedule editor names.</summary>
    public List<TaskInfo> q025af52deeda { get; set; } = new List<TaskInfo>();

    /// <summary>The schedule editor's saved export settings.</summary>
    public ExportSettings? Export { get; set; }

    public ExportSettings? akgr() => Export;

    public void euh(ExportSettings export) => Export = export;

    /// <summary>The toolbar's saved settings.</summary>
    public ServerSettings Server { get; set; } = new ServerSettings();

    /// <summary>The folder of the data cache; empty takes the default.</summary>
    public string DataPath { get; set; } = string.Empty;

    /// <summary>The party roster the overlay can list (by name, in roster order).</summary>
    public PartySettings Party { get; set; } = new PartySettings();

    /// <summary>The per-id overlays show as tool windows (no taskbar button).</summary>
    public bool UseToolWindows { get; set; }

    /// <summary>The settings window reads the report settings under this name.</summary>
    public ReportSettings Preferences
    {
        get => Report;
        set => Report = value;
    }

    /// <summary>Saved whole numbers, by section and key.</summary>
    [JsonInclude]
    private Dictionary<string, Dictionary<string, int>> sections = new Dictionary<string, Dictionary<string, int>>();

    /// <summary>Saved entry names, one channel each.</summary>
    [JsonInclude]
    private List<string> entries = new List<string>();

    public PlacementSettings Placement { get; set; } = new PlacementSettings();

    /// <summary>The chosen profile and driver, and the defaults that stand when nothing is chosen.</summary>
    public ProcessSettings process { get; set; } = new ProcessSettings();

    public ProcessingOptions? Options { get; set; }

    public ChannelSettings? Channels { get; set; }

    public bool AutoRefresh { get; set; }

    public bool IsLocked { get; set; }

    public bool ShowHidden { get; set; }

    /// <summary>The ranked tables list only units with a known name.</summary>
    public bool IsDriverSelectionMode { get; set; }

    public int Mode { get; set; }

    public int ListenPort { get; set; }

    /// <summary>Part of a capture device's name or description; empty lets every device be probed.</summary>
    public string DeviceFilter { get; set; } = string.Empty;

    /// <summary>The port a check falls back to when the entered one is not a valid port.</summary>
    public int DefaultPort { get; set; } = 16000;

    public string HostName { get; set; } = string.Empty;

    public int HostPort { get; set; }

    /// <summary>The programs the settings window lists, in their order.</summary>
    public List<HostRow> HostRows { get; set; } = new List<HostRow>();

    /// <summary>The order of the program names the settings window lists.</summary>
    public List<string> ProgramOrder { get; set; } = new List<string>();

    public IEnumerable<string> GetEntries()
    {
        return entries;
    }

    /// <summary>The saved number, or 0 when the section or key is missing.</summary>
    public int ReadInt(string section, string key)
    {
        return sections.TryGetValue(section, out Dictionary<string, int>? values) && values.TryGetValue(key, out int value) ? value : 0;
    }

    /// <summary>The numbers saved in a section.</summary>
    public IEnumerable<int> ReadValues(string section)
    {
        return sections.TryGetValue(section, out Dictionary<string, int>? values) ? values.Values : Enumerable.Empty<int>();
    }

    /// <summary>
    /// Whether the number saved under section and key is code; a key that is not saved matches no
    /// code, not even 0.
    /// </summary>
    public bool euh(uint code, string section, string key)
    {
        return sections.TryGetValue(section, out Dictionary<string, int>? values) && values.TryGetValue(key, out int value) && (uint)value == code;
    }

    public void WriteInt(string section, string key, int value)
    {
        if (!sections.TryGetValue(section, out Dictionary<string, int>? values))
        {
            values = new Dictionary<string, int>();
            sections[section] = values;
        }
        values[key] = value;
    }

    public sealed class ProcessSettings
    {
        public string ProfileKey { get; set; } = string.Empty;

        public string DriverKey { get; set; } = string.Empty;

        /// <summary>The capture device the settings window picked is kept here under StringTable.Get(-943420428).</summary>
        public DefaultKeys Defaults { get; set; } = new DefaultKeys();
    }

    /// <summary>Default values by key; a key with no saved default stands for itself.</summary>
    public sealed class DefaultKeys
    {
        [JsonInclude]
        private Dictionary<string, string> values = new Dictionary<string, string>();

        public string Resolve(string key)
        {
            return values.TryGetValue(key, out string? value) ? value : key;
        }

        public void Set(string key, string value)
        {
            values[key] = value;
        }
    }

    /// <summary>The eight hotkey shortcuts and the two-state channel mask.</summary>
    public sealed class ChannelSettings
    {
        public string ChannelOne { get; set; } = string.Empty;
        public string ChannelTwo { get; set; } = string.Empty;
        public string ChannelThree { get; set; } = string.Empty;
        public string ChannelFour { get; set; } = string.Empty;
        public string ChannelFive { get; set; } = string.Empty;
        public string ChannelSix { get; set; } = string.Empty;
        public string ChannelSeven { get; set; } = string.Empty;
        public string ChannelEight { get; set; } = string.Empty;
        public int Mask { get; set; }
    }
}

/// <summary>A program row of the settings window as it is saved.</summary>
public sealed class HostRow
{
    public bool Enabled { get; set; } = true;
    public string Title { get; set; } = string.Empty;
    public string OutputFolder { get; set; } = string.Empty;
    public string Filter { get; set; } = string.Empty;
    public string SelectedName { get; set; } = string.Empty;
    public string OutputPattern { get; set; } = string.Empty;
    public string TimeoutText { get; set; } = string.Empty;
    public string LogPath { get; set; } = string.Empty;
}

/// <summary>One part of the window's layout; a switch left unset counts as on.</summary>
public sealed class LayoutPart
{
    public bool? Enabled { get; set; }
    public bool? Visible { get; set; }
}

public sealed class FilterSettings2
{
    public List<string>? Names { get; set; }
    public List<string>? Tags { get; set; }
    public List<string>? Aliases { get; set; }
    public List<string>? Paths { get; set; }
    public List<string>? Hosts { get; set; }
}

/// <summary>A connection driver the settings window offers.</summary>
public sealed class Descriptor
{
    public string DriverKey { get; set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public override string ToString() => Name;
}

/// <summary>The party roster: one Setting (Name) per member.</summary>
public sealed class PartySettings
{
    public List<Setting> Members { get; set; } = new List<Setting>();
}

/// <summary>A server address; empty uses the zone's.</summary>
public sealed class ServerAddress
{
    public string qc9d55d47050c { get; set; } = string.Empty;
}

/// <summary>Whether the status poll keeps running.</summary>
public sealed class PollSettings
{
    public bool q2ba6f1c5cbe3 { get; set; }
}
