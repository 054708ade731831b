using System.ServiceProcess;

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
      if (SupportSettings.Read(AgentHome.BaseFolder) != null)
        SupportForm.Log(AgentUpdate.CheckSoon(AgentUpdate.ModeService, false, SupportForm.Log));
    }

    protected override void OnStop()
    {
      SupportForm.Log("Service stopped");
    }
  }
}
