/*
 * Loads the club's stock lines into a bindable list and lets the user adjust one selected item's
 * stock through a modal popup. The constructor fills the list once through SetStocksData, which
 * also switches between the data grid and a not-found message. Selecting a row makes the main view
 * model's change-stock button visible. ChangeStock reads the item's current stock and opens
 * AddStockUserControl in a dialog. When that dialog closes with OK, it writes the new value with
 * history and asks the main view model to redesign the group tab. Exceptions in each public method
 * go to HandleGeneralError instead of propagating.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel.Tables
{
    public class StockViewModel : BaseViewModel
    {
        private List<StockLineModel> _stockdata;
        private int _SelectedIndex;
        private StockLineModel _SelectedItem;
        private Visibility _DataGridVisibility;
        private Visibility _DataNotFoundMessageVisibility;
        private ICommand closeCommand;

        public List<StockLineModel> stockdata
        {
            get => _stockdata;
            set
            {
                _stockdata = value;
                OnPropertyChanged(nameof(stockdata));
            }
        }
        public int SelectedIndex
        {
            get => _SelectedIndex;
            set
            {
                _SelectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }
        public StockLineModel SelectedItem
        {
            get => _SelectedItem;
            set
            {
                _SelectedItem = value;

                // A non-null selection shows the change-stock button. A null selection does not
                // hide it here, so the button keeps whatever visibility it had.
                if (value != null && CurrentMainViewModel != null)
                {
                    CurrentMainViewModel.ChangeStockButtonVisibility = Visibility.Visible;
                }

                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        public Visibility DataGridVisibility
        {
            get => _DataGridVisibility;
            set
            {
                _DataGridVisibility = value;
                OnPropertyChanged(nameof(DataGridVisibility));
            }
        }
        public Visibility DataNotFoundMessageVisibility
        {
            get => _DataNotFoundMessageVisibility;
            set
            {
                _DataNotFoundMessageVisibility = value;
                OnPropertyChanged(nameof(DataNotFoundMessageVisibility));
            }
        }
        public StockViewModel()
        {
            SetStocksData();
        }
        public void SetStocksData()
        {
            try
            {
                // A failed connection test returns before the list is replaced or the visibilities
                // are set. The previous data and visibility states stay as they were, and on first
                // construction stockdata stays null.
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                stockdata = new List<StockLineModel>();

                StockLines lstockList = new StockLines(ConnectedUser, Club.Id);

                if (lstockList != null)
                {
                    foreach (StockLine item in lstockList.List)
                    {
                        // Only lines whose OwnerId equals the current club are kept, even though
                        // StockLines is already built with Club.Id.
                        if (item.OwnerId == Club.Id)
                        {
                            StockLineModel line = new StockLineModel()
                            {
                                Id = item.ItemId,
                                PosItemName = item.PosItemName,
                                StockValue = item.StockValue ?? (int?)null,
                                MinStock = item.MinStock ?? (int?)null,
                                Cost = item.Cost
                            };
                            stockdata.Add(line);
                        }
                    }
                }

                // An empty list shows the not-found message and collapses the grid. A non-empty
                // list does the reverse.
                if (stockdata != null && stockdata.Count > 0)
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
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodBase.GetCurrentMethod()?.Name);
            }
        }
        public void SelectFirstRow()
        {
            try
            {
                // Unlike SelectLastRow, this makes no emptiness check before setting the index.
                SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodBase.GetCurrentMethod()?.Name);

            }
        }
        public void SelectLastRow()
        {
            try
            {
                if (stockdata != null && stockdata.Count > 0)
                {
                    // With 5 rows the index becomes 4. A null or empty list leaves SelectedIndex
                    // unchanged.
                    SelectedIndex = stockdata.Count - 1;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodBase.GetCurrentMethod()?.Name);
            }
        }
        public void ChangeStock()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                // Without a current employee nothing happens, since the history update below needs
                // CurrentEmployee.FullName.
                if (CurrentEmployee == null)
                {
                    return;
                }

                if (SelectedItem != null)
                {
                    int lItemId = SelectedItem.Id;
                    Drabezo.TorveNo.BusinessLayer.PosItem lPositem = ConnectedUser.PosItems.FindById(lItemId);

                    int? lOrgValue = null;
                    // With more than one active club, the stock is re-read for this club through
                    // RefreshStock. With one club, the item's own Stock is used, but only when
                    // HasStock is true.
                    if (ConnectedUser.Clubs.ActiveCount > 1)
                    {
                        lOrgValue = lPositem.RefreshStock(Club.Id);
                    }
                    else
                    {
                        if (lPositem.HasStock == true)
                        {
                            lOrgValue = lPositem.Stock;
                        }
                    }
                    // A missing stock value counts as zero. The item's Stock is set to that value
                    // before the item is handed to the popup.
                    if (lOrgValue == null)
                    {
                        lOrgValue = 0;
                    }

                    lPositem.Stock = (int)lOrgValue;

                    AddStockUserControl lStock = new AddStockUserControl(lPositem);
                    Window popup = CustomPopupWindow.Create(lStock, true);
                    lStock.Tag = popup;
                    // This handler changes nothing unless OK was pressed and StockAdded parses as
                    // an int. Text such as "abc" or an empty field leaves the stock untouched.
                    popup.Closed += (s, e) =>
                    {
                        if (lStock != null)
                        {
                            AddStockUserControlViewModel lAddstockViewModel = lStock.DataContext as AddStockUserControlViewModel;
                            if (lAddstockViewModel != null)
                            {
                                if (lAddstockViewModel.IsOkButtonPressed == true)
                                {
                                    if (int.TryParse(lAddstockViewModel.StockAdded, out int lStockAdded) == true)
                                    {
                                        // Stock type 1 subtracts the entered amount. For example,
                                        // an original value of 10 with 3 entered gives 10 + (-3) =
                                        // 7, while any other type gives 13.
                                        if (lAddstockViewModel.SelectedStockType == 1)
                                        {
                                            lStockAdded = lStockAdded * -1;
                                        }

                                        // The new total is based on lOrgValue captured before the
                                        // dialog opened, not on a value re-read after it closes.
                                        lPositem.UpdateStockWithHistory(CurrentEmployee.FullName, lOrgValue + lStockAdded, Club.Id, lPositem.MinimumStock);
                                        // Copies the item's resulting Stock back into the selected
                                        // row, so the grid shows it without reloading the list.
                                        SelectedItem.StockValue = lPositem.Stock;
                                        CurrentMainViewModel.SelectItemOnRefresh = false;
                                        CurrentMainViewModel.SelectItemIsOption = true;
                                        CurrentMainViewModel?.DesignGroupTabAsync();
                                    }
                                }
                            }
                        }
                    };
                    popup.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodBase.GetCurrentMethod()?.Name);
                // On an exception the blur overlay is also hidden, so it does not stay over the
                // window.
                BlurOverlayCache.Hide();
            }
        }
        public ICommand CloseCommand => closeCommand ??= new CommandHandler((param) =>
        {
            HidePopUp();
        }, true);
    }
}
