// NetworkProbe's search for the game's port hands back this result under the name ConfigEntry.
global using ConfigEntry = OperationResult;

/// <summary>The outcome of a port check: the host and port found, or an error code and detail.</summary>
public sealed class OperationResult
{
    private readonly ErrorCodes errorCode;
    private readonly string errorDetail;

    private OperationResult(string host, int port, ErrorCodes errorCode, string errorDetail)
    {
        Host = host;
        Port = port;
        this.errorCode = errorCode;
        this.errorDetail = errorDetail;
    }

    /// <summary>
    /// A probe's outcome: the device it listened on is the host, and success is read from the code
    /// (IsSuccess). The device's description and the message counts are only logged by the probe,
    /// so they are not kept.
    /// </summary>
    public OperationResult(bool success, ErrorCodes errorCode, string host, string description, ushort port, int primaryCount, int secondaryCount, string errorDetail)
        : this(host, port, errorCode, errorDetail)
    {
    }

    public string Host { get; }

    public int Port { get; }

    public static OperationResult Found(string host, int port) => new OperationResult(host, port, ErrorCodes.Found, string.Empty);

    public static OperationResult Failure(ErrorCodes errorCode, string detail) => new OperationResult(string.Empty, 0, errorCode, detail ?? string.Empty);

    public bool IsSuccess() => errorCode == ErrorCodes.Found;

    public ErrorCodes GetErrorCode() => errorCode;

    public string GetErrorDetail() => errorDetail;
}
