using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace App
{
    /// <summary>
    /// The secondary window of MainWindow11: its rows in a grid, in MainWindow11's look.
    /// </summary>
    public sealed class ItemsWindow : Window
    {
        private readonly DataGrid grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true };

        public ItemsWindow()
        {
            Width = 720;
            Height = 420;
            foreach ((string header, string path) in new[] { ("#", "Index"), ("Time", "TimeText"), ("Title", "Title"), ("Caption", "Caption"), ("State", "StateText"), ("Label", "Label"), ("Level", "LevelText") })
            {
                grid.Columns.Add(new DataGridTextColumn { Header = header, Binding = new Binding(path) });
            }
            Content = grid;
        }

        public void ReplaceItems(List<StyleOptions> items)
        {
            grid.ItemsSource = items;
        }

        public void CopyAppearanceFrom(Window source)
        {
            Title = source.Title;
            FontFamily = source.FontFamily;
            FontSize = source.FontSize;
            Foreground = source.Foreground;
            Background = source.Background;
            Topmost = source.Topmost;
        }
    }
}
