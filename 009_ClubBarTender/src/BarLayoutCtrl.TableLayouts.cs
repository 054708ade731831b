/*
 * Lets a bar operator arrange table buttons on room panels by dragging and resizing them, and
 * shows who has open items on tables as member buttons, a member grid or employee totals. The
 * three mouse handlers work as one state machine over shared fields: MouseDown records the button
 * and grab offset, MouseMove picks and then applies a move or resize mode through the control's
 * Cursor, and MouseUp snaps a table button and writes its geometry back to its PosTable. Outside
 * move mode, clicks open ChooseTableOptionsForm instead. The layout, count and undo methods read
 * the same DLPos1.STPOSTABLEITEM rows and fetch members through GetMemberCached. Each user-driven
 * method first stamps Main's mLastActionTimeStamp.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ClubBarTender
{
    public partial class BarLayoutCtrl : BaseCtrl
    {
        /// <summary>
        /// Starts a drag only in MoveMode: it remembers the pressed button, and a table button also
        /// becomes mSelectedButton. Any mouse button records the button, but only the left button
        /// sets Dragging and clips the pointer to the parent panel's screen rectangle, so the
        /// button cannot be dragged out of its panel until MouseUp resets the clip.
        /// </summary>
        private void btnMove_MouseDown(object sender, MouseEventArgs e)
        {
            ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            if (MoveMode)
            {
                if (sender is PosTableButton)
                {
                    mMoveTableButton = (PosTableButton)sender;
                    mSelectedButton = (PosTableButton)sender;
                }
                else if (sender is PosItemButton)
                    mMoveItemButton = (PosItemButton)sender;
                if (e.Button == MouseButtons.Left)
                {
                    Dragging = true;
                    // The negated grab point inside the button is stored so MouseMove can keep it
                    // under the pointer; a press at (12, 7) in the button stores -12 and -7.
                    mousex = 0 - e.X;
                    mousey = 0 - e.Y;
                    if (sender is PosTableButton)
                    {
                        var panelArea = (Panel)mMoveTableButton.Parent;
                        Cursor.Clip = panelArea.RectangleToScreen(new Rectangle(0, 0, panelArea.Width, panelArea.Height));
                        mMoveTableButton.Invalidate();
                    }
                    else if (sender is PosItemButton)
                    {
                        var panelArea = (Panel)mMoveItemButton.Parent;
                        Cursor.Clip = panelArea.RectangleToScreen(new Rectangle(0, 0, panelArea.Width, panelArea.Height));
                        mMoveItemButton.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Works in two phases. While not dragging, the pointer's distance from the button's bottom
        /// and right edges chooses the Cursor. While dragging, that Cursor is left unchanged and
        /// picks the action, so the mode chosen before the press holds for the whole drag: SizeNS
        /// resizes height, SizeWE resizes width and SizeAll moves the button.
        /// </summary>
        private void btnMove_MouseMove(object sender, MouseEventArgs e)
        {
            ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            int VertAdjust = 0, HorzAdjust = 0;
            if (MoveMode)
                if (!Dragging)
                {
                    if (sender is PosTableButton)
                    {
                        mMoveTableButton = (PosTableButton)sender;
                        Point MousePosition = default;
                        var panelArea = (Panel)mMoveTableButton.Parent;
                        MousePosition = panelArea.PointToClient(Control.MousePosition);

                        // Both values are the pointer's offset past the bottom and right edges, in
                        // panel coordinates. With Top 100, Height 50 and the pointer at Y 147,
                        // VertAdjust is -3.
                        VertAdjust = MousePosition.Y - mMoveTableButton.Top - mMoveTableButton.Height;
                        HorzAdjust = MousePosition.X - mMoveTableButton.Left - mMoveTableButton.Width;
                    }
                    else if (sender is PosItemButton)
                    {
                        mMoveItemButton = (PosItemButton)sender;
                        Point MousePosition = default;
                        var panelArea = (Panel)mMoveItemButton.Parent;
                        MousePosition = panelArea.PointToClient(Control.MousePosition);

                        VertAdjust = MousePosition.Y - mMoveItemButton.Top - mMoveItemButton.Height;
                        HorzAdjust = MousePosition.X - mMoveItemButton.Left - mMoveItemButton.Width;
                    }

                    // The window is -7 to 7, and the vertical test runs first, so near the
                    // bottom-right corner the cursor becomes SizeNS. If the sender is neither
                    // button type, both adjustments stay 0 and SizeNS is chosen.
                    if (VertAdjust > -8 & VertAdjust < 8)
                        Cursor = Cursors.SizeNS;
                    else if (HorzAdjust > -8 & HorzAdjust < 8)
                        Cursor = Cursors.SizeWE;
                    else
                    {
                        Cursor = Cursors.SizeAll;
                    }
                }
                else
                {
                    if (Cursor == Cursors.SizeNS)
                    {
                        // e.Y is relative to the button itself, so it is the new height measured
                        // from the button's top. It is clamped to 5..1000: e.Y 3 gives 5, 1200
                        // gives 1000 and 240 gives 240.
                        int tempHeight = e.Y;
                        if (sender is PosTableButton)
                            if (tempHeight > 5)
                                if (tempHeight > 1000)
                                    mMoveTableButton.Height = 1000;
                                else
                                {
                                    mMoveTableButton.Height = tempHeight;
                                }
                            else
                            {
                                mMoveTableButton.Height = 5;
                            }

                        else if (sender is PosItemButton)
                            if (tempHeight > 5)
                                if (tempHeight > 1000)
                                    mMoveItemButton.Height = 1000;
                                else
                                {
                                    mMoveItemButton.Height = tempHeight;
                                }
                            else
                            {
                                mMoveItemButton.Height = 5;
                            }
                    }
                    else if (Cursor == Cursors.SizeWE)
                    {
                        // Same rule for width, using e.X from the button's left edge and the same
                        // 5..1000 clamp.
                        int tempWidth = e.X;
                        if (sender is PosTableButton)
                            if (tempWidth > 5)
                                if (tempWidth > 1000)
                                    mMoveTableButton.Width = 1000;
                                else
                                {
                                    mMoveTableButton.Width = tempWidth;
                                }
                            else
                            {
                                mMoveTableButton.Width = 5;
                            }

                        else if (sender is PosItemButton)
                            if (tempWidth > 5)
                                if (tempWidth > 1000)
                                    mMoveItemButton.Width = 1000;
                                else
                                {
                                    mMoveItemButton.Width = tempWidth;
                                }
                            else
                            {
                                mMoveItemButton.Width = 5;
                            }
                    }
                    else if (Cursor == Cursors.SizeAll)
                    {
                        // The pointer is converted to panel coordinates and shifted by the stored
                        // grab offset to give the new top-left. A pointer at (200, 150) with
                        // offset (-12, -7) places the button at (188, 143).
                        Point MousePosition = default;
                        if (sender is PosTableButton)
                        {
                            var panelArea = (Panel)mMoveTableButton.Parent;
                            MousePosition = panelArea.PointToClient(Control.MousePosition);
                            MousePosition.Offset(mousex, mousey);
                            mMoveTableButton.Location = MousePosition;
                        }
                        else if (sender is PosItemButton)
                        {
                            var panelArea = (Panel)mMoveItemButton.Parent;
                            MousePosition = panelArea.PointToClient(Control.MousePosition);
                            MousePosition.Offset(mousex, mousey);
                            mMoveItemButton.Location = MousePosition;
                        }
                    }
                }
        }

        /// <summary>
        /// Ends a drag in MoveMode. It clears Dragging and releases the pointer clip by assigning
        /// an empty rectangle. Only table buttons are post-processed: they are snapped to the other
        /// table buttons, then converted back into layout units on their PosTable, and
        /// PosTable.Update is called. Item buttons keep whatever position and size the drag left.
        /// </summary>
        private void btnMove_MouseUp(object sender, MouseEventArgs e)
        {
            ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            if (MoveMode)
                if (Dragging)
                {
                    Dragging = false;
                    Cursor.Clip = new Rectangle();
                    if (sender is PosTableButton)
                    {
                        // This is a snap pass. Any edge value within 4 pixels of another table
                        // button's Left, Top, Width or Height is set to that value. The moved table
                        // itself is skipped by Id.
                        foreach (var PosTableButton in mButtons)
                        {
                            // Left, Top, Width and Height are snapped independently in mButtons
                            // order. A later button within range of the already snapped value
                            // overrides it: a Left of 103 next to buttons at 100 and then 102 ends
                            // at 102.
                            if (PosTableButton.PosTable.Id != mMoveTableButton.PosTable.Id)
                            {
                                if (PosTableButton.Left - mMoveTableButton.Left < 5 & PosTableButton.Left - mMoveTableButton.Left > -5)
                                    mMoveTableButton.Left = PosTableButton.Left;
                                if (PosTableButton.Top - mMoveTableButton.Top < 5 & PosTableButton.Top - mMoveTableButton.Top > -5)
                                    mMoveTableButton.Top = PosTableButton.Top;
                                if (PosTableButton.Width - mMoveTableButton.Width < 5 & PosTableButton.Width - mMoveTableButton.Width > -5)
                                    mMoveTableButton.Width = PosTableButton.Width;
                                if (PosTableButton.Height - mMoveTableButton.Height < 5 & PosTableButton.Height - mMoveTableButton.Height > -5)
                                    mMoveTableButton.Height = PosTableButton.Height;
                            }
                        }

                        // Pixels become layout units by decimal division by mWidthFactor and
                        // mHeightFactor. The test compares unrounded quotients, but the stored
                        // values go through Convert.ToInt32, which rounds midpoints to even: Top
                        // 125 with a height factor of 2 gives 62.5, stored as 62.
                        if (mMoveTableButton.PosTable.X != (decimal)mMoveTableButton.Left / mWidthFactor | mMoveTableButton.PosTable.Y != (decimal)mMoveTableButton.Top / mHeightFactor | mMoveTableButton.PosTable.Width != (decimal)mMoveTableButton.Width / mWidthFactor | mMoveTableButton.PosTable.Height != (decimal)mMoveTableButton.Height / mHeightFactor)
                        {
                            mMoveTableButton.PosTable.X = Convert.ToInt32((decimal)mMoveTableButton.Left / mWidthFactor);
                            mMoveTableButton.PosTable.Y = Convert.ToInt32((decimal)mMoveTableButton.Top / mHeightFactor);
                            mMoveTableButton.PosTable.Width = Convert.ToInt32((decimal)mMoveTableButton.Width / mWidthFactor);
                            mMoveTableButton.PosTable.Height = Convert.ToInt32((decimal)mMoveTableButton.Height / mHeightFactor);

                            mMoveTableButton.Invalidate();
                        }

                        // Update is called on every table drop, even when the geometry test above
                        // found nothing to change.
                        mMoveTableButton.PosTable.Update();
                    }
                    else if (sender is PosItemButton)
                    {
                    }
                }
        }

        /// <summary>
        /// Ignored in MoveMode, so a press there only starts a drag. Each of the three button types
        /// opens the same options dialog modally. Only a table button is marked IsSelected during
        /// the dialog and repainted after it, so its highlight lasts exactly as long as the dialog.
        /// </summary>
        private void BtnTable_Click(object sender, EventArgs e)
        {
            ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            if (MoveMode)
                return;
            if (sender is PosTableButton)
            {
                var selectedTableButton = (PosTableButton)sender;
                selectedTableButton.IsSelected = true;
                var showOptionsForm = new ChooseTableOptionsForm(selectedTableButton);
                showOptionsForm.ShowDialog();
                selectedTableButton.IsSelected = false;
                selectedTableButton.Invalidate();
                showOptionsForm.Dispose();
            }
            else if (sender is PosTableMemberButton)
            {
                var selectedTableButton = (PosTableMemberButton)sender;
                var showOptionsForm = new ChooseTableOptionsForm(selectedTableButton);
                showOptionsForm.ShowDialog();
                showOptionsForm.Dispose();
            }
            else if (sender is PosTableEmployeeButton)
            {
                var selectedTableButton = (PosTableEmployeeButton)sender;
                var showOptionsForm = new ChooseTableOptionsForm(selectedTableButton);
                showOptionsForm.ShowDialog();
                showOptionsForm.Dispose();
            }
        }

        /// <summary>
        /// Searches the application-wide mMembers list first. On a hit it refreshes LastVisit from
        /// the first STMEMBERLOG row for that member, if the log holds one, and returns the cached
        /// member. On a miss it builds a Member for ConnectedUser and adds it to the list, so later
        /// calls hit. A member built on a miss gets no LastVisit from the log. A BLException is
        /// logged and null is returned, so every caller must allow for null.
        /// </summary>
        private Member GetMemberCached(int aMemberId)
        {
            foreach (var member in ClubBarTender.My.MyProject.Application.mMembers)
            {
                if (member.MemberId == aMemberId)
                {
                    foreach (var stmemberlogRow in DlMember1.STMEMBERLOG)
                    {
                        if (stmemberlogRow.member_id == aMemberId)
                        {
                            member.LastVisit = stmemberlogRow.visit_date;
                            break;
                        }
                    }

                    return member;
                }
            }

            try
            {
                var member_loc = new Member(ConnectedUser, aMemberId, false, 0);
                ClubBarTender.My.MyProject.Application.mMembers.Add(member_loc);
                return member_loc;
            }
            catch (BLException ex)
            {
                ProjectData.SetProjectError(ex);
                // this error can happen when the member no longer exist
                // in such a case we return null and the member will be disappeared
                AddDebugLog(ex);
                ProjectData.ClearProjectError();
            }

            return null;
        }

        /// <summary>
        /// Reloads table items for the club, refreshes tab counts, then counts distinct member ids
        /// on table 1 with no employee and owned by the club. It also loads recent member log rows,
        /// which GetMemberCached later reads for LastVisit. The member count, compared with a
        /// parameter threshold, picks either the sorted member grid or a scrolling panel of member
        /// buttons.
        /// </summary>
        public void ShowTableMemberIdLayout()
        {
            int x = 0;
            int y = 5;
            decimal total;
            var currentMembers = new List<int>() { };
            var listedMembers = new List<int>() { };
            ConnectedUser.TableAdapters.PosTableItemTableAdapter.Fill(DLPos1.STPOSTABLEITEM, Club.Id);
            CheckLastModificationKeyTableItems();
            // Passing false makes SetCountTables count the rows just filled instead of loading
            // them again.
            SetCountTables(false);
            foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow in DLPos1.STPOSTABLEITEM.Rows)
            {
                if (stposTableItemRow.table_id == 1 & stposTableItemRow.Isemp_idNull() & stposTableItemRow.owner_id == Club.Id)
                {
                    if (!listedMembers.Contains(stposTableItemRow.member_id))
                        listedMembers.Add(stposTableItemRow.member_id);
                }
            }

            // The default looks back 3 hours. A numeric bar_show_checkin_hours value is negated,
            // so "6" gives -6 and the log is filled from six hours before now. A non-numeric value
            // keeps -3.
            var limitHours = -3;
            string checkinHours = GetParameterValue("bar_show_checkin_hours");
            double checkinhoursTemp = 0.0d;
            if (IsNum(checkinHours, ref checkinhoursTemp))
                limitHours = -1 * Conversions.ToInteger(GetParameterValue("bar_show_checkin_hours"));
            // CompareString with textCompare false is an ordinal comparison, so only the exact
            // string "0" selects the first call.
            if (Operators.CompareString(ClubBarTender.My.MyProject.Application.GetParameterValue("multi_club_bar"), "0", false) == 0)
                ConnectedUser.TableAdapters.MemberLogTableAdapter.FillByLastHours(DlMember1.STMEMBERLOG, DateAndTime.Now.AddHours(limitHours), 0);
            else
            {
                ConnectedUser.TableAdapters.MemberLogTableAdapter.FillByLastHours(DlMember1.STMEMBERLOG, DateAndTime.Now.AddHours(limitHours), ClientSettings.DbOwner);
            }

            // Defaults to 20 when bar_list_mode_min_records is not numeric. Reaching the threshold
            // switches to the grid, so with the default 20 distinct members show the grid and 19
            // show buttons.
            var barListModeMinRecords = 20;
            string listModeMin = GetParameterValue("bar_list_mode_min_records");
            double listModeMinTemp = 0.0d;
            if (IsNum(listModeMin, ref listModeMinTemp))
                barListModeMinRecords = Conversions.ToInteger(GetParameterValue("bar_list_mode_min_records"));
            if (listedMembers.Count >= barListModeMinRecords)
            {
                PanelTab1.Visible = false;
                PanelTablesMembersGrid.Visible = true;
                DataGridViewMemberTables.Rows.Clear();
                // Each member is handled once, at its first matching row. The inner sum adds the
                // amounts of every row for that member with no employee and does not filter by
                // table or owner.
                foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow in DLPos1.STPOSTABLEITEM)
                {
                    if (stposTableItemRow.table_id == 1 & stposTableItemRow.Isemp_idNull() & stposTableItemRow.owner_id == Club.Id)
                    {
                        if (!currentMembers.Contains(stposTableItemRow.member_id))
                        {
                            currentMembers.Add(stposTableItemRow.member_id);
                            total = 0.0M;
                            foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow2 in DLPos1.STPOSTABLEITEM)
                            {
                                if (stposTableItemRow2.member_id == stposTableItemRow.member_id & stposTableItemRow2.Isemp_idNull())
                                    total += stposTableItemRow2.amount;
                            }

                            var mMember = GetMemberCached(stposTableItemRow.member_id);
                            // Members that GetMemberCached cannot resolve get no grid row. A
                            // positive credit shows the id in green and a negative credit in red;
                            // zero keeps the default colour.
                            if (mMember != null)
                            {
                                int rowIndex = DataGridViewMemberTables.Rows.Add();
                                DataGridViewMemberTables.Rows[rowIndex].Cells[member_id.Name].Value = mMember.MemberId;
                                if (mMember.Credit > 0)
                                    DataGridViewMemberTables.Rows[rowIndex].Cells[member_id.Name].Style.ForeColor = Color.Green;
                                else if (mMember.Credit < 0)
                                    DataGridViewMemberTables.Rows[rowIndex].Cells[member_id.Name].Style.ForeColor = Color.Red;
                                DataGridViewMemberTables.Rows[rowIndex].Cells[fullname.Name].Value = mMember.FullName;
                                DataGridViewMemberTables.Rows[rowIndex].Cells[lblamount2.Name].Value = ConnectedUser.RoundMoneyNoRuleCurrency(total);
                                if (((BaseImageEntity)mMember).Image is null)
                                {
                                    // With no member image, a stock picture is chosen from the
                                    // Male flag.
                                    DataGridViewMemberTables.Rows[rowIndex].Cells[picture.Name].Value = mMember.Male ? My.Resources.Resources.manblack : My.Resources.Resources.womanblack;
                                }
                                else
                                {
                                    DataGridViewMemberTables.Rows[rowIndex].Cells[picture.Name].Value = ((BaseImageEntity)mMember).Image;
                                }

                                DataGridViewMemberTables.Rows[rowIndex].Cells[lblamount2.Name].Value = ConnectedUser.RoundMoneyNoRuleCurrency(total);
                                // The grid is re-sorted by full name after each added row, so it
                                // stays in name order.
                                DataGridViewMemberTables.Sort(fullname, ListSortDirection.Ascending);
                            }
                        }
                    }
                }
            }
            else
            {
                PanelTab1.Visible = true;
                PanelTablesMembersGrid.Visible = false;
                // Disposing a child control removes it from its parent's Controls collection, so
                // the loop runs backwards to keep the remaining indexes valid.
                for (int i = PanelTab1.Controls.Count - 1; i >= 0; i--)
                    PanelTab1.Controls[i].Dispose();
                PanelTab1.Controls.Clear();
                // A new docked, auto-scrolling panel holds the member buttons, so columns wider
                // than the tab can be scrolled.
                var locPanel = new Panel() { BackColor = Color.White, BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
                PanelTab1.Controls.Add(locPanel);
                locPanel.AutoScroll = true;
                foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow in DLPos1.STPOSTABLEITEM)
                {
                    if (stposTableItemRow.table_id == 1 & stposTableItemRow.Isemp_idNull() & stposTableItemRow.owner_id == ClubBarTender.My.MyProject.Application.Club.Id)
                    {
                        if (!currentMembers.Contains(stposTableItemRow.member_id))
                        {
                            currentMembers.Add(stposTableItemRow.member_id);
                            total = 0.0M;
                            foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow2 in DLPos1.STPOSTABLEITEM)
                            {
                                if (stposTableItemRow2.member_id == stposTableItemRow.member_id & stposTableItemRow2.Isemp_idNull())
                                    total += stposTableItemRow2.amount;
                            }

                            var mMember = GetMemberCached(stposTableItemRow.member_id);
                            var btnMT = new PosTableMemberButton(mMember) { Total = total };
                            // Buttons stack five to a column. Each row step is a fifth of (Height
                            // - 70), using this control's own Height, and each button is 5 pixels
                            // shorter than its step. With Height 570 the step is 100 and buttons
                            // are 95 high at y 5, 105, 205, 305 and 405. In this branch columns
                            // are a fixed 96 wide and 98 apart, and a new column starts whenever
                            // the running count ends in 0 or 5.
                            if (listedMembers.Count > 20)
                            {
                                btnMT.Width = 96;
                                btnMT.Height = Conversions.ToInteger(Math.Round((Height - 70) / 5d - 5d));
                                btnMT.Left = x;
                                btnMT.Top = y;
                                y = Conversions.ToInteger(Math.Round(y + (Height - 70) / 5d));
                                if (currentMembers.Count.ToString().EndsWith("0") | currentMembers.Count.ToString().EndsWith("5"))
                                {
                                    x += 98;
                                    y = 5;
                                }
                            }
                            else
                            {
                                // With up to 20 members, four columns share locPanel's width. A
                                // width of 800 gives 190-pixel buttons with columns 198 apart, and
                                // columns break after the 5th, 10th, 15th and 20th button.
                                btnMT.Width = Conversions.ToInteger(Math.Round(locPanel.Width / 4d - 10d));
                                btnMT.Height = Conversions.ToInteger(Math.Round((Height - 70) / 5d - 5d));
                                btnMT.Left = x;
                                btnMT.Top = y;
                                y = Conversions.ToInteger(Math.Round(y + (Height - 70) / 5d));
                                if (currentMembers.Count == 5 | currentMembers.Count == 10 | currentMembers.Count == 15 | currentMembers.Count == 20)
                                {
                                    x = Conversions.ToInteger(Math.Round(x + (locPanel.Width / 4d - 2d)));
                                    y = 5;
                                }
                            }

                            locPanel.Controls.Add(btnMT);
                            // The click handler is wired to MouseDown, so any mouse button pressed
                            // on a member button opens the options dialog.
                            btnMT.MouseDown += BtnTable_Click;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counts distinct members among rows on table 1 with no employee, without the owner filter
        /// used by the member layout, and distinct employee ids among rows that have one on any
        /// table. A row on another table with no employee counts toward neither. The labels get two
        /// trailing spaces, and the count in brackets is shown only when it is above zero.
        /// </summary>
        public void SetCountTables(bool aRefreshItems)
        {
            if (aRefreshItems)
                ConnectedUser.TableAdapters.PosTableItemTableAdapter.Fill(DLPos1.STPOSTABLEITEM, Club.Id);
            int total = 0;
            var members = new List<int>() { };
            var employees = new List<int>() { };
            foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow in DLPos1.STPOSTABLEITEM)
            {
                if (stposTableItemRow.table_id == 1 & stposTableItemRow.Isemp_idNull())
                {
                    if (!members.Contains(stposTableItemRow.member_id))
                        members.Add(stposTableItemRow.member_id);
                }
                else if (!stposTableItemRow.Isemp_idNull() && !employees.Contains(stposTableItemRow.emp_id))
                    employees.Add(stposTableItemRow.emp_id);
            }

            total += members.Count;
            total += employees.Count;
            if (members.Count > 0)
                TabControl1.TabPages[0].Text = Translate("lblCustomers") + " (" + members.Count + ")  ";
            else
            {
                TabControl1.TabPages[0].Text = Translate("lblCustomers") + "  ";
            }

            if (employees.Count > 0)
                TabControl1.TabPages[1].Text = Translate("BTNEMPLOYEES") + " (" + employees.Count + ")  ";
            else
            {
                TabControl1.TabPages[1].Text = Translate("BTNEMPLOYEES") + "  ";
            }

            int tab_layout_count = 0;
            foreach (TabPage tabControlPage in TabControl1.TabPages)
            {
                // The first two tabs are the customer and employee tabs labelled above. Every
                // later tab's Tag must be a PosRoom, or the cast throws. Each room counts the
                // distinct table ids above 1 that have items, reached through the row's parent
                // STPOSTABLERow.
                if (tab_layout_count > 1)
                {
                    var currentLayout = new List<int>() { };
                    var posRoom = (PosRoom)tabControlPage.Tag;
                    foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow in DLPos1.STPOSTABLEITEM)
                    {
                        if (stposTableItemRow.STPOSTABLERow.room_id == posRoom.Id & stposTableItemRow.table_id > 1)
                        {
                            if (!currentLayout.Contains(stposTableItemRow.table_id))
                                currentLayout.Add(stposTableItemRow.table_id);
                        }
                    }

                    if (currentLayout.Count > 0)
                    {
                        total += currentLayout.Count;
                        tabControlPage.Text = posRoom.Description + " (" + currentLayout.Count + ")  ";
                    }
                    else
                    {
                        tabControlPage.Text = posRoom.Description + "  ";
                    }
                }

                tab_layout_count += 1;
            }

            // The tables button shows the grand total of distinct members, employees and occupied
            // room tables. For example, 3 + 1 + 2 + 4 gives " (10)" after the translated label.
            btnTables.Text = Translate("lblTables");
            if (total > 0)
                btnTables.Text += " (" + total + ")";
        }

        /// <summary>
        /// Works on the first selected sale row only and returns at once when nothing is selected.
        /// A numeric member-id cell leads to a member undo, and any other value leads to a
        /// money-row delete. After either path, RefreshToday and the status message run even if the
        /// dialog was cancelled or no dialog was shown.
        /// </summary>
        internal void UndoSelectedItems()
        {
            ClubBarTender.My.MyProject.Forms.Main.mLastActionTimeStamp = DateAndTime.Now;
            if (DataGridViewSale.SelectedRows.Count == 0)
                return;
            var selectedRow = DataGridViewSale.SelectedRows[0];
            int sequenceId = Conversions.ToInteger(selectedRow.Cells[pos_sequence_id.Name].Value);
            string message = selectedRow.Cells[lblQ.Name].Value + " X " + selectedRow.Cells[lblArticle.Name].Value;
            string account_holder = string.Empty;
            DialogResult result;
            int memberId = 0;
            object memberIdCellValue = selectedRow.Cells[lblmemberid.Name].Value;
            double memberIdValue = memberId;
            // IsNum decides whether the row belongs to a member; the parsed value is rounded to an
            // int, so a cell of 1234 gives member 1234.
            var isnum = IsNum(memberIdCellValue, ref memberIdValue);
            memberId = (int)Math.Round(memberIdValue);
            int? creditSequenceNo = null;
            if (isnum)
            {
                int itemId = Conversions.ToInteger(selectedRow.Cells[item_id.Name].Value);
                var member = GetMemberCached(memberId);
                if (member != null)
                    account_holder = member.FullName;
                if (selectedRow.Cells[lblCreditsequenceno.Name].Value != DBNull.Value)
                    creditSequenceNo = (int?)selectedRow.Cells[lblCreditsequenceno.Name].Value;
                decimal amount = Conversions.ToDecimal(selectedRow.Cells[lblamount.Name].Value);
                // A negative member id shows no dialog and undoes nothing, but the refresh and
                // status message below still run.
                if (!(memberId < 0))
                {
                    if (creditSequenceNo.HasValue)
                    {
                        // A credit sequence of -1 only flips the sign shown in the message: 12.50
                        // is displayed as -12.50. UndoItem still receives the original credit
                        // sequence number.
                        if (creditSequenceNo.Value == -1)
                            amount = -1 * amount;
                        var dialog = new MessageForm(Translate("msgBarRemoveAndAddCredit", message, ConnectedUser.RoundMoneyNoRuleCurrency(amount), account_holder), false);
                        result = dialog.ShowDialog();
                        if (result == DialogResult.OK)
                            ClubBarTender.My.MyProject.Forms.Main.UndoItem(sequenceId, creditSequenceNo.Value);
                        dialog.Dispose();
                    }
                    else
                    {
                        // A pos_point_id of 0 marks the sale as a credit movement. Its message
                        // shows the amount, and on OK it is reversed through UndoCredit with the
                        // negated amount. Other sales use the history log and UndoItem with credit
                        // sequence 0.
                        bool smart_token = Operators.ConditionalCompareObjectEqual(selectedRow.Cells[pos_point_id.Name].Value, 0, false);
                        MessageForm dialog;
                        if (smart_token)
                            dialog = new MessageForm(Translate("msgBarRemove", message + " " + ConnectedUser.RoundMoneyNoRuleCurrency(amount), account_holder, ""), false);
                        else
                        {
                            dialog = new MessageForm(Translate("msgBarRemove", message, account_holder, ""), false);
                        }

                        result = dialog.ShowDialog();
                        if (result == DialogResult.OK)
                            if (smart_token)
                                ClubBarTender.My.MyProject.Forms.Main.UndoCredit(sequenceId, -1 * amount, memberId);
                            else
                            {
                                // Other member sales are logged in the member history, when the
                                // member is loaded, before the item is undone with credit sequence 0.
                                if (member != null)
                                    ConnectedUser.TableAdapters.MemberHistoryTableAdapter.InsertLog(member.Id, CurrentEmployee.FullName, Translate("lblUndoBar"), message, "", ClubBarTender.My.MyProject.Application.Club.Id, DateAndTime.Now);
                                ClubBarTender.My.MyProject.Forms.Main.UndoItem(sequenceId, 0);
                            }

                        dialog.Dispose();
                    }
                }
            }
            else
            {
                // Rows without a numeric member id are money rows, and they are removed by their
                // sequence id after confirmation.
                var dialog = new MessageForm(Translate("lblRemove") + " " + selectedRow.Cells[lblArticle.Name].Value, false);
                result = dialog.ShowDialog();
                if (result == DialogResult.OK)
                    ConnectedUser.TableAdapters.PosMoneyTableAdapter.DeleteMoney(sequenceId);
                dialog.Dispose();
            }

            RefreshToday();
            ClubBarTender.My.MyProject.Forms.Main.SetInformation(Translate("lblUndoBar") + " (" + message + ")");
        }

        /// <summary>
        /// Rebuilds the employee tab's buttons, then loads employee item rows into the same
        /// DLPos1.STPOSTABLEITEM table that the member layout and SetCountTables read. Each
        /// PosTableEmployeeButton on a panel of tab 1 gets its font reset and its Total recomputed
        /// as the sum of amounts on rows with its employee id. The tab label counts these buttons,
        /// while SetCountTables counts distinct employee ids among item rows.
        /// </summary>
        public void ShowTableEmployeeLayout()
        {
            ShowInitalEmployeeLayout();
            ConnectedUser.TableAdapters.PosTableItemTableAdapter.FillByEmps(DLPos1.STPOSTABLEITEM);
            CheckLastModificationKeyTableItems();
            int TotalEmp = 0;
            object PanelControl, Ctrl;
            foreach (var TabPageControl in TabControl1.TabPages[1].Controls)
            {
                PanelControl = TabPageControl;
                if (PanelControl is Panel)
                {
                    // PanelControl is typed as object, so its Controls collection is read through
                    // late binding; only controls that are Panels reach this point.
                    foreach (var Control in (IEnumerable)NewLateBinding.LateGet(PanelControl, null, "Controls", new object[] { }, null, null, null))
                    {
                        Ctrl = Control;
                        if (Ctrl is PosTableEmployeeButton)
                        {
                            PosTableEmployeeButton TempPosTableButton = (PosTableEmployeeButton)Ctrl;
                            TotalEmp += 1;
                            TempPosTableButton.Font = ClubBarTender.My.MyProject.Application.FontTahoma12Regular;
                            TempPosTableButton.Total = 0;
                            foreach (DLPos.STPOSTABLEITEMRow stposTableItemRow in DLPos1.STPOSTABLEITEM)
                            {
                                if (!stposTableItemRow.Isemp_idNull() && stposTableItemRow.emp_id == TempPosTableButton.mEmployee.EmployeeId)
                                    TempPosTableButton.Total += stposTableItemRow.amount;
                            }
                        }
                    }
                }
            }

            // The label shows the count in brackets only when at least one employee button was
            // found; otherwise it shows the plain translated label with two trailing spaces.
            if (TotalEmp > 0)
                TabControl1.TabPages[1].Text = Translate("BTNEMPLOYEES") + " (" + TotalEmp + ")  ";
            else
            {
                TabControl1.TabPages[1].Text = Translate("BTNEMPLOYEES") + "  ";
            }
        }
    }
}
