using Drabezo.TorveNo.BusinessLayer;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TorveNo
{
    /// <summary>
    /// The Bartender launch flag lives in the per-club parameter <see cref="ParameterName"/>:
    /// 0 = Hidden, 1 = ClubDesk, 2 = Internal.
    /// </summary>
    public static class Bartender
    {
        /// <summary>Stored parameter key. Default 0 (Hidden).</summary>
        public const string ParameterName = "enable_bartender_launch";

        /// <summary>The desktop app ("Club Desk").</summary>
        public const string ClubDeskExe = "Club Desk.exe";

        /// <summary>Full path of the Club Desk executable.</summary>
        public static string ClubDeskPath
        {
            get { return ClientFolders.App(ClubDeskExe); }
        }

        /// <summary>Strict parse of the flag for the current user and club; anything unexpected (missing
        /// row, bad value, no user/club) reads as Hidden.</summary>
        public static BartenderMode Mode(ConnectedUser aUser)
        {
            string raw;
            // A null user or a user without a current club asks for club id 0; an exception from
            // the lookup is swallowed below and reads as Hidden.
            try { raw = (aUser?.GetParameterValue(ParameterName, aUser.CurrentClub?.Id ?? 0) ?? string.Empty).Trim(); }
            catch { raw = string.Empty; }
            // Only the exact trimmed strings "1" and "2" select a mode; "0", empty, padded
            // variants like "01" or any other text fall to Hidden, so unknown stored values never
            // enable a launch.
            switch (raw)
            {
                case "1": return BartenderMode.ClubDesk;
                case "2": return BartenderMode.Internal;
                default: return BartenderMode.Hidden;
            }
        }

        /// <summary>The stored value for a mode.</summary>
        public static string Value(BartenderMode aMode)
        {
            switch (aMode)
            {
                // Inverse of Mode: any value outside ClubDesk and Internal, including Hidden,
                // stores "0".
                case BartenderMode.ClubDesk: return "1";
                case BartenderMode.Internal: return "2";
                default: return "0";
            }
        }

        /// <summary>A running "Club Desk.exe" with a live main window, or null.</summary>
        public static Process RunningClubDesk()
        {
            try
            {
                // The process name is the file name without ".exe", so "Club Desk.exe" is looked
                // up as "Club Desk".
                return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ClubDeskExe))
                    .FirstOrDefault(p =>
                    {
                        // A process can exit or deny access between enumeration and this check, so
                        // any failure here skips that process instead of aborting the search.
                        try { return !p.HasExited && p.MainWindowHandle != System.IntPtr.Zero; }
                        catch { return false; }
                    });
            }
            catch
            {
                return null;
            }
        }
    }
}
