/// <summary>
/// One tracked change of SessionState3.
/// </summary>
public sealed class ChangeTracker
{
}
