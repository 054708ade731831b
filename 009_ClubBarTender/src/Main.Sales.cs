/*
 * Records bar point-of-sale activity on the main form, with SellItem as the central path: it books
 * a sale as member POS rows, drawing first on any coupons passed in. Depending on its arguments it
 * may instead pay a member subscription or a reservation, or issue a new coupon, and it adjusts
 * item stock. Shared form state links the steps. mMember supplies the member for every row, and
 * mCoupon is set by SellItem before PrintTicketCoupon_PrintPage reads it to print the coupon
 * ticket. mLastActionTimeStamp is refreshed by the numeric keypad handlers and read by
 * MainTimer_Tick to decide when to lock the idle application. The same tick also prints pending
 * tickets, refreshes today's sales, performs the point's auto-close task and reconnects SignalR.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using CTEPDotNetLib;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Label = System.Windows.Forms.Label;
using Club_BarTender_Wpf.Models;

namespace ClubBarTender
{
    public partial class Main : BaseForm, IServiceListener
    {
        #region Methods

        // TableBooker Printer printing
        internal void CheckPrintTableTicketTableBooker()
        {
            AddDebugLog("CheckPrintTableTicketTableBooker");

            // The copy count comes from a parameter parsed as a double and then rounded with
            // Math.Round's default banker's rounding, so "2.6" gives 3 copies and "2.5" gives 2.
            int nrOfPreferredPrintouts = 0;
            double result = nrOfPreferredPrintouts;
            IsNum(GetParameterValue("bar_print_table_tickets_nbr"), ref result);
            nrOfPreferredPrintouts = (int)Math.Round(result);

            // Nothing prints, including the second-printer pass below, unless at least one copy is
            // wanted and the table-booker printer exists.
            if (nrOfPreferredPrintouts > 0 && ExistsPrinter(ClientSettings.BarTableBookerPrinter))
            {
                PrintTableTicket.PrinterSettings.PrinterName = ClientSettings.BarTableBookerPrinter;
                // The paper height follows the number of ticket lines and is set once, so every
                // copy uses the same size.
                PrintTableTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(mPrintTableTicket.Lines.Count);
                // Each pass prints one copy and then marks it printed; a failed print stops the
                // loop, so the failed copy and any later ones are never marked.
                for (int i = 1; i <= nrOfPreferredPrintouts; i++)
                {
                    if (!TryPrintDocument(PrintTableTicket, ClientSettings.BarTableBookerPrinter))
                    {
                        break;
                    }

                    // Only tickets with a positive number are flagged on their table, and the flag
                    // is set again for every copy printed.
                    if (mPrintTableTicket.TicketNumber > 0)
                        ConnectedUser.PosTables.FindById(mPrintTableTicket.TableId)
                            .SetPrinted(mPrintTableTicket.TicketNumber);

                    AddDebugLog(
                        $"Set order {mPrintTableTicket.Order.Id} printed | <{ClientSettings.BarTableBookerPrinter}>");
                    mPrintTableTicket.Order.SetPrinted();
                }

                // 2nd printer for table bookers that requires a ticket
                try
                {
                    // The whole ticket is sent once to the printer named on the first line that
                    // has one; later lines with other printer names are ignored because of the
                    // break.
                    foreach (PrintLineTableTicketLine line in mPrintTableTicket.Lines)
                    {
                        if (line.Printer.Length > 0)
                        {
                            AddDebugLog(
                                $"Printing orderline(s) {mPrintTableTicket.Order.Id} to 2nd tickerprinter {line.Printer}");

                            PrintTableTicket.PrinterSettings.PrinterName =
                                line.Printer;
                            // mPrintTableTicketPrinter carries the second printer's name only for
                            // the duration of this print call and is cleared right after it.
                            // PrintTableTicket's PrinterName is not restored.
                            mPrintTableTicketPrinter = line.Printer;
                            TryPrintDocument(PrintTableTicket, line.Printer);
                            mPrintTableTicketPrinter = string.Empty;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure on the second printer is only logged, so the copies already
                    // printed on the main printer keep their printed flags.
                    AddDebugLog(ex);
                }
            }
        }

        void SetMemberDefault()
        {
            AddDebugLog("SetMemberDefault");

            // The member is checked in only when the parameter is numeric; the label, cursor and
            // focus are reset in either case.
            var memberId = GetParameterValue("bar_default_member_id");
            double memberIdValue = 0d;
            if (IsNum(memberId, ref memberIdValue))
                CheckIn(Conversions.ToString(Conversions.ToInteger(GetParameterValue("bar_default_member_id"))), false);
            ClientCheckInWindow?.ClearClientArea();
            lblMember.BackColor = Color.FromArgb(80, 80, 80);

            // With the taskbar hidden, the mouse pointer is parked at the form's bottom-right
            // corner.
            if (mPosPoint.HideTaskbar)
                Cursor.Position = new Point(Width, Height);
            txtMemberId.Focus();
        }

        /// <summary>
        /// Returns the first pay method flagged as a coupon, or creates and saves a new coupon
        /// revenue method when none is found. SellItem calls this once for every coupon portion it
        /// books.
        /// </summary>
        public PayMethod GetPayMethodCoupon()
        {
            //try to find an exitisting one

            foreach (PayMethod payMethod in ConnectedUser.PayMethods)
            {
                if (payMethod.IsCoupon)
                    return payMethod;
            }

            //if not found, create a new one

            PayMethod result = ConnectedUser.PayMethods.AddNew();
            result.Description = Translate("lblCoupon");
            result.IsCoupon = true;
            result.IsRevenue = true;
            result.Update();
            return result;
        }

        /// <summary>
        /// Books one sale line or payment. When a subscription sequence is given, only the remark
        /// is set before the later subscription branch runs. The same holds when a reservation
        /// sequence is given. Otherwise, when aItemId is at least 0, member POS rows are written.
        /// After that, stock is adjusted, or for aItemId -1 a coupon is issued, or the subscription
        /// or reservation is paid.
        /// </summary>
        internal void SellItem(decimal aAmount, DateTime aTime, int? aCreditSequence, int? aPayId, int aItemId,
            string aName, int aQuantity, int aRevenueId, decimal aVat1, int aPaySequenceNo, bool aRevenue,
            string aExtraInfo, bool aSubstractStock, string aNote = "", int? aTransactionId = null,
            List<Coupon> aCoupons = null, int aSetSequenceNo = 0, int aBillId = 0)
        {
            AddDebugLog($"SellItem {aName}");

            // If the SQL connection test fails, the method returns before anything is written, so
            // the sale is lost unless the caller retries.
            if (!TestConnection.TestSqlConnection())
                return;

            // amount is the part still unpaid while coupons are used up; aAmount itself stays
            // unchanged as the total.
            var amount = aAmount;
            decimal payedWithCoupon = default;
            int? tableId = null;
            string revenueRemark = string.Empty;
            // The member is read once here, and every row written below uses this id.
            var memberId = mMember.MemberId;

            // The remark is built for subscription and reservation payments only; ordinary item
            // rows do not use it.
            if (aPaySequenceNo > 0)
            {
                revenueRemark = $"Bar {ClientSettings.PosPointId} {aNote}";
            }
            else if (aSetSequenceNo > 0)
            {
                revenueRemark = $"Bar {ClientSettings.PosPointId} {aNote}";
            }
            else if (aItemId >= 0)
            {
                // Just to make tuition work
                var purchasePriceItem1 = aAmount;
                // These stay null unless the item has two nonzero costs. In that case the price is
                // divided between the two cost parts, in proportion to Cost1 and Cost2 over
                // TotalCost.
                decimal? purchasePriceItem2 = null;
                decimal? vat2 = null;

                var posItem = ConnectedUser.PosItems.FindById(aItemId);
                if (posItem != null && posItem.Cost1 != 0 && posItem.Cost2 != 0)
                {
                    // Example: with aAmount 10, Cost1 6, Cost2 4 and TotalCost 10, the two parts
                    // are 6 and 4.
                    purchasePriceItem1 = (aAmount * posItem.Cost1) / posItem.TotalCost;
                    purchasePriceItem2 = (aAmount * posItem.Cost2) / posItem.TotalCost;
                    vat2 = posItem.Vat2;
                }

                // Coupons are used in list order, and each one pays the smaller of its remainder
                // and the amount still due. For example, 30 due with remainders 20 and 15 takes 20
                // and then 10, leaving 5 on the second coupon and 0 due. Once nothing is due, the
                // later coupons are skipped. A negative amount, as in a refund, never touches
                // coupons.
                if (aCoupons != null && aCoupons.Count > 0)
                {
                    foreach (Coupon coupon in aCoupons)
                    {
                        if (amount > 0)
                        {
                            if (coupon.Remainder > 0)
                            {
                                decimal payAmountWithCoupon = 0;

                                if (coupon.Remainder >= amount)
                                {
                                    coupon.SubstractAmount(amount);
                                    payAmountWithCoupon = amount;
                                    amount = default;
                                }
                                else
                                {
                                    amount -= coupon.Remainder;
                                    payAmountWithCoupon = coupon.Remainder;
                                    coupon.SubstractAmount(coupon.Remainder);
                                }

                                payedWithCoupon += payAmountWithCoupon;

                                // Just to make tuition work
                                var purchasePriceItem1WithCoupon = decimal.Zero;
                                decimal? purchasePriceItem2WithCoupon = null;
                                // vat2 is reset for each coupon row so that a value left from an
                                // earlier item or coupon cannot carry into a row whose item has no
                                // cost split.
                                vat2 = null;

                                if (posItem != null && posItem.Cost1 != 0 && posItem.Cost2 != 0)
                                {
                                    purchasePriceItem1WithCoupon =
                                        (payAmountWithCoupon * posItem.Cost1) / posItem.TotalCost;
                                    purchasePriceItem2WithCoupon =
                                        (payAmountWithCoupon * posItem.Cost2) / posItem.TotalCost;
                                    vat2 = posItem.Vat2;
                                }
                                else
                                {
                                    // Without a cost split, the whole coupon portion counts as the
                                    // first purchase price.
                                    purchasePriceItem1WithCoupon = payAmountWithCoupon;
                                }

                                // Each coupon portion becomes its own row, with the coupon pay
                                // method and the coupon's id, so every coupon can be traced
                                // separately.
                                if (payedWithCoupon > 0)
                                {
                                    ConnectedUser.TableAdapters.MemberPosTableAdapter.InsertItem(
                                        memberId,
                                        payAmountWithCoupon,
                                        aTime,
                                        aCreditSequence,
                                        GetPayMethodCoupon().Id,
                                        ClientSettings.PosPointId,
                                        aItemId,
                                        aName,
                                        aQuantity,
                                        aNote,
                                        CurrentEmployee.FullName,
                                        aRevenue,
                                        tableId,
                                        aRevenueId,
                                        aVat1,
                                        aExtraInfo,
                                        Club.Id,
                                        null,
                                        null,
                                        null,
                                        null,
                                        purchasePriceItem1WithCoupon,
                                        purchasePriceItem2WithCoupon,
                                        vat2,
                                        null,
                                        null,
                                        null,
                                        coupon.Id,
                                        null,
                                        aTransactionId,
                                        aBillId,
                                        null, null, null, null, null, null, null, null, null
                                    );
                                }
                            }
                        }
                    }
                }

                // The cost split is worked out again on the part not paid by coupons. With 10 due,
                // 4 paid by coupons, Cost1 6, Cost2 4 and TotalCost 10, the parts are 3.6 and 2.4.
                if (posItem != null && posItem.Cost1 != 0 && posItem.Cost2 != 0)
                {
                    purchasePriceItem1 = (aAmount - payedWithCoupon) * posItem.Cost1 / posItem.TotalCost;
                    purchasePriceItem2 = (aAmount - payedWithCoupon) * posItem.Cost2 / posItem.TotalCost;
                    vat2 = posItem.Vat2;
                }

                // The final row carries whatever is left for the caller's pay method. A
                // zero-priced item is still written as a 0 row. A sale fully covered by coupons
                // writes no extra row.
                if (aAmount == 0 || (aAmount - payedWithCoupon) != 0)
                {
                    ConnectedUser.TableAdapters.MemberPosTableAdapter.InsertItem(
                        memberId,
                        aAmount - payedWithCoupon,
                        aTime,
                        aCreditSequence,
                        aPayId,
                        ClientSettings.PosPointId,
                        aItemId,
                        aName,
                        aQuantity,
                        aNote,
                        CurrentEmployee.FullName,
                        aRevenue,
                        tableId,
                        aRevenueId,
                        aVat1,
                        aExtraInfo,
                        Club.Id,
                        null,
                        null,
                        null,
                        null,
                        purchasePriceItem1,
                        purchasePriceItem2,
                        vat2,
                        null,
                        null,
                        null,
                        null,
                        null,
                        aTransactionId,
                        aBillId,
                        null, null, null, null, null, null, null, null, null
                    );
                }
            }

            // Stock is taken only for items above 0. When no POSITEM button for the item exists on
            // the layout, the item is loaded from the database and reduced there; in that case
            // none of the later branches run for this call.
            if (aItemId > 0 && !(BarLayoutCtrl1.Controls.Find($"POSITEM{aItemId}", true).Length > 0))
            {
                if (aSubstractStock && aQuantity != 0)
                {
                    var mPosItem = new PosItem(ConnectedUser, aItemId);
                    mPosItem.SubstractStock(aQuantity, Club.Id);
                }
            }
            else if (aPaySequenceNo == 0 && aSetSequenceNo == 0 && !(aItemId == -1))
            {
                // Here the item has a layout button. Its stock is reduced through the button's
                // PosItem, and then the button is reloaded from the database so the displayed
                // stock matches.
                if (aItemId > 0 & aSubstractStock & aQuantity != 0)
                {
                    var mPosItem = (PosItemButton)BarLayoutCtrl1.Controls.Find($"POSITEM{aItemId}", true)[0];
                    mPosItem.PosItem.SubstractStock(aQuantity, Club.Id);
                    BarLayoutCtrl1.RefreshFromDB(aItemId);
                }
            }
            else if (aItemId == -1)
            {
                // Item id -1 means selling a new coupon worth aAmount. It is kept in mCoupon
                // because the coupon ticket print page reads it from there.
                mCoupon = ConnectedUser.CouponFactory.Add(aAmount, CurrentEmployee.FullName, aName, null,
                    Club.Id);

                // When a webshop coupon item is configured, the payment is booked against that
                // item's description, revenue id, VAT and revenue flag. aPayId must have a value
                // on this path, because the cast throws on null.
                if (Information.IsNumeric(GetParameterValue("webshop_coupon_item_id")))
                {
                    // If coupon is made with item (should be the rule), make payment with item
                    var couponPosItem = new PosItem(ConnectedUser,
                        Conversions.ToInteger(GetParameterValue("webshop_coupon_item_id")));

                    ConnectedUser.PaymentFactory.PayPosItem(0,
                        $"{couponPosItem.Description} {mCoupon.Id}",
                        1,
                        aAmount,
                        couponPosItem.RevenueId,
                        couponPosItem.Vat1,
                        Club.Id,
                        (int)aPayId,
                        CurrentEmployee.FullName,
                        ClientSettings.PosPointId,
                        null,
                        null,
                        null,
                        mCoupon.Id,
                        couponPosItem.Revenue,
                        aCreditSequence,
                        aTransactionId,
                        $"{Translate("lblcoupon")} {mCoupon.Id}",
                        aBillId);
                }
                else
                {
                    // Without a coupon item, a missing pay id is booked as 0 and VAT as 0, and the
                    // caller's revenue id and flag are used.
                    var payMethodId = 0;
                    if (aPayId != null)
                        payMethodId = (int)aPayId;

                    ConnectedUser.PaymentFactory.PayPosItem(0,
                        aName,
                        1,
                        aAmount,
                        aRevenueId,
                        0,
                        Club.Id,
                        payMethodId,
                        CurrentEmployee.FullName,
                        ClientSettings.PosPointId,
                        null,
                        null,
                        null,
                        mCoupon.Id,
                        aRevenue,
                        aCreditSequence,
                        aTransactionId,
                        $"{Translate("lblcoupon")} {mCoupon.Id}",
                        aBillId);
                }

                // The coupon id and key are shown in a modal dialog before the ticket is printed;
                // the form is disposed once it closes.
                var frm = new MessageForm($"{Translate("lblcoupon")} {mCoupon.Id}: {mCoupon.Key}", true);

                frm.ShowDialog();
                frm.Dispose();

                // The coupon ticket prints only if the point's ticket printer exists, and only one
                // copy is printed.
                if (ExistsPrinter(mPosPoint.TicketPrinter))
                {
                    PrintTicketCoupon.PrinterSettings.PrinterName = mPosPoint.TicketPrinter;

                    TryPrintDocument(PrintTicketCoupon, mPosPoint.TicketPrinter);
                }
            }
            else if (aPaySequenceNo > 0)
            {
                PayMethod payMethod = null;

                // The pay record for the subscription sequence gets the pay id, or 0 when none is
                // given.
                if (aPayId == null)
                {
                    ConnectedUser.TableAdapters.MemberPayTableAdapter.UpdatePayId(0, aPaySequenceNo);
                }
                else
                {
                    ConnectedUser.TableAdapters.MemberPayTableAdapter.UpdatePayId((int)aPayId, aPaySequenceNo);
                }

                // payMethod stays null when no pay id is given, and that null is what the
                // non-coupon payment below receives.
                if (aPayId != null)
                    payMethod = ConnectedUser.PayMethods.FindById((int)aPayId);

                // Coupon portions are split off exactly as for items. Each becomes its own
                // subscription payment dated now rather than aTime.
                var memberSubs = new MemberSubscription(ConnectedUser, aPaySequenceNo, mMember);

                if (aCoupons != null && aCoupons.Count > 0)
                {
                    foreach (Coupon currentCoupon in aCoupons)
                    {
                        if (amount > 0)
                        {
                            if (currentCoupon.Remainder > 0)
                            {
                                var payAmountWithCoupon = decimal.Zero;

                                if (currentCoupon.Remainder >= amount)
                                {
                                    currentCoupon.SubstractAmount(amount);
                                    payAmountWithCoupon = amount;
                                    amount = 0;
                                }
                                else
                                {
                                    amount -= currentCoupon.Remainder;
                                    payAmountWithCoupon = currentCoupon.Remainder;
                                    currentCoupon.SubstractAmount(currentCoupon.Remainder);
                                }

                                payedWithCoupon += payAmountWithCoupon;

                                memberSubs.AddPayment(
                                    GetPayMethodCoupon(),
                                    Club.Id,
                                    CurrentEmployee.FullName,
                                    payAmountWithCoupon,
                                    Microsoft.VisualBasic.DateAndTime.Now,
                                    revenueRemark,
                                    null,
                                    "",
                                    null,
                                    false,
                                    currentCoupon.Id,
                                    null,
                                    ClientSettings.PosPointId,
                                    aTransactionId,
                                    aBillId,
                                    aCreditSequence);
                            }
                        }
                    }
                }

                // The remainder is added as a payment only when it is nonzero, so a subscription
                // paid entirely by coupons gets no payment with the caller's pay method.
                if (aAmount - payedWithCoupon != 0)
                    memberSubs.AddPayment(
                        payMethod,
                        Club.Id,
                        CurrentEmployee.FullName,
                        aAmount - payedWithCoupon,
                        Microsoft.VisualBasic.DateAndTime.Now,
                        revenueRemark,
                        null,
                        "",
                        null,
                        false,
                        null,
                        null,
                        ClientSettings.PosPointId,
                        aTransactionId,
                        aBillId,
                        aCreditSequence);

                // TorveNo is told to refresh this member's subscriptions, and then the unpaid
                // subscriptions shown on the layout are reloaded.
                SendMessageToTorveNo($"MEMBERSUBSCRIPTION REFRESH {memberSubs.MemberId}");

                BarLayoutCtrl1.ShowMemberUnpayedSubs(mMember.MemberId);
            }
            else if (aSetSequenceNo > 0)
            {
                // Reservation payments cast aPayId to int for every coupon and remainder payment,
                // so aPayId must have a value here. The point id used is mPosPoint.Id rather than
                // the client setting.
                var reservation = new Reservation(ConnectedUser, aSetSequenceNo);

                if (aCoupons != null && aCoupons.Count > 0)
                {
                    foreach (Coupon currentCoupon in aCoupons)
                    {
                        if (amount > 0)
                        {
                            if (currentCoupon.Remainder > 0)
                            {
                                var payAmountWithCoupon = 0m;

                                if (currentCoupon.Remainder >= amount)
                                {
                                    currentCoupon.SubstractAmount(amount);
                                    payAmountWithCoupon = amount;
                                    amount = 0;
                                }
                                else
                                {
                                    amount -= currentCoupon.Remainder;
                                    payAmountWithCoupon = currentCoupon.Remainder;
                                    currentCoupon.SubstractAmount(currentCoupon.Remainder);
                                }

                                payedWithCoupon += payAmountWithCoupon;


                                var couponChargeTransaction = reservation.Pay(
                                    aAmount: payAmountWithCoupon,
                                    aPayId: (int)aPayId,
                                    aCreatedBy: CurrentEmployee.FullName,
                                    aNote: revenueRemark,
                                    aCouponId: currentCoupon.Id,
                                    aPosPointId: mPosPoint.Id,
                                    aBillId: aBillId);
                                // RESERVATION PAID is sent after every payment, so a split payment
                                // produces several messages for the same sequence.
                                SendMessageToTorveNo($"RESERVATION PAID {aSetSequenceNo}");
                            }
                        }
                    }
                }

                if (aAmount - payedWithCoupon != 0)
                {
                    var reservationChargeTransaction = reservation.Pay(
                        aAmount: (aAmount - payedWithCoupon),
                        aPayId: (int)aPayId,
                        aCreatedBy: CurrentEmployee.FullName,
                        aNote: revenueRemark,
                        aPosPointId: mPosPoint.Id,
                        aBillId: aBillId);
                    SendMessageToTorveNo($"RESERVATION PAID {aSetSequenceNo}");
                }
            }
        }

        /// <summary>
        /// The ticket logo is read from the client's content folder each time it is needed.
        /// </summary>
        static string TicketLogoPath()
        {
            return ClientFolders.Content("logo_ticket.bmp");
        }

        /// <summary>
        /// Draws the coupon ticket on a single page from top to bottom, with yPos growing after
        /// each line. It needs mCoupon to be set, which SellItem does before printing.
        /// </summary>
        private void PrintTicketCoupon_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float yPos = 0f;

            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;
            string text = null;

            try
            {
                if (File.Exists(TicketLogoPath()))
                {
                    // The logo is loaded from disk on each page and disposed after drawing, so the
                    // bitmap file is not left open.
                    Bitmap image = (Bitmap)Image.FromFile(TicketLogoPath());
                    if (image != null)
                    {
                        Rectangle rectangle = new Rectangle(5, 5, 50, 50);
                        ev.Graphics.DrawImage(image, rectangle);
                        image.Dispose();
                    }
                }

                // The club name is drawn at x 60, to the right of the 50-pixel logo box at x 5.
                // The point line is drawn at 56.
                yPos = 24;
                text = Club.Description;
                ev.Graphics.DrawString(text, My.MyProject.Application.FontTahoma12Bold, Brushes.Black, 60f, yPos,
                    new StringFormat());

                yPos += 32f;
                text = $"{My.MyProject.Application.Translate("btnTicket")} {mPosPoint.Description}";
                ev.Graphics.DrawString(text, My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, yPos,
                    new StringFormat());

                yPos += 10f;

                // The header text is split on carriage returns, and each line is trimmed to remove
                // the leftover line feed. Each header line moves the position down by 20; with two
                // header lines the last one lands at 106.
                foreach (var line in Club.TicketHeader.Split('\r'))
                {
                    yPos += 20f;
                    ev.Graphics.DrawString(line.Trim(), My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5,
                        yPos, new StringFormat());
                }

                yPos += 30f;
                text = Translate("lblcoupon") + " " + mCoupon.Id;
                ev.Graphics.DrawString(text, My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, yPos,
                    new StringFormat());

                yPos += 20f;
                text = Translate("lblamount") + ": " + ConnectedUser.RoundMoneyCurrency(mCoupon.Amount);
                ev.Graphics.DrawString(text, My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, yPos,
                    new StringFormat());

                yPos += 20f;
                text = "CODE: " + mCoupon.Key;
                ev.Graphics.DrawString(text, My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, yPos,
                    new StringFormat());

                // The QR block is printed unless the parameter is exactly "0". It takes 20 of
                // spacing plus the 180-pixel square before the footer begins.
                if (GetParameterValue("print_ticket_qr_code_coupon") != "0")
                {
                    yPos += 20;
                    var qrCodeRectangle = new Rectangle(5, (int)Math.Round(yPos), 180, 180);
                    ev.Graphics.DrawImage(mCoupon.GetQrImage, qrCodeRectangle);
                    yPos += 180;
                }

                yPos += 20;
                // Footer lines are split and trimmed like the header but spaced by 16.
                foreach (var line in Club.TicketFooter.Split('\r'))
                {
                    yPos += 16f;
                    ev.Graphics.DrawString(line.Trim(), My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5,
                        yPos, new StringFormat());
                }

                yPos += 30;
                ev.Graphics.DrawString(
                    Translate("lbldate") + " " + DateAndTime.Now.ToShortDateString() + " " +
                    DateAndTime.Now.ToShortTimeString() + " / " + CurrentEmployee.FullName,
                    My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, yPos, new StringFormat());
            }
            catch (Exception ex)
            {
                // A drawing error is shown to the user, and the page ends with whatever had been
                // drawn up to that point.
                ShowStandardError(ex);
            }
        }

        void MainTimer_Tick(object sender, EventArgs e)
        {
            // The idle lock runs before the connection test, so the till still locks when the
            // database cannot be reached. A limit of 0 or less turns it off.
            long employeeIdleTime = Conversions.ToInteger(GetParameterValue("employee_idle_time_bar"));
            if (employeeIdleTime > 0 && DateTime.Now.Subtract(mLastActionTimeStamp).TotalSeconds > employeeIdleTime)
            {
                LockApplication();
            }

            // With no SQL connection, the rest of the tick is skipped: no prints, no sales
            // refresh, no auto-close and no SignalR reconnect.
            if (!TestConnection.TestSqlConnection())
                return;

            CheckAddNewPrints();

            SetSalesToday();

            if (mPosPoint.AutoCloseApplicationNow)
            {
                // Both timers are stopped first so that no further ticks run while the form
                // closes.
                MainTimer.Stop();
                TimerMiFare.Stop();

                if (mPosPoint.AutoCloseTask == AutoCloseTask.CloseApplication)
                    Close();
                else if (mPosPoint.AutoCloseTask == AutoCloseTask.ShutdownPC)
                {
                    // The Windows shutdown command is started with /s to power off the PC, or with
                    // /r below to restart it, and the form is closed straight after.
                    Process.Start("Shutdown", "/s");

                    Close();
                }
                else if (mPosPoint.AutoCloseTask == AutoCloseTask.RestartPC)
                {
                    Process.Start("Shutdown", "/r");
                    Close();
                }
            }

            // A dropped hub connection is retried on every tick until mHubConnected is set again.
            if (!mHubConnected)
                StartSignalR();
        }

        /// <summary>
        /// Keypad digit 1. Stopping and restarting the timer around the edit restarts its interval,
        /// and the timestamp reset restarts the idle-lock countdown. SelectionLength 0 stops the
        /// focus call from leaving the text selected.
        /// </summary>
        private void Button3_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "1";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 2. It follows the same steps as digit 1: pause the timer, append the digit,
        /// refocus, then reset the idle timestamp.
        /// </summary>
        private void Button4_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "2";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 3, with the same timer pause and idle reset as the other digits.
        /// </summary>
        private void Button5_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "3";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 4, with the same timer pause and idle reset as the other digits.
        /// </summary>
        private void Button6_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "4";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 5, with the same timer pause and idle reset as the other digits.
        /// </summary>
        private void Button7_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "5";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 6, with the same timer pause and idle reset as the other digits.
        /// </summary>
        private void Button8_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "6";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 7. Button11, Button10 and Button9 give 7, 8 and 9, so the button numbers do
        /// not match the digits in order.
        /// </summary>
        private void Button11_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "7";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 8, with the same timer pause and idle reset as the other digits.
        /// </summary>
        private void Button10_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "8";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 9, with the same timer pause and idle reset as the other digits.
        /// </summary>
        private void Button9_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "9";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Keypad digit 0 appends a literal "0", so leading zeros stay in the member id text.
        /// </summary>
        private void Button12_Click(object sender, EventArgs e)
        {
            MainTimer.Stop();

            txtMemberId.Text += "0";
            txtMemberId.Focus();
            txtMemberId.SelectionLength = 0;
            SetBackButtonText();
            MainTimer.Start();

            mLastActionTimeStamp = DateAndTime.Now;
        }
        #endregion
    }
}
