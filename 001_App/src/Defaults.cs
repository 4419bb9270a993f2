/// <summary>
/// The game mode of the chosen region and the number of task columns, shared by the windows.
/// </summary>
public static class Defaults
{
    private static string mode = string.Empty;
    private static int columnCount = 5;

    public static void Configure(string regionMode) => mode = regionMode ?? string.Empty;

    public static void Configure(int count) => columnCount = count;

    public static string Configure() => mode;

    public static int GetConfiguredLimit() => columnCount;
}
