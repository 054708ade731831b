using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic.CompilerServices;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace ClubBarTender
{
	/// <summary>
	/// The lines standing on a table, a member's tab or an employee's tab (members and employees
	/// are kept on table 1). A line can be removed (PosTable.DeleteItem), or billed one piece at a
	/// time: the piece moves to the sale of the main form.
	/// </summary>
	public class EditTableItemsForm : BasePopForm
	{
		private readonly PosTableButton mPosTableButton;
		private readonly PosTableMemberButton mPosTableMemberButton;
		private readonly PosTableEmployeeButton mPosTableEmployeeButton;
		private PosTable mTable;
		private readonly DataGridView DataGridViewTableItems;

		public EditTableItemsForm(PosTableButton aPosTableButton) : this()
		{
			mPosTableButton = aPosTableButton;
		}

		public EditTableItemsForm(PosTableMemberButton aPosTableMemberButton) : this()
		{
			mPosTableMemberButton = aPosTableMemberButton;
		}

		public EditTableItemsForm(PosTableEmployeeButton aPosTableEmployeeButton) : this()
		{
			mPosTableEmployeeButton = aPosTableEmployeeButton;
		}

		private EditTableItemsForm()
		{
			DataGridViewTableItems = new DataGridView { Dock = DockStyle.Fill, Font = new Font("Segoe UI", 14f), Name = "DataGridViewTableItems" };
			DataGridViewTableItems.Columns.Add("seq_no", "seq_no");
			DataGridViewTableItems.Columns.Add("item_name", "");
			DataGridViewTableItems.Columns.Add("quantity", "#");
			DataGridViewTableItems.Columns.Add("amount", "");
			DataGridViewTableItems.Columns.Add("created_on", "");
			DataGridViewTableItems.Columns.Add("created_by", "");
			DataGridViewTableItems.Columns["seq_no"].Visible = false;
			DataGridViewTableItems.Columns["item_name"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			Controls.Add(DataGridViewTableItems);
			DataGridViewTableItems.BringToFront();
			// BasePopForm_Load leaves a form of this name at its own size.
			Name = "EditTableItemsForm";
			btnBill.Click += btnBill_Click;
			btnRemove.Click += btnRemove_Click;
			Load += EditTableItemsForm_Load;
		}

		private void EditTableItemsForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Image = My.Resources.Resources.Shopping_Cart_01;
			ToolStripLabel1.Visible = false;
			ToolStripSeparator1.Visible = false;
			ToolStripTextBox1.Visible = false;
			btnClear.Visible = false;
			NumKeyboard.Visible = false;
			KeyBoardPanel.Visible = false;
			PictureTop.Visible = false;
			btnOK.Visible = true;
			btnBill.Visible = true;
			btnRemove.Visible = true;
			btnBill.Image = My.Resources.Resources.Cashier;
			btnRemove.Image = My.Resources.Resources.Delete;
			btnBill.Text = Translate("lbltocashier");
			btnRemove.Text = Translate("btnRemove");
			btnRemove.Enabled = CurrentEmployee != null && CurrentEmployee.AllowBarUndo;
			My.MyProject.Application.InitDatawindow(DataGridViewTableItems);
			DataGridViewTableItems.Columns["item_name"].HeaderText = Translate("LBLARTICLE");
			DataGridViewTableItems.Columns["amount"].HeaderText = Translate("lblAmount");
			DataGridViewTableItems.Columns["created_on"].HeaderText = Translate("lbltime");
			DataGridViewTableItems.Columns["created_by"].HeaderText = Translate("LBLCREATION");
			if (mPosTableButton != null)
				ToolStripHeader.Text = Translate("lbltable") + ": " + mPosTableButton.PosTable.Description;
			else if (mPosTableMemberButton != null)
				ToolStripHeader.Text = mPosTableMemberButton.mMember.FullName;
			else
				ToolStripHeader.Text = mPosTableEmployeeButton.mEmployee.FullName;
			FillItems();
		}

		/// <summary>The lines of the table, or of table 1 for this member or employee.</summary>
		private IEnumerable<STPOSTABLEITEMRow> TableItems()
		{
			foreach (STPOSTABLEITEMRow lRow in mTable.Items)
			{
				if (mPosTableButton != null)
					yield return lRow;
				else if (mPosTableMemberButton != null && lRow.Isemp_idNull() && lRow.member_id == mPosTableMemberButton.mMember.MemberId)
					yield return lRow;
				else if (mPosTableEmployeeButton != null && !lRow.Isemp_idNull() && lRow.emp_id == mPosTableEmployeeButton.mEmployee.EmployeeId)
					yield return lRow;
			}
		}

		private void FillItems()
		{
			mTable = mPosTableButton != null ? mPosTableButton.PosTable : ConnectedUser.PosTables.FindById(1);
			mTable.RefreshItems();
			DataGridViewTableItems.Rows.Clear();
			foreach (var lRow in TableItems())
				DataGridViewTableItems.Rows.Add(lRow.sequence_no, lRow.item_name, lRow.quantity, ConnectedUser.RoundMoney(lRow.amount), lRow.created_on.ToString("HH:mm"), lRow.created_by);
			btnBill.Enabled = DataGridViewTableItems.Rows.Count > 0;
		}

		private STPOSTABLEITEMRow SelectedItem()
		{
			if (DataGridViewTableItems.SelectedRows.Count == 0)
				return null;
			return mTable.Items.FindBysequence_no(Conversions.ToInteger(DataGridViewTableItems.SelectedRows[0].Cells["seq_no"].Value));
		}

		/// <summary>Removes the selected line from the table (logged under the bartender's name).</summary>
		private void btnRemove_Click(object sender, EventArgs e)
		{
			var lRow = SelectedItem();
			if (lRow is null || CurrentEmployee is null)
				return;
			mTable.DeleteItem(lRow.sequence_no, lRow.item_name, CurrentEmployee, true);
			RefreshCaller();
		}

		/// <summary>Moves one piece of the selected line to the sale of the main form.</summary>
		private void btnBill_Click(object sender, EventArgs e)
		{
			var lRow = SelectedItem();
			if (lRow is null)
				return;
			var lMain = My.MyProject.Forms.Main;
			decimal lPieceAmount = lRow.amount / lRow.quantity;
			string lName = lRow.item_name;
			if (!lRow.Isextra_infoNull() && lRow.extra_info.Length > 0)
				lName = lName + "\r\n" + lRow.extra_info;
			string lPopup = lRow.IspopupNull() ? string.Empty : lRow.popup;
			var lPosItem = ConnectedUser.PosItems.Contains(lRow.item_id) ? ConnectedUser.PosItems.FindById(lRow.item_id) : null;

			int r = lMain.DataGridViewSale.Rows.Add();
			var lCells = lMain.DataGridViewSale.Rows[r].Cells;
			lCells[lMain.price.Name].Value = ConnectedUser.RoundMoney(lPieceAmount);
			lCells[lMain.quantity.Name].Value = 1;
			lCells[lMain.item_id.Name].Value = lRow.item_id;
			lCells[lMain.pos_name.Name].Value = lName;
			lCells[lMain.vat.Name].Value = ChooseTableOptionsForm.TableItemVat(ConnectedUser, lRow);
			lCells[lMain.revenueid.Name].Value = lRow.revenue_id;
			lCells[lMain.revenue.Name].Value = lPosItem != null && lPosItem.Revenue;
			// The stock was lowered when the line was put on the table.
			lCells[lMain.substract_stock.Name].Value = false;
			lCells[lMain.is_coupon.Name].Value = false;
			lCells[lMain.pay_sequence_no.Name].Value = 0;
			lCells[lMain.set_sequence_no.Name].Value = 0;
			lCells[lMain.timer_item_id.Name].Value = 0;
			lCells[lMain.popup.Name].Value = lPopup.Length > 0;
			lCells[lMain.popup_default.Name].Value = lPopup;
			lCells[lMain.before_discount.Name].Value = ConnectedUser.RoundMoney(lPieceAmount);
			if (!lRow.Isreduction_percNull() && lRow.reduction_perc != 0m && lRow.reduction_perc < 100m)
			{
				lCells[lMain.discount.Name].Value = lRow.reduction_perc;
				lCells[lMain.before_discount.Name].Value = ConnectedUser.RoundMoney(100m * lPieceAmount / (100m - lRow.reduction_perc));
			}

			if (lRow.quantity <= 1)
			{
				mTable.DeleteItem(lRow.sequence_no, lRow.item_name, CurrentEmployee, true);
			}
			else
			{
				lRow.amount = lPieceAmount * (lRow.quantity - 1);
				lRow.quantity -= 1;
				ConnectedUser.TableAdapters.PosTableItemTableAdapter.Update(lRow);
			}
			lMain.CalculateTotal();
			RefreshCaller();
		}

		private void RefreshCaller()
		{
			FillItems();
			if (mPosTableButton != null)
				mPosTableButton.RefreshItems();
			else if (mPosTableMemberButton != null)
				mPosTableMemberButton.RefreshItems();
			else
				mPosTableEmployeeButton.RefreshItems();
			My.MyProject.Forms.Main.mLastActionTimeStamp = DateTime.Now;
		}
	}
}
