/// <summary>
/// Looks at the command line before the single-instance mutex is taken; a true result means the
/// arguments were handled and the process ends with code 0. The commands it answers are not in
/// this tree (their names would come from the hidden string table), so it handles none and every
/// start goes on.
/// </summary>
public sealed class EndpointWatcher
{
    public bool pkl(string[]? args)
    {
        return false;
    }
}
