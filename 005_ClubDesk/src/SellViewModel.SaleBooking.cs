/*
 * Books each kind of checkout line for the point of sale: gift vouchers sold or parked on a table,
 * credit top-ups, subscription and activity payments, and stock and points. It then builds and
 * prints the receipt. Voucher amounts already taken off as payment can be credited back after an
 * abort with RefundCoupons, or have their validity ended once empty with ExpireEmptyCoupons. Both
 * voucher booking paths get their revenue group from CouponRevenueId. BuildReceipt assembles the
 * lines and VAT totals, and PrintSaleReceipt adds voucher and split-payment rows and keeps the
 * result in _lastReceipt for ReprintLast.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace Club_Desk
{
  public partial class SellViewModel : ObservableObject
  {
    /// <summary>
    /// Each burned pair is a coupon id and the amount taken off it. The list is changed in place,
    /// so the caller sees which reversals still failed.
    /// </summary>
    private void RefundCoupons(ConnectedUser cu, List<KeyValuePair<int, decimal>> burned,
      string emp)
    {
      if (cu == null || burned == null || burned.Count == 0) return;
      DebugLog.Method(burned.Count + " cadeaubon(nen) terugboeken");
      var failed = new List<KeyValuePair<int, decimal>>();
      foreach (var b in burned)
      {
        bool ok = false;
        // The amount is passed negated to reverse the earlier deduction. An exception leaves ok
        // false, so it is handled exactly like a false return.
        try { ok = new Coupon(cu, b.Key).SubstractAmount(-1m * b.Value); }
        catch (Exception ex) { DebugLog.Warn("cadeaubon " + b.Key + " terugboeken mislukt: " + ex.Message, "Sell"); }
        if (!ok)
        {
          failed.Add(b);
          DebugLog.Warn("cadeaubon " + b.Key + " NIET teruggeboekt · " + b.Value, "Sell");
          Failed?.Invoke(T.Get(
            "msgGiftVoucherNotReversed", b.Key, Currency.Fmt(b.Value), ""));
          // A failing history write is swallowed so the remaining coupons in the loop are still
          // processed.
          try { _member?.AddHistoryLog(emp, "Club Desk - CADEAUBON",
            "Cadeaubon " + b.Key + ": " + Currency.Fmt(b.Value)
            + " afgeboekt maar NIET teruggeboekt na afbreken",
            "NEE"); } catch { }
        }
      }
      // alleen de niet-teruggeboekte achterlaten
      burned.Clear();
      // When every reversal succeeded, burned ends up empty.
      burned.AddRange(failed);
    }

    /// <summary>
    /// Reloads each burned coupon and ends its validity today when nothing is left on it. Unlike
    /// RefundCoupons, the list is not changed, and a failure on one coupon is logged without
    /// stopping the others.
    /// </summary>
    private void ExpireEmptyCoupons(ConnectedUser cu, List<KeyValuePair<int, decimal>> burned)
    {
      if (cu == null || burned == null) return;
      foreach (var b in burned)
      {
        try
        {
          var coupon = new Coupon(cu, b.Key);
          // Coupons that still hold a positive remainder keep their existing validity date.
          if (coupon.Remainder > 0m) continue;
          coupon.ValidTo = DateTime.Today;
          coupon.Update();
        }
        catch (Exception ex) { DebugLog.Warn("vervaldatum cadeaubon " + b.Key + " bijwerken mislukt: " + ex.Message, "Sell"); }
      }
    }

    /// <summary>
    /// Creates one voucher for the whole line total, even when Qty is above one. It books the sale
    /// as a POS item payment linked to the coupon id and returns the coupon key.
    /// </summary>
    private string BookCouponSale(ConnectedUser cu, CartLineVm l, int payId, int clubId, string emp,
      int billId, int memberId)
    {
      DebugLog.Method(Currency.Fmt(l.LineTotal) + " · bill " + billId);
      // Creation is not guarded, so a failure here propagates to the caller before anything is
      // booked. Only saving the personal message is guarded.
      var coupon = cu.CouponFactory.Add(l.LineTotal, emp, l.Name, null, clubId, billId, memberId, null, null);
      if (!string.IsNullOrWhiteSpace(l.CouponPersonalMsg))
      {
        try
        {
          coupon.PersonalMsg = l.CouponPersonalMsg;
          coupon.Update();
        }
        catch (Exception ex) { DebugLog.Warn("boodschap bewaren mislukt: " + ex.Message, "Sell"); }
      }

      PosItem couponItem;
      int revenueId = CouponRevenueId(cu, out couponItem);
      string description = (couponItem != null ? couponItem.Description : null) ?? l.Name;
      // Without a configured coupon item the sale never counts as revenue.
      bool countsAsRevenue = couponItem != null && CountsAsRevenue(cu, couponItem, payId);
      cu.PaymentFactory.SellPosItem(memberId, l.LineTotal, null, payId, _posPointId,
        couponItem != null ? couponItem.Id : 0, description + " " + coupon.Id, 1, countsAsRevenue,
        revenueId, couponItem?.Vat1 ?? 0m, clubId, emp, billId, null, null,
        "Cadeaubon " + coupon.Id, "", null, null, null, coupon.Id, null, null, null, null, null, null, null);

      // The A4 PDF is produced only when the parameter is exactly "1".
      if (cu.GetParameterValue("coupon_print_a4", 0) == "1")
      {
        try
        {
          byte[] pdf = coupon.GetA4Pdf(null);
          // PDFs are only queued in _pendingVoucherPdfs here. An empty or failed PDF is logged and
          // the voucher sale still stands.
          if (pdf != null && pdf.Length != 0)
            _pendingVoucherPdfs.Add(new KeyValuePair<int, byte[]>(coupon.Id, pdf));
          else
            DebugLog.Warn("cadeaubon-PDF leeg voor bon " + coupon.Id, "Sell");
        }
        catch (Exception ex) { DebugLog.Warn("cadeaubon-PDF mislukt: " + ex.Message, "Sell"); }
      }
      // Renaming the line makes any receipt built later from these lines show the voucher key.
      l.CustomName = "Cadeaubon " + coupon.Key;
      return coupon.Key;
    }

    /// <summary>
    /// The revenue id comes from the webshop coupon item's RevenueId, then from revenue_id_coupon,
    /// then from the lowest positive revenue group id, and is 0 when no group exists. For example,
    /// with no item, revenue_id_coupon "7" and only groups 3 and 5, the result is 3. The item is
    /// returned through pi even when its group was replaced.
    /// </summary>
    private static int CouponRevenueId(ConnectedUser cu, out PosItem pi)
    {
      pi = null;
      int itemId;
      if (int.TryParse(cu.GetParameterValue("webshop_coupon_item_id", 0), out itemId) && itemId > 0)
        pi = cu.PosItems?.FindById(itemId);
      int revenueId = pi?.RevenueId ?? 0;
      int configured;
      if (revenueId <= 0 && int.TryParse(cu.GetParameterValue("revenue_id_coupon", 0), out configured) && configured > 0)
        revenueId = configured;
      // This also takes the fallback path when RevenueGroups is null, and the fallback is then 0.
      if (cu.RevenueGroups?.FindById(revenueId) == null)
      {
        int fallback = cu.RevenueGroups?.List.OrderBy(r => r.Id).FirstOrDefault(r => r.Id > 0)?.Id ?? 0;
        DebugLog.Warn("omzetgroep cadeaubon niet gevonden (webshop_coupon_item_id/revenue_id_coupon) — fallback groep "
          + fallback, "Sell");
        revenueId = fallback;
      }
      return revenueId;
    }

    /// <summary>
    /// Parks vouchers on a table instead of paying for them. One coupon is created per unit, and
    /// Qty of zero or less counts as one. Each gets the rounded share, so 10.00 for Qty 3 gives
    /// three coupons of 3.33 each (9.99 in total). The coupons carry no bill or member id.
    /// </summary>
    private void ParkCouponLine(ConnectedUser cu, PosTable table, CartLineVm l, int memberId, int? empId,
      int ticket, int clubId, string emp)
    {
      PosItem couponItem;
      int revenueId = CouponRevenueId(cu, out couponItem);
      int count = l.Qty > 0 ? l.Qty : 1;
      decimal amount = cu.RoundMoney(l.LineTotal / count);
      for (int i = 0; i < count; i++)
      {
        var coupon = cu.CouponFactory.Add(amount, emp, "Cadeaubon", null, clubId, null, null, null, null);
        if (!string.IsNullOrWhiteSpace(l.CouponPersonalMsg))
        {
          try
          {
            coupon.PersonalMsg = l.CouponPersonalMsg;
            coupon.Update();
          }
          catch (Exception ex) { DebugLog.Warn("boodschap bewaren mislukt: " + ex.Message, "Sell"); }
        }
        table.AddItem(0, "Cadeaubon Nr. " + coupon.Id, 1, amount, memberId, emp, 0m, revenueId,
          string.Empty, string.Empty, clubId, empId, ticket, string.Empty, null, null, null, null, null, null);
      }
    }

    /// <summary>
    /// Returns _member unless the line is bound to a different member, who is then loaded fresh. A
    /// null line also yields _member.
    /// </summary>
    private Member LineMember(ConnectedUser cu, CartLineVm l)
    {
      if (l == null || l.BoundMemberId <= 0 || (_member != null && _member.MemberId == l.BoundMemberId))
        return _member;
      return new Member(cu, l.BoundMemberId, false, 0);
    }

    /// <summary>
    /// Throws before any booking when neither the bound member nor the current member is usable.
    /// The new credit entry is then tied to the bill with today's date.
    /// </summary>
    private void BookCreditTopUp(ConnectedUser cu, CartLineVm l, int payId, int clubId, string emp, int billId)
    {
      DebugLog.Method("member " + (_member?.MemberId ?? 0) + " · " + Currency.Fmt(l?.LineTotal ?? 0m)
        + " · bill " + billId);
      var member = LineMember(cu, l);
      if (member == null || member.MemberId <= 0)
        throw new InvalidOperationException("Opladen vereist een gekozen lid");
      int creditId = member.AddCredit(l.LineTotal, payId, l.Name, emp, _posPointId, clubId, null, null);
      member.SetCreditBill(creditId, billId, DateTime.Today);
    }

    /// <summary>
    /// Returns true at the first subscription line whose rounded total exceeds the rounded open
    /// amount, after sounding an error and raising Failed. Lines whose open amount is unknown are
    /// skipped. An open amount of 0.01 or less gives the already-paid message. Otherwise the
    /// remainder is shown: a 50.00 line against 30.00 open is refused, naming 30.00.
    /// </summary>
    private bool RefuseSettledSubscriptionLine(ConnectedUser cu, List<CartLineVm> lines)
    {
      foreach (var line in lines.Where(x => x.PaySequenceNo > 0 && x.LineTotal > 0m))
      {
        decimal? open = SubscriptionOpenAmount(cu, line.PaySequenceNo);
        if (!open.HasValue) continue;
        decimal openAmount = open.Value;
        if (cu.RoundMoney(line.LineTotal) <= cu.RoundMoney(openAmount)) continue;
        DebugLog.Warn("abo " + line.PaySequenceNo + " geweigerd: lijn " + Currency.Fmt(line.LineTotal)
          + ", open " + Currency.Fmt(openAmount), "Sell");
        SoundService.Play("Error.wav");
        Failed?.Invoke(openAmount <= 0.01m
          ? T.Get("msgSubscriptionAlreadyPaid", line.Name, "", "")
          : T.Get("msgSubscriptionLineAboveRemainder", line.Name, Currency.Fmt(openAmount), ""));
        return true;
      }
      return false;
    }

    /// <summary>
    /// Each part is a pay method id, an optional coupon id and an amount. An unknown method throws
    /// before anything is booked.
    /// </summary>
    private void BookSubscriptionPayment(ConnectedUser cu, CartLineVm l, List<Tuple<int, int?, decimal>> parts,
      int clubId, string emp, int billId, ref bool irreversible)
    {
      DebugLog.Method("pay-seq " + l?.PaySequenceNo + " · " + Currency.Fmt(l?.LineTotal ?? 0m)
        + " · bill " + billId + " · "
        + string.Join(" + ", parts.Select(p => p.Item1 + (p.Item2.HasValue ? "/bon " + p.Item2 : "")
          + " " + Currency.Fmt(p.Item3))));

      var merged = new List<Tuple<PayMethod, int?, decimal>>();
      foreach (var part in parts)
      {
        var method = cu.PayMethods?.FindById(part.Item1);
        if (method == null)
          throw new InvalidOperationException("Geen betaalmethode voor abonnement");
        var last = merged.LastOrDefault();
        // Only adjacent parts with the same method and coupon are merged. For example, cash 10,
        // cash 5 and card 20 become cash 15 and card 20. A later cash part after the card part
        // would stay separate.
        if (last != null && last.Item1.Id == method.Id && last.Item2 == part.Item2)
        {
          merged[merged.Count - 1] = Tuple.Create(method, part.Item2, cu.RoundMoney(last.Item3 + part.Item3));
          continue;
        }
        merged.Add(Tuple.Create(method, part.Item2, part.Item3));
      }

      var subscription = new MemberSubscription(cu, l.PaySequenceNo, LineMember(cu, l));
      // The largest non-coupon part becomes the subscription's pay method (card in the example
      // above). Failure to set it is ignored.
      var mainPart = merged.Where(p => !p.Item1.IsCoupon).OrderByDescending(p => p.Item3).FirstOrDefault();
      try
      {
        if (mainPart != null) subscription.UpdatePayMethodId(mainPart.Item1.Id);
      }
      catch { }

      foreach (var m in merged)
      {
        subscription.AddPayment(m.Item1, clubId, emp, m.Item3, DateTime.Now, "Bar " + _posPointId,
          null, "", null, false, m.Item2, null, _posPointId, null, billId, null);
        // Set after each payment, so if a later AddPayment throws, the caller knows earlier
        // payments already stand.
        irreversible = true;
      }
    }

    private void BookActivityPayment(ConnectedUser cu, CartLineVm l, int payId, string emp, int billId)
    {
      DebugLog.Method("cal " + l?.CalId + " · " + Currency.Fmt(l?.LineTotal ?? 0m) + " · bon " + billId);
      // The member is the line's bound member, else the current member, else _defaultMemberId.
      int memberId = l.BoundMemberId > 0 ? l.BoundMemberId : (_member?.MemberId ?? _defaultMemberId);
      string error;
      // A failed payment throws with the loader's error, or a reservation-not-found message when
      // no error was given.
      if (!PosActivitiesLoader.Pay(cu, memberId, l.CalId, l.LineTotal, payId, emp, _posPointId, billId,
        out error, null))
        throw new InvalidOperationException(error ?? T.Get("msgReservationNotFound", l.CalId, "", ""));
    }

    /// <summary>
    /// Does nothing at all for a null item, including points. Stock is reduced only for items with
    /// stock enabled. Points go to _member rather than the line's bound member. Both steps swallow
    /// failures so they cannot undo a completed sale.
    /// </summary>
    private void ApplyStockAndPoints(ConnectedUser cu, PosItem pi, CartLineVm l, string emp, int clubId,
      bool usedCredit)
    {
      DebugLog.Method("item " + (pi != null ? pi.Id : 0) + " · qty " + l?.Qty + " · credit " + usedCredit);
      if (pi == null) return;
      try
      {
        if (pi.StockMode == PosItem.StockModeType.StockEnabled)
          pi.SubstractStock(l.Qty, clubId);
      }
      catch { }
      try
      {
        if (cu.EnableMemberPoints(0))
          _member?.AddPointsForPosItemPayment(l.LineTotal, l.Name, emp, usedCredit);
      }
      catch { }
    }

    /// <summary>
    /// For each voucher used, adds rows for the amount used, the remaining balance (never below
    /// zero) and an expiry date. The date is the coupon's ValidTo while balance remains, else
    /// today, which matches ExpireEmptyCoupons. For example, balance 25 with 30 used shows 0 and
    /// today's date.
    /// </summary>
    private void PrintSaleReceipt(ConnectedUser cu, string tenderName, List<CartLineVm> lines, decimal total,
      List<ReceiptQrModel> qrCodes = null, List<SaleCouponVm> coupons = null, string couponTenderName = null,
      List<Tuple<string, decimal>> restPays = null, int billId = 0)
    {
      DebugLog.Method(tenderName + " · " + Currency.Fmt(total) + " · " + (lines?.Count ?? 0) + " regels");
      var receipt = BuildReceipt(cu, tenderName, lines, total, billId);
      // With no ticket printer or a failed build, nothing is stored and _lastReceipt keeps the
      // previous receipt.
      if (receipt == null) return;
      if (qrCodes != null)
        receipt.QrCodes.AddRange(qrCodes);

      if (coupons != null && coupons.Count > 0)
      {
        string couponName = string.IsNullOrEmpty(couponTenderName) ? "Cadeaubon" : couponTenderName;
        foreach (var coupon in coupons)
        {
          decimal balance = Math.Max(0m, coupon.Balance - coupon.Amount);
          receipt.Payments.Add(new ReceiptPayModel
            { Name = couponName + " " + coupon.Label, Amount = cu.RoundMoney(coupon.Amount) });
          receipt.Payments.Add(new ReceiptPayModel
            { Name = "Saldo cadeaubon " + coupon.Label, Amount = cu.RoundMoney(balance) });
          receipt.Payments.Add(new ReceiptPayModel
          {
            Name = "Vervaldatum " + (balance > 0m ? coupon.ValidTo : DateTime.Today).ToString("dd/MM/yyyy"),
            AmountVisible = false
          });
        }
      }

      // Other tenders are listed only alongside vouchers or when there are several. Zero amounts
      // and unnamed tenders are skipped.
      if (restPays != null && ((coupons != null && coupons.Count > 0) || restPays.Count > 1))
      {
        foreach (var rest in restPays)
        {
          if (rest.Item2 > 0m && !string.IsNullOrEmpty(rest.Item1))
            receipt.Payments.Add(new ReceiptPayModel { Name = rest.Item1, Amount = cu.RoundMoney(rest.Item2) });
        }
      }

      // Stored even when bartender printing is off, so ReprintLast can still print it. Print
      // errors are swallowed.
      _lastReceipt = receipt;
      var settings = (System.Windows.Application.Current as App)?.ClientSettings;
      if (settings != null && settings.BartenderPrint)
      {
        try { ReceiptPrinter.Print(receipt); } catch { }
      }
    }

    /// <summary>
    /// Returns false when no receipt has been stored or printing throws, otherwise the printer's
    /// result.
    /// </summary>
    public bool ReprintLast()
    {
      DebugLog.Method("member " + (_lastReceipt?.CustomerId ?? 0));
      if (_lastReceipt == null) return false;
      try { return ReceiptPrinter.Print(_lastReceipt); }
      catch { return false; }
    }

    /// <summary>
    /// Returns null when no ticket printer is configured or any step throws. Customer, credit and
    /// locker data come from _member only.
    /// </summary>
    private ReceiptModel BuildReceipt(ConnectedUser cu, string tenderName, List<CartLineVm> lines, decimal total,
      int billId = 0)
    {
      DebugLog.Method("member " + (_member?.MemberId ?? 0) + " · " + tenderName + " · " + Currency.Fmt(total));
      try
      {
        var settings = (System.Windows.Application.Current as App)?.ClientSettings;
        string printer = settings?.BarTicketPrinter ?? string.Empty;
        if (printer.Length == 0) return null;
        _ = cu.CurrentClub;

        var receipt = new ReceiptModel
        {
          PrinterName = printer,
          Currency = cu.Currency,
          When = DateTime.Now,
          Title = TicketLayout.Load(cu).ShowTitle
            ? "Ticket " + (cu.PosPoints?.FindById(_posPointId)?.Description ?? string.Empty)
            : string.Empty,
          HeaderLines = TicketHeaderLines(cu),
          FooterLines = TicketFooterLines(cu),
          EmployeeFirstName = cu.CurrentEmployee?.FirstName ?? string.Empty,
          PayMethodName = tenderName,
          TotalAmount = cu.RoundMoney(total),
          FunctionFooterLines = TicketFunctionFooter(cu, billId),
          AccessQr = TicketAccessQr(cu)
        };

        if (_member != null && _member.MemberId > 0)
        {
          receipt.CustomerName = _member.FullName;
          receipt.CustomerId = _member.MemberId;
          if (_member.Credit != 0m)
          {
            receipt.ShowCredit = true;
            receipt.CustomerCredit = cu.RoundMoney(_member.Credit);
            receipt.CreditLabel = CreditPayLabel(cu);
          }
          receipt.Lockers = TicketLockerLines(cu, _member.MemberId);
        }

        var vatByPercent = new Dictionary<decimal, ReceiptVatModel>();
        foreach (var line in lines)
        {
          decimal vatPercent = line.VatPercent;
          receipt.Lines.Add(new ReceiptLineModel
          {
            Quantity = line.Qty,
            Name = line.Name,
            Total = cu.RoundMoney(line.LineTotal),
            VatPercent = vatPercent,
            ReductionPercent = line.DiscountPercent,
            Note = line.ModifierText
          });
          receipt.TotalQuantity += line.Qty;
          // Zero-total lines still appear and count toward TotalQuantity but create no VAT group.
          if (line.LineTotal == 0m) continue;

          decimal lineTotal = cu.RoundMoney(line.LineTotal);
          // VAT is extracted from the VAT-inclusive total. For example, 12.10 at 21% gives 12.10 ×
          // 21 / 121 = 2.10 VAT and 10.00 excluding VAT.
          decimal vatAmount = vatPercent > 0m ? cu.RoundMoney(lineTotal * vatPercent / (100m + vatPercent)) : 0m;
          ReceiptVatModel vat;
          if (!vatByPercent.TryGetValue(vatPercent, out vat))
          {
            vat = new ReceiptVatModel { Percent = vatPercent };
            vatByPercent[vatPercent] = vat;
          }
          vat.Amount += vatAmount;
          vat.AmountExVat += lineTotal - vatAmount;
          vat.AmountTotal += lineTotal;
        }
        // VAT groups are listed by ascending percentage.
        foreach (var entry in vatByPercent.OrderBy(k => k.Key))
          receipt.Vat.Add(entry.Value);

        // Lines are aggregated for any parameter value other than "0".
        if (cu.GetParameterValue("bar_aggregate_ticket", 0) != "0")
          ReceiptPrinter.AggregateLines(receipt.Lines);

        int copies;
        // A missing, unparsable or below-one value gives a single copy.
        if (!int.TryParse(cu.GetParameterValue("bar_print_tickets_nbr", 0), out copies) || copies < 1)
          copies = 1;
        receipt.Copies = copies;
        ApplyLogo(receipt, cu);
        return receipt;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Exposed as internal static so the header lines can be produced without a view model
    /// instance.
    /// </summary>
    internal static string[] TicketHeaderLines(ConnectedUser cu)
    {
      return TicketLayout.HeaderLines(cu);
    }
  }
}
