/// <summary>
/// Base of capture contexts.
/// </summary>
public abstract class ContextBase
{
}
