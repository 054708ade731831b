/*
 * Wraps one calendar-group access row so that a subscription's limits for a calendar group can be
 * read, edited and saved through the BaseEntity contract. Each property reads and writes the row
 * directly, so changes stay in memory until Update or Delete passes the row to the calendar-group
 * access table adapter. Nullable columns map to int? through the row's null flags.
 */
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CalendarGroupSub : BaseEntity, IEntity
    {
        /// <summary>This entity has no description of its own.</summary>
        public override string Description { get => string.Empty; set { } }

        /// <summary>
        /// The entity's identity is the subscription id, so wrappers for different calendar groups
        /// with the same subscription report the same Id.
        /// </summary>
        int IEntity.Id => SubscriptionId;

        /// <summary>Deletes this row.</summary>
        public override bool Delete(string aEmployee = "")
        {
            // Marking the row deleted first makes the adapter Update below send a delete; without
            // it, Update would only save pending edits.
            _row.Delete();
            using (var lAdapter = TableAdapters.CalendarGroupAccessTableAdapter)
                lAdapter.Update(_row);
            // This is set only after the adapter call returns; if Update throws, IsDeleted stays
            // false.
            IsDeleted = true;
            return true;
        }

        readonly DLPlanner.STCALENDARGROUPACCESSRow _row;
        public CalendarGroupSub(ConnectedUser aConnectedUser, DLPlanner.STCALENDARGROUPACCESSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }
        public override bool IsInUse()
        {
            return false;
        }
        public int SubscriptionId
        {
            get { return _row.sub_id; }
            set { _row.sub_id = value; }
        }
        public int CalendarGroupId
        {
            get { return _row.cal_group_id; }
            set { _row.cal_group_id = value; }
        }
        public int? DaysUpfront
        {
            get
            {
                // A typed row throws when a null column is read directly, so the null flag is
                // checked first: a stored 7 gives 7 and a database null gives null.
                return _row.Isdays_upfrontNull() ? (int?)null : _row.days_upfront;
            }
            set
            {
                // Null sets the column to a database null rather than writing a number; any other
                // value, such as 30, is stored unchanged.
                if (value == null)
                {
                    _row.Setdays_upfrontNull();
                    return;
                }
                _row.days_upfront = (int)value;
            }
        }
        public int? MaxReservations
        {
            get
            {
                return _row.Ismax_reservationsNull() ? (int?)null : _row.max_reservations;
            }
            set
            {
                if (value == null)
                {
                    _row.Setmax_reservationsNull();
                    return;
                }
                _row.max_reservations = (int)value;
            }
        }
        public int? MaxPlacesTimeQuantity
        {
            get
            {
                return _row.Ismax_places_time_quantityNull() ? (int?)null : _row.max_places_time_quantity;
            }
            set
            {
                if (value == null)
                {
                    _row.Setmax_places_time_quantityNull();
                    return;
                }
                _row.max_places_time_quantity = (int)value;
            }
        }
        public int? MaxPlacesTimeUnit
        {
            get
            {
                return _row.Ismax_places_time_unitNull() ? (int?)null : _row.max_places_time_unit;
            }
            set
            {
                if (value == null)
                {
                    _row.Setmax_places_time_unitNull();
                    return;
                }
                _row.max_places_time_unit = (int)value;
            }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            // This sends the row's pending changes to the database, then returns a new default
            // ReturnModel if the adapter call does not throw.
            using (var adapter = TableAdapters.CalendarGroupAccessTableAdapter)
            {
                adapter.Update(_row);
                return new ReturnModel();
            }
        }
    }
}
