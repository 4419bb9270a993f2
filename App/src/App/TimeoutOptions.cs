namespace App
{
    /// <summary>A tempo marker: the tick it starts at and its tempo in beats per minute.</summary>
    public sealed class TimeoutOptions
    {
        public long LifetimeTicks { get; set; }
        public int IdleSeconds { get; set; } = 120;
    }
}
