using System;

internal sealed partial class ServerClock
{
    private readonly partial struct ClockSample
    {
        public DateTimeOffset GetServerTime() => serversideTimeoutTimestamp;

        public long GetSystemTimestamp() => systemTimeoutTimestamp;

        public TimeSpan GetUncertainty() => offsetUncertainty;
    }
}
