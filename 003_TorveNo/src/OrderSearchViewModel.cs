/*
 * Searches sales orders and turns each result row into an OrderSearchRow for display. The
 * constructor loads status, origin and club lookups from the user into dictionaries and the status
 * and club pick lists. It then resets the filters so only the current club is ticked. PrepareQuery
 * turns the filter properties into filter entries and returns a delegate that runs the query
 * later. ToRow maps each data row, taking status and origin text and colours and the club name
 * from those dictionaries, and results come back ordered by descending order id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Color = System.Drawing.Color;

namespace TorveNo
{
    /// <summary>
    /// Search sales orders; by default on the current club, optionally on
    /// other clubs. Filters: member (+ operator), customer, statusses,
    /// order nr (+ operator), clubs, period. One row per order.
    /// </summary>
    public class OrderSearchViewModel : SearchViewModelBase<OrderSearchRow>
    {
        /// <summary>
        /// Filled with the statuses in the constructor; ToRow takes each row's StatusText and status
        /// colours from it.
        /// </summary>
        private readonly Dictionary<Int32, (string Text, Color Back)> _statuses = new Dictionary<Int32, (string, Color)>();
        /// <summary>
        /// Maps origin id to description and colour; ToRow reads it for the origin pill.
        /// </summary>
        private readonly Dictionary<Int32, (string Text, Color Back)> _origins = new Dictionary<Int32, (string, Color)>();
        /// <summary>
        /// Maps club id to description; ToRow reads it for each row's club name.
        /// </summary>
        private readonly Dictionary<Int32, String> _clubs = new Dictionary<Int32, String>();

        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.ThisMonth);
        public ObservableCollection<MultiSelectItem> StatusItems { get; } = new ObservableCollection<MultiSelectItem>();
        public ObservableCollection<MultiSelectItem> ClubItems { get; } = new ObservableCollection<MultiSelectItem>();

        public OrderSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // With no user, the lookups and pick lists stay empty, so rows get no status, origin
            // or club text.
            if (aUser != null)
            {
                // Replaces the initializer's empty collection; assigning a getter-only property is
                // allowed in the constructor.
                this.ClubItems = SearchSources.Clubs(aUser);
                // Each lookup is loaded in its own try. A failure partway leaves that dictionary
                // partly filled, but the remaining lookups are still loaded.
                try
                {
                    // Ordered by id so the status pick list shows in id order. Inactive statuses
                    // are still listed, flagged Inactive.
                    IEnumerable<SalesOrderStatus> statusses = aUser.SalesOrderStatusses.Cast<SalesOrderStatus>().OrderBy(s => s.Id);
                    foreach (SalesOrderStatus s in statusses)
                    {
                        this.StatusItems.Add(new MultiSelectItem { Id = s.Id, Text = s.Description, Inactive = !s.Active });
                        this._statuses[s.Id] = (s.Description, SalesOrderStatuses.GetColor(s));
                    }
                }
                catch { }
                try
                {
                    foreach (SalesOrderOrigin o in aUser.SalesOrderOrigins.Cast<SalesOrderOrigin>())
                        this._origins[o.Id] = (o.Description, SalesOrderOrigins.GetColor(o));
                }
                catch { }
                try
                {
                    foreach (Club cl in aUser.Clubs)
                        this._clubs[cl.Id] = cl.Description;
                }
                catch { }
            }

            // Runs after the club list is loaded, so the current club can be ticked.
            this.ClearFilters();
        }

        public override String Title => T.Get("lblSearchOrders");
        public override String ExportName => T.Get("lblOrders");
        /// <summary>
        /// Without an employee, searching is not allowed.
        /// </summary>
        public override Boolean CanSearch => this.Emp?.AllowPosSalesOrders ?? false;

        private String _memberId = "";
        /// <summary>
        /// Filter setters store null as an empty string, so PrepareQuery can trim and test the
        /// fields without null checks.
        /// </summary>
        public String MemberId { get => this._memberId; set => this.Set(ref this._memberId, value ?? "", nameof(this.MemberId)); }
        private String _memberOp = "";
        public String MemberOp { get => this._memberOp; set => this.Set(ref this._memberOp, value ?? "", nameof(this.MemberOp)); }
        private String _memberId2 = "";
        public String MemberId2 { get => this._memberId2; set => this.Set(ref this._memberId2, value ?? "", nameof(this.MemberId2)); }
        private String _customer = "";
        public String Customer { get => this._customer; set => this.Set(ref this._customer, value ?? "", nameof(this.Customer)); }
        private String _orderOp = "";
        public String OrderOp { get => this._orderOp; set => this.Set(ref this._orderOp, value ?? "", nameof(this.OrderOp)); }
        private String _order = "";
        public String OrderNr { get => this._order; set => this.Set(ref this._order, value ?? "", nameof(this.OrderNr)); }
        private String _order2 = "";
        public String OrderNr2 { get => this._order2; set => this.Set(ref this._order2, value ?? "", nameof(this.OrderNr2)); }

        public override void ClearFilters()
        {
            // The chained assignment sets all seven filter strings to empty.
            this.OrderNr = this.OrderNr2 = this.OrderOp = this.Customer = this.MemberId2 = this.MemberOp = this.MemberId = String.Empty;
            OrderSearchViewModel.Untick(this.StatusItems);
            // Default to the current club only
            foreach (MultiSelectItem i in this.ClubItems)
                i.IsChecked = (Int32)i.Id == this.ClubId;
            this.Period.Reset();
        }

        protected override Func<IEnumerable<OrderSearchRow>> PrepareQuery()
        {
            List<FilterKeyValueOperator> filters = new List<FilterKeyValueOperator>();
            OrderSearchViewModel.AddMemberId(filters, this._memberOp, this._memberId, this._memberId2, false, "MEMBERID");
            // Blank or whitespace-only customer text adds no filter. Otherwise the trimmed text is
            // matched with Like.
            if (this._customer.Trim().Length > 0)
                filters.Add(new FilterKeyValueOperator("CUSTOMER", this._customer.Trim(), FilterOperatorType.Like));
            // A null list adds no status filter; the club list below follows the same rule.
            String statusIn = OrderSearchViewModel.InList(this.StatusItems);
            if (statusIn != null)
                filters.Add(new FilterKeyValueOperator("STATUS", statusIn, FilterOperatorType.In));
            OrderSearchViewModel.AddNumber(filters, "ORDERID", this._orderOp, this._order, this._order2, false);
            String clubIds = OrderSearchViewModel.InList(this.ClubItems);
            if (clubIds != null)
                filters.Add(new FilterKeyValueOperator("OWNERID", clubIds, FilterOperatorType.In));
            // Both bounds are inclusive: the order must be created at or after from and at or
            // before to.
            if (this.Period.HasRange)
            {
                (DateTime from, DateTime to) r = this.Period.Range();
                filters.Add(new FilterKeyValueOperator("CREATEDONFROM", r.from, FilterOperatorType.GreaterThanEqual));
                filters.Add(new FilterKeyValueOperator("CREATEDONTO", r.to, FilterOperatorType.LessThanEqual));
            }

            // The club, employee and factory are read into locals now, so the returned delegate
            // uses the values current when the query was prepared. The filters list is also built
            // once and captured.
            Club lClub = this.User.CurrentClub;
            Employee lEmp = this.Emp;
            SalesOrderFactory lFactory = this.User.SalesOrderFactory;
            // A null result from the factory gives an empty list. ToList runs the query and the
            // mapping when the delegate is invoked.
            return () => (lFactory.GetDataByQuery(lClub, lEmp, filters, true)?.Rows.Cast<DataRow>().Select(this.ToRow)
                ?? Enumerable.Empty<OrderSearchRow>()).OrderByDescending(r => r.Id).ToList();
        }

        protected override Object KeyOf(OrderSearchRow r) => r.Id;
        /// <summary>
        /// Uses the same descending id order that the query delegate produces.
        /// </summary>
        protected override IEnumerable<OrderSearchRow> Sort(IEnumerable<OrderSearchRow> aRows) => aRows.OrderByDescending(r => r.Id);

        /// <summary>
        /// Totals for the selected rows are based on each order's Total.
        /// </summary>
        protected override String Totals(IList<OrderSearchRow> aSelected) => AmountTotals(aSelected, r => r.Total);

        private OrderSearchRow ToRow(DataRow r)
        {
            // Missing status, origin or owner ids fall back to 0, which finds nothing unless a
            // lookup entry with id 0 was loaded.
            Int32 status = SearchRowValues.I(r, "order_status_id") ?? 0;
            Int32 origin = SearchRowValues.I(r, "order_origin_id") ?? 0;
            Int32 ownerId = SearchRowValues.I(r, "owner_id") ?? 0;
            Int32? memberId = SearchRowValues.I(r, "member_id");
            // A member id of 0 or below becomes no member. A missing id stays null, because null
            // compared with 0 is false.
            OrderSearchRow row = new OrderSearchRow
            {
                Id = SearchRowValues.I(r, "salesorder_id") ?? 0,
                MemberId = (memberId > 0) ? memberId : null,
                Customer = SearchRowValues.S(r, "fullname"),
                ClubName = this._clubs.TryGetValue(ownerId, out String cn) ? cn : string.Empty,
                Total = SearchRowValues.M(r, "total_amount"), 
                CreatedOn = SearchRowValues.D(r, "created_on"), 
                CreatedBy = SearchRowValues.S(r, "created_by"),
                Memo = SearchRowValues.S(r, "memo") 
            };
            // An unknown status leaves StatusText and its colours unset. Pill turns the stored
            // colour into a back and fore colour pair.
            if (this._statuses.TryGetValue(status, out (String Text, Color Back) src))
            {
                row.StatusText = src.Text;
                (row.StatusBack, row.StatusFore) = SearchRowValues.Pill(src.Back);
            }
            // Origins are handled the same way: an unknown origin leaves the origin text and
            // colours unset.
            if (this._origins.TryGetValue(origin, out (String Text, Color Back) src2))
            {
                row.OriginText = src2.Text;
                (row.OriginBack, row.OriginFore) = SearchRowValues.Pill(src2.Back);
            }
            return row;
        }
    }
}
