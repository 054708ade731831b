/*
 * Settles the sale held in DataGridViewSale at a bar till and prints its tickets. PayItems drives
 * the flow: it totals item rows and coupon credit, charges any rest through a bank terminal or
 * ShopMaster when the pay method asks, records one bill and each sold line, prints table tickets,
 * and then resets the screen. CheckPrintTicket builds mPrintLines from the grid, so PayItems calls
 * it before clearing the rows. RePrintTicket later reprints those same lines. Every print goes
 * through TryPrintDocument, whose false result stops further copies, and CalculateTicketSize sets
 * the paper height from the line count.
 */
namespace ClubBarTender
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Printing;
  using System.Management;

  using ClubBarTender.My;
  using Drabezo.TorveNo.BusinessLayer;
  using Microsoft.VisualBasic;
  using Microsoft.VisualBasic.CompilerServices;
  using Drabezo.TorveNo.DataLayer;
  using System.Drawing.Imaging;
  using System.Windows.Forms;
  using Club_BarTender_Wpf.Models;

  partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
  {

    #region Methodes

    /// <summary>
    /// Coupon rows add their Remainder to the credit mBarlas, and all other rows add their price to
    /// mTotalAmount. The terminal, the paid text and the change all use the rest, mTotalAmount
    /// minus mBarlas. The bill itself uses the full mTotalAmount.
    /// </summary>
    private void PayItems(bool aBankSysOK = false, string aBankSysInfo = "")
    {
      this.Cursor = Cursors.WaitCursor;

      AddDebugLog("PayItems");

      decimal mTotalAmount = 0;
      decimal mBarlas = 0;
      var mCouponsToUpdate = new List<Drabezo.TorveNo.BusinessLayer.Coupon>();
      // Cleared before the terminal call, so the brand matching below sees a previous sale's value
      // only if nothing sets it again during this sale.
      mBanksysBrand = string.Empty;

      foreach (DataGridViewRow row in DataGridViewSale.Rows)
      {
        if (Conversions.ToBoolean(row.Cells[is_coupon.Name].Value))
        {
          var mCoupon = new Drabezo.TorveNo.BusinessLayer.Coupon(ConnectedUser, Conversions.ToInteger(row.Cells[item_id.Name].Value));
          mCouponsToUpdate.Add(mCoupon);
          mBarlas = decimal.Add(mBarlas, mCoupon.Remainder);
        }
        else
        {
          mTotalAmount = Conversions.ToDecimal(Operators.AddObject(mTotalAmount, row.Cells[price.Name].Value));
        }
      }

      // Credit is capped at the total: with coupons worth 30 and items worth 20, mBarlas becomes
      // 20 and nothing is left to charge.
      if(mBarlas > mTotalAmount)
        mBarlas = mTotalAmount;

      // Cash is asked for only once per sale, only when the method wants it, and only for a
      // non-zero total. The test uses the full total, not the rest after credit.
      if (mPayMethod != null && mPayMethod.AskReceived && mReceivedAmount == 0 && decimal.Compare(mTotalAmount, 0) != 0)
        ReceiveMoney();

      var mOrderTime = DateAndTime.Now;
      // This starts as the chosen method's id, and a card brand reported by the terminal may
      // replace it below.
      var mPayMethodId = mPayMethod.Id;

      int? mOrderNo = null;
      decimal mSubsriptionRest = 0;

      // A terminal or ShopMaster is used only when something remains after coupon credit.
      if (Conversions.ToDecimal(Operators.SubtractObject(mTotalAmount, mBarlas)) > 0)
      {
        if (mPayMethod.SendTerminal && mPayMethod.TerminalType == PayMethod.TerminalTypes.BankTerminal)
        {
          // If the terminal payment fails, the method returns before any bill, sale line or print
          // is made.
          if (this.PayByTerminal((decimal)Operators.SubtractObject(mTotalAmount, mBarlas), ref mOrderNo))
          {
            bool mFoundBanksysMethod = false;
            foreach (PayMethod mLoopPayMethod in ConnectedUser.PayMethods)
            {
              // The first pass needs a trimmed, case-insensitive exact match between a method
              // description and the brand, and skips ids of zero or below. If neither pass
              // matches, the id of the chosen method stays.
              if (mLoopPayMethod.Id > 0 && Operators.CompareString(mLoopPayMethod.Description.ToUpper().Trim(), mBanksysBrand.ToUpper().Trim(), false) == 0)
              {
                mPayMethodId = mLoopPayMethod.Id;
                mFoundBanksysMethod = true;
                break;
              }
            }

            if (!mFoundBanksysMethod)
            {
              // The fallback pass takes the first method whose description is contained in the
              // brand, and it has no id filter.
              foreach (PayMethod mLoopPayMethod in ConnectedUser.PayMethods)
              {
                if (mBanksysBrand.ToUpper().Contains(mLoopPayMethod.Description.ToUpper()))
                {
                  mPayMethodId = mLoopPayMethod.Id;
                  mFoundBanksysMethod = true;
                  break;
                }
              }
            }
          }
          else
          {
            this.Cursor = Cursors.Default;
            return;
          }
        }
        else if (mPayMethod.SendTerminal && mPayMethod.TerminalType == PayMethod.TerminalTypes.ShopMaster && ClientSettings.ShopMasterUrl.Length > 0)
        {
          // Any result other than OK cancels the whole payment before anything is recorded.
          var mForm = new ShopMasterForm(string.Format("Waiting for ShowMaster: {0}", ConnectedUser.RoundMoneyCurrency((decimal)Operators.SubtractObject(mTotalAmount, mBarlas))), (decimal)Operators.SubtractObject(mTotalAmount, mBarlas), mMember);
          if (mForm.ShowDialog() != DialogResult.OK)
          {
            mForm.Dispose();
            this.Cursor = Cursors.Default;
            return;
          }
          else
          {
            mForm.Dispose();
          }
        }
      }

      // Spreads the credit over the coupon rows in grid order, and each row's price becomes minus
      // what it uses. With credit 25 and coupons of 10 then 20: the first gets -10 and leaves 15,
      // the second gets -15 and leaves 0, and any later coupon gets 0.
      decimal tmpBarLas = mBarlas;
      foreach (DataGridViewRow row in DataGridViewSale.Rows)
      {
        if (Conversions.ToBoolean(row.Cells[is_coupon.Name].Value))
        {
          var mCoupon = new Drabezo.TorveNo.BusinessLayer.Coupon(ConnectedUser, Conversions.ToInteger(row.Cells[item_id.Name].Value));
          if (tmpBarLas > 0)
          {
            if (mCoupon.Remainder >= tmpBarLas)
            {
              row.Cells[price.Name].Value = decimal.Multiply(decimal.MinusOne, tmpBarLas);
              tmpBarLas = 0;
            }
            else
            {
              row.Cells[price.Name].Value = decimal.Multiply(decimal.MinusOne, mCoupon.Remainder);
              tmpBarLas = decimal.Subtract(tmpBarLas, mCoupon.Remainder);
            }
          }
          else
          {
            row.Cells[price.Name].Value = 0;
          }
        }
      }

      // One bill for the full total before credit, with one payment item for mBill.Amount under
      // the method id chosen above.
      var mBill = ConnectedUser.BillFactory.AddNewBill(mTotalAmount, mMember.MemberId, mPosPoint.Id, Club.Id, CurrentEmployee.FullName);
      mBill.InsertItem(mBill.Amount, CurrentEmployee.FullName, mPayMethodId, DateAndTime.Today, null, "", Club.Id, null);

      // TableId is set to 1 because CheckPrintTableTicket prints mPrintTableTicket only when its
      // TableId is not zero.
      var mPTT = new PrintTableTicket();
      mPTT.TableId = 1;
      mPTT.CreatedBy = CurrentEmployee.FullName;

      foreach (DataGridViewRow row in DataGridViewSale.Rows)
      {
        // Only non-coupon rows are sold and printed. Their price cells keep their original values.
        if (Conversions.ToBoolean(Operators.NotObject(row.Cells[is_coupon.Name].Value)))
        {
          var mPosItemId = Conversions.ToInteger(row.Cells[item_id.Name].Value);
          var mPaySequnceNo = Conversions.ToInteger(row.Cells[pay_sequence_no.Name].Value);
          var mQuantity = Conversions.ToInteger(row.Cells[quantity.Name].Value);
          var mVat = Conversions.ToDecimal(row.Cells[vat.Name].Value);
          var mRevenueId = Conversions.ToInteger(row.Cells[revenueid.Name].Value);
          bool mIsRevenue = Conversions.ToBoolean(row.Cells[revenue.Name].Value);
          var mName = Conversions.ToString(row.Cells[pos_name.Name].Value);
          var mExtraInfo = string.Empty;
          var mTotal = Conversions.ToDecimal(row.Cells[price.Name].Value);
          var mSubstractStock = Conversions.ToBoolean(row.Cells[substract_stock.Name].Value);
          var mSetSeqNo = Conversions.ToInteger(row.Cells[set_sequence_no.Name].Value);

          int mPos;
          // A name holding a line break is split into the name and extra info: "Cola" CRLF "no
          // ice" gives "Cola" and "no ice", and Trim removes the leading CRLF.
          if (mName.Contains(Microsoft.VisualBasic.Constants.vbCrLf))
          {
            mPos = mName.IndexOf(Microsoft.VisualBasic.Constants.vbCrLf);

            mExtraInfo = mName.Substring(mPos).Trim();
            mName = mName.Substring(0, mPos).Trim();
          }

          // A pay method that is not revenue overrides the item's own revenue flag.
          if (!mPayMethod.IsRevenue)
            mIsRevenue = false;

          // Every line shares the order time, the method id, the terminal order number, the coupon
          // list and the bill id, which ties them to one payment.
          SellItem(mTotal, mOrderTime, null, mPayMethodId, mPosItemId, mName, mQuantity, mRevenueId, mVat, mPaySequnceNo, mIsRevenue, mExtraInfo, mSubstractStock, aBankSysInfo, mOrderNo, mCouponsToUpdate, mSetSeqNo, mBill.Id);

          var mPrintLineTableTicketLine = new PrintLineTableTicketLine();
          mPrintLineTableTicketLine.Description = mName;
          mPrintLineTableTicketLine.Quantity = mQuantity;
          mPrintLineTableTicketLine.ExtraInfo = mExtraInfo;
          mPrintLineTableTicketLine.Total = mTotal;

          // A line gets its own printer only when the item has one set that differs, ignoring
          // case, from the point's ticket printer.
          if (ConnectedUser.PosItems.Contains(mPosItemId))
            if ((ConnectedUser.PosItems.FindById(mPosItemId).Printer.Length > 0) )
                if ((Operators.CompareString(ConnectedUser.PosItems.FindById(mPosItemId).Printer.ToUpper(), mPosPoint.TicketPrinter.ToUpper(), false) != 0))
                    mPrintLineTableTicketLine.Printer = ConnectedUser.PosItems.FindById(mPosItemId).Printer;

          // Only positive item ids count toward the amount that earns member points.
          if (mPosItemId > 0)
            mSubsriptionRest = decimal.Add(mSubsriptionRest, mTotal);

          mPTT.Lines.Add(mPrintLineTableTicketLine);
        }
      }

      var mPaidText = Translate("msgPayedWithBy", ConnectedUser.RoundMoneyCurrency(decimal.Subtract(mTotalAmount, mBarlas)), mMember.FullName, mPayMethod.Description) + " [" + DateAndTime.Now.ToShortTimeString() + "]";

      // The parameter goes through IsNum into a double seeded with 0 and is rounded. The checked
      // cast throws OverflowException if the value is outside the int range.
      int mNoOfTableTickets = 0;
      string mParameterValue = GetParameterValue("bar_print_non_table_tickets_nbr");
      double mNumericValue = mNoOfTableTickets;
      IsNum(mParameterValue, ref mNumericValue);
      mNoOfTableTickets = checked((int)Math.Round(mNumericValue));
      if (mNoOfTableTickets > 0)
      {
        // Stored in mPrintTableTicket only when copies are configured. Its line count sets the
        // paper height.
        mPrintTableTicket = mPTT;

        if (ExistsPrinter(mPosPoint.TicketPrinter))
        {
          this.PrintTableTicket.PrinterSettings.PrinterName = mPosPoint.TicketPrinter;
          this.PrintTableTicket.DefaultPageSettings.PaperSize = this.CalculateTicketSize(mPrintTableTicket.Lines.Count);

          AddDebugLog(string.Format("Printing line(s) to tickerprinter {0}", mPosPoint.TicketPrinter));

          // The first failed copy ends the loop, because TryPrintDocument has already warned or
          // logged the problem.
          for (int mTicketNo = 1, loopTo = mNoOfTableTickets; mTicketNo <= loopTo; mTicketNo++)
          {
            if (!TryPrintDocument(this.PrintTableTicket, mPosPoint.TicketPrinter))
              break;
          }

          // Only the first line that names a second printer is used, and the whole ticket goes
          // there once. mPrintTableTicketPrinter holds that name only while printing.
          try
          {
            foreach (var mTableTicketLine in mPrintTableTicket.Lines)
            {
              if (mTableTicketLine.Printer.Length > 0)
              {
                AddDebugLog(string.Format("Printing line(s) to 2nd tickerprinter {0}", mTableTicketLine.Printer));

                this.PrintTableTicket.PrinterSettings.PrinterName = mTableTicketLine.Printer;
                mPrintTableTicketPrinter = mTableTicketLine.Printer;
                TryPrintDocument(this.PrintTableTicket, mTableTicketLine.Printer);
                mPrintTableTicketPrinter = string.Empty;
                break;
              }
            }
          }
          catch (Exception ex)
          {
            AddDebugLog(ex);
          }
        }
      }

      // Sent whatever the printing outcome was.
      mBill.Send2Touchsystems(mPosPoint.Id);

      if (mPayMethod.OpenDrawer)
        OpenDrawer();

      // Points are given only when the feature is enabled and the sum of positive-id lines is not
      // zero.
      if (ConnectedUser.EnableMemberPoints(0) && mSubsriptionRest != 0)
        mMember.AddPointsForPosItemPayment(mSubsriptionRest, Translate("lblArticles"), CurrentEmployee.FullName, false);

      // Change is received minus the rest due: with a total of 12, credit of 2 and 20 received, 10
      // is due and 10 is returned.
      if (mReceivedAmount > 0)
      {
        var mMessageForm = new MessageForm(mPaidText, lbltotal.Text, Translate("lblmoneyreceived"), Translate("lblmoneyreturn"), ConnectedUser.RoundMoneyCurrency(decimal.Subtract(mTotalAmount, mBarlas)), ConnectedUser.RoundMoneyCurrency(mReceivedAmount), ConnectedUser.RoundMoneyCurrency(decimal.Subtract(mReceivedAmount, decimal.Subtract(mTotalAmount, mBarlas))));
        mMessageForm.ShowDialog();
        mMessageForm.Dispose();
      }

      this.btnUndo.Enabled = CurrentEmployee.AllowBarUndo;

      SetCredit();

      CalculateTotal();

      SetSalesToday();

      // The grid still holds the sale here. It must stay in this order, before the rows are
      // cleared, or the receipt would be empty.
      if (mPayMethod.PrintTicket)
        this.CheckPrintTicket();

      SetMemberDefault();

      // Clearing the rows and mReceivedAmount makes the next sale ask for cash again.
      DataGridViewSale.Rows.Clear();
      this.txtTotal.Text = string.Format("0 {0}", ConnectedUser.Currency);
      this.txtReceived.Text = string.Format("0 {0}", ConnectedUser.Currency);
      this.txtreturned.Text = string.Format("0 {0}", ConnectedUser.Currency);
      mReceivedAmount = 0;

      SetInformation(mPaidText);

      mLastActionTimeStamp = DateAndTime.Now;

      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Does nothing without a server connection, without a member, or with nothing to pay. The pay
    /// method comes from the Tag of the clicked button, read through late binding.
    /// </summary>
    private void BtnPay_Click(object sender, EventArgs e)
    {
      if (!TestConnection.TestSqlConnection())
        return;

      if (this.mMember == null)
        return;

      this.CloseChooseSubItemsForms();

      if (!this.CheckSomethingToPay())
        return;

      this.mPayMethod = (PayMethod)NewLateBinding.LateGet(sender, null, "tag", new object[] { }, null, null, null);
      this.PayItems();
    }

    /// <summary>
    /// Runs only when bar_remove_old_tickets_from_queue is "1". The WMI class Win32_PrintJob lists
    /// jobs on every printer of the machine, and each one is deleted, not just those of the ticket
    /// printer.
    /// </summary>
    private void ClearPrintQueue()
    {
      if (Operators.CompareString(GetParameterValue("bar_remove_old_tickets_from_queue"), "1", false) == 0)
      {
        AddDebugLog("ClearPrintQueue");

        var mQueryString = "SELECT * FROM Win32_PrintJob";
        var mSearcher = new ManagementObjectSearcher(mQueryString);
        ManagementObjectCollection mCollection = mSearcher.Get();
        foreach (ManagementObject mObject in mCollection)
          mObject.Delete();
      }
    }

    /// <summary>
    /// Turns every grid row into a PrintLine, coupon rows included. It merges rows that match,
    /// counts QR tickets, and prints QR tickets and the receipt. mPrintLines is kept for
    /// RePrintTicket.
    /// </summary>
    private void CheckPrintTicket()
    {
      if (!TestConnection.TestSqlConnection())
      {
        SetInformation("Connection with server lost, check network");
      }
      else
      {
        AddDebugLog("CheckPrintTicket");

        mPrintLines = new List<PrintLine>();
        mPrintMember = mMember;

        // Sums the quantities of QR items, giving one QR ticket per unit sold.
        int mQRCodeNo = 0;

        foreach (DataGridViewRow row in DataGridViewSale.Rows)
        {
          var mPrintLine = new PrintLine();
          mPrintLine.Quantity = Conversions.ToInteger(row.Cells[quantity.Name].Value);
          mPrintLine.Total = Conversions.ToDecimal(row.Cells[price.Name].Value);
          mPrintLine.Amount1 = mPrintLine.Total;
          mPrintLine.VAT1 = Conversions.ToDecimal(row.Cells[vat.Name].Value);
          mPrintLine.Reduction = 0;

          var mSequence = Conversions.ToInteger(row.Cells[pay_sequence_no.Name].Value);

          if (mSequence > 0)
          {
            // For subscription rows with a second VAT cost, the total is split in proportion to
            // the subscription's default costs. With costs of 60 and 40 out of 100 and a line of
            // 50, Amount1 is 30 and Amount2 is 20.
            var mSequenceItem = new Drabezo.TorveNo.BusinessLayer.MemberSubscription(ConnectedUser, mSequence);
            if (mSequenceItem.Subscription.DefaultCostVat2.GetValueOrDefault() != 0)
            {
              var mAmount1 = decimal.Divide((decimal)mSequenceItem.Subscription.DefaultCostVat1, mSequenceItem.Subscription.DefaultCostTotal);
              var mAmount2 = decimal.Divide((decimal)mSequenceItem.Subscription.DefaultCostVat2, mSequenceItem.Subscription.DefaultCostTotal);
              mPrintLine.Amount1 = decimal.Multiply(mAmount1, mPrintLine.Total);
              mPrintLine.Amount2 = decimal.Multiply(mAmount2, mPrintLine.Total);
              mPrintLine.VAT2 = mSequenceItem.Subscription.Vat2.Value;
            }
          }

          if (!(row.Cells[discount.Name].Value == System.DBNull.Value))
            mPrintLine.Reduction = Conversions.ToDecimal(row.Cells[discount.Name].Value);

          mPrintLine.Article = Conversions.ToString(row.Cells[pos_name.Name].Value);

          var mFound = false;

          // Merging applies unless bar_aggregate_ticket is "0". A row merges into an existing line
          // that has the same article, reduction and unit price (Total divided by Quantity). Two
          // rows of Cola at 1 × 2.50 become one line of 2 × 5.00. The merged line keeps the first
          // row's VAT and QR fields.
          if ((Operators.CompareString(GetParameterValue("bar_aggregate_ticket"), "0", false) != 0))
          {
            foreach (PrintLine mLoopPrintLine in mPrintLines)
            {
              if ((Operators.CompareString(mLoopPrintLine.Article, mPrintLine.Article, false) == 0))
                if (decimal.Compare(mLoopPrintLine.Reduction, mPrintLine.Reduction) == 0)
                  if ((decimal.Compare(decimal.Divide(mLoopPrintLine.Total, (decimal)mLoopPrintLine.Quantity), decimal.Divide(mPrintLine.Total, (decimal)mPrintLine.Quantity)) == 0))
                  {
                    mLoopPrintLine.Quantity += mPrintLine.Quantity;
                    mLoopPrintLine.Total = decimal.Add(mLoopPrintLine.Total, mPrintLine.Total);
                    mLoopPrintLine.Amount1 = decimal.Add(mLoopPrintLine.Amount1, mPrintLine.Amount1);
                    mLoopPrintLine.Amount2 = decimal.Add(mLoopPrintLine.Amount2, mPrintLine.Amount2);

                    mFound = true;
                    break;
                  }
            }
          }

          // The QR check also runs for rows merged above, so their quantity still counts even
          // though their PrintLine is dropped. mQRPosItem ends up holding the last QR item seen.
          int mPosItemId = Conversions.ToInteger(row.Cells[item_id.Name].Value);

          if ((mPosItemId > 0) && ConnectedUser.PosItems.Contains(mPosItemId))
          {
            mPrintLine.QRCode = ConnectedUser.PosItems.FindById(mPosItemId).PrintQRCode;
            if (mPrintLine.QRCode)
            {
              mPrintLine.QRCodePosItem = ConnectedUser.PosItems.FindById(mPosItemId);
              mQRCodeNo = checked(mQRCodeNo + mPrintLine.Quantity);
              mQRPosItem = ConnectedUser.PosItems.FindById(mPosItemId);
            }
          }

          if (!mFound)
            mPrintLines.Add(mPrintLine);
        }

        // QR tickets print one per unit unless bar_aggregate_qr_ticket is "1".
        if ((mQRCodeNo > 0) && (Operators.CompareString(GetParameterValue("bar_aggregate_qr_ticket"), "1", false) != 0))
        {
          if (ExistsPrinter(mPosPoint.TicketPrinter))
          {
            this.PrintQR.PrinterSettings.PrinterName = mPosPoint.TicketPrinter;
            for (int mQRCode = 1, loopTo = mQRCodeNo; mQRCode <= loopTo; mQRCode++)
            {
              if (!TryPrintDocument(this.PrintQR, mPosPoint.TicketPrinter))
                break;
            }
          }
        }

        // The queue is cleared before the receipt copies. The copy count is converted with
        // Conversions.ToInteger, which throws on a non-numeric parameter.
        if (mPrintEnabled && ExistsPrinter(mPosPoint.TicketPrinter))
        {
          PrintTicket.PrinterSettings.PrinterName = mPosPoint.TicketPrinter;
          PrintTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(mPrintLines.Count);

          this.ClearPrintQueue();
          for (int mTicketNo = 1, loopTo1 = Conversions.ToInteger(GetParameterValue("bar_print_tickets_nbr")); mTicketNo <= loopTo1; mTicketNo++)
          {
            if (!this.TryPrintDocument(this.PrintTicket, this.mPosPoint.TicketPrinter))
              break;
          }
        }
        else if (mPosPoint.TicketPrinter.Length > 0 && !ExistsPrinter(mPosPoint.TicketPrinter))
        {
          AddDebugLog(string.Format("Printer {0} not found", mPosPoint.TicketPrinter));
        }
      }
    }

    /// <summary>
    /// Returns true once Print succeeds. An InvalidPrinterException turns the ticket button image
    /// red and shows a modal message. Any other exception is only logged. Callers use false to stop
    /// their copy loops.
    /// </summary>
    private bool TryPrintDocument(PrintDocument aDoc, string aPrinterName)
    {
      try
      {
        aDoc.Print();
        return true;
      }
      catch (InvalidPrinterException ex)
      {
        AddDebugLog(ex);
        btnTicket.Image = My.Resources.Resources.Printer_red;
        var mForm = new MessageForm(string.Format("Printer \"{0}\" is not available — ticket not printed.", aPrinterName), true);
        mForm.ShowDialog();
        mForm.Dispose();
        return false;
      }
      catch (Exception ex)
      {
        AddDebugLog(ex);
        return false;
      }
    }

    /// <summary>
    /// Each '\r' segment of the club header and footer adds one line. Height is 22 per line plus
    /// 300 plus the logo size. The logo size is 200 by default, or the fourth field of
    /// ticket_logo_size when that value has exactly four ';' fields. Five lines, a two-line header,
    /// no footer and the default logo give 7 × 22 + 300 + 200 = 654, at a width of 450.
    /// </summary>
    private PaperSize CalculateTicketSize(int aLines)
    {
      var mLogoSize = 200;

      if (Club.TicketHeader.Length > 0)
      {
        var mHeaderLines = Club.TicketHeader.Split('\r');

        foreach (var mHeaderLine in mHeaderLines)
          aLines += 1;
      }

      if (Club.TicketFooter.Length > 0)
      {
        var mFooterLines = Club.TicketFooter.Split('\r');

        foreach (var mFooterLine in mFooterLines)
          aLines += 1;
      }

      if (GetParameterValue("ticket_logo_size").Split(';').Length == 4)
        mLogoSize = Conversions.ToInteger(GetParameterValue("ticket_logo_size").Split(';')[3]);

      int mHeight = (aLines * 22) + 300 + mLogoSize;

      AddDebugLog(string.Format("CalculateTicketSize.Height: {0}", mHeight));

      return new PaperSize("ticket", 450, mHeight);
    }

    /// <summary>
    /// Prints one copy of the lines built by the last CheckPrintTicket. It does nothing before the
    /// first one, and it ignores mPrintEnabled.
    /// </summary>
    private void RePrintTicket()
    {
      AddDebugLog("RePrintTicket");

      if (ExistsPrinter(mPosPoint.TicketPrinter))
      {
        if (this.mPrintLines is object)
        {
          PrintTicket.PrinterSettings.PrinterName = mPosPoint.TicketPrinter;
          PrintTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(mPrintLines.Count);

          TryPrintDocument(this.PrintTicket, this.mPosPoint.TicketPrinter);
        }
      }
    }

    /// <summary>
    /// Forces mPrintEnabled on just for this call and then restores the user's setting.
    /// </summary>
    private void btnPrint2_Click(object sender, EventArgs e)
    {
      this.Cursor = Cursors.WaitCursor;

      var mPrintEnabledSetting = this.mPrintEnabled;
      this.mPrintEnabled = true;
      this.CheckPrintTicket();
      this.mPrintEnabled = mPrintEnabledSetting;

      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Prints mPrintTableTicket only when bar_print_table_tickets_nbr is above zero, the point
    /// prints tickets, TableId is not zero, printing is enabled, no Order is attached and the
    /// printer exists.
    /// </summary>
    internal void CheckPrintTableTicket()
    {
      AddDebugLog("CheckPrintTableTicket");

      int mNoOfTableTickets = 0;
      string mParameterValue = GetParameterValue("bar_print_table_tickets_nbr");
      double mNumericValue = mNoOfTableTickets;
      IsNum(mParameterValue, ref mNumericValue);
      mNoOfTableTickets = checked((int)Math.Round(mNumericValue));

      if (mNoOfTableTickets > 0)
      {
        if (mPosPoint.PrintTicket)
        {
          if (mPrintTableTicket.TableId != 0)
          {
            if (mPrintEnabled)
            {
              if (mPrintTableTicket.Order is null)
              {
                if (ExistsPrinter(mPosPoint.TicketPrinter))
                {
                  this.PrintTableTicket.PrinterSettings.PrinterName = mPosPoint.TicketPrinter;
                  this.ClearPrintQueue();
                  this.PrintTableTicket.DefaultPageSettings.PaperSize = this.CalculateTicketSize(mPrintTableTicket.Lines.Count);

                  for (int mTicketNo = 1, loopTo = mNoOfTableTickets; mTicketNo <= loopTo; mTicketNo++)
                  {
                    AddDebugLog(string.Format("Printing tableticket to tickerprinter {0}", mPosPoint.TicketPrinter));

                    // After each copy that prints, a positive TicketNumber marks the table as
                    // printed with that number.
                    if (!this.TryPrintDocument(this.PrintTableTicket, this.mPosPoint.TicketPrinter))
                      break;

                    // Updates the table ticket no
                    if (mPrintTableTicket.TicketNumber > 0)
                    {
                      ConnectedUser.PosTables.FindById(mPrintTableTicket.TableId).SetPrinted(mPrintTableTicket.TicketNumber);
                    }
                  }

                  try
                  {

                    // As in PayItems, only the first line with its own printer sends the ticket to
                    // a second printer, and only once.
                    foreach (var mTableTicketLine in mPrintTableTicket.Lines)
                    {
                      if (mTableTicketLine.Printer.Length > 0)
                      {
                        AddDebugLog(string.Format("Printing tableticket to 2nd tickerprinter {0}", mTableTicketLine.Printer));

                        this.PrintTableTicket.PrinterSettings.PrinterName = mTableTicketLine.Printer;
                        mPrintTableTicketPrinter = mTableTicketLine.Printer;
                        TryPrintDocument(this.PrintTableTicket, mTableTicketLine.Printer);
                        mPrintTableTicketPrinter = string.Empty;
                        break;
                      }
                    }
                  }
                  catch (Exception ex)
                  {
                    AddDebugLog(ex);
                  }
                }
              }
            }
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Compares each installed printer name to aPrinterName, trimmed and ignoring case. An
    /// exception while listing printers is logged and counts as not found. Each miss is logged.
    /// </summary>
    private bool ExistsPrinter(string aPrinterName)
    {
      try
      {
        foreach (var mPrinter in PrinterSettings.InstalledPrinters)
        {
          if (Operators.CompareString(Conversions.ToString(mPrinter).Trim().ToUpper(), aPrinterName.Trim().ToUpper(), false) == 0)
            return true;
        }
      }
      catch (Exception ex)
      {
        AddDebugLog(ex);
      }
      AddDebugLog(string.Format("Printer {0} not found", aPrinterName));

      return false;
    }
  }
}
