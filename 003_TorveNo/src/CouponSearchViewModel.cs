/*
 * Searches coupons and lets users with the right permissions edit or delete them. Number, amount
 * and remainder filters each take an operator plus one or two values. PrepareQuery turns them into
 * key/operator filters and returns a deferred query mapped through ToRow. Save writes changed rows
 * through Coupon.Update. Delete asks for confirmation, deletes each selected coupon through a bulk
 * run and removes it from Rows. After either action the count state is refreshed so CanSave and
 * CanDelete are re-evaluated.
 */
using Drabezo.TorveNo.BusinessLayer;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorveNo
{
    /// <summary>Coupons: search / edit / delete.</summary>
    public class CouponSearchViewModel : SearchViewModelBase<CouponSearchRow>
    {
        private SearchChoice _expired;

        public PeriodSelection Created { get; } = new PeriodSelection(SearchPeriod.Today);
        public List<SearchChoice> ExpiredChoices { get; } = SearchChoice.YesNo("lblexpired", "lblnotexpired");

        /// <summary>
        /// Filter inputs are kept as strings, empty by default, and are parsed only when the query
        /// is built.
        /// </summary>
        private string _numberOp = "", _number = "", _number2 = "";
        private string _amountOp = "", _amount = "", _amount2 = "";
        private string _remainderOp = "", _remainder = "", _remainder2 = "";
        private string _key = "", _note = "";

        public CouponSearchViewModel(ConnectedUser aUser) : base(aUser) { ClearFilters(); }

        public override string Title => T.Get("lblcoupons");
        public override string ExportName => T.Get("lblcoupons");
        public override bool CanClearFilters => Emp?.AllowPosChangeFilter ?? true;
        /// <summary>
        /// With no employee both rights read as false, so deleting is off; rows must also be
        /// present.
        /// </summary>
        public bool CanDelete => HasRows && (Emp?.AllowPosDelete ?? false) && (Emp?.AllowCouponEdit ?? false);
        public bool FiltersEnabled => Emp?.AllowPosChangeFilter ?? false;
        /// <summary>
        /// Editing needs both the general update right and the coupon-edit right.
        /// </summary>
        public bool CanEdit => (Emp?.AllowPosUpdate ?? false) && (Emp?.AllowCouponEdit ?? false);
        public bool CanSave => HasRowEdits && CanEdit;

        public SearchChoice Expired { get => _expired; set => Set(ref _expired, value); }
        public string NumberOp { get => _numberOp; set => Set(ref _numberOp, value ?? ""); }
        public string Number { get => _number; set => Set(ref _number, value ?? ""); }
        public string Number2 { get => _number2; set => Set(ref _number2, value ?? ""); }
        public string AmountOp { get => _amountOp; set => Set(ref _amountOp, value ?? ""); }
        public string Amount { get => _amount; set => Set(ref _amount, value ?? ""); }
        public string Amount2 { get => _amount2; set => Set(ref _amount2, value ?? ""); }
        public string RemainderOp { get => _remainderOp; set => Set(ref _remainderOp, value ?? ""); }
        public string Remainder { get => _remainder; set => Set(ref _remainder, value ?? ""); }
        public string Remainder2 { get => _remainder2; set => Set(ref _remainder2, value ?? ""); }
        public string Key { get => _key; set => Set(ref _key, value ?? ""); }
        public string Note { get => _note; set => Set(ref _note, value ?? ""); }

        public override void ClearFilters()
        {
            // The chained assignment sets every text filter, operator fields included, to an empty
            // string.
            NumberOp = Number = Number2 = AmountOp = Amount = Amount2 =
                RemainderOp = Remainder = Remainder2 = Key = Note = string.Empty;
            Expired = ExpiredChoices[0];
            Created.Reset();
        }

        protected override System.Func<IEnumerable<CouponSearchRow>> PrepareQuery()
        {
            // Users who may not change filters always get the reset creation period.
            if (!FiltersEnabled) Created.Reset();
            var lFilter = new List<FilterKeyValueOperator>();
            // Note and key are trimmed, and text that is only whitespace adds no filter.
            if (_note.Trim().Length > 0) lFilter.Add(new FilterKeyValueOperator("NOTE", _note.Trim(), FilterOperatorType.Like));
            if (_key.Trim().Length > 0) lFilter.Add(new FilterKeyValueOperator("KEY", _key.Trim(), FilterOperatorType.Like));
            // Each helper receives the operator with a first and second value, for example a
            // "between" operator with 10 and 50.
            AddNumber(lFilter, "COUPONID", _numberOp, _number, _number2);
            AddDecimal(lFilter, "AMOUNT", _amountOp, _amount, _amount2);
            AddDecimal(lFilter, "REMAINDER", _remainderOp, _remainder, _remainder2);
            // An expiry choice with a null Id adds no filter.
            if (_expired?.Id is int lExpired) lFilter.Add(new FilterKeyValueOperator("EXPIRED", lExpired, FilterOperatorType.Equals));
            AddPeriod(lFilter, "CREATED", Created);

            var lUser = User;
            return () => SearchQueries.Coupons(lUser, lFilter).Rows.Cast<System.Data.DataRow>().Select(ToRow).ToList();
        }

        protected override object KeyOf(CouponSearchRow r) => r.Id;

        protected override IEnumerable<CouponSearchRow> Sort(IEnumerable<CouponSearchRow> aRows) =>
            aRows.OrderBy(r => r.CreatedOn);

        protected override string Totals(IList<CouponSearchRow> aSelected)
        {
            string lResult = string.Empty;
            // Selection sums appear only when more than one row is selected, so two rows with
            // amounts 10 and 15 show 25. The totals over all loaded rows are always appended.
            if (aSelected.Count > 1) lResult += "  •  " + T.Get("lblTotalSelected") + " " + Money(aSelected.Sum(r => r.Amount)) +
                "  •  " + T.Get("lblremainder") + " " + Money(aSelected.Sum(r => r.Remainder));
            return lResult + "  •  " + T.Get("lblTotal") + " " + Money(Rows.Sum(r => r.Amount)) +
                "  •  " + T.Get("lblremainder") + " " + Money(Rows.Sum(r => r.Remainder));
        }

        protected override void OnCountChanged(IList<CouponSearchRow> aSelected)
        {
            OnPropertyChanged(nameof(CanDelete));
            OnPropertyChanged(nameof(CanSave));
        }

        private static CouponSearchRow ToRow(System.Data.DataRow r)
        {
            // In ToRow the lifted comparison "> 0" is false for null, so a null or zero member,
            // bill or order id ends up as null.
            int? lMemberId = SearchRowValues.I(r, "member_id");
            int? lBillId = SearchRowValues.I(r, "bill_id");
            int? lOrderId = SearchRowValues.I(r, "order_id");
            return new CouponSearchRow
            {
                Id = SearchRowValues.I(r, "coupon_id") ?? 0,
                Key = SearchRowValues.S(r, "check_key"),
                MemberId = lMemberId > 0 ? lMemberId : null,
                MemberName = SearchRowValues.S(r, "member_name"),
                Amount = SearchRowValues.M(r, "amount"),
                Remainder = SearchRowValues.M(r, "remainder"),
                ExpiryDate = SearchRowValues.D(r, "expiry_date"),
                CreatedOn = SearchRowValues.D(r, "created_on"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
                Note = SearchRowValues.S(r, "note"),
                PersonalMsg = SearchRowValues.S(r, "personal_msg"),
                BillId = lBillId > 0 ? lBillId : null,
                OrderId = lOrderId > 0 ? lOrderId : null,
                Changed = false,
            };
        }

        /// <summary>Write edited rows (amount / remainder / validity / note) back.</summary>
        public void Save()
        {
            // Without edit rights nothing is written and Changed flags stay set.
            if (!CanEdit) return;
            // Only changed rows with a positive id are written, working from a snapshot of Rows.
            foreach (var r in Rows.Where(x => x.Changed && x.Id > 0).ToList())
            {
                try
                {
                    // A null note is sent as an empty string, while PersonalMsg is passed as it
                    // is.
                    var lCoupon = new Coupon(User, r.Id) { Amount = r.Amount, Remainder = r.Remainder, Note = r.Note ?? string.Empty, PersonalMsg = r.PersonalMsg };
                    // Validity is set only when the row has an expiry date; otherwise the Coupon
                    // keeps its own value.
                    if (r.ExpiryDate.HasValue) lCoupon.ValidTo = r.ExpiryDate.Value;
                    lCoupon.Update();
                    r.Changed = false;
                }
                catch (System.Exception ex) { Warn?.Invoke(r.Id + ": " + ex.Message); }
            }
            UpdateCount(new List<CouponSearchRow>());
        }

        /// <summary>Delete the selected coupons.</summary>
        public async Task Delete(IList<CouponSearchRow> aRows)
        {
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            // When no Ask handler is attached the answer counts as no, so nothing is deleted.
            if (!(Ask?.Invoke(T.Get("msgAskDelRecords")) ?? false)) return;
            // A copy is taken so the bulk run works through a fixed list while rows are removed
            // from Rows.
            var lIds = aRows.ToList();
            await RunBulkAsync(T.Or("BtnRemove", "Verwijderen"), lIds, r =>
            {
                // The row leaves Rows only after Delete succeeds; on failure it stays and the
                // error is passed to Warn.
                try { new Coupon(User, r.Id).Delete(); Rows.Remove(r); }
                catch (System.Exception ex) { Warn?.Invoke(r.Id + ": " + ex.Message); }
                // The callback returns true for every row, whether or not its delete succeeded.
                return true;
            });
            UpdateCount(new List<CouponSearchRow>());
        }

        /// <summary>PDF data of the coupon.</summary>
        public byte[] Pdf(int aId) => new Coupon(User, aId).Pdf;
    }
}
