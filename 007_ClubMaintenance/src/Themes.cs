/*
 * Declares the three application themes and the contract that maintenance screens implement.
 */
using System.Windows;

namespace ClubMaintenance {
  public enum AppTheme { Light, Dark, Blue }

  internal interface IMaintenanceScreen {
    void Activate();
    void SetAdminMode(bool aOn);
  }
}
