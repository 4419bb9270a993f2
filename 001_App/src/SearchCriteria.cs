/// <summary>
/// Search a cache key stands for.
/// </summary>
public sealed class SearchCriteria
{
}
