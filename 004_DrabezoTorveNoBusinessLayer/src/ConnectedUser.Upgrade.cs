using System;
using System.Diagnostics;
using System.IO;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class ConnectedUser
    {
        /// <summary>
        /// The client a program asks to upgrade; Classic is the classic client, the others the
        /// current one.
        /// </summary>
        public enum ClientEdition
        {
            TorveNo = 0,
            Full = TorveNo,
            Club = TorveNo,
            Personal = 1,
            Classic = 2,
            BarTender = 3,
            Bartender = BarTender,
            CheckIn = 4,
            Dallemex = 5
        }

        /// <summary>
        /// Starts ClubUpgrader (found in the folder or its Upgrader subfolder) on the installation
        /// folder, for the edition asked; gives the log of what was done.
        /// </summary>
        public string UpgradeTorveNoClients(string aFolder, ClientEdition aEdition = ClientEdition.TorveNo)
        {
            string lFolder = (aFolder ?? string.Empty).TrimEnd('\\', '/');
            string lUpgrader = new[] { Path.Combine(lFolder, "ClubUpgrader.exe"), Path.Combine(lFolder, "Upgrader", "ClubUpgrader.exe") }
                .FirstOrDefaultExisting();
            if (lUpgrader == null)
            {
                string lMissing = "ClubUpgrader.exe not found in " + lFolder;
                InsertLoggingWarning(lMissing, "UpgradeTorveNoClients");
                return lMissing;
            }
            string lArguments = "\"" + lFolder + "\" " + (aEdition == ClientEdition.Classic ? "classic" : "wpf");
            try
            {
                Process.Start(new ProcessStartInfo(lUpgrader, lArguments) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(lUpgrader) });
                string lStarted = "ClubUpgrader started: " + lUpgrader + " " + lArguments + " (" + aEdition + ", " + ApplicationName + ")";
                InsertLoggingInformation(lStarted, "UpgradeTorveNoClients");
                return lStarted;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, false, "UpgradeTorveNoClients", lUpgrader + " " + lArguments, null);
                return "ClubUpgrader could not start: " + ex.Message;
            }
        }
    }

    internal static class UpgradePathExtensions
    {
        internal static string FirstOrDefaultExisting(this string[] aPaths)
        {
            foreach (string lPath in aPaths) if (File.Exists(lPath)) return lPath;
            return null;
        }
    }
}
