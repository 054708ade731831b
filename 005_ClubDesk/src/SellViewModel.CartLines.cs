/*
 * Builds and maintains the Sell tab's cart lines: modifiers picked through nested sub-item, info
 * and price prompts, gift vouchers, club credit top-ups and redeemed vouchers, plus editing and
 * removing lines. Prompts come from view-supplied delegates (RequestSubItems, RequestInfos,
 * RequestNumber, RequestVoucherAmount); a missing delegate or a cancelled prompt aborts the
 * action. A line's discount counts as status-driven while DiscountPercent equals
 * StatusDiscountPercent, and only then is it recomputed from the selected member's status. Cart
 * additions and removals, and Qty or LineTotal changes on a line, reach Recalc, which raises the
 * total notifications, recalculates coupons and refreshes the customer display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>VM van het Verkoop-tabblad: winkelmandje, cadeaubonnen, clubsaldo en statuskorting.</summary>
    public partial class SellViewModel : ObservableObject
    {
        /// <summary>
        /// Adds one cart line for the chosen leaf, or raises Qty on a matching line, and returns
        /// true when something was added. Leaves with sub items open the picker and recurse once
        /// per choice with depth+1. From depth 8 on, a leaf is treated as plain even if it still
        /// has sub items.
        /// </summary>
        private bool AddModifierFrom(ProductVm p, PosItem leaf, int depth)
        {
            bool hasSubItems;
            // Any exception while reading the sub-item list counts as having no sub items.
            try { hasSubItems = leaf.SubItems.SubItems.Count > 0; }
            catch { hasSubItems = false; }
            if (hasSubItems && depth < 8)
            {
                // Without a picker handler, a leaf that has sub items cannot be added at all.
                if (RequestSubItems == null) return false;
                bool any = false;
                // Each choice is added and recalculated on its own; the result only reflects
                // choices the callback handled before RequestSubItems returns, and the callback
                // returns false when a choice could not be added.
                RequestSubItems(leaf, p.Name, chosen =>
                {
                    if (chosen == null || !AddModifierFrom(p, chosen, depth + 1)) return false;
                    any = true;                      // 1 voor 1 naar de kassa (de lijn ontstaat per keuze)
                    Recalc();
                    return true;
                });
                return any;
            }

            var infos = new List<PosItemInfo>();
            bool hasInfos;
            try { hasInfos = leaf.Infos.Infos.Count > 0; }
            catch { hasInfos = false; }
            if (hasInfos)
            {
                // A null result, from a cancel or a missing handler, aborts without adding
                // anything.
                var chosenInfos = RequestInfos?.Invoke(leaf, leaf.ShortDescription);
                if (chosenInfos == null) return false;
                infos = chosenInfos;
            }

            decimal basePrice;
            // Open-price leaves ask for the amount; a cancel or a negative amount aborts, while
            // zero is accepted as a price.
            if (leaf.AskPrice)
            {
                var n = RequestNumber?.Invoke(T.Get("lblPriceOf", leaf.ShortDescription), NumPadMode.Amount, 0m);
                if (n is null || n.Value < 0m) return false;
                basePrice = n.Value;
            }
            else basePrice = SubItemPickerWindow.EffectivePrice(leaf);

            // Info extras are added to the unit price of a new line only; lines with infos are
            // never merged.
            decimal extraTotal = infos.Sum(i => i.ExtraAmount);
            // True only when the leaf differs from the product's own item; with no product item
            // the leaf is compared with itself, so it stays false and the line keeps the product
            // name.
            bool renamed = leaf.Id != (p.Item?.Id ?? leaf.Id);

            // Only fixed-price lines without infos are merged. The probe works out the status
            // discount the leaf would get, so a merge happens only when price, manual discount and
            // status discount all match. For example, two taps on the same 2.50 leaf with a 10%
            // status discount give one line with Qty 2.
            if (infos.Count == 0 && !leaf.AskPrice)
            {
                var probe = new CartLineVm { Product = p, BilledItem = leaf, Qty = 1, UnitOverride = basePrice, VatPercent = leaf.Vat1 };
                ApplyStatusDiscount(probe);
                var existing = Cart.FirstOrDefault(l => l.Product != null && l.Product.Id == p.Id
                    && l.BilledItem != null && l.BilledItem.Id == leaf.Id
                    && (l.Infos == null || l.Infos.Count == 0) && l.UnitOverride == basePrice
                    && l.DiscountPercent == probe.DiscountPercent
                    && l.StatusDiscountPercent == probe.StatusDiscountPercent);
                // No explicit Recalc here; Line_PropertyChanged recalculates when the line reports
                // its Qty change.
                if (existing != null) { existing.Qty++; return true; }
            }
            var line = new CartLineVm
            {
                Product = p,
                BilledItem = leaf,
                CustomName = renamed ? leaf.ShortDescription : null,
                Infos = infos,
                Qty = 1,
                UnitOverride = basePrice + extraTotal,
                VatPercent = leaf.Vat1
            };
            // The discount is set before Add, so the Recalc triggered by the collection change
            // already sees the final line total.
            ApplyStatusDiscount(line);
            Cart.Add(line);
            return true;
        }

        // ── cadeaubonnen en clubsaldo ──

        /// <summary>Cadeaubon met eventuele persoonlijke boodschap aan het winkelmandje.</summary>
        public void AddGiftVoucher()
        {
            DebugLog.Method(null);
            // Gift vouchers can be switched off; the user then gets a message and nothing is
            // added.
            if (!CouponEnabled)
            {
                Failed?.Invoke(T.Get("msgGiftVouchersDisabled"));
                return;
            }
            decimal? amount; string personalMsg = null;
            // The dedicated popup returns the amount and an optional personal message as a pair; a
            // null pair leaves the amount null and ends the call below.
            if (RequestVoucherAmount != null)  // dedicated popup (bedrag + eventuele persoonlijke boodschap)
            {
                var vr = RequestVoucherAmount();
                amount = vr?.Item1;
                personalMsg = vr?.Item2;
            }
            else amount = RequestNumber?.Invoke(T.Get("lblGiftVoucherAmount"), NumPadMode.Amount, 0m);
            // Zero, negative or cancelled amounts end the call silently.
            if (amount is null || amount.Value <= 0m) return;
            // Each voucher becomes its own line under the fixed product id "coupon", at 0% VAT and
            // with no status discount applied.
            var p = new ProductVm { Id = "coupon", Name = "Cadeaubon", Price = 0m };
            Cart.Add(new CartLineVm
            {
                Product = p, CustomName = "Cadeaubon", Qty = 1,
                UnitOverride = amount.Value, VatPercent = 0m, IsCoupon = true,
                CouponPersonalMsg = personalMsg
            });
            Recalc();
        }

        /// <summary>Clubsaldo opladen: regel zonder btw gebonden aan het
        /// geselecteerde lid.</summary>
        public bool AddCreditTopUp(decimal amount)
        {
            DebugLog.Method($"member {_member?.MemberId ?? 0} · {Currency.Fmt(amount)}");
            // A non-positive amount is rejected without a message; a missing member shows one.
            if (amount <= 0m) return false;
            if (_member == null || _member.MemberId <= 0)
            {
                Failed?.Invoke(T.Get("msgTopUpNeedsMember"));
                return false;
            }
            var p = new ProductVm { Id = "topup", Name = "Clubsaldo opladen", Price = 0m };
            // The member id is copied onto the line, so picking another member afterwards does not
            // rebind an existing top-up.
            Cart.Add(new CartLineVm
            {
                Product = p, CustomName = "Clubsaldo opladen", Qty = 1,
                UnitOverride = amount, VatPercent = 0m, IsCreditTopUp = true,
                BoundMemberId = _member.MemberId
            });
            Recalc();
            return true;
        }

        // ── cadeaubon inlezen: geldigheidscontrole + artikel aan het mandje ──

        /// <summary>Cadeaubon inlezen ipv verkopen: artikel aan het winkelmandje.
        /// False bij een ongeldige of verbruikte kaart.</summary>
        public bool RedeemVoucher(Voucher v)
        {
            DebugLog.Method($"voucher {v?.Id ?? 0}");
            // Without a voucher or a connection the call returns false without any message.
            if (v == null || _connectedUser == null) return false;

            // Only single-use vouchers are blocked by an earlier UsedOn; other vouchers can be
            // redeemed again.
            if (v.SingleUse && v.UsedOn.HasValue)
            {
                Failed?.Invoke(T.Get("msgVoucherAlreadyUsedOn", v.Id.ToString(), v.UsedOn.Value.ToString("dd/MM/yyyy HH:mm")));
                return false;
            }
            // The checks compare dates only, so a voucher with ValidTo today stays usable for the
            // whole day.
            var today = DateTime.Today;
            if (v.ValidFrom.Date > today)
            {
                Failed?.Invoke(T.Get("msgVoucherValidFrom", v.Id.ToString(), v.ValidFrom.ToString("dd/MM/yyyy")));
                return false;
            }
            if (v.ValidTo.Date < today)
            {
                Failed?.Invoke(T.Get("msgVoucherWasValidUntil", v.Id.ToString(), v.ValidTo.ToString("dd/MM/yyyy")));
                return false;
            }
            if (!VoucherAllowedToday(v))
            {
                Failed?.Invoke(T.Get("msgVoucherNotOnThisDay", v.Id.ToString(),
                    today.ToString("dddd", System.Globalization.CultureInfo.GetCultureInfo("nl-BE"))));
                return false;
            }

            PosItem pi = null;
            // Lookup exceptions are logged and then handled like a missing item.
            try { pi = _connectedUser.PosItems?.FindById(v.ItemId); }
            catch (Exception ex) { DebugLog.Warn("voucher-artikel opzoeken mislukt: " + ex.Message, "Sell"); }
            if (pi == null)
            {
                Failed?.Invoke(T.Get("msgVoucherItemNotFound", v.ItemId));
                return false;
            }

            // An existing catalog product for the item is preferred, so the line matches a normal
            // sale. Otherwise a product is built with id "voucher-" plus the voucher number.
            var prod = _all.FirstOrDefault(x => x.Item != null && x.Item.Id == pi.Id)
                       ?? new ProductVm
                       {
                           Id = "voucher-" + v.VoucherNumber,
                           Name = pi.ShortDescription,
                           Price = pi.TotalCost,
                           Item = pi
                       };

            // No UnitOverride is set, so the price comes from the product; the status discount is
            // applied like on a normal sale.
            var line = new CartLineVm { Product = prod, Qty = 1, VatPercent = VatOf(prod) };
            ApplyStatusDiscount(line);
            Cart.Add(line);
            Recalc();

            // Kaart afboeken zodat ze niet opnieuw ingelezen kan worden; de notitie
            // vermeldt het lid (of de kassa) waarmee ze ingelezen werd.
            try
            {
                // The voucher is written off only after its line is in the cart. If saving fails,
                // it is only logged and the line stays.
                v.UsedOn = DateTime.Now;
                string prevNote; try { prevNote = v.Note ?? string.Empty; } catch { prevNote = string.Empty; }
                int memberId = _member?.MemberId ?? 0;
                // The usage text is appended to any earlier note; Trim drops surrounding
                // whitespace, for example when there was no earlier note.
                v.Note = (prevNote + (memberId > 0
                    ? T.Get("msgUsedByCustomerNr", memberId)
                    : T.Get("msgUsedAtRegister"))).Trim();
                v.Update();
            }
            catch (Exception ex) { DebugLog.Warn("voucher afboeken mislukt: " + ex.Message, "Sell"); }

            SoundService.Play("Ding.wav");
            // The success message goes through the Paid event, next to the sound.
            Paid?.Invoke(T.Get("msgVoucherAdded", v.Id.ToString(), prod.Name));
            return true;
        }

        /// <summary>Weekdag-flags van de kaart (Today.DayOfWeek → veld).
        /// Niet-ingestipt = niet geldig op die dag.</summary>
        internal static bool VoucherAllowedToday(Voucher v)
        {
            // Maps today's weekday to the matching flag; a cleared flag means not valid on that
            // day. The default branch covers Sunday.
            switch (DateTime.Today.DayOfWeek)
            {
                case DayOfWeek.Monday:    return v.Monday;
                case DayOfWeek.Tuesday:   return v.Tuesday;
                case DayOfWeek.Wednesday: return v.Wednesday;
                case DayOfWeek.Thursday:  return v.Thursday;
                case DayOfWeek.Friday:    return v.Friday;
                case DayOfWeek.Saturday:  return v.Saturday;
                default:                  return v.Sunday;
            }
        }

        public void EditLineQty(CartLineVm l)
        {
            DebugLog.Method($"line {l?.Name} · qty {l?.Qty}");
            if (l == null) return;
            var v = RequestNumber?.Invoke(T.Get("lblQuantityOf", l.Name), NumPadMode.Quantity, l.Qty);
            // The entered value is truncated to an int and clamped to at least 1, so 0 becomes 1
            // and 2.7 becomes 2. A cancel leaves Qty unchanged, and a value outside the int range
            // makes the cast throw.
            if (v != null) l.Qty = (int)v.Value < 1 ? 1 : (int)v.Value;
        }

        public void EditLineDiscount(CartLineVm l)
        {
            DebugLog.Method($"line {l?.Name} · korting {l?.DiscountPercent}%");
            if (l == null || !DiscountEnabled) return;
            // Coupons, top-ups, subscription lines (PaySequenceNo) and activity or reservation
            // lines get no manual discount; the message differs for activities.
            if (l.IsCoupon || l.IsCreditTopUp || l.PaySequenceNo > 0 || l.CalId > 0 || l.IsPaidReservation)
            {
                Failed?.Invoke(T.Get(l.CalId > 0 || l.IsPaidReservation ? "msgNoDiscountOnActivity" : "msgNoDiscountOnMemberLine"));
                return;
            }
            var v = RequestNumber?.Invoke(T.Get("lblDiscountPctOf", l.Name), NumPadMode.Percent, l.DiscountPercent);
            // Once the value differs from StatusDiscountPercent, ApplyStatusDiscount no longer
            // touches this line. Entering exactly the status percentage keeps the line
            // status-driven.
            if (v != null) l.DiscountPercent = v.Value;
        }

        public void EditLinePrice(CartLineVm l)
        {
            DebugLog.Method($"line {l?.Name} · {Currency.Fmt(l?.UnitPrice ?? 0m)}");
            if (l == null) return;
            var v = RequestNumber?.Invoke(T.Get("lblPriceOf", l.Name), NumPadMode.Amount, l.UnitPrice);
            // A cancel or a non-positive price is ignored.
            if (v != null && v.Value > 0m)
            {
                l.UnitOverride = v.Value;
                // The status discount is recomputed because ReductionPercFor depends on the unit
                // price; this only happens while the line's discount is still status-driven.
                ApplyStatusDiscount(l);
            }
        }

        // ---- Statuskorting -------------------------------------------------

        /// <summary>Verse statuskortingen-collectie, rechtstreeks uit de database,
        /// en meteen op de verbinding gezet. Null bij een fout.</summary>
        internal static PosItemStatuses FreshStatusDiscounts(ConnectedUser cu)
        {
            if (cu == null) return null;
            // The assignment both stores the new collection on the connection and returns it. On
            // failure null is returned and the connection keeps its previous collection.
            try { return cu.PosItemStatuses = new PosItemStatuses(cu); }
            catch (Exception ex) { DebugLog.Warn("statuskortingen laden mislukt: " + ex.Message, "Sell"); return null; }
        }

        /// <summary>Korting-% die deze regel krijgt op basis van de status van het
        /// gekozen lid.</summary>
        private decimal StatusDiscountFor(CartLineVm l)
        {
            // Returns 0 in UI preview, without a connection, or for lines flagged
            // NoStatusDiscount.
            if (App.UiPreview || _connectedUser == null || l == null || l.NoStatusDiscount) return 0m;
            // These are the same line kinds that refuse a manual discount.
            if (l.IsCoupon || l.IsCreditTopUp || l.PaySequenceNo > 0 || l.CalId > 0 || l.IsPaidReservation) return 0m;
            int memberStatus = 0;
            // An exception while reading the status counts as status 0, meaning no discount.
            try { memberStatus = _member?.StatusId ?? 0; } catch { }
            // The billed leaf (a modifier) wins over the product's item. Items with id 0 or lower
            // get no discount.
            var billed = l.BilledItem ?? l.Product?.Item;
            if (memberStatus <= 0 || billed == null || billed.Id <= 0) return 0m;
            // The percentage depends on the unit price, the item id and the member status. Any
            // failure is logged and gives 0.
            try { return _connectedUser.PosItemStatuses.ReductionPercFor(l.UnitPrice, billed.Id, memberStatus); }
            catch (Exception ex) { DebugLog.Warn("statuskorting bepalen mislukt: " + ex.Message, "Sell"); return 0; }
        }

        /// <summary>Stelt de statuskorting van deze lijn in, zolang de korting nog
        /// gelijk staat aan de vorige statuskorting (dus nooit een korting die de
        /// gebruiker zelf ingaf).</summary>
        private void ApplyStatusDiscount(CartLineVm l)
        {
            // A discount that differs from the last status discount was set by hand and is kept.
            // For example, with a 10% status discount and a user entry of 15%, later status
            // changes leave 15% alone; new lines start with both at 0 and do get the status
            // discount.
            if (l == null || l.DiscountPercent != l.StatusDiscountPercent) return;
            decimal pct = StatusDiscountFor(l);
            l.StatusDiscountPercent = pct;
            l.DiscountPercent = pct;
        }

        /// <summary>Past de statuskorting toe op alle lijnen in het winkelmandje.</summary>
        private void ApplyStatusDiscounts()
        {
            // Iterates over a copy of the cart.
            foreach (var l in Cart.ToList())
                ApplyStatusDiscount(l);
        }

        /// <summary>Herleest de status van het gekozen lid vanuit de database en
        /// past de statuskorting opnieuw toe als die intussen gewijzigd is.</summary>
        public void RefreshMemberStatus()
        {
            var cu = _connectedUser;
            if (cu == null || _member == null || _member.MemberId <= 0) return;
            try
            {
                // Reloads the member from the database; an unchanged status ends the call without
                // any work.
                int newStatus = new Member(cu, _member.MemberId, false, 0).StatusId;
                if (newStatus == _member.StatusId) return;
                DebugLog.Info($"status van lid {_member.MemberId} gewijzigd: {_member.StatusId} → {newStatus}", "Sell");
                _member.StatusId = newStatus;
                // The status discounts are reloaded only for a positive status, since status 0
                // always yields 0% in StatusDiscountFor.
                if (newStatus > 0) FreshStatusDiscounts(cu);
                ApplyStatusDiscounts();
            }
            catch (Exception ex) { DebugLog.Warn("status van het lid herlezen mislukt: " + ex.Message, "Sell"); }
        }

        public void RemoveLine(CartLineVm l)
        {
            DebugLog.Method($"line {l?.Name}");
            if (l == null) return;
            // A subscription sold on this line is discarded before the line leaves the cart.
            DiscardSoldSubscriptions(new[] { l });
            Cart.Remove(l);
            Recalc();
        }

        private void Dec(CartLineVm l)
        {
            DebugLog.Method($"line {l?.Name} · qty {l?.Qty}");
            if (l == null) return;
            // At quantity 1 the line is removed, with the same subscription cleanup as RemoveLine.
            if (l.Qty > 1) l.Qty--;
            else { DiscardSoldSubscriptions(new[] { l }); Cart.Remove(l); }
            Recalc();
        }

        /// <summary>Een in het winkelmandje aangemaakt abonnement verwijderen als zijn
        /// regel uit het mandje verdwijnt zonder verkocht te worden, zolang er nog
        /// niets op betaald is.</summary>
        private void DiscardSoldSubscriptions(IEnumerable<CartLineVm> aLines)
        {
            var cu = _connectedUser;
            if (cu == null || aLines == null) return;
            bool changed = false;
            // Only lines carrying both a subscription pay sequence and an owner member are
            // handled; lines without them are skipped.
            foreach (var l in aLines.Where(x => x != null && x.PaySequenceNo > 0 && x.SoldSubscriptionMemberId > 0).ToList())
            {
                try
                {
                    // The selected member object is reused when it owns the subscription;
                    // otherwise the owner is loaded by id.
                    var owner = (_member != null && _member.MemberId == l.SoldSubscriptionMemberId)
                        ? _member
                        : new Member(cu, l.SoldSubscriptionMemberId, false, 0);
                    var sub = new MemberSubscription(cu, l.PaySequenceNo, owner);
                    // A rounded remainder below the rounded total means something was already
                    // paid, so the subscription is kept. For example, total 120 and remainder 120
                    // → deleted; remainder 80 → kept.
                    if (cu.RoundMoney(sub.Remainder) < cu.RoundMoney(sub.TotalAmount))
                    {
                        DebugLog.Info($"abonnement {l.PaySequenceNo} blijft: er is al op betaald", "Sell");
                        continue;
                    }
                    // The deletion is recorded under the current employee's name, or "Club Desk"
                    // when there is none.
                    var ret = sub.Delete(cu.CurrentEmployee?.FullName ?? "Club Desk");
                    DebugLog.Info($"abonnement {l.PaySequenceNo} van lid {l.SoldSubscriptionMemberId} verwijderd met de lijn: {ret?.ReturnCode.ToString() ?? "?"}", "Sell");
                    changed = true;
                }
                catch (Exception ex) { DebugLog.Warn($"abonnement {l.PaySequenceNo} verwijderen mislukt: {ex.Message}", "Sell"); }
            }
            // Outstanding totals are recomputed only when at least one subscription was deleted.
            if (changed) ComputeOutstanding();
        }

        private void Cart_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Added lines are subscribed and removed lines unsubscribed, so removed lines no
            // longer trigger Recalc.
            if (e.NewItems != null)
                foreach (CartLineVm l in e.NewItems)
                    l.PropertyChanged += Line_PropertyChanged;
            if (e.OldItems != null)
                foreach (CartLineVm l in e.OldItems)
                    l.PropertyChanged -= Line_PropertyChanged;
            Recalc();
        }

        private void Line_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only quantity and line-total changes affect the totals; other property changes are
            // ignored.
            if (e.PropertyName == "Qty" || e.PropertyName == "LineTotal")
                Recalc();
        }

        private void Recalc()
        {
            // An emptied cart also drops the applied discount coupons.
            if (Cart.Count == 0 && SaleCoupons.Count > 0) ClearCoupons(); // leeg mandje → geen kortingsbonnen op
            OnPropertyChanged(nameof(HasItems));
            OnPropertyChanged(nameof(CartCount));
            OnPropertyChanged(nameof(Total));
            OnPropertyChanged(nameof(SubtotalFmt));
            OnPropertyChanged(nameof(VatFmt));
            OnPropertyChanged(nameof(VatLabel));
            OnPropertyChanged(nameof(TotalFmt));
            OnPropertyChanged(nameof(PayLabel));
            OnPropertyChanged(nameof(PayEnabled));
            OnPropertyChanged(nameof(ChangeFmt));
            // Coupons are recalculated after the total notifications, followed by the pay command
            // and invoice availability.
            RecalcCoupons();
            (PayCommand as RelayCommand)?.RaiseCanExecuteChanged();
            RaiseInvoiceEnabledChanged();
            // klantendisplay bijwerken
            if (CustomerDisplay.Enabled)
                CustomerDisplay.ShowCart(
                    Cart.Select(l => CustomerDisplay.Line(l.Qty, l.Name, l.LineTotal)).ToList(),
                    Total, HasMember ? _member?.MemberId ?? 0 : 0);
        }

        public bool HasItems => Cart.Count > 0;
        /// <summary>
        /// Counts units rather than lines, so one line with Qty 3 counts as 3.
        /// </summary>
        public int CartCount => Cart.Sum(l => l.Qty);
        public decimal Total => Cart.Sum(l => l.LineTotal);

        /// <summary>Btw in het mandje, per lijn met het eigen percentage uit het
        /// lijntotaal teruggerekend.</summary>
        public decimal VatAmount => Cart.Sum(l =>
            System.Math.Round(l.LineTotal * l.VatPercent / (100m + l.VatPercent), 2, System.MidpointRounding.AwayFromZero));
        /// <summary>
        /// The subtotal is the gross total minus the per-line VAT, which is rounded per line away
        /// from zero. For example, one 12.10 line at 21% gives VAT 12.10 × 21 / 121 = 2.10 and a
        /// subtotal of 10.00.
        /// </summary>
        public string SubtotalFmt => Currency.Fmt(Total - VatAmount);
        public string VatFmt => Currency.Fmt(VatAmount);

        /// <summary>Strook-label: één percentage als alle lijnen dat delen,
        /// anders het generieke "Btw".</summary>
        public string VatLabel
        {
            get
            {
                // Lines with a zero or negative total do not affect the label.
                var pcts = Cart.Where(l => l.LineTotal > 0).Select(l => l.VatPercent).Distinct().ToList();
                // Whole percentages print without decimals, for example "Btw 21%"; others use up
                // to two decimals in the current culture. No qualifying lines, or several distinct
                // rates, give plain "Btw".
                return pcts.Count == 1 ? "Btw " + (pcts[0] % 1 == 0 ? ((int)pcts[0]).ToString() : pcts[0].ToString("0.##")) + "%" : "Btw";
            }
        }
        public string TotalFmt => Currency.Fmt(Total);

        // ---- Klant ---------------------------------------------------------
        public CustomerVm Customer
        {
            get => _customer;
            set
            {
                // The dependent flags are raised only when Set reports an actual change.
                if (Set(ref _customer, value))
                {
                    OnPropertyChanged(nameof(HasMember));
                    OnPropertyChanged(nameof(ShowSubButtons));
                }
            }
        }
        /// <summary>
        /// The default customer counts as having no member.
        /// </summary>
        public bool HasMember => _customer != null && !_customer.IsDefault;
        public bool ShowSubButtons => HasMember && _subsAllowed;
        /// <summary>Het gekozen lid.</summary>
        public Member SelectedMember => _member;
        /// <summary>Actueel clubId (voor club-gebonden zoek-acties).</summary>
        public int CurrentClubId => _connectedUser?.CurrentClub?.Id ?? 0;

        // ---- Openstaande abo's ----
        public bool HasOutstanding => _outstandingCount > 0;
        /// <summary>
        /// Shows the summed remainder when at least one subscription has an open remainder.
        /// </summary>
        public string OutstandingLabel => HasOutstanding ? "Openstaand · " + Currency.Fmt(_outstandingTotal) : "Geen openstaande abo's";

        private void ComputeOutstanding()
        {
            DebugLog.Method($"member {_member?.MemberId ?? 0}");
            // Resets first, so a missing member or a failure yields "no outstanding". An exception
            // mid-loop keeps whatever was summed up to that point.
            _outstandingTotal = 0; _outstandingCount = 0;
            try
            {
                if (_member != null && _connectedUser != null && _member.MemberId > 0)
                    foreach (var s in new MemberSubscriptions(_connectedUser, _member).GetWithRemainder())
                    {
                        _outstandingTotal += s.Remainder; _outstandingCount++;
                    }
            }
            catch { }
            OnPropertyChanged(nameof(HasOutstanding));
            OnPropertyChanged(nameof(OutstandingLabel));
        }

        /// <summary>Gekocht, nog niet volledig betaald.</summary>
        public List<SubPickRow> GetOutstandingSubs()
        {
            DebugLog.Method($"member {_member?.MemberId ?? 0}");
            var rows = new List<SubPickRow>();
            var cu = _connectedUser;
            // Without a connection or a member the list is empty. A failure while listing returns
            // the rows gathered so far.
            if (cu == null || _member == null) return rows;
            try
            {
                foreach (var s in new MemberSubscriptions(cu, _member).GetWithRemainder())
                {
                    // The end date is optional; without it only the start date is shown.
                    string period = s.BeginDate.ToString("dd/MM/yyyy") + (s.EndDate.HasValue ? " – " + s.EndDate.Value.ToString("dd/MM/yyyy") : "");
                    rows.Add(new SubPickRow
                    {
                        Title = s.Subscription?.Description ?? "Abonnement",
                        Subtitle = period,
                        AmountFmt = Currency.Fmt(s.Remainder),
                        Amount = s.Remainder,
                        Tag = s
                    });
                }
            }
            catch { }
            return rows;
        }

        /// <summary>Alle actieve, in deze club verkoopbare abonnementen met het
        /// bedrag volgens de status van het lid.</summary>
        public List<SubPickRow> GetSellableSubs()
        {
            DebugLog.Method($"member {_member?.MemberId ?? 0}");
            var rows = new List<SubPickRow>();
            var cu = _connectedUser;
            // The list is empty without a connection or a member.
            if (cu == null || _member == null) return rows;
            try
            {
                int clubId = cu.CurrentClub?.Id ?? 0;
                foreach (var sub in cu.Subscriptions.SubscriptionList)
                {
                    // Skips null, inactive and subscriptions not open for sale in the current club
                    // (club id 0 when none is set).
                    if (sub == null || !sub.Active || !sub.get_HasClubAccessSales(clubId)) continue;
                    decimal amount = 0m;
                    // The price follows the member's status; if it cannot be determined the row
                    // still appears, at amount 0.
                    try { amount = sub.GetAmountByStatus(_member.StatusId, false); } catch { }
                    rows.Add(new SubPickRow
                    {
                        Title = sub.Description,
                        Subtitle = sub.SubscriptionType.ToString(),
                        AmountFmt = Currency.Fmt(amount),
                        Amount = amount,
                        Tag = sub
                    });
                }
            }
            catch { }
            return rows;
        }

        /// <summary>Verkoopbare klantenkaarten voor het gekozen lid.</summary>
        public List<SubCardVm> GetSellableCards() => GetSellableCards(_connectedUser, _member);
    }
}
