/// <summary>
/// One compiled block of CompileInputs.
/// </summary>
public sealed class Block
{
}
