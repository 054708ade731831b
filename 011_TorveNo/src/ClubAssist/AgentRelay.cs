using System.Threading;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo.Helpers;

namespace ClubAssist
{
  /// <summary>
  /// The agent's link to the relay broker, through which the support desk reaches this PC. Once the link is up
  /// the running version records the relay state, which an activation or the launcher waits for.
  /// </summary>
  internal static class AgentRelay
  {
    private static Thread mWatch;

    public static void Start()
    {
      CoreSignalRService.ClientKind = CoreSignalRService.KindSupport;
      SupportSettings lSettings = SupportSettings.Read(AgentHome.BaseFolder);
      string lDbId = lSettings == null || lSettings.Standalone ? string.Empty : new ConnectedUser(lSettings.ConnectionString, "ClubAssist").UniqueDatabaseKey;
      CoreSignalRService.StartRelay(null, lDbId, SupportForm.Log);
      if (mWatch != null)
        return;
      mWatch = new Thread(WatchRelay) { IsBackground = true, Name = "ClubAssist relay health" };
      mWatch.Start();
    }

    // Written each time the link comes up, so a reconnect after an update counts as well.
    private static void WatchRelay()
    {
      bool lWasConnected = false;
      while (true)
      {
        Thread.Sleep(1000);
        bool lConnected = CoreSignalRService.IsRelayConnected;
        if (lConnected && !lWasConnected)
        {
          AgentHome.WriteHealth(AgentHome.HealthRelay);
          SupportForm.Log("Relay connected");
        }
        lWasConnected = lConnected;
      }
    }
  }
}
