/*
 * Collects subscription search criteria from pick lists, operator/value text pairs, choice lists
 * and four date periods, and turns them into a list of key/value/operator filters in PrepareQuery.
 * PrepareQuery reads the current state straight away but returns a function that runs the query
 * later. That function maps each data row through ToRow, keeps only members allowed by the member
 * filter and adds phone numbers. ToRow resolves names through dictionaries that the constructor
 * builds from the pick lists, so those lists must be filled before the dictionaries are built.
 * Delete and SetPaid apply bulk actions to the selected rows and then reset the selection count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorveNo
{

    public class SubscriptionSearchViewModel : SearchViewModelBase<SubscriptionSearchRow>
    {
        /// <summary>
        /// Subscription id to description, built from SubItems. LoadSubscriptionTypes refills it in
        /// place because the readonly field cannot be reassigned.
        /// </summary>
        private readonly Dictionary<int, string> _subs;
        /// <summary>
        /// Pay method id to name, built once from PayItems in the constructor and not rebuilt
        /// afterwards.
        /// </summary>
        private readonly Dictionary<int, string> _pays;

        /// <summary>
        /// Period starts on ThisMonth while the other three periods start on None. Each of the four
        /// is added to the query under its own fixed key.
        /// </summary>
        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.ThisMonth);
        public PeriodSelection CreatedPeriod { get; } = new PeriodSelection(SearchPeriod.None);
        public PeriodSelection EndPeriod { get; } = new PeriodSelection(SearchPeriod.None);
        public PeriodSelection ProlongPeriod { get; } = new PeriodSelection(SearchPeriod.None);

        /// <summary>
        /// Operator and value for the LINECOUNT filter, kept as raw text like the other
        /// operator/value pairs.
        /// </summary>
        private string _linesOp = "";
        private string _lines = "";

        /// <summary>
        /// Only an entry whose Id is an int adds the NOPOSLINE filter. ClearFilters selects the
        /// first entry.
        /// </summary>
        public List<SearchChoice> SaleLineChoices { get; } = SearchChoice.YesNo("lblwithoutpayment", "lblwithpayment");
        /// <summary>
        /// Club id to description, used in ToRow to name the owner club. It stays empty when no
        /// user is given.
        /// </summary>
        private readonly Dictionary<int, string> _clubs = new Dictionary<int, string>();
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> SubItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();
        /// <summary>
        /// Ids 1 and 2 are the active and inactive flags. Ids 3 and up are the custom filters read
        /// from parameters, and PrepareQuery maps them back by subtracting 2.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> FilterItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> OptionItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> TypeItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> PayItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> SepaItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> GroupItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();

        /// <summary>
        /// Operator/value pairs held as text; each setter turns null into an empty string.
        /// </summary>
        private string _amountOp = "";
        private string _amount = "";
        private string _memberOp = "";
        private string _memberId = "";
        private string _sepaOp = "";
        private string _paySeq = "";
        private string _text = "";
        private string _visitsOp = "";
        private string _visits = "";
        private string _openOp = "";
        private string _open = "";

        /// <summary>
        /// Two member sources. PrepareQuery turns their state into a member id set through
        /// MemberSet and uses it to drop rows.
        /// </summary>
        public SearchFilterOnFilter FilterOnFilter { get; } = new SearchFilterOnFilter()
            .Add(1, "chkmemberfilter", "Ledenfilter", SearchMemberSource.Members, false)
            .Add(2, "chkposfilter", "Posfilter", SearchMemberSource.Sales, true);

        public SubscriptionSearchViewModel(Drabezo.TorveNo.BusinessLayer.ConnectedUser aUser) : base(aUser)
        {
            FilterItems.Add(new MultiSelectItem { Id = 1, Text = T.Get("chkActive") });
            FilterItems.Add(new MultiSelectItem { Id = 2, Text = T.Get("chkNONActive") });
            // Custom filter f gets Id 2 + f, so filter 1 becomes Id 3 and filter 10 becomes Id 12.
            // A filter with empty text is skipped, so the ids can have gaps, for example 3 and 5
            // with no 4.
            for (int f = 1; f <= 10; f++)
            {
                string lText = Param("memberpay_cst_filter_" + f + "_text");
                if (lText.Length > 0) FilterItems.Add(new MultiSelectItem { Id = 2 + f, Text = lText });
            }
            TypeItems.Add(new MultiSelectItem { Id = 1, Text = T.Get("lblSubscription") });
            TypeItems.Add(new MultiSelectItem { Id = 2, Text = T.Get("lblTurnCard") });
            TypeItems.Add(new MultiSelectItem { Id = 3, Text = T.Get("lblCost") });
            // Each Id is used as the filter key for the amount condition. REMAINDER is also the
            // fallback key when no kind is selected.
            AmountKinds = new List<SearchChoice> {
                new SearchChoice { Id = "REMAINDER", Text = T.Get("lblremainder") },
                new SearchChoice { Id = "AMOUNT", Text = T.Get("lblamount") },
                new SearchChoice { Id = "OPTIONS", Text = T.Get("lbloptions") },
                new SearchChoice { Id = "PRORATA", Text = T.Get("lblprorata") },
                new SearchChoice { Id = "TOTAL", Text = T.Get("lbltotal") }};
            // The selected Id becomes the key of a Like filter on the free text, with PAYREF as
            // the fallback.
            TextKinds = new List<SearchChoice> {
                new SearchChoice { Id = "PAYREF", Text = T.Get("lblRef") },
                new SearchChoice { Id = "PAYNOTE", Text = T.Get("lblMemo") },
                new SearchChoice { Id = "POSNOTE", Text = T.Or("lblposnote", "Kassanotitie") }};
            DateKinds = new List<SearchChoice> {
                new SearchChoice { Id = "BEGIN", Text = T.Get("lblPeriod") },
                new SearchChoice { Id = "CREATED", Text = T.Get("lblCreatedon") },
                new SearchChoice { Id = "END", Text = T.Get("lblenddate") },
                new SearchChoice { Id = "PROLONG", Text = T.Or("lblprolongation", "Verlenging") }};
            // The first entry has a null Id and adds no filter, because PrepareQuery only filters
            // on an int Id (1 to 4).
            PerPaymentChoices = new List<SearchChoice> {
                new SearchChoice { Id = null, Text = string.Empty },
                new SearchChoice { Id = 1, Text = T.Or("lblautoextend", "Automatisch verlengd") },
                new SearchChoice { Id = 2, Text = T.Or("lblnotautoextend", "Niet automatisch verlengd") },
                new SearchChoice { Id = 3, Text = T.Or("lblmonthly", "Maandelijks") },
                new SearchChoice { Id = 4, Text = T.Or("lblfourweekly", "Per 4 weken") }};
            // One item per SepaStatusType value, with the enum's numeric value as the Id.
            foreach (Drabezo.TorveNo.BusinessLayer.SepaStatusType lStatus in Enum.GetValues(typeof(Drabezo.TorveNo.BusinessLayer.SepaStatusType)))
                SepaItems.Add(new MultiSelectItem { Id = (int)lStatus, Text = lStatus.ToString() });
            // Without a user, the subscription, pay method, option and group lists stay empty, and
            // so do the name dictionaries built below.
            if (aUser != null)
            {
                // Replaces the empty collection created by the property initializer. This has to
                // happen before _pays is built from PayItems.
                PayItems = SearchSources.PayMethods(aUser);
                FillSubscriptionTypes();
                // Any exception while reading options is swallowed, leaving OptionItems with
                // whatever was added before the failure.
                try
                {
                    // Only options with a positive id are listed, ordered by description in the
                    // current culture and ignoring case; inactive options are still listed but
                    // flagged.
                    foreach (Drabezo.TorveNo.BusinessLayer.Option lOption in aUser.Options.Cast<Drabezo.TorveNo.BusinessLayer.Option>().Where(o => o.Id > 0).OrderBy(o => o.Description, StringComparer.CurrentCultureIgnoreCase))
                        OptionItems.Add(new MultiSelectItem { Id = lOption.Id, Text = lOption.Description, Inactive = !lOption.Active });
                }
                catch { }
                FillGroups();
                // When two clubs share an id, the later one overwrites the earlier name. Errors
                // are swallowed, as with the options.
                try { foreach (Drabezo.TorveNo.BusinessLayer.Club lClub in aUser.Clubs) _clubs[lClub.Id] = lClub.Description; }
                catch { }
            }
            // Built only after SubItems and PayItems are filled, so ToRow can resolve names from
            // them.
            _subs = SearchSources.Names(SubItems);
            _pays = SearchSources.Names(PayItems);
            // Must run after the choice lists above exist, because ClearFilters selects element 0
            // of each list.
            ClearFilters();
        }

        /// <summary>
        /// Appends to SubItems without clearing it, so callers clear the list first. Positive ids
        /// only, sorted case-insensitively, and errors are swallowed.
        /// </summary>
        private void FillSubscriptionTypes()
        {
            try
            {
                foreach (Drabezo.TorveNo.BusinessLayer.Subscription lSub in User.Subscriptions.Cast<Drabezo.TorveNo.BusinessLayer.Subscription>().Where(s => s.Id > 0).OrderBy(s => s.Description, StringComparer.CurrentCultureIgnoreCase))
                    SubItems.Add(new MultiSelectItem { Id = lSub.Id, Text = lSub.Description, Inactive = !lSub.Active });
            }
            catch { }
        }

        public void LoadSubscriptionTypes()
        {
            // Remembers the ticked ids so they survive the rebuild. For example, if 4 and 7 are
            // ticked and the reload returns 4 and 9, then 4 stays ticked, 9 starts unticked and 7
            // is gone.
            HashSet<int> lChecked = new HashSet<int>(SubItems.Where(i => i.IsChecked).Select(i => Convert.ToInt32(i.Id)));
            SubItems.Clear();
            FillSubscriptionTypes();
            foreach (MultiSelectItem lItem in SubItems)
                lItem.IsChecked = lChecked.Contains(Convert.ToInt32(lItem.Id));
            // Cleared and refilled rather than replaced, so that ToRow keeps reading the same
            // dictionary instance.
            _subs.Clear();
            foreach (KeyValuePair<int, string> lEntry in SearchSources.Names(SubItems))
                _subs[lEntry.Key] = lEntry.Value;
        }

        /// <summary>
        /// Appends positive-id groups sorted by description; the caller clears GroupItems first,
        /// and errors are swallowed.
        /// </summary>
        private void FillGroups()
        {
            try
            {
                foreach (Drabezo.TorveNo.BusinessLayer.SubscriptionGroup lGroup in User.SubscriptionGroups.Cast<Drabezo.TorveNo.BusinessLayer.SubscriptionGroup>().Where(g => g.Id > 0).OrderBy(g => g.Description, StringComparer.CurrentCultureIgnoreCase))
                    GroupItems.Add(new MultiSelectItem { Id = lGroup.Id, Text = lGroup.Description });
            }
            catch { }
        }

        public void RefreshGroups()
        {
            // Same tick-preserving rebuild as LoadSubscriptionTypes, but groups have no name
            // dictionary to refresh.
            HashSet<int> lChecked = new HashSet<int>(GroupItems.Where(i => i.IsChecked).Select(i => Convert.ToInt32(i.Id)));
            GroupItems.Clear();
            FillGroups();
            foreach (MultiSelectItem lItem in GroupItems)
                lItem.IsChecked = lChecked.Contains(Convert.ToInt32(lItem.Id));
        }

        public override string Title { get { return T.Get("lblSearchsubs"); } }
        public override string FilterCaption { get { return T.Or("LBLMAIN", "Abonnementinfo"); } }
        public override string ExportName { get { return T.Get("NODESUBS"); } }
        protected override string CountKey { get { return "lblmembershipsfound"; } }

        /// <summary>
        /// False when there is no employee or the flag is not true.
        /// </summary>
        public override bool CanSearch { get { return Emp?.AllowSubSearch == true; } }
        protected override bool ExcelAllowed { get { return Emp?.AllowExportMember == true; } }
        /// <summary>
        /// Both CanDelete and CanPay need rows plus the employee right. OnCountChanged raises their
        /// change notifications.
        /// </summary>
        public bool CanDelete { get { return HasRows && Emp?.AllowMemberPayDelete == true; } }
        public bool CanPay { get { return HasRows && Emp?.AllowMemberPay == true; } }

        public string LinesOp { get { return _linesOp; } set { Set(ref _linesOp, value ?? ""); } }
        public string Lines { get { return _lines; } set { Set(ref _lines, value ?? ""); } }
        public List<SearchChoice> AmountKinds { get; }
        public List<SearchChoice> TextKinds { get; }
        public List<SearchChoice> DateKinds { get; }
        public List<SearchChoice> PerPaymentChoices { get; }
        private SearchChoice _amountKind;
        private SearchChoice _textKind;
        private SearchChoice _dateKind;
        private SearchChoice _perPayment;
        private SearchChoice _saleLine;
        public SearchChoice AmountKind { get { return _amountKind; } set { Set(ref _amountKind, value); } }
        public SearchChoice TextKind { get { return _textKind; } set { Set(ref _textKind, value); } }
        public SearchChoice DateKind { get { return _dateKind; } set { Set(ref _dateKind, value); } }
        public SearchChoice PerPayment { get { return _perPayment; } set { Set(ref _perPayment, value); } }
        public SearchChoice SaleLine { get { return _saleLine; } set { Set(ref _saleLine, value); } }

        public string AmountOp { get { return _amountOp; } set { Set(ref _amountOp, value ?? ""); } }
        public string Amount { get { return _amount; } set { Set(ref _amount, value ?? ""); } }
        public string MemberOp { get { return _memberOp; } set { Set(ref _memberOp, value ?? ""); } }
        public string MemberId { get { return _memberId; } set { Set(ref _memberId, value ?? ""); } }
        public string SepaOp { get { return _sepaOp; } set { Set(ref _sepaOp, value ?? ""); } }
        public string PaySequences { get { return _paySeq; } set { Set(ref _paySeq, value ?? ""); } }
        public string Text { get { return _text; } set { Set(ref _text, value ?? ""); } }
        public string VisitsOp { get { return _visitsOp; } set { Set(ref _visitsOp, value ?? ""); } }
        public string Visits { get { return _visits; } set { Set(ref _visits, value ?? ""); } }
        public string OpenOp { get { return _openOp; } set { Set(ref _openOp, value ?? ""); } }
        public string OpenMonths { get { return _open; } set { Set(ref _open, value ?? ""); } }

        public override void ClearFilters()
        {
            FilterOnFilter.Clear();
            // The chained assignment runs every setter with an empty string, so each property
            // raises its own change notification.
            AmountOp = Amount = MemberOp = MemberId = SepaOp = PaySequences = Text = VisitsOp = Visits = OpenOp = OpenMonths = LinesOp = Lines = string.Empty;
            CreatedPeriod.Reset();
            EndPeriod.Reset();
            ProlongPeriod.Reset();
            // Selects the first entry of each choice list, which for PerPayment is the null-Id
            // entry that adds no filter.
            AmountKind = AmountKinds[0];
            TextKind = TextKinds[0];
            DateKind = DateKinds[0];
            PerPayment = PerPaymentChoices[0];
            SaleLine = SaleLineChoices[0];
            Untick(SubItems, FilterItems, OptionItems, TypeItems, PayItems, SepaItems, GroupItems);
            Period.Reset();
        }

        public void PresetPaySequences(IEnumerable<int> aPaySequences)
        {
            // Starts from cleared filters, then sets Period to None instead of its default so the
            // listed sequences are searched without the default period. A null argument gives an
            // empty list; for example, 12 and 40 become "12,40".
            ClearFilters();
            Period.Period = SearchPeriod.None;
            PaySequences = string.Join(",", aPaySequences ?? Enumerable.Empty<int>());
        }

        protected override Func<IEnumerable<SubscriptionSearchRow>> PrepareQuery()
        {
            // Built now from the current field values, so edits made after PrepareQuery returns do
            // not change the query that runs.
            List<Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator> lFilters = new List<Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator>();
            // Key comes from AmountKind, with REMAINDER as the fallback.
            AddDecimal(lFilters, _amountKind?.Id as string ?? "REMAINDER", _amountOp, _amount);
            AddNumber(lFilters, "MEMBERID", _memberOp, _memberId);
            string lSepa = InList(SepaItems);
            // The operator "<>" turns the SEPA status list into NotIn; any other operator,
            // including empty, gives In.
            if (lSepa != null) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("SEPASTATUS", lSepa, _sepaOp == "<>" ? Drabezo.TorveNo.BusinessLayer.FilterOperatorType.NotIn : Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));
            string lSubs = InList(SubItems);
            if (lSubs != null) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("SUBID", lSubs, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));
            string lOptions = InList(OptionItems);
            if (lOptions != null) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("OPTIONID", lOptions, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));
            string lTypes = InList(TypeItems);
            if (lTypes != null) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("SUBTYPE", lTypes, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));
            string lPays = InList(PayItems);
            if (lPays != null) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("PAYID", lPays, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));
            string lGroups = InList(GroupItems);
            if (lGroups != null) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("GROUPID", lGroups, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));

            // Splits on comma, semicolon and space, and drops blanks, non-numbers and values of 0
            // or less. For example, "12; 7,x 0" yields 12 and 7, sent as "(12,7)".
            List<int> lSeqs = _paySeq.Split(',', ';', ' ').Select(x => int.TryParse(x.Trim(), out int n) ? n : 0).Where(n => n > 0).ToList();
            if (lSeqs.Count > 0)
                lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("PAYSEQ", "(" + string.Join(",", lSeqs) + ")", Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));
            // Text that is only whitespace adds no filter. Otherwise the trimmed text is matched
            // with Like under the TextKind key.
            if (_text.Trim().Length > 0)
                lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator(_textKind?.Id as string ?? "PAYREF", _text.Trim(), Drabezo.TorveNo.BusinessLayer.FilterOperatorType.Like));
            // The pattern match skips the null-Id choice, so the PERPAYMENT and NOPOSLINE filters
            // are only added for real selections.
            if (_perPayment?.Id is int lPer) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("PERPAYMENT", lPer, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.Equals));
            if (_saleLine?.Id is int lLine) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("NOPOSLINE", lLine, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.Equals));
            AddNumber(lFilters, "VISITSLEFT", _visitsOp, _visits);
            AddNumber(lFilters, "OPENMONTHS", _openOp, _open);
            // Beide vlaggen aan of beide uit is geen filter.
            bool lActive = FilterItems.Any(i => (int)i.Id == 1 && i.IsChecked);
            bool lNotActive = FilterItems.Any(i => (int)i.Id == 2 && i.IsChecked);
            // Only Active ticked gives ACTIVE = 1, and only Inactive ticked gives ACTIVE = 0.
            if (lActive != lNotActive) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("ACTIVE", lActive ? 1 : 0, Drabezo.TorveNo.BusinessLayer.FilterOperatorType.Equals));
            // Custom item ids are shifted back by 2: ticked Ids 3 and 5 become "(1,3)" for
            // CSTFILTER.
            List<int> lCst = FilterItems.Where(i => i.IsChecked && (int)i.Id > 2).Select(i => (int)i.Id - 2).ToList();
            if (lCst.Count > 0) lFilters.Add(new Drabezo.TorveNo.BusinessLayer.FilterKeyValueOperator("CSTFILTER", "(" + string.Join(",", lCst) + ")", Drabezo.TorveNo.BusinessLayer.FilterOperatorType.In));
            AddPeriod(lFilters, "BEGIN", Period);
            AddPeriod(lFilters, "CREATED", CreatedPeriod);
            AddPeriod(lFilters, "END", EndPeriod);
            AddPeriod(lFilters, "PROLONG", ProlongPeriod);
            AddNumber(lFilters, "LINECOUNT", _linesOp, _lines);

            // User, ClubId and the member set are copied into locals so the deferred query uses
            // the values from prepare time.
            Drabezo.TorveNo.BusinessLayer.ConnectedUser lUser = User;
            int lClub = ClubId;
            HashSet<int> lOnly = FilterOnFilter.MemberSet(lUser);
            return () =>
            {
                // Rows are mapped through ToRow first, then Keep uses lOnly to filter them by
                // member id.
                List<SubscriptionSearchRow> lRows = SearchFilterOnFilter.Keep(Drabezo.TorveNo.BusinessLayer.SearchQueries.Subscriptions(lUser, lClub, lFilters)
                    .Rows.Cast<System.Data.DataRow>().Select(ToRow), lOnly, r => (int?)r.MemberId).ToList();
                // Phones for all member ids are fetched in one call. Rows with no entry keep their
                // phone fields unchanged.
                Dictionary<int, (string Phone, string Mobile)> lPhones = Drabezo.TorveNo.BusinessLayer.SearchQueries.MemberPhones(lUser, lRows.Select(r => r.MemberId));
                foreach (SubscriptionSearchRow lRow in lRows)
                {
                    if (lPhones.TryGetValue(lRow.MemberId, out (string, string) lP))
                    {
                        lRow.Telephone = lP.Item1;
                        lRow.Mobile = lP.Item2;
                    }
                }
                return lRows;
            };
        }

        /// <summary>
        /// PaySequence serves as the row key.
        /// </summary>
        protected override object KeyOf(SubscriptionSearchRow r) { return r.PaySequence; }

        protected override IEnumerable<SubscriptionSearchRow> Sort(IEnumerable<SubscriptionSearchRow> aRows)
        {
            // Member first, then pay sequence, so one member's subscriptions stay together.
            return aRows.OrderBy(r => r.MemberId).ThenBy(r => r.PaySequence);
        }

        protected override void OnCountChanged(IList<SubscriptionSearchRow> aSelected)
        {
            // Selection or row changes alter whether delete and pay are allowed, so both are
            // re-announced.
            OnPropertyChanged(nameof(CanDelete));
            OnPropertyChanged(nameof(CanPay));
        }

        // Totaal over de selectie, of over alles als er hoogstens één rij geselecteerd is.
        protected override string Totals(IList<SubscriptionSearchRow> aSelected)
        {
            // With 3 selected rows totalling 10, 20 and 30, the total is 60. With one selected
            // row, every row in Rows is summed instead.
            IList<SubscriptionSearchRow> lBasis = aSelected.Count > 1 ? aSelected : Rows;
            return "  •  " + T.Get("lblTotal") + " " + Money(lBasis.Sum(r => r.Total)) + "  •  " + T.Get("lblRemainder") + " " + Money(lBasis.Sum(r => r.Remainder));
        }

        public string PrintTotals()
        {
            // Always sums every row in Rows, whatever is selected. The period is appended only
            // when Period has a date range.
            string lResult = T.Get("lblTotal") + " " + Money(Rows.Sum(r => r.Total)) + "   " + T.Get("lblRemainder") + " " + Money(Rows.Sum(r => r.Remainder));
            if (Period.HasRange)
            {
                (DateTime lFrom, DateTime lTo) = Period.Range();
                lResult += "   " + T.Or("lblPeriod", "Periode") + " " + lFrom.ToShortDateString() + " - " + lTo.ToShortDateString();
            }
            return lResult;
        }

        /// <summary>
        /// Missing ids fall back to 0. Names for subscription, pay method and club come from the
        /// dictionaries, and an unknown id gives an empty string.
        /// </summary>
        private SubscriptionSearchRow ToRow(System.Data.DataRow r)
        {
            int lSubId = SearchRowValues.I(r, "sub_id") ?? 0;
            int lPayId = SearchRowValues.I(r, "pay_id") ?? 0;
            int lOwner = SearchRowValues.I(r, "owner_id") ?? 0;
            // A parent or contract id that is null or 0 or less becomes null, since comparing null
            // with > 0 is false.
            int? lParent = SearchRowValues.I(r, "parent_member_id");
            int? lContract = SearchRowValues.I(r, "contract_id");
            return new SubscriptionSearchRow
            {
                PaySequence = SearchRowValues.I(r, "pay_sequence") ?? 0,
                MemberId = SearchRowValues.I(r, "member_id") ?? 0,
                ParentMemberId = lParent > 0 ? lParent : null,
                FullName = SearchRowValues.S(r, "full_name"),
                Amount = SearchRowValues.M(r, "amount"),
                Options = SearchRowValues.M(r, "options_amount"),
                ProRata = SearchRowValues.M(r, "pro_rata"),
                Discount = SearchRowValues.M(r, "action_discount"),
                Remainder = SearchRowValues.M(r, "remainder"),
                Subscription = _subs.TryGetValue(lSubId, out string lSub) ? lSub : string.Empty,
                Begin = SearchRowValues.D(r, "sub_begin"),
                End = SearchRowValues.D(r, "sub_end"),
                Mandate = SearchRowValues.S(r, "fin_dom_nbr"),
                AccountNumber = SearchRowValues.S(r, "fin_account_nbr"),
                BankCompany = SearchRowValues.S(r, "fin_company"),
                VatNumber = SearchRowValues.S(r, "fin_vat_nbr"),
                Note = SearchRowValues.S(r, "pay_note"),
                CreatedOn = SearchRowValues.D(r, "created_on"),
                PayName = _pays.TryGetValue(lPayId, out string lPay) ? lPay : string.Empty,
                Reference = SearchRowValues.S(r, "pay_ref"),
                LastModifiedOn = SearchRowValues.D(r, "last_modified_on"),
                AutoExtend = SearchRowValues.B(r, "auto_extend"),
                AutoEnd = SearchRowValues.D(r, "auto_end"),
                VisitsLeft = SearchRowValues.I(r, "max_visits_left"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
                ContractId = lContract > 0 ? lContract : null,
                ClubName = _clubs.TryGetValue(lOwner, out string lClub) ? lClub : string.Empty
            };
        }

        /// <summary>
        /// An empty selection only warns. A missing or negative answer from Ask cancels, because
        /// only true continues.
        /// </summary>
        public async Task Delete(IList<SubscriptionSearchRow> aRows)
        {
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            if (Ask?.Invoke(Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(T.Get("msgAskDeleteSubs", aRows.Count.ToString(), "", ""), aRows.Count)) != true) return;
            string lBy = Emp?.FullName ?? string.Empty;
            // Shared across the bulk callbacks to cache the current member between rows.
            Drabezo.TorveNo.BusinessLayer.Member lMember = null;
            // Rows are sorted by member so consecutive rows reuse one Member object. For members
            // 5, 5 and 8, only two Member objects are loaded.
            await this.RunBulkAsync(T.Or("btnRemove", "Verwijderen"), aRows.OrderBy(r => r.MemberId).ToList(),
                r =>
                {
                    try
                    {
                        if (lMember == null || lMember.MemberId != r.MemberId) lMember = new Drabezo.TorveNo.BusinessLayer.Member(User, r.MemberId);
                        Drabezo.TorveNo.BusinessLayer.ReturnModel lReturn = lMember.Subscriptions.Delete(r.PaySequence, lBy, ClubId);
                        // A failed delete warns with the returned message and leaves the row in
                        // Rows.
                        if (lReturn.ReturnCode != Drabezo.TorveNo.BusinessLayer.ReturnCodes.Success) { Warn?.Invoke(lReturn.Message); return false; }
                        // Only successfully deleted rows leave the result list.
                        Rows.Remove(r);
                        return true;
                    }
                    catch (Exception lEx) { Warn?.Invoke(r.PaySequence + ": " + lEx.Message); return false; }
                });
            // Passes an empty selection, so counts and totals are recalculated as if nothing is
            // selected.
            UpdateCount(new List<SubscriptionSearchRow>());
        }

        public async Task SetPaid(IList<SubscriptionSearchRow> aRows, bool aPaid)
        {
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            // Only marking as paid asks for confirmation; marking as unpaid starts without asking.
            if (aPaid && Ask?.Invoke(T.Get("msgMarkAllPaysPayed")) != true) return;
            string lBy = Emp?.FullName ?? string.Empty;
            await this.RunBulkAsync(aPaid ? T.Or("btnSetPayed", "Markeer als voldaan") : T.Or("btnSetUnPayed", "Markeer als onbetaald"), aRows.ToList(),
                r =>
                {
                    try
                    {
                        Drabezo.TorveNo.BusinessLayer.MemberSubscription lS = new Drabezo.TorveNo.BusinessLayer.MemberSubscription(User, r.PaySequence);
                        // A PayMethodId of 0 or less means there is no pay method, and null is
                        // passed on.
                        Drabezo.TorveNo.BusinessLayer.PayMethod lPayMethod = lS.PayMethodId > 0 ? User.PayMethods.FindById(lS.PayMethodId) : null;
                        // Coupon pay methods are skipped with a warning but still count as
                        // processed, because the callback returns true.
                        if (aPaid && lPayMethod?.IsCoupon == true)
                        {
                            Warn?.Invoke(r.PaySequence + ": " + T.Or("msgVoucherNotInBulk", "betaalwijze cadeaubon, betaal deze lijn via de fiche van het lid."));
                            return true;
                        }
                        if (aPaid) lS.SetPaid(lPayMethod, lS.OwnerId, lBy, User.Now, string.Empty, null, T.Get("BTNSETPAYED"), null, null);
                        else lS.SetUnPaid(lPayMethod, lS.OwnerId, lBy, string.Empty, null, T.Get("btnSetUnpayed"));
                        // Reloads the subscription to show the remainder after the change, instead
                        // of computing it locally.
                        r.Remainder = new Drabezo.TorveNo.BusinessLayer.MemberSubscription(User, r.PaySequence).Remainder;
                    }
                    catch (Exception lEx) { Warn?.Invoke(r.PaySequence + ": " + lEx.Message); }
                    // Returns true even after an exception, so a failure is reported only through
                    // Warn.
                    return true;
                });
            UpdateCount(new List<SubscriptionSearchRow>());
        }
    }
}
