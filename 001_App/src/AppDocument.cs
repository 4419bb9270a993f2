/// <summary>
/// The project document that LookupCache keeps.
/// </summary>
public sealed class AppDocument
{
}
