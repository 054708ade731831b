/*
 * Declares the designer-managed half of a Windows Forms user control for a bar point of sale. It
 * holds panels, tab pages, toolbar buttons, data grids with their typed columns and binding
 * sources for sales, stock, orders and tables, plus data-layer components, a print document and a
 * timer. It publishes three public events and keeps state for dragging table and item buttons.
 * Dispose releases the designer's component container before handing off to the base class.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace ClubBarTender
{
    [DesignerGenerated()]
    public partial class BarLayoutCtrl : BaseCtrl
    {
        /// <summary>
        /// Container for the non-visual components the designer registers, such as the timer and
        /// binding sources; Dispose releases everything added to it in one call.
        /// </summary>
        private System.ComponentModel.IContainer components;

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose (disposing is true); the
            // null check skips the call when no container was ever created.
            if (disposing && components != null)
                components.Dispose();
            // The base call runs in every case, even when disposing is false, so the base control
            // can always release its own resources.
            base.Dispose(disposing);
        }

        private Drabezo.TorveNo.DataLayer.DLPos _DLPos1;

        private System.Windows.Forms.Panel _Panel2;

        private System.Windows.Forms.Panel _PanelItems;

        private System.Windows.Forms.Panel _PanelSale;

        private System.Windows.Forms.DataGridView _DataGridViewSale;

        private Drabezo.TorveNo.DataLayer.DLMember _DlMember1;

        private BindingSource _BindingSourceToday;

        private BindingSource _BindingSourcePay;

        private System.Windows.Forms.Panel _PanelStock;

        private System.Windows.Forms.DataGridView _DataGridViewStock;

        private BindingSource _BindingSourceItems;

        /// <summary>
        /// Public events that subscribers attach to; a raise with no handler attached finds the
        /// delegate null, so any raising code must check it first.
        /// </summary>
        public event AddItemEventHandler AddItemEvent;

        public event AddSubscritionItemEventHandler AddSubscritionItemEvent;

        public event ShowOtherPanelEventHandler ShowOtherPanelEvent;

        private BindingSource _BindingSourceTables;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblStock;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblminstock;

        private Drabezo.TorveNo.DataLayer.DLPos _PosItemsStock;

        private System.Windows.Forms.Panel _PanelTables;

        private BindingSource _BindingSourceTableItems;

        private System.Windows.Forms.Panel _PanelMember;

        private System.Windows.Forms.DataGridViewImageColumn _DataGridViewImageColumn1;

        private System.Windows.Forms.TabControl _TabControl1;

        private System.Windows.Forms.TabPage _TabPage1;

        private System.Windows.Forms.TextBox _txtTotal;

        private System.Windows.Forms.TabPage _TabPage2;

        private Drabezo.TorveNo.DataLayer.DLEmployee _DLEmployee1;

        private System.Drawing.Printing.PrintDocument _PrintTicket;

        private System.Windows.Forms.Timer _TimerTableRefresh;

        private System.Windows.Forms.ToolStrip _LeftToolstrip;

        private System.Windows.Forms.ToolStripButton _btnStock;

        private System.Windows.Forms.ToolStripContainer _ToolStripContainer1;

        private System.Windows.Forms.ToolStripButton _btnToday;

        private System.Windows.Forms.ToolStripButton _btnMember;

        private System.Windows.Forms.ToolStripButton _btnTables;

        private System.Windows.Forms.DataGridView _DataGridViewMemberTables;

        private System.Windows.Forms.Panel _PanelTab1;

        /// <summary>
        /// Starts as true; being internal, any type in the same assembly can read or reset it.
        /// </summary>
        internal bool mFirsttimetables = true;

        private Drabezo.TorveNo.DataLayer.DLGeneral _DLGeneral1;

        private System.Windows.Forms.DataGridViewTextBoxColumn _pos_sequence_id;

        private System.Windows.Forms.DataGridViewTextBoxColumn _item_id;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblTime;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblQ;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblArticle;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblamount;

        private System.Windows.Forms.DataGridViewLinkColumn _lblmemberid;

        private System.Windows.Forms.DataGridViewComboBoxColumn _lblPayWay;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblCreditsequenceno;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblEmployee;

        private System.Windows.Forms.DataGridViewTextBoxColumn _pos_point_id;

        private System.Windows.Forms.TabControl _TabControlSale;

        private System.Windows.Forms.TabPage _TabPageToday;

        private System.Windows.Forms.Panel _Panel3;

        private System.Windows.Forms.TabPage _TabPageOrders;

        private System.Windows.Forms.Panel _Panel1;

        private System.Windows.Forms.DataGridView _DataGridViewOrders;

        private BindingSource _BindingSourceOrders;

        private System.Windows.Forms.DataGridViewButtonColumn _OrderidDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _MemberidDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _TotalamountDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _CreatedonDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _CreatedbyDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _PaymentmethodDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _OrderstatusDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _MemoDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _TableidDataGridViewTextBoxColumn;

        private System.Windows.Forms.DataGridViewCheckBoxColumn _PrintedDataGridViewCheckBoxColumn;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblarticle2;

        private System.Windows.Forms.DataGridViewTextBoxColumn _itemIdStock;

        private System.Windows.Forms.DataGridViewTextBoxColumn _LBLCOSTPRICE2;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblStock2;

        private System.Windows.Forms.DataGridViewTextBoxColumn _lblMinStock2;

        /// <summary>
        /// Two separate flags, so the control can be in move mode without a drag currently in
        /// progress.
        /// </summary>
        private bool MoveMode;

        private bool Dragging;

        /// <summary>
        /// At most one table button and one item button can be held for moving at a time, since
        /// each is a single reference.
        /// </summary>
        private PosTableButton mMoveTableButton;

        private PosItemButton mMoveItemButton;

        /// <summary>
        /// A single reference, so choosing another table button replaces the previous selection.
        /// </summary>
        private PosTableButton mSelectedButton;

        /// <summary>
        /// Integer x and y values kept as a pair next to the drag flags.
        /// </summary>
        private int mousex;

        private int mousey;

        /// <summary>
        /// Readonly fixes only the reference, which can be set just here or in a constructor;
        /// buttons can still be added or removed. With no initializer it stays null unless a
        /// constructor assigns it.
        /// </summary>
        private readonly List<PosTableButton> mButtons;

        /// <summary>
        /// Internal decimal, readable and writable by any type in the assembly.
        /// </summary>
        internal decimal mLastModificationKey;

        /// <summary>
        /// Width and height factors are separate decimals, so the two axes can carry different
        /// ratios without binary floating-point rounding.
        /// </summary>
        private decimal mWidthFactor;

        private decimal mHeightFactor;

        /// <summary>
        /// Public mutable field with no initializer: it is null until assigned, and outside code
        /// can replace or change the list.
        /// </summary>
        public List<PosItem> mListOfPosItemsWithbarcode;

        /// <summary>
        /// Private reference to a single point-of-sale point, unset until assigned.
        /// </summary>
        private PosPoint mPosPoint;
    }
}
