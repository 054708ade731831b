/*
 * Backs a window that lists the items booked on a table so they can be deleted or moved to the
 * calculation page for billing. Each constructor fills TableDataGrid from one source: all items of
 * a table button's table, a member's items on the table with id 1, or an employee's items on that
 * same table. It then calls SetButtons, which recomputes totals and button states. Delete and Bill
 * work through SelectedItems, change the underlying table, remove rows from TableDataGrid, refresh
 * whichever source object the instance was built from and then call SetButtons again. The commands
 * are created lazily on first access and reused.
 */
using Club_BarTender_Wpf.Customs;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Club_BarTender_Wpf.ViewsModel.Tables
{
    public class EditTableItemsFormUserControlViewModel : BaseViewModel
    {

        #region Fields

        private Visibility _DataNotFoundMessageVisibility;
        public Visibility DataNotFoundMessageVisibility
        {
            get { return _DataNotFoundMessageVisibility; }
            set
            {
                _DataNotFoundMessageVisibility = value;
                OnPropertyChanged("DataNotFoundMessageVisibility");
            }
        }

        private Visibility _DataGridVisibility;
        public Visibility DataGridVisibility
        {
            get { return _DataGridVisibility; }
            set
            {
                _DataGridVisibility = value;
                OnPropertyChanged("DataGridVisibility");
            }
        }
        /// <summary>
        /// Set only by the table-button constructor. Delete and Bill test it for null to choose
        /// between this button's table and mMemberTable.
        /// </summary>
        PosTableItem mPostablebutton = null;
        /// <summary>
        /// Set only by the member constructor. When present, Delete and Bill push a recomputed
        /// total back into it.
        /// </summary>
        private PosTableMemberButton mPosTableMemberButton = null;
        /// <summary>
        /// Set only by the employee constructor. Delete and Bill use it to decide which refresh to
        /// run.
        /// </summary>
        private Employee mEmployee = null;
        private ObservableCollection<Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow> _TableDataGrid = new ObservableCollection<Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow>();
        /// <summary>
        /// Table looked up by id 1 in the member and employee constructors. Delete and Bill use it
        /// whenever mPostablebutton is null.
        /// </summary>
        private PosTable mMemberTable;

        public ObservableCollection<Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow> TableDataGrid
        {
            get { return _TableDataGrid; }
            set
            {
                _TableDataGrid = value;
                OnPropertyChanged("TableDataGrid");
            }
        }

        private ObservableCollection<Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow> _selectedItems = new ObservableCollection<Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow>();
        public ObservableCollection<Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow> SelectedItems
        {
            get { return _selectedItems; }
            set
            {
                _selectedItems = value;
                OnPropertyChanged("SelectedItems");
            }
        }

        private bool _IsBillButtonEnable;
        public bool IsBillButtonEnable
        {
            get { return _IsBillButtonEnable; }
            set

            {
                _IsBillButtonEnable = value;
                OnPropertyChanged("IsBillButtonEnable");
            }
        }

        private bool _IsDeleteButtonEnable;
        public bool IsDeleteButtonEnable
        {
            get { return _IsDeleteButtonEnable; }
            set
            {
                _IsDeleteButtonEnable = value;
                OnPropertyChanged("IsDeleteButtonEnable");
            }
        }

        private decimal _Amount;
        public decimal Amount
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                OnPropertyChanged("Amount");
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The table is refreshed first, and then every item row is copied, including any row with
        /// sequence_no 0. The grid or the empty-data message is shown depending on whether any rows
        /// were found. If the argument is null, neither visibility is assigned, so both keep the
        /// enum default, Visible.
        /// </summary>
        public EditTableItemsFormUserControlViewModel(PosTableItem aPostablebutton)
        {
            this.mPostablebutton = aPostablebutton;
            if (this.mPostablebutton != null)
            {
                mPostablebutton.RefreshItems(null);
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow temp in mPostablebutton.PosTable.Items)
                {
                    TableDataGrid.Add(temp);
                }

                if (TableDataGrid != null && TableDataGrid.Count > 0)
                {
                    DataNotFoundMessageVisibility = Visibility.Collapsed;
                    DataGridVisibility = Visibility.Visible;
                }
                else
                {
                    DataNotFoundMessageVisibility = Visibility.Visible;
                    DataGridVisibility = Visibility.Collapsed;
                }
            }
            SetButtons();
        }

        /// <summary>
        /// Keeps only rows that have no emp_id and whose member_id equals the member's id. Employee
        /// rows with the same member_id are excluded.
        /// </summary>
        public EditTableItemsFormUserControlViewModel(PosTableMemberButton posTableMemberButton)
        {
            this.mPosTableMemberButton = posTableMemberButton;
            if (mPosTableMemberButton != null)
            {
                mMemberTable = ConnectedUser.PosTables.FindById(1);
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow temp in mMemberTable.Items)
                {
                    if (temp.Isemp_idNull() && temp.member_id == mPosTableMemberButton.mMember.MemberId)
                    {
                        TableDataGrid.Add(temp);
                    }
                }

                if (TableDataGrid != null && TableDataGrid.Count > 0)
                {
                    DataNotFoundMessageVisibility = Visibility.Collapsed;
                    DataGridVisibility = Visibility.Visible;
                }
                else
                {
                    DataNotFoundMessageVisibility = Visibility.Visible;
                    DataGridVisibility = Visibility.Collapsed;
                }
            }
            SetButtons();
        }

        /// <summary>
        /// The mirror of the member constructor: keeps only rows that have an emp_id equal to the
        /// employee's id. Rows without an emp_id are skipped before emp_id is read.
        /// </summary>
        public EditTableItemsFormUserControlViewModel(Employee employee)
        {
            mEmployee = employee;
            if (mEmployee != null)
            {
                mMemberTable = ConnectedUser.PosTables.FindById(1);
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow temp in mMemberTable.Items)
                {
                    if (!temp.Isemp_idNull() && temp.emp_id == mEmployee.EmployeeId)
                    {
                        TableDataGrid.Add(temp);
                    }
                }

                if (TableDataGrid != null && TableDataGrid.Count > 0)
                {
                    DataNotFoundMessageVisibility = Visibility.Collapsed;
                    DataGridVisibility = Visibility.Visible;
                }
                else
                {
                    DataNotFoundMessageVisibility = Visibility.Visible;
                    DataGridVisibility = Visibility.Collapsed;
                }
            }
            SetButtons();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Expects the view itself as the command parameter; its Tag must hold the hosting Window.
        /// Any other parameter, a null parameter or a Tag that is not a Window leaves the window
        /// open without error.
        /// </summary>
        public void Close(object param)
        {
            try
            {
                if (param != null)
                {
                    Views.Tables.EditTableItemsFormUserControl user = param as Views.Tables.EditTableItemsFormUserControl;
                    if (user != null)
                    {
                        Window window = user.Tag as Window;
                        if (window != null)
                        {
                            window.Close();
                        }
                        
                    }
                    
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Close");
            }
        }

        /// <summary>
        /// Sums the amounts of all rows except the one with sequence_no 0. That sum is written into
        /// the sequence-0 row if one exists, and otherwise into Amount. Example: rows (seq 0, 5),
        /// (seq 1, 10), (seq 2, 4) give 14, so the seq-0 row's amount becomes 14 and Amount is
        /// untouched. With no seq-0 row, Amount becomes 14.
        /// </summary>
        public void SetButtons()
        {
            try
            {
                decimal totalWithoutScans = 0;
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow item in TableDataGrid)
                {
                    if (item.sequence_no != 0)
                    {
                        totalWithoutScans += item.amount;
                    }
                }
                bool headerLineFound = false;
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow item in TableDataGrid)
                {
                    if (item.sequence_no == 0)
                    {
                        headerLineFound = true;
                        // Only the first sequence-0 row is updated; the break stops the search
                        // there.
                        item.amount = totalWithoutScans;
                        break;
                    }
                }

                if (!headerLineFound)
                {
                    Amount = totalWithoutScans;
                }

                // Both buttons need at least one row and the current employee's AllowBarTables
                // flag. An empty grid disables them even for permitted employees.
                IsBillButtonEnable = TableDataGrid.Count > 0 && CurrentEmployee.AllowBarTables;
                IsDeleteButtonEnable = TableDataGrid.Count > 0 && CurrentEmployee.AllowBarTables;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetButtons");
            }
        }

        /// <summary>
        /// Deletes each selected row, except the sequence-0 row, from the same table the grid was
        /// loaded from, then removes it from the grid. Afterwards the source object is refreshed
        /// and SetButtons recomputes the totals.
        /// </summary>
        private void Delete()
        {
            try
            {
                // SelectedItems is iterated while TableDataGrid is modified. These are different
                // collections, so the loop itself is not disturbed.
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow item in SelectedItems)
                {
                    int sequence = item.sequence_no;
                    string name = item.full_name;
                    // Rows with sequence_no 0 are never deleted and remain in the grid.
                    if (sequence != 0)
                    {
                        if (mPostablebutton == null)
                        {
                            mMemberTable.DeleteItem(sequence, name, CurrentEmployee, true);
                        }
                        else
                        {
                            mPostablebutton.PosTable.DeleteItem(sequence, name, CurrentEmployee, true);
                        }
                        TableDataGrid.Remove(item);
                    }
                }

                // For a member, the button's Total is rebuilt from the remaining non-zero-sequence
                // rows, the same way SetButtons sums them. Example: remaining amounts 10 and 4 set
                // Total to 14 before the button refreshes its items.
                if (mPosTableMemberButton != null)
                {
                    decimal total = 0;
                    foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow item in TableDataGrid)
                    {
                        if (item.sequence_no != 0)
                        {
                            total += item.amount;
                        }
                    }
                    mPosTableMemberButton.Total = total;
                    mPosTableMemberButton.RefreshItems();
                }
                else if (mPostablebutton != null)
                {
                    mPostablebutton.RefreshItems(null);
                }
                else if (mEmployee != null)
                {
                    // For an employee, the main table view reloads its employees instead. The
                    // null-conditional makes this a no-op when that view model is absent.
                    CurrentMainViewModel.MainTableViewModel?.setEmployees();
                }
                SetButtons();
                mPostablebutton?.RefreshItems(null);

                if (CurrentMainViewModel != null)
                {
                    // Records the moment of this action on the main view model whenever one is
                    // present.
                    CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Delete");
            }
        }

        /// <summary>
        /// Moves one unit of each selected non-zero-sequence row onto the calculation page as an
        /// AddedPosItemCustomControl. It either deletes the source row, when its quantity is 1, or
        /// decrements it and saves it. Nothing happens unless the main view model and its
        /// calculation page exist.
        /// </summary>
        private void Bill()
        {
            try
            {
                if (CurrentMainViewModel == null) return;
                if (CurrentMainViewModel.CalculationPageViewModel == null) return;
                foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow i in SelectedItems)
                {
                    int sequence = i.sequence_no;
                    if (sequence != 0)
                    {
                        Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow row = null;
                        string name = i.full_name;
                        if (mPostablebutton == null)
                        {
                            // The row is fetched again from the table by sequence number, and its
                            // stored values, not the grid copy, drive the price and quantity.
                            row = mMemberTable.Items.FindBysequence_no(sequence);
                        }
                        else
                        {
                            row = mPostablebutton.PosTable.Items.FindBysequence_no(sequence);
                        }
                        int itemId = row.item_id;
                        string discription = row.item_name;
                        decimal amount = row.amount;
                        int quantity = row.quantity;
                        decimal vat = row.vat;
                        int revenueId = row.revenue_id;
                        string extraInfo = "";
                        decimal? perc = null;
                        if (!row.Isextra_infoNull())
                        {
                            extraInfo = row.extra_info;
                        }
                        if (!row.Isreduction_percNull())
                        {
                            perc = row.reduction_perc;
                        }
                        // Any extra info is appended to the description on a new line, so it shows
                        // both in the article tag and as the item name.
                        if (extraInfo.Length > 0)
                        {
                            discription = discription + Environment.NewLine + extraInfo;
                        }

                        // The catalogue item supplies the Revenue flag and the fallback VAT rate.
                        Drabezo.TorveNo.BusinessLayer.PosItem currentPosItem = ConnectedUser.PosItems.FindById(itemId);
                        bool revenue = currentPosItem.Revenue;

                        Models.AddedArticleTag articleTag = new Models.AddedArticleTag
                        {
                            Discription = discription,
                            AddedSubItems = 0,
                            AddedSubItemslist = null,
                        };

                        // Unit price is amount divided by quantity, and the ex-VAT price strips
                        // the VAT percentage from it. Example: amount 12, quantity 3, vat 21 gives
                        // ItemPrice 4 and ItemPriceExVat 400/121 ≈ 3.31. A row VAT of 0 falls back
                        // to the item's Vat1. A quantity of 0 would throw a divide-by-zero, which
                        // the catch turns into HandleGeneralError and which ends the loop.
                        AddedPosItemCustomControl newpositem = new AddedPosItemCustomControl
                        {
                            ItemInfo = currentPosItem,
                            IsAskPrice = false,
                            Tag = articleTag,
                            ItemName = discription,
                            ItemPrice = amount / quantity,
                            ItemCurrency = ConnectedUser.Currency,
                            ItemPriceExVat = ((amount / quantity) * 100) / (100 + (vat != 0 ? vat : currentPosItem.Vat1)),
                            Vat = vat != 0 ? vat : currentPosItem.Vat1,
                            QuantityText = Convert.ToString(quantity),
                        };
                        if (newpositem != null)
                        {
                            // Copies the row's revenue id and the catalogue Revenue flag onto the
                            // item's ItemInfo.
                            newpositem.ItemInfo.RevenueId = revenueId;
                            newpositem.ItemInfo.Revenue = revenue;
                        }
                        if (perc != null)
                        {
                            if (perc != (0M))
                            {
                                // A non-zero reduction percentage becomes the control's Discount.
                                // The int cast truncates, so 12.5 becomes 12.
                                newpositem.Discount = (int)perc.Value;
                            }
                        }
                        // A single unit removes the row from the table. A larger quantity is
                        // reduced by one, with the amount rescaled to the new quantity and saved
                        // through the table adapter. Example: amount 12, quantity 3 becomes
                        // quantity 2, amount 8.
                        if (quantity == 1)
                        {
                            if (mPostablebutton == null)
                            {
                                mMemberTable.DeleteItem(sequence, name, CurrentEmployee, true);
                            }
                            else
                            {
                                mPostablebutton.PosTable.DeleteItem(sequence, name, CurrentEmployee, true);
                            }                          
                        }
                        else
                        {
                            i.quantity = quantity - 1;
                            row.quantity = quantity - 1;
                            row.amount = (amount / quantity) * row.quantity;
                            ConnectedUser.TableAdapters.PosTableItemTableAdapter.Update(row);
                        }
                        // The article is added through the main window's DataContext. If that
                        // window or its calculation page is missing, the source row has still been
                        // deleted or decremented, but no article is added.
                        if (Application.Current != null && Application.Current.MainWindow != null)
                        {
                            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                            if (mainWindow != null)
                            {
                                var mainViewModel = mainWindow.DataContext as MainViewModel;

                                if (mainViewModel != null && mainViewModel.CalculationPageViewModel != null)
                                {
                                    newpositem.DataContext = mainViewModel;
                                    mainViewModel.CalculationPageViewModel.AddedArticlesItem.Add(newpositem);
                                    mainViewModel.CalculationPageViewModel.RefreshTotalAmounts();                                   
                                }
                            }
                        }
                        // The grid row is removed even when only one unit of a larger quantity was
                        // billed. The table still holds the reduced row.
                        if (TableDataGrid.Contains(i))
                        {
                            TableDataGrid.Remove(i);
                        }
                    }
                }
                SetButtons();
                // As in Delete, a member button gets its Total rebuilt from the remaining
                // non-zero-sequence rows. Otherwise, when no employee is set, the table button is
                // refreshed; for an employee no refresh runs here.
                if (mPosTableMemberButton != null)
                {
                    decimal total = 0;
                    foreach (Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow item in TableDataGrid)
                    {
                        if (item.sequence_no != 0)
                        {
                            total += item.amount;
                        }
                    }
                    mPosTableMemberButton.Total = total;
                    mPosTableMemberButton.RefreshItems();
                }
                else if (mEmployee == null)
                {
                    mPostablebutton.RefreshItems(null);
                }
                
                // Totals are refreshed once more after all rows are processed, and the main table
                // view is switched to its member id layout when present.
                CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
                if (CurrentMainViewModel.MainTableViewModel != null)
                {
                    CurrentMainViewModel.MainTableViewModel?.ShowTableMemberIdLayout();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Bill");
            }
        }

        private ICommand closeCommand;

        public ICommand CloseCommand
        {
            get
            {
                // Created once and reused. The true argument is passed to every command here, and
                // the parameter is the view that Close expects.
                return closeCommand ?? (closeCommand = new Customs.CommandHandler(param => this.Close(param), true));
            }
        }

        private ICommand deleteCommand;

        public ICommand DeletCommand
        {
            get
            {
                // Ignores the command parameter and acts on SelectedItems.
                return deleteCommand ?? (deleteCommand = new Customs.CommandHandler(param => this.Delete(), true));
            }
        }

        private ICommand billCommand;

        public ICommand BillCommand
        {
            get
            {
                // Ignores the command parameter; billing works entirely from SelectedItems.
                return billCommand ?? (billCommand = new Customs.CommandHandler(param => this.Bill(), true));
            }
        }

        #endregion
    }
}
