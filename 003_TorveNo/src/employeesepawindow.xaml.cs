/*
 * Edits an employee's bank account number and BIC in a modal dialog and reports through Open
 * whether they were saved. Load fills both fields while _loading is set, and CheckSepa then strips
 * spaces and dashes and marks invalid values through each field's Tag. The text-change handlers
 * share _busy so that the code's own rewrites of the fields do not re-enter them. Save checks the
 * values first, then writes them to the Employee and calls Update.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>Het werknemer-rekeningnummer: Employee.AccountNbr/BIC.</summary>
    public partial class EmployeeSepaWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly Employee _employee;
        /// <summary>
        /// Set while the code itself rewrites txtAccount or txtBic, so the TextChanged handlers
        /// ignore those edits instead of recursing.
        /// </summary>
        private bool _busy;
        private bool _loading;
        /// <summary>
        /// Caret position up to which the BIC counts as typed by the user. It is passed to
        /// AppendBic on the next edit.
        /// </summary>
        private int _bicTyped;

        /// <summary>True als de bankgegevens opgeslagen zijn.</summary>
        public bool Saved { get; private set; }

        /// <summary>De bankgegevens van een medewerker.</summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, Employee aEmployee)
        {
            // Missing arguments show nothing and report not saved.
            if (aUser == null || aEmployee == null) return false;
            EmployeeSepaWindow lDialog = new EmployeeSepaWindow(aOwner, aUser, aEmployee);
            lDialog.ShowDialog();
            return lDialog.Saved;
        }

        public EmployeeSepaWindow(Window aOwner, ConnectedUser aUser, Employee aEmployee)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            _employee = aEmployee;
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
            // Keyboard save takes the same validation path as the button.
            SaveRequested += () => { Save_Click(this, null); };
            Load();
            Loaded += (s, e) => { txtAccount.Focus(); txtAccount.CaretIndex = txtAccount.Text.Length; };
        }

        private void Load()
        {
            _loading = true;
            try
            {
                Title = MemberHeader.WindowTitle(T.Or("lblBankDetails", "Bankgegevens"), _employee.FullName);
                btnConvert.Visibility = MemberSepaRules.Param(_user, "iban_convert_url").Length > 0
                    ? Visibility.Visible : Visibility.Collapsed;
                txtConvertSep.Visibility = btnConvert.Visibility;
                txtAccount.Text = _employee.AccountNbr;
                txtBic.Text = _employee.BIC;
                CheckSepa();
            }
            finally { _loading = false; }
            // Set after loading, so a loaded 8-character BIC counts as 8 typed characters.
            _bicTyped = txtBic.Text.Length;
        }

        /// <summary>Spaties uit de velden halen en ongeldige waarden rood markeren;
        /// omzetten kan enkel bij een geldig rekeningnummer.</summary>
        private void CheckSepa()
        {
            btnConvert.IsEnabled = false;
            // The previous value is restored instead of cleared, so a call from AccountChanged
            // (which already set _busy) keeps it true.
            bool lBusy = _busy;
            _busy = true;
            try
            {
                MemberSepaRules.SetText(txtAccount, txtAccount.Text.Replace(" ", ""));
                MemberSepaRules.SetText(txtBic, txtBic.Text.Replace(" ", "").Replace("-", ""));
            }
            finally { _busy = lBusy; }
            bool lOk = MemberSepaRules.AccountValid(txtAccount.Text);
            // Only a non-empty invalid account is flagged; an empty one is not.
            txtAccount.Tag = !lOk && txtAccount.Text.Length > 0;
            if (lOk) btnConvert.IsEnabled = true;
            MarkBic();
            btnEmpty.IsEnabled = txtAccount.Text.Length + txtBic.Text.Length > 0;
        }

        private void MarkBic()
        {
            // An empty BIC is flagged only when an account number is filled in.
            txtBic.Tag = !MemberSepaRules.BicValid(txtBic.Text)
                && (txtBic.Text.Length > 0 || txtAccount.Text.Trim().Length > 0);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Account_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_busy) return;
            AccountChanged();
        }

        private void AccountChanged()
        {
            _busy = true;
            try
            {
                CheckSepa();
                // Truncation happens after CheckSepa; the resulting TextChanged is ignored because
                // _busy is true.
                if (txtAccount.Text.Length > 28)
                {
                    txtAccount.Text = txtAccount.Text.Substring(0, 28);
                    txtAccount.CaretIndex = txtAccount.Text.Length;
                }
            }
            finally { _busy = false; }
        }

        /// <summary>De BIC wordt ingekort tot 11 tekens en bij het intypen aangevuld.</summary>
        private void Bic_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_busy) return;
            // Taken from the previous edit, before this change updates it.
            int lTyped = _bicTyped;
            // Re-running the full check strips the BIC and refreshes the account mark and the
            // Empty button too.
            AccountChanged();
            _busy = true;
            try
            {
                if (txtBic.Text.Length > 11)
                {
                    txtBic.Text = txtBic.Text.Substring(0, 11);
                    txtBic.CaretIndex = txtBic.Text.Length;
                }
                // Completion runs only while the user types in the BIC field, not during Load or
                // edits made from elsewhere.
                if (!_loading && txtBic.IsKeyboardFocused) MemberSepaRules.AppendBic(txtBic, lTyped);
            }
            finally { _busy = false; }
            // When text is selected, only the part before the selection counts as typed; otherwise
            // the whole length does.
            _bicTyped = txtBic.SelectionLength > 0 ? txtBic.SelectionStart : txtBic.Text.Length;
            // Marked again because truncation or AppendBic may have changed the text after
            // CheckSepa.
            MarkBic();
        }

        private async void Convert_Click(object sender, RoutedEventArgs e)
        {
            btnConvert.IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                (string lIban, string lBic) = await MemberSepaRules.ConvertAsync(txtAccount.Text, txtBic.Text);
                txtAccount.Text = lIban;
                // A conversion without a BIC keeps the current one.
                txtBic.Text = lBic ?? txtBic.Text;
            }
            finally
            {
                Mouse.OverrideCursor = null;
                // The window can close during the await. CheckSepa re-enables the button only when
                // the account is valid.
                if (IsLoaded) CheckSepa();
            }
        }

        private void Empty_Click(object sender, RoutedEventArgs e)
        {
            txtAccount.Text = string.Empty;
            txtBic.Text = string.Empty;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Normalises first, so the checks below see text without spaces.
            CheckSepa();
            string lIban = txtAccount.Text;
            string lBic = txtBic.Text;
            // An empty account skips all checks, so saving clears the bank details.
            if (lIban.Trim().Length > 0)
            {
                // A 12-character number (without dashes or spaces) goes through
                // ClubUtilities.CheckAccount. Any other length, such as a 16-character IBAN, needs
                // IbanValid and a BIC of at least 8 characters.
                if (lIban.Replace("-", "").Replace(" ", "").Length != 12)
                {
                    if (!MemberSepaRules.IbanValid(lIban) || lBic.Length < 8)
                    {
                        (MemberSepaRules.IbanValid(lIban) ? (Control)txtBic : txtAccount).Focus();
                        return;
                    }
                }
                else if (!ClubUtilities.CheckAccount(lIban)) { txtAccount.Focus(); return; }
                // The BIC must also pass BicValid on both paths.
                if (!MemberSepaRules.BicValid(lBic)) { txtBic.Focus(); return; }
            }
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _employee.AccountNbr = lIban;
                _employee.BIC = lBic;
                _employee.Update(_user.CurrentEmployee?.FullName ?? string.Empty);
            }
            catch (Exception lException)
            {
                // The cursor is reset before the message, so the warning does not show with the
                // wait cursor.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("bankgegevens medewerker " + _employee.Id + " opslaan: " + lException, "Employees");
                MessageDialog.Warn(this, lException.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }
            // Set only after Update succeeded, so Open returns false on a failed or cancelled
            // save.
            Saved = true;
            Close();
        }
    }
}
