using System;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Drabezo.TorveNo.DataLayer;

namespace ClubBarTender
{
	public partial class BarLayoutCtrl : BaseCtrl
	{
		internal virtual DLPos DLPos1
		{
			get
			{
				return _DLPos1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DLPos1 = value;
			}
		}

		internal virtual Panel Panel2
		{
			get
			{
				return _Panel2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Panel2 = value;
			}
		}

		internal virtual Panel PanelItems
		{
			get
			{
				return _PanelItems;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelItems = value;
			}
		}

		public virtual Panel PanelSale
		{
			get
			{
				return _PanelSale;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelSale = value;
			}
		}

		internal virtual DataGridView DataGridViewSale
		{
			get
			{
				return _DataGridViewSale;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				DataGridViewCellEventHandler value2 = DataGridViewSale_CellContentClick;
				DataGridView dataGridViewSale = _DataGridViewSale;
				if (dataGridViewSale != null)
				{
					dataGridViewSale.CellContentClick -= value2;
				}
				_DataGridViewSale = value;
				dataGridViewSale = _DataGridViewSale;
				if (dataGridViewSale != null)
				{
					dataGridViewSale.CellContentClick += value2;
				}
			}
		}

		internal virtual DLMember DlMember1
		{
			get
			{
				return _DlMember1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DlMember1 = value;
			}
		}

		internal virtual BindingSource BindingSourceToday
		{
			get
			{
				return _BindingSourceToday;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSourceToday = value;
			}
		}

		internal virtual BindingSource BindingSourcePay
		{
			get
			{
				return _BindingSourcePay;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSourcePay = value;
			}
		}

		public virtual Panel PanelStock
		{
			get
			{
				return _PanelStock;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelStock = value;
			}
		}

		internal virtual DataGridView DataGridViewStock
		{
			get
			{
				return _DataGridViewStock;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				DataGridViewCellFormattingEventHandler value2 = DataGridViewStock_CellFormatting;
				DataGridView dataGridViewStock = _DataGridViewStock;
				if (dataGridViewStock != null)
				{
					dataGridViewStock.CellFormatting -= value2;
				}
				_DataGridViewStock = value;
				dataGridViewStock = _DataGridViewStock;
				if (dataGridViewStock != null)
				{
					dataGridViewStock.CellFormatting += value2;
				}
			}
		}

		internal virtual BindingSource BindingSourceItems
		{
			get
			{
				return _BindingSourceItems;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSourceItems = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblStock
		{
			get
			{
				return _lblStock;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblStock = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblminstock
		{
			get
			{
				return _lblminstock;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblminstock = value;
			}
		}

		internal virtual DLPos PosItemsStock
		{
			get
			{
				return _PosItemsStock;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PosItemsStock = value;
			}
		}

		public virtual Panel PanelTables
		{
			get
			{
				return _PanelTables;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelTables = value;
			}
		}

		internal virtual BindingSource BindingSourceTableItems
		{
			get
			{
				return _BindingSourceTableItems;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSourceTableItems = value;
			}
		}

		internal virtual Panel PanelMember
		{
			get
			{
				return _PanelMember;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelMember = value;
			}
		}

		internal virtual DataGridViewImageColumn DataGridViewImageColumn1
		{
			get
			{
				return _DataGridViewImageColumn1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DataGridViewImageColumn1 = value;
			}
		}

		internal virtual TabControl TabControl1
		{
			get
			{
				return _TabControl1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = TabControl1_SelectedIndexChanged;
				TabControl tabControl = _TabControl1;
				if (tabControl != null)
				{
					tabControl.SelectedIndexChanged -= value2;
				}
				_TabControl1 = value;
				tabControl = _TabControl1;
				if (tabControl != null)
				{
					tabControl.SelectedIndexChanged += value2;
				}
			}
		}

		internal virtual TabPage TabPage1
		{
			get
			{
				return _TabPage1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TabPage1 = value;
			}
		}

		internal virtual TextBox txtTotal
		{
			get
			{
				return _txtTotal;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtTotal = value;
			}
		}

		internal virtual TabPage TabPage2
		{
			get
			{
				return _TabPage2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TabPage2 = value;
			}
		}

		internal virtual DLEmployee DLEmployee1
		{
			get
			{
				return _DLEmployee1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DLEmployee1 = value;
			}
		}

		internal virtual PrintDocument PrintTicket
		{
			get
			{
				return _PrintTicket;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				PrintPageEventHandler value2 = PrintTicket_PrintPage;
				PrintDocument printTicket = _PrintTicket;
				if (printTicket != null)
				{
					printTicket.PrintPage -= value2;
				}
				_PrintTicket = value;
				printTicket = _PrintTicket;
				if (printTicket != null)
				{
					printTicket.PrintPage += value2;
				}
			}
		}

		internal virtual System.Windows.Forms.Timer TimerTableRefresh
		{
			get
			{
				return _TimerTableRefresh;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = TimerTableRefresh_Tick;
				System.Windows.Forms.Timer timerTableRefresh = _TimerTableRefresh;
				if (timerTableRefresh != null)
				{
					timerTableRefresh.Tick -= value2;
				}
				_TimerTableRefresh = value;
				timerTableRefresh = _TimerTableRefresh;
				if (timerTableRefresh != null)
				{
					timerTableRefresh.Tick += value2;
				}
			}
		}

		internal virtual ToolStrip LeftToolstrip
		{
			get
			{
				return _LeftToolstrip;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				MouseEventHandler value2 = LeftToolstrip_ItemClicked;
				ToolStrip leftToolstrip = _LeftToolstrip;
				if (leftToolstrip != null)
				{
					leftToolstrip.MouseDown -= value2;
				}
				_LeftToolstrip = value;
				leftToolstrip = _LeftToolstrip;
				if (leftToolstrip != null)
				{
					leftToolstrip.MouseDown += value2;
				}
			}
		}

		internal virtual ToolStripButton btnStock
		{
			get
			{
				return _btnStock;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btnStock = value;
			}
		}

		internal virtual ToolStripContainer ToolStripContainer1
		{
			get
			{
				return _ToolStripContainer1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ToolStripContainer1 = value;
			}
		}

		internal virtual ToolStripButton btnToday
		{
			get
			{
				return _btnToday;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btnToday = value;
			}
		}

		internal virtual ToolStripButton btnMember
		{
			get
			{
				return _btnMember;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btnMember = value;
			}
		}

		internal virtual ToolStripButton btnTables
		{
			get
			{
				return _btnTables;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btnTables = value;
			}
		}

		internal virtual DataGridView DataGridViewMemberTables
		{
			get
			{
				return _DataGridViewMemberTables;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				DataGridViewCellMouseEventHandler value2 = DataGridViewMemberTables_CellMouseClick;
				DataGridViewRowPostPaintEventHandler value3 = DataGridViewMemberTables_RowPostPaint;
				DataGridView dataGridViewMemberTables = _DataGridViewMemberTables;
				if (dataGridViewMemberTables != null)
				{
					dataGridViewMemberTables.CellMouseClick -= value2;
					dataGridViewMemberTables.RowPostPaint -= value3;
				}
				_DataGridViewMemberTables = value;
				dataGridViewMemberTables = _DataGridViewMemberTables;
				if (dataGridViewMemberTables != null)
				{
					dataGridViewMemberTables.CellMouseClick += value2;
					dataGridViewMemberTables.RowPostPaint += value3;
				}
			}
		}

		internal virtual Panel PanelTab1
		{
			get
			{
				return _PanelTab1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelTab1 = value;
			}
		}

		internal virtual DLGeneral DLGeneral1
		{
			get
			{
				return _DLGeneral1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DLGeneral1 = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn pos_sequence_id
		{
			get
			{
				return _pos_sequence_id;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pos_sequence_id = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn item_id
		{
			get
			{
				return _item_id;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_item_id = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblTime
		{
			get
			{
				return _lblTime;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTime = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblQ
		{
			get
			{
				return _lblQ;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblQ = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblArticle
		{
			get
			{
				return _lblArticle;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblArticle = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblamount
		{
			get
			{
				return _lblamount;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblamount = value;
			}
		}

		internal virtual DataGridViewLinkColumn lblmemberid
		{
			get
			{
				return _lblmemberid;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblmemberid = value;
			}
		}

		internal virtual DataGridViewComboBoxColumn lblPayWay
		{
			get
			{
				return _lblPayWay;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblPayWay = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblCreditsequenceno
		{
			get
			{
				return _lblCreditsequenceno;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblCreditsequenceno = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblEmployee
		{
			get
			{
				return _lblEmployee;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblEmployee = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn pos_point_id
		{
			get
			{
				return _pos_point_id;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_pos_point_id = value;
			}
		}

		internal virtual TabControl TabControlSale
		{
			get
			{
				return _TabControlSale;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = TabControlSale_SelectedIndexChanged;
				TabControl tabControlSale = _TabControlSale;
				if (tabControlSale != null)
				{
					tabControlSale.SelectedIndexChanged -= value2;
				}
				_TabControlSale = value;
				tabControlSale = _TabControlSale;
				if (tabControlSale != null)
				{
					tabControlSale.SelectedIndexChanged += value2;
				}
			}
		}

		internal virtual TabPage TabPageToday
		{
			get
			{
				return _TabPageToday;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TabPageToday = value;
			}
		}

		internal virtual Panel Panel3
		{
			get
			{
				return _Panel3;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Panel3 = value;
			}
		}

		internal virtual TabPage TabPageOrders
		{
			get
			{
				return _TabPageOrders;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TabPageOrders = value;
			}
		}

		internal virtual Panel Panel1
		{
			get
			{
				return _Panel1;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Panel1 = value;
			}
		}

		internal virtual DataGridView DataGridViewOrders
		{
			get
			{
				return _DataGridViewOrders;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				DataGridViewCellEventHandler value2 = DataGridViewOrders_CellContentClick;
				DataGridView dataGridViewOrders = _DataGridViewOrders;
				if (dataGridViewOrders != null)
				{
					dataGridViewOrders.CellContentClick -= value2;
				}
				_DataGridViewOrders = value;
				dataGridViewOrders = _DataGridViewOrders;
				if (dataGridViewOrders != null)
				{
					dataGridViewOrders.CellContentClick += value2;
				}
			}
		}

		internal virtual BindingSource BindingSourceOrders
		{
			get
			{
				return _BindingSourceOrders;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSourceOrders = value;
			}
		}

		internal virtual DataGridViewButtonColumn OrderidDataGridViewTextBoxColumn
		{
			get
			{
				return _OrderidDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_OrderidDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn MemberidDataGridViewTextBoxColumn
		{
			get
			{
				return _MemberidDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberidDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn TotalamountDataGridViewTextBoxColumn
		{
			get
			{
				return _TotalamountDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TotalamountDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn CreatedonDataGridViewTextBoxColumn
		{
			get
			{
				return _CreatedonDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_CreatedonDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn CreatedbyDataGridViewTextBoxColumn
		{
			get
			{
				return _CreatedbyDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_CreatedbyDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn PaymentmethodDataGridViewTextBoxColumn
		{
			get
			{
				return _PaymentmethodDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PaymentmethodDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn OrderstatusDataGridViewTextBoxColumn
		{
			get
			{
				return _OrderstatusDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_OrderstatusDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn MemoDataGridViewTextBoxColumn
		{
			get
			{
				return _MemoDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemoDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn TableidDataGridViewTextBoxColumn
		{
			get
			{
				return _TableidDataGridViewTextBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_TableidDataGridViewTextBoxColumn = value;
			}
		}

		internal virtual DataGridViewCheckBoxColumn PrintedDataGridViewCheckBoxColumn
		{
			get
			{
				return _PrintedDataGridViewCheckBoxColumn;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PrintedDataGridViewCheckBoxColumn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblarticle2
		{
			get
			{
				return _lblarticle2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblarticle2 = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn itemIdStock
		{
			get
			{
				return _itemIdStock;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_itemIdStock = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn LBLCOSTPRICE2
		{
			get
			{
				return _LBLCOSTPRICE2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_LBLCOSTPRICE2 = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblStock2
		{
			get
			{
				return _lblStock2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblStock2 = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblMinStock2
		{
			get
			{
				return _lblMinStock2;
			}

			[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblMinStock2 = value;
			}
		}
	}
}
