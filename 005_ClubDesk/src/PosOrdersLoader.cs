/*
 * Loads the current club's online orders from the last given number of hours by building an Orders
 * query for the user, the club id, the hours and a fixed channel key. Each order becomes an
 * OrderModel with its board column, table label and item lines. The member name and the lines are
 * each read inside their own catch, so a failure there yields "Online" or fewer lines, but the
 * order is still added.
 */
using System.Collections.Generic;

using Drabezo.TorveNo.BusinessLayer;
using Club_Desk;

namespace Club_Desk
{
    // Online-bestellingen via de BusinessLayer: de TABLEBOOKER-orders van de club uit de
    // laatste uren (standaard 24).
    internal static class PosOrdersLoader
    {
        public static List<OrderModel> LoadWebOrders(ConnectedUser cu, int hours = 24)
        {
            DebugLog.Method("hours " + hours, "LoadWebOrders", DebugLog.Here());    // makkelijk op te sporen
            var outOrders = new List<OrderModel>();
            if (cu == null) return outOrders;

            // Without a current club the id passed to Orders is 0.
            int ownerId = cu.CurrentClub?.Id ?? 0;
            var orders = new Orders(cu, ownerId, hours, "TABLEBOOKER");
            foreach (var o in orders.Items)
            {
                var m = new OrderModel
                {
                    Id = o.Id,
                    StatusRaw = o.Status,
                    Col       = OrderVm.ColumnFor(o.Status),
                    Channel   = "Online",
                    PayMethod = o.PaymentMethod,
                    Amount    = o.Amount,
                    CreatedOn = o.CreatedOn,
                    TableLabel= o.TableId.HasValue ? "Tafel " + o.TableId.Value : "",
                    Bl        = o,
                };
                // A MemberId of 0, or any failure while reading the member, shows "Online".
                try { m.Who = o.MemberId > 0 ? o.Member.FullName : "Online"; }
                catch { m.Who = "Online"; }
                try
                {
                    // Lines added before a failure stay on the order; the empty catch only stops
                    // the remaining lines.
                    foreach (var it in o.Items)
                    {
                        m.Lines.Add(new OrderLine {
                            Name  = string.IsNullOrWhiteSpace(it.Description) ? "#" + it.ItemId : it.Description,
                            Qty   = it.Quantity,
                            Price = it.TotalAmount
                        });
                    }
                }
                catch { }
                outOrders.Add(m);
            }
            return outOrders;
        }
    }
}
