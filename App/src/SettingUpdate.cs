/// <summary>
/// A shared value edited in the export window: the key of the rows that share it and its new value.
/// </summary>
public sealed class SettingUpdate(string key, string value) : System.EventArgs
{
    public string Key => key;

    public string Value => value;
}
