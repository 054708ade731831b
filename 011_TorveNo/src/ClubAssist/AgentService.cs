using System.ServiceProcess;
using System.Windows.Forms;
using TorveNo.Helpers;

namespace ClubAssist
{
  /// <summary>
  /// ClubAssist as a Windows service (/service): records that it runs and keeps itself up to date.
  /// </summary>
  internal sealed class AgentService : ServiceBase
  {
    public AgentService()
    {
      ServiceName = ServiceSetup.ServiceName;
    }

    protected override void OnStart(string[] args)
    {
      SupportForm.Log("Service started" + (AgentHome.IsVersioned ? " (" + AgentHome.RunningVersion + ")" : string.Empty));
      AgentHome.TidyBaseFolder();
      AgentHome.WriteHealth(AgentHome.HealthService);
      // The relay link of a signed-in user's session comes from a helper of this version in that session.
      int lSession = SessionProcess.ActiveConsoleSessionId();
      if (lSession > 0 && SessionProcess.SessionUserName(lSession).Length > 0)
        SupportForm.Log((SessionProcess.StartInSession(lSession, Application.ExecutablePath, "/helper") ? "Helper started" : "Helper not started") + " in session " + lSession);
      if (SupportSettings.Read(AgentHome.BaseFolder) != null)
        SupportForm.Log(AgentUpdate.CheckSoon(AgentUpdate.ModeService, false, SupportForm.Log));
    }

    protected override void OnStop()
    {
      SupportForm.Log("Service stopped");
    }
  }
}
