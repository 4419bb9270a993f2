using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace App
{
    /// <summary>
    /// The rest of the settings window: the fields and properties its parts use, the lists under
    /// the names the code reads, and the helpers that rebuild them.
    /// </summary>
    public sealed partial class MainWindow5
    {
        #region Backing fields of the properties in MainWindow5.NumberedProperties.cs and MainWindow5.CaptionsAndPreferences.cs

        private string ablb;
        private string ablc;
        private double abld;
        private double able;
        private double ablf;
        private double ablg;
        private double ablh;
        private double abli;
        private double ablj;
        private double ablk;
        private double abll;
        private double ablm;
        private double abln;
        private double ablo;
        private double ablp;
        private double ablq;
        private bool ablr;
        private bool abls;
        private bool ablt;
        private bool ablu;
        private bool ablv;
        private bool ablw;
        private bool ablx;
        private bool ably;
        private bool ablz;
        private bool abma;
        private bool abmb;
        private bool abmd;
        private bool abml;
        private bool abmm;
        private bool abmn;
        private bool abmo;
        private bool abmp;
        private bool abms;
        private bool abmt;
        private bool abmu;
        private bool abmv;
        private bool abmw;
        private bool abmx;
        private bool abmy;
        private bool abmz;
        private string abna;
        private string abnb;
        private string abnc;
        private string abnd;
        private string abne;
        private bool abnf;
        private bool abng;
        private bool abnh;
        private bool abni;
        private string abnj;
        private double abnk;
        private double abnl;
        private double abnm;
        private double abnn;
        private double abno;
        private double abnp;
        private double abnq;
        private double abnr;
        private double abns;
        private double abnt;
        private double abnu;
        private double abnv;
        private double abnw;
        private double abnx;
        private double abny;
        private double abnz;
        private double aboa;
        private double abob;
        private double aboc;
        private double abod;
        private double aboe;
        private double abof;
        private double abog;
        private double aboh;
        private double aboi;
        private double aboj;
        private double abok;
        private double abol;
        private double abom;
        private double abon;
        private double aboo;
        private double abop;
        private double aboq;
        private double abor;
        private double abos;
        private double abot;
        private double abou;
        private double abov;
        private double abow;
        private double abox;
        private double aboy;
        private double aboz;
        private string abpa;
        private string abpb;
        private string abpc;
        private string abpd;
        private string abpe;
        private string abpf;
        private string abpg;
        private string abph;
        private string abpi;
        private string abpj;
        private string abpk;
        private string abpl;
        private string abpm;
        private string abpn;
        private string abpo;
        private string abpp;
        private string abpq;
        private string abpr;
        private string abps;
        private string abpt;
        private string abpu;
        private string abpv;
        private string abpw;
        private string abpx;
        private string abpy;
        private string abpz;
        private string abqa;
        private string abqb;
        private string abqc;
        private string abqd;
        private string abqe;
        private string abqf;
        private string abqg;
        private string abqh;
        private string abqi;
        private string abqj;
        private string abqk;
        private string abql;
        private string abqm;
        private string abqn;
        private string abqo;
        private string abqp;
        private string abqq;
        private string abqr;
        private string abqs;
        private string abqt;
        private string abqu;
        private string abqv;
        private string abqw;
        private string abqx;
        private string abqy;
        private string abqz;
        private string abra;
        private string abrb;
        private string abrc;
        private string abrd;
        private string abre;
        private string abrf;
        private string abrg;
        private string abrh;
        private string abri;
        private string abrj;
        private string abrk;
        private string abrl;
        private string abrm;
        private string abrn;
        private string abro;
        private string abrp;
        private string abrq;
        private string abrr;
        private string abrs;
        private string abrt;
        private string abru;
        private string abrv;
        private string abrw;
        private string abrx;
        private string abry;
        private string abrz;
        private string absa;
        private string absb;
        private string absc;
        private string absd;
        private string abse;
        private string absf;
        private string absg;
        private string absh;
        private string absi;
        private string absj;
        private string absk;
        private string absl;
        private string absm;
        private string absn;
        private string abso;
        private string absp;
        private string absq;
        private string absr;
        private string abss;
        private string abst;
        private string absu;
        private string absv;
        private string absw;
        private string absx;
        private string absy;
        private string absz;
        private string abta;
        private string abtb;
        private string abtc;
        private string abtd;
        private string abtf;
        private string abtg;
        private string abth;
        private string abti;
        private string abtj;
        private string abtk;
        private string abtl;
        private string abtm;
        private string abtn;
        private string abto;
        private string abtp;
        private string abtq;
        private string abtr;
        private string abts;
        private string abtt;
        private string abtu;
        private string abtv;
        private string abtw;
        private string abtx;
        private string abty;
        private string abtz;
        private string abua;
        private string abub;
        private string abuc;
        private string abud;
        private string abue;
        private bool abuf;
        private bool abug;
        private int abui;
        private bool abuj;
        private bool abuk;
        private bool abul;
        private bool abum;
        private bool abun;
        private bool abuo;
        private bool abup;
        private int abur;
        private bool abus;
        private bool abut;
        private bool abuu;
        private bool abuv;
        private bool abuw;
        private bool abux;
        private bool abuy;
        private bool abuz;
        private bool abva;
        private bool abvb;
        private bool abvd;
        private string abve;
        private string abvf;
        private string abvg;
        private string abvh;
        private string abvq;
        private bool abvw;
        private bool abvx;
        private bool abvy;
        private bool abvz;
        private bool abwa;
        private bool abwb;
        private bool abwc;
        private bool abwd;
        private bool abwe;
        private bool abwf;
        private bool abwg;
        private bool abwh;
        private bool abwi;
        private bool abwj;
        private bool abwk;
        private bool abwl;
        private bool abwm;
        private bool abwn;
        private bool abwo;
        private bool abwp;
        private bool abwq;
        private bool abwr;
        private bool abws;
        private int abwu;
        private double abxf;
        private double abxg;
        private double abxh;
        private double abxi;
        private string abxn;
        private bool abxp;
        private bool abxq;
        private bool abxr;
        private bool abxs;
        private string abxt;
        private bool abxu;
        private EntryItem2 abya;
        private ColumnItem abyd;
        private ChannelRow abye;
        private string abyj;
        private string abzg;

        #endregion

        #region Fields the constructor sets

        private AppState2 appState;
        private bool pendingResult;
        private bool isInitializing;
        private string titleText;
        private string statusText;
        private string entryText1;
        private string entryText2;
        private string entryText3;
        private string entryText4;
        private string entryText5;
        private string entryText6;
        private string entryText7;
        private string entryText8;
        private string entryText9;
        private string entryText10;
        private string entryText11;
        private string entryText12;
        private string entryText13;
        private string entryText14;
        private string entryText15;
        private string entryText16;
        private readonly Dictionary<ResourceKey, string> resourceTexts;
        private string captionText;
        private string hintText;
        private string keyText1;
        private string keyText2;
        private string keyText3;
        private string keyText4;
        private string keyText5;
        private string keyText6;
        private string keyText7;
        private string keyText8;
        private string keyText9;
        private string keyText10;
        private string keyText11;
        private string keyText12;
        private string keyText13;
        private string keyText14;
        private string valueText1;
        private string valueText2;
        private string valueText3;
        private string valueText4;
        private string valueText5;
        private string valueText6;
        private string valueText7;
        private string valueText8;
        private string valueText9;
        private string valueText10;
        private string valueText11;
        private string valueText12;
        private string valueText13;
        private string valueText14;
        private double valueOpacity1;
        private double valueOpacity2;
        private double valueOpacity3;
        private double valueOpacity4;
        private double valueOpacity5;
        private double valueOpacity6;
        private double valueOpacity7;
        private double valueOpacity8;
        private double valueOpacity9;
        private double valueOpacity10;
        private double valueOpacity11;
        private double valueOpacity12;
        private double valueOpacity13;
        private double valueOpacity14;
        private bool slotEnabled1;
        private bool slotEnabled2;
        private bool slotEnabled3;
        private bool slotEnabled4;
        private bool slotEnabled5;
        private bool slotEnabled6;
        private bool slotEnabled7;
        private bool slotEnabled8;
        private string noteText1;
        private string noteText2;
        private string noteText3;
        private string noteText4;
        private string noteText5;
        private bool sectionVisible1;
        private bool sectionVisible2;
        private bool sectionVisible3;
        private string emptyListText;
        private double rowScale1;
        private double rowScale2;
        private double rowScale3;
        private double rowScale4;
        private double rowScale5;
        private double rowScale6;
        private double rowScale7;
        private double rowScale8;
        private double rowScale9;
        private double rowScale10;
        private double rowScale11;
        private double rowScale12;
        private double rowScale13;
        private double rowScale14;
        private double rowScale15;
        private double rowScale16;
        private double rowScale17;
        private double rowScale18;
        private double rowScale19;
        private double rowScale20;
        private double rowScale21;
        private double rowScale22;
        private double rowScale23;
        private double rowScale24;
        private double rowScale25;
        private double rowScale26;
        private double rowScale27;
        private double rowScale28;
        private double rowScale29;
        private double rowScale30;
        private double rowScale31;
        private double rowScale32;
        private double rowScale33;
        private double rowScale34;
        private double rowScale35;
        private double rowScale36;
        private double rowScale37;
        private double rowScale38;
        private double rowScale39;
        private double rowScale40;
        private double rowScale41;
        private double rowScale42;
        private string fieldText1;
        private string fieldText2;
        private string fieldText3;
        private string fieldText4;
        private string fieldText5;
        private string fieldText6;
        private string fieldText7;
        private string fieldText8;
        private string fieldText9;
        private string fieldText10;
        private string fieldText11;
        private string fieldText12;
        private string fieldText13;
        private string fieldText14;
        private string fieldText15;
        private string fieldText16;
        private string fieldText17;
        private string fieldText18;
        private string fieldText19;
        private string fieldText20;
        private string fieldText21;
        private string fieldText22;
        private string fieldText23;
        private string fieldText24;
        private string fieldText25;
        private string fieldText26;
        private string fieldText27;
        private string fieldText28;
        private string fieldText29;
        private string fieldText30;
        private string fieldText31;
        private string fieldText32;
        private string fieldText33;
        private string fieldText34;
        private string fieldText35;
        private string fieldText36;
        private string fieldText37;
        private string fieldText38;
        private string fieldText39;
        private string fieldText40;
        private string fieldText41;
        private string fieldText42;
        private string fieldText43;
        private string fieldText44;
        private string fieldText45;
        private string fieldText46;
        private string fieldText47;
        private string fieldText48;
        private string fieldText49;
        private string fieldText50;
        private string fieldText51;
        private string fieldText52;
        private string fieldText53;
        private string fieldText54;
        private string fieldText55;
        private string fieldText56;
        private string fieldText57;
        private string fieldText58;
        private string fieldText59;
        private string fieldText60;
        private string fieldText61;
        private string fieldText62;
        private string fieldText63;
        private string fieldText64;
        private string fieldText65;
        private string fieldText66;
        private string fieldText67;
        private string fieldText68;
        private string fieldText69;
        private string fieldText70;
        private string fieldText71;
        private string fieldText72;
        private string fieldText73;
        private string fieldText74;
        private string fieldText75;
        private string fieldText76;
        private string fieldText77;
        private string footerText;
        private string detailText1;
        private string detailText2;
        private string detailText3;
        private string detailText4;
        private string detailText5;
        private string detailText6;
        private string detailText7;
        private string detailText8;
        private string detailText9;
        private string detailText10;
        private string detailText11;
        private string detailText12;
        private string detailText13;
        private string detailText14;
        private string detailText15;
        private string detailText16;
        private string detailText17;
        private string detailText18;
        private string detailText19;
        private string detailText20;
        private string detailText21;
        private string detailText22;
        private string detailText23;
        private string detailText24;
        private string detailText25;
        private string detailText26;
        private string detailText27;
        private string detailText28;
        private string summaryText;
        private string searchText;
        private readonly List<string> recentItems;
        private string labelText1;
        private string labelText2;
        private string labelText3;
        private string labelText4;
        private string labelText5;
        private string labelText6;
        private string labelText7;
        private string labelText8;
        private string labelText9;
        private string labelText10;
        private string labelText11;
        private string labelText12;
        private string labelText13;
        private string labelText14;
        private string labelText15;
        private string labelText16;
        private string labelText17;
        private string labelText18;
        private string labelText19;
        private string labelText20;
        private string labelText21;
        private string labelText22;
        private string labelText23;
        private string labelText24;
        private string labelText25;
        private string labelText26;
        private int visibleRows;
        private bool toggle1;
        private bool toggle2;
        private bool toggle3;
        private bool toggle4;
        private bool toggle5;
        private bool toggle6;
        private bool toggle7;
        private bool toggle8;
        private bool toggle9;
        private bool toggle10;
        private bool toggle11;
        private bool toggle12;
        private bool toggle13;
        private bool toggle14;
        private bool toggle15;
        private bool toggle16;
        private string currentPanelKey;
        private string filterText1;
        private string filterText2;
        private string filterText3;
        private string panelKey2;
        private string panelKey3;
        private string panelKey4;
        private string panelKey5;
        private string pendingPanel;
        private bool featureEnabled1;
        private bool featureEnabled2;
        private bool featureEnabled3;
        private bool featureEnabled4;
        private bool featureEnabled5;
        private bool featureEnabled6;
        private bool featureEnabled7;
        private bool featureEnabled8;
        private bool featureEnabled9;
        private bool featureEnabled10;
        private bool featureEnabled11;
        private bool featureEnabled12;
        private bool featureEnabled13;
        private bool featureEnabled14;
        private bool featureEnabled15;
        private bool featureEnabled16;
        private bool featureEnabled17;
        private bool featureEnabled18;
        private bool featureEnabled19;
        private bool featureEnabled20;
        private bool featureEnabled21;
        private bool featureEnabled22;
        private bool featureEnabled23;
        private int columnCount;
        private string layoutKey;
        private double opacityLevel1;
        private double opacityLevel2;
        private double opacityLevel3;
        private double opacityLevel4;
        private string lastError;
        private bool showOption1;
        private bool showOption2;
        private bool showOption3;
        private bool showOption4;
        private string selectedKey;
        private bool canEdit;
        private string placeholderText;
        private string filterQuery;
        private readonly ObservableCollection<AdapterInfo> servers;
        private readonly ObservableCollection<ProfileEntry> profiles;
        private readonly ObservableCollection<Descriptor> connections;
        private readonly ObservableCollection<string> names;
        private readonly ObservableCollection<ChannelRow> channelRows;
        private readonly ObservableCollection<ColumnItem> columnItems;
        private readonly ObservableCollection<ChoiceItem> choiceItems;
        private readonly ObservableCollection<CodePageEntry> codePageEntries;
        private readonly ObservableCollection<HistoryItem> historyItems;
        private readonly ObservableCollection<DialogState> dialogStates;
        private readonly ObservableCollection<SelectableItem> selectableItems;
        private readonly ObservableCollection<ActionItem> actionItems;
        private readonly ObservableCollection<ObservableText> observableTexts;
        private readonly ObservableCollection<EntryItem2> entryItems2;
        private readonly ObservableCollection<EntryItem2> pendingEntryItems;
        private readonly ObservableCollection<ChoiceOption> choiceOptions;
        private readonly ObservableCollection<ColumnItem2> columnItems2;
        private readonly ObservableCollection<EntryItem> entryItems;
        private readonly ObservableCollection<MetricRow> metricRows;
        private readonly ObservableCollection<EventRow> eventRows;
        private string noItemsText;

        #endregion


        #region Fields of the properties below

        private string optionOne = string.Empty;
        private string optionTwo = string.Empty;
        private string optionThree = string.Empty;
        private string optionFour = string.Empty;
        private string optionFive = string.Empty;
        private string optionSix = string.Empty;
        private string optionSeven = string.Empty;
        private string optionEight = string.Empty;
        private string optionNine = string.Empty;
        private string optionTen = string.Empty;
        private string optionEleven = string.Empty;
        private string optionTwelve = string.Empty;
        private string optionThirteen = string.Empty;
        private string optionFourteen = string.Empty;
        private string optionFifteen = string.Empty;
        private string optionSixteen = string.Empty;
        private string optionSeventeen = string.Empty;
        private string optionEighteen = string.Empty;
        private string optionNineteen = string.Empty;
        private string optionTwenty = string.Empty;
        private string optionTwentyOne = string.Empty;
        private string optionTwentyTwo = string.Empty;
        private string optionTwentyThree = string.Empty;
        private string optionTwentyFour = string.Empty;
        private string optionTwentyFive = string.Empty;
        private string optionTwentySix = string.Empty;
        private string channelOne = string.Empty;
        private string channelTwo = string.Empty;
        private string channelThree = string.Empty;
        private string channelFour = string.Empty;
        private string channelFive = string.Empty;
        private string channelSix = string.Empty;
        private string channelSeven = string.Empty;
        private string channelEight = string.Empty;
        private string profileName = string.Empty;
        private string profileNote = string.Empty;
        private string hostName = string.Empty;
        private int hostPort;
        private string userName = string.Empty;
        private string password = string.Empty;
        private string databaseName = string.Empty;
        private string serverAlias = string.Empty;
        private string serverGroup = string.Empty;
        private string serverTag = string.Empty;
        private AdapterInfo? selectedServer;
        private ProfileEntry? selectedProfile2;
        private Descriptor? selectedConnection;
        private bool isBusy2;
        private DispatcherTimer refreshTimer;
        private int channelMask;
        private bool isLoading;
        private bool hasChanges;
        private string currentMode;
        private string currentViewPanel;
        private string currentTabPanel;
        private string currentModePanel;
        private ChannelRow? dragItem;
        private bool isEditing;
        private bool isRenumbering;
        private bool _isDetecting;
        private bool isOption14;
        private bool isOption16;
        private bool isOption18;
        private bool fontsLoaded;
        private bool fontsLoading;
        private string lastOrdinaryKey = string.Empty;
        private bool dragMoveBlocked;
        private readonly Brush primaryBrush = Brushes.White;
        private readonly Brush secondaryBrush = Brushes.Gainsboro;
        private readonly Brush tertiaryBrush = Brushes.DarkGray;
        private readonly Brush inversePrimaryBrush = Brushes.Black;
        private readonly Brush inverseSecondaryBrush = Brushes.DimGray;
        private readonly Brush inverseTertiaryBrush = Brushes.Gray;

        #endregion

        public event PropertyChangedEventHandler? PropertyChanged
        {
            add => propertyChanged += value;
            remove => propertyChanged -= value;
        }

        /// <summary>Raised with the window's options when the user validates or saves a row copy.</summary>
        public event Action<ProcessingOptions> CommandRequested
        {
            add => commandRequested += value;
            remove => commandRequested -= value;
        }

        /// <summary>Raised with the live appearance values a moment after one of them changes.</summary>
        public event Action<ConfigSet> SettingsSnapshot
        {
            add => settingsSnapshot += value;
            remove => settingsSnapshot -= value;
        }

        public event Action RefreshRequested
        {
            add => refreshRequested += value;
            remove => refreshRequested -= value;
        }

        public event Action CloseRequested
        {
            add => closeRequested += value;
            remove => closeRequested -= value;
        }

        public event Action WindowClosed
        {
            add => closed += value;
            remove => closed -= value;
        }

        /// <summary>Lists the programs the picker offers.</summary>
        public Func<ItemPickerWindow.LookupResult>? NodeFactory
        {
            get => nodeFactory;
            set => nodeFactory = value;
        }

        /// <summary>Scans the storage for the usage table.</summary>
        public Func<Workspace>? ValueProvider
        {
            get => valueProvider;
            set => valueProvider = value;
        }

        /// <summary>Looks for the service: (detect, port) gives the host and port found.</summary>
        public Func<bool, int, Task<OperationResult>>? PageLoader
        {
            get => serviceProbe;
            set => serviceProbe = value;
        }

        public ObservableCollection<AdapterInfo> Servers => servers;

        public ObservableCollection<ProfileEntry> Profiles => profiles;

        public ObservableCollection<Descriptor> Connections => connections;

        public ObservableCollection<string> Names => names;

        public ObservableCollection<ChannelRow> Channels => channelRows;

        public ObservableCollection<ColumnItem> Presets => columnItems;

        public ObservableCollection<ChoiceItem> Modes => choiceItems;

        public ObservableCollection<CodePageEntry> GroupRows => codePageEntries;

        public ObservableCollection<HistoryItem> Keys => historyItems;

        public ObservableCollection<DialogState> FilterRows => dialogStates;

        public ObservableCollection<SelectableItem> Hours => selectableItems;

        public ObservableCollection<ActionItem> AliasRows => actionItems;

        public ObservableCollection<EntryItem2> HostRows => entryItems2;

        public ObservableCollection<EntryItem2> HostRowsSecondary => pendingEntryItems;

        public ObservableCollection<ChoiceOption> Choices => choiceOptions;

        public ObservableCollection<MetricRow> MetricRows => metricRows;

        public ObservableCollection<EventRow> EventRows => eventRows;

        public string OptionOne
        {
            get => optionOne;
            set
            {
                optionOne = value;
                OnPropertyChanged(nameof(OptionOne));
                RestartTimer();
            }
        }

        private void PreviewOptionOne(string value) => OptionOne = value;

        public string OptionTwo
        {
            get => optionTwo;
            set
            {
                optionTwo = value;
                OnPropertyChanged(nameof(OptionTwo));
                RestartTimer();
            }
        }

        private void PreviewOptionTwo(string value) => OptionTwo = value;

        public string OptionThree
        {
            get => optionThree;
            set
            {
                optionThree = value;
                OnPropertyChanged(nameof(OptionThree));
                RestartTimer();
            }
        }

        private void PreviewOptionThree(string value) => OptionThree = value;

        public string OptionFour
        {
            get => optionFour;
            set
            {
                optionFour = value;
                OnPropertyChanged(nameof(OptionFour));
                RestartTimer();
            }
        }

        private void PreviewOptionFour(string value) => OptionFour = value;

        public string OptionFive
        {
            get => optionFive;
            set
            {
                optionFive = value;
                OnPropertyChanged(nameof(OptionFive));
                RestartTimer();
            }
        }

        private void PreviewOptionFive(string value) => OptionFive = value;

        public string OptionSix
        {
            get => optionSix;
            set
            {
                optionSix = value;
                OnPropertyChanged(nameof(OptionSix));
                RestartTimer();
            }
        }

        private void PreviewOptionSix(string value) => OptionSix = value;

        public string OptionSeven
        {
            get => optionSeven;
            set
            {
                optionSeven = value;
                OnPropertyChanged(nameof(OptionSeven));
                RestartTimer();
            }
        }

        private void PreviewOptionSeven(string value) => OptionSeven = value;

        public string OptionEight
        {
            get => optionEight;
            set
            {
                optionEight = value;
                OnPropertyChanged(nameof(OptionEight));
                RestartTimer();
            }
        }

        private void PreviewOptionEight(string value) => OptionEight = value;

        public string OptionNine
        {
            get => optionNine;
            set
            {
                optionNine = value;
                OnPropertyChanged(nameof(OptionNine));
                RestartTimer();
            }
        }

        private void PreviewOptionNine(string value) => OptionNine = value;

        public string OptionTen
        {
            get => optionTen;
            set
            {
                optionTen = value;
                OnPropertyChanged(nameof(OptionTen));
                RestartTimer();
            }
        }

        private void PreviewOptionTen(string value) => OptionTen = value;

        public string OptionEleven
        {
            get => optionEleven;
            set
            {
                optionEleven = value;
                OnPropertyChanged(nameof(OptionEleven));
                RestartTimer();
            }
        }

        private void PreviewOptionEleven(string value) => OptionEleven = value;

        public string OptionTwelve
        {
            get => optionTwelve;
            set
            {
                optionTwelve = value;
                OnPropertyChanged(nameof(OptionTwelve));
                RestartTimer();
            }
        }

        private void PreviewOptionTwelve(string value) => OptionTwelve = value;

        public string OptionThirteen
        {
            get => optionThirteen;
            set
            {
                optionThirteen = value;
                OnPropertyChanged(nameof(OptionThirteen));
                RestartTimer();
            }
        }

        private void PreviewOptionThirteen(string value) => OptionThirteen = value;

        public string OptionFourteen
        {
            get => optionFourteen;
            set
            {
                optionFourteen = value;
                OnPropertyChanged(nameof(OptionFourteen));
                RestartTimer();
            }
        }

        private void PreviewOptionFourteen(string value) => OptionFourteen = value;

        public string OptionFifteen
        {
            get => optionFifteen;
            set
            {
                optionFifteen = value;
                OnPropertyChanged(nameof(OptionFifteen));
                RestartTimer();
            }
        }

        private void PreviewOptionFifteen(string value) => OptionFifteen = value;

        public string OptionSixteen
        {
            get => optionSixteen;
            set
            {
                optionSixteen = value;
                OnPropertyChanged(nameof(OptionSixteen));
                RestartTimer();
            }
        }

        private void PreviewOptionSixteen(string value) => OptionSixteen = value;

        public string OptionSeventeen
        {
            get => optionSeventeen;
            set
            {
                optionSeventeen = value;
                OnPropertyChanged(nameof(OptionSeventeen));
                RestartTimer();
            }
        }

        private void PreviewOptionSeventeen(string value) => OptionSeventeen = value;

        public string OptionEighteen
        {
            get => optionEighteen;
            set
            {
                optionEighteen = value;
                OnPropertyChanged(nameof(OptionEighteen));
                RestartTimer();
            }
        }

        private void PreviewOptionEighteen(string value) => OptionEighteen = value;

        public string OptionNineteen
        {
            get => optionNineteen;
            set
            {
                optionNineteen = value;
                OnPropertyChanged(nameof(OptionNineteen));
                RestartTimer();
            }
        }

        private void PreviewOptionNineteen(string value) => OptionNineteen = value;

        public string OptionTwenty
        {
            get => optionTwenty;
            set
            {
                optionTwenty = value;
                OnPropertyChanged(nameof(OptionTwenty));
                RestartTimer();
            }
        }

        private void PreviewOptionTwenty(string value) => OptionTwenty = value;

        public string OptionTwentyOne
        {
            get => optionTwentyOne;
            set
            {
                optionTwentyOne = value;
                OnPropertyChanged(nameof(OptionTwentyOne));
                RestartTimer();
            }
        }

        private void PreviewOptionTwentyOne(string value) => OptionTwentyOne = value;

        public string OptionTwentyTwo
        {
            get => optionTwentyTwo;
            set
            {
                optionTwentyTwo = value;
                OnPropertyChanged(nameof(OptionTwentyTwo));
                RestartTimer();
            }
        }

        private void PreviewOptionTwentyTwo(string value) => OptionTwentyTwo = value;

        public string OptionTwentyThree
        {
            get => optionTwentyThree;
            set
            {
                optionTwentyThree = value;
                OnPropertyChanged(nameof(OptionTwentyThree));
                RestartTimer();
            }
        }

        private void PreviewOptionTwentyThree(string value) => OptionTwentyThree = value;

        public string OptionTwentyFour
        {
            get => optionTwentyFour;
            set
            {
                optionTwentyFour = value;
                OnPropertyChanged(nameof(OptionTwentyFour));
                RestartTimer();
            }
        }

        private void PreviewOptionTwentyFour(string value) => OptionTwentyFour = value;

        public string OptionTwentyFive
        {
            get => optionTwentyFive;
            set
            {
                optionTwentyFive = value;
                OnPropertyChanged(nameof(OptionTwentyFive));
                RestartTimer();
            }
        }

        private void PreviewOptionTwentyFive(string value) => OptionTwentyFive = value;

        public string OptionTwentySix
        {
            get => optionTwentySix;
            set
            {
                optionTwentySix = value;
                OnPropertyChanged(nameof(OptionTwentySix));
                RestartTimer();
            }
        }

        private void PreviewOptionTwentySix(string value) => OptionTwentySix = value;

        private void PreviewText1(string value) => Text1 = value;

        private void PreviewText2(string value) => Text2 = value;

        public string ChannelOne
        {
            get => channelOne;
            set
            {
                channelOne = value;
                OnPropertyChanged(nameof(ChannelOne));
                NotifySettingsChanged();
            }
        }

        public string ChannelTwo
        {
            get => channelTwo;
            set
            {
                channelTwo = value;
                OnPropertyChanged(nameof(ChannelTwo));
                NotifySettingsChanged();
            }
        }

        public string ChannelThree
        {
            get => channelThree;
            set
            {
                channelThree = value;
                OnPropertyChanged(nameof(ChannelThree));
                NotifySettingsChanged();
            }
        }

        public string ChannelFour
        {
            get => channelFour;
            set
            {
                channelFour = value;
                OnPropertyChanged(nameof(ChannelFour));
                NotifySettingsChanged();
            }
        }

        public string ChannelFive
        {
            get => channelFive;
            set
            {
                channelFive = value;
                OnPropertyChanged(nameof(ChannelFive));
                NotifySettingsChanged();
            }
        }

        public string ChannelSix
        {
            get => channelSix;
            set
            {
                channelSix = value;
                OnPropertyChanged(nameof(ChannelSix));
                NotifySettingsChanged();
            }
        }

        public string ChannelSeven
        {
            get => channelSeven;
            set
            {
                channelSeven = value;
                OnPropertyChanged(nameof(ChannelSeven));
                NotifySettingsChanged();
            }
        }

        public string ChannelEight
        {
            get => channelEight;
            set
            {
                channelEight = value;
                OnPropertyChanged(nameof(ChannelEight));
                NotifySettingsChanged();
            }
        }

        public string ProfileName
        {
            get => profileName;
            set
            {
                profileName = value;
                OnPropertyChanged(nameof(ProfileName));
            }
        }

        public string ProfileNote
        {
            get => profileNote;
            set
            {
                profileNote = value;
                OnPropertyChanged(nameof(ProfileNote));
            }
        }

        public string HostName
        {
            get => hostName;
            set
            {
                hostName = value;
                OnPropertyChanged(nameof(HostName));
            }
        }

        public int HostPort
        {
            get => hostPort;
            set
            {
                hostPort = value;
                OnPropertyChanged(nameof(HostPort));
            }
        }

        public string UserName
        {
            get => userName;
            set
            {
                userName = value;
                OnPropertyChanged(nameof(UserName));
            }
        }

        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string DatabaseName
        {
            get => databaseName;
            set
            {
                databaseName = value;
                OnPropertyChanged(nameof(DatabaseName));
            }
        }

        public string ServerAlias
        {
            get => serverAlias;
            set
            {
                serverAlias = value;
                OnPropertyChanged(nameof(ServerAlias));
            }
        }

        public string ServerGroup
        {
            get => serverGroup;
            set
            {
                serverGroup = value;
                OnPropertyChanged(nameof(ServerGroup));
            }
        }

        public string ServerTag
        {
            get => serverTag;
            set
            {
                serverTag = value;
                OnPropertyChanged(nameof(ServerTag));
            }
        }

        public AdapterInfo? SelectedServer
        {
            get => selectedServer;
            set
            {
                selectedServer = value;
                OnPropertyChanged(nameof(SelectedServer));
            }
        }

        public ProfileEntry? SelectedProfile2
        {
            get => selectedProfile2;
            set
            {
                selectedProfile2 = value;
                OnPropertyChanged(nameof(SelectedProfile2));
            }
        }

        public Descriptor? SelectedConnection
        {
            get => selectedConnection;
            set
            {
                selectedConnection = value;
                OnPropertyChanged(nameof(SelectedConnection));
            }
        }

        public bool IsBusy2
        {
            get => isBusy2;
            set
            {
                isBusy2 = value;
                OnPropertyChanged(nameof(IsBusy2));
            }
        }

        public string StatusText
        {
            get => statusText;
            set
            {
                statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        public string q4e3bededbbaf
        {
            get => captionText;
            set
            {
                captionText = value;
                OnPropertyChanged(nameof(q4e3bededbbaf));
            }
        }

        public string HintText
        {
            get => hintText;
            set
            {
                hintText = value;
                OnPropertyChanged(nameof(HintText));
            }
        }

    }
}
