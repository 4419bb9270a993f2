using System;
using System.Linq;
using System.Windows;

namespace App;

/// <summary>
/// Picks a capture method for the preset source that the editor hands in; the current method
/// starts selected. Without a source there is nothing to import from, so OK stays disabled.
/// </summary>
public sealed partial class PresetPickerDialog : Window
{
    public PresetPickerDialog(CaptureMethod current, Func<PresetSource?> presetSource)
    {
        InitializeComponent();
        MethodList.ItemsSource = DefaultModes.eyq();
        MethodList.SelectedItem = current;
        OkButton.IsEnabled = presetSource() != null;
    }

    /// <summary>The picked method, or null when none is selected.</summary>
    public CaptureMethod? afbd() => MethodList.SelectedItem as CaptureMethod?;

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        if (OkButton.IsEnabled && MethodList.SelectedItem != null)
            DialogResult = true;
    }
}
