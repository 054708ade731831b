using System;
using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
	/// <summary>
	/// Sells a coupon to the member of the sale: the amount and a note are asked, and a pay button
	/// (one per pay method of the bar, as CreditForm has them) books it through Main.SellItem's
	/// coupon branch (item -1): the coupon is made and its sale line paid with that method. Its
	/// key is then in mCoupon.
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
			btnOK.Visible = false;
			int i = 0;
			foreach (PayMethod pm in ConnectedUser.PayMethods)
			{
				if (pm.HasClubAccess(Club.Id) && pm.UsedInBar)
				{
					i++;
					ToolStripButton btn = i == 1 ? btnBill : i == 2 ? btnRemove : (ToolStripButton)BottomToolstrip.Items[string.Format("ToolStripButtonLeft{0}", i)];
					btn.Image = pm.Image;
					btn.Text = pm.Description;
					btn.Tag = pm;
					btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
					btn.Visible = true;
					btn.Alignment = ToolStripItemAlignment.Right;
					btn.Click += BtnPay_Click;
					if (i == 5)
						break;
				}
			}
			ToolStripTextBox1.Focus();
		}

		/// <summary>The amount must be a number above zero, else the form stays open.</summary>
		private void BtnPay_Click(object sender, EventArgs e)
		{
			string lText = ToolStripTextBox1.Text.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
			double lAmount = 0d;
			if (!IsNum(lText, ref lAmount) || lAmount <= 0d)
			{
				ToolStripTextBox1.ForeColor = Color.Red;
				ToolStripTextBox1.Focus();
				return;
			}
			var lMain = My.MyProject.Forms.Main;
			decimal lPrice = ConnectedUser.RoundMoney((decimal)lAmount);
			PayMethod lMethod = (PayMethod)NewLateBinding.LateGet(sender, null, "tag", new object[0], null, null, null);
			int? lTransactionId = null;
			// A terminal method books only after the terminal approved the amount.
			if (lMethod.SendTerminal && !lMain.PayByTerminal(lPrice, ref lTransactionId))
				return;
			string lName = txtNote.Text.Trim().Length > 0 ? txtNote.Text.Trim() : Translate("lblcoupon");
			lMain.mCoupon = null;
			lMain.SellItem(lPrice, DateTime.Now, null, lMethod.Id, -1, lName, 1, 1, 0m, 0, lMethod.IsRevenue, "", false, "", lTransactionId);
			mCoupon = lMain.mCoupon;
			if (mCoupon == null)
				return;
			if (lMethod.OpenDrawer)
				lMain.OpenDrawer();
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
