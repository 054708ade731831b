/*
 * Edits the startup employee and idle time kept in ClientSettings, and the club's default leave
 * allowance kept as a club parameter. The constructor runs Load while _loading is true, so the
 * first values do not count as edits. After that, each change marks the window dirty. The Save
 * button, SaveRequested and the closing prompt all go through Write, which checks the employee and
 * writes the settings. The club_group_policy parameter can lock the employee choice or the whole
 * panel.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>Instellingen → Personeel: opstartmedewerker, inactiviteitstijd en het standaard
    /// verlofrecht per jaar van de club (clubparameter <c>employee_leave_allowance</c>).</summary>
    public partial class EmployeeSettingsWindow : ConfigWindow
    {
        /// <summary>
        /// Idle time stays within 30 to 1000 and arrow keys move it by 5. Leave allowance stays
        /// within 0 to 400 and moves by 0.5.
        /// </summary>
        private const int IdleMin = 30, IdleMax = 1000, IdleStep = 5;
        private const decimal LeaveMin = 0m, LeaveMax = 400m, LeaveStep = 0.5m;
        private const string LeaveParameter = "employee_leave_allowance";
        private readonly ConnectedUser _user;
        private readonly ClientSettings _settings;
        private readonly int _clubId;
        /// <summary>
        /// The loaded value and its shown text are both kept, so Write can tell whether the leave
        /// allowance really changed.
        /// </summary>
        private decimal _leaveAllowanceLoaded;
        private string _leaveTextLoaded = string.Empty;
        /// <summary>
        /// _closingDecided stops the closing prompt after a successful Save. _loading stays true
        /// until the constructor's Load has finished.
        /// </summary>
        private bool _edited, _closingDecided, _loading = true;

        public EmployeeSettingsWindow(Window aOwner, ConnectedUser aUser, ClientSettings aSettings = null)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            // With no settings passed and no App settings, _settings stays null and Write then
            // refuses to save.
            _settings = aSettings ?? (Application.Current as App)?.ClientSettings;
            // Without a current club, club id 0 is used for every parameter read and write.
            _clubId = _user.CurrentClub?.Id ?? 0;
            Load();
            _loading = false;

            // Escape is left to the employee drop-down while it is open. Only when it is closed
            // does Escape close the window.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape && !cmbEmployee.IsDropDownOpen) { e.Handled = true; Close(); } };
            // Saving through SaveRequested only works while the save button is enabled, so a panel
            // locked by club policy cannot be saved this way.
            SaveRequested += () => { if (btnSaveAndClose.IsEnabled) Save_Click(btnSaveAndClose, null); };
            Closing += Window_Closing;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

        private void Field_Changed(object sender, RoutedEventArgs e)
        {
            if (_loading || !IsInitialized) return;
            _edited = true;
            RecordState = ConfigRecordState.Dirty;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only for unsaved edits that can still be saved, and not after
            // Save has already closed the window.
            if (_closingDecided || !_edited || !btnSaveAndClose.IsEnabled) return;
            bool? choice = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
            // Dismissing the dialog keeps the window open. "Save" closes only if Write succeeds,
            // and "Don't save" closes without writing.
            if (choice == null) { e.Cancel = true; return; }
            if (choice == true && !Write()) e.Cancel = true;
        }

        /// <summary>Toont de melding van het vaste clubbeleid.</summary>
        private void ShowPolicy(string aText)
        {
            txtPolicy.Text = aText;
            barPolicy.Visibility = Visibility.Visible;
        }

        private string Policy
        {
            get
            {
                string value = string.Empty;
                try { value = _user.GetParameterValue("club_group_policy", _clubId) ?? string.Empty; } catch { }
                // An empty or unreadable parameter counts as "0", meaning no policy. Only the
                // first character is returned.
                return value.Length == 0 ? "0" : value.Substring(0, 1);
            }
        }

        private void Load()
        {
            int idle = _settings?.EmployeeIdleTime ?? 0;
            // A stored idle time of 10 shows as 30, and 2000 shows as 1000. Zero or less means the
            // idle timeout is off.
            if (idle > 0) { txtIdleTime.Text = ClampIdle(idle).ToString(); txtIdleTime.IsEnabled = true; chkEmployee.IsChecked = true; }
            else chkEmployee.IsChecked = false;

            var items = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, string>>
                { new System.Collections.Generic.KeyValuePair<int, string>(0, string.Empty) };
            // If the employee list cannot be read, the combo still gets the empty entry.
            try { foreach (Employee employee in _user.Employees) if (employee.EmployeeId > 0) items.Add(new System.Collections.Generic.KeyValuePair<int, string>(employee.EmployeeId, employee.FullName)); }
            catch (Exception aEx) { DebugLog.Warn("personeel instellingen: medewerkers: " + aEx.Message, "Employee"); }
            cmbEmployee.ItemsSource = items;
            cmbEmployee.SelectedIndex = 0;

            try { _leaveAllowanceLoaded = new EmployeeLeaves(_user, 0).ClubDefaultAllowance(_clubId); }
            catch (Exception aEx) { DebugLog.Warn("personeel instellingen: verlofrecht: " + aEx.Message, "Employee"); _leaveAllowanceLoaded = 20m; }
            _leaveTextLoaded = FormatLeave(ClampLeave(_leaveAllowanceLoaded));
            txtLeaveAllowance.Text = _leaveTextLoaded;

            int lDefault = _settings?.EmployeeDefault ?? 0;
            // A saved default that is no longer in the list leaves the empty entry selected.
            if (lDefault > 0 && items.Any(p => p.Key == lDefault)) cmbEmployee.SelectedValue = lDefault;

            string policy = Policy;
            // Policy "1" locks only the employee choice. Any other digit is treated as an employee
            // id that fixes the startup employee.
            if (policy == "1") { cmbEmployee.IsEnabled = false; ShowPolicy(T.Or("msgClubPolicyStartupFixed", "Opstartmedewerker vastgelegd door het clubbeleid.")); }
            else if (policy != "0" && int.TryParse(policy, out int lPolicyEmployee))
            {
                try
                {
                    // The constructor serves as the existence check. If it throws, only a message
                    // is shown and the settings stay editable.
                    Employee e = new Employee(_user, lPolicyEmployee);
                    pnlSettings.IsEnabled = false;
                    btnSaveAndClose.IsEnabled = false;
                    ShowPolicy(T.Or("msgClubPolicyEmployee", "Vastgelegd door het clubbeleid: deze pc start op met {0}.").Replace("{0}", e.FullName));
                }
                catch (Exception) { ShowPolicy(T.Or("msgClubPolicyEmployeeNotFound", "Vastgelegd door het clubbeleid, maar medewerker {0} bestaat niet (meer).").Replace("{0}", lPolicyEmployee.ToString())); }
            }
        }

        private void Employee_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // Events raised before the window is initialized are ignored.
            if (!IsInitialized) return;
            txtIdleTime.IsEnabled = chkEmployee.IsChecked == true;
            Field_Changed(sender, e);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (!Write()) return;
            _closingDecided = true;
            Close();
        }

        private bool Write()
        {
            // Without settings nothing is written, and the window stays open.
            if (_settings == null) { MessageDialog.Warn(this, "ClientSettings"); return false; }

            // The startup employee is only written when no club policy is set.
            if (Policy == "0")
            {
                int lNewDefault = cmbEmployee.SelectedValue is int value ? value : 0;
                if (lNewDefault > 0)
                {
                    try
                    {
                        // An unknown id stops Write before anything else is saved. An inactive
                        // employee is still saved, but with a warning.
                        Employee e = new Employee(_user, lNewDefault);
                        _settings.EmployeeDefault = lNewDefault;
                        if (!e.Active) MessageDialog.Warn(this, e.FullName + " " + T.Or("CHKNONACTIVE", "niet actief"));
                    }
                    catch (Exception)
                    {
                        MessageDialog.Warn(this, T.Get("msgEmployeeNotFound", lNewDefault));
                        return false;
                    }
                }
                else { cmbEmployee.SelectedIndex = 0; _settings.EmployeeDefault = 0; }
            }

            // An unchecked box stores 0, which Load reads as "idle timeout off".
            _settings.EmployeeIdleTime = chkEmployee.IsChecked == true ? IdleTime() : 0;

            try
            {
                decimal leaveAllowance = LeaveAllowance();
                // Alleen bij gewijzigde clubdefault de clubparameter schrijven.
                if (txtLeaveAllowance.Text.Trim() != _leaveTextLoaded && leaveAllowance != _leaveAllowanceLoaded)
                    UpdateParameter(leaveAllowance.ToString(CultureInfo.InvariantCulture), LeaveParameter);
                // The parameters are refreshed on every successful Write, even when nothing was
                // changed.
                _user.Parameters.Refresh();
            }
            catch (Exception ex) { DebugLog.Warn("personeel instellingen: opslaan: " + ex, "Employee"); MessageDialog.Warn(this, ex.Message); return false; }

            // Clearing _edited means the closing prompt does not show again after a save from
            // SaveRequested.
            _edited = false;
            return true;
        }

        /// <summary>Insert als de parameter nog niet bestaat, anders Update.</summary>
        private void UpdateParameter(string aValue, string aName)
        {
            // Existence, insert and update all use the current club id; an
            // empty value always goes to Update.
            if (aValue.Length > 0 && !_user.Parameters.HasParameter(aName, _clubId))
                _user.Parameters.Insert(aName, aValue, _clubId);
            else
                _user.Parameters.Update(aValue, aName, string.Empty, _clubId);
        }

        private static int ClampIdle(int aValue) => Math.Max(IdleMin, Math.Min(IdleMax, aValue));

        /// <summary>
        /// Text that cannot be parsed gives the minimum of 30, and "5" also gives 30.
        /// </summary>
        private int IdleTime() => int.TryParse(txtIdleTime.Text.Trim(), out int parsed) ? ClampIdle(parsed) : IdleMin;

        private static decimal ClampLeave(decimal aValue) => Math.Max(LeaveMin, Math.Min(LeaveMax, aValue));

        private static string FormatLeave(decimal aValue) => aValue.ToString("0.0", CultureInfo.CurrentCulture);

        private decimal LeaveAllowance()
        {
            // A comma becomes a dot before invariant parsing, so "22,46" gives 22.46 and rounds to
            // 22.5. Text that cannot be parsed falls back to the loaded value.
            return decimal.TryParse(txtLeaveAllowance.Text.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value)
                ? ClampLeave(Math.Round(value, 1))
                : ClampLeave(_leaveAllowanceLoaded);
        }

        /// <summary>
        /// Only typed text is filtered. A key that does not type a character, such as Backspace, is
        /// not seen here.
        /// </summary>
        private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e) => e.Handled = !e.Text.All(char.IsDigit);

        private void Decimal_PreviewTextInput(object sender, TextCompositionEventArgs e) => e.Handled = !e.Text.All(c => char.IsDigit(c) || c == ',' || c == '.');

        private void IdleTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Up && e.Key != Key.Down) return;
            // Each step starts from the parsed and clamped value, so 30 with Down gives 25, which
            // is clamped back to 30.
            txtIdleTime.Text = ClampIdle(IdleTime() + (e.Key == Key.Up ? IdleStep : -IdleStep)).ToString();
            txtIdleTime.CaretIndex = txtIdleTime.Text.Length;
            e.Handled = true;
        }

        private void IdleTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // On leaving the field, "2000" is rewritten as "1000". The text is changed only when
            // it differs.
            string lNormalized = IdleTime().ToString();
            if (txtIdleTime.Text != lNormalized) txtIdleTime.Text = lNormalized;
        }

        private void LeaveAllowance_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Up && e.Key != Key.Down) return;
            // 399.5 with Up gives 400, and another Up stays at 400 after clamping.
            txtLeaveAllowance.Text = FormatLeave(ClampLeave(LeaveAllowance() + (e.Key == Key.Up ? LeaveStep : -LeaveStep)));
            txtLeaveAllowance.CaretIndex = txtLeaveAllowance.Text.Length;
            e.Handled = true;
        }

        private void LeaveAllowance_LostFocus(object sender, RoutedEventArgs e)
        {
            // On leaving the field, the text is rewritten as the parsed, rounded and clamped value
            // with one decimal.
            string normalized = FormatLeave(LeaveAllowance());
            if (txtLeaveAllowance.Text != normalized) txtLeaveAllowance.Text = normalized;
        }
    }
}
