/*
 * Drives a three-column order kanban. Orders are loaded into _orders, and each is placed in the
 * column whose Id matches its Col value. Marking an order paid or cancelling it updates the
 * backing order, changes Col and rebuilds all columns. A timer-driven refresh reloads on a
 * background task and skips the rebuild when no order id or status changed. Load failures are
 * reported through the Notify event instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Orders-kanban — leest de echte webshop-orders via PosOrdersLoader, valt bij een
    /// leesfout terug op een lege lijst, en kan elke kaart echt markeren (SetPaid) of
    /// annuleren (SetCancelled).
    /// </summary>
    public class OrdersViewModel : ObservableObject
    {
        bool _isEmpty;
        public event Action<string> Notify;

        public ObservableCollection<KanbanColumn> Columns { get; }
        public ICommand MarkPaidCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand RefreshCommand { get; }

        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { Set(ref _isEmpty, value); }
        }

        readonly ConnectedUser _cu;
        readonly bool _preview;
        List<OrderModel> _orders = new List<OrderModel>();
        bool _busy;

        /// <summary>
        /// The parameterless constructor always runs in preview mode with sample orders.
        /// </summary>
        public OrdersViewModel() : this(null, true) { }

        public OrdersViewModel(ConnectedUser cu, bool preview)
        {
            _cu = cu;
            _preview = preview;
            Columns = new ObservableCollection<KanbanColumn>
            {
                new KanbanColumn { Id = "open",      Name = "Te betalen",  Glyph = "\uEA5B" },
                new KanbanColumn { Id = "paid",      Name = "Betaald",     Glyph = "\uE877" },
                new KanbanColumn { Id = "cancelled", Name = "Geannuleerd", Glyph = "\uE5CD" }
            };
            // A command parameter that is not an OrderVm becomes null, and MarkPaid and Cancel
            // ignore it.
            MarkPaidCommand = new RelayCommand(o => MarkPaid(o as OrderVm));
            CancelCommand = new RelayCommand(o => Cancel(o as OrderVm));
            RefreshCommand = new RelayCommand(() => Load());
            Load();
        }

        public void Load()
        {
            try
            {
                // With preview or without a user, sample orders are used. A load error here
                // empties the board and notifies, whereas the background refresh keeps the old
                // list.
                _orders = (_preview || _cu == null)
                              ? SampleData.WebOrders()
                              : PosOrdersLoader.LoadWebOrders(_cu, 24);
            }
            catch (Exception ex)
            {
                _orders = new List<OrderModel>();
                if (Notify != null) Notify("Orders laden mislukt: " + ex.Message);
            }
            Rebuild();
        }

        /// <summary>
        /// Achtergrond-poll: haalt op een achtergrond-thread opnieuw de webshop-orders op,
        /// bouwt alleen opnieuw op als de set (id+status) echt gewijzigd is.
        /// Guard: nooit twee polls tegelijk.
        /// </summary>
        public async void RefreshFromTimer()
        {
            if (_preview || _cu == null) return;
            // The _busy flag makes an overlapping timer tick return while a poll is still running.
            // It is cleared in finally, so the early returns below also release it.
            if (_busy) return;
            _busy = true;
            try
            {
                List<OrderModel> fresh = await System.Threading.Tasks.Task.Run(
                    () => { try { return PosOrdersLoader.LoadWebOrders(_cu, 24); } catch { return null; } });
                if (fresh == null) return;                              // laden mislukt — niets wijzigen
                if (Signature(fresh) == Signature(_orders)) return;     // niets veranderd — geen redraw
                _orders = fresh;
                Rebuild();
            }
            catch (Exception ex)
            {
                if (Notify != null) Notify("Orders verversen mislukt: " + ex.Message);
            }
            finally
            {
                _busy = false;
            }
        }

        static string Signature(List<OrderModel> list)
        {
            if (list == null) return "";
            // Sorting makes the signature independent of load order: orders 7 PAID and 3 Created
            // give "3:Created|7:PAID" either way. Changes to other fields, such as amount or
            // lines, do not trigger a redraw.
            return string.Join("|", list.Select(x => x.Id + ":" + x.StatusRaw).OrderBy(s => s));
        }

        /// <summary>"Nu" als referentie voor de elapsed-chips.</summary>
        DateTime NowRef()
        {
            // Elapsed times are measured against the user's clock when connected, and against a
            // fixed timestamp in preview so sample orders show stable ages.
            if (!_preview && _cu != null) return _cu.Now;
            return new DateTime(2026, 1, 1, 12, 45, 0);
        }

        void MarkPaid(OrderVm vm)
        {
            if (vm == null) return;
            OrderModel o = vm.Order;
            // Orders without a backing business order are only changed locally. When the backend
            // call throws, the local state stays as it was and the user is notified.
            if (o.Bl != null)
            {
                try
                {
                    // An empty or whitespace payment method is sent as CASH.
                    o.Bl.SetPaid(string.IsNullOrWhiteSpace(o.PayMethod) ? "CASH" : o.PayMethod);
                }
                catch (Exception ex)
                {
                    if (Notify != null) Notify("Markeren mislukt: " + ex.Message);
                    return;
                }
            }
            // Col is set directly instead of through ColumnFor, so the card moves to the paid
            // column on the rebuild below.
            o.StatusRaw = "PAID";
            o.Col = "paid";
            Rebuild();
            if (Notify != null) Notify("Order #" + o.Id + " betaald");
        }

        void Cancel(OrderVm vm)
        {
            if (vm == null) return;
            OrderModel o = vm.Order;
            if (o.Bl != null)
            {
                try
                {
                    o.Bl.SetCancelled();
                }
                catch (Exception ex)
                {
                    if (Notify != null) Notify("Annuleren mislukt: " + ex.Message);
                    return;
                }
            }
            o.StatusRaw = "CANCELLED";
            o.Col = "cancelled";
            Rebuild();
            if (Notify != null) Notify("Order #" + o.Id + " geannuleerd");
        }

        void Rebuild()
        {
            DateTime now = NowRef();
            List<OrderModel> src = _orders ?? new List<OrderModel>();
            foreach (KanbanColumn col in Columns)
            {
                col.Orders.Clear();
                // Every column is cleared and refilled newest first, with a fresh OrderVm per
                // order, so all elapsed and lateness labels are recomputed against the same now.
                // Orders whose Col matches no column Id are not shown but still count toward
                // IsEmpty.
                foreach (OrderModel o in src.Where(x => x.Col == col.Id).OrderByDescending(x => x.CreatedOn))
                    col.Orders.Add(new OrderVm(o, now));
                col.Count = col.Orders.Count;
            }
            IsEmpty = src.Count == 0;
        }
    }
}
