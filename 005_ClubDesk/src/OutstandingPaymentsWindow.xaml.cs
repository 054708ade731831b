/*
 * Lists unpaid items and lets the user send each one, or all remaining ones, to the cashier
 * through a callback the caller supplies. Each row's Settled flag stops the same item from being
 * sent twice. Once the flag becomes true, NotSettled and SettleLabel refresh through change
 * notifications so the row's button can change state. SettleAll sends every row not yet settled
 * and then closes the window.
 */
using Club_Desk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    /// <summary>Jedan neplaćeni stavak u popisu dugovanja.</summary>
    public class OutstandingRow : ObservableObject
    {
        private bool _settled;
        public string Title { get; set; }
        public string DueFmt { get; set; }
        public string AmountFmt { get; set; }
        public decimal Amount { get; set; }
        public object Tag { get; set; }
        public bool Settled
        {
            get { return _settled; }
            // The dependent notifications fire only when Set reports a real change, because
            // NotSettled and SettleLabel are computed from _settled.
            set { if (Set(ref _settled, value, "Settled")) { OnPropertyChanged("NotSettled"); OnPropertyChanged("SettleLabel"); } }
        }
        public bool NotSettled { get { return !_settled; } }
        /// <summary>Labela gumba: "na blagajnu" ili "dodano".</summary>
        public string SettleLabel { get { return T.Get(_settled ? "lblAdded" : "lbltocashier"); } }
    }

    /// <summary>Modal s neplaćenim stavcima; svaki se može prebaciti na blagajnu.</summary>
    public partial class OutstandingPaymentsWindow : Window
    {
        private readonly List<OutstandingRow> _rows;
        /// <summary>
        /// Receives the row's Tag and Amount; if null, rows are still marked settled but nothing is
        /// invoked.
        /// </summary>
        private readonly Action<object, decimal> _onSettle;

        public OutstandingPaymentsWindow(string totalFmt, List<OutstandingRow> rows, Action<object, decimal> onSettle)
        {
            InitializeComponent();
            _rows = rows ?? new List<OutstandingRow>();
            _onSettle = onSettle;
            lblSubtitle.Text = T.Get("msgUnpaidSubsAndCosts", totalFmt);
            list.ItemsSource = _rows;
            // When rows exist, the empty label keeps its XAML visibility.
            if (_rows.Count == 0) lblEmpty.Visibility = Visibility.Visible;
        }

        /// <summary>Prebacuje jedan stavak na blagajnu i označava ga dodanim.</summary>
        private void Settle_Click(object sender, RoutedEventArgs e)
        {
            var row = (sender as FrameworkElement)?.DataContext as OutstandingRow;
            DebugLog.Method($"{row?.Title} · {Currency.Fmt(row?.Amount ?? 0m)}");
            // Settled rows return here, so repeated clicks invoke the callback at most once per
            // row.
            if (row == null || row.Settled) return;
            _onSettle?.Invoke(row.Tag, row.Amount);
            // Set after the callback, so if the callback throws, the row stays unsettled.
            row.Settled = true;
        }

        private void SettleAll_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("rows " + _rows.Count);
            foreach (OutstandingRow r in _rows)
            {
                if (r.Settled) continue;
                _onSettle?.Invoke(r.Tag, r.Amount);
                r.Settled = true;
            }
            Close();
        }

        private void Close_Click(object sender, RoutedEventArgs e) { Close(); }
    }
}
