using System;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
namespace Club_Desk
{
    // Simple stock count dialog: a big editable count, a "received" delivery (added or taken away),
    // optional minimum.
    public partial class StockEditWindow : Window
    {
        /// <summary>
        /// Compared in Save_Click so a count left at its starting value reports as not counted
        /// rather than as an explicit recount.
        /// </summary>
        private readonly int _originalStock;
        public StockEditWindow(string name, int currentStock, int currentMin)
        {
            InitializeComponent();
            _originalStock = currentStock;
            lblName.Text = name;
            txtStock.Text = currentStock.ToString();
            txtReceived.Text = "0";
            txtMin.Text = currentMin.ToString();
            // Fills the preview before the window shows; the TextChanged events fired by the
            // assignments above may come before all named elements exist.
            UpdateResult();
            // Focus goes to the delivery box on load, the field most often changed; SelectAll lets
            // the first keystroke replace the "0".
            Loaded += (s, e) => { txtReceived.Focus(); txtReceived.SelectAll(); };
        }

        // Value of the stock count box (0 when empty).
        private int Count
        {
            get { int v; return int.TryParse(txtStock.Text, out v) ? v : 0; }
            // Negative counts are clamped, so pressing minus at 0 leaves 0.
            set { txtStock.Text = (value < 0 ? 0 : value).ToString(); }
        }
        // Value of the delivery box (can be negative).
        private int ReceivedQty
        {
            get { int v; return int.TryParse(txtReceived.Text, out v) ? v : 0; }
            set { txtReceived.Text = value.ToString(); }
        }
        // Live preview of the new stock: count plus/minus delivery.
        private int Result { get { return Math.Max(0, Count + ReceivedQty); } }

        private void Minus_Click(object sender, RoutedEventArgs e) { Count -= 1; }
        private void Plus_Click(object sender, RoutedEventArgs e) { Count += 1; }
        private void ReceivedMinus_Click(object sender, RoutedEventArgs e) { ReceivedQty -= 1; }
        private void ReceivedPlus_Click(object sender, RoutedEventArgs e) { ReceivedQty += 1; }
        private void Qty_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) { UpdateResult(); }

        private void UpdateResult()
        {
            // TextChanged can fire during InitializeComponent before these fields are assigned, so
            // the update is skipped until they exist.
            if (lblResult == null || txtReceived == null) return;
            int recv = ReceivedQty;
            // Only shows the sum (and the operator) when a delivery was entered, so an untouched
            // count doesn't print a meaningless "x + 0 =" line.
            lblCalc.Text = recv == 0 ? string.Empty
                : Count + (recv > 0 ? " + " + recv : " − " + (-recv)) + " =";
            lblResult.Text = Result.ToString();
        }

        // Digits only keeps counts sane.
        private void Int_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !Regex.IsMatch(e.Text, @"^[0-9]$");
        }
        // Allow a leading minus for the delivery box (a removal).
        private void SignedInt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            System.Windows.Controls.TextBox tb = (System.Windows.Controls.TextBox)sender;
            // A minus is accepted only at the start of the text, and only if no minus is already
            // there, unless a selection would replace it.
            if (e.Text == "-") e.Handled = !(tb.CaretIndex == 0 && !(tb.Text.StartsWith("-") && tb.SelectionLength == 0));
            else e.Handled = !Regex.IsMatch(e.Text, @"^[0-9]$");
        }

        public int? CountedStock { get; private set; }   // null = not counted / unchanged
        public int Received { get; private set; }
        public int NewMin { get; private set; }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("stock " + Count + " · received " + ReceivedQty + " · min " + txtMin.Text);
            int m;
            // Unchanged counts return null so the caller can tell "not recounted" from "recounted
            // to the same number".
            CountedStock = (Count == _originalStock) ? (int?)null : Count;
            Received = ReceivedQty;
            // An empty or unparsable minimum is saved as 0.
            NewMin = int.TryParse(txtMin.Text, out m) ? m : 0;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }
    }
}
