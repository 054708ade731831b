/*
 * Shows a member's check-ins for a chosen period, with a count, a weekly average and a per-week
 * bar chart. The constructor reads a club id-to-name map once and then loads the data. LoadData
 * queries the check-ins for the current period range and hands the rows to ShowRows, which refills
 * the grid, the texts and the chart. Every property change on the shared PeriodSelection reloads
 * the data until the window closes. MemberVisitRow carries one check-in and derives display text
 * and flags from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>
    /// Alle bezoeken van een lid in een periode, met een grafiek per week.
    /// </summary>
    internal sealed partial class MemberVisitsWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly int _memberId;
        /// <summary>
        /// The period filter is given this same instance, so its edits arrive here as
        /// PropertyChanged events.
        /// </summary>
        private readonly PeriodSelection _period = new PeriodSelection(SearchPeriod.ThisYear);
        private readonly ObservableCollection<MemberVisitRow> _rows = new ObservableCollection<MemberVisitRow>();
        /// <summary>
        /// Maps an owner id to a club name; it is filled once in the constructor and read for every
        /// loaded row.
        /// </summary>
        private readonly Dictionary<int, string> _clubs = new Dictionary<int, string>();

        public static void Open(Window aOwner, ConnectedUser aUser, int aMemberId, string aFullName)
        {
            // A negative member id is rejected, while 0 is accepted.
            if (aUser == null || aMemberId < 0) return;
            var wnd = new MemberVisitsWindow(aOwner ?? MemberExtrasUi.ActiveOwner(), aUser, aMemberId, aFullName);
            wnd.ShowDialog();
        }

        private MemberVisitsWindow(Window aOwner, ConnectedUser aUser, int aMemberId, string aFullName)
        {
            InitializeComponent();
            // An owner is only used while it is visible; otherwise the window centres on the
            // screen.
            if (aOwner != null && aOwner.IsVisible) Owner = aOwner;
            else WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _user = aUser;
            _memberId = aMemberId;
            InitUi(aFullName);
            try
            {
                // Clubs with a null owner are skipped, and when owner ids repeat the later row
                // wins. If reading fails, the error is logged and the Club column stays empty.
                foreach (DataRow row in aUser.Clubs.GetData(true).Rows)
                    if (row["owner"] != DBNull.Value) _clubs[Convert.ToInt32(row["owner"])] = Convert.ToString(row["name"]);
            }
            catch (Exception ex) { DebugLog.Warn("bezoeken: clubs: " + ex.Message, "Member"); }
            // The first load is done explicitly; later loads come only from period changes, which
            // start once the handler is attached.
            LoadData();
            _period.PropertyChanged += Period_PropertyChanged;
            // Detaching on close stops later selection changes from reloading a closed window.
            Closed += (s, e) => _period.PropertyChanged -= Period_PropertyChanged;
        }

        private void InitUi(string aFullName)
        {
            Title = MemberHeader.WindowTitle(T.Or("lblVisits", "Bezoeken"), aFullName);
            periodFilter.Selection = _period;
            grid.ItemsSource = _rows;
            GridValueFilter.Attach(grid);
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
        }

        private void Period_PropertyChanged(object sender, PropertyChangedEventArgs e) => LoadData();

        private void LoadData()
        {
            var (from, to) = _period.Range();
            var list = new List<MemberVisitRow>();
            // The wait cursor is reset in finally, so it is cleared even when the query throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var visits = new MemberCheckIns(_user, from, to, 0, _memberId);
                foreach (DataRow row in visits.GetData.Rows)
                {
                    // Fields of a deleted DataRow cannot be read, so those rows are skipped.
                    if (row.RowState == DataRowState.Deleted) continue;
                    // Values of an unexpected type become null, a null status becomes 0, and the
                    // club is empty when owner_id is null or not in the map.
                    list.Add(new MemberVisitRow
                    {
                        PaySequence = row["pay_sequence"] is int p ? (int?)p : null,
                        VisitDate = row["visit_date"] is DateTime d ? (DateTime?)d : null,
                        CheckOut = row["check_out"] is DateTime c ? (DateTime?)c : null,
                        Status = row["checkin_status"] == DBNull.Value ? 0 : Convert.ToInt32(row["checkin_status"]),
                        Message = row["checkin_message"] as string ?? string.Empty,
                        Location = row["checkin_point_name"] as string ?? string.Empty,
                        Club = row["owner_id"] != DBNull.Value
                            && _clubs.TryGetValue(Convert.ToInt32(row["owner_id"]), out string club) ? club : string.Empty,
                    });
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bezoeken: laden: " + ex, "Member");
                MessageDialog.Warn(this, ex.Message);
            }
            finally { Mouse.OverrideCursor = null; }
            // This also runs after a failed load, so the grid and chart show whatever was read,
            // possibly nothing.
            ShowRows(list, from, to);
        }

        private void ShowRows(List<MemberVisitRow> aRows, DateTime aFrom, DateTime aTo)
        {
            _rows.Clear();
            // The days set keeps distinct calendar dates, so several check-ins on one day count
            // once in the chart.
            var days = new HashSet<DateTime>();
            foreach (var r in aRows)
            {
                _rows.Add(r);
                if (r.VisitDate.HasValue) days.Add(r.VisitDate.Value.Date);
            }
            // Exactly 1 uses the singular text; every other count, including 0, goes through the
            // plural lookup.
            txtCount.Text = _rows.Count == 1
                ? T.Or("lblOneVisit", "1 bezoek")
                : string.Format(ClubUtilities.ResolvePlural(T.Or("lblNVisits", "{0} bezoeken"), _rows.Count), _rows.Count);
            txtEmpty.Visibility = _rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;

            // bezoeken per week: de bar rust op de week zelf, niet op de dag
            var weeks = new List<KeyValuePair<DateTime, int>>();
            if (days.Count > 0)
            {
                // Open-ended bounds are replaced by the first visit day and by the later of the
                // last visit day and today.
                if (aFrom == PeriodSelection.MinDate) aFrom = days.Min();
                if (aTo == PeriodSelection.MaxDate) aTo = days.Max() > DateTime.Today ? days.Max() : DateTime.Today;
                var day = aFrom;
                int count = 0;
                // Walks day by day and counts visit days. A bucket closes when the next day is a
                // Sunday or past the end, and it is keyed six days before that day. For example,
                // with a start on a Monday and visits on Monday and Wednesday, stepping onto
                // Sunday closes a bucket keyed on that Monday with count 2.
                while (day <= aTo)
                {
                    if (days.Contains(day.Date)) count++;
                    day = day.AddDays(1);
                    if (day.DayOfWeek == DayOfWeek.Sunday || day > aTo)
                    {
                        weeks.Add(new KeyValuePair<DateTime, int>(day.AddDays(-6), count));
                        count = 0;
                    }
                }
            }
            chart.SetWeeks(weeks);
            if (weeks.Count > 0 && _rows.Count > 0)
            {
                // Averages all check-ins, not distinct days, over every bucket including empty
                // ones; for example, 12 check-ins over 8 weeks gives 1.5.
                double avg = (double)_rows.Count / weeks.Count;
                txtAverage.Text = "· " + string.Format(T.Or("lblAveragePerWeek", "gem. {0} per week"),
                    avg.ToString("0.0", CultureInfo.CurrentCulture));
                txtAverage.Visibility = Visibility.Visible;
            }
            else txtAverage.Visibility = Visibility.Collapsed;
        }
    }

    /// Eén rij van het bezoekenoverzicht.
    internal sealed class MemberVisitRow
    {
        public int? PaySequence { get; set; }
        public DateTime? VisitDate { get; set; }
        public DateTime? CheckOut { get; set; }
        public int Status { get; set; }
        public string Message { get; set; } = string.Empty;
        public string Location { get; set; } = string.Empty;
        public string Club { get; set; } = string.Empty;

        /// <summary>
        /// A missing, zero or negative sequence shows as "-".
        /// </summary>
        public string PayText => PaySequence.HasValue && PaySequence.Value > 0 ? PaySequence.Value.ToString() : "-";
        public bool NoPay => !PaySequence.HasValue || PaySequence.Value <= 0;
        public string DayText => VisitDate?.ToString("ddd dd/MM", CultureInfo.CurrentCulture) ?? string.Empty;
        public string CheckOutText => CheckOut?.ToString("HH:mm") ?? "-";
        public bool NoCheckOut => CheckOut == null;
        public bool HasMessage => !string.IsNullOrWhiteSpace(Message);
        /// <summary>
        /// The raw status is cast to CheckInResultType and mapped through CheckInVisual.State, and
        /// the result's name is exposed as text.
        /// </summary>
        public string Kind => CheckInVisual.State((CheckInResultType)Status).ToString();
    }
}
