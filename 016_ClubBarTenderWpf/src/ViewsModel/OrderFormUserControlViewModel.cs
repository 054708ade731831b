/*
 * Shows an order's items in a grid with their summed total, or a not-found message when there are
 * no items. The constructor copies the items and computes Amount once. The commands jump the
 * selection to the first or last row, print the order through the main view model, or hide the
 * popup.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class OrderFormUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// The order passed to the constructor, kept for printing.
        /// </summary>
        private Order mOrder;
        #region Public properties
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
        /// Starts as an empty collection, so a null order leaves it empty and the not-found message
        /// is shown.
        /// </summary>
        private ObservableCollection<OrderItem> _OrderData = new ObservableCollection<OrderItem>();
        public ObservableCollection<OrderItem> OrderData
        {
            get { return _OrderData; }
            set
            {
                _OrderData = value;
                OnPropertyChanged("OrderData");
            }
        }

        /// <summary>
        /// Bound grid selection. Up and Down set it to the first or last row rather than moving one
        /// step.
        /// </summary>
        private int _SelectedIndex;
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set
            {
                _SelectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }
        private string _Amount;
        public string Amount
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                OnPropertyChanged("Amount");
            }
        }
        #endregion
        public OrderFormUserControlViewModel(Order order)
        {
            try
            {
                this.mOrder = order;
                if (mOrder != null)
                {
                    // Items are copied into a new collection, so later changes to the order's item
                    // list do not reach the grid.
                    OrderData = new ObservableCollection<OrderItem>(mOrder.Items);
                    // The line totals are summed and formatted by RoundMoneyCurrency; for items of
                    // 2.50 and 3.00 it receives 5.50.
                    var vAmount = OrderData.Sum(x => x.TotalAmount);
                    Amount = ConnectedUser.RoundMoneyCurrency(vAmount);
                }
                // Exactly one of the grid and the not-found message is visible. An exception
                // earlier in the constructor skips this step, leaving both at the enum default,
                // Visible.
                if (OrderData != null && OrderData.Count > 0)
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
                HandleGeneralError(ex, ".ctor");
            }
        }
        #region Command objects
        private System.Windows.Input.ICommand upButtonCommand;
        public System.Windows.Input.ICommand UpButtonCommand
        {
            get
            {
                return upButtonCommand ?? (upButtonCommand = new Club_BarTender_Wpf.Customs.CommandHandler(param =>
                {
                    // Nothing happens on an empty list, where index 0 does not exist.
                    if (OrderData != null && OrderData.Count > 0)
                    {
                        SelectedIndex = 0;
                    }
                }, true));
            }
        }

        private System.Windows.Input.ICommand downButtonCommand;
        public System.Windows.Input.ICommand DownButtonCommand
        {
            get
            {
                return downButtonCommand ?? (downButtonCommand = new Club_BarTender_Wpf.Customs.CommandHandler(param =>
                {
                    // An empty list is skipped, where Count - 1 would give -1.
                    if (OrderData != null && OrderData.Count > 0)
                    {
                        SelectedIndex = OrderData.Count - 1;
                    }
                }, true));
            }
        }

        private System.Windows.Input.ICommand printButtonCommand;
        public System.Windows.Input.ICommand PrintButtonCommand
        {
            get
            {
                return printButtonCommand ?? (printButtonCommand = new Club_BarTender_Wpf.Customs.CommandHandler(param =>
                {
                    // Skipped when there is no main view model. The stored order is passed on as
                    // it is, even when it is null.
                    CurrentMainViewModel?.PrintOrder(mOrder);
                }, true));
            }
        }

        private System.Windows.Input.ICommand okButtonCommand;
        public System.Windows.Input.ICommand OkButtonCommand
        {
            get
            {
                return okButtonCommand ?? (okButtonCommand = new Club_BarTender_Wpf.Customs.CommandHandler(param =>
                {
                    // OK makes no change to the order; it only calls HidePopUp.
                    HidePopUp();
                }, true));
            }
        }
        #endregion
    }
}
