/*
 * Runs the check-in window's startup and shutdown, from logon through device setup to closing the
 * hardware again. setCredential shows the logon dialog with command-line or empty credentials; its
 * completion event runs App_DoneEvent, which stores the connected user, applies the check-in
 * display's window, font, colour and sound settings, then connects the serial ports, card readers,
 * fingerprint sensor and relays and starts the timers. If the logon yields no user, LForm_Closed
 * ends the process. Main_FormClosing reverses the setup and restores the taskbar. The connected
 * user and client display are read and written through the application object, so other parts of
 * the program share them.
 */
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.Utilities.Camera;
using Drabezo.Utilities.SmartCard;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ClubCheckIn
{
    public partial class Main : Form
    {
        /// <summary>
        /// The camera, serial ports 1, 3 and 4 and the other properties below wrap backing fields;
        /// each setter is marked Synchronized, so it locks the form instance while it assigns.
        /// </summary>
        private Camera mCamera
        {
            get => _mCamera;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _mCamera = value;
        }

        private SerialPort mComPort1
        {
            get => _mComPort1;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _mComPort1 = value;
        }

        /// <summary>
        /// The setter detaches mComPort2_DataReceived from the old port before it replaces the
        /// field and attaches it to the new one, so the handler runs for exactly the port currently
        /// held, and assigning null just unhooks it.
        /// </summary>
        private SerialPort mComPort2
        {
            get => _mComPort2;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                SerialDataReceivedEventHandler receivedEventHandler = mComPort2_DataReceived;
                {
                    var withBlock = _mComPort2;
                    if (withBlock != null)
                        withBlock.DataReceived -= receivedEventHandler;
                }

                _mComPort2 = value;
                {
                    var withBlock1 = _mComPort2;
                    if (withBlock1 != null)
                        withBlock1.DataReceived += receivedEventHandler;
                }
            }
        }

        private SerialPort mComPort3
        {
            get => _mComPort3;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _mComPort3 = value;
        }

        private SerialPort mComPort4
        {
            get => _mComPort4;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _mComPort4 = value;
        }

        /// <summary>
        /// The three timer properties and the sensor property below use the same unhook-then-rehook
        /// setter pattern for their Tick or sensor handlers.
        /// </summary>
        private System.Windows.Forms.Timer BannerTimer
        {
            get => _BannerTimer;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = BannerTimer_Tick;
                {
                    var withBlock = _BannerTimer;
                    if (withBlock != null)
                        withBlock.Tick -= eventHandler;
                }

                _BannerTimer = value;
                {
                    var withBlock1 = _BannerTimer;
                    if (withBlock1 != null)
                        withBlock1.Tick += eventHandler;
                }
            }
        }

        private System.Windows.Forms.Timer MainApplicationTimer
        {
            get => _MainApplicationTimer;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = MainApplicationTimer_Tick;
                {
                    var withBlock = _MainApplicationTimer;
                    if (withBlock != null)
                        withBlock.Tick -= eventHandler;
                }

                _MainApplicationTimer = value;
                {
                    var withBlock1 = _MainApplicationTimer;
                    if (withBlock1 != null)
                        withBlock1.Tick += eventHandler;
                }
            }
        }

        /// <summary>
        /// Despite its name this is a timer; App_DoneEvent starts it at 60-second intervals only
        /// when the display has a planner room, and its tick handler refreshes the standby text.
        /// </summary>
        private System.Windows.Forms.Timer AutoRoomPlannerText
        {
            get => _AutoRoomPlannerText;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = AutoRoomPlannerText_Tick;
                {
                    var withBlock = _AutoRoomPlannerText;
                    if (withBlock != null)
                        withBlock.Tick -= eventHandler;
                }

                _AutoRoomPlannerText = value;
                {
                    var withBlock1 = _AutoRoomPlannerText;
                    if (withBlock1 != null)
                        withBlock1.Tick += eventHandler;
                }
            }
        }

        /// <summary>
        /// Swapping the control moves all three sensor handlers (plug, unplug, image acquired)
        /// together, so a replacement control never fires into a half-wired form.
        /// </summary>
        internal virtual AxGrFingerXLib.AxGrFingerXCtrl AxGrFingerXCtrl1
        {
            get => _AxGrFingerXCtrl1;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                AxGrFingerXLib._IGrFingerXCtrlEvents_SensorPlugEventHandler SensorPlugEventHandler =
                    AxGrFingerXCtrl1_SensorPlug;
                AxGrFingerXLib._IGrFingerXCtrlEvents_SensorUnplugEventHandler SensorUnplugEventHandler =
                    AxGrFingerXCtrl1_SensorUnplug;
                AxGrFingerXLib._IGrFingerXCtrlEvents_ImageAcquiredEventHandler ImageAcquiredEventHandler =
                    AxGrFingerXCtrl1_ImageAcquired;
                {
                    var withBlock = _AxGrFingerXCtrl1;
                    if (withBlock != null)
                    {
                        withBlock.SensorPlug -= SensorPlugEventHandler;
                        withBlock.SensorUnplug -= SensorUnplugEventHandler;
                        withBlock.ImageAcquired -= ImageAcquiredEventHandler;
                    }
                }

                _AxGrFingerXCtrl1 = value;
                {
                    var withBlock1 = _AxGrFingerXCtrl1;
                    if (withBlock1 != null)
                    {
                        withBlock1.SensorPlug += SensorPlugEventHandler;
                        withBlock1.SensorUnplug += SensorUnplugEventHandler;
                        withBlock1.ImageAcquired += ImageAcquiredEventHandler;
                    }
                }
            }
        }

        /// <summary>
        /// Extracts a template from the last captured fingerprint into a 10000-byte buffer, renders
        /// the raw image to a bitmap through a device context, and shows it in the picture box.
        /// </summary>
        public void ShowFingerPrint()
        {
            var fingerTemplate = Array.CreateInstance(typeof(byte), 10000);
            var templateSize = fingerTemplate.Length;
            var result =
                AxGrFingerXCtrl1.Extract(ref mFingerPrints.LastFingerPrint.img, (int)mFingerPrints.LastFingerPrint.width, (int)mFingerPrints.LastFingerPrint.height, (int)mFingerPrints.LastFingerPrint.res, ref fingerTemplate, ref templateSize, 0);
            System.Drawing.Image bitmap = null;
            // Gets the screen device context (window handle 0) that CapRawImageToHandle needs;
            // ReleaseDC at the end hands it back.
            var hdc = GetDC(0);
            AxGrFingerXCtrl1.CapRawImageToHandle(ref mFingerPrints.LastFingerPrint.img, (int)mFingerPrints.LastFingerPrint.width, (int)mFingerPrints.LastFingerPrint.height, hdc, ref bitmap);
            PictureBoxFingerPrint.Visible = true;
            if (bitmap != null)
            {
                PictureBoxFingerPrint.Image = bitmap;
                PictureBoxFingerPrint.Update();
                // The raw image bytes go out only when a UDP port above zero is configured; the
                // call is late-bound by the name SendMessage, so it is resolved at run time with
                // the image and the port as its two arguments.
                if (My.MyProject.Application.ClientSettings.UdpSendFingerImagePort > 0)
                    NewLateBinding.LateCall(this, null, "SendMessage",
                        new object[2]
                        {
                            mFingerPrints.LastFingerPrint.img,
                            My.MyProject.Application.ClientSettings.UdpSendFingerImagePort
                        }, null, null, null, true);
            }

            ReleaseDC(0, hdc);
        }

        /// <summary>
        /// True shows the taskbar and false hides it; the taskbar window is
        /// looked up again on every call.
        /// </summary>
        private void ShowTheTaskBar(bool aShow)
        {
            {
                var withBlock = this;
                string lpClassName = "Shell_traywnd";
                string lpWindowName = "";
                withBlock.hwnd1 = FindWindow(ref lpClassName, ref lpWindowName);
            }

            if (aShow)
                SetWindowPos(hwnd1, 0, 0, 0, 0, 0, SWP_SHOWWINDOW);
            else
                SetWindowPos(hwnd1, 0, 0, 0, 0, 0, SWP_HIDEWINDOW);
        }

        /// <summary>
        /// Forwards to the application-wide connected user, so setting it here also changes what
        /// every other form reads.
        /// </summary>
        private ConnectedUser ConnectedUser
        {
            get => My.MyProject.Application.ConnectedUser;
            set => My.MyProject.Application.ConnectedUser = value;
        }

        /// <summary>
        /// Each time the window becomes active, the focus returns to the ID entry box so typed or
        /// scanned input lands there.
        /// </summary>
        private void Main_Activated(object sender, EventArgs e)
        {
            MaskId.Focus();
        }

        /// <summary>
        /// Stops card events on each reader object only when it exists and lists at least one
        /// reader; any exception from stopping is recorded and cleared, so closing continues with
        /// the second reader.
        /// </summary>
        public void CloseSmartCardReaders()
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
        }

        /// <summary>
        /// Shuts down in a set order: camera if running, MiFare reader, smart card readers, then
        /// the UDP client is closed before its receive thread is aborted, and last the taskbar is
        /// shown again because the display settings may have hidden it.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (mCamera != null)
                if (mCamera.iRunning)
                    mCamera.closeCam();
            CloseMiFareReader();
            CloseSmartCardReaders();
            if (receivingUdpClient != null)
            {
                receivingUdpClient.Close();
                receivingUdpClient = null;
                ThreadReceive.Abort();
            }

            ShowTheTaskBar(true);
        }

        /// <summary>
        /// Returns the uppercase hexadecimal text of a number, with 0 to 15 padded to two digits,
        /// so 5 gives "05" and 13 gives "0D"; the remaining listed cases return the same text
        /// Conversion.Hex gives, and any other value goes to Conversion.Hex unpadded, so 200 gives
        /// "C8" and 300 gives "12C".
        /// </summary>
        public string ByteToHex(int aNumeric)
        {
            switch (aNumeric)
            {
                case 0:
                    return "00";
                case 1:
                    return "01";
                case 2:
                    return "02";
                case 3:
                    return "03";
                case 4:
                    return "04";
                case 5:
                    return "05";
                case 6:
                    return "06";
                case 7:
                    return "07";
                case 8:
                    return "08";
                case 9:
                    return "09";
                case 10:
                    return "0A";
                case 11:
                    return "0B";
                case 12:
                    return "0C";
                case 13:
                    return "0D";
                case 14:
                    return "0E";
                case 15:
                    return "0F";
                case 26:
                    return "1A";
                case 42:
                    return "2A";
                case 58:
                    return "3A";
                case 74:
                    return "4A";
                case 90:
                    return "5A";
                case 106:
                    return "6A";
                case 122:
                    return "7A";
                case 138:
                    return "8A";
                case 154:
                    return "9A";
                case 170:
                    return "AA";
                case 186:
                    return "BA";
                case 202:
                    return "CA";
                case 218:
                    return "DA";
                case 234:
                    return "EA";
                case 250:
                    return "FA";
                default:
                    return Conversion.Hex(aNumeric);
            }
        }

        /// <summary>
        /// For the club with member id 498 only, the date calendar and its controls are hidden, the
        /// type label takes the date label's left edge and twice its width, the club's image is
        /// shown, and the main panel fills the form.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            if (ConnectedUser.CurrentClub.ClubMemberId == 498)
            {
                MonthReservationCalendar.Visible = false;
                btnPreviousDate.Visible = false;
                btnNextDate.Visible = false;
                lblSelectDate.Visible = false;
                lblSelectType.Left = lblSelectDate.Left;
                lblSelectType.Width = lblSelectDate.Width + lblSelectDate.Width;
                PictureBox1.Image = ConnectedUser.CurrentClub.Image;
                PanelMain.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// Builds the logon form and shows it modally; the completion and close handlers are
        /// attached before ShowDialog because that call blocks until the logon form closes.
        /// </summary>
        private void setCredential()
        {
            object lAppStartupEvent = My.MyProject.Application.AppStartupEvent;
            string assemblyName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);

            // Credentials come from the command line only when it holds exactly four arguments;
            // any other count falls through to an empty credential model that still asks for
            // automatic logon.
            if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(
                    NewLateBinding.LateGet(lAppStartupEvent, null, "CommandLine", new object[0], null, null, null),
                    null, "Count", new object[0], null, null, null), 4, false))
            {
                string userName = Conversions.ToString(NewLateBinding.LateGet(lAppStartupEvent, null, "CommandLine", new object[1] { 0 }, null, null, null));
                string ServerPassword = Conversions.ToString(NewLateBinding.LateGet(lAppStartupEvent, null, "CommandLine", new object[1] { 1 }, null, null, null));
                string server = Conversions.ToString(NewLateBinding.LateGet(lAppStartupEvent, null, "CommandLine", new object[1] { 2 }, null, null, null));
                string catalog = Conversions.ToString(NewLateBinding.LateGet(lAppStartupEvent, null, "CommandLine", new object[1] { 3 }, null, null, null));
                // Argument 0 is the user name, 1 the ServerPassword, 2 the server and 3 the catalog.
                lForm = new ClubLogon(new ServerCredentialModel() { Catalog = catalog, Password = ServerPassword, Server = server, UserName = userName, AutoLogOn = true }, assemblyName);
            }
            else
            {
                lForm = new ClubLogon(new ServerCredentialModel() { AutoLogOn = true }, assemblyName);
            }

            // Completion triggers App_DoneEvent for the startup work, while Closed lets
            // LForm_Closed end the process when the logon produced no user.
            lForm.CompleteEventHost.CompletedEventTriggered += new EventHandler(App_DoneEvent);
            lForm.Closed += new EventHandler(LForm_Closed);
            lForm.ShowDialog();
        }

        /// <summary>
        /// Runs as async void from the logon form's event; the two-second delay comes before the
        /// user check, so the logon form's ConnectedUser is read only after that wait.
        /// </summary>
        private async void App_DoneEvent(object sender, EventArgs e)
        {
            await Task.Delay(2000);
            // A failed logon stops here; LForm_Closed then ends the process.
            if (lForm.ConnectedUser is null)
                return;
            // The user is stored before the general data tables are loaded and the display is
            // looked up, because both read from it.
            ConnectedUser = lForm.ConnectedUser;
            // The workstation's club, as 010 and 016 choose it: check-in runs for this club.
            ConnectedUser.InitGeneralDatatables(My.MyProject.Application.ClientSettings.DbOwner);
            My.MyProject.Application.ClientDisplay = ConnectedUser.ClientDisplays.FindById(My.MyProject.Application.ClientSettings.CheckinDisplayId);
            // The display's screen settings, as the second-person form applies them.
            if (My.MyProject.Application.ClientDisplay.Maximize)
                WindowState = FormWindowState.Maximized;
            // The border becomes sizable only when the display asks for neither maximizing nor a
            // hidden taskbar; otherwise the designer's border style is kept.
            if (!My.MyProject.Application.ClientDisplay.Maximize & !My.MyProject.Application.ClientDisplay.HideTaskbar)
                FormBorderStyle = FormBorderStyle.Sizable;
            if (My.MyProject.Application.ClientDisplay.HideTaskbar)
                ShowTheTaskBar(false);
            // The standby text with the display's font and colour, as 009's check-in screen applies
            // them; the colour only with a font.
            mStandbyText = My.MyProject.Application.ClientDisplay.StandbyText;
            // An empty font string keeps the designer font and colour; a colour string that does
            // not convert to a Color leaves the default (empty) colour.
            if (My.MyProject.Application.ClientDisplay.Font.Length > 0)
            {
                txtWelcome.Font = stringToFont(My.MyProject.Application.ClientDisplay.Font);
                if (My.MyProject.Application.ClientDisplay.ForeColor.Length > 0)
                    txtWelcome.ForeColor = new ColorConverter().ConvertFromString(My.MyProject.Application.ClientDisplay.ForeColor) is Color lColor ? lColor : default;
            }
            // The sounds of the check-in results, the files 003's check-in plays.
            mSoundOk = My.MyProject.Application.GetParameterValue("checkin_sound_ok");
            mSoundNok = My.MyProject.Application.GetParameterValue("checkin_sound_nok");
            mSoundCredit = My.MyProject.Application.GetParameterValue("checkin_sound_credit");
            mSoundBirthday = My.MyProject.Application.GetParameterValue("checkin_sound_birthday");

            // Devices are connected only after logon and display settings are in place, then the
            // main timer ticks every second.
            ConnectCOMPort();
            ConnectMiFare();
            ConnectSmartCard();
            ConnectFingerPrint();
            ConnectRelays();
            StartListening();
            RegisterHidNotification();
            MainApplicationTimer.Interval = 1000;
            MainApplicationTimer.Start();
            AutoRoomPlannerText.Interval = 60000;
            if (My.MyProject.Application.ClientDisplay.AutoPlannerRoomId > 0)
                AutoRoomPlannerText.Start();
            // The form is put into its ready state before the logon form is closed; that close
            // runs LForm_Closed, which finds a user and leaves the process running.
            SetReady();
            lForm.Close();
        }

        /// <summary>
        /// Ends the process with exit code 0 when the logon form closes without a connected user;
        /// any exception here is recorded and cleared, so the process then keeps running.
        /// </summary>
        private void LForm_Closed(object sender, EventArgs e)
        {
            try
            {
                if (lForm.ConnectedUser == null)
                {
                    lForm.Close();
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        /// <summary>
        /// Clicking the tray icon toggles the main window between shown and hidden.
        /// </summary>
        private void NotifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            Visible = !Visible;
        }

        /// <summary>
        /// Stopping the timer right after hiding makes this a one-shot hide.
        /// </summary>
        private void Timer3_Tick(object sender, EventArgs e)
        {
            Visible = false;
            Timer3.Stop();
        }

        /// <summary>
        /// Parses text in the FontConverter format, such as "Arial, 24pt, style=Bold"; on a parse
        /// failure it reports the error and returns a 24-point bold generic sans-serif font
        /// instead, so callers always get a Font.
        /// </summary>
        private Font stringToFont(string str)
        {
            try
            {
                TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
                return (Font)fontConverter.ConvertFromString(str);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Font defaultFont = new Font(FontFamily.GenericSansSerif, 24f, FontStyle.Bold);
                ShowAndSendError(ex);
                ProjectData.ClearProjectError();
                return defaultFont;
            }
        }

        /// <summary>
        /// Replaces the standby text with the next planned activity of the display's planner room,
        /// or a no-activities message naming the display's description, and freezes the banner.
        /// </summary>
        private void SetAutoRoomPlannerText()
        {
            // When the SQL connection test fails the method returns at once, leaving the previous
            // text and the banner state unchanged until the next tick.
            if (!TestConnection.TestSqlConnection(false, false))
                return;

            var vSTCALENDAR = new STCALENDARDataTable();
            ConnectedUser.TableAdapters.CalendarTableAdapter.FillByRoomIdNextActivity(vSTCALENDAR,
                My.MyProject.Application.ClientDisplay.AutoPlannerRoomId, DateAndTime.Now);
            if (vSTCALENDAR.Rows.Count == 0)
            {
                mStandbyText = "Geen activiteiten gepland in " + My.MyProject.Application.ClientDisplay.Description;
            }
            else
            {
                // Only the first row is used, as the activity that FillByRoomIdNextActivity
                // returns for the room from now on; its description and short start time form the
                // second line.
                var rowCAL = (STCALENDARRow)vSTCALENDAR.Rows[0];
                mStandbyText = "Volgende activiteit: \r\n" + rowCAL.cal_description + " " +
                               rowCAL.start_date.ToShortTimeString();
            }

            txtWelcome.Text = mStandbyText;
            // Stopping the banner timer and detaching the custom paint handler keeps the new text
            // static instead of letting the banner logic redraw or move it.
            BannerTimer.Stop();
            txtWelcome.Paint -= txtWelcome_Paint;
            BannerTimer.Enabled = false;
        }
    }
}
