/*
 * Builds the bar screen's employee button grid, prints the day-state ticket, and redraws and
 * rescales room tables, plus a few click handlers. The print path starts in PrintDayState, which
 * points the PrintTicket document at the pos point's ticket printer and prints it.
 * PrintTicket_PrintPage then draws the ticket from today's STMEMBERPOS rows, the pay methods and
 * today's balance records. PosRoom_SizeChanged computes mWidthFactor and mHeightFactor, and
 * lPanel_Paint reads them, so room tables are drawn at the scale the buttons were last resized to.
 * TimerTableRefresh_Tick rebuilds whichever table tab is selected, and LeftToolstrip_ItemClicked
 * stops that timer when it switches to the items panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Runtime.CompilerServices;
using System.Drawing.Printing;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ClubBarTender.My;
using ClubBarTender.My.Resources;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using static Microsoft.VisualBasic.Information;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.Interaction;
using static Microsoft.VisualBasic.Strings;
using static Microsoft.VisualBasic.DateAndTime;
using DateAndTime = Microsoft.VisualBasic.DateAndTime;

namespace ClubBarTender
{
    public partial class BarLayoutCtrl : BaseCtrl
    {
        /// <summary>
        /// Fills the second tab page with one PosTableEmployeeButton per active employee who has
        /// access to the bar club. The buttons are laid out in columns of five, top to bottom and
        /// then left to right.
        /// </summary>
        public void ShowInitalEmployeeLayout()
        {
            // The grid is only built when DLEmployee1.STEMP holds no rows; otherwise the tab is
            // left as it is.
            if (DLEmployee1.STEMP.Rows.Count > 0) return;
            // Clears the tab first so a repeated call replaces the old panel instead of stacking a
            // second one on top.
            TabControl1.TabPages[1].Controls.Clear();
            Panel l_Panel = new Panel() {
                BackColor = Color.White,
                BorderStyle = BorderStyle.None,
                Dock = DockStyle.Fill
            };
            TabControl1.TabPages[1].Controls.Add(l_Panel);
            int l_Left = 5;
            int l_Top = 5;
            l_Panel.AutoScroll = true;
            // Only the ids are collected here; each employee is looked up again by id inside the
            // layout loop.
            var l_Employees = new List<int>();
            foreach (Employee l_Employee in ConnectedUser.Employees.Where(lEmployee => lEmployee.Active && lEmployee.HasClubAccess(My.MyProject.Application.ClientSettings.DbOwnerBar)))
                l_Employees.Add(l_Employee.EmployeeId);
            // Cnt is 1-based, so after the 5th, 10th, 15th button and so on, the next button
            // starts a new column.
            int Cnt = 1;
            foreach (int l_Id in l_Employees)
            {
                Employee l_Employee = ConnectedUser.Employees.FindById(l_Id);
                PosTableEmployeeButton l_ButtonEmployee = new PosTableEmployeeButton(l_Employee) {
                    Total = 0M,
                    Font = MyProject.Application.FontTahoma12Regular
                };
                // With more than 20 employees the columns get a fixed width of 100 pixels,
                // stepping 105, and the panel's AutoScroll lets the user scroll sideways. With 20
                // or fewer, four columns share the panel width.
                if (l_Employees.Count > 20)
                {
                    l_ButtonEmployee.Width = 100;
                    // Five rows share the control height minus 70 pixels. For example, with Height
                    // 570, each row step is 500 / 5 = 100, and a button is 95 high, which leaves a
                    // 5-pixel gap.
                    l_ButtonEmployee.Height = (int)Math.Round((Height - 70) / (Double)5 - (Double)5);
                    l_ButtonEmployee.Left = l_Left;
                    l_ButtonEmployee.Top = l_Top;
                    l_Top = (int)Math.Round(l_Top + (Height - 70) / (Double)5);
                    // The count ends in 0 or 5 exactly when it is a multiple of 5, so this marks
                    // the last button of a column. Top goes back to 5 and Left moves one column to
                    // the right.
                    if (Cnt.ToString().EndsWith("0") | Cnt.ToString().EndsWith("5"))
                    {
                        l_Left = l_Left + 105;
                        l_Top = 5;
                    }
                }
                else
                {
                    // For example, with a panel 800 wide, each button is 800 / 4 - 10 = 190 wide
                    // and the column step below is 800 / 4 - 5 = 195, which leaves a 5-pixel gap.
                    l_ButtonEmployee.Width = (int)Math.Round(l_Panel.Width / (Double)4 - (Double)10);
                    l_ButtonEmployee.Height = (int)Math.Round((Height - 70) / (Double)5 - (Double)5);
                    l_ButtonEmployee.Left = l_Left;
                    l_ButtonEmployee.Top = l_Top;
                    l_Top = (int)Math.Round(l_Top + (Height - 70) / (Double)5);
                    if (Cnt.ToString().EndsWith("0") | Cnt.ToString().EndsWith("5"))
                    {
                        l_Left = (int)Math.Round(l_Left + (l_Panel.Width / (Double)4 - (Double)5));
                        l_Top = 5;
                    }
                }
                Cnt = Cnt + 1;
                l_Panel.Controls.Add(l_ButtonEmployee);
                // The employee buttons share the table buttons' handler and react on MouseDown
                // rather than Click.
                l_ButtonEmployee.MouseDown +=  BtnTable_Click;
            }
        }

        /// <summary>
        /// Prints on the ticket printer of the current pos point; PrintDocument.Print raises
        /// PrintPage to draw the content. Afterwards the main form's last-action timestamp is
        /// updated to now.
        /// </summary>
        internal void PrintDayState()
        {
            PrintTicket.PrinterSettings.PrinterName = MyProject.Forms.Main.mPosPoint.TicketPrinter;
            PrintTicket.Print();
            MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Draws the day-state ticket on one page. It first merges today's sale rows into one line
        /// per item, then prints the item lines with amounts and included VAT, the totals, the
        /// per-pay-method totals, today's start and end balances, and the money-in/out and cash
        /// figures. Any exception is shown through ShowStandardError instead of being passed on to
        /// the print call.
        /// </summary>
        private void PrintTicket_PrintPage(object sender, PrintPageEventArgs ev)
        {
            float l_yPos = 0;
            int linesPerPage = 1;
            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;
            string sText = null;
            try
            {
                // The logo is optional. When the file exists, it is drawn at 50 by 50 pixels in
                // the top-left corner and disposed right away so the file is not kept open.
                if (System.IO.File.Exists(ClientFolders.Content("logo_ticket.bmp")))
                {
                    var barImg = (Bitmap)Image.FromFile(ClientFolders.Content("logo_ticket.bmp"));
                    if (barImg is object)
                    {
                        var barRect = new Rectangle(5, 5, 50, 50);
                        ev.Graphics.DrawImage(barImg, barRect);
                        barImg.Dispose();
                    }
                }

                l_yPos = 24f;
                sText = Club.Description;
                // The club name is drawn in bold at x 60, to the right of the logo area.
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma12Bold, Brushes.Black, 60, l_yPos, new StringFormat());
                l_yPos = l_yPos + 32;
                sText = Translate("lblDaystate") + " " + MyProject.Forms.Main.mPosPoint.Description;
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, l_yPos, new StringFormat());
                sText = Translate("lblvat");
                // sf right-aligns text at its x position, so amounts and headings end at x 180
                // (amount) and x 235 (VAT). The same format object is reused for all right-aligned
                // columns below and disposed at the end.
                var sf = new StringFormat() {
                    Alignment = StringAlignment.Far
                };
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 235, l_yPos + 14, sf);
                sText = Translate("lblamount");
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 180, l_yPos + 14, sf);
                l_yPos = l_yPos + 28f;
                ev.Graphics.DrawLine(Pens.Red, 5f, l_yPos + 5, 300, l_yPos + 5);
                // dt is a local scratch table that only collects the merged lines to print; it is
                // filled from the filtered rows and never stored.
                var dt = new DLMember.STMEMBERPOSDataTable();
                decimal total = 0M;
                decimal moneyInOut = 0M;
                // Uses the same filter as the today binding source, so the ticket covers the rows
                // shown in the today view, sorted by item name.
                DataRow[] sRows = DlMember1.STMEMBERPOS.Select(BindingSourceToday.Filter + "", "item_name");
                for (int i = 0, loopTo = Information.UBound(sRows); i <= loopTo; i++)
                {
                    DLMember.STMEMBERPOSRow ltRow = (DLMember.STMEMBERPOSRow)sRows[i];
                    string itemName = ltRow.Isitem_nameNull() ? "" : ltRow.item_name;
                    // Rows whose credit_sequence_no equals PosMovementDirection.ToOwner are summed
                    // into moneyInOut. They are still merged into the item lines below like any
                    // other row.
                    if (!ltRow.Iscredit_sequence_noNull() && ltRow.credit_sequence_no == (int)PosMovementDirection.ToOwner)
                        moneyInOut = moneyInOut + ltRow.amount;
                    bool found = false;
                    // The merge does not compare pay_id values, so sales of one item paid with
                    // different pay methods add up to a single line.
                    foreach (DLMember.STMEMBERPOSRow BTRow in dt)
                    {
                        // A row is merged into an existing line only if both have a pay_id and
                        // they match on item_id and item_name. Rows without a pay_id always start a
                        // new line with pay_id 0, and the printing loop skips those lines.
                        if (BTRow.item_id == ltRow.item_id && !ltRow.Ispay_idNull() && BTRow.pay_id > 0 && Operators.CompareString(BTRow.item_name, itemName, false) == 0)
                        {
                            BTRow.amount = BTRow.amount + ltRow.amount;
                            BTRow.quantity = BTRow.quantity + ltRow.quantity;
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        DLMember.STMEMBERPOSRow sRow = dt.NewSTMEMBERPOSRow();
                        sRow.item_id = ltRow.item_id;
                        sRow.amount = ltRow.amount;
                        // Item names are cut to 50 characters before they go into the scratch row.
                        if (itemName.Length > 50)
                            sRow.item_name = Strings.Left(itemName, 50);
                        else
                            sRow.item_name = itemName;
                        sRow.quantity = ltRow.quantity;
                        sRow.pos_point_id = ltRow.pos_point_id;
                        sRow.pos_sequence_id = ltRow.pos_sequence_id;
                        sRow.revenue_id = ltRow.revenue_id;
                        // These fixed values only fill the scratch row's remaining columns;
                        // nothing below reads them except item_name, quantity, amount, vat and
                        // pay_id.
                        sRow.revenue = true;
                        sRow.extra_info = "";
                        sRow.full_name = "";
                        sRow.owner_id = 1;
                        sRow.bill_id = 0;
                        // A null pay_id becomes 0, which marks the line as one the printing loop
                        // leaves out.
                        if (ltRow.Ispay_idNull())
                            sRow.pay_id = 0;
                        else
                            sRow.pay_id = ltRow.pay_id;
                        sRow.vat = ltRow.vat;
                        dt.Rows.Add(sRow);
                    }
                }

                // Calculating the total VAT
                decimal totalVat = 0M;
                int totalQuantity = 0;
                foreach (DLMember.STMEMBERPOSRow ltRow in dt)
                {
                    // Only lines with a pay method are printed and counted in the totals and in
                    // totalVat.
                    if (ltRow.pay_id > 0)
                    {
                        int hQuantity = ltRow.quantity;
                        l_yPos = l_yPos + 20;
                        sText = hQuantity + "";
                        // DirectionRightToLeft at x 30 places the quantity to the left of x 30, so
                        // it sits in front of the item name that starts at x 30.
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 30, l_yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                        sText = ltRow.item_name + "";
                        // NoWrap in a 100-pixel-wide rectangle keeps long item names on one line
                        // and clips them at that width.
                        var LayoutRect = new Rectangle(30, (int)Math.Round(l_yPos), 100, (int)Math.Round(l_yPos));
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, LayoutRect, new StringFormat(StringFormatFlags.NoWrap));
                        sText = Math.Round(ltRow.amount, 2) + "";
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 180, l_yPos, sf);
                        // The amount includes VAT, so the VAT part is amount * vat / (100 + vat).
                        // For example, 12.10 at 21 gives 12.10 * 21 / 121 = 2.10. The printed line
                        // is rounded to 2 decimals, while totalVat adds up the unrounded values
                        // and is rounded only once, by RoundMoney.
                        sText = Math.Round(ltRow.amount * ltRow.vat / (100 + ltRow.vat), 2) + "";
                        totalVat = totalVat + ltRow.amount * ltRow.vat / (100 + ltRow.vat);
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 235, l_yPos, sf);
                        total = total + ltRow.amount;
                        totalQuantity = totalQuantity + hQuantity;
                    }
                }
                l_yPos = l_yPos + 30;
                sText = totalQuantity + "";
                // The total quantity goes to the left of x 30 and the Total label starts at x 30,
                // the same layout as the item lines.
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 30, l_yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                sText = Translate("lblTotal");
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 30, l_yPos, new StringFormat());
                sText = ConnectedUser.RoundMoney(total) + "";
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 180, l_yPos, sf);
                l_yPos = l_yPos + 30;
                sText = Translate("lblVat");
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 30, l_yPos, new StringFormat());
                sText = ConnectedUser.RoundMoney(totalVat) + "";
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 180, l_yPos, sf);
                // The cash balance starts from the money-in/out amount and then adds every payment
                // whose pay method opens the drawer. For example, 50 in money movements plus 200
                // paid in cash gives a cash balance of 250.
                decimal totalCash = moneyInOut;
                foreach (PayMethod lPayMethod in ConnectedUser.PayMethods)
                {
                    // total is reused here as the running sum for one pay method and is reset for
                    // each method.
                    total = 0M;
                    // Only pay methods that are open to this club and used in the bar get a line
                    // on the ticket, even when their sum is 0.
                    if (lPayMethod.HasClubAccess(Club.Id) && lPayMethod.UsedInBar)
                    {
                        // The rows are selected again with the same filter for each pay method,
                        // this time unsorted.
                        DataRow[] wRows = DlMember1.STMEMBERPOS.Select(BindingSourceToday.Filter);
                        for (int i = 0, loopTo1 = Information.UBound(wRows); i <= loopTo1; i++)
                        {
                            DLMember.STMEMBERPOSRow ltRow = (DLMember.STMEMBERPOSRow)wRows[i];
                            if (!ltRow.Ispay_idNull())
                            if (ltRow.pay_id == lPayMethod.Id && ltRow.pos_point_id == MyProject.Forms.Main.mPosPoint.Id)
                            {
                                total = total + ltRow.amount;
                                if (lPayMethod.OpenDrawer)
                                    totalCash = totalCash + ltRow.amount;
                            }
                        }
                        l_yPos = l_yPos + 20;
                        sText = lPayMethod.Description;
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 30, l_yPos, new StringFormat());
                        sText = ConnectedUser.RoundMoney(total) + "";
                        // This amount is positioned with DirectionRightToLeft at x 180, not with
                        // the right-aligned sf used by the other amount columns.
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 180, l_yPos, new StringFormat(StringFormatFlags.DirectionRightToLeft));
                    }
                }
                // Fetches the balance records of this pos point and club for the range from today
                // to tomorrow, passed as start and end dates.
                var tblStartEnd = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByStartDate(DateAndTime.Today, DateAndTime.Today.AddDays(1d), MyProject.Forms.Main.mPosPoint.Id, Club.Id);
                if (tblStartEnd.Rows.Count > 0)
                {
                    foreach (DLPos.STBALANCERow lTrx in tblStartEnd)
                    {
                        l_yPos = l_yPos + 30;
                        // The start date is shown as day-month hours:minutes, clipped to a
                        // 125-pixel-wide rectangle so it does not run into the amount column at x
                        // 180.
                        sText = Translate("lblstartbalance") + " " + lTrx.start_date.ToString("d-M H:mm");
                        var LayoutRect = new Rectangle(5, (int)Math.Round((double)l_yPos), 125, 100);
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, LayoutRect, new StringFormat(StringFormatFlags.NoWrap));
                        sText = Math.Round(lTrx.start_amount, 2) + "";
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 180, l_yPos, sf);
                        l_yPos = l_yPos + 20;
                        // The user who recorded the start balance is printed in brackets on the
                        // next line.
                        sText = "[" + lTrx.start_created_by + "]";
                        LayoutRect = new Rectangle(5, (int)Math.Round((double)l_yPos), 200, 100);
                        ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, LayoutRect, new StringFormat(StringFormatFlags.NoWrap));
                        // An end balance is printed only once end_amount has a value, so a
                        // still-open day shows just its start.
                        if (!lTrx.Isend_amountNull())
                        {
                            l_yPos = l_yPos + 20;
                            sText = Translate("lblendbalance") + " " + lTrx.end_date.ToString("d-M H:mm");
                            LayoutRect = new Rectangle(5, (int)Math.Round((double)l_yPos), 125, 100);
                            ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, LayoutRect, new StringFormat(StringFormatFlags.NoWrap));
                            sText = Math.Round(lTrx.end_amount, 2) + "";
                            ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 180, l_yPos, sf);
                            l_yPos = l_yPos + 20;
                            sText = "[" + lTrx.end_created_by + "]";
                            LayoutRect = new Rectangle(5, (int)Math.Round((double)l_yPos), 200, 100);
                            ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, LayoutRect, new StringFormat(StringFormatFlags.NoWrap));
                        }
                    }
                }
                l_yPos = l_yPos + 30;
                var StringRect = new Rectangle(5, (int)Math.Round((double)l_yPos), 125, 100);
                sText = Translate("lblMoneyInOut");
                // The two closing figures are printed in bold: the money-in/out sum from the
                // ToOwner rows, and the cash balance computed above.
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Bold, Brushes.Black, StringRect, new StringFormat(StringFormatFlags.NoWrap));
                sText = ConnectedUser.RoundMoney(moneyInOut) + "";
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Bold, Brushes.Black, 180, l_yPos, sf);
                l_yPos = l_yPos + 20;
                StringRect = new Rectangle(5, (int)Math.Round((double)l_yPos), 125, 100);
                sText = Translate("lblCashBalance");
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Bold, Brushes.Black, StringRect, new StringFormat(StringFormatFlags.NoWrap));
                sText = ConnectedUser.RoundMoney(totalCash) + "";
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Bold, Brushes.Black, 180, l_yPos, sf);
                l_yPos = l_yPos + 30;
                // The ticket is stamped with the time it was printed, not with the date range of
                // the data.
                sText = Translate("lbldate") + " " + DateAndTime.Today.ToShortDateString() + " " + DateAndTime.Now.ToShortTimeString();
                ev.Graphics.DrawString(sText, MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, l_yPos, new StringFormat());
                // The employee's name is added only when an employee is currently set.
                if (CurrentEmployee is object)
                    {
                        l_yPos = l_yPos + 20;
                        ev.Graphics.DrawString(CurrentEmployee.FullName, MyProject.Application.FontTahoma8Regular, Brushes.Black, 5, l_yPos, new StringFormat());
                    }
                    sf.Dispose();
            }
            catch (Exception ex)
            {
                // Errors anywhere on the page, such as a failing data query or image load, end the
                // drawing at that point and show the standard error dialog.
                MyProject.Application.ShowStandardError(ex, "");
            }
        }

        /// <summary>
        /// Rebuilds the visible table tab only when CheckLastModificationKeyTableItems returns
        /// true. Tab 0 holds the member layout, tab 1 the employee layout, and any other tab is
        /// treated as a room tab.
        /// </summary>
        private void TimerTableRefresh_Tick(object sender, EventArgs e)
        {
            if (CheckLastModificationKeyTableItems())
            {
                if (TabControl1.SelectedIndex == 0) ShowTableMemberIdLayout();
                else if (TabControl1.SelectedIndex == 1) ShowTableEmployeeLayout();
                else ShowTableLayout(TabControl1.SelectedTab);
            }
        }

        /// <summary>
        /// Rescales a room panel's table buttons when the panel changes size. The panel's parent
        /// must carry its PosRoom in Tag; its Width and Height are the design size that table
        /// positions refer to.
        /// </summary>
        private void PosRoom_SizeChanged(object sender, EventArgs e)
        {
            var panel = (Panel)sender;
            panel.BackgroundImage = null;
            var posRoom = (PosRoom)panel.Parent.Tag;
            // The factors are stored in fields because lPanel_Paint uses them to draw inactive
            // tables at the same scale. For example, a room designed 1000 wide shown in an
            // 800-wide panel gives a factor of 0.8, so a table at X 250 with width 100 gets Left
            // 200 and Width 80.
            mWidthFactor = (decimal)(panel.Width / (double)posRoom.Width);
            mHeightFactor = (decimal)(panel.Height / (double)posRoom.Height);
            // Only PosTableButton controls are moved; other controls in the panel keep their size
            // and place.
            foreach (object button in panel.Controls)
            {
                if (button is PosTableButton)
                {
                    var tableButton = (PosTableButton)button;
                    tableButton.Width = Convert.ToInt32((decimal)tableButton.PosTable.Width * mWidthFactor);
                    tableButton.Height = Convert.ToInt32((decimal)tableButton.PosTable.Height * mHeightFactor);
                    tableButton.Left = Convert.ToInt32((decimal)tableButton.PosTable.X * mWidthFactor);
                    tableButton.Top = Convert.ToInt32((decimal)tableButton.PosTable.Y * mHeightFactor);
                }
            }

            // The background image is cleared before the buttons are moved and assigned again only
            // after all of them are in place.
            panel.BackgroundImage = posRoom.BackgroundImage;
        }

        /// <summary>
        /// Paints the inactive tables of the panel's room directly onto the panel at the current
        /// scale factors. Only tables with Id above 1, a positive width and Active false are drawn.
        /// </summary>
        private void lPanel_Paint(object sender, PaintEventArgs e)
        {
            var panel = (Panel)sender;
            var posRoom = (PosRoom)panel.Parent.Tag;
            // First pass: inactive tables that have a color set. Tables without a color are
            // painted in the second pass, so they end up on top where the two overlap.
            foreach (PosTable table in posRoom.Tables)
            {
                if (table.Id > 1 && table.Width > 0 && !table.Active && table.HasColor)
                {
                    using (var brush = new SolidBrush(Color.FromArgb(table.Color)))
                    {
                        // Each table is drawn in layers: a rectangle filled with its color, then
                        // its own picture if it has one, then the resource image for its layout
                        // type.
                        e.Graphics.FillRectangle(brush, Convert.ToSingle((decimal)table.X * mWidthFactor), Convert.ToSingle((decimal)table.Y * mHeightFactor), Convert.ToSingle((decimal)table.Width * mWidthFactor), Convert.ToSingle((decimal)table.Height * mHeightFactor));
                        if (table.Picture is object)
                            e.Graphics.DrawImage(table.Picture, Convert.ToSingle((decimal)table.X * mWidthFactor), Convert.ToSingle((decimal)table.Y * mHeightFactor), Convert.ToSingle((decimal)table.Width * mWidthFactor), Convert.ToSingle((decimal)table.Height * mHeightFactor));
                        Image tableImage = null;
                        // LayoutType values 1 to 12 choose a resource image; any other value draws
                        // no image, leaving only the color fill and picture.
                        switch (table.LayoutType)
                        {
                            case 1:
                                {
                                    tableImage = Resources.table2;
                                    break;
                                }

                            case 2:
                                {
                                    tableImage = Resources.table2V;
                                    break;
                                }

                            case 3:
                                {
                                    tableImage = Resources.table4;
                                    break;
                                }

                            case 4:
                                {
                                    tableImage = Resources.table2x2;
                                    break;
                                }

                            case 5:
                                {
                                    tableImage = Resources.table2x2V;
                                    break;
                                }

                            case 6:
                                {
                                    tableImage = Resources.table6;
                                    break;
                                }

                            case 7:
                                {
                                    tableImage = Resources.table6V;
                                    break;
                                }

                            case 8:
                                {
                                    tableImage = Resources.table4R;
                                    break;
                                }

                            case 9:
                                {
                                    tableImage = Resources.table2R;
                                    break;
                                }

                            case 10:
                                {
                                    tableImage = Resources.Flower;
                                    break;
                                }

                            case 11:
                                {
                                    tableImage = Resources.Plant;
                                    break;
                                }

                            case 12:
                                {
                                    tableImage = Resources.table2RV;
                                    break;
                                }
                        }

                        if (tableImage is object)
                            e.Graphics.DrawImage(tableImage, Convert.ToSingle((decimal)table.X * mWidthFactor), Convert.ToSingle((decimal)table.Y * mHeightFactor), Convert.ToSingle((decimal)table.Width * mWidthFactor), Convert.ToSingle((decimal)table.Height * mHeightFactor));
                    }
                }
            }

            // Second pass over the same tables with the same drawing steps, for inactive tables
            // that have no color set.
            foreach (PosTable table in posRoom.Tables)
            {
                if (table.Id > 1 && table.Width > 0 && !table.Active && !table.HasColor)
                {
                    using (var brush = new SolidBrush(Color.FromArgb(table.Color)))
                    {
                        e.Graphics.FillRectangle(brush, Convert.ToSingle((decimal)table.X * mWidthFactor), Convert.ToSingle((decimal)table.Y * mHeightFactor), Convert.ToSingle((decimal)table.Width * mWidthFactor), Convert.ToSingle((decimal)table.Height * mHeightFactor));
                        if (table.Picture is object)
                            e.Graphics.DrawImage(table.Picture, Convert.ToSingle((decimal)table.X * mWidthFactor), Convert.ToSingle((decimal)table.Y * mHeightFactor), Convert.ToSingle((decimal)table.Width * mWidthFactor), Convert.ToSingle((decimal)table.Height * mHeightFactor));
                        Image tableImage = null;
                        switch (table.LayoutType)
                        {
                            case 1:
                                {
                                    tableImage = Resources.table2;
                                    break;
                                }

                            case 2:
                                {
                                    tableImage = Resources.table2V;
                                    break;
                                }

                            case 3:
                                {
                                    tableImage = Resources.table4;
                                    break;
                                }

                            case 4:
                                {
                                    tableImage = Resources.table2x2;
                                    break;
                                }

                            case 5:
                                {
                                    tableImage = Resources.table2x2V;
                                    break;
                                }

                            case 6:
                                {
                                    tableImage = Resources.table6;
                                    break;
                                }

                            case 7:
                                {
                                    tableImage = Resources.table6V;
                                    break;
                                }

                            case 8:
                                {
                                    tableImage = Resources.table4R;
                                    break;
                                }

                            case 9:
                                {
                                    tableImage = Resources.table2R;
                                    break;
                                }

                            case 10:
                                {
                                    tableImage = Resources.Flower;
                                    break;
                                }

                            case 11:
                                {
                                    tableImage = Resources.Plant;
                                    break;
                                }

                            case 12:
                                {
                                    tableImage = Resources.table2RV;
                                    break;
                                }
                        }

                        if (tableImage is object)
                            e.Graphics.DrawImage(tableImage, Convert.ToSingle((decimal)table.X * mWidthFactor), Convert.ToSingle((decimal)table.Y * mHeightFactor), Convert.ToSingle((decimal)table.Width * mWidthFactor), Convert.ToSingle((decimal)table.Height * mHeightFactor));
                    }
                }
            }
        }

        /// <summary>
        /// Switches the bar screen to the items panel, hides the member, stock, tables and sale
        /// panels, and clears the highlight of the four toolbar buttons.
        /// </summary>
        internal void LeftToolstrip_ItemClicked(object sender, EventArgs e)
        {
            // Close all forms with option to choose additions
            MyProject.Forms.Main.CloseChooseSubItemsForms();
            // Sub-item forms are closed even when the items panel is already showing and nothing
            // else changes.
            if (PanelItems.Visible)
                return;
            // Layout is suspended so the panel switches are laid out once, at ResumeLayout.
            SuspendLayout();
            btnStock.BackColor = Color.Transparent;
            btnTables.BackColor = Color.Transparent;
            btnToday.BackColor = Color.Transparent;
            btnMember.BackColor = Color.Transparent;
            PanelMember.Visible = false;
            PanelItems.Visible = true;
            PanelStock.Visible = false;
            PanelTables.Visible = false;
            PanelSale.Visible = false;
            ShowGroupButtons(true);
            MyProject.Forms.Main.SetMenu();
            // The table refresh timer is stopped because no table tab is visible while the items
            // panel is shown.
            TimerTableRefresh.Stop();
            ResumeLayout();
        }

        /// <summary>
        /// Opens the table options dialog for the member on the clicked row of the member tables
        /// grid.
        /// </summary>
        private void DataGridViewMemberTables_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicks on the header row or header column have index -1 and are ignored.
            if (e.RowIndex >= 0 & e.ColumnIndex >= 0)
            {
                int l_MemberId = Conversions.ToInteger(DataGridViewMemberTables.Rows[e.RowIndex].Cells[member_id.Name].Value);
                // The member comes from GetMemberCached and is wrapped in a PosTableMemberButton,
                // which ChooseTableOptionsForm takes as its argument. The button is never added to
                // any panel.
                Member l_Member = GetMemberCached(l_MemberId);
                var l_TableButton = new PosTableMemberButton(l_Member);
                var l_ChooseForm = new ChooseTableOptionsForm(l_TableButton);
                // The dialog is modal and disposed as soon as it closes.
                l_ChooseForm.ShowDialog();
                l_ChooseForm.Dispose();
            }
        }

        /// <summary>
        /// Opens an order in a modal OrderForm when the order id cell of a data row is clicked.
        /// </summary>
        private void DataGridViewOrders_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // Content clicks in any column other than the order id column do nothing.
                if (e.ColumnIndex == OrderidDataGridViewTextBoxColumn.Index)
                {
                    int l_OrderId = Conversions.ToInteger(DataGridViewOrders.Rows[e.RowIndex].Cells[OrderidDataGridViewTextBoxColumn.Name].Value);
                    // The Order is built from the connected user and the id read from the clicked
                    // row; OrderForm is disposed when the dialog closes.
                    var l_Order = new Order(ConnectedUser, l_OrderId);
                    var l_OrderForm = new OrderForm(l_Order);
                    l_OrderForm.ShowDialog();
                    l_OrderForm.Dispose();
                }
            }
        }
    }
}
