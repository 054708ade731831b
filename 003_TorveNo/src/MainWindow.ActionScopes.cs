/*
 * Holder classes on MainWindow, each pairing the fields an action needs (the window, the connected
 * user, a club, an employee or a menu list) with the method that runs it, so the method can be
 * handed out as a delegate or queued on the dispatcher. Fields are public and are set by whoever
 * creates the holder, before any of its methods run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class MainWindow
    {
        private struct MARGINS
        {
            public int Left, Right, Top, Bottom;
        }

        private sealed class ServiceInstallScope
        {
            public MainWindow Main;

            public int lClub;

            internal string InstallService()
            {
                // Returns the service's message on any non-success code and null on success, so a
                // null result means no error.
                ReturnModel lReturn = SupportAgent.InstallService(Main._connectedUser, lClub);
                if (lReturn.ReturnCode != ReturnCodes.Success) return lReturn.Message;
                return null;
            }
        }

        private sealed class ErrorReportScope
        {
            public Exception ex;

            public string aText;

            public ConnectedUser lUser;

            internal void SendError()
            {
                // With lUser null nothing is sent, and any exception from sending is swallowed so
                // that reporting one error cannot raise another.
                try { lUser?.SendClubError(ex, "UpdateProgressMessagingMyHubTorveNo", aText); }
                catch { }
            }
        }

        private sealed class AppUpdateScope
        {
            public ConnectedUser lUser;

            internal string RunUpdate()
            {
                // The edition is fixed to Club here; AppUpdate passes it on together with the data
                // folder.
                return AppUpdate.Run(lUser, ConnectedUser.ClientEdition.Club);
            }
        }

        private sealed class ReleaseNoteScope
        {
            public MainWindow Main;

            public RoutedEventHandler lLoaded;

            internal void ShowPendingWhenIdle()
            {
                // Queued at ApplicationIdle priority so the release notes open only after the
                // dispatcher has finished its higher-priority work, such as layout and rendering
                // of the window.
                Main.Dispatcher.BeginInvoke(new Action(delegate
                {
                    ReleaseNoteWindow.ShowPending(Main, Main._connectedUser);
                }), DispatcherPriority.ApplicationIdle);
            }

            internal void ShowPending()
            {
                ReleaseNoteWindow.ShowPending(Main, Main._connectedUser);
            }

            internal void OnLoaded(object s, RoutedEventArgs e)
            {
                // lLoaded must hold the same delegate that was added to Main.Loaded; removing it
                // first makes this handler run only once.
                Main.Loaded -= lLoaded;
                ShowPendingWhenIdle();
            }
        }

        private sealed class TopMenuScope
        {
            public MainWindow Main;

            public Club lClub;

            public Employee lEmp;

            public List<TopMenuItemVm> lItems;

            internal string GetParameter(string n)
            {
                // A null value becomes an empty string, and any exception, including one from a
                // null lClub, also yields an empty string.
                try { return Main._connectedUser.GetParameterValue(n, lClub.Id) ?? string.Empty; }
                catch { return string.Empty; }
            }

            internal bool CanEditSettings()
            {
                return lEmp.AllowSettings;
            }

            internal void AddItem(bool aVisible, string aKey, string aFallback, string aIcon, Action aClick)
            {
                if (!aVisible) return;
                // Hidden items are skipped. The key gets the "APP:" prefix, and the text comes
                // from T.Or, with aFallback used while the id is unknown. Glyph is null when aIcon
                // does not parse as a PackIconLucideKind, and the click action travels in Tag.
                lItems.Add(new TopMenuItemVm { Key = "APP:" + aKey, Text = T.Or(aKey, aFallback), Glyph = Enum.TryParse<MahApps.Metro.IconPacks.PackIconLucideKind>(aIcon, out var l) ? (MahApps.Metro.IconPacks.PackIconLucideKind?)l : null, Tag = new AppMenuAction { Icon = aIcon, Run = aClick } });
            }

            internal void OpenHardware()
            {
                new HardwareWindow(Main, Main._connectedUser).ShowDialog();
            }

            internal void OpenLockers()
            {
                LockerWindow lLkr = new LockerWindow(Main, Main._connectedUser);
                lLkr.ShowDialog();
                // Lockers is set to null only when the dialog reports a save; closing without
                // saving leaves it as it was.
                if (lLkr.Saved) Main._connectedUser.Lockers = null;
            }

            internal void OpenLockerTerminal()
            {
                new LockerTerminalWindow(Main, Main._connectedUser).ShowDialog();
            }

            internal void OpenClientLogging()
            {
                ClientLoggingWindow.ShowSingle(Main, Main._connectedUser);
            }

            internal void OpenDatabaseJobs()
            {
                new DatabaseJobsWindow(Main, Main._connectedUser).ShowDialog();
            }

            internal void OpenEmailTemplates()
            {
                EmailTemplatesWindow.Open(Main, Main._connectedUser);
            }
        }

    }
}
