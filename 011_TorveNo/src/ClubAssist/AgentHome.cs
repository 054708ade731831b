using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ClubAssist
{
  /// <summary>
  /// Where ClubAssist lives: a ClubAssist folder inside the chosen base folder, holding one folder per
  /// installed version.
  /// </summary>
  internal static class AgentHome
  {
    public const string HomeName="ClubAssist";
    public const string ExeName="ClubAssist.exe";
    const string CurrentFile="current.txt";
    const string HealthFile="health.txt";
    const string SkippedFile="skipped.txt";
    public const string HealthService="service";
    public const string HealthRelay="relay";

    static readonly string mExeFolder=Application.StartupPath.TrimEnd('\\');
    public static string ExeFolder { get { return mExeFolder; } }
    static bool DetectVersioned()
    {
      string lParent=Path.GetDirectoryName(mExeFolder);
      Version lDummy;
      return lParent!=null&&string.Equals(Path.GetFileName(lParent),HomeName,StringComparison.OrdinalIgnoreCase)
        &&Version.TryParse(Path.GetFileName(mExeFolder),out lDummy);
    }
    public static readonly bool IsVersioned=DetectVersioned();

    // The folder the user chose when first setting this PC up.
    public static string BaseFolder { get { return IsVersioned?Path.GetDirectoryName(Path.GetDirectoryName(mExeFolder)):mExeFolder; } }
    public static string Home { get { return Path.Combine(BaseFolder,HomeName); } }
    public static string LauncherExe { get { return Path.Combine(BaseFolder,ExeName); } }

    // The version this exe runs as, empty when it does not run from a version folder.
    public static string RunningVersion { get { return IsVersioned?Path.GetFileName(mExeFolder):string.Empty; } }

    // Running from a Debug or Release build folder, where the CurrentVersion file must never be touched.
    public static bool IsDevelopmentFolder
    {
      get
      {
        return (mExeFolder+"\\").IndexOf("\\bin\\Debug\\",StringComparison.OrdinalIgnoreCase)>=0
          ||(mExeFolder+"\\").IndexOf("\\bin\\Release\\",StringComparison.OrdinalIgnoreCase)>=0;
      }
    }

    // Where this exe logs. A legacy one next to the exe keeps its own log; otherwise into Home.
    public static string LogFolder { get { return (!IsVersioned&&!Directory.Exists(Home))?mExeFolder:Home; } }

    public static string VersionFolder(string aVersion) { return Path.Combine(Home,aVersion); }
    public static string VersionExe(string aVersion) { return Path.Combine(VersionFolder(aVersion),ExeName); }

    public static bool IsVersionExe(string aExe)
    {
      string lFolder=Path.GetDirectoryName(aExe??string.Empty)??string.Empty;
      Version lDummy;
      return string.Equals(Path.GetDirectoryName(lFolder),Home,StringComparison.OrdinalIgnoreCase)
        &&Version.TryParse(Path.GetFileName(lFolder),out lDummy);
    }

    public static string CurrentVersion
    {
      get
      {
        try
        {
          string lFile=Path.Combine(Home,CurrentFile);
          return File.Exists(lFile)?File.ReadAllText(lFile).Trim():string.Empty;
        }
        catch { return string.Empty; }
      }
      set { Directory.CreateDirectory(Home); File.WriteAllText(Path.Combine(Home,CurrentFile),value??string.Empty); }
    }

    public static string CurrentExe
    {
      get
      {
        string lVersion=CurrentVersion;
        return lVersion.Length>0&&File.Exists(VersionExe(lVersion))?VersionExe(lVersion):null;
      }
    }

    public static IEnumerable<string> InstalledVersions()
    {
      if(!Directory.Exists(Home)) return new string[0];
      return Directory.GetDirectories(Home)
        .Select((string aFolder)=>Path.GetFileName(aFolder))
        .Where((string aName)=>{ Version lDummy; return Version.TryParse(aName,out lDummy)&&File.Exists(VersionExe(aName)); });
    }

    // Records that the running version has reached the given state.
    public static void WriteHealth(string aState)
    {
      if(!IsVersioned) return;
      try { File.WriteAllText(Path.Combine(Home,HealthFile),RunningVersion+"|"+aState+"|"+DateTime.UtcNow.ToString("o")); }
      catch { }
    }

    // When the service state is asked for, a recorded relay state counts as well.
    public static bool HasHealth(string aVersion,string aState,DateTime aSinceUtc)
    {
      try
      {
        string lFile=Path.Combine(Home,HealthFile);
        if(!File.Exists(lFile)) return false;
        string[] lParts=File.ReadAllText(lFile).Trim().Split('|');
        DateTime lWritten;
        return lParts.Length==3&&lParts[0]==aVersion&&(lParts[1]==aState||(aState==HealthService&&lParts[1]==HealthRelay))
          &&DateTime.TryParse(lParts[2],null,System.Globalization.DateTimeStyles.RoundtripKind,out lWritten)
          &&lWritten.ToUniversalTime()>=aSinceUtc.AddSeconds(-2);
      }
      catch { return false; }
    }

    // Moves an old log left in the base folder into Home and removes a leftover debug database. A file
    // still in use stays.
    public static void TidyBaseFolder()
    {
      if(!IsVersioned) return;
      try
      {
        string lLog=Path.Combine(BaseFolder,"ClubAssist.log");
        string lHome=Path.Combine(Home,"ClubAssist.before.log");
        if(File.Exists(lLog)&&!File.Exists(lHome)) File.Move(lLog,lHome);
        else if(File.Exists(lLog)) File.Delete(lLog);
      }
      catch { }
      try { string lPdb=Path.Combine(BaseFolder,"ClubAssist.pdb"); if(File.Exists(lPdb)) File.Delete(lPdb); }
      catch { }
    }

    // Skipped versions are kept in Home, one per line.
    public static bool IsSkipped(string aVersion)
    {
      try
      {
        string lFile=Path.Combine(Home,SkippedFile);
        return File.Exists(lFile)&&File.ReadAllLines(lFile).Any((string lLine)=>lLine.Trim()==aVersion);
      }
      catch { return false; }
    }

    public static void Skip(string aVersion)
    {
      try { Directory.CreateDirectory(Home); File.AppendAllText(Path.Combine(Home,SkippedFile),aVersion+Environment.NewLine); }
      catch { }
    }
  }
}
