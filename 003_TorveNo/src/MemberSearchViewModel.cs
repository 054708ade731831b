/*
 * Builds the member search screen's filter state, turns it into a list of column filters, and runs
 * the member query as a deferred function that the base search class executes. The constructor
 * loads the choice lists from the connected user and from numbered parameters, then calls
 * ClearFilters so every selector starts on its first entry. PrepareQuery reads all selectors at
 * once and also settles the row limit; when a limited search fills that limit, AfterSearch can ask
 * to rerun it once without the cap. Delete and Merge act on selected rows through RunBulkAsync,
 * edit Rows in place, and reset the selection count afterwards. ToRow maps each result row using
 * the status and club names cached by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>
    /// Rows are identified and sorted by member Id; see KeyOf and Sort.
    /// </summary>
    public class MemberSearchViewModel : SearchViewModelBase<MemberSearchRow>
    {
        /// <summary>
        /// Operator choices for the text filter. PrepareQuery only checks for "&lt;&gt;"; the empty
        /// entry and "=" both give a positive match.
        /// </summary>
        public static List<string> TextOperators { get; } =
            new List<string> { string.Empty, "=", "<>" };

        /// <summary>
        /// Maps each retention status to the key that ToRow passes to T.Get. A status missing from
        /// this map shows empty retention text.
        /// </summary>
        private static readonly Dictionary<RetentionStatusType, string> RetentionKeys =
            new Dictionary<RetentionStatusType, string>
            {
                [RetentionStatusType.Inactive] = "CHKNONACTIVE",
                [RetentionStatusType.LowRisk] = "lblrowrisk",
                [RetentionStatusType.MediumRisk] = "lblMediumrisk",
                [RetentionStatusType.HighRisk] = "lblhighrisk",
                [RetentionStatusType.Sleeping] = "lblSleeping",
                [RetentionStatusType.Suspended] = "lblsuspended",
                [RetentionStatusType.Visitor] = "lblvisitor"
            };

        /// <summary>
        /// Used in place of Ask for the final confirmation in Delete and Merge when it is set.
        /// </summary>
        public Func<string, bool> AskNo;

        /// <summary>
        /// Set by AfterSearch after the user agrees to drop the cap. PrepareQuery reads it and
        /// clears it at once, so it covers only the next query.
        /// </summary>
        private bool _noLimitOnce;
        /// <summary>
        /// Limit used by the last prepared query. It is 0 for restricted employees, which stops
        /// AfterSearch from offering an uncapped rerun.
        /// </summary>
        private int _lastLimit;

        /// <summary>
        /// False when there is no employee.
        /// </summary>
        public bool CanSubSearch
        {
            get { return Emp?.AllowSubSearch ?? false; }
        }

        /// <summary>
        /// Date ranges read by AddDates. ClearDates resets them to SearchPeriod.None through Reset.
        /// </summary>
        public PeriodSelection LastVisitPeriod { get; } =
            new PeriodSelection(SearchPeriod.None);
        public PeriodSelection CreatedPeriod { get; } =
            new PeriodSelection(SearchPeriod.None);
        public PeriodSelection SubBeginPeriod { get; } =
            new PeriodSelection(SearchPeriod.None);
        public PeriodSelection SubEndPeriod { get; } =
            new PeriodSelection(SearchPeriod.None);

        private bool _birthBetween;
        private bool _perPayment;
        /// <summary>
        /// The default birthday window runs from today to today plus six days. Because both ends
        /// are compared inclusively, it covers seven calendar days.
        /// </summary>
        private DateTime? _birthFrom = DateTime.Today;
        private DateTime? _birthTo = DateTime.Today.AddDays(6);
        public bool BirthBetween
        {
            get { return _birthBetween; }
            set { Set(ref _birthBetween, value); }
        }
        public DateTime? BirthFrom
        {
            get { return _birthFrom; }
            set { Set(ref _birthFrom, value); }
        }
        public DateTime? BirthTo
        {
            get { return _birthTo; }
            set { Set(ref _birthTo, value); }
        }
        public bool PerPayment
        {
            get { return _perPayment; }
            set { Set(ref _perPayment, value); }
        }

        /// <summary>
        /// Restores every AddDates input to its start value, including the seven-day birthday
        /// window counted from the current day.
        /// </summary>
        private void ClearDates()
        {
            LastVisitPeriod.Reset();
            CreatedPeriod.Reset();
            SubBeginPeriod.Reset();
            SubEndPeriod.Reset();
            BirthBetween = false;
            BirthFrom = DateTime.Today;
            BirthTo = DateTime.Today.AddDays(6);
            PerPayment = false;
        }

        /// <summary>
        /// Appends the fixed date filters in a set order. The birthday window and the payment flag
        /// are added only when their guards hold.
        /// </summary>
        private void AddDates(List<FilterKeyValueOperator> f)
        {
            AddPeriod(f, "LASTVISIT", LastVisitPeriod);
            AddPeriod(f, "CREATED", CreatedPeriod);
            // Both ends must be set. Only the date part is sent, so the window is inclusive from
            // 00:00 on the first day through the last day.
            if (_birthBetween && _birthFrom.HasValue && _birthTo.HasValue)
            {
                f.Add(new FilterKeyValueOperator(
                    "BIRTHDAYDAYFROM", _birthFrom.Value.Date, FilterOperatorType.GreaterThanEqual));
                f.Add(new FilterKeyValueOperator(
                    "BIRTHDAYDAYTO", _birthTo.Value.Date, FilterOperatorType.LessThanEqual));
            }
            AddPeriod(f, "SUBBEGIN", SubBeginPeriod);
            // PerPayment has no effect unless the subscription end period has a range; the
            // SUBENDAUTO filter is tied to it.
            if (SubEndPeriod.HasRange)
            {
                AddPeriod(f, "SUBEND", SubEndPeriod);
                if (_perPayment)
                    f.Add(new FilterKeyValueOperator("SUBENDAUTO", 1, FilterOperatorType.Equals));
            }
        }

        /// <summary>
        /// Handles the PICTURE text kind on its own and returns true so PrepareQuery skips the
        /// generic text filter. It returns false for any other kind.
        /// </summary>
        private bool AddPictureFilter(List<FilterKeyValueOperator> f)
        {
            var lKind = _textKind?.Id as string;
            if (lKind != "PICTURE")
                return false;
            // Text that is empty, or anything other than a "no" value, yields PICTURE = 1. For
            // example, selecting PICTURE with an empty box still filters on 1.
            string lValue = (_text ?? string.Empty).Trim().ToLower();
            // The "no" value is "0", "false", or the lowercased result of T.Or for the lblno key.
            // The comparison ignores case because the input is lowercased above.
            bool lNo = lValue == "0" || lValue == T.Or("lblno", "Nee").ToLower()
                || lValue == "false";
            f.Add(new FilterKeyValueOperator("PICTURE", lNo ? 0 : 1, FilterOperatorType.Equals));
            return true;
        }

        /// <summary>
        /// Two free-field filters over InfoKinds. The second is applied only when HasInfo2 is true.
        /// </summary>
        public MemberSearchInfoFilter Info1 { get; private set; }
        public MemberSearchInfoFilter Info2 { get; private set; }
        public bool HasInfo2 { get { return InfoKinds.Count > 1; } }

        /// <summary>
        /// Must run before ClearFilters, which calls Reset on both filters.
        /// </summary>
        private void InitInfoFilters(ConnectedUser aUser)
        {
            Info1 = new MemberSearchInfoFilter(aUser, ClubId);
            Info2 = new MemberSearchInfoFilter(aUser, ClubId);
        }

        /// <summary>
        /// Status id to description. ToRow fills StatusText from it, and only ids above 0 are
        /// stored, so status 0 shows empty text.
        /// </summary>
        private readonly Dictionary<int, string> _statuses = new Dictionary<int, string>();
        /// <summary>
        /// Club id to description. ToRow uses it for ClubName, keyed by the row's owner column.
        /// </summary>
        private readonly Dictionary<int, string> _clubs = new Dictionary<int, string>();

        /// <summary>
        /// After ClearFilters unticks everything, it ticks only the current club. This happens only
        /// when enable_multi_club_search is not "2", multi_club_type is "1", and ClubId is
        /// positive.
        /// </summary>
        private void PreselectClub()
        {
            if (Param("enable_multi_club_search") == "2" || Param("multi_club_type") != "1" || ClubId <= 0)
                return;
            // Assigns every item, so any club other than ClubId ends up unticked.
            foreach (var lItem in ClubItems)
                lItem.IsChecked = Convert.ToInt32(lItem.Id) == ClubId;
        }

        /// <summary>
        /// Reloads the status and subscription-group lists from User and keeps the ticks by id. For
        /// example, if status 4 was ticked and still exists, it stays ticked; ticked entries that
        /// no longer exist are dropped. Subscriptions, languages and clubs are not reloaded.
        /// </summary>
        public void RefreshFilterLists()
        {
            // Without a user there is nothing to reload, so the current lists stay as they are.
            if (User == null)
                return;
            // The ticked ids are read before Clear. Reading them afterwards would lose every
            // selection.
            var lTicked = Ticked(StatusItems);
            StatusItems.Clear();
            _statuses.Clear();
            try
            {
                foreach (Status lStatus in User.Statusses.Cast<Status>().Where(s => s.Id > 0)
                    .OrderBy(s => s.Description, StringComparer.CurrentCultureIgnoreCase))
                {
                    _statuses[lStatus.Id] = lStatus.Description;
                    StatusItems.Add(new MultiSelectItem { Id = lStatus.Id, Text = lStatus.Description, IsChecked = lTicked.Contains(lStatus.Id) });
                }
            }
            catch (Exception lException)
            {
                DebugLog.Warn("ledenzoeken: statussen: " + lException.Message, "Members");
            }
            // Groups are reloaded in a separate try block, so a failure in statuses does not stop
            // this part.
            var lTickedGroups = Ticked(GroupItems);
            GroupItems.Clear();
            try
            {
                foreach (SubscriptionGroup lGroup in User.SubscriptionGroups.Cast<SubscriptionGroup>().Where(g => g.Id > 0)
                    .OrderBy(g => g.Description, StringComparer.CurrentCultureIgnoreCase))
                    GroupItems.Add(new MultiSelectItem { Id = lGroup.Id, Text = lGroup.Description, IsChecked = lTickedGroups.Contains(lGroup.Id) });
            }
            catch (Exception lException)
            {
                DebugLog.Warn("ledenzoeken: groepen: " + lException.Message, "Members");
            }
        }

        /// <summary>
        /// Collects the ids of ticked items as ints. Duplicate ids collapse into one.
        /// </summary>
        private static HashSet<int> Ticked(IEnumerable<MultiSelectItem> aItems)
        {
            return new HashSet<int>(aItems.Where(i => i.IsChecked).Select(i => Convert.ToInt32(i.Id)));
        }

        /// <summary>
        /// Reloads a single member by MEMBERID and replaces it at the same index so its place in
        /// the grid is kept. Merge calls it for the target row.
        /// </summary>
        private void RefreshRow(MemberSearchRow aRow)
        {
            try
            {
                // Does nothing when the row has already left Rows.
                int lIndex = Rows.IndexOf(aRow);
                if (lIndex < 0)
                    return;
                var lFilters = new List<FilterKeyValueOperator>
                {
                    new FilterKeyValueOperator("MEMBERID", aRow.Id.ToString(), FilterOperatorType.Equals)
                };
                // Requests the same optional columns as PrepareQuery, without PASSWORD and without
                // duplicates, so the refreshed row fills the same fields.
                string lOptionals = string.Join(",",
                    new DLMemberSearch(string.Empty).OptionalColumnsList.Distinct().Where(x => x != "PASSWORD"));
                // A limit of 0 is passed here, the same value ResolveSearchLimit returns for the
                // one-time rerun.
                var lDataTable = (DataTable)SearchQueries.Members(User, lFilters, 0, lOptionals);
                if (lDataTable.Rows.Count == 0)
                    return;
                // An empty result leaves the old row unchanged. Any exception is only logged.
                Rows[lIndex] = ToRow(lDataTable.Rows[0]);
            }
            catch (Exception lException)
            {
                DebugLog.Warn("ledenzoeken: lid " + aRow.Id + " herlezen: " + lException.Message, "Members");
            }
        }

        /// <summary>
        /// Cap used when search_limit_records is missing, not a number, or not positive.
        /// </summary>
        internal const int DefaultSearchLimit = 5000;

        /// <summary>
        /// Every choice list must exist before ClearFilters at the end, which selects index 0 of
        /// several lists. When aUser is null, the user-based lists stay empty.
        /// </summary>
        public MemberSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // Logs the configured limit by calling ResolveSearchLimit with no restriction, so the
            // employee restriction is not counted in this figure.
            DebugLog.Info("ledenzoeken: sessie: admin=" + (aUser?.IsAdmin ?? false)
                + " club=" + ClubId + " vrestricte=" + ((Emp?.AllowExportMember ?? false) ? "nee" : "ja") + " max=" + ResolveSearchLimit(0, false, Param("search_limit_records")), "Members");
            Period = new PeriodSelection(SearchPeriod.None);
            TypeItems = new ObservableCollection<MultiSelectItem>();
            ClubItems = new ObservableCollection<MultiSelectItem>();
            StatusItems = new ObservableCollection<MultiSelectItem>();
            SepaItems = new ObservableCollection<MultiSelectItem>();
            SubItems = new ObservableCollection<MultiSelectItem>();
            GroupItems = new ObservableCollection<MultiSelectItem>();
            LanguageChoices = new List<SearchChoice>();
            // The backing strings start empty so Trim in PrepareQuery never meets null. The
            // setters also turn null into an empty string.
            _name = "";
            _addressKind = "";
            _address = "";
            _textOp = "";
            _text = "";
            _numberOp = "";
            _number = "";
            _idOp = "";
            _id = "";
            _id2 = "";
            _turnsOp = "";
            _turns = "";
            // Each entry gets a number, label keys with fallbacks, and a source. The meaning of
            // the last flag is defined by SearchFilterOnFilter.
            FilterOnFilter = new SearchFilterOnFilter()
                .Add(1, "chkmembersubfilter", "Abonnementenfilter", SearchMemberSource.Subscriptions, false)
                .Add(2, "chkFilterCheckin", "Check-in filter", SearchMemberSource.CheckIns, false)
                .Add(3, "lblreservations", "Reservaties", SearchMemberSource.Reservations, false)
                .Add(4, "lblInvoices", "Facturen", SearchMemberSource.Invoices, true)
                .Add(5, "NODESEARCHCREDIT", "Verkopen", SearchMemberSource.Sales, true);
            // Types 1 to 13 have fixed ids. The month labels are taken from today when the model
            // is built; for example, in March, ids 7 to 10 read February through May and ids 11 to
            // 13 read February through April.
            var lTypes = new List<(int, string)> { (1, T.Get("chkActive")), (2, T.Get("chkNONActive")),
                (3, T.Get("lblBlocked")), (4, T.Get("lblsuspended")), (5, T.Get("lblnewsletter")),
                (6, T.Get("lblHasreservations")), (7, "Joiner " + DateTime.Today.AddMonths(-1).ToString("MMMM")), (8, "Joiner " + DateTime.Today.ToString("MMMM")),
                (9, "Joiner " + DateTime.Today.AddMonths(1).ToString("MMMM")), (10, "Joiner " + DateTime.Today.AddMonths(2).ToString("MMMM")),
                (11, "Leaver " + DateTime.Today.AddMonths(-1).ToString("MMMM")), (12, "Leaver " + DateTime.Today.ToString("MMMM")),
                (13, "Leaver " + DateTime.Today.AddMonths(1).ToString("MMMM")) };
            // Custom type filters come from member_cst_filter_1 to _10. Filter i gets id 13 + i
            // (14 to 23) only when its text is non-empty, so the ids can have gaps.
            for (int i = 1; i <= 10; i++)
            {
                string lCstKind = Param("member_cst_filter_" + i + "_text");
                if (lCstKind.Length > 0)
                    lTypes.Add((13 + i, lCstKind));
            }
            // The list is turned into tickable items in the same order, with ids unchanged.
            foreach (var (lValue, lBase) in lTypes)
                TypeItems.Add(new MultiSelectItem { Id = lValue, Text = lBase });
            // Index 0 is empty on purpose. PrepareQuery maps indexes 1 to 3 to CITY, STREET and
            // ZIP by comparing text, so the empty choice adds no address filter.
            AddressKinds = new List<string> { string.Empty, T.Get("lblCity"), T.Get("lblStreet"), T.Get("lblZip") };
            // The Id of each choice is sent as the filter key. PICTURE is handled by
            // AddPictureFilter, and SEPAID and BARCODE match exactly instead of with Like.
            TextKinds = new List<SearchChoice>
            {
                new SearchChoice { Id = "EMAIL", Text = T.Get("lblEmail") },
                new SearchChoice { Id = "MOBILE", Text = T.Get("lblMobile") },
                new SearchChoice { Id = "PHONE", Text = T.Get("lblTelephone") },
                new SearchChoice { Id = "NOTE", Text = T.Get("lblMemo") },
                new SearchChoice { Id = "COMPANY", Text = T.Get("lblcompanyname") },
                new SearchChoice { Id = "ACCOUNT", Text = T.Get("lblAccountNumber") },
                new SearchChoice { Id = "BANK", Text = T.Get("lblBankCompany") },
                new SearchChoice { Id = "SEPAID", Text = T.Get("lblmandate") },
                new SearchChoice { Id = "SEPACODE", Text = T.Get("lblmandatestatuscode") },
                new SearchChoice { Id = "BARCODE", Text = T.Get("lblbarcode") },
                new SearchChoice { Id = "CREATEDBY", Text = T.Get("lblEmployee") },
                new SearchChoice { Id = "FILETEXT", Text = T.Get("btnMemberFile") },
                new SearchChoice { Id = "PICTURE", Text = T.Or("lblphoto", "Foto") }
            };
            // ClearFilters selects CREDIT, the first entry, and PrepareQuery also falls back to
            // CREDIT when nothing is chosen.
            NumberKinds = new List<SearchChoice>
            {
                new SearchChoice { Id = "CREDIT", Text = T.Get("lblcredit2") },
                new SearchChoice { Id = "POINTS", Text = T.Get("lblpoints2") },
                new SearchChoice { Id = "VISITS", Text = T.Get("LBLNUMBERVISITS") },
                new SearchChoice { Id = "REMAINDER", Text = T.Get("lblremainder") }
            };
            IdKinds = new List<SearchChoice>
            {
                new SearchChoice { Id = "MEMBERID", Text = T.Get("lblMemberid") },
                new SearchChoice { Id = "PARENTID", Text = T.Get("lblparentmemberid") },
                new SearchChoice { Id = "LINKS", Text = T.Or("lbllinks", "Gelinkt") },
                new SearchChoice { Id = "LINKEDIN", Text = T.Or("lbllinkedin", "Gelinkt aan") }
            };
            DateKinds = new List<SearchChoice>
            {
                new SearchChoice { Id = "BIRTHDAY", Text = T.Get("lblDayOfBirth") },
                new SearchChoice { Id = "VISITED", Text = T.Or("lblfoundcheckins", "Check-ins gevonden") },
                new SearchChoice { Id = "NOTVISITED", Text = T.Or("lblfoundnocheckins", "Geen check-ins gevonden") }
            };
            // The blank first choice has a null Id, so PrepareQuery adds no GENDER filter for it.
            // Every other choice carries an int that is sent as it is.
            GenderChoices = new List<SearchChoice>
            {
                new SearchChoice { Id = null, Text = string.Empty },
                new SearchChoice { Id = -1, Text = T.Get("lblUnknown") },
                new SearchChoice { Id = 0, Text = T.Get("chkFemale") },
                new SearchChoice { Id = 1, Text = T.Get("chkMale") },
                new SearchChoice { Id = 2, Text = T.Get("lblothers") }
            };
            // One item per SepaStatusType value, with the enum's int as Id and its name as text.
            foreach (SepaStatusType lSepaValue in Enum.GetValues(typeof(SepaStatusType)))
                SepaItems.Add(new MultiSelectItem { Id = (int)lSepaValue, Text = lSepaValue.ToString() });
            InfoKinds = new List<SearchChoice>();
            // Free fields come from member_fields_1 to _30. Each keeps its own number in the Id;
            // for example, if only fields 2 and 5 have labels, the ids are INFO2 and INFO5.
            for (int i = 1; i <= 30; i++)
            {
                string lLabel = Param("member_fields_" + i + "_text");
                if (lLabel.Length > 0)
                    InfoKinds.Add(new SearchChoice { Id = "INFO" + i, Text = lLabel });
            }
            if (aUser != null)
            {
                // Replaces the empty club collection built above with the user's clubs.
                ClubItems = SearchSources.Clubs(aUser);
                // Each list loads in its own try block. If one fails, that list keeps whatever was
                // added before the exception and the constructor goes on.
                try
                {
                    foreach (Status lStatus in aUser.Statusses.Cast<Status>().Where(s => s.Id > 0)
                        .OrderBy(s => s.Description, StringComparer.CurrentCultureIgnoreCase))
                    {
                        _statuses[lStatus.Id] = lStatus.Description;
                        StatusItems.Add(new MultiSelectItem { Id = lStatus.Id, Text = lStatus.Description });
                    }
                }
                catch
                {
                }
                try
                {
                    LanguageChoices.Add(new SearchChoice { Id = null, Text = string.Empty });
                    foreach (Language lLanguage in aUser.Languages.Cast<Language>())
                        LanguageChoices.Add(new SearchChoice { Id = lLanguage.Id, Text = lLanguage.Description });
                }
                catch
                {
                }
                try
                {
                    foreach (Subscription lSubscription in aUser.Subscriptions.Cast<Subscription>().Where(s => s.Id > 0)
                        .OrderBy(s => s.Description, StringComparer.CurrentCultureIgnoreCase))
                        SubItems.Add(new MultiSelectItem { Id = lSubscription.Id, Text = lSubscription.Description, Inactive = !lSubscription.Active });
                }
                catch
                {
                }
                try
                {
                    foreach (SubscriptionGroup lGroup in aUser.SubscriptionGroups.Cast<SubscriptionGroup>().Where(g => g.Id > 0)
                        .OrderBy(g => g.Description, StringComparer.CurrentCultureIgnoreCase))
                        GroupItems.Add(new MultiSelectItem { Id = lGroup.Id, Text = lGroup.Description });
                }
                catch
                {
                }
                // Feeds _clubs for ToRow. It does not add items to ClubItems.
                try
                {
                    foreach (Club lClub in aUser.Clubs)
                        _clubs[lClub.Id] = lClub.Description;
                }
                catch
                {
                }
            }
            // InitInfoFilters must come before ClearFilters, which resets Info1 and Info2.
            InitInfoFilters(aUser);
            ClearFilters();
        }

        public override string Title { get { return T.Get("NODESEARCHMEMBERS"); } }
        public override string FilterCaption { get { return T.Or("LBLMEMBERINFO", "Lidinfo"); } }
        public override string ExportName { get { return T.Get("LBLMEMBERS"); } }
        protected override string CountKey { get { return "lblMembersFound"; } }
        /// <summary>
        /// Excel export needs the employee's member-export right and is off when there is no
        /// employee.
        /// </summary>
        protected override bool ExcelAllowed { get { return Emp?.AllowExportMember ?? false; } }
        /// <summary>
        /// Both CanDelete and CanMerge also need rows to exist. OnCountChanged raises their change
        /// notices when the selection count changes.
        /// </summary>
        public bool CanDelete { get { return HasRows && (Emp?.AllowMemberDelete ?? false); } }
        public bool CanMerge { get { return HasRows && (Emp?.AllowMemberUpdate ?? false); } }
        /// <summary>
        /// The club filter is shown and applied unless multi_club_type is "0".
        /// </summary>
        public bool ShowClubs { get { return Param("multi_club_type") != "0"; } }
        public bool HasInfo { get { return InfoKinds.Count > 0; } }

        public PeriodSelection Period { get; }
        public List<string> AddressKinds { get; }
        public List<SearchChoice> TextKinds { get; }
        public List<SearchChoice> NumberKinds { get; }
        public List<SearchChoice> IdKinds { get; }
        public List<SearchChoice> DateKinds { get; }
        public List<SearchChoice> GenderChoices { get; }
        public List<SearchChoice> InfoKinds { get; }
        public List<SearchChoice> LanguageChoices { get; }
        public ObservableCollection<MultiSelectItem> TypeItems { get; }
        public ObservableCollection<MultiSelectItem> ClubItems { get; }
        public ObservableCollection<MultiSelectItem> StatusItems { get; }
        public ObservableCollection<MultiSelectItem> SepaItems { get; }
        public ObservableCollection<MultiSelectItem> SubItems { get; }
        public ObservableCollection<MultiSelectItem> GroupItems { get; }

        private SearchChoice _textKind;
        private SearchChoice _numberKind;
        private SearchChoice _idKind;
        private SearchChoice _dateKind;
        private SearchChoice _gender;
        private SearchChoice _language;
        private string _name;
        private string _addressKind;
        private string _address;
        private string _textOp;
        private string _text;
        private string _numberOp;
        private string _number;
        private string _idOp;
        private string _id;
        private string _id2;
        private string _turnsOp;
        private string _turns;
        private bool _subLast;
        public SearchChoice TextKind { get { return _textKind; } set { Set(ref _textKind, value); } }
        public SearchChoice NumberKind { get { return _numberKind; } set { Set(ref _numberKind, value); } }
        public SearchChoice IdKind { get { return _idKind; } set { Set(ref _idKind, value); } }
        public SearchChoice DateKind { get { return _dateKind; } set { Set(ref _dateKind, value); } }
        public SearchChoice Gender { get { return _gender; } set { Set(ref _gender, value); } }
        public SearchChoice Language { get { return _language; } set { Set(ref _language, value); } }
        /// <summary>
        /// The string setters turn null into an empty string, keeping the empty-string state
        /// PrepareQuery relies on.
        /// </summary>
        public string Name { get { return _name; } set { Set(ref _name, value ?? ""); } }
        public string AddressKind { get { return _addressKind; } set { Set(ref _addressKind, value ?? ""); } }
        public string Address { get { return _address; } set { Set(ref _address, value ?? ""); } }
        public string TextOp { get { return _textOp; } set { Set(ref _textOp, value ?? ""); } }
        public string Text { get { return _text; } set { Set(ref _text, value ?? ""); } }
        public string NumberOp { get { return _numberOp; } set { Set(ref _numberOp, value ?? ""); } }
        public string Number { get { return _number; } set { Set(ref _number, value ?? ""); } }
        public string IdOp { get { return _idOp; } set { Set(ref _idOp, value ?? ""); } }
        public string IdText { get { return _id; } set { Set(ref _id, value ?? ""); } }
        public string IdText2 { get { return _id2; } set { Set(ref _id2, value ?? ""); } }
        public string TurnsOp { get { return _turnsOp; } set { Set(ref _turnsOp, value ?? ""); } }
        public string Turns { get { return _turns; } set { Set(ref _turns, value ?? ""); } }
        public bool SubLast { get { return _subLast; } set { Set(ref _subLast, value); } }

        public SearchFilterOnFilter FilterOnFilter { get; }

        /// <summary>
        /// Returns every input to its start state. The choice selectors go back to index 0, the
        /// tick lists are cleared, and the current club is ticked again through PreselectClub.
        /// </summary>
        public override void ClearFilters()
        {
            FilterOnFilter.Clear();
            // The chained assignment runs from right to left, so each property setter is called
            // with an empty string.
            Name = AddressKind = Address = TextOp = Text = NumberOp = Number = IdOp = IdText = IdText2 = TurnsOp = Turns = string.Empty;
            SubLast = false;
            TextKind = TextKinds[0];
            NumberKind = NumberKinds[0];
            IdKind = IdKinds[0];
            DateKind = DateKinds[0];
            Gender = GenderChoices[0];
            // LanguageChoices can be empty when there is no user, so FirstOrDefault is used and
            // Language may end up null.
            Language = LanguageChoices.FirstOrDefault();
            Info1.Reset(InfoKinds.FirstOrDefault());
            // With a single free field, Info2 falls back to the first kind. It is still ignored
            // because HasInfo2 is false.
            Info2.Reset(InfoKinds.Skip(1).FirstOrDefault() ?? InfoKinds.FirstOrDefault());
            // Untick runs before PreselectClub so only the current club remains ticked.
            SearchViewModelBase<MemberSearchRow>.Untick(TypeItems, ClubItems, StatusItems, SepaItems, SubItems, GroupItems);
            PreselectClub();
            Period.Reset();
            ClearDates();
        }

        public void PresetOpenBalances()
        {
            ClearFilters();
            // Presets a search for members whose REMAINDER is greater than 0, after a full clear.
            NumberKind = NumberKinds.First(k => (string)k.Id == "REMAINDER");
            NumberOp = ">";
            Number = "0";
        }

        /// <summary>
        /// Builds the complete filter list from the current inputs and settles the limit. The
        /// returned function only runs the query, so any later change to the inputs does not affect
        /// a search already prepared.
        /// </summary>
        protected override Func<IEnumerable<MemberSearchRow>> PrepareQuery()
        {
            var lFilters = new List<FilterKeyValueOperator>();
            // NAME uses Like with the trimmed text. Text made only of spaces adds no filter.
            if (_name.Trim().Length > 0)
                lFilters.Add(new FilterKeyValueOperator("NAME", _name.Trim(), FilterOperatorType.Like));
            // A null result from InList means nothing is ticked, and that list's filter is
            // skipped; the same holds for each InList below.
            string lTypes = SearchViewModelBase<MemberSearchRow>.InList(TypeItems);
            if (lTypes != null)
                lFilters.Add(new FilterKeyValueOperator("TYPES", lTypes, FilterOperatorType.In));
            if (ShowClubs)
            {
                string lClubs = SearchViewModelBase<MemberSearchRow>.InList(ClubItems);
                if (lClubs != null)
                    lFilters.Add(new FilterKeyValueOperator("CLUB", lClubs, FilterOperatorType.In));
            }
            // An address is ignored unless a non-empty address kind is also chosen.
            if (_address.Trim().Length > 0)
            {
                string lAddressField = _addressKind == AddressKinds[1] ? "CITY"
                    : _addressKind == AddressKinds[2] ? "STREET"
                    : _addressKind == AddressKinds[3] ? "ZIP" : null;
                if (lAddressField != null)
                    lFilters.Add(new FilterKeyValueOperator(lAddressField, _address.Trim(), FilterOperatorType.Like));
            }
            string lStatuses = SearchViewModelBase<MemberSearchRow>.InList(StatusItems);
            if (lStatuses != null)
                lFilters.Add(new FilterKeyValueOperator("STATUS", lStatuses, FilterOperatorType.In));
            // A language filter is added only when the chosen Id is a string. The blank first
            // choice has a null Id.
            string lLanguage = _language?.Id as string;
            if (lLanguage != null)
                lFilters.Add(new FilterKeyValueOperator("LANG", lLanguage, FilterOperatorType.Equals));
            // When the kind is PICTURE, the picture filter replaces the text filter, even if the
            // text is empty.
            if (!AddPictureFilter(lFilters) && _text.Trim().Length > 0)
            {
                string lKind = _textKind?.Id as string;
                if (lKind != null)
                {
                    bool lExact = lKind == "SEPAID" || lKind == "BARCODE";
                    // "<>" gives NotEquals or NotLike, and anything else gives Equals or Like. The
                    // exact kinds, SEPAID and BARCODE, choose between the first two of each pair.
                    FilterOperatorType lType = _textOp == "<>"
                        ? (lExact ? FilterOperatorType.NotEquals : FilterOperatorType.NotLike)
                        : (lExact ? FilterOperatorType.Equals : FilterOperatorType.Like);
                    lFilters.Add(new FilterKeyValueOperator(lKind, _text.Trim(), lType));
                }
            }
            AddDecimal(lFilters, (_numberKind?.Id as string) ?? "CREDIT", _numberOp, _number, null);
            string lIdKind = (_idKind?.Id as string) ?? "MEMBERID";
            // A comma-separated id list becomes an IN filter. For example, "12, 7, x" parses to
            // 12, 7 and 0, the 0 is dropped, and the result is "(12,7)".
            var lIdList = _id.Split(',').Select(x => { int v; return int.TryParse(x.Trim(), out v) ? v : 0; })
                .Where(n => n > 0).ToList();
            // If the list has a comma but no valid ids, such as "x,y", the raw text goes to
            // AddNumber along with the operator and the second id.
            if (_id.Contains(",") && lIdList.Count > 0)
                lFilters.Add(new FilterKeyValueOperator(lIdKind, "(" + string.Join(",", lIdList) + ")", FilterOperatorType.In));
            else
                AddNumber(lFilters, lIdKind, _idOp, _id, _id2, false);
            // The pattern match skips the blank gender choice, whose Id is null.
            if (_gender?.Id is int lGenderValue)
                lFilters.Add(new FilterKeyValueOperator("GENDER", lGenderValue, FilterOperatorType.Equals));
            string lSepa = SearchViewModelBase<MemberSearchRow>.InList(SepaItems);
            if (lSepa != null)
                lFilters.Add(new FilterKeyValueOperator("SEPASTATUS", lSepa, FilterOperatorType.In));
            AddNumber(lFilters, "TURNSLEFT", _turnsOp, _turns, null, false);
            string lSubs = SearchViewModelBase<MemberSearchRow>.InList(SubItems);
            if (lSubs != null)
            {
                lFilters.Add(new FilterKeyValueOperator("SUBID", lSubs, FilterOperatorType.In));
                // SUBLAST is added only together with SUBID. Without a ticked subscription it is
                // ignored.
                if (_subLast)
                    lFilters.Add(new FilterKeyValueOperator("SUBLAST", 1, FilterOperatorType.Equals));
            }
            string lGroups = SearchViewModelBase<MemberSearchRow>.InList(GroupItems);
            if (lGroups != null)
                lFilters.Add(new FilterKeyValueOperator("GROUPID", lGroups, FilterOperatorType.In));
            Info1.AddFilter(lFilters);
            // The second free-field filter applies only when there are at least two InfoKinds.
            if (HasInfo2)
                Info2.AddFilter(lFilters);
            // The main date period applies to the chosen date kind, and BIRTHDAY is used when none
            // is chosen.
            AddPeriod(lFilters, (_dateKind?.Id as string) ?? "BIRTHDAY", Period);
            AddDates(lFilters);
            // A null set means the filter-on-filter is not in use. An empty set means it matched
            // no member.
            var lMemberSet = FilterOnFilter.MemberSet(User);
            if (lMemberSet != null)
            {
                // Returns an empty result without querying, because no member can match.
                if (lMemberSet.Count == 0)
                    return () => new List<MemberSearchRow>();
                // Members are listed in ascending order inside the IN filter.
                lFilters.Add(new FilterKeyValueOperator(
                    "MEMBERID", "(" + string.Join(",", lMemberSet.OrderBy(x => x)) + ")", FilterOperatorType.In));
            }
            // Employees without the member-export right get max_members_restricted as their cap. A
            // missing or invalid value gives 0, and that falls through to the normal limit.
            int lRestricted = (Emp?.AllowExportMember ?? false) ? 0
                : (int.TryParse(Param("max_members_restricted"), out int lMaxOperator) ? lMaxOperator : 0);
            int lLimit = ResolveSearchLimit(lRestricted, _noLimitOnce, Param("search_limit_records"));
            // Cleared straight after use so the uncapped run happens only once.
            _noLimitOnce = false;
            // Restricted searches record 0 here, so AfterSearch never offers to go past their cap.
            _lastLimit = lRestricted > 0 ? 0 : lLimit;
            string lColumns = string.Join(",", new DLMemberSearch(string.Empty).OptionalColumnsList
                .Distinct().Where(x => x != "PASSWORD"));
            // User is copied into a local so the deferred query uses the user present when it was
            // prepared.
            var lCapturedUser = User;
            return () => SearchQueries.Members(lCapturedUser, lFilters, lLimit, lColumns)
                .Rows.Cast<DataRow>().Select(ToRow).ToList();
        }

        /// <summary>
        /// Picks the row limit in order of precedence. For example, (50, true, "200") returns 50,
        /// (0, true, "200") returns 0, (0, false, "200") returns 200, and (0, false, "abc") returns
        /// 5000.
        /// </summary>
        internal static int ResolveSearchLimit(int aRestricted, bool aNoLimitOnce, string aLimitParameter)
        {
            if (aRestricted > 0)
                return aRestricted;
            if (aNoLimitOnce)
                return 0;
            return int.TryParse(aLimitParameter, out int lParsed) && lParsed > 0 ? lParsed : DefaultSearchLimit;
        }

        /// <summary>
        /// When an unrestricted search returns exactly as many rows as its limit, it asks whether
        /// to search again without the cap. If the user agrees, it runs a new search once with
        /// _noLimitOnce set.
        /// </summary>
        protected override async void AfterSearch()
        {
            // A count below the limit means the cap was not reached. A limit of 0 means no cap
            // applied.
            if (_lastLimit <= 0 || Rows.Count < _lastLimit)
                return;
            string lMsg = ClubUtilities.ResolvePlural(
                T.Get("msgMoreRecordsFound", _lastLimit.ToString(), "", ""), _lastLimit);
            // Anything other than an explicit yes, including a missing Ask, stops here.
            if (Ask?.Invoke(lMsg) != true)
                return;
            _noLimitOnce = true;
            // Hands control back to the caller before the new search starts, so the current search
            // can finish first.
            await System.Threading.Tasks.Task.Yield();
            await SearchAsync(SearchMode.New);
        }

        protected override object KeyOf(MemberSearchRow r) { return r.Id; }
        protected override IEnumerable<MemberSearchRow> Sort(IEnumerable<MemberSearchRow> aRows) { return aRows.OrderBy(r => r.Id); }

        /// <summary>
        /// CanDelete and CanMerge depend on HasRows, so both get a change notice whenever the count
        /// changes.
        /// </summary>
        protected override void OnCountChanged(IList<MemberSearchRow> aSelected)
        {
            OnPropertyChanged(nameof(CanDelete));
            OnPropertyChanged(nameof(CanMerge));
        }

        /// <summary>
        /// Deletes the selected members one at a time, after a warning for an empty selection and
        /// two confirmations.
        /// </summary>
        public async Task Delete(IList<MemberSearchRow> aRows)
        {
            if (aRows.Count == 0)
            {
                Warn?.Invoke(T.Get("msgNoRowsSelected"));
                return;
            }
            if (Ask?.Invoke(T.Or("msgAskDelRecords", "Geselecteerde records verwijderen?")) != true)
                return;
            string lMessage = T.Get("msgAskRemoveMember") + Environment.NewLine
                + T.Or("msgAskDeleteContinue", "Wil je verdergaan?");
            // The lifted ! and ?? let deletion go ahead only on an explicit true. A false answer,
            // or no ask delegate at all, returns here.
            if (!(AskNo ?? Ask)?.Invoke(lMessage) ?? true)
                return;
            // The rows are copied to a list first, because successful deletes remove entries from
            // Rows while the bulk run is still going.
            await RunBulkAsync(T.Or("btnremove", "Verwijderen"), aRows.ToList(), r =>
            {
                try
                {
                    using (var lMember = new Member(User, r.Id, false, 0))
                    {
                        var lResult = lMember.Delete(Emp);
                        // A failed delete shows the returned message and leaves the row in the
                        // grid.
                        if (lResult.ReturnCode != ReturnCodes.Success)
                        {
                            Warn?.Invoke(lResult.Message);
                            return false;
                        }
                    }
                    Rows.Remove(r);
                    return true;
                }
                catch (Exception lException)
                {
                    Warn?.Invoke(r.Id + ": " + lException.Message);
                    return false;
                }
            });
            // The selection is reset to empty once all rows are processed.
            UpdateCount(new List<MemberSearchRow>());
        }

        /// <summary>
        /// Merges every other selected member into the one shown first in the grid, then reloads
        /// that member's row.
        /// </summary>
        public async Task Merge(IList<MemberSearchRow> aRows)
        {
            // At least two rows are required: one target and one or more sources.
            if (aRows.Count < 2)
            {
                (Info ?? Warn)?.Invoke(T.Or("msgSelectTwoCustomersToMerge", "Selecteer minstens twee klanten om samen te voegen."));
                return;
            }
            // A selection that includes member 0 is refused as a whole.
            if (aRows.Any(r => r.Id == 0))
            {
                Warn?.Invoke(T.Or("msgMergeMemberZero", "Lid 0 kan niet samengevoegd worden."));
                return;
            }
            // The target is the selected row with the lowest index in Rows. A selected row missing
            // from Rows has index -1 and would sort first.
            var lTarget = aRows.OrderBy(r => Rows.IndexOf(r)).First();
            try
            {
                string lTitle;
                using (var lMember = new Member(User, lTarget.Id, false, 0))
                {
                    // The {0} and {1} placeholders are filled by plain text replacement with the
                    // target's id and full name.
                    lTitle = T.Or("msgAskMergeCustomers", "Alle geselecteerde klanten samenvoegen onder klant nr. {0} [{1}]?")
                        .Replace("{0}", lTarget.Id.ToString()).Replace("{1}", lMember.FullName ?? string.Empty);
                    if (!(AskNo ?? Ask)?.Invoke(lTitle) ?? true)
                        return;
                    // Set when any merge fails. In that case the method returns before refreshing
                    // the target row.
                    bool lSufficient = false;
                    // Sources leave out the target by reference and any row with the target's Id,
                    // so a duplicate row of the target is never merged into itself.
                    await RunBulkAsync(T.Or("lblMergeIntoOneCustomer", "Samenvoegen tot één klant"), aRows.Where(r => !ReferenceEquals(r, lTarget) && r.Id != lTarget.Id).ToList(), r =>
                    {
                        var lResult = lMember.Merge(r.Id, Emp?.FullName ?? string.Empty);
                        if (lResult.ReturnCode != ReturnCodes.Success)
                        {
                            Warn?.Invoke(lResult.Message);
                            lSufficient = true;
                            return false;
                        }
                        else
                        {
                            Rows.Remove(r);
                            return true;
                        }
                    });
                    if (lSufficient)
                        return;
                }
                // Runs after the member object is disposed. It reloads the target so its merged
                // data shows in the grid.
                RefreshRow(lTarget);
            }
            catch (Exception lException)
            {
                Warn?.Invoke(lException.Message);
            }
            finally
            {
                // Runs on every exit path, including a declined confirmation or a failed merge, so
                // the selection count is always reset.
                UpdateCount(new List<MemberSearchRow>());
            }
        }

        /// <summary>
        /// Maps one result row to a MemberSearchRow. Status and club names come from the cached
        /// dictionaries, and the retention text and colours from RetentionKeys and RetentionPill.
        /// </summary>
        private MemberSearchRow ToRow(DataRow r)
        {
            // A missing status or owner becomes 0, which no dictionary entry uses, so the matching
            // text is empty.
            int lStatus = SearchRowValues.I(r, "status_id") ?? 0;
            int lOwner = SearchRowValues.I(r, "owner") ?? 0;
            var lRow = new MemberSearchRow
            {
                Id = SearchRowValues.I(r, "member_id") ?? 0,
                Name = SearchRowValues.S(r, "name"),
                FirstName = SearchRowValues.S(r, "surname"),
                Street = SearchRowValues.S(r, "street"),
                City = SearchRowValues.S(r, "city"),
                Zip = SearchRowValues.S(r, "zip"),
                LastVisit = SearchRowValues.D(r, "last_visit"),
                Male = SearchRowValues.I(r, "male") == 1,
                Birthday = SearchRowValues.D(r, "birthday"),
                CreatedOn = SearchRowValues.D(r, "created_on"),
                Telephone = SearchRowValues.S(r, "telephone_nbr"),
                Mobile = SearchRowValues.S(r, "mobile_nbr"),
                Email = SearchRowValues.S(r, "email_address"),
                Note = SearchRowValues.S(r, "note"),
                Barcode = SearchRowValues.S(r, "barcode"),
                Credit = SearchRowValues.MN(r, "credit"),
                AccountNumber = SearchRowValues.S(r, "fin_account_nbr"),
                BankCompany = SearchRowValues.S(r, "fin_company"),
                VatNumber = SearchRowValues.S(r, "fin_vat_nbr"),
                NationalId = SearchRowValues.S(r, "national_id"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
                CountVisits = SearchRowValues.I(r, "count_visits"),
                StatusText = _statuses.TryGetValue(lStatus, out var lStatusText) ? lStatusText : string.Empty,
                Blocked = SearchRowValues.B(r, "block"),
                Points = SearchRowValues.MN(r, "points"),
                LastWebSession = SearchRowValues.D(r, "last_web_session"),
                ClubName = _clubs.TryGetValue(lOwner, out var lClubName) ? lClubName : string.Empty,
                LastAppSession = SearchRowValues.D(r, "last_app_session"),
                AppOsInfo = SearchRowValues.S(r, "app_os_info"),
                MandateStatus = (SearchRowValues.I(r, "sepa_mandate_status")).HasValue
                    ? ((SepaStatusType)SearchRowValues.I(r, "sepa_mandate_status").Value).ToString() : string.Empty,
                MandateCode = SearchRowValues.S(r, "sepa_mandate_code")
            };
            // The Info columns are read for all 30 fields, whether or not a label is configured
            // for them.
            for (int i = 1; i <= 30; i++)
                lRow.Info[i] = SearchRowValues.S(r, "info_" + i);
            // Retention fields are filled only when the row has a retention status. Otherwise they
            // keep their defaults.
            if (SearchRowValues.I(r, "retention_status_id") is int lRetentionId)
            {
                var lRetention = (RetentionStatusType)lRetentionId;
                lRow.RetentionText = RetentionKeys.TryGetValue(lRetention, out var lKey) ? T.Get(lKey) : string.Empty;
                // An exception from RetentionPill is swallowed, which leaves the pill colours at
                // their defaults while the retention text is kept.
                try
                {
                    (lRow.RetentionBack, lRow.RetentionFore) = SearchRowValues.RetentionPill(lRetention);
                }
                catch { }
            }
            return lRow;
        }
    }
}
