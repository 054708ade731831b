/*
 * Code-behind for the main tables screen, which has three exclusive views (customers, employees
 * and bar layout), each chosen by a toggle button and shown in its own grid. Toggle clicks hide
 * every grid and then show one, calling the matching load method on
 * CurrentMainViewModel.MainTableViewModel. Clicks on table buttons, customer buttons and employee
 * cards either go to MainTableViewModel or open a ChooseTableOptionsFormUserControl in a
 * CustomPopupWindow. The bar canvas reports its size to the view model so the table layout can be
 * recomputed.
 */
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using Club_BarTender_Wpf.Models;

namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class MainTableUserControl : BaseUserControl
    {
       

        /// <summary>
        /// The screen starts on the customers view, with only its toggle checked and only its grid
        /// visible.
        /// </summary>
        public MainTableUserControl()
        {
            InitializeComponent();
            CustomersToggle.IsChecked = true;
            EmployeesToggle.IsChecked = false;
            BarToggle.IsChecked = false;
            CustomeToggleGrid.Visibility = Visibility.Visible;
            EmployeeToggleGrid.Visibility = Visibility.Collapsed;
            BarTooggleGrid.Visibility = Visibility.Collapsed;
           
        }

        /// <summary>
        /// Acts as a radio group. It clears all three toggles and grids and then re-checks the
        /// button that was clicked, so exactly one toggle stays checked, even when the user clicks
        /// the toggle that was already on.
        /// </summary>
        private void ToggleButton_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is ToggleButton clickedButton)
                {
                    CustomersToggle.IsChecked = false;
                    EmployeesToggle.IsChecked = false;
                    BarToggle.IsChecked = false;
                    CustomeToggleGrid.Visibility = Visibility.Collapsed;
                    EmployeeToggleGrid.Visibility = Visibility.Collapsed;
                    BarTooggleGrid.Visibility = Visibility.Collapsed;
                    clickedButton.IsChecked = true;


                    // With no main view model, the method returns after the reset, leaving the
                    // clicked toggle checked but all three grids collapsed.
                    if (CurrentMainViewModel == null)
                        return;

                    // The branch is chosen by comparing the clicked control's Name with nameof of
                    // each field. The XAML x:Name values must therefore stay equal to the field
                    // names.
                    if (clickedButton.Name == nameof(CustomersToggle))
                    {
                        CustomeToggleGrid.Visibility = Visibility.Visible;
                        CurrentMainViewModel.MainTableViewModel?.ShowTableMemberIdLayout();
                    }
                    else if (clickedButton.Name == nameof(EmployeesToggle))
                    {
                        EmployeeToggleGrid.Visibility = Visibility.Visible;
                        CurrentMainViewModel.MainTableViewModel?.setEmployees();
                    }
                    else if (clickedButton.Name == nameof(BarToggle))
                    {
                        BarTooggleGrid.Visibility = Visibility.Visible;
                        CurrentMainViewModel.MainTableViewModel?.ShowTableLayout();
                    }
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ToggleButton_Clicked));
            }
        }


        /// <summary>
        /// Styles a toggle by its state: #707070 when checked and #2D2D2D otherwise. The font
        /// weight is Medium in both cases.
        /// </summary>
        private void CustomersToggle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is ToggleButton toggleButton)
                {
                    if (toggleButton.IsChecked.Value)
                    {
                        toggleButton.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#707070"));
                        toggleButton.FontWeight = FontWeights.Medium;
                    }
                    else
                    {
                        toggleButton.Background = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#2D2D2D"));
                        toggleButton.FontWeight = FontWeights.Medium;
                    }
                }


            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(CustomersToggle_Checked));
            }
        }


        /// <summary>
        /// Mouse handler for an employee card. The Border's DataContext must be a
        /// CustomEmployeeModel, and its EmpId is resolved through ConnectedUser.Employees. If no
        /// employee is found, nothing opens.
        /// </summary>
        private void OpenPopup_Border(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (sender is Border border)
                {
                    CustomEmployeeModel? aPosTableItem = border.DataContext as CustomEmployeeModel;
                    if (aPosTableItem != null)
                    {
                        Employee? employee = ConnectedUser.Employees.FindById(aPosTableItem.EmpId);
                        if (employee == null)
                            return;

                        ChooseTableOptionsFormUserControl aControl = new ChooseTableOptionsFormUserControl(employee);
                        var aWindow = CustomPopupWindow.Create(aControl, true);
                        // Tag holds the hosting popup window so the control can reach and close
                        // its own window later, the same pattern UpdateMemberProfileForm uses.
                        aControl.Tag = aWindow; //Set the currect window tag
                        aWindow.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(OpenPopup_Border));
            }
        }

        /// <summary>
        /// Forwards a table button click to MainTableViewModel.BtnTable_Click. It does this only
        /// when this control's DataContext is that view model and the button is bound to a
        /// PosTableItem; otherwise the click is ignored.
        /// </summary>
        private void btntable_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext is MainTableViewModel viewModel)
                {
                    if (sender is Button button)
                    {
                        if (button.DataContext is PosTableItem posTableItem)
                        {
                            viewModel.BtnTable_Click(posTableItem);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btntable_Click));
            }
        }

        /// <summary>
        /// Opens the table options popup for a customer member button. The MainTableViewModel check
        /// only gates the action, because the popup receives the PosTableMemberButton directly.
        /// </summary>
        private void CustomerTemplate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataContext is MainTableViewModel viewModel)
                {
                    if (sender is Button button)
                    {
                        if (button.DataContext is PosTableMemberButton memberPosButton)
                        {
                            ChooseTableOptionsFormUserControl aControl = new ChooseTableOptionsFormUserControl(memberPosButton);
                            var aWindow = CustomPopupWindow.Create(aControl, true);
                            aControl.Tag = aWindow; //Set the currect window tag
                            aWindow.Show();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(CustomerTemplate_Click));
            }
        }


        /// <summary>
        /// Pushes the canvas's new size into MainTableViewModel and then asks it to recompute the
        /// room layout. The width and height are truncated to int, so 812.7 by 455.2 is stored as
        /// 812 by 455.
        /// </summary>
        private void BarLayoutCanva_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (CurrentMainViewModel != null)
                {
                    CurrentMainViewModel.MainTableViewModel.BarLayoutWidth = (int)e.NewSize.Width;
                    CurrentMainViewModel.MainTableViewModel.BarLayoutHeight = (int)e.NewSize.Height;
                    CurrentMainViewModel.MainTableViewModel.PosRoom_SizeChanged();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(BarLayoutCanva_SizeChanged));
            }
        }
    }
}
