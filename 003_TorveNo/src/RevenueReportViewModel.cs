/*
 * A view model for the revenue report. It keeps the report options and the period choice per user,
 * and a search takes a snapshot of both before running the RevenueReport query. The deferred query
 * blanks amounts on rows without a description and stores the table in Data. After each search,
 * BuildOverview reads the table rows in order as blocks. It fills the overview line collections,
 * the KPI card texts, the per-row differences and the check of payment methods against revenue,
 * then raises change notifications. RevenueLine carries one display line with its fixed amount and
 * optional bar share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Omzetrapport: kiezen en bekijken.</summary>
    public class RevenueReportViewModel : SearchViewModelBase<DataRowView>
    {
        /// <summary>
        /// The Details, VatPerc, MoneyInOut, Balance and Invoiced properties read Options by
        /// position, not by Id, so the order of the Add calls in the constructor must match these
        /// ids.
        /// </summary>
        public const int OptionDetails = 1, OptionVatPerc = 2, OptionMoneyInOut = 3, OptionBalance = 4, OptionInvoiced = 5;
        private const string InvoicedSetting = "search_settings_revenue_invoiced";
        /// <summary>
        /// These fields are set only in PrepareQuery, so the export names, the Excel texts and the
        /// KPI period describe the last search, not the period currently being chosen.
        /// </summary>
        private DateTime _from, _to;
        private SearchPeriod _searchedPeriod;
        private int _searchedMonth;
        public DataTable Data { get; private set; }
        public event Action DataChanged;

        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.Today) { MonthLooksBack = true };
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> Options { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();

        /// <summary>Weergave ‘Overzicht’ (kaarten) of ‘Tabel’ (het volledige rapport). Onthouden, per gebruiker.</summary>
        private bool _showOverview = true;

        public RevenueReportViewModel(ConnectedUser aUser) : base(aUser)
        {
            // Items are added in the same order as the option ids; index 0 is Details and index 4
            // is the invoiced split.
            Options.Add(new MultiSelectItem { Id = OptionDetails, Text = T.Or("lblDetails1", "Details") });
            Options.Add(new MultiSelectItem { Id = OptionVatPerc, Text = T.Or("lblVatPerc", "BTW %") });
            Options.Add(new MultiSelectItem { Id = OptionMoneyInOut, Text = T.Or("lblMoneyInOut", "Geld In/Uit") });
            Options.Add(new MultiSelectItem { Id = OptionBalance, Text = T.Get("lblstartbalance") + "/" + T.Get("lblendbalance") });
            Options.Add(new MultiSelectItem { Id = OptionInvoiced, Text = T.Or("lblInvoicedSplit", "Kas/Factuur") });
            // While _loading is set, SaveSettings returns at once. If reading the stored values
            // throws, the empty catch leaves the options checked so far as they are, and the
            // finally clears the flag.
            _loading = true;
            try
            {
                // The first run stores "00000" at club 0, so Param below finds a value.
                if (User != null && !User.Parameters.HasParameter("search_settings", 0))
                    User.Parameters.Insert("search_settings", "00000", 0, "", "", true);
                // Padding with "0000" guarantees at least four characters; for example a stored
                // "1" becomes "10000" and then "1000", so only Details is checked.
                var lValue = (Param("search_settings") + "0000").Substring(0, 4);
                Options[0].IsChecked = lValue[0] == '1';
                Options[1].IsChecked = lValue[1] == '1';
                Options[2].IsChecked = lValue[2] == '1';
                Options[3].IsChecked = lValue[3] == '1';
                // The invoiced split has its own parameter; any value other than "1" leaves it
                // unchecked.
                Options[4].IsChecked = Param(InvoicedSetting) == "1"; // CONVENTIE: standaard uit, opgeslagen per gebruiker
            }
            catch { }
            finally { _loading = false; }
            // Each checkbox change saves all options at once, including the first four characters
            // of search_settings and the separate invoiced flag.
            foreach (var lOption in Options)
                lOption.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(MultiSelectItem.IsChecked)) SaveSettings(); };

            // A user without the right to change the filter always starts from the reset period.
            if (!FiltersEnabled) Period.Reset();
            // RangeText is computed from Period, so any change to Period re-raises it.
            Period.PropertyChanged += (s, e) => OnPropertyChanged(nameof(RangeText));

            // Only the stored value "table" selects the table; an empty result from a failed read
            // also gives the overview.
            _showOverview = ReadViewSetting() != "table";   // CONVENTIE: 'Overzicht' (kaarten) is de standaardweergave; onthouden per gebruiker
        }

        /// <summary>CONVENTIE: per gebruiker onthouden weergave. Veld 'Gui/revenuereportview' ('overview' of 'table') in
        /// het bestand met de clientinstellingen.</summary>
        public bool ShowOverview
        {
            get { return _showOverview; }
            set
            {
                // When Set reports no change, the method stops, so the settings file is only
                // written on a real change.
                if (!Set(ref _showOverview, value)) return;
                OnPropertyChanged(nameof(ShowTable));
                // A failed write is only logged; the in-memory view stays switched for this
                // session.
                try { (System.Windows.Application.Current as App)?.ClientSettings?.WriteGuiClientSetting(ViewSetting, value ? "overview" : "table"); }
                catch (Exception ex) { DebugLog.Warn("omzetrapport: weergave: " + ex.Message, "Revenue"); }
            }
        }

        /// <summary>
        /// ShowTable is the inverse of ShowOverview, and its setter goes through ShowOverview so
        /// both notifications and the stored setting stay in step.
        /// </summary>
        public bool ShowTable
        {
            get { return !_showOverview; }
            set { ShowOverview = !value; }
        }

        private const string ViewSetting = "revenuereportview";

        /// <summary>
        /// Returns an empty string when there is no App, no ClientSettings or the read throws; the
        /// constructor treats that as the overview.
        /// </summary>
        private static string ReadViewSetting()
        {
            try
            {
                var lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                return lSettings?.INIRead(lSettings.IniFilePath, "Gui", ViewSetting) ?? string.Empty;
            }
            catch { return string.Empty; }
        }

        /// <summary>Het bereik in de knop van het periodekaartje (bv. 17/05/2026 – 17/05/2026).</summary>
        public string RangeText
        {
            get
            {
                var lRange = Period.Range(); var lFrom = lRange.Item1; var lTo = lRange.Item2;
                // An open-ended range reaching MinDate or MaxDate produces no text rather than an
                // extreme date.
                if (lFrom <= PeriodSelection.MinDate || lTo >= PeriodSelection.MaxDate) return string.Empty;
                // A single day is shown as one date, a longer range as two dates joined by a dash.
                return lFrom == lTo ? lFrom.ToString("dd/MM/yyyy") : lFrom.ToString("dd/MM/yyyy") + " – " + lTo.ToString("dd/MM/yyyy");
            }
        }

        public bool Details { get { return Options[0].IsChecked; } }
        public bool VatPerc { get { return Options[1].IsChecked; } }
        public bool MoneyInOut { get { return Options[2].IsChecked; } }
        public bool Balance { get { return Options[3].IsChecked; } }
        public bool Invoiced { get { return Options[4].IsChecked; } }

        public override string Title { get { return T.Or("lblRevenueReport", "Omzetrapport"); } }
        public override bool CanSearch { get { return Emp?.AllowPosRevenueReport ?? false; } }
        public override bool CanClearFilters { get { return Emp?.AllowPosChangeFilter ?? false; } }

        /// <summary>Of 'Periode wijzigen' in de werkbalk actief is: niet voor wie het filter niet mag wijzigen.</summary>
        public bool FiltersEnabled { get { return Emp?.AllowPosChangeFilter ?? false; } }
        public override string ExportName
        {
            get
            {
                var lBase = T.Or("lblRevenueReport", "Omzetrapport");
                // For a month search the name ends in the month name from the current culture and
                // the year of the start date.
                if (_searchedPeriod == SearchPeriod.Month)
                    return lBase + "_" + MonthName(_searchedMonth) + "_" + _from.Year;
                // A single day adds its date; a multi-day range that is not a month gets the bare
                // report name.
                return _from == _to ? lBase + "_" + _from.ToString("dd-MM-yy") : lBase;
            }
        }

        /// <summary>De kop in de Excel: de clubnaam gevolgd door wat er getoond wordt.</summary>
        public string ExcelTitle
        {
            get
            {
                // Without a club (ClubId zero or less) the report title stands in for the club
                // name.
                var lClub = ClubId <= 0 ? T.Or("lblRevenueReport", "Omzetrapport")
                    : User.CurrentClub?.Description ?? string.Empty;
                return lClub + " " + ExcelSheet;
            }
        }

        /// <summary>De naam van het tabblad in de Excel.</summary>
        public string ExcelSheet
        {
            get
            {
                if (_searchedPeriod == SearchPeriod.Month)
                    return MonthName(_searchedMonth) + " - " + _from.Year;
                if (_from == _to)
                    return _from.ToString("dd-MM-yy");
                return _from.ToString("dd-MM-yy") + " - " + _to.ToString("dd-MM-yy");
            }
        }

        public bool SearchedVat { get; private set; }
        public bool SearchedDetails { get; private set; }
        public bool SearchedInvoiced { get; private set; }
        public DateTime ReportFrom { get { return _from; } }     // de gezochte periode
        public DateTime ReportTo { get { return _to; } }
        public string ClubName { get { return User?.CurrentClub?.Description ?? string.Empty; } }

        private static string MonthName(int aMonth)
        {
            // The month is clamped to 1–12, so 0 gives January and 13 gives December; only the
            // month part of the date is formatted.
            return new DateTime(2000, Math.Max(1, Math.Min(12, aMonth)), 1).ToString("MMMM");
        }

        private bool _loading;
        private void SaveSettings()
        {
            // Nothing is written while the constructor applies stored values or when there is no
            // user.
            if (_loading || User == null) return;
            try
            {
                var lValue = Param("search_settings");
                // The first four characters are rebuilt from the checkboxes, and any characters
                // after the fourth are kept; for example stored "00001" with Details and Balance
                // checked becomes "1001" plus "1", which is "10011".
                var lIncl = (Details ? "1" : "0") + (VatPerc ? "1" : "0") + (MoneyInOut ? "1" : "0") + (Balance ? "1" : "0")
                    + (lValue.Length > 4 ? lValue.Substring(4) : string.Empty);
                SaveParameter("search_settings", lIncl);
                SaveParameter(InvoicedSetting, Invoiced ? "1" : "0");
            }
            catch (Exception ex) { DebugLog.Warn("omzetrapport: instellingen: " + ex.Message, "Revenue"); }
        }

        /// <summary>
        /// A missing parameter is inserted at club 0; an existing one is updated through Update
        /// with the current ClubId.
        /// </summary>
        private void SaveParameter(string aName, string aValue)
        {
            if (!User.Parameters.HasParameter(aName, 0))
                User.Parameters.Insert(aName, aValue, 0, "", "", true);
            else
                User.Parameters.Update(aValue, aName, string.Empty, ClubId);
        }

        /// <summary>
        /// Only the period is reset; the option checkboxes keep their state.
        /// </summary>
        public override void ClearFilters()
        {
            Period.Reset();
        }

        protected override Func<IEnumerable<DataRowView>> PrepareQuery()
        {
            if (!FiltersEnabled) Period.Reset();                       // geen filterrecht: terug op ‘vandaag’ vóór de query wordt gebouwd
            var lRange = Period.Range(); var lFrom = lRange.Item1; var lTo = lRange.Item2;
            // The period is captured here so the export and overview texts keep describing this
            // search if the user changes Period afterwards.
            _from = lFrom; _to = lTo;
            _searchedPeriod = Period.Period;
            _searchedMonth = Period.Month;
            // The options are copied into locals so the deferred query uses their values at
            // preparation time, not when it runs.
            var lVat = VatPerc;
            var lDetails = Details;
            var lCash = MoneyInOut;
            var lBalance = Balance;
            var lInvoiced = Invoiced;
            SearchedVat = lVat;
            SearchedDetails = lDetails;
            SearchedInvoiced = lInvoiced;
            // CONVENTIE: of credittransacties bij de omzet worden geteld; veld 'pos_revenue_incl_credit' ('1' = standaard).
            var lShowCredit = Param("pos_revenue_incl_credit").Trim();
            // Any value other than "0" or "1", including an empty one, falls back to "1".
            if (lShowCredit != "0" && lShowCredit != "1") lShowCredit = "1";
            var lClub = ClubId;
            var lUser = User;
            // The returned function does the report work. It stores the table in Data before
            // returning the rows, and BuildOverview, called from AfterSearch, reads that Data.
            return () =>
            {
                // The flag lFrom == lTo tells the report that a single day was searched.
                var lTable = new RevenueReport(lUser, lFrom, lTo, lClub.ToString(), lVat, lDetails, lCash, lFrom == lTo, lBalance, lInvoiced, lShowCredit, true).GetClubRevenueReportTotal;
                // CONVENTIE: rijen zonder omschrijving tonen geen bedragen.
                foreach (DataRow lTableRow in lTable.Rows)
                    if (string.IsNullOrWhiteSpace(Convert.ToString(lTableRow["description"])))
                        foreach (DataColumn lNumericColumn in lTable.Columns)
                            if (lNumericColumn.DataType == typeof(decimal))
                                lTableRow[lNumericColumn] = DBNull.Value;
                // Data keeps the whole table, including columns that IsHiddenColumn keeps out of
                // view, because BuildOverview and RevenueTotal read them.
                Data = lTable;
                return lTable.DefaultView.Cast<DataRowView>().ToList();
            };
        }
        /// <summary>
        /// The row view itself serves as its key.
        /// </summary>
        protected override object KeyOf(DataRowView r) { return r; }
        /// <summary>
        /// The overview is rebuilt before DataChanged fires, so listeners see the new lines and
        /// KPIs.
        /// </summary>
        protected override void AfterSearch() { BuildOverview(); DataChanged?.Invoke(); }

        private decimal? _selected;

        /// <summary>De som van de geselecteerde omzetrijen (null bij een totaalrij), voor de onderkant van het venster.</summary>
        public void SetSelectedTotal(decimal? aSum)
        {
            // UpdateCount is called with an empty list only to refresh the count text;
            // OnCountChanged builds the text from _selected and RevenueTotal, not from that list.
            _selected = aSum;
            UpdateCount(new List<DataRowView>());
        }

        protected override void OnCountChanged(IList<DataRowView> aSelected)
        {
            // Before the first search or with no rows, the count text is left unchanged.
            if (Data == null || !HasRows) return;
            var lText = T.Get("lblTotal") + " " + Money(RevenueTotal);
            if (_selected != null)
                lText += "  •  " + T.Get("lblTotalSelected") + " " + Money(_selected.Value);
            CountText = lText;
        }

        /// <summary>Het bedrag van de regel 'Totaal' in het rapport.</summary>
        public decimal RevenueTotal
        {
            get
            {
                // Rows are scanned in table order and the first row whose trimmed description
                // equals the total label and whose total is not null wins; with no match, the
                // result is 0.
                if (Data == null) return 0;
                string lTotal = T.Get("lblTotal");
                foreach (DataRow lReportRow in Data.Rows)
                    if (Convert.ToString(lReportRow["description"]).Trim() == lTotal && !lReportRow.IsNull("total"))
                        return Convert.ToDecimal(lReportRow["total"]);
                return 0;
            }
        }

        /// <summary>De kolommen die niet getoond worden.</summary>
        public static bool IsHiddenColumn(string aName)
        {
            // These are bookkeeping columns of the report table, kept out of the display.
            return aName == "revenue_id" || aName == "LineType" || aName == "FontStyle";
        }

        /// <summary>Een bedrag voor in het schema.</summary>
        public string FormatMoney(decimal aAmount) { return Money(aAmount); }

        /// <summary>Een bedrag zoals hier gebruikelijk: een negatief bedrag met het minteken voor ‘€’ (‘−55,00 €’).</summary>
        public string SignedMoney(decimal aAmount) { return aAmount < 0 ? "−" + Money(-aAmount).TrimStart() : Money(aAmount); }
        /// <summary>
        /// All KPI texts and flags below are reset and filled by BuildOverview after each search.
        /// </summary>
        public string KpiRevenue { get; private set; }
        public string KpiPeriod { get; private set; }
        public string KpiExVat { get; private set; }
        public string KpiVat { get; private set; }
        public string KpiVatRates { get; private set; }
        public bool HasVatKpis { get; private set; }
        public bool HasFourthKpi { get; private set; }
        public string KpiFourthLabel { get; private set; }
        public string KpiFourth { get; private set; }
        public string KpiFourthNote { get; private set; }
        public string PayTotalText { get; private set; }
        public bool HasPayTotal { get; private set; }
        public bool HasCash { get { return CashLines.Count > 0; } }
        public bool HasCredit { get { return CreditLines.Count > 0; } }
        public bool HasBalanceOption { get; private set; }
        public bool CheckOk { get; private set; }
        public bool CheckFailed { get; private set; }
        public string CheckText { get; private set; }
        public bool HasDifferences { get { return _differences.Count > 0; } }

        /// <summary>Het verschil tussen het totaal van een rij en de som van haar betaaldelen (null zonder verschil).</summary>
        public decimal? DifferenceOf(DataRow r)
        {
            decimal lDifference;
            // The lookup is by DataRow reference, so only rows of the current Data table can
            // match.
            return r != null && _differences.TryGetValue(r, out lDifference) ? (decimal?)lDifference : null;
        }

        /// <summary>Tussenrijen die het rapport als opvallende balk tekent (ex btw, btw).</summary>
        public bool IsBandRow(DataRow r) { return r != null && _bandRows.Contains(r); }

        public static bool IsPayColumn(DataColumn c)
        {
            // A payment column is any column not excluded here. For example, "description",
            // "total", "EXVAT", the two split columns and a column ending in " %" are all
            // excluded.
            return !IsHiddenColumn(c.ColumnName)
                && c.ColumnName != "description" && c.ColumnName != "total" && c.ColumnName != "EXVAT"
                && c.ColumnName != "__invoiced" && c.ColumnName != "__not_invoiced"
                && !IsVatColumn(c);
        }

        /// <summary>
        /// VAT rate columns are recognised by their name ending in a space and a percent sign.
        /// </summary>
        public static bool IsVatColumn(DataColumn c) { return c.ColumnName.EndsWith(" %", StringComparison.Ordinal); }

        /// <summary>
        /// Both sets are keyed by DataRow reference, are rebuilt on each BuildOverview and are only
        /// valid for the current Data table.
        /// </summary>
        private readonly Dictionary<DataRow, decimal> _differences = new Dictionary<DataRow, decimal>();
        private readonly HashSet<DataRow> _bandRows = new HashSet<DataRow>();

        private static decimal? Dec(DataRow r, string aColumn)
        {
            // Returns null when the column is missing or the value is DBNull, so callers can
            // choose their own default.
            return r.Table.Columns.Contains(aColumn) && !r.IsNull(aColumn) ? Convert.ToDecimal(r[aColumn]) : (decimal?)null;
        }

        /// <summary>De regels van het overzicht.</summary>
        public System.Collections.ObjectModel.ObservableCollection<RevenueLine> GroupLines { get; } = new System.Collections.ObjectModel.ObservableCollection<RevenueLine>();
        public System.Collections.ObjectModel.ObservableCollection<RevenueLine> GroupTotals { get; } = new System.Collections.ObjectModel.ObservableCollection<RevenueLine>();
        public System.Collections.ObjectModel.ObservableCollection<RevenueLine> PayLines { get; } = new System.Collections.ObjectModel.ObservableCollection<RevenueLine>();
        public System.Collections.ObjectModel.ObservableCollection<RevenueLine> CashLines { get; } = new System.Collections.ObjectModel.ObservableCollection<RevenueLine>();
        public System.Collections.ObjectModel.ObservableCollection<RevenueLine> CreditLines { get; } = new System.Collections.ObjectModel.ObservableCollection<RevenueLine>();
        private void BuildOverview()
        {
            // Everything is cleared first so lines from an earlier search never stay behind, even
            // when Data is null.
            GroupLines.Clear(); GroupTotals.Clear(); PayLines.Clear(); CashLines.Clear(); CreditLines.Clear();
            _differences.Clear(); _bandRows.Clear();
            KpiRevenue = KpiExVat = KpiVat = KpiVatRates = KpiFourthLabel = KpiFourth = KpiFourthNote = PayTotalText = CheckText = string.Empty;
            HasVatKpis = HasFourthKpi = HasPayTotal = CheckOk = CheckFailed = false;
            // The balance flag follows the current checkbox, not the searched snapshot.
            HasBalanceOption = Balance;
            var lTable = Data;
            if (lTable != null)
            {
                string lTotal = T.Get("lblTotal"),
                       lExVat = T.Get("lblExVat"), lVat = T.Get("lblVat");
                // The cash block is recognised by the translated labels of these keys.
                var lCashDescriptions = new HashSet<string>(new[] { "lblMoneyIn", "lblMoneyOut", "lblCashBalance", "lblstartbalance", "lblendbalance" }.Select(k => T.Get(k)));
                var lPayColumns = lTable.Columns.Cast<DataColumn>().Where(IsPayColumn).ToList();
                // Per-row differences are only computed when Details was searched and the table
                // has at least one payment column.
                bool lShowDetails = SearchedDetails && lPayColumns.Count > 0;
                var lGroupRows = new List<(DataRow r, string Name, decimal? Total)>();
                var lPayRows = new List<(string Name, decimal Total, bool Bold)>();
                DataRow lTotalRow = null;
                decimal? lPayTotal = null;
                // CONVENTIE: het rapport bestaat uit blokken: omzetgroepen, ex btw, btw, totaal, betaalwijzen en kas, krediet.
                int lStage = 0;
                // The rows are read as a state machine. Stage 0 collects group rows until the
                // first BOLD row, and stage 1 takes the ex-VAT and VAT rows and then the total
                // row. Stage 2 takes cash and payment rows until a BOLD total row, and stage 3
                // puts every remaining row into CreditLines.
                foreach (DataRow lTableRow in lTable.Rows)
                {
                    string lDescription = Convert.ToString(lTableRow["description"]).Trim();
                    string lFontStyle = Convert.ToString(lTableRow["FontStyle"]);
                    decimal? lAmount = Dec(lTableRow, "total");
                    // Rows without a description, including those blanked by the query, are
                    // skipped in every stage.
                    if (lDescription.Length == 0) continue;
                    if (lStage == 0)
                    {
                        // The first BOLD row does not continue, so it is handled by stage 1 in the
                        // same pass.
                        if (lFontStyle != "BOLD") { lGroupRows.Add((lTableRow, lDescription, lAmount)); continue; }
                        lStage = 1;
                    }
                    if (lStage == 1)
                    {
                        // The ex-VAT and VAT rows are marked as band rows for the table and also
                        // become KPI texts and group totals.
                        if (lDescription == lExVat) { _bandRows.Add(lTableRow); KpiExVat = SignedMoney(lAmount ?? 0); GroupTotals.Add(new RevenueLine(lDescription, SignedMoney(lAmount ?? 0), lAmount)); }
                        else if (lDescription == lVat) { _bandRows.Add(lTableRow); KpiVat = SignedMoney(lAmount ?? 0); GroupTotals.Add(new RevenueLine(lDescription, SignedMoney(lAmount ?? 0), lAmount)); }
                        else { lTotalRow = lTableRow; GroupTotals.Add(new RevenueLine(lDescription, SignedMoney(lAmount ?? 0), lAmount) { IsBold = true }); lStage = 2; }
                    }
                    else if (lStage == 2)
                    {
                        // Cash rows can appear anywhere in stage 2 and never end the stage.
                        if (lCashDescriptions.Contains(lDescription))
                            CashLines.Add(new RevenueLine(lDescription, SignedMoney(lAmount ?? 0), lAmount) { IsBold = lFontStyle == "BOLD" });
                        else if (lDescription == lTotal && lFontStyle == "BOLD")
                        {
                            lPayTotal = lAmount ?? 0;
                            lStage = 3;
                        }
                        else
                        {
                            // A leading total label and a space are stripped, so if the label is
                            // "X", then "X Card" becomes "Card".
                            string lName = lDescription.StartsWith(lTotal + " ", StringComparison.Ordinal) ? lDescription.Substring(lTotal.Length + 1) : lDescription;
                            lPayRows.Add((lName, lAmount ?? 0, false));
                        }
                    }
                    else
                        CreditLines.Add(new RevenueLine(lDescription, SignedMoney(lAmount ?? 0), lAmount));  // krediet: zonder staaf
                }
                // The revenue is the first total row in the table, usually the total of stage 1.
                decimal lRevenue = RevenueTotal;
                // The group maximum is the sum of absolute totals, so shares are parts of the
                // whole; for example groups of 300 and −100 give 400, which makes the shares 75 %
                // and 25 %.
                decimal lGroupMax = lGroupRows.Sum(g => Math.Abs(g.Total ?? 0));
                foreach (var lGroup in lGroupRows)
                {
                    decimal lGroupShare = lGroup.Total ?? 0;
                    double lShare = lGroupMax != 0 ? (double)(Math.Abs(lGroupShare) / lGroupMax) : 0d;
                    // A zero group shows "-", the bar share is clamped to 0–1, and ShareText is
                    // the rounded percentage.
                    var lLine = new RevenueLine(lGroup.Name, lGroupShare == 0 ? "-" : SignedMoney(lGroupShare), lGroup.Total) { HasBar = true, Share = Math.Max(0, Math.Min(1, lShare)), ShareText = Math.Round(lShare * 100).ToString("0") + " %" };
                    GroupLines.Add(lLine);
                }
                // Payment bars are relative to the largest payment, not to the sum; for example
                // 300 and 150 give shares of 1 and 0.5. They get no ShareText, so HasShare is
                // false for them.
                decimal lPayMax = lPayRows.Count > 0 ? lPayRows.Max(p => Math.Abs(p.Total)) : 0;
                foreach (var lPay in lPayRows)
                    PayLines.Add(new RevenueLine(lPay.Name, SignedMoney(lPay.Total), lPay.Total) { HasBar = true, Share = lPayMax == 0 ? 0 : (double)(Math.Abs(lPay.Total) / lPayMax) });
                if (lPayTotal != null) { HasPayTotal = true; PayTotalText = SignedMoney(lPayTotal.Value); }
                // CONVENTIE: met 'Details' wordt per rij het verschil tussen het totaal en de som van de betaaldelen bewaard.
                if (lShowDetails)
                {
                    // A difference is kept for a group row that has a total or at least one
                    // payment value; for example a total of 100 with payments of 60 and 30 stores
                    // 10.
                    foreach (var lGroupRow in lGroupRows)
                        if (lGroupRow.Total != null
                            || !lPayColumns.All(c => lGroupRow.r.IsNull(c)))
                            _differences[lGroupRow.r] = (lGroupRow.Total ?? 0)
                                - lPayColumns.Sum(c => Dec(lGroupRow.r, c.ColumnName) ?? 0);
                    // The total row gets the same difference, so the table can show the gap on the
                    // total line as well.
                    if (lTotalRow != null)
                        _differences[lTotalRow] = (Dec(lTotalRow, "total") ?? 0)
                            - lPayColumns.Sum(c => Dec(lTotalRow, c.ColumnName) ?? 0);
                }
                if (lPayTotal != null)
                {
                    // CONVENTIE: de som van de betaalwijzen moet aansluiten op de omzet
                    decimal lDifference = lRevenue - lPayTotal.Value;
                    // A difference under one cent counts as matching, which absorbs rounding in
                    // the report.
                    if (Math.Abs(lDifference) < (decimal)0.01)
                    {
                        CheckOk = true;
                        CheckText = T.Or("lblRevenueCheckOk", "Betaalwijzen sluiten aan op de omzet");
                    }
                    else
                    {
                        CheckFailed = true;
                        // Group rows whose own difference is at least a cent are named after the
                        // message, to point to where the gap arises.
                        var lDelen = lGroupRows.Where(g => { decimal d; return _differences.TryGetValue(g.r, out d) && Math.Abs(d) >= (decimal)0.01; }).Select(g => g.Name).ToList();
                        CheckText = string.Format(T.Or("msgRevenueCheckDiff", "Som betaalwijzen {0} ≠ omzet incl. btw {1}: verschil {2}"), SignedMoney(lPayTotal.Value), SignedMoney(lRevenue), SignedMoney(lDifference))
                            + (lDelen.Count > 0 ? " (" + string.Join(", ", lDelen) + ")" : string.Empty)
                            + ". " + T.Or("msgRevenueCheckHint", "Waarschijnlijk een betaalwijze die niet getoond wordt (bv. een inactieve online betaalwijze).");
                    }
                }
                KpiRevenue = SignedMoney(lRevenue);
                KpiPeriod = SearchedPeriodText();
                // The VAT cards show when either the ex-VAT or the VAT row was found.
                HasVatKpis = KpiExVat.Length > 0 || KpiVat.Length > 0;
                // The VAT rate column names are joined into one line; for example columns "9 %"
                // and "21 %" give "9 % · 21 %".
                KpiVatRates = string.Join(" · ", lTable.Columns.Cast<DataColumn>().Where(IsVatColumn).Select(c => c.ColumnName));
                // CONVENTIE: met het split-veld wisselt het vierde kaartje naar ‘Kas/Factuur’; anders ‘Geld in’.
                if (SearchedInvoiced && lTotalRow != null && lTable.Columns.Contains("__invoiced"))
                {
                    // The split card needs the split option at search time, a total row and the
                    // __invoiced column; a missing __not_invoiced value reads as 0.
                    HasFourthKpi = true;
                    KpiFourthLabel = T.Or("lblnotinvoiced", "Kas") + " / " + T.Or("lblinvoiced", "Factuur");
                    KpiFourth = SignedMoney(Dec(lTotalRow, "__not_invoiced") ?? 0);
                    KpiFourthNote = T.Or("lblinvoiced", "Factuur").ToLowerInvariant() + " " + SignedMoney(Dec(lTotalRow, "__invoiced") ?? 0);
                }
                else
                {
                    // Otherwise the fourth card shows the first bold cash line, but only if it
                    // differs from the revenue by at least a cent, so that it never repeats the
                    // revenue card.
                    var lFourth = CashLines.FirstOrDefault(c => c.IsBold);
                    if (lFourth != null && Math.Abs(lFourth.Amount - lRevenue) >= (decimal)0.01)
                    {
                        HasFourthKpi = true;
                        KpiFourthLabel = lFourth.Label;
                        KpiFourth = lFourth.AmountText;
                        var lMoneyIn = CashLines.FirstOrDefault(c => c.Label == T.Get("lblMoneyIn"));
                        KpiFourthNote = lMoneyIn != null ? lMoneyIn.Label.ToLowerInvariant() + " " + lMoneyIn.AmountText : string.Empty;
                    }
                }
            }
            // The plain properties above have no setter notifications, so every one of them is
            // raised here; the collections notify on their own.
            foreach (string lChanged in new[] { nameof(KpiRevenue), nameof(KpiPeriod), nameof(KpiExVat), nameof(KpiVat), nameof(KpiVatRates), nameof(HasVatKpis), nameof(HasFourthKpi), nameof(KpiFourthLabel), nameof(KpiFourth), nameof(KpiFourthNote),
                                                nameof(PayTotalText), nameof(HasPayTotal), nameof(HasCash), nameof(HasCredit), nameof(HasBalanceOption), nameof(CheckOk), nameof(CheckFailed), nameof(CheckText), nameof(HasDifferences) })
                OnPropertyChanged(lChanged);
        }

        private string SearchedPeriodText()
        {
            // A month search reads as month name and year, a single day as its date or the word
            // for today, and a range as two dates.
            if (_searchedPeriod == SearchPeriod.Month)
                return MonthName(_searchedMonth) + " " + _from.Year;
            if (_from == _to)
                return _from == DateTime.Today ? T.Or("lblToday", "vandaag").ToLowerInvariant() : _from.ToString("dd/MM/yyyy");
            return _from.ToString("dd/MM/yyyy") + " – " + _to.ToString("dd/MM/yyyy");
        }
    }

    /// <summary>Een regel van het omzetoverzicht in het omzetrapport.</summary>
    public sealed class RevenueLine
    {
        /// <summary>
        /// A null amount is stored as 0, so such a line is never negative; AmountText is kept
        /// exactly as passed in.
        /// </summary>
        public RevenueLine(string aLabel, string aAmountText, decimal? aAmount)
        {
            Label = aLabel;
            AmountText = aAmountText;
            Amount = aAmount ?? 0;
            IsNegative = Amount < 0;
        }

        public decimal Amount { get; }
        public string Label { get; }
        public string AmountText { get; }
        public bool IsNegative { get; }
        /// <summary>Vetgedrukte regels, zoals het totaal.</summary>
        public bool IsBold { get; set; }
        /// <summary>De omzetgroepen en de betaalwijzen krijgen een lichte staaf achter het bedrag.</summary>
        public bool HasBar { get; set; }
        /// <summary>
        /// Share is a fraction from 0 to 1 used as the bar length; group lines clamp it, and
        /// payment lines divide by the largest payment.
        /// </summary>
        public double Share { get; set; }
        /// <summary>Het aandeel als percentage.</summary>
        public string ShareText { get; set; }
        /// <summary>
        /// Only lines with ShareText, which are the group lines, show a percentage.
        /// </summary>
        public bool HasShare { get { return !string.IsNullOrEmpty(ShareText); } }
    }
}
