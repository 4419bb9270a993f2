/// <summary>
/// Sign-in data held by SessionState3.
/// </summary>
public sealed class Credentials
{
}
