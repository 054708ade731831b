namespace ClubBarTender
{
    using ClubBarTender.My;
    using Microsoft.AspNet.SignalR.Client;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using Club_BarTender_Wpf.Models;

    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        private void DataGridViewSale_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            if (DataGridViewSale.Rows[e.RowIndex].Cells[discount.Name].Value != DBNull.Value)
                if (Operators.ConditionalCompareObjectGreater(DataGridViewSale.Rows[e.RowIndex].Cells[discount.Name].Value, 0, false))
                {
                    DataGridViewSale.Rows[e.RowIndex].Cells[price.Name].Style.BackColor = Color.Orange;
                    DataGridViewSale.Rows[e.RowIndex].Cells[price.Name].Style.SelectionBackColor = Color.Orange;
                }
                else
                {
                    DataGridViewSale.Rows[e.RowIndex].Cells[price.Name].Style.BackColor = Color.White;
                }
            else
            {
                DataGridViewSale.Rows[e.RowIndex].Cells[price.Name].Style.BackColor = Color.White;
            }
        }

        private void btnTicket_Click(object sender, EventArgs e)
        {
            mLastActionTimeStamp = DateAndTime.Now;
            if (Operators.CompareString(GetParameterValue("bar_print_tickets_nbr"), "0", false) == 0)
            {
                PrintTicket.PrinterSettings.PrinterName = mPosPoint.TicketPrinter;
                PrintTicket.DefaultPageSettings.PaperSize = CalculateTicketSize(DataGridViewSale.Rows.Count);
                TryPrintDocument(PrintTicket, mPosPoint.TicketPrinter);
            }
            else
            {
                SetTicketButton(!mPrintEnabled);
            }


            CheckPrintOrders();
            txtMemberId.Focus();
        }

        internal bool SendAmountToTerminal(decimal aAmount)
        {
            try
            {
                AddDebugLog("SendAmountToTerminal: " + aAmount.ToString(), default(Color));

                if (ClientSettings.MollieTerminalId.Length > 0 || GetParameterValue("mollie_terminal_id").Length > 0)
                {
                    string terminalOrder = string.Empty;
                    if (DataGridViewSale.Rows.Count == 1)
                    {
                        foreach (DataGridViewRow row in DataGridViewSale.Rows)
                        {
                            var rowQuantity = Conversions.ToInteger(row.Cells[quantity.Name].Value);
                            if (rowQuantity > 1)
                                terminalOrder = string.Format("#{0} {1}", rowQuantity, row.Cells[pos_name.Name].Value);
                            else
                            {
                                terminalOrder = Conversions.ToString(row.Cells[pos_name.Name].Value);
                            }
                        }
                    }

                    var cTepF = new MollieMessageForm(mMember.MemberId, Convert.ToDouble(aAmount), terminalOrder);
                    if (cTepF.ShowDialog() == DialogResult.OK)
                        return true;
                }
                else
                {
                    var cTepF = new BanksysDllForm(mMember.MemberId, Convert.ToDouble(aAmount));
                    if (cTepF.ShowDialog() == DialogResult.OK)
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ShowStandardError(ex, "Banksys Terminal");
                ProjectData.ClearProjectError();
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ToolStripSeparator_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(Pens.Black, 3, 0, 3, 85);
            e.Graphics.DrawLine(Pens.Gray, 4, 0, 4, 85);
        }

        private void btnReceive_Click(object sender, EventArgs e)
        {
            ReceiveMoney();
        }

        private void ReceiveMoney()
        {
            mReceivedAmount = 0;
            CloseChooseSubItemsForms();

            var mAmountForm = new ChooseAmountForm(false);
            if (mAmountForm.ShowDialog() == DialogResult.OK)
            {
                mReceivedAmount = mAmountForm.mAmount;
                txtReceived.Text = ConnectedUser.RoundMoneyCurrency(mReceivedAmount);
                var total = Conversions.ToDecimal(txtTotal.Text.Replace(ConnectedUser.Currency, "").Trim());
                txtreturned.Text = ConnectedUser.RoundMoneyCurrency(mReceivedAmount - total);
            }

            mAmountForm.Dispose();
            txtMemberId.Focus();
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            if (BarLayoutCtrl1.PanelSale.Visible)
                MyProject.Application.PageDown(BarLayoutCtrl1.DataGridViewSale);
            else if (BarLayoutCtrl1.PanelStock.Visible)
                MyProject.Application.PageDown(BarLayoutCtrl1.DataGridViewStock);
            else if (BarLayoutCtrl1.PanelTables.Visible)
                MyProject.Application.PageDown(BarLayoutCtrl1.DataGridViewMemberTables);
            txtMemberId.Focus();
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            if (BarLayoutCtrl1.PanelSale.Visible)
                MyProject.Application.PageUp(BarLayoutCtrl1.DataGridViewSale);
            else if (BarLayoutCtrl1.PanelStock.Visible)
                MyProject.Application.PageUp(BarLayoutCtrl1.DataGridViewStock);
            else if (BarLayoutCtrl1.PanelTables.Visible)
                MyProject.Application.PageUp(BarLayoutCtrl1.DataGridViewMemberTables);
            txtMemberId.Focus();
        }


        private void btnStock_Click(object sender, EventArgs e)
        {
            BarLayoutCtrl1.ChangeStock();
        }

        private void lblstartbalance_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;

            if (CurrentEmployee is null)
                return;
            mLastActionTimeStamp = DateAndTime.Now;
            CloseChooseSubItemsForms();
            Drabezo.TorveNo.DataLayer.DLPos.STBALANCERow balance = null;
            var mBalances = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(mPosPoint.Id, Club.Id);
            if (mBalances.Rows.Count > 0)
            {
                balance = (Drabezo.TorveNo.DataLayer.DLPos.STBALANCERow)mBalances.Rows[0];
                var mMessageForm = new MessageForm(Translate("msgNoEndbalance") + ": " + balance.start_date.ToLongDateString() + " " + balance.start_date.ToString("HH:mm"), true);
                mMessageForm.ShowDialog();
                mMessageForm.Dispose();
            }
            else
            {
                mBalances = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByLastBalance(mPosPoint.Id, Club.Id);
                if (mBalances.Rows.Count > 0)
                    balance = (Drabezo.TorveNo.DataLayer.DLPos.STBALANCERow)mBalances.Rows[0];
                var mCashBalanceForm = new CashBalanceForm(true, balance);
                mCashBalanceForm.ShowDialog();
                mCashBalanceForm.Dispose();
                BarLayoutCtrl1.RefreshToday();
            }

            txtMemberId.Focus();
        }

        private void lblendbalance_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            if (CurrentEmployee is null)
                return;
            mLastActionTimeStamp = DateAndTime.Now;
            CloseChooseSubItemsForms();


            var mBalances = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(mPosPoint.Id, Club.Id);
            if (mBalances.Rows.Count == 0)
            {
                var mMessageForm = new MessageForm(Translate("msgNoStartbalance"), true);
                mMessageForm.ShowDialog();
                mMessageForm.Dispose();
            }
            else
            {
                var balance = (Drabezo.TorveNo.DataLayer.DLPos.STBALANCERow)mBalances.Rows[0];
                var mCashBalanceForm = new CashBalanceForm(false, balance);
                mCashBalanceForm.ShowDialog();
                mCashBalanceForm.Dispose();
                BarLayoutCtrl1.RefreshToday();
            }

            txtMemberId.Focus();
        }
        private void LblDaystate_Click(object sender, EventArgs e)
        {
            BarLayoutCtrl1.PrintDayState();
        }

        private void lbllast_Click(object sender, EventArgs e)
        {
            RePrintTicket();
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            mLastActionTimeStamp = DateAndTime.Now;
            if (CurrentEmployee is null || mMember is null)
                return;
            CloseChooseSubItemsForms();
            MainTimer.Stop();

            var mCouponForm = new CouponForm();
            if (mCouponForm.ShowDialog() == DialogResult.OK)
            {
                var seltable = string.Format("{0}: {1}", Translate("lblcoupon"), mCouponForm.mCoupon.Key);
                SetMemberDefault();
                BarLayoutCtrl1.RefreshToday();
                SetInformation(seltable);
                var mMessageForm = new MessageForm(seltable, true);
                mMessageForm.ShowDialog();
                mMessageForm.Dispose();
            }

            mCouponForm.Dispose();
            MainTimer.Start();
        }

        private void btnShopMaster_Click(object sender, EventArgs e)
        {
            CloseChooseSubItemsForms();
            var mAmountForm = new ChooseAmountForm(true);
            if (mAmountForm.ShowDialog() == DialogResult.OK)
            {
                mReceivedAmount = mAmountForm.mAmount;
                var total = Conversions.ToDecimal(txtTotal.Text.Replace(ConnectedUser.Currency, "").Trim());
            }

            mAmountForm.Dispose();
            txtMemberId.Focus();
        }

        private void lblusecoupon_Click(object sender, EventArgs e)
        {
            var mCouponForm = new CouponUseForm();
            if (mCouponForm.ShowDialog() != DialogResult.OK)
            {
                mCouponForm.Dispose();
            }
            else if (mCouponForm.mCoupon != null)
            {
                UseCoupon(mCouponForm.mCoupon);
                mCouponForm.Dispose();
            }
        }


        private void UseCoupon(Drabezo.TorveNo.BusinessLayer.Coupon aCoupon)
        {
            int index;
            foreach (DataGridViewRow row in DataGridViewSale.Rows)
            {
                if (Conversions.ToBoolean(row.Cells[is_coupon.Name].Value) && Operators.ConditionalCompareObjectEqual(row.Cells[item_id.Name].Value, aCoupon.Id, false))
                {
                    row.Selected = true;
                    return;
                }
            }

            index = DataGridViewSale.Rows.Add();
            DataGridViewSale.Rows[index].Cells[price.Name].Value = ConnectedUser.RoundMoney(aCoupon.Remainder * -1);
            DataGridViewSale.Rows[index].Cells[quantity.Name].Value = 1;
            DataGridViewSale.Rows[index].Cells[pay_sequence_no.Name].Value = 0;
            DataGridViewSale.Rows[index].Cells[item_id.Name].Value = aCoupon.Id;
            DataGridViewSale.Rows[index].Cells[pos_name.Name].Value = Translate("lblcoupon") + "\r\n" + aCoupon.Key;
            DataGridViewSale.Rows[index].Cells[vat.Name].Value = 0;
            DataGridViewSale.Rows[index].Cells[revenueid.Name].Value = 0;
            DataGridViewSale.Rows[index].Cells[revenue.Name].Value = false;
            DataGridViewSale.Rows[index].Cells[popup.Name].Value = false;
            DataGridViewSale.Rows[index].Cells[popup_default.Name].Value = "";
            DataGridViewSale.Rows[index].Selected = true;
            DataGridViewSale.Rows[index].Cells[substract_stock.Name].Value = true;
            DataGridViewSale.Rows[index].Cells[timer_item_id.Name].Value = 0;
            DataGridViewSale.Rows[index].Cells[is_coupon.Name].Value = true;
            DataGridViewSale.Rows[index].Cells[set_sequence_no.Name].Value = 0;
            CalculateTotal();
        }

        public void ConfigSignalR(string aUrl, string aJoinClub)
        {
            try
            {
                // Connect to the server
                hubConnection = new Microsoft.AspNet.SignalR.Client.HubConnection(aUrl);
                hubConnection.StateChanged += HubConnection_StateChanged;

                chatHubProxy = hubConnection.CreateHubProxy("myHubBarTender");
                // Start the connection
                hubConnection.Start().Wait();
                chatHubProxy.Invoke("joinClub", aJoinClub);
                AddDebugLog(string.Format("ConfigSignalR: joined club {0} on {1}", aJoinClub, aUrl), default(Color));
                // Handle incoming messages from the server on the UI thread
                chatHubProxy.On<string, string>("addMessage", (from, data) =>
                {
                    Invoke(new UpdateProgressDelegateMessaging(UpdateProgressMessagingMyHubBartender), new object[] { data });
                }
                );
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog("Error ConfigSignalR: " + ex.Message, default(Color));
                ProjectData.ClearProjectError();
            }
        }

        private void StartSignalR()
        {
            try
            {
                if (Operators.CompareString(GetParameterValue("bartender_signal"), "0", false) != 0)
                {
                    var starturl = string.Format("{0}/signalr", ConnectedUser.GetBaseUrl(Club.Id));
                    AddDebugLog(string.Format("StartSignalR on: {0} for club {1}", starturl, Club.Description), default(Color));
                    var clubname = string.Format("{0}", Club.Id);

                    // create localChatThread
                    var localChatThread = new Thread((ts) =>
                    {
                        ConfigSignalR(starturl, clubname);
                    }) { IsBackground = true };
                    // start localChatThread
                    NewLateBinding.LateCall(localChatThread, null, "Start", new object[] { }, null, null, null, true);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ConnectedUser.SendClubError(ex, "StartSignalR");
                ProjectData.ClearProjectError();
            }
        }

        private void HubConnection_StateChanged(Microsoft.AspNet.SignalR.Client.StateChange obj)
        {
            if (obj.NewState == Microsoft.AspNet.SignalR.Client.ConnectionState.Connected)
            {
                mHubConnected = true;
                Console.WriteLine("HubConnection_StateChanged: Connected");
            }
            else if (obj.NewState == Microsoft.AspNet.SignalR.Client.ConnectionState.Disconnected)
            {
                mHubConnected = false;
                Console.WriteLine("HubConnection_StateChanged: Disconnected");
            }
        }

        // Invoke
        private void UpdateProgressMessagingMyHubBartender(string aText)
        {
            try
            {
                AddDebugLog(string.Format("Client receiving value from server: {0}", aText), default(Color));
                SetInformation(string.Format("Received online {0} [{1}]", aText, DateAndTime.Now.ToShortTimeString()));

                // if order show print
                foreach (var cTepF in MyProject.Application.OpenForms)
                {
                    var mForm = (Form)cTepF;
                    if (mForm is MollieMessageForm)
                    {
                        var mollieMessageForm = (MollieMessageForm)mForm;
                        if (Operators.CompareString(mollieMessageForm._order.Id.ToString(), aText.Replace("ORDER", ""), false) == 0)
                        {
                            mollieMessageForm.CheckOrder();
                            return;
                        }
                    }
                }

                if (!aText.Contains("ORDER"))
                    return;

                CheckPrintOrders();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ConnectedUser.SendClubError(ex, "BarTender.UpdateProgressMessagingCheckIn", aText);
                ProjectData.ClearProjectError();
            }
        }
        private void TimerOrders_Tick(object sender, EventArgs e)
        {
            CheckPrintOrders();
        }
        private void CheckPrintOrders()
        {
            if (!TestConnection.TestSqlConnection())
                if (!TestConnection.TestSqlConnection())
                    return;
            if (ClientSettings.BarTableBookerPrinter.Length == 0)
            {
                BarLayoutCtrl1.RefreshOrders();
                AddDebugLog("CheckPrintOrders: No BarTableBookerPrinter configured", default(Color));
                return;
            }

            // get unprinted orders
            var mOrders = new Drabezo.TorveNo.BusinessLayer.Orders(ConnectedUser, DateAndTime.Today);
            var mPrintTicket = new PrintTableTicket();
            AddDebugLog(string.Format("CheckPrintOrders: Orders.Count {0}", mOrders.Count), default(Color));
            foreach (var mOrder in mOrders)
            {
                if (!mOrder.Printed && mOrder.TableId.HasValue && (Operators.CompareString(mOrder.Status, Drabezo.TorveNo.BusinessLayer.Order.OrderStatus.PAYATRECEPTION.ToString(), false) == 0 | Operators.CompareString(mOrder.Status, Drabezo.TorveNo.BusinessLayer.Order.OrderStatus.OPEN.ToString(), false) == 0))
                {
                    MyProject.Application.PlayWavResource(@".\sounds\Newmessage.wav");
                    PrintOrder(mOrder);
                    AddDebugLog(string.Format("PrintTableTicket Order {0} for {1} records", mPrintTableTicket.Order.Id, mOrder.Items.Count), default(Color));
                }
            }

            BarLayoutCtrl1.RefreshOrders();
        }

        internal void PrintOrder(Drabezo.TorveNo.BusinessLayer.Order aOrder)
        {
            var mTable = ConnectedUser.PosTables.FindById(aOrder.TableId.Value);
            var mPrintTicket = new PrintTableTicket() { Order = aOrder };
            foreach (var item in aOrder.Items)
            {
                mPrintTicket.TableId = aOrder.TableId.Value;
                if (Operators.CompareString(aOrder.Status, Drabezo.TorveNo.BusinessLayer.Order.OrderStatus.OPEN.ToString(), false) == 0)
                    mPrintTicket.CreatedBy = string.Format("{0} - PAID", aOrder.CreatedBy);
                else
                {
                    mPrintTicket.CreatedBy = string.Format("{0} - TABLE", aOrder.CreatedBy);
                }

                var tl = new PrintLineTableTicketLine() { Description = item.Description, Quantity = item.Quantity, ExtraInfo = item.ExtraData, Total = item.TotalAmount * item.Quantity };
                // item has special printer
                if (ConnectedUser.PosItems.Contains(item.ItemId) && ConnectedUser.PosItems.FindById(item.ItemId).Printer.Length > 0 && Operators.CompareString(ConnectedUser.PosItems.FindById(item.ItemId).Printer.ToUpper(), ClientSettings.BarTableBookerPrinter.ToUpper(), false) != 0)
                    tl.Printer = ConnectedUser.PosItems.FindById(item.ItemId).Printer;
                mPrintTicket.Lines.Add(tl);
            }

            this.mPrintTableTicket = mPrintTicket;
            CheckPrintTableTicketTableBooker();
        }

        public void OnServiceStart()
        {
        }

        public void OnServiceStop()
        {
        }

        public void OnServiceError()
        {
            var d = new ServiceDelegate(ServiceError);
            this.BeginInvoke(d);
        }

        public void OnTerminalConnect(CTEPDotNetLib.Terminal terminal)
        {
            var d = new SetTerminalDelegate(UpdateTerminalInUIThread);
            this.BeginInvoke(d, terminal);
        }

        public void OnTerminalDisconnect(CTEPDotNetLib.Terminal terminal)
        {
        }

        public void ServiceError()
        {

            AddDebugLog("ServiceError", default(Color));
        }

        private void Main_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MyProject.Application.TerminalService?.stopService();
        }

        public void UpdateTerminalInUIThread(CTEPDotNetLib.Terminal terminal)
        {
            MyProject.Application.BanksysTerminal = terminal;
            foreach (Form currForm in MyProject.Application.OpenForms)
            {
                if (currForm is BanksysDllForm)
                {
                    BanksysDllForm form = (BanksysDllForm)currForm;
                    form.UpdateTerminalInUIThread(terminal);
                }
            }
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
