/*
 * Holds the waiting-list rows of one calendar item and exposes them as WaitingListItem objects
 * ordered by booked_on. Rows come either from a query by calendar id or from a table the caller
 * supplies, and BuildItems rebuilds Items from the current table under Lock. Both Add overloads
 * insert a row, fire the waitlisted automation event and reload. Clear deletes the whole list
 * through ReservationDeletion before reloading.
 */
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class WaitingList : BaseEnumerable<WaitingListItem>
    {
        private readonly int _calendarId;
        private STMEMBERSETWAITDataTable _data;

        public STMEMBERSETWAITDataTable GetData() => _data;
        public WaitingList(ConnectedUser connectedUser, int calendarId) : base(connectedUser)
        {
            _calendarId = calendarId;
            Refresh();
        }
        /// <summary>
        /// Uses the caller's table as is, with no database query.
        /// </summary>
        public WaitingList(ConnectedUser connectedUser, int calendarId, STMEMBERSETWAITDataTable data) : base(connectedUser)
        {
            _calendarId = calendarId;
            _data = data;
            BuildItems();
        }

        public bool HasMember(int memberId)
        {
            return _data.Cast<STMEMBERSETWAITRow>().Any(r => r.member_id == memberId);
        }
        /// <summary>
        /// Returns the member's zero-based place in booked_on order; if the member is absent it
        /// returns the row count, for example 3 for a three-row list.
        /// </summary>
        public int PositionMember(int memberId)
        {
            int result = 0;
            foreach (var waitItem in _data.Select("", "booked_on"))
            {
                if (((STMEMBERSETWAITRow)waitItem).member_id == memberId)
                    return result;
                result += 1;
            }
            return result;
        }
        /// <summary>
        /// Sums quantity over every row, so one row of 2 and one of 1 give 3.
        /// </summary>
        public int CountNotCancelled => _data.Cast<STMEMBERSETWAITRow>().Sum(r => r.quantity);
        public void Refresh()
        {
            _data = new STMEMBERSETWAITDataTable();
            using (STMEMBERSETWAITTableAdapter adapter = TableAdapters.MemberSetWaitTableAdapter)
            {
                adapter.FillByCalId(_data, _calendarId);
                BuildItems();
            }
        }
        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                // An empty filter selects all rows, sorted ascending by booked_on.
                foreach (var row in _data.Select("", "booked_on"))
                {
                    Items.Add(new WaitingListItem(ConnectedUser, (STMEMBERSETWAITRow)row));
                }
            }
        }
        public bool Add(Member member, LogType type, string popupAnswer = "", int? popupId = null)
        {
            using (STMEMBERSETWAITTableAdapter adapter = TableAdapters.MemberSetWaitTableAdapter)
            {
                // Inserts one place for the member, timestamped Now; the table is reloaded after
                // the automation call.
                adapter.InsertSet(Now, member.MemberId, member.FullName, 1, _calendarId, (int)type, popupAnswer, popupId);
                AutomationReservationEvents.WaitlistedLatest(ConnectedUser, member.MemberId, _calendarId);
                Refresh();
                return true;
            }
        }

        public void Clear(string aDeletedBy = null, ReservationDeleteSource aSource = ReservationDeleteSource.Desktop)
        {
            var deletion = new ReservationDeletion(ConnectedUser);
            // Without aDeletedBy, the current employee's full name is used, or null if there is no
            // current employee.
            deletion.DeleteWaitListOfCalendarItem(_calendarId, aDeletedBy ?? ConnectedUser.CurrentEmployee?.FullName, aSource);
            Refresh();
        }

        public bool Add(int memberId, string name, int quantity, LogType type, string popupAnswer = "", int? popupId = null)
        {
            using (var adapter = TableAdapters.MemberSetWaitTableAdapter)
            {
                // A null name or popupAnswer is stored as an empty string; quantity is passed
                // through unchanged.
                adapter.InsertSet(Now, memberId, name ?? string.Empty, quantity, _calendarId, (int)type, popupAnswer ?? string.Empty, popupId);
                AutomationReservationEvents.WaitlistedLatest(ConnectedUser, memberId, _calendarId);
                Refresh();
                return true;
            }
        }
    }
}
