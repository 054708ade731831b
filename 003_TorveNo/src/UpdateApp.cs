using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The upgrade a server signal asks for: the client upgrader is started from the data folder
    /// (as AppUpdate does for the menu); what happened is written to an UpgradeStatus.
    /// </summary>
    internal sealed class UpdateApp
    {
        private readonly ConnectedUser _user;

        public UpdateApp(ConnectedUser aUser)
        {
            _user = aUser;
        }

        /// <summary>Starts the upgrader for the application; aFolder overrides the data folder when given.</summary>
        public void StartUpgrade(string aApplication, string aFolder, UpgradeStatus aStatus)
        {
            string lFolder = string.IsNullOrEmpty(aFolder) ? ClientFolders.DataFolder : aFolder;
            string lResult = _user.UpgradeTorveNoClients(lFolder, ConnectedUser.ClientEdition.TorveNo);
            // The business layer answers "ClubUpgrader started: ..." when all went well.
            if (lResult != null && lResult.StartsWith("ClubUpgrader started")) aStatus.Ready();
            else aStatus.Add((aApplication ?? string.Empty) + ": " + lResult);
        }
    }

    /// <summary>What an upgrade reported: "$Ready" when it started, else its messages.</summary>
    internal sealed class UpgradeStatus
    {
        private readonly List<string> _messages = new List<string>();
        private bool _ready;

        public void Add(string aMessage) => _messages.Add(aMessage);

        public void Ready() => _ready = true;

        public string GetMessages => _ready && _messages.Count == 0 ? "$Ready" : string.Join(System.Environment.NewLine, _messages);
    }
}
