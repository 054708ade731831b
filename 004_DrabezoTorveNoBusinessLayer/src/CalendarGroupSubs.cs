/*
 * Loads every access row for one calendar group and exposes the rows both as CalendarGroupSub
 * wrappers and as raw rows. The raw rows decide whether a subscription has access and what its
 * limits are. The wrappers hold the same row objects kept in _data, so edits made through them are
 * seen by the queries here. A group with no rows is treated as open to every subscription.
 */
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CalendarGroupSubs : BaseEnumerable<CalendarGroupSub>
    {
        readonly DLPlanner.STCALENDARGROUPACCESSDataTable _data;

        protected override string TitleKey => "lblmemberships";

        protected override string SubtitleKey => "lblMembershipsInfo";

        public CalendarGroupSubs(ConnectedUser aConnectedUser, int aCalGroupId) : base(aConnectedUser)
        {
            using (var adapter = TableAdapters.CalendarGroupAccessTableAdapter)
            {
                _data = adapter.GetDataByCalGroupId(aCalGroupId);
                lock (Lock)
                {
                    foreach (DLPlanner.STCALENDARGROUPACCESSRow row in _data)
                    {
                        Items.Add(new CalendarGroupSub(aConnectedUser, row));
                    }
                }
            }
        }
        
        public DLPlanner.STCALENDARGROUPACCESSDataTable GetData()
        {
            return _data;
        }

        public bool HasLimitedAccess()
        {
            return _data.Rows.Count > 0;
        }

        public bool HasAccess(int aSubId)
        {
            // A group without rows is unrestricted, so any subscription id passes; otherwise the
            // id needs a row of its own.
            if (!HasLimitedAccess()) return true;
            foreach (DLPlanner.STCALENDARGROUPACCESSRow row in _data)
            {
                if (row.sub_id == aSubId) return true;
            }

            return false;
        }

        public int MaxReservations(int aSubId)
        {
            // Returns 10000 when the group is unrestricted, when no row matches, or when every
            // matching row has a null max_reservations. The first matching row with a value wins:
            // rows (sub 4, null) then (sub 4, 3) give 3.
            if(!HasLimitedAccess()) return 10000;
            foreach (DLPlanner.STCALENDARGROUPACCESSRow row in _data)
            {
                if (row.sub_id == aSubId && !row.Ismax_reservationsNull())
                    return row.max_reservations;
            }
            return 10000;
        }

        public TimeUnit MaxReservationsTimeUnit(int aSubId)
        {
            // Reads max_places_time_unit and casts it to TimeUnit. It falls back to TimeUnit.None
            // in the same cases where the other limits fall back to 10000.
            if (!HasLimitedAccess()) return TimeUnit.None;
            foreach (DLPlanner.STCALENDARGROUPACCESSRow row in _data)
            {
                if (row.sub_id == aSubId && !row.Ismax_places_time_unitNull())
                    return (TimeUnit)row.max_places_time_unit;
            }
            return TimeUnit.None;
        }

        public int MaxReservationsTimeQuantity(int aSubId)
        {
            if (!HasLimitedAccess()) return 10000;
            foreach (DLPlanner.STCALENDARGROUPACCESSRow row in _data)
            {
                if (row.sub_id == aSubId && !row.Ismax_places_time_quantityNull())
                    return row.max_places_time_quantity;
            }
            return 10000;
        }
    }
}
