using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.SmartCard;
using ClubBarTender.My;
using CTEPDotNetLib;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Club_BarTender_Wpf.Helpers;

namespace ClubBarTender;

public partial class Main : BaseForm, IServiceListener
{
    private void SB_StringOK(string Result)
    {
        AddDebugLog($"Message Received: {Result}", Color.Empty);
        if (Result == "OPEN DRAWER")
        {
            OpenDrawer();
        }
        else if (Result.StartsWith("SELECT"))
        {
            var memberId = Result.Substring(7).Trim();
            CheckIn(memberId, true, true, true);
        }
        else if (Result == "CLEAR")
        {
            SetMemberDefault();
        }
        else if (Result.StartsWith("EMP"))
        {
            var employeeId = Result.Substring(3).Trim();
            if (employeeId == "0")
                LockApplication();
            else
                CheckInEmployee(employeeId);
        }
        else if (Result.StartsWith("ADD RESERVATION"))
        {
            var reservationId = Result.Substring(15).Trim();
            AddReservation(Conversions.ToInteger(reservationId));
            WindowState = FormWindowState.Minimized;
            base.Show();
            WindowState = FormWindowState.Maximized;
        }
    }

    internal void SetInformation(string aInfo)
    {
        AddDebugLog($"SetInformation: {aInfo}", Color.Empty);
        if (CurrentEmployee == null)
        {
            txtEmployee.Text = "Locked";
            txtEmployee.Image = My.Resources.Resources.cancelled.ToBitmap();
        }
        else
        {
            txtEmployee.Text = CurrentEmployee.FullName;
            txtEmployee.Image = My.Resources.Resources.user_female_16;
        }

        if (aInfo == string.Empty)
        {
            txtLastTx.Visible = false;
        }
        else
        {
            txtLastTx.Visible = true;
            txtLastTx.Text = aInfo;
        }

        SetBackButtonText();
    }

    public void SendMessageToTorveNo(string aMsg)
    {
        string lpWindowName = null;
        string lpClassName = $"TorveNo {Club.Description}";
        int win = FindWindow(ref lpWindowName, ref lpClassName); // Gets window handle
        if (win != 0)
        {
            AddDebugLog($"SendMessageToTorveNo: {aMsg}", Color.Empty);
            BS.PostString(win, 0x400, 0, aMsg); // Sent message to window
        }
    }

    private void btnOpenGate_Click(object sender, EventArgs e)
    {
        SendMessage("", "OPENGATE", 11000);
        SendMessage("", "OPENGATE", 11001);
        SendMessageToTorveNo("OPENGATE");
        mLastActionTimeStamp = DateAndTime.Now;
        txtMemberId.Focus();
    }

    private void btnOpenGateOut_Click(object sender, EventArgs e)
    {
        SendMessage("", "OPENGATEOUT", 11000);
        SendMessage("", "OPENGATEOUT", 11001);
        SendMessageToTorveNo("OPENGATEOUT");
        mLastActionTimeStamp = DateAndTime.Now;
        txtMemberId.Focus();
    }

    public void SendMessage(string aIPAddress, string aMessage, int aPort)
    {
        AddDebugLog($"SendMessage: {aMessage} on port {aPort}", Color.Empty);
        try
        {
            bytCommand = Encoding.ASCII.GetBytes(aMessage);
            if (aIPAddress == string.Empty)
                // Broadcast this message to all devices if no ip address is specified
            {
                udpClient = new UdpClient();
                var endPoint = new IPEndPoint(IPAddress.Broadcast, aPort);
                udpClient.Send(bytCommand, bytCommand.Length, endPoint);
                return;
            }

            // Only Broadcast this message to a specified device if an ip address is availible
            if (udpClient == null)
            {
                if (aIPAddress.Contains("::"))
                    udpClient = new UdpClient(AddressFamily.InterNetworkV6);
                else if (aIPAddress.Contains("."))
                    udpClient = new UdpClient();
                else
                    return;
            }

            var ipAddress = IPAddress.Parse(aIPAddress);
            udpClient.Connect(ipAddress, aPort);
            var send_length = udpClient.Send(bytCommand, bytCommand.Length);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            ShowStandardError(ex, "");
            ProjectData.ClearProjectError();
        }
    }

    private void SetAmounts()
    {
        if (CurrentEmployee == null)
            SetPayButtons(false);
        else
            SetPayButtons(CurrentEmployee.AllowBarTender && mBalanceChecked);

        if (decimal.Compare(mReceivedAmount, decimal.Zero) > 0)
        {
            var TotalAmount = Conversions.ToDecimal(txtTotal.Text.Replace(ConnectedUser.Currency, "").Trim());
            txtreturned.Text = ConnectedUser.RoundMoneyCurrency(decimal.Subtract(mReceivedAmount, TotalAmount));
        }
    }

    private void SetPayButtons(bool aEnable)
    {
        btnPay1.Enabled = aEnable;
        btnPay2.Enabled = aEnable;
        btnPay3.Enabled = aEnable;
        btnPay4.Enabled = aEnable;
        btnPay5.Enabled = aEnable;
        btnPay6.Enabled = aEnable;
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        var SearchForm = new SearchMember();
        if (SearchForm.ShowDialog() == DialogResult.OK)
            CheckIn(Conversions.ToString(SearchForm.mMemberId), true, false, true);

        SearchForm.Dispose();
        txtMemberId.Focus();
    }

    private void StopSmartcardEvents()
    {
        if (mSmartCard1 != null)
            if (mSmartCard1.ListReaders() != null)
                if (mSmartCard1.ListReaders().Length > 0)
                    try
                    {
                        mSmartCard1.StopCardEvents();
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }

        if (mSmartCard2 != null)
            if (mSmartCard2.ListReaders() != null)
                if (mSmartCard2.ListReaders().Length > 0)
                    try
                    {
                        mSmartCard2.StopCardEvents();
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }

        mSmartCardReader1 = string.Empty;
        mSmartCardReader2 = string.Empty;
        mSmartCard1 = null;
        mSmartCard2 = null;
    }

    private void CardInserted1(object aObject)
    {
        var obj = new CheckSmartCardDelegate(CheckSmartCard);
        try
        {
            object[] @params = { 1 };
            Invoke(obj, @params);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            ShowStandardError(ex, "Smartcard");
            ProjectData.ClearProjectError();
        }
    }

    private void CardInserted2(object aObject)
    {
        var obj = new CheckSmartCardDelegate(CheckSmartCard);
        try
        {
            object[] @params = { 2 };
            Invoke(obj, @params);
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            ShowStandardError(ex, "Smartcard");
            ProjectData.ClearProjectError();
        }
    }

    private void CardRemoved(object aObject)
    {
        Invoke(new MethodInvoker(() =>
        {
            AddDebugLog("CardRemoved", Color.Empty);
            SetMemberDefault();
        }));
    }

    private void ConnectSmartCard()
    {
        if (GetParameterValue("bar_smartcard_enabled") != "1") return;
        try
        {
            AddDebugLog("ConnectSmartCard", Color.Empty);
            StopSmartcardEvents();
            mSmartCard1 = new CardNative();
            mSmartCard2 = new CardNative();

            var readers = mSmartCard1.ListReaders();
            if (mSmartCard1.ListReaders().Length > 0)
            {
                try
                {
                    mSmartCard1.Connect(readers[0], SHARE.Shared, PROTOCOL.T0orT1);
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    ProjectData.ClearProjectError();
                }

                try
                {
                    mSmartCardReader1 = readers[0];
                    AddDebugLog("mSmartCardReader1: " + mSmartCardReader1, Color.Empty);
                    mSmartCard1.StartCardEvents(mSmartCardReader1, ConnectedUser);
                    mSmartCard1.OnCardInserted += CardInserted1;
                    if (ClientSettings.ChipSmartcardCheckin == Conversions.ToDouble("2"))
                        mSmartCard1.OnCardRemoved += CardRemoved;
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    mSmartCard1 = null;
                    ProjectData.ClearProjectError();
                }

                if (mSmartCard1.ListReaders().Length > 1)
                {
                    try
                    {
                        mSmartCard2.Connect(readers[1], SHARE.Shared, PROTOCOL.T0orT1);
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        ProjectData.ClearProjectError();
                    }

                    try
                    {
                        mSmartCardReader2 = readers[1];
                        AddDebugLog("mSmartCardReader1: " + mSmartCardReader2, Color.Empty);
                        mSmartCard2.StartCardEvents(mSmartCardReader2, ConnectedUser);
                        mSmartCard2.OnCardInserted += CardInserted2;
                        if (ClientSettings.ChipSmartcardCheckin == Conversions.ToDouble("2"))
                            mSmartCard2.OnCardRemoved += CardRemoved;
                    }
                    catch (Exception ex)
                    {
                        ProjectData.SetProjectError(ex);
                        mSmartCard2 = null;
                        ProjectData.ClearProjectError();
                    }
                }
            }
            else
            {
                mSmartCard1 = null;
                mSmartCard2 = null;
            }
        }
        catch (Exception ex)
        {
            ProjectData.SetProjectError(ex);
            mSmartCard1 = null;
            mSmartCard2 = null;
            ProjectData.ClearProjectError();
        }
    }

    private void CheckSmartCard(int aSmartcardReader)
    {
        AddDebugLog("CheckSmartCard: " + aSmartcardReader, Color.Empty);
        if (ClientSettings.ChipSmartcardCheckin > 0)
            if (ReadSmartcard(aSmartcardReader))
                return;

        if (aSmartcardReader == 1 &&
            (mSmartCardReader1.Contains("122") || mSmartCardReader1.Contains("128") || mSmartCardReader1.Contains("125")))
            ReadMifareViaApdu(aSmartcardReader);
        else if (aSmartcardReader == 2 &&
                 (mSmartCardReader2.Contains("122") || mSmartCardReader2.Contains("128") || mSmartCardReader2.Contains("125")))
            ReadMifareViaApdu(aSmartcardReader);
    }

    private void ReadMifareViaApdu(int aSmartcardReader)
    {
        uint lRet;
        uint hCardHandle = 0;
        uint lpdwAP = 0;
        string reader;
        if (aSmartcardReader == 1)
            reader = mSmartCardReader1;
        else
            reader = mSmartCardReader2;

        lRet = ValvozoSCardI2C.SCardEstablishContext(0, 0, 0, ref lpdwAP);
        if (lRet != 0) return;
        try
        {
            uint activeProtocol = 0;
            lRet = ValvozoSCardI2C.SCardConnect(lpdwAP, ref reader, 2, 2, ref hCardHandle, ref activeProtocol);
            if (lRet != 0) return;

            var cchReaderLen = (uint)reader.Length;
            uint lpdwState = 34;
            uint cbAtrLen = 33;
            var pbAtr = new byte[cbAtrLen + 1];
            string szReader = null;
            lRet = ValvozoSCardI2C.SCardStatus(hCardHandle, ref szReader, ref cchReaderLen, ref lpdwState, ref activeProtocol,
                ref pbAtr[Information.LBound(pbAtr, 1)], ref cbAtrLen);
            if (lRet == 0U)
            {
                var mifareSerial = TransmitAPDU(hCardHandle);
                if (mifareSerial.Length > 0 && mifareSerial.Trim() != "6300") CheckIn(mifareSerial, true, true, true);
            }
        }
        finally
        {
            // The card handle and the context of this read are released again.
            if (hCardHandle != 0) ValvozoSCardI2C.SCardDisconnect(hCardHandle, 0);
            ValvozoSCardI2C.SCardReleaseContext(lpdwAP);
        }
    }

    private string TransmitAPDU(uint hCard)
    {
        SCARD_IO_REQUEST RecvPci = default, SendPci = default;
        var SendBuffer = new byte[261];
        int SendLen;
        var RecvBuffer = new byte[258];
        SendPci.dwProtocol = 2;
        SendPci.cbPciLength = Strings.Len(SendPci);
        RecvPci.dwProtocol = 2;
        RecvPci.cbPciLength = Strings.Len(RecvPci);
        var RecvLen = 255;
        SendLen = 5;
        SendBuffer[0] = 0xFF;
        SendBuffer[1] = 0xCA;
        SendBuffer[2] = 0x00;
        SendBuffer[3] = 0x00;
        SendBuffer[4] = 0x00;
        var recvLength = (uint)RecvLen;
        var lRet = ValvozoSCardI2C.SCardTransmit(hCard, ref SendPci, ref SendBuffer[0], (uint)SendLen, ref RecvPci,
            ref RecvBuffer[0], ref recvLength);
        RecvLen = (int)recvLength;

        string RecvBufferString;
        RecvBufferString = "";
        var lastIndex = RecvLen - 1;
        for (var i = 0; i <= lastIndex; i++)
        {
            var TextString = Conversion.Hex(RecvBuffer[i]);
            if (TextString.Length == 1) TextString = "0" + TextString;
            RecvBufferString = RecvBufferString + TextString;
        }

        RecvBufferString = RecvBufferString.Substring(0, RecvBufferString.Length - 4);
        return RecvBufferString;
    }

    private bool ReadSmartcard(int aSmartcardReader)
    {
        uint lRet;
        var pbAtrLenMax = 19L;
        var Atr = new byte[(int)pbAtrLenMax + 1];
        uint DataLength = 1307956;
        uint Chip = 0;
        const uint scope = 0;
        const uint database = 0;
        const uint reserved = 0;
        uint context = 0;
        uint activeProtocol = 0;
        string reader;
        int? MemberId;
        lRet = ValvozoSCardI2C.SCardEstablishContext(scope, database, reserved,
            ref context); // Establish the resource manager context
        if (aSmartcardReader == 1)
            reader = mSmartCardReader1;
        else
            reader = mSmartCardReader2;
        lRet = ValvozoSCardI2C.SCardConnect(context, ref reader, 2, 1, ref Chip, ref activeProtocol);
        lRet = ValvozoSCardI2C.SCardI2CInit(Chip, ref DataLength, 17);
        lRet = ValvozoSCardI2C.SCardI2CReadData(Chip, ref Atr[Information.LBound(Atr, 1)], (uint)pbAtrLenMax,
            2028, (uint)pbAtrLenMax);
        // The card handle and the context are released once the data is read.
        ValvozoSCardI2C.SCardDisconnect(Chip, 0);
        ValvozoSCardI2C.SCardReleaseContext(context);
        var SerialNo = string.Empty;
        if (ClientSettings.ChipSmartcardCheckin == 2)
            SerialNo = Conversions.ToString(BitConverter.ToUInt16(Atr, 10));
        else
            foreach (var Chr in Atr)
                if (Chr > 0)
                    SerialNo = SerialNo + Conversions.ToString(Strings.Chr(Chr));

        if (SerialNo == string.Empty)
            return false;

        MemberId = (int?)ConnectedUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode(SerialNo);
        if (MemberId != null)
        {
            CheckInEmployee(Conversions.ToString(MemberId.Value));
            return true;
        }

        MemberId = ConnectedUser.TableAdapters.MemberTableAdapter.GetMemberIdByBarcode(SerialNo);
        if (MemberId != null) CheckIn(SerialNo, true, true, true);
        return true;
    }

    private void txtMemberId_TextChanged(object sender, EventArgs e)
    {
        if (txtMemberId.Text.Length == 0)
        {
            txtMemberId.PasswordChar = '\0';
            txtMemberId.UseSystemPasswordChar = false;
        }
        else
        {
            if (CurrentEmployee == null) // lock screen check
            {
                txtMemberId.PasswordChar = 'X';
            }
            else
            {
                var Mid = txtMemberId.Text.Substring(0, 1);
                double numValue = 0;
                if (string.Compare(Mid, "0") == 0 || !IsNum(Mid, ref numValue))
                    // member id must be greater then 0 and no text is allowed
                    txtMemberId.PasswordChar = 'X';
                else
                {
                    txtMemberId.PasswordChar = '\0';
                    txtMemberId.UseSystemPasswordChar = false;
                }
            }
        }
    }

    private void btnRemove_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow row in DataGridViewSale.SelectedRows)
        {
            if (Operators.ConditionalCompareObjectGreater(row.Cells[timer_item_id.Name].Value, 0, false))
            {
                var Item = new PosItem(ConnectedUser, Conversions.ToInteger(row.Cells[timer_item_id.Name].Value));
                MessageForm confirmMessage;
                var dialogResult = default(DialogResult);
                confirmMessage = new MessageForm(Translate("lblContinueTimer", Item.Description));
                dialogResult = confirmMessage.ShowDialog();
                confirmMessage.Dispose();
                if (dialogResult == DialogResult.OK)
                {
                    Item.ReStartTimer();
                    BarLayoutCtrl1.RefreshFromDB(Item.Id);
                }
            }

            DataGridViewSale.Rows.Remove(row);
        }

        if (DataGridViewSale.Rows.Count > 0) DataGridViewSale.Rows[0].Selected = true;
        CalculateTotal();
    }

    private void btnChangeQuantity_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow row in DataGridViewSale.SelectedRows)
            if (Operators.ConditionalCompareObjectEqual(row.Cells[is_coupon.Name].Value, false, false))
            {
                var button = (Button)sender;
                var quantityText = button.Name.Substring(3); // Extract quantity
                var Quantity = Conversions.ToInteger(row.Cells[quantity.Name].Value);
                if (DateAndTime.Now.Subtract(mLastbtnChangeQuantity_Click).TotalSeconds < 2 &&
                    DateAndTime.Now.Subtract(mLastbtnChangeQuantity_Click).TotalSeconds >
                    0) // check impulse changes user to long to make setering
                    quantityText = Quantity + quantityText;

                if (quantityText.Length > 4) return;
                if (string.Compare(quantityText, "0") == 0) return;

                mLastbtnChangeQuantity_Click = DateAndTime.Now;
                var Price = Conversions.ToDecimal(row.Cells[price.Name].Value);
                var BeforeDiscount = Conversions.ToDecimal(row.Cells[before_discount.Name].Value);
                row.Cells[quantity.Name].Value = Conversions.ToInteger(quantityText);
                row.Cells[price.Name].Value = ConnectedUser.RoundMoney(decimal.Multiply(decimal.Divide(Price, Quantity),
                    Conversions.ToInteger(quantityText)));
                if (row.Cells[before_discount.Name].Value == null)
                    row.Cells[before_discount.Name].Value = null;
                else
                    row.Cells[before_discount.Name].Value =
                        ConnectedUser.RoundMoney(decimal.Multiply(decimal.Divide(BeforeDiscount, Quantity),
                            Conversions.ToInteger(quantityText)));
            }

        CalculateTotal();
        mLastActionTimeStamp = DateAndTime.Now;
    }

    private void ResizeQuantityButtons()
    {
        var rowHeight = (int)Math.Round(Panel1.Height / 11.0d);

        btnRemove.Height = rowHeight;

        btn1.Top = rowHeight + 1;
        btn1.Height = rowHeight;

        btn2.Top = rowHeight * 2 + 2;
        btn2.Height = rowHeight;

        btn3.Top = rowHeight * 3 + 3;
        btn3.Height = rowHeight;

        btn4.Top = rowHeight * 4 + 4;
        btn4.Height = rowHeight;

        btn5.Top = rowHeight * 5 + 5;
        btn5.Height = rowHeight;

        btn6.Top = rowHeight * 6 + 6;
        btn6.Height = rowHeight;

        btn7.Top = rowHeight * 7 + 7;
        btn7.Height = rowHeight;

        btn8.Top = rowHeight * 8 + 8;
        btn8.Height = rowHeight;

        btn9.Top = rowHeight * 9 + 9;
        btn9.Height = rowHeight;

        btn0.Top = rowHeight * 10 + 10;
        btn0.Height = Panel1.Height - btn0.Top;
    }

    private void Main_Resize(object sender, EventArgs e)
    {
        ResizeQuantityButtons();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        bool functionReturnValue = default;
        var adminModeChar = Strings.Asc(GetParameterValue("admin_mode_char"));
        if (keyData == (Keys.L | Keys.Shift | Keys.Control))
        {
            // Lock/unlock screen
            LockApplication();
        }
        else if ((int)keyData == (adminModeChar | (int)Keys.Control | (int)Keys.Shift))
        {
            // Admin mode 
            CheckInEmployee(Conversions.ToString(1));
        }
        else if (keyData == (Keys.E | Keys.Shift | Keys.Control))
        {
            Close();
        }
        else if (keyData == (Keys.D | Keys.Shift | Keys.Control))
        {
            // Debug mode on/off
            if (ClientSettings.DebugMode == DebugModeType.On)
                ClientSettings.DebugMode = DebugModeType.Off;
            else if (ClientSettings.DebugMode == DebugModeType.Off)
                ClientSettings.DebugMode = DebugModeType.On;
            if (ClientSettings.DebugMode == DebugModeType.On)
            {
                AddDebugLog("", Color.Empty);
            }
            else
            {
                var lastFormIndex = MyProject.Application.OpenForms.Count - 1;
                for (var i = lastFormIndex; i >= 0; i += -1)
                    if (string.Compare(MyProject.Application.OpenForms[i].Name, "DebugForm") == 0)
                        MyProject.Application.OpenForms[i].Close();
            }
        }
        else if (keyData == (Keys.U | Keys.Shift | Keys.Control))
        {
            SetInformation("Club Upgrader started...");
            AddDebugLog(ConnectedUser.UpgradeTorveNoClients(Application.StartupPath,
                ConnectedUser.ClientEdition.BarTender), Color.Empty);
        }

        return functionReturnValue;
    }

    private void DataGridViewSale_SelectionChanged(object sender, EventArgs e)
    {
        mLastbtnChangeQuantity_Click = DateAndTime.Today;
    }

    private void lblDiscount_Click(object sender, EventArgs e)
    {
        if (DataGridViewSale.SelectedRows.Count == 0) return;
        mLastActionTimeStamp = DateAndTime.Now;
        var Row = DataGridViewSale.SelectedRows[0];
        if (Operators.ConditionalCompareObjectEqual(Row.Cells[is_coupon.Name].Value, true, false)) return;
        var Discount = 0;
        double numValue = 0;
        if (IsNum(RuntimeHelpers.GetObjectValue(Row.Cells[discount.Name].Value), ref numValue))
            Discount = Conversions.ToInteger(Row.Cells[discount.Name].Value);
        var DiscountForm = new DiscountForm(new decimal(Discount));
        var dialogResult = DiscountForm.ShowDialog();
        if (dialogResult == DialogResult.OK)
        {
            if (DiscountForm.mAll)
            {
                foreach (DataGridViewRow Row1 in DataGridViewSale.Rows)
                    if (Operators.ConditionalCompareObjectEqual(Row1.Cells[is_coupon.Name].Value, false, false))
                    {
                        numValue = 0;
                        if (!IsNum(RuntimeHelpers.GetObjectValue(Row1.Cells[before_discount.Name].Value), ref numValue))
                            Row1.Cells[before_discount.Name].Value =
                                ConnectedUser.RoundMoney(
                                    Conversions.ToDecimal(Row1.Cells[price.Name].Value)); // backup price before discount
                        Row1.Cells[discount.Name].Value = DiscountForm.mDiscount;
                        Row1.Cells[price.Name].Value = ConnectedUser.RoundMoney(Conversions.ToDecimal(Operators
                            .SubtractObject(Row1.Cells[before_discount.Name].Value, Operators.DivideObject(
                                Operators.MultiplyObject(Row1.Cells[before_discount.Name].Value,
                                    DiscountForm.mDiscount), 100))));
                    }
            }
            else
            {
                if (Operators.ConditionalCompareObjectEqual(Row.Cells[is_coupon.Name].Value, false, false))
                {
                    numValue = 0;
                    if (!IsNum(RuntimeHelpers.GetObjectValue(Row.Cells[before_discount.Name].Value), ref numValue))
                        Row.Cells[before_discount.Name].Value =
                            RuntimeHelpers.GetObjectValue(Row.Cells[price.Name].Value); // backup price before discount
                    Row.Cells[discount.Name].Value = DiscountForm.mDiscount;
                    Row.Cells[price.Name].Value = ConnectedUser.RoundMoney(Conversions.ToDecimal(Operators
                        .SubtractObject(Row.Cells[before_discount.Name].Value, Operators.DivideObject(
                            Operators.MultiplyObject(Row.Cells[before_discount.Name].Value,
                                DiscountForm.mDiscount), 100))));
                }
            }
        }

        DiscountForm.Dispose();
        CalculateTotal();
    }
}
