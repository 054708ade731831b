using System;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.Information;
using static Microsoft.VisualBasic.Interaction;
using static Microsoft.VisualBasic.Strings;
using System.IO.Ports;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace ClubCheckIn
{
    public partial class Main : Form
    {
        internal void ConnectCOMPort()
        {
            try
            {
                AddDebugLog("ConnectCOMPort");

                // *** Main COM port (generally check-in) ***
                var mComPortName = ClubCheckIn.My.MyProject.Application.ClientSettings.ComPort;

                if (mComPortName != "USB" & mComPortName.Length > 0 & ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_com_port_serial_acs120") != "1")
                {
                    AddDebugLog("6.4");
                    mComPort1 = new SerialPort(mComPortName, ClubCheckIn.My.MyProject.Application.ClientSettings.ComPortBaudrate, Parity.None, 8, StopBits.One);
                    if (Conversions.ToInteger(ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_club_handshake")) > 0)
                        mComPort1.Handshake = (Handshake)Conversions.ToInteger(ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_club_handshake"));
                    else
                    {
                        mComPort1.Handshake = Handshake.None;
                    }

                    mComPort1.Open();
                    mComPort1.ReadTimeout = 1000;

                    if (ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_mifare") == "0")
                    {
                        mComPort1.DataReceived += mComPort_DataReceived_BarcodeOnly;
                        AddLog("Connect Comport " + mComPort1.PortName + string.Format(" - Barcode - BaudRate {0}", mComPort1.BaudRate));
                    }
                    else
                    {
                        mComPort1.DataReceived += mComPort_DataReceived_Mifare;
                        AddLog("Connect Comport " + mComPort1.PortName + string.Format(" - Mifare - BaudRate {0}", mComPort1.BaudRate));
                    }

                    txtWelcome.Text = txtWelcome.Text + ClubCheckIn.My.MyProject.Application.Translate("lblConnectedToPort", mComPortName, "", "") + "\r\n";
                    mConnectedText = mConnectedText + "CheckIn: " + mComPortName + "\r\n";
                }

                // *** Other COM checkout (generally checkout) ***
                var comPortCheckOut = ClubCheckIn.My.MyProject.Application.ClientSettings.ComPortCheckOut;

                if (comPortCheckOut.Length > 0)
                {
                    mComPort2 = new SerialPort(comPortCheckOut);
                    if ((ClubCheckIn.My.MyProject.Application.ClientSettings.ComPortHandshake > 0) & (ClubCheckIn.My.MyProject.Application.ClientSettings.ComPortHandshake < 4))
                        mComPort2.Handshake = (Handshake)ClubCheckIn.My.MyProject.Application.ClientSettings.ComPortHandshake;
                    mComPort2.Open();
                    mComPort2.ReadTimeout = 1000;
                    AddLog("Connect Comport checkout " + mComPort2.PortName);
                    txtWelcome.Text = txtWelcome.Text + ClubCheckIn.My.MyProject.Application.Translate("lblConnectedToPort", comPortCheckOut, "", "") + "\r\n";

                    mConnectedText = mConnectedText + "CheckOut: " + comPortCheckOut + "\r\n";
                }

                // *** 2nd port (generally checkin) ***
                var comPort2ndCheckIn = ClubCheckIn.My.MyProject.Application.ClientSettings.Comport2ndCheckin;

                if (comPort2ndCheckIn != "USB" & comPort2ndCheckIn.Length > 0)
                {
                    AddDebugLog("6.5");
                    mComPort3 = new SerialPort(comPort2ndCheckIn);
                    mComPort3.Open();
                    mComPort3.ReadTimeout = 1000;
                    if (ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_mifare") == "0")
                    {
                        mComPort3.DataReceived += mComPort_DataReceived_BarcodeOnly;
                        AddLog("Connect Comport " + mComPort3.PortName + " - Barcode");
                    }
                    else
                    {
                        mComPort3.DataReceived += mComPort_DataReceived_Mifare;
                        AddLog("Connect Comport " + mComPort3.PortName + " - Mifare");
                    }

                    txtWelcome.Text = txtWelcome.Text + ClubCheckIn.My.MyProject.Application.Translate("lblConnectedToPort", comPort2ndCheckIn, "", "") + "\r\n";
                    mConnectedText = mConnectedText + "CheckIn alternative [1]: " + comPort2ndCheckIn + "\r\n";
                }

                // *** 3rd port (generally checkin) ***
                var comPort3thCheckin = ClubCheckIn.My.MyProject.Application.ClientSettings.Comport3thCheckin;

                if (comPort3thCheckin != "USB" & comPort3thCheckin.Length > 0)
                {
                    AddDebugLog("6.6");
                    mComPort4 = new SerialPort(comPort3thCheckin);
                    mComPort4.Open();
                    mComPort4.ReadTimeout = 1000;
                    if (ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_mifare") == "0")
                    {
                        mComPort4.DataReceived += mComPort_DataReceived_BarcodeOnly;
                        AddLog("Connect Comport " + mComPort4.PortName + " - Barcode");
                    }
                    else
                    {
                        mComPort4.DataReceived += mComPort_DataReceived_Mifare;
                        AddLog("Connect Comport " + mComPort4.PortName + " - Mifare");
                    }

                    txtWelcome.Text = txtWelcome.Text + ClubCheckIn.My.MyProject.Application.Translate("lblConnectedToPort", comPort3thCheckin, "", "") + "\r\n";
                    mConnectedText = mConnectedText + "CheckIn alternative [2]: " + comPort3thCheckin + "\r\n";
                }

            }
            catch (Exception ex)
            {
                AddLogError("ConnectCOMPort: " + ex.Message);
                ClubCheckIn.My.MyProject.Application.ShowStandardError(ex, ClubCheckIn.My.MyProject.Application.Translate("lblComPort"));
            }
        }

        private void UpdateProgress(string aMessage, string aComport)
        {
            AddLog(string.Format("UpdateProgress, {0} on {1}", aMessage, aComport));

            if (mLastBarcodeTimeStamp.AddSeconds(mSeconds).CompareTo(DateAndTime.Now) > 0)
            {
                if (mLastUIDScanned == aMessage)
                    return;
            }

            mLastBarcodeTimeStamp = DateAndTime.Now;
            mLastUIDScanned = aMessage;

            if (!TestConnection.TestSqlConnection(true, false))
                return;

            var lId = ConnectedUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode(aMessage.Trim());

            if (lId != null)
                if (aComport.Length > 0 && aComport == ClubCheckIn.My.MyProject.Application.ClientSettings.Comport2ndCheckin)
                    CheckInEmployee(Conversions.ToString(lId.Value), false, -1);
                else
                {
                    CheckInEmployee(Conversions.ToString(lId.Value), false, 0);
                }
            else if (aComport.Length > 0 && aComport == ClubCheckIn.My.MyProject.Application.ClientSettings.Comport2ndCheckin)
                    CheckIn(aMessage.Trim(), true, 1);
                else if (aComport.Length > 0 && aComport == ClubCheckIn.My.MyProject.Application.ClientSettings.Comport3thCheckin)
                    CheckIn(aMessage.Trim(), true, 2);
                else
                {
                    CheckIn(aMessage.Trim(), true, 0);
                }
        }

        private void UpdateProgressCheckOut(string aMessage)
        {
            AddLog(string.Format("UpdateProgressCheckOut, {0}", aMessage));

            if (!TestConnection.TestSqlConnection(false, true))
                return;

            var lId = ConnectedUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode(aMessage.Trim());
            if (lId != null)
                CheckOutEmployee(Conversions.ToString(lId.Value), false);
            else
            {
                CheckOut(aMessage.Trim(), true);
            }
        }

        private void mComPort_DataReceived_BarcodeOnly(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort lComPort = (SerialPort)sender;

            AddLog("Start mComPort_DataReceived_BarcodeOnly <" + lComPort.PortName + ">");

            string lBarcode = lComPort.ReadExisting();
            char[] lBarcodeChars = lBarcode.ToCharArray();

            foreach (char lChar in lBarcodeChars)
            {
                AddDebugLog("Incoming: Asc(lChar) = <" + Strings.Asc(lChar).ToString() + ">, mBarcodeOngoing = <" + mBarcodeOngoing + ">");

                if (Strings.Asc(lChar) == ClubCheckIn.My.MyProject.Application.ClientSettings.BarcodeEndLineChar)
                {
                    mBarcodeOngoing = mBarcodeOngoing.Trim();

                    if (ClubCheckIn.My.MyProject.Application.ClientSettings.MifareReverse)
                    {
                        string lValidCharacters = "0123456789ABCDEF";
                        bool lHex = true;

                        char[] lBarcodeDigits = mBarcodeOngoing.ToCharArray();

                        foreach (char lBarcodeDigit in lBarcodeDigits)
                        {
                            if (lValidCharacters.IndexOf(lBarcodeDigit) == -1)
                            {
                                lHex = false;
                                break;
                            }
                        }

                        if (mBarcodeOngoing.Length == 8 & lHex)
                        {
                            var lBarcode2 = new StringBuilder(mBarcodeOngoing.Substring(6));
                            lBarcode2.Append(mBarcodeOngoing.Substring(4, 2));
                            lBarcode2.Append(mBarcodeOngoing.Substring(2, 2));
                            lBarcode2.Append(mBarcodeOngoing.Substring(0, 2));
                            mBarcodeOngoing = lBarcode2.ToString();
                        }
                        else if (mBarcodeOngoing.Length == 14 & lHex)
                        {
                            var lBarcode2 = new StringBuilder(mBarcodeOngoing.Substring(12));
                            lBarcode2.Append(mBarcodeOngoing.Substring(10, 2));
                            lBarcode2.Append(mBarcodeOngoing.Substring(8, 2));
                            lBarcode2.Append(mBarcodeOngoing.Substring(6, 2));
                            lBarcode2.Append(mBarcodeOngoing.Substring(4, 2));
                            lBarcode2.Append(mBarcodeOngoing.Substring(2, 2));
                            lBarcode2.Append(mBarcodeOngoing.Substring(0, 2));
                            mBarcodeOngoing = lBarcode2.ToString();
                        }
                    }

                    object[] args = new object[2] { mBarcodeOngoing.Trim(), lComPort.PortName };
                    Invoke(new UpdateProgressDelegateCheckIn(UpdateProgress), args);

                    mBarcodeOngoing = string.Empty;
                    lComPort.DiscardInBuffer();
                }
                else if (Strings.Asc(lChar) > 10)
                    mBarcodeOngoing += Conversions.ToString(lChar);
            }
        }

        private void mComPort_DataReceived_Mifare(object sender, SerialDataReceivedEventArgs e)
        {
            string lBarcode = string.Empty;
            bool lGPA7LtCheca = false;

            SerialPort lComPort = (SerialPort)sender;
            AddLog("Start mComPort_DataReceived_Mifare <" + lComPort.PortName + ">");

            double lDifference = 0;

            if (lComPort.PortName == ClubCheckIn.My.MyProject.Application.ClientSettings.ComPort)
                lDifference = DateAndTime.Now.Subtract(mLastComPortTimeStamp1).TotalMilliseconds;
            else if (lComPort.PortName == ClubCheckIn.My.MyProject.Application.ClientSettings.Comport2ndCheckin)
                lDifference = DateAndTime.Now.Subtract(mLastComPortTimeStamp3).TotalMilliseconds;
            else if (lComPort.PortName == ClubCheckIn.My.MyProject.Application.ClientSettings.Comport3thCheckin)
                lDifference = DateAndTime.Now.Subtract(mLastComPortTimeStamp4).TotalMilliseconds;

            if (lDifference < 100 && lDifference > 0)
            {
                // *** toch ook de buffer "legen" ***
                lBarcode = lComPort.ReadExisting();
                AddLog("To early - do nothing - lId = " + lBarcode);
                return;
            }

            if (lComPort.PortName == ClubCheckIn.My.MyProject.Application.ClientSettings.ComPort)
                mLastComPortTimeStamp1 = DateAndTime.Now;
            else if (lComPort.PortName == ClubCheckIn.My.MyProject.Application.ClientSettings.Comport2ndCheckin)
                mLastComPortTimeStamp3 = DateAndTime.Now;
            else if (lComPort.PortName == ClubCheckIn.My.MyProject.Application.ClientSettings.Comport3thCheckin)
                mLastComPortTimeStamp4 = DateAndTime.Now;

            while (true)
            {
                int iChar = 0;

                try
                {
                    iChar = lComPort.ReadChar();
                }
                catch (Exception ex)
                {
                }

                if (iChar == 0)
                    return;

                AddDebugLog("ReadChar: " + iChar.ToString());

                if (iChar == 2)
                    lGPA7LtCheca = true;

                if (iChar == 10)
                {
                }
                else if (iChar == ClubCheckIn.My.MyProject.Application.ClientSettings.BarcodeEndLineChar)
                {
                    AddDebugLog("<13> Reached, lId: " + lBarcode);
                    string sMessage = lBarcode;
                    AddDebugLog("lComport_DataReceived: " + sMessage);
                    sMessage = sMessage.Replace("?", string.Empty);

                    if (sMessage.Length == 8 & lGPA7LtCheca)
                    {
                        sMessage = sMessage.Substring(6) + sMessage.Substring(4, 2) + sMessage.Substring(2, 2) + sMessage.Substring(0, 2);
                        AddDebugLog("Reverse unique ID for MF7 scanner, sMessage= " + sMessage);
                    }
                    else if (sMessage.Length == 14 & lGPA7LtCheca)
                    {
                        sMessage = sMessage.Substring(12) + sMessage.Substring(10, 2) + sMessage.Substring(8, 2) + sMessage.Substring(6, 2) + sMessage.Substring(4, 2) + sMessage.Substring(2, 2) + sMessage.Substring(0, 2);
                        AddDebugLog("Reverse unique ID for MF7 scanner, sMessage= " + sMessage);
                    }

                    object[] args = new object[2] { sMessage, lComPort.PortName };
                    Invoke(new UpdateProgressDelegateCheckIn(UpdateProgress), args);

                    lBarcode = string.Empty;
                    AddDebugLog("End mComPort_DataReceived_Mifare <" + lComPort.PortName + ">");
                    break;
                }
                else if (iChar > 10)
                    lBarcode += Conversions.ToString(Strings.Chr(iChar));
            }
        }

        private void mComPort2_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string lBarcode = string.Empty;
            bool lGPA7LtCheca = false;

            SerialPort lComPort = (SerialPort)sender;

            AddLog("Start mComPort2_DataReceived_Mifare <" + lComPort.PortName + ">");

            while (true)
            {
                int iChar = 0;

                try
                {
                    iChar = mComPort2.ReadChar();
                }
                catch (Exception ex)
                {
                }

                if (iChar == 0)
                    return;

                if (iChar == 2)
                    lGPA7LtCheca = true;

                if (iChar == 10)
                {
                }
                else if (iChar == 13)
                {
                    string sMessage = lBarcode;
                    AddDebugLog("mComPort2_DataReceived: " + sMessage);
                    sMessage = sMessage.Replace("?", string.Empty);
                    if (sMessage.Length == 8 & lGPA7LtCheca)
                        sMessage = sMessage.Substring(6) + sMessage.Substring(4, 2) + sMessage.Substring(2, 2) + sMessage.Substring(0, 2);
                    else if (sMessage.Length == 14 & lGPA7LtCheca)
                        sMessage = sMessage.Substring(12) + sMessage.Substring(10, 2) + sMessage.Substring(8, 2) + sMessage.Substring(6, 2) + sMessage.Substring(4, 2) + sMessage.Substring(2, 2) + sMessage.Substring(0, 2);

                    object[] args = new object[1] { sMessage };
                    Invoke(new UpdateProgressDelegateCheckOut(UpdateProgressCheckOut), args);
                    lBarcode = string.Empty;
                    break;
                }
                else if (iChar > 10)
                    lBarcode += Conversions.ToString(Strings.Chr(iChar));
            }
        }

        private void AxGrFingerXCtrl1_SensorPlug(object sender, AxGrFingerXLib._IGrFingerXCtrlEvents_SensorPlugEvent e)
        {
            AxGrFingerXCtrl1.CapStartCapture(e.idSensor);
            if (e.idSensor.ToUpper() != "FILE")
                mConnectedText += "Connected to Fingerprint device " + e.idSensor + " " + DateAndTime.Now.ToString() + "\r\n";
        }

        private void AxGrFingerXCtrl1_SensorUnplug(object sender, AxGrFingerXLib._IGrFingerXCtrlEvents_SensorUnplugEvent e)
        {
            AxGrFingerXCtrl1.CapStopCapture(e.idSensor);
            mConnectedText += "Disconnected of Fingerprint device " + e.idSensor + " " + DateAndTime.Now.ToString() + "\r\n";
        }

        public void ConnectFingerPrint()
        {
            if (ClubCheckIn.My.MyProject.Application.GetParameterValue("finger_print") != "1") { return; }

            AxGrFingerXCtrl1 = new AxGrFingerXLib.AxGrFingerXCtrl();
            AxGrFingerXCtrl1.CreateControl();
            int lResult = AxGrFingerXCtrl1.Initialize();

            if (lResult < 0)
            {
                switch (lResult)
                {
                    case -1:
                        {
                            MessageBox.Show("Finger Print Recognition engine: Initialization failed.", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case -2:
                        {
                            MessageBox.Show("Finger Print Recognition engine isn't initialized.", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case -3:
                        {
                            MessageBox.Show("Finger Print Recognition engine couldn't read the license file", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case -4:
                        {
                            MessageBox.Show("Finger Print Recognition engine: No valid license found.", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case -5:
                        {
                            MessageBox.Show("Finger Print Recognition engine: A null parameter was supplied.", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case -6:
                        {
                            MessageBox.Show("Finger Print Recognition engine: Unexpected failure.", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case -7:
                        {
                            MessageBox.Show("Finger Print Recognition engine: Memory allocation failure.", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    case -8:
                        {
                            MessageBox.Show("Finger Print Recognition engine: An incorrect parameter was supplied.", ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }

                    default:
                        {
                            MessageBox.Show("Unable to inititialise Finger Print Recognition engine: " + lResult.ToString(), ClubCheckIn.My.MyProject.Application.Translate("ttlMemberFingerPrint"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            break;
                        }
                }
            }
            else
            {
                lResult = AxGrFingerXCtrl1.CapInitialize();
                if (lResult < 0)
                    ShowMessageDialog("ConnectFingerPrint\r\n" + lResult.ToString(), true, 2500);
                else
                {
                    LoadFingerPrints();
                    EnumerateSecugenDevices();
                }
            }
        }

        private void LoadFingerPrints()
        {
            if (ClubCheckIn.My.MyProject.Application.GetParameterValue("finger_print") == "1")
            {
                if (!TestConnection.TestSqlConnection(false, false))
                    return;

                mFingerPrints = new Drabezo.TorveNo.BusinessLayer.FingerPrintManager(ConnectedUser, ConnectedUser.CurrentClub.Id);
                AddLog(mFingerPrints.mFingerPrints.Count.ToString() + " fingerprints loaded");
            }
        }
    }
}
