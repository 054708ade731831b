/*
 * Hosts a printer selection form backed by ConnectedPrinterUserControlViewModel. The view model's
 * RequestClose event closes the Window stored in Tag. The handler is attached in the constructor
 * and removed on Unloaded. Clicking a list item that is already selected clears the selection
 * instead of keeping it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Club_BarTender_Wpf.ViewsModel;

namespace Club_BarTender_Wpf.Views
{
    public partial class ConnectedPrinterUserControl : BaseUserControl
    {
        private ConnectedPrinterUserControlViewModel dataContext = null;

        public ConnectedPrinterUserControl()
        {
            InitializeComponent();
            dataContext = new ConnectedPrinterUserControlViewModel();
            this.DataContext = dataContext;
            // Closing is left to the view model, which raises RequestClose; the control only turns
            // that into closing its host window.
            dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += ConnectedPrinterUserControl_Unloaded;
        }

        private void ConnectedPrinterUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleanup untuk memastikan events di-unsubscribe
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                }
                // Only the constructor attaches these handlers, so after unloading the instance no
                // longer reacts to RequestClose.
                this.Unloaded -= ConnectedPrinterUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ConnectedPrinterUserControl_Unloaded));
            }
        }

        private void DataContext_RequestClose()
        {
            try
            {
                if (this.Tag != null)
                {
                    // Tag is expected to hold the host Window; a null Tag or any other value
                    // leaves it open.
                    Window window = this.Tag as Window;
                    if (window != null)
                    {
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DataContext_RequestClose));
            }
        }

        private void PrinterList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListView list = sender as ListView;
                // Finds the ListViewItem containing the clicked element, or null when the click
                // falls outside every item.
                var item = ItemsControl.ContainerFromElement(list, e.OriginalSource as DependencyObject) as ListViewItem;

                if (item != null && item.IsSelected)
                {
                    // Setting SelectedItem to null and marking the event handled means a second
                    // click on a selected printer deselects it rather than reselecting it.
                    list.SelectedItem = null;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(PrinterList_PreviewMouseLeftButtonDown));
            }
        }
    }
}
