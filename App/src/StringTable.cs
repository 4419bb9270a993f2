// Stand-in for the program's hidden string table: its data is not in this tree. Every lookup
// returns the id itself as text in the invariant culture; nothing is decoded.
using System.Globalization;

public static class StringTable
{
    public static string Get(int id) => id.ToString(CultureInfo.InvariantCulture);

    public static string obq(int id) => Get(id);

    public static string obq(long id) => id.ToString(CultureInfo.InvariantCulture);

    public static string Decode(int id) => Get(id);
}
