/*
 * A popup that edits one bar tab or one restaurant table. One constructor is for a member or staff
 * tab and the other for a table, and both then run InitCommon. InitCommon loads the product list
 * and the bar, draws the lines with Reload, and fills the quick-add panel with RefreshQuick. When
 * there is a connected user and a bar, each step, delete or quick add writes to the PosTable and
 * then calls Reload, which reads the lines back. Without a user or bar, the same actions only
 * change the in-memory _previewRows. The file also holds small view models for wristband chip
 * rows, chip owners and guest search hits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Popup to edit a bar tab: change quantities (+/−), remove lines, and quickly add a product from the
    /// same searchable product library as the POS. Changes are applied to the live PosTable in real time
    /// (same rows that open the checkout for the member bar tab).
    /// </summary>
    public partial class TabEditWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly TabVm _tab;       // the member/employee bar tab
        private readonly bool _tableMode;  // editing a restaurant table
        private readonly string _tableLabel;
        /// <summary>
        /// The table the lines are read from and written to. In table mode the constructor supplies
        /// it; in tab mode LoadProducts looks up table id 1. While it is null, edits go to
        /// _previewRows instead.
        /// </summary>
        private PosTable _bar;
        private List<ProductVm> _products = new List<ProductVm>();
        /// <summary>
        /// Only used when there is no user or no bar. Reload shows these rows as they are, so edits
        /// to them last until the window closes.
        /// </summary>
        private readonly List<LineVm> _previewRows = new List<LineVm>();

        /// <summary>The cashier asked to check the bill out (Factureren) — handled by the caller afterwards.</summary>
        public bool CheckoutRequested { get; private set; }

        // coupon / partial / unitouch line helpers
        internal static bool IsCouponLine(PosTableLine l) => PosTableLine.IsCoupon(l);

        /// <summary>
        /// Joins every digit found anywhere in the item name. For example, digits "12" and "3" in
        /// one name give 123, and a name with no digits gives an empty string that fails to parse,
        /// so the result is 0. Non-coupon lines also give 0.
        /// </summary>
        internal static int CouponIdOf(PosTableLine l)
        {
            if (!IsCouponLine(l)) return 0;
            // the coupon id is taken from the digits in the line name
            return int.TryParse(new string((l.ItemName ?? string.Empty).Where(char.IsDigit).ToArray()), out int id) ? id : 0;
        }

        internal static bool IsUnitouchLine(PosTableLine l) => PosTableLine.IsUnitouch(l);

        internal static bool IsUnitouchCounterbookLine(PosTableLine l) => PosTableLine.IsUnitouchCounterbook(l);

        internal static bool IsPartialLine(PosTableLine l) => PosTableLine.IsPartial(l);

        /// <summary>Member / employee bar tab.</summary>
        public TabEditWindow(ConnectedUser cu, TabVm tab)
        {
            InitializeComponent();
            _cu = cu;
            // A null tab becomes a placeholder member tab, so Belongs and QuickAdd_Click can read
            // _tab without null checks in tab mode.
            _tab = tab ?? new TabVm() { Kind = "member", Name = "?" };
            lblName.Text = _tab.DisplayName;
            lblKind.Text = _tab.IsStaff ? "Personeel" : (_tab.IsWalkin ? "Walk-in" : "Lid");
            lblTotalCaption.Text = T.Get("lblTabTotal");
            // Runs after the labels are set. Table mode leaves _tab null, and every later use of
            // _tab is guarded by _tableMode.
            InitCommon();
        }

        /// <summary>Restaurant table (Resto).</summary>
        public TabEditWindow(ConnectedUser cu, PosTable table, string label)
        {
            InitializeComponent();
            _cu = cu;
            _tableMode = true;
            _bar = table;
            _tableLabel = string.IsNullOrWhiteSpace(label) ? "Tafel" : label;
            lblName.Text = _tableLabel;
            lblKind.Text = T.Get("lblTable");
            lblTotalCaption.Text = T.Get("lblTableTotal");
            InitCommon();
        }

        private void InitCommon()
        {
            // The order matters: LoadProducts sets _bar in tab mode, so it must run before Reload,
            // and RefreshQuick needs _products to be filled.
            onScreenKeyboard.AttachTo(txtSearch);
            LoadProducts();
            Reload();
            RefreshQuick();
        }

        /// <summary>
        /// Is empty when no user or current employee is known. QuickAdd_Click passes it to AddItem
        /// as the name of who created the line.
        /// </summary>
        private string Employee => _cu?.CurrentEmployee?.FullName ?? string.Empty;

        private void LoadProducts()
        {
            if (_cu == null) return;
            try
            {
                // Table mode keeps the table passed to its constructor; only a tab looks up table
                // 1 here.
                if (!_tableMode) _bar = _cu.PosTables?.FindById(1);
                // Uses PosPointId 1 when the application or its client settings are not available.
                int pid = (Application.Current as App)?.ClientSettings?.PosPointId ?? 1;
                PosLayoutLoader.TryLoad(_cu, pid, out _, out _products);
            }
            catch { _products = new List<ProductVm>(); }
        }

        private void Reload()
        {
            var rows = new List<LineVm>();
            if (_cu != null && _bar != null)
            {
                try
                {
                    // Reloads the lines from storage first, so the list shows changes made by
                    // others and confirms this window's own writes.
                    _bar.RefreshItems();
                    foreach (var l in _bar.GetLines().Where(Belongs))
                    {
                        // A line with quantity 0 or less is shown as 1, with the whole amount as
                        // its unit price. Otherwise unit = amount / quantity: for example 7.50
                        // over 3 gives 2.50.
                        rows.Add(new LineVm
                        {
                            SequenceNo = l.SequenceNo,
                            Name = l.ItemName,
                            Qty = l.Quantity > 0 ? l.Quantity : 1,
                            Unit = l.Quantity > 0 ? l.Amount / l.Quantity : l.Amount,
                            WhenWho = TableVm.FormatWhenWho(l.CreatedOn, l.CreatedBy, _cu.Now),
                            // paid, coupon, partial, Unitouch and activity lines keep their quantity
                            CanStep = !l.PaySequenceNo.HasValue && !IsCouponLine(l) && !IsPartialLine(l) && !IsUnitouchLine(l) && !IsUnitouchCounterbookLine(l) && !PosActivitiesLoader.IsActivityLine(l) && !PosActivitiesLoader.IsPaidReservationLine(l),
                            IsPaidReservation = PosActivitiesLoader.IsPaidReservationLine(l),
                            IsCoupon = IsCouponLine(l),
                            IsPartial = IsPartialLine(l),
                            IsUnitouch = IsUnitouchLine(l),
                            MemberId = PosActivitiesLoader.IsActivityLine(l) ? PosActivitiesLoader.ReservationMemberId(l) : l.MemberId,
                            CalId = PosActivitiesLoader.IsActivityLine(l) ? (l.CalId ?? 0) : 0
                        });
                    }
                }
                catch { }
            }
            else
            {
                rows.AddRange(_previewRows);
            }

            icLines.ItemsSource = null;
            icLines.ItemsSource = rows;
            pnlEmpty.Visibility = rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            // Adds the shown quantities, so a line clamped to 1 counts as one item.
            int units = rows.Sum(r => r.Qty);
            lblSub.Text = units + " items · wijzigingen bewaren meteen op " + (_tableMode ? "de tafel" : "de tab");
            // Adds Unit × Qty for each row. For a stored line this rebuilds its amount, apart from
            // any rounding in the division above.
            lblTotal.Text = Currency.Fmt(rows.Sum(r => r.Total));
        }

        private bool Belongs(PosTableLine l)
        {
            if (_tableMode) return true; // a table's bar holds only its own lines
            // A staff tab matches on EmpId. A member tab needs both no EmpId and the same
            // MemberId, so a staff line that carries this member id is left out.
            return _tab.IsStaff ? l.EmpId == _tab.EmpId : (!l.EmpId.HasValue && l.MemberId == _tab.MemberId);
        }

        // ---- line actions ----
        private void Inc_Click(object sender, RoutedEventArgs e)  => Step(sender, +1);
        private void Dec_Click(object sender, RoutedEventArgs e)  => Step(sender, -1);

        /// <summary>
        /// Gets the row from the button's Tag, then ignores rows that cannot step and any change
        /// that would go below 1. Reaching zero is left to the delete action. The new amount is the
        /// unit price × the new quantity, rounded by the user's rules: for example 2.50 at 3 + 1
        /// gives 10.00.
        /// </summary>
        private void Step(object sender, int delta)
        {
            if ((sender as FrameworkElement)?.Tag is not LineVm row) return;
            if (!row.CanStep) return;
            int newQty = row.Qty + delta;
            if (newQty < 1) return;
            if (_cu != null && _bar != null)
            {
                try { _bar.UpdateItemQuantity(row.SequenceNo, newQty, _cu.RoundMoney(row.Unit * newQty)); }
                catch (Exception ex) { Toast(T.Get("msgChangeFailed", ex.Message)); return; }
            }
            else { row.Qty = newQty; }
            Reload();
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.Tag is not LineVm row) return;
            // Unitouch, part-payment and paid-reservation lines are refused before any prompt.
            if (row.IsUnitouch) { Toast(T.Get("msgUnitouchLineReadOnly")); return; } // mededeling van Unitouch — niet te verwijderen
            // a part-payment line can't be removed here
            if (row.IsPartial) { Toast(T.Get("msgPartialPaymentCannotDelete")); return; }
            if (row.IsPaidReservation) { Toast(T.Get("msgPaidReservationLineReadOnly")); return; }
            // The gift-voucher and activity prompts are only shown when connected, because only
            // then is there a voucher or reservation to remove with the line.
            if (row.IsCoupon && _cu != null
                && !ConfirmWindow.Ask(this, T.Get("lblRemoveGiftVoucher"), "De cadeaubon zelf wordt ook uit het systeem verwijderd. Doorgaan?",
                    "Verwijderen", "Annuleren", "\uE8F6", "Warn"))
                return;
            if (row.IsActivity && _cu != null
                && !ConfirmWindow.Ask(this, T.Get("lblRemoveActivity"), T.Get("msgRemoveActivityAlsoReservation", row.Name),
                    T.Get("btndelete"), "Annuleren", "\uEFD6", "Warn"))
                return;
            if (_cu != null && _bar != null)
            {
                // Voucher and reservation cleanup below only runs when this line delete did not
                // throw. If the cleanup then fails, the line stays deleted and only a message is
                // shown.
                try { _bar.DeleteItem(row.SequenceNo, row.Name, _cu.CurrentEmployee, true); }
                catch (Exception ex) { Toast(T.Get("msgDeleteFailedReason", ex.Message)); return; }

                // a gift-voucher line belongs to a Coupon row, so removing the line has to retire that row too
                if (row.IsCoupon)
                {
                    // Uses the name-prefix parser, not CouponIdOf. A name without the prefix gives
                    // 0 and leaves the voucher untouched.
                    int couponId = CouponIdFromName(row.Name);
                    if (couponId > 0)
                    {
                        try
                        {
                            new Coupon(_cu, couponId).Delete();
                            Toast(T.Get("msgGiftVoucherAlsoDeleted", couponId));
                        }
                        catch (Exception ex) { Toast(T.Get("msgDeleteGiftVoucherFailed", ex.Message)); }
                    }
                }

                // an activity line holds a reservation; removing the line removes the reservation too
                if (row.IsActivity)
                {
                    // Uses the member id and calendar id that Reload took from the activity line.
                    if (PosActivitiesLoader.Unbook(_cu, row.MemberId, row.CalId, out string err))
                        Toast(T.Get("msgReservationRemoved", row.Name));
                    else
                        Toast(T.Get("msgRemoveReservationFailed", err));
                }
            }
            else _previewRows.Remove(row);
            Reload();
        }

        /// <summary>Parses the coupon id from a gift-voucher line name ("Cadeaubon Nr.123 ...").</summary>
        internal static int CouponIdFromName(string name)
        {
            string s = (name ?? string.Empty).Trim();
            if (!s.StartsWith("Cadeaubon Nr."))
                return 0;
            s = s.Substring("Cadeaubon Nr.".Length).Trim();
            int end = s.IndexOf(' ');
            if (end > 0) s = s.Substring(0, end);
            return int.TryParse(s, out int id) ? id : 0;
        }

        // ---- quick add ----
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The placeholder hint shows only while the box is truly empty; a box holding only
            // spaces hides it.
            lblSearchHint.Visibility = string.IsNullOrEmpty(txtSearch.Text) ? Visibility.Visible : Visibility.Collapsed;
            RefreshQuick();
        }

        /// <summary>
        /// With no search text, it shows the first 12 products in load order. Otherwise it shows up
        /// to 24 whose name contains the text, ignoring case. Entries without a name are always
        /// skipped.
        /// </summary>
        private void RefreshQuick()
        {
            string q = (txtSearch.Text ?? string.Empty).Trim();
            IEnumerable<ProductVm> src = _products.Where(p => p != null && !string.IsNullOrWhiteSpace(p.Name));
            if (q.Length == 0)
            {
                lblQuickHeader.Text = T.Get("lblQuickAddFavourites").ToUpper();
                src = src.Take(12);
            }
            else
            {
                lblQuickHeader.Text = T.Get("lblResults").ToUpper();
                src = src.Where(p => p.Name.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0).Take(24);
            }
            icQuick.ItemsSource = src.Select(p => new QuickVm { Product = p, Name = p.Name, PriceFmt = Currency.Fmt(p.Price) }).ToList();
        }

        private void QuickAdd_Click(object sender, RoutedEventArgs e)
        {
            // Adds one unit at the product's list price.
            if ((sender as FrameworkElement)?.Tag is not QuickVm q || q.Product == null) return;
            if (_cu != null && _bar != null)
            {
                try
                {
                    var item = q.Product.Item;
                    int clubId = _cu.CurrentClub?.Id ?? 0;
                    // A table line carries no member and no employee. A tab line carries the tab's
                    // member id and, for staff, the employee id.
                    int memberId = _tableMode ? 0 : _tab.MemberId;
                    int? empId = _tableMode ? (int?)null : _tab.EmpId;
                    _bar.AddItem(item?.Id ?? 0, q.Product.Name, 1, q.Product.Price,
                        memberId, Employee,
                        item?.Vat1 ?? 0m, item?.RevenueId ?? 0, string.Empty, string.Empty, clubId, empId, 0, string.Empty);
                    // An inactive bar is switched on and saved, so it counts as an open tab once
                    // it has a line.
                    if (!_bar.Active) { _bar.Active = true; _bar.Update(); }
                    // Unitouch promo push for lines without an employee; fire-and-forget, never breaks the add
                    if (!empId.HasValue) { try { Drabezo.TorveNo.BusinessLayer.Integrations.Unitouch.UnitouchService.QueuePromoPush(_cu, memberId, item?.Id ?? 0, 1); } catch { } }
                }
                catch (Exception ex) { Toast(T.Get("msgAddFailedReason", ex.Message)); return; }
            }
            else
            {
                // Preview sequence numbers start at 100 and count up with the list size.
                _previewRows.Add(new LineVm { SequenceNo = _previewRows.Count + 100, Name = q.Product.Name, Qty = 1, Unit = q.Product.Price, CanStep = true });
            }
            Reload();
        }

        /// <summary>
        /// Messages only show when the owner is a MainWindow; otherwise they are dropped.
        /// </summary>
        private void Toast(string message) => (Owner as MainWindow)?.Toast(message);

        private void Done_Click(object sender, RoutedEventArgs e) => CloseDialog(true);

        private void Checkout_Click(object sender, RoutedEventArgs e)
        {
            // Set before closing, so the caller can read it after ShowDialog returns.
            CheckoutRequested = true;
            CloseDialog(true);
        }

        private void Close_Click(object sender, RoutedEventArgs e) => CloseDialog(true);

        private void CloseDialog(bool result)
        {
            // Setting DialogResult throws InvalidOperationException when the window was not opened
            // with ShowDialog; Close is the fallback. Every button passes true.
            try { DialogResult = result; }
            catch (InvalidOperationException) { Close(); }
        }

        // Row shown in the editor list.
        private class LineVm
        {
            /// <summary>
            /// A plain field, so it cannot be bound; only code-behind reads it to address the
            /// stored line.
            /// </summary>
            public int SequenceNo;
            public string Name { get; set; }
            public int Qty { get; set; }
            public decimal Unit { get; set; }
            public decimal Total => Unit * Qty;
            public bool CanStep { get; set; }
            /// <summary>
            /// False at 1, matching the lower bound Step enforces.
            /// </summary>
            public bool CanDec => CanStep && Qty > 1;
            public bool IsCoupon { get; set; }
            public bool IsPartial { get; set; }
            public bool IsUnitouch { get; set; }
            public int MemberId { get; set; }
            public int CalId { get; set; }
            /// <summary>
            /// Reload sets CalId only for activity lines, so other lines report false here.
            /// </summary>
            public bool IsActivity => CalId > 0;
            public bool IsPaidReservation { get; set; }
            public string UnitFmt => Currency.Fmt(Unit) + " / stuk";
            public string WhenWho { get; set; }
            public string MetaFmt => string.IsNullOrEmpty(WhenWho) ? UnitFmt : UnitFmt + "  ·  " + WhenWho;
            public string TotalFmt => Currency.Fmt(Total);
        }

        private class QuickVm
        {
            public ProductVm Product;
            public string Name { get; set; }
            public string PriceFmt { get; set; }
        }
    }

    /// <summary>One wristband chip row: chip, child member and locker.</summary>
    public class ChipRowVm
    {
        /// <summary>
        /// A new Guid for each instance, so rows stay distinct even while ChipId is still 0.
        /// </summary>
        public Guid Key { get; set; } = Guid.NewGuid();
        public int ChipId { get; set; }
        public string Uid { get; set; }
        public int ChildMemberId { get; set; }
        public string ChildName { get; set; }
        public int? LockerId { get; set; }
        public int LockerDoor { get; set; }
        public bool HasChip => ChipId > 0;
        public bool HasChild => ChildMemberId > 0;
        public bool HasLocker => LockerId.HasValue;
        /// <summary>
        /// A row is pending until a chip id above 0 is known.
        /// </summary>
        public bool IsPending => !HasChip;
        public string ChipLabel => HasChip ? T.Get("lblWristbandNr", ChipId) : T.Get("lblScanWristband");
        /// <summary>
        /// Falls back to "#" plus the chip id when the chip has no UID text.
        /// </summary>
        public string UidLabel => HasChip ? (string.IsNullOrWhiteSpace(Uid) ? "#" + ChipId : Uid) : "wacht op scan";
        /// <summary>
        /// A row with no child member refers to the member this popup belongs to.
        /// </summary>
        public string KlantLabel => HasChild
            ? (string.IsNullOrWhiteSpace(ChildName) ? "#" + ChildMemberId : ChildName)
            : "Dit lid";
    }

    /// <summary>Chip owner (member or guest) shown in the wristband-chip popup.</summary>
    public class OwnerChipVm : ObservableObject
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public bool IsGuest { get; set; }
        public bool IsAdd { get; set; }
        private bool _active;
        public bool Active { get => _active; set => Set(ref _active, value); }
    }
    public class GuestHitVm
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Num => "#" + Id;
        /// <summary>
        /// Takes the first letters of the first two words, for example "Alpha Beta" gives "AB". A
        /// single word gives its first two letters in upper case, one letter gives that letter, and
        /// an empty or blank name gives "?".
        /// </summary>
        public string Initials
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name)) return "?";
                string[] p = Name.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (p.Length >= 2) return (p[0].Substring(0, 1) + p[1].Substring(0, 1)).ToUpperInvariant();
                return Name.Substring(0, System.Math.Min(2, Name.Length)).ToUpperInvariant();
            }
        }
    }
}
