/*
 * Searches point-of-sale sales lines, cash in/out lines or table lines and lets the user edit,
 * save, delete or mark revenue on the results. PrepareQuery turns the filter state into a list of
 * FilterKeyValueOperator and returns a delegate that runs the query through the payment factory.
 * ToRow turns each DataRow into a PosSearchRow, and Track attaches Row_PropertyChanged to it. Four
 * id-to-name maps (_pays, _revenueGroups, _posPoints, _clubs) are filled at construction and
 * shared by ToRow and Row_PropertyChanged, so display names follow the chosen ids. _searchedType
 * holds the type of the last query built and decides which row actions are offered. The article
 * list depends on which revenue groups are ticked, and PauseArticles lets a batch of ticks cause
 * only one refill.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static TorveNo.SearchRowValues;

namespace TorveNo
{
    // Zoeken in de verkopen van de clubkassa, per verkooplijn.
    public class PosSearchViewModel : SearchViewModelBase<PosSearchRow>
    {
        /// <summary>
        /// Only changes to these properties mark unsaved edits and trigger the amount sync.
        /// PayName, RevenueGroup and ClubName, which the handler sets itself, are not in the set,
        /// and neither is Amount3.
        /// </summary>
        private static readonly HashSet<string> EditedProperties = new HashSet<string> {
            "Revenue", "Amount", "ItemName", "CreatedOn", "Quantity", "Amount1", "Vat",
            "Amount2", "Vat2", "PayId", "RevenueId", "ExtraInfo", "Note", "OwnerId"
        };

        private bool _hasEdits;
        /// <summary>
        /// True only while PauseArticles runs its action, so each revenue tick in that action does
        /// not refill the article list on its own.
        /// </summary>
        private bool _articlesPaused;
        /// <summary>
        /// Stays false until InitEditing has done the first fill, so the ClearFilters call in the
        /// constructor does not fill articles early.
        /// </summary>
        private bool _articlesReady;
        /// <summary>
        /// Re-entry guard. The amount sync sets Amount or Amount1 itself, which raises
        /// PropertyChanged again, and the nested call must not sync a second time.
        /// </summary>
        private bool _syncingAmounts;

        /// <summary>
        /// With a null Emp the filters stay open and the grid is read-only, while every row action
        /// below needs a non-null Emp.
        /// </summary>
        public bool FiltersEnabled { get { return Emp == null || Emp.AllowPosChangeFilter; } }
        public bool GridReadOnly { get { return Emp == null || !Emp.AllowPosUpdate; } }
        public bool CanBlock { get { return HasRows && Emp != null && Emp.AllowMemberBlock; } }
        public bool HasRowActions { get { return CanDelete || CanMarkRevenue || CanBlock || CanCounterbook; } }
        /// <summary>
        /// Reads _searchedType, the type of the last query built, not the Type currently chosen, so
        /// switching Type alone does not change this flag.
        /// </summary>
        public bool CanCounterbook { get { return HasRows && _searchedType == TypeSales && Emp != null && Emp.AllowBarUndo; } }
        public bool CanSave { get { return _hasEdits && Emp != null && Emp.AllowPosUpdate; } }

        private void SetHasEdits(bool aValue)
        {
            _hasEdits = aValue;
            OnPropertyChanged("CanSave");
        }

        /// <summary>
        /// When filters are locked, the filters are reset and the grid is emptied unless the
        /// current period starts today. Every permission-based flag is then re-raised.
        /// </summary>
        public void ApplyAccess()
        {
            if (!FiltersEnabled)
            {
                // Must be computed before ClearFilters resets Created. For example, a range
                // starting today at any hour keeps the rows, and a range starting yesterday clears
                // them.
                bool lTodayOnly = Created.HasRange
                    && Created.Range().Item1.Date == DateTime.Today;
                if (!lTodayOnly)
                {
                    Rows.Clear();
                }

                ClearFilters();
                UpdateCount(new List<PosSearchRow>());
            }
            // Raised whether or not filters were cleared, so bindings read each permission flag
            // again.
            OnPropertyChanged("FiltersEnabled");
            OnPropertyChanged("CanClearFilters");
            OnPropertyChanged("GridReadOnly");
            OnPropertyChanged("CanBlock");
            OnPropertyChanged("CanSave");
            OnPropertyChanged("CanDelete");
            OnPropertyChanged("CanMarkRevenue");
            OnPropertyChanged("CanCounterbook");
            OnPropertyChanged("HasRowActions");
        }

        private void OnTypeChanged()
        {
            OnPropertyChanged("HasMemberFilter");
            // Clears the edit flag without touching the rows. CanSave stays false until the next
            // edit or until AfterSearch recomputes it.
            SetHasEdits(false);
        }

        /// <summary>
        /// Hidden only for cash in/out. A null Type compares unequal to TypeCash and so keeps the
        /// member filter.
        /// </summary>
        public bool HasMemberFilter { get { return !Equals(_type?.Id, TypeCash); } }

        public SearchFilterOnFilter FilterOnFilter { get; } = new SearchFilterOnFilter()
            .Add(1, "chkmemberfilter", "Ledenfilter", SearchMemberSource.Members, false);

        public ObservableCollection<MultiSelectItem> ArticleItems { get; }
            = new ObservableCollection<MultiSelectItem>();

        public ObservableCollection<MultiSelectItem> ClubItems { get; }
            = new ObservableCollection<MultiSelectItem>();

        /// <summary>
        /// Filled from the user's clubs in the constructor. It feeds ClubItems, the ClubName set in
        /// ToRow and the ClubName update when OwnerId changes.
        /// </summary>
        private readonly Dictionary<int, string> _clubs = new Dictionary<int, string>();

        public PeriodSelection Created { get; } = new PeriodSelection(SearchPeriod.Today);

        public ObservableCollection<MultiSelectItem> PayItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> RevenueItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> OptionItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> PosPointItems { get; } = new ObservableCollection<MultiSelectItem>();
        public List<SearchChoice> RevenueChoices { get; } = SearchChoice.YesNo("lblYes", "lblNo");

        /// <summary>
        /// Name lookups built from the item collections. _pays and _revenueGroups stay fixed after
        /// construction, while _posPoints is cleared and refilled in place by SetPosPoints.
        /// </summary>
        private readonly Dictionary<int, string> _pays;
        private readonly Dictionary<int, string> _revenueGroups;
        private readonly Dictionary<int, string> _posPoints;

        private SearchChoice _type;
        /// <summary>
        /// Starts as Sales, so the sales-only actions are possible before the first search.
        /// </summary>
        private int _searchedType = TypeSales;
        private SearchChoice _revenue;

        public PosSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // The order matters: ClearFilters selects TypeChoices[0], which makes Sales the
            // default type.
            TypeChoices = new List<SearchChoice>
            {
                new SearchChoice { Id = TypeSales, Text = T.Get("NODESALES") },
                new SearchChoice { Id = TypeCash, Text = T.Get("lblMoneyInOut") },
                new SearchChoice { Id = TypeTables, Text = T.Get("lblTables") }
            };
            // PrepareQuery reads these by position: index 0 is with credit, 1 is without credit
            // and 2 is credit changes. Reordering or inserting items changes the query.
            OptionItems.Add(new MultiSelectItem { Id = 1, Text = T.Get("LBLWithCREDIT") });
            OptionItems.Add(new MultiSelectItem { Id = 2, Text = T.Get("LBLNoCREDIT") });
            OptionItems.Add(new MultiSelectItem { Id = 3, Text = T.Get("lblCreditChanges") });

            // With a null user, PayItems and PosPointItems keep their empty initial collections
            // and no revenue groups or clubs are loaded.
            if (aUser != null)
            {
                PayItems = SearchSources.PayMethods(aUser);
                PosPointItems = SearchSources.PosPoints(aUser);
                // Only groups with a positive Id are listed, sorted by description regardless of
                // case. Inactive groups are listed but flagged. An exception is swallowed, and
                // groups added before it stay in the list.
                try
                {
                    foreach (RevenueGroup lGroup in aUser.RevenueGroups.Cast<RevenueGroup>()
                        .Where(g => g.Id > 0)
                        .OrderBy(g => g.Description, StringComparer.CurrentCultureIgnoreCase))
                    {
                        RevenueItems.Add(new MultiSelectItem
                        {
                            Id = lGroup.Id,
                            Text = lGroup.Description,
                            Inactive = !lGroup.Active
                        });
                    }
                }
                catch
                {
                }
                try
                {
                    // A repeated club Id overwrites the earlier entry, so the last description
                    // wins. A failure keeps the clubs read so far.
                    foreach (Club lClub in aUser.Clubs)
                    {
                        _clubs[lClub.Id] = lClub.Description;
                    }
                }
                catch
                {
                }
            }

            // Built after the collections are final, so the name maps match the items shown.
            _pays = SearchSources.Names(PayItems);
            _revenueGroups = SearchSources.Names(RevenueItems);
            _posPoints = SearchSources.Names(PosPointItems);
            // ClearFilters runs while _articlesReady is false and before the revenue handlers are
            // attached, so it fills no articles. InitEditing then does the first fill.
            ClearFilters();
            InitEditing();
        }

        /// <summary>
        /// Sorts the clubs into ClubItems, hooks each revenue item's tick changes and fills the
        /// article list once. The ready flag is set only after that fill.
        /// </summary>
        private void InitEditing()
        {
            foreach (KeyValuePair<int, string> lClub in _clubs.OrderBy(c => c.Value, StringComparer.CurrentCultureIgnoreCase))
            {
                ClubItems.Add(new MultiSelectItem { Id = lClub.Key, Text = lClub.Value });
            }

            foreach (MultiSelectItem lItem in RevenueItems)
            {
                lItem.PropertyChanged += RevenueItem_PropertyChanged;
            }

            FillArticles(first: true);
            _articlesReady = true;
        }

        private void RevenueItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only tick changes after setup, and outside a PauseArticles batch, refill the
            // articles, once per tick.
            if (e.PropertyName == "IsChecked" && !_articlesPaused && _articlesReady)
            {
                FillArticles(first: false);
            }
        }

        /// <summary>
        /// Runs aChange with refills suppressed, then refills once. The finally resets the flag
        /// even if aChange throws, but then the exception propagates and the refill is skipped.
        /// </summary>
        private void PauseArticles(Action aChange)
        {
            _articlesPaused = true;
            try
            {
                aChange();
            }
            finally
            {
                _articlesPaused = false;
            }
            if (_articlesReady)
            {
                FillArticles(first: false);
            }
        }

        // de artikelen komen van de aangemelde gebruiker; zonder gekozen omzetgroep alle artikelen,
        // bij een gekozen omzetgroep alleen de artikelen in die groep
        private void FillArticles(bool first)
        {
            // The ticked article ids are captured before Clear so the selection survives the
            // refill. An article left out by one refill comes back unticked later. For example,
            // tick article 12 in group B, tick group A (12 drops out), untick A, and 12 returns
            // unchecked.
            HashSet<int> lChecked = new HashSet<int>(
                ArticleItems.Where(i => i.IsChecked).Select(i => Convert.ToInt32(i.Id)));
            HashSet<int> lRevenues = new HashSet<int>(
                RevenueItems.Where(i => i.IsChecked).Select(i => Convert.ToInt32(i.Id)));

            ArticleItems.Clear();

            // The list is already cleared, so a null user leaves it empty.
            if (User == null)
            {
                return;
            }

            try
            {
                foreach (PosItem lItem in User.PosItems.Cast<PosItem>().OrderBy(x => x.Description,
                    StringComparer.CurrentCultureIgnoreCase))
                {
                    if (string.IsNullOrEmpty(lItem.Description))
                    {
                        continue;
                    }
                    // With no revenue group ticked every article is kept. With groups 3 and 5
                    // ticked, an article in group 4 is skipped.
                    if (lRevenues.Count > 0 && !lRevenues.Contains(lItem.RevenueId))
                    {
                        continue;
                    }
                    ArticleItems.Add(new MultiSelectItem
                    {
                        Id = lItem.Id,
                        Text = lItem.Description,
                        Inactive = !lItem.Active,
                        IsChecked = lChecked.Contains(lItem.Id)
                    });
                }
            }
            catch (Exception ex)
            {
                // The failure is logged, and articles added before it stay in the list.
                DebugLog.Warn("verkopen: artikels: " + ex.Message, "Search");
            }
        }

        // De clubkassa-punten voor de gebruiker, de gekozen blijft gekozen.
        public void SetPosPoints()
        {
            // Only the first ticked point is remembered, matching PrepareQuery, which filters on
            // the first ticked point only. If none is ticked, none is ticked after the reload.
            object lChecked = PosPointItems.FirstOrDefault(i => i.IsChecked)?.Id;

            var lPoints = SearchSources.PosPoints(User);
            PosPointItems.Clear();
            foreach (MultiSelectItem lPoint in lPoints)
            {
                lPoint.IsChecked = lChecked != null && Equals(lPoint.Id, lChecked);
                PosPointItems.Add(lPoint);
            }

            // _posPoints is readonly, so it is refilled in place. Rows loaded earlier keep the
            // PosPoint text they got in ToRow.
            _posPoints.Clear();
            foreach (KeyValuePair<int, string> lX in SearchSources.Names(PosPointItems))
            {
                _posPoints[lX.Key] = lX.Value;
            }
        }

        /// <summary>
        /// Source is null when the DataRow is not an STMEMBERPOSRow, and Save skips such rows. The
        /// handler is attached after the initializer ran, so those assignments never reach
        /// Row_PropertyChanged. Changed is cleared so a fresh row starts unchanged.
        /// </summary>
        private PosSearchRow Track(DataRow aSource, PosSearchRow aRow)
        {
            aRow.Source = aSource as DLMember.STMEMBERPOSRow;
            aRow.Changed = false;
            aRow.PropertyChanged += Row_PropertyChanged;
            return aRow;
        }

        // De pay-, omzetgroep- en clubnaam volgen het gekozen id; een wijziging tijdens het
        // laden komt niet in aanmerking om te bewaren.
        private void Row_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The name updates run even while the row is Loading, so names stay in step when
            // values are set during a load. An unknown id gives empty text.
            PosSearchRow lRow = sender as PosSearchRow;
            if (lRow == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
            case "PayId":
                lRow.PayName = lRow.PayId.HasValue && _pays.TryGetValue(lRow.PayId.Value, out string lPay)
                    ? lPay : string.Empty;
                break;
            case "RevenueId":
                lRow.RevenueGroup = _revenueGroups.TryGetValue(lRow.RevenueId, out string lGroup) ? lGroup : string.Empty;
                break;
            case "OwnerId":
                lRow.ClubName = _clubs.TryGetValue(lRow.OwnerId, out string lClubName) ? lClubName : string.Empty;
                break;
            }

            // Loading rows and non-edit properties stop here. SetRevenue uses Loading so a revenue
            // mark already stored through the factory does not count as an unsaved edit.
            if (lRow.Loading || !EditedProperties.Contains(e.PropertyName))
            {
                return;
            }

            // Without update permission, edits neither enable Save nor sync the amounts.
            if (Emp == null || !Emp.AllowPosUpdate)
            {
                return;
            }

            // Set before the re-entry check, so the nested notification from the sync below also
            // leaves the edit flag on.
            SetHasEdits(true);

            if (_syncingAmounts)
            {
                return;
            }

            // Missing parts count as zero. Amount3 is part of every sum but is never adjusted
            // here.
            decimal lAmount1 = lRow.Amount1 ?? 0;
            decimal lAmount2 = lRow.Amount2 ?? 0;
            decimal lAmount3 = lRow.Amount3 ?? 0;
            try
            {
                _syncingAmounts = true;
                if (e.PropertyName == "Amount")
                {
                    // Changing the total pushes the difference into Amount1. For example, Amount
                    // 12 with Amount2 3 and Amount3 1 sets Amount1 to 12 - 3 - 1 = 8. If the parts
                    // already add up, nothing is written.
                    if (lAmount1 + lAmount2 + lAmount3 != lRow.Amount)
                    {
                        lRow.Amount1 = lRow.Amount - lAmount2 - lAmount3;
                    }
                }
                else if (e.PropertyName == "Amount1" || e.PropertyName == "Amount2")
                {
                    // Changing a part rebuilds the total. For example, Amount1 7, Amount2 2 and
                    // Amount3 0 give Amount 9.
                    lRow.Amount = lAmount1 + lAmount2 + lAmount3;
                }
            }
            finally
            {
                _syncingAmounts = false;
            }
        }

        // Gewijzigde verkooplijnen bewaren; de geraakte bonnen worden daarna opnieuw
        // gelijkgezet met hun verkooplijnen.
        public void Save()
        {
            // Only changed rows backed by a data row are written.
            var lChanged = Rows.Where(r => r.Changed && r.Source != null).ToList();

            // One invoiced row stops the whole save. The invoiced rows are re-read from their
            // source, and the other changed rows are not written and keep their edits.
            var lInvoiced = lChanged.Where(r => r.InvoiceId > 0).ToList();
            if (lInvoiced.Count > 0)
            {
                foreach (PosSearchRow lRow in lInvoiced)
                {
                    lRow.ReadFromSource();
                }
                // The plural follows the number of rows, and the message lists each invoice id
                // once. For example, rows on invoices 41, 41 and 57 give count 3 and the text "41,
                // 57".
                Warn?.Invoke(string.Format(
                    ClubUtilities.ResolvePlural(T.Or("msgposlineinvoicedreadonly", "Deze verkooplijn(en) staan op factuur {0} en kunnen niet meer gewijzigd of verwijderd worden. Verwijder eerst de factuur."), lInvoiced.Count),
                    string.Join(", ", lInvoiced.Select(r => r.InvoiceId.Value).Distinct())));
                return;
            }

            // Bill ids are collected so each touched bill is resynced once, even when several of
            // its lines changed.
            var lBills = new HashSet<int>();
            foreach (PosSearchRow lRow in lChanged)
            {
                try
                {
                    // The order is: copy the row into its DataRow, save it, accept the changes so
                    // the saved values become the row's originals, then re-read the row.
                    lRow.WriteToSource();
                    int? lBill = User.PaymentFactory.SaveSearchLine(lRow.Source);
                    if (lBill.HasValue)
                    {
                        lBills.Add(lBill.Value);
                    }
                    lRow.Source.AcceptChanges();
                    lRow.ReadFromSource();
                }
                catch (Exception ex)
                {
                    // On failure the DataRow is rolled back and any error from that rollback is
                    // ignored. The error is reported with the line's sequence id, and the next row
                    // is still saved.
                    try { lRow.Source.RejectChanges(); } catch { }
                    Warn?.Invoke(string.Format("{0}: {1}", lRow.SequenceId, ex.Message));
                }
            }

            // Bills are resynced only after all lines are written. A failing bill is reported and
            // the others still sync.
            foreach (int lBillId in lBills)
            {
                try
                {
                    new Bill(User, lBillId).SyncWithSaleLines();
                }
                catch (Exception ex)
                {
                    Warn?.Invoke(string.Format("{0}: {1}", lBillId, ex.Message));
                }
            }

            // Derived from the rows' Changed flags rather than set to false, so it reflects every
            // row that still reports a change after the loop.
            SetHasEdits(Rows.Any(r => r.Changed));
            UpdateCount(new List<PosSearchRow>());
        }

        protected override void AfterSearch() => SetHasEdits(Rows.Any(r => r.Changed));

        /// <summary>
        /// Every string filter turns null into an empty string, so PrepareQuery can call Trim and
        /// Length on them without null checks. For PayOp and RevenueOp only "&lt;&gt;" selects
        /// NotIn; any other value means In.
        /// </summary>
        private string _payOp = "";
        public string PayOp
        {
            get { return _payOp; }
            set { Set(ref _payOp, value ?? ""); }
        }

        private string _revenueOp = "";
        public string RevenueOp
        {
            get { return _revenueOp; }
            set { Set(ref _revenueOp, value ?? ""); }
        }

        private string _totalOp = "";
        public string TotalOp
        {
            get { return _totalOp; }
            set { Set(ref _totalOp, value ?? ""); }
        }

        private string _total = "";
        public string Total
        {
            get { return _total; }
            set { Set(ref _total, value ?? ""); }
        }

        private string _article = "";
        public string Article
        {
            get { return _article; }
            set { Set(ref _article, value ?? ""); }
        }

        private string _memberId = "";
        public string MemberId
        {
            get { return _memberId; }
            set { Set(ref _memberId, value ?? ""); }
        }

        private string _createdBy = "";
        public string CreatedBy
        {
            get { return _createdBy; }
            set { Set(ref _createdBy, value ?? ""); }
        }

        private string _note = "";
        public string Note
        {
            get { return _note; }
            set { Set(ref _note, value ?? ""); }
        }

        private string _memberOp = "";
        public string MemberOp
        {
            get { return _memberOp; }
            set { Set(ref _memberOp, value ?? ""); }
        }

        private string _memberId2 = "";
        public string MemberId2
        {
            get { return _memberId2; }
            set { Set(ref _memberId2, value ?? ""); }
        }

        public override string Title
        {
            get
            {
                return T.Get("NODESEARCHCREDIT");
            }
        }

        public override string ExportName
        {
            get
            {
                return T.Get("lblSaleslist");
            }
        }

        /// <summary>
        /// Same rule as FiltersEnabled.
        /// </summary>
        public override bool CanClearFilters { get { return Emp == null || Emp.AllowPosChangeFilter; } }

        public bool CanDelete { get { return HasRows && Emp != null && Emp.AllowPosDelete; } }

        /// <summary>
        /// Depends on the last query built, not on the current Type choice.
        /// </summary>
        public bool ShowsTables { get { return _searchedType == TypeTables; } }

        public bool CanMarkRevenue { get { return HasRows && Emp != null && Emp.AllowPosUpdate && _searchedType != TypeTables; } }

        /// <summary>
        /// These values are the Ids in TypeChoices and the values stored in _searchedType.
        /// </summary>
        public const int TypeSales = 0;
        public const int TypeCash = 1;
        public const int TypeTables = 2;

        public List<SearchChoice> TypeChoices { get; }

        public SearchChoice Type
        {
            get { return _type; }
            set
            {
                // The dependent notifications and the edit reset run only when Set returns true.
                if (Set(ref _type, value))
                {
                    OnPropertyChanged("IsSales");
                    OnPropertyChanged("HasPosPoint");
                    OnTypeChanged();
                }
            }
        }

        /// <summary>
        /// A null Type or a non-int Id counts as Sales, because GetValueOrDefault gives 0.
        /// </summary>
        public bool IsSales { get { return (_type?.Id as int?).GetValueOrDefault() == TypeSales; } }
        /// <summary>
        /// False only for tables, matching PrepareQuery, which skips the pos point filter for
        /// tables.
        /// </summary>
        public bool HasPosPoint { get { return !Equals(_type?.Id, TypeTables); } }

        public SearchChoice Revenue
        {
            get { return _revenue; }
            set { Set(ref _revenue, value); }
        }

        public override void ClearFilters()
        {
            // Setting Type back to Sales also clears the edit flag through OnTypeChanged.
            PayOp = RevenueOp = TotalOp = Total = Article = MemberId = MemberOp = MemberId2 = CreatedBy = Note = "";
            Type = TypeChoices[0];
            Revenue = RevenueChoices[0];
            // Unticking each revenue group in this batch causes one article refill instead of one
            // per group. Articles are unticked in the same batch, so that refill starts with no
            // selection.
            PauseArticles(() =>
            {
                Untick(PayItems, RevenueItems, PosPointItems, ArticleItems);
            });
            // With all three options ticked, a sales search adds no credit filter and uses
            // SalesAndCredit mode.
            foreach (MultiSelectItem lX in OptionItems)
            {
                lX.IsChecked = true;
            }
            FilterOnFilter.Clear();
            Created.Reset();
        }

        // waarde tussen aanhalingstekens, met verdubbelde quotes en een letterlijke [
        private static string LikeValue(string aText)
        {
            // Trims the text, doubles each quote and turns each [ into [[] inside %-wrapped
            // quotes. For example, " a'b[c " becomes '%a''b[[]c%'.
            return "'%" + aText.Trim().Replace("'", "''").Replace("[", "[[]") + "%'";
        }

        protected override Func<IEnumerable<PosSearchRow>> PrepareQuery()
        {
            // With locked filters, any values the user set are dropped before the query is built.
            if (!FiltersEnabled)
            {
                ClearFilters();
            }
            int lType = (_type?.Id as int?).GetValueOrDefault();
            var lFilters = new List<FilterKeyValueOperator>();

            if (Created.HasRange)
            {
                var lRange = Created.Range();
                // The period is half-open: the start is included and the end is excluded.
                lFilters.Add(new FilterKeyValueOperator("CREATEDONFROM", lRange.Item1, FilterOperatorType.GreaterThanEqual));
                lFilters.Add(new FilterKeyValueOperator("CREATEDONTO", lRange.Item2, FilterOperatorType.LessThan));
            }

            AddMemberId(lFilters, _memberOp, _memberId, _memberId2, false, "MEMBERID");
            // An owner filter is added only for a positive ClubId.
            if (ClubId > 0)
            {
                lFilters.Add(new FilterKeyValueOperator("OWNERID", ClubId, FilterOperatorType.Equals));
            }

            // A null from InList means nothing to filter, and no filter is added.
            string lArticles = InList(ArticleItems);
            if (lArticles != null)
            {
                lFilters.Add(new FilterKeyValueOperator("ITEMID", lArticles, FilterOperatorType.In));
            }

            if (_createdBy.Trim().Length > 0)
            {
                lFilters.Add(new FilterKeyValueOperator("CREATEDBY", LikeValue(_createdBy), FilterOperatorType.Like));
            }
            if (_note.Trim().Length > 0)
            {
                lFilters.Add(new FilterKeyValueOperator("NOTE", LikeValue(_note), FilterOperatorType.Like));
            }

            // Revenue groups apply to every type, with "<>" in RevenueOp turning the list into an
            // exclusion.
            string lRevenues = InList(RevenueItems);
            if (lRevenues != null)
            {
                lFilters.Add(new FilterKeyValueOperator("REVENUEID", lRevenues,
                    _revenueOp == "<>" ? FilterOperatorType.NotIn : FilterOperatorType.In));
            }

            if (lType != TypeTables)
            {
                // Only the first ticked pos point is used.
                MultiSelectItem lPoint = PosPointItems.FirstOrDefault(i => i.IsChecked);
                if (lPoint != null)
                {
                    lFilters.Add(new FilterKeyValueOperator("POSPOINTID", (int)lPoint.Id, FilterOperatorType.Equals));
                }
            }

            decimal lAmount;
            // Both a parsable total and an operator are needed. Either one alone adds nothing.
            if (TryAmount(_total, out lAmount) && TotalOp.Length > 0)
            {
                lFilters.Add(new FilterKeyValueOperator("AMOUNT", lAmount, Op(TotalOp)));
            }

            SearchPosMode lMode = SearchPosMode.SalesAndCredit;
            if (lType == TypeSales)
            {
                string lPays = InList(PayItems);
                if (lPays != null)
                {
                    lFilters.Add(new FilterKeyValueOperator("PAYID", lPays,
                        _payOp == "<>" ? FilterOperatorType.NotIn : FilterOperatorType.In));
                }

                if (_revenue?.Id is int lRev)
                {
                    lFilters.Add(new FilterKeyValueOperator("REVENUE", lRev, FilterOperatorType.Equals));
                }

                // Both ticked adds no credit filter, only "with" gives HASCREDITSEQUENCE 1, only
                // "without" gives 0, and neither gives NOPOSLINES 1. Unticking the third option
                // narrows the mode to Sales.
                bool lCredit = OptionItems[0].IsChecked;
                bool lNoCredit = OptionItems[1].IsChecked;
                if (lCredit && !lNoCredit)
                {
                    lFilters.Add(new FilterKeyValueOperator("HASCREDITSEQUENCE", 1, FilterOperatorType.Equals));
                }
                else if (!lCredit && lNoCredit)
                {
                    lFilters.Add(new FilterKeyValueOperator("HASCREDITSEQUENCE", 0, FilterOperatorType.Equals));
                }
                else if (!lCredit && !lNoCredit)
                {
                    lFilters.Add(new FilterKeyValueOperator("NOPOSLINES", 1, FilterOperatorType.Equals));
                }

                if (!OptionItems[2].IsChecked)
                {
                    lMode = SearchPosMode.Sales;
                }
            }
            else
            {
                // Cash maps to CashInOut. Tables, and any other non-sales id, map to Tables.
                lMode = lType == TypeCash ? SearchPosMode.CashInOut : SearchPosMode.Tables;
            }

            // Recorded when the query is built, before it runs. CanCounterbook, ShowsTables and
            // CanMarkRevenue read it from here on.
            _searchedType = lType;

            // The factory, filters, mode and member set are captured now, so the delegate does not
            // read view model state when it runs. For cash in/out no member set is built and null
            // is passed to Keep.
            var lFactory = User.PaymentFactory;
            HashSet<int> lOnly = HasMemberFilter ? FilterOnFilter.MemberSet(User) : null;
            // The query runs only when the delegate is invoked. Each DataRow goes through ToRow,
            // and the rows are materialised with ToList.
            return () => SearchFilterOnFilter.Keep(
                    lFactory.GetDataByQuery(lMode, lFilters, true).Rows.Cast<DataRow>().Select(ToRow),
                    lOnly, x => x.MemberId)
                .ToList();
        }

        /// <summary>
        /// SequenceId alone does not tell lines apart. Two rows with the same SequenceId but one
        /// with a pos point and one without get different keys.
        /// </summary>
        protected override object KeyOf(PosSearchRow r) => (r.SequenceId, r.CreditSequenceNo,
            r.PosPointId.HasValue, r.MemberId.HasValue, r.RevenueId > 0);

        /// <summary>
        /// LINQ OrderBy is stable, so rows with equal CreatedOn keep their query order.
        /// </summary>
        protected override IEnumerable<PosSearchRow> Sort(IEnumerable<PosSearchRow> aRows)
            => aRows.OrderBy(r => r.CreatedOn);

        protected override string Totals(IList<PosSearchRow> aSelected)
            => AmountTotals(aSelected, r => r.Amount);

        /// <summary>
        /// Each row action depends on HasRows, so all are re-raised when the count changes.
        /// </summary>
        protected override void OnCountChanged(IList<PosSearchRow> aSelected)
        {
            OnPropertyChanged("CanDelete");
            OnPropertyChanged("CanMarkRevenue");
            OnPropertyChanged("CanBlock");
            OnPropertyChanged("CanCounterbook");
            OnPropertyChanged("HasRowActions");
        }

        private PosSearchRow ToRow(DataRow r)
        {
            int? lPay = I(r, "pay_id");
            int? lPos = I(r, "pos_point_id");
            int? lMemberId = I(r, "member_id");
            int? lInvoice = I(r, "invoice_id");
            int? lBill = I(r, "bill_id");
            int? lCoupon = I(r, "coupon_id");
            // Missing revenue and owner ids become 0, which matches no positive lookup key and
            // gives empty names.
            int lRevenue = I(r, "revenue_id") ?? 0;
            int lClub = I(r, "owner_id") ?? 0;
            DataRow lSource = r;

            // Names come from the lookup maps, with empty text for unknown ids. Invoice, coupon
            // and bill ids that are null or not positive become null, so an invoice_id of 0 does
            // not count as invoiced.
            return Track(lSource, new PosSearchRow
            {
                SequenceId = I(r, "pos_sequence_id") ?? 0,
                CreditSequenceNo = I(r, "credit_sequence_no"),
                MemberId = lMemberId,
                FullName = S(r, "full_name"),
                Revenue = B(r, "revenue"),
                Amount = M(r, "amount"),
                ItemName = S(r, "item_name"),
                CreatedOn = D(r, "created_on"),
                OrderedOn = D(r, "ordered_on"),
                Quantity = MN(r, "quantity"),
                Amount1 = MN(r, "amount1"),
                Vat = MN(r, "vat"),
                Amount2 = MN(r, "amount2"),
                Vat2 = MN(r, "vat2"),
                PayId = lPay,
                PayName = lPay.HasValue && _pays.TryGetValue(lPay.Value, out string lPay2) ? lPay2 : string.Empty,
                RevenueId = lRevenue,
                RevenueGroup = _revenueGroups.TryGetValue(lRevenue, out string lGroup) ? lGroup : string.Empty,
                CreatedBy = S(r, "created_by"),
                PosPointId = lPos,
                PosPoint = lPos.HasValue && _posPoints.TryGetValue(lPos.Value, out string lPos2) ? lPos2 : string.Empty,
                ExtraInfo = S(r, "extra_info"),
                Note = S(r, "note"),
                SubPaySequence = I(r, "sub_pay_sequence"),
                InvoiceId = lInvoice > 0 ? lInvoice : null,
                ClubName = _clubs.TryGetValue(lClub, out string lClubName) ? lClubName : string.Empty,
                OwnerId = lClub,
                Amount3 = MN(r, "amount3"),
                CouponId = lCoupon > 0 ? lCoupon : null,
                BillId = lBill > 0 ? lBill : null
            });
        }

        // een verkooplijn op factuur is niet te wijzigen of weg te halen
        private bool RefuseInvoiced(IList<PosSearchRow> aRows)
        {
            // Returns true and warns when any row is invoiced. The plural counts rows, while the
            // message lists each invoice id once.
            var lInvoices = aRows.Where(r => r.InvoiceId > 0).Select(r => r.InvoiceId.Value).Distinct().ToList();
            if (lInvoices.Count == 0)
            {
                return false;
            }

            Warn?.Invoke(string.Format(
                ClubUtilities.ResolvePlural(T.Or("msgposlineinvoicedreadonly", "Deze verkooplijn(en) staan op factuur {0} en kunnen niet meer gewijzigd of verwijderd worden. Verwijder eerst de factuur."), aRows.Count(r => r.InvoiceId > 0)),
                string.Join(", ", lInvoices)));
            return true;
        }

        public async Task Delete(IList<PosSearchRow> aRows)
        {
            if (aRows.Count == 0)
            {
                Warn?.Invoke(T.Get("msgNoRowsSelected"));
                return;
            }
            // A missing Ask handler counts as "no", so no delete happens without a confirmation.
            if (RefuseInvoiced(aRows) || Ask?.Invoke(T.Get("msgAskDelRecords")) != true)
            {
                return;
            }

            // kredietlijnen weghalen wijzigt het kredietsaldo van het lid; dat eerst laten bevestigen
            var lCreditSequences = aRows.Where(r => r.PosPointId.HasValue && r.MemberId.HasValue && r.RevenueId <= 0 && r.SequenceId > 0)
                .Select(r => r.SequenceId).ToList();
            if (lCreditSequences.Count > 0)
            {
                decimal lChange = Member.CreditLinesBalanceChange(User, lCreditSequences);
                if (Ask?.Invoke(ClubUtilities.ResolvePlural(T.Get("msgDeleteCreditLinesAdjustBalance", lCreditSequences.Count.ToString(), Money(lChange), ""), lCreditSequences.Count)) != true)
                {
                    return;
                }
            }

            // per rij verwijderen; daarna de geraakte bonnen opnieuw gelijkzetten
            var lBills = new HashSet<int>();
            // Rows are deleted one by one. A row whose delete throws is reported and stays in
            // Rows, because Rows.Remove is reached only after DeleteSearchLine succeeds.
            await RunBulkAsync(T.Or("BtnRemove", "Verwijderen"), aRows.ToList(), r =>
            {
                try
                {
                    int? lBill = User.PaymentFactory.DeleteSearchLine(r.SequenceId, r.PosPointId, r.MemberId, r.RevenueId, r.BillId);
                    if (lBill.HasValue)
                    {
                        lBills.Add(lBill.Value);
                    }
                    Rows.Remove(r);
                }
                catch (Exception ex)
                {
                    Warn?.Invoke(string.Format("{0}: {1}", r.SequenceId, ex.Message));
                }
                return true;
            });

            // Each bill touched by any deleted row is resynced once, after all deletes. Each
            // bill's failure is reported on its own.
            foreach (int lBill in lBills)
            {
                try
                {
                    new Bill(User, lBill).SyncWithSaleLines();
                }
                catch (Exception ex)
                {
                    Warn?.Invoke(string.Format("{0}: {1}", lBill, ex.Message));
                }
            }

            UpdateCount(new List<PosSearchRow>());
        }

        // kassaregels met verkooplijn-id, omzetgroep en credit-volgnummer die tegengeboekt kunnen worden
        public static List<int> CounterbookIds(IList<PosSearchRow> aRows)
            => aRows.Where(r => r.SequenceId > 0 && r.RevenueId > 0
                && r.PosPointId.HasValue && r.CreditSequenceNo.GetValueOrDefault() >= 0)
                .Select(r => r.SequenceId).Distinct().ToList();

        /// <summary>
        /// Runs without a confirmation. The invoice check covers the whole selection, but only rows
        /// with a member, a revenue group and a positive sequence are marked. Other rows are
        /// skipped silently.
        /// </summary>
        public async Task SetRevenue(IList<PosSearchRow> aRows, bool aRevenue)
        {
            if (aRows.Count == 0)
            {
                Warn?.Invoke(T.Get("msgNoRowsSelected"));
                return;
            }
            if (RefuseInvoiced(aRows))
            {
                return;
            }

            await RunBulkAsync(aRevenue ? T.Or("lblMarkRevenue", "Markeer als omzet") : T.Or("lblMarkNotRevenue", "Markeer als geen omzet"),
                aRows.Where(r => r.MemberId.HasValue && r.RevenueId > 0 && r.SequenceId > 0).ToList(),
            r =>
            {
                try
                {
                    User.PaymentFactory.SetSearchLineRevenue(r.SequenceId, aRevenue);
                    // Loading keeps this local update from counting as an unsaved edit, because
                    // the value is already stored. The finally restores Loading even if the setter
                    // throws.
                    r.Loading = true;
                    try { r.Revenue = aRevenue; }
                    finally { r.Loading = false; }
                }
                catch (Exception ex)
                {
                    Warn?.Invoke(string.Format("{0}: {1}", r.SequenceId, ex.Message));
                }
                return true;
            });
        }
    }
}
