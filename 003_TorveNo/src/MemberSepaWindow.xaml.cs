/*
 * Shows a modal dialog for editing a member's own SEPA mandate: the mandate id, the account, the
 * BIC, the signature date, the amendment flag and a mandate status picked by index from Statuses.
 * Load fills the fields and, for a DebtCollection mandate when the employee lacks coda rights,
 * locks the window through _locked, which later checks also respect. Account and BIC edits both go
 * through AccountChanged to strip, truncate and validate, and _busy keeps text set by code from
 * re-entering the handlers. The BIC handler also cuts the text to 11 characters and may append a
 * suggestion. Save validates the mandate id, account and BIC, writes the status and SEPA data
 * through Member, and closes with Saved set only on success.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // Member SEPA mandate — one card under the member header. The account and
    // BIC are checked as they are typed.
    public partial class MemberSepaWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly Member _member;
        private bool _busy;       // a program change in the fields — never re-runs the handlers
        private bool _loading;
        /// <summary>
        /// Set only in Load. CheckSepa and SetEmpty read it so that the convert and clear buttons
        /// stay disabled for a locked mandate.
        /// </summary>
        private bool _locked;
        private int _bicTyped;    // caret for the BIC autocompletion

        // The stored status is the index.
        private static string[] Statuses() => new[]
        {
            T.Or("lblSepaNoMandate", "Geen mandaat"),
            T.Or("lblnew", "Nieuw"),
            T.Or("lblValid", "Geldig"),
            T.Or("lblInvalid", "Niet geldig"),
            "DebtCollection",
        };

        public bool Saved { get; private set; }

        /// <summary>
        /// A null user or member returns false without showing the dialog. Otherwise the result is
        /// true only after a successful save.
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            if (aUser == null || aMember == null) return false;
            var dialog = new MemberSepaWindow(aOwner, aUser, aMember);
            dialog.ShowDialog();
            return dialog.Saved;
        }

        private bool _suggestBics = true; // off for Morocco

        public MemberSepaWindow(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            _member = aMember;
            InitUi();
            Load();
            Loaded += (s, e) =>
            {
                txtMandateId.Focus();
                txtMandateId.CaretIndex = txtMandateId.Text.Length;
            };
        }

        /// <summary>
        /// The current employee can be null; every use treats null as having no coda rights and an
        /// empty name.
        /// </summary>
        private Employee Emp => _user.CurrentEmployee;

        private void InitUi()
        {
            cmbStatus.ItemsSource = Statuses();
            dpSignature.DisplayDateStart = new DateTime(1900, 1, 1);
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape) { e.Handled = true; Close(); }
            };
            // Unlike the company dialog, this route checks btnSave.IsEnabled first, so a locked
            // mandate cannot be saved this way either.
            SaveRequested += () => { if (btnSave.IsEnabled) Save_Click(this, null); };
        }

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
                Title = MemberHeader.WindowTitle(T.Or("lblsepa", "SEPA"), _member.FullName);
                header.FullName = _member.FullName;
                header.MemberId = _member.MemberId;

                btnConvert.Visibility = MemberSepaRules.Param(_user, "iban_convert_url").Length > 0 ? Visibility.Visible : Visibility.Collapsed;
                // Morocco hides the convert button whatever the parameter says and turns off BIC
                // suggestions for the rest of the window's life.
                if (MemberSepaRules.IsMorocco(_user)) { btnConvert.Visibility = Visibility.Collapsed; _suggestBics = false; }

                // No mandate id yet: pre-fill a default one.
                txtMandateId.Text = _member.HasSepaMandateId ? _member.SepaMandateId : MemberSepaRules.DefaultMandateId(_user, _member, "");
                // Without a stored signature date, today is shown.
                dpSignature.SelectedDate = _member.HasSepaSignatureDate ? _member.SepaSignatureDate : DateTime.Today;
                if (_member.IBAN.Length == 0)
                {
                    // No mandate yet — it's a new one, not an amendment.
                    chkAmendment.IsChecked = false;
                    chkAmendment.IsEnabled = false;
                }

                // These assignments fire the text handlers, because _busy is false. The BIC one
                // skips its suggestion because _loading is true. The stored amendment flag is set
                // after them so that it overrides any tick the account check made.
                txtAccount.Text = _member.IBAN;
                txtBic.Text = _member.BIC;
                chkAmendment.IsChecked = _member.SepaAmendment;
                int status = (int)_member.SepaMandateStatus;
                // A stored status outside 0 to 4 shows as index 0; for example, 7 becomes 0.
                cmbStatus.SelectedIndex = (status >= 0 && status <= 4) ? status : 0;
                txtStatusTimestamp.Text = _member.SepaMandateStatusTimestamp.HasValue
                    ? _member.SepaMandateStatusTimestamp.Value.ToString("dd/MM/yyyy H:mm") : "";
                string unpaid = _member.SepaMandateCode ?? "";
                // The status code line appears only for a non-blank code, and the description is
                // added after " · " only when the lookup returns text.
                if (unpaid.Trim().Length > 0)
                {
                    string desc = BankBatch.GetUnpaidSepaDescription(unpaid) ?? "";
                    txtCode.Text = T.Or("lblMandateStatusCode", "Statuscode") + " " + unpaid + (desc.Length > 0 ? " · " + desc : "");
                    txtCode.Visibility = Visibility.Visible;
                }

                // The checks run before the lock below, so the buttons that CheckSepa enables here
                // are disabled again afterwards. Later calls honour _locked themselves.
                CheckSepa();

                // Only an employee allowed to handle codas may change the status;
                // for the others a DebtCollection mandate is locked.
                cmbStatus.IsEnabled = Emp?.AllowCoda ?? false;
                if (_member.SepaMandateStatus == SepaStatusType.DebtCollection && !(Emp?.AllowCoda ?? false))
                {
                    _locked = true;
                    btnSave.IsEnabled = false;
                    btnEmpty.IsEnabled = false;
                    btnConvert.IsEnabled = false;
                    // Disabling the card disables every field inside it as well.
                    card.IsEnabled = false;
                }
            }
            finally { _loading = false; }
            // After loading, the whole stored BIC counts as typed text for the first suggestion.
            _bicTyped = txtBic.Text.Length;
        }

        // --- live checks -------------------------------------------------

        private void CheckSepa()
        {
            btnConvert.IsEnabled = false;
            bool wasBusy = _busy;
            _busy = true;
            try
            {
                // Strip spaces, and hyphens from the BIC.
                MemberSepaRules.SetText(txtAccount, txtAccount.Text.Replace(" ", ""));
                MemberSepaRules.SetText(txtBic, txtBic.Text.Replace(" ", "").Replace("-", ""));
            }
            finally { _busy = wasBusy; }

            txtMandateId.Tag = (txtMandateId.Text.Length == 0);

            bool valid = MemberSepaRules.AccountValid(txtAccount.Text);
            bool invalid = !valid && txtAccount.Text.Length > 0;
            txtAccount.Tag = invalid;
            lblInvalidAccount.Visibility = invalid ? Visibility.Visible : Visibility.Collapsed;
            // Converting needs both a valid account and an unlocked mandate.
            if (valid && !_locked) btnConvert.IsEnabled = true;
            // The BIC error is only raised by Save_Click, so any edit or check clears an earlier
            // BIC error.
            txtBic.Tag = false;
            lblInvalidBic.Visibility = Visibility.Collapsed;
            UpdateAccountLine();
            SetEmpty();
        }

        private void SetEmpty() => btnEmpty.IsEnabled = !_locked && (txtAccount.Text.Length + txtBic.Text.Length > 0);

        private void MandateId_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_loading) txtMandateId.Tag = (txtMandateId.Text.Length == 0);
        }

        private void Account_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_busy) return;
            AccountChanged();
        }

        /// <summary>
        /// Both text handlers share this method, so an edit to either field strips, truncates and
        /// re-validates both.
        /// </summary>
        private void AccountChanged()
        {
            _busy = true;
            try
            {
                CheckSepa();
                string account = txtAccount.Text;
                // A changed account under an existing mandate is an amendment.
                if (_member.HasSepaMandateId && _member.IBAN.Length > 1
                    && MemberSepaRules.IbanValid(account)
                    && account.Replace("-", "").Replace(" ", "") != _member.IBAN.Replace("-", "").Replace(" ", ""))
                {
                    chkAmendment.IsChecked = true;
                    chkAmendment.IsEnabled = true;
                }
                // MaxIBANLength 28.
                if (account.Length > 28) { txtAccount.Text = account.Substring(0, 28); txtAccount.CaretIndex = txtAccount.Text.Length; }
                // A Belgian account carries its bank in the number — no other BIC.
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
            if (_busy) return;
            // The typed length is read before AccountChanged. AccountChanged lowers _busy in its
            // finally block, which is why the flag is raised again just below.
            int typed = _bicTyped;
            AccountChanged();
            _busy = true;
            try
            {
                // A BIC longer than 11 characters keeps its first 11, with the caret at the end.
                if (txtBic.Text.Length > 11) { txtBic.Text = txtBic.Text.Substring(0, 11); txtBic.CaretIndex = txtBic.Text.Length; }
                // A suggestion is only offered while the BIC box has keyboard focus, so text that
                // code sets while the focus is elsewhere gets none.
                if (_suggestBics && !_loading && txtBic.IsKeyboardFocused) MemberSepaRules.AppendBic(txtBic, typed);
            }
            finally { _busy = false; }
            // With a selection present, its start marks the end of the typed part; without one,
            // the full text length is used.
            _bicTyped = txtBic.SelectionLength > 0 ? txtBic.SelectionStart : txtBic.Text.Length;
            SetEmpty();
        }

        // The NotSent row only shows for DebtCollection.
        private void Status_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            rowNotSent.Visibility = cmbStatus.SelectedIndex == 4 ? Visibility.Visible : Visibility.Collapsed;
        }

        // --- actions ------------------------------------------------------

        private async void Convert_Click(object sender, RoutedEventArgs e)
        {
            btnConvert.IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Unlike the company dialog, a failed conversion is caught here: it is logged and
                // shown only if the window is still open, and the checks still run in finally.
                var converted = await MemberSepaRules.ConvertAsync(txtAccount.Text, txtBic.Text);
                txtAccount.Text = converted.Item1;
                txtBic.Text = converted.Item2 ?? txtBic.Text;
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("sepa lid " + _member.MemberId + " omzetten: " + ex, "Members");
                if (IsLoaded) MessageDialog.Warn(this, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                if (IsLoaded) CheckSepa();
            }
        }

        // Empty account and BIC, today, untick, and no mandate — unless the
        // status is DebtCollection.
        private void Empty_Click(object sender, RoutedEventArgs e)
        {
            txtAccount.Text = "";
            txtBic.Text = "";
            dpSignature.SelectedDate = DateTime.Today;
            chkAmendment.IsChecked = false;
            // Clearing resets the status to index 0 unless it is index 4; the mandate id is kept.
            if (cmbStatus.SelectedIndex != 4)
                cmbStatus.SelectedIndex = 0;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            CheckSepa();
            string mandateId = txtMandateId.Text;
            // Mandate id required; an empty signature date falls back to today.
            if (mandateId.Length == 0) { txtMandateId.Focus(); return; }
            string account = txtAccount.Text;
            if (account.Trim().Length > 0 && !MemberSepaRules.AccountValid(account)) { txtAccount.Focus(); return; }
            string bic = txtBic.Text;
            // The BIC is only validated when it is non-empty; a failure shows the BIC error and
            // keeps the window open.
            if (bic.Length > 0 && !MemberSepaRules.BicValid(bic))
            {
                txtBic.Tag = true;
                lblInvalidBic.Visibility = Visibility.Visible;
                txtBic.Focus();
                return;
            }
            txtBic.Tag = false;

            var signDate = dpSignature.SelectedDate ?? DateTime.Today;
            bool amendment = chkAmendment.IsChecked == true;
            string by = Emp?.FullName ?? "";
            // The mandate id counts as changed when it differs from the stored one, with a null
            // stored id treated as "". In that case the status call runs before UpdateSepa.
            bool nieuweMandaatId = mandateId != (_member.SepaMandateId ?? "");
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // A new index is passed only when the combo is enabled, something is selected and
                // it differs from the stored status. For example, stored 2 and picked 3 pass 3;
                // otherwise UpdateSepa gets -1 and the status call reuses the stored value.
                if (cmbStatus.IsEnabled && cmbStatus.SelectedIndex >= 0 && cmbStatus.SelectedIndex != (int)_member.SepaMandateStatus)
                {
                    if (nieuweMandaatId) _member.UpdateSepaMandateStatus(cmbStatus.SelectedIndex, "");
                    _member.UpdateSepa(mandateId, account, bic, amendment, signDate, false, by, cmbStatus.SelectedIndex);
                }
                else
                {
                    if (nieuweMandaatId) _member.UpdateSepaMandateStatus((int)_member.SepaMandateStatus, "");
                    _member.UpdateSepa(mandateId, account, bic, amendment, signDate, false, by, -1);
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown, and the dialog stays open with Saved
                // still false.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("sepa lid " + _member.MemberId + " opslaan: " + ex, "Members");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }

            Saved = true;
            Close();
        }
    }
}
