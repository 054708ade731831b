using System;
using System.Drawing;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubBarTender
{
	/// <summary>
	/// Gives the member of the sale a coupon: the amount and a note are asked, and on OK the coupon
	/// is made (CouponFactory.Add); its key is then in mCoupon.
	/// </summary>
	public class CouponForm : BasePopForm
	{
		public Coupon mCoupon;

		public CouponForm()
		{
			Name = "CouponForm";
			Load += CouponForm_Load;
		}

		private void CouponForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Text = Translate("btnAdd") + " " + Translate("lblcoupon");
			ToolStripHeader.Image = My.Resources.Resources.gift_box;
			ToolStripLabel1.Text = Translate("lblAmount");
			ToolStripLabel1.Visible = true;
			ToolStripSeparator1.Visible = true;
			ToolStripTextBox1.Visible = true;
			NumKeyboard.Visible = true;
			KeyBoardPanel.Visible = true;
			KeyboardLabel.Text = Translate("lblnote");
			btnClear.Visible = true;
			PictureTop.Visible = false;
			btnOK.Visible = true;
			ToolStripTextBox1.Focus();
		}

		/// <summary>The amount must be a number above zero, else the form stays open.</summary>
		internal override void btnOK_Click(object sender, EventArgs e)
		{
			string lText = ToolStripTextBox1.Text.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
			double lAmount = 0d;
			if (!IsNum(lText, ref lAmount) || lAmount <= 0d)
			{
				ToolStripTextBox1.ForeColor = Color.Red;
				ToolStripTextBox1.Focus();
				return;
			}
			var lMember = My.MyProject.Forms.Main.mMember;
			mCoupon = ConnectedUser.CouponFactory.Add(ConnectedUser.RoundMoney((decimal)lAmount), CurrentEmployee.FullName, txtNote.Text.Trim(), null, Club.Id,
				aMemberId: lMember != null && lMember.MemberId > 0 ? lMember.MemberId : (int?)null);
			base.btnOK_Click(sender, e);
		}
	}
}
