/*
 * Wraps one STTRENDSUBRow as a business object and exposes its fields, all read-only except the
 * active count. It resolves the linked subscription through the connected user.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class TrendSubscription : BusinessObject
    {
        /// <summary>
        /// Every property reads from this row, which is stored as given by the constructor.
        /// </summary>
        private readonly STTRENDSUBRow mRow;

        public TrendSubscription(ConnectedUser aConnectedUser, STTRENDSUBRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public System.DateTime CreatedOn { get { return mRow.created_on; } }
        public int SubId { get { return mRow.sub_id; } }
        /// <summary>
        /// The subscription is looked up again from the user's subscriptions by SubId on every
        /// access and is not cached.
        /// </summary>
        public Subscription subscription { get { return ConnectedUser.Subscriptions.FindSubscriptionById(SubId); } }
        public int OwnerId { get { return mRow.owner_id; } }
        public int ActiveCount
        {
            get
            {
                return mRow.active_count;
            }
            set
            {
                // Writes into the wrapped row's active_count.
                this.mRow.active_count = value;
            }
        }
    }
}
