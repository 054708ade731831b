/*
 * Holds the data and card models for the order kanban. OrderModel is the plain order, with its raw
 * status, its column id and an optional backing business order. OrderVm turns one OrderModel plus
 * a reference time into ready-to-bind text and flags, all computed once in the constructor.
 * ColumnFor and StatusText map a raw status, ignoring case, to a column id and a translated label.
 * KanbanColumn holds the cards of one column together with a count that raises change
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Club_Desk
{
    // =============================================================
    //  ORDERS  — kanban van online-/balie-webshop-orders
    // =============================================================

    /// <summary>
    /// Eén orderregel.
    /// </summary>
    public class OrderLine
    {
        public string Name { get; set; }
        public int Qty { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// View-agnostische order, gevuld óf vanuit echte webshop-orders (PosOrdersLoader)
    /// óf vanuit SampleData.WebOrders().
    /// </summary>
    public class OrderModel
    {
        public int Id { get; set; }
        /// <summary>
        /// Lines starts as an empty list, so OrderVm can sum and project the lines without a null
        /// check.
        /// </summary>
        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();

        // Ruwe status-tekst ("PAID", "Created", "CANCELLED", …)
        public string StatusRaw { get; set; }

        // Kolom: "paid" / "open" / "cancelled" (genormaliseerd uit StatusRaw)
        public string Col { get; set; }

        public string Who { get; set; }          // klantnaam of "Online"
        public string Channel { get; set; }      // "Online" of "Balie"
        public string TableLabel { get; set; }   // bv. "Tafel t3" (alleen Balie)
        public string PayMethod { get; set; }    // bv. "Bancontact"
        public decimal Amount { get; set; }
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Backing BLL Order; gebruikt voor "markeer betaald"/"annuleer".
        /// </summary>
        public Drabezo.TorveNo.BusinessLayer.Order Bl { get; set; }
    }

    /// <summary>
    /// Badge per orderregel.
    /// </summary>
    public class OrderBadgeVm
    {
        public string Label { get; set; }
        public bool Done { get; set; }
    }

    /// <summary>
    /// View-model van één kanban-kaart — alle formattering/labels gepreformatteerd.
    /// </summary>
    public class OrderVm
    {
        public OrderModel Order { get; }

        public OrderVm(OrderModel o, DateTime now)
        {
            Order = o;
            // An empty channel or customer falls back to Online, and a null table label becomes
            // empty, so HasTable is false.
            Channel = string.IsNullOrWhiteSpace(o.Channel) ? "Online" : o.Channel;
            TableLabel = o.TableLabel ?? "";
            HasTable = !string.IsNullOrWhiteSpace(TableLabel);

            OrderNoFmt = "#" + o.Id;
            string tijd = o.CreatedOn.ToString("HH:mm");
            // Example: order 42 created at 09:05 and paid by Bancontact gives "#42 · 09:05 ·
            // Bancontact"; with no payment method the last part is left off.
            SubLine = OrderNoFmt + " · " + tijd + (string.IsNullOrWhiteSpace(o.PayMethod) ? "" : " · " + o.PayMethod);

            // Age is truncated to whole minutes and floored at zero, so 14.9 minutes gives 14 and
            // orders dated after now show 0.
            int age = (int)Math.Max(0, (now - o.CreatedOn).TotalMinutes);
            // Open orders are ok below 15 minutes, warn from 15 and late from 30; for example, 22
            // minutes gives warn.
            Elapsed = Club_Desk.Elapsed.Format(age);
            // Alleen openstaande orders krijgen ok/warn/late
            Lateness = o.Col == "open"
                ? (age >= 30 ? "late" : age >= 15 ? "warn" : "ok")
                : "ok";

            Who = string.IsNullOrWhiteSpace(o.Who) ? "Online" : o.Who;
            AmountFmt = Currency.Fmt(o.Amount);

            // Each line counts as at least one item, so quantities 2, 0 and 1 give "4 items".
            int total = o.Lines.Sum(l => Math.Max(1, l.Qty));
            CountLabel = total + (total == 1 ? " item" : " items");

            // A badge prefixes the quantity only when it is above 1, as in "3× Cola", and Done is
            // left false.
            Badges = new ObservableCollection<OrderBadgeVm>(o.Lines.Select(l => new OrderBadgeVm
            {
                Label = (l.Qty > 1 ? l.Qty + "× " : "") + l.Name
            }));

            // These flags follow Col, while StatusLabel follows StatusRaw. A Col outside the three
            // ids leaves all three flags false.
            IsOpen      = o.Col == "open";
            IsPaid      = o.Col == "paid";
            IsCancelled = o.Col == "cancelled";

            StatusLabel = StatusText(o.StatusRaw);
        }

        public string Channel { get; }
        public string TableLabel { get; }
        public bool HasTable { get; }
        public string OrderNoFmt { get; }
        public string SubLine { get; }
        public string Elapsed { get; }
        public string Lateness { get; }
        public string Who { get; }
        public string AmountFmt { get; }
        public string CountLabel { get; }
        public ObservableCollection<OrderBadgeVm> Badges { get; }

        public bool IsOpen { get; }
        public bool IsPaid { get; }
        public bool IsCancelled { get; }
        public string StatusLabel { get; }

        /// <summary>Ruwe status → kanban-kolom-id.</summary>
        public static string ColumnFor(string statusRaw)
        {
            // Matching ignores case and treats null as empty. Any status not listed, including
            // Created and the waiting states, goes to the open column.
            switch ((statusRaw ?? "").ToUpperInvariant())
            {
                case "PAID":
                    return "paid";
                case "CANCELLED":
                case "FAILED":
                case "EXPIRED":
                case "ERROR":
                    return "cancelled";
                default:
                    return "open";
            }
        }

        /// <summary>Ruwe status → leesbaar label.</summary>
        public static string StatusText(string statusRaw)
        {
            // Unknown or null statuses get the generic open label.
            switch ((statusRaw ?? "").ToUpperInvariant())
            {
                case "PAID":                return T.Get("CHKPAYED");
                case "CANCELLED":           return T.Get("LBLCANCELLED");
                case "FAILED":              return T.Get("lblFailedShort");
                case "EXPIRED":             return T.Get("lblExpired");
                case "ERROR":               return T.Get("lblError");
                case "PAYATRECEPTION":      return T.Get("msgPayAtRegister");
                case "WAITINGFORPAYMENT":   return T.Get("msgWaitingForPayment");
                case "WAITINGFORWEBSHOP":   return T.Get("msgWaitingForWebshop");
                case "CREATED":             return T.Get("lblCreated");
                default:                    return T.Get("lblOpen");
            }
        }
    }

    /// <summary>Eén kolom in het kanban-board.</summary>
    public class KanbanColumn : ObservableObject
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Glyph { get; set; }

        private int _count;
        /// <summary>
        /// Count is set by the kanban rebuild after Orders is filled; it does not follow later
        /// changes to Orders on its own.
        /// </summary>
        public int Count
        {
            get { return _count; }
            set { Set(ref _count, value); }
        }

        public ObservableCollection<OrderVm> Orders { get; } = new ObservableCollection<OrderVm>();
    }
}
