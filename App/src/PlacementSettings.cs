/// <summary>
/// The overlay's saved appearance: its font name, 26 colour options, two texts, the measures,
/// the switches and the busy flag. WindowPlacement reads it for the settings window.
/// </summary>
public sealed class PlacementSettings
{
    public string Profile { get; set; } = string.Empty;
    public string OptionOne { get; set; } = string.Empty;
    public string OptionTwo { get; set; } = string.Empty;
    public string OptionThree { get; set; } = string.Empty;
    public string OptionFour { get; set; } = string.Empty;
    public string OptionFive { get; set; } = string.Empty;
    public string OptionSix { get; set; } = string.Empty;
    public string OptionSeven { get; set; } = string.Empty;
    public string OptionEight { get; set; } = string.Empty;
    public string OptionNine { get; set; } = string.Empty;
    public string OptionTen { get; set; } = string.Empty;
    public string OptionEleven { get; set; } = string.Empty;
    public string OptionTwelve { get; set; } = string.Empty;
    public string OptionThirteen { get; set; } = string.Empty;
    public string OptionFourteen { get; set; } = string.Empty;
    public string OptionFifteen { get; set; } = string.Empty;
    public string OptionSixteen { get; set; } = string.Empty;
    public string OptionSeventeen { get; set; } = string.Empty;
    public string OptionEighteen { get; set; } = string.Empty;
    public string OptionNineteen { get; set; } = string.Empty;
    public string OptionTwenty { get; set; } = string.Empty;
    public string OptionTwentyOne { get; set; } = string.Empty;
    public string OptionTwentyTwo { get; set; } = string.Empty;
    public string OptionTwentyThree { get; set; } = string.Empty;
    public string OptionTwentyFour { get; set; } = string.Empty;
    public string OptionTwentyFive { get; set; } = string.Empty;
    public string OptionTwentySix { get; set; } = string.Empty;
    public string Text1 { get; set; } = string.Empty;
    public string Text2 { get; set; } = string.Empty;
    public double Measure3 { get; set; }
    public double Measure4 { get; set; }
    public double Measure5 { get; set; }
    public double Measure6 { get; set; }
    public double Measure7 { get; set; }
    public double Measure8 { get; set; }
    public double Measure9 { get; set; }
    public double Measure10 { get; set; }
    public double Measure11 { get; set; }
    public double Measure12 { get; set; }
    public double Measure13 { get; set; }
    public double Measure14 { get; set; }
    public double Measure15 { get; set; }
    public double Measure16 { get; set; }
    public double Measure57 { get; set; }
    public double Measure58 { get; set; }
    public double Measure59 { get; set; }
    public double Measure60 { get; set; }
    public double Measure61 { get; set; }
    public double Measure62 { get; set; }
    public double Measure63 { get; set; }
    public double Measure64 { get; set; }
    public double Measure65 { get; set; }
    public double Measure66 { get; set; }
    public double Measure67 { get; set; }
    public double Measure68 { get; set; }
    public double Measure69 { get; set; }
    public double Measure70 { get; set; }
    public double Measure71 { get; set; }
    public double Measure72 { get; set; }
    public double Measure73 { get; set; }
    public double Measure74 { get; set; }
    public double Measure75 { get; set; }
    public double Measure76 { get; set; }
    public double Measure77 { get; set; }
    public double Measure78 { get; set; }
    public double Measure79 { get; set; }
    public double Measure80 { get; set; }
    public double Measure81 { get; set; }
    public double Measure82 { get; set; }
    public double Measure83 { get; set; }
    public double Measure84 { get; set; }
    public double Measure85 { get; set; }
    public double Measure86 { get; set; }
    public double Measure87 { get; set; }
    public double Measure88 { get; set; }
    public double Measure89 { get; set; }
    public double Measure90 { get; set; }
    public double Measure91 { get; set; }
    public double Measure92 { get; set; }
    public double Measure93 { get; set; }
    public double Measure94 { get; set; }
    public double Measure95 { get; set; }
    public double Measure96 { get; set; }
    public double Measure97 { get; set; }
    public double Measure98 { get; set; }
    public bool Flag19 { get; set; }
    public bool Flag20 { get; set; }
    public bool Flag21 { get; set; }
    public bool Flag22 { get; set; }
    public bool Flag23 { get; set; }
    public bool Flag24 { get; set; }
    public bool Flag25 { get; set; }
    public bool Flag26 { get; set; }
    public bool Flag27 { get; set; }
    public bool Flag28 { get; set; }
    public bool Flag29 { get; set; }
    public bool Flag30 { get; set; }
    public bool Flag31 { get; set; }
    public bool Flag32 { get; set; }
    public bool Flag33 { get; set; }
    public bool Flag34 { get; set; }
    public bool IsOption14 { get; set; }
    public bool IsOption15 { get; set; }
    public bool IsOption16 { get; set; }
    public bool IsOption17 { get; set; }
    public bool IsOption18 { get; set; }
    public bool IsBusy2 { get; set; }

    // The timer board's placement: the names it shows first (Tags) and the words it leaves out.
    public FilterConfig? Position { get; set; } = new();
    public FilterConfig? Offset { get; set; } = new();
    public List<string>? Tags { get; set; } = [];
}
