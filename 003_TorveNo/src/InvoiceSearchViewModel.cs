/*
 * Drives an invoice search screen: it turns the filter fields, tick lists and period into a list
 * of query filters and maps each result row into a display row. It also keeps the saldo footer and
 * the action flags in step with the current rows and selection, and runs per-row actions such as
 * mark paid, PDF and UBL export, and Codabox and PEPPOL sending. The constructor loads the pick
 * lists and lookup maps from the user before ClearFilters applies the employee's default filter.
 * PrepareQuery captures club, employee and factory when it is called, so the returned delegate
 * uses those even if they change before it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Codabox;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Newtonsoft.Json;

namespace TorveNo
{
    public class InvoiceSearchViewModel : SearchViewModelBase<InvoiceSearchRow>
    {
        /// <summary>
        /// Created on the first CodaboxAsync call and then reused by every later call on this view
        /// model.
        /// </summary>
        private CodaboxFactory.CodaboxUploadContext _codaboxContext;

        // Codabox-filter: null = Alle, true = Ja, false = Nee
        private bool? _codabox;

        /// <summary>
        /// Backing field for SaldoRed, set in OnCountChanged when the summed remainder of all rows
        /// is above zero.
        /// </summary>
        private bool _saldoRed;
        /// <summary>
        /// Backing field for CanSetPaid, recomputed in OnCountChanged from the selection.
        /// </summary>
        private bool _canSetPaid;

        // status-id → omschrijving en kleur
        private readonly Dictionary<int, (string Description, int Color)> _statuses
            = new Dictionary<int, (string, int)>();
        // owner → club-naam
        private readonly Dictionary<int, string> _clubs = new Dictionary<int, string>();

        public ObservableCollection<MultiSelectItem> RelationItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> StatusItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> EmployeeItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> ClubItems { get; } = new ObservableCollection<MultiSelectItem>();
        /// <summary>
        /// Two member-source options: id 1 stands for the members filter and id 2 for the
        /// subscriptions filter; PrepareQuery maps id 1 to Members and any other id to
        /// Subscriptions.
        /// </summary>
        public SearchFilterOnFilter FilterOnFilter { get; } = new SearchFilterOnFilter()
            .Add(1, "chkmemberfilter", "Ledenfilter", SearchMemberSource.Members, false)
            .Add(2, "chkmembersubfilter", "Abonnementenfilter", SearchMemberSource.Subscriptions, false);
        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.ThisMonth);

        private string _customer = "";
        /// <summary>
        /// Null is stored as an empty string, so PrepareQuery can call Trim without a null check;
        /// the other text filters below follow the same rule.
        /// </summary>
        public string Customer { get => _customer; set => Set(ref _customer, value ?? ""); }

        private string _reference = "";
        public string Reference { get => _reference; set => Set(ref _reference, value ?? ""); }

        private string _remainderOp = "";
        public string RemainderOp { get => _remainderOp; set => Set(ref _remainderOp, value ?? ""); }

        private string _remainder = "";
        public string Remainder { get => _remainder; set => Set(ref _remainder, value ?? ""); }

        private string _invoiceOp = "";
        public string InvoiceOp { get => _invoiceOp; set => Set(ref _invoiceOp, value ?? ""); }

        private string _invoice = "";
        public string InvoiceNr { get => _invoice; set => Set(ref _invoice, value ?? ""); }

        private string _invoice2 = "";
        public string InvoiceNr2 { get => _invoice2; set => Set(ref _invoice2, value ?? ""); }

        private string _memberId = "";
        public string MemberId { get => _memberId; set => Set(ref _memberId, value ?? ""); }

        private string _memberOp = "";
        public string MemberOp { get => _memberOp; set => Set(ref _memberOp, value ?? ""); }

        private string _memberId2 = "";
        public string MemberId2 { get => _memberId2; set => Set(ref _memberId2, value ?? ""); }

        /// <summary>
        /// The order matters: index 0 is the "all" option that CodaboxChoice falls back to.
        /// </summary>
        public List<InvoiceOption> CodaboxChoices { get; } = new List<InvoiceOption>
        {
            new InvoiceOption { Id = null, Text = string.Empty },
            new InvoiceOption { Id = true, Text = T.Or("BTNYES", "Ja") },
            new InvoiceOption { Id = false, Text = T.Or("BTNNO", "Nee") },
        };
        public bool? Codabox
        {
            get => _codabox;
            // Set returns true only on a real change, so CodaboxChoice is raised only then and a
            // bound combo box follows Codabox.
            set { if (Set(ref _codabox, value)) OnPropertyChanged(nameof(CodaboxChoice)); }
        }
        public InvoiceOption CodaboxChoice
        {
            // Equals on the boxed Id handles null, so a null _codabox matches the first option; if
            // nothing matches, the first option is used.
            get => CodaboxChoices.FirstOrDefault(c => Equals(c.Id, _codabox)) ?? CodaboxChoices[0];
            // Picking the empty option, or a null option, sets Codabox to null, which means no
            // Codabox filter.
            set => Codabox = value?.Id as bool?;
        }

        private string _saldoText = "";
        public string SaldoText { get => _saldoText; private set => Set(ref _saldoText, value); }
        public bool SaldoRed { get => _saldoRed; private set => Set(ref _saldoRed, value); }

        // footer alleen zichtbaar als er rijen zijn
        public bool ShowSaldo => HasRows;
        public bool CanSetPaid { get => _canSetPaid; private set => Set(ref _canSetPaid, value); }

        /// <summary>
        /// A null user leaves every pick list empty and both lookup maps empty, but the filters are
        /// still reset.
        /// </summary>
        public InvoiceSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            if (aUser != null)
            {
                // These assignments replace the empty collections created by the property
                // initialisers.
                RelationItems = SearchSources.InvoiceRelations(aUser);
                StatusItems = SearchSources.InvoiceStatuses(aUser);
                EmployeeItems = SearchSources.Employees(aUser);
                ClubItems = SearchSources.Clubs(aUser);

                try
                {
                    // A later status with the same id overwrites an earlier one; if reading fails,
                    // the map keeps the entries added so far and rows with other ids show no
                    // status text.
                    foreach (InvoiceStatus lStatus in aUser.InvoiceStatusses)
                        _statuses[lStatus.Id] = (lStatus.Description, lStatus.Color);
                }
                catch { }
                try
                {
                    // Maps owner id to club name for the ClubName column; a failure leaves the map
                    // partly filled.
                    foreach (Club lClub in aUser.Clubs)
                        _clubs[lClub.Id] = lClub.Description;
                }
                catch { }
            }

            // de titelbalk volgt de gekozen relaties
            TitleFollows(RelationItems);
            // Run last so the default filter and the title see the loaded relation list.
            ClearFilters();
        }

        public override string Title
        {
            get
            {
                List<string> lSelected = RelationItems.Where(i => i.IsChecked)
                    .Select(i => i.Text).ToList();
                // For example, with relations A and B ticked the title becomes the translated
                // label followed by " [A, B]"; with none ticked only the label is shown.
                return T.Get("lblSearchInvoices")
                    + (lSelected.Count > 0 ? " [" + string.Join(", ", lSelected) + "]" : string.Empty);
            }
        }

        public override string ExportName => T.Get("lblInvoices");

        /// <summary>
        /// Without an employee, searching is not allowed.
        /// </summary>
        public override bool CanSearch => Emp?.AllowInvoicesSearch ?? false;

        private bool CanUpdate => Emp?.AllowInvoiceUpdate ?? false;

        // enkel als er resultaten zijn en de rol aanpassen toelaat
        public bool CanUpdateRows => HasRows && CanUpdate;

        // interface_codabox <> -1, niet leeg, en een company key
        public bool ShowCodabox =>
            Param("interface_codabox") != "-1"
            && Param("interface_codabox").Length > 0
            && Param("codabox_company_key").Length > 0;

        /// <summary>
        /// Unlike ShowCodabox, this does not check for a company key; it also needs rows and update
        /// rights.
        /// </summary>
        public bool CanCodabox =>
            HasRows
            && CanUpdate
            && Param("interface_codabox") != "-1"
            && Param("interface_codabox").Length > 0;

        // enkel als er een PEPPOL-id is ingesteld
        public bool CanPeppol
        {
            get
            {
                try
                {
                    // Any failure while reading the club profile counts as no PEPPOL.
                    return HasRows && !string.IsNullOrEmpty(User.CurrentClub?.CompanyProfile?.PeppolId);
                }
                catch { return false; }
            }
        }

        public override void ClearFilters()
        {
            // Chained assignment sets all ten text filters to empty in one statement.
            Customer = Reference = RemainderOp = Remainder = InvoiceOp
                = InvoiceNr = InvoiceNr2 = MemberId = MemberOp = MemberId2 = string.Empty;

            // "Alle"
            Codabox = null;

            FilterOnFilter.Clear();

            // Status, employee and club lists are unticked, while the relation list gets its first
            // active entry ticked below.
            Untick(StatusItems, EmployeeItems, ClubItems);

            SearchSources.TickFirstActive(RelationItems);

            Period.Reset();

            // Must follow the resets, because the defaults tick employees and relations and set
            // the period on top of the cleared state.
            ApplyDefaults();

            // Relation ticks may have changed, so the title is raised again.
            RaiseTitle();
        }

        // standaard zoekfilter van de medewerker: EMPLOYEE, RELATION, PERIOD
        private void ApplyDefaults()
        {
            try
            {
                // A missing setting or an empty value leaves the cleared filters as they are.
                EmployeeSetting lSetting = Emp?.EmployeeSettings.FindByType(EmployeeSettingsType.InvoiceDefaultSearchFilter);
                if (lSetting == null || string.IsNullOrEmpty(lSetting.Value))
                    return;

                // With DefaultValueHandling.Ignore, fields left at their default value in the JSON
                // are skipped.
                DefaultSearchFilterModel lModel = JsonConvert.DeserializeObject<DefaultSearchFilterModel>(
                    lSetting.Value,
                    new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore });
                // A null model or null filter list adds nothing; unknown filter names and unknown
                // period codes are ignored.
                foreach (DefaultSearchFilterItemModel lItem in lModel?.Filters ?? new List<DefaultSearchFilterItemModel>())
                {
                    switch (lItem.Filter)
                    {
                        case "EMPLOYEE":
                            // Ticks only employees whose text matches the value (case-insensitive)
                            // and unticks all the others, so a name that matches none clears the
                            // employee filter.
                            foreach (MultiSelectItem lEmp in EmployeeItems)
                                lEmp.IsChecked = string.Equals(lEmp.Text, lItem.Value, StringComparison.OrdinalIgnoreCase);
                            break;
                        case "RELATION":
                            // Matches on the id as text or on the display text; when nothing
                            // matches, the relation ticks stay as they were.
                            MultiSelectItem lRelation = RelationItems.FirstOrDefault(i =>
                                i.Id.ToString() == lItem.Value || string.Equals(i.Text, lItem.Value, StringComparison.OrdinalIgnoreCase));
                            // Exactly one relation ends up ticked.
                            if (lRelation != null)
                                foreach (MultiSelectItem lRel in RelationItems) lRel.IsChecked = lRel == lRelation;
                            break;
                        case "PERIOD":
                            switch (lItem.Value)
                            {
                                case "0": Period.Period = SearchPeriod.ThisMonth; break;
                                // Codes 1 to 4 set a start date back from today (30 days, 3, 6 or
                                // 12 months) and code 5 sets it to 1 January of the current year.
                                case "1": Period.SetSince(DateTime.Today.AddDays(-30)); break;
                                case "2": Period.SetSince(DateTime.Today.AddMonths(-3)); break;
                                case "3": Period.SetSince(DateTime.Today.AddMonths(-6)); break;
                                case "4": Period.SetSince(DateTime.Today.AddMonths(-12)); break;
                                case "5": Period.SetSince(new DateTime(DateTime.Today.Year, 1, 1)); break;
                            }
                            break;
                    }
                }
            }
            catch { }
        }

        // ---- filter → query
        protected override Func<IEnumerable<InvoiceSearchRow>> PrepareQuery()
        {
            // The filters are collected in the order below; each is added only when its field
            // holds a value.
            List<FilterKeyValueOperator> lFilters = new List<FilterKeyValueOperator>();

            // A null result means nothing is ticked, and then no relation filter is added.
            string lCheckedRelations = InList(RelationItems);
            if (lCheckedRelations != null)
                lFilters.Add(new FilterKeyValueOperator("RELATIONID", lCheckedRelations, FilterOperatorType.In));

            foreach (MultiSelectItem lOption in FilterOnFilter.Items.Where(i => i.IsChecked))
            {
                // With both options ticked, two MEMBERID "in" filters are added, one per source.
                SearchMemberSource lSource = Convert.ToInt32(lOption.Id) == 1
                    ? SearchMemberSource.Members
                    : SearchMemberSource.Subscriptions;
                HashSet<int> lMembers = SearchFilterOnFilter.MembersOf(User, lSource);
                // An empty or null member set adds no filter, so that option does not narrow the
                // search.
                if (lMembers != null && lMembers.Count > 0)
                    lFilters.Add(new FilterKeyValueOperator("MEMBERID", string.Join(",", lMembers), FilterOperatorType.In));
            }

            // Only a trimmed value is sent, and all-whitespace input adds nothing.
            if (_customer.Trim().Length > 0)
                lFilters.Add(new FilterKeyValueOperator("CUSTOMER", _customer.Trim(), FilterOperatorType.Like));
            if (_reference.Trim().Length > 0)
                lFilters.Add(new FilterKeyValueOperator("REFERENCE", _reference.Trim(), FilterOperatorType.Like));

            string lCheckedStatuses = InList(StatusItems);
            if (lCheckedStatuses != null)
                lFilters.Add(new FilterKeyValueOperator("STATUS", lCheckedStatuses, FilterOperatorType.In));

            // alleen de eerste gekozen medewerker
            MultiSelectItem lCheckedEmployee = EmployeeItems.FirstOrDefault(i => i.IsChecked);
            if (lCheckedEmployee != null)
                lFilters.Add(new FilterKeyValueOperator("CREATEDBY", lCheckedEmployee.Text, FilterOperatorType.Like));

            string lCheckedClubs = InList(ClubItems);
            if (lCheckedClubs != null)
                lFilters.Add(new FilterKeyValueOperator("OWNERID", lCheckedClubs, FilterOperatorType.In));

            // The operator text and value are passed as entered; the remainder value is read as a
            // decimal and the invoice number as a whole number with an optional second bound.
            AddNumber(lFilters, "REMAINDER", _remainderOp, _remainder, aAsDecimal: true);
            AddMemberId(lFilters, _memberOp, _memberId, _memberId2);
            AddNumber(lFilters, "INVOICEID", _invoiceOp, _invoice, _invoice2, aAsDecimal: false);

            // When the Codabox column is hidden, a chosen Codabox value is ignored.
            if (_codabox.HasValue && ShowCodabox)
                lFilters.Add(new FilterKeyValueOperator(
                    "INTERFACED", _codabox.Value ? 1 : 0, FilterOperatorType.Equals));

            // "Expired" replaces the date range with a single EXPIRED filter, so no created-on
            // range is sent.
            if (Period.Period == SearchPeriod.Expired)
                lFilters.Add(new FilterKeyValueOperator("EXPIRED", string.Empty, FilterOperatorType.Equals));
            else if (Period.HasRange)
            {
                (DateTime lFrom, DateTime lTo) = Period.Range();
                // Both bounds are inclusive.
                lFilters.Add(new FilterKeyValueOperator("CREATEDONFROM", lFrom, FilterOperatorType.GreaterThanEqual));
                lFilters.Add(new FilterKeyValueOperator("CREATEDONTO", lTo, FilterOperatorType.LessThanEqual));
            }

            // Read now so the delegate keeps these values even if the current club or employee
            // changes before it runs.
            Club lClub = User.CurrentClub;
            Employee lEmployee = Emp;
            InvoiceFactory lFactory = User.InvoiceFactory;
            return () =>
            {
                STINVOICEDataTable lTable = lFactory.GetDataByQuery(lClub, lEmployee, lFilters, true);
                // A null table returns null rather than an empty list.
                return lTable?.Select(ToRow).ToList();
            };
        }

        /// <summary>
        /// The invoice id is the row key.
        /// </summary>
        protected override object KeyOf(InvoiceSearchRow r) => r.Id;

        /// <summary>
        /// Highest invoice id first.
        /// </summary>
        protected override IEnumerable<InvoiceSearchRow> Sort(IEnumerable<InvoiceSearchRow> aRows)
            => aRows.OrderByDescending(r => r.Id);

        // ---- een rij uit het zoekresultaat
        private static object V(DataRow r, string c) => r.Table.Columns.Contains(c) && !r.IsNull(c) ? r[c] : null;
        /// <summary>
        /// A missing column or a database null gives an empty string.
        /// </summary>
        private static string S(DataRow r, string c) => Convert.ToString(V(r, c) ?? string.Empty);
        /// <summary>
        /// Anything other than a DateTime, including a missing column, gives null.
        /// </summary>
        private static DateTime? D(DataRow r, string c) => V(r, c) is DateTime lValue ? lValue : (DateTime?)null;
        /// <summary>
        /// A missing or null amount counts as 0.
        /// </summary>
        private static decimal M(DataRow r, string c) => V(r, c) is object lValue ? Convert.ToDecimal(lValue) : 0m;
        /// <summary>
        /// A missing column or null value gives null, so callers pick their own default with ??.
        /// </summary>
        private static int? I(DataRow r, string c) => V(r, c) is object lValue ? Convert.ToInt32(lValue) : (int?)null;
        /// <summary>
        /// Converts a drawing colour to a WPF brush and freezes it, which makes the brush read-only
        /// and usable from any thread.
        /// </summary>
        private static Brush Frozen(System.Drawing.Color c)
        {
            // Copies alpha, red, green and blue one by one.
            SolidColorBrush lBrush = new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B));
            lBrush.Freeze();
            return lBrush;
        }

        private InvoiceSearchRow ToRow(STINVOICERow r)
        {
            // A missing invoice_type becomes type 0.
            InvoiceType lType = (InvoiceType)(I(r, "invoice_type") ?? 0);
            string lTypeName;
            // If the description lookup fails, the enum name is used instead.
            try { lTypeName = User.InvoiceFactory.GetInvoiceTypeDescription(lType, T.LanguageId); }
            catch { lTypeName = lType.ToString(); }

            int lStatusId = I(r, "status") ?? 0;
            Brush lStatusBack = null;
            string lStatusDescription = string.Empty;
            // Unknown status ids keep an empty text and no row brush.
            if (_statuses.TryGetValue(lStatusId, out var lStatus))
            {
                lStatusDescription = lStatus.Description;
                // A colour of 0 means no row colour; otherwise the int is read as packed ARGB, so
                // for example 0xFFFF0000 gives opaque red.
                if (lStatus.Color != 0)
                    lStatusBack = Frozen(System.Drawing.Color.FromArgb(lStatus.Color));
            }

            // Member ids of 0 or less are shown as no member.
            int? lMemberId = I(r, "member_id");
            // A missing owner gives 0, which normally finds no club, so ClubName stays empty.
            int lClubOwner = I(r, "owner_id") ?? 0;
            return new InvoiceSearchRow
            {
                Id = r.invoice_id,
                Customer = S(r, "customer"),
                MemberId = (lMemberId.HasValue && lMemberId.Value > 0) ? lMemberId : null,
                Type = lType,
                TypeText = lTypeName,
                TypeBack = Frozen(Drabezo.TorveNo.BusinessLayer.Colors.GetColorInvoice(lType)),
                TypeFore = Frozen(Drabezo.TorveNo.BusinessLayer.Colors.GetTextColorInvoice(lType)),
                StatusId = lStatusId,
                StatusText = lStatusDescription,
                RowBrush = lStatusBack,
                ClubName = _clubs.TryGetValue(lClubOwner, out string lClubName) ? lClubName : string.Empty,
                ValidFrom = D(r, "valid_from"),
                ValidTo = D(r, "valid_to"),
                VatNumber = S(r, "vat_nbr"),
                Amount = M(r, "amount"),
                Remainder = M(r, "remainder"),
                VatAmount = M(r, "vat"),
                Printed = V(r, "printed") is bool lPrinted && lPrinted,
                Template = S(r, "template"),
                CreatedBy = S(r, "created_by"),
                InterfacedOn = D(r, "interfaced_on"),
                StructuredMsg = S(r, "structured_msg"),
                PeppolStatus = S(r, "peppol_status_code"),
                PeppolSentOn = D(r, "peppol_sent_on"),
                Note = S(r, "note"),
            };
        }

        /// <summary>
        /// The selected total appears only when more than one row is selected; for example,
        /// selecting rows of 100 and 50 adds "150" before the grand total and the total excluding
        /// VAT.
        /// </summary>
        protected override string Totals(IList<InvoiceSearchRow> aSelected)
        {
            // Each part starts with a bullet separator, so the footer can append the result
            // directly.
            string lTotal = string.Empty;
            if (aSelected.Count > 1)
                lTotal += "  •  " + T.Get("lblTotalSelected") + " " + Money(aSelected.Sum(r => r.Amount));
            return lTotal
                 + "  •  " + T.Get("lblTotal") + " " + Money(Rows.Sum(r => r.Amount))
                 + "  •  " + T.Get("lblExVat") + " " + Money(Rows.Sum(r => r.Amount - r.VatAmount));
        }

        protected override void OnCountChanged(IList<InvoiceSearchRow> aSelected)
        {
            // These flags depend on HasRows, so they are raised each time the count changes.
            foreach (string lProperty in new[] { nameof(ShowSaldo), nameof(CanUpdateRows), nameof(CanCodabox), nameof(CanPeppol) })
                OnPropertyChanged(lProperty);

            // Uses the sum of the selected remainders, so a selection of +10 and -10 sums to 0 and
            // leaves CanSetPaid false.
            CanSetPaid = CanUpdateRows && aSelected.Sum(r => r.Remainder) != 0m;

            // The saldo covers every row, not only the selection.
            decimal lSaldo = Rows.Sum(r => r.Remainder);
            SaldoText = HasRows ? T.Get("lblremainder") + " " + Money(lSaldo) : string.Empty;
            // rood als de som hoger is dan nul
            SaldoRed = lSaldo > 0m;
        }

        /// <summary>
        /// Ids are returned in the current row order.
        /// </summary>
        public List<int> AllIds() => Rows.Select(r => r.Id).ToList();

        // relaties opnieuw laden, de aangevinkte blijven aangevinkt
        public void RefreshRelations()
        {
            // Ids are compared as strings, so ticks survive even when the reloaded items are new
            // objects.
            HashSet<string> lChecked = new HashSet<string>(
                RelationItems.Where(i => i.IsChecked).Select(i => Convert.ToString(i.Id)));
            RelationItems.Clear();
            foreach (MultiSelectItem lItem in SearchSources.InvoiceRelations(User))
            {
                lItem.IsChecked = lChecked.Contains(Convert.ToString(lItem.Id));
                RelationItems.Add(lItem);
            }
            // If none of the old ticks exist any more, the first active relation is ticked, as in
            // ClearFilters.
            if (!RelationItems.Any(i => i.IsChecked))
                SearchSources.TickFirstActive(RelationItems);

            // The new items are handed to TitleFollows again, since the list was refilled.
            TitleFollows(RelationItems);
            RaiseTitle();
        }

        public void RefreshRow(int aId)
        {
            RefreshRowValues(aId);
            // An empty selection is passed, so selection totals and CanSetPaid are computed as if
            // no row were selected.
            UpdateCount(new List<InvoiceSearchRow>());
        }

        public void RefreshRows(IEnumerable<int> aIds)
        {
            // Duplicate ids are queried only once; the counts and saldo are not refreshed here.
            foreach (int lId in aIds.Distinct())
                RefreshRowValues(lId);
        }

        private void RefreshRowValues(int aId)
        {
            // Ids that are not in the current result are ignored, so no query is made for them.
            InvoiceSearchRow lRow = Rows.FirstOrDefault(r => r.Id == aId);
            if (lRow == null)
                return;
            try
            {
                List<FilterKeyValueOperator> lFilters = new List<FilterKeyValueOperator>
                {
                    new FilterKeyValueOperator("INVOICEID", aId.ToString(), FilterOperatorType.Equals)
                };
                // Reloads a single invoice with the same query path as the search, so the row is
                // mapped exactly as a search result.
                STINVOICEDataTable lTable = User.InvoiceFactory.GetDataByQuery(User.CurrentClub, Emp, lFilters, true);
                // If the invoice no longer matches the employee's access, the row keeps its old
                // values.
                STINVOICERow lData = lTable?.FirstOrDefault(x => x.invoice_id == aId);
                if (lData == null)
                    return;
                // Updates the existing row object in place, so its position and selection in the
                // grid stay the same.
                lRow.CopyFrom(ToRow(lData));
            }
            catch (Exception ex)
            {
                // Failures are only logged; the row keeps its old values.
                DebugLog.Warn("factuur verversen: " + ex.Message, "Invoice");
            }
        }

        public void RemoveRow(int aId)
        {
            InvoiceSearchRow lRow = Rows.FirstOrDefault(r => r.Id == aId);
            if (lRow == null)
                return;
            Rows.Remove(lRow);
            // Counts and the saldo are recomputed with an empty selection.
            UpdateCount(new List<InvoiceSearchRow>());
        }

        public void MarkPrinted(InvoiceSearchRow aRow)
        {
            try
            {
                // The row is marked printed only after the store call succeeds.
                User.InvoiceFactory.SetPrinted(aRow.Id);
                aRow.Printed = true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("factuur afgedrukt: " + ex.Message, "Invoice");
            }
        }

        /// <summary>
        /// True only when the parameter is exactly "1".
        /// </summary>
        public bool BuiltInPdf => Param("use_builtin_invoice_pdf") == "1";

        // enkel facturen met een restsaldo, per factuur bevestigen
        public void SetPaid(IList<InvoiceSearchRow> aRows)
        {
            // Rows with a remainder of 0 are skipped; ToList takes a copy, so changing Remainder
            // inside the loop does not affect the iteration.
            foreach (InvoiceSearchRow lRow in aRows.Where(r => r.Remainder != 0m).ToList())
            {
                string lText = string.Format("{0} [{1}]\r\n{2}: {3}",
                    lRow.Id, lRow.Customer, T.Get("lblremainder"), Money(lRow.Remainder));
                // With no Ask handler, the answer counts as no and the invoice is skipped.
                if (!(Ask?.Invoke(T.Get("msginvoicepaid", lText, "", "")) ?? false))
                    continue;
                try
                {
                    // Only after a successful call is the shown remainder set to 0; a failure is
                    // reported per invoice and the loop moves on.
                    new Invoice(User, lRow.Id).SetPaid(Emp?.FullName ?? string.Empty, 0);
                    lRow.Remainder = 0m;
                }
                catch (Exception ex)
                {
                    Warn?.Invoke($"{lRow.Id}: {ex.Message}");
                }
            }
            // The flags and saldo are recomputed once, after all confirmations.
            UpdateCount(aRows);
        }

        public byte[] Pdf(int aId, out string aFileName)
        {
            Invoice lInvoice = new Invoice(User, aId);
            string lTypeName;
            // If the type name cannot be read, "Invoice" is used; for id 42 the file name is then
            // "Invoice_42.pdf".
            try { lTypeName = lInvoice.TypeName; }
            catch { lTypeName = "Invoice"; }
            aFileName = $"{lTypeName}_{aId}.pdf";
            return lInvoice.GetReportPDF(Emp?.FullName ?? string.Empty);
        }

        public string Ubl(int aId)
        {
            Invoice lInvoice = new Invoice(User, aId);
            byte[] lPdf = lInvoice.GetReportPDF(Emp?.FullName ?? string.Empty);
            // UBL needs the PDF, so no document means an error instead of a UBL without an
            // attachment.
            if (lPdf == null)
                throw new InvalidOperationException(T.Get("msgNotFound", "PDF", "", ""));
            // The PDF is embedded as Base64 text in the UBL document.
            return lInvoice.GenerateUBLInvoice(User.CurrentClub, Convert.ToBase64String(lPdf), false, "");
        }

        // facturen doorsturen naar Codabox; reeds doorgestuurde worden overgeslagen
        public async Task<List<string>> CodaboxAsync(IList<InvoiceSearchRow> aRows, Action aStep = null, CancellationToken aStop = default)
        {
            List<string> lErrors = new List<string>();

            // Without a chosen club, a warning is shown and an empty error list is returned, which
            // reads as no errors.
            if (ClubId == 0)
            {
                Warn?.Invoke(T.Get("msgPleaseSelectClub"));
                return lErrors;
            }

            if (_codaboxContext == null)
                _codaboxContext = new CodaboxFactory.CodaboxUploadContext();
            // One factory and one employee name are used for the whole batch.
            CodaboxFactory lFactory = new CodaboxFactory(User);
            string lBy = Emp?.FullName ?? string.Empty;

            // Each row that is handled calls aStep exactly once, whether it is skipped, fails or
            // succeeds; a cancellation stops before the next row.
            foreach (InvoiceSearchRow lRow in aRows.ToList())
            {
                if (aStop.IsCancellationRequested) break;
                try
                {
                    Invoice lInvoice = Invoice.LoadComplete(User, lRow.Id, false);
                    // Invoices already sent count as progress but not as errors.
                    if (lInvoice.Interfaced)
                    {
                        aStep?.Invoke();
                        continue;
                    }

                    // PDF creation and upload run on a worker thread; a null result stands for a
                    // missing PDF.
                    CodaboxFactory.CodaboxUploadResult lResult = await Task.Run(() =>
                    {
                        byte[] lPdf = lInvoice.GetReportPDF(lBy);
                        return lPdf == null
                            ? null
                            : lFactory.UploadSalesInvoice(lInvoice, lPdf, _codaboxContext);
                    });

                    if (lResult == null)
                    {
                        lErrors.Add($"{lRow.Id}: PDF");
                        aStep?.Invoke();
                        continue;
                    }
                    // On success the invoice is reloaded to show the stored send date.
                    if (lResult.Success)
                        lRow.InterfacedOn = new Invoice(User, lRow.Id).InterfacedOn;
                    else if (!lResult.Skipped && !lResult.AlreadySent)
                        lErrors.Add($"{lRow.Id}: {lResult.Message}");
                }
                catch (Exception ex)
                {
                    lErrors.Add($"{lRow.Id}: {ex.Message}");
                }
                aStep?.Invoke();
            }
            return lErrors;
        }

        // PEPPOL-verzendlus: alleen-lezen facturen krijgen enkel een
        // statuscontrole, de andere worden na registratiecontrole verstuurd;
        // PeppolStatus wordt meteen bijgewerkt
        public async Task<List<string>> PeppolAsync(IList<InvoiceSearchRow> aRows, Action aStep = null, CancellationToken aStop = default)
        {
            List<string> lErrors = new List<string>();
            string lBy = Emp?.FullName ?? string.Empty;
            // Works on a copy of the rows, reports progress once per row handled, and stops before
            // the next row once cancellation is requested.
            foreach (InvoiceSearchRow lRow in aRows.ToList())
            {
                if (aStop.IsCancellationRequested) break;
                try
                {
                    Invoice lInvoice = new Invoice(User, lRow.Id);
                    // Invoices locked by PEPPOL or by their status are not sent again; only their
                    // status is refreshed.
                    if (lInvoice.IsReadOnlyByPeppolOrStatus)
                    {
                        await lInvoice.UpdatePeppolStatus();
                    }
                    else
                    {
                        ReturnModel lRegistration = await lInvoice.CheckPeppolRegistration();
                        // A failed registration check adds an error and skips sending, and the
                        // shown status is left unchanged.
                        if (lRegistration.ReturnCode != ReturnCodes.Success)
                        {
                            lErrors.Add($"{lRow.Id}: {InvoiceViewModel.PeppolCheckFailedText(lRegistration)}");
                            aStep?.Invoke();
                            continue;
                        }
                        // The PDF is built on a worker thread and then sent.
                        byte[] lPdf = await Task.Run(() => lInvoice.GetReportPDF(lBy));
                        ReturnModel lResult = await lInvoice.Send2Peppol(lPdf);
                        if (lResult.ReturnCode != ReturnCodes.Success)
                            lErrors.Add($"{lRow.Id}: {lResult.Message}");
                    }
                    // The status is read again after sending, even when the send reported an
                    // error; it is not read after an exception.
                    lRow.PeppolStatus = new Invoice(User, lRow.Id).PeppolStatusCode;
                }
                catch (Exception ex)
                {
                    lErrors.Add($"{lRow.Id}: {ex.Message}");
                }
                aStep?.Invoke();
            }
            return lErrors;
        }
    }
}
