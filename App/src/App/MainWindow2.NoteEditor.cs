namespace App
{
    public sealed partial class MainWindow2
    {
        private MainWindow8? noteEditor;

        partial void OpenInNoteEditor(string path)
        {
            if (noteEditor == null || !noteEditor.IsLoaded)
            {
                // A new editor opens the document at the end of its start-up.
                noteEditor = new MainWindow8 { PendingFile = path };
                TrackChildWindow(noteEditor, () => noteEditor = null);
                noteEditor.Show();
            }
            else
            {
                noteEditor.TryLoadFile(path, true);
            }
            noteEditor.Activate();
        }
    }
}
