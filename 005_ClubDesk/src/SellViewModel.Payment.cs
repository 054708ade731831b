/*
 * Checks out the current cart in a fixed order. It validates the tender or split, the cart lines
 * and any gift vouchers, then deducts voucher balances and collects terminal or ShopMaster
 * amounts. Only then does it create a bill, book each line against the payment parts and
 * optionally book an invoice, before printing the receipt, QR tickets and voucher PDFs. Locals
 * such as couponAmts, bill, terminalPaid, paysBooked and saleBooked record how far the run got.
 * The catch block reads them to choose between rolling back the bill, refunding vouchers or only
 * reporting.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Club_Desk
{
    public partial class SellViewModel : ObservableObject
    {
        /// <summary>
        /// Runs one checkout attempt. Every validation failure reports through Failed and returns
        /// before anything is deducted or booked, except where vouchers were already deducted and
        /// are refunded first.
        /// </summary>
        private void Pay(object a)
        {
            // Gesplitste betaling: de eerste betaalwijze komt dan uit _splitParts.
            var splitParts = _splitParts;
            // PayEnabled only gates a plain payment; a prepared split goes ahead even when
            // PayEnabled is false.
            if (splitParts == null && !PayEnabled) return;
            // Kaart op het leesapparaat: dan niet afrekenen.
            if (BlockedByCardInReader?.Invoke() == true) return;

            // The fields are read once into locals, so the whole run works on the same user,
            // invoice request and split.
            var cu = _connectedUser;
            var request = _invoiceRequest;
            // first may be null when no tender is selected; later checks accept that only when
            // vouchers cover the whole amount.
            var first = splitParts is not null ? splitParts[0].Item1 : SelectedTender;
            DebugLog.Method(TotalFmt + " · " + (splitParts is not null
                                ? string.Join(" + ", splitParts.Select(p => p.Item1.Name))
                                : first?.Name ?? "?") + " · " + Cart.Count + " regels", nameof(Pay));
            // Een herhaalde afrekening mag geen oude PDF's opnieuw uitprinten.
            _pendingVoucherPdfs.Clear();
            // In preview mode or without a connected user, the sale is only shown as paid through
            // PayUiOnly, and the split parts with their amounts are appended to the message.
            if (App.UiPreview || cu == null || (first == null && !CouponsCoverAll)) { PayUiOnly("Betaald (preview)" +
                (splitParts is not null ? " · " + string.Join(" + ", splitParts.Select(p => p.Item1.Name + " " + Currency.Fmt(p.Item2))) : "")); return; }
            // id's + afgeboekte bedragen van de gebruikte cadeaubonnen.
            var couponAmts = new List<KeyValuePair<int, decimal>>();
            // Also counts amounts accepted through ShopMaster; the failure paths use it to tell
            // staff that money was already taken outside the bill.
            decimal terminalPaid = 0;        // reeds via het commerciële toestel ingezameld
            Bill bill = null;
            // paysBooked turns true as soon as one booking is written against the bill, and
            // saleBooked once every line is booked; the catch block rolls back only while both are
            // false.
            bool paysBooked = false, saleBooked = false;
            // A missing club gives 0, which is rejected right after inside the try.
            int clubId = cu.CurrentClub?.Id ?? 0;
            var emp = cu.CurrentEmployee?.FullName ?? string.Empty;
            try
            {
                if (clubId <= 0) { Failed?.Invoke(T.Get("msgNoClubLoaded")); return; }
                // Without a selected member the sale goes to the default member id.
                int memberId = _member?.MemberId ?? _defaultMemberId;
                if (request != null && IsWalkInSale && request.MemberId > 0) memberId = request.MemberId;   // factuur-eigenaar, niet "Anonymous"
                decimal total = Total;
                var lines = Cart.ToList();
                var coupons = SaleCoupons.Where(x => x.Amount > 0 && x.CouponId > 0).ToList();
                // The rest left for real tenders after vouchers, never negative: total 30 with
                // vouchers of 10 and 25 gives max(0, -5) = 0.
                decimal lineAmount = Math.Max(0m, total - coupons.Sum(x => x.Amount));
                if (lineAmount > 0 && first == null) { Failed?.Invoke(T.Get("msgChoosePayMethodForRest", Currency.Fmt(lineAmount), "", "")); return; }

                // Af te boeken betalingsregels: gesplitst, anders 1 regel — de gekozen wijze.
                var parts = new List<Tuple<TenderVm, decimal>>();
                if (splitParts is not null)
                {
                    // A split may not contain voucher or credit tenders, and its rounded sum must
                    // equal the rounded rest, e.g. 6 + 4 against a rest of 10.
                    if (splitParts.Any(p => p.Item1.IsCoupon || p.Item1.IsCredit)
                        || cu.RoundMoney(splitParts.Sum(p => p.Item2)) != cu.RoundMoney(lineAmount))
                    { Failed?.Invoke(T.Get("msgSplitNotBalanced", Currency.Fmt(lineAmount), "", "")); return; }
                    parts.AddRange(splitParts);
                    // If the rounded sums matched but the raw ones did not, the last part absorbs
                    // the difference: rest 10.004 with parts 6 and 4 makes the last part 4.004.
                    int last = parts.Count - 1;   // de laatste regel krijgt het (ev. gecorrigeerde) rest
                    parts[last] = Tuple.Create(parts[last].Item1, lineAmount - parts.Take(last).Sum(p => p.Item2));
                }
                else if (first != null && lineAmount > 0) { parts.Add(Tuple.Create(first, lineAmount)); }

                // Vouchers cannot pay for voucher sales, credit top-ups or a sale paid with club
                // credit.
                if (coupons.Count > 0)
                {
                    if (lines.Any(l => l.IsCoupon)) { Failed?.Invoke(T.Get("msgVoucherNotPaidByVoucher")); return; } // een cadeaubon koopt niet met een cadeaubon
                    if (lines.Any(l => l.IsCreditTopUp)) { Failed?.Invoke(T.Get("msgTopUpNotPaidByVoucher")); return; }
                    if (first != null && first.IsCredit) { Failed?.Invoke(T.Get("msgCreditNotWithVouchers")); return; }
                }
                if (first != null && first.IsCredit)
                {
                    // Subscription instalments (PaySequenceNo > 0) cannot be paid from club
                    // credit.
                    if (lines.Any(l => l.PaySequenceNo > 0)) { Failed?.Invoke(T.Get("msgSubscriptionNotPaidByCredit")); return; }
                }
                // Stops the checkout when this returns true; no message is raised here for that
                // case.
                if (RefuseSettledSubscriptionLine(cu, lines)) return;
                if (first != null && first.IsCredit)
                {
                    if (lines.Any(l => l.IsCoupon)) { Failed?.Invoke(T.Get("msgVouchersNotPaidByCredit")); return; }
                    if (lines.Any(l => l.CalId > 0)) { Failed?.Invoke(T.Get("msgActivityNotPaidByCredit")); return; }
                    if (lines.Any(l => l.IsCreditTopUp)) { Failed?.Invoke(T.Get("msgTopUpNotPaidByCredit")); return; }
                }
                // Een gewone lijn zonder artikel kan niet geboekt worden. Inschrijvingen,
                // bonnen en opladingen hebben geen artikel nodig.
                var noArticle = lines.FirstOrDefault(l => !l.IsCoupon && !l.IsCreditTopUp
                                                        && l.PaySequenceNo <= 0 && l.CalId <= 0
                                                        && (l.BilledItem ?? l.Product?.Item) == null);
                if (noArticle != null) { Failed?.Invoke(T.Get("msgLineWithoutArticle", noArticle.Name, "","")); return; }
                // The re-read happens before any deduction, so a failure here leaves every voucher
                // untouched.
                if (coupons.Count > 0)
                {
                    // Bonnen opnieuw inlezen: een andere POS kan er ondertussen al op geboekt hebben.
                    foreach (var sc in SaleCoupons.Where(x => x.CouponId > 0).ToList())
                    {
                        Coupon fresh;
                        try { fresh = new Coupon(cu, sc.CouponId); }
                        catch (Exception rx) { Failed?.Invoke(T.Get("msgRereadGiftVoucherFailed", sc.Label, rx.Message, "")); return; }
                        // The cached voucher is replaced, so the deduction further down works on
                        // the fresh object.
                        _coupons[sc.CouponId] = fresh;
                        sc.Balance = fresh.Remainder;
                        sc.ValidTo = fresh.ValidTo;
                        // RecalcCoupons runs before stopping, so the screen shows amounts based on
                        // the fresh balance.
                        if (fresh.IsExpired) { RecalcCoupons(); Failed?.Invoke(T.Get("msgGiftVoucherExpiredOn", sc.Label, fresh.ValidTo.ToString("dd/MM/yyyy"),"")); return; }
                    }
                    RecalcCoupons();   // bedragen opnieuw berekenen obv het verse saldo
                    coupons = SaleCoupons.Where(x => x.Amount > 0 && x.CouponId > 0).ToList();
                    decimal freshLine = Math.Max(0m, total - coupons.Sum(x => x.Amount));
                    // Stops when the fresh balances change what is left to pay, so the cashier
                    // sees the new rest before anything is taken.
                    if (freshLine != lineAmount) { Failed?.Invoke(T.Get("msgGiftVoucherBalanceChanged", Currency.Fmt(freshLine), "", "")); return; }
                    if (lineAmount > 0 && first == null) { Failed?.Invoke(T.Get("msgChoosePayMethodForRest", Currency.Fmt(lineAmount), "", "")); return; }
                }

                // Saldi van de cadeaubonnen eerst afboeken.
                foreach (var sc in coupons)
                {
                    // A false result or an exception both count as a failed deduction.
                    bool deducted = false;
                    try { if (_coupons.TryGetValue(sc.CouponId, out var c)) deducted = c.SubstractAmount(sc.Amount); }
                    catch (Exception dex) { DebugLog.Warn("cadeaubon " + sc.CouponId + " afboeken mislukt: " + dex.Message, "Sell"); }
                    // couponAmts holds only vouchers already deducted, so the refund covers
                    // exactly those before stopping.
                    if (!deducted) { RefundCoupons(cu, couponAmts, emp); Failed?.Invoke(T.Get("msgGiftVoucherInsufficientSaleCancelled", sc.Label, "","")); return; }
                    couponAmts.Add(new KeyValuePair<int, decimal>(sc.CouponId, sc.Amount));
                }

                // Regels die via het commerciële toestel lopen, worden vóór het boeken geïnd;
                // wordt dat geweigerd of mislukt het, dan wordt niets geboekt.
                bool useTerminal = RequestTerminalPayment != null && TerminalGateway.IsConfigured(cu);
                // Counted once so that a split with two or more terminal parts asks for
                // confirmation per part.
                int terminalParts = useTerminal
                    ? parts.Count(p => p.Item1.SendTerminal) : 0;

                // Parts that go neither through the terminal nor through ShopMaster are skipped
                // here and only booked on the bill.
                foreach (var p in parts)
                {
                    bool viaTerminal = useTerminal && p.Item1.SendTerminal;
                    bool viaShopMaster = !viaTerminal && p.Item1.IsShopMaster && RequestShopMasterPayment != null;
                    if (!viaTerminal && !viaShopMaster) continue;
                    // Bij meerdere toestelregels eerst bevestigen; geweigerd = verkoop gestopt.
                    bool ok;
                    // A refused confirmation is handled exactly like a failed collection.
                    if (viaTerminal && terminalParts > 1 && ConfirmTerminalSend != null
                        && !ConfirmTerminalSend(p.Item1.Name, p.Item2)) ok = false;
                    else ok = viaTerminal
                        ? RequestTerminalPayment(memberId, p.Item2)
                        : RequestShopMasterPayment(memberId, p.Item2);
                    if (!ok)
                    {
                        // Vouchers go back first, whatever was already collected.
                        RefundCoupons(cu, couponAmts, emp);
                        // When an earlier part was already collected, a history note on the member
                        // asks for a manual refund; failures writing the note are ignored.
                        if (terminalPaid > 0)
                        {
                            // Niets geboekt, maar wél al op het commerciële toestel geïnd: dát moet
                            // toch sporen — handmatig terugbetalen.
                            try { _member?.AddHistoryLog(emp, "Club Desk - BAR",
                                "Gesplitste betaling gestopt bij " + p.Item1.Name + " NADAT " + Currency.Fmt(terminalPaid)
                                + " op het toestel geïnd was. Niets geboekt — bedrag handmatig terugbetalen.", "NEE"); }
                            catch { }
                            Failed?.Invoke(T.Get("msgSplitStoppedAfterCollected", p.Item1.Name, Currency.Fmt(terminalPaid), ""));
                        }
                        else Failed?.Invoke(T.Get(viaTerminal ? "msgTerminalPaymentSaleCancelled" : "msgShopMasterPaymentSaleCancelled"));
                        return;
                    }
                    // Adds the amount only after the terminal or ShopMaster accepted it.
                    terminalPaid += p.Item2;
                }

                // Het pay_id van de cadeaubon-betaalwijze.
                int cadPayId = Tenders.FirstOrDefault(t => t.IsCoupon)?.PayId ?? 0;
                // Fallback pay id for lines whose draw returns nothing: the chosen tender when a
                // rest is paid, else the voucher tender, e.g. a sale fully covered by vouchers
                // uses cadPayId.
                int linePayId = lineAmount > 0 && first != null ? first.PayId
                              : coupons.Count > 0 ? cadPayId
                              : first?.PayId ?? cadPayId;
                // Three parallel lists describe the payment parts at equal indexes: vouchers
                // first, then the tender parts, each with its rounded amount still to distribute.
                var partPayIds = new List<int>();
                var partCouponIds = new List<int?>();
                var partLeft = new List<decimal>();

                foreach (var c in coupons)
                {
                    partPayIds.Add(cadPayId);
                    partCouponIds.Add(c.CouponId);
                    partLeft.Add(cu.RoundMoney(c.Amount));
                }
                foreach (var p in parts)
                {
                    partPayIds.Add(p.Item1.PayId);
                    partCouponIds.Add(null);
                    partLeft.Add(cu.RoundMoney(p.Item2));
                }
                // Shared by every draw call, so successive cart lines consume the parts in order
                // instead of each starting at the first part.
                int partIdx = 0;
                // Verdeelt een lijnbedrag over de betalingsregels, in volgorde.
                Func<decimal, List<Tuple<int, int?, decimal>>> draw = amount =>
                {
                    amount = cu.RoundMoney(amount);
                    var result = new List<Tuple<int, int?, decimal>>();
                    while (amount > 0 && partIdx < partPayIds.Count)
                    {
                        decimal piece = Math.Min(amount, partLeft[partIdx]);
                        if (piece > 0) result.Add(Tuple.Create(partPayIds[partIdx], partCouponIds[partIdx], piece));
                        amount = cu.RoundMoney(amount - piece);
                        partLeft[partIdx] = cu.RoundMoney(partLeft[partIdx] - piece);
                        // A part is left behind once its remaining amount reaches zero.
                        if (partLeft[partIdx] <= 0) partIdx++;
                    }
                    return result;
                };
                // Same draw without the voucher id, for bookings that only take a pay id and
                // amount.
                Func<decimal, List<Tuple<int, decimal>>> draw2 = amount =>
                {   // 2-tuple (pay_id, bedrag)
                    return draw(amount).Select(t => Tuple.Create(t.Item1, t.Item3)).ToList();
                };
                // Het pay_id van het grootste deel, anders de betaalwijze van de bon.
                Func<List<Tuple<int, decimal>>, int> payIdOf = drawn =>
                    drawn.Count > 0 ? drawn.OrderByDescending(t => t.Item2).First().Item1 : linePayId;

                var couponQrUrls = new List<string>();               // QR-url per verkochte cadeaubon
                // Club credit path: the whole bill is paid from the member's credit instead of
                // from the parts.
                if (first != null && first.IsCredit)
                {   // betalen met het clubtegoed van het lid
                    if (_member == null) { Failed?.Invoke(T.Get("msgCreditNeedsMember")); return; }
                    // A missing or unparsable parameter leaves the limit at 0. Credit 5, total 20
                    // and limit 20 gives -15, which is not below -20, so the sale is allowed.
                    int limit = 0; int.TryParse(cu.GetParameterValue("bartender_min_negative_credit", 0), out limit);
                    if (_member.Credit - total < -1 * limit) { Failed?.Invoke(T.Get("msgInsufficientClubCredit", Currency.Fmt(_member.Credit), "","")); return; }

                    bill = cu.BillFactory.AddNewBill(total, memberId, _posPointId, clubId, emp);
                    // One payment row for the full bill amount with pay id 0.
                    bill.InsertItem(bill.Amount, emp, 0, DateTime.Today, null, string.Empty, clubId, null);
                    foreach (var l in lines)
                    {
                        var item = l.BilledItem ?? l.Product?.Item;
                        // Each line is taken from credit separately and the credit entry is linked
                        // to the bill.
                        int creditSequenceNo = _member.SubstractCredit(l.LineTotal, l.Name, emp, _posPointId, clubId, null);
                        _member.SetCreditBill(creditSequenceNo, bill.Id, DateTime.Today);
                        // Set right after the first credit entry, so any later failure is reported
                        // instead of rolled back.
                        paysBooked = true;
                        cu.PaymentFactory.SellPosItem(memberId, l.LineTotal, creditSequenceNo, null, _posPointId,
                            item?.Id ?? 0, l.Name, l.Qty, item?.Revenue ?? true, item?.RevenueId ?? 0, l.VatPercent,
                            clubId, emp, bill.Id, null, null, "", l.ModifierText,
                            null, null, null, null, null, null, l.DiscountPercent > 0 ? l.DiscountPercent : (decimal?)null);
                        // The last argument is true on this path and false on the normal path.
                        ApplyStockAndPoints(cu, item, l, emp, clubId, true);
                    }
                }
                else
                {
                    bill = cu.BillFactory.AddNewBill(total, memberId, _posPointId, clubId, emp);
                    // Counts payment rows inserted on the bill.
                    int firstLinePayId = 0;
                    foreach (var c in coupons)   // cadeaubon(nen)
                    { bill.InsertItem(c.Amount, emp, cadPayId, DateTime.Today, null, "Cadeaubon " + c.Label, clubId, c.CouponId); firstLinePayId++; }
                    foreach (var p in parts)     // betalingsmiddelen (cash / bancontact / …)
                    { bill.InsertItem(p.Item2, emp, p.Item1.PayId, DateTime.Today, null, string.Empty, clubId, null); firstLinePayId++; }
                    // Reached only when there are no vouchers and no parts, e.g. a chosen tender
                    // with a rest of 0 gives one row of 0.
                    if (first != null && firstLinePayId == 0)   // nog geen betalingsregel → 1 lijn met de gekozen wijze
                    { bill.InsertItem(lineAmount, emp, first.PayId, DateTime.Today, null, string.Empty, clubId, null); firstLinePayId++; }
                    // Keeps at least one payment row on the bill, using the voucher pay id.
                    if (firstLinePayId == 0) bill.InsertItem(0, emp, cadPayId, DateTime.Today, null, string.Empty, clubId, null);
                    foreach (var l in lines)
                    {
                        // Subscription instalments keep the voucher ids from draw; the helper sets
                        // paysBooked itself.
                        if (l.PaySequenceNo > 0) { BookSubscriptionPayment(cu, l, draw(l.LineTotal), clubId, emp, bill.Id, ref paysBooked); continue; }
                        // Drawn before the line type is checked, so a paid reservation that is
                        // skipped still consumes its share of the parts.
                        var parts2 = draw2(l.LineTotal);
                        if (l.IsCoupon) { couponQrUrls.Add(BookCouponSale(cu, l, payIdOf(parts2), clubId, emp, bill.Id, memberId)); paysBooked = true; continue; }
                        if (l.IsCreditTopUp) { BookCreditTopUp(cu, l, payIdOf(parts2), clubId, emp, bill.Id); paysBooked = true; continue; }
                        if (l.CalId > 0) { BookActivityPayment(cu, l, payIdOf(parts2), emp, bill.Id); paysBooked = true; continue; }
                        if (l.IsPaidReservation) continue;
                        var item = l.BilledItem ?? l.Product?.Item;
                        // Index of the largest piece, first one on ties.
                        int bigIdx = 0;
                        for (int i = 1; i < parts2.Count; i++) if (parts2[i].Item2 > parts2[bigIdx].Item2) bigIdx = i;
                        // One sale row per payment piece, so one line can be booked across several
                        // tenders.
                        for (int i = 0; i < parts2.Count; i++)
                        {
                            bool revenue = CountsAsRevenue(cu, item, parts2[i].Item1);
                            cu.PaymentFactory.SellPosItem(memberId, parts2[i].Item2, null, parts2[i].Item1, _posPointId,
                                item?.Id ?? 0, l.Name, i == bigIdx ? l.Qty : 0, revenue, item?.RevenueId ?? 0, l.VatPercent,
                                clubId, emp, bill.Id, null, null, "", l.ModifierText,
                                null, null, null, null, null, null, l.DiscountPercent > 0 ? l.DiscountPercent : (decimal?)null);
                        }
                        ApplyStockAndPoints(cu, item, l, emp, clubId, false);
                    }
                }
                // From here on the catch block no longer rolls back; it only reports.
                saleBooked = true;
                ExpireEmptyCoupons(cu, couponAmts);

                // Cleared so a later failure neither refunds nor lists these vouchers.
                couponAmts.Clear();

                // Een fout bij de factuur mag de verkoop niet terugdraaien.
                Invoice invoiceBooked = null;
                // The invoice error is shown only after the sale has been finished on screen.
                string invoiceError = null;
                if (request != null)
                {
                    try { invoiceBooked = CreateSaleInvoice(cu, bill, lines, request, emp);
                        InvoiceDetails.ApplyDeskStatus(cu, invoiceBooked, emp); }
                    catch (Exception ix) { invoiceError = ix.Message; DebugLog.Warn("factuur bij bon " + bill.Id + " mislukt: " + ix.Message, "Sell"); }
                }

                // QR-tickets: begunstigde is het lid van de bon, anders het standaardlid.
                Member qmember = _member != null && _member.MemberId > 0 ? _member : _defaultMember;
                // Loads the default member when no usable member is set; a failed load leaves
                // qmember null.
                if (qmember == null || qmember.MemberId <= 0) { if (_defaultMemberId > 0) { try { qmember = new Drabezo.TorveNo.BusinessLayer.Member(cu, _defaultMemberId, false, 0); } catch { qmember = null; } } }
                // When true, the QR tickets go on the sale receipt; otherwise they are printed
                // separately after it.
                bool preferPrinter = QrTickets.Aggregate(cu);
                var ticketRequests = new List<KeyValuePair<Drabezo.TorveNo.BusinessLayer.PosItem, int>>();
                foreach (var l in lines)
                {
                    var item = l.BilledItem ?? l.Product?.Item;
                    if (item != null && item.PrintQRCode)
                        ticketRequests.Add(new KeyValuePair<Drabezo.TorveNo.BusinessLayer.PosItem, int>(item, l.Qty));
                }
                var qrCards = ticketRequests.Count > 0 && preferPrinter ? QrTickets.Build(cu, qmember, emp, ticketRequests) : null;
                // A parameter value of "0" keeps voucher QR codes off the receipt.
                if (couponQrUrls.Count > 0 && cu.GetParameterValue("print_ticket_qr_code_coupon", 0) != "0")
                {
                    foreach (var url in couponQrUrls)
                    {
                        if (string.IsNullOrEmpty(url)) continue;
                        // A QR image that fails or comes back empty is skipped, and the remaining
                        // vouchers are still processed.
                        try { var png = ClubUtilities.GetQrImageRaw(url); if (png != null && png.Length > 0)
                            { (qrCards ?? (qrCards = new List<ReceiptQrModel>())).Add(new ReceiptQrModel { Image = png, Caption = "Cadeaubon" }); } }
                        catch (Exception qx) { DebugLog.Warn("coupon-QR mislukt: " + qx.Message, "Sell"); }
                    }
                }
                var couponTender = Tenders.FirstOrDefault(t => t.IsCoupon)?.Name ?? "Cadeaubon";
                var splitSuffix = string.Join(" + ", parts.Select(p => p.Item1.Name));   // rapporteert de VOLLEDIGE split, niet de eerste regel
                // Vouchers plus a cash and card split give the voucher tender name followed by
                // both tender names, joined with " + ".
                string receiptTender = coupons.Count > 0 ? (parts.Count > 0 ? couponTender + " + " + splitSuffix : couponTender)
                                     : parts.Count > 0 ? splitSuffix : first?.Name ?? string.Empty;
                // De kassalade opent alleen bij een betaalwijze die ze opent.
                bool drawerOpened = false;
                // A sale paid only with vouchers or club credit has no parts, so the drawer stays
                // closed.
                try { if (parts.Any(p => p.Item1.OpensDrawer)) { CashDrawer.Open(); drawerOpened = true; } }
                catch (Exception dx) { DebugLog.Warn("lade openen mislukt: " + dx.Message, "Sell"); }
                PrintSaleReceipt(cu, receiptTender, lines, total, qrCards, coupons, couponTender,
                                 parts.Select(p => Tuple.Create(p.Item1.Name, p.Item2)).ToList(), bill?.Id ?? 0);

                // De cadeaubon-PDF's, na het POS-ticket, per PDF.
                foreach (var pdf in _pendingVoucherPdfs)
                    try { PdfOutput.AskPrintOrOpen(null, pdf.Value, "cadeaubon_" + pdf.Key, "Cadeaubon " + pdf.Key, PdfOutput.A4Printer, 1); }
                    catch (Exception cpdf) { DebugLog.Warn("cadeaubon-PDF mislukt: " + cpdf.Message, "Sell"); }
                // Emptied after printing, so a next checkout does not print these PDFs again.
                _pendingVoucherPdfs.Clear();

                // Printed only when the invoice was booked without an error.
                if (invoiceBooked != null) PrintSaleInvoice(cu, invoiceBooked, emp);

                // QR-tickets niet op het kassaticket → hier rechtstreeks op de ticketprinter.
                if (ticketRequests.Count > 0 && !preferPrinter)
                {
                    try
                    {
                        // QR tickets built here when they were not put on the receipt.
                        var loose = QrTickets.Build(cu, qmember, emp, ticketRequests);
                        if (loose.Count > 0)
                        {
                            // Empty printer name when no client settings or ticket printer are
                            // set.
                            string tp = ((Application.Current as App)?.ClientSettings?.BarTicketPrinter) ?? string.Empty;
                            // Name and id go on the tickets only for a real member.
                            bool person = qmember != null && qmember.MemberId > 0;
                            ReceiptPrinter.PrintQrTickets(tp, loose, TicketHeaderLines(cu),
                                person ? qmember.FullName : string.Empty,
                                person ? qmember.MemberId : 0);
                        }
                    }
                    catch (Exception qx) { DebugLog.Warn("QR-tickets printen mislukt: " + qx.Message, "Sell"); }
                }

                string memo = "Betaald · " + TotalFmt + " · " + receiptTender;
                if (couponQrUrls.Count > 0) memo += " · cadeaubon " + string.Join(", ", couponQrUrls);
                // Remaining balance is the balance read at re-read time minus the amount taken,
                // never below zero.
                foreach (var sc in coupons) memo += " · bon " + sc.Label + " restsaldo " + Currency.Fmt(Math.Max(0m, sc.Balance - sc.Amount));
                if (drawerOpened) memo += " · lade geopend";
                if (invoiceBooked != null) memo += " · factuur " + invoiceBooked.Id;
                PayUiOnly(memo);
                // De factuur kon niet geboekt worden: de verkoop staat wél al op de rekening.
                if (invoiceError != null) Failed?.Invoke(T.Get("msgSaleBookedInvoiceFailed", bill.Id.ToString(), invoiceError, ""));
            }
            catch (Exception ex)
            {
                // Everything below chooses a message and recovery from how far the run got.
                DebugLog.Warn("afrekenen mislukt: " + ex.Message, "Sell");
                // Nog niets geboekt: de bon terugdraaien en de cadeaubonnen terugzetten.
                bool rolledBack = false;
                // Rollback happens only when a bill exists and nothing was booked against it yet.
                if (bill != null && !saleBooked && !paysBooked)
                {
                    // Removes the bill's payments and marks the bill as non-revenue; rolledBack
                    // stays false when that throws.
                    try { cu.PaymentFactory.DeleteByBillId(bill.Id); bill.SetRevenue(false, "Afrekenen mislukt"); rolledBack = true; }
                    catch (Exception rbx) { DebugLog.Warn("rollback bon " + bill.Id + " mislukt: " + rbx.Message, "Sell"); }
                }
                // Vouchers are returned only when the bill was rolled back or no bill was made; a
                // bill whose rollback failed keeps them deducted.
                if (rolledBack || (!saleBooked && !paysBooked && bill == null)) RefundCoupons(cu, couponAmts, emp);
                // Lists the deducted voucher ids and their total; it is empty once the vouchers
                // were cleared after booking.
                string refundMsg = couponAmts.Count > 0 ? " NA afboeking van cadeaubon(nen) " + string.Join(", ", couponAmts.Select(b => b.Key.ToString())) + " (" + Currency.Fmt(couponAmts.Sum(b => b.Value)) + ")" : string.Empty;
                if (rolledBack)
                {
                    // De bon is teruggedraaid — maar het bedrag kan al op het commerciële toestel geïnd zijn.
                    if (terminalPaid > 0)
                    {
                        try { _member?.AddHistoryLog(emp, "Club Desk - BAR",
                            "Verkoop teruggedraaid (bon " + bill.Id + ") NADAT " + Currency.Fmt(terminalPaid)
                            + " op het toestel geïnd was: " + ex.Message + ". Bedrag handmatig terugbetalen.", "NEE"); }
                        catch { }
                        // The rolled-back message also names the amount already collected outside
                        // the bill.
                        Failed?.Invoke(T.Get("msgCheckoutFailedRolledBackCollected", refundMsg, bill.Id.ToString(), Currency.Fmt(terminalPaid), ex.Message));
                    }
                    else Failed?.Invoke(T.Get("msgCheckoutFailedRolledBack", refundMsg, bill.Id.ToString(), ex.Message));
                    return;
                }
                if (saleBooked)
                {
                    // De verkoop is volledig geboekt; alleen de afwerking mislukte.
                    ResetAfterSale();
                    Failed?.Invoke(T.Get("msgSaleBookedFinaliseFailed", bill.Id.ToString(), refundMsg, ex.Message));
                    return;
                }
                // Bookings exist but the sale was not finished: nothing is undone, and a history
                // note asks staff to check the account manually and not to check out again.
                if (bill != null)
                {
                    // Het afrekenen mislukte NADAT er al geboekt was: niet terugdraaien, wel melden.
                    try { _member?.AddHistoryLog(emp, "Club Desk - BAR",
                            "Verkoop mislukt op bon " + bill.Id + " nadat er al geboekt was: " + ex.Message
                            + (terminalPaid > 0 ? " " + Currency.Fmt(terminalPaid) + " was al geïnd op het toestel." : string.Empty)
                            + ". Rekening handmatig nakijken — NIET opnieuw afrekenen.",
                            ""); }
                    catch { }
                    if (terminalPaid > 0)
                        Failed?.Invoke(T.Get("msgCheckoutFailedOnBillCollected", refundMsg, bill.Id.ToString(), Currency.Fmt(terminalPaid), ex.Message));
                    else
                        Failed?.Invoke(T.Get("msgCheckoutFailedOnBill", refundMsg, bill.Id.ToString(), ex.Message));
                    return;
                }
                // No bill exists, yet money was collected; the note warns against collecting again
                // through the terminal.
                if (terminalPaid > 0)
                {
                    // Niets geboekt, maar het toestel heeft al geïnd: niet opnieuw innen.
                    DebugLog.Warn("afrekenen mislukt NA inning van " + Currency.Fmt(terminalPaid) + " op het toestel, niets geboekt", "Sell");
                    try { _member?.AddHistoryLog(emp, "Club Desk - BAR",
                            "Verkoop mislukt NADAT " + Currency.Fmt(terminalPaid) + " op het toestel geïnd was, niets geboekt: " + ex.Message
                            + ". Niet opnieuw via het toestel innen.", "NEE"); }
                    catch { }
                    Failed?.Invoke(T.Get("msgCheckoutFailedCollected", refundMsg, Currency.Fmt(terminalPaid), ex.Message));
                    return;
                }
                // Nothing was booked or collected, so only the error and any voucher refund
                // details are shown.
                Failed?.Invoke(T.Get("msgCheckoutFailedSuffix", refundMsg, ex.Message, ""));
            }
        }
    }
}
