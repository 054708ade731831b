/*
 * Code-behind for the desk check-in/check-out screen. It creates a DeskViewModel as the
 * DataContext, relays the view model's events to toasts or the link window, and opens dialogs from
 * button handlers for new client, search, member record, wristband links and checkout. Most
 * per-row actions first pass the row through AccountRow, so they act on the account holder rather
 * than the clicked row. After a dialog closes, the screen either applies a check-in locally on the
 * view model or runs RefreshCommand to reload from the server. The connected user comes from App,
 * and when it is null a row check-in is applied only locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    // Balie — check-in/uit.

    public partial class DeskView : UserControl, IReloadableScreen
    {
        /// <summary>
        /// Stays false until the control first becomes visible, so that first showing skips a
        /// reload and every later return to the tab reloads.
        /// </summary>
        private bool _shown;

        public DeskView()
        {
            InitializeComponent();
            var vm = new DeskViewModel();
            // Dispatcher.Invoke runs these handlers on the UI thread, so the view model may raise
            // the events from any thread.
            vm.CheckedOut += m => Dispatcher.Invoke(() => Toast(m));
            vm.Failed += m => Dispatcher.Invoke(() => Toast(m));
            vm.LinkRequested += c => Dispatcher.Invoke(() => OpenLink(vm, c));
            DataContext = vm;
            // De desk-tab is op de achtergrond niet zichtbaar; bij het terugkomen
            // verversen. De eerste keer doet de VM dat zelf.
            IsVisibleChanged += (s, e) =>
            {
                if (!(bool)e.NewValue) return;
                // The first visible change only sets the flag; the second and later ones call
                // Reload.
                if (_shown) Reload(); else _shown = true;
            };
        }

        private void Toast(string message)
        {
            (Window.GetWindow(this) as MainWindow)?.Toast(message);
        }

        // Herlaadt het scherm.
        public void Reload()
        {
            DebugLog.Method(null);
            // Any exception from the refresh is swallowed, so a failed reload never reaches the
            // visibility handler or the scan caller.
            try { (DataContext as DeskViewModel)?.RefreshCommand.Execute(null); }
            catch { }
        }

        public void ReloadFromScan() { Reload(); }

        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("tab " + ((sender as FrameworkElement)?.Tag as string));
            // The button's Tag must parse as an integer; a missing or non-numeric tag leaves the
            // current tab unchanged.
            if (DataContext is DeskViewModel vm &&
                int.TryParse((sender as FrameworkElement)?.Tag as string, out var tab))
            {
                vm.Tab = tab;
            }
        }

        /// <summary>
        /// «Nieuwe klant»: opent GuestWindow en opent daarna de fiche van de
        /// aangemaakte klant.
        /// </summary>
        private void NewClient_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null);
            var vm = DataContext as DeskViewModel;
            var user = (Application.Current as App)?.ConnectedUser;
            var owner = Window.GetWindow(this);
            // Falls back to club id 0 when there is no connected user or no current club.
            int clubId = user?.CurrentClub?.Id ?? 0;

            var win = new GuestWindow(user, clubId) { Owner = owner };
            // Stops when the dialog is cancelled or closed without a result, or when no positive
            // id was created.
            if (!win.ShowDialog().GetValueOrDefault() || win.CreatedId <= 0) return;

            var c = PosCheckinsLoader.RowForMember(user, win.CreatedId);
            if (c == null)
            {
                // De klant is aangemaakt, maar de fiche kon niet opgehaald worden.
                Toast(T.Get("msgCustomerCreatedFicheFailed"));
                vm?.RefreshCommand.Execute(null);
                return;
            }

            Toast(T.Get("msgNewCustomerCreatedName", c.Name, "", ""));
            OpenFiche(c);
        }

        // Acties gelden voor de houder van het account (ingelogd lid of gastheer),
        // niet voor de rij zelf.
        private CheckinVm AccountRow(CheckinVm c)
        {
            if (c == null) return c;
            // The logged-on member takes priority, then the host of a guest. For example, a guest
            // row with LoggedOnMemberId 0 and GuestOfMemberId 17 gives owner 17, while a non-guest
            // row without a logged-on member gives 0 and keeps the row itself.
            int ownerId = c.LoggedOnMemberId > 0 ? c.LoggedOnMemberId : (c.IsGuest ? c.GuestOfMemberId : 0);
            if (ownerId <= 0 || ownerId == c.MemberId) return c;
            var owner = (DataContext as DeskViewModel)?.PresentRow(ownerId);
            // Looks for the holder among the rows already present in the view model, then asks the
            // loader, and falls back to the original row if both return null.
            return owner ?? PosCheckinsLoader.RowForMember(
                (Application.Current as App)?.ConnectedUser, ownerId) ?? c;
        }

        private void OpenLink(DeskViewModel vm, CheckinVm c)
        {
            DebugLog.Method("member " + c?.MemberId + " · " + c?.Name);
            if (c == null) return;
            c = AccountRow(c); // familie-link hoort bij de houder
            var win = new LinkChipsWindow(
                (Application.Current as App)?.ConnectedUser, c.MemberId,
                c.Name + " · " + c.Num) { Owner = Window.GetWindow(this) };
            win.ShowDialog();
            // The list is reloaded only when the link window reports a change.
            if (win.Changed) vm.RefreshCommand.Execute(null);
        }

        private void CheckOut_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + ((sender as FrameworkElement)?.DataContext as CheckinVm)?.MemberId);
            // Uitchecken loopt altijd via het uitcheckvenster.
            if ((sender as FrameworkElement)?.DataContext is CheckinVm c)
                RunCheckout(AccountRow(c));
        }

        private void Member_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + ((sender as FrameworkElement)?.DataContext as CheckinVm)?.MemberId);
            if ((sender as FrameworkElement)?.DataContext is CheckinVm c)
                OpenFiche(AccountRow(c)); // opent de fiche van de houder
        }

        /// <summary>
        /// Per-rij Verkoop-knop: opent het kassascherm op Verkoop voor de houder
        /// van de rij.
        /// </summary>
        private void Sell_Click(object sender, RoutedEventArgs e)
        {
            var c = (sender as FrameworkElement)?.DataContext as CheckinVm;
            DebugLog.Method("member " + c?.MemberId);
            if (c == null) return;
            c = AccountRow(c);
            (Window.GetWindow(this) as MainWindow)?.SellToMember(c.MemberId, c.Name);
        }

        private void RowCheckIn_Click(object sender, RoutedEventArgs e)
        {
            var c = (sender as FrameworkElement)?.DataContext as CheckinVm;
            DebugLog.Method("member " + c?.MemberId);
            // Rows that are already checked in are ignored.
            if (c == null || c.IsCheckedIn) return;
            var vm = DataContext as DeskViewModel;
            var user = (Application.Current as App)?.ConnectedUser;
            if (user == null)                       // geen verbinding: optimistisch lokaal
            {
                vm?.ApplyCheckIn(c);
                Toast(T.Get("msgCheckedInName", c.Name, "", ""));
                return;
            }
            // Op een club met verplicht polsbandje moet het lid (of de houder van
            // de familiekaart) een gekoppelde chip hebben.
            var haveBand = c.HasBand || !PosCheckinsLoader.WristbandRequired(user);
            if (!haveBand)
                try
                {
                    haveBand = PosCheckinsLoader.LoadMemberChips(user, c.MemberId)
                        .Any(x => x.ChipId > 0);
                }
                catch { }
            if (!haveBand)
                try
                {
                    // Familiekaart: een gezinslid komt binnen op de band van de houder.
                    haveBand = MemberChips.HostMemberIdByChild(user, c.MemberId) != null;
                }
                catch { }
            if (!haveBand)
            {
                Toast(T.Get("msgLinkWristbandFirst"));
                return;
            }
            Member m;
            try { m = new Member(user, c.MemberId); }
            catch (Exception ex) { Toast(T.Get("msgLoadMemberFailed", ex.Message, "", "")); return; }
            // On success the check-in is applied through ApplyCheckIn. On failure with a positive
            // person count, the list is refreshed from the server instead of being changed
            // locally.
            if (CheckinFlow.Run(Window.GetWindow(this), user, m, c, Toast, out var persons))
                ApplyCheckIn(vm, c, persons);
            else if (persons > 0)
                vm?.RefreshCommand.Execute(null);
        }

        private static void ApplyCheckIn(DeskViewModel vm, CheckinVm c, int persons)
        {
            // With 1 person, or 0, the row is updated locally. With 3 persons, RefreshCommand
            // reloads the whole list instead.
            if (persons > 1)
                vm?.RefreshCommand.Execute(null); // meerdere personen: server-visie i.p.v. optimistisch lokaal
            else
                vm?.ApplyCheckIn(c);
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null);
            var user = (Application.Current as App)?.ConnectedUser;
            int clubId = user?.CurrentClub?.Id ?? 0;
            // Klant zoeken — de selectie opent de fiche van de klant
            var win = new MemberSearchWindow(user, clubId, "Klant zoeken", null, true, false) { Owner = Window.GetWindow(this) };
            if (!win.ShowDialog().GetValueOrDefault() || win.SelectedId <= 0) return;

            // Rows already on the desk list take precedence over a fresh load, so the record opens
            // on the same row object the list shows.
            var c = (DataContext as DeskViewModel)?.PresentRow(win.SelectedId)
                    ?? PosCheckinsLoader.RowForMember(user, win.SelectedId);
            if (c == null) { Toast(T.Get("msgOpenFicheFailed")); return; }
            OpenFiche(c);
        }

        /// <summary>
        /// Ficheblad van het lid.
        /// </summary>
        private void OpenFiche(CheckinVm c)
        {
            var vm = DataContext as DeskViewModel;
            var win = new MemberDetailWindow(
                (Application.Current as App)?.ConnectedUser, c) { Owner = Window.GetWindow(this) };

            // De status volgt de check-in meteen, niet pas bij het sluiten van het venster.
            bool applied = false;
            // The flag records that the live event already applied the check-in, so the
            // CheckInDone check after the dialog does not apply it a second time.
            win.CheckedIn += persons => { applied = true; ApplyCheckIn(vm, c, persons); };

            win.ShowDialog();

            // Refreshes after the dialog closes when links changed or guests were checked in.
            if (win.LinksChanged || win.GuestsCheckedIn) vm?.RefreshCommand.Execute(null);
            if (win.CheckInDone && !applied)
                ApplyCheckIn(vm, c, win.CheckInPersons); // ingecheckt via de fiche
            // Checkout starts only after the record window has closed, and it receives the coupon
            // codes and action code collected there.
            if (win.CheckoutRequested)
                RunCheckout(c, win.PendingCouponCodes, win.PendingActionCode);
        }

        private void RunCheckout(CheckinVm c,
            IEnumerable<string> couponCodes = null, string actionCode = null)
        {
            DebugLog.Method("member " + c?.MemberId + " · " + c?.Name);
            // When EidPresentWindow.Blocks returns true, checkout stops before the checkout window
            // is shown.
            if (EidPresentWindow.Blocks(Window.GetWindow(this), T.Get("LBLCHECKOUT"))) return;
            var win = new CheckoutWindow(c, couponCodes, actionCode) { Owner = Window.GetWindow(this) };
            if (win.LockDenied) return; // andere kassa bezig
            // CheckOutCommand runs for the row only when the checkout dialog returns true; a
            // cancelled or closed dialog changes nothing.
            if (win.ShowDialog().GetValueOrDefault())
                (DataContext as DeskViewModel)?.CheckOutCommand.Execute(c);
        }
    }
}
