/// <summary>
/// One compiled fragment of CompileInputs.
/// </summary>
public sealed class Fragment
{
}
