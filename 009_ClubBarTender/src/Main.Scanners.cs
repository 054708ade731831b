/*
 * Turns input from scanners and fingerprint readers into member, employee, coupon and item
 * actions, and handles several toolbar buttons of the main bar form. Serial card or barcode
 * readers and a USB MiFare reader polled by a timer and background worker each build a text code
 * and marshal it onto the UI thread into UpdateProgress. UpdateProgress first tries the barcodes
 * of sellable items, then passes the code to UpdateProg, which tries an open coupon form, an
 * employee barcode, a coupon and finally a member check-in. Fingerprint images from the GrFingerX
 * control or from SecuGen devices both reach AxGrFingerXCtrl1_ImageAcquired, which matches
 * employee templates before member templates. Shared fields carry partial barcodes between serial
 * events, the last MiFare code read, and the SecuGen manager with its image size, which
 * EnumerateSecugenDevices must set before GetImageSecugenFDU03orFDU04 runs.
 */
using ClubBarTender;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace ClubBarTender
{
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        /// <summary>
        /// Last stage for a scanned code that matched no item barcode. The code is tried, in order,
        /// as a note for an open coupon form, an employee barcode, a coupon, and a member check-in;
        /// the first that applies wins.
        /// </summary>
        private void UpdateProg(string aMessage)
        {
            this.AddDebugLog(string.Format("UpdateProg: {0}", aMessage));
            // While a coupon form is open, every scan goes into its note box and nothing else
            // happens, not even bringing the window to the front.
            foreach (Form form in My.MyProject.Application.OpenForms)
            {
                if (form is CouponUseForm)
                {
                    CouponUseForm xForm = (CouponUseForm)form;
                    xForm.txtNote.Text = aMessage;
                    return;
                }
            }
            // Trimmed here because serial and MiFare codes can reach this point with surrounding
            // whitespace; a non-null id means the code belongs to an employee.
            int? xEmpID = this.ConnectedUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode(aMessage.Trim());
            if (xEmpID != null)
            {
                CheckInEmployee(xEmpID.Value.ToString());
            }
            else
            {
                try
                {
                    // Building the coupon throws when the code is not a valid coupon, and that
                    // exception is the signal to fall back to a member check-in in the catch
                    // block.
                    Drabezo.TorveNo.BusinessLayer.Coupon xCoupon = new Drabezo.TorveNo.BusinessLayer.Coupon(this.ConnectedUser, aMessage);
                    UseCoupon(xCoupon);
                    // A used coupon returns at once, so only the employee and member check-in
                    // paths reach the window activation below.
                    return;
                }
                catch (Exception ex)
                {
                    this.CheckIn(aMessage.Trim(), true, true, true);
                }
            }

            try
            {
                // Brings this application to the foreground after a check-in, since scans can
                // arrive while another window has focus; any failure there is ignored.
                Process currentProcess = Process.GetCurrentProcess();
                if (currentProcess.Id > 0)
                    Interaction.AppActivate(currentProcess.Id);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads one framed code from a serial card reader character by character. A zero
        /// character, which includes the case where ReadChar throws and lTheChar stays 0, ends the
        /// handler without sending anything. STX (2) marks the frame as a smart card, LF is
        /// skipped, CR completes the code, and any other character above 10 is appended.
        /// </summary>
        private void mComPort_DataReceived_Mifare(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort mTheComPort;

            mTheComPort = (SerialPort)sender;

            string lAddress = string.Empty;
            bool lSmartCard = false;

            while (true)
            {
                int lTheChar = 0;
                try
                {
                    lTheChar = mTheComPort.ReadChar();
                }
                catch (Exception ex)
                {

                }
                if (lTheChar == 0)
                    return;
                // STX is only a flag and is never appended, because the append branch below takes
                // only values above 10.
                if (lTheChar == 2)
                    lSmartCard = true;
                if (lTheChar == 10)
                {
                }
                else if (lTheChar == 13)
                {
                    var lAddress1 = lAddress;
                    // Question marks are removed from every code, whether or not it came from a
                    // smart card.
                    lAddress1 = lAddress1.Replace("?", string.Empty);

                    if (lSmartCard)
                    {
                        // For smart cards only uppercase hex digits survive, so lowercase letters,
                        // spaces and other separators are dropped before the length checks below.
                        var lValid = "0123456789ABCDEF";
                        char[] lOnderwerp = lAddress1.ToCharArray();
                        lAddress1 = string.Empty;
                        foreach (char lChar in lOnderwerp)
                        {
                            if (!(lValid.IndexOf(lChar) == -1))
                                lAddress1 += Conversions.ToString(lChar);
                        }
                    }

                    // An 8-digit smart card id is reversed byte by byte, two hex digits at a time;
                    // for example "A1B2C3D4" becomes "D4C3B2A1". Codes of other lengths pass
                    // through unchanged.
                    if (lAddress1.Length == 8 & lSmartCard == true)
                    {
                        StringBuilder lInvert = new StringBuilder(lAddress1.Substring(6));
                        lInvert.Append(lAddress1.Substring(4, 2));
                        lInvert.Append(lAddress1.Substring(2, 2));
                        lInvert.Append(lAddress1.Substring(0, 2));
                        lAddress1 = lInvert.ToString();
                    }
                    else if (lAddress1.Length == 14 & lSmartCard == true)
                    {
                        // The 14-digit case (7 bytes) is handled the same way: "01020304050607"
                        // becomes "07060504030201".
                        StringBuilder lInvert = new StringBuilder(lAddress1.Substring(12));
                        lInvert.Append(lAddress1.Substring(10, 2));
                        lInvert.Append(lAddress1.Substring(8, 2));
                        lInvert.Append(lAddress1.Substring(6, 2));
                        lInvert.Append(lAddress1.Substring(4, 2));
                        lInvert.Append(lAddress1.Substring(2, 2));
                        lInvert.Append(lAddress1.Substring(0, 2));
                        lAddress1 = lInvert.ToString();
                    }
                    object[] lValues = { lAddress1.Trim() };
                    // SerialPort raises DataReceived on a worker thread, so the code goes through
                    // Invoke to run UpdateProgress on the UI thread; Invoke waits until the UI
                    // thread has handled it.
                    this.Invoke(new UpdateProgressDelegate(UpdateProgress), lValues);
                    lAddress = string.Empty;
                    // Only one code is handled per event; later characters stay in the port buffer
                    // for the next DataReceived event.
                    break;
                }
                else if (lTheChar > 10)
                    lAddress += Conversions.ToString(Strings.Chr(lTheChar));
            }
        }

        /// <summary>
        /// Barcode-scanner variant that reads whatever the port has buffered and adds it to
        /// mBarcodeOngoing. That field keeps a partial barcode between events, so a code split over
        /// several events is put back together. The end-of-line character comes from
        /// ClientSettings.BarcodeEndLineChar, and only characters above 13 are stored.
        /// </summary>
        private void mComPort_DataReceived_BarcodeOnly(object sender, SerialDataReceivedEventArgs e)
        {
            string lAddress = string.Empty;
            bool lSmartCard = false;

            SerialPort mTheComPort;
            mTheComPort = (SerialPort)sender;

            string rawChar = mTheComPort.ReadExisting();
            AddDebugLog("Incoming = char ID: <" + rawChar + ">, mBarcodeOngoing = <" + mBarcodeOngoing + ">");
            foreach (var lChar in rawChar.ToCharArray())
            {
                AddDebugLog("Incoming: Asc(lChar) = <" + Microsoft.VisualBasic.Strings.Asc(lChar) + ">, mBarcodeOngoing = <" + mBarcodeOngoing + ">, length = " + (mBarcodeOngoing.Trim().Length).ToString());

                if (Microsoft.VisualBasic.Strings.Asc(lChar) == ClientSettings.BarcodeEndLineChar)
                {
                    if (ClientSettings.BarcodeIgnoreChar.Length > 0)
                        mBarcodeOngoing = mBarcodeOngoing.Replace(ClientSettings.BarcodeIgnoreChar, "");  // Remove additional character

                    // lSmartCard is set only when the configured end character is ETX (3), so the
                    // byte reversal below runs only for readers set up that way.
                    if (Strings.Asc(lChar) == 3)
                        lSmartCard = true;
                    // The length is checked on the trimmed text but the substrings come from the
                    // untrimmed text. With 8 characters, "A1B2C3D4" becomes "D4C3B2A1".
                    if (mBarcodeOngoing.Trim().Length == 8 & lSmartCard == true)
                    {
                        StringBuilder lInvert = new StringBuilder(mBarcodeOngoing.Substring(6));
                        lInvert.Append(mBarcodeOngoing.Substring(4, 2));
                        lInvert.Append(mBarcodeOngoing.Substring(2, 2));
                        lInvert.Append(mBarcodeOngoing.Substring(0, 2));
                        mBarcodeOngoing = lInvert.ToString().Trim();
                    }
                    else if (mBarcodeOngoing.Trim().Length == 14 & lSmartCard == true)
                    {
                        // The 14-character case reverses 7 two-digit pairs, for example
                        // "01020304050607" to "07060504030201".
                        StringBuilder lInvert = new StringBuilder(mBarcodeOngoing.Substring(12));
                        lInvert.Append(mBarcodeOngoing.Substring(10, 2));
                        lInvert.Append(mBarcodeOngoing.Substring(8, 2));
                        lInvert.Append(mBarcodeOngoing.Substring(6, 2));
                        lInvert.Append(mBarcodeOngoing.Substring(4, 2));
                        lInvert.Append(mBarcodeOngoing.Substring(2, 2));
                        lInvert.Append(mBarcodeOngoing.Substring(0, 2));
                        mBarcodeOngoing = lInvert.ToString();
                    }
                    object[] lValues = { mBarcodeOngoing.Trim() };
                    this.Invoke(new UpdateProgressDelegate(UpdateProgress), lValues);
                    // The buffer is cleared only after the synchronous Invoke has returned, so the
                    // next barcode starts from an empty buffer.
                    mBarcodeOngoing = string.Empty;
                }
                else if (Microsoft.VisualBasic.Strings.Asc(lChar) > 13)
                    mBarcodeOngoing += Conversions.ToString(lChar);
            }
        }

        /// <summary>
        /// Each tick starts one MiFare read on the background worker, and skips the tick while the
        /// previous read is still running, so reads never overlap.
        /// </summary>
        private void TimerMiFare_Tick(object sender, EventArgs e)
        {
            if (!BackgroundWorker1.IsBusy)
                BackgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Capture starts on a fingerprint sensor as soon as it is plugged in; captured images
        /// arrive in AxGrFingerXCtrl1_ImageAcquired.
        /// </summary>
        private void AxGrFingerXCtrl1_SensorPlug(object sender, AxGrFingerXLib._IGrFingerXCtrlEvents_SensorPlugEvent e)
        {
            AxGrFingerXCtrl1.CapStartCapture(e.idSensor);
        }

        private void AxGrFingerXCtrl1_SensorUnplug(object sender, AxGrFingerXLib._IGrFingerXCtrlEvents_SensorUnplugEvent e)
        {
            AxGrFingerXCtrl1.CapStopCapture(e.idSensor);
        }

        /// <summary>
        /// Opens the USB MiFare reader only when ComPortBar is exactly "USB", using a binary,
        /// case-sensitive comparison. A negative handle means the open failed, and polling is then
        /// never started.
        /// </summary>
        void ConnectMiFare()
        {
            if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(ClientSettings.ComPortBar, "USB", false) == 0)
            {
                AddDebugLog("ConnectMiFare: " + ClientSettings.ComPortBar);
                mMiFareHandle = ACR120.ACR120_Open(ACR120.UPORTS.ACR120_USB1);
                if (!(mMiFareHandle < 0))
                    TimerMiFare.Start();
            }
            else
            {
                AddDebugLog("ConnectMiFare: ComPortBar not set to USB");
            }
        }

        /// <summary>
        /// One polling cycle of the MiFare reader, run on the background worker thread. The card id
        /// is turned into hex and sent to UpdateProgress only when it differs from lLastScanned, so
        /// a card left on the reader is handled once.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            byte[] tagAN = new byte[4];
            string p_strTagAN = string.Empty;
            int intIndex;
            byte[] lNumBytes = new byte[11];
            byte bytLen = 0;
            byte[] atq = new byte[51];
            int intRet = ACR120.ACR120_Select(mMiFareHandle, ref atq[0], ref bytLen, ref lNumBytes[0]);
            // A failed select, usually because no card is present, clears lLastScanned so the same
            // card is accepted again after it is taken off and put back.
            if (intRet < 0)
                lLastScanned = string.Empty;
            else
            {
                // When the first atq byte is 0x04 or 0x05, exactly 7 id bytes are read, giving 14
                // hex characters; otherwise bytLen bytes are used.
                if (atq[0] == 0x04 | atq[0] == 0x05)
                {
                    p_strTagAN = "";
                    var loopTo = 6;
                    for (intIndex = 0; intIndex <= loopTo; intIndex += 1)
                        p_strTagAN = p_strTagAN + ByteToHex(lNumBytes[intIndex]);
                }
                else
                {
                    p_strTagAN = "";
                    // The checked arithmetic throws if bytLen is 0 and the result does not fit;
                    // for bytLen 4 the loop reads bytes 0 to 3, giving 8 hex characters.
                    var loopTo1 = checked(bytLen - 1);
                    for (intIndex = 0; intIndex <= loopTo1; intIndex += 1)
                        p_strTagAN = p_strTagAN + ByteToHex(lNumBytes[intIndex]);
                }

                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(lLastScanned, p_strTagAN, false) != 0)
                {
                    lLastScanned = p_strTagAN;
                    object[] lValues = { p_strTagAN };
                    if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(p_strTagAN, "", false) != 0)
                        this.Invoke(new UpdateProgressDelegate(UpdateProgress), lValues);
                }
            }
        }

        /// <summary>
        /// Formats a number as uppercase hex, padding 0 to 15 to two digits; for example 11 gives
        /// "0B", 16 gives "10" and 255 gives "FF". Each byte therefore becomes exactly two
        /// characters, which keeps the MiFare ids at a fixed length. The listed cases from 26 to
        /// 250 return the same text that Conversion.Hex gives for them.
        /// </summary>
        public string ByteToHex(int aNumeric)
        {
            string functionReturnValue = null;
            switch (aNumeric)
            {
                case 0:
                    {
                        functionReturnValue = "00";
                        break;
                    }

                case 1:
                    {
                        functionReturnValue = "01";
                        break;
                    }

                case 2:
                    {
                        functionReturnValue = "02";
                        break;
                    }

                case 3:
                    {
                        functionReturnValue = "03";
                        break;
                    }

                case 4:
                    {
                        functionReturnValue = "04";
                        break;
                    }

                case 5:
                    {
                        functionReturnValue = "05";
                        break;
                    }

                case 6:
                    {
                        functionReturnValue = "06";
                        break;
                    }

                case 7:
                    {
                        functionReturnValue = "07";
                        break;
                    }

                case 8:
                    {
                        functionReturnValue = "08";
                        break;
                    }

                case 9:
                    {
                        functionReturnValue = "09";
                        break;
                    }
                // single hex digit, padded with a leading zero
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                    {
                        functionReturnValue = "0" + Conversion.Hex(aNumeric);
                        break;
                    }

                case 26:
                    {
                        functionReturnValue = "1A";
                        break;
                    }

                case 42:
                    {
                        functionReturnValue = "2A";
                        break;
                    }

                case 58:
                    {
                        functionReturnValue = "3A";
                        break;
                    }

                case 74:
                    {
                        functionReturnValue = "4A";
                        break;
                    }

                case 90:
                    {
                        functionReturnValue = "5A";
                        break;
                    }

                case 106:
                    {
                        functionReturnValue = "6A";
                        break;
                    }

                case 122:
                    {
                        functionReturnValue = "7A";
                        break;
                    }

                case 138:
                    {
                        functionReturnValue = "8A";
                        break;
                    }

                case 154:
                    {
                        functionReturnValue = "9A";
                        break;
                    }

                case 170:
                    {
                        functionReturnValue = "AA";
                        break;
                    }

                case 186:
                    {
                        functionReturnValue = "BA";
                        break;
                    }

                case 202:
                    {
                        functionReturnValue = "CA";
                        break;
                    }

                case 218:
                    {
                        functionReturnValue = "DA";
                        break;
                    }

                case 234:
                    {
                        functionReturnValue = "EA";
                        break;
                    }

                case 250:
                    {
                        functionReturnValue = "FA";
                        break;
                    }

                default:
                    {
                        // the hex representation of any other value
                        functionReturnValue = Conversion.Hex(aNumeric);
                        break;
                    }
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Entry point for every scanned code, on the UI thread. The code is compared without
        /// regard to case or surrounding spaces against the barcodes of sellable items; the first
        /// match is added to the sale, and only when nothing matches does the code go to
        /// UpdateProg.
        /// </summary>
        private void UpdateProgress(string aMessage)
        {
            this.AddDebugLog("UpdateProgress: " + aMessage);
            bool Found = false;
            foreach (Drabezo.TorveNo.BusinessLayer.PosItem xPosItem in this.BarLayoutCtrl1.mListOfPosItemsWithbarcode)
            {
                if (xPosItem.Barcode.ToUpper().Trim() == aMessage.ToUpper().Trim())
                {
                    this.BarLayoutCtrl1_AddItem(xPosItem);
                    this.AddDebugLog("barcode ok for " + xPosItem.Description);
                    Found = true;
                    break;
                }
            }
            if (!Found)
            {
                this.AddDebugLog("barcode <" + aMessage + "> not found for article");
                this.UpdateProg(aMessage);
            }
        }

        /// <summary>
        /// Opens the credit dialog for the current member, but only when the database connection
        /// works and both a member and an employee are set. MainTimer is stopped for the time the
        /// modal dialog is open and restarted afterwards; the early returns happen before it is
        /// stopped.
        /// </summary>
        private void btnAddCredit_Click(object sender, System.EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            this.mLastActionTimeStamp = DateAndTime.Now;
            if (this.mMember == null || this.CurrentEmployee == null)
                return;
            this.CloseChooseSubItemsForms();
            this.MainTimer.Stop();
            CreditForm lCreditForm = new CreditForm();
            System.Windows.Forms.DialogResult lResult = lCreditForm.ShowDialog();
            lCreditForm.Dispose();
            if (lResult == System.Windows.Forms.DialogResult.OK)
            {
                // The status text is taken from txtLastTx before the member and credit displays
                // are refreshed, then shown again through SetInformation.
                string xStatusBarText = string.Format("{0} [{1}]", this.txtLastTx.Text, DateAndTime.Now.ToShortTimeString());
                this.SetMemberDefault();
                this.SetCredit();
                this.BarLayoutCtrl1.RefreshToday();
                this.SetInformation(xStatusBarText);
            }

            this.MainTimer.Start();
        }

        /// <summary>
        /// Runs the check-in for the typed member id, then resets the field's password masking
        /// settings.
        /// </summary>
        private void btnCheckIn_Click(object sender, EventArgs e)
        {
            this.DoCheckinTxtMemberId();
            this.CloseChooseSubItemsForms();
            this.txtMemberId.PasswordChar = Conversions.ToChar("");
            this.txtMemberId.UseSystemPasswordChar = false;
            this.mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Handles the text in txtMemberId. A matching item barcode adds that item, but the text is
        /// still sent to CheckIn afterwards whether or not an item matched. The
        /// bar_checkin_barcode_only parameter set to "1" changes only the second flag passed to
        /// CheckIn. Focus always returns to the field, even when it was empty.
        /// </summary>
        private void DoCheckinTxtMemberId()
        {
            if (this.txtMemberId.Text.Length > 0)
            {
                foreach (Drabezo.TorveNo.BusinessLayer.PosItem xPosItem in this.BarLayoutCtrl1.mListOfPosItemsWithbarcode)
                {
                    if (xPosItem.Barcode.ToUpper().Trim() == this.txtMemberId.Text.ToUpper().Trim())
                    {
                        this.BarLayoutCtrl1_AddItem(xPosItem);
                        this.AddDebugLog("barcode ok for " + xPosItem.Description);
                        break;
                    }
                }

                if (Operators.CompareString(this.GetParameterValue("bar_checkin_barcode_only"), "1", false) == 0)
                {
                    CheckIn(this.txtMemberId.Text, true, true, true);
                }
                else
                {
                    CheckIn(this.txtMemberId.Text, true, false, true);
                }
            }
            this.txtMemberId.Focus();
        }

        /// <summary>
        /// Shows today's check-in list as a modal dialog after the connection test passes.
        /// </summary>
        private void BtnShowCheckInToday_Click(object sender, System.EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            this.CloseChooseSubItemsForms();
            CheckInTodayListForm xForm = new CheckInTodayListForm();
            xForm.ShowDialog();
            xForm.Dispose();
        }

        /// <summary>
        /// Switches between a borderless maximized window with the taskbar hidden and a sizable
        /// normal window with the taskbar shown. Afterwards the left toolstrip is enabled only
        /// while an employee is logged in, and the quantity buttons are resized for the new window
        /// size.
        /// </summary>
        private void btnResetWindow_Click(object sender, EventArgs e)
        {
            this.CloseChooseSubItemsForms();
            if (this.WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
                HideTheTaskBar(true);
                this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            }
            else
            {
                this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
                HideTheTaskBar(false);
                this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            }
            this.BarLayoutCtrl1.LeftToolstrip.Enabled = this.CurrentEmployee != null;
            ResizeQuantityButtons();
        }
        /// <summary>
        /// Sets up the GrFingerX fingerprint engine when both the finger_print_bar parameter is "1"
        /// and the client's FingerPrintBar setting is on. An existing window whose title is built
        /// from the club description stops the setup early. The control is created, the engine and
        /// capture are initialized, each negative result is shown as a message, and on success the
        /// fingerprint templates are loaded and SecuGen devices are enumerated.
        /// </summary>
        public void ConnectFingerPrint()
        {
            if (Operators.CompareString(this.GetParameterValue("finger_print_bar"), "1", false) != 0 || !ClientSettings.FingerPrintBar)
                return;
            AddDebugLog("ConnectFingerPrint");
            int hLen, ret;
            string p_string = null;
            string lWindowName = string.Format("TorveNo {0}", this.Club.Description);
            hLen = FindWindow(ref p_string, ref lWindowName);
            if (hLen != 0)
                return;
            this.AxGrFingerXCtrl1 = new AxGrFingerXLib.AxGrFingerXCtrl();
            AxGrFingerXCtrl1.CreateControl();
            // A negative result means the engine did not start; each known code gets its own
            // message and any other code is shown as a number.
            ret = AxGrFingerXCtrl1.Initialize();
            if (ret < 0)
            {
                switch (ret)
                {
                    case (-1):
                        {
                            MessageBox.Show("Finger Print Recognition engine: Initialization failed.", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case (-2):
                        {
                            MessageBox.Show("Finger Print Recognition engine isn't initialized.", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case (-3):
                        {
                            MessageBox.Show("Finger Print Recognition engine couldn't read the license file", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case (-4):
                        {
                            MessageBox.Show("Finger Print Recognition engine: No valid license found.", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case (-5):
                        {
                            MessageBox.Show("Finger Print Recognition engine: A null parameter was supplied.", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case (-6):
                        {
                            MessageBox.Show("Finger Print Recognition engine: Unexpected failure.", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case (-7):
                        {
                            MessageBox.Show("Finger Print Recognition engine: Memory allocation failure.", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case (-8):
                        {
                            MessageBox.Show("Finger Print Recognition engine: An incorrect parameter was supplied.", Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    default:
                        {
                            MessageBox.Show("Unable to inititialise Finger Print Recognition engine: " + ret.ToString(), Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }
                }
            }
            else
            {
                ret = AxGrFingerXCtrl1.CapInitialize();
                if (ret < 0)
                    MessageBox.Show(Conversions.ToString(ret), Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                else
                {
                    // The template manager is created only after both initializations succeed;
                    // AxGrFingerXCtrl1_ImageAcquired and CheckAddNewPrints depend on mFingerPrints
                    // being set.
                    mFingerPrints = new Drabezo.TorveNo.BusinessLayer.FingerPrintManager(this.ConnectedUser, this.ConnectedUser.CurrentClub.Id);
                    EnumerateSecugenDevices();
                }
            }
        }
        /// <summary>
        /// Identifies a captured fingerprint. The image is turned into a template in a 10000-byte
        /// buffer, and lSize then holds the real template length, so it is copied into an array of
        /// exactly that size before IdentifyPrepare. Employee templates are checked first, then
        /// member templates; the first match checks that person in.
        /// </summary>
        private void AxGrFingerXCtrl1_ImageAcquired(object sender, AxGrFingerXLib._IGrFingerXCtrlEvents_ImageAcquiredEvent e)
        {
            Array lTemplate1 = Array.CreateInstance(typeof(byte), 10000);
            Array lTemplate2;
            int lSize = lTemplate1.Length;
            AxGrFingerXCtrl1.Extract(ref e.rawImage, e.width, e.height, e.res, ref lTemplate1, ref lSize, 0);
            lTemplate2 = Array.CreateInstance(typeof(byte), lSize);
            Array.Copy(lTemplate1, lTemplate2, lSize);
            int lRet = AxGrFingerXCtrl1.IdentifyPrepare(ref lTemplate2, 0);
            int lIsIdentified;
            int lScore = 0;
            Array lTemplate;
            foreach (Drabezo.TorveNo.DataLayer.DLEmployee.STEMPFINGERPRINTRow xDataRow in this.mFingerPrints.mFingerEmpPrints.Rows)
            {
                lTemplate = xDataRow.template;
                lIsIdentified = this.AxGrFingerXCtrl1.Identify(ref lTemplate, ref lScore, 0);
                if (lIsIdentified == 1)
                {
                    this.CheckInEmployee(xDataRow.emp_id.ToString());
                    return;
                }
            }
            // Before member matching, when bar_default_member_id is numeric and a different member
            // is already loaded on the bar, the scan is refused with an in-use message. This keeps
            // a fingerprint from replacing a member who is in the middle of a sale.
            string lDefaultMember = GetParameterValue("bar_default_member_id");
            double rslt = 0;
            if (IsNum(lDefaultMember, ref rslt))
                if (this.mMember != null)
                    if (this.mMember.MemberId != Conversions.ToInteger(GetParameterValue("bar_default_member_id")))
                    {
                        SetInformation(Translate("msgBarInUseFingerscan", this.mMember.FullName, "", ""));
                        return;
                    }

            System.DateTime lTime = DateAndTime.Now;
            foreach (Drabezo.TorveNo.DataLayer.DLMember.STMEMBERFINGERPRINTRow xDataRow in this.mFingerPrints.mFingerPrints.Rows)
            {
                lTemplate = xDataRow.template;
                lIsIdentified = this.AxGrFingerXCtrl1.Identify(ref lTemplate, ref lScore, 0);
                if (lIsIdentified == 1)
                {
                    this.CheckIn(xDataRow.member_id.ToString(), false, false, true);
                    return;
                }
            }

            // With no match, the templates are refreshed from the manager so prints enrolled since
            // the last load are found on the next scan, and a busy sound is played.
            CheckAddNewPrints();
            My.MyProject.Application.PlayWavResource(".\\sounds\\fingerscanbusy.wav");
        }

        /// <summary>
        /// Refreshes the fingerprint templates when the feature is on and the manager exists;
        /// errors are only logged so a failed refresh does not interrupt scanning.
        /// </summary>
        private void CheckAddNewPrints()
        {
            if (Operators.CompareString(this.GetParameterValue("finger_print_bar"), "1", false) != 0 | !ClientSettings.FingerPrintBar)
                return;
            if (this.mFingerPrints == null)
                return;
            try
            {
                this.mFingerPrints.CheckAddNewPrints();
            }
            catch (Exception ex)
            {
                this.AddDebugLog(ex);
            }
        }
        /// <summary>
        /// Turns the SecuGen LED off and closes the device; any error is shown to the user.
        /// </summary>
        private void CloseSecugenDevices()
        {
            try
            {
                if (Operators.CompareString(this.GetParameterValue("finger_print_bar"), "1", false) != 0 | !ClientSettings.FingerPrintBar)
                    return;
                if (this.mSecugenFingerPrintManager != null)
                {
                    int lRet;
                    lRet = mSecugenFingerPrintManager.SetLedOn(false);
                    lRet = mSecugenFingerPrintManager.CloseDevice();
                }
            }
            catch (Exception ex)
            {
                this.ShowStandardError(ex);
            }
        }

        /// <summary>
        /// Builds a new SecuGen manager and opens each FDU03, FDU04 or FDU05 device found, with
        /// auto-on events sent to this form's window. Any manager from an earlier call is first
        /// detached from this window and closed. Each opened device overwrites m_ImageWidth and
        /// m_ImageHeight, so with several devices the last one sets the size. With no devices at
        /// all the manager is set to null, which makes GetImageSecugenFDU03orFDU04 do nothing.
        /// </summary>
        private void EnumerateSecugenDevices()
        {
            if (Operators.CompareString(this.GetParameterValue("finger_print_bar"), "1", false) != 0 | !ClientSettings.FingerPrintBar)
                return;
            AddDebugLog("EnumerateSecugenDevices");
            if (this.mSecugenFingerPrintManager != null)
            {
                this.mSecugenFingerPrintManager.EnableAutoOnEvent(false, this.Handle.ToInt32());
                this.mSecugenFingerPrintManager.CloseDevice();
            }
            this.mSecugenFingerPrintManager = new SecuGen.FDxSDKPro.Windows.SGFingerPrintManager();
            int lRet;
            lRet = this.mSecugenFingerPrintManager.EnumerateDevice();
            // The array has one more slot than the number of devices; the loop fills only slots 0
            // to NumberOfDevice - 1.
            this.mSecugenDeviceList = new SecuGen.FDxSDKPro.Windows.SGFPMDeviceList[mSecugenFingerPrintManager.NumberOfDevice + 1];
            int lDev;
            var lDevTmo = checked(mSecugenFingerPrintManager.NumberOfDevice - 1);
            for (lDev = 0; (lDev <= lDevTmo); lDev++)
            {
                mSecugenDeviceList[lDev] = new SecuGen.FDxSDKPro.Windows.SGFPMDeviceList();
                mSecugenFingerPrintManager.GetEnumDeviceInfo(lDev, mSecugenDeviceList[lDev]);
                switch (mSecugenDeviceList[lDev].DevName)
                {
                    case SecuGen.FDxSDKPro.Windows.SGFPMDeviceName.DEV_FDU03:
                    case SecuGen.FDxSDKPro.Windows.SGFPMDeviceName.DEV_FDU04:
                    case SecuGen.FDxSDKPro.Windows.SGFPMDeviceName.DEV_FDU05:
                        {
                            lRet = mSecugenFingerPrintManager.Init(mSecugenDeviceList[lDev].DevName);
                            lRet = mSecugenFingerPrintManager.OpenDevice(mSecugenDeviceList[lDev].DevID);

                            mSecugenFingerPrintManager.EnableAutoOnEvent(true, this.Handle.ToInt32());
                            SecuGen.FDxSDKPro.Windows.SGFPMDeviceInfoParam pInfo = new SecuGen.FDxSDKPro.Windows.SGFPMDeviceInfoParam();
                            lRet = this.mSecugenFingerPrintManager.GetDeviceInfo(pInfo);

                            //Image Size
                            this.m_ImageWidth = pInfo.ImageWidth;
                            this.m_ImageHeight = pInfo.ImageHeight;
                            break;
                        }
                }
            }
            if (this.mSecugenFingerPrintManager.NumberOfDevice == 0)
                this.mSecugenFingerPrintManager = null;
        }

        /// <summary>
        /// Captures one image from the SecuGen device, retrying by recursion on each failure. Calls
        /// with counts 0 to 10 try a capture, so there are at most 11 attempts. A successful image
        /// is wrapped in a GrFingerX image event with resolution 500 and passed to
        /// AxGrFingerXCtrl1_ImageAcquired, so both sensor types share the same identification.
        /// </summary>
        private void GetImageSecugenFDU03orFDU04(int aNumberOfTries = 0)
        {
            if (aNumberOfTries > 10)
                return;
            aNumberOfTries += 1;
            if (this.mSecugenFingerPrintManager == null)
                return;
            byte[] lPrintImageData;

            // The buffer size depends on the image size set by EnumerateSecugenDevices; one extra
            // byte is added.
            lPrintImageData = new byte[m_ImageWidth * m_ImageHeight + 1];

            int lRet;
            // 1000 ms wait for finger, image quality 80
            lRet = this.mSecugenFingerPrintManager.GetImageEx(lPrintImageData, 1000, 0, 80);
            if (lRet == (int)SecuGen.FDxSDKPro.Windows.SGFPMError.ERROR_NONE)
            {
                AxGrFingerXLib._IGrFingerXCtrlEvents_ImageAcquiredEvent e = new AxGrFingerXLib._IGrFingerXCtrlEvents_ImageAcquiredEvent(
                    "secu", m_ImageWidth, m_ImageHeight, lPrintImageData, 500);
                AxGrFingerXCtrl1_ImageAcquired(null, e);
            }
            else
            {
                GetImageSecugenFDU03orFDU04(aNumberOfTries);
            }
        }

        /// <summary>
        /// Opens the member details dialog only when a member is loaded and the connection test
        /// passes.
        /// </summary>
        private void lblMember_Click(object sender, EventArgs e)
        {
            if (this.mMember != null)
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                this.CloseChooseSubItemsForms();
                var lMemberDetailsForm = new MemberDetailsForm(this.mMember);
                lMemberDetailsForm.ShowDialog();
                lMemberDetailsForm.Dispose();
            }
        }
        /// <summary>
        /// Refreshes the header texts. The client label shows the POS point with the club
        /// description when multi_club_type is "1", and with the computer name otherwise. The
        /// dashboard shows today's sales total only to employees allowed to see it; everyone else
        /// sees the POS point description with the current time.
        /// </summary>
        public void SetSalesToday()
        {
            if (!TestConnection.TestSqlConnection())
                return;
            AddDebugLog("SetSalesToday");
            if (Operators.CompareString(this.GetParameterValue("multi_club_type").ToUpper().Trim(), "1", false) == 0)
                this.txtClient.Text = string.Format("{0} On {1}", this.mPosPoint.Description, this.Club.Description);
            else
            {

                this.txtClient.Text = string.Format("{0} On {1}", this.mPosPoint.Description, My.MyProject.Computer.Name);
            }
            if (this.CurrentEmployee == null)
                this.ToolStripDashBoard.Text = this.mPosPoint.Description + "\r\n" + DateAndTime.Now.ToShortTimeString();
            else
            {
                if (this.CurrentEmployee.AllowDashBoardMembers)
                {
                    decimal? lSalesToday;
                    // Before 04:00 the previous day's date is used, so sales after midnight still
                    // count toward the evening before; for example at 02:30 the total is for
                    // yesterday.
                    if (DateAndTime.Now.Hour < 4)
                        lSalesToday = (decimal?)this.ConnectedUser.TableAdapters.MemberPosTableAdapter.SumToday(DateAndTime.Today.AddDays(-1), this.Club.Id);
                    else
                        lSalesToday = (decimal?)this.ConnectedUser.TableAdapters.MemberPosTableAdapter.SumToday(DateAndTime.Today, this.Club.Id);
                    // A null sum means no sales yet, shown as "0" followed by the currency.
                    if (lSalesToday != null)
                        this.ToolStripDashBoard.Text = this.ConnectedUser.RoundMoneyCurrency(lSalesToday.Value) + "\r\n" + DateAndTime.Now.ToShortTimeString();
                    else
                    {
                        this.ToolStripDashBoard.Text = "0 " + this.ConnectedUser.Currency + "\r\n" + DateAndTime.Now.ToShortTimeString();
                    }
                }
                else
                    this.ToolStripDashBoard.Text = this.mPosPoint.Description + "\r\n" + DateAndTime.Now.ToShortTimeString();
                // The member id field gets focus only when an employee is logged in.
                this.txtMemberId.Focus();
            }
        }
    }
}
