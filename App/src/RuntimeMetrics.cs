using System;
using System.Collections.Generic;

/// <summary>
/// One equipped slot as the inspector reads it: slot (ThreadCount), item id (HandleCount), level
/// (GcGen0Count), grade (GcGen1Count), counters, the part samples, the label id (Uptime), two
/// socket ids (BytesSent, BytesReceived), a column mask (HostName, 'o' marks a column), a tick id
/// (MinTicks), two enchant and two rune ids, each with its value (the latencies).
/// </summary>
public sealed class RuntimeMetrics
{
    public int ThreadCount { get; init; }
    public uint HandleCount { get; init; }
    public int GcGen0Count { get; init; }
    public int GcGen1Count { get; init; }
    public bool IsServer { get; init; }
    public int PoolSize { get; init; }
    public int MinPoolSize { get; init; }
    public int MaxPoolSize { get; init; }
    public int IdleCount { get; init; }
    public int ReadBytesTotal { get; init; }
    public int WriteBytes { get; init; }
    public int TotalBytes { get; init; }
    public int QueueLength { get; init; }
    public int ActiveCount { get; init; }
    public int ErrorCount { get; init; }
    public int RetryCount { get; init; }
    public IReadOnlyList<Sample> Samples { get; init; } = Array.Empty<Sample>();
    public uint Uptime { get; init; }
    public uint BytesSent { get; init; }
    public uint BytesReceived { get; init; }
    public string HostName { get; init; } = string.Empty;
    public uint MinTicks { get; init; }
    public uint MaxTicks { get; init; }
    public uint LowBucketCount { get; init; }
    public uint MidBucketCount { get; init; }
    public uint HighBucketCount { get; init; }
    public double MeanLatency { get; init; }
    public double MidLatency { get; init; }
    public double HighLatency { get; init; }
    public double MaxLatency { get; init; }

    /// <summary>One part of the slot's item: its id and value, and the ids of its options.</summary>
    public sealed class Sample
    {
        public int Index { get; init; }
        public uint Id { get; init; }
        public int Value { get; init; }
        public IReadOnlyList<uint> Options { get; init; } = Array.Empty<uint>();
    }
}
