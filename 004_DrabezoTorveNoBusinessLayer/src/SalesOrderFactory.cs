/*
 * Creates sales orders, looks them up and works out their ids, using the connected user's table
 * adapters and connections. Add inserts a row and then logs that the order was created. The query
 * methods build a SQL WHERE text and hand it to DLSalesorderSearch, which fills an STSALESORDER
 * table that is returned or wrapped as SalesOrder objects. The id helpers read an owner's first,
 * last, next or previous order id and return 0 when the database gives none. Each method opens and
 * disposes its own adapter or connection, so ConnectedUser is the only state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesOrderFactory:BusinessObject
    {
        public SalesOrderFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Add a new salesorder
        /// </summary>
        public SalesOrder Add(int id, int aMemberId, DateTime date, int aOwnerId, string aCreatedBy, string aMemo="", string email="", string reference="", decimal? aTotal=0, int? aOriginId=null)
        {
            // When no origin is passed, the origin flagged as default in the user's
            // SalesOrderOrigins is used. If no origin is flagged, GetDefault returns null and the
            // ?. operator leaves originId null.
            int? originId = aOriginId ?? ConnectedUser.SalesOrderOrigins.GetDefault?.Id;

            using (var adapter = TableAdapters.SalesOrderTableAdapter)
            {
                // The id is not generated here; the caller passes it in. The remaining arguments
                // are matched to columns by position, including a new Guid and the current time
                // for several timestamp columns, so their order must follow the adapter's Insert
                // signature.
                adapter.Insert(id, 1, aMemberId, aTotal, aOwnerId,
                    Guid.NewGuid(), date, null, Now, Now, aCreatedBy, null, null, 1, aMemo, email, reference, originId, Now);
            }

            // The order object is built from the id only after the insert has run and its adapter
            // has been disposed.
            var salesOrder = new SalesOrder(ConnectedUser, id);
            // A Created entry is logged under the creator's name, with empty old and new values.
            salesOrder.AddLogging(aCreatedBy, "Created", string.Empty, string.Empty);
            return salesOrder;

        }

        /// <summary>
        /// Returns true when the adapter's lookup for this id yields at least one row; GetNextId
        /// uses it to see whether a candidate id is already taken.
        /// </summary>
        public bool ExistsId(int id)
        {
            using (var adapter = TableAdapters.SalesOrderTableAdapter)
            {
                if (adapter.GetData(id).Rows.Count == 0) return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts only text made of digits, commas, spaces and parentheses, such as 5 or (1, 2,
        /// 3), so the value can be written straight into the SQL text for a single value or an IN
        /// list. Null, empty or all-space text is rejected.
        /// </summary>
        private static bool IsNumericFilterValue(string aValue)
        {
            return !string.IsNullOrWhiteSpace(aValue) && aValue.All(c => char.IsDigit(c) || c == ',' || c == ' ' || c == '(' || c == ')');
        }

        /// <summary>
        /// Returns null without querying when the employee is not allowed POS sales orders.
        /// Otherwise each recognised filter key appends one AND condition to the WHERE text,
        /// unknown keys add nothing, and a null filter list leaves only the 1 = 1 condition.
        /// </summary>
        public DLPos.STSALESORDERDataTable? GetDataByQuery(Club club, Employee employee, List<FilterKeyValueOperator>? aFilters, bool descending = false)
        {
            if (!employee.AllowPosSalesOrders) return null;

            using (var conn = ConnectedUser.GetConnection())
            {
                using (var adapter = new DLSalesorderSearch(conn))
                {
                    string aStringFilter = $@" 1 = 1";
                    // Starting with WHERE 1 = 1 lets every filter add its condition with a leading
                    // AND, whether or not another condition came before it.
                    string aStringOrder = $@"WHERE {aStringFilter}";

                    if (aFilters != null)
                    {
                        foreach (var aFilter in aFilters)
                        {
                            if (aFilter.Key == "CREATEDONFROM")
                            {
                                // With a null date no continue runs, so the filter drops to the
                                // checks below; none of them match this key, so nothing is added.
                                if (aFilter.ValueDate != null)
                                {
                                    // Dates go in as adapter parameters rather than as text. The
                                    // from and to bounds use different names, @created_on1 and
                                    // @created_on2, so both can apply in one query. CONVERT(date,
                                    // ...) drops the time part, so the comparison is by day.
                                    adapter.AddCreatedOnParameter(aFilter.ValueDate.Value);
                                    aStringOrder = aStringOrder + $" AND CONVERT(date, created_on)  {aFilter.GetOperator} @created_on1";
                                    continue;
                                }
                            }
                            else if (aFilter.Key == "CREATEDONTO")
                            {
                                if (aFilter.ValueDate != null)
                                {
                                    adapter.AddCreatedOnParameter2(aFilter.ValueDate.Value);
                                    aStringOrder = aStringOrder + $" AND CONVERT(date, created_on)  {aFilter.GetOperator} @created_on2";
                                    continue;
                                }
                            }
                            else if (aFilter.Key == "CUSTOMER")
                            {
                                // Matches any part of the name that GETNAME returns for the
                                // member, ignoring case and accents through the CI_AI collation.
                                // Quotes are doubled so the value stays inside the SQL literal. An
                                // empty value gives LIKE '%%', which matches every non-null name.
                                aStringOrder = aStringOrder + $" AND ([dbo].[GETNAME](member_id) COLLATE Latin1_General_CI_AI Like '%{aFilter.GetFilterValueString.Trim().Replace("'", "''")}%' COLLATE Latin1_General_CI_AI) ";
                                continue;

                            }
                            else if (aFilter.Key == "OWNERID")
                            {
                                // The owner value is written into the SQL as plain text, so it is
                                // used only when IsNumericFilterValue accepts it; otherwise the
                                // filter is dropped.
                                if (IsNumericFilterValue(aFilter.GetFilterValueString))
                                {
                                    aStringOrder = aStringOrder + $" AND OWNER_ID {aFilter.GetOperator} {aFilter.GetFilterValueString}";
                                }
                                continue;
                            }
                            else if (aFilter.Key == "MEMBERID")
                            {
                                // An integer member id is written directly. When ValueInteger is
                                // null, the filter falls through to the text check below.
                                if (aFilter.ValueInteger != null)
                                {
                                    aStringOrder += $" AND member_id {aFilter.GetOperator} {aFilter.ValueInteger}";
                                    continue;
                                }
                            }

                            // Handles a member value given as text, for example 12, 15 with an In
                            // operator. It is wrapped in parentheses so that it fits an IN list.
                            if (aFilter.Key == "MEMBERID" && aFilter.GetFilterValueString.Length > 0 && IsNumericFilterValue(aFilter.GetFilterValueString))
                            {
                                aStringOrder = aStringOrder + $" AND member_id {aFilter.GetOperator} ({aFilter.GetFilterValueString})";
                                continue;
                            }
                            if (aFilter.Key == "ORDERID")
                            {
                                // As with OWNERID, text that is not numeric drops the filter.
                                if (IsNumericFilterValue(aFilter.GetFilterValueString))
                                {
                                    aStringOrder = aStringOrder + $" AND SALESORDER_ID {aFilter.GetOperator} {aFilter.GetFilterValueString}";
                                }
                                continue;
                            }
                            else if (aFilter.Key == "STATUS" && (aFilter.Operator == FilterOperatorType.In || aFilter.Operator == FilterOperatorType.NotIn))
                            {
                                // For In and NotIn, outer parentheses and spaces are trimmed, the
                                // value is split on commas, and every part that is not an integer
                                // is discarded. For example, (1, x, 3) yields 1,3. If nothing
                                // numeric remains, no status condition is added.
                                var statusIds = (aFilter.Value ?? string.Empty)
                                    .Trim('(', ')', ' ')
                                    .Split(',')
                                    .Select(s => int.TryParse(s.Trim(), out int v) ? (int?)v : (int?)null)
                                    .Where(n => n != null)
                                    .ToList();
                                if (statusIds.Count > 0)
                                {
                                    aStringOrder += $" AND order_status_id {aFilter.GetOperator} ({string.Join(",", statusIds)})";
                                }
                            }
                            else if (aFilter.Key == "STATUS")
                            {
                                // Any other operator compares order_status_id with the value as a
                                // quoted literal, with quotes doubled. A null Value gives an empty
                                // literal.
                                aStringOrder = aStringOrder + $" AND order_status_id {aFilter.GetOperator} '{aFilter.Value?.Replace("'", "''")}'";
                                continue;
                            }
                            else if (aFilter.Key == "CREATEDBY")
                            {
                                // The same case- and accent-insensitive partial match as CUSTOMER,
                                // applied to the created_by column.
                                aStringOrder = aStringOrder + $" AND (created_by COLLATE Latin1_General_CI_AI Like '%{aFilter.GetFilterValueString.Trim().Replace("'", "''")}%' COLLATE Latin1_General_CI_AI) ";
                                continue;
                            }
                            else if (aFilter.Key == "TOTALAMOUNT")
                            {
                                // The amount is passed as the @totalamount parameter; a filter
                                // without a decimal value adds nothing.
                                if (aFilter.ValueDecimal != null)
                                {
                                    adapter.AddTotalAmountParameter(aFilter.ValueDecimal.Value);
                                    aStringOrder += $@" AND total_amount {aFilter.GetOperator} @totalamount";
                                }
                            }
                        }
                    }

                    var vRow = new DLPos.STSALESORDERDataTable();
                    // The finished WHERE text goes to FillByParms, which fills vRow through the
                    // ref argument.
                    adapter.FillByParms(aStringOrder, ref vRow, 0, "", 0, 1);

                    return vRow;
                }
            }
        }

        /// <summary>
        /// Fetches orders newest first by salesorder_id. aFilter is appended as raw SQL after AND,
        /// so it must already be a complete condition. The limit, column list and paging values are
        /// passed unchanged to FillByParms.
        /// </summary>
        public DLPos.STSALESORDERDataTable GetSalesOrderByPagination(string aFilter, int aLimit = 0, string aColumns = "", int aPageSize = 0, int aPageNumber = 0)
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                using (var adapter = new DLSalesorderSearch(conn))
                {
                    var rowResult = new Drabezo.TorveNo.DataLayer.DLPos.STSALESORDERDataTable();
                    var stringOrder = "WHERE 1 = 1 ";
                    var orderByString = "";
                    if (!string.IsNullOrEmpty(aFilter) && aFilter.Length > 0)
                    {
                        stringOrder += $@" AND {aFilter}";
                    }

                    orderByString = $@" ORDER BY salesorder_id desc";

                    adapter.FillByParms(stringOrder + orderByString, ref rowResult, aLimit, aColumns, aPageSize, aPageNumber);
                    return rowResult;
                }
            }
        }

        /// <summary>
        /// Counts the orders that match aFilter. Unlike GetSalesOrderByPagination, the filter is
        /// used as the whole WHERE condition with no 1 = 1 in front. A null or empty filter passes
        /// an empty clause, so no condition is applied.
        /// </summary>
        public int GetSalesOrderCount(string aFilter)
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                using (var adapter = new DLSalesorderSearch(conn))
                {
                    var stringOrder = string.Empty;
                    if (!string.IsNullOrEmpty(aFilter))
                    {
                        stringOrder += $@"WHERE {aFilter}";
                    }

                    return adapter.CountByParms(stringOrder);
                }
            }
        }

        /// <summary>
        /// Wraps every order row of one member as a SalesOrder, and returns an empty list when no
        /// row matches. A null memberId adds no member condition, so rows for all members come
        /// back.
        /// </summary>
        public List<SalesOrder> GetSaleDataByMemberId(int? memberId)
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                using (var adapter = new DLSalesorderSearch(conn))
                {
                    string aStringFilter = $@" 1 = 1";
                    string aStringOrder = $@"WHERE {aStringFilter}";

                    if (memberId != null)
                    {
                            aStringOrder += $" AND member_id = {memberId}";
                    }

                    DLPos.STSALESORDERDataTable vRow = new DLPos.STSALESORDERDataTable();
                    adapter.FillByParms(aStringOrder, ref vRow, 0, "", 0, 1);

                    var aSalesOrders = new List<SalesOrder>();
                    if (vRow != null)
                    {
                        foreach (var row in vRow)
                        {
                            aSalesOrders.Add(new SalesOrder(ConnectedUser, row));
                        }
                    }
                    return aSalesOrders;
                }
            }
        }

        /// <summary>
        /// Returns the owner's last order id as read by SelectLastOrderId, or 0 when the database
        /// returns none.
        /// </summary>
        public int GetMaxId(int ownerId)
        {

            int? aReturnId;
            using (var conn = ConnectedUser.GetConnection())
            {
                aReturnId = (int?)DLSalesOrders.SelectLastOrderId(conn, ownerId);
                if (aReturnId != null)
                {
                    return (int)aReturnId;
                }
                return 0;

            }

        }
        /// <summary>
        /// Works like GetMaxId but reads the owner's first order id; 0 again means the owner has no
        /// order.
        /// </summary>
        public int GetMinId(int ownerId)
        {
            int? aReturnId;
            using (var conn = ConnectedUser.GetConnection())
            {
                aReturnId = (int?)DLSalesOrders.SelectFirstSalesorderId(conn, ownerId);
                return aReturnId == null ? 0 : (int)aReturnId;
            }
        }

        /// <summary>
        /// Works out the id for a new order from the last order id, read with owner 0, and today's
        /// year and month. Because format is YYYY, which is neither N nor contains a brace, the
        /// outcome is decided by the year-month block when a last id exists and by the yearly block
        /// when none does.
        /// </summary>
        public int GetNextId()
        {
            int result;
            string format = "YYYY";
            using (var conn = ConnectedUser.GetConnection())
            {
                int? lastId = (int?)DLSalesOrders.SelectLastOrderId(conn, 0);
                if (lastId != null || format.Contains("{"))
                {
                    if (format == "N")
                    {
                        result = lastId.Value + 1;
                    }
                    else if (format.Contains("{"))
                    {
                        int counterWidth = 4;
                        if (format.Contains("{1:D"))
                        {
                            int widthStart = format.IndexOf("{1:D") + 4;
                            int widthEnd = widthStart;
                            while (widthEnd < format.Length && char.IsDigit(format[widthEnd])) { widthEnd++; }
                            counterWidth = Convert.ToInt32(format.Substring(widthStart, widthEnd - widthStart));
                            string prefixForLike = string.Concat(string.Format(format, ConnectedUser.Now, ""), new string('_', counterWidth));
                            lastId = (int?)DLSalesOrders.SelectMaxSalesOrderIdFilter(conn, prefixForLike);
                        }
                        else
                        {
                            lastId = (int?)DLSalesOrders.SelectMaxSalesOrderIdFilter(conn, $@"{string.Format(format, ConnectedUser.Now, "0")}%");
                        }
                        int intToSet;
                        if (lastId == null)
                        {
                            intToSet = 1;
                        }
                        else
                        {
                            var lastIdString = Convert.ToString(lastId.Value);
                            if (lastIdString.Length > counterWidth)
                            {
                                lastIdString = lastIdString.Substring(lastIdString.Length - counterWidth);
                            }
                            intToSet = Convert.ToInt32(lastIdString) + 1;
                        }
                        if (Convert.ToString(intToSet).Length > counterWidth)
                        {
                            throw new Exception(string.Format("SalesOrder counter {0} no longer fits the configured width of {1} digits (format {2}). Widen the salesorder number format.", intToSet, counterWidth, format));
                        }
                        string idToSet = intToSet.ToString();
                        string stringResult = string.Format(format, ConnectedUser.Now, idToSet.PadLeft(counterWidth, '0'));
                        var idResult = Convert.ToInt64(stringResult);
                        if (idResult <= int.MaxValue)
                        {
                            result = Convert.ToInt32(stringResult);
                        }
                        else
                        {
                            throw new Exception(string.Format($@"SalesOrderId {idResult} cannot be bigger than {int.MaxValue}"));
                        }
                    }
                    else
                    {
                        // yearMonth is the four-digit year followed by the two-digit month, so
                        // month 3 becomes 03. If the last id already starts with it, the result is
                        // one more than the last id; for example, a last id ending in 0042 gives
                        // one ending in 0043.
                        string yearMonth = $@"{DateTime.Today.Year}{DateTime.Today.Month.ToString("00")}";

                        if (lastId.ToString().StartsWith(yearMonth))
                        {
                            result = lastId.Value + 1;
                        }
                        else
                        {
                            // Otherwise the month starts at its yearMonth followed by 0001. If
                            // that id is taken, the highest id matching yearMonth plus four
                            // single-character LIKE wildcards is read, and the result is one more
                            // than that.
                            int counter = Convert.ToInt32(string.Format($@"{yearMonth}0001"));
                            if (ExistsId(counter))
                            {
                                var counterId = (int?)DLSalesOrders.SelectMaxSalesOrderIdFilter(conn, $@"{DateTime.Today.Year}{DateTime.Today.Month.ToString("00")}____");
                                if (counterId != null) counter = counterId.Value + 1;
                            }
                            result = counter;
                        }
                    }

                }
                else
                {
                    if (format == "N")
                    {
                        result = 1;
                    }
                    else
                    {
                        // With no last id, the counter starts at the year followed by 000001. If
                        // that id exists, the highest id matching the year plus six
                        // single-character wildcards is read, and the result is one more than
                        // that.
                        int counter = Convert.ToInt32($@"{DateTime.Today.Year}000001");
                        if (ExistsId(counter))
                        {
                            var counterId = (int?)DLSalesOrders.SelectMaxSalesOrderIdFilter(conn, $@"{DateTime.Today.Year}______");
                            if (counterId != null) counter = counterId.Value + 1;
                        }
                        result = counter;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the owner's id that follows orderId. An orderId of 0 stands for no current
        /// order, so the owner's first id is returned instead. Returns 0 when there is no such id.
        /// </summary>
        public int SelectNextId(int ownerId, int orderId)
        {
            int? aReturnId;
            if (orderId == 0)
            {
                using (var conn = ConnectedUser.GetConnection())
                {
                    aReturnId = (int?)DLSalesOrders.SelectFirstSalesorderId(conn, ownerId);
                }
            }
            else
            {
                using (var conn = ConnectedUser.GetConnection())
                {
                    aReturnId = (int?)DLSalesOrders.SelectNextId(conn, ownerId, orderId);
                }
            }
            return aReturnId == null ? 0 : (int)aReturnId;
        }

        /// <summary>
        /// Returns the owner's id that comes before orderId, or 0 when there is none.
        /// </summary>
        public int GetPreviousId(int ownerId, int orderId)
        {
            int? aReturnId;
            using (var conn = ConnectedUser.GetConnection())
            {
                aReturnId = (int?)DLSalesOrders.SelectPreviousId(conn, ownerId, orderId);
                return aReturnId == null ? 0 : (int)aReturnId;
            }

        }
    }
}
