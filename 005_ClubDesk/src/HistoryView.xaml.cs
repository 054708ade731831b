using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public partial class HistoryView : UserControl, IReloadableScreen
    {
        private readonly HistoryViewModel _vm;

        public HistoryView()
        {
            InitializeComponent();
            _vm = new HistoryViewModel();
            DataContext = _vm;

            // Reloads each time the view becomes visible, not only once, so returning to the
            // screen shows current sales.
            IsVisibleChanged += (_, e) =>
            {
                if ((bool)e.NewValue) _vm.Load();
            };
        }

        // IReloadableScreen: laadt de geschiedenis opnieuw.
        public void Reload() => _vm.Load();

        /// <summary>TEGENBOEKEN — opent het CounterbookWindow voor de transactierij van de geklikte knop,
        /// herlaadt daarna de lijst en toont de uitkomst via MainWindow.Toast. Rijen zonder verkoopnummer worden genegeerd.</summary>
        private void Counterbook_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement fe) || !(fe.DataContext is TxnVm row))
                return;
            // Rows without a sale sequence number have nothing to reverse.
            if (row.PosSequenceId <= 0)
                return;
            DebugLog.Ui($"TEGENBOEKEN rij seq {row.PosSequenceId} · {row.Items}", "History");

            var owner = Window.GetWindow(this) as MainWindow;
            CounterbookResult? result = CounterbookWindow.Open(owner, row.PosSequenceId);
            // Null means the window was closed without a reversal; then the list and cash total
            // are left alone.
            if (result == null) return;

            // Reload before the toast and cash refresh so the reversed sale shows up in the list.
            _vm.Load();
            // The owner can be null when the view is not hosted in MainWindow; the reload still
            // happens, only the toast and header refresh are skipped.
            owner?.Toast(CounterbookWindow.Describe(result));
            owner?.RefreshCashHeader();
        }
    }
}
