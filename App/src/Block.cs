/// <summary>
/// One compiled block of CompileInputs: in the note editor, a text marker.
/// </summary>
public sealed class Block
{
    public Block(long tick, string text)
    {
        Tick = tick;
        Text = text;
    }

    public long Tick { get; }

    public string Text { get; }
}
