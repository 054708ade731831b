/*
 * Three start-screen widgets share one pattern: Read gathers data into a plain object, Apply casts
 * that object back and copies it into the bound collections and text properties, and ApplyPreview
 * fills in fixed sample content instead. The attention widget turns StartSummary counters and the
 * leads badge into rows that each carry the screen to open. The revenue widget takes today's pay
 * lines from RevenueOverview. The recent-registrations widget lists newly added members and staff
 * from the dashboard feed over a selectable period. IsEmpty is computed from the collection count
 * and raises nothing itself, so each Apply and ApplyPreview raises it after filling the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    //
    // De 'Aandacht nodig'-widget: de tellers zorgen dat je iets dringends ziet
    // en meteen de plaats waar je het oplost.
    //
    public class AttentionWidget : StartWidget
    {
        public ObservableCollection<HomeAttentionRow> Rows { get; } = new ObservableCollection<HomeAttentionRow>();

        private string _emptyText;

        public AttentionWidget(StartWidgetDef d, StartContext c) : base(d, c) { }

        /// <summary>
        /// Computed from Rows with no notification of its own, so each method in this class that
        /// changes Rows raises IsEmpty afterwards.
        /// </summary>
        public bool IsEmpty => Rows.Count == 0;

        /// <summary>
        /// Only set in Apply, so ApplyPreview leaves it at whatever value it already had.
        /// </summary>
        public string EmptyText { get => _emptyText; private set => Set(ref _emptyText, value); }

        public override double MinBodyHeight => 150;

        /// <summary>
        /// Builds a fresh Data object stamped with Context.Now before any querying, so Apply later
        /// reports the start of the read as LastLoaded. Both permissions are evaluated once through
        /// Context.Gate and passed to StartSummary.Attention, which returns the counts and
        /// pay-sequence lists that the Annotate calls below turn into rows.
        /// </summary>
        protected override object Read(bool aForce)
        {
            Employee e = Context.Employee;
            Club lClub = Context.Club;
            Data d = new Data{At = Context.Now};
            bool l_allow_invoices = Context.Gate(() => e.AllowInvoices);
            bool l_allow_member = Context.Gate(() => e.AllowMember);

            StartAttention a = StartSummary.Attention(Context.User, Context.ClubId, l_allow_invoices, l_allow_member, l_allow_invoices);

            // "Mislukte domiciliëringen" opent de abonnementen met de betaalsequenties,
            // zonder dat scherm de CODA
            bool l_subs = Context.HasScreen("SEARCHSUBS");
            // When neither SEARCHSUBS nor CODA is available, the link is null and Annotate forces
            // the preset to None, so the row still shows its count but opens nothing.
            Annotate(a.FailedDirectDebits, T.Or("lblFailedDirectDebits", "Mislukte domiciliëringen"), "Bad", l_subs ? "SEARCHSUBS" : Context.HasScreen("CODA") ? "CODA" : null, l_subs ? AttentionPreset.PaySequences : AttentionPreset.None, a.FailedDirectDebitPays);
            // The PaySequences preset is passed even when the link is null; Annotate drops it in
            // that case, so a row never carries a preset without a target.
            Annotate(a.ExpiringSubscriptions, T.Or("lblSubsExpiringThisWeek", "Abonnementen die deze week vervallen"), "Warn", l_subs ? "SEARCHSUBS" : null, AttentionPreset.PaySequences, a.ExpiringSubscriptionPays);
            // Open balances link to SEARCHMEMBER with the OpenBalances preset and carry no
            // pay-sequence list.
            Annotate(a.OpenBalances, T.Or("lblOpenBalances", "Open saldi"), "Warn", Context.HasScreen("SEARCHMEMBER") ? "SEARCHMEMBER" : null, AttentionPreset.OpenBalances);
            // The leads count is only fetched when both club and employee allow sales; otherwise
            // null is passed and no row is added. The link prefers DASHBOARDSALES over
            // SEARCHSALES.
            Annotate(Context.Gate(() => lClub.AllowSales && e.AllowSales) ? Context.LeadsBadge() : null, T.Or("lblNewLeads", "Nieuwe leads"), "Accent", Context.HasScreen("DASHBOARDSALES") ? "DASHBOARDSALES" : Context.HasScreen("SEARCHSALES") ? "SEARCHSALES" : null);

            // Rows end up in the order of the Annotate calls above, so failed direct debits always
            // come before open balances and new leads.
            return d;

            // Zonder aantal of bij een aantal van 0 geen regel
            void Annotate(int? aCount, string aText, string aDot, string aLink, AttentionPreset aPreset = AttentionPreset.None, List<int> aPays = null)
            {
                if (aCount.HasValue && aCount.Value > 0) d.Rows.Add(new HomeAttentionRow{Text = aText, Count = aCount.Value, DotKey = aDot, LinkKey = aLink, Preset = aLink == null ? AttentionPreset.None : aPreset, PaySequences = aPays});
            }
        }

        protected override void Apply(object aData)
        {
            // Replaces the bound rows wholesale with those from Read and takes LastLoaded from the
            // timestamp set at the start of Read rather than the time of applying. It raises
            // IsEmpty only after the collection is final.
            Data l_data = (Data)aData;
            Rows.Clear();
            foreach (HomeAttentionRow l_row in l_data.Rows) Rows.Add(l_row);
            LastLoaded = l_data.At;
            EmptyText = T.Or("lblAllClear", "Niets dat aandacht vraagt.");
            OnPropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// Shows three fixed sample rows without links, presets or pay sequences, and leaves
        /// LastLoaded and EmptyText untouched.
        /// </summary>
        protected override void ApplyPreview()
        {
            Rows.Clear();
            Rows.Add(new HomeAttentionRow{Text = T.Or("lblFailedDirectDebits", "Mislukte domiciliëringen"), Count = 3, DotKey = "Bad"});
            Rows.Add(new HomeAttentionRow{Text = T.Or("lblSubsExpiringThisWeek", "Abonnementen die deze week vervallen"), Count = 7, DotKey = "Warn"});
            Rows.Add(new HomeAttentionRow{Text = T.Or("lblOpenBalances", "Open saldi"), Count = 12, DotKey = "Warn"});
            OnPropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// Carries the result of Read to Apply; At is the time at which Read began.
        /// </summary>
        private class Data
        {
            public DateTime At;
            public List<HomeAttentionRow> Rows = new List<HomeAttentionRow>();
        }
    }

    //
    // De omzet van de dag in de gewone betaalwijzen, hetzelfde BusinessLayer.RevenueOverview
    // dat ook het scherm Omzetrapport gebruikt: precies dezelfde cijfers, geen tweede berekening.
    //
    public class RevenueLineRow
    {
        public string Text { get; set; }

        /// <summary>
        /// Already formatted as currency text in Read, so Apply copies lines as they are.
        /// </summary>
        public string Amount { get; set; }
    }

    public class RevenueWidget : StartWidget
    {
        public ObservableCollection<RevenueLineRow> Lines { get; } = new ObservableCollection<RevenueLineRow>();

        /// <summary>
        /// Shown until Apply or ApplyPreview replaces it with a formatted total.
        /// </summary>
        private string _total = "–";

        public RevenueWidget(StartWidgetDef d, StartContext c) : base(d, c) { }

        public override string LinkText => $"{T.Or("lblRevenueReport", "Omzetrapport")} ›";

        /// <summary>
        /// Null when the user lacks the REVENUEREPORT screen, which leaves the widget without a
        /// link target.
        /// </summary>
        public override string LinkKey => Context.HasScreen("REVENUEREPORT") ? "REVENUEREPORT" : null;

        public override double MinBodyHeight => 150;

        private class Data
        {
            /// <summary>
            /// Kept as a number and formatted only in Apply, unlike the line amounts, which Read
            /// already formats.
            /// </summary>
            public decimal Total;
            public List<RevenueLineRow> Lines = new List<RevenueLineRow>();
        }

        public string Total { get => _total; private set => Set(ref _total, value); }

        public bool IsEmpty => Lines.Count == 0;

        protected override object Read(bool aForce)
        {
            DateTime l_day = Context.Now.Date;
            // Passing today as both start and end limits the report to a single day. The Month
            // series view is passed along, but only Kpi and PayLines are read here.
            RevenueOverviewModel l_model = new RevenueOverview(Context.User, l_day, l_day, Context.ClubId, RevenueSeriesView.Month).Build();
            // A missing Kpi gives a total of 0, shown as zero currency rather than the dash. The
            // loop below drops zero-total lines and keeps at most six, so eight non-zero pay
            // methods show only the six largest, and negative totals sort after every positive
            // one. "C2" formats with the current culture.
            Data l_data = new Data{Total = l_model.Kpi?.Incl ?? 0};
            // Alleen wat er vandaag was, grootste eerst
            foreach (RevenuePayLine l_row in l_model.PayLines.Where(x => x.Total != 0).OrderByDescending(x => x.Total).Take(6))
                l_data.Lines.Add(new RevenueLineRow{Text = l_row.Description, Amount = l_row.Total.ToString("C2")});
            return l_data;
        }

        protected override void Apply(object aData)
        {
            Data l_data = (Data)aData;
            Total = l_data.Total.ToString("C2");
            Lines.Clear();
            foreach (RevenueLineRow l_row in l_data.Lines) Lines.Add(l_row);
            // Stamped with the time of applying, unlike the attention widget, which uses the
            // moment its read started.
            LastLoaded = Context.Now;
            OnPropertyChanged(nameof(IsEmpty));
        }

        protected override void ApplyPreview()
        {
            // Fixed sample figures whose lines add up to the total: 820 + 430 = 1250.
            Total = 1250.ToString("C2");
            Lines.Clear();
            Lines.Add(new RevenueLineRow{Text = "Bancontact", Amount = 820.ToString("C2")});
            Lines.Add(new RevenueLineRow{Text = Sample("lblWidgetSampleCash", "Cash"), Amount = 430.ToString("C2")});
            OnPropertyChanged(nameof(IsEmpty));
        }
    }

    /// <summary>
    /// Value holds the day count as text, parsed by RecentRegistrationsWidget.Days; ToString
    /// returns Text so a period displays as its label.
    /// </summary>
    public class StartPeriod
    {
        public string Value { get; set; }
        public string Text { get; set; }

        public override string ToString() => Text;
    }

    /// <summary>
    /// Read sets exactly one of MemberId and EmployeeId, preview rows set neither, and HasBadge
    /// turns false when Badge is null or empty.
    /// </summary>
    public class RecentRegistrationRow
    {
        public int? MemberId { get; set; }
        public int? EmployeeId { get; set; }
        public string Initials { get; set; }
        public string Name { get; set; }
        public string Sub { get; set; }
        public string Badge { get; set; }
        public System.Windows.Media.Brush BadgeBack { get; set; }
        public System.Windows.Media.Brush BadgeFore { get; set; }
        public bool HasBadge => !string.IsNullOrEmpty(Badge);
        public string When { get; set; }
    }

    public class RecentRegistrationsWidget : StartWidget
    {
        /// <summary>
        /// Two fixed periods, 7 and 30 days. The first is the default, and Filter compares against
        /// it by reference.
        /// </summary>
        private readonly List<StartPeriod> _periods;
        private StartPeriod _selected;

        public ObservableCollection<RecentRegistrationRow> Rows { get; } = new ObservableCollection<RecentRegistrationRow>();

        public RecentRegistrationsWidget(StartWidgetDef d, StartContext c) : base(d, c)
        {
            // The plural rule is resolved with the day count before string.Format fills in {0}, so
            // each label can use the form that fits 7 or 30.
            _periods = new List<StartPeriod>
            {
                new StartPeriod{Value = "7", Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lbllastdays", "Laatste {0} dagen"), 7), 7)},
                new StartPeriod{Value = "30", Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lbllastdays", "Laatste {0} dagen"), 30), 30)}
            };
            // Starting on 7 days also makes Filter return null until another period is chosen.
            _selected = _periods[0];
        }

        public bool IsEmpty => Rows.Count == 0;

        public override double MinBodyHeight => 230;

        public override IList<StartPeriod> Periods => _periods;

        public override StartPeriod SelectedPeriod
        {
            get => _selected;
            // A null value is ignored. PeriodChanged fires only when Set reports an actual change,
            // and it passes this widget as the argument.
            set { if (value != null && Set(ref _selected, value, nameof(SelectedPeriod))) PeriodChanged?.Invoke(this); }
        }

        /// <summary>
        /// Static, so one handler serves every instance and tells widgets apart by the argument.
        /// </summary>
        public static event Action<StartWidget> PeriodChanged;

        // De standaardperiode wordt niet bewaard
        public override string Filter
        {
            // For example, with 30 days selected Filter returns "30", and with the default it
            // returns null.
            get => _selected == _periods[0] ? null : _selected?.Value;
            set
            {
                // A null or unknown value matches nothing and keeps the current period. The field
                // is assigned directly, so unlike the SelectedPeriod setter this never raises
                // PeriodChanged.
                StartPeriod l_match = _periods.FirstOrDefault(x => x.Value == value);
                if (l_match != null) { _selected = l_match; OnPropertyChanged(nameof(SelectedPeriod)); }
            }
        }

        /// <summary>
        /// Falls back to 7 when the selection is null or its value is not a number.
        /// </summary>
        private int Days => int.TryParse(_selected?.Value, out int aValue) ? aValue : 7;

        /// <summary>
        /// Appends the day count to the base key, so the 7-day and 30-day results get different
        /// keys.
        /// </summary>
        protected override string CacheKey => $"{base.CacheKey}|{Days}";

        protected override object Read(bool aForce)
        {
            StartContext context = Context;
            string l_language = T.LanguageId;
            Feeds l_feeds = new Feeds(context.User, Feed.FeedType.Dashboard, context.ClubId, Days);
            // Entries without either id are skipped. The key prefixes E or M so an employee and a
            // member with the same number stay apart, e.g. E12 and M12. Take(10) counts people
            // after de-duplication, but a person skipped inside the loop still uses up one of the
            // ten.
            List<RecentRegistrationRow> l_rows = new List<RecentRegistrationRow>();

            // Dezelfde persoon maar één keer: de eerste vermelding telt
            foreach (Feed l_item in l_feeds.Cast<Feed>()
                .Where(x => x.EmployeeId != null || x.MemberId != null)
                .GroupBy(x => x.EmployeeId != null ? "E" + x.EmployeeId : "M" + x.MemberId).Select(x => x.First()).Take(10))
            {
                RecentRegistrationRow l_row = new RecentRegistrationRow{When = l_item.GetTimesAgo(l_language)};
                if (l_item.EmployeeId != null)
                {
                    Employee l_employee = context.User.Employees.FindById((int)l_item.EmployeeId);
                    // An employee id that no longer resolves is skipped, so fewer than ten rows
                    // can result.
                    if (l_employee == null) continue;
                    l_row.EmployeeId = l_employee.EmployeeId;
                    l_row.Name = l_employee.FullName;
                    l_row.Sub = T.Or("btnNewEmployee", "Nieuw personeelslid");
                    // The group is only read when the Gate check yields true; otherwise the row
                    // gets no badge.
                    AccessGroup l_group = context.Gate(() => l_employee.AccessGroup != null) ? l_employee.AccessGroup : null;
                    // The background comes from the group's color, with the given default used
                    // when it is blank or unparseable; the text is always white.
                    if (l_group != null) { l_row.Badge = l_group.Description; l_row.BadgeBack = BrushOf(l_group.ColorHtml, "#E4E7EB"); l_row.BadgeFore = System.Windows.Media.Brushes.White; }
                }
                else
                {
                    l_row.MemberId = (int)l_item.MemberId;
                    l_row.Name = l_item.FullNameStartWithFamily;
                    l_row.Sub = T.Or("BTNNEWMEMBER", "Nieuwe klant");
                    // If resolving the retention text or colors throws, Badge is cleared so
                    // HasBadge turns false; any brushes assigned before the failure may remain on
                    // the row.
                    try { l_row.Badge = context.User.RetentionStatus(l_item.RetentionStatus, l_language); (l_row.BadgeBack, l_row.BadgeFore) = SearchRowValues.RetentionPill(l_item.RetentionStatus); } catch { l_row.Badge = null; }
                }
                // Derived from whichever name the branch above set.
                l_row.Initials = InitialsOf(l_row.Name);
                l_rows.Add(l_row);
            }
            return l_rows;
        }

        protected override void Apply(object aData)
        {
            Rows.Clear();
            foreach (RecentRegistrationRow l_row in (List<RecentRegistrationRow>)aData) Rows.Add(l_row);
            // Stamped with the time of applying, not the time of reading.
            LastLoaded = Context.Now;
            OnPropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// Two fixed member rows without ids or badges.
        /// </summary>
        protected override void ApplyPreview()
        {
            Rows.Clear();
            string l_newMember = T.Or("BTNNEWMEMBER", "Nieuwe klant");
            Rows.Add(new RecentRegistrationRow{Initials = "EJ", Name = "Emma Janssens", Sub = l_newMember, When = "2 d"});
            Rows.Add(new RecentRegistrationRow{Initials = "LP", Name = "Lucas Peeters", Sub = l_newMember, When = "5 d"});
            OnPropertyChanged(nameof(IsEmpty));
        }

        /// <summary>
        /// Takes the first letter of the first word plus the first letter of the last word,
        /// uppercased. "ab cd ef" gives "AE", a single word "ab" gives "A", and a null or blank
        /// name gives "?".
        /// </summary>
        private static string InitialsOf(string aName)
        {
            string[] l_parts = (aName ?? string.Empty).Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            if (l_parts.Length == 0) return "?";
            return ((l_parts[0].Substring(0, 1) + (l_parts.Length > 1 ? l_parts[l_parts.Length - 1].Substring(0, 1) : string.Empty))).ToUpper();
        }

        /// <summary>
        /// Parses an HTML color into a brush, using the fallback when the value is blank or fails
        /// to parse. Freezing makes the brush unmodifiable and shareable across threads. If the
        /// fallback itself fails to parse, the exception from the catch block propagates.
        /// </summary>
        private static System.Windows.Media.Brush BrushOf(string aHtml, string aFallback)
        {
            try { var l_brush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString(string.IsNullOrWhiteSpace(aHtml) ? aFallback : aHtml); l_brush.Freeze(); return l_brush; }
            catch { var l_brush = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString(aFallback); l_brush.Freeze(); return l_brush; }
        }
    }
}
