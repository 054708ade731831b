using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.DataLayer.DLSalesTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// All scalar state lives in _row, and a cal_group_id of 0 marks a row that has not been
    /// inserted yet; Update depends on that marker to choose between Insert and an in-place update.
    /// </summary>
    public class CalendarGroup : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>The slot length stored in the group's timespan column (the planner reads the same flags).</summary>
        public enum TimeSpan { OneHour = 256, ThirtyMin = 512, TwentyMin = 1024, FifteenMin = 2048, TenMin = 4096, FiveMin = 16384 }

        /// <summary>
        /// Single backing row for nearly every property. Refresh replaces it as a whole, and the
        /// row constructor stores the caller's row by reference, so property setters write into
        /// that caller's DataRow.
        /// </summary>
        private STCALENDARGROUPRow _row;


        /// <summary>
        /// The next nine fields are lazily filled child collections. Each getter builds its
        /// collection on first read, and the method that changes the matching link sets the field
        /// back to null so the following read queries the database again.
        /// </summary>
        private CalendarGroupRooms mCalRooms;
        private CalendarGroupEmployees mCalEmployees;
        private CalendarGroupAuthorisations mCalAuthorisations;
        private CalendarGroupSets mCalSets;
        private Rooms mRooms = null;
        private Employees mEmployees = null;
        private CalendarGroupSubs mCalendarGroupSubs = null;
        private CalendarGroupOptions mCalendarGroupOptions = null;
        private CalendarGroupMirrors mMirrors = null;
        /// <summary>
        /// Rows of item dates filled by FillHasItems for a date window. Null means not loaded;
        /// HasItems fills it on demand, and ClearHasItems and Refresh drop it.
        /// </summary>
        private STCALENDARHASACTIVITIESDataTable mHasActivities = null;

        /// <summary>
        /// Id comes straight from the row, so it stays 0 until Update inserts a new group and
        /// writes back the id; child methods called before that act on id 0.
        /// </summary>
        public override int Id { get { return _row.cal_group_id; } }

        public bool HasCalendarGroupSubs
        {
            // Reads the access rows through the cached CalendarGroupSubscriptions collection and
            // is true as soon as at least one subscription rule exists for this group.
            get { return (this.CalendarGroupSubscriptions.GetData() as DataTable).Rows.Count > 0; }
        }
        public bool HasCalendarGroupOptions
        {
            // Same test as HasCalendarGroupSubs, run against the cached option-access collection.
            get { return (this.CalendarGroupOptions.GetData() as DataTable).Rows.Count > 0; }
        }
        public bool HasMaxReservationsTotal
        {
            // A null max_reservations_total column means there is no total cap;
            // MaxReservationsTotal uses this check to return null instead of reading the column.
            get { return !_row.Ismax_reservations_totalNull(); }
        }

        public bool HasMaxPlacesInPeriod
        {
            // Only a positive max_places counts as a period limit; 0, the default for new groups,
            // means no limit. SelectOnlySingleActivity relies on this.
            get { return _row.max_places > 0; }
        }
        public int MaxLeadBookings
        {
            // A null column reads as 0. The setter always writes a value, so once set through this
            // property the column is no longer null.
            get { return _row.Ismax_lead_bookingsNull() ? 0 : _row.max_lead_bookings; }
            set { _row.max_lead_bookings = value; }
        }

        public bool AllowsLeadBookings
        {
            // Needs both a non-null column and a positive value. Null, 0 or a negative number all
            // give false, while MaxLeadBookings would still report 0 or the negative value.
            get { return !_row.Ismax_lead_bookingsNull() && _row.max_lead_bookings > 0; }
        }

        public int WebBookingView
        {
            // Null reads as 0; the setter always stores the given value.
            get { return _row.Isweb_booking_viewNull() ? 0 : _row.web_booking_view; }
            set { _row.web_booking_view = value; }
        }

        /// <summary>
        /// True when either member waiting lists or automatic shifting of the waiting list is
        /// switched on.
        /// </summary>
        public bool HasWaitingList { get { return this.WaitingListMember || this.AutoShiftWaitingList; } }

        /// <summary>
        /// The image format and size limit for the base class come from the public static fields
        /// below, so changing those statics affects every calendar group at once.
        /// </summary>
        protected override ImageFormat _imageFormat { get { return ImageFormat; } }
        protected override int _imageMaxSize { get { return ImageMaxSize; } }
        /// <summary>
        /// Always reports the group as not in use, whatever links or bookings exist.
        /// </summary>
        public override bool IsInUse() { return false; }

        public ImageInfo ImageInfo
        {
            get
            {
                // With no stored image hash there is nothing to serve, so null is returned instead
                // of an ImageInfo.
                if (!HasImage) return null;
                // The URL is only a query string carrying the entity type, the group id and the
                // file extension; the image hash travels with it in HashSha1.
                return new ImageInfo
                {
                    Url = string.Format("type=calendar_group&data={0}&format={1}", Id, ImageFormatExtension),
                    HashSha1 = ImageHash
                };
            }
        }

        /// <summary>
        /// Public and mutable: assigning another format changes both the format handed to the base
        /// class and the one used when LoadImage stores a picture in the cache.
        /// </summary>
        public static System.Drawing.Imaging.ImageFormat ImageFormat = System.Drawing.Imaging.ImageFormat.Png;
        public static int ImageMaxSize = 512;

        /// <summary>
        /// With id 0 a detached row is built with defaults and nothing touches the database; any
        /// other id loads the row and throws BLException with CalendarGroupNotFound when no row
        /// matches.
        /// </summary>
        public CalendarGroup(ConnectedUser aConnectedUser, int aCalGroupId = 0)
        {
            this.ConnectedUser = aConnectedUser;
            if (aCalGroupId == 0)
            {
                // A fresh table is created only so NewSTCALENDARGROUPRow has a schema. The row is
                // never added to it, and Update later sends the values through Insert arguments
                // rather than through this row.
                STCALENDARGROUPDataTable lTable = new STCALENDARGROUPDataTable();
                _row = lTable.NewSTCALENDARGROUPRow();
                // The 0 id is the new-group marker that Update tests before choosing Insert.
                _row.cal_group_id = 0;
                _row.calendar_view = 1;
                _row.days_upfront = 7;
                _row.max_reservations = 1;
                _row.show_max_available = true;
                _row.start_hour = 9;
                _row.start_minute = 0;
                _row.stop_hour = 22;
                _row.stop_minute = 0;
                // The column stores the enum flag, not minutes; GetTimeSpanMinutes turns
                // FifteenMin into a 15-minute grid for the slot methods.
                _row.timespan = (int)TimeSpan.FifteenMin;
                _row.visible_customer = true;
                _row.visible_mobile = true;
                _row.visible_web = true;
                _row.weeks_in_month = 2;
                _row.cal_group_description = string.Empty;
                _row.click_once_occupied = false;
                _row.show_note_above_desc = false;
                _row.show_member_above_desc = false;
                _row.substract_visit = false;
                _row.substract_visit_immediate = true;
                _row.print_ticket = false;
                _row.cancel_until_min = 0;
                _row.show_footer = false;
                _row.print_web = false;
                _row.max_places = 0;
                _row.max_places_time_quantity = 0;
                _row.max_places_time_unit = 0;
                _row.auto_shift_waitinglist = false;
                // The column is an int. WaitingListMember reads it with Convert.ToBoolean, which
                // treats any non-zero value as true, so a new group starts with the member waiting
                // list reported as on.
                _row.waiting_list_member_enabled = -1;
                _row.min_age = 0;
                _row.owner_id = 0;
                _row.racketsport_mode = false;
                _row.emp_mandatory = false;
                _row.web_show_count = true;
                _row.web_show_employee = false;
                _row.web_show_other_reservations = true;
                _row.web_show_room = false;
                _row.web_calendar_view = 0;
                _row.reservation_mode = 0;
                _row.reservation_until_min = 0;
                _row.customer_info = "";
                _row.points = true;
                _row.sub_active_mand_reservation = 0;
                _row.emp_view = false;
                _row.booking_wizard = false;
                _row.wizard_settings = "";
                _row.mirror_sales = false;
                _row.show_emp_schedule = false;
            }
            else
            {
                // The adapter is disposed after the query, but the returned row stays attached to
                // its table and remains usable.
                using (STCALENDARGROUPTableAdapter adapter = this.TableAdapters.CalendarGroupTableAdapter)
                {
                    var calendargroup = adapter.GetDataById(aCalGroupId);
                    // An id that no longer exists, or a deleted row the query excludes, ends
                    // construction with CalendarGroupNotFound instead of leaving _row null.
                    if (calendargroup.Rows.Count == 0) throw new BLException(ReturnCodes.CalendarGroupNotFound);
                    _row = (STCALENDARGROUPRow)calendargroup.Rows[0];
                }
            }
        }

        /// <summary>
        /// Reloads the row by the current Id and drops only the caches set to null below; the
        /// option, authorisation and set caches keep their current contents.
        /// </summary>
        public void Refresh()
        {
            using (STCALENDARGROUPTableAdapter adapter = this.TableAdapters.CalendarGroupTableAdapter)
            {
                var calendargroup = adapter.GetDataById(Id);
                // There is no not-found check here, so Refresh expects the row to still exist.
                _row = (STCALENDARGROUPRow)calendargroup.Rows[0];
                mRooms = null;
                mEmployees = null;
                mCalendarGroupSubs = null;
                mCalEmployees = null;
                mCalRooms = null;
                mHasActivities = null;
                mMirrors = null;
            }
        }

        /// <summary>
        /// Adopts the given row without loading anything; no existence check is made.
        /// </summary>
        public CalendarGroup(ConnectedUser aConnectedUser, STCALENDARGROUPRow aCalendarGroupRow)
        {
            this.ConnectedUser = aConnectedUser;
            _row = aCalendarGroupRow;
        }

        /// <summary>
        /// Looks the group up by its description and takes the first row returned; when nothing
        /// matches it throws the same not-found error as the id constructor.
        /// </summary>
        public CalendarGroup(ConnectedUser aConnectedUser, string aDescription)
        {
            this.ConnectedUser = aConnectedUser;
            using (STCALENDARGROUPTableAdapter adapter = this.TableAdapters.CalendarGroupTableAdapter)
            {
                var calendargroup = adapter.GetDataByDescription(aDescription);
                if (calendargroup.Rows.Count == 0) throw new BLException(ReturnCodes.CalendarGroupNotFound);
                _row = (STCALENDARGROUPRow)calendargroup.Rows[0];
            }
        }

        public override int OwnerId
        {
            // The owning club id; Owner resolves it through ConnectedUser.Clubs, and WriteHistory
            // and the data-layer calls use it to scope their writes and queries.
            get { return _row.owner_id; }
            set { _row.owner_id = value; }
        }

        public override int SequenceNo
        {
            // A null sequence number reads as 0, which is also the value Update passes to Insert
            // for a new group.
            get { return (_row.Isseq_noNull()) ? 0 : _row.seq_no; }
            set { _row.seq_no = value; }
        }

        public Club Owner
        {
            // Looked up on every read; the result depends on ConnectedUser.Clubs, which may not
            // contain the owner id.
            get { return this.ConnectedUser.Clubs.FindByClubId(OwnerId); }
        }

        public CalendarGroupSubs CalendarGroupSubscriptions
        {
            get
            {
                // Built with the Id as it is at first read; for a group that is not yet saved the
                // collection is tied to id 0 until something sets the field back to null.
                if (mCalendarGroupSubs == null) mCalendarGroupSubs = new CalendarGroupSubs(this.ConnectedUser, Id);
                return mCalendarGroupSubs;
            }
        }

        public CalendarGroupOptions CalendarGroupOptions
        {
            get
            {
                // Same lazy pattern as CalendarGroupSubscriptions; SetAccess sets this field back
                // to null after rewriting the option rules.
                if (mCalendarGroupOptions == null) mCalendarGroupOptions = new CalendarGroupOptions(this.ConnectedUser, Id);
                return mCalendarGroupOptions;
            }
        }

        public CalendarGroupMirrors Mirrors
        {
            get
            {
                // Loads only mirror links in which this group is the host on the planner side.
                if (mMirrors == null) mMirrors = new CalendarGroupMirrors(this.ConnectedUser, MirrorHostType.Planner, Id);
                return mMirrors;
            }
        }

        /// <summary>
        ///  PCPLUS-4170: koppel een bron-kalendergroep op de host naar deze slot-/kalendergroep.
        /// </summary>
        public void AddMirror(MirrorSourceType aSourceType, int aSourceCalId)
        {
            // A link that already exists is left as it is and not logged again, so calling
            // AddMirror twice writes one row.
            if (Mirrors.Contains(aSourceType, aSourceCalId)) return;
            using (STCALENDARGROUPMIRRORTableAdapter adapter = this.TableAdapters.CalendarGroupMirrorTableAdapter)
            {
                STCALENDARGROUPMIRRORDataTable lTable = new STCALENDARGROUPMIRRORDataTable();
                // The row is added to a throwaway table so its state becomes Added; adapter.Update
                // then sends it as an INSERT.
                STCALENDARGROUPMIRRORRow lRow = lTable.NewSTCALENDARGROUPMIRRORRow();
                lRow.host_type = (int)MirrorHostType.Planner;
                lRow.cal_group_id = Id;
                lRow.source_type = (int)aSourceType;
                lRow.source_cal_id = aSourceCalId;
                // The creation time comes from the entity's Now rather than from the database
                // clock.
                lRow.created_on = this.Now;
                lTable.AddSTCALENDARGROUPMIRRORRow(lRow);
                adapter.Update(lRow);
                // The cached mirror list is dropped so the next Mirrors read includes the new
                // link.
                mMirrors = null;
                // History gets an entry with an empty old value and the readable source name as
                // the new value.
                WriteChild("mirror", string.Empty, MirrorName(aSourceType, aSourceCalId));
            }
        }

        /// <summary>
        /// PCPLUS-4170: verwijder een gekoppelde bron-kalendergroep.
        /// </summary>
        public void RemoveMirror(MirrorSourceType aSourceType, int aSourceCalId)
        {
            CalendarGroupMirror lMirror = Mirrors.Find(aSourceType, aSourceCalId);
            // Removing a link that does not exist does nothing and writes no history.
            if (lMirror == null) return;
            using (STCALENDARGROUPMIRRORTableAdapter adapter = this.TableAdapters.CalendarGroupMirrorTableAdapter)
            {
                // The row is deleted by its mirror id, found through the cached Mirrors list,
                // which may be stale if another process changed the links.
                adapter.Delete(lMirror.Id);
                mMirrors = null;
                WriteChild("mirror", MirrorName(aSourceType, aSourceCalId), string.Empty);
            }
        }

        // Leesbare naam voor een spiegel-bron; een clubkalendergroep wordt via de id opgezocht.
        private string MirrorName(MirrorSourceType aSourceType, int aSourceCalId)
        {
            // For a planner source the readable name is the source group's description, for
            // example "Fitness zaal"; an unknown id gives "#42". Any other source type gives the
            // enum name and id, for example "Planner #42" style text such as "Sales #42".
            if (aSourceType == MirrorSourceType.Planner)
            {
                CalendarGroup lSource = this.ConnectedUser.CalendarGroups.FindById(aSourceCalId);
                return lSource?.Description ?? string.Format("#{0}", aSourceCalId);
            }
            return string.Format("{0} #{1}", aSourceType, aSourceCalId);
        }

        /// <summary>
        /// PCPLUS-4170: verwijder alle spiegels waarbij deze slot-/kalendergroep host of bron is.
        /// </summary>
        public void RemoveAllMirrors()
        {
            // Reads the entire mirror table and deletes, one call per row, every link where this
            // group is either the planner host or the planner source. The cost grows with the size
            // of the whole table, and no history entries are written for these deletions.
            using (STCALENDARGROUPMIRRORTableAdapter adapter = this.TableAdapters.CalendarGroupMirrorTableAdapter)
            {
                foreach (STCALENDARGROUPMIRRORRow lRow in adapter.GetData())
                {
                    // Host rows must have the planner host type and this group's id; a sales-side
                    // host with the same numeric id is not touched.
                    bool lHost = lRow.host_type == (int)MirrorHostType.Planner && lRow.cal_group_id == Id;
                    // The source test also requires the planner source type, so a sales calendar
                    // with the same numeric id as this group is kept.
                    bool lSource = lRow.source_type == (int)MirrorSourceType.Planner && lRow.source_cal_id == Id;
                    if (lHost || lSource) adapter.Delete(lRow.mirror_id);
                }
                // Dropping the cache after the loop lets the next Mirrors read reflect all the
                // deletions.
                mMirrors = null;
            }
        }

        [Translatable(TranslationType.CalendarGroupDescription)]
        public override string Description
        {
            get { return _row.cal_group_description; }
            // Descriptions longer than 50 characters are cut to 50 on assignment; Update still
            // rejects an empty description.
            set { _row.cal_group_description = Truncate(value, 50); }
        }

        [Translatable(TranslationType.CalendarGroupLongDescription)]
        public string LongDescription
        {
            // A null column reads as an empty string. Update passes this value to Insert, so a new
            // group stores an empty string rather than null.
            get { return _row.Islong_descriptionNull() ? string.Empty : _row.long_description; }
            set { _row.long_description = value; }
        }

        public string DescriptionTranslation(string aLangId)
        {
            // A translation that comes back as an empty string counts as missing, and the
            // untranslated description is used instead.
            var lDescr = ConnectedUser.Translations.Translate(Id, TranslationType.CalendarGroupDescription, aLangId);
            if (lDescr != string.Empty) return lDescr;
            return Description;
        }

        public string LongDescriptionTranslation(string aLangId)
        {
            // Same fallback rule as DescriptionTranslation, applied to the long description.
            var lDescr = ConnectedUser.Translations.Translate(Id, TranslationType.CalendarGroupLongDescription, aLangId);
            if (lDescr != string.Empty) return lDescr;
            return LongDescription;
        }

        public string CustomerInfo
        {
            // A null column reads as an empty string; new groups start with an empty string from
            // the constructor.
            get { return _row.Iscustomer_infoNull() ? string.Empty : _row.customer_info; }
            set { _row.customer_info = value; }
        }

        public bool HasAccess(Employee employee)
        {
            // The checks run in order: no planner right means no access at all; otherwise a group
            // with no authorisation rows is open to everyone; an employee without an access group
            // is let through; only then must the pair of access group and this group exist in the
            // authorisation table.
            if (!employee.AllowPlanner) return false;
            // Count goes through the cached CalendarAuthorisations, so an authorisation added by
            // another process is not seen until that cache is cleared.
            if (CalendarAuthorisations.Count == 0) return true;
            if (!employee.AccessGroupId.HasValue) return true;
            // Looks up the row by its composite key of access id and calendar-group id, so a rule
            // for another calendar group never matches.
            return CalendarAuthorisations.GetData().FindByaccess_idcal_group_id(employee.AccessGroupId.Value, Id) != null;
        }

        public int DaysUpfront
        {
            // Group-wide booking horizon in days; GetUpfrontDaysWithAccess and HasItems fall back
            // to it when no subscription-specific value applies.
            get { return _row.days_upfront; }
            set { _row.days_upfront = value; }
        }

        /// <summary>
        /// -1 means the count has not been loaded. Update, SetAccess, GrantSubscriptionAccess and
        /// the single-rule add methods set it back to -1 so the next read queries again.
        /// </summary>
        private int _CountAccessFrontDays = -1;

        public bool HasAccessWithUpFrontDays
        {
            get
            {
                // The stored-procedure count runs only on first use and is then cached for the
                // life of this object.
                if (_CountAccessFrontDays < 0)
                {
                    using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                    {
                        _CountAccessFrontDays = DLCalendarGroups.CountUpfrontdays(lConnection, Id).Value;
                    }


                }

                // Any positive count means at least one access rule defines its own upfront days,
                // which makes GetUpfrontDaysWithAccess consult the per-member query.
                return _CountAccessFrontDays > 0;
            }
        }

        // Per-member cache of the upfront days, valid for 30 s, so repeated calls skip the stored procedure.
        private readonly ConcurrentDictionary<int, (int? Days, DateTime CachedAt)>
                _upfrontDaysByMember = new ConcurrentDictionary<int, (int?, DateTime)>();

        // Hard cap on cache size: when the cap is reached, the whole cache is cleared.
        private const int cUpfrontDaysCacheMaxMembers = 2000;
        /// <summary>
        /// Entries older than this many seconds, measured against DateTime.UtcNow, are treated as
        /// missing and reloaded.
        /// </summary>
        private const int cUpfrontDaysCacheSeconds = 30;

        /// <summary>
        /// Returns the member-specific horizon when access rules define one, otherwise DaysUpfront.
        /// Example: member 7 asked at 10:00:00 UTC queries the database; a second call at 10:00:20
        /// reuses the cached value; a call at 10:00:31 queries again. Any exception is reported
        /// through SendClubError and the method returns 0.
        /// </summary>
        public int GetUpfrontDaysWithAccess(int aMemberId)
        {
            try
            {
                // Without any access rule carrying upfront days the per-member query is skipped
                // entirely and the group-wide value is returned.
                if (HasAccessWithUpFrontDays)
                {
                    int? lMaxPlusmin = null;

                    // A cached null also counts as a hit, so a member with no matching rule does
                    // not hit the database again within 30 seconds.
                    if (_upfrontDaysByMember.TryGetValue(aMemberId, out var lCached) &&
                        (DateTime.UtcNow - lCached.CachedAt).TotalSeconds < cUpfrontDaysCacheSeconds)
                    {
                        lMaxPlusmin = lCached.Days;
                    }
                    else
                    {
                        using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                        {
                            // The query is scoped by member, today's date from Now and this
                            // group's id.
                            lMaxPlusmin = (int?)DLCalendarGroups.SelectMaxDaysUpfrontByMemberId(lConnection, aMemberId, Now.Date, Id);
                        }

                        // When 2000 entries are reached the whole dictionary is emptied before the
                        // new entry goes in, so the cache drops to a single entry instead of
                        // evicting the oldest ones.
                        if (_upfrontDaysByMember.Count >= cUpfrontDaysCacheMaxMembers)
                        {
                            _upfrontDaysByMember.Clear();
                        }
                        _upfrontDaysByMember[aMemberId] = (lMaxPlusmin, DateTime.UtcNow);
                    }

                    // A null result from the query means no rule applies to this member, and
                    // control falls through to the group-wide DaysUpfront.
                    if (lMaxPlusmin != null)
                        return lMaxPlusmin.Value;
                }
                return DaysUpfront;
            }
            catch (Exception ex)
            {
                this.ConnectedUser.SendClubError(ex, "GetUpfrontDaysWithAccess", string.Format("aMemberId: {0}", aMemberId));
            }
            // Reached only after an exception was caught and reported; callers get 0 days rather
            // than an error.
            return 0;
        }

        public int GetCancelUntilMinutesWithAccess(int aMemberId)
        {
            // Unlike the upfront-days lookup this runs the query on every call, with no cache.
            int? lCancelUntilMin;
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                lCancelUntilMin = DLCalendarGroups.SelectCancelUntilMinWithAccess(lConnection, Id, aMemberId);
            }
            // A null result means no access rule gives this member its own cancellation limit, so
            // the group value CancelUntilMinutes applies.
            if (lCancelUntilMin != null)
                return lCancelUntilMin.Value;

            return CancelUntilMinutes;
        }

        public int MinimumAge
        {
            get { return _row.min_age; }
            set { _row.min_age = value; }
        }

        public int MaxReservationsMember
        {
            get
            {
                // A stored 0 reads as 1. Update passes this property to Insert, so a new group
                // saved with 0 is stored with 1.
                if (_row.max_reservations == 0) return 1;
                return _row.max_reservations;
            }
            set { _row.max_reservations = value; }
        }

        public int? RegistrationPageId
        {
            // Null maps to a null int? and back; assigning null clears the column.
            get { return _row.Isregistration_page_idNull() ? default(int?) : (int?)_row.registration_page_id; }
            set
            {
                if (value.HasValue)
                    _row.registration_page_id = value.Value;
                else
                    _row.Setregistration_page_idNull();
            }
        }

        public int View
        {
            get { return _row.calendar_view; }
            // Unlike the other setters this writes immediately through UpdateGroupView, before
            // Update is called and even when the value is unchanged.
            set
            {
                int lOldValue = _row.calendar_view;
                _row.calendar_view = value;
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                {
                    DLCalendarGroups.UpdateGroupView(lConnection, value, Id);
                }

                // History is written only for a real change on a group that already has an id;
                // with a null employee WriteHistory falls back to ChangedBy or the current
                // employee.
                if (lOldValue != value && Id > 0)
                {
                    WriteHistory(null, "calendar_view", FormatHistoryValue(lOldValue), FormatHistoryValue(value));
                }
            }
        }

        public int WebView
        {
            get { return _row.web_calendar_view; }
            set { _row.web_calendar_view = value; }
        }

        public bool ShowMirrorSales
        {
            get { return _row.mirror_sales; }
            set { _row.mirror_sales = value; }
        }

        public bool ShowEmployeeSchedule
        {
            get { return _row.show_emp_schedule; }
            set { _row.show_emp_schedule = value; }
        }

        public int ReservationEmailId
        {
            // A null mail id reads as 0; the same rule applies to the cancellation and webshop
            // mail ids below.
            get { return _row.Isreservation_mail_idNull() ? 0 : _row.reservation_mail_id; }
            set { _row.reservation_mail_id = value; }
        }

        public int CancellationEmailId
        {
            get { return _row.Iscancel_mail_idNull() ? 0 : _row.cancel_mail_id; }
            set { _row.cancel_mail_id = value; }
        }

        public int WebshopEmailId
        {
            get { return _row.Iswebshop_mail_idNull() ? 0 : _row.webshop_mail_id; }
            set { _row.webshop_mail_id = value; }
        }

        public int StartHour
        {
            get { return _row.start_hour; }
            set { _row.start_hour = value; }
        }

        public override void LoadImage()
        {
            // First tries the picture cache keyed by the image hash, the "CalendarGroup" category
            // and the file extension; a hit fills Image and marks it loaded and unchanged without
            // touching the database.
            if (HasImage)
            {
                Image lCachedImg = ClubUtilities.GetPictureFromCache(this.ImageHash, "CalendarGroup", this.ImageFormatExtension);
                if (lCachedImg != null)
                {
                    Image = lCachedImg;
                    mPictureLoaded = true;
                    ImageChanged = false;
                    return;
                }
            }
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // On a cache miss, or when there is no hash, the picture bytes are read from the
                // database.
                _picture = DLCalendarGroups.SelectImage(lConnection, Id);
            }
            mPictureLoaded = true;
            // Pictures stored without a hash get one computed and saved through UpdateImage, so
            // later loads can use the cache.
            if (_picture != null && _row.Ispicture_hashNull())
                UpdateImage();
            // A hash with no stored picture is stale; UpdateImage then clears the hash column
            // because _picture is null.
            if (_picture == null && HasImage)
            {
                UpdateImage();
            }
            else
            {
                // In every other case the loaded image is stored in the cache under the current
                // hash and the format from the static ImageFormat field.
                ClubUtilities.StorePictureInCache(this.ImageHash, "CalendarGroup", Image, ImageFormat);
            }
        }

        public override void UpdateImage()
        {
            // The old hash is captured first so a change can be written to history once the new
            // hash is known.
            string lOldValue = ImageHash;
            if (_picture == null)
            {
                // No picture means the hash column is set to null in the row and a null hash is
                // written to the database together with the empty picture.
                _row.Setpicture_hashNull();
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                {
                    DLCalendarGroups.UpdateImage(lConnection, _picture, null, Id);
                }
            }
            else
            {
                // The hash is computed from the picture bytes, so identical images get identical
                // hashes and share a cache entry.
                _row.picture_hash = ClubUtilities.Hash(_picture);
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                {
                    DLCalendarGroups.UpdateImage(lConnection, _picture, _row.picture_hash, Id);
                }
            }

            // History is written only when the cleaned hash really changed, for example from empty
            // to a new hash when a first picture is added.
            if (lOldValue != ImageHash)
            {
                WriteHistory(null, "picture", lOldValue, ImageHash);
            }
        }

        public override string ImageHash
        {
            // Reserved characters are removed from the stored hash, so the value returned here can
            // differ from the raw column; cache lookups and URLs use this cleaned form.
            get { return _row.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(_row.picture_hash); }
        }

        public int StopMinute
        {
            get { return _row.stop_minute; }
            set { _row.stop_minute = value; }
        }

        public int StopHour
        {
            // Midnight as a stop time reads as 24, so a day can run to the end. Example: stop
            // 00:00 gives hour 24, and the slot methods then add 24 hours to the date, giving
            // midnight of the next day; a stop of 00:30 keeps hour 0.
            get { return _row.stop_hour == 0 && this.StopMinute == 0 ? 24 : _row.stop_hour; }
            set { _row.stop_hour = value; }
        }

        public int StartMinute
        {
            get { return _row.start_minute; }
            set { _row.start_minute = value; }
        }

        public int Timespan
        {
            // The raw enum flag, not minutes; GetTimeSpanMinutes does the conversion and returns 0
            // for any value outside the enum.
            get { return _row.timespan; }
            set { _row.timespan = value; }
        }

        public bool PrintTicket
        {
            get { return _row.print_ticket; }
            set { _row.print_ticket = value; }
        }

        public bool RacketsportMode
        {
            get { return _row.racketsport_mode; }
            set { _row.racketsport_mode = value; }
        }

        public bool SubstractVisit
        {
            get { return _row.substract_visit; }
            set { _row.substract_visit = value; }
        }

        public bool SubstractVisitImmediate
        {
            get { return _row.substract_visit_immediate; }
            set { _row.substract_visit_immediate = value; }
        }

        public bool VisibleWeb
        {
            get { return _row.visible_web; }
            set { _row.visible_web = value; }
        }

        public bool Points
        {
            get { return _row.points; }
            set { _row.points = value; }
        }

        public bool AutoShiftWaitingList
        {
            get { return _row.auto_shift_waitinglist; }
            set { _row.auto_shift_waitinglist = value; }
        }

        public bool WaitingListMember
        {
            // Any non-zero int reads as true, including the -1 default; the setter writes 1 or 0.
            get { return Convert.ToBoolean(_row.waiting_list_member_enabled); }
            set { _row.waiting_list_member_enabled = Convert.ToInt32(value); }
        }

        public bool VisibleMobile
        {
            get { return _row.visible_mobile; }
            set { _row.visible_mobile = value; }
        }

        public bool VisibleTouchscreen
        {
            // Backed by the visible_customer column; Update passes it to Insert as the touchscreen
            // visibility flag.
            get { return _row.visible_customer; }
            set { _row.visible_customer = value; }
        }

        public bool ShowMaxAvailable
        {
            get { return _row.show_max_available; }
            set { _row.show_max_available = value; }
        }

        public bool ShowCountReservations
        {
            // Backed by the show_note_above_desc column, not by a count column.
            get { return _row.show_note_above_desc; }
            set { _row.show_note_above_desc = value; }
        }

        public int CancelUntilMinutes
        {
            get { return _row.cancel_until_min; }
            set { _row.cancel_until_min = value; }
        }

        public int ReservationUntilMinutes
        {
            get { return _row.reservation_until_min; }
            set { _row.reservation_until_min = value; }
        }

        public bool ShowMemoOnline
        {
            get { return _row.print_web; }
            set { _row.print_web = value; }
        }

        public bool ShowMemberAboveDescription
        {
            get { return _row.show_member_above_desc; }
            set { _row.show_member_above_desc = value; }
        }

        public bool ShowFooter
        {
            get { return _row.show_footer; }
            set { _row.show_footer = value; }
        }

        public bool OnlyNote
        {
            // Backed by click_once_occupied; Update passes it to Insert as an int of 1 or 0.
            get { return _row.click_once_occupied; }
            set { _row.click_once_occupied = value; }
        }

        public bool ShowOneTwoMemberMode
        {
            // A null column reads as true; otherwise only the value 1 is true. The setter always
            // writes 1 or 0, so the column is never null again after a write.
            get { return (_row.Isclick_once_occupied_member_idNull()) ? true : _row.click_once_occupied_member_id == 1; }
            set { if (value) { _row.click_once_occupied_member_id = 1; } else { _row.click_once_occupied_member_id = 0; } }
        }

        public bool EmployeeMandatory
        {
            get { return _row.emp_mandatory; }
            set { _row.emp_mandatory = value; }
        }

        public int WeeksInMonth
        {
            get { return _row.weeks_in_month; }
            set { _row.weeks_in_month = value; }
        }

        public int? MaxReservationsTotal
        {
            // Null when no total cap is stored; assigning null clears the column again.
            get { return HasMaxReservationsTotal ? _row.max_reservations_total : default(int?); }
            set
            {
                if (value.HasValue)
                    _row.max_reservations_total = value.Value;
                else
                    _row.Setmax_reservations_totalNull();
            }
        }

        public int MaxPlacesInPeriod
        {
            get { return _row.max_places; }
            set { _row.max_places = value; }
        }

        public int MaxPlacesInPeriodQuantity
        {
            get { return _row.max_places_time_quantity; }
            set { _row.max_places_time_quantity = value; }
        }

        public TimeUnit MaxPlacesUnitInPeriod
        {
            // Stored as the enum's int value and cast back on read; the default 0 is read as
            // whatever TimeUnit member has the value 0.
            get { return (TimeUnit)_row.max_places_time_unit; }
            set { _row.max_places_time_unit = (int)value; }
        }
        public int HoursUpfront
        {
            // Null reads as 0 for both the hours and minutes upfront; Insert receives these
            // fallback values for a new group.
            get { return _row.Ishours_upfrontNull() ? 0 : _row.hours_upfront; }
            set { _row.hours_upfront = value; }
        }

        public int MinutesUpfront
        {
            get { return _row.Ismin_upfrontNull() ? 0 : _row.min_upfront; }
            set { _row.min_upfront = value; }
        }

        public bool WebShowReservationOthers
        {
            get { return _row.web_show_other_reservations; }
            set { _row.web_show_other_reservations = value; }
        }

        public bool WebShowCountBookings
        {
            get { return _row.web_show_count; }
            set { _row.web_show_count = value; }
        }

        public bool WebShowRooms
        {
            get { return _row.web_show_room; }
            set { _row.web_show_room = value; }
        }

        public bool WebShowEmployee
        {
            get { return _row.web_show_employee; }
            set { _row.web_show_employee = value; }
        }

        public bool CancelSendSMS
        {
            // A null column reads as false, so SMS on cancellation is only sent when the flag was
            // set to true.
            get { return !_row.Issend_cancel_smsNull() && _row.send_cancel_sms; }
            set { _row.send_cancel_sms = value; }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            // An empty description is rejected before any database call.
            if (Description.Length == 0)
                throw new BLException(ReturnCodes.DescriptionMandatory);
            // The colour mode goes to Insert as an int, 1 for full colour and 0 otherwise.
            int lFullValue = 0;
            if (FullColorMode)
                lFullValue = 1;
            using (STCALENDARGROUPTableAdapter adapter = this.TableAdapters.CalendarGroupTableAdapter)
            {
                // Captured before the insert because the insert writes the new id into the row,
                // which would make the later history branch see an existing group.
                bool isNew = _row.cal_group_id == 0;
                // Changed columns are collected from the row before saving, since saving may
                // accept the changes and lose the original values; new groups skip this.
                var lChanges = isNew ? null : BusinessObject.CollectRowChanges(_row);

                // Een nieuwe kalendergroep wordt via Insert toegevoegd; daarna wordt de id opgehaald.
                if (_row.cal_group_id == 0)
                {
                    // A new group is inserted from property values, not from the row, so getter
                    // fallbacks are stored: for example MaxReservationsMember gives 1 for a stored
                    // 0 and MinutesShiftWaitlist gives 60 for null. The argument order must match
                    // the adapter's Insert parameters exactly.
                    adapter.Insert(
                        Description,
                        View,
                        VisibleTouchscreen,
                        Timespan,
                        StopMinute,
                        StopHour,
                        StartMinute,
                        StartHour,
                        VisibleWeb,
                        VisibleMobile,
                        DaysUpfront,
                        MaxReservationsMember,
                        WeeksInMonth,
                        ShowMaxAvailable,
                        Convert.ToInt32(OnlyNote),
                        false,
                        ShowCountReservations,
                        ShowMemberAboveDescription,
                        SubstractVisit,
                        PrintTicket,
                        CancelUntilMinutes,
                        ShowFooter,
                        ShowMemoOnline,
                        MaxPlacesInPeriod,
                        MaxPlacesInPeriodQuantity,
                        (int)MaxPlacesUnitInPeriod,
                        AutoShiftWaitingList,
                        MinimumAge,
                        Convert.ToInt32(WaitingListMember),
                        SubstractVisitImmediate,
                        OwnerId,
                        RacketsportMode,
                        EmployeeMandatory,
                        MaxReservationsTotal,
                        HoursUpfront,
                        MinutesUpfront,
                        WebShowRooms,
                        WebShowEmployee,
                        WebShowCountBookings,
                        WebShowReservationOthers,
                        MinutesShiftWaitlist,
                        this.WebView,
                        (int)this.ReservationMode,
                        ReservationUntilMinutes,
                        CustomerInfo,
                        true,
                        0,
                        ReservationStartDate,
                        BookingWizard,
                        EmployeeView,
                        lFullValue,
                        null,
                        (int)this.BookingWizardType,
                        (int)this.QRCalendarType,
                        null,
                        ReservationEmailId,
                        CancellationEmailId,
                        WebshopEmailId,
                        BookingWizardRedirectUrl,
                        CancelSendSMS,
                        null,
                        ShowMirrorSales,
                        ShowEmployeeSchedule,
                        this.RegistrationPageId,
                        this.LongDescription,
                        this.SequenceNo,
                        _row.Ismax_lead_bookingsNull() ? default(int?) : (int?)_row.max_lead_bookings,
                        _row.Isweb_booking_viewNull() ? default(int?) : (int?)_row.web_booking_view
                    );
                    using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                    {
                        // The new id is read back as the last group id for this owner and written
                        // into the row, so Id is valid for the history and image writes that
                        // follow.
                        _row.cal_group_id = DLCalendarGroups.SelectLastCalGroupId(lConnection, OwnerId).Value;
                    }
                }
                else
                {
                    // For an existing group the adapter writes the row's changed columns back.
                    adapter.Update(_row);
                }
                // A new group gets a single "add" entry holding its description; an existing group
                // gets one history entry per changed column with old and new values.
                if (isNew)
                    WriteHistory(aEmployee, Translate("BtnAdd"), string.Empty, Description);
                else
                    foreach (var lChange in lChanges)
                        WriteHistory(aEmployee, lChange.ValueType, lChange.OldValue, lChange.NewValue);
                // Saved settings may change the access picture, so the cached count of rules with
                // upfront days is reloaded on next use.
                _CountAccessFrontDays = -1;
                // The image is also written for every new group, so a picture set before the first
                // save is stored once the id exists.
                if (ImageChanged || isNew)
                {
                    UpdateImage();
                    ImageChanged = false;
                }
                return new ReturnModel();
            }
        }

        private void WriteChild(string aType, string aOldValue, string aNewValue)
        {
            // Child-link changes pass a null employee, so the author comes from ChangedBy or the
            // current employee.
            this.WriteHistory(null, aType, aOldValue, aNewValue);
        }

        // Leesbare namen opzoeken; een onbekend item valt terug op de id.
        private string RoomName(string aRoomId)
        {
            int lId;
            // Non-numeric ids are returned as given; a numeric id that is not found gives "#"
            // followed by the id, for example "#12".
            if (!int.TryParse(aRoomId, out lId)) return aRoomId;
            return this.ConnectedUser.Rooms.FindById(lId)?.Description ?? "#" + aRoomId;
        }

        private string AuthorisationName(string aAccessId)
        {
            int lId;
            // Same rule as RoomName, resolved against the access groups.
            if (!int.TryParse(aAccessId, out lId)) return aAccessId;
            return this.ConnectedUser.AccessGroups.FindById(lId)?.Description ?? "#" + aAccessId;
        }

        private List<BusinessObject.ChildState> RoomStates()
        {
            // Loads this group's room links and turns each row into a ChildState keyed by room_id
            // with the room's readable name; the set methods use it as the before snapshot for
            // logging.
            return BusinessObject.ChildStates(LoadRows(t => TableAdapters.CalendarGroupRoomTableAdapter.FillByCalGroupId((STCALENDARGROUPROOMDataTable)t, Id), new STCALENDARGROUPROOMDataTable()), DataRowVersion.Current, new[] { "room_id" }, (r, v) => RoomName(BusinessObject.Cell(r, "room_id", v)));
        }

        private List<BusinessObject.ChildState> EmployeeStates()
        {
            // Same snapshot for employee links, keyed by emp_id with the employee's name.
            return BusinessObject.ChildStates(LoadRows(t => TableAdapters.CalendarGroupEmployeeTableAdapter.FillByCalGroupId((STCALENDARGROUPEMPLOYEEDataTable)t, Id), new STCALENDARGROUPEMPLOYEEDataTable()), DataRowVersion.Current, new[] { "emp_id" }, (r, v) => EmployeeName(BusinessObject.Cell(r, "emp_id", v)));
        }

        private List<BusinessObject.ChildState> SetStates()
        {
            // Snapshot of activity-set links keyed by set_id with the activity name.
            return BusinessObject.ChildStates(LoadRows(t => TableAdapters.CalendarGroupSetTableAdapter.FillByCalGroupId((STCALENDARGROUPSETDataTable)t, Id), new STCALENDARGROUPSETDataTable()), DataRowVersion.Current, new[] { "set_id" }, (r, v) => BusinessObject.ActivityName(BusinessObject.Cell(r, "set_id", v)));
        }

        private List<BusinessObject.ChildState> AuthorisationStates()
        {
            using (STCALENDARGROUPAUTHORISATIONTableAdapter adapter = this.TableAdapters.CalendarGroupAuthorisationTableAdapter)
            {
                // The whole authorisation table is loaded, not only this group's rows.
                var lTable = adapter.GetData();
                // Vergelijk enkel met de rijen van deze kalendergroep.
                var lAll = BusinessObject.ChildStates(lTable, DataRowVersion.Current, new[] { "access_id" }, (r, v) => AuthorisationName(BusinessObject.Cell(r, "access_id", v)));
                // Collects the access ids that belong to this group, then keeps only states whose
                // key is in that set, so authorisations of other groups drop out of the snapshot.
                var lMine = new HashSet<string>(BusinessObject.RowsOf(lTable, DataRowVersion.Current).Where(r => Convert.ToInt32(r["cal_group_id"]) == Id).Select(r => BusinessObject.Cell(r, "access_id", DataRowVersion.Current)));
                return lAll.Where(s => lMine.Contains(s.Key)).ToList();
            }
        }

        private List<BusinessObject.ChildState> SubAccessStates()
        {
            // Besides the sub_id key, five limit columns are captured so that a changed limit on
            // an existing rule can be logged, not only added or removed rules.
            return BusinessObject.ChildStates(LoadRows(t => TableAdapters.CalendarGroupAccessTableAdapter.FillByCalGroupId((STCALENDARGROUPACCESSDataTable)t, Id), new STCALENDARGROUPACCESSDataTable()), DataRowVersion.Current, new[] { "sub_id" }, (r, v) => SubscriptionName(BusinessObject.Cell(r, "sub_id", v)), "days_upfront", "max_reservations", "max_places_time_quantity", "max_places_time_unit", "cancel_until_min");
        }

        private List<BusinessObject.ChildState> OptionAccessStates()
        {
            // Option rules are keyed by option_id and carry days_upfront as their only compared
            // column.
            return BusinessObject.ChildStates(LoadRows(t => TableAdapters.CalendarGroupOptionAccessTableAdapter.FillByCalGroupId((STCALENDARGROUPOPTIONACCESSDataTable)t, Id), new STCALENDARGROUPOPTIONACCESSDataTable()), DataRowVersion.Current, new[] { "option_id" }, (r, v) => OptionName(BusinessObject.Cell(r, "option_id", v), "0"), "days_upfront");
        }

        private static T LoadRows<T>(Action<DataTable> aFill, T aTable) where T : DataTable
        {
            // Runs the adapter fill passed in and hands back the same typed table, so a load can
            // be written as a single expression.
            aFill(aTable);
            return aTable;
        }

        private static string Opt(int? aValue)
        {
            // Null becomes an empty string so the logged limit values match the empty cells in the
            // before snapshot.
            return aValue == null ? string.Empty : aValue.Value.ToString();
        }

        // Voeg enkel de nieuwe rijen toe en schrap de weggevallen rijen.
        private static void ApplyChildDiff<T>(IEnumerable<BusinessObject.ChildState> aBefore, Func<string, T> aParse, List<T> aNew, IEqualityComparer<T> aComparer, Action<T> aDelete, Action<T> aInsert)
        {
            // Keys from the before snapshot are parsed back into ids with aParse; with int.Parse a
            // non-numeric key throws. Example: before {1,2,3} and new [2,4] deletes 1 and 3,
            // inserts 4 and leaves 2 untouched.
            var lOld = new HashSet<T>(aBefore.Select(s => aParse(s.Key)), aComparer);
            var lKeep = new HashSet<T>(aNew, aComparer);
            // All deletions run before any insertion.
            foreach (var lGone in lOld.Where(k => !lKeep.Contains(k)))
                aDelete(lGone);
            // Inserts follow the order of aNew, which the callers have already made distinct.
            foreach (var lAdded in aNew.Where(k => !lOld.Contains(k)))
                aInsert(lAdded);
        }

        /// <summary>
        /// PCPLUS-5044: stel de gekoppelde ruimtes in; alleen de verschillen worden geschreven
        /// en enkel die krijgen een wijzigings-logregel.
        /// </summary>
        public void SetRooms(IEnumerable<int> aRoomIds)
        {
            // A null list counts as empty and so removes every room link; duplicate ids are
            // dropped before comparing.
            var lNew = (aRoomIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            // The snapshot is taken before any write so logging can compare the old links with the
            // new list.
            var lBefore = RoomStates();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // All deletes and inserts share one connection and are issued one by one, so a
                // failure part-way leaves the earlier statements applied.
                ApplyChildDiff(lBefore, int.Parse, lNew, EqualityComparer<int>.Default,
                    r => DLCalendarGroupRooms.DeleteRoomCalGroup(lConnection, r, Id),
                    r => DLCalendarGroupRooms.InsertRoom(lConnection, r, Id));
            }
            // Both this object's room cache and the user-wide room-link cache are cleared so every
            // reader reloads.
            mCalRooms = null;
            this.ConnectedUser.CalendarGroupRooms = null;
            // Only the differences between the snapshot and the new list produce history entries,
            // each through WriteChild.
            BusinessObject.LogChildChanges("room", lBefore, lNew.Select(r => new BusinessObject.ChildState(r.ToString(), RoomName(r.ToString()))), WriteChild);
        }

        // PCPLUS-5044: zie SetRooms — enkel de verschillende koppelingen worden geschreven en gelogd.
        public void SetEmployees(IEnumerable<int> aEmpIds)
        {
            // Same flow as SetRooms, using the employee adapter; inserted links get the flag true.
            var lNew = (aEmpIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            var lBefore = EmployeeStates();
            using (STCALENDARGROUPEMPLOYEETableAdapter adapterEmp = this.TableAdapters.CalendarGroupEmployeeTableAdapter)
            {
                ApplyChildDiff(lBefore, int.Parse, lNew, EqualityComparer<int>.Default,
                    e => adapterEmp.Delete(e, Id),
                    e => adapterEmp.Insert(e, Id, true));
                mEmployees = null;
                this.ConnectedUser.CalendarGroupEmps = null;
                BusinessObject.LogChildChanges("employee", lBefore, lNew.Select(e => new BusinessObject.ChildState(e.ToString(), EmployeeName(e.ToString()))), WriteChild);
            }
        }

        // PCPLUS-5044: zie SetRooms — enkel de verschillende koppelingen worden geschreven en gelogd.
        public void SetSets(IEnumerable<string> aSetIds)
        {
            // Blank ids are discarded and duplicates are removed ignoring case, and the same
            // comparer drives the diff, so "ABC" and "abc" count as the same activity.
            var lNew = (aSetIds ?? Enumerable.Empty<string>()).Where(s => !string.IsNullOrWhiteSpace(s)).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            var lBefore = SetStates();
            using (STCALENDARGROUPSETTableAdapter adapterSet = this.TableAdapters.CalendarGroupSetTableAdapter)
            {
                ApplyChildDiff(lBefore, s => s, lNew, StringComparer.OrdinalIgnoreCase,
                    s => adapterSet.Delete(s, Id),
                    s => adapterSet.Insert(s, Id));
                mCalSets = null;
                this.ConnectedUser.CalendarGroupSets = null;
                BusinessObject.LogChildChanges("activity", lBefore, lNew.Select(s => new BusinessObject.ChildState(s, BusinessObject.ActivityName(s))), WriteChild);
            }
        }

        // PCPLUS-5044: zie SetRooms — enkel de verschillende koppelingen worden geschreven en gelogd.
        public void SetAuthorisations(IEnumerable<int> aAccessIds)
        {
            // Same flow as SetRooms for authorisations; inserted links get the value 1.
            var lNew = (aAccessIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            var lBefore = AuthorisationStates();
            using (STCALENDARGROUPAUTHORISATIONTableAdapter adapterAuth = this.TableAdapters.CalendarGroupAuthorisationTableAdapter)
            {
                ApplyChildDiff(lBefore, int.Parse, lNew, EqualityComparer<int>.Default,
                    a => adapterAuth.Delete(a, Id),
                    a => adapterAuth.Insert(a, Id, 1));
                mCalAuthorisations = null;
                this.ConnectedUser.CalendarAuthorisations = null;
                BusinessObject.LogChildChanges("authorisation", lBefore, lNew.Select(a => new BusinessObject.ChildState(a.ToString(), AuthorisationName(a.ToString()))), WriteChild);
            }
        }

        // PCPLUS-5044: de reservatieregels worden vervangen en per rij gelogd.
        public void SetAccess(IEnumerable<(int SubId, int? MaxDays, int? MaxReservations, int? MaxPlacesQuantity, int? MaxPlacesUnit, int? CancelUntilMin)> aSubs, IEnumerable<(int OptionId, int? MaxDays)> aOptions)
        {
            // A booking-access snapshot is taken before anything changes so
            // BookingAccess.LogChange can record the whole difference at the end.
            var lAccessBefore = BookingAccess.Snapshot(this);
            // A null subscription list leaves the subscription rules untouched, while an empty
            // list deletes all of them.
            if (aSubs != null)
            {
                // When a subscription id appears more than once the last entry wins. Example: (5,
                // 10 days) followed by (5, 14 days) stores 14 days for subscription 5.
                var lSubs = aSubs.GroupBy(s => s.SubId).Select(g => g.Last()).ToList();
                var lBeforeS = SubAccessStates();
                using (STCALENDARGROUPACCESSTableAdapter lAdapter = this.TableAdapters.CalendarGroupAccessTableAdapter)
                {
                    using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                    {
                        // Unlike the diff-based setters this deletes every subscription rule of
                        // the group and inserts the full list again, so each row is rewritten.
                        DLCalendarGroupAccess.DeleteByCalGroup_id(lConnection, Id);
                    }
                    foreach (var lSub in lSubs)
                        lAdapter.Insert(Id, lSub.SubId, lSub.MaxDays, lSub.MaxReservations, lSub.MaxPlacesQuantity, lSub.MaxPlacesUnit, lSub.CancelUntilMin);
                    // The new states carry the same five columns as SubAccessStates, so
                    // LogChildChanges can compare limits as well as keys.
                    BusinessObject.LogChildChanges("access", lBeforeS, lSubs.Select(s => new BusinessObject.ChildState(s.SubId.ToString(), SubscriptionName(s.SubId.ToString()), new Dictionary<string, string> { { "days_upfront", Opt(s.MaxDays) }, { "max_reservations", Opt(s.MaxReservations) }, { "max_places_time_quantity", Opt(s.MaxPlacesQuantity) }, { "max_places_time_unit", Opt(s.MaxPlacesUnit) }, { "cancel_until_min", Opt(s.CancelUntilMin) } })), WriteChild);
                }
            }
            // Option rules follow the same rules: null leaves them alone, empty removes all, and
            // duplicate option ids keep the last entry.
            if (aOptions != null)
            {
                var lOptions = aOptions.GroupBy(o => o.OptionId).Select(g => g.Last()).ToList();
                var lBeforeO = OptionAccessStates();
                using (STCALENDARGROUPOPTIONACCESSTableAdapter lAdapter = this.TableAdapters.CalendarGroupOptionAccessTableAdapter)
                {
                    using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                    {
                        DLCalendarGroupOptionAccess.DeleteByCalGroupId(lConnection, Id);
                    }
                    foreach (var lOption in lOptions)
                        lAdapter.Insert(Id, lOption.OptionId, lOption.MaxDays);
                    BusinessObject.LogChildChanges("access.option", lBeforeO, lOptions.Select(o => new BusinessObject.ChildState(o.OptionId.ToString(), OptionName(o.OptionId.ToString(), "0"), new Dictionary<string, string> { { "days_upfront", Opt(o.MaxDays) } })), WriteChild);
                }
            }
            // After the rewrite the cached upfront-days count and both lazy access collections are
            // dropped.
            _CountAccessFrontDays = -1;
            mCalendarGroupSubs = null;
            mCalendarGroupOptions = null;
            // The after snapshot is compared with the one taken at the start, with ChangedBy as
            // the author.
            BookingAccess.LogChange(ConnectedUser, lAccessBefore, BookingAccess.Snapshot(this), ChangedBy);
        }

        // Kent een reservatieregel toe voor een beperkte kalendergroep en geeft terug
        // of er een regel toegekend werd.
        public bool GrantSubscriptionAccess(int aSubId)
        {
            var lAccessBefore = BookingAccess.Snapshot(this);
            // When the helper inserts no rule the method returns false right away, without
            // clearing caches or writing history.
            if (!BookingAccess.InsertCalendarSubIfRestricted(this.ConnectedUser, Id, aSubId))
                return false;
            _CountAccessFrontDays = -1;
            mCalendarGroupSubs = null;
            WriteChild("access", string.Empty, SubscriptionName(aSubId.ToString()));
            BookingAccess.LogChange(ConnectedUser, lAccessBefore, BookingAccess.Snapshot(this), ChangedBy);
            return true;
        }

        // PCPLUS-5044: elke verwijderde koppeling krijgt een eigen historiekregel.
        public void RemoveAllSets()
        {
            // The snapshot is taken before the bulk delete so every removed set gets its own
            // history entry with an empty new value.
            var lBefore = SetStates();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                DLCalendarGroupActivities.DeleteByCalGroupId(lConnection, Id);
            this.ConnectedUser.CalendarGroupSets = null;
            mCalSets = null;
            // Comparing the snapshot with an empty list makes every previous link show up as
            // removed.
            BusinessObject.LogChildChanges("activity", lBefore, System.Linq.Enumerable.Empty<BusinessObject.ChildState>(), WriteChild);
        }

        // PCPLUS-5044: zie RemoveAllSets.
        public void RemoveAllRooms()
        {
            // Same pattern as RemoveAllSets for rooms, clearing both room caches.
            var lBefore = RoomStates();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                DLCalendarGroupRooms.DeleteByCalGroupId(lConnection, Id);
            this.ConnectedUser.CalendarGroupRooms = null;
            mCalRooms = null;
            BusinessObject.LogChildChanges("room", lBefore, System.Linq.Enumerable.Empty<BusinessObject.ChildState>(), WriteChild);
        }

        // PCPLUS-5044: zie RemoveAllSets.
        public void RemoveAllEmployees()
        {
            // Same pattern for employee links.
            var lBefore = EmployeeStates();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                DLCalendarGroupEmployees.DeleteByCalGroupId(lConnection, Id);
            mEmployees = null;
            this.ConnectedUser.CalendarGroupEmps = null;
            BusinessObject.LogChildChanges("employee", lBefore, System.Linq.Enumerable.Empty<BusinessObject.ChildState>(), WriteChild);
        }

        // PCPLUS-5044: zie RemoveAllSets.
        public void RemoveAllAuthorisations()
        {
            // Same pattern for authorisations; the snapshot already holds only this group's rows.
            var lBefore = AuthorisationStates();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                DLCalendarGroupAuthorisations.DeleteByCalGroupId(lConnection, Id);
            mCalAuthorisations = null;
            this.ConnectedUser.CalendarAuthorisations = null;
            BusinessObject.LogChildChanges("authorisation", lBefore, System.Linq.Enumerable.Empty<BusinessObject.ChildState>(), WriteChild);
        }

        // PCPLUS-5044: zie RemoveAllSets.
        public void RemoveAllAccess()
        {
            // Both snapshots are taken before the deletes, then subscription and option rules are
            // removed in one connection and logged as removed, followed by the overall
            // booking-access change.
            var lAccessBefore = BookingAccess.Snapshot(this);
            var lBeforeS = SubAccessStates();
            var lBeforeO = OptionAccessStates();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                DLCalendarGroupAccess.DeleteByCalGroup_id(lConnection, Id);
                DLCalendarGroupOptionAccess.DeleteByCalGroupId(lConnection, Id);
            }
            BusinessObject.LogChildChanges("access", lBeforeS, System.Linq.Enumerable.Empty<BusinessObject.ChildState>(), WriteChild);
            BusinessObject.LogChildChanges("access.option", lBeforeO, System.Linq.Enumerable.Empty<BusinessObject.ChildState>(), WriteChild);
            BookingAccess.LogChange(ConnectedUser, lAccessBefore, BookingAccess.Snapshot(this), ChangedBy);
        }

        public void RemoveRoom(int aRoomId)
        {
            // Deletes one room link; a room that was not linked still produces a history entry for
            // its removal.
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                DataLayer.DLCalendarGroupRooms.DeleteRoomCalGroup(lConnection, aRoomId, Id);
            }
            // Only this object's room cache is cleared here.
            mCalRooms = null;
            WriteChild("room", RoomName(aRoomId.ToString()), string.Empty);
        }

        public void RemoveSet(string aSetId)
        {
            using (STCALENDARGROUPSETTableAdapter adapterSet = this.TableAdapters.CalendarGroupSetTableAdapter)
            {
                // Deletes one set link by set id and group id; the history entry uses the activity
                // name.
                adapterSet.Delete(aSetId, Id);
                mCalSets = null;
                WriteChild("activity", BusinessObject.ActivityName(aSetId), string.Empty);
            }
        }

        public void AddEmployee(int aEmpId)
        {
            using (STCALENDARGROUPEMPLOYEETableAdapter adapterEmp = this.TableAdapters.CalendarGroupEmployeeTableAdapter)
            {
                // Inserts the link without checking whether it already exists.
                adapterEmp.Insert(aEmpId, Id, true);
                mEmployees = null;
                this.ConnectedUser.CalendarGroupEmps = null;
                WriteChild("employee", string.Empty, EmployeeName(aEmpId.ToString()));
            }
        }

        public void AddAuthorisation(int aAccessId)
        {
            using (STCALENDARGROUPAUTHORISATIONTableAdapter adapterAuth = this.TableAdapters.CalendarGroupAuthorisationTableAdapter)
            {
                // Inserts one authorisation with the value 1, the same value SetAuthorisations
                // uses.
                adapterAuth.Insert(aAccessId, Id, 1);
                mCalAuthorisations = null;
                this.ConnectedUser.CalendarAuthorisations = null;
                WriteChild("authorisation", string.Empty, AuthorisationName(aAccessId.ToString()));
            }
        }

        public void AddRoom(int aRoomId)
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // Inserts one room link without a duplicate check, then clears both room caches.
                DLCalendarGroupRooms.InsertRoom(lConnection, aRoomId, Id);
            }
            mCalRooms = null;
            this.ConnectedUser.CalendarGroupRooms = null;
            WriteChild("room", string.Empty, RoomName(aRoomId.ToString()));
        }

        public void AddSet(string aSetId)
        {
            using (STCALENDARGROUPSETTableAdapter adapterSet = this.TableAdapters.CalendarGroupSetTableAdapter)
            {
                // Inserts one set link without a duplicate check, then clears both set caches.
                adapterSet.Insert(aSetId, Id);
                mCalSets = null;
                this.ConnectedUser.CalendarGroupSets = null;
                WriteChild("activity", string.Empty, BusinessObject.ActivityName(aSetId));
            }
        }
        public int MinutesShiftWaitlist
        {
            // A null column reads as 60 minutes, and Update passes this value to Insert for new
            // groups.
            get { return _row.Isminutes_waitlist_shiftNull() ? 60 : _row.minutes_waitlist_shift; }
            set { _row.minutes_waitlist_shift = value; }
        }

        public Employees Employees
        {
            get
            {
                // Built with this group's id and cached until Refresh or an employee-link change
                // sets it to null.
                if (mEmployees == null)
                    mEmployees = new Employees(this.ConnectedUser, "", Id, 0);
                return mEmployees;
            }
        }

        /// <summary>
        /// Deletes all calendar items of this group but keeps the group and its links; no history
        /// is written.
        /// </summary>
        public void Clean()
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                DataLayer.DLCalendarItems.DeleteByGroup(lConnection, Id);
            }
        }
        public override bool Delete(string aEmployee = "")
        {
            // The log line is written first, using the description before anything is removed.
            InsertLoggingInformation("Calendar " + Description + " was deleted by " + aEmployee, "Delete");
            // Each RemoveAll call logs its own removed links; mirrors are deleted without history.
            RemoveAllEmployees();
            RemoveAllRooms();
            RemoveAllSets();
            RemoveAllAuthorisations();
            RemoveAllMirrors();

            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // The group row itself goes last, after its child links.
                DataLayer.DLCalendarGroups.DeleteGroup(lConnection, Id);
            }

            // The removal entry keeps the description as old value, and the user-wide group list
            // is cleared so it reloads without this group.
            WriteHistory(aEmployee, Translate("btnRemove"), Description, string.Empty);
            this.ConnectedUser.CalendarGroups = null;
            return true;
        }

        public ReturnModel MarkAsDeleted(Employee employee)
        {
            // Without the planner-settings right nothing is written and a no-access model is
            // returned.
            if (!employee.AllowPlannerSettings)
                return ReturnModelNoAccessEmployee;
            this.InsertLoggingInformation(string.Format("Calendar [{0}] was marked to be deleted by {1}", Description, employee.FullName), "MarkAsDeleted");
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // Stores Now as the deletion time instead of removing the row; the history entry
                // records that same time.
                DLCalendarGroups.MarkAsDeleted(lConnection, Now, Id);
            }
            WriteHistory(employee.FullName, "deleted", string.Empty, FormatHistoryValue(Now));
            this.ConnectedUser.CalendarGroups = null;
            return ReturnModelSuccess;
        }

        /// <summary>
        /// PCPLUS-5075: hoeveel lessen, reservaties en wachtlijstinschrijvingen erbij betrokken zijn.
        /// </summary>
        public CalendarGroupDeleteImpact GetDeleteImpact()
        {
            // Counts, in one query: all lessons of the group, lessons not cancelled that start at
            // or after now, reservations not cancelled on any of its lessons, and waiting-list
            // entries on lessons starting at or after now. Lessons whose deleted column is set are
            // excluded from every count.
            var lImpact = new CalendarGroupDeleteImpact();
            // Uses its own connection built from the connection string and opens it explicitly
            // before running the query.
            using (SqlConnection lConnection = new SqlConnection(this.ConnectedUser.ConnectionString))
            using (var lCommand = new SqlCommand(@"
            SELECT
                (SELECT COUNT(*) FROM Planner.STCALENDAR c WHERE c.cal_group_id = @id AND c.deleted IS NULL),
                (SELECT COUNT(*) FROM Planner.STCALENDAR c WHERE c.cal_group_id = @id AND c.deleted IS NULL AND ISNULL(c.cancelled, 0) = 0 AND c.start_date >= @now),
                (SELECT COUNT(*) FROM Member.STMEMBERSET s JOIN Planner.STCALENDAR c ON c.cal_id = s.cal_id
                 WHERE c.cal_group_id = @id AND c.deleted IS NULL AND ISNULL(s.cancelled, 0) = 0),
                (SELECT COUNT(*) FROM Member.STMEMBERSETWAIT w JOIN Planner.STCALENDAR c ON c.cal_id = w.cal_id
                 WHERE c.cal_group_id = @id AND c.deleted IS NULL AND c.start_date >= @now)", lConnection))
            {
                // The query is given 30 seconds before the command times out.
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@id", Id);
                lCommand.Parameters.AddWithValue("@now", Now);
                lConnection.Open();
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    // With no row read all four counts stay at the defaults of a new
                    // CalendarGroupDeleteImpact.
                    if (lReader.Read())
                    {
                        lImpact.Lessons = lReader.GetInt32(0);
                        lImpact.PlannedLessons = lReader.GetInt32(1);
                        lImpact.Reservations = lReader.GetInt32(2);
                        lImpact.WaitingList = lReader.GetInt32(3);
                    }
                }
            }

            return lImpact;
        }

        public CalendarGroupLoggings Loggings
        {
            // A new logging collection is built on every read; nothing is cached.
            get { return new CalendarGroupLoggings(this.ConnectedUser, this.Id); }
        }
        /// <summary>
        /// PCPLUS-4634: naam van de schrijver van de volgende historiekregels. Is er geen
        /// medewerker meegegeven, dan wordt deze naam gebruikt, anders de huidige medewerker.
        /// </summary>
        public string ChangedBy { get; set; }

        private void WriteHistory(string aEmployee, string aValueType, string aOldValue, string aNewValue)
        {
            try
            {
                // The author falls back in order: the given employee, then ChangedBy, then the
                // current employee's full name, then an empty string.
                string lEmployee = !string.IsNullOrWhiteSpace(aEmployee) ? aEmployee
                    : !string.IsNullOrWhiteSpace(ChangedBy) ? ChangedBy
                    : ConnectedUser.CurrentEmployee?.FullName ?? string.Empty;
                // The stored label is looked up for the STCALENDARGROUP table and the value type;
                // a null label is stored as an empty string.
                string lLabel = ChangeLogLabel("STCALENDARGROUP", aValueType);
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                {
                    // Values are cut to the column sizes: 100 for the author, 50 for the label,
                    // 1000 each for the old and new values.
                    DataLayer.DLCalendarGroupHistory.InsertLog(lConnection, Id, Truncate(lEmployee, 100), Truncate(lLabel ?? string.Empty, 50), Truncate(aOldValue ?? string.Empty, 1000), Truncate(aNewValue ?? string.Empty, 1000), OwnerId, Now);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so a history problem never aborts the
                // change that triggered it.
                this.InsertLoggingError(ex, "WriteHistory", "");
            }
        }

        // Kopieert de kalendergroep met parameters; alle tabellen en kolommen worden dynamisch bepaald.
        public ReturnModel Copy(Employee aEmployee)
        {
            // A null employee or one without the planner-update right gets a no-access model and
            // nothing is copied.
            if (aEmployee == null || !aEmployee.AllowPlannerUpdate)
                return ReturnModelNoAccessEmployee;

            // The copy name is capped at 50 characters. Example: a 48-character description plus "
            // - COPY" would be 55, so the first 43 characters are kept and " - COPY" is appended,
            // giving exactly 50.
            string newDescription = Description.Length + " - COPY".Length > 50
                ? Description.Substring(0, 50 - " - COPY".Length) + " - COPY"
                : Description + " - COPY";

            using (SqlConnection con = new SqlConnection(this.ConnectedUser.ConnectionString))
            {
                con.Open();
                // Identity and computed columns are left out so the database generates the new id.
                var lGroupCols = GetCopyColumns(con, "Planner.STCALENDARGROUP");
                string lGroupSelect = string.Join(", ", lGroupCols.Select(c => "[" + c + "]"));
                // The copied row gets the new description from a parameter and NULL for deleted,
                // so a copy of a group marked as deleted is active again; every other column is
                // copied as is.
                string lGroupInsert = string.Join(", ", lGroupCols.Select(c => c == "cal_group_description" ? "@description" : c == "deleted" ? "NULL" : "[" + c + "]"));
                int newCalGroupId;
                using (SqlCommand cmd = new SqlCommand(
                    "INSERT INTO Planner.STCALENDARGROUP (" + lGroupSelect + ") " +
                    "SELECT " + lGroupInsert + " FROM Planner.STCALENDARGROUP WHERE cal_group_id = @id; " +
                    "SELECT CAST(SCOPE_IDENTITY() AS int);", con))
                {
                    cmd.Parameters.AddWithValue("@id", Id);
                    cmd.Parameters.AddWithValue("@description", newDescription);
                    // SCOPE_IDENTITY returns the id created by the INSERT in the same batch, which
                    // becomes the parent id for the child copies.
                    newCalGroupId = Convert.ToInt32(cmd.ExecuteScalar());
                }

                // Alle kind-tabellen van de kalendergroep kopiëren.
                foreach (var lChildTable in GetCopyChildTables(con))
                {
                    // Mirror tables copy only rows where the old group is the planner host; links
                    // where it is only a source stay with the original.
                    string lMirrorFilter = lChildTable.EndsWith("MIRROR") ? string.Format(" AND host_type = {0}", (int)MirrorHostType.Planner) : "";
                    var lCols = GetCopyColumns(con, lChildTable);
                    string lSelect = string.Join(", ", lCols.Select(c => "[" + c + "]"));
                    // The cal_group_id column is swapped for the new id; all other columns,
                    // including foreign keys, keep the original values.
                    string lInsert = string.Join(", ", lCols.Select(c => c == "cal_group_id" ? "@newid" : "[" + c + "]"));
                    using (SqlCommand cmd = new SqlCommand(
                        "INSERT INTO " + lChildTable + " (" + lSelect + ") " +
                        "SELECT " + lInsert + " FROM " + lChildTable + " WHERE cal_group_id = @id" + lMirrorFilter, con))
                    {
                        cmd.Parameters.AddWithValue("@id", Id);
                        cmd.Parameters.AddWithValue("@newid", newCalGroupId);
                        cmd.ExecuteNonQuery();
                    }
                }

                // Only a log line is written for the copy, no history entry; the user-wide caches
                // are cleared and the client data is refreshed.
                InsertLoggingInformation(string.Format("Calendar [{0}] was copied to new calendar {1} by {2}", Description, newCalGroupId, aEmployee.FullName), "Copy");
                this.ConnectedUser.CalendarGroups = null;
                this.ConnectedUser.CalendarGroupRooms = null;
                this.ConnectedUser.CalendarGroupEmps = null;
                this.ConnectedUser.CalendarGroupSets = null;
                this.ConnectedUser.CalendarAuthorisations = null;
                this.ConnectedUser.RefreshMyTorveNo("CALENDARGROUP");
                // The new id is returned in IdCreated so the caller can open the copy.
                return new ReturnModel(aEmployee.Translate("msgCopiedTo", this.Description, newDescription, ""), ReturnCodes.Success) { IdCreated = newCalGroupId };
            }
        }

        // Kind-tabellen van Planner.STCALENDARGROUP (met een kolom cal_group_id).
        private static List<string> GetCopyChildTables(SqlConnection aConnection)
        {
            // Finds every Planner table whose name starts with STCALENDARGROUP, other than the
            // main table, and that has a cal_group_id column.
            var lTables = new List<string>();
            using (SqlCommand lCommand = new SqlCommand(@"
            SELECT s.name + '.' + t.name
            FROM   sys.tables t
                   JOIN sys.schemas s ON s.schema_id = t.schema_id
                   JOIN sys.columns c ON c.object_id = t.object_id AND c.name = 'cal_group_id'
            WHERE  s.name = 'Planner'
                   AND t.name LIKE 'STCALENDARGROUP%'
                   AND t.name <> 'STCALENDARGROUP'
            ORDER BY t.name", aConnection))
            using (SqlDataReader lReader = lCommand.ExecuteReader())
            {
                while (lReader.Read()) lTables.Add(lReader.GetString(0));
            }
            return lTables;
        }

        // Kolommen van een tabel, behalve identity- en computed kolommen.
        private static List<string> GetCopyColumns(SqlConnection aConnection, string aTable)
        {
            // OBJECT_ID resolves the schema-qualified name passed in. Columns are ordered by
            // column_id so the INSERT list and the SELECT list built from them line up position by
            // position.
            var lColumns = new List<string>();
            using (SqlCommand lCommand = new SqlCommand(@"SELECT c.name FROM sys.columns c WHERE c.object_id = OBJECT_ID(@table) AND c.is_identity = 0 AND c.is_computed = 0 ORDER BY c.column_id", aConnection))
            {
                lCommand.Parameters.AddWithValue("@table", aTable);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read()) lColumns.Add(lReader.GetString(0));
                }
            }
            return lColumns;
        }

        public ReservationMode ReservationMode
        {
            // Stored as the enum's int value and cast on read; Update passes the int to Insert.
            get { return (ReservationMode)_row.reservation_mode; }
            set { _row.reservation_mode = (int)value; }
        }

        public Rooms Rooms
        {
            get
            {
                // Rooms of this group, loaded once and reused by EmployeeView and the slot methods
                // until Refresh clears them.
                if (mRooms == null) mRooms = new Rooms(this.ConnectedUser, Id, 0);
                return mRooms;
            }
        }

        public CalendarGroupRooms CalendarRooms
        {
            get
            {
                if (mCalRooms == null) mCalRooms = new CalendarGroupRooms(this.ConnectedUser, Id);
                return mCalRooms;
            }
        }

        public CalendarGroupAuthorisations CalendarAuthorisations
        {
            get
            {
                // Also settable from outside, so a caller can replace or clear the cached
                // authorisation links.
                if (mCalAuthorisations == null) mCalAuthorisations = new CalendarGroupAuthorisations(this.ConnectedUser, Id);
                return mCalAuthorisations;
            }
            set
            {
                mCalAuthorisations = value;
            }
        }

        public CalendarGroupEmployees CalendarEmployees
        {
            get
            {
                if (mCalEmployees == null) mCalEmployees = new CalendarGroupEmployees(this.ConnectedUser, Id);
                return mCalEmployees;
            }
        }

        public CalendarGroupSets CalendarGroupSets
        {
            get
            {
                // Lazily loaded activity-set links; the activity list for
                // MinMinutesBetweenInSotWizard and ActivityGroups comes from here.
                if (mCalSets == null) mCalSets = new CalendarGroupSets(this.ConnectedUser, Id);
                return mCalSets;
            }
            set
            {
                mCalSets = value;
            }
        }

        public List<ActivityGroup> ActivityGroups
        {
            get
            {
                // Collects each activity group once: only web-visible activities count, and a
                // group id is recorded only when the group object exists.
                List<ActivityGroup> lList = new List<ActivityGroup>();
                List<int> lIdList = new List<int>();
                foreach (CalendarGroupSet lSet in CalendarGroupSets)
                {
                    Activity lActivity = lSet.Activity as Activity;
                    // An activity whose group resolves to null adds nothing and does not block a
                    // later activity with the same group id.
                    if (lActivity != null && lActivity.WebVisible && !lIdList.Contains(lActivity.GroupId))
                    {
                        ActivityGroup lActGrp = lActivity.Group;
                        if (lActGrp != null)
                        {
                            lIdList.Add(lActivity.GroupId);
                            lList.Add(lActGrp);
                        }
                    }
                }

                // The result is sorted by description, not by the order of the linked sets.
                return lList.OrderBy(x => x.Description).ToList();
            }
        }

        public void ClearHasItems()
        {
            // Forces HasItems to reload its window on the next call.
            mHasActivities = null;
        }

        public void FillHasItems(DateTime aFrom, DateTime aTo)
        {
            using (STCALENDARHASACTIVITIESTableAdapter adapter = new STCALENDARHASACTIVITIESTableAdapter(this.ConnectedUser.ConnectionString))
            {
                // Replaces the cached item dates with those between aFrom and aTo for this group.
                mHasActivities = adapter.GetDataByHasActivities(aFrom, Id, aTo);
            }
        }

        public bool HasItems(DateTime aDate)
        {
            if (mHasActivities == null)
            {
                // The window is the booking horizon plus two days. Example: DaysUpfront 7 gives 9;
                // a subscription rule with 14 days raises it to 16; a later rule with 15 does not
                // change it because 16 is not below 15.
                int lDays = DaysUpfront + 2;
                if (HasCalendarGroupSubs)
                {
                    foreach (STCALENDARGROUPACCESSRow lRow in CalendarGroupSubscriptions.GetData())
                    {
                        if (!lRow.Isdays_upfrontNull() && lDays < lRow.days_upfront)
                            lDays = lRow.days_upfront + 2;
                    }
                }
                // The window never exceeds 365 days.
                if (lDays > 365) lDays = 365;
                // When reservations open on a future date the window is counted from that date,
                // though it still starts at Now.
                if (ReservationStartDate != null && ReservationStartDate.Value > DateTime.Today)
                    FillHasItems(Now, ReservationStartDate.Value.AddDays(lDays));
                else
                    FillHasItems(Now, DateTime.Today.AddDays(lDays));
            }

            // Column 1 of each row holds the date compared here.
            foreach (var lRow in mHasActivities)
            {
                // For today the first row with today's date decides the result, compared with the
                // start of the current day from Now.
                if (aDate.Date == DateTime.Today)
                {
                    if (((DateTime)lRow.ItemArray[1]).Date != aDate.Date) continue;
                    return ((DateTime)lRow.ItemArray[1]) >= this.Now.Date;
                }
                else
                {
                    // For any other day a single row on that date is enough.
                    if (((DateTime)lRow.ItemArray[1]).Date == aDate.Date) return true;
                }
            }

            return false;
        }
        public bool HasFreeSlots(CalendarItems aCalendarItems, DateTime aDate, string activityId)
        {
            // Returns true at the first slot of the day that is free and passes the gap rule; an
            // unknown activity returns false straight away.
            CalendarItems lCalendarItems = aCalendarItems;
            Activity lActivity = ConnectedUser.Activities.FindById(activityId);
            if (lActivity == null)
                return false;

            DateTime lDate = aDate;
            // Example: start 09:00, stop 22:00 and a 15-minute grid give 780 minutes and 52
            // candidate starts in counted mode.
            DateTime lStart = lDate.Date.Add(new System.TimeSpan(StartHour, StartMinute, 0));
            DateTime lEnd = lDate.Date.Add(new System.TimeSpan(StopHour, StopMinute, 0));
            int lTimespanMin = GetTimeSpanMinutes(Timespan);
            int lIterations = Convert.ToInt32(lEnd.Subtract(lStart).TotalMinutes / lTimespanMin);
            var lListCalItems = lCalendarItems.GetItems.Where(x => !x.Cancelled).OrderBy(x => x.StartTime);
            // In grid mode the loop runs while the next start is before the stop time and the step
            // is positive; otherwise it runs the counted number of steps.
            var lBySlotGrid = RestartSlotGridAfterBlock;
            var lListCalItemsL = lBySlotGrid ? lListCalItems.ToList() : null;
            STSALESTEPDataTable lSteps = new STSALESTEPDataTable();

            for (int slot = 0; lBySlotGrid ? (lTimespanMin > 0 && lStart < lEnd) : (slot < lIterations); slot++)
            {
                DateTime _groupStartSlotTime = lStart;
                DateTime _groupEndSlotTime = lStart.AddMinutes(lActivity.DurationMinutes);
                // The next start is worked out before the checks because the continue below would
                // skip it. In grid mode an occupied slot moves the next start to the end of the
                // blocking item; sale steps are not passed here.
                lStart = lBySlotGrid
                    ? NextSlotStartAfterBlock(_groupStartSlotTime, _groupEndSlotTime, lTimespanMin, !HasCapacityForActivity(lActivity, _groupStartSlotTime, _groupEndSlotTime, lListCalItemsL, lSteps), lListCalItemsL, null)
                    : lStart.AddMinutes(lTimespanMin);
                // An item counts when the slot start lies inside it, when it lies inside the slot,
                // or when the slot end lies inside it. Example: slot 10:00–11:00 and item
                // 10:15–11:00 match the second test.
                var lAvailabilityCount = lListCalItems.Where(x =>
                        ((_groupStartSlotTime >= x.StartTime) && (_groupStartSlotTime < x.StopTime)) ||
                        ((_groupStartSlotTime < x.StartTime) && (_groupEndSlotTime >= x.StopTime)) ||
                        (_groupEndSlotTime > x.StartTime && _groupEndSlotTime <= x.StopTime)).Count();
                // Slots starting at or before now plus ReservationUntilMinutes are skipped.
                // Example: at 09:50 with 30 minutes, every slot up to 10:20 is skipped. Slots
                // ending after the stop time are skipped too.
                if (_groupStartSlotTime <= Now.AddMinutes(ReservationUntilMinutes) || _groupEndSlotTime > lEnd)
                    continue;
                // With several employees an overlap does not yet mean full: the count is redone
                // per employee allowed for the activity, and the first employee with no
                // overlapping item makes the slot free.
                if (lAvailabilityCount > 0 && EmployeeView && this.Employees.Count > 1)
                {
                    foreach (Employee lEmployee in this.Employees)
                    {
                        // For an employee outside the activity's list the count is not recomputed,
                        // so it keeps the previous value.
                        if (lActivity.Employees.Count == 0 || lActivity.Employees.Contains(lEmployee.EmployeeId))
                        {
                            lAvailabilityCount = lListCalItems.Where(x =>
                                                                 (((_groupStartSlotTime >= x.StartTime)
                                                                     && (_groupStartSlotTime < x.StopTime))
                                                                     ||
                                                                     ((_groupStartSlotTime < x.StartTime)
                                                                     && (_groupEndSlotTime >= x.StopTime))
                                                                     || (_groupEndSlotTime > x.StartTime
                                                                     && _groupEndSlotTime <= x.StopTime))
                                                                     && x.EmployeeId == lEmployee.EmployeeId).Count();
                        }

                        if (lAvailabilityCount == 0)
                        {
                            break;
                        }
                    }
                }
                else if (lAvailabilityCount > 0 && !EmployeeView && this.Rooms.Count > 1)
                {
                    foreach (Room lRoom in this.Rooms)
                    {
                        if (lActivity.Rooms(0).Count == 0 || lActivity.Rooms(0).Contains(lRoom.Id))
                        {
                            lAvailabilityCount = lListCalItems.Where(x =>
                                                                   (((_groupStartSlotTime >= x.StartTime)
                                                                       && (_groupStartSlotTime < x.StopTime))
                                                                       ||
                                                                       ((_groupStartSlotTime < x.StartTime)
                                                                       && (_groupEndSlotTime >= x.StopTime))
                                                                       || (_groupEndSlotTime > x.StartTime
                                                                       && _groupEndSlotTime <= x.StopTime))
                                                                       && x.RoomId == lRoom.Id).Count();
                        }

                        if (lAvailabilityCount == 0)
                        {
                            break;
                        }
                    }
                }

                if (lAvailabilityCount == 0)
                {
                    int lPreviousMinutes = PreviousMinutesInSotWizard(lCalendarItems, _groupStartSlotTime);
                    int lMinutesBetween = MinMinutesBetweenInSotWizard();
                    // A free slot is accepted when no gap rule exists, when it starts exactly
                    // where an item ends, or when the gap is at least the shortest activity.
                    // Example: shortest activity 30 minutes and an item ending 20 minutes earlier
                    // rejects the slot; 45 minutes earlier accepts it.
                    if (lMinutesBetween == 0 || lPreviousMinutes == 0 || lPreviousMinutes >= lMinutesBetween)
                        return true;
                }
            }

            return false;
        }

        public DateTime? ReservationStartDate
        {
            // Null in the column maps to a null DateTime? and back.
            get { return _row.Isstart_reservationsNull() ? new DateTime?() : _row.start_reservations; }
            set { if (!value.HasValue) _row.Setstart_reservationsNull(); else _row.start_reservations = value.Value; }
        }

        public void AddCalendarGroupSubs(int lSubId, int? lMaxDays, int? lMaxAmount, int? lMaxTimeQty, int? lMaxTimeUnit, int? lCancelUnitlMin)
        {
            // Inserts one subscription rule without checking for an existing one, logs it, and
            // records the booking-access change between the two snapshots.
            var lAccessBefore = BookingAccess.Snapshot(this);

            using (STCALENDARGROUPACCESSTableAdapter adapterAccess = this.TableAdapters.CalendarGroupAccessTableAdapter)
            {
                adapterAccess.Insert(Id, lSubId, lMaxDays, lMaxAmount, lMaxTimeQty, lMaxTimeUnit, lCancelUnitlMin);
                _CountAccessFrontDays = -1;
                WriteChild("access", string.Empty, SubscriptionName(lSubId.ToString()));
                BookingAccess.LogChange(ConnectedUser, lAccessBefore, BookingAccess.Snapshot(this), ChangedBy);
            }
        }

        public void AddCalendarGroupOptions(int lOptionId, int? lMaxDays)
        {
            var lAccessBefore = BookingAccess.Snapshot(this);

            using (STCALENDARGROUPOPTIONACCESSTableAdapter lAdapter = this.TableAdapters.CalendarGroupOptionAccessTableAdapter)
            {
                // Same as AddCalendarGroupSubs for one option rule with only an upfront-days
                // limit.
                lAdapter.Insert(Id, lOptionId, lMaxDays);
                _CountAccessFrontDays = -1;
                WriteChild("access.option", string.Empty, OptionName(lOptionId.ToString(), "0"));
                BookingAccess.LogChange(ConnectedUser, lAccessBefore, BookingAccess.Snapshot(this), ChangedBy);
            }
        }

        public bool HasEmployeeFreeSlot(int aEmpId, DateTime aFrom, DateTime aTo)
        {
            // An employee not linked to this group is never free.
            if (!this.Employees.Contains(aEmpId))
                return false;

            using (DLPlannerTableAdapters.STCALENDARTableAdapter lCalendarAdapter = this.TableAdapters.CalendarTableAdapter)
            {
                DLPlanner.STCALENDARDataTable lCalendarTable = new DLPlanner.STCALENDARDataTable();
                // Loads this group's items in the interval; cancelled items and items of other
                // employees are ignored below.
                lCalendarAdapter.FillBy(lCalendarTable, aFrom, aTo, this.Id);
                foreach (DLPlanner.STCALENDARRow lRow in lCalendarTable)
                {
                    if (!lRow.Iscal_emp_idNull() && lRow.cal_emp_id == aEmpId && !lRow.cancelled)
                    {
                        // Busy when an item covers aFrom or starts inside the interval. Example
                        // with an item 10:00–11:00: asking 10:30–11:30 hits the first test,
                        // 09:30–10:30 the second, and 11:00–12:00 is free because touching ends do
                        // not overlap.
                        if (lRow.start_date <= aFrom && lRow.stop_date > aFrom)
                            return false;
                        if (lRow.start_date > aFrom && lRow.start_date < aTo)
                            return false;
                    }
                }
                return true;
            }
        }

        public bool HasRoomFreeSlot(int aRoomId, DateTime aFrom, DateTime aTo)
        {
            // A room not linked to this group is never free; the same two overlap tests as
            // HasEmployeeFreeSlot follow.
            if (!this.Rooms.Contains(aRoomId))
                return false;

            DLPlanner.STCALENDARDataTable lCalendarTable = new DLPlanner.STCALENDARDataTable();
            using (DLPlannerTableAdapters.STCALENDARTableAdapter lCalendarAdapter = this.TableAdapters.CalendarTableAdapter)
            {
                lCalendarAdapter.FillBy(lCalendarTable, aFrom, aTo, this.Id);
                foreach (DLPlanner.STCALENDARRow lRow in lCalendarTable)
                {
                    if (lRow.room_id == aRoomId && !lRow.cancelled)
                    {
                        if (lRow.start_date <= aFrom && lRow.stop_date > aFrom)
                            return false;
                        if (lRow.start_date > aFrom && lRow.start_date < aTo)
                            return false;
                    }
                }
                return true;
            }
        }

        public bool EmployeeView
        {
            get
            {
                // Rooms are checked first: a group without rooms is always in employee view, even
                // without employees; with rooms but no employees it is always room view; only with
                // both does the stored flag count.
                if (this.Rooms.Count == 0)
                    return true;
                if (this.Employees.Count == 0)
                    return false;
                return _row.emp_view;
            }
            set { _row.emp_view = value; }
        }

        public bool BookingWizard
        {
            get { return _row.booking_wizard; }
            set { _row.booking_wizard = value; }
        }

        public string BookingWizardRedirectUrl
        {
            // A null column and the literal text "undefined" both read as an empty string.
            get { return _row.Iswizard_redirectNull() || _row.wizard_redirect == "undefined" ? string.Empty : _row.wizard_redirect; }
            set { _row.wizard_redirect = value; }
        }

        public BookingWizardType BookingWizardType
        {
            get
            {
                // A stored type wins; without one the older BookingWizard flag decides between
                // Disabled and BookingWizard.
                if (!_row.Isbooking_wizard_typeNull())
                    return (BookingWizardType)_row.booking_wizard_type;
                else
                    return BookingWizard == false ? BookingWizardType.Disabled : BookingWizardType.BookingWizard;
            }
            set { _row.booking_wizard_type = (int)value; }
        }

        public QRCalendarType QRCalendarType
        {
            get
            {
                // A stored type wins; otherwise the club parameter at owner 0 decides, where only
                // "1" turns on reservation QR codes.
                if (!_row.Issend_qrcode_typeNull())
                    return (QRCalendarType)_row.send_qrcode_type;
                else
                    return this.GetParameterValue("online_reservation_send_qr_code", aOwnerId: 0) == "1" ? QRCalendarType.ReservationQR : QRCalendarType.Disabled;
            }
            set { _row.send_qrcode_type = (int)value; }
        }

        public bool BookingWizardShowWaivers
        {
            get
            {
                // wizard_settings is a string with one setting per character position: 0 waivers,
                // 1 prices, 2 only via link, 3 payment, 4 calendar, 5 ICS attachment, 6 note, 7
                // view, 8 multi activity, 9 single activity, 10 during activity, 11 choose coach,
                // 12 choose location, 13 window from start. A missing position reads as true here.
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length == 0)
                    return true;
                // Only the character "0" means false; any other character, a space from padding
                // included, reads as true.
                return _row.wizard_settings.Substring(0, 1) == "0" ? false : true;
            }
            set { this.SetWizardSetting(0, value ? "1" : "0"); }
        }

        public bool BookingWizardShowPrices
        {
            get
            {
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length < 2)
                    return true;
                return _row.wizard_settings.Substring(1, 1) == "0" ? false : true;
            }
            set { this.SetWizardSetting(1, value ? "1" : "0"); }
        }

        public bool BookingWizardOnlyViaLink
        {
            get
            {
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length < 3)
                    return true;
                return _row.wizard_settings.Substring(2, 1) == "0" ? false : true;
            }
            set { this.SetWizardSetting(2, value ? "1" : "0"); }
        }


        public WizardPayOptions BookingWizardPaymentOptions
        {
            get
            {
                // With no stored payment position the club parameters decide, checked first in
                // general and then per group. A "0" in either wins over a "2". Example: general
                // "2" and group "0" gives Online.
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length < 4)
                {
                    if (this.GetParameterValue("wizard_allow_pay_later", aOwnerId: 0) == "0" || 
                        this.GetParameterValue(string.Format("wizard_allow_pay_later_{0}", Id), aOwnerId: 0) == "0")
                    {
                        return WizardPayOptions.Online;
                    }
                    else if (this.GetParameterValue("wizard_allow_pay_later", aOwnerId: 0) == "2" || 
                             this.GetParameterValue(string.Format("wizard_allow_pay_later_{0}", Id), aOwnerId: 0) == "2")
                    {
                        return WizardPayOptions.Offline;
                    }
                    else
                    {
                        return WizardPayOptions.OnlineAndOffline;
                    }
                }
                else
                {
                    // A stored "0" means online only, "2" offline only, and any other character
                    // both.
                    if (_row.wizard_settings.Substring(3, 1) == "0") return WizardPayOptions.Online;
                    else if (_row.wizard_settings.Substring(3, 1) == "2") return WizardPayOptions.Offline;
                    else return WizardPayOptions.OnlineAndOffline;
                }
            }
            set
            {
                // Writes the characters the getter reads back: "0" for Online, "2" for Offline,
                // "1" for both.
                if (value == WizardPayOptions.Online) this.SetWizardSetting(3, "0");
                else if (value == WizardPayOptions.Offline) this.SetWizardSetting(3, "2");
                else this.SetWizardSetting(3, "1");
            }
        }

        public bool BookingWizardShowCalendar
        {
            get
            {
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length < 5)
                    return true;
                return _row.wizard_settings.Substring(4, 1) == "0" ? false : true;
            }
            set { this.SetWizardSetting(4, value ? "1" : "0"); }
        }

        private void SetWizardSetting(int aPosition, string value)
        {
            // A null string starts as ten zeros, so after the first write the other positions up
            // to 9 read as "0" and no longer use the defaults for a missing value.
            if (_row.Iswizard_settingsNull())
                _row.wizard_settings = "0000000000";
            // Shorter strings are padded with spaces up to the position. Example: "101" with
            // position 5 set to "1" becomes "101  1"; positions 3 and 4 hold spaces, which the
            // boolean getters read as true.
            if (_row.wizard_settings.Length < aPosition + 1)
                _row.wizard_settings = _row.wizard_settings.PadRight(aPosition + 1);
            // Only the character at the given position is replaced; the rest of the string is
            // kept.
            _row.wizard_settings = _row.wizard_settings.Substring(0, aPosition) + value + _row.wizard_settings.Substring(aPosition + 1);
        }

        public bool AddICSToEmail
        {
            get
            {
                // Position 5; a missing position means the ICS file is added.
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length < 6)
                    return true;
                return _row.wizard_settings.Substring(5, 1) == "0" ? false : true;
            }
            set { this.SetWizardSetting(5, value ? "1" : "0"); }
        }

        public int WizardNote
        {
            get
            {
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length < 7)
                {
                    // Without a stored position the club parameter decides: only "0" gives 0,
                    // anything else gives 1.
                    return this.GetParameterValue("webshopwizard_hide_note", aOwnerId: 0) == "0" ? 0 : 1;
                }
                else
                {
                    // Stored "0" gives 0, "2" gives 2, and any other character 1.
                    if (_row.wizard_settings.Substring(6, 1) == "0") return 0;
                    else if (_row.wizard_settings.Substring(6, 1) == "2") return 2;
                    else return 1;
                }
            }
            set
            {
                // Writes the number's decimal text at position 6.
                this.SetWizardSetting(6, value.ToString());
            }
        }

        public bool BookingWizardListview
        {
            get
            {
                // True only when the stored view is List.
                return this.BookingWizardView == BookingWizardView.List;
            }
            set
            {
                if (value) this.BookingWizardView = BookingWizardView.List;
                else
                {
                    // Turning the list off switches only a List view to Day; HourGrid stays as it
                    // is.
                    if (BookingWizardView == BookingWizardView.List) this.BookingWizardView = BookingWizardView.Day;
                }
            }
        }

        public BookingWizardView BookingWizardView
        {
            get
            {
                // A string of eight characters or fewer has no view position, and Day is used.
                if (_row.Iswizard_settingsNull() || _row.wizard_settings.Length <= 7)
                    return BookingWizardView.Day;
                else
                {
                    // "1" reads as List, "2" as HourGrid, anything else as Day.
                    switch (_row.wizard_settings.Substring(7, 1))
                    {
                        case "1":
                            return BookingWizardView.List;
                        case "2":
                            return BookingWizardView.HourGrid;
                        default:
                            return BookingWizardView.Day;
                    }
                }
            }
            set
            {
                // Writes the enum's int value as text at position 7.
                this.SetWizardSetting(7, ((int)value).ToString());
            }
        }

        /// <summary>
        /// PCPLUS-6834: de wizard laat meerdere activiteiten kiezen.
        /// </summary>
        public bool BookingWizardMultiActivity
        {
            get
            {
                // A null string, or one too short to hold position 8, reads as false, unlike the
                // earlier positions that default to true.
                if (_row.Iswizard_settingsNull())
                    return false;
                if (_row.wizard_settings.Length > 8 && _row.wizard_settings.Substring(8, 1) == "1")
                    return true;
                return false;
            }
            set
            {
                this.SetWizardSetting(8, value ? "1" : "0");
            }
        }

        /// <summary>
        /// PCPLUS-6834: de wizard laat slechts één activiteit kiezen.
        /// </summary>
        public bool BookingWizardSingleActivity
        {
            get
            {
                if (_row.Iswizard_settingsNull())
                    return false;
                // Position 9, same defaults as the multi-activity flag.
                if (_row.wizard_settings.Length > 9 && _row.wizard_settings.Substring(9, 1) == "1")
                    return true;
                return false;
            }
            set
            {
                this.SetWizardSetting(9, value ? "1" : "0");
            }
        }

        /// <summary>
        /// PCPLUS-6834: de gekozen activiteiten vinden na elkaar plaats.
        /// </summary>
        public bool BookingWizardDuringActivity
        {
            get
            {
                if (_row.Iswizard_settingsNull())
                    return false;
                // Position 10, same defaults. GetNextAvailableActivityDate uses this flag to
                // ignore ReservationUntilMinutes.
                if (_row.wizard_settings.Length > 10 && _row.wizard_settings.Substring(10, 1) == "1")
                    return true;
                return false;
            }
            set
            {
                this.SetWizardSetting(10, value ? "1" : "0");
            }
        }
        /// <summary>
        /// Position 11: only a stored "1" enables it; null or a short string gives false.
        /// </summary>
        public bool SlotWizardChooseCoach
        {
            get { return !_row.Iswizard_settingsNull() && _row.wizard_settings.Length > 11 && _row.wizard_settings.Substring(11, 1) == "1"; }
            set { this.SetWizardSetting(11, value ? "1" : "0"); }
        }

        /// <summary>
        ///  PCPLUS-6370: kies locatie in eerste stap
        /// </summary>
        public bool SlotWizardChooseLocation
        {
            // Position 12, same rule as the coach flag.
            get { return !_row.Iswizard_settingsNull() && _row.wizard_settings.Length > 12 && _row.wizard_settings.Substring(12, 1) == "1"; }
            set { this.SetWizardSetting(12, value ? "1" : "0"); }
        }

        /// <summary>
        ///  PCPLUS-6853: reservatievenster start vanaf het startuur van het slot inplaats van einduur
        /// </summary>
        public bool ReservationWindowFromStartTime
        {
            // Position 13, same rule as the coach flag.
            get { return !_row.Iswizard_settingsNull() && _row.wizard_settings.Length > 13 && _row.wizard_settings.Substring(13, 1) == "1"; }
            set { this.SetWizardSetting(13, value ? "1" : "0"); }
        }

        public bool SelectOnlySingleActivity
        {
            get
            {
                // True when the wizard is set to a single activity, when the total cap is exactly
                // 1, or when the period limit allows one place per one day. Example: max_places 1
                // with quantity 1 and unit Days is enough.
                return this.BookingWizardSingleActivity
                    || MaxReservationsTotal == 1
                    || (HasMaxPlacesInPeriod && MaxPlacesInPeriodQuantity == 1 && MaxPlacesInPeriod == 1 && MaxPlacesUnitInPeriod == TimeUnit.Days);
            }

        }

        public bool FullColorMode
        {
            // Only the value 1 means full colour; null or any other value reads as false.
            get { return !_row.Iscolor_modeNull() && _row.color_mode == 1; }
            set
            {
                if (value)
                    _row.color_mode = 1;
                else
                    _row.color_mode = 0;
            }
        }

        /// <summary>
        /// Builds the list of time labels for one day and one activity using the same slot walk as
        /// HasFreeSlots, adding checks of mirrored sales steps and, when a parameter allows it,
        /// disabled entries for occupied slots.
        /// </summary>
        public List<FreeSlotModel> GetFreeTimeslots(DateTime aDate, string activityId)
        {
            Activity lActivity = ConnectedUser.Activities.FindById(activityId);
            var lList = new List<FreeSlotModel>();
            
            if (lActivity == null)
                return lList;

            // Items are loaded from aDate up to the next day for this group.
            CalendarItems lCalendarItems = new CalendarItems(this.ConnectedUser, aDate, aDate.AddDays(1), Id, true);
            var lShowAll = GetParameterValue("booking_wizard_show_all_slots", aOwnerId: 0) == "1";
            DateTime lDate = aDate;
            DateTime lStart = lDate.Date.Add(new System.TimeSpan(StartHour, StartMinute, 0));
            DateTime lEnd = lDate.Date.Add(new System.TimeSpan(StopHour, StopMinute, 0));
            int lTimespanMin = GetTimeSpanMinutes(Timespan);
            int lIterations = Convert.ToInt32(lEnd.Subtract(lStart).TotalMinutes / lTimespanMin);
            var lListCalItems = lCalendarItems.GetItems.Where(x => !x.Cancelled).OrderBy(x => x.StartTime);
            var lSalesSteps = new STSALESTEPDataTable();
            var lMirrorSales = new STCALENDARITEMDataTable();
            // Sales steps are only loaded when the group shows mirrored sales; otherwise the table
            // stays empty and the sale-step checks find nothing.
            if (ShowMirrorSales)
            {
                using (STSALESTEPTableAdapter lTableAdapter = this.TableAdapters.SaleStepTableAdapter)
                {
                    using (STCALENDARITEMTableAdapter lItemTableAdapter = this.TableAdapters.SaleCalendarItemTableAdapter)
                    {
                        lTableAdapter.FillByPlannerCalGroupId(lSalesSteps, Id, OwnerId, aDate, aDate.AddDays(1));
                        lItemTableAdapter.FillByPlannerCalGroupId(lMirrorSales, Id, OwnerId, aDate, aDate.AddDays(1));
                    }
                }
            }
            var lBySlotGrid = RestartSlotGridAfterBlock;
            var lListCalItemsL = lBySlotGrid ? lListCalItems.ToList() : null;

            for (int slot = 0; lBySlotGrid ? (lTimespanMin > 0 && lStart < lEnd) : (slot < lIterations); slot++)
            {
                DateTime _groupStartSlotTime = lStart;
                DateTime _groupEndSlotTime = lStart.AddMinutes(lActivity.DurationMinutes);
                int lAvailabilityCount = lListCalItems.Where(x =>
                        ((_groupStartSlotTime >= x.StartTime) && (_groupStartSlotTime < x.StopTime)) ||
                        ((_groupStartSlotTime < x.StartTime) && (_groupEndSlotTime >= x.StopTime)) ||
                        (_groupEndSlotTime > x.StartTime && _groupEndSlotTime <= x.StopTime)).Count();

                // In grid mode capacity is evaluated with the sales steps, and an occupied slot
                // moves the next start to the end of the latest blocking item or step.
                if (lBySlotGrid)
                {
                    var lOccupied = !HasCapacityForActivity(lActivity, _groupStartSlotTime, _groupEndSlotTime, lListCalItemsL, lSalesSteps);
                    lStart = NextSlotStartAfterBlock(_groupStartSlotTime, _groupEndSlotTime, lTimespanMin, lOccupied, lListCalItemsL, lSalesSteps);
                }
                else
                {
                    lStart = lStart.AddMinutes(lTimespanMin);
                }
                // The reverse of the skip rule in HasFreeSlots: the slot must start after now plus
                // ReservationUntilMinutes and end by the stop time.
                if (_groupStartSlotTime > Now.AddMinutes(ReservationUntilMinutes) && _groupEndSlotTime <= lEnd)
                {
                    if (lAvailabilityCount > 0 && EmployeeView && this.Employees.Count > 1)
                    {
                        foreach (Employee lEmployee in this.Employees)
                        {
                            if (lActivity.Employees.Count == 0 || lActivity.Employees.Contains(lEmployee.EmployeeId))
                            {
                                lAvailabilityCount = lListCalItems.Where(x =>
                                                                     (((_groupStartSlotTime >= x.StartTime)
                                                                         && (_groupStartSlotTime < x.StopTime))
                                                                         ||
                                                                         ((_groupStartSlotTime < x.StartTime)
                                                                         && (_groupEndSlotTime >= x.StopTime))
                                                                         || (_groupEndSlotTime > x.StartTime
                                                                         && _groupEndSlotTime <= x.StopTime))
                                                                         && x.EmployeeId == lEmployee.EmployeeId).Count();
                            }
                            if (lAvailabilityCount == 0)
                            {
                                // An employee with no overlapping item is still busy when a
                                // planned sales step for that employee overlaps the slot; the
                                // break then moves on to the next employee.
                                foreach (STSALESTEPRow lRow in lSalesSteps)
                                {
                                    if (!lRow.Isplanned_for_emp_idNull() && lRow.planned_for_emp_id == lEmployee.EmployeeId)
                                    {
                                        DateTime? lStartTime = lRow.Isplanned_dateNull() ? default(DateTime?) : (DateTime?)lRow.planned_date;
                                        DateTime? lEndTime = lRow.Isplanned_date_endNull() ? default(DateTime?) : (DateTime?)lRow.planned_date_end;

                                        if (lStartTime.HasValue && lEndTime.HasValue && lStartTime.Value < _groupEndSlotTime && lEndTime.Value > _groupStartSlotTime)
                                        {
                                            lAvailabilityCount++;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (lAvailabilityCount == 0)
                            {
                                break;
                            }
                        }
                    }
                    else if (lAvailabilityCount > 0 && !EmployeeView && this.Rooms.Count > 1)
                    {
                        foreach (Room lRoom in this.Rooms)
                        {
                            if (lActivity.Rooms(0).Count == 0 || lActivity.Rooms(0).Contains(lRoom.Id))
                            {
                                lAvailabilityCount = lListCalItems.Where(x =>
                                                                       (((_groupStartSlotTime >= x.StartTime)
                                                                           && (_groupStartSlotTime < x.StopTime))
                                                                           ||
                                                                           ((_groupStartSlotTime < x.StartTime)
                                                                           && (_groupEndSlotTime >= x.StopTime))
                                                                           || (_groupEndSlotTime > x.StartTime
                                                                           && _groupEndSlotTime <= x.StopTime))
                                                                           && x.RoomId == lRoom.Id).Count();

                            }
                            if (lAvailabilityCount == 0)
                            {
                                break;
                            }
                        }
                    }
                    // With a single employee there is no per-employee loop above, so that
                    // employee's planned sales steps are checked here.
                    if (lAvailabilityCount == 0 && EmployeeView && this.Employees.Count == 1)
                    {
                        Employee lEmployee = this.Employees.First();
                        foreach (STSALESTEPRow lRow in lSalesSteps)
                        {
                            if (!lRow.Isplanned_for_emp_idNull() && lRow.planned_for_emp_id == lEmployee.EmployeeId)
                            {
                                DateTime? lStartTime = lRow.Isplanned_dateNull() ? default(DateTime?) : (DateTime?)lRow.planned_date;
                                DateTime? lEndTime = lRow.Isplanned_date_endNull() ? default(DateTime?) : (DateTime?)lRow.planned_date_end;

                                if (lStartTime.HasValue && lEndTime.HasValue && lStartTime.Value < _groupEndSlotTime && lEndTime.Value > _groupStartSlotTime)
                                {
                                    lAvailabilityCount++;
                                    break;
                                }
                            }
                        }
                    }
                    if (lAvailabilityCount == 0)
                    {
                        int lPreviousMinutes = PreviousMinutesInSotWizard(lCalendarItems, _groupStartSlotTime);
                        int lMinutesBetween = MinMinutesBetweenInSotWizard();

                        // The club parameter booking_wizard_enable_shortslots adds a fourth way to
                        // pass the gap rule, allowing short gaps.
                        if (lMinutesBetween == 0
                            || lPreviousMinutes == 0
                            || lPreviousMinutes >= lMinutesBetween
                            || GetParameterValue("booking_wizard_enable_shortslots", aOwnerId: 0) == "1")
                        {
                            // The label reads like "10:00-11:00", start to start plus the activity
                            // duration.
                            lList.Add(new FreeSlotModel
                            {
                                FreeSlots = _groupStartSlotTime.ToString("HH:mm") + "-" + _groupEndSlotTime.ToString("HH:mm"),
                                IsDisabled = false
                            });
                        }

                    }
                    else if (lShowAll)
                    {
                        lList.Add(new FreeSlotModel { FreeSlots = _groupStartSlotTime.ToString("HH:mm") + "-" + _groupEndSlotTime.ToString("HH:mm"), IsDisabled = true });
                    }
                }
            }

            return lList;
        }

        /// <summary>
        /// PCPLUS-5867: kandidaatleden voor een slot: de aan de activiteit toegewezen leden van deze kalendergroep, anders alle leden.
        /// </summary>
        public List<Employee> SlotCandidateEmployees(Activity aActivity)
        {
            List<Employee> lList = new List<Employee>();
            // Employees linked to both the activity and this group; if that leaves none, or the
            // activity has no employees or is null, every employee of the group is a candidate.
            if (aActivity != null && aActivity.Employees.Count > 0)
            {
                foreach (Employee lEmployee in aActivity.Employees)
                    if (this.Employees.Contains(lEmployee.EmployeeId))
                        lList.Add(lEmployee);
            }
            if (lList.Count == 0)
            {
                foreach (Employee lEmployee in this.Employees)
                    lList.Add(lEmployee);
            }
            return lList;
        }

        public List<Room> SlotCandidateRooms(Activity aActivity)
        {
            List<Room> lList = new List<Room>();
            if (aActivity != null)
            {
                // The activity's rooms for this group id; an empty result or a null activity falls
                // back to all rooms of the group.
                foreach (Room lRoom in aActivity.Rooms(Id))
                    lList.Add(lRoom);
            }
            if (lList.Count == 0)
            {
                foreach (Room lRoom in this.Rooms)
                    lList.Add(lRoom);
            }
            return lList;
        }

        /// <summary>
        /// Returns one entry per slot and per chosen resource, so a caller can offer a specific
        /// employee, room or both for each time.
        /// </summary>
        public List<FreeSlotResourceModel> GetFreeTimeslotsPerResource(DateTime aDate, string activityId, bool aByEmployee, bool aByRoom)
        {
            List<FreeSlotResourceModel> lList = new List<FreeSlotResourceModel>();
            Activity lActivity = ConnectedUser.Activities.FindById(activityId);
            if (lActivity == null)
                return lList;

            CalendarItems lCalendarItems = new CalendarItems(this.ConnectedUser, aDate, aDate.AddDays(1), Id, true);
            List<CalendarItem> lItems = lCalendarItems.GetItems.Where(x => !x.Cancelled).ToList();
            var lShowAll = GetParameterValue("booking_wizard_show_all_slots", aOwnerId: 0) == "1";
            var lShortSlots = GetParameterValue("booking_wizard_enable_shortslots", aOwnerId: 0) == "1";

            STSALESTEPDataTable lSalesSteps = new STSALESTEPDataTable();
            if (ShowMirrorSales)
            {
                using (STSALESTEPTableAdapter lTableAdapter = this.TableAdapters.SaleStepTableAdapter)
                    lTableAdapter.FillByPlannerCalGroupId(lSalesSteps, Id, OwnerId, aDate, aDate.AddDays(1));
            }

            // PCPLUS-5867: leden worden gecontroleerd bij keuze per lid of in ledenweergave, zalen bij keuze per zaal of in zaalweergave.
            bool lCheckEmployee = aByEmployee || EmployeeView;
            // Rooms are checked when the caller asks per room or the group is in room view.
            bool lCheckRoom = aByRoom || !EmployeeView;

            List<Employee> lEmps = lCheckEmployee ? SlotCandidateEmployees(lActivity) : new List<Employee>();
            List<Room> lRoomsPool = lCheckRoom ? SlotCandidateRooms(lActivity) : new List<Room>();
            // With at most one employee or room, any overlapping item blocks that resource
            // whatever employee or room id the item carries.
            bool lSingleEmployee = this.Employees.Count <= 1;
            bool lSingleRoom = this.Rooms.Count <= 1;

            DateTime lStart = aDate.Date.Add(new System.TimeSpan(StartHour, StartMinute, 0));
            DateTime lEnd = aDate.Date.Add(new System.TimeSpan(StopHour, StopMinute, 0));
            int lTimespanMin = GetTimeSpanMinutes(Timespan);
            int lMinutesBetween = MinMinutesBetweenInSotWizard();

            var lBySlotGrid = RestartSlotGridAfterBlock;
            // The loop only considers slots that end by the stop time; a zero step means no slots
            // at all.
            while (lTimespanMin > 0 && lStart.AddMinutes(lActivity.DurationMinutes) <= lEnd)
            {
                DateTime lGroupStart = lStart;
                DateTime lGroupEnd = lStart.AddMinutes(lActivity.DurationMinutes);
                // The fixed step is the default; grid mode below may replace it.
                lStart = lStart.AddMinutes(lTimespanMin);
                List<Employee> lFreeEmployees = null;
                List<Room> lFreeRooms = null;
                // In grid mode the free lists are computed before the time check because the jump
                // depends on them; they are reused below instead of being computed twice.
                if (lBySlotGrid)
                {
                    lFreeEmployees = lCheckEmployee ? lEmps.Where(e => HasEmployeeFreeSegment(e, lGroupStart, lGroupEnd, lItems, lSalesSteps, lSingleEmployee)).ToList() : new List<Employee>();
                    lFreeRooms = lCheckRoom ? lRoomsPool.Where(r => HasRoomFreeSegment(r, lGroupStart, lGroupEnd, lItems, lSingleRoom)).ToList() : new List<Room>();
                    lStart = NextSlotStartAfterBlock(lGroupStart, lGroupEnd, lTimespanMin, !HasCapacityForSegment(lCheckEmployee, lCheckRoom, lFreeEmployees, lFreeRooms), lItems, lSalesSteps);
                }
                // Slots that start too soon are skipped after the next start has been set.
                if (lGroupStart <= Now.AddMinutes(ReservationUntilMinutes))
                    continue;

                string lSlotLabel = lGroupStart.ToString("HH:mm") + "-" + lGroupEnd.ToString("HH:mm");

                int lPreviousMinutes = PreviousMinutesInSotWizard(lCalendarItems, lGroupStart);
                // Same gap rule as the other slot methods, with short slots allowed by the
                // parameter.
                bool lMinutesBetweenOk = lMinutesBetween == 0 || lPreviousMinutes == 0 || lPreviousMinutes >= lMinutesBetween || lShortSlots;

                if (lFreeEmployees == null)
                    lFreeEmployees = lCheckEmployee ? lEmps.Where(e => HasEmployeeFreeSegment(e, lGroupStart, lGroupEnd, lItems, lSalesSteps, lSingleEmployee)).ToList() : new List<Employee>();
                if (lFreeRooms == null)
                    lFreeRooms = lCheckRoom ? lRoomsPool.Where(r => HasRoomFreeSegment(r, lGroupStart, lGroupEnd, lItems, lSingleRoom)).ToList() : new List<Room>();
                // A slot has capacity only when each resource kind being checked has at least one
                // free candidate, and the gap rule passes.
                bool lFreeRoomsOrEmployees = lMinutesBetweenOk && HasCapacityForSegment(lCheckEmployee, lCheckRoom, lFreeEmployees, lFreeRooms);

                int lAdded = 0;
                if (lFreeRoomsOrEmployees)
                {
                    // PCPLUS-5867: zonder keuze per lid of zaal wordt één regel zonder die resource toegevoegd.
                    var lEmpChoice = aByEmployee ? lFreeEmployees : new List<Employee> { null };
                    // Without per-room choice a single null room is used, so the loop below still
                    // runs once.
                    var lRoomChoice = aByRoom ? lFreeRooms : new List<Room> { null };
                    // Every pair of free employee and free room becomes an entry. Example: two
                    // free employees and three free rooms with both choices on give six entries;
                    // with only the employee choice, two entries with no room.
                    foreach (Employee lEmployee in lEmpChoice)
                        foreach (Room lRoom in lRoomChoice)
                        {
                            lList.Add(new FreeSlotResourceModel
                            {
                                FreeSlots = lSlotLabel,
                                EmployeeId = lEmployee?.EmployeeId,
                                EmployeeName = lEmployee?.FullName,
                                EmployeeHasImage = lEmployee?.HasImage ?? false,
                                EmployeeImageHash = lEmployee?.ImageHash,
                                RoomId = lRoom?.Id,
                                RoomDescription = lRoom?.Description,
                            });
                            lAdded++;
                        }
                }
                // A slot that produced no entry is shown once as disabled when all slots are to be
                // shown.
                if (lAdded == 0 && lShowAll)
                {
                    lList.Add(new FreeSlotResourceModel { FreeSlots = lSlotLabel, IsDisabled = true });
                }
            }
            return lList;
        }

        // Overlapt het item met het interval van aStart tot aEnd.
        private static bool Overlaps(DateTime aStart, DateTime aEnd, CalendarItem aItem)
        {
            // Same three tests as the inline checks. Example: interval 10:00–11:00 against an item
            // 11:00–12:00 gives false, since the start is not inside and the end equals the item
            // start.
            return (aStart >= aItem.StartTime && aStart < aItem.StopTime)
                || (aStart < aItem.StartTime && aEnd >= aItem.StopTime)
                || (aEnd > aItem.StartTime && aEnd <= aItem.StopTime);
        }

        // Is het lid vrij in het interval (geen les en geen geplande verkoopstap).
        private static bool HasEmployeeFreeSegment(Employee aEmployee, DateTime aStart, DateTime aEnd, List<CalendarItem> aItems, STSALESTEPDataTable aSaleSteps, bool aSingleEmployee)
        {
            // Blocked by any overlapping item of this employee, or by any overlapping item at all
            // when the group has a single employee.
            if (aItems.Any(x => Overlaps(aStart, aEnd, x) && (aSingleEmployee || x.EmployeeId == aEmployee.EmployeeId)))
                return false;
            foreach (STSALESTEPRow lRow in aSaleSteps)
            {
                // A planned sales step for this employee blocks only when both its start and end
                // are set and the two intervals overlap strictly.
                if (!lRow.Isplanned_for_emp_idNull() && lRow.planned_for_emp_id == aEmployee.EmployeeId
                    && !lRow.Isplanned_dateNull() && !lRow.Isplanned_date_endNull()
                    && lRow.planned_date < aEnd && lRow.planned_date_end > aStart)
                    return false;
            }
            return true;
        }

        // Is de zaal vrij in het interval.
        private static bool HasRoomFreeSegment(Room aRoom, DateTime aStart, DateTime aEnd, List<CalendarItem> aItems, bool aSingleRoom)
        {
            // Free when no overlapping item uses this room, or, for a single-room group, when no
            // item overlaps at all.
            return !aItems.Any(x => Overlaps(aStart, aEnd, x) && (aSingleRoom || x.RoomId == aRoom.Id));
        }

        /// <summary>
        /// Vrije slots voor een reeks activiteiten die na elkaar plaatsvinden.
        /// </summary>
        public List<FreeSlotModel> GetFreeTimeslotsSequence(DateTime aDate, List<string> aActivityIds, CalendarItems aPreloadedItems = null)
        {
            List<FreeSlotModel> lList = new List<FreeSlotModel>();
            // An empty or null id list gives an empty result, and so does any id that does not
            // resolve to an activity.
            if (aActivityIds == null || aActivityIds.Count == 0)
                return lList;

            List<Activity> lActivities = aActivityIds.Select(x => this.ConnectedUser.Activities.FindById(x)).ToList();
            if (lActivities.Any(x => x == null))
                return lList;

            // The chain length is the sum of all durations. Example: 30 and 45 minutes give
            // 75-minute slots; a total of 0 or a zero step gives no slots.
            int lDurationMin = lActivities.Sum(x => x.DurationMinutes);
            int lTimespanMin = GetTimeSpanMinutes(Timespan);
            if (lDurationMin == 0 || lTimespanMin == 0)
                return lList;

            // A caller can pass items it already loaded so several sequences on the same day reuse
            // one query.
            var lCalendarItems = aPreloadedItems ?? new CalendarItems(this.ConnectedUser, aDate, aDate.AddDays(1), Id, true);
            DateTime lStart = aDate.Date.Add(new System.TimeSpan(StartHour, StartMinute, 0));
            DateTime lEnd = aDate.Date.Add(new System.TimeSpan(StopHour, StopMinute, 0));
            var lItems = lCalendarItems.GetItems.Where(x => !x.Cancelled).OrderBy(x => x.StartTime).ToList();
            STSALESTEPDataTable datasalesteps = new STSALESTEPDataTable();
            if (ShowMirrorSales)
            {
                using (STSALESTEPTableAdapter ta = this.TableAdapters.SaleStepTableAdapter)
                    ta.FillByPlannerCalGroupId(datasalesteps, Id, OwnerId, aDate, aDate.AddDays(1));
            }
            int lGapMin = MinMinutesBetweenInSotWizard();
            bool lShortSlots = GetParameterValue("booking_wizard_enable_shortslots", aOwnerId: 0) == "1";
            var lBySlotGrid = RestartSlotGridAfterBlock;
            // Only chains that fit entirely before the stop time are tried.
            while (lStart.AddMinutes(lDurationMin) <= lEnd)
            {
                DateTime lActGroupStart = lStart;
                bool? lCapacity = null;
                if (lBySlotGrid)
                {
                    lCapacity = HasCapacityForSequence(lActivities, lActGroupStart, lItems, datasalesteps);
                    lStart = NextSlotStartAfterBlock(lActGroupStart, lActGroupStart.AddMinutes(lDurationMin), lTimespanMin, !lCapacity.Value, lItems, datasalesteps);
                }
                else
                {
                    lStart = lActGroupStart.AddMinutes(lTimespanMin);
                }
                if (lActGroupStart <= Now.AddMinutes(ReservationUntilMinutes))
                    continue;
                // The capacity from grid mode is reused; otherwise it is computed here after the
                // time check.
                if (!(lCapacity ?? HasCapacityForSequence(lActivities, lActGroupStart, lItems, datasalesteps)))
                    continue;

                int lPreviousMinutes = PreviousMinutesInSotWizard(lCalendarItems, lActGroupStart);
                if (!(lGapMin == 0 || lPreviousMinutes == 0 || lPreviousMinutes >= lGapMin || lShortSlots))
                    continue;

                lList.Add(new FreeSlotModel
                {
                    FreeSlots = lActGroupStart.ToString("HH:mm") + "-" + lActGroupStart.AddMinutes(lDurationMin).ToString("HH:mm"),
                    IsDisabled = false
                });
            }
            return lList;
        }

        // Bij een ketting van activiteiten moet elke activiteit capaciteit hebben op de plaats waar ze dan plaatsvindt.
        private bool HasCapacityForSequence(List<Activity> aActivities, DateTime aStart, List<CalendarItem> aItems, STSALESTEPDataTable aSaleSteps)
        {
            // Each activity is checked at the spot it occupies in the chain. Example: from 10:00
            // with 30 and 45 minutes the checks cover 10:00–10:30 and then 10:30–11:15; the first
            // failure rejects the whole chain.
            DateTime lCursor = aStart;
            foreach (Activity lActivity in aActivities)
            {
                DateTime lActEnd = lCursor.AddMinutes(lActivity.DurationMinutes);
                if (!HasCapacityForActivity(lActivity, lCursor, lActEnd, aItems, aSaleSteps))
                    return false;
                lCursor = lActEnd;
            }
            return true;
        }

        /// <summary>
        /// Er is capaciteit wanneer elk gecontroleerd soort resource minstens één vrije kandidaat heeft.
        /// </summary>
        private static bool HasCapacityForSegment(bool aCheckEmployee, bool aCheckRoom, List<Employee> lEmployees, List<Room> lRooms)
        {
            // A kind of resource that is not checked never blocks; a checked kind needs at least
            // one free candidate.
            return (!aCheckEmployee || lEmployees.Count > 0) && (!aCheckRoom || lRooms.Count > 0);
        }

        private bool HasCapacityForActivity(Activity aActivity, DateTime aStart, DateTime aEnd, List<CalendarItem> aItems, Drabezo.TorveNo.DataLayer.DLSales.STSALESTEPDataTable aSaleSteps)
        {
            // Same decision as the inline loops of GetFreeTimeslots, run on a list: free employee
            // or room first, then sales steps for that employee; true means the slot is free.
            int lAvailabilityCount = aItems.Count(x => Overlaps(aStart, aEnd, x));
            if (lAvailabilityCount > 0 && EmployeeView && this.Employees.Count > 1)
            {
                foreach (Employee lEmployee in this.Employees)
                {
                    // An employee outside the activity's list keeps the previous count, as in the
                    // inline version.
                    if (aActivity.Employees.Count == 0 || aActivity.Employees.Contains(lEmployee.EmployeeId))
                        lAvailabilityCount = aItems.Count(x => Overlaps(aStart, aEnd, x) && x.EmployeeId == lEmployee.EmployeeId);
                    if (lAvailabilityCount == 0 && HasSaleStepOverlap(aSaleSteps, lEmployee.EmployeeId, aStart, aEnd))
                        lAvailabilityCount++;
                    if (lAvailabilityCount == 0)
                        break;
                }
            }
            else if (lAvailabilityCount > 0 && !EmployeeView && this.Rooms.Count > 1)
            {
                foreach (Room lRoom in this.Rooms)
                {
                    if (aActivity.Rooms(0).Count == 0 || aActivity.Rooms(0).Contains(lRoom.Id))
                        lAvailabilityCount = aItems.Count(x => Overlaps(aStart, aEnd, x) && x.RoomId == lRoom.Id);
                    if (lAvailabilityCount == 0)
                        break;
                }
            }
            // With a single employee in employee view an overlapping planned sales step for that
            // employee still blocks the slot.
            if (lAvailabilityCount == 0 && EmployeeView && this.Employees.Count == 1 && HasSaleStepOverlap(aSaleSteps, this.Employees.First().EmployeeId, aStart, aEnd))
                lAvailabilityCount++;
            return lAvailabilityCount == 0;
        }

        private static bool HasSaleStepOverlap(STSALESTEPDataTable aSaleSteps, int aEmployeeId, DateTime aStart, DateTime aEnd)
        {
            foreach (STSALESTEPRow lRow in aSaleSteps)
            {
                if (!lRow.Isplanned_for_emp_idNull() && lRow.planned_for_emp_id == aEmployeeId)
                {
                    // Steps without a start or end are ignored, and intervals that only touch do
                    // not overlap. Example: a step 10:00–11:00 and a slot 11:00–11:30 do not
                    // collide.
                    DateTime? lStartTime = lRow.Isplanned_dateNull() ? default(DateTime?) : lRow.planned_date;
                    DateTime? lEndTime = lRow.Isplanned_date_endNull() ? default(DateTime?) : lRow.planned_date_end;

                    if (lStartTime.HasValue && lEndTime.HasValue && lStartTime.Value < aEnd && lEndTime.Value > aStart)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// PCPLUS-4706: na een bezet slot begint het slotraster opnieuw aan het einde van het blokkerende item.
        /// </summary>
        private bool RestartSlotGridAfterBlock
        {
            // Read from the club parameters on every access; the slot methods read it once per
            // call and keep the result.
            get { return GetParameterValue("booking_wizard_restart_after_block", aOwnerId: 0) == "1"; }
        }

        private static System.DateTime NextSlotStartAfterBlock(System.DateTime aStart, System.DateTime aEnd, int aStepMinutes, bool aOccupied, System.Collections.Generic.IEnumerable<CalendarItem> aItems, Drabezo.TorveNo.DataLayer.DLSales.STSALESTEPDataTable aSaleSteps)
        {
            // A free slot always advances by the normal step.
            System.DateTime lDefault = aStart.AddMinutes(aStepMinutes);
            if (!aOccupied)
                return lDefault;

            System.DateTime? lBlockEnd = null;
            // For an occupied slot the next start is the latest end among items and sales steps
            // that overlap it. Example: slot 10:00–11:00 with items 09:30–10:40 and 10:50–11:20
            // gives 11:20; an item ending 10:05 with a 15-minute step gives 10:05, shifting the
            // grid.
            foreach (CalendarItem lItem in aItems)
            {
                if (lItem.StartTime < aEnd && lItem.StopTime > aStart && (!lBlockEnd.HasValue || lItem.StopTime > lBlockEnd.Value))
                    lBlockEnd = lItem.StopTime;
            }
            if (aSaleSteps != null)
            {
                // Sales steps are taken for any employee here, and a null table is skipped.
                foreach (Drabezo.TorveNo.DataLayer.DLSales.STSALESTEPRow lRow in aSaleSteps)
                {
                    if (!lRow.Isplanned_dateNull() && !lRow.Isplanned_date_endNull() && lRow.planned_date < aEnd && lRow.planned_date_end > aStart
                        && (!lBlockEnd.HasValue || lRow.planned_date_end > lBlockEnd.Value))
                        lBlockEnd = lRow.planned_date_end;
                }
            }
            // When nothing overlaps the default step is used even though the slot was reported
            // occupied.
            return lBlockEnd ?? lDefault;
        }

        private int MinMinutesBetweenInSotWizard()
        {
            int lMinutesBetween = 0;
            foreach (CalendarGroupSet set in this.CalendarGroupSets)
            {
                if (set.Activity is Activity activity)
                {
                    // Finds the shortest positive duration among the linked activities. Example:
                    // durations 60, 0 and 30 give 30; when every duration is 0 the result is 0,
                    // which turns the gap rule off.
                    if (lMinutesBetween == 0 || (activity.DurationMinutes > 0 && activity.DurationMinutes < lMinutesBetween))
                    {
                        lMinutesBetween = activity.DurationMinutes;
                    }
                }
            }

            return lMinutesBetween;
        }

        public DateTime? GetNextAvailableActivityDate()
        {
            // With the during-activity flag any start from now counts; otherwise the first start
            // must lie after now plus ReservationUntilMinutes.
            var lMinimumTime = this.BookingWizardDuringActivity ? this.Now : this.Now.AddMinutes(this.ReservationUntilMinutes);
            return (DateTime?)this.TableAdapters.CalendarTableAdapter.SelectFirstStartDate(lMinimumTime, this.Id);
        }


        private int PreviousMinutesInSotWizard(CalendarItems aCalendarItems, DateTime aStart)
        {
            // Starting at 1440 means "no earlier item", which passes the gap rule unless the
            // shortest activity lasts more than a day.
            int lMinMinutes = 1440; // A whole day
            // All items are considered here, cancelled ones included.
            foreach (CalendarItem lItem in aCalendarItems.GetItems)
            {
                if (lItem.StopTime == aStart)
                {
                    // An item ending exactly at the slot start gives 0, which callers treat as
                    // back-to-back and accept.
                    lMinMinutes = 0;
                    return lMinMinutes;
                }
                else if (lItem.StopTime < aStart)
                {
                    // Otherwise the smallest gap to an earlier item end wins. Example: slot at
                    // 10:00 with items ending 09:15 and 09:40 gives 20.
                    if (aStart.Subtract(lItem.StopTime).TotalMinutes < lMinMinutes)
                        lMinMinutes = Convert.ToInt32(aStart.Subtract(lItem.StopTime).TotalMinutes);
                }
            }

            return lMinMinutes;
        }

        private int GetTimeSpanMinutes(int aTimeSpan)
        {
            // Turns the stored flag into grid minutes; any value outside the enum gives 0, which
            // the loops that test the step treat as no slots.
            switch (aTimeSpan)
            {
                case (int)TimeSpan.FiveMin:
                    return 5;
                case (int)TimeSpan.TenMin:
                    return 10;
                case (int)TimeSpan.FifteenMin:
                    return 15;
                case (int)TimeSpan.TwentyMin:
                    return 20;
                case (int)TimeSpan.ThirtyMin:
                    return 30;
                case (int)TimeSpan.OneHour:
                    return 60;
                default:
                    return 0;
            }
        }

        public ReturnModel CheckCustomAvailable(DateTime aDate, string aActivity)
        {
            // An empty parameter at owner 0 means no custom check and immediate success.
            string lPreFunction = this.GetParameterValue("pre_function_slotwizard", aOwnerId: 0);

            if (lPreFunction.Length == 0)
                return new ReturnModel("", ReturnCodes.Success);

            // The procedure name is then read for this group's owner, which may differ from the
            // owner-0 value checked above.
            string lSqlCommand = this.GetParameterValue("pre_function_slotwizard", OwnerId) ?? "";

            try
            {
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                {
                    using (SqlCommand lCommand = new SqlCommand(lSqlCommand, lConnection))
                    {
                        // The parameter value is run as the name of a stored procedure with the
                        // group id, the activity id and the date as inputs.
                        lCommand.CommandType = System.Data.CommandType.StoredProcedure;
                        lCommand.Parameters.Add(new SqlParameter("@calgroupid", System.Data.SqlDbType.Int, 8, System.Data.ParameterDirection.Input, 0, 0, "calgroupid", System.Data.DataRowVersion.Current, false, Id, "", "", ""));
                        lCommand.Parameters.Add(new SqlParameter("@setid", System.Data.SqlDbType.VarChar, 50, System.Data.ParameterDirection.Input, 0, 0, "setid", System.Data.DataRowVersion.Current, false, aActivity, "", "", ""));
                        lCommand.Parameters.Add(new SqlParameter("@date", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "date", System.Data.DataRowVersion.Current, false, aDate, "", "", ""));

                        SqlParameter lParMsg = new SqlParameter();
                        lParMsg.ParameterName = "@message";
                        lParMsg.DbType = System.Data.DbType.String;
                        lParMsg.Direction = System.Data.ParameterDirection.Output;
                        lParMsg.Size = 2000;
                        lCommand.Parameters.Add(lParMsg);

                        // The message is returned in an output parameter of up to 2000 characters;
                        // a database null turns into an empty string through ToString and counts
                        // as success.
                        lCommand.ExecuteScalar();
                        if (lParMsg.Value.ToString().Length > 0)
                        {
                            // Any non-empty message blocks the slot and is passed back to the
                            // caller with CustomCheckError.
                            return new ReturnModel(lParMsg.Value.ToString(), ReturnCodes.CustomCheckError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the procedure name and the method still returns success,
                // so a failing check does not block booking.
                this.InsertLoggingError(ex, true, lSqlCommand, "");
            }
            return new ReturnModel("", ReturnCodes.Success);
        }
    }
}
