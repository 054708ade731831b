using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using CTEPDotNetLib;
using SecuGen.FDxSDKPro.Windows;

namespace ClubBarTender;

public partial class Main : BaseForm, IServiceListener
{
    public void CheckIn(string aId, bool aLogHistory = true, bool aIsBarcode = false, bool aCheckForEmployee = true)
    {
        try
        {
            AddDebugLog("CheckIn Start");
            if (Operators.CompareString(aId, string.Empty, false) == 0)
            {
                return;
            }
            if (!TestConnection.TestSqlConnection())
            {
                return;
            }
            if (aCheckForEmployee && CurrentEmployee == null)
            {
                Employee employee = null;
                if (ClubUtilities.IsValidMifare(aId))
                {
                    employee = ConnectedUser.Employees.FindByBarcode(aId);
                }
                if (employee == null)
                {
                    employee = ConnectedUser.Employees.FindByPasswordBartender(aId);
                }
                if (employee != null)
                {
                    CheckInEmployee(aId, false, employee);
                    return;
                }
            }
            if (Operators.CompareString(aId, GetParameterValue("overrule_code"), false) == 0 & !aIsBarcode)
            {
                CheckInEmployee("1");
                return;
            }
            if ((GetParameterValue("overrule_code_pospoint").Length > 0 && Operators.CompareString(aId, GetParameterValue("overrule_code_pospoint") + "1", false) == 0) & !aIsBarcode)
            {
                ClientSettings.PosPointId = 1;
                mPosPoint = ConnectedUser.PosPoints.FindById(ClientSettings.PosPointId);
                AddDebugLog("PosPoint: " + mPosPoint.Description);
                AddDebugLog("Ticketprinter: " + mPosPoint.TicketPrinter + ", PrintTicket = " + mPosPoint.PrintTicket.ToString());
                BarLayoutCtrl1.LoadLayout(mPosPoint);
                BarLayoutCtrl1.ShowLayout(false);
                return;
            }
            if ((GetParameterValue("overrule_code_pospoint").Length > 0 && Operators.CompareString(aId, GetParameterValue("overrule_code_pospoint") + "2", false) == 0) & !aIsBarcode)
            {
                ClientSettings.PosPointId = 2;
                mPosPoint = ConnectedUser.PosPoints.FindById(ClientSettings.PosPointId);
                AddDebugLog("PosPoint: " + mPosPoint.Description);
                AddDebugLog("Ticketprinter: " + mPosPoint.TicketPrinter + ", PrintTicket = " + mPosPoint.PrintTicket.ToString());
                BarLayoutCtrl1.LoadLayout(mPosPoint);
                BarLayoutCtrl1.ShowLayout(false);
                return;
            }
            aId = ScanCode.Unwrap(ConnectedUser, aId);
            int memberId = -1;
            try
            {
                if (aId.Contains("-") && aId.Length == 36)
                {
                    QrCode qrCode = new QrCode(ConnectedUser, aId);
                    AddDebugLog(string.Format("QRCode {0} scanned via {1}", qrCode.Id, aId));
                    aIsBarcode = false;
                    if (qrCode.QrType == QrCode.QrTypes.Member)
                    {
                        memberId = qrCode.ItemId;
                    }
                    else if (qrCode.QrType == QrCode.QrTypes.Employee)
                    {
                        CheckInEmployee(Conversions.ToString(qrCode.ItemId), false);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog(ex);
                ProjectData.ClearProjectError();
            }
            if (memberId >= 0)
            {
                mMember = new Member(ConnectedUser, memberId);
            }
            else
            {
                bool useBarcode = aIsBarcode | (aId.StartsWith("0") & Operators.CompareString(aId, "0", false) != 0);
                string cardNumber = aId;
                double cardValue = 0d;
                if (useBarcode | !IsNum(cardNumber, ref cardValue))
                {
                    mMember = new Member(ConnectedUser, aId, IdType.Barcode);
                }
                else
                {
                    mMember = new Member(ConnectedUser, Conversions.ToInteger(aId));
                }
            }
            string parameterValue = GetParameterValue("bar_default_member_id");
            double defaultMemberId = 0d;
            if (IsNum(parameterValue, ref defaultMemberId) && Conversions.ToInteger(GetParameterValue("bar_default_member_id")) != mMember.MemberId)
            {
                mLastMemberIdUsed = mMember.MemberId;
                mLastMemberNameUsed = mMember.FullName;
            }
            if (mMember.TableItems.Count > 0)
            {
                lblMember.BackColor = Color.Red;
                lblMember.Text = mMember.FullName + " (" + mMember.TableItems.Count.ToString() + ")";
            }
            else
            {
                lblMember.BackColor = Color.FromArgb(80, 80, 80);
                lblMember.Text = mMember.FullName;
            }
            SetMemberImage();
            if (ClientCheckInWindow != null && Operators.CompareString(GetParameterValue("bar_default_member_id"), aId, false) != 0)
            {
                ClientCheckInWindow.SetMember(mMember);
            }
            SetCredit();
            txtMemberId.BackColor = Color.White;
            My.MyProject.Application.PlayWavResource(".\\sounds\\newalert.wav");
            SetInformation(string.Empty);
            if (CurrentEmployee != null && CurrentEmployee.AllowBarTender)
            {
                if (BarLayoutCtrl1.PanelMember.Visible)
                {
                    BarLayoutCtrl1.ShowMemberUnpayedSubs(mMember.MemberId);
                }
            }
            SetMenu();
            mLastActionTimeStamp = DateAndTime.Now;
        }
        catch (Exception ex3)
        {
            ProjectData.SetProjectError(ex3);
            AddDebugLog(ex3);
            try
            {
                CheckInEmployee(aId, true);
                txtMemberId.BackColor = Color.White;
            }
            catch (Exception ex5)
            {
                ProjectData.SetProjectError(ex5);
                SetInformation(Translate("lblMemberIdNotFound", aId));
                txtMemberId.BackColor = Color.Red;
                ProjectData.ClearProjectError();
            }
            ProjectData.ClearProjectError();
        }
        finally
        {
            txtMemberId.Text = string.Empty;
            SetBackButtonText();
            AddDebugLog("CheckIn End");
        }
    }

    public void CheckInEmployee(string aId, bool aIsBarcode = false, Employee aEmp = null)
    {
        if (!TestConnection.TestSqlConnection())
        {
            return;
        }
        AddDebugLog("CheckInEmployee Start with ID: <" + aId + ">");
        MainTimer.Stop();
        Employee employee = aEmp;
        if (employee == null)
        {
            try
            {
                if (aIsBarcode)
                {
                    employee = ConnectedUser.Employees.FindByBarcode(aId);
                }
                else
                {
                    employee = ConnectedUser.Employees.FindById(Conversions.ToInteger(aId));
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog("CheckInEmploye" + ex.Message, Color.Red);
                ProjectData.ClearProjectError();
            }
            if (employee == null)
            {
                employee = ConnectedUser.Employees.FindByPasswordBartender(aId);
                if (employee == null)
                {
                    return;
                }
            }
        }
        if (employee != null)
        {
            CurrentEmployee = employee;
        }
        if (CurrentEmployee == null)
        {
            return;
        }
        SetCheckBalance();
        SetButtons();
        SetInformation(string.Empty);
        SetSalesToday();
        My.MyProject.Application.PlayWavResource(".\\sounds\\Employee.wav");
        btnLock.Enabled = true;
        mLastActionTimeStamp = DateAndTime.Now;
        MainTimer.Start();
        AddDebugLog("CheckInEmployee End");
    }

    public void SetButtons()
    {
        btnCashOperations.Enabled = CurrentEmployee.AllowBarTender;
        btnLock.Enabled = true;
        lblOpen.Enabled = CurrentEmployee.AllowBarTender;
        btnAddCredit.Enabled = (Club.EnableMemberCredit & CurrentEmployee.AllowBarTender & CurrentEmployee.AllowMemberCredit & mMember != null && mMember.MemberId > 0 && mBalanceChecked);
        btnPayWithCredit.Enabled = (CurrentEmployee.AllowBarTender && mMember != null && mMember.MemberId > 0 && mBalanceChecked);
        SetPayButtons(CurrentEmployee.AllowBarTender && mBalanceChecked);
        lblDiscount.Enabled = (CurrentEmployee.AllowBarTender && mBalanceChecked);
        btnCoupon.Enabled = (CurrentEmployee.AllowBarTender && mBalanceChecked && Operators.CompareString(GetParameterValue("bartender_enable_coupon"), "0", false) != 0);
        BtnMoneyIn.Enabled = (CurrentEmployee.AllowBarTender && mBalanceChecked);
        BtnMoneyOut.Enabled = (CurrentEmployee.AllowBarTender && mBalanceChecked);
        btnUndo.Enabled = (CurrentEmployee.AllowBarUndo && mBalanceChecked);
        btnTicket.Enabled = mPosPoint.TicketPrinter.Length > 0;
        lblModule.Enabled = CurrentEmployee.AllowBarTender;
        SetMenu();
        BarLayoutCtrl barLayoutCtrl = BarLayoutCtrl1;
        barLayoutCtrl.LeftToolstrip.Enabled = true;
        barLayoutCtrl.btnToday.Enabled = CurrentEmployee.AllowBarToday;
        barLayoutCtrl.btnStock.Visible = (CurrentEmployee.AllowBarStock & mPosPoint.ShowStock);
        barLayoutCtrl.btnMember.Enabled = CurrentEmployee.AllowBarTender;
        barLayoutCtrl.btnTables.Visible = (CurrentEmployee.AllowBarTables & mPosPoint.ShowTables);
        barLayoutCtrl.btnMember.Visible = mPosPoint.ShowSubscriptions;
        if (!barLayoutCtrl.PanelItems.Visible & !barLayoutCtrl.PanelTables.Visible)
        {
            barLayoutCtrl.btnToday_Click(null, null);
        }
        barLayoutCtrl = null;
    }

    internal void SetMenu()
    {
        bool saleVisible = BarLayoutCtrl1.PanelSale.Visible;
        bool stockVisible = BarLayoutCtrl1.PanelStock.Visible;
        bool memberVisible = BarLayoutCtrl1.PanelMember.Visible;
        bool tablesVisible = BarLayoutCtrl1.PanelTables.Visible;
        bool memberTablesVisible = BarLayoutCtrl1.PanelTables.Visible && BarLayoutCtrl1.DataGridViewMemberTables.Visible && BarLayoutCtrl1.TabControl1.SelectedIndex == 0;
        bool noPanelVisible = !saleVisible && !stockVisible && !memberVisible && !tablesVisible;
        btnUndo.Visible = (saleVisible | noPanelVisible | memberVisible);
        ToolStripSeparatorUndo.Visible = btnUndo.Visible;
        btnFilterToday1.Visible = saleVisible;
        btnFilterToday2.Visible = saleVisible;
        ToolStripSeparatorFilterToday1.Visible = saleVisible;
        ToolStripSeparatorFilterToday2.Visible = saleVisible;
        ToolStripSeparator7.Visible = saleVisible;
        ToolStripSeparatorPrint2.Visible = false;
        btnPrint2.Visible = false;
        btnPrint.Visible = false;
        bool printerExists = ExistsPrinter(mPosPoint.TicketPrinter);
        if (saleVisible)
        {
            btnPrint.Visible = printerExists;
        }
        else if (noPanelVisible)
        {
            ToolStripSeparatorPrint2.Visible = (printerExists && DataGridViewSale.Rows.Count > 0 && CurrentEmployee != null);
            btnPrint2.Visible = (printerExists && DataGridViewSale.Rows.Count > 0 && CurrentEmployee != null);
        }
        btnPayWithCredit.Visible = (noPanelVisible || memberVisible || tablesVisible);
        btnPayWithCredit.Enabled = (mMember != null && mMember.MemberId > 0 && mBalanceChecked);
        ToolStripSeparatorCredit.Visible = btnPayWithCredit.Visible;
        btnAddCredit.Enabled = (Club.EnableMemberCredit && CurrentEmployee != null && CurrentEmployee.AllowBarTender && CurrentEmployee.AllowMemberCredit && mMember != null && mMember.MemberId > 0 && mBalanceChecked);
        lblDiscount.Visible = (noPanelVisible || memberVisible || tablesVisible);
        ToolStripSeparatorToTable.Visible = (noPanelVisible || memberVisible || tablesVisible);
        if (CurrentEmployee == null)
        {
            btnToTable.Visible = false;
        }
        else
        {
            btnToTable.Visible = (CurrentEmployee.AllowBarTables && mMember != null && DataGridViewSale.Rows.Count > 0 && mPosPoint.ShowTables && (noPanelVisible || memberVisible || tablesVisible));
            btnToTable.Enabled = (mMember != null && mMember.MemberId > 0);
        }
        ToolStripSeparatorToTable.Visible = btnToTable.Visible;
        lblOpen.Visible = (noPanelVisible || memberVisible || tablesVisible);
        ToolStripSeparatorOpenDrawer.Visible = lblOpen.Visible;
        ToolStripSeparator4.Visible = (noPanelVisible || memberVisible || tablesVisible);
        btnUp.Visible = (stockVisible || saleVisible || memberTablesVisible);
        btnDown.Visible = (stockVisible || saleVisible || memberTablesVisible);
        btnStock.Visible = stockVisible;
        ToolStripSeparatorStock.Visible = stockVisible;
        ToolStripSeparatorCredit.Visible = (btnDown.Visible & btnPayWithCredit.Visible);
    }

    internal void CalculateTotal()
    {
        MainTimer.Stop();
        decimal total = default(decimal);
        IEnumerator enumerator = default;
        try
        {
            enumerator = ((IEnumerable)DataGridViewSale.Rows).GetEnumerator();
            while (enumerator.MoveNext())
            {
                DataGridViewRow dataGridViewRow = (DataGridViewRow)enumerator.Current;
                if (Operators.ConditionalCompareObjectNotEqual(dataGridViewRow.Cells[item_id.Name].Value, -2, false))
                {
                    total = Conversions.ToDecimal(Operators.AddObject(total, dataGridViewRow.Cells[price.Name].Value));
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        txtTotal.Text = ConnectedUser.RoundMoneyCurrency(total);
        SetMenu();
        btnRemove.Enabled = DataGridViewSale.Rows.Count > 0;
        btn1.Enabled = DataGridViewSale.Rows.Count > 0;
        btn2.Enabled = DataGridViewSale.Rows.Count > 0;
        btn3.Enabled = DataGridViewSale.Rows.Count > 0;
        btn4.Enabled = DataGridViewSale.Rows.Count > 0;
        btn5.Enabled = DataGridViewSale.Rows.Count > 0;
        btn6.Enabled = DataGridViewSale.Rows.Count > 0;
        btn7.Enabled = DataGridViewSale.Rows.Count > 0;
        btn8.Enabled = DataGridViewSale.Rows.Count > 0;
        btn9.Enabled = DataGridViewSale.Rows.Count > 0;
        lblDiscount.Enabled = (DataGridViewSale.Rows.Count > 0 && Operators.CompareString(GetParameterValue("bar_enable_discount"), "1", false) == 0);
        SetAmounts();
        if (ClientCheckInWindow != null)
        {
            ClientCheckInWindow.TimerClientCheckIn.Stop();
            ClientCheckInWindow.DataGridViewTableItems.Visible = true;
            ClientCheckInWindow.DataGridViewTableItems.Rows.Clear();
            ClientCheckInWindow.lblMsgMiddle.Visible = false;
            ClientCheckInWindow.LabelImage.Visible = false;
            ClientCheckInWindow.BackgroundImage = null;
            try
            {
                enumerator = ((IEnumerable)DataGridViewSale.Rows).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    DataGridViewRow saleRow = (DataGridViewRow)enumerator.Current;
                    int index = ClientCheckInWindow.DataGridViewTableItems.Rows.Add();
                    ClientCheckInWindow.DataGridViewTableItems.Rows[index].Cells[0].Value = RuntimeHelpers.GetObjectValue(saleRow.Cells[quantity.Name].Value);
                    ClientCheckInWindow.DataGridViewTableItems.Rows[index].Cells[1].Value = RuntimeHelpers.GetObjectValue(saleRow.Cells[pos_name.Name].Value);
                    ClientCheckInWindow.DataGridViewTableItems.Rows[index].Cells[2].Value = RuntimeHelpers.GetObjectValue(saleRow.Cells[price.Name].Value);
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            int totalIndex = ClientCheckInWindow.DataGridViewTableItems.Rows.Add();
            ClientCheckInWindow.DataGridViewTableItems.Rows[totalIndex].Cells[0].Value = "";
            ClientCheckInWindow.DataGridViewTableItems.Rows[totalIndex].Cells[1].Value = Translate("lbltotal");
            ClientCheckInWindow.DataGridViewTableItems.Rows[totalIndex].Cells[2].Value = total;
            ClientCheckInWindow.TimerClientCheckIn.Start();
        }
        MainTimer.Start();
        txtMemberId.Focus();
    }

    public void SetCredit()
    {
        if (mMember == null)
        {
            lblCredit.Text = string.Empty;
            return;
        }
        MainTimer.Stop();
        lblCredit.Text = ConnectedUser.RoundMoneyCurrency(mMember.Credit);
        if (decimal.Compare(mMember.Credit, decimal.Zero) < 0)
        {
            lblCredit.ForeColor = Color.Red;
        }
        else
        {
            lblCredit.ForeColor = Color.White;
        }
        MainTimer.Start();
    }

    private void BarLayoutCtrl1_ShowOtherPanel()
    {
        CloseChooseSubItemsForms();
        RefreshOtherPanel();
    }

    public void RefreshOtherPanel()
    {
        if (TestConnection.TestSqlConnection())
        {
            BarLayoutCtrl1.RefreshToday();
        }
    }

    internal void BarLayoutCtrl1_AddItem(PosItem aItem)
    {
        if (!TestConnection.TestSqlConnection())
        {
            return;
        }
        MainTimer.Stop();
        mLastActionTimeStamp = DateAndTime.Now;
        if (mMember == null)
        {
            int defaultMemberId = 0;
            string parameterValue = GetParameterValue("bar_default_member_id");
            double result = defaultMemberId;
            bool isNumeric = IsNum(parameterValue, ref result);
            defaultMemberId = checked((int)Math.Round(result));
            if (!isNumeric)
            {
                return;
            }
            CheckIn(Conversions.ToString(defaultMemberId), false, false, true);
        }
        string text = aItem.Description;
        decimal amount;
        if (aItem.AskPrice)
        {
            FreeForm freeForm = new FreeForm(aItem.Description, new decimal(999999L), aItem);
            DialogResult dialogResult = freeForm.ShowDialog();
            if (dialogResult == DialogResult.Cancel)
            {
                freeForm.Dispose();
                return;
            }
            amount = freeForm.FreeAmount;
            freeForm.Dispose();
        }
        else
        {
            amount = aItem.TotalCost;
        }
        if (aItem.Timer)
        {
            double result = Convert.ToDouble(ConnectedUser.RoundMoney(new decimal(aItem.TimerStopped.Subtract(aItem.TimerStarted).TotalMinutes)));
            amount = ConnectedUser.RoundMoney(new decimal(Convert.ToDouble(amount) * result));
            text += $" {result} min.";
        }
        IEnumerator enumerator = default;
        try
        {
            enumerator = PanelMain.Controls.GetEnumerator();
            while (enumerator.MoveNext())
            {
                Control control = (Control)enumerator.Current;
                if (control is ChooseSubItemCtrl)
                {
                    ChooseSubItemCtrl chooseSubItemCtrl = (ChooseSubItemCtrl)control;
                    if (chooseSubItemCtrl.mPosItem.Id != aItem.Id && (chooseSubItemCtrl.mSubItem == null || chooseSubItemCtrl.mSubItem.Id != aItem.Id))
                    {
                        chooseSubItemCtrl.DisposeButtons();
                        control.Dispose();
                        break;
                    }
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        if (aItem.SubItems.SubItems.Count > 0)
        {
            CloseChooseSubItemsForms();
            ChooseSubItemCtrl value = new ChooseSubItemCtrl(aItem);
            PanelMain.Controls.Add(value);
            value.Visible = true;
            value.BringToFront();
            return;
        }
        if (aItem.Infos.Infos.Count > 0)
        {
            ChooseInfoForm chooseInfoForm = new ChooseInfoForm(aItem);
            chooseInfoForm.ShowDialog();
            if (chooseInfoForm.DialogResult == DialogResult.OK)
            {
                List<PosItemInfo>.Enumerator infoEnumerator = chooseInfoForm.mInfo.GetEnumerator();
                try
                {
                    while (infoEnumerator.MoveNext())
                    {
                        PosItemInfo current = infoEnumerator.Current;
                        text = text + "\r\n" + current.InfoText;
                        amount = decimal.Add(amount, current.ExtraAmount);
                    }
                }
                finally
                {
                    infoEnumerator.Dispose();
                }
            }
            else
            {
                chooseInfoForm.Dispose();
                return;
            }
            chooseInfoForm.Dispose();
        }
        try
        {
            enumerator = ((IEnumerable)DataGridViewSale.Rows).GetEnumerator();
            while (enumerator.MoveNext())
            {
                DataGridViewRow dataGridViewRow = (DataGridViewRow)enumerator.Current;
                if (Conversions.ToBoolean(Operators.AndObject(Operators.AndObject(Operators.CompareObjectEqual(dataGridViewRow.Cells[pos_name.Name].Value, text, false), Operators.CompareObjectEqual(dataGridViewRow.Cells[item_id.Name].Value, aItem.Id, false)), Operators.CompareObjectEqual(Operators.DivideObject(dataGridViewRow.Cells[price.Name].Value, Conversions.ToInteger(dataGridViewRow.Cells[quantity.Name].Value)), amount, false))))
                {
                    dataGridViewRow.Cells[quantity.Name].Value = checked(Conversions.ToInteger(dataGridViewRow.Cells[quantity.Name].Value) + 1);
                    dataGridViewRow.Cells[price.Name].Value = ConnectedUser.RoundMoney(decimal.Multiply(new decimal(Conversions.ToInteger(dataGridViewRow.Cells[quantity.Name].Value)), amount));
                    CalculateTotal();
                    return;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        int index = DataGridViewSale.Rows.Add();
        DataGridViewSale.Rows[index].Cells[price.Name].Value = ConnectedUser.RoundMoney(amount);
        DataGridViewSale.Rows[index].Cells[quantity.Name].Value = (1);
        DataGridViewSale.Rows[index].Cells[pay_sequence_no.Name].Value = (0);
        if (aItem.IsCoupon)
        {
            DataGridViewSale.Rows[index].Cells[item_id.Name].Value = (-1);
        }
        else
        {
            DataGridViewSale.Rows[index].Cells[item_id.Name].Value = (aItem.Id);
        }
        DataGridViewSale.Rows[index].Cells[pos_name.Name].Value = text;
        DataGridViewSale.Rows[index].Cells[vat.Name].Value = (aItem.Vat1);
        DataGridViewSale.Rows[index].Cells[revenueid.Name].Value = (aItem.RevenueId);
        DataGridViewSale.Rows[index].Cells[revenue.Name].Value = (aItem.Revenue);
        DataGridViewSale.Rows[index].Cells[popup.Name].Value = (aItem.Popup);
        DataGridViewSale.Rows[index].Cells[popup_default.Name].Value = (aItem.PopupDefault);
        DataGridViewSale.Rows[index].Selected = true;
        DataGridViewSale.Rows[index].Cells[substract_stock.Name].Value = (true);
        DataGridViewSale.Rows[index].Cells[is_coupon.Name].Value = (false);
        DataGridViewSale.Rows[index].Cells[set_sequence_no.Name].Value = (0);
        if (aItem.Timer)
        {
            DataGridViewSale.Rows[index].Cells[timer_item_id.Name].Value = (aItem.Id);
        }
        else
        {
            DataGridViewSale.Rows[index].Cells[timer_item_id.Name].Value = (0);
        }
        CalculateTotal();
        MainTimer.Start();
        txtMemberId.Focus();
    }

    private void AddSubscriptionItem(int aPaySequenceNo, string aName, decimal aAmount, decimal aVat, int aRevenueId, bool aRevenue)
    {
        if (!TestConnection.TestSqlConnection())
        {
            return;
        }
        mLastActionTimeStamp = DateAndTime.Now;
        CloseChooseSubItemsForms();
        IEnumerator enumerator = default;
        try
        {
            enumerator = ((IEnumerable)DataGridViewSale.Rows).GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (Operators.ConditionalCompareObjectEqual(((DataGridViewRow)enumerator.Current).Cells[pay_sequence_no.Name].Value, aPaySequenceNo, false))
                {
                    return;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        if (mMember == null)
        {
            int defaultMemberId = 0;
            string parameterValue = GetParameterValue("bar_default_member_id");
            double result = defaultMemberId;
            bool isNumeric = IsNum(parameterValue, ref result);
            defaultMemberId = checked((int)Math.Round(result));
            if (!isNumeric)
            {
                return;
            }
            CheckIn(Conversions.ToString(defaultMemberId), false, false, true);
        }
        FreeForm freeForm = new FreeForm(aName, aAmount, null){FreeAmount = aAmount};
        DialogResult dialogResult = freeForm.ShowDialog();
        if (dialogResult == DialogResult.Cancel)
        {
            freeForm.Dispose();
            return;
        }
        decimal freeAmount = freeForm.FreeAmount;
        int index = DataGridViewSale.Rows.Add();
        DataGridViewSale.Rows[index].Cells[price.Name].Value = ConnectedUser.RoundMoney(freeAmount);
        DataGridViewSale.Rows[index].Cells[quantity.Name].Value = (1);
        DataGridViewSale.Rows[index].Cells[item_id.Name].Value = (0);
        DataGridViewSale.Rows[index].Cells[pay_sequence_no.Name].Value = (aPaySequenceNo);
        DataGridViewSale.Rows[index].Cells[pos_name.Name].Value = aName;
        DataGridViewSale.Rows[index].Cells[vat.Name].Value = (aVat);
        DataGridViewSale.Rows[index].Cells[revenueid.Name].Value = (aRevenueId);
        DataGridViewSale.Rows[index].Cells[revenue.Name].Value = (aRevenue);
        DataGridViewSale.Rows[index].Cells[substract_stock.Name].Value = (false);
        DataGridViewSale.Rows[index].Cells[is_coupon.Name].Value = (false);
        DataGridViewSale.Rows[index].Cells[set_sequence_no.Name].Value = (0);
        freeForm.Dispose();
        CalculateTotal();
        ColorSubscriptionButtons();
    }
}
