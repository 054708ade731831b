using System;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace Club_Desk
{
    /// <summary>ViewModel voor het scherm Verkoop (Verkopen).</summary>
    public partial class SellViewModel : ObservableObject
    {
        /// <summary>
        /// Verkoop-navigatie voor één lid: aankoopopties uit de verkoop-groepen met verkoop-toegang,
        /// status-/actiekortingen toegepast. Eigen scope — lidvenster/abonnementen ongewijzigd.
        /// </summary>
        public static List<SubCardVm> GetSellableCards(ConnectedUser cu, Member member)
        {
            DebugLog.Method($"member {member?.MemberId ?? 0} · status {member?.StatusId ?? 0}");
            var cards = new List<SubCardVm>();
            if (cu == null || member == null) return cards;
            try
            {
                var subs = cu.Subscriptions;
                int clubId = cu.CurrentClub?.Id ?? 0;

                // Naam van de statusactie (bij kortingen) — eenmalig opzoeken.
                string statusDesc = null;
                if (member.StatusId > 0)
                {
                    try { statusDesc = cu.Statusses?.FindById(member.StatusId)?.Description; }
                    catch { /* onderdrukken */ }
                }

                // Actiemotor eenmalig.
                Actions actions = null;
                try { actions = new Actions(cu); } catch { /* onderdrukken */ }

                foreach (Subscription sub in subs.SubscriptionList)
                {
                    // Inactive subscriptions and subscriptions without sales access for the
                    // current club are skipped. With no club loaded, clubId is 0.
                    if (sub == null || !sub.Active || !sub.get_HasClubAccessSales(clubId)) continue;

                    decimal basePrice = 0m;        // listprijs (standaardlid)
                    decimal statusPrice = 0m;      // na statuskorting
                    try { basePrice = subs.GetAmountByStatus(sub, 0, false); } catch { }
                    // If the status price cannot be read, it falls back to the list price, so the
                    // card shows no status reduction.
                    try { statusPrice = subs.GetAmountByStatus(sub, member.StatusId, false); }
                    catch { statusPrice = basePrice; }

                    // Actiekorting-overschrijving bovenop de statusprijs (best-effort).
                    decimal discount = 0m;
                    string actionLabel = null;
                    try
                    {
                        ClubAction action = actions?.GetAction(sub.Id, DateTime.Today, clubId, false);
                        if (action != null)
                        {
                            decimal d = action.CalculateDiscount(statusPrice);
                            if (d > 0m) { discount = d; actionLabel = action.Description; }
                        }
                    }
                    catch { /* geen clubactie mogelijk */ }

                    // For example, a list price of 40, a status price of 30 and an action discount
                    // of 5 give 25 to show. Price keeps 30, because SellMembership applies the
                    // action again on that basis.
                    decimal finalPrice = statusPrice - discount;
                    bool statusReduced = basePrice > 0m && statusPrice < basePrice;

                    // Badge: actiechip > statusactie-chip.
                    string discountBadge = null;
                    // An action label takes precedence over the status badge, even when both
                    // apply.
                    if (!string.IsNullOrEmpty(actionLabel)) discountBadge = actionLabel;
                    else if (statusReduced && !string.IsNullOrEmpty(statusDesc))
                    {
                        // The percent uses the list price as its base. 40 to 30 gives 25%.
                        // basePrice > 0 is checked in statusReduced, so there is no division by
                        // zero.
                        int pct = (int)Math.Round((basePrice - statusPrice) / basePrice * 100m);
                        // A reduction that rounds to 0% shows only the status name.
                        discountBadge = pct > 0 ? $"{statusDesc} −{pct}%" : statusDesc;
                    }

                    cards.Add(new SubCardVm
                    {
                        Title = sub.Description,
                        Badge = SubBadge(sub),
                        PriceFmt = Currency.Fmt(finalPrice),
                        Price = statusPrice,            // statusprijs excl. actie
                        OriginalPriceFmt = Currency.Fmt(basePrice),
                        HasDiscount = finalPrice < basePrice,
                        DiscountBadge = discountBadge,
                        Kind = SubKind(sub),
                        Tag = sub
                    });
                }
            }
            catch { /* lege lijst bij fout */ }
            return cards;
        }

        /// <summary>Koppeling badge → soort-icoon/kleur.</summary>
        private static string SubKind(Subscription s)
        {
            if (s.SubscriptionType == SubType.VisitsLimited) return "visits";
            if (s.SubscriptionType == SubType.Cost) return "cost";
            return "sub";
        }

        /// <summary>Badge afgeleid van type/periode/maximum.</summary>
        private static string SubBadge(Subscription s)
        {
            switch (s.SubscriptionType)
            {
                case SubType.VisitsLimited:
                    return (s.MaximumVisits ?? 0) > 0 ? $"{s.MaximumVisits} beurten" : "Beurten";
                case SubType.Cost:
                    return "Kost";
                default:
                    // Anything that is not Visits or Cost is labelled by whether it has a pay
                    // period.
                    if (!s.HasPayPeriod) return "Prepaid";          // geen herhaling
                    return "Maandelijks";                            // fallback
            }
        }

        /// <summary>
        /// Openstaande bedragen (resterend) per abonnement van het geselecteerde lid, voor
        /// restant-verkoop. Bron: MemberSubscriptions.GetWithRemainder (Remainder per sub-seq).
        /// </summary>
        public List<OutstandingRow> GetOutstandingRows()
        {
            DebugLog.Method($"member {_member?.MemberId ?? 0}");
            var rows = new List<OutstandingRow>();
            var cu = _connectedUser;
            if (cu == null || _member == null) return rows;
            try
            {
                var mss = new MemberSubscriptions(cu, _member);
                // Only subscriptions with a remainder are listed. The amount shown is that
                // remainder.
                foreach (MemberSubscription ms in mss.GetWithRemainder())
                {
                    rows.Add(new OutstandingRow
                    {
                        Title = ms.Subscription?.Description ?? "Abonnement",
                        DueFmt = "Vervalt " + ms.BeginDate.ToString("dd/MM/yyyy"),
                        AmountFmt = Currency.Fmt(ms.Remainder),
                        Amount = ms.Remainder,
                        Tag = ms
                    });
                }
            }
            catch { /* lege lijst bij fout */ }
            return rows;
        }

        /// <summary>Totaal openstaand bedrag — voor de Openstaande-knop.</summary>
        public string OutstandingTotalFmt => Currency.Fmt(_outstandingTotal);

        /// <summary>
        /// Verkoop-actie voor een abonnement (status-gebonden korting/promotie).
        /// Telt status- én actie-kortingen mee via CalculateDiscount(price).
        /// </summary>
        internal static void GetSubscriptionAction(ConnectedUser cu, int subId, DateTime beginDate, decimal price,
            out decimal? discount, out int? actionId, out string actionName)
        {
            DebugLog.Method($"sub {subId} · {Currency.Fmt(price)}");
            discount = null; actionId = null; actionName = null;
            try
            {
                var actions = new Actions(cu);
                int clubId = cu.CurrentClub?.Id ?? 0;
                ClubAction action = actions.GetAction(subId, beginDate, clubId, false);
                // No action or a non-positive discount leaves all three outputs null. Callers then
                // sell at the plain price.
                if (action == null) return;                                   // geen actie → klassiek
                decimal d = action.CalculateDiscount(price);                  // status- én actie-kortingen
                if (d <= 0m) return;                                          // regel niet van toepassing
                discount = d; actionId = action.Id; actionName = action.Description;
            }
            catch { /* precheck best-effort — nooit verkoop breken */ }
        }

        /// <summary>
        /// Verkoopt abonnement sub (periode vandaag) met prijs EXACT als getoond (std.lid + status + actie)
        /// én effectieve actie op de betaal-seq.
        /// </summary>
        public void SellMembership(Subscription sub, decimal amount)
        {
            DebugLog.Method($"sub {sub?.Id ?? 0} · member {_member?.MemberId ?? 0} · {Currency.Fmt(amount)}");
            var cu = _connectedUser;
            // An amount of 0 is allowed, so free memberships can be sold. Only negative amounts
            // are rejected silently.
            if (cu == null || _member == null || sub == null || amount < 0m) return;
            try
            {
                int clubId = cu.CurrentClub?.Id ?? 0;
                // A club id is needed for AddSubscription, so the sale stops with a message
                // instead of creating a subscription without a club.
                if (clubId <= 0) { Failed?.Invoke(T.Get("msgNoClubLoaded")); return; }

                Employee emp = cu.CurrentEmployee;

                // Actie/status-korting zoals getoond → effectieve actie op de betaal-seq.
                GetSubscriptionAction(cu, sub.Id, DateTime.Today, amount, out decimal? actionDisc, out int? actionId, out string actionName);

                // EXACTE prijs opleggen (standaardlid + status + actie); geen prorata in Verkopen.
                var r = _member.Subscriptions.AddSubscription(
                    sub.Id, clubId, amount,
                    new MemberOptions(0m),
                    0m, DateTime.Today, null,
                    " ", "",
                    0, emp?.FullName ?? string.Empty,
                    false, null,
                    -1, -1,
                    actionDisc, actionId, "",
                    false, 0, emp, 
                    false, false);

                if (r == null || r.ReturnCode != ReturnCodes.Ok)
                { Failed?.Invoke(!string.IsNullOrEmpty(r?.Message) ? T.Get("msgCreateSubscriptionFailedReason", r.Message) : T.Get("msgCreateSubscriptionFailed")); return; }

                // The new pay sequence id is used to reload the subscription. Its Remainder, not
                // the requested amount, becomes the cart line amount.
                int paySeq = r.IdCreated;

                var ms = new MemberSubscription(cu, paySeq, _member);
                AddSubLineToCart(paySeq, ms.Subscription?.Description ?? sub.Description, ms.Remainder, sub.Vat1 ?? 0m, _member.MemberId);
                // Outstanding is recomputed after the line is added, so the new subscription's
                // remainder is counted.
                ComputeOutstanding();
                Paid?.Invoke($"Abonnement toegevoegd: {sub.Description}" +
                             (actionDisc.HasValue ? $" · actie {actionName} −{Currency.Fmt(actionDisc.Value)}" : ""));
                MembershipSold?.Invoke(paySeq,  _member);
            }
            catch (Exception ex)
            { Failed?.Invoke(T.Get("msgSubscriptionFailed", ex.Message)); }
        }

        // ── Concept-aankoop (abo-wizard): abonnement aan het lid toevoegen, termijnen/NextBilling parametriseren. ──

        /// <summary>
        /// Concept-aankoop (abo-wizard): verkoopt abonnement met configureerbare prijs/prorata,
        /// startdatum, einddatum, auto-einddatum en beurten. Prijs + actie via GetSubscriptionAction.
        /// Het resterende bedrag komt als lijn op de verkoop.
        /// </summary>
        public void SellMembershipConfigured(Subscription sub, decimal price, decimal prorata,
            DateTime begin, DateTime? end, DateTime? autoEnd, int visits)
        {
            DebugLog.Method($"sub {sub?.Id ?? 0} · member {_member?.MemberId ?? 0} · {Currency.Fmt(price)}");
            var cu = _connectedUser;
            if (cu == null || _member == null || sub == null || price < 0m) return;
            try
            {
                int clubId = cu.CurrentClub?.Id ?? 0;
                if (clubId <= 0) { Failed?.Invoke(T.Get("msgNoClubLoaded")); return; }
                Employee emp = cu.CurrentEmployee;

                // The action is looked up for the chosen begin date, not for today, so a promotion
                // that is valid on the start day applies.
                GetSubscriptionAction(cu, sub.Id, begin, price, out decimal? actionDisc, out int? actionId, out string actionName);

                // audit: verkoop-employee = emp
                var r = _member.Subscriptions.AddSubscription(
                    sub.Id, clubId, price,
                    new MemberOptions(0m), prorata,
                    begin, end, " ", "",
                    0, emp?.FullName ?? string.Empty,
                    sub.HasPayPeriod, autoEnd,
                    visits, visits,
                    actionDisc, actionId, "",
                    false, 0, emp, 
                    false, false);

                if (r == null || r.ReturnCode != ReturnCodes.Ok)
                { Failed?.Invoke(!string.IsNullOrEmpty(r?.Message) ? T.Get("msgCreateSubscriptionFailedReason", r.Message) : T.Get("msgCreateSubscriptionFailed")); return; }

                int paySeq = r.IdCreated;
                var ms = new MemberSubscription(cu, paySeq, _member);
                AddSubLineToCart(paySeq, ms.Subscription?.Description ?? sub.Description, ms.Remainder, sub.Vat1 ?? 0m, _member.MemberId);
                ComputeOutstanding();
                Paid?.Invoke($"Abonnement toegevoegd: {sub.Description}" +
                             (actionDisc.HasValue ? $" · actie {actionName} −{Currency.Fmt(actionDisc.Value)}" : ""));
                MembershipSold?.Invoke(paySeq,  _member);
            }
            catch (Exception ex)
            { Failed?.Invoke(T.Get("msgSubscriptionFailed", ex.Message)); }
        }

        // ── Openstaanden-sectie: af te handelen bedrag per SeqNo-abonnement (cart-lijn). ──

        /// <summary>Voegt openstaand abonnementsbedrag toe als product-cart-lijn (idempotent per PaySeqNo).</summary>
        public void AddOutstandingToCart(MemberSubscription ms, decimal amount)
        {
            DebugLog.Method($"sub-seq {ms?.Id ?? 0} · {Currency.Fmt(amount)}");
            if (ms == null || amount <= 0m) return;
            // Niet dubbel dezelfde openstaande regel.
            if (Cart.Any(l => l.PaySequenceNo == ms.Id)) return;
            // ms.MemberId binds the line to the subscription's own member, and 0 is passed as the
            // sold-for id. A later customer switch to another member is then refused.
            AddSubLineToCart(ms.Id, ms.Subscription?.Description ?? "Abonnement", amount, ms.Subscription?.Vat1 ?? 0m,  0, ms.MemberId);
        }

        /// <summary>
        /// Zet een uitgestelde (geplande) activiteitsreservatie op de cart.
        /// Prijs = het nog openstaande bedrag van de reservatie (Remainder).
        /// Alleen geprogrammeerde activiteiten met kost zijn afrekenbaar.
        /// Geweigerd (gebruikersmelding, false) als de reservatie al op de sale staat, niets meer openstaat of als ze aan
        /// een ander lid hangt dan de reeds gekozen order-lid.
        /// </summary>
        public bool AddReservationToCart(Reservation res, out string error)
        {
            DebugLog.Method($"reservatie {res?.Id ?? 0} · lid {res?.MemberId ?? 0}");
            error = null;
            if (res == null) return false;

            // 1) reeds op de sale? (zelfde calId → weigeren)
            if (Cart.Any(l => l.CalId > 0 && l.CalId == res.CalendarId))
            { error = T.Get("msgReservationOnSaleAlready"); return false; }

            // 2) afrekenbaar / geprogrammeerd
            bool payable;
            // Any exception while reading program or cost counts as not payable, so a broken
            // reservation is refused instead of added at a wrong price.
            try { payable = res.HasProgram && res.CalendarItem.HasCost; }
            catch (Exception ex) { DebugLog.Warn($"reservatie beoordelen mislukt: {ex.Message}", "Sell"); payable = false; }
            if (!payable)
            { error = T.Get("msgReservationNotPayable"); return false; }

            // 3) bedrag: uitgesteld openstaand (Remainder)
            decimal remainder = 0m;
            try { remainder = res.Remainder; }
            catch (Exception ex) { DebugLog.Warn($"openstaand bedrag lezen mislukt: {ex.Message}", "Sell"); }
            // A remainder that is zero, negative or unreadable is refused as already paid.
            if (remainder <= 0m)
            { error = T.Get("msgReservationPaidAlready"); return false; }

            // 4) order-lid-discipline: ander lid → weigeren of wisselen (wisselt alleen bij lege cart)
            int orderMemberId = _member?.MemberId ?? 0;
            // With no member loaded the order member id is 0, so any reservation with a member id
            // above 0 leads to a switch attempt.
            if (orderMemberId != res.MemberId)
            {
                // A switch is tried only on an empty cart. If lines exist, the reservation is
                // refused rather than moving lines priced for another member.
                if (Cart.Count > 0)
                { error = T.Get("msgReservationOtherMember"); return false; }
                PickMember(res.MemberId);
                // PickMember can fail, for example through a refusal or a load error. In that case
                // the member stays unchanged and the reservation must still be refused.
                if ((_member?.MemberId ?? 0) != res.MemberId)
                { error = T.Get("msgReservationOtherMember"); return false; }
            }

            // 5) één cart-lijn (Qty 1) met vaste prijs + calId + setId
            decimal vat = 0m;
            try { vat = res.CalendarItem.Program.Vat; } catch { }
            string setId = null;
            try { setId = res.CalendarItem.SetId; } catch { }
            string name = res.Description;                              // activiteitsnaam = toelichting
            if (string.IsNullOrWhiteSpace(name)) name = T.Get("lblActivity");
            var product = new ProductVm
            {
                Id = $"res{res.Id}",                                    // res-prefix
                Name = name,
                Price = 0m
            };
            // Price is 0 on the product, so the line amount comes only from UnitOverride, which is
            // the open remainder.
            Cart.Add(new CartLineVm
            {
                Product = product,
                CustomName = name,
                Qty = 1,
                UnitOverride = remainder,                               // vaste prijs = openstaand bedrag
                VatPercent = vat <= 0m ? 0m : vat,
                CalId = res.CalendarId,
                SetId = setId,
                BoundMemberId = res.MemberId                            // lid-binding: UI-waarschuwing bij ander lid
            });
            Recalc();
            return true;
        }

        /// <param name="paySeq">PaySequenceNo van het (net verkochte) abonnement — bepaalt de SubScr-regel.</param>
        private void AddSubLineToCart(int paySeq, string desc, decimal amount, decimal vat, int aSoldForMemberId = 0, int aMemberId = 0)
        {
            // Normaliseer: resolve '0' hier, in ÉÉN centraal punt.
            if (aMemberId <= 0) aMemberId = aSoldForMemberId <= 0 ? (_member?.MemberId ?? 0) : aSoldForMemberId;
            DebugLog.Method($"pay-seq {paySeq} · {desc} · {Currency.Fmt(amount)}");
            var product = new ProductVm
            {
                Id = $"sub{paySeq}",          // sub-prefix
                Name = desc,
                Price = 0m
            };
            Cart.Add(new CartLineVm
            {
                Product = product,
                CustomName = desc,
                Qty = 1,
                UnitOverride = amount,        // vaste prijs = openstaand bedrag
                VatPercent = vat <= 0m ? 0m : vat,
                PaySequenceNo = paySeq,
                SoldSubscriptionMemberId = aSoldForMemberId,
                BoundMemberId = aMemberId
            });
            Recalc();
        }

        /// <summary>
        /// Koppelt een lid aan de verkoop: laadt het lid, past de statuskortingen toe, waarschuwt bij een
        /// geblokkeerd lid en herberekent het openstaande bedrag.
        /// </summary>
        public bool PickMember(int memberId)
        {
            DebugLog.Method($"member {memberId}");
            var cu = _connectedUser;
            if (cu == null || memberId <= 0) return false;
            // The refusal is checked before anything is loaded, so a refused switch leaves _member
            // and Customer untouched.
            if (RefuseCustomerSwitch(memberId)) return false; // klantwissel verboden als de order een lid-gebonden lijn heeft
            try
            {
                // 1e arg = ConnectedUser (NIET memberId).
                var m = new Member(cu, memberId, false, 0);
                _member = m;
                Customer = CustomerFromMember(m, false);     // Blocked/ Warning + Credit — messaging
                // Status discounts are refreshed only for a member with a status.
                // ApplyStatusDiscounts still runs for every member, so prices also go back for a
                // member without one.
                if (m.StatusId > 0) FreshStatusDiscounts(cu);
                ApplyStatusDiscounts();
                // A blocked member is still picked and true is returned. Blocking only gives a
                // sound and a warning here.
                if (m.Blocked)
                {
                    SoundService.Play("Error.wav");
                    Failed?.Invoke(T.Get("msgMemberBlockedWarn", string.IsNullOrWhiteSpace(m.BlockMessage) ? T.Get("msgMemberIsBlocked") : m.BlockMessage));
                }
                ComputeOutstanding();

                return true;
            }
            catch (Exception ex)
            {
                Failed?.Invoke(T.Get("msgLoadMemberFailed", ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Klantwissel verboden als de order een lijn heeft die aan een ander lid gebonden is (de
        /// prijs/actie werd voor het oorspronkelijke lid berekend).
        /// Meldt en retourneert true als geweigerd. Wissel uitsluitend op een lege order — of operator-bewust
        /// via "Lijn weghalen".
        /// </summary>
        private bool RefuseCustomerSwitch(int aNewMemberId)
        {
            // Only lines bound to a member (BoundMemberId > 0) count. Picking the member a line is
            // already bound to is allowed, so reselecting the same member never blocks.
            CartLineVm offending = Cart.FirstOrDefault(l => l.BoundMemberId > 0 && l.BoundMemberId != aNewMemberId);
            if (offending == null) return false;
            DebugLog.Warn($"klantwissel naar {aNewMemberId} geweigerd: lijn '{offending.Name}' is van lid {offending.BoundMemberId}", "Sell");
            SoundService.Play("Error.wav");
            Failed?.Invoke(T.Get("msgOrderHasMemberLine", offending.Name));
            return true;
        }

        public void PickSampleMember()
        {
            Customer = SampleData.Members().First();
        }

        /// <summary>Zet de kaartrechter terug op het default lid.</summary>
        public void SelectDefaultCustomer()
        {
            // Order met lijnen gebonden aan een ander lid → waarschuwing, geen wissel.
            if (RefuseCustomerSwitch(_defaultMemberId)) return;
            ResetToDefault();
        }

        private void ResetToDefault()
        {
            DebugLog.Method($"default member {_defaultMemberId}");
            _member = _defaultMember;
            Customer = _defaultMember != null && _defaultMemberId > 0
                ? CustomerFromMember(_defaultMember, isDefault: true)   // Blocked/ Warning
                : SampleData.DefaultCustomer();
            ApplyStatusDiscounts();   // terug naar normale verkoopprijzen
            ComputeOutstanding();     // terug naar default lid

        }

        /// <summary>Laadt het default lid uit param "bar_default_member_id" (0/afwezig = geen → hardcoded walk-in).</summary>
        private void LoadDefaultMember(ConnectedUser cu)
        {
            DebugLog.Method();
            int id = 0;
            // A missing, unparsable or negative parameter gives 0, the walk-in case.
            try { int.TryParse(cu.GetParameterValue("bar_default_member_id", 0), out id); }
            catch { id = 0; }
            _defaultMemberId = id < 0 ? 0 : id;

            try
            {
                // eerste arg = ConnectedUser (NIET memberId).
                var m = new Member(cu, _defaultMemberId, true, 0);
                _member = m;
                _defaultMember = m;
                _customer = CustomerFromMember(m, true);
            }
            catch
            {
                _member = null;
                _defaultMember = null;
                _customer = SampleData.DefaultCustomer();   // terugval: hardcoded walk-in
            }
        }

        /// <summary>
        /// Telt een betaalde lijn mee voor de opbrengst. Het artikel (PosItem.Revenue) en de betaalwijze
        /// (IsRevenue) moeten beide meetellen. PayId ≤ 0 ⇒ niet te filteren ⇒ wel meetellen.
        /// Bij lege cache of fout ook true.
        /// </summary>
        internal static bool CountsAsRevenue(ConnectedUser cu, PosItem pi, int payId)
        {
            // An item with Revenue false never counts, whatever the pay method is. A null item
            // does count.
            if (!(pi?.Revenue ?? true)) return false;                      // artikel ⇒ nooit opbrengst
            if (payId <= 0) return true;                                    // geen betaalwijze ⇒ geen uitsluiting
            try
            {
                // An unknown pay id, or a null cache, counts as revenue.
                bool? pmRev = cu?.PayMethods?.FindById(payId)?.IsRevenue;
                return pmRev ?? true;                                        // neutraal default
            }
            catch { return true; }                                          // cache leeg/fout ⇒ meetellen
        }

        /// <summary>
        /// Bouwt de betaalwijze-lijst voor het betaalscherm: club-toegang (HasClubAccess) + usedInBar,
        /// coupons alleen als "bartender_enable_coupon" aan staat. Clubsaldo wordt altijd als laatste toegevoegd.
        /// </summary>
        internal static List<TenderVm> BuildTenders(ConnectedUser cu)
        {
            DebugLog.Method($"club {cu?.CurrentClub?.Id ?? 0}");
            var tenders = new List<TenderVm>();
            int clubId = cu.CurrentClub?.Id ?? 0;
            // Any value other than "0" turns coupons on.
            bool enableCoupon = cu.GetParameterValue("bartender_enable_coupon", 0) != "0";
            foreach (PayMethod pm in cu.PayMethods)
            {
                if (pm == null) continue;
                if (!pm.UsedInBar) continue;                                    // alleen barbetaalwijzen
                if (!pm.HasClubAccess(clubId)) continue;                        // club-filter
                if (pm.IsCoupon && !enableCoupon) continue;                     // coupons alleen als ingeschakeld
                tenders.Add(new TenderVm
                {
                    Id = pm.Id.ToString(),
                    Name = pm.Description,
                    Glyph = GlyphForTender(pm),
                    PayId = pm.Id,
                    OpensDrawer = pm.OpenDrawer,
                    AskReceived = pm.AskReceived,
                    IsCoupon = pm.IsCoupon,
                    SendTerminal = pm.SendTerminal && pm.TerminalType == PayMethod.TerminalTypes.BankTerminal,
                    IsShopMaster = pm.TerminalType == PayMethod.TerminalTypes.ShopMaster
                });
            }

            // Coupons ingeschakeld maar geen coupon-betaalwijze voor de bar: eerste coupon-betaalwijze toevoegen.
            if (enableCoupon && !tenders.Any(t => t.IsCoupon))
            {
                foreach (PayMethod pm in cu.PayMethods)
                {
                    if (pm != null && pm.IsCoupon)
                    {
                        tenders.Add(new TenderVm { Id = pm.Id.ToString(), Name = pm.Description, Glyph = "\uE8F6", PayId = pm.Id, IsCoupon = true });
                        break;
                    }
                }
            }

            // Clubsaldo is een credit-tender: PayId = CreditPurchasePayId.
            tenders.Add(new TenderVm { Id = "credit", Name = "Clubsaldo", Glyph = "\uE850", PayId = cu.CreditPurchasePayId, IsCredit = true });

            return tenders;
        }

        private static string GlyphForTender(PayMethod pm)
        {
            // The terminal flag wins over the description. After that, the first keyword that
            // matches, in this order, picks the glyph.
            if (pm.SendTerminal) return "\uF17E"; // Terminaal
            string d = (pm.Description ?? string.Empty).ToLowerInvariant();
            if (d.Contains("bancontact") || d.Contains("contactless") || d.Contains("payconiq")) return "\uEA71"; // Contactless/mobiel
            if (d.Contains("kaart") || d.Contains("card") || d.Contains("visa") || d.Contains("master") || d.Contains("maestro") || d.Contains("terminal")) return "\uE8A1"; // Kaart
            if (d.Contains("rekening") || d.Contains("factuur") || d.Contains("invoice")) return "\uEF6E"; // Factuur
            if (d.Contains("bon") || d.Contains("coupon") || d.Contains("cadeau") || d.Contains("gift")) return "\uE8F6"; // Bon
            return "\uEF63"; // Wisselgeld / contant (default)
        }

        private static CustomerVm CustomerFromMember(Member m, bool isDefault)
        {
            // Default (walk-in) nooit geblokkeerd — ook niet als BLOCKED_MESSAGE per ongeluk is ingevuld.
            bool blocked = !isDefault && m.Blocked;
            return new CustomerVm
            {
                Id = isDefault ? "0" : m.MemberId.ToString(),
                Name = m.FullName,
                Num = "#" + m.MemberId.ToString(),
                Plan = isDefault ? string.Empty : SafePlan(m),
                Balance = m.Credit,
                Blocked = blocked,
                Warning = blocked ? (string.IsNullOrWhiteSpace(m.BlockMessage) ? "Lid is geblokkeerd" : m.BlockMessage) : string.Empty
            };
        }

        private static string SafePlan(Member m)
        {
            try
            {
                // bij geen sub → null
                string d = m.CurrentSubscription?.Subscription?.Description;
                return string.IsNullOrWhiteSpace(d) ? "Lid" : d;
            }
            catch { return "Lid"; }
        }

        public TenderVm SelectedTender
        {
            get => _selectedTender;
            private set => Set(ref _selectedTender, value);
        }

        private void SelectTender(TenderVm t)
        {
            DebugLog.Method($"tender {t?.Id} · {t?.Name}");
            if (t == null) return;
            // A coupon tender never becomes SelectedTender. It is turned into a coupon payment
            // instead, so the real tender for any rest stays as it was.
            if (t.IsCoupon) { AddCouponPayment(); return; }   // coupon wordt een coupon-betaling, geen tender-selectie

            SelectedTender = t;

            // Exactly one tender is marked selected, matched by Id. Ids are pay method ids as
            // text, plus "credit" for the club balance.
            foreach (var tv in Tenders)
                tv.IsSelected = tv.Id == t.Id;

            OnPropertyChanged(nameof(IsCash));
            OnPropertyChanged(nameof(PayLabel));
            OnPropertyChanged(nameof(PayEnabled));
            OnPropertyChanged(nameof(PayGlyph));
            (PayCommand as RelayCommand)?.RaiseCanExecuteChanged();   // Bevestigen-modus kan op tender-selectie wijzigen
            RaiseInvoiceEnabledChanged();                              // "Op rekening"-knop kan naar IsShopMaster wisselen, order-breed
        }

        public bool HasCoupon => SaleCoupons.Count > 0;

        /// <summary>Som van het straks aangerekende deel van alle coupon-betalingen.</summary>
        public decimal CouponTotal => SaleCoupons.Sum(x => x.Amount);
        public string CouponTotalFmt => Currency.Fmt(CouponTotal);

        /// <summary>Te betalen na aftrek van de coupon-betalingen.</summary>
        public decimal AmountDue => Math.Max(0m, Total - CouponTotal);
        public string AmountDueFmt => Currency.Fmt(AmountDue);

        /// <summary>Alles gedekt door couponsaldo's ⇒ de gewone betaalknop vervalt.</summary>
        public bool CouponsCoverAll => CouponTotal > 0m && AmountDue <= 0m;

        /// <summary>Coupons dekken niet alles ⇒ het restant loopt via een "echte" kiesbare tender.</summary>
        public bool HasCouponRest => HasCoupon && AmountDue > 0m;

        public ICommand RemoveCouponCommand => _removeCoupon ?? (_removeCoupon = new RelayCommand(o => RemoveCoupon(o as SaleCouponVm)));

        /// <summary>
        /// Herverdeelt álle coupon-betalingen over het te betalen totaal: elke coupon dekt in volgorde
        /// zoveel als zijn saldo en het resterende bedrag toelaten. Meldt daarna alle afhankelijke
        /// eigenschappen en de betaalknoppen.
        /// </summary>
        private void RecalcCoupons()
        {
            // The split starts from the full Total on every call, so adding or removing a coupon,
            // or changing a cart line, moves the amounts of all coupons.
            decimal remainingDue = Total;                 // verdeelbasis: de te betalen lijnen
            foreach (var cp in SaleCoupons)
            {
                // Each coupon covers at most its own balance and at most what is still unpaid, in
                // list order. With a total of 50 and coupons of 30 and 40, the first covers 30 and
                // the second covers 20. A later coupon can end at 0 but is still kept in the list.
                // Math.Max keeps a negative total or balance from producing a negative amount.
                decimal dek = Math.Max(0m, Math.Min(cp.Balance, remainingDue));
                cp.Amount = dek;
                remainingDue -= dek;
            }

            // Every derived pay property is raised because the coupon amounts feed CouponTotal,
            // AmountDue and the pay button state. If one of them is left out, the screen shows
            // stale values.
            OnPropertyChanged(nameof(HasCoupon));
            OnPropertyChanged(nameof(CouponTotal));
            OnPropertyChanged(nameof(CouponTotalFmt));
            OnPropertyChanged(nameof(AmountDue));
            OnPropertyChanged(nameof(AmountDueFmt));
            OnPropertyChanged(nameof(CouponsCoverAll));
            OnPropertyChanged(nameof(HasCouponRest));
            OnPropertyChanged(nameof(IsCash));
            OnPropertyChanged(nameof(ChangeFmt));
            OnPropertyChanged(nameof(PayEnabled));
            OnPropertyChanged(nameof(PayLabel));
            OnPropertyChanged(nameof(PayGlyph));
            OnPropertyChanged(nameof(PayAmountFmt));
            (PayCommand as RelayCommand)?.RaiseCanExecuteChanged();
            RaiseInvoiceEnabledChanged();
        }

        private static string CouponLabelOf(Coupon c) => c != null
            ? (c.CouponNumber > 0 ? c.CouponNumber.ToString() : c.Key)
            : string.Empty;
    }
}
