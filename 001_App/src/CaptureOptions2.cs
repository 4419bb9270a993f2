/// <summary>
/// One dataset of the report settings.
/// </summary>
public sealed class CaptureOptions2
{
}
