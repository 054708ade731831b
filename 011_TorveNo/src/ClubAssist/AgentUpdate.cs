using TorveNo.Helpers;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace ClubAssist
{
  /// <summary>
  /// Updates of the club PC agent. The feed lists the current version;
  /// a newer package is downloaded, hash- and signature-checked, unpacked
  /// next to the running agents and started as /activate, which moves the
  /// service (or the per-user agent), waits for the new version to prove
  /// itself and rolls back when it does not.
  /// </summary>
  internal static class AgentUpdate
  {
    private const string FeedRoot = "https://updates.example/appupdates/";

    /// <summary>The fleet channel (unless the club PC is placed on the
    ///   test channel).</summary>
    private const string FleetChannel = "clubassist";
    private const string TestChannel = "clubassist-test";
    private const string Publisher = "O=TorveNo BV";
    public const string ModeService = "service";
    public const string ModeUser = "user";
    private static readonly TimeSpan HealthTimeout = TimeSpan.FromMinutes(3);
    private static int mBusy;

    // === the channel ======================================================

    /// <summary>The file that makes this club PC follow the test channel:
    ///   clubassist-test.</summary>
    private static string ChannelFile
    {
      get
      {
        return Path.Combine(
          Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
          "TorveNo", "clubassist-channel.txt");
      }
    }

    /// <summary>The latest.json this club PC reads: the test channel when
    ///   its channel file says so (or names a URL explicitly), otherwise
    ///   the fleet channel.</summary>
    private static Uri FeedUrl()
    {
      try
      {
        if (File.Exists(ChannelFile))
        {
          string vSay = File.ReadAllText(ChannelFile).Trim();
          if (vSay.Equals("test", StringComparison.OrdinalIgnoreCase))
            return new Uri(FeedRoot + TestChannel + "/latest.json");
          Uri vUri;
          if (Uri.TryCreate(vSay, UriKind.Absolute, out vUri))
            return vUri;
        }
      }
      catch { }
      return new Uri(FeedRoot + FleetChannel + "/latest.json");
    }

    private static WebClient NewClient()
    {
      ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
      return new WebClient();
    }

    // === the feed =========================================================

    internal sealed class Release
    {
      public string Version;
      public Uri Package;
      public string Sha256;
    }

    /// <summary>The current release on the storage, or null when the feed
    ///   cannot be read (then nothing changes on the club PC).</summary>
    public static Release ReadFeed(Action<string> aLog)
    {
      Uri vFeed = FeedUrl();
      try
      {
        string vText;
        using (WebClient vClient = NewClient())
        {
          // A fresh query stamp, so that no cache hands out an older
          // latest.json.
          vText = vClient.DownloadString(
            vFeed.AbsoluteUri + (vFeed.IsFile ? string.Empty : "?t=" + DateTime.UtcNow.Ticks));
        }
        JObject vFeedJson = JObject.Parse(vText);
        string vVersion = (string)vFeedJson["version"] ?? string.Empty;
        string vFile = (string)vFeedJson["file"] ?? string.Empty;
        Version vDummy;
        if (!Version.TryParse(vVersion, out vDummy) || vFile.Length == 0)
        {
          if (aLog != null)
            aLog("Update feed " + vFeed + " is not readable");
          return null;
        }
        return new Release
        {
          Version = vVersion,
          Package = new Uri(vFeed, vFile),
          Sha256 = ((string)vFeedJson["sha256"] ?? string.Empty).Trim().ToLowerInvariant()
        };
      }
      catch (Exception vExc)
      {
        if (aLog != null)
          aLog("Update feed " + vFeed + " could not be read: " + vExc.Message);
        return null;
      }
    }

    /// <summary>True when the release is newer than the running agent
    ///   (always the case when not running from under versions).</summary>
    public static bool IsNewer(Release aRelease)
    {
      if (!AgentHome.IsVersioned)
        return true; // From the launcher nothing runs yet: a version arrives
      return Version.Parse(aRelease.Version)
             > Version.Parse(AgentHome.RunningVersion);
    }

    // === package ==========================================================

    /// <summary>Downloads, hash- and signature-checks and unpacks the
    ///   release into its versions folder. Returns the versioned agent exe
    ///   inside, or null (nothing much happened, try again later).</summary>
    public static string Install(Release aRelease, Action<string> aLog)
    {
      string vAgentExe = AgentHome.VersionExe(aRelease.Version);
      if (File.Exists(vAgentExe))
        return vAgentExe;

      Directory.CreateDirectory(AgentHome.Home);
      // One install at a time: the launcher and a service restart must not
      // download and unpack the same version twice in parallel.
      FileStream vInstallLock;
      try
      {
        vInstallLock = new FileStream(Path.Combine(AgentHome.Home, "install.lock"),
                                      FileMode.OpenOrCreate, FileAccess.ReadWrite,
                                      FileShare.None);
      }
      catch
      {
        if (aLog != null)
          aLog("Another ClubAssist install is busy; later");
        return null;
      }
      using (vInstallLock)
      {
      if (File.Exists(vAgentExe))
        return vAgentExe; // Installed meanwhile by the other one
      string vDownload = Path.Combine(AgentHome.Home,
                                      "ClubAssist-" + aRelease.Version + ".download");
      string vTemp = AgentHome.VersionFolder(aRelease.Version) + ".partial";
      try
      {
        if (aLog != null)
          aLog("Downloading ClubAssist " + aRelease.Version + " from " + aRelease.Package);
        using (WebClient vClient = NewClient())
          vClient.DownloadFile(aRelease.Package, vDownload);
        if (aRelease.Sha256.Length > 0)
        {
          string vHash;
          using (SHA256 vSha = SHA256.Create())
          using (FileStream vStream = File.OpenRead(vDownload))
            vHash = BitConverter.ToString(vSha.ComputeHash(vStream))
                      .Replace("-", string.Empty).ToLowerInvariant();
          if (vHash != aRelease.Sha256)
          {
            if (aLog != null)
              aLog("ClubAssist " + aRelease.Version + ": the package does not match its hash, not installed");
            return null;
          }
        }
        if (Directory.Exists(vTemp))
          Directory.Delete(vTemp, true);
        ZipFile.ExtractToDirectory(vDownload, vTemp);
        string vProblem = CheckSignatures(vTemp);
        if (vProblem != null)
        {
          if (aLog != null)
            aLog("ClubAssist " + aRelease.Version + " not installed: " + vProblem);
          Directory.Delete(vTemp, true);
          return null;
        }
        Directory.Move(vTemp, AgentHome.VersionFolder(aRelease.Version));
        if (aLog != null)
          aLog("ClubAssist " + aRelease.Version + " installed in " + AgentHome.VersionFolder(aRelease.Version));
        return vAgentExe;
      }
      catch (Exception vExc)
      {
        if (aLog != null)
          aLog("ClubAssist " + aRelease.Version + " could not be installed: " + vExc.Message);
        try
        {
          if (Directory.Exists(vTemp))
            Directory.Delete(vTemp, true);
        }
        catch { }
        return null;
      }
      finally
      {
        try
        {
          File.Delete(vDownload);
        }
        catch { }
      }
      } // using (vInstallLock)
    }

    /// <summary>Null when <paramref name="aFolder"/> holds ClubAssist.exe,
    ///   the own exes and dlls are signed by the publisher and every
    ///   signature present holds; otherwise the problem.</summary>
    private static string CheckSignatures(string aFolder)
    {
      if (!File.Exists(Path.Combine(aFolder, "ClubAssist.exe")))
        return "no ClubAssist.exe in the package";
      string[] vFiles = Directory.GetFiles(aFolder, "*.*", SearchOption.AllDirectories)
                                 .Where(f => f.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
                                          || f.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                                 .ToArray();
      foreach (string vFile in vFiles)
      {
        string vName = Path.GetFileName(vFile);
        bool vOwn = vName.Equals("ClubAssist.exe", StringComparison.OrdinalIgnoreCase)
                 || vName.StartsWith("Drabezo.", StringComparison.OrdinalIgnoreCase);
        string vSigner = Signer(vFile);
        if (vOwn)
        {
          if (vSigner == null
              || vSigner.IndexOf(Publisher, StringComparison.OrdinalIgnoreCase) < 0)
            return vName + " is not signed by TorveNo BV";
        }
        if (vSigner != null && !SignatureIsValid(vFile))
          return vName + " has a signature that does not hold";
        if (vOwn && !SignatureIsValid(vFile))
          return vName + ": the signature does not hold";
      }
      return null;
    }

    private static string Signer(string aFile)
    {
      try
      {
        return X509Certificate.CreateFromSignedFile(aFile).Subject;
      }
      catch
      {
        return null;
      }
    }

    [DllImport("wintrust.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
    private static extern int WinVerifyTrust(IntPtr aHwnd,
                                             [MarshalAs(UnmanagedType.LPStruct)] Guid aAction,
                                             WinTrustData aData);

    private static readonly Guid GenericVerifyV2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private sealed class WinTrustFileInfo
    {
      public uint cbStruct = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo));
      public string pcwszFilePath;
      public IntPtr hFile = IntPtr.Zero;
      public IntPtr pgKnownSubject = IntPtr.Zero;
    }

    [StructLayout(LayoutKind.Sequential)]
    private sealed class WinTrustData
    {
      public uint cbStruct = (uint)Marshal.SizeOf(typeof(WinTrustData));
      public IntPtr pPolicyCallbackData = IntPtr.Zero;
      public IntPtr pSIPClientData = IntPtr.Zero;
      public uint dwUIChoice = 2;          // WTD_UI_NONE
      public uint fdwRevocationChecks;     // none: offline clubs must not stall
      public uint dwUnionChoice = 1;       // WTD_CHOICE_FILE
      public IntPtr pFile;
      public uint dwStateAction;
      public IntPtr hWVTStateData = IntPtr.Zero;
      public IntPtr pwszURLReference = IntPtr.Zero;
      public uint dwProvFlags = 0x1000;    // WTD_CACHE_ONLY_URL_RETRIEVAL
      public uint dwUIContext;
    }

    private static bool SignatureIsValid(string aFile)
    {
      WinTrustFileInfo vFileInfo = new WinTrustFileInfo { pcwszFilePath = aFile };
      IntPtr vMem = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
      try
      {
        Marshal.StructureToPtr(vFileInfo, vMem, false);
        WinTrustData vData = new WinTrustData { pFile = vMem };
        return WinVerifyTrust(IntPtr.Zero, GenericVerifyV2, vData) == 0;
      }
      catch
      {
        return false;
      }
      finally
      {
        Marshal.FreeHGlobal(vMem);
      }
    }

    // === service lifecycle ================================================

    /// <summary>Starts a background check and reports how it went off
    ///   (or why none was started).</summary>
    public static string CheckSoon(string aMode, bool aForce, Action<string> aLog)
    {
      if (AgentHome.IsDevelopmentFolder)
        return "Not in a development folder";
      if (Interlocked.CompareExchange(ref mBusy, 1, 0) != 0)
        return "An update check is already running";
      new Thread(delegate()
      {
        try
        {
          Check(aMode, aForce, aLog);
        }
        catch (Exception vExc)
        {
          if (aLog != null)
            aLog("Update check failed: " + vExc.Message);
        }
        finally
        {
          Interlocked.Exchange(ref mBusy, 0);
        }
      }) { IsBackground = true, Name = "ClubAssist update" }.Start();
      return "Update check started (running "
             + (AgentHome.IsVersioned ? AgentHome.RunningVersion : "the launcher")
             + ", feed " + FeedUrl() + ")";
    }

    private static void Check(string aMode, bool aForce, Action<string> aLog)
    {
      Release vRelease = ReadFeed(aLog);
      if (vRelease == null)
        return;
      if (!IsNewer(vRelease))
      {
        if (aForce && aLog != null)
          aLog("ClubAssist " + AgentHome.RunningVersion + " is up to date (feed " + vRelease.Version + ")");
        return;
      }
      if (AgentHome.IsSkipped(vRelease.Version) && !aForce)
        return;
      if (aLog != null)
        aLog("ClubAssist " + vRelease.Version + " is available (this is "
             + (AgentHome.IsVersioned ? AgentHome.RunningVersion : "the launcher") + ")");
      string vAgentExe = Install(vRelease, aLog);
      if (vAgentExe == null)
        return;
      string vOldExe = aMode == ModeService ? string.Empty
                     : Process.GetCurrentProcess().MainModule.FileName;
      StartActivation(aMode, vRelease.Version, vOldExe, aLog);
    }

    public static void StartActivation(string aMode, string aVersion,
                                       string aOldExe, Action<string> aLog)
    {
      string vHelper = Process.GetCurrentProcess().MainModule.FileName;
      string vArgs = "/activate " + aMode + " " + aVersion
                     + (string.IsNullOrEmpty(aOldExe) ? string.Empty : " \"" + aOldExe + "\"");
      ProcessStartInfo vStartInfo = new ProcessStartInfo(vHelper, vArgs);
      vStartInfo.UseShellExecute = false;
      vStartInfo.CreateNoWindow = true;
      vStartInfo.WorkingDirectory = Path.GetDirectoryName(vHelper);
      Process.Start(vStartInfo)?.Dispose();
      if (aLog != null)
        aLog("Activation of ClubAssist " + aVersion + " handed over (" + aMode + ")");
    }

    public static string ActivationPidFile
    {
      get { return Path.Combine(AgentHome.Home, "activate.pid"); }
    }

    /// <summary>The updater role: /activate service|user &lt;version&gt; [old exe].
    ///   Moves the service (or per-user agent) to the verified package,
    ///   waits for the new version to prove itself and rolls back when it
    ///   does not make it.</summary>
    public static int Activate(string[] aArgs, Action<string> aLog)
    {
      string[] vRest = aArgs.Where(a => !a.StartsWith("/")).ToArray();
      Version vDummy;
      if (vRest.Length < 2 || !Version.TryParse(vRest[1], out vDummy))
      {
        if (aLog != null)
          aLog("Activate: usage /activate service|user <version> [old exe]");
        return 2;
      }
      string vMode = vRest[0].ToLowerInvariant();
      string vVersion = vRest[1];
      string vNewExe = AgentHome.VersionExe(vVersion);
      if (!File.Exists(vNewExe))
      {
        if (aLog != null)
          aLog("Activate: " + vNewExe + " is not there");
        return 2;
      }
      using (Process vSelf = Process.GetCurrentProcess())
        File.WriteAllText(ActivationPidFile, vSelf.Id.ToString());
      try
      {
        string vPrevious = AgentHome.CurrentVersion;
        bool vOk = vMode == ModeService
          ? ActivateService(vVersion, vNewExe, aLog)
          : ActivateUser(vVersion, vNewExe, vRest.Length > 2 ? vRest[2] : string.Empty, aLog);
        if (vOk)
        {
          AgentHome.CurrentVersion = vVersion;
          if (aLog != null)
            aLog("ClubAssist " + vVersion + " is active");
          CleanUp(vVersion, vPrevious, aLog);
          return 0;
        }
        // Rolled back: do not hand this version out again right away.
        AgentHome.Skip(vVersion);
        return 1;
      }
      catch (Exception vExc)
      {
        if (aLog != null)
          aLog("Activate failed: " + vExc.Message);
        return 1;
      }
      finally
      {
        try
        {
          File.Delete(ActivationPidFile);
        }
        catch { }
      }
    }

    private static bool ActivateService(string aVersion, string aNewExe, Action<string> aLog)
    {
      string vOldBin = ServiceImagePath();
      if (vOldBin.Length == 0)
      {
        if (aLog != null)
          aLog("Activate: the ClubAssist service is not installed");
        return false;
      }
      DateTime vSince = DateTime.UtcNow;
      if (aLog != null)
        aLog("Activate: service from " + vOldBin + " to " + aNewExe);
      ServiceSetup.Sc("config ClubAssist binPath= \"\\\"" + aNewExe + "\\\" /service\"", aLog);
      RestartService(aLog);
      if (WaitHealthy(aVersion, vSince, NeedsRelay(), aLog))
        return true;
      // Rollback: the old version and its bin path.
      if (aLog != null)
        aLog("Activate: ClubAssist " + aVersion + " did not come up; back to " + vOldBin);
      ServiceSetup.Sc("config ClubAssist binPath= \"" + vOldBin.Replace("\"", "\\\"") + "\"", aLog);
      RestartService(aLog);
      return false;
    }

    private static bool ActivateUser(string aVersion, string aNewExe, string aOldExe,
                                     Action<string> aLog)
    {
      DateTime vSince = DateTime.UtcNow;
      if (aLog != null)
        aLog("Activate: per-user agent from " + aOldExe + " to " + aNewExe);
      StopAgentsFrom(aOldExe, aLog);
      StartDetached(aNewExe);
      if (WaitHealthy(aVersion, vSince, true, aLog))
        return true;
      // Rollback: stop the new one again, start the old one.
      if (aLog != null)
        aLog("Activate: ClubAssist " + aVersion + " did not reach the relay; back to " + aOldExe);
      StopAgentsFrom(aNewExe, aLog);
      if (File.Exists(aOldExe))
        StartDetached(aOldExe);
      return false;
    }

    private static bool NeedsRelay()
    {
      try
      {
        int vSession = SessionProcess.ActiveConsoleSessionId();
        return vSession > 0 && SessionProcess.SessionUserName(vSession).Length > 0
               && SessionProcess.IsSessionActive(vSession);
      }
      catch
      {
        return true;
      }
    }

    /// <summary>Waits until a health file of the new version appears (the
    ///   service, and the relay when one should be around); the service must
    ///   also run continuously for a while.</summary>
    internal static bool WaitHealthy(string aVersion, DateTime aSinceUtc,
                                     bool aNeedRelay, Action<string> aLog)
    {
      DateTime vDeadline = DateTime.UtcNow.Add(HealthTimeout);
      DateTime? vServiceStable = null;
      while (DateTime.UtcNow < vDeadline)
      {
        Thread.Sleep(2000);
        if (aNeedRelay && AgentHome.HasHealth(aVersion, AgentHome.HealthRelay, aSinceUtc))
          return true;
        if (!aNeedRelay)
        {
          if (AgentHome.HasHealth(aVersion, ModeService, aSinceUtc) && ServiceSetup.IsRunning())
          {
            vServiceStable = vServiceStable ?? DateTime.UtcNow;
            if ((DateTime.UtcNow - vServiceStable.Value).TotalSeconds >= 30)
              return true;
          }
          else
            vServiceStable = null;
          if (NeedsRelay())
            aNeedRelay = true; // a user turned up: wait for their relay
        }
      }
      if (aLog != null)
        aLog("Activate: no sign of life from ClubAssist " + aVersion
             + " within " + HealthTimeout.TotalMinutes.ToString("0") + " minutes");
      return false;
    }

    private static void RestartService(Action<string> aLog)
    {
      ServiceSetup.Sc("stop ClubAssist", aLog);
      try
      {
        using (System.ServiceProcess.ServiceController vController
                 = new System.ServiceProcess.ServiceController("ClubAssist"))
          vController.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
      }
      catch { }
      ServiceSetup.Sc("start ClubAssist", aLog);
    }

    /// <summary>The ImagePath of the ClubAssist service (empty when not
    ///   installed).</summary>
    public static string ServiceImagePath()
    {
      try
      {
        using (RegistryKey vKey = Registry.LocalMachine.OpenSubKey(
                 "SYSTEM\\CurrentControlSet\\Services\\ClubAssist"))
          return ((vKey?.GetValue("ImagePath", string.Empty,
                    RegistryValueOptions.DoNotExpandEnvironmentNames) as string) ?? string.Empty).Trim();
      }
      catch
      {
        return string.Empty;
      }
    }

    private static void StartDetached(string aExe)
    {
      ProcessStartInfo vStartInfo = new ProcessStartInfo(aExe);
      vStartInfo.UseShellExecute = false;
      vStartInfo.WorkingDirectory = Path.GetDirectoryName(aExe);
      Process.Start(vStartInfo)?.Dispose();
    }

    /// <summary>Stops the agents by the executable path (the per-user ones
    ///   and their relays).</summary>
    public static void StopAgentsFrom(string aExe, Action<string> aLog)
    {
      if (string.IsNullOrEmpty(aExe))
        return;
      int vSelf;
      using (Process vSelfProcess = Process.GetCurrentProcess())
        vSelf = vSelfProcess.Id;
      foreach (Process vProcess in Process.GetProcessesByName(
        Path.GetFileNameWithoutExtension("ClubAssist.exe")))
      {
        using (vProcess)
        {
          if (vProcess.Id == vSelf)
            continue;
          try
          {
            if (!string.Equals(vProcess.MainModule.FileName, aExe, StringComparison.OrdinalIgnoreCase))
              continue;
            vProcess.Kill();
            vProcess.WaitForExit(5000);
            if (aLog != null)
              aLog("Stopped agent pid " + vProcess.Id + " (" + aExe + ")");
          }
          catch { }
        }
      }
    }

    /// <summary>Removes the versions other than <paramref name="aKeep"/> and
    ///   <paramref name="aPrevious"/>, and stray partial folders
    ///   (best effort).</summary>
    private static void CleanUp(string aKeep, string aPrevious, Action<string> aLog)
    {
      foreach (string vVersion in AgentHome.InstalledVersions().ToList())
      {
        if (vVersion == aKeep || vVersion == aPrevious)
          continue;
        try
        {
          Directory.Delete(AgentHome.VersionFolder(vVersion), true);
          if (aLog != null)
            aLog("Old ClubAssist " + vVersion + " removed");
        }
        catch { }
      }
      try
      {
        foreach (string vPartial in Directory.GetDirectories(AgentHome.Home, "*.partial"))
          Directory.Delete(vPartial, true);
      }
      catch { }
    }
  }
}
