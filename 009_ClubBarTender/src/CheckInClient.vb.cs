/*
 * Shows check-in information for a member or an employee: a welcome line, a message, a photo, up
 * to three cost status rows and a points figure. After a set time it returns to a standby screen.
 * Load reads the configured display record into mCheckInPoint, places and sizes the window,
 * applies the display's font, colour and background, and starts the timer. SetMember and
 * SetEmployee each stop the timer, fill the controls and start it again, so every check-in
 * restarts the countdown; each tick calls ClearClientArea. mPoints is shared between SetMember,
 * which fills it, and lblBottom_Paint, which draws it on the bottom label.
 */
using ClubBarTender.My;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SecuGen.FDxSDKPro.Windows;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ClubBarTender
{
    public partial class CheckInClient : BaseForm
    {
        /// <summary>
        /// Handlers are attached before InitializeComponent. mPoints starts empty so the bottom
        /// label draws no points until SetMember sets them.
        /// </summary>
        public CheckInClient()
        {
            FormClosing += CheckInClient_FormClosing;
            Load += CheckInClient_Load;
            Paint += PanelCheckIn_Paint;

            mPoints = "";

            // This call is required by the designer.
            InitializeComponent();
        }

        public const long WS_EX_TRANSPARENT = 0x20L;
        public const long WS_EX_NOPARENTNOTIFY = 0x4L;
        /// <summary>
        /// Show and hide flags that HideTheTaskBar passes to SetWindowPos.
        /// </summary>
        public const int SWP_SHOWWINDOW = 0x40;
        public const int SWP_HIDEWINDOW = 0x80;

        [DllImport("user32", EntryPoint = "SetWindowLongA", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi, ExactSpelling = true, PreserveSig = true, SetLastError = true)]
        public static extern int SetWindowLong(int hwnd, int nIndex, int dwNewLong);
        [DllImport("user32", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi, ExactSpelling = true, PreserveSig = true, SetLastError = true)]
        public static extern long SetWindowPos(int hwnd,
        int hWndInsertAfter,
        int x,
        int y,
        int cx,
        int cy,
        int wFlags);
        /// <summary>
        /// Both strings are passed by ref as VB-style strings; HideTheTaskBar passes a window class
        /// name and an empty title.
        /// </summary>
        [DllImport("user32", EntryPoint = "FindWindowA", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi, ExactSpelling = true, PreserveSig = true, SetLastError = true)]
        public static extern int FindWindow([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpClassName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpWindowName);

        /// <summary>
        /// Holds the handle that HideTheTaskBar found most recently.
        /// </summary>
        int hwnd1;
        /// <summary>
        /// Display settings loaded in Load. It stays null when no display id is configured, and
        /// every use below checks for null first.
        /// </summary>
        public ClientDisplay mCheckInPoint;

        /// <summary>
        /// GetDC and ReleaseDC are used as a pair in ShowFingerPrint, so each device context taken
        /// there is handed back.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetDC", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi, ExactSpelling = true, PreserveSig = true, SetLastError = true)]
        static extern int GetDC(int hwnd);

        [DllImport("user32", EntryPoint = "ReleaseDC", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Ansi, ExactSpelling = true, PreserveSig = true, SetLastError = true)]
        static extern int ReleaseDC(int hwnd, int hdc);

        /// <summary>
        /// Top-left corner of the screen chosen in Load.
        /// </summary>
        Point mPosition;
        Font mFont;
        /// <summary>
        /// Set in Load only when the display defines both a font and a fore colour. SetMember uses
        /// it to restore the message colour that the bar-items branch may change.
        /// </summary>
        Color mColorMember;

        /// <summary>
        /// Points text drawn right-aligned on lblBottom; it is empty whenever no points apply.
        /// </summary>
        string mPoints;

        public void ShowFingerPrint()
        {
            // The timer is stopped while the image is built and started again at the end, so the
            // standby clear cannot run midway and the fingerprint gets a full interval.
            TimerClientCheckIn.Stop();

            // A 10000-byte template buffer; its length is passed by ref along with it to Extract,
            // together with the last captured image's width, height and resolution.
            var template = Array.CreateInstance(typeof(byte), 10000);
            int templateLength = template.Length;

            int result = MyProject.Forms.Main.AxGrFingerXCtrl1.Extract(ref MyProject.Forms.Main.mFingerPrints.LastFingerPrint.img, (int)MyProject.Forms.Main.mFingerPrints.LastFingerPrint.width, (int)MyProject.Forms.Main.mFingerPrints.LastFingerPrint.height, (int)MyProject.Forms.Main.mFingerPrints.LastFingerPrint.res, ref template, ref templateLength, 0);

            Image fingerPrintImage = null;
            // Device context of the whole screen (handle 0), used only to convert the raw image
            // and released after the conversion.
            int hdc = GetDC(0);

            MyProject.Forms.Main.AxGrFingerXCtrl1.CapRawImageToHandle(ref MyProject.Forms.Main.mFingerPrints.LastFingerPrint.img, (int)MyProject.Forms.Main.mFingerPrints.LastFingerPrint.width, (int)MyProject.Forms.Main.mFingerPrints.LastFingerPrint.height, hdc, ref fingerPrintImage);

            // The box is made visible even when no image was produced, in which case it keeps
            // whatever image it showed before.
            PictureBoxFingerPrint.Visible = true;
            if (fingerPrintImage is not null)
            {
                PictureBoxFingerPrint.Image = fingerPrintImage;
                PictureBoxFingerPrint.Update();
            }

            ReleaseDC(0, hdc);

            TimerClientCheckIn.Start();
        }

        /// <summary>
        /// Looks up the employee by id in the connected user's list and passes the result on.
        /// </summary>
        public void SetEmployee(int aEmployeeId)
        {
            var lEmployee = ConnectedUser.Employees.FindById(aEmployeeId);
            SetEmployee(lEmployee);
        }

        public void SetEmployee(Employee aEmployee)
        {
            TimerClientCheckIn.Stop();

            mPoints = string.Empty;

            var lFirstName = aEmployee.FirstName;
            // Falls back to the full name when the first name is empty.
            if (lFirstName.Length == 0)
                lFirstName = aEmployee.FullName;

            // Without a display record lText stays empty, so the top label ends up blank.
            string lText = "";
            lblMsgMiddle.Text = string.Empty;

            if (mCheckInPoint is not null)
            {
                lText = mCheckInPoint.WelcomeText;
                lblMsgMiddle.Text = mCheckInPoint.MessageText;
            }

            // Both branches pass three arguments, so {0} to {2} always resolve: {0} is the name,
            // {1} the id or empty, {2} always empty. For example, "Welcome {0} ({1})" with Anna
            // and id 12 gives "Welcome Anna (12)".
            if (lText.Contains("{1}"))
            {
                lblTop.Text = string.Format(lText, lFirstName, aEmployee.EmployeeId.ToString(), string.Empty);
            }
            else
            {
                lblTop.Text = string.Format(lText, lFirstName, string.Empty, string.Empty);
            }

            // Employees get a gold bar with translated text; the cost status labels are left
            // unchanged.
            lblBottom.Text = Translate("BTNEMPLOYEES");
            lblBottom.BackColor = Color.Gold;

            PictureMember.Image = aEmployee.Image;
            PictureMember.Visible = aEmployee.Image is not null;

            PictureBoxFingerPrint.Visible = false;

            TimerClientCheckIn.Start();
        }

        public void SetMember(Member aMember)
        {
            TimerClientCheckIn.Stop();

            mPoints = string.Empty;

            var loc_firstname = aMember.Firstname;
            if (loc_firstname.Length == 0)
                loc_firstname = aMember.FullName;

            string lText = "";

            if (mCheckInPoint is not null)
            {
                lText = mCheckInPoint.WelcomeText;
                lblMsgMiddle.Text = mCheckInPoint.MessageText;
            }

            // Arguments are matched to the placeholders found. "Hi {0}, credit {2}" with Anna and
            // credit 12.346 gives "Hi Anna, credit 12.35", with {1} empty. Text containing {1} or
            // {2} but no {0} falls to the last branch and is shown raw, braces included.
            if (lText.Contains("{0}") & lText.Contains("{1}") & lText.Contains("{2}"))
                lblTop.Text = string.Format(lText, loc_firstname, aMember.MemberId.ToString(), Math.Round(aMember.Credit, 2).ToString());
            else if (lText.Contains("{0}") & lText.Contains("{1}"))
                lblTop.Text = string.Format(lText, loc_firstname, aMember.MemberId.ToString());
            else if (lText.Contains("{0}") & lText.Contains("{2}"))
                lblTop.Text = string.Format(lText, loc_firstname, string.Empty, Math.Round(aMember.Credit, 2).ToString());
            else if (lText.Contains("{0}"))
                lblTop.Text = string.Format(lText, loc_firstname);
            else
            {
                lblTop.Text = lText;
            }

            if (mCheckInPoint is not null && mCheckInPoint.ShowStatus)
            {
                lblBottom.Text = aMember.CheckInMessage;
                // One line uses height 63. Text with CRLF is resized to 50 per part after
                // splitting on '\r', so "A\r\nB" gives 2 parts and a height of 100.
                lblBottom.Height = 63;

                if (aMember.CheckInMessage.Contains(Microsoft.VisualBasic.Constants.vbCrLf))
                {
                    lblBottom.Height = 0;
                    foreach (string lLine in aMember.CheckInMessage.Split('\r'))
                        lblBottom.Height += 50;
                }

                lblBottom.BackColor = aMember.CheckInColor;
                // Each cost slot follows the same rule: green when valid and not in grace, orange
                // when in grace whether or not it is valid, red otherwise. Slot 1 maps to status
                // label 2, slot 2 to label 3 and slot 3 to label 4. Visible is only ever set true
                // here; an unavailable slot is blanked but keeps its earlier visibility until
                // ClearClientArea hides it.
                if (aMember.Cost1Available)
                {
                    lblClientCheckInStatus2.Visible = true;
                    lblClientCheckInStatus2.Text = aMember.Cost1Text;
                    if (aMember.Cost1Valid & !aMember.Cost1InGrace)
                        lblClientCheckInStatus2.BackColor = Color.LightGreen;
                    else if (aMember.Cost1InGrace)
                        lblClientCheckInStatus2.BackColor = Color.Orange;
                    else
                        lblClientCheckInStatus2.BackColor = Color.Red;
                }
                else
                {
                    lblClientCheckInStatus2.Text = string.Empty;
                    lblClientCheckInStatus2.BackColor = Color.Transparent;
                }

                if (aMember.Cost2Available)
                {
                    lblClientCheckInStatus3.Visible = true;
                    lblClientCheckInStatus3.Text = aMember.Cost2Text;
                    if (aMember.Cost2Valid & !aMember.Cost2InGrace)
                        lblClientCheckInStatus3.BackColor = Color.LightGreen;
                    else if (aMember.Cost2InGrace)
                        lblClientCheckInStatus3.BackColor = Color.Orange;
                    else
                        lblClientCheckInStatus3.BackColor = Color.Red;
                }
                else
                {
                    lblClientCheckInStatus3.Text = string.Empty;
                    lblClientCheckInStatus3.BackColor = Color.Transparent;
                }

                if (aMember.Cost3Available)
                {
                    lblClientCheckInStatus4.Visible = true;
                    lblClientCheckInStatus4.Text = aMember.Cost3Text;
                    if (aMember.Cost3Valid & !aMember.Cost3InGrace)
                        lblClientCheckInStatus4.BackColor = Color.LightGreen;
                    else if (aMember.Cost3InGrace)
                        lblClientCheckInStatus4.BackColor = Color.Orange;
                    else
                        lblClientCheckInStatus4.BackColor = Color.Red;
                }
                else
                {
                    lblClientCheckInStatus4.Text = string.Empty;
                    lblClientCheckInStatus4.BackColor = Color.Transparent;
                }

                // When this parameter is exactly "1" (binary compare), only the first valid slot
                // stays visible. For example, if cost 1 is invalid and cost 2 is valid, labels 2
                // and 4 are hidden. If no slot is valid, nothing is hidden.
                if (Operators.CompareString(MyProject.Application.GetParameterValue("checkin_cost_check_only_1"), "1", false) == 0)
                {
                    if (aMember.Cost1Valid)
                    {
                        lblClientCheckInStatus3.Visible = false;
                        lblClientCheckInStatus4.Visible = false;
                    }
                    else if (aMember.Cost2Valid)
                    {
                        lblClientCheckInStatus2.Visible = false;
                        lblClientCheckInStatus4.Visible = false;
                    }
                    else if (aMember.Cost3Valid)
                    {
                        lblClientCheckInStatus2.Visible = false;
                        lblClientCheckInStatus3.Visible = false;
                    }
                }
            }

            PictureBoxFingerPrint.Visible = false;
            // Resets the message colour every time, because the bar-items branch below may change
            // it.
            lblMsgMiddle.ForeColor = mColorMember;

            // Points appear only when the feature is on and the member has more than zero. The
            // Refresh just after repaints lblBottom, so lblBottom_Paint draws the new mPoints.
            if (ConnectedUser.EnableMemberPoints() && aMember is not null && aMember.Points > 0)
                mPoints = aMember.Points.ToString() + " " + aMember.Translate("lblpoints");

            lblBottom.Refresh();

            if (mCheckInPoint is not null && mCheckInPoint.ShowPicture && aMember.HasImage)
            {
                PictureMember.Image = aMember.Image;
                PictureMember.Visible = true;
            }
            else
            {
                PictureMember.Visible = false;
            }

            // With the parameter set to "1" and open table items, the message is replaced by a
            // heading plus one line per item: quantity, name, then creation time as dd/MM/yyyy
            // HH:mm. The error icon is shown and the colour comes from a parameter. If the
            // parameter is not "1", LabelImage keeps its current image.
            if (Operators.CompareString(MyProject.Application.GetParameterValue("checkin_show_baritems"), "1", false) == 0)
            {
                if (aMember.TableItems.Rows.Count > 0)
                {
                    string lPosItems = global::ClubBarTender.My.MyProject.Application.Translate("msgPosTableItemsFound");
                    foreach (DLPos.STPOSTABLEITEMRow r in aMember.TableItems)
                        lPosItems += "\r\n" + r.quantity.ToString() + " " + r.item_name + " - " + r.created_on.ToString("dd/MM/yyyy HH:mm");
                    lblMsgMiddle.Text = lPosItems;
                    LabelImage.Image = My.Resources.Resources.Error64;
                    var lColor = Color.FromName(GetParameterValue("member_message_forecolor"));
                    lblMsgMiddle.ForeColor = lColor;
                }
                else
                {
                    LabelImage.Image = null;
                }
            }

            // The icon is 78 px wide at x 0, so the message moves to x 84 when the icon shows and
            // back to 0 when it does not.
            if (LabelImage.Image is null)
            {
                lblMsgMiddle.Left = 0;
                LabelImage.Visible = false;
            }
            else
            {
                lblMsgMiddle.Left = 84;
                LabelImage.Visible = true;
            }

            // The background is removed while a member is shown. The old image is disposed only
            // after it is detached, so the form never paints a disposed image; ClearClientArea
            // loads it again from file.
            var lOldBackground = BackgroundImage;
            BackgroundImage = null;
            lOldBackground?.Dispose();

            TimerClientCheckIn.Start();
        }

        /// <summary>
        /// Saves the final window size to the client settings.
        /// </summary>
        private void CheckInClient_FormClosing(object sender, FormClosingEventArgs e)
        {
            global::ClubBarTender.My.MyProject.Application.ClientSettings.ClientCheckinWidth = Width;
            global::ClubBarTender.My.MyProject.Application.ClientSettings.ClientCheckinHeight = Height;
        }

        private void CheckInClient_Load(object sender, EventArgs e)
        {
            Text = Translate("CHKCHECKINDISPLAY");
            var lScreenID = global::ClubBarTender.My.MyProject.Application.ClientSettings.BarTenderDisplayId;

            // A display id of 0 or less leaves mCheckInPoint null, and every display-dependent
            // step below is skipped.
            if (lScreenID > 0)
                mCheckInPoint = ConnectedUser.ClientDisplays.FindById(lScreenID);

            // SEt Client window to specific screen en maximize if needed


            var screens = Screen.AllScreens;

            var lClientCheckinScreenId = global::ClubBarTender.My.MyProject.Application.ClientSettings.BarTenderClientCheckinScreenId;
            // A screen id of -1 or less leaves the position alone. The id is an index into
            // Screen.AllScreens, so id 1 needs at least 2 screens; otherwise an error box reports
            // the count.
            if (lClientCheckinScreenId > -1)
            {
                if (screens.Length >= lClientCheckinScreenId + 1)
                {
                    var screen1 = screens[lClientCheckinScreenId];

                    mPosition = screen1.Bounds.Location;
                    global::ClubBarTender.My.MyProject.Application.mClientCheckInWindow.Location = mPosition;
                }
                else
                {
                    MessageBox.Show("Display-id " + lClientCheckinScreenId + " not found. Number of screens : " + screens.Length.ToString(), "Error", MessageBoxButtons.OK);
                }
            }

            // The saved size is applied after positioning, and the designer's Manual start
            // position keeps that location.
            Width = global::ClubBarTender.My.MyProject.Application.ClientSettings.ClientCheckinWidth;
            Height = global::ClubBarTender.My.MyProject.Application.ClientSettings.ClientCheckinHeight;

            // set default values
            int lScreenSaver = 60000;

            // The value is treated as seconds further down. Without a display record the default
            // 60000 becomes a 60,000,000 ms interval, while a display value of 30 gives 30,000 ms.
            if (mCheckInPoint is not null)
            {
                if (mCheckInPoint.Maximize)
                {
                    // A maximized display also loses its border, so it fills the screen.
                    WindowState = FormWindowState.Maximized;
                    FormBorderStyle = FormBorderStyle.None;
                }
                else
                {
                    WindowState = FormWindowState.Normal;
                }

                SetBackGroundImage(mCheckInPoint.BackgroundImage);

                lblBottom.Visible = mCheckInPoint.ShowStatus;

                lScreenSaver = mCheckInPoint.Screensavertimer;

                // The fore colour is read only inside the font check, so a colour set without a
                // font is not applied. A converter result that is not a Color yields the default
                // colour.
                if (mCheckInPoint.Font.Length > 0)
                {
                    mFont = stringToFont(mCheckInPoint.Font);
                    lblTop.Font = mFont;
                    lblMsgMiddle.Font = mFont;
                    if (mCheckInPoint.ForeColor.Length > 0)
                    {
                        var PicConv = new ColorConverter();
                        mColorMember = PicConv.ConvertFromString(mCheckInPoint.ForeColor) is Color lColor ? lColor : default;
                        lblTop.ForeColor = mColorMember;
                        lblMsgMiddle.ForeColor = mColorMember;
                    }
                }
            }

            // Shows the standby screen before the timer starts.
            ClearClientArea();

            // A value of zero or less never starts the timer, so the last check-in stays on
            // screen.
            if (lScreenSaver > 0)
            {
                TimerClientCheckIn.Interval = lScreenSaver * 1000;
                TimerClientCheckIn.Start();
            }

            // Attached only after Load has set the size and window state, so those changes are not
            // written back to the settings.
            SizeChanged += CheckInClient_SizeChanged;
        }

        /// <summary>
        /// The timer keeps running after a tick, so the standby screen is reapplied every interval.
        /// </summary>
        private void TimerClientCheckIn_Tick(object sender, EventArgs e)
        {
            ClearClientArea();
        }

        /// <summary>
        /// Returns every control to standby: icon hidden, message at x 0, background reloaded,
        /// standby text shown when a display exists, status rows and photo hidden, table grid
        /// emptied and points cleared. The bottom label is refreshed last so its paint handler
        /// draws an empty mPoints.
        /// </summary>
        internal void ClearClientArea()
        {
            LabelImage.Image = null;
            LabelImage.Visible = false;
            lblMsgMiddle.Left = 0;

            if (mCheckInPoint is not null)
                SetBackGroundImage(mCheckInPoint.BackgroundImage);
            if (mCheckInPoint is not null)
                lblTop.Text = mCheckInPoint.StandbyText;
            lblBottom.Text = string.Empty;
            lblClientCheckInStatus2.Text = string.Empty;

            lblMsgMiddle.Text = string.Empty;
            PictureMember.Image = null;
            PictureMember.Visible = false;
            lblBottom.BackColor = Color.Transparent;
            lblClientCheckInStatus2.BackColor = Color.Transparent;
            lblClientCheckInStatus3.BackColor = Color.Transparent;
            lblClientCheckInStatus4.BackColor = Color.Transparent;
            lblClientCheckInStatus2.Visible = false;
            lblClientCheckInStatus3.Visible = false;
            lblClientCheckInStatus4.Visible = false;
            PictureBoxFingerPrint.Visible = false;
            DataGridViewTableItems.Rows.Clear();
            DataGridViewTableItems.Visible = false;
            mPoints = string.Empty;
            lblBottom.Refresh();
        }

        void SetBackGroundImage(string aFile)
        {
            // An empty path or a missing file leaves the current background as it is.
            if (aFile.Length > 0)
            {
                if (System.IO.File.Exists(aFile))
                {
                    var lImage = Image.FromFile(aFile);
                    if (lImage is not null)
                    {
                        // The new image is assigned before the old one is disposed, so the form
                        // always holds a live image.
                        var lOldImage = BackgroundImage;
                        BackgroundImage = lImage;
                        lOldImage?.Dispose();
                    }
                }
            }
        }

        private void HideTheTaskBar(bool HideIt)

        {
            string mytitle;
            mytitle = "";
            string myclass = "Shell_traywnd";
            // The window is found by its class name, using the empty title; the zeros passed to
            // SetWindowPos go with the show or hide flag.
            hwnd1 = FindWindow(ref myclass, ref mytitle);
            if (HideIt)
                SetWindowPos(hwnd1, 0, 0, 0, 0, 0, SWP_HIDEWINDOW);
            else
            {
                SetWindowPos(hwnd1, 0, 0, 0, 0, 0, SWP_SHOWWINDOW);
            }
        }

        /// <summary>
        /// Keeps the saved size current while the user resizes. It is attached at the end of Load.
        /// </summary>
        private void CheckInClient_SizeChanged(object sender, EventArgs e)
        {
            global::ClubBarTender.My.MyProject.Application.ClientSettings.ClientCheckinWidth = Width;
            global::ClubBarTender.My.MyProject.Application.ClientSettings.ClientCheckinHeight = Height;
        }

        Font stringToFont(string str)
        {
            try
            {
                // Parses a font description with the standard Font type converter. If parsing
                // throws, an 8 pt generic sans-serif font is returned instead.
                var conv = TypeDescriptor.GetConverter(typeof(Font));
                return (Font)conv.ConvertFromString(str);
            }
            catch (Exception ex)
            {
                return new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
            }
        }

        void PanelCheckIn_Paint(object sender, PaintEventArgs e)
        {
            // Draws a fixed text 10 px from the left and 25 px above the form's outer height, in
            // dark grey.
            e.Graphics.DrawString("v7.0.0.90", global::ClubBarTender.My.MyProject.Application.FontTahoma8Regular, Brushes.DarkGray, 10f, (float)(Height - 25));
        }

        void lblBottom_Paint(object sender, PaintEventArgs e)
        {
            // Far alignment drawn at a point makes the text end at that x, so the points sit 6 px
            // from the label's right edge and 6 px from its top. They are drawn over the label's
            // own text.
            var sf = new StringFormat();
            sf.Alignment = StringAlignment.Far;
            e.Graphics.DrawString(mPoints, lblBottom.Font, Brushes.Black, (float)(lblBottom.Width - 6), 6f, sf);
        }
    }
}
