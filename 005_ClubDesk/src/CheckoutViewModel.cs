/*
 * Holds one checkout: the bill lines, the payment tiles and the totals worked out from them. Lines
 * enter through AddLine and RemoveLine, and each line's Changed event runs OnLinesChanged. In
 * split mode that pushes the change in total onto the first plain tile that already holds an
 * amount. SelectMethod either puts the whole total on one tile or fills the open balance, with
 * credit and coupon tiles capped by CapFor. RecalcTotals must end every change: it refills the
 * selected tile in single mode, may switch to split mode, raises the total notifications and
 * stores _lastTotal, which OnLinesChanged needs for its delta.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public class CheckoutViewModel : ObservableObject
    {
        private bool _splitPayment;
        /// <summary>
        /// Total as of the last RecalcTotals; OnLinesChanged subtracts it from the current Total to
        /// learn how far a line change moved the bill.
        /// </summary>
        private decimal _lastTotal;
        public string MemberName { get; }
        public string Title => "Checkout · " + MemberName;
        public bool SplitPayment
        {
            get => _splitPayment;
            set => Set(ref _splitPayment, value);
        }
        /// <summary>Saldo van het lid — dekking voor de Clubsaldo-betaalwijze.</summary>
        public decimal MemberCredit { get; set; }

        public ObservableCollection<CheckoutLineVm> Lines { get; } = new ObservableCollection<CheckoutLineVm>();
        public ObservableCollection<PaymentMethodVm> Methods { get; } = new ObservableCollection<PaymentMethodVm>();

        /// <summary>false = de korting-knop op de rekening is verborgen voor dit personeel-niveau.</summary>
        public bool DiscountEnabled { get; }

        public CheckoutViewModel(string memberName, ConnectedUser cu = null)
        {
            MemberName = string.IsNullOrWhiteSpace(memberName) ? "Lid" : memberName;
            // Without a connected user discounts stay on; with one, the bar_enable_discount
            // parameter must be "1" and EmployeeAccess.CanDiscount must agree.
            DiscountEnabled = cu == null ||
                (cu.GetParameterValue("bar_enable_discount", 0) == "1" && EmployeeAccess.CanDiscount(cu));

            if (cu != null)
            {
                // Any exception while loading tenders is swallowed; the fixed list below is only
                // added when Methods is still empty at that point.
                try
                {
                    foreach (var t in SellViewModel.BuildTenders(cu))
                    {
                        Methods.Add(new PaymentMethodVm
                        {
                            Name = t.Name,
                            Icon = t.Glyph,
                            PayId = t.PayId,
                            IsCredit = t.IsCredit,
                            IsCoupon = t.IsCoupon
                        });
                    }
                }
                catch { /* offline → de vaste lijst hieronder */ }
            }
            // Also used when no user is given or BuildTenders yields nothing; these tiles keep
            // PayId 0.
            if (Methods.Count == 0)
            {
                Methods.Add(new PaymentMethodVm { Name = "Card", Icon = "\uE8A1" });
                Methods.Add(new PaymentMethodVm { Name = "Cash", Icon = "\uEF63" });
                Methods.Add(new PaymentMethodVm { Name = "Gift voucher", Icon = "\uE8F6", IsCoupon = true });
                Methods.Add(new PaymentMethodVm { Name = "On account", Icon = "\uEF6E" });
                Methods.Add(new PaymentMethodVm { Name = "Clubsaldo", Icon = "\uE850", IsCredit = true });
            }
        }

        public void AddLine(CheckoutLineVm line)
        {
            // Logging runs before the null check, hence the null-conditionals.
            DebugLog.Method($"line {line?.Name} seq {line?.SequenceNo ?? 0} · {Currency.Fmt(line?.LineTotal ?? 0)}");
            if (line == null) return;
            // Subscribing lets later price, quantity or discount edits on the line reach
            // OnLinesChanged; RemoveLine unsubscribes so a removed line stops moving the totals.
            line.Changed += OnLinesChanged;
            Lines.Add(line);
            OnLinesChanged();
        }

        public void RemoveLine(CheckoutLineVm line)
        {
            DebugLog.Method($"line {line?.Name} seq {line?.SequenceNo ?? 0}");
            if (line == null) return;
            line.Changed -= OnLinesChanged;
            Lines.Remove(line);
            OnLinesChanged();
        }

        /// <summary>Regel erbij/weg tijdens het afrekenen: de verandering gaat in
        /// de splitsing naar de eerste pin/cash-betaalwijze (default gedrag).</summary>
        private void OnLinesChanged()
        {
            // Example in split mode: _lastTotal 30, a line of 5 is added, delta 5, so a card tile
            // holding 20 becomes 25. Removing 10 while the card holds 8 clamps it to 0 and
            // deselects it.
            var delta = Total - _lastTotal;
            if (SplitPayment && delta != 0)
            {
                // Only a plain tile that already carries an amount takes the delta; without one
                // the change simply shows up in Balance.
                var target = Methods.FirstOrDefault(x => !x.IsCoupon && !x.IsCredit && x.Amount > 0);
                if (target != null)
                {
                    target.Amount = Math.Max(0, target.Amount + delta);
                    target.IsSelected = target.Amount > 0;
                }
            }
            RecalcTotals();
        }

        public void SelectMethod(PaymentMethodVm m)
        {
            DebugLog.Method($"tender {m?.Name} · saldo {Currency.Fmt(Balance)}{(SplitPayment ? " · split" : "")}");
            if (m == null) return;
            if (!SplitPayment)
            {
                // Single mode: every tile is reset and coupons on the other tiles are dropped
                // before the chosen tile gets the total.
                foreach (var x in Methods)
                {
                    x.Amount = 0;
                    x.IsSelected = false;
                    if (!ReferenceEquals(x, m)) x.ClearCoupon();
                }
                CollapseCouponTiles(m);
                // Credit/cadeau dekken wat maximaal kan — niet door.
                m.Amount = CapFor(m, Total);
            }
            else
            {
                // Split mode fills the open balance, limited by what a credit or coupon tile can
                // still carry. Example: balance 30, MemberCredit 10, credit tile already at 4,
                // fill = min(30, 6) = 6.
                var fill = Math.Max(0, Balance);
                if (m.IsCredit)
                    fill = Math.Min(fill, Math.Max(0, MemberCredit - m.Amount));
                if (m.IsCoupon)
                    fill = Math.Min(fill, Math.Max(0, (m.HasCoupon ? m.CouponRemainder : 0) - m.Amount));
                m.Amount += fill;
                // Nothing left to fill and this method is empty: move the amount of the other
                // plain methods onto it, e.g. card 20 switches to cash 20. Credit takes only what
                // it covers and the rest stays: credit 5 and card 20 give credit 5 and card 15.
                if (fill <= 0 && m.Amount == 0 && !m.IsCoupon)
                {
                    var rest = Methods.Where(x => !ReferenceEquals(x, m) && !x.IsCoupon && !x.IsCredit).Sum(x => x.Amount);
                    if (rest > 0)
                    {
                        m.Amount = CapFor(m, rest);
                        var take = m.Amount;
                        // Drains the other plain tiles in Methods order until the moved amount is
                        // used up.
                        foreach (var x in Methods.Where(x => !ReferenceEquals(x, m) && !x.IsCoupon && !x.IsCredit))
                        {
                            var part = Math.Min(x.Amount, take);
                            x.Amount -= part;
                            take -= part;
                            x.IsSelected = x.Amount > 0;
                        }
                    }
                }
            }
            // In single mode the chosen tile stays selected even at 0, so RecalcTotals can find it
            // and refill it.
            m.IsSelected = m.Amount > 0 || !SplitPayment;
            RecalcTotals();
        }

        /// <summary>Betaalwijze leegmaken; een extra tegel verdwijnt daarbij.</summary>
        public void ClearMethod(PaymentMethodVm m)
        {
            DebugLog.Method($"tender {m?.Name}");
            if (m == null) return;
            m.Amount = 0;
            m.IsSelected = false;
            m.ClearCoupon();
            // Extra tiles exist only while in use, so clearing one removes it.
            if (m.IsExtra) Methods.Remove(m);
            RecalcTotals();
        }

        private void CollapseCouponTiles(PaymentMethodVm keep)
        {
            // Removes extra tiles other than keep that hold no coupon; ToList takes a copy first
            // because the collection changes inside the loop.
            foreach (var x in Methods.Where(x => x.IsExtra && !ReferenceEquals(x, keep) && !x.HasCoupon).ToList())
                Methods.Remove(x);
        }

        /// <summary>
        /// Credit is capped by MemberCredit, with a negative balance counted as 0. A coupon tile is
        /// capped by its remainder, or 0 while no coupon is chosen. Other tiles are uncapped.
        /// Example: credit 15, want 40, result 15.
        /// </summary>
        public decimal CapFor(PaymentMethodVm m, decimal want)
        {
            if (m.IsCredit) return Math.Min(want, Math.Max(0, MemberCredit));
            if (m.IsCoupon) return Math.Min(want, m.HasCoupon ? m.CouponRemainder : 0);
            return want;
        }

        public decimal Total => Lines.Sum(l => l.LineTotal);
        public decimal Paid => Methods.Sum(m => m.Amount);
        /// <summary>
        /// Negative when the tiles hold more than the lines total.
        /// </summary>
        public decimal Balance => Total - Paid;

        public string TotalFmt  => Currency.Fmt(Total);
        public string PaidFmt   => Currency.Fmt(Paid);
        public string BalanceFmt => Currency.Fmt(Balance);
        public bool HasItems => Lines.Count > 0;

        public void RecalcTotals()
        {
            // Single mode refills the selected tile from the current Total. Example: coupon
            // remainder 12 on a total of 30 fills 12 and turns on split mode, so the other 18
            // shows as Balance instead of being lost.
            if (!SplitPayment)
            {
                var sel = Methods.FirstOrDefault(x => x.IsSelected);
                if (sel != null)
                {
                    var fill = CapFor(sel, Total);     // cap = max — nooit boven het saldo
                    sel.Amount = fill;
                    if (fill < Total) SplitPayment = true;   // split in plaats van overbetalen
                }
            }
            OnPropertyChanged(nameof(Total));
            OnPropertyChanged(nameof(Paid));
            OnPropertyChanged(nameof(Balance));
            OnPropertyChanged(nameof(TotalFmt));
            OnPropertyChanged(nameof(PaidFmt));
            OnPropertyChanged(nameof(BalanceFmt));
            OnPropertyChanged(nameof(HasItems));
            // Stored last, after any refill, so the next OnLinesChanged measures its delta from
            // this state.
            _lastTotal = Total;
        }
    }
}
