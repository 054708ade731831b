/*
 * Provides a borderless, full-screen pop-up dialog that derived forms build on. It has a top strip
 * with a header, a close button and a keyboard toggle, and a bottom strip with OK. A numeric
 * keypad edits ToolStripTextBox1 and an on-screen letter keyboard edits txtNote. The control
 * properties that InitializeComponent assigns attach their event handlers in their setters, so the
 * designer code is what wires the buttons. On Load, Keyboard_Load first hooks each button in
 * Panel1 and applies the shared keyboard visibility, then BasePopForm_Load picks the screen,
 * maximizes and places the keypad, keyboard and picture. OK and close end the dialog by setting
 * DialogResult and closing, so the caller reads the outcome from DialogResult.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClubBarTender.My.Resources;

namespace ClubBarTender
{
    /// <summary>
    /// Shared base for pop-up dialogs. Most toolbar buttons, the name box, the picture and both
    /// keyboards start hidden, and derived forms show the ones they need. Members that handle input
    /// are internal virtual, so a derived form can override them.
    /// </summary>
    [DesignerGenerated()]
    public class BasePopForm : ClubBarTender.BaseForm
    {
        private IContainer components;
        /// <summary>
        /// Backing fields for the controls whose property setters also move event handlers. Assign
        /// through the property, not the field, or the old control keeps its handler and the new
        /// one gets none.
        /// </summary>
        private ToolStripButton _btnClose;
        private ToolStripButton _btnOK;
        private ToolStripTextBox _ToolStripTextBox1;
        private ToolStripButton _btnClear;
        private Button _Button10;
        private Button _btnMinus;
        private Button _btnSeparator;
        private Button _Button8;
        private Button _Button4;
        private Button _Button3;
        private Button _Button9;
        private Button _Button11;
        private Button _Button6;
        private Button _Button12;
        private Button _Button5;
        private Button _Button7;
        private TextBox _txtNote;
        private ToolStripButton _ToolStripButton1;

        // overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The base dispose sits in finally, so the form's own resources are released even if
            // disposing the component container throws.
            try
            {
                // Components are disposed only on an explicit Dispose (disposing true) and only
                // when the container exists.
                if (disposing && components is object)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BasePopForm));
            TopToolstrip = new ToolStrip();
            ToolStripHeader = new ToolStripLabel();
            btnClose = new ToolStripButton();
            ToolStripButton1 = new ToolStripButton();
            ToolStripSeparator1 = new ToolStripSeparator();
            ToolStripLabel1 = new ToolStripLabel();
            ToolStripTextBox1 = new ToolStripTextBox();
            btnClear = new ToolStripButton();
            BottomToolstrip = new ToolStrip();
            btnOK = new ToolStripButton();
            ToolStripSeparatorRight1 = new ToolStripSeparator();
            BtnSearchID = new ToolStripButton();
            btnBill = new ToolStripButton();
            ToolStripSeparatorleft1 = new ToolStripSeparator();
            btnRemove = new ToolStripButton();
            ToolStripSeparatorleft2 = new ToolStripSeparator();
            ToolStripButtonLeft3 = new ToolStripButton();
            ToolStripSeparatorleft3 = new ToolStripSeparator();
            ToolStripButtonLeft4 = new ToolStripButton();
            ToolStripSeparatorleft4 = new ToolStripSeparator();
            ToolStripButtonLeft5 = new ToolStripButton();
            Button10 = new Button();
            btnMinus = new Button();
            btnSeparator = new Button();
            Button8 = new Button();
            Button4 = new Button();
            Button3 = new Button();
            Button9 = new Button();
            Button11 = new Button();
            Button6 = new Button();
            Button12 = new Button();
            Button5 = new Button();
            Button7 = new Button();
            PictureTop = new PictureBox();
            Button44 = new Button();
            Button45 = new Button();
            Button46 = new Button();
            Button47 = new Button();
            Button48 = new Button();
            Button49 = new Button();
            Button50 = new Button();
            Button51 = new Button();
            Button52 = new Button();
            Button53 = new Button();
            Button54 = new Button();
            Button27 = new Button();
            Button16 = new Button();
            Button15 = new Button();
            Button17 = new Button();
            Button14 = new Button();
            Button18 = new Button();
            Button42 = new Button();
            Button2 = new Button();
            Button41 = new Button();
            Button19 = new Button();
            Button20 = new Button();
            Button21 = new Button();
            Button22 = new Button();
            Button23 = new Button();
            Button24 = new Button();
            Button31 = new Button();
            Button25 = new Button();
            Button26 = new Button();
            Button28 = new Button();
            Button30 = new Button();
            Button29 = new Button();
            Button32 = new Button();
            Button33 = new Button();
            Button34 = new Button();
            Button35 = new Button();
            Button36 = new Button();
            Button37 = new Button();
            Button38 = new Button();
            Button39 = new Button();
            Button40 = new Button();
            Button43 = new Button();
            KeyBoardPanel = new Panel();
            KeyboardLabel = new Label();
            txtNote = new TextBox();
            Panel1 = new Panel();
            NumKeyboard = new TableLayoutPanel();
            TableLayoutPanel1 = new TableLayoutPanel();
            TopToolstrip.SuspendLayout();
            BottomToolstrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)PictureTop).BeginInit();
            KeyBoardPanel.SuspendLayout();
            Panel1.SuspendLayout();
            NumKeyboard.SuspendLayout();
            TableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // TopToolstrip
            // 
            TopToolstrip.BackColor = Color.FromArgb(83, 83, 83);
            TopToolstrip.Font = new Font("Segoe UI", 9f);
            TopToolstrip.GripMargin = new Padding(0);
            TopToolstrip.GripStyle = ToolStripGripStyle.Hidden;
            TopToolstrip.ImageScalingSize = new Size(48, 48);
            TopToolstrip.Items.AddRange(new ToolStripItem[] { ToolStripHeader, btnClose, ToolStripButton1, ToolStripSeparator1, ToolStripLabel1, ToolStripTextBox1, btnClear });
            TopToolstrip.Location = new Point(0, 0);
            TopToolstrip.Name = "TopToolstrip";
            TopToolstrip.Padding = new Padding(0);
            TopToolstrip.RenderMode = ToolStripRenderMode.System;
            TopToolstrip.ShowItemToolTips = false;
            TopToolstrip.Size = new Size(977, 75);
            TopToolstrip.Stretch = true;
            TopToolstrip.TabIndex = 227;
            // 
            // ToolStripHeader
            // 
            ToolStripHeader.Font = new Font("Segoe UI", 16f);
            ToolStripHeader.ForeColor = Color.White;
            ToolStripHeader.Image = Resources.Message_Information;
            ToolStripHeader.ImageTransparentColor = Color.Magenta;
            ToolStripHeader.Name = "ToolStripHeader";
            ToolStripHeader.Padding = new Padding(10);
            ToolStripHeader.Size = new Size(209, 72);
            ToolStripHeader.Text = "Check-In Lijst";
            // 
            // btnClose
            // 
            btnClose.Alignment = ToolStripItemAlignment.Right;
            btnClose.Font = new Font("Segoe UI", 12f);
            btnClose.ForeColor = Color.White;
            btnClose.Image = (Image)resources.GetObject("btnClose.Image");
            btnClose.ImageTransparentColor = Color.Magenta;
            btnClose.Name = "btnClose";
            btnClose.Padding = new Padding(10);
            btnClose.Size = new Size(130, 72);
            btnClose.Tag = "";
            btnClose.Text = "Sluiten";
            btnClose.TextImageRelation = TextImageRelation.TextBeforeImage;
            // 
            // ToolStripButton1
            // 
            ToolStripButton1.Alignment = ToolStripItemAlignment.Right;
            ToolStripButton1.Font = new Font("Segoe UI", 12f);
            ToolStripButton1.ForeColor = Color.White;
            ToolStripButton1.Image = Resources.Arrowhead_Up;
            ToolStripButton1.ImageTransparentColor = Color.Magenta;
            ToolStripButton1.Name = "ToolStripButton1";
            ToolStripButton1.Padding = new Padding(10);
            ToolStripButton1.Size = new Size(148, 72);
            ToolStripButton1.Tag = "";
            ToolStripButton1.Text = "Keyboard";
            ToolStripButton1.TextImageRelation = TextImageRelation.TextBeforeImage;
            // 
            // ToolStripSeparator1
            // 
            ToolStripSeparator1.Name = "ToolStripSeparator1";
            ToolStripSeparator1.Size = new Size(6, 75);
            ToolStripSeparator1.Visible = false;
            // 
            // ToolStripLabel1
            // 
            ToolStripLabel1.Font = new Font("Segoe UI", 12f);
            ToolStripLabel1.ForeColor = Color.White;
            ToolStripLabel1.Name = "ToolStripLabel1";
            ToolStripLabel1.Size = new Size(52, 72);
            ToolStripLabel1.Text = "Naam";
            ToolStripLabel1.Visible = false;
            // 
            // ToolStripTextBox1
            // 
            ToolStripTextBox1.Font = new Font("Segoe UI", 26.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            ToolStripTextBox1.Name = "ToolStripTextBox1";
            ToolStripTextBox1.Size = new Size(200, 75);
            ToolStripTextBox1.TextBoxTextAlign = HorizontalAlignment.Right;
            ToolStripTextBox1.Visible = false;
            // 
            // btnClear
            // 
            btnClear.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btnClear.Image = Resources.Clean;
            btnClear.ImageTransparentColor = Color.Magenta;
            btnClear.Name = "btnClear";
            btnClear.Padding = new Padding(10);
            btnClear.Size = new Size(72, 72);
            btnClear.Text = "ToolStripButton2";
            btnClear.Visible = false;
            // 
            // BottomToolstrip
            // 
            BottomToolstrip.BackColor = Color.FromArgb(83, 83, 83);
            BottomToolstrip.Dock = DockStyle.Bottom;
            BottomToolstrip.Font = new Font("Segoe UI", 9f);
            BottomToolstrip.GripMargin = new Padding(0);
            BottomToolstrip.GripStyle = ToolStripGripStyle.Hidden;
            BottomToolstrip.ImageScalingSize = new Size(48, 48);
            BottomToolstrip.Items.AddRange(new ToolStripItem[] { btnOK, ToolStripSeparatorRight1, BtnSearchID, btnBill, ToolStripSeparatorleft1, btnRemove, ToolStripSeparatorleft2, ToolStripButtonLeft3, ToolStripSeparatorleft3, ToolStripButtonLeft4, ToolStripSeparatorleft4, ToolStripButtonLeft5 });
            BottomToolstrip.Location = new Point(0, 676);
            BottomToolstrip.Name = "BottomToolstrip";
            BottomToolstrip.Padding = new Padding(0);
            BottomToolstrip.RenderMode = ToolStripRenderMode.System;
            BottomToolstrip.ShowItemToolTips = false;
            BottomToolstrip.Size = new Size(977, 75);
            BottomToolstrip.Stretch = true;
            BottomToolstrip.TabIndex = 226;
            // 
            // btnOK
            // 
            btnOK.Alignment = ToolStripItemAlignment.Right;
            btnOK.Font = new Font("Segoe UI", 12f);
            btnOK.ForeColor = Color.White;
            btnOK.Image = (Image)resources.GetObject("btnOK.Image");
            btnOK.ImageTransparentColor = Color.Magenta;
            btnOK.Name = "btnOK";
            btnOK.Padding = new Padding(10);
            btnOK.Size = new Size(103, 72);
            btnOK.Tag = "*";
            btnOK.Text = "OK";
            btnOK.TextImageRelation = TextImageRelation.TextBeforeImage;
            // 
            // ToolStripSeparatorRight1
            // 
            ToolStripSeparatorRight1.Alignment = ToolStripItemAlignment.Right;
            ToolStripSeparatorRight1.Name = "ToolStripSeparatorRight1";
            ToolStripSeparatorRight1.Size = new Size(6, 75);
            ToolStripSeparatorRight1.Visible = false;
            // 
            // BtnSearchID
            // 
            BtnSearchID.Alignment = ToolStripItemAlignment.Right;
            BtnSearchID.Font = new Font("Segoe UI", 12f);
            BtnSearchID.ForeColor = Color.White;
            BtnSearchID.Image = Resources.FindUser;
            BtnSearchID.ImageTransparentColor = Color.Magenta;
            BtnSearchID.Name = "BtnSearchID";
            BtnSearchID.Padding = new Padding(10);
            BtnSearchID.Size = new Size(72, 72);
            BtnSearchID.Tag = "*";
            BtnSearchID.TextImageRelation = TextImageRelation.TextBeforeImage;
            BtnSearchID.Visible = false;
            // 
            // btnBill
            // 
            btnBill.Font = new Font("Segoe UI", 12f);
            btnBill.ForeColor = Color.White;
            btnBill.Image = (Image)resources.GetObject("btnBill.Image");
            btnBill.ImageTransparentColor = Color.Magenta;
            btnBill.Name = "btnBill";
            btnBill.Padding = new Padding(10);
            btnBill.Size = new Size(72, 72);
            btnBill.Tag = "*";
            btnBill.TextImageRelation = TextImageRelation.TextBeforeImage;
            btnBill.Visible = false;
            // 
            // ToolStripSeparatorleft1
            // 
            ToolStripSeparatorleft1.Name = "ToolStripSeparatorleft1";
            ToolStripSeparatorleft1.Size = new Size(6, 75);
            ToolStripSeparatorleft1.Visible = false;
            // 
            // btnRemove
            // 
            btnRemove.Font = new Font("Segoe UI", 12f);
            btnRemove.ForeColor = Color.White;
            btnRemove.Image = (Image)resources.GetObject("btnRemove.Image");
            btnRemove.ImageTransparentColor = Color.Magenta;
            btnRemove.Name = "btnRemove";
            btnRemove.Padding = new Padding(10);
            btnRemove.Size = new Size(72, 72);
            btnRemove.TextImageRelation = TextImageRelation.TextBeforeImage;
            btnRemove.Visible = false;
            // 
            // ToolStripSeparatorleft2
            // 
            ToolStripSeparatorleft2.Name = "ToolStripSeparatorleft2";
            ToolStripSeparatorleft2.Size = new Size(6, 75);
            ToolStripSeparatorleft2.Visible = false;
            // 
            // ToolStripButtonLeft3
            // 
            ToolStripButtonLeft3.Font = new Font("Segoe UI", 12f);
            ToolStripButtonLeft3.ForeColor = Color.White;
            ToolStripButtonLeft3.Image = (Image)resources.GetObject("ToolStripButtonLeft3.Image");
            ToolStripButtonLeft3.ImageTransparentColor = Color.Magenta;
            ToolStripButtonLeft3.Name = "ToolStripButtonLeft3";
            ToolStripButtonLeft3.Padding = new Padding(10);
            ToolStripButtonLeft3.Size = new Size(72, 72);
            ToolStripButtonLeft3.TextImageRelation = TextImageRelation.TextBeforeImage;
            ToolStripButtonLeft3.Visible = false;
            // 
            // ToolStripSeparatorleft3
            // 
            ToolStripSeparatorleft3.Name = "ToolStripSeparatorleft3";
            ToolStripSeparatorleft3.Size = new Size(6, 75);
            ToolStripSeparatorleft3.Visible = false;
            // 
            // ToolStripButtonLeft4
            // 
            ToolStripButtonLeft4.Font = new Font("Segoe UI", 12f);
            ToolStripButtonLeft4.ForeColor = Color.White;
            ToolStripButtonLeft4.Image = (Image)resources.GetObject("ToolStripButtonLeft4.Image");
            ToolStripButtonLeft4.ImageTransparentColor = Color.Magenta;
            ToolStripButtonLeft4.Name = "ToolStripButtonLeft4";
            ToolStripButtonLeft4.Padding = new Padding(10);
            ToolStripButtonLeft4.Size = new Size(72, 72);
            ToolStripButtonLeft4.TextImageRelation = TextImageRelation.TextBeforeImage;
            ToolStripButtonLeft4.Visible = false;
            // 
            // ToolStripSeparatorleft4
            // 
            ToolStripSeparatorleft4.Name = "ToolStripSeparatorleft4";
            ToolStripSeparatorleft4.Size = new Size(6, 75);
            ToolStripSeparatorleft4.Visible = false;
            // 
            // ToolStripButtonLeft5
            // 
            ToolStripButtonLeft5.Font = new Font("Segoe UI", 12f);
            ToolStripButtonLeft5.ForeColor = Color.White;
            ToolStripButtonLeft5.Image = (Image)resources.GetObject("ToolStripButtonLeft5.Image");
            ToolStripButtonLeft5.ImageTransparentColor = Color.Magenta;
            ToolStripButtonLeft5.Name = "ToolStripButtonLeft5";
            ToolStripButtonLeft5.Padding = new Padding(10);
            ToolStripButtonLeft5.Size = new Size(72, 72);
            ToolStripButtonLeft5.TextImageRelation = TextImageRelation.TextBeforeImage;
            ToolStripButtonLeft5.Visible = false;
            // 
            // Button10
            // 
            Button10.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button10.BackColor = Color.DarkGray;
            Button10.BackgroundImageLayout = ImageLayout.Stretch;
            Button10.FlatAppearance.BorderSize = 0;
            Button10.FlatStyle = FlatStyle.Flat;
            Button10.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button10.Location = new Point(50, 95);
            Button10.Margin = new Padding(1);
            Button10.Name = "Button10";
            Button10.Size = new Size(48, 45);
            Button10.TabIndex = 260;
            Button10.Text = "8";
            Button10.UseVisualStyleBackColor = false;
            // 
            // btnMinus
            // 
            btnMinus.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            btnMinus.BackColor = Color.DarkGray;
            btnMinus.BackgroundImageLayout = ImageLayout.Stretch;
            btnMinus.FlatAppearance.BorderSize = 0;
            btnMinus.FlatStyle = FlatStyle.Flat;
            btnMinus.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            btnMinus.Location = new Point(1, 142);
            btnMinus.Margin = new Padding(1);
            btnMinus.Name = "btnMinus";
            btnMinus.Size = new Size(47, 48);
            btnMinus.TabIndex = 264;
            btnMinus.Text = "+/-";
            btnMinus.UseVisualStyleBackColor = false;
            // 
            // btnSeparator
            // 
            btnSeparator.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            btnSeparator.BackColor = Color.DarkGray;
            btnSeparator.BackgroundImageLayout = ImageLayout.Stretch;
            btnSeparator.FlatAppearance.BorderSize = 0;
            btnSeparator.FlatStyle = FlatStyle.Flat;
            btnSeparator.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            btnSeparator.Location = new Point(100, 142);
            btnSeparator.Margin = new Padding(1);
            btnSeparator.Name = "btnSeparator";
            btnSeparator.Size = new Size(49, 48);
            btnSeparator.TabIndex = 263;
            btnSeparator.Text = ",";
            btnSeparator.UseVisualStyleBackColor = false;
            // 
            // Button8
            // 
            Button8.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button8.BackColor = Color.DarkGray;
            Button8.BackgroundImageLayout = ImageLayout.Stretch;
            Button8.FlatAppearance.BorderSize = 0;
            Button8.FlatStyle = FlatStyle.Flat;
            Button8.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button8.Location = new Point(100, 48);
            Button8.Margin = new Padding(1);
            Button8.Name = "Button8";
            Button8.Size = new Size(49, 45);
            Button8.TabIndex = 258;
            Button8.Text = "6";
            Button8.UseVisualStyleBackColor = false;
            // 
            // Button4
            // 
            Button4.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button4.BackColor = Color.DarkGray;
            Button4.BackgroundImageLayout = ImageLayout.Stretch;
            Button4.FlatAppearance.BorderSize = 0;
            Button4.FlatStyle = FlatStyle.Flat;
            Button4.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button4.Location = new Point(50, 1);
            Button4.Margin = new Padding(1);
            Button4.Name = "Button4";
            Button4.Size = new Size(48, 45);
            Button4.TabIndex = 254;
            Button4.Text = "2";
            Button4.UseVisualStyleBackColor = false;
            // 
            // Button3
            // 
            Button3.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button3.BackColor = Color.DarkGray;
            Button3.BackgroundImageLayout = ImageLayout.Stretch;
            Button3.FlatAppearance.BorderSize = 0;
            Button3.FlatStyle = FlatStyle.Flat;
            Button3.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button3.Location = new Point(1, 1);
            Button3.Margin = new Padding(1);
            Button3.Name = "Button3";
            Button3.Size = new Size(47, 45);
            Button3.TabIndex = 253;
            Button3.Text = "1";
            Button3.UseVisualStyleBackColor = false;
            // 
            // Button9
            // 
            Button9.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button9.BackColor = Color.DarkGray;
            Button9.BackgroundImageLayout = ImageLayout.Stretch;
            Button9.FlatAppearance.BorderSize = 0;
            Button9.FlatStyle = FlatStyle.Flat;
            Button9.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button9.Location = new Point(100, 95);
            Button9.Margin = new Padding(1);
            Button9.Name = "Button9";
            Button9.Size = new Size(49, 45);
            Button9.TabIndex = 261;
            Button9.Text = "9";
            Button9.UseVisualStyleBackColor = false;
            // 
            // Button11
            // 
            Button11.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button11.BackColor = Color.DarkGray;
            Button11.BackgroundImageLayout = ImageLayout.Stretch;
            Button11.FlatAppearance.BorderSize = 0;
            Button11.FlatStyle = FlatStyle.Flat;
            Button11.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button11.Location = new Point(1, 95);
            Button11.Margin = new Padding(1);
            Button11.Name = "Button11";
            Button11.Size = new Size(47, 45);
            Button11.TabIndex = 259;
            Button11.Text = "7";
            Button11.UseVisualStyleBackColor = false;
            // 
            // Button6
            // 
            Button6.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button6.BackColor = Color.DarkGray;
            Button6.BackgroundImageLayout = ImageLayout.Stretch;
            Button6.FlatAppearance.BorderSize = 0;
            Button6.FlatStyle = FlatStyle.Flat;
            Button6.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button6.Location = new Point(1, 48);
            Button6.Margin = new Padding(1);
            Button6.Name = "Button6";
            Button6.Size = new Size(47, 45);
            Button6.TabIndex = 256;
            Button6.Text = "4";
            Button6.UseVisualStyleBackColor = false;
            // 
            // Button12
            // 
            Button12.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button12.BackColor = Color.DarkGray;
            Button12.BackgroundImageLayout = ImageLayout.Stretch;
            Button12.FlatAppearance.BorderSize = 0;
            Button12.FlatStyle = FlatStyle.Flat;
            Button12.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button12.Location = new Point(50, 142);
            Button12.Margin = new Padding(1);
            Button12.Name = "Button12";
            Button12.Size = new Size(48, 48);
            Button12.TabIndex = 262;
            Button12.Text = "0";
            Button12.UseVisualStyleBackColor = false;
            // 
            // Button5
            // 
            Button5.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button5.BackColor = Color.DarkGray;
            Button5.BackgroundImageLayout = ImageLayout.Stretch;
            Button5.FlatAppearance.BorderSize = 0;
            Button5.FlatStyle = FlatStyle.Flat;
            Button5.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button5.Location = new Point(100, 1);
            Button5.Margin = new Padding(1);
            Button5.Name = "Button5";
            Button5.Size = new Size(49, 45);
            Button5.TabIndex = 255;
            Button5.Text = "3";
            Button5.UseVisualStyleBackColor = false;
            // 
            // Button7
            // 
            Button7.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            Button7.BackColor = Color.DarkGray;
            Button7.BackgroundImageLayout = ImageLayout.Stretch;
            Button7.FlatAppearance.BorderSize = 0;
            Button7.FlatStyle = FlatStyle.Flat;
            Button7.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            Button7.Location = new Point(50, 48);
            Button7.Margin = new Padding(1);
            Button7.Name = "Button7";
            Button7.Size = new Size(48, 45);
            Button7.TabIndex = 257;
            Button7.Text = "5";
            Button7.UseVisualStyleBackColor = false;
            // 
            // PictureTop
            // 
            PictureTop.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
            PictureTop.BackColor = Color.White;
            PictureTop.BackgroundImageLayout = ImageLayout.Center;
            PictureTop.Location = new Point(824, 3);
            PictureTop.Name = "PictureTop";
            PictureTop.Size = new Size(150, 157);
            PictureTop.SizeMode = PictureBoxSizeMode.Zoom;
            PictureTop.TabIndex = 266;
            PictureTop.TabStop = false;
            PictureTop.Visible = false;
            // 
            // Button44
            // 
            Button44.Anchor = AnchorStyles.Top;
            Button44.BackColor = Color.DeepSkyBlue;
            Button44.FlatAppearance.BorderSize = 0;
            Button44.FlatStyle = FlatStyle.Flat;
            Button44.Font = new Font("Segoe UI", 14.25f);
            Button44.Location = new Point(3, 3);
            Button44.Name = "Button44";
            Button44.Size = new Size(64, 64);
            Button44.TabIndex = 296;
            Button44.Tag = "*";
            Button44.Text = "1";
            Button44.UseVisualStyleBackColor = false;
            // 
            // Button45
            // 
            Button45.Anchor = AnchorStyles.Top;
            Button45.BackColor = Color.DeepSkyBlue;
            Button45.FlatAppearance.BorderSize = 0;
            Button45.FlatStyle = FlatStyle.Flat;
            Button45.Font = new Font("Segoe UI", 14.25f);
            Button45.Location = new Point(68, 3);
            Button45.Name = "Button45";
            Button45.Size = new Size(64, 64);
            Button45.TabIndex = 297;
            Button45.Tag = "*";
            Button45.Text = "2";
            Button45.UseVisualStyleBackColor = false;
            // 
            // Button46
            // 
            Button46.Anchor = AnchorStyles.Top;
            Button46.BackColor = Color.DeepSkyBlue;
            Button46.FlatAppearance.BorderSize = 0;
            Button46.FlatStyle = FlatStyle.Flat;
            Button46.Font = new Font("Segoe UI", 14.25f);
            Button46.Location = new Point(133, 3);
            Button46.Name = "Button46";
            Button46.Size = new Size(64, 64);
            Button46.TabIndex = 298;
            Button46.Tag = "*";
            Button46.Text = "3";
            Button46.UseVisualStyleBackColor = false;
            // 
            // Button47
            // 
            Button47.Anchor = AnchorStyles.Top;
            Button47.BackColor = Color.DeepSkyBlue;
            Button47.FlatAppearance.BorderSize = 0;
            Button47.FlatStyle = FlatStyle.Flat;
            Button47.Font = new Font("Segoe UI", 14.25f);
            Button47.Location = new Point(198, 3);
            Button47.Name = "Button47";
            Button47.Size = new Size(64, 64);
            Button47.TabIndex = 299;
            Button47.Tag = "*";
            Button47.Text = "4";
            Button47.UseVisualStyleBackColor = false;
            // 
            // Button48
            // 
            Button48.Anchor = AnchorStyles.Top;
            Button48.BackColor = Color.DeepSkyBlue;
            Button48.FlatAppearance.BorderSize = 0;
            Button48.FlatStyle = FlatStyle.Flat;
            Button48.Font = new Font("Segoe UI", 14.25f);
            Button48.Location = new Point(263, 3);
            Button48.Name = "Button48";
            Button48.Size = new Size(64, 64);
            Button48.TabIndex = 300;
            Button48.Tag = "*";
            Button48.Text = "5";
            Button48.UseVisualStyleBackColor = false;
            // 
            // Button49
            // 
            Button49.Anchor = AnchorStyles.Top;
            Button49.BackColor = Color.DeepSkyBlue;
            Button49.FlatAppearance.BorderSize = 0;
            Button49.FlatStyle = FlatStyle.Flat;
            Button49.Font = new Font("Segoe UI", 14.25f);
            Button49.Location = new Point(523, 3);
            Button49.Name = "Button49";
            Button49.Size = new Size(64, 64);
            Button49.TabIndex = 306;
            Button49.Tag = "*";
            Button49.Text = "9";
            Button49.UseVisualStyleBackColor = false;
            // 
            // Button50
            // 
            Button50.Anchor = AnchorStyles.Top;
            Button50.BackColor = Color.DeepSkyBlue;
            Button50.FlatAppearance.BorderSize = 0;
            Button50.FlatStyle = FlatStyle.Flat;
            Button50.Font = new Font("Segoe UI", 14.25f);
            Button50.Location = new Point(328, 3);
            Button50.Name = "Button50";
            Button50.Size = new Size(64, 64);
            Button50.TabIndex = 301;
            Button50.Tag = "*";
            Button50.Text = "6";
            Button50.UseVisualStyleBackColor = false;
            // 
            // Button51
            // 
            Button51.Anchor = AnchorStyles.Top;
            Button51.BackColor = Color.DeepSkyBlue;
            Button51.FlatAppearance.BorderSize = 0;
            Button51.FlatStyle = FlatStyle.Flat;
            Button51.Font = new Font("Segoe UI", 14.25f);
            Button51.Location = new Point(588, 198);
            Button51.Name = "Button51";
            Button51.Size = new Size(64, 64);
            Button51.TabIndex = 305;
            Button51.Tag = "*";
            Button51.Text = ",";
            Button51.UseVisualStyleBackColor = false;
            // 
            // Button52
            // 
            Button52.Anchor = AnchorStyles.Top;
            Button52.BackColor = Color.DeepSkyBlue;
            Button52.FlatAppearance.BorderSize = 0;
            Button52.FlatStyle = FlatStyle.Flat;
            Button52.Font = new Font("Segoe UI", 14.25f);
            Button52.Location = new Point(393, 3);
            Button52.Name = "Button52";
            Button52.Size = new Size(64, 64);
            Button52.TabIndex = 302;
            Button52.Tag = "*";
            Button52.Text = "7";
            Button52.UseVisualStyleBackColor = false;
            // 
            // Button53
            // 
            Button53.Anchor = AnchorStyles.Top;
            Button53.BackColor = Color.DeepSkyBlue;
            Button53.FlatAppearance.BorderSize = 0;
            Button53.FlatStyle = FlatStyle.Flat;
            Button53.Font = new Font("Segoe UI", 14.25f);
            Button53.Location = new Point(588, 3);
            Button53.Name = "Button53";
            Button53.Size = new Size(64, 64);
            Button53.TabIndex = 304;
            Button53.Tag = "*";
            Button53.Text = "0";
            Button53.UseVisualStyleBackColor = false;
            // 
            // Button54
            // 
            Button54.Anchor = AnchorStyles.Top;
            Button54.BackColor = Color.DeepSkyBlue;
            Button54.FlatAppearance.BorderSize = 0;
            Button54.FlatStyle = FlatStyle.Flat;
            Button54.Font = new Font("Segoe UI", 14.25f);
            Button54.Location = new Point(458, 3);
            Button54.Name = "Button54";
            Button54.Size = new Size(64, 64);
            Button54.TabIndex = 303;
            Button54.Tag = "*";
            Button54.Text = "8";
            Button54.UseVisualStyleBackColor = false;
            // 
            // Button27
            // 
            Button27.Anchor = AnchorStyles.Top;
            Button27.BackColor = Color.DeepSkyBlue;
            Button27.FlatAppearance.BorderSize = 0;
            Button27.FlatStyle = FlatStyle.Flat;
            Button27.Font = new Font("Segoe UI", 14.25f);
            Button27.Location = new Point(263, 198);
            Button27.Name = "Button27";
            Button27.Size = new Size(64, 64);
            Button27.TabIndex = 290;
            Button27.Tag = "*";
            Button27.Text = "B";
            Button27.UseVisualStyleBackColor = false;
            // 
            // Button16
            // 
            Button16.Anchor = AnchorStyles.Top;
            Button16.BackColor = Color.DeepSkyBlue;
            Button16.FlatAppearance.BorderSize = 0;
            Button16.FlatStyle = FlatStyle.Flat;
            Button16.Font = new Font("Segoe UI", 14.25f);
            Button16.Location = new Point(328, 133);
            Button16.Name = "Button16";
            Button16.Size = new Size(64, 64);
            Button16.TabIndex = 281;
            Button16.Tag = "*";
            Button16.Text = "H";
            Button16.UseVisualStyleBackColor = false;
            // 
            // Button15
            // 
            Button15.Anchor = AnchorStyles.Top;
            Button15.BackColor = Color.DeepSkyBlue;
            Button15.FlatAppearance.BorderSize = 0;
            Button15.FlatStyle = FlatStyle.Flat;
            Button15.Font = new Font("Segoe UI", 14.25f);
            Button15.Location = new Point(393, 133);
            Button15.Name = "Button15";
            Button15.Size = new Size(64, 64);
            Button15.TabIndex = 282;
            Button15.Tag = "*";
            Button15.Text = "J";
            Button15.UseVisualStyleBackColor = false;
            // 
            // Button17
            // 
            Button17.Anchor = AnchorStyles.Top;
            Button17.BackColor = Color.DeepSkyBlue;
            Button17.FlatAppearance.BorderSize = 0;
            Button17.FlatStyle = FlatStyle.Flat;
            Button17.Font = new Font("Segoe UI", 14.25f);
            Button17.Location = new Point(263, 133);
            Button17.Name = "Button17";
            Button17.Size = new Size(64, 64);
            Button17.TabIndex = 280;
            Button17.Tag = "*";
            Button17.Text = "G";
            Button17.UseVisualStyleBackColor = false;
            // 
            // Button14
            // 
            Button14.Anchor = AnchorStyles.Top;
            Button14.BackColor = Color.DeepSkyBlue;
            Button14.FlatAppearance.BorderSize = 0;
            Button14.FlatStyle = FlatStyle.Flat;
            Button14.Font = new Font("Segoe UI", 14.25f);
            Button14.Location = new Point(458, 133);
            Button14.Name = "Button14";
            Button14.Size = new Size(64, 64);
            Button14.TabIndex = 283;
            Button14.Tag = "*";
            Button14.Text = "K";
            Button14.UseVisualStyleBackColor = false;
            // 
            // Button18
            // 
            Button18.Anchor = AnchorStyles.Top;
            Button18.BackColor = Color.DeepSkyBlue;
            Button18.FlatAppearance.BorderSize = 0;
            Button18.FlatStyle = FlatStyle.Flat;
            Button18.Font = new Font("Segoe UI", 14.25f);
            Button18.Location = new Point(198, 133);
            Button18.Name = "Button18";
            Button18.Size = new Size(64, 64);
            Button18.TabIndex = 279;
            Button18.Tag = "*";
            Button18.Text = "F";
            Button18.UseVisualStyleBackColor = false;
            // 
            // Button42
            // 
            Button42.Anchor = AnchorStyles.Top;
            Button42.BackColor = Color.DeepSkyBlue;
            Button42.FlatAppearance.BorderSize = 0;
            Button42.FlatStyle = FlatStyle.Flat;
            Button42.Font = new Font("Segoe UI", 14.25f);
            Button42.Location = new Point(523, 198);
            Button42.Name = "Button42";
            Button42.Size = new Size(64, 64);
            Button42.TabIndex = 295;
            Button42.Tag = "*";
            Button42.Text = ".";
            Button42.UseVisualStyleBackColor = false;
            // 
            // Button2
            // 
            Button2.Anchor = AnchorStyles.Top;
            Button2.BackColor = Color.DeepSkyBlue;
            Button2.FlatAppearance.BorderSize = 0;
            Button2.FlatStyle = FlatStyle.Flat;
            Button2.Font = new Font("Segoe UI", 14.25f);
            Button2.Location = new Point(523, 133);
            Button2.Name = "Button2";
            Button2.Size = new Size(64, 64);
            Button2.TabIndex = 284;
            Button2.Tag = "*";
            Button2.Text = "L";
            Button2.UseVisualStyleBackColor = false;
            // 
            // Button41
            // 
            Button41.Anchor = AnchorStyles.Top;
            Button41.BackColor = Color.DeepSkyBlue;
            Button41.FlatAppearance.BorderSize = 0;
            Button41.FlatStyle = FlatStyle.Flat;
            Button41.Font = new Font("Segoe UI", 14.25f);
            Button41.Location = new Point(458, 198);
            Button41.Name = "Button41";
            Button41.Size = new Size(64, 64);
            Button41.TabIndex = 294;
            Button41.Tag = "*";
            Button41.Text = "_";
            Button41.UseVisualStyleBackColor = false;
            // 
            // Button19
            // 
            Button19.Anchor = AnchorStyles.Top;
            Button19.BackColor = Color.DeepSkyBlue;
            Button19.FlatAppearance.BorderSize = 0;
            Button19.FlatStyle = FlatStyle.Flat;
            Button19.Font = new Font("Segoe UI", 14.25f);
            Button19.Location = new Point(133, 133);
            Button19.Name = "Button19";
            Button19.Size = new Size(64, 64);
            Button19.TabIndex = 278;
            Button19.Tag = "*";
            Button19.Text = "D";
            Button19.UseVisualStyleBackColor = false;
            // 
            // Button20
            // 
            Button20.Anchor = AnchorStyles.Top;
            Button20.BackColor = Color.DeepSkyBlue;
            Button20.FlatAppearance.BorderSize = 0;
            Button20.FlatStyle = FlatStyle.Flat;
            Button20.Font = new Font("Segoe UI", 14.25f);
            Button20.Location = new Point(3, 68);
            Button20.Name = "Button20";
            Button20.Size = new Size(64, 64);
            Button20.TabIndex = 265;
            Button20.Tag = "*";
            Button20.Text = "A";
            Button20.UseVisualStyleBackColor = false;
            // 
            // Button21
            // 
            Button21.Anchor = AnchorStyles.Top;
            Button21.BackColor = Color.DeepSkyBlue;
            Button21.FlatAppearance.BorderSize = 0;
            Button21.FlatStyle = FlatStyle.Flat;
            Button21.Font = new Font("Segoe UI", 14.25f);
            Button21.Location = new Point(588, 133);
            Button21.Name = "Button21";
            Button21.Size = new Size(64, 64);
            Button21.TabIndex = 285;
            Button21.Tag = "*";
            Button21.Text = "M";
            Button21.UseVisualStyleBackColor = false;
            // 
            // Button22
            // 
            Button22.Anchor = AnchorStyles.Top;
            Button22.BackColor = Color.DeepSkyBlue;
            Button22.FlatAppearance.BorderSize = 0;
            Button22.FlatStyle = FlatStyle.Flat;
            Button22.Font = new Font("Segoe UI", 14.25f);
            Button22.Location = new Point(68, 68);
            Button22.Name = "Button22";
            Button22.Size = new Size(64, 64);
            Button22.TabIndex = 266;
            Button22.Tag = "*";
            Button22.Text = "Z";
            Button22.UseVisualStyleBackColor = false;
            // 
            // Button23
            // 
            Button23.Anchor = AnchorStyles.Top;
            Button23.BackColor = Color.DeepSkyBlue;
            Button23.FlatAppearance.BorderSize = 0;
            Button23.FlatStyle = FlatStyle.Flat;
            Button23.Font = new Font("Segoe UI", 14.25f);
            Button23.Location = new Point(68, 133);
            Button23.Name = "Button23";
            Button23.Size = new Size(64, 64);
            Button23.TabIndex = 277;
            Button23.Tag = "*";
            Button23.Text = "S";
            Button23.UseVisualStyleBackColor = false;
            // 
            // Button24
            // 
            Button24.Anchor = AnchorStyles.Top;
            Button24.BackColor = Color.DeepSkyBlue;
            Button24.FlatAppearance.BorderSize = 0;
            Button24.FlatStyle = FlatStyle.Flat;
            Button24.Font = new Font("Segoe UI", 14.25f);
            Button24.Location = new Point(133, 68);
            Button24.Name = "Button24";
            Button24.Size = new Size(64, 64);
            Button24.TabIndex = 267;
            Button24.Tag = "*";
            Button24.Text = "E";
            Button24.UseVisualStyleBackColor = false;
            // 
            // Button31
            // 
            Button31.Anchor = AnchorStyles.Top;
            Button31.BackColor = Color.DeepSkyBlue;
            Button31.FlatAppearance.BorderSize = 0;
            Button31.FlatStyle = FlatStyle.Flat;
            Button31.Font = new Font("Segoe UI", 14.25f);
            Button31.Location = new Point(3, 198);
            Button31.Name = "Button31";
            Button31.Size = new Size(64, 64);
            Button31.TabIndex = 286;
            Button31.Tag = "*";
            Button31.Text = "W";
            Button31.UseVisualStyleBackColor = false;
            // 
            // Button25
            // 
            Button25.Anchor = AnchorStyles.Top;
            Button25.BackColor = Color.DeepSkyBlue;
            Button25.FlatAppearance.BorderSize = 0;
            Button25.FlatStyle = FlatStyle.Flat;
            Button25.Font = new Font("Segoe UI", 14.25f);
            Button25.Location = new Point(198, 68);
            Button25.Name = "Button25";
            Button25.Size = new Size(64, 64);
            Button25.TabIndex = 268;
            Button25.Tag = "*";
            Button25.Text = "R";
            Button25.UseVisualStyleBackColor = false;
            // 
            // Button26
            // 
            Button26.Anchor = AnchorStyles.Top;
            Button26.BackColor = Color.DeepSkyBlue;
            Button26.FlatAppearance.BorderSize = 0;
            Button26.FlatStyle = FlatStyle.Flat;
            Button26.Font = new Font("Segoe UI", 14.25f);
            Button26.Location = new Point(3, 133);
            Button26.Name = "Button26";
            Button26.Size = new Size(64, 64);
            Button26.TabIndex = 276;
            Button26.Tag = "*";
            Button26.Text = "Q";
            Button26.UseVisualStyleBackColor = false;
            // 
            // Button28
            // 
            Button28.Anchor = AnchorStyles.Top;
            Button28.BackColor = Color.DeepSkyBlue;
            Button28.FlatAppearance.BorderSize = 0;
            Button28.FlatStyle = FlatStyle.Flat;
            Button28.Font = new Font("Segoe UI", 14.25f);
            Button28.Location = new Point(263, 68);
            Button28.Name = "Button28";
            Button28.Size = new Size(64, 64);
            Button28.TabIndex = 269;
            Button28.Tag = "*";
            Button28.Text = "T";
            Button28.UseVisualStyleBackColor = false;
            // 
            // Button30
            // 
            Button30.Anchor = AnchorStyles.Top;
            Button30.BackColor = Color.DeepSkyBlue;
            Button30.FlatAppearance.BorderSize = 0;
            Button30.FlatStyle = FlatStyle.Flat;
            Button30.Font = new Font("Segoe UI", 14.25f);
            Button30.Location = new Point(68, 198);
            Button30.Name = "Button30";
            Button30.Size = new Size(64, 64);
            Button30.TabIndex = 287;
            Button30.Tag = "*";
            Button30.Text = "X";
            Button30.UseVisualStyleBackColor = false;
            // 
            // Button29
            // 
            Button29.Anchor = AnchorStyles.Top;
            Button29.BackColor = Color.DeepSkyBlue;
            Button29.FlatAppearance.BorderSize = 0;
            Button29.FlatStyle = FlatStyle.Flat;
            Button29.Font = new Font("Segoe UI", 14.25f);
            Button29.Location = new Point(523, 68);
            Button29.Name = "Button29";
            Button29.Size = new Size(64, 64);
            Button29.TabIndex = 293;
            Button29.Tag = "*";
            Button29.Text = "O";
            Button29.UseVisualStyleBackColor = false;
            // 
            // Button32
            // 
            Button32.Anchor = AnchorStyles.Top;
            Button32.BackColor = Color.DeepSkyBlue;
            Button32.FlatAppearance.BorderSize = 0;
            Button32.FlatStyle = FlatStyle.Flat;
            Button32.Font = new Font("Segoe UI", 14.25f);
            Button32.Location = new Point(3, 263);
            Button32.Name = "Button32";
            Button32.Size = new Size(584, 57);
            Button32.TabIndex = 275;
            Button32.Tag = "*";
            Button32.Text = " ";
            Button32.UseVisualStyleBackColor = false;
            // 
            // Button33
            // 
            Button33.Anchor = AnchorStyles.Top;
            Button33.BackColor = Color.DeepSkyBlue;
            Button33.FlatAppearance.BorderSize = 0;
            Button33.FlatStyle = FlatStyle.Flat;
            Button33.Font = new Font("Segoe UI", 14.25f);
            Button33.Location = new Point(328, 68);
            Button33.Name = "Button33";
            Button33.Size = new Size(64, 64);
            Button33.TabIndex = 270;
            Button33.Tag = "*";
            Button33.Text = "Y";
            Button33.UseVisualStyleBackColor = false;
            // 
            // Button34
            // 
            Button34.Anchor = AnchorStyles.Top;
            Button34.BackColor = Color.DeepSkyBlue;
            Button34.FlatAppearance.BorderSize = 0;
            Button34.FlatStyle = FlatStyle.Flat;
            Button34.Font = new Font("Segoe UI", 14.25f);
            Button34.Location = new Point(133, 198);
            Button34.Name = "Button34";
            Button34.Size = new Size(64, 64);
            Button34.TabIndex = 288;
            Button34.Tag = "*";
            Button34.Text = "C";
            Button34.UseVisualStyleBackColor = false;
            // 
            // Button35
            // 
            Button35.Anchor = AnchorStyles.Top;
            Button35.BackColor = Color.DeepSkyBlue;
            Button35.FlatAppearance.BorderSize = 0;
            Button35.FlatStyle = FlatStyle.Flat;
            Button35.Font = new Font("Segoe UI", 14.25f);
            Button35.Location = new Point(393, 198);
            Button35.Name = "Button35";
            Button35.Size = new Size(64, 64);
            Button35.TabIndex = 292;
            Button35.Tag = "*";
            Button35.Text = "-";
            Button35.UseVisualStyleBackColor = false;
            // 
            // Button36
            // 
            Button36.Anchor = AnchorStyles.Top;
            Button36.BackColor = Color.DeepSkyBlue;
            Button36.BackgroundImage = Resources.Clean;
            Button36.BackgroundImageLayout = ImageLayout.Stretch;
            Button36.FlatAppearance.BorderSize = 0;
            Button36.FlatStyle = FlatStyle.Flat;
            Button36.Font = new Font("Segoe UI", 14.25f);
            Button36.Location = new Point(588, 263);
            Button36.Name = "Button36";
            Button36.Size = new Size(64, 57);
            Button36.TabIndex = 274;
            Button36.Tag = "*";
            Button36.UseVisualStyleBackColor = false;
            // 
            // Button37
            // 
            Button37.Anchor = AnchorStyles.Top;
            Button37.BackColor = Color.DeepSkyBlue;
            Button37.FlatAppearance.BorderSize = 0;
            Button37.FlatStyle = FlatStyle.Flat;
            Button37.Font = new Font("Segoe UI", 14.25f);
            Button37.Location = new Point(393, 68);
            Button37.Name = "Button37";
            Button37.Size = new Size(64, 64);
            Button37.TabIndex = 271;
            Button37.Tag = "*";
            Button37.Text = "U";
            Button37.UseVisualStyleBackColor = false;
            // 
            // Button38
            // 
            Button38.Anchor = AnchorStyles.Top;
            Button38.BackColor = Color.DeepSkyBlue;
            Button38.FlatAppearance.BorderSize = 0;
            Button38.FlatStyle = FlatStyle.Flat;
            Button38.Font = new Font("Segoe UI", 14.25f);
            Button38.Location = new Point(198, 198);
            Button38.Name = "Button38";
            Button38.Size = new Size(64, 64);
            Button38.TabIndex = 289;
            Button38.Tag = "*";
            Button38.Text = "V";
            Button38.UseVisualStyleBackColor = false;
            // 
            // Button39
            // 
            Button39.Anchor = AnchorStyles.Top;
            Button39.BackColor = Color.DeepSkyBlue;
            Button39.FlatAppearance.BorderSize = 0;
            Button39.FlatStyle = FlatStyle.Flat;
            Button39.Font = new Font("Segoe UI", 14.25f);
            Button39.Location = new Point(328, 198);
            Button39.Name = "Button39";
            Button39.Size = new Size(64, 64);
            Button39.TabIndex = 291;
            Button39.Tag = "*";
            Button39.Text = "N";
            Button39.UseVisualStyleBackColor = false;
            // 
            // Button40
            // 
            Button40.Anchor = AnchorStyles.Top;
            Button40.BackColor = Color.DeepSkyBlue;
            Button40.FlatAppearance.BorderSize = 0;
            Button40.FlatStyle = FlatStyle.Flat;
            Button40.Font = new Font("Segoe UI", 14.25f);
            Button40.Location = new Point(588, 68);
            Button40.Name = "Button40";
            Button40.Size = new Size(64, 64);
            Button40.TabIndex = 273;
            Button40.Tag = "*";
            Button40.Text = "P";
            Button40.UseVisualStyleBackColor = false;
            // 
            // Button43
            // 
            Button43.Anchor = AnchorStyles.Top;
            Button43.BackColor = Color.DeepSkyBlue;
            Button43.FlatAppearance.BorderSize = 0;
            Button43.FlatStyle = FlatStyle.Flat;
            Button43.Font = new Font("Segoe UI", 14.25f);
            Button43.Location = new Point(458, 68);
            Button43.Name = "Button43";
            Button43.Size = new Size(64, 64);
            Button43.TabIndex = 272;
            Button43.Tag = "*";
            Button43.Text = "I";
            Button43.UseVisualStyleBackColor = false;
            // 
            // KeyBoardPanel
            // 
            KeyBoardPanel.AutoSize = true;
            KeyBoardPanel.BackColor = Color.Transparent;
            KeyBoardPanel.Controls.Add(KeyboardLabel);
            KeyBoardPanel.Controls.Add(txtNote);
            KeyBoardPanel.Controls.Add(Panel1);
            KeyBoardPanel.Dock = DockStyle.Fill;
            KeyBoardPanel.Location = new Point(159, 3);
            KeyBoardPanel.Name = "KeyBoardPanel";
            KeyBoardPanel.Size = new Size(659, 399);
            KeyBoardPanel.TabIndex = 267;
            KeyBoardPanel.Visible = false;
            // 
            // KeyboardLabel
            // 
            KeyboardLabel.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            KeyboardLabel.BackColor = Color.Transparent;
            KeyboardLabel.Font = new Font("Segoe UI", 18f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            KeyboardLabel.ForeColor = Color.White;
            KeyboardLabel.Location = new Point(6, 3);
            KeyboardLabel.Margin = new Padding(0);
            KeyboardLabel.Name = "KeyboardLabel";
            KeyboardLabel.Size = new Size(645, 34);
            KeyboardLabel.TabIndex = 308;
            KeyboardLabel.Text = "lblAnnouncement";
            KeyboardLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtNote
            // 
            txtNote.Anchor = AnchorStyles.Top;
            txtNote.BackColor = Color.White;
            txtNote.BorderStyle = BorderStyle.None;
            txtNote.Font = new Font("Segoe UI", 18f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            txtNote.ForeColor = Color.Black;
            txtNote.Location = new Point(9, 42);
            txtNote.MaxLength = 200;
            txtNote.Name = "txtNote";
            txtNote.Size = new Size(645, 32);
            txtNote.TabIndex = 307;
            // 
            // Panel1
            // 
            Panel1.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            Panel1.Controls.Add(Button44);
            Panel1.Controls.Add(Button20);
            Panel1.Controls.Add(Button19);
            Panel1.Controls.Add(Button21);
            Panel1.Controls.Add(Button24);
            Panel1.Controls.Add(Button41);
            Panel1.Controls.Add(Button45);
            Panel1.Controls.Add(Button22);
            Panel1.Controls.Add(Button43);
            Panel1.Controls.Add(Button2);
            Panel1.Controls.Add(Button46);
            Panel1.Controls.Add(Button23);
            Panel1.Controls.Add(Button40);
            Panel1.Controls.Add(Button42);
            Panel1.Controls.Add(Button47);
            Panel1.Controls.Add(Button31);
            Panel1.Controls.Add(Button39);
            Panel1.Controls.Add(Button18);
            Panel1.Controls.Add(Button48);
            Panel1.Controls.Add(Button25);
            Panel1.Controls.Add(Button38);
            Panel1.Controls.Add(Button14);
            Panel1.Controls.Add(Button49);
            Panel1.Controls.Add(Button26);
            Panel1.Controls.Add(Button37);
            Panel1.Controls.Add(Button17);
            Panel1.Controls.Add(Button50);
            Panel1.Controls.Add(Button28);
            Panel1.Controls.Add(Button36);
            Panel1.Controls.Add(Button15);
            Panel1.Controls.Add(Button51);
            Panel1.Controls.Add(Button30);
            Panel1.Controls.Add(Button35);
            Panel1.Controls.Add(Button16);
            Panel1.Controls.Add(Button52);
            Panel1.Controls.Add(Button29);
            Panel1.Controls.Add(Button34);
            Panel1.Controls.Add(Button27);
            Panel1.Controls.Add(Button53);
            Panel1.Controls.Add(Button32);
            Panel1.Controls.Add(Button33);
            Panel1.Controls.Add(Button54);
            Panel1.Location = new Point(4, 78);
            Panel1.Name = "Panel1";
            Panel1.Size = new Size(652, 318);
            Panel1.TabIndex = 269;
            // 
            // NumKeyboard
            // 
            NumKeyboard.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            NumKeyboard.ColumnCount = 3;
            NumKeyboard.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333f));
            NumKeyboard.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334f));
            NumKeyboard.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334f));
            NumKeyboard.Controls.Add(btnSeparator, 2, 3);
            NumKeyboard.Controls.Add(Button3, 0, 0);
            NumKeyboard.Controls.Add(Button12, 1, 3);
            NumKeyboard.Controls.Add(btnMinus, 0, 3);
            NumKeyboard.Controls.Add(Button10, 1, 2);
            NumKeyboard.Controls.Add(Button4, 1, 0);
            NumKeyboard.Controls.Add(Button9, 2, 2);
            NumKeyboard.Controls.Add(Button7, 1, 1);
            NumKeyboard.Controls.Add(Button5, 2, 0);
            NumKeyboard.Controls.Add(Button11, 0, 2);
            NumKeyboard.Controls.Add(Button8, 2, 1);
            NumKeyboard.Controls.Add(Button6, 0, 1);
            NumKeyboard.Dock = DockStyle.Fill;
            NumKeyboard.Location = new Point(824, 408);
            NumKeyboard.Name = "NumKeyboard";
            NumKeyboard.RowCount = 4;
            NumKeyboard.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
            NumKeyboard.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
            NumKeyboard.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
            NumKeyboard.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
            NumKeyboard.Size = new Size(150, 191);
            NumKeyboard.TabIndex = 268;
            NumKeyboard.Visible = false;
            // 
            // TableLayoutPanel1
            // 
            TableLayoutPanel1.AutoSize = true;
            TableLayoutPanel1.ColumnCount = 3;
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            TableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            TableLayoutPanel1.Controls.Add(KeyBoardPanel, 1, 0);
            TableLayoutPanel1.Controls.Add(NumKeyboard, 2, 1);
            TableLayoutPanel1.Controls.Add(PictureTop, 2, 0);
            TableLayoutPanel1.Dock = DockStyle.Fill;
            TableLayoutPanel1.Location = new Point(0, 75);
            TableLayoutPanel1.Margin = new Padding(25);
            TableLayoutPanel1.Name = "TableLayoutPanel1";
            TableLayoutPanel1.RowCount = 2;
            TableLayoutPanel1.RowStyles.Add(new RowStyle());
            TableLayoutPanel1.RowStyles.Add(new RowStyle());
            TableLayoutPanel1.Size = new Size(977, 601);
            TableLayoutPanel1.TabIndex = 269;
            // 
            // BasePopForm
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Gray;
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(977, 751);
            Controls.Add(TableLayoutPanel1);
            Controls.Add(TopToolstrip);
            Controls.Add(BottomToolstrip);
            FormBorderStyle = FormBorderStyle.None;
            Name = "BasePopForm";
            Opacity = 0.98d;
            StartPosition = FormStartPosition.CenterParent;
            Text = "BasePopForm";
            WindowState = FormWindowState.Maximized;
            TopToolstrip.ResumeLayout(false);
            TopToolstrip.PerformLayout();
            BottomToolstrip.ResumeLayout(false);
            BottomToolstrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)PictureTop).EndInit();
            KeyBoardPanel.ResumeLayout(false);
            KeyBoardPanel.PerformLayout();
            Panel1.ResumeLayout(false);
            NumKeyboard.ResumeLayout(false);
            TableLayoutPanel1.ResumeLayout(false);
            TableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Plain auto-properties like this one carry no handlers. The Synchronized setter locks on
        /// the form instance while the reference is replaced.
        /// </summary>
        internal virtual ToolStrip TopToolstrip { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripLabel ToolStripHeader { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Setting btnClose unhooks both MouseDown handlers from the previous button and hooks them
        /// to the new one, so closing works from whichever button was assigned last.
        /// </summary>
        internal virtual ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The lambda casts the mouse arguments to EventArgs. That makes overload
                // resolution pick the EventArgs btnCancel_Click, which sets Cancel and closes the
                // form.
                var handler = new MouseEventHandler((s, ev) => btnCancel_Click(s, (EventArgs)ev));
                // This binds to the MouseEventArgs overload of btnCancel_Click as the exact match,
                // and that overload does nothing. A press therefore runs the lambda (cancel and
                // close) and then this empty handler.
                var handler1 = new MouseEventHandler(btnCancel_Click);
                if (_btnClose != null)
                {
                    _btnClose.MouseDown -= handler;
                    _btnClose.MouseDown -= handler1;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.MouseDown += handler;
                    _btnClose.MouseDown += handler1;
                }
            }
        }

        internal virtual ToolStrip BottomToolstrip { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// btnOK acts on MouseDown rather than Click, so the dialog ends as soon as the button is
        /// pressed.
        /// </summary>
        internal virtual ToolStripButton btnOK
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnOK;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // btnOK_Click takes EventArgs but fits a MouseEventHandler through delegate
                // parameter contravariance. The numeric keys and btnClear use the same pattern.
                var handler = new MouseEventHandler(btnOK_Click);
                if (_btnOK != null)
                {
                    _btnOK.MouseDown -= handler;
                }

                _btnOK = value;
                if (_btnOK != null)
                {
                    _btnOK.MouseDown += handler;
                }
            }
        }

        internal virtual ToolStripButton btnBill { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripButton btnRemove { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripButton ToolStripButtonLeft3 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripButton ToolStripButtonLeft4 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripButton ToolStripButtonLeft5 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripSeparator ToolStripSeparator1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripLabel ToolStripLabel1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// Text changes in the numeric entry box go to ToolStripTextBox1_TextChanged, an empty
        /// virtual hook that derived forms can override to react to each keypad press.
        /// </summary>
        internal virtual ToolStripTextBox ToolStripTextBox1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _ToolStripTextBox1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new EventHandler(ToolStripTextBox1_TextChanged);
                if (_ToolStripTextBox1 != null)
                {
                    _ToolStripTextBox1.TextChanged -= handler;
                }

                _ToolStripTextBox1 = value;
                if (_ToolStripTextBox1 != null)
                {
                    _ToolStripTextBox1.TextChanged += handler;
                }
            }
        }

        /// <summary>
        /// btnClear fires on MouseDown. It empties the numeric entry box and gives focus back to
        /// it.
        /// </summary>
        internal virtual ToolStripButton btnClear
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnClear;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(btnClear_Click);
                if (_btnClear != null)
                {
                    _btnClear.MouseDown -= handler;
                }

                _btnClear = value;
                if (_btnClear != null)
                {
                    _btnClear.MouseDown += handler;
                }
            }
        }

        /// <summary>
        /// Each numeric-keypad property follows this pattern: the setter moves a MouseDown handler
        /// that appends one character to ToolStripTextBox1. The names don't follow the digits:
        /// Button3 to Button8 give 1 to 6, Button11 gives 7, Button10 gives 8, Button9 gives 9 and
        /// Button12 gives 0.
        /// </summary>
        internal virtual Button Button10
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button10;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button10_Click);
                if (_Button10 != null)
                {
                    _Button10.MouseDown -= handler;
                }

                _Button10 = value;
                if (_Button10 != null)
                {
                    _Button10.MouseDown += handler;
                }
            }
        }

        /// <summary>
        /// btnMinus toggles a leading minus sign on the numeric entry.
        /// </summary>
        internal virtual Button btnMinus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnMinus;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(btnMinus_Click);
                if (_btnMinus != null)
                {
                    _btnMinus.MouseDown -= handler;
                }

                _btnMinus = value;
                if (_btnMinus != null)
                {
                    _btnMinus.MouseDown += handler;
                }
            }
        }

        /// <summary>
        /// btnSeparator adds the culture's decimal separator, at most once.
        /// </summary>
        internal virtual Button btnSeparator
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSeparator;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(btnSeparator_Click);
                if (_btnSeparator != null)
                {
                    _btnSeparator.MouseDown -= handler;
                }

                _btnSeparator = value;
                if (_btnSeparator != null)
                {
                    _btnSeparator.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button8
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button8;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button8_Click);
                if (_Button8 != null)
                {
                    _Button8.MouseDown -= handler;
                }

                _Button8 = value;
                if (_Button8 != null)
                {
                    _Button8.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button4
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button4;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button4_Click);
                if (_Button4 != null)
                {
                    _Button4.MouseDown -= handler;
                }

                _Button4 = value;
                if (_Button4 != null)
                {
                    _Button4.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button3
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button3_Click);
                if (_Button3 != null)
                {
                    _Button3.MouseDown -= handler;
                }

                _Button3 = value;
                if (_Button3 != null)
                {
                    _Button3.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button9
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button9;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button9_Click);
                if (_Button9 != null)
                {
                    _Button9.MouseDown -= handler;
                }

                _Button9 = value;
                if (_Button9 != null)
                {
                    _Button9.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button11
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button11;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button11_Click);
                if (_Button11 != null)
                {
                    _Button11.MouseDown -= handler;
                }

                _Button11 = value;
                if (_Button11 != null)
                {
                    _Button11.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button6
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button6;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button6_Click);
                if (_Button6 != null)
                {
                    _Button6.MouseDown -= handler;
                }

                _Button6 = value;
                if (_Button6 != null)
                {
                    _Button6.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button12
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button12;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button12_Click);
                if (_Button12 != null)
                {
                    _Button12.MouseDown -= handler;
                }

                _Button12 = value;
                if (_Button12 != null)
                {
                    _Button12.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button5
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button5;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button5_Click);
                if (_Button5 != null)
                {
                    _Button5.MouseDown -= handler;
                }

                _Button5 = value;
                if (_Button5 != null)
                {
                    _Button5.MouseDown += handler;
                }
            }
        }

        internal virtual Button Button7
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Button7;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new MouseEventHandler(Button7_Click);
                if (_Button7 != null)
                {
                    _Button7.MouseDown -= handler;
                }

                _Button7 = value;
                if (_Button7 != null)
                {
                    _Button7.MouseDown += handler;
                }
            }
        }

        internal virtual ToolStripSeparator ToolStripSeparatorleft1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripSeparator ToolStripSeparatorleft2 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripSeparator ToolStripSeparatorleft3 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripSeparator ToolStripSeparatorleft4 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        /// <summary>
        /// PictureTop starts hidden. BasePopForm_Load still pins it 10 pixels from the form's right
        /// edge.
        /// </summary>
        internal virtual PictureBox PictureTop { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        /// <summary>
        /// These are the letter, digit and punctuation keys of the on-screen keyboard. They get no
        /// handler here because Keyboard_Load hooks each Button in Panel1 to Button_Click at load
        /// time.
        /// </summary>
        internal virtual Button Button44 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button45 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button46 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button47 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button48 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button49 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button50 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button51 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button52 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button53 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button54 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button27 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button16 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button15 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button17 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button14 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button18 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button42 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button2 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button41 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button19 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button20 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button21 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button22 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button23 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button24 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button31 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button25 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button26 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button28 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button30 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button29 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button32 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button33 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button34 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button35 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        /// <summary>
        /// Button36 has no text, which Button_Click treats as backspace. Button32, whose text is a
        /// single space, types a space.
        /// </summary>
        internal virtual Button Button36 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button37 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button38 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button39 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button40 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual Button Button43 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        /// <summary>
        /// Holds the keyboard label, txtNote and Panel1. It starts hidden, and SetButtons changes
        /// only Panel1, never this panel.
        /// </summary>
        internal virtual Panel KeyBoardPanel { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// txtNote forwards TextChanged to txtNote_TextChanged, an empty virtual hook. Text added
        /// by the on-screen keys also raises it.
        /// </summary>
        internal virtual TextBox txtNote
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtNote;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new EventHandler(txtNote_TextChanged);
                if (_txtNote != null)
                {
                    _txtNote.TextChanged -= handler;
                }

                _txtNote = value;
                if (_txtNote != null)
                {
                    _txtNote.TextChanged += handler;
                }
            }
        }

        internal virtual Label KeyboardLabel { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripSeparator ToolStripSeparatorRight1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual ToolStripButton BtnSearchID { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        /// <summary>
        /// NumKeyboard holds the twelve keypad buttons and starts hidden. BasePopForm_Load places
        /// it 10 pixels from the right and 100 above the bottom.
        /// </summary>
        internal virtual TableLayoutPanel NumKeyboard { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }
        internal virtual TableLayoutPanel TableLayoutPanel1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// The keyboard toggle is wired to Click, unlike the other buttons here, so it acts on
        /// release rather than on press.
        /// </summary>
        internal virtual ToolStripButton ToolStripButton1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]

            get
            {
                return _ToolStripButton1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var handler = new EventHandler(ToolStripButton1_Click);
                if (_ToolStripButton1 != null)
                {
                    _ToolStripButton1.Click -= handler;
                }

                _ToolStripButton1 = value;
                if (_ToolStripButton1 != null)
                {
                    _ToolStripButton1.Click += handler;
                }
            }
        }

        internal virtual Panel Panel1 { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// The Load handlers are added before InitializeComponent but fire later, in subscription
        /// order. So Keyboard_Load runs before BasePopForm_Load, and both see the created controls.
        /// </summary>
        public BasePopForm() : base()
        {
            Load += Keyboard_Load;
            Load += BasePopForm_Load;
            InitializeComponent();
        }

        /// <summary>
        /// Each digit handler appends to the current text with no length limit. Example: the text
        /// is 12, Button5 is pressed, and the text becomes 123.
        /// </summary>
        internal virtual void Button3_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "1";
        }

        internal virtual void Button4_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "2";
        }

        internal virtual void Button5_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "3";
        }

        internal virtual void Button6_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "4";
        }

        internal virtual void Button7_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "5";
        }

        internal virtual void Button8_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "6";
        }

        internal virtual void Button11_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "7";
        }

        internal virtual void Button10_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "8";
        }

        internal virtual void Button9_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Text = ToolStripTextBox1.Text + "9";
        }

        /// <summary>
        /// Zero is appended unless the text is exactly 0, so 0 never becomes 00. An empty box
        /// becomes 0, and 10 becomes 100.
        /// </summary>
        internal virtual void Button12_Click(object sender, EventArgs e)
        {
            if (ToolStripTextBox1.Text != "0")
                ToolStripTextBox1.Text = ToolStripTextBox1.Text + "0";
        }

        internal virtual void btnSeparator_Click(object sender, EventArgs e)
        {
            // Formats 0.5 with the current culture and takes the second character, which is the
            // decimal separator. 0,5 gives a comma and 0.5 gives a dot, while the key is labelled
            // with a comma either way.
            string separator = (0.5).ToString().Substring(1, 1);
            // A second separator is ignored, so 1,5 stays 1,5.
            if (ToolStripTextBox1.Text.Contains(separator))
                return;

            // An empty box gets a leading zero, so pressing the key there yields 0 followed by the
            // separator rather than a bare separator.
            if (ToolStripTextBox1.Text == string.Empty)
                ToolStripTextBox1.Text = "0" + separator;
            else
                ToolStripTextBox1.Text = ToolStripTextBox1.Text + separator;
        }

        internal virtual void btnMinus_Click(object sender, EventArgs e)
        {
            // Toggles the sign: 12 becomes -12 and back to 12. An empty box becomes a lone minus.
            if (ToolStripTextBox1.Text.StartsWith("-"))
                ToolStripTextBox1.Text = ToolStripTextBox1.Text.Substring(1);
            else
                ToolStripTextBox1.Text = "-" + ToolStripTextBox1.Text;
        }

        /// <summary>
        /// Hooks each Button directly inside Panel1 to Button_Click, then applies the shared
        /// keyboard visibility. Load normally fires once per form, giving one Click handler per
        /// key.
        /// </summary>
        private void Keyboard_Load(object sender, EventArgs e)
        {
            // Without a ConnectedUser the keys are not hooked and SetButtons is skipped, so Panel1
            // keeps its designer visibility and the on-screen keys type nothing.
            if (ConnectedUser is null)
                return;

            foreach (Control ctr in Panel1.Controls)
            {
                if (ctr is Button)
                {
                    var btn = (Button)ctr;
                    btn.Click += Button_Click;
                }
            }

            SetButtons();
        }

        /// <summary>
        /// Types into txtNote from the on-screen keyboard. A key with text appends that text, and a
        /// key with empty text deletes the last character.
        /// </summary>
        private void Button_Click(object sender, EventArgs e)
        {
            var button = (Button)(sender);
            string keyValue = button.Text;

            if (keyValue.Length > 0)
            {
                // Caps on-screen typing at 50 characters. txtNote.MaxLength of 200 limits only
                // typing from a real keyboard, because it does not apply to text set in code. At
                // 49 characters one more key is accepted; at 50 it is dropped.
                if (txtNote.Text.Length < 50)
                    txtNote.Text = txtNote.Text + keyValue;
            }
            else
            {
                // Backspace on an empty box is ignored, so Substring is never called with a
                // negative length.
                if (txtNote.Text.Length > 0)
                    txtNote.Text = txtNote.Text.Substring(0, txtNote.Text.Length - 1);
            }

            // Stamps the current time on the Main form for each on-screen key press, even when the
            // text did not change because of the cap or an empty backspace.
            My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
        }

        /// <summary>
        /// Ends the dialog with Cancel. The close button reaches it through the lambda in its
        /// setter.
        /// </summary>
        internal virtual void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Ends the dialog with OK. It is virtual, so derived forms can override what happens
        /// before closing.
        /// </summary>
        internal virtual void btnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Empties the numeric entry. When there was text this raises TextChanged, so
        /// ToolStripTextBox1_TextChanged runs.
        /// </summary>
        internal virtual void btnClear_Click(object sender, EventArgs e)
        {
            ToolStripTextBox1.Clear();
            ToolStripTextBox1.Focus();
        }

        /// <summary>
        /// Chooses the screen, maximizes, sets the button captions and positions the keypad,
        /// keyboard and picture. It is skipped entirely when no user is connected.
        /// </summary>
        private void BasePopForm_Load(object sender, EventArgs e)
        {
            if (My.MyProject.Application.ConnectedUser is null)
            {
                return;
            }

            // With more than one screen the form is restored and moved to the X of the screen that
            // shows Main, so the maximize below happens on that screen.
            var _Screens = Screen.AllScreens;
            if (_Screens.Length > 1)
            {
                WindowState = FormWindowState.Normal;
                Left = Screen.FromControl(My.MyProject.Forms.Main).Bounds.X;
            }

            // Maximizes unless the form is already maximized or its Name is EditTableItemsForm in
            // any letter case. The & evaluates both sides. On a single screen the designer has
            // already maximized the form, so nothing changes; with several screens a form of that
            // name stays restored on Main's screen.
            if ((WindowState != FormWindowState.Maximized) & Name.ToUpper() != "EDITTABLEITEMSFORM")
                WindowState = FormWindowState.Maximized;
            btnOK.Text = "OK";
            // The close caption comes from the application's Translate lookup under the key
            // btnClose, while OK stays fixed.
            btnClose.Text = My.MyProject.Application.Translate("btnClose");
            PictureTop.Left = Width - PictureTop.Width - 10;
            // Puts the keypad's bottom 100 pixels above the form's bottom. With Height 1080 and
            // keypad height 191, Top is 789.
            NumKeyboard.Top = Height - NumKeyboard.Height - 100;
            NumKeyboard.Left = Width - NumKeyboard.Width - 10;
            // Centres the keyboard panel horizontally. With Width 1920 and panel width 659, (1920
            // - 659) / 2 = 630.5, which Math.Round's to-even rounding makes 630.
            KeyBoardPanel.Left = (int)Math.Round((Width - KeyBoardPanel.Width) / 2d);
            KeyBoardPanel.Top = 100;
            // Gives the numeric entry focus for typing from a real keyboard. The keypad buttons
            // append to it regardless of focus.
            ToolStripTextBox1.Focus();
        }

        /// <summary>
        /// Empty hook for derived forms; the base form does nothing when the numeric entry changes.
        /// </summary>
        internal virtual void ToolStripTextBox1_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Empty hook for derived forms; the base form does nothing when txtNote changes.
        /// </summary>
        internal virtual void txtNote_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The btnClose setter binds this MouseEventArgs overload directly. It does nothing, and
        /// the cancel comes from the lambda in that setter.
        /// </summary>
        private void btnCancel_Click(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Flips the application-wide KeyBoardVisible flag, so the choice carries over to the next
        /// pop-up form, then updates this form.
        /// </summary>
        private void ToolStripButton1_Click(object sender, EventArgs e)
        {
            My.MyProject.Application.KeyBoardVisible = !My.MyProject.Application.KeyBoardVisible;
            SetButtons();
        }

        /// <summary>
        /// Shows or hides Panel1 from the shared flag and sets the toggle's arrow: up while the
        /// keys are shown, down while they are hidden.
        /// </summary>
        private void SetButtons()
        {
            Panel1.Visible = My.MyProject.Application.KeyBoardVisible;
            if (My.MyProject.Application.KeyBoardVisible)
            {
                ToolStripButton1.Image = Resources.Arrowhead_Up;
            }
            else
            {
                ToolStripButton1.Image = Resources.Arrowhead_Down;
            }
        }
    }
}
