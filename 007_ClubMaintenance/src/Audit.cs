using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance {
    /// <summary>
    /// What Club Maintenance changes goes to the club's change log as a maintenance entry
    /// (MaintenanceAudit): the action as its translated text, the old and the new value.
    /// </summary>
    static class Audit {
      public static void Log(ConnectedUser aUser, string aActionId, string aOldValue, string aNewValue, int aOwnerId = 0) {
        new MaintenanceAudit(aUser).Log(T.Get(aActionId), aOldValue, aNewValue, aOwnerId);
      }

      /// <summary>Logs each field whose value differs, as "action: field".</summary>
      public static void LogChanges(ConnectedUser aUser, string aActionId, IEnumerable<(string Field, string Old, string New)> aChanges, int aOwnerId = 0) {
        new MaintenanceAudit(aUser).LogChanges(T.Get(aActionId), aChanges, aOwnerId);
      }

      public static string OnOff(bool aOn) {
        return aOn ? T.Get("msgIntegrationOn") : T.Get("lblOff");
      }

      public static string Parameter(string aName, string aValue) {
        return aName + " = " + aValue;
      }
    }
}
