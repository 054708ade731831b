using System;
using System.ServiceProcess;
using System.Windows.Forms;

namespace ClubAssist
{
  internal static class Program
  {
    /// <summary>
    /// ClubAssist.exe [mode]: "" or /install (with autostart) the agent in the user's session with its window;
    /// /install-service registers the service, /service runs as it; /activate hands over to an updated version;
    /// /restart takes over from the running agent; /helper is the agent a service starts in a user's session (its
    /// relay link, no window); /upgrade [folder] upgrades the TorveNo clients in the folder (by default this one).
    /// </summary>
    [STAThread]
    private static int Main(string[] args)
    {
      string lMode = args.Length > 0 && args[0].StartsWith("/") ? args[0].ToLowerInvariant() : string.Empty;
      int? lExit = Launcher.Run(lMode, args);
      if (lExit.HasValue)
        return lExit.Value;
      switch (lMode)
      {
        case "/activate":
          return AgentUpdate.Activate(args, SupportForm.Log);
        case "/install-service":
          return ServiceSetup.Install(SupportForm.Log);
        case "/service":
          ServiceBase.Run(new AgentService());
          return 0;
        case "/install":
          Autostart.RetireOldAgent(AgentHome.BaseFolder);
          Autostart.Register(AgentHome.LauncherExe);
          break;
        case "/restart":
          AgentUpdate.StopAgentsFrom(Application.ExecutablePath, SupportForm.Log);
          break;
        case "/helper":
          AgentRelay.Start();
          Application.Run();
          return 0;
        case "/upgrade":
          return UpgradeRunner.Run(args.Length > 1 ? args[1] : AgentHome.BaseFolder);
      }
      AgentHome.TidyBaseFolder();
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.Run(new SupportForm());
      return 0;
    }
  }
}
