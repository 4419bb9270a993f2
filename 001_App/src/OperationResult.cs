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

    public string Host { get; }

    public int Port { get; }

    public static OperationResult Found(string host, int port) => new OperationResult(host, port, ErrorCodes.Found, string.Empty);

    public static OperationResult Failure(ErrorCodes errorCode, string detail) => new OperationResult(string.Empty, 0, errorCode, detail ?? string.Empty);

    public bool IsSuccess() => errorCode == ErrorCodes.Found;

    public ErrorCodes GetErrorCode() => errorCode;

    public string GetErrorDetail() => errorDetail;
}
