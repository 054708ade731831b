using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

namespace Club_Desk
{
    /// <summary>
    /// Themed tekstinvoervenster met optionele validatie, een glyph in de kop
    /// en een optioneel afvink-kruisje dat een vooraf gegeven waarde invult.
    /// </summary>
    public partial class TextInputWindow : Window
    {
        /// <summary>
        /// Null means every non-empty trimmed value is accepted; otherwise a non-blank return
        /// string blocks OK and is shown as the error.
        /// </summary>
        readonly Func<string, string> _validate;
        readonly bool _allowEmpty;
        readonly string _fillValue;

        public string Value { get; private set; } = string.Empty;

        /// <param name="validate">Geeft `null`/leeg bij geldige waarde, een foutboodschap anders.</param>
        /// <param name="glyph">Icoon in de kop van het venster.</param>
        /// <param name="allowEmpty">Lege invoer mag bevestigd worden (waarde = leeg) — bv. optioneel naamveld.</param>
        /// <param name="fillLabel">Label naast het afvink-kruisje — zichtbaar als ook fillValue gezet is.</param>
        /// <param name="fillValue">Waarde die ingevuld hoort te staan wanneer het kruisje afgevinkt is.</param>
        public TextInputWindow(string title, string initial = "",
            Func<string, string> validate = null, string glyph = null,
            bool allowEmpty = false, string fillLabel = null, string fillValue = null)
        {
            InitializeComponent();
            lblTitle.Text = title;
            txtValue.Text = initial ?? string.Empty;
            _validate = validate;
            _allowEmpty = allowEmpty;
            if (!string.IsNullOrEmpty(glyph)) icHeader.Text = glyph;

            // Trimmed once here so the checkbox label, the filled text and the untick comparison
            // all use the same value; an empty fill value keeps the checkbox hidden.
            _fillValue = (fillValue ?? string.Empty).Trim();
            if (!string.IsNullOrEmpty(fillLabel) && _fillValue.Length > 0)
            {
                lblFill.Text = fillLabel;
                lblFillValue.Text = _fillValue;
                chkFill.Visibility = Visibility.Visible;
            }

            // Schermtoetsenbord bij aanraakbediening of als het al getoond wordt
            if (App.LastPressWasTouch || (Application.Current?.MainWindow as MainWindow)?.KeyboardShown == true)
                onScreenKeyboard.Visibility = Visibility.Visible;
            // Hiding the keyboard only collapses it for this dialog; the choice made above is not
            // written back anywhere.
            onScreenKeyboard.HideRequested += () => onScreenKeyboard.Visibility = Visibility.Collapsed;

            // Focus and select-all wait for Loaded because the text box cannot take focus before
            // the window is shown, so typing replaces the initial text.
            Loaded += (s, e) => { txtValue.Focus(); txtValue.SelectAll(); };
        }

        void Value_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the key is logged, never the text, so typed values stay out of the debug log.
            DebugLog.Method("key " + e.Key, "Value_KeyDown"); // toetsenbordgebruik — bewust zonder waarde
            // Return goes through Ok_Click so the empty-check and validation rules are the same as
            // for the button.
            if (e.Key == Key.Return) Ok_Click(sender, e);
            else if (e.Key == Key.Escape) DialogResult = false;
        }

        void Value_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Bij retypen verdwijnt een eerdere foutmelding
            ClearError();
        }

        /// <summary>Afvink-kruisje — vult de vooraf gegeven waarde in en
        /// vergrendelt het invoerveld zolang het aangevinkt is. Afvinken maakt
        /// het weer vrij; staat er dan nog ongewijzigd de vooraf gevulde waarde,
        /// dan wordt het veld leeggemaakt.</summary>
        void Fill_Changed(object sender, RoutedEventArgs e)
        {
            bool on = chkFill.IsChecked == true;
            DebugLog.Method(on ? "aan" : "uit"); // keuze van het afvink-kruisje — bewust zonder de sleutel zelf

            // The field text is replaced, not appended to; anything typed before ticking is lost.
            if (on)
            {
                txtValue.Text = _fillValue;
            }
            else if (string.Equals(
                (txtValue.Text ?? string.Empty).Trim(), _fillValue, StringComparison.OrdinalIgnoreCase))
            {
                // Ongewijzigd = nog de vooraf gevulde sleutel → bij uitvinken weer
                // leeg maken, anders blijft een sleutel hangen die de magazijnier
                // niet zelf had ingevult.
                txtValue.Text = string.Empty;
            }

            // Disabling the field keeps the filled value from being edited while the box is
            // ticked; the dimmed border shows that state.
            txtValue.IsEnabled = !on;
            boxValue.Opacity = on ? 0.6 : 1.0;
            if (!on) txtValue.Focus();
        }

        void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Waarde nooit op het log — alleen de lengte.
            DebugLog.Method("text " + (txtValue.Text ?? string.Empty).Length + " tekens");
            // Validation and the returned Value both see the trimmed text, so "  abc " is
            // confirmed as "abc".
            string value = (txtValue.Text ?? string.Empty).Trim();
            if (value.Length == 0)
            {
                // Without allowEmpty, an empty or all-space value leaves the dialog open with no
                // message.
                if (!_allowEmpty) { txtValue.Focus(); return; }  // leeg ≠ bevestigen
                Value = string.Empty;                            // leegklikken = veld wissen
                DialogResult = true;
                return;
            }

            if (_validate != null)
            {
                string error;
                // A throwing validator counts as a failed check: its message is shown, so the
                // dialog never closes on an exception.
                try { error = _validate(value); }
                catch (Exception ex) { DebugLog.Warn("validatie mislukt: " + ex.Message, "TextInput"); error = ex.Message; }
                if (!string.IsNullOrWhiteSpace(error)) { ShowError(error); return; }
            }

            Value = value;
            DialogResult = true;
        }

        void ShowError(string message)
        {
            lblError.Text = message;
            lblError.Visibility = Visibility.Visible;
            boxValue.BorderBrush = (Brush)TryFindResource("Bad");
            // Sound failures are swallowed so a missing or unplayable file never hides the error
            // message.
            try { Club_Desk.SoundService.Play("Error.wav"); } catch { }
            txtValue.Focus();
            txtValue.SelectAll();
        }

        void ClearError()
        {
            // The null check covers TextChanged firing while InitializeComponent sets up the text
            // box, before lblError exists.
            if (lblError == null || lblError.Visibility != Visibility.Visible) return;
            lblError.Visibility = Visibility.Collapsed;
            boxValue.BorderBrush = (Brush)TryFindResource("Border");
        }

        void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
