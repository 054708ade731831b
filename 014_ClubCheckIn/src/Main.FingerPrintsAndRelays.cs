/*
 * Runs fingerprint check-in and gate relays for the Main form. Finger images arrive from the
 * GrFingerX control's ImageAcquired event, or from a SecuGen reader: WndProc starts a capture and
 * passes the result into the same handler as a built event. The handler extracts a template and
 * compares it with the loaded employee templates first, then the member templates. On the first
 * match it plays a sound, optionally writes the id to a file and checks the person in. WndProc
 * also sends device-change messages to OnDeviceChange, which re-enumerates SecuGen readers or
 * calls ConnectMiFare or ConnectSmartCard. The gate methods choose a gate number from settings for
 * OpenGate, and ConnectRelays picks an ethernet relay or an IO unit and records which one it
 * reached.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AxGrFingerXLib;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.Beid;
using Drabezo.Utilities.Camera;
using Drabezo.Utilities.General;
using Drabezo.Utilities.SmartCard;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SecuGen.FDxSDKPro.Windows;

namespace ClubCheckIn
{
    public partial class Main : Form
    {
        /// <summary>
        /// Matches one finger image against the cached templates and checks in the first employee
        /// or member that matches. sender is null when GetImageSecugenFDU03orFDU04 calls this.
        /// Every match sets mLastFingerOK, which makes any image arriving within the next 3 seconds
        /// return at once.
        /// </summary>
        private void AxGrFingerXCtrl1_ImageAcquired(object sender, _IGrFingerXCtrlEvents_ImageAcquiredEvent e)
        {
            // empêche deux lecteurs succesifs validés par lecteur sécurisé
            if (DateAndTime.Now.Subtract(mLastFingerOK).TotalSeconds < 3d)
                return;

            // Test database connection
            if (!TestConnection.TestSqlConnection(true))
                return;

            // Extraction uses a 10000-byte buffer. After Extract, finger_template_size is used as
            // the template length, so the copy below trims the template to that many bytes.
            var rawImage = Array.CreateInstance(typeof(byte), 10000);
            Array finger_template;
            int finger_template_size = rawImage.Length;
            AxGrFingerXCtrl1.Extract(ref e.rawImage, e.width, e.height, e.res, ref rawImage, ref finger_template_size, 0);
            finger_template = Array.CreateInstance(typeof(byte), finger_template_size);
            Array.Copy(rawImage, finger_template, finger_template_size);
            int retval;
            int score = 0;
            Array prepared_template;
            DLEmployee.STEMPFINGERPRINTRow pRowA;
            DLMember.STMEMBERFINGERPRINTRow aRowA;

            // prepare the identification operation on the fingerprint templates loaded
            retval = AxGrFingerXCtrl1.IdentifyPrepare(ref finger_template, 0);
            // A nonzero result from IdentifyPrepare is treated as an unusable image. No template
            // is compared and the progress bar is never shown.
            if (retval != 0)
            {
                AddDebugLog("Invalid fingerprint");
                PlayWavResource(ClientFolders.Content("sounds", "fingerscaninvalid.wav"));
            }
            else
            {
                PlayWavResource(ClientFolders.Content("sounds", "fingerscanstart.wav"));
                // Keeps the raw image and its geometry in mFingerPrints.LastFingerPrint before
                // ShowFingerPrint runs.
                mFingerPrints.LastFingerPrint.height = e.height;
                mFingerPrints.LastFingerPrint.width = e.width;
                mFingerPrints.LastFingerPrint.res = e.res;
                mFingerPrints.LastFingerPrint.img = e.rawImage;

                // Update the progress bar to give the user a sense of the activity going on.
                ShowFingerPrint();
                ProgressBarFingerPrints.BringToFront();
                // There is one step per cached row, plus one. With 20 employee rows and 300 member
                // rows the maximum is 321. Only rows that are actually compared and do not match
                // advance the value, so with a single-id filter the bar barely moves.
                ProgressBarFingerPrints.Maximum = mFingerPrints.mFingerEmpPrints.Rows.Count + mFingerPrints.mFingerPrints.Rows.Count + 1;
                ProgressBarFingerPrints.Value = 0;
                ProgressBarFingerPrints.Visible = true;
                // Identify parameters are set only when checkin_mask_visible is exactly "2"
                // (case-sensitive compare). Otherwise the control keeps whatever parameters it
                // already had.
                if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_mask_visible"), "2", false) == 0)
                // strict
                {
                    int in_FAR, in_Timeout;
                    // Any negative filter value means all templates are searched and gets the
                    // longer timeout of 45. A single-id search gets 30. FAR is 180 in both cases.
                    if (mFingerPrintsOneMember < 0)
                    {
                        in_Timeout = 45;
                    }
                    else // checkin 1 shot
                    {
                        in_Timeout = 30;
                    }
                    in_FAR = 180;
                    AxGrFingerXCtrl1.SetIdentifyParameters(in_Timeout, in_FAR, 0);
                }

                // Check for employee fingerprints
                foreach (DLEmployee.STEMPFINGERPRINTRow currentPRowA in mFingerPrints.mFingerEmpPrints.Rows)
                {
                    pRowA = currentPRowA;
                    // -1 compares every row. Any other value compares only rows whose id equals
                    // it. The same value is tested against emp_id here and member_id below.
                    if (mFingerPrintsOneMember == -1 || pRowA.emp_id == mFingerPrintsOneMember)
                    {
                        // identify all fingerprint from the root Finger Print tree with fingerprints loaded
                        prepared_template = pRowA.template;
                        // Only a return value of 1 counts as a match. Every other value, errors
                        // included, is handled as a miss.
                        retval = AxGrFingerXCtrl1.Identify(ref prepared_template, ref score, 0);

                        // give feedback on the result of the identification operation
                        if (retval == 1)
                        {
                            PlayWavResource(ClientFolders.Content("sounds", "fingerscanfound.wav"));
                            // Clearing mFingerOnDevice and stamping mLastFingerOK together give
                            // the lockout that the first check of this method enforces.
                            mFingerOnDevice = false;
                            mLastFingerOK = DateAndTime.Now;
                            ProgressBarFingerPrints.Visible = false;
                            AddDebugLog("Match EMPLOYEE fingerprint");

                            // - write card-member to file to be picked up and automatically checked-in by oldest-version check-in-program which do not support check-in by fingerprint
                            if (ClubCheckIn.My.MyProject.Application.ClientSettings.FingerPrintWriteIdFolder.Length > 0)
                            {
                                try
                                {
                                    StreamWriter largeFile;
                                    // Opens with append false, so the file is replaced on each
                                    // match and holds only the most recent id.
                                    largeFile = ClubCheckIn.My.MyProject.Computer.FileSystem.OpenTextFileWriter(string.Format("{0}", ClubCheckIn.My.MyProject.Application.ClientSettings.FingerPrintWriteIdFolder), false);
                                    // Employee ids get an "EMP-" prefix, so emp_id 42 is written
                                    // as EMP-42. Member ids are written bare, which keeps the two
                                    // kinds apart.
                                    largeFile.WriteLine("EMP-" + pRowA.emp_id.ToString());
                                    largeFile.Close();
                                }
                                catch (Exception ex)
                                {
                                    // A write failure is only logged. The check-in below still
                                    // happens.
                                    AddLog(string.Format("FingerPrintWriteIdFolder: {0}", ClubCheckIn.My.MyProject.Application.ClientSettings.FingerPrintWriteIdFolder));
                                    AddLogError(ex.Message);
                                }
                            }

                            // check-in
                            CheckInEmployee(Conversions.ToString(pRowA.emp_id), false);
                            // Returning here means member templates are never compared once an
                            // employee matches, so employees take precedence.
                            return;
                        }
                        else
                        {
                            ProgressBarFingerPrints.Value += 1;
                        }
                    }
                }

                // Check for member fingerprints
                foreach (DLMember.STMEMBERFINGERPRINTRow currentARowA in mFingerPrints.mFingerPrints.Rows)
                {
                    aRowA = currentARowA;
                    // Uses the same filter as the employee loop, this time against member_id.
                    if (mFingerPrintsOneMember == -1 || aRowA.member_id == mFingerPrintsOneMember)
                    {
                        // identify all fingerprint from the root Finger Print tree with fingerprints loaded
                        prepared_template = aRowA.template;
                        // Same match rule as the employee loop: only 1 is a match.
                        retval = AxGrFingerXCtrl1.Identify(ref prepared_template, ref score, 0);

                        // give feedback on the result of the identification operation
                        if (retval == 1)
                        {
                            PlayWavResource(ClientFolders.Content("sounds", "fingerscanfound.wav"));
                            mFingerOnDevice = false;
                            mLastFingerOK = DateAndTime.Now;
                            ProgressBarFingerPrints.Visible = false;
                            AddDebugLog("Match MEMBER fingerprint");

                            // - write card-member to file to be picked up and automatically checked-in by oldest-version check-in-program which do not support check-in by fingerprint
                            if (ClubCheckIn.My.MyProject.Application.ClientSettings.FingerPrintWriteIdFolder.Length > 0)
                            {
                                try
                                {
                                    StreamWriter largeFile;
                                    largeFile = ClubCheckIn.My.MyProject.Computer.FileSystem.OpenTextFileWriter(string.Format("{0}", ClubCheckIn.My.MyProject.Application.ClientSettings.FingerPrintWriteIdFolder), false);
                                    // Writes the bare member id.
                                    largeFile.WriteLine(aRowA.member_id.ToString());
                                    largeFile.Close();
                                }
                                catch (Exception ex)
                                {
                                    AddLog(string.Format("FingerPrintWriteIdFolder: {0}", ClubCheckIn.My.MyProject.Application.ClientSettings.FingerPrintWriteIdFolder));
                                    AddLogError(ex.Message);
                                }
                            }

                            // check-in
                            CheckIn(Conversions.ToString(aRowA.member_id), false);

                            // update last-used
                            mFingerPrints.UpdateLastUsed(aRowA.finger_sequence_no);
                            return;
                        }
                        else
                        {
                            ProgressBarFingerPrints.Value += 1;
                        }
                    }
                }
                // Reached only when no compared row returned a match.
                AddDebugLog("No Match fingerprint");
                PlayWavResource(ClientFolders.Content("sounds", "fingerscanbusy.wav"));
                // Hides the progress bar only after the reload attempt, so it stays visible while
                // new prints are loaded.
                CheckAddNewPrints(); // check if new members were imported
                ProgressBarFingerPrints.Visible = false;
            }
        }

        /// <summary>
        /// Reloads fingerprint data only when the finger_print parameter is "1". Exceptions go to
        /// the debug log only, so a failed reload never leaves the scan handler.
        /// </summary>
        private void CheckAddNewPrints()
        {
            // check if fingerprinting is activated
            if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("finger_print"), "1", false) != 0)
                return;
            try
            {
                mFingerPrints.CheckAddNewPrints();
            }
            catch (Exception ex)
            {
                AddDebugLog(ex.Message);
            }
        }

        /// <summary>
        /// Switches the reader LED off before closing the device. It does nothing when
        /// fingerprinting is off or no SecuGen manager exists, and errors are shown through
        /// ShowStandardError.
        /// </summary>
        private void CloseSecugenDevices()
        {
            try
            {
                // check if fingerprinting is activated
                if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("finger_print"), "1", false) != 0)
                    return;
                if (mSecugenFingerPrintManager is not null)
                {
                    mSecugenFingerPrintManager.SetLedOn(false);
                    mSecugenFingerPrintManager.CloseDevice();
                }
            }
            catch (Exception ex)
            {
                ClubCheckIn.My.MyProject.Application.ShowStandardError(ex);
            }
        }

        /// <summary>
        /// Rebuilds the SecuGen manager from scratch. Any existing one has auto-on events for this
        /// window disabled and its device closed first.
        /// </summary>
        private void EnumerateSecugenDevices()
        {
            if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("finger_print"), "1", false) == 0) // check if fingerprinting is activated
            {
                if (mSecugenFingerPrintManager is not null)
                {
                    mSecugenFingerPrintManager.EnableAutoOnEvent(false, Handle.ToInt32());
                    mSecugenFingerPrintManager.CloseDevice();
                }
                AddLog("EnumerateSecugenDevices");
                mSecugenFingerPrintManager = new SGFingerPrintManager();
                mSecugenFingerPrintManager.EnumerateDevice();
                // The device list is sized from NumberOfDevice as reported right after
                // enumeration.
                mSecugenDeviceList = new SGFPMDeviceList[mSecugenFingerPrintManager.NumberOfDevice];
                for (int i = 0, loopTo = mSecugenFingerPrintManager.NumberOfDevice - 1; i <= loopTo; i++)
                {
                    mSecugenDeviceList[i] = new SGFPMDeviceList();
                    mSecugenFingerPrintManager.GetEnumDeviceInfo(i, mSecugenDeviceList[i]);
                    AddLog("Found Secugen Device [" + mSecugenDeviceList[i].DevName.ToString() + "]");
                    // Only devices named DEV_FDU03, DEV_FDU04 or DEV_FDU05 are opened. Other
                    // SecuGen devices are just logged.
                    if (mSecugenDeviceList[i].DevName == SGFPMDeviceName.DEV_FDU03 || mSecugenDeviceList[i].DevName == SGFPMDeviceName.DEV_FDU04 || mSecugenDeviceList[i].DevName == SGFPMDeviceName.DEV_FDU05)
                    {
                        mSecugenFingerPrintManager.Init(mSecugenDeviceList[i].DevName);
                        mSecugenFingerPrintManager.OpenDevice(mSecugenDeviceList[i].DevID);
                        // Auto-on events are tied to this form's window handle, where WndProc
                        // runs.
                        mSecugenFingerPrintManager.EnableAutoOnEvent(true, Handle.ToInt32());
                        SGFPMDeviceInfoParam pInfo = new SGFPMDeviceInfoParam();
                        mSecugenFingerPrintManager.GetDeviceInfo(pInfo);
                        // If several supported devices are found, the image size from the last one
                        // opened is what remains in these fields.
                        m_ImageWidth = pInfo.ImageWidth;
                        m_ImageHeight = pInfo.ImageHeight;
                        AddLog("Connected " + mSecugenDeviceList[i].DevName.ToString());
                        mConnectedText += "Connected " + mSecugenDeviceList[i].DevName.ToString() + "\r\n";
                    }
                }
                // A null manager makes GetImageSecugenFDU03orFDU04 and CloseSecugenDevices skip
                // all device calls.
                if (mSecugenFingerPrintManager.NumberOfDevice == 0)
                    mSecugenFingerPrintManager = null;
            }
        }

        /// <summary>
        /// Retries by recursion. Starting from the default 0, the calls with counts 0 through 4
        /// each try GetImageEx, so there are at most five attempts before the call with 5 returns.
        /// </summary>
        private void GetImageSecugenFDU03orFDU04(int aNumberOfTries = 0)
        {
            if (aNumberOfTries > 4)
                return;
            aNumberOfTries += 1;
            if (mSecugenFingerPrintManager is null)
                return;
            // The buffer is width times height plus one byte.
            byte[] lpBuffer = new byte[m_ImageWidth * m_ImageHeight + 1];
            int result = mSecugenFingerPrintManager.GetImageEx(lpBuffer, 1000, 0, 80);
            // Only a result of 0 is treated as a captured image. Any other result starts the next
            // attempt.
            if (result == 0)
            {
                // Wraps the SecuGen image in a GrFingerX event object with resolution 500, so the
                // same matching code handles both readers.
                _IGrFingerXCtrlEvents_ImageAcquiredEvent EV = new _IGrFingerXCtrlEvents_ImageAcquiredEvent("secu", m_ImageWidth, m_ImageHeight, lpBuffer, 500);
                AxGrFingerXCtrl1_ImageAcquired(null, EV);
            }
            else
            {
                GetImageSecugenFDU03orFDU04(aNumberOfTries);
            }
        }

        // triggered by WINDOWS after device settings change
        protected override void WndProc(ref Message msg)
        {
            // When auto_hardware_detection is not "1", every message goes straight to the base
            // handler.
            if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("auto_hardware_detection"), "1", false) == 0)
            // run-time automatic device detection
            {
                switch (msg.Msg)
                {
                    case 0x219: // WM_DEVICECHANGE
                        {
                            OnDeviceChange(msg);
                            break;
                        }

                    case 0x8100:
                        {
                            // WParam 1 starts a capture only while no finger is flagged, so
                            // repeated 1s do not capture again. The flag is set after the capture,
                            // so even after a match clears it, it stays true until a 0 arrives.
                            if (msg.WParam.ToInt32() == 1)
                            {
                                if (!mFingerOnDevice)
                                {
                                    GetImageSecugenFDU03orFDU04();
                                    mFingerOnDevice = true;
                                }
                            }
                            else if (msg.WParam.ToInt32() == 0)
                                mFingerOnDevice = false;
                            break;
                        }
                }
            }
            // Always runs, so the form keeps its normal message handling after either case.
            base.WndProc(ref msg);
        }

        private void OnDeviceChange(Message msg)
        {
            int wParam;
            wParam = msg.WParam.ToInt32();
            // 0x8000 and 0x8004 are handled the same way except for which devices they route.
            if (wParam == 0x8000) // device arrival
            {
                var struct1 = new Win32.DEV_BROADCAST_DEVICEINTERFACE1();
                var struct0 = new Win32.DEV_BROADCAST_HDR();
                Marshal.PtrToStructure(msg.LParam, struct0);
                int ByteLength;
                // Turns the header's dbcc_size into a character count for the device name. With
                // dbcc_size 200 this gives round(172 / 2) = 86 characters. A result below 1 means
                // there is no name, and nothing is done.
                ByteLength = (int)Math.Round((struct0.dbcc_size - 28d) / 2d);
                if (ByteLength < 1)
                    return;
                // The array has one more slot than the name length, and only the first ByteLength
                // characters become the string.
                struct1.dbcc_name = new char[ByteLength + 1];
                Marshal.PtrToStructure(msg.LParam, struct1);
                var device_name = new string(struct1.dbcc_name, 0, ByteLength);
                // Routing works by substring. "VID_072F&PID_8003" goes to ConnectMiFare,
                // "VID_1162" re-enumerates SecuGen readers, and anything else goes to
                // ConnectSmartCard.
                if (device_name.Contains("VID_072F&PID_8003"))
                {
                    ConnectMiFare();
                }
                else if (device_name.Contains("VID_1162"))
                {
                    EnumerateSecugenDevices();
                }
                else
                {
                    ConnectSmartCard();
                }
            }
            else if (wParam == 0x8004) // device removed
            {
                var struct3 = new Win32.DEV_BROADCAST_DEVICEINTERFACE1();
                var struct2 = new Win32.DEV_BROADCAST_HDR();
                Marshal.PtrToStructure(msg.LParam, struct2);
                int ByteLength;
                ByteLength = (int)Math.Round((struct2.dbcc_size - 28d) / 2d);
                if (ByteLength < 1)
                    return;
                struct3.dbcc_name = new char[ByteLength + 1];
                Marshal.PtrToStructure(msg.LParam, struct3);
                var device_name = new string(struct3.dbcc_name, 0, ByteLength);
                // Removal has no MiFare branch, so removing that device ends in ConnectSmartCard.
                if (device_name.Contains("VID_1162"))
                {
                    EnumerateSecugenDevices();
                }
                else
                {
                    ConnectSmartCard();
                }
            }
        }

        internal void OpenGateOut()
        {
            // Does nothing when the client display has gates disabled.
            if (ClubCheckIn.My.MyProject.Application.ClientDisplay.OpenGate)
                OpenGate(ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckOut);
        }

        internal void OpenGateIn(bool aIsEmployee = false)
        {
            if (ClubCheckIn.My.MyProject.Application.ClientDisplay.OpenGate)
                if (aIsEmployee && Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_gate_nbr_emp"), "0", false) != 0)
                {
                    OpenGate(Conversions.ToInteger(ClubCheckIn.My.MyProject.Application.GetParameterValue("checkin_gate_nbr_emp")));
                }
                else
                {
                    OpenGate(ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn, ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckInBuzzer);
                }
        }

        private void OpenGateAlternative(int aAlternative)
        {
            if (ClubCheckIn.My.MyProject.Application.ClientDisplay.OpenGate)
                if (aAlternative == 1 & ClubCheckIn.My.MyProject.Application.ClientSettings.Gate2ndCheckIn > 0)
                {
                    OpenGate(ClubCheckIn.My.MyProject.Application.ClientSettings.Gate2ndCheckIn);
                }
                else if (aAlternative == 2 & ClubCheckIn.My.MyProject.Application.ClientSettings.Gate3thCheckIn > 0)
                {
                    OpenGate(ClubCheckIn.My.MyProject.Application.ClientSettings.Gate3thCheckIn);
                }
                else
                {
                    OpenGateIn();
                }
        }

        /// <summary>
        /// Order of precedence: the client setting EthernetRelayCheckIn equal to 1, then the global
        /// ethernet_relay_checkin parameter, then a USB IO unit. The two ethernet branches only
        /// report the address and gate. Each outcome appends the same text to txtWelcome, the log
        /// and mConnectedText.
        /// </summary>
        private void ConnectRelays()
        {
            try
            {
                // With gates disabled, no relay or IO unit is touched at all.
                if (!ClubCheckIn.My.MyProject.Application.ClientDisplay.OpenGate)
                {
                    AddLog($"OpenGate disabled for ClientDisplay {ClubCheckIn.My.MyProject.Application.ClientDisplay.Description}");
                    return;
                }
                int i;
                var connected = default(byte[]);
                var connected2 = default(byte[]);
                if (ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckIn == 1)
                {
                    txtWelcome.Text += "Connected to ethernet relay address " + ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInIP + ":" + ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInPort + ", gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                    AddLog("Connected to ethernet relay address " + ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInIP + ":" + ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInPort + ", gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn);
                    mConnectedText += "Connected to ethernet relay address " + ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInIP + ":" + ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInPort + ", gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                }
                else if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_checkin"), "1", false) == 0)
                {
                    txtWelcome.Text += "Connected to ethernet relay address " + ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_ip_address") + ", gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                    AddLog("Connected to ethernet relay address " + ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_ip_address") + ", gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn);
                    mConnectedText += "Connected to ethernet relay address " + ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_ip_address") + ", gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                }
                else
                {
                    connected = new byte[19];
                    // The first IO unit's handle goes in slot 0. A handle of 0 is treated as no
                    // unit and ends the method early.
                    ClubCheckIn.My.MyProject.Application.iowHandles[0] = ioKit.IowKitOpenDevice();
                    if (ClubCheckIn.My.MyProject.Application.iowHandles[0] == 0)
                    {
                        txtWelcome.Text += "IO unit not found\r\n";
                        AddLogError("IO unit not found");
                        return;
                    }
                    else
                    {
                        numIows = ioKit.IowKitGetNumDevs();
                        // Further units fill the following slots. With numIows 3, devices 2 and 3
                        // go to iowHandles[1] and iowHandles[2].
                        for (i = 2; i <= numIows; i++)
                            ClubCheckIn.My.MyProject.Application.iowHandles[i - 1] = ioKit.IowKitGetDeviceHandle(i);
                    }
                    // Writes 255 to the LEDs once a unit is open.
                    var ledValue = (byte)(255);
                    WriteLEDs(ref ledValue);

                    connected2 = new byte[17];
                    // Reads the serial into a 17-byte buffer, and the first 16 bytes are decoded
                    // as UTF-16 into eight characters.
                    ioKit.IowKitGetSerialNumber(ClubCheckIn.My.MyProject.Application.iowHandles[0], ref connected2[0]);
                    var encoding = new UnicodeEncoding();
                    mSNIoUNIT = encoding.GetString(connected2, 0, 16);
                    double serialValue = 0d;
                    // For a numeric serial, values strictly between 1280 and 1800 except 1453
                    // count as v2. So "00001500" is v2 and "00001453" is v1. Characters 4-5 equal
                    // to "16" force v2 regardless.
                    if (ClubCheckIn.My.MyProject.Application.IsNum(mSNIoUNIT, ref serialValue))
                    {
                        if (Conversions.ToInteger(mSNIoUNIT) > 1280 && Conversions.ToInteger(mSNIoUNIT) < 1800 && Conversions.ToInteger(mSNIoUNIT) != 1453)
                            IOUNITVersion2Installed = true;
                        else
                        {
                            IOUNITVersion2Installed = false;
                        }

                        if (Operators.CompareString(mSNIoUNIT.Substring(4, 2), "16", false) == 0) // IO16
                            IOUNITVersion2Installed = true;
                    }
                    else
                    {
                        // For a non-numeric serial, the unit counts as v2 only when characters 4-5
                        // are "12", "13", "16" or "17".
                        IOUNITVersion2Installed = false;
                        if (Operators.CompareString(mSNIoUNIT.Substring(4, 2), "12", false) == 0) // IO08 (lab)
                            IOUNITVersion2Installed = true;
                        if (Operators.CompareString(mSNIoUNIT.Substring(4, 2), "13", false) == 0) // IO-Relay (lab)
                            IOUNITVersion2Installed = true;
                        if (Operators.CompareString(mSNIoUNIT.Substring(4, 2), "16", false) == 0) // IO16
                            IOUNITVersion2Installed = true;
                        if (Operators.CompareString(mSNIoUNIT.Substring(4, 2), "17", false) == 0) // IO16-IP
                            IOUNITVersion2Installed = true;
                    }
                    AddDebugLog("mSNIoUNIT.Substring(4, 2)=<" + mSNIoUNIT.Substring(4, 2) + ">");
                    if (IOUNITVersion2Installed)
                    {
                        AddLog("Connected to IO unit v2 [" + mSNIoUNIT + "], gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn);
                        txtWelcome.Text += "Connected to IO unit v2 [" + mSNIoUNIT + "], gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                        mConnectedText += "Connected to IO unit v2 [" + mSNIoUNIT + "], gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                    }
                    else
                    {
                        AddLog("Connected to IO unit v1 [" + mSNIoUNIT + "], gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn);
                        txtWelcome.Text += "Connected to IO unit v1 [" + mSNIoUNIT + "], gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                        mConnectedText += "Connected to IO unit v1 [" + mSNIoUNIT + "], gate-in nbr " + ClubCheckIn.My.MyProject.Application.ClientSettings.GateCheckIn + "\r\n";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a serial too short for Substring(4, 2), is logged and
                // also shown in a message dialog.
                AddLogError("ConnectRelays: " + ex.Message);
                ShowMessageDialog("ConnectRelays\r\n" + ex.Message);
            }
        }
    }
}
