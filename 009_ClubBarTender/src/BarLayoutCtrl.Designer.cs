namespace ClubBarTender
{
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;

    public partial class BarLayoutCtrl : ClubBarTender.BaseCtrl
    {

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var DataGridViewCellStyle1 = new DataGridViewCellStyle();
            var DataGridViewCellStyle4 = new DataGridViewCellStyle();
            var DataGridViewCellStyle9 = new DataGridViewCellStyle();
            var DataGridViewCellStyle10 = new DataGridViewCellStyle();
            var DataGridViewCellStyle11 = new DataGridViewCellStyle();
            var DataGridViewCellStyle12 = new DataGridViewCellStyle();
            var DataGridViewCellStyle31 = new DataGridViewCellStyle();
            var DataGridViewCellStyle30 = new DataGridViewCellStyle();
            var DataGridViewCellStyle15 = new DataGridViewCellStyle();
            var DataGridViewCellStyle20 = new DataGridViewCellStyle();
            var DataGridViewCellStyle21 = new DataGridViewCellStyle();
            var DataGridViewCellStyle22 = new DataGridViewCellStyle();
            var DataGridViewCellStyle23 = new DataGridViewCellStyle();
            var DataGridViewCellStyle36 = new DataGridViewCellStyle();
            var DataGridViewCellStyle37 = new DataGridViewCellStyle();
            var DataGridViewCellStyle38 = new DataGridViewCellStyle();
            var DataGridViewCellStyle39 = new DataGridViewCellStyle();
            var DataGridViewCellStyle42 = new DataGridViewCellStyle();
            var DataGridViewCellStyle44 = new DataGridViewCellStyle();
            var DataGridViewCellStyle45 = new DataGridViewCellStyle();
            var DataGridViewCellStyle46 = new DataGridViewCellStyle();
            var DataGridViewCellStyle47 = new DataGridViewCellStyle();
            var DataGridViewCellStyle48 = new DataGridViewCellStyle();
            Panel2 = new Panel();
            PanelTables = new Panel();
            TabControl1 = new TabControl();
            TabPage1 = new TabPage();
            PanelTablesMembersGrid = new Panel();
            DataGridViewMemberTables = new DataGridView();
            member_id = new DataGridViewTextBoxColumn();
            picture = new DataGridViewImageColumn();
            fullname = new DataGridViewTextBoxColumn();
            lblamount2 = new DataGridViewTextBoxColumn();
            txtFilterMemberTables = new WaterMarkTextBox();
            PanelTab1 = new Panel();
            TabPage2 = new TabPage();
            PanelSale = new Panel();
            TabControlSale = new TabControl();
            TabPageToday = new TabPage();
            Panel3 = new Panel();
            txtTotal = new TextBox();
            DataGridViewSale = new DataGridView();
            pos_sequence_id = new DataGridViewTextBoxColumn();
            item_id = new DataGridViewTextBoxColumn();
            lblTime = new DataGridViewTextBoxColumn();
            lblQ = new DataGridViewTextBoxColumn();
            lblArticle = new DataGridViewTextBoxColumn();
            lblamount = new DataGridViewTextBoxColumn();
            lblmemberid = new DataGridViewLinkColumn();
            lblPayWay = new DataGridViewComboBoxColumn();
            BindingSourcePay = new BindingSource(components);
            DLGeneral1 = new Drabezo.TorveNo.DataLayer.DLGeneral();
            lblCreditsequenceno = new DataGridViewTextBoxColumn();
            lblEmployee = new DataGridViewTextBoxColumn();
            pos_point_id = new DataGridViewTextBoxColumn();
            BindingSourceToday = new BindingSource(components);
            DlMember1 = new Drabezo.TorveNo.DataLayer.DLMember();
            TabPageOrders = new TabPage();
            Panel1 = new Panel();
            DataGridViewOrders = new DataGridView();
            OrderidDataGridViewTextBoxColumn = new DataGridViewButtonColumn();
            MemberidDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            TotalamountDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            CreatedonDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            CreatedbyDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            PaymentmethodDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            OrderstatusDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            MemoDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            TableidDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            PrintedDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            BindingSourceOrders = new BindingSource(components);
            DLPos1 = new Drabezo.TorveNo.DataLayer.DLPos();
            PanelItems = new Panel();
            PanelMember = new Panel();
            PanelStock = new Panel();
            DataGridViewStock = new DataGridView();
            lblarticle2 = new DataGridViewTextBoxColumn();
            itemIdStock = new DataGridViewTextBoxColumn();
            LBLCOSTPRICE2 = new DataGridViewTextBoxColumn();
            lblStock2 = new DataGridViewTextBoxColumn();
            lblMinStock2 = new DataGridViewTextBoxColumn();
            BindingSourceItems = new BindingSource(components);
            PosItemsStock = new Drabezo.TorveNo.DataLayer.DLPos();
            DataGridViewImageColumn1 = new DataGridViewImageColumn();
            PrintTicket = new PrintDocument();
            TimerTableRefresh = new Timer(components);
            LeftToolstrip = new ToolStrip();
            btnToday = new ToolStripButton();
            btnStock = new ToolStripButton();
            btnMember = new ToolStripButton();
            btnTables = new ToolStripButton();
            ToolStripContainer1 = new ToolStripContainer();
            BindingSourceTableItems = new BindingSource(components);
            DLEmployee1 = new Drabezo.TorveNo.DataLayer.DLEmployee();
            Panel2.SuspendLayout();
            PanelTables.SuspendLayout();
            TabControl1.SuspendLayout();
            TabPage1.SuspendLayout();
            PanelTablesMembersGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridViewMemberTables).BeginInit();
            PanelSale.SuspendLayout();
            TabControlSale.SuspendLayout();
            TabPageToday.SuspendLayout();
            Panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridViewSale).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourcePay).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DLGeneral1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourceToday).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DlMember1).BeginInit();
            TabPageOrders.SuspendLayout();
            Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridViewOrders).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourceOrders).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DLPos1).BeginInit();
            PanelStock.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridViewStock).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourceItems).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PosItemsStock).BeginInit();
            LeftToolstrip.SuspendLayout();
            ToolStripContainer1.ContentPanel.SuspendLayout();
            ToolStripContainer1.LeftToolStripPanel.SuspendLayout();
            ToolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSourceTableItems).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DLEmployee1).BeginInit();
            SuspendLayout();
            // 
            // Panel2
            // 
            Panel2.BackColor = Color.Transparent;
            Panel2.Controls.Add(PanelTables);
            Panel2.Controls.Add(PanelSale);
            Panel2.Controls.Add(PanelItems);
            Panel2.Controls.Add(PanelMember);
            Panel2.Controls.Add(PanelStock);
            Panel2.Dock = DockStyle.Fill;
            Panel2.Location = new Point(0, 0);
            Panel2.Name = "Panel2";
            Panel2.Size = new Size(681, 718);
            Panel2.TabIndex = 1;
            // 
            // PanelTables
            // 
            PanelTables.BackColor = Color.Transparent;
            PanelTables.Controls.Add(TabControl1);
            PanelTables.Dock = DockStyle.Fill;
            PanelTables.Location = new Point(0, 0);
            PanelTables.Name = "PanelTables";
            PanelTables.Size = new Size(681, 718);
            PanelTables.TabIndex = 5;
            // 
            // TabControl1
            // 
            TabControl1.Controls.Add(TabPage1);
            TabControl1.Controls.Add(TabPage2);
            TabControl1.Dock = DockStyle.Fill;
            TabControl1.Font = new Font("Segoe UI", 12.0f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            TabControl1.ItemSize = new Size(50, 40);
            TabControl1.Location = new Point(0, 0);
            TabControl1.Multiline = true;
            TabControl1.Name = "TabControl1";
            TabControl1.SelectedIndex = 0;
            TabControl1.Size = new Size(681, 718);
            TabControl1.SizeMode = TabSizeMode.FillToRight;
            TabControl1.TabIndex = 0;
            // 
            // TabPage1
            // 
            TabPage1.BackColor = Color.White;
            TabPage1.BackgroundImageLayout = ImageLayout.Stretch;
            TabPage1.Controls.Add(PanelTablesMembersGrid);
            TabPage1.Controls.Add(PanelTab1);
            TabPage1.Location = new Point(4, 44);
            TabPage1.Name = "TabPage1";
            TabPage1.Padding = new Padding(3);
            TabPage1.Size = new Size(673, 670);
            TabPage1.TabIndex = 0;
            TabPage1.Text = "Lid Nr.";
            // 
            // PanelTablesMembersGrid
            // 
            PanelTablesMembersGrid.BackColor = Color.Transparent;
            PanelTablesMembersGrid.Controls.Add(DataGridViewMemberTables);
            PanelTablesMembersGrid.Controls.Add(txtFilterMemberTables);
            PanelTablesMembersGrid.Dock = DockStyle.Fill;
            PanelTablesMembersGrid.ForeColor = Color.Cyan;
            PanelTablesMembersGrid.Location = new Point(3, 3);
            PanelTablesMembersGrid.Name = "PanelTablesMembersGrid";
            PanelTablesMembersGrid.Size = new Size(667, 664);
            PanelTablesMembersGrid.TabIndex = 17;
            PanelTablesMembersGrid.Visible = false;
            // 
            // DataGridViewMemberTables
            // 
            DataGridViewMemberTables.AllowUserToAddRows = false;
            DataGridViewMemberTables.AllowUserToDeleteRows = false;
            DataGridViewMemberTables.AllowUserToResizeColumns = false;
            DataGridViewMemberTables.AllowUserToResizeRows = false;
            DataGridViewMemberTables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            DataGridViewMemberTables.BackgroundColor = Color.White;
            DataGridViewMemberTables.BorderStyle = BorderStyle.None;
            DataGridViewMemberTables.CellBorderStyle = DataGridViewCellBorderStyle.None;
            DataGridViewMemberTables.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridViewMemberTables.ColumnHeadersVisible = false;
            DataGridViewMemberTables.Columns.AddRange(new DataGridViewColumn[] { member_id, picture, fullname, lblamount2 });
            DataGridViewMemberTables.Location = new Point(3, 52);
            DataGridViewMemberTables.MultiSelect = false;
            DataGridViewMemberTables.Name = "DataGridViewMemberTables";
            DataGridViewMemberTables.ReadOnly = true;
            DataGridViewMemberTables.RowHeadersVisible = false;
            DataGridViewMemberTables.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            DataGridViewCellStyle1.BackColor = Color.White;
            DataGridViewCellStyle1.ForeColor = Color.Black;
            DataGridViewMemberTables.RowsDefaultCellStyle = DataGridViewCellStyle1;
            DataGridViewMemberTables.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            DataGridViewMemberTables.RowTemplate.DefaultCellStyle.ForeColor = Color.Black;
            DataGridViewMemberTables.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.Black;
            DataGridViewMemberTables.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.White;
            DataGridViewMemberTables.RowTemplate.DividerHeight = 2;
            DataGridViewMemberTables.RowTemplate.Height = 56;
            DataGridViewMemberTables.ScrollBars = ScrollBars.None;
            DataGridViewMemberTables.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridViewMemberTables.Size = new Size(661, 612);
            DataGridViewMemberTables.TabIndex = 15;
            // 
            // member_id
            // 
            DataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleRight;
            member_id.DefaultCellStyle = DataGridViewCellStyle4;
            member_id.HeaderText = "Lid Nr.";
            member_id.Name = "member_id";
            member_id.ReadOnly = true;
            // 
            // picture
            // 
            picture.HeaderText = "";
            picture.ImageLayout = DataGridViewImageCellLayout.Stretch;
            picture.Name = "picture";
            picture.ReadOnly = true;
            picture.Width = 55;
            // 
            // fullname
            // 
            fullname.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DataGridViewCellStyle9.Font = new Font("Segoe UI", 12.0f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            DataGridViewCellStyle9.Padding = new Padding(5, 0, 0, 0);
            fullname.DefaultCellStyle = DataGridViewCellStyle9;
            fullname.HeaderText = "Naam";
            fullname.Name = "fullname";
            fullname.ReadOnly = true;
            // 
            // lblamount2
            // 
            DataGridViewCellStyle10.Alignment = DataGridViewContentAlignment.MiddleRight;
            lblamount2.DefaultCellStyle = DataGridViewCellStyle10;
            lblamount2.HeaderText = "lblamount2";
            lblamount2.Name = "lblamount2";
            lblamount2.ReadOnly = true;
            // 
            // txtFilterMemberTables
            // 
            txtFilterMemberTables.Font = new Font("Segoe UI", 15.75f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            txtFilterMemberTables.Location = new Point(248, 11);
            txtFilterMemberTables.Name = "txtFilterMemberTables";
            txtFilterMemberTables.Size = new Size(242, 35);
            txtFilterMemberTables.TabIndex = 52;
            txtFilterMemberTables.WaterMarkColor = Color.Gray;
            txtFilterMemberTables.WaterMarkText = "Zoeken";
            // 
            // PanelTab1
            // 
            PanelTab1.BackColor = Color.Transparent;
            PanelTab1.Dock = DockStyle.Fill;
            PanelTab1.ForeColor = Color.Cyan;
            PanelTab1.Location = new Point(3, 3);
            PanelTab1.Name = "PanelTab1";
            PanelTab1.Size = new Size(667, 664);
            PanelTab1.TabIndex = 16;
            PanelTab1.Visible = false;
            // 
            // TabPage2
            // 
            TabPage2.Location = new Point(4, 44);
            TabPage2.Name = "TabPage2";
            TabPage2.Padding = new Padding(3);
            TabPage2.Size = new Size(673, 670);
            TabPage2.TabIndex = 1;
            TabPage2.Text = "TabPage2";
            TabPage2.UseVisualStyleBackColor = true;
            // 
            // PanelSale
            // 
            PanelSale.BackColor = Color.Transparent;
            PanelSale.Controls.Add(TabControlSale);
            PanelSale.Dock = DockStyle.Fill;
            PanelSale.Location = new Point(0, 0);
            PanelSale.Name = "PanelSale";
            PanelSale.Size = new Size(681, 718);
            PanelSale.TabIndex = 3;
            // 
            // TabControlSale
            // 
            TabControlSale.Controls.Add(TabPageToday);
            TabControlSale.Controls.Add(TabPageOrders);
            TabControlSale.Dock = DockStyle.Fill;
            TabControlSale.Font = new Font("Segoe UI", 12.0f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            TabControlSale.ItemSize = new Size(70, 40);
            TabControlSale.Location = new Point(0, 0);
            TabControlSale.Multiline = true;
            TabControlSale.Name = "TabControlSale";
            TabControlSale.SelectedIndex = 0;
            TabControlSale.Size = new Size(681, 718);
            TabControlSale.SizeMode = TabSizeMode.FillToRight;
            TabControlSale.TabIndex = 50;
            // 
            // TabPageToday
            // 
            TabPageToday.BackColor = Color.White;
            TabPageToday.BackgroundImageLayout = ImageLayout.Stretch;
            TabPageToday.Controls.Add(Panel3);
            TabPageToday.Location = new Point(4, 44);
            TabPageToday.Name = "TabPageToday";
            TabPageToday.Padding = new Padding(3);
            TabPageToday.Size = new Size(673, 670);
            TabPageToday.TabIndex = 0;
            TabPageToday.Text = "Today";
            // 
            // Panel3
            // 
            Panel3.BackColor = Color.Transparent;
            Panel3.Controls.Add(txtTotal);
            Panel3.Controls.Add(DataGridViewSale);
            Panel3.Dock = DockStyle.Fill;
            Panel3.ForeColor = Color.Cyan;
            Panel3.Location = new Point(3, 3);
            Panel3.Name = "Panel3";
            Panel3.Size = new Size(667, 664);
            Panel3.TabIndex = 17;
            // 
            // txtTotal
            // 
            txtTotal.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            txtTotal.BackColor = Color.White;
            txtTotal.BorderStyle = BorderStyle.None;
            txtTotal.Enabled = false;
            txtTotal.Font = new Font("Segoe UI", 15.75f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            txtTotal.ForeColor = Color.Black;
            txtTotal.Location = new Point(370, 634);
            txtTotal.Name = "txtTotal";
            txtTotal.Size = new Size(294, 28);
            txtTotal.TabIndex = 48;
            txtTotal.Text = "Totaal: 0.00 EUR";
            txtTotal.TextAlign = HorizontalAlignment.Right;
            // 
            // DataGridViewSale
            // 
            DataGridViewSale.AllowUserToAddRows = false;
            DataGridViewSale.AllowUserToDeleteRows = false;
            DataGridViewSale.AllowUserToResizeColumns = false;
            DataGridViewSale.AllowUserToResizeRows = false;
            DataGridViewSale.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            DataGridViewSale.AutoGenerateColumns = false;
            DataGridViewSale.BackgroundColor = Color.White;
            DataGridViewSale.BorderStyle = BorderStyle.None;
            DataGridViewSale.CellBorderStyle = DataGridViewCellBorderStyle.None;
            DataGridViewSale.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            DataGridViewCellStyle11.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle11.BackColor = Color.White;
            DataGridViewCellStyle11.Font = new Font("Segoe UI", 12.0f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            DataGridViewCellStyle11.ForeColor = SystemColors.ControlDarkDark;
            DataGridViewCellStyle11.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle11.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle11.WrapMode = DataGridViewTriState.True;
            DataGridViewSale.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle11;
            DataGridViewSale.ColumnHeadersHeight = 44;
            DataGridViewSale.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            DataGridViewSale.Columns.AddRange(new DataGridViewColumn[] { pos_sequence_id, item_id, lblTime, lblQ, lblArticle, lblamount, lblmemberid, lblPayWay, lblCreditsequenceno, lblEmployee, pos_point_id });
            DataGridViewSale.DataSource = BindingSourceToday;
            DataGridViewSale.EnableHeadersVisualStyles = false;
            DataGridViewSale.Location = new Point(0, 0);
            DataGridViewSale.MultiSelect = false;
            DataGridViewSale.Name = "DataGridViewSale";
            DataGridViewSale.ReadOnly = true;
            DataGridViewSale.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            DataGridViewCellStyle12.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle12.BackColor = Color.Black;
            DataGridViewCellStyle12.Font = new Font("Segoe UI", 12.0f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            DataGridViewCellStyle12.ForeColor = Color.Cyan;
            DataGridViewCellStyle12.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle12.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle12.WrapMode = DataGridViewTriState.True;
            DataGridViewSale.RowHeadersDefaultCellStyle = DataGridViewCellStyle12;
            DataGridViewSale.RowHeadersVisible = false;
            DataGridViewSale.RowHeadersWidth = 4;
            DataGridViewCellStyle31.BackColor = SystemColors.ControlDarkDark;
            DataGridViewCellStyle31.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            DataGridViewCellStyle31.ForeColor = Color.Cyan;
            DataGridViewCellStyle31.SelectionBackColor = Color.Black;
            DataGridViewCellStyle31.SelectionForeColor = Color.Cyan;
            DataGridViewSale.RowsDefaultCellStyle = DataGridViewCellStyle31;
            DataGridViewSale.RowTemplate.DefaultCellStyle.Font = new Font("Segoe UI", 9.75f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            DataGridViewSale.RowTemplate.DividerHeight = 2;
            DataGridViewSale.RowTemplate.Height = 24;
            DataGridViewSale.ScrollBars = ScrollBars.Vertical;
            DataGridViewSale.ShowCellErrors = false;
            DataGridViewSale.ShowCellToolTips = false;
            DataGridViewSale.ShowEditingIcon = false;
            DataGridViewSale.ShowRowErrors = false;
            DataGridViewSale.Size = new Size(667, 629);
            DataGridViewSale.TabIndex = 4;
            // 
            // pos_sequence_id
            // 
            pos_sequence_id.DataPropertyName = "pos_sequence_id";
            pos_sequence_id.HeaderText = "pos_sequence_id";
            pos_sequence_id.Name = "pos_sequence_id";
            pos_sequence_id.ReadOnly = true;
            pos_sequence_id.Visible = false;
            // 
            // item_id
            // 
            item_id.DataPropertyName = "item_id";
            item_id.HeaderText = "item_id";
            item_id.Name = "item_id";
            item_id.ReadOnly = true;
            item_id.Visible = false;
            // 
            // lblTime
            // 
            lblTime.DataPropertyName = "created_on";
            DataGridViewCellStyle30.Alignment = DataGridViewContentAlignment.MiddleCenter;
            DataGridViewCellStyle30.Format = "t";
            DataGridViewCellStyle30.NullValue = null; // Null
            lblTime.DefaultCellStyle = DataGridViewCellStyle30;
            lblTime.HeaderText = "lblTime";
            lblTime.Name = "lblTime";
            lblTime.ReadOnly = true;
            lblTime.Width = 70;
            // 
            // lblQ
            // 
            lblQ.DataPropertyName = "quantity";
            DataGridViewCellStyle15.Alignment = DataGridViewContentAlignment.MiddleCenter;
            lblQ.DefaultCellStyle = DataGridViewCellStyle15;
            lblQ.HeaderText = "#";
            lblQ.Name = "lblQ";
            lblQ.ReadOnly = true;
            lblQ.Width = 60;
            // 
            // lblArticle
            // 
            lblArticle.DataPropertyName = "item_name";
            lblArticle.HeaderText = "item_name";
            lblArticle.Name = "lblArticle";
            lblArticle.ReadOnly = true;
            lblArticle.Width = 150;
            // 
            // lblamount
            // 
            lblamount.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            lblamount.DataPropertyName = "amount";
            DataGridViewCellStyle20.Alignment = DataGridViewContentAlignment.MiddleRight;
            DataGridViewCellStyle20.Format = "C2";
            DataGridViewCellStyle20.NullValue = null; // Null
            lblamount.DefaultCellStyle = DataGridViewCellStyle20;
            lblamount.HeaderText = "amount";
            lblamount.MaxInputLength = 10;
            lblamount.Name = "lblamount";
            lblamount.ReadOnly = true;
            lblamount.Width = 94;
            // 
            // lblmemberid
            // 
            lblmemberid.DataPropertyName = "member_id";
            DataGridViewCellStyle21.Alignment = DataGridViewContentAlignment.MiddleCenter;
            lblmemberid.DefaultCellStyle = DataGridViewCellStyle21;
            lblmemberid.HeaderText = "member_id";
            lblmemberid.Name = "lblmemberid";
            lblmemberid.ReadOnly = true;
            lblmemberid.Resizable = DataGridViewTriState.True;
            lblmemberid.SortMode = DataGridViewColumnSortMode.Automatic;
            lblmemberid.Width = 85;
            // 
            // lblPayWay
            // 
            lblPayWay.DataPropertyName = "pay_id";
            lblPayWay.DataSource = BindingSourcePay;
            lblPayWay.DisplayMember = "description";
            lblPayWay.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            lblPayWay.HeaderText = "pay_id";
            lblPayWay.Name = "lblPayWay";
            lblPayWay.ReadOnly = true;
            lblPayWay.Resizable = DataGridViewTriState.True;
            lblPayWay.SortMode = DataGridViewColumnSortMode.Automatic;
            lblPayWay.ValueMember = "pay_id";
            lblPayWay.Width = 140;
            // 
            // BindingSourcePay
            // 
            BindingSourcePay.DataMember = "STPAY";
            BindingSourcePay.DataSource = DLGeneral1;
            // 
            // DLGeneral1
            // 
            DLGeneral1.DataSetName = "General";
            DLGeneral1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // lblCreditsequenceno
            // 
            lblCreditsequenceno.DataPropertyName = "credit_sequence_no";
            DataGridViewCellStyle23.Alignment = DataGridViewContentAlignment.MiddleCenter;
            lblCreditsequenceno.DefaultCellStyle = DataGridViewCellStyle23;
            lblCreditsequenceno.HeaderText = "credit_sequence_no";
            lblCreditsequenceno.Name = "lblCreditsequenceno";
            lblCreditsequenceno.ReadOnly = true;
            lblCreditsequenceno.Visible = false;
            lblCreditsequenceno.Width = 179;
            // 
            // lblEmployee
            // 
            lblEmployee.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            lblEmployee.DataPropertyName = "created_by";
            lblEmployee.HeaderText = "created_by";
            lblEmployee.Name = "lblEmployee";
            lblEmployee.ReadOnly = true;
            // 
            // pos_point_id
            // 
            pos_point_id.DataPropertyName = "pos_point_id";
            pos_point_id.HeaderText = "pos_point_id";
            pos_point_id.Name = "pos_point_id";
            pos_point_id.ReadOnly = true;
            pos_point_id.Visible = false;
            // 
            // BindingSourceToday
            // 
            BindingSourceToday.DataMember = "STMEMBERPOS";
            BindingSourceToday.DataSource = DlMember1;
            // 
            // DlMember1
            // 
            DlMember1.DataSetName = "DLMember";
            DlMember1.EnforceConstraints = false;
            DlMember1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // TabPageOrders
            // 
            TabPageOrders.Controls.Add(Panel1);
            TabPageOrders.Location = new Point(4, 44);
            TabPageOrders.Margin = new Padding(0);
            TabPageOrders.Name = "TabPageOrders";
            TabPageOrders.Padding = new Padding(3);
            TabPageOrders.Size = new Size(673, 670);
            TabPageOrders.TabIndex = 1;
            TabPageOrders.Text = "Orders";
            TabPageOrders.UseVisualStyleBackColor = true;
            // 
            // Panel1
            // 
            Panel1.BackColor = Color.Transparent;
            Panel1.Controls.Add(DataGridViewOrders);
            Panel1.Dock = DockStyle.Fill;
            Panel1.ForeColor = Color.Cyan;
            Panel1.Location = new Point(3, 3);
            Panel1.Margin = new Padding(0);
            Panel1.Name = "Panel1";
            Panel1.Size = new Size(667, 664);
            Panel1.TabIndex = 16;
            // 
            // DataGridViewOrders
            // 
            DataGridViewOrders.AllowUserToAddRows = false;
            DataGridViewOrders.AllowUserToDeleteRows = false;
            DataGridViewOrders.AllowUserToResizeColumns = false;
            DataGridViewOrders.AllowUserToResizeRows = false;
            DataGridViewOrders.AutoGenerateColumns = false;
            DataGridViewOrders.BackgroundColor = Color.White;
            DataGridViewOrders.BorderStyle = BorderStyle.None;
            DataGridViewOrders.CellBorderStyle = DataGridViewCellBorderStyle.None;
            DataGridViewOrders.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            DataGridViewCellStyle37.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle37.BackColor = SystemColors.Control;
            DataGridViewCellStyle37.Font = new Font("Segoe UI", 12.0f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            DataGridViewCellStyle37.ForeColor = SystemColors.ControlDark;
            DataGridViewCellStyle37.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle37.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle37.WrapMode = DataGridViewTriState.True;
            DataGridViewOrders.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle37;
            DataGridViewOrders.ColumnHeadersHeight = 44;
            DataGridViewOrders.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            DataGridViewOrders.Columns.AddRange(new DataGridViewColumn[] { OrderidDataGridViewTextBoxColumn, MemberidDataGridViewTextBoxColumn, TotalamountDataGridViewTextBoxColumn, CreatedonDataGridViewTextBoxColumn, CreatedbyDataGridViewTextBoxColumn, PaymentmethodDataGridViewTextBoxColumn, OrderstatusDataGridViewTextBoxColumn, MemoDataGridViewTextBoxColumn, TableidDataGridViewTextBoxColumn, PrintedDataGridViewCheckBoxColumn });
            DataGridViewOrders.DataSource = BindingSourceOrders;
            DataGridViewOrders.Dock = DockStyle.Fill;
            DataGridViewOrders.Location = new Point(0, 0);
            DataGridViewOrders.MultiSelect = false;
            DataGridViewOrders.Name = "DataGridViewOrders";
            DataGridViewOrders.ReadOnly = true;
            DataGridViewOrders.RowHeadersVisible = false;
            DataGridViewOrders.RowHeadersWidth = 4;
            DataGridViewOrders.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            DataGridViewCellStyle38.BackColor = Color.White;
            DataGridViewCellStyle38.ForeColor = Color.Black;
            DataGridViewOrders.RowsDefaultCellStyle = DataGridViewCellStyle38;
            DataGridViewOrders.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            DataGridViewOrders.RowTemplate.DefaultCellStyle.ForeColor = Color.Black;
            DataGridViewOrders.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.Black;
            DataGridViewOrders.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.White;
            DataGridViewOrders.RowTemplate.DividerHeight = 2;
            DataGridViewOrders.RowTemplate.Height = 24;
            DataGridViewOrders.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridViewOrders.Size = new Size(667, 664);
            DataGridViewOrders.TabIndex = 15;
            // 
            // OrderidDataGridViewTextBoxColumn
            // 
            OrderidDataGridViewTextBoxColumn.DataPropertyName = "order_id";
            OrderidDataGridViewTextBoxColumn.HeaderText = "order_id";
            OrderidDataGridViewTextBoxColumn.Name = "OrderidDataGridViewTextBoxColumn";
            OrderidDataGridViewTextBoxColumn.ReadOnly = true;
            OrderidDataGridViewTextBoxColumn.Resizable = DataGridViewTriState.True;
            OrderidDataGridViewTextBoxColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // MemberidDataGridViewTextBoxColumn
            // 
            MemberidDataGridViewTextBoxColumn.DataPropertyName = "member_id";
            MemberidDataGridViewTextBoxColumn.HeaderText = "member_id";
            MemberidDataGridViewTextBoxColumn.Name = "MemberidDataGridViewTextBoxColumn";
            MemberidDataGridViewTextBoxColumn.ReadOnly = true;
            MemberidDataGridViewTextBoxColumn.Visible = false;
            // 
            // TotalamountDataGridViewTextBoxColumn
            // 
            TotalamountDataGridViewTextBoxColumn.DataPropertyName = "total_amount";
            DataGridViewCellStyle44.Alignment = DataGridViewContentAlignment.MiddleRight;
            DataGridViewCellStyle44.Format = "N2";
            DataGridViewCellStyle44.NullValue = null; // Null
            TotalamountDataGridViewTextBoxColumn.DefaultCellStyle = DataGridViewCellStyle44;
            TotalamountDataGridViewTextBoxColumn.HeaderText = "total_amount";
            TotalamountDataGridViewTextBoxColumn.Name = "TotalamountDataGridViewTextBoxColumn";
            TotalamountDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // CreatedonDataGridViewTextBoxColumn
            // 
            CreatedonDataGridViewTextBoxColumn.DataPropertyName = "created_on";
            DataGridViewCellStyle45.Alignment = DataGridViewContentAlignment.MiddleCenter;
            DataGridViewCellStyle45.Format = "t";
            DataGridViewCellStyle45.NullValue = null; // Null
            CreatedonDataGridViewTextBoxColumn.DefaultCellStyle = DataGridViewCellStyle45;
            CreatedonDataGridViewTextBoxColumn.HeaderText = "created_on";
            CreatedonDataGridViewTextBoxColumn.Name = "CreatedonDataGridViewTextBoxColumn";
            CreatedonDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // CreatedbyDataGridViewTextBoxColumn
            // 
            CreatedbyDataGridViewTextBoxColumn.DataPropertyName = "created_by";
            CreatedbyDataGridViewTextBoxColumn.HeaderText = "created_by";
            CreatedbyDataGridViewTextBoxColumn.Name = "CreatedbyDataGridViewTextBoxColumn";
            CreatedbyDataGridViewTextBoxColumn.ReadOnly = true;
            CreatedbyDataGridViewTextBoxColumn.Visible = false;
            // 
            // PaymentmethodDataGridViewTextBoxColumn
            // 
            PaymentmethodDataGridViewTextBoxColumn.DataPropertyName = "payment_method";
            PaymentmethodDataGridViewTextBoxColumn.HeaderText = "payment_method";
            PaymentmethodDataGridViewTextBoxColumn.Name = "PaymentmethodDataGridViewTextBoxColumn";
            PaymentmethodDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // OrderstatusDataGridViewTextBoxColumn
            // 
            OrderstatusDataGridViewTextBoxColumn.DataPropertyName = "order_status";
            OrderstatusDataGridViewTextBoxColumn.HeaderText = "order_status";
            OrderstatusDataGridViewTextBoxColumn.Name = "OrderstatusDataGridViewTextBoxColumn";
            OrderstatusDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // MemoDataGridViewTextBoxColumn
            // 
            MemoDataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            MemoDataGridViewTextBoxColumn.DataPropertyName = "memo";
            MemoDataGridViewTextBoxColumn.HeaderText = "memo";
            MemoDataGridViewTextBoxColumn.Name = "MemoDataGridViewTextBoxColumn";
            MemoDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // TableidDataGridViewTextBoxColumn
            // 
            TableidDataGridViewTextBoxColumn.DataPropertyName = "table_id";
            TableidDataGridViewTextBoxColumn.HeaderText = "table_id";
            TableidDataGridViewTextBoxColumn.Name = "TableidDataGridViewTextBoxColumn";
            TableidDataGridViewTextBoxColumn.ReadOnly = true;
            TableidDataGridViewTextBoxColumn.Visible = false;
            // 
            // PrintedDataGridViewCheckBoxColumn
            // 
            PrintedDataGridViewCheckBoxColumn.DataPropertyName = "printed";
            PrintedDataGridViewCheckBoxColumn.HeaderText = "printed";
            PrintedDataGridViewCheckBoxColumn.Name = "PrintedDataGridViewCheckBoxColumn";
            PrintedDataGridViewCheckBoxColumn.ReadOnly = true;
            // 
            // BindingSourceOrders
            // 
            BindingSourceOrders.DataMember = "STORDER";
            BindingSourceOrders.DataSource = DLPos1;
            // 
            // DLPos1
            // 
            DLPos1.DataSetName = "PosDataSet";
            DLPos1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // PanelItems
            // 
            PanelItems.BackColor = Color.Transparent;
            PanelItems.Dock = DockStyle.Fill;
            PanelItems.ForeColor = Color.Cyan;
            PanelItems.Location = new Point(0, 0);
            PanelItems.Name = "PanelItems";
            PanelItems.Size = new Size(681, 718);
            PanelItems.TabIndex = 2;
            // 
            // PanelMember
            // 
            PanelMember.BackColor = SystemColors.ControlDarkDark;
            PanelMember.Dock = DockStyle.Fill;
            PanelMember.ForeColor = Color.Cyan;
            PanelMember.Location = new Point(0, 0);
            PanelMember.Name = "PanelMember";
            PanelMember.Size = new Size(681, 718);
            PanelMember.TabIndex = 3;
            PanelMember.Visible = false;
            // 
            // PanelStock
            // 
            PanelStock.BackColor = Color.Transparent;
            PanelStock.Controls.Add(DataGridViewStock);
            PanelStock.Dock = DockStyle.Fill;
            PanelStock.Location = new Point(0, 0);
            PanelStock.Name = "PanelStock";
            PanelStock.Size = new Size(681, 718);
            PanelStock.TabIndex = 5;
            // 
            // DataGridViewStock
            // 
            DataGridViewStock.AllowUserToAddRows = false;
            DataGridViewStock.AllowUserToDeleteRows = false;
            DataGridViewStock.AllowUserToResizeColumns = false;
            DataGridViewStock.AllowUserToResizeRows = false;
            DataGridViewStock.AutoGenerateColumns = false;
            DataGridViewStock.BackgroundColor = SystemColors.ControlDarkDark;
            DataGridViewStock.CellBorderStyle = DataGridViewCellBorderStyle.None;
            DataGridViewStock.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Sunken;
            DataGridViewCellStyle46.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle46.BackColor = SystemColors.ControlDarkDark;
            DataGridViewCellStyle46.Font = new Font("Segoe UI", 12.0f);
            DataGridViewCellStyle46.ForeColor = Color.Cyan;
            DataGridViewCellStyle46.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle46.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle46.WrapMode = DataGridViewTriState.True;
            DataGridViewStock.ColumnHeadersDefaultCellStyle = DataGridViewCellStyle46;
            DataGridViewStock.ColumnHeadersHeight = 60;
            DataGridViewStock.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            DataGridViewStock.Columns.AddRange(new DataGridViewColumn[] { lblarticle2, itemIdStock, LBLCOSTPRICE2, lblStock2, lblMinStock2 });
            DataGridViewStock.DataSource = BindingSourceItems;
            DataGridViewCellStyle47.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle47.BackColor = SystemColors.Window;
            DataGridViewCellStyle47.Font = new Font("Segoe UI", 14.0f);
            DataGridViewCellStyle47.ForeColor = SystemColors.ControlText;
            DataGridViewCellStyle47.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle47.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle47.WrapMode = DataGridViewTriState.False;
            DataGridViewStock.DefaultCellStyle = DataGridViewCellStyle47;
            DataGridViewStock.Dock = DockStyle.Fill;
            DataGridViewStock.EnableHeadersVisualStyles = false;
            DataGridViewStock.Location = new Point(0, 0);
            DataGridViewStock.MultiSelect = false;
            DataGridViewStock.Name = "DataGridViewStock";
            DataGridViewStock.ReadOnly = true;
            DataGridViewStock.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            DataGridViewCellStyle48.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle48.BackColor = Color.Black;
            DataGridViewCellStyle48.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            DataGridViewCellStyle48.ForeColor = Color.Cyan;
            DataGridViewCellStyle48.SelectionBackColor = SystemColors.Highlight;
            DataGridViewCellStyle48.SelectionForeColor = SystemColors.HighlightText;
            DataGridViewCellStyle48.WrapMode = DataGridViewTriState.True;
            DataGridViewStock.RowHeadersDefaultCellStyle = DataGridViewCellStyle48;
            DataGridViewStock.RowHeadersVisible = false;
            DataGridViewStock.RowHeadersWidth = 4;
            DataGridViewStock.RowsDefaultCellStyle = new DataGridViewCellStyle() { BackColor = SystemColors.ControlDarkDark, Font = new Font("Segoe UI", 12.0f), ForeColor = Color.Cyan, SelectionBackColor = Color.Black, SelectionForeColor = Color.Cyan };
            DataGridViewStock.RowTemplate.DefaultCellStyle.Font = new Font("Segoe UI", 14.0f);
            DataGridViewStock.RowTemplate.Height = 36;
            DataGridViewStock.ScrollBars = ScrollBars.Horizontal;
            DataGridViewStock.ShowCellErrors = false;
            DataGridViewStock.ShowCellToolTips = false;
            DataGridViewStock.ShowEditingIcon = false;
            DataGridViewStock.ShowRowErrors = false;
            DataGridViewStock.Size = new Size(681, 718);
            DataGridViewStock.TabIndex = 4;
            // 
            // lblarticle2
            // 
            lblarticle2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            lblarticle2.DataPropertyName = "pos_name";
            lblarticle2.HeaderText = "Omschrijving";
            lblarticle2.Name = "lblarticle2";
            lblarticle2.ReadOnly = true;
            // 
            // itemIdStock
            // 
            itemIdStock.DataPropertyName = "item_id";
            itemIdStock.HeaderText = "item_id";
            itemIdStock.Name = "itemIdStock";
            itemIdStock.ReadOnly = true;
            itemIdStock.Visible = false;
            // 
            // LBLCOSTPRICE2
            // 
            LBLCOSTPRICE2.DataPropertyName = "cost";
            DataGridViewCellStyle42.Alignment = DataGridViewContentAlignment.MiddleRight;
            DataGridViewCellStyle42.Format = "C2";
            DataGridViewCellStyle42.NullValue = null; // Null
            LBLCOSTPRICE2.DefaultCellStyle = DataGridViewCellStyle42;
            LBLCOSTPRICE2.HeaderText = "Prijs";
            LBLCOSTPRICE2.Name = "LBLCOSTPRICE2";
            LBLCOSTPRICE2.ReadOnly = true;
            // 
            // lblStock2
            // 
            lblStock2.DataPropertyName = "stock";
            DataGridViewCellStyle36.Alignment = DataGridViewContentAlignment.MiddleRight;
            lblStock2.DefaultCellStyle = DataGridViewCellStyle36;
            lblStock2.HeaderText = "Stock";
            lblStock2.Name = "lblStock2";
            lblStock2.ReadOnly = true;
            lblStock2.Width = 150;
            // 
            // lblMinStock2
            // 
            lblMinStock2.DataPropertyName = "min_stock";
            DataGridViewCellStyle39.Alignment = DataGridViewContentAlignment.MiddleRight;
            lblMinStock2.DefaultCellStyle = DataGridViewCellStyle39;
            lblMinStock2.HeaderText = "Min. Stock";
            lblMinStock2.Name = "lblMinStock2";
            lblMinStock2.ReadOnly = true;
            lblMinStock2.Width = 150;
            // 
            // BindingSourceItems
            // 
            BindingSourceItems.DataMember = "STPOSITEM";
            BindingSourceItems.DataSource = PosItemsStock;
            // 
            // PosItemsStock
            // 
            PosItemsStock.DataSetName = "PosDataSet";
            PosItemsStock.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // DataGridViewImageColumn1
            // 
            DataGridViewImageColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            DataGridViewImageColumn1.HeaderText = "";
            DataGridViewImageColumn1.MinimumWidth = 25;
            DataGridViewImageColumn1.Name = "DataGridViewImageColumn1";
            DataGridViewImageColumn1.ReadOnly = true;
            DataGridViewImageColumn1.Resizable = DataGridViewTriState.True;
            DataGridViewImageColumn1.Visible = false;
            // 
            // PrintTicket
            // 
            PrintTicket.DocumentName = "Ticket";
            // 
            // TimerTableRefresh
            // 
            TimerTableRefresh.Interval = 30000;
            // 
            // LeftToolstrip
            // 
            LeftToolstrip.AutoSize = false;
            LeftToolstrip.BackColor = Color.FromArgb(80, 80, 80);
            LeftToolstrip.BackgroundImageLayout = ImageLayout.None;
            LeftToolstrip.Dock = DockStyle.None;
            LeftToolstrip.Font = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            LeftToolstrip.GripMargin = new Padding(0);
            LeftToolstrip.GripStyle = ToolStripGripStyle.Hidden;
            LeftToolstrip.ImageScalingSize = new Size(32, 32);
            LeftToolstrip.Items.AddRange(new ToolStripItem[] { btnToday, btnStock, btnMember, btnTables });
            LeftToolstrip.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            LeftToolstrip.Location = new Point(0, 0);
            LeftToolstrip.Name = "LeftToolstrip";
            LeftToolstrip.Padding = new Padding(0);
            LeftToolstrip.RenderMode = ToolStripRenderMode.System;
            LeftToolstrip.ShowItemToolTips = false;
            LeftToolstrip.Size = new Size(172, 718);
            LeftToolstrip.Stretch = true;
            LeftToolstrip.TabIndex = 74;
            // 
            // btnToday
            // 
            btnToday.Alignment = ToolStripItemAlignment.Right;
            btnToday.AutoSize = false;
            btnToday.Font = new Font("Segoe UI", 12f);
            btnToday.ForeColor = Color.White;
            btnToday.Image = global::ClubBarTender.My.Resources.Resources.FindUser;
            btnToday.ImageAlign = ContentAlignment.MiddleLeft;
            btnToday.ImageTransparentColor = Color.Magenta;
            btnToday.Name = "btnToday";
            btnToday.Padding = new Padding(10);
            btnToday.Size = new Size(172, 56);
            btnToday.Text = "Vandaag";
            // 
            // btnStock
            // 
            btnStock.Alignment = ToolStripItemAlignment.Right;
            btnStock.AutoSize = false;
            btnStock.Font = new Font("Segoe UI", 12f);
            btnStock.ForeColor = Color.White;
            btnStock.Image = global::ClubBarTender.My.Resources.Resources.Inventory;
            btnStock.ImageAlign = ContentAlignment.MiddleLeft;
            btnStock.ImageTransparentColor = Color.Magenta;
            btnStock.Name = "btnStock";
            btnStock.Padding = new Padding(10);
            btnStock.Size = new Size(172, 56);
            btnStock.Text = "Stock";
            // 
            // btnMember
            // 
            btnMember.Alignment = ToolStripItemAlignment.Right;
            btnMember.AutoSize = false;
            btnMember.Font = new Font("Segoe UI", 12f);
            btnMember.ForeColor = Color.White;
            btnMember.Image = global::ClubBarTender.My.Resources.Resources.puzzle;
            btnMember.ImageAlign = ContentAlignment.MiddleLeft;
            btnMember.ImageTransparentColor = Color.Magenta;
            btnMember.Name = "btnMember";
            btnMember.Padding = new Padding(10);
            btnMember.Size = new Size(172, 56);
            btnMember.Text = "Abonnementen";
            // 
            // btnTables
            // 
            btnTables.Alignment = ToolStripItemAlignment.Right;
            btnTables.AutoSize = false;
            btnTables.BackColor = Color.FromArgb(80, 80, 80);
            btnTables.Font = new Font("Segoe UI", 12f);
            btnTables.ForeColor = Color.White;
            btnTables.Image = global::ClubBarTender.My.Resources.Resources.Shopping_Cart_01;
            btnTables.ImageAlign = ContentAlignment.MiddleLeft;
            btnTables.ImageTransparentColor = Color.Magenta;
            btnTables.Name = "btnTables";
            btnTables.Padding = new Padding(10);
            btnTables.Size = new Size(172, 56);
            btnTables.Text = "Tafels";
            // 
            // ToolStripContainer1
            // 
            // 
            // ToolStripContainer1.BottomToolStripPanel
            // 
            ToolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // ToolStripContainer1.ContentPanel
            // 
            ToolStripContainer1.ContentPanel.Controls.Add(Panel2);
            ToolStripContainer1.ContentPanel.Margin = new Padding(0);
            ToolStripContainer1.ContentPanel.Size = new Size(681, 718);
            ToolStripContainer1.Dock = DockStyle.Fill;
            // 
            // ToolStripContainer1.LeftToolStripPanel
            // 
            ToolStripContainer1.LeftToolStripPanel.Controls.Add(LeftToolstrip);
            ToolStripContainer1.Location = new Point(0, 0);
            ToolStripContainer1.Margin = new Padding(0);
            ToolStripContainer1.Name = "ToolStripContainer1";
            // 
            // ToolStripContainer1.RightToolStripPanel
            // 
            ToolStripContainer1.RightToolStripPanelVisible = false;
            ToolStripContainer1.Size = new Size(853, 718);
            ToolStripContainer1.TabIndex = 50;
            ToolStripContainer1.Text = "ToolStripContainer1";
            // 
            // ToolStripContainer1.TopToolStripPanel
            // 
            ToolStripContainer1.TopToolStripPanelVisible = false;
            // 
            // BindingSourceTableItems
            // 
            BindingSourceTableItems.DataMember = "STPOSTABLEITEM";
            BindingSourceTableItems.DataSource = DLPos1;
            // 
            // DLEmployee1
            // 
            DLEmployee1.DataSetName = "Employee";
            DLEmployee1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // BarLayoutCtrl
            // 
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(83, 83, 83);
            Controls.Add(ToolStripContainer1);
            Name = "BarLayoutCtrl";
            Size = new Size(853, 718);
            Panel2.ResumeLayout(false);
            PanelTables.ResumeLayout(false);
            TabControl1.ResumeLayout(false);
            TabPage1.ResumeLayout(false);
            PanelTablesMembersGrid.ResumeLayout(false);
            PanelTablesMembersGrid.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridViewMemberTables).EndInit();
            PanelSale.ResumeLayout(false);
            TabControlSale.ResumeLayout(false);
            TabPageToday.ResumeLayout(false);
            Panel3.ResumeLayout(false);
            Panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridViewSale).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourcePay).EndInit();
            ((System.ComponentModel.ISupportInitialize)DLGeneral1).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourceToday).EndInit();
            ((System.ComponentModel.ISupportInitialize)DlMember1).EndInit();
            TabPageOrders.ResumeLayout(false);
            Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DataGridViewOrders).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourceOrders).EndInit();
            ((System.ComponentModel.ISupportInitialize)DLPos1).EndInit();
            PanelStock.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)DataGridViewStock).EndInit();
            ((System.ComponentModel.ISupportInitialize)BindingSourceItems).EndInit();
            ((System.ComponentModel.ISupportInitialize)PosItemsStock).EndInit();
            LeftToolstrip.ResumeLayout(false);
            LeftToolstrip.PerformLayout();
            ToolStripContainer1.ContentPanel.ResumeLayout(false);
            ToolStripContainer1.LeftToolStripPanel.ResumeLayout(false);
            ToolStripContainer1.ResumeLayout(false);
            ToolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)BindingSourceTableItems).EndInit();
            ((System.ComponentModel.ISupportInitialize)DLEmployee1).EndInit();
            ResumeLayout(false);
        }
    }
}
