/// <summary>Keys of the texts looked up through <see cref="Localizer"/>; each key is its own text.</summary>
public static class LocalizationKeys
{
    public const string ONNX_PendingFileHintExists = nameof(ONNX_PendingFileHintExists);
    public const string ONNX_PendingFileHintEmpty = nameof(ONNX_PendingFileHintEmpty);
    public const string ONNX_PendingFileHintMissing = nameof(ONNX_PendingFileHintMissing);
    public const string ShellOpenFailed = nameof(ShellOpenFailed);
    public const string ShellCopyPathFailed = nameof(ShellCopyPathFailed);
}
