using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Records maintenance edits in the change log under the MAINTENANCE object type,
    /// and lists the club's maintenance change history.
    /// </summary>
    public class MaintenanceAudit : BusinessObject
    {
        public MaintenanceAudit(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Logs one edit, with change_object_id 0.
        /// </summary>
        public void Log(string aAction, string aOldValue = "", string aNewValue = "", int aOwnerId = 0)
        {
            // Dots in the action are replaced with spaces before logging.
            WriteChangeLog("MAINTENANCE", 0, null, (aAction ?? string.Empty).Replace('.', ' '), aOldValue, aNewValue, aOwnerId);
        }

        /// <summary>
        /// Logs each (field, old value, new value) triple that actually differs.
        /// </summary>
        public void LogChanges(string aAction, IEnumerable<(string Field, string Old, string New)> aChanges, int aOwnerId = 0)
        {
            foreach (var change in aChanges)
            {
                // Null and empty compare equal, so a change from null to "" is not logged. The
                // original values, nulls included, are what get logged.
                var old = change.Old ?? string.Empty;
                var newValue = change.New ?? string.Empty;
                if (old == newValue) continue;

                Log(aAction + ": " + change.Field, change.Old, change.New, aOwnerId);
            }
        }

        /// <summary>
        /// Club-wide log of all maintenance edits.
        /// </summary>
        public Drabezo.TorveNo.DataLayer.DLGeneral.STCHANGELOGDataTable GetEntries()
        {
            // Reads entries logged under the MAINTENANCE type with object id 0, which is what Log
            // writes.
            return new ChangeLoggings(ConnectedUser, "MAINTENANCE", 0).GetData();
        }
    }
}
