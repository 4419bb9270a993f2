using Xunit;

namespace Tests;

/// <summary>
/// What the stats windows rest on outside their Window classes: MainWindow9's CSV records and
/// MainWindow11's notification entries.
/// </summary>
public sealed class StatsTests
{
    [Fact]
    public void RecordsExportedAsCsvReadBackWithTheirFields()
    {
        var record = new PlayerProfile { CreatedAt = new DateTime(2026, 3, 1, 14, 5, 9, DateTimeKind.Utc), Rank = 7, Wins = 12, Losses = 3, PlayTime = 4096, Nickname = "Open", Guild = "Blue, \"Red\"" };

        var line = record.ToCsvLine();
        var copy = PlayerProfile.FromCsvLine(line);

        Assert.Equal("2026-03-01T14:05:09.0000000Z,0,7,12,3,4096,\"Open\",\"Blue, \"\"Red\"\"\"", line);
        Assert.NotNull(copy);
        Assert.Equal(record.CreatedAt, copy.CreatedAt);
        Assert.Equal(DateTimeKind.Utc, copy.CreatedAt.Kind);
        Assert.Equal((7u, 12u, 3u, 4096L, 0), (copy.Rank, copy.Wins, copy.Losses, copy.PlayTime, copy.GetPage()));
        Assert.Equal(("Open", "Blue, \"Red\""), (copy.Nickname, copy.Guild));
    }

    [Theory]
    [InlineData("")]
    [InlineData("header,line")]
    [InlineData("2026-03-01T14:05:09Z,0,7,12,3,many,\"a\",\"b\"")]
    [InlineData("2026-03-01T14:05:09Z,0,7,12,3,1,\"a\",\"b\",extra")]
    public void LinesThatAreNoRecordAreSkipped(string line)
    {
        Assert.Null(PlayerProfile.FromCsvLine(line));
    }

    [Fact]
    public void NotificationIsActiveFromItsStartUntilItsEnd()
    {
        var start = new DateTime(2026, 5, 1, 10, 0, 0, DateTimeKind.Utc);
        var end = start.AddHours(1);
        var entry = new FileFormat.FileEntry(end.Ticks, 2, 1, 7, 0f, 0f, 0f, "", "", "", "", 0, 0, 0, 0) { StartTicks = start.Ticks };

        Assert.False(entry.IsActiveAt(start.AddTicks(-1)));
        Assert.True(entry.IsActiveAt(start));
        Assert.False(entry.IsActiveAt(end));
        Assert.Equal(end.Ticks, entry.GetEndTicks(start));
        Assert.Equal(start, entry.GetStartTime());
    }

    [Fact]
    public void OpenEndedNotificationEndsNowAndChangesAtItsStart()
    {
        var now = DateTime.UtcNow;
        var later = new FileFormat.FileEntry(0, 0, 0, 0, 0f, 0f, 0f, "", "", "", "", 0, 0, 0, 0) { StartTicks = now.AddDays(1).Ticks };
        var running = new FileFormat.FileEntry(0, 0, 0, 0, 0f, 0f, 0f, "", "", "", "", 0, 0, 0, 0);
        var ending = new FileFormat.FileEntry(now.AddDays(2).Ticks, 0, 0, 0, 0f, 0f, 0f, "", "", "", "", 0, 0, 0, 0);

        Assert.Equal(now.Ticks, running.GetEndTicks(now));
        Assert.True(running.IsActive());
        Assert.Null(running.GetStartTime());
        Assert.Null(running.GetNextChange());
        Assert.Equal(new DateTime(later.StartTicks, DateTimeKind.Utc), later.GetNextChange());
        Assert.Equal(now.AddDays(2), ending.GetNextChange());
    }
}
