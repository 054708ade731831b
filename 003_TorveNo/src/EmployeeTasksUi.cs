using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>De takenlogica, gedeeld door de topbalk en de taken-dialoog zodat het ene vak niet van het
    /// andere kan afwijken.</summary>
    public static class EmployeeTasksUi
    {
        /// <summary>Heeft de aangemelde gebruiker een medewerker met taken?</summary>
        public static bool IsAvailable(ConnectedUser aUser)
            => (aUser?.CurrentEmployee?.EmployeeId ?? 0) > 0;

        /// <summary>Taken tellen, na herhalende taken aan te maken als dat kan.</summary>
        public static string CaptionFor(ConnectedUser aUser)
        {
            // Without an employee the caption is the plain label without a count.
            if (!IsAvailable(aUser)) return CaptionFor(0);
            // Recurring tasks are created before counting so they are included; a failure is only
            // logged and counting still happens.
            try { aUser.CurrentEmployee.ExtendTasks(); }
            catch (System.Exception ex) { DebugLog.Warn("taken: herhalende taken aanmaken: " + ex.Message, "Tasks"); }
            return CaptionFor(PendingCount(aUser));
        }

        /// <summary>Het opschrift met het aantal open taken.</summary>
        public static string CaptionFor(int aCount)
        {
            string lCaption = T.Or("lbltasks", "Taken");
            // Zero or negative counts show only the label; 3 open tasks give "Taken (3)" when the
            // label resolves to "Taken".
            return aCount <= 0 ? lCaption : lCaption + " (" + aCount + ")";
        }

        public static int PendingCount(ConnectedUser aUser)
        {
            if (!IsAvailable(aUser)) return 0;
            // Any failure while counting yields 0, so the caption never breaks the top bar.
            try { return aUser.CurrentEmployee.get_CountPendingTasks(ClubId(aUser)); }
            catch (System.Exception ex) { DebugLog.Warn("taken: tellen: " + ex.Message, "Tasks"); return 0; }
        }

        /// <summary>Het waarschuwingsvenster kort na het aanmelden.</summary>
        public static bool ShouldPopUpAfterSignIn(ConnectedUser aUser)
        {
            if (!IsAvailable(aUser)) return false;
            try { return new EmployeeTasks(aUser, aUser.CurrentEmployee.Id, ClubId(aUser)).Cast<EmployeeTask>().Any(t => t.TaskType == EmployeeTask.TaskTypeType.Popup && t.TaskStatus == EmployeeTask.TaskStatusType.Ongoing); }
            catch (System.Exception ex) { DebugLog.Warn("taken: pop-up tellen: " + ex.Message, "Tasks"); return false; }
        }

        private static int ClubId(ConnectedUser aUser)
        {
            // 0 is passed when no club is selected or the lookup fails.
            try { return aUser.CurrentClub?.Id ?? 0; } catch { return 0; }
        }
    }
}
