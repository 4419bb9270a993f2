using System;

internal sealed partial class ServerClock
{
    private readonly partial struct ClockSample
    {
        public DateTimeOffset GetServerTime() => serversideTimeoutTimestamp;

        public long GetSystemTimestamp() => systemTimeoutTimestamp;

        public TimeSpan GetUncertainty() => offsetUncertainty;
    }

    /// <summary>
    /// The server's time now: the last estimate carried forward by the time since it was made, or
    /// this machine's clock before any sync has succeeded.
    /// </summary>
    public DateTimeOffset qfj()
    {
        lock (syncRoot)
        {
            if (!hasOffsetEstimate)
            {
                return DateTimeOffset.UtcNow;
            }

            return estimatedServerNow + System.Diagnostics.Stopwatch.GetElapsedTime(estimatedServerNowSystemTimestamp);
        }
    }

    public Task<bool> qfj(CancellationToken cancellationToken) => SyncAsync(cancellationToken);
}
