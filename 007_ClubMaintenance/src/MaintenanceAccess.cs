using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance {
    /// <summary>
    /// Which employees may sign in to Club Maintenance. OwnerId 0 means the account
    /// belongs to all clubs; any other owner must be the current club.
    /// </summary>
    static class MaintenanceAccess {
      /// <summary>True when the employee may sign in and has access to the club.</summary>
      public static bool IsListed(Employee e, Club aClub) {
        // Defined as SignInError returning null, so the two always agree.
        return SignInError(e, aClub) == null;
      }

      /// <summary>Why an employee may not sign in, or null when he may.</summary>
      public static string SignInError(Employee e, Club aClub) {
        if (e == null)
          return T.Get("msgEmployeeNotFound", string.Empty);

        // Any exception while reading the employee is reported as a missing settings right instead
        // of being thrown, so sign-in is refused.
        try {
          if (!e.Active)
            return T.Get("msgEmployeeNotActive", e.Id);

          // OwnerId 0 passes for every club. A null club skips both club checks, leaving only the
          // active and rights checks.
          if (aClub != null && e.OwnerId != 0 && e.OwnerId != aClub.Id)
            return T.Get("msgNoAccessTo", aClub.Description);

          if (!e.AllowSettings || !e.AllowDesktopApp)
            return T.Get("msgNoSettingsRight");

          if (aClub != null && !e.HasClubAccess(aClub.Id))
            return T.Get("msgNoAccessTo", aClub.Description);
        }
        catch {
          return T.Get("msgNoSettingsRight");
        }

        return null;
      }
    }
}
