using Xunit;

namespace Tests;

// The settings window cannot load here; these check the rules outside it that its jobs rest on.
public sealed class SettingsTests
{
    // Opening the window reads six numbers from one section; a missing section or key shows 0.
    [Fact]
    public void SavedNumbersReadBackAndMissingOnesAreZero()
    {
        var settings = new AppSettings();
        settings.WriteInt("server", "port", 8080);

        Assert.Equal(8080, settings.ReadInt("server", "port"));
        Assert.Equal(0, settings.ReadInt("server", "user"));
        Assert.Equal(0, settings.ReadInt("other", "port"));
    }

    // The connection fallback looks up the driver whose key the default resolves to; with nothing
    // saved the key stands for itself, so the first fixed connection is found.
    [Fact]
    public void DefaultKeyResolvesToItselfUntilOneIsSaved()
    {
        var settings = new AppSettings();
        Assert.Equal("driver", settings.process.Defaults.Resolve("driver"));

        settings.process.Defaults.Set("driver", "other");
        Assert.Equal("other", settings.process.Defaults.Resolve("driver"));
    }

    // The third fixed profile is enabled when the current zone can load.
    [Fact]
    public void CurrentZoneIsTheDefaultAndEnabled()
    {
        Assert.Same(ZoneCatalog.GetDefault(), ZoneCatalog.GetCurrent());
        Assert.True(ZoneCatalog.GetCurrent().IsEnabled);
    }

    // The usage table's total row sums the folders' files and bytes; an empty folder averages 0.
    [Fact]
    public void StorageReportTotalsTheFolders()
    {
        var report = new Workspace(new[]
        {
            new ScanItem("a", "A", 4, 4096, 2048, 1),
            new ScanItem("b", "B", 0, 0, 0, 0)
        }, usedBytes: 10, freeBytes: 20);

        Assert.Equal(4, report.anci());
        Assert.Equal(4096, report.rjg());
        Assert.Equal(1024, report.rjf()[0].drb());
        Assert.Equal(0, report.rjf()[1].drb());
    }

    // The font name is stored trimmed, and blank text stores nothing.
    [Fact]
    public void PlacementNamesAreTrimmedAndBlankIsEmpty()
    {
        Assert.Equal("Segoe UI", WindowPlacement.Normalize("  Segoe UI "));
        Assert.Equal(string.Empty, WindowPlacement.Describe("   "));
        Assert.Equal(string.Empty, WindowPlacement.Normalize(null!));
    }
}
