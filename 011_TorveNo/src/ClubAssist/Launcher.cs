using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ClubAssist
{
  /// <summary>
  /// The versioned startup of the agent. When this exe does not run from
  /// a versions folder, it starts the current version with the same
  /// arguments, fetching a first version when none is there yet.
  /// </summary>
  internal static class Launcher
  {
    /// <summary>When a first-time download did not take, the next
    ///   interactive start waits this long for another attempt.</summary>
    private static readonly TimeSpan RetryAfter = TimeSpan.FromHours(1);

    private const string LauncherPidVariable = "CLUBASSIST_LAUNCHER_PID";

    private static void Log(string aText)
    {
      SupportForm.Log("[launcher] " + aText);
    }

    /// <summary>True when this process is the launcher itself or the
    ///   transient activation process of an update (so that they do not
    ///   re-launch).</summary>
    public static bool IsLauncherOrActivation(int aPid)
    {
      int vLauncher;
      if (int.TryParse(Environment.GetEnvironmentVariable(LauncherPidVariable), out vLauncher)
          && vLauncher == aPid)
        return true;
      try
      {
        int vActivation;
        return File.Exists(AgentUpdate.ActivationPidFile)
               && int.TryParse(File.ReadAllText(AgentUpdate.ActivationPidFile).Trim(), out vActivation)
               && vActivation == aPid;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>Null when this process should run normally (it is not the
    ///   launcher): otherwise the exit code to use.</summary>
    public static int? Run(string aMode, string[] aArgs)
    {
      if (AgentHome.IsVersioned || AgentHome.IsDevelopmentFolder)
        return null;
      if (aMode == "/service" || aMode == "/helper" || aMode == "/activate")
        return null;
      bool vInteractive = aMode == string.Empty || aMode == "/install";
      if (vInteractive && ServiceSetup.IsInstalled())
        return null; // the service is installed: this process runs as it is
      string vAgentExe = AgentHome.CurrentExe;
      string vFetchedVersion = null;
      if (vAgentExe == null)
      {
        if (!vInteractive && aMode != "/install-service")
          return null; // the other invocations start with a version in place
        vAgentExe = FetchFirstVersion(out vFetchedVersion);
        if (vAgentExe == null)
          return null; // not set up / download failed: run as support helper
      }
      if (vInteractive)
      {
        if (vFetchedVersion == null)
        {
          Start(vAgentExe, aArgs);
          return 0;
        }
        // A first-time download becomes current only once it has proven
        // itself (its relay comes up); otherwise it is stopped and skipped.
        DateTime vSince = DateTime.UtcNow;
        Start(vAgentExe, aArgs);
        if (AgentUpdate.WaitHealthy(vFetchedVersion, vSince, true, Log))
        {
          AgentHome.CurrentVersion = vFetchedVersion;
          Log("ClubAssist " + vFetchedVersion + " runs from " + Path.GetDirectoryName(vAgentExe));
          return 0;
        }
        AgentUpdate.StopAgentsFrom(vAgentExe, Log);
        AgentHome.Skip(vFetchedVersion);
        Log("ClubAssist " + vFetchedVersion + " did not reach the relay; the launcher runs the agent itself");
        return null;
      }
      int vExit = Start(vAgentExe, aArgs, true);
      // /install-service: the versioned service took over.
      if (vFetchedVersion != null && aMode == "/install-service" && vExit == 0)
        AgentHome.CurrentVersion = vFetchedVersion;
      return vExit;
    }

    /// <summary>Best effort: fetch and install the current version, so the
    ///   launcher's first and only start is the versioned agent.</summary>
    private static string FetchFirstVersion(out string aVersion)
    {
      aVersion = null;
      if (SupportSettings.Read(AgentHome.BaseFolder) == null)
        return null; // no settings: nothing to fetch
      string vStamp = Path.Combine(AgentHome.Home, "launcher-attempt.txt");
      try
      {
        if (File.Exists(vStamp) && DateTime.UtcNow - File.GetLastWriteTimeUtc(vStamp) < RetryAfter)
          return null;
        Directory.CreateDirectory(AgentHome.Home);
        File.WriteAllText(vStamp, DateTime.UtcNow.ToString("o"));
      }
      catch
      {
        return null;
      }
      AgentUpdate.Release vRelease = AgentUpdate.ReadFeed(Log);
      if (vRelease == null || AgentHome.IsSkipped(vRelease.Version))
        return null;
      string vVersionExe = AgentUpdate.Install(vRelease, Log);
      if (vVersionExe != null)
        aVersion = vRelease.Version;
      return vVersionExe;
    }

    /// <summary>Starts the versioned agent exe with the same arguments;
    ///   returns its exit code when waiting, otherwise 0.</summary>
    private static int Start(string aExe, string[] aArgs, bool aWait = false)
    {
      ProcessStartInfo vStartInfo = new ProcessStartInfo(aExe,
        string.Join(" ", (aArgs ?? new string[0]).Select(Quote)));
      vStartInfo.UseShellExecute = false;
      vStartInfo.WorkingDirectory = Path.GetDirectoryName(aExe);
      // Child and grandchild (the launcher's own /restart) must both know
      // that they are the launcher.
      using (Process vSelf = Process.GetCurrentProcess())
        vStartInfo.EnvironmentVariables[LauncherPidVariable] = vSelf.Id.ToString();
      using (Process vProcess = Process.Start(vStartInfo))
      {
        if (!aWait || vProcess == null)
          return 0;
        vProcess.WaitForExit();
        return vProcess.ExitCode;
      }
    }

    private static string Quote(string aArg)
    {
      aArg = aArg ?? string.Empty;
      return aArg.Length > 0 && aArg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0
        ? aArg
        : "\"" + aArg.Replace("\"", "\\\"") + "\"";
    }
  }
}
