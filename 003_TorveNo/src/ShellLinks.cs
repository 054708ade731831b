using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;

namespace TorveNo
{
    /// <summary>
    /// Links between screens, which would otherwise reference each other.  The owner attaches the
    /// actions; until then a click shows a gentle notice rather than silence.
    /// </summary>
    public static class ShellLinks
    {
        /// <summary>Shown when there is nothing to open.</summary>
        public static Action<string> NotAvailable;

        /// <summary>
        /// All actions stay null until the shell assigns them, and every caller must allow for
        /// null.
        /// </summary>
        public static Action<string> Inform;

        public static Action<string, string, string> Toast;

        public static void Notice(string aKey, string aFallback = null)
        {
            // Without a translation the fallback is shown, and without a fallback the key itself.
            NotAvailable?.Invoke(T.Or(aKey, aFallback ?? aKey));
        }

        /// <summary>The shell opens the invoice in its Invoices tab.</summary>
        public static Action<int, List<int>> OpenInvoice;

        public static Action<int, List<int>> OpenInvoiceWindow;

        public static Action<int, List<int>> OpenLead;

        public static Action<int, List<int>> OpenLeadWindow;

        /// <summary>Assigned by the shell: show a member in the Leden screen.</summary>
        public static Action<int, List<int>> OpenMemberTab;

        public static Action<int, List<int>> OpenMemberWindow;

        public static Action<int, string> OpenMemberWindowOnTab;

        public static Action<string> CheckInMember;

        /// <summary>An invoice changed.</summary>
        public static event Action<int> InvoiceChanged;

        /// <summary>An invoice was removed.</summary>
        public static event Action<int> InvoiceRemoved;

        /// <summary>
        /// A failing subscriber is logged and swallowed so the screen that saved the invoice
        /// carries on; later subscribers in the chain are skipped.
        /// </summary>
        public static void RaiseInvoiceChanged(int aId)
        {
            try
            {
                InvoiceChanged?.Invoke(aId);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("InvoiceChanged: " + ex.Message, "Invoice");
            }
        }

        public static void RaiseInvoiceRemoved(int aId)
        {
            try
            {
                InvoiceRemoved?.Invoke(aId);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("InvoiceRemoved: " + ex.Message, "Invoice");
            }
        }

        /// <summary>A member opens from any screen — in the shell's Leden screen, otherwise a notice is shown.</summary>
        public static void OpenMember(int aId, List<int> aList = null)
        {
            // Without a shell handler the user gets a notice instead of nothing happening.
            if (OpenMemberTab != null)
            {
                OpenMemberTab(aId, aList);
            }
            else
            {
                Notice("lblmemberfile", "Ledenfiche");
            }
        }

        /// <summary>An employee opens the Employees screen.</summary>
        public static Action<int, List<int>> OpenEmployeeTab;

        public static Action<int, List<int>> OpenEmployeeWindow;

        public static Action<int> CheckInEmployee;

        public static void OpenEmployee(int aId, List<int> aList = null)
        {
            if (OpenEmployeeTab != null)
            {
                OpenEmployeeTab(aId, aList);
            }
            else
            {
                Notice("BTNEMPLOYEES", "Medewerkers");
            }
        }
    }
}
