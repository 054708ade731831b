/*
 * Shows bar stock through a StockViewModel that reloads every time the view becomes visible or
 * Reload is called. Editing a row opens StockEditWindow and saves the counted stock, the received
 * amount and the new minimum through the view model. The quick button marks a row 86, and both
 * success and failure messages are shown as toasts.
 */
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    /// <summary>Barstock: vergelijken → tellen en op 86 zetten.</summary>
    public partial class StockView : UserControl, IReloadableScreen
    {
        public StockView()
        {
            InitializeComponent();
            StockViewModel vm = new StockViewModel();
            // Saved and Failed may be raised off the UI thread, so toasts go through
            // Dispatcher.Invoke to the hosting MainWindow.
            vm.Saved += m => Dispatcher.Invoke(() => (Window.GetWindow(this) as MainWindow)?.Toast(m));
            vm.Failed += m => Dispatcher.Invoke(() => (Window.GetWindow(this) as MainWindow)?.Toast(m));
            DataContext = vm;
            IsVisibleChanged += (_, e) => { if ((bool)e.NewValue) vm.Load(); };
        }

        /// <summary>
        /// Read from DataContext, so it is null if the context is replaced by anything other than a
        /// StockViewModel.
        /// </summary>
        private StockViewModel? Vm => DataContext as StockViewModel;

        /// <summary>Barstock opnieuw ophalen.</summary>
        public void Reload() => Vm?.Load();

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            // The row comes from the Tag of the clicked element.
            StockRowVm? row = (sender as FrameworkElement)?.Tag as StockRowVm;
            DebugLog.Method("item " + row?.Name + " · stock " + (row?.Stock.ToString() ?? "-"), "Edit_Click");
            StockViewModel? vm = Vm;
            if (row == null || vm == null) return;
            StockEditWindow dialog = new StockEditWindow(row.Name, row.Stock, row.Min)
            {
                Owner = Window.GetWindow(this)
            };
            // Values are only saved when the dialog is confirmed.
            if (dialog.ShowDialog() == true) vm.SaveStockEdit(row, dialog.CountedStock, dialog.Received, dialog.NewMin);
        }

        private void Quick86_Click(object sender, RoutedEventArgs e)
        {
            StockRowVm? row = (sender as FrameworkElement)?.Tag as StockRowVm;
            DebugLog.Method("item " + row?.Name, "Quick86_Click");
            // Does nothing when the clicked element carries no stock row.
            if (row != null) Vm?.Mark86(row);
        }
    }
}
