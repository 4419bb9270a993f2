using System.Diagnostics;
using System.Security.Cryptography;
using System.Text.Json;
using Xunit;

namespace Tests;

// Runs Lay.exe under Mono, each test in its own folder, since the launcher works in its own base directory.
[System.Runtime.Versioning.UnsupportedOSPlatform("windows")]
public sealed class LauncherTests : IDisposable
{
    const string Bad = "0000000000000000000000000000000000000000000000000000000000000000";
    readonly string dir = Directory.CreateTempSubdirectory("lay").FullName;

    public LauncherTests() => File.Copy(Path.Combine(AppContext.BaseDirectory, "Lay.exe"), P("Lay.exe"));
    public void Dispose() { try { Directory.Delete(dir, true); } catch (IOException) { } }

    string P(string name) => Path.Combine(dir, name);
    static string Name(int n) => $"r{n:x32}.exe";
    string Hash(string name) => Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(P(name))));

    string Script(int n, string body, bool runnable = true)
    {
        File.WriteAllText(P(Name(n)), $"#!/bin/sh\n{body}\n# {n}\n");
        if (runnable) File.SetUnixFileMode(P(Name(n)), (UnixFileMode)0b111_101_101);
        return Name(n);
    }

    // Under Mono a process is found by its executable's file name, which for a script is the shell's,
    // so a payload that must be seen running is a copy of the shell binary, given its script by arguments.
    string Native(int n) { File.Copy("/bin/sh", P(Name(n))); return Name(n); }

    void Write(string name, object value) => File.WriteAllText(P(name), JsonSerializer.Serialize(value));
    void Package(string file, string? sha = null) => Write("lay-package.json", new { file, sha256 = sha ?? Hash(file) });
    static object State(string? file, string? sha, params (string File, string Sha)[] retired) =>
        new { file, retired = retired.Select(r => new { file = r.File, sha256 = r.Sha }), sha256 = sha };

    // File, hash and retired files of lay-state.json.
    string[] Saved()
    {
        var s = JsonDocument.Parse(File.ReadAllText(P("lay-state.json"))).RootElement;
        return [s.GetProperty("file").GetString()!, s.GetProperty("sha256").GetString()!,
            .. s.GetProperty("retired").EnumerateArray().Select(r => r.GetProperty("file").GetString()!)];
    }

    string[] Files() => [.. Directory.GetFiles(dir, "r*.exe").Select(f => Path.GetFileName(f)).Order(StringComparer.Ordinal)];

    (int Code, string Error) Run(params string[] args)
    {
        var start = new ProcessStartInfo("sh") { ArgumentList = { "-c", "cd / && exec mono \"$0/Lay.exe\" \"$@\" >/dev/null 2>\"$0/err\"", dir } };
        foreach (var a in args) start.ArgumentList.Add(a);
        start.Environment["LAY_LAUNCHER_TEST"] = "1";
        start.Environment["LC_ALL"] = "C.UTF-8"; // else Mono writes the Korean messages as '?'
        using var p = Process.Start(start)!;
        Assert.True(p.WaitForExit(30000));
        return (p.ExitCode, File.ReadAllText(P("err")));
    }

    [Fact]
    public void StartsVerifiedPayloadUnderNewNameWithItsArguments()
    {
        string old = Script(1, "printf '%s\\n' \"$@\" > args.txt"), sha = Hash(old);
        Package(old);
        string[] args = ["a b", "c\"d", "a\\\"b", "c:\\d\\"];
        Assert.Equal((0, ""), Run(args));
        string now = Assert.Single(Files());
        Assert.Matches("^r[0-9a-f]{32}\\.exe$", now);
        Assert.NotEqual(old, now);
        Assert.Equal([now, sha], Saved());
        Assert.Equal(sha, Hash(now));
        Assert.Equal(args, File.ReadAllLines(P("args.txt")));
        Assert.False(File.Exists(P("lay-pending.json")));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void MissingOrAlteredPayloadIsReportedAndNothingMoves(bool missing)
    {
        string file = Script(1, "exit 0");
        Package(file, missing ? null : Bad);
        if (missing) File.Delete(P(file));
        var (code, error) = Run();
        string message = missing ? "본체가 없습니다." : "본체 파일 검증에 실패했습니다.";
        Assert.Equal(1, code);
        Assert.StartsWith(message, error);
        Assert.Contains(message, File.ReadAllText(P("launcher_error.log")));
        Assert.Equal(missing ? [] : [file], Files());
        Assert.False(File.Exists(P("lay-state.json")));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void PayloadThatFailsAtOnceOrCannotStartIsRolledBack(bool runnable)
    {
        string first = Script(1, "exit 0"), sha = Hash(first);
        Package(first);
        Assert.Equal(0, Run().Code);
        string current = Assert.Single(Files());
        string next = Script(2, "exit 3", runnable);
        Package(next);
        var (code, error) = Run();
        Assert.Equal(1, code);
        if (runnable) Assert.EndsWith("Exit code: 3\n", error);
        Assert.Equal(new[] { current, next }.Order(StringComparer.Ordinal), Files());
        Assert.Equal([current, sha], Saved());
    }

    [Fact]
    public void PayloadStillRunningAfterGraceIsKeptThoughItFailsLater()
    {
        Package(Script(1, "sleep 1.6; exit 3"));
        Assert.Equal(0, Run().Code);
        Assert.Equal([Saved()[0]], Files());
    }

    // No lay-package.json: the launcher stops right after settling, so the settled state can be read.
    [Theory, InlineData(true), InlineData(false)]
    public void InterruptedUpdateIsSettledOnNextStart(bool renamed)
    {
        string old = Script(1, "exit 0"), source = Script(2, "exit 0"), target = Name(3), sha = Hash(source);
        if (renamed) File.Move(P(source), P(target));
        Write("lay-pending.json", new { after = State(target, sha, (old, Hash(old))), before = State(old, Hash(old)), source });
        Run();
        Assert.Equal(renamed ? [target, sha, old] : [old, Hash(old)], Saved());
        Assert.False(File.Exists(P("lay-pending.json")));
    }

    [Theory, InlineData(true), InlineData(false)]
    public void InterruptedUpdateWithAlteredFileStaysPending(bool renamed)
    {
        Script(renamed ? 3 : 2, "exit 0");
        Write("lay-pending.json", new { after = State(Name(3), Bad), before = State(null, null), source = Name(2) });
        Assert.StartsWith("본체 파일 검증에 실패했습니다.", Run().Error);
        Assert.True(File.Exists(P("lay-pending.json")));
        Assert.False(File.Exists(P("lay-state.json")));
    }

    [Fact]
    public void StateThatCannotBeSavedLeavesPayloadWhereItWas()
    {
        string file = Script(1, "exit 0");
        Package(file);
        Directory.CreateDirectory(P("lay-state.json.tmp"));
        Assert.Equal(1, Run().Code);
        Assert.Equal([file], Files());
        Assert.True(File.Exists(P("lay-pending.json")));
    }

    [Fact]
    public void RetiredPayloadsAreDeletedOnceVerified()
    {
        string old = Script(1, "exit 0"), altered = Script(2, "exit 0");
        Write("lay-state.json", State(old, Hash(old), (altered, Bad)));
        Package(Script(3, "exit 0"));
        Assert.Equal(0, Run().Code);
        string now = Saved()[0];
        Assert.Equal([now, Hash(now), altered], Saved());
        Assert.Equal(new[] { altered, now }.Order(StringComparer.Ordinal), Files());
    }

    [Fact]
    public void RetiredPayloadThatRunsOrIsMisnamedStaysListedAndAGoneOneIsDropped()
    {
        string running = Native(1);
        using var p = Process.Start(new ProcessStartInfo(P(running)) { ArgumentList = { "-c", "sleep 5" } })!;
        try
        {
            Write("lay-state.json", State(null, null, (running, Hash(running)), (Name(2), Bad), ("x.exe", Hash(running))));
            Package(Script(3, "exit 0"));
            Assert.Equal(0, Run().Code);
            var saved = Saved();
            Assert.Equal([saved[0], saved[1], running, "x.exe"], saved);
            Assert.True(File.Exists(P(running)));
        }
        finally { p.Kill(); }
    }

    [Fact]
    public void RelaunchMovesCurrentPayloadOnIfItIsVerifiedAndPackaged()
    {
        string file = Script(1, "exit 0"), sha = Hash(file);
        Package(file);
        Assert.Equal(0, Run().Code);
        string first = Saved()[0];
        Assert.Equal(0, Run().Code);
        string second = Assert.Single(Files());
        Assert.NotEqual(first, second);
        Assert.Equal([second, sha], Saved());
        File.AppendAllText(P(second), "exit 0\n");
        Assert.StartsWith("본체 파일 검증에 실패했습니다.", Run().Error);
        Assert.Equal([second], Files());
        Package(file, Bad); // a new build whose file is missing
        Assert.StartsWith("본체가 없습니다.", Run().Error);
    }

    [Fact]
    public void PackageNamingAFileOutsideTheFolderIsRefused()
    {
        string file = "sub/" + Name(1);
        Directory.CreateDirectory(P("sub"));
        File.Move(P(Script(1, "exit 0")), P(file));
        Package(file);
        Assert.Equal((1, "Invalid payload name.\n"), Run());
        Assert.True(File.Exists(P(file)));
    }

    [Fact]
    public void LauncherStartedWhilePayloadRunsStartsAnotherInstance()
    {
        Package(Native(1));
        string[] args = ["-c", "echo >> starts; sleep 5"];
        Assert.Equal(0, Run(args).Code);
        var state = Saved();
        Assert.Equal(0, Run(args).Code);
        Assert.Equal(state, Saved());
        Assert.Equal([state[0]], Files());
        Assert.True(SpinWait.SpinUntil(() => File.ReadAllLines(P("starts")).Length == 2, 3000));
    }

    // Mono checks FileShare only within one process (it takes no flock), so a lock held by another
    // process is not seen; a lock file that cannot be opened stands in for it.
    [Fact]
    public void LauncherFailsWhenUpdateLockCannotBeTaken()
    {
        string file = Script(1, "exit 0");
        Package(file);
        Directory.CreateDirectory(P("lay-update.lock"));
        var (code, error) = Run();
        Assert.Equal(1, code);
        Assert.NotEmpty(error);
        Assert.Equal([file], Files());
        Assert.False(File.Exists(P("lay-state.json")));
    }
}
