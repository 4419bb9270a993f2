namespace App
{
    public sealed partial class MainWindow2
    {
        private MainWindow8? noteEditor;

        partial void OpenInNoteEditor(string path)
        {
            if (noteEditor == null || !noteEditor.IsLoaded)
            {
                noteEditor = new MainWindow8();
                TrackChildWindow(noteEditor, () => noteEditor = null);
                noteEditor.Show();
            }
            noteEditor.Activate();
            noteEditor.TryLoadFile(path, true);
        }
    }
}
