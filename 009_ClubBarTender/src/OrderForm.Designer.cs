using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;



namespace ClubBarTender
{
	[DesignerGenerated()]
	public partial class OrderForm : BasePopForm
	{
	    
	    //Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			try {
				if (disposing && components != null)
				{
					components.Dispose();
				}
			} finally {
				base.Dispose(disposing);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		private DataGridView _DataGridViewTableItems;
		private ToolTip _ToolTip1;
		private Drabezo.TorveNo.DataLayer.DLMember _Member1;
		private DataGridViewTextBoxColumn _seq_no;
		private DataGridViewTextBoxColumn _fullname;
		private DataGridViewTextBoxColumn _quantity;
		private DataGridViewTextBoxColumn _amount;
		private DataGridViewTextBoxColumn _created_on;
		private DataGridViewTextBoxColumn _created_by;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.Member1 = new Drabezo.TorveNo.DataLayer.DLMember();
            this.DataGridViewTableItems = new System.Windows.Forms.DataGridView();
            this.seq_no = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.fullname = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.quantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.amount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.created_on = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.created_by = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.Member1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewTableItems)).BeginInit();
            this.SuspendLayout();
            // 
            // Member1
            // 
            this.Member1.DataSetName = "Member";
            this.Member1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // DataGridViewTableItems
            // 
            this.DataGridViewTableItems.AllowUserToAddRows = false;
            this.DataGridViewTableItems.AllowUserToDeleteRows = false;
            this.DataGridViewTableItems.AllowUserToResizeColumns = false;
            this.DataGridViewTableItems.AllowUserToResizeRows = false;
            this.DataGridViewTableItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.DataGridViewTableItems.BackgroundColor = System.Drawing.Color.Black;
            this.DataGridViewTableItems.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.DataGridViewTableItems.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.DataGridViewTableItems.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.DataGridViewTableItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridViewTableItems.ColumnHeadersVisible = false;
            this.DataGridViewTableItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.seq_no,
            this.fullname,
            this.quantity,
            this.amount,
            this.created_on,
            this.created_by});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.DataGridViewTableItems.DefaultCellStyle = dataGridViewCellStyle5;
            this.DataGridViewTableItems.Location = new System.Drawing.Point(0, 78);
            this.DataGridViewTableItems.Name = "DataGridViewTableItems";
            this.DataGridViewTableItems.ReadOnly = true;
            this.DataGridViewTableItems.RowHeadersVisible = false;
            this.DataGridViewTableItems.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.Black;
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Cyan;
            this.DataGridViewTableItems.RowsDefaultCellStyle = dataGridViewCellStyle6;
            this.DataGridViewTableItems.RowTemplate.DividerHeight = 5;
            this.DataGridViewTableItems.RowTemplate.Height = 44;
            this.DataGridViewTableItems.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.DataGridViewTableItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.DataGridViewTableItems.Size = new System.Drawing.Size(572, 594);
            this.DataGridViewTableItems.TabIndex = 14;
            // 
            // seq_no
            // 
            dataGridViewCellStyle7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.seq_no.DefaultCellStyle = dataGridViewCellStyle7;
            this.seq_no.HeaderText = "";
            this.seq_no.Name = "seq_no";
            this.seq_no.ReadOnly = true;
            this.seq_no.Visible = false;
            this.seq_no.Width = 35;
            // 
            // fullname
            // 
            this.fullname.HeaderText = "Naam";
            this.fullname.Name = "fullname";
            this.fullname.ReadOnly = true;
            this.fullname.Width = 200;
            // 
            // quantity
            // 
            this.quantity.HeaderText = "quantity";
            this.quantity.Name = "quantity";
            this.quantity.ReadOnly = true;
            this.quantity.Width = 40;
            // 
            // amount
            // 
            dataGridViewCellStyle8.Format = "C2";
            dataGridViewCellStyle8.NullValue = null;
            this.amount.DefaultCellStyle = dataGridViewCellStyle8;
            this.amount.HeaderText = "amount";
            this.amount.Name = "amount";
            this.amount.ReadOnly = true;
            this.amount.Width = 80;
            // 
            // created_on
            // 
            dataGridViewCellStyle9.Format = "g";
            dataGridViewCellStyle9.NullValue = null;
            this.created_on.DefaultCellStyle = dataGridViewCellStyle9;
            this.created_on.HeaderText = "created_on";
            this.created_on.Name = "created_on";
            this.created_on.ReadOnly = true;
            this.created_on.Width = 120;
            // 
            // created_by
            // 
            this.created_by.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.created_by.HeaderText = "created_by";
            this.created_by.Name = "created_by";
            this.created_by.ReadOnly = true;
            // 
            // EditTableItemsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gray;
            this.ClientSize = new System.Drawing.Size(572, 755);
            this.ControlBox = false;
            this.Controls.Add(this.DataGridViewTableItems);
            this.Name = "EditTableItemsForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Check-In\'s Vandaag";
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Controls.SetChildIndex(this.DataGridViewTableItems, 0);
            ((System.ComponentModel.ISupportInitialize)(this.Member1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DataGridViewTableItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		internal virtual DataGridView DataGridViewTableItems
		{
			get
			{
				return _DataGridViewTableItems;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
            set
            {
                DataGridViewCellFormattingEventHandler obj = DataGridView1_CellFormatting;
                var withBlock = _DataGridViewTableItems;
                if (withBlock != null)
                {
                    withBlock.CellFormatting -= obj;
                }
                _DataGridViewTableItems = value;
                withBlock = _DataGridViewTableItems;
                if (withBlock != null)
                {
                    withBlock.CellFormatting += obj;
                }
            }
		}
		
		internal virtual ToolTip ToolTip1
		{
			
			get
			{
				return _ToolTip1;
			}
			
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
            set
            {
				_ToolTip1 = value;
			}
		}
		internal virtual Drabezo.TorveNo.DataLayer.DLMember Member1 {
			get {
				return _Member1;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set {
				_Member1 = value;
			}
		}
		internal virtual DataGridViewTextBoxColumn seq_no {
			get {
				return _seq_no;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set {
				_seq_no = value;
			}
		}
		internal virtual DataGridViewTextBoxColumn fullname {
			get {
				return _fullname;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set {
				_fullname = value;
			}
		}
	    internal virtual DataGridViewTextBoxColumn quantity {
			get {
				return _quantity;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set {
				_quantity = value;
			}
		}
	    internal virtual DataGridViewTextBoxColumn amount {
			get {
				return _amount;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set {
				_amount = value;
			}
		}
	    internal virtual DataGridViewTextBoxColumn created_on {
			get {
				return _created_on;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set {
				_created_on = value;
			}
		}
	    internal virtual DataGridViewTextBoxColumn created_by {
			get {
				return _created_by;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set {
				_created_by = value;
			}
		}
	}
}
