using System;
using System.Collections.Generic;
using System.Windows;

namespace App
{
    public sealed partial class MainWindow8
    {
        // Editor state that the window's files read and write: scroll offsets, loop and blink
        // flags, playback version and overlay opacity.
        private double horizontalOffset;
        private double verticalOffset;
        private bool loopEnabled;
        private bool blinkPhase = true;
        private int playbackVersion;
        private double overlayOpacity = 1.0;

        // Piano-roll selection, drag and pen state.
        private Selection? afll;
        private Selection? pendingAnchor;
        private LoadoutSet afou = new();
        private Config afor = Config.Default;
        private bool aflo;
        private bool aflp;
        private bool afma;
        private bool afmo;
        private bool afmp;
        private bool afms;
        private bool afpe;
        private bool afrg;
        private bool afrk;
        private bool afrt;
        private bool afse;
        private bool afte;
        private bool afun;
        private bool afup;
        private bool afwe;
        private int aflk;
        private CellKey? afng;
        private int afoi;
        private int afuk = -1;
        private int afum = -1;
        private int afrl = int.MinValue;
        private int afrm = int.MinValue;
        private long afrr;
        private double afls;
        private double aflt;
        private double afly;
        private double afme;
        private double afnt;
        private double afob;
        private double afog;
        private double afok = 0.05;
        private double afol;
        private double afom;
        private double afon;
        private double afoo;
        private double afop;
        private double afrn;
        private double afro;
        private double afsh;
        private double afth;
        private double afti;
        private double afui;
        private ulong afrc;
        private ulong aftd;
        private DateTime afns;
        private DateTime afre;
        private Point aflr;
        private Point afri;
        private Rect aful = Rect.Empty;
        private int[] afug = Array.Empty<int>();
        private IReadOnlyList<Series>? afra;
        private List<CachedItem>? afuf;
        private AnalyzerFactory? afks;
        private readonly Dictionary<CellKey, Rect> afsp = new();
        private readonly List<TintedRect> afto = new();
        private readonly List<TintedRect> aftl = new();
        private readonly List<TextLabel> afts = new();
        private TintedRect[] afty = Array.Empty<TintedRect>();
        private readonly CaptionCache aftt = new();
        private readonly List<LabeledValue> afve = new();
        private readonly List<TextLabel> labelList = new();
        private TextLabel[] labelArray = Array.Empty<TextLabel>();
        private readonly List<TintedRect> levelBars = new();
        private TintedRect[] meterBuffer = Array.Empty<TintedRect>();
        private readonly PageSelector pageSelector = new();

        private struct LayoutArgs
        {
            public MainWindow8 owner;
            public double startOffset;
            public double endOffset;
            public double viewWidth;
            public double scale;
        }

        private struct ChannelRegion
        {
            public MainWindow8 owner;
            public int startIndex;
            public double startTime;
            public double endTime;
            public double viewWidth;
            public double scale;
            public double offset;
        }

        private struct RegionState
        {
            public MainWindow8 owner;
            public Selection state;
            public int writeIndex;
            public double leftBound;
            public double rightBound;
            public Gesture clipRect;
            public double scaleFactor;
        }
    }
}
namespace App
{
    public sealed partial class MainWindow8
    {
    }
}
