namespace App
{
    /// <summary>
    /// How a notification toast is shown.
    /// </summary>
    public sealed class MessageOptions
    {
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(5);

        public double Scale { get; set; } = 1.0;

        public double BackgroundOpacity { get; set; } = 0.9;

        public double Opacity { get; set; } = 1.0;
    }
}
