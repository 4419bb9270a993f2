using System.Collections.Generic;
using System.Linq;

/// <summary>A storage usage report: one item a folder, with the drive's used, total and free bytes.</summary>
public sealed class Workspace
{
    private readonly List<ScanItem> items;
    private readonly long usedBytes;
    private readonly long freeBytes;

    public Workspace(IEnumerable<ScanItem> items, long usedBytes, long freeBytes)
    {
        this.items = items.ToList();
        this.usedBytes = usedBytes;
        this.freeBytes = freeBytes;
    }

    /// <summary>The folders scanned.</summary>
    public IReadOnlyList<ScanItem> rjf() => items;

    /// <summary>The files in all folders.</summary>
    public int anci() => items.Sum(item => item.ajxk());

    /// <summary>The bytes all folders take.</summary>
    public long rjg() => items.Sum(item => item.drc());

    /// <summary>The bytes used on the drive.</summary>
    public long anch() => usedBytes;

    /// <summary>The bytes free on the drive.</summary>
    public long rjh() => freeBytes;
}

/// <summary>One folder of a storage usage report.</summary>
public sealed class ScanItem
{
    private readonly string key;
    private readonly int fileCount;
    private readonly long size;
    private readonly long largestFileSize;
    private readonly int folderCount;
    private readonly long averageFileSize;

    public ScanItem(string key, string name, int fileCount, long size, long largestFileSize, int folderCount)
    {
        this.key = key;
        q1f14a4b85048 = name;
        this.fileCount = fileCount;
        this.size = size;
        this.largestFileSize = largestFileSize;
        this.folderCount = folderCount;
        averageFileSize = fileCount > 0 ? size / fileCount : 0;
    }

    /// <summary>The folder's name as shown.</summary>
    public string q1f14a4b85048 { get; }

    public string dqz() => key;

    public int ajxk() => fileCount;

    public long drc() => size;

    public long dra() => largestFileSize;

    public int ajxl() => folderCount;

    public long drb() => averageFileSize;
}
