/*
 * Code-behind for a form that edits the items on a table, opened from a table item, a member
 * button or an employee. Each constructor sets the matching view model as the DataContext. The two
 * selection handlers, one for the DataGrid and one for the ListView, copy the control's current
 * selection into the view model's SelectedItems so that later commands act on exactly those rows.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class EditTableItemsFormUserControl : BaseUserControl
    {
        public EditTableItemsFormUserControl(PosTableItem aPostablebutton)
        {
            InitializeComponent();

            DataContext = new EditTableItemsFormUserControlViewModel(aPostablebutton);
        }

        public EditTableItemsFormUserControl(PosTableMemberButton posTableMemberButton)
        {
            InitializeComponent();

            DataContext = new EditTableItemsFormUserControlViewModel(posTableMemberButton);
        }

        public EditTableItemsFormUserControl(Employee employee)
        {
            InitializeComponent();

            DataContext = new EditTableItemsFormUserControlViewModel(employee);
        }

        /// <summary>
        /// Typed view of the DataContext. It yields null when the DataContext is not an
        /// EditTableItemsFormUserControlViewModel, and the handlers check for that and return
        /// early.
        /// </summary>
        private EditTableItemsFormUserControlViewModel? viewModel
        {
            get
            {
                return DataContext as EditTableItemsFormUserControlViewModel;
            }
        }

        /// <summary>
        /// Runs on each DataGrid selection change. It refreshes the view model's buttons and then
        /// rebuilds SelectedItems from the grid's SelectedItems, so the list matches the grid after
        /// every click, including deselection.
        /// </summary>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (viewModel == null)
                    return;

                if (sender is DataGrid dataGrid)
                {
                    viewModel.SetButtons();

                    // Access the selected items
                    var selectedItems = dataGrid.SelectedItems;
                    // A fresh collection is assigned on each change instead of appending to the
                    // old one. If the selection is emptied, SelectedItems becomes an empty
                    // collection rather than null.
                    viewModel.SelectedItems = new ObservableCollection<STPOSTABLEITEMRow>();
                    foreach (var item in selectedItems)
                    {
                        // Only STPOSTABLEITEMRow entries are copied. Any other object in the
                        // selection, such as a placeholder row, is skipped.
                        if (item is STPOSTABLEITEMRow posTableItem)
                        {
                            viewModel.SelectedItems.Add(posTableItem);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DataGrid_SelectionChanged));
            }
        }

        /// <summary>
        /// ListView counterpart of DataGrid_SelectionChanged with the same steps. Whichever control
        /// raised the event replaces SelectedItems wholesale.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (viewModel == null)
                    return;

                if (sender is ListView listView)
                {
                    viewModel.SetButtons();

                    // Access the selected items
                    var selectedItems = listView.SelectedItems;
                    viewModel.SelectedItems = new ObservableCollection<STPOSTABLEITEMRow>();
                    foreach (var item in selectedItems)
                    {
                        if (item is STPOSTABLEITEMRow posTableItem)
                        {
                            viewModel.SelectedItems.Add(posTableItem);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ListView_SelectionChanged));
            }
        }


    }
}
