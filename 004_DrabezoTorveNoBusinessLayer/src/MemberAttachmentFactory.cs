using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Fabriek voor member attachment manipulatie.
    /// </summary>
    public class MemberAttachmentFactory : BusinessObject
    {
        /// <summary>
        /// Instantieer een MemberAttachmentFactory object.
        /// </summary>
        /// <param name="aConnectedUser">Details of the connected user</param>
        public MemberAttachmentFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Verwijder een attachment
        /// </summary>
        public void Delete(int id)
        {
            // Only the database row is deleted; MemberAttachments objects already loaded keep the
            // entry until they are refreshed.
            using var tableAdapter = TableAdapters.MemberAttachmentTableAdapter;
            tableAdapter.Delete(id);
        }
    }
}
