using System.Threading.Tasks;

/// <summary>
/// Names for the id fields of logged messages, from the name tables RemoteConfig loads for a zone:
/// PrimaryName, ItemName, InfoName and GroupName read its primary, item, info and group names.
/// </summary>
public static class ChannelCatalog
{
    /// <summary>Loads the tables for the zone.</summary>
    public static Task LoadAsync(ZoneRecord zone) => RemoteConfig.ReloadAsync(zone);

    public static string PrimaryName(uint id) => RemoteConfig.NameById(0, id);

    public static string ItemName(uint id) => RemoteConfig.NameById(1, id);

    public static string InfoName(uint id) => RemoteConfig.NameById(2, id);

    public static string GroupName(uint id) => RemoteConfig.NameById(3, id);

    /// <summary>How many primary, item and info names are loaded, and whether a load has finished.</summary>
    public static (int Primary, int Items, int Infos, bool Available) Counts() => RemoteConfig.Counts();
}
