/*
 * Static helpers for employee sign-in: a SignedIn event that other code fires through Raise,
 * clocking an employee in or out at this device's check-in point, building the alert line for the
 * result, and playing the sign-in sound. Clock looks up the check-in point through CheckInPoint
 * and builds its alert text through ClockedText. Clock's return value means "no failure", so cases
 * that are skipped on purpose still return true with a null aClocked. The last SoundPlayer is kept
 * in a static field so each new sound can stop and release the previous one.
 */
using System;
using System.IO;
using System.Media;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // Helpers for the employee sign-in: the sign-in sound and the clock in/out.
    internal static class EmployeeSignIn
    {
        // Plays sounds/Employee.wav from the client content folder.
        private static SoundPlayer _player;

        public static event Action<Employee, string> SignedIn;

        public static void Raise(Employee aEmployee, string aClocked)
        {
            SignedIn?.Invoke(aEmployee, aClocked);
        }

        private static Drabezo.TorveNo.Logon.ClientSettings Settings => (Application.Current as App)?.ClientSettings;

        // The ClientDisplay of the in/out point this device uses, null if it's
        // not one of them.
        public static ClientDisplay CheckInPoint(ConnectedUser aUser)
        {
            // A missing setting gives id 0. Any exception from the display lookup is swallowed and
            // reported as "not a check-in point".
            try
            {
                int lId = Settings?.TorveNoDisplayId ?? 0;
                return aUser != null && aUser.ClientDisplays.Contains(lId) ? aUser.ClientDisplays.FindById(lId) : null;
            }
            catch { return null; }
        }

        // aClocked is the line to show on the alert, null if nothing changed.
        public static bool Clock(ConnectedUser aUser, Employee aEmployee, out string aClocked)
        {
            aClocked = null;
            // Null input counts as nothing to do, not as a failure.
            if (aUser == null || aEmployee == null) return true;

            try
            {
                int lClubId = aUser.CurrentClub?.Id ?? 0;

                // Either check makes Clock skip clocking and return true with aClocked left null.
                // Here a missing club gives club id 0.
                if (aUser.GetParameterValue("checkinout_emp_type", lClubId) == "1") return true;
                if (aEmployee.CheckInType != 0) return true;

                // The CheckInOut call, by contrast, falls back to club 1.
                int lClub = aUser.CurrentClub?.Id ?? 1;
                ClientDisplay lPoint = CheckInPoint(aUser);
                BusinessModels.CheckInResultInternalModel lResult = lPoint != null
                    ? aEmployee.CheckInOut(lPoint.Description, lPoint.Id, lClub, "TorveNo", CheckInResultType.Success)
                    : aEmployee.CheckInOut("", 0, lClub, "TorveNo", CheckInResultType.Success);

                if (lResult == null || lResult.CheckInResult != CheckInResultType.Success)
                {
                    // A failed check-in clears the user's Employees and returns false.
                    aUser.Employees = null;
                    return false;
                }
                aClocked = ClockedText(aEmployee, lResult);
                return true;
            }
            catch (Exception lEx)
            {
                // Logging is wrapped on its own so that a failure while logging cannot escape the
                // catch.
                try { aUser.InsertLoggingError(lEx); } catch { }
                DebugLog.Warn("inklokken: " + lEx.Message, "Employee");
                return false;
            }
        }

        public static string ClockedText(Employee aEmployee, BusinessModels.CheckInResultInternalModel aResult)
        {
            if (aEmployee == null || aResult == null) return null;
            return aEmployee.FullName + ": " + T.Get(aResult.IsCheckOut ? "LBLCHeckout" : "LBLCHECKIN");
        }

        public static void PlaySound()
        {
            try
            {
                string lPath = ClientFolders.Content("sounds", "Employee.wav");
                if (!File.Exists(lPath)) return;
                // The previous player is stopped and disposed before being replaced, so only one
                // sign-in sound plays at a time. A missing wav file just returns silently.
                _player?.Stop();
                _player?.Dispose();
                _player = new SoundPlayer(lPath);
                _player.Load();
                _player.Play();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("geluid: " + lEx.Message, "Employee");
            }
        }
    }
}
