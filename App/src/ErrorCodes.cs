/// <summary>Outcome codes of the probes and port checks.</summary>
public enum ErrorCodes
{
    Found,
    NotFound,
    Timeout,
    Failed,
    Cancelled,
    Error,
    NoDevices
}
