using Xunit;

namespace Tests;

// The settings window cannot load here. Its test writes settings.json, so it runs after the
// parallel tests, where the start-up test finds none saved first.
[CollectionDefinition(nameof(SettingsTests), DisableParallelization = true)]
[Collection(nameof(SettingsTests))]
public sealed class SettingsTests
{
    // Closing the window writes its choices where it loads them from: the capture device under the
    // default the capture step resolves, the port, a layout part, the appearance the snapshot brings
    // back, the program rows and their order. The host saves them; the next start loads them.
    [Fact]
    public void WhatTheWindowWritesBackIsSavedAndLoadedAgain()
    {
        string device = StringTable.Get(-943420428);
        ConfigStore store = new();
        AppSettings settings = store.ancs();
        settings.process.Defaults.Set(device, "eth1");
        settings.ListenPort = 8080;
        settings.Layout.Header = new LayoutPart { Enabled = false, Visible = true };
        settings.Placement.OptionOne = "#112233";
        settings.HostRows = [new HostRow { Title = "42", SelectedName = "game", TimeoutText = "90" }, new HostRow { Title = "7", SelectedName = "tool", Enabled = false }];
        settings.ProgramOrder = ["tool", "game"];
        store.Save(settings);

        AppSettings loaded = store.ancs();
        Assert.Equal("eth1", loaded.process.Defaults.Resolve(device));
        Assert.Equal(8080, loaded.ListenPort);
        Assert.False(loaded.Layout.Header.Enabled);
        Assert.Equal("#112233", WindowPlacement.Describe(loaded.Placement));
        Assert.Equal(["42", "7"], loaded.HostRows.Select(row => row.Title));
        Assert.Equal("90", loaded.HostRows[0].TimeoutText);
        Assert.False(loaded.HostRows[1].Enabled);
        Assert.Equal(["tool", "game"], loaded.ProgramOrder);
    }
}
