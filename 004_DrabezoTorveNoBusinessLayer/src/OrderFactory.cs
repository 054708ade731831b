/*
 * Creates orders, finds them by guid, id or payment id, and works on sets of orders: batch
 * cancellation, id navigation and global search. Add inserts a CREATED order, reads the new id
 * back as the member's last order, and loads it through the id-based Order constructor. The
 * single-order lookups wrap the first returned row, or return null instead of throwing. Navigation
 * methods return 0 when no neighbouring id exists.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.BusinessLayer.Order;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class OrderFactory : BusinessObject
    {
        public OrderFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Inserts with status CREATED and created_on set to Now. It then reads the member's last
        /// order id on the same connection and loads it, returning null when no id comes back.
        /// </summary>
        public Order Add(int aMemberId, int aOwnerId, string aPaymentId, string aCreatedBy, string aMemo = "", string aSource = "")
        {
            using (var lCon = ConnectedUser.GetConnection())
            {
                DLOrders.InsertNewOrder(lCon,
                                        aMemberId,
                                        0,
                                        aOwnerId,
                                        aPaymentId,
                                        Now,
                                        aCreatedBy,
                                        OrderStatus.CREATED.ToString(),
                                        aMemo,
                                        aSource);
                int? lNewOrderId = DLOrders.SelectLastOrderId(lCon, aMemberId);
                if (lNewOrderId.HasValue)
                {
                    return new Order(ConnectedUser, lNewOrderId.Value);
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null when nothing matches, unlike the id-based Order constructor, which throws.
        /// </summary>
        public Order FindByGuid(Guid aGUID)
        {
            using (STORDERTableAdapter lAdap = TableAdapters.OrderTableAdapter)
            {
                STORDERDataTable lTab = lAdap.GetDataByGuid(aGUID);
                if (lTab.Rows.Count > 0)
                {
                    return new Order(ConnectedUser, (STORDERRow)lTab.Rows[0]);
                }
            }
            return null;
        }
        public Order FindByOrderId(int aId)
        {
            using (STORDERTableAdapter lAdap = TableAdapters.OrderTableAdapter)
            {
                STORDERDataTable lTab = lAdap.GetDataBy1(aId);
                if (lTab.Rows.Count > 0)
                {
                    return new Order(ConnectedUser, (STORDERRow)lTab.Rows[0]);
                }
            }
            return null;
        }

        public Order FindByPaymentId(string aId)
        {
            using (STORDERTableAdapter lAdap = TableAdapters.OrderTableAdapter)
            {
                STORDERDataTable lTab = lAdap.GetDataByPaymentId(aId);
                if (lTab.Rows.Count > 0)
                {
                    return new Order(ConnectedUser, (STORDERRow)lTab.Rows[0]);
                }
            }
            return null;
        }

        /// <summary>
        /// Dataset constraint checks are turned off before the fill so the table accepts the query
        /// result without enforcing them. Each row is then reloaded by id and cancelled one by one,
        /// so an exception on one order leaves the remaining orders uncancelled.
        /// </summary>
        public void ProcessToBeCancelledOrders()
        {
            DLPos lPosData = new DLPos() { EnforceConstraints = false };
            using (STORDERTableAdapter lAdap = ConnectedUser.TableAdapters.OrderTableAdapter)
            {
                lAdap.FillByToBeCancelledMollieOrders(lPosData.STORDER);
            }
            foreach (STORDERRow lRow in lPosData.STORDER)
            {
                Order lOrder = new Order(ConnectedUser, lRow.order_id);
                lOrder.SetCancelled();
            }
        }
        /// <summary>
        /// Returns 0 when there are no orders.
        /// </summary>
        public int GetMaxId()
        {
            int? lResult = null;

            using (var lCon = ConnectedUser.GetConnection())
            {
                lResult = DLOrders.SelectMaxOrderId(lCon);
            }

            if (lResult.HasValue)
            {
                return lResult.Value;
            }
            return 0;
        }

        /// <summary>
        /// Returns the highest id plus one (a maximum of 57 gives 58), or 1 when there are no
        /// orders; the number is computed, not reserved.
        /// </summary>
        public int GetNextId()
        {
            int? lResult = null;
            using (var lCon = ConnectedUser.GetConnection())
            {
                lResult = DLOrders.SelectMaxOrderId(lCon);
            }
            if (!lResult.HasValue)
            {
                return 1;
            }
            return lResult.Value + 1;
        }

        /// <summary>
        /// Passing 0 returns the smallest order id, to start navigation; any other value returns
        /// the following id according to SelectNextId. It returns 0 when there is no such id.
        /// </summary>
        public int GetNextId(int orderId)
        {
            int? lResult = null;

            if (orderId == 0)
            {
                using (var lCon = ConnectedUser.GetConnection())
                {
                    lResult = DLOrders.SelectMinOrderId(lCon);
                }
            }
            else
            {
                using (var lCon = ConnectedUser.GetConnection())
                {
                    lResult = DLOrders.SelectNextId(lCon, orderId);
                }
            }

            if (lResult.HasValue)
            {
                return lResult.Value;
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 when there is no earlier id.
        /// </summary>
        public int GetPreviousId(int orderId)
        {
            int? lResult;
            using (var lCon = ConnectedUser.GetConnection())
            {
                lResult = DLOrders.SelectPreviousId(lCon, orderId);
            }

            if (lResult.HasValue)
            {
                return lResult.Value;
            }
            return 0;
        }

        /// <summary>
        /// Orders matched by guid, payment id or order id, and by member id.
        /// </summary>
        public List<SearchHit> SearchForGlobal(string aQuery, IReadOnlyCollection<int> aMemberIds, int aLimit)
        {
            List<SearchHit> lHits = new List<SearchHit>();
            List<string> lParts = new List<string>();

            // Single quotes are doubled so the text can sit inside SQL literals, turning O'Brien
            // into O''Brien. An empty or blank query adds no text conditions.
            string lRaw = string.IsNullOrWhiteSpace(aQuery) ? "" : aQuery.Trim().Replace("'", "''");

            if (lRaw.Length > 0)
            {
                // The guid is turned into text for a substring match. Payment ids are compared
                // without regard to case or accents.
                lParts.Add("CONVERT(varchar(36), Guid) LIKE '%" + lRaw + "%'");
                lParts.Add("payment_id COLLATE Latin1_General_CI_AI LIKE '%" + lRaw + "%' COLLATE Latin1_General_CI_AI");
                int lOrderId;
                // The number is parsed from the trimmed original query, so the input "1234"
                // matches guid text, payment id text and also order_id = 1234.
                if (int.TryParse(aQuery.Trim(), out lOrderId))
                {
                    lParts.Add("order_id = " + lOrderId.ToString());
                }
            }

            if (aMemberIds != null && aMemberIds.Count > 0)
            {
                lParts.Add("member_id IN (" + string.Join(",", aMemberIds) + ")");
            }

            // With neither query text nor member ids there is nothing to match, so no query runs.
            if (lParts.Count == 0)
            {
                return lHits;
            }

            string lWhere = "(" + string.Join(" OR ", lParts) + ")";

            using (DLOrderSearch lAdap = new DLOrderSearch(ConnectedUser.ConnectionString))
            {
                DLPos.STORDERDataTable lTab = new DLPos.STORDERDataTable();
                // All conditions are joined with OR. The limit goes to the fill and is also
                // checked in the loop below.
                lAdap.FillByParms("WHERE 1 = 1 AND " + lWhere + " ORDER BY order_id DESC", ref lTab, aLimit);
                foreach (DLPos.STORDERRow lRow in lTab)
                {
                    if (lHits.Count >= aLimit)
                    {
                        break;
                    }
                    // The title is the full name, or "Order #id" when there is no name; in the
                    // named case the order number moves into the subtitle instead. For an order
                    // with no name, 150.5 and PAID, this gives the title "Order #42" and the
                    // subtitle "<date> · 150.50 · PAID".
                    string lName = lRow.IsfullnameNull() ? "" : lRow.fullname.Trim();
                    List<string> lDetails = new List<string>();
                    if (lName.Length > 0)
                    {
                        lDetails.Add("Order #" + lRow.order_id.ToString());
                    }
                    lDetails.Add(lRow.created_on.ToString("dd/MM/yyyy"));
                    if (!lRow.Istotal_amountNull())
                    {
                        lDetails.Add(lRow.total_amount.ToString("0.00"));
                    }
                    if (!lRow.Isorder_statusNull() && lRow.order_status.Trim().Length > 0)
                    {
                        lDetails.Add(lRow.order_status.Trim());
                    }
                    lHits.Add(new SearchHit { Id = lRow.order_id.ToString(), Title = lName.Length > 0 ? lName : "Order #" + lRow.order_id.ToString(), Subtitle = string.Join(" · ", lDetails) });
                }
                return lHits;
            }
        }
    }
}
