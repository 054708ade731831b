/*
 * Runs the startup sequence of the WPF client: it reads the command line, enforces one running
 * instance per executable and session, loads club and point-of-sale data, and checks the license
 * and the PC date. CheckLicenseAndSystemDate needs the CurrentClub that StartupCommon resolves,
 * and it reads AdministrationMode, which ReadArguments sets, so those two should run first. Static
 * state shared across calls is AdministrationMode and PendingLicenseInfo, a message held for later
 * display. Most failures are logged through Log or StartLog and then swallowed. A false return
 * from MayStart, StartupCommon or CheckLicenseAndSystemDate means the process should end.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Startup of the main window: arguments, single instance, startup data, license, system date check, culture.
    /// </summary>
    internal static class AppStartup
    {
        /// <summary>
        /// Passed to ShowWindow to restore a minimized window before it is brought to the
        /// foreground.
        /// </summary>
        private const int SW_RESTORE = 9;

        [DllImport("user32.dll")] private static extern bool IsIconic(nint hWnd);
        [DllImport("user32.dll")] private static extern bool ShowWindow(nint hWnd, int nCmdShow);
        [DllImport("user32.dll")] private static extern bool SetForegroundWindow(nint hWnd);

        /// <summary>
        /// Set only by ReadArguments; CheckLicenseAndSystemDate skips its system date check when it
        /// is true.
        /// </summary>
        public static bool AdministrationMode { get; private set; }

        /// <summary>Command line: ADMINMODE switches off all hardware.</summary>
        public static void ReadArguments(string[] aArgs)
        {
            // Matches any argument without regard to case, so "adminmode" also counts; null
            // arguments give false.
            AdministrationMode = aArgs != null && aArgs.Any(a => string.Equals(a, "ADMINMODE", StringComparison.OrdinalIgnoreCase));
            if (AdministrationMode)
            {
                DebugLog.Info("AdministrationMode: No hardware connections", "Startup");
            }
        }

        /// <summary>
        /// False when this process must end: another TorveNo is already running and the setting <bf>eenmaal</bf> is set.
        /// <para>Two processes count as one instance when they run the same executable in the same session.</para>
        /// <para>With <bf>kill</bf> set instead of <bf>eenmaal</bf>, the other instance is killed and this one continues.</para>
        /// </summary>
        public static bool MayStart(string[] aArgs)
        {
            ClientSettings lSettings;
            // If the settings cannot be read, the single instance rule cannot be checked, so the
            // start is allowed.
            try { lSettings = new ClientSettings(true); }
            catch (Exception ex) { StartLog("client settings: " + ex.Message); return true; }

            try
            {
                // On the first day of a month, a debug mode of OnFirstOfTheMonth is switched to
                // Off; errors here do not affect the start.
                if (lSettings.DebugMode == DebugModeType.OnFirstOfTheMonth && DateTime.Today.Day == 1)
                    lSettings.DebugMode = DebugModeType.Off;
            }
            catch { }

            bool lEenmaal;
            // A failing setting is treated as off, which allows several instances.
            try { lEenmaal = lSettings.SingleInstanceTorveNo; } catch { lEenmaal = false; }
            if (!lEenmaal) return true;

            // The single instance rule is skipped when there are more than two arguments; the log
            // text treats such a start as one with database credentials.
            if ((aArgs?.Length ?? 0) > 2)
            {
                StartLog("singleinstancetorveno ignored: started with database credentials");
                return true;
            }

            try
            {
                bool lKill = lSettings.SingleInstanceTorveNoKill;
                using var lSelf = Process.GetCurrentProcess();
                // Empty when the main module is unknown; such a process then only matches others
                // whose file name is also empty.
                string lFileName = lSelf.MainModule?.FileName ?? string.Empty;

                foreach (var lOther in Process.GetProcessesByName(lSelf.ProcessName))
                {
                    using (lOther)
                    {
                        // The process list includes this process, so it is skipped by id.
                        if (lOther.Id == lSelf.Id) continue;

                        string lOtherFileName;
                        try { lOtherFileName = lOther.MainModule?.FileName ?? string.Empty; }
                        catch { continue; } // MainModule can fail (access rights, process exited)

                        // Same process name alone is not enough: the full executable path must
                        // match, ignoring case, and the session must be the same.
                        if (!string.Equals(lOtherFileName, lFileName, StringComparison.OrdinalIgnoreCase)) continue;
                        if (lOther.SessionId != lSelf.SessionId) continue;

                        if (lKill)
                        {
                            StartLog("singleinstancetorvenokill: killing pid " + lOther.Id.ToString());
                            // After a kill the loop continues, so every matching instance is ended
                            // before this one goes on.
                            lOther.Kill();
                            continue;
                        }

                        StartLog("singleinstancetorveno: another TorveNo is already running (pid " + lOther.Id.ToString() + ") - this one stops");
                        // Only the first matching instance found is brought to the front before
                        // this process reports that it must stop.
                        BringToFront(lOther);
                        return false;
                    }
                }
            }
            catch { }
            return true;
        }

        /// <summary>Just show the main window when it exists; nothing when it is hidden.</summary>
        private static void BringToFront(Process aRunning)
        {
            try
            {
                // A handle of zero means the process has no visible main window, so there is
                // nothing to activate.
                nint lHandle = aRunning.MainWindowHandle;
                if (lHandle == 0)
                {
                    StartLog("singleinstancetorveno: pid " + aRunning.Id.ToString() + " has no main window (hidden or still starting), nothing brought to the front");
                    return;
                }

                // A minimized window is restored first, since bringing it to the foreground alone
                // would leave it minimized.
                if (IsIconic(lHandle)) ShowWindow(lHandle, SW_RESTORE);
                if (!SetForegroundWindow(lHandle)) StartLog("singleinstancetorveno: SetForegroundWindow refused for pid " + aRunning.Id.ToString());
            }
            catch (Exception ex) { StartLog("singleinstancetorveno: bring to front: " + ex.Message); }
        }

        private static void StartLog(string aText)
        {
            try
            {
                // Writes straight to a per-day file in the data folder rather than through
                // DebugLog; any write error is swallowed so logging cannot stop the startup.
                File.AppendAllText(Path.Combine(ClientFolders.DataFolder, $"torveno-wpf-{DateTime.Now:dd-MM-yyyy}.log"),
                    $"{DateTime.Now:HH:mm:ss:fff} [Info] Startup {aText}{Environment.NewLine}", Encoding.UTF8);
            }
            catch { }
        }

        /// <summary>Upgrades the resources of the connected user and logs the time it took.</summary>
        public static async Task UpgradeResourcesAsync(ConnectedUser aUser)
        {
            // With no user there is nothing to upgrade, and no time is logged.
            if (aUser == null) return;
            var lWatch = Stopwatch.StartNew();
            try { await aUser.UpgradeFactory.UpgradeResources(); }
            catch (Exception ex) { Log(aUser, ex, "UpgradeResources"); }
            // The elapsed time is logged even when the upgrade failed.
            DebugLog.Info("UpgradeResources: " + lWatch.ElapsedMilliseconds.ToString() + "ms", "Startup");
        }

        /// <summary>
        /// Loads the startup data, upgrades the database, resolves the club, logs the client logon and sets the culture.
        /// Returns false when the application must end (no club, no unique database key).
        /// </summary>
        public static bool StartupCommon(ConnectedUser aUser, ClientSettings aSettings, Window aOwner)
        {
            if (aUser == null) return false;
            // Without settings a fresh ClientSettings(true) is used, so the rest of the method
            // never sees null settings.
            aSettings ??= new ClientSettings(true);

            try
            {
                // owner given on the command line is not changeable afterwards
                int lOwner = aSettings.DbOwnerLocked;
                // A locked owner of zero or more takes precedence over the configured DbOwner; a
                // negative value means no lock.
                aUser.InitGeneralDatatables(lOwner >= 0 ? lOwner : aSettings.DbOwner);
                if (aUser.Clubs.Count == 0)
                {
                    // If the first load produced no clubs, the same load is tried once more with
                    // the same owner.
                    aUser.InitGeneralDatatables(lOwner >= 0 ? lOwner : aSettings.DbOwner);
                }

                // owner of the DB can change between versions: check if still exists
                if (aSettings.DbOwner > 0 && aUser.Clubs.FindByClubId(aSettings.DbOwner) == null && aUser.Clubs.GetFirstActiveClub != null)
                {
                    // The configured owner no longer exists, so it is unfixed, replaced by the
                    // first active club, and the general tables are reloaded for that club.
                    aSettings.DbOwnerFixed = false;
                    aSettings.DbOwner = aUser.Clubs.GetFirstActiveClub.Id;
                    aUser.InitGeneralDatatables(aSettings.DbOwner);
                }

                // Times the point-of-sale tables load for the debug log.
                var lPosWatch = Stopwatch.StartNew();
                aUser.InitPosDatatables();
                DebugLog.Info("Total loading time PosLoader: " + lPosWatch.ElapsedMilliseconds.ToString() + "ms", "Startup");

                var lClub = aUser.CurrentClub;
                // With a null club the lifted comparison gives false, so ClubId is only stored for
                // a real club with a member id, e.g. Id 3 and ClubMemberId 120 stores 120.
                if (lClub?.Id > 0 && lClub.ClubMemberId > 0)
                {
                    aSettings.ClubId = lClub.ClubMemberId;
                }
            }
            catch (Exception ex) { Log(aUser, ex, "general data"); }

            // database upgrade is optional
            try { aUser.UpgradeFactory.UpgradeDatabase(true); }
            catch (Exception ex) { Log(aUser, ex, "UpgradeDatabase"); }

            // ResolveClub does work only while CurrentClub is null, so after a first failure the
            // second call retries with owner 1.
            if (ResolveClub(aUser, aSettings) == null)
            {
                MessageDialog.Warn(aOwner, T.Get("msgWarning"), "DB ID <" + aSettings.DbOwner.ToString() + "> not found.");
                aSettings.DbOwner = 1;
                if (ResolveClub(aUser, aSettings) == null)
                {
                    MessageDialog.Warn(aOwner, T.Get("msgWarning"), "Fatal Error" + Environment.NewLine + "DB owner missing");
                    return false;
                }
            }

            // A CreatedOn left at its default value means the database has no unique key, and the
            // application cannot continue.
            if (aUser.CreatedOn == default)
            {
                MessageDialog.Warn(aOwner, T.Get("msgWarning"), "Fatal Error" + Environment.NewLine + "Unique database key missing");
                return false;
            }

            try
            {
                var lEntry = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetExecutingAssembly();
                string lProduct = lEntry.GetCustomAttribute<System.Reflection.AssemblyProductAttribute>()?.Product ?? "TorveNo";
                // Records this machine, the product name from the entry assembly (falling back to
                // "TorveNo"), and the assembly location as a client logon.
                aUser.CurrentClub.InsertClientLogon(Environment.MachineName, lProduct, lEntry.Location, "", -1);
            }
            catch (Exception ex) { Log(aUser, ex, "InsertClientLogon"); }

            try { aUser.SetInfoFields(null); }
            catch (Exception ex) { Log(aUser, ex, "SetInfoFields"); }

            // An unknown language name throws, is logged as a warning, and the previous UI culture
            // stays in effect.
            try { Thread.CurrentThread.CurrentUICulture = new CultureInfo(aSettings.Language); }
            catch (Exception ex) { DebugLog.Warn("culture: " + ex.Message, "Startup"); }

            return true;
        }

        private static Club ResolveClub(ConnectedUser aUser, ClientSettings aSettings)
        {
            if (aUser.CurrentClub == null)
            {
                try
                {
                    int lId = aSettings.DbOwner;
                    // Owner id 0 creates a new club with id 0; any other id is looked up and gives
                    // null when not found.
                    aUser.CurrentClub = lId == 0 ? new Club(aUser, 0) : aUser.Clubs.FindByClubId(lId);
                    var lResolved = aUser.CurrentClub;
                    if (lResolved?.Id > 0 && lResolved.ClubMemberId > 0)
                    {
                        aSettings.ClubId = lResolved.ClubMemberId;
                    }
                }
                catch (BLException ex)
                {
                    // When the owner is not found, the owner is reset to 1 and a club is built
                    // directly for that id.
                    if (ex.ErrorCode == ReturnCodes.DBOwnerNotFound) aSettings.DbOwner = 1;
                    try { aUser.CurrentClub = new Club(aUser, aSettings.DbOwner); }
                    catch (Exception ex2) { Log(aUser, ex2, "club"); }
                }
                catch (Exception ex) { Log(aUser, ex, "club"); }
            }
            return aUser.CurrentClub;
        }

        /// <summary>
        /// Sets the club and remembers its member id in the settings.
        /// </summary>
        private static void SetClub(ConnectedUser aUser, ClientSettings aSettings, Club aClub)
        {
            aUser.CurrentClub = aClub;
            try
            {
                if (aClub?.Id > 0 && aClub.ClubMemberId > 0 && aSettings != null)
                {
                    aSettings.ClubId = aClub.ClubMemberId;
                }
            }
            catch { }
        }

        /// <summary>Checks the license and the system date.</summary>
        public static bool CheckLicenseAndSystemDate(ConnectedUser aUser, ClientSettings aSettings)
        {
            // Without a user or a resolved club, startup stops.
            if (aUser?.CurrentClub == null) return false;

            // licensed to run?
            string lNewLine = Environment.NewLine;
            // Only clubs with a positive id are checked for license validity; club 0 skips this
            // block.
            if (aUser.CurrentClub.Id > 0 && !aUser.CurrentClub.LicenseValid)
            {
                MessageDialog.Warn(null, T.Get("msgError"), T.Get("msgInvalidLicense") + lNewLine + lNewLine + "E-Mail: support@vendor.example");
                LicenseWindow.ShowFor(null, aUser);
                if (!aUser.CurrentClub.LicenseValid)
                {
                    // after install of the new license: is another club license valid
                    try
                    {
                        // After the license window, with more than one active club, the first club
                        // in the list whose license is valid becomes the current club and its
                        // member id is stored.
                        if (aUser.Clubs.ActiveCount > 1)
                        {
                            foreach (var lItem in aUser.Clubs)
                            {
                                if (lItem.LicenseValid)
                                {
                                    SetClub(aUser, aSettings, lItem);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex) { Log(aUser, ex, "licence: other club"); }
                    if (!aUser.CurrentClub.LicenseValid) return false;
                }
            }

            // license expired
            if (aUser.CurrentClub.LicenseExpired)
            {
                // The heartbeat may fetch a renewed license date, so the expiry is checked again
                // before the user is warned.
                Heartbeat(aUser);
                if (aUser.CurrentClub.LicenseExpired)
                {
                    MessageDialog.Warn(null, T.Get("ttlLicense"),
                        T.Get("msgLicenseExpired", aUser.CurrentClub.Description, aUser.CurrentClub.LicenseDate.ToLongDateString(), "")
                        + lNewLine + "E-Mail: info@vendor.example");
                    LicenseWindow.ShowFor(null, aUser);
                    // After an expiry warning, startup continues only with a valid license and a
                    // license date no more than 30 days in the past, e.g. expired on the 1st and
                    // today the 20th continues, while today being 35 days later stops.
                    if (!aUser.CurrentClub.LicenseValid) return false;
                    // new license not yet installed
                    if (aUser.CurrentClub.LicenseDate.AddDays(30) < DateTime.Today) return false;
                }
                else
                {
                    // The heartbeat found a renewed license, so only a notice is kept for later
                    // display.
                    PendingLicenseInfo = T.Get("msgNewLicenseInstallled");
                }
            }
            else if (!aUser.CurrentClub.MemberLicensed && !aUser.CurrentClub.PlannerLicensed && !aUser.CurrentClub.BarLicensed)
            {
                // A license with none of the member, planner or bar modules is reported to the
                // club info service and shown as a warning, but startup continues.
                try { aUser.SendClubInfo("No modules in license", T.Get("msgNoModulesInLicense")); }
                catch (Exception ex) { Log(aUser, ex, "SendClubInfo"); }
                MessageDialog.Warn(null, T.Get("ttlLicense"),
                    T.Get("msgNoModulesInLicense") + lNewLine + lNewLine + "E-Mail: info@vendor.example");
                // startup continues
            }
            else if (aUser.CurrentClub.LicenseDate < DateTime.Today.AddMonths(1))
            {
                // less than a month left, just a reminder
                var lDate = aUser.CurrentClub.LicenseDate;
                // Dates in or before 1900 are skipped, so no reminder is shown for them.
                if (lDate.Year > 1900)
                {
                    var lDate2 = aUser.CurrentClub.LicenseDate.Date;
                    var lDiff = lDate2.Subtract(DateTime.Today);
                    // lDiff is taken from the date before the heartbeat; e.g. a license date 10
                    // days ahead gives a reminder showing 10 days if the heartbeat brings no newer
                    // date.
                    Heartbeat(aUser);
                    if (aUser.CurrentClub.LicenseDate < DateTime.Today.AddMonths(1))
                    {
                        PendingLicenseInfo = T.Get("msgLicenseDaysValid", aUser.CurrentClub.Description, lDiff.TotalDays.ToString(), "");
                    }
                    else
                    {
                        PendingLicenseInfo = T.Get("msgNewLicenseInstallled");
                    }
                }
            }

            // The system date check runs only outside administration mode and only for clubs with
            // a positive id.
            if (!AdministrationMode && aUser.CurrentClub.Id > 0)
            {
                // Clubs whose description, in upper case, contains the literal text here are
                // exempt from the date check.
                if (!(aUser.CurrentClub.Description ?? string.Empty).ToUpper().Contains("ZENRAREN"))
                {
                    DateTime? lLast = null;
                    try { lLast = ClientStartupChecks.LastMemberHistoryLoggedOn(aUser); }
                    catch (Exception ex) { Log(aUser, ex, "system date"); }
                    // A last logon in the database more than 23 hours later than the PC clock
                    // means the PC date is behind, e.g. DB 10:00 tomorrow and PC 09:00 today is 25
                    // hours and stops the startup.
                    if (lLast.HasValue && lLast.Value > DateTime.Now.AddHours(23))
                    {
                        string lText = "System date impossible: DB " + lLast.Value.ToShortDateString() + " - PC " + DateTime.Now.ToShortDateString();
                        MessageDialog.Warn(null, T.Get("ttlLicense"), lText);
                        // Runs the report on the thread pool and waits for it, so an exception
                        // from it is caught and logged here before startup stops.
                        try { Task.Run(() => aUser.SendClubInfo("System date impossible", lText)).GetAwaiter().GetResult(); }
                        catch (Exception ex) { Log(aUser, ex, "SendClubInfo"); }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>Refreshes the license dates from the server.</summary>
        private static void Heartbeat(ConnectedUser aUser)
        {
            // With no current club no heartbeat is sent; errors are logged and the caller re-reads
            // the license fields.
            try { aUser.CurrentClub?.SendHeartbeat(); }
            catch (Exception ex) { Log(aUser, ex, "heartbeat"); }
        }

        /// <summary>License message kept for later display.</summary>
        public static string PendingLicenseInfo { get; set; } = string.Empty;

        /// <summary>
        /// Writes a warning to the debug log and, when there is an exception and a user, also
        /// stores it in the database; a failure of that insert is swallowed.
        /// </summary>
        private static void Log(ConnectedUser aUser, Exception aEx, string aWhat)
        {
            DebugLog.Warn(aWhat + ": " + aEx?.Message, "Startup");
            try
            {
                if (aEx != null) aUser?.InsertLoggingError(aEx);
            }
            catch { }
        }
    }
}
