/*
 * Keeps one member's waiting-list entries as WaitingListItem objects, loaded from the data layer
 * for a given date. Add, Clear and Delete each write to the database first and then call Refresh
 * with the stored date. Because of that, Items and the table returned by GetData reflect the last
 * reload, not in-memory edits.
 */
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using System;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberWaitingList : BaseEnumerable<WaitingListItem>
    {
        private readonly int _memberId;

        private DateTime _date;

        /// <summary>
        /// Replaced with a new table on every Refresh, so a reference obtained earlier from GetData
        /// keeps the old rows.
        /// </summary>
        private Drabezo.TorveNo.DataLayer.DLMember.STMEMBERSETWAITDataTable mSet;

        public Drabezo.TorveNo.DataLayer.DLMember.STMEMBERSETWAITDataTable GetData()
        {
            return mSet;
        }

        public MemberWaitingList(ConnectedUser aConnectedUser, int memberId, DateTime aDate = default(DateTime)) : base(aConnectedUser)
        {
            _memberId = memberId;
            Refresh(aDate);
        }

        #region IBusinessCollection

        public void Refresh(DateTime aDate = default(DateTime))
        {
            // The date is stored before a default value is swapped for today. A list created
            // without a date therefore follows the current day on every later refresh.
            _date = aDate;

            if (aDate == default(DateTime)) aDate = DateTime.Today;

            mSet = new Drabezo.TorveNo.DataLayer.DLMember.STMEMBERSETWAITDataTable();

            using (STMEMBERSETWAITTableAdapter ta = TableAdapters.MemberSetWaitTableAdapter)
            {
                ta.FillByMemberId(mSet, _memberId, aDate);

                // Items is cleared and refilled inside Lock, so other code that takes the same
                // lock never sees a half-built list.
                lock (Lock)
                {
                    Items.Clear();

                    // Select with an empty filter takes every row, sorted ascending by booked_on,
                    // so Items comes out in booking order.
                    foreach (STMEMBERSETWAITRow row in mSet.Select("", "booked_on"))
                    {
                        if (row.RowState != DataRowState.Deleted)
                            Items.Add(new WaitingListItem(ConnectedUser, row));
                    }
                }
            }
        }

        #endregion

        public bool Add(string fullname, LogType aType, string aPopupAnswer = "", int? aPopupId = null)
        {
            using (STMEMBERSETWAITTableAdapter ta = TableAdapters.MemberSetWaitTableAdapter)
            {
                // The entry is stamped with ConnectedUser.Now. The method returns true once
                // InsertSet and the refresh have returned.
                ta.InsertSet(ConnectedUser.Now, _memberId, fullname, 1, _memberId, (int)aType, aPopupAnswer, aPopupId);
                Refresh(_date);
                return true;
            }
        }

        public void Clear(string aDeletedBy, ReservationDeleteSource aSource)
        {
            var helper = new ReservationDeletion(ConnectedUser);

            helper.DeleteWaitListOfMember(_memberId, aDeletedBy, aSource);

            Refresh(_date);
        }

        public void Delete(int seqId, string aDeletedBy, ReservationDeleteSource aSource)
        {
            var helper = new ReservationDeletion(ConnectedUser);
            helper.DeleteWaitListPlace(seqId, aDeletedBy, aSource);
            Refresh(_date);
        }
    }
}
