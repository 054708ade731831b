/*
 * Wraps one STCLUBACCESSRow from a typed dataset, exposing its columns as properties and saving or
 * deleting it through a table adapter opened with the ConnectedUser's connection string. Property
 * setters change only the in-memory row, so nothing reaches the database until Update is called.
 * Delete instead removes by Id directly. ConnectedUser must be set before either call.
 */
using System;
namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClubAccess : BusinessObject, IEntity
    {
        /// <summary>
        /// The only state: every column property reads from and writes to this row.
        /// </summary>
        private readonly Drabezo.TorveNo.DataLayer.DLGeneral.STCLUBACCESSRow _row;

        public int Id
        {
            get { return _row.club_access_id; }
        }
        public bool IsInUse
        {
            get { return false; }
        }
        public ClubAccess(ConnectedUser aConnectedUser, Drabezo.TorveNo.DataLayer.DLGeneral.STCLUBACCESSRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this._row = aRow;
        }
        public DayType DayOfWeek
        {
            // Plain cast with no range check, so a stored number outside DayType still becomes a
            // DayType value.
            get { return (DayType)_row.day_of_week; }
            set { _row.day_of_week = (int)value; }
        }
        public TimeSpan? StartTime
        {
            // The null check comes first because reading a null column through a typed-row
            // property throws instead of returning null.
            get { return _row.Isstart_timeNull() ? default(TimeSpan?) : _row.start_time; }
        }
        public TimeSpan? EndTime
        {
            get { return _row.Isend_timeNull() ? default(TimeSpan?) : _row.end_time; }
        }
        public string Description { get { return string.Empty; } set { } }
        public int OwnerId { get {return _row.owner_id; } set { _row.owner_id = value; } }

        public TimeSpan? Start_Time
        {
            get { return _row.Isstart_timeNull() ? default(TimeSpan?) : _row.start_time; }
            // A null value marks the column as DBNull; any other value is stored as is.
            set
            { if (!value.HasValue) _row.Setstart_timeNull(); else _row.start_time = value.Value; }
        }

        public TimeSpan? end_time
        {
            get { return _row.Isend_timeNull() ? default(TimeSpan?) : _row.end_time; }
            set
            { if (!value.HasValue) _row.Setend_timeNull(); else _row.end_time = value.Value; }
        }

        public ReturnModel Update(string aEmployee = "")
        {
            // A new adapter is created for each call and disposed when the block ends.
            using (Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters.STCLUBACCESSTableAdapter dataAdapter = new DataLayer.DLGeneralTableAdapters.STCLUBACCESSTableAdapter(this.ConnectedUser.ConnectionString))
            { 
                    // Writes the row according to its RowState; any failure surfaces as an
                    // exception, and otherwise a new ReturnModel is returned.
                    dataAdapter.Update(_row);
                    return new ReturnModel();
                }
        }
        public bool Delete(string aEmployee = "")
        {
            using (Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters.STCLUBACCESSTableAdapter dataAdapter = new DataLayer.DLGeneralTableAdapters.STCLUBACCESSTableAdapter(this.ConnectedUser.ConnectionString))
            {
                {
                    // Deletes by primary key without changing _row, and returns true unless the
                    // call throws.
                    dataAdapter.Delete(this.Id);
                    return true;
                }
            }
        }
    }
}
