using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Net;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Implements `IEntity` over the typed `STCALENDAR` row. Every constructor sets
    /// `ConnectedUser`, which supplies database connections, cached lookups (rooms, groups,
    /// employees, activities, templates), parameters and translations.
    /// </summary>
    public class CalendarItem : BusinessObject, IEntity {
        #region Member variables

        /// <summary>
        /// Public flag that this class never sets to true. While it is true, `Update` skips the
        /// per-field change log and passes no-logging to the override saves, and `CoachCheckNeeded`
        /// treats the item as new. `Update` clears it after writing an existing row.
        /// </summary>
        public bool mIsNew;

        /// <summary>
        /// The single backing row. Every property reads or writes it directly, so edits stay
        /// pending until `Update` or one of the direct data-layer writes persists them. Only the
        /// reference is readonly; the column values change freely.
        /// </summary>
        readonly DLPlanner.STCALENDARRow _row;
        /// <summary>
        /// Cached group for the `CalendarGroup` getter. The full-values constructor presets it. The
        /// getter replaces it with a placeholder whenever the group id is unknown to the connected
        /// user.
        /// </summary>
        private CalendarGroup mGroup;
        /// <summary>
        /// Lazily loaded on first use of `Reservations` and kept afterwards, so this instance does
        /// not see later database changes unless the setter replaces it.
        /// </summary>
        private Reservations mReservations;
        /// <summary>
        /// Lazily loaded waiting list, with the same caching rule as the reservations.
        /// </summary>
        private WaitingList mWaitingList;
        /// <summary>
        /// Cache for `Payments`, filled once from the POS lines of this item's id.
        /// </summary>
        private System.Collections.Generic.List<MemberPayment> mPosItem;
        /// <summary>
        /// Pending class-level override. It only counts when `mClassLevelOverrideChanged` is true,
        /// which lets an explicit null (remove the override) differ from "not touched".
        /// </summary>
        private Levels.ClassLevel? mClassLevelOverride;
        /// <summary>
        /// True once `ClassLevelOverride` has been assigned. `SaveClassLevelOverride` clears it
        /// when it saves.
        /// </summary>
        private bool mClassLevelOverrideChanged;
        /// <summary>
        /// Pending language override, already normalised by the setter. It is meaningful only while
        /// `mClassLanguageOverrideChanged` is true.
        /// </summary>
        private string mClassLanguageOverride;
        /// <summary>
        /// True once `ClassLanguageOverride` has been assigned. `SaveClassLanguage` clears it.
        /// </summary>
        private bool mClassLanguageOverrideChanged;
        #endregion

        #region Public Methods

        /// <summary>
        /// The `cal_id` of the row. Many methods treat `Id &lt;= 0` as "not saved yet" and skip
        /// their database work.
        /// </summary>
        public int Id
        {
            get { return _row.cal_id; }
        }

        /// <summary>
        /// Reads the in-memory flag. `CancelItem` and `CancelReservations` set it to true and
        /// `UnCancelItem` resets it.
        /// </summary>
        public bool Cancelled {
            get {
                return _row.cancelled;
            }
        }

        /// <summary>
        /// Negative when `StopTime` lies before `StartTime`; several methods guard against that
        /// with `StopTime &lt;= StartTime` checks.
        /// </summary>
        public TimeSpan Duration
        {
            get { return StopTime.Subtract(StartTime); }
        }

        /// <summary>
        /// Text for refund credit lines: the description, the start as dd-MM-yyyy HH:mm, and the
        /// room in brackets (empty brackets when there is no room).
        /// </summary>
        public string CreditNote
        {
            get { return string.Format("{0} {1:dd-MM-yyyy HH:mm} ({2})", Description, StartTime, SafeRoomDescription); }
        }

        /// <summary>
        /// A null employee column and an id of 0 both count as having no employee.
        /// </summary>
        public bool HasEmployee
        {
            get { return !_row.Iscal_emp_idNull() && _row.cal_emp_id > 0; }
        }

        /// <summary>
        /// True when `SetId` is non-empty and the activity cache finds that id.
        /// </summary>
        public bool HasProgram
        {
            get { return Program != null; }
        }

        public bool HasActivity
        {
            get { return Activity != null; }
        }

        /// <summary>
        /// Uses the stored `booked_items` count, not a fresh query. It goes negative when the item
        /// is overbooked. `ApplyRoomCapacity` may have raised `BookedItems` or zeroed
        /// `MaxReservations` for display, which lowers this value too.
        /// </summary>
        public int FreePlaces
        {
            get { return MaxReservations - BookedItems; }
        }

        /// <summary>
        /// Looked up in the user's room cache by `RoomId` on every read, so it follows any change
        /// to `RoomId` at once.
        /// </summary>
        public Room Room
        {
            get { return ConnectedUser.Rooms.FindById(RoomId); }
        }

        /// <summary>
        /// A null cost and a zero cost both mean free. `Cost` itself returns 0 for null.
        /// </summary>
        public bool HasCost
        {
            get { return !_row.IscostNull() && _row.cost > 0; }
        }

        /// <summary>
        /// Exposes the live row. Writes made through it bypass the truncation and null handling of
        /// the property setters.
        /// </summary>
        public DLPlanner.STCALENDARRow Data
        {
            get { return _row; }
        }

        /// <summary>
        /// Creates an unsaved item in its own new table. Non-null columns get empty strings, zeros
        /// or false so the row can be saved without further setup. The item belongs to no group and
        /// no room until the caller sets them.
        /// </summary>
        public CalendarItem(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            var calTdb = new STCALENDARDataTable();
            _row = calTdb.NewSTCALENDARRow();
            // Start and stop are both today at midnight, so `Duration` is zero until the caller
            // sets real times.
            _row.start_date = DateTime.Today;
            _row.stop_date = DateTime.Today;
            Description = string.Empty;
            CreatedBy = string.Empty;
            _row.plan_set_id = string.Empty;
            _row.cancelled = false;
            _row.cal_group_id = 0;
            _row.max_items = 0;
            _row.room_id = 0;
            _row._private = false;
            _row.max_items = 0;
            _row.cancelled = false;
            _row.cal_note = string.Empty;
            _row.plan_set_id = string.Empty;
            _row.room_id = 0;
            // Adding the row to its table leaves it in the Added state. `CoachCheckNeeded` treats
            // that state as new, and the adapter inserts rather than updates it.
            calTdb.Rows.Add(_row);
        }

        /// <summary>
        /// Loads one row by id. When `aCalendarId` is 0, the id is first resolved from the
        /// reservation sequence number `aReservationNo` through the data layer.
        /// </summary>
        public CalendarItem(ConnectedUser aConnectedUser, int aCalendarId, int aReservationNo = 0)
        {
            ConnectedUser = aConnectedUser;
            using (var lCal = TableAdapters.CalendarTableAdapter)
            {
                // Lookup path for callers that only know a reservation: the calendar id is the one
                // that the reservation sequence number points to.
                if (aCalendarId == 0)
                {
                    using (SqlConnection connection = ConnectedUser.GetConnection())
                        aCalendarId = Convert.ToInt32(DLCalendarItems.GetCalIdBySetSequenceNo(connection, aReservationNo));
                }
                var lCalDataTable = lCal.GetDataById(aCalendarId);
                // Exactly one row must come back. Both zero rows and several rows raise
                // `BLException` with `CalenderItemNotFound`, so callers never get an item with an
                // empty row.
                if (lCalDataTable.Rows.Count != 1)
                    throw new BLException(ReturnCodes.CalenderItemNotFound);
                _row = (DLPlanner.STCALENDARRow)lCalDataTable.Rows[0];
            }
        }

        /// <summary>
        /// Wraps the caller's row without copying it. Changes through this item are visible to
        /// whoever else holds that row, and the reverse.
        /// </summary>
        public CalendarItem(ConnectedUser aConnectedUser, DLPlanner.STCALENDARRow aCalendarRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aCalendarRow;
        }

        /// <summary>
        /// Builds an item from loose values, for example from a grid. `aCalendarGroup` must not be
        /// null, because its rooms, id and instance are read unconditionally.
        /// </summary>
        public CalendarItem(ConnectedUser aConnectedUser, int aId, DateTime aStartTime, DateTime aEndTime, string aDescription, string aSetId, int aAvailable, int aMaxAvailable, bool aCancelled, int? aEmployeeId, string aMemo, int aRoomId, int? aColorId, int? aArrangementId, decimal? aCost, CalendarGroup aCalendarGroup, RacketSportStatus aRacketsportStatus = RacketSportStatus.NoRacketNoBall, bool aPrivate = false)
        {
            ConnectedUser = aConnectedUser;
            var lCalendarItemTableAdapter = new STCALENDARDataTable();
            _row = lCalendarItemTableAdapter.NewSTCALENDARRow();
            _row.cal_id = aId;
            _row.start_date = aStartTime;
            _row.stop_date = aEndTime;
            _row._private = aPrivate;
            // Truncates to the same limits the `Description` (50) and `Note` (2048) setters use,
            // because this constructor writes the columns directly.
            aDescription = Truncate(aDescription, 50);
            aMemo = Truncate(aMemo, 2048);
            _row.cal_description = aDescription;
            _row.plan_set_id = aSetId;
            _row.max_items = aMaxAvailable;
            _row.cancelled = aCancelled;
            _row.cal_note = aMemo;
            _row._private = aPrivate;
            _row.room_id = 0;
            // When no room is given (id below 1) and the group has rooms, the room id is read from
            // the group's first room row. Otherwise the given id is kept, or 0 when the group has
            // no rooms.
            if (aRoomId < 1) {
                    if (aCalendarGroup.Rooms.Count > 0)
                    _row.room_id = Convert.ToInt32(aCalendarGroup.Rooms.GetData(false).Rows[0][RoomId]);
            } else
                _row.room_id = aRoomId;
            
            // Null employee, cost, colour and arrangement values leave the matching columns unset
            // on the new row. `HasEmployee`, `HasCost`, `ColorId` and `LevelId` then report none,
            // nothing or 0.
            if (aEmployeeId != null)
                _row.cal_emp_id = aEmployeeId.Value;
            if (aCost != null)
                _row.cost = aCost.Value;
            if (aColorId != null) _row.color = aColorId.Value;
            if (aArrangementId != null) _row.ar_id = aArrangementId.Value;
            _row.racket_status = (int)aRacketsportStatus;
            // Presets both the group id and the cached group, so `CalendarGroup` returns this same
            // instance as long as the id is known to the user.
            CalendarGroupId = aCalendarGroup.Id;
            mGroup = aCalendarGroup;
            // With a positive id the row stands for an existing record. `AcceptChanges` makes its
            // current values the original version, so `Update` takes the update path and change
            // logging compares against exactly these values. With id 0 the row stays Added.
            lCalendarItemTableAdapter.AddSTCALENDARRow(_row);
            if (Id > 0)
                lCalendarItemTableAdapter.AcceptChanges();
        }

        /// <summary>
        /// Picks the image in priority order: a fixed image for cancelled items, then the program's
        /// image, then the employee's image, then the group image. The employee's image is used
        /// only when the group shows employees and the owner parameter
        /// `app_picture_emp_before_calendar` is "1". The method returns an empty string when none
        /// applies.
        /// </summary>
        public string GetImageUrl
        {
            get
            {
                if (Cancelled)
                    return "https://storage.example/global-hub-cp/images/common/canceled.png";
                var lActivity = Program;
                if (lActivity != null && lActivity.HasImage)
                    return string.Format("{0}/Home/ShowActivityImage?id={1}&hash={2}", ConnectedUser.GetBaseUrl(), lActivity.Id, lActivity.ImageHash);
                var lEmployee = Employee;
                // Each image link carries the entity id and its image hash, appended to the
                // connected user's base URL.
                if (CalendarGroup.WebShowEmployee && lEmployee != null && lEmployee.HasImage && GetParameterValue("app_picture_emp_before_calendar", CalendarGroup.OwnerId) == "1")
                    return string.Format("{0}/Home/ShowEmployeeImage?id={1}&hash={2}", ConnectedUser.GetBaseUrl(), lEmployee.Id, lEmployee.ImageHash);
                if (CalendarGroup.HasImage)
                    return string.Format("{0}/Home/ShowCalendarImage?id={1}&hash={2}", ConnectedUser.GetBaseUrl(), CalendarGroup.Id, CalendarGroup.ImageHash);
                return "";
            }
        }

        /// <summary>
        ///     Checks if the calendar group is accessible by the member
        /// </summary>
        /// <param name="aMemberId"></param>
        /// <returns></returns>
        public bool HasAccessCalGroup(int aMemberId)
        {
            // Asks the database function `F_HasAccessReservationDate` with the member id and this
            // item's id. Only a scalar result of 1 grants access; any other value means no access.
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (var lCmd = new SqlCommand(string.Format("SELECT dbo.F_HasAccessReservationDate({0},{1})", aMemberId, Id), lConn))
                return Convert.ToInt32(lCmd.ExecuteScalar()) == 1;
        }

        /// <summary>
        /// Builds a localised duration. Exactly 60 minutes gives "1 " plus the hour label, and
        /// exactly 1440 minutes gives "1 " plus the day label. A span over one day gives days plus
        /// any remaining minutes, and anything shorter gives total minutes. Example: 90 minutes
        /// gives "90" plus the minutes label.
        /// </summary>
        public string DurationString(string aLanguageId)
        {
            if (Duration.TotalMinutes == 60) return "1 " + Translate("lblhour", aLanguageId);
            if (Duration.TotalMinutes == 1440) return "1 " + Translate("lblday", aLanguageId);
            // Example: 1 day 2 h 30 min gives `Days` = 1 and remainder 150, so the text is "1",
            // the days label, "150" and the minutes label. Exactly 2 days gives remainder 0, so
            // the text is "2" plus the days label.
            if (Duration.TotalDays > 1) {
                var lMinutesInFirstDay = Duration.Hours * 60 + Duration.Minutes;
                if (lMinutesInFirstDay == 0)
                    return string.Format("{0} {1}", Duration.Days, Translate("lbldays", aLanguageId));
                return string.Format("{0} {1} {2} {3}", Duration.Days, Translate("lbldays", aLanguageId), lMinutesInFirstDay, Translate("lblmin", aLanguageId));
            }

            // Reached for spans of one day or less that are not exactly 60 or 1440 minutes, and
            // also for negative durations. `TotalMinutes` is a double, so fractional minutes would
            // show decimals.
            return string.Format("{0} {1}", Duration.TotalMinutes, Translate("lblmin", aLanguageId));
        }
        
        /// <summary>
        /// Never throws. Any exception while resolving the room yields an empty string, so the
        /// value can be used in log texts, mail texts and error handlers.
        /// </summary>
        public string SafeRoomDescription
		{
			get
			{
				try
				{
					// Items without a room, or with a negative room id, get an empty description
					// without any lookup.
					if(RoomId <=0) return "";
					// The `Contains` check first avoids asking `FindById` for an id missing from
					// the cache. The fallback through `Room` returns "" when that lookup yields
					// null.
					if (ConnectedUser.Rooms.Contains(RoomId))
						return ConnectedUser.Rooms.FindById(RoomId).Description;
					return Room?.Description ?? "";
				}
				catch
				{
					return "";
				}
			}
		}
        
        public DateTime StartTime
        {
            get { return _row.start_date; }
            // Setting the start does not move the stop, so callers that shift an item must set
            // both to keep the duration.
            set { _row.start_date = value; }
        }
        public DateTime StopTime
        {
            get { return _row.stop_date; }
            set { _row.stop_date = value; }
        }
        /// <summary>
        /// Stored truncated to 50 characters on every write through this property.
        /// </summary>
        public string Description
        {
            get { return _row.cal_description; }
            set { _row.cal_description = Truncate(value, 50); }
        }

        /// <summary>
        /// Description followed by the start time as dd-MM-yyyy HH:mm, without the room that
        /// `CreditNote` adds.
        /// </summary>
        public string FullDescription
        {
            get { return string.Format("{0} {1:dd-MM-yyyy HH:mm}", Description, StartTime); }
        }

        /// <summary>
        ///     The webshop title translation when set on the linked activity/program, else the plain
        ///     description.
        /// </summary>
        /// <param name="aLanguageId">The language for the translation (e.g. member/visitor language).</param>
        public string WebTitleOrDescription(string aLanguageId)
        {
            // Without a linked program there is no translation, so the plain description is used.
            if (!HasProgram)
                return Description;
            var lTitle = Program.WebTitleTranslation(aLanguageId);
            // A missing, empty or whitespace-only translation also falls back to the description.
            if (!string.IsNullOrWhiteSpace(lTitle))
                return lTitle;
            return Description;
        }

        /// <summary>
        /// Raw private flag. `IsEffectivelyPrivate` combines it with `PrivateUntil` to decide
        /// whether the item is private right now.
        /// </summary>
        public bool PrivateItem
        {
            get { return _row._private; }
            set { _row._private = value; }
        }

        /// <summary>
        /// Optional datetime until which the item is private. Null means indefinite.
        /// </summary>
        public DateTime? PrivateUntil
        {
            // A null value clears the column, which `IsEffectivelyPrivate` reads as "private
            // without end".
            get { return _row.Isprivate_untilNull() ? (DateTime?)null : _row.private_until; }
            set
            {
                if (value.HasValue)
                    _row.private_until = value.Value;
                else
                    _row.Setprivate_untilNull();
            }
        }

        /// <summary>
        /// Effective privacy at the current moment, accounting for optional private_until.
        /// </summary>
        public bool IsEffectivelyPrivate
        {
            get
            {
                // Example: `PrivateItem` true with `PrivateUntil` one hour ahead gives true; one
                // hour past gives false. `PrivateItem` false gives false whatever `PrivateUntil`
                // holds.
                if (!PrivateItem) return false;
                if (!PrivateUntil.HasValue) return true;
                return PrivateUntil.Value > Now;
            }
        }

        /// <summary>
        /// Shared id linking the whole repeat group (the original item's cal_id). Null when the
        /// item is standalone.
        /// </summary>
        public int? SeriesId
        {
            // Null stands for a standalone item. `CreateSeriesSession` sets it to this item's own
            // id the first time a session is added.
            get { return _row.Isseries_idNull() ? (int?)null : _row.series_id; }
            set
            {
                if (value.HasValue)
                    _row.series_id = value.Value;
                else
                    _row.Setseries_idNull();
            }
        }

        /// <summary>
        /// The item's own place limit. The room capacity is checked separately in
        /// `AvailablePlacesInclRoom` and `CheckMaxQuantityAndRoomCapacity`.
        /// </summary>
        public int MaxReservations
        {
            get { return _row.max_items; }
            set { _row.max_items = value; }
        }



        /// <summary>
        /// Replaces the stored booked count with a fresh database count of this item's
        /// reservations. Only the in-memory row changes until `Update` saves it.
        /// </summary>
        public void RecountBookedItems()
        {
            using(var lReservations = TableAdapters.MemberSetTableAdapter)
                _row.booked_items = Convert.ToInt32(lReservations.CountReservations(Id));
        }

        /// <summary>
        /// A null column reads as 0. `ApplyRoomCapacity` also writes this value to show
        /// room-limited occupancy.
        /// </summary>
        public int BookedItems
        {
            get
            {
                return _row.Isbooked_itemsNull() ? 0 : _row.booked_items;
            }
            set { _row.booked_items = value; }
        }

        /// <summary>
        /// A null column reads as empty. Setting null writes a database null, and any other value
        /// is truncated to 2048 characters.
        /// </summary>
        public string Note
        {
            get { return !_row.Iscal_noteNull() ? _row.cal_note : string.Empty; }
            set {
                if (value == null)
                    _row.Setcal_noteNull();
                else
                    _row.cal_note = Truncate(value, 2048);
            }
        }

        /// <summary>
        /// An empty `SetId` returns null without a lookup. This is the same lookup as `Program`;
        /// the two properties return the same activity.
        /// </summary>
        public Activity Activity
        {
            get
            {
                if (_row.plan_set_id.Length != 0) {
                    return ConnectedUser.Activities.FindById(SetId);
                }
                return null;
            }
        }

        /// <summary>
        /// The activity's reservation mail template wins when it is positive; otherwise the group's
        /// template is used. `CalendarGroup` may be the "NOT FOUND" placeholder when the group id
        /// is unknown.
        /// </summary>
        public int MemberReservationEmailId {
            get {
                var lActivity = Activity;
                if (lActivity != null && lActivity.ReservationEmailId > 0)
                    return lActivity.ReservationEmailId;
                return CalendarGroup.ReservationEmailId;
            }
        }

        /// <summary>
        /// Same precedence for the cancellation template: activity first, then group.
        /// `CancelReservations` uses it when no custom HTML content is passed.
        /// </summary>
        public int MemberCancellationEmailId {
            get
            {
                var lActivity = Activity;
                if (lActivity != null && lActivity.CancellationEmailId > 0)
                    return lActivity.CancellationEmailId;
                return CalendarGroup.CancellationEmailId;
            }
        }

        /// <summary>
        /// Identical lookup to `Activity`; `HasProgram` and most cost and payment logic go through
        /// this name.
        /// </summary>
        public Activity Program
        {
            get
            {
                if (_row.plan_set_id.Length != 0) {
                    return ConnectedUser.Activities.FindById(SetId);
                }
                return null;
            }
        }

        /// <summary>
        /// Null is stored as an empty string, because `Activity` and `Program` read
        /// `plan_set_id.Length` and must never see null.
        /// </summary>
        public string SetId {
            get { return _row.plan_set_id; }
            set
            {
                if (value == null)
                    _row.plan_set_id = string.Empty;
                else
                    _row.plan_set_id = value;
            }
        }

        /// <summary>
        /// Assigns another activity, updating the description only when one is known and the item either had none
        /// or still carried the old activity name.
        /// </summary>
        public void ChangeActivity(string aSetId) {
            // Both values are trimmed before comparison, and the old description is compared with
            // the old set id ignoring case.
            var lNewSetId = (aSetId ?? string.Empty).Trim();
            var lOldDescription = (Description ?? string.Empty).Trim();
            // Example: description "YOGA1" while the old set id is "yoga1". The description only
            // repeated the old activity code, so it is replaced with the new activity's
            // description, or with the new id when the activity is unknown. A custom description
            // stays untouched.
            if (lNewSetId.Length > 0 && (lOldDescription.Length == 0 || string.Equals(lOldDescription, (SetId ?? string.Empty).Trim(), StringComparison.CurrentCultureIgnoreCase))) {
                var lActivity = ConnectedUser.Activities.FindBySetId(lNewSetId);
                Description = lActivity?.Description ?? lNewSetId;
            }
            // The untrimmed argument is stored; null becomes an empty string through the `SetId`
            // setter.
            SetId = aSetId;
        }

        /// <summary>
        /// Other sessions of the same repeat group (sharing the series id), excluding this
        /// session. Empty when this item is not part of a series.
        /// </summary>
        public List<CalendarItem> GetSeriesSiblings()
        {
            // An item without a series id returns an empty list without querying.
            var lSiblings = new List<CalendarItem>();
            if (!SeriesId.HasValue)
                return lSiblings;
            // `CalendarItems` is built with the series id and yields every session sharing it,
            // including this one, which the id check filters out. Cancelled siblings are included
            // here; callers filter them when needed.
            foreach (CalendarItem lItem in new CalendarItems(ConnectedUser, SeriesId.Value).GetItems)
            {
                if (lItem.Id != Id)
                    lSiblings.Add(lItem);
            }
            return lSiblings;
        }

        /// <summary>
        /// All planned dates of the series as a readable list, e.g. "dd/MM/yyyy HH:mm - HH:mm".
        /// </summary>
        public string GetSeriesDatesText(string aSeparator)
        {
            // This item is always listed, even when cancelled, while cancelled siblings are left
            // out. Each line is the start date as dd/MM/yyyy followed by the start and stop times
            // as HH:mm, ordered by start.
            var lItems = new List<CalendarItem> { this };
            lItems.AddRange(GetSeriesSiblings().Where(i => !i.Cancelled));
            var lParts = lItems.OrderBy(i => i.StartTime)
                .Select(i => string.Format("{0} {1:HH:mm} - {2:HH:mm}", i.StartTime.ToString("dd/MM/yyyy"), i.StartTime, i.StopTime));
            return string.Join(aSeparator, lParts);
        }

        /// <summary>
        /// The occurrences that follow this one in the same repeat series, up to and
        /// including <paramref name="aUntil"/> (null means all that follow). Accepts a repeat
        /// series (shared series id) or a manual series (equal weekly slots).
        /// </summary>
        public List<CalendarItem> GetFollowingOccurrences(DateTime? aUntil)
        {
            var lOccurrences = new List<CalendarItem>();
            // The limit is midnight after `aUntil`, so every occurrence that starts on the
            // until-day still counts. Without an until date a far-future maximum is used. When the
            // limit is not after this item's start, the result is empty.
            var lLimit = aUntil.HasValue ? aUntil.Value.Date.AddDays(1) : new DateTime(9999, 12, 31);
            if (lLimit <= StartTime)
                return lOccurrences;
            // A real series uses its siblings. Otherwise every item of this group from this start
            // up to the limit is loaded, and the same-slot rule below decides which of them count
            // as the manual series.
            var lCandidates = SeriesId.HasValue ? GetSeriesSiblings() :
                new CalendarItems(ConnectedUser, StartTime, lLimit, CalendarGroupId).GetItems;
            var lHasActivity = !string.IsNullOrEmpty(SetId);
            foreach (var lItem in lCandidates)
            {
                // Skips this item, cancelled items, anything starting at or before this one, and
                // anything at or after the limit.
                if (lItem.Id == Id || lItem.Cancelled || lItem.StartTime <= StartTime || lItem.StartTime >= lLimit)
                    continue;
                if (!SeriesId.HasValue)
                {
                    // For a manual series the occurrence must fall on the same weekday and at the
                    // same time of day as this item.
                    if (lItem.StartTime.DayOfWeek != StartTime.DayOfWeek || lItem.StartTime.TimeOfDay != StartTime.TimeOfDay)
                        continue;
                    // With an activity, the other item must carry the same `SetId`. Without one,
                    // it must also have no activity and exactly the same description.
                    if (lHasActivity ? lItem.SetId != SetId : (!string.IsNullOrEmpty(lItem.SetId) || lItem.Description != Description))
                        continue;
                }
                lOccurrences.Add(lItem);
            }
            return lOccurrences;
        }

        /// <summary>
        /// Copies this item's employee, room and colour onto the selected occurrences when
        /// their current value matches the previous one (the old saved values before this save).
        /// Employee and colour copy together. Roster conflicts on carried-over employees are
        /// checked once before any save.
        /// </summary>
        /// <returns>The number of occurrences updated.</returns>
        public int ApplyRoomEmployeeTo(List<CalendarItem> aFollowing, int aOldRoomId, int? aOldEmployeeId, int aOldColorId, string aEmployee)
        {
            // Each part is copied only if this save changed it compared with the old values passed
            // in. Example: the room goes from 3 to 5 and the employee stays the same, so only
            // occurrences still in room 3 move to room 5.
            var lCopyRoom = RoomId != aOldRoomId;
            var lCopyEmployee = EmployeeId != aOldEmployeeId;
            var lCopyColor = ColorId != aOldColorId;
            var lUpdated = 0;
            // The roster check over all affected occurrences runs before the loop, so a refusal
            // raised there comes before any occurrence is saved.
            new CoachDoubleBooking(ConnectedUser).EnsureFree(FollowingCoachPlans(aFollowing, aOldEmployeeId), true);
            foreach (var lItem in aFollowing)
            {
                var lChanged = false;
                // A room is only copied when this item has a real room, and only onto occurrences
                // that still carry the old room.
                if (lCopyRoom && RoomId > 0 && lItem.RoomId == aOldRoomId)
                {
                    lItem.RoomId = RoomId;
                    lChanged = true;
                }
                // The colour is copied only together with the employee, and only onto occurrences
                // still showing the old colour, so a colour an occurrence chose itself is kept.
                if (lCopyEmployee && lItem.EmployeeId == aOldEmployeeId)
                {
                    lItem.EmployeeId = EmployeeId;
                    if (lCopyColor && lItem.ColorId == aOldColorId)
                        lItem.ColorId = ColorId;
                    lChanged = true;
                }
                if (lChanged)
                {
                    // Each changed occurrence is saved on its own through `Update`, which also
                    // logs and re-checks its coach.
                    lItem.Update(aEmployee);
                    lUpdated++;
                }
            }
            return lUpdated;
        }

        /// <summary>
        /// The coach plans of the to-be-updated occurrences that would point at a new
        /// coach — for the bulk roster check that runs before saving.
        /// </summary>
        public List<CoachPlan> FollowingCoachPlans(IEnumerable<CalendarItem> aFollowing, int? aOldEmployeeId)
        {
            // Returns nothing when this item has no positive employee, when the employee did not
            // change, or when the list is null, because no new coach needs checking.
            if (!EmployeeId.HasValue || EmployeeId <= 0 || EmployeeId == aOldEmployeeId || aFollowing == null)
                return new List<CoachPlan>();
            // Only occurrences still on the old employee and not cancelled are checked, matching
            // exactly those `ApplyRoomEmployeeTo` would reassign.
            return aFollowing.Where(f => f.EmployeeId == aOldEmployeeId && !f.Cancelled)
                .Select(f => new CoachPlan(EmployeeId.Value, f.StartTime, f.StopTime, f.Id, f.Description))
                .ToList();
        }

        /// <summary>
        /// The coach plan of this item over the given window, or null when no coach is assigned
        /// or the item is cancelled.
        /// </summary>
        public CoachPlan CoachPlanAt(DateTime aStart, DateTime aStop)
        {
            // An employee id of 0 or below counts as no coach. The plan uses the given window
            // instead of the item's own times.
            if (!EmployeeId.HasValue || EmployeeId <= 0 || Cancelled)
                return null;
            return new CoachPlan(EmployeeId.Value, aStart, aStop, Id, Description);
        }

        /// <summary>
        /// Whether the coach's roster must be re-checked for this item (it is skipped when the
        /// item is cancelled — the slot is free again).
        /// </summary>
        public bool CoachCheckNeeded()
        {
            // No coach, a cancelled item, or an empty or negative time span means there is no slot
            // to check.
            if (!HasEmployee || Cancelled || StopTime <= StartTime)
                return false;
            // A new item or one without an original version has nothing to compare with, so it is
            // always checked.
            if (Id <= 0 || mIsNew || _row.RowState == DataRowState.Added || !_row.HasVersion(DataRowVersion.Original))
                return true;
            object lOldEmployeeId = _row["cal_emp_id", DataRowVersion.Original];
            object lOldStart = _row["start_date", DataRowVersion.Original];
            object lOldStop = _row["stop_date", DataRowVersion.Original];
            object lOldCancelled = _row["cancelled", DataRowVersion.Original];
            // Checks again when the employee, start or stop differ from the original version, or
            // when the original was cancelled (a reactivation). An original employee that was null
            // is not an int, so it also counts as a change.
            return !(lOldEmployeeId is int lOldEmployee && lOldEmployee == _row.cal_emp_id) ||
                   !(lOldStart is DateTime lOldBegin && lOldBegin == StartTime) ||
                   !(lOldStop is DateTime lOldEnd && lOldEnd == StopTime) ||
                   (lOldCancelled is bool lWasCancelled && lWasCancelled);
        }

        /// <summary>
        /// The item's class-level override: loaded from its overview when read, stored directly
        /// once set (so a new item can be configured before it is saved). Null = no override.
        /// </summary>
        public Levels.ClassLevel? ClassLevelOverride
        {
            // Until a value is set, every read asks the level store afresh; after a set, the
            // pending local value is returned, including an explicit null.
            get => mClassLevelOverrideChanged
                ? mClassLevelOverride
                : new Levels.LevelStore(ConnectedUser).OverrideFor(Id);
            set
            {
                mClassLevelOverride = value;
                mClassLevelOverrideChanged = true;
            }
        }

        /// <summary>
        /// The level this class shows: its own override (including an explicit mixed or free)
        /// wins, otherwise the activity's level.
        /// </summary>
        public Levels.ClassLevel EffectiveClassLevel
        {
            get
            {
                // With the level feature disabled in the store, every item reports None, whatever
                // overrides exist.
                var lStore = new Levels.LevelStore(ConnectedUser);
                if (!lStore.Enabled)
                    return Levels.ClassLevel.None;
                if (ClassLevelOverride.HasValue)
                    return ClassLevelOverride.Value;
                // Without an override, the activity's level applies as of this item's start time.
                // An item without an activity has no level.
                return string.IsNullOrEmpty(SetId) ? Levels.ClassLevel.None : lStore.ActivityLevelAt(SetId, StartTime);
            }
        }

        /// <summary>
        /// Persists a changed (or freshly built) override; logs the level change on edits.
        /// </summary>
        void SaveClassLevelOverride(string aEmployee, bool aLog)
        {
            // Nothing happens without a pending change, or for an unsaved item (`Id <= 0`),
            // because the store is keyed by the item id.
            if (!mClassLevelOverrideChanged || Id <= 0)
                return;
            try
            {
                var lStore = new Levels.LevelStore(ConnectedUser);
                var lOldOverride = lStore.OverrideFor(Id);
                // The pending flag is cleared before the comparison and the save. If the save
                // throws, the error is logged and the value is not retried on a later `Update`.
                mClassLevelOverrideChanged = false;
                // When the stored override already equals the new value, nothing is written or
                // logged.
                if (lOldOverride == mClassLevelOverride)
                    return;
                lStore.SaveOverride(Id, mClassLevelOverride, aEmployee);
                if (aLog)
                    InsertLogging(aEmployee, lStore.LevelCaption(), lStore.OverrideText(lOldOverride, SetId), lStore.OverrideText(mClassLevelOverride, SetId), 0);
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "SaveClassLevelOverride", "");
            }
        }

        /// <summary>
        /// The item's language override, loaded from its overview when read and stored directly
        /// once set. Null = follow the language levels of the member grid.
        /// </summary>
        public string ClassLanguageOverride
        {
            // Same pattern as `ClassLevelOverride`: a store read on each access until a value is
            // set locally.
            get => mClassLanguageOverrideChanged
                ? mClassLanguageOverride
                : new ClassLanguages.ClassLanguageStore(ConnectedUser).OverrideFor(Id);
            set
            {
                // Values are normalised through the language catalogue before being kept, so later
                // comparisons in `SaveClassLanguage` see the stored form.
                mClassLanguageOverride = ClassLanguages.LanguageCatalog.Normalize(value);
                mClassLanguageOverrideChanged = true;
            }
        }

        /// <summary>
        /// The languages this item is shown on — its override, else the member-grid levels.
        /// </summary>
        public List<string> DisplayLanguages => new ClassLanguages.ClassLanguageStore(ConnectedUser).DisplayLanguages(this);

        /// <summary>
        /// The shown languages joined to text, e.g. "NL, FR, Universal", in the given language
        /// (or the club's). Empty when the item shows no languages.
        /// </summary>
        public string ClassLanguagesText(string aLanguageId)
        {
            try
            {
                // A blank language id falls back to the connected user's culture. Any exception is
                // logged and yields an empty text, so mail templates still render.
                return ClassLanguages.LanguageCatalog.NamesText(DisplayLanguages, string.IsNullOrWhiteSpace(aLanguageId) ? ConnectedUser.CultureId : aLanguageId);
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "ClassLanguagesText", "");
                return string.Empty;
            }
        }

        /// <summary>
        /// Persists a changed (or freshly built) language override, adjusts it after a coach
        /// change, logs the language change on edits and notifies about dropped languages.
        /// </summary>
        void SaveClassLanguage(string aEmployee, bool aExisting, int? aCoachChangedFrom)
        {
            // Runs only for saved items, and only when the user set a language or `Update`
            // reported a coach change.
            if (Id <= 0 || (!mClassLanguageOverrideChanged && !aCoachChangedFrom.HasValue))
                return;
            try
            {
                var lStore = new ClassLanguages.ClassLanguageStore(ConnectedUser);
                // The flag is captured and then cleared up front, so a later failure does not
                // leave the change pending.
                var lUserSet = mClassLanguageOverrideChanged;
                mClassLanguageOverrideChanged = false;
                // When the store reports the feature unavailable, nothing is saved or notified.
                if (!lStore.Available)
                    return;
                var lOldOverride = lStore.OverrideFor(Id);
                // The coach before the change: the passed old id, where 0 means none, or the
                // current employee when the coach did not change. It is used to work out which
                // languages were shown before this save.
                var lOldCoach = aCoachChangedFrom.HasValue ? (aCoachChangedFrom.Value > 0 ? (int?)aCoachChangedFrom.Value : null) : EmployeeId;
                var lShownBefore = lStore.ShownLanguages(lOldOverride, lOldCoach);
                // The user's value wins. Otherwise the stored override is kept, and a coach change
                // may then adjust it for the new employee.
                var lNewOverride = lUserSet ? mClassLanguageOverride : lOldOverride;
                if (aCoachChangedFrom.HasValue)
                    lNewOverride = lStore.OverrideAfterCoachChange(lNewOverride, EmployeeId);
                if (lNewOverride != lOldOverride)
                {
                    lStore.SaveOverride(Id, lNewOverride, aEmployee);
                    // History logging and the dropped-language notice apply only to existing
                    // items; a first save has no "before" to report.
                    if (aExisting)
                        InsertLogging(aEmployee, lStore.LanguageCaption(), lStore.OverrideText(lOldOverride), lStore.OverrideText(lNewOverride), 0);
                }
                if (aExisting)
                    new ClassLanguages.ClassLanguageNotifier(ConnectedUser).NotifyIfDropped(this, lShownBefore, aEmployee);
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "SaveClassLanguage", "");
            }
        }

        /// <summary>
        /// A null column reads as empty. Writes are truncated to 50 characters. `Update` sets it
        /// from the employee name on the insert path.
        /// </summary>
        public string CreatedBy {
            get {
                return !_row.Iscreated_byNull() ? _row.created_by : "";
            }
            set {
                _row.created_by = Truncate(value, 50);
            }
        }

        public decimal Cost {
            // A null cost reads as 0. A set cost is rounded through `RoundMoneyNoRule` on every
            // read, while the setter stores the raw value.
            get { return _row.IscostNull() ? 0 : ConnectedUser.RoundMoneyNoRule(_row.cost); }
            set {_row.cost = value; }
        }

        /// <summary>
        /// Clears the cost so that `HasCost` becomes false; setting `Cost` to 0 would store a zero
        /// instead.
        /// </summary>
        public void SetCostNull()
        {
            _row.SetcostNull();
        }

        public decimal CostWithReduction(Member aMember)
        {
            // Without a member or a program there is no status reduction, so the plain rounded
            // cost is returned.
            if (aMember == null || !HasProgram)
                return Cost;
            return Program.ApplyStatusReduction(Cost, aMember);
        }

        /// <summary>
        /// Returns the description of the member's status when the program defines a reduction for
        /// that status, and an empty string otherwise. A status entry with neither an amount nor a
        /// percentage ends the search without a match.
        /// </summary>
        public string CostWithReductionDescription(Member aMember) {
            if (aMember == null) return string.Empty;
            if (!HasProgram) return string.Empty;
            if (aMember.StatusId <= 0) return string.Empty;
            try {
                foreach(var item in Program.ActivityStatuses)
                    if (item.StatusId == aMember.StatusId) {
                        if (item.ReductionAmount == null && item.ReductionPercentage == null)
                            break;
                        return ConnectedUser.Statusses.FindById(item.StatusId)?.Description ?? string.Empty;
                    }
            } catch(Exception ex) {
                // Exceptions are logged and the method falls back to an empty text instead of
                // failing the booking screen.
                InsertLoggingError(ex, true, "CostWithReductionDescription", "");
            }
            return string.Empty;
        }

        public int? EmployeeId {
            get {
                return !_row.Iscal_emp_idNull() ? _row.cal_emp_id : (int?)null;
            }
            set
            {
                // Setting null writes a database null. `HasEmployee` also treats a stored 0 as no
                // employee.
                if (value.HasValue)
                    _row.cal_emp_id = value.Value;
                else
                    _row.Setcal_emp_idNull();
            }
        }

        public Employee Employee
        {
            get
            {
                // Returns null without a lookup when there is no positive employee id.
                if (!HasEmployee) return null;
                return ConnectedUser.Employees.FindById(_row.cal_emp_id);
            }
        }

        /// <summary>
        /// When an employee is assigned, adopt the employee's colour (if it has one).
        /// </summary>
        public void ApplyEmployeeColor()
        {
            // Does nothing for an employee unknown to the cache. An employee colour of 0 means
            // none and leaves the item colour unchanged.
            if (!EmployeeId.HasValue || !ConnectedUser.Employees.Contains(EmployeeId.Value))
                return;
            var lColorId = ConnectedUser.Employees.FindById(EmployeeId.Value).ColorId;
            if (lColorId != 0)
                ColorId = lColorId;
        }

        /// <summary>
        /// Gives a new item its default colour: the employee's colour, then the program's colour
        /// (made opaque) when the program has one.
        /// </summary>
        public void ApplyDefaultColor()
        {
            // The program colour is applied after the employee colour, so an item with both ends
            // up with the program's colour.
            ApplyEmployeeColor();
            if (HasProgram && Program.ColorId != 0)
                ColorId = Program.ColorId | unchecked((int)0xFF000000);
        }

        public int ColorId {
            get { return !_row.IscolorNull() ? _row.color : 0; } 
            // 0 is stored as a database null and a null reads back as 0, so 0 means "no colour".
            set { 
                if (value == 0)
                    _row.SetcolorNull();
                else
                    _row.color = value;
            }
        }

        public int RoomId
        {
            get { return _row.room_id; }
            set { _row.room_id = value; }
        }

        /// <summary>
        /// Prefers the room description when a room resolves, and otherwise the employee's full
        /// name. It is empty when neither exists.
        /// </summary>
        public string RoomOrEmployeeDescription
        {
            get
            {
                if (Room != null)
                    return SafeRoomDescription;
                if (Employee == null) return "";
                return Employee.FullName;
            }
        }

        /// <summary>
        /// Maps to the `ar_id` column, which the full-values constructor fills from
        /// `aArrangementId`. A null column reads as 0.
        /// </summary>
        public int LevelId
        {
            get { return _row.Isar_idNull() ? 0 : _row.ar_id; }
            set { _row.ar_id = value; }
        }

        public RacketSportStatus RacketsportStatus
        {
            // A null status reads as `NoRacketNoBall`, the same default the full-values
            // constructor uses.
            get { return _row.Isracket_statusNull() ? RacketSportStatus.NoRacketNoBall : (RacketSportStatus) _row.racket_status; }
            set { _row.racket_status = (int) value; }
        }

        public CalendarGroup CalendarGroup {
            get {
                // For a group id missing from the user's groups, a new placeholder group described
                // "NOT FOUND" replaces the cache on every read. Any group set through the setter
                // is then discarded.
                if (ConnectedUser.CalendarGroups.Contains(CalendarGroupId) == false) {
                    mGroup = new CalendarGroup(ConnectedUser) { Description = "NOT FOUND" };
                }
                // Known ids are looked up once and cached. Changing `CalendarGroupId` afterwards
                // does not refresh `mGroup` unless the id becomes unknown or the setter is used.
                if (mGroup == null) {
                    mGroup = ConnectedUser.CalendarGroups.FindById(CalendarGroupId);
                }
                return mGroup;
            }
            set { mGroup = value; }
        }

        public int CalendarGroupId
        {
            get { return _row.cal_group_id; }
            set { _row.cal_group_id = value; }
        }

        /// <summary>
        /// Order matters: reservations are cancelled (refunds, mails) first, because
        /// `CancelReservations` refuses an item whose row is already flagged cancelled. Only then
        /// does `CancelItem` flag and persist the item. Any exception is logged and returned as a
        /// `ReturnModel`, so callers get no throw.
        /// </summary>
        public ReturnModel Cancel(bool aReturnMoney, string aCreatedBy, bool aFromAutoCancelJob = false, bool aSendMail = true, int? aTemplateEmailId = null, string aHtmlContent = null)
        {
            try
            {
                var result = CancelReservations(aReturnMoney, aCreatedBy, aSendMail, aFromAutoCancelJob, aTemplateEmailId, aHtmlContent);
                CancelItem(aCreatedBy);
                // Cancellations from the automatic job get their own history entry and an
                // auto-cancel timestamp in the database.
                if (aFromAutoCancelJob)
                {
                    InsertLogging("AutoCancellation", Translate("btnCancel"), "", Description, 0);
                    using (SqlConnection lConnection = ConnectedUser.GetConnection())
                        DLCalendarItems.UpdateAutoCancelTimestamp(lConnection, Now, Id);
                }
                UpdateLastModified();
                return result;
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, true, "Cancel", string.Format("{0} {1:dd-MM-yyyy HH:mm} {2}", Description, StartTime, SafeRoomDescription));
                return new ReturnModel(lException);
            }
        }

        /// <summary>
        /// Sets the in-memory flag and persists the cancellation through the data layer. It then
        /// informs the assigned employee by push, and also by mail when the employee has a valid
        /// address and the owner's `cancel_send_mail` is not "0". Finally it writes a history line.
        /// </summary>
        public void CancelItem(string employee)
        {
            _row.cancelled = true;
            using (SqlConnection lConn = ConnectedUser.GetConnection())
                DLCalendarItems.CancelCalId(lConn, Id);

            Employee lEmployee = HasEmployee ? Employee : null;
            if (lEmployee != null)
            {
                string lTitle = $"{Description} {StartTime:dd-MM-yyyy HH:mm}: {lEmployee.Translate("lblcancelled")}";
                // The push goes out regardless of the mail setting; only the mail depends on the
                // parameter.
                lEmployee.SendPushMessage(lTitle, "", -1, Notifications.NotificationType.TextNotification, null);
                if (lEmployee.HasValidEmail && GetParameterValue("cancel_send_mail", CalendarGroup.OwnerId) != "0")
                {
                    string lBody = CalendarGroup.Owner.HtmlEmail(lEmployee.Translate("lblcancelled"), lEmployee.FirstName,
                        lEmployee.Translate("msgCancelled", Description, StartTime.ToString("dd/MM/yyyy") + " " + StartTime.ToString("H:mm") + ""), "", "", "");
                    lEmployee.SendEmail(lTitle, lBody, CalendarGroup.Owner);
                }
            }
            InsertLogging(employee, Translate("btnCancel"), "", Description, 0);
        }

        /// <summary>
        /// Reactivates a cancelled item; a non-cancelled item returns an empty `ReturnModel`
        /// untouched. The coach's roster is re-checked first, because the slot may have been filled
        /// while the item was cancelled.
        /// </summary>
        public ReturnModel UnCancelItem(string aEmployee)
        {
            try
            {
                if (!Cancelled)
                    return new ReturnModel();
                // Reactivating must not double-book the coach: re-check the roster for this slot.
                if (HasEmployee && StopTime > StartTime)
                {
                    try
                    {
                        new CoachDoubleBooking(ConnectedUser).EnsureFree(EmployeeId.Value, StartTime, StopTime, Id);
                    }
                    catch (BLException lException) when (lException.ErrorCode == ReturnCodes.EmployeeAlreadyPlanned)
                    {
                        return new ReturnModel(lException.Message, lException.ErrorCode);
                    }
                }
                _row.cancelled = false;
                // The whole row is written back through the adapter, so any other pending edits on
                // this instance are saved too.
                using (var lCalendar = TableAdapters.CalendarTableAdapter)
                    lCalendar.Update(_row);
                Employee lEmployee = HasEmployee ? Employee : null;
                // Notifies the employee the same way `CancelItem` does, by push and by mail under
                // the same parameter, with the reactivation label.
                if (lEmployee != null)
                {
                    string lTitle = $"{Description} {StartTime:dd-MM-yyyy HH:mm}: {lEmployee.Translate("lblUncancelActivity")}";
                    lEmployee.SendPushMessage(lTitle, "", -1, Notifications.NotificationType.TextNotification, null);
                    if (lEmployee.HasValidEmail && GetParameterValue("cancel_send_mail", CalendarGroup.OwnerId) != "0")
                    {
                        string lBody = CalendarGroup.Owner.HtmlEmail(lEmployee.Translate("lblUncancelActivity"), lEmployee.FirstName, lTitle, "", "", "");
                        lEmployee.SendEmail(lTitle, lBody, CalendarGroup.Owner);
                    }
                }
                InsertLogging(aEmployee, Translate("btnActivate"), "", Description, 0);
                UpdateLastModified();
                return new ReturnModel();
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, true, "UnCancelItem", string.Format("{0} {1:dd-MM-yyyy HH:mm} {2}", Description, StartTime, SafeRoomDescription));
                return new ReturnModel(lException);
            }
        }

        /// <summary>
        /// Cancels every active reservation of this item. For each one it tries a refund first,
        /// then a credit return, then a visit return, and sends push, mail, SMS and automation
        /// events; it then notifies waiting-list members. The result stays `ReservationNotFound`
        /// unless at least one active reservation was handled.
        /// </summary>
        public ReturnModel CancelReservations(bool aReturnMoney, string aCreatedBy, bool aSendMail = true, bool aFromAutoCancelJob = false, int? aTemplateEmailId = null, string aHtmlContent = null)
        {
            ReturnModel lResult = new ReturnModel { ReturnCode = ReturnCodes.ReservationNotFound };
            int lCounter = 1;
            int lMailsSent = 0;
            // An already cancelled item is refused up front, which is why `Cancel` must call this
            // before `CancelItem`.
            if (Cancelled) {
                return new ReturnModel(Translate("LBLCANCELLED"), ReturnCodes.CannotBookCalItemCancelled);
            }
            foreach (Reservation res in Reservations) {
                if (!res.Cancelled) {
                    using (Member mbr = new Member(ConnectedUser, res.MemberId, true, 0)) {
                        bool lRefunded = false;
                        // Refund requests apply when the refund type parameter is "1" or "2" and
                        // something was charged. A reservation refunded this way skips the credit
                        // and visit branches below.
                        if (GetParameterValue("reservation_refund_type") == "1" || GetParameterValue("reservation_refund_type") == "2") {
                            if (res.AmountCharged > 0) {
                                int? lRefundCode = null;
                                // The owner's cancel reason id is passed to the refund only when
                                // the parameter parses as an int; otherwise null is sent.
                                if (int.TryParse(GetParameterValue("reservation_refund_cancel_reason_id", CalendarGroup.OwnerId), out int lRefundCancelReasonID))
                                    lRefundCode = lRefundCancelReasonID;
                                ReturnModel lRefundResult = res.SendRefundRequest(res.AmountCharged.Value, true, lRefundCode);
                                lResult.Message += string.Format("{0}. {1}: {2}", lCounter, res.FullName, lRefundResult.Message) + Environment.NewLine;
                                lRefunded = true;
                            }
                        }
                        // A credit return needs a program, a charged amount, the caller's
                        // `aReturnMoney`, and the owner's `enable_credit_return_cancel` not being
                        // "0".
                        if (!lRefunded && HasProgram && res.AmountCharged > 0 && aReturnMoney && GetParameterValue("enable_credit_return_cancel", CalendarGroup.OwnerId) != "0") {
                            string lText = Translate("BTNCANCEL") + ": " + CreditNote;
                            // Adds the charged amount as member credit, tied to this reservation
                            // id and labelled with the cancel text and the `CreditNote`.
                            int lCreditPayId = mbr.AddCredit(res.AmountCharged.Value, null, lText, aCreatedBy, 0, mbr.OwnerId, null, res.Id);
                            using (var lMemberSet = TableAdapters.MemberSetTableAdapter) {
                                lMemberSet.CancelReservation(true, Now, res.AmountCharged.Value, Now, res.AmountCharged.Value, null, string.Empty, res.Id);
                                // Opens a bill, books a negative POS line for the charged amount
                                // against the credit purchase payment, and closes the bill. When
                                // no bill opens, the line gets bill id 0.
                                var lBill = ConnectedUser.BillFactory.OpenBill(mbr.MemberId, 1, CalendarGroup.OwnerId, aCreatedBy);
                                ConnectedUser.PaymentFactory.PayPosItem(mbr.MemberId, Description, res.Quantity, -res.AmountCharged.Value, Program.RevenueId, Program.Vat, CalendarGroup.OwnerId, ConnectedUser.CreditPurchasePayId, aCreatedBy, 1, Id, null, null, null, true, lCreditPayId, null, lText, lBill?.Id ?? 0);
                                ConnectedUser.BillFactory.CloseBill(lBill, aCreatedBy);
                                lResult.Message += string.Format("{0}. {1}: {2} {3}", lCounter, res.FullName, ConnectedUser.RoundMoneyNoRuleCurrency(res.AmountCharged.Value), Translate("lblRefunded")) + Environment.NewLine;
                            }
                            lRefunded = true;
                        }
                        if (!lRefunded) {
                            // Visits are only given back when the group deducts visits at booking
                            // time; otherwise the member simply sees "cancelled".
                            if (CalendarGroup.SubstractVisitImmediate) {
                                if (mbr.VisitsLimited == TurnCardType.None && mbr.HasDifferentKindsOfSubs)
                                    mbr.CheckIn(true, 0, null, null, this, true);
                                MemberSubscription subscription = null;
                                bool isReservationRefundable = false;
                                // A reservation paid with a visit-limited subscription whose turn
                                // card counts credits or reservations is refundable. A failure
                                // while loading the subscription leaves it non-refundable.
                                if (res.PaySequence != null) {
                                    try {
                                        subscription = new MemberSubscription(ConnectedUser, (int)res.PaySequence, mbr);
                                        if (subscription.SubscriptionType == SubType.VisitsLimited) {
                                            if (subscription.Subscription.TurncardType == TurnCardType.Credits ||
                                                subscription.Subscription.TurncardType == TurnCardType.Reservations)
                                                isReservationRefundable = true;
                                        }
                                    }
                                    catch {
                                    }
                                }
                                if (isReservationRefundable || mbr.VisitsLimited == TurnCardType.Reservations || mbr.VisitsLimited == TurnCardType.Credits) {
                                    int lVisitsUsed;
                                    string lVisitReservationCreditsText;
                                    // The program's credit setting only chooses the label (credits
                                    // or visits). The number reported below comes from the
                                    // reservation's own `VisitsUsed` when it is tied to a
                                    // subscription, and is 0 otherwise.
                                    if (HasProgram && Program.HasCreditsUsed) {
                                        lVisitsUsed = Program.CreditsUsed;
                                        lVisitReservationCreditsText = Translate("lblcredits");
                                    }
                                    else {
                                        lVisitsUsed = 1;
                                        lVisitReservationCreditsText = Translate("lblvisits");
                                    }
                                    string lText = Translate("BTNCANCEL");
                                    if (res.PaySequence != null) {
                                        lVisitsUsed = res.VisitsUsed;
                                        try {
                                            subscription = new MemberSubscription(ConnectedUser, (int)res.PaySequence, mbr);
                                            // Adds the used visits back to the subscription's
                                            // remaining count and records the return on the
                                            // reservation. A failure here reports 0 returned
                                            // visits.
                                            subscription.UpdateMaxVisitsLeft((subscription.MaxVisitsLeft + lVisitsUsed).Value);
                                            if (lVisitsUsed > 0)
                                                res.SaveVisitsReturned(lVisitsUsed);
                                        }
                                        catch {
                                            lVisitsUsed = 0;
                                        }
                                    }
                                    else {
                                        lVisitsUsed = 0;
                                    }
                                    // One numbered line per handled reservation. The counter is
                                    // shared with the waiting-list loop further down.
                                    lResult.Message += string.Format("{0}. {1}: {2} {3} {4}", lCounter, res.FullName, lVisitsUsed, lVisitReservationCreditsText, Translate("lblRefunded")) + Environment.NewLine;
                                    //If it is a visit subscription, add log into history
                                    if (subscription != null && subscription.SubscriptionType == SubType.VisitsLimited)
                                        using (var lMemberPayhistory = TableAdapters.MemberPayhistoryTableAdapter)
                                            lMemberPayhistory.InsertLog(mbr.MemberId, lText + " " + StartTime.ToString("dd/MM/yyyy H:mm") + " " + Description, subscription.Id, lVisitReservationCreditsText, Convert.ToString(subscription.MaxVisitsLeft - lVisitsUsed), Convert.ToString(subscription.MaxVisitsLeft), subscription.OwnerId, Now);
                                }
                                else
                                    lResult.Message += string.Format("{0}. {1}: {2}", lCounter, res.FullName, Translate("lblcancelled")) + Environment.NewLine;
                            }
                            else
                                lResult.Message += string.Format("{0}. {1}: {2}", lCounter, res.FullName, Translate("lblcancelled")) + Environment.NewLine;
                        }

                        // Push title: description, start as dd-MM-yyyy HH:mm and the member's
                        // cancelled label. The JSON payload carries group, item, start, member and
                        // owner ids for the app.
                        string lTitle = $"{Description} {StartTime:dd-MM-yyyy HH:mm}: {mbr.Translate("lblcancelled")}";
                        var lPushData = JsonConvert.SerializeObject(new { CalendarGroupId, Id, StartTime, mbr.MemberId, mbr.OwnerId });
                        mbr.SendPushMessage(lTitle, Description, -1, Notifications.NotificationType.CancelReservation, null, lPushData);
                        // Mail is only sent directly when the caller wants mail, the member has a
                        // valid address, the owner's `cancel_send_mail` is not "0", and the call
                        // is not from the auto-cancel job.
                        if (aSendMail && mbr.HasValidEmail && GetParameterValue("cancel_send_mail", CalendarGroup.OwnerId) != "0" && !aFromAutoCancelJob)
                        {
                            string message = null;
                            // Custom HTML from the caller wins, then the cancellation template
                            // with its superlinks replaced for this reservation, then a built-in
                            // HTML message.
                            if (aHtmlContent != null) {
                                string lHtmlSubject = Translate("LBLCANCELLED") + ": " + res.Description + " " + res.StartTime.ToString("dd-MM-yyy H:mm");
                                mbr.SendEmail(lHtmlSubject, aHtmlContent, "", null, "", null, 0, true, "", aTemplateEmailId, true, "", res.Id, null, Id);
                                lMailsSent++;
                            }
                            else if (MemberCancellationEmailId > 0 && ConnectedUser.EmailTemplates.Contains(MemberCancellationEmailId)) {
                                var lTemplate = ConnectedUser.EmailTemplates.FindById(MemberCancellationEmailId);
                                message = res.ReplaceSuperlinks(lTemplate.GetMessageForLanguage(mbr.LanguageId));
                                string subject =  res.ReplaceSuperlinks(lTemplate.GetSubjectForLanguage(mbr.LanguageId));
                                lMailsSent++;
                                mbr.SendEmail(string.IsNullOrWhiteSpace(subject) ? lTitle : subject, message, "", lTemplate.FileId, "", null, CalendarGroup.OwnerId, true, "", lTemplate.Id, true, "", res.Id, null, Id);
                            }
                            else {
                                message = mbr.Owner.HtmlEmail(mbr.Translate("lblcancelled"), mbr.Firstname, mbr.Translate("msgCancelled", Description, StartTime.ToString("dd/MM/yyyy") + " " + StartTime.ToString("H:mm") + ""), "", "", "");
                                lMailsSent++;
                                mbr.SendEmail(lTitle, message, "", null, "", null, 0, true, "", null, true, "", res.Id, null, Id);
                            }
                        }
                        else if (aSendMail)
                            res.SendCancellationEmail(aFromAutoCancelJob);
                        // SMS depends on an SMS provider and on the group's cancel-SMS setting,
                        // not on `aSendMail`.
                        if (ConnectedUser.HasSMSProvider && CalendarGroup.CancelSendSMS)
                            res.SendCancellationSMS();
                        Automation.AutomationReservationEvents.Cancelled(ConnectedUser, res.Id, Automation.ReservationCancelledBy.Club);
                        lCounter++;
                        lResult.ReturnCode = ReturnCodes.Success;
                    }
                }
            }
            // Waiting-list lead entries are skipped here; all other waiting members get the
            // cancellation push and, under the same parameters, a mail.
            foreach (WaitingListItem wl in WaitingList) {
                if (wl.IsLead) continue;
                using (Member mbr = new Member(ConnectedUser, wl.MemberId, true, 0)) {
                    string enote = $"{Description} {StartTime:dd-MM-yyyy HH:mm}: {mbr.Translate("lblcancelled")}";
                    string dnote = Description;
                    var pushData = JsonConvert.SerializeObject(new { CalendarGroupId, Id, StartTime, mbr.MemberId, mbr.OwnerId });
                    mbr.SendPushMessage(enote, dnote, -1, Notifications.NotificationType.CancelReservation, null, pushData);
                    if (aSendMail && mbr.HasValidEmail && GetParameterValue("cancel_send_mail", CalendarGroup.OwnerId) != "0") {
                        string mess = null;
                        if (aHtmlContent != null) {
                            mbr.SendEmail(enote, aHtmlContent, "", null, "", null, 0, true, "", aTemplateEmailId, true, "", null, null, Id);
                            lMailsSent++;
                        }
                        else {
                            mess = mbr.Owner.HtmlEmail(mbr.Translate("lblcancelled"), mbr.Firstname, mbr.Translate("msgCancelled", Description, StartTime.ToString("dd/MM/yyyy") + " " + StartTime.ToString("H:mm") + ""), "", "", "");
                            lMailsSent++;
                            mbr.SendEmail(enote, mess, "", null, "", null, 0, true, "", null, true, "", null, null, Id);
                        }
                    }
                    lCounter++;
                }
            }
            // When no active reservation was processed, the message becomes the translated "no
            // reservation found" text for this item.
            if (lResult.ReturnCode == ReturnCodes.ReservationNotFound)
                lResult.Message = Translate("msgNoReservationFoundFor", ConnectedUser.CultureId, Description, "", "", "");
            // The count of sent mails is appended only on success, with mail enabled for the owner
            // and at least one mail sent.
            if (lResult.ReturnCode == ReturnCodes.Success && GetParameterValue("cancel_send_mail", CalendarGroup.OwnerId) != "0" && lMailsSent > 0) {
                lResult.Message += Environment.NewLine + "(" + Translate("msgMailsSent", ConnectedUser.CultureId, lMailsSent.ToString(), "", "", "") + ")";
            }
            // After the per-reservation loop, the item's reservations are cancelled in the data
            // layer for the whole item at once.
            using (SqlConnection lConn = ConnectedUser.GetConnection())
                DLMemberReservations.CancelCalId(lConn, Now, Id);
            UpdateLastModified();

            // Sets the flag only in memory. `CancelItem` persists it when called through `Cancel`;
            // when this method is called alone, the flag is saved only if the row is written
            // later.
            _row.cancelled = true;
            return lResult;
        }

        /// <summary>
        /// Writes one line to the item's history. Unsaved items are skipped. The employee name is
        /// truncated to 50 characters and the type to 20; the old and new values are stored as
        /// given.
        /// </summary>
        public void InsertLogging(string aEmpName, string aType, string aOldValue, string aNewValue, int aMemberId)
        {
            if (Id <= 0) return; //Default value!
            try
            {
                using (STCALENDARHISTORYTableAdapter lCalendarHistory = TableAdapters.CalendarHistoryTableAdapter)
                    lCalendarHistory.Insert(Id, Truncate(aEmpName, 50), Truncate(aType, 20), aOldValue, aNewValue, Now, aMemberId);
            }
            catch (SqlException lException) when (lException.Number == 547)
            {
                // The calendar item (e.g. an unsaved new one) no longer exists: logging is informative
                // only, so skip it instead of failing whatever triggered the logging.
                InsertLoggingWarning($"Calendar item {Id} no longer exists, history '{aType}' skipped: {Description} {StartTime:dd-MM-yyyy HH:mm}");
            }
        }

        /// <summary>
        /// Queries the database on every read; `BookedItems` is the stored column instead.
        /// </summary>
        public int CountCurrentReservations
        {
            get
            {
                using (STMEMBERSETTableAdapter lReservations = TableAdapters.MemberSetTableAdapter)
                    return Convert.ToInt32(lReservations.CountReservations(Id));
            }
        }

        /// <summary>
        /// Reservation count that the data layer returns for this item's room, used against the
        /// room's maximum capacity.
        /// </summary>
        public int CountCurrentReservationsRoomId
        {
            get
            {
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                    return Convert.ToInt32(DLMemberReservations.CheckMaxCapacityRoom(lConn, Id));
            }
        }

        /// <summary>
        /// Example: max 10 with 4 booked gives 6 places. A room of capacity 8 already holding 5
        /// gives 3, so 3 is returned. The room is only considered when it has a capacity.
        /// </summary>
        public int AvailablePlacesInclRoom {
            get {
                var lPlacesInReservation = MaxReservations - CountCurrentReservations;
                if (RoomId > 0) {
                    if (Room.MaxCapacity != null)
                    {
                        var lPlacesInRoom = Room.MaxCapacity.Value - CountCurrentReservationsRoomId;
                        lPlacesInReservation = Math.Min(lPlacesInReservation, lPlacesInRoom);
                    }
                }
                return lPlacesInReservation;
            }
        }

        /// <summary>
        /// Caps the displayed booking slots (<see cref="BookedItems"/>) by the room's
        /// max capacity: overview and planner show 'booked' against the room limit.
        /// </summary>
        /// <remarks>When <paramref name="aRoomCounts"/> holds a value for this item (one grouped
        /// query per collection), it is used instead of the per-row count query.</remarks>
        public void ApplyRoomCapacity(IReadOnlyDictionary<int, int> aRoomCounts = null)
        {
            // Nothing changes without a known room that has a maximum capacity.
            if (RoomId <= 0 || !ConnectedUser.Rooms.Contains(RoomId) || Room.MaxCapacity == null)
                return;
            int lCount;
            // A grouped count from `RoomCountsFor` saves one query per row. When the item is
            // missing from it, or no dictionary is given, the single count query is used.
            if (aRoomCounts != null && aRoomCounts.TryGetValue(Id, out int lGroupedCount))
                lCount = lGroupedCount;
            else
                lCount = CountCurrentReservationsRoomId;
            var lFreeInRoom = Room.MaxCapacity.Value - lCount;
            // An item with no bookings in a full room shows no places at all, so `MaxReservations`
            // is set to 0 for display.
            if (BookedItems == 0 && lFreeInRoom <= 0)
            {
                MaxReservations = 0;
                return;
            }
            // Example: max 10, booked 4, so `FreePlaces` is 6. Room capacity 8 with 5 already in
            // the room leaves 3, which is below 6, so `BookedItems` becomes 10 − 3 = 7. When the
            // room is overfull the free count is clamped to 0, so the item shows as full.
            if (lFreeInRoom < FreePlaces)
                BookedItems = MaxReservations - Math.Max(0, lFreeInRoom);
        }

        /// <summary>
        /// Current reservation count in the room for every item that has a room with max capacity,
        /// keyed by cal_id. One grouped query, replacing the per-row count done by
        /// <see cref="CountCurrentReservationsRoomId"/>.
        /// </summary>
        public static Dictionary<int, int> RoomCountsFor(ConnectedUser aConnectedUser, IEnumerable<CalendarItem> aItems)
        {
            // Only items with a room known to the user and a room maximum capacity are counted;
            // the others are absent from the result.
            Dictionary<int, int> lResult = new Dictionary<int, int>();
            List<CalendarItem> lItems = (aItems ?? Enumerable.Empty<CalendarItem>())
                .Where(x => x.RoomId > 0 && aConnectedUser.Rooms.Contains(x.RoomId) && x.Room.MaxCapacity != null)
                .ToList();
            if (lItems.Count == 0)
                return lResult;
            List<DataLayer.RoomBookingSpan> lBookings;
            // One query fetches all bookings of the involved rooms between the earliest start and
            // the latest stop of the items.
            using (SqlConnection lConn = aConnectedUser.GetConnection())
                lBookings = DLMemberReservations.RoomBookingsBetween(lConn,
                    lItems.Select(x => x.RoomId), lItems.Min(x => x.StartTime), lItems.Max(x => x.StopTime));
            // Bookings without a start or a stop are ignored. The rest are grouped per room for
            // the overlap scan.
            Dictionary<int, List<DataLayer.RoomBookingSpan>> lBookingsByRoom = lBookings
                .Where(b => b.StartDate.HasValue && b.StopDate.HasValue)
                .GroupBy(b => b.RoomId)
                .ToDictionary(g => g.Key, g => g.ToList());
            foreach (CalendarItem lItem in lItems)
            {
                // An item appearing twice is counted once.
                if (lResult.ContainsKey(lItem.Id))
                    continue;
                DateTime lStart = lItem.StartTime;
                DateTime lStop = lItem.StopTime;
                int lAmount = 0;
                if (lBookingsByRoom.TryGetValue(lItem.RoomId, out List<DataLayer.RoomBookingSpan> lRoomBookings))
                {
                    // A booking overlaps the slot when it starts inside it, ends inside it, or
                    // spans it completely.
                    List<DataLayer.RoomBookingSpan> lOverlapping = lRoomBookings
                        .Where(c => (c.StartDate >= lStart && c.StartDate < lStop) ||
                                    (c.StopDate > lStart && c.StopDate <= lStop) ||
                                    (c.StartDate < lStart && c.StopDate > lStop))
                        .ToList();
                    if (lOverlapping.Count > 0)
                    {
                        // Peak overlapping amount anywhere inside the slot.
                        foreach (DateTime lPoint in new[] { lStart }.Concat(lOverlapping.Select(b => b.StartDate.Value)).Concat(lOverlapping.Select(b => b.StopDate.Value))
                                                                   .Where(p => p >= lStart && p < lStop).Distinct())
                            lAmount = Math.Max(lAmount, lOverlapping
                                .Where(b => b.StartDate <= lPoint && b.StopDate > lPoint)
                                .Sum(b => b.Quantity ?? 0));
                    }
                }
                lResult[lItem.Id] = lAmount;
            }
            return lResult;
        }

        public bool HasReservationsSameTimeOtherItem
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Refused only in `Max1ItemMode` when `HasReservationsSameTimeOtherItem` reports another
        /// booking at the same time; all other modes can be booked.
        /// </summary>
        public bool CanBeBooked
        {
            get
            {
                if (CalendarGroup.ReservationMode == ReservationMode.Max1ItemMode && HasReservationsSameTimeOtherItem)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Counts the waiting list in the database on each read, independently of the cached
        /// `WaitingList`.
        /// </summary>
        public int CountWaitList
        {
            get
            {
                using (STMEMBERSETWAITTableAdapter lWaitList = TableAdapters.MemberSetWaitTableAdapter)
                    return lWaitList.CountByCalId(Id);
            }
        }

        public Reservations Reservations
        {
            // Loaded for this `Id` on first access and reused afterwards. Loops in
            // `CancelReservations`, `Repeat` and `ReplaceSuperlinks` all share this one list.
            get {
                if (mReservations == null) {
                    mReservations = new Reservations(ConnectedUser, Id);
                }
                return mReservations;
            }
            set { mReservations = value; }
        }

        public WaitingList WaitingList {
            // Same lazy caching as `Reservations`. Waiting-list processing reads it several times
            // within one run.
            get {
                if (mWaitingList == null) {
                    mWaitingList = new WaitingList(ConnectedUser, Id);
                }
                return mWaitingList;
            }
            set { mWaitingList = value; }
        }

        public STMEMBERSETDataTable GetReservations()
        {
            // Returns the data table of the cached reservations object, so it reflects the state
            // at its first load.
            return Reservations.GetData();
        }

        public STMEMBERSETWAITDataTable GetWaitingList()
        {
            return WaitingList.GetData();
        }

        public STCALENDARHISTORYDataTable GetHistory()
        {
            // Reads the history table for this item on each call.
            using (STCALENDARHISTORYTableAdapter lTableAdapter = TableAdapters.CalendarHistoryTableAdapter)
                return lTableAdapter.GetDataBycalid(Id);
        }

        public List<CalendarItemHistory> GetItemHistory
        {
            get
            {
                return new CalendarItemHistories(ConnectedUser, Id).GetHistory;
            }

        }

        /// <summary>
        /// Invoices that still show sale lines of this item's reservations (POS lines of this
        /// item with an invoice number).
        /// </summary>
        public System.Collections.Generic.List<int> InvoicedSaleLineInvoices
        {
            get
            {
                // An unsaved item has no POS lines, so an empty list is returned without querying.
                if (Id <= 0)
                    return new System.Collections.Generic.List<int>();
                // POS lines tied to this item whose invoice id is set and positive, reduced to
                // distinct invoice ids.
                using (var lTableAdapter = TableAdapters.MemberPosTableAdapter)
                    return lTableAdapter.GetDataByCalId(Id).Where(r => !r.Isinvoice_idNull() && r.invoice_id > 0)
                        .Select(r => r.invoice_id).Distinct().ToList();
            }
        }

        /// <summary>
        /// True when sale lines of any reservation of this item were invoiced, so the item
        /// cannot be deleted anymore.
        /// </summary>
        public bool HasInvoicedSaleLines => InvoicedSaleLineInvoices.Count > 0;

        public bool Delete(string aEmployee = "")
        {
            // Defaults the delete source to `Desktop`.
            return Delete(aEmployee, ReservationDeleteSource.Desktop);
        }

        public bool Delete(string aEmployee, ReservationDeleteSource aSource)
        {
            // Items whose sale lines are already invoiced cannot be deleted; `BLException` with
            // `PosLineInvoiced` is raised before anything changes.
            if (HasInvoicedSaleLines)
                throw new BLException(ReturnCodes.PosLineInvoiced);
            // Name, note and old value are truncated to 50 characters each for the employee
            // history row.
            var lCreatedBy = Truncate(aEmployee, 50);
            var lNote = Translate("lblRemove") + " - " + Translate("LBLPLANNER") + " - " + CalendarGroup.Description;
            lNote = Truncate(lNote, 50);
            var lOldValue = $"{Description} - {StartTime:dd/MM/yyyy HH:mm}";
            lOldValue = Truncate(lOldValue, 50);

            using (var lTable = TableAdapters.EmployeeHistoryTableAdapter)
            {
                // The employee history line is written first, so it exists even if a later step
                // throws.
                lTable.Insert(lCreatedBy, lNote, lOldValue, "", Now);

                //Delete reservations and waiting-list items
                DeleteBookingsBeforeRemove(Id, aEmployee, aSource);
                // Reservations and waiting-list places are removed before the calendar row, so no
                // booking points at a missing item.
                using (var lCalendar = TableAdapters.CalendarTableAdapter)
                    lCalendar.DeleteCalId(Id);
                // A per-item level override disappears with the item (deleted, not reassigned).
                try
                {
                    // Override cleanup failures are logged and swallowed, because the item is
                    // already deleted at this point.
                    var lLevelStore = new Levels.LevelStore(ConnectedUser);
                    if (lLevelStore.OverrideFor(Id) != null)
                        lLevelStore.SaveOverride(Id, null, aEmployee);
                }
                catch (Exception lException)
                {
                    InsertLoggingError(lException, "Delete", "");
                }
                try
                {
                    var lLanguageStore = new ClassLanguages.ClassLanguageStore(ConnectedUser);
                    if (lLanguageStore.OverrideFor(Id) != null)
                        lLanguageStore.SaveOverride(Id, null, aEmployee);
                }
                catch (Exception lException)
                {
                    InsertLoggingError(lException, "Delete", "");
                }
                // Returns true whenever no exception escapes; the refusal for invoiced items is a
                // throw, not false.
                return true;
            }
        }

        /// <summary>
        /// Saves the row. An unsaved item is inserted and logged as added. An existing item has
        /// each tracked column compared with its original version, with one history line per
        /// change, before the update. Both class overrides are then saved.
        /// </summary>
        public ReturnModel Update(string aEmployee = "")
        {
            // Fail fast: refuse planning a coach into another overlapping item (the existing
            // item is excluded).
            if (CoachCheckNeeded())
                new CoachDoubleBooking(ConnectedUser).EnsureFree(EmployeeId.Value, StartTime, StopTime, Id);
            using (var lCalendar = TableAdapters.CalendarTableAdapter)
            {
                bool lLogChanged = false;
                int? lOldCoachEmployeeId = null;
                // Insert path for items without an id. `CreatedBy` is filled from the employee
                // only on this path, and no field comparisons apply.
                if (Id == 0)
                {
                    CreatedBy = aEmployee;
                    lCalendar.Update(_row);
                    InsertLogging(aEmployee, Translate("BTNADD"), "", Description, 0);
                }
                else
                {
                    // Comparisons need an original version and are skipped while `mIsNew` is set,
                    // so a row in its first save produces no misleading history.
                    if (!mIsNew && _row.HasVersion(DataRowVersion.Original))
                    {
                        string lOldDescription = Convert.ToString(_row["cal_description", DataRowVersion.Original]);
                        if ((Description ?? "") != (lOldDescription ?? ""))
                            InsertLogging(aEmployee, Translate("lbldescription"), lOldDescription, Description, 0);
                        string lOldSetId = Convert.ToString(_row["plan_set_id", DataRowVersion.Original]) ?? "";
                        // Activity ids are compared trimmed and without regard to case, so
                        // changing only the case does not produce a history line.
                        if (!string.Equals((SetId ?? "").Trim(), lOldSetId.Trim(), StringComparison.OrdinalIgnoreCase))
                            InsertLogging(aEmployee, Translate("lblactivity"), lOldSetId, SetId ?? "", 0);
                        int lOldMaxReservations = Convert.ToInt32(_row["max_items", DataRowVersion.Original]);
                        if (MaxReservations != lOldMaxReservations)
                            InsertLogging(aEmployee, Translate("LBLMAXAMOUNT"), lOldMaxReservations.ToString(), MaxReservations.ToString(), 0);
                        DateTime lOldStart = Convert.ToDateTime(_row["start_date", DataRowVersion.Original]);
                        // Start and end times are logged as dd/MM/yyyy H:mm.
                        if (StartTime != lOldStart)
                            InsertLogging(aEmployee, Translate("LBLSTART"), lOldStart.ToString("dd/MM/yyyy H:mm"), StartTime.ToString("dd/MM/yyyy H:mm"), 0);
                        DateTime lOldStop = Convert.ToDateTime(_row["stop_date", DataRowVersion.Original]);
                        if (StopTime != lOldStop)
                            InsertLogging(aEmployee, Translate("LBLEND"), lOldStop.ToString("dd/MM/yyyy H:mm"), StopTime.ToString("dd/MM/yyyy H:mm"), 0);
                        int lOldRoomId = Convert.ToInt32(_row["room_id", DataRowVersion.Original]);
                        if (RoomId != lOldRoomId)
                        {
                            // Rooms, groups and employees are logged by their descriptions or
                            // names; an id unknown to the caches logs as an empty string.
                            Room lNewRoom = ConnectedUser.Rooms.FindById(RoomId);
                            Room lOldRoom = ConnectedUser.Rooms.FindById(lOldRoomId);
                            string lNewRoomDescription = "";
                            string lOldRoomDescription = "";
                            if (lNewRoom != null)
                                lNewRoomDescription = lNewRoom.Description;
                            if (lOldRoom != null)
                                lOldRoomDescription = lOldRoom.Description;
                            InsertLogging(aEmployee, Translate("lblRoom"), lOldRoomDescription, lNewRoomDescription, 0);
                        }

                        int lOldGroupdId = Convert.ToInt32(_row["cal_group_id", DataRowVersion.Original]);
                        if (CalendarGroupId != lOldGroupdId)
                        {
                            CalendarGroup lNewGroup = ConnectedUser.CalendarGroups.FindById(CalendarGroupId);
                            CalendarGroup lOldGroup = ConnectedUser.CalendarGroups.FindById(lOldGroupdId);
                            var lNewGroupDescription = "";
                            var lOldGroupDescription = "";
                            if (lNewGroup != null)
                                lNewGroupDescription = lNewGroup.Description;
                            if (lOldGroup != null)
                                lOldGroupDescription = lOldGroup.Description;
                            InsertLogging(aEmployee, Translate("BTNCALENDAR"), lOldGroupDescription, lNewGroupDescription, 0);
                        }

                        int lOldEmpId = 0;
                        int lEmpId = 0;
                        if (EmployeeId != null)
                            lEmpId = EmployeeId.Value;

                        // A null original employee counts as 0, the same as a null current
                        // employee, so clearing an employee that was already absent is no change.
                        if (_row["cal_emp_id", DataRowVersion.Original] != DBNull.Value)
                            lOldEmpId = Convert.ToInt32(_row["cal_emp_id", DataRowVersion.Original]);
                        if (lEmpId != lOldEmpId)
                        {
                            Employee lNewEmployee = ConnectedUser.Employees.FindById(lEmpId);
                            Employee lOldEmployee = ConnectedUser.Employees.FindById(lOldEmpId);
                            var lNewEmpName = "";
                            var lOldEmpName = "";
                            if (lNewEmployee != null)
                                lNewEmpName = lNewEmployee.FullName;
                            if (lOldEmployee != null)
                                lOldEmpName = lOldEmployee.FullName;
                            InsertLogging(aEmployee, Translate("lblemployee"), lOldEmpName, lNewEmpName, 0);
                            // Handed to `SaveClassLanguage` so the language override can follow
                            // the new coach. 0 for a formerly empty coach becomes null there.
                            lOldCoachEmployeeId = lOldEmpId;
                        }

                        var lOldPrivate = Convert.ToBoolean(_row["private", DataRowVersion.Original]);
                        if (PrivateItem != lOldPrivate)
                            InsertLogging(aEmployee, Translate("lblprivate"), Convert.ToString(lOldPrivate), Convert.ToString(PrivateItem), 0);

                        // Costs are compared after rounding to two decimals, and a null cost
                        // counts as 0 on both sides, so sub-cent differences are not logged.
                        decimal? lNewCost = 0;
                        decimal? lOldCost = 0;
                        if (HasCost)
                            lNewCost = Cost;
                        if (_row["cost", DataRowVersion.Original] != DBNull.Value)
                            lOldCost = (decimal?)_row["cost", DataRowVersion.Original];

                        if (Math.Round(Cost, 2) != Math.Round(lOldCost.Value, 2))
                            InsertLogging(aEmployee, Translate("lblcost"), Math.Round(lOldCost.Value, 2).ToString(), Math.Round(lNewCost.Value, 2).ToString(), 0);
                    }
                    lCalendar.Update(_row);
                    // History for the overrides is logged only when this was not a first save.
                    // `mIsNew` is then cleared for later saves.
                    lLogChanged = !mIsNew;
                    mIsNew = false;
                }

                // Overrides are saved after the row, because both stores are keyed by the item id.
                SaveClassLevelOverride(aEmployee, lLogChanged);
                SaveClassLanguage(aEmployee, lLogChanged, lOldCoachEmployeeId);
            }
            return new ReturnModel();
        }
        #endregion

        #region Series sessions (manual repetition)

        /// <summary>
        /// Creates a further session of the same repeat series: ties this item into one
        /// (its own id becomes the shared series id, set once) and gives the new session a
        /// link to it. Participant reservations stay with their own session.
        /// </summary>
        public CalendarItem CreateSeriesSession(DateTime aStartDate, DateTime aStopDate, string aEmployee = "")
        {
            // The first extra session ties this item into a series: its own id becomes the series
            // id, and the item is saved at once so the link exists in the database before the new
            // session refers to it.
            if (!SeriesId.HasValue)
            {
                SeriesId = Id;
                Update(aEmployee);
            }
            // The new session copies description, activity, capacity, room, group, colour, series
            // and employee, but not the note or the reservations. It is created as private.
            var lItem = new CalendarItem(ConnectedUser)
            {
                StartTime = aStartDate,
                StopTime = aStopDate,
                Description = Description,
                SetId = SetId,
                MaxReservations = MaxReservations,
                RoomId = RoomId,
                CalendarGroupId = CalendarGroupId,
                ColorId = ColorId,
                PrivateItem = true,
                SeriesId = SeriesId,
                EmployeeId = EmployeeId
            };
            // Cost is copied only when set, so a free item stays without a cost instead of getting
            // a stored 0.
            if (HasCost)
                lItem.Cost = Cost;
            var lLevelOverride = ClassLevelOverride;
            if (lLevelOverride.HasValue)
                lItem.ClassLevelOverride = lLevelOverride; // new session copies the series level
            var lLanguageOverride = ClassLanguageOverride;
            if (lLanguageOverride != null)
                lItem.ClassLanguageOverride = lLanguageOverride; // new session copies the series languages
            // The new session is inserted through `Update`, which also runs its coach check and
            // saves the copied overrides.
            lItem.Update(aEmployee);
            return lItem;
        }

        /// <summary>
        /// The session of a series falling on the given day (the original or one of its
        /// siblings), or null when the series is not planned that day.
        /// </summary>
        public static CalendarItem FindSeriesSessionForDate(ConnectedUser aConnectedUser, int aSeriesId, DateTime aDate)
        {
            // The series id is the id of the series' original item, so loading it by that id gives
            // the original. An unknown id throws from the constructor.
            var lOriginal = new CalendarItem(aConnectedUser, aSeriesId);
            if (lOriginal.StartTime.Date == aDate.Date)
                return lOriginal;
            foreach (CalendarItem lSibling in lOriginal.GetSeriesSiblings())
            {
                // The first session whose start date matches the given day wins; cancelled
                // sessions are not excluded.
                if (lSibling.StartTime.Date == aDate.Date)
                    return lSibling;
            }
            return null;
        }
        #endregion

        #region Extended Procedures

        /// <summary>
        /// Localised weekday in lower case, then the start as dd-MM H:mm. The two-digit year
        /// (dd-MM-yy H:mm) is added when the start falls in another year than today.
        /// </summary>
        public string StartTimeString(string aLanguageId)
        {
            var lDay = "";
            if (StartTime.DayOfWeek == DayOfWeek.Monday)
                lDay = Translate("lblmonday", aLanguageId);
            else if (StartTime.DayOfWeek == DayOfWeek.Tuesday)
                lDay = Translate("lblTuesday", aLanguageId);
            else if (StartTime.DayOfWeek == DayOfWeek.Wednesday)
                lDay = Translate("lblWednesday", aLanguageId);
            else if (StartTime.DayOfWeek == DayOfWeek.Thursday)
                lDay = Translate("lblThursday", aLanguageId);
            else if (StartTime.DayOfWeek == DayOfWeek.Friday)
                lDay = Translate("lblFriday", aLanguageId);
            else if (StartTime.DayOfWeek == DayOfWeek.Saturday)
                lDay = Translate("lblSaturday", aLanguageId);
            else if (StartTime.DayOfWeek == DayOfWeek.Sunday) lDay = Translate("lblSunday", aLanguageId);
            if (StartTime.Year != DateTime.Today.Year) {
                lDay = lDay.ToLower() + " " + StartTime.ToString("dd-MM-yy H:mm");
            }
            else {
                lDay = lDay.ToLower() + " " + StartTime.ToString("dd-MM H:mm");
            }
            return lDay;
        }

        /// <summary>
        /// True when the group shifts its waiting list automatically and the start is still more
        /// than the group's shift window in minutes away. Example: window 120 and start in 3 hours
        /// gives true.
        /// </summary>
        public bool IsAutomaticWaitListNow {
            get {
                if (!CalendarGroup.AutoShiftWaitingList) return false;
                return StartTime.Subtract(Now).TotalMinutes > CalendarGroup.MinutesShiftWaitlist;
            }
        }

        /// <summary>
        /// Moves waiting members into free places and notifies others, in three phases. `flag`
        /// returns −2 when the item has started, −1 when it has ended, and otherwise the number of
        /// people moved. The returned text joins the messages with " #BREAK# ".
        /// </summary>
        public string CheckWaitingListAndUpdateItems(out int flag) {
            // Started means the start is past but the stop is not; the ended check below then
            // applies only after the stop.
            if (StartTime.Subtract(Now).TotalMinutes < 0.0 && StopTime.Subtract(Now).TotalMinutes >= 0.0) {
                flag = -2;
                return "Activity has already started.";
            }
            if (StopTime.Subtract(Now).TotalMinutes < 0.0) {
                flag = -1;
                return "Activity has ended.";
            }
            var lCheckWaitToLateMessage = "";
            var lCounter = 0;
            try {
                var lWaitingListCount = WaitingList.Count;
                // Days from today until the start day, plus 7, passed to the push messages below.
                var lActDueIn = StartTime.Date.Subtract(DateTime.Today).Days + 7;
                var lNotIsAutomaticWaitList = !IsAutomaticWaitListNow;
                // Semicolon-separated tags are read with owner 0. An activity whose set id
                // contains any tag, ignoring case, is treated as not automatic, so automatic
                // shifting is switched off for it.
                var lNoAutomaticFilter = GetParameterValue("waitlist_disable_automatic_list_filter", 0);
                if (HasActivity && !string.IsNullOrEmpty(lNoAutomaticFilter))
                {
                    var lTags = lNoAutomaticFilter.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var lTag in lTags)
                    {
                        if (Activity.SetId.ToLower().Contains(lTag.ToLower()))
                        {
                            lNotIsAutomaticWaitList = true;
                            break;
                        }
                    }
                }
                // Phase 1 (automatic shift): runs when people are waiting, the group shifts
                // automatically, the start is outside the shift window, and no tag matched.
                if (lWaitingListCount > 0 && CalendarGroup.AutoShiftWaitingList && !lNotIsAutomaticWaitList) {
                    foreach (WaitingListItem lWaitingListItem in WaitingList) {
                        if (lWaitingListItem.IsDeleted) continue;
                        // Lead entries move through `ShiftLeadFromWaitingList`; they stop as soon
                        // as the item is full.
                        if (lWaitingListItem.IsLead) {
                            if (CountCurrentReservations >= MaxReservations) break;
                            if (ShiftLeadFromWaitingList(lWaitingListItem, ref lCheckWaitToLateMessage))
                                lCounter++;
                        }
                        else {
                            using (Member lMember = new Member(ConnectedUser, lWaitingListItem.MemberId, true, 0))
                            {
                                // Members the club cannot reach by mobile, mail or app are
                                // skipped, as are blocked members and members blocked from
                                // reserving.
                                if(!(lMember.HasValidMobileNbr || lMember.HasValidEmail || lMember.AppOSInfo.Length > 0))
                                    continue;
                                if (lMember.Blocked || lMember.IsReservationBlocked) continue;
                                if (CountCurrentReservations >= MaxReservations) break;
                                MemberReservations listing = new MemberReservations(ConnectedUser, lWaitingListItem.MemberId, default(DateTime));
                                listing.Member.FilterByCalendarItem(this);
                                // The reservation is booked for one place, with the waiting-list
                                // label as the log text.
                                ReturnModel returnModel = listing.Add(Id, 1, LogType.Manual, Translate("lblWaitList"), false, null, false, "", null, false, false, "", null, false, false, true, false, "", false, null, false, null, null, false, false, false, false);
                                string title = lMember.Translate("lblWaitList") + " " + Description;
                                if (returnModel.ReturnCode == ReturnCodes.Success) {
                                    Reservation reservation = (Reservation)returnModel.BusinessObjectCreated;
                                    // The waiting place is deleted only after a successful
                                    // booking, so members whose booking failed stay on the list.
                                    new ReservationDeletion(ConnectedUser).DeleteWaitListPlace(lWaitingListItem.Id, Translate("lblWaitList"), ReservationDeleteSource.Automatic, true, true);
                                    lCounter++;
                                    string message;
                                    // Members whose new reservation still needs payment get the
                                    // unpaid variant of the message.
                                    if (reservation.NeedsToBePaid) message = Translate("msgActivityMovedFromWaitinglistUnpaid", lMember.LanguageId, Description, StartTimeString(lMember.LanguageId), "", "");
                                    else message = Translate("msgActivityMovedFromWaitinglist", lMember.LanguageId, Description, StartTimeString(lMember.LanguageId), "", "");
                                    if (ConnectedUser.HasSMSProvider && lMember.HasValidMobileNbr && GetParameterValue("waitinglist_send_sms", CalendarGroup.OwnerId) != "0")
                                        lMember.SendSMS(message);
                                    if (lMember.HasValidEmail && !lMember.SkipWaitingListEmail) {
                                        int templateId = 0;
                                        // The unpaid template is tried first, then the general
                                        // automatic template, then a plain mail built from the
                                        // message.
                                        if (reservation.NeedsToBePaid) templateId = ConnectedUser.EmailTemplates.GetTemplateId("waitlist_auto_unpaid_mail_id", lMember.LanguageId, false, CalendarGroup.OwnerId);
                                        if (templateId == 0) templateId = ConnectedUser.EmailTemplates.GetTemplateId("waitlist_auto_mail_id", lMember.LanguageId, false, CalendarGroup.OwnerId);
                                        if (templateId > 0 && ConnectedUser.EmailTemplates.Contains(templateId)) {
                                            Template lTemplate = ConnectedUser.EmailTemplates.FindById(templateId);
                                            string lMessage = lTemplate.GetMessageForLanguage(lMember.LanguageId);
                                            string lSubject = lTemplate.GetSubjectForLanguage(lMember.LanguageId);
                                            lMessage = ReplaceSuperlinks(lMessage);
                                            lSubject = ReplaceSuperlinks(lSubject);
                                            lMember.SendEmail(lSubject, lMessage, "", null, "", null, 0, true, "", templateId, true, "", null, null, Id);
                                        }
                                        else {
                                            lMember.SendEmail(title, message, "", null, "", null, 0, true, "", null, true, "", null, null, Id);
                                        }
                                    }
                                    // Each successful move adds its message to the returned text.
                                    lCheckWaitToLateMessage += (lCheckWaitToLateMessage.Length > 0 ? " #BREAK# " : "") + message;
                                    string titlePushBet = lMember.Translate("lblWaitList") + " " + Description;
                                    var pushData = JsonConvert.SerializeObject(new { CalendarGroupId, Id, StartTime, lMember.MemberId, lMember.OwnerId });
                                    lMember.SendPushMessage(message, titlePushBet, lActDueIn, Notifications.NotificationType.ConfirmReservation, null, pushData);
                                }
                                else {
                                    var lErrMessage = returnModel.Message;
                                    // A failed booking is logged in the item history with the
                                    // member id.
                                    InsertLogging(Translate("lblWaitList"), Translate("lblWaitList"), Translate("lblAutomaticWaitingList"), lErrMessage, lWaitingListItem.MemberId);
                                    lErrMessage = lMember.Translate("msgCannotShiftWaitlist", Description, StartTimeString(lMember.LanguageId), "") + ": " + lErrMessage;
                                    //CheckNotify
                                    using (SqlConnection lConn = ConnectedUser.GetConnection()) {
                                        // The push is sent only when no notification with the same
                                        // content exists for that member, so the same failure is
                                        // not pushed on every run.
                                        if (DLNotifications.CountMessageContent(lConn, lWaitingListItem.MemberId, lErrMessage) == 0) {
                                            lCheckWaitToLateMessage += (lCheckWaitToLateMessage.Length > 0 ? " #BREAK# " : "") + lErrMessage;
                                            var pushData = JsonConvert.SerializeObject(new { CalendarGroupId, Id, StartTime, lMember.MemberId, lMember.OwnerId });
                                            lMember.SendPushMessage(lErrMessage, title, lActDueIn, Notifications.NotificationType.CanNotShiftWaitlist, null, pushData);
                                        }
                                    }
                                }
                                // Stops once the item is full again after this member's booking.
                                if (CountCurrentReservations >= MaxReservations) break;
                            }
                        }
                    }
                    UpdateLastModified();
                }

                // With `waitlist_disable_tolate_msg` set to "1", groups that shift automatically
                // skip phases 2 and 3 entirely; only groups without automatic shifting still run
                // them.
                if (GetParameterValue("waitlist_disable_tolate_msg", 0) == "1")
                    lNotIsAutomaticWaitList = false;

                // Phase 2 (manual groups, or automatic groups outside their window): only lead
                // entries are moved.
                if (lWaitingListCount > 0 && (CalendarGroup.AutoShiftWaitingList == false || lNotIsAutomaticWaitList)) {
                    foreach (WaitingListItem lWaitingListItem in WaitingList) {
                        if (lWaitingListItem.IsDeleted) continue;
                        // The loop stops at the first non-lead entry, so only leads at the head of
                        // the list are moved.
                        if (lWaitingListItem.IsLead == false) break;
                        if (CountCurrentReservations >= MaxReservations) break;
                        if (ShiftLeadFromWaitingList(lWaitingListItem, ref lCheckWaitToLateMessage))
                            lCounter++;
                    }
                }
                if (lWaitingListCount > 0)
                {
                    // Because `&&` binds tighter than `||`, phase 3 runs either for groups that
                    // notify waiting members without shifting automatically, or whenever the item
                    // is not in automatic mode.
                    if (CalendarGroup.WaitingListMember && CalendarGroup.AutoShiftWaitingList == false || lNotIsAutomaticWaitList) {
                        using (STSENTITEMSTableAdapter lTableAdapter = TableAdapters.SentItemsTableAdapter) {
                            foreach (WaitingListItem lWaitingListItem in WaitingList) {
                                if (lWaitingListItem.IsDeleted || lWaitingListItem.IsLead) continue;
                                using (Member lMember = new Member(ConnectedUser, lWaitingListItem.MemberId, true, 0)) {
                                    if(!(lMember.HasValidMobileNbr || lMember.HasValidEmail || lMember.AppOSInfo.Length > 0))
                                        continue;
                                    if (lMember.Blocked || lMember.IsReservationBlocked) continue;
                                    if (CountCurrentReservations >= MaxReservations) break;
                                    var lMessage = lMember.Translate("msgWaitinglistPlaceFree", Description, StartTimeString(lMember.LanguageId), "");
                                    int? lSendItemCount = 0;
                                    try {
                                        // Counts identical messages sent to this member within the
                                        // last hour. A failing count leaves 0, so the message is
                                        // sent.
                                        lSendItemCount = lTableAdapter.CountMessagesSince(Now.AddHours(-1), lMessage, lMember.MemberId);
                                    }
                                    catch {
                                    }
                                    string title = lMember.Translate("lblWaitList") + " " + Description;
                                    if (!lSendItemCount.HasValue || lSendItemCount.Value <= 0) {
                                        // SMS wins when a provider exists, the member has a valid
                                        // mobile number, and neither SMS parameter is "0";
                                        // otherwise a mail may be sent.
                                        if (ConnectedUser.HasSMSProvider && lMember.HasValidMobileNbr &&
                                                    GetParameterValue("waitinglist_send_sms", CalendarGroup.OwnerId) != "0" &&
                                                    GetParameterValue("waitinglist_not_auto_send_sms", CalendarGroup.OwnerId) != "0")
                                            lMember.SendSMS(lMessage);
                                        else if (lMember.HasValidEmail && !lMember.SkipWaitingListEmail) {
                                            int templateId = ConnectedUser.EmailTemplates.GetTemplateId("waitlist_not_auto_mail_id", lMember.LanguageId, false, CalendarGroup.OwnerId);
                                            if (templateId > 0 && ConnectedUser.EmailTemplates.Contains(templateId)) {
                                                Template lTemplate = ConnectedUser.EmailTemplates.FindById(templateId);
                                                string lMessageText = lTemplate.GetMessageForLanguage(lMember.LanguageId);
                                                string lSubject = lTemplate.GetSubjectForLanguage(lMember.LanguageId);
                                                lMessageText = ReplaceSuperlinks(lMessageText);
                                                lSubject = ReplaceSuperlinks(lSubject);
                                                // Mail is skipped when an identical place-free mail
                                                // for this member and item was queued in the last
                                                // two hours.
                                                if (!WaitlistPlaceFreeMailQueued(lMember.MemberId, templateId, lSubject))
                                                    lMember.SendEmail(lSubject, lMessageText, "", null, "", null, 0, true, "", templateId, true, "", null, null, Id);
                                            }
                                            else {
                                                if (!WaitlistPlaceFreeMailQueued(lMember.MemberId, null, title))
                                                    lMember.SendEmail(title, lMessage, "", null, "", null, 0, true, "", null, true, "", null, null, Id);
                                            }
                                        }
                                    }
                                    using (SqlConnection lConn = ConnectedUser.GetConnection()) {
                                        // The push has its own one-hour check against
                                        // notifications and runs even when the SMS or mail above
                                        // was skipped.
                                        lSendItemCount = DLNotifications.CountMessageSince(lConn, Now.AddHours(-1), lMessage, lMember.MemberId);
                                        if (lSendItemCount.Value == 0) {
                                            lCheckWaitToLateMessage += (lCheckWaitToLateMessage.Length > 0 ? " #BREAK# " : "") + lMessage;
                                            var pushData = JsonConvert.SerializeObject(new { CalendarGroupId, Id, StartTime, lMember.MemberId, lMember.OwnerId });
                                            lMember.SendPushMessage(lMessage, title, lActDueIn, Notifications.NotificationType.WaitlistPlaceFree, null, pushData);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if(lWaitingListCount > 0)
                    ConnectedUser.RefreshMyTorveNo("OUTBOX");
                flag = lCounter;
                return lCheckWaitToLateMessage;
            }
            catch (Exception exception) {
                // Errors are logged twice, once with the exception and once with item details.
                // `flag` and the text then hold whatever was done before the failure.
                InsertLoggingError(exception, "CheckWaitingListAndUpdateItems", "");
                InsertLoggingError($"cal_id = {Id} | Description: {Description} | Group: {CalendarGroup.Description}", "CheckWaitingListAndUpdateItems");
            }
            flag = lCounter;
            return lCheckWaitToLateMessage;
        }

        /// <summary>
        /// Whether a place-free e-mail for this member and message was already queued in the last
        /// two hours, so repeated waiting-list checks do not send it once per run.
        /// </summary>
        private bool WaitlistPlaceFreeMailQueued(int aMemberId, int? aTemplateId, string aSubject)
        {
            // Counts mails for this member and item, matching the template id and subject, queued
            // in the last two hours.
            try
            {
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                    return DLSentItems.CountLessonMailSince(lConn, Now.AddHours(-2), aMemberId, Id, aTemplateId, aSubject) > 0;
            }
            catch (Exception exception)
            {
                InsertLoggingError(exception, "WaitlistPlaceFreeMailQueued", "");
                // A failing check logs and reports "not queued", so the mail is sent rather than
                // suppressed.
                return false;
            }
        }

        private bool ShiftLeadFromWaitingList(WaitingListItem aItem, ref string aMessages)
        {
            // Moves the lead into a reservation. On success its message is appended to the shared
            // text with the " #BREAK# " separator.
            var lReturnModel = aItem.MoveLeadToReservation(Translate("lblWaitList"), false);
            if (lReturnModel.ReturnCode == ReturnCodes.Success) {
                aMessages += (aMessages.Length > 0 ? " #BREAK# " : "") + lReturnModel.Message;
                return true;
            }
            // A failed move is logged in the item history with the lead's name and reason, under
            // member id 0.
            InsertLogging(Translate("lblWaitList"), Translate("lblWaitList"), Translate("lblAutomaticWaitingList"), aItem.FullName + ": " + lReturnModel.Message, 0);
            return false;
        }

        /// <summary>
        /// Runs the full waiting-list check and returns only the flag, dropping the message text.
        /// </summary>
        public int CheckWaitingListAndUpdateItems()
        {
            int flag;
            CheckWaitingListAndUpdateItems(out flag);
            return flag;
        }

        /// <summary>
        /// Finds the same weekday in the same week of the month, `aMonths` months later. The week
        /// index is (day − 1) / 7. Example: start on the 10th, a Wednesday, gives week 1. If the
        /// target month begins on a Thursday, the offset is (3 − 4 + 7) % 7 = 6, so day 7 + 7 = the
        /// 14th.
        /// </summary>
        public static DateTime SameWeekdayOfMonth(DateTime aStart, int aMonths)
        {
            int lWeek = (aStart.Day - 1) / 7;
            DateTime lMonth = new DateTime(aStart.Year, aStart.Month, 1).AddMonths(aMonths);
            DateTime lDate = lMonth.AddDays(((int)aStart.DayOfWeek - (int)lMonth.DayOfWeek + 7) % 7 + lWeek * 7);
            // A week that does not exist in the target month spills into the next month and gives
            // `DateTime.MinValue`. Example: a start on the 29th gives week 4, which overruns a
            // month whose fifth such weekday does not exist. Otherwise the start's time of day is
            // added.
            return lDate.Month != lMonth.Month ? DateTime.MinValue : lDate.Add(aStart.TimeOfDay);
        }

        /// <summary>
        /// Creates copies of this item for each repeat moment up to `aEndDate` and optionally
        /// copies its active reservations onto them. It skips dates in closed periods and dates
        /// where the coach is already planned, and returns a summary. The employee needs planner
        /// update rights, plus reservation rights when reservations are included.
        /// </summary>
        public ReturnModel Repeat(string aType, DateTime aEndDate, bool aIncludeReservations, Employee aEmployee, int aMaxQuantity = 0, Action<int> progress = null, System.Threading.CancellationToken token = default, RepeatReservationReport aReport = null)
        {
            if (!aEmployee.AllowPlannerUpdate)
                return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
            if (!aEmployee.AllowPlannerReservation & aIncludeReservations)
                return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);

            string lSetId = SetId;
            var lDescription = Description;
            // RECUR repeats within the same day back to back; every other type repeats across
            // days.
            bool lRecur = aType == "RECUR";

            int lCounterHeader = 0;
            int lCounterItems = 0;
            string lNewText = string.Empty;
            int lMaxItems = 10000;  //max number of cal_items per repeat call
            var lIdsCreated = new System.Collections.Generic.List<int>();
            // Reservations are copied only when requested and at least one reservation on the
            // source is not cancelled.
            var lIncludeReservations = aIncludeReservations && Reservations.Cast<Reservation>().Any(r => !r.Cancelled);
            using (STCALENDARTableAdapter lCalendar = TableAdapters.CalendarTableAdapter)
            {
                if (aMaxQuantity > 0)
                    lMaxItems = aMaxQuantity;
                // Closed periods are loaded once for the whole range and used both for the coach
                // pre-check and for skipping dates.
                var lClosedPeriods = RepeatClosedPeriods(aType, aEndDate);
                int lSkippedHolidays = 0;
                // The coach is checked as a formation (this pending repeat against the live
                // roster, and overlaps inside the repeat) before anything is created.
                var lCoachRequests = RepeatCoachPlans(aType, aEndDate, lMaxItems, lClosedPeriods);
                // `SeriesCheck` returns the start times of pending dates that clash with the
                // roster or with each other; an empty set means no clash.
                var lCoachConflicts = lCoachRequests.Count > 0
                    ? new CoachDoubleBooking(ConnectedUser).SeriesCheck(lCoachRequests)
                    : new System.Collections.Generic.HashSet<DateTime>();
                int lSkippedCoach = 0;
                int lDatesChecked = 0;
                foreach ((DateTime lStartDate, DateTime lStopDate) in RepeatMoments(aType, aEndDate))
                {
                    if (token.IsCancellationRequested)
                    {
                        lNewText += $"Operation cancelled.";
                        break;
                    }
                    if (lCounterHeader >= lMaxItems) break;
                    // A date in a closed period is skipped and counted, without using up one of
                    // the `lMaxItems` slots.
                    if (IsInClosedPeriod(lClosedPeriods, lStartDate, lStopDate))
                    {
                        lSkippedHolidays++;
                        continue;
                    }
                    if (lCoachConflicts.Count > 0)
                    {
                        // The coach requests were built from the same non-closed moments, capped
                        // at `lMaxItems`. Coach-skipped dates do not use up a slot, so without
                        // this stop the loop could create dates past the checked ones.
                        if (lDatesChecked >= lCoachRequests.Count)
                            break;
                        lDatesChecked++;
                        if (lCoachConflicts.Contains(lStartDate))
                        {
                            lSkippedCoach++;
                            continue;
                        }
                    }
                    progress?.Invoke(lCounterHeader);
                    lCounterHeader++;
                    // Inserts the copy and gets its new id. RECUR copies get an empty note while
                    // other repeats copy the note. The series id is copied, so copies join this
                    // item's series when it has one.
                    int lCalId = Convert.ToInt32(lCalendar.InsertCalendarReturnId(lStartDate, lStopDate, lDescription, lRecur ? string.Empty : Note, lSetId, MaxReservations, false, CalendarGroupId, EmployeeId, ColorId, RoomId, null, Cost, aEmployee.FullName, 0, PrivateItem, PrivateUntil, SeriesId));
                    lIdsCreated.Add(lCalId);
                    // Each date books every active reservation of the source item again for the
                    // same member, one place each.
                    if (lIncludeReservations)
                    {
                        int lCreated = 0;
                        var lIssues = new System.Collections.Generic.List<RepeatReservationIssue>();
                        CalendarItem lCreatedItem = null;  // loaded once per date, only when a report collects conflicts
                        foreach (Reservation itm in Reservations)
                        {
                            if (!itm.Cancelled)
                            {
                                using (Member lMember = new Member(ConnectedUser, itm.MemberId, true, 0))
                                {
                                    RepeatReservationProblem? lProblem = null;
                                    if (aReport != null)
                                    {
                                        if (lCreatedItem == null)
                                            lCreatedItem = new CalendarItem(ConnectedUser, lCalId);
                                        // When a report is requested, the problem for this member
                                        // on the new item is determined before booking, so it can
                                        // be recorded for reservations that do succeed.
                                        lProblem = RepeatReservationCheck.Problem(lMember, lCreatedItem);
                                    }
                                    var lReservation = lMember.Reservations.Add(lCalId, 1, LogType.Manual, aEmployee.FullName, false, null, false, "", null, false, false, "", null, false, false, true, false, "", false, null, false, null);
                                    if (lReservation.ReturnCode == ReturnCodes.Success)
                                    {
                                        lCounterItems++;
                                        lCreated++;
                                        if (lProblem != null)
                                            lIssues.Add(new RepeatReservationIssue { ReservationId = lReservation.IdCreated, CalendarItemId = lCalId, Description = lDescription, Start = lStartDate, MemberId = lMember.MemberId, MemberName = lMember.FullName, Problem = lProblem.Value });
                                    }
                                    lNewText += lRecur
                                        ? $"{lStopDate:HH:mm}. {lMember.FullName}: {lReservation.Message}{Environment.NewLine}"
                                        : $"{lStartDate:dd/MM/yyyy}. {lMember.FullName}: {lReservation.Message}" + Environment.NewLine;
                                }
                            }
                        }
                        // A date on which nobody could be booked is deleted again. The header
                        // counter drops, so the date neither uses up `lMaxItems` nor appears in
                        // the created count.
                        if (lCreated == 0)
                        {
                            // Nobody could be booked: drop the empty date rather than leaving an
                            // item nobody can attend.
                            lCalendar.DeleteCalId(lCalId);
                            lCounterHeader--;
                        }
                        else if (lIssues.Count > 0)
                        {
                            aReport.Issues.AddRange(lIssues);
                            // When every booking created on this date has a problem, the date is
                            // listed as one that becomes empty if those bookings are undone.
                            if (lIssues.Count == lCreated)
                                aReport.EmptyAfterUndo.Add(lCalId);
                        }
                    }
                }
                // Overrides and languages copy only after every activity exists.
                try
                {
                    // Level overrides are copied to all created ids after the loop. A failure is
                    // logged and does not undo the repeat.
                    if (lIdsCreated.Count > 0)
                        new Levels.LevelStore(ConnectedUser).CopyOverride(Id, lIdsCreated, aEmployee.FullName);
                }
                catch (Exception lException)
                {
                    InsertLoggingError(lException, "Repeat", "");
                }
                // The language override copy is not wrapped, so an exception from it reaches the
                // caller after the dates are created.
                if (lIdsCreated.Count > 0)
                    new ClassLanguages.ClassLanguageStore(ConnectedUser).CopyOverride(Id, lIdsCreated, aEmployee.FullName);
                if (aIncludeReservations)
                    lNewText += Translate("msgResAdded", ConnectedUser.CultureId, lCounterItems.ToString(), Description, "", "");

                // The count of created dates heads the summary. Reservation lines, holiday skips
                // and coach skips follow.
                lNewText = Translate("msgadded", ConnectedUser.CultureId, $"{lCounterHeader} x {Description}", "", "", "") + Environment.NewLine + lNewText;
                if (lSkippedHolidays > 0)
                    lNewText += Environment.NewLine + Translate("lblSkippedCount", ConnectedUser.CultureId, lSkippedHolidays.ToString(), "", "", "")
                        + " (" + Translate("lblholidays") + ")";
                if (lSkippedCoach > 0)
                    lNewText += Environment.NewLine + Translate("lblSkippedCount", ConnectedUser.CultureId, lSkippedCoach.ToString(), "", "", "")
                        + " (" + CoachSkippedText() + ")";
                return new ReturnModel(lNewText.Trim(), ReturnCodes.Success);
            }
        }

        /// <summary>
        /// How many dates a repeat would create and which of them double-book the
        /// selected coach, for the repeat dialog's warning before creating anything.
        /// </summary>
        public (int Count, List<(CoachPlan Plan, CoachClash Clash)> Clashes) RepeatCoachClashes(string aType, DateTime aEndDate, int aMaxQuantity = 0)
        {
            // Uses the same closed periods and the same 10000 cap as `Repeat` when no maximum is
            // given, so the warning covers exactly the dates `Repeat` would try.
            var lClosedPeriods = RepeatClosedPeriods(aType, aEndDate);
            var lRequests = RepeatCoachPlans(aType, aEndDate, aMaxQuantity > 0 ? aMaxQuantity : 10000, lClosedPeriods);
            // Without a coach, or without any date, the count is 0 and the clash list is empty.
            if (lRequests.Count == 0)
                return (0, new System.Collections.Generic.List<(CoachPlan, CoachClash)>());
            return (lRequests.Count, new CoachDoubleBooking(ConnectedUser).Clashes(lRequests));
        }

        /// <summary>
        /// RECUR stays on the start day, so only that day's closed periods are loaded.
        /// </summary>
        System.Collections.Generic.List<ClubClosedPeriod> RepeatClosedPeriods(string aType, DateTime aEndDate)
            => ConnectedUser.Days.GetClosedPeriods(CalendarGroup.OwnerId, StartTime.Date, aType == "RECUR" ? StartTime.Date : aEndDate.Date);

        /// <summary>
        /// One coach plan per repeat moment outside closed periods, capped at `aMax`, with id 0
        /// because the items do not exist yet. It is empty when the item has no employee.
        /// </summary>
        System.Collections.Generic.List<CoachPlan> RepeatCoachPlans(string aType, DateTime aEndDate, int aMax, System.Collections.Generic.List<ClubClosedPeriod> aClosedPeriods)
        {
            if (!HasEmployee)
                return new System.Collections.Generic.List<CoachPlan>();
            string lDescription = Description;
            return RepeatMoments(aType, aEndDate)
                .Where(m => !IsInClosedPeriod(aClosedPeriods, m.Start, m.Stop))
                .Take(aMax)
                .Select(m => new CoachPlan(EmployeeId.Value, m.Start, m.Stop, 0, lDescription))
                .ToList();
        }

        string CoachSkippedText()
        {
            string lText = Translate("lblNsetCoachAlreadyPlanned", ConnectedUser.CultureId);
            // Uses a built-in fallback when the translation is blank or comes back as its own key.
            return string.IsNullOrWhiteSpace(lText) || string.Equals(lText, "lblNsetCoachAlreadyPlanned", StringComparison.OrdinalIgnoreCase)
                ? "coach al ingepland"
                : lText;
        }

        /// <summary>
        /// Every planned start/stop for a repeat of the given type up to aEndDate, in the order
        /// the planner creates them: for RECUR lazily (the until-minute bound makes its count
        /// unknown up front), for the calendar repeats a plain loop. Shared by Repeat and the
        /// coach conflict counting, so the two cannot drift apart.
        /// </summary>
        IEnumerable<(DateTime Start, DateTime Stop)> RepeatMoments(string aType, DateTime aEndDate)
        {
            // Every repeat copies the original's duration.
            TimeSpan lDuration = StopTime.Subtract(StartTime);
            // RECUR chains slots back to back from the stop time until the end date's clock time
            // on the start day. Example: 9:00–10:00 with until 12:00 yields 10–11, 11–12 and
            // 12–13, since a slot may start exactly at the until time.
            if (aType == "RECUR")
            {
                // A zero or negative duration would never advance, so nothing is produced.
                if (StopTime <= StartTime)
                    yield break;
                DateTime lUntil = StartTime.Date.AddHours(aEndDate.Hour).AddMinutes(aEndDate.Minute);
                DateTime lDate = StopTime;
                while (lDate <= lUntil)
                {
                    yield return (lDate, lDate.Add(lDuration));
                    lDate = lDate.Add(lDuration);
                }
                yield break;
            }
            // Dates are yielded while the start is at or before midnight after the end date, so
            // starts on the end day itself still count. The original item is never yielded, only
            // the dates after it.
            DateTime lLast = aEndDate.Date.AddDays(1);
            DateTime lStart = StartTime, lStop = StopTime;
            int lMonths = 0;
            while (lStart <= lLast)
            {
                if (aType == "DAY")
                {
                    lStart = lStart.AddDays(1);
                    lStop = lStop.AddDays(1);
                }
                else if (aType == "WEEKDAY")
                {
                    lStart = lStart.AddDays(1);
                    lStop = lStop.AddDays(1);
                    // WEEKDAY steps one day and jumps Saturday to Monday (+2) and Sunday to Monday
                    // (+1).
                    if (lStart.DayOfWeek == DayOfWeek.Saturday)
                    {
                        lStart = lStart.AddDays(2);
                        lStop = lStop.AddDays(2);
                    }
                    else if (lStart.DayOfWeek == DayOfWeek.Sunday)
                    {
                        lStart = lStart.AddDays(1);
                        lStop = lStop.AddDays(1);
                    }
                }
                else if (aType.EndsWith("WEEK"))
                {
                    // "nWEEK" steps n weeks. A prefix that `IsNum` rejects, such as plain "WEEK",
                    // keeps a step of 1.
                    int lWeekStep = 1;
                    if (IsNum(aType.Replace("WEEK", "")))
                        lWeekStep = Convert.ToInt32(aType.Replace("WEEK", ""));
                    lStart = lStart.AddDays(lWeekStep * 7);
                    lStop = lStop.AddDays(lWeekStep * 7);
                }
                else if (aType == "MONTH")
                {
                    // `AddMonths` clamps to the last day of shorter months, so repeats started on
                    // the 31st land on the 30th or the 28th/29th.
                    lStart = lStart.AddMonths(1);
                    lStop = lStop.AddMonths(1);
                }
                else if (aType == "MONTHWEEKDAY")
                {
                    // Same weekday/week-of-month as the planned date (e.g. the 2nd Wednesday),
                    // skipping months where the planned week does not exist (the 5th Monday).
                    DateTime lNextStart;
                    // Months where the planned week does not exist are skipped by counting further
                    // until `SameWeekdayOfMonth` finds a real date. The count always restarts from
                    // the original start, not from the previous repeat.
                    do
                    {
                        lMonths++;
                        lNextStart = SameWeekdayOfMonth(StartTime, lMonths);
                    }
                    while (lNextStart == DateTime.MinValue);
                    lStart = lNextStart;
                    lStop = lNextStart.Add(lDuration);
                }
                else if (aType == "YEAR")
                {
                    lStart = lStart.AddYears(1);
                    lStop = lStop.AddYears(1);
                }
                else
                {
                    // An unknown type produces no dates at all.
                    yield break;
                }
                if (lStart <= lLast)
                    yield return (lStart, lStop);
            }
        }

        // A repeat date falls in a closed period when the day lies within it and the period is
        // whole-day or its time window overlaps the activity.
        static bool IsInClosedPeriod(List<ClubClosedPeriod> aPeriods, DateTime aStart, DateTime aStop)
        {
            if (aPeriods == null || aPeriods.Count == 0)
                return false;
            foreach (var lPeriod in aPeriods)
            {
                // Only periods whose day range contains the start day are considered.
                if (aStart.Date < lPeriod.From.Date || aStart.Date > lPeriod.Until.Date)
                    continue;
                if (lPeriod.IsWholeDay)
                    return true;
                // Missing period times default to the whole day. An item ending on another day, or
                // ending at or before its start, is treated as running until midnight. Example:
                // period 8:00–12:00 and item 11:00–13:00 overlap because 11:00 < 12:00 and 13:00 >
                // 8:00.
                TimeSpan lPeriodStart = lPeriod.StartTime ?? TimeSpan.Zero;
                TimeSpan lPeriodEnd = lPeriod.EndTime ?? TimeSpan.FromDays(1);
                TimeSpan lItemStart = aStart.TimeOfDay;
                TimeSpan lItemEnd = aStop > aStart && aStop.Date == aStart.Date ? aStop.TimeOfDay : TimeSpan.FromDays(1);
                if (lItemStart < lPeriodEnd && lItemEnd > lPeriodStart)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Days that RemoveAll would delete, without changing anything — for the confirmation
        /// dialog. Same filter as RemoveAll: same employee, room and description, the optional
        /// start time; the booked count per day is included.
        /// </summary>
        public List<CalendarItemOccurrencePreview> RemoveAllPreview(DateTime aStartDate, DateTime aEndDate, bool aMonday, bool aTuesday, bool aWednesday, bool aThursday, bool aFriday, bool aSaturday, bool aSunday, DateTime? aTimeFrom = null)
        {
            var lResult = new List<CalendarItemOccurrencePreview>();
            // Starting one day early and adding a day at the top of the loop visits every day from
            // `aStartDate` to `aEndDate`, assuming both are at midnight. The day after the end is
            // reached but excluded by the final condition.
            DateTime lCurrentDate = aStartDate.AddDays(-1);
            using (var lCalendar = TableAdapters.CalendarTableAdapter)
            using (var lMemberSet = TableAdapters.MemberSetTableAdapter)
            {
                while (lCurrentDate < aEndDate.AddDays(1))
                {
                    lCurrentDate = lCurrentDate.AddDays(1);
                    // `|` binds tighter than `&&`, so a day qualifies when its weekday is ticked
                    // and it is still before the day after the end.
                    if ((lCurrentDate.DayOfWeek == DayOfWeek.Monday & aMonday) | (lCurrentDate.DayOfWeek == DayOfWeek.Tuesday & aTuesday) | (lCurrentDate.DayOfWeek == DayOfWeek.Wednesday & aWednesday) | (lCurrentDate.DayOfWeek == DayOfWeek.Thursday & aThursday) | (lCurrentDate.DayOfWeek == DayOfWeek.Friday & aFriday) | (lCurrentDate.DayOfWeek == DayOfWeek.Saturday & aSaturday) | (lCurrentDate.DayOfWeek == DayOfWeek.Sunday & aSunday) && lCurrentDate < aEndDate.AddDays(1))
                    {
                        var lCalendarTB = new STCALENDARDataTable();
                        // With a start time, only items starting exactly at that clock time on the
                        // day are loaded; otherwise every item of the group on the day is loaded.
                        if (aTimeFrom.HasValue)
                            lCalendar.FillByStartDate(lCalendarTB, lCurrentDate.AddHours(aTimeFrom.Value.Hour).AddMinutes(aTimeFrom.Value.Minute), CalendarGroup.Id);
                        else
                            lCalendar.FillBy(lCalendarTB, lCurrentDate, lCurrentDate.AddDays(1), CalendarGroup.Id);
                        foreach (DataRow lRow in lCalendarTB.Rows)
                        {
                            // Matches items starting at or after this item, with the same
                            // description, the same employee (none counts as 0) and the same room.
                            // This item itself qualifies when its day is selected.
                            if (((STCALENDARRow)lRow).start_date >= StartTime && (((STCALENDARRow)lRow).cal_description ?? "") == (Description ?? "") && EmployeeId.GetValueOrDefault() == (((STCALENDARRow)lRow).Iscal_emp_idNull() ? 0 : ((STCALENDARRow)lRow).cal_emp_id) && RoomId == ((STCALENDARRow)lRow).room_id)
                            {
                                // Each matching item is listed with its times and its current
                                // reservation count, without changing anything.
                                lResult.Add(new CalendarItemOccurrencePreview { Start = ((STCALENDARRow)lRow).start_date, Stop = ((STCALENDARRow)lRow).stop_date, Booked = Convert.ToInt32(lMemberSet.CountReservations(((STCALENDARRow)lRow).cal_id)) });
                            }
                        }
                    }
                }
            }
            return lResult;
        }

        public void RemoveAll(DateTime aStartDate, DateTime aEndDate, bool aMonday, bool aTuesday, bool aWednesday, bool aThursday, bool aFriday, bool aSaturday, bool aSunday, DateTime? aTimeFrom = null, bool aOnlyEmptyActivities = false, string aDeletedBy = null, ReservationDeleteSource aSource = ReservationDeleteSource.Desktop)
        {
            // Without a named deleter, the current employee's full name is used, which may be null
            // when there is no current employee.
            if (aDeletedBy == null)
                aDeletedBy = ConnectedUser.CurrentEmployee?.FullName;
            DateTime lCurrentDate = aStartDate.AddDays(-1);
            using (var lCalendar = TableAdapters.CalendarTableAdapter)
            using (var lMemberSet = TableAdapters.MemberSetTableAdapter)
            {
                while (lCurrentDate < aEndDate.AddDays(1))
                {
                    lCurrentDate = lCurrentDate.AddDays(1);
                    if ((lCurrentDate.DayOfWeek == DayOfWeek.Monday & aMonday) | (lCurrentDate.DayOfWeek == DayOfWeek.Tuesday & aTuesday) | (lCurrentDate.DayOfWeek == DayOfWeek.Wednesday & aWednesday) | (lCurrentDate.DayOfWeek == DayOfWeek.Thursday & aThursday) | (lCurrentDate.DayOfWeek == DayOfWeek.Friday & aFriday) | (lCurrentDate.DayOfWeek == DayOfWeek.Saturday & aSaturday) | (lCurrentDate.DayOfWeek == DayOfWeek.Sunday & aSunday) && lCurrentDate < aEndDate.AddDays(1))
                    {
                        var lCalendarTB = new STCALENDARDataTable();
                        if (aTimeFrom.HasValue)
                            lCalendar.FillByStartDate(lCalendarTB, lCurrentDate.AddHours(aTimeFrom.Value.Hour).AddMinutes(aTimeFrom.Value.Minute), CalendarGroup.Id);
                        else
                            lCalendar.FillBy(lCalendarTB, lCurrentDate, lCurrentDate.AddDays(1), CalendarGroup.Id);

                        foreach (DataRow lRow in lCalendarTB.Rows)
                        {
                            // Same filter as `RemoveAllPreview`: start at or after this item, same
                            // description, then the employee and room checks below.
                            if (((STCALENDARRow)lRow).start_date >= StartTime && (((STCALENDARRow)lRow).cal_description ?? "") == (Description ?? ""))
                            {
                                int lEmployeeId = 0;
                                int lTableEmployee = 0;
                                int lRoomId = this.RoomId;
                                int lTableRoomId = ((STCALENDARRow)lRow).room_id;
                                if (EmployeeId != null)
                                    lEmployeeId = EmployeeId.Value;
                                if (!((STCALENDARRow)lRow).Iscal_emp_idNull())
                                    lTableEmployee = ((STCALENDARRow)lRow).cal_emp_id;
                                if (lEmployeeId == lTableEmployee && lRoomId == lTableRoomId)
                                {
                                    // With `aOnlyEmptyActivities`, only items without reservations
                                    // are removed; items with bookings stay.
                                    if (aOnlyEmptyActivities)
                                    {
                                        if (Convert.ToInt32(lMemberSet.CountReservations(((STCALENDARRow)lRow).cal_id)) == 0)
                                        {
                                            // Bookings and waiting places are deleted before the
                                            // calendar row, as in `Delete`. Unlike `Delete`, there
                                            // is no invoice check, no employee history line and no
                                            // override cleanup.
                                            DeleteBookingsBeforeRemove(((STCALENDARRow)lRow).cal_id, aDeletedBy, aSource);
                                            lCalendar.DeleteCalId(((STCALENDARRow)lRow).cal_id);
                                        }
                                    }
                                    else
                                    {
                                        DeleteBookingsBeforeRemove(((STCALENDARRow)lRow).cal_id, aDeletedBy, aSource);
                                        lCalendar.DeleteCalId(((STCALENDARRow)lRow).cal_id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the member has access to the item's activity via its subscriptions.
        /// </summary>
        public ReturnModel CheckAccessViaActivitySubs(Member member)
        {
            // Returns a new `ReturnModel` when access is granted or the item has no program. A
            // program that does not use subscriptions refuses access with `NoAccessViaProgram`.
            var lReturnModel = new ReturnModel();
            if (HasProgram) {
                if (!Activity.UseSubscription)
                {
                    lReturnModel.Message = member.Translate("msgNoAccessProgram", SetId, "", "");
                    lReturnModel.ReturnCode = ReturnCodes.NoAccessViaProgram;
                    return lReturnModel;
                }
                int lMemberId = member.MemberId;
                // Family members can book using the parent member's subscriptions, as if they were
                // the member themselves (parameter member_use_parent, depending on the club).
                if (member.HasParentMemberId && member.GetParameterValue("member_use_parent", CalendarGroup.OwnerId) == "1")
                    lMemberId = member.ParentMemberId.Value;
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                using (var lCmd = new SqlCommand(string.Format("SELECT dbo.F_HasAccessReservation({0},{1})", lMemberId, Id), lConn))
                    if (Convert.ToInt32(lCmd.ExecuteScalar()) == 0)
                    {
                        lReturnModel.Message = member.Translate("msgNoAccessProgram", SetId, "", "");
                        lReturnModel.ReturnCode = ReturnCodes.NoAccessViaProgram;
                        return lReturnModel;
                    }
            }
            return lReturnModel;
        }

        public bool HasAccessReservation(Member aMember)
        {
            // Same database check as `HasAccessCalGroup`, but taking the member object.
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (var lCmd = new SqlCommand(string.Format("SELECT dbo.F_HasAccessReservationDate({0},{1})", aMember.MemberId, Id), lConn))
                return Convert.ToInt32(lCmd.ExecuteScalar()) == 1;
        }

        /// <summary>
        /// Updates the LastModifiedOn timestamp to track when this calendar item was last modified
        /// </summary>
        public void UpdateLastModified()
        {
            // Unsaved items have no row to stamp, so nothing is written.
            if (Id > 0)
            {
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                    DLCalendarItems.UpdateLastModifiedOn(lConn, Now, Id);
            }
        }

        /// <summary>
        /// The LastModifiedOn timestamp of this calendar item, or null when it is not saved yet.
        /// </summary>
        public DateTime? GetLastModifiedOn()
        {
            // Returns null for unsaved items; otherwise the adapter's scalar is cast to a nullable
            // date.
            if (Id <= 0) return null;
            using (var lTableAdapter = TableAdapters.CalendarTableAdapter)
                return (DateTime?)lTableAdapter.SelectLastModifiedOnCalId(Id);
        }

        #endregion

        private void DeleteBookingsBeforeRemove(int aCalId, string aDeletedBy, ReservationDeleteSource aSource)
        {
            // Reservations are deleted before the waiting list, both for the given id and source,
            // which may differ from this item's own id.
            var lDeletion = new ReservationDeletion(ConnectedUser);
            lDeletion.DeleteReservationsOfCalendarItem(aCalId, aDeletedBy, aSource);
            lDeletion.DeleteWaitListOfCalendarItem(aCalId, aDeletedBy, aSource);
        }

        /// <summary>
        /// Deletes the calendar item without the usual delete checks and history.
        /// </summary>
        public void DiscardNew()
        {
            // Removes the row directly, without the invoice check, the bookings cleanup or the
            // history that `Delete` performs.
            if (Id <= 0)
                return;
            using (var lCalendar = TableAdapters.CalendarTableAdapter)
                lCalendar.DeleteCalId(Id);
        }

        /// <summary>
        /// Deletes empty Racquet sports reservations in this time slot
        /// </summary>
        public void DeleteRacketsportEmptyBlocks()
        {
            // Passes this item's slot, group, id and room to the adapter, which performs the
            // removal in the database.
            using (var lCalendar = TableAdapters.CalendarTableAdapter)
                lCalendar.DeleteRacketsportEmptyBlocks(StartTime, StopTime, CalendarGroup.Id, Id, RoomId);
        }

        public List<int> MemberCalendarIds(int aMemberId) {
            // Constraints are disabled on the dataset so that a partial fill of the member-set
            // table does not fail on keys or required columns.
            var lDataSet = new DLMember() { EnforceConstraints = false };
            using (var lMemberSet = TableAdapters.MemberSetTableAdapter) {
                // Returns the calendar ids of the member's reservations in this item's group, as
                // the adapter query selects them.
                lMemberSet.FillByMemberIdAll(lDataSet.STMEMBERSET, aMemberId, CalendarGroupId);
                return lDataSet.STMEMBERSET.Rows.Cast<STMEMBERSETRow>().Select(r => r.cal_id).ToList();
            }
        }

        public void SetRatingProcessed()
        {
            // Stamps the rating-processed time for saved items; `SendRatingNotifications` calls it
            // after sending.
            if (Id > 0)
            {
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                    DLCalendarItems.UpdateRatingProcessed(lConn, Now, Id);
            }
        }

        public bool ShouldBePaidOnline(Member aMember)
        {
            // In groups with online payment, a paid item must be paid online unless the member has
            // access through the activity's subscriptions. An item without a program or without
            // activity subscriptions always needs payment.
            if (HasCost && CalendarGroup.ReservationMode == ReservationMode.MultiSelectModeWithOnlinePayment)
            {
                if (!HasProgram || !Program.HasActivitySubs)
                    return true; //We have an activity without subscriptions, then it still needs to be paid

                return CheckAccessViaActivitySubs(aMember).ReturnCode != ReturnCodes.Success;  //If the customer has no access via subscriptions then it needs to be paid
            }

            // Outside such groups, pay-per-use activities with a cost follow the same rule, using
            // the program's `UseSubscription` flag instead of its subscription list.
            if (HasCost && HasProgram && Activity.PayPerUse)
            {
                if (!HasProgram || !Program.UseSubscription)
                    return true; //We have an activity without subscriptions, then it still needs to be paid

                return CheckAccessViaActivitySubs(aMember).ReturnCode != ReturnCodes.Success; //If the customer has no access via subscriptions then it needs to be paid
            }
            return false;
        }

        /// <summary>
        /// Whether the item can be paid online via the webshop.
        /// </summary>
        public bool SupportsOnlinePayment
        {
            get
            {
                // Needs a cost and the webshop for the group owner, plus either an online-payment
                // group or a pay-per-use activity.
                return HasCost && ConnectedUser.HasWebshopInstalled(CalendarGroup.OwnerId)
                    && (CalendarGroup.ReservationMode == ReservationMode.MultiSelectModeWithOnlinePayment
                        || HasProgram && Activity.PayPerUse);
            }
        }

        /// <summary>
        /// Whether the light should be turned on for this item (custom database function when
        /// parameter ethernet_relay_custom_function is set).
        /// </summary>
        public bool TurnLightOnCustom()
        {
            // Without the custom-function parameter set to "1", the light is switched on for every
            // item.
            if (GetParameterValue("ethernet_relay_custom_function", CalendarGroup.OwnerId) != "1")
                return true;
            // With the parameter set, a database function decides per item, and only a result of 1
            // turns the light on.
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            using (var lCmd = new SqlCommand(string.Format("SELECT dbo.F_CalendarItemLight({0})", Id), lConn))
                return Convert.ToInt32(lCmd.ExecuteScalar()) == 1;
        }

        public void UpdateColorId(int aColorId)
        {
            // Updates the row in memory and writes only the colour column directly, leaving other
            // pending edits unsaved. A colour of 0 is written as a database null.
            ColorId = aColorId;
            using (SqlConnection lCon = ConnectedUser.GetConnection())
            {
                if (ColorId == 0)
                    DLCalendarItems.UpdateColor(lCon, null, Id);
                else
                    DLCalendarItems.UpdateColor(lCon, ColorId, Id);
            }
        }

        public int CountPopup(int aPopupId)
        {
            using (SqlConnection lCon = ConnectedUser.GetConnection())
            return DLMemberReservations.CountPopupValueByCalId(lCon, Id, aPopupId).Value;
        }

        /// <summary>
        /// Replaces the item superlinks in a template text. Both the @[NAME]@ and [NAME] forms are
        /// accepted, because the first step turns the former into the latter.
        /// </summary>
        public string ReplaceSuperlinks(string aText)
        {
            //accept the @[name]@ format too
            aText = aText.Replace("@[", "[").Replace("]@", "]");

            aText = aText.Replace("[ONLINEPURCHASEDESCRIPTION]", $"{Description} {StartTime:dd/MM/yyyy HH:mm}");
            aText = aText.Replace("[LOCATION]", SafeRoomDescription);
            aText = aText.Replace("[ACTIVITYROOM]", SafeRoomDescription);
            aText = aText.Replace("[ACTIVITYROOMLONGDESCRIPTION]", SafeRoomDescription);
            // Employee tokens become empty when no positive employee is assigned.
            var lEmployee = EmployeeId > 0 ? Employee : null;
            aText = aText.Replace("[EMPLOYEENAME]", lEmployee?.FullName ?? string.Empty);
            aText = aText.Replace("[EMPLOYEEFIRSTNAME]", lEmployee?.FirstName ?? string.Empty);
            aText = aText.Replace("[ACTIVITYEMPLOYEEFIRSTNAME]", lEmployee?.FirstName ?? string.Empty);
            // The class-language text is only built when the token is present, because building it
            // queries the language store.
            if (aText.Contains("[CLASSLANGUAGES]"))
            {
                aText = aText.Replace("[CLASSLANGUAGES]", ClassLanguagesText(ConnectedUser.CultureId));
            }
            aText = aText.Replace("[ACTIVITY]", Description);
            aText = aText.Replace("[ACTIVITYDAY]", StartTime.ToString("dd/MM/yyyy"));
            aText = aText.Replace("[ACTIVITYDATE]", StartTime.ToString("dd/MM/yyyy"));
            aText = aText.Replace("[ACTIVITYHOUR]", StartTime.ToString("HH:mm"));
            aText = aText.Replace("[ACTIVITYTIME]", StartTime.ToString("HH:mm"));
            aText = aText.Replace("[ACTIVITYSTART]", StartTime.ToString("HH:mm"));
            aText = aText.Replace("[ACTIVITYEND]", StopTime.ToString("HH:mm"));
            aText = aText.Replace("[ACTIVITYMEMO]", Note);
            if (aText.Contains("[SERIESDATES]"))
                aText = aText.Replace("[SERIESDATES]", GetSeriesDatesText(aText.Contains("<") ? "<br>" : ", "));

            // The popup question is replaced with the program's question, or with an empty string,
            // so the token never stays in the text.
            if (HasProgram && Program.PopupQuestion.Length > 0)
                aText = aText.Replace("[POPUPQUESTION]", Program.PopupQuestion);
            else
                aText = aText.Replace("[POPUPQUESTION]", string.Empty);
            if (HasProgram && Program.Mandatory2ndMember)
            {
                var lPlayer = 1;
                // For programs with a mandatory second member, each reservation fills the numbered
                // PLAYER tokens in `set_sequence_no` order, starting at 1.
                foreach (STMEMBERSETRow lItem in Reservations.GetData().Select("", "set_sequence_no"))
                {
                    var lReservation = new Reservation(ConnectedUser, lItem);
                    aText = aText.Replace($"[PLAYER{lPlayer}FULLNAME]", lReservation.FullName);
                    aText = aText.Replace($"[PLAYER{lPlayer}STATUS]", lReservation.BookingStatus);
                    lPlayer++;
                }
            }
            // Any PLAYER full-name tokens numbered 0 to 10 still left are blanked; the status
            // tokens are not blanked here.
            for (int i = 0; i <= 10; i++)
                aText = aText.Replace($"[PLAYER{i}FULLNAME]", string.Empty);

            return aText;
        }

        /// <summary>
        /// Builds the booking screen model for one member. The amount is the status-reduced cost
        /// times the places. The question text, the blocking flag and the costs-nothing flag depend
        /// on the program's payment kind and on the result of adding the reservation.
        /// </summary>
        public BookingModel GetBookingModel(Member member, int places, bool isBooker)
        {
            var lAmount = CostWithReduction(member);
            var lBooking = new BookingModel { 
                                Member = new GetMemberResultApp
                                {
                                    Id = member.MemberId,
                                    OwnerId = member.OwnerId,
                                    OwnerName = member.Owner.Description,
                                    FullName = member.FullName,
                                    FirstName = member.Firstname,
                                    LastName = member.Name,
                                    Picture = member.ImageInfo,
                                    PictureUrl = $"{ConnectedUser.GetBaseUrl()}/Home/ShowMemberImage?id={member.MemberId}&hash={member.ImageHash}",
                                },
                                Amount = lAmount * places,
                                BookingQuestion = "",
                                Blocking = false };
            ReturnModel returnCodeForReservationMember;
            // A free price, or a program that neither charges per use nor deducts credit, goes
            // straight to adding the reservation. Its message becomes the question, and a failure
            // blocks the booking.
            if (lAmount == 0 || lAmount == decimal.Zero || (HasProgram && (!Program.PayPerUse && !Program.DeductCredit)))
            {
                returnCodeForReservationMember = member.Reservations.Add(Id, places, LogType.Manual, member.FullName, false, this, false, "", null, !isBooker, false, "", null, true, false, true, !isBooker, "", false, null, false, null);
                lBooking.BookingQuestion = returnCodeForReservationMember.Message;
                if (returnCodeForReservationMember.ReturnCode != ReturnCodes.Success)
                    lBooking.Blocking = true;
                else
                    lBooking.CostsNothing = returnCodeForReservationMember.SubReturnCode == 1;
            }

            else if (lAmount > decimal.Zero)
            {
                // Per-activity pricing never calls `Add`. With enough credit, the booker sees the
                // credit deduction and the amount drops to 0. Under pay-per-use only the booker
                // pays, and other members see "paid by booker".
                if (HasProgram && Program.CostTypePerActivity)
                {
                    if (Program.DeductCredit && member.Credit >= lAmount)
                    {
                        lBooking.BookingQuestion = isBooker ? member.Translate("msgDeductCredit", ConnectedUser.RoundMoneyCurrency(lAmount)) : member.Translate("msgpaidbybooker");
                        lBooking.Amount = 0;
                    }
                    else if (Program.PayPerUse)
                    {
                        lBooking.BookingQuestion = isBooker ? member.Translate("msgPriceIsPerLocation", ConnectedUser.RoundMoneyCurrency(lAmount)) : member.Translate("msgpaidbybooker");
                        lBooking.Amount = isBooker? lBooking.Amount : 0;
                    }
                }
                else
                {
                    returnCodeForReservationMember = member.Reservations.Add(Id, places, LogType.Manual, member.FullName, false, this, false, "", null, !isBooker, false, "", null, true, false, true, !isBooker, "", false, null, false, null);
                    lBooking.BookingQuestion = returnCodeForReservationMember.Message;
                    if (returnCodeForReservationMember.ReturnCode == ReturnCodes.Success)
                    {
                        if (HasProgram)
                        {
                            var lSubReturnCode = returnCodeForReservationMember.SubReturnCode;
                            // After a successful add, the amount becomes 0 for programs that
                            // neither deduct credit nor are pay-per-use without subscriptions, or
                            // when the sub-return code is 1, 2 or 3.
                            if (!(Program.DeductCredit || (Program.PayPerUse && Program.UseSubscription == false)) || lSubReturnCode == 1 || lSubReturnCode == 2 || lSubReturnCode == 3)
                                lBooking.Amount = 0;
                        }
                        // "Costs nothing" needs both sub-return code 1 and a zero amount after the
                        // step above.
                        lBooking.CostsNothing = returnCodeForReservationMember.SubReturnCode == 1 && lBooking.Amount == 0;
                    }
                    else if (returnCodeForReservationMember.ReturnCode == ReturnCodes.MemberBlocked)
                    {
                        lBooking.BookingQuestion = member.Translate("msgplayerblocked");
                        lBooking.Blocking = true;
                    }
                    else if (returnCodeForReservationMember.ReturnCode.IsBlockedBySubscription() && HasProgram && (Program.PayPerUse || Program.DeductCredit))
                        lBooking.BookingQuestion = member.Translate("msgPriceIsPerPerson", ConnectedUser.RoundMoneyCurrency(lAmount));
                    else if (returnCodeForReservationMember.ReturnCode != ReturnCodes.Success)
                        lBooking.Blocking = true;
                }
            }
            return lBooking;
        }
        public System.Collections.Generic.List<MemberPayment> Payments
        {
            get
            {
                // Loaded once from the POS lines of this item's id; later calls return the cached
                // list.
                if(mPosItem == null)
                {
                    using (STMEMBERPOSDataTable lProductGroupAccess = new STMEMBERPOSDataTable())
                    using (var lStMemberSet = TableAdapters.MemberPosTableAdapter)
                    {
                        lStMemberSet.FillByCalId(lProductGroupAccess, Id);
                        mPosItem = new System.Collections.Generic.List<MemberPayment>();
                        foreach (DataLayer.DLMember.STMEMBERPOSRow lRow in lProductGroupAccess)
                            mPosItem.Add(new MemberPayment(ConnectedUser, lRow));
                    }
                }
                return mPosItem;
            }
        }

        /// <summary>
        /// Two gates must both pass: the group gate (group subscriptions or group options) and the
        /// activity gate (activity subscriptions or activity options).
        /// </summary>
        public bool HasAccessReservation(MemberSubscription memberSubscription)
        {
            bool lSubsAccess = false;
            bool lActSubsAccess = false;

            // A group without any subscription or option restriction grants access at once when
            // there is no activity, and otherwise opens the group gate.
            if (!CalendarGroup.HasCalendarGroupSubs && !CalendarGroup.HasCalendarGroupOptions)
            {
                if (!HasActivity)
                    return true;

                lSubsAccess = true;
            }

            if (CalendarGroup.HasCalendarGroupSubs)
            {
                foreach (DataLayer.DLPlanner.STCALENDARGROUPACCESSRow lItem in CalendarGroup.CalendarGroupSubscriptions.GetData())
                {
                    // The group gate also opens when the member's subscription is in the group's
                    // list.
                    if (lItem.sub_id == memberSubscription.SubscriptionId)
                    {
                        lSubsAccess = true;
                        break;
                    }
                }
            }

            if (CalendarGroup.HasCalendarGroupOptions)
            {
                foreach (var lMSubItem in memberSubscription.Options)
                {
                    foreach (DataLayer.DLPlanner.STCALENDARGROUPOPTIONACCESSRow lItem in CalendarGroup.CalendarGroupOptions.GetData())
                    {
                        // Or when any option of the member's subscription is in the group's option
                        // list. The `break` only leaves the inner loop.
                        if (lItem.option_id == lMSubItem.OptionId)
                        {
                            lSubsAccess = true;
                            break;
                        }
                    }
                }
            }


            if (HasActivity)
            {
                // An activity without subscriptions or options opens its gate; otherwise its
                // subscription or option lists must contain the member's.
                if (!Activity.HasActivitySubs && !Activity.HasActivityOptions)
                {
                    lActSubsAccess = true;
                }

                foreach (DataLayer.DLPlanner.STSETSUBRow lItem in Activity.ActivitySubs.GetData())
                {
                    if (lItem.sub_id == memberSubscription.SubscriptionId)
                    {
                        lActSubsAccess = true;
                        break;
                    }
                }
                foreach (var lMSubItem in memberSubscription.Options)
                {
                    foreach (DataLayer.DLPlanner.STSETOPTIONRow lItem in Activity.ActivityOptions.GetData())
                    {
                        if (lItem.option_id == lMSubItem.OptionId)
                        {
                            lActSubsAccess = true;
                            break;
                        }
                    }
                }
            }
            else {
                // Without an activity the activity gate is open, so only the group gate decides.
                lActSubsAccess = true;
            }
            return lSubsAccess && lActSubsAccess;
        }

        public ReturnModel CheckMaxQuantityAndRoomCapacity(Member member, int quantity)
        {
            var lResult = new ReturnModel();
            // Example: 4 reserved plus 2 requested gives 6. A maximum of 5 refuses the booking,
            // while a maximum of 6 moves on to the room check.
            int lPlacesLeft = CountCurrentReservations + quantity;
            if (lPlacesLeft > MaxReservations)
            {
                lResult.Message = member.Translate("msgFullyBooked");
                lResult.ReturnCode = ReturnCodes.MaxPlacesReached;
                return lResult;
            }
            if (RoomId > 0) {
                if (Room.MaxCapacity != null) {
                    lPlacesLeft = CountCurrentReservationsRoomId;
                    // Example: room capacity 8 with 7 already in the room. Requesting 2 gives 9 >
                    // 8, so 1 place is left and the room-places message is used. With 8 already in
                    // the room, the full-room message is used.
                    if (lPlacesLeft + quantity > Room.MaxCapacity.Value) {
                        var lPlacesLeftinRoom = Room.MaxCapacity.Value - lPlacesLeft;
                        lResult.Message = lPlacesLeftinRoom <= 0 ?
                            member.Translate("msgmaxcapacityreached", Room.MaxCapacity.Value) : member.Translate("msgRoomPlacesLeft", lPlacesLeftinRoom, SafeRoomDescription);
                        lResult.ReturnCode = ReturnCodes.MaxPlacesReached;
                        return lResult;
                    }
                }
            }
            // After capacity and room pass, the spot engine gets the last word; it is called with
            // a null member id when no member is given.
            return HasFreeSpots(member?.MemberId, quantity) ? lResult : new ReturnModel
            {
                Message = member.Translate("msgFullyBooked"),
                ReturnCode = ReturnCodes.MaxPlacesReached
            };
        }

        /// <summary>
        /// Slots in the lesson and/or its room left for one more booking.
        /// </summary>
        bool HasFreeSpots(int? aMemberId, int aQuantity)
        {
            try
            {
                return new Spots.SpotEngine(ConnectedUser).HasFreeSpots(this, aMemberId, aQuantity);
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, false, "CalendarItem.HasFreeSpots", $"cal {Id}");
                return true; // fail open: never block a booking on a failing check
            }
        }

        /// <summary>
        /// Same checks as the member overload, but translated into the given language and with no
        /// member passed to the spot engine.
        /// </summary>
        public ReturnModel CheckMaxQuantityAndRoomCapacity(string aLanguageId, int aQuantity)
        {
            var lResult = new ReturnModel();
            int lPlacesLeft = CountCurrentReservations + aQuantity;
            if (lPlacesLeft > MaxReservations)
            {
                lResult.Message = Translate("msgFullyBooked", aLanguageId);
                lResult.ReturnCode = ReturnCodes.MaxPlacesReached;
                return lResult;
            }
            if (RoomId > 0) {
                if (Room.MaxCapacity != null) {
                    lPlacesLeft = CountCurrentReservationsRoomId;
                    if (lPlacesLeft + aQuantity > Room.MaxCapacity.Value) {
                        var lPlacesLeftinRoom = Room.MaxCapacity.Value - lPlacesLeft;
                        lResult.Message = lPlacesLeftinRoom <= 0 ?
                            Translate("msgmaxcapacityreached", aLanguageId, Room.MaxCapacity.Value.ToString(), "", "", "") : 
                            Translate("msgRoomPlacesLeft", aLanguageId, lPlacesLeftinRoom.ToString(), SafeRoomDescription, "", "");
                        lResult.ReturnCode = ReturnCodes.MaxPlacesReached;
                        return lResult;
                    }
                }
            }
            if (!HasFreeSpots(null, aQuantity))
            {
                lResult.Message = Translate("msgFullyBooked", aLanguageId);
                lResult.ReturnCode = ReturnCodes.MaxPlacesReached;
            }
            return lResult;
        }

        public ReturnModel CheckAge(Member member)
        {
            var lResult = new ReturnModel();
            // A group minimum age applies first, then the activity's minimum and maximum ages.
            // Limits of 0 or below are not checked. The first failing rule is returned.
            if (CalendarGroup.MinimumAge > 0)
            {
                if (member.Age < CalendarGroup.MinimumAge)
                {
                    lResult.Message = member.Translate("msgMinAge", CalendarGroup.MinimumAge);
                    lResult.ReturnCode = ReturnCodes.MinimumAgeNotReached;
                    return lResult;
                }
            }

            if (HasProgram && Activity.MinAge > 0)
            {
                if (member.Age < Activity.MinAge)
                {
                    lResult.Message = member.Translate("msgMinAge", Activity.MinAge);
                    lResult.ReturnCode = ReturnCodes.MinimumAgeNotReached;
                    return lResult;
                }
            }

            if (HasProgram && Activity.MaxAge > 0)
            {
                if (member.Age > Activity.MaxAge)
                {
                    lResult.Message = member.Translate("msgMaxAge", Activity.MaxAge);
                    lResult.ReturnCode = ReturnCodes.MaximumAgeReached;
                    return lResult;
                }
            }

            return lResult;
        }

        /// <summary>
        ///     Minimum delay between now and start of item for booking
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public ReturnModel CheckMinimumTimeBefore(Member member)
        {
            var lResult = new ReturnModel();
            // Groups that allow booking during the activity skip this check entirely.
            if (CalendarGroup.BookingWizardDuringActivity)
                return lResult;
            if (CalendarGroup.ReservationUntilMinutes > 0)
            {
                // Refused when now plus the minimum lead time already passes the start. Example:
                // 120 minutes lead and a start 90 minutes away is refused.
                if (Now.AddMinutes(CalendarGroup.ReservationUntilMinutes) > StartTime)
                {
                    var lMinUpfrontString = string.Empty;
                    // The message shows minutes under 60, hours up to and including 1440 (90
                    // becomes "1.5" hours), and days above that (2880 becomes "2" days).
                    if (CalendarGroup.ReservationUntilMinutes < 60)
                        lMinUpfrontString = CalendarGroup.ReservationUntilMinutes + " " + member.Translate("lblmin");
                    else
                    {
                        if (CalendarGroup.ReservationUntilMinutes <= 1440)
                            lMinUpfrontString = (CalendarGroup.ReservationUntilMinutes / 60D) + " " + member.Translate("lblHours");
                        else
                        {
                            if (CalendarGroup.ReservationUntilMinutes > 1440)
                                lMinUpfrontString = (CalendarGroup.ReservationUntilMinutes / 1440D) + " " + member.Translate("lbldays");
                        }
                    }
                    lResult.Message = member.Translate("msgMinUpfrontBooking", lMinUpfrontString.ToLower());
                    lResult.ReturnCode = ReturnCodes.CannotBookMinTimeUpfront;
                    return lResult;
                }
            }
            return lResult;
        }

        public ReturnModel CheckMaximumTimeBefore(Member member)
        {
            var lResult = new ReturnModel();
            // The group's upfront days can depend on the member's access; 0 means the hour and
            // minute limits apply instead.
            var lUpfrontDaysWithAccess = CalendarGroup.GetUpfrontDaysWithAccess(member.MemberId);
            if (lUpfrontDaysWithAccess > 0 && CalendarGroup.ReservationWindowFromStartTime)
            {
                //Booking window opens a number of days before the start of the activity
                var lAvailableFrom = StartTime.AddDays(-lUpfrontDaysWithAccess);
                // With a window counted from the start time, booking opens exactly that many days
                // before the start. Example: 7 days and a start at 18:00 opens at 18:00 seven days
                // earlier. No further checks run in this mode.
                if (Now < lAvailableFrom)
                {
                    lResult.Message = member.Translate("msgReservationOpensOn", lAvailableFrom.ToString("dd/MM HH:mm"));
                    lResult.ReturnCode = ReturnCodes.ReservationMaxDaysUpfront;
                }
                return lResult;
            }
            if (lUpfrontDaysWithAccess == 0)
            {
                // Without days, the start may be at most the group's hours and minutes ahead of
                // now.
                if (StartTime > Now.AddHours(CalendarGroup.HoursUpfront).AddMinutes(CalendarGroup.MinutesUpfront))
                {
                    lResult.Message = member.Translate("msgMaxTimereservation", CalendarGroup.HoursUpfront + ":" + CalendarGroup.MinutesUpfront.ToString("00"));
                    lResult.ReturnCode = ReturnCodes.CannotBookMaxTimeUpfront;
                    return lResult;
                }
            }
            else
            {
                // The first day check uses the current clock time and the second uses today's
                // date. Example: with 2 days, an item on today + 2 passes both, and one on today +
                // 3 fails.
                if (StartTime.Date > Now.AddDays(lUpfrontDaysWithAccess))
                {
                    lResult.Message = member.Translate("msgMaxTimereservation", lUpfrontDaysWithAccess + " " + member.Translate("lbldays").ToLower());
                    lResult.ReturnCode = ReturnCodes.ReservationMaxDaysUpfront;
                    return lResult;
                }
            }

            if (lUpfrontDaysWithAccess > 0)
            {
                if (StartTime.Date > Now.Date.AddDays(lUpfrontDaysWithAccess))
                {
                    lResult.Message = member.Translate("msgMaxTimereservation", lUpfrontDaysWithAccess + " " + member.Translate("lbldays").ToLower());
                    lResult.ReturnCode = ReturnCodes.ReservationMaxDaysUpfront;
                    return lResult;
                }
            }
            return lResult;
        }

        public ReturnModel CheckMaxPlacesMember(Member member, int quantity)
        {
            var lResult = new ReturnModel();
            DateTime lFrom = new DateTime();
            DateTime lUntil = new DateTime();
            // Check aggregated on group (week/month/day), defined on calendar group

            if (CountMemberReservations(member) + quantity > CalendarGroup.MaxReservationsMember)
            {
                lResult.Message = member.Translate("msgMaxPlacesReachedMember", CalendarGroup.MaxReservationsMember, CalendarGroup.Description.ToLower());
                lResult.ReturnCode = ReturnCodes.MaxReservationsReachedForMember;
                return lResult;
            }
            //Pending reservations of the group
            if (CalendarGroup.MaxReservationsTotal != null) {
                var lPendingReservationsGroup = member.get_CountPendingReservations(CalendarGroup.Id);
                if (lPendingReservationsGroup + quantity > CalendarGroup.MaxReservationsTotal.Value) {
                    lResult.Message = member.Translate("msgMaxPendingReservationsGroup", CalendarGroup.MaxReservationsTotal.Value, CalendarGroup.Description.ToLower(), lPendingReservationsGroup.ToString());
                    lResult.ReturnCode = ReturnCodes.MaxReservationsTotalReachedForMember;
                    return lResult;
                }
            }
            //Pending reservations of the member
            if (int.TryParse(GetParameterValue("max_reservations_total", CalendarGroup.OwnerId), out int lMaxReservationsTotal)) {
                if (lMaxReservationsTotal > 0) {
                    var lPending = member.get_CountPendingReservations(0);
                    if (lPending + quantity > lMaxReservationsTotal) {
                        lResult.Message = member.Translate("msgMaxPlacesTotalReachedMember", lMaxReservationsTotal, "", "");
                        lResult.ReturnCode = ReturnCodes.MaxReservationsTotalReachedForMember;
                        return lResult;
                    }
                }
            }

            // The period rule is read as "quantity;interval;unit" and is only used when it has
            // three parts and at least five characters. Example: "3;2;1" allows 3 reservations per
            // 2 weeks.
            if (member.GetParameterValue("max_reservations_total_time_unit", CalendarGroup.OwnerId).Length >= 5 && member.GetParameterValue("max_reservations_total_time_unit", CalendarGroup.OwnerId).Split(new[] { ';' }).Length == 3) {
                int lMaxReservationsTotalTimeQuantity = Convert.ToInt32(member.GetParameterValue("max_reservations_total_time_unit", -1).Split(new[] { ';' })[0]);
                int lMaxReservationsTotalTimeInterval = Convert.ToInt32(member.GetParameterValue("max_reservations_total_time_unit", -1).Split(new[] { ';' })[1]);
                int lMaxReservationsTotalTimeUnit = Convert.ToInt32(member.GetParameterValue("max_reservations_total_time_unit", -1).Split(new[] { ';' })[2]);

                if (lMaxReservationsTotalTimeUnit == 1) {
                    // Unit 1 counts from the first day of the start's week for the given number of
                    // weeks. Unit 2 counts from the first of the start's month: the day number is
                    // subtracted, which gives the previous month's last day, and one day is added.
                    lFrom = ClubUtilities.FirstDateInWeek(StartTime);
                    lUntil = lFrom.AddDays(lMaxReservationsTotalTimeInterval * 7);
                }
                if (lMaxReservationsTotalTimeUnit == 2) {
                    lFrom = StartTime.Date.Date.AddDays(-1 * StartTime.Date.Day).AddDays(1);
                    lUntil = lFrom.AddMonths(lMaxReservationsTotalTimeInterval);
                }
                // Unit 0 with interval 1 covers the start day. Longer day spans start today rather
                // than on the item's day.
                if (lMaxReservationsTotalTimeUnit == 0) {
                    if (lMaxReservationsTotalTimeInterval == 1) {
                        lFrom = StartTime.Date;
                        lUntil = lFrom.AddDays(lMaxReservationsTotalTimeInterval);
                    }
                    else {
                        lFrom = DateTime.Today;
                        lUntil = lFrom.AddDays(lMaxReservationsTotalTimeInterval);
                    }
                }
                // Unit 4 (hours) covers start to start plus the interval minus one minute.
                // Example: start 10:00 and interval 3 gives 10:00–12:59.
                if (lMaxReservationsTotalTimeUnit == 4) {
                    lFrom = StartTime;
                    lUntil = (lFrom.AddHours(lMaxReservationsTotalTimeInterval)).AddMinutes(-1);
                }
                var lDesc = " (" + member.Translate("lblforeach") + " ";
                if (lMaxReservationsTotalTimeUnit == 1) {
                    if (lMaxReservationsTotalTimeInterval == 1)
                        lDesc += member.Translate("lblweek").ToLower() + ")";
                    else
                        lDesc += lMaxReservationsTotalTimeInterval + " " + member.Translate("lblweeks").ToLower() + ")";
                } else if (lMaxReservationsTotalTimeUnit == 2) {
                    if (lMaxReservationsTotalTimeInterval == 1)
                        lDesc += member.Translate("lblmonth").ToLower() + ")";
                    else
                        lDesc += lMaxReservationsTotalTimeInterval + " " + member.Translate("lblmonths").ToLower() + ")";
                } else if (lMaxReservationsTotalTimeUnit == 0) {
                    if (lMaxReservationsTotalTimeInterval == 1)
                        lDesc += member.Translate("lblday").ToLower() + ")";
                    else
                        lDesc += lMaxReservationsTotalTimeInterval + " " + member.Translate("lbldays").ToLower() + ")";
                } else if (lMaxReservationsTotalTimeUnit == 4)
                    lDesc += lMaxReservationsTotalTimeInterval + " " + member.Translate("lblhours").ToLower() + ")";

                using (SqlConnection lConnection = ConnectedUser.GetConnection()) {
                    string lMessage = member.Translate("msgMaxPlacesTotalReachedMember", lMaxReservationsTotalTimeQuantity, "", "") + lDesc;
                    // Here the member is refused once the existing count already reaches the
                    // quantity; the requested places are not added to the count.
                    if (Convert.ToInt32(DLMemberReservations.CountReservationsInPeriodByCalGroupId(lConnection, member.MemberId, lFrom, lUntil, 0, "1")) >= lMaxReservationsTotalTimeQuantity)
                    {
                        lResult.Message = lMessage;
                        lResult.ReturnCode = ReturnCodes.MaxPlacesReachedInPeriod;
                        return lResult;
                    }
                    // For hours, the window before the start is checked too. Example: start 10:00
                    // and interval 3 gives 07:01–10:00.
                    if (lMaxReservationsTotalTimeUnit == 4)
                    {
                        lFrom = lFrom.AddHours(-1 * lMaxReservationsTotalTimeInterval).AddMinutes(1);
                        lUntil = StartTime;
                        if (Convert.ToInt32(DLMemberReservations.CountReservationsInPeriodByCalGroupId(lConnection, member.MemberId, lFrom, lUntil, 0, "1")) >= lMaxReservationsTotalTimeQuantity)
                        {
                            lResult.Message = lMessage;
                            lResult.ReturnCode = ReturnCodes.MaxPlacesReachedInPeriod;
                            return lResult;
                        }
                    }
                }
            }
            return lResult;
        }

        public ReturnModel CheckMaxPlacesMemberPeriod(Member member, int quantity, bool aSkipGroupWideLimits = false)
        {
            var lResult = new ReturnModel();
            DateTime lFrom = new DateTime();
            DateTime lUntil = new DateTime();

            // Callers can skip the group-wide period limits entirely.
            if (aSkipGroupWideLimits)
                return lResult;

            if (!CalendarGroup.HasMaxPlacesInPeriod || CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.None)
                return lResult;

            // Builds the period window from the group's unit and quantity, with the same rules as
            // the parameter-based period check above. Both Days branches are identical.
            if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Weeks)
            {
                lFrom = ClubUtilities.FirstDateInWeek(StartTime);
                lUntil = lFrom.AddDays(CalendarGroup.MaxPlacesInPeriodQuantity * 7);
            }
            if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Months)
            {
                lFrom = StartTime.Date.Date.AddDays(-1 * StartTime.Date.Day).AddDays(1);
                lUntil = lFrom.AddMonths(CalendarGroup.MaxPlacesInPeriodQuantity);
            }
            if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Days)
            {
                if (CalendarGroup.MaxPlacesInPeriodQuantity == 1)
                {
                    lFrom = StartTime.Date;
                    lUntil = lFrom.AddDays(CalendarGroup.MaxPlacesInPeriodQuantity);
                }
                else
                {
                    lFrom = StartTime.Date;
                    lUntil = lFrom.AddDays(CalendarGroup.MaxPlacesInPeriodQuantity);
                }
            }
            if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Hours)
            {
                lFrom = StartTime;
                lUntil = (lFrom.AddHours(CalendarGroup.MaxPlacesInPeriodQuantity)).AddMinutes(-1);
            }

            var lDesc = " (" + member.Translate("lblforeach") + " ";
            if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Weeks)
                if (CalendarGroup.MaxPlacesInPeriodQuantity == 1)
                    lDesc += member.Translate("lblweek").ToLower() + ")";
                else
                    lDesc += CalendarGroup.MaxPlacesInPeriodQuantity + " " + member.Translate("lblweeks").ToLower() + ")";
            else if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Months)
                if (CalendarGroup.MaxPlacesInPeriodQuantity == 1)
                    lDesc += member.Translate("lblmonth").ToLower() + ")";
                else
                    lDesc += CalendarGroup.MaxPlacesInPeriodQuantity + " " + member.Translate("lblmonths").ToLower() + ")";
            else if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Days)
                if (CalendarGroup.MaxPlacesInPeriodQuantity == 1)
                    lDesc += member.Translate("lblday").ToLower() + ")";
                else
                    lDesc += CalendarGroup.MaxPlacesInPeriodQuantity + " " + member.Translate("lbldays").ToLower() + ")";
            else if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Hours)
                lDesc += CalendarGroup.MaxPlacesInPeriodQuantity + " " + member.Translate("lblhours").ToLower() + ")";

            using (var lReserved = TableAdapters.MemberSetTableAdapter)
            using (SqlConnection lConn = ConnectedUser.GetConnection())
            {
                string lMessage = member.Translate("msgMaxPlacesReachedMember", CalendarGroup.MaxPlacesInPeriod, CalendarGroup.Description.ToLower()) + lDesc;
                // Refused when the member's reservations in the window plus the request exceed the
                // group's maximum for the period.
                if (Convert.ToInt32(DLMemberReservations.CountReservationsInPeriodByCalGroupId(lConn, member.MemberId, lFrom, lUntil, CalendarGroup.Id, "1")) + quantity > CalendarGroup.MaxPlacesInPeriod)
                    return new ReturnModel(lMessage, ReturnCodes.MaxPlacesReachedInPeriod);
                if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Hours)
                {
                    lFrom = lFrom.AddHours(-1 * CalendarGroup.MaxPlacesInPeriodQuantity).AddMinutes(1);
                    lUntil = StartTime;
                    if (Convert.ToInt32(DLMemberReservations.CountReservationsInPeriodByCalGroupId(lConn, member.MemberId, lFrom, lUntil, CalendarGroup.Id, "1")) + quantity > CalendarGroup.MaxPlacesInPeriod)
                        return new ReturnModel(lMessage, ReturnCodes.MaxPlacesReachedInPeriod);
                }

                // With `reservation_check_max_past` set to "1", earlier windows that overlap this
                // date are checked as well, so a limit cannot be dodged by booking around the
                // window start.
                if (GetParameterValue("reservation_check_max_past", CalendarGroup.OwnerId) == "1")
                {
                    if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Days || CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Weeks || CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Months)
                    {
                        if (CalendarGroup.MaxPlacesInPeriodQuantity > 0)
                        {
                            //Get orig data
                            DateTime lStartDate;
                            // Example: a window of 3 weeks starting at week W loads W − 2 weeks up
                            // to the window end. The loop then tests the windows W to W+3, W−1 to
                            // W+2 and W−2 to W+1.
                            if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Weeks)
                                lStartDate = lFrom.AddDays(-7 * (CalendarGroup.MaxPlacesInPeriodQuantity - 1));
                            else if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Days)
                                lStartDate = lFrom.AddDays(-1 * (CalendarGroup.MaxPlacesInPeriodQuantity - 1));
                            else
                                lStartDate = lFrom.AddMonths(-1 * (CalendarGroup.MaxPlacesInPeriodQuantity - 1));
                            STMEMBERSETDataTable lTableReservations = lReserved.GetDataByMemberIdCalGroupId(lStartDate, lUntil, member.MemberId, CalendarGroup.Id);

                            for (int i = 1; i <= CalendarGroup.MaxPlacesInPeriodQuantity; i++)
                            {
                                int lPlacesReserved = 0;
                                foreach (DLMember.STMEMBERSETRow lRow in lTableReservations)
                                {
                                    // Only rows starting inside the current window and carrying a
                                    // pay sequence are counted.
                                    if (lRow.start_date >= lFrom && lRow.start_date < lUntil)
                                    {
                                        if (!lRow.Ispay_sequenceNull())
                                            lPlacesReserved++;
                                    }
                                    // The limit is tested after each row, so the method returns as
                                    // soon as a window goes over it.
                                    if (lPlacesReserved + quantity > CalendarGroup.MaxPlacesInPeriod)
                                        return new ReturnModel(lMessage, ReturnCodes.MaxPlacesReachedInPeriod);
                                }

                                if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Days)
                                {
                                    lFrom = lFrom.AddDays(-1);
                                    lUntil = lFrom.AddDays(CalendarGroup.MaxPlacesInPeriodQuantity);
                                }
                                else if (CalendarGroup.MaxPlacesUnitInPeriod == TimeUnit.Weeks)
                                {
                                    lFrom = lFrom.AddDays(-7);
                                    lUntil = lFrom.AddDays(CalendarGroup.MaxPlacesInPeriodQuantity * 7);
                                }
                                else
                                {
                                    lFrom = lFrom.AddMonths(-1);
                                    lUntil = lFrom.AddMonths(CalendarGroup.MaxPlacesInPeriodQuantity);
                                }
                            }
                        }
                    }
                }
                return lResult;
            }
        }

        public ReturnModel CheckMaxPlacesMemberPeriodSubscription(Member member, int quantity, int subscriptionId)
        {
            var lResult = new ReturnModel();
            DateTime lFrom = new DateTime();
            DateTime lUntil = new DateTime();
            // Limits come from this group's settings for the given subscription: a maximum, a
            // period quantity and a time unit.
            int lMaxReservations = CalendarGroup.CalendarGroupSubscriptions.MaxReservations(subscriptionId);
            int lMaxReservationsTimeQuantity = CalendarGroup.CalendarGroupSubscriptions.MaxReservationsTimeQuantity(subscriptionId);
            TimeUnit lMaxReservationsTimeUnit = CalendarGroup.CalendarGroupSubscriptions.MaxReservationsTimeUnit(subscriptionId);

            // Without a time unit, the member's pending reservations in this group plus the
            // request are compared with the maximum.
            if (lMaxReservationsTimeUnit == TimeUnit.None)
            {
                if (member.get_CountPendingReservations(CalendarGroup.Id) + quantity > lMaxReservations)
                {
                    lResult.Message = member.Translate("msgMaxPlacesReachedMember", lMaxReservations, CalendarGroup.Description.ToLower());
                    lResult.ReturnCode = ReturnCodes.MaxReservationsReachedForMember;
                    return lResult;
                }
            }
            else
            {
                if (lMaxReservationsTimeUnit == TimeUnit.Weeks)
                {
                    lFrom = ClubUtilities.FirstDateInWeek(StartTime);
                    lUntil = lFrom.AddDays(lMaxReservationsTimeQuantity * 7);
                }
                if (lMaxReservationsTimeUnit == TimeUnit.Months)
                {
                    lFrom = StartTime.Date.Date.AddDays(-1 * StartTime.Date.Day).AddDays(1);
                    lUntil = lFrom.AddMonths(lMaxReservationsTimeQuantity);
                }
                if (lMaxReservationsTimeUnit == TimeUnit.Days)
                {
                    if (lMaxReservationsTimeQuantity == 1)
                    {
                        lFrom = StartTime.Date;
                        lUntil = lFrom.AddDays(lMaxReservationsTimeQuantity);
                    }
                    else
                    {
                        // For multi-day windows, `reservation_check_max_past` set to "2" starts
                        // the window today instead of on the item's day.
                        if (GetParameterValue("reservation_check_max_past", CalendarGroup.OwnerId) == "2")
                            lFrom = DateTime.Today;
                        else
                            lFrom = StartTime.Date;
                        lUntil = lFrom.AddDays(lMaxReservationsTimeQuantity);
                    }
                }
                if (lMaxReservationsTimeUnit == TimeUnit.Hours)
                {
                    lFrom = StartTime;
                    lUntil = (lFrom.AddHours(lMaxReservationsTimeQuantity)).AddMinutes(-1);
                }

                var lDesc = " (" + member.Translate("lblforeach").ToLower() + " ";
                if (lMaxReservationsTimeUnit == TimeUnit.Weeks)
                    if (lMaxReservationsTimeQuantity == 1)
                        lDesc += member.Translate("lblweek").ToLower() + ")";
                    else
                        lDesc += lMaxReservationsTimeQuantity + " " + member.Translate("lblweeks").ToLower() + ")";
                else if (lMaxReservationsTimeUnit == TimeUnit.Months)
                    if (lMaxReservationsTimeQuantity == 1)
                        lDesc += member.Translate("lblmonth").ToLower() + ")";
                    else
                        lDesc += lMaxReservationsTimeQuantity + " " + member.Translate("lblmonths").ToLower() + ")";
                else if (lMaxReservationsTimeUnit == TimeUnit.Days)
                    lDesc += lMaxReservationsTimeQuantity + " " + member.Translate("lbldays").ToLower() + ")";
                else if (lMaxReservationsTimeUnit == TimeUnit.Hours)
                    if (lMaxReservationsTimeQuantity == 1)
                        lDesc += member.Translate("lblhour").ToLower() + ")";
                    else
                    {
                        lDesc += string.Format("{0} {1})", lMaxReservationsTimeQuantity, member.Translate("lblhours").ToLower());
                    }

                string lMessage = member.Translate("msgMaxPlacesReachedMember", lMaxReservations, CalendarGroup.Description.ToLower()) + lDesc;

                // A fixed-term subscription that does not auto-extend and still runs on the item's
                // day narrows the window to the subscription's begin and end dates.
                if (member.CurrentSubscription != null && member.CurrentSubscription.EndDate.HasValue && StartTime.Date <= member.CurrentSubscription.EndDate.Value && !member.CurrentSubscription.AutoExtend)
                {
                    if (member.CurrentSubscription.BeginDate > lFrom)
                        lFrom = member.CurrentSubscription.BeginDate;
                    if (member.CurrentSubscription.EndDate.HasValue && member.CurrentSubscription.EndDate < lUntil)
                        lUntil = member.CurrentSubscription.EndDate.Value;
                }
                // The window never starts before the start of the subscription's current run for
                // the item's day.
                DateTime? lDateRunStart = member.Subscriptions.RunStartDate(subscriptionId, StartTime.Date);
                if (lDateRunStart.HasValue && lDateRunStart > lFrom)
                    lFrom = lDateRunStart.Value;

                using (var lReserved = TableAdapters.MemberSetTableAdapter)
                using (SqlConnection lConn = ConnectedUser.GetConnection())
                {
                    // Counts with the data layer's "0" variant of the period count, where the
                    // group-wide check above passes "1".
                    if (Convert.ToInt32(DLMemberReservations.CountReservationsInPeriodByCalGroupId(lConn, member.MemberId, lFrom, lUntil, CalendarGroup.Id, "0")) + quantity > lMaxReservations)
                        return new ReturnModel(lMessage, ReturnCodes.MaxPlacesReachedInPeriod);

                    if (GetParameterValue("reservation_check_max_past", CalendarGroup.OwnerId) == "1")
                    {
                        if (lMaxReservationsTimeUnit == TimeUnit.Days || lMaxReservationsTimeUnit == TimeUnit.Weeks || lMaxReservationsTimeUnit == TimeUnit.Months)
                        {
                            if (lMaxReservationsTimeQuantity > 0)
                            {
                                //Get orig data
                                DateTime lStartDate;
                                if (lMaxReservationsTimeUnit == TimeUnit.Weeks)
                                    lStartDate = lFrom.AddDays(-7 * (lMaxReservationsTimeQuantity - 1));
                                else if (lMaxReservationsTimeUnit == TimeUnit.Days)
                                    lStartDate = lFrom.AddDays(-1 * (lMaxReservationsTimeQuantity - 1));
                                else
                                    lStartDate = lFrom.AddMonths(-1 * (lMaxReservationsTimeQuantity - 1));
                                STMEMBERSETDataTable lTableReservations = lReserved.GetDataByMemberIdCalGroupId(lStartDate, lUntil, member.MemberId, CalendarGroup.Id);

                                for (int i = 1; i <= lMaxReservationsTimeQuantity; i++)
                                {
                                    // The subscription dates are applied again on each shifted
                                    // window, so earlier windows never reach outside the
                                    // subscription term.
                                    if (member.CurrentSubscription != null && member.CurrentSubscription.EndDate.HasValue && StartTime.Date <= member.CurrentSubscription.EndDate.Value && !member.CurrentSubscription.AutoExtend)
                                    {
                                        if (member.CurrentSubscription.BeginDate > lFrom)
                                            lFrom = member.CurrentSubscription.BeginDate;
                                        if (member.CurrentSubscription.EndDate.HasValue && member.CurrentSubscription.EndDate < lUntil)
                                            lUntil = member.CurrentSubscription.EndDate.Value;
                                    }

                                    int lPlacesReserved = 0;

                                    foreach (DLMember.STMEMBERSETRow lRow in lTableReservations)
                                    {
                                        if (lRow.start_date >= lFrom && lRow.start_date < lUntil)
                                        {
                                            if (!lRow.Ispay_sequenceNull())
                                            {
                                                // Inside the past-window scan, rows before the run
                                                // start are not counted.
                                                if (lDateRunStart == null || lRow.start_date >= lDateRunStart)
                                                    lPlacesReserved++;
                                            }
                                        }
                                        if (lPlacesReserved + quantity > lMaxReservations)
                                            return new ReturnModel(lMessage, ReturnCodes.MaxPlacesReachedInPeriod);
                                    }
                                    if (lMaxReservationsTimeUnit == TimeUnit.Days)
                                    {
                                        lFrom = lFrom.AddDays(-1);
                                        lUntil = lFrom.AddDays(lMaxReservationsTimeQuantity);
                                    }
                                    else if (lMaxReservationsTimeUnit == TimeUnit.Weeks)
                                    {
                                        lFrom = lFrom.AddDays(-7);
                                        lUntil = lFrom.AddDays(lMaxReservationsTimeQuantity * 7);
                                    }
                                    else if (lMaxReservationsTimeUnit == TimeUnit.Months)
                                    {
                                        lFrom = lFrom.AddMonths(-1);
                                        lUntil = lFrom.AddMonths(lMaxReservationsTimeQuantity);
                                    }
                                }
                            }
                        }
                    }
                    //Check last hour if hour based
                    if (lMaxReservationsTimeUnit == TimeUnit.Hours)
                    {
                        // Hour-based limits also check the hour window that ends at this item's
                        // start, as in the group-wide check.
                        lFrom = lFrom.AddHours(-1 * lMaxReservationsTimeQuantity).AddMinutes(1);
                        lUntil = StartTime;
                        if (Convert.ToInt32(DLMemberReservations.CountReservationsInPeriodByCalGroupId(lConn, member.MemberId, lFrom, lUntil, CalendarGroup.Id, "0")) + quantity > lMaxReservations)
                        {
                            lResult.Message = lMessage;
                            lResult.ReturnCode = ReturnCodes.MaxPlacesReachedInPeriod;
                            return lResult;
                        }
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Runs the site-specific pre-reservation check defined in parameter pre_function_reservation.
        /// </summary>
        /// <returns>The pre-reservation message, or an empty string when nothing is needed.</returns>
        public string CheckCustomPreReservationFunction(Member member, int quantity, LogType type)
        {
            // The function name comes from an owner parameter. An empty name means there is no
            // custom check and an empty string is returned.
            string lFunction = member.GetParameterValue("pre_function_reservation", CalendarGroup.OwnerId);
            if (!string.IsNullOrEmpty(lFunction))
            {
                // Only a plain (schema-qualified) function name may be put into the statement.
                if (!Regex.IsMatch(lFunction, @"^[A-Za-z0-9_.\[\]]+$"))
                    return string.Empty;
                // The function receives the item id, the member id, the quantity and the log type
                // as an int.
                string lExec = $"SELECT {lFunction}({Id}, {member.MemberId}, {quantity}, {(int)type})";
                try
                {
                    using (SqlConnection lConn = ConnectedUser.GetConnection())
                    using (SqlCommand lCmd = new SqlCommand(lExec, lConn))
                        return Convert.ToString(lCmd.ExecuteScalar()) ?? string.Empty;
                }
                catch (Exception lException)
                {
                    // Errors are logged with the executed statement, and the method falls back to
                    // an empty message.
                    InsertLoggingError(lException, true, "CheckCustomPreReservationFunction", lExec);
                }
            }
            return string.Empty;
        }

        public int CountMemberReservations(Member member)
        {
            using (STMEMBERSETTableAdapter lReservations = TableAdapters.MemberSetTableAdapter)
            {
                // A null sum means the member has no reservations on this item and counts as 0.
                return (int?)lReservations.SumReservations(member.Id, Id) ?? 0;
            }
        }

        /// <summary>
        /// Sends rating notifications to all present participants of an activity.
        /// </summary>
        public ReturnModel SendRatingNotifications()
        {
            try
            {
                var lResult = new ReturnModel { ReturnCode = ReturnCodes.Success };
                // Cancelled items, items without an activity, and activities without rating days
                // send nothing, and the reason is returned.
                if (Cancelled)
                    return new ReturnModel(Translate("LBLCANCELLED"), ReturnCodes.CannotBookCalItemCancelled);
                if (!HasActivity)
                    return new ReturnModel("Activity not found", ReturnCodes.Error);
                if (Activity.RatingDays <= 0)
                    return new ReturnModel("Activity rating days not enabled", ReturnCodes.Error);
                int lNoOfItems = 0;
                foreach (Reservation lRes in Reservations)
                {
                    // Only active reservations marked present are asked for a rating.
                    if (lRes.Cancelled == false && lRes.Present) {
                        DateTime? lLastRating;
                        using (SqlConnection lConn = ConnectedUser.GetConnection()) {
                            lLastRating = DLActivityRatings.SelectLastRating(lConn, lRes.MemberId, Activity.SetId, EmployeeId);
                        }
                        if (lLastRating != null) {
                            // A member already asked about this activity and employee within the
                            // rating days is skipped. Example: with 30 rating days, a rating 10
                            // days ago skips the member.
                            if (Now.Subtract(lLastRating.Value).TotalDays < Activity.RatingDays)
                                continue;    //Don't send rating notification if on member was already asked for a rating in the threshold window
                        }
                        using (Member mem = new Member(ConnectedUser, lRes.MemberId, false, 0))
                        {
                            string description;
                            if (StartTime.Year == Now.Year)
                                description = $"{Description} {StartTime:dd-MM-yyyy H:mm}";
                            else
                                description = $"{Description} {StartTime:dd-MM H:mm}";

                            string Message = GetRatingMessage(mem);
                            //Send notification! open the rating page
                            mem.SendPushMessage(Message, description, 30, Notifications.NotificationType.ActivityRating, Id);
                            lNoOfItems++;
                        }
                    }
                }
                lResult.Message = $"{lNoOfItems} rating notifications sent.";
                lResult.Count = lNoOfItems;
                // The item is stamped as rating-processed even when no notification was sent.
                SetRatingProcessed();
                return lResult;
            }
            catch (Exception lException) {
                InsertLoggingError(lException, true, "SendRatingNotifications", "");
                return new ReturnModel(lException);
            }
        }

        private string GetRatingMessage(Member aMember)
        {
            // Employee names containing "ADMIN" in upper case are left out of the message. The
            // first name is preferred when it is longer than one character, otherwise the full
            // name is used.
            if (HasEmployee && !string.IsNullOrEmpty(Employee?.FullName) && !Employee.FullName.ToUpper().Contains("ADMIN"))
            {
                string lEmpName = Employee.FirstName.Length > 1 ? Employee.FirstName : Employee.FullName;
                return aMember.Translate("lblratingmsgemployee", lEmpName);
            }
            else
            {
                return aMember.Translate("lblratingmsg");
            }
        }

        public bool ShowStagesInterface
        {
            get
            {
                // Hidden without the owner's location parameter. An empty or "0" calendar-id
                // parameter shows the interface for every group; otherwise the group id must
                // appear in its semicolon list.
                if (GetParameterValue("sync_stages_flight_location_id", CalendarGroup.OwnerId).Length == 0)
                    return false;
                string lCalIds = GetParameterValue("sync_stages_flight_calendar_id", CalendarGroup.OwnerId);
                if (lCalIds == "" || lCalIds == "0") return true;
                return lCalIds.Split(';').Select(id => id.Trim()).Contains(CalendarGroupId.ToString());
            }
        }
        public ReturnModel SendToStagesFlight()
        {      
            ReturnModel lRes = new ReturnModel();
            // Each missing prerequisite returns a `ReturnModel` with only a message set. The sync
            // is not attempted.
            if (!HasActivity)
            {
                lRes.Message = "Activity is mandatory";
                return lRes;
            }
            if (!IsNum(GetParameterValue("sync_stages_flight_location_id", CalendarGroup.OwnerId)))
            {
                lRes.Message = "sync_stages_flight_location_id not configured";
                return lRes;
            }
            if (GetParameterValue("sync_stages_flight_secret", CalendarGroup.OwnerId).Length == 0)
            {
                lRes.Message = "sync_stages_flight_secret not configured";
                return lRes;
            }
            var stagesService = new Integrations.StagesFlight.StagesFlightService(ConnectedUser, this);
            // The asynchronous sync runs on the thread pool and the caller blocks on its result.
            lRes = System.Threading.Tasks.Task.Run(() => stagesService.SyncStagesFlightAsync(this)).Result;
            return lRes;
        }

        /// <summary>
        /// Parameter holding the e-mail template that asks for payment.
        /// </summary>
        public const string PaymentRequestMailParameter = "reservation_payment_request_mail_id";

        /// <summary>
        /// Emails every customer of the given reservations a payment-link: the club template
        /// (with the [RESERVATIONSURL] superlink replaced by the payment page) or a built-in mail
        /// listing the amounts. Reservations of the same customer are grouped in one mail.
        /// </summary>
        /// <remarks>Online payment has to be installed (webshop) and apply to the customer.
        /// Reservations are not persisted by this call.</remarks>
        public ReturnModel SendPaymentRequestMails(IEnumerable<Reservation> aReservations, Employee aEmployee = null)
        {
            // Only active reservations of a real member with an open remainder qualify. If none
            // remain, an error with the "select an unpaid reservation first" text is returned.
            var lReservations = (aReservations ?? Enumerable.Empty<Reservation>())
                .Where(r => r != null && !r.Cancelled && r.MemberId > 0 && r.Remainder > 0).ToList();
            if (lReservations.Count == 0)
                return new ReturnModel(ClubText("msgNoUnpaidReservationSelected", "Selecteer eerst een reservatie met een openstaand bedrag."), ReturnCodes.Error);
            bool lOnlineInstalled = ConnectedUser.HasWebshopInstalled(CalendarGroup.OwnerId);
            int lMails = 0;
            int lNoAddress = 0;
            int lNoOnlinePayment = 0;
            // One mail per customer. The customer's reservations are ordered by start, and the
            // earliest one supplies the superlinks and the reservation id recorded with the mail.
            foreach (var lCustomer in lReservations.GroupBy(r => r.MemberId))
            {
                var lCustomerReservations = lCustomer.OrderBy(r => r.CalendarItem.StartTime).ToList();
                var lFirst = lCustomerReservations[0];
                Member lMember;
                try
                {
                    lMember = lFirst.Member;
                }
                catch (Exception exception)
                {
                    // A deleted member / customer-type reservation: a normal edge case, not an error —
                    // count it like a missing address instead of aborting the whole batch.
                    ConnectedUser.InsertLoggingWarning($"SendPaymentRequestMails: member {lCustomer.Key} could not be loaded ({exception.Message})", nameof(SendPaymentRequestMails));
                    // A member that cannot be loaded counts as "no address", so the rest of the
                    // batch continues.
                    lNoAddress++;
                    continue;
                }
                if (lMember == null || !lMember.HasValidEmail)
                {
                    lNoAddress++;
                    continue;
                }
                // Without the webshop, or when the customer would not have to pay online for this
                // item, none of that customer's reservations get a mail; they are counted per
                // reservation.
                var lOnlinelyPayable = lOnlineInstalled && ShouldBePaidOnline(lMember);
                if (!lOnlinelyPayable)
                {
                    lNoOnlinePayment += lCustomerReservations.Count;
                    continue;
                }
                var lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId(PaymentRequestMailParameter, lMember.LanguageId, false, CalendarGroup.OwnerId);
                string lSubject, lBody;
                // The owner's payment-request template for the member's language wins. Otherwise
                // the built-in mail is used, with template id 0 so the mail is sent without a
                // template.
                if (lTemplateId > 0 && ConnectedUser.EmailTemplates.Contains(lTemplateId))
                {
                    var lTemplate = ConnectedUser.EmailTemplates.FindById(lTemplateId);
                    lSubject = lTemplate.GetSubjectForLanguage(lMember.LanguageId);
                    lBody = lTemplate.GetMessageForLanguage(lMember.LanguageId);
                }
                else
                {
                    lTemplateId = 0;
                    (lSubject, lBody) = BuildDefaultPaymentRequestMail(lMember, lCustomerReservations);
                }
                // Member placeholders are replaced first and the reservation superlinks
                // afterwards. This includes the payment link placeholder in the built-in mail.
                lSubject = lMember.ReplaceWithMemberInfo(lSubject, aEmployee, CalendarGroup.Owner);
                lBody = lMember.ReplaceWithMemberInfo(lBody, aEmployee, CalendarGroup.Owner);
                lSubject = lFirst.ReplaceSuperlinks(lSubject);
                lBody = lFirst.ReplaceSuperlinks(lBody);
                // A send that reports failure counts as "no address".
                if (lMember.SendEmail(lSubject, lBody, "", null, "", null, CalendarGroup.OwnerId, true, "", lTemplateId > 0 ? (int?)lTemplateId : null, true, "", lFirst.Id, null, Id))
                    lMails++;
                else
                    lNoAddress++;
            }
            string lMessage = string.Format(ClubText("msgPaymentLinkMailsSent", "{0} e-mail(s) met een betaallink verstuurd."), lMails);
            if (lNoAddress > 0)
                lMessage += Environment.NewLine + string.Format(ClubText("msgNoValidEmailForReservations", "{0} klant(en) hebben geen geldig e-mailadres."), lNoAddress);
            if (lNoOnlinePayment > 0)
                lMessage += Environment.NewLine + string.Format(ClubText("msgNoOnlinePaymentForReservations", "Voor {0} reservatie(s) is online betalen niet mogelijk; die kregen geen e-mail."), lNoOnlinePayment);
            // Return code −1 when no mail went out, 4 when some went out but customers or
            // reservations were skipped, and 0 when everything was mailed. Example: 2 mailed and 1
            // without an address gives 4 with `Count` 2.
            var lCode = (ReturnCodes)(lMails == 0 ? -1 : lNoAddress > 0 || lNoOnlinePayment > 0 ? 4 : 0);
            return new ReturnModel(lMessage, lCode) { Count = lMails };
        }

        /// <summary>
        /// Standard mail of the batch: one row per reservation with the amount still to pay, the
        /// total, and a pay button linking to [RESERVATIONSURL] (replaced by the callers).
        /// </summary>
        (string Subject, string Body) BuildDefaultPaymentRequestMail(Member aMember, List<Reservation> aReservations)
        {
            // The currency symbol comes from the connected user's currency, and the club name is
            // empty when the group has no owner.
            string lCurrency = Trends.GetCurrencySymbol(ConnectedUser.Currency);
            string lClubName = CalendarGroup.Owner == null ? string.Empty : CalendarGroup.Owner.Description;
            decimal lTotal = 0;
            var lRows = new System.Text.StringBuilder();
            foreach (Reservation lReservation in aReservations)
            {
                // Each remainder is rounded before it is summed, so the total equals the sum of
                // the shown rows.
                decimal lAmount = ConnectedUser.RoundMoney(lReservation.Remainder);
                lTotal += lAmount;
                // Reservation texts are HTML-encoded before going into the table cells.
                lRows.Append($@"
            <tr>
                <td style='padding:10px 12px;border-top:1px solid #e5e7eb;font-size:14px;color:#111827;'>{WebUtility.HtmlEncode(lReservation.WebDescriptionWithPriceCategoryAndQuantity(aMember.LanguageId))}</td>
                <td style='padding:10px 12px;border-top:1px solid #e5e7eb;font-size:14px;color:#6b7280;white-space:nowrap;'>{lReservation.CalendarItem.StartTime:dd/MM/yyyy H:mm}</td>
                <td style='padding:10px 12px;border-top:1px solid #e5e7eb;font-size:14px;color:#111827;text-align:right;white-space:nowrap;'>{lCurrency}{lAmount:N2}</td>
            </tr>");
            }
            string lSubject = string.Format(
                MemberText(aMember, "msgReservationPayRequestSubject", "Nog te betalen: je reservatie bij {0}"), lClubName);
            string lIntro = MemberText(aMember, "msgReservationPayRequestIntro", "Voor de volgende reservatie(s) staat er nog een bedrag open:");
            string lFooter = MemberText(aMember, "msgReservationPayRequestFooter", "Klik op de knop om online te betalen. Heb je intussen al betaald, dan mag je deze e-mail negeren.");
            string lHeaderAmount = MemberText(aMember, "lblStillToPay", "Nog te betalen");
            string lButton = MemberText(aMember, "lblPayNow", "Betaal nu");
            // All translated texts are HTML-encoded. The pay button points to the payment link
            // placeholder, which the caller replaces through the first reservation's superlinks.
            string lBody = $@"<div style='font-family:Segoe UI,Helvetica,Arial,sans-serif;font-size:14px;color:#111827;line-height:1.6;'>
    <p>{WebUtility.HtmlEncode(aMember.GetGreeting(false))}</p>
    <p>{WebUtility.HtmlEncode(lIntro)}</p>
    <table cellpadding='0' cellspacing='0' style='border-collapse:collapse;width:100%;max-width:560px;border:1px solid #e5e7eb;border-radius:10px;'>{lRows}
        <tr>
            <td colspan='2' style='padding:10px 12px;border-top:1px solid #e5e7eb;font-size:14px;color:#111827;font-weight:700;'>{WebUtility.HtmlEncode(lHeaderAmount)}</td>
            <td style='padding:10px 12px;border-top:1px solid #e5e7eb;font-size:14px;color:#111827;text-align:right;font-weight:700;white-space:nowrap;'>{lCurrency}{lTotal:N2}</td>
        </tr>
    </table>
    <p style='margin:24px 0;'><a href='[RESERVATIONSURL]' style='background:#2563eb;color:#ffffff;text-decoration:none;padding:12px 22px;border-radius:8px;font-weight:600;display:inline-block;'>{WebUtility.HtmlEncode(lButton)}</a></p>
    <p style='color:#6b7280;font-size:13px;'>{WebUtility.HtmlEncode(lFooter)}</p>
    <p>{WebUtility.HtmlEncode(lClubName)}</p>
</div>";
            return (lSubject, lBody);
        }

        /// <summary>
        /// Translates in the club's language and falls back to the given text when the translation
        /// is empty.
        /// </summary>
        string ClubText(string aId, string aFallback)
        {
            string lText = Translate(aId);
            return lText.Length > 0 ? lText : aFallback;
        }

        /// <summary>
        /// Same fallback rule as `ClubText`, but in the member's own language.
        /// </summary>
        static string MemberText(Member aMember, string aId, string aFallback)
        {
            string lText = aMember.Translate(aId);
            return lText.Length > 0 ? lText : aFallback;
        }
    }
}
