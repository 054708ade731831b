/*
 * Collects a positive amount and an optional note for putting money into the drawer or taking it
 * out. The mode only sets the captions and the log line; the amount is positive in both modes. The
 * caller reads Amount and Note after a true DialogResult.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_Desk
{
    // Deposits money in the drawer (cash in) or withdraws it (cash out), with an optional note.
    public partial class CashWindow : Window
    {
        /// <summary>
        /// Changes only the captions and the log text, never the sign of Amount.
        /// </summary>
        private readonly bool _cashIn;

        public CashWindow(bool cashIn)
        {
            InitializeComponent();
            _cashIn = cashIn;
            lblTitle.Text = cashIn ? "Geld in" : "Geld uit · opname";
            icoTitle.Text = cashIn ? "\uEB86" : "\uF038";
            btnActionText.Text = cashIn ? "Toevoegen" : "Opnemen";
            onScreenKeyboard.AttachTo(new[] { txtAmount, txtNote });   // touch terminal
            Loaded += (s, e) => { txtAmount.Focus(); txtAmount.SelectAll(); };
        }

        // Decimal digits and separators only.
        private void Amount_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only a single typed character can pass, so any composition longer than one character
            // is rejected.
            e.Handled = !Regex.IsMatch(e.Text, @"^[0-9.,]$");
        }

        private void Note_TextChanged(object sender, TextChangedEventArgs e)
        {
            phNote.Visibility = string.IsNullOrEmpty(txtNote.Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        public decimal Amount { get; private set; }
        public string Note { get; private set; }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("cashIn " + _cashIn + " · " + txtAmount.Text);
            decimal m;
            // Commas become dots before an invariant-culture parse, so "12,50" reads as 12.50.
            // Text that fails to parse, or is zero or less, refocuses the box and keeps the dialog
            // open.
            if (!decimal.TryParse((txtAmount.Text ?? string.Empty).Replace(',', '.').Trim(),
                    System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out m) || m <= 0m)
            {
                txtAmount.Focus(); txtAmount.SelectAll();
                return;
            }
            Amount = m;
            // Note is never null after a save; a blank note becomes an empty string.
            Note = (txtNote.Text ?? string.Empty).Trim();
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }
    }
}
