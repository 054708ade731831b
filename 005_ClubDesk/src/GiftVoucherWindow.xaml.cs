/*
 * Lets the user pick a gift voucher amount, either from four preset chips or from a numeric
 * keypad. It then collects an optional personal message. The working amount lives in _amount,
 * which both pickers overwrite and which also drives whether the add button is enabled. Only
 * Add_Click copies it, with the trimmed message, into the public results and closes the dialog
 * with success.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    /// <summary>
    /// Cadeaubon aanmaken: een vast bedrag of een eigen bedrag via het toetsenblok,
    /// met een optionele persoonlijke boodschap.
    /// </summary>
    public partial class GiftVoucherWindow : Window
    {
        /// <summary>
        /// Working selection; Amount and PersonalMsg are only filled from it when the user
        /// confirms.
        /// </summary>
        private decimal _amount;

        public GiftVoucherWindow()
        {
            InitializeComponent();
            UpdateAdd();
        }

        /// <summary>Gekozen waarde; alleen geldig na Aanmaken.</summary>
        public decimal Amount { get; private set; }

        /// <summary>Optionele persoonlijke boodschap; alleen geldig na Aanmaken.</summary>
        public string PersonalMsg { get; private set; } = string.Empty;

        /// <summary>
        /// Builds a fresh array on each access; used to set the selection marker on one chip and
        /// clear it on the others.
        /// </summary>
        private System.Windows.Controls.Button[] Chips => new[] { chip10, chip25, chip50, chip100 };

        private void Quick_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is Button b))
            {
                return;
            }
            // Takes the amount from the chip's caption by keeping only its digits, e.g. "€ 25"
            // becomes "25" and then 25. A caption without digits gives an empty string, TryParse
            // fails and the click is ignored.
            if (!decimal.TryParse(new string((b.Content?.ToString() ?? string.Empty).Where(char.IsDigit).ToArray()), out var v))
            {
                return;
            }
            _amount = v;
            foreach (var c in Chips)
            {
                c.Tag = ReferenceEquals(c, b) ? "True" : null;
            }
            // A preset choice replaces any earlier custom amount, so the custom label returns to
            // its placeholder in the dimmed colour.
            lblCustom.Text = T.Get("lblCustomAmount") + " " + Currency.Symbol;
            lblCustom.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            UpdateAdd();
        }

        private void Custom_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(Currency.Fmt(_amount));
            var pad = new NumPadWindow("Cadeaubon · bedrag", NumPadMode.Amount, _amount) { Owner = this };
            if (pad.ShowDialog() != true)
            {
                return;
            }
            // Negative keypad values are clamped to zero, which keeps the add button disabled.
            _amount = pad.Value < 0 ? 0m : pad.Value;
            // A custom amount deselects every preset chip.
            foreach (var c in Chips)
            {
                c.Tag = null;
            }
            // A zero result shows the placeholder again rather than a formatted zero amount.
            if (_amount > 0m)
            {
                lblCustom.Text = Currency.Fmt(_amount);
                lblCustom.SetResourceReference(TextBlock.ForegroundProperty, "Text");
            }
            else
            {
                lblCustom.Text = T.Get("lblCustomAmount") + " " + Currency.Symbol;
                lblCustom.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            }
            UpdateAdd();
        }

        private void UpdateAdd()
        {
            btnAdd.IsEnabled = _amount > 0m;
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(Currency.Fmt(_amount));
            // Repeats the enabled check so a zero amount can never be returned.
            if (_amount <= 0m)
            {
                return;
            }
            Amount = _amount;
            // A null text box value is treated as empty before trimming.
            PersonalMsg = (txtMsg.Text ?? string.Empty).Trim();
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
