/// <summary>
/// One threshold entry of ProcessingOptions.
/// </summary>
public sealed class ThresholdSettings
{
    public string Title { get; set; } = string.Empty;
    public string Tag { get; set; } = string.Empty;
    public int Retries { get; set; }
    public bool IsActive { get; set; }
    public string ModelPath { get; set; } = string.Empty;
    public double Threshold { get; set; }
    public double Scale { get; set; }
    public double Confidence { get; set; }
    public double Overlap { get; set; }
    public string Endpoint { get; set; } = string.Empty;
    public int Timeout { get; set; }
    public string Notes { get; set; } = string.Empty;
    public bool IsEnabled { get; set; } = true;
}
