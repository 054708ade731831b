/*
 * Builds one SQL batch from a ReceiptSearch filter over Pos.STBILL and maps its five result sets
 * into a ReceiptSearchResult. The sets are the filtered totals, the per-employee totals, one page
 * of receipts, that page's lines grouped per article, and its payments summed per pay id. The page
 * is stored in a temp table so the line and payment queries read only those bill ids. Lines and
 * payments are attached to their receipts through a dictionary keyed by bill id; the other classes
 * are plain carriers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Filter for the member desk's receipt overview.</summary>
    public class ReceiptSearch
    {
        /// <summary>
        /// Search uses only the date part.
        /// </summary>
        public DateTime From { get; set; }
        /// <summary>
        /// Inclusive: Search filters up to midnight after this day, so From equal to To covers that
        /// whole day.
        /// </summary>
        public DateTime To { get; set; }
        /// <summary>Empty: no branch filter.</summary>
        public ICollection<int> OwnerIds { get; set; }
        /// <summary>
        /// Null or a value &lt;= 0 means no member filter.
        /// </summary>
        public int? MemberId { get; set; }
        /// <summary>
        /// Trimmed and matched as a substring, with LIKE wildcards treated as plain characters.
        /// </summary>
        public string CreatedBy { get; set; }
        /// <summary>
        /// When false, only rows with revenue = 1 are returned.
        /// </summary>
        public bool IncludeVoided { get; set; }
    }

    /// <summary>One receipt in the overview; only the requested page is loaded, with its lines.</summary>
    public class ReceiptRow
    {
        public int BillId { get; set; }
        public int OwnerId { get; set; }
        public int MemberId { get; set; }
        public string MemberName { get; set; } = String.Empty;
        public DateTime CreatedOn { get; set; }
        public string CreatedBy { get; set; } = String.Empty;
        public decimal Amount { get; set; }
        public int InvoiceId { get; set; }
        public int PosPointId { get; set; }
        /// <summary>
        /// True only when revenue is present and false.
        /// </summary>
        public bool Voided { get; set; }
        public string VoidReason { get; set; } = String.Empty;
        public List<ReceiptLine> Lines { get; } = new List<ReceiptLine>();
        /// <summary>
        /// One entry per pay id, with the amounts of that pay id summed.
        /// </summary>
        public List<(int PayId, decimal Amount)> Payments { get; } = new List<(int PayId, decimal Amount)>();
    }

    public class ReceiptLine
    {
        public int ItemId { get; set; }
        public string ItemName { get; set; } = String.Empty;
        /// <summary>
        /// Summed over the rows of the same article on the receipt.
        /// </summary>
        public int Quantity { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// The highest percentage among the grouped rows; null when all of them are null.
        /// </summary>
        public decimal? ReductionPerc { get; set; }
    }

    public class ReceiptEmployeeTotal
    {
        /// <summary>
        /// Receipts without a creator are grouped under an empty string.
        /// </summary>
        public string CreatedBy { get; set; } = String.Empty;
        public int Receipts { get; set; }
        /// <summary>
        /// Counts distinct member ids above zero, so receipts without a member add nothing.
        /// </summary>
        public int Members { get; set; }
        public decimal Amount { get; set; }
    }

    public class ReceiptSearchResult
    {
        /// <summary>
        /// Counts the whole filtered set, not just the page.
        /// </summary>
        public int Total { get; set; }
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// At most MaxEmployees entries, most receipts first, then by name.
        /// </summary>
        public List<ReceiptEmployeeTotal> ByEmployee { get; } = new List<ReceiptEmployeeTotal>();
        public List<ReceiptRow> Rows { get; } = new List<ReceiptRow>();
    }

    /// <summary>
    /// Receipt overview for the member desk: one batch for the totals, the per-employee totals, the page
    /// and only the page's lines and payments. No per-receipt lookups by the client.
    /// </summary>
    public class ReceiptOverview : BusinessObject
    {
        public const int MaxPageSize = 100;
        public const int MaxEmployees = 100;

        public ReceiptOverview(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public ReceiptSearchResult Search(ReceiptSearch aSearch, int aSkip, int aTake)
        {
            // Example: a take of 0 becomes 1, 500 becomes 100, and a negative skip becomes 0.
            aTake = Math.Min(Math.Max(aTake, 1), MaxPageSize);
            aSkip = Math.Max(0, aSkip);
            List<string> where = new List<string> { "b.created_on >= @from", "b.created_on < @to" };
            // The day after To is an exclusive bound, so any time on the To day is included.
            List<(string Name, object Value)> parameters = new List<(string Name, object Value)> { ("@from", aSearch.From.Date), ("@to", aSearch.To.Date.AddDays(1)) };
            if (aSearch.OwnerIds != null && aSearch.OwnerIds.Count > 0)
            {
                where.Add("b.owner_id IN (" + String.Join(",", aSearch.OwnerIds.Distinct()) + ")");
            }
            if (!aSearch.IncludeVoided)
            {
                where.Add("b.revenue = 1");
            }
            if (aSearch.MemberId != null && aSearch.MemberId.Value > 0)
            {
                where.Add("b.member_id = @member");
                parameters.Add(("@member", aSearch.MemberId.Value));
            }
            if (!String.IsNullOrWhiteSpace(aSearch.CreatedBy))
            {
                where.Add("b.created_by LIKE @by ESCAPE '\\'");
                // The backslash is doubled first so the escapes added after it are not doubled
                // again; "a_b%" becomes "%a\_b\%%".
                parameters.Add(("@by", "%" + aSearch.CreatedBy.Trim().Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace("[", "\\[") + "%"));
            }
            // one receipt line per article: different payment methods are separate rows of the same article
            string baseFrom = " FROM Pos.STBILL b WHERE " + String.Join(" AND ", where);
            // The mapping below reads Tables[0] to Tables[4] by position, so the order of the
            // SELECTs must stay. bill_id DESC breaks ties on created_on so paging stays stable.
            // dbo.GETNAME runs only for page rows, and lines keep booking order through
            // MIN(pos_sequence_id).
            string sql = @"
            SELECT COUNT(*) AS receipts, ISNULL(SUM(b.amount), 0) AS amount" + baseFrom + @";
            SELECT TOP " + MaxEmployees + @" ISNULL(b.created_by, '') AS created_by, COUNT(*) AS receipts,
                   COUNT(DISTINCT CASE WHEN b.member_id > 0 THEN b.member_id END) AS members, ISNULL(SUM(b.amount), 0) AS amount" + baseFrom + @"
            GROUP BY ISNULL(b.created_by, '') ORDER BY COUNT(*) DESC, ISNULL(b.created_by, '');
            SELECT b.bill_id, b.owner_id, b.member_id, dbo.GETNAME(b.member_id) AS member_name, b.created_on, b.created_by, b.amount,
                   b.invoice_id, b.pos_point_id, b.revenue, b.reason
            INTO #page" + baseFrom + @"
            ORDER BY b.created_on DESC, b.bill_id DESC
            OFFSET " + aSkip + " ROWS FETCH NEXT " + aTake + @" ROWS ONLY;
            SELECT * FROM #page ORDER BY created_on DESC, bill_id DESC;
            -- A sale paid with several methods has one row per method for the same article: one line per article here.
            SELECT p.bill_id, p.item_id, p.item_name, SUM(p.quantity) AS quantity, SUM(p.amount) AS amount, MAX(p.reduction_perc) AS reduction_perc
            FROM Member.STMEMBERPOS p WHERE p.bill_id IN (SELECT bill_id FROM #page)
            GROUP BY p.bill_id, p.item_id, p.item_name
            ORDER BY p.bill_id, MIN(p.pos_sequence_id);
            SELECT i.bill_id, i.pay_id, SUM(i.amount) AS amount
            FROM Pos.STBILLITEMS i WHERE i.bill_id IN (SELECT bill_id FROM #page)
            GROUP BY i.bill_id, i.pay_id;
            DROP TABLE #page;";
            DataSet dataSet = new DataSet();
            // SqlDataAdapter.Fill opens the closed connection itself and closes it again
            // afterwards.
            using (SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                // Sixty seconds for the whole batch.
                cmd.CommandTimeout = 60;
                foreach ((string name, object value) in parameters)
                {
                    cmd.Parameters.AddWithValue(name, value);
                }
                using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                {
                    adapter.Fill(dataSet);
                }
            }
            // An aggregate without GROUP BY always returns one row, so Rows[0] exists even when
            // nothing matches.
            ReceiptSearchResult result = new ReceiptSearchResult { Total = Convert.ToInt32(dataSet.Tables[0].Rows[0]["receipts"]), TotalAmount = ConnectedUser.RoundMoney(Convert.ToDecimal(dataSet.Tables[0].Rows[0]["amount"])) };
            foreach (DataRow row in dataSet.Tables[1].Rows)
            {
                result.ByEmployee.Add(new ReceiptEmployeeTotal { CreatedBy = Text(row["created_by"]), Receipts = Convert.ToInt32(row["receipts"]), Members = Convert.ToInt32(row["members"]), Amount = ConnectedUser.RoundMoney(Convert.ToDecimal(row["amount"])) });
            }
            // Links the line and payment rows to their receipts by bill id.
            System.Collections.Generic.Dictionary<int, ReceiptRow> byId = new System.Collections.Generic.Dictionary<int, ReceiptRow>();
            foreach (DataRow row in dataSet.Tables[2].Rows)
            {
                // Null ids and amounts become 0, and null texts become empty.
                ReceiptRow receipt = new ReceiptRow { BillId = Convert.ToInt32(row["bill_id"]), OwnerId = row["owner_id"] is DBNull ? 0 : Convert.ToInt32(row["owner_id"]), MemberId = row["member_id"] is DBNull ? 0 : Convert.ToInt32(row["member_id"]), MemberName = Text(row["member_name"]), CreatedOn = Convert.ToDateTime(row["created_on"]), CreatedBy = Text(row["created_by"]), Amount = row["amount"] is DBNull ? decimal.Zero : ConnectedUser.RoundMoney(Convert.ToDecimal(row["amount"])), InvoiceId = row["invoice_id"] is DBNull ? 0 : Convert.ToInt32(row["invoice_id"]), PosPointId = row["pos_point_id"] is DBNull ? 0 : Convert.ToInt32(row["pos_point_id"]), Voided = !(row["revenue"] is DBNull) && !Convert.ToBoolean(row["revenue"]), VoidReason = Text(row["reason"]) };
                byId[receipt.BillId] = receipt;
                result.Rows.Add(receipt);
            }
            foreach (DataRow row in dataSet.Tables[3].Rows)
            {
                // Lines are added in the batch's order, which is booking order within a receipt.
                if (byId.TryGetValue(Convert.ToInt32(row["bill_id"]), out ReceiptRow receipt))
                {
                    receipt.Lines.Add(new ReceiptLine { ItemId = row["item_id"] is DBNull ? 0 : Convert.ToInt32(row["item_id"]), ItemName = Text(row["item_name"]), Quantity = row["quantity"] is DBNull ? 0 : Convert.ToInt32(row["quantity"]), Amount = row["amount"] is DBNull ? decimal.Zero : ConnectedUser.RoundMoney(Convert.ToDecimal(row["amount"])), ReductionPerc = row["reduction_perc"] is DBNull ? (decimal?)null : Convert.ToDecimal(row["reduction_perc"]) });
                }
            }
            foreach (DataRow row in dataSet.Tables[4].Rows)
            {
                if (byId.TryGetValue(Convert.ToInt32(row["bill_id"]), out ReceiptRow receipt))
                {
                    receipt.Payments.Add((row["pay_id"] is DBNull ? 0 : Convert.ToInt32(row["pay_id"]), row["amount"] is DBNull ? decimal.Zero : ConnectedUser.RoundMoney(Convert.ToDecimal(row["amount"]))));
                }
            }
            return result;
        }

        private static string Text(object aValue)
        {
            // Null and DBNull give an empty string; any other value is converted and trimmed.
            return aValue is DBNull || aValue == null ? String.Empty : Convert.ToString(aValue).Trim();
        }
    }
}
