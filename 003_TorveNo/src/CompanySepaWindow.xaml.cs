/*
 * Shows a modal dialog for editing a member's company SEPA data: the mandate id, the account, the
 * BIC, the signature date and the amendment flag. Open builds the window, shows it and reports
 * whether a save went through. Load fills the fields from the member's CompanyAccount, and
 * CheckSepa then strips the text and flags errors. The text handlers re-run those checks, and the
 * shared _busy flag stops text set by code from re-entering them. Save repeats the checks, writes
 * everything through UpdateSepaCompany and closes only when that call succeeds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // The company's SEPA: one account and one mandate.
    public partial class CompanySepaWindow : ConfigWindow
    {
        /// <summary>
        /// _busy is raised while code rewrites the account or BIC text, so Account_TextChanged and
        /// Bic_TextChanged return at once instead of recursing. _loading is raised only during
        /// Load, so MandateId_TextChanged leaves the Tag to CheckSepa.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly Member _member;
        private bool _busy;
        private bool _loading;

        public bool Saved { get; private set; }

        /// <summary>
        /// A null user or member returns false without showing anything. Saved is true only after
        /// Save_Click got through UpdateSepaCompany without an exception, so closing with Escape or
        /// Cancel returns false.
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            if (aUser == null || aMember == null) return false;
            var dialog = new CompanySepaWindow(aOwner, aUser, aMember);
            dialog.ShowDialog();
            return dialog.Saved;
        }

        public CompanySepaWindow(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            _member = aMember;
            // The signature picker cannot browse before 1900.
            dpSignature.DisplayDateStart = new DateTime(1900, 1, 1);
            // Escape is marked handled and closes the window without saving.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape) { e.Handled = true; Close(); }
            };
            // SaveRequested takes the same validation path as the Save button, with a null event
            // argument.
            SaveRequested += () => Save_Click(this, null);
            Load();
            // Focus can only be given once the window is loaded, so it waits for Loaded and puts
            // the caret after any pre-filled mandate id.
            Loaded += (s, e) =>
            {
                txtMandateId.Focus();
                txtMandateId.CaretIndex = txtMandateId.Text.Length;
            };
        }

        private MemberCompanyAccountModel Account => _member.CompanyAccount;

        private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

        // Tickbox with its own notice.
        private void Amendment_Changed(object sender, RoutedEventArgs e)
        {
            if (amendmentNotice != null)
                amendmentNotice.Visibility = chkAmendment.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
        }

        // The separator only shows when both the account error and the convert link are visible.
        private void UpdateAccountLine()
        {
            sepConvert.Visibility = lblInvalidAccount.Visibility == Visibility.Visible && btnConvert.Visibility == Visibility.Visible
                ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Load()
        {
            _loading = true;
            try
            {
                Title = MemberHeader.WindowTitle(T.Or("lblsepacompany", "SEPA bedrijf"), _member.FullName);
                header.FullName = _member.FullName;
                header.MemberId = _member.MemberId;
                if (!string.IsNullOrWhiteSpace(_member.CompanyName))
                    header.SubText = T.Or("lblMemberNrShort", "Lid nr.") + " " + _member.MemberId + " · " + _member.CompanyName;

                // The convert button needs a non-empty "iban_convert_url" parameter, and for
                // Morocco it is hidden whatever that parameter holds.
                btnConvert.Visibility = MemberSepaRules.Param(_user, "iban_convert_url").Length > 0 ? Visibility.Visible : Visibility.Collapsed;
                if (MemberSepaRules.IsMorocco(_user)) btnConvert.Visibility = Visibility.Collapsed;

                // With no stored mandate id, a default one is built with the "BUS-" prefix.
                txtMandateId.Text = string.IsNullOrEmpty(Account.MandateId) ? MemberSepaRules.DefaultMandateId(_user, _member, "BUS-") : Account.MandateId;
                dpSignature.SelectedDate = Account.Signature ?? DateTime.Today;
                // The new-mandate test uses the member's own IBAN, not the company account's IBAN.
                if (_member.IBAN.Length == 0)
                {
                    // No mandate yet — it's a new one.
                    chkAmendment.IsChecked = false;
                    chkAmendment.IsEnabled = false;
                }

                // Setting the account text here fires Account_TextChanged, because _busy is still
                // false. The stored SMNDA flag is applied on the next lines so that it wins over
                // any tick set by that handler.
                txtAccount.Text = Account.Iban ?? "";
                txtBic.Text = Account.Bic ?? "";
                chkAmendment.IsChecked = Account.SMNDA;
                CheckSepa();
            }
            finally { _loading = false; }
        }

        private void CheckSepa()
        {
            btnConvert.IsEnabled = false;
            // The previous value of _busy is restored rather than cleared, because
            // Account_TextChanged calls this with _busy already raised and must keep its guard
            // until it finishes.
            bool wasBusy = _busy;
            _busy = true;
            try
            {
                MemberSepaRules.SetText(txtAccount, txtAccount.Text.Replace(" ", ""));
                MemberSepaRules.SetText(txtBic, txtBic.Text.Replace(" ", "").Replace("-", ""));
            }
            finally { _busy = wasBusy; }

            // Tag holds true while the mandate id is empty.
            txtMandateId.Tag = (txtMandateId.Text.Length == 0);
            bool valid = MemberSepaRules.AccountValid(txtAccount.Text);
            // An empty account is not flagged; only text that fails AccountValid is. For example,
            // "" gives valid false and invalid false, so no error label appears.
            bool invalid = !valid && txtAccount.Text.Length > 0;
            txtAccount.Tag = invalid;
            lblInvalidAccount.Visibility = invalid ? Visibility.Visible : Visibility.Collapsed;
            if (valid) btnConvert.IsEnabled = true;
            UpdateAccountLine();
            SetEmpty();
        }

        /// <summary>
        /// Clear is enabled when at least one of the account and BIC has text. Both empty gives 0,
        /// so the button is disabled.
        /// </summary>
        private void SetEmpty() => btnEmpty.IsEnabled = txtAccount.Text.Length + txtBic.Text.Length > 0;

        private void MandateId_TextChanged(object sender, TextChangedEventArgs e)
        {
            // This is skipped during Load, because the CheckSepa call at the end of Load sets the
            // same flag.
            if (!_loading) txtMandateId.Tag = (txtMandateId.Text.Length == 0);
        }

        private void Account_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_busy) return;
            _busy = true;
            try
            {
                CheckSepa();
                string account = txtAccount.Text;
                string current = Account.Iban ?? "";
                // A changed account under an existing mandate is an amendment.
                if (!string.IsNullOrEmpty(Account.MandateId) && current.Length > 1
                    && MemberSepaRules.IbanValid(account)
                    && account.Replace("-", "").Replace(" ", "") != current.Replace("-", "").Replace(" ", ""))
                {
                    chkAmendment.IsChecked = true;
                    chkAmendment.IsEnabled = true;
                }
                // An account longer than 28 characters keeps its first 28 and the caret moves to
                // the end. Because _busy is raised, this reassignment does not re-enter the
                // handler.
                if (account.Length > 28)
                {
                    txtAccount.Text = account.Substring(0, 28);
                    txtAccount.CaretIndex = txtAccount.Text.Length;
                }
                // Only when the "bic_disable_sepa" parameter is exactly "1" does an account
                // starting with "BE" clear and lock the BIC and hide the convert button. Any other
                // account unlocks them again. With any other parameter value, the BIC field is
                // left as it is.
                if (MemberSepaRules.Param(_user, "bic_disable_sepa") == "1")
                {
                    if (txtAccount.Text.StartsWith("BE"))
                    {
                        txtBic.Text = "";
                        txtBic.IsEnabled = false;
                        btnConvert.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        txtBic.IsEnabled = true;
                        btnConvert.Visibility = Visibility.Visible;
                    }
                }
                UpdateAccountLine();
                SetEmpty();
            }
            finally { _busy = false; }
        }

        private void Bic_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_busy) SetEmpty();
        }

        private async void Convert_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled during the await so a second click cannot start another
            // conversion.
            btnConvert.IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var converted = await MemberSepaRules.ConvertAsync(txtAccount.Text, txtBic.Text);
                txtAccount.Text = converted.Item1;
                // The converted account always replaces the text, but a null BIC from the
                // conversion keeps the one already typed. Both assignments fire the text handlers,
                // which re-check the fields.
                txtBic.Text = converted.Item2 ?? txtBic.Text;
            }
            finally
            {
                Mouse.OverrideCursor = null;
                // The window may have closed during the await, so the checks only run again if it
                // is still loaded.
                if (IsLoaded) CheckSepa();
            }
        }

        /// <summary>
        /// The mandate id is kept. Clearing the account fires Account_TextChanged, which re-runs
        /// the checks and disables this button through SetEmpty.
        /// </summary>
        private void Empty_Click(object sender, RoutedEventArgs e)
        {
            txtAccount.Text = "";
            txtBic.Text = "";
            dpSignature.SelectedDate = DateTime.Today;
            chkAmendment.IsChecked = false;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // CheckSepa runs first so the validation below sees the account and BIC without
            // spaces.
            CheckSepa();
            string mandateId = txtMandateId.Text;
            // Mandate id required.
            if (mandateId.Length == 0) { txtMandateId.Focus(); return; }
            string account = txtAccount.Text;
            // An empty or blank account is allowed; only a non-empty account that fails
            // AccountValid blocks the save.
            if (account.Trim().Length > 0 && !MemberSepaRules.AccountValid(account)) { txtAccount.Focus(); return; }

            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // A missing signature date falls back to today, and a missing current employee is
                // recorded as an empty name.
                _member.UpdateSepaCompany(mandateId,
                                          account,
                                          txtBic.Text,
                                          chkAmendment.IsChecked == true,
                                          dpSignature.SelectedDate ?? DateTime.Today,
                                          _user.CurrentEmployee?.FullName ?? "");
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, and the window stays open with Saved
                // still false.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("sepa bedrijf lid " + _member.MemberId + " opslaan: " + ex, "Members");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }

            Saved = true;
            Close();
        }
    }
}
