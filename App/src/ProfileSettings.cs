using App;

/// <summary>
/// A capture profile: the capture method, five levels (a percentage, two delays in ms and two
/// percentages) and two switches, as the profile editor sets them.
/// </summary>
public sealed class ProfileSettings
{
    private readonly CaptureMethod method;
    private readonly int first;
    private readonly int second;
    private readonly int third;
    private readonly int fourth;
    private readonly int fifth;
    private readonly bool firstToggle;
    private readonly bool secondToggle;

    public ProfileSettings(CaptureMethod method, int first, int second, int third, int fourth, int fifth, bool firstToggle, bool secondToggle)
    {
        this.method = method;
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
        this.fifth = fifth;
        this.firstToggle = firstToggle;
        this.secondToggle = secondToggle;
    }

    public CaptureMethod hks() => method;
    public int akzt() => first;
    public int hkt() => second;
    public int hku() => third;
    public int hkv() => fourth;
    public int hkw() => fifth;
    public bool akzu() => firstToggle;
    public bool akzv() => secondToggle;
}
