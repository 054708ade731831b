/*
 * Opens records, routes hardware and network input into the window, shows toast notifications and
 * runs the top-bar search. Members, employees, invoices and leads open either as tabs, added to a
 * canvas view that is created on first use and then reached through _vm.Navigate, or in separate
 * windows built around a record view. Only non-modal member windows are kept in _memberWindows by
 * member id, so they can be reused. Card readers, the fingerprint reader and the UDP listener get
 * delegates that call back into these open methods and the check-in screen. The Club Assist menu
 * item, the access-mode dialog and SupportAgent share the current access mode, and the item's
 * subtitle is rebuilt after every change.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;
using Drabezo.TorveNo.Logon;
using TorveNo.Helpers;
using Drabezo.Utilities.General;
using MahApps.Metro.IconPacks;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace TorveNo
{
    /// <summary>Hoofdvenster + main shell — navigatie, hoofdscherm, tabbladen.</summary>
    public partial class MainWindow : Window
    {
        /// <summary>Actierij (nog zonder agent): bestaand Club-Assist-item bijwerken met
        /// de persoonlijke ID en het huidige toegangsniveau.</summary>
        private void RefreshSupportItem()
        {
            // Searches the top tabs in order for the "CLUBASSIST" item and stops at the first one
            // found. With no view model or no such item, the method does nothing.
            TopMenuItemVm item = null;
            if (_vm != null)
                foreach (var tab in _vm.TopTabs)
                {
                    item = tab.Find("CLUBASSIST");
                    if (item != null)
                        break;
                }

            if (item == null)
                return;

            // Example: mode 3 with a formatted ID "123" gives the "always allowed" short label
            // followed by " · ID 123". An empty ID leaves only the label.
            string id = WorkstationRegistry.FormatSupportId(WorkstationRegistry.SupportId);
            item.Subtitle = ShortAccessModeText(SupportAgent.AccessMode) + (id.Length > 0 ? " · ID " + id : string.Empty);
        }

        /// <summary>
        /// Only modes 2 and 3 have their own label. Every other value, including any unknown code,
        /// falls back to the "no access" label.
        /// </summary>
        private static string ShortAccessModeText(int aMode)
        {
            switch (aMode)
            {
                case 2:  return T.Or("lblaccessaskshort", "Met goedkeuring");
                case 3:  return T.Or("lblaccessalwaysshort", "Altijd toegestaan");
                default: return T.Or("lblaccessnoneshort", "Geen toegang");
            }
        }

        /// <summary>Club Assist openen, vanuit het medewerker­menu onder aan het wegdraaibord.</summary>
        private void OpenClubAssist()
        {
            // At most one of install and unchangeable is set. The dialog gets an install action
            // only when nobody is watching and MayHandOverToAgent allows it; otherwise it gets a
            // text explaining why ClubAssist cannot be changed.
            string id = WorkstationRegistry.FormatSupportId(WorkstationRegistry.SupportId);
            Func<string> install = null;
            string unchangeable = string.Empty;

            if (ClubAssistWatch.IsBeingWatched)
                unchangeable = T.Or("lblagentwatched", "Er kijkt nu iemand mee op deze pc. De Windows-vraag om toestemming (UAC) kan enkel ter plaatse beantwoord worden, dus installeer de service pas na de sessie.");
            else if (!MayHandOverToAgent())
                unchangeable = T.Or("lblagentotherdb", "ClubAssist kan hier niet aangepast worden: deze sessie draait op de databank van een andere club.");
            else
                install = () =>
                    {
                        // Club id 0 is used when there is no connected user or club. The lambda
                        // returns null on ReturnCodes.Ok and the agent's message in all other
                        // cases.
                        var ret = SupportAgent.InstallService(_connectedUser, _connectedUser?.CurrentClub?.Id ?? 0);
                        return ret.ReturnCode == ReturnCodes.Ok ? null : ret.Message;
                    };

            var win = new AccessModeWindow(this, SupportAgent.AccessMode,
                "Club Assist" + (id.Length > 0 ? " · ID " + id : string.Empty),
                SupportAgent.IsServiceInstalled, install, unchangeable);
            // A cancelled dialog or a chosen mode of zero or less leaves the access mode
            // unchanged.
            if (win.ShowDialog() == true && win.ChosenMode > 0)
                ChooseAccessMode(win.ChosenMode);
        }

        /// <summary>Toegangsniveau instellen vanuit de actierij — geldt voor iedere club op
        /// dit station. Externe toegang uit komt er enkel als niemand meekijkt: anders kan het
        /// niet meer teruggezet worden van op afstand.</summary>
        private void ChooseAccessMode(int aMode)
        {
            // Choosing the current mode again only refreshes the subtitle and skips the agent
            // call. Choosing ModeNone again still takes the full path, including the confirmation
            // while someone is watching.
            if (aMode == SupportAgent.AccessMode && aMode != SupportAgent.ModeNone)
            {
                RefreshSupportItem();
                return;
            }

            // Both values are read once, before the call. The same snapshot therefore decides the
            // elevation flag and the closing info message.
            bool handOver = MayHandOverToAgent();
            bool watched = ClubAssistWatch.IsBeingWatched;
            // Turning access off while someone is watching needs an explicit yes. Declining
            // returns before anything is changed.
            if (watched && aMode == SupportAgent.ModeNone
                && !MessageDialog.Ask(this, T.Or("msgaccessoffwhilewatched", "Er kijkt nu iemand mee op deze pc. Externe toegang uitzetten kan daarna niet meer van op afstand teruggezet worden. Toch uitzetten?")))
                return;

            // The wait cursor covers the synchronous agent call. The finally block resets the
            // cursor even if SetAccessMode throws.
            Cursor = Cursors.Wait;
            ReturnModel ret;
            try
            {
                // Elevation is requested only when nobody is watching, in line with the dialog
                // text that a UAC prompt can only be answered at the machine itself.
                ret = SupportAgent.SetAccessMode(_connectedUser, _connectedUser?.CurrentClub?.Id ?? 0,
                    aMode, handOver, aElevate: !watched);
            }
            finally
            {
                Cursor = null;
            }

            // The subtitle is refreshed before the result is checked, so it reflects
            // SupportAgent.AccessMode after both a successful and a failed call.
            RefreshSupportItem();

            if (ret.ReturnCode != ReturnCodes.Ok)
            {
                MessageDialog.Warn(this, ret.Message);
                return;
            }

            // After a successful call without hand-over, any mode other than ModeNone was only
            // stored for this PC, and the user is told so.
            if (!handOver && aMode != SupportAgent.ModeNone)
                MessageDialog.Info(this, T.Or("msgclubassistmodeotherdb", "De keuze is bewaard voor deze pc. ClubAssist zelf is niet aangepast: deze sessie draait op de databank van een andere club."));
        }

        /// <summary>Bar vooraan in de taakbalk — open het ClubDesk-scherm, of start ClubDesk eerst.</summary>
        private void OnBarAction()
        {
            try
            {
                // If ClubDesk is already running, its main window is brought forward and no second
                // instance is started. Any exception on either path is only logged under the "Bar"
                // tag.
                Process desk = Bartender.RunningClubDesk();
                if (desk != null)
                {
                    SetForegroundWindow(desk.MainWindowHandle);
                    return;
                }

                StartBartender();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bar-actie: " + ex.Message, "Bar");
            }
        }

        /// <summary>
        /// Built on first access and kept for the window's lifetime. Its NotAvailable text is shown
        /// as the main notice with the "not available yet" suffix.
        /// </summary>
        private InvoicesCanvasView Invoices
        {
            get
            {
                if (_invoices == null)
                {
                    _invoices = new InvoicesCanvasView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _invoices.NotAvailable += text => { _vm.Notice = text + ": " + T.Get("msgNotAvailableYet"); };
                }
                return _invoices;
            }
        }

        /// <summary>
        /// Same create-on-first-use pattern as Invoices, for the member canvas.
        /// </summary>
        private MembersCanvasView Members
        {
            get
            {
                if (_members == null)
                {
                    _members = new MembersCanvasView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _members.NotAvailable += text => { _vm.Notice = text + ": " + T.Get("msgNotAvailableYet"); };
                }
                return _members;
            }
        }

        /// <summary>
        /// The member is added to the canvas before navigating, so the maintenance screen already
        /// holds it. aList is passed along as the navigation list.
        /// </summary>
        private void OpenMember(int aMemberId, List<int> aList)
        {
            Members.AddMember(aMemberId, aList);
            _vm.Navigate("MAINTAINMEMBER");
        }

        private void OpenNewMember()
        {
            // A null id adds a new, empty member record. NewMemberTab later finds that record
            // again with Find(null).
            Members.AddMember(null, null);
            _vm.Navigate("MAINTAINMEMBER");
        }

        /// <summary>Open een lid in een eigen, modaal venster.</summary>
        private void OpenMemberWindow(int aMemberId, List<int> aList)
        {
            // Callers that give no mode get a modal window.
            OpenMemberWindow(aMemberId, aList, true);
        }

        /// <summary>Niet-modaal staat een lid hoogstens één keer open: staat het venster al
        /// open, dan wordt dat naar voren gebracht.</summary>
        private void OpenMemberWindow(int aMemberId, List<int> aList, bool aModal)
        {
            // Only non-modal requests reuse an open window. A modal request for a member already
            // open non-modally creates a second window. A minimized window is restored before it
            // is activated.
            if (!aModal && _memberWindows.TryGetValue(aMemberId, out var open))
            {
                if (open.WindowState == WindowState.Minimized)
                    open.WindowState = WindowState.Normal;
                open.Activate();
                return;
            }

            var view = new MemberView(_connectedUser, (Application.Current as App)?.ClientSettings);
            // If the record fails to load, no window is created.
            if (!view.Vm.Load(aMemberId))
                return;

            view.Vm.SetNavigationList(aList);
            view.NotAvailable += text => { MessageDialog.Info(Window.GetWindow(view), text + ": " + T.Get("msgNotAvailableYet")); };

            var win = new Window
            {
                Title = view.Vm.WindowTitle, Width = 1280, Height = 900,
                WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = this, ShowInTaskbar = false,
                Background = (Brush)FindResource("Bg"),
                Content = new System.Windows.Controls.Border { Padding = new Thickness(12, 0, 0, 0), Child = view }
            };
            SetUpMemberWindow(win, view);
            // The title follows the view model, so it updates whenever the record's state changes.
            view.Vm.StateChanged += () => { win.Title = view.Vm.WindowTitle; };
            view.Deleted += () => win.Close();    // record weg → venster sluit
            // Closing is cancelled whenever the view's IRecordTab.CanClose returns false, so the
            // window stays open.
            win.Closing += (s, e) => { if (!(view as IRecordTab).CanClose()) e.Cancel = true; };

            // A modal window blocks here and is never registered in _memberWindows.
            if (aModal)
            {
                win.ShowDialog();
                return;
            }

            // Clearing the owner and showing a taskbar entry makes the window stand on its own, no
            // longer tied to the main window. It is registered until Closed removes it, after
            // which a new request opens a fresh window.
            win.Owner = null;
            win.ShowInTaskbar = true;
            _memberWindows[aMemberId] = win;
            win.Closed += (s, e) => _memberWindows.Remove(aMemberId);
            win.Show();
        }

        private void ConnectCardReaders()
        {
            // With hardware disabled, the router and readers are left untouched.
            if (NoHardware)
                return;

            CardScanRouter router = CardScanRouter.Instance;
            // Each router delegate calls back into this window. ShowCheckIn(false) runs before
            // _checkIn is returned, and a scanned member opens non-modally, so scanning the same
            // card again brings the existing window forward.
            router.CheckInScreen = () => { ShowCheckIn(false); return _checkIn; };
            router.OpenMember = id => OpenMemberWindow(id, null, false);
            router.Bar = () => _bar?.Vm;
            router.BarShown = () => _bar != null && screenHost.Content == _bar;
            // Opens a new member tab, then returns the record added with a null id as a
            // MemberView, or null if it cannot be found or is not that type.
            router.NewMemberTab = () => { OpenNewMember(); return Members.canvas.Find(null)?.Record as MemberView; };
            router.NewLead = () => OpenLead(0, null);
            // Same pattern for leads, using id 0, the id passed to OpenLead.
            router.NewLeadTab = () => { OpenLead(0, null); return Leads.canvas.Find(0)?.Record as LeadView; };
            router.SalesShown = () => _vm?.SelectedModule?.Key == "PageSales";

            CardReaders.Instance.Start(this);
        }

        private static bool NoHardware
        {
            // Hardware is off only when the variable is exactly "1" or the app runs in
            // administration mode. Any other value, or no variable at all, leaves it on.
            get { return Environment.GetEnvironmentVariable("TORVENO_NO_HARDWARE") == "1" || AppStartup.AdministrationMode; }
        }

        private void ConnectFingerPrint()
        {
            if (NoHardware)
                return;

            FingerPrintReader reader = FingerPrintReader.Instance;
            reader.SignInEmployee = SignInEmployee;
            reader.CheckInMember = CheckInByFinger;

            // The check-in screen is ensured first, so a check-out by finger has a screen to act
            // on.
            reader.CheckOutMember = id => { ShowCheckIn(false); _checkIn?.CheckOutFromFinger(id); };
            reader.OpenMember = id => OpenMemberWindow(id, null, false);

            reader.Connect(this);
        }

        private void WireUdpMessages()
        {
            // The settings object is captured once. Every handler reads its values again each time
            // a message arrives.
            ClientSettings settings = (Application.Current as App)?.ClientSettings;
            UdpMessageListener udp = UdpMessageListener.Instance;

            udp.DebitRequest = () => { if (TerminalBridge.Configured) TerminalBridge.Instance.HandleDebitRequest(); };
            udp.ReloadCheckIns = () => { ShowCheckIn(false); _checkIn?.ReloadFromOutside(); };
            udp.BarcodeNotFound = id =>
            {
                int displayId = 0;
                // A failed read counts as display 0. Example: with local display 5, messages for
                // id 5 or id 0 show the unknown-ID screen, while a message for id 7 is ignored.
                try { displayId = settings?.TorveNoDisplayId ?? 0; } catch { }
                if (id == displayId || id == 0)
                    CustomerDisplay.ShowUnknownId();
            };
            udp.CheckInDone = c =>
            {
                // Zonder DisplayId maar met een naam: de zuil op naam opzoeken.
                int displayId = c.DisplayId;
                // The display's description and the message name are both trimmed and compared
                // case-insensitively. The first match wins, and any failure in the lookup leaves
                // the id at 0.
                if (displayId == 0 && !string.IsNullOrEmpty(c.DisplayName))
                {
                    try
                    {
                        var match = _connectedUser.ClientDisplays.OfType<ClientDisplay>()
                            .FirstOrDefault(d => string.Equals((d.Description ?? string.Empty).Trim(), c.DisplayName.Trim(), StringComparison.OrdinalIgnoreCase));
                        if (match != null)
                            displayId = match.Id;
                    }
                    catch { }
                }

                int localDisplayId = 0;
                try { localDisplayId = settings?.TorveNoDisplayId ?? 0; } catch { }
                // The customer display reacts only when it is enabled and the target equals the
                // local id. With no local id set (0), a message that resolves to display 0 also
                // matches.
                if (CustomerDisplay.Enabled && displayId == localDisplayId)
                {
                    CustomerDisplay.ShowPreMember(c.MemberId, c.FullName, c.Message, (CheckInResultType)c.ResultId);
                    ShowCheckIn(false);
                }

                // Setting "1" or "2" makes sure the check-in screen exists and adds the check-in
                // with flag true, and "2" also brings the screen to the front. Any other value
                // adds the check-in with flag false, and only to a screen that already exists.
                string autoShow = settings?.ShowCheckinPictureOnStartup ?? string.Empty;
                if (autoShow == "1" || autoShow == "2")
                {
                    ShowCheckIn(false);
                    _checkIn?.AddRemoteCheckIn(c.MemberId, c.Message, c.ResultId, true, c.PrintReservations);
                    if (autoShow == "2") _checkIn?.BringToFront();
                }
                else
                {
                    _checkIn?.AddRemoteCheckIn(c.MemberId, c.Message, c.ResultId, false, c.PrintReservations);

                    string focusSetting = string.Empty;
                    // The club parameter is read again for each check-in. A failed read counts as
                    // off, and only "1" brings the screen forward.
                    try { focusSetting = _connectedUser.GetParameterValue("checkin_auto_focus", _connectedUser.CurrentClub?.Id ?? 0); }
                    catch { }
                    if (focusSetting == "1") _checkIn?.BringToFront();
                }
            };
            udp.CheckedOut = id => _checkIn?.CheckedOutFromOutside(id);
            // Reprints need the check-in screen, so it is ensured before the sequence is handed
            // over.
            udp.PrintReservations = seq => { ShowCheckIn(false); _checkIn?.CheckInAndPrintReservations(seq); };
            udp.PrintQr = () => CheckInTickets.PrintQr(_connectedUser, settings);
            udp.OpenGateIn = GateController.OpenIn;
            udp.OpenGateOut = GateController.OpenOut;
            // Remote requests to show a member use the same reusable non-modal window as card
            // scans.
            udp.ShowMember = id => OpenMemberWindow(id, null, false);

            // The handlers are always assigned, but the listener is only started outside
            // administration mode.
            if (!AppStartup.AdministrationMode)
                udp.Start();
        }

        private EmployeesCanvasView Employees
        {
            get
            {
                if (_employees == null)
                {
                    _employees = new EmployeesCanvasView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _employees.NotAvailable += text => { _vm.Notice = text + ": " + T.Get("msgNotAvailableYet"); };
                }
                return _employees;
            }
        }

        private void OpenEmployee(int aEmployeeId, List<int> aList)
        {
            // Same add-then-navigate order as OpenMember, using the employee canvas.
            Employees.AddEmployee(aEmployeeId, aList);
            _vm.Navigate("MAINTAINEMP");
        }

        private void OpenEmployeeWindow(int aEmployeeId, List<int> aList)
        {
            // Employee windows are always modal, and no registry of open windows is kept for them.
            var view = new EmployeeView(_connectedUser, (Application.Current as App)?.ClientSettings);
            if (!view.Vm.Load(aEmployeeId))
                return;

            view.Vm.SetNavigationList(aList);
            view.NotAvailable += text => { MessageDialog.Info(Window.GetWindow(view), text + ": " + T.Get("msgNotAvailableYet")); };

            var win = new Window
            {
                Title = T.Or("lblEmployee", "Personeelslid"), Width = 1180, Height = 900,
                WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = this, ShowInTaskbar = false,
                Background = (Brush)FindResource("Bg"),
                Content = new System.Windows.Controls.Border { Padding = new Thickness(12, 0, 0, 0), Child = view }
            };
            // The fixed lblEmployee title is replaced at once with the tab caption and then kept
            // in step with state changes.
            view.Vm.StateChanged += () => { win.Title = view.Vm.TabCaption; };
            win.Title = view.Vm.TabCaption;

            view.Deleted += () => win.Close();
            win.Closing += (s, e) => { if (!(view as IRecordTab).CanClose()) e.Cancel = true; };

            win.ShowDialog();
        }

        private void OpenInvoice(int aInvoiceId, List<int> aList)
        {
            Invoices.AddInvoice(aInvoiceId, aList, null);
            _vm.Navigate("MAINTAININVOICE");
        }

        private void OpenInvoiceWindow(int aInvoiceId, List<int> aList)
        {
            // Invoice windows are modal with a fixed title. The window closes when the record is
            // deleted, and closing is blocked while CanClose returns false.
            var view = new InvoiceView(_connectedUser, (Application.Current as App)?.ClientSettings);
            if (!view.Vm.Load(aInvoiceId))
                return;

            view.Vm.SetNavigationList(aList);
            view.NotAvailable += text => { MessageDialog.Info(Window.GetWindow(view), text + ": " + T.Get("msgNotAvailableYet")); };

            var win = new Window
            {
                Title = T.Get("lblInvoicing"), Icon = AppIcons.Source("Invoices/invoice32.png"), Width = 1240, Height = 860,
                WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = this, ShowInTaskbar = false,
                Background = (Brush)FindResource("Bg"),
                Content = new System.Windows.Controls.Border { Padding = new Thickness(12, 0, 0, 0), Child = view }
            };
            view.Deleted += () => win.Close();
            win.Closing += (s, e) => { if (!(view as IRecordTab).CanClose()) e.Cancel = true; };
            win.ShowDialog();
        }

        private void OpenLead(int aSaleId, List<int> aList)
        {
            // The flag is true only while navigating and adding the sale, and finally clears it
            // even if either step throws. Unlike OpenMember, navigation happens here before the
            // record is added.
            _openingLead = true;
            try
            {
                _vm.Navigate("MAINTAINSALES");
                Leads.AddSale(aSaleId, aList);
            }
            finally
            {
                _openingLead = false;
            }
        }

        /// <summary>Een verkoopkans in een eigen, modaal venster.</summary>
        private void OpenLeadWindow(int aSaleId, List<int> aList)
        {
            var view = new LeadView(_connectedUser, (Application.Current as App)?.ClientSettings);
            if (!view.Vm.Load(aSaleId))
                return;

            view.Vm.SetNavigationList(aList);
            view.NotAvailable += text => { MessageDialog.Info(Window.GetWindow(view), text + ": " + T.Get("msgNotAvailableYet")); };
            // Count changes in the lead refresh the main badges while the window is open.
            view.Vm.CountChanged += () => _vm.RefreshBadges();

            var win = new Window
            {
                Title = T.Get("lblSalesModule"), Icon = SalesIcons.Get("sales32.png"), Width = 1330, Height = 820,
                WindowStartupLocation = WindowStartupLocation.CenterScreen, Owner = this, ShowInTaskbar = false,
                Background = (Brush)FindResource("Bg"),
                Content = new System.Windows.Controls.Border { Padding = new Thickness(12, 0, 0, 0), Child = view }
            };
            // Closing calls CheckChanged but never cancels the close. Once the dialog has
            // returned, the sales dashboard refreshes if it exists.
            win.Closing += (s, e) => view.Vm.CheckChanged();
            win.ShowDialog();
            _salesDashboard?.RefreshAsync();
        }

        private void CloseNotice_Click(object sender, RoutedEventArgs e)
        {
            _vm.Notice = null;
        }

        /// <summary>Meldingskaartje bij het inloggen — klikken opent de ongelezen mail.</summary>
        private void ShowToast(string aTitle, string aSub, string aText)
        {
            // The mail variant passes no action, so its Open button falls back to the mail inbox.
            ShowToastCore(aTitle, aSub, aText, true);
        }

        /// <summary>Gewone melding zonder knop — verdwijnt vanzelf.</summary>
        private void ShowInfoToast(string aTitle, string aSub, string aText)
        {
            ShowToastCore(aTitle, aSub, aText, false);
        }

        /// <summary>Licentiemelding — de knop opent het licentievenster.</summary>
        private void ShowLicenseToast(string aTitle, string aSub, string aText)
        {
            // The license action also recomputes the license date notice after the license window
            // returns.
            ShowToastCore(aTitle, aSub, aText, true, () =>
                {
                    LicenseWindow.ShowFor(this, _connectedUser);
                    SetLicenseDateNotice();
                }, PackIconLucideKind.Key);
        }

        private void ShowToastCore(string aTitle, string aSub, string aText, bool aMail, Action aOpen = null,
            PackIconLucideKind? aIcon = null)
        {
            // aMail sets the text height (54 or 160), the Open button, the default icon and the
            // timeout (15 or 8 seconds), and an explicit icon overrides the default. Example:
            // ShowInfoToast gives height 160, no button, the Info icon and 8 seconds.
            toastTitle.Text = aTitle;
            toastSub.Text = aSub;
            toastText.Text = aText;
            toastText.MaxHeight = aMail ? 54 : 160;
            toastOpen.Visibility = aMail ? Visibility.Visible : Visibility.Collapsed;
            toastIcon.Kind = aIcon ?? (aMail ? PackIconLucideKind.MailOpen : PackIconLucideKind.Info);
            _toastOpen = aOpen;
            toast.Visibility = Visibility.Visible;
            // Stopping and restarting the timer gives a toast that replaces a visible one its full
            // interval.
            _toastTimer.Stop();
            _toastTimer.Interval = TimeSpan.FromSeconds(aMail ? 15 : 8);
            _toastTimer.Start();
        }

        private void HideToast()
        {
            // The timer is stopped so that a pending tick cannot act on a toast that is already
            // hidden.
            _toastTimer.Stop();
            toast.Visibility = Visibility.Collapsed;
        }

        private void ToastClose_Click(object sender, RoutedEventArgs e)
        {
            HideToast();
        }

        private void ToastOpen_Click(object sender, RoutedEventArgs e)
        {
            HideToast();
            // The action is taken and cleared before it runs, so it runs at most once. Without an
            // action, the mail inbox opens.
            var act = _toastOpen;
            _toastOpen = null;
            if (act != null)
                act();
            else
                _vm.Navigate("MAILIN");
        }

        private void Theme_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App)?.ToggleTheme();
            UpdateThemeButton();
        }

        private void UpdateThemeButton()
        {
            // With no App instance the theme counts as dark, which shows the sun icon.
            bool isDark = (Application.Current as App)?.IsDarkTheme ?? true;
            if (icoTheme != null)
                icoTheme.Kind = isDark ? PackIconLucideKind.Sun : PackIconLucideKind.Moon;
        }

        private void CheckInPoint_Click(object sender, RoutedEventArgs e)
        {
            if (_footer == null)
                return;

            // The menu is rebuilt from the footer on every click. In each tuple, Item1 is the
            // point id, Item2 the label and Item3 whether it is checked, and id is copied per
            // iteration for the click handler. An empty list opens no menu.
            var menu = new ContextMenu { PlacementTarget = btnCheckInPoint, Placement = System.Windows.Controls.Primitives.PlacementMode.Top };
            foreach (var point in _footer.CheckInPoints())
            {
                int id = point.Item1;
                var item = new MenuItem { Header = point.Item2, IsCheckable = true, IsChecked = point.Item3 };
                item.Click += (s, args) => { _footer.ChooseCheckInPoint(id); _checkIn?.RefreshAccess(); };
                menu.Items.Add(item);
            }
            if (menu.Items.Count > 0)
                menu.IsOpen = true;
        }

        private void Database_Click(object sender, RoutedEventArgs e)
        {
            if (_connectedUser == null)
                return;

            // The button toggles the popup, and each opening builds a new panel with the current
            // connection text.
            if (dbPopup.IsOpen)
            {
                dbPopup.IsOpen = false;
                return;
            }
            dbPopup.Child = new DatabaseInfoPanel(_connectedUser, _footer?.ConnectionText);
            dbPopup.IsOpen = true;
        }

        private void Dashboard_Click(object sender, RoutedEventArgs e)
        {
            if (_footer != null)
            {
                // In link mode a click opens the trend window. Otherwise it advances the footer
                // dashboard.
                if (_footer.DashboardIsLink)
                {
                    // Link: de trendgrafiek van het aantal actieve leden openen.
                    ActiveMembersTrendWindow.Open(this, _connectedUser);
                    return;
                }
                _footer.Next();
            }
        }

        private void Dashboard_DoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double click always advances the footer, even in link mode.
            _footer?.Next();
        }

        private void FocusSearch_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The checks run in order: a locked login screen takes the search focus; F4 held down
            // on a focused ComboBox toggles its drop-down; users who are not signed in get
            // nothing; an open, focused search closes; and in every other case the navigation
            // search opens.
            if (_loginView != null && _vm.IsLocked)
            {
                _loginView.FocusSearch();
                return;
            }

            if (Keyboard.IsKeyDown(Key.F4) && Keyboard.FocusedElement is ComboBox cmb)
            {
                cmb.IsDropDownOpen = !cmb.IsDropDownOpen;
                return;
            }

            if (!(_vm?.IsSignedIn ?? false))
                return;

            if (searchPopup.IsOpen && txtSearch.IsKeyboardFocused)
                CloseSearch();
            else
                OpenNavSearch();
        }

        private void OpenSearch()
        {
            if (_connectedUser == null)
                return;

            // The panel and its handlers are created once. Each later call re-filters it with the
            // current text and opens the popup.
            if (_searchPanel == null)
            {
                _searchPanel = new GlobalSearchPanel(_connectedUser);
                _searchPanel.MemberPicked += id => { CloseSearch(); OpenMember(id, null); };
                _searchPanel.AdvancedSearch += q =>
                {
                    CloseSearch();
                    _vm.Navigate("SEARCHMEMBER");
                    // The text is passed to the member search only when that screen is cached in
                    // _screens as a MemberSearchView.
                    if (_screens.TryGetValue("SEARCHMEMBER", out var s) && s is MemberSearchView view)
                        view.SearchByName(q);
                };
                // The screen search asks the navigation model for at most 8 matches.
                _searchPanel.ScreenSource = q => _vm?.Nav?.Search(q, 8);
                // The picked node is queued at Input priority, so it runs after CloseSearch and
                // after the current click has finished, not inside it.
                _searchPanel.ScreenPicked += n => { CloseSearch(); Dispatcher.BeginInvoke(new Action(() => InvokeNode(n, null)), DispatcherPriority.Input); };
                searchPopup.Child = _searchPanel;
            }
            _searchPanel.Filter(txtSearch.Text);
            searchPopup.IsOpen = true;
        }

        private void CloseSearch()
        {
            // Closing also clears the text, keyboard focus and the box's logical focus in its
            // focus scope, and turns navigation peek off.
            searchPopup.IsOpen = false;
            txtSearch.Clear();
            if (txtSearch.IsKeyboardFocused)
                Keyboard.ClearFocus();

            var scope = FocusManager.GetFocusScope(txtSearch);
            if (scope != null && FocusManager.GetFocusedElement(scope) == txtSearch)
                FocusManager.SetFocusedElement(scope, null);

            if (_vm?.Nav != null)
                _vm.Nav.Peek = false;
        }

        private void ReleaseSearch()
        {
            // This only acts when the search box holds keyboard focus or logical focus in its
            // scope. Otherwise it returns without touching anything.
            if (!txtSearch.IsKeyboardFocused
                && !ReferenceEquals(FocusManager.GetFocusedElement(FocusManager.GetFocusScope(txtSearch)), txtSearch))
                return;

            if (txtSearch.IsKeyboardFocused)
                Keyboard.ClearFocus();
            CloseSearch();
        }

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The hint shows only for empty text. Typing opens the popup only while the box has
            // keyboard focus.
            lblSearchHint.Visibility = string.IsNullOrEmpty(txtSearch.Text) ? Visibility.Visible : Visibility.Collapsed;
            if (txtSearch.IsKeyboardFocused)
                OpenSearch();
        }

        private void Search_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            OpenSearch();
        }

        private void Search_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When focus moves into the search panel itself, as IsWithin reports, the popup stays
            // open.
            if (e.NewFocus is DependencyObject d && _searchPanel != null && IsWithin(d, _searchPanel))
                return;

            searchPopup.IsOpen = false;
            if (_vm?.Nav != null)
                _vm.Nav.Peek = false;
        }

        private void Search_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the search and is marked handled. Down or Return opens a closed popup,
            // and the open panel then receives the key, which is marked handled only if HandleKey
            // returns true.
            if (e.Key == Key.Escape)
            {
                CloseSearch();
                e.Handled = true;
                return;
            }

            if (!searchPopup.IsOpen && (e.Key == Key.Down || e.Key == Key.Return))
                OpenSearch();

            if (_searchPanel != null && searchPopup.IsOpen && _searchPanel.HandleKey(e.Key))
                e.Handled = true;
        }

        private void NavNode_Click(object sender, RoutedEventArgs e)
        {
            // Only elements whose DataContext is a NavNodeVm invoke a node, and the clicked
            // element is passed along with it.
            if ((sender as FrameworkElement)?.DataContext is NavNodeVm node)
                InvokeNode(node, sender as FrameworkElement);
        }
    }
}
