/*
 * A pop-up panel listing the sub-items of one point-of-sale item, with one button per sub-item
 * laid out in columns of five above a cancel or close button. The constructor builds the buttons,
 * sizes the control to fit them and centres it over the main form. Clicking a sub-item stores it
 * and passes it to the main form's add-item method while the panel stays open. Cancel disposes the
 * buttons and the control itself.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    [DesignerGenerated()]
    public class ChooseSubItemCtrl : BaseCtrl
    {
        private System.ComponentModel.IContainer components;
        private Label _lblsubitems;
        private Button _btnCancel;
        private Panel _Panel1;

        public Drabezo.TorveNo.BusinessLayer.PosItem mSubItem;
        public Drabezo.TorveNo.BusinessLayer.PosItem mPosItem;

        // Control overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            btnCancel = new Button();
            lblsubitems = new Label();
            Panel1 = new Panel();
            Panel1.SuspendLayout();
            SuspendLayout();
            btnCancel.BackColor = System.Drawing.Color.DarkGray;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
            btnCancel.FlatAppearance.BorderSize = 0;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Font = new System.Drawing.Font("Segoe UI", 12.0f);
            btnCancel.ForeColor = System.Drawing.Color.White;
            btnCancel.Image = My.Resources.Resources.Delete;
            btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnCancel.Location = new System.Drawing.Point(18, 152);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(177, 45);
            btnCancel.TabIndex = 218;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            lblsubitems.BackColor = System.Drawing.Color.Transparent;
            lblsubitems.Dock = DockStyle.Top;
            lblsubitems.Font = new System.Drawing.Font("Segoe UI", 14.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lblsubitems.ForeColor = System.Drawing.Color.White;
            lblsubitems.Location = new System.Drawing.Point(0, 0);
            lblsubitems.Name = "lblsubitems";
            lblsubitems.Size = new System.Drawing.Size(214, 34);
            lblsubitems.TabIndex = 217;
            lblsubitems.Text = "lblextrainfo";
            lblsubitems.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            Panel1.BackColor = System.Drawing.Color.SteelBlue;
            Panel1.Controls.Add(lblsubitems);
            Panel1.Controls.Add(btnCancel);
            Panel1.Dock = DockStyle.Fill;
            Panel1.Location = new System.Drawing.Point(0, 0);
            Panel1.Name = "Panel1";
            Panel1.Size = new System.Drawing.Size(214, 206);
            Panel1.TabIndex = 219;
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(Panel1);
            Name = "ChooseSubItemCtrl";
            Size = new System.Drawing.Size(214, 206);
            Panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        internal virtual Label lblsubitems
        {
            get
            {
                return _lblsubitems;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblsubitems = value;
            }
        }

        internal virtual Button btnCancel
        {
            get
            {
                return _btnCancel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = btnCancel_Click;
                if (_btnCancel is object)
                {
                    _btnCancel.Click -= eventHandler;
                }

                _btnCancel = value;
                if (_btnCancel is object)
                {
                    _btnCancel.Click += eventHandler;
                }
            }
        }

        internal virtual Panel Panel1
        {
            get
            {
                return _Panel1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Panel1 = value;
            }
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            // The button's Tag holds the PosItem set when it was created, so the cast recovers the
            // sub-item that was clicked.
            mSubItem = (Drabezo.TorveNo.BusinessLayer.PosItem)((Button)sender).Tag;
            My.MyProject.Forms.Main.BarLayoutCtrl1_AddItem(mSubItem);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The panel's child controls, including the generated item buttons, are disposed
            // before the control itself.
            DisposeButtons();
            base.Dispose();
        }

        public void DisposeButtons()
        {
            foreach (Control ctrl in Panel1.Controls)
            {
                ctrl.Dispose();
            }
        }

        public ChooseSubItemCtrl(Drabezo.TorveNo.BusinessLayer.PosItem aPosItem)
        {
            InitializeComponent();

            mPosItem = aPosItem;
            int btnSize = 150;
            int btnSpace = 175;

            int screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            int screenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

            // On a screen 1024 wide or narrower, or less than 800 high, buttons shrink to 100 and
            // the cancel button is narrowed, which also narrows the column pitch because it is
            // computed from btnCancel.Width.
            if (screenWidth <= 1024 || screenHeight < 800)
            {
                btnSize = 100;
                btnSpace = 100;
                btnCancel.Width = btnSpace;
            }

            System.Windows.Forms.Button button1 = null;
            int Item = 0;
            int Top = 0;
            int Left = 0;

            foreach (Drabezo.TorveNo.BusinessLayer.PosItem item in mPosItem.SubItems.SubItems)
            {
                item.RefreshStock(Club.Id);
                if (item.HasAltCost)
                    item.TotalCost = item.AltCost;
                button1 = new PosItemButton(item, true);
                button1.Tag = item;
                button1.Name = "Button" + item.Id.ToString();
                button1.Click += Button1_Click;
                Panel1.Controls.Add(button1);
                button1.Width = btnSpace;
                button1.Height = btnSize;
                // Column x uses a pitch of btnCancel.Width + 1 (178 at the default width); row y
                // uses the button height plus 5, offset 35 to clear the 34-high title label.
                button1.Left = btnCancel.Left + (btnCancel.Width + 1) * Left;
                button1.Top = (button1.Height + 5) * Top + 35;
                button1.BackColor = System.Drawing.Color.White;
                Item += 1;

                // An Item count ending in 0 or 5 is a multiple of five, so every fifth button
                // starts a new column; with 7 items, items 1 to 5 fill column 0 and items 6 and 7
                // sit in rows 0 and 1 of column 1.
                if (Item.ToString().EndsWith("0") || Item.ToString().EndsWith("5"))
                {
                    Top = 0;
                    Left += 1;
                }
                else
                {
                    Top += 1;
                }

                button1.FlatAppearance.BorderSize = 0;
            }

            // Left is reset to the last column index: up to 5 items gives 0, 6 to 10 gives 1, 11
            // to 15 gives 2, 16 to 20 gives 3; above 20 the value left by the loop stands.
            if (!(mPosItem.SubItems.SubItems.Count > 5))
            {
                Left = 0;
            }
            else if (!(mPosItem.SubItems.SubItems.Count > 10))
            {
                Left = 1;
            }
            else if (!(mPosItem.SubItems.SubItems.Count > 15))
            {
                Left = 2;
            }
            else if (!(mPosItem.SubItems.SubItems.Count > 20))
            {
                Left = 3;
            }

            // With no sub-items, button1 stays null, so the cancel button keeps its designer
            // position and its "Cancel" text.
            if (button1 is object)
            {
                btnCancel.Text = Translate("btnClose");

                // With more than five items, the cancel button sits below the fifth row: at size
                // 150 that is 5 * 155 + 35 = 810.
                if (Item > 5)
                    btnCancel.Top = 5 * (button1.Height + 5) + 35;
                else
                {
                    btnCancel.Top = Item * (button1.Height + 5) + 35;
                }
            }

            Height = btnCancel.Top + btnCancel.Height + 10;
            // The width covers Left + 1 columns plus a margin on each side. For example, with 7
            // items on a large screen: (177 + 1) * 2 + 36 = 392, and the cancel button becomes 392
            // - 36 = 356 wide. With no items the result is 214, the designer width.
            Width = (btnCancel.Width + 1) * (Left + 1) + 2 * btnCancel.Left;
            btnCancel.Width = Width - 2 * btnCancel.Left;
            SetLocation();
            lblsubitems.Text = Translate("lblsubitems");
        }

        private void SetLocation()
        {
            int xm = ClubBarTender.My.MyProject.Forms.Main.Width;
            int ym = ClubBarTender.My.MyProject.Forms.Main.Height;
            // The control is centred over the main form; for example, a main form 1024 wide and a
            // control 392 wide give x = 316.
            int x = xm - Width;
            int y = ym - Height;
            Location = new System.Drawing.Point((int)Math.Round(x / 2.0), (int)Math.Round(y / 2.0));
        }
    }
}
