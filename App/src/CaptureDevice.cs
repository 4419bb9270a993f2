/// <summary>A capture device found on this machine.</summary>
public sealed class CaptureDevice
{
    /// <summary>The name the capture library opens the device by.</summary>
    public string Name { get; set; } = string.Empty;

    public string Description { get; set; } = string.Empty;
}
