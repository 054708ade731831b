/*
 * Shows the actions for one bar table slot on a small borderless dialog: add, edit, bill, clear
 * and rename. Each constructor takes one of three kinds of table button and keeps it in its own
 * readonly field, leaving the other two null. Every handler then branches on whichever field is
 * set, testing the plain table first, then the member, then the employee. The Load handler
 * translates the captions and enables buttons from the employee's rights and the table's contents.
 * Billing copies the slot's lines into the main form's sale grid and then deletes them from the
 * table, while clearing deletes them after a confirmation; both refresh the bar layout on the main
 * form.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using ClubBarTender.My;
using ClubBarTender.My.Resources;
using System.Linq;
using System.Windows.Forms;

namespace ClubBarTender
{
    public partial class ChooseTableOptionsForm : BaseForm
    {
        /// <summary>
        /// Sets Cancel so a caller reading the dialog result sees that no action was taken. Every
        /// button on this form also carries DialogResult.Cancel from the designer, so clicking any
        /// of them ends a modal showing with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Runs when the form is first shown, after the constructor has stored the table button, so
        /// the checks below can see which kind of slot was chosen. The captions come from
        /// translation keys and replace the placeholder texts set in the designer.
        /// </summary>
        private void CheckinChooseForm_Load(object sender, EventArgs e)
        {
            this.btnAdd.Text = this.Translate("btnadd");
            this.btnEdit.Text = this.Translate("lbledit");
            this.btnBill.Text = this.Translate("lbltocashier");
            this.btnCancel.Text = this.Translate("btncancel");
            this.lblClear.Text = this.Translate("lblClear");
            this.btnChangeName.Text = this.Translate("lblchangetblName");
            // Any action needs a logged-in employee. Without one, the else branch turns off add,
            // edit, clear and bill, and rename stays disabled because the designer starts it that
            // way.
            if (this.CurrentEmployee != null)
            {
                if (this.mPostablebutton != null)
                {
                    // For a plain table, edit and clear need lines on the table and the employee's
                    // right to empty bar tables, while bill needs only lines. Example: 3 lines and
                    // no such right leave edit and clear off and bill on; 0 lines turn all three
                    // off. Rename is enabled only in this branch.
                    this.btnEdit.Enabled = (this.mPostablebutton.PosTable.Items.Count > 0 && this.CurrentEmployee.AllowBarTablesEmpty);
                    this.lblClear.Enabled = (this.mPostablebutton.PosTable.Items.Count > 0 && this.CurrentEmployee.AllowBarTablesEmpty);
                    this.btnBill.Enabled = (this.mPostablebutton.PosTable.Items.Count > 0);
                    this.btnChangeName.Enabled = true;
                }
                else if (this.mMembertablebutton != null)
                {
                    // Member slots gate only clear on the right, and edit and bill keep their
                    // designer state, which is enabled. Employee slots change neither.
                    this.lblClear.Enabled = this.CurrentEmployee.AllowBarTablesEmpty;
                }
                // Adding needs a member held by the main form and at least one row in its sale
                // grid, whatever kind of slot this is.
                this.btnAdd.Enabled = (MyProject.Forms.Main.mMember != null && MyProject.Forms.Main.DataGridViewSale.RowCount > 0);
            }
            else
            {
                this.btnAdd.Enabled = false;
                this.btnEdit.Enabled = false;
                this.lblClear.Enabled = false;
                this.btnBill.Enabled = false;
            }
        }

        public ChooseTableOptionsForm(PosTableButton aPostablebutton)
        {
            // The Load handler is attached before the controls are built. It fires only when the
            // form is shown, and by then the field below is set. The top label shows the table's
            // description.
            this.Load += CheckinChooseForm_Load;
            this.InitializeComponent();
            this.mPostablebutton = aPostablebutton;
            this.lblsubitems.Text = this.mPostablebutton.PosTable.Description;
        }

        public ChooseTableOptionsForm(PosTableMemberButton aMembertablebutton)
        {
            // Member variant: the header shows the member's full name, and mPostablebutton and
            // mEmployeetablebutton stay null.
            this.Load += CheckinChooseForm_Load;
            this.InitializeComponent();
            this.mMembertablebutton = aMembertablebutton;
            this.lblsubitems.Text = this.mMembertablebutton.mMember.FullName;
        }

        public ChooseTableOptionsForm(PosTableEmployeeButton aEmployeeTablebutton)
        {
            // Employee variant: the header shows the employee's full name, and the other two
            // button fields stay null.
            this.Load += CheckinChooseForm_Load;
            this.InitializeComponent();
            this.mEmployeetablebutton = aEmployeeTablebutton;
            this.lblsubitems.Text = this.mEmployeetablebutton.mEmployee.FullName;
        }

        /// <summary>
        /// Passes the main form's current sale to the chosen slot through AddItemsToTable, with the
        /// member or employee as the second or third argument, then refreshes the matching bar
        /// layout. Plain tables also recount the tables and check the last modification key. The
        /// ticket print check runs after whichever branch ran.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (this.mPostablebutton != null)
            {
                MyProject.Forms.Main.AddItemsToTable(this.mPostablebutton, null, null);
                MyProject.Forms.Main.BarLayoutCtrl1.SetCountTables(true);
                MyProject.Forms.Main.BarLayoutCtrl1.CheckLastModificationKeyTableItems();
            }
            else if (this.mMembertablebutton != null)
            {
                MyProject.Forms.Main.AddItemsToTable(this.mPostablebutton, this.mMembertablebutton.mMember, null);
                MyProject.Forms.Main.BarLayoutCtrl1.ShowTableMemberIdLayout();
            }
            else if (this.mEmployeetablebutton != null)
            {
                MyProject.Forms.Main.AddItemsToTable(this.mPostablebutton, null, this.mEmployeetablebutton.mEmployee);
                MyProject.Forms.Main.BarLayoutCtrl1.ShowTableEmployeeLayout();
            }
            MyProject.Forms.Main.CheckPrintTableTicket();
        }

        /// <summary>
        /// Moves the slot's open lines into the main form's sale grid for payment, then removes
        /// them from the table. All three branches fill the same set of columns for each copied
        /// row, and CalculateTotal runs once at the end so the total covers every copied row.
        /// </summary>
        private void btnBill_Click(object sender, EventArgs aE)
        {
            string tableName = "";
            if (this.mPostablebutton != null)
            {
                tableName = this.mPostablebutton.PosTable.Description;
            }
            else if (this.mMembertablebutton != null)
            {
                tableName = this.mMembertablebutton.mMember.FullName;
            }
            else if (this.mEmployeetablebutton != null)
            {
                tableName = this.mEmployeetablebutton.mEmployee.FullName;
            }
            if (this.mPostablebutton != null)
            {
                // Reloads the lines first so the copy works from the table's current content.
                // After the deletion below they are reloaded again, so the button shows the
                // emptied table.
                this.mPostablebutton.RefreshItems(null);
                foreach (STPOSTABLEITEMRow stposTABLEITEMRow in this.mPostablebutton.PosTable.Items)
                {
                    int itemId = stposTABLEITEMRow.item_id;
                    string itemName = stposTABLEITEMRow.item_name;
                    decimal itemAmount = stposTABLEITEMRow.amount;
                    int itemQty = stposTABLEITEMRow.quantity;
                    // VAT comes from TableItemVat, which falls back to the catalog rate when the
                    // stored rate is zero.
                    decimal itemTax = ChooseTableOptionsForm.TableItemVat(this.ConnectedUser, stposTABLEITEMRow);
                    int itemrevenueId = stposTABLEITEMRow.revenue_id;
                    // Popup text and extra info are optional columns. A null column leaves an
                    // empty string, so the Length tests below always have a string to check.
                    string popupText = "";
                    decimal? discount = null;
                    if (!stposTABLEITEMRow.IspopupNull())
                    {
                        popupText = stposTABLEITEMRow.popup;
                    }
                    string extraInfo = "";
                    if (!stposTABLEITEMRow.Isextra_infoNull())
                    {
                        extraInfo = stposTABLEITEMRow.extra_info;
                    }
                    // Only a non-null, nonzero reduction percentage counts as a discount. A value
                    // of 0 leaves discount null, and no discount cells are filled for that row.
                    if (!stposTABLEITEMRow.Isreduction_percNull() && stposTABLEITEMRow.reduction_perc != 0m)
                    {
                        discount = new decimal?(stposTABLEITEMRow.reduction_perc);
                    }
                    // Extra info goes on a second line of the name cell. Example: "Cola" with
                    // extra info "no ice" becomes "Cola\r\nno ice".
                    if (extraInfo.Length > 0)
                    {
                        itemName = itemName + "\r\n" + extraInfo;
                    }
                    // The revenue flag written into the grid is taken from the catalog item found
                    // by this id.
                    PosItem posItem = this.ConnectedUser.PosItems.FindById(itemId);
                    bool byAnalysis = posItem.Revenue;

                    // Each table line becomes one new grid row. The price cell holds the stored
                    // amount, which is already net of any discount.
                    int rowIndex = MyProject.Forms.Main.DataGridViewSale.Rows.Add();
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.price.Name].Value =
                        itemAmount;
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.quantity.Name].Value =
                        itemQty;
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.item_id.Name].Value =
                        itemId;
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.pos_name.Name].Value =
                        itemName;
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.vat.Name].Value =
                        itemTax;
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.revenueid.Name].Value =
                        itemrevenueId;
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.revenue.Name].Value =
                        byAnalysis;
                    // Copied lines are marked as not subtracting stock and as not being coupons.
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.substract_stock.Name].Value =
                        false;
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.is_coupon.Name].Value =
                        false;
                    // The popup flag is set only when popup text exists. The default popup text is
                    // written for every row, and it is empty when there is none.
                    if (popupText.Length > 0)
                    {
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.popup.Name].Value =
                            true;
                    }
                    MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.popup_default.Name].Value =
                        popupText;
                    if (discount.HasValue && discount != 0m)
                    {
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.discount.Name].Value =
                            discount.Value;
                        // Rebuilds the undiscounted price from the stored net amount and
                        // percentage. Example: amount 8.00 with 20% gives 100 * 8.00 / 80 = 10.00.
                        // A percentage of exactly 100 leaves nothing to rebuild from, so the
                        // undiscounted price is not filled for it.
                        if (discount.Value != 100m)
                        {
                            MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex].Cells[MyProject.Forms.Main.before_discount.Name].Value =
                                this.ConnectedUser.RoundMoney(100m * itemAmount / (100m - discount.Value));
                        }
                    }
                }
                // Deletes all of the table's lines after the copy. The note is the translated
                // tables label, a dash and the bill caption that was translated on load.
                this.mPostablebutton.PosTable.DeleteItems(this.CurrentEmployee, this.Translate("lbltables") + " - " + this.btnBill.Text);
                this.mPostablebutton.RefreshItems(null);
            }
            else if (this.mMembertablebutton != null)
            {
                // Member and employee slots keep their lines on the table with id 1, where the
                // member_id and emp_id columns tell them apart.
                PosTable posTable = this.ConnectedUser.PosTables.FindById(1);
                foreach (STPOSTABLEITEMRow stposTABLEITEMRow2 in posTable.Items)
                {
                    // If the main form does not hold this member, the member is checked in there
                    // before the line is examined. The test sits inside the loop and repeats for
                    // each line, so when table 1 has no lines no check-in happens.
                    if (MyProject.Forms.Main.mMember == null || MyProject.Forms.Main.mMember.MemberId != this.mMembertablebutton.mMember.MemberId)
                    {
                        MyProject.Forms.Main.CheckIn(Conversions.ToString(this.mMembertablebutton.mMember.MemberId), false, false, true);
                    }
                    // A line belongs to this member only when its member_id matches and it has no
                    // employee id. Lines for the same member that are booked to an employee are
                    // skipped here.
                    if (stposTABLEITEMRow2.member_id == this.mMembertablebutton.mMember.MemberId && stposTABLEITEMRow2.Isemp_idNull())
                    {
                        int itemId2 = stposTABLEITEMRow2.item_id;
                        string itemName2 = stposTABLEITEMRow2.item_name;
                        decimal itemAmount2 = stposTABLEITEMRow2.amount;
                        int itemQty2 = stposTABLEITEMRow2.quantity;
                        decimal itemTax2 = ChooseTableOptionsForm.TableItemVat(this.ConnectedUser, stposTABLEITEMRow2);
                        int itemrevenueId2 = stposTABLEITEMRow2.revenue_id;
                        string popupText2 = "";
                        decimal? discount2 = null;
                        if (!stposTABLEITEMRow2.IspopupNull())
                        {
                            popupText2 = stposTABLEITEMRow2.popup;
                        }
                        string extraInfo2 = "";
                        if (!stposTABLEITEMRow2.Isextra_infoNull())
                        {
                            extraInfo2 = stposTABLEITEMRow2.extra_info;
                        }
                        if (extraInfo2.Length > 0)
                        {
                            itemName2 = itemName2 + "\r\n" + extraInfo2;
                        }
                        if (!stposTABLEITEMRow2.Isreduction_percNull() && stposTABLEITEMRow2.reduction_perc != 0m)
                        {
                            discount2 = new decimal?(stposTABLEITEMRow2.reduction_perc);
                        }
                        // From here each matching line is copied exactly as in the plain-table
                        // branch, including the discount and undiscounted-price cells.
                        PosItem posItem = this.ConnectedUser.PosItems.FindById(itemId2);
                        bool byAnalysis2 = posItem.Revenue;


                        int rowIndex2 = MyProject.Forms.Main.DataGridViewSale.Rows.Add();
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.price.Name].Value =
                            itemAmount2;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.quantity.Name].Value =
                            itemQty2;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.item_id.Name].Value =
                            itemId2;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.pos_name.Name].Value =
                            itemName2;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.vat.Name].Value =
                            itemTax2;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.revenueid.Name].Value =
                            itemrevenueId2;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.revenue.Name].Value =
                            byAnalysis2;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.substract_stock.Name].Value =
                            false;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.is_coupon.Name].Value =
                            false;
                        if (popupText2.Length > 0)
                        {
                            MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.popup.Name].Value =
                                true;
                        }
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.popup_default.Name].Value =
                            popupText2;
                        if (discount2.HasValue && discount2 != 0m)
                        {
                            MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.discount.Name].Value =
                                discount2.Value;
                            if (discount2.Value != 100m)
                            {
                                MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex2].Cells[MyProject.Forms.Main.before_discount.Name].Value =
                                    this.ConnectedUser.RoundMoney(100m * itemAmount2 / (100m - discount2.Value));
                            }
                        }
                    }
                }
                // Only this member's lines on this table are removed; the club id goes with the
                // line in the member's history.
                posTable.DeleteMemberId(this.mMembertablebutton.mMember.MemberId, this.CurrentEmployee, this.Translate("lbltables") + " - " + this.btnBill.Text, MyProject.Application.Club.Id);
                // Redraws the member layout so the emptied member slot is updated on the main
                // form.
                MyProject.Forms.Main.BarLayoutCtrl1.ShowTableMemberIdLayout();
            }
            else if (this.mEmployeetablebutton != null)
            {
                PosTable posTable2 = this.ConnectedUser.PosTables.FindById(1);
                foreach (STPOSTABLEITEMRow stposTABLEITEMRow3 in posTable2.Items)
                {
                    // Employee lines are matched on emp_id alone. The null test must come first,
                    // because reading a null column on a typed row throws.
                    if (!stposTABLEITEMRow3.Isemp_idNull() && stposTABLEITEMRow3.emp_id == this.mEmployeetablebutton.mEmployee.EmployeeId)
                    {
                        int itemId = stposTABLEITEMRow3.item_id;
                        string itemName3 = stposTABLEITEMRow3.item_name;
                        decimal itemAmount = stposTABLEITEMRow3.amount;
                        int itemQty = stposTABLEITEMRow3.quantity;
                        decimal itemTax = ChooseTableOptionsForm.TableItemVat(this.ConnectedUser, stposTABLEITEMRow3);
                        int revenueId = stposTABLEITEMRow3.revenue_id;
                        string popupText3 = "";
                        decimal? discount3 = null;
                        if (!stposTABLEITEMRow3.IspopupNull())
                        {
                            popupText3 = stposTABLEITEMRow3.popup;
                        }
                        string extraInfo3 = "";
                        if (!stposTABLEITEMRow3.Isextra_infoNull())
                        {
                            extraInfo3 = stposTABLEITEMRow3.extra_info;
                        }
                        if (extraInfo3.Length > 0)
                        {
                            itemName3 = itemName3 + "\r\n" + extraInfo3;
                        }
                        if (!stposTABLEITEMRow3.Isreduction_percNull() && stposTABLEITEMRow3.reduction_perc != 0m)
                        {
                            discount3 = new decimal?(stposTABLEITEMRow3.reduction_perc);
                        }
                        // Unlike the other two branches, the revenue flag here comes from a
                        // PosItem built for the item id with the application's connected user, not
                        // from a PosItems lookup.
                        PosItem posItem2 = new PosItem(MyProject.Application.ConnectedUser, itemId);
                        bool byAnalysis3 = posItem2.Revenue;


                        int rowIndex3 = MyProject.Forms.Main.DataGridViewSale.Rows.Add();
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.price.Name].Value =
                            itemAmount;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.quantity.Name].Value =
                            itemQty;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.item_id.Name].Value =
                            itemId;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.pos_name.Name].Value =
                            itemName3;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.vat.Name].Value =
                            itemTax;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.revenueid.Name].Value =
                            revenueId;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.revenue.Name].Value =
                            byAnalysis3;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.substract_stock.Name].Value =
                            false;
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.is_coupon.Name].Value =
                            false;
                        if (popupText3.Length > 0)
                        {
                            MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.popup.Name].Value =
                                true;
                        }
                        MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.popup_default.Name].Value =
                            popupText3;
                        if (discount3.HasValue && discount3 != 0m)
                        {
                            MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.discount.Name].Value =
                                discount3.Value;
                            if (discount3.Value != 100m)
                            {
                                MyProject.Forms.Main.DataGridViewSale.Rows[rowIndex3].Cells[MyProject.Forms.Main.before_discount.Name].Value =
                                    this.ConnectedUser.RoundMoney(100m * itemAmount / (100m - discount3.Value));
                            }
                        }
                    }
                }
                // Removes this employee's lines from table 1. The deletion note adds the
                // employee's full name in square brackets after the tables label and bill caption.
                posTable2.DeleteEmpId(this.mEmployeetablebutton.mEmployee.EmployeeId, this.CurrentEmployee, this.Translate("lbltables") + " - " + this.btnBill.Text + " [" + this.mEmployeetablebutton.mEmployee.FullName + "]", true);
                MyProject.Forms.Main.BarLayoutCtrl1.ShowTableEmployeeLayout();
            }
            // Totals are recalculated whichever branch ran.
            MyProject.Forms.Main.CalculateTotal();
        }

        /// <summary>
        /// Opens the item editor modally for whichever slot is set. The using block disposes the
        /// editor once it closes.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs aE)
        {
            if (this.mPostablebutton != null)
            {
                using (EditTableItemsForm editTableItemsForm = new EditTableItemsForm(this.mPostablebutton))
                {
                    editTableItemsForm.ShowDialog();
                }
            }
            else if (this.mMembertablebutton != null)
            {
                using (EditTableItemsForm editTableItemsForm2 = new EditTableItemsForm(this.mMembertablebutton))
                {
                    editTableItemsForm2.ShowDialog();
                }
            }
            else if (this.mEmployeetablebutton != null)
            {
                using (EditTableItemsForm editTableItemsForm3 = new EditTableItemsForm(this.mEmployeetablebutton))
                {
                    editTableItemsForm3.ShowDialog();
                }
            }
        }

        private void lblClear_Click(object sender, EventArgs aE)
        {
            // Re-reads the right when the button is clicked. If the employee lost the right after
            // load, the button is turned off and nothing is deleted.
            if (!this.CurrentEmployee.AllowBarTablesEmpty)
            {
                this.lblClear.Enabled = false;
                return;
            }
            string tableName = "";

            if (this.mPostablebutton != null)
            {
                tableName = this.mPostablebutton.PosTable.Description;
            }
            else if (this.mMembertablebutton != null)
            {
                tableName = this.mMembertablebutton.mMember.FullName;
            }
            else if (this.mEmployeetablebutton != null)
            {
                tableName = this.mEmployeetablebutton.mEmployee.FullName;
            }

            // The title names the slot in square brackets followed by the clear caption. It is
            // also passed as the deletion note for plain tables.
            string title = Translate("lbltables") + " [" + tableName + "] - " + lblClear.Text;
            MessageForm messageForm = new MessageForm(title + "\r\n" + Translate("msgAskDeleteContinue"), false);
            // Any answer other than OK disposes the prompt and leaves the lines untouched.
            if (messageForm.ShowDialog() != DialogResult.OK)
            {
                messageForm.Dispose();
                return;
            }

            if (mPostablebutton != null)
            {
                // A plain table is emptied, its lines are reloaded and the table count is
                // refreshed.
                mPostablebutton.PosTable.DeleteItems(CurrentEmployee, title);
                mPostablebutton.RefreshItems(null);
                MyProject.Forms.Main.BarLayoutCtrl1.SetCountTables(true);
            }
            else if (mMembertablebutton != null)
            {
                PosTable posTable = ConnectedUser.PosTables.FindById(1);
                // Member lines on table 1 are removed with the club id from this form's Club, and
                // the note carries no slot name.
                posTable.DeleteMemberId(mMembertablebutton.mMember.MemberId, CurrentEmployee, Translate("lbltables") + " - " + lblClear.Text, Club.Id);
                MyProject.Forms.Main.BarLayoutCtrl1.ShowTableMemberIdLayout();
            }
            else if (mEmployeetablebutton != null)
            {
                PosTable posTable2 = ConnectedUser.PosTables.FindById(1);
                // As in billing, the employee deletion adds the name to the note, here taken from
                // tableName.
                posTable2.DeleteEmpId(mEmployeetablebutton.mEmployee.EmployeeId, CurrentEmployee, Translate("lbltables") + " - " + lblClear.Text + " [" + tableName + "]", true);
                MyProject.Forms.Main.BarLayoutCtrl1.ShowTableEmployeeLayout();
            }
            // The prompt is disposed on both exits, on the cancel path above and here after the
            // deletion.
            messageForm.Dispose();
        }

        /// <summary>
        /// Only plain tables can be renamed, which matches Load enabling rename only for them. On
        /// OK the typed text becomes both the stored description and the button caption, Update
        /// persists it, and this form closes. Any other result only disposes the prompt.
        /// </summary>
        private void btnChangeName_Click(object sender, EventArgs aE)
        {
            if (this.mPostablebutton != null)
            {
                FreeForm freeForm = new FreeForm(this.mPostablebutton);
                if (freeForm.ShowDialog() == DialogResult.OK)
                {
                    this.mPostablebutton.PosTable.Description = freeForm.txtNote.Text;
                    this.mPostablebutton.Text = freeForm.txtNote.Text;
                    this.mPostablebutton.PosTable.Update();
                    freeForm.Dispose();
                    this.Close();
                    return;
                }
                freeForm.Dispose();
            }
        }

        /// <summary>
        /// Chooses the VAT for a table line: the stored rate, unless that rate is zero and the item
        /// is in the catalog, in which case the catalog's Vat1 is used. Examples: stored 0 with a
        /// catalog Vat1 of 21 gives 21; stored 6 gives 6; stored 0 for an item missing from the
        /// catalog gives 0.
        /// </summary>
        internal static decimal TableItemVat(ConnectedUser aConnectedUser, STPOSTABLEITEMRow aItem)
        {
            if (aItem.vat == 0m && aConnectedUser.PosItems.Contains(aItem.item_id))
            {
                return aConnectedUser.PosItems.FindById(aItem.item_id).Vat1;
            }
            return aItem.vat;
        }
    }
}
