using System.Globalization;
using App;
using Xunit;

namespace Tests;

public sealed class InspectorTests
{
    // The profile editor selects the profile's method among these, and throws when it is missing.
    [Fact]
    public void DefaultModesOfferEveryCaptureMethod()
    {
        Assert.Equal(Enum.GetValues<CaptureMethod>().OrderBy(m => m), DefaultModes.eyq().OrderBy(m => m));
    }

    [Fact]
    public void ReportCountsUseTheGivenFormat()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal("1,234", ReportModels.kjl(1234, "N0"));
            Assert.Equal("1234", ReportModels.kjl(1234, ""));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ColorSchemeCopyIsIndependent()
    {
        var scheme = new ColorScheme { BackgroundColor = "#000000" };
        var copy = scheme.dbe();
        copy.BackgroundColor = "#FFFFFF";
        Assert.Equal("#000000", scheme.BackgroundColor);
    }
}
