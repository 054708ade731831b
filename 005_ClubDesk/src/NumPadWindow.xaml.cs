/*
 * A modal number pad for a quantity, a percentage or an amount. Keys edit the raw string _text,
 * and every change calls Refresh, which parses it and redisplays it in Belgian notation for the
 * current mode. Ok_Click parses once more, clamps the value for the mode and puts it in Value
 * before closing with DialogResult true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    public partial class NumPadWindow : Window
    {
        private readonly NumPadMode _mode;

        // de invoer wordt intern met "." en CultureInfo.InvariantCulture geparsed;
        // de weergave gebruikt de Belgische notatie (komma als decimaalteken)
        private static readonly CultureInfo Nl = CultureInfo.GetCultureInfo("nl-BE");

        public decimal Value { get; private set; }
        /// <summary>
        /// Raw input with "." as the decimal point, for example "12.5"; empty means 0.
        /// </summary>
        private string _text = "";

        public NumPadWindow(string title, NumPadMode mode, decimal initial = 0m)
        {
            InitializeComponent();
            _mode = mode;
            lblTitle.Text = title;
            // Quantities are whole numbers, so the decimal key is disabled; Dot_Click also checks
            // the mode.
            if (mode == NumPadMode.Quantity) { btnDot.IsEnabled = false; }
            if (initial > 0m)
            {
                // Example: initial 3.7 shows as "3" in Quantity mode; 12.5 becomes "12.5"
                // otherwise. A value of 0 or less starts empty.
                _text = mode == NumPadMode.Quantity
                    ? ((int)initial).ToString(CultureInfo.InvariantCulture)
                    : initial.ToString("0.##", CultureInfo.InvariantCulture);
            }
            Refresh();
        }

        private void Key_Click(object sender, RoutedEventArgs e)
        {
            string digit = (sender as Button)?.Content?.ToString();
            if (string.IsNullOrEmpty(digit)) { return; }
            // Replaces a lone "0" instead of adding to it, so "0" then "5" gives "5", not "05".
            if (_text == "0") { _text = ""; }
            int dot = _text.IndexOf('.');
            // Example: "1.25" has dot at 1 and length 4; 4 - 1 = 3 > 2, so a third decimal is
            // refused.
            if (dot >= 0 && _text.Length - dot > 2) { return; } // max 2 decimalen
            _text += digit;
            Refresh();
        }

        private void Dot_Click(object sender, RoutedEventArgs e)
        {
            if (_mode == NumPadMode.Quantity) { return; }
            // A dot on empty input becomes "0.".
            if (_text.Length == 0) { _text = "0"; }
            if (!_text.Contains(".")) { _text += "."; Refresh(); }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            if (_text.Length > 0) { _text = _text.Substring(0, _text.Length - 1); }
            Refresh();
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            _text = "";
            Refresh();
        }

        private void Refresh()
        {
            decimal v = Parse();
            // Example: _text "12.5" shows "€ 12,50" in amount mode and "12,5 %" in percent mode.
            if (_mode == NumPadMode.Quantity) { lblValue.Text = decimal.Truncate(v).ToString("0", Nl); }
            else if (_mode == NumPadMode.Percent) { lblValue.Text = v.ToString("0.##", Nl) + " %"; }
            else { lblValue.Text = "€ " + v.ToString("0.00", Nl); }
        }

        private decimal Parse()
        {
            if (string.IsNullOrEmpty(_text) || _text == ".") { return 0m; }
            decimal v;
            // If parsing fails, v keeps its default of 0.
            decimal.TryParse(_text, NumberStyles.Any, CultureInfo.InvariantCulture, out v);
            return v;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            decimal value = Parse();
            // Percentages are capped at 100 and quantities are raised to at least 1, so an empty
            // quantity returns 1 and a quantity never exceeds int.MaxValue, which callers cast to
            // int. Amounts are not bounded here.
            if (_mode == NumPadMode.Percent && value > 100m) { value = 100m; }
            if (_mode == NumPadMode.Quantity && value < 1m) { value = 1m; }
            if (_mode == NumPadMode.Quantity && value > int.MaxValue) { value = int.MaxValue; }
            Value = value;
            DebugLog.Ui("INVOER: " + lblTitle.Text + "  =>  " + value.ToString(CultureInfo.InvariantCulture), "NumPad");
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Ui("INVOER: " + lblTitle.Text + "  =>  geannuleerd", "NumPad");
            DialogResult = false;
        }
    }
}
