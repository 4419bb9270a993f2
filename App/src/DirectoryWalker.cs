using System.IO;

/// <summary>Folders and files that ship beside the program.</summary>
public static class DirectoryWalker
{
    public static string GetFolder(string name) => Path.Combine(AppContext.BaseDirectory, name);

    public static string GetFilePath(string name) => Path.Combine(AppContext.BaseDirectory, name);
}
