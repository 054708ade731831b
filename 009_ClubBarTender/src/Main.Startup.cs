/*
 * Builds the main till window's start-up and shared behaviour. The constructor wires form events
 * and sets initial state. Load then opens a modal logon dialog, filled from the command line. When
 * the logon completes, the window is centred, the taskbar is hidden and startSignalRAsync is
 * awaited; if the dialog closes with no connected user, the process exits. The timer, fingerprint
 * control and file-watcher properties move their event handlers to whatever instance is assigned.
 * Files dropped in the watch folder are read and handed to UpdateProg on the UI thread. Also here:
 * the till balance check, drawing of sale rows and the sliding member picture.
 */
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.Balance;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.Utilities.SmartCard;
using CTEPDotNetLib;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SecuGen.FDxSDKPro.Windows;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Club_BarTender_Wpf.Models;

namespace ClubBarTender
{
    public partial class Main : BaseForm, IServiceListener
    {
        public Main()
        {
            // Handlers are attached before InitializeComponent. Resize and SizeChanged both go to
            // Main_Resize, so one size change can run that handler from both events.
            FormClosing += Main_FormClosing;
            GotFocus += Main_GotFocus;
            Load += Main_Load;
            Resize += Main_Resize;
            SizeChanged += Main_Resize;
            Closing += Main_Closing;

            // Assigning through the property rather than the field makes its setter attach
            // mImageTimer_Tick to the new timer.
            mImageTimer = new System.Windows.Forms.Timer();
            mLastMemberIdUsed = 0;
            mLastMemberNameUsed = "";
            mPrintTableTicket = new PrintTableTicket();
            mPrintTableTicketPrinter = "";

            mSmartCardReader1 = "";
            mSmartCardReader2 = "";
            mPrintEnabled = true;
            mLastActionTimeStamp = DateAndTime.Now;
            mReceivedAmount = 0.0m;
            mFingerOnDevice = false;
            mBarcodeOngoing = "";
            
            mBalanceChecked = false;
            mCoupon = null;

            RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
            BS = new BuildStringType();

            bytCommand = Array.Empty<byte>();

            // DateAndTime.Today is midnight of the current day, unlike the timestamp above, which
            // holds the current time.
            mLastbtnChangeQuantity_Click = DateAndTime.Today;

            mBanksysCard = string.Empty;
            mBanksysBrand = string.Empty;
            mBanksysAmount = 0.0m;
            mTicketBanksys = string.Empty;
            mBanksysError = string.Empty;
            mHubConnected = false;

            // Designer controls exist only after this call, which is why nothing above touches
            // them.
            InitializeComponent();
        }

        /// <summary>
        /// Synchronized on an instance member locks the form object for the setter only; reads
        /// through the getter take no lock.
        /// </summary>
        private SerialPort mComPort
        {
            get
            {
                return _mComPort;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _mComPort = value;
            }
        }

        private SerialPort mComPortDrawer
        {
            get
            {
                return _mComPortDrawer;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _mComPortDrawer = value;
            }
        }

        private System.Windows.Forms.Timer mImageTimer
        {
            get
            {
                return _mImageTimer;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The setter detaches the tick handler from the old timer, stores the new one,
                // then attaches it. Replacing the timer therefore never leaves the handler on the
                // old instance, and assigning null only detaches.
                EventHandler value2 = mImageTimer_Tick;
                var mImageTimer_ = _mImageTimer;
                if (mImageTimer_ != null)
                    mImageTimer_.Tick -= value2;
                _mImageTimer = value;
                mImageTimer_ = _mImageTimer;
                if (mImageTimer_ != null)
                    mImageTimer_.Tick += value2;
            }
        }

        internal virtual AxGrFingerXLib.AxGrFingerXCtrl AxGrFingerXCtrl1
        {
            get
            {
                return _AxGrFingerXCtrl1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // All three sensor events move together from the old control to the new one, so
                // plug, unplug and image events always reach the same instance.
                AxGrFingerXLib._IGrFingerXCtrlEvents_SensorPlugEventHandler value2 = AxGrFingerXCtrl1_SensorPlug;
                AxGrFingerXLib._IGrFingerXCtrlEvents_SensorUnplugEventHandler value3 = AxGrFingerXCtrl1_SensorUnplug;
                AxGrFingerXLib._IGrFingerXCtrlEvents_ImageAcquiredEventHandler value4 = AxGrFingerXCtrl1_ImageAcquired;
                var AxGrFingerXCtrl1_ = _AxGrFingerXCtrl1;
                if (AxGrFingerXCtrl1_ != null)
                {
                    AxGrFingerXCtrl1_.SensorPlug -= value2;
                    AxGrFingerXCtrl1_.SensorUnplug -= value3;
                    AxGrFingerXCtrl1_.ImageAcquired -= value4;
                }

                _AxGrFingerXCtrl1 = value;
                AxGrFingerXCtrl1_ = _AxGrFingerXCtrl1;
                if (AxGrFingerXCtrl1_ != null)
                {
                    AxGrFingerXCtrl1_.SensorPlug += value2;
                    AxGrFingerXCtrl1_.SensorUnplug += value3;
                    AxGrFingerXCtrl1_.ImageAcquired += value4;
                }
            }
        }

        public virtual System.IO.FileSystemWatcher mWatchfolder
        {
            get
            {
                return _mWatchfolder;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Only Created events are handled. Assigning a new watcher moves the handler from
                // the old instance to the new one.
                System.IO.FileSystemEventHandler value2 = mWatchfolder_Created;
                var mWatchfolder_ = _mWatchfolder;
                if (mWatchfolder_ != null)
                    mWatchfolder_.Created -= value2;
                _mWatchfolder = value;
                mWatchfolder_ = _mWatchfolder;
                if (mWatchfolder_ != null)
                    mWatchfolder_.Created += value2;
            }
        }

        // Hide TaskBar
        private void HideTheTaskBar(bool HideIt)
        {
            // The taskbar is looked up by its window class name, then hidden or shown with
            // SWP_HIDEWINDOW or SWP_SHOWWINDOW.
            string lpClassName = "Shell_traywnd";
            string lpWindowName = "";
            hwnd1 = FindWindow(ref lpClassName, ref lpWindowName);
            if (HideIt == true)
            {
                SetWindowPos(hwnd1, 0, 0, 0, 0, 0, SWP_HIDEWINDOW);
            }
            else
            {
                SetWindowPos(hwnd1, 0, 0, 0, 0, 0, SWP_SHOWWINDOW);
            }
        }

        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The taskbar is restored first, so it comes back even if a later closing step throws.
            HideTheTaskBar(false);
            CloseChooseSubItemsForms();
            StopSmartcardEvents();


            if (receivingUdpClient != null)
                receivingUdpClient.Close();

            // Only the hub stop is guarded: its exception is logged in red and closing carries on.
            try
            {
                if (hubConnection != null)
                    hubConnection.Stop();
            }
            catch (Exception ex)
            {
                AddDebugLog("Main_FormClosing: " + ex.Message, Color.Red);
            }
        }

        public void CloseChooseSubItemsForms()
        {
            // Only the first ChooseSubItemCtrl found is disposed. Disposing a control removes it
            // from PanelMain.Controls, and the break avoids enumerating the collection after it
            // has changed.
            foreach (Control item in PanelMain.Controls)
            {
                if (item is ChooseSubItemCtrl)
                {
                    ChooseSubItemCtrl form = (ChooseSubItemCtrl)item;
                    form.DisposeButtons();
                    form.Dispose();
                    break;
                }
            }

            // Focus goes back to the member id box, so the next typed or scanned number lands
            // there.
            txtMemberId.Focus();
        }

        private void Main_GotFocus(object sender, EventArgs e)
        {
            CloseChooseSubItemsForms();
        }

        public void SetCredentials()
        {
            // Arguments 0 to 3 are username, password, server and catalog, and argument 4 is the
            // employee. With five arguments, both credentials and employee are set. A single
            // numeric argument sets only the employee. Two or three arguments leave an auto-logon
            // model with no credentials.
            dynamic appStartArgs = ClubBarTender.My.MyProject.Application.AppStartArgs;
            // The device name is the executable's file name without its extension.
            string deviceName = Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);

            if (appStartArgs.CommandLine.Count >= 4)
            {
                string username = Conversions.ToString(appStartArgs.CommandLine[0]);
                string password = Conversions.ToString(appStartArgs.CommandLine[1]);
                string server = Conversions.ToString(appStartArgs.CommandLine[2]);
                string catalog = Conversions.ToString(appStartArgs.CommandLine[3]);

                lForm = new ClubLogon(new ServerCredentialModel { Catalog = catalog, Password = password, Server = server, UserName = username, AutoLogOn = true }, deviceName);
            }
            else lForm = new ClubLogon(new ServerCredentialModel { AutoLogOn = true }, deviceName);

            if (appStartArgs.CommandLine.Count > 4) ClubBarTender.My.MyProject.Application.lEmployee = Conversions.ToString(appStartArgs.CommandLine[4]);
            else if (appStartArgs.CommandLine.Count == 1 && Versioned.IsNumeric(appStartArgs.CommandLine[0])) ClubBarTender.My.MyProject.Application.lEmployee = Conversions.ToString(appStartArgs.CommandLine[0]);

            // Handlers are subscribed before ShowDialog, because ShowDialog blocks until the logon
            // dialog closes and events raised during it must already have a listener.
            lForm.CompleteEventHost.CompletedEventTriggered += App_DoneEvent;
            lForm.Closed += LForm_Closed;

            // The dialog is modal, so Main_Load does not return until the logon dialog has closed.
            lForm.ShowDialog();
        }

        private async void App_DoneEvent(object sender, System.EventArgs e)
        {
            bool cs = true;

            if (cs == true)
            {
                // This centres the form horizontally on the primary screen using WPF system
                // metrics. For example, a 1920 px screen and a 1280 px form give Left = 320.
                Left = (int)((System.Windows.SystemParameters.PrimaryScreenWidth - Width) / 2);

                HideTheTaskBar(true);

                try
                {
                    // A failed set-up (MainAsync, which also starts the hub) is only logged; a
                    // failed hub start alone is caught in StartSignalR and the till works without it.
                    await startSignalRAsync();
                }
                catch (Exception ex)
                {
                    AddDebugLog("App_DoneEvent: " + ex.Message, Color.Red);
                }
            }
        }

        private void LForm_Closed(object sender, EventArgs e)
        {
            try
            {
                // If the logon dialog closes with no connected user, the process ends with exit
                // code 0. Any exception here is swallowed.
                if (lForm.ConnectedUser == null)
                {
                    lForm.Close();
                    System.Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {

                ;
            }
        }

        // The form has been loaded
        private void Main_Load(object sender, EventArgs e)
        {
            SetCredentials();
        }

        private void btnChooseLocation_Click(object sender, EventArgs e)
        {
            // The location id comes from the sender's Tag, read late-bound and converted to an
            // integer.
            var posPointId = Conversions.ToInteger(NewLateBinding.LateGet(sender, null, "tag", new object[] { }, null, null, null));

            // The menu acts like a radio group: every item is unchecked, then the clicked one is
            // checked.
            foreach (ToolStripMenuItem item in lblModule.DropDownItems)
                item.Checked = false;

            ToolStripMenuItem aButton = (ToolStripMenuItem)sender;
            aButton.Checked = true;

            // The choice is stored in ClientSettings and mPosPoint. The bar layout is then
            // reloaded for that location and today's sales are refreshed.
            ClientSettings.PosPointId = posPointId;
            mPosPoint = ConnectedUser.PosPoints.FindById(posPointId);

            AddDebugLog(string.Format("btnChooseLocation_Click : {0}", mPosPoint.Description));

            lblModule.Text = mPosPoint.Description;

            BarLayoutCtrl1.LoadLayout(mPosPoint);

            BarLayoutCtrl1.ShowLayout(true);

            SetSalesToday();
        }

        private void SetTicketButton(bool aValue)
        {
            // The flag also drives the button icon and is saved in ClientSettings.BartenderPrint,
            // so the choice persists there.
            mPrintEnabled = aValue;

            if (mPrintEnabled)
                btnTicket.Image = ClubBarTender.My.Resources.Resources.Printer;
            else
                btnTicket.Image = ClubBarTender.My.Resources.Resources.Printer_red;

            ClientSettings.BartenderPrint = mPrintEnabled;
        }

        // A file has been created in the watch folder
        private void mWatchfolder_Created(object sender, FileSystemEventArgs e)
        {
            // The 100 ms wait gives the writing process time to finish. If the file is still
            // locked, the resulting IOException is logged and the file is skipped.
            Thread.Sleep(100);
            string strFileText;
            try
            {
                strFileText = System.IO.File.ReadAllText(e.FullPath);
            }
            catch (IOException ex)
            {
                AddDebugLog("mWatchfolder_Created: " + ex.Message, Color.Red);
                return;
            }
            AddDebugLog("mWatchfolder_Created " + strFileText);
            // Watcher events arrive on a worker thread. Invoke runs UpdateProg on the UI thread
            // with the trimmed text and blocks until it returns.
            object[] arrArgs = new object[] { strFileText.Trim() };
            this.Invoke(new UpdateProgressDel(UpdateProg), arrArgs);
        }

        /// <summary>
        /// Checks that the till balance for the selected sales point is in order before selling.
        /// For Warning the method returns true on every path, even after showing a missing start
        /// or end balance message, so the caller is not blocked. For Mandatory a missing or
        /// unclosed balance returns false. Any other balance type is accepted at once.
        /// </summary>
        private bool SetCheckBalance()
        {
            if (mPosPoint.BalanceType == BalanceType.Warning)
            {
                // The flag is set before any query, so for Warning the check counts as done even
                // when a message is shown afterwards.
                mBalanceChecked = true;

                // Rows from this query whose start day is not today and that have no end date
                // trigger the missing end balance message for that day.
                STBALANCEDataTable aBal = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByStartDate(DateAndTime.Today, DateAndTime.Today.AddDays(1), mPosPoint.Id, Club.Id);
                if (aBal.Rows.Count > 0)
                {
                    foreach (STBALANCERow aBalRow in aBal)
                    {
                        if (DateTime.Compare(aBalRow.start_date.Date, DateAndTime.Today) != 0 && aBalRow.Isend_dateNull())
                        {
                            MessageForm aMForm = new MessageForm(Translate("msgNoEndbalance") + " " + aBalRow.start_date.ToLongDateString(), true);
                            aMForm.ShowDialog();
                            aMForm.Dispose();
                            return true;
                        }
                    }
                }

                // This second query returns open balances. If there are none, no start balance
                // exists.
                aBal = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(mPosPoint.Id, Club.Id);
                if (aBal.Rows.Count == 0)
                {
                    MessageForm aMForm = new MessageForm(Translate("msgNoStartbalance"), true);
                    aMForm.ShowDialog();
                    aMForm.Dispose();
                    return true;
                }

                // Only an open balance started today passes. One opened on an earlier day falls
                // through to the missing start balance message.
                foreach (STBALANCERow aBalRow in aBal)
                {
                    if (DateTime.Compare(aBalRow.start_date.Date, DateAndTime.Today) == 0)
                    {
                        mBalanceChecked = true;
                        return true;
                    }
                }

                {
                    MessageForm aMForm = new MessageForm(Translate("msgNoStartbalance"), true);
                    aMForm.ShowDialog();
                    aMForm.Dispose();
                    return true;
                }
            }
            else if (mPosPoint.BalanceType == BalanceType.Mandatory)
            {
                // These are the same checks as for Warning, but each failure returns false.
                // mBalanceChecked is set only on success, so the check repeats on the next
                // attempt.
                STBALANCEDataTable aBal = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByStartDate(DateAndTime.Today, DateAndTime.Today.AddDays(1), mPosPoint.Id, Club.Id);
                if (aBal.Rows.Count > 0)
                {
                    foreach (STBALANCERow aBalRow in aBal)
                    {
                        if (aBalRow.Isend_dateNull() && DateTime.Compare(aBalRow.start_date.Date, DateAndTime.Today) != 0)
                        {
                            MessageForm aMForm = new MessageForm(Translate("msgNoEndbalance") + " " + aBalRow.start_date.ToLongDateString(), true);
                            aMForm.ShowDialog();
                            aMForm.Dispose();
                            return false;
                        }
                    }
                }

                aBal = ConnectedUser.TableAdapters.BalanceTableAdapter.GetDataByNoEndDate(mPosPoint.Id, Club.Id);
                if (aBal.Rows.Count == 0)
                {
                    MessageForm aMForm = new MessageForm(Translate("msgNoStartbalance"), true);
                    aMForm.ShowDialog();
                    aMForm.Dispose();
                    return false;
                }

                foreach (STBALANCERow aBalRow in aBal)
                {
                    if (DateTime.Compare(aBalRow.start_date.Date, DateAndTime.Today) == 0)
                    {
                        mBalanceChecked = true;
                        return true;
                    }
                }

                {
                    MessageForm aMForm = new MessageForm(Translate("msgNoStartbalance"), true);
                    aMForm.ShowDialog();
                    aMForm.Dispose();
                    return false;
                }
            }
            else
            {
                // Any other balance type needs no till balance, so the check is marked done at
                // once.
                mBalanceChecked = true;
                return true;
            }
        }

        private void DataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            Color tColor = ((DataGridView)sender).RowHeadersDefaultCellStyle.ForeColor;
            // The brush starts in the row header text colour; coupon rows switch it to blue (0, 0,
            // 200).
            SolidBrush oBrush = new SolidBrush(tColor);

            using (oBrush)
            {
                System.Windows.Forms.DataGridViewRow oRow = ((System.Windows.Forms.DataGridView)sender).Rows[e.RowIndex];
                Graphics g = e.Graphics;
                Font font;

                if (oRow.Selected)
                    font = ClubBarTender.My.MyProject.Application.FontTahoma12Bold;
                else
                    font = ClubBarTender.My.MyProject.Application.FontTahoma12Regular;

                // Set the colot of the item
                if (Conversions.ToBoolean(oRow.Cells[is_coupon.Name].Value))
                    oBrush.Color = Color.FromArgb(255, 0, 0, 200);

                // Draw the lines and texts on a row
                string pText = Conversions.ToString(DataGridViewSale.Rows[e.RowIndex].Cells["pos_name"].Value);
                // pos_name is split on carriage returns. One line gives a height of 25; otherwise
                // the height is 20 + 15 per line, so three lines give 65.
                int nLines = pText.Split('\r').Length;
                int rowY = e.RowBounds.Location.Y;

                if (nLines == 1)
                    DataGridViewSale.Rows[e.RowIndex].Height = 25;
                else
                    DataGridViewSale.Rows[e.RowIndex].Height = 20 + (nLines * 15);

                int cLines = 0;
                string[] Tlist = pText.Split('\r');

                foreach (string pLine in Tlist)
                {
                    int nextY;

                    // From the second line on, the text is italic and rowY is moved up 10 px, and
                    // both changes stay for later lines. With rowY = 100, the lines start at y
                    // 102, 107 and 122.
                    if (cLines == 1)
                    {
                        rowY = rowY - 10;
                        font = new Font(font.FontFamily, font.Size, FontStyle.Italic);
                        nextY = rowY + 2 + (cLines * 15) + 10;
                    }
                    else
                    {
                        nextY = rowY + 2 + (cLines * 15);
                    }
                    // Text starts at x = 35. The fourth RectangleF argument is a height, and it
                    // receives nextY here.
                    var rectangleF = new RectangleF(35.0F, rowY + 2 + (cLines * 15), pos_name.Width + 45, nextY);
                    g.DrawString(pLine, font, oBrush, rectangleF, new StringFormat(StringFormatFlags.NoWrap));
                    cLines += 1;
                }

                // A selected row gets a dark grey outline inset by 1 px on every side.
                if (oRow.Selected)
                    g.DrawRectangle(Pens.DarkGray, e.RowBounds.X + 1, e.RowBounds.Y + 1, e.RowBounds.Width - 2, e.RowBounds.Height - 2);

                oBrush.Dispose();
                g = null;
            }
        }

        private void txtMemberId_KeyDown(object sender, KeyEventArgs e)
        {
            // The non-short-circuit & evaluates both sides. A check-in runs only on Return with
            // some text present; afterwards the mask is cleared so the id shows in plain text.
            if (e.KeyCode == Keys.Return & txtMemberId.Text.Length > 0)
            {
                DoCheckinTxtMemberId();
                txtMemberId.PasswordChar = '\0';
                txtMemberId.UseSystemPasswordChar = false;
            }
        }

        private void mImageTimer_Tick(object sender, EventArgs e)
        {
            // The picture slides 5 px left per tick from the grid's right edge. It stops once its
            // own right edge passes that edge: with the grid ending at 800 and a 150 px picture,
            // that takes 31 ticks, at Left 645.
            this.MemberPicture.Left -= 5;
            if (this.MemberPicture.Left + this.MemberPicture.Width < DataGridViewSale.Left + DataGridViewSale.Width)
                mImageTimer.Stop();
        }

        private void SetMemberImage()
        {
            // The timer is stopped before repositioning, so a slide still running for the previous
            // member cannot carry on.
            mImageTimer.Stop();
            MemberPicture.Left = DataGridViewSale.Left + DataGridViewSale.Width;

            if (this.mMember == null || !mMember.HasImage)
                MemberPicture.Image = null;
            else
                MemberPicture.Image = mMember.Image;

            // When mMember is null the image is already null, so the || short-circuit never reads
            // MemberId. Member id 0 also hides the picture.
            if (MemberPicture.Image == null || mMember.MemberId == 0)
                MemberPicture.Visible = false;
            else
            {
                MemberPicture.Visible = true;
                mImageTimer.Start();
            }
        }

        /// <summary>
        /// This signature matches UpdateProg, which mWatchfolder_Created calls through Invoke with
        /// the file text.
        /// </summary>
        public delegate void UpdateProgressDel(string aUid);
    }
}
