/*
 * Holds the state and start-up wiring of the bar point-of-sale main window as one part of the
 * MainViewModel class. Most bindable properties store a backing field and then raise
 * OnPropertyChanged under their own name, while a few setters also recompute buttons, redraw tabs
 * or toggle full-screen mode. The constructor keeps the window, opens the logon screen, and
 * creates the timers, the print documents and the fingerprint control. It then hooks their event
 * handlers, sets the filters and app details, and loads the main content last. A file dropped in
 * the watch folder is read on the watcher's thread and handed to UpdateProg on the UI thread, and
 * the coupon print handler lays out a ticket top-down by advancing one y position.
 */
using Constants = Microsoft.VisualBasic.Constants;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.SmartCard;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel.Tables;
using Club_BarTender_Wpf.Views;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.VisualBasic;
using SecuGen.FDxSDKPro.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {

        #region Properties
        public Drabezo.TorveNo.BusinessLayer.Member mMember { get; set; }



        /// <summary>
        /// Every assignment calls SetButtons, even when the value has not changed, so the button
        /// states follow this flag. No property-change notification is raised, so XAML bindings to
        /// this property are not refreshed by a set.
        /// </summary>
        public bool mBalanceChecked
        {
            get
            {
                return _mBalanceChecked;
            }
            set
            {
                _mBalanceChecked = value;
                SetButtons();
            }
        }

        /// <summary>
        /// The description is copied only for a non-null method. Assigning null leaves the previous
        /// mPayMethodDescription in place, so a reader of the description can see text from an
        /// earlier payment method.
        /// </summary>
        public PayMethod mPayMethod
        {
            get
            {
                return _mPayMethod;
            }
            set
            {
                _mPayMethod = value;
                if (value != null)
                {
                    mPayMethodDescription = value.Description;
                }
            }
        }

        /// <summary>
        /// A plain backing pair with no change notification. It is normally filled through the
        /// mPayMethod setter rather than set directly.
        /// </summary>
        public string mPayMethodDescription
        {
            get
            {
                return _mPayMethodDescription;
            }
            set
            {
                _mPayMethodDescription = value;
            }
        }

        #endregion

        #region Private fields
        /// <summary>
        /// Starts empty, so the first member name that is compared against it never counts as a
        /// repeat.
        /// </summary>
        private string mLastMemberNameUsed = string.Empty;
        public bool mPrintEnabled = true;

        private string mBarStandbyText = "";
        private string mBarcodeOngoing = "";

        /// <summary>
        /// The mPrintTableTicket field is an instance of the PrintTableTicket type, while the next
        /// field is named PrintTableTicket itself. Inside this class the bare name PrintTableTicket
        /// refers to that PrintDocument field, not to the type.
        /// </summary>
        private PrintTableTicket mPrintTableTicket = new PrintTableTicket();
        /// <summary>
        /// A document created at field initialisation; the constructor attaches
        /// PrintTableTicket_PrintPage to it, so it can print only after construction has finished.
        /// </summary>
        private PrintDocument PrintTableTicket = new PrintDocument();
        private string mPrintTableTicketPrinter = "";
        /// <summary>
        /// Created here with no handler; the constructor adds PrintQR_PrintPage before it can
        /// produce a page.
        /// </summary>
        PrintDocument PrintQR = new PrintDocument();

        /// <summary>
        /// The constructor replaces this instance with a new timer, then gives it a 30 second
        /// interval and starts it.
        /// </summary>
        public System.Windows.Threading.DispatcherTimer dispatcherTimer = new System.Windows.Threading.DispatcherTimer();


        /// <summary>
        /// Both message icons begin collapsed, so none shows until a message sets one of them to
        /// Visible.
        /// </summary>
        private Visibility _LastMessageInfoIconVisibility = Visibility.Collapsed;

        private Visibility _LastMessageErrorWarningIconVisibility = Visibility.Collapsed;

        #endregion

        #region ObservableFields

        private Visibility _MoreButtonVisibility = Visibility.Collapsed;

        private ObservableCollection<ConnectedDeviceModel> _ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();

        private Visibility _PosSettingsVisibility = Visibility.Collapsed;

        private Visibility _RemoveSelectedArticleButtonVisibility = Visibility.Collapsed;

        private bool _IsLightTheme = true;

        private bool _IsPaneOpen = true;

        private GridLength _NavigationViewWidth = new GridLength(240);

        private string _MemberId = String.Empty;
        private string _MemberIdText = String.Empty;
        private Visibility _MemberIdTextVisibility = Visibility.Collapsed;
        private Visibility _MemberBackButtonVisibility = Visibility.Collapsed;

        public ObservableCollection<MemberInfoModel> lmemberinfolist = new ObservableCollection<MemberInfoModel>();


        #endregion


        #region ObservableProperties

        /// <summary>
        /// Each observable property below follows the same pattern: store the value, then raise
        /// OnPropertyChanged with a string literal. That literal must match the property name
        /// exactly, or bound controls never see the change.
        /// </summary>
        public Visibility LastMessageInfoIconVisibility
        {
            get { return _LastMessageInfoIconVisibility; }
            set
            {
                _LastMessageInfoIconVisibility = value;
                OnPropertyChanged("LastMessageInfoIconVisibility");
            }
        }

        public Visibility LastMessageErrorWarningIconVisibility
        {
            get { return _LastMessageErrorWarningIconVisibility; }
            set
            {
                _LastMessageErrorWarningIconVisibility = value;
                OnPropertyChanged("LastMessageErrorWarningIconVisibility");
            }
        }

        private Visibility _GuestButtonVisibility;
        public Visibility GuestButtonVisibility
        {
            get { return _GuestButtonVisibility; }
            set
            {
                _GuestButtonVisibility = value;
                OnPropertyChanged("GuestButtonVisibility");
            }
        }

        private Visibility _CheckInMemberButtonVisibility;
        public Visibility CheckInMemberButtonVisibility
        {
            get { return _CheckInMemberButtonVisibility; }
            set
            {
                _CheckInMemberButtonVisibility = value;
                OnPropertyChanged("CheckInMemberButtonVisibility");
            }
        }

        private bool _IsSearchMemberEnabled;
        public bool IsSearchMemberEnabled
        {
            get { return _IsSearchMemberEnabled; }
            set
            {
                _IsSearchMemberEnabled = value;
                OnPropertyChanged("IsSearchMemberEnabled");
            }
        }

        private bool _IsMemberInfoClickedEnabled;
        public bool IsMemberInfoClickedEnabled
        {
            get { return _IsMemberInfoClickedEnabled; }
            set
            {
                _IsMemberInfoClickedEnabled = value;
                OnPropertyChanged("IsMemberInfoClickedEnabled");
            }
        }

        private Visibility _AddSubscriptionButtonVisibility;
        public Visibility AddSubscriptionButtonVisibility
        {
            get { return _AddSubscriptionButtonVisibility; }
            set
            {
                _AddSubscriptionButtonVisibility = value;
                OnPropertyChanged("AddSubscriptionButtonVisibility");
            }
        }

        /// <summary>
        /// Set once in the constructor from IsPaneOpen. An open pane gives a zero margin and a
        /// closed pane gives -25 on the left, which pulls the page under the narrow pane.
        /// </summary>
        private Thickness _SelectedPageMargin;
        public Thickness SelectedPageMargin
        {
            get { return _SelectedPageMargin; }
            set
            {
                _SelectedPageMargin = value;
                OnPropertyChanged("SelectedPageMargin");
            }
        }

        public Visibility MoreButtonVisibility
        {
            get { return _MoreButtonVisibility; }
            set
            {
                _MoreButtonVisibility = value;
                OnPropertyChanged("MoreButtonVisibility");
            }
        }

        private Visibility _ActionBorderVisibility;
        public Visibility ActionBorderVisibility
        {
            get { return _ActionBorderVisibility; }
            set
            {
                _ActionBorderVisibility = value;
                OnPropertyChanged("ActionBorderVisibility");
            }
        }

        private String _AppName;
        public String AppName
        {
            get { return _AppName; }
            set
            {
                _AppName = value;
                OnPropertyChanged("AppName");
            }
        }

        private String _AppVersion;
        public String AppVersion
        {
            get { return _AppVersion; }
            set
            {
                _AppVersion = value;
                OnPropertyChanged("AppVersion");
            }
        }

        private String _CurrentSolutionDirectory;
        public String CurrentSolutionDirectory
        {
            get { return _CurrentSolutionDirectory; }
            set
            {
                _CurrentSolutionDirectory = value;
                OnPropertyChanged("CurrentSolutionDirectory");
            }
        }

        /// <summary>
        /// HasConnectedDevices is recomputed only when the whole collection is replaced. For
        /// example, assigning a list of 2 devices makes it true and assigning null makes it false.
        /// Adding or removing items in the existing collection leaves the flag unchanged.
        /// </summary>
        public ObservableCollection<ConnectedDeviceModel> ConnectedDevices
        {
            get { return _ConnectedDevices; }
            set
            {
                _ConnectedDevices = value;
                HasConnectedDevices = value != null && value.Count > 0;
                OnPropertyChanged("ConnectedDevices");
            }
        }

        private Boolean _HasConnectedDevices;
        public Boolean HasConnectedDevices
        {
            get { return _HasConnectedDevices; }
            set
            {
                _HasConnectedDevices = value;
                OnPropertyChanged("HasConnectedDevices");
            }
        }

        /// <summary>
        /// The setter redraws the group tabs through DesignGroupTabAsync on every assignment,
        /// before notifying listeners. SelectedPage_Navigated also pushes this value to a SalePage
        /// that is shown later.
        /// </summary>
        private Boolean _CanArticleMove;
        public Boolean CanArticleMove
        {
            get { return _CanArticleMove; }
            set
            {
                _CanArticleMove = value;

                DesignGroupTabAsync();
                OnPropertyChanged("CanArticleMove");
            }
        }

        public Visibility PosSettingsVisibility
        {
            get { return _PosSettingsVisibility; }
            set
            {
                _PosSettingsVisibility = value;
                OnPropertyChanged("PosSettingsVisibility");
            }
        }
        private WindowState _CurrentWindowState;
        public WindowState CurrentWindowState
        {
            get { return _CurrentWindowState; }
            set
            {
                _CurrentWindowState = value;
                OnPropertyChanged("CurrentWindowState");
            }
        }

        public Visibility RemoveSelectedArticleButtonVisibility
        {
            get { return _RemoveSelectedArticleButtonVisibility; }
            set
            {
                _RemoveSelectedArticleButtonVisibility = value;
                OnPropertyChanged("RemoveSelectedArticleButtonVisibility");
            }
        }

        /// <summary>
        /// Both branches change the window style and the taskbar together. True gives a borderless
        /// window with the taskbar hidden, and false restores the 3D border with the taskbar shown.
        /// The choice is written to ClubLogon.ClientSettings.FullScreenMode in either case, before
        /// listeners are notified.
        /// </summary>
        private bool _IsFullScreen = false;
        public bool IsFullScreen
        {
            get { return _IsFullScreen; }
            set
            {
                _IsFullScreen = value;
                if (value == true)
                {
                    CurrentWindowStyle = WindowStyle.None;
                    HideTheTaskBar(true);
                }
                else
                {
                    CurrentWindowStyle = WindowStyle.ThreeDBorderWindow;
                    HideTheTaskBar(false);
                }
                ClubLogon.ClientSettings.FullScreenMode = value;
                OnPropertyChanged("IsFullScreen");
            }
        }

        #endregion

        #region Privates

        /// <summary>
        /// Starts on the same style that IsFullScreen restores when it is set to false.
        /// </summary>
        private WindowStyle currentWindowStyle = WindowStyle.ThreeDBorderWindow;

        /// <summary>
        /// Uses the 12-hour "hh" format with no AM/PM marker, so 14:05 is shown as "02:05". The
        /// value is captured once, when the object is created.
        /// </summary>
        private string currentTime = DateTime.Now.ToString("hh:mm");
        private String currentClubString = "";
        private ObservableCollection<MenuModel> menus = new ObservableCollection<MenuModel>();
        private ObservableCollection<MenuModel> optionsMenus = new ObservableCollection<MenuModel>();
        private bool IsInitialLoading = true;
        private CalculationViewModel calculationPageViewModel = new CalculationViewModel();
        /// <summary>
        /// The content frame has its navigation bar hidden and a white background. The constructor
        /// hooks its Navigated event so that each page shown can be set up.
        /// </summary>
        private Frame selectedPage = new Frame()
        {
            NavigationUIVisibility = NavigationUIVisibility.Hidden,
            Background = new SolidColorBrush(Colors.White)
        };
        private decimal _askPrice = 0.00m;
        private Window dialogWindow = new Window();
        /// <summary>
        /// A cache of windows keyed by a string, so one key maps to at most one cached window.
        /// </summary>
        public Dictionary<string, Window> HelpCachedSubItemContent = new Dictionary<string, Window>();
        private ObservableCollection<String> _Infolist = new ObservableCollection<string>();
        decimal _InfolistPriceChange = 0.00m;
        byte[] bytCommand = new byte[] { };

        #endregion

        /// <summary>
        /// mBanksysBrand and BanksysBrand are two separate fields, so writing one does not update
        /// the other.
        /// </summary>
        public string mBanksysCard = string.Empty;
        public string mBanksysBrand = string.Empty;
        public string BanksysBrand = string.Empty;
        public string mTicketBanksys = string.Empty;

        #region PosITems

        double _AddCreditButtonOpacity = 1;

        #endregion

        #region PosItemTimer
        /// <summary>
        /// The constructor does not create this timer, so it stays null until something assigns it.
        /// </summary>
        System.Windows.Threading.DispatcherTimer posItemTimer;
        #endregion

        #region ButtonVisibility

        bool _IsLeftNavigationViewEnabled = true;

        bool _IsSetPrintButtonEnabled = true;

        bool _IsOpenDrawerButtonEnabled = true;

        Visibility _PrintOptionsVisibility = Visibility.Collapsed;

        Visibility _SentTotableButtonVisibility = Visibility.Collapsed;
        #endregion
        #region Fields

        /// <summary>
        /// A member and a list of print lines are kept in fields rather than passed as arguments,
        /// because a PrintPage handler receives only the sender and PrintPageEventArgs.
        /// </summary>
        private Drabezo.TorveNo.BusinessLayer.Member mPrintMember;
        private List<PrintLine> mPrintLines;

        private int mLastMemberIdUsed;

        public bool mFingerOnDevice = false;

        private int mMiFareHandle;

        private bool _mBalanceChecked;
        private PayMethod _mPayMethod;
        private string _mPayMethodDescription;
        public bool IspaidWithClubBalance;
        public decimal mReceivedAmount;

        /// <summary>
        /// Only DoWork is attached in the constructor, so any result has to be handled inside the
        /// DoWork handler itself.
        /// </summary>
        private BackgroundWorker BackgroundWorker1;

        public PrintDocument PrintTicketCoupon;

        internal PrintDocument PrintTicket;
        /// <summary>
        /// Created with a 1 second interval but not started by the constructor, so it does not tick
        /// until Start is called.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TimerMiFare;
        /// <summary>
        /// Created with a 30 second interval but not started by the constructor; each tick calls
        /// CheckPrintOrders.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer TimerOrders;
        /// <summary>
        /// Has no initializer, so the constructor's null check finds no watcher and attaches no
        /// Created handler there.
        /// </summary>
        private FileSystemWatcher mWatchfolder;
        private System.IO.Ports.SerialPort mComPort;
        private System.IO.Ports.SerialPort mComPortDrawer;

        public string mBanksysError = string.Empty;

        private IntPtr mTaskBarHandle;

        public FreeFormUserControl mFree;

        /// <summary>
        /// Standard Win32 flag values for SetWindowPos (hide, show, keep Z order, frame changed),
        /// used with the native imports below.
        /// </summary>
        private const int SWP_HIDEWINDOW = 0x0080;
        private const int SWP_SHOWWINDOW = 0x0040;
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_FRAMECHANGED = 0x0020;
        /// <summary>
        /// Standard Win32 ShowWindow commands for a normal window and a maximised window.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMAXIMIZED = 3;
        /// <summary>
        /// The Win32 SystemParametersInfo action that fills a RECT with the desktop work area,
        /// which excludes the taskbar.
        /// </summary>
        private const int SPI_GETWORKAREA = 48;

        double originalWidth;
        double originalHeight;
        double originalLeft;
        double originalTop;
        private WindowState originalWindowState;
        private WindowStyle originalWindowStyle;
        ResizeMode originalResizeMode;
        /// <summary>
        /// Set first thing in the constructor, so anything the constructor calls can reach the main
        /// window through it.
        /// </summary>
        MainWindow lMainWindow;

        #endregion

        #region Other fields

        private bool _IsAutomaticPrint;
        private bool _IsOnScreenKeyboardAllowed;
        private int _SelectedleftNavigationIndex;
        private string _txtClient;
        private string _lblCredit;
        private string _LastText;
        private Visibility _LastTextVisibility;
        private ImageSource _infoIcon;
        private BitmapImage _PrintButtonImageSource;
        private bool _OpenPopupIsOpen;
        public ObservableCollection<SalePage> salePages;
        private BitmapImage imageUri;
        private bool _openAppConfigFLyoutPopup;
        public bool openPosPointFlyoutPopup;
        public bool openClubFlyoutPopup;
        public bool openLoginFlyoutPopup;
        public bool openDisplayAndInputSettingsFlyoutPopup;
        private bool _OpenPasswordInputFlyoutPopup;
        public Employee currentEmployee;
        private string _LogginEmployee;
        private char _EmployeeInitial;
        private Visibility _LockIconVisibility;
        private Visibility _EmployeeInitialVisibility;
        private BitmapImage _LoginEmployeeImage;
        private bool _IsLoginButtonEnabled;
        private MenuModel selectedMenu;
        private MenuModel selectedOptionMenu;
        private bool _HasAccessToCurrentEmployee;
        private PosPoints posPoints;
        private PosPoint selectedPosPoint;
        private List<Drabezo.TorveNo.BusinessLayer.Club> _Clubs;
        private Drabezo.TorveNo.BusinessLayer.Club _SelectedClub;
        private MainTableViewModel _mainTableViewModel;
        public bool isContentDialogAlreadyOpen;
        public PosItem AskPricepositem;
        public PosItem infolistpositem;
        private UdpClient udpClient;
        public DateTime mLastActionTimeStamp;
        /// <summary>
        /// The standard Win32 base value for application-defined window messages.
        /// </summary>
        private const uint WM_USER = 0x0400;
        private string lLastScanned;
        public decimal mBanksysAmount;
        public BanksysDllFormUserControl banksysForm;
        public MollieMessageFormUserControl mollieForm;

        private bool _IsLockButtonEnabled;
        private bool _IsAddCreditButtonEnabled;
        private bool _IsPayWithCreditButtonEnabled;
        private bool _IsDiscountButtonEnabled;
        private bool _IsUnoButtonEnabled;
        private bool _IsModuleButtonEnabled;
        private bool _IsTodayButtonEnabled;
        private Visibility _IsStockButtonVisible;
        private Visibility _IsTableButtonVisible;
        private Visibility _IsSubscriptionButtonVisible;
        private bool _IsCashOperationsButtonEnabled;
        private bool _IsClubBalanceOperationEnabled;
        private bool _IsShopMasterEnabled;
        private bool _IsGiftCardButtonEnabled;
        private bool _IsSelectedPosPointButtonEnable;
        private bool _IsTicketButtonEnabled;
        private bool _IsSentToTableButtonEnabled;
        private Visibility _PayWithClubBalanceButtonVisibility;
        private Visibility _OpenDrawerButtonVisibility;
        private Visibility _UndoButtonVisibility;
        private Visibility _TopButtonVisibility;
        private Visibility _BottumButtonVisibility;
        private Visibility _ChangeStockButtonVisibility;
        private Visibility _EmployeeFilterVisibility;
        private Visibility _PaymentFilterVisibility;
        private Visibility _PrintButtonVisibility;

        private string _MemberIdTextForCheckin;
        private bool _IsMemberIdTextBoxFocused;
        private PosItem mQRPosItem;
        public bool SelectItemIsOption;
        private LayoutEditOp _layoutOp;
        private const int LayoutEdgeMargin = 12;
        private TextBlock timerTextBox;
        private TimeSpan _PosTimerCounter;
        private string _TablesText;
        private int _EmployeeTableCount;
        public CouponUseFormUserControl lCouponUseFormUserControl;
        public Coupon mCoupon;
        private string _SelectedPaymentFilter;
        private string _SelectedEmployeeFilter;

        private ICommand loginButtonCommand;
        private ICommand _ChangeThemeCommand;
        private ICommand _AddGuestCommand;
        private ICommand _AddSubscriptionCommand;
        private ICommand _OpenAppConfigFlyoutPopupCommand;
        private ICommand _OpenPosPointFlyoutPopupCommand;
        private ICommand _OpenClubsFlyoutPopupCommand;
        private ICommand _OpenLoginEmployeeFlyoutPopupCommand;
        private ICommand closeCommand;
        private ICommand maximizeCommand;
        private ICommand displayAndInputSettingsCommand;
        private ICommand lockCommand;
        private ICommand connectCommand;
        private ICommand openCheckInMembers;
        private ICommand memberBackButtonCommand;
        private ICommand clubBalanceCommand;
        private ICommand startBalanceCommand;
        private ICommand endBalanceCommand;
        private ICommand caseInOutCommand;
        private ICommand caseInCommand;
        private ICommand caseOutCommand;
        private ICommand addGiftCardCommand;
        private ICommand useGiftCardCommand;
        private ICommand giftCardCommand;
        private ICommand openDrawerCommand;
        private ICommand payWithCreditCommand;
        private ICommand sendToTableCommand;
        private ICommand printTicketCommand;
        private ICommand printLastTicketCommand;
        private ICommand printDayTicketCommand;
        private ICommand setTicketTicketCommand;
        private ICommand undoCommand;
        private ICommand upCommand;
        private ICommand downCommand;
        private ICommand nameFilterCommand;
        private ICommand paymentFilterCommand;
        private ICommand closeInformationUI;
        private ICommand addCredit;

        private CardNative mSmartCard1;
        private CardNative mSmartCard2;
        private string mSmartCardReader1;
        private string mSmartCardReader2;
        public UdpClient receivingUdpClient;
        public Thread ThreadReceive;
        private BanksysMessageForm mMessageFormBanksys;
        public FingerPrintManager mFingerPrints;
        internal AxGrFingerXLib.AxGrFingerXCtrl AxGrFingerXCtrl1;
        public SGFingerPrintManager mSecugenFingerPrintManager;
        public SGFPMDeviceList[] mSecugenDeviceList;
        /// <summary>
        /// A named null string constant.
        /// </summary>
        public const string NullString = null;
        private int m_ImageWidth;
        private int m_ImageHeight;
        /// <summary>
        /// Static, so one hub connection is shared by every MainViewModel instance rather than held
        /// by each one.
        /// </summary>
        public static HubConnection hubConnection;
        private bool mHubConnected;
        private object s;

        private ObservableCollection<MemberInfoModel> memberList = new ObservableCollection<MemberInfoModel>();
        public bool SelectItemOnRefresh = true;
        private DLPos DLPos1 = new DLPos();
        /// <summary>
        /// IPAddress.Any with port 0 matches any sender. A UdpClient receive call that takes this
        /// endpoint by reference overwrites it with the address and port that sent the datagram.
        /// </summary>
        public IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);

        #endregion

        #region Native methods

        /// <summary>
        /// Win32 imports for finding a window by class or title, moving and showing it, reading the
        /// work area, and sending it a message with a string parameter.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo")]
        private static extern bool SystemParametersInfo(int uiAction, int uiParam, ref RECT pvParam, int fWinIni);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, int wParam, string lParam);

        #endregion

        #region <Public Members>


        /// <summary>
        /// Builds the view model in a fixed order: the window is stored and the logon screen opened
        /// first, then the timers, the print documents, the fingerprint control and the frame
        /// events are wired. After that the filters, the app name and version, the directory and
        /// the margin are set. LoadMainContent runs last, so every handler is attached before any
        /// content is loaded.
        /// </summary>
        public MainViewModel(MainWindow mainWindow)
        {
            lMainWindow = mainWindow;
            OpenLogonScreen();

            // The 30 second general timer is the only timer started here; TimerOrders and
            // TimerMiFare are only configured.
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = TimeSpan.FromSeconds(30);
            dispatcherTimer.Start();

            TimerOrders = new System.Windows.Threading.DispatcherTimer();
            TimerOrders.Interval = TimeSpan.FromSeconds(30);
            TimerOrders.Tick += new EventHandler(TimerOrders_Tick);

            TimerMiFare = new System.Windows.Threading.DispatcherTimer();
            TimerMiFare.Interval = TimeSpan.FromMilliseconds(1000);
            TimerMiFare.Tick += new EventHandler(TimerMiFare_Tick);

            // The worker gets a DoWork handler but is not started here.
            BackgroundWorker1 = new BackgroundWorker();
            BackgroundWorker1.DoWork += new DoWorkEventHandler(BackgroundWorker1_DoWork);

            // Each print document is paired with its own PrintPage handler. Printing one of them
            // before its handler is attached would produce an empty page.
            PrintTicket = new PrintDocument();
            PrintTicket.PrintPage += new PrintPageEventHandler(PrintTicket_PrintPage);

            PrintQR.PrintPage += new PrintPageEventHandler(PrintQR_PrintPage);

            PrintTableTicket.PrintPage += new PrintPageEventHandler(PrintTableTicket_PrintPage);

            PrintTicketCoupon = new PrintDocument();
            PrintTicketCoupon.PrintPage += new PrintPageEventHandler(PrintTicketCoupon_PrintPage);

            // The fingerprint control reports sensor plug, unplug and image capture through these
            // three events, and each one routes to a handler on this view model.
            AxGrFingerXCtrl1 = new AxGrFingerXLib.AxGrFingerXCtrl();
            AxGrFingerXCtrl1.SensorPlug += new AxGrFingerXLib._IGrFingerXCtrlEvents_SensorPlugEventHandler(AxGrFingerXCtrl1_SensorPlug);
            AxGrFingerXCtrl1.SensorUnplug += new AxGrFingerXLib._IGrFingerXCtrlEvents_SensorUnplugEventHandler(AxGrFingerXCtrl1_SensorUnplug);
            AxGrFingerXCtrl1.ImageAcquired += new AxGrFingerXLib._IGrFingerXCtrlEvents_ImageAcquiredEventHandler(AxGrFingerXCtrl1_ImageAcquired);

            // Subscribed before LoadMainContent runs, so the first page shown also receives the
            // CanArticleMove setting.
            SelectedPage.Navigated += SelectedPage_Navigated;

            // The standby text is translated once here, so later language changes do not update
            // it.
            mBarStandbyText = Translate("msgBarStandByText");

            SetBottumButtonsVisibility();
            // Both filters start on the translated "no filter" text, so the first list that is
            // shown is unfiltered.
            SelectedPaymentFilter = Translate("btnNoFilter");
            SelectedEmployeeFilter = Translate("btnNoFilter");
            // Subscribes only when a watcher already exists. A watcher created later needs its own
            // Created subscription to reach MWatchfolder_Created.
            if (mWatchfolder != null) mWatchfolder.Created += new System.IO.FileSystemEventHandler(MWatchfolder_Created);

            // A pack URI loads the print icon from the application's embedded resources rather
            // than from a file on disk.
            PrintButtonImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/print.png", UriKind.Absolute));

            // The app name comes from the entry assembly, but the directory comes from the
            // executing assembly's location, which is this view model's assembly.
            AppName = Assembly.GetEntryAssembly().GetName().Name;
            AppVersion = "7.0.0.90";
            string solutionDirectory = Assembly.GetExecutingAssembly().Location;
            CurrentSolutionDirectory = Path.GetDirectoryName(solutionDirectory);
            // Depends on IsPaneOpen, whose backing field starts as true, so construction normally
            // gives a zero margin.
            SelectedPageMargin = IsPaneOpen ? new Thickness(0) : new Thickness(-25, 0, 0, 0);
            LoadMainContent();
        }

        /// <summary>
        /// After every navigation, this checks whether the frame now shows a SalePage. If it does,
        /// it pushes CanArticleMove to that page's SaleViewModel so the move-article button matches
        /// the current setting. Other pages, and a SalePage with no SaleViewModel, are ignored. Any
        /// exception is reported under this handler's name instead of being thrown back to the
        /// frame.
        /// </summary>
        private void SelectedPage_Navigated(object sender, NavigationEventArgs e)
        {
            try
            {
                var salePage = this.SelectedPage?.Content as Views.SalePage;
                if (salePage != null)
                {
                    SaleViewModel saleViewModel = salePage.DataContext as SaleViewModel;
                    saleViewModel?.SetMoveArticleButtonVisibility(CanArticleMove);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SelectedPage_Navigated");
            }
        }

        #endregion

        #region <Private Members>

        /// <summary>
        /// Checks for print orders on each 30 second tick. An exception is reported under this
        /// handler's name, so one failing tick does not stop the timer.
        /// </summary>
        private void TimerOrders_Tick(object sender, EventArgs e)
        {
            try
            {
                CheckPrintOrders();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TimerOrders_Tick");
            }
        }

        /// <summary>
        /// Draws a coupon ticket top-down by advancing yPos. For example, with two header lines the
        /// club name is at 24, the ticket line at 56, the headers at 86 and 106, the coupon id at
        /// 136, the amount at 156 and the code at 176. With the QR code enabled the image fills 196
        /// to 376, and the first footer line lands at 412. The margin bounds are read but the
        /// drawing uses fixed offsets.
        /// </summary>
        private void PrintTicketCoupon_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                float yPos = 0;
                string line;
                Rectangle rect;
                string logoName;
                float leftMargin = ev.MarginBounds.Left;
                float topMargin = ev.MarginBounds.Top;
                line = null;
                // The logo is optional. When the file exists it is scaled into a 50 by 50 box at
                // (5,5), which is why the club description starts at x = 60.
                logoName = ClientFolders.Content("logo_ticket.bmp");
                if (System.IO.File.Exists(logoName))
                {
                    using (Bitmap thisPic = new Bitmap(logoName))
                    {
                        if (thisPic is object)
                        {
                            rect = new Rectangle(5, 5, 50, 50);
                            ev.Graphics.DrawImage(thisPic, rect);
                        }
                    }
                }

                System.Drawing.Brush brs = System.Drawing.Brushes.Black;
                yPos = 24f;
                line = Club.Description;
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brs, 60f, yPos, new StringFormat());
                yPos = yPos + 32f;
                line = Translate("btnTicket") + " " + SelectedPosPoint.Description;
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brs, 5f, yPos, new StringFormat());
                yPos = yPos + 10f;
                // Splitting on both CRLF and LF gives one line per row for either line ending.
                // Because empty entries are kept, blank header lines still add 20 units of
                // vertical space.
                foreach (string x in Club.TicketHeader.Split(new string[] { Constants.vbCrLf, Constants.vbLf }, StringSplitOptions.None))
                {
                    yPos = yPos + 20f;
                    ev.Graphics.DrawString(x.Trim(), app.FontTahoma8Regular, brs, 5f, yPos, new StringFormat());
                }
                yPos = yPos + 30f;
                line = Translate("lblcoupon") + " " + mCoupon.Id;
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brs, 5f, yPos, new StringFormat());
                yPos = yPos + 20f;
                line = Translate("lblamount") + ": " + ConnectedUser.RoundMoneyCurrency(mCoupon.Amount);
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brs, 5f, yPos, new StringFormat());
                yPos = yPos + 20f;
                line = "CODE: " + mCoupon.Key;
                ev.Graphics.DrawString(line, app.FontTahoma8Regular, brs, 5f, yPos, new StringFormat());

                // Any parameter value other than "0" prints the QR code. The image takes 180
                // units, which the following yPos step accounts for.
                if (GetParameterValue("print_ticket_qr_code_coupon") != "0")
                {
                    yPos = yPos + 20f;
                    ev.Graphics.DrawImage(mCoupon.GetQrImage, new Rectangle(5, (int)yPos, 180, 180));
                    yPos = yPos + 180f;
                }

                yPos = yPos + 20f;
                // Footer lines are spaced 16 units apart, tighter than the 20 used for the header.
                foreach (string x in Club.TicketFooter.Split(new string[] { Constants.vbCrLf, Constants.vbLf }, StringSplitOptions.None))
                {
                    yPos = yPos + 16f;
                    ev.Graphics.DrawString(x.Trim(), app.FontTahoma8Regular, brs, 5f, yPos, new StringFormat());
                }
                yPos = yPos + 30f;
                // The closing line stamps the current date and time and the name of the signed-in
                // employee at print time.
                ev.Graphics.DrawString(Translate("lbldate") + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString() + " / " + CurrentEmployee.FullName, app.FontTahoma8Regular, brs, 5f, yPos, new StringFormat());
            }
            catch (Exception ex)
            {
                // A failure while drawing goes to ShowStandardError rather than
                // HandleGeneralError, unlike the other handlers here.
                ShowStandardError(ex);
            }
        }

        /// <summary>
        /// Runs on the file watcher's thread. The 100 ms pause gives the writer time to finish
        /// before the whole file is read and trimmed. If the file is still locked or has gone, the
        /// read throws, and the error is logged under this handler's name.
        /// </summary>
        private void MWatchfolder_Created(object sender, System.IO.FileSystemEventArgs e)
        {
            try
            {
                System.Threading.Thread.Sleep(100);
                string lFilein = System.IO.File.ReadAllText(e.FullPath).Trim();
                AddDebugLog("mWatchfolder_Created " + lFilein, default(System.Drawing.Color), "MWatchfolder_Created");
                object[] args = new object[] { lFilein };
                // BeginInvoke queues UpdateProg on the UI thread without waiting for it, and
                // passes the file text as the single argument.
                Application.Current.Dispatcher.BeginInvoke(new UpdateProgressDel(UpdateProg), args);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "MWatchfolder_Created");
            }
        }

        #endregion
    }
}
