using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance {
    /// <summary>
    /// Which employees may sign in to Club Maintenance. OwnerId 0 means the account
    /// belongs to all clubs; any other owner must be the current club.
    /// </summary>
    static class MaintenanceAccess {
      /// <summary>True when the employee may sign in and has access to the club.</summary>
      public static bool IsListed(Employee aEmployee, Club aClub) {
        // Defined as SignInError returning null, so the two always agree.
        return SignInError(aEmployee, aClub) == null;
      }

      /// <summary>Why an employee may not sign in, or null when he may.</summary>
      public static string SignInError(Employee aEmployee, Club aClub) {
        if (aEmployee == null)
          return T.Get("msgEmployeeNotFound", string.Empty);

        // Any exception while reading the employee is reported as a missing settings right instead
        // of being thrown, so sign-in is refused.
        try {
          if (!aEmployee.Active)
            return T.Get("msgEmployeeNotActive", aEmployee.Id);

          // OwnerId 0 passes for every club. A null club skips both club checks, leaving only the
          // active and rights checks.
          if (aClub != null && aEmployee.OwnerId != 0 && aEmployee.OwnerId != aClub.Id)
            return T.Get("msgNoAccessTo", aClub.Description);

          if (!aEmployee.AllowSettings || !aEmployee.AllowDesktopApp)
            return T.Get("msgNoSettingsRight");

          if (aClub != null && !aEmployee.HasClubAccess(aClub.Id))
            return T.Get("msgNoAccessTo", aClub.Description);
        }
        catch {
          return T.Get("msgNoSettingsRight");
        }

        return null;
      }
    }
}
