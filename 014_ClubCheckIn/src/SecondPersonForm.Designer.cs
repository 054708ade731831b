using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClubCheckIn;
using ClubCheckIn.My;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Constants = Microsoft.VisualBasic.Constants;


namespace ClubCheckIn
{
	[DesignerGenerated()]
	public class SecondPersonForm : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private Label _lblName;
        private Label _Label1;
        private System.Windows.Forms.Panel _Panel1;
        private Timer _Timer1;
        private System.Drawing.Printing.PrintDocument _PrintDocument1;
        private Button _Button42;
        private Button _Button41;
        private Button _Button1;
        private Button _Button2;
        private Button _Button3;
        private Button _Button6;
        private Button _Button5;
        private Button _Button22;
        private Button _Button4;
        private Button _Button25;
        private Button _Button9;
        private Button _Button26;
        private Button _Button8;
        private Button _Button27;
        private Button _Button7;
        private Button _Button28;
        private Button _Button10;
        private Button _Button29;
        private Button _Button11;
        private Button _Button30;
        private Button _Button21;
        private Button _Button31;
        private Button _Button20;
        private Button _Button12;
        private Button _Button19;
        private Button _Button13;
        private Button _Button18;
        private Button _Button14;
        private Button _Button17;
        private Button _Button15;
        private Button _Button16;
        private DLGeneral _DLGeneral1;
        private PictureBox _PictureBox1;
        private ComboBox _txtName1;
        private BindingSource _BindingSource1;
        private Label _lblFilter;
        private System.Windows.Forms.Panel _Panel2;
        private Button _btn1;
        private Button _btn3;
        private ComboBox _txtName3;
        private PictureBox _PictureBox3;
        private Label _lblName3;
        private Button _btn2;
        private ComboBox _txtName2;
        private PictureBox _PictureBox2;
        private Label _lblName2;
        private RadioButton _RadioButton3;
        private RadioButton _RadioButton2;
        private RadioButton _RadioButton1;
        private BindingSource _BindingSource2;
        private BindingSource _BindingSource3;
        private DLGeneral _DlGeneral3;
        private DLGeneral _DlGeneral2;
        private System.Windows.Forms.Panel _PanelSingleDouble;
        private RadioButton _RadioDouble;
        private RadioButton _RadioSingle;
        private System.Windows.Forms.Panel _Panel3;
        private RadioButton _rdb2Blocks;
        private RadioButton _rdb1block;
        private Button _btnback;
        private Button _btnready;

        internal int mMemberId;
        private Member mMember;
        private CalendarItem mCalendarItem;
        private CalendarItem mNextCalendarItem;
        private Main mMain;
        private int mSecondMemberId1;
        private int mSecondMemberId2;
        private int mSecondMemberId3;
        private string mFilter1;
        private string mFilter2;
        private string mFilter3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecondPersonForm));
            this.lblName = new System.Windows.Forms.Label();
            this.Label1 = new System.Windows.Forms.Label();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.btnback = new System.Windows.Forms.Button();
            this.btnready = new System.Windows.Forms.Button();
            this.Panel3 = new System.Windows.Forms.Panel();
            this.rdb2Blocks = new System.Windows.Forms.RadioButton();
            this.rdb1block = new System.Windows.Forms.RadioButton();
            this.PanelSingleDouble = new System.Windows.Forms.Panel();
            this.RadioDouble = new System.Windows.Forms.RadioButton();
            this.RadioSingle = new System.Windows.Forms.RadioButton();
            this.RadioButton3 = new System.Windows.Forms.RadioButton();
            this.RadioButton2 = new System.Windows.Forms.RadioButton();
            this.RadioButton1 = new System.Windows.Forms.RadioButton();
            this.btn3 = new System.Windows.Forms.Button();
            this.PictureBox3 = new System.Windows.Forms.PictureBox();
            this.lblName3 = new System.Windows.Forms.Label();
            this.btn2 = new System.Windows.Forms.Button();
            this.PictureBox2 = new System.Windows.Forms.PictureBox();
            this.btn1 = new System.Windows.Forms.Button();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.Button27 = new System.Windows.Forms.Button();
            this.Button16 = new System.Windows.Forms.Button();
            this.Button15 = new System.Windows.Forms.Button();
            this.Button17 = new System.Windows.Forms.Button();
            this.Button14 = new System.Windows.Forms.Button();
            this.Button18 = new System.Windows.Forms.Button();
            this.Button42 = new System.Windows.Forms.Button();
            this.Button13 = new System.Windows.Forms.Button();
            this.Button41 = new System.Windows.Forms.Button();
            this.Button19 = new System.Windows.Forms.Button();
            this.Button1 = new System.Windows.Forms.Button();
            this.Button12 = new System.Windows.Forms.Button();
            this.Button2 = new System.Windows.Forms.Button();
            this.Button20 = new System.Windows.Forms.Button();
            this.Button3 = new System.Windows.Forms.Button();
            this.Button31 = new System.Windows.Forms.Button();
            this.Button6 = new System.Windows.Forms.Button();
            this.Button21 = new System.Windows.Forms.Button();
            this.Button5 = new System.Windows.Forms.Button();
            this.Button30 = new System.Windows.Forms.Button();
            this.Button22 = new System.Windows.Forms.Button();
            this.Button11 = new System.Windows.Forms.Button();
            this.Button4 = new System.Windows.Forms.Button();
            this.Button29 = new System.Windows.Forms.Button();
            this.Button25 = new System.Windows.Forms.Button();
            this.Button10 = new System.Windows.Forms.Button();
            this.Button9 = new System.Windows.Forms.Button();
            this.Button28 = new System.Windows.Forms.Button();
            this.Button26 = new System.Windows.Forms.Button();
            this.Button7 = new System.Windows.Forms.Button();
            this.Button8 = new System.Windows.Forms.Button();
            this.lblFilter = new System.Windows.Forms.Label();
            this.txtName1 = new System.Windows.Forms.ComboBox();
            this.BindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.DLGeneral1 = new Drabezo.TorveNo.DataLayer.DLGeneral();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblName2 = new System.Windows.Forms.Label();
            this.txtName2 = new System.Windows.Forms.ComboBox();
            this.BindingSource2 = new System.Windows.Forms.BindingSource(this.components);
            this.DlGeneral2 = new Drabezo.TorveNo.DataLayer.DLGeneral();
            this.txtName3 = new System.Windows.Forms.ComboBox();
            this.BindingSource3 = new System.Windows.Forms.BindingSource(this.components);
            this.DlGeneral3 = new Drabezo.TorveNo.DataLayer.DLGeneral();
            this.Timer1 = new System.Windows.Forms.Timer(this.components);
            this.PrintDocument1 = new System.Drawing.Printing.PrintDocument();
            this.Panel1.SuspendLayout();
            this.Panel3.SuspendLayout();
            this.PanelSingleDouble.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.PictureBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.PictureBox2).BeginInit();
            this.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.BindingSource1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.DLGeneral1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.PictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.BindingSource2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.DlGeneral2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.BindingSource3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.DlGeneral3).BeginInit();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lblName.Location = new System.Drawing.Point(88, 188);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(213, 31);
            this.lblName.TabIndex = 63;
            this.lblName.Text = "Naam\r\n";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Label1
            // 
            this.Label1.Font = new System.Drawing.Font("Segoe UI", 18f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Label1.Location = new System.Drawing.Point(7, 9);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(496, 45);
            this.Label1.TabIndex = 65;
            this.Label1.Text = "Voer de naam in van uw medespeler(s) in: ";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.btnback);
            this.Panel1.Controls.Add(this.btnready);
            this.Panel1.Controls.Add(this.Panel3);
            this.Panel1.Controls.Add(this.PanelSingleDouble);
            this.Panel1.Controls.Add(this.RadioButton3);
            this.Panel1.Controls.Add(this.RadioButton2);
            this.Panel1.Controls.Add(this.RadioButton1);
            this.Panel1.Controls.Add(this.btn3);
            this.Panel1.Controls.Add(this.PictureBox3);
            this.Panel1.Controls.Add(this.lblName3);
            this.Panel1.Controls.Add(this.btn2);
            this.Panel1.Controls.Add(this.PictureBox2);
            this.Panel1.Controls.Add(this.btn1);
            this.Panel1.Controls.Add(this.Panel2);
            this.Panel1.Controls.Add(this.lblFilter);
            this.Panel1.Controls.Add(this.txtName1);
            this.Panel1.Controls.Add(this.PictureBox1);
            this.Panel1.Controls.Add(this.Label1);
            this.Panel1.Controls.Add(this.lblName);
            this.Panel1.Controls.Add(this.lblName2);
            this.Panel1.Controls.Add(this.txtName2);
            this.Panel1.Controls.Add(this.txtName3);
            this.Panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel1.Location = new System.Drawing.Point(0, 0);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(936, 806);
            this.Panel1.TabIndex = 68;
            // 
            // btnback
            // 
            this.btnback.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnback.BackgroundImage = (System.Drawing.Image)resources.GetObject("btnback.BackgroundImage");
            this.btnback.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnback.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnback.Font = new System.Drawing.Font("Segoe UI", 14f);
            this.btnback.ForeColor = System.Drawing.Color.White;
            this.btnback.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnback.Location = new System.Drawing.Point(3, 653);
            this.btnback.Name = "btnback";
            this.btnback.Size = new System.Drawing.Size(150, 150);
            this.btnback.TabIndex = 142;
            this.btnback.Text = "Terug";
            this.btnback.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnback.UseVisualStyleBackColor = true;
            // 
            // btnready
            // 
            this.btnready.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnready.BackgroundImage = (System.Drawing.Image)resources.GetObject("btnready.BackgroundImage");
            this.btnready.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnready.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnready.Font = new System.Drawing.Font("Segoe UI", 14f);
            this.btnready.ForeColor = System.Drawing.Color.White;
            this.btnready.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnready.Location = new System.Drawing.Point(780, 653);
            this.btnready.Name = "btnready";
            this.btnready.Size = new System.Drawing.Size(150, 150);
            this.btnready.TabIndex = 141;
            this.btnready.Text = "Klaar";
            this.btnready.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.btnready.UseVisualStyleBackColor = true;
            // 
            // Panel3
            // 
            this.Panel3.Controls.Add(this.rdb2Blocks);
            this.Panel3.Controls.Add(this.rdb1block);
            this.Panel3.Location = new System.Drawing.Point(163, 117);
            this.Panel3.Name = "Panel3";
            this.Panel3.Size = new System.Drawing.Size(643, 53);
            this.Panel3.TabIndex = 140;
            // 
            // rdb2Blocks
            // 
            this.rdb2Blocks.AutoSize = true;
            this.rdb2Blocks.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.rdb2Blocks.Location = new System.Drawing.Point(372, 3);
            this.rdb2Blocks.Name = "rdb2Blocks";
            this.rdb2Blocks.Size = new System.Drawing.Size(190, 43);
            this.rdb2Blocks.TabIndex = 138;
            this.rdb2Blocks.Tag = "*";
            this.rdb2Blocks.Text = "Tot: 13:00";
            this.rdb2Blocks.UseVisualStyleBackColor = true;
            // 
            // rdb1block
            // 
            this.rdb1block.AutoSize = true;
            this.rdb1block.Checked = true;
            this.rdb1block.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.rdb1block.Location = new System.Drawing.Point(105, 3);
            this.rdb1block.Name = "rdb1block";
            this.rdb1block.Size = new System.Drawing.Size(190, 43);
            this.rdb1block.TabIndex = 139;
            this.rdb1block.TabStop = true;
            this.rdb1block.Tag = "*";
            this.rdb1block.Text = "Tot: 12:30";
            this.rdb1block.UseVisualStyleBackColor = true;
            // 
            // PanelSingleDouble
            // 
            this.PanelSingleDouble.Controls.Add(this.RadioDouble);
            this.PanelSingleDouble.Controls.Add(this.RadioSingle);
            this.PanelSingleDouble.Location = new System.Drawing.Point(163, 58);
            this.PanelSingleDouble.Name = "PanelSingleDouble";
            this.PanelSingleDouble.Size = new System.Drawing.Size(643, 53);
            this.PanelSingleDouble.TabIndex = 137;
            this.PanelSingleDouble.Visible = false;
            // 
            // RadioDouble
            // 
            this.RadioDouble.AutoSize = true;
            this.RadioDouble.Checked = true;
            this.RadioDouble.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.RadioDouble.Location = new System.Drawing.Point(372, 3);
            this.RadioDouble.Name = "RadioDouble";
            this.RadioDouble.Size = new System.Drawing.Size(208, 43);
            this.RadioDouble.TabIndex = 138;
            this.RadioDouble.TabStop = true;
            this.RadioDouble.Tag = "*";
            this.RadioDouble.Text = "Dubbelspel";
            this.RadioDouble.UseVisualStyleBackColor = true;
            // 
            // RadioSingle
            // 
            this.RadioSingle.AutoSize = true;
            this.RadioSingle.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.RadioSingle.Location = new System.Drawing.Point(105, 3);
            this.RadioSingle.Name = "RadioSingle";
            this.RadioSingle.Size = new System.Drawing.Size(186, 43);
            this.RadioSingle.TabIndex = 139;
            this.RadioSingle.Tag = "*";
            this.RadioSingle.Text = "Enkelspel";
            this.RadioSingle.UseVisualStyleBackColor = true;
            // 
            // RadioButton3
            // 
            this.RadioButton3.AutoSize = true;
            this.RadioButton3.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.RadioButton3.Location = new System.Drawing.Point(178, 283);
            this.RadioButton3.Name = "RadioButton3";
            this.RadioButton3.Size = new System.Drawing.Size(14, 13);
            this.RadioButton3.TabIndex = 136;
            this.RadioButton3.UseVisualStyleBackColor = true;
            this.RadioButton3.Visible = false;
            // 
            // RadioButton2
            // 
            this.RadioButton2.AutoSize = true;
            this.RadioButton2.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.RadioButton2.Location = new System.Drawing.Point(178, 239);
            this.RadioButton2.Name = "RadioButton2";
            this.RadioButton2.Size = new System.Drawing.Size(14, 13);
            this.RadioButton2.TabIndex = 135;
            this.RadioButton2.UseVisualStyleBackColor = true;
            this.RadioButton2.Visible = false;
            // 
            // RadioButton1
            // 
            this.RadioButton1.AutoSize = true;
            this.RadioButton1.Checked = true;
            this.RadioButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 26.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.RadioButton1.Location = new System.Drawing.Point(178, 197);
            this.RadioButton1.Name = "RadioButton1";
            this.RadioButton1.Size = new System.Drawing.Size(14, 13);
            this.RadioButton1.TabIndex = 134;
            this.RadioButton1.TabStop = true;
            this.RadioButton1.UseVisualStyleBackColor = true;
            // 
            // btn3
            // 
            this.btn3.BackColor = System.Drawing.Color.Transparent;
            this.btn3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.btn3.Image = ClubCheckIn.My.Resources.Resources.arrow_down_blue;
            this.btn3.Location = new System.Drawing.Point(654, 273);
            this.btn3.Name = "btn3";
            this.btn3.Size = new System.Drawing.Size(50, 38);
            this.btn3.TabIndex = 131;
            this.btn3.Tag = "*";
            this.btn3.UseVisualStyleBackColor = false;
            this.btn3.Visible = false;
            // 
            // PictureBox3
            // 
            this.PictureBox3.Image = ClubCheckIn.My.Resources.Resources.check2;
            this.PictureBox3.Location = new System.Drawing.Point(710, 276);
            this.PictureBox3.Name = "PictureBox3";
            this.PictureBox3.Size = new System.Drawing.Size(52, 34);
            this.PictureBox3.TabIndex = 132;
            this.PictureBox3.TabStop = false;
            this.PictureBox3.Visible = false;
            // 
            // lblName3
            // 
            this.lblName3.Font = new System.Drawing.Font("Segoe UI", 15.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lblName3.Location = new System.Drawing.Point(88, 276);
            this.lblName3.Name = "lblName3";
            this.lblName3.Size = new System.Drawing.Size(213, 31);
            this.lblName3.TabIndex = 130;
            this.lblName3.Text = "Naam\r\n";
            this.lblName3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblName3.Visible = false;
            // 
            // btn2
            // 
            this.btn2.BackColor = System.Drawing.Color.Transparent;
            this.btn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.btn2.Image = ClubCheckIn.My.Resources.Resources.arrow_down_blue;
            this.btn2.Location = new System.Drawing.Point(654, 229);
            this.btn2.Name = "btn2";
            this.btn2.Size = new System.Drawing.Size(50, 38);
            this.btn2.TabIndex = 127;
            this.btn2.Tag = "*";
            this.btn2.UseVisualStyleBackColor = false;
            this.btn2.Visible = false;
            // 
            // PictureBox2
            // 
            this.PictureBox2.Image = ClubCheckIn.My.Resources.Resources.check2;
            this.PictureBox2.Location = new System.Drawing.Point(710, 232);
            this.PictureBox2.Name = "PictureBox2";
            this.PictureBox2.Size = new System.Drawing.Size(52, 34);
            this.PictureBox2.TabIndex = 128;
            this.PictureBox2.TabStop = false;
            this.PictureBox2.Visible = false;
            // 
            // btn1
            // 
            this.btn1.BackColor = System.Drawing.Color.Transparent;
            this.btn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.btn1.Image = ClubCheckIn.My.Resources.Resources.arrow_down_blue;
            this.btn1.Location = new System.Drawing.Point(654, 185);
            this.btn1.Name = "btn1";
            this.btn1.Size = new System.Drawing.Size(50, 38);
            this.btn1.TabIndex = 120;
            this.btn1.Tag = "*";
            this.btn1.UseVisualStyleBackColor = false;
            // 
            // Panel2
            // 
            this.Panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Panel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Panel2.BackColor = System.Drawing.Color.Transparent;
            this.Panel2.Controls.Add(this.Button27);
            this.Panel2.Controls.Add(this.Button16);
            this.Panel2.Controls.Add(this.Button15);
            this.Panel2.Controls.Add(this.Button17);
            this.Panel2.Controls.Add(this.Button14);
            this.Panel2.Controls.Add(this.Button18);
            this.Panel2.Controls.Add(this.Button42);
            this.Panel2.Controls.Add(this.Button13);
            this.Panel2.Controls.Add(this.Button41);
            this.Panel2.Controls.Add(this.Button19);
            this.Panel2.Controls.Add(this.Button1);
            this.Panel2.Controls.Add(this.Button12);
            this.Panel2.Controls.Add(this.Button2);
            this.Panel2.Controls.Add(this.Button20);
            this.Panel2.Controls.Add(this.Button3);
            this.Panel2.Controls.Add(this.Button31);
            this.Panel2.Controls.Add(this.Button6);
            this.Panel2.Controls.Add(this.Button21);
            this.Panel2.Controls.Add(this.Button5);
            this.Panel2.Controls.Add(this.Button30);
            this.Panel2.Controls.Add(this.Button22);
            this.Panel2.Controls.Add(this.Button11);
            this.Panel2.Controls.Add(this.Button4);
            this.Panel2.Controls.Add(this.Button29);
            this.Panel2.Controls.Add(this.Button25);
            this.Panel2.Controls.Add(this.Button10);
            this.Panel2.Controls.Add(this.Button9);
            this.Panel2.Controls.Add(this.Button28);
            this.Panel2.Controls.Add(this.Button26);
            this.Panel2.Controls.Add(this.Button7);
            this.Panel2.Controls.Add(this.Button8);
            this.Panel2.Location = new System.Drawing.Point(3, 353);
            this.Panel2.Name = "Panel2";
            this.Panel2.Size = new System.Drawing.Size(930, 295);
            this.Panel2.TabIndex = 123;
            // 
            // Button27
            // 
            this.Button27.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button27.FlatAppearance.BorderSize = 0;
            this.Button27.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button27.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button27.Location = new System.Drawing.Point(418, 153);
            this.Button27.Name = "Button27";
            this.Button27.Size = new System.Drawing.Size(66, 66);
            this.Button27.TabIndex = 114;
            this.Button27.Tag = "*";
            this.Button27.Text = "B";
            this.Button27.UseVisualStyleBackColor = false;
            // 
            // Button16
            // 
            this.Button16.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button16.FlatAppearance.BorderSize = 0;
            this.Button16.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button16.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button16.Location = new System.Drawing.Point(413, 84);
            this.Button16.Name = "Button16";
            this.Button16.Size = new System.Drawing.Size(66, 66);
            this.Button16.TabIndex = 105;
            this.Button16.Tag = "*";
            this.Button16.Text = "H";
            this.Button16.UseVisualStyleBackColor = false;
            // 
            // Button15
            // 
            this.Button15.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button15.FlatAppearance.BorderSize = 0;
            this.Button15.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button15.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button15.Location = new System.Drawing.Point(482, 84);
            this.Button15.Name = "Button15";
            this.Button15.Size = new System.Drawing.Size(66, 66);
            this.Button15.TabIndex = 106;
            this.Button15.Tag = "*";
            this.Button15.Text = "J";
            this.Button15.UseVisualStyleBackColor = false;
            // 
            // Button17
            // 
            this.Button17.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button17.FlatAppearance.BorderSize = 0;
            this.Button17.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button17.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button17.Location = new System.Drawing.Point(344, 84);
            this.Button17.Name = "Button17";
            this.Button17.Size = new System.Drawing.Size(66, 66);
            this.Button17.TabIndex = 104;
            this.Button17.Tag = "*";
            this.Button17.Text = "G";
            this.Button17.UseVisualStyleBackColor = false;
            // 
            // Button14
            // 
            this.Button14.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button14.FlatAppearance.BorderSize = 0;
            this.Button14.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button14.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button14.Location = new System.Drawing.Point(551, 84);
            this.Button14.Name = "Button14";
            this.Button14.Size = new System.Drawing.Size(66, 66);
            this.Button14.TabIndex = 107;
            this.Button14.Tag = "*";
            this.Button14.Text = "K";
            this.Button14.UseVisualStyleBackColor = false;
            // 
            // Button18
            // 
            this.Button18.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button18.FlatAppearance.BorderSize = 0;
            this.Button18.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button18.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button18.Location = new System.Drawing.Point(275, 84);
            this.Button18.Name = "Button18";
            this.Button18.Size = new System.Drawing.Size(66, 66);
            this.Button18.TabIndex = 103;
            this.Button18.Tag = "*";
            this.Button18.Text = "F";
            this.Button18.UseVisualStyleBackColor = false;
            // 
            // Button42
            // 
            this.Button42.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button42.FlatAppearance.BorderSize = 0;
            this.Button42.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button42.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button42.Location = new System.Drawing.Point(695, 153);
            this.Button42.Name = "Button42";
            this.Button42.Size = new System.Drawing.Size(66, 66);
            this.Button42.TabIndex = 119;
            this.Button42.Tag = "*";
            this.Button42.Text = ".";
            this.Button42.UseVisualStyleBackColor = false;
            // 
            // Button13
            // 
            this.Button13.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button13.FlatAppearance.BorderSize = 0;
            this.Button13.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button13.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button13.Location = new System.Drawing.Point(620, 84);
            this.Button13.Name = "Button13";
            this.Button13.Size = new System.Drawing.Size(66, 66);
            this.Button13.TabIndex = 108;
            this.Button13.Tag = "*";
            this.Button13.Text = "L";
            this.Button13.UseVisualStyleBackColor = false;
            // 
            // Button41
            // 
            this.Button41.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button41.FlatAppearance.BorderSize = 0;
            this.Button41.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button41.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button41.Location = new System.Drawing.Point(626, 153);
            this.Button41.Name = "Button41";
            this.Button41.Size = new System.Drawing.Size(66, 66);
            this.Button41.TabIndex = 118;
            this.Button41.Tag = "*";
            this.Button41.Text = "_";
            this.Button41.UseVisualStyleBackColor = false;
            // 
            // Button19
            // 
            this.Button19.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button19.FlatAppearance.BorderSize = 0;
            this.Button19.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button19.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button19.Location = new System.Drawing.Point(206, 84);
            this.Button19.Name = "Button19";
            this.Button19.Size = new System.Drawing.Size(66, 66);
            this.Button19.TabIndex = 102;
            this.Button19.Tag = "*";
            this.Button19.Text = "D";
            this.Button19.UseVisualStyleBackColor = false;
            // 
            // Button1
            // 
            this.Button1.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button1.FlatAppearance.BorderSize = 0;
            this.Button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button1.Location = new System.Drawing.Point(58, 15);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(66, 66);
            this.Button1.TabIndex = 89;
            this.Button1.Tag = "*";
            this.Button1.Text = "A";
            this.Button1.UseVisualStyleBackColor = false;
            // 
            // Button12
            // 
            this.Button12.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button12.FlatAppearance.BorderSize = 0;
            this.Button12.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button12.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button12.Location = new System.Drawing.Point(689, 84);
            this.Button12.Name = "Button12";
            this.Button12.Size = new System.Drawing.Size(66, 66);
            this.Button12.TabIndex = 109;
            this.Button12.Tag = "*";
            this.Button12.Text = "M";
            this.Button12.UseVisualStyleBackColor = false;
            // 
            // Button2
            // 
            this.Button2.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button2.FlatAppearance.BorderSize = 0;
            this.Button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button2.Location = new System.Drawing.Point(127, 15);
            this.Button2.Name = "Button2";
            this.Button2.Size = new System.Drawing.Size(66, 66);
            this.Button2.TabIndex = 90;
            this.Button2.Tag = "*";
            this.Button2.Text = "Z";
            this.Button2.UseVisualStyleBackColor = false;
            // 
            // Button20
            // 
            this.Button20.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button20.FlatAppearance.BorderSize = 0;
            this.Button20.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button20.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button20.Location = new System.Drawing.Point(137, 84);
            this.Button20.Name = "Button20";
            this.Button20.Size = new System.Drawing.Size(66, 66);
            this.Button20.TabIndex = 101;
            this.Button20.Tag = "*";
            this.Button20.Text = "S";
            this.Button20.UseVisualStyleBackColor = false;
            // 
            // Button3
            // 
            this.Button3.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button3.FlatAppearance.BorderSize = 0;
            this.Button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button3.Location = new System.Drawing.Point(196, 15);
            this.Button3.Name = "Button3";
            this.Button3.Size = new System.Drawing.Size(66, 66);
            this.Button3.TabIndex = 91;
            this.Button3.Tag = "*";
            this.Button3.Text = "E";
            this.Button3.UseVisualStyleBackColor = false;
            // 
            // Button31
            // 
            this.Button31.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button31.FlatAppearance.BorderSize = 0;
            this.Button31.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button31.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button31.Location = new System.Drawing.Point(142, 153);
            this.Button31.Name = "Button31";
            this.Button31.Size = new System.Drawing.Size(66, 66);
            this.Button31.TabIndex = 110;
            this.Button31.Tag = "*";
            this.Button31.Text = "W";
            this.Button31.UseVisualStyleBackColor = false;
            // 
            // Button6
            // 
            this.Button6.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button6.FlatAppearance.BorderSize = 0;
            this.Button6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button6.Location = new System.Drawing.Point(265, 15);
            this.Button6.Name = "Button6";
            this.Button6.Size = new System.Drawing.Size(66, 66);
            this.Button6.TabIndex = 92;
            this.Button6.Tag = "*";
            this.Button6.Text = "R";
            this.Button6.UseVisualStyleBackColor = false;
            // 
            // Button21
            // 
            this.Button21.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button21.FlatAppearance.BorderSize = 0;
            this.Button21.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button21.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button21.Location = new System.Drawing.Point(68, 84);
            this.Button21.Name = "Button21";
            this.Button21.Size = new System.Drawing.Size(66, 66);
            this.Button21.TabIndex = 100;
            this.Button21.Tag = "*";
            this.Button21.Text = "Q";
            this.Button21.UseVisualStyleBackColor = false;
            // 
            // Button5
            // 
            this.Button5.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button5.FlatAppearance.BorderSize = 0;
            this.Button5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button5.Location = new System.Drawing.Point(334, 15);
            this.Button5.Name = "Button5";
            this.Button5.Size = new System.Drawing.Size(66, 66);
            this.Button5.TabIndex = 93;
            this.Button5.Tag = "*";
            this.Button5.Text = "T";
            this.Button5.UseVisualStyleBackColor = false;
            // 
            // Button30
            // 
            this.Button30.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button30.FlatAppearance.BorderSize = 0;
            this.Button30.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button30.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button30.Location = new System.Drawing.Point(211, 153);
            this.Button30.Name = "Button30";
            this.Button30.Size = new System.Drawing.Size(66, 66);
            this.Button30.TabIndex = 111;
            this.Button30.Tag = "*";
            this.Button30.Text = "X";
            this.Button30.UseVisualStyleBackColor = false;
            // 
            // Button22
            // 
            this.Button22.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button22.FlatAppearance.BorderSize = 0;
            this.Button22.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button22.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button22.Location = new System.Drawing.Point(610, 15);
            this.Button22.Name = "Button22";
            this.Button22.Size = new System.Drawing.Size(66, 66);
            this.Button22.TabIndex = 117;
            this.Button22.Tag = "*";
            this.Button22.Text = "O";
            this.Button22.UseVisualStyleBackColor = false;
            // 
            // Button11
            // 
            this.Button11.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button11.FlatAppearance.BorderSize = 0;
            this.Button11.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button11.Location = new System.Drawing.Point(245, 225);
            this.Button11.Name = "Button11";
            this.Button11.Size = new System.Drawing.Size(447, 61);
            this.Button11.TabIndex = 99;
            this.Button11.Tag = "*";
            this.Button11.Text = " ";
            this.Button11.UseVisualStyleBackColor = false;
            // 
            // Button4
            // 
            this.Button4.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button4.FlatAppearance.BorderSize = 0;
            this.Button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button4.Location = new System.Drawing.Point(403, 15);
            this.Button4.Name = "Button4";
            this.Button4.Size = new System.Drawing.Size(66, 66);
            this.Button4.TabIndex = 94;
            this.Button4.Tag = "*";
            this.Button4.Text = "Y";
            this.Button4.UseVisualStyleBackColor = false;
            // 
            // Button29
            // 
            this.Button29.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button29.FlatAppearance.BorderSize = 0;
            this.Button29.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button29.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button29.Location = new System.Drawing.Point(280, 153);
            this.Button29.Name = "Button29";
            this.Button29.Size = new System.Drawing.Size(66, 66);
            this.Button29.TabIndex = 112;
            this.Button29.Tag = "*";
            this.Button29.Text = "C";
            this.Button29.UseVisualStyleBackColor = false;
            // 
            // Button25
            // 
            this.Button25.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button25.FlatAppearance.BorderSize = 0;
            this.Button25.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button25.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button25.Location = new System.Drawing.Point(557, 153);
            this.Button25.Name = "Button25";
            this.Button25.Size = new System.Drawing.Size(66, 66);
            this.Button25.TabIndex = 116;
            this.Button25.Tag = "*";
            this.Button25.Text = "-";
            this.Button25.UseVisualStyleBackColor = false;
            // 
            // Button10
            // 
            this.Button10.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button10.FlatAppearance.BorderSize = 0;
            this.Button10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button10.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button10.Image = ClubCheckIn.My.Resources.Resources.arrow_left_green;
            this.Button10.Location = new System.Drawing.Point(748, 15);
            this.Button10.Name = "Button10";
            this.Button10.Size = new System.Drawing.Size(98, 66);
            this.Button10.TabIndex = 98;
            this.Button10.Tag = "*";
            this.Button10.UseVisualStyleBackColor = false;
            // 
            // Button9
            // 
            this.Button9.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button9.FlatAppearance.BorderSize = 0;
            this.Button9.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button9.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button9.Location = new System.Drawing.Point(472, 15);
            this.Button9.Name = "Button9";
            this.Button9.Size = new System.Drawing.Size(66, 66);
            this.Button9.TabIndex = 95;
            this.Button9.Tag = "*";
            this.Button9.Text = "U";
            this.Button9.UseVisualStyleBackColor = false;
            // 
            // Button28
            // 
            this.Button28.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button28.FlatAppearance.BorderSize = 0;
            this.Button28.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button28.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button28.Location = new System.Drawing.Point(349, 153);
            this.Button28.Name = "Button28";
            this.Button28.Size = new System.Drawing.Size(66, 66);
            this.Button28.TabIndex = 113;
            this.Button28.Tag = "*";
            this.Button28.Text = "V";
            this.Button28.UseVisualStyleBackColor = false;
            // 
            // Button26
            // 
            this.Button26.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button26.FlatAppearance.BorderSize = 0;
            this.Button26.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button26.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button26.Location = new System.Drawing.Point(488, 153);
            this.Button26.Name = "Button26";
            this.Button26.Size = new System.Drawing.Size(66, 66);
            this.Button26.TabIndex = 115;
            this.Button26.Tag = "*";
            this.Button26.Text = "N";
            this.Button26.UseVisualStyleBackColor = false;
            // 
            // Button7
            // 
            this.Button7.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button7.FlatAppearance.BorderSize = 0;
            this.Button7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button7.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button7.Location = new System.Drawing.Point(679, 15);
            this.Button7.Name = "Button7";
            this.Button7.Size = new System.Drawing.Size(66, 66);
            this.Button7.TabIndex = 97;
            this.Button7.Tag = "*";
            this.Button7.Text = "P";
            this.Button7.UseVisualStyleBackColor = false;
            // 
            // Button8
            // 
            this.Button8.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.Button8.FlatAppearance.BorderSize = 0;
            this.Button8.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Button8.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.Button8.Location = new System.Drawing.Point(541, 15);
            this.Button8.Name = "Button8";
            this.Button8.Size = new System.Drawing.Size(66, 66);
            this.Button8.TabIndex = 96;
            this.Button8.Tag = "*";
            this.Button8.Text = "I";
            this.Button8.UseVisualStyleBackColor = false;
            // 
            // lblFilter
            // 
            this.lblFilter.Font = new System.Drawing.Font("Segoe UI", 15.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lblFilter.Location = new System.Drawing.Point(513, 9);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(368, 45);
            this.lblFilter.TabIndex = 122;
            this.lblFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtName1
            // 
            this.txtName1.DataSource = this.BindingSource1;
            this.txtName1.DisplayMember = "fullname";
            this.txtName1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txtName1.Font = new System.Drawing.Font("Segoe UI", 15.75f, System.Drawing.FontStyle.Bold);
            this.txtName1.FormattingEnabled = true;
            this.txtName1.Location = new System.Drawing.Point(310, 185);
            this.txtName1.Name = "txtName1";
            this.txtName1.Size = new System.Drawing.Size(369, 38);
            this.txtName1.TabIndex = 121;
            // 
            // BindingSource1
            // 
            this.BindingSource1.DataMember = "STMEMBERQUICKPICK";
            this.BindingSource1.DataSource = this.DLGeneral1;
            // 
            // DLGeneral1
            // 
            this.DLGeneral1.DataSetName = "General";
            this.DLGeneral1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // PictureBox1
            // 
            this.PictureBox1.Image = ClubCheckIn.My.Resources.Resources.check2;
            this.PictureBox1.Location = new System.Drawing.Point(710, 188);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(52, 34);
            this.PictureBox1.TabIndex = 120;
            this.PictureBox1.TabStop = false;
            this.PictureBox1.Visible = false;
            // 
            // lblName2
            // 
            this.lblName2.Font = new System.Drawing.Font("Segoe UI", 15.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte(0));
            this.lblName2.Location = new System.Drawing.Point(88, 232);
            this.lblName2.Name = "lblName2";
            this.lblName2.Size = new System.Drawing.Size(213, 31);
            this.lblName2.TabIndex = 126;
            this.lblName2.Text = "Naam\r\n";
            this.lblName2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblName2.Visible = false;
            // 
            // txtName2
            // 
            this.txtName2.DataSource = this.BindingSource2;
            this.txtName2.DisplayMember = "fullname";
            this.txtName2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txtName2.Font = new System.Drawing.Font("Segoe UI", 15.75f, System.Drawing.FontStyle.Bold);
            this.txtName2.FormattingEnabled = true;
            this.txtName2.Location = new System.Drawing.Point(310, 229);
            this.txtName2.Name = "txtName2";
            this.txtName2.Size = new System.Drawing.Size(369, 38);
            this.txtName2.TabIndex = 129;
            this.txtName2.Visible = false;
            // 
            // BindingSource2
            // 
            this.BindingSource2.DataMember = "STMEMBERQUICKPICK";
            this.BindingSource2.DataSource = this.DlGeneral2;
            // 
            // DlGeneral2
            // 
            this.DlGeneral2.DataSetName = "General";
            this.DlGeneral2.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // txtName3
            // 
            this.txtName3.DataSource = this.BindingSource3;
            this.txtName3.DisplayMember = "fullname";
            this.txtName3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txtName3.Font = new System.Drawing.Font("Segoe UI", 15.75f, System.Drawing.FontStyle.Bold);
            this.txtName3.FormattingEnabled = true;
            this.txtName3.Location = new System.Drawing.Point(310, 273);
            this.txtName3.Name = "txtName3";
            this.txtName3.Size = new System.Drawing.Size(369, 38);
            this.txtName3.TabIndex = 133;
            this.txtName3.Visible = false;
            // 
            // BindingSource3
            // 
            this.BindingSource3.DataMember = "STMEMBERQUICKPICK";
            this.BindingSource3.DataSource = this.DlGeneral3;
            // 
            // DlGeneral3
            // 
            this.DlGeneral3.DataSetName = "General";
            this.DlGeneral3.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // Timer1
            // 
            this.Timer1.Interval = 60000;
            // 
            // SecondPersonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(936, 806);
            this.ControlBox = false;
            this.Controls.Add(this.Panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SecondPersonForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Register - Self Service";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.Panel3.ResumeLayout(false);
            this.Panel3.PerformLayout();
            this.PanelSingleDouble.ResumeLayout(false);
            this.PanelSingleDouble.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.PictureBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.PictureBox2).EndInit();
            this.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.BindingSource1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.DLGeneral1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.PictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.BindingSource2).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.DlGeneral2).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.BindingSource3).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.DlGeneral3).EndInit();
            this.ResumeLayout(false);
        }

        internal virtual Label lblName
		{
			get
			{
				return _lblName;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = lblName_Click;
				if (_lblName != null)
				{
					_lblName.Click -= obj;
				}

				_lblName = value;
				if (_lblName != null)
				{
					_lblName.Click += obj;
				}
			}
		}

		internal virtual Label Label1
		{
			get
			{
				return _Label1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		internal virtual System.Windows.Forms.Panel Panel1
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

		internal virtual Timer Timer1
		{
			get
			{
				return _Timer1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = Timer1_Tick;
				if (_Timer1 != null)
				{
					_Timer1.Tick -= obj;
				}

				_Timer1 = value;
				if (_Timer1 != null)
				{
					_Timer1.Tick += obj;
				}
			}
		}

		internal virtual System.Drawing.Printing.PrintDocument PrintDocument1
		{
			get
			{
				return _PrintDocument1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PrintDocument1 = value;
			}
		}

		internal virtual Button Button42
		{
			get
			{
				return _Button42;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button42 = value;
			}
		}

		internal virtual Button Button41
		{
			get
			{
				return _Button41;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button41 = value;
			}
		}

		internal virtual Button Button1
		{
			get
			{
				return _Button1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button1 = value;
			}
		}

		internal virtual Button Button2
		{
			get
			{
				return _Button2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button2 = value;
			}
		}

		internal virtual Button Button3
		{
			get
			{
				return _Button3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button3 = value;
			}
		}

		internal virtual Button Button6
		{
			get
			{
				return _Button6;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button6 = value;
			}
		}

		internal virtual Button Button5
		{
			get
			{
				return _Button5;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button5 = value;
			}
		}

		internal virtual Button Button22
		{
			get
			{
				return _Button22;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button22 = value;
			}
		}

		internal virtual Button Button4
		{
			get
			{
				return _Button4;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button4 = value;
			}
		}

		internal virtual Button Button25
		{
			get
			{
				return _Button25;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button25 = value;
			}
		}

		internal virtual Button Button9
		{
			get
			{
				return _Button9;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button9 = value;
			}
		}

		internal virtual Button Button26
		{
			get
			{
				return _Button26;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button26 = value;
			}
		}

		internal virtual Button Button8
		{
			get
			{
				return _Button8;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button8 = value;
			}
		}

		internal virtual Button Button27
		{
			get
			{
				return _Button27;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button27 = value;
			}
		}

		internal virtual Button Button7
		{
			get
			{
				return _Button7;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button7 = value;
			}
		}

		internal virtual Button Button28
		{
			get
			{
				return _Button28;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button28 = value;
			}
		}

		internal virtual Button Button10
		{
			get
			{
				return _Button10;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button10 = value;
			}
		}

		internal virtual Button Button29
		{
			get
			{
				return _Button29;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button29 = value;
			}
		}

		internal virtual Button Button11
		{
			get
			{
				return _Button11;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button11 = value;
			}
		}

		internal virtual Button Button30
		{
			get
			{
				return _Button30;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button30 = value;
			}
		}

		internal virtual Button Button21
		{
			get
			{
				return _Button21;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button21 = value;
			}
		}

		internal virtual Button Button31
		{
			get
			{
				return _Button31;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button31 = value;
			}
		}

		internal virtual Button Button20
		{
			get
			{
				return _Button20;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button20 = value;
			}
		}

		internal virtual Button Button12
		{
			get
			{
				return _Button12;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button12 = value;
			}
		}

		internal virtual Button Button19
		{
			get
			{
				return _Button19;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button19 = value;
			}
		}

		internal virtual Button Button13
		{
			get
			{
				return _Button13;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button13 = value;
			}
		}

		internal virtual Button Button18
		{
			get
			{
				return _Button18;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button18 = value;
			}
		}

		internal virtual Button Button14
		{
			get
			{
				return _Button14;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button14 = value;
			}
		}

		internal virtual Button Button17
		{
			get
			{
				return _Button17;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button17 = value;
			}
		}

		internal virtual Button Button15
		{
			get
			{
				return _Button15;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button15 = value;
			}
		}

		internal virtual Button Button16
		{
			get
			{
				return _Button16;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Button16 = value;
			}
		}

		internal virtual DLGeneral DLGeneral1
		{
			get
			{
				return _DLGeneral1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DLGeneral1 = value;
			}
		}

		internal virtual PictureBox PictureBox1
		{
			get
			{
				return _PictureBox1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox1 = value;
			}
		}

		internal virtual ComboBox txtName1
		{
			get
			{
				return _txtName1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = txtName1_TextChanged;
				EventHandler obj2 = txtName1_SelectedIndexChanged;
				if (_txtName1 != null)
				{
					_txtName1.SelectedValueChanged -= obj;
					_txtName1.GotFocus -= obj2;
				}

				_txtName1 = value;
				if (_txtName1 != null)
				{
					_txtName1.SelectedValueChanged += obj;
					_txtName1.GotFocus += obj2;
				}
			}
		}

		internal virtual BindingSource BindingSource1
		{
			get
			{
				return _BindingSource1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSource1 = value;
			}
		}

		internal virtual Label lblFilter
		{
			get
			{
				return _lblFilter;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblFilter = value;
			}
		}

		internal virtual System.Windows.Forms.Panel Panel2
		{
			get
			{
				return _Panel2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Panel2 = value;
			}
		}

		internal virtual Button btn1
		{
			get
			{
				return _btn1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btn1_click;
				if (_btn1 != null)
				{
					_btn1.Click -= obj;
				}

				_btn1 = value;
				if (_btn1 != null)
				{
					_btn1.Click += obj;
				}
			}
		}

		internal virtual Button btn3
		{
			get
			{
				return _btn3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btn3_click;
				if (_btn3 != null)
				{
					_btn3.Click -= obj;
				}

				_btn3 = value;
				if (_btn3 != null)
				{
					_btn3.Click += obj;
				}
			}
		}

		internal virtual ComboBox txtName3
		{
			get
			{
				return _txtName3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = txtName3_TextChanged;
				EventHandler obj2 = txtName3_SelectedIndexChanged;
				if (_txtName3 != null)
				{
					_txtName3.SelectedValueChanged -= obj;
					_txtName3.GotFocus -= obj2;
				}

				_txtName3 = value;
				if (_txtName3 != null)
				{
					_txtName3.SelectedValueChanged += obj;
					_txtName3.GotFocus += obj2;
				}
			}
		}

		internal virtual PictureBox PictureBox3
		{
			get
			{
				return _PictureBox3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox3 = value;
			}
		}

		internal virtual Label lblName3
		{
			get
			{
				return _lblName3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = lblName3_Click;
				if (_lblName3 != null)
				{
					_lblName3.Click -= obj;
				}

				_lblName3 = value;
				if (_lblName3 != null)
				{
					_lblName3.Click += obj;
				}
			}
		}

		internal virtual Button btn2
		{
			get
			{
				return _btn2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btn2_click;
				if (_btn2 != null)
				{
					_btn2.Click -= obj;
				}

				_btn2 = value;
				if (_btn2 != null)
				{
					_btn2.Click += obj;
				}
			}
		}

		internal virtual ComboBox txtName2
		{
			get
			{
				return _txtName2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = txtName2_TextChanged;
				EventHandler obj2 = txtName2_SelectedIndexChanged;
				if (_txtName2 != null)
				{
					_txtName2.SelectedValueChanged -= obj;
					_txtName2.GotFocus -= obj2;
				}

				_txtName2 = value;
				if (_txtName2 != null)
				{
					_txtName2.SelectedValueChanged += obj;
					_txtName2.GotFocus += obj2;
				}
			}
		}

		internal virtual PictureBox PictureBox2
		{
			get
			{
				return _PictureBox2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox2 = value;
			}
		}

		internal virtual Label lblName2
		{
			get
			{
				return _lblName2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = lblName2_Click;
				if (_lblName2 != null)
				{
					_lblName2.Click -= obj;
				}

				_lblName2 = value;
				if (_lblName2 != null)
				{
					_lblName2.Click += obj;
				}
			}
		}

		internal virtual RadioButton RadioButton3
		{
			get
			{
				return _RadioButton3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = RadioButton3_CheckedChanged;
				if (_RadioButton3 != null)
				{
					_RadioButton3.CheckedChanged -= obj;
				}

				_RadioButton3 = value;
				if (_RadioButton3 != null)
				{
					_RadioButton3.CheckedChanged += obj;
				}
			}
		}

		internal virtual RadioButton RadioButton2
		{
			get
			{
				return _RadioButton2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = RadioButton2_CheckedChanged;
				if (_RadioButton2 != null)
				{
					_RadioButton2.CheckedChanged -= obj;
				}

				_RadioButton2 = value;
				if (_RadioButton2 != null)
				{
					_RadioButton2.CheckedChanged += obj;
				}
			}
		}

		internal virtual RadioButton RadioButton1
		{
			get
			{
				return _RadioButton1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = RadioButton1_CheckedChanged;
				if (_RadioButton1 != null)
				{
					_RadioButton1.CheckedChanged -= obj;
				}

				_RadioButton1 = value;
				if (_RadioButton1 != null)
				{
					_RadioButton1.CheckedChanged += obj;
				}
			}
		}

		internal virtual BindingSource BindingSource2
		{
			get
			{
				return _BindingSource2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSource2 = value;
			}
		}

		internal virtual BindingSource BindingSource3
		{
			get
			{
				return _BindingSource3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSource3 = value;
			}
		}

		internal virtual DLGeneral DlGeneral3
		{
			get
			{
				return _DlGeneral3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DlGeneral3 = value;
			}
		}

		internal virtual DLGeneral DlGeneral2
		{
			get
			{
				return _DlGeneral2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DlGeneral2 = value;
			}
		}

		internal virtual System.Windows.Forms.Panel PanelSingleDouble
		{
			get
			{
				return _PanelSingleDouble;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelSingleDouble = value;
			}
		}

		internal virtual RadioButton RadioDouble
		{
			get
			{
				return _RadioDouble;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = RadioDouble_CheckedChanged;
				if (_RadioDouble != null)
				{
					_RadioDouble.CheckedChanged -= obj;
				}

				_RadioDouble = value;
				if (_RadioDouble != null)
				{
					_RadioDouble.CheckedChanged += obj;
				}
			}
		}

		internal virtual RadioButton RadioSingle
		{
			get
			{
				return _RadioSingle;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = RadioSingle_CheckedChanged;
				if (_RadioSingle != null)
				{
					_RadioSingle.CheckedChanged -= obj;
				}

				_RadioSingle = value;
				if (_RadioSingle != null)
				{
					_RadioSingle.CheckedChanged += obj;
				}
			}
		}

		internal virtual System.Windows.Forms.Panel Panel3
		{
			get
			{
				return _Panel3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Panel3 = value;
			}
		}

		internal virtual RadioButton rdb2Blocks
		{
			get
			{
				return _rdb2Blocks;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_rdb2Blocks = value;
			}
		}

		internal virtual RadioButton rdb1block
		{
			get
			{
				return _rdb1block;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_rdb1block = value;
			}
		}

		internal virtual Button btnback
		{
			get
			{
				return _btnback;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnback_Click;
				if (_btnback != null)
				{
					_btnback.Click -= obj;
				}

				_btnback = value;
				if (_btnback != null)
				{
					_btnback.Click += obj;
				}
			}
		}

		internal virtual Button btnready
		{
			get
			{
				return _btnready;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = btnReady_Click;
				if (_btnready != null)
				{
					_btnready.Click -= obj;
				}

				_btnready = value;
				if (_btnready != null)
				{
					_btnready.Click += obj;
				}
			}
		}

        private void SecondPersonForm_Load(object sender, EventArgs e)
        {
            txtName1.Focus();
            foreach (Control ctl in Panel2.Controls)
            {
                if (ctl is Button)
                {
                    Button btn = (Button)ctl;
                    MyProject.Application.RoundMe(btn);
                    btn.Click += Button_Click;
                }
            }

            btnback.Text = MyProject.Application.Translate("btnBack");
            btnready.Text = MyProject.Application.Translate("btnReady");
            lblName.Text = MyProject.Application.Translate("lblName");

            if (MyProject.Application.ClientDisplay.Maximize)
                WindowState = FormWindowState.Maximized;
            else
                WindowState = FormWindowState.Normal;
            if (!MyProject.Application.ClientDisplay.Maximize & !MyProject.Application.ClientDisplay.HideTaskbar)
                FormBorderStyle = FormBorderStyle.Sizable;

            btnready.Top = Conversions.ToInteger(Operators.SubtractObject(Operators.SubtractObject(this.Height, this.btnready.Height), 20));
            btnback.Top = Conversions.ToInteger(Operators.SubtractObject(Operators.SubtractObject(this.btnready.Top, this.btnback.Height), 10));
            btnready.Left = Conversions.ToInteger(Operators.SubtractObject(Operators.SubtractObject(this.Width, this.btnready.Width), 20));
            btnback.Left = Conversions.ToInteger(Operators.SubtractObject(Operators.SubtractObject(this.Width, this.btnback.Width), 20));
            Panel2.Left = Conversions.ToInteger(Math.Round(Conversions.ToDouble(Operators.SubtractObject(this.Width / 2.0d, Panel2.Width / 2.0d))));

            SetRadioButtons(mCalendarItem.Program.Maximum);
            PanelSingleDouble.Visible = mCalendarItem.Program.Maximum == 4;

            rdb1block.Text = "Tot: " + mCalendarItem.StopTime.ToString("HH:mm");
            if (mNextCalendarItem != null)
                rdb2Blocks.Text = "Tot: " + mNextCalendarItem.StopTime.ToString("HH:mm");
            else
            {
                rdb2Blocks.Text = "-";
                rdb2Blocks.Enabled = false;
            }

            Timer1.Interval = 60000; // 1 minute
            Timer1.Start();
        }

        private void SetRadioButtons(int aMaximum)
        {
            // reset all
            txtName2.Visible = false;
            lblName2.Visible = false;
            btn2.Visible = false;
            RadioButton2.Visible = false;
            txtName3.Visible = false;
            lblName3.Visible = false;
            btn3.Visible = false;
            RadioButton3.Visible = false;
            if (aMaximum > 2)
            {
                txtName2.Visible = true;
                lblName2.Visible = true;
                btn2.Visible = true;
                RadioButton2.Visible = true;
                if (aMaximum > 3)
                {
                    txtName3.Visible = true;
                    lblName3.Visible = true;
                    btn3.Visible = true;
                    RadioButton3.Visible = true;
                }
            }
            SetLayout();
        }
        private void Button_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;

            Timer1.Stop();
            if (Operators.CompareString(btn.Text, "", false) == 0)
            {
                if (RadioButton1.Checked)
                {
                    txtName1.DroppedDown = false;
                    mSecondMemberId1 = 0;
                    PictureBox1.Visible = false;
                    if (mFilter1.Length > 0)
                    {
                        mFilter1 = mFilter1.Substring(0, mFilter1.Length - 1);
                    }
                    else
                    {
                        DLGeneral1.STMEMBERQUICKPICK.Clear();
                        return;
                    }
                }
                else if (RadioButton2.Checked)
                {
                    txtName2.DroppedDown = false;
                    mSecondMemberId2 = 0;
                    PictureBox2.Visible = false;
                    if (mFilter2.Length > 0)
                    {
                        mFilter2 = mFilter2.Substring(0, mFilter2.Length - 1);
                    }
                    else
                    {
                        DlGeneral2.STMEMBERQUICKPICK.Clear();
                        return;
                    }
                }
                else if (RadioButton3.Checked)
                {
                    txtName3.DroppedDown = false;
                    mSecondMemberId3 = 0;
                    PictureBox3.Visible = false;
                    if (mFilter3.Length > 0)
                    {
                        mFilter3 = mFilter3.Substring(0, mFilter3.Length - 1);
                    }
                    else
                    {
                        DlGeneral3.STMEMBERQUICKPICK.Clear();
                        return;
                    }
                }
            }
            else
            {
                if (RadioButton1.Checked)
                    mFilter1 = mFilter1 + btn.Text;
                else if (RadioButton2.Checked)
                    mFilter2 = mFilter2 + btn.Text;
                else if (RadioButton3.Checked)
                    mFilter3 = mFilter3 + btn.Text;
            }
            if (RadioButton1.Checked)
            {
                lblFilter.Text = mFilter1;
                if (Operators.CompareString(mFilter1, "", false) == 0)
                    MyProject.Application.ConnectedUser.TableAdapters.MEMBERQUICKPICKTableAdapter.FillByFilter(DLGeneral1.STMEMBERQUICKPICK, "NOFILTER", MyProject.Application.ConnectedUser.CurrentClub.Id);
                else
                {
                    MyProject.Application.ConnectedUser.TableAdapters.MEMBERQUICKPICKTableAdapter.FillByFilter(DLGeneral1.STMEMBERQUICKPICK, "%" + mFilter1 + "%", MyProject.Application.ConnectedUser.CurrentClub.Id);
                }
                btn1.Enabled = DLGeneral1.STMEMBERQUICKPICK.Rows.Count > 0;
            }
            else if (RadioButton2.Checked)
            {
                lblFilter.Text = mFilter2;
                if (Operators.CompareString(mFilter2, "", false) == 0)
                    MyProject.Application.ConnectedUser.TableAdapters.MEMBERQUICKPICKTableAdapter.FillByFilter(DlGeneral2.STMEMBERQUICKPICK, "NOFILTER", MyProject.Application.ConnectedUser.CurrentClub.Id);
                else
                {
                    MyProject.Application.ConnectedUser.TableAdapters.MEMBERQUICKPICKTableAdapter.FillByFilter(DlGeneral2.STMEMBERQUICKPICK, "%" + mFilter2 + "%", MyProject.Application.ConnectedUser.CurrentClub.Id);
                }
                btn2.Enabled = DlGeneral2.STMEMBERQUICKPICK.Rows.Count > 0;
            }
            else if (RadioButton3.Checked)
            {
                lblFilter.Text = mFilter3;
                if (Operators.CompareString(mFilter3, "", false) == 0)
                    MyProject.Application.ConnectedUser.TableAdapters.MEMBERQUICKPICKTableAdapter.FillByFilter(DlGeneral3.STMEMBERQUICKPICK, "NOFILTER", MyProject.Application.ConnectedUser.CurrentClub.Id);
                else
                {
                    MyProject.Application.ConnectedUser.TableAdapters.MEMBERQUICKPICKTableAdapter.FillByFilter(DlGeneral3.STMEMBERQUICKPICK, "%" + mFilter3 + "%", MyProject.Application.ConnectedUser.CurrentClub.Id);
                }
                btn3.Enabled = DlGeneral3.STMEMBERQUICKPICK.Rows.Count > 0;
            }
            if (RadioButton1.Checked)
                txtName1_TextChanged(null, null);
            else if (RadioButton2.Checked)
                txtName2_TextChanged(null, null);
            else if (RadioButton3.Checked)
                txtName3_TextChanged(null, null);

            if (Operators.CompareString(btn.Text, "", false) == 0)
            {
                if (RadioButton1.Checked)
                {
                    this.txtName1.DroppedDown = false;
                    this.mSecondMemberId1 = 0;
                    this.PictureBox1.Visible = false;
                }
                else if (this.RadioButton2.Checked)
                {
                    this.txtName2.DroppedDown = false;
                    this.mSecondMemberId2 = 0;
                    this.PictureBox2.Visible = false;
                }
                else if (this.RadioButton3.Checked)
                {
                    this.txtName3.DroppedDown = false;
                    this.mSecondMemberId3 = 0;
                    this.PictureBox3.Visible = false;
                }
                SetLayout();
            }

            Timer1.Start();

        }

        private void ReservationFailed()
        {
            ClubCheckIn.My.MyProject.Application.ConnectedUser.TableAdapters.MemberSetTableAdapter.DeleteByCalId(this.mCalendarItem.Id);
            if (mNextCalendarItem != null && rdb2Blocks.Checked)
                ClubCheckIn.My.MyProject.Application.ConnectedUser.TableAdapters.MemberSetTableAdapter.DeleteByCalId(this.mNextCalendarItem.Id);
        }
        private void btnReady_Click(object sender, EventArgs e)
        {

            // check valid input
            try
            {

                if (this.mSecondMemberId1 == 0)
                {
                    this.btnready.Enabled = false;
                    this.PictureBox1.Visible = false;
                    return;
                }
                if (this.mSecondMemberId1 == this.mMemberId)
                {
                    this.btnready.Enabled = false;
                    this.PictureBox1.Visible = false;
                    return;
                }
                if (this.mCalendarItem.Program.Maximum > 2 & this.txtName2.Visible)
                {
                    if (this.mSecondMemberId2 == 0)
                    {
                        this.btnready.Enabled = false;
                        this.PictureBox1.Visible = false;
                        return;
                    }
                    if (this.mSecondMemberId2 == this.mMemberId)
                    {
                        this.btnready.Enabled = false;
                        this.PictureBox2.Visible = false;
                        return;
                    }
                    if (this.mCalendarItem.Program.Maximum > 3)
                    {
                        if (this.mSecondMemberId3 == 0)
                        {
                            this.btnready.Enabled = false;
                            this.PictureBox3.Visible = false;
                            return;
                        }
                        if (this.mSecondMemberId3 == this.mMemberId)
                        {
                            this.btnready.Enabled = false;
                            this.PictureBox3.Visible = false;
                            return;
                        }
                    }
                }

                this.DialogResult = DialogResult.OK;
                TouchDialog dlg;
                Member oMember = new Member(MyProject.Application.ConnectedUser, this.mSecondMemberId1);
                Drabezo.TorveNo.BusinessLayer.ReturnModel model;
                Drabezo.TorveNo.BusinessLayer.ReturnModel model2 = new Drabezo.TorveNo.BusinessLayer.ReturnModel();
                model2.ReturnCode = 0;
                string line = string.Empty;
                string line2 = string.Empty;
                try
                {
                    if (mNextCalendarItem != null && rdb2Blocks.Checked)
                    {
                        model2 = this.mMember.Reservations.Add(mNextCalendarItem.Id, 1, Drabezo.TorveNo.BusinessLayer.LogType.Registration, "Club Check-In");
                        line2 = model2.Message;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    string message = ex.Message;
                    if (message.IndexOf(".") > 0)
                    {
                        message = message.Substring(0, message.IndexOf("."));
                    }

                    this.ReservationFailed();
                    dlg = new TouchDialog(this.mMember.FullName + Constants.vbCrLf + message, false, false, 800, 0, 2500);
                    dlg.ShowDialog();
                    this.btnready.Enabled = false;
                    this.DialogResult = DialogResult.Cancel;
                    ProjectData.ClearProjectError();
                    return;
                }

                if (Conversions.ToInteger(model2.ReturnCode) != 0)
                {
                    this.ReservationFailed();
                    dlg = new TouchDialog(this.mMember.FullName + Constants.vbCrLf + line2.ToString(), false, false, 800, 0, 2500);
                    dlg.ShowDialog();
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
                try
                {
                    model = oMember.Reservations.Add(this.mCalendarItem.Id, 1, Drabezo.TorveNo.BusinessLayer.LogType.Registration, "Club Check-In");
                    line = model.Message;
                    if (mNextCalendarItem != null && rdb2Blocks.Checked)
                    {
                        model2 = oMember.Reservations.Add(mNextCalendarItem.Id, 1, Drabezo.TorveNo.BusinessLayer.LogType.Registration, "Club Check-In");
                        line2 = model2.Message;
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    string message = ex.Message;
                    if (message.IndexOf(".") > 0)
                    {
                        message = message.Substring(0, message.IndexOf("."));
                    }

                    this.ReservationFailed();
                    dlg = new TouchDialog(oMember.FullName + Constants.vbCrLf + message, false, false, 800, 0, 2500);
                    dlg.ShowDialog();
                    this.btnready.Enabled = false;
                    this.DialogResult = DialogResult.Cancel;
                    ProjectData.ClearProjectError();
                    return;
                }

                if (Conversions.ToInteger(model.ReturnCode) != 0)
                {
                    this.ReservationFailed();
                    dlg = new TouchDialog(oMember.FullName + Constants.vbCrLf + line.ToString(), false, false, 800, 0, 2500);
                    dlg.ShowDialog();
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
                else if (Conversions.ToInteger(model2.ReturnCode) != 0)
                {
                    this.ReservationFailed();
                    dlg = new TouchDialog(oMember.FullName + Constants.vbCrLf + line2, false, false, 800, 0, 2500);
                    dlg.ShowDialog();
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }
                else
                {
                    if (this.mSecondMemberId2 > 0 & this.txtName2.Visible)
                    {
                        Member member = new Member(MyProject.Application.ConnectedUser, this.mSecondMemberId2);
                        try
                        {
                            model = member.Reservations.Add(this.mCalendarItem.Id, 1, Drabezo.TorveNo.BusinessLayer.LogType.Registration, "Club Check-In");
                            line = model.Message;
                            if (mNextCalendarItem != null && rdb2Blocks.Checked)
                            {
                                model2 = member.Reservations.Add(mNextCalendarItem.Id, 1, Drabezo.TorveNo.BusinessLayer.LogType.Registration, "Club Check-In");
                                line2 = model2.Message;
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            string message = ex.Message;
                            if (message.IndexOf(".") > 0)
                            {
                                message = message.Substring(0, message.IndexOf("."));
                            }

                            this.ReservationFailed();
                            dlg = new TouchDialog(member.FullName + Constants.vbCrLf + message, false, false, 800, 0, 2500);
                            dlg.ShowDialog();
                            this.btnready.Enabled = false;
                            this.DialogResult = DialogResult.Cancel;
                            ProjectData.ClearProjectError();
                            return;
                        }

                        if (Conversions.ToInteger(model.ReturnCode) != 0)
                        {
                            this.ReservationFailed();
                            dlg = new TouchDialog(member.FullName + Constants.vbCrLf + line.ToString(), false, false, 800, 0, 2500);
                            dlg.ShowDialog();
                            this.DialogResult = DialogResult.Cancel;
                            return;
                        }
                        else if (Conversions.ToInteger(model2.ReturnCode) != 0)
                        {
                            this.ReservationFailed();
                            dlg = new TouchDialog(member.FullName + Constants.vbCrLf + line2, false, false, 800, 0, 2500);
                            dlg.ShowDialog();
                            this.DialogResult = DialogResult.Cancel;
                            return;
                        }

                    }
                    if (this.mSecondMemberId3 > 0 & this.txtName3.Visible)
                    {
                        Member member2 = new Member(MyProject.Application.ConnectedUser, this.mSecondMemberId3);
                        try
                        {
                            model = member2.Reservations.Add(this.mCalendarItem.Id, 1, Drabezo.TorveNo.BusinessLayer.LogType.Registration, "Club Check-In");
                            line = model.Message;
                            if (mNextCalendarItem != null && rdb2Blocks.Checked)
                            {
                                model2 = member2.Reservations.Add(mNextCalendarItem.Id, 1, Drabezo.TorveNo.BusinessLayer.LogType.Registration, "Club Check-In");
                                line2 = model2.Message;
                            }
                        }
                        catch (Exception ex)
                        {
                            ProjectData.SetProjectError(ex);
                            string message = ex.Message;
                            if (message.IndexOf(".") > 0)
                            {
                                message = message.Substring(0, message.IndexOf("."));
                            }

                            this.ReservationFailed();
                            dlg = new TouchDialog(member2.FullName + Constants.vbCrLf + message, false, false, 800, 0, 2500);
                            dlg.ShowDialog();
                            this.btnready.Enabled = false;
                            this.DialogResult = DialogResult.Cancel;
                            ProjectData.ClearProjectError();
                            return;
                        }
                        if (Conversions.ToInteger(model.ReturnCode) != 0)
                        {
                            this.ReservationFailed();
                            dlg = new TouchDialog(member2.FullName + Constants.vbCrLf + line.ToString(), false, false, 800, 0, 2500);
                            dlg.ShowDialog();
                            this.DialogResult = DialogResult.Cancel;
                            return;
                        }
                        else if (Conversions.ToInteger(model2.ReturnCode) != 0)
                        {
                            this.ReservationFailed();
                            dlg = new TouchDialog(member2.FullName + Constants.vbCrLf + line2, false, false, 800, 0, 2500);
                            dlg.ShowDialog();
                            this.DialogResult = DialogResult.Cancel;
                            return;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                this.DialogResult = DialogResult.Cancel;
                ProjectData.ClearProjectError();
            }
            this.Close();
        }
        public SecondPersonForm(Drabezo.TorveNo.BusinessLayer.CalendarItem aCalendaritem, Drabezo.TorveNo.BusinessLayer.Member aMember)
        {
            this.Load += new System.EventHandler(this.SecondPersonForm_Load);
            this.mSecondMemberId1 = 0;
            this.mSecondMemberId2 = 0;
            this.mSecondMemberId3 = 0;
            this.mFilter1 = string.Empty;
            this.mFilter2 = string.Empty;
            this.mFilter3 = string.Empty;

            InitializeComponent();

            this.mCalendarItem = aCalendaritem;
            this.mMember = aMember;
            this.mMemberId = this.mMember.MemberId;

            int? result;
            result = (int?)MyProject.Application.ConnectedUser.TableAdapters.CalendarTableAdapter.GetByExactStarttime(aCalendaritem.SetId, aCalendaritem.StopTime, aCalendaritem.RoomId);
            if (result != null)
            {//next calendar item used, when reservation is for two timeblocks, asking impossible while reserved
                mNextCalendarItem = new Drabezo.TorveNo.BusinessLayer.CalendarItem(MyProject.Application.ConnectedUser, (int)result, 0);
                if (mNextCalendarItem.CountCurrentReservations > 0)
                    rdb2Blocks.Enabled = false;
            }
            this.btnready.Enabled = false;
        }

        private void btnback_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void txtName1_TextChanged(object sender, EventArgs e)
        {
            var enumerator = default(IEnumerator);
            try
            {
                enumerator = this.DLGeneral1.STMEMBERQUICKPICK.Rows.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    DLGeneral.STMEMBERQUICKPICKRow member = (DLGeneral.STMEMBERQUICKPICKRow)enumerator.Current;
                    if ((this.txtName1.Text.Trim().Length > 0) && (Operators.CompareString(this.txtName1.Text.ToUpper(), member.fullname.ToUpper(), false) == 0))
                    {
                        this.mSecondMemberId1 = member.member_id;
                        this.PictureBox1.Visible = true;
                        this.SetLayout();
                        return;
                    }
                    this.mSecondMemberId1 = 0;
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            this.SetLayout();
            this.PictureBox1.Visible = false;
        }

        private void txtName2_TextChanged(object sender, EventArgs e)
        {
            var enumerator = default(IEnumerator);
            try
            {
                enumerator = this.DlGeneral2.STMEMBERQUICKPICK.Rows.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    DLGeneral.STMEMBERQUICKPICKRow member = (DLGeneral.STMEMBERQUICKPICKRow)enumerator.Current;
                    if ((this.txtName2.Text.Trim().Length > 0) && (Operators.CompareString(this.txtName2.Text.ToUpper(), member.fullname.ToUpper(), false) == 0))
                    {
                        this.mSecondMemberId2 = member.member_id;
                        this.PictureBox2.Visible = true;
                        this.SetLayout();
                        return;
                    }
                    this.mSecondMemberId2 = 0;
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            this.SetLayout();
            this.PictureBox2.Visible = false;
        }

        private void txtName3_TextChanged(object sender, EventArgs e)
        {
            var enumerator = default(IEnumerator);
            try
            {
                enumerator = this.DlGeneral3.STMEMBERQUICKPICK.Rows.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    DLGeneral.STMEMBERQUICKPICKRow member = (DLGeneral.STMEMBERQUICKPICKRow)enumerator.Current;
                    if ((this.txtName3.Text.Trim().Length > 0) && (Operators.CompareString(this.txtName3.Text.ToUpper(), member.fullname.ToUpper(), false) == 0))
                    {
                        this.mSecondMemberId3 = member.member_id;
                        this.PictureBox3.Visible = true;
                        this.SetLayout();
                        return;
                    }
                    this.mSecondMemberId3 = 0;
                }
            }
            finally
            {
                if (enumerator is IDisposable)
                {
                    (enumerator as IDisposable).Dispose();
                }
            }
            this.SetLayout();
            this.PictureBox3.Visible = false;
        }

        private void btn1_click(object sender, EventArgs e)
        {
            this.txtName1.DroppedDown = !this.txtName1.DroppedDown;
        }

        private void btn2_click(object sender, EventArgs e)
        {
            this.txtName2.DroppedDown = !this.txtName2.DroppedDown;
        }

        private void btn3_click(object sender, EventArgs e)
        {
            this.txtName3.DroppedDown = !this.txtName3.DroppedDown;
        }
        private void SetLayout()
        {
            this.btnready.Enabled = false;
            if ((mSecondMemberId1 > 0) && !(mSecondMemberId1 == mMemberId))
            {
                if (!this.txtName2.Visible && !this.txtName3.Visible)
                {
                    this.btnready.Enabled = true;
                }
                else
                {
                    if ((this.txtName2.Visible && !this.txtName3.Visible) && ((this.mSecondMemberId2 > 0) && (((this.mSecondMemberId2 != this.mMemberId) && (this.mSecondMemberId1 != this.mSecondMemberId2)))))
                    {
                        this.btnready.Enabled = true;
                    }
                    if ((this.txtName2.Visible && this.txtName3.Visible) && ((this.mSecondMemberId2 > 0) && ((((((this.mSecondMemberId2 != this.mMemberId) && (this.mSecondMemberId3 > 0)) && (((this.mSecondMemberId3 != this.mMemberId) && (this.mSecondMemberId1 != this.mSecondMemberId2)) && (this.mSecondMemberId2 != this.mSecondMemberId3))) && (this.mSecondMemberId1 != this.mSecondMemberId3))))))
                    {
                        this.btnready.Enabled = true;
                    }
                }
            }
            this.btn1.Enabled = this.DLGeneral1.STMEMBERQUICKPICK.Rows.Count > 0;
            this.btn2.Enabled = this.DlGeneral2.STMEMBERQUICKPICK.Rows.Count > 0;
            this.btn3.Enabled = this.DlGeneral3.STMEMBERQUICKPICK.Rows.Count > 0;
        }

        private void RadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.RadioButton1.Checked)
            {
                this.txtName1.Focus();
                this.lblFilter.Text = this.mFilter1;
            }
        }

        private void RadioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (this.RadioButton2.Checked)
            {
                this.txtName2.Focus();
                this.lblFilter.Text = this.mFilter2;
            }
        }

        private void RadioButton3_CheckedChanged(object sender, EventArgs e)
        {
            if (this.RadioButton3.Checked)
            {
                this.txtName3.Focus();
                this.lblFilter.Text = this.mFilter3;
            }
        }

        private void RadioSingle_CheckedChanged(object sender, EventArgs e)
        {
            if (this.RadioSingle.Checked)
            {
                this.RadioDouble.Checked = false;
                this.SetRadioButtons(2);
            }
        }

        private void RadioDouble_CheckedChanged(object sender, EventArgs e)
        {
            if (this.RadioDouble.Checked)
            {
                this.RadioSingle.Checked = false;
                this.SetRadioButtons(4);
            }
        }

        private void lblName2_Click(object sender, EventArgs e)
        {
            this.RadioButton2.Checked = true;
        }

        private void lblName3_Click(object sender, EventArgs e)
        {
            this.RadioButton3.Checked = true;
        }

        private void lblName_Click(object sender, EventArgs e)
        {
            this.RadioButton1.Checked = true;
        }

        private void txtName1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RadioButton1.Checked = true;
        }

        private void txtName2_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RadioButton2.Checked = true;
        }

        private void txtName3_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RadioButton3.Checked = true;
        }
    }
}
