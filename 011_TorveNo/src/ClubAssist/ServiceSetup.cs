using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ClubAssist
{
  /// <summary>
  /// The ClubAssist Windows service: whether it is there and running, sc.exe calls, and its installation.
  /// </summary>
  internal static class ServiceSetup
  {
    public const string ServiceName = "ClubAssist";

    public static bool IsInstalled()
    {
      return AgentUpdate.ServiceImagePath().Length > 0;
    }

    public static bool IsRunning()
    {
      try
      {
        using (ServiceController lController = new ServiceController(ServiceName))
          return lController.Status == ServiceControllerStatus.Running;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>Runs sc.exe with the arguments, logs what it answers and returns its exit code.</summary>
    public static int Sc(string aArguments, Action<string> aLog)
    {
      try
      {
        ProcessStartInfo lStart = new ProcessStartInfo("sc.exe", aArguments);
        lStart.UseShellExecute = false;
        lStart.CreateNoWindow = true;
        lStart.RedirectStandardOutput = true;
        using (Process lProcess = Process.Start(lStart))
        {
          string lOutput = lProcess.StandardOutput.ReadToEnd();
          lProcess.WaitForExit(30000);
          if (aLog != null)
            aLog("sc " + aArguments + ": " + lOutput.Trim().Replace(Environment.NewLine, " | "));
          return lProcess.ExitCode;
        }
      }
      catch (Exception lExc)
      {
        if (aLog != null)
          aLog("sc " + aArguments + " failed: " + lExc.Message);
        return 1;
      }
    }

    /// <summary>/install-service: registers this exe as the automatic ClubAssist service and starts it.
    ///   0 when the service is there.</summary>
    public static int Install(Action<string> aLog)
    {
      if (IsInstalled())
        return 0;
      int lExit = Sc("create " + ServiceName + " binPath= \"\\\"" + Application.ExecutablePath + "\\\" /service\" start= auto DisplayName= \"ClubAssist\"", aLog);
      if (lExit != 0)
        return lExit;
      Sc("start " + ServiceName, aLog);
      return 0;
    }
  }
}
