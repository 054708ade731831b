/*
 * Builds the figures, captions and chart series of a subscriptions dashboard from one data
 * snapshot. LoadAsync runs Fetch on a thread-pool thread, which copies each query result into a
 * Data object. Most sections catch their own exceptions, so a failed query leaves that section at
 * its empty defaults; the active-members, MRR and membership-type queries are not wrapped, so
 * their exceptions end the load and surface through Error. Apply then stores the snapshot in Raw
 * and derives the bound properties, the two bar collections and the chart lists, finishing with
 * ChartsChanged. Money, Money2 and NowMinus read Raw, so they work only once Apply has set it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General;
using Newtonsoft.Json.Linq;
using UTrends = Drabezo.TorveNo.BusinessLayer.Trends;

namespace TorveNo
{
    /// <summary>
    /// Viewmodel for the subscriptions dashboard. The dashboard fetches everything
    /// once off the UI thread and derives all figures and charts from that single
    /// snapshot.
    /// </summary>
    public class SubscriptionDashboardViewModel : ObservableObject
    {
        /// <summary>
        /// Supplies the current club, the reference date and the currency; Fetch reads it on a
        /// background thread and ClubName reads it on each binding.
        /// </summary>
        private readonly ConnectedUser _user;

        public SubscriptionDashboardViewModel(ConnectedUser aUser)
        {
            _user = aUser;
        }

        #region State

        private bool _busy;
        /// <summary>
        /// True while a load runs; LoadAsync returns at once when it is already set, so loads never
        /// overlap.
        /// </summary>
        public bool IsBusy { get => _busy; private set => Set(ref _busy, value); }

        private string _error;
        /// <summary>
        /// Cleared at the start of each load and set to the message of the exception that aborted
        /// it.
        /// </summary>
        public string Error { get => _error; private set => Set(ref _error, value); }

        /// <summary>The selected club - shown in the heading.</summary>
        public string ClubName => _user.CurrentClub?.Description ?? string.Empty;

        /// <summary>"Bijgewerkt: 14:32" stamp shown beside the period.</summary>
        private string _updated;
        public string UpdatedText
        {
            get => _updated;
            private set => Set(ref _updated, value);
        }

        #endregion

        #region Headline KPI figures

        private string _active;
        public string ActiveMembers { get => _active; private set => Set(ref _active, value); }

        private string _activeSub;
        public string ActiveMembersSub { get => _activeSub; private set => Set(ref _activeSub, value); }

        private int _activeTrend;              // -1 down, 0 flat, 1 up - drives the icon

        /// <summary>Direction of the change vs the previous month.</summary>
        public int ActiveMembersTrend { get => _activeTrend; private set => Set(ref _activeTrend, value); }

        private string _activeDelta;
        public string ActiveMembersDelta { get => _activeDelta; private set => Set(ref _activeDelta, value); }

        /// <summary>Hover breakdown: exact change vs the previous month.</summary>
        private string _activeDeltaTip;
        public string ActiveMembersDeltaTip { get => _activeDeltaTip; private set => Set(ref _activeDeltaTip, value); }

        private string _mrr;
        public string Mrr { get => _mrr; private set => Set(ref _mrr, value); }

        private string _mrrSub;
        public string MrrSub { get => _mrrSub; private set => Set(ref _mrrSub, value); }

        private int _mrrTrend;
        /// <summary>Arrow driven by current month vs the previous one.</summary>
        public int MrrTrend { get => _mrrTrend; private set => Set(ref _mrrTrend, value); }

        private string _mrrDelta;
        public string MrrDelta { get => _mrrDelta; private set => Set(ref _mrrDelta, value); }

        private string _churn;
        public string Churn { get => _churn; private set => Set(ref _churn, value); }

        private string _churnCaption;
        /// <summary>Heading caption for the churn card - "Churn" plus the label of the month shown.</summary>
        public string ChurnCaption { get => _churnCaption; private set => Set(ref _churnCaption, value); }

        private string _churnSub;
        public string ChurnSub { get => _churnSub; private set => Set(ref _churnSub, value); }

        private int _churnTrend;
        public int ChurnTrend { get => _churnTrend; private set => Set(ref _churnTrend, value); }

        private string _churnDelta;
        public string ChurnDelta { get => _churnDelta; private set => Set(ref _churnDelta, value); }

        private string _duration;
        /// <summary>
        /// Holds this month's net MRR (new minus lost) as a signed money string.
        /// </summary>
        public string NetMrr { get => _duration; private set => Set(ref _duration, value); }

        private string _durationSub;
        public string NetMrrSub { get => _durationSub; private set => Set(ref _durationSub, value); }

        private int _netTrend;
        public int NetMrrTrend { get => _netTrend; private set => Set(ref _netTrend, value); }

        /// <summary>Change of the average membership duration in days vs the prior period.</summary>
        private string _durationDelta;
        public string DurationDelta { get => _durationDelta; private set => Set(ref _durationDelta, value); }

        private int _durationTrend;
        public int DurationTrend { get => _durationTrend; private set => Set(ref _durationTrend, value); }

        /// <summary>Share of new MRR in the moved MRR (new+lost) for the composition bar.</summary>
        private double _newShare;
        /// <summary>
        /// Computed as new / (new + lost), so 500 new and 300 lost gives 0.625; it is 0 when
        /// nothing moved.
        /// </summary>
        public double NewMrrShare { get => _newShare; private set => Set(ref _newShare, value); }

        private bool _hasMoves;
        public bool HasMrrMoves { get => _hasMoves; private set => Set(ref _hasMoves, value); }

        /// <summary>Membership types heading total, e.g. "48 actief".</summary>
        private string _typesTotal;
        public string TypesTotal { get => _typesTotal; private set => Set(ref _typesTotal, value); }

        /// <summary>Explicit "new" and "lost" MRR lines.</summary>
        private string _mrrNew;
        public string MrrNew { get => _mrrNew; private set => Set(ref _mrrNew, value); }

        private string _mrrLost;
        public string MrrLost { get => _mrrLost; private set => Set(ref _mrrLost, value); }

        #endregion

        #region Charts (bar-chart card models)

        /// <summary>
        /// Holds at most seven bars: the six largest types plus an "other" bar when there are more
        /// than seven types.
        /// </summary>
        public ObservableCollection<DashboardBar> Types { get; } = new ObservableCollection<DashboardBar>();
        /// <summary>
        /// One bar per entry in the MRR series, scaled against the largest month.
        /// </summary>
        public ObservableCollection<DashboardBar> MrrMonths { get; } = new ObservableCollection<DashboardBar>();

        /// <summary>Duration chart data - labels, average days and tooltips per month.</summary>
        public List<string> DurationChartLabels { get; private set; } = new List<string>();
        /// <summary>
        /// Average days per month, in the order of the snapshot's duration trend list.
        /// </summary>
        public List<double> DurationChartValues { get; private set; } = new List<double>();
        public List<string> DurationChartTips { get; private set; } = new List<string>();

        /// <summary>Period description placed above the duration chart.</summary>
        private string _durSub;
        public string DurationSubtitle { get => _durSub; private set => Set(ref _durSub, value); }

        /// <summary>
        /// Month-and-year strings matching BilledChartValues one to one, used as hover texts.
        /// </summary>
        public List<string> BilledChartTips { get; private set; } = new List<string>();

        /// <summary>Period description placed above the billed-amount chart.</summary>
        private string _billSub;
        public string BilledSubtitle { get => _billSub; private set => Set(ref _billSub, value); }

        /// <summary>Billed-amount chart data: average billed amount per month.</summary>
        public List<string> BilledChartLabels { get; private set; } = new List<string>();
        public List<double> BilledChartValues { get; private set; } = new List<double>();
        /// <summary>
        /// Replaced by the snapshot's symbol on each Apply; the default only shows before the first
        /// load.
        /// </summary>
        public string CurrencySymbol { get; private set; } = "€";

        #endregion

        #region Load

        /// <summary>
        /// Only one load runs at a time; on success it replaces the whole dashboard state, and on
        /// failure it keeps the previous figures and sets Error.
        /// </summary>
        public async Task LoadAsync()
        {
            if (IsBusy) return;
            IsBusy = true;
            Error = null;
            try
            {
                // Fetch blocks on several queries, so it runs on the thread pool; the await then
                // resumes on the caller's context, where Apply can update bound properties and
                // collections.
                Data d = await Task.Run(() => Fetch());
                // Apply sets Raw before anything else, which the money and label helpers depend
                // on.
                Apply(d);
                // Set only after a snapshot has been applied, so a failed first load leaves it
                // false.
                IsLoaded = true;
                // Stamped with the local clock time and prefixed by a separator so it can sit
                // right after the period text.
                UpdatedText = "  ·  " + T.Or("lblUpdatedAt", "bijgewerkt") + " " + DateTime.Now.ToString("HH:mm");
            }
            catch (Exception e)
            {
                DebugLog.Warn("abonnementendashboard: laden: " + e, "Subscriptions");
                // The full exception goes to the debug log; only its message is shown.
                Error = e.Message;
            }
            finally
            {
                // Runs on success and failure alike, so a failed load never leaves the dashboard
                // locked out of reloading.
                IsBusy = false;
            }
        }

        /// <summary>The snapshot last applied to the dashboard.</summary>
        internal Data Raw { get; private set; }

        /// <summary>
        /// Collects every series the dashboard needs into a fresh Data object; sections that fail
        /// inside their own try keep Data's empty defaults.
        /// </summary>
        private Data Fetch()
        {
            Data d = new Data();
            Club club = _user.CurrentClub;
            // Without a selected club the queries get id 0, and the duration section below is
            // skipped entirely.
            int aClubId = club?.Id ?? 0;
            DateTime today = _user.Today.Date;
            DateTime monthStart = new DateTime(today.Year, today.Month, 1);
            // Goes back eleven months from the first of the current month, so the KPI window
            // covers twelve calendar months including the current one.
            DateTime from = monthStart.AddMonths(-11);
            // One second before tomorrow's midnight, so the window includes all of today.
            DateTime to = today.AddDays(1).AddSeconds(-1);
            // A failure here is swallowed and Data keeps its default euro sign.
            try { d.Currency = UTrends.GetCurrencySymbol(_user.Currency); } catch { }
            UTrends trends = new UTrends(_user, from, to, aClubId, false, true);

            // active members per month
            var active = trends.GetActiveMembersKpiData(from, to);
            // A null result keeps the empty defaults, so Apply never sees null lists.
            d.ActiveLabels = active?.Labels ?? d.ActiveLabels;
            d.Active = active?.Data ?? d.Active;

            // joiners/leavers this month (as of today)
            try { (d.Joiners, d.Leavers) = trends.GetMemberMonthlyCounts(today); }
            catch (Exception e) { DebugLog.Warn("dashboard: in/uit: " + e.Message, "Subscriptions"); }

            // monthly recurring revenue per month for the chart
            var mrr = trends.GetMrrKpiData(from, to, aClubId, today);
            d.MrrLabels = mrr?.Labels ?? d.MrrLabels;
            d.Mrr = mrr?.Data ?? d.Mrr;

            // this month's new / lost MRR
            try
            {
                // The stored-procedure result is unwrapped into JSON, and only the last entry of
                // each array is kept as this month's value; a missing or empty array gives 0.
                JObject m = Json(trends.GetNetMrrChangeAnalyticData(monthStart, to, aClubId));
                d.NewMrr = Last<decimal>(m?["newMrr"]);
                d.LostMrr = Last<decimal>(m?["lostMrr"]);
            }
            catch (Exception e) { DebugLog.Warn("dashboard: netto mrr: " + e.Message, "Subscriptions"); }

            // churn card: rate and leaver count per month
            try
            {
                // Categories, rates and leaver counts are read as parallel lists indexed by month.
                JObject c = Json(trends.GetChurnRateAnalyticData(from, to));
                d.ChurnLabels = c?["categories"]?.ToObject<List<string>>() ?? d.ChurnLabels;
                d.Churn = c?["series"]?.ToObject<List<decimal>>() ?? d.Churn;
                d.ChurnLeavers = c?["leavers"]?.ToObject<List<int>>() ?? d.ChurnLeavers;
            }
            catch (Exception e) { DebugLog.Warn("dashboard: churn: " + e.Message, "Subscriptions"); }

            // duration + billed-amount charts: 13 calendar months back to month start.
            DateTime cardFrom = monthStart.AddMonths(-(CardMonths - 1));
            // Stored so NowMinus can rebuild month labels for the duration and billed charts
            // starting at this month.
            d.CardFrom = cardFrom;
            if (club != null)
            {
                try
                {
                    // Durations of memberships in the card window; one entry per returned row.
                    List<int> now = DurationDays(club.GetMembershipDurationDetail(cardFrom, to));
                    // Inclusive day count of the card window, e.g. 1 to 3 of a month gives 3.
                    int spanDays = (int)(to.Date - cardFrom.Date).TotalDays + 1;
                    // The prior window has the same length and ends the day before cardFrom, so
                    // both averages cover equal spans.
                    List<int> prior = DurationDays(club.GetMembershipDurationDetail(cardFrom.AddDays(-spanDays), cardFrom.AddDays(-1)));
                    // Rounded to whole days; with no rows the average is 0 and Apply shows "-"
                    // because the count is 0.
                    d.DurationAvg = now.Count > 0 ? Math.Round((decimal)now.Average(), 0) : 0m;
                    d.DurationCount = now.Count;
                    // Left null when the prior window is empty, which suppresses the duration
                    // delta in Apply.
                    d.DurationPriorAvg = prior.Count > 0 ? Math.Round((decimal)prior.Average(), 0) : (decimal?)null;
                    // AvgDays and Cohort mirror the average and count just computed.
                    d.AvgDays = d.DurationAvg;
                    d.Cohort = d.DurationCount;
                    JObject dur = Json(club.GetMembershipDurationTrendData(cardFrom, to));
                    d.DurationLabels = dur?["labels"]?.ToObject<List<string>>() ?? d.DurationLabels;
                    d.DurationTrend = dur?["avgDurations"]?.ToObject<List<decimal>>() ?? d.DurationTrend;
                }
                catch (Exception e) { DebugLog.Warn("dashboard: duur: " + e.Message, "Subscriptions"); }
            }
            try
            {
                // Reaches twelve more months back than cardFrom, so a year-earlier value exists
                // for the current month.
                DateTime billCardFrom = cardFrom.AddMonths(-(CardMonths - 1));
                // A separate trends object is built because the billed query needs this wider
                // window.
                Trends billTrends = new Trends(_user, billCardFrom, to, aClubId, false, true);
                var billed = billTrends.GetMonthlyBilledAmountData(billCardFrom, to, aClubId);
                List<decimal> all = billed?.AvgAmounts ?? new List<decimal>();
                int billCount = all.Count;
                // BilledM0 is the newest month, BilledM1 the one before it.
                d.BilledM0 = billCount > 0 ? all[billCount - 1] : 0m;
                d.BilledM1 = billCount > 1 ? all[billCount - 2] : (decimal?)null;
                // With 25 monthly values this is index 12, the same month one year earlier; it
                // needs at least 13 values.
                d.BilledY1 = billCount > CardMonths - 1 ? all[billCount - CardMonths] : (decimal?)null;
                // Keeps the newest 13 values: with 25 values the first 12 are skipped, and with 13
                // or fewer nothing is skipped.
                int bTake = Math.Max(0, billCount - CardMonths);
                d.Billed = all.Skip(bTake).ToList();
                // Labels are trimmed by the same offset so they stay aligned with the kept values.
                d.BilledLabels = (billed?.Labels ?? new List<string>()).Skip(bTake).ToList();
            }
            catch (Exception e) { DebugLog.Warn("dashboard: aangerekend bedrag: " + e.Message, "Subscriptions"); }

            // membership type distribution - exact counts per type. Asked for today;
            // if today's answer is empty, fall back to yesterday's.
            foreach (DateTime anAskDate in new[] { today, today.AddDays(-1) })
            {
                // A fresh query object per date; the loop stops at the first date that yields any
                // positive counts, otherwise the empty list from yesterday remains.
                d.Types = TypeCounts(new TrendSubscriptions(_user, anAskDate, anAskDate, aClubId).GetMembershipTypeDistributionData());
                if (d.Types.Count > 0) break;
            }
            return d;
        }

        private void Apply(Data d)
        {
            // Must come first: Money, Money2 and NowMinus below all read Raw.
            Raw = d;

            // headline: active members; arrow from the last two months, delta not a pt-diff
            int last = d.Active.Count > 0 ? d.Active[d.Active.Count - 1] : 0;
            // With a single value prev equals last, giving a flat trend and a zero change.
            int prev = d.Active.Count > 1 ? d.Active[d.Active.Count - 2] : last;
            string vs = T.Or("lblVsLastMonth", "t.o.v. vorige maand");
            ActiveMembers = last.ToString("N0");
            // Gives -1, 0 or 1 for the icon.
            ActiveMembersTrend = Math.Sign(last - prev);
            // Percentage change rounded to one decimal, e.g. 100 to 120 gives "▲ 20.0 %"; left
            // empty when the previous month is 0, to avoid dividing by zero.
            ActiveMembersDelta = prev != 0 ? Arrow(Math.Round((decimal)(last - prev) / prev * 100m, 1), "0.0") + " % " + vs : string.Empty;
            // hover shows the absolute change vs the previous month
            ActiveMembersDeltaTip = Signed(last - prev, "N0") + " " + vs;
            // The absolute change, e.g. +20, goes in the hover tip. Joiners and leavers are the
            // counts for the current month as of today.
            ActiveMembersSub = T.Or("lblJoinThisMonth", "Ingeschreven deze maand") + " " + d.Joiners + "  ·  " + T.Or("lblLeaverThisMonth", "Uitgeschreven deze maand") + " " + d.Leavers;

            decimal mrr = d.Mrr.Count > 0 ? d.Mrr[d.Mrr.Count - 1] : 0m;
            // Same fallback as for active members: one value means no change.
            decimal mrrPrev = d.Mrr.Count > 1 ? d.Mrr[d.Mrr.Count - 2] : mrr;
            Mrr = Money(mrr);
            MrrTrend = Math.Sign(mrr - mrrPrev);
            // Percentage change against the previous month, empty when that month's MRR is 0.
            MrrDelta = mrrPrev != 0 ? Arrow(Math.Round((mrr - mrrPrev) / mrrPrev * 100m, 1), "0.0") + " % " + vs : string.Empty;
            MrrSub = T.Or("lblMonthlyRecurringRevenue", "maandelijks terugkerende omzet");
            MrrNew = "+ " + Money(d.NewMrr);
            // Lost MRR is shown as a positive amount after a minus sign, whatever sign the query
            // returned.
            MrrLost = "− " + Money(Math.Abs(d.LostMrr));

            // churn card: headline = the second-to-last month's rate; its trend arrow
            // compares it to the average of the months before that.
            int churnN = d.Churn.Count;
            // At least two months are needed because the headline uses the second-to-last month.
            if (churnN >= 2)
            {
                decimal latest = d.Churn[churnN - 2];
                // Takes the months before the shown one and keeps the last three: with 12 values,
                // Take(10) then Skip(7) keeps indices 7 to 9; with 4 values it keeps two, with 2
                // values none.
                var window = d.Churn.Take(churnN - 2).Skip(Math.Max(0, churnN - 5)).ToList();   // the three before it
                // Difference in percentage points from the window average, e.g. 3.0 against 2.0,
                // 2.5 and 2.6 gives 0.6.
                decimal baseline = window.Count > 0 ? Math.Round(latest - window.Average(), 1) : 0m;
                Churn = latest.ToString("0.0") + " %";
                // The label is added only when the labels list reaches that index.
                ChurnCaption = T.Or("lblChurnRate", "Churn") + " " + (churnN - 2 < d.ChurnLabels.Count ? d.ChurnLabels[churnN - 2] : string.Empty);
                // Negated because rising churn is bad: the 0.6 pt rise above gives a downward
                // trend while the text still shows "▲ 0.6 pt".
                ChurnTrend = -Math.Sign(baseline);
                // The plural form of the text follows the window size, so fewer than three prior
                // months are described correctly.
                ChurnDelta = window.Count > 0 ? Arrow(baseline, "0.0") + " pt " + ClubUtilities.ResolvePlural(T.Or("msgVsPriorMonths", "t.o.v. de vorige {0} maanden"), window.Count).Replace("{0}", window.Count.ToString()) : string.Empty;
                // Falls back to 0 leavers when the leaver list is shorter than the rate list.
                int leavers = (churnN - 2) < d.ChurnLeavers.Count ? d.ChurnLeavers[churnN - 2] : 0;
                ChurnSub = T.Or("lblleavers", "Leavers") + " " + leavers;
            }
            else
            {
                // Fewer than two months: all churn texts are reset, so stale values from an
                // earlier load do not remain.
                Churn = "-";
                ChurnCaption = T.Or("lblChurnRate", "Churn");
                ChurnTrend = 0;
                ChurnDelta = string.Empty;
                ChurnSub = string.Empty;
            }

            // Lost MRR is made positive so net = new − lost: 500 new and −300 lost gives net 200.
            decimal lost = Math.Abs(d.LostMrr);
            decimal net = d.NewMrr - lost;
            // The sign is written as a separate character before the absolute amount; zero gets no
            // sign.
            NetMrr = (net > 0 ? "+ " : net < 0 ? "− " : string.Empty) + Money(Math.Abs(net));
            NetMrrTrend = Math.Sign(net);
            NetMrrSub = T.Or("lblNewMRR", "Nieuwe MRR") + " + " + Money(d.NewMrr) + "  ·  " + T.Or("lblLostMRR", "Verloren MRR") + " − " + Money(lost);

            // new vs lost MRR - new|lost composition bar in the card
            HasMrrMoves = d.NewMrr + lost > 0m;
            // The HasMrrMoves check guards the division when both amounts are zero.
            NewMrrShare = HasMrrMoves ? (double)(d.NewMrr / (d.NewMrr + lost)) : 0d;

            // membership type distribution - counts per type with actief follow-up
            Types.Clear();
            // The total of all types, including those later folded into "other", is the base for
            // the percentages.
            int totalTypes = d.Types.Sum(t => t.Count);
            var ordered = d.Types.OrderByDescending(t => t.Count).ToList();
            bool other = false;
            // Exactly seven types are shown as they are; eight or more become six bars plus one
            // summed "other" bar, e.g. ten types give 6 + 1.
            if (ordered.Count > 7)
            {
                int rest = ordered.Skip(6).Sum(t => t.Count);
                ordered = ordered.Take(6).ToList();
                ordered.Add((T.Or("lblother", "Andere"), rest));
                other = true;
            }
            // At least 1 so Share never divides by zero; the "other" bar takes part and can be the
            // largest.
            int maxCount = ordered.Count > 0 ? Math.Max(1, ordered.Max(t => t.Count)) : 1;
            for (int i = 0; i < ordered.Count; i++)
            {
                var (Label, Count) = ordered[i];
                // Whole-number percentage of the overall total, omitted when the total is 0.
                string pct = totalTypes > 0 ? " (" + Math.Round(100.0 * Count / totalTypes) + " %)" : string.Empty;
                Types.Add(new DashboardBar
                {
                    Label = Label,
                    ValueText = Count.ToString("N0"),
                    // share of the largest type, so the bars read against each other
                    Share = (double)Count / maxCount,
                    Tip = Label + ": " + Count.ToString("N0") + pct,
                    IsOther = other && i == ordered.Count - 1
                });
            }
            // The label is pluralised on the total and lower-cased, e.g. "48 actief".
            TypesTotal = totalTypes.ToString("N0") + " " + ClubUtilities.ResolvePlural(T.Or("lblactive", "actief"), totalTypes).ToLower();

            // MRR over the months
            MrrMonths.Clear();
            // Bars scale against the largest month, floored at 1 so an all-zero series gives
            // zero-length bars rather than a division by zero.
            decimal maxMrr = d.Mrr.Count > 0 ? Math.Max(1m, d.Mrr.Max()) : 1m;
            for (int i = 0; i < d.Mrr.Count; i++)
            {
                MrrMonths.Add(new DashboardBar
                {
                    Label = i < d.MrrLabels.Count ? d.MrrLabels[i] : string.Empty,
                    ValueText = Money(d.Mrr[i]),
                    Share = (double)(d.Mrr[i] / maxMrr),
                    Tip = (i < d.MrrLabels.Count ? d.MrrLabels[i] + ": " : string.Empty) + Money(d.Mrr[i])
                });
            }

            // membership duration: headline = average days, detail = number of memberships
            string days = T.Or("lblDays", "dagen").ToLower();
            // "-" when no memberships were counted, since the average is then just a 0 default.
            DurationHeadline = d.DurationCount > 0 ? d.DurationAvg.ToString("0") + " " + days : "-";
            DurationDetail = d.DurationCount == 0 ? string.Empty : ClubUtilities.ResolvePlural(T.Or("lblBasedOnN", "Op basis van n={0} beëindigde lidmaatschappen"), d.DurationCount).Replace("{0}", d.DurationCount.ToString("N0"));
            // A delta needs both a current count and a prior-window average.
            if (d.DurationCount > 0 && d.DurationPriorAvg.HasValue)
            {
                decimal shift = d.DurationAvg - d.DurationPriorAvg.Value;
                // The text names the card window of 13 months, which is also the length of the
                // prior window.
                DurationDelta = Arrow(shift, "0") + " " + days + " " + ClubUtilities.ResolvePlural(T.Or("msgVsPriorMonths", "t.o.v. de vorige {0} maanden"), CardMonths).Replace("{0}", CardMonths.ToString());
                DurationTrend = Math.Sign(shift);
            }
            else { DurationDelta = string.Empty; DurationTrend = 0; }
            string lastYear = T.Or("lblLast12Months", "Laatste 12 maanden");
            DurationSubtitle = lastYear + ", " + T.Or("lblInDays", "in dagen") + ".";
            string billIncl = T.Or("lblIncludesTurncardOneOffAmortisation", "Inclusief spreiding van beurtenkaarten / eenmalige aankopen");
            // The first letter of the translated note is lower-cased because it follows a
            // separator mid-sentence.
            BilledSubtitle = lastYear + " · " + (billIncl.Length > 0 ? char.ToLower(billIncl[0]) + billIncl.Substring(1) : billIncl) + ".";

            // Labels are generated from CardFrom, one per value, rather than taken from the
            // fetched label lists.
            DurationChartLabels = NowMinus(d.DurationTrend.Count, "MMM");
            DurationChartTips = NowMinus(d.DurationTrend.Count, "MMM yyyy");
            DurationChartValues = d.DurationTrend.Select(v => (double)v).ToList();

            // billed amount: headline = the latest month
            BilledHeadline = d.Billed.Count > 0 ? Money2(d.BilledM0) : "-";
            // Shows the previous month and the year-earlier month, joined by a separator only when
            // both exist.
            BilledDetail = (d.BilledM1.HasValue ? "M-1 " + Money2(d.BilledM1.Value) : string.Empty)
                         + (d.BilledM1.HasValue && d.BilledY1.HasValue ? "  ·  " : string.Empty)
                         + (d.BilledY1.HasValue ? "Y-1 " + Money2(d.BilledY1.Value) : string.Empty);
            // With 25 fetched months the 13 kept values start at cardFrom, matching these
            // generated labels.
            BilledChartLabels = NowMinus(d.Billed.Count, "MMM");
            BilledChartTips = NowMinus(d.Billed.Count, "MMM yyyy");
            BilledChartValues = d.Billed.Select(v => (double)v).ToList();
            // Read by the view when it redraws the charts.
            CurrencySymbol = d.Currency;

            // The chart lists are replaced rather than edited in place and raise no change notice,
            // so the view relies on this event to redraw.
            ChartsChanged?.Invoke();
            // ClubName is computed from the user, so it is refreshed explicitly in case the club
            // changed.
            OnPropertyChanged(nameof(ClubName));
        }

        /// <summary>The monthly card window in calendar months (12 back + current).</summary>
        public const int CardMonths = 13;

        private string _durHead;
        public string DurationHeadline { get => _durHead; private set => Set(ref _durHead, value); }

        private string _durDetail;
        public string DurationDetail { get => _durDetail; private set => Set(ref _durDetail, value); }

        /// <summary>
        /// Whole units with group separators in the current culture, e.g. "€ 1,250" in an English
        /// culture.
        /// </summary>
        private string Money(decimal aAmount)
        {
            return Raw.Currency + " " + aAmount.ToString("N0");
        }

        /// <summary>The billed-amount card shows 2 decimals.</summary>
        private string Money2(decimal aAmount)
        {
            // Same as Money but with two decimals.
            return Raw.Currency + " " + aAmount.ToString("N2");
        }

        /// <summary>Chart labels for the card window - the months leading up to the report period.</summary>
        private List<string> NowMinus(int aCount, string aFormat)
        {
            // Month i is CardFrom plus i months; a trailing dot, as some abbreviated month names
            // carry, is trimmed.
            return Enumerable.Range(0, aCount).Select(i => Raw.CardFrom.AddMonths(i).ToString(aFormat).TrimEnd('.')).ToList();
        }

        private static string Signed(decimal aValue, string aFormat)
        {
            // Zero gets "±", so the text always carries a sign character.
            return (aValue > 0 ? "+" : aValue < 0 ? "−" : "±") + Math.Abs(aValue).ToString(aFormat);
        }

        private static string Arrow(decimal aValue, string aFormat)
        {
            // Like Signed but with a triangle arrow and a space, and used for the percentage and
            // point changes.
            return (aValue > 0 ? "▲ " : aValue < 0 ? "▼ " : "± ") + Math.Abs(aValue).ToString(aFormat);
        }

        /// <summary>The duration in days of each row of a stored-procedure table.</summary>
        private static List<int> DurationDays(System.Data.DataTable aTable)
        {
            // A null table gives an empty list; each row's "DurationDays" value is converted to
            // int, and a value that cannot convert throws into the caller's catch.
            return aTable == null ? new List<int>() : aTable.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToInt32(r["DurationDays"])).ToList();
        }

        #endregion

        #region Duration + billed charts

        private string _billHead;
        public string BilledHeadline { get => _billHead; private set => Set(ref _billHead, value); }

        private string _billDetail;
        public string BilledDetail { get => _billDetail; private set => Set(ref _billDetail, value); }

        /// <summary>Fired after each load - the view redraws the charts.</summary>
        public event Action ChartsChanged;

        /// <summary>
        /// Becomes true after the first successful load and never goes back to false.
        /// </summary>
        public bool IsLoaded { get; private set; }

        /// <summary>Legacy stored-procedure chart data comes wrapped as {Data = "{json}"}.</summary>
        private static JObject Json(object aChart)
        {
            // Anything other than a dictionary with a non-empty "Data" string returns null, which
            // the callers' null-conditional reads turn into keeping defaults; malformed JSON
            // throws into the caller's catch.
            if (aChart is System.Collections.Generic.IDictionary<string, object> dict
                && dict.TryGetValue("Data", out object data)
                && data is string s && s.Length > 0)
                return JObject.Parse(s);
            return null;
        }

        private static TValue Last<TValue>(JToken aArray)
        {
            // A non-array or empty array yields default, i.e. 0 for decimal.
            if (!(aArray is JArray arr) || arr.Count == 0) return default;
            return arr[arr.Count - 1].ToObject<TValue>();
        }

        /// <summary>Membership type distribution arrives name/value paired.</summary>
        private static List<(string Name, int Count)> TypeCounts(object aResult)
        {
            var list = new List<(string Name, int Count)>();
            // Expects a dictionary whose "data" entry is a sequence; any other shape yields an
            // empty list, which triggers the fallback date in Fetch.
            if (!(aResult is System.Collections.Generic.IDictionary<string, object> dict)
                || !dict.TryGetValue("data", out object data) || !(data is System.Collections.IEnumerable e)) return list;
            foreach (object item in e)
            {
                if (item == null) continue;
                System.Type t = item.GetType();
                // Items are read by reflection on properties named "name" and "value", so any
                // object with those properties works; a missing name becomes an empty string.
                string name = t.GetProperty("name")?.GetValue(item) as string ?? string.Empty;
                object value = t.GetProperty("value")?.GetValue(item);
                int count = value == null ? 0 : Convert.ToInt32(value);
                // Types with zero or negative counts are dropped, so they never appear as bars or
                // in the total.
                if (count > 0) list.Add((name, count));
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Plain snapshot filled by Fetch and read by Apply; list fields start empty so Apply can
        /// index and count without null checks.
        /// </summary>
        internal sealed class Data
        {
            public List<string> ActiveLabels = new List<string>();
            public List<int> Active = new List<int>();
            public int Joiners;
            public int Leavers;
            public List<string> MrrLabels = new List<string>();
            public List<decimal> Mrr = new List<decimal>();
            public List<string> ChurnLabels = new List<string>();
            public List<decimal> Churn = new List<decimal>();
            public List<int> ChurnLeavers = new List<int>();
            public decimal NewMrr;
            public decimal LostMrr;
            public List<(string Name, int Count)> Types = new List<(string Name, int Count)>();
            public string Currency = "€";
            /// <summary>
            /// Copies of DurationAvg and DurationCount, set together with them.
            /// </summary>
            public decimal AvgDays;
            public int Cohort;
            public List<string> DurationLabels = new List<string>();
            public List<decimal> DurationTrend = new List<decimal>();
            public decimal DurationAvg;
            public int DurationCount;
            /// <summary>
            /// Null when the prior window had no memberships.
            /// </summary>
            public decimal? DurationPriorAvg;
            public DateTime CardFrom;                 // first month of the duration + billed-amount card window
            public List<string> BilledLabels = new List<string>();
            public List<decimal> Billed = new List<decimal>();
            /// <summary>
            /// BilledM0 is 0 when nothing was billed; BilledM1 and BilledY1 stay null when their
            /// months are missing, which hides them in BilledDetail.
            /// </summary>
            public decimal BilledM0;
            public decimal? BilledM1;
            public decimal? BilledY1;
        }
    }
}
