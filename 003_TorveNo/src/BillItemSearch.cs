/*
 * Lists member payments and lets permitted users edit the amount, pay method, note and book date.
 * BillItemSearchViewModel turns its filter fields into a list of key/operator filters in
 * PrepareQuery. It then returns a deferred function that runs the query and maps each DataRow to a
 * BillItemSearchRow through ToRow. Each row's editable setters raise Changed when a value really
 * changes. Save writes only those changed rows back through BillItem, one at a time, and clears
 * their flag.
 */
using Drabezo.TorveNo.BusinessLayer;
using System.Collections.Generic;
using System.Linq;

namespace TorveNo
{
    /// <summary>Member payments (member_bill_items): search + edit amount / method / note / book date.</summary>
    public class BillItemSearchRow : ObservableObject, IEditedRow
    {
        public int Id { get; set; }
        public int? BillId { get; set; }
        public System.DateTime? CreatedOn { get; set; }
        public int? MemberId { get; set; }
        public string FullName { get; set; }
        public int? InvoiceId { get; set; }
        public long? CouponNbr { get; set; }
        public string CreatedBy { get; set; }

        /// <summary>CLUBSALDO entry (virtual row, no stored payment).</summary>
        public bool IsCredit => Id <= 0;

        private System.DateTime? _bookDate;
        /// <summary>
        /// Set returns true only when the value differs, so assigning the same date does not flag
        /// the row as edited.
        /// </summary>
        public System.DateTime? BookDate { get => _bookDate; set { if (Set(ref _bookDate, value)) Changed = true; } }

        private decimal _amount;
        public decimal Amount { get => _amount; set { if (Set(ref _amount, value)) Changed = true; } }

        private int _payId;
        /// <summary>
        /// PayName is derived from PayId, so its change notification is raised here to keep the
        /// shown method name in step.
        /// </summary>
        public int PayId { get => _payId; set { if (Set(ref _payId, value)) { Changed = true; OnPropertyChanged(nameof(PayName)); } } }
        public Dictionary<int, string> PayNames { get; set; }
        /// <summary>
        /// Yields an empty string when no name map is attached or the id is not in it; a PayId of
        /// -1 resolves to the credit label that the view model adds.
        /// </summary>
        public string PayName => PayNames != null && PayNames.TryGetValue(_payId, out var lPay) ? lPay : string.Empty;

        private string _note;
        /// <summary>
        /// A null note is stored as an empty string, so clearing a null note to null does not count
        /// as an edit.
        /// </summary>
        public string Note { get => _note; set { if (Set(ref _note, value ?? "")) Changed = true; } }

        private bool _changed;
        /// <summary>
        /// Plain setter with no side effects; ToRow and Save use it to reset the edit flag.
        /// </summary>
        public bool Changed { get => _changed; set => Set(ref _changed, value); }
    }

    public class BillItemSearchViewModel : SearchViewModelBase<BillItemSearchRow>, IBillSharedFilters
    {
        private readonly Dictionary<int, string> _payNames;
        private SearchChoice _invoice;

        public PeriodSelection BookDate { get; } = new PeriodSelection(SearchPeriod.Today);
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> PayItems { get; } =
            new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();
        public List<SearchChoice> InvoiceChoices { get; } = SearchChoice.YesNo("lblwithinvoice", "lblwithoutinvoice");

        private string _billId = "", _memberId = "", _memberOp = "", _memberId2 = "";
        private bool _credit;

        public BillItemSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // Without a user the empty collection from the initializer is kept, so no pay methods
            // can be ticked.
            if (aUser != null) PayItems = SearchSources.PayMethods(aUser);
            _payNames = SearchSources.Names(PayItems);
            // Key -1 is added after the method names, so it replaces any existing entry with that
            // key.
            _payNames[-1] = T.Or("lblCredit", "Clubsaldo");
            ClearFilters();
        }

        /// <summary>Title override.</summary>
        public string HostTitle { get; set; }

        public override string Title => HostTitle ?? T.Get("lblpayments");
        public override string ExportName => T.Get("lblpayments");
        /// <summary>
        /// With no employee, clearing filters is allowed while FiltersEnabled below is false.
        /// </summary>
        public override bool CanClearFilters => Emp?.AllowPosChangeFilter ?? true;
        public bool FiltersEnabled => Emp?.AllowPosChangeFilter ?? false;
        public bool CanEdit => Emp?.AllowMemberPay ?? false;
        public bool CanSave => HasRowEdits && CanEdit;

        public SearchChoice Invoice { get => _invoice; set => Set(ref _invoice, value); }
        public string BillId { get => _billId; set => Set(ref _billId, value ?? ""); }
        public string MemberId { get => _memberId; set => Set(ref _memberId, value ?? ""); }
        public string MemberOp { get => _memberOp; set => Set(ref _memberOp, value ?? ""); }
        public string MemberId2 { get => _memberId2; set => Set(ref _memberId2, value ?? ""); }
        public bool Credit { get => _credit; set => Set(ref _credit, value); }

        public override void ClearFilters()
        {
            MemberOp = MemberId2 = string.Empty;
            BillId = MemberId = string.Empty;
            Invoice = InvoiceChoices[0];
            // By default the CREDIT filter is sent with value 1 on every query until the user
            // unticks it.
            Credit = true;
            Untick(PayItems);
            BookDate.Reset();
        }

        protected override System.Func<IEnumerable<BillItemSearchRow>> PrepareQuery()
        {
            // Users who may not change filters always query with the reset book date period,
            // whatever the UI shows.
            if (!FiltersEnabled) BookDate.Reset();
            var lFilter = new List<FilterKeyValueOperator>();
            AddMemberId(lFilter, _memberOp, _memberId, _memberId2);
            // Only a whole number is used, so "12" filters on bill 12, while "12a" or an empty
            // field adds no bill filter.
            if (int.TryParse(_billId, out var lBill)) lFilter.Add(new FilterKeyValueOperator("BILLID", lBill, FilterOperatorType.Equals));
            // No PAYID filter is added unless InList returns a non-null value.
            if (InList(PayItems) is { } lPay) lFilter.Add(new FilterKeyValueOperator("PAYID", lPay, FilterOperatorType.In));
            // A choice whose Id is null adds no invoice filter.
            if (_invoice?.Id is int lInvoice) lFilter.Add(new FilterKeyValueOperator("INVOICE", lInvoice, FilterOperatorType.Equals));
            if (_credit) lFilter.Add(new FilterKeyValueOperator("CREDIT", 1, FilterOperatorType.Equals));
            AddPeriod(lFilter, "BOOKDATE", BookDate);

            // User and club are copied into locals so the deferred query uses the values captured
            // when it was prepared.
            var lUser = User;
            int lClub = ClubId;
            return () => SearchQueries.BillItems(lUser, lClub, lFilter).Rows
                .Cast<System.Data.DataRow>().Select(ToRow).ToList();
        }

        protected override object KeyOf(BillItemSearchRow r) => r.Id;

        /// <summary>
        /// Ascending by creation time; rows with no CreatedOn sort first because null compares
        /// lowest.
        /// </summary>
        protected override IEnumerable<BillItemSearchRow> Sort(IEnumerable<BillItemSearchRow> aRows) =>
            aRows.OrderBy(r => r.CreatedOn);

        protected override string Totals(IList<BillItemSearchRow> aSelected) => AmountTotals(aSelected, r => r.Amount);
        /// <summary>
        /// The save button depends on row edits, so it is re-evaluated whenever the count changes.
        /// </summary>
        protected override void OnCountChanged(IList<BillItemSearchRow> aSelected) => OnPropertyChanged(nameof(CanSave));

        /// <summary>
        /// The setters flag BookDate, Amount, PayId and Note as changed while the row is built, so
        /// Changed = false must stay the last assignment. Ids of 0 or below become null.
        /// </summary>
        private BillItemSearchRow ToRow(System.Data.DataRow r) => new BillItemSearchRow
        {
            Id = SearchRowValues.I(r, "bill_item_id") ?? 0,
            BillId = SearchRowValues.I(r, "bill_id") is int lb and > 0 ? lb : null,
            CreatedOn = SearchRowValues.D(r, "created_on"),
            BookDate = SearchRowValues.D(r, "book_date"),
            MemberId = SearchRowValues.I(r, "member_id") is int lm and > 0 ? lm : null,
            FullName = SearchRowValues.S(r, "full_name"),
            Amount = SearchRowValues.M(r, "amount"),
            PayId = SearchRowValues.I(r, "pay_id") ?? 0,
            Note = SearchRowValues.S(r, "note"),
            InvoiceId = SearchRowValues.I(r, "invoice_id") is int li and > 0 ? li : null,
            CouponNbr = SearchRowValues.L(r, "coupon_nbr"),
            CreatedBy = SearchRowValues.S(r, "created_by"),
            PayNames = _payNames,
            Changed = false,
        };

        /// <summary>Write edited rows (amount / method / note / book date) back to the database.</summary>
        public void Save()
        {
            // The list is snapshotted before saving, and credit rows are never written.
            foreach (var r in Rows.Where(x => x.Changed && !x.IsCredit).ToList())
            {
                try
                {
                    var lItem = new BillItem(User, r.Id) { Amount = r.Amount, Note = r.Note, PayMethodId = r.PayId };
                    // A null book date leaves the BillItem's own value untouched instead of
                    // clearing it.
                    if (r.BookDate.HasValue) lItem.BookDate = r.BookDate.Value;
                    lItem.Save();
                    // The flag is cleared only after a successful save, so a row that failed stays
                    // marked and is retried on the next Save.
                    r.Changed = false;
                }
                catch (System.Exception ex) { Warn?.Invoke(r.Id + ": " + ex.Message); }
            }
            // Count state is refreshed with an empty selection once all rows have been processed.
            UpdateCount(new List<BillItemSearchRow>());
        }
    }
}
