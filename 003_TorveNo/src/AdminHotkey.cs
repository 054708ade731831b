/*
 * Decides whether a key press is the admin-mode chord and picks the employee to log in as, using
 * per-club parameters read through ConnectedUser. IsChord needs Ctrl and Shift held and compares
 * the key with ResolveKey's result. ResolveEmployee returns either a usable employee or null, with
 * a translated or exception message in error.
 */
using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Ctrl+Shift+&lt;key&gt; chord for admin mode.</summary>
    internal static class AdminHotkey
    {
        /// <summary>True when `e` is the configured Ctrl+Shift+letter chord.</summary>
        public static bool IsChord(System.Windows.Input.KeyEventArgs e, ConnectedUser cu)
        {
            // Masks to Ctrl and Shift only, so both must be held, but an extra modifier such as
            // Alt does not stop the match.
            if ((System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)) !=
                (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift))
            {
                return false;
            }
            // Key.None means no chord is configured, and the comparison below keeps it from
            // matching any key.
            System.Windows.Input.Key lKey = ResolveKey(cu);
            return lKey != System.Windows.Input.Key.None && e.Key == lKey;
        }

        /// <summary>Admin-mode letter (admin_mode_char); None when not configured.</summary>
        public static System.Windows.Input.Key ResolveKey(ConnectedUser cu)
        {
            try
            {
                int lClubId = cu?.CurrentClub?.Id ?? 0;
                string lChar = cu?.GetParameterValue("admin_mode_char", lClubId);
                System.Windows.Input.Key lKey;
                // The parse of the Key enum name ignores case, so "f" gives Key.F. Blank or
                // unknown text falls through to None, as does any exception swallowed below.
                if (!string.IsNullOrWhiteSpace(lChar) && Enum.TryParse(lChar.Trim(), true, out lKey))
                {
                    return lKey;
                }
            }
            catch
            {
            }
            return System.Windows.Input.Key.None;
        }

        /// <summary>Employee to log in as (admin_mode_emp_id, default employee 1); sets the error reason when not usable.</summary>
        public static Employee ResolveEmployee(ConnectedUser cu, out string error)
        {
            error = null;
            if (cu == null)
            {
                error = T.Get("msgNoConnection");
                return null;
            }
            // Employee 1 is used unless the parameter parses to a positive integer, so "0", "-3",
            // text or a failed lookup keep 1.
            int lEmpId = 1;
            try
            {
                int lParsed;
                if (int.TryParse(cu.GetParameterValue("admin_mode_emp_id", cu.CurrentClub?.Id ?? 0), out lParsed) && lParsed > 0)
                {
                    lEmpId = lParsed;
                }
            }
            catch
            {
            }
            Employee lEmp;
            try
            {
                // When cu.Employees is null or lacks the id, the employee is built with new
                // Employee(cu, id), and exceptions from either path become the error text.
                lEmp = cu.Employees?.FindById(lEmpId) ?? new Employee(cu, lEmpId);
            }
            catch (Exception lEx)
            {
                error = lEx.Message;
                return null;
            }
            if (lEmp == null)
            {
                error = T.Get("msgEmployeeNotFound", lEmpId, "", "");
                return null;
            }
            if (!lEmp.Active)
            {
                error = T.Get("msgEmployeeNotActive", lEmpId, "", "");
                return null;
            }
            try
            {
                // A failure in the access check refuses the employee, because the catch below
                // sets the error.
                if (!lEmp.HasClubAccess(cu.CurrentClub?.Id ?? 0))
                {
                    error = T.Get("msgNoClubAccess");
                    return null;
                }
            }
            catch (Exception lEx)
            {
                error = lEx.Message;
                return null;
            }
            return lEmp;
        }
    }
}
