/*
 * Holds one closed-day entry from the STDAY table: an owner, a date range that can repeat every
 * year, optional hours and a day type. Each property setter marks the object changed only when the
 * value differs, and Update either inserts the entry (stamping creation data) or updates it by Id,
 * then clears the flag. IsActiveOn decides from dates alone, and IsActiveAt adds the hour check
 * from CoversTime. Holiday lookups elsewhere combine these checks across many entries.
 */
using System;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class Day : BusinessObject, IEntity
	{
	    /// <summary>This entity has no description of its own.</summary>
	    public string Description { get => string.Empty; set { } }

        #region Private members
        /// <summary>
        /// The row constructors write these backing fields directly, so a freshly loaded entry
        /// starts with IsChanged false; only the property setters raise the flag.
        /// </summary>
        private int _ownerId;
        private DateTime? _validFrom;
        private DateTime? _validUntil;
        private ClubClosedType _dayType;
        private string _createdBy;
        private DateTime _createdOn;
        private TimeSpan? _startTime;
        private TimeSpan? _endTime;
        private bool _isYearly;
        #endregion

        #region Public members
        public bool IsNew { get; set; }

        /// <summary>
        /// Set by any setter that receives a different value and cleared by ResetChanged or a
        /// successful Update; a new entry can therefore be unsaved while IsChanged is false, which
        /// is why callers also check IsNew.
        /// </summary>
        public bool IsChanged { get; private set; }

        public int Id { get; set; }

        public bool HasValidFrom => ValidFrom != null;
        public bool HasValidUntil => ValidUntil != null;

        #endregion

        #region public Properties

        public int OwnerId
        {
             
            get => _ownerId;
            set
            {
                if (_ownerId == value) return;
                _ownerId = value;
                IsChanged = true;
            }
        }

        public DateTime? ValidFrom
        {
             
            get => _validFrom;
            set
            {
                if (_validFrom == value) return;
                _validFrom = value;
                IsChanged = true;
            }
        }

        public DateTime? ValidUntil
        {
             
            get => _validUntil;
            set
            {
                if (_validUntil == value) return;
                _validUntil = value;
                IsChanged = true;
            }
        }

        public ClubClosedType DayType
        {
             
            get => _dayType;
            set
            {
                if (_dayType == value) return;
                _dayType = value;
                IsChanged = true;
            }
        }

        public string CreatedBy
        {
             
            get => _createdBy;
            set
            {
                if (_createdBy == value) return;
                _createdBy = value;
                IsChanged = true;
            }
        }

        public DateTime CreatedOn
        {
             
            get => _createdOn;
            set
            {
                if (_createdOn == value) return;
                _createdOn = value;
                IsChanged = true;
            }
        }

        public TimeSpan? StartTime
        {
             
            get => _startTime;
            set
            {
                if (_startTime == value) return;
                _startTime = value;
                IsChanged = true;
            }
        }

        public TimeSpan? EndTime
        {
             
            get => _endTime;
            set
            {
                if (_endTime == value) return;
                _endTime = value;
                IsChanged = true;
            }
        }

        /// <summary>
        /// True when either bound is set; a missing bound leaves that side of the day open in
        /// CoversTime.
        /// </summary>
        public bool HasHours => StartTime.HasValue || EndTime.HasValue;

        public string StartTimeText
        {
            get => FormatTime(StartTime);
            set => StartTime = ParseTime(value);
        }

        public string EndTimeText
        {
            get => FormatTime(EndTime);
            set => EndTime = ParseTime(value);
        }

        /// <summary>
        /// Uses whole TotalHours rather than Hours, so 9 h 5 min gives "09:05" and 26 h gives
        /// "26:00" instead of wrapping.
        /// </summary>
        private static string FormatTime(TimeSpan? aTime)
        {
            if (aTime == null) return string.Empty;
            return string.Format("{0:00}:{1:00}", (int)aTime.Value.TotalHours, aTime.Value.Minutes);
        }

        /// <summary>
        /// A bare whole number from 0 to 23 is taken as a full hour ("9" gives 09:00); other text
        /// such as "9:30" goes to TimeSpan.TryParse. Blank or unparseable text returns null, so
        /// assigning it through StartTimeText or EndTimeText clears the time.
        /// </summary>
        private static TimeSpan? ParseTime(string? aText)
        {
            if (string.IsNullOrWhiteSpace(aText)) return null;
            aText = aText.Trim();
            if (int.TryParse(aText, out int hour) && hour >= 0 && hour <= 23)
                return new TimeSpan(hour, 0, 0);
            if (TimeSpan.TryParse(aText, out TimeSpan aResult))
                return aResult;
            return null;
        }

        public bool IsYearly
        {
             
            get => _isYearly;
            set
            {
                if (_isYearly == value) return;
                _isYearly = value;
                IsChanged = true;
            }
        }

        /// <summary>
        /// Compares against ConnectedUser.Today, so the result follows the connected user's notion
        /// of today rather than the machine clock.
        /// </summary>
        public bool IsActiveToday => (IsActiveOn(ConnectedUser.Today));

        /// <summary>
        /// An entry without ValidFrom is never active. A one-off entry is active from ValidFrom to
        /// ValidUntil inclusive, and open-ended when ValidUntil is null; the time of day of aDate
        /// and of both bounds is ignored.
        /// </summary>
        public bool IsActiveOn(DateTime aDate)
        {
            if (ValidFrom == null) return false;

            DateTime aCheck = aDate.Date;

            if (!IsYearly)
            {
                if (ValidFrom.Value.Date > aCheck) return false;
                return ValidUntil == null || ValidUntil.Value.Date >= aCheck;
            }

            // Yearly repeating: compare month/day only.
            int check = (aCheck.Month * 100) + aCheck.Day;
            // Month and day are packed as month*100+day, so 15 March becomes 315 and 5 January
            // becomes 105, which keeps calendar order as plain integer order.
            int start = (ValidFrom.Value.Month * 100) + ValidFrom.Value.Day;
            // A yearly entry without ValidUntil covers only its start day each year.
            int end = ValidUntil == null ? start : (ValidUntil.Value.Month * 100) + ValidUntil.Value.Day;

            // With start 1220 and end 105 the wrap branch applies: 1230 and 103 are inside, while
            // 600 is outside.
            if (start <= end)
                return check >= start && check <= end;

            // Period wraps across the year boundary (e.g. December -> January).
            return check >= start || check <= end;
        }

        /// <summary>
        /// Needs both the date match and the hours match; an entry without hours covers the whole
        /// day.
        /// </summary>
        public bool IsActiveAt(DateTime aMoment)
        {
            return IsActiveOn(aMoment) && CoversTime(aMoment.TimeOfDay);
        }

        /// <summary>
        /// Start is inclusive and end exclusive, so for 08:00–12:00 the moment 12:00 is no longer
        /// covered.
        /// </summary>
        public bool CoversTime(TimeSpan aTime)
        {
            if (StartTime.HasValue && aTime < StartTime.Value) return false;
            if (EndTime.HasValue && aTime >= EndTime.Value) return false;
            return true;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Marks the entry as new so that Update inserts it rather than updating a row by Id.
        /// </summary>
        public Day(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            IsNew = true;
        }

        /// <summary>
        /// Nullable columns are tested with the Is...Null helpers before reading, and each maps to
        /// a null property value.
        /// </summary>
        public Day(ConnectedUser aConnectedUser,STDAYRow aRow)
        {
            ConnectedUser = aConnectedUser;

            Id = aRow.day_id;
            _ownerId = aRow.owner_id;
            _validFrom = aRow.Isvalid_fromNull() ? null : aRow.valid_from;
            _validUntil = aRow.Isvalid_toNull() ? null : aRow.valid_to;
            _dayType = (ClubClosedType)aRow.day_type;
            _createdBy = aRow.created_by;
            _createdOn = aRow.created_on;
            _startTime = aRow.Isstart_timeNull() ? null : aRow.start_time;
            _endTime = aRow.Isend_timeNull() ? null : aRow.end_time;
            _isYearly = aRow.is_yearly;
        }

        public Day(ConnectedUser aConnectedUser,int aDayId)
        {
            ConnectedUser = aConnectedUser;
            // Fetches the whole table through GetData and then looks the row up by its key in
            // memory.
            using (STDAYTableAdapter aAdaper = TableAdapters.DayTableAdapter)
            {
                using (STDAYDataTable aData = aAdaper.GetData())
                {
                    var aRow = aData.FindByday_id(aDayId);
                    Id = aRow.day_id;
                    _ownerId = aRow.owner_id;
                    _validFrom = aRow.Isvalid_fromNull() ? null : aRow.valid_from;
                    _validUntil = aRow.Isvalid_toNull() ? null : aRow.valid_to;
                    _dayType = (ClubClosedType)aRow.day_type;
                    _createdBy = aRow.created_by;
                    _createdOn = aRow.created_on;
                    _startTime = aRow.Isstart_timeNull() ? null : aRow.start_time;
                    _endTime = aRow.Isend_timeNull() ? null : aRow.end_time;
                    _isYearly = aRow.is_yearly;
                }
            }
        }

        public void ResetChanged()
        {
            IsChanged = false;
        }

        /// <summary>
        /// Writes the entry whether or not IsChanged is set; aEmployee is recorded as creator only
        /// on insert.
        /// </summary>
        public ReturnModel Update(string aEmployee = "")
        {
            using (STDAYTableAdapter aAdaper = TableAdapters.DayTableAdapter)
            {
                if (IsNew)
                {
                    _createdOn = ConnectedUser.Now;
                    _createdBy = aEmployee;
                    // Insert returns the new id, so that a later Update or Delete through this
                    // object reaches the row just inserted.
                    Id = aAdaper.Insert(OwnerId, ValidFrom, ValidUntil,(int)DayType,CreatedOn,CreatedBy,StartTime,EndTime,IsYearly);
                    IsNew = false;
                }
                else
                {
                    // Id is passed last as the key of the row to update; the creation fields are
                    // written back as they are held.
                    aAdaper.Update(OwnerId, ValidFrom, ValidUntil, (int)DayType, CreatedOn, CreatedBy, StartTime, EndTime, IsYearly, Id);
                }

                IsChanged = false;
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Removes the row with this Id straight away and returns true once the adapter call
        /// returns.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            using (STDAYTableAdapter aAdaper = TableAdapters.DayTableAdapter)
            {
                aAdaper.Delete(Id);
                return true;
            }
        }

        #endregion

    }
}
