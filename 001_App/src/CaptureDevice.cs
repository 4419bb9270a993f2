/// <summary>A capture device found on this machine.</summary>
public sealed class CaptureDevice
{
}
