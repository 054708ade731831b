/*
 * Holds the row type and view model for searching the change history. The view model turns the
 * filters into a deferred query over SearchQueries.History: employee name, member number with a
 * comparison operator, value type, checked categories and period. Each returned entry becomes a
 * numbered row, and stock and invoice entries get a category label prefix. An "=" member filter
 * goes to the query as a number. Other operators go to the query as member 0 and are applied
 * locally by a predicate. Results sort newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.SearchQueries;

namespace TorveNo
{
    /// <summary>History categories as they appear — Leden/Betalingen/Voorraad/Facturen/Medewerkers.</summary>
    public class HistorySearchRow
    {
        /// <summary>Row number, 1, 2, 3…, per search.</summary>
        public int Seq { get; set; }

        public HistoryCategories Category { get; set; }

        public int? MemberId { get; set; }

        public int? InvoiceId { get; set; }

        /// <summary>Payment sequence number.</summary>
        public int? PaySequenceNo { get; set; }

        public string EmpName { get; set; }

        public string ValueType { get; set; }

        public string OldValue { get; set; }

        public string NewValue { get; set; }

        public DateTime? LoggedOn { get; set; }
    }

    public class HistorySearchViewModel : SearchViewModelBase<HistorySearchRow>
    {
        /// <summary>Without a range, all dates.</summary>
        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.Today);

        /// <summary>Checked category — all checked by default.</summary>
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> CategoryItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();

        public HistorySearchViewModel(ConnectedUser aUser)
            : base(aUser)
        {
            // Each item's Id holds a HistoryCategories value. PrepareQuery ORs the checked ones
            // into a single flags value.
            CategoryItems.Add(new MultiSelectItem { Id = HistoryCategories.Members, Text = T.Or("LBLMEMBERS", "Leden") });
            CategoryItems.Add(new MultiSelectItem { Id = HistoryCategories.Pays, Text = T.Or("NODEPAYS", "Betalingen") });
            CategoryItems.Add(new MultiSelectItem { Id = HistoryCategories.Stock, Text = T.Or("lblStock", "Stock") });
            CategoryItems.Add(new MultiSelectItem { Id = HistoryCategories.Invoices, Text = T.Or("lblInvoices", "Facturen") });
            CategoryItems.Add(new MultiSelectItem { Id = HistoryCategories.Employees, Text = T.Or("BTNEMPLOYEES", "Personeel") });
            // Checks every category, clears the text filters and resets the period, so a new
            // screen starts from the same state as the Clear action.
            ClearFilters();
        }

        public override string Title => T.Or("ttlHistoryChanges", "Wijzigingen");

        public override string ExportName => T.Or("ttlHistoryChanges", "Wijzigingen");

        protected override bool ExcelAllowed => true;

        private string _emp = "";

        /// <summary>
        /// The setters turn null into an empty string, so the fields that PrepareQuery copies are
        /// never null.
        /// </summary>
        public string EmpName { get => _emp; set => Set(ref _emp, value ?? "", "EmpName"); }

        private string _memberId = "";

        // "=" | "<>" | "<" | "<=" | ">" | ">=" | ".."
        private string _memberOp = "";

        public string MemberId { get => _memberId; set => Set(ref _memberId, value ?? "", nameof(MemberId)); }

        public string MemberOp { get => _memberOp; set => Set(ref _memberOp, value ?? "", nameof(MemberOp)); }

        private string _memberId2 = "";

        public string MemberId2 { get => _memberId2; set => Set(ref _memberId2, value ?? "", nameof(MemberId2)); }

        private string _type = "";

        public string ValueType { get => _type; set => Set(ref _type, value ?? "", nameof(ValueType)); }

        /// <summary>Null = no local member filter (also for "=" or a non-numeric operand).</summary>
        private static Func<int, bool> MemberMatch(string aOp, string aText, string aText2)
        {
            // No predicate comes back for an empty operator, for "=", or when the first operand is
            // not a whole number. For example, ">" with "abc" gives no local filter.
            if (string.IsNullOrEmpty(aOp) || aOp == "=" || !int.TryParse((aText ?? "").Trim(), out int n))
            {
                return null;
            }

            switch (aOp)
            {
                case "<>": return m => m != n;
                case ">": return m => m > n;
                case ">=": return m => m >= n;
                case "<": return m => m < n;
                case "<=": return m => m <= n;
                case "..":
                    if (!int.TryParse((aText2 ?? "").Trim(), out int c))
                    {
                        return null;
                    }

                    // either order — from/to filling the wrong way round still gives the range
                    int lLow = Math.Min(n, c), lHigh = Math.Max(n, c);
                    // Bounds are inclusive. For example, ".." with 50 and 10 gives low 10 and high
                    // 50, so members 10 through 50 match.
                    return m => m >= lLow && m <= lHigh;
                default: return null;
            }
        }

        public override void ClearFilters()
        {
            EmpName = MemberId = MemberOp = MemberId2 = ValueType = string.Empty;
            foreach (MultiSelectItem lItem in CategoryItems)
            {
                lItem.IsChecked = true;
            }
            Period.Reset();
        }

        protected override Func<IEnumerable<HistorySearchRow>> PrepareQuery()
        {
            // Aggregate starts from None and ORs in each checked flag. With nothing checked the
            // user is warned and no query is returned.
            HistoryCategories lCategories = CategoryItems.Where(i => i.IsChecked).Aggregate(HistoryCategories.None, (a, i) => a | (HistoryCategories)i.Id);
            if (lCategories == HistoryCategories.None)
            {
                Warn?.Invoke(T.Or("lblShow", "Tonen") + ": " + T.Get("msgNoRowsSelected"));
                return null;
            }

            DateTime lFrom;
            DateTime lTo;
            // Without a range the query gets the widest bounds PeriodSelection defines, in place
            // of open ends.
            if (!Period.HasRange)
            {
                // no dates — all of them; the SP takes no open ended
                lFrom = PeriodSelection.MinDate;
                lTo = PeriodSelection.MaxDate;
            }
            else
            {
                (lFrom, lTo) = Period.Range();
            }

            // A member text that does not parse leaves lMember at 0, because TryParse sets its out
            // value to 0 on failure.
            int.TryParse(_memberId, out int lMember);

            // operators other than "=" can't go to the SP, so the SP is asked for all and the filter is local.
            Func<int, bool> lMatch = MemberMatch(_memberOp, _memberId, _memberId2);
            if (lMatch != null)
            {
                // When a local predicate exists, member 0 goes to the query so that the number is
                // not also matched exactly there.
                lMember = 0;
            }

            // The field values are copied into locals so the returned query uses the filters as
            // they stood when it was prepared, not edits made while it runs.
            string lEmp = _emp;
            string lType = _type;
            ConnectedUser lUser = User;
            int lClub = ClubId;
            string lStock = T.Or("lblstock", "Stock"), lInvoice = T.Or("lblinvoice", "Factuur");
            return () =>
            {
                // The counter sits inside the returned function, so every run numbers its rows
                // again from 1.
                int lSeq = 0;
                return SearchQueries.History(lUser, lClub, lCategories, lEmp, lFrom, lTo, lMember, lType, lMatch).Select(c => new HistorySearchRow
                {
                    Seq = ++lSeq,
                    Category = c.Category,
                    MemberId = c.MemberId > 0 ? c.MemberId : (int?)null,
                    InvoiceId = c.InvoiceId > 0 ? c.InvoiceId : (int?)null,
                    PaySequenceNo = c.PaySequenceNo,
                    EmpName = c.EmpName,

                    // stock and invoice changes are prefixed with their category
                    ValueType = c.Category == HistoryCategories.Stock
                        ? lStock + " · " + c.Detail
                        : c.Category == HistoryCategories.Invoices
                        ? (string.IsNullOrEmpty(c.Detail) ? lInvoice : lInvoice + " · " + c.Detail)
                        : c.Detail,
                    OldValue = c.OldValue,
                    NewValue = c.NewValue,
                    LoggedOn = c.LoggedOn
                }).ToList();
            };
        }

        /// <summary>
        /// A value tuple compares component by component, so two rows share a key only when all
        /// eight fields are equal.
        /// </summary>
        protected override object KeyOf(HistorySearchRow r) => (r.MemberId, r.InvoiceId, r.PaySequenceNo, r.EmpName, r.ValueType, r.LoggedOn, r.OldValue, r.NewValue);

        // newest first; rows without a date last
        protected override IEnumerable<HistorySearchRow> Sort(IEnumerable<HistorySearchRow> aRows) => aRows.OrderByDescending(r => r.LoggedOn ?? DateTime.MinValue);

        protected override string CountKey => "msgRecordsFound";
    }
}
