/*
 * Builds a member-creation dialog that a touch screen can drive, with its own on-screen keyboard.
 * Key buttons call Type or DoBackspace, which edit whichever text box is stored in _active.
 * _active follows focus and the "same e-mail" checkbox. Type also fixes letter case per field and
 * adds date slashes in the birth field. Create_Click checks the first name, birthdate and e-mail
 * in that order and stops at the first error. It then calls MemberFactory.AddMember and closes
 * with DialogResult true only when a new id comes back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Snel een bezoeker aanmaken aan de balie, met een schermtoetsenbord.
    /// Alleen de voornaam is verplicht; het nieuwe member wordt via MemberFactory.AddMember aangemaakt.
    /// </summary>
    public partial class GuestWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly int _clubId;
        private readonly string _hostEmail;
        /// <summary>
        /// The text box that keyboard keys edit. It is set by focus, by Loaded and by
        /// SameEmail_Changed; when null, typing falls back to txtFirst.
        /// </summary>
        private TextBox _active;
        /// <summary>
        /// Chooses which layout BuildKeyboard draws: false for Letters, true for Symbols. The
        /// toggle key flips it.
        /// </summary>
        private bool _symbols;

        /// <summary>Id van het nieuwe member, na een geslaagde aanmaak.</summary>
        public int CreatedId { get; private set; }

        public GuestWindow(ConnectedUser cu, int clubId, string hostEmail = null)
        {
            InitializeComponent();
            _cu = cu;
            _clubId = clubId;
            // A null host address becomes empty, so the length check below never sees null; the
            // checkbox only appears for a non-empty, valid address.
            _hostEmail = (hostEmail ?? string.Empty).Trim();
            if (_hostEmail.Length > 0 && ClubUtilities.IsValidEmail(_hostEmail))
            {
                lblHostEmail.Text = _hostEmail;
                chkSameEmail.Visibility = Visibility.Visible;   // alleen wanneer er een gastheer is
            }
            BuildKeyboard();
            LoadStatuses();
            // First name is the starting target, so keys pressed before any field is tapped go
            // there.
            Loaded += (s, e) => { _active = txtFirst; txtFirst.Focus(); };
        }

        /// <summary>
        /// “Zelfde als gastheer”: het mailveld neemt het adres van de gastheer over en wordt alleen-lezen.
        /// Uitvinken maakt het veld weer leeg (als het nog het overgenomen adres bevatte) en bewerkbaar.
        /// </summary>
        private void SameEmail_Changed(object sender, RoutedEventArgs e)
        {
            bool same = chkSameEmail.IsChecked == true;
            DebugLog.Method(same ? "aan" : "uit", "SameEmail_Changed");
            if (same)
            {
                txtEmail.Text = _hostEmail;
            }
            else if (string.Equals((txtEmail.Text ?? string.Empty).Trim(), _hostEmail, StringComparison.OrdinalIgnoreCase))
            {
                // was het de overgenomen host-mail: leegmaken, zodat je een eigen mag typen
                txtEmail.Text = string.Empty;
            }

            // A read-only field is skipped by both Type and DoBackspace, so the copied host
            // address can't be edited from the on-screen keyboard.
            txtEmail.IsReadOnly = same;
            boxEmail.Opacity = same ? 0.6 : 1;
            if (!same)
            {
                // hier wil je typen: het mailveld wordt het actieve veld
                _active = txtEmail;
                txtEmail.Focus();
            }
            else if (ReferenceEquals(_active, txtEmail))
            {
                // The read-only mail field can't be the typing target, so focus moves to first
                // name.
                _active = txtFirst;   // een readonly mailveld hebben we nooit als actief veld over
            }
        }

        /// <summary>
        /// De keuzelijst = “geen status” (Id 0) plus alle actieve statussen met Id != 0.
        /// Zijn er geen andere statussen, dan is de keuze overbodig en verbergen we het rijtje.
        /// </summary>
        private void LoadStatuses()
        {
            // The Id 0 entry is always first, so SelectedIndex 0 means "no status", which
            // Create_Click turns into a null status.
            var items = new List<StatusItem> { new StatusItem { Id = 0, Name = T.Get("lblStatusNone") } };
            if (_cu != null)
            {
                try
                {
                    var all = new Statusses(_cu).GetList(false);
                    foreach (var s in all.Where(s => s.Active && s.Id != 0))
                    {
                        items.Add(new StatusItem { Id = s.Id, Name = s.Description });
                    }
                }
                catch (Exception ex)
                {
                    // On failure only the "none" entry remains, so the row is hidden below and a
                    // member can still be created without a status.
                    DebugLog.Warn("statussen laden mislukt: " + ex.Message, "Guest");
                }
            }

            cmbStatus.ItemsSource = items;
            cmbStatus.SelectedIndex = 0;
            if (items.Count == 1)
            {
                lblStatus.Visibility = cmbStatus.Visibility = Visibility.Collapsed;
            }
        }

        private void BuildKeyboard()
        {
            // This runs again on every layout toggle, so old rows must be removed or the layouts
            // would stack.
            keyboard.Children.Clear();
            foreach (string[] row in _symbols ? Symbols : Letters)
            {
                keyboard.Children.Add(MakeRow(row));
            }
        }

        private UIElement MakeRow(string[] keys)
        {
            Grid grid = new Grid();
            foreach (string k in keys)
            {
                // One star column per key; wide keys get 1.5. The letters bottom row (6 letters
                // plus 2 wide keys) totals 9 stars.
                grid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(IsWide(k) ? 1.5 : 1, GridUnitType.Star)
                });
            }
            for (int i = 0; i < keys.Length; i++)
            {
                Button b = MakeKey(keys[i]);
                Grid.SetColumn(b, i);
                grid.Children.Add(b);
            }
            return grid;
        }

        private static bool IsWide(string k) => k == ToSymbols || k == ToLetters || k == Backspace;

        private Button MakeKey(string content)
        {
            Button b = new Button { Style = (Style)FindResource("KeyStyle") };
            if (content == Backspace)
            {
                b.Content = new TextBlock { Style = (Style)FindResource("Icon"), Text = "\uE14A", FontSize = 20 };
                b.Click += (s, e) => DoBackspace();
            }
            else if (content == ToSymbols || content == ToLetters)
            {
                b.Content = content;
                // Toggling rebuilds the whole keyboard but leaves _active alone, so typing
                // continues in the same field.
                b.Click += (s, e) => { _symbols = !_symbols; BuildKeyboard(); };
            }
            else
            {
                b.Content = content;
                b.Click += (s, e) => Type(content);
            }
            return b;
        }

        private void Field_GotFocus(object sender, RoutedEventArgs e)
        {
            // If sender is not a TextBox this stores null, and Type/DoBackspace then fall back to
            // txtFirst.
            _active = sender as TextBox;
        }

        private void Space_Click(object sender, RoutedEventArgs e)
        {
            Type(" ");
        }

        private void Type(string s)
        {
            TextBox tb = _active ?? txtFirst;
            if (tb.IsReadOnly)
            {
                return;
            }

            int pos = tb.CaretIndex;
            if (s.Length == 1 && char.IsLetter(s[0]))
            {
                // voornaam en naam: hoofdletter aan elk woordbegin (ook na koppelteken of apostrof);
                // straat en stad: alleen de eerste letter; al het overige in kleine letters
                bool nameField = tb == txtFirst || tb == txtLast;
                string prev = tb.Text ?? string.Empty;
                // pos - 1 is a valid index here because pos > 0 and the caret never sits past the
                // text.
                bool wordStart = pos == 0 || IsWordSeparator(prev[pos - 1]);
                // Example: typing "m" after "Anne-" in txtFirst gives "Anne-M". In txtAddress only
                // the very first letter is capitalised. E-mail, zip and mobile letters are always
                // lowercased.
                bool grow = nameField ? wordStart
                    : (tb == txtAddress || tb == txtCity) && pos == 0;
                s = (grow ? char.ToUpperInvariant(s[0]) : char.ToLowerInvariant(s[0])).ToString();
            }
            else if (tb == txtBirth && s.Length == 1 && char.IsDigit(s[0]))
            {
                // na dag en maand komt er vanzelf een “/” bij
                if (pos == (tb.Text ?? string.Empty).Length)
                {
                    // Slashes are added only when typing at the end. Trace: "12" + "0" gives
                    // "12/0", and "12/03" + "1" gives "12/03/1", so eight digits become
                    // "12/03/1990" for the slash format.
                    int len = (tb.Text ?? string.Empty).Length;
                    if (len == 2 || len == 5)
                    {
                        s = "/" + s;
                    }
                }
            }

            // Inserts at the caret rather than appending, so edits in the middle of the text land
            // where the caret is.
            tb.Text = (tb.Text ?? string.Empty).Insert(pos, s);
            tb.CaretIndex = pos + s.Length;
        }

        /// <summary>
        /// Scheidingsteken voor hoofdletters: witruimte, koppelteken en apostrof (bv. “O'Brien”).
        /// </summary>
        private static bool IsWordSeparator(char c) => char.IsWhiteSpace(c) || c == '-' || c == '\'';

        private void DoBackspace()
        {
            TextBox tb = _active ?? txtFirst;
            if (tb.IsReadOnly)
            {
                return;
            }

            int pos = tb.CaretIndex;
            if (pos > 0)
            {
                // Deletes the character before the caret; at position 0 nothing happens.
                tb.Text = tb.Text.Remove(pos - 1, 1);
                tb.CaretIndex = pos - 1;
            }
        }

        private void Create_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("club " + _clubId + " · '" + (txtFirst.Text ?? string.Empty).Trim() + "'", "Create_Click");
            // voornaam is het enige verplichte veld
            string firstName = (txtFirst.Text ?? string.Empty).Trim();
            if (firstName.Length == 0)
            {
                ShowError(T.Get("msgFirstNameRequired"));
                txtFirst.Focus();
                return;
            }

            // geboortedatum alleen als je iets invulde — leeg wordt 1/1/1900
            DateTime birthdate = new DateTime(1900, 1, 1);
            string birthText = (txtBirth.Text ?? string.Empty).Trim();
            if (birthText.Length > 0 && !TryParseBirthdate(birthText, out birthdate))
            {
                ShowError(T.Get("msgInvalidBirthdate"));
                txtBirth.Focus();
                return;
            }

            // mail heeft een eigen check (club-config + formaat)
            string mailErr = MemberMandatoryFields.CheckEmail(_cu, _clubId, txtEmail.Text);
            if (mailErr != null)
            {
                ShowError(mailErr);
                txtEmail.Focus();
                return;
            }

            if (_cu == null)
            {
                // Without a connection the dialog closes as cancelled and no member is created.
                DialogResult = false;
                return;
            }

            try
            {
                int? newId = null;
                // No selection counts as 0; 0 or less is passed on as a null status.
                int statusId = (cmbStatus.SelectedItem as StatusItem)?.Id ?? 0;
                string clerk = _cu.CurrentEmployee?.FullName ?? string.Empty;
                int? status = statusId <= 0 ? null : (int?)statusId;
                // newId is passed by ref and read back below as the id of the created member.
                ReturnModel<Member> result = _cu.MemberFactory.AddMember(
                    ref newId, string.Empty, firstName, (txtLast.Text ?? string.Empty).Trim(),
                    (txtAddress.Text ?? string.Empty).Trim(), (txtZip.Text ?? string.Empty).Trim(),
                    (txtCity.Text ?? string.Empty).Trim(), birthdate, string.Empty,
                    (txtMobile.Text ?? string.Empty).Trim(), (txtEmail.Text ?? string.Empty).Trim(),
                    string.Empty, _cu.CultureId, GenderType.Male, clerk, _clubId,
                    null, null, status, null, null, "", true, null, false);
                // Success needs all three: a result, an OK code and a filled id. An OK result
                // without an id is still shown as a failure.
                if (result != null && result.ReturnCode == ReturnCodes.OK && newId.HasValue)
                {
                    CreatedId = newId.Value;
                    DialogResult = true;
                }
                else
                {
                    // The service message is shown when there is one; otherwise a generic failure
                    // text.
                    ShowError(string.IsNullOrEmpty(result?.Message)
                        ? T.Get("lblCreateFailed")
                        : T.Get("msgCreateFailedReason", result.Message));
                }
            }
            catch (Exception ex)
            {
                ShowError(T.Get("msgCreateFailedReason", ex.Message));
            }
        }

        /// <summary>
        /// Leest een geboortedatum: “d/M/yyyy”, “d-M-yyyy”, “d.M.yyyy” en “ddMMyyyy” gelden,
        /// vanaf 1900 en niet in de toekomst. Bij een ongeldige datum wordt het 1/1/1900.
        /// </summary>
        private static bool TryParseBirthdate(string text, out DateTime date)
        {
            string[] formats = { "d/M/yyyy", "d-M-yyyy", "d.M.yyyy", "ddMMyyyy" };
            // Example: "05031990" matches ddMMyyyy, and "5-3-1990" matches d-M-yyyy. A date before
            // 1900 or after today is rejected even when it parses.
            if (DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
                && date.Year >= 1900 && date <= DateTime.Today)
            {
                return true;
            }

            // Resets the out value, because a date that parsed but was out of range would
            // otherwise be left in it.
            date = new DateTime(1900, 1, 1);
            return false;
        }

        private void ShowError(string message)
        {
            lblErr.Text = message;
            lblErr.Visibility = Visibility.Visible;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        // een rij uit cmbStatus: Id + omschrijving (in de ComboBox omschrijving = ToString)
        private class StatusItem
        {
            public int Id;
            public string Name;

            /// <summary>
            /// The ComboBox shows each item through ToString, so this supplies the visible text.
            /// </summary>
            public override string ToString() => Name;
        }

        // ===================== ON-SCREEN KEYBOARD (azerty) =====================
        private const string Backspace = "⌫";
        private const string ToSymbols = "?123*";
        private const string ToLetters = "ABC";

        /// <summary>
        /// AZERTY letter rows. Both layouts share the digit row, and each ends with a wide toggle
        /// key and Backspace.
        /// </summary>
        private static readonly string[][] Letters =
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "A", "Z", "E", "R", "T", "Y", "U", "I", "O", "P" },
            new[] { "Q", "S", "D", "F", "G", "H", "J", "K", "L", "M" },
            new[] { ToSymbols, "W", "X", "C", "V", "B", "N", Backspace }
        };

        private static readonly string[][] Symbols =
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "@", ".", "-", "_", "/", "+", "(", ")", "&", "%" },
            new[] { "*", "'", "\"", ":", ";", "!", "?", "#", "=", "€" },
            new[] { ToLetters, ",", "<", ">", "|", "~", "£", Backspace }
        };
    }
}
