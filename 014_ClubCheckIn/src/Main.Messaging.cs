/*
 * Connects an ACR120 MiFare reader and turns each newly presented card into a hex serial that is
 * handed to the UI thread through UpdateProgress, using lLastScanned so a card resting on the
 * reader is reported once. A UDP listener runs as a chain of one-shot receive threads: each takes
 * one datagram, dispatches gate, shutdown, text-message or XML check-in commands onto the UI
 * thread with Invoke, then starts the next thread. StartListening must create receivingUdpClient
 * before any receive thread runs. The main timer drives the clock, the configured auto-close
 * action and a once-per-day reload of parameters and display settings, while the remaining
 * handlers cover keyboard shortcuts, calendar date limits, reservation confirmation and camera
 * capture.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubCheckIn
{
    public partial class Main
    {
        /// <summary>
        /// Opens the reader on COM1 to COM4 at 9600 baud when the serial parameter is "1", or on
        /// the first USB port when ComPort is "USB". A negative handle means the open failed and is
        /// reported in the log and in mConnectedText. The polling timer is started only after a
        /// successful open.
        /// </summary>
        private void ConnectMiFare()
        {
            AddLog("Start ConnectMiFare");
            bool opened = false;
            if (My.MyProject.Application.GetParameterValue("checkin_com_port_serial_acs120") == "1")
            {
                if (My.MyProject.Application.ClientSettings.ComPort == "COM1")
                    mMiFareHandle = ACR120.ACR120_Open(ACR120.PORTS.ACR120_COM1, ACR120.BAUDRATES.ACR120_COM_BAUDRATE_9600);
                else if (My.MyProject.Application.ClientSettings.ComPort == "COM2")
                    mMiFareHandle = ACR120.ACR120_Open(ACR120.PORTS.ACR120_COM2, ACR120.BAUDRATES.ACR120_COM_BAUDRATE_9600);
                else if (My.MyProject.Application.ClientSettings.ComPort == "COM3")
                    mMiFareHandle = ACR120.ACR120_Open(ACR120.PORTS.ACR120_COM3, ACR120.BAUDRATES.ACR120_COM_BAUDRATE_9600);
                else if (My.MyProject.Application.ClientSettings.ComPort == "COM4")
                    mMiFareHandle = ACR120.ACR120_Open(ACR120.PORTS.ACR120_COM4, ACR120.BAUDRATES.ACR120_COM_BAUDRATE_9600);
                opened = true;
            }
            if (My.MyProject.Application.ClientSettings.ComPort == "USB")
            {
                AddLog("6.3.2");
                mMiFareHandle = ACR120.ACR120_Open(ACR120.UPORTS.ACR120_USB1);
                // USB readers use the newer select call in BackgroundWorker1_DoWork, which returns
                // a variable-length serial and the tag type.
                MifareSerial = false;
                AddLog("6.3.3");
                opened = true;
            }
            // The handle is tested even when neither branch ran, so whatever value mMiFareHandle
            // already held decides between the error text and doing nothing.
            if (mMiFareHandle < 0)
            {
                AddLogError("! Not Connected to ACR120 Mifare on port " + My.MyProject.Application.ClientSettings.ComPort);
                mConnectedText += "! Not Connected to ACR120 Mifare on port " + My.MyProject.Application.ClientSettings.ComPort + "\r\n";
            }
            else if (opened)
            {
                // The translated label is expected to contain a {0} placeholder, which receives
                // the port name followed by the reader name.
                string connectedText = string.Format(My.MyProject.Application.Translate("lblConnectedToPort"), My.MyProject.Application.ClientSettings.ComPort + " MiFare ACR120");
                AddLog(connectedText);
                txtWelcome.Text += connectedText + "\r\n";
                mConnectedText += connectedText + "\r\n";
                // Card polling starts only here, once the reader is known to be open.
                TimerMiFare.Start();
            }
        }

        /// <summary>
        /// Turns a negative ACR120 library return code into a readable message. Codes not listed,
        /// including zero and positive values, return an empty string.
        /// </summary>
        public string ErrDef(int ErrCode)
        {
            string description = string.Empty;
            switch (ErrCode)
            {
                case -1000:
                    description = "( X ) Unexpected Internal Library Error : -1000";
                    break;
                case -2000:
                    description = "( X ) Invalid Port : -2000";
                    break;
                case -2010:
                    description = "( X ) Port Occupied by Another Application : -2010";
                    break;
                case -2020:
                    description = "( X ) Invalid Handle : -2020";
                    break;
                case -2030:
                    description = "( X ) Incorrect Parameter : -2030";
                    break;
                case -3000:
                    description = "( X ) No TAG Selected or in Reachable Range : -3000";
                    break;
                case -3010:
                    description = "( X ) Read Failed after Operation : -3010";
                    break;
                case -3020:
                    description = "( X ) Block doesn't contain value : -3020";
                    break;
                case -3030:
                    description = "( X ) Operation Failed : -3030";
                    break;
                case -3040:
                    description = "( X ) Unknown Reader Error : -3040";
                    break;
                case -4010:
                    description = "( X ) Invalid stored key format in login process : -4010";
                    break;
                case -4020:
                    description = "( X ) Reader can't read after write operation : -4020";
                    break;
                case -4030:
                    description = "( X ) Decrement Failure (Empty) : -4030";
                    break;
            }
            return description;
        }

        /// <summary>
        /// Reads one card per run. A failed select clears lLastScanned, so taking a card away and
        /// presenting it again reports it again. A successful select whose serial matches
        /// lLastScanned is ignored, so a card held on the reader triggers UpdateProgress only once.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            string serial = string.Empty;
            if (MifareSerial)
            {
                byte[] serialBytes = new byte[4];
                byte tagType = 0;
                bool hasMoreTags = false;
                // Serial-port mode: the legacy select writes a fixed 4-byte serial into the array
                // through a reference to its first element.
                int result = ACR120.ACR120_Select(mMiFareHandle, 1, ref hasMoreTags, ref tagType, ref serialBytes[0]);
                if (result < 0)
                {
                    lLastScanned = string.Empty;
                }
                else
                {
                    // Conversion.Hex does not pad with zeros, so the bytes 0x0A and 0x01 join to
                    // "A1" rather than "0A01".
                    for (int index = 0; index <= 3; index++)
                        serial += Conversion.Hex(serialBytes[index]);
                    if (lLastScanned != serial)
                    {
                        lLastScanned = serial;
                        // The worker runs off the UI thread, so the result is marshalled with
                        // Invoke. An empty second argument marks a serial-port read.
                        Invoke(new UpdateProgressDelegateCheckIn(UpdateProgress), serial, "");
                    }
                }
            }
            else
            {
                byte[] serialBytes = new byte[11];
                byte[] tagTypes = new byte[51];
                byte serialLength = 0;
                // USB mode: the library fills the tag-type array, the serial length and up to 11
                // serial bytes.
                int result = ACR120.ACR120_Select(mMiFareHandle, ref tagTypes[0], ref serialLength, ref serialBytes[0]);
                if (result < 0)
                {
                    lLastScanned = string.Empty;
                }
                else
                {
                    // For tag types 4 and 5 exactly seven serial bytes are used and the reported
                    // length is ignored. Other types use serialLength bytes, so a length of 4
                    // reads indexes 0 to 3.
                    if (tagTypes[0] == 4 || tagTypes[0] == 5)
                    {
                        serial = "";
                        for (int index = 0; index <= 6; index++)
                            serial += ByteToHex(serialBytes[index]);
                    }
                    else
                    {
                        serial = "";
                        int lastIndex = serialLength - 1;
                        for (int index = 0; index <= lastIndex; index++)
                            serial += ByteToHex(serialBytes[index]);
                    }
                    if (lLastScanned != serial)
                    {
                        lLastScanned = serial;
                        // An empty serial, for example from a reported length of zero, is stored
                        // in lLastScanned but not forwarded.
                        if (serial != "")
                            Invoke(new UpdateProgressDelegateCheckIn(UpdateProgress), serial, "USB");
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every tick of the main timer. It updates the clock, carries out the configured
        /// auto-close action once AutoCloseApplicationNow is set, runs DailyJobs at most once per
        /// calendar day, and refreshes the gate-open time from the database parameter.
        /// </summary>
        private void MainApplicationTimer_Tick(object sender, EventArgs e)
        {
            SetClock();
            if (My.MyProject.Application.ClientDisplay.AutoCloseApplicationNow)
            {
                SetReady();
                // All timers are stopped before closing, so no further ticks or card polls run
                // while the form shuts down.
                MainApplicationTimer.Stop();
                StopBanner();
                TimerMiFare.Stop();
                if (My.MyProject.Application.ClientDisplay.AutoCloseTask == AutoCloseTask.CloseApplication)
                {
                    Close();
                }
                else if (My.MyProject.Application.ClientDisplay.AutoCloseTask == AutoCloseTask.ShutdownPC)
                {
                    // shutdown.exe with /s powers the PC off and with /r restarts it. The form is
                    // closed right after the process starts, without waiting for it.
                    System.Diagnostics.Process.Start("Shutdown", "/s");
                    Close();
                }
                else if (My.MyProject.Application.ClientDisplay.AutoCloseTask == AutoCloseTask.RestartPC)
                {
                    System.Diagnostics.Process.Start("Shutdown", "/r");
                    Close();
                }
            }
            // mLastDateDailyTimer holds the date of the last run, so the first tick after
            // midnight, or the first tick ever if the field starts on a different date, runs the
            // daily jobs.
            if (DateTime.Compare(mLastDateDailyTimer, DateTime.Today) != 0)
            {
                mLastDateDailyTimer = DateTime.Today;
                DailyJobs();
            }
            // When the SQL test fails the gate interval keeps its previous value. The parameter
            // must convert to an integer number of milliseconds.
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            TimerGateOpen.Interval = Conversions.ToInteger(My.MyProject.Application.GetParameterValue("checkin_gate_time_ms"));
        }

        /// <summary>
        /// Reloads data that can change during a day. It does nothing if the database cannot be
        /// reached.
        /// </summary>
        private void DailyJobs()
        {
            AddLog("DailyJobs");
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            My.MyProject.Application.RefreshParameters();
            // Setting Subscriptions to null drops the cached subscriptions so they are read again
            // on next use.
            ConnectedUser.Subscriptions = null;
            // Fingerprint devices and templates are reloaded only when the finger_print parameter
            // is "1".
            if (My.MyProject.Application.GetParameterValue("finger_print") == "1")
            {
                EnumerateSecugenDevices();
                LoadFingerPrints();
            }
            // Re-reads the display settings by id, so changes to texts, timers or gate options
            // take effect without a restart.
            My.MyProject.Application.ClientDisplay = ConnectedUser.ClientDisplays.FindById(My.MyProject.Application.ClientSettings.CheckinDisplayId);
        }

        private void txtClock_DoubleClick(object sender, EventArgs e)
        {
            txtLogging.Visible = !txtLogging.Visible;
        }

        private void ShowDebugInformation()
        {
            string information;
            // When an auto-planner room is configured, the room description is added to the
            // display description and id.
            if (My.MyProject.Application.ClientDisplay.AutoPlannerRoomId > 0)
            {
                Room room = new Room(ConnectedUser, My.MyProject.Application.ClientDisplay.RoomId);
                information = "Status Display " + My.MyProject.Application.ClientDisplay.Description + " [" + My.MyProject.Application.ClientDisplay.Id.ToString() + "] - location: " + room.Description + " [" + My.MyProject.Application.ClientDisplay.AutoPlannerRoomId.ToString() + "]";
            }
            else
            {
                information = "Status Display " + My.MyProject.Application.ClientDisplay.Description + " [" + My.MyProject.Application.ClientDisplay.Id.ToString() + "]";
            }
            ShowMessageDialog(information + "\r\n" + mConnectedText, true, 2500);
        }

        /// <summary>
        /// Logs the text and shows it in a modal touch dialog that closes itself after
        /// autoCloseTime milliseconds. The dialog is disposed once ShowDialog returns.
        /// </summary>
        private void ShowMessageDialog(string aMessage, bool aTouchScreen = true, int autoCloseTime = 2500)
        {
            AddDebugLog(aMessage);
            TouchDialog dialog = new TouchDialog(aMessage, true, false, 800, 0, autoCloseTime);
            dialog.BringToFront();
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        private void btnInfo_Click(object sender, EventArgs e)
        {
            ShowDebugInformation();
        }

        /// <summary>
        /// Called on the UI thread from ReceiveMessages. Gate 0 opens the entry gate, -1 opens the
        /// exit gate, and any other number opens that gate. Nothing opens unless the current
        /// display has OpenGate enabled.
        /// </summary>
        private void UpdateProgressMessaging(int aGate)
        {
            if (My.MyProject.Application.ClientDisplay.OpenGate)
            {
                if (aGate == 0)
                    OpenGateIn(false);
                else if (aGate == -1)
                    OpenGateOut();
                else
                    OpenGate(aGate, 0);
            }
            else
            {
                AddLog("UpdateProgressMessaging: Not configured My.Application.ClientDisplay.OpenGate");
            }
        }

        /// <summary>
        /// Shows the text after the "MESSAGE" prefix in a modal dialog that closes itself after
        /// 2500 ms.
        /// </summary>
        private void UpdateProgressMessaging2(string aText)
        {
            TouchDialog dialog = new TouchDialog(aText, true, true, 800, 0, 2500);
            dialog.ShowDialog(this);
            dialog.Dispose();
        }

        /// <summary>
        /// Handles an XML check-in notice from another station. It is ignored when the root Status
        /// attribute is "fail" in any case, or when it is addressed to a different display.
        /// Otherwise the member named in MemberId is loaded and shown on the check-in panel.
        /// </summary>
        private void UpdateProgressMessagingCheckIn(string aText)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver set, LoadXml does not fetch external DTDs or entities named in the
            // received text.
            document.XmlResolver = null;
            document.LoadXml(aText);
            if (document.DocumentElement.GetAttribute("Status").ToLower() == "fail")
                return;

            // A displayId of 0 means the notice applies to every display. That covers both a
            // notice without a display element and a DisplayName that matches no display.
            int displayId = 0;
            if (aText.Contains("DisplayId"))
            {
                displayId = Conversions.ToInteger(document.SelectSingleNode("//DisplayId").InnerText);
            }
            else if (aText.Contains("DisplayName"))
            {
                string displayName = document.SelectSingleNode("//DisplayName").InnerText;
                foreach (ClientDisplay display in ConnectedUser.ClientDisplays)
                {
                    // Names are compared trimmed and upper-cased, so " entrance " matches a
                    // display described as "Entrance".
                    if (display.Description.Trim().ToUpper() == displayName.Trim().ToUpper())
                    {
                        displayId = display.Id;
                        break;
                    }
                }
            }
            if (displayId > 0 && displayId != My.MyProject.Application.ClientDisplay.Id)
                return;
            // A banner cycle that is already running is stopped here and restarted at the end with
            // the full delay.
            if (mTimer > 0)
            {
                Timer1.Stop();
                StopBanner();
            }
            // Exceptions from parsing or from a missing node are thrown before the try block. They
            // reach ReceiveMessages through Invoke and are handled there.
            int memberId = Conversions.ToInteger(document.SelectSingleNode("//MemberId").InnerText);
            string checkInResult = document.SelectSingleNode("//CheckInResult").InnerText;
            string checkInResultId = document.SelectSingleNode("//CheckInResultId").InnerText;
            // The numeric CheckInResultId chooses the result type, which also sets the status
            // colour.
            CheckInResultType resultType = (CheckInResultType)Conversions.ToInteger(checkInResultId);
            mMember = new Member(ConnectedUser, memberId, false, 0);
            PanelCheckIn.SuspendLayout();
            try
            {
                if (!PanelCheckIn.Visible)
                {
                    PanelReservation.Visible = false;
                    PanelCancel.Visible = false;
                    PanelMember.Visible = false;
                    PanelCheckIn.Visible = true;
                }
                PanelCheckIn.BackColor = Color.Transparent;
                btnMemberInfo.BringToFront();
                btnMyReservations.BringToFront();
                btnBook.BringToFront();
                btnReady.BringToFront();
                string name = mMember.Firstname;
                // Falls back to the full name when the member has no first name.
                if (name.Length == 0)
                    name = mMember.FullName;
                // WelcomeText and MessageText are format strings: {0} receives the name and {1}
                // the member id.
                txtWelcome.Text = string.Format(My.MyProject.Application.ClientDisplay.WelcomeText, name, mMember.MemberId.ToString());
                AddLog("txtWelcome.Text: " + txtWelcome.Text);
                txtValid.Visible = My.MyProject.Application.ClientDisplay.ShowStatus;
                txtValid2.Visible = false;
                txtValid.Text = checkInResult;
                txtValid.BackColor = Colors.GetColor(resultType);
                LabelPoints.BackColor = txtValid.BackColor;
                // Right-aligns the points label with the status box. With txtValid at Left 100 and
                // Width 300 and a LabelPoints width of 80, Left becomes 320.
                LabelPoints.Left = txtValid.Left + txtValid.Width - LabelPoints.Width;
                if (My.MyProject.Application.ClientDisplay.ShowBalloonMessages)
                    ShowMessageDialog(mMember.FullName + "\r\n" + checkInResult, true, 2500);
                txtMessageToAll.Text = string.Format(My.MyProject.Application.ClientDisplay.MessageText, name, mMember.MemberId.ToString());
                try
                {
                    if (My.MyProject.Application.ClientDisplay.ShowPicture)
                    {
                        PictureMovie.Visible = false;
                        MemberPicture.Image = mMember.Image;
                    }
                    else
                    {
                        MemberPicture.Image = null;
                    }
                    // The picture stays hidden when the member has no image. When ShowPicture is
                    // off, the visibility still follows the member's own image even though no
                    // image is assigned.
                    MemberPicture.Visible = mMember.Image != null;
                }
                catch (Exception ex)
                {
                    MemberPicture.Visible = false;
                    AddLogError("CheckIn: Set MemberPicture error");
                    AddLogError(ex.Message);
                }
            }
            catch (Exception ex)
            {
                AddLogError(ex.Message);
            }
            // mTimer is in seconds. The checked multiplication throws on overflow instead of
            // producing a wrapped interval.
            if (mTimer > 0)
            {
                Timer1.Interval = checked(mTimer * 1000);
                Timer1.Start();
            }
            PanelCheckIn.ResumeLayout();
        }

        /// <summary>
        /// Runs on a background thread and blocks until one datagram arrives. After dispatching it,
        /// the method starts a new thread for the next datagram. UI work goes through Invoke
        /// because this thread does not own the form.
        /// </summary>
        public void ReceiveMessages()
        {
            try
            {
                byte[] data = receivingUdpClient.Receive(ref RemoteIpEndPoint);
                // Bytes are decoded as ASCII, which matches the encoding used by SendMessage.
                string message = new string(Encoding.ASCII.GetChars(data));
                AddLog("ReceiveMessages: " + message);
                // Only the bare OPENGATE command is compared after trimming. The other exact
                // commands must match with no surrounding spaces.
                if (message.Trim() == "OPENGATE")
                {
                    Invoke(new UpdateProgressDelegateMessaging(UpdateProgressMessaging), 0);
                }
                else if (message == "OPENGATEOUT")
                {
                    // OPENGATEOUT is tested before the OPENGATE prefix branch further down,
                    // otherwise it would be read as a gate numbered "OUT".
                    Invoke(new UpdateProgressDelegateMessaging(UpdateProgressMessaging), -1);
                }
                else if (message == "EXIT")
                {
                    Close();
                }
                else if (message == "SHUTDOWN")
                {
                    System.Diagnostics.Process.Start("Shutdown", "/s");
                    Close();
                }
                else if (message == "RESTART")
                {
                    System.Diagnostics.Process.Start("Shutdown", "/r");
                    Close();
                }
                else if (message.StartsWith("MESSAGE"))
                {
                    // Seven characters are cut off for "MESSAGE". The rest is shown as is,
                    // including any leading space.
                    Invoke(new UpdateProgressDelegateMessaging2(UpdateProgressMessaging2), message.Substring(7));
                }
                else if (message.StartsWith("OPENCHECKINPOINT"))
                {
                    // Sixteen characters are cut off for "OPENCHECKINPOINT". For "OPENCHECKINPOINT
                    // 12", the entry gate opens only on the station whose CheckinDisplayId is 12.
                    string checkInPoint = message.Substring(16).Trim();
                    if (Conversions.ToDouble(checkInPoint) == My.MyProject.Application.ClientSettings.CheckinDisplayId)
                        Invoke(new UpdateProgressDelegateMessaging(UpdateProgressMessaging), 0);
                }
                else if (message.StartsWith("OPENGATE"))
                {
                    // For "OPENGATE 3" the trimmed remainder is "3", so gate 3 opens. A remainder
                    // that is not numeric is ignored.
                    string gate = message.Substring(8).Trim();
                    double number = 0d;
                    if (My.MyProject.Application.IsNum(gate, ref number))
                        Invoke(new UpdateProgressDelegateMessaging(UpdateProgressMessaging), Conversions.ToInteger(gate));
                }
                else if (message.ToUpper().Contains("<CHECKIN>"))
                {
                    Invoke(new UpdateProgressDelegateMessagingCheckIn(UpdateProgressMessagingCheckIn), message);
                }
                NewInitialize();
            }
            catch (Exception)
            {
                // A null client ends the receive chain. Any other error, including one passed back
                // through Invoke, starts a new receive thread so the listener keeps running.
                if (receivingUdpClient == null)
                    return;
                NewInitialize();
            }
        }

        /// <summary>
        /// Starts the next one-shot receive thread. It replaces the reference in ThreadReceive,
        /// which then points to the most recent thread.
        /// </summary>
        public void NewInitialize()
        {
            ThreadReceive = new Thread(new ThreadStart(ReceiveMessages));
            ThreadReceive.Start();
        }

        private void StartListening()
        {
            try
            {
                // Port 11000 is used unless the client settings give a positive UdpListenerPort.
                int port = 11000;
                if (My.MyProject.Application.ClientSettings.UdpListenerPort > 0)
                    port = My.MyProject.Application.ClientSettings.UdpListenerPort;
                AddLog("StartListening on port " + port.ToString());
                // The client is bound to the port before the first receive thread starts, because
                // ReceiveMessages reads from receivingUdpClient.
                receivingUdpClient = new UdpClient(port);
                ThreadReceive = new Thread(new ThreadStart(ReceiveMessages));
                ThreadReceive.Start();
            }
            catch (Exception ex)
            {
                AddLogError("StartListening: " + ex.Message);
                ConnectedUser.InsertLoggingError(ex, "StartListening", "D:\\Git\\wt-release-7090\\Club CheckIn\\Main.vb", 5188);
            }
        }

        /// <summary>
        /// Sends the text as ASCII in a single datagram to the broadcast address on the given port.
        /// Errors are logged and not rethrown.
        /// </summary>
        public void SendMessage(string aMessage, int aPort)
        {
            try
            {
                AddLog("SendMessage: <" + aMessage + "> on port " + aPort.ToString());
                UdpClient client = new UdpClient();
                byte[] data = Encoding.ASCII.GetBytes(aMessage);
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Broadcast, aPort);
                client.Send(data, data.Length, endPoint);
            }
            catch (Exception ex)
            {
                AddLogError("SendMessage: " + ex.Message);
            }
        }

        /// <summary>
        /// Same as the string overload, but sends the bytes unchanged.
        /// </summary>
        public void SendMessage(byte[] aBytes, int aPort)
        {
            try
            {
                AddLog("SendMessage: <bytearray> on port " + aPort.ToString());
                UdpClient client = new UdpClient();
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Broadcast, aPort);
                client.Send(aBytes, aBytes.Length, endPoint);
            }
            catch (Exception ex)
            {
                AddLogError("SendMessage: " + ex.Message);
            }
        }

        private void MonthReservationCalendar_DaySelected(object sender, Pabo.Calendar.DaySelectedEventArgs e)
        {
            SelectedDateChanged();
        }

        /// <summary>
        /// When the user moves to another month, selects a date in it that stays inside the booking
        /// window. Nothing happens if no date is selected or the month is unchanged.
        /// </summary>
        private void MonthReservationCalendar_MonthChanged(object sender, Pabo.Calendar.MonthChangedEventArgs e)
        {
            if (MonthReservationCalendar.SelectedDates.Count == 0)
                return;
            if (e.Month == MonthReservationCalendar.SelectedDates[0].Month)
                return;
            DateTime firstOfMonth = new DateTime(e.Year, e.Month, 1);
            // Example: with mMaxDaysAhead set to 30 and the first of the new month 42 days from
            // today, the selection moves to today plus 30 days. A first of the month that lies
            // before today selects today.
            if (firstOfMonth.Subtract(DateTime.Today).Days > mMaxDaysAhead)
                MonthReservationCalendar.SelectDate(DateTime.Today.AddDays(mMaxDaysAhead));
            else if (DateTime.Compare(firstOfMonth, DateTime.Today) < 0)
                MonthReservationCalendar.SelectDate(DateTime.Today);
            else
                MonthReservationCalendar.SelectDate(firstOfMonth);
        }

        /// <summary>
        /// Checks the current member in at this display, marks their reservations at this club and
        /// display as present, confirms with a dialog and hides the button.
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            mMember.CheckIn(false, 0, My.MyProject.Application.ClientDisplay, null, null, false, "", null, null, false);
            mMember.SetReservationsPresent(ConnectedUser.CurrentClub.Id, My.MyProject.Application.ClientSettings.CheckinDisplayId);
            TouchDialog dialog = new TouchDialog("Reservatie(s) bevestigd", true, true, 800, 0, 2500);
            dialog.ShowDialog();
            btnConfirm.Visible = false;
            dialog.Dispose();
        }

        private void AutoRoomPlannerText_Tick(object sender, EventArgs e)
        {
            SetAutoRoomPlannerText();
        }

        /// <summary>
        /// Draws the version text in dark gray 5 px from the left edge and 15 px above the bottom
        /// edge of PanelMain.
        /// </summary>
        private void PanelCheckIn_Paint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            e.Graphics.DrawString("v7.0.0.90", _VersionMainFont, Brushes.DarkGray, 5f, checked(PanelMain.Height - 15));
        }

        /// <summary>
        /// Handles Ctrl+Shift shortcuts. Branches are tested in order, so an admin character of M,
        /// D, S, L or E is taken by the earlier shortcut. The method returns false in every case,
        /// so the key is never marked as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Strings.Asc gives the code of the first character. For an uppercase letter this
            // equals its Keys value, for example "A" gives 65, which is Keys.A.
            int adminModeChar = Strings.Asc(My.MyProject.Application.GetParameterValue("admin_mode_char"));
            if (keyData == (Keys.M | Keys.Shift | Keys.Control))
            {
                MaskId.Visible = !MaskId.Visible;
                if (MaskId.Visible)
                    MaskId.Focus();
            }
            else if (keyData == (Keys.D | Keys.Shift | Keys.Control))
            {
                // Only the On and Off states are toggled. Any other debug mode stays as it is and
                // is logged as debug mode.
                if (My.MyProject.Application.ClientSettings.DebugMode == DebugModeType.On)
                    My.MyProject.Application.ClientSettings.DebugMode = DebugModeType.Off;
                else if (My.MyProject.Application.ClientSettings.DebugMode == DebugModeType.Off)
                    My.MyProject.Application.ClientSettings.DebugMode = DebugModeType.On;
                if (My.MyProject.Application.ClientSettings.DebugMode != DebugModeType.Off)
                    AddDebugLog("Entered Debugmode");
                else
                    AddLog("Exit Debugmode");
            }
            else if (keyData == (Keys.S | Keys.Shift | Keys.Control))
            {
                txtLogging.Visible = !txtLogging.Visible;
            }
            else if (keyData == (Keys.L | Keys.Shift | Keys.Control))
            {
                SetReady();
            }
            else if (keyData == (Keys.E | Keys.Shift | Keys.Control))
            {
                // Runs a test check-in with member id "1". The admin shortcut below does the same
                // through the employee path.
                CheckIn("1", false, 0);
            }
            else if (keyData == ((Keys)adminModeChar | Keys.Control | Keys.Shift))
            {
                CheckInEmployee("1", false, 0);
            }
            else if (keyData == (Keys.U | Keys.Shift | Keys.Control))
            {
                AddLog("Upgrade Started");
                // Logs the text returned by the upgrade call, then shows a notice that closes
                // after 4000 ms. Show is not modal, so key handling continues right away.
                AddLog(ConnectedUser.UpgradeTorveNoClients(Application.StartupPath, ConnectedUser.ClientEdition.CheckIn));
                TouchDialog dialog = new TouchDialog("Upgrade Started", true, false, 800, 0, 2500);
                dialog.Timer2.Interval = 4000;
                dialog.Show();
            }
            return false;
        }

        /// <summary>
        /// Starts the camera on first use, sized to PictureMovie. While it runs, the method shows a
        /// frame in PictureMovie, plays the shutter sound and returns a second frame. It returns
        /// null if start-up fails, the camera is not running or an error is logged.
        /// </summary>
        private Image GetPicture()
        {
            try
            {
                if (mCamera == null)
                {
                    mCamera = new Drabezo.Utilities.Camera.Camera(PictureMovie.Width, PictureMovie.Height);
                    // Once set, mCamera is kept even when initCam fails, so later calls skip
                    // start-up and depend on iRunning.
                    if (!mCamera.initCam(PictureMovie.Handle.ToInt32()))
                        return null;
                    mCamera.copyFrame(PictureMovie, new RectangleF(0f, 0f, PictureMovie.Width, PictureMovie.Height));
                }
                if (mCamera.iRunning)
                {
                    PictureMovie.Image = mCamera.GetImage(PictureMovie, new RectangleF(0f, 0f, PictureMovie.Width, PictureMovie.Height));
                    PlayWavResource(ClientFolders.Content(new string[] { "Sounds", "camera.wav" }));
                    return mCamera.GetImage(PictureMovie, new RectangleF(0f, 0f, PictureMovie.Width, PictureMovie.Height));
                }
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "GetPicture", "D:\\Git\\wt-release-7090\\Club CheckIn\\Main.vb", 5337);
            }
            return null;
        }
    }
}
