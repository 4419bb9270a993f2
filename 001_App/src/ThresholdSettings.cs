/// <summary>
/// One threshold entry of ProcessingOptions.
/// </summary>
public sealed class ThresholdSettings
{
}
