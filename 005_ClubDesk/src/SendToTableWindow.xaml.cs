/*
 * Modal picker that shows an order summary and a set of table chips, and hands back the chosen
 * table through Selected when it closes with DialogResult true.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    /// <summary>Kies één tafel om de bestelling naar te sturen.</summary>
    public partial class SendToTableWindow : Window
    {
        readonly List<SendTableVm> _tables;

        public SendTableVm Selected { get; private set; }

        public SendToTableWindow(string summary, List<SendTableVm> tables)
        {
            InitializeComponent();
            // A null list is treated as empty, which shows the empty-state label.
            _tables = tables ?? new List<SendTableVm>();
            lblSummary.Text = summary;
            icTables.ItemsSource = _tables;
            if (_tables.Count == 0) lblEmpty.Visibility = Visibility.Visible;
        }

        void Chip_Click(object sender, RoutedEventArgs e)
        {
            var t = (sender as FrameworkElement)?.Tag as SendTableVm;
            DebugLog.Method($"table {t?.Label}");
            if (t == null) return;
            // Each chip's Tag holds its table; only the clicked one stays IsSelected, and Send
            // becomes usable once something is picked.
            foreach (var x in _tables) x.IsSelected = ReferenceEquals(x, t);
            Selected = t;
            btnSend.IsEnabled = true;
        }

        void Send_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"table {Selected?.Label}");
            // Without a selection the click does nothing and the window stays open.
            if (Selected != null) DialogResult = true;
        }

        void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
