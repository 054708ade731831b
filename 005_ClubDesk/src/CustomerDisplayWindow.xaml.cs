/*
 * Drives a WPF customer-facing window that shows a standby screen, a member's check-in result or a
 * running cart, and places itself on a chosen monitor. The constructor applies the ClientDisplay
 * settings and shows the standby view. It hooks window events so PlaceOnScreen runs once the
 * native handle exists and again after loading, and LocationChanged snaps a pinned window back.
 * SetMember, SetRefused and ShowCart each stop the timeout, switch the view through ShowScan, fill
 * it and restart the countdown. When the countdown ends, Timer_Tick returns to standby through
 * ClearClientArea. Texts are looked up in the shown member's language held in _lang, falling back
 * to the application's own language.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;

namespace Club_Desk
{
    public partial class CustomerDisplayWindow : Window
    {
        /// <summary>
        /// Source of parameters, translations, the current club and member data; Param and L
        /// tolerate it being null.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly ClientSettings _settings;
        /// <summary>
        /// Display settings; may be null, in which case ApplyPoint is skipped, the clock never
        /// starts, the timeout stays zero and photos and maximizing stay off.
        /// </summary>
        private readonly ClientDisplay _point;

        /// <summary>
        /// Result-bar colours: BarOk for Success, BarWarn for accepted results other than Success,
        /// BarRefused for refusals.
        /// </summary>
        private static readonly System.Windows.Media.Color BarOk = System.Windows.Media.Color.FromRgb(14, 159, 110);
        private static readonly System.Windows.Media.Color BarWarn = System.Windows.Media.Color.FromRgb(194, 65, 12);
        private static readonly System.Windows.Media.Color BarRefused = System.Windows.Media.Color.FromRgb(200, 30, 30);
        private static readonly System.Windows.Media.Color BarSpecial = System.Windows.Media.Color.FromRgb(28, 100, 242);

        /// <summary>
        /// Countdown ticker: each tick advances _elapsedMs by this interval until the timeout taken
        /// from the screensaver setting is reached.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer
            { Interval = TimeSpan.FromMilliseconds(250) };
        /// <summary>
        /// Refreshes the HH:mm clock label; it is started only in ApplyPoint.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _clock = new System.Windows.Threading.DispatcherTimer
            { Interval = TimeSpan.FromSeconds(15) };
        /// <summary>
        /// Milliseconds counted since the current view was shown; reset by StartTimer and
        /// ClearClientArea.
        /// </summary>
        private int _elapsedMs;
        /// <summary>
        /// Timeout in milliseconds; zero leaves the view up until another call replaces it.
        /// </summary>
        private int _timeOutMs;

        /// <summary>
        /// Whether the result bar may appear at all; ShowScan combines it with each caller's own
        /// request.
        /// </summary>
        private bool _showBar = true;

        /// <summary>
        /// SetWindowPos flags: keep the size, keep the z-order and do not activate, so
        /// repositioning does not take focus.
        /// </summary>
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// Pinned top-left corner for the non-maximized mode; KeepOnScreen moves the window back
        /// there whenever it is moved.
        /// </summary>
        private bool _hasPin;
        private int _pinX;
        private int _pinY;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
            int x, int y, int cx, int cy, uint flags);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        /// <summary>
        /// Mirrors the Win32 RECT layout of four ints in screen pixels; Right and Bottom are
        /// exclusive edges, so width is Right minus Left.
        /// </summary>
        internal struct RECT { public int Left, Top, Right, Bottom; }

        /// <summary>
        /// Enumerates all monitors through user32 and returns their full and work-area rectangles
        /// in enumeration order.
        /// </summary>
        internal static class Monitors
        {
            [DllImport("user32.dll")]
            private static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr clip,
                MonitorEnumProc callback, IntPtr data);

            [DllImport("user32.dll")]
            private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO info);

            private delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdc,
                ref RECT rect, IntPtr data);

            /// <summary>
            /// Sequential layout matching the Win32 MONITORINFO, so the native call can fill it in
            /// place.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            private struct MONITORINFO
            {
                public int cbSize;
                public RECT rcMonitor;
                public RECT rcWork;
                public uint dwFlags;
            }

            /// <summary>
            /// Returns an empty array when enumeration throws, which makes PlaceOnScreen give up
            /// instead of positioning.
            /// </summary>
            public static Monitor[] All()
            {
                var lList = new List<Monitor>();
                try
                {
                    EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr m, IntPtr d, ref RECT r, IntPtr p) =>
                    {
                        // cbSize must hold the structure size before GetMonitorInfo is called, or
                        // the call fails.
                        var lInfo = new MONITORINFO { cbSize = Marshal.SizeOf(typeof(MONITORINFO)) };
                        // If GetMonitorInfo fails, the rectangle passed to the callback serves as
                        // both bounds and work area, so the monitor still counts.
                        lList.Add(GetMonitorInfo(m, ref lInfo)
                            ? new Monitor { Bounds = lInfo.rcMonitor, Work = lInfo.rcWork }
                            : new Monitor { Bounds = r, Work = r });
                        // Returning true continues the enumeration with the next monitor.
                        return true;
                    }, IntPtr.Zero);
                }
                catch { }
                return lList.ToArray();
            }
        }

        /// <summary>
        /// Bounds covers the whole monitor; Work excludes the taskbar and other docked bars.
        /// </summary>
        internal struct Monitor { public RECT Bounds, Work; }

        /// <summary>
        /// ApplyPoint runs before ClearClientArea so the standby text and the timeout already come
        /// from the display settings.
        /// </summary>
        public CustomerDisplayWindow(ConnectedUser aUser, ClientSettings aSettings, ClientDisplay aPoint)
        {
            InitializeComponent();
            _user = aUser;
            _settings = aSettings;
            _point = aPoint;
            Title = T.Get("lblCustomerDisplay");

            _timer.Tick += Timer_Tick;

            if (_point != null)
                ApplyPoint();

            ClearClientArea();

            if (!App.UiPreview)
            {
                // SourceInitialized is the first moment the native handle exists; the second call
                // at Loaded priority places the window again after layout has run.
                SourceInitialized += (s, e) => PlaceOnScreen();
                Loaded += (s, e) =>
                    Dispatcher.BeginInvoke(new Action(PlaceOnScreen), System.Windows.Threading.DispatcherPriority.Loaded);
                // Every move of a pinned window is undone by KeepOnScreen.
                LocationChanged += (s, e) => KeepOnScreen();
            }

            // Both timers are stopped on close so no tick touches the closed window.
            Closed += (s, e) => { _timer.Stop(); _clock.Stop(); };
        }

        /// <summary>
        /// Reads a parameter for the current club, using club id 0 when no club is set. A null
        /// user, a null value or any exception all become an empty string, so callers can compare
        /// against "1" directly.
        /// </summary>
        private string Param(string aName)
        {
            try
            {
                return _user?.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Returns the translation in _lang when one is set and the result is non-empty and differs
        /// from the id itself, compared case-insensitively, since an unchanged id means no
        /// translation exists. Otherwise, or on any exception, T.Get gives the own-language text.
        /// </summary>
        private string L(string aId)
        {
            // Teksten in de taal van het getoonde lid; T.Get kent alleen de eigen taal.
            if (!string.IsNullOrEmpty(_lang) && _user != null)
            {
                try
                {
                    string lText = _user.LanguageResources.Translate(aId, _lang);
                    if (!string.IsNullOrEmpty(lText) &&
                        !string.Equals(lText, aId, StringComparison.OrdinalIgnoreCase))
                        return lText;
                }
                catch { }
            }
            return T.Get(aId);
        }

        private void ApplyPoint()
        {
            // Maximize selects a borderless, non-resizable window; otherwise the window is
            // bordered with a resize grip.
            WindowStyle = _point.Maximize ? WindowStyle.None : WindowStyle.SingleBorderWindow;
            ResizeMode = _point.Maximize ? ResizeMode.NoResize : ResizeMode.CanResizeWithGrip;
            ShowInTaskbar = !_point.HideTaskbar;

            try
            {
                if (_point.HasImage)
                {
                    imgBackground.Source = FullImage(_point.ImageRaw);
                    // The background and its shade share visibility, so a failed image decode
                    // hides both.
                    imgBackground.Visibility = imgBackground.Source != null ? Visibility.Visible : Visibility.Collapsed;
                    standbyShade.Visibility = imgBackground.Visibility;
                }
            }
            catch (Exception exc)
            {
                DebugLog.Warn($"klantenscherm: achtergrond laden mislukt: {exc.Message}", "CustomerDisplay");
            }

            _showBar = _point.ShowStatus;
            // Negative screensaver values count as zero, which disables the timeout; for example
            // 10 gives 10000 ms.
            _timeOutMs = Math.Max(0, _point.Screensavertimer) * 1000;

            try
            {
                // Club name and logo; any failure here only hides the logo tile.
                lblClub.Text = _user.CurrentClub?.Description ?? string.Empty;
                imgClubLogo.Source = _user.CurrentClub != null && _user.CurrentClub.HasImage
                    ? FullImage(_user.CurrentClub.ImageRaw) : null;
                logoTile.Visibility = imgClubLogo.Source != null ? Visibility.Visible : Visibility.Collapsed;
            }
            catch { logoTile.Visibility = Visibility.Collapsed; }

            // The foreground colour below is read only inside this block, so it is applied only
            // when a font string is set.
            string lFont = _point.Font ?? string.Empty;
            if (lFont.Length > 0)
            {
                // Van het ingestelde lettertype komen alleen de familie en de schuine stand over.
                try
                {
                    // Parses the setting with the System.Drawing font converter.
                    var lFont2 = (System.Drawing.Font)TypeDescriptor
                        .GetConverter(typeof(System.Drawing.Font)).ConvertFromString(lFont);
                    lblStandby.FontFamily = new System.Windows.Media.FontFamily(lFont2.FontFamily.Name);
                    lblStandby.FontStyle = lFont2.Italic ? FontStyles.Italic : FontStyles.Normal;
                }
                catch (Exception exc)
                {
                    DebugLog.Warn($"klantenscherm: lettertype '{lFont}' onleesbaar: {exc.Message}", "CustomerDisplay");
                }

                // Alleen een voldoende lichte voorgrondkleur wordt overgenomen; anders blijft de
                // kleur van het thema staan.
                try
                {
                    string lFore = _point.ForeColor ?? string.Empty;
                    if (lFore.Length > 0)
                    {
                        var lColor = (System.Drawing.Color)new System.Drawing.ColorConverter().ConvertFromString(lFore);
                        // GetBrightness is the HSL lightness from 0 to 1: RGB(200,200,200) gives
                        // about 0.78 and is applied, while RGB(40,40,40) gives about 0.16 and
                        // keeps the theme colour.
                        if (lColor.GetBrightness() >= 0.45f)
                            lblStandby.Foreground = Freeze(new System.Windows.Media.SolidColorBrush(
                                System.Windows.Media.Color.FromArgb(lColor.A, lColor.R, lColor.G, lColor.B)));
                    }
                }
                catch { }
            }

            // The clock handler is added here, so without display settings the clock label is
            // never filled.
            _clock.Tick += (s, e) => lblClock.Text = DateTime.Now.ToString("HH:mm");
            lblClock.Text = DateTime.Now.ToString("HH:mm");
            _clock.Start();
        }

        /// <summary>
        /// Keeps the surface height in the view's aspect ratio against a base of 1280, limited to
        /// 600..1000. A 1920x1080 view gives 720, and a 1280x1024 view would give 1024 and is
        /// capped at 1000.
        /// </summary>
        private void ViewRoot_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skips collapsed or not yet measured sizes, which would divide by zero.
            if (e.NewSize.Width < 1 || e.NewSize.Height < 1)
                return;

            double lHeight = Math.Max(600, Math.Min(1000, Math.Round(1280 * e.NewSize.Height / e.NewSize.Width)));
            // Only changes of at least one unit are written, so rounding noise does not trigger a
            // new layout pass.
            if (Math.Abs(surface.Height - lHeight) >= 1)
                surface.Height = lHeight;
        }

        /// <summary>
        /// Needs both a native handle and at least one monitor; otherwise it does nothing.
        /// </summary>
        private void PlaceOnScreen()
        {
            var lHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            Monitor[] lAll = Monitors.All();
            if (lHandle == IntPtr.Zero || lAll.Length == 0)
                return;

            // De schermen volgen de telling van Windows, niet die van .NET.
            int? lIndex = CustomerDisplay.ScreenIndex(
                _settings?.ClubDeskClientScreenId ?? -1, Param("checkin_client_display_id"), lAll.Length);

            // ScreenIndex receives the configured screen id (-1 without settings), the club
            // parameter and the monitor count; null means no match.
            if (!lIndex.HasValue)
                DebugLog.Warn($"klantenscherm: scherm niet gevonden, {lAll.Length} scherm(en)", "CustomerDisplay");

            // Without a match the last enumerated monitor is used, for example index 2 of 3
            // monitors.
            Monitor lMonitor = lAll[lIndex ?? lAll.Length - 1];

            // A maximized or minimized window is first restored, so the explicit position and size
            // below apply to a normal window.
            if (WindowState != WindowState.Normal)
                WindowState = WindowState.Normal;

            if (_point != null && _point.Maximize)
            {
                // Covers the whole monitor when the taskbar is hidden, otherwise only its work
                // area. No pin is kept, and KeepOnScreen ignores maximized mode in any case.
                RECT lRect = _point.HideTaskbar ? lMonitor.Bounds : lMonitor.Work;
                _hasPin = false;
                SetWindowPos(lHandle, IntPtr.Zero, lRect.Left, lRect.Top,
                    lRect.Right - lRect.Left, lRect.Bottom - lRect.Top,
                    SWP_NOZORDER | SWP_NOACTIVATE);
            }
            else
            {
                // Pins the window to the monitor's top-left corner without changing its size.
                _pinX = lMonitor.Bounds.Left;
                _pinY = lMonitor.Bounds.Top;
                _hasPin = true;
                MoveTo(_pinX, _pinY);
            }

            // The logged screen number is 1-based.
            DebugLog.Info($"klantenscherm op scherm {(lIndex ?? lAll.Length - 1) + 1} van {lAll.Length} ({lMonitor.Bounds.Left},{lMonitor.Bounds.Top})" +
                          (_point != null && _point.Maximize ? " gemaximaliseerd" : ""), "CustomerDisplay");
        }

        /// <summary>
        /// Re-runs the same placement as on startup.
        /// </summary>
        public void MoveToConfiguredScreen()
        {
            PlaceOnScreen();
        }

        /// <summary>
        /// Compares the native position with the pin and moves back only when they differ, so the
        /// LocationChanged handler stops calling MoveTo once the window sits at the pin.
        /// </summary>
        private void KeepOnScreen()
        {
            if (!_hasPin || WindowState != WindowState.Normal || (_point != null && _point.Maximize))
                return;

            var lHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            RECT lRect;
            if (lHandle == IntPtr.Zero || !GetWindowRect(lHandle, out lRect))
                return;

            if (lRect.Left != _pinX || lRect.Top != _pinY)
                MoveTo(_pinX, _pinY);
        }

        /// <summary>
        /// Moves the top-left corner only; size and z-order are kept and the window is not
        /// activated.
        /// </summary>
        private void MoveTo(int aX, int aY)
        {
            var lHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            if (lHandle != IntPtr.Zero)
                SetWindowPos(lHandle, IntPtr.Zero, aX, aY, 0, 0,
                    SWP_NOSIZE | SWP_NOZORDER | SWP_NOACTIVATE);
        }

        /// <summary>
        /// Success maps to BarOk. Grace period and waiting-for-administration map to BarWarn
        /// explicitly, and every other result maps to BarWarn when IsAccepted holds, else to
        /// BarRefused.
        /// </summary>
        private static System.Windows.Media.Color BarColor(CheckInResultType aResult)
        {
            switch (aResult)
            {
                case CheckInResultType.Success: return BarOk;
                case CheckInResultType.InGracePeriod: case CheckInResultType.WaitingForAdministration: return BarWarn;
                default: return aResult.IsAccepted() ? BarWarn : BarRefused;
            }
        }

        /// <summary>
        /// Success gets its own glyph. Other accepted results share a second glyph, and refusals
        /// get a third, the same one SetMember and SetRefused pass for a refusal.
        /// </summary>
        private static string BarIcon(CheckInResultType aResult)
        {
            switch (aResult)
            {
                case CheckInResultType.Success: return "\uE668";
                default: return aResult.IsAccepted() ? "\uF083" : "\uF08C";
            }
        }

        private void SetBar(System.Windows.Media.Color aColor, string aIcon, string aTitle, string aSub)
        {
            // The brush is frozen because it never changes afterwards.
            resultBar.Background = Freeze(new System.Windows.Media.SolidColorBrush(aColor));
            icoResult.Text = aIcon;
            lblResultTitle.Text = aTitle ?? string.Empty;
            lblResultSub.Text = aSub ?? string.Empty;
            // An empty or null subtitle collapses its line so the title stands alone.
            lblResultSub.Visibility = string.IsNullOrEmpty(aSub) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Returns to standby by stopping the countdown and dropping the member language before L,
        /// so the scan hint is in the own language. It also empties the cost list, the cart and the
        /// photo, so nothing of the last customer remains.
        /// </summary>
        public void ClearClientArea()
        {
            _timer.Stop();
            _lang = null;
            _elapsedMs = 0;
            timeOutScale.ScaleX = 1;
            timeOutStrip.Visibility = Visibility.Hidden;

            lblStandby.Text = _point?.StandbyText ?? string.Empty;
            lblStandbySub.Text = L("lblCdScanHint");
            standby.Visibility = Visibility.Visible;
            scan.Visibility = Visibility.Collapsed;
            lstCosts.ItemsSource = null;
            cartItems.ItemsSource = null;
            SetPhoto(null, null, false);
        }

        /// <summary>
        /// aCart chooses the cart panel over the member panel, and the result bar appears only when
        /// aBar and _showBar are both true. The bar line, points and costs are hidden or cleared
        /// because SetMember shows them again only when they apply. The 150 ms fade from 35 %
        /// opacity marks each new scan, even when the view was already visible.
        /// </summary>
        private void ShowScan(bool aCart, bool aBar)
        {
            standby.Visibility = Visibility.Collapsed;
            scan.Visibility = Visibility.Visible;
            memberPanel.Visibility = aCart ? Visibility.Collapsed : Visibility.Visible;
            cartPanel.Visibility = aCart ? Visibility.Visible : Visibility.Collapsed;
            resultBar.Visibility = aBar && _showBar ? Visibility.Visible : Visibility.Collapsed;
            barLine.Visibility = Visibility.Collapsed;
            pointsPill.Visibility = Visibility.Collapsed;
            lstCosts.ItemsSource = null;

            var lFade = new System.Windows.Media.Animation.DoubleAnimation(0.35, 1, TimeSpan.FromMilliseconds(150));
            surface.BeginAnimation(OpacityProperty, lFade);
        }

        /// <summary>Taal van de getoonde klant.</summary>
        private string _lang;

        public void SetMember(Member aMember)
        {
            // The timer is stopped first so a running countdown cannot clear the screen while it
            // is being filled; StartTimer at the end begins a fresh one.
            _timer.Stop();
            // A failing language lookup falls back to the own language.
            try { _lang = aMember.LanguageId; } catch { _lang = null; }
            ShowScan(false, true);

            CheckInResultType lResult = aMember.mCheckinResult;
            bool lAccepted = lResult.IsAccepted();

            if (lAccepted)
            {
                lblGreeting.Text = aMember.GetGreeting(false) + "!";
                lblMessage.Text = _point?.MessageText ?? string.Empty;
                // The bar takes its colour and glyph from the result, so an accepted grace-period
                // check-in shows the warning colour.
                SetBar(BarColor(lResult), BarIcon(lResult), L("lblCdCheckedIn"), SubscriptionLine(aMember));
            }
            else
            {
                // Refusal: greet by first name only and refer to the reception.
                lblGreeting.Text = L("lblCdHello").Replace("{0}", FirstName(aMember));
                lblMessage.Text = L("");
                SetBar(BarRefused, "\uF08C",
                    L("lblNoEntrance"), L("msgCdAskReception"));
            }

            // One pill per available cost; with checkin_cost_check_only_1 only the first valid one.
            var lCosts = new List<CostPill>();
            // One try covers all three costs, so an exception on one cost drops that cost and any
            // later ones while keeping those already added.
            try
            {
                if (aMember.Cost1Available) lCosts.Add(CostPill.Make(aMember.Cost1Text, aMember.Cost1Valid, aMember.Cost1InGrace));
                if (aMember.Cost2Available) lCosts.Add(CostPill.Make(aMember.Cost2Text, aMember.Cost2Valid, aMember.Cost2InGrace));
                if (aMember.Cost3Available) lCosts.Add(CostPill.Make(aMember.Cost3Text, aMember.Cost3Valid, aMember.Cost3InGrace));
            }
            catch { }

            // When the parameter is 1 and no cost is valid, all pills stay. Otherwise only the
            // first valid one remains; for example, invalid, valid, valid shows just the second.
            if (Param("checkin_cost_check_only_1") == "1")
            {
                CostPill lFirstValid = lCosts.FirstOrDefault(c => c.Valid);
                if (lFirstValid != null)
                    lCosts = new List<CostPill> { lFirstValid };
            }
            lstCosts.ItemsSource = lCosts;

            try
            {
                // Points appear only for accepted check-ins with member points enabled and a
                // non-zero balance, so negative balances are shown too.
                if (lAccepted && _user.EnableMemberPoints(0) && aMember.Points != 0)
                {
                    lblPoints.Text = "★ " + aMember.Points + " " + ClubUtilities.ResolvePlural(L("lblpoints"), aMember.Points);
                    pointsPill.Visibility = Visibility.Visible;
                }
            }
            catch { }

            // Without a photo, SetPhoto shows the initials tile instead.
            if (_point != null && _point.ShowPicture)
                SetPhoto(MemberPhoto(aMember), Initials(aMember.FullName), true);
            else
                SetPhoto(null, null, false);

            // A bar line appears only when the parameter is 1 and the member has rows in
            // TableItems; errors are logged and the line stays hidden.
            if (Param("checkin_show_baritems") == "1")
            {
                try
                {
                    if (aMember.TableItems.Rows.Count > 0)
                    {
                        lblBar.Text = L("msgCdBarOpen");
                        barLine.Visibility = Visibility.Visible;
                    }
                }
                catch (Exception exc)
                {
                    DebugLog.Warn("klantenscherm: baritems: " + exc.Message, "CustomerDisplay");
                }
            }

            StartTimer();
        }

        /// <summary>Weigering zonder lid: enkel een melding dat het lid aan de balie moet.</summary>
        public void SetRefused(string aFirstName, string aLanguageId)
        {
            _timer.Stop();
            // An empty language id means the own language.
            _lang = string.IsNullOrEmpty(aLanguageId) ? null : aLanguageId;
            ShowScan(false, true);
            // Without a first name, the greeting itself becomes the no-entrance text, which the
            // bar title then repeats.
            lblGreeting.Text = string.IsNullOrWhiteSpace(aFirstName)
                ? L("lblNoEntrance")
                : L("lblCdHello").Replace("{0}", aFirstName.Trim());
            lblMessage.Text = L("");
            SetBar(BarRefused, "\uF08C", L("lblNoEntrance"), L("msgCdAskReception"));
            // The photo is always off because no member is known.
            SetPhoto(null, null, false);
            StartTimer();
        }

        public void ShowCart(IList<CustomerDisplayLine> aLines, decimal aTotal, int aMemberId)
        {
            // An empty or null cart returns to standby only when the cart view is showing, so it
            // never wipes a member's check-in result.
            if (aLines == null || aLines.Count == 0)
            {
                if (ShowingCart)
                    ClearClientArea();
                return;
            }

            _timer.Stop();

            // Photo and language of the member the cart belongs to.
            if (aMemberId <= 0)
                _cartMember = null;
            else if (_cartMember == null || _cartMember.MemberId != aMemberId)
            {
                // The member is loaded only when the id changes, so repeated cart updates for the
                // same member reuse _cartMember. A failed load leaves no member, which means no
                // photo and the own language.
                try { _cartMember = new Member(_user, aMemberId, false, 0); }
                catch { _cartMember = null; }
            }
            try { _lang = _cartMember?.LanguageId; } catch { _lang = null; }

            ShowScan(true, false);
            cartItems.ItemsSource = aLines;
            // Scrolls to the end so the last lines of a long order stay in view.
            cartScroll.ScrollToEnd();
            lblCartTitle.Text = L("lblCdYourOrder");
            lblTotalCaption.Text = L("lblTotal");
            lblTotal.Text = Currency.Fmt(aTotal);

            // The photo needs ShowPicture set and a loaded member; otherwise the frame is hidden.
            ImageSource lPhoto = _point?.ShowPicture == true && _cartMember != null ? MemberPhoto(_cartMember) : null;
            imgCartPhoto.ImageSource = PhotoSquare.Square(lPhoto);
            cartPhotoFrame.Visibility = lPhoto != null ? Visibility.Visible : Visibility.Collapsed;

            // Each cart update restarts the countdown, so the cart stays up while lines keep
            // arriving.
            StartTimer();
        }

        /// <summary>
        /// Caches the member behind the current cart, reused across ShowCart calls with the same
        /// id.
        /// </summary>
        private Member _cartMember;

        /// <summary>
        /// True only while the scan view shows the cart panel rather than the member panel.
        /// </summary>
        public bool ShowingCart { get { return scan.Visibility == Visibility.Visible && cartPanel.Visibility == Visibility.Visible; } }

        /// <summary>
        /// De regel onder de groet: het check-in-bericht bij beperkte beurten, anders het
        /// abonnement met de einddatum.
        /// </summary>
        private string SubscriptionLine(Member aMember)
        {
            try
            {
                // Limited-visit members with a non-empty check-in message get only that message,
                // without subscription or date.
                if (aMember.VisitsLimited != TurnCardType.None && !string.IsNullOrWhiteSpace(aMember.CheckInMessage))
                    return aMember.CheckInMessage.Trim();
            }
            catch { }

            string lLine = string.Empty;
            try { lLine = (aMember.CurrentSub ?? string.Empty).Trim(); } catch { }

            // The expiry date only when the subscription has a real end.
            try
            {
                DateTime lUntil = aMember.SubscriptionValidUntil;
                // Dates in year 2900 or later count as open-ended. The date uses dd/MM/yyyy, where
                // the / follows the current culture's date separator, and is joined to the
                // subscription text with " · ".
                if (lUntil > DateTime.MinValue && lUntil.Year < 2900)
                {
                    string lDate = L("lblCheckInValidUntilShort").Replace("{0}", lUntil.ToString("dd/MM/yyyy"));
                    lLine = lLine.Length > 0 ? lLine + " · " + lDate : lDate;
                }
            }
            catch { }

            return lLine;
        }

        /// <summary>
        /// Falls back to the trimmed full name, or an empty string, when Firstname is blank or
        /// throws.
        /// </summary>
        private static string FirstName(Member aMember)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(aMember.Firstname))
                    return aMember.Firstname.Trim();
            }
            catch { }
            return (aMember.FullName ?? string.Empty).Trim();
        }

        /// <summary>
        /// Splits on spaces and hyphens and takes the first letter of the first and the last part,
        /// upper-cased. "xx yy-zz" gives "XZ", a single word gives one letter, and an empty name
        /// gives an empty string.
        /// </summary>
        private static string Initials(string aName)
        {
            string[] lParts = (aName ?? string.Empty).Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (lParts.Length == 0)
                return string.Empty;
            string lResult = lParts[0].Substring(0, 1);
            if (lParts.Length > 1)
                lResult += lParts[lParts.Length - 1].Substring(0, 1);
            return lResult.ToUpperInvariant();
        }

        /// <summary>
        /// Null when the member has no image or reading it fails.
        /// </summary>
        private static ImageSource MemberPhoto(Member aMember)
        {
            try
            {
                return aMember.HasImage ? FullImage(aMember.ImageRaw) : null;
            }
            catch { return null; }
        }

        // The image is cropped to a square for the frame.
        private void SetPhoto(ImageSource aPhoto, string aInitials, bool aShowFrame)
        {
            imgPhoto.ImageSource = PhotoSquare.Square(aPhoto);
            lblInitials.Text = aInitials ?? string.Empty;
            // The initials tile shows whenever there is no photo. The frame shows only when
            // requested and there is a photo or initials to show.
            initialsTile.Visibility = aPhoto == null ? Visibility.Visible : Visibility.Collapsed;
            photoFrame.Visibility = aShowFrame && (aPhoto != null || !string.IsNullOrEmpty(aInitials))
                ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Resets progress to a full strip that stays hidden until the first tick; with no timeout
        /// the timer is not started.
        /// </summary>
        private void StartTimer()
        {
            _elapsedMs = 0;
            timeOutScale.ScaleX = 1;
            timeOutStrip.Visibility = Visibility.Hidden;
            if (_timeOutMs <= 0)
                return;
            _timer.Start();
        }

        /// <summary>
        /// Advances by the timer interval and shrinks the strip in proportion. With a 10000 ms
        /// timeout the first tick scales it to 0.975. The 40th tick returns to standby, because
        /// 9750 + 250 is no longer below 10000.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            timeOutStrip.Visibility = Visibility.Visible;
            int lStep = (int)_timer.Interval.TotalMilliseconds;
            if (_elapsedMs + lStep < _timeOutMs)
            {
                _elapsedMs += lStep;
                timeOutScale.ScaleX = 1 - (double)_elapsedMs / _timeOutMs;
            }
            else
            {
                ClearClientArea();
            }
        }

        /// <summary>
        /// Freezes the brush, making it read-only, and returns it for inline use.
        /// </summary>
        private static System.Windows.Media.Brush Freeze(System.Windows.Media.Brush b) { b.Freeze(); return b; }

        /// <summary>The full image, not the thumbnail, so it does not scale up blurred.</summary>
        private static ImageSource FullImage(byte[] aBytes)
        {
            // Null or empty data gives no image.
            if (aBytes == null || aBytes.Length == 0) return null;
            try
            {
                var lBmp = new BitmapImage();
                using (var lStream = new MemoryStream(aBytes))
                {
                    lBmp.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the stream can be disposed
                    // right after.
                    lBmp.CacheOption = BitmapCacheOption.OnLoad;
                    lBmp.StreamSource = lStream;
                    lBmp.EndInit();
                }
                // Frozen so the bitmap is immutable and can be shared across threads.
                lBmp.Freeze();
                return lBmp;
            }
            catch { return null; }
        }

        /// <summary>
        /// Eén kaart per kost. De geldigheid staat in de kleur van de omlijning: groen geldig,
        /// oranje in respijt, rood ongeldig.
        /// </summary>
        public class CostPill
        {
            public string Text { get; set; }
            public string Mark { get; set; }
            /// <summary>
            /// Read by the checkin_cost_check_only_1 filter in SetMember.
            /// </summary>
            public bool Valid { get; set; }
            public Brush Edge { get; set; }
            public Brush Fill { get; set; }
            public Brush Fore { get; set; }

            /// <summary>
            /// Grace wins over validity, so a cost that is both valid and in grace is marked "!".
            /// Fill uses the colour at alpha 46 of 255. Fore mixes one third colour with two thirds
            /// white through (c + 510) / 3. RGB(239,68,68) gives RGB(249,192,192), and 255 stays
            /// 255, so the byte cast cannot overflow.
            /// </summary>
            public static CostPill Make(string aText, bool aValid, bool aInGrace)
            {
                Color lColor = aInGrace ? Color.FromRgb(245, 158, 11)
                    : aValid ? Color.FromRgb(16, 185, 129) : Color.FromRgb(239, 68, 68);
                return new CostPill
                {
                    Text = aText,
                    Valid = aValid,
                    Mark = aInGrace ? "!" : aValid ? "✓" : "✕",
                    Edge = Freeze(new SolidColorBrush(lColor)),
                    Fill = Freeze(new SolidColorBrush(Color.FromArgb(46, lColor.R, lColor.G, lColor.B))),
                    Fore = Freeze(new SolidColorBrush(Color.FromRgb(
                        (byte)((lColor.R + 510) / 3), (byte)((lColor.G + 510) / 3), (byte)((lColor.B + 510) / 3)))),
                };
            }
        }
    }
}
