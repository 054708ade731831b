/*
 * Code-behind for a table orders view with two tabs, switched by a pair of toggle buttons. Each
 * toggle shows its own grid and sets the view model's SelectedTab, 1 for today and 2 for orders.
 * The constructor opens on tab 1. An order button whose Tag holds an order id opens that order's
 * form in a popup titled with the table description. A flyout holds employee and payment lists
 * whose visibility follows two more toggles, and closing the flyout clears both toggles. Every
 * handler sends its exceptions to HandleGeneralError.
 */
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;


namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class TableOrderUserControl : BaseUserControl
    {
        public TableOrderUserControl()
        {
            InitializeComponent();
            DataContext = new TableOrderViewmodel();
            // This start state must match the TodayToogle branch of Tooglebutton_clicked, so the
            // visible grid and SelectedTab agree from the start.
            TodayToogle.IsChecked = true;
            OrdersToggle.IsChecked = false;
            TodayToggleGrid.Visibility = Visibility.Visible;
            OrderToggleGrid.Visibility = Visibility.Collapsed;
            viewModel.SelectedTab = 1;
        }

        private TableOrderViewmodel viewModel => DataContext as TableOrderViewmodel;
        private void TodayDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The bounds check skips the -1 index a DataGrid reports when its selection is
                // cleared, so ScrollIntoView is only called for a real row.
                if (sender is DataGrid dt && dt.SelectedIndex >= 0 && dt.SelectedIndex < dt.Items.Count)
                {
                    dt.ScrollIntoView(dt.Items[dt.SelectedIndex]);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TodayDataGrid_SelectionChanged));
            }
        }
       
        /// <summary>
        /// Works as a radio pair: both toggles are cleared and both grids collapsed, then the
        /// clicked toggle is checked again. Clicking the active toggle therefore leaves it checked.
        /// The toggles are matched by Name, so a toggle with any other name only ends up checked,
        /// with both grids hidden.
        /// </summary>
        private void Tooglebutton_clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (viewModel == null) return;
                if (sender is ToggleButton t)
                {
                    TodayToogle.IsChecked = false;
                    OrdersToggle.IsChecked = false;
                    OrderToggleGrid.Visibility = Visibility.Collapsed;
                    TodayToggleGrid.Visibility = Visibility.Collapsed;
                    t.IsChecked = true;
                    if (t.Name == TodayToogle.Name)
                    {
                        TodayToggleGrid.Visibility = Visibility.Visible;
                        viewModel.SelectedTab = 1;
                    }
                    else if (t.Name == OrdersToggle.Name)
                    {
                        OrderToggleGrid.Visibility = Visibility.Visible;
                        viewModel.SelectedTab = 2;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(Tooglebutton_clicked));
            }
        }
        private void btnOrder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The Tag is converted to a string and parsed, so a Tag of 17 loads order 17. A
                // null or non-numeric Tag is ignored and nothing opens.
                if (sender is Button b && b.Tag != null && int.TryParse(Convert.ToString(b.Tag), out var orderId))
                {
                    var order = new Order(ConnectedUser, orderId);
                    var art = new OrderFormUserControl(order);

                    // The title is the translated "lbltable" label, then ": ", then the table's
                    // description. It reads order.TableId.Value, so an order without a TableId
                    // ends in HandleGeneralError instead of a popup.
                    CurrentMainViewModel.ShowPopUp(Translate("lbltable") + ": " + ConnectedUser.PosTables.FindById(order.TableId.Value).Description
                       , art, true, true, null);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btnOrder_Click));

            }
        }

        private void EmployeeToggle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is ToggleButton t)
                {
                    // Visibility follows the toggle's current state, so one handler can serve both
                    // checking and unchecking.
                    listBoxEmployee.Visibility = t.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(EmployeeToggle_Checked));
            }
        }

        private void PaymentToggle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is ToggleButton t)
                {
                    listBoxPayment.Visibility = t.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(PaymentToggle_Checked));
            }
        }

        private void FlyoutPopup_Closed(object sender, EventArgs e)
        {
            try
            {
                // Clearing both toggles means the flyout starts with both toggles unchecked the
                // next time it opens.
                EmployeeToggle.IsChecked = false;
                PaymentToggle.IsChecked = false;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(FlyoutPopup_Closed));
            }
        }
    }
}
