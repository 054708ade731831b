namespace ClubBarTender
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Microsoft.VisualBasic.CompilerServices;
    using Drabezo.TorveNo.BusinessLayer;

    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        private async System.Threading.Tasks.Task MainAsync()
        {
            if (lForm.ConnectedUser is object)
            {
                await lForm.SetProgress(60d, "Initiliazing..");
                ClubBarTender.My.MyProject.Application.ConnectedUser = lForm.ConnectedUser;
                await lForm.SetProgress(62d, "Initiliazing ConnectedUser..");
                if (ConnectedUser == null)
                {
                    Environment.Exit(0);
                    return;
                }

                Club?.InsertClientLogon(ClubBarTender.My.MyProject.Computer.Name, ClubBarTender.My.MyProject.Application.Info.AssemblyName, Application.ExecutablePath, "", -1);
                await lForm.SetProgress(64d, "Insert Client Logon..");
                double employeeIdValue = 0d;
                if (IsNum(ClubBarTender.My.MyProject.Application.lEmployee, ref employeeIdValue))
                    ClubBarTender.My.MyProject.Application.mStartUpEmployeeId = Conversions.ToInteger(ClubBarTender.My.MyProject.Application.lEmployee);
                var upgradeFactory = new UpgradeFactory(ConnectedUser);
                upgradeFactory.RunSQLScript("GetPosAlter", false);
                AddDebugLog("Main_Load");
                Hide();
                ShowInTaskbar = true; // make sure task bar is on !
                lblMember.Text = string.Empty;
                TopToolstrip.Renderer = new MyFancyToolStripRenderer();
                BottomToolstrip.Renderer = new MyFancyToolStripRenderer();
                var screens = Screen.AllScreens;
                if (screens.Length > 1)
                {
                    int screenIndex = 0;
                    foreach (var screen in screens)
                    {
                        if (screenIndex == ClientSettings.BartenderScreenId)
                        {
                            var pt = screen.Bounds.Location;
                            Location = pt;
                            break;
                        }

                        screenIndex = checked(screenIndex + 1);
                    }
                }

                if (ConnectedUser == null)
                {
                    Environment.Exit(0);
                    return;
                }

                if (Operators.CompareString(GetParameterValue("db_version"), "3.0.0.0", false) != 0)
                {
                    _ = MessageBox.Show(Translate("msgDBVersionIncorrect", GetParameterValue("db_version")), Translate("ttlTorveNo") + Translate("lblVersion") + " " + ClubBarTender.My.MyProject.Application.Info.Version.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Environment.Exit(0);
                    return;
                }

                if (!Club.BarLicensed)
                {
                    _ = MessageBox.Show(Translate("msgInvalidLicense"), Translate("ttlTorveNo"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    Environment.Exit(0);
                    return;
                }

                mBarStandbyText = Translate("msgBarStandByText");
                lblCredit.Text = Translate("lblCredit");
                lbltotal.Text = Translate("lbltotal");
                btnPayWithCredit.Text = Translate(btnPayWithCredit.Name);
                btnUndo.Text = Translate("chkUndo");
                btnOpengate.Text = Translate("chkOpenGate");
                btnOpenGateOut.Text = Translate("chkOpenGate") + " 2";
                lblDiscount.Text = Translate("lblDiscount");
                btnToTable.Text = Translate("btntotable");
                BtnMoneyIn.Text = Translate("lblMoneyIN");
                BtnMoneyOut.Text = Translate("lblMoneyOUT");
                lblstartbalance.Text = Translate("lblstartbalance");
                lblendbalance.Text = Translate("lblendbalance");
                btnFilterToday1.Text = Translate("btnnofilter");
                btnFilterToday2.Text = Translate("btnnofilter");
                lblOpen.Text = Translate("lblOpenDrawer");
                lblreceived.Text = Translate("lblreceived");
                lblreturnmoney.Text = Translate("lblreturnmoney");
                LblDaystate.Text = Translate("LblDaystate");
                lbllast.Text = Translate("lblLast");
                btnAdd.Text = Translate("btnAdd");
                lblusecoupon.Text = Translate("lblusecoupon");
                btnStock.Text = "";
                ClubBarTender.My.MyProject.Application.InitDatawindow(DataGridViewSale);
                await lForm.SetProgress(66d, "Init Data window..");
                foreach (var item in TopToolstrip.Items)
                {
                    if (item is ToolStripSeparator)
                        ((ToolStripItem)item).Paint += ToolStripSeparator_Paint;
                }

                foreach (var item in BottomToolstrip.Items)
                {
                    if (item is ToolStripSeparator)
                        ((ToolStripItem)item).Paint += ToolStripSeparator_Paint;
                }

                if (!ConnectedUser.PosPoints.Contains(ClientSettings.PosPointId))
                    ClientSettings.PosPointId = 1;
                foreach (var posPoint in ConnectedUser.PosPoints)
                {
                    var ddItem = (ToolStripMenuItem)lblModule.DropDownItems.Add(posPoint.Description);
                    ddItem.ToolTipText = posPoint.Description;
                    ddItem.Name = posPoint.Description;
                    ddItem.Tag = posPoint.Id;
                    ddItem.Font = lblModule.Font;
                    if (ClientSettings.PosPointId == posPoint.Id)
                        ddItem.Checked = true;
                    ddItem.Click += btnChooseLocation_Click;
                }

                btnOpengate.Visible = Operators.CompareString(GetParameterValue("enable_bartender_opengate"), "1", false) == 0;
                btnOpenGateOut.Visible = Operators.CompareString(GetParameterValue("enable_bartender_opengate_out"), "1", false) == 0;
                DataGridViewSale.Columns[price.Name].HeaderText = Translate("LBLCOSTPRICE");
                DataGridViewSale.Columns[quantity.Name].HeaderText = "#";
                DataGridViewSale.Columns[paintedname.Name].HeaderText = Translate("LBLARTICLE");
                try
                {
                    mPosPoint = ConnectedUser.PosPoints.FindById(ClientSettings.PosPointId);
                    lblModule.Text = mPosPoint.Description;
                    AddDebugLog("PosPoint: " + mPosPoint.Description);
                    AddDebugLog(string.Concat("Ticketprinter: ", mPosPoint.TicketPrinter, ", PrintTicket = ", mPosPoint.PrintTicket));
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    _ = MessageBox.Show("No pos point found for bar client " + ClientSettings.PosPointId, "Bar Settings", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Environment.Exit(0);
                    ProjectData.ClearProjectError();
                    return;
                }

                HideTheTaskBar(mPosPoint.HideTaskbar);
                DataGridViewSale.Columns[price.Name].DefaultCellStyle.Format = $"N{ConnectedUser.NumberOfDecimals}";
                if (!mPosPoint.ShowBorder)
                    FormBorderStyle = FormBorderStyle.None;
                else
                {
                    FormBorderStyle = FormBorderStyle.Sizable;
                }

                if (mPosPoint.Maximize) WindowState = FormWindowState.Maximized;
                DataGridViewSale.ColumnHeadersDefaultCellStyle.Font = ClubBarTender.My.MyProject.Application.FontTahoma12Regular;
                btnPay1.Visible = false;
                btnPay2.Visible = false;
                btnPay3.Visible = false;
                btnPay4.Visible = false;
                btnPay5.Visible = false;
                btnPay6.Visible = false;
                int payButtonCount = 0;
                if (Operators.CompareString(GetParameterValue("bar_multi_paytype"), "1", false) == 0)
                {
                    btnPay1.Visible = true;
                    btnPay1.Click += BtnMultiPay_Click; // To Cashier
                    btnPay1.Image = global::ClubBarTender.My.Resources.Resources.Cashier;
                    btnPay1.Text = Translate("lbltocashier");
                    payButtonCount = checked(payButtonCount + 1);
                    ToolStripSeparatorBtnPay1.Visible = true;
                }

                foreach (var payMethod in ConnectedUser.PayMethods)
                {
                    if (payMethod.HasClubAccess(Club.Id) && payMethod.UsedInBar)
                    {
                        payButtonCount = checked(payButtonCount + 1);
                        var btn = (ToolStripButton)BottomToolstrip.Items[string.Format("btnPay{0}", payButtonCount)];
                        btn.Image = payMethod.Image;
                        btn.Text = payMethod.Description;
                        btn.Visible = true;
                        btn.Tag = payMethod;
                        btn.Click += BtnPay_Click; // Paymethod button
                        var sep = (ToolStripSeparator)BottomToolstrip.Items[string.Format("ToolStripSeparatorbtnPay{0}", payButtonCount)];
                        sep.Visible = true;
                        if (payButtonCount == 6) // available in buttons
                        {
                            break;
                        }
                    }
                }

                Pos1.EnforceConstraints = false;
                MainTimer.Interval = 30000;
                MainTimer.Start();
                if (ClientSettings.BarTableBookerPrinter.Length > 0)
                {
                    TimerOrders.Interval = 30000;
                    TimerOrders.Start();
                }

                mImageTimer.Interval = 50;
                btnAddCredit.Enabled = false;
                btnPayWithCredit.Enabled = false;
                SetPayButtons(false);
                await lForm.SetProgress(70d, "Setting payment methods..");
                BtnMoneyIn.Enabled = false;
                BtnMoneyOut.Enabled = false;
                BtnMoneyIn.Visible = Operators.CompareString(GetParameterValue("bartender_hide_money_inout"), "1", false) != 0;
                BtnMoneyOut.Visible = Operators.CompareString(GetParameterValue("bartender_hide_money_inout"), "1", false) != 0;
                ToolStripSeparator9.Visible = Operators.CompareString(GetParameterValue("bartender_hide_money_inout"), "1", false) != 0;
                btnCashOperations.Enabled = false;
                ConnectMiFare();
                await lForm.SetProgress(74d, "Open serial port scanner..");
                string comPortSetting = ClientSettings.ComPortBar;
                if (comPortSetting.Contains("COM"))
                {
                    var cp = new ComPort();
                    mComPort = cp.OpenComPort(comPortSetting);
                    if (mComPort is object)
                    {
                        AddDebugLog("OpenComPort ComPortBar " + ClientSettings.ComPortBar);
                        if (Operators.CompareString(GetParameterValue("checkin_mifare"), "0", false) == 0)
                            mComPort.DataReceived += mComPort_DataReceived_BarcodeOnly;
                        else
                        {
                            mComPort.DataReceived += mComPort_DataReceived_Mifare;
                        }
                    }
                }

                await lForm.SetProgress(78d, "Open serial port money drawer..");
                comPortSetting = ClientSettings.ComPortDrawerBar;
                // open money drawer
                if (comPortSetting.Length > 0 & Operators.CompareString(comPortSetting, "EPSON", false) != 0 & Operators.CompareString(comPortSetting, "CITIZEN", false) != 0 & Operators.CompareString(comPortSetting, "STAR", false) != 0)
                {
                    AddDebugLog(string.Format("OpenComPort ComPortDrawerBar {0}", ClientSettings.ComPortDrawerBar));
                    if (comPortSetting.Contains("COM"))
                    {
                        try
                        {
                            var cp = new ComPort();
                            mComPortDrawer = cp.OpenComPort(comPortSetting);
                            if (mComPortDrawer is object)
                                mComPortDrawer.WriteTimeout = 500;
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            AddDebugLog("Error ComPortDrawerBar: " + ex.Message);
                            _ = MessageBox.Show("ComPortDrawerBar: " + ex.Message, "Drawer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            ProjectData.ClearProjectError();
                        }
                    }
                }

                ConnectSmartCard();
                ConnectFingerPrint();
                PrintTicket.PrintController = new System.Drawing.Printing.StandardPrintController();
                PrintTableTicket.PrintController = new System.Drawing.Printing.StandardPrintController();
                SetTicketButton(ClientSettings.BartenderPrint);
                StartListening();
                await lForm.SetProgress(84d, "Loading Bar Layout..");
                bool listPresent = false;
                SetSalesToday();
                SetInformation(mBarStandbyText);
                txtMemberId.Focus();
                SetMemberDefault();
                await lForm.SetProgress(86d, "Set Member Default..");
                SetMenu();
                await lForm.SetProgress(90d, "Set Menu..");
                btn1.Click += btnChangeQuantity_Click;
                btn2.Click += btnChangeQuantity_Click;
                btn3.Click += btnChangeQuantity_Click;
                btn4.Click += btnChangeQuantity_Click;
                btn5.Click += btnChangeQuantity_Click;
                btn6.Click += btnChangeQuantity_Click;
                btn7.Click += btnChangeQuantity_Click;
                btn8.Click += btnChangeQuantity_Click;
                btn9.Click += btnChangeQuantity_Click;
                btn0.Click += btnChangeQuantity_Click;
                CalculateTotal();
                ResizeQuantityButtons();
                string mfolder = Drabezo.TorveNo.BusinessLayer.ClientFolders.Data("RFID");
                if (System.IO.Directory.Exists(mfolder))
                {
                    mWatchfolder = new System.IO.FileSystemWatcher()
                    {
                        NotifyFilter = System.IO.NotifyFilters.DirectoryName
                    };
                    mWatchfolder.NotifyFilter = mWatchfolder.NotifyFilter | System.IO.NotifyFilters.FileName;
                    mWatchfolder.NotifyFilter = mWatchfolder.NotifyFilter | System.IO.NotifyFilters.Attributes;
                    mWatchfolder.Path = mfolder;
                    mWatchfolder.EnableRaisingEvents = true;
                    AddDebugLog("Watchfolder <" + mfolder);
                }

                DataGridViewSale.RowPostPaint += DataGridView_RowPostPaint;
                if (mPosPoint.Maximize) WindowState = FormWindowState.Maximized;
                // new costumer checkin
                if (ClientSettings.BarTenderClientCheckinScreenId >= 0)
                {
                    ClientCheckInWindow = new CheckInClient();
                    ClientCheckInWindow.Show();
                }

                btnShopMaster.Visible = false;
                // upgrade client if needed
                if (ConnectedUser.Parameters.IsParameterNumeric("version_min_bartender", 0))
                {
                    try
                    {
                        int minimumVersion = Conversions.ToInteger(GetParameterValue("version_min_bartender"));
                        int currentVersion = Conversions.ToInteger(ClubBarTender.My.MyProject.Application.Info.Version.ToString().Replace(".", ""));
                        if (minimumVersion > currentVersion)
                        {
                            SetInformation("Club Upgrader started...");
                            AddDebugLog(ConnectedUser.UpgradeTorveNoClients(Application.StartupPath));
                        }
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        AddDebugLog(ex);
                        ProjectData.ClearProjectError();
                    }
                }
                // 20160205 cant connect banksys if installed on pc
                if (Operators.CompareString(ClientSettings.BankTerminalMaster, "1", false) != 0)
                {
                    if (Operators.CompareString(ClientSettings.BankTerminalProtocol.ToUpper(), "C-TEP", false) == 0 && ClientSettings.ComPortBanksys.Length > 0)
                    {
                        // shared resource, check if on pc
                        if (Operators.CompareString(ClientSettings.BankTerminalMaster, "2", false) == 0 || Process.GetProcessesByName("TorveNo").Length == 0)
                        {
                            double tcpPortNumber = 0d;
                            if (IsNum(ClientSettings.ComPortBanksys, ref tcpPortNumber))
                            {
                                var serv = new CTEPDotNetLib.Service(Conversions.ToInteger(ClientSettings.ComPortBanksys), this);
                                ClubBarTender.My.MyProject.Application.TerminalService = serv;
                            }
                            else
                            {
                                ClubBarTender.My.MyProject.Application.TerminalService = new CTEPDotNetLib.Service(ClientSettings.ComPortBanksys, this);
                            }

                            double tcpPortValue = 0d;
                            if (IsNum(ClientSettings.ComPortBanksys, ref tcpPortValue))
                                AddDebugLog("Searching for terminal on TCP/Ip port " + ClientSettings.ComPortBanksys);
                            else
                            {
                                AddDebugLog("Searching for terminal on serial port " + ClientSettings.ComPortBanksys);
                            }

                            ClubBarTender.My.MyProject.Application.TerminalService.startService();
                        }
                    }
                }

                StartSignalR();
                BarLayoutCtrl1.LoadLayout(mPosPoint);
                BarLayoutCtrl1.ShowLayout();
                BarLayoutCtrl1.ShowTableMemberIdLayout();
                if (ClubBarTender.My.MyProject.Application.mStartUpEmployeeId > 0)
                {
                    CheckInEmployee(Conversions.ToString(ClubBarTender.My.MyProject.Application.mStartUpEmployeeId));
                    btnLock.Enabled = true;
                    BarLayoutCtrl1.LeftToolstrip_ItemClicked(null, null);
                }
                else
                {
                    int defaultEmployeeId;
                    double defaultEmployeeValue = 0d;
                    bool isDefaultEmployeeNumeric = IsNum(GetParameterValue("employee_default_bar"), ref defaultEmployeeValue);
                    defaultEmployeeId = checked((int)Math.Round(defaultEmployeeValue));
                    if (isDefaultEmployeeNumeric && Conversions.ToDouble(GetParameterValue("employee_idle_time_bar")) == 0d)
                    {
                        CheckInEmployee(Conversions.ToString(defaultEmployeeId));
                        btnLock.Enabled = true;
                        BarLayoutCtrl1.LeftToolstrip_ItemClicked(null, null);
                    }
                    else
                    {
                        listPresent = true;
                    }
                }
                if (listPresent)
                    LockApplication();

                BarLayoutCtrl1.Visible = true;
                BarLayoutCtrl1.ResizeLayouts();
                BarLayoutCtrl1.SetAfterLoad();
                AddDebugLog("Main_Load End");
                await lForm.SetProgress(95d, "Start Signal R..");
                lForm.Close();
                Show();
            }
            else
            {
                Environment.Exit(0);
            }
        }
    }
}
