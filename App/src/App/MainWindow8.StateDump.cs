using System.IO;
using System.Text.Json;

/// <summary>The note editor's "save state" command.</summary>
public static partial class LookupCache
{
    /// <summary>Writes the document the editor's state was compiled from as the JSON that Load reads.</summary>
    internal static void Write(string path, App.ModuleInfo state)
    {
        File.WriteAllText(path, JsonSerializer.Serialize(state.Document, legacyOptions));
    }
}
