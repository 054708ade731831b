using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Club_BarTender_Wpf.Models;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    /// <summary>
    /// The handlers the tool strips are wired to, the set-up after the logon and the delegates the
    /// form marshals its threads with.
    /// </summary>
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        internal delegate void UpdateProgressDelegate(string aMessage);
        internal delegate void UpdateProgressDelegateMessaging(string aText);
        internal delegate void CheckSmartCardDelegate(int aSmartcardReader);
        internal delegate void ServiceDelegate();
        internal delegate void SetTerminalDelegate(CTEPDotNetLib.Terminal terminal);

        /// <summary>
        /// Called by App_DoneEvent once the logon has a connected user: runs the set-up (MainAsync),
        /// which reports its progress on the logon window, starts the hub link (StartSignalR) and
        /// closes the logon window. MainTimer retries the hub while it is down. A set-up that
        /// fails ends in App_DoneEvent's log, with the logon window still open.
        /// </summary>
        private Task startSignalRAsync()
        {
            return MainAsync();
        }

        private void btnLock_Click(object sender, EventArgs e)
        {
            LockApplication();
        }

        /// <summary>
        /// Locks the till: the bartender is logged off and every sales and cash action is disabled
        /// until the next one checks in (CheckInEmployee).
        /// </summary>
        internal void LockApplication()
        {
            AddDebugLog("LockApplication");
            CloseChooseSubItemsForms();
            CurrentEmployee = null;
            SetPayButtons(false);
            btnCashOperations.Enabled = false;
            lblOpen.Enabled = false;
            btnAddCredit.Enabled = false;
            btnPayWithCredit.Enabled = false;
            lblDiscount.Enabled = false;
            btnCoupon.Enabled = false;
            BtnMoneyIn.Enabled = false;
            BtnMoneyOut.Enabled = false;
            btnUndo.Enabled = false;
            btnToTable.Visible = false;
            lblModule.Enabled = false;
            btnLock.Enabled = false;
            BarLayoutCtrl1.LeftToolstrip.Enabled = false;
            SetInformation(Translate("lblLocked"));
            SetSalesToday();
            txtMemberId.Focus();
        }

        /// <summary>Opens the cash drawer on request of the bartender.</summary>
        private void lblOpen_Click(object sender, EventArgs e)
        {
            mLastActionTimeStamp = DateAndTime.Now;
            if (CurrentEmployee is null)
                return;
            OpenDrawer();
        }

        /// <summary>
        /// Undoes a sale of today: the list of today is shown first, and the line chosen there is
        /// undone (BarLayoutCtrl.UndoSelectedItems).
        /// </summary>
        private void btnUndo_Click(object sender, EventArgs e)
        {
            mLastActionTimeStamp = DateAndTime.Now;
            if (CurrentEmployee is null || !TestConnection.TestSqlConnection())
                return;
            if (!BarLayoutCtrl1.PanelSale.Visible)
            {
                BarLayoutCtrl1.btnToday_Click(null, null);
                return;
            }
            BarLayoutCtrl1.UndoSelectedItems();
            SetSalesToday();
        }

        /// <summary>Puts the current sale on the member's tab.</summary>
        private void BtnToTable_Click(object sender, EventArgs e)
        {
            mLastActionTimeStamp = DateAndTime.Now;
            if (CurrentEmployee is null || mMember is null || mMember.MemberId <= 0)
                return;
            AddItemsToTable(null, mMember, null);
            BarLayoutCtrl1.ShowTableMemberIdLayout();
            CheckPrintTableTicket();
        }

        private void BtnMoneyIn_Click(object sender, EventArgs e)
        {
            BookMoney(Translate("lblMoneyIn"), 1);
        }

        private void BtnMoneyOut_Click(object sender, EventArgs e)
        {
            BookMoney(Translate("lblMoneyOut"), -1);
        }

        /// <summary>
        /// Money put in (aSign 1) or taken out (aSign -1) of the drawer outside a sale: asks the
        /// amount and a note, books it (MoneyFactory.AddMoney) and opens the drawer.
        /// </summary>
        private void BookMoney(string aTitle, int aSign)
        {
            mLastActionTimeStamp = DateAndTime.Now;
            if (CurrentEmployee is null || !TestConnection.TestSqlConnection())
                return;
            MainTimer.Stop();
            using (var lForm = new FreeForm(aTitle, 0m, null))
            {
                if (lForm.ShowDialog() == DialogResult.OK && lForm.FreeAmount != 0m)
                {
                    string lNote = lForm.txtNote.Text.Trim().Length > 0 ? aTitle + ": " + lForm.txtNote.Text.Trim() : aTitle;
                    ConnectedUser.MoneyFactory.AddMoney(aSign * Math.Abs(lForm.FreeAmount), CurrentEmployee, Club, mPosPoint.Id, lNote);
                    SetInformation(ConnectedUser.RoundMoneyCurrency(lForm.FreeAmount) + " " + aTitle);
                    OpenDrawer();
                    BarLayoutCtrl1.RefreshToday();
                }
            }
            MainTimer.Start();
        }

        /// <summary>
        /// Books the lines of the current sale (coupons and subscription lines excepted) on a table,
        /// a member's tab or an employee's tab (PosTable.AddItem), lowers the stock, keeps them as
        /// the table ticket to print and empties the sale.
        /// </summary>
        internal void AddItemsToTable(PosTableButton aPosTableButton, Member aMember, Employee aEmployee)
        {
            if (!TestConnection.TestSqlConnection() || CurrentEmployee is null)
                return;
            mLastActionTimeStamp = DateAndTime.Now;
            if (DataGridViewSale.Rows.Count == 0)
                return;

            // Member and employee tabs are kept on table 1; its sequence numbers the ticket.
            var lTable = ConnectedUser.PosTables.FindById(1);
            var lTicket = new PrintTableTicket { TicketNumber = lTable.GetNextTicketSequenceNo(), CreatedBy = CurrentEmployee.FullName };
            if (aPosTableButton != null)
                lTicket.TableId = aPosTableButton.PosTable.Id;
            int lCounter = 0;

            foreach (DataGridViewRow lRow in DataGridViewSale.Rows)
            {
                if (Conversions.ToBoolean(lRow.Cells[is_coupon.Name].Value) || Conversions.ToInteger(lRow.Cells[pay_sequence_no.Name].Value) > 0)
                    continue;
                int lItemId = Conversions.ToInteger(lRow.Cells[item_id.Name].Value);
                int lQuantity = Conversions.ToInteger(lRow.Cells[quantity.Name].Value);
                string lName = Conversions.ToString(lRow.Cells[pos_name.Name].Value).Trim();
                string lExtraInfo = string.Empty;
                decimal lVat = Conversions.ToDecimal(lRow.Cells[vat.Name].Value);
                int lRevenueId = Conversions.ToInteger(lRow.Cells[revenueid.Name].Value);
                decimal lAmount = Conversions.ToDecimal(lRow.Cells[price.Name].Value);
                decimal? lReduction = null;
                double lDiscount = 0d;
                if (IsNum(lRow.Cells[discount.Name].Value, ref lDiscount) && lDiscount > 0d)
                    lReduction = (decimal)lDiscount;
                string lPopup = Conversions.ToString(lRow.Cells[popup_default.Name].Value) ?? string.Empty;
                // A name with a line break carries its extra info after the first break.
                if (lName.Contains("\r\n"))
                {
                    int lPos = lName.IndexOf("\r\n", StringComparison.Ordinal);
                    lExtraInfo = lName.Substring(lPos).Trim();
                    lName = lName.Substring(0, lPos).Trim();
                }

                PosItem lPosItem = lItemId > 0 && ConnectedUser.PosItems.Contains(lItemId) ? ConnectedUser.PosItems.FindById(lItemId) : null;
                string lPrinter = lPosItem != null ? lPosItem.Printer : string.Empty;

                if (aEmployee != null)
                {
                    // Staff get the default staff reduction on lines without a reduction of their own.
                    double lStaffReduction = 0d;
                    if (lReduction is null && IsNum(GetParameterValue("bar_default_reduction_emp"), ref lStaffReduction) && lStaffReduction > 0d)
                    {
                        lReduction = (decimal)lStaffReduction;
                        lAmount = ConnectedUser.RoundMoney(lAmount - lAmount * lReduction.Value / 100m);
                    }
                    double lDefaultMemberId = 0d;
                    IsNum(GetParameterValue("bar_default_member_id"), ref lDefaultMemberId);
                    lTable.AddItem(lItemId, lName, lQuantity, lAmount, (int)lDefaultMemberId, CurrentEmployee.FullName, lVat, lRevenueId, lPopup, lExtraInfo, Club.Id, aEmployee.EmployeeId, lTicket.TicketNumber, lPrinter, lReduction);
                }
                else if (aMember != null)
                {
                    lTable.AddItem(lItemId, lName, lQuantity, lAmount, aMember.MemberId, CurrentEmployee.FullName, lVat, lRevenueId, lPopup, lExtraInfo, Club.Id, null, lTicket.TicketNumber, lPrinter, lReduction);
                }
                else
                {
                    aPosTableButton.PosTable.AddItem(lItemId, lName, lQuantity, lAmount, 0, CurrentEmployee.FullName, lVat, lRevenueId, lPopup, lExtraInfo, Club.Id, null, lTicket.TicketNumber, lPrinter, lReduction);
                }
                lCounter++;

                lTicket.Lines.Add(new PrintLineTableTicketLine { Description = lName, ExtraInfo = lExtraInfo, Quantity = lQuantity, Total = lAmount, Printer = lPrinter });

                if (lPosItem != null && Conversions.ToBoolean(lRow.Cells[substract_stock.Name].Value))
                {
                    lPosItem.SubstractStock(lQuantity, Club.Id);
                    BarLayoutCtrl1.RefreshFromDB(lItemId);
                }
            }

            mPrintTableTicket = lTicket;
            string lTo = aPosTableButton != null ? aPosTableButton.PosTable.Description : aMember != null ? aMember.FullName : aEmployee.FullName;
            SetInformation(Translate("lblBaraddedtoTable", lCounter.ToString(), lTo, "") + " [" + DateAndTime.Now.ToShortTimeString() + "]");
            aPosTableButton?.RefreshItems();
            DataGridViewSale.Rows.Clear();
            CalculateTotal();
            SetMenu();
        }

        /// <summary>
        /// One QR ticket of the item sold with a QR code (mQRPosItem) for the member of the sale:
        /// the code gives access until the time printed on it.
        /// </summary>
        private void PrintQR_PrintPage(object sender, PrintPageEventArgs ev)
        {
            try
            {
                if (mQRPosItem is null || mPrintMember is null)
                {
                    ev.HasMorePages = false;
                    return;
                }
                int lDurationMinutes = 60;
                double lDuration = 0d;
                if (IsNum(GetParameterValue("qr_code_duration_minutes"), ref lDuration))
                    lDurationMinutes = (int)lDuration;
                DateTime lValidUntil = DateAndTime.Now.AddMinutes(lDurationMinutes);
                var lQrCode = mPrintMember.GetQrCode(CurrentEmployee.FullName, lValidUntil, mQRPosItem.Id);

                float y = 10f;
                ev.Graphics.DrawString(Club.Description, My.MyProject.Application.FontTahoma12Bold, Brushes.Black, 5f, y);
                y += 30f;
                ev.Graphics.DrawString(mQRPosItem.Description, My.MyProject.Application.FontTahoma10Bold, Brushes.Black, 5f, y);
                y += 24f;
                ev.Graphics.DrawString(mPrintMember.FullName, My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5f, y);
                y += 20f;
                ev.Graphics.DrawString(Translate("LBLVALIDUNTIL") + string.Format(" {0:HH:mm}", lValidUntil), My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5f, y);
                y += 24f;
                ev.Graphics.DrawImage(ClubUtilities.GetQrImage(lQrCode.QrString), new Rectangle(86, (int)y, 128, 128));
                y += 140f;
                ev.Graphics.DrawString(Translate("lblQRcodeDistance"), My.MyProject.Application.FontTahoma8Regular, Brushes.Black, 5f, y);
                ev.HasMorePages = false;
            }
            catch (Exception ex)
            {
                AddDebugLog("PrintQR_PrintPage: " + ex.Message, Color.Red);
            }
        }
    }
}
