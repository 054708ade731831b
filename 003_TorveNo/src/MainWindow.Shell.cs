using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// The main window's state and start: the connected user, the shell view-model, the screens it keeps, its timers,
    /// and the joins from the shell to the screens (bind, lock, sign-in, check-in, search screens).
    /// </summary>
    public partial class MainWindow : Window
    {
        private const int WM_USER = 0x400;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private readonly ConnectedUser _connectedUser;
        private ShellViewModel _vm;
        private StatusFooter _footer;

        // screens, built on first use and kept
        private HomeView _home;
        private BarView _bar;
        private MailView _mailView;
        private MembersCanvasView _members;
        private EmployeesCanvasView _employees;
        private InvoicesCanvasView _invoices;
        private LeadsCanvasView _leads;
        private SalesOrdersCanvasView _salesOrders;
        private PlannerCalendarView _planner;
        private EmployeeRosterView _roster;
        private SalesCalendarView _salesCalendar;
        private SalesDashboardView _salesDashboard;
        private LeadsDashboardView _leadsDashboard;
        private SalesTimelineView _salesTimeline;
        private OrdersDashboardView _ordersDashboard;
        private SalesSearchView _salesSearch;
        private InvoiceSearchView _invoiceSearch;
        private InvoiceLineSearchView _invoiceLineSearch;
        private GlobalSearchPanel _searchPanel;
        private EmployeeLoginView _loginView;
        private CheckInWindow _checkIn;
        private SubscriptionMaintainWindow _subscriptionWindow;
        private readonly Dictionary<string, UserControl> _screens = new Dictionary<string, UserControl>();
        private readonly Dictionary<int, Window> _memberWindows = new Dictionary<int, Window>();
        private string _memberWindowTab;
        private LeadToasts _leadToasts;
        private CoreHubConnection _hub;

        // timers and run-time state
        private DispatcherTimer _mainTimer;
        private readonly DispatcherTimer _sessionTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
        private DispatcherTimer _heartbeatTimer;
        private readonly DispatcherTimer _supportTimer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(1) };
        private readonly DispatcherTimer _toastTimer = new DispatcherTimer();
        private bool _mainTimerBusy;
        private bool _runtimeStarted;
        private bool _supportStarted;
        private DateTime _lastDailyJobs;
        private DateTime _lastHeartbeatCheck;
        private int _startWindowEmployee;
        private bool _leadsBusy;
        private bool _openingLead;
        private bool _barOpening;
        private bool _barPreloaded;
        private Action _toastOpen;
        private bool _syncingTheme;

        // bartender application messages
        private readonly BuildStringType _bartenderString = new BuildStringType();
        private HwndSource _bartenderSource;
        private int _bartenderEmployee = -1;

        // navigation: settings panel and dragging bar items
        private NavNodeVm _settingsNode;
        private FrameworkElement _settingsAnchor;
        private SidebarItemVm _navDrag;
        private bool _navDragging;
        private FrameworkElement _navSource;
        private ItemsControl _navList;
        private Point _navStart;
        private Point _navGrab;
        private int _navInsert = -1;
        private Border _navGhost;
        private Rectangle _navLine;

        public MainWindow(ConnectedUser aUser)
        {
            InitializeComponent();
            _connectedUser = aUser;
            _footer = new StatusFooter(aUser);
            _toastTimer.Tick += (s, e) => HideToast();
            PreviewKeyDown += (s, e) => HandleRuntimeKey(e);
            SetApplicationTitle();
            WireShellLinks();
            BindShell();
            InitRuntime();
            StartEmployeeSession();
            ConnectCardReaders();
            ConnectFingerPrint();
            WireUdpMessages();
            StartSupportAgent();
        }

        /// <summary>The links the screens use to reach the shell: notices, toasts, opening records and checking in.</summary>
        private void WireShellLinks()
        {
            ShellLinks.NotAvailable = aText => { if (_vm != null) _vm.Notice = aText + ": " + T.Get("msgNotAvailableYet"); };
            ShellLinks.Inform = aText => { if (_vm != null) _vm.Notice = aText; };
            ShellLinks.Toast = ShowToast;
            ShellLinks.OpenInvoice = OpenInvoice;
            ShellLinks.OpenInvoiceWindow = OpenInvoiceWindow;
            ShellLinks.OpenLead = OpenLead;
            ShellLinks.OpenLeadWindow = OpenLeadWindow;
            ShellLinks.OpenMemberTab = OpenMember;
            ShellLinks.OpenMemberWindow = OpenMemberWindow;
            ShellLinks.OpenMemberWindowOnTab = OpenMemberWindowOnTab;
            ShellLinks.OpenEmployeeTab = OpenEmployee;
            ShellLinks.OpenEmployeeWindow = OpenEmployeeWindow;
            // Check-in from a member's file (its card, a reservation): always a full check-in.
            ShellLinks.CheckInMember = aCode =>
            {
                ShowCheckIn();
                _checkIn.Vm.CheckInFromFile(aCode);
            };
            ShellLinks.CheckInEmployee = SignInEmployee;
            // the bar module: reservations and subscription lines handed to it, then shown
            MemberView.BarModule = () => Bar.Vm;
            ActivityWindow.AddReservationToBar = aSetSequenceNo => Bar.Vm.AddReservationItem(aSetSequenceNo);
            ActivityWindow.ShowBar = () =>
            {
                SidebarModuleVm lBar = _vm?.Modules.FirstOrDefault(m => m.Key == "PageBartender" && !m.IsAction);
                if (lBar != null) _vm.SelectModuleCommand.Execute(lBar);
            };
        }

        private static Geometry FrozenGlyph(string aPath)
        {
            Geometry lGeometry = Geometry.Parse(aPath);
            lGeometry.Freeze();
            return lGeometry;
        }

        /// <summary>(Re)builds the shell for the current club and employee: menus, modules, lock screen and screen.</summary>
        private void BindShell()
        {
            if (_vm != null)
            {
                _vm.PropertyChanged -= Shell_PropertyChanged;
                _vm.Stop();
            }
            _vm = new ShellViewModel(_connectedUser);
            // The start screen holds the employee's own layout, so it is built again for the new shell.
            _home = null;
            ResetSalesOrderScreens();
            _vm.CanLeaveStart = () => _home == null || _home.CanLeave();
            _vm.PropertyChanged += Shell_PropertyChanged;
            _vm.LockRequested += OnLockRequested;
            _vm.CheckInRequested += ShowCheckIn;
            _vm.BarActionRequested += OnBarAction;
            _vm.ToastRequested += ShowToast;
            _vm.ClubMenuRequested += ShowClubMenu;
            _vm.SearchRequested += OpenGlobalSearch;
            _vm.ItemRemoveRequested += OnSidebarItemRemove;
            _vm.ItemRenameRequested += OnSidebarItemRename;
            _vm.ItemColorRequested += OnSidebarItemColor;
            _vm.GroupAddRequested += OnSidebarGroupAdd;
            _vm.Nav.SetAppItems(AppMenuItems());
            DataContext = _vm;
            UpdateLogin();
            OnShellBound();
            // Locked: the sign-in screen stays in the host until someone signs in.
            if (_vm.IsLocked) return;
            _vm.OpenStartScreen(_vm.Nav.StartChoice.Key);
            if (_vm.SelectedItem == null) UpdateScreen();
            OpenStartWindow();
        }

        private void Shell_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ShellViewModel.SelectedItem)) ShowSelectedScreen();
        }

        private void ShowSelectedScreen()
        {
            CloseShellPopups();
            UpdateScreen();
        }

        /// <summary>Locks the station: the employee is signed out and the sign-in screen shows.</summary>
        private void OnLockRequested()
        {
            CloseShellPopups();
            HideToast();
            ReleaseNoteWindow.AdminSession = false;
            _connectedUser.CurrentEmployee = null;
            BindShell();
        }

        /// <summary>Shows the employee sign-in screen while the station is locked and hides it once someone signs in.</summary>
        private void UpdateLogin()
        {
            if (_vm == null || !_vm.IsLocked)
            {
                _loginView = null;
                return;
            }
            var lVm = new EmployeeLoginViewModel(_connectedUser);
            lVm.SignedIn += () => Dispatcher.BeginInvoke(new Action(BindShell));
            _loginView = new EmployeeLoginView(lVm);
            screenHost.Content = _loginView;
            placeholder.Visibility = Visibility.Collapsed;
        }

        /// <summary>Signs an employee in by id (fingerprint, admin mode); aAdmin skips the access check.</summary>
        private void SignInEmployee(int aEmployeeId) => SignInEmployee(aEmployeeId, false, this);

        private void SignInEmployee(int aEmployeeId, bool aAdmin, Window aOwner)
        {
            Employee lEmployee = null;
            try { lEmployee = _connectedUser.Employees?.FindById(aEmployeeId); }
            catch (Exception ex) { DebugLog.Warn("aanmelden: " + ex.Message, "Employee"); }
            if (lEmployee == null)
            {
                MessageDialog.Warn(aOwner, T.Get("msgEmployeeNotFound", aEmployeeId, "", ""));
                return;
            }
            if (!aAdmin)
            {
                string lError = EmployeeAccess.SignInError(lEmployee, _connectedUser.CurrentClub);
                if (lError != null)
                {
                    MessageDialog.Warn(aOwner, lError);
                    return;
                }
            }
            if (!EmployeeSignIn.Clock(_connectedUser, lEmployee, out string lClocked)) return;
            HideToast();
            _connectedUser.CurrentEmployee = lEmployee;
            BindShell();
            EmployeeSignIn.Raise(lEmployee, lClocked);
        }

        /// <summary>A member's fingerprint: checks the member in (or out) at the check-in desk.</summary>
        private bool CheckInByFinger(int aMemberId, out bool aCheckedOut)
        {
            ShowCheckIn(false);
            aCheckedOut = false;
            return _checkIn != null && _checkIn.CheckInFromFinger(aMemberId, out aCheckedOut);
        }

        private void ShowCheckIn() => ShowCheckIn(true);

        /// <summary>Opens the check-in desk (once); aActivate brings it to the front.</summary>
        private void ShowCheckIn(bool aActivate = true, bool logSearch = false)
        {
            if (logSearch) DebugLog.Info("check-in geopend vanuit zoeken", "CheckIn");
            if (_checkIn == null)
            {
                _checkIn = new CheckInWindow(_connectedUser) { Owner = this };
                WireCheckIn(_checkIn);
                _checkIn.Closed += (s, e) => _checkIn = null;
                _checkIn.Show();
            }
            if (aActivate) _checkIn.BringToFront();
        }

        /// <summary>The planner calendar on show (its NodeCalendar_ key), 0 when none.</summary>
        private int GetSelectedPlannerYear()
        {
            string lKey = _vm?.SelectedItem?.Key ?? string.Empty;
            return lKey.StartsWith("NodeCalendar_") && int.TryParse(lKey.Substring("NodeCalendar_".Length), out int lId) ? lId : 0;
        }

        /// <summary>The search screen for a menu key, built once and kept in _screens; null for other keys.</summary>
        private UserControl SearchScreenFor(string aKey)
        {
            if (_screens.TryGetValue(aKey, out UserControl lScreen)) return lScreen;
            switch (aKey)
            {
                case "SEARCHMEMBER": lScreen = new MemberSearchView(_connectedUser); break;
                case "SEARCHSUBS": lScreen = new SubscriptionSearchView(_connectedUser); break;
                case "SUBSDASHBOARD": lScreen = new SubscriptionDashboardView(_connectedUser); break;
                case "SEARCHORDERS": lScreen = new OrderSearchView(_connectedUser); break;
                case "SEARCHPOS": lScreen = new PosSearchView(_connectedUser); break;
                case "REVENUEREPORT": lScreen = new RevenueReportView(_connectedUser); break;
                case "SEARCHCHECHIN": lScreen = new CheckInSearchView(_connectedUser); break;
                case "SEARCHEMPCHANGES": lScreen = new HistorySearchView(_connectedUser); break;
                case "SEARCHCAL": lScreen = new CalendarSearchView(_connectedUser); break;
                case "SEARCHRESERVATION": lScreen = new ReservationSearchView(_connectedUser); break;
                case "SEARCHEMP": lScreen = new EmployeeSearchView(_connectedUser); break;
                case "SEARCHCOUPON": lScreen = new CouponSearchView(_connectedUser); break;
                case "SEARCHBILL": lScreen = new BillsAndPaymentsView(_connectedUser); break;
                case "CODA": lScreen = new CodaSearchView(_connectedUser); break;
                case "SEARCHCALEMP": lScreen = new RosterListView(_connectedUser, null, false); break;
                case "SALESTEPS": lScreen = new SaleStepSearchView(_connectedUser); break;
                default: return null;
            }
            _screens[aKey] = lScreen;
            return lScreen;
        }
    }
}
