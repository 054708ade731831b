/*
 * Wraps one subscription access data row for a connected user and exposes its subscription,
 * display and owner ids as read-only values.
 */
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionAccess : BusinessObject
    {
        readonly DLMember.STSUBACCESSRow mRow;

        public int SubscriptionId
        {
            get { return mRow.sub_id; }
        }

        public int DisplayId
        {
            get { return mRow.display_id; }
        }

        public int OwnerId
        {
            get { return mRow.owner_id; }
        }


        public SubscriptionAccess(ConnectedUser aConnectedUser, DLMember.STSUBACCESSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Only marks the wrapped row deleted in its in-memory table, with no adapter call, and the
        /// result is always false.
        /// </summary>
        public bool Delete()
        {
            mRow.Delete();
            return false;
        }

    }
}
