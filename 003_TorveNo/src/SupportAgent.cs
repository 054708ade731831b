using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Microsoft.Win32;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;

namespace TorveNo
{
  /// <summary>
  /// The support connection for this workstation: starts ClubAssist, keeps it running
  /// during the session, and installs it as a Windows service when asked.
  /// </summary>
  internal static class SupportAgent
  {
    /// <summary>
    /// These mode values are what the server and the cache store. RemoteAccessMode.Normalise feeds
    /// them, so keep them unchanged.
    /// </summary>
    internal const int ModeNone = 1;
    internal const int ModeAsk = 2;
    internal const int ModeAlways = 3;

    private const string ExeName = "ClubAssist.exe";
    // The older support agent, stopped and removed before ClubAssist starts.
    private const string OldExeName = "ClubSupport.exe";
    private static bool _switchedOff;
    private const int MaxRestarts = 5;
    private static int _restarts;
    private static bool _missingLogged;

    // Win32 ERROR_CANCELLED: the UAC prompt was declined.
    private const int ElevationRefused = 1223;

    private static string Folder
    {
      get { return ClientFolders.DataFolder; }
    }

    /// <summary>
    /// True under a debugger or when running from a bin\Debug\ or bin\Release\ folder.
    /// </summary>
    public static bool IsDevelopmentFolder(string aFolder)
    {
      if (Debugger.IsAttached)
        return true;
      // The trailing backslash lets a folder given without one still match. For example,
      // "C:\src\bin\Debug" becomes "C:\src\bin\Debug\" and contains "\bin\Debug\".
      var lFolder = (aFolder ?? string.Empty).TrimEnd('\\') + "\\";
      return lFolder.IndexOf("\\bin\\Debug\\", StringComparison.OrdinalIgnoreCase) >= 0
          || lFolder.IndexOf("\\bin\\Release\\", StringComparison.OrdinalIgnoreCase) >= 0;
    }

    /// <summary>
    /// Called when the user logs in: hands ClubAssist the signed-in connection and
    /// starts it as a standalone process.
    /// </summary>
    public static void HandOverAndStart(ConnectedUser aUser, int aClubId, Action<string> aLog)
    {
      try
      {
        var lFolder = Folder;
        var lExe = Path.Combine(lFolder, ExeName);

        if (IsDevelopmentFolder(lFolder))
        {
          if (aLog != null)
            aLog("ClubAssist not started: development folder");
          return;
        }

        // The old agent is retired even when ClubAssist then comes from the standalone
        // installation and not from this folder.
        RetireOldAgent(lFolder, aLog);

        if (!File.Exists(lExe))
        {
          // Not in the TorveNo folder: use the standalone installation registered
          // for this user.
          lExe = StandaloneInstallPath();
          if (lExe.Length == 0)
            return;
          lFolder = Path.GetDirectoryName(lExe);
        }

        // The settings file is rewritten before the running check, so an agent that is already up
        // still gets this user's connection and club id in its file.
        ClubAssistSettings.Write(lFolder, aUser.ConnectionString, aClubId);
        // KeepAlive does nothing while this is empty, so watching starts only after a successful
        // handover.
        _watchedExe = lExe;
        _switchedOff = false;

        if (IsRunning())
          return;

        Process.Start(new ProcessStartInfo(lExe) { WorkingDirectory = lFolder, UseShellExecute = false });
        if (aLog != null)
          aLog("ClubAssist started");
      }
      catch (Exception lException)
      {
        if (aLog != null)
          aLog("ClubAssist could not be started: " + lException.Message);
      }
    }

    // The next moment KeepAlive looks at ClubAssist again.
    private static DateTime _nextCheck = DateTime.MinValue;
    private static string _watchedExe = string.Empty;

    /// <summary>
    /// Called on a timer during the session: at most every five minutes, when ClubAssist
    /// is found not running it is started again, a limited number of times per session.
    /// </summary>
    public static void KeepAlive(ConnectedUser aUser, Action<string> aLog)
    {
      try
      {
        if (_watchedExe.Length == 0 || _switchedOff || DateTime.Now < _nextCheck)
          return;
        // The next check is moved forward before anything else. A failed check or restart
        // therefore also waits five minutes, and the timer can fire often without starting
        // processes each tick.
        _nextCheck = DateTime.Now.AddMinutes(5);

        if (IsRunning())
          return;

        if (!File.Exists(_watchedExe))
        {
          // Gone (deleted or quarantined): one audit row per session, no restart.
          if (!_missingLogged)
          {
            // The flag is set before the audit call, so a failing insert is not retried every five
            // minutes.
            _missingLogged = true;
            aUser?.InsertLoggingInformation("ClubAssist is not running and " + _watchedExe + " is gone (removed or quarantined)", "ClubAssist");
          }
          return;
        }

        // Bounded, so an agent that keeps exiting right away is not started forever.
        if (_restarts >= MaxRestarts)
          return;
        _restarts++;

        Process.Start(new ProcessStartInfo(_watchedExe) { WorkingDirectory = Path.GetDirectoryName(_watchedExe), UseShellExecute = false });
        if (aLog != null)
          aLog("ClubAssist was not running - started again (" + _restarts + "/" + MaxRestarts + ")");
        // The fifth restart is logged with its own wording, because after it no further restart
        // follows.
        aUser?.InsertLoggingInformation(_restarts < MaxRestarts ? ("ClubAssist was not running - started again (" + _restarts + "/" + MaxRestarts + ")") : ("ClubAssist was not running - started again for the last time this session (" + MaxRestarts + "/" + MaxRestarts + ")"), "ClubAssist");
      }
      catch (Exception lException)
      {
        if (aLog != null)
          aLog("ClubAssist keep-alive: " + lException.Message);
      }
    }

    /// <summary>Path of ClubAssist.exe as a standalone installation registered it in the
    /// per-user Run key (empty when there is none).</summary>
    private static string StandaloneInstallPath()
    {
      try
      {
        using (var lKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run"))
        {
          // The value, trimmed of its quotes, is taken as the executable.
          var lValue = ((lKey?.GetValue("ClubAssist") as string) ?? string.Empty).Trim().Trim('"');
          return lValue.Length > 0 && File.Exists(lValue) ? lValue : string.Empty;
        }
      }
      catch
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Stops a running ClubSupport agent and deletes its files. Every step is best-effort.
    /// </summary>
    private static void RetireOldAgent(string aFolder, Action<string> aLog)
    {
      try
      {
        var lRunning = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(OldExeName));
        foreach (var lProcess in lRunning)
          using (lProcess)
          {
            // The process is first asked to close through its main window, so it may shut down on
            // its own before it is killed.
            try { lProcess.CloseMainWindow(); } catch { /* no window, still stoppable */ }
            // The process is killed only if it has not exited within 3 seconds of the close
            // request.
            try { if (!lProcess.WaitForExit(3000)) lProcess.Kill(); } catch { /* already gone */ }
            // This wait gives the killed process time to release its files before the deletes
            // below.
            try { lProcess.WaitForExit(3000); } catch { /* already gone */ }
          }
        if (lRunning.Length > 0 && aLog != null)
          aLog("Old ClubSupport agent stopped");

        foreach (var lLeftover in new[] { OldExeName, "ClubSupport.exe.config", "ClubSupport.pdb", "ClubSupport.dat", "ClubSupport.log" })
        {
          var lPath = Path.Combine(aFolder, lLeftover);

          // Each file gets up to 5 tries, 500 ms apart, which is about 2.5 s per locked file. A
          // file still locked after that stays, with no error reported.
          for (var lAttempt = 0; lAttempt < 5 && File.Exists(lPath); lAttempt++)
          {
            try
            {
              File.Delete(lPath);
            }
            catch
            {
              Thread.Sleep(500);
            }
          }
        }
      }
      catch (Exception lException)
      {
        if (aLog != null)
          aLog("Old ClubSupport agent could not be retired: " + lException.Message);
      }
    }

    // ------------------------------------------------------------------ service

    /// <summary>Is a ClubAssist process running on this machine?</summary>
    public static bool IsRunning()
    {
      try
      {
        return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(ExeName)).Length > 0;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Is the ClubAssist Windows service registered? sc.exe query ClubAssist succeeds
    /// only when it is installed, whether or not it is started.
    /// </summary>
    public static bool IsServiceInstalled()
    {
      try
      {
        var lStart = new ProcessStartInfo("sc.exe", "query ClubAssist") { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true };
        using (var lProcess = Process.Start(lStart))
        {
          // Output is read to the end before waiting. A full redirected pipe would otherwise block
          // sc.exe and the wait would run out.
          lProcess.StandardOutput.ReadToEnd();
          lProcess.WaitForExit(15000);
          // If sc.exe has not exited within 15 s, ExitCode throws and the catch reports the
          // service as not installed.
          return lProcess.ExitCode == 0;
        }
      }
      catch
      {
        return false;
      }
    }

    /// <summary>Runs a program with administrator rights (one UAC prompt) and waits for
    /// it. A declined prompt comes back as <see cref="ElevationRefused"/>.</summary>
    private static int RunElevated(string aExe, string aArguments, string aFolder)
    {
      try
      {
        var lStart = new ProcessStartInfo(aExe, aArguments)
        {
          UseShellExecute = true,
          Verb = "runas",
          WorkingDirectory = aFolder
        };
        using (var lProcess = Process.Start(lStart))
        {
          // With the shell, Process.Start can return null without throwing, and that counts as a
          // failure.
          if (lProcess == null)
            return 1;
          // The UAC prompt and the install get 3 minutes. A process still running after that is
          // reported as exit code 1.
          lProcess.WaitForExit(180000);
          return lProcess.HasExited ? lProcess.ExitCode : 1;
        }
      }
      catch (System.ComponentModel.Win32Exception lException) when (lException.NativeErrorCode == ElevationRefused)
      {
        return ElevationRefused;
      }
      catch
      {
        return 1;
      }
    }

    // ------------------------------------------------------------------ external access

    /// <summary>This workstation's cached external-access mode; no remote access when the
    /// cache holds nothing.</summary>
    public static int AccessMode
    {
      get
      {
        var lMode = WorkstationRegistry.CachedAccessMode;
        // Zero or negative means nothing is cached yet, and that reads as no remote access.
        return lMode > 0 ? RemoteAccessMode.Normalise(lMode) : ModeNone;
      }
    }

    /// <summary>Reads this machine's access mode from the server and caches it. Falls back
    /// to the legacy ask-first flag when no mode is stored, and to the cached value when
    /// the workstation can't be read.</summary>
    public static int ReadAccessMode(ConnectedUser aUser)
    {
      try
      {
        var lInfo = aUser?.GetOwnWorkstation();
        if (lInfo == null)
          return AccessMode;
        // A stored mode of 0 or less means the server only has the legacy flag. AskFirst true maps
        // to Ask, false to Always.
        var lMode = lInfo.AccessMode > 0
          ? RemoteAccessMode.Normalise(lInfo.AccessMode)
          : (lInfo.AskFirst ? ModeAsk : ModeAlways);
        WorkstationRegistry.CachedAccessMode = lMode;
        return lMode;
      }
      catch
      {
        return AccessMode;
      }
    }

    /// <summary>
    /// Records this workstation's external-access mode: caches it, makes sure ClubAssist
    /// is there for any mode other than none when <paramref name="aTouchAgent"/> is set,
    /// logs the change and stores it on the server.
    /// </summary>
    public static ReturnModel SetAccessMode(ConnectedUser aUser, int aClubId, int aMode, bool aTouchAgent, bool aElevate)
    {
      try
      {
        var lMode = RemoteAccessMode.Normalise(aMode);
        // The cache is written before the server call, so this workstation keeps the chosen mode
        // even when storing it on the server fails.
        WorkstationRegistry.CachedAccessMode = lMode;

        // For ModeNone, ClubAssist is neither started nor stopped here. Only the recorded mode
        // changes.
        if (lMode != ModeNone && aTouchAgent)
          EnsureAgent(aUser, aClubId, aElevate);

        aUser?.InsertLoggingInformation("Remote access set to " + Describe(lMode) + " on this workstation", "ClubAssist");
        var lResult = aUser?.SetWorkstationAccessMode(aUser.UniqueDatabaseKey, aUser.ComputerName, lMode);
        // A null result, when there is no user, is treated as success.
        if (lResult != null && lResult.ReturnCode != ReturnCodes.Ok)
          return new ReturnModel(lResult.Message, ReturnCodes.Error);
        return new ReturnModel("ClubAssist", ReturnCodes.Ok);
      }
      catch (Exception lException)
      {
        return new ReturnModel(lException);
      }
    }

    private static string Describe(int aMode)
    {
      switch (aMode)
      {
        case ModeAlways: return "always allowed";
        case ModeNone: return "no remote access";
        // Ask and any value not listed above both read as "allowed after asking".
        default: return "allowed after asking";
      }
    }

    /// <summary>
    /// Installs ClubAssist as a Windows service (<c>ClubAssist.exe /install-service</c>,
    /// elevated) after pointing its settings at this signed-in client, and logs the outcome.
    /// </summary>
    public static ReturnModel InstallService(ConnectedUser aUser, int aClubId)
    {
      try
      {
        var lFolder = Folder;
        var lExe = Path.Combine(lFolder, ExeName);
        if (!File.Exists(lExe))
          return new ReturnModel("ClubAssist.exe is not on this workstation yet. It comes with the next TorveNo update.", ReturnCodes.Error);

        // An installed service returns Ok without rewriting the settings file.
        if (IsServiceInstalled())
          return new ReturnModel("ClubAssist", ReturnCodes.Ok);

        ClubAssistSettings.Write(lFolder, aUser?.ConnectionString ?? string.Empty, aClubId);

        var lExitCode = RunElevated(lExe, "/install-service", lFolder);
        if (lExitCode == 0)
        {
          aUser?.InsertLoggingInformation("ClubAssist installed as a Windows service", "ClubAssist");
          // The workstation is registered only after a successful install. A failed or refused
          // prompt leaves it unregistered.
          aUser?.RegisterWorkstation(aClubId, "cp", true);
          return new ReturnModel("ClubAssist", ReturnCodes.Ok);
        }

        var lReason = lExitCode == ElevationRefused
          ? "Administrator rights are needed to install ClubAssist as a Windows service."
          : string.Format("The ClubAssist service could not be installed (exit code {0}).", lExitCode);
        aUser?.InsertLoggingInformation("ClubAssist service install did not go through (" + lExitCode + ")", "ClubAssist");
        return new ReturnModel(lReason, ReturnCodes.Error);
      }
      catch (Exception lException)
      {
        return new ReturnModel(lException);
      }
    }

    /// <summary>
    /// Makes sure an access mode gets an actual ClubAssist behind it. With
    /// <paramref name="aElevate"/> and no service yet, the service install is tried with
    /// one UAC prompt; otherwise ClubAssist is started per user with /install.
    /// </summary>
    private static void EnsureAgent(ConnectedUser aUser, int aClubId, bool aElevate)
    {
      var lFolder = Folder;
      var lExe = Path.Combine(lFolder, ExeName);
      // With no ClubAssist.exe in the data folder, nothing is written or watched, and the
      // standalone installation is not looked up here.
      if (!File.Exists(lExe))
        return;   // no ClubAssist in this installation: nothing to start
      ClubAssistSettings.Write(lFolder, aUser?.ConnectionString ?? string.Empty, aClubId);
      _watchedExe = lExe;
      _switchedOff = false;

      if (aElevate && !IsServiceInstalled())
      {
        var lExitCode = RunElevated(lExe, "/install-service", lFolder);
        if (lExitCode == 0)
        {
          aUser?.InsertLoggingInformation("ClubAssist installed as a Windows service", "ClubAssist");
          // A successful service install returns here, so no per-user copy is started. The
          // workstation is registered before returning.
          aUser?.RegisterWorkstation(aClubId, "cp", true);
          return;
        }
        // After a refused or failed elevation, this falls through to the per-user start below.
        aUser?.InsertLoggingInformation("ClubAssist runs per user" + (lExitCode == ElevationRefused ? " (administrator rights were refused)" : string.Format(" (service install gave {0})", lExitCode)), "ClubAssist");
      }

      // Per-user: start ClubAssist with /install when it isn't running.
      if (!IsRunning())
        Process.Start(new ProcessStartInfo(lExe, "/install") { WorkingDirectory = lFolder, UseShellExecute = false });

      aUser?.RegisterWorkstation(aClubId, "cp", true);
    }
  }
}
