/*
 * Handles the payment side of the bar sale. It adds reservation lines to the sale grid, colours
 * the subscription buttons to match the grid, handles the numpad back button and opens the cash
 * drawer. It also pays the sale from member credit or through the pay form, and starts card
 * terminal payments. The rows of DataGridViewSale are the shared state: totals, coupon lists,
 * descriptions and sold items are all read from their cells (price, quantity, item_id, is_coupon,
 * set_sequence_no and others). The Main fields mMember, CurrentEmployee, mPosPoint and
 * mLastActionTimeStamp tie these methods to the rest of the form. A completed payment clears the
 * grid, refreshes credit, totals and sales, and returns to the default member.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using CTEPDotNetLib;
using ClubBarTender.My;
using TorveNo;

namespace ClubBarTender
{
    public partial class Main : BaseForm, IServiceListener
    {
        /// <summary>
        /// Adds one grid line for the reservation with the given set sequence number. The steps run
        /// in order: connection check, duplicate check, loading the reservation, checking in its
        /// member (or the default member), and adding a line priced at cost times quantity through
        /// RoundMoney. For example, a cost of 7.50 and a quantity of 3 gives 22.50.
        /// </summary>
        private void AddReservation(int aSetSequenceNo)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            mLastActionTimeStamp = DateAndTime.Now;
            CloseChooseSubItemsForms();
            foreach (DataGridViewRow row in DataGridViewSale.Rows)
            {
                // A reservation may appear only once on the sale. A row whose set_sequence_no
                // matches stops the method before anything is loaded from the database.
                if (Operators.ConditionalCompareObjectEqual(row.Cells[set_sequence_no.Name].Value, aSetSequenceNo, false))
                {
                    AddDebugLog("Reservation already added", Color.Red);
                    return;
                }
            }
            Reservation reservation = new Reservation(ConnectedUser, aSetSequenceNo, null);
            // The reservation's member is checked in when no member is active or a different
            // member is active, so the line is sold to that member.
            if (mMember == null || mMember.MemberId != reservation.MemberId)
                CheckIn(Conversions.ToString(reservation.MemberId), true, false, true);

            // If there is still no member after the check-in, the bar_default_member_id parameter
            // is used. When that parameter is not numeric the method returns without adding a
            // line.
            if (mMember == null)
            {
                int memberId = 0;
                string sMemberId = GetParameterValue("bar_default_member_id");
                double memberIdValue = memberId;
                bool isNumeric = IsNum(sMemberId, ref memberIdValue);
                // The parsed value is rounded and converted before the numeric test. The checked
                // cast throws OverflowException for values outside the int range.
                memberId = checked((int)Math.Round(memberIdValue));
                if (isNumeric)
                {
                    CheckIn(Conversions.ToString(memberId), false, false, true);
                }
                else
                {
                    return;
                }
            }
            // Only a reservation with a program and a cost produces a line. Otherwise only a log
            // entry is written, but CalculateTotal still runs.
            if (reservation.HasProgram && reservation.CalendarItem.HasCost)
            {
                decimal linePrice = ConnectedUser.RoundMoney(reservation.CalendarItem.Cost * reservation.Quantity);
                int index = DataGridViewSale.Rows.Add();
                DataGridViewSale.Rows[index].Cells[price.Name].Value = linePrice;
                DataGridViewSale.Rows[index].Cells[quantity.Name].Value = reservation.Quantity;
                // Because item_id is 0, this line never adds to the member points sum in
                // btnPayWithCredit_Click, which counts only rows with an item id above 0.
                DataGridViewSale.Rows[index].Cells[item_id.Name].Value = 0;
                DataGridViewSale.Rows[index].Cells[pay_sequence_no.Name].Value = 0;
                DataGridViewSale.Rows[index].Cells[pos_name.Name].Value = reservation.CalendarItem.Description;
                DataGridViewSale.Rows[index].Cells[vat.Name].Value = reservation.CalendarItem.Program.Vat;
                DataGridViewSale.Rows[index].Cells[revenueid.Name].Value = reservation.CalendarItem.Program.RevenueId;
                DataGridViewSale.Rows[index].Cells[revenue.Name].Value = true;
                DataGridViewSale.Rows[index].Cells[substract_stock.Name].Value = false;
                // With is_coupon false the line counts as something to pay in CheckSomethingToPay,
                // and SellItem sells it on payment.
                DataGridViewSale.Rows[index].Cells[is_coupon.Name].Value = false;
                // set_sequence_no is the key the duplicate check above searches for, and it is
                // passed on to SellItem when the sale is paid.
                DataGridViewSale.Rows[index].Cells[set_sequence_no.Name].Value = aSetSequenceNo;
            }
            else
            {
                AddDebugLog("No activity or cost assigned to calendaritem of reservation", Color.Red);
            }
            CalculateTotal();
        }

        /// <summary>
        /// Colours each subscription button light green when some grid row's pay_sequence_no equals
        /// the button's subscription id, and dark gray otherwise. The foreach casts every control
        /// in PanelMember to SubscriptionButton, so the panel must hold only that type.
        /// </summary>
        internal void ColorSubscriptionButtons()
        {
            foreach (SubscriptionButton ctrl in BarLayoutCtrl1.PanelMember.Controls)
            {
                // The colour is reset to gray first so that a button whose line has been removed
                // loses its highlight.
                ctrl.BackColor = Color.DarkGray;
                foreach (DataGridViewRow gridRow in DataGridViewSale.Rows)
                    if (Operators.ConditionalCompareObjectEqual(gridRow.Cells["pay_sequence_no"].Value, ctrl.MemberSubscription.Id, false))
                    {
                        ctrl.BackColor = Color.LightGreen;
                        break;
                    }
                ctrl.Refresh();
            }
        }

        /// <summary>
        /// Behaves as a clear key when the member box has text. When the box is empty it toggles:
        /// if the active member is the default member it checks the last used member back in,
        /// otherwise it switches to the default member. The caption is then updated to match what
        /// the next click would do.
        /// </summary>
        private void btnClearNumPad_Click(object sender, EventArgs e)
        {
            mLastActionTimeStamp = DateAndTime.Now;
            CloseChooseSubItemsForms();
            if (Operators.CompareString(txtMemberId.Text, string.Empty, false) == 0)
            {
                double defaultMemberId = 0d;
                // mMember is tested before its MemberId is read, and IsNum must accept the
                // parameter before ToInteger converts it.
                if (mMember != null && IsNum(GetParameterValue("bar_default_member_id"), ref defaultMemberId) && mMember.MemberId == Conversions.ToInteger(GetParameterValue("bar_default_member_id")))
                    CheckIn(Conversions.ToString(mLastMemberIdUsed), false, false, true);
                else
                {
                    SetMemberDefault();
                }
            }
            else
            {
                txtMemberId.Text = string.Empty;
            }
            SetBackButtonText();
            txtMemberId.Focus();
        }

        /// <summary>
        /// The caption shows the last member's name only when the box is empty and the default
        /// member is active, which is exactly when a click returns to that member. In every other
        /// case it is blank.
        /// </summary>
        private void SetBackButtonText()
        {
            if (Operators.CompareString(txtMemberId.Text, string.Empty, false) == 0)
            {
                double defaultMemberId = 0d;
                if (mMember != null && IsNum(GetParameterValue("bar_default_member_id"), ref defaultMemberId) && mMember.MemberId == Conversions.ToInteger(GetParameterValue("bar_default_member_id")))
                    btnClearNumPad.Text = mLastMemberNameUsed;
                else
                    btnClearNumPad.Text = string.Empty;
            }
            else
            {
                btnClearNumPad.Text = string.Empty;
            }
        }

        /// <summary>
        /// Opens the cash drawer by the first route that applies. It writes to an open bar drawer
        /// serial port; otherwise it forwards to TorveNo when only the general drawer port is set;
        /// otherwise it sends a raw string to the POS point's ticket printer when ComPortDrawerBar
        /// names EPSON, CITIZEN or STAR, compared upper-cased; otherwise it only reports the
        /// setting.
        /// </summary>
        internal void OpenDrawer()
        {
            AddDebugLog("OpenDrawer", new Color());
            if (mComPortDrawer != null)
            {
                // The command characters are written to the port exactly as built here, and the
                // drawer sound plays after the write.
                mComPortDrawer.Write("\u001bp\0" + Conversions.ToString(Strings.Chr(250)) + Conversions.ToString(Strings.Chr(250)));
                AddDebugLog("OpenDrawer via " + mComPortDrawer.PortName, new Color());
                MyProject.Application.PlayWavResource(".\\sounds\\drawer.wav");
            }
            else
            {
                // When only the general drawer port is set and the bar one is empty, the request
                // is forwarded to TorveNo.
                if (ClientSettings.ComPortDrawerBar.Length == 0 && ClientSettings.ComPortDrawer.Length > 0)
                {
                    AddDebugLog(string.Format("OpenDrawer via TorveNo {0}", Club.Description), new Color());
                    SendMessageToTorveNo("OPENDRAWER");
                }
                else if (Operators.CompareString(ClientSettings.ComPortDrawerBar.ToUpper(), "EPSON", false) == 0)
                {

                    // Each printer brand has its own fixed control string. It is sent only when
                    // ExistsPrinter finds the ticket printer; otherwise nothing is sent, no sound
                    // plays and no message is shown.
                    string msg = "\u001bp07y";

                    if (ExistsPrinter(mPosPoint.TicketPrinter))
                    {
                        AddDebugLog("OpenDrawer via " + mPosPoint.TicketPrinter, new Color());
                        RawPrinterHelper.SendStringToPrinter(mPosPoint.TicketPrinter, msg);
                        MyProject.Application.PlayWavResource(".\\sounds\\drawer.wav");
                    }
                }
                else if (Operators.CompareString(ClientSettings.ComPortDrawerBar.ToUpper(), "CITIZEN", false) == 0)
                {
                    string msg = "\u001bp\02" + Conversions.ToString(Strings.Chr(250));

                    if (ExistsPrinter(mPosPoint.TicketPrinter))
                    {
                        AddDebugLog("OpenDrawer via " + mPosPoint.TicketPrinter, new Color());
                        RawPrinterHelper.SendStringToPrinter(mPosPoint.TicketPrinter, msg);
                        MyProject.Application.PlayWavResource(".\\sounds\\drawer.wav");
                    }
                }
                else if (Operators.CompareString(ClientSettings.ComPortDrawerBar.ToUpper(), "STAR", false) == 0)
                {
                    string msg = "\u001b\a\v7\a";

                    if (ExistsPrinter(mPosPoint.TicketPrinter))
                    {
                        AddDebugLog("OpenDrawer via " + mPosPoint.TicketPrinter, new Color());
                        RawPrinterHelper.SendStringToPrinter(mPosPoint.TicketPrinter, msg);
                        MyProject.Application.PlayWavResource(".\\sounds\\drawer.wav");
                    }
                }
                else if (ClientSettings.ComPortDrawerBar.Length > 0)
                    SetInformation("COM PORT currently configured: " + ClientSettings.ComPortDrawerBar);
                else
                {
                    AddDebugLog("No comport configured in ComPortDrawerBar", new Color());
                }
            }
            // Every route, including those that send nothing, refreshes the activity timestamp and
            // returns focus to the member box.
            mLastActionTimeStamp = DateAndTime.Now;
            txtMemberId.Focus();
        }


        /// <summary>
        /// Pays the whole sale from the active member's credit. It needs a database connection, a
        /// member, an employee and at least one non-coupon row. It sums all rows, collects the
        /// coupon rows, checks the credit limit, debits the credit, creates a bill, sells each
        /// non-coupon row linked to the credit entry and the bill, sends the bill, adds points and
        /// resets the screen.
        /// </summary>
        private void btnPayWithCredit_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            mLastActionTimeStamp = DateAndTime.Now;
            CloseChooseSubItemsForms();
            // The non-short-circuit | evaluates both null tests. The method returns when either
            // the member or the employee is missing.
            if (mMember == null | CurrentEmployee == null)
                return;
            if (!CheckSomethingToPay())
                return;
            decimal priceSum = new decimal();
            decimal pointsSum = new decimal();
            checked
            {
                // The sum includes every row, coupons too. AddObject adds each boxed cell value
                // using Visual Basic rules.
                foreach (DataGridViewRow gridrow in DataGridViewSale.Rows)
                    priceSum = Conversions.ToDecimal(Operators.AddObject(priceSum, gridrow.Cells[price.Name].Value));
                List<Coupon> couponList = new List<Coupon>();
                foreach (DataGridViewRow gridrow in DataGridViewSale.Rows)
                {
                    if (Conversions.ToBoolean(gridrow.Cells[is_coupon.Name].Value))
                    {
                        Coupon coupon = new Coupon(MyProject.Application.ConnectedUser, Conversions.ToInteger(gridrow.Cells[item_id.Name].Value));
                        couponList.Add(coupon);
                    }
                }
                // The timer is stopped while the credit payment runs. It is started again at the
                // end of either branch.
                MainTimer.Stop();
                // The total is negated so AddCredit debits the member's credit. It is negated back
                // after AddCredit because the bill is written with the positive amount.
                priceSum = decimal.MinusOne * priceSum;
                // Credit limit check. For example, with minCredit 50, credit 20 and a total of 80,
                // priceSum is -80, and 20 + -80 = -60, which is below -50, so the payment is
                // refused and nothing is written. With credit 40 the result is -40, so the payment
                // goes ahead.
                int minCredit = Conversions.ToInteger(GetParameterValue("bartender_min_negative_credit"));
                if (Decimal.Compare(decimal.Add(mMember.Credit, priceSum), new Decimal(-1 * minCredit)) < 0)
                {
                    MessageForm mf = new MessageForm(Translate("msgMinCreditReached", minCredit.ToString(), "", ""), true);
                    mf.ShowDialog();
                    mf.Dispose();
                    // This branch pays nothing, so the timer is restarted here before the method
                    // returns.
                    MainTimer.Start();
                }
                else
                {
                    string description = string.Empty;
                    // Builds "quantity name, " for every row, coupons included, drops the final ",
                    // " and cuts the result to 250 characters, for example "2 Cola, 1 Chips". Each
                    // row needs a non-null quantity and name, because ToString is called on both.
                    foreach (DataGridViewRow gridrow in DataGridViewSale.Rows)
                        description = description + gridrow.Cells[quantity.Name].Value.ToString() + " " + gridrow.Cells[pos_name.Name].Value.ToString() + ", ";
                    description = description.Substring(0, description.Length - 2);
                    if (description.Length > 250)
                        description = description.Substring(0, 250);
                    // The id returned for the credit entry is cast to int? and passed to SellItem
                    // for every sold line, linking the lines to this debit.
                    object creditId = mMember.AddCredit(priceSum, aPayId: null, aNote: description, aCreatedBy: CurrentEmployee.FullName, aPosPointId: mPosPoint.Id, aOwnerId: Club.Id);
                    priceSum = decimal.MinusOne * priceSum;
                    CheckPrintTicket();
                    // The bill is written for the positive total and gets a single item for its
                    // full amount.
                    Bill bill = ConnectedUser.BillFactory.AddNewBill(priceSum, mMember.MemberId, mPosPoint.Id, Club.Id, CurrentEmployee.FullName);
                    bill.InsertItem(bill.Amount, CurrentEmployee.FullName, 0, DateAndTime.Today, null, "", Club.Id, null);
                    // One timestamp is taken for all lines, so every sold item of this payment
                    // shares the same time.
                    DateTime ts = DateAndTime.Now;
                    foreach (DataGridViewRow gridrow in DataGridViewSale.Rows)
                    {
                        if (Conversions.ToBoolean(Operators.NotObject(gridrow.Cells[is_coupon.Name].Value)))
                        {
                            int aItemId = Conversions.ToInteger(gridrow.Cells[item_id.Name].Value);
                            int aQuantity = Conversions.ToInteger(gridrow.Cells[quantity.Name].Value);
                            decimal aVat = Conversions.ToDecimal(gridrow.Cells[vat.Name].Value);
                            int aRevenueId = Conversions.ToInteger(gridrow.Cells[revenueid.Name].Value);
                            int aPaySequenceNo = Conversions.ToInteger(gridrow.Cells[pay_sequence_no.Name].Value);
                            bool aRevenue = Conversions.ToBoolean(gridrow.Cells[revenue.Name].Value);
                            string aPosName = Conversions.ToString(gridrow.Cells[pos_name.Name].Value);
                            string aPosNameExt = string.Empty;
                            decimal aPrice = Conversions.ToDecimal(gridrow.Cells[price.Name].Value);
                            bool aSubstractStock = Conversions.ToBoolean(gridrow.Cells[substract_stock.Name].Value);
                            int aSetSequenceNo = Conversions.ToInteger(gridrow.Cells[set_sequence_no.Name].Value);
                            // A name that contains a line break is split: the text before it
                            // becomes the POS name and the rest becomes the extension. For
                            // example, "Cola\r\nZero" gives "Cola" and "Zero".
                            if (aPosName.Contains("\r\n"))
                            {
                                int posIndex = aPosName.IndexOf("\r\n");
                                aPosNameExt = aPosName.Substring(posIndex).Trim();
                                aPosName = aPosName.Substring(0, posIndex).Trim();
                            }
                            SellItem(aPrice, ts, (int?)creditId, -1, aItemId, aPosName, aQuantity, aRevenueId, aVat, aPaySequenceNo, aRevenue, aPosNameExt, aSubstractStock, "", null, couponList, aSetSequenceNo, bill.Id);
                            // Only rows with a positive item id add to the points sum. Reservation
                            // lines use item id 0, so they earn no points.
                            if (aItemId > 0)
                                pointsSum = decimal.Add(pointsSum, aPrice);
                        }
                    }
                    bill.Send2Touchsystems(mPosPoint.Id);

                    // Points are added only when member points are enabled and the sum is not
                    // zero.
                    if (ConnectedUser.EnableMemberPoints(0) && Decimal.Compare(pointsSum, Decimal.Zero) != 0)
                        mMember.AddPointsForPosItemPayment(pointsSum, Translate("lblArticles"), CurrentEmployee.FullName, true);

                    // The rows are cleared before CalculateTotal so the total recomputes to zero.
                    DataGridViewSale.Rows.Clear();
                    SetCredit();
                    CalculateTotal();
                    SetSalesToday();
                    // paidText is built here, before SetMemberDefault replaces the member, so it
                    // still holds the paying member's name.
                    string paidText = Translate("msgPayedViaCreditOf", ConnectedUser.RoundMoneyCurrency(priceSum), mMember.FullName, "") + " [" + DateAndTime.Now.ToShortTimeString() + "]";

                    btnUndo.Enabled = CurrentEmployee.AllowBarUndo;
                    txtTotal.Text = string.Format("0 {0}", ConnectedUser.Currency);
                    txtReceived.Text = string.Format("0 {0}", ConnectedUser.Currency);
                    txtreturned.Text = string.Format("0 {0}", ConnectedUser.Currency);

                    mReceivedAmount = new decimal();

                    MainTimer.Start();
                    SetMemberDefault();
                    SetInformation(paidText);
                }
            }
        }

        /// <summary>
        /// Pays the sale by pay method. It sums all prices and splits them into coupon and
        /// non-coupon totals, collecting the coupons. With exactly one pay method that method is
        /// used. When the total is zero or less and coupons are present, the coupon pay method is
        /// used. Otherwise PayForm receives the total and the non-coupon total minus the total. For
        /// example, with non-coupon rows of 30 and coupon rows of -10, the form gets 20 and 10.
        /// </summary>
        private void BtnMultiPay_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            // Without a member nothing happens. Unlike the credit payment, there is no employee
            // check here.
            if (mMember == null)
                return;
            decimal priceSum = new decimal();
            foreach (DataGridViewRow gridrow in DataGridViewSale.Rows)
                priceSum = Conversions.ToDecimal(Operators.AddObject(priceSum, gridrow.Cells[price.Name].Value));
            CloseChooseSubItemsForms();
            // A grid that holds only coupons, or is empty, stops here with a message before any
            // pay method is chosen.
            if (!CheckSomethingToPay())
                return;
            decimal couponsPriceTotal = new decimal();
            List<Coupon> aCouponList = new List<Coupon>();
            decimal nonCouponsPriceTotal = new decimal();
            foreach (DataGridViewRow gridrow in DataGridViewSale.Rows)
            {
                if (Conversions.ToBoolean(gridrow.Cells[is_coupon.Name].Value))
                {
                    couponsPriceTotal = decimal.Add(couponsPriceTotal, Conversions.ToDecimal(gridrow.Cells[price.Name].Value));
                    Coupon coupon = new Coupon(ConnectedUser, Conversions.ToInteger(gridrow.Cells[item_id.Name].Value));
                    aCouponList.Add(coupon);
                }
                else
                {
                    nonCouponsPriceTotal = decimal.Add(nonCouponsPriceTotal, Conversions.ToDecimal(gridrow.Cells[price.Name].Value));
                }
            }
            if (ConnectedUser.PayMethods.Count == 1)
            {
                mPayMethod = ConnectedUser.PayMethods[0];
                PayItems(false, "");
            }
            else if (decimal.Compare(priceSum, decimal.Zero) <= 0 && decimal.Compare(couponsPriceTotal, decimal.Zero) != 0)
            {
                mPayMethod = GetPayMethodCoupon();
                PayItems(false, "");
            }
            else
            {
                PayForm payForm = new PayForm(priceSum, decimal.Subtract(nonCouponsPriceTotal, priceSum), aCouponList);
                DialogResult dr = payForm.ShowDialog();
                // The screen is reset only when the form returns OK. Any other result leaves the
                // grid and the member as they were.
                if (dr == DialogResult.OK)
                {
                    // Clearing mPayMethod means a later payment does not reuse the method chosen
                    // for this one.
                    mPayMethod = null;
                    CheckPrintTicket();
                    btnUndo.Enabled = CurrentEmployee.AllowBarUndo;
                    SetCredit();
                    CalculateTotal();
                    SetSalesToday();
                    SetMemberDefault();
                    DataGridViewSale.Rows.Clear();
                    txtTotal.Text = string.Format("0 {0}", ConnectedUser.Currency);
                    txtReceived.Text = string.Format("0 {0}", ConnectedUser.Currency);
                    txtreturned.Text = string.Format("0 {0}", ConnectedUser.Currency);
                    mReceivedAmount = new decimal();
                    SetInformation("");
                    mLastActionTimeStamp = DateAndTime.Now;
                }
                // The form is disposed whatever the dialog result was.
                payForm.Dispose();
            }
        }

        /// <summary>
        /// Returns true as soon as any row is not a coupon. For an empty grid, or one with only
        /// coupons, it shows the "nothing to pay" message and returns false.
        /// </summary>
        private bool CheckSomethingToPay()
        {
            foreach (DataGridViewRow gridRow in DataGridViewSale.Rows)
                if (Conversions.ToBoolean(Operators.NotObject(gridRow.Cells[is_coupon.Name].Value)))
                    return true;
            SetInformation(Translate("msgNothingToPay"));
            return false;
        }


        /// <summary>
        /// Starts a card payment for aAmount and returns whether it succeeded. The route is chosen
        /// in this order: the PAX protocol with an IP set; a Mollie terminal id in the client
        /// settings or the parameters; a non-master client with a TerminalService; and otherwise
        /// the master path, which writes a TRANSACTION row and waits. aTransactionId is assigned
        /// only on the PAX and master paths.
        /// </summary>
        internal bool PayByTerminal(decimal aAmount, ref int? aTransactionId)
        {
            AddDebugLog(string.Format("PayByTerminal: {0}", aAmount), new Color());
            if (Operators.CompareString(ClientSettings.BankTerminalProtocol.ToUpper(), "PAX", false) == 0 && ClientSettings.BankTerminalIp.Length > 0)
            {

                // The PAX form receives the active member's id, so mMember must be set before this
                // call.
                BankTerminalPaxForm form = new BankTerminalPaxForm("Waiting for terminal: " + ConnectedUser.RoundMoneyCurrency(aAmount), mMember.MemberId, Convert.ToDouble(aAmount), true, 0);
                var dialogResult = form.ShowDialog();
                // The transaction id is read from the form before Dispose is called, and it is
                // kept even when the dialog does not return OK.
                aTransactionId = form.mTransid;
                var dialogResultBool = dialogResult == DialogResult.OK;
                form.Dispose();
                // The cursor is reset only on failure. On success the caller keeps whatever cursor
                // it set.
                if (!dialogResultBool)
                    Cursor = Cursors.Default;
                return dialogResultBool;
            }
            else if (ClientSettings.MollieTerminalId.Length > 0 || GetParameterValue("mollie_terminal_id").Length > 0)
                return SendAmountToTerminal(aAmount);
            else if (Operators.CompareString(ClientSettings.BankTerminalMaster, "1", false) != 0 && MyProject.Application.TerminalService != null)
                return SendAmountToTerminal(aAmount);
            else
            {
                // Listening starts before the transaction row is inserted and the debit request is
                // sent.
                StartListening();
                // Earlier transactions for this computer are marked cancelled before the new one
                // is inserted. The insert returns the id of the row just added.
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateSetCancelled(MyProject.Computer.Name);
                aTransactionId = ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.Insert(mMember.MemberId, new decimal?(aAmount), DateAndTime.Now, CurrentEmployee.FullName, MyProject.Computer.Name, Club.Id, null, "", "", "", "", 0, "", ClientSettings.BanksysTerminalId);
                if (aTransactionId.HasValue)
                {
                    AddDebugLog("lTransactionId: " + aTransactionId.Value.ToString(), new Color());
                    // The request carries no transaction id. The waiting form is given the id of
                    // the row inserted above.
                    SendMessage("", "BANKSYS DEBIT", 11001);
                    mMessageFormBanksys = new BanksysMessageForm("Waiting for terminal: " + ConnectedUser.RoundMoneyCurrency(aAmount), aTransactionId.Value);
                    if (mMessageFormBanksys.ShowDialog() == DialogResult.Cancel)
                    {
                        Cursor = Cursors.Default;
                        return false;
                    }
                    else
                    {
                        // Only a Cancel result or a Reject status returns false. A missing
                        // transaction row, any other status, or an insert that returns no id all
                        // end in true.
                        if (mMessageFormBanksys.mTransactionRow != null)
                        {
                            if (!mMessageFormBanksys.mTransactionRow.Isbrand_nameNull())
                                mBanksysBrand = mMessageFormBanksys.mTransactionRow.brand_name;
                            // An empty result message replaces a null one, so the reject message
                            // form always receives a string.
                            if (mMessageFormBanksys.mTransactionRow.Isresult_msgNull())
                                mMessageFormBanksys.mTransactionRow.result_msg = "";
                            // On a reject, the terminal's result text is shown and the cursor is
                            // reset before returning false.
                            if (mMessageFormBanksys.mTransactionRow.transaction_status == (int)TransactionStatus.Reject)
                            {
                                MessageForm mf = new MessageForm(mMessageFormBanksys.mTransactionRow.result_msg, true);
                                mf.ShowDialog();
                                mf.Dispose();
                                Cursor = Cursors.Default;
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }
    }
}
