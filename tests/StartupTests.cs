using System.Runtime.CompilerServices;
using Xunit;

namespace Tests;

// The start-up steps outside the windows: the program's folders, the settings store, the check on
// running programs and the update check's version comparison.
public sealed class StartupTests
{
    static readonly string Root = Directory.CreateTempSubdirectory("storage").FullName;

    // The program's folders live under these; StoragePaths reads them once, before any test runs.
    // A file stands where the local folder goes, so creating the folders fails there.
    [ModuleInitializer]
    internal static void UseTemporaryFolders()
    {
        Directory.CreateDirectory(Path.Combine(Root, "config"));
        Directory.CreateDirectory(Path.Combine(Root, "data"));
        File.WriteAllText(Path.Combine(Root, "data", "CounterMS"), "");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
    }

    [Fact]
    public void StorageCreatesTheRoamingFolderAndThrowsWhenTheLocalOneCannotBeMade()
    {
        Assert.ThrowsAny<IOException>(StoragePaths.algl);
        Assert.True(Directory.Exists(Path.Combine(Root, "config", "CounterMS")));
    }

    [Fact]
    public void SettingsComeBackAsSavedAndAFirstStartFindsNone()
    {
        ConfigStore store = new();
        Assert.False(store.HasSavedSettings());
        Assert.Equal(string.Empty, store.Load().qcd17de8832bc);

        AppSettings saved = store.Load();
        saved.qcd17de8832bc = "EU";
        saved.Layout.Keys = ["b", "a"];
        saved.Report.Level = 2;
        saved.Server.Handlers["x"] = new StateSnapshot { Enabled = true, Level = 40 };
        saved.process.ProfileKey = "p";
        saved.process.Defaults.Set(StringTable.Get(-943420428), "eth0");
        saved.WriteInt("s", "k", 7);
        // What the settings window writes back: port, a layout part, the appearance, program rows and their order.
        saved.ListenPort = 8080;
        saved.Layout.Header = new LayoutPart { Enabled = false, Visible = true };
        saved.Placement.OptionOne = "#112233";
        saved.HostRows = [new HostRow { Title = "42", SelectedName = "game", TimeoutText = "90" }, new HostRow { Title = "7", SelectedName = "tool", Enabled = false }];
        saved.ProgramOrder = ["tool", "game"];
        store.Save(saved);

        Assert.True(store.HasSavedSettings());
        AppSettings loaded = store.Load();
        Assert.Equal("EU", loaded.qcd17de8832bc);
        Assert.Equal(["b", "a"], loaded.Layout.Keys);
        Assert.Equal(2, loaded.Report.Level);
        Assert.Equal(40, loaded.Server.Handlers["X"].Level);
        Assert.Equal("p", loaded.process.ProfileKey);
        Assert.Equal("eth0", loaded.process.Defaults.Resolve(StringTable.Get(-943420428)));
        Assert.Equal(7, loaded.ReadInt("s", "k"));
        Assert.Equal(8080, loaded.ListenPort);
        Assert.False(loaded.Layout.Header.Enabled);
        Assert.Equal("#112233", WindowPlacement.Describe(loaded.Placement));
        Assert.Equal([("42", "90", true), ("7", "", false)], loaded.HostRows.Select(row => (row.Title, row.TimeoutText, row.Enabled)));
        Assert.Equal(["tool", "game"], loaded.ProgramOrder);
    }

    [Fact]
    public void UpdateCheckReadsTheProgramsOwnVersionAndOffersOnlyALaterOne()
    {
        string own = BuildInfo.GetVersion().Trim();
        Assert.True(BuildInfo.TryParseVersionParts(own, out _));
        Assert.True(BuildInfo.CompareVersionStrings("v" + own + ".1", own) > 0);
        Assert.Equal(0, BuildInfo.CompareVersionStrings(own, own));
    }

    [Fact]
    public void RunningGameStopsTheStartAndAFailedListingIsNoPass()
    {
        string game = string.Concat(new[] { -943343338, -943343329, -943343324, -943343315, -943343302, -943343329, -943343293 }.Select(StringTable.obq));
        Assert.Equal(ErrorChoice.None, uj.iyb(["explorer", "notepad"]));
        Assert.Equal(ErrorChoice.ValSwitchApp, uj.iyb(["explorer", game.ToUpperInvariant()]));
        Assert.Equal(ErrorChoice.Unknown, uj.iyb(null));
    }

    [Fact]
    public async Task DataCacheLoadsFromTheZonesFolderAndIsMissingWithoutAFile()
    {
        ZoneRecord zone = ZoneCatalog.Resolve();
        Assert.Null(await CacheLoader.LoadAsync(zone));

        Directory.CreateDirectory(zone.GetPath());
        File.WriteAllText(zone.GetPath("cache.json"), """{"entries": {"a": 1, "b": {"x": 2}}, "groups": {"g": [1, 2, 3], "h": 5}}""");
        CacheLoader.CacheCatalog? catalog = await CacheLoader.LoadAsync(zone);
        Assert.NotNull(catalog);
        Assert.Equal(2, catalog.GetEntries().Count);
        Assert.Equal(3, catalog.GetGroups()["G"].Count);
        Assert.Empty(catalog.GetGroups()["h"]);
    }
}
