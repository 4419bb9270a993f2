using System.Collections.Generic;

public static partial class LookupCache
{
    /// <summary>
    /// No debug-frame OCR data ships in this tree, so the table loads empty.
    /// </summary>
    private static IReadOnlyDictionary<int, string> LoadDebugFrameOcrRunsCore()
    {
        return new Dictionary<int, string>();
    }

    /// <summary>
    /// No debug-frame OCR data ships in this tree, so the list loads empty.
    /// </summary>
    private static IReadOnlyList<(int Timestamp, string RawTimestamp, string RawValue)> LoadDebugFrameRawOcrCore()
    {
        return new List<(int Timestamp, string RawTimestamp, string RawValue)>();
    }
}
