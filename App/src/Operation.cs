/// <summary>
/// One compiled operation of CompileInputs: in the note editor, a tempo change (tick and beats a minute).
/// </summary>
public sealed class Operation
{
    private readonly long tick;
    private readonly int tempo;

    public Operation(long tick, int tempo)
    {
        this.tick = tick;
        this.tempo = tempo;
    }

    public int GetKind() => tempo;

    public long GetDuration() => tick;
}
