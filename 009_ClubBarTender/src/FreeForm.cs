using System;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubBarTender
{
	/// <summary>
	/// Asks a free amount with a note (an item sold at a price asked, money in or out of the
	/// drawer, a stock count), or, for a table, only its name (txtNote).
	/// </summary>
	public class FreeForm : BasePopForm
	{
		private readonly string mDescription;
		private readonly decimal mMaxAmount;
		private readonly PosItem mPosItem;
		private readonly PosTableButton mPosTableButton;

		/// <summary>The amount entered; set before ShowDialog to propose one.</summary>
		public decimal FreeAmount { get; set; }

		/// <param name="aMaxAmount">The highest amount accepted; 0 for no limit.</param>
		public FreeForm(string aDescription, decimal aMaxAmount, PosItem aPosItem)
		{
			mDescription = aDescription;
			mMaxAmount = aMaxAmount;
			mPosItem = aPosItem;
			Name = "FreeForm";
			Load += FreeForm_Load;
		}

		public FreeForm(PosTableButton aPosTableButton)
		{
			mPosTableButton = aPosTableButton;
			mDescription = aPosTableButton.PosTable.Description;
			Name = "FreeForm";
			Load += FreeForm_Load;
		}

		private void FreeForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Text = mDescription;
			ToolStripHeader.Image = (mPosItem != null ? ((BaseImageEntity)mPosItem).Image : null) ?? My.Resources.Resources.Euro;
			PictureTop.Visible = false;
			btnOK.Visible = true;
			KeyBoardPanel.Visible = true;
			if (mPosTableButton != null)
			{
				// Only the table's name is asked.
				KeyboardLabel.Text = Translate("lbltable");
				ToolStripLabel1.Visible = false;
				ToolStripSeparator1.Visible = false;
				ToolStripTextBox1.Visible = false;
				NumKeyboard.Visible = false;
				btnClear.Visible = false;
				txtNote.Text = mDescription;
				txtNote.Focus();
				return;
			}
			KeyboardLabel.Text = Translate("lblnote");
			ToolStripLabel1.Text = Translate("lblAmount");
			ToolStripLabel1.Visible = true;
			ToolStripSeparator1.Visible = true;
			ToolStripTextBox1.Visible = true;
			NumKeyboard.Visible = true;
			btnClear.Visible = true;
			if (FreeAmount != 0m)
				ToolStripTextBox1.Text = FreeAmount.ToString();
			ToolStripTextBox1.Focus();
		}

		/// <summary>
		/// A table needs a name; an amount must be a number within the maximum, else the form stays
		/// open. "." and "," both count as the decimal separator.
		/// </summary>
		internal override void btnOK_Click(object sender, EventArgs e)
		{
			if (mPosTableButton != null)
			{
				if (txtNote.Text.Trim().Length == 0)
				{
					txtNote.Focus();
					return;
				}
				base.btnOK_Click(sender, e);
				return;
			}
			string lText = ToolStripTextBox1.Text.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
			double lAmount = 0d;
			if (!IsNum(lText, ref lAmount) || (mMaxAmount > 0m && (decimal)lAmount > mMaxAmount))
			{
				ToolStripTextBox1.Focus();
				return;
			}
			FreeAmount = (decimal)lAmount;
			base.btnOK_Click(sender, e);
		}
	}
}
