/*
 * Backs the options popup that opens when a bar table, a member's tab or an employee's tab is
 * selected, and acts on the open items of that one target. One of three constructors stores the
 * target and sets the title, and OnLoad then enables buttons from the item count and the logged-in
 * employee's rights. Each command gets the popup's UserControl as its parameter and closes the
 * Window hosting it before it does its work. Add, Bill and Empty then act on the shared main view
 * model and its calculation page. Member and employee tabs are rows of the table with id 1,
 * filtered by member_id or emp_id.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Views.Tables;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel.Tables
{
    /// <summary>
    /// Only one of mPostablebutton, mMembertablebutton and mEmployee is set, by whichever
    /// constructor ran. Every method tests them in the order table, member, employee, so the first
    /// non-null one picks the branch.
    /// </summary>
    public class ChooseTableOptionsFormUserControlViewModel : BaseViewModel
    {
        PosTableItem mPostablebutton;
        Employee mEmployee;
        string _Title;
        bool _IsAddButtonEnable = true;
        bool _IsEditButtonEnable = true;
        bool _IsPayBillButtonEnable = true;
        bool _IsEmptyButtonEnable = true;
        /// <summary>
        /// Starts false, unlike the other flags. OnLoad turns it on only for a table target with a
        /// logged-in employee, since renaming applies to real tables only.
        /// </summary>
        bool _IsChangeTableNameButtonEnable = false;

        /// <summary>
        /// Never changed in this class, so Cancel stays enabled in every state.
        /// </summary>
        bool _IsCancelButtonEnable = true;
        PosTableMemberButton mMembertablebutton;
        /// <summary>
        /// The target field must be set before OnLoad runs, because OnLoad picks its enablement
        /// branch from which field is non-null.
        /// </summary>
        public ChooseTableOptionsFormUserControlViewModel(PosTableItem posTableItem)
        {

            mPostablebutton = posTableItem;

            Title = mPostablebutton.PosTable.Description;

            OnLoad();
        }
        /// <summary>
        /// Member-tab target; the popup title is the member's full name.
        /// </summary>
        public ChooseTableOptionsFormUserControlViewModel(PosTableMemberButton posTableMemberButton)
        {

            mMembertablebutton = posTableMemberButton;

            Title = mMembertablebutton.mMember.FullName;

            OnLoad();
        }

        /// <summary>
        /// Employee-tab target; the popup title is the employee's full name.
        /// </summary>
        public ChooseTableOptionsFormUserControlViewModel(Employee employee)
        {

            mEmployee = employee;

            Title = mEmployee.FullName;

            OnLoad();
        }
        /// <summary>
        /// Each setter below raises OnPropertyChanged with its own property name, so bound controls
        /// refresh when OnLoad changes a flag.
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }
        public bool IsAddButtonEnable
        {
            get { return _IsAddButtonEnable; }
            set
            {
                _IsAddButtonEnable = value;
                OnPropertyChanged("IsAddButtonEnable");
            }
        }
        public bool IsEditButtonEnable
        {
            get { return _IsEditButtonEnable; }
            set
            {
                _IsEditButtonEnable = value;
                OnPropertyChanged("IsEditButtonEnable");
            }
        }
        public bool IsPayBillButtonEnable
        {
            get { return _IsPayBillButtonEnable; }
            set
            {
                _IsPayBillButtonEnable = value;
                OnPropertyChanged("IsPayBillButtonEnable");
            }
        }
        public bool IsEmptyButtonEnable
        {
            get { return _IsEmptyButtonEnable; }
            set
            {
                _IsEmptyButtonEnable = value;
                OnPropertyChanged("IsEmptyButtonEnable");
            }
        }
        public bool IsChangeTableNameButtonEnable
        {
            get { return _IsChangeTableNameButtonEnable; }
            set
            {
                _IsChangeTableNameButtonEnable = value;
                OnPropertyChanged("IsChangeTableNameButtonEnable");
            }
        }
        public bool IsCancelButtonEnable
        {
            get { return _IsCancelButtonEnable; }
            set
            {
                _IsCancelButtonEnable = value;
                OnPropertyChanged("IsCancelButtonEnable");
            }
        }

        /// <summary>
        /// Every flag keeps its field default unless a branch here changes it. When
        /// CurrentMainViewModel is null the method returns at once, and all buttons but change-name
        /// stay enabled.
        /// </summary>
        void OnLoad()
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                if (CurrentEmployee != null)
                {
                    if (mPostablebutton != null)
                    {
                        // Edit and Empty need at least one row and the AllowBarTablesEmpty right.
                        // For example, with 3 rows and the right off, both are disabled while Pay
                        // Bill stays enabled.
                        IsEditButtonEnable = mPostablebutton.PosTable.Items.Count > 0 && CurrentEmployee.AllowBarTablesEmpty;
                        IsEmptyButtonEnable = mPostablebutton.PosTable.Items.Count > 0 && CurrentEmployee.AllowBarTablesEmpty;
                        IsPayBillButtonEnable = mPostablebutton.PosTable.Items.Count > 0;
                        IsChangeTableNameButtonEnable = true;

                    }
                    else if (mMembertablebutton != null)
                    {
                        // For a member tab only Empty depends on the right. Edit and Pay Bill keep
                        // their default true whatever the tab holds, and an employee tab changes
                        // none of these three.
                        IsEmptyButtonEnable = CurrentEmployee.AllowBarTablesEmpty;
                    }

                    // Add needs a checked-in member on the main view model and at least one
                    // article already on the calculation page. If that page is null, Add keeps its
                    // earlier value of true.
                    if (CurrentMainViewModel.CalculationPageViewModel != null)
                        IsAddButtonEnable = CurrentMainViewModel.mMember != null && CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem.Count > 0;
                }
                else
                {

                    // With no logged-in employee, the four action buttons are off, but Cancel
                    // still works and change-name stays at false.
                    IsAddButtonEnable = false;
                    IsEditButtonEnable = false;
                    IsEmptyButtonEnable = false;
                    IsPayBillButtonEnable = false;
                }

            }

            catch (Exception ex)
            {
                HandleGeneralError(ex, "OnLoad");
            }
        }
        /// <summary>
        /// Does nothing unless the parameter is a UserControl placed directly in a Window. That
        /// window is closed before the articles are moved, so the table view refreshes with no
        /// popup open.
        /// </summary>
        public void Add(object param)
        {
            try
            {
                if (CurrentMainViewModel == null) return;

                UserControl userSender = param as UserControl;
                if (userSender != null)
                {
                    Window window = userSender.Parent as Window;
                    if (window != null)
                    {
                        window.Close();

                        if (mPostablebutton != null)
                        {
                            // The table path also refreshes the table counts and the
                            // last-modification check on the table view. The member and employee
                            // paths refresh only their own layouts.
                            CurrentMainViewModel.AddItemsToTable(mPostablebutton);
                            CurrentMainViewModel.MainTableViewModel?.SetCountTables(true);
                            CurrentMainViewModel.MainTableViewModel?.CheckLastModificationKeyTableItems();
                        }
                        else if (mMembertablebutton != null)
                        {
                            CurrentMainViewModel.AddItemsToTable(mPostablebutton, mMembertablebutton.mMember);
                            CurrentMainViewModel.MainTableViewModel?.ShowTableMemberIdLayout();
                        }
                        else if (mEmployee != null)
                        {
                            // Passes only the named employee argument, so the other parameters of
                            // AddItemsToTable keep their defaults.
                            CurrentMainViewModel.AddItemsToTable(aEmployee: mEmployee);
                            CurrentMainViewModel.MainTableViewModel?.setEmployees();
                        }

                        // Runs after whichever branch was taken, including when no target field is
                        // set.
                        CurrentMainViewModel.CheckPrintTableTicket();

                        CurrentMainViewModel.SetCountTables(true);

                        // Drops the local reference, forces a full collection and blocks this UI
                        // thread until pending finalizers have run.
                        window = null; GC.Collect(); GC.WaitForPendingFinalizers();
                    }
                }
            }

            catch (Exception ex)
            {
                HandleGeneralError(ex, "Add");
            }
        }
        /// <summary>
        /// Copies each open row of the target onto the main view model's calculation page as an
        /// article control, then deletes those rows from the stored table. Unlike Add, it closes
        /// the popup before checking CurrentMainViewModel.
        /// </summary>
        public void Bill(object param)
        {
            try
            {
                UserControl userSender = param as UserControl;
                if (userSender != null)
                {
                    Window window = userSender.Parent as Window;
                    if (window != null)
                    {
                        window.Close();
                        window = null; GC.Collect(); GC.WaitForPendingFinalizers();
                    }
                }

                if (CurrentMainViewModel == null) return;

                // Loading is set back to false at the end of the try block. An exception jumps to
                // the catch block and skips that reset.
                Loading = true;

                String strTControlDescription = "";
                if (mPostablebutton != null)
                {
                    strTControlDescription = mPostablebutton.PosTable.Description;
                }
                else if (mMembertablebutton != null)
                {
                    strTControlDescription = mMembertablebutton.mMember.FullName;
                }
                else if (mEmployee != null)
                {
                    strTControlDescription = mEmployee.FullName;
                }

                if (mPostablebutton != null)
                {
                    // Reloads the rows first, so the loop copies what is stored now and not what
                    // was cached when the popup opened.
                    mPostablebutton.RefreshItems();

                    foreach (var itemRow in mPostablebutton.PosTable.Items)
                    {
                        int iID = itemRow.item_id;
                        string strDescription = itemRow.item_name;
                        // The row holds the line total, so the unit price is amount divided by
                        // quantity. For example, 30.00 for 3 gives 10.00. A quantity of 0 throws a
                        // DivideByZeroException, which the catch block handles.
                        decimal decUnitAmount = itemRow.amount / itemRow.quantity;
                        int iQuantity = itemRow.quantity;
                        decimal decVat = itemRow.vat;
                        int iRevenue = itemRow.revenue_id;
                        bool bPopUp = !itemRow.IspopupNull() ? itemRow.popup.Length > 0 : false;
                        string extraInfo = "";
                        if (!itemRow.Isextra_infoNull()) extraInfo = itemRow.extra_info;
                        decimal discountPerc = (!itemRow.Isreduction_percNull() && itemRow.reduction_perc != 0) ? itemRow.reduction_perc : 0;

                        // Looks up the catalogue item by the row's item id. The catalogue item
                        // supplies the description and purchase price for the tag, the currency
                        // and the fallback price and VAT.
                        PosItem pI = ConnectedUser.PosItems.FindById(iID);
                        bool R = pI.Revenue;

                        AddedAskArticleTag tag = new AddedAskArticleTag() { Discription = pI.Description, AddedAskPrice = pI.PurchasePrice };
                        // For ask-price items with VAT, the net price is taken out of the gross
                        // unit price. For example, 12.10 at 21 gives 12.10 - (12.10*21)/121 =
                        // 10.00. Other items use the catalogue's TotalCostExVat.
                        decimal priceExVat = pI.AskPrice == true && pI.Vat1 != 0 ? decUnitAmount - (decUnitAmount * pI.Vat1) / (pI.Vat1 + 100) : pI.TotalCostExVat;

                        // Vat takes the row's own rate, or the catalogue's Vat1 when the row rate
                        // is 0. The DataContext is the main view model, as for the other added
                        // articles.
                        AddedPosItemCustomControl posItem = new AddedPosItemCustomControl()
                        {
                            ItemInfo = pI,
                            IsAskPrice = pI.AskPrice,
                            Tag = tag,
                            ExtraInfoTag = extraInfo,
                            ItemName = strDescription,
                            ItemPrice = decUnitAmount,
                            ItemCurrency = pI.Currency,
                            DataContext = CurrentMainViewModel,
                            ItemPriceExVat = priceExVat,
                            Vat = decVat != 0 ? decVat : pI.Vat1,
                            QuantityText = iQuantity.ToString(),
                        };

                        // Adds to the backing list, assigns it back to the public
                        // AddedArticlesItem property and recomputes the totals after each row.
                        CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem.Add(posItem);
                        CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem;
                        CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
                    }


                    // Deletes all rows only after the loop has copied them, so an exception during
                    // the copy leaves the table intact. The reason text is built from the
                    // translated "tables" and "to cashier" labels.
                    mPostablebutton.PosTable.DeleteItems(CurrentEmployee, Translate("lbltables") + " - " + Translate("lbltocashier"));
                    mPostablebutton.RefreshItems();

                }
                else if (mMembertablebutton != null)
                {

                    // Member tabs are not tables of their own; all of them share the table with id
                    // 1, and rows are picked by member_id.
                    PosTable pt = ConnectedUser.PosTables.FindById(1);

                    foreach (var itemRow in pt.Items)
                    {

                        // This check comes before the row filter, so it runs for every row of
                        // table 1. CheckIn runs whenever the main view model's member differs from
                        // this tab's member. If table 1 has no rows, no check-in happens.
                        if (CurrentMainViewModel.mMember == null || CurrentMainViewModel.mMember.MemberId != mMembertablebutton.mMember.MemberId)
                            CurrentMainViewModel.CheckIn(mMembertablebutton.mMember.MemberId.ToString());

                        // Rows with an emp_id belong to employee tabs, so only this member's rows
                        // without an employee are moved.
                        if (itemRow.member_id == mMembertablebutton.mMember.MemberId && itemRow.Isemp_idNull())
                        {
                            int iID = itemRow.item_id;
                            string strDescription = itemRow.item_name;
                            decimal decUnitAmount = itemRow.amount / itemRow.quantity;
                            int iQuantity = itemRow.quantity;
                            decimal decVat = itemRow.vat;
                            int iRevenue = itemRow.revenue_id;
                            bool bPopUp = !itemRow.IspopupNull() ? itemRow.popup.Length > 0 : false;
                            string extraInfo = "";
                            if (!itemRow.Isextra_infoNull()) extraInfo = itemRow.extra_info;
                            decimal discountPerc = (!itemRow.Isreduction_percNull() && itemRow.reduction_perc != 0) ? itemRow.reduction_perc : 0;

                            PosItem pI = ConnectedUser.PosItems.FindById(iID);
                            bool R = pI.Revenue;

                            AddedAskArticleTag tag = new AddedAskArticleTag() { Discription = pI.Description, AddedAskPrice = pI.PurchasePrice };
                            decimal priceExVat = pI.AskPrice == true && pI.Vat1 != 0 ? decUnitAmount - (decUnitAmount * pI.Vat1) / (pI.Vat1 + 100) : pI.TotalCostExVat;

                            AddedPosItemCustomControl posItem = new AddedPosItemCustomControl()
                            {
                                ItemInfo = pI,
                                IsAskPrice = pI.AskPrice,
                                Tag = tag,
                                ExtraInfoTag = extraInfo,
                                ItemName = strDescription,
                                ItemPrice = decUnitAmount,
                                ItemCurrency = pI.Currency,
                                DataContext = CurrentMainViewModel,
                                ItemPriceExVat = priceExVat,
                                Vat = decVat != 0 ? decVat : pI.Vat1,
                                QuantityText = iQuantity.ToString(),
                            };

                            CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem.Add(posItem);
                            CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem;
                            CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
                        }
                    }

                    // Removes this member's rows from table 1, passing the club id along with the
                    // logged-in employee and the reason text.
                    pt.DeleteMemberId(mMembertablebutton.mMember.MemberId, CurrentEmployee, Translate("lbltables") + " - " + Translate("lbltocashier"), Club.Id);

                    if (CurrentMainViewModel.MainTableViewModel != null) CurrentMainViewModel.MainTableViewModel?.ShowTableMemberIdLayout();
                }
                else if (mEmployee != null)
                {
                    // Employee tabs share table 1 as well; here rows are matched on a non-null
                    // emp_id equal to this employee's id, whatever their member_id.
                    PosTable pt = ConnectedUser.PosTables.FindById(1);

                    foreach (var itemRow in pt.Items)
                    {
                        if (!itemRow.Isemp_idNull() && itemRow.emp_id == mEmployee.EmployeeId)
                        {
                            int iID = itemRow.item_id;
                            string strDescription = itemRow.item_name;
                            decimal decUnitAmount = itemRow.amount / itemRow.quantity;
                            int iQuantity = itemRow.quantity;
                            decimal decVat = itemRow.vat;
                            int iRevenue = itemRow.revenue_id;
                            bool bPopUp = !itemRow.IspopupNull() ? itemRow.popup.Length > 0 : false;
                            string extraInfo = "";
                            if (!itemRow.Isextra_infoNull()) extraInfo = itemRow.extra_info;
                            decimal discountPerc = (!itemRow.Isreduction_percNull() && itemRow.reduction_perc != 0) ? itemRow.reduction_perc : 0;

                            PosItem pI = ConnectedUser.PosItems.FindById(iID);
                            bool R = pI.Revenue;

                            AddedAskArticleTag tag = new AddedAskArticleTag() { Discription = pI.Description, AddedAskPrice = pI.PurchasePrice };
                            decimal priceExVat = pI.AskPrice == true && pI.Vat1 != 0 ? decUnitAmount - (decUnitAmount * pI.Vat1) / (pI.Vat1 + 100) : pI.TotalCostExVat;

                            AddedPosItemCustomControl posItem = new AddedPosItemCustomControl()
                            {
                                ItemInfo = pI,
                                IsAskPrice = pI.AskPrice,
                                Tag = tag,
                                ExtraInfoTag = extraInfo,
                                ItemName = strDescription,
                                ItemPrice = decUnitAmount,
                                ItemCurrency = pI.Currency,
                                DataContext = CurrentMainViewModel,
                                ItemPriceExVat = priceExVat,
                                Vat = decVat != 0 ? decVat : pI.Vat1,
                                QuantityText = iQuantity.ToString(),
                            };

                            CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem.Add(posItem);
                            CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem;
                            CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
                        }
                    }

                    // The reason text ends with the employee's full name in brackets, so the
                    // deletion record names whose tab was billed.
                    pt.DeleteEmpId(mEmployee.EmployeeId, CurrentEmployee, Translate("lbltables") + " - " + Translate("lbltocashier") + " [" + mEmployee.FullName + "]");

                    CurrentMainViewModel.MainTableViewModel?.setEmployees();
                }

                Loading = false;
            }

            catch (Exception ex)
            {
                HandleGeneralError(ex, "Bill");
            }
        }
        /// <summary>
        /// Closes this popup, then opens the item editor for the same target in a new modal popup,
        /// passing the table, member tab or employee object to the matching constructor.
        /// </summary>
        public void Edit(object param)
        {
            try
            {
                UserControl userSender = param as UserControl;
                if (userSender != null)
                {
                    Window window = userSender.Parent as Window;
                    if (window != null)
                    {
                        window.Close();
                        window = null; GC.Collect(); GC.WaitForPendingFinalizers();
                    }
                }

                UserControl editItemsFormUserControl = null;

                if (mPostablebutton != null)
                {
                    editItemsFormUserControl = new Views.Tables.EditTableItemsFormUserControl(mPostablebutton);
                }
                else if (mMembertablebutton != null)
                {
                    editItemsFormUserControl = new Views.Tables.EditTableItemsFormUserControl(mMembertablebutton);
                }
                else if (mEmployee != null)
                {
                    editItemsFormUserControl = new Views.Tables.EditTableItemsFormUserControl(mEmployee);
                }

                // Stays null when no target field is set, and then no popup opens.
                if (editItemsFormUserControl != null)
                {

                    Window window = CustomPopupWindow.Create(editItemsFormUserControl);

                    // Stores the host window in the control's Tag before the popup is shown, as
                    // Empty also does for its message popup.
                    editItemsFormUserControl.Tag = window;

                    // ShowDialog blocks until the editor window closes, so Edit returns only after
                    // editing ends.
                    window.ShowDialog();

                }
            }

            catch (Exception ex)
            {
                HandleGeneralError(ex, "Edit");
            }
        }
        /// <summary>
        /// Closes this popup, checks the right, asks for confirmation in a modal message popup and
        /// deletes the target's rows only when OK was clicked.
        /// </summary>
        public void Empty(object param)
        {
            try
            {
                UserControl userSender = param as UserControl;
                if (userSender != null)
                {
                    Window window = userSender.Parent as Window;
                    if (window != null)
                    {
                        window.Close();
                        window = null; GC.Collect(); GC.WaitForPendingFinalizers();
                    }
                }

                // Without the right, the button is disabled and nothing is cleared.
                if (!CurrentEmployee.AllowBarTablesEmpty) { IsEmptyButtonEnable = false; return; }

                string strTControlDescription = "";
                if (mPostablebutton != null)
                {
                    strTControlDescription = mPostablebutton.PosTable.Description;
                }
                else if (mMembertablebutton != null)
                {
                    strTControlDescription = mMembertablebutton.mMember.FullName;
                }
                else if (mEmployee != null)
                {
                    strTControlDescription = mEmployee.FullName;
                }

                // The same text is the confirmation prompt and, for a table target, the deletion
                // reason. Member and employee tabs use their own reason text built from the
                // labels.
                string strMessageText = Translate("lbltables") + " [" + strTControlDescription + "] - " + Translate("lblClear");
                MessageFormUserControl asUCTable = new MessageFormUserControl(strMessageText + Environment.NewLine + Translate("msgAskDeleteContinue"), false);
                Window owTable = CustomPopupWindow.Create(asUCTable);
                asUCTable.Tag = owTable;
                // The popup is modal, so the user's answer can be read from its view model right
                // after ShowDialog returns.
                owTable.ShowDialog();


                if (asUCTable != null)
                {
                    // Data is cleared only when the DataContext is a
                    // MessageFormUserControlViewModel whose IsOkayButtonClicked is set. Closing
                    // the popup any other way leaves the rows untouched.
                    MessageFormUserControlViewModel vm = asUCTable.DataContext as MessageFormUserControlViewModel;
                    if (vm != null && vm.IsOkayButtonClicked)
                    {

                        if (mPostablebutton != null)
                        {
                            mPostablebutton.PosTable.DeleteItems(CurrentEmployee,strMessageText);
                            mPostablebutton.RefreshItems();
                            // Only the table target refreshes the table counts; the other two
                            // targets refresh their own layouts.
                            CurrentMainViewModel.MainTableViewModel?.SetCountTables(true);
                        }
                        else if (mMembertablebutton != null)
                        {
                            PosTable pt = ConnectedUser.PosTables.FindById(1);
                            pt.DeleteMemberId(mMembertablebutton.mMember.MemberId, CurrentEmployee, Translate("lbltables") + " - " + Translate("lblClear"), Club.Id);
                            CurrentMainViewModel.MainTableViewModel?.ShowTableMemberIdLayout();
                        }
                        else if (mEmployee != null)
                        {
                            PosTable pt = ConnectedUser.PosTables.FindById(1);
                            // The employee's name comes from strTControlDescription, which holds
                            // mEmployee.FullName in this branch.
                            pt.DeleteEmpId(mEmployee.EmployeeId, CurrentEmployee, Translate("lbltables") + " - " + Translate("lblClear") + " [" + strTControlDescription + "]");
                            CurrentMainViewModel.MainTableViewModel?.setEmployees();
                        }
                    }
                }


            }

            catch (Exception ex)
            {
                HandleGeneralError(ex, "Empty");
            }
        }
        /// <summary>
        /// Only closes the hosting window. It changes no data and no flags.
        /// </summary>
        public void Cancel(object param)
        {
            try
            {
                if (param != null)
                {
                    UserControl userSender = param as UserControl;
                    if (userSender != null)
                    {
                        Window window = userSender.Parent as Window;
                        if (window != null)
                        {
                            window.Close();
                            window = null; GC.Collect(); GC.WaitForPendingFinalizers();
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                HandleGeneralError(ex, "Cancel");
            }
        }

        /// <summary>
        /// Closes this popup and, for a table target only, opens a free-form popup titled with the
        /// table's description. For member and employee targets it only closes the popup.
        /// </summary>
        public void ChangeTableName(object param)
        {
            try
            {
                UserControl userSender = param as UserControl;
                if (userSender != null)
                {
                    Window window = userSender.Parent as Window;
                    if (window != null)
                    {
                        window.Close();
                        window = null; GC.Collect(); GC.WaitForPendingFinalizers();
                    }
                }
                if (mPostablebutton != null)
                {
                    FreeFormUserControl ff = new FreeFormUserControl(mPostablebutton, true);
                    ShowPopUp(mPostablebutton.PosTable.Description, ff, true);
                }
            }

            catch (Exception ex)
            {
                HandleGeneralError(ex, "ChangeTableName");
            }
        }
        /// <summary>
        /// Each command property creates its CommandHandler the first time it is read and returns
        /// that same instance afterwards. The lambda passes the binding parameter, the popup's
        /// UserControl, on to the matching method.
        /// </summary>
        ICommand addCommand;
        public System.Windows.Input.ICommand AddCommand
        {
            get
            {
                if (addCommand == null)
                    addCommand = new CommandHandler((param) => this.Add(param), true);
                return addCommand;
            }
        }
        ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                if (editCommand == null)
                    editCommand = new CommandHandler((param) => this.Edit(param), true);
                return editCommand;
            }
        }
        ICommand billCommand;
        public ICommand BillCommand
        {
            get
            {
                if (billCommand == null)
                    billCommand = new CommandHandler((param) => this.Bill(param), true);
                return billCommand;
            }
        }
        ICommand emptyCommand;
        public ICommand EmptyCommand
        {
            get
            {
                if (emptyCommand == null)
                    emptyCommand = new CommandHandler((param) => this.Empty(param), true);
                return emptyCommand;
            }
        }

        /// <summary>
        /// Bound under the name ChangeNameCommand but runs ChangeTableName.
        /// </summary>
        ICommand changeNameCommand;
        public ICommand ChangeNameCommand
        {
            get
            {
                if (changeNameCommand == null)
                    changeNameCommand = new CommandHandler((param) => this.ChangeTableName(param), true);
                return changeNameCommand;
            }
        }
        /// <summary>
        /// Cancel receives the same UserControl parameter as the other commands and uses it only to
        /// find and close the window.
        /// </summary>
        ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                    cancelCommand = new CommandHandler((param) => this.Cancel(param), true);
                return cancelCommand;
            }
        }
    }



}
