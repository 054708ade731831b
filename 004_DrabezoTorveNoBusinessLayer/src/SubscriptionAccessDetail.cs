/*
 * Wraps one access detail row, which holds a weekday and start/end times for an owner and can
 * optionally point to a subscription and display, or to an option. Nullable columns are read
 * through the row's null checks and cleared through its null setters, so a null property value
 * maps to a database null. Changes stay in the row until Update writes it through a table adapter,
 * while Delete removes the record by id directly through the adapter instead.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionAccessDetail : BusinessObject, IEntity
    {
        /// <summary>This entity has no description of its own.</summary>
        public string Description { get => string.Empty; set { } }

        /// <summary>
        /// When SubscriptionAccessDetails builds this object, this is a row of that collection's
        /// table, so edits made here show up there too.
        /// </summary>
        readonly DLMember.STSUBACCESSDETAILRow mData;

        public int Id
        {
            get { return mData.access_detail_id; }
        }

        public bool IsInUse
        {
            // Always false, so no caller checking this ever sees the detail as referenced.
            get { return false; }
        }

        public SubscriptionAccessDetail(ConnectedUser aConnectedUser, DLMember.STSUBACCESSDETAILRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }


        public bool Active
        {
            get { return mData.active; }
            set { mData.active = value; }
        }

        public DayType DayOfWeek
        {
            // Cast straight from the stored integer with no range check, so a number outside
            // DayType's named values still yields a DayType.
            get { return (DayType)mData.day_of_week; }
            set { mData.day_of_week = (int)value; }
        }

        public TimeSpan? StartTime
        {
            // Reads the same column as Start_Time but has no setter; EndTime below mirrors
            // end_time in the same way.
            get { return mData.Isstart_timeNull() ? null : (TimeSpan?)mData.start_time; }
        }
        
        public TimeSpan? EndTime
        {
            get  { return mData.Isend_timeNull() ? null : (TimeSpan?)mData.end_time; }
        }

        public int? SubscriptionId
        {
            get { return mData.Issub_idNull() ? null : (int?)mData.sub_id; }
            set { if (value.HasValue) mData.sub_id = value.Value; else mData.Setsub_idNull(); }
        }

        public int? DisplayId
        {
            get { return mData.Isdisplay_idNull() ? null : (int?)mData.display_id; }
            set { if (value.HasValue) mData.display_id = value.Value; else mData.Setdisplay_idNull(); }
        }

        public int OwnerId
        {
            get { return mData.owner_id; }
            set { mData.owner_id = value; }
        }

        public int? OptionId
        {
            get { return mData.Isoption_idNull() ? null : (int?)mData.option_id; }
            set { if (value.HasValue) mData.option_id = value.Value; else mData.Setoption_idNull(); }
        }

        public TimeSpan? Start_Time
        {
            get { return mData.Isstart_timeNull() ? null : (TimeSpan?)mData.start_time; }
            set { if (value.HasValue) mData.start_time = value.Value; else mData.Setstart_timeNull(); }
        }

        public TimeSpan? end_time
        {
            get { return mData.Isend_timeNull() ? null : (TimeSpan?)mData.end_time; }
            set { if (value.HasValue) mData.end_time = value.Value; else mData.Setend_timeNull(); }
        }

        public ReturnModel Update(string aEmployee = "")
        {
            // Writes this single row back, and the adapter inserts, updates or deletes it
            // according to its row state; the result is a new, empty ReturnModel.
            using (STSUBACCESSDETAILTableAdapter ta = TableAdapters.SubAccessDetailTableAdapter)
            {
                ta.Update(mData);
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            // Deletes by id directly in the database without touching the row, so a loaded table
            // still holds the row until it is reloaded.
            using (STSUBACCESSDETAILTableAdapter ta = TableAdapters.SubAccessDetailTableAdapter)
            {
                ta.Delete(Id);
                return true;
            }
        }
    }
}
