/*
 * Lets the user pick options for a point-of-sale item and collects the picked options in mInfo. If
 * any option text starts with "1.", the constructor switches the form into numbered steps. On
 * load, one toggle button is built per option for the current step, and the form is sized and
 * centered. OK gathers the checked options, then either closes or moves to the next step's prefix.
 * The first step with no matching options closes the form with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using ClubBarTender.My;

namespace ClubBarTender
{
    public partial class ChooseInfoForm : Form
    {
        /// <summary>
        /// Filled by btnOK_Click with each selected option once.
        /// </summary>
        public List<PosItemInfo> mInfo = new List<PosItemInfo>();
        private readonly PosItem mPosItem;
        /// <summary>
        /// 0 shows every option on one screen, while n &gt; 0 shows only options prefixed "n.".
        /// </summary>
        private int mStep = 0;
        private readonly int mNextStep = 0;

        public ChooseInfoForm(PosItem aPosItem)
        {
            Load += CheckinChooseForm_Load;
            InitializeComponent();
            mPosItem = aPosItem;
            foreach (PosItemInfo info in mPosItem.Infos.Infos)
            {
                if (info.InfoText.StartsWith("1."))
                    mStep = 1;
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // The image doubles as the selection flag that btnOK_Click tests, so each click
            // toggles the option.
            var btn = (Button)sender;
            if (btn.Image != null)
            {
                btn.Image = null;
            }

            else
            {
                btn.Image = ClubBarTender.My.Resources.Resources.Check;
            }
        }

        private void CheckinChooseForm_Load(object sender, EventArgs e)
        {
            lblextrainfo.Text = MyProject.Application.Translate("lblExtraInfo");
            int width = Screen.PrimaryScreen.Bounds.Width;
            int height = Screen.PrimaryScreen.Bounds.Height;
            // Screens 768 pixels tall or less shrink buttons by 8, e.g. 45 to 37, which
            // ShowButtons copies to every option button.
            if (height <= 768)
            {
                btnCancel.Height -= 8;
                btnOK.Height = btnCancel.Height;
            }

            ShowButtons(mStep);
            SetLocation();
        }

        private void SetLocation()
        {
            int X = MyProject.Forms.Main.Width;
            int Y = MyProject.Forms.Main.Height;
            int dx = (X - Width);
            int dy = (Y - Height);
            // Centered horizontally over Main, and vertically within Main's height counted from
            // the screen top, since Main.Top is not added.
            Location = new Point((int)Math.Round(MyProject.Forms.Main.Left + dx / 2.0d), (int)Math.Round(dy / 2.0d));
        }

        private void ShowButtons(int aStep)
        {
            Button btn = null;
            int Count = 0;
            int j = 0;
            int k = 0;
            // Tagged buttons come from an earlier step; they stay in Controls hidden, so their
            // selections still count in btnOK_Click.
            foreach (var ctrl in Controls)
            {
                if (ctrl is Button)
                {
                    if (((Button)ctrl).Tag != null)
                    {
                        ((Button)ctrl).Visible = false;
                    }
                }
            }

            foreach (PosItemInfo info in mPosItem.Infos.Infos)
            {
                // && binds tighter than ||, so this reads as: step 0 shows all options, otherwise
                // only options with the step's prefix are shown.
                if (aStep == 0 || aStep > 0 && info.InfoText.StartsWith(aStep + "."))
                {
                    btn = new Button();
                    if (info.ExtraAmount > 0)
                        btn.Text = info.InfoText + " (+" + info.ExtraAmount + ")";
                    else if (info.ExtraAmount < 0)
                        btn.Text = info.InfoText + " (-" + Math.Abs(info.ExtraAmount) + ")";
                    else
                        btn.Text = info.InfoText;
                    btn.Tag = info;
                    btn.Name = "Button" + info.SequenceNo;
                    btn.Click += Button1_Click;
                    Controls.Add(btn);
                    btn.BringToFront();
                    btn.Size = btnCancel.Size;
                    // Spans both bottom buttons: 177*2 + 4 = 358 wide, giving columns at Left 4,
                    // 365, 726.
                    btn.Width = btnCancel.Width * 2 + btnCancel.Left;
                    btn.Font = btnCancel.Font;
                    btn.BackColor = btnCancel.BackColor;
                    btn.BackgroundImageLayout = btnCancel.BackgroundImageLayout;
                    btn.ImageAlign = btnCancel.ImageAlign;
                    btn.ForeColor = btnCancel.ForeColor;
                    btn.TextAlign = btnCancel.TextAlign;
                    btn.FlatStyle = btnCancel.FlatStyle;
                    btn.Left = btnCancel.Left + (btnCancel.Width * 2 + btnCancel.Left + 3) * k;
                    btn.Top = (btn.Height + 3) * j + 35;
                    Count += 1;
                    // After each tenth button (Count 10, 20, ...) the row resets and a new column
                    // starts; rows sit at Top 35, 83, 131 and so on.
                    if (Count.ToString().EndsWith("0"))
                    {
                        j = 0;
                        k += 1;
                    }
                    else
                        j += 1;
                }
            }

            // A step with no options ends the sequence, so the dialog closes with OK.
            if (Count == 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }

            // k is recomputed from the total option count, not this step's; above 40 options the
            // loop's value stays.
            if (mPosItem.Infos.Infos.Count <= 10)
                k = 0;
            else if (mPosItem.Infos.Infos.Count <= 20)
                k = 1;
            else if (mPosItem.Infos.Infos.Count <= 30)
                k = 2;
            else if (mPosItem.Infos.Infos.Count <= 40)
                k = 3;
            if (btn != null)
            {
                btnCancel.Text = MyProject.Application.Translate("btncancel");
                if (Count > 10)
                {
                    // Bottom buttons sit below at most ten rows, e.g. Count 3 gives Top 3*48 + 35
                    // = 179.
                    btnCancel.Top = 10 * (btnCancel.Height + 3) + 35;
                }
                else
                    btnCancel.Top = Count * (btnCancel.Height + 3) + 35;
            }

            Height = btnCancel.Top + btnCancel.Height + 20;
            if (k > 0)
                Width = (k + 1) * (btnCancel.Width * 2 + btnCancel.Left) + 2 * btnCancel.Left;
            btnOK.Top = btnCancel.Top;
            btnOK.Size = btnCancel.Size;
            btnOK.Left = 2 * btnCancel.Left + btnCancel.Width;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            foreach (Control ctrl in Controls)
            {
                if (ctrl is Button)
                {
                    if (((Button)ctrl).Image != null)
                    {
                        if (((Button)ctrl).Tag != null)
                        {
                            // Hidden buttons from earlier steps are scanned again, so Contains
                            // keeps each option once.
                            if (!mInfo.Contains((PosItemInfo)((Button)ctrl).Tag))
                                mInfo.Add((PosItemInfo)((Button)ctrl).Tag);
                        }
                    }
                }
            }

            if (mStep == 0)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // Advances the prefix, e.g. from "1." options to "2." ones.
                mStep += 1;
                ShowButtons(mStep);
            }
        }
    }
}
