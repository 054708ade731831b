namespace ClubAssist {
  using TorveNo.Helpers;
  using System;
  using System.Windows.Forms;
  using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;

  /// <summary>
  /// Starts the upgrade of the TorveNo clients in a folder and reports the outcome as an exit code.
  /// </summary>
  internal static class UpgradeRunner {

    /// <summary>
    /// 0 = the upgrader was started, 1 = it was not (no database known here, or the upgrade could not be done).
    /// </summary>
    public static int Run(string aFolder) {
      SupportForm.Log("Upgrade runner started as " + Environment.UserName);
      SupportSettings settings = SupportSettings.Read(aFolder);
      if (settings == null || settings.Standalone) {
        SupportForm.Log("Upgrade runner: no TorveNo database known here, nothing to upgrade");
        return 1;
      }
      try {
        WorkstationRegistry.MachineId = MachineIdentity.Get();
        string reply = new Drabezo.TorveNo.BusinessLayer.ConnectedUser(settings.ConnectionString, "ClubAssist").UpgradeTorveNoClients(aFolder, Drabezo.TorveNo.BusinessLayer.ConnectedUser.ClientEdition.Personal);
        SupportForm.Log("Upgrade runner: " + (reply ?? string.Empty).Replace(Environment.NewLine, " | "));
        return (reply != null && reply.Contains("ClubUpgrader started")) ? 0 : 1;
      } catch (Exception ex) {
        SupportForm.Log("Upgrade runner failed: " + ex.Message);
        return 1;
      }
    }
  }
}
