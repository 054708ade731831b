/*
 * Asks for a coupon code typed on the popup keyboard panel and accepts it only if it can be
 * loaded, is still valid today and has a remainder above zero. On acceptance the form closes with
 * OK and the caller reads the coupon from mCoupon. On rejection the header shows the reason, the
 * code turns red and the form stays open for another try.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ClubBarTender;
using ClubBarTender.My;
using Drabezo.TorveNo.BusinessLayer;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Diagnostics;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class CouponUseForm : BasePopForm
	{
		private readonly string mPaymethod;

		/// <summary>
		/// Assigned before the validity check, so after a rejection it may still hold the rejected
		/// coupon; callers should check for DialogResult OK first.
		/// </summary>
		public Coupon mCoupon;

		public CouponUseForm()
		{
			Load += CreditForm_Load;

			//This call is required by the designer.
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ToolTip1 = new ToolTip(components);
			// 
			// PrintTicket
			// 
			PrintTicket = new PrintDocument();
			SuspendLayout();
			PrintTicket.DocumentName = "Ticket";
			// 
			AutoScaleDimensions = new SizeF(6.0f, 13.0f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Gray;
			ClientSize = new Size(1246, 700);
			ControlBox = false;
			Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Location = new Point(0, 0);
			Name = "CouponForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Club krediet Aanpassen";
			ResumeLayout(false);
			PerformLayout();
		}

		internal virtual ToolTip ToolTip1 { get; set; }

		/// <summary>
		/// Created by the designer with the document name "Ticket".
		/// </summary>
		internal virtual System.Drawing.Printing.PrintDocument PrintTicket { get; set; }

		/// <summary>
		/// Reconfigures the popup layout: the numeric keypad, amount fields, Clear button and top
		/// picture are hidden, the text keyboard panel is shown, and focus goes to the code box.
		/// </summary>
		private void CreditForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Text = Translate("btnuseCoupon");
			KeyboardLabel.Text = Translate("lblcouponcode");

			ToolStripHeader.Image = ClubBarTender.My.Resources.Resources.Euro;
			ToolStripLabel1.Visible = false;
			ToolStripSeparator1.Visible = false;
			ToolStripTextBox1.Visible = false;
			ToolStripLabel1.Text = Translate("lblAmount");
			NumKeyboard.Visible = false;
			KeyBoardPanel.Visible = true;
			btnClear.Visible = false;
			PictureTop.Visible = false;
			btnOK.Visible = true;

			txtNote.Focus();
		}

		internal override void btnOK_Click(object sender, EventArgs e)
		{

			// An empty code only refocuses the box; nothing is looked up.
			if (txtNote.Text.Length == 0){
				txtNote.Focus();
				return;
			}
			// Resets the colour so a red mark from an earlier failed try does not remain on a new
			// attempt.
			txtNote.ForeColor = Color.Black;
			string couponText = txtNote.Text;
			try
			{
				// Any exception while constructing the coupon is reported as an invalid coupon.
				mCoupon = new Coupon(ConnectedUser, couponText);
				// Only the date part of ValidTo is compared, so a coupon valid until 14:00 today
				// is still accepted all day; a remainder of exactly 0 is rejected.
				if (mCoupon.ValidTo.Date >= DateTime.Today && mCoupon.Remainder > 0)
					{}
				else
				{
					txtNote.ForeColor = Color.Red;
					ToolStripHeader.Text = Translate("lblexpired");
					txtNote.Focus();
					return;
				}
			}

			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ToolStripHeader.Text = Translate("lblInvalidCoupon");
				txtNote.ForeColor = Color.Red;
				txtNote.Focus();
				ProjectData.ClearProjectError();
				return;
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void textbox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Any key press disables the bill, remove and three left toolbar buttons.
			btnBill.Enabled = false;
			btnRemove.Enabled = false;
			ToolStripButtonLeft3.Enabled = false;
			ToolStripButtonLeft4.Enabled = false;
			ToolStripButtonLeft5.Enabled = false;
		}

		/// <summary>
		/// Replacing the OK button moves the click subscription to the new button so this form's
		/// btnOK_Click handles it.
		/// </summary>
		internal override ToolStripButton btnOK
		{
			get => base.btnOK;
			set
			{
				var withEventsField__btnOK = base.btnOK;
				if (withEventsField__btnOK != null)
				{
					withEventsField__btnOK.Click -= btnOK_Click;
				}

				base.btnOK = value;
				withEventsField__btnOK = base.btnOK;
				if (withEventsField__btnOK != null)
				{
					withEventsField__btnOK.Click += btnOK_Click;
				}
			}
		}
	}
}
