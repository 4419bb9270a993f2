/// <summary>
/// Client settings of the API client options.
/// </summary>
public sealed class ClientProfile
{
}
