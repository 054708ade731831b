/*
 * Builds and runs the main window's menus and the actions behind them: the admin app menu, the
 * top-menu strip, the club-switch submenu, global search, licence checks and the one-time support
 * agent start-up. Menu items are view models whose Tag decides the path: AppMenuAction tags go
 * through RunAppMenu, while other items are dispatched by their upper-case Key in RunTopMenu. A
 * club switch closes open records, changes CurrentClub and the saved DbOwner, checks the new
 * club's licence, and then ApplyClub rebuilds every club-bound view. Most actions open a modal
 * window and then refresh cached data or views only when that window reports a save. Shared state
 * lives in _connectedUser, _vm and the client settings of the running App.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.General;

namespace TorveNo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// De top-menustructuur van het applicatiemenu. Hergebruikt het TopMenuItemVm-model van de flyouts.
        /// </summary>
        private List<TopMenuItemVm> AppMenuItems()
        {
            // Vergelijkingen mogen bij onverwacht data-type/null nooit de hele menubouw doen mislukken.
            bool Gate(Func<bool> f) { try { return f(); } catch { return false; } }
            // Items are collected in order, so the menu shows them in the order of the Add calls
            // below, skipping hidden ones.
            var lItems = new List<TopMenuItemVm>();
            // Adds one item only when aShow is true. The Run delegate travels in the Tag, which is
            // how RunTopMenu recognises app-menu items and sends them to RunAppMenu.
            void Add(bool aShow, string aKey, string aText, string aIcon, Action aRun)
            {
                // Hidden items are never created, so nothing downstream has to filter them out
                // again.
                if (!aShow) return;
                // The key is also the translation key; T.Or falls back to the Dutch text given
                // here. The item's Key carries "APP:", the name the settings page files it under.
                lItems.Add(new TopMenuItemVm { Key = "APP:" + aKey, Text = T.Or(aKey, aText), Glyph = Enum.TryParse(aIcon, out MahApps.Metro.IconPacks.PackIconLucideKind lKind) ? lKind : (MahApps.Metro.IconPacks.PackIconLucideKind?)null, Tag = new AppMenuAction { Icon = aIcon, Run = aRun } });
            }
            // Both the employee and the club are read once and captured by the lambdas below, so
            // the actions use the club that was current when the menu was built.
            var lEmp = _connectedUser?.CurrentEmployee; var lClub = _connectedUser?.CurrentClub;
            // Without a signed-in employee (null or Id 0) or a current club, the menu is returned
            // empty.
            if (lEmp == null || lClub == null || lEmp.Id == 0) return lItems;
            // Gate turns any exception from IsAdministrator into false, so an unreadable flag
            // hides the admin items rather than failing the whole menu.
            bool lAuth = Gate(() => lEmp.IsAdministrator);
            // Lockers appear only when the parameter is exactly "1"; a missing parameter becomes
            // "" and hides them. These two items do not depend on admin rights.
            bool lLocker = ((_connectedUser.GetParameterValue("enable_lockers") ?? "") == "1");
            // Backup is offered unless the backup_device parameter contains NOBACKUP (in any case)
            // or the database server name contains "windows.net". A null server name counts as
            // empty, so the backup stays allowed.
            bool lBackup = !(_connectedUser.GetParameterValue("backup_device") ?? "").ToUpperInvariant().Contains("NOBACKUP")
                           && (_connectedUser.DatabaseServer ?? "").IndexOf("windows.net", StringComparison.OrdinalIgnoreCase) < 0;

            // A club Id above 0 means a single club is active; Id 0 is the Multi-Club view, where
            // club settings and hardware are not offered.
            Add(lAuth && lClub.Id > 0, "lblClubSettings", "Clubinstellingen", "Settings", () => OpenClubSettings());
            Add(lAuth, "lblOpeningHours", "Openingsuren", "Clock", () => new ClubAccessHoursWindow(this, _connectedUser, lClub.Id, false).ShowDialog());
            Add(lAuth, "lblholidays", "Feestdagen", "CalendarX", () => new ClubHolidaysWindow(this, _connectedUser).ShowDialog());
            Add(lAuth && lClub.Id > 0, "lblHardware", "Hardware", "Printer", () => new HardwareWindow(this, _connectedUser).ShowDialog());
            Add(lAuth && lBackup, "mnuBackupDatabase", "Database backup", "DatabaseBackup", () => OpenBackup());
            Add(lLocker, "mnuLockers", "Lockers", "Lock", () => new TopMenuScope { Main = this }.OpenLockers());
            Add(lLocker, "mnuLockerTerminals", "Locker terminals", "TabletSmartphone", () => new LockerTerminalWindow(this, _connectedUser).ShowDialog());
            Add(lAuth, "lblNavWorkstations", "Werkposten", "Monitor", () => new WorkstationsWindow(this, _connectedUser).ShowDialog());
            Add(lAuth, "lblClientLogging", "Logging werkposten", "ScrollText", () => ClientLoggingWindow.ShowSingle(this, _connectedUser));
            Add(lAuth, "mnuDatabaseJobs", "Database Jobs", "CalendarClock", () => new DatabaseJobsWindow(this, _connectedUser).ShowDialog());
            Add(lAuth, "lblNavEmailTemplates", "E-mail- en sms-sjablonen", "Mail", () => EmailTemplatesWindow.Open(this, _connectedUser));
            Add(lAuth, "lblCompanyProfiles", "Bedrijfsprofielen", "Building2", () => new CompanyProfilesWindow(this, _connectedUser).ShowDialog());
            Add(lAuth, "lblresources", "Teksten", "Languages", () => ResourceTextsWindow.Open(this, _connectedUser));
            // The Clubs entry is the reverse case: it appears only for administrators while the
            // Multi-Club view (club Id 0) is active.
            Add(lClub.Id == 0 && lAuth, "lblClubs", "Clubs", "Building2", () => OpenMultiClubs());

            return lItems;
        }

        /// <summary>Klik op het logo: in rail-modus (icoon-sidebar) de sidebar permanent openzetten, anders niks.</summary>
        private void Brand_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not also start a window drag.
            e.Handled = true; // op het merk-bord géén venstersleep starten
            // Does nothing before sign-in or when no navigation model exists.
            if (_vm?.Nav == null || !_vm.IsSignedIn) return;
            // Only the icon rail toggles. When the sidebar is already expanded, a click on the
            // logo changes nothing.
            if (_vm.Nav.IsRail) _vm.Nav.ToggleRail();
        }

        private void RunAppMenu(TopMenuItemVm aItem)
        {
            // Items whose Tag is not an AppMenuAction are ignored here. RunTopMenu handles those
            // by key.
            if (!(aItem?.Tag is AppMenuAction lAct)) return;
            // A failing action is logged under the item's key with the full exception, and the
            // user sees only the message. The error never leaves this method.
            try { lAct.Run(); }
            catch (Exception ex)
            {
                DebugLog.Warn($"{aItem.Key}: {ex}", "Menu");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>
        /// Upgrade naar de volledige client.
        /// </summary>
        private void UpgradeClients()
        {
            // Nothing happens unless the user confirms. The text comes from the translation key
            // msgUpgrade.
            if (!MessageDialog.Ask(this, T.Get("msgUpgrade"))) return;
            // The wait cursor is reset in finally, so it is cleared even when AppUpdate.Run
            // throws. The exception itself still propagates to the caller.
            Cursor = Cursors.Wait;
            try
            {
                // AppUpdate.Run returns text that is written to the debug log under "Upgrade".
                DebugLog.Info(AppUpdate.Run(_connectedUser, ConnectedUser.ClientEdition.Full), "Upgrade");
            }
            finally { Cursor = null; }
        }

        /// <summary>Terug naar de klassieke client.</summary>
        private void DowngradeToClassic()
        {
            // Same flow as UpgradeClients, but with a fixed English prompt and the Classic
            // edition.
            if (!MessageDialog.Ask(this, "Go back to the classic TorveNo?\n\nClub Planner closes and restarts in the classic version. You can switch to the new TorveNo again later.")) return;
            Cursor = Cursors.Wait;
            try
            {
                // Logs whatever AppUpdate.Run reports for the Classic edition, under the same
                // "Upgrade" category as the full upgrade.
                DebugLog.Info(AppUpdate.Run(_connectedUser, ConnectedUser.ClientEdition.Classic), "Upgrade");
            }
            finally { Cursor = null; }
        }

        private void OpenGlobalSearch() { OpenNavSearch(); }

        /// <summary>
        /// Legt de focus in het zoekveld en opent de suggestielijst; staat de sidebar dicht (icoon-rail), dan kijkt ze eerst even mee.
        /// </summary>
        private void OpenNavSearch()
        {
            // Search works only when signed in. A null view model counts as signed out.
            if (!(_vm?.IsSignedIn ?? false)) return;
            // Closes the top menu and the navigation flyout first, so neither popup stays over the
            // search box.
            topMenu.IsOpen = false;
            navFlyout.IsOpen = false;
            // In rail mode, Peek temporarily shows the sidebar so the search box is visible
            // without changing the rail setting.
            if (_vm.Nav.IsRail) _vm.Nav.Peek = true;
            // Focusing is queued at Loaded priority, which runs after pending layout and render
            // work, so the box that Peek just revealed can take focus.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                txtSearch.Focus();
                Keyboard.Focus(txtSearch);
                txtSearch.SelectAll(); // bestaande tekst is meteen overschrijfbaar
                OpenSearch();
            }), DispatcherPriority.Loaded);
        }
        /// <summary>Delegeert naar ShowAccountMenu.</summary>
        private void ShowClubMenu() { ShowAccountMenu(); }

        /// <summary>
        /// Submenu "Clubs" in het account-menu. Niets bij multi_club_type 0 of bij een vergrendelde DbOwner.
        /// Meer dan 2 unieke regio's → submenu per regio, anders een vlakke lijst.
        /// </summary>
        private List<MenuItem> ClubSwitchItems()
        {
            // An empty list means the account menu shows no club entries. Every early return below
            // hands back this list.
            var lItems = new List<MenuItem>();
            var lEmp = _connectedUser?.CurrentEmployee;
            var lClub = _connectedUser?.CurrentClub;
            if (lClub == null) return lItems;
            // Builds one switch entry and checks it when it is the active club. A Club argument
            // gets its logo icon; otherwise a PNG path is used. A click calls SwitchClub with the
            // captured Id.
            MenuItem SwitchClubMenuItem(string aText, int aClubId, string aIconPath, Club aMenuClub)
            {
                var lItem = new MenuItem { Header = aText, IsChecked = lClub.Id == aClubId };
                if (aMenuClub != null) lItem.Icon = ClubLogoIcon(aMenuClub);
                else if (!string.IsNullOrEmpty(aIconPath)) lItem.Icon = new Image { Source = MemberExtrasUi.Png(aIconPath), Width = 16, Height = 16 };
                lItem.Click += (s, e) => SwitchClub(aClubId);
                return lItem;
            }
            // multi_club_type = "0" : geen Multi-Club geconfigureerd → helemaal niets tonen.
            string lMulti; try { lMulti = (_connectedUser.GetParameterValue("multi_club_type", lClub.Id) ?? string.Empty).Trim(); } catch { lMulti = string.Empty; }
            // The parameter is trimmed, so " 0 " also disables the menu. A read error yields "",
            // which keeps the menu.
            if (lMulti == "0") return lItems;
            // vergrendelde DbOwner → geen switchen
            try { if ((Application.Current as App)?.ClientSettings?.DbOwnerLocked >= 0) return lItems; } catch { }
            // Items added through lRoot.Items go into the same lItems list that is returned.
            var lRoot = new { Items = lItems };
            // The Multi-Club row is shown when there is no employee, the employee's OwnerId is 0,
            // or the employee has no club list. If reading these throws, the row stays hidden.
            bool lHasAdminRow = false; try { lHasAdminRow = lEmp == null || lEmp.OwnerId == 0 || lEmp.Clubs == null || lEmp.Clubs.Count == 0; } catch { }
            if (lHasAdminRow)
                lRoot.Items.Add(SwitchClubMenuItem("Multi-Club", 0, "Menu/warehouses.png", null));
            // Only active clubs that the employee may access are listed. With no employee, or an
            // EmployeeId of 0, every active club qualifies.
            var lClubs = new List<Club>();
            try
            {
                foreach (var lVc in _connectedUser.Clubs)
                {
                    // An exception while checking one club skips just that club. An exception from
                    // enumerating the collection is logged and ends the loop.
                    bool lOk; try { lOk = lVc.Active && (lEmp == null || lEmp.EmployeeId == 0 || lEmp.HasClubAccess(lVc.Id)); } catch { lOk = false; }
                    if (lOk) lClubs.Add(lVc);
                }
            }
            catch (Exception ex) { DebugLog.Warn($"clubs: {ex.Message}", "MultiClub"); }
            // Collects the distinct non-empty regions in first-seen order. Clubs without a region
            // take no part in the grouping.
            var lRegions = new List<string>();
            foreach (var lVc in lClubs)
            {
                var lReg = lVc.Region ?? string.Empty;
                if (lReg.Length > 0 && !lRegions.Contains(lReg)) lRegions.Add(lReg);
            }
            // The menu is grouped only above two regions. For example, North, South and East give
            // three submenus, while North and South alone give a flat list.
            if (lRegions.Count > 2)
            {
                // Each region gets a folder-icon header holding its clubs, in the order they
                // appear in lClubs.
                foreach (string lReg in lRegions)
                {
                    var lHeader = new MenuItem { Header = lReg, Icon = new Image { Source = MemberExtrasUi.Png("Menu/reportfolder.png"), Width = 16, Height = 16 } };
                    foreach (var lVc in lClubs) if ((lVc.Region ?? string.Empty) == lReg)
                            lHeader.Items.Add(SwitchClubMenuItem(lVc.Description, lVc.Id, null, lVc));
                    lRoot.Items.Add(lHeader);
                }
                // Clubs without a region are added at top level after the region headers, so they
                // stay reachable in grouped mode.
                foreach (var lVc in lClubs) if (string.IsNullOrEmpty(lVc.Region))
                        lRoot.Items.Add(SwitchClubMenuItem(lVc.Description, lVc.Id, null, lVc));
            }
            else foreach (var lVc in lClubs)
                    lRoot.Items.Add(SwitchClubMenuItem(lVc.Description, lVc.Id, null, lVc));
            return lItems;
        }

        /// <summary>Clublogo als 16×16-icoon voor het clubwissel-menu, met initialen als fallback.</summary>
        private static FrameworkElement ClubLogoIcon(Club aClub)
        {
            // The 16×16 grid is returned at once and first shows the placeholder with the club's
            // initials, so the menu never waits for a logo.
            var lHost = new Grid { Width = 16, Height = 16 };
            var lPlaceholder = new Border
            {
                CornerRadius = new CornerRadius(8),
                Child = new TextBlock { Text = ShellViewModel.ClubInitialsOf(aClub.Description), FontSize = 8, FontWeight = FontWeights.Bold, Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
            };
            // The background is set as a resource reference, so it follows the theme's CardPrimary
            // brush if it changes.
            lPlaceholder.SetResourceReference(Border.BackgroundProperty, "CardPrimary");
            lHost.Children.Add(lPlaceholder);
            // The logo loads on the thread pool. The continuation runs on the synchronisation
            // context captured here, so this method must be called on the UI thread, where it may
            // touch lHost.
            _ = Task.Run(() => ShellViewModel.ClubLogoOf(aClub)).ContinueWith(t =>
            {
                // When the load faults, is cancelled or returns null, the initials placeholder
                // simply stays.
                if (t.Status != TaskStatus.RanToCompletion || t.Result == null) return;
                // Replaces the placeholder with the logo, scaled uniformly with high-quality
                // resampling to fit 16×16.
                lHost.Children.Clear();
                var lImg = new Image { Source = t.Result, Stretch = Stretch.Uniform };
                RenderOptions.SetBitmapScalingMode(lImg, BitmapScalingMode.HighQuality);
                lHost.Children.Add(lImg);
            }, TaskScheduler.FromCurrentSynchronizationContext());
            return lHost;
        }

        /// <summary>
        /// Wisselt de actieve club voor aClubId: 0 = Multi-Club, anders de gekozen vestiging. Open documenten worden eerst
        /// gesloten; lukt dat niet, dan wordt de wissel geannuleerd. Daarna licentie controleren en de weergave herladen.
        /// </summary>
        private void SwitchClub(int aClubId)
        {
            // The previous club is kept so a licence failure further down can restore it.
            var lPrev = _connectedUser.CurrentClub;
            // Choosing the club that is already active does nothing.
            if (lPrev != null && lPrev.Id == aClubId) return; // al die club → geen wissel
            // Geopende documenten zijn aan de actieve club gebonden → sluiten vóór het wisselen; is niet alles te sluiten → wissel geannuleerd.
            foreach (var lCv in new RecordCanvas[] { _members?.canvas, _employees?.canvas, _invoices?.canvas, _leads?.canvas, _salesOrders?.canvas })
                if (lCv != null && !lCv.CloseAll()) return;
            // The subscription maintenance screen can also veto leaving, for example when it has
            // unsaved changes.
            if (!SubscriptionMaintainCanLeave()) return;
            // The selected navigation key is remembered so ApplyClub can return to the same page
            // in the new club.
            string? lKey = _vm != null && _vm.IsSignedIn ? _vm.SelectedItem?.Key : null;
            var lSet = (Application.Current as App)?.ClientSettings;
            // OverrideCursor applies to the whole application until finally clears it, including
            // on the early return below.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Club 0 is the Multi-Club view. A new Club with Id 0 is created and the saved
                // DbOwner becomes 0.
                if (aClubId == 0)
                {
                    if (lSet != null) lSet.DbOwner = 0;
                    _connectedUser.CurrentClub = new Club(_connectedUser, 0);
                }
                else
                {
                    // An Id that is not in the loaded clubs ends the switch before anything has
                    // changed. The cursor is still reset by finally.
                    Club? lClub = _connectedUser.Clubs.FindByClubId(aClubId);
                    if (lClub == null) return;
                    _connectedUser.CurrentClub = lClub;
                    if (lSet != null) lSet.DbOwner = aClubId;
                    // A failed stock refresh is only logged, so the switch still goes ahead.
                    try { _connectedUser.PosItems?.RefreshMultiClubStock(); } catch (Exception ex) { DebugLog.Warn($"stock: {ex.Message}", "MultiClub"); }
                }
            }
            finally { Mouse.OverrideCursor = null; }
            // Na elke wissel: licentie + heartbeat van de nieuwe club, daarna de weergave herladen.
            var lClub2 = _connectedUser.CurrentClub;
            // Reloads the licence state from the club's own key before the checks below read
            // LicenseValid and LicenseExpired.
            lClub2.SetLicense(lClub2.LicenseKey);
            // Only a real club (Id above 0) can be rejected for an invalid licence. The Multi-Club
            // view goes on to the expiry check instead.
            if (lClub2.Id > 0 && !lClub2.LicenseValid)
            {
                MessageDialog.Warn(this, T.Get("msgError"), T.Get("msgInvalidLicense") + Environment.NewLine + Environment.NewLine + "E-Mail: info@vendor.example");
                LicenseWindow.ShowFor(this, _connectedUser);
                // If the licence window did not produce a valid licence, CurrentClub and DbOwner
                // return to the previous club, and the views are not reloaded.
                if (!lClub2.LicenseValid) { _connectedUser.CurrentClub = lPrev!; if (lSet != null && lPrev != null) lSet.DbOwner = lPrev.Id; return; }
            }
            else if (lClub2.LicenseExpired)
            {
                // A heartbeat may bring a renewed licence date, so expiry is checked again after
                // it, and a warning is shown only if the licence is still expired.
                try { lClub2.SendHeartbeat(); } catch (Exception ex) { DebugLog.Warn($"heartbeat: {ex.Message}", "MultiClub"); }
                if (lClub2.LicenseExpired)
                    MessageDialog.Warn(this, T.Get("ttlLicense"), T.Get("msgLicenseExpired", lClub2.Description, lClub2.LicenseDate.ToLongDateString(), "") + Environment.NewLine + "E-Mail: info@vendor.example");
            }
            // Reached for a valid licence or an expired one that was accepted with a warning, so
            // the views reload for the new club.
            ApplyClub(lKey);
        }

        /// <summary>Na een clubwissel: menu's en venstertitel + alle clubgebonden views herladen.</summary>
        private void ApplyClub(string? aKey)
        {
            // Clears the cached quick-pick and roster data so they are read again for the new
            // club.
            _connectedUser.mMemberQuickPick = null;
            _roster = null; ResetSalesCalendar();
            // The remaining steps refresh the menus, the planner, the bar, live check-in, the
            // title, the licence notice and the club-changed handlers, in that order.
            BindShell();                 // top-menu's opnieuw bouwen
            _planner?.Reload();          // agenda van de nieuwe club
            ReloadBar(false);            // registerbalk-tabs
            _checkIn?.RestartLive();     // realtime check-in in huidige club
            _checkIn?.ReloadFromOutside();
            SetApplicationTitle();
            SetLicenseDateNotice();
            OnRuntimeClubChanged();
            // Navigating last returns the user to the page that was open before the switch, once
            // the shell has been rebuilt. An empty key skips this.
            if (!string.IsNullOrEmpty(aKey)) _vm.Navigate(aKey);
        }

        /// <summary>Top-menu "Clubs": Db-profielen + Multi-Club; bij een wijziging de club-weergave herladen.</summary>
        private void OpenMultiClubs()
        {
            // The selected page is captured before the dialog, so the reload can return to it.
            string? lKey = _vm?.SelectedItem?.Key;
            var lWin = new DbProfilesWindow(this, _connectedUser);
            lWin.ShowDialog();
            // Multi-club data is refreshed after every close of the dialog. Its result is one of
            // three reasons to reload the club views.
            bool lNew = DbProfilesWindow.RefreshMultiClubs(_connectedUser);
            // A club change, new multi-club data or a save in the dialog each trigger a full
            // ApplyClub, without restarting the application.
            if (lWin.ClubChanged || lNew || lWin.Saved)
                ApplyClub(lKey); // zonder herstart
        }


        /// <summary>Top-menu "Database backup": venster; vraagt het om af te sluiten → hoofdvenster sluiten.</summary>
        private void OpenBackup()
        {
            var lWin = new ClubBackupWindow(this, _connectedUser, false);
            lWin.ShowDialog();
            // The backup window can ask for the application to close, for example after a restore.
            // Closing the main window does that here.
            if (lWin.CloseApplication) Close();
        }

        /// <summary>Top-menu "Clubinstellingen": venster; na opslaan de kop en de venstertitel verversen.</summary>
        private void OpenClubSettings()
        {
            var lWin = new ClubSettingsWindow(this, _connectedUser);
            lWin.ShowDialog();
            // Cancelling the dialog leaves the header and title as they were.
            if (!lWin.Saved) return;
            _vm.RefreshHeader();
            SetApplicationTitle();
        }

        /// <summary>Top-menu strip → actie per knop.</summary>
        private void RunTopMenu(TopMenuItemVm aItem)
        {
            // App-menu items carry their own action and error handling, so they skip the key
            // switch below.
            if (aItem.Tag is AppMenuAction) { RunAppMenu(aItem); return; }
            try
            {
                // Keys are compared case-sensitively in upper case. An unknown key is only logged
                // by the default case.
                switch (aItem.Key)
                {
                    case "CLUBASSIST":
                        OpenClubAssist();
                        break;
                    case "CHECKLICENSE": // Nieuwe licentie installeren
                        // The licence date notice is refreshed after the check, since a heartbeat
                        // may have changed the date.
                        CheckNewLicense();
                        SetLicenseDateNotice();
                        break;
                    case "LICENSE": // Licentie
                        LicenseWindow.ShowFor(this, _connectedUser);
                        SetLicenseDateNotice();
                        break;
                    case "HELPDESK": // Contacteer Helpdesk
                        Process.Start(new ProcessStartInfo("mailto:support@vendor.example") { UseShellExecute = true });
                        break;
                    case "RELEASENOTES": // Release notes in de taal van de client
                        Process.Start(new ProcessStartInfo(ReleaseAnnouncements.GetPageUrl((Application.Current as App)?.ClientSettings?.Language ?? "NL")) { UseShellExecute = true });
                        break;
                    case "ABOUT":
                        AboutWindow.ShowFor(this, _connectedUser);
                        break;
                    case "UPGRADE": // Upgrade naar volledige gebruikersinterface
                        UpgradeClients();
                        break;
                    case "BACKTOCLASSIC": // Terug naar de klassieke gebruikersinterface
                        DowngradeToClassic();
                        break;
                    case "REPORT": // Een rapport uit het rapportenmenu
                        // The report Id is remembered for the sidebar. A Tag that is not a Report
                        // records Id 0.
                        SidebarCatalog.RememberReport(_connectedUser, (aItem.Tag as Report)?.Id ?? 0);
                        ReportRunner.Show(this, _connectedUser, aItem.Tag as Report, null);
                        break;
                    case "NODEMAINTENANCE4": // Beheer rapporten
                        new ReportsWindow(this, _connectedUser).ShowDialog();
                        // Clearing Reports makes the next access reload them, and the top tabs are
                        // rebuilt with the edited report list.
                        _connectedUser.Reports = null;
                        _vm.RebuildTopTabs(_connectedUser);
                        break;
                    case "LBLSTATUSES": // Ledenstatussen
                        EntityMaintain.Show(this, _connectedUser, _connectedUser.Statusses, aItem.Text);
                        // Runs after the dialog whether or not anything was saved.
                        AfterMemberStatusesSaved();
                        break;
                    case "LBLSTATUSES2": // Factuurstatussen
                        new InvoiceStatusWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLINVOICERELATIONS":
                        new InvoiceRelationWindow(this, _connectedUser).ShowDialog();
                        AfterInvoiceRelationsSaved();
                        break;
                    case "LBLTABLESLAYOUT": // Indeling tafels
                        var lTables = new TablesLayoutWindow(this, _connectedUser);
                        lTables.ShowDialog();
                        if (!lTables.Saved) break;
                        try { _connectedUser.PosTables.Refresh(); } catch (Exception ex) { DebugLog.Warn($"tafels verversen: {ex.Message}", "Pos"); }
                        break;
                    case "LBLGROUPS2": // Abonnementsgroepen
                        // The TorveNo data is refreshed only when the maintenance dialog returns
                        // true. AfterSubscriptionGroupsSaved runs in both cases.
                        if (EntityMaintain.Show(this, _connectedUser, _connectedUser.SubscriptionGroups, aItem.Text))
                        {
                            try { _connectedUser.RefreshMyTorveNo("SUBSCRIPTIONGROUP"); }
                            catch (Exception ex) { DebugLog.Warn($"abonnementsgroepen: mycp: {ex.Message}", "Entity"); }
                        }
                        AfterSubscriptionGroupsSaved();
                        break;
                    case "TABFREEZINGS": // Schorsingsredenen
                        EntityMaintain.Show(this, _connectedUser, _connectedUser.SuspendTypes, aItem.Text);
                        // Tells open member files that the suspension reasons may have changed.
                        MemberFileSignals.RaiseSuspendTypesChanged();
                        break;
                    case "LBLEMPGROUPS": // Werknemersgroepen
                        EntityMaintain.Show(this, _connectedUser, _connectedUser.EmployeeGroups, aItem.Text);
                        break;
                    case "LBLTAGS": // Labels
                        EntityMaintain.Show(this, _connectedUser, _connectedUser.Tags, T.Or("lbltags", "Tags"));
                        break;
                    case "LBLEQUIPMENT":
                        // Gecachte set loslaten zodat een verse instantie wordt geladen.
                        _connectedUser.Equipments = null;
                        EntityMaintain.Show(this, _connectedUser, _connectedUser.Equipments, T.Or("lblmaterial", "Materiaal"));
                        break;
                    case "LBLCATEGORIES": // Categorieën
                        var lCategories = _connectedUser.PlannerCategories;
                        // Categories get their own column layout and a validation callback, both
                        // bound to the same collection instance.
                        EntityMaintain.Show(this, _connectedUser, lCategories, T.Or("lblcategories", "Categorieën"),
                            g => EntityMaintain.CategoryColumns(g, lCategories),
                            lCategories.Validate);
                        break;
                    case "LBLREVENUEGROUPS": // Omzetgroepen
                        EntityMaintain.Show(this, _connectedUser, _connectedUser.RevenueGroups, aItem.Text);
                        break;
                    case "LBLTABLES": // Tafels
                        EntityMaintain.Show(this, _connectedUser, _connectedUser.PosTables, aItem.Text);
                        break;
                    case "NODEMAINTENANCE2": // Artikelgroepen en artikels
                        new PosArticleWindow(this, _connectedUser, 0).ShowDialog();
                        break;
                    case "LBLARRANGEMENTS": // Arrangementen
                        new MultiActivityWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "NODEMAINTENANCE": // Activiteitenprogramma
                        var lProgram = new ActivityProgramWindow(this, _connectedUser, 0);
                        lProgram.ShowDialog();
                        // Only a saved programme reloads the planner.
                        if (lProgram.Saved) _planner?.Reload();
                        break;
                    case "LBLMAINTAINPAYMETHODS": // Betaalmethodes
                        var lPayMeths = new PayMethodWindow(this, _connectedUser);
                        lPayMeths.ShowDialog();
                        // Saved payment methods refresh the bar's payment options.
                        if (lPayMeths.Saved) ReloadBarPayMethods();
                        break;
                    case "LBLSTOCK": // Voorraad
                        BarStockWindow.Open(this, _connectedUser);
                        break;
                    case "LBLBARGROUP":
                        new BarGroupWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLLOCATION":
                        new BarRoomWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "NODELAYOUT": // Indeling
                        var lLayout = new BarLayoutWindow(this, _connectedUser);
                        lLayout.ShowDialog();
                        // A saved layout reloads the bar tabs with the same call ApplyClub uses.
                        if (lLayout.Saved) ReloadBar(false);
                        break;
                    case "LBLBALANCE":
                        new PosBalanceWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLORDERS":
                        new OrdersWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "MNUSETTINGS3":
                        OpenPosSettings();
                        break;
                    case "SHOPMASTER":
                        new ShopMasterWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "MNUMONTHLYCLOSING": // Maandafsluiting POS
                        new MonthlyClosingWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLCOUPONS": // Couponstypes beheren
                        new CouponWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLVOUCHERS": // Waardebonstypes beheren
                        new VoucherWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLOPTIONS": // Abonnementstypes
                        var lOpts = new SubscriptionOptionMaintainWindow(this, _connectedUser);
                        lOpts.ShowDialog();
                        // AfterSubscriptionOptionsSaved runs only after a save.
                        if (!lOpts.Saved) break;
                        AfterSubscriptionOptionsSaved();
                        break;
                    case "MNUAUTOSUBS":
                        AutoExtendSubscriptionsRunner.Run(this, _connectedUser);
                        break;
                    case "MAINTAINSUBS":
                        OpenSubscriptionMaintain();
                        break;
                    case "LBLROOMS": // Zalen
                        new RoomWindow(this, _connectedUser).ShowDialog();
                        // Cached rooms are dropped before the reload so the planner shows the
                        // edited rooms. This happens after every close of the dialog.
                        _planner?.ForgetResources();
                        _planner?.Reload();
                        break;
                    case "LBLGROUPS": // Activiteitengroepen
                        var lPgs = new ProgramGroupWindow(this, _connectedUser);
                        lPgs.ShowDialog();
                        if (lPgs.Saved) _planner?.Reload();
                        break;
                    case "LBLAUTHORISATIONGROUPS":
                        new AuthorisationGroupWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "TABCUSTOMERDISPLAY": // Klantenbeeldscherm
                        new ClientDisplayWindow(this, _connectedUser).ShowDialog();
                        AfterClientDisplays();
                        break;
                    case "MNUIDCARDS":
                        new IdCardSettingsWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "MNUSETTINGS4": // Ledeninstellingen
                        var lMemcfg = new MemberSettingsWindow(this, _connectedUser, false);
                        lMemcfg.ShowDialog();
                        if (!lMemcfg.Saved) break;
                        AfterMemberSettingsSaved();
                        break;
                    case "LBLDOCUMENTS":
                        new DocumentMaintainWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLTESTTYPE":
                        var lTestTypes = new TestTypeWindow(this, _connectedUser);
                        lTestTypes.ShowDialog();
                        // Top tabs are rebuilt only when the test types were saved and a fit-test
                        // label is set. Open member files are told about every save.
                        if (lTestTypes.Saved && !string.IsNullOrEmpty(lTestTypes.FitTestLabel)) _vm.RebuildTopTabs(_connectedUser);
                        if (!lTestTypes.Saved) break;
                        MemberFileSignals.RaiseTestTypesChanged();
                        break;
                    case "LBLACTIONS":
                        var lActions = new SubscriptionActionWindow(this, _connectedUser);
                        lActions.ShowDialog();
                        if (!lActions.Saved) break;
                        AfterSubscriptionActionsSaved();
                        break;
                    case "LBLPROCESSSTEPS": // Verkoop → Beheer → Fases
                        new SalesStepsWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "LBLSALESSOURCES": // Verkoop → Beheer → Bronnen
                        new SalesConfigItemWindow(this, _connectedUser, ConfigItemType.Source).ShowDialog();
                        break;
                    case "LBLSALESREASONNOTSIGNIN": // Verkoop → Beheer → Redenen niet ondertekend
                        new SalesConfigItemWindow(this, _connectedUser, ConfigItemType.ReasonNotSignIn).ShowDialog();
                        break;
                    case "LBLSALESEXITMETHOD":
                        new SalesConfigItemWindow(this, _connectedUser, ConfigItemType.MethodOfExit).ShowDialog();
                        break;
                    case "LBLSALESEXITCALLSCRIPT":
                        new SalesConfigItemWindow(this, _connectedUser, ConfigItemType.CallScriptSignOut).ShowDialog();
                        break;
                    case "MNUSETTINGS5": // Werknemersinstellingen
                        new EmployeeSettingsWindow(this, _connectedUser, null).ShowDialog();
                        break;
                    case "MNUIMPORTMEMBERS": // Leden importeren
                        new ImportMembersWindow(this, _connectedUser).ShowDialog();
                        break;
                    case "SUPPORTCENTER":
                        SupportCentreWindow.ShowSingle(_connectedUser);
                        break;
                    default:
                        DebugLog.Warn($"top menu: no action for {aItem.Key}", "Menu");
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from any action here are shown to the user but not logged, unlike in
                // RunAppMenu.
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>Heartbeat versturen voor de huidige club; een nieuwe licentie melden of een beschikbare upgrade installeren.</summary>
        private void CheckNewLicense()
        {
            // Without a current club there is nothing to check.
            var lClub = _connectedUser?.CurrentClub;
            if (lClub == null) return;
            Cursor = Cursors.Wait;
            ClubInfoReturn lRes;
            // The cursor is reset in finally. An exception from SendHeartbeat still propagates,
            // and RunTopMenu shows it as a warning.
            try { lRes = lClub.SendHeartbeat(); }
            finally { Cursor = null; }
            DebugLog.Info("CheckNewLicense: " + lRes, "License");
            // A new licence date shows a message, and a pushed upgrade is installed at once as the
            // full edition. Other results are only logged.
            if (lRes == ClubInfoReturn.LicenseDateChanged)
                MessageDialog.Info(this, T.Get("msgNewLicenseInstallled"));
            else if (lRes == ClubInfoReturn.UpgradePushed)
                DebugLog.Info(AppUpdate.Run(_connectedUser, ConnectedUser.ClientEdition.Full), "License");
        }

        /// <summary>Met vier of meer opstartargumenten alleen aan de agent uitlenen als de connectie overeenkomt met de opgeslagen ClubAssist-connectie.</summary>
        private bool MayHandOverToAgent()
        {
            // Index 0 of the command-line arguments is the executable, so subtracting 1 gives the
            // real argument count. For example, an executable plus three arguments is length 4, 4
            // - 1 = 3, below 4, so the handover is allowed.
            if (Environment.GetCommandLineArgs().Length - 1 < 4) return true;
            // With four or more arguments, the handover is allowed only when the current
            // connection string matches the one stored in ClubAssist settings in the data folder.
            return ClubAssistSettings.HasSameConnection(Drabezo.TorveNo.BusinessLayer.ClientFolders.DataFolder, _connectedUser?.ConnectionString);
        }

        /// <summary>
        /// Start eenmalig de support-agent: connectie uitlenen, werkpost registreren en periodieke heartbeats.
        /// </summary>
        private void StartSupportAgent()
        {
            // The flag is set before any check, so even a skipped handover is never tried again
            // during this session.
            if (_supportStarted || _connectedUser == null) return;
            _supportStarted = true;
            // The machine id is set even when the handover is skipped below.
            Drabezo.TorveNo.BusinessLayer.Integrations.Workstations.WorkstationRegistry.MachineId = MachineIdentity.Get();
            if (!MayHandOverToAgent())
            {
                DebugLog.Info("ClubAssist handover and workstation registration skipped: started with another database's credentials", "ClubAssist");
                return;
            }
            // The user and club Id are captured now, so the background tasks keep using the club
            // that was active at start-up even after a later club switch.
            var lUser = _connectedUser;
            var lClubId = _connectedUser.CurrentClub?.Id ?? 0;
            // The handover runs on the thread pool and is not awaited. Its progress text goes to
            // the debug log.
            _ = Task.Run(() => SupportAgent.HandOverAndStart(lUser, lClubId, t => DebugLog.Info(t, "ClubAssist")));
            try
            {
                // The continuation runs whatever the registration outcome, and it runs off the UI
                // thread, so the menu refresh is marshalled through the Dispatcher.
                _ = lUser.RegisterWorkstation(lClubId, "cp").ContinueWith(t =>
                {
                    SupportAgent.ReadAccessMode(lUser);
                    try { _ = Dispatcher.BeginInvoke(new Action(RefreshSupportItem)); } catch { } // na registratie het supportmenu-item verversen
                });
            }
            catch (Exception ex) { DebugLog.Warn($"ClubAssist registratie: {ex.Message}", "ClubAssist"); }
            // Each timer tick starts a keep-alive on the thread pool. The handler is attached only
            // once, because of the _supportStarted guard.
            _supportTimer.Tick += (s, e) => _ = Task.Run(() => SupportAgent.KeepAlive(lUser, t => DebugLog.Info(t, "ClubAssist")));
            _supportTimer.Start();
        }
    }
}
