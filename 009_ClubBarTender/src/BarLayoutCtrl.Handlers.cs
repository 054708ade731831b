using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    /// <summary>
    /// The bar layout's handlers: the left tool strip (today, tables), the item and subscription
    /// buttons, the lists of today and of the orders, the stock list and the room floor plans.
    /// </summary>
    public partial class BarLayoutCtrl : BaseCtrl
    {
        private void BarLayoutCtrl_Load(object sender, EventArgs e)
        {
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime || ConnectedUser is null)
                return;
            ConnectedUser.TableAdapters.PayTableAdapter.Fill(DLGeneral1.STPAY);
        }

        private void BarLayoutCtrl_Click(object sender, EventArgs e)
        {
            My.MyProject.Forms.Main.CloseChooseSubItemsForms();
            My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
        }

        private void BarLayoutCtrl_SizeChanged(object sender, EventArgs e)
        {
            ResizeLayouts();
        }

        /// <summary>The point of sale whose layout ShowLayout builds.</summary>
        public void LoadLayout(PosPoint aPosPoint)
        {
            mPosPoint = aPosPoint;
        }

        /// <summary>Shows or hides the group buttons of the layout on the left tool strip.</summary>
        internal void ShowGroupButtons(bool aVisible)
        {
            foreach (ToolStripItem item in LeftToolstrip.Items)
            {
                if (item is ToolStripButton && item.Tag is string && ((string)item.Tag).StartsWith("PANEL"))
                    item.Visible = aVisible;
            }
        }

        /// <summary>An item button adds its item to the sale; a subscription button the amount still due on it.</summary>
        private void ItemClicked(object sender, EventArgs e)
        {
            My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            if (sender is PosItemButton)
            {
                AddItem?.Invoke(((PosItemButton)sender).PosItem);
            }
            else if (sender is SubscriptionButton)
            {
                var lSubscription = ((SubscriptionButton)sender).MemberSubscription;
                AddSubscritionItem?.Invoke(lSubscription.Id, lSubscription.Subscription.Description, lSubscription.Remainder,
                    lSubscription.Subscription.Vat1 ?? 0m, lSubscription.Subscription.RevenueId, lSubscription.Subscription.Revenue);
            }
        }

        /// <summary>The list of today's sales of this point (toggles with the item groups).</summary>
        internal void btnToday_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            My.MyProject.Forms.Main.CloseChooseSubItemsForms();
            SuspendLayout();
            PanelTables.Visible = false;
            btnStock.BackColor = Color.Transparent;
            btnTables.BackColor = Color.Transparent;
            btnMember.BackColor = Color.Transparent;
            btnToday.BackColor = Color.Transparent;
            if (PanelSale.Visible && sender != null)
            {
                PanelSale.Visible = false;
                PanelItems.Visible = true;
                ShowGroupButtons(true);
            }
            else
            {
                PanelStock.Visible = false;
                PanelItems.Visible = false;
                PanelMember.Visible = false;
                ShowGroupButtons(false);
                PanelSale.Visible = true;
                RefreshToday();
                btnToday.BackColor = Color.LightSkyBlue;
            }
            TimerTableRefresh.Stop();
            My.MyProject.Forms.Main.SetMenu();
            My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            ResumeLayout();
        }

        /// <summary>The tables: customers' and employees' tabs and the floor plans (toggles with the item groups).</summary>
        private void mTablesBtn_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection())
                return;
            My.MyProject.Forms.Main.CloseChooseSubItemsForms();
            SuspendLayout();
            btnStock.BackColor = Color.Transparent;
            btnToday.BackColor = Color.Transparent;
            btnMember.BackColor = Color.Transparent;
            btnTables.BackColor = Color.Transparent;
            if (PanelTables.Visible)
            {
                PanelTables.Visible = false;
                PanelItems.Visible = true;
                ShowGroupButtons(true);
                TimerTableRefresh.Stop();
            }
            else
            {
                PanelStock.Visible = false;
                PanelItems.Visible = false;
                PanelMember.Visible = false;
                PanelSale.Visible = false;
                ShowGroupButtons(false);
                PanelTables.Visible = true;
                btnTables.BackColor = Color.LightSkyBlue;
                if (mFirsttimetables)
                {
                    mFirsttimetables = false;
                    ShowInitalEmployeeLayout();
                }
                ShowTablesTab();
                TimerTableRefresh.Start();
            }
            My.MyProject.Forms.Main.SetMenu();
            My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            ResumeLayout();
        }

        private void TabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!PanelTables.Visible)
                return;
            ShowTablesTab();
            My.MyProject.Forms.Main.SetMenu();
        }

        /// <summary>Tab 0 holds the customers' tabs, tab 1 the employees', every further tab a room.</summary>
        private void ShowTablesTab()
        {
            if (TabControl1.SelectedIndex == 0)
                ShowTableMemberIdLayout();
            else if (TabControl1.SelectedIndex == 1)
                ShowTableEmployeeLayout();
            else if (TabControl1.SelectedTab != null)
                ShowTableLayout(TabControl1.SelectedTab);
        }

        /// <summary>
        /// The floor plan of the room on a tab (its PosRoom in Tag): a button per table, placed and
        /// sized by the room's scale (PosRoom_SizeChanged) and showing what stands on it.
        /// </summary>
        internal void ShowTableLayout(TabPage aTabPage)
        {
            var lRoom = aTabPage.Tag as PosRoom;
            if (lRoom is null)
                return;
            ConnectedUser.TableAdapters.PosTableItemTableAdapter.Fill(DLPos1.STPOSTABLEITEM, Club.Id);
            SetCountTables(false);
            Panel lPanel;
            if (aTabPage.Controls.Count > 0 && aTabPage.Controls[0] is Panel)
            {
                lPanel = (Panel)aTabPage.Controls[0];
            }
            else
            {
                lPanel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, BackgroundImageLayout = ImageLayout.Stretch };
                lPanel.Paint += lPanel_Paint;
                lPanel.SizeChanged += PosRoom_SizeChanged;
                aTabPage.Controls.Add(lPanel);
            }
            lPanel.SuspendLayout();
            foreach (Control lControl in CopyControls(lPanel))
                lControl.Dispose();
            mButtons.RemoveAll(b => b.IsDisposed);
            foreach (PosTable lTable in lRoom.Tables)
            {
                // Table 1 holds the customers' and employees' tabs; inactive tables are only painted.
                if (lTable.Id <= 1 || !lTable.Active || lTable.Width <= 0)
                    continue;
                var lButton = new PosTableButton(lTable, DLPos1.STPOSTABLEITEM) { Font = My.MyProject.Application.FontTahoma10Bold };
                lButton.Click += BtnTable_Click;
                lButton.MouseDown += btnMove_MouseDown;
                lButton.MouseMove += btnMove_MouseMove;
                lButton.MouseUp += btnMove_MouseUp;
                lPanel.Controls.Add(lButton);
                mButtons.Add(lButton);
            }
            lPanel.ResumeLayout();
            PosRoom_SizeChanged(lPanel, EventArgs.Empty);
            lPanel.Invalidate();
        }

        private static Control[] CopyControls(Control aParent)
        {
            var lControls = new Control[aParent.Controls.Count];
            aParent.Controls.CopyTo(lControls, 0);
            return lControls;
        }

        private void TabControlSale_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (((TabControl)sender).SelectedTab == TabPageOrders)
                RefreshOrders();
            else
                RefreshToday();
        }

        /// <summary>Today's sales of this club at this point of sale (MemberPaymentFactory.GetDataByQuery).</summary>
        public void RefreshToday()
        {
            if (ConnectedUser is null || mPosPoint is null || !TestConnection.TestSqlConnection())
                return;
            if (DLGeneral1.STPAY.Rows.Count == 0)
                ConnectedUser.TableAdapters.PayTableAdapter.Fill(DLGeneral1.STPAY);
            var lFilters = new List<FilterKeyValueOperator>
            {
                new FilterKeyValueOperator("OWNERID", Club.Id, FilterOperatorType.Equals),
                new FilterKeyValueOperator("CREATEDONFROM", DateTime.Today, FilterOperatorType.Equals),
                new FilterKeyValueOperator("POSPOINTID", mPosPoint.Id, FilterOperatorType.Equals)
            };
            var lData = new MemberPaymentFactory(ConnectedUser).GetDataByQuery(SearchPosMode.SalesAndCreditAndCashInOut, lFilters);
            DlMember1.EnforceConstraints = false;
            DlMember1.STMEMBERPOS.Clear();
            DlMember1.STMEMBERPOS.Merge(lData);
            BindingSourceToday.Sort = "created_on DESC";
        }

        /// <summary>Today's online orders (STORDER).</summary>
        public void RefreshOrders()
        {
            if (ConnectedUser is null || !TestConnection.TestSqlConnection())
                return;
            DLPos1.EnforceConstraints = false;
            ConnectedUser.TableAdapters.OrderTableAdapter.FillByDate(DLPos1.STORDER, DateTime.Today);
        }

        /// <summary>Shows the stock again on the button of an item whose stock changed.</summary>
        public void RefreshFromDB(int aItemId)
        {
            foreach (Control lControl in PanelItems.Controls.Find("POSITEM" + aItemId.ToString(), true))
            {
                if (lControl is PosItemButton)
                    ((PosItemButton)lControl).RefreshStockFromDatabase();
            }
            if (PanelStock.Visible)
                ConnectedUser.TableAdapters.PosItemTableAdapter.FillStockList(PosItemsStock.STPOSITEM, Club.Id);
        }

        /// <summary>
        /// Counts stock in or out for the item selected in the stock list: the amount entered is
        /// added to the stock (a minus takes it out) and written with its history.
        /// </summary>
        public void ChangeStock()
        {
            if (!TestConnection.TestSqlConnection() || CurrentEmployee is null || DataGridViewStock.SelectedRows.Count == 0)
                return;
            int lItemId = Conversions.ToInteger(DataGridViewStock.SelectedRows[0].Cells[itemIdStock.Name].Value);
            var lPosItem = ConnectedUser.PosItems.FindById(lItemId);
            if (lPosItem is null)
                return;
            int? lStock = ConnectedUser.Clubs.ActiveCount > 1 ? lPosItem.RefreshStock(Club.Id) : lPosItem.HasStock ? lPosItem.Stock : (int?)null;
            int lOrgValue = lStock ?? 0;
            using (var lForm = new FreeForm(lPosItem.Description + " (" + Translate("lblStock") + " " + lOrgValue.ToString() + ")", 0m, lPosItem))
            {
                if (lForm.ShowDialog() != DialogResult.OK || lForm.FreeAmount == 0m)
                    return;
                lPosItem.UpdateStockWithHistory(CurrentEmployee.FullName, lOrgValue + (int)Math.Round(lForm.FreeAmount), Club.Id, lPosItem.MinimumStock);
            }
            RefreshFromDB(lItemId);
            ConnectedUser.TableAdapters.PosItemTableAdapter.FillStockList(PosItemsStock.STPOSITEM, Club.Id);
        }

        /// <summary>Stock at or below the minimum shows red.</summary>
        private void DataGridViewStock_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != lblStock2.Index)
                return;
            var lRow = DataGridViewStock.Rows[e.RowIndex];
            double lStockValue = 0d, lMinimum = 0d;
            if (IsNum(lRow.Cells[lblStock2.Name].Value, ref lStockValue) && IsNum(lRow.Cells[lblMinStock2.Name].Value, ref lMinimum) && lStockValue <= lMinimum)
                e.CellStyle.ForeColor = Color.Red;
        }

        /// <summary>The member of a line of today is checked in again by clicking his number.</summary>
        private void DataGridViewSale_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != lblmemberid.Index)
                return;
            object lValue = DataGridViewSale.Rows[e.RowIndex].Cells[lblmemberid.Name].Value;
            double lMemberId = 0d;
            if (IsNum(lValue, ref lMemberId) && lMemberId > 0d)
                My.MyProject.Forms.Main.CheckIn(((int)lMemberId).ToString(), false, false, false);
        }
    }
}
