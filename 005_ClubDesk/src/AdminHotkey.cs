using System;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities;

namespace Club_Desk
{
    /// <summary>
    /// Admin mode hotkey: Ctrl+Shift plus the key configured per club via the
    /// admin_mode_char parameter; the employee the hotkey switches to comes from
    /// admin_mode_emp_id (default 1).
    /// </summary>
    internal static class AdminHotkey
    {
        /// <summary>True for Ctrl+Shift plus the club's configured admin key (never matches
        /// when no key is configured -- ResolveKey returns None then).</summary>
        public static bool IsChord(KeyEventArgs e, ConnectedUser cu)
        {
            var mods = Keyboard.Modifiers;
            // Only Ctrl and Shift are tested, so the chord still matches when Alt or Windows is
            // also held.
            if ((mods & (ModifierKeys.Control | ModifierKeys.Shift)) != (ModifierKeys.Control | ModifierKeys.Shift))
                return false;
            // The key is read from the parameter on every call rather than cached here.
            var key = ResolveKey(cu);
            return key != Key.None && e.Key == key;
        }

        /// <summary>admin_mode_char resolved as a WPF Key; unset or unparseable -> None.</summary>
        public static Key ResolveKey(ConnectedUser cu)
        {
            try
            {
                // Without a current club the parameter is looked up for club id 0.
                var c = cu?.GetParameterValue("admin_mode_char", cu.CurrentClub?.Id ?? 0);
                // Enum.TryParse ignores case here and also accepts a numeric string, which becomes
                // the Key with that value.
                if (!string.IsNullOrWhiteSpace(c) && Enum.TryParse(c.Trim(), true, out Key k))
                    return k;
            }
            catch { /* parameter lookup failure == unset */ }
            return Key.None;
        }

        /// <summary>The employee the admin mode changes to: admin_mode_emp_id (default 1).
        /// Returns null with a user-facing error when there is no connection, the employee
        /// doesn't exist, is inactive, or has no access to the current club.</summary>
        public static Employee ResolveEmployee(ConnectedUser cu, out string error)
        {
            error = null;
            if (cu is null) { error = T.Get("msgNoConnection"); return null; }

            int id = 1;
            try
            {
                // A non-numeric, zero or negative value keeps the default employee id 1.
                if (int.TryParse(cu.GetParameterValue("admin_mode_emp_id", cu.CurrentClub?.Id ?? 0), out var v) && v > 0)
                    id = v;
            }
            catch { /* default 1 */ }

            Employee target;
            // Builds the employee directly when the list is missing or has no match; an exception
            // from either path becomes the error text.
            try { target = cu.Employees?.FindById(id) ?? new Employee(cu, id); }
            catch (Exception ex) { error = ex.Message; return null; }
            if (target is null) { error = T.Get("msgEmployeeNotFound", id.ToString()); return null; }
            // Activity is checked before club access, so an inactive employee reports as inactive
            // even without access.
            if (!target.Active) { error = T.Get("msgEmployeeNotActive", id.ToString()); return null; }
            try {
                if (!target.HasClubAccess(cu.CurrentClub?.Id ?? 0)) { error = T.Get("msgNoClubAccess"); return null; }
            }
            catch (Exception ex) { error = ex.Message; return null; }
            return target;
        }
    }
}
