using Drabezo.TorveNo.BusinessLayer;
namespace TorveNo
{
    // May an employee start the desktop program, and on which clubs?
    internal static class EmployeeAccess
    {
        // the employee can be chosen on the log-in screen: active, known on this club, allowed on the desktop
        public static bool IsListed(Employee aEmployee, int aClubId)
        {
            if (aEmployee is null) return false;
            try
            {
                // OwnerId 0 means the employee belongs to no single club and is listed everywhere.
                // Any exception from the employee's data hides the employee.
                return aEmployee.Active && (aEmployee.OwnerId == 0 || aEmployee.OwnerId == aClubId) && aEmployee.AllowDesktopApp;
            }
            catch { return false; }
        }
        // Why the employee may not start the program on this club, or null when signing in is allowed.
        public static string SignInError(Employee aEmployee, Club aClub)
        {
            if (aEmployee is null) return T.Get("msgEmployeeNotFound");
            try
            {
                // The checks go from person to program to club, so the message names the first
                // reason.
                if (!aEmployee.Active) return T.Get("msgEmployeeNotActive", aEmployee.Id);
                if (!aEmployee.AllowDesktopApp) return T.Get("msgNoAccessApplication");
                if (aClub is not null && !aEmployee.HasClubAccess(aClub.Id))
                    return T.Get("msgNoAccessTo", aClub.Description);
                // Club "0" is the Multi-Club account; only employees with access to all clubs may sign in on it.
                if (aClub is not null && aClub.Id == 0 && !aEmployee.HasAllClubsAccess)
                    return T.Get("msgNoAccessTo", string.IsNullOrEmpty(aClub.Description) ? "Multi-Club" : aClub.Description);
            }
            catch { return T.Get("msgNoAccessApplication"); }
            return null;
        }
        /// <summary>
        /// Allowed exactly when SignInError gives no reason.
        /// </summary>
        public static bool CanSignIn(Employee aEmployee, Club aClub) => SignInError(aEmployee, aClub) is null;
    }
}
