using System.Collections;
using System.Resources;
using Xunit;

namespace Tests;

// The scan window (MainWindow6) and its dialogs are WPF and can't load here; this checks what their
// jobs rest on outside WPF: the markup each window loads.
public sealed class ScanTests
{
    [Fact]
    public void BuildEmbedsTheMarkupEachHandWiredWindowLoads()
    {
        // MainWindow6 loads /control-center-wpf;component/src/app/mainwindow6.xaml by hand, the
        // dialogs through their generated InitializeComponent.
        var assembly = typeof(FeatureFlags2).Assembly;
        using var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources");
        Assert.NotNull(stream);
        using var reader = new ResourceReader(stream!);
        var names = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToHashSet();
        Assert.Equal("control-center-wpf", assembly.GetName().Name);
        Assert.Contains("src/app/mainwindow6.baml", names);
        Assert.Contains("src/app/progressdialog.baml", names);
        Assert.Contains("src/app/confirmdialog.baml", names);
        Assert.Contains("src/app/logwindow.baml", names);
    }
}
