/*
 * Main shell window of the desk and bar client. Six screens (sell, floor, orders, stock, history,
 * desk) are created on first use, cached in _screens and shown in the workspace when a nav radio
 * button is checked. Startup runs in two steps. The constructor reads the point-of-sale flags and
 * sets the window mode. Loaded then wires the scanner, eID and bar-message events to their
 * dispatch classes and, once the dispatcher is idle, applies the point and shows the start screen;
 * until then _navReady keeps Nav_Checked from building screens. The register and user popups run
 * cash balances, cash movements, voids, day-state reports, point switching, lock and logout, and
 * report outcomes through a timed toast. _currentIndex, _locked and the point flags are shared by
 * these paths, and the public Route*, Checkout* and Sell* methods let the scan dispatchers drive
 * the sell screen from outside.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;

namespace Club_Desk
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Win32 imports used by BringToForeground to move this window in front of a window owned
        /// by another thread.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        private static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool BringWindowToTop(IntPtr hWnd);
        /// <summary>
        /// Pixel offset used by the user popup's placement callback: the popup is moved left by
        /// this amount and down by this amount compared with a flush placement.
        /// </summary>
        private const int ShadowMargin = 18;

        /// <summary>
        /// Refreshes the clock, the date and the clock-in label once per second; started in Loaded
        /// and stopped on Unloaded.
        /// </summary>
        private readonly DispatcherTimer _clockTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        /// <summary>
        /// Screen cache indexed like NavButtons: 0 sell, 1 floor, 2 orders, 3 stock, 4 history, 5
        /// desk. A null slot is filled by CreateScreen on its next visit, and
        /// ReloadScreensForBarPoint sets every slot back to null.
        /// </summary>
        private readonly UIElement[] _screens = new UIElement[6];
        /// <summary>
        /// Idle-lock timer. SetupIdleLock sets its interval and starts it only when a positive idle
        /// time is configured.
        /// </summary>
        private readonly DispatcherTimer _idleTimer = new DispatcherTimer();
        /// <summary>
        /// One-shot timer that hides the toast 2.4 s after the latest ShowToast; each new toast
        /// restarts the countdown.
        /// </summary>
        private readonly DispatcherTimer _toastTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(2400) };
        /// <summary>
        /// True only when SetupIdleLock found a positive idle time; ResetIdle does nothing while
        /// this is false.
        /// </summary>
        private bool _idleLockOn;
        /// <summary>
        /// True while the lock overlay is shown. It stops idle re-locking, article shortcuts and
        /// idle resets until an unlock clears it.
        /// </summary>
        private bool _locked;

        /// <summary>
        /// Starts true and is overwritten from the point of sale. BringToForeground also reads it
        /// to choose between Maximized and Normal when restoring from minimized.
        /// </summary>
        private bool _posMaximize = true;

        /// <summary>
        /// When true, and fullscreen mode is off, the window gets a normal resizable frame instead
        /// of WindowStyle.None.
        /// </summary>
        private bool _posShowBorder;

        /// <summary>
        /// Visibility flags for the orders and desk nav buttons. _showReception also makes the desk
        /// the start screen outside preview.
        /// </summary>
        private bool _showOrders = true;
        private bool _showReception;

        /// <summary>
        /// View models bound to icBarPoints. BarPoint_Click flips their IsCurrent flags in place,
        /// so this list must be the same instance as the ItemsSource.
        /// </summary>
        private List<BarPointVm> _barPoints = new List<BarPointVm>();
        /// <summary>
        /// Stays false until the deferred step in MainWindow_Loaded. Radio buttons checked earlier,
        /// such as in the constructor, therefore do not create screens before the point of sale is
        /// applied.
        /// </summary>
        private bool _navReady;
        /// <summary>
        /// Index of the screen in the workspace. It is set only by ShowScreen and is read by
        /// shortcuts, scan routing and refreshes.
        /// </summary>
        private int _currentIndex;
        /// <summary>
        /// Whether a start balance is open for this point, as read when the register popup last
        /// opened. It decides whether the balance menu item starts or ends a balance.
        /// </summary>
        private bool _balanceOpen;
        /// <summary>
        /// Indices that must match the positions of navDesk and navOrders in NavButtons and the
        /// cases in CreateScreen.
        /// </summary>
        private const int DeskScreenIndex = 5;
        private const int OrdersScreenIndex = 2;

        public MainWindow()
        {
            // Must run first: every named control used below is only assigned by
            // InitializeComponent.
            InitializeComponent();
            // When the keyboard asks to hide itself, the toggle is unchecked so its state and the
            // keyboard's visibility stay in step.
            onScreenKeyboard.HideRequested += () => btnKeyboard.IsChecked = false;
            // Places the popup to the right of its target with bottom edges aligned, shifted by
            // the shadow margin. Example: a 64×64 target and a 300 px high popup give x = 64 + 16
            // − 18 = 62 and y = 64 − 300 + 18 = −218.
            popUser.CustomPopupPlacementCallback = (popupSize, targetSize, offset) => new[]
            {
                new CustomPopupPlacement(
                    new Point(targetSize.Width + 16 - ShadowMargin, targetSize.Height - popupSize.Height + ShadowMargin),
                    PopupPrimaryAxis.Vertical)
            };
            Loaded += MainWindow_Loaded;
            // Stops the timers and removes the handlers from the static scanner and bar-message
            // events, so those static events no longer reference this window.
            Unloaded += (s, e) =>
            {
                _clockTimer.Stop();
                _idleTimer.Stop();
                _toastTimer.Stop();
                ScannerService.CodeScanned -= OnHardwareScan;
                ScannerService.EidRead -= OnEidRead;
                ScannerService.ScanHint -= OnScanHint;
                BarMessageListener.CommandReceived -= OnBarCommand;
                BarMessageListener.Detach();
            };
            Closing += MainWindow_Closing;
            PreviewKeyDown += MainWindow_PreviewKeyDown;
            // Hides the toast and stops the timer, so each toast disappears once.
            _toastTimer.Tick += (s, e) =>
            {
                toastHost.Visibility = Visibility.Collapsed;
                _toastTimer.Stop();
            };
            _clockTimer.Tick += (s, e) => UpdateClock();
            // Preview mode gets a fixed 1300×840 centred resizable window and skips the
            // point-of-sale flags entirely.
            if (App.UiPreview)
            {
                WindowStyle = WindowStyle.SingleBorderWindow;
                WindowState = WindowState.Normal;
                ResizeMode = ResizeMode.CanResize;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Width = 1300;
                Height = 840;
            }
            else
            {
                // The flags must be read before ApplyStartupWindowMode, which decides border and
                // maximize from them.
                ReadPosPointWindowFlags();
                ApplyStartupWindowMode();
            }
            // First visibility pass from the constructor's flags; ApplyPosPoint repeats it after
            // Loaded once settings may have changed.
            navDesk.Visibility = _showReception || App.UiPreview ? Visibility.Visible : Visibility.Collapsed;
            navOrders.Visibility = _showOrders || App.UiPreview ? Visibility.Visible : Visibility.Collapsed;
            // _navReady is still false here, so this only marks the button. The deferred step in
            // Loaded does the actual ShowScreen.
            NavButtons[StartScreenIndex].IsChecked = true;
        }

        /// <summary>
        /// Order must match the screen indices used by _screens and CreateScreen. A new array is
        /// built on each access.
        /// </summary>
        private RadioButton[] NavButtons
        {
            get { return new[] { navSell, navFloor, navOrders, navStock, navHistory, navDesk }; }
        }

        /// <summary>
        /// Preview uses App.PreviewScreen; otherwise the desk (5) when reception is shown, else
        /// sell (0). Any index outside 0–5 falls back to 0, for example a PreviewScreen of 9 gives
        /// 0.
        /// </summary>
        private int StartScreenIndex
        {
            get
            {
                int i = App.UiPreview ? App.PreviewScreen : (_showReception ? DeskScreenIndex : 0);
                return (i >= 0 && i < _screens.Length) ? i : 0;
            }
        }

        /// <summary>
        /// Resets border, maximize and orders to their defaults, then copies all four flags from
        /// the PosPoint whose id is in ClientSettings. _showReception is not reset, so when no
        /// point matches it keeps its current value.
        /// </summary>
        private void ReadPosPointWindowFlags()
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "ReadPosPointWindowFlags");
            var app = (App)Application.Current;
            _posShowBorder = false;
            _posMaximize = true;
            _showOrders = true;
            try
            {
                // No settings gives id 0. A lookup that throws is swallowed and the defaults set
                // above stay.
                int posId = app.ClientSettings?.PosPointId ?? 0;
                PosPoint posPoint = app.ConnectedUser?.PosPoints?.FindById(posId);
                if (posPoint != null)
                {
                    _posShowBorder = posPoint.ShowBorder;
                    _posMaximize = posPoint.Maximize;
                    _showReception = posPoint.ReceptionType == ReceptionType.ShowReception;
                    _showOrders = posPoint.ShowOrders;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// FullScreenMode, or preview, forces a borderless, non-resizable, maximized window.
        /// Otherwise ShowBorder and Maximize decide. Example: ShowBorder true and Maximize false
        /// give SingleBorderWindow, CanResize, Normal and a centred default size.
        /// </summary>
        private void ApplyStartupWindowMode()
        {
            DebugLog.Method("border " + _posShowBorder + " · max " + _posMaximize, "ApplyStartupWindowMode");
            bool fullscreen = App.UiPreview || (((App)Application.Current).ClientSettings?.FullScreenMode ?? false);
            // When bordered is true the window gets WindowStyle.None, so a shown border needs both
            // fullscreen off and _posShowBorder true.
            bool bordered = fullscreen || !_posShowBorder;
            bool maximized = fullscreen || _posMaximize;

            WindowStyle = bordered ? WindowStyle.None : WindowStyle.SingleBorderWindow;
            ResizeMode = bordered ? ResizeMode.NoResize : ResizeMode.CanResize;
            if (maximized)
                WindowState = WindowState.Maximized;
            else
            {
                WindowState = WindowState.Normal;
                EnsureNormalSize();
            }
            UpdateFullscreenIcon();
        }

        /// <summary>
        /// Replaces a missing or too small size (width under 600, height under 400) with 1300×840,
        /// then centres it in the work area. Example: a 1920×1040 work area at (0,0) gives Left 310
        /// and Top 100.
        /// </summary>
        private void EnsureNormalSize()
        {
            if (double.IsNaN(Width) || Width < 600) Width = 1300;
            if (double.IsNaN(Height) || Height < 400) Height = 840;
            Rect wa = SystemParameters.WorkArea;
            Left = wa.Left + (wa.Width - Width) / 2;
            Top = wa.Top + (wa.Height - Height) / 2;
        }

        /// <summary>
        /// The glyph follows the current WindowStyle, so call this after every style change. The
        /// null check covers the icon element being absent.
        /// </summary>
        private void UpdateFullscreenIcon()
        {
            if (icoFullscreen != null)
                icoFullscreen.Text = WindowStyle == WindowStyle.None ? "\uE5D1" : "\uE5D0";
        }

        /// <summary>
        /// Flips between borderless and framed. Setting Normal before Maximized re-maximizes the
        /// window under the new style. The choice is written to FullScreenMode so that
        /// ApplyStartupWindowMode reads it later.
        /// </summary>
        private void BtnFullscreen_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "BtnFullscreen_Click");
            bool toFullscreen = WindowStyle != WindowStyle.None;
            WindowStyle = toFullscreen ? WindowStyle.None : WindowStyle.SingleBorderWindow;
            ResizeMode = toFullscreen ? ResizeMode.NoResize : ResizeMode.CanResize;
            WindowState = WindowState.Normal;
            WindowState = WindowState.Maximized;
            ClientSettings settings = ((App)Application.Current).ClientSettings;
            if (settings != null) settings.FullScreenMode = toFullscreen;
            UpdateFullscreenIcon();
            ShowToast(T.Get(toFullscreen ? "msgFullscreenOn" : "msgFullscreenOff"));
        }

        /// <summary>
        /// Runs on every Loaded. Each event is unsubscribed before it is subscribed, so loading
        /// more than once does not add duplicate handlers.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "MainWindow_Loaded");
            if (App.UiPreview)
            {
                // Preview fakes a clock-in ten minutes ago, so the label shows 0u 10m instead of
                // the dash.
                if (App.ClockInTime == null) App.ClockInTime = DateTime.Now.AddMinutes(-10);
            }
            _clockTimer.Start();
            UpdateClock();
            if (icoTheme != null) icoTheme.Text = ((App)Application.Current).IsDarkTheme ? "\uE518" : "\uE51C";
            RefreshEmployee();
            RefreshDrawerButton();
            LoadBarPoints();
            SetupIdleLock();
            ScannerService.CodeScanned -= OnHardwareScan;
            ScannerService.CodeScanned += OnHardwareScan;
            ScannerService.EidRead -= OnEidRead;
            ScannerService.EidRead += OnEidRead;
            ScannerService.ScanHint -= OnScanHint;
            ScannerService.ScanHint += OnScanHint;
            BarMessageListener.CommandReceived -= OnBarCommand;
            BarMessageListener.CommandReceived += OnBarCommand;
            // Paired with BarMessageListener.Detach in the Unloaded handler.
            BarMessageListener.Attach(this);
            // Deferred to ContextIdle so it runs after the initial layout. The explicit ShowScreen
            // is needed because the start button may already be checked from the constructor, and
            // checking it again raises no Checked event.
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                ApplyPosPoint();
                _navReady = true;
                int start = StartScreenIndex;
                NavButtons[start].IsChecked = true;
                ShowScreen(start);
            }));
        }

        /// <summary>
        /// The time is in 24-hour form; the day and month names in the date come from the current
        /// culture.
        /// </summary>
        private void UpdateClock()
        {
            DateTime n = DateTime.Now;
            lblClock.Text = n.ToString("HH:mm");
            lblDate.Text = n.ToString("ddd · dd MMM");
            UpdateClockInLabel(n);
        }

        /// <summary>
        /// Shows the clock-in time and the elapsed whole hours and minutes; a clock-in in the
        /// future counts as zero. Example: clock-in 08:15, now 10:40 gives "Ingeklokt 08:15 · 2u
        /// 25m". With no clock-in the label shows the localized text followed by a dash.
        /// </summary>
        private void UpdateClockInLabel(DateTime now)
        {
            if (App.ClockInTime == null)
            {
                lblMenuClockIn.Text = T.Get("btnclockin") + " —";
                return;
            }
            DateTime ci = App.ClockInTime.Value;
            TimeSpan span = now - ci;
            if (span < TimeSpan.Zero) span = TimeSpan.Zero;
            // Hours come from the truncated TotalHours, so spans of more than a day show their
            // full count, for example 26u.
            lblMenuClockIn.Text = string.Format("Ingeklokt {0:HH\\:mm} · {1}u {2}m", ci, (int)span.TotalHours, span.Minutes);
        }

        /// <summary>
        /// The target screen is the button's CommandParameter parsed as an int; a missing or
        /// non-numeric parameter is ignored.
        /// </summary>
        private void Nav_Checked(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("nav " + ((sender as RadioButton)?.CommandParameter as string), "Nav_Checked");
            if (!_navReady) return;
            var rb = sender as RadioButton;
            if (rb == null) return;
            int index;
            if (int.TryParse(rb.CommandParameter as string, out index))
                ShowScreen(index);
        }

        /// <summary>
        /// No range check: index must be 0–5. A cached screen is reused as is, so its state
        /// survives switching away and back.
        /// </summary>
        private void ShowScreen(int index)
        {
            DebugLog.Method("screen " + index, "ShowScreen");
            _currentIndex = index;
            if (_screens[index] == null) _screens[index] = CreateScreen(index);
            workspace.Content = _screens[index];
        }

        /// <summary>
        /// Drops every cached screen so each is rebuilt for the current point and employee, and
        /// rebuilds the visible one immediately. The new view instances start fresh.
        /// </summary>
        private void ReloadScreensForBarPoint()
        {
            DebugLog.Method("current " + _currentIndex, "ReloadScreensForBarPoint");
            for (int i = 0; i < _screens.Length; i++) _screens[i] = null;
            ShowScreen(_currentIndex);
        }

        /// <summary>
        /// Re-reads the flags for the current point and updates nav visibility. If the visible
        /// screen's button was just hidden, checking navSell switches to the sell screen through
        /// Nav_Checked.
        /// </summary>
        private void ApplyPosPoint()
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "ApplyPosPoint");
            ReadPosPointWindowFlags();
            bool reception = _showReception || App.UiPreview;
            navDesk.Visibility = reception ? Visibility.Visible : Visibility.Collapsed;
            bool ordersNav = _showOrders || App.UiPreview;
            navOrders.Visibility = ordersNav ? Visibility.Visible : Visibility.Collapsed;
            if ((!reception && _currentIndex == DeskScreenIndex) || (!ordersNav && _currentIndex == OrdersScreenIndex))
                navSell.IsChecked = true;
            RefreshCashHeader();
        }

        /// <summary>
        /// Index 4, and any index not listed, yields a HistoryView.
        /// </summary>
        private static UIElement CreateScreen(int index)
        {
            DebugLog.Method("screen " + index, "CreateScreen");
            switch (index)
            {
                case 0: return new SellView();
                case 1: return new OpenView();
                case 2: return new OrdersView();
                case 3: return new StockView();
                case 5: return new DeskView();
                default: return new HistoryView();
            }
        }

        /// <summary>
        /// The labels are refreshed on every open, so the menu reflects the latest balance, print
        /// setting and cash.
        /// </summary>
        private void BtnRegister_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "BtnRegister_Click");
            UpdateBalanceMenuItem();
            UpdateAutoPrintMenuItem();
            RefreshCashHeader();
            popRegister.IsOpen = true;
        }

        /// <summary>
        /// With no settings, printing counts as on. The colour is set as a resource reference so it
        /// follows theme changes.
        /// </summary>
        private void UpdateAutoPrintMenuItem()
        {
            DebugLog.Method(null, "UpdateAutoPrintMenuItem");
            var settings = ((App)Application.Current)?.ClientSettings;
            bool printing = settings?.BartenderPrint ?? true;
            lblAutoPrint.Text = printing ? "Automatisch printen: aan" : "Automatisch printen: uit";
            icoAutoPrint.Text = printing ? "\uE668" : "\uE5CD";
            icoAutoPrint.SetResourceReference(TextBlock.ForegroundProperty, printing ? "Good" : "Text3");
        }

        /// <summary>
        /// Works only when the sell screen has been created, because the last receipt is reached
        /// through its view model; otherwise the toast reports that there is nothing to reprint.
        /// </summary>
        private void RegReprint_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "RegReprint_Click");
            popRegister.IsOpen = false;
            var sell = _screens[0] as SellView;
            var vm = sell?.DataContext as SellViewModel;
            bool ok = vm != null && vm.ReprintLast();
            ShowToast(T.Get(ok ? "msgReceiptReprinted" : "msgNoReceiptToReprint"));
        }

        private void RegVoucher_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "RegVoucher_Click");
            popRegister.IsOpen = false;
            var window = new VoucherWindow(((App)Application.Current)?.ConnectedUser);
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// Preview only shows a toast. Otherwise the last transaction of today for this point and
        /// club is fetched; a failed fetch is logged and treated like no sale. A null result from
        /// the counterbook window ends here without a toast.
        /// </summary>
        private void RegVoidSale_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "RegVoidSale_Click");
            popRegister.IsOpen = false;
            if (App.UiPreview)
            {
                ShowToast(T.Get("msgSaleCancelledPreview"));
                return;
            }
            var cu = ((App)Application.Current)?.ConnectedUser;
            if (cu == null) return;
            UndoTransactionModel last = null;
            // Point id falls back to 1 when settings are missing, the same fallback used by the
            // other register actions.
            int pointId = ((App)Application.Current)?.ClientSettings?.PosPointId ?? 1;
            try { last = cu.PaymentFactory.GetLastTransactionToday(pointId, cu.CurrentClub?.Id ?? 0); }
            catch (Exception ex) { DebugLog.Warn("laatste verkoop ophalen mislukt: " + ex.Message, "Undo"); }
            if (last == null) { ShowToast(T.Get("msgNoSaleToCounterbook")); return; }
            CounterbookResult result = CounterbookWindow.Open(this, last.PosSequenceId);
            if (result == null) return;
            ShowToast(CounterbookWindow.Describe(result));
            RefreshCashHeader();
            RefreshCurrentScreen();
        }

        /// <summary>
        /// Only screens implementing IReloadableScreen are reloaded; errors during the reload are
        /// swallowed.
        /// </summary>
        private void RefreshCurrentScreen()
        {
            DebugLog.Method("screen " + _currentIndex, "RefreshCurrentScreen");
            if (_currentIndex < 0 || _currentIndex >= _screens.Length) return;
            try { (_screens[_currentIndex] as IReloadableScreen)?.Reload(); } catch { }
        }

        /// <summary>
        /// Flips BartenderPrint; the menu text catches up the next time UpdateAutoPrintMenuItem
        /// runs.
        /// </summary>
        private void RegAutoPrint_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "RegAutoPrint_Click");
            popRegister.IsOpen = false;
            var settings = ((App)Application.Current)?.ClientSettings;
            if (settings == null)
            {
                ShowToast(T.Get("msgNoSettings"));
                return;
            }
            settings.BartenderPrint = !settings.BartenderPrint;
            ShowToast(T.Get(settings.BartenderPrint ? "msgAutoPrintOn" : "msgAutoPrintOff"));
        }

        /// <summary>
        /// Requires a connected user. Loading errors are shown in a toast with their message
        /// instead of being thrown.
        /// </summary>
        private void RegDayState_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "RegDayState_Click");
            popRegister.IsOpen = false;
            var app = (App)Application.Current;
            ConnectedUser cu = app.ConnectedUser;
            if (cu == null)
            {
                ShowToast(T.Get("msgNotLoggedOn"));
                return;
            }
            try
            {
                int pointId = app.ClientSettings?.PosPointId ?? 1;
                OfferDayState(PosDayStateLoader.Load(cu, pointId));
            }
            catch (Exception ex)
            {
                ShowToast(T.Get("msgDayStateFailedReason", ex.Message));
            }
        }

        /// <summary>
        /// A null model or the None action does nothing. The A4 printer comes from PdfOutput, and
        /// the ticket printer from the client settings. An empty printer name stops with a toast
        /// before printing, and a print failure is shown through FailReason.
        /// </summary>
        private void OfferDayState(DayStateModel m)
        {
            DebugLog.Method(m?.ReportNo ?? string.Empty, "OfferDayState");
            if (m == null) return;
            DayCloseAction action = DayCloseWindow.Ask(this, m);
            if (action == DayCloseAction.None) return;
            var app = (App)Application.Current;
            switch (action)
            {
                case DayCloseAction.PrintA4:
                    string a4 = PdfOutput.A4Printer;
                    if (a4.Length == 0) { ShowToast(T.Get("msgNoA4PrinterSet")); return; }
                    string errA4;
                    ShowToast(ReceiptPrinter.PrintDayStateA4(m, a4, out errA4)
                        ? T.Get("msgDayStatePrinted") : FailReason(errA4));
                    break;
                case DayCloseAction.PrintTicket:
                    string printer = app.ClientSettings?.BarTicketPrinter ?? string.Empty;
                    if (printer.Length == 0) { ShowToast(T.Get("msgNoReceiptPrinterSet")); return; }
                    string err;
                    ShowToast(ReceiptPrinter.PrintDayState(m, printer, out err)
                        ? T.Get("msgDayStatePrinted") : FailReason(err));
                    break;
                case DayCloseAction.Pdf:
                    string path = DayStatePdfPath(m);
                    string err2;
                    ShowToast(ReceiptPrinter.SaveDayStatePdf(m, path, out err2)
                        ? T.Get("msgDayStatePdfSaved", Path.GetFileName(path))
                        : T.Get("msgDayStatePdfFailed", err2 ?? string.Empty));
                    break;
            }
        }

        /// <summary>
        /// Uses the generic failure text when no detail is given, else the text that carries the
        /// detail.
        /// </summary>
        private static string FailReason(string error)
        {
            return string.IsNullOrWhiteSpace(error)
                ? T.Get("msgDayStatePrintFailed")
                : T.Get("msgDayStateFailedReason", error);
        }

        /// <summary>
        /// Builds a path under Documents\TorveNo\Dagafsluiting. Every character not allowed in
        /// a file name becomes "_". Example: report 12 on 2024-03-01 for point "Bar/1" gives
        /// "Dagafsluiting_2024-03-01_12_Bar_1.pdf".
        /// </summary>
        private static string DayStatePdfPath(DayStateModel m)
        {
            // SpecialFolder.Personal is the user's Documents folder on Windows.
            string folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Personal), "TorveNo", "Dagafsluiting");
            string name = "Dagafsluiting_" + m.When.ToString("yyyy-MM-dd") + "_" + m.ReportNo;
            if (!string.IsNullOrWhiteSpace(m.PosPointName)) name += "_" + m.PosPointName;
            // Each invalid character becomes its own underscore, so two in a row give two
            // underscores, for example "a:/b" becomes "a__b".
            name = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
            return Path.Combine(folder, name + ".pdf");
        }

        /// <summary>
        /// Shows the drawer amount for this point and club. With no user, or when the lookup
        /// throws, both labels fall back to the plain register text and a dash.
        /// </summary>
        public void RefreshCashHeader()
        {
            DebugLog.Method("pp " + (((App)Application.Current)?.ClientSettings?.PosPointId ?? 0), "RefreshCashHeader");
            var app = (App)Application.Current;
            ConnectedUser cu = app?.ConnectedUser;
            if (cu == null)
            {
                lblCashHeader.Text = T.Get("lblRegister");
                lblCashBig.Text = "—";
                return;
            }
            try
            {
                int pointId = app.ClientSettings?.PosPointId ?? 1;
                decimal amount = cu.DayStateFactory.CashInDrawer(pointId, cu.CurrentClub?.Id ?? 0);
                lblCashHeader.Text = T.Get("lblRegisterAmount", Currency.Fmt(amount));
                lblCashBig.Text = Currency.Fmt(amount);
            }
            catch
            {
                lblCashHeader.Text = T.Get("lblRegister");
                lblCashBig.Text = "—";
            }
        }

        /// <summary>
        /// A balance counts as open when GetBalance with false returns a non-null first item. A
        /// club id of 0 or a failed query leaves it closed, so the menu then offers the start
        /// balance.
        /// </summary>
        private void UpdateBalanceMenuItem()
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "UpdateBalanceMenuItem");
            _balanceOpen = false;
            var app = (App)Application.Current;
            ConnectedUser cu = app.ConnectedUser;
            if (cu != null)
            {
                try
                {
                    int clubId = cu.CurrentClub?.Id ?? 0;
                    int pointId = app.ClientSettings?.PosPointId ?? 1;
                    if (clubId > 0) _balanceOpen = cu.Balance.GetBalance(pointId, clubId, false).Item1 != null;
                }
                catch { }
            }
            lblBalanceMenu.Text = _balanceOpen ? "Eindkassa" : "Startkassa";
            icoBalance.Text = _balanceOpen ? "\uEF71" : "\uE1C4";
            icoBalance.SetResourceReference(TextBlock.ForegroundProperty, _balanceOpen ? "Bad" : "Good");
        }

        /// <summary>
        /// Opens the drawer without any login or permission check.
        /// </summary>
        private void RegDrawer_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "RegDrawer_Click");
            CashDrawer.Open();
            ShowToast(T.Get("msgDrawerOpened"));
        }

        /// <summary>
        /// Shown when a drawer is configured, or in preview.
        /// </summary>
        private void RefreshDrawerButton()
        {
            btnDrawer.Visibility = CashDrawer.IsConfigured || App.UiPreview ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool KeyboardShown { get { return btnKeyboard.IsChecked == true; } }

        /// <summary>
        /// The null check covers the handler running before the keyboard field is connected.
        /// </summary>
        private void Keyboard_Toggled(object sender, RoutedEventArgs e)
        {
            if (onScreenKeyboard == null) return;
            onScreenKeyboard.Visibility = btnKeyboard.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Relies on _balanceOpen as computed when the popup was opened.
        /// </summary>
        private void RegBalance_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("open " + _balanceOpen, "RegBalance_Click");
            popRegister.IsOpen = false;
            if (_balanceOpen) EndBalance(); else StartBalance();
        }

        private void RegCashIn_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "RegCashIn_Click");
            popRegister.IsOpen = false;
            CashInOut(cashIn: true);
        }

        private void RegCashOut_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "RegCashOut_Click");
            popRegister.IsOpen = false;
            CashInOut(cashIn: false);
        }

        private void CloseRegister(string toast)
        {
            popRegister.IsOpen = false;
            ShowToast(toast);
        }

        /// <summary>
        /// Without a connected user only the counting dialog runs and its total is shown; nothing
        /// is stored. Otherwise it needs a club and an employee and refuses while a balance is
        /// already open. It then stores the counted start amount, refreshes the header and prints a
        /// slip with the counts.
        /// </summary>
        private void StartBalance()
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "StartBalance");
            var app = (App)Application.Current;
            ConnectedUser cu = app.ConnectedUser;
            if (cu == null)
            {
                var standalone = new BalanceWindow(start: true) { Owner = this };
                bool saved = standalone.ShowDialog() == true;
                if (saved) ShowToast(T.Get("msgOpeningBalanceAmount", Currency.Fmt(standalone.Total)));
                return;
            }
            try
            {
                int clubId = cu.CurrentClub?.Id ?? 0;
                int pointId = app.ClientSettings?.PosPointId ?? 1;
                Employee employee = cu.CurrentEmployee;
                if (clubId <= 0 || employee == null) { ShowToast(T.Get("msgNotLoggedOn")); return; }
                var open = cu.Balance.GetBalance(pointId, clubId, false).Item1;
                if (open != null) { ShowToast(T.Get("msgRegisterAlreadyOpen")); return; }
                var win = new BalanceWindow(start: true) { Owner = this };
                // GetBalance with true supplies the record whose EndAmount is offered to the
                // dialog as PreviousEnd; any failure leaves it unset.
                try { win.PreviousEnd = cu.Balance.GetBalance(pointId, clubId, true).Item1?.EndAmount; } catch { }
                if (win.ShowDialog() != true) return;
                cu.Balance.InsertStartAmount(pointId, clubId, win.Total, DateTime.Now, employee.FullName);
                RefreshCashHeader();
                string printWarning;
                PosCashSlips.PrintBalance(cu, pointId, true, win.Total,
                    PosCashSlips.Counts(win.Rows), null, out printWarning);
                ShowToast(WithWarning(T.Get("msgOpeningBalanceSaved", Currency.Fmt(win.Total)), printWarning));
            }
            catch (Exception ex) { ShowToast(T.Get("msgOpeningBalanceFailed", ex.Message)); }
        }

        /// <summary>
        /// Mirrors StartBalance but requires an open balance and writes the end amount to that
        /// balance's id. It then loads the day state for the closed balance, prints the slip and
        /// offers the day-state report.
        /// </summary>
        private void EndBalance()
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "EndBalance");
            var app = (App)Application.Current;
            ConnectedUser cu = app.ConnectedUser;
            if (cu == null)
            {
                var standalone = new BalanceWindow(start: false) { Owner = this };
                bool saved = standalone.ShowDialog() == true;
                if (saved) ShowToast(T.Get("msgClosingBalanceAmount", Currency.Fmt(standalone.Total)));
                return;
            }
            try
            {
                int clubId = cu.CurrentClub?.Id ?? 0;
                int pointId = app.ClientSettings?.PosPointId ?? 1;
                Employee employee = cu.CurrentEmployee;
                if (clubId <= 0 || employee == null) { ShowToast(T.Get("msgNotLoggedOn")); return; }
                var open = cu.Balance.GetBalance(pointId, clubId, false).Item1;
                if (open == null) { ShowToast(T.Get("msgNoOpenRegister")); return; }
                var win = new BalanceWindow(start: false) { Owner = this };
                if (win.ShowDialog() != true) return;
                int balanceId = open.Id;
                cu.Balance.UpdateEndAmount(win.Total, DateTime.Now, employee.FullName, balanceId);
                RefreshCashHeader();

                // A failed day-state load is only logged. The slip then gets no expected cash and
                // no report is offered.
                DayStateModel balanceDay = null;
                try
                {
                    var closedBalance = new Balance(cu, balanceId);
                    balanceDay = PosDayStateLoader.Load(cu, pointId, closedBalance);
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("dagafsluiting na eindkassa mislukt: " + ex.Message, "MainWindow");
                }
                string printWarning;
                PosCashSlips.PrintBalance(cu, pointId, false, win.Total,
                    PosCashSlips.Counts(win.Rows), balanceDay?.ExpectedCash, out printWarning);
                ShowToast(WithWarning(T.Get("msgClosingBalanceSaved", Currency.Fmt(win.Total)), printWarning));
                if (balanceDay != null)
                    OfferDayState(balanceDay);
            }
            catch (Exception ex) { ShowToast(T.Get("msgClosingBalanceFailed", ex.Message)); }
        }

        /// <summary>
        /// Joins a print warning onto the toast, for example "Saved" and "no printer" become "Saved
        /// · no printer".
        /// </summary>
        private static string WithWarning(string aToast, string aWarning)
        {
            return string.IsNullOrWhiteSpace(aWarning) ? aToast : aToast + " · " + aWarning;
        }

        /// <summary>
        /// The amount dialog runs before any login check. A cash-out is stored as a negative
        /// amount, for example 20 out becomes −20, and the stored note gets a "Geld in: " or "Geld
        /// uit: " prefix. Without a connected user nothing is stored and only a toast is shown.
        /// </summary>
        private void CashInOut(bool cashIn)
        {
            DebugLog.Method("cashIn " + cashIn, "CashInOut");
            var win = new CashWindow(cashIn) { Owner = this };
            if (win.ShowDialog() != true) return;
            decimal signed = cashIn ? win.Amount : -win.Amount;
            string note = (cashIn ? "Geld in: " : "Geld uit: ") + (win.Note ?? string.Empty);

            var app = (App)Application.Current;
            ConnectedUser cu = app.ConnectedUser;
            if (cu == null)
            {
                ShowToast(T.Get(cashIn ? "msgCashInAmount" : "msgCashOutAmount", Currency.Fmt(win.Amount)));
                return;
            }
            try
            {
                Employee employee = cu.CurrentEmployee;
                Club club = cu.CurrentClub;
                int pointId = app.ClientSettings?.PosPointId ?? 1;
                if (employee == null || club == null) { ShowToast(T.Get("msgNotLoggedOn")); return; }
                ReturnModel result = cu.MoneyFactory.AddMoney(signed, employee, club, pointId, note);
                // A NoAccessEmployee return stops before the drawer opens and before any refresh
                // or slip.
                if (result != null && result.ReturnCode == ReturnCodes.NoAccessEmployee)
                {
                    ShowToast(T.Get("msgNoRightsCashMovement")); return;
                }
                CashDrawer.Open();
                RefreshCashHeader();
                RefreshCurrentScreen();
                string printWarning;
                // The slip gets the signed amount but the note without the prefix that was stored.
                PosCashSlips.PrintCashMovement(cu, pointId, signed, win.Note, out printWarning);
                ShowToast(WithWarning(T.Get(cashIn ? "msgCashInAmountDrawer" : "msgCashOutAmountDrawer", Currency.Fmt(win.Amount)), printWarning));
            }
            catch (Exception ex) { ShowToast(T.Get("msgCashMovementFailed", ex.Message)); }
        }

        private void BtnRailUser_Click(object sender, RoutedEventArgs e) { popUser.IsOpen = true; }

        /// <summary>
        /// Builds the point list from the user's PosPoints; preview with no points gets three
        /// sample points. If the stored point id is not in a non-empty list, the first point
        /// becomes current and is written back to the settings. Example: stored id 7 with points 2
        /// and 4 gives 2.
        /// </summary>
        private void LoadBarPoints()
        {
            DebugLog.Method("pp " + (((App)Application.Current).ClientSettings?.PosPointId ?? 0), "LoadBarPoints");
            var app = (App)Application.Current;
            var points = new List<BarPointVm>();
            if (app.ConnectedUser?.PosPoints != null)
            {
                foreach (PosPoint p in app.ConnectedUser.PosPoints)
                    points.Add(new BarPointVm { Id = p.Id, Name = p.Description });
            }
            if (points.Count == 0 && App.UiPreview)
            {
                points.Add(new BarPointVm { Id = 1, Name = "Main Bar" });
                points.Add(new BarPointVm { Id = 2, Name = "Pool Bar" });
                points.Add(new BarPointVm { Id = 3, Name = "Lounge Café" });
            }
            int currentId = app.ClientSettings?.PosPointId ?? 1;
            if (points.Count > 0 && points.All(x => x.Id != currentId))
            {
                currentId = points[0].Id;
                if (app.ClientSettings != null) app.ClientSettings.PosPointId = currentId;
            }
            foreach (var bp in points) bp.IsCurrent = bp.Id == currentId;
            _barPoints = points;
            icBarPoints.ItemsSource = points;
            var cur = points.FirstOrDefault(b => b.IsCurrent);
            lblRailBarPoint.Text = cur?.Name ?? "—";
        }

        /// <summary>
        /// The button's Tag must hold an int point id; any other tag is ignored. The new id is
        /// stored, and ApplyPosPoint runs before the screens are rebuilt so they are created under
        /// the new point's flags.
        /// </summary>
        private void BarPoint_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("pp " + (((FrameworkElement)sender).Tag as int?).GetValueOrDefault(), "BarPoint_Click");
            int id;
            if (((FrameworkElement)sender).Tag is int) id = (int)((FrameworkElement)sender).Tag; else return;
            var app = (App)Application.Current;
            if (app.ClientSettings != null) app.ClientSettings.PosPointId = id;
            string name = null;
            foreach (BarPointVm bp in _barPoints)
            {
                bp.IsCurrent = bp.Id == id;
                if (bp.IsCurrent) name = bp.Name;
            }
            lblRailBarPoint.Text = name ?? "—";
            popUser.IsOpen = false;
            ApplyPosPoint();
            ReloadScreensForBarPoint();
            if (!string.IsNullOrEmpty(name)) ShowToast(T.Get("msgSwitchedTo", name));
        }

        /// <summary>
        /// CashDrawer.IsConfigured is checked again after the dialog, so the drawer button appears
        /// or disappears without a restart.
        /// </summary>
        private void UserInfo_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "UserInfo_Click");
            popUser.IsOpen = false;
            var win = new HardwareWindow(((App)Application.Current).ClientSettings);
            win.Owner = this;
            win.ShowDialog();
            RefreshDrawerButton();
        }

        /// <summary>
        /// Needs a connected user; the layout is edited for the current point, and a toast is shown
        /// only when the dialog returns true.
        /// </summary>
        private void TicketLayout_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "TicketLayout_Click");
            popUser.IsOpen = false;
            var app = (App)Application.Current;
            if (app.ConnectedUser == null) return;
            int pointId = app.ClientSettings?.PosPointId ?? 1;
            var win = new TicketLayoutWindow(app.ConnectedUser, pointId);
            win.Owner = this;
            if (win.ShowDialog() == true) ShowToast(T.Get("msgTicketLayoutSaved"));
        }

        /// <summary>
        /// Initials come from the employee's own field in upper case, else from the full name. With
        /// no employee and no preview, the labels show dashes or empty text and the role shows the
        /// default staff label. Permissions are applied last.
        /// </summary>
        private void RefreshEmployee()
        {
            Employee emp = ((App)Application.Current).ConnectedUser?.CurrentEmployee;
            DebugLog.Method("emp " + emp?.FullName, "RefreshEmployee");
            string full, first, initials, role;
            if (emp != null)
            {
                full = emp.FullName;
                first = emp.FirstName;
                initials = !string.IsNullOrWhiteSpace(emp.Initials) ? emp.Initials.ToUpperInvariant() : Initials(emp.FullName);
                role = RoleOf(emp);
            }
            else if (App.UiPreview)
            {
                full = "Lien Vermolen"; first = "Lien"; initials = "LV"; role = "Receptie";
            }
            else
            {
                full = null; first = null; initials = null; role = null;
            }
            lblRailInitials.Text = string.IsNullOrWhiteSpace(initials) ? "—" : initials;
            lblRailName.Text = first ?? string.Empty;
            lblMenuUserName.Text = string.IsNullOrWhiteSpace(full) ? "—" : full;
            lblMenuUserRole.Text = string.IsNullOrWhiteSpace(role) ? "Barpersoneel" : role;
            ApplyPermissions();
        }

        /// <summary>
        /// With no employee, preview shows undo and vouchers, and otherwise only the ticket-layout
        /// item is hidden; other buttons keep their state. With an employee, each nav and register
        /// item follows its flag or a club parameter equal to "1".
        /// </summary>
        private void ApplyPermissions()
        {
            Employee emp = ((App)Application.Current).ConnectedUser?.CurrentEmployee;
            DebugLog.Method("emp " + emp?.FullName, "ApplyPermissions");
            if (emp == null)
            {
                if (App.UiPreview)
                {
                    btnRegUndo.Visibility = Visibility.Visible;
                    btnRegVoucher.Visibility = Visibility.Visible;
                }
                btnMenuTicketLayout.Visibility = App.UiPreview ? Visibility.Visible : Visibility.Collapsed;
                return;
            }
            btnMenuTicketLayout.Visibility = emp.AllowSettings ? Visibility.Visible : Visibility.Collapsed;
            navFloor.Visibility = emp.AllowBarTables ? Visibility.Visible : Visibility.Collapsed;
            navStock.Visibility = emp.AllowBarStock ? Visibility.Visible : Visibility.Collapsed;
            navHistory.Visibility = emp.AllowBarToday ? Visibility.Visible : Visibility.Collapsed;
            btnRegUndo.Visibility = emp.AllowBarUndo ? Visibility.Visible : Visibility.Collapsed;
            bool vouchers = ((App)Application.Current).ConnectedUser?.GetParameterValue("enable_vouchers", 0) == "1";
            btnRegVoucher.Visibility = vouchers ? Visibility.Visible : Visibility.Collapsed;
            bool hideMoneyInOut = ((App)Application.Current).ConnectedUser
                ?.GetParameterValue("bartender_hide_money_inout", 0) == "1";
            btnRegCashIn.Visibility = hideMoneyInOut ? Visibility.Collapsed : Visibility.Visible;
            btnRegCashOut.Visibility = hideMoneyInOut ? Visibility.Collapsed : Visibility.Visible;
            // If the visible screen's button was just hidden, falls back to the sell screen.
            // Orders and desk are handled by ApplyPosPoint instead.
            if ((navFloor.IsChecked == true && !emp.AllowBarTables) || (navStock.IsChecked == true && !emp.AllowBarStock) ||
                (navHistory.IsChecked == true && !emp.AllowBarToday))
                navSell.IsChecked = true;
        }

        /// <summary>
        /// Article shortcuts are tried first. Only the admin chord is marked handled here; other
        /// keys pass on. A resolved admin becomes the current employee with a fresh clock-in, and
        /// the screens are rebuilt.
        /// </summary>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DebugLog.Method("key " + e.Key, "MainWindow_PreviewKeyDown");
            ConnectedUser cu = ((App)Application.Current).ConnectedUser;
            if (HandleArticleShortcut(cu, e)) return;
            if (!AdminHotkey.IsChord(e, cu)) return;
            e.Handled = true;
            string outMessage;
            Employee emp = AdminHotkey.ResolveEmployee(cu, out outMessage);
            if (emp == null)
            {
                ShowToast(outMessage ?? T.Get("msgAdminLogonFailed"));
                return;
            }
            cu.CurrentEmployee = emp;
            App.ClockInTime = DateTime.Now;
            RefreshEmployee();
            ReloadScreensForBarPoint();
            ShowToast(T.Get("msgLoggedInAsName", emp.FullName));
        }

        /// <summary>
        /// Returns false so the key passes on unless all hold: the key maps to a shortcut, the
        /// shell is unlocked, the sell screen is showing and created, and an item is found for the
        /// key.
        /// </summary>
        private bool HandleArticleShortcut(ConnectedUser cu, KeyEventArgs e)
        {
            if (PosShortcut.FromKey(e.Key) == null) return false;
            if (_locked) return false;
            if (_currentIndex != 0) return false;
            SellView sell = _screens[0] as SellView;
            if (sell == null) return false;
            PosItem item = PosShortcut.Find(cu, e.Key);
            if (item == null) return false;
            DebugLog.Method(e.Key + " -> " + item.Description, "HandleArticleShortcut");
            sell.AddByShortcut(item);
            e.Handled = true;
            return true;
        }

        /// <summary>
        /// Quitting is set before Close so that MainWindow_Closing does not ask again.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "BtnClose_Click");
            if (CloseConfirmWindow.Ask(this))
            {
                App.Quitting = true;
                Close();
            }
        }

        /// <summary>
        /// Closes not started by the close button, such as Alt+F4, ask for confirmation; a refusal
        /// cancels the close. Preview closes without asking.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DebugLog.Method("quitting " + App.Quitting, "MainWindow_Closing");
            if (App.Quitting || App.UiPreview) return;
            if (CloseConfirmWindow.Ask(this)) App.Quitting = true;
            else e.Cancel = true;
        }

        /// <summary>
        /// The newer parameter is read as seconds; the older one is read in minutes and multiplied
        /// by 60. Example: an idle value of 90 gives a 90 s interval, and a legacy value of 5 gives
        /// 300 s. Zero, missing or unparsable values leave the lock off, and any exception is
        /// swallowed.
        /// </summary>
        private void SetupIdleLock()
        {
            DebugLog.Method(null, "SetupIdleLock");
            try
            {
                ConnectedUser cu = ((App)Application.Current).ConnectedUser;
                double minutes = 0;
                if (cu != null)
                {
                    int seconds;
                    if (int.TryParse(cu.GetParameterValue("employee_idle_time_bar", 0), out seconds) && seconds > 0) minutes = seconds;
                    else
                    {
                        int legacy;
                        if (int.TryParse(cu.GetParameterValue("bar_standby_minutes", 0), out legacy) && legacy > 0) minutes = legacy * 60.0;
                    }
                }
                _idleLockOn = minutes > 0;
                if (minutes > 0)
                {
                    _idleTimer.Interval = TimeSpan.FromSeconds(minutes);
                    // No lock while a modal dialog is open on this thread, so an open dialog is
                    // not covered by the overlay.
                    _idleTimer.Tick += (s, e) => { if (!_locked && !System.Windows.Interop.ComponentDispatcher.IsThreadModal) LockApp(); };
                    // Any mouse or key press restarts the countdown.
                    PreviewMouseDown += (s, e) => ResetIdle();
                    PreviewKeyDown += (s, e) => ResetIdle();
                    _idleTimer.Start();
                }
            }
            catch { }
        }

        /// <summary>
        /// Stop followed by Start restarts the full interval from now.
        /// </summary>
        private void ResetIdle() { if (!_idleLockOn || _locked) return; _idleTimer.Stop(); _idleTimer.Start(); }

        private void UserLock_Click(object sender, RoutedEventArgs e) { DebugLog.Method(null, "UserLock_Click"); popUser.IsOpen = false; LockApp(); }
        internal bool IsLocked { get { return _locked; } }
        /// <summary>
        /// Stops the idle timer and shows the overlay with the signed-in name; the overlay stays
        /// until an unlock path clears _locked.
        /// </summary>
        private void LockApp()
        {
            DebugLog.Method(null, "LockApp");
            _locked = true; _idleTimer.Stop();
            Employee emp = ((App)Application.Current).ConnectedUser?.CurrentEmployee;
            lblLockUser.Text = emp != null ? "Aangemeld als " + emp.FullName : string.Empty;
            lockOverlay.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// With no connected user a click unlocks directly. Otherwise the overlay stays until the
        /// employee login dialog succeeds; then the employee is refreshed and the idle countdown
        /// restarts.
        /// </summary>
        private void LockOverlay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method(null, "LockOverlay_MouseDown");
            var app = (App)Application.Current;
            if (app.ConnectedUser == null) { lockOverlay.Visibility = Visibility.Collapsed; _locked = false; return; }
            var win = new EmployeeLoginWindow(app.ConnectedUser, false) { Owner = this };
            if (win.ShowDialog() == true) { lockOverlay.Visibility = Visibility.Collapsed; _locked = false; RefreshEmployee(); ResetIdle(); ShowToast(T.Get("msgUnlocked")); }
        }

        /// <summary>
        /// Clears the employee and clock-in and asks for a new login. A cancelled login leaves no
        /// employee and locks the shell. The success toast reads lblMenuUserName, so
        /// RefreshEmployee must run before it.
        /// </summary>
        private void UserLogout_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("emp " + ((App)Application.Current).ConnectedUser?.CurrentEmployee?.FullName, "UserLogout_Click");
            popUser.IsOpen = false;
            var app = (App)Application.Current;
            if (app.ConnectedUser != null)
                app.ConnectedUser.CurrentEmployee = null;
            App.ClockInTime = null;
            UpdateClock();
            var win = new EmployeeLoginWindow(app.ConnectedUser, false) { Owner = this };
            if (win.ShowDialog() == true)
            {
                App.ClockInTime = DateTime.Now;
                RefreshEmployee();
                ReloadScreensForBarPoint();
                ShowToast(T.Get("msgLoggedInAsName", lblMenuUserName.Text));
            }
            else
            {
                RefreshEmployee();
                LockApp();
            }
        }

        /// <summary>
        /// Replaces any toast already showing and restarts its 2.4 s timer.
        /// </summary>
        private void ShowToast(string message)
        {
            DebugLog.Ui("toast: " + message + " · pp " + (((App)Application.Current)?.ClientSettings?.PosPointId ?? 0), "Toast");
            lblToast.Text = message;
            toastHost.Visibility = Visibility.Visible;
            _toastTimer.Stop();
            _toastTimer.Start();
        }

        public void Toast(string message) { ShowToast(message); }

        /// <summary>
        /// The sound is best effort. Only a cached OrdersView is reloaded; if the orders screen was
        /// never opened, nothing is reloaded.
        /// </summary>
        public void OnBarOrderSignal(int orderId)
        {
            DebugLog.Method("order " + orderId, "OnBarOrderSignal");
            try { SoundService.Play("Ding.wav"); } catch { }
            foreach (UIElement el in _screens)
            {
                OrdersView ov = el as OrdersView;
                if (ov != null) { ov.Reload(); break; }
            }
        }

        public void GoToSell() { navSell.IsChecked = true; }

        /// <summary>
        /// The floor screen is created before navFloor is checked, so BeginPick reaches the same
        /// instance the workspace then shows.
        /// </summary>
        public void PickTableForOrder(string summary, Action<TableVm> onPicked)
        {
            DebugLog.Method(summary, "PickTableForOrder");
            if (_screens[1] == null) _screens[1] = CreateScreen(1);
            navFloor.IsChecked = true;
            (_screens[1] as OpenView)?.BeginPick(summary, onPicked);
        }

        /// <summary>
        /// Creates the sell screen if needed. When PickMember fails the window still switches to
        /// sell but shows no toast. The toast uses the first word of the name, for example "Ann
        /// Smith" gives "Ann", and a blank name gives "lid".
        /// </summary>
        public void SellToMember(int memberId, string name)
        {
            DebugLog.Method("member " + memberId, "SellToMember");
            if (_screens[0] == null) _screens[0] = CreateScreen(0);
            var sell = _screens[0] as SellView;
            var vm = sell?.DataContext as SellViewModel;
            bool ok = vm?.PickMember(memberId) ?? false;
            if (ok)
            {
                vm.LoadTabSubscriptions(memberId);
            }
            GoToSell();
            if (!ok) return;
            string first = string.IsNullOrWhiteSpace(name) ? "lid" : name.Split(' ')[0];
            ShowToast(T.Get("msgSellingTo", first));
        }

        /// <summary>
        /// Loads the table's order into the sell view model and then switches to the sell screen; a
        /// null table is passed through as is.
        /// </summary>
        public void CheckoutTable(PosTable table)
        {
            DebugLog.Method("table " + (table?.Id.ToString() ?? "-"), "CheckoutTable");
            if (_screens[0] == null) _screens[0] = CreateScreen(0);
            ((_screens[0] as SellView)?.DataContext as SellViewModel)?.LoadTableOrder(table);
            GoToSell();
        }

        public void CheckoutTab(int memberId, int? empId)
        {
            DebugLog.Method("member " + memberId + " · emp " + (empId?.ToString() ?? "-"), "CheckoutTab");
            if (_screens[0] == null) _screens[0] = CreateScreen(0);
            ((_screens[0] as SellView)?.DataContext as SellViewModel)?.LoadTab(memberId, empId);
            GoToSell();
        }

        /// <summary>
        /// Restores a minimized window, then raises it. Failures are only logged.
        /// </summary>
        public void BringToForeground()
        {
            try
            {
                if (WindowState == WindowState.Minimized)
                    WindowState = _posMaximize ? WindowState.Maximized : WindowState.Normal;

                IntPtr handle = new WindowInteropHelper(this).Handle;
                // Without a native handle the window has not been shown yet, so a plain Activate
                // is all that is done.
                if (handle == IntPtr.Zero) { Activate(); return; }

                IntPtr foreground = GetForegroundWindow();
                // Only the thread id of the foreground window is kept; its process id is
                // discarded.
                uint targetTid = foreground != IntPtr.Zero ? GetWindowThreadProcessId(foreground, out _) : 0;
                uint ourTid = GetCurrentThreadId();

                // When another thread owns the foreground window, the two input queues are
                // attached for the duration of the calls so that this thread may take the
                // foreground. The finally block detaches them again even if a call throws.
                if (targetTid != 0 && targetTid != ourTid)
                {
                    AttachThreadInput(targetTid, ourTid, true);
                    try
                    {
                        BringWindowToTop(handle);
                        SetForegroundWindow(handle);
                    }
                    finally
                    {
                        AttachThreadInput(targetTid, ourTid, false);
                    }
                }
                else
                {
                    BringWindowToTop(handle);
                    SetForegroundWindow(handle);
                }

                // Activate also runs after the native calls so WPF marks this window as active.
                Activate();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("naar voorgrond halen mislukt: " + ex.Message, "Scanner");
            }
        }

        /// <summary>
        /// Scanner, bar-command and eID events are forwarded unchanged to their static dispatchers,
        /// which call back into the public methods below.
        /// </summary>
        private void OnHardwareScan(string code)
        {
            ScannerDispatch.Handle(code);
        }

        private void OnBarCommand(string command)
        {
            BarCommandDispatch.Handle(command);
        }

        private void OnEidRead(EidData data)
        {
            EidDispatch.Handle(data);
        }

        /// <summary>
        /// Plays the error sound, pulls the window forward and shows the hint, so a scan made while
        /// another window has focus still gets noticed.
        /// </summary>
        private void OnScanHint(string message)
        {
            DebugLog.Info("scan-hint: " + message, "Scanner");
            try { SoundService.Play("Error.wav"); } catch { }
            BringToForeground();
            Toast(message);
        }

        /// <summary>
        /// Returns null when the sell screen has not been created or has no member selected.
        /// </summary>
        public Member CurrentSaleMember()
        {
            object content = _screens[0] as SellView;
            SellViewModel vmCheck = ((SellView)content)?.DataContext as SellViewModel;
            if (vmCheck == null || !vmCheck.HasMember)
                return null;
            return vmCheck.SelectedMember;
        }

        /// <summary>
        /// Sets the scanned employee and a new clock-in time. A locked shell is unlocked without a
        /// login dialog, and the screens are rebuilt for the new employee.
        /// </summary>
        public void SignInScannedEmployee(Employee emp)
        {
            DebugLog.Method("emp " + emp?.Id + " · " + emp?.FullName, "SignInScannedEmployee");
            if (emp == null) return;

            ConnectedUser cu = ((App)Application.Current).ConnectedUser;
            if (cu != null)
                cu.CurrentEmployee = emp;

            App.ClockInTime = DateTime.Now;

            if (_locked)
            {
                lockOverlay.Visibility = Visibility.Collapsed;
                _locked = false;
                ResetIdle();
            }

            RefreshEmployee();
            ReloadScreensForBarPoint();

            try { SoundService.Play("Employee.wav"); } catch { }
            ShowToast(T.Get("msgLoggedInAsName", emp.FullName));
        }

        /// <summary>
        /// Check-in by scan is tried first. If it took the member and the sell screen is not
        /// showing, routing stops there. On the sell screen the member is then linked to the sale.
        /// On any other screen, a member that was not checked in here gets the detail popup.
        /// </summary>
        public void RouteScannedMember(Member m)
        {
            DebugLog.Method("member " + m?.MemberId + " · screen " + _currentIndex, "RouteScannedMember");
            if (m == null) return;

            try { SoundService.Play("Ding.wav"); } catch { }

            if (ScanCheckIn(m) && _currentIndex != 0)
                return;

            if (_currentIndex == 0)
            {
                if (_screens[0] == null) _screens[0] = CreateScreen(0);
                var sell = _screens[0] as SellView;
                if ((sell?.DataContext as SellViewModel)?.PickMember(m.MemberId) == true)
                    ShowToast(T.Get("msgMemberLinked", m.FullName));
            }
            else
            {
                OpenScannedMemberPopup(m);
            }
        }

        internal static bool HostIsPresent(ConnectedUser cu, int hostId)
        {
            return PosCheckinsLoader.AccountHasPresent(cu, hostId);
        }

        /// <summary>
        /// Switching to sell creates the sell view through Nav_Checked. The fallback creates and
        /// shows it directly when that switch did not, for example when the sell button was already
        /// checked.
        /// </summary>
        public void RouteScannedVoucher(Voucher v)
        {
            DebugLog.Method("voucher " + (v?.Id ?? 0) + " · screen " + _currentIndex, "RouteScannedVoucher");
            if (v == null) return;

            if (_currentIndex != 0)
                navSell.IsChecked = true;

            if (_screens[0] == null)
            {
                _screens[0] = CreateScreen(0);
                workspace.Content = _screens[0];
            }

            ((_screens[0] as SellView)?.DataContext as SellViewModel)?.RedeemVoucher(v);
        }

        /// <summary>
        /// Same routing as RouteScannedVoucher, ending in ApplyCoupon instead of RedeemVoucher.
        /// </summary>
        public void RouteScannedCoupon(Coupon c)
        {
            DebugLog.Method("cadeaubon " + (c?.Id ?? 0) + " · screen " + _currentIndex, "RouteScannedCoupon");
            if (c == null) return;
            if (_currentIndex != 0) navSell.IsChecked = true;
            if (_screens[0] == null) { _screens[0] = CreateScreen(0); workspace.Content = _screens[0]; }
            ((_screens[0] as SellView)?.DataContext as SellViewModel)?.ApplyCoupon(c);
        }

        /// <summary>
        /// Does nothing when the sell screen has never been created.
        /// </summary>
        public void ClearSaleMember()
        {
            DebugLog.Method(null, "ClearSaleMember");
            if (_screens[0] == null) return;
            ((_screens[0] as SellView)?.DataContext as SellViewModel)?.SelectDefaultCustomer();
        }

        /// <summary>
        /// Does nothing when the shell is already locked.
        /// </summary>
        public void LockShell()
        {
            DebugLog.Method(null, "LockShell");
            if (!_locked) LockApp();
        }

        /// <summary>
        /// A reservation that fails to load, or a cart that rejects it, gives the error sound and a
        /// toast and leaves the screen as it is. Only a successful add switches to the sell screen.
        /// </summary>
        public void AddReservationToSale(int reservationId)
        {
            DebugLog.Method("reservatie " + reservationId, "AddReservationToSale");
            ConnectedUser cu = ((App)Application.Current).ConnectedUser;
            if (cu == null) return;
            Reservation r;
            try { r = new Reservation(cu, reservationId, null); }
            catch (Exception ex)
            {
                DebugLog.Warn("reservatie " + reservationId + " laden mislukt: " + ex.Message, "AppMsg");
                try { SoundService.Play("Error.wav"); } catch { }
                ShowToast(T.Get("msgReservationNotFound", reservationId));
                return;
            }
            if (_screens[0] == null) _screens[0] = CreateScreen(0);
            var sell = _screens[0] as SellView;
            var vm = sell?.DataContext as SellViewModel;
            if (vm == null) return;

            string error;
            if (!vm.AddReservationToCart(r, out error))
            {
                try { SoundService.Play("Error.wav"); } catch { }
                ShowToast(error);
                return;
            }
            GoToSell();
            ShowToast(T.Get("msgReservationOnSale", r.Description));
        }

        public void OpenMemberFiche(Member m)
        {
            OpenScannedMemberPopup(m);
        }

        /// <summary>
        /// Uses the member's present check-in row when there is one, else builds a row and enriches
        /// it, ignoring failures. The desk is reloaded after the popup closes, whatever the
        /// outcome.
        /// </summary>
        private void OpenScannedMemberPopup(Member m)
        {
            DebugLog.Method("member " + m.MemberId, "OpenScannedMemberPopup");
            ConnectedUser cu = ((App)Application.Current).ConnectedUser;
            CheckinVm row = PosCheckinsLoader.PresentRowFor(cu, m.MemberId);
            if (row == null)
            {
                row = new CheckinVm { MemberId = m.MemberId, Name = m.FullName };
                try { PosCheckinsLoader.Enrich(cu, row); } catch { }
            }
            var win = new MemberDetailWindow(cu, row, false) { Owner = this };
            win.ShowDialog();
            if (win.CheckoutRequested)
            {
                CheckinVm target = row;
                // Example: guest 42 with GuestOfMemberId 17, where member 17 is present, gives
                // hostId 17 and moves the checkout to member 17's row, or back to the guest's row
                // if that row is not found.
                int hostId = row.LoggedOnMemberId > 0 ? row.LoggedOnMemberId
                           : (row.IsGuest ? row.GuestOfMemberId : 0);
                if (hostId > 0 && hostId != row.MemberId && HostIsPresent(cu, hostId))
                {
                    DebugLog.Info("scan-checkout: gast " + row.MemberId + " → rekening van host " + hostId, "Scanner");
                    target = PosCheckinsLoader.RowForMember(cu, hostId) ?? row;
                }
                if (!EidPresentWindow.Blocks(this, T.Get("LBLCHECKOUT")))
                {
                    var cw = new CheckoutWindow(target, win.PendingCouponCodes, win.PendingActionCode) { Owner = this };
                    // A window that reports LockDenied is never shown, and CheckOut runs only when
                    // the dialog returns true.
                    if (!cw.LockDenied && cw.ShowDialog() == true)
                    {
                        PosCheckinsLoader.CheckOut(cu, target.MemberId);
                        ShowToast(T.Get("msgCheckedOutName", target.Name));
                    }
                }

            }
            ReloadDesk();
        }

        /// <summary>
        /// Returns false when scan check-in is off, no user is connected or the member is already
        /// present. It also returns false when a wristband is required and the member has no band,
        /// no chip with a positive id and no host member.
        /// </summary>
        private bool ScanCheckIn(Member m)
        {
            App app = (App)Application.Current;
            ConnectedUser cu = app.ConnectedUser;
            bool on = false;
            try { on = app.ClientSettings?.ClubDeskScanChecksIn == true; } catch { }
            if (!on || cu == null) return false;

            if (PosCheckinsLoader.PresentRowFor(cu, m.MemberId) != null) return false;

            var row = new CheckinVm { MemberId = m.MemberId, Name = m.FullName };
            try { PosCheckinsLoader.Enrich(cu, row); } catch { }
            bool ok = row.HasBand || !PosCheckinsLoader.WristbandRequired(cu);
            if (!ok)
            {
                try
                {
                    ok = PosCheckinsLoader.LoadMemberChips(cu, row.MemberId)
                             .Any(x => x.ChipId > 0);
                }
                catch { }
            }
            if (!ok)
            {
                try { ok = MemberChips.HostMemberIdByChild(cu, row.MemberId).HasValue; }
                catch { }
            }
            if (!ok) return false;

            DebugLog.Info("scan → inchecken lid " + m.MemberId, "Scanner");
            int pointId;
            // True is returned even when the check-in flow fails, so RouteScannedMember does not
            // open the popup afterwards. The desk reloads only when the flow reports a point id
            // above 0.
            if (CheckinFlow.Run(this, cu, m, row, step => ShowToast(step), out pointId, aFromScan: true))
                ShowToast(T.Get("msgCheckedInName", row.Name));
            if (pointId > 0) ReloadDesk();
            return true;
        }

        /// <summary>
        /// Needs a current club. The check-in runs on the thread pool; the await resumes on the
        /// dispatcher thread, where the sound, toasts and desk reload run. An exception or a
        /// rejected outcome gives the error sound and a toast.
        /// </summary>
        public async void ScanCheckInCode(string aCode)
        {
            App app = (App)Application.Current;
            ConnectedUser cu = app.ConnectedUser;
            Club lClub = cu?.CurrentClub;
            if (lClub == null) return;

            int lPointId = 3;
            // Falls back to point 3 when the settings are missing or throw.
            try { lPointId = app.ClientSettings?.ClubDeskCheckInPointId ?? 3; } catch { }
            string lBy = string.Empty;
            try { lBy = cu.CurrentEmployee?.FullName ?? string.Empty; } catch { }

            CheckInProcessResult outcome;
            try
            {
                outcome = await Task.Run(() => new CheckInProcessor(cu).ProcessCheckin(
                    lClub, aCode, lPointId, lClub.Id,
                    0, 0, -1, lBy));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("code '" + aCode + "' inchecken mislukt: " + ex.Message, "Scanner");
                try { SoundService.Play("Error.wav"); } catch { }
                ShowToast(ex.Message);
                return;
            }

            if (!outcome.IsSuccess)
            {
                DebugLog.Info("code '" + aCode + "' geweigerd: " + outcome.Error, "Scanner");
                try { SoundService.Play("Error.wav"); } catch { }
                ShowToast(outcome.Error);
                return;
            }

            var lRes = outcome.Result;
            DebugLog.Info("code '" + aCode + "' → lid " + lRes.Id + ": " + lRes.CheckInMessage + " (" + lRes.CheckInResultId + ")", "Scanner");
            // A result that is not accepted still shows its message, but with the error sound.
            if (!lRes.CheckInResultId.IsAccepted())
                try { SoundService.Play("Error.wav"); } catch { }
            ShowToast(string.IsNullOrEmpty(lRes.FullName)
                ? lRes.CheckInMessage
                : lRes.FullName + ": " + lRes.CheckInMessage);
            // The customer display shows the member only when it is enabled and the result names a
            // member id above 0; display errors are only logged.
            if (CustomerDisplay.Enabled && lRes.Id > 0)
            {
                try { CustomerDisplay.ShowMember(new Member(cu, lRes.Id) { mCheckinResult = lRes.CheckInResultId }); }
                catch (Exception ex) { DebugLog.Warn("klantenscherm na check-in-code: " + ex.Message, "Scanner"); }
            }
            ReloadDesk();
        }

        /// <summary>
        /// Only reloads the desk when it has been created.
        /// </summary>
        public void ReloadDesk()
        {
            if (_screens[DeskScreenIndex] is DeskView desk) desk.ReloadFromScan();
        }

        /// <summary>
        /// The theme icon is updated after the toggle so it matches the new IsDarkTheme.
        /// </summary>
        private void BtnTheme_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, "BtnTheme_Click");
            App app = (App)Application.Current;
            app.ToggleTheme();
            icoTheme.Text = app.IsDarkTheme ? "\uE518" : "\uE51C";
        }

        /// <summary>
        /// Empty when the employee has no access group id or when reading the group throws.
        /// </summary>
        private static string RoleOf(Employee e)
        {
            try { return e.AccessGroupId == null ? string.Empty : e.AccessGroup?.Description ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Two or more parts give the first letters of the first two, for example "jan de vries"
        /// gives "JD". One part gives the first two characters, for example "ann" gives "AN" and
        /// "x" gives "X"; a blank name gives a dash.
        /// </summary>
        private static string Initials(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "—";
            string[] parts = name.Split(new[] { ' ', '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 2) return (parts[0].Substring(0, 1) + parts[1].Substring(0, 1)).ToUpperInvariant();
            return name.Substring(0, Math.Min(2, name.Length)).ToUpperInvariant();
        }

        /// <summary>
        /// Takes the first part split on space, dot, underscore or dash and capitalizes its first
        /// letter, for example "anna-lee" gives "Anna"; a blank name gives an empty string.
        /// </summary>
        private static string FirstName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return string.Empty;
            string first = name.Split(new[] { ' ', '.', '_', '-' }, StringSplitOptions.RemoveEmptyEntries)[0];
            return char.ToUpperInvariant(first[0]) + (first.Length > 1 ? first.Substring(1) : string.Empty);
        }
    }
}
