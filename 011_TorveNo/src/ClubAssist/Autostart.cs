using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace ClubAssist
{
  /// <summary>
  /// Autostart of the agent through the per-user Run key, and retirement
  /// of the old per-user agent (its autostart value ClubSupport, its
  /// process and its files).
  /// </summary>
  internal static class Autostart
  {
    /// <summary>Retires the old per-user agent ClubSupport: stops its
    ///   process (exe delete only succeeds once it is gone), removes its
    ///   autostart value and deletes its files in the agent folder.
    ///   Best-effort.</summary>
    public static void RetireOldAgent(string aFolder)
    {
      try
      {
        foreach (Process vOld in Process.GetProcessesByName(OldProcessName))
        {
          using (vOld)
          {
            try
            {
              vOld.CloseMainWindow();      // graceful first
            }
            catch { }
            try
            {
              if (!vOld.WaitForExit(3000))
                vOld.Kill();
            }
            catch { }
            try
            {
              vOld.WaitForExit(3000);
            }
            catch { }
          }
        }
      }
      catch { }
      try
      {
        using (RegistryKey vKey = Registry.CurrentUser.OpenSubKey(RunKey, true))
          if (vKey?.GetValue(OldValueName) != null)
            vKey.DeleteValue(OldValueName, false);
      }
      catch { }
      DeleteOldFiles(aFolder);
    }

    /// <summary>ClubSupport.exe/.config/.pdb/.dat/.log in the agent folder,
    ///   retrying briefly while a process still holds a file.</summary>
    public static void DeleteOldFiles(string aFolder)
    {
      if (string.IsNullOrEmpty(aFolder))
        return;
      string[] vFiles =
      {
        "ClubSupport.exe", "ClubSupport.exe.config",
        "ClubSupport.pdb", "ClubSupport.dat", "ClubSupport.log"
      };
      foreach (string vFile in vFiles)
      {
        string vPath = Path.Combine(aFolder, vFile);
        for (int vTry = 0; vTry < 5 && File.Exists(vPath); vTry++)
        {
          try
          {
            File.Delete(vPath);
          }
          catch
          {
            Thread.Sleep(500);
          }
        }
      }
    }

    private const string RunKey = "Software\\Microsoft\\Windows\\CurrentVersion\\Run";
    private const string ValueName = "ClubAssist";
    private const string OldValueName = "ClubSupport";
    private const string OldProcessName = "ClubSupport";

    public static bool IsRegistered(string aExePath)
    {
      try
      {
        using (RegistryKey vKey = Registry.CurrentUser.OpenSubKey(RunKey))
        {
          string vValue = vKey?.GetValue(ValueName) as string;
          return vValue != null && vValue.IndexOf(aExePath, StringComparison.OrdinalIgnoreCase) >= 0;
        }
      }
      catch
      {
        return false;
      }
    }

    /// <summary>A build's own output folder (Visual Studio bin\Debug or
    ///   bin\Release): never an autostart target.</summary>
    private static bool IsDevelopmentFolder(string aExePath)
    {
      string vPath = aExePath ?? string.Empty;
      return vPath.IndexOf("\\bin\\Debug\\", StringComparison.OrdinalIgnoreCase) >= 0
          || vPath.IndexOf("\\bin\\Release\\", StringComparison.OrdinalIgnoreCase) >= 0;
    }

    public static void Register(string aExePath)
    {
      try
      {
        if (IsDevelopmentFolder(aExePath))
        {
          // Never a build folder as an autostart target (an existing
          // mistake is undone).
          if (IsRegistered(aExePath))
            Remove();
          return;
        }
        if (IsRegistered(aExePath))
          return; // a deploy must not disturb an existing autostart entry
        using (RegistryKey vKey = Registry.CurrentUser.CreateSubKey(RunKey))
          vKey?.SetValue(ValueName, "\"" + aExePath + "\"");
      }
      catch
      {
        // Autostart is a convenience; the agent works without it.
      }
    }

    /// <summary>The installed autostart exe (existing), or empty.</summary>
    public static string InstalledExePath()
    {
      try
      {
        using (RegistryKey vKey = Registry.CurrentUser.OpenSubKey(RunKey))
        {
          string vValue = (vKey?.GetValue(ValueName) as string ?? string.Empty).Trim().Trim('"');
          return vValue.Length > 0 && File.Exists(vValue) ? vValue : string.Empty;
        }
      }
      catch
      {
        return string.Empty;
      }
    }

    public static void Remove()
    {
      try
      {
        using (RegistryKey vKey = Registry.CurrentUser.OpenSubKey(RunKey, true))
        {
          if (vKey?.GetValue(ValueName) != null)
            vKey.DeleteValue(ValueName, false);
          // The old agent, in case deploying ClubAssist replaced ClubSupport.
          if (vKey?.GetValue(OldValueName) != null)
            vKey.DeleteValue(OldValueName, false);
        }
      }
      catch { }
    }
  }
}
