/*
 * Builds and switches the bar screen's item area. ShowLayout creates one docked panel of item
 * buttons for each layout group, plus a toolstrip button whose Tag holds that panel's name;
 * btnBarGroup_Click uses the Tag to show one panel at a time. ResizeLayouts finds the same panels
 * and buttons again by their generated names and repositions them. BtnMember_Click and
 * btnStock_Click toggle the item area against a member-subscription panel or a stock grid, and
 * both stop the table refresh timer and stamp the main form's last action time.
 * CheckLastModificationKeyTableItems lets a caller poll whether table items changed since the last
 * check.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ClubBarTender
{
    public partial class BarLayoutCtrl : BaseCtrl
    {
        private global::System.Windows.Forms.Panel _PanelTablesMembersGrid;

        /// <summary>
        /// The setter is marked Synchronized, so on this instance member the assignment runs under
        /// a lock on the control itself.
        /// </summary>
        internal virtual global::System.Windows.Forms.Panel PanelTablesMembersGrid
        {
            get
            {
                return _PanelTablesMembersGrid;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _PanelTablesMembersGrid = value;
            }
        }

        private global::System.Windows.Forms.DataGridViewTextBoxColumn _member_id;

        internal virtual global::System.Windows.Forms.DataGridViewTextBoxColumn member_id
        {
            get
            {
                return _member_id;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _member_id = value;
            }
        }

        private global::System.Windows.Forms.DataGridViewImageColumn _picture;

        internal virtual global::System.Windows.Forms.DataGridViewImageColumn picture
        {
            get
            {
                return _picture;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _picture = value;
            }
        }

        private global::System.Windows.Forms.DataGridViewTextBoxColumn _fullname;

        internal virtual global::System.Windows.Forms.DataGridViewTextBoxColumn fullname
        {
            get
            {
                return _fullname;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _fullname = value;
            }
        }

        private global::System.Windows.Forms.DataGridViewTextBoxColumn _lblamount2;

        internal virtual global::System.Windows.Forms.DataGridViewTextBoxColumn lblamount2
        {
            get
            {
                return _lblamount2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblamount2 = value;
            }
        }

        private global::ClubBarTender.WaterMarkTextBox _txtFilterMemberTables;

        internal virtual global::ClubBarTender.WaterMarkTextBox txtFilterMemberTables
        {
            get
            {
                return _txtFilterMemberTables;
            }

            // The setter detaches TextChanged from the old text box before storing the new one and
            // attaches it afterwards, so a replaced box stops driving the member filter and the
            // handler is never hooked twice on one box.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__txtFilterMemberTables = _txtFilterMemberTables;
                if (withEventsField__txtFilterMemberTables is object)
                {
                    withEventsField__txtFilterMemberTables.TextChanged -= txtFilterMemberTables_TextChanged;
                }

                _txtFilterMemberTables = value;
                withEventsField__txtFilterMemberTables = value;
                if (withEventsField__txtFilterMemberTables is object)
                {
                    withEventsField__txtFilterMemberTables.TextChanged += txtFilterMemberTables_TextChanged;
                }
            }
        }

        public event AddItemEventHandler AddItem;
        public event AddSubscritionItemEventHandler AddSubscritionItem;
        public event ShowOtherPanelEventHandler ShowOtherPanel;

        /// <summary>
        /// Returns true only when the stored key differs from the database key, and updates the
        /// stored key so the next call with an unchanged key returns false. For example, stored 0
        /// and database 5 gives true and stores 5; a second call with 5 gives false. A null key
        /// counts as 0. Any exception, from the query or the cast, is swallowed and reported as
        /// false.
        /// </summary>
        public bool CheckLastModificationKeyTableItems()
        {
            try
            {
                var modificationKey = ConnectedUser.TableAdapters.PosTableItemTableAdapter.GetModificationKey();
                if (modificationKey is object)
                {
                    if ((decimal.Compare(mLastModificationKey, (decimal)modificationKey) != 0))
                    {
                        mLastModificationKey = (decimal)modificationKey;
                        return true;
                    }
                }
                else if ((decimal.Compare(mLastModificationKey, 0m) != 0))
                {
                    mLastModificationKey = 0m;
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
            }

            return false;
        }


        private int mPosGroupId;
        /// <summary>
        /// When false, item and subscription buttons created afterwards get no Click handler, so
        /// they display but add nothing.
        /// </summary>
        private bool mButtonsEnabled;

        /// <summary>
        /// Events and defaults are set before InitializeComponent; the designer-time return skips
        /// the grid setup and panel state that need the running application.
        /// </summary>
        public BarLayoutCtrl() : base()
        {
            Click += BarLayoutCtrl_Click;
            Load += BarLayoutCtrl_Load;
            mButtonsEnabled = true;
            mFirsttimetables = true;
            MoveMode = false;
            Dragging = false;
            mButtons = new List<PosTableButton>();
            mLastModificationKey = 0m;
            mWidthFactor = 1m;
            mHeightFactor = 1m;
            mListOfPosItemsWithbarcode = new List<PosItem>();

            // This call is required by the designer.
            InitializeComponent();
            if ((LicenseManager.UsageMode == LicenseUsageMode.Designtime))
                return;
            lblQ.Tag = "#";
            ClubBarTender.My.MyProject.Application.InitDatawindow(DataGridViewSale);
            ClubBarTender.My.MyProject.Application.InitDatawindow(DataGridViewStock);
            PanelStock.Visible = false;
            // Add any initialization after the InitializeComponent() call.
        }

        /// <summary>
        /// Translates the fixed tab captions and order-grid headers, loads the table list into
        /// STPOSTABLE, then appends one tab per room. Each added tab is keyed "ID" plus the room id
        /// and carries the room object in its Tag for later lookup.
        /// </summary>
        public void SetAfterLoad()
        {
            TabControl1.TabPages[0].Text = Translate("lblCustomers");
            TabControl1.TabPages[1].Text = Translate("BTNEMPLOYEES");
            txtFilterMemberTables.WaterMarkText = Translate("BTNSEARCHUSER");
            TabPageToday.Text = Translate("lblToday");
            TabPageOrders.Text = Translate("lblOrders");
            OrderidDataGridViewTextBoxColumn.HeaderText = Translate("lblOrderNo");
            TotalamountDataGridViewTextBoxColumn.HeaderText = Translate("lblAmount");
            CreatedonDataGridViewTextBoxColumn.HeaderText = Translate("lbltime");
            CreatedbyDataGridViewTextBoxColumn.HeaderText = Translate("LBLCREATION");
            OrderstatusDataGridViewTextBoxColumn.HeaderText = Translate("lblstatus");
            MemoDataGridViewTextBoxColumn.HeaderText = Translate("lblnote");
            PrintedDataGridViewCheckBoxColumn.HeaderText = Translate("lblPrinted");
            PaymentmethodDataGridViewTextBoxColumn.HeaderText = Translate("LBLPAYWAY");
            ConnectedUser.TableAdapters.PosTableTableAdapter.Fill(DLPos1.STPOSTABLE);
            foreach (var room in ConnectedUser.PosRooms)
            {
                // A room shows when it has no owner (OwnerId 0) or belongs to the current club;
                // the non-short-circuit | evaluates both tests, which changes nothing here.
                if ((room.OwnerId == 0 | room.OwnerId == ClubBarTender.My.MyProject.Application.Club.Id))
                {
                    TabControl1.TabPages.Add("ID" + room.Id.ToString(), room.Description);
                    TabControl1.TabPages[TabControl1.TabPages.Count - 1].Tag = room;
                    TabControl1.TabPages[TabControl1.TabPages.Count - 1].BackColor = Color.White;
                }
            }
        }

        /// <summary>
        /// Recomputes button geometry for panels that ShowLayout already built. Panels are matched
        /// by the name "PANEL{LayoutId}_{GroupId}" and buttons by "POSITEM{ItemId}"; a group or
        /// item without a matching control is skipped.
        /// </summary>
        public void ResizeLayouts()
        {
            foreach (var layoutGroup in mPosPoint.Layout.LayoutGroups())
            {
                string panelNaam = "PANEL" + layoutGroup.LayoutId.ToString() + "_" + layoutGroup.GroupId.ToString();
                if (this.PanelItems.Controls.Find(panelNaam, true).Length > 0)
                {
                    var pan = (Panel)this.PanelItems.Controls.Find(panelNaam, true)[0];
                    int cols = layoutGroup.ColumnCount;
                    int rows = layoutGroup.RowCount;
                    // Cell size is the item area divided evenly by the group's grid. For example,
                    // 800 pixels across 4 columns gives 200 per cell, so an item at column 3 with
                    // a span of 2 gets Left 400 and Width 400. A zero column or row count makes
                    // the cell size infinite, and the integer conversion then throws.
                    var width = (double)this.PanelItems.Width / cols;
                    var height = (double)this.PanelItems.Height / rows;
                    foreach (var layoutItem in layoutGroup.LayoutItems)
                    {
                        if (pan.Controls.Find("POSITEM" + layoutItem.ItemId.ToString(), true).Length > 0)
                        {
                            var itemButton = (PosItemButton)pan.Controls.Find("POSITEM" + layoutItem.ItemId.ToString(), true)[0];
                            // Columns and rows are 1-based, hence the minus one for the offset.
                            // Conversions.ToInteger rounds to the nearest integer, with halves
                            // going to even.
                            itemButton.Width = Conversions.ToInteger((width * layoutItem.ColumnSpan));
                            itemButton.Height = Conversions.ToInteger((height * layoutItem.RowSpan));
                            itemButton.Left = Conversions.ToInteger(((layoutItem.Column - 1) * width));
                            itemButton.Top = Conversions.ToInteger(((layoutItem.Row - 1) * height));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With aReset false and panels already present, only the geometry is refreshed. Otherwise
        /// the connection is tested, and the panels and group buttons are rebuilt from the point's
        /// layout. The button permissions at the top apply on every call.
        /// </summary>
        public void ShowLayout(bool aReset = false)
        {
            if (CurrentEmployee is object)
            {
                btnToday.Enabled = CurrentEmployee.AllowBarToday;
                // Each fixed button is enabled or shown only when both the employee right and the
                // matching point setting are true.
                btnStock.Visible = CurrentEmployee.AllowBarStock & ClubBarTender.My.MyProject.Forms.Main.mPosPoint.ShowStock;
                btnMember.Enabled = CurrentEmployee.AllowBarTender & ClubBarTender.My.MyProject.Forms.Main.mPosPoint.ShowSubscriptions;
                btnTables.Visible = CurrentEmployee.AllowBarTables & ClubBarTender.My.MyProject.Forms.Main.mPosPoint.ShowTables;
            }

            int i;
            if ((!aReset && PanelItems.Controls.Count > 0))
            {
                ResizeLayouts();
            }
            else
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                // A reset clears the existing panels and toolstrip items. The first build instead
                // captions the fixed buttons and wires their Click handlers; doing this only
                // outside a reset keeps the handlers from being attached twice.
                if ((aReset))
                {
                    this.PanelItems.Controls.Clear();
                    LeftToolstrip.Items.Clear();
                }
                else
                {
                    btnToday.Text = Translate("lblToday");
                    btnToday.Click += btnToday_Click;
                    btnStock.Text = Translate("lblStock");
                    btnStock.Click += btnStock_Click;
                    btnMember.Text = Translate("nodesubs");
                    btnMember.Click += BtnMember_Click;
                    btnTables.Text = Translate("lblTables");
                    btnTables.Click += mTablesBtn_Click;
                }

                // i numbers the layout groups from 1; group 1's panel starts visible and its
                // button starts highlighted.
                i = 1;
                if (mPosPoint.Layout is object)
                {
                    foreach (Drabezo.TorveNo.BusinessLayer.LayoutGroup layoutGroup in mPosPoint.Layout.LayoutGroups())
                    {
                        var pan = new Panel();
                        // This name must match the pattern that ResizeLayouts searches for and the
                        // Tag that btnBarGroup_Click uses to find the panel.
                        pan.Name = string.Format("PANEL{0}_{1}", layoutGroup.LayoutId, layoutGroup.GroupId);
                        pan.BackColor = Color.Transparent;
                        pan.ForeColor = Color.Transparent;
                        this.PanelItems.Controls.Add(pan);
                        pan.Dock = DockStyle.Fill;
                        int cols = layoutGroup.ColumnCount;
                        int rows = layoutGroup.RowCount;
                        var width = (double)this.PanelItems.Width / cols;
                        var height = (double)this.PanelItems.Height / rows;
                        var posGroup = ConnectedUser.PosGroups.FindById(layoutGroup.GroupId);
                        // A group missing from PosGroups still gets an empty panel, but it gets no
                        // toolstrip button and no items, so only its first-position visibility can
                        // ever show it.
                        if (posGroup is object)
                        {
                            var groupButton = new ToolStripButton(posGroup.Description)
                            {
                                ImageAlign = btnTables.ImageAlign,
                                TextAlign = btnTables.TextAlign,
                                ForeColor = btnTables.ForeColor,
                                TextImageRelation = btnTables.TextImageRelation,
                                CheckOnClick = false,
                                TextDirection = btnTables.TextDirection,
                                AutoSize = false
                            };
                            // More than five groups halve each group button's height so the list
                            // fits beside the fixed buttons.
                            if (mPosPoint.Layout.LayoutGroups().Count > 5)
                            {
                                var sz = new Size(btnTables.Size.Width, (int)Math.Round(btnTables.Size.Height / 2.0));
                                groupButton.Size = sz;
                            }
                            else
                            {
                                groupButton.Size = btnTables.Size;
                            }

                            groupButton.Tag = pan.Name;
                            groupButton.Font = ClubBarTender.My.MyProject.Application.FontTahoma12Regular;
                            LeftToolstrip.Items.Add(groupButton);
                            if (i == 1)
                            {
                                groupButton.Select();
                                groupButton.BackColor = Color.LightSkyBlue;
                            }

                            // The handler is attached to MouseDown, so a group switches on press
                            // rather than on release.
                            groupButton.MouseDown += btnBarGroup_Click;
                            foreach (var layoutItem2 in layoutGroup.LayoutItems)
                            {
                                var itemButton = new PosItemButton(layoutItem2.ItemId, layoutItem2.ShowName);
                                // An item button whose PosItem did not resolve is dropped and
                                // never added to the panel.
                                if (itemButton.PosItem is object)
                                {
                                    if ((mButtonsEnabled))
                                        itemButton.Click += ItemClicked;
                                    if (layoutItem2.HasBackGroundColor)
                                        itemButton.BackColor = Color.FromArgb(layoutItem2.BackGroundColor);
                                    if (layoutItem2.HasForeColor)
                                        itemButton.ForeColor = Color.FromArgb(layoutItem2.ForeColor);
                                    itemButton.Width = Conversions.ToInteger((width * layoutItem2.ColumnSpan));
                                    itemButton.Height = Conversions.ToInteger((height * layoutItem2.RowSpan));
                                    itemButton.Left = Conversions.ToInteger(((layoutItem2.Column - 1) * width));
                                    itemButton.Top = Conversions.ToInteger(((layoutItem2.Row - 1) * height));
                                    itemButton.Name = "POSITEM" + layoutItem2.ItemId.ToString();
                                    itemButton.Font = ClubBarTender.My.MyProject.Application.FontTahoma12Regular;
                                    // An item with its own barcode is recorded itself. Otherwise,
                                    // each of its sub-items that has a barcode is recorded
                                    // instead.
                                    if (itemButton.PosItem.Barcode.Length > 0)
                                        mListOfPosItemsWithbarcode.Add(itemButton.PosItem);
                                    else
                                    {
                                        foreach (var subItem in itemButton.PosItem.SubItems.SubItems)
                                        {
                                            if (subItem.Barcode.Length > 0)
                                                mListOfPosItemsWithbarcode.Add(subItem);
                                        }
                                    }

                                    pan.Controls.Add(itemButton); // Items in layout

                                }
                            }
                        }

                        // Only the first group's panel stays visible; the others wait for their
                        // group button.
                        pan.Visible = i == 1;
                        i += 1;
                    }
                }

                // Removing before adding keeps exactly one SizeChanged subscription, however often
                // the layout is rebuilt.
                this.SizeChanged -= BarLayoutCtrl_SizeChanged;
                this.SizeChanged += BarLayoutCtrl_SizeChanged;
            }
        }

        /// <summary>
        /// Hides every group panel, then, unless the pressed button's Tag is an empty string, shows
        /// the panel named by that Tag. It also moves the highlight to the pressed button and
        /// returns the area to the item view by hiding the member, stock, tables and sale panels.
        /// </summary>
        private void btnBarGroup_Click(object sender, EventArgs e)
        {
            var sBtn = (ToolStripButton)sender;
            ClubBarTender.My.MyProject.Forms.Main.CloseChooseSubItemsForms();
            // Hide all
            foreach (Control c in this.PanelItems.Controls)
            {
                if (c is Panel)
                    ((Panel)c).Visible = false;
            }

            if (Operators.ConditionalCompareObjectEqual(sBtn.Tag, "", false))
                return;
            foreach (ToolStripItem item in this.LeftToolstrip.Items)
            {
                // Only toolstrip buttons whose name does not start with "btn" lose their highlight
                // here; the fixed buttons are cleared explicitly below.
                if (item is ToolStripButton)
                    if (!((ToolStripButton)item).Name.StartsWith("btn"))
                        ((ToolStripButton)item).BackColor = Color.Transparent;
            }

            ((ToolStripButton)sender).BackColor = Color.LightSkyBlue;
            // The Controls indexer looks the panel up by its name key; if no panel has that name,
            // it yields null and the next line throws.
            var panel = (Panel)this.PanelItems.Controls[Conversions.ToString(sBtn.Tag)];
            panel.Visible = true;
            this.PanelMember.Visible = false;
            this.PanelItems.Visible = true;
            this.PanelStock.Visible = false;
            this.PanelTables.Visible = false;
            this.PanelSale.Visible = false;
            btnStock.BackColor = Color.Transparent;
            btnTables.BackColor = Color.Transparent;
            btnToday.BackColor = Color.Transparent;
            btnMember.BackColor = Color.Transparent;
        }

        /// <summary>
        /// Rebuilds the member panel with one button per subscription payment of the member that
        /// still has a remainder above zero. The buttons sit in up to three rows of six, and at
        /// most 18 are shown.
        /// </summary>
        internal void ShowMemberUnpayedSubs(int aMemberId)
        {
            if (!TestConnection.TestSqlConnection())
            {
                return;
            }

            // A ToList copy is iterated because disposing a child control removes it from the
            // Controls collection being walked.
            foreach (Control c in this.PanelMember.Controls.Cast<Control>().ToList())
                c.Dispose();
            this.PanelMember.Controls.Clear();
            ConnectedUser.TableAdapters.MemberPayTableAdapter.FillByMemberIdWithRemainder(DlMember1.STMEMBERPAY, aMemberId);
            int i = 1;
            foreach (DLMember.STMEMBERPAYRow row in DlMember1.STMEMBERPAY.Rows)
            {
                if (row.remainder > 0m)
                {
                    var subscriptionButton = new SubscriptionButton(row.pay_sequence)
                    {
                        FlatStyle = FlatStyle.Flat,
                        TextAlign = ContentAlignment.BottomCenter,
                        BackgroundImageLayout = ImageLayout.Stretch,
                        BackColor = Color.DarkGray,
                        ForeColor = Color.Black,
                        Font = ClubBarTender.My.MyProject.Application.FontTahoma12Regular
                    };
                    if ((mButtonsEnabled))
                        subscriptionButton.Click += ItemClicked;
                    // Width divides by the total row count, paid rows included. For example, with
                    // 4 rows of which 2 are unpaid on a 600-pixel panel, each button is 150 wide,
                    // and the two buttons sit at 0 and 150. At 7 rows or more, each button gets
                    // one sixth of the width.
                    if (DlMember1.STMEMBERPAY.Rows.Count < 7)
                    {
                        subscriptionButton.Width = (int)Math.Round(PanelMember.Width / (double)DlMember1.STMEMBERPAY.Rows.Count);
                        subscriptionButton.Left = (int)Math.Round((i - 1) * (PanelMember.Width / (double)DlMember1.STMEMBERPAY.Rows.Count));
                    }
                    else
                    {
                        subscriptionButton.Width = (int)Math.Round(PanelMember.Width / 6d);
                        subscriptionButton.Left = (int)Math.Round((i - 1) * (PanelMember.Width / 6d));
                    }

                    subscriptionButton.Height = (int)Math.Round(PanelMember.Height / 3d);
                    // i from 7 to 12 goes to the second row and 13 to 18 to the third, each row
                    // restarting its Left at zero; the break after the eighteenth button stops any
                    // further rows.
                    if (i > 12)
                    {
                        subscriptionButton.Left = (int)Math.Round((i - 1 - 12) * (PanelMember.Width / 6d));
                        subscriptionButton.Top = 2 * subscriptionButton.Height;
                    }
                    else if (i > 6)
                    {
                        subscriptionButton.Left = (int)Math.Round((i - 1 - 6) * (PanelMember.Width / 6d));
                        subscriptionButton.Top = subscriptionButton.Height;
                    }
                    else
                    {
                        subscriptionButton.Top = 0;
                    }
                    this.PanelMember.Controls.Add(subscriptionButton);
                    i += 1;
                    if (i > 18)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the main form holds a current member. Otherwise, toggles between the
        /// member panel and the item panels. Opening the member panel rebuilds its buttons for that
        /// member and highlights the member button.
        /// </summary>
        public void BtnMember_Click(object sender, EventArgs e)
        {
            if (ClubBarTender.My.MyProject.Forms.Main.mMember is null)
            {
                return;
            }

            ClubBarTender.My.MyProject.Forms.Main.CloseChooseSubItemsForms();
            // SuspendLayout batches the visibility changes into one relayout at ResumeLayout; the
            // early return above comes before it, so the two calls stay paired.
            this.SuspendLayout();
            PanelTables.Visible = false;
            btnStock.BackColor = Color.Transparent;
            btnTables.BackColor = Color.Transparent;
            btnToday.BackColor = Color.Transparent;
            btnMember.BackColor = Color.Transparent;
            if (PanelMember.Visible)
            {
                this.PanelStock.Visible = false;
                this.PanelItems.Visible = true;
                this.ShowGroupButtons(true);
                this.PanelSale.Visible = false;
                this.PanelMember.Visible = false;
            }
            else
            {
                this.PanelStock.Visible = false;
                this.PanelItems.Visible = false;
                this.ShowGroupButtons(false);
                this.PanelSale.Visible = false;
                this.PanelMember.Visible = true;
                this.ShowMemberUnpayedSubs(ClubBarTender.My.MyProject.Forms.Main.mMember.MemberId);
                btnMember.BackColor = Color.LightSkyBlue;
            }

            // Every path stops the table refresh timer, updates the main menu and records the time
            // of this action on the main form.
            TimerTableRefresh.Stop();
            ClubBarTender.My.MyProject.Forms.Main.SetMenu();
            ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            this.ResumeLayout();
        }

        /// <summary>
        /// After a successful connection test, toggles between the stock grid and the item panels.
        /// Opening the grid refills it for the current club.
        /// </summary>
        public void btnStock_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
            {
                return;
            }

            ClubBarTender.My.MyProject.Forms.Main.CloseChooseSubItemsForms();
            this.SuspendLayout();
            PanelTables.Visible = false;
            btnTables.BackColor = Color.Transparent;
            btnToday.BackColor = Color.Transparent;
            btnMember.BackColor = Color.Transparent;
            btnStock.BackColor = Color.Transparent;
            if (PanelStock.Visible)
            {
                this.PanelStock.Visible = false;
                this.PanelItems.Visible = true;
                this.ShowGroupButtons(true);
                this.PanelSale.Visible = false;
                this.PanelMember.Visible = false;
            }
            else
            {
                this.PanelStock.Visible = true;
                this.PanelItems.Visible = false;
                this.ShowGroupButtons(false);
                this.PanelSale.Visible = false;
                this.PanelMember.Visible = false;
                // Constraints are switched off before the fill, so rows that would break the
                // dataset's constraints do not raise errors during the load.
                this.PosItemsStock.EnforceConstraints = false;
                ConnectedUser.TableAdapters.PosItemTableAdapter.FillStockList(PosItemsStock.STPOSITEM, Club.Id);
                // With more than one active club, the multi-club stock cache is refreshed and each
                // grid row's stock is replaced from it; rows whose item is not in the cache keep
                // the filled value.
                if (ConnectedUser.Clubs.ActiveCount > 1)
                {
                    ConnectedUser.PosItems.RefreshMultiClubStock();
                    foreach (var stRow in PosItemsStock.STPOSITEM)
                    {
                        var pItem = ConnectedUser.PosItems.FindById(stRow.item_id);
                        if (pItem is object)
                            stRow.stock = pItem.Stock;
                    }
                }

                btnStock.BackColor = Color.LightSkyBlue;
            }

            TimerTableRefresh.Stop();
            ClubBarTender.My.MyProject.Forms.Main.SetMenu();
            ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            this.ResumeLayout();
        }
    }
}
