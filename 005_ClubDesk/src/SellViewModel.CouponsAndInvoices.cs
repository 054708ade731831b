/*
 * Takes gift vouchers, works out the pay button, cash change and split payments, and creates
 * invoices for the sell screen. ApplyCoupon and AddCouponPayment both lead into LinkCoupon, which
 * checks a voucher, adds a SaleCouponVm row, keys the voucher in _coupons and calls RecalcCoupons.
 * Split and invoice payments set _splitParts or _invoiceRequest, call Pay(null), and reset that
 * field in a finally block, so each value lives only for that one Pay call. CreateSaleInvoice
 * builds invoice lines from the cart, copies payments from the saved bill, and deletes the invoice
 * again if any step throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace Club_Desk
{
    public partial class SellViewModel : ObservableObject
    {
        /// <summary>
        /// Needs at least one tender marked IsCoupon. The error text depends on CouponEnabled: it
        /// reports either a missing payment method or vouchers being switched off for the club.
        /// </summary>
        public bool ApplyCoupon(Coupon c)
        {
            DebugLog.Method("cadeaubon " + (c?.Id ?? 0));
            if (c is null) return false;
            if (Tenders.FirstOrDefault(t => t.IsCoupon) == null)
            {
                SoundService.Play("Error.wav");
                Failed?.Invoke(CouponEnabled ? "Geen betaalwijze voor cadeaubonnen ingesteld" : "Cadeaubonnen staan uit voor deze club (bartender_enable_coupon)");
                return false;
            }
            return LinkCoupon(c);
        }

        public void AddCouponPayment()
        {
            DebugLog.Method(null);
            if (!CouponEnabled)
            {
                Failed?.Invoke(T.Get("msgGiftVouchersDisabled"));
                return;
            }
            // With a connected user but no RequestCoupon handler, this returns without any
            // message. Without a user, the null-conditional call below just leaves picked null.
            if (!(_connectedUser is null) && RequestCoupon == null) return;
            Coupon picked = null;
            try
            {
                picked = RequestCoupon?.Invoke();
            }
            catch (Exception ex)
            {
                // A failing voucher dialog is logged and swallowed, so the sale stays usable.
                DebugLog.Warn("cadeaubon-dialoog mislukt: " + ex.Message, "Sell");
            }
            if (!(picked is null)) LinkCoupon(picked);
        }

        /// <summary>
        /// Checks run in this order: the cart has items, the voucher is not a duplicate, it has not
        /// expired, and it has a balance. Each failure plays the error sound and returns false.
        /// </summary>
        private bool LinkCoupon(Coupon c)
        {
            if (c is null) return false;
            string label = CouponLabelOf(c);
            if (!HasItems)
            {
                SoundService.Play("Error.wav");
                Failed?.Invoke(T.Get("msgAddProductsBeforeVoucher"));
                return false;
            }
            // The duplicate check covers only Id > 0, so a voucher with Id 0 or less can be linked
            // more than once.
            if (c.Id > 0 && SaleCoupons.Any(x => x.CouponId == c.Id))
            {
                SoundService.Play("Error.wav");
                Failed?.Invoke(T.Get("msgGiftVoucherAlreadyScanned", label, "", ""));
                return false;
            }
            if (c.IsExpired)
            {
                SoundService.Play("Error.wav");
                Failed?.Invoke(T.Get("msgGiftVoucherExpiredOn", label, c.ValidTo.ToString("dd/MM/yyyy"), ""));
                return false;
            }
            if (c.Remainder <= 0m)
            {
                SoundService.Play("Error.wav");
                Failed?.Invoke(T.Get("msgGiftVoucherNoBalance", label, "", ""));
                return false;
            }
            // Only vouchers with a positive Id are kept in _coupons; linking the same Id again
            // overwrites the entry.
            if (c.Id > 0) _coupons[c.Id] = c;
            var row = new SaleCouponVm { CouponId = c.Id, Label = label, Balance = c.Remainder, ValidTo = c.ValidTo };
            SaleCoupons.Add(row);
            RecalcCoupons();
            SoundService.Play("Ding.wav");
            // row.Amount is read after RecalcCoupons. Zero means the voucher is not needed yet.
            // Otherwise the message depends on whether AmountDue is still above zero or the
            // voucher covers the rest.
            if (row.Amount <= 0m)
                Paid?.Invoke(T.Get("msgGiftVoucherNotNeededYet", label, "", ""));
            else if (AmountDue > 0m)
                Paid?.Invoke(T.Get("msgGiftVoucherStillToPay", label, Currency.Fmt(row.Amount), AmountDueFmt));
            else
                Paid?.Invoke(T.Get("msgGiftVoucherCoversSale", label, Currency.Fmt(row.Amount), ""));
            return true;
        }

        public void RemoveCoupon(SaleCouponVm row)
        {
            if (row == null || !SaleCoupons.Contains(row)) return;
            DebugLog.Method("cadeaubon " + row.CouponId + " van de verkoop gehaald");
            SaleCoupons.Remove(row);
            // Removal goes by CouponId, so a row with Id 0 only clears a key 0 if one happens to
            // exist.
            _coupons.Remove(row.CouponId);
            RecalcCoupons();
            Paid?.Invoke(T.Get("msgGiftVoucherRemoved", row.Label, "", ""));
        }

        private void ClearCoupons()
        {
            // Returning early with nothing linked skips the log entry and the recalculation.
            if (SaleCoupons.Count == 0) return;
            DebugLog.Method(SaleCoupons.Count + " cadeaubon(nen) losgekoppeld");
            SaleCoupons.Clear();
            _coupons.Clear();
            RecalcCoupons();
        }

        /// <summary>
        /// True only while something is still due and the chosen tender asks for the amount
        /// received.
        /// </summary>
        public bool IsCash => AmountDue > 0m && _selectedTender != null && _selectedTender.AskReceived;

        /// <summary>
        /// When vouchers cover everything, paying is possible without choosing a tender.
        /// </summary>
        public bool PayEnabled => HasItems && (CouponsCoverAll || _selectedTender != null);

        public string PayLabel
        {
            get
            {
                // Only rows with a positive amount count toward choosing the singular or plural
                // label.
                if (CouponsCoverAll)
                    return SaleCoupons.Count(x => x.Amount > 0m) <= 1 ? "Betalen · cadeaubon" : "Betalen · cadeaubonnen";
                if (_selectedTender == null) return "Kies betaalmethode";
                return "Betalen · " + _selectedTender.Name;
            }
        }

        public string PayGlyph
        {
            get
            {
                if (CouponsCoverAll) return "\uE8F6";
                return _selectedTender?.Glyph ?? "\uEF63";
            }
        }

        /// <summary>
        /// Shows the amount still due when vouchers cover part of the sale, otherwise the full
        /// Total.
        /// </summary>
        public string PayAmountFmt => Currency.Fmt(HasCouponRest ? AmountDue : Total);

        public string CashReceived
        {
            get => _cashReceived;
            set
            {
                // Set returns true only on a real change; ChangeFmt is raised too because it is
                // derived from this text.
                if (Set(ref _cashReceived, value, nameof(CashReceived)))
                    OnPropertyChanged("ChangeFmt");
            }
        }

        public string ChangeFmt
        {
            get
            {
                // The comma becomes a dot and the text is parsed invariantly, so "20,50" and
                // "20.50" both give 20.50. Text that does not parse leaves received at 0. With 50
                // received and 37.40 due, this shows 12.60; with 20 received, the negative result
                // shows as 0.
                decimal.TryParse((_cashReceived ?? "").Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal received);
                decimal change = received - AmountDue;
                return Currency.Fmt(change > 0m ? change : 0m);
            }
        }

        /// <summary>
        /// Created on first use. The command parameter becomes the received text, and a null
        /// parameter clears it.
        /// </summary>
        public ICommand CashQuickCommand =>
            _cashQuick ?? (_cashQuick = new RelayCommand(o => CashReceived = o?.ToString() ?? "", null));

        /// <summary>
        /// Voucher and credit tenders are left out of split payments.
        /// </summary>
        public List<TenderVm> SplitTenders => Tenders.Where(t => !t.IsCoupon && !t.IsCredit).ToList();

        public void PaySplit(List<Tuple<TenderVm, decimal>> aParts)
        {
            DebugLog.Method(aParts == null ? "-" : string.Join(" + ", aParts.Select(p => p.Item1?.Name + " " + Currency.Fmt(p.Item2))));
            // Nothing happens unless some part has a tender and an amount above zero and the cart
            // has items. Parts without a tender or with an amount of zero or less are dropped
            // below.
            if (aParts == null || !aParts.Any(p => p.Item1 != null && p.Item2 > 0m) || !HasItems) return;
            _splitParts = aParts.Where(p => p.Item1 != null && p.Item2 > 0m).ToList();
            try
            {
                Pay(null);
            }
            finally
            {
                // Resetting in finally keeps a thrown Pay from leaving split parts behind for the
                // next sale.
                _splitParts = null;
            }
        }

        public bool InvoiceAllowed
        {
            get
            {
                var cu = _connectedUser;
                // In preview, or with no connected user, invoices are allowed. Otherwise both the
                // employee and the club must allow them, and any exception means not allowed.
                if (App.UiPreview || cu is null) return true;
                try
                {
                    if (cu.CurrentEmployee is null || !cu.CurrentEmployee.AllowInvoices) return false;
                    var club = cu.CurrentClub;
                    return !(club is null) && club.AllowInvoices;
                }
                catch
                {
                    return false;
                }
            }
        }

        public bool InvoiceEnabled => HasItems && Total > 0m;

        private static int InvoiceLaterPayId(ConnectedUser cu)
        {
            if (cu is null) return 0;
            try
            {
                // A missing, non-numeric, zero or negative parameter, or an exception, gives 0.
                // That 0 means pay-later is not set up.
                return int.TryParse(cu.GetParameterValue(InvoiceLaterPayParameter, 0), out int id) && id > 0 ? id : 0;
            }
            catch
            {
                return 0;
            }
        }

        private PayMethod InvoicePayMethod()
        {
            var cu = _connectedUser;
            int id = InvoiceLaterPayId(cu);
            if (id <= 0) return null;
            try
            {
                return cu.PayMethods?.FindById(id);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A sale counts as walk-in with no member, a member id of 0 or less, or the default member
        /// id.
        /// </summary>
        public bool IsWalkInSale => _member is null || _member.MemberId <= 0 || _member.MemberId == _defaultMemberId;

        public int SaleMemberId => _member?.MemberId ?? _defaultMemberId;

        private void RaiseInvoiceEnabledChanged()
        {
            // Raises both the property and the command's CanExecute, so the button state follows.
            OnPropertyChanged("InvoiceEnabled");
            (PayInvoiceCommand as RelayCommand)?.RaiseCanExecuteChanged();
        }

        private void PayWithInvoice(object parameter)
        {
            if (!InvoiceEnabled) return;
            DebugLog.Method(TotalFmt + " · lid " + SaleMemberId + " · " + Cart.Count + " regels");
            if (!InvoiceAllowed)
            {
                Failed?.Invoke(T.Get("msgInvoicesNotAllowed"));
                return;
            }
            if (Cart.Any(l => l.IsCoupon || l.IsCreditTopUp))
            {
                Failed?.Invoke(T.Get("msgInvoiceNotForVoucherOrTopUp"));
                return;
            }
            bool preview = App.UiPreview || _connectedUser is null;
            // Club credit cannot be the paying method of an invoice; it only leaves pay-later
            // open.
            bool credit = SelectedTender != null && SelectedTender.IsCredit;
            string methodName;
            // The method name is the voucher tender's name when vouchers cover everything,
            // otherwise the selected tender's name. It stays null when paying is not enabled or
            // credit is selected.
            if (PayEnabled && !credit)
                methodName = CouponsCoverAll
                    ? Tenders.FirstOrDefault(t => t.IsCoupon)?.Name ?? "Cadeaubon"
                    : SelectedTender?.Name;
            else
                methodName = null;
            PayMethod laterMethod = preview ? null : InvoicePayMethod();
            // Pay-later needs a configured pay method (or preview mode) and an amount still due.
            bool canPayLater = (preview || !(laterMethod is null)) && AmountDue > 0m;
            if (methodName == null && !canPayLater)
            {
                Failed?.Invoke(T.Get(credit ? "msgInvoiceNotWithClubCredit" : "msgInvoiceChoosePayMethod"));
                return;
            }
            InvoiceDetails details = RequestInvoiceDetails?.Invoke(methodName, canPayLater);
            if (details == null) return;
            // Checked again after the dialog, because the user chooses between pay-later and
            // paying now there.
            if (details.PayLater ? !canPayLater : methodName == null)
            {
                Failed?.Invoke(T.Get(details.PayLater ? "msgInvoicePayLaterNotSetUp" : "msgInvoiceChoosePayMethod"));
                return;
            }
            if (preview)
            {
                PayUiOnly("Betaald (preview) · factuur voor " + details.Name + (details.PayLater ? " · later te betalen" : " · " + methodName));
                return;
            }
            // An invoice needs a real customer, so the default walk-in member is rejected.
            if (details.MemberId <= 0 || details.MemberId == _defaultMemberId)
            {
                Failed?.Invoke(T.Get("msgInvoiceNeedsCustomer"));
                return;
            }
            _invoiceRequest = details;
            try
            {
                if (details.PayLater)
                {
                    // Pay-later builds a one-off tender from the configured pay method and sends
                    // the whole AmountDue through PaySplit.
                    var tender = new TenderVm { Id = laterMethod.Id.ToString(), Name = laterMethod.Description, Glyph = "\uE873", PayId = laterMethod.Id };
                    PaySplit(new List<Tuple<TenderVm, decimal>> { Tuple.Create(tender, AmountDue) });
                    return;
                }
                Pay(null);
            }
            finally
            {
                _invoiceRequest = null;
            }
        }

        private static Invoice CreateSaleInvoice(ConnectedUser cu, Bill bill, List<CartLineVm> lines, InvoiceDetails details, string emp)
        {
            Invoice invoice = details.Create(cu);
            try
            {
                decimal vatTotal = 0m;
                // Paid reservation lines are not invoiced. VAT is taken out of the rounded gross:
                // gross 12.10 at 21% gives 12.10 × 21 / 121 = 2.10 VAT, and with Qty 2 the net
                // unit price is 5.00. A Qty of 0 puts the whole net amount on that line.
                foreach (CartLineVm line in lines.Where(x => !x.IsPaidReservation))
                {
                    decimal vatPct = Math.Max(0m, line.VatPercent);
                    decimal gross = cu.RoundMoney(line.LineTotal);
                    decimal vat = vatPct > 0m ? gross * vatPct / (100m + vatPct) : 0m;
                    vatTotal += vat;
                    decimal unitNet = line.Qty != 0 ? (gross - vat) / line.Qty : gross - vat;
                    string text = line.Name ?? string.Empty;
                    if (!string.IsNullOrEmpty(line.SetId) || line.CalId > 0)
                    {
                        string setText = Activity.InvoiceTextForSet(cu, line.SetId, line.CalId);
                        // Text for a set or calendar entry replaces the product name only when it
                        // is not empty.
                        if (setText.Length > 0) text = setText;
                    }
                    invoice.InsertLine(unitNet, vatPct, line.Qty, text, "", 0, "");
                }
                // The bill is loaded again by Id, so the amount and payments come from the stored
                // record.
                var saved = new Bill(cu, bill.Id);
                int laterPayId = InvoiceLaterPayId(cu);
                decimal paid = 0m;
                foreach (BillInvoicePayment p in saved.GetInvoicePayments(saved.Amount))
                {
                    // Payments made with the pay-later method are not copied. With 50 total, 30
                    // cash and 20 pay-later, the invoice is left with a remainder of 20.
                    if (laterPayId <= 0 || p.PayMethodId != laterPayId)
                    {
                        invoice.InsertPayment(emp, p.Amount, p.Note, p.PayMethodId, p.CreatedOn);
                        paid += p.Amount;
                    }
                }
                invoice.Amount = saved.Amount;
                invoice.VatAmount = cu.RoundMoneyNoRule(vatTotal);
                invoice.Remainder = Math.Max(0m, saved.Amount - paid);
                invoice.RefOurs = "Bon Nr. " + saved.Id;
                invoice.Update(emp);
                saved.LinkToInvoice(invoice.Id);
                return invoice;
            }
            catch
            {
                // A half-built invoice is deleted before the original exception is rethrown; a
                // failed delete is only logged.
                try
                {
                    invoice.Delete(emp);
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("halve factuur " + invoice.Id + " opruimen mislukt: " + ex.Message, "Sell");
                }
                throw;
            }
        }

        private void PrintSaleInvoice(ConnectedUser cu, Invoice invoice, string emp)
        {
            try
            {
                byte[] pdf = invoice.GetReportPDF(emp);
                if (pdf == null || pdf.Length == 0)
                {
                    Failed?.Invoke(T.Get("msgInvoicePdfFailed"));
                    return;
                }
                // The copy count comes from a parameter; a missing value, an invalid value or one
                // below 1 gives 1 copy.
                if (!int.TryParse(cu.GetParameterValue("invoice_print_nbr", 0), out int copies) || copies < 1)
                    copies = 1;
                PdfOutput.AskPrintOrOpen(null, pdf, "factuur_" + invoice.Id, "Factuur " + invoice.Id, PdfOutput.A4Printer, copies);
            }
            catch (Exception ex)
            {
                // PDF or print errors are logged and reported through Failed, never thrown to the
                // caller.
                DebugLog.Warn("factuur-PDF mislukt: " + ex.Message, "Sell");
                Failed?.Invoke(T.Get("msgInvoicePdfFailedUseCp"));
            }
        }
    }
}
