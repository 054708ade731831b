/*
 * Hosts a COM port form: the constructor creates the view model from the two serial port flags and
 * closes the Window held in Tag when the view model raises RequestClose. A click on a list item
 * that is already selected clears the selection, so a second click deselects it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Club_BarTender_Wpf.ViewsModel;

namespace Club_BarTender_Wpf.Views
{
    public partial class ConnectedComPortFormUserControl : BaseUserControl
    {
        private ConnectedComPortFormUserControlViewModel dataContext = null;

        public ConnectedComPortFormUserControl(bool aSerialPort = false, bool aSerialPortDrawer = false)
        {
            InitializeComponent();
            this.DataContext = dataContext = new ConnectedComPortFormUserControlViewModel(aSerialPort, aSerialPortDrawer);

            dataContext.RequestClose += DataContext_RequestClose; 
        }

        private void DataContext_RequestClose()
        {
            // A Tag that is null or not a Window makes the close a no-op.
            Window window = this.Tag as Window;
            window?.Close();
        }

        private void PrinterList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ListView list = sender as ListView;
                // Finds the ListViewItem that contains the clicked element; it is null when the
                // click lands outside any item.
                var item = ItemsControl.ContainerFromElement(list, e.OriginalSource as DependencyObject) as ListViewItem;

                if (item != null && item.IsSelected)
                {
                    list.SelectedItem = null;
                    // Marking the event handled stops the ListView from selecting the item again
                    // on the same click.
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
