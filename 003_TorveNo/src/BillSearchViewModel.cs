/*
 * Drives the bill search screen. The constructor builds id-to-name lookups for pos points and pay
 * methods, and the ToRow, PayNamesOf and LoadPaymentsAsync methods use them to turn ids into
 * display names. PrepareQuery turns the filter fields into a filter list and returns a deferred
 * query that maps each data row to a BillSearchRow. Loaded rows can be given their payment lines
 * on demand, checked against their item and sale-line totals, edited for revenue and reason and
 * saved. They can also be deleted once invoiced bills are refused and the user confirms. What may
 * be edited, deleted or filtered depends on the permission flags of Emp.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    public class BillSearchViewModel : SearchViewModelBase<BillSearchRow>, IBillSharedFilters
    {
        private readonly Dictionary<int, string> _posPoints;
        private readonly Dictionary<int, string> _payNames;

        public BillSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // PosPointItems is only replaced when a user is given; otherwise _posPoints is built
            // from the empty initial collection.
            if (aUser != null) PosPointItems = SearchSources.PosPoints(aUser);
            _posPoints = SearchSources.Names(PosPointItems);
            _payNames = aUser == null ? new Dictionary<int, string>() : SearchSources.Names(SearchSources.PayMethods(aUser));
            // This entry is added after the lookup is built, so pay id -1 gets the club credit
            // label even when there is no user.
            _payNames[-1] = T.Or("lblCredit", "Clubsaldo");
            // Runs last because it needs RevenueChoices and PosPointItems to be set.
            ClearFilters();
        }

        public string HostTitle { get; set; }
        public override string Title { get { return HostTitle ?? T.Get("lblbills"); } }
        public override string ExportName { get { return T.Get("lblbills"); } }

        /// <summary>
        /// Without an employee, deleting is not allowed. Filter clearing defaults to allowed but
        /// FiltersEnabled defaults to false.
        /// </summary>
        public bool CanDelete { get { return HasRows && (Emp?.AllowPosDelete ?? false); } }
        public bool CanEdit { get { return Emp?.AllowPosUpdate ?? false; } }
        public bool CanSave { get { return HasRowEdits && CanEdit; } }
        public override bool CanClearFilters { get { return Emp?.AllowPosChangeFilter ?? true; } }
        public bool FiltersEnabled { get { return Emp?.AllowPosChangeFilter ?? false; } }

        public ObservableCollection<MultiSelectItem> PosPointItems { get; } = new ObservableCollection<MultiSelectItem>();
        public PeriodSelection BookDate { get; } = new PeriodSelection(SearchPeriod.Today);
        public List<SearchChoice> RevenueChoices { get; } = SearchChoice.YesNo("lblYes", "lblNo");

        private SearchChoice _revenue;
        public SearchChoice Revenue { get { return _revenue; } set { Set(ref _revenue, value); } }
        private string _billId = "";
        /// <summary>
        /// The setters turn null into "", so PrepareQuery and the shared-filter copy never see a
        /// null.
        /// </summary>
        public string BillId { get { return _billId; } set { Set(ref _billId, value ?? ""); } }
        private string _memberId = "";
        public string MemberId { get { return _memberId; } set { Set(ref _memberId, value ?? ""); } }
        private string _memberOp = "";
        public string MemberOp { get { return _memberOp; } set { Set(ref _memberOp, value ?? ""); } }
        private string _memberId2 = "";
        public string MemberId2 { get { return _memberId2; } set { Set(ref _memberId2, value ?? ""); } }

        public override void ClearFilters()
        {
            MemberOp = MemberId2 = MemberId = BillId = string.Empty;
            // Whether this choice adds a filter depends on its Id being an int in PrepareQuery.
            Revenue = RevenueChoices[0];
            Untick(PosPointItems);
            BookDate.Reset();
        }

        protected override Func<IEnumerable<BillSearchRow>> PrepareQuery()
        {
            // Without filter permission the period goes back to its default before every search,
            // so a changed period is not used.
            if (!FiltersEnabled) BookDate.Reset();
            var lFilters = new List<FilterKeyValueOperator>();
            // A null result adds no pos point filter.
            var lPos = InList(PosPointItems);
            if (lPos != null) lFilters.Add(new FilterKeyValueOperator("POSPOINTID", lPos, FilterOperatorType.In));
            AddMemberId(lFilters, _memberOp, _memberId, _memberId2);
            int lId;
            // Text that does not parse adds no filter: "" or "12a" is ignored, and "42" gives
            // BILLID = 42.
            if (int.TryParse(_billId, out lId)) lFilters.Add(new FilterKeyValueOperator("BILLID", lId, FilterOperatorType.Equals));
            // The filter is only added when the chosen choice's Id is a boxed int; any other Id
            // searches both yes and no.
            if (_revenue?.Id is int lRevenue) lFilters.Add(new FilterKeyValueOperator("REVENUE", lRevenue, FilterOperatorType.Equals));
            AddPeriod(lFilters, "BOOKDATE", BookDate);

            // Captured now so the deferred query uses the user and club from preparation time, not
            // from when it runs.
            var lUser = User;
            var lClub = ClubId;
            // Nothing is queried until the returned function is invoked.
            return () => SearchQueries.Bills(lUser, lClub, lFilters).Rows.Cast<System.Data.DataRow>().Select(ToRow).ToList();
        }

        protected override object KeyOf(BillSearchRow r) { return r.Id; }
        protected override IEnumerable<BillSearchRow> Sort(IEnumerable<BillSearchRow> aRows) { return aRows.OrderBy(r => r.CreatedOn); }

        /// <summary>
        /// Builds the status text. With two selected rows of 10 and 5, it adds the selected total
        /// 15. The pos difference part only appears when the selected differences do not sum to 0.
        /// The grand total is always over all rows, not just the selection.
        /// </summary>
        protected override string Totals(IList<BillSearchRow> aSelected)
        {
            var lText = string.Empty;
            if (aSelected.Count > 1) lText += "  •  " + T.Get("lblTotalSelected") + " " + Money(aSelected.Sum(r => r.Amount));
            // A null difference counts as 0, so only rows flagged by HealthCheckRows contribute.
            var lPosDiff = aSelected.Sum(r => r.PosDifference ?? 0m);
            if (aSelected.Count > 0 && lPosDiff != 0m) lText += "  •  " + T.Or("lblposdifference", "Verschil POS") + " " + Money(lPosDiff);
            return lText + "  •  " + T.Get("lblTotal") + " " + Money(Rows.Sum(r => r.Amount));
        }

        protected override void OnCountChanged(IList<BillSearchRow> aSelected)
        {
            // Both flags depend on the row and edit state, so bound controls must re-read them.
            OnPropertyChanged(nameof(CanDelete));
            OnPropertyChanged(nameof(CanSave));
        }

        private BillSearchRow ToRow(System.Data.DataRow r)
        {
            // Member and invoice ids that are null or 0 are stored as null.
            var lMember = SearchRowValues.I(r, "member_id");
            var lInvoice = SearchRowValues.I(r, "invoice_id");
            // A missing pos point id becomes 0, which gives an empty name unless the lookup has
            // key 0.
            int lPosPoint = SearchRowValues.I(r, "pos_point_id") ?? 0;
            return new BillSearchRow
            {
                Id = SearchRowValues.I(r, "bill_id") ?? 0,
                MemberId = lMember > 0 ? lMember : null,
                FullName = SearchRowValues.S(r, "full_name"),
                Amount = SearchRowValues.M(r, "amount"),
                CreatedOn = SearchRowValues.D(r, "created_on"),
                BookDate = SearchRowValues.D(r, "book_date"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
                PosPoint = _posPoints.TryGetValue(lPosPoint, out var lPosName) ? lPosName : string.Empty,
                PosPointId = lPosPoint,
                InvoiceId = lInvoice > 0 ? lInvoice : null,
                Revenue = SearchRowValues.B(r, "revenue"),
                Reason = SearchRowValues.S(r, "reason"),
                PayNames = PayNamesOf(SearchRowValues.S(r, "pay_ids")),
                Changed = false,
            };
        }

        /// <summary>
        /// Splits the comma-separated ids, skips parts that are not numbers and ids with no name,
        /// and keeps each name once. For example, "3,3,-1,x" gives the name of 3 and then the
        /// credit label.
        /// </summary>
        private List<string> PayNamesOf(string aIds)
        {
            var lNames = new List<string>();
            foreach (var lPart in (aIds ?? string.Empty).Split(','))
            {
                if (!int.TryParse(lPart, out var lId)) continue;
                if (_payNames.TryGetValue(lId, out var lName) && !lNames.Contains(lName)) lNames.Add(lName);
            }
            return lNames;
        }

        public async Task LoadPaymentsAsync(BillSearchRow aRow)
        {
            // Skips rows without a stored id, rows already loaded and loads in progress, so
            // repeated calls fetch once. A failed load leaves Payments null, so a later call tries
            // again.
            if (aRow == null || aRow.Id <= 0 || aRow.Payments != null || aRow.PaymentsLoading) return;
            aRow.PaymentsLoading = true;
            try
            {
                // Copied into locals so the background work does not read view model state.
                var lUser = User;
                var lClub = ClubId;
                var lBillId = aRow.Id;
                var lNames = _payNames;
                // The query and mapping run on the thread pool; the result is assigned after the
                // await.
                var lPayments = await Task.Run(() =>
                {
                    var lFilters = new List<FilterKeyValueOperator> { new FilterKeyValueOperator("BILLID", lBillId, FilterOperatorType.Equals) };
                    return SearchQueries.BillItems(lUser, lClub, lFilters).Rows.Cast<System.Data.DataRow>()
                        .Select(r =>
                        {
                            var lPayId = SearchRowValues.I(r, "pay_id") ?? 0;
                            var lInvoice = SearchRowValues.I(r, "invoice_id") ?? 0;
                            return new BillPaymentLine
                            {
                                CreatedOn = SearchRowValues.D(r, "created_on"),
                                PayName = lNames.TryGetValue(lPayId, out var lPayName) ? lPayName : string.Empty,
                                Amount = SearchRowValues.M(r, "amount"),
                                InvoiceId = lInvoice > 0 ? (int?)lInvoice : null,
                            };
                        })
                        .OrderBy(p => p.CreatedOn)
                        .ToList();
                });
                // Only set on success, so the retry guard above still allows another attempt after
                // an error.
                aRow.Payments = lPayments;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bonnen: betalingen van " + aRow.Id + ": " + ex.Message, "Pos");
                Warn?.Invoke(ex.Message);
            }
            finally { aRow.PaymentsLoading = false; }
        }

        public async Task Delete(IList<BillSearchRow> aRows)
        {
            // Order matters: an empty selection warns, then any invoiced bill blocks the whole
            // delete, then the user must confirm.
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            if (RefuseInvoicedBills(aRows.Select(r => r.Id))) return;
            if (!(Ask?.Invoke(T.Get("msgAskDelRecords")) ?? false)) return;
            // Only rows with a positive id are deleted. The callback returns true even when a row
            // fails; its error is reported with the bill id.
            await RunBulkAsync(T.Or("BtnRemove", "Verwijderen"), aRows.Where(r => r.Id > 0).ToList(), r =>
            {
                try
                {
                    var lBill = new Bill(User, r.Id);
                    lBill.DeleteAndReleaseSaleLines();
                    // A row leaves the grid only after its bill was deleted.
                    Rows.Remove(r);
                }
                catch (Exception ex) { Warn?.Invoke(r.Id + ": " + ex.Message); }
                return true;
            });
            // Called with an empty selection once the deletes are done.
            UpdateCount(new List<BillSearchRow>());
        }

        /// <summary>
        /// Returns true to block. For bills 5 and 7, where 7 is on invoice 90, the message lists "7
        /// → 90". Any error while reading bills also blocks.
        /// </summary>
        private bool RefuseInvoicedBills(IEnumerable<int> aBillIds)
        {
            var lKept = new List<string>();
            try
            {
                foreach (var lId in aBillIds.Distinct())
                {
                    if (lId <= 0) continue;
                    var lBill = new Bill(User, lId);
                    if (lBill.IsInvoiced) lKept.Add(lId + " → " + lBill.InvoiceId.Value);
                }
            }
            catch (Exception ex)
            {
                Warn?.Invoke(ex.Message);
                return true;
            }
            if (lKept.Count == 0) return false;
            // ResolvePlural chooses the wording from the number of blocked bills.
            Warn?.Invoke(string.Format(
                ClubUtilities.ResolvePlural(T.Or("msgbillinvoicedreadonly", "Deze rekening(en) staan op een factuur en kunnen niet meer gewijzigd of verwijderd worden: {0}. Verwijder eerst de factuur."), lKept.Count),
                string.Join(", ", lKept)));
            return true;
        }

        /// <summary>
        /// Returns false only for null or empty input. Otherwise it returns true, even when an
        /// exception stopped the loop partway.
        /// </summary>
        public bool HealthCheckRows(IList<BillSearchRow> aRows)
        {
            if (aRows == null || aRows.Count == 0) return false;
            try
            {
                foreach (var lRow in aRows)
                {
                    if (lRow.Id <= 0) continue;
                    var lBill = new Bill(User, lRow.Id);
                    // First check: the bill items must add up to the bill amount. With an amount
                    // of 20 and items of 18.5, the difference is -1.5, rounded by User.RoundMoney.
                    var lItemTotal = lBill.BillItems.Sum(i => i.Amount);
                    if (lItemTotal != lBill.Amount)
                    {
                        lRow.HealthCheck = true;
                        lRow.PosDifference = User.RoundMoney(lItemTotal - lBill.Amount);
                        continue;
                    }
                    // Second check: only sale lines that have an amount and are marked as revenue
                    // count. The first mismatch found is the one recorded.
                    lItemTotal = lBill.SaleLineRows.Where(l => !l.IsamountNull() && l.revenue).Sum(l => l.amount);
                    if (lItemTotal != lBill.Amount)
                    {
                        lRow.HealthCheck = true;
                        lRow.PosDifference = User.RoundMoney(lItemTotal - lBill.Amount);
                        continue;
                    }
                    // Rows that pass both checks have their flag and difference cleared.
                    lRow.HealthCheck = false;
                    lRow.PosDifference = null;
                }
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
            return true;
        }

        public void Save()
        {
            // ToList takes a snapshot of the changed rows before saving them one by one.
            foreach (var lRow in Rows.Where(r => r.Changed).ToList())
            {
                try
                {
                    var lBill = new Bill(User, lRow.Id);
                    lBill.SetRevenue(lRow.Revenue, lRow.Reason);
                    // Cleared only after SetRevenue succeeds, so a failed row stays pending for
                    // the next Save.
                    lRow.Changed = false;
                }
                catch (Exception ex) { Warn?.Invoke(lRow.Id + ": " + ex.Message); }
            }
        }
    }
}
