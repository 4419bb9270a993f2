using Xunit;

namespace Tests;

// The start-up steps before the first window: the go/no-go gate and the program's folders.
public sealed class StartupTests
{
    [Fact]
    public void GateRefusesAnythingButTheTargetedWindowsRelease()
    {
        Assert.Equal(OperatingSystem.IsWindowsVersionAtLeast(10, 0, 19041), StartupGate.ljl());
        Assert.False(StartupGate.ljl()); // these tests run on Linux
    }

    [Fact]
    public void StorageCreatesTheRoamingFolderAndThrowsWhenTheLocalOneCannotBeMade()
    {
        string root = Directory.CreateTempSubdirectory("storage").FullName;
        Directory.CreateDirectory(Path.Combine(root, "config"));
        Directory.CreateDirectory(Path.Combine(root, "data"));
        File.WriteAllText(Path.Combine(root, "data", "CounterMS"), ""); // a file where the local folder goes
        // Read once, when StoragePaths is first used.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));

        Assert.ThrowsAny<IOException>(StoragePaths.algl);
        Assert.True(Directory.Exists(Path.Combine(root, "config", "CounterMS")));
        Directory.Delete(root, true);
    }
}
