/// <summary>How a project file is imported (the note editor asks before reading one).</summary>
public sealed class ScanState
{
    public bool KeepTempo { get; set; } = true;

    public bool KeepMuted { get; set; } = true;
}
