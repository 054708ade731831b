/*
 * Lets the cashier enter a start or end cash balance for a register and saves it as a balance
 * record. Each coin or note button only moves focus to its count box. The inherited on-screen
 * keypad then adds digits to whichever box has focus, or to the total box in the tool strip when
 * none does. Every change to a count box reruns CalculateTotal, which multiplies each count by its
 * denomination value and writes the sum into the total box. That box's TextChanged handler enables
 * OK and caches the value in mAmount, and OK inserts or updates the balance, refreshes the main
 * form and closes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
	/// <summary>
	/// Relies on members inherited from BasePopForm: ToolStripTextBox1, btnOK, btnBill,
	/// NumKeyboard, Translate, IsNum and the keypad click handlers overridden below.
	/// </summary>
	[DesignerGenerated()]
	public class CashBalanceForm : BasePopForm
	{

		//UserControl overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so this check skips it; the
			// base dispose runs either way.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Backing fields for the controls. Assign through the matching properties instead, because
		/// the button properties attach their click handlers only in their setters.
		/// </summary>
		private Button _Button100EUR;
		private Button _Button50EUR;
		private Button _Button20EUR;
		private Button _Button10EUR;
		private Button _Button5EURO;
		private Button _Button200EUR;
		private Button _Button500EUR;
		private TextBox _txt5e;
		private TextBox _txt10e;
		private TextBox _txt20e;
		private TextBox _txt50e;
		private TextBox _txt100e;
		private TextBox _txt200e;
		private TextBox _txt500e;
		private Button _btn1Cent;
		private Button _btn2Cent;
		private Button _btn5Cent;
		private Button _btn10Cent;
		private Button _btn20Cent;
		private Button _btn50Cent;
		private Button _btn1;
		private Button _btn2;
		private TextBox _txt1cent;
		private TextBox _txt2cent;
		private TextBox _txt5cent;
		private TextBox _txt2;
		private TextBox _txt1;
		private TextBox _txt50cent;
		private TextBox _txt20cent;
		private TextBox _txt10cent;
		private Label _lblTop;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CashBalanceForm));
			this.Button100EUR = new System.Windows.Forms.Button();
			this.Button50EUR = new System.Windows.Forms.Button();
			this.Button20EUR = new System.Windows.Forms.Button();
			this.Button10EUR = new System.Windows.Forms.Button();
			this.Button5EURO = new System.Windows.Forms.Button();
			this.Button200EUR = new System.Windows.Forms.Button();
			this.Button500EUR = new System.Windows.Forms.Button();
			this.txt5e = new System.Windows.Forms.TextBox();
			this.txt10e = new System.Windows.Forms.TextBox();
			this.txt20e = new System.Windows.Forms.TextBox();
			this.txt50e = new System.Windows.Forms.TextBox();
			this.txt100e = new System.Windows.Forms.TextBox();
			this.txt200e = new System.Windows.Forms.TextBox();
			this.txt500e = new System.Windows.Forms.TextBox();
			this.btn1Cent = new System.Windows.Forms.Button();
			this.btn2Cent = new System.Windows.Forms.Button();
			this.btn5Cent = new System.Windows.Forms.Button();
			this.btn10Cent = new System.Windows.Forms.Button();
			this.btn20Cent = new System.Windows.Forms.Button();
			this.btn50Cent = new System.Windows.Forms.Button();
			this.btn1 = new System.Windows.Forms.Button();
			this.btn2 = new System.Windows.Forms.Button();
			this.txt1cent = new System.Windows.Forms.TextBox();
			this.txt2cent = new System.Windows.Forms.TextBox();
			this.txt5cent = new System.Windows.Forms.TextBox();
			this.txt2 = new System.Windows.Forms.TextBox();
			this.txt1 = new System.Windows.Forms.TextBox();
			this.txt50cent = new System.Windows.Forms.TextBox();
			this.txt20cent = new System.Windows.Forms.TextBox();
			this.txt10cent = new System.Windows.Forms.TextBox();
			this.lblTop = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// Button100EUR
			// 
			this.Button100EUR.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Button100EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button100EUR.BackgroundImage");
			this.Button100EUR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Button100EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.Button100EUR.FlatAppearance.BorderSize = 0;
			this.Button100EUR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Button100EUR.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button100EUR.ForeColor = System.Drawing.Color.White;
			this.Button100EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.Button100EUR.Location = new System.Drawing.Point(242, 403);
			this.Button100EUR.Name = "Button100EUR";
			this.Button100EUR.Size = new System.Drawing.Size(108, 52);
			this.Button100EUR.TabIndex = 3;
			this.Button100EUR.UseVisualStyleBackColor = false;
			// 
			// Button50EUR
			// 
			this.Button50EUR.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Button50EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button50EUR.BackgroundImage");
			this.Button50EUR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Button50EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.Button50EUR.FlatAppearance.BorderSize = 0;
			this.Button50EUR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Button50EUR.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button50EUR.ForeColor = System.Drawing.Color.White;
			this.Button50EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.Button50EUR.Location = new System.Drawing.Point(242, 333);
			this.Button50EUR.Name = "Button50EUR";
			this.Button50EUR.Size = new System.Drawing.Size(108, 52);
			this.Button50EUR.TabIndex = 4;
			this.Button50EUR.UseVisualStyleBackColor = false;
			// 
			// Button20EUR
			// 
			this.Button20EUR.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Button20EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button20EUR.BackgroundImage");
			this.Button20EUR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Button20EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.Button20EUR.FlatAppearance.BorderSize = 0;
			this.Button20EUR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Button20EUR.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button20EUR.ForeColor = System.Drawing.Color.White;
			this.Button20EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.Button20EUR.Location = new System.Drawing.Point(242, 265);
			this.Button20EUR.Name = "Button20EUR";
			this.Button20EUR.Size = new System.Drawing.Size(108, 52);
			this.Button20EUR.TabIndex = 5;
			this.Button20EUR.UseVisualStyleBackColor = false;
			// 
			// Button10EUR
			// 
			this.Button10EUR.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Button10EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button10EUR.BackgroundImage");
			this.Button10EUR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Button10EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.Button10EUR.FlatAppearance.BorderSize = 0;
			this.Button10EUR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Button10EUR.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button10EUR.ForeColor = System.Drawing.Color.White;
			this.Button10EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.Button10EUR.Location = new System.Drawing.Point(242, 195);
			this.Button10EUR.Name = "Button10EUR";
			this.Button10EUR.Size = new System.Drawing.Size(108, 52);
			this.Button10EUR.TabIndex = 6;
			this.Button10EUR.UseVisualStyleBackColor = false;
			// 
			// Button5EURO
			// 
			this.Button5EURO.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Button5EURO.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button5EURO.BackgroundImage");
			this.Button5EURO.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Button5EURO.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.Button5EURO.FlatAppearance.BorderSize = 0;
			this.Button5EURO.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Button5EURO.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button5EURO.ForeColor = System.Drawing.Color.White;
			this.Button5EURO.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.Button5EURO.Location = new System.Drawing.Point(242, 125);
			this.Button5EURO.Name = "Button5EURO";
			this.Button5EURO.Size = new System.Drawing.Size(108, 52);
			this.Button5EURO.TabIndex = 7;
			this.Button5EURO.UseVisualStyleBackColor = false;
			// 
			// Button200EUR
			// 
			this.Button200EUR.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Button200EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button200EUR.BackgroundImage");
			this.Button200EUR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Button200EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.Button200EUR.FlatAppearance.BorderSize = 0;
			this.Button200EUR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Button200EUR.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button200EUR.ForeColor = System.Drawing.Color.White;
			this.Button200EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.Button200EUR.Location = new System.Drawing.Point(242, 473);
			this.Button200EUR.Name = "Button200EUR";
			this.Button200EUR.Size = new System.Drawing.Size(108, 52);
			this.Button200EUR.TabIndex = 9;
			this.Button200EUR.UseVisualStyleBackColor = false;
			// 
			// Button500EUR
			// 
			this.Button500EUR.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Button500EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button500EUR.BackgroundImage");
			this.Button500EUR.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.Button500EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.Button500EUR.FlatAppearance.BorderSize = 0;
			this.Button500EUR.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Button500EUR.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Button500EUR.ForeColor = System.Drawing.Color.White;
			this.Button500EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.Button500EUR.Location = new System.Drawing.Point(242, 541);
			this.Button500EUR.Name = "Button500EUR";
			this.Button500EUR.Size = new System.Drawing.Size(108, 52);
			this.Button500EUR.TabIndex = 268;
			this.Button500EUR.UseVisualStyleBackColor = false;
			// 
			// txt5e
			// 
			this.txt5e.BackColor = System.Drawing.Color.White;
			this.txt5e.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt5e.ForeColor = System.Drawing.Color.Black;
			this.txt5e.Location = new System.Drawing.Point(356, 135);
			this.txt5e.MaxLength = 6;
			this.txt5e.Name = "txt5e";
			this.txt5e.Size = new System.Drawing.Size(111, 36);
			this.txt5e.TabIndex = 269;
			this.txt5e.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt10e
			// 
			this.txt10e.BackColor = System.Drawing.Color.White;
			this.txt10e.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt10e.ForeColor = System.Drawing.Color.Black;
			this.txt10e.Location = new System.Drawing.Point(356, 204);
			this.txt10e.MaxLength = 6;
			this.txt10e.Name = "txt10e";
			this.txt10e.Size = new System.Drawing.Size(111, 36);
			this.txt10e.TabIndex = 270;
			this.txt10e.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt20e
			// 
			this.txt20e.BackColor = System.Drawing.Color.White;
			this.txt20e.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt20e.ForeColor = System.Drawing.Color.Black;
			this.txt20e.Location = new System.Drawing.Point(356, 273);
			this.txt20e.MaxLength = 6;
			this.txt20e.Name = "txt20e";
			this.txt20e.Size = new System.Drawing.Size(111, 36);
			this.txt20e.TabIndex = 271;
			this.txt20e.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt50e
			// 
			this.txt50e.BackColor = System.Drawing.Color.White;
			this.txt50e.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt50e.ForeColor = System.Drawing.Color.Black;
			this.txt50e.Location = new System.Drawing.Point(356, 342);
			this.txt50e.MaxLength = 6;
			this.txt50e.Name = "txt50e";
			this.txt50e.Size = new System.Drawing.Size(111, 36);
			this.txt50e.TabIndex = 272;
			this.txt50e.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt100e
			// 
			this.txt100e.BackColor = System.Drawing.Color.White;
			this.txt100e.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt100e.ForeColor = System.Drawing.Color.Black;
			this.txt100e.Location = new System.Drawing.Point(356, 411);
			this.txt100e.MaxLength = 6;
			this.txt100e.Name = "txt100e";
			this.txt100e.Size = new System.Drawing.Size(111, 36);
			this.txt100e.TabIndex = 273;
			this.txt100e.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt200e
			// 
			this.txt200e.BackColor = System.Drawing.Color.White;
			this.txt200e.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt200e.ForeColor = System.Drawing.Color.Black;
			this.txt200e.Location = new System.Drawing.Point(356, 480);
			this.txt200e.MaxLength = 6;
			this.txt200e.Name = "txt200e";
			this.txt200e.Size = new System.Drawing.Size(111, 36);
			this.txt200e.TabIndex = 274;
			this.txt200e.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt500e
			// 
			this.txt500e.BackColor = System.Drawing.Color.White;
			this.txt500e.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt500e.ForeColor = System.Drawing.Color.Black;
			this.txt500e.Location = new System.Drawing.Point(356, 549);
			this.txt500e.MaxLength = 6;
			this.txt500e.Name = "txt500e";
			this.txt500e.Size = new System.Drawing.Size(111, 36);
			this.txt500e.TabIndex = 275;
			this.txt500e.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// btn1Cent
			// 
			this.btn1Cent.BackColor = System.Drawing.Color.Transparent;
			this.btn1Cent.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn1Cent.BackgroundImage");
			this.btn1Cent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn1Cent.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn1Cent.FlatAppearance.BorderSize = 0;
			this.btn1Cent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn1Cent.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn1Cent.ForeColor = System.Drawing.Color.White;
			this.btn1Cent.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn1Cent.Location = new System.Drawing.Point(27, 123);
			this.btn1Cent.Name = "btn1Cent";
			this.btn1Cent.Size = new System.Drawing.Size(54, 58);
			this.btn1Cent.TabIndex = 276;
			this.btn1Cent.UseVisualStyleBackColor = false;
			// 
			// btn2Cent
			// 
			this.btn2Cent.BackColor = System.Drawing.Color.Transparent;
			this.btn2Cent.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn2Cent.BackgroundImage");
			this.btn2Cent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn2Cent.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn2Cent.FlatAppearance.BorderSize = 0;
			this.btn2Cent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn2Cent.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn2Cent.ForeColor = System.Drawing.Color.White;
			this.btn2Cent.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn2Cent.Location = new System.Drawing.Point(27, 192);
			this.btn2Cent.Name = "btn2Cent";
			this.btn2Cent.Size = new System.Drawing.Size(54, 49);
			this.btn2Cent.TabIndex = 277;
			this.btn2Cent.UseVisualStyleBackColor = false;
			// 
			// btn5Cent
			// 
			this.btn5Cent.BackColor = System.Drawing.Color.Transparent;
			this.btn5Cent.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn5Cent.BackgroundImage");
			this.btn5Cent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn5Cent.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn5Cent.FlatAppearance.BorderSize = 0;
			this.btn5Cent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn5Cent.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn5Cent.ForeColor = System.Drawing.Color.White;
			this.btn5Cent.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn5Cent.Location = new System.Drawing.Point(27, 261);
			this.btn5Cent.Name = "btn5Cent";
			this.btn5Cent.Size = new System.Drawing.Size(50, 50);
			this.btn5Cent.TabIndex = 278;
			this.btn5Cent.UseVisualStyleBackColor = false;
			// 
			// btn10Cent
			// 
			this.btn10Cent.BackColor = System.Drawing.Color.Transparent;
			this.btn10Cent.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn10Cent.BackgroundImage");
			this.btn10Cent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn10Cent.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn10Cent.FlatAppearance.BorderSize = 0;
			this.btn10Cent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn10Cent.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn10Cent.ForeColor = System.Drawing.Color.White;
			this.btn10Cent.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn10Cent.Location = new System.Drawing.Point(19, 322);
			this.btn10Cent.Name = "btn10Cent";
			this.btn10Cent.Size = new System.Drawing.Size(70, 70);
			this.btn10Cent.TabIndex = 279;
			this.btn10Cent.UseVisualStyleBackColor = false;
			// 
			// btn20Cent
			// 
			this.btn20Cent.BackColor = System.Drawing.Color.Transparent;
			this.btn20Cent.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn20Cent.BackgroundImage");
			this.btn20Cent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn20Cent.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn20Cent.FlatAppearance.BorderSize = 0;
			this.btn20Cent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn20Cent.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn20Cent.ForeColor = System.Drawing.Color.White;
			this.btn20Cent.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn20Cent.Location = new System.Drawing.Point(13, 383);
			this.btn20Cent.Name = "btn20Cent";
			this.btn20Cent.Size = new System.Drawing.Size(80, 80);
			this.btn20Cent.TabIndex = 280;
			this.btn20Cent.UseVisualStyleBackColor = false;
			// 
			// btn50Cent
			// 
			this.btn50Cent.BackColor = System.Drawing.Color.Transparent;
			this.btn50Cent.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn50Cent.BackgroundImage");
			this.btn50Cent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn50Cent.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn50Cent.FlatAppearance.BorderSize = 0;
			this.btn50Cent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn50Cent.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn50Cent.ForeColor = System.Drawing.Color.White;
			this.btn50Cent.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn50Cent.Location = new System.Drawing.Point(20, 454);
			this.btn50Cent.Name = "btn50Cent";
			this.btn50Cent.Size = new System.Drawing.Size(65, 65);
			this.btn50Cent.TabIndex = 281;
			this.btn50Cent.UseVisualStyleBackColor = false;
			// 
			// btn1
			// 
			this.btn1.BackColor = System.Drawing.Color.Transparent;
			this.btn1.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn1.BackgroundImage");
			this.btn1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn1.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn1.FlatAppearance.BorderSize = 0;
			this.btn1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn1.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn1.ForeColor = System.Drawing.Color.White;
			this.btn1.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn1.Location = new System.Drawing.Point(15, 526);
			this.btn1.Name = "btn1";
			this.btn1.Size = new System.Drawing.Size(77, 77);
			this.btn1.TabIndex = 282;
			this.btn1.UseVisualStyleBackColor = false;
			// 
			// btn2
			// 
			this.btn2.BackColor = System.Drawing.Color.Transparent;
			this.btn2.BackgroundImage = (System.Drawing.Image)resources.GetObject("btn2.BackgroundImage");
			this.btn2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.btn2.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
			this.btn2.FlatAppearance.BorderSize = 0;
			this.btn2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btn2.Font = new System.Drawing.Font("Comic Sans MS", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btn2.ForeColor = System.Drawing.Color.White;
			this.btn2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btn2.Location = new System.Drawing.Point(15, 604);
			this.btn2.Name = "btn2";
			this.btn2.Size = new System.Drawing.Size(77, 77);
			this.btn2.TabIndex = 283;
			this.btn2.UseVisualStyleBackColor = false;
			// 
			// txt1cent
			// 
			this.txt1cent.BackColor = System.Drawing.Color.White;
			this.txt1cent.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt1cent.ForeColor = System.Drawing.Color.Black;
			this.txt1cent.Location = new System.Drawing.Point(110, 135);
			this.txt1cent.MaxLength = 6;
			this.txt1cent.Name = "txt1cent";
			this.txt1cent.Size = new System.Drawing.Size(111, 36);
			this.txt1cent.TabIndex = 284;
			this.txt1cent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt2cent
			// 
			this.txt2cent.BackColor = System.Drawing.Color.White;
			this.txt2cent.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt2cent.ForeColor = System.Drawing.Color.Black;
			this.txt2cent.Location = new System.Drawing.Point(109, 204);
			this.txt2cent.MaxLength = 6;
			this.txt2cent.Name = "txt2cent";
			this.txt2cent.Size = new System.Drawing.Size(111, 36);
			this.txt2cent.TabIndex = 285;
			this.txt2cent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt5cent
			// 
			this.txt5cent.BackColor = System.Drawing.Color.White;
			this.txt5cent.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt5cent.ForeColor = System.Drawing.Color.Black;
			this.txt5cent.Location = new System.Drawing.Point(110, 273);
			this.txt5cent.MaxLength = 6;
			this.txt5cent.Name = "txt5cent";
			this.txt5cent.Size = new System.Drawing.Size(111, 36);
			this.txt5cent.TabIndex = 286;
			this.txt5cent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt2
			// 
			this.txt2.BackColor = System.Drawing.Color.White;
			this.txt2.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt2.ForeColor = System.Drawing.Color.Black;
			this.txt2.Location = new System.Drawing.Point(109, 618);
			this.txt2.MaxLength = 6;
			this.txt2.Name = "txt2";
			this.txt2.Size = new System.Drawing.Size(111, 36);
			this.txt2.TabIndex = 292;
			this.txt2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt1
			// 
			this.txt1.BackColor = System.Drawing.Color.White;
			this.txt1.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt1.ForeColor = System.Drawing.Color.Black;
			this.txt1.Location = new System.Drawing.Point(110, 549);
			this.txt1.MaxLength = 6;
			this.txt1.Name = "txt1";
			this.txt1.Size = new System.Drawing.Size(111, 36);
			this.txt1.TabIndex = 290;
			this.txt1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt50cent
			// 
			this.txt50cent.BackColor = System.Drawing.Color.White;
			this.txt50cent.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt50cent.ForeColor = System.Drawing.Color.Black;
			this.txt50cent.Location = new System.Drawing.Point(110, 480);
			this.txt50cent.MaxLength = 6;
			this.txt50cent.Name = "txt50cent";
			this.txt50cent.Size = new System.Drawing.Size(111, 36);
			this.txt50cent.TabIndex = 289;
			this.txt50cent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt20cent
			// 
			this.txt20cent.BackColor = System.Drawing.Color.White;
			this.txt20cent.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt20cent.ForeColor = System.Drawing.Color.Black;
			this.txt20cent.Location = new System.Drawing.Point(110, 411);
			this.txt20cent.MaxLength = 6;
			this.txt20cent.Name = "txt20cent";
			this.txt20cent.Size = new System.Drawing.Size(111, 36);
			this.txt20cent.TabIndex = 288;
			this.txt20cent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txt10cent
			// 
			this.txt10cent.BackColor = System.Drawing.Color.White;
			this.txt10cent.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.txt10cent.ForeColor = System.Drawing.Color.Black;
			this.txt10cent.Location = new System.Drawing.Point(109, 342);
			this.txt10cent.MaxLength = 6;
			this.txt10cent.Name = "txt10cent";
			this.txt10cent.Size = new System.Drawing.Size(111, 36);
			this.txt10cent.TabIndex = 287;
			this.txt10cent.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblTop
			// 
			this.lblTop.BackColor = System.Drawing.Color.Transparent;
			this.lblTop.Font = new System.Drawing.Font("Segoe UI", 14F);
			this.lblTop.ForeColor = System.Drawing.Color.Transparent;
			this.lblTop.Location = new System.Drawing.Point(22, 87);
			this.lblTop.Name = "lblTop";
			this.lblTop.Size = new System.Drawing.Size(702, 30);
			this.lblTop.TabIndex = 293;
			this.lblTop.Text = "Label1";
			// 
			// CashBalanceForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(1318, 781);
			this.Controls.Add(this.lblTop);
			this.Controls.Add(this.txt2);
			this.Controls.Add(this.txt1);
			this.Controls.Add(this.txt50cent);
			this.Controls.Add(this.txt20cent);
			this.Controls.Add(this.txt10cent);
			this.Controls.Add(this.txt5cent);
			this.Controls.Add(this.txt2cent);
			this.Controls.Add(this.txt1cent);
			this.Controls.Add(this.btn2);
			this.Controls.Add(this.btn1);
			this.Controls.Add(this.btn50Cent);
			this.Controls.Add(this.btn10Cent);
			this.Controls.Add(this.btn5Cent);
			this.Controls.Add(this.btn2Cent);
			this.Controls.Add(this.btn1Cent);
			this.Controls.Add(this.txt500e);
			this.Controls.Add(this.txt200e);
			this.Controls.Add(this.txt100e);
			this.Controls.Add(this.txt50e);
			this.Controls.Add(this.txt20e);
			this.Controls.Add(this.txt10e);
			this.Controls.Add(this.txt5e);
			this.Controls.Add(this.Button500EUR);
			this.Controls.Add(this.Button200EUR);
			this.Controls.Add(this.Button20EUR);
			this.Controls.Add(this.Button5EURO);
			this.Controls.Add(this.Button10EUR);
			this.Controls.Add(this.Button100EUR);
			this.Controls.Add(this.Button50EUR);
			this.Controls.Add(this.btn20Cent);
			this.Font = new System.Drawing.Font("Segoe UI", 9F);
			this.Location = new System.Drawing.Point(0, 0);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CashBalanceForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "msgChooseSubscription";
			this.Controls.SetChildIndex(this.btn20Cent, 0);
			this.Controls.SetChildIndex(this.Button50EUR, 0);
			this.Controls.SetChildIndex(this.Button100EUR, 0);
			this.Controls.SetChildIndex(this.Button10EUR, 0);
			this.Controls.SetChildIndex(this.Button5EURO, 0);
			this.Controls.SetChildIndex(this.Button20EUR, 0);
			this.Controls.SetChildIndex(this.Button200EUR, 0);
			this.Controls.SetChildIndex(this.Button500EUR, 0);
			this.Controls.SetChildIndex(this.txt5e, 0);
			this.Controls.SetChildIndex(this.txt10e, 0);
			this.Controls.SetChildIndex(this.txt20e, 0);
			this.Controls.SetChildIndex(this.txt50e, 0);
			this.Controls.SetChildIndex(this.txt100e, 0);
			this.Controls.SetChildIndex(this.txt200e, 0);
			this.Controls.SetChildIndex(this.txt500e, 0);
			this.Controls.SetChildIndex(this.btn1Cent, 0);
			this.Controls.SetChildIndex(this.btn2Cent, 0);
			this.Controls.SetChildIndex(this.btn5Cent, 0);
			this.Controls.SetChildIndex(this.btn10Cent, 0);
			this.Controls.SetChildIndex(this.btn50Cent, 0);
			this.Controls.SetChildIndex(this.btn1, 0);
			this.Controls.SetChildIndex(this.btn2, 0);
			this.Controls.SetChildIndex(this.txt1cent, 0);
			this.Controls.SetChildIndex(this.txt2cent, 0);
			this.Controls.SetChildIndex(this.txt5cent, 0);
			this.Controls.SetChildIndex(this.txt10cent, 0);
			this.Controls.SetChildIndex(this.txt20cent, 0);
			this.Controls.SetChildIndex(this.txt50cent, 0);
			this.Controls.SetChildIndex(this.txt1, 0);
			this.Controls.SetChildIndex(this.txt2, 0);
			this.Controls.SetChildIndex(this.lblTop, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The setter moves Button100EUR_Click from the old button to the new one, so the handler
		/// stays attached once. InitializeComponent assigns through this property, and that is how
		/// the click gets wired. Every button property below follows the same pattern.
		/// </summary>
		internal virtual Button Button100EUR
		{
			get
			{
				return _Button100EUR;
			}

			// Synchronized makes the setter lock on the form instance while it swaps handlers.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The delegate is built from the same method each time, so -= removes the handler
				// added by an earlier set.
				EventHandler value2 = Button100EUR_Click;
				Button button = _Button100EUR;
				if (button != null)
				{
					button.Click -= value2;
				}
				_Button100EUR = value;
				button = _Button100EUR;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button Button50EUR
		{
			get
			{
				return _Button50EUR;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Wires Button50EUR_Click_1; there is no Button50EUR_Click.
				EventHandler value2 = Button50EUR_Click_1;
				Button button = _Button50EUR;
				if (button != null)
				{
					button.Click -= value2;
				}
				_Button50EUR = value;
				button = _Button50EUR;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button Button20EUR
		{
			get
			{
				return _Button20EUR;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button20EUR_Click;
				Button button = _Button20EUR;
				if (button != null)
				{
					button.Click -= value2;
				}
				_Button20EUR = value;
				button = _Button20EUR;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button Button10EUR
		{
			get
			{
				return _Button10EUR;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button10EUR_Click;
				Button button = _Button10EUR;
				if (button != null)
				{
					button.Click -= value2;
				}
				_Button10EUR = value;
				button = _Button10EUR;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button Button5EURO
		{
			get
			{
				return _Button5EURO;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The property is named Button5EURO but wires Button5EUR_Click.
				EventHandler value2 = Button5EUR_Click;
				Button button = _Button5EURO;
				if (button != null)
				{
					button.Click -= value2;
				}
				_Button5EURO = value;
				button = _Button5EURO;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button Button200EUR
		{
			get
			{
				return _Button200EUR;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button200EUR_Click;
				Button button = _Button200EUR;
				if (button != null)
				{
					button.Click -= value2;
				}
				_Button200EUR = value;
				button = _Button200EUR;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button Button500EUR
		{
			get
			{
				return _Button500EUR;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button500EUR_Click;
				Button button = _Button500EUR;
				if (button != null)
				{
					button.Click -= value2;
				}
				_Button500EUR = value;
				button = _Button500EUR;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		/// <summary>
		/// Text box setters do no event wiring. Their TextChanged and GotFocus handlers are
		/// attached in CashBalanceForm_Load instead.
		/// </summary>
		internal virtual TextBox txt5e
		{
			get
			{
				return _txt5e;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt5e = value;
			}
		}

		internal virtual TextBox txt10e
		{
			get
			{
				return _txt10e;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt10e = value;
			}
		}

		internal virtual TextBox txt20e
		{
			get
			{
				return _txt20e;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt20e = value;
			}
		}

		internal virtual TextBox txt50e
		{
			get
			{
				return _txt50e;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt50e = value;
			}
		}

		internal virtual TextBox txt100e
		{
			get
			{
				return _txt100e;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt100e = value;
			}
		}

		internal virtual TextBox txt200e
		{
			get
			{
				return _txt200e;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt200e = value;
			}
		}

		internal virtual TextBox txt500e
		{
			get
			{
				return _txt500e;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt500e = value;
			}
		}

		/// <summary>
		/// Coin buttons use the same detach-then-attach pattern, and each focuses its own count
		/// box.
		/// </summary>
		internal virtual Button btn1Cent
		{
			get
			{
				return _btn1Cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button1centClick;
				Button button = _btn1Cent;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn1Cent = value;
				button = _btn1Cent;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button btn2Cent
		{
			get
			{
				return _btn2Cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button2centClick;
				Button button = _btn2Cent;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn2Cent = value;
				button = _btn2Cent;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button btn5Cent
		{
			get
			{
				return _btn5Cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button5centClick;
				Button button = _btn5Cent;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn5Cent = value;
				button = _btn5Cent;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button btn10Cent
		{
			get
			{
				return _btn10Cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button10centClick;
				Button button = _btn10Cent;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn10Cent = value;
				button = _btn10Cent;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button btn20Cent
		{
			get
			{
				return _btn20Cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button20centClick;
				Button button = _btn20Cent;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn20Cent = value;
				button = _btn20Cent;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual Button btn50Cent
		{
			get
			{
				return _btn50Cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = Button50cent_Click;
				Button button = _btn50Cent;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn50Cent = value;
				button = _btn50Cent;
				if (button != null)
				{
					button.Click += value2;
				}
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
				EventHandler value2 = Button1eClick;
				Button button = _btn1;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn1 = value;
				button = _btn1;
				if (button != null)
				{
					button.Click += value2;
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
				// Button2elick is wired as it stands; it focuses txt2.
				EventHandler value2 = Button2elick;
				Button button = _btn2;
				if (button != null)
				{
					button.Click -= value2;
				}
				_btn2 = value;
				button = _btn2;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		internal virtual TextBox txt1cent
		{
			get
			{
				return _txt1cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt1cent = value;
			}
		}

		internal virtual TextBox txt2cent
		{
			get
			{
				return _txt2cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt2cent = value;
			}
		}

		internal virtual TextBox txt5cent
		{
			get
			{
				return _txt5cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt5cent = value;
			}
		}

		internal virtual TextBox txt2
		{
			get
			{
				return _txt2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt2 = value;
			}
		}

		internal virtual TextBox txt1
		{
			get
			{
				return _txt1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt1 = value;
			}
		}

		internal virtual TextBox txt50cent
		{
			get
			{
				return _txt50cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt50cent = value;
			}
		}

		internal virtual TextBox txt20cent
		{
			get
			{
				return _txt20cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt20cent = value;
			}
		}

		internal virtual TextBox txt10cent
		{
			get
			{
				return _txt10cent;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txt10cent = value;
			}
		}

		/// <summary>
		/// Shows the reference balance line built in the constructor.
		/// </summary>
		internal virtual Label lblTop
		{
			get
			{
				return _lblTop;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTop = value;
			}
		}
		/// <summary>
		/// Keypad overrides: each adds one digit to the count box that last got focus (mTextbox),
		/// or to the total box when mTextbox is null. Button3 to Button8 give 1 to 6, while
		/// Button11, Button10 and Button9 give 7, 8 and 9.
		/// </summary>
		internal override void Button3_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				// Typing into the total box fires ToolStripTextBox1_TextChanged, so a total
				// entered by hand also enables OK without any counts.
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "1";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "1";
			}
		}

		internal override void Button4_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "2";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "2";
			}
		}

		internal override void Button5_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "3";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "3";
			}
		}

		internal override void Button6_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "4";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "4";
			}
		}

		internal override void Button7_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "5";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "5";
			}
		}

		internal override void Button8_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "6";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "6";
			}
		}

		internal override void Button11_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "7";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "7";
			}
		}

		internal override void Button10_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "8";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "8";
			}
		}

		internal override void Button9_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "9";
			}
			else
			{
				mTextbox.Text = mTextbox.Text + "9";
			}
		}

		/// <summary>
		/// The zero key adds 0 only when the target text is not empty, so a count or total never
		/// starts with zero. For example, "" stays "" and "5" becomes "50".
		/// </summary>
		internal override void Button12_Click(object sender, EventArgs e)
		{
			if (mTextbox == null)
			{
				if (Operators.CompareString(this.ToolStripTextBox1.Text, string.Empty, false) != 0)
				{
					this.ToolStripTextBox1.Text = this.ToolStripTextBox1.Text + "0";
				}
			}
			else if (Operators.CompareString(mTextbox.Text, string.Empty, false) != 0)
			{
				mTextbox.Text = mTextbox.Text + "0";
			}
		}

		/// <summary>
		/// An empty override that does not call base, so the minus key does nothing on this form.
		/// </summary>
		internal override void btnMinus_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Shows the inherited keypad and total box, turns btnBill into the open-drawer button and
		/// hides ToolStripButton1. OK starts disabled until the total holds a number.
		/// </summary>
		private void CashBalanceForm_Load(object sender, EventArgs e)
		{
			this.btnBill.Visible = true;
			this.btnBill.Text = this.Translate("lblOpenDrawer");
			this.btnBill.Image = My.Resources.Resources.Cashier;
			this.ToolStripHeader.Image = My.Resources.Resources.Cashier;
			this.NumKeyboard.Visible = true;
			this.ToolStripLabel1.Visible = true;
			this.ToolStripSeparator1.Visible = true;
			this.ToolStripTextBox1.Visible = true;
			this.btnClear.Visible = true;
			this.ToolStripLabel1.Text = this.Translate("lblamount");
			this.btnOK.Enabled = false;
			this.ToolStripButton1.Visible = false;
			// Hooks every TextBox that sits directly in the form's Controls collection. Only
			// top-level children are enumerated, so a box inside a container would not be hooked.
			var loopTo = Controls.GetEnumerator();

			while (loopTo.MoveNext())
			{
				Control c = (Control)loopTo.Current;
				if (c is TextBox)
				{
					c.TextChanged += txt_TextChanged;
					c.GotFocus += this.TextBox_GotFocus;
				}
			}
			// The tool strip box is not in Controls, so it is hooked separately. Focusing it last
			// leaves mTextbox null, so the keypad types into the total.
			this.ToolStripTextBox1.GotFocus += TextBox_GotFocus;
			ToolStripTextBox1.Focus();
		}

		/// <summary>
		/// Each coin and note button only moves focus; the GotFocus that follows highlights the box
		/// and makes it the keypad target.
		/// </summary>
		private void Button1centClick(object sender, EventArgs e)
		{
			this.txt1cent.Focus();
		}

		private void Button2centClick(object sender, EventArgs e)
		{
			this.txt2cent.Focus();
		}

		private void Button5centClick(object sender, EventArgs e)
		{
			this.txt5cent.Focus();
		}

		private void Button10centClick(object sender, EventArgs e)
		{
			this.txt10cent.Focus();
		}

		private void Button20centClick(object sender, EventArgs e)
		{
			this.txt20cent.Focus();
		}

		private void Button50cent_Click(object sender, EventArgs e)
		{
			this.txt50cent.Focus();
		}

		private void Button1eClick(object sender, EventArgs e)
		{
			this.txt1.Focus();
		}

		private void Button2elick(object sender, EventArgs e)
		{
			this.txt2.Focus();
		}

		private void Button50EUR_Click_1(object sender, EventArgs e)
		{
			this.txt50e.Focus();
		}

		private void Button20EUR_Click(object sender, EventArgs e)
		{
			this.txt20e.Focus();
		}

		private void Button10EUR_Click(object sender, EventArgs e)
		{
			this.txt10e.Focus();
		}

		private void Button5EUR_Click(object sender, EventArgs e)
		{
			this.txt5e.Focus();
		}

		private void Button100EUR_Click(object sender, EventArgs e)
		{
			this.txt100e.Focus();
		}

		private void Button200EUR_Click(object sender, EventArgs e)
		{
			this.txt200e.Focus();
		}

		private void Button500EUR_Click(object sender, EventArgs e)
		{
			this.txt500e.Focus();
		}

		/// <summary>
		/// Runs base handling first, then turns both dot and comma into DecimalSeparator() so
		/// either typed separator parses. A numeric total enables OK and is stored in mAmount.
		/// Otherwise OK is disabled and mAmount keeps its last value.
		/// </summary>
		internal override void ToolStripTextBox1_TextChanged(object sender, EventArgs e)
		{
			base.ToolStripTextBox1_TextChanged(RuntimeHelpers.GetObjectValue(sender), e);
			string amountText = this.ToolStripTextBox1.Text.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
			// TestD only fills IsNum's ref parameter; the stored amount comes from
			// Conversions.ToDecimal.
			double TestD = 0.0;
			if (IsNum(amountText, ref TestD))
			{
				this.btnOK.Enabled = true;
				mAmount = Conversions.ToDecimal(amountText);
			}
			else
			{
				this.btnOK.Enabled = false;
			}
		}

		/// <summary>
		/// Last valid total parsed from the total box; zero until a numeric total appears.
		/// </summary>
		public decimal mAmount;
		/// <summary>
		/// True records a new start balance; false closes the balance held in mBalanceRow.
		/// </summary>
		private readonly bool mStart;
		/// <summary>
		/// Reference balance row. It is shown in lblTop and, in end mode, supplies the balance_id
		/// to update.
		/// </summary>
		private readonly DLPos.STBALANCERow mBalanceRow;

		/// <summary>
		/// Defaults are set before InitializeComponent, then the arguments overwrite mStart and
		/// mBalanceRow; a constructor may assign a readonly field twice. mLastEmployeeName is
		/// captured once here, so OK saves the name of the employee who was current when the form
		/// opened.
		/// </summary>
		public CashBalanceForm(bool aStart, DLPos.STBALANCERow aBalanceRow = null)
		{
			// Load is subscribed here because InitializeComponent does not wire it.
			Load += this.CashBalanceForm_Load;
			mAmount = decimal.Zero;

			mStart = true;
			mBalanceRow = null;
			mTextbox = null;
			mTopTotalSelected = true;
			mLastEmployeeName = CurrentEmployee.FullName;
			InitializeComponent();
			mStart = aStart;
			mBalanceRow = aBalanceRow;
			if (mStart)
				this.ToolStripHeader.Text = this.Translate("lblstartbalance");
			else
			{
				this.ToolStripHeader.Text = this.Translate("lblendbalance");
			}
			// lblTop shows the other side of the balance for reference. A start form shows the
			// row's end amount, date and author, and an end form shows the row's start values.
			// With no row, it shows the start label with the current time and employee.
			if (mBalanceRow != null)
			{
				if (aStart)
				{
					// Checked first, because reading a null column through a typed DataSet row's
					// property throws.
					if (!mBalanceRow.Isend_dateNull())
						this.lblTop.Text = this.Translate("lblendbalance") + ": " + Conversions.ToString(mBalanceRow.end_amount) + " " + GetParameterValue("currency") + "  - " + mBalanceRow.end_date.ToString("dd/MM/yyyy HH:mm") + " [" + mBalanceRow.end_created_by + "]";
				}
				else
				{
					this.lblTop.Text = this.Translate("lblstartbalance") + ": " + Conversions.ToString(mBalanceRow.start_amount) + " " + GetParameterValue("currency") + "  - " + mBalanceRow.start_date.ToString("dd/MM/yyyy HH:mm") + " [" + mBalanceRow.start_created_by + "]";
				}
			}
			else
			{
				this.lblTop.Text = this.Translate("lblstartbalance") + ": " + Conversions.ToString(DateAndTime.Now.ToString("dd/MM/yyyy HH:mm")) + " [" + mLastEmployeeName + "]";
			}
		}

		/// <summary>
		/// Parses the total box again rather than using mAmount, so the saved value is the one on
		/// screen. A non-numeric total returns without saving or closing.
		/// </summary>
		internal override void btnOK_Click(object sender, EventArgs e)
		{
			string amountText = this.ToolStripTextBox1.Text.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
			double TestD = 0.0;
			if (IsNum(amountText, ref TestD))
			{
				{
					var withBlock = ConnectedUser.TableAdapters.BalanceTableAdapter;
					decimal Amount = Conversions.ToDecimal(amountText);
					if (mStart)
					{
						// Start mode inserts a new balance for the main form's POS point and club
						// with the current time, then marks the balance as checked on the main
						// form.
						withBlock.InsertStartAmount(ClubBarTender.My.MyProject.Forms.Main.mPosPoint.Id, Club.Id, Amount, DateAndTime.Now, mLastEmployeeName);
						ClubBarTender.My.MyProject.Forms.Main.mBalanceChecked = true;
					}
					else
					{
						// End mode updates the existing row by balance_id, so the form must be
						// given a row when aStart is false.
						withBlock.UpdateEndAmount(Amount, DateAndTime.Now, mLastEmployeeName, mBalanceRow.balance_id);
						// For registers whose balance type is Mandatory, closing clears the
						// checked flag, so a new start balance will be asked for.
						if (ClubBarTender.My.MyProject.Forms.Main.mPosPoint.BalanceType == Balance.BalanceType.Mandatory)
							ClubBarTender.My.MyProject.Forms.Main.mBalanceChecked = false;
						// Shows the translated msgNoStartbalance text on the main form after the
						// end amount is saved.
						ClubBarTender.My.MyProject.Forms.Main.SetInformation(this.Translate("msgNoStartbalance"));
					}
				}
				// SetButtons runs after either branch, so the main form's buttons match the new
				// balance state before this dialog closes.
				ClubBarTender.My.MyProject.Forms.Main.SetButtons();
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Opens the cash drawer through the main form. It is wired to btnBill, which Load
		/// relabels.
		/// </summary>
		private void btnOpen_Click(object sender, EventArgs e)
		{
			ClubBarTender.My.MyProject.Forms.Main.OpenDrawer();
		}

		/// <summary>
		/// Any count box change recomputes the whole total.
		/// </summary>
		private void txt_TextChanged(object sender, EventArgs e)
		{
			CalculateTotal();
		}

		/// <summary>
		/// Sums every count box times its value. Cent boxes divide the count: 1 cent by 100, 2 by
		/// 50, 5 by 20, 10 by 10, 20 by 5 and 50 by 2. txt1 is added as is, and txt2 through
		/// txt500e multiply by 2, 5, 10, 20, 50, 100, 200 and 500. For example, 3 in txt20cent and
		/// 2 in txt10e give 3/5 + 2*10 = 20.6. A box that fails IsNum adds nothing.
		/// </summary>
		private void CalculateTotal()
		{
			decimal aTotal;
			aTotal = 0m;
			string t = this.txt1cent.Text;
			double TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Divide(Conversions.ToDecimal(this.txt1cent.Text), 100L);
			t = this.txt2cent.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Divide(Conversions.ToDecimal(this.txt2cent.Text), 50L));
			t = this.txt5cent.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Divide(Conversions.ToDecimal(this.txt5cent.Text), 20L));
			t = this.txt10cent.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Divide(Conversions.ToDecimal(this.txt10cent.Text), 10L));
			t = this.txt20cent.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Divide(Conversions.ToDecimal(this.txt20cent.Text), 5L));
			t = this.txt50cent.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Divide(Conversions.ToDecimal(this.txt50cent.Text), 2L));
			t = this.txt1.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, Conversions.ToDecimal(this.txt1.Text));
			t = this.txt2.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt2.Text), 2L));
			t = this.txt5e.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt5e.Text), 5L));
			t = this.txt10e.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt10e.Text), 10L));
			t = this.txt20e.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt20e.Text), 20L));
			t = this.txt50e.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt50e.Text), 50L));
			t = this.txt100e.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt100e.Text), 100L));
			t = this.txt200e.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt200e.Text), 200L));
			t = this.txt500e.Text;
			TestD = 0.0;
			if (IsNum(t, ref TestD))
				aTotal = decimal.Add(aTotal, decimal.Multiply(Conversions.ToDecimal(this.txt500e.Text), 500L));
			// Writing the total fires ToolStripTextBox1_TextChanged, which parses it again,
			// enables OK and updates mAmount. It also replaces anything typed directly into the
			// total box.
			ToolStripTextBox1.Text = aTotal.ToString();
			// Records the time of this edit in the main form's mLastActionTimeStamp.
			ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
		}

		/// <summary>
		/// Keeps one count box highlighted. The previous target goes back to white. Focusing the
		/// total box clears mTextbox so the keypad types into the total, while any other box
		/// becomes the SteelBlue keypad target.
		/// </summary>
		private void TextBox_GotFocus(object sender, EventArgs e)
		{
			if (mTextbox != null)
				mTextbox.BackColor = Color.White;
			// The cast below assumes every other sender is a TextBox. That holds because Load
			// attaches this handler only to TextBoxes and ToolStripTextBox1.
			if (sender is ToolStripTextBox)
			{
				mTopTotalSelected = true;
				mTextbox = null;
			}
			else
			{
				mTopTotalSelected = false;
				mTextbox = (TextBox)sender;
				mTextbox.BackColor = Color.SteelBlue;
			}
			ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
		}

		/// <summary>
		/// Overrides the inherited toolbar button property, so whenever it is assigned,
		/// btnOpen_Click moves onto the new button; the value itself is stored in base.btnBill.
		/// </summary>
		internal override ToolStripButton btnBill
		{
			get
			{
				return base.btnBill;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = btnOpen_Click;
				ToolStripButton button = base.btnBill;
				if (button != null)
				{
					button.Click -= value2;
				}
				base.btnBill = value;
				button = base.btnBill;
				if (button != null)
				{
					button.Click += value2;
				}
			}
		}

		/// <summary>
		/// The count box the keypad currently types into; null means the total box.
		/// </summary>
		private TextBox mTextbox;
		/// <summary>
		/// True while the total box, rather than a count box, has focus.
		/// </summary>
		private bool mTopTotalSelected;
		/// <summary>
		/// Employee name captured at construction. It is shown in lblTop when there is no row and
		/// saved with the amount on OK.
		/// </summary>
		private readonly string mLastEmployeeName;
	}
}
