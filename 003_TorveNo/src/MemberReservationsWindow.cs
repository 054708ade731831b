/*
 * Shows one member's reservations from a chosen start date in a modal window, with a text filter
 * and bulk delete, cancel and refund actions on the selected rows. Open builds the window and
 * waits for it to close, and Window_Loaded fills the blocking controls and login labels before
 * loading rows from today. RefreshData loads rows through MemberReservations into the shared _rows
 * list, and ShowRows binds the grid to that list's default view, which FilterRow filters. Actions
 * that alter data set Changed and mostly reload with the stored _filterFrom date, and Open returns
 * Changed to the caller once the window is closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.IconPacks;
using Drabezo.Utilities;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>Venster "Reservaties" voor een lid: lijst met zoeken/filteren,
    /// dubbelklik open activiteit, selecteren over meerdere rijen + annuleer/terugbetaal/verwijder,
    /// reservatieblokkering, nieuw paswoord/invite/reset en afdrukken.</summary>
    public partial class MemberReservationsWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly Member _member;
        /// <summary>
        /// Single list instance that the grid's view wraps; ShowRows clears and refills it in place
        /// instead of replacing it.
        /// </summary>
        private readonly List<MemberReservationsRow> _rows = new List<MemberReservationsRow>();
        private ICollectionView _view;
        /// <summary>
        /// Start date of the last load; the parameterless RefreshData reuses it so actions keep the
        /// current today or all-dates mode.
        /// </summary>
        private DateTime _filterFrom;
        /// <summary>
        /// Mirrors the all-dates toggle so FilterMode_Checked can skip a reload when the chosen
        /// mode did not change.
        /// </summary>
        private bool _allDates;
        /// <summary>
        /// Recomputed on every reload and applied to the refund button in ShowRows.
        /// </summary>
        private bool _canRefund;
        /// <summary>
        /// Checked events raised before Window_Loaded has run are ignored through this flag, so
        /// nothing loads before the initial load from today.
        /// </summary>
        private bool _loaded;

        /// <summary>True als er iets gewijzigd werd (de lijst in Leden moet herladen).</summary>
        public bool Changed { get; private set; }

        private MemberReservationsWindow(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            InitializeComponent();
            // The owner is only set when it is visible; otherwise the window centres on the
            // screen.
            if (aOwner != null && aOwner.IsVisible) Owner = aOwner; else WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _user = aUser;
            _member = aMember;

            InitUi(aMember.FullName, aMember.MemberId);
            // The first data load waits for the Loaded event instead of running in the
            // constructor.
            Loaded += Window_Loaded;
        }

        /// <summary>Toont het "Reservaties"-venster voor het lid. True bij wijzigingen.</summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            if (aMember == null) return false;
            var wnd = new MemberReservationsWindow(aOwner, aUser, aMember);
            wnd.ShowDialog();
            return wnd.Changed;
        }

        // ------------------------------------------------------------------ UI

        private void InitUi(string aFullName, int aMemberId)
        {
            Title = MemberHeader.WindowTitle(T.Or("lblReservations", "Reservaties"), aFullName);
            header.FullName = aFullName;
            header.MemberId = aMemberId;
            // Escape closes without running SaveAndClose_Click, so blocking changes made in the
            // window are dropped.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
            // A save request runs the same path as the save button, passing null event arguments.
            SaveRequested += () => SaveAndClose_Click(this, null);
        }

        private DateTime Today
        {
            // If reading the user's current time throws, the local clock's date is used instead.
            get { try { return _user.Now.Date; } catch { return DateTime.Now.Date; } }
        }

        private string EmployeeName
        {
            get { return _user.CurrentEmployee?.FullName ?? string.Empty; }
        }

        private static string LanguageId(ConnectedUser aUser)
        {
            var app = Application.Current as App;
            // The client's language setting takes precedence, and the user's culture id is used
            // only when no language is available.
            return app?.ClientSettings?.Language ?? aUser.CultureId;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_member.IsReservationBlocked)
                {
                    // A blocked member without an end date shows today in the date picker.
                    dateBlocked.SelectedDate = _member.ReservationsBlockedEndDate ?? Today;
                    chkBlocked.IsChecked = true;
                }
                else
                {
                    dateBlocked.SelectedDate = Today;
                    chkBlocked.IsChecked = false;
                }
                // The date picker is only editable while the blocking checkbox is ticked, matching
                // Blocked_Changed.
                dateBlocked.IsEnabled = chkBlocked.IsChecked == true;

                lblLastWebLogon.Text = _member.HasWebSessions ? _member.LastWebSessionString : "-";
                lblAppDevice.Text = string.IsNullOrWhiteSpace(_member.AppOSInfo) ? "-" : _member.AppOSInfo;
                // A missing value and a literal "-" both display as "-".
                lblAppLastLogon.Text = string.IsNullOrWhiteSpace(_member.LastAppSessionString) || _member.LastAppSessionString == "-" ? "-" : _member.LastAppSessionString;
            }
            catch (Exception err) { DebugLog.Warn("reservaties lid: laden: " + err.Message, "Members"); }

            // The window always opens in today mode, whatever the toggle's initial state.
            _allDates = false;
            _loaded = true;
            RefreshData(Today);
        }

        // ----------------------------------------------------------- data/filter

        /// <summary>Herlaadt met de huidige datumfilter.</summary>
        private void RefreshData()
        {
            RefreshData(_filterFrom);
        }

        private void RefreshData(DateTime aDate)
        {
            // The date is stored before loading, so later reloads use it even if this load fails.
            _filterFrom = aDate;
            var rows = new List<MemberReservationsRow>();

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var reservations = new MemberReservations(_user, _member, aDate);
                var lk = new MemberReservationsRow.Lookups(_user);
                foreach (DLMember.STMEMBERSETRow r in reservations.Data)
                {
                    // Deleted rows are skipped because reading values from a deleted DataRow
                    // throws.
                    if (r.RowState != DataRowState.Deleted) rows.Add(MemberReservationsRow.From(_user, r, lk));
                }
            }
            catch (Exception ex)
            {
                // If loading throws, the rows collected up to that point are still shown after the
                // warning.
                MessageDialog.Warn(this, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Terugbetalen mogelijk (webshop/clubsaldo van de huidige club)
            _canRefund = false;
            try
            {
                var club = _user.CurrentClub;
                // Refunding needs a current club with either the webshop installed or member
                // credit enabled; any exception leaves it false.
                _canRefund = club != null && (_user.HasWebshopInstalled(club.Id) || club.EnableMemberCredit);
            }
            catch { }

            ShowRows(rows);
        }

        private void ShowRows(List<MemberReservationsRow> aRows)
        {
            _rows.Clear();
            _rows.AddRange(aRows);

            _view = CollectionViewSource.GetDefaultView(_rows);
            _view.Filter = FilterRow;
            // Clearing ItemsSource first forces the grid to rebind, because GetDefaultView returns
            // the same view for the same list.
            gridReservations.ItemsSource = null;
            gridReservations.ItemsSource = _view;
            _view.Refresh();

            // The first row that passes the filter is selected, so the grid opens with a selection
            // when rows exist.
            var first = _view.Cast<MemberReservationsRow>().FirstOrDefault();
            if (first != null) gridReservations.SelectedItem = first;
            gridReservations.Focus();

            btnRefund.IsEnabled = _canRefund;
            btnRefund.ToolTip = _canRefund ? null : T.Or("lblRefundNeedsWebshopOrCredit", "Terugbetalen kan enkel met de webshop of het clubsaldo.");
            // Without this the explanatory tooltip would not appear, since WPF hides tooltips on
            // disabled controls by default.
            ToolTipService.SetShowOnDisabled(btnRefund, true);

            UpdateEmptyAndSelection();
        }

        private bool FilterRow(object aItem)
        {
            var q = txtFilter.Text?.Trim() ?? string.Empty;
            // An empty or whitespace filter shows every row; otherwise a case-insensitive
            // substring match on Description applies, so "yoga" matches "Yoga Flow".
            if (q.Length == 0) return true;
            var row = aItem as MemberReservationsRow;
            if (row == null) return false;
            return (row.Description ?? string.Empty).IndexOf(q, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private void Filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            _view?.Refresh();
            UpdateEmptyAndSelection();
        }

        private void FilterMode_Checked(object sender, RoutedEventArgs e)
        {
            if (!_loaded) return;
            bool all = segAll.IsChecked == true;
            if (all == _allDates) return;
            _allDates = all;
            // All-dates mode loads from twenty years before today, so older reservations stay out
            // of the list.
            RefreshData(all ? Today.AddYears(-20) : Today);
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateEmptyAndSelection();
        }

        private void UpdateEmptyAndSelection()
        {
            // Only rows with a positive Id count as selected, matching what SelectedRows returns
            // to the actions.
            int selected = gridReservations.SelectedItems.OfType<MemberReservationsRow>().Count(r => r.Id > 0);
            selectionBar.Visibility = selected > 0 ? Visibility.Visible : Visibility.Collapsed;
            txtSelected.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblNSelected", "{0} geselecteerd"), selected), selected);
            // The empty message shows when no view exists yet or the filter leaves no rows.
            txtEmpty.Visibility = (_view == null || _view.IsEmpty) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Geselecteerde, bestaande reservaties (Id&gt;0).</summary>
        private List<MemberReservationsRow> SelectedRows()
        {
            var list = gridReservations.SelectedItems.OfType<MemberReservationsRow>().Where(r => r.Id > 0).ToList();
            // The warning is shown here, and callers just return when the list is empty.
            if (list.Count == 0) MessageDialog.Warn(this, T.Get("msgNoRowsSelected"));
            return list;
        }

        // ------------------------------------------------------------- acties

        /// <summary>Dubbelklik op een rij: opent de activiteit.</summary>
        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The click target is walked up to its DataGridRow, so double clicks on headers or
            // empty grid space find no row and do nothing.
            var row = FindParent<DataGridRow>(e.OriginalSource as DependencyObject)?.Item as MemberReservationsRow;
            if (row == null || row.CalId <= 0) return;
            e.Handled = true;
            try
            {
                // The list reloads only when the activity window reports a change.
                if (ActivityWindow.Open(this, _user, new CalendarItem(_user, row.CalId)))
                {
                    Changed = true;
                    RefreshData();
                }
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }

        /// <summary>Verwijder geselecteerde reservaties (vraag of enkel deze of reeks).</summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            var selected = SelectedRows();
            if (selected.Count == 0) return;
            if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords"))) return;

            try
            {
                // Per reservatie de reservatie opladen
                var lookup = selected.ToDictionary(r => r.Id, r => new Reservation(_user, r.Id));
                var deleteAll = ReservationDeleteQuestion.Ask(this, _user, lookup.Values);
                // A null answer means the question was dismissed, and nothing is deleted or
                // reloaded.
                if (deleteAll == null) return;

                string empl = _user.CurrentEmployee?.FullName;
                foreach (var row in selected)
                {
                    // The calendar item is loaded before the delete so its waiting list can be
                    // processed afterwards for the freed place.
                    var calItem = new CalendarItem(_user, row.CalId);
                    lookup[row.Id].Delete(empl, ReservationDeleteSource.Desktop, deleteAll.Value);
                    // Changed is set per row, so deletions done before an exception still make
                    // Open report a change.
                    Changed = true;
                    // Returns how many waiting-list reservations were added; a message appears
                    // only when it is above zero.
                    int iAdd = calItem.CheckWaitingListAndUpdateItems();
                    if (iAdd > 0)
                    {
                        MessageDialog.Info(this, T.Get("lblAutomaticWaitingList") + ":" + Environment.NewLine +
                            ClubUtilities.ResolvePlural(T.Get("msgResAdded", iAdd.ToString(), calItem.Description, ""), iAdd));
                    }
                }
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
            // The reload runs after the loop, even when it stopped on an exception.
            RefreshData();
        }

        /// <summary>Annuleer geselecteerde reservaties (terugbetaling volgens instelling).</summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            var selected = SelectedRows();
            if (selected.Count == 0) return;
            if (!MessageDialog.Ask(this, T.Get("msgCancelReservations"))) return;

            string messages = string.Empty;
            string langId = LanguageId(_user);
            try
            {
                foreach (var row in selected)
                {
                    var reservation = new Reservation(_user, row.Id);
                    // The returned model decides whether staff must choose between refunding and
                    // not refunding.
                    var returnModel = reservation.AskReturnVisitsOrCredit(langId);
                    ReturnModel doReturn;
                    if (returnModel.ReturnCode == ReturnCodes.Yes)
                    {
                        decimal iAmount = reservation.AmountCharged ?? 0;
                        // When nothing was charged, the member's check-in message is placed before
                        // the return message.
                        string msg = iAmount > 0
                            ? reservation.Member.FullName + ":" + Environment.NewLine + returnModel.Message
                            : reservation.Member.FullName + ":" + Environment.NewLine + reservation.Member.CheckInMessage + Environment.NewLine + returnModel.Message;
                        // Answering yes cancels with AlwaysRefund and answering no with
                        // NeverRefund; reservations that need no question use Automatic.
                        doReturn = MessageDialog.Ask(this, T.Get("msgWarning"), msg)
                            ? reservation.Cancel(EmployeeName, ReservationCancelRefundType.AlwaysRefund, true, true, Drabezo.TorveNo.BusinessLayer.Automation.ReservationCancelledBy.Staff)
                            : reservation.Cancel(EmployeeName, ReservationCancelRefundType.NeverRefund, true, true, Drabezo.TorveNo.BusinessLayer.Automation.ReservationCancelledBy.Staff);
                    }
                    else
                    {
                        doReturn = reservation.Cancel(EmployeeName, ReservationCancelRefundType.Automatic, true, true, Drabezo.TorveNo.BusinessLayer.Automation.ReservationCancelledBy.Staff);
                    }
                    Changed = true;
                    // Result messages are collected and shown together after the reload; an
                    // exception stops the remaining rows, but messages gathered so far are still
                    // shown.
                    messages += reservation.Member.FullName + ": " + doReturn.Message + Environment.NewLine;
                }
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }

            RefreshData();
            if (!string.IsNullOrWhiteSpace(messages)) MessageDialog.Info(this, messages.TrimEnd());
        }

        /// <summary>Terugbetaal de geselecteerde reservaties via het terugbetaalvenster.</summary>
        private void Refund_Click(object sender, RoutedEventArgs e)
        {
            var selected = SelectedRows();
            if (selected.Count == 0) return;
            try
            {
                foreach (var row in selected)
                {
                    var reservation = new Reservation(_user, row.Id);
                    // A separate refund window opens for each selected reservation in turn, and
                    // any confirmed one marks the window as changed.
                    if (ReservationRefundWindow.ShowFor(this, _user, reservation)) Changed = true;
                }
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
            RefreshData();
        }

        /// <summary>Voorbeeldvenster voor het afdrukken van de zichtbare reservaties.</summary>
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // Printing uses the rows that pass the current filter, in view order, not the
            // selection.
            var rows = _view?.Cast<MemberReservationsRow>().ToList() ?? new List<MemberReservationsRow>();
            MemberReservationsPrint.Preview(this, _user, _member.FullName, rows);
        }

        /// <summary>Bewaart de reservatieblokkering en sluit.</summary>
        private void SaveAndClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (chkBlocked.IsChecked == true)
                {
                    // Only the date part is stored, and an empty picker falls back to today.
                    _member.ReservationsBlockedEndDate = (dateBlocked.SelectedDate ?? Today).Date;
                }
                else
                {
                    _member.ReservationsBlockedEndDate = null;
                }
                // Changed is set whenever saving succeeds, even if the blocking did not change; if
                // saving throws, the window stays open.
                Changed = true;
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); return; }
            Close();
        }

        /// <summary>Datumveld pas actief als de blokkering aangevinkt is.</summary>
        private void Blocked_Changed(object sender, RoutedEventArgs e)
        {
            // dateBlocked can still be null when the checkbox raises this event during
            // InitializeComponent.
            if (dateBlocked != null) dateBlocked.IsEnabled = chkBlocked.IsChecked == true;
        }

        /// <summary>Open het nieuw-paswoord-venster.</summary>
        private void NewPassword_Click(object sender, RoutedEventArgs e)
        {
            NewPasswordWindow.ShowFor(this, _user, _member);
        }

        /// <summary>Invite sturen naar het lid.</summary>
        private void Invite_Click(object sender, RoutedEventArgs e)
        {
            try { MessageDialog.Info(this, _member.Invite()); }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }

        /// <summary>Reset de mobiele logins van het lid (toestel resetten).</summary>
        private void ResetDevice_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Deleting the logins marks the member as changed; the button then turns into a
                // confirmation state.
                _member.DeleteLogins();
                Changed = true;
                icoResetDevice.Kind = PackIconLucideKind.Check;
                txtResetDevice.Text = T.Or("lblLoginsReset", "Logins gereset");
                // The existing foreground stays when the ChipGreenText resource cannot be found.
                btnResetDevice.Foreground = TryFindResource("ChipGreenText") as Brush ?? btnResetDevice.Foreground;
            }
            catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
        }

        // ------------------------------------------------------------- hulp

        private static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
        {
            // Visual elements step up through the visual tree and others, such as text content
            // elements, through the logical tree; null is returned when no ancestor of type
            // TParent exists.
            while (aChild != null && !(aChild is TParent))
            {
                aChild = (aChild is Visual || aChild is System.Windows.Media.Media3D.Visual3D)
                    ? VisualTreeHelper.GetParent(aChild)
                    : LogicalTreeHelper.GetParent(aChild);
            }
            return aChild as TParent;
        }
    }
}
