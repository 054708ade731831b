/*
 * Runs a hidden tray form that, once the logon dialog completes, drives several timers. TimerMain
 * fills the outbox table and sends its rows as SMS through the mCore modem and as e-mail through
 * an SmtpClient, then runs daily, info and custom SQL jobs at configured times. Timer2 polls
 * calendar and POS data and switches court lights through an IowKit USB device, a UDP relay or a
 * serial IO box. TimerPrinter prints kitchen tickets. The characters of club_group_policy select
 * the features: index 1 backup, 2 SMS, 3 e-mail, 4 lights. App_DoneEvent must finish before the
 * timers' work can succeed, because it builds mListOfLightButtons and sets ConnectedUser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.Utilities.General;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using mCore;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace ClubServer
{
    /// <summary>
    /// The form stays hidden during startup and is hidden again by Timer3 two seconds after
    /// App_DoneEvent shows it. Clicking the tray icon shows it again. All database work goes
    /// through the ConnectedUser and Club properties or the application object they forward to.
    /// </summary>
    public class Main : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        /// <summary>
        /// The modem component is created and its NewMessageReceived handler wired in the
        /// constructor. ConnectMobile configures and connects it, ProcessSMS and SendMessage send
        /// through it, and CloseClubServer disconnects and disposes it.
        /// </summary>
        internal SMS objSMS;

        /// <summary>
        /// Slot 0 holds the handle returned by IowKitOpenDevice. Slots 1 to numIows-1 get the
        /// handles of devices 2 to numIows, so with three devices slots 0, 1 and 2 are used.
        /// </summary>
        readonly int[] iowHandles = new int[17];
        /// <summary>
        /// OpenGate and WriteLEDs share this buffer. Both set index 0 to 0 before each write, and
        /// only the first 3, 5 or 8 bytes are sent, depending on the product id.
        /// </summary>
        readonly byte[] data = new byte[17];
        /// <summary>
        /// Set from IowKitGetNumDevs in InitIoWarrior. WriteLEDs loops over this many handles;
        /// OpenGate writes to iowHandles[0] alone.
        /// </summary>
        int numIows;

        /// <summary>
        /// Stays null unless ConnectIOBOX finds com_port_iobox set. Timer2_Tick runs RunQuavoDex
        /// only when this is non-null, and CloseGate and OpenGate(int) write to it only then.
        /// </summary>
        SerialPort mComPortIOBOX1;
        /// <summary>
        /// App_DoneEvent builds this list: Button1-Button8 for the TCP/IP relay (index 4 of
        /// club_group_policy is "2") and all 16 buttons otherwise. Index i always holds the button
        /// for gate i+1, which the gate lookups in RunSportcentrumZalvinix rely on. It is null
        /// until App_DoneEvent reaches that step.
        /// </summary>
        List<LightButton> mListOfLightButtons;
        /// <summary>
        /// Member of the ticket being printed, or -1. PrintTickets sets it and the PrintPage
        /// handler reads it, because PrintDocument.Print raises that handler with no way to pass
        /// arguments.
        /// </summary>
        int mMemberId;
        /// <summary>
        /// Reused by CheckMessage for the sender's member and by the PrintPage handler for the
        /// ticket member. CheckMessage resets it to null before each lookup.
        /// </summary>
        Member mMember;
        /// <summary>
        /// Contacts that RunQuavoDex set on its previous run. The next run compares its new set
        /// against this one, clearing contacts that dropped out and setting new ones, so unchanged
        /// contacts get no serial write.
        /// </summary>
        private List<int> mContactsClosed1 = new List<int>();

        /// <summary>
        /// Logon dialog shown modally by SetCredentials. Its completion event runs App_DoneEvent,
        /// which finishes startup and closes it. LForm_Closed exits the process when it closes
        /// without a connected user.
        /// </summary>
        public ClubLogon lForm;

        /// <summary>
        /// Test-loop position advanced by Timer1_Tick. It wraps back to 1 after 8 gates on the
        /// relay or 16 otherwise.
        /// </summary>
        int mGate = 0;
        /// <summary>
        /// Flips between 0 and 1 on each RunSportcentrumZalvinix pass, so the tray icon alternates
        /// every 30 seconds while light polling runs.
        /// </summary>
        int lIcon = 0;
        /// <summary>
        /// Set true only after InitIoWarrior gets a device handle and writes the initial LED state.
        /// OpenGate writes the USB device only when this is true and the relay option is not
        /// selected.
        /// </summary>
        bool mConnectedIOunit = false;
        /// <summary>
        /// True once ConnectMobile sees the modem connected. ProcessMessagesOutBox uses it to
        /// choose between loading SMS rows and loading mail-only rows.
        /// </summary>
        bool mMobileConnected = false;
        /// <summary>
        /// Attachment set of the last outbox file id. ProcessEmails reloads it only when a row's
        /// FileId differs, so consecutive mails sharing a file id load the files once.
        /// </summary>
        EmailFiles mEmailFiles = null;

        /// <summary>
        /// Ticket being printed, or -1. PrintTickets also uses it to skip rows that follow a row of
        /// the same ticket.
        /// </summary>
        int mPrintTicketNo = 0;

        /// <summary>
        /// Starts as today, so DailyJobs first runs on the next calendar day after startup, on the
        /// first TimerMain tick of that day.
        /// </summary>
        DateTime mLastDateDailyTimer = DateTime.Today;
        /// <summary>
        /// App_DoneEvent resets this field and the two job dates below to yesterday, so their
        /// configured times can fire on the day of startup.
        /// </summary>
        DateTime mLastDateInfoTimer = DateTime.Today;
        DateTime mLastDateJobTimer1 = DateTime.Today;
        DateTime mLastDateJobTimer2 = DateTime.Today;
        /// <summary>
        /// Starts at the startup time, so the CheckWebManager call made during startup and the
        /// checks on each tick do nothing for the first 8 hours unless Ctrl+Shift+W moves it back.
        /// </summary>
        DateTime mLastCheckWebManagerTimer = DateTime.Now;

        /// <summary>
        /// Reentry guard for ProcessSMS, which calls DoEvents between messages so timer or
        /// window-message code can run meanwhile. ProcessSMS's finally block clears it, and so do
        /// TimerMain_Tick's finally and DailyJobs.
        /// </summary>
        public bool mSending = false;
        /// <summary>
        /// Counts modem reconnects after "3002" send errors. Reconnects stop after three, and each
        /// successful SMS resets the count to 0.
        /// </summary>
        int mGSMErrorCounter = 0;
        /// <summary>
        /// The client-setting modem port wins over the mobile_modem_com_port parameter. The value
        /// "SCAN" makes ConnectMobile try every serial port, and an empty value means no modem is
        /// used.
        /// </summary>
        string mMobileComport = "";
        /// <summary>
        /// DailyJobs resets this flag to false.
        /// </summary>
        public bool mSTOPEMAIL = false;

        /// <summary>
        /// Created once by ConnectEmail. While it is non-null ConnectEmail returns at once; on a
        /// connect error it is set back to null so the next ConnectEmail call, for example from
        /// DailyJobs, tries again.
        /// </summary>
        public SmtpClient MailClient;

        /// <summary>
        /// Its StringOK event is wired to SB_StringOK in the constructor. WndProc passes message
        /// 1024 to its BuildString, and the send loops call its PostString on a found client
        /// window.
        /// </summary>
        private readonly BuildStringType BS;
        private IPAddress GLOIP;
        private int GLOINTPORT;
        /// <summary>
        /// Created on the first SendMessageIPRelay call, with the address family taken from the
        /// relay address at that time, and then reused for every later relay command.
        /// </summary>
        private UdpClient udpClient;
        private byte[] bytCommand = new byte[0];

        private IContainer components;
        /// <summary>
        /// App_DoneEvent numbers Button1-Button16 as gates 1-16 and wires each to Button_Click.
        /// </summary>
        internal LightButton Button1;
        /// <summary>
        /// Test loop: each one-second tick lights the next gate alone. BtnLoop starts and stops it.
        /// </summary>
        internal System.Windows.Forms.Timer Timer1;
        internal Button BtnLoop;
        internal Button BtnStartListening;
        /// <summary>
        /// Light polling every 30 seconds, started and stopped by ToggleListening.
        /// </summary>
        internal System.Windows.Forms.Timer Timer2;
        internal LightButton Button2;
        internal LightButton Button3;
        internal LightButton Button4;
        internal LightButton Button5;
        internal LightButton Button6;
        internal LightButton Button7;
        internal LightButton Button8;
        internal LightButton Button9;
        internal LightButton Button10;
        internal LightButton Button11;
        internal LightButton Button12;
        internal LightButton Button13;
        internal LightButton Button14;
        internal LightButton Button15;
        internal LightButton Button16;
        internal NotifyIcon NotifyIcon1;
        internal Label lblMessage;
        internal System.Windows.Forms.Timer ClockTimer;
        internal Button btnConnect;
        internal PictureBox PictureBox1;
        internal DLPlanner DLPlanner1;
        /// <summary>
        /// Outbox and scheduler timer. The designer enables it with a 30-second interval;
        /// ProcessEmails may stretch the interval to several minutes after SMTP throttling.
        /// </summary>
        internal System.Windows.Forms.Timer TimerMain;
        private ComponentFactory.Krypton.Navigator.KryptonNavigator navigatorLeft;
        private ComponentFactory.Krypton.Navigator.KryptonPage pageListBox;
        /// <summary>
        /// Two-second one-shot started at the end of App_DoneEvent to hide the form again.
        /// </summary>
        internal System.Windows.Forms.Timer Timer3;
        internal RichTextBox txtLogging;
        /// <summary>
        /// Polls unprinted POS table items every 5 seconds once App_DoneEvent starts it.
        /// </summary>
        internal System.Windows.Forms.Timer TimerPrinter;
        internal DLPos DlPos1;
        internal System.Drawing.Printing.PrintDocument PrintTicketKitchen;
        private ComponentFactory.Krypton.Navigator.KryptonPage tabpageLights;
        internal Label Label1;
        internal Label Label2;
        internal Label Label3;
        internal Button Button17;
        internal Button Button18;
        internal ToolStripContainer ToolStripContainer1;
        internal ToolStrip ToolStrip1;
        internal ToolStripLabel ToolStripLabelConnection;
        internal ToolStripLabel ToolStripLabel4;
        internal ToolStripLabel ToolStripLabel5;
        internal ToolStrip ToolStrip2;
        internal ToolStripLabel lblNotConnected;
        internal ToolStripLabel ToolStripLabel1;
        internal ToolStripLabel ToolStripLabel2;
        internal ToolStrip ToolStrip3;
        internal ToolStripButton btnTaskbar;
        internal ToolStripSeparator ToolStripSeparator3;
        internal ToolStripButton btnHistory;
        internal ToolStripButton btnClose;
        internal ToolStripLabel LabelClock;
        internal ToolStripSeparator ToolStripSeparator2;


        /// <summary>
        /// Wires the modem and window-message handlers before anything else, then builds the
        /// controls, then blocks in SetCredentials until the logon dialog closes. App_DoneEvent
        /// does most setup from inside that dialog.
        /// </summary>
        public Main()
        {
            objSMS = new SMS();
            Load += Main_Load;
            FormClosing += Main_FormClosing;
            objSMS.NewMessageReceived += objSMS_NewMessageReceived;
            BS = new BuildStringType();
            BS.StringOK += SB_StringOK;
            // Hide is called before InitializeComponent; the form stays hidden until App_DoneEvent
            // calls Show.
            Hide();

            InitializeComponent();
            // ShowDialog inside SetCredentials means the constructor returns only after the logon
            // dialog has closed.
            SetCredentials();
        }
      
        /// <summary>
        /// Numeric parameter text is converted with the Visual Basic rules used throughout this
        /// form.
        /// </summary>
        static int ToInt(string aValue) => Conversions.ToInteger(aValue);

        public void AddLog(string aText)
        {
            AddLog(aText, Color.Gray);
        }

        /// <summary>
        /// Writes one line per '\r'-separated row into txtLogging, each line prefixed by a
        /// timestamp. Once the box holds over 1,000,000 characters it is emptied first. Every
        /// exception is swallowed, so logging can't break the caller.
        /// </summary>
        public void AddLog(string aText, Color aColor)
        {
            try
            {
                if (txtLogging.Text.Length > 1000000)
                    txtLogging.Text = string.Empty;

                string lText = string.Empty;
                // Splitting on '\r' leaves each '\n' at the start of the next row, and the Trim
                // below removes it. "A\r\nB" gives rows "A" and "B".
                foreach (string LogRow in aText.Split('\r'))
                {
                    txtLogging.SelectionStart = txtLogging.TextLength;
                    // lText is empty only for the first row, so the first timestamp is gray and
                    // the timestamps of continuation rows are white. That marks them as part of
                    // one entry.
                    if (lText == string.Empty)
                        txtLogging.SelectionColor = Color.Gray;
                    else
                        txtLogging.SelectionColor = Color.White;

                    lText = DateTime.Now.ToString("dd-MM-yyyy HH:mm:sss  ");
                    txtLogging.SelectionLength = lText.Length;
                    txtLogging.AppendText(lText);

                    txtLogging.SelectionStart = txtLogging.TextLength;
                    lText = LogRow.Trim();
                    txtLogging.SelectionLength = lText.Length;
                    txtLogging.SelectionColor = aColor;

                    txtLogging.AppendText(lText + "\r\n");
                }

                // The whole text is stored once per call, not once per row. Nothing is stored
                // before Club is set, and texts containing "Mail not sent" stay only in the box.
                if (Club is not null)
                {
                    if (!aText.Contains("Mail not sent"))
                        ConnectedUser.InsertServiceLoggingInformation(aText, "Club Server");
                }

                txtLogging.SelectionStart = txtLogging.TextLength;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Logs in dark orange only while ClientSettings exists and DebugMode is not DebugOff.
        /// Ctrl+Shift+D toggles that mode in ProcessCmdKey.
        /// </summary>
        public void AddDebugLog(string aText)
        {
            if (ClubServer.My.MyProject.Application.ClientSettings is null)
                return;
            if (ClubServer.My.MyProject.Application.ClientSettings.DebugMode == Drabezo.TorveNo.Logon.DebugModeType.DebugOff)
                return;

            AddLog(aText, Color.DarkOrange);
        }

        public void AddLogError(string aText)
        {
            AddLog(aText, Color.Red);
        }

        private void Main_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles the clicked button, then passes every lit button's gate to OpenGate. Because
        /// OpenGate relights exactly that set, clicking a lit button turns only that gate off.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            var lButton = (LightButton)sender;
            var lGateNumbers = new List<int>();
            lButton.Light = !lButton.Light;
            foreach (var lButton1 in mListOfLightButtons)
            {
                if (lButton1.Light == true)
                    lGateNumbers.Add(lButton1.GateNumber);
            }

            OpenGate(lGateNumbers);
        }

        /// <summary>
        /// All parameter reads in this form go through the application's Parameters object, which
        /// DailyJobs refreshes once a day.
        /// </summary>
        public string GetParameterValue(string aParameterName)
        {
            return ClubServer.My.MyProject.Application.Parameters.GetParameterValue(aParameterName, 0);
        }

        /// <summary>
        /// The character at index 4 of club_group_policy selects the light hardware: "0" none, "1"
        /// the USB IowKit device, "2" the TCP/IP relay, which is only logged here because
        /// SendMessageIPRelay opens its socket on first use. The policy text needs at least five
        /// characters, or Substring(4, 1) throws.
        /// </summary>
        private void InitIoWarrior()
        {
            if ((GetParameterValue("club_group_policy")).Substring(4, 1) == "0")
            {
                AddDebugLog("Lights option not configured (club_group_policy 0000X00)");
            }
            else if ((GetParameterValue("club_group_policy")).Substring(4, 1) == "1")
            {
                int lDevInfoSize;
                var lDeviceNameBuf = new byte[19];
                try
                {
                    // A handle of 0 means no device was found. The method returns with a warning
                    // icon and mConnectedIOunit stays false, so OpenGate never writes to the
                    // device.
                    iowHandles[0] = ioKit.IowKitOpenDevice();
                    if (iowHandles[0] == 0)
                    {
                        NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
                        lblMessage.Text = "Status: warrior steering device not found";
                        return;
                    }

                    numIows = ioKit.IowKitGetNumDevs();
                    // Devices 2 to numIows are stored one slot lower, in slots 1 to numIows-1,
                    // after the first device opened above.
                    for (int i = 2, loopTo = numIows; i <= loopTo; i++)
                        iowHandles[i - 1] = ioKit.IowKitGetDeviceHandle(i);
                    // Sets every port bit high on each device when the connection is made.
                    WriteLEDs(255);
                    lDevInfoSize = ioKit.IowKitGetSerialNumber(iowHandles[0], ref lDeviceNameBuf[0]);
                    lblMessage.Text = "Status: Connected";
                    AddLog("Connected to io-unit", Color.Green);
                    mConnectedIOunit = true;
                }
                catch (Exception ex)
                {
                    NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
                    lblMessage.Text = "Status: [Error] " + ex.Message;
                    AddLog("Lights option exception: " + ex.Message);
                }
            }
            else if ((GetParameterValue("club_group_policy")).Substring(4, 1) == "2")
            {
                // No connection is opened for the relay here; the status only shows the configured
                // address and port.
                AddLog("Using TCP/IP light controller " + GetParameterValue("ethernet_relay_ip_address") + " on port " + GetParameterValue("ethernet_relay_port"));
                lblMessage.Text = "Status: Connected TCP/IP light controller " + GetParameterValue("ethernet_relay_ip_address") + " on port " + GetParameterValue("ethernet_relay_port");
            }
        }
        /// <summary>
        /// Makes the buttons lit for exactly the given gates, then drives the selected hardware.
        /// Duplicate numbers do no harm, and a number with no button changes no button. Callers are
        /// Button_Click, Timer1_Tick and RunSportcentrumZalvinix.
        /// </summary>
        public void OpenGate(List<int> aGateNumbers)
        {
            foreach (var lButton in mListOfLightButtons)
                lButton.Light = false;
            foreach (int lNbr in aGateNumbers)
            {
                foreach (var lButton in mListOfLightButtons)
                {
                    if (lButton.GateNumber == lNbr)
                        lButton.Light = true;
                }
            }

            // On the relay, both commands are sent for every button in the list, lit ones with 660
            // and dark ones with 000. Each call rewrites the state of all 8 relay gates.
            if ((GetParameterValue("club_group_policy")).Substring(4, 1) == "2")
            {
                foreach (var lButton in mListOfLightButtons)
                {
                    if (lButton.Light == true)
                    {
                        SendMessageIPRelay("{CO|0|" + lButton.GateNumber.ToString() + "|660}");
                        SendMessageIPRelay("{RO|0|" + lButton.GateNumber.ToString() + "|660}");
                    }
                    else
                    {
                        SendMessageIPRelay("{CO|0|" + lButton.GateNumber.ToString() + "|000}");
                        SendMessageIPRelay("{RO|0|" + lButton.GateNumber.ToString() + "|000}");
                    }
                }
            }
            else if (mConnectedIOunit)
            {
                int lNoOfChannelsWritten;
                int lBuflen = 0;
                int lPortSetMask = 0;
                int lPortSetMask2 = 0;
                // A bit is set for each gate that is not in the list, so lit gates have their bit
                // cleared. For gates {1, 3}, lPortSetMask is 255 - 1 - 4 = 250 and lPortSetMask2
                // stays 255.
                if (aGateNumbers.IndexOf(1) == -1)
                    lPortSetMask = 1;
                if (aGateNumbers.IndexOf(2) == -1)
                    lPortSetMask = lPortSetMask + 2;
                if (aGateNumbers.IndexOf(3) == -1)
                    lPortSetMask = lPortSetMask + 4;
                if (aGateNumbers.IndexOf(4) == -1)
                    lPortSetMask = lPortSetMask + 8;
                if (aGateNumbers.IndexOf(5) == -1)
                    lPortSetMask = lPortSetMask + 16;
                if (aGateNumbers.IndexOf(6) == -1)
                    lPortSetMask = lPortSetMask + 32;
                if (aGateNumbers.IndexOf(7) == -1)
                    lPortSetMask = lPortSetMask + 64;
                if (aGateNumbers.IndexOf(8) == -1)
                    lPortSetMask = lPortSetMask + 128;
                if (aGateNumbers.IndexOf(9) == -1)
                    lPortSetMask2 = 1;
                if (aGateNumbers.IndexOf(10) == -1)
                    lPortSetMask2 = lPortSetMask2 + 2;
                if (aGateNumbers.IndexOf(11) == -1)
                    lPortSetMask2 = lPortSetMask2 + 4;
                if (aGateNumbers.IndexOf(12) == -1)
                    lPortSetMask2 = lPortSetMask2 + 8;
                if (aGateNumbers.IndexOf(13) == -1)
                    lPortSetMask2 = lPortSetMask2 + 16;
                if (aGateNumbers.IndexOf(14) == -1)
                    lPortSetMask2 = lPortSetMask2 + 32;
                if (aGateNumbers.IndexOf(15) == -1)
                    lPortSetMask2 = lPortSetMask2 + 64;
                if (aGateNumbers.IndexOf(16) == -1)
                    lPortSetMask2 = lPortSetMask2 + 128;
                // Only the first device is written. The report length follows its product id, and
                // an unknown product leaves lBuflen at 0.
                var lProductID = ioKit.IowKitGetProductId(iowHandles[0]);
                switch (lProductID)
                {
                    case var @case when @case == ioKit.IOWKIT_PRODUCT_ID_IOW24:
                        {
                            lBuflen = 3;
                            break;
                        }

                    case var case1 when case1 == ioKit.IOWKIT_PRODUCT_ID_IOW40:
                        {
                            lBuflen = 5;
                            break;
                        }

                    case var case2 when case2 == ioKit.IOWKIT_PRODUCT_ID_IOW56:
                        {
                            lBuflen = 8;
                            break;
                        }
                }

                // Only the first lBuflen bytes go out. With 3 bytes (IOW24), data[0] to data[2]
                // are sent, so the byte for gates 9-16 in data[3] reaches only the 5- and 8-byte
                // products.
                data[0] = 0;
                data[1] = 0;
                data[2] = (byte)lPortSetMask;
                data[3] = (byte)lPortSetMask2;
                lNoOfChannelsWritten = ioKit.IowKitWrite(iowHandles[0], 0, ref data[0], lBuflen);
                // IowKitWrite returns the number of bytes written; any other count shows a write
                // error in the status label and tray icon.
                if (lNoOfChannelsWritten != lBuflen)
                {
                    lblMessage.Text = "Status: [Error] Write failed";
                    NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
                }
            }

            // Member names are cleared for unlit buttons, so the brief switch-off check in
            // RunSportcentrumZalvinix only compares against courts that are actually lit.
            foreach (var lButton in mListOfLightButtons)
            {
                if (lButton.Light == false)
                    lButton.MemberName = string.Empty;
            }
        }
        /// <summary>
        /// For each device, fills bytes 1-7 with 255 and puts Value into the byte that matches the
        /// product (index 1, 4 or 7) before writing 3, 5 or 8 bytes. It is called only with 255 in
        /// this form, which sets all outputs high.
        /// </summary>
        private void WriteLEDs(byte Value)
        {
            int lNoOfBytesWritten;
            data[0] = 0;
            // Loops over handles 0 to numIows-1, the slots filled by InitIoWarrior.
            for (int j = 0, loopTo = numIows - 1; j <= loopTo; j++)
            {
                data[1] = 255;
                data[2] = 255;
                data[3] = 255;
                data[4] = 255;
                data[5] = 255;
                data[6] = 255;
                data[7] = 255;
                var lProductID = ioKit.IowKitGetProductId(iowHandles[j]);
                switch (lProductID)
                {
                    case var @case when @case == ioKit.IOWKIT_PRODUCT_ID_IOW24:
                        {
                            data[1] = Value;
                            lNoOfBytesWritten = ioKit.IowKitWrite(iowHandles[j], 0, ref data[0], 3);
                            break;
                        }

                    case var case1 when case1 == ioKit.IOWKIT_PRODUCT_ID_IOW40:
                        {
                            data[4] = Value;
                            lNoOfBytesWritten = ioKit.IowKitWrite(iowHandles[j], 0, ref data[0], 5);
                            break;
                        }

                    case var case2 when case2 == ioKit.IOWKIT_PRODUCT_ID_IOW56:
                        {
                            data[7] = Value;
                            lNoOfBytesWritten = ioKit.IowKitWrite(iowHandles[j], 0, ref data[0], 8);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Each tick lights the next gate alone. With the relay, mGate 8 becomes 9, which exceeds 8
        /// and wraps to 1; otherwise gates 1-16 cycle.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            mGate = mGate + 1;
            int lEnd;
            if ((GetParameterValue("club_group_policy")).Substring(4, 1) == "2")
                lEnd = 8;
            else
                lEnd = 16;
            if (mGate > lEnd)
                mGate = 1;
            var lGateNumbers = new List<int>() { mGate };
            OpenGate(lGateNumbers);
        }

        /// <summary>
        /// Toggles the test loop. The button shows the action it will take next: red with "Stop
        /// Loop" while running, light green with "Start Loop" while stopped.
        /// </summary>
        private void BtnLoop_Click(object sender, EventArgs e)
        {
            if (Timer1.Enabled == true)
            {
                Timer1.Stop();
                BtnLoop.BackColor = Color.LightGreen;
                BtnLoop.Text = "Start Loop";
                AddLog("Stop Loop");
            }
            else
            {
                Timer1.Start();
                BtnLoop.Text = "Stop Loop";
                BtnLoop.BackColor = Color.Red;
                AddLog("Start Loop");
            }
        }

        private void BtnStartListening_Click(object sender, EventArgs e)
        {
            ToggleListening();
        }

        /// <summary>
        /// Starts or stops Timer2 and shows the state in the caption and tray tooltip. Only
        /// stopping changes the tray icon, to the error icon; polling later sets the icon again.
        /// </summary>
        private void ToggleListening()
        {
            if (Timer2.Enabled == true)
            {
                Timer2.Stop();
                BtnStartListening.Text = "Start Listening";
                BtnStartListening.BackColor = Color.LightGreen;
                this.Text = "Club Server [Stopped] - " + ConnectedUser.DatabaseName;
                NotifyIcon1.Icon = ClubServer.Properties.Resources.server_error;
            }
            else
            {
                Timer2.Start();
                BtnStartListening.Text = "Stop Listening";
                BtnStartListening.BackColor = Color.Red;
                this.Text = "Club Server [Listening] - " + ConnectedUser.DatabaseName;
            }

            NotifyIcon1.Text = this.Text;
        }
        /// <summary>
        /// Collects the contacts to light from started POS items and ongoing calendar programs,
        /// then passes the whole set to OpenGate, so every contact missing from it goes dark. POS
        /// gates are claimed first, and calendar items skip contacts already claimed. Any exception
        /// is logged with its stack trace and hides the busy picture.
        /// </summary>
        private void RunSportcentrumZalvinix()
        {
            try
            {
                // Returns at once while the SQL connection test fails, leaving the lights in their
                // last state.
                if (!TestConnection.TestSqlConnection())
                    return;
                PictureBox1.Visible = true;
                var lPosItems = new DLPos.STPOSITEMDataTable();
                var lCalItems = new DLPlanner.STCALENDARDataTable();
                // Outside 9:00-22:59 the calendar table stays empty, so calendar-driven courts are
                // switched off.
                if (DateTime.Now.Hour >= 9 && DateTime.Now.Hour < 23)
                    ConnectedUser.WithConnection(cn => DLCalendarItems.FillByOngoing(cn, lCalItems, DateTime.Now, DateTime.Now));
                // With the non-short-circuit OR, POS items load at 9:00 or later and before 5:00.
                // Between 5:00 and 8:59 started POS items therefore light nothing.
                if (DateTime.Now.Hour >= 9 | DateTime.Now.Hour < 5)
                    ConnectedUser.WithConnection(cn => DLPosItems.FillByStarted(cn, lPosItems));
                // Contacts to light on this pass. POS gates go in first, and calendar items skip
                // any contact already present.
                var lUsedContacts = new List<int>();
                foreach (DLPos.STPOSITEMRow lRow in lPosItems.Rows)
                {
                    if (lRow.Isstarted_gate_nbrNull())
                    {
                        AddLog("Gate number not filled in for " + lRow.pos_name);
                    }
                    else
                    {
                        // The gate is claimed even when it is out of range. OpenGate then ignores
                        // it, because no button matches.
                        lUsedContacts.Add(lRow.started_gate_nbr);
                        // Gate numbers index mListOfLightButtons from 1. On the TCP controller
                        // that list holds only 8 buttons, so gates 9-16 are logged as invalid
                        // there.
                        if (lRow.started_gate_nbr > 0 & lRow.started_gate_nbr <= mListOfLightButtons.Count)
                        {
                            // Names are set only when the button is currently dark, so a running
                            // POS session keeps its first labels until the gate goes dark.
                            // MemberName holds the member id as text here.
                            if (mListOfLightButtons[lRow.started_gate_nbr - 1].Light == false)
                            {
                                AddLog("Open " + lRow.pos_name);
                                mListOfLightButtons[lRow.started_gate_nbr - 1].DeviceName = lRow.pos_name;
                                mListOfLightButtons[lRow.started_gate_nbr - 1].MemberName = lRow.started_member_id.ToString();
                            }
                        }
                        else
                        {
                            AddLog("Gate number " + lRow.started_gate_nbr.ToString() + " invalid for " + lRow.pos_name);
                        }
                    }
                }

                // Only calendar items with a program and a contact within the button range are
                // considered.
                foreach (DLPlanner.STCALENDARRow lRow in lCalItems.Rows)
                {
                    var lCalItem = new CalendarItem(ClubServer.My.MyProject.Application.ConnectedUser, lRow);
                    if (lCalItem.HasProgram)
                    {
                        if (lCalItem.Program.ContactNumber > 0 & lCalItem.Program.ContactNumber <= mListOfLightButtons.Count)
                        {
                            if (!lUsedContacts.Contains(lCalItem.Program.ContactNumber))
                            {
                                // ethernet_relay_only_when_present "2" lights the court without
                                // reservations. Any other value needs at least one current
                                // reservation, and "1" also needs a non-cancelled reservation
                                // marked present.
                                if (GetParameterValue("ethernet_relay_only_when_present") == "2" || lCalItem.CountCurrentReservations > 0)
                                {
                                    bool lPresent = true;
                                    if (GetParameterValue("ethernet_relay_only_when_present") == "1")
                                    {
                                        lPresent = false;
                                        foreach (var lReservation in lCalItem.Reservations)
                                        {
                                            if (lReservation.Cancelled == false & lReservation.Present == true)
                                                lPresent = true;
                                        }
                                    }

                                    if (lPresent)
                                    {
                                        // lBriefOff marks a court whose occupant has changed. It
                                        // is left out of this pass's set, so it goes dark for one
                                        // tick.
                                        bool lBriefOff = false;
                                        if (mListOfLightButtons[lCalItem.Program.ContactNumber - 1].Light == false)
                                            AddLog("Open " + lCalItem.Description + " [" + lCalItem.Duration.TotalMinutes.ToString() + " min.]");
                                        // The occupant is the first non-cancelled reservation's
                                        // full name, or empty when all are cancelled.
                                        string lMemberName = string.Empty;
                                        foreach (var lRes in lCalItem.Reservations)
                                        {
                                            if (lRes.Cancelled == false)
                                            {
                                                lMemberName = lRes.FullName;
                                                break;
                                            }
                                        }

                                        // Court lit for "A" and now booked by "B": lBriefOff is
                                        // set and the name becomes "B". OpenGate then darkens it
                                        // and clears the name, so the next tick sees an empty name
                                        // and lights it again about 30 seconds later.
                                        if (GetParameterValue("ethernet_relay_brief_turn_off") == "1")
                                        {
                                            if ((mListOfLightButtons[lCalItem.Program.ContactNumber - 1].MemberName ?? "") != (lMemberName ?? "") & (mListOfLightButtons[lCalItem.Program.ContactNumber - 1].MemberName ?? "") != string.Empty)
                                            {
                                                lBriefOff = true;
                                                AddLog(lCalItem.Description + ": Switch from " + mListOfLightButtons[lCalItem.Program.ContactNumber - 1].MemberName + " to " + lMemberName);
                                            }
                                        }

                                        mListOfLightButtons[lCalItem.Program.ContactNumber - 1].MemberName = lMemberName;
                                        mListOfLightButtons[lCalItem.Program.ContactNumber - 1].DeviceName = lCalItem.Description;
                                        if (!lBriefOff)
                                            lUsedContacts.Add(lCalItem.Program.ContactNumber);
                                    }
                                }
                            }
                        }
                    }
                }

                // Every contact in the list is lit and every other contact is turned off,
                // including those from an earlier pass.
                OpenGate(lUsedContacts);

                // Alternates the icon on each pass. With no USB device connected, the warning icon
                // replaces the default icon every other pass.
                if (lIcon == 0)
                {
                    lIcon = 1;
                    if (mConnectedIOunit == true)
                        SetDefaultIcon();
                    else
                        NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
                }
                else
                {
                    lIcon = 0;
                    NotifyIcon1.Icon = ClubServer.Properties.Resources.server_out;
                }

                PictureBox1.Visible = false;

            }
            catch (Exception ex)
            {
                // Errors are logged with the stack trace instead of the message.
                lblMessage.Text = "Status: [Error] " + ex.Message;
                AddLogError("Error RunSportcentrumZalvinix: " + ex.StackTrace);
                NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
                PictureBox1.Visible = false;
            }
        }

        /// <summary>
        /// Serial IO-box variant. It takes calendar items ongoing within a window from two hours
        /// before to two hours after now, sets the contacts newly wanted and clears those no longer
        /// wanted, then remembers the new set in mContactsClosed1.
        /// </summary>
        private void RunQuavoDex()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;
                PictureBox1.Visible = true;
                var lCalItems = new DLPlanner.STCALENDARDataTable();
                // The window passed to FillByOngoing runs from now minus 2 hours to now plus 2
                // hours.
                ClubServer.My.MyProject.Application.ConnectedUser.WithConnection(cn => DLCalendarItems.FillByOngoing(cn, lCalItems, DateTime.Now.AddHours(-2d), DateTime.Now.AddHours(2d)));
                var lActiveContacts = new List<int>();
                var lContactsToOpen = new List<int>();
                foreach (DLPlanner.STCALENDARRow lRow in lCalItems.Rows)
                {
                    var lCalItem = new CalendarItem(ClubServer.My.MyProject.Application.ConnectedUser, lRow);
                    // lGateNr comes from the room contact, or from the activity when the room has
                    // none. It only decides whether the item counts; the contact that is switched
                    // is always the activity's ContactNumber.
                    int lGateNr = 0;
                    if (lCalItem.Room is object && lCalItem.Room.ContactNumber is object && lCalItem.Room.ContactNumber > 0)
                        lGateNr = lCalItem.Room.ContactNumber.Value;
                    if (lGateNr == 0 && lCalItem.HasActivity)
                        lGateNr = lCalItem.Activity.ContactNumber;
                    if (lGateNr > 0 && lCalItem.HasActivity)
                    {
                        if (!lActiveContacts.Contains(lCalItem.Activity.ContactNumber))
                        {
                            // Start is logged only for contacts not set on the previous run, so
                            // each session is logged once.
                            if (!mContactsClosed1.Contains(lCalItem.Activity.ContactNumber))
                                AddLog("Start " + lCalItem.Description + " [" + lCalItem.Duration.TotalMinutes.ToString() + " min.] - Locatie:" + lCalItem.Room?.Description);
                            lContactsToOpen.Add(lCalItem.Activity.ContactNumber);
                        }
                    }
                }

                // Clears come before sets. Each serial write sleeps one second on the UI thread,
                // so a run with three changes blocks the form for about three seconds.
                foreach (int lContactNumber in mContactsClosed1)
                {
                    if (!lContactsToOpen.Contains(lContactNumber))
                        OpenGate(lContactNumber);
                }

                // Only contacts not already set on the previous run are written, so a steady
                // session sends nothing on later ticks.
                foreach (int lContactNumber in lContactsToOpen)
                {
                    if (!mContactsClosed1.Contains(lContactNumber))
                        CloseGate(lContactNumber);
                }

                PictureBox1.Visible = false;
                // Stored only after both loops finish. If an exception escapes first, the old set
                // remains and the next run repeats the changes.
                mContactsClosed1 = lContactsToOpen;
            }
            catch (Exception ex)
            {
                lblMessage.Text = "Status: [Error] " + ex.Message;
                AddLogError("Error RunQuavoDex: " + ex.StackTrace);
                NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
                PictureBox1.Visible = false;
            }
        }

        /// <summary>
        /// Any lights option in club_group_policy takes the RunSportcentrumZalvinix path. Otherwise
        /// the serial IO box is polled only between 8:00 and 22:59.
        /// </summary>
        private void Timer2_Tick(object sender, EventArgs e)
        {
            if ((GetParameterValue("club_group_policy")).Substring(4, 1) != "0")
            {
                RunSportcentrumZalvinix();
            }

            else if (mComPortIOBOX1 is object)
            {
                if (DateTime.Now.Hour >= 8 && DateTime.Now.Hour < 23)
                    RunQuavoDex();
            }
        }

        /// <summary>
        /// Shows the warning icon when SMS is enabled at index 2 of club_group_policy, a modem port
        /// is configured and the modem is not connected. In every other case it shows the default
        /// earth icon.
        /// </summary>
        private void SetDefaultIcon()
        {
            if ((GetParameterValue("club_group_policy")).Substring(2, 1) != "0" && mMobileComport.Length > 0 & mMobileConnected == false)
                NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
            else
                NotifyIcon1.Icon = ClubServer.Properties.Resources.server_earth;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            CloseClubServer();
        }

        /// <summary>
        /// Removes the tray icon, stops the two light timers and releases the modem before closing
        /// the form. The USB device is closed only when index 4 of club_group_policy is "1", and
        /// errors from that close are ignored.
        /// </summary>
        private void CloseClubServer()
        {
            NotifyIcon1.Dispose();
            Timer1.Stop();
            Timer2.Stop();
            if (objSMS is object)
            {
                objSMS.Disconnect();
                objSMS.Dispose();
            }

            try
            {
                // Opened only for policy "1" in InitIoWarrior, so closing is limited to that case.
                if ((GetParameterValue("club_group_policy")).Substring(4, 1) == "1")
                    ioKit.IowKitCloseDevice(iowHandles[0]);
            }
            catch (Exception ex)
            {
            }

            this.Close();
        }

        private void NotifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            Visible = true;
            ClockTimer.Start();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            InitIoWarrior();
        }

        private void ClockTimer_Tick(object sender, EventArgs e)
        {
            if (Visible == true)
                LabelClock.Text = DateTime.Now.ToLongTimeString();
        }

        /// <summary>
        /// With exactly four command-line arguments they are read as user name, password, server
        /// and database, in that order. Any other count starts an automatic logon with an empty
        /// model. ShowDialog blocks until the dialog closes.
        /// </summary>
        public void SetCredentials()
        {
            StartupEventArgs lEventArgs = ClubServer.My.MyProject.Application.AppStartupEvent;
            var lAppName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
            if (lEventArgs.CommandLine.Count == 4)
            {
                var lUserName = lEventArgs.CommandLine[0];
                var lPassword = lEventArgs.CommandLine[1];
                var lServer = lEventArgs.CommandLine[2];
                var lDatabase = lEventArgs.CommandLine[3];
                lForm = new ClubLogon(new ServerCredentialModel() { Catalog = lDatabase, Password = lPassword, Server = lServer, UserName = lUserName, AutoLogOn = true }, lAppName);
            }
            else
            {
                lForm = new ClubLogon(new ServerCredentialModel() { AutoLogOn = true }, lAppName);
            }

            lForm.CompleteEventHost.CompletedEventTriggered += App_DoneEvent;
            lForm.Closed += LForm_Closed;
            // App_DoneEvent runs from inside this modal call, when the dialog raises its
            // completion event.
            lForm.ShowDialog();
        }

        /// <summary>
        /// Finishes startup once the logon completes: sets the connected user, checks the database
        /// version, logs the active clubs, prepares lights, e-mail, modem and backup, then closes
        /// the dialog and shows the form. Progress is reported to the dialog in steps from 60 to
        /// 90. As an async void handler, any exception it throws is not returned to a caller.
        /// </summary>
        private async void App_DoneEvent(object sender, EventArgs e)
        {

            await lForm.SetProgress(60d, "Initialising General Tables..");
            // Without a connected user nothing else is set up, and LForm_Closed later exits the
            // process.
            if (lForm.ConnectedUser is null) return;
            ClubServer.My.MyProject.Application.ConnectedUser = lForm.ConnectedUser;

            ConnectedUser.InitGeneralDatatables(ClubServer.My.MyProject.Application.ClientSettings.DbOwner);

            if ((GetParameterValue("db_version")) != "3.0.0.0")
            {
                MessageBox.Show(ClubServer.My.MyProject.Application.Translate("msgDBVersionIncorrect", GetParameterValue("db_version")), ClubServer.My.MyProject.Application.Translate("ttlTorveNo") + ClubServer.My.MyProject.Application.Translate("lblVersion") + " " + ClubServer.My.MyProject.Application.Info.Version.ToString(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (ClubServer.My.MyProject.Application.ConnectedUser is null)
            {
                Environment.Exit(0);
                return;
            }

            // License properties are set before ConnectMobile calls Connect on the component.
            objSMS.License().Company = "SAMPLE COMPANY";
            objSMS.License().LicenseType = "LITE-DISTRIBUTION";
            objSMS.License().Key = "XXXX-XXXX-XXXX-XXXX";
            if (ConnectedUser.UpgradeFactory.UpgradeDatabase(true))
              AddLog("Database Upgraded", Color.Green);
            
            // Records this machine, assembly and executable path as a client logon.
            Club.InsertClientLogon(System.Environment.MachineName, ClubServer.My.MyProject.Application.Info.AssemblyName, System.Windows.Forms.Application.ExecutablePath, "", -1);

            ToolStripLabelConnection.Text = ClubServer.My.MyProject.Application.Translate("lblConnectedTo", "[" + ConnectedUser.DatabaseName + "] on [" + ConnectedUser.DatabaseServer + "]");
            navigatorLeft.SelectedIndex = 0;

            this.Text = "Club Server - " + ConnectedUser.DatabaseName;
            NotifyIcon1.Text = this.Text;

            // Yesterday's date lets the info job and both custom jobs fire at their configured
            // times on the day of startup; the daily job date is not reset.
            mLastDateInfoTimer = DateTime.Today.Subtract(new TimeSpan(1, 0, 0, 0));
            mLastDateJobTimer1 = DateTime.Today.Subtract(new TimeSpan(1, 0, 0, 0));
            mLastDateJobTimer2 = DateTime.Today.Subtract(new TimeSpan(1, 0, 0, 0));

            string lText = string.Format("Club Server v{0}", ClubServer.My.MyProject.Application.Info.Version);
            AddLog(lText, Color.Black);
            foreach (Club lClub in ConnectedUser.Clubs)
            {
                if (lClub.Active == true)
                {
                    lText = string.Format("Club Id {0}: {1}", lClub.Id, lClub.Description);
                    if (lClub.ClubMemberId > 0)
                        lText += string.Format(" - Customer Id [{0}]", lClub.ClubMemberId);
                    // The club currently selected in the application gets "(*)" after its line.
                    if (Club.Id == lClub.Id)
                        lText += " (*)";
                    AddLog(lText, Color.Blue);
                }
            }

            BtnLoop.BackColor = Color.Red;
            BtnStartListening.BackColor = Color.Red;
            // Connects the light hardware before the button list below exists, so OpenGate must
            // not run during this call.
            InitIoWarrior();

            Button1.GateNumber = 1;
            Button2.GateNumber = 2;
            Button3.GateNumber = 3;
            Button4.GateNumber = 4;
            Button5.GateNumber = 5;
            Button6.GateNumber = 6;
            Button7.GateNumber = 7;
            Button8.GateNumber = 8;
            Button9.GateNumber = 9;
            Button10.GateNumber = 10;
            Button11.GateNumber = 11;
            Button12.GateNumber = 12;
            Button13.GateNumber = 13;
            Button14.GateNumber = 14;
            Button15.GateNumber = 15;
            Button16.GateNumber = 16;
            // Buttons 1-8 always form the first eight entries. Buttons 9-16 are added unless the
            // relay, which has 8 gates, is selected.
            mListOfLightButtons = new List<LightButton>() { Button1, Button2, Button3, Button4, Button5, Button6, Button7, Button8 };
            if ((GetParameterValue("club_group_policy")).Substring(4, 1) != "2")
            {
                mListOfLightButtons.Add(Button9);
                mListOfLightButtons.Add(Button10);
                mListOfLightButtons.Add(Button11);
                mListOfLightButtons.Add(Button12);
                mListOfLightButtons.Add(Button13);
                mListOfLightButtons.Add(Button14);
                mListOfLightButtons.Add(Button15);
                mListOfLightButtons.Add(Button16);
            }

            // All 16 buttons get the handler, but Button_Click only gathers gates from
            // mListOfLightButtons, so in relay mode buttons 9-16 never reach the hardware.
            Button1.Click += Button_Click;
            Button2.Click += Button_Click;
            Button3.Click += Button_Click;
            Button4.Click += Button_Click;
            Button5.Click += Button_Click;
            Button6.Click += Button_Click;
            Button7.Click += Button_Click;
            Button8.Click += Button_Click;
            Button9.Click += Button_Click;
            Button10.Click += Button_Click;
            Button11.Click += Button_Click;
            Button12.Click += Button_Click;
            Button13.Click += Button_Click;
            Button14.Click += Button_Click;
            Button15.Click += Button_Click;
            Button16.Click += Button_Click;
            txtLogging.ReadOnly = true;

            NotifyIcon1.Text = this.Text;

            // Light polling starts automatically whenever a lights option is configured.
            if ((GetParameterValue("club_group_policy")).Substring(4, 1) != "0")
            {
                tabpageLights.Visible = true;
                ToggleListening();
            }

            await lForm.SetProgress(65d, "Connect Email...");
            ConnectEmail();
            await lForm.SetProgress(70d, "Connect Mobile...");
            // ConnectIOBOX opens the serial box. Listening starts for it only if the port actually
            // opened and polling is not already running.
            ConnectIOBOX();
            if (mComPortIOBOX1 is object && mComPortIOBOX1.IsOpen && !Timer2.Enabled)
                ToggleListening();
            // The argument 0 marks the first attempt; ConnectMobile retries itself once with 1
            // after an exception.
            ConnectMobile(0);
            await lForm.SetProgress(75d, "Check WebManager...");
            CheckWebManager();
            Club.CleanOutboxJob();
            await lForm.SetProgress(90d, "Backup...");
            BackupDatabase();

            AddLog("-------------------------------------------------------------");
            // "*" as job time runs club_server_job once at startup. TimerMain compares the value
            // with a clock time, which "*" never matches.
            if (GetParameterValue("club_server_job_timestamp") == "*")
            {
                string lJob = GetParameterValue("club_server_job").Trim();
                CustomDatabaseJob(lJob);
            }

            // Timer3 hides the form again two seconds after it is shown below.
            Timer3.Start();

            // Table-ticket printing is enabled only when bar_print_table_tickets_nbr is "-1".
            if ((GetParameterValue("bar_print_table_tickets_nbr")) == "-1")
            {
                TimerPrinter.Start();
                AddLog("Tableticket printer service started", Color.Black);
            }
            // The dialog is closed before Show, so LForm_Closed sees a connected user and does not
            // exit.
            lForm.Close();
            Show();
        }

        /// <summary>
        /// Exits the process when the logon dialog closes without a connected user; any exception
        /// here is ignored.
        /// </summary>
        private void LForm_Closed(object sender, EventArgs e)
        {
            try
            {
                if (lForm.ConnectedUser is null)
                {
                    lForm.Close();
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Loads up to the selected rows into DLPlanner1.STOUTBOX, then sends them. ProcessSMS
        /// handles the rows without "@", and ProcessEmails the rows with "@" and ".". The SMS and
        /// e-mail steps have separate try blocks, so an SMS failure still lets e-mail run.
        /// </summary>
        public void ProcessMessagesOutBox()
        {
            try
            {
                // With no modem connected, the "@" filters load mail rows only.
                if ( mMobileConnected == true)
                {
                    // A modem port in client settings selects the custom fill function with that
                    // port. With index 3 of club_group_policy at "2" (mail through the web
                    // platform), "@" is passed to the NotLike fill.
                    if (ClubServer.My.MyProject.Application.ClientSettings.ComPortMobileModem.Length > 0)
                    {
                        AddDebugLog("ProcessMessagesOutBox - FillByCustomFunction: " + mMobileComport);
                        ConnectedUser.WithConnection(cn => DLOutbox.FillByCustomFunction(cn, DLPlanner1.STOUTBOX, string.Empty, DateTime.Now, mMobileComport));
                    }
                    else if ((GetParameterValue("club_group_policy")).Substring(3, 1) == "2")
                    {
                        AddDebugLog("ProcessMessagesOutBox - TOP 100 - Filter: @");
                        ConnectedUser.WithConnection(cn => DLOutbox.FillByTop100NotLike(cn, DLPlanner1.STOUTBOX, "@", DateTime.Now));
                    }
                    else
                    {
                        AddDebugLog("ProcessMessagesOutBox - TOP 100");
                        ConnectedUser.WithConnection(cn => DLOutbox.FillByTop100ClubServer(cn, DLPlanner1.STOUTBOX, string.Empty, string.Empty, DateTime.Now));
                    }

                    // ProcessSMS sends only rows without "@". The mail rows in the same table are
                    // left for ProcessEmails.
                    ProcessSMS();
                }
                else
                {
                    AddDebugLog("ProcessMessagesOutBox - only mails");
                    ConnectedUser.WithConnection(cn => DLOutbox.FillByTop100ClubServer(cn, DLPlanner1.STOUTBOX, "@", "@", DateTime.Now));
                }
            }

            catch (Exception ex)
            {
                AddLogError("ProcessSMS: " + ex.Message);
            }

            try
            {
                ProcessEmails();
            }
            catch (Exception ex)
            {
                AddLogError("ProcessEmails: " + ex.Message);
            }
            // The send loops set the out icon per row; this restores the normal or warning icon
            // afterwards.
            SetDefaultIcon();
        }

        /// <summary>
        /// Used with Invoke so that CheckMessage runs on the UI thread when the modem raises its
        /// event on another thread.
        /// </summary>
        private delegate void SmsReceivedDelegate(PlannerSMS aSMS);

        /// <summary>
        /// Stores an incoming SMS in the inbox, owned by the matching member, sales agent, employee
        /// or the current club, then signals clients with "INBOX". A message starting with "STOP"
        /// removes the member's mobile number instead and is answered, not stored.
        /// </summary>
        private void CheckMessage(PlannerSMS aSMS)
        {
            if (!TestConnection.TestSqlConnection())
            {
                AddDebugLog("No SQL Connection");
                return;
            }

            // Cleared first so that a failed lookup below leaves no member from an earlier
            // message.
            mMember = null;
            string lFullName = string.Empty;
            Employee lEmployee = null;
            int? lEmployeeId = null;
            Cursor = Cursors.WaitCursor;
            try
            {
                // If the member lookup throws, the catch below treats the sender as unknown and
                // tries the employee lookup instead.
                mMember = new Member(ConnectedUser, aSMS.OriginatorAddress.ToString(), IdType.Mobile);
                lFullName = mMember.FullName;

                // Check Disable SMS
                if (aSMS.Message.ToUpper().StartsWith("STOP"))
                {
                    // The old number is kept in the member note before UpdateMobile clears it.
                    mMember.Note += "\r\n" + ClubServer.My.MyProject.Application.Translate("LBLMOBILE") + ": " + mMember.MobileNumber;
                    // The reply is in French when the member's language is "FR" and in Dutch
                    // otherwise. It goes through SendMessage, which stores a sent copy.
                    mMember.UpdateMobile(string.Empty, "STOP SMS");
                    if (mMember.LanguageId == "FR")
                        SendMessage("Vous avez été désinscrit de notre liste de diffusion avec succès", aSMS.OriginatorAddress.ToString(), mMember.OwnerId, 0, aSMS.Message, true, mMember.MemberId);
                    else
                        SendMessage("U bent succesvol uitgeschreven uit onze mailinglist", aSMS.OriginatorAddress.ToString(), mMember.OwnerId, 0, aSMS.Message, true, mMember.MemberId);
                    // Returning here keeps STOP messages out of the inbox.
                    return;
                }

            }
            catch (Exception ex)
            {
                mMember = null;
                // Addresses longer than 9 characters become "%" plus everything after the first
                // three characters, a wildcard match on the tail. "+99123456789" gives
                // "%123456789".
                string lId = aSMS.OriginatorAddress.Trim();
                if (aSMS.OriginatorAddress.Length > 9)
                    lId = "%" + aSMS.OriginatorAddress.Substring(3).Trim();
                int? lEmpId = ConnectedUser.WithConnection(cn => DLEmployees.GetEmpIdByMobile(cn, lId));
                // An employee is used only when an id is found and the pattern is longer than 5
                // characters.
                if (lEmpId.HasValue && lId.Length > 5)
                {
                    lEmployee = new Employee(ConnectedUser, lEmpId.Value);
                    lFullName = lEmployee.FullName;
                    lEmployeeId = lEmployee.EmployeeId;
                }
            }

            // Both sender and text must be empty for the message to be dropped.
            if (aSMS.OriginatorAddress.Trim() == string.Empty & aSMS.Message.Trim() == string.Empty)
            {
                AddDebugLog("Return Empty Message");
                return;
            }
            try
            {
                if (mMember is null)
                {
                    // unknown but maybe we have a sales agent with this mobile?
                    if (Club.AllowSales)
                    {
                        // With sales enabled, an unknown sender matching a sales agent's mobile is
                        // stored with the agent's name, owner and sale id, and processing ends
                        // there.
                        int? lSaleId = ConnectedUser.SaleSaleFactory.SelectIdByMobile(aSMS.OriginatorAddress.ToString());
                        if (lSaleId.HasValue)
                        {
                            var lSale = new Drabezo.TorveNo.BusinessLayer.Sales.Sale(ConnectedUser, lSaleId.Value);
                            ConnectedUser.WithConnection(cn => DLInbox.Insert(cn, aSMS.OriginatorAddress, aSMS.Message, string.Empty, DateTime.Now, false, lSale.FullName, false, lSale.OwnerId, null, null, lSaleId.Value));
                            return;
                        }
                    }

                    // Other unknown senders are stored under the current club, with the employee
                    // id when the employee lookup matched.
                    ConnectedUser.WithConnection(cn => DLInbox.Insert(cn, aSMS.OriginatorAddress, aSMS.Message, string.Empty, DateTime.Now, false, lFullName, false, ClubServer.My.MyProject.Application.Club.Id, null, lEmployeeId));
                }
                else
                    ConnectedUser.WithConnection(cn => DLInbox.Insert(cn, aSMS.OriginatorAddress, aSMS.Message, string.Empty, DateTime.Now, false, lFullName, false, mMember.OwnerId, mMember.MemberId, lEmployeeId));

                // A non-empty return from SignalClients is error text; it is only logged.
                string lRetNotify = ConnectedUser.SignalClients("INBOX", 0);
                if (lRetNotify.Length > 0)
                {
                    AddLogError("SignalClients: " + lRetNotify);
                }
            }
            catch (Exception ex)
            {
                AddLogError(ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs once per day from TimerMain_Tick when club_server_run_daily_jobs is "1". It backs
        /// up the database, refreshes caches and parameters, retries the e-mail connection, runs
        /// the daily database job, reads the modem inbox, then resets the send flags and restarts
        /// TimerMain.
        /// </summary>
        private void DailyJobs()
        {
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            AddLog("-------------------------------------------------------------");
            // Sleeps 30 seconds on the UI thread, so the form does not respond during that time.
            Thread.Sleep(30000);
            BackupDatabase();
            try
            {
                // Setting Employees and Subscriptions to null clears those cached lists on the
                // connected user.
                ConnectedUser.Activities.Refresh();
                ClubServer.My.MyProject.Application.Parameters.Refresh();
                ConnectedUser.Employees = null;
                ConnectedUser.Subscriptions = null;
            }
            catch (Exception ex)
            {
                AddLogError("RefreshParameters: " + ex.Message);
            }

            try
            {
                // ConnectEmail returns at once when MailClient already exists, so this only
                // retries after an earlier failure.
                ConnectEmail();
            }
            catch (Exception ex)
            {
                AddLogError("ConnectEmail: " + ex.Message);
            }

            try
            {
                // The general daily database job runs only when club_server_daily_jobs is "1".
                if (GetParameterValue("club_server_daily_jobs") == "1")
                {
                    Club.DailyDatabaseJob("Club Server");
                    AddLog("General DailyDatabaseJob success");
                }
            }
            catch (Exception ex)
            {
                AddLogError("CleanDatabaseJob: " + ex.Message);
            }

            ProcessMessagesMobile();
            mSending = false;
            mSTOPEMAIL = false;
            // The methods called above stop and start TimerMain themselves; this makes sure it
            // runs again afterwards.
            TimerMain.Start();
        }

        /// <summary>
        /// Sends a heartbeat for each active club at most every 8 hours. A changed license is
        /// logged, and a pushed upgrade starts the client upgrade.
        /// </summary>
        private void CheckWebManager()
        {
            try
            {
                // Ctrl+Shift+W moves the last check back to yesterday midnight, so the next call
                // passes this test.
                if (DateTime.Now.Subtract(mLastCheckWebManagerTimer).TotalHours > 8)
                {
                    AddLog("Checking WebManager..");
                    // The time is stored before the loop, so a failure part way through waits
                    // another 8 hours instead of retrying on the next tick.
                    mLastCheckWebManagerTimer = DateTime.Now;
                    foreach (Drabezo.TorveNo.BusinessLayer.Club lClub in ConnectedUser.Clubs)
                    {
                        if (lClub.Active == true)
                        {
                            AddDebugLog("Checking: " + lClub.Description);
                            var lUpdateClub = new Drabezo.TorveNo.BusinessLayer.Club(ClubServer.My.MyProject.Application.ConnectedUser, lClub.Id);
                            // A new Club object is built per club id before sending the heartbeat.
                            ClubInfoReturn lResultClassEnum = lUpdateClub.SendHeartbeat();
                            if (lResultClassEnum == ClubInfoReturn.LicenseDateChanged)
                                AddLog("Webmanager: New license key installed for <" + lClub.Description + ">");
                            else if (lResultClassEnum == ClubInfoReturn.UpgradePushed)
                            {
                                AddLog("Webmanager: Upgrade Pushed ");
                                AddDebugLog(ConnectedUser.UpgradeTorveNoClients(System.Windows.Forms.Application.StartupPath, Drabezo.TorveNo.BusinessLayer.ConnectedUser.ClientEdition.TorveNo));
                            }
                        }
                    }

                    AddDebugLog("Checking WebManager finished");
                }
            }
            catch (Exception ex)
            {
                AddLogError("CheckWebManager: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the Club.GetSMSInfo text as an outbox item to each recipient in
        /// club_server_info_recipients. TimerMain is stopped for the duration and started again
        /// afterwards.
        /// </summary>
        private void InfoJob()
        {
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            try
            {
                if (GetParameterValue("club_server_info_recipients").Length > 0)
                {
                    TimerMain.Stop();
                    string lResult = Club.GetSMSInfo();
                    if ((lResult ?? "") != string.Empty)
                    {
                        string[] lRecipients = GetParameterValue("club_server_info_recipients").Split(';');
                        bool lSaveCopy = true;
                        // A "*" anywhere in the list turns off save_copy for every recipient.
                        if (GetParameterValue("club_server_info_recipients").Contains("*"))
                            lSaveCopy = false;
                        foreach (string lRecipient in lRecipients)
                        {
                            if (lRecipient.Length > 3)
                                ConnectedUser.WithConnection(cn => DLOutbox.Insert(cn, null, "Club Info", lResult, lRecipient, System.DateTime.Now, string.Empty, System.Environment.MachineName, lSaveCopy, 0, string.Empty, Club.Id));
                        }

                        AddLog("ClubInfo: " + lResult);
                    }
                    else
                    {
                        AddLog("ClubInfo: empty result, nothing to send.");
                    }

                    TimerMain.Start();
                    return;
                }
            }
            catch (Exception ex)
            {
                AddLogError("InfoJob: " + ex.Message);
                TimerMain.Start();
            }
        }

        /// <summary>
        /// Executes the SQL text from a job parameter. Empty text does nothing; errors are logged
        /// and sent with SendClubError. The finally block restarts TimerMain on every path.
        /// </summary>
        private void CustomDatabaseJob(string aJob)
        {
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            try
            {
                if (aJob.Length > 0)
                {
                    TimerMain.Stop();
                    AddLog("Start Database Job [" + aJob + "]");
                    // The job text runs as given. A SqlException and any other exception are
                    // handled the same way below.
                    ConnectedUser.ExecuteSQL(aJob, true);
                    AddLog("Custom Database Job [" + aJob + "] executed");
                    TimerMain.Start();
                }
            }
            catch (SqlException ex)
            {
                AddLogError("Custom Database Job [" + aJob + "]: " + ex.Message);
                ConnectedUser.SendClubError("CustomDatabaseJob " + aJob + " Error on " + Club.Description + "\r\n" + ex.Message, System.Environment.MachineName);
            }
            catch (Exception ex)
            {
                AddLogError("Custom Database Job [" + aJob + "]: " + ex.Message);
                ConnectedUser.SendClubError("CustomDatabaseJob " + aJob + " Error on " + Club.Description + "\r\n" + ex.Message, System.Environment.MachineName);
            }
            finally
            {
                TimerMain.Start();
            }
        }
        /// <summary>
        /// Creates MailClient once, and only when index 3 of club_group_policy is "1". "2" means
        /// mail goes through the web platform and creates no client here. The outcome is written to
        /// the club_server_mail_status parameter for other clients to read.
        /// </summary>
        internal void ConnectEmail()
        {
            try
            {
                if (MailClient is object)
                    return;
                string lHost = GetParameterValue("mail_host_out");
                string lUser = string.Empty;
                string lPassword = string.Empty;
                if ((GetParameterValue("club_group_policy")).Substring(3, 1) != "1")
                {
                    if ((GetParameterValue("club_group_policy")).Substring(3, 1) == "2")
                    {
                        AddLog("Email server option via Web Platform");
                    }
                    else
                    {
                        AddLog("Email server option not configured (club_group_policy 000X000)");
                    }

                    return;
                }

                var lCustomSmtpType = "SMTP SERVER";
                string lCustomSMTPPortNr = GetParameterValue("mail_host_out_port");
                if ((GetParameterValue("mail_enable_ssl")) == "1")
                    lCustomSmtpType = "SSL SMTP SERVER";
                AddLog("Using " + lCustomSmtpType + " <" + lHost + "> port " + lCustomSMTPPortNr + "...");
                // A port text that can't convert throws here. The catch then resets MailClient and
                // stores the error as the mail status.
                MailClient = new SmtpClient(lHost, ToInt(lCustomSMTPPortNr)) { };
                {
                    var withBlock = MailClient;
                    withBlock.EnableSsl = GetParameterValue("mail_enable_ssl") == "1";
                    lUser = GetParameterValue("mail_username");
                    lPassword = GetParameterValue("mail_password");
                    string lMsgTxt = "";
                    // Credentials are set only when mail_username is filled. The logged text masks
                    // the password with one '*' per character, so "abc" shows as "***".
                    if (lUser.Length > 0)
                    {
                        withBlock.UseDefaultCredentials = false;
                        withBlock.Credentials = new NetworkCredential(lUser, lPassword);
                        if (GetParameterValue("mail_sender").Length > 0)
                            lMsgTxt = "Connected to " + lCustomSmtpType + " with " + lUser + "/" + new string('*', lPassword.Length) + " | using " + GetParameterValue("mail_sender");
                        else
                            lMsgTxt = "Connected to " + lCustomSmtpType + " with " + lUser + "/" + new string('*', lPassword.Length);
                    }
                    else
                    {
                        if (GetParameterValue("mail_sender").Length > 0)
                            lMsgTxt = "Connected to " + lCustomSmtpType + " | using " + GetParameterValue("mail_sender");
                        else
                            lMsgTxt = "Connected to " + lCustomSmtpType;
                    }

                    AddLog(lMsgTxt, Color.Green);
                    if (GetParameterValue("mail_sender").Length > 0)
                        lMsgTxt = "Connected to " + lCustomSmtpType + " " + lHost + ":" + lCustomSMTPPortNr + " | using " + GetParameterValue("mail_sender");
                    else
                        lMsgTxt = "Connected to " + lCustomSmtpType + " " + lHost + ":" + lCustomSMTPPortNr;
                    // The stored status holds host, port and sender but no credentials.
                    ClubServer.My.MyProject.Application.Parameters.Update(lMsgTxt, "club_server_mail_status", "Club Server");
                    // Starting TimerMain here makes a successful connect resume outbox processing.
                    TimerMain.Start();
                }
            }
            catch (Exception ex)
            {
                MailClient = null;
                AddLogError(ex.Message);
                ClubServer.My.MyProject.Application.Parameters.Update(ex.Message, "club_server_mail_status", "Club Server");
            }
        }

        /// <summary>
        /// Sends each mail row of DLPlanner1.STOUTBOX through MailClient, deletes sent rows and
        /// stores sent copies. Rows with permanent errors are marked failed, and other errors are
        /// kept for retry. The TimerMain interval is set from the outcome: 30 seconds normally,
        /// longer after throttling.
        /// </summary>
        private void ProcessEmails()
        {
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            // TimerMain stays stopped for the whole run and is restarted at the end, so a slow run
            // cannot overlap the next tick.
            TimerMain.Stop();
            try
            {
                // FindWindow returns 0 when no TorveNo window for this club is open. In that
                // case no notification is posted.
                int lWindowsHandle = (int)FindWindow(null, "TorveNo " + Club.Description);
                int lEmailsFailed = 0;
                bool lTooManyMessages = false;
                // Wait time in minutes after a "too many" SMTP reply. It stays 1 unless the reply
                // names 5, 10, 15 or 60 minutes, or 1 hour.
                int lTooManyMessagesMin = 1;
                int lMailSent = 0;
                if ((GetParameterValue("club_group_policy")).Substring(3, 1) == "1")
                {
                    if (MailClient is object)
                    {
                        try
                        {
                            var lSMTPMailClient = new SMTP();
                            // The start is logged only for runs with more than one row.
                            if (DLPlanner1.STOUTBOX.Rows.Count > 1)
                                AddLog("Start Processing " + DLPlanner1.STOUTBOX.Rows.Count.ToString() + " items in outbox..");
                            foreach (DLPlanner.STOUTBOXRow lRow in DLPlanner1.STOUTBOX.Rows)
                            {
                                NotifyIcon1.Icon = ClubServer.Properties.Resources.server_out;
                                if (!(lRow.RowState == DataRowState.Deleted))
                                {
                                    // Only recipients containing both "@" and "." are mail rows;
                                    // the SMS rows in the same table are skipped.
                                    if (lRow.recipient_address.Contains("@") && lRow.recipient_address.Contains("."))
                                    {
                                        AddDebugLog("lRow.recipient_address: " + lRow.recipient_address);
                                        // lMailSent counts attempts, not successes, and decides
                                        // whether "MAIL SENT" is posted after the loop.
                                        lMailSent += 1;
                                        var lOutboxEmail = new OutboxItem(ConnectedUser, lRow.message_id);
                                        var lMail = new PlannerMailMessage();
                                        AddDebugLog("lOutboxEmail created, message_id: " + lRow.message_id.ToString());
                                        string lFromAddress = lOutboxEmail.FromAddress;
                                        string lFromDisplayName = string.Empty;
                                        // A From address without "@" is replaced by the owner
                                        // club's e-mail, or club 1's when the owner club is
                                        // unknown. A real address takes its display name from the
                                        // first employee with exactly that address.
                                        if (!lOutboxEmail.FromAddress.Contains("@"))
                                        {
                                            if (ConnectedUser.Clubs.FindByClubId(lRow.owner_id) is null)
                                            {
                                                lFromAddress = ConnectedUser.Clubs.FindByClubId(1).Email;
                                            }
                                            else
                                            {
                                                lFromAddress = ConnectedUser.Clubs.FindByClubId(lRow.owner_id).Email;
                                            }

                                        }
                                        else
                                        {
                                            foreach (Employee lEmployee in ConnectedUser.Employees)
                                            {

                                                if (lEmployee.EmailAddress.Contains("@"))
                                                {
                                                
                                                    if (lEmployee.EmailAddress == lFromAddress)
                                                    {
                                                        
                                                        if (lEmployee.EmailDisplayName.Length > 0)
                                                            lFromDisplayName = lEmployee.EmailDisplayName;
                                                        break;
                                                    }
                                                }

                                            }
                                        }

                                        AddDebugLog("lFromAddress: " + lFromAddress);
                                        // If the resolved address still lacks "@", the mail_from
                                        // and mail_display_name parameters are used instead.
                                        if (lFromAddress.Contains("@"))
                                        {
                                            // Without an employee display name, an existing owner
                                            // club with an "@" in its e-mail supplies the display
                                            // name.
                                            if (lFromDisplayName == string.Empty & lRow.owner_id > 0)
                                            {
                                                if (ConnectedUser.Clubs.FindByClubId(lRow.owner_id) is null)
                                                {
                                                    AddLog("Owner does not exist: " + lRow.owner_id.ToString());
                                                }
                                                else
                                                {
                                                    if (ConnectedUser.Clubs.FindByClubId(lRow.owner_id).Email.Contains("@"))
                                                        lFromDisplayName = ConnectedUser.Clubs.FindByClubId(lRow.owner_id).EmailDisplayName;
                                                }
                                            }

                                            lMail.From = new MailAddress(lFromAddress, lFromDisplayName);
                                        }
                                        else
                                        {
                                            // lFromDisplayName gets the same value as the From
                                            // display name so the sent log below shows it.
                                            if (lFromDisplayName == string.Empty)
                                                lFromDisplayName = GetParameterValue("mail_display_name");
                                            lMail.From = new MailAddress(GetParameterValue("mail_from"), GetParameterValue("mail_display_name"));
                                        }

                                        AddDebugLog("lMail.Subject: " + lMail.Subject);
                                        lMail.Subject = lOutboxEmail.Subject;
                                        // Treated as HTML only when the body starts with "<" and
                                        // ends with ">": "<p>Hi</p>" is HTML, "Hi <b>x</b>." is
                                        // not.
                                        lMail.IsBodyHtml = lOutboxEmail.Body.StartsWith("<") && lOutboxEmail.Body.EndsWith(">");
                                        lMail.StoreMessage = lOutboxEmail.StoreMessage;
                                        lMail.MessageId = lOutboxEmail.Id;
                                        // With mail_sender set, that address becomes the Sender
                                        // header under the From display name, and Reply-To is set
                                        // to the From address.
                                        if (GetParameterValue("mail_sender").Length > 0)
                                        {
                                            lMail.Sender = new MailAddress(GetParameterValue("mail_sender"), lMail.From.DisplayName);
                                            lMail.ReplyToList.Add(new MailAddress(lMail.From.Address, lMail.From.DisplayName));
                                        }

                                        // "@[" placeholders are filled from member data only for
                                        // rows with no employee (emp_id null or 0). A failure is
                                        // logged and the mail is sent unreplaced.
                                        if ((lRow.Isemp_idNull() || lRow.emp_id == 0) && (lMail.Subject.Contains("@[") || lOutboxEmail.Body.Contains("@[")))
                                        {
                                            try
                                            {
                                                var lMemberCustom = new Member(ClubServer.My.MyProject.Application.ConnectedUser, lRow.member_id, true, 0);
                                                lMail.Subject = lMemberCustom.ReplaceWithMemberInfo(lMail.Subject);
                                                lOutboxEmail.Body = lMemberCustom.ReplaceWithMemberInfo(lOutboxEmail.Body);
                                            }
                                            catch (Exception ex)
                                            {
                                                AddLogError("@[]@ Replace error:" + ex.Message);
                                            }
                                        }

                                        try
                                        {
                                            // The beacon is applied after the placeholders are
                                            // replaced, using the outbox id and the HTML flag.
                                            lOutboxEmail.Body = ClubServer.My.MyProject.Application.ConnectedUser.ApplyEmailBeacon(lOutboxEmail.Body, lOutboxEmail.Id, lMail.IsBodyHtml);
                                        }
                                        catch (Exception ex)
                                        {
                                            AddLogError("@[]@ Replace error:" + ex.Message);
                                        }

                                        // A single attachment stored on the outbox item is added
                                        // from its bytes under its stored name.
                                        if (lOutboxEmail.Attachment is object)
                                        {
                                            var lResult = new MemoryStream(lOutboxEmail.Attachment);
                                            var lAttachment = new System.Net.Mail.Attachment(lResult, lOutboxEmail.AttachmentName);
                                            lMail.Attachments.Add(lAttachment);
                                            AddDebugLog("lOutboxEmail.Attachment added");
                                        }

                                        if (lOutboxEmail.FileId is object)
                                        {
                                            try
                                            {
                                                // File ids 7, 7, 8 on consecutive rows load the file
                                                // set twice, once for 7 and once for 8.
                                                if (!(mEmailFiles is object && mEmailFiles.FileId == lOutboxEmail.FileId))
                                                {
                                                    mEmailFiles = lOutboxEmail.Files;
                                                }

                                                foreach (EmailFile lEmailFile in mEmailFiles)
                                                {
                                                    var lResult = new MemoryStream(lEmailFile.Attachment);
                                                    var lAttachment = new System.Net.Mail.Attachment(lResult, lEmailFile.FileName);
                                                    lMail.Attachments.Add(lAttachment);
                                                }
                                            }
                                            catch (BLException exCore)
                                            {
                                                AddLogError("Error EmailFiles: " + exCore.ErrorCode.ToString() + " <" + lRow.recipient_address + ">");
                                            }
                                            catch (Exception ex)
                                            {
                                                AddLogError("Error EmailFiles: " + ex.Message + " <" + lRow.recipient_address + ">");
                                            }
                                        }

                                        if (lMail.IsBodyHtml)
                                        {
                                            // A body not starting with "<html" (any case, after
                                            // trimming) is wrapped in an html element.
                                            if (!lOutboxEmail.Body.Trim().ToUpper().StartsWith("<HTML"))
                                            {
                                                lOutboxEmail.Body = "<html xmlns=\"http://www.w3.org/1999/xhtml\">" + lOutboxEmail.Body + "</html>";
                                            }

                                            // HTML mails carry a plain-text view from HTMLToText
                                            // and an HTML view, both UTF-8; lMail.Body itself
                                            // stays unset.
                                            var PlainView = AlternateView.CreateAlternateViewFromString(HTMLToText(lOutboxEmail.Body));
                                            PlainView.ContentType = new System.Net.Mime.ContentType("text/plain; charset=UTF8");
                                            lMail.AlternateViews.Add(PlainView);
                                            var RichView = AlternateView.CreateAlternateViewFromString(lOutboxEmail.Body);
                                            RichView.ContentType = new System.Net.Mime.ContentType("text/html; charset=UTF8");
                                            lMail.AlternateViews.Add(RichView);
                                        }
                                        else
                                        {
                                            lMail.Body = lOutboxEmail.Body;
                                        }

                                        // Several recipients are separated by ';' and all go into
                                        // one message.
                                        string[] lMultipleAddr = null;
                                        if (!lRow.Isrecipient_addressNull())
                                        {
                                            lMultipleAddr = lRow.recipient_address.Split(';');
                                        }

                                        try
                                        {
                                            foreach (string lSingleAddress in lMultipleAddr)
                                            {
                                                if (lSingleAddress.Length > 0)
                                                    lMail.To.Add(lSingleAddress.ToLower().Replace("\r\n", "").Replace("gmail.comail.com", "gmail.com").Replace("gmaill.com", "gmail.com").Replace("skynet.benet.be", "skynet.be").Replace("..", ".").Replace("telenet.benet.be", "telenet.be"));
                                            }

                                            // An empty return means the mail was sent; any other
                                            // text is the error.
                                            string lRet = lSMTPMailClient.SendMail(MailClient, lMail);
                                            if (lRet != string.Empty)
                                            {
                                                lEmailsFailed += 1;
                                                bool lSetFailed = false;
                                                // These phrases, in English, Dutch and French, and
                                                // the "5.1" status class mark a permanent failure.
                                                // SetFailed then stops retries; other errors only
                                                // store the text and the row is tried again next
                                                // run.
                                                if (lRet.ToUpper().Contains("5.1") || lRet.ToUpper().Contains("INVALID DOMAIN") || lRet.ToUpper().Contains("INVALID ADDRESS") || lRet.ToUpper().Contains("OPGEGEVEN TEKENREEKS") || lRet.ToUpper().Contains("SPECIFIED STRING") || lRet.ToUpper().Contains("ONGELDIG TEKEN") || lRet.ToUpper().Contains("INVALID CHARACTER") || lRet.ToUpper().Contains("ASCII") || lRet.ToLower().Contains("chaîne spécifiée") || lRet.ToLower().Contains("address rejected"))
                                                    lSetFailed = true;
                                                // A "too many" reply is throttling, never a
                                                // permanent failure.
                                                if (lRet.ToUpper().Contains("TOO MANY"))
                                                {
                                                    lTooManyMessages = true;
                                                    lSetFailed = false;
                                                    // The leading space keeps " 15 MIN" from matching "
                                                    // 5 MIN". A reply asking to wait 10 min sets 10, and
                                                    // the interval later becomes 600000 ms.
                                                    if (lRet.ToUpper().Contains(" 5 MIN"))
                                                        lTooManyMessagesMin = 5;
                                                    else if (lRet.ToUpper().Contains(" 10 MIN"))
                                                        lTooManyMessagesMin = 10;
                                                    else if (lRet.ToUpper().Contains(" 15 MIN"))
                                                        lTooManyMessagesMin = 15;
                                                    else if (lRet.ToUpper().Contains(" 60 MIN") || lRet.ToUpper().Contains(" 1 H"))
                                                        lTooManyMessagesMin = 60;
                                                    if (ShowBalloonTip())
                                                        NotifyIcon1.ShowBalloonTip(2000, MailClient.Host, lRet, ToolTipIcon.Error);
                                                }

                                                AddLogError(lRet + " <" + lRow.recipient_address + ">");
                                                // The log gets the full text; only the stored copy
                                                // is cut to 250 characters.
                                                if (lRet.Length > 250)
                                                {
                                                    lRet = lRet.Substring(0, 250);
                                                }

                                                if (lSetFailed)
                                                {
                                                    ConnectedUser.OutboxFactory.SetFailed(lMail.MessageId, lRet, true);
                                                    AddLogError("E-Mail <" + lMail.Subject + "> for " + lRow.recipient_address + " marked as FAILED");
                                                }
                                                else
                                                    ConnectedUser.WithConnection(cn => DLOutbox.UpdateErrorText(cn, lRet, lMail.MessageId));
                                                // Throttling ends the whole loop, and the remaining
                                                // rows wait for the longer interval.
                                                if (lTooManyMessages)
                                                    break;
                                            }
                                            else
                                            {
                                                // delete from outbox else the mail is sent again
                                                ConnectedUser.OutboxFactory.DeleteItem(lMail.MessageId);
                                                AddLog("E-Mail <" + lOutboxEmail.Subject + "> sent to " + lOutboxEmail.RecipientAddress + " via <" + lMail.From.Address + "> [" + lFromDisplayName + "]");
                                                // OriginalMessageId is never assigned in this method
                                                // and keeps 0, so this test depends on StoreMessage.
                                                if (lMail.OriginalMessageId >= 0 & lMail.StoreMessage)
                                                {
                                                    if (lOutboxEmail.Attachment is null)
                                                    {
                                                        ConnectedUser.WithConnection(cn => DLSentItems.Insert(cn, lOutboxEmail.RecipientAddress, lOutboxEmail.Body, lMail.Subject, DateTime.Now, lOutboxEmail.Id, lOutboxEmail.AttachmentName, lOutboxEmail.MemberId, lOutboxEmail.OwnerId, lOutboxEmail.InvoiceId, lOutboxEmail.EmployeeId, lOutboxEmail.SaleId, lOutboxEmail.FileId, null, lOutboxEmail.TemplateEmailId));
                                                    }
                                                    else
                                                    {
                                                        // With an attachment the sent item is inserted
                                                        // first. The newest id for the recipient is then
                                                        // read back and the attachment bytes are stored on
                                                        // that row.
                                                        ConnectedUser.WithConnection(cn => DLSentItems.Insert(cn, lOutboxEmail.RecipientAddress, lOutboxEmail.Body, lMail.Subject, DateTime.Now, lOutboxEmail.Id, lOutboxEmail.AttachmentName, lOutboxEmail.MemberId, lOutboxEmail.OwnerId, lOutboxEmail.InvoiceId, lOutboxEmail.EmployeeId, lOutboxEmail.SaleId, lOutboxEmail.FileId, null, lOutboxEmail.TemplateEmailId));
                                                        int lId = (int)ConnectedUser.WithConnection(cn => DLSentItems.SelectLastMsgId(cn, lOutboxEmail.RecipientAddress));
                                                        ConnectedUser.WithConnection(cn => DLSentItems.UpdateAttachment(cn, lOutboxEmail.Attachment, lId));
                                                    }
                                                }

                                                // DoEvents keeps the form responsive between mails
                                                // and can dispatch window messages to WndProc
                                                // meanwhile.
                                                System.Windows.Forms.Application.DoEvents();
                                                // The window message tells a running TorveNo
                                                // client, found by window title, that part of the
                                                // outbox has been sent.
                                                if (lWindowsHandle != 0)
                                                    BS.PostString(lWindowsHandle, 1024, 0, "MAIL SENT PARTIAL");
                                            }
                                        }

                                        catch (Exception ex)
                                        {
                                            // Exceptions use the same permanent-failure phrases,
                                            // except "invalid domain" and "address rejected".
                                            string lExMessage = ex.Message;
                                            if (lExMessage.Length > 250)
                                            {
                                                lExMessage = lExMessage.Substring(0, 250);
                                            }

                                            if (lExMessage.ToUpper().Contains("5.1") || lExMessage.ToUpper().Contains("INVALID ADDRESS") || lExMessage.ToUpper().Contains("OPGEGEVEN TEKENREEKS") || lExMessage.ToUpper().Contains("SPECIFIED STRING") || lExMessage.ToUpper().Contains("ONGELDIG TEKEN") || lExMessage.ToUpper().Contains("INVALID CHARACTER") || lExMessage.ToUpper().Contains("ASCII") || lExMessage.ToLower().Contains("chaîne spécifiée"))
                                            {
                                                ConnectedUser.OutboxFactory.SetFailed(lMail.MessageId, lExMessage, true);
                                                AddLogError("E-Mail <" + lMail.Subject + "> for " + lRow.recipient_address + " marked as FAILED");
                                            }
                                            else
                                            {
                                                ConnectedUser.WithConnection(cn => DLOutbox.UpdateErrorText(cn, lExMessage, lMail.MessageId));
                                                AddLogError("Mail not sent: " + ex.Message + " <" + lRow.recipient_address + ">");
                                            }

                                            // Exceptions count toward the failure limit just like
                                            // error returns.
                                            lEmailsFailed += 1;
                                        }

                                        // The loop stops at the 51st failure in one run.
                                        if (lEmailsFailed > 50)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            AddLog(ex.Message);
                        }
                    }
                }

                // The loop stops at 51 failures, so the interval is set by the throttling branch
                // or reset to 30 seconds.
                if (lEmailsFailed > 100)
                {
                    TimerMain.Interval = 60000 * lTooManyMessagesMin;
                    AddLogError("Too many e-mail errors (>100) waiting " + lTooManyMessagesMin.ToString() + " minute(s) to try again...");
                }
                else if (lTooManyMessages)
                {
                    AddLogError("<Too many e-mails> error by SMTP, waiting " + lTooManyMessagesMin.ToString() + " minute(s) to try again...");
                    TimerMain.Interval = 60000 * lTooManyMessagesMin;
                }
                else
                    TimerMain.Interval = 30000;
                // "MAIL SENT" is posted once after the loop when at least one mail was attempted
                // and a client window was found.
                if (lMailSent > 0)
                {
                    if (lWindowsHandle != 0)
                        BS.PostString(lWindowsHandle, 1024, 0, "MAIL SENT");
                }
            }
            catch (Exception ex)
            {
                AddLogError("ProcessEmails: " + ex.Message);
            }

            // Restarted here even after an outer exception, so the outbox keeps being polled.
            TimerMain.Start();
        }

        /// <summary>
        /// Every 30 seconds: checks the shutdown time, then the SQL connection, then the heartbeat,
        /// trends and outbox. It also runs the daily job, the info job and both custom jobs once
        /// per day at their configured times. A few minutes after 11:00 and 20:00 it runs the
        /// scheduled jobs.
        /// </summary>
        private void TimerMain_Tick(object sender, EventArgs e)
        {
            // Shutdown happens only when club_server_shutdown_time is set.
            if (GetParameterValue("club_server_shutdown_time").Length > 0)
            {
                // The days list holds weekday numbers, with Sunday as 0. "135" allows Monday,
                // Wednesday and Friday; an empty list allows every day.
                if (GetParameterValue("club_server_shutdown_days") == string.Empty || GetParameterValue("club_server_shutdown_days").Contains(((int)DateTime.Today.DayOfWeek).ToString()))
                {
                    // "7:05" and "07:05" both match at 07:05, since the time is compared in both
                    // forms. The match is per minute and the tick is 30 seconds, so the first
                    // matching tick closes the server.
                    if (DateTime.Now.ToString("H:mm") == GetParameterValue("club_server_shutdown_time") || DateTime.Now.ToString("HH:mm") == GetParameterValue("club_server_shutdown_time"))
                    {
                        AddLog("<club_server_shutdown_time> reached, shutting down..");
                        CloseClubServer();
                        return;
                    }
                }
            }

            // With the connection lost, the whole tick is skipped; TimerMain keeps running because
            // it was not stopped.
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            // Called each tick, but CheckWebManager acts only when 8 hours have passed.
            CheckWebManager();
            string lCaption = this.Text;
            // The caption and icon show the busy state and are restored at the end of the tick.
            this.Text = this.Text + " [Checking OUTBOX...]";
            var lIcon = this.Icon;
            this.Icon = ClubServer.Properties.Resources.bullet_ball_red;
            try
            {
                if (ConnectedUser.Clubs.InsertTrends(false))
                    AddDebugLog("Trends Updated");
                ProcessMessagesOutBox();
                // Runs at most once per calendar day, on the first tick of a new day.
                if (GetParameterValue("club_server_run_daily_jobs") == "1")
                {
                    if (mLastDateDailyTimer != DateTime.Today)
                    {
                        mLastDateDailyTimer = DateTime.Today;
                        DailyJobs();
                    }
                }

                // On weekends club_server_info_timestamp_weekend is used when it is longer than
                // one character; otherwise the weekday time applies on every day.
                if (mLastDateInfoTimer != DateTime.Today)
                {
                    if ((DateTime.Now.DayOfWeek == DayOfWeek.Saturday | DateTime.Now.DayOfWeek == DayOfWeek.Sunday) & GetParameterValue("club_server_info_timestamp_weekend").Length > 1)
                    {
                        if (DateTime.Now.ToString("H:mm") == GetParameterValue("club_server_info_timestamp_weekend") || DateTime.Now.ToString("HH:mm") == GetParameterValue("club_server_info_timestamp_weekend"))
                        {
                            // The date is stored before InfoJob runs, so a failing job is not
                            // retried on the same day.
                            mLastDateInfoTimer = DateTime.Today;
                            InfoJob();
                        }
                    }
                    else if (GetParameterValue("club_server_info_timestamp").Length > 1)
                    {
                        if (DateTime.Now.ToString("H:mm") == GetParameterValue("club_server_info_timestamp") || DateTime.Now.ToString("HH:mm") == GetParameterValue("club_server_info_timestamp"))
                        {
                            mLastDateInfoTimer = DateTime.Today;
                            InfoJob();
                        }
                    }
                }

                // The first custom job runs once per day at club_server_job_timestamp. "*" never
                // matches here and only applies at startup.
                if (mLastDateJobTimer1 != DateTime.Today)
                {
                    if (GetParameterValue("club_server_job_timestamp").Length > 0)
                    {
                        if (DateTime.Now.ToString("H:mm") == GetParameterValue("club_server_job_timestamp") || DateTime.Now.ToString("HH:mm") == GetParameterValue("club_server_job_timestamp"))
                        {
                            mLastDateJobTimer1 = DateTime.Today;
                            string lJob = GetParameterValue("club_server_job").Trim();
                            CustomDatabaseJob(lJob);
                        }
                    }
                }

                // The second job has its own date and a weekend time,
                // club_server_job_timestamp_weekend2, that replaces the normal time on Saturday
                // and Sunday when set.
                if (mLastDateJobTimer2 != DateTime.Today)
                {
                    if (GetParameterValue("club_server_job_timestamp2").Length > 0)
                    {
                        if ((DateTime.Now.DayOfWeek == DayOfWeek.Saturday | DateTime.Now.DayOfWeek == DayOfWeek.Sunday) & GetParameterValue("club_server_job_timestamp_weekend2").Length > 1)
                        {
                            if (DateTime.Now.ToString("H:mm") == GetParameterValue("club_server_job_timestamp_weekend2") || DateTime.Now.ToString("HH:mm") == GetParameterValue("club_server_job_timestamp_weekend2"))
                            {
                                mLastDateJobTimer2 = DateTime.Today;
                                string lJob = GetParameterValue("club_server_job2").Trim();
                                CustomDatabaseJob(lJob);
                            }
                        }
                        else if (GetParameterValue("club_server_job_timestamp2").Length > 1)
                        {
                            if (DateTime.Now.ToString("H:mm") == GetParameterValue("club_server_job_timestamp2") || DateTime.Now.ToString("HH:mm") == GetParameterValue("club_server_job_timestamp2"))
                            {
                                mLastDateJobTimer2 = DateTime.Today;
                                string lJob = GetParameterValue("club_server_job2").Trim();
                                CustomDatabaseJob(lJob);
                            }
                        }
                    }
                }
            }

            catch
            {
                AddLogError("Unexpected error occurred in TimerOutbox_Tick()");
            }
            finally
            {
                // Clears the SMS guard and restarts TimerMain even when a step threw.
                mSending = false;
                TimerMain.Start();
            }

            // Runs during minutes 0-2 of 11:00 and 20:00, which covers several 30-second ticks.
            // Job.ShouldRunNow decides whether each job actually runs.
            if ((DateTime.Now.Hour == 11 || DateTime.Now.Hour == 20) && DateTime.Now.Minute < 3)
                ProcessJobs();
            // Machines whose name lacks "CLUBSERVER" pause 250 ms here, on the UI thread.
            if (!System.Environment.MachineName.ToUpper().Contains("CLUBSERVER"))
            {
                Thread.Sleep(250);
            }

            this.Text = lCaption;
            this.Icon = lIcon;
        }

        /// <summary>
        /// Connects the modem when SMS is enabled at index 2 of club_group_policy. It sets 115200
        /// baud, 8 data bits, no parity, one stop bit and hardware flow control, and "SCAN" finds
        /// the port automatically. After connecting it reads messages already waiting. An exception
        /// triggers one retry; a second failure raises a balloon and a warning icon.
        /// </summary>
        internal void ConnectMobile(int aTry = 0)
        {
            if ((GetParameterValue("club_group_policy")).Substring(2, 1) == "0")
            {
                AddLog("SMS server option not configured (club_group_policy 00X0000)");
                return;
            }
            // The client-setting port overrides the shared parameter for this machine.
            if (ClubServer.My.MyProject.Application.ClientSettings.ComPortMobileModem.Length > 0)
            {
                mMobileComport = ClubServer.My.MyProject.Application.ClientSettings.ComPortMobileModem;
            }
            else
            {
                mMobileComport = GetParameterValue("mobile_modem_com_port");
            }

            try
            {
                if (mMobileComport.Length > 0)
                {
                    if (objSMS.IsConnected == false)
                    {
                        objSMS.FlowControl = mCore.FlowControl.Hardware;
                        objSMS.BaudRate = mCore.BaudRate.BaudRate_115200;
                        objSMS.DataBits = mCore.DataBits.Eight;
                        objSMS.Parity = mCore.Parity.None;
                        objSMS.StopBits = mCore.StopBits.One;
                        objSMS.PIN = GetParameterValue("mobile_modem_pin_code");
                        objSMS.DelayAfterPIN = 2000;
                        // The PIN check is disabled when mobile_modem_pin_code is empty.
                        objSMS.DisableCheckPIN = GetParameterValue("mobile_modem_pin_code").Length == 0;
                        // "SCAN" tries each serial port in order. The first port where Connect
                        // succeeds is saved to mobile_modem_com_port, so later starts use it
                        // directly.
                        if (mMobileComport == "SCAN")
                        {
                            var ports = SerialPort.GetPortNames();
                            foreach (string port in ports)
                            {
                                try
                                {
                                    AddLog("Trying [SCAN] Mobile Modem on <" + port + ">");
                                    // If no port connects, mMobileComport and Port hold the last
                                    // port tried, and the Connect call below tries it once more.
                                    mMobileComport = port;
                                    objSMS.Port = port;
                                    objSMS.Connect();
                                    ConnectedUser.Parameters.Update(port, "mobile_modem_com_port");
                                    AddLog("Connected: Parameter mobile_modem_com_port updated to " + port, Color.DarkViolet);
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    AddLog(ex.Message, Color.Red);
                                }
                            }
                        }
                        else
                        {
                            objSMS.Port = mMobileComport;
                        }

                        if (objSMS.DisableCheckPIN)
                            AddLog("Connecting to Mobile Modem on " + objSMS.Port + "... [NO PIN]");
                        else
                            AddLog("Connecting with PIN " + new string('*', GetParameterValue("mobile_modem_pin_code").Length) + " to Mobile Modem on " + objSMS.Port + "...");
                        AddDebugLog("4");
                        // After a successful scan the component is already connected and Connect
                        // is skipped.
                        if (objSMS.IsConnected == false)
                            objSMS.Connect();
                        AddDebugLog("5");
                        // mMobileConnected becomes true only here, and TimerMain is started so the
                        // outbox gets sent.
                        if (objSMS.IsConnected == true)
                        {
                            mMobileConnected = true;
                            string lStatus = "Connected to " + objSMS.Model + " on " + objSMS.Network.Trim() + " / SignalStrength (0-100): " + objSMS.SignalStrength.ToString();
                            if (ShowBalloonTip())
                            {
                                NotifyIcon1.ShowBalloonTip(2000, "Mobile Modem", lStatus, ToolTipIcon.Info);
                            }

                            AddLog(lStatus, Color.Green);
                            AddDebugLog("6");
                            objSMS.NewMessageIndication = true;
                            TimerMain.Start();
                        }

                        // Set for every connect attempt that reached this point, whether or not it
                        // connected.
                        objSMS.AutoDeleteNewMessage = true;
                    }

                    // Reads messages stored on the modem while the server was not listening.
                    ProcessMessagesMobile();
                }
                else
                {
                    string lStatus = "GSM Modem COM PORT not specified - not connecting!";
                    AddLogError(lStatus);
                }
            }
            catch (Exception ex)
            {
                // aTry 0 retries once with aTry 1. On the second failure the error is sent to the
                // club, only on machines whose name contains "CLUBSERVER", and shown as a balloon.
                try
                {
                    AddLogError(ex.Message);
                    if (aTry == 0)
                        ConnectMobile(aTry + 1);
                    else
                    {
                        if (System.Environment.MachineName.ToUpper().Contains("CLUBSERVER"))
                        {
                            ConnectedUser.SendClubError("GSM MODEM Error " + Club.Description + "\r\nCOM PORT: " + mMobileComport + "\r\n" + ex.Message, System.Environment.MachineName);
                        }

                        NotifyIcon1.ShowBalloonTip(2000, "Mobile Modem", ex.Message, ToolTipIcon.Error);
                        NotifyIcon1.Icon = ClubServer.Properties.Resources.server_warning;
                    }
                }
                catch (Exception ex2)
                {
                }

                return;
            }
        }

        /// <summary>
        /// Reads every message in the modem's phone memory, hands each to CheckMessage, then clears
        /// them all and posts "MAIL RECEIVED" to a running client window.
        /// </summary>
        private void ProcessMessagesMobile()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    AddLogError("Connection Lost..");
                    return;
                }

                int lMessages = 0;
                AddDebugLog("ProcessMessagesMobile");
                // Nothing is read when no modem port is configured.
                if (mMobileComport.Length > 0)
                {
                    AddLog(ClubServer.My.MyProject.Application.Translate("msgCheckingMsg"));
                    objSMS.MessageMemory = MessageMemory.PhoneMemory;

                    // Check inbox
                    var MyMsg = objSMS.Inbox();
                    MyMsg.Refresh(mCore.MessageType.All);
                    lMessages = MyMsg.Count;
                    AddLog(ClubServer.My.MyProject.Application.Translate("msgFoundMsg", lMessages.ToString()));
                    // CheckMessage handles its own errors, so every message is read once and then
                    // deleted below, stored or not.
                    foreach (mCore.Message MyMessage in MyMsg)
                    {
                        var lSMS = new PlannerSMS() { OriginatorAddress = MyMessage.Phone, Message = MyMessage.Text };
                        CheckMessage(lSMS);
                    }

                    if (MyMsg.Count > 0)
                    {
                        // Delete all messages
                        MyMsg.Clear();
                        int lWindowsHandle = (int)FindWindow(null, "TorveNo " + Club.Description);
                        if (lWindowsHandle != 0)
                            BS.PostString(lWindowsHandle, 1024, 0, "MAIL RECEIVED");
                    }
                }
            }
            catch (Exception ex)
            {
                AddLogError(ex.Message);
            }
        }

        /// <summary>
        /// Multi-part messages being assembled, keyed by the modem's reference number in Id.
        /// </summary>
        private readonly List<PlannerSMS> mSMSText = new List<PlannerSMS>();

        /// <summary>
        /// Sender, text and reference number of an SMS passed to CheckMessage. Id is -1 once the
        /// message has been handled.
        /// </summary>
        private class PlannerSMS
        {
            public string OriginatorAddress;
            public string Message;
            public int Id;
        }

        /// <summary>
        /// Joins multi-part SMS by reference number and hands a message to CheckMessage on the UI
        /// thread once its last part arrives. A single-part message has SequenceNumber 1 equal to
        /// TotalParts 1 and is handled at once.
        /// </summary>
        private void objSMS_NewMessageReceived(object sender, NewMessageReceivedEventArgs e)
        {
            // incoming longer messages can be spanned to multiple messages
            // reunite them then process
            if (e.SequenceNumber == 1)
            {
                // Part 1 opens a new entry with the first text.
                var lSMSNew = new PlannerSMS() { OriginatorAddress = e.Phone, Message = e.TextMessage, Id = e.ReferenceNumber };
                mSMSText.Add(lSMSNew);
            }
            else
            {
                // Later parts are appended in arrival order to entries with the same reference
                // number. Parts 1, 2 and 3 give the text p1+p2+p3.
                foreach (PlannerSMS lSMSCurr in mSMSText)
                {
                    if (lSMSCurr.Id == e.ReferenceNumber)
                        lSMSCurr.Message += e.TextMessage;
                }
            }

            // Handling happens when the part number equals the total number of parts.
            if (e.SequenceNumber == e.TotalParts)
            {
                foreach (PlannerSMS lSMS in mSMSText)
                {
                    if (lSMS.Id == e.ReferenceNumber)
                    {
                        SmsReceivedDelegate dlg = new SmsReceivedDelegate(CheckMessage);
                        AddLog("SMS Received from " + e.Phone + " Message:  " + lSMS.Message);
                        if (ShowBalloonTip()) NotifyIcon1.ShowBalloonTip(2000, "SMS", "Received from " + lSMS.OriginatorAddress + " Message: " + lSMS.Message, ToolTipIcon.Info);
                        // Invoke runs CheckMessage on the UI thread and waits for it to finish.
                        Invoke(dlg, lSMS);
                        // The entry is emptied and its Id set to -1, so later parts with a reused
                        // reference number do not join it.
                        lSMS.Message = string.Empty;
                        lSMS.Id = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Balloons are suppressed while a ClubCheckin process runs or when more than one "Club
        /// Server" process exists.
        /// </summary>
        private bool ShowBalloonTip()
        {
            if (System.Diagnostics.Process.GetProcessesByName("ClubCheckin").Length != 0)
                return false;
            else if (System.Diagnostics.Process.GetProcessesByName("Club Server").Length > 1)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Sends every SMS row of DLPlanner1.STOUTBOX through the modem, stores a sent copy when
        /// save_copy is set, and deletes the row. Errors either reconnect the modem, mark the row
        /// failed or store the error text for retry. It does nothing while mSending is set or
        /// outside the allowed hours.
        /// </summary>
        private void ProcessSMS()
        {
            AddDebugLog("ProcessSMS");
            if (mSending == true)
                return;
            // With sms_not_send_after_hour 21 and sms_not_send_before_hour 8, sending is allowed
            // from 08:00 to 20:59.
            if (DateTime.Now.Hour >= (ToInt(GetParameterValue("sms_not_send_after_hour"))) | DateTime.Now.Hour < ToInt(GetParameterValue("sms_not_send_before_hour")))
                return;
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            // TimerMain stays stopped while sending and is restarted on every exit path.
            TimerMain.Stop();
            try
            {
                int lWindowsHandle = (int)FindWindow(null, "TorveNo " + Club.Description);
                int lMailSent = 0;
                mSending = true;
                // SMS rows are sent only when index 2 of club_group_policy is "1" and the modem is
                // connected.
                if ((GetParameterValue("club_group_policy")).Substring(2, 1) == "1")
                {
                    if (mMobileConnected)
                    {
                        int? lEmpId = null;
                        int? lSaleId = null;
                        foreach (DLPlanner.STOUTBOXRow lRow in DLPlanner1.STOUTBOX.Rows)
                        {
                            // The hours are checked again before each row, so a long batch stops
                            // at the boundary.
                            if (DateTime.Now.Hour >= (ToInt(GetParameterValue("sms_not_send_after_hour"))) | DateTime.Now.Hour < ToInt(GetParameterValue("sms_not_send_before_hour")))
                            {
                                TimerMain.Start();
                                return;
                            }

                            NotifyIcon1.Icon = ClubServer.Properties.Resources.server_out;
                            if (!(lRow.RowState == DataRowState.Deleted))
                            {
                                // SMS rows are those without "@" and without "MYCLUBAPP" in any
                                // case.
                                if (!lRow.recipient_address.Contains("@") && !lRow.recipient_address.ToUpper().Contains("MYCLUBAPP"))
                                {
                                    try
                                    {
                                        // The address keeps only '+' and digits: "+99 12-34"
                                        // becomes "+991234".
                                        string validDigits = "+0123456789";
                                        string lInvalidAddress = string.Empty;
                                        foreach (char ch in lRow.recipient_address.ToCharArray())
                                        {
                                            if (validDigits.IndexOf(ch) != -1)
                                                lInvalidAddress += ch.ToString();
                                        }

                                        string lRecipientType = "MEMBER";
                                        // "@[" placeholders are filled from member data before
                                        // sending.
                                        if (lRow.message.Contains("@["))
                                        {
                                            var lMemberCustom = new Member(ConnectedUser, lRow.member_id, false, 0);
                                            lRow.message = lMemberCustom.ReplaceWithMemberInfo(lRow.message);
                                        }

                                        int? lOrginalMessageId = null;
                                        if (!lRow.Isorginal_message_idNull())
                                            lOrginalMessageId = lRow.orginal_message_id;
                                        // Unicode is switched on unless disable_unicode_16bit_sms
                                        // is "1". It is never switched back here, so it stays on
                                        // for later sends.
                                        if ((GetParameterValue("disable_unicode_16bit_sms")) != "1")
                                            objSMS.Encoding = mCore.Encoding.Unicode_16Bit;
                                        objSMS.SendSMS(lInvalidAddress, lRow.message);
                                        // The recipient type is EMPLOYEE when emp_id is set and
                                        // SALES when sale_id is set, SALES winning when both are.
                                        if (lRow.save_copy == true)
                                        {
                                            int? lEmailId;
                                            if (!lRow.Isemp_idNull())
                                            {
                                                lEmpId = lRow.emp_id;
                                                lRecipientType = "EMPLOYEE";
                                            }
                                            else
                                                lEmpId = null;
                                            if (!lRow.Issale_idNull())
                                            {
                                                lSaleId = lRow.sale_id;
                                                lRecipientType = "SALES";
                                            }
                                            else
                                                lSaleId = null;
                                            lEmailId = null;
                                            if (!lRow.Isemail_idNull())
                                                lEmailId = lRow.email_id;
                                            ConnectedUser.WithConnection(cn => DLSentItems.Insert(cn, lRow.recipient_address, lRow.message, string.Empty, DateTime.Now, lRow.message_id, string.Empty, lRow.member_id, lRow.owner_id, null, lEmpId, lSaleId, null, null, lEmailId));
                                        }

                                        // The row is deleted only after SendSMS returned without
                                        // an exception.
                                        ConnectedUser.WithConnection(cn => DLOutbox.DeleteMessage(cn, lRow.message_id));
                                        AddLog("SMS " + lRecipientType + " sent to " + lRow.recipient_address);
                                        // A successful send resets the reconnect counter.
                                        mGSMErrorCounter = 0;
                                        lMailSent += 1;
                                        if (lWindowsHandle != 0)
                                            BS.PostString(lWindowsHandle, 1024, 0, "MAIL SENT PARTIAL");
                                        System.Windows.Forms.Application.DoEvents();
                                    }
                                    catch (Exception ex)
                                    {
                                        string lExMessage = ex.Message;
                                        if (lExMessage.Length > 250)
                                        {
                                            lExMessage = lExMessage.Substring(0, 250);
                                        }

                                        AddLogError(lRow.recipient_address + ": " + ex.Message);
                                        // A "3002" error disconnects and reconnects the modem, up
                                        // to three times in a row.
                                        if (ex.Message.ToUpper().Contains("3002") && mGSMErrorCounter < 3)
                                        {
                                            mGSMErrorCounter += 1;
                                            if (objSMS is object)
                                            {
                                                AddLog("Disconnecting mobile modem #" + mGSMErrorCounter.ToString());
                                                objSMS.Disconnect();
                                            }

                                            AddLog("Reconnecting mobile modem #" + mGSMErrorCounter.ToString());
                                            ConnectMobile();
                                        }
                                        else if (lExMessage.ToUpper().Contains("4018") || lExMessage.ToUpper().Contains("4007"))
                                        {
                                            // 4007 	The number length is invalid. is the message is blocked by the network	 
                                            // 4018	The number cannot be recognized.
                                            ConnectedUser.WithConnection(cn => DLOutbox.UpdateFailed(cn, true, lExMessage, lRow.message_id));
                                            AddLog("SMS to " + lRow.recipient_address + " marked as FAILED");
                                        }
                                        else
                                            ConnectedUser.WithConnection(cn => DLOutbox.UpdateErrorText(cn, lExMessage, lRow.message_id));
                                    }
                                }
                            }
                        }
                    }
                }

                if (lMailSent > 0)
                {
                    if (lWindowsHandle != 0)
                        BS.PostString(lWindowsHandle, 1024, 0, "MAIL SENT");
                }
            }
            catch (Exception ex)
            {
                AddLogError("ProcessSMS: " + ex.Message);
            }
            finally
            {
                mSending = false;
            }

            TimerMain.Start();
        }

        /// <summary>
        /// Both properties forward to the application-wide objects; App_DoneEvent sets the
        /// connected user after logon.
        /// </summary>
        public Drabezo.TorveNo.BusinessLayer.ConnectedUser ConnectedUser => ClubServer.My.MyProject.Application.ConnectedUser;
        public Club Club => ClubServer.My.MyProject.Application.Club;

        /// <summary>
        /// Sends one SMS directly, outside the outbox, to the '+' and digits of aDestination.
        /// Destinations shorter than 4 characters are ignored, and the text is cut to 640
        /// characters. Errors are written to the database log instead of being thrown.
        /// </summary>
        internal void SendMessage(string aMessage, string aDestination, int aOwnerId, int aSmsId = 0, string aOrginalText = "", bool StoreSMSOut = true, int aMemberId = 0, int? aInvoiceId = default)
        {
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            if (aDestination.Length < 4)
                return;
            if (aMessage.Length > 640)
                aMessage = aMessage.Substring(0, 640);
            string validDigits = "+0123456789";
            string lNumbers = string.Empty;
            var invalidChars = aDestination.ToCharArray();
            foreach (char ch in invalidChars)
            {
                if (validDigits.IndexOf(ch) != -1)
                    lNumbers += ch.ToString();
            }

            try
            {
                // The SMS is sent while the count for this number today is 30 or less; a count of
                // 31 or more only logs the precaution.
                if (Operators.ConditionalCompareObjectLessEqual(ConnectedUser.WithConnection<object>(cn => DLSentItems.CountByMobileToday(cn, lNumbers)), 30, false))
                {
                    if (aMessage.Contains("@["))
                    {
                        var lMember = new Member(ClubServer.My.MyProject.Application.ConnectedUser, aMemberId, false, 0);
                        aMessage = lMember.ReplaceWithMemberInfo(aMessage);
                    }

                    objSMS.SendSMS(lNumbers, aMessage);
                }
                else
                {
                    AddLogError("Precaution: Limit of 30 SMS/day/" + aDestination);
                    ConnectedUser.InsertLoggingError("Precaution: Limit of 30 SMS/day/" + lNumbers, "ClubServer.SendMessage");
                }

                // The sent copy is stored whenever StoreSMSOut is true, under the cleaned number.
                if (StoreSMSOut)
                {
                    ConnectedUser.WithConnection(cn => DLSentItems.Insert(cn, lNumbers, aMessage, string.Empty, DateTime.Now, aSmsId, string.Empty, aMemberId, aOwnerId, aInvoiceId));
                }

                AddLog(string.Format(ClubServer.My.MyProject.Application.Translate("msgLastMesgSendOn"), DateTime.Now.ToString()));
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex.Message);
            }
        }

        /// <summary>
        /// Backs up the database when index 1 of club_group_policy is not "0". Servers whose name
        /// contains "WINDOWS.NET" are skipped, an empty backup_device reports an error to the club,
        /// and a device containing "NOBACKUP" skips silently.
        /// </summary>
        private void BackupDatabase()
        {
            if (ConnectedUser.DatabaseServer.ToUpper().Contains("WINDOWS.NET"))
                return;
            if (!TestConnection.TestSqlConnection())
            {
                AddLogError("Connection Lost..");
                return;
            }

            if ((GetParameterValue("club_group_policy")).Substring(1, 1) != "0")
            {
                try
                {
                    var lClubBackup = new DatabaseBackup(ConnectedUser);
                    string lDevice = GetParameterValue("backup_device");
                    if (lDevice == string.Empty)
                    {
                        ConnectedUser.SendClubError("Backup device not defined in Club Server for customer " + Club.Description, System.Environment.MachineName);
                        AddLogError("Backup device not defined!");
                    }
                    else if (!lDevice.ToUpper().Contains("NOBACKUP"))
                    {
                        // A non-empty return from Backup is logged as it is.
                        AddLog("Starting backup on " + lDevice + "...");
                        string lRet = lClubBackup.Backup(lDevice);
                        if (lRet.Length > 0)
                        {
                            AddLog(lRet);
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddLogError(ex.Message);
                }
            }
        }

        /// <summary>
        /// One-shot: hides the form and stops the clock, and stays stopped until App_DoneEvent
        /// would start it again.
        /// </summary>
        private void Timer3_Tick(object sender, EventArgs e)
        {
            Visible = false;
            Timer3.Stop();
            ClockTimer.Stop();
        }

        private void btnTaskbar_Click(object sender, EventArgs e)
        {
            Visible = false;
            ClockTimer.Stop();
        }
        /// <summary>
        /// Message number 1024 carries text for this form: its LParam goes to BS.BuildString, and
        /// every other message goes to the base handler.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case 1024:
                    BS.BuildString(m.LParam);
                    break;
                default:
                    {
                        base.WndProc(ref m);
                        break;
                    }
            }
        }
        /// <summary>
        /// Only the exact text "MAIL SENT" starts an outbox run; other texts are only logged in
        /// debug mode.
        /// </summary>
        private void SB_StringOK(string Result)
        {
            AddDebugLog(Result + " received via Windows Message");
            if (Result == "MAIL SENT")
            {
                ProcessMessagesOutBox();
            }
        }

        /// <summary>
        /// Sends one ASCII command to the relay by UDP. An address with ':' gets an IPv6 socket,
        /// one with '.' an IPv4 socket, and anything else sends nothing. The socket's family is
        /// fixed when it is first created, while the address and port are read again on every call.
        /// </summary>
        private void SendMessageIPRelay(string aMessage)
        {
            try
            {
                string lIP = GetParameterValue("ethernet_relay_ip_address");
                AddDebugLog("SendMessageIPRelay: " + aMessage + " to " + lIP);
                if (udpClient is null)
                {
                    if (lIP.Contains(":"))
                    {
                        udpClient = new UdpClient(System.Net.Sockets.AddressFamily.InterNetworkV6);
                    }
                    else if (lIP.Contains("."))
                    {
                        udpClient = new UdpClient();
                    }
                    else
                    {
                        return;
                    }
                }

                // Connect on a UDP socket only sets the default target for the Send that follows.
                GLOIP = System.Net.IPAddress.Parse(lIP);
                GLOINTPORT = ToInt(GetParameterValue("ethernet_relay_port"));
                udpClient.Connect(GLOIP, GLOINTPORT);
                bytCommand = System.Text.Encoding.ASCII.GetBytes(aMessage);
                int nBytes = udpClient.Send(bytCommand, bytCommand.Length);
                AddDebugLog("Message {" + aMessage + "} sent to " + lIP);
            }
            catch (Exception ex)
            {
                AddLogError(ex.Message);
            }
        }
        /// <summary>
        /// Ctrl+Shift+D toggles debug logging, O forces an outbox check, J runs both custom jobs, E
        /// closes, U upgrades clients and W forces a WebManager check. It always returns false, so
        /// the keys are still processed normally.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {

            switch (keyData)
            {
                case Keys.D | Keys.Shift | Keys.Control:
                    {
                        if (ClubServer.My.MyProject.Application.ClientSettings.DebugMode == Drabezo.TorveNo.Logon.DebugModeType.DebugOn)
                        {
                            ClubServer.My.MyProject.Application.ClientSettings.DebugMode = Drabezo.TorveNo.Logon.DebugModeType.DebugOff;
                        }
                        else if (ClubServer.My.MyProject.Application.ClientSettings.DebugMode == Drabezo.TorveNo.Logon.DebugModeType.DebugOff)
                        {
                            ClubServer.My.MyProject.Application.ClientSettings.DebugMode = Drabezo.TorveNo.Logon.DebugModeType.DebugOn;
                        }

                        if (ClubServer.My.MyProject.Application.ClientSettings.DebugMode == Drabezo.TorveNo.Logon.DebugModeType.DebugOn)
                        {
                            AddDebugLog("Entered debugmode");
                        }

                        break;
                    }

                case Keys.O | Keys.Shift | Keys.Control:
                    {
                        AddLog("Checking outbox [Forced]..");
                        TimerMain.Stop();
                        // TimerMain is stopped first; the tick's finally block starts it again.
                        TimerMain_Tick(null, null);
                        break;
                    }

                case Keys.J | Keys.Shift | Keys.Control:
                    {
                        string lJob = GetParameterValue("club_server_job").Trim();
                        CustomDatabaseJob(lJob);
                        lJob = GetParameterValue("club_server_job2").Trim();
                        CustomDatabaseJob(lJob);
                        break;
                    }

                case Keys.E | Keys.Shift | Keys.Control:
                    {
                        AddLog("Exiting application..");
                        this.Close();
                        break;
                    }

                case Keys.U | Keys.Shift | Keys.Control:
                    {
                        AddLog("Club Upgrader started..");
                        AddLog(ConnectedUser.UpgradeTorveNoClients(System.Windows.Forms.Application.StartupPath, Drabezo.TorveNo.BusinessLayer.ConnectedUser.ClientEdition.TorveNo));
                        break;
                    }

                case Keys.W | Keys.Shift | Keys.Control:
                    {
                        // Yesterday midnight is at least 24 hours back, more than the 8-hour gap
                        // CheckWebManager needs.
                        mLastCheckWebManagerTimer = DateTime.Today.AddDays(-1d);
                        CheckWebManager();
                        break;
                    }
            }

            return false;
        }

        private void btnHistory_Click(object sender, EventArgs e)
        {
            var lHistory = new ServiceLoggingForm();

            lHistory.ShowDialog();
            lHistory.Dispose();
        }

        /// <summary>
        /// Stops itself while it works. It restarts directly when nothing is waiting or an error
        /// occurs; otherwise PrintTickets restarts it after printing.
        /// </summary>
        private void TimerPrinter_Tick(object sender, EventArgs e)
        {
            try
            {
                TimerPrinter.Stop();

                ConnectedUser.WithConnection(cn => DLPosTableItems.FillNotPrinted(cn, DlPos1.STPOSTABLEITEM));
                if (DlPos1.STPOSTABLEITEM.Rows.Count > 0)
                {
                    PrintTickets();
                }
                else
                {
                    TimerPrinter.Start();
                }
            }

            catch (Exception ex)
            {
                AddLogError(ex.Message);
                TimerPrinter.Start();
            }
        }

        /// <summary>
        /// For each ticket, gathers its unprinted, non-waiting rows that name a printer and prints
        /// one copy per printer entry. The rows are then marked printed. When printing fails, only
        /// the row that started the ticket is marked printed and the error is logged.
        /// </summary>
        private void PrintTickets()
        {
            mMemberId = -1;
            mPrintTicketNo = -1;
            foreach (DLPos.STPOSTABLEITEMRow lRow in DlPos1.STPOSTABLEITEM.Rows)
            {
                // A row whose ticket number equals the previous ticket's is skipped, so rows of
                // one ticket that follow one another start only one print run.
                if (!lRow.IsprinterNull() && lRow.printer.Length > 0 && lRow.printed == false && lRow.print_wait == false && mPrintTicketNo != lRow.ticket_no)
                {
                    mPrintTicketNo = lRow.ticket_no;
                    try
                    {
                        mMemberId = lRow.member_id;
                        var lSequenceNos = new List<int>();
                        var lPrintersTicket = new List<string>();
                        foreach (DLPos.STPOSTABLEITEMRow lRowPrinter in DlPos1.STPOSTABLEITEM.Rows)
                        {
                            if (!lRowPrinter.IsprinterNull() && lRowPrinter.printer.Length > 0 && lRowPrinter.printed == false && lRowPrinter.print_wait == false && mPrintTicketNo == lRowPrinter.ticket_no)
                            {
                                lSequenceNos.Add(lRowPrinter.sequence_no);
                                // Printer names are upper-cased and ';'-separated. Row "BAR;BAR"
                                // adds BAR twice, so the ticket prints twice on BAR.
                                foreach (string lPrinterText in lRowPrinter.printer.ToUpper().Split(';'))
                                {
                                    string lPrinter = lPrinterText.Trim();
                                    if (lPrinter.Length > 0)
                                    {
                                        if (!lPrintersTicket.Contains(lPrinter))
                                        {
                                            lPrintersTicket.Add(lPrinter);
                                        }
                                        else
                                        {
                                            // A repeated name is added again while this row lists
                                            // it more often than the ticket list holds it, up to
                                            // two more entries per repeated token.
                                            int lNrPrintersPrinter = 0;
                                            foreach (string lPrinterCountText in lRowPrinter.printer.ToUpper().Split(';'))
                                            {
                                                if (lPrinterCountText == lPrinter)
                                                    lNrPrintersPrinter += 1;
                                            }

                                            int lNrPrintersTicket = 0;
                                            foreach (string lPrinterCount in lPrintersTicket)
                                            {
                                                if (lPrinterCount == lPrinter)
                                                    lNrPrintersTicket += 1;
                                            }

                                            if (lNrPrintersPrinter > lNrPrintersTicket)
                                            {
                                                lPrintersTicket.Add(lPrinter);
                                                lNrPrintersTicket += 1;
                                                if (lNrPrintersPrinter > lNrPrintersTicket)
                                                    lPrintersTicket.Add(lPrinter);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        foreach (string lPrinter in lPrintersTicket)
                        {
                            // Print raises the PrintPage handler. That handler reads
                            // mPrintTicketNo, mMemberId and the PrinterName set here, so these
                            // must be set before each Print call.
                            PrintTicketKitchen.DocumentName = "Ticket_" + mPrintTicketNo.ToString();
                            PrintTicketKitchen.PrinterSettings.PrinterName = lPrinter;
                            PrintTicketKitchen.Print();
                        }

                        // Sequence numbers are marked after every printer has been sent the
                        // ticket.
                        foreach (int lSequenceNo in lSequenceNos)
                            ConnectedUser.WithConnection(cn => DLPosTableItems.SetTicketPrinted(cn, lSequenceNo));
                    }
                    catch
                    {
                        lRow.printed = true;
                        ConnectedUser.WithConnection(cn => DLPosTableItems.SetPrinted(cn, lRow.sequence_no));
                        AddLogError("Error printing ticket " + lRow.ticket_no.ToString() + " to <" + lRow.printer + ">");
                    }
                }
            }

            TimerPrinter.Start();
        }

        /// <summary>
        /// Draws one page with the ticket number, member name, date and time, a red rule, the table
        /// name, then the ticket rows for this printer. Rows already printed come under "Reeds
        /// geleverd", waiting rows under "Wachten" with popup and extra info, and the others in
        /// normal type. HasMorePages is left false, so everything goes on one page.
        /// </summary>
        private void PrintTicketKitchen_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs ev)
        {
            float lYPosition = 0;
            float lLeftMargin = ev.MarginBounds.Left;
            float lTopMargin = ev.MarginBounds.Top;
            string lText = null;
            var lPrintFont = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);
            var lPrintFontItalics = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Italic);
            var lPrintFontUnderline = new Font(lPrintFontItalics, FontStyle.Underline);
            var lPrintFontBold = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
            var lBrush = new SolidBrush(Color.Black);
            var lBrushItalics = new SolidBrush(Color.DarkGray);
            try
            {
                lYPosition = 0;
                // A member id of -1 leaves out the name line.
                if (mMemberId >= 0)
                {
                    mMember = new Member(ClubServer.My.MyProject.Application.ConnectedUser, mMemberId, false, 0);
                }

                lText = "Ticket n° " + mPrintTicketNo.ToString();
                ev.Graphics.DrawString(lText, lPrintFontBold, lBrush, 5f, lYPosition, new StringFormat());
                if (mMemberId >= 0)
                {
                    mMember = new Member(ClubServer.My.MyProject.Application.ConnectedUser, mMemberId, true, 0);
                    lText = mMember.FullName;
                    lYPosition += 25f;
                    ev.Graphics.DrawString(lText, lPrintFontBold, lBrush, 5f, lYPosition, new StringFormat());
                    AddLog("Printing ticket " + mPrintTicketNo.ToString() + " on <" + PrintTicketKitchen.PrinterSettings.PrinterName + "> for " + mMember.FullName);
                }
                else
                {
                    AddLog("Printing ticket " + mPrintTicketNo.ToString() + " on <" + PrintTicketKitchen.PrinterSettings.PrinterName + ">");
                }

                lYPosition += 25f;
                lText = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString();
                ev.Graphics.DrawString(lText, lPrintFont, lBrush, 5f, lYPosition, new StringFormat());
                lYPosition += 32f;
                // The red rule runs from x 5 to x 300 below the date line.
                ev.Graphics.DrawLine(Pens.Red, 5f, lYPosition, 300f, lYPosition);
                decimal lTableNumber = 0m;
                int lLines = 0;
                bool hasPrinted = true;
                bool hasWait = true;
                var lTicketRows = new DLPos.STPOSTABLEITEMDataTable();
                // Rows are read again from the database for this ticket and member. The row's
                // printer list must contain the printer name as a case-insensitive substring.
                ConnectedUser.WithConnection(cn => DLPosTableItems.FillByTicketNo(cn, lTicketRows, mPrintTicketNo, mMemberId));
                foreach (DLPos.STPOSTABLEITEMRow lRow in lTicketRows)
                {
                    if (lRow.ticket_no == mPrintTicketNo)
                    {
                        if (!lRow.IsprinterNull())
                        {
                            if (lRow.printer.Trim().ToUpper().Contains(PrintTicketKitchen.PrinterSettings.PrinterName.ToUpper()))
                            {
                                int lQuantity = lRow.quantity;
                                lYPosition += 20f;
                                if (lLines == 0)
                                {
                                    // A table missing from the cache sets PosTables to null and
                                    // checks again; if it is still missing, a "not found" text
                                    // with the id is printed instead of the description.
                                    if (!ConnectedUser.PosTables.Contains(lRow.table_id))
                                    {
                                        ConnectedUser.PosTables = null;
                                        if (!ConnectedUser.PosTables.Contains(lRow.table_id))
                                        {
                                            lText = "*Tafel " + lRow.table_id.ToString() + " niet gevonden*";
                                        }
                                        else
                                            lText = ConnectedUser.PosTables.FindById(lRow.table_id).Description;
                                    }
                                    else
                                        lText = ConnectedUser.PosTables.FindById(lRow.table_id).Description;
                                    ev.Graphics.DrawString(lText, lPrintFont, lBrush, 5f, lYPosition, new StringFormat());
                                    lYPosition += 20f;
                                }

                                lLines += 1;
                                lText = lQuantity.ToString() + " " + lRow.item_name;
                                // The header of each group is drawn once, through the hasPrinted
                                // and hasWait flags.
                                if (lRow.printed)
                                {
                                    if (hasPrinted)
                                    {
                                        ev.Graphics.DrawString("Reeds geleverd", lPrintFontUnderline, lBrushItalics, 5f, lYPosition, new StringFormat());
                                        hasPrinted = false;
                                        lYPosition += 20f;
                                    }

                                    ev.Graphics.DrawString(lText, lPrintFontItalics, lBrushItalics, 5f, lYPosition, new StringFormat());
                                    AddLog(" Reeds geleverd: " + lText);
                                }
                                else
                                {
                                    if (lRow.print_wait)
                                    {
                                        if (hasWait)
                                        {
                                            lYPosition += 20f;
                                            ev.Graphics.DrawString("Wachten", lPrintFontUnderline, lBrushItalics, 5f, lYPosition, new StringFormat());
                                            hasWait = false;
                                            lYPosition += 20f;
                                        }

                                        ev.Graphics.DrawString(lText, lPrintFontItalics, lBrushItalics, 5f, lYPosition, new StringFormat());
                                        AddLog(" Wachten: " + lText);
                                        if (lRow.IspopupNull())
                                        {
                                            lRow.popup = string.Empty;
                                        }

                                        lText = lRow.popup;
                                        if (lText.Length > 0)
                                        {
                                            // Counts carriage returns so that the following line
                                            // starts below a multi-line popup. "a\r\nb\r\nc"
                                            // counts 2 and moves 40 units down.
                                            int lEnters = 0;
                                            foreach (char ch in lText.ToCharArray())
                                            {
                                                if (ch.ToString().Equals("\r") && !ch.ToString().Equals("\n"))
                                                {
                                                    lEnters += 1;
                                                }
                                            }

                                            lYPosition += 20f;
                                            ev.Graphics.DrawString(lText, lPrintFontItalics, lBrushItalics, 5f, lYPosition, new StringFormat());
                                            lYPosition += lEnters * 20;
                                        }

                                        if (lRow.Isextra_infoNull())
                                        {
                                            lRow.extra_info = string.Empty;
                                        }

                                        lText = lRow.extra_info;
                                        if (lText.Length > 0)
                                        {
                                            lYPosition += 20f;
                                            ev.Graphics.DrawString("*" + lText, lPrintFontItalics, lBrushItalics, 5f, lYPosition, new StringFormat());
                                            lYPosition += 20f;
                                        }
                                    }
                                    else
                                    {
                                        // Whenever a wait section has already been printed, the
                                        // "Leveren" header is drawn before each row to deliver.
                                        if (!hasWait & lLines > 0)
                                        {
                                            lYPosition += 20f;
                                            ev.Graphics.DrawString("Leveren", lPrintFontUnderline, lBrush, 5f, lYPosition, new StringFormat());
                                            lYPosition += 20f;
                                        }

                                        AddLog(" Leveren: " + lText);
                                        ev.Graphics.DrawString(lText, lPrintFont, lBrush, 5f, lYPosition, new StringFormat());
                                        if (lRow.IspopupNull())
                                        {
                                            lRow.popup = string.Empty;
                                        }

                                        lText = lRow.popup;
                                        if (lText.Length > 0)
                                        {
                                            int lEnters = 0;
                                            foreach (char ch in lText.ToCharArray())
                                            {
                                                if (ch.ToString().Equals("\r") && !ch.ToString().Equals("\n"))
                                                {
                                                    lEnters += 1;
                                                }
                                            }

                                            lYPosition += 20f;
                                            ev.Graphics.DrawString(lText, lPrintFontItalics, lBrush, 5f, lYPosition, new StringFormat());
                                            lYPosition += lEnters * 20;
                                        }

                                        if (lRow.Isextra_infoNull())
                                        {
                                            lRow.extra_info = string.Empty;
                                        }

                                        lText = lRow.extra_info;
                                        if (lText.Length > 0)
                                        {
                                            lYPosition += 20f;
                                            AddLog(" Extra info: " + lText);
                                            // Extra info is wrapped inside a 230-unit-wide
                                            // rectangle. Its measured height plus 3 moves the
                                            // position for the next line.
                                            var stringSize = new SizeF();
                                            stringSize = ev.Graphics.MeasureString("*" + lText, lPrintFont, 230);
                                            var lTextRectangle = new Rectangle(5, Convert.ToInt32(lYPosition), 230, Convert.ToInt32(stringSize.Height));
                                            ev.Graphics.DrawString("*" + lText, lPrintFont, lBrush, lTextRectangle);
                                            lYPosition += stringSize.Height + 3f;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                lBrush.Dispose();
                lBrushItalics.Dispose();
                lPrintFont.Dispose();
                lPrintFontItalics.Dispose();
                lPrintFontBold.Dispose();
                lPrintFontUnderline.Dispose();
            }
            catch (Exception ex)
            {
                AddLogError("PrintTicketKitchen_PrintPage: " + ex.Message);
            }
        }

        /// <summary>
        /// Turns HTML into plain text for the alternate view.
        /// "&lt;p&gt;Hi&amp;nbsp;there&lt;/p&gt;&lt;br/&gt;Bye" becomes "\r\nHi there\r\nBye":
        /// whitespace is collapsed, line breaks are inserted before p and br tags, all tags are
        /// removed and a few entities are decoded.
        /// </summary>
        public string HTMLToText(string HTMLCode)
        {
            // Remove new lines since they are not visible in HTML
            HTMLCode = Regex.Replace(HTMLCode, @"\s+", " ");

            // Remove HEAD tag
            HTMLCode = Regex.Replace(HTMLCode, "<head.*?</head>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Script blocks are removed like the head, including their content across lines.
            HTMLCode = Regex.Replace(HTMLCode, "<script.*?</script>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // Insert line breaks in places of <BR> and <P> tags
            HTMLCode = Regex.Replace(HTMLCode, @"<(br|p)([\s/>])", "\r\n<$1$2", RegexOptions.IgnoreCase);

            // Remove all other tags
            HTMLCode = Regex.Replace(HTMLCode, @"<[^>]*>", "");

            // Replace special characters like &, <, >, " etc.
            var sbHTML = new StringBuilder(HTMLCode);
            // "&amp;" comes last, so "&amp;lt;" becomes "&lt;" as text instead of being decoded
            // twice into "<".
            string[] OldWords = new[] { "&nbsp;", "&quot;", "&lt;", "&gt;", "&reg;", "&copy;", "&bull;", "&trade;", "&amp;" };
            // Each entry matches the entity at the same position in OldWords.
            string[] NewWords = new[] { " ", "\"", "<", ">", "®", "©", "•", "™", "&" };
            for (int i = 0, loopTo = OldWords.Length - 1; i <= loopTo; i++)
                sbHTML.Replace(OldWords[i], NewWords[i]);
            return sbHTML.ToString();
        }

        /// <summary>
        /// Runs every job that reports ShouldRunNow. A failing job is logged to the form, to the
        /// job and to the club error mail, and the remaining jobs still run.
        /// </summary>
        private void ProcessJobs()
        {
            try
            {
                var lJobs = new Jobs(ConnectedUser);
                foreach (Job lJob in lJobs)
                {
                    if (lJob.ShouldRunNow)
                    {
                        try
                        {
                            AddLog("ProcessJobs: " + lJob.Description);
                            lJob.RunJob(System.Environment.MachineName);
                        }
                        catch (Exception ex)
                        {
                            AddLogError("ProcessJobs: " + ex.Message);
                            lJob.AddLog(ex.Message, System.Environment.MachineName);
                            ConnectedUser.SendClubError("Club Server CustomDatabaseJob " + lJob.Description + " Error on " + Club.Description + "\r\n" + ex.Message, System.Environment.MachineName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddLogError("ProcessJobs: " + ex.Message);
                ConnectedUser.SendClubError("Club Server ProcessJobs Error on " + Club.Description + "\r\n" + ex.Message, System.Environment.MachineName);
            }
        }

        /// <summary>
        /// Carries the outbox id, the original message id and the store flag, which ProcessEmails
        /// uses after sending.
        /// </summary>
        public class PlannerMailMessage : MailMessage
        {
            public int MessageId;
            public int OriginalMessageId;
            public bool StoreMessage = false;
        }

        /// <summary>
        /// Opens the serial port named in com_port_iobox with the default port settings. If Open
        /// throws, the field keeps the unopened port; App_DoneEvent checks IsOpen, so listening is
        /// not started for it.
        /// </summary>
        private void ConnectIOBOX()
        {
            try
            {
                string lComPort = ClubServer.My.MyProject.Application.GetParameterValue("com_port_iobox");
                if (lComPort.Length > 0)
                {
                    AddLog("Connecting to " + lComPort + " [Domotica1]");
                    mComPortIOBOX1 = new System.IO.Ports.SerialPort(lComPort);
                    mComPortIOBOX1.Open();
                    AddLog("Connected to " + lComPort + " [Domotica1]");
                }
            }

            catch
            {
                AddLogError("Error connecting to " + ClubServer.My.MyProject.Application.GetParameterValue("com_port_iobox"));
            }
        }

        /// <summary>
        /// Closes the IO-box port when the form closes.
        /// </summary>
        private void Main_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (mComPortIOBOX1 is object)
                mComPortIOBOX1.Close();

        }

        /// <summary>
        /// Sets a contact by writing "*S", the gate with at least two digits, and ";". Gate 3 sends
        /// "*S03;" and gate 12 sends "*S12;". On an error, each address in mail_info_list gets an
        /// outbox mail, if the list contains "@".
        /// </summary>
        private void CloseGate(int aGate)
        {
            try
            {
                AddLogDomotica("Set contact " + aGate.ToString());
                if (mComPortIOBOX1 is object)
                {
                    string lSendText;
                    if (aGate > 9)
                    {
                        lSendText = "*S" + aGate.ToString() + ";";
                    }
                    else
                    {
                        lSendText = "*S0" + aGate.ToString() + ";";
                    }

                    mComPortIOBOX1.Write(lSendText);
                    AddLogDomotica("ComPortIOBOX1.Write <" + lSendText + ">");
                    // Each write pauses the UI thread for one second.
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                AddLogDomotica(ex.Message);
                if (ClubServer.My.MyProject.Application.GetParameterValue("mail_info_list").Contains("@"))
                {
                    foreach (var lEmail in ClubServer.My.MyProject.Application.GetParameterValue("mail_info_list").Split(';'))
                        ConnectedUser.OutboxFactory.Add("Domotica Error", ex.Message, lEmail, true, 0, Club.Id, null);
                }
            }
        }

        /// <summary>
        /// Clears a contact with the same framing as CloseGate but "*C": gate 3 sends "*C03;".
        /// RunQuavoDex calls it for contacts no longer wanted.
        /// </summary>
        private void OpenGate(int aGate)
        {
            try
            {
                AddLogDomotica("Clear contact " + aGate.ToString());
                if (mComPortIOBOX1 is object)
                {
                    string lSendText;
                    if (aGate > 9)
                    {
                        lSendText = "*C" + aGate.ToString() + ";";
                    }
                    else
                    {
                        lSendText = "*C0" + aGate.ToString() + ";";
                    }

                    mComPortIOBOX1.Write(lSendText);
                    AddLogDomotica("ComPortIOBOX1.Write <" + lSendText + ">");
                    Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                AddLogDomotica(ex.Message);
                if (ClubServer.My.MyProject.Application.GetParameterValue("mail_info_list").Contains("@"))
                {
                    foreach (var lEmail in ClubServer.My.MyProject.Application.GetParameterValue("mail_info_list").Split(';'))
                        ConnectedUser.OutboxFactory.Add("Domotica Error", ex.Message, lEmail, true, 0, Club.Id, null);
                }
            }
        }

        /// <summary>
        /// Writes a dark-blue line with a short date and time to the box and to the monthly IO-box
        /// log file. Unlike AddLog, it stores nothing in the database.
        /// </summary>
        public void AddLogDomotica(string aText)
        {
            try
            {
                txtLogging.SelectionStart = txtLogging.TextLength;
                string lLogText = System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString() + " ";
                txtLogging.SelectionLength = lLogText.Length;
                txtLogging.SelectionColor = Color.DarkBlue;
                txtLogging.AppendText(lLogText);
                txtLogging.SelectionStart = txtLogging.TextLength;
                lLogText = aText;
                txtLogging.SelectionLength = lLogText.Length;
                txtLogging.SelectionColor = Color.DarkBlue;
                txtLogging.AppendText(lLogText + "\r\n");
                txtLogging.SelectionStart = txtLogging.TextLength;
                // The same text goes to the per-machine, per-month file.
                AddTextLoggingFileDomotica(aText);
            }
            catch
            {
                AddTextLoggingFile("ERROR AddLogDomotica!");
            }
        }

        /// <summary>
        /// Appends one UTF-8 line to the clubserverdomotica file for this machine and month, and
        /// only when the "logging" data folder exists. A file error is written into the log box
        /// instead.
        /// </summary>
        private void AddTextLoggingFileDomotica(string aText)
        {
            try
            {
                if (Directory.Exists(Drabezo.TorveNo.BusinessLayer.ClientFolders.Data("logging")))
                {
                    FileStream lFileStream;
                    string lFile = Drabezo.TorveNo.BusinessLayer.ClientFolders.Data("logging", "clubserverdomotica_" + System.Environment.MachineName + "_" + System.DateTime.Today.ToString("MM-yyyy") + ".log");
                    if (File.Exists(lFile))
                    {
                        lFileStream = new FileStream(lFile, FileMode.Append);
                    }
                    else
                    {
                        lFileStream = new FileStream(lFile, FileMode.OpenOrCreate);
                    }

                    var lItems = new UTF8Encoding().GetBytes(System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString() + " " + aText + "\r\n");
                    lFileStream.Write(lItems, 0, lItems.Length);
                    lFileStream.Close();
                    lFileStream.Dispose();
                }
            }

            catch (Exception ex)
            {
                txtLogging.Text = txtLogging.Text + System.DateTime.Now.ToShortDateString() + " " + System.DateTime.Now.ToShortTimeString() + " - AddTextLoggingFileDomotica - " + ex.Message + "\r\n";
            }
        }

        /// <summary>
        /// Same file logic as above with a millisecond timestamp, for the clubserver file. In this
        /// form it is called only when AddLogDomotica fails.
        /// </summary>
        private void AddTextLoggingFile(string aText)
        {
            try
            {
                if (Directory.Exists(Drabezo.TorveNo.BusinessLayer.ClientFolders.Data("logging")))
                {
                    FileStream lFileStream;
                    string lFile = Drabezo.TorveNo.BusinessLayer.ClientFolders.Data("logging", "clubserver_" + System.Environment.MachineName + "_" + System.DateTime.Today.ToString("MM-yyyy") + ".log");
                    if (File.Exists(lFile))
                    {
                        lFileStream = new FileStream(lFile, FileMode.Append);
                    }
                    else
                    {
                        lFileStream = new FileStream(lFile, FileMode.OpenOrCreate);
                    }

                    var lItems = new UTF8Encoding().GetBytes(DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff") + " " + aText + "\r\n");
                    lFileStream.Write(lItems, 0, lItems.Length);
                    lFileStream.Close();
                    lFileStream.Dispose();
                }
            }

            catch (Exception ex)
            {
                txtLogging.Text = txtLogging.Text + DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff") + " - AddTextLoggingFile - " + ex.Message + "\r\n";
            }
        }

        /// <summary>
        /// Finds a top-level window by its exact title, with no class name. Callers cast the handle
        /// to int.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto, SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Disposes the designer container, which owns the timers and the tray icon.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Designer layout. TimerMain and ClockTimer are enabled from construction, TimerMain at 30
        /// seconds; Timer1 ticks every 1 second, Timer2 every 30, Timer3 every 2 and TimerPrinter
        /// every 5. The form is TopMost with no control box.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(Main));
            Timer1 = new System.Windows.Forms.Timer(components);
            BtnLoop = new Button();
            BtnStartListening = new Button();
            Timer2 = new System.Windows.Forms.Timer(components);
            navigatorLeft = new ComponentFactory.Krypton.Navigator.KryptonNavigator();
            pageListBox = new ComponentFactory.Krypton.Navigator.KryptonPage();
            txtLogging = new RichTextBox();
            tabpageLights = new ComponentFactory.Krypton.Navigator.KryptonPage();
            lblMessage = new Label();
            btnConnect = new Button();
            Button2 = new LightButton();
            PictureBox1 = new PictureBox();
            Button8 = new LightButton();
            Button1 = new LightButton();
            Button16 = new LightButton();
            Button15 = new LightButton();
            Button14 = new LightButton();
            Button13 = new LightButton();
            Button3 = new LightButton();
            Button12 = new LightButton();
            Button4 = new LightButton();
            Button11 = new LightButton();
            Button5 = new LightButton();
            Button10 = new LightButton();
            Button6 = new LightButton();
            Button9 = new LightButton();
            Button7 = new LightButton();
            NotifyIcon1 = new NotifyIcon(components);
            ClockTimer = new System.Windows.Forms.Timer(components);
            TimerMain = new System.Windows.Forms.Timer(components);
            Timer3 = new System.Windows.Forms.Timer(components);
            TimerPrinter = new System.Windows.Forms.Timer(components);
            DLPlanner1 = new DLPlanner();
            DlPos1 = new DLPos();
            PrintTicketKitchen = new System.Drawing.Printing.PrintDocument();
            Label1 = new Label();
            Label2 = new Label();
            Label3 = new Label();
            Button17 = new Button();
            Button18 = new Button();
            ToolStripContainer1 = new ToolStripContainer();
            ToolStrip1 = new ToolStrip();
            ToolStripLabelConnection = new ToolStripLabel();
            ToolStripLabel4 = new ToolStripLabel();
            ToolStripLabel5 = new ToolStripLabel();
            ToolStrip3 = new ToolStrip();
            btnTaskbar = new ToolStripButton();
            ToolStripSeparator3 = new ToolStripSeparator();
            btnHistory = new ToolStripButton();
            btnClose = new ToolStripButton();
            ToolStripSeparator2 = new ToolStripSeparator();
            LabelClock = new ToolStripLabel();
            ToolStrip2 = new ToolStrip();
            lblNotConnected = new ToolStripLabel();
            ToolStripLabel1 = new ToolStripLabel();
            ToolStripLabel2 = new ToolStripLabel();
            ((ISupportInitialize)navigatorLeft).BeginInit();
            navigatorLeft.SuspendLayout();
            ((ISupportInitialize)pageListBox).BeginInit();
            pageListBox.SuspendLayout();
            ((ISupportInitialize)tabpageLights).BeginInit();
            tabpageLights.SuspendLayout();
            ((ISupportInitialize)PictureBox1).BeginInit();
            ((ISupportInitialize)DLPlanner1).BeginInit();
            ((ISupportInitialize)DlPos1).BeginInit();
            ToolStripContainer1.BottomToolStripPanel.SuspendLayout();
            ToolStripContainer1.ContentPanel.SuspendLayout();
            ToolStripContainer1.TopToolStripPanel.SuspendLayout();
            ToolStripContainer1.SuspendLayout();
            ToolStrip1.SuspendLayout();
            ToolStrip3.SuspendLayout();
            ToolStrip2.SuspendLayout();
            SuspendLayout();
            // 
            // Timer1
            // 
            Timer1.Interval = 1000;
            Timer1.Tick += Timer1_Tick;
            // 
            // BtnLoop
            // 
            BtnLoop.BackColor = Color.Transparent;
            BtnLoop.FlatStyle = FlatStyle.Flat;
            BtnLoop.Location = new Point(511, 198);
            BtnLoop.Name = "BtnLoop";
            BtnLoop.Size = new Size(115, 50);
            BtnLoop.TabIndex = 4;
            BtnLoop.Text = "Start Test";
            BtnLoop.UseVisualStyleBackColor = false;
            BtnLoop.Click += BtnLoop_Click;
            // 
            // BtnStartListening
            // 
            BtnStartListening.BackColor = Color.Transparent;
            BtnStartListening.FlatStyle = FlatStyle.Flat;
            BtnStartListening.Location = new Point(632, 198);
            BtnStartListening.Name = "BtnStartListening";
            BtnStartListening.Size = new Size(115, 50);
            BtnStartListening.TabIndex = 5;
            BtnStartListening.Text = "Start Listening";
            BtnStartListening.UseVisualStyleBackColor = false;
            BtnStartListening.Click += BtnStartListening_Click;
            // 
            // Timer2
            // 
            Timer2.Interval = 30000;
            Timer2.Tick += Timer2_Tick;
            // 
            // navigatorLeft
            // 
            navigatorLeft.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            navigatorLeft.Bar.BarMinimumHeight = 22;
            navigatorLeft.Bar.BarOrientation = ComponentFactory.Krypton.Toolkit.VisualOrientation.Left;
            navigatorLeft.Bar.CheckButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.ButtonSpec;
            navigatorLeft.Bar.ItemMinimumSize = new Size(20, 30);
            navigatorLeft.Button.ButtonDisplayLogic = ComponentFactory.Krypton.Navigator.ButtonDisplayLogic.None;
            navigatorLeft.Button.CloseButtonDisplay = ComponentFactory.Krypton.Navigator.ButtonDisplay.Hide;
            navigatorLeft.Dock = DockStyle.Fill;
            navigatorLeft.Header.HeaderPositionBar = ComponentFactory.Krypton.Toolkit.VisualOrientation.Left;
            navigatorLeft.Header.HeaderValuesPrimary.Description = "fdsf";
            navigatorLeft.Header.HeaderValuesPrimary.Heading = "sdfsdf";
            navigatorLeft.Header.HeaderValuesPrimary.MapDescription = ComponentFactory.Krypton.Navigator.MapKryptonPageText.Text;
            navigatorLeft.Header.HeaderValuesPrimary.MapHeading = ComponentFactory.Krypton.Navigator.MapKryptonPageText.Text;
            navigatorLeft.Location = new Point(0, 0);
            navigatorLeft.Margin = new Padding(0);
            navigatorLeft.Name = "navigatorLeft";
            navigatorLeft.NavigatorMode = ComponentFactory.Krypton.Navigator.NavigatorMode.BarRibbonTabGroup;
            navigatorLeft.Outlook.CheckButtonStyle = ComponentFactory.Krypton.Toolkit.ButtonStyle.Standalone;
            navigatorLeft.Outlook.Orientation = Orientation.Horizontal;
            navigatorLeft.PageBackStyle = ComponentFactory.Krypton.Toolkit.PaletteBackStyle.TabHighProfile;
            navigatorLeft.Pages.AddRange(new ComponentFactory.Krypton.Navigator.KryptonPage[] { pageListBox, tabpageLights });
            navigatorLeft.PopupPages.AllowPopupPages = ComponentFactory.Krypton.Navigator.PopupPageAllow.OnlyCompatibleModes;
            navigatorLeft.PopupPages.Element = ComponentFactory.Krypton.Navigator.PopupPageElement.Navigator;
            navigatorLeft.PopupPages.Position = ComponentFactory.Krypton.Navigator.PopupPagePosition.FarMiddle;
            navigatorLeft.SelectedIndex = 0;
            navigatorLeft.Size = new Size(798, 297);
            navigatorLeft.TabIndex = 45;
            navigatorLeft.Text = "kryptonNavigator1";
            // 
            // pageListBox
            // 
            pageListBox.AutoHiddenSlideSize = new Size(200, 200);
            pageListBox.Controls.Add(txtLogging);
            pageListBox.Flags = 65534;
            pageListBox.ImageSmall = (Image)resources.GetObject("pageListBox.ImageSmall");
            pageListBox.LastVisibleSet = true;
            pageListBox.MinimumSize = new Size(130, 50);
            pageListBox.Name = "pageListBox";
            pageListBox.Size = new Size(755, 295);
            pageListBox.Text = "Logging";
            pageListBox.ToolTipTitle = "Page ToolTip";
            pageListBox.UniqueName = "DC2FDC906EBE4062DC2FDC906EBE4062";
            // 
            // txtLogging
            // 
            txtLogging.BorderStyle = BorderStyle.None;
            txtLogging.Dock = DockStyle.Fill;
            txtLogging.HideSelection = false;
            txtLogging.Location = new Point(0, 0);
            txtLogging.Margin = new Padding(5);
            txtLogging.Name = "txtLogging";
            txtLogging.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            txtLogging.Size = new Size(755, 295);
            txtLogging.TabIndex = 42;
            txtLogging.Text = "";
            // 
            // tabpageLights
            // 
            tabpageLights.AutoHiddenSlideSize = new Size(200, 200);
            tabpageLights.Controls.Add(lblMessage);
            tabpageLights.Controls.Add(BtnLoop);
            tabpageLights.Controls.Add(btnConnect);
            tabpageLights.Controls.Add(BtnStartListening);
            tabpageLights.Controls.Add(Button2);
            tabpageLights.Controls.Add(PictureBox1);
            tabpageLights.Controls.Add(Button8);
            tabpageLights.Controls.Add(Button1);
            tabpageLights.Controls.Add(Button16);
            tabpageLights.Controls.Add(Button15);
            tabpageLights.Controls.Add(Button14);
            tabpageLights.Controls.Add(Button13);
            tabpageLights.Controls.Add(Button3);
            tabpageLights.Controls.Add(Button12);
            tabpageLights.Controls.Add(Button4);
            tabpageLights.Controls.Add(Button11);
            tabpageLights.Controls.Add(Button5);
            tabpageLights.Controls.Add(Button10);
            tabpageLights.Controls.Add(Button6);
            tabpageLights.Controls.Add(Button9);
            tabpageLights.Controls.Add(Button7);
            tabpageLights.Flags = 65534;
            tabpageLights.ImageSmall = (Image)resources.GetObject("tabpageLights.ImageSmall");
            tabpageLights.LastVisibleSet = true;
            tabpageLights.MinimumSize = new Size(50, 50);
            tabpageLights.Name = "tabpageLights";
            tabpageLights.Size = new Size(755, 284);
            tabpageLights.Text = "Lights";
            tabpageLights.ToolTipTitle = "Page ToolTip";
            tabpageLights.UniqueName = "D6BAE7FC6FD342EBD6BAE7FC6FD342EB";
            tabpageLights.Visible = false;
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.BackColor = Color.Transparent;
            lblMessage.Location = new Point(23, 263);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(109, 13);
            lblMessage.TabIndex = 38;
            lblMessage.Text = "Status: Disconnected";
            // 
            // btnConnect
            // 
            btnConnect.BackColor = Color.Transparent;
            btnConnect.FlatStyle = FlatStyle.Flat;
            btnConnect.Location = new Point(390, 198);
            btnConnect.Name = "btnConnect";
            btnConnect.Size = new Size(115, 50);
            btnConnect.TabIndex = 40;
            btnConnect.Text = "Connect IO";
            btnConnect.UseVisualStyleBackColor = false;
            btnConnect.Click += btnConnect_Click;
            // 
            // Button2
            // 
            Button2.BackColor = Color.Black;
            Button2.FlatStyle = FlatStyle.Flat;
            Button2.Image = (Image)resources.GetObject("Button2.Image");
            Button2.Light = false;
            Button2.Location = new Point(99, 50);
            Button2.Name = "Button2";
            Button2.Size = new Size(91, 63);
            Button2.TabIndex = 6;
            Button2.UseVisualStyleBackColor = false;
            // 
            // PictureBox1
            // 
            PictureBox1.BackColor = Color.Transparent;
            PictureBox1.Image = (Image)resources.GetObject("PictureBox1.Image");
            PictureBox1.Location = new Point(699, 5);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new Size(45, 39);
            PictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            PictureBox1.TabIndex = 43;
            PictureBox1.TabStop = false;
            PictureBox1.Visible = false;
            // 
            // Button8
            // 
            Button8.BackColor = Color.Black;
            Button8.FlatStyle = FlatStyle.Flat;
            Button8.Image = (Image)resources.GetObject("Button8.Image");
            Button8.Light = false;
            Button8.Location = new Point(657, 50);
            Button8.Name = "Button8";
            Button8.Size = new Size(91, 63);
            Button8.TabIndex = 12;
            Button8.UseVisualStyleBackColor = false;
            // 
            // Button1
            // 
            Button1.BackColor = Color.Black;
            Button1.FlatStyle = FlatStyle.Flat;
            Button1.Image = (Image)resources.GetObject("Button1.Image");
            Button1.Light = false;
            Button1.Location = new Point(6, 50);
            Button1.Name = "Button1";
            Button1.Size = new Size(91, 63);
            Button1.TabIndex = 0;
            Button1.UseVisualStyleBackColor = false;
            // 
            // Button16
            // 
            Button16.BackColor = Color.Black;
            Button16.FlatStyle = FlatStyle.Flat;
            Button16.Image = (Image)resources.GetObject("Button16.Image");
            Button16.Light = false;
            Button16.Location = new Point(657, 115);
            Button16.Name = "Button16";
            Button16.Size = new Size(91, 63);
            Button16.TabIndex = 20;
            Button16.UseVisualStyleBackColor = false;
            // 
            // Button15
            // 
            Button15.BackColor = Color.Black;
            Button15.FlatStyle = FlatStyle.Flat;
            Button15.Image = (Image)resources.GetObject("Button15.Image");
            Button15.Light = false;
            Button15.Location = new Point(564, 115);
            Button15.Name = "Button15";
            Button15.Size = new Size(91, 63);
            Button15.TabIndex = 19;
            Button15.UseVisualStyleBackColor = false;
            // 
            // Button14
            // 
            Button14.BackColor = Color.Black;
            Button14.FlatStyle = FlatStyle.Flat;
            Button14.Image = (Image)resources.GetObject("Button14.Image");
            Button14.Light = false;
            Button14.Location = new Point(471, 115);
            Button14.Name = "Button14";
            Button14.Size = new Size(91, 63);
            Button14.TabIndex = 18;
            Button14.UseVisualStyleBackColor = false;
            // 
            // Button13
            // 
            Button13.BackColor = Color.Black;
            Button13.FlatStyle = FlatStyle.Flat;
            Button13.Image = (Image)resources.GetObject("Button13.Image");
            Button13.Light = false;
            Button13.Location = new Point(378, 115);
            Button13.Name = "Button13";
            Button13.Size = new Size(91, 63);
            Button13.TabIndex = 17;
            Button13.UseVisualStyleBackColor = false;
            // 
            // Button3
            // 
            Button3.BackColor = Color.Black;
            Button3.FlatStyle = FlatStyle.Flat;
            Button3.Image = (Image)resources.GetObject("Button3.Image");
            Button3.Light = false;
            Button3.Location = new Point(192, 50);
            Button3.Name = "Button3";
            Button3.Size = new Size(91, 63);
            Button3.TabIndex = 7;
            Button3.UseVisualStyleBackColor = false;
            // 
            // Button12
            // 
            Button12.BackColor = Color.Black;
            Button12.FlatStyle = FlatStyle.Flat;
            Button12.Image = (Image)resources.GetObject("Button12.Image");
            Button12.Light = false;
            Button12.Location = new Point(285, 115);
            Button12.Name = "Button12";
            Button12.Size = new Size(91, 63);
            Button12.TabIndex = 16;
            Button12.UseVisualStyleBackColor = false;
            // 
            // Button4
            // 
            Button4.BackColor = Color.Black;
            Button4.FlatStyle = FlatStyle.Flat;
            Button4.Image = (Image)resources.GetObject("Button4.Image");
            Button4.Light = false;
            Button4.Location = new Point(285, 50);
            Button4.Name = "Button4";
            Button4.Size = new Size(91, 63);
            Button4.TabIndex = 8;
            Button4.UseVisualStyleBackColor = false;
            // 
            // Button11
            // 
            Button11.BackColor = Color.Black;
            Button11.FlatStyle = FlatStyle.Flat;
            Button11.Image = (Image)resources.GetObject("Button11.Image");
            Button11.Light = false;
            Button11.Location = new Point(192, 115);
            Button11.Name = "Button11";
            Button11.Size = new Size(91, 63);
            Button11.TabIndex = 15;
            Button11.UseVisualStyleBackColor = false;
            // 
            // Button5
            // 
            Button5.BackColor = Color.Black;
            Button5.FlatStyle = FlatStyle.Flat;
            Button5.Image = (Image)resources.GetObject("Button5.Image");
            Button5.Light = false;
            Button5.Location = new Point(378, 50);
            Button5.Name = "Button5";
            Button5.Size = new Size(91, 63);
            Button5.TabIndex = 9;
            Button5.UseVisualStyleBackColor = false;
            // 
            // Button10
            // 
            Button10.BackColor = Color.Black;
            Button10.FlatStyle = FlatStyle.Flat;
            Button10.Image = (Image)resources.GetObject("Button10.Image");
            Button10.Light = false;
            Button10.Location = new Point(99, 115);
            Button10.Name = "Button10";
            Button10.Size = new Size(91, 63);
            Button10.TabIndex = 14;
            Button10.UseVisualStyleBackColor = false;
            // 
            // Button6
            // 
            Button6.BackColor = Color.Black;
            Button6.FlatStyle = FlatStyle.Flat;
            Button6.Image = (Image)resources.GetObject("Button6.Image");
            Button6.Light = false;
            Button6.Location = new Point(471, 50);
            Button6.Name = "Button6";
            Button6.Size = new Size(91, 63);
            Button6.TabIndex = 10;
            Button6.UseVisualStyleBackColor = false;
            // 
            // Button9
            // 
            Button9.BackColor = Color.Black;
            Button9.FlatStyle = FlatStyle.Flat;
            Button9.Image = (Image)resources.GetObject("Button9.Image");
            Button9.Light = false;
            Button9.Location = new Point(6, 115);
            Button9.Name = "Button9";
            Button9.Size = new Size(91, 63);
            Button9.TabIndex = 13;
            Button9.UseVisualStyleBackColor = false;
            // 
            // Button7
            // 
            Button7.BackColor = Color.Black;
            Button7.FlatStyle = FlatStyle.Flat;
            Button7.Image = (Image)resources.GetObject("Button7.Image");
            Button7.Light = false;
            Button7.Location = new Point(564, 50);
            Button7.Name = "Button7";
            Button7.Size = new Size(91, 63);
            Button7.TabIndex = 11;
            Button7.UseVisualStyleBackColor = false;
            // 
            // NotifyIcon1
            // 
            NotifyIcon1.Icon = (Icon)resources.GetObject("NotifyIcon1.Icon");
            NotifyIcon1.Text = "Club Server";
            NotifyIcon1.Visible = true;
            NotifyIcon1.MouseClick += NotifyIcon1_MouseClick;
            NotifyIcon1.MouseDoubleClick += NotifyIcon1_MouseClick;
            // 
            // ClockTimer
            // 
            ClockTimer.Enabled = true;
            ClockTimer.Interval = 1000;
            ClockTimer.Tick += ClockTimer_Tick;
            // 
            // TimerMain
            // 
            TimerMain.Enabled = true;
            TimerMain.Interval = 30000;
            TimerMain.Tick += TimerMain_Tick;
            // 
            // Timer3
            // 
            Timer3.Interval = 2000;
            Timer3.Tick += Timer3_Tick;
            // 
            // TimerPrinter
            // 
            TimerPrinter.Interval = 5000;
            TimerPrinter.Tick += TimerPrinter_Tick;
            // 
            // DLPlanner1
            // 
            DLPlanner1.DataSetName = "Planner";
            DLPlanner1.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            // 
            // DlPos1
            // 
            DlPos1.DataSetName = "DLPos";
            DlPos1.SchemaSerializationMode = SchemaSerializationMode.IncludeSchema;
            // 
            // PrintTicketKitchen
            // 
            PrintTicketKitchen.PrintPage += PrintTicketKitchen_PrintPage;
            // 
            // Label1
            // 
            Label1.BackColor = Color.Transparent;
            Label1.Font = new Font("Arial", 21.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            Label1.ForeColor = Color.DimGray;
            Label1.Location = new Point(550, 13);
            Label1.Name = "Label1";
            Label1.Size = new Size(188, 39);
            Label1.TabIndex = 42;
            Label1.Text = "00:00:00";
            Label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Label2
            // 
            Label2.BackColor = Color.Transparent;
            Label2.Font = new Font("Arial", 21.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            Label2.ForeColor = Color.DimGray;
            Label2.Location = new Point(550, 13);
            Label2.Name = "Label2";
            Label2.Size = new Size(188, 39);
            Label2.TabIndex = 42;
            Label2.Text = "00:00:00";
            Label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Label3
            // 
            Label3.BackColor = Color.Transparent;
            Label3.Font = new Font("Arial", 21.75f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            Label3.ForeColor = Color.DimGray;
            Label3.Location = new Point(550, 13);
            Label3.Name = "Label3";
            Label3.Size = new Size(188, 39);
            Label3.TabIndex = 42;
            Label3.Text = "00:00:00";
            Label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Button17
            // 
            Button17.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Button17.BackColor = Color.Transparent;
            Button17.BackgroundImage = ClubServer.Properties.Resources.clock_512;
            Button17.BackgroundImageLayout = ImageLayout.Stretch;
            Button17.FlatAppearance.BorderSize = 0;
            Button17.FlatStyle = FlatStyle.Flat;
            Button17.Location = new Point(744, 9);
            Button17.Name = "Button17";
            Button17.Size = new Size(45, 45);
            Button17.TabIndex = 47;
            Button17.TextImageRelation = TextImageRelation.TextBeforeImage;
            Button17.UseVisualStyleBackColor = false;
            // 
            // Button18
            // 
            Button18.BackColor = Color.Transparent;
            Button18.BackgroundImage = (Image)resources.GetObject("Button18.BackgroundImage");
            Button18.BackgroundImageLayout = ImageLayout.Stretch;
            Button18.FlatAppearance.BorderSize = 0;
            Button18.FlatStyle = FlatStyle.Flat;
            Button18.Location = new Point(73, 5);
            Button18.Name = "Button18";
            Button18.Size = new Size(58, 58);
            Button18.TabIndex = 46;
            Button18.TextImageRelation = TextImageRelation.TextBeforeImage;
            Button18.UseVisualStyleBackColor = false;
            // 
            // ToolStripContainer1
            // 
            ToolStripContainer1.BottomToolStripPanel.Controls.Add(ToolStrip1);
            ToolStripContainer1.ContentPanel.Controls.Add(navigatorLeft);
            ToolStripContainer1.ContentPanel.Size = new Size(798, 297);
            ToolStripContainer1.Dock = DockStyle.Fill;
            ToolStripContainer1.LeftToolStripPanelVisible = false;
            ToolStripContainer1.Location = new Point(0, 0);
            ToolStripContainer1.Name = "ToolStripContainer1";
            ToolStripContainer1.RightToolStripPanelVisible = false;
            ToolStripContainer1.Size = new Size(798, 355);
            ToolStripContainer1.TabIndex = 22;
            ToolStripContainer1.Text = "ToolStripContainer1";
            ToolStripContainer1.TopToolStripPanel.Controls.Add(ToolStrip3);
            // 
            // ToolStrip1
            // 
            ToolStrip1.AutoSize = false;
            ToolStrip1.Dock = DockStyle.None;
            ToolStrip1.Font = new Font("Segoe UI", 9f);
            ToolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            ToolStrip1.ImageScalingSize = new Size(24, 24);
            ToolStrip1.Items.AddRange(new ToolStripItem[] { ToolStripLabelConnection, ToolStripLabel4, ToolStripLabel5 });
            ToolStrip1.Location = new Point(0, 0);
            ToolStrip1.Name = "ToolStrip1";
            ToolStrip1.Size = new Size(798, 27);
            ToolStrip1.Stretch = true;
            ToolStrip1.TabIndex = 9;
            ToolStrip1.Tag = "*";
            ToolStrip1.Text = "ToolStrip1";
            // 
            // ToolStripLabelConnection
            // 
            ToolStripLabelConnection.Name = "ToolStripLabelConnection";
            ToolStripLabelConnection.Size = new Size(111, 24);
            ToolStripLabelConnection.Text = "Niet geconnecteerd";
            // 
            // ToolStripLabel4
            // 
            ToolStripLabel4.BackgroundImageLayout = ImageLayout.None;
            ToolStripLabel4.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStripLabel4.Name = "ToolStripLabel4";
            ToolStripLabel4.Size = new Size(0, 24);
            ToolStripLabel4.Text = "ToolStripLabel1";
            // 
            // ToolStripLabel5
            // 
            ToolStripLabel5.Alignment = ToolStripItemAlignment.Right;
            ToolStripLabel5.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStripLabel5.Image = (Image)resources.GetObject("ToolStripLabel5.Image");
            ToolStripLabel5.ImageTransparentColor = Color.White;
            ToolStripLabel5.Name = "ToolStripLabel5";
            ToolStripLabel5.Size = new Size(24, 24);
            ToolStripLabel5.Text = "ToolStripLabel2";
            // 
            // ToolStrip3
            // 
            ToolStrip3.AutoSize = false;
            ToolStrip3.Dock = DockStyle.None;
            ToolStrip3.Font = new Font("Segoe UI", 9f);
            ToolStrip3.GripStyle = ToolStripGripStyle.Hidden;
            ToolStrip3.ImageScalingSize = new Size(24, 24);
            ToolStrip3.Items.AddRange(new ToolStripItem[] { btnTaskbar, ToolStripSeparator3, btnHistory, btnClose, ToolStripSeparator2, LabelClock });
            ToolStrip3.Location = new Point(0, 0);
            ToolStrip3.Name = "ToolStrip3";
            ToolStrip3.Size = new Size(798, 31);
            ToolStrip3.Stretch = true;
            ToolStrip3.TabIndex = 7;
            ToolStrip3.Text = "ToolStrip3";
            // 
            // btnTaskbar
            // 
            btnTaskbar.Image = ClubServer.Properties.Resources.arrow_down_blue;
            btnTaskbar.ImageTransparentColor = Color.Magenta;
            btnTaskbar.Name = "btnTaskbar";
            btnTaskbar.Size = new Size(84, 28);
            btnTaskbar.Tag = "*";
            btnTaskbar.Text = "Minimize";
            btnTaskbar.ToolTipText = "Minimize";
            btnTaskbar.Click += btnTaskbar_Click;
            // 
            // ToolStripSeparator3
            // 
            ToolStripSeparator3.Name = "ToolStripSeparator3";
            ToolStripSeparator3.Size = new Size(6, 31);
            // 
            // btnHistory
            // 
            btnHistory.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnHistory.Image = ClubServer.Properties.Resources.clock_512;
            btnHistory.ImageTransparentColor = Color.Magenta;
            btnHistory.Name = "btnHistory";
            btnHistory.Size = new Size(28, 28);
            btnHistory.Tag = "*";
            btnHistory.Text = "Logging";
            btnHistory.ToolTipText = "Logging";
            btnHistory.Click += btnHistory_Click;
            // 
            // btnClose
            // 
            btnClose.Alignment = ToolStripItemAlignment.Right;
            btnClose.Image = ClubServer.Properties.Resources.NotAvailable;
            btnClose.ImageTransparentColor = Color.Magenta;
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(71, 28);
            btnClose.Text = "Sluiten";
            btnClose.ToolTipText = "&Sluiten";
            btnClose.Click += btnClose_Click;
            // 
            // ToolStripSeparator2
            // 
            ToolStripSeparator2.Alignment = ToolStripItemAlignment.Right;
            ToolStripSeparator2.Name = "ToolStripSeparator2";
            ToolStripSeparator2.Size = new Size(6, 31);
            // 
            // LabelClock
            // 
            LabelClock.Alignment = ToolStripItemAlignment.Right;
            LabelClock.Font = new Font("Segoe UI", 14.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            LabelClock.Name = "LabelClock";
            LabelClock.Size = new Size(56, 28);
            LabelClock.Text = "00:00";
            // 
            // ToolStrip2
            // 
            ToolStrip2.AutoSize = false;
            ToolStrip2.Dock = DockStyle.None;
            ToolStrip2.Font = new Font("Segoe UI", 9f);
            ToolStrip2.GripStyle = ToolStripGripStyle.Hidden;
            ToolStrip2.ImageScalingSize = new Size(24, 24);
            ToolStrip2.Items.AddRange(new ToolStripItem[] { lblNotConnected, ToolStripLabel1, ToolStripLabel2 });
            ToolStrip2.Location = new Point(0, 0);
            ToolStrip2.Name = "ToolStrip2";
            ToolStrip2.Size = new Size(556, 27);
            ToolStrip2.Stretch = true;
            ToolStrip2.TabIndex = 8;
            ToolStrip2.Text = "ToolStrip2";
            // 
            // lblNotConnected
            // 
            lblNotConnected.Name = "lblNotConnected";
            lblNotConnected.Size = new Size(111, 24);
            lblNotConnected.Text = "Niet geconnecteerd";
            // 
            // ToolStripLabel1
            // 
            ToolStripLabel1.BackgroundImageLayout = ImageLayout.None;
            ToolStripLabel1.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStripLabel1.Name = "ToolStripLabel1";
            ToolStripLabel1.Size = new Size(0, 24);
            ToolStripLabel1.Text = "ToolStripLabel1";
            // 
            // ToolStripLabel2
            // 
            ToolStripLabel2.Alignment = ToolStripItemAlignment.Right;
            ToolStripLabel2.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStripLabel2.Image = (Image)resources.GetObject("ToolStripLabel2.Image");
            ToolStripLabel2.ImageTransparentColor = Color.White;
            ToolStripLabel2.Name = "ToolStripLabel2";
            ToolStripLabel2.Size = new Size(24, 24);
            ToolStripLabel2.Text = "ToolStripLabel2";
            // 
            // Main
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(798, 355);
            ControlBox = false;
            Controls.Add(ToolStripContainer1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Main";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Club Server";
            TopMost = true;
            ((ISupportInitialize)navigatorLeft).EndInit();
            navigatorLeft.ResumeLayout(false);
            ((ISupportInitialize)pageListBox).EndInit();
            pageListBox.ResumeLayout(false);
            ((ISupportInitialize)tabpageLights).EndInit();
            tabpageLights.ResumeLayout(false);
            tabpageLights.PerformLayout();
            ((ISupportInitialize)PictureBox1).EndInit();
            ((ISupportInitialize)DLPlanner1).EndInit();
            ((ISupportInitialize)DlPos1).EndInit();
            ToolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            ToolStripContainer1.ContentPanel.ResumeLayout(false);
            ToolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            ToolStripContainer1.ResumeLayout(false);
            ToolStripContainer1.PerformLayout();
            ToolStrip1.ResumeLayout(false);
            ToolStrip1.PerformLayout();
            ToolStrip3.ResumeLayout(false);
            ToolStrip3.PerformLayout();
            ToolStrip2.ResumeLayout(false);
            ToolStrip2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
