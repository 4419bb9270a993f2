using System.Threading.Tasks;

/// <summary>
/// Names for the id fields of logged messages, from the name tables RemoteConfig loads for a zone:
/// gtg, gth, gti and gtj read its primary, item, info and group names.
/// </summary>
public static class ChannelCatalog
{
    /// <summary>Loads the tables for the zone.</summary>
    public static Task gtg(ZoneRecord zone) => RemoteConfig.ReloadAsync(zone);

    public static string gtg(uint id) => RemoteConfig.NameById(0, id);

    public static string gth(uint id) => RemoteConfig.NameById(1, id);

    public static string gti(uint id) => RemoteConfig.NameById(2, id);

    public static string gtj(uint id) => RemoteConfig.NameById(3, id);

    /// <summary>How many primary, item and info names are loaded, and whether a load has finished.</summary>
    public static (int Primary, int Items, int Infos, bool Available) akva() => RemoteConfig.Counts();
}
