/*
 * Shows a modal touch-friendly dialog that asks for an amount, an optional note, a direction and a
 * reason, as configured by an AmountRequest. The amount is built digit by digit in a string plus a
 * separate sign flag. Every input path (on-screen keypad, quick-amount picks, physical keys) goes
 * through Type or SetAmount, then Render, which calls Refresh to update the preview, the confirm
 * label and its enabled state via IsValid. Ask is the only entry point; Ok_Click stores the
 * AmountResult before closing, so Ask returns it only on confirmation and null otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.Utilities.General;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    public partial class BarAmountWindow : Window
    {
        private readonly string _sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        private const double KbKeyWidth = 32;
        private const double KbKeyHeight = 40;
        private readonly AmountRequest _request;
        /// <summary>
        /// Unsigned text of the amount using the culture's decimal separator, at most two decimals;
        /// the sign lives in _negative.
        /// </summary>
        private string _typed = string.Empty;
        private bool _negative;
        /// <summary>
        /// Selected predefined reason; stays null when nothing is picked or when the "other reason"
        /// pick (_otherReason) is selected.
        /// </summary>
        private string _reason;
        private bool _otherReason;
        private AmountResult _result;

        private BarAmountWindow(AmountRequest aRequest)
        {
            InitializeComponent();

            _request = aRequest;
            lblTitle.Text = aRequest.Title ?? string.Empty;
            if (!string.IsNullOrEmpty(aRequest.Subtitle))
            {
                lblSubtitle.Text = aRequest.Subtitle;
                lblSubtitle.Visibility = Visibility.Visible;
            }
            amountPart.Visibility = aRequest.ShowAmount ? Visibility.Visible : Visibility.Collapsed;
            notePart.Visibility = aRequest.ShowNote ? Visibility.Visible : Visibility.Collapsed;
            btnSign.Visibility = aRequest.AllowNegative ? Visibility.Visible : Visibility.Collapsed;

            btnSep.Content = _sep;
            btnSep.IsEnabled = !aRequest.WholeNumber;
            if (aRequest.WholeNumber) btnSep.Content = string.Empty;

            string lCurrency = string.Empty;
            // Any exception while reading the user's currency is swallowed and leaves the currency
            // empty.
            try { lCurrency = (Application.Current as App)?.ConnectedUser?.Currency ?? string.Empty; } catch { }
            lblCurrency.Text = aRequest.WholeNumber ? string.Empty : BarCartLine.CurrencySign(lCurrency);
            lblCurrency.Visibility = aRequest.WholeNumber ? Visibility.Collapsed : Visibility.Visible;

            // start-amount staat al in het veld
            if (aRequest.Start.HasValue && aRequest.Start.Value != 0)
            {
                _negative = aRequest.Start.Value < 0;
                _typed = Math.Abs(aRequest.Start.Value).ToString(aRequest.WholeNumber ? "0" : "0.##", CultureInfo.CurrentCulture);
            }
            if (aRequest.AskDirection)
            {
                directionPart.Visibility = Visibility.Visible;
                (aRequest.DirectionIn ? rbIn : rbOut).IsChecked = true;
            }

            foreach (decimal amount in aRequest.QuickAmounts ?? new decimal[0])
            {
                RadioButton pick = new RadioButton { Style = (Style)FindResource("Pick"), GroupName = "quick", Content = BarCartLine.Money(amount, false) };
                // Choosing a quick amount replaces whatever was typed and hides the keypad.
                pick.Click += (_, __) => { SetAmount(amount); ShowKeypad(false); };
                quick.Children.Add(pick);
            }
            quick.Visibility = quick.Children.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            // With KeypadOnTap the keypad starts hidden and only appears through
            // AmountField_Click.
            ShowKeypad(!aRequest.KeypadOnTap);

            if (aRequest.Reasons != null && aRequest.Reasons.Length > 0)
            {
                reasonPart.Visibility = Visibility.Visible;
                // A trailing null entry becomes the "other reason" pick; choosing it makes the
                // note mandatory, which IsValid checks.
                foreach (string reason in aRequest.Reasons.Concat(new string[] { null }))
                {
                    string captured = reason;
                    RadioButton pick = new RadioButton { Style = (Style)FindResource("Pick"), GroupName = "reason", Content = reason ?? T.Or("lblOtherReasonPick", "Andere reden") };
                    pick.Checked += (_, __) =>
                    {
                        _otherReason = captured == null;
                        _reason = captured;
                        lblNoteCaption.Text = _otherReason ? T.Or("lblreason", "Reden") + " *" : T.Or("lblNeoNote", "Opmerking");
                        lblNoteHint.Text = _otherReason ? string.Empty : T.Or("lblNeoNotePlaceholder", "Optioneel");
                        if (_otherReason) txtNote.Focus();
                        Refresh();
                    };
                    reasons.Children.Add(pick);
                }
            }

            if (aRequest.ShowNote) BuildKeyboard();

            // Note edits call Refresh because the confirm button may depend on the note being
            // non-blank.
            txtNote.TextChanged += (_, __) => { lblNoteHint.Visibility = txtNote.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed; Refresh(); };
            txtNote.GotKeyboardFocus += (_, __) => keyboard.Visibility = Visibility.Visible;
            txtNote.LostKeyboardFocus += (_, __) => keyboard.Visibility = Visibility.Collapsed;

            Loaded += (_, __) =>
            {
                if (!aRequest.ShowAmount && aRequest.ShowNote) txtNote.Focus();
                else Focus();
            };

            Render();
        }

        private void BuildKeyboard()
        {
            // The on-screen keyboard needs room, so the window is widened to at least 500.
            if (Width < 500) Width = 500;
            string[][] rows =
            {
                new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
                new[] { "A", "Z", "E", "R", "T", "Y", "U", "I", "O", "P", "\b" },
                new[] { "Q", "S", "D", "F", "G", "H", "J", "K", "L", "M" },
                new[] { "W", "X", "C", "V", "B", "N", "-", "_", "." },
                new[] { " " }
            };
            foreach (string[] row in rows)
            {
                StackPanel line = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
                foreach (string key in row)
                {
                    Button button = new Button { Style = (Style)FindResource("Key"), Tag = key, Height = KbKeyHeight, Margin = new Thickness(2), FontSize = 14 };
                    // The Tag holds the character to insert; "\b" is turned into a delete key and
                    // " " into a wide space bar.
                    if (key == "\b")
                    {
                        button.Width = 48;
                        button.Content = new PackIconLucide { Kind = PackIconLucideKind.Delete, Width = 18, Height = 18, Foreground = (Brush)FindResource("Bad") };
                        button.ToolTip = T.Or("btnDelete", "Wissen");
                    }
                    else if (key == " ")
                    {
                        button.Width = 212;
                        button.Content = T.Or("lblSpace", "spatie");
                        button.FontSize = 12.5;
                        button.FontWeight = FontWeights.Normal;
                        button.Foreground = (Brush)FindResource("Text3");
                    }
                    else
                    {
                        button.Width = KbKeyWidth;
                        button.Content = key;
                    }
                    button.Click += KbKey_Click;
                    line.Children.Add(button);
                }
                keyboard.Children.Add(line);
            }
        }

        private void KbKey_Click(object sender, RoutedEventArgs e)
        {
            string key = (sender as Button)?.Tag as string ?? string.Empty;
            string text = txtNote.Text ?? string.Empty;
            if (key == "\b")
            {
                if (text.Length > 0) txtNote.Text = text.Substring(0, text.Length - 1);
            }
            else if (key.Length > 0)
            {
                // A MaxLength of 0 means no limit on a WPF TextBox, so input is only capped when a
                // positive limit is set.
                if (txtNote.MaxLength <= 0 || text.Length < txtNote.MaxLength) txtNote.Text = text + key;
            }
            // Text is replaced rather than typed, so the caret is moved to the end explicitly.
            txtNote.CaretIndex = txtNote.Text.Length;
        }

        public static AmountResult Ask(Window aOwner, AmountRequest aRequest)
        {
            // A null request falls back to a default AmountRequest.
            BarAmountWindow lWindow = new BarAmountWindow(aRequest ?? new AmountRequest()) { Owner = aOwner };
            return lWindow.ShowDialog() == true ? lWindow._result : null;
        }

        private decimal Amount
        {
            get
            {
                decimal value = 0;
                // Parsing swaps the culture separator for "." and parses invariantly, so "12,5"
                // becomes 12.5; an empty field counts as 0 and a failed parse leaves value at 0.
                decimal.TryParse(_typed.Length == 0 ? "0" : _typed.Replace(_sep, "."), NumberStyles.Number, CultureInfo.InvariantCulture, out value); 
                return _negative ? -value : value;
            }
        }

        private bool DirectionIn => rbIn.IsChecked == true;

        private void SetAmount(decimal aValue)
        {
            _negative = aValue < 0;
            _typed = Math.Abs(aValue).ToString(_request.WholeNumber ? "0" : "0.##", CultureInfo.CurrentCulture);
            Render();
        }

        private void ShowKeypad(bool aOn) => keypad.Visibility = aOn ? Visibility.Visible : Visibility.Collapsed;

        private void Render()
        {
            bool empty = _typed.Length == 0;
            // An empty field shows a dimmed zero placeholder without sign; otherwise a typographic
            // minus sign is prefixed when negative.
            lblAmount.Text = empty ? (_request.WholeNumber ? "0" : 0m.ToString("N2", CultureInfo.CurrentCulture)) : (_negative ? "−" : string.Empty) + _typed;
            lblAmount.SetResourceReference(TextBlock.ForegroundProperty, empty ? "Text3" : "Text");
            // A checked quick pick is cleared once its text no longer matches the formatted
            // current amount, so it never stays selected after manual edits.
            foreach (RadioButton pick in quick.Children) { if (pick.IsChecked == true && (string)pick.Content != BarCartLine.Money(Amount, false)) { pick.IsChecked = false; } }
            Refresh();
        }

        private void Refresh()
        {
            // Handlers can fire before the named controls are created, so nothing is updated until
            // btnOk exists.
            if (btnOk == null) return;
            decimal amount = _request.ShowAmount ? Amount : 0;
            if (_request.Preview != null && _request.ShowAmount)
            { lblPreview.Text = _request.Preview(amount); lblPreview.Visibility = Visibility.Visible; }
            // The label comes from PrimaryDirection when set, else Primary, else a default text.
            string label = _request.PrimaryDirection != null ? _request.PrimaryDirection(amount, DirectionIn) : _request.Primary != null ? _request.Primary(amount) : T.Or("btnApply", "Toepassen");
            btnOk.Content = label;
            btnOk.IsEnabled = IsValid();
        }

        private bool IsValid()
        {
            // The amount must be non-zero, and negative only when the request allows it.
            if (_request.ShowAmount)
            {
                decimal amount = Amount;
                if (amount == 0) return false;
                if (amount < 0 && !_request.AllowNegative) return false;
            }
            if (_request.Reasons != null && _request.Reasons.Length > 0)
            {
                // With reasons offered, one must be picked, and the "other reason" choice needs a
                // non-blank note.
                if (_reason == null && !_otherReason) return false;
                if (_otherReason && txtNote.Text.Trim().Length == 0) return false;
            }
            return true;
        }

        private void Type(string aKey)
        {
            // Comma, period and the culture separator are all accepted but always stored as the
            // culture separator, and only once; an empty field becomes "0" plus separator.
            if (aKey == "," || aKey == "." || aKey == _sep)
            {
                if (_request.WholeNumber || _typed.Contains(_sep)) return;
                _typed = (_typed.Length == 0 ? "0" : _typed) + _sep;
            }
            else
            {
                int sep = _typed.IndexOf(_sep, StringComparison.Ordinal); 
                // Caps decimals at two: "12,3" has length 4 and separator index 2, 4-2=2 so a
                // digit is added; "12,34" gives 3 and is rejected.
                if (sep >= 0 && (_typed.Length - sep) > 2) return;
                // Without a separator the integer part is capped at 3 digits for whole numbers and
                // 9 otherwise.
                if (sep < 0 && _typed.Length >= (_request.WholeNumber ? 3 : 9)) return;
                // A lone "0" is replaced so typing 5 yields "5" rather than "05".
                _typed = _typed == "0" ? aKey : _typed + aKey;
            }
            Render();
        }

        private void AmountField_Click(object sender, MouseButtonEventArgs e) => ShowKeypad(true);
        private void Key_Click(object sender, RoutedEventArgs e) { string key = (sender as Button).Content as string; if (key != null && key.Length > 0) Type(key); }
        private void Sign_Click(object sender, RoutedEventArgs e) { _negative = !_negative; Render(); }
        private void Back_Click(object sender, RoutedEventArgs e) { if (_typed.Length > 0) _typed = _typed.Substring(0, _typed.Length - 1); Render(); }
        private void Direction_Changed(object sender, RoutedEventArgs e) => Refresh();

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape) { Cancel_Click(sender, e); e.Handled = true; return; }
            if (e.Key == Key.Return)
            {
                // Enter confirms when valid, except Shift+Enter inside the note, which passes
                // through to the text box.
                if (!txtNote.IsKeyboardFocused || Keyboard.Modifiers != ModifierKeys.Shift) { if (IsValid()) Ok_Click(sender, e); e.Handled = true; return; }
            }
            // When the note has focus or no amount is shown, remaining keys are left for normal
            // typing.
            if (txtNote.IsKeyboardFocused || !_request.ShowAmount) return; //normaal typen

            // Top-row digits count only without modifiers; numpad digits are accepted regardless.
            if (e.Key >= Key.D0 && e.Key <= Key.D9 && Keyboard.Modifiers == ModifierKeys.None) { Type(((int)e.Key - (int)Key.D0).ToString()); e.Handled = true; return; } //normaal type
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) { Type(((int)e.Key - (int)Key.NumPad0).ToString()); e.Handled = true; return; } //numpad
            if (e.Key == Key.OemComma || e.Key == Key.OemPeriod || e.Key == Key.Decimal) { Type(_sep); e.Handled = true; return; }
            if (e.Key == Key.Back) { Back_Click(sender, e); e.Handled = true; }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (!IsValid()) return;
            string note = txtNote.Text.Trim();
            string final = note;
            // A predefined reason is combined with the note as "reason · note", or used alone when
            // the note is blank; for "other reason" the note itself is the reason.
            if (_request.Reasons != null && _request.Reasons.Length > 0 && !_otherReason) final = note.Length > 0 ? _reason + " · " + note : _reason;
            // When no direction is asked, the result defaults to In = true.
            _result = new AmountResult { Amount = _request.ShowAmount ? Amount : 0, Note = final, In = !_request.AskDirection || DirectionIn };
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
