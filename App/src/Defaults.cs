/// <summary>
/// The game mode of the chosen region and the number of task columns, shared by the windows.
/// </summary>
public static class Defaults
{
    private static string mode = string.Empty;
    private static int columnCount = 5;
    private static int extraCount = 4;

    public static void Configure(string regionMode) => mode = regionMode ?? string.Empty;

    public static void Configure(int count) => columnCount = count;

    public static string Configure() => mode;

    public static int GetConfiguredLimit() => columnCount;

    /// <summary>The number of extra task choices: the catalog's extra items, 4 (the fixed ones) until it is ready.</summary>
    public static void ConfigureExtra(int count) => extraCount = count;

    public static int GetConfiguredExtraLimit() => extraCount;
}
