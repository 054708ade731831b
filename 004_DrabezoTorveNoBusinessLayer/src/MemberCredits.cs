using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The credit movements (top-ups, POS purchases, ...) of a member.
    /// </summary>
    public class MemberCredits : BusinessObject
    {
        private readonly Member mMember;
        private DLMember.STMEMBERCREDITDataTable _data;
        private List<MemberCredit> mItems;

        public MemberCredits(ConnectedUser aConnectedUser, int aMemberId)
        {
            ConnectedUser = aConnectedUser;
            // The member is loaded here so Data can read its MemberId later.
            mMember = new Member(aConnectedUser, aMemberId, true, 0);
        }

        public MemberCredits(ConnectedUser aConnectedUser, Member aMember)
        {
            ConnectedUser = aConnectedUser;
            mMember = aMember;
        }

        /// <summary>
        /// The credit movements datatable, retrieved from the database the first time it is needed.
        /// </summary>
        public DLMember.STMEMBERCREDITDataTable Data
        {
            get
            {
                if (_data == null)
                {
                    using (var tableAdapter = TableAdapters.MemberCreditTableAdapter)
                    {
                        // The rows are loaded once per instance; later movements are not seen
                        // until a new MemberCredits is created.
                        _data = tableAdapter.GetDataByMemberId(mMember.MemberId);
                    }
                }
                return _data;
            }
        }

        /// <summary>
        /// The credit movements as a list of <see cref="MemberCredit"/> objects.
        /// </summary>
        public List<MemberCredit> Items
        {
            get
            {
                // The wrappers share the rows of Data, so changing an item changes the cached
                // table too.
                if (mItems == null)
                {
                    mItems = new List<MemberCredit>();
                    foreach (DLMember.STMEMBERCREDITRow memberCredit in Data)
                    {
                        mItems.Add(new MemberCredit(ConnectedUser, memberCredit));
                    }
                }
                return mItems;
            }
        }
    }
}
