using System.IO;

/// <summary>The note editor's state dump (its "save state" command).</summary>
public static partial class LookupCache
{
    /// <summary>Writes the editor's compiled state as text, one event a line.</summary>
    internal static void Write(string path, App.MainWindow8.ModuleInfo state)
    {
        File.WriteAllLines(path, state.ToDump());
    }
}
