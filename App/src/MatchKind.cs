/// <summary>
/// How a hashed key matches its text.
/// </summary>
public enum MatchKind
{
    Exact,
    Prefix,
    Suffix,
    Contains,
    Wildcard,
    Regex,
}
