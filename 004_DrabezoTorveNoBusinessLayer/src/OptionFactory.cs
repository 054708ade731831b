/*
 * Inserts a new option with a name and a note, and resets the connected user's Options to null. It
 * then returns an Option loaded again by the last inserted id.
 */
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class OptionFactory : BusinessObject
    {
        public OptionFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public Option Add(string aOptionName, string aNote)
        {
            int optionId;

            using (var dlOption = TableAdapters.OptionTableAdapter)
            {
                using (var conDemo = ConnectedUser.GetConnection())
                {
                    dlOption.Insert(aOptionName, aNote, null, null);

                    ConnectedUser.Options = null;

                    // The id comes from SelectLastId on conDemo. If no option row has that id, the
                    // Option constructor throws BLException.
                    optionId = (int)Drabezo.TorveNo.DataLayer.DLOptions.SelectLastId(conDemo);

                    return new Option(ConnectedUser, optionId);
                }
            }
        }
    }
}
