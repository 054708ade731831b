/*
 * Shows the lines of one order in a read-only grid, followed by a total row, with page-up,
 * page-down and print buttons. The constructor stores the order, and Load fills the grid from its
 * items. SetButtons then adds or refreshes the total row, whose seq_no value is 0, and sets which
 * buttons are enabled. SetButtons runs again on every selection change. The overriding button
 * properties move each Click handler from the old button to the new one whenever the base form
 * assigns a button.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Drabezo.TorveNo.BusinessLayer;
using ClubBarTender.My.Resources;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace ClubBarTender
{
	public partial class OrderForm
	{
		/// <summary>
		/// The order being displayed; the constructor sets it once and every handler reads it.
		/// </summary>
		private readonly Order mOrder;
		
		private void EditTableItemsForm_Load(object sender, EventArgs e)
		{
			// Needs mOrder.TableId to have a value, because Nullable.Value throws when it is
			// empty.
			ToolStripHeader.Text = Translate("lbltable") + string.Format(": {0}", ConnectedUser.PosTables.FindById(mOrder.TableId.Value).Description);
			ToolStripHeader.Image = Resources.Shopping_Cart_01;
			ToolStripButton1.Visible = false;
			
			// These two buttons are made visible here, but SetButtons runs at the end of Load and
			// hides them again.
			btnBill.Visible = true;
			btnRemove.Visible = true;
			ToolStripButtonLeft3.Visible = true;
			ToolStripButtonLeft4.Visible = true;
			ToolStripSeparatorleft2.Visible = true;
			PictureTop.Visible = false;
			btnBill.Image = Resources.Cashier;
			btnRemove.Image = Resources.Delete;
			ToolStripButtonLeft3.Image = Resources.Arrowhead_Down;
			ToolStripButtonLeft4.Image = Resources.Arrowhead_Up;
			btnBill.Text = Translate("lbltocashier");
			btnRemove.Text = Translate("btnRemove");



			// The search button is reused as a print button: it has no text, a printer image, and
			// its click prints the order.
			BtnSearchID.Visible = true;
			BtnSearchID.Text = "";

			BtnSearchID.Image = Resources.Printer;

			// Each item row puts item.Id in the hidden seq_no column and repeats the order's own
			// CreatedOn and CreatedBy values.
			foreach (OrderItem item in mOrder.Items)
                DataGridViewTableItems.Rows.Add(new object[] {
					item.Id,
					item.Description,
					item.Quantity,
					item.TotalAmount,
					mOrder.CreatedOn,
					mOrder.CreatedBy
			});
            SetButtons();
            // Subscribed only after the rows and the total row exist, so adding rows during Load
            // cannot start SetButtons before the grid is filled.
            DataGridViewTableItems.SelectionChanged += DataGridView1_SelectionChanged;
        }

        /// <summary>
        /// Finds the row whose seq_no is 0 and writes mOrder.Amount into it, or appends that total
        /// row if none exists, so repeated calls never add a second total.
        /// </summary>
        private void SetButtons()
        {

            bool totalRowFound = false;
            foreach (DataGridViewRow row in DataGridViewTableItems.Rows)
            {
                int seq = Conversions.ToInteger(row.Cells[seq_no.Name].Value);
                if (seq == 0)
                {
                    totalRowFound = true;
                    row.Cells[amount.Name].Value = mOrder.Amount;
                    break;
                }

            }
            if (!totalRowFound)
                DataGridViewTableItems.Rows.Add(new object[] {
					0,
					Translate("lbltotal"),
                    null,                    
                    mOrder.Amount,
                    null
			    });

            btnBill.Visible = false;
            btnRemove.Visible = false;

            // Paging needs more than 2 rows, which means at least two item rows besides the total
            // row.
            ToolStripButtonLeft4.Enabled = DataGridViewTableItems.Rows.Count > 2;
            ToolStripButtonLeft3.Enabled = DataGridViewTableItems.Rows.Count > 2;


        }

        private void btnDown_Click(object sender, EventArgs e)
		{
			try
			{
				if (DataGridViewTableItems.CurrentRow == null)
				    return;
				// Pagedown
				if (DataGridViewTableItems.CurrentRow.Index < DataGridViewTableItems.Rows.Count - 1 & DataGridViewTableItems.Rows.Count > 1)
				{
					int iStep = 1;

					// Moves selection to the top visible row first, so the step below is counted
					// from the top of the visible page.
					DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Selected = true;
					DataGridViewTableItems.CurrentCell = DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Cells[DataGridViewTableItems.FirstDisplayedCell.ColumnIndex];
					// Pages by 10 rows, or by fewer when fewer than 10 rows follow the current
					// one. Example: 15 rows with current index 8 gives a step of 15 - 8 - 2 = 5.
					if (DataGridViewTableItems.CurrentRow.Index + 1 + 10 > DataGridViewTableItems.Rows.Count - 1)
					{
						iStep = DataGridViewTableItems.Rows.Count - DataGridViewTableItems.CurrentRow.Index - 2;
					}
					else
					{
						iStep = 10;
					}

					// calculate new position

					if (!(DataGridViewTableItems.CurrentRow.Index + iStep + 1 > DataGridViewTableItems.Rows.Count - 1))
					{
						// Scrolls so that row current + step + 1 becomes the top row. Example: 30
						// rows with current index 0 gives a step of 10 and a new top row of 11. A
						// jump that would pass the last row is skipped.
						DataGridViewTableItems.FirstDisplayedScrollingRowIndex = DataGridViewTableItems.CurrentRow.Index + iStep + 1;
						DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Selected = true;
						DataGridViewTableItems.CurrentCell = DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Cells[DataGridViewTableItems.FirstDisplayedCell.ColumnIndex];
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception while paging is swallowed here; the Visual Basic error state is
				// set and then cleared, so the user sees nothing.
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
		}

		private void btnUp_Click(object sender, EventArgs e)
		{
			try
			{
				if (DataGridViewTableItems.CurrentRow == null)
				    return;
				// Pageup
				if (DataGridViewTableItems.CurrentRow.Index > 0 & DataGridViewTableItems.Rows.Count > 1)
				{
					DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Selected = true;
					DataGridViewTableItems.CurrentCell = DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Cells[DataGridViewTableItems.FirstDisplayedCell.ColumnIndex];
					int iStep = 1;

					// Page-up always steps by 10. Example: current index 15 gives a new top row of
					// 4, while current index 5 would go below 0 and clamps to row 0.
					iStep = 10;

					if (!(DataGridViewTableItems.CurrentRow.Index - iStep - 1 < 0))
					{
						DataGridViewTableItems.FirstDisplayedScrollingRowIndex = DataGridViewTableItems.CurrentRow.Index - iStep - 1;
						DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Selected = true;
						DataGridViewTableItems.CurrentCell = DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Cells[DataGridViewTableItems.FirstDisplayedCell.ColumnIndex];
					}
					else
					{
						DataGridViewTableItems.FirstDisplayedScrollingRowIndex = 0;
						DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Selected = true;
						DataGridViewTableItems.CurrentCell = DataGridViewTableItems.Rows[DataGridViewTableItems.FirstDisplayedScrollingRowIndex].Cells[DataGridViewTableItems.FirstDisplayedCell.ColumnIndex];
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
		}

        private void DataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Header cells come with a negative row index and are skipped; every other row gets a
			// dark gray seq_no cell.
			if (!(e.RowIndex < 0))
			{
				DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
				cellStyle.ForeColor = Color.DarkGray;
				DataGridViewTableItems.Rows[e.RowIndex].Cells[seq_no.Name].Style = cellStyle;
			}

            // Only the last row is drawn in white; after Load that row is the total row appended
            // by SetButtons.
            if (e.RowIndex == DataGridViewTableItems.Rows.Count - 1)
            {
                DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
                cellStyle.ForeColor = Color.White;
                DataGridViewTableItems.Rows[e.RowIndex].DefaultCellStyle = cellStyle;
            }
        }
		
		private void DataGridView1_SelectionChanged(object sender, EventArgs e)
		{
            // Refreshes the total amount and the button states each time the selection moves.
            SetButtons();
        }
		
		private void BtnSearchID_Click(object sender, EventArgs e)
		{
            // Printing is delegated to the main form, which receives the same order object.
            ClubBarTender.My.MyProject.Forms.Main.PrintOrder(mOrder);
        }
		
		public OrderForm(Order aOrder)
		{
            // The handler is attached before the controls are built, but Load only fires when the
            // form is shown, so mOrder is already set by then.
            Load += EditTableItemsForm_Load;
			InitializeComponent();
			mOrder = aOrder;
		}

		
        internal override ToolStripButton ToolStripButtonLeft3
        {
            get { return base.ToolStripButtonLeft3; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            set
            {
                // Binds the down-arrow button to page-down: the handler is detached from the old
                // button before the new one is stored, so a button is never wired twice.
                EventHandler obj = btnDown_Click;
                var withBlock = base.ToolStripButtonLeft3;
                if (withBlock != null)
                    withBlock.Click -= obj;
                base.ToolStripButtonLeft3 = value;
                withBlock = base.ToolStripButtonLeft3;
                if (withBlock != null)
                    withBlock.Click += obj;
            }
        }

        internal override ToolStripButton ToolStripButtonLeft4
        {
            get { return base.ToolStripButtonLeft4; }

            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            set
            {
                // Binds the up-arrow button to page-up, using the same detach-then-attach order.
                EventHandler obj = btnUp_Click;
                var withBlock = base.ToolStripButtonLeft4;
                if (withBlock != null)
                    withBlock.Click -= obj;
                base.ToolStripButtonLeft4 = value;
                withBlock = base.ToolStripButtonLeft4;
                if (withBlock != null)
                    withBlock.Click += obj;
            }
        }
        internal override ToolStripButton BtnSearchID
        {
            get { return base.BtnSearchID; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            set
            {
                // Wires the print action to whichever button the base form assigns as BtnSearchID.
                EventHandler obj = BtnSearchID_Click;
                var withBlock = base.BtnSearchID;
                if (withBlock != null)
                {
                    withBlock.Click -= obj;
                }
                base.BtnSearchID = value;
                withBlock = base.BtnSearchID;
                if (withBlock != null)
                {
                    withBlock.Click += obj;
                }
            }
        }
    }
}
