/// <summary>
/// Item of ResultModel and ImmutableRecord; ServerOptions starts with a fresh one.
/// </summary>
public sealed class NameFormatter
{
    public static NameFormatter Create() => new NameFormatter();
}
