/*
 * Asks how much to add to a member's balance, via chips whose Tag holds the amount or via the
 * numeric keypad. The running total is previewed as current balance plus chosen amount. Both
 * inputs write _amount and then call UpdateUi, which refreshes the amount, the new balance preview
 * and the enabled state of the add button. Confirming copies _amount into Amount and closes the
 * dialog with success.
 */
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    /// <summary>
    /// Oplaaddialoog voor een saldo, naar het voorbeeld van <see cref="GiftVoucherWindow"/>
    /// (zelfde chips/toetsenblok-patroon via <see cref="NumPadWindow"/>).
    /// </summary>
    public partial class TopUpWindow : Window
    {
        private readonly decimal _currentBalance;
        private decimal _amount;

        /// <summary>
        /// Parameterless form fills in a sample member and balance of 24.50.
        /// </summary>
        public TopUpWindow()
            : this("Demo Lid", 24.50m)
        {
        }

        public TopUpWindow(string memberName, decimal currentBalance)
        {
            InitializeComponent();
            _currentBalance = currentBalance;
            // A blank name falls back to "Lid"; the current balance is shown once here because it
            // never changes.
            lblMember.Text = (string.IsNullOrWhiteSpace(memberName) ? "Lid" : memberName) + " · huidig saldo " + Currency.Fmt(currentBalance);
            UpdateUi();
        }

        /// <summary>Gekozen oplaadbedrag; alleen geldig na Oplaadknop.</summary>
        public decimal Amount { get; private set; }

        private void Quick_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("tag " + ((sender as FrameworkElement)?.Tag as string));
            // Chips without a string Tag, or with one that does not parse as a decimal in the
            // current culture, are ignored.
            if ((sender as FrameworkElement)?.Tag is string tag
                && decimal.TryParse(tag, out var v))
            {
                _amount = v;
                UpdateUi();
            }
        }

        private void EditAmount_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(Currency.Fmt(_amount));
            var pad = new NumPadWindow("Bedrag opladen", NumPadMode.Amount, _amount) { Owner = this };
            if (pad.ShowDialog() == true)
            {
                // Cancelling the keypad keeps the previous amount; negative results are clamped to
                // zero.
                _amount = pad.Value < 0 ? 0m : pad.Value;
                UpdateUi();
            }
        }

        private void UpdateUi()
        {
            lblAmount.Text = Currency.Fmt(_amount);
            lblAmount.SetResourceReference(TextBlock.ForegroundProperty,
                _amount > 0 ? "Text" : "Text3");
            // Preview only, e.g. current 24.50 plus 10 shows 34.50; the balance itself is not
            // changed here.
            lblNewBalance.Text = Currency.Fmt(_currentBalance + _amount);
            btnAdd.IsEnabled = _amount > 0m;
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(Currency.Fmt(_amount));
            // Guard matching the enabled check, so Amount is never set to zero or less.
            if (_amount <= 0m)
            {
                return;
            }
            Amount = _amount;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
