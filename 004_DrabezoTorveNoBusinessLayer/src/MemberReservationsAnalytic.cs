/*
 * Wraps one row of the member analytics table as a business object with read-only access to the
 * member id and the row's count column; each getter reads the stored row directly.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberReservationsAnalytic : BusinessObject
    {
        #region private fields

        private readonly DLMember.STMEMBERSETAnalyticsRow mRow;

        #endregion

        #region properties

        public int MemberId
        {
            get { return mRow.member_id; }
        }

        /// <summary>
        /// Returns the row's count column as is; nothing is computed here.
        /// </summary>
        public int VisitDay
        {
            get { return mRow.count; }
        }

        #endregion

        #region constructors

        public MemberReservationsAnalytic(ConnectedUser aConnectedUser, DLMember.STMEMBERSETAnalyticsRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        #endregion
    }
}
