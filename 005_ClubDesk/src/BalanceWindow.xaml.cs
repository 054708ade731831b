/*
 * Tallies the till drawer per euro denomination for the opening float or the closing count,
 * keeping a running total. Each DenomRow's property-change event calls UpdateTotal, which
 * recomputes Total and the total label. Save_Click in opening mode refuses one zero-total save
 * with a warning, and the caller reads Total and Rows after a true DialogResult. CountConverter
 * maps row counts to and from the count text boxes. MemberHitVm derives display values for a
 * member search hit, such as status text, tone, credit colour and initials.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Club_Desk
{
    // End-of-day count / start-of-day float: tally the drawer by denomination.
    public partial class BalanceWindow : Window
    {
        // Euro coins and notes, 5 ct to 500 €.
        private static readonly decimal[] Denoms = { 0.05m, 0.10m, 0.20m, 0.50m, 1m, 2m, 5m, 10m, 20m, 50m, 100m, 200m, 500m };

        private readonly List<DenomRow> _rows = new List<DenomRow>();
        /// <summary>
        /// True in opening mode; besides the captions it only decides whether Save_Click may show
        /// the empty-drawer warning.
        /// </summary>
        private bool _start;
        /// <summary>
        /// Set by the first zero-total save in opening mode so the next press goes through;
        /// UpdateTotal clears it once the total becomes positive, so a count that drops back to
        /// zero warns again.
        /// </summary>
        private bool _zeroWarned;

        public BalanceWindow(bool start)
        {
            InitializeComponent();
            _start = start;
            lblTitle.Text = start ? "Startkassa" : "Eindkassa";
            lblSub.Text = start ? "Tel de openingslade per coupure" : "Tel de kassa per coupure";
            btnActionText.Text = start ? "Kassa openen" : "Kassa afsluiten";
            icoTitle.Text = start ? "\uE1C4" : "\uEF71";
            foreach (decimal v in Denoms)
            {
                DenomRow r = new DenomRow
                {
                    Value = v,
                    Label = "€ " + (v < 1m
                        ? v.ToString("0.00", System.Globalization.CultureInfo.GetCultureInfo("nl-BE"))
                        : v.ToString("0", System.Globalization.CultureInfo.GetCultureInfo("nl-BE"))),
                };
                // Any change to a row recomputes the whole total; the handler ignores which row or
                // property changed.
                r.PropertyChanged += delegate { UpdateTotal(); };
                _rows.Add(r);
            }
            icDenoms.ItemsSource = _rows;
            // Runs once up front so Total and the label show 0 before anything is counted.
            UpdateTotal();
        }

        // ── −/+ buttons (tag = the row) ──
        private void Dec_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("denom " + ((sender as FrameworkElement)?.Tag as DenomRow)?.Label);
            DenomRow r = (sender as FrameworkElement)?.Tag as DenomRow;
            // The minus button stops at 0, so counts never go negative this way.
            if (r != null && r.Count > 0) r.Count--;
        }
        private void Inc_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("denom " + ((sender as FrameworkElement)?.Tag as DenomRow)?.Label);
            DenomRow r = (sender as FrameworkElement)?.Tag as DenomRow;
            if (r != null) r.Count++;
        }

        // Tapping a box that has no focus yet only focuses it (which selects its text, so typing
        // overwrites the old value); the click is swallowed so the caret doesn't undo the selection.
        private void Count_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Only the first click on an unfocused box is swallowed; later clicks place the caret
            // normally.
            if (!tb.IsKeyboardFocusWithin)
            {
                tb.Focus();
                e.Handled = true;
            }
        }

        private void Count_GotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void Count_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string text = e.Text;
            // A composition is rejected whole if any character is not 0–9, so signs, separators
            // and letters never reach a count.
            for (int i = 0; i < text.Length; i++)
                if (text[i] < '0' || text[i] > '9') { e.Handled = true; return; }
        }

        // Spaces are not part of a count.
        private void Count_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space) e.Handled = true;
        }

        // Leaving a box re-reads the count, so a box left empty shows 0 again.
        private void Count_LostFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
        }

        /// <summary>
        /// Sums value times count over all rows: three 0.50 coins and two 20 notes give 1.50 + 40 =
        /// 41.50. It is also the only place Total is set.
        /// </summary>
        private void UpdateTotal()
        {
            decimal tot = 0m;
            foreach (DenomRow r in _rows) tot += r.Value * r.Count;
            Total = tot;
            lblTotal.Text = Currency.Fmt(tot);
            // A non-zero count hides the empty-drawer warning again.
            if (tot > 0m && pnlZeroWarn != null)
            {
                pnlZeroWarn.Visibility = Visibility.Collapsed;
                _zeroWarned = false;
            }
        }

        public decimal Total { get; private set; }

        /// <summary>
        /// The caller gets the live rows, so it can read the count for each denomination as well as
        /// the total.
        /// </summary>
        public IReadOnlyList<DenomRow> Rows { get { return _rows; } }

        // Yesterday's closing count, so the EMPTY-drawer warning can quote it.
        public decimal? PreviousEnd { get; set; }

        /// <summary>
        /// In closing mode this always accepts; the zero check applies only when opening.
        /// </summary>
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Opening the till with an empty drawer is most likely a slip, so the first press
            // only warns. Pressing again opens anyway.
            if (_start && Total == 0m && !_zeroWarned)
            {
                _zeroWarned = true;
                // The previous closing total is quoted only when it is known and positive;
                // otherwise the message starts straight with the counting hint, and it always
                // names the current button caption.
                lblZeroWarn.Text =
                    (PreviousEnd.HasValue && PreviousEnd.Value > 0m ? "De vorige eindkassa telde " + Currency.Fmt(PreviousEnd.Value) + ". " : string.Empty) +
                    "Tel het wisselgeld dat in de lade ligt. Is de lade echt leeg, druk dan nog eens op " +
                    "\"" + btnActionText.Text + "\".";
                pnlZeroWarn.Visibility = Visibility.Visible;
                return;
            }
            // Setting DialogResult closes the dialog and lets the caller read Total and Rows.
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }
    }
}

namespace Club_Desk
{
    // Tiny converter: a stepper TextBox shows the int; empty counts as 0, anything else that
    // doesn't parse is ignored.
    public class CountConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Displays the int as plain text; a null value stays null.
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// Trims the text first. Empty gives 0, "12" gives 12. Because of NumberStyles.None, text
        /// such as "-3", "1.5" or a value too large for int fails and returns Binding.DoNothing,
        /// leaving the count unchanged until LostFocus shows it again.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = ((value as string) ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(s)) return 0;
            int n;
            return int.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n)
                ? n : Binding.DoNothing;
        }
    }

    // One denomination row of the count sheet: euro coins and notes.
    public class DenomRow : ObservableObject
    {
        /// <summary>
        /// The window's PropertyChanged handler depends on Count being written through Set.
        /// </summary>
        private int _count;

        public decimal Value { get; set; }       // 0.05 … 500
        public string Label { get; set; }        // "€ 0,05" / "€ 50"
        public int Count
        {
            get { return _count; }
            set { Set(ref _count, value); }
        }
    }
}

namespace Club_Desk
{
    // One member in the search results: name, credit, tier, check-in and reservation info,
    // and the check-in status.
    public class MemberHitVm
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public decimal Credit { get; set; }
        public bool Blocked { get; set; }
        public string Tier { get; set; }
        public string CheckInTime { get; set; }
        public string ResSubline { get; set; }

        // Scan result shown on the search page: subscription valid or not.
        public int CheckInResult { get; set; } = -1;
        public bool Present { get; set; }
        public string CheckInMessage { get; set; }
        public CheckinStatus? DerivedStatus { get; set; }

        /// <summary>
        /// An explicit check-in message wins, trimmed. Otherwise three derived statuses map to
        /// translated texts, and any other status, or none, gives an empty string.
        /// </summary>
        public string StatusText
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(CheckInMessage)) return CheckInMessage.Trim();
                if (DerivedStatus.HasValue)
                    switch (DerivedStatus.Value)
                    {
                        case CheckinStatus.OpenBalance: return T.Get("lblOpenBalance");
                        case CheckinStatus.Valid:       return T.Get("LBLVALID");
                        case CheckinStatus.NoSubscription: return T.Get("msgNoValidSubscription");
                    }
                return string.Empty;
            }
        }

        public string StatusTone
        {
            get
            {
                // Same precedence as StatusText: a message is coloured by the scan result,
                // otherwise by the derived status.
                if (!string.IsNullOrWhiteSpace(CheckInMessage))
                    return CheckInResult < 0 ? "neutral" : CheckinTone.ForResult(CheckInResult);
                if (!DerivedStatus.HasValue) return "neutral";
                return CheckinTone.ForStatus(DerivedStatus.Value);
            }
        }

        /// <summary>
        /// Follows StatusText, so an unmapped derived status with no message counts as having no
        /// status.
        /// </summary>
        public bool HasStatus { get { return !string.IsNullOrEmpty(StatusText); } }

        public string Number { get { return "#" + Id; } }
        public string CreditFmt { get { return Currency.Fmt(Credit); } }
        public bool HasTier { get { return !string.IsNullOrWhiteSpace(Tier); } }
        public bool HasCheckIn { get { return !string.IsNullOrWhiteSpace(CheckInTime); } }
        public bool HasRes { get { return !string.IsNullOrWhiteSpace(ResSubline); } }

        public System.Windows.Media.Brush CreditBrush
        {
            get
            {
                // Positive credit uses the "Good" brush, negative "Bad", and zero "Text2"; gray is
                // used when there is no application or the resource is missing.
                string k = Credit > 0 ? "Good" : (Credit < 0 ? "Bad" : "Text2");
                return System.Windows.Application.Current?.TryFindResource(k) as System.Windows.Media.Brush
                    ?? System.Windows.Media.Brushes.Gray;
            }
        }

        public string Initials
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FullName)) return "?";
                // Splitting on spaces with empty entries removed means that for "ab  cd", where
                // several spaces separate the words, the initials are "AC".
                string[] p = FullName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length < 2) return FullName.Substring(0, 1).ToUpperInvariant();
                return (p[0].Substring(0, 1) + p[1].Substring(0, 1)).ToUpperInvariant();
            }
        }
    }
}
