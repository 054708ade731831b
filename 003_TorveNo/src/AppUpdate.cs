using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Client refresh from the data folder: the edition decides which files are copied,
    /// not the caller.
    /// </summary>
    internal static class AppUpdate
    {
        /// <summary>
        /// The edition argument, not the caller, decides which files are copied; the returned
        /// string is passed straight back from the business layer.
        /// </summary>
        internal static string Run(ConnectedUser aUser, ConnectedUser.ClientEdition aEdition)
        {
            return aUser.UpgradeTorveNoClients(ClientFolders.DataFolder, aEdition);
        }
    }
}
