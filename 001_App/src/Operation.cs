/// <summary>
/// One compiled operation of CompileInputs.
/// </summary>
public sealed class Operation
{
}
