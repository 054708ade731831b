using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Criteria for the order overview (Order Manager): orders of one owner in a date
    /// period, optionally filtered on member, result, source or entered articles.
    /// </summary>
    public class OrderSearch
    {
        /// <summary>Period based upon the order creation date, From inclusive - To inclusive (whole days).</summary>
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        /// <summary>Empty = all owners; otherwise only orders of these owners.</summary>
        public ICollection<int> OwnerIds { get; set; }
        public OrderState State { get; set; }
        /// <summary>When filled in, only orders of this member.</summary>
        public int? MemberId { get; set; }
        /// <summary>Empty = all sources; otherwise only orders with this source.</summary>
        public string CreatedBy { get; set; }
        /// <summary>True: only orders where articles (POS Items) were entered.</summary>
        public bool WithArticlesOnly { get; set; }
        /// <summary>Based upon the visits: only orders with a reservation line starting in the filled in period
        /// (StartDate &gt;= From AND StartDate &lt; To). Only one of the two has to be filled in.</summary>
        public DateTime? VisitFrom { get; set; }
        public DateTime? VisitTo { get; set; }
    }

    public class OrderSearchResult
    {
        public List<OrderRow> Rows { get; } = new List<OrderRow>();
        /// <summary>Total number of orders found (without paging).</summary>
        public int Total { get; set; }
        /// <summary>Orders with the status PAID within the period.</summary>
        public int PaidOrders { get; set; }
        /// <summary>Total amount of the orders with the status PAID.</summary>
        public decimal PaidAmount { get; set; }
        /// <summary>Orders with a failed result (FAILED / EXPIRED / CANCELLED / ERROR).</summary>
        public int FailedOrders { get; set; }
    }

    public class OrderRow
    {
        public int OrderId { get; set; }
        public int OwnerId { get; set; }
        public int MemberId { get; set; }
        public string MemberName { get; set; } = string.Empty;
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
        public decimal Amount { get; set; }
        public string Status { get; set; } = string.Empty;
        public OrderState State { get; set; }
        public DateTime? PaidOn { get; set; }
        public string PaymentMethod { get; set; } = string.Empty;
        public string Memo { get; set; } = string.Empty;
        public List<OrderRowLine> Lines { get; } = new List<OrderRowLine>();
    }

    public class OrderRowLine
    {
        public string ItemType { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public int ItemId { get; set; }
        public int Quantity { get; set; }
        public decimal Amount { get; set; }
        public DateTime? StartDate { get; set; }
    }

    /// <summary>
    /// Read-only overview of all orders of an owner in a period, based upon the orders
    /// in Pos.STORDER and their lines.
    /// </summary>
    public class OrderOverview : BusinessObject
    {
        public const int MaxPageSize = 100;

        private const string PaidStatus = "'PAID'";
        private const string FailedStatuses = "'FAILED','EXPIRED','CANCELLED','ERROR'";

        public OrderOverview(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Search with paging: the totals (orders / paid / failed) run over ALL orders matching the
        /// criteria, the rows only over the orders from Skip up to Skip + Take. The page of orders is
        /// first collected in a temporary table and only then joined to the lines.
        /// </summary>
        public OrderSearchResult Search(OrderSearch aSearch, int aSkip, int aTake)
        {
            // Take is clamped to 1..MaxPageSize and Skip to at least 0. Both are then inlined in
            // the SQL as integers.
            aTake = Math.Min(Math.Max(aTake, 1), MaxPageSize);
            aSkip = Math.Max(0, aSkip);

            var conditions = new List<string>
            {
                "o.created_on >= @from",
                "o.created_on < @to"
            };
            var parameters = new List<(string Name, object Value)>
            {
                ("@from", aSearch.From.Date),
                ("@to", aSearch.To.Date.AddDays(1)),
            };
            if (aSearch.OwnerIds != null && aSearch.OwnerIds.Count > 0)
            {
                // Owner ids are ints joined straight into the SQL. Distinct removes duplicate ids
                // from the IN list.
                conditions.Add("o.owner_id IN (" + string.Join(",", aSearch.OwnerIds.Distinct()) + ")");
            }
            switch (aSearch.State)
            {
                case OrderState.Paid:
                    conditions.Add("o.order_status = " + PaidStatus);
                    break;
                case OrderState.Failed:
                    conditions.Add("o.order_status IN (" + FailedStatuses + ")");
                    break;
                case OrderState.Open:
                    // Open also covers a NULL status, because ISNULL turns it into '' and '' is
                    // not in the list.
                    conditions.Add("ISNULL(o.order_status, '') NOT IN (" + PaidStatus + "," + FailedStatuses + ")");
                    break;
            }
            // A member id of zero or below is ignored, the same as having no member filter.
            if (aSearch.MemberId.HasValue && aSearch.MemberId.Value > 0)
            {
                conditions.Add("o.member_id = @member");
                parameters.Add(("@member", aSearch.MemberId.Value));
            }
            if (!string.IsNullOrWhiteSpace(aSearch.CreatedBy))
            {
                conditions.Add("o.created_by = @created_by");
                parameters.Add(("@created_by", aSearch.CreatedBy.Trim()));
            }
            if (aSearch.WithArticlesOnly)
            {
                conditions.Add("EXISTS (SELECT 1 FROM Pos.STORDERITEM a WHERE a.order_id = o.order_id AND a.item_type = 'POSITEM')");
            }
            if (aSearch.VisitFrom.HasValue || aSearch.VisitTo.HasValue)
            {
                conditions.Add("EXISTS (SELECT 1 FROM Pos.STORDERITEM v WHERE v.order_id = o.order_id AND v.item_type = 'RESERVATION' AND v.start_date >= @visit_from AND v.start_date < @visit_to)");
                // A missing visit bound is filled with an extreme date, so setting one bound is
                // enough. VisitTo includes the whole day through the day after at midnight.
                parameters.Add(("@visit_from", aSearch.VisitFrom.HasValue ? aSearch.VisitFrom.Value.Date : new DateTime(1900, 1, 1)));
                parameters.Add(("@visit_to", aSearch.VisitTo.HasValue ? aSearch.VisitTo.Value.Date.AddDays(1) : new DateTime(9999, 1, 1)));
            }
            // The same WHERE clause feeds both the totals and the page, so the counts always match
            // the filter.
            var where = " FROM Pos.STORDER o WHERE " + string.Join(" AND ", conditions);

            var sql = @"
            SELECT COUNT(*) AS orders,
                   ISNULL(SUM(CASE WHEN o.order_status = 'PAID' THEN 1 ELSE 0 END), 0) AS paid_orders,
                   ISNULL(SUM(CASE WHEN o.order_status = 'PAID' THEN o.total_amount ELSE 0 END), 0) AS paid_amount,
                   ISNULL(SUM(CASE WHEN o.order_status IN ('FAILED','EXPIRED','CANCELLED','ERROR') THEN 1 ELSE 0 END), 0) AS failed_orders" + where + @";
            SELECT o.order_id, o.owner_id, o.member_id, dbo.GETNAME(o.member_id) AS member_name, o.created_on, o.created_by,
                   o.total_amount, o.order_status, o.paid_on, o.payment_method, o.memo
            INTO #page" + where + @"
            ORDER BY o.created_on DESC, o.order_id DESC
            OFFSET " + aSkip + " ROWS FETCH NEXT " + aTake + @" ROWS ONLY;
            SELECT * FROM #page ORDER BY created_on DESC, order_id DESC;
            SELECT i.order_id, i.item_type, i.item_description, i.item_id, i.quantity, i.amount, i.start_date
            FROM Pos.STORDERITEM i WHERE i.order_id IN (SELECT order_id FROM #page)
            ORDER BY i.order_id, i.order_item_id;
            DROP TABLE #page;";

            var results = new DataSet();
            using (var connection = new SqlConnection(ConnectedUser.ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                // The batch runs four statements. The result sets arrive as Tables[0..2] because
                // SELECT INTO returns no rows.
                command.CommandTimeout = 60;
                foreach (var p in parameters)
                {
                    command.Parameters.AddWithValue(p.Name, p.Value);
                }
                using (var adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(results);
                }
            }

            // The COUNT query always returns one row, even when nothing matches.
            var totals = results.Tables[0].Rows[0];
            var result = new OrderSearchResult
            {
                Total = Convert.ToInt32(totals["orders"]),
                PaidOrders = Convert.ToInt32(totals["paid_orders"]),
                PaidAmount = ConnectedUser.RoundMoney(Convert.ToDecimal(totals["paid_amount"])),
                FailedOrders = Convert.ToInt32(totals["failed_orders"]),
            };

            var byId = new Dictionary<int, OrderRow>();
            foreach (DataRow row in results.Tables[1].Rows)
            {
                var status = Text(row["order_status"]).ToUpperInvariant();
                var item = new OrderRow
                {
                    OrderId = Convert.ToInt32(row["order_id"]),
                    OwnerId = row["owner_id"] is DBNull ? 0 : Convert.ToInt32(row["owner_id"]),
                    MemberId = row["member_id"] is DBNull ? 0 : Convert.ToInt32(row["member_id"]),
                    MemberName = Text(row["member_name"]),
                    CreatedOn = Convert.ToDateTime(row["created_on"]),
                    CreatedBy = Text(row["created_by"]),
                    Amount = row["total_amount"] is DBNull ? 0m : ConnectedUser.RoundMoney(Convert.ToDecimal(row["total_amount"])),
                    Status = status,
                    State = status == "PAID" ? OrderState.Paid : (status == "FAILED" || status == "EXPIRED" || status == "CANCELLED" || status == "ERROR") ? OrderState.Failed : OrderState.Open,
                    PaidOn = row["paid_on"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["paid_on"]),
                    PaymentMethod = Text(row["payment_method"]),
                    Memo = Text(row["memo"]),
                };
                byId[item.OrderId] = item;
                result.Rows.Add(item);
            }
            foreach (DataRow row in results.Tables[2].Rows)
            {
                // Lines are attached through the order id. Lines whose order is not on the page
                // are skipped.
                if (byId.TryGetValue(Convert.ToInt32(row["order_id"]), out var parent))
                {
                    parent.Lines.Add(new OrderRowLine
                    {
                        ItemType = Text(row["item_type"]).ToUpperInvariant(),
                        Description = Text(row["item_description"]),
                        ItemId = row["item_id"] is DBNull ? 0 : Convert.ToInt32(row["item_id"]),
                        Quantity = row["quantity"] is DBNull ? 0 : Convert.ToInt32(row["quantity"]),
                        Amount = row["amount"] is DBNull ? 0m : ConnectedUser.RoundMoney(Convert.ToDecimal(row["amount"])),
                        StartDate = row["start_date"] is DBNull ? (DateTime?)null : Convert.ToDateTime(row["start_date"]),
                    });
                }
            }
            return result;
        }

        private static string Text(object value)
        {
            // DBNull and null both become an empty string, and other values are trimmed.
            return value is DBNull || value == null ? string.Empty : Convert.ToString(value).Trim();
        }
    }
}
