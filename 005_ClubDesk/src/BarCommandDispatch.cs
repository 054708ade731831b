/*
 * Routes text commands from the companion executable to actions on the main window: opening the
 * cash drawer, clearing the sale's member, adding a reservation, selecting a member by scanned
 * code, and switching or signing out the employee. Handle trims the text and needs a running App
 * whose MainWindow is a MainWindow. It then tests keywords case-insensitively in a fixed order and
 * passes the trimmed remainder to one private handler. OPEN DRAWER is tested before the lock
 * check, so it works on a locked till, while every other command not starting with EMP is dropped
 * while locked.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    internal static class BarCommandDispatch
    {
        /// <summary>
        /// Null becomes empty and surrounding spaces are removed, so an empty or blank command
        /// returns right after being logged.
        /// </summary>
        public static void Handle(string aCommand)
        {
            aCommand = (aCommand ?? string.Empty).Trim();
            DebugLog.Method($"'{aCommand}'");
            if (aCommand.Length == 0) return;

            var app = Application.Current as App;
            // cu may be null here; each handler that needs the user checks it itself, while OPEN
            // DRAWER and CLEAR never use it.
            ConnectedUser cu = app?.ConnectedUser;
            var shell = app?.MainWindow as MainWindow;
            if (shell == null)
            {
                DebugLog.Info($"bericht genegeerd: geen shell", "AppMsg");
                return;
            }
            if (Is(aCommand, "OPEN DRAWER"))
            {
                OpenDrawer(shell);
                return;
            }
            // Bij een vergrendelde kassa komen alleen EMP-berichten door.
            if (shell.IsLocked && !aCommand.StartsWith("EMP", StringComparison.OrdinalIgnoreCase))
            {
                DebugLog.Info($"bericht '{aCommand}' genegeerd: kassa vergrendeld", "AppMsg");
                return;
            }
            if (Is(aCommand, "CLEAR"))
            {
                shell.ClearSaleMember();
                return;
            }
            // Each of these tests is a prefix match, so the handler receives the text after the
            // keyword, for example "17" from "add reservation 17".
            if (StartsWith(aCommand, "ADD RESERVATION", out string reservationId))
            {
                AddReservation(shell, cu, reservationId);
                return;
            }
            if (StartsWith(aCommand, "SELECT", out string barcode))
            {
                SelectMember(shell, cu, barcode);
                return;
            }
            if (StartsWith(aCommand, "EMP", out string employeeId))
            {
                SwitchEmployee(shell, cu, employeeId);
                return;
            }
            DebugLog.Warn($"onbekend bericht van de exe: {aCommand}", "AppMsg");
        }

        /// <summary>
        /// Whole-command match ignoring case: "clear" hits, "CLEAR 1" does not.
        /// </summary>
        private static bool Is(string aCommand, string aKeyword)
            => aCommand.Equals(aKeyword, StringComparison.OrdinalIgnoreCase);

        /// <summary>"SELECT 412" → hit met aRest="412"; hoofdlettergevoeligheid wordt bewaard.</summary>
        private static bool StartsWith(string aCommand, string aKeyword, out string aRest)
        {
            aRest = null;
            if (!aCommand.StartsWith(aKeyword, StringComparison.OrdinalIgnoreCase)) return false;
            // A bare keyword such as "SELECT" still counts as a hit with an empty remainder, which
            // the handlers then reject.
            aRest = aCommand.Substring(aKeyword.Length).Trim();
            return true;
        }

        private static void OpenDrawer(MainWindow aShell)
        {
            // On failure the error text from CashDrawer is both logged and shown to the cashier.
            if (CashDrawer.Open(out string error))
            {
                aShell.Toast(T.Get("msgDrawerOpened"));
                return;
            }
            DebugLog.Warn($"lade openen mislukt: {error}", "AppMsg");
            aShell.Toast(error);
        }

        /// <summary>"SELECT {barcode}" — lid opzoeken op de gescande code.</summary>
        private static void SelectMember(MainWindow aShell, ConnectedUser aUser, string aBarcode)
        {
            // Nothing happens without a connected user or a code; the window is raised before the
            // modal check, so it surfaces even when the lookup is then skipped.
            if (aUser == null || string.IsNullOrEmpty(aBarcode)) return;
            aShell.BringToForeground();
            // While any modal dialog runs on this thread, the member is not routed and the message
            // is dropped.
            if (ComponentDispatcher.IsThreadModal)
            {
                DebugLog.Info($"bericht 'SELECT {aBarcode}' genegeerd: modaal venster open", "AppMsg");
                return;
            }
            Member member = null;
            // A throwing lookup is logged and then handled like no match.
            try { member = MemberSearchWindow.ResolveScan(aUser, aBarcode); }
            catch (Exception ex) { DebugLog.Warn($"lid opzoeken mislukt: {ex.Message}", "AppMsg"); }
            if (member == null)
            {
                // geen lid gevonden → als gewone scan afhandelen
                ScannerDispatch.Handle(aBarcode);
                return;
            }
            aShell.RouteScannedMember(member);
        }

        /// <summary>
        /// "EMP {id}" — medewerker aanmelden; "EMP 0" vergrendelt het scherm.
        /// </summary>
        private static void SwitchEmployee(MainWindow aShell, ConnectedUser aUser, string aEmployeeId)
        {
            // The id must parse as an integer; "EMP" alone or "EMP abc" is logged and ignored.
            if (!int.TryParse(aEmployeeId, out int id)) { DebugLog.Warn($"bericht EMP met ongeldig id: '{aEmployeeId}'", "AppMsg"); return; }
            // Sign-out is handled before the user check, so the screen locks even without a
            // connected user.
            if (id == 0)
            {
                // "EMP 0" = uitgemeld → scherm vergrendelen
                aShell.LockShell();
                return;
            }
            if (aUser == null) return;
            Employee e = null;
            // An id not found in the loaded list is loaded by constructing an Employee; e stays
            // null only when that lookup or construction throws, which leads to the not-found
            // toast.
            try { e = aUser.Employees?.FindById(id) ?? new Employee(aUser, id); }
            catch (Exception ex) { DebugLog.Warn($"medewerker {id} laden mislukt: {ex.Message}", "AppMsg"); }
            if (e == null) { aShell.Toast(T.Get("msgEmployeeNotFound", id)); return; }
            // A found employee still needs sign-in rights from EmployeeAccess before the shell
            // signs them in.
            if (!EmployeeAccess.CanSignIn(e))
            {
                DebugLog.Info($"EMP{id} geweigerd: geen toegang tot de app", "AppMsg");
                aShell.Toast(T.Get("msgEmployeeNoAccessToApp", e.FullName));
                return;
            }
            aShell.SignInScannedEmployee(e);
        }

        private static void AddReservation(MainWindow aShell, ConnectedUser aUser, string aReservationId)
        {
            if (aUser == null) return;
            // Only positive integers pass: "ADD RESERVATION 0" or "-5" is logged and dropped, "ADD
            // RESERVATION 17" adds reservation 17 to the sale.
            if (!int.TryParse(aReservationId, out int reservationId) || reservationId <= 0)
            {
                DebugLog.Warn($"bericht ADD RESERVATION met ongeldig nummer: '{aReservationId}'", "AppMsg");
                return;
            }
            aShell.BringToForeground();
            aShell.AddReservationToSale(reservationId);
        }
    }
}
