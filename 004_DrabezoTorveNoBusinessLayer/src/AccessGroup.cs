/*
 * Holds an employee access group and the day/time entries that limit when it gives access.
 * AccessGroup wraps one typed STACCESS row. Its permission flags are stored as single characters
 * in the access_level string, read and written by position, with a default used for any position
 * past the end of the string. HasAccess and HasAccessToday take the connected user's shared list
 * of AccessGroupClubAccess entries, filter it by access id and owner, and match the entries
 * against this.Now. Property setters only change the in-memory rows, so changes are stored only
 * when Update runs its table adapter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One access group. Every property reads or writes mRow directly, so edits stay in memory
    /// until Update is called.
    /// </summary>
    public class AccessGroup : BaseEntity, IEntity
    {
        /// <summary>
        /// The backing row for all properties. FindByaccess_id returns null when no row has the id,
        /// and in that case this stays null after the id constructor.
        /// </summary>
        DLEmployee.STACCESSRow mRow;

        /// <summary>
        /// Id for this access group
        /// </summary>
        public int Id
        {
            get
            {
                return mRow.access_id;
            }
        }

        public AccessGroup(ConnectedUser aConnectedUser, DLEmployee.STACCESSRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aRow;
        }
        /// <summary>
        /// Loads the group by primary key within the connected user's context.
        /// </summary>
        public AccessGroup(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;
            using (DLEmployeeTableAdapters.STACCESSTableAdapter lTableAdapter = this.TableAdapters.EmployeeAccessTableAdapter)
            {
                // GetData fetches the whole STACCESS table, and the row is then found in memory by
                // its key.
                DLEmployee.STACCESSDataTable lTable = lTableAdapter.GetData();
                mRow = lTable.FindByaccess_id(aId);
            }
        }

        /// <summary>
        /// Returns true when the employee data layer counts at least one reference to this access
        /// id. The connection is disposed before the count is tested.
        /// </summary>
        public override bool IsInUse()
        {
            int? lCount;
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                lCount = DLEmployees.CountAccessId(lConnection, this.Id);
            }
            if (lCount.Value > 0)
                return true;
            else
                return false;
        }


        /// <summary>
        /// The setter passes the value through BusinessObject.Truncate with a limit of 50.
        /// </summary>
        public override string Description
        {
            get => mRow.description;
            set => mRow.description = BusinessObject.Truncate(value, 50);
        }
        /// <summary>
        /// The raw flag string that get_Access and set_Access index into. Assigning it replaces
        /// every flag at once, without any check on its length or characters.
        /// </summary>
        public string AccessLevel
        {
            get => mRow.access_level;
            set => mRow.access_level = value;
        }

        /// <summary>
        /// Kleur
        /// </summary> 
        public Color Color
        {
            get
            {
                // A null color column reads as LightGray, so callers always get a usable colour.
                if (mRow.IscolorNull())
                    return Color.LightGray;
                return Color.FromArgb(mRow.color);
            }
            set
            {
                // Stores the 32-bit ARGB value. For example, Color.Red.ToArgb() is -65536, and
                // Color.FromArgb turns that back into red on the next read.
                mRow.color = value.ToArgb();
            }
        }

        /// <summary>
        /// Kleur als html
        /// </summary> 
        public string ColorHtml { get
            {
                // Goes through the Color getter, so a null column produces the HTML form of
                // LightGray. A colour loaded from the column is not a named colour, so it renders
                // as #RRGGBB.
                return ColorTranslator.ToHtml(this.Color);
            }
        }
        /// <summary>
        /// Writes mRow back through the table adapter and returns a default ReturnModel.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            // update this row
            using (DLEmployeeTableAdapters.STACCESSTableAdapter lTableAdapter = this.TableAdapters.EmployeeAccessTableAdapter)
            {
                lTableAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// The order matters. Authorisation rows that refer to this access id are removed first,
        /// then the cached calendar authorisations are cleared, and only then is the group row
        /// deleted and IsDeleted set.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // first remove authorisations
                DLCalendarGroupAuthorisations.DeleteByAccessId(lConnection, Id);
            }
            // make all calendar group refreh authorisations
            foreach (CalendarGroup lCalendarGroup in this.ConnectedUser.CalendarGroups.CalendarGroupList)
            {
                // Clears the authorisation collection held by each of the connected user's
                // calendar groups, which may still hold the entries deleted above.
                lCalendarGroup.CalendarAuthorisations = null;
            }
                // Then delete the group
                using (DLEmployeeTableAdapters.STACCESSTableAdapter lTableAdapter = this.TableAdapters.EmployeeAccessTableAdapter)
            {
                lTableAdapter.Delete(this.Id);
                IsDeleted = true;
                return true;
            }
        }

        /// <summary>
        /// All access dates for passed ownerid
        /// </summary>
        /// <returns></returns>
        public List<AccessGroupClubAccess> AccessList(int aOwnerId = 0)
        {
            // Returns this group's entries from the shared AccessGroupClubAccesses list. An
            // aOwnerId of 0 or less returns all of them. Otherwise an entry is kept when its owner
            // matches or its OwnerId is 0, which applies it to every owner. For example, with
            // entries for owners 0, 5 and 7, aOwnerId 5 returns the entries for owners 0 and 5.
            List<AccessGroupClubAccess> lResult = new List<AccessGroupClubAccess>();
            foreach (AccessGroupClubAccess lItem in this.ConnectedUser.AccessGroups.AccessGroupClubAccesses)
            {
                if (lItem.AccessId == this.Id)
                {
                    if (aOwnerId <= 0 || lItem.OwnerId == 0 || lItem.OwnerId == aOwnerId)
                        lResult.Add(lItem);
                }
            }
            return lResult;
        }

        /// <summary>
        /// Returns Success when this employees has access
        /// </summary>
        /// <returns></returns>
        public ReturnModel HasAccess(string langId, int aOwnerId = 0)
        {
            // The OpenGate flag (position 58) is checked before any schedule, so a group without
            // it is refused even if it has no time entries.
            if (!this.OpenGate)
                return new ReturnModel(Translate("lblNoEntrance", langId), ReturnCodes.NoAccessEmployee);

            List<AccessGroupClubAccess> lAccess = this.AccessList(aOwnerId);
            // A group with no entries for this owner has no time limits and always succeeds here.
            if (lAccess.Count == 0)
                return new ReturnModel();
            // Fails early when no entry matches today's weekday. Because of this, the loop below
            // always has at least one entry that matches today.
            if (!HasAccessToday(aOwnerId))
                return new ReturnModel(Translate("msgEmpNottodayaccess", langId, this.Description), ReturnCodes.ClubClosedNotToday);


            // determine time
            string lHourFrom = String.Empty;
            // Each variable keeps the value from the last matching entry that set it. These values
            // only feed the refusal message.
            string lHourTo = String.Empty;
            // Success is returned as soon as any entry for today covers the current time.
            // Otherwise each entry records the hour it is waiting for or the hour it ended.
            foreach (AccessGroupClubAccess lItem in lAccess)
            {
                if (
                    lItem.DayOfWeek == DayType.AllDays
                    ||
                    (lItem.DayOfWeek == DayType.Weekdays && (this.Now.Date.DayOfWeek == DayOfWeek.Monday || this.Now.Date.DayOfWeek == DayOfWeek.Tuesday || this.Now.Date.DayOfWeek == DayOfWeek.Wednesday || this.Now.Date.DayOfWeek == DayOfWeek.Thursday || this.Now.Date.DayOfWeek == DayOfWeek.Friday))
                    ||
                    (lItem.DayOfWeek == DayType.Weekend && (this.Now.Date.DayOfWeek == DayOfWeek.Saturday || this.Now.Date.DayOfWeek == DayOfWeek.Sunday))
                    ||
                    (lItem.DayOfWeek == DayType.Monday && this.Now.Date.DayOfWeek == DayOfWeek.Monday)
                    ||
                    (lItem.DayOfWeek == DayType.Tuesday && this.Now.Date.DayOfWeek == DayOfWeek.Tuesday)
                    ||
                    (lItem.DayOfWeek == DayType.Wednessday && this.Now.Date.DayOfWeek == DayOfWeek.Wednesday)
                    ||
                    (lItem.DayOfWeek == DayType.Thursday && this.Now.Date.DayOfWeek == DayOfWeek.Thursday)
                    ||
                    (lItem.DayOfWeek == DayType.Friday && this.Now.Date.DayOfWeek == DayOfWeek.Friday)
                    ||
                    (lItem.DayOfWeek == DayType.Saturday && this.Now.Date.DayOfWeek == DayOfWeek.Saturday)
                    ||
                    (lItem.DayOfWeek == DayType.Sunday && this.Now.Date.DayOfWeek == DayOfWeek.Sunday)
                    )
                {
                    // An entry for today with neither time set allows the whole day.
                    if (lItem.StartTime == null && lItem.EndTime == null)
                        return new ReturnModel();
                    // The comparison is strict, so at exactly the start time this branch is
                    // skipped and the last branch records the start as lHourFrom.
                    if (lItem.StartTime != null && lItem.StartTime.Value < this.Now.TimeOfDay)
                    {
                        // Start time is in past
                        if (lItem.EndTime == null)
                            return new ReturnModel();
                        // With both times set, access is allowed only when StartTime < now <
                        // EndTime. At 14:00, an entry from 08:00 to 12:00 fails this and records
                        // "12:00" in lHourTo.
                        if (lItem.EndTime != null && lItem.EndTime.Value > this.Now.TimeOfDay)
                            return new ReturnModel();
                        if (lItem.EndTime != null)
                            lHourTo = lItem.EndTime.Value.ToString("hh\\:mm");
                    }
                    else if (lItem.StartTime == null && lItem.EndTime != null)
                    {
                        // With only an end time, access runs until that time. Once it has passed,
                        // the end time is recorded for the message.
                        if (lItem.EndTime.Value > this.Now.TimeOfDay)
                            return new ReturnModel();
                        lHourTo = lItem.EndTime.Value.ToString("hh\\:mm");
                    }
                    else if (lItem.StartTime != null)
                        lHourFrom = lItem.StartTime.Value.ToString("hh\\:mm");
                }
            }

            // Picks the message from whichever hours were recorded. In the 14:00 example, with
            // both entries present, msgEmpClosedTime gets from "16:00" and to "12:00", which come
            // from different entries.
            string lMessage = string.Empty;
            if (lHourFrom.Length > 0 && lHourTo.Length > 0)
                lMessage = Translate("msgEmpClosedTime", langId, this.Description, lHourFrom, lHourTo);
            else if (lHourFrom.Length > 0)
                lMessage = Translate("msgEmpNotInLimitedHoursFrom", langId, this.Description, lHourFrom);
            else if (lHourTo.Length > 0)
                lMessage = Translate("msgEmpNotInLimitedHoursTo", langId, this.Description, lHourTo);

            // A time-window refusal returns ReturnCodes.Error rather than one of the club-closed
            // codes.
            if (lMessage.Length > 0)
                return new ReturnModel(lMessage, ReturnCodes.Error);
            else
                return new ReturnModel(Translate("msgEmpNottodayaccess", langId, this.Description), ReturnCodes.ClubClosedNotInOpeningsHours);

        }

        /// <summary>
        /// Returns yes when this employees has access today
        /// </summary>
        /// <returns></returns>
        public bool HasAccessToday(int aOwnerId = 0)
        {
            // Uses the same day-matching condition as the loop in HasAccess, so the two must be
            // changed together. Weekdays covers Monday to Friday and Weekend covers Saturday and
            // Sunday. An empty entry list counts as access today.
            List<AccessGroupClubAccess> lAccess = this.AccessList(aOwnerId);
            if (lAccess.Count == 0)
                return true;
            foreach (AccessGroupClubAccess lItem in lAccess)
            {
                if (
                    lItem.DayOfWeek == DayType.AllDays
                    ||
                    (lItem.DayOfWeek == DayType.Weekdays && (this.Now.Date.DayOfWeek == DayOfWeek.Monday || this.Now.Date.DayOfWeek == DayOfWeek.Tuesday || this.Now.Date.DayOfWeek == DayOfWeek.Wednesday || this.Now.Date.DayOfWeek == DayOfWeek.Thursday || this.Now.Date.DayOfWeek == DayOfWeek.Friday))
                    ||
                    (lItem.DayOfWeek == DayType.Weekend && (this.Now.Date.DayOfWeek == DayOfWeek.Saturday || this.Now.Date.DayOfWeek == DayOfWeek.Sunday))
                    ||
                    (lItem.DayOfWeek == DayType.Monday && this.Now.Date.DayOfWeek == DayOfWeek.Monday)
                    ||
                    (lItem.DayOfWeek == DayType.Tuesday && this.Now.Date.DayOfWeek == DayOfWeek.Tuesday)
                    ||
                    (lItem.DayOfWeek == DayType.Wednessday && this.Now.Date.DayOfWeek == DayOfWeek.Wednesday)
                    ||
                    (lItem.DayOfWeek == DayType.Thursday && this.Now.Date.DayOfWeek == DayOfWeek.Thursday)
                    ||
                    (lItem.DayOfWeek == DayType.Friday && this.Now.Date.DayOfWeek == DayOfWeek.Friday)
                    ||
                    (lItem.DayOfWeek == DayType.Saturday && this.Now.Date.DayOfWeek == DayOfWeek.Saturday)
                    ||
                    (lItem.DayOfWeek == DayType.Sunday && this.Now.Date.DayOfWeek == DayOfWeek.Sunday)
                    )
                    return true;
            }
            return false;
        }
        #region Helpers
        /// <summary>
        /// Default is alleen access al het access van het lid door de trainer tenzij deze fout is ingesteld dan is de default het groep recht van de trainer
        /// </summary>
        /// <param name="aPosition"></param>
        /// <returns></returns>
        private Boolean DefaultAccess(int aPosition)
        {
            // Gives the value for a flag position that lies beyond the end of access_level.
            // Positions 96 to 98 follow AllowSettings (position 26), position 100 follows
            // AllowCoach (position 42), and every other position defaults to true. Positions 26
            // and 42 themselves fall back to true, so this lookup never recurses more than one
            // level.
            if (aPosition == 96 || aPosition == 97) // Forms
                return this.AllowSettings;
            else if (aPosition == 98)
                return this.AllowSettings;  // Operational alerts
            else if (aPosition == 100)
                return this.AllowCoach;
            else
                return true;
        }
        /// <summary>
        /// Reads the character at aPosition. Only "1" counts as granted, and a string too short for
        /// the position falls back to DefaultAccess. For example, with "0110", position 2 is true,
        /// position 0 is false, and position 5 uses its default.
        /// </summary>
        private Boolean get_Access(int aPosition) => mRow.access_level.Length < aPosition + 1 ? this.DefaultAccess(aPosition) : mRow.access_level.Substring(aPosition, 1) == "1";
        /// <summary>
        /// Changes one character in mRow only, so the change needs Update to be stored.
        /// </summary>
        private void set_Access(int aPosition, Boolean value)
        {
            // Make sure we have enough room to put position data
            while (mRow.access_level.Length < aPosition + 1)
                mRow.access_level += DefaultAccess(mRow.access_level.Length) ? "1" : "0";

            string lValue = "0";
            if (value)
                lValue = "1";

            // Rebuilds the string around the single character. For example, "01" set false at
            // position 4 is first padded to "01111", then becomes "01110".
            mRow.access_level = mRow.access_level.Substring(0, aPosition) + lValue + mRow.access_level.Substring(aPosition + 1);
        }
        #endregion

        #region Access
        /////////////////////////////////////////////////////////////////////////////
        public Boolean AllowMember { get => get_Access(1); set => set_Access(1, value); }
        /// <summary>
        /// Each flag is a fixed index into access_level. Renumbering a flag would reinterpret the
        /// strings already stored for every group.
        /// </summary>
        public Boolean AllowMemberNew { get => get_Access(2); set => set_Access(2, value); }
        public Boolean AllowMemberUpdate { get => get_Access(3); set => set_Access(3, value); }
        public Boolean AllowMemberBlock { get => get_Access(4); set => set_Access(4, value); }
        public Boolean AllowMemberDelete { get => get_Access(5); set => set_Access(5, value); }
        public Boolean AllowMemberPay { get => get_Access(6); set => set_Access(6, value); }
        public Boolean AllowMemberPayAdd { get => get_Access(7); set => set_Access(7, value); }
        public Boolean AllowMemberPayDelete { get => get_Access(8); set => set_Access(8, value); }
        public Boolean AllowMemberSubChangeEndDate { get => get_Access(9); set => set_Access(9, value); }
        public Boolean AllowMemberCredit { get => get_Access(10); set => set_Access(10, value); }
        public Boolean AllowMemberSuspend { get => get_Access(11); set => set_Access(11, value); }
        public Boolean AllowMemberSuspendUpdate { get => get_Access(12); set => set_Access(12, value); }
        public Boolean AllowEmployee { get => get_Access(13); set => set_Access(13, value); }
        /// <summary>
        /// The getter also requires AllowEmployee, but the setter stores only its own character. A
        /// stored "1" can therefore still read false.
        /// </summary>
        public Boolean AllowEmployeeUpdate { get => AllowEmployee && get_Access(14); set => set_Access(14, value); }
        public Boolean AllowEmployeeDelete { get => AllowEmployee && get_Access(15); set => set_Access(15, value); }
        public Boolean AllowPos { get => get_Access(16); set => set_Access(16, value); }
        public Boolean AllowPosDelete { get => get_Access(17); set => set_Access(17, value); }
        public Boolean AllowPosSetting { get => get_Access(18); set => set_Access(18, value); }
        public Boolean AllowExportPos { get => get_Access(19); set => set_Access(19, value); }
        public Boolean AllowPosChangeFilter { get => get_Access(20); set => set_Access(20, value); }
        public Boolean AllowReports { get => get_Access(21); set => set_Access(21, value); }
        public Boolean AllowBarTender { get => get_Access(22); set => set_Access(22, value); }
        public Boolean AllowPlanner { get => get_Access(23); set => set_Access(23, value); }
        public Boolean AllowPlannerUpdate { get => get_Access(24); set => set_Access(24, value); }
        public Boolean AllowPlannerReservation { get => get_Access(25); set => set_Access(25, value); }
        public Boolean AllowSettings { get => get_Access(26); set => set_Access(26, value); }
        public Boolean AllowCoda { get => get_Access(27); set => set_Access(27, value); }
        public Boolean AllowBarUndo { get => get_Access(28); set => set_Access(28, value); }
        public Boolean AllowDashBoardMembers { get => get_Access(30); set => set_Access(30, value); }
        public Boolean AllowBarStock { get => get_Access(31); set => set_Access(31, value); }
        public Boolean AllowBarTables { get => get_Access(32); set => set_Access(32, value); }
        public Boolean AllowBarToday { get => get_Access(33); set => set_Access(33, value); }
        public Boolean AllowInvoices { get => get_Access(34); set => set_Access(34, value); }
        public Boolean AllowInvoiceDelete { get => get_Access(35); set => set_Access(35, value); }
        public Boolean AllowInvoiceUpdate { get => get_Access(36); set => set_Access(36, value); }
        public Boolean AllowInvoicesSearch { get => get_Access(37); set => set_Access(37, value); }
        public Boolean AllowSms { get => get_Access(38); set => set_Access(38, value); }
        public Boolean AllowExportMember { get => get_Access(39); set => set_Access(39, value); }
        public Boolean AllowExportPlanner { get => get_Access(40); set => set_Access(40, value); }
        public Boolean AllowPlannerSettings { get => get_Access(41); set => set_Access(41, value); }
        public Boolean AllowCoach { get => get_Access(42); set => set_Access(42, value); }
        public Boolean AllowTasks { get => get_Access(43); set => set_Access(43, value); }
        public Boolean AllowSales { get => get_Access(44); set => set_Access(44, value); }
        public Boolean AllowCheckInDelete { get => get_Access(45); set => set_Access(45, value); }
        public Boolean AllowMemberChangePayLine { get => get_Access(46); set => set_Access(46, value); }
        public Boolean AllowMemberSubChangeDate { get => get_Access(47); set => set_Access(47, value); }
        public Boolean AllowBarTablesEmpty { get => get_Access(48); set => set_Access(48, value); }
        public Boolean AllowSubSearch { get => get_Access(49); set => set_Access(49, value); }
        public Boolean AllowCheckInSearch { get => get_Access(50); set => set_Access(50, value); }
        public Boolean AllowMailBox { get => get_Access(51); set => set_Access(51, value); }
        public Boolean AllowSubMaintain { get => get_Access(52); set => set_Access(52, value); }
        public Boolean AllowMemberSubChangePrice { get => get_Access(53); set => set_Access(53, value); }
        public Boolean AllowMemberSubPay { get => get_Access(54); set => set_Access(54, value); }
        public Boolean AllowMemberSubChangeTurns { get => get_Access(55); set => set_Access(55, value); }
        public Boolean AllowMemberChangeID { get => get_Access(56); set => set_Access(56, value); }
        public Boolean AllowMemberChangeHomeClub { get => get_Access(57); set => set_Access(57, value); }
        /// <summary>
        /// Read by HasAccess as the first gate. When false, the group is refused with
        /// NoAccessEmployee whatever its schedule says.
        /// </summary>
        public Boolean OpenGate { get => get_Access(58); set => set_Access(58, value); }
        public Boolean AllowCheckIn { get => get_Access(59); set => set_Access(59, value); }
        public Boolean AllowMemberChangeEmployee { get => get_Access(60); set => set_Access(60, value); }
        public Boolean AllowDashBoardEmployees { get => get_Access(61); set => set_Access(61, value); }
        public Boolean AllowDashBoardPOS { get => get_Access(62); set => set_Access(62, value); }
        public Boolean AllowCoachRemoveWorkouts { get => get_Access(63); set => set_Access(63, value); }
        public Boolean AllowAnalytics { get => get_Access(64); set => set_Access(64, value); }
        public Boolean AllowPosUpdate { get => get_Access(65); set => set_Access(65, value); }
        public Boolean AllowPlannerDelete { get => get_Access(66); set => set_Access(66, value); }
        public Boolean AllowCoachRemoveExercises { get => get_Access(67); set => set_Access(67, value); }
        public Boolean AllowPlannerCheckIn { get => get_Access(68); set => set_Access(68, value); }
        /// <summary>
        /// Requires AllowPos as well. The POS flags at 359 and 369 follow the same pattern.
        /// </summary>
        public Boolean AllowPosSearch { get => AllowPos && get_Access(69); set => set_Access(69, value); }
        public Boolean AllowPosRevenueReport { get => AllowPos && get_Access(70); set => set_Access(70, value); }
        /// <summary>
        /// Both planner flags here also require AllowPlannerReservation.
        /// </summary>
        public Boolean AllowPlannerAddFree { get => AllowPlannerReservation && get_Access(71); set => set_Access(71, value); }
        public Boolean AllowPlannerAddUnpaid { get => AllowPlannerReservation && get_Access(72); set => set_Access(72, value); }
        public Boolean AllowInvoiceChangeInvoiceId { get => AllowInvoiceUpdate && get_Access(73); set => set_Access(73, value); }
        public Boolean AllowDesktopApp { get => get_Access(74); set => set_Access(74, value); }
        public Boolean AllowWebApp { get => get_Access(75); set => set_Access(75, value); }
        public Boolean AllowMobileApp { get => get_Access(76); set => set_Access(76, value); }
        /// <summary>
        /// Requires AllowMemberUpdate. The same holds at 367.
        /// </summary>
        public Boolean AllowChangeMemberId { get => AllowMemberUpdate && get_Access(77); set => set_Access(77, value); }
        public Boolean AllowMemberSuspendOverrule { get => AllowMemberUpdate && get_Access(78); set => set_Access(78, value); }

        public Boolean AllowPosOrders { get => AllowPos && get_Access(79); set => set_Access(79, value); }

        public Boolean AllowCheckInPointOpenGate { get => get_Access(80); set => set_Access(80, value); }

        /// <summary>
        /// All six sales flags from here to 378 also require AllowSales, and the ticket desk flags
        /// at 381 to 383 require AllowTicketDesk.
        /// </summary>
        public Boolean AllowSalesUpdate { get => AllowSales && get_Access(81); set => set_Access(81, value); }
        public Boolean AllowSalesDelete { get => AllowSales && get_Access(82); set => set_Access(82, value); }
        public Boolean AllowSalesTimeline { get => AllowSales && get_Access(83); set => set_Access(83, value); }
        public Boolean AllowSalesDashboard { get => AllowSales && get_Access(84); set => set_Access(84, value); }
        public Boolean AllowSalesSettings { get => AllowSales && get_Access(85); set => set_Access(85, value); }
        public Boolean AllowSalesSteps { get => AllowSales && get_Access(86); set => set_Access(86, value); }

        public Boolean AllowTicketDesk { get => get_Access(87); set => set_Access(87, value); }
        public Boolean AllowTicketDeskUpdate { get => AllowTicketDesk && get_Access(88); set => set_Access(88, value); }
        public Boolean AllowTicketDeskDelete { get => AllowTicketDesk && get_Access(89); set => set_Access(89, value); }
        public Boolean AllowTicketDeskSettings { get => AllowTicketDesk && get_Access(90); set => set_Access(90, value); }

        public Boolean AllowCouponRead { get => get_Access(91); set => set_Access(91, value); }
        /// <summary>
        /// Edit rights for coupons, vouchers and forms each require the matching read flag.
        /// </summary>
        public Boolean AllowCouponEdit { get => AllowCouponRead && get_Access(92); set => set_Access(92, value); }
        public Boolean AllowVoucherRead { get => get_Access(93); set => set_Access(93, value); }
        public Boolean AllowVoucherEdit { get => AllowVoucherRead && get_Access(94); set => set_Access(94, value); }
        public Boolean AllowReduction { get => get_Access(95); set => set_Access(95, value); }
        /// <summary>
        /// When the string is shorter than 97, this flag defaults to the current AllowSettings
        /// value rather than to true.
        /// </summary>
        public Boolean AllowFormsRead { get => get_Access(96); set => set_Access(96, value); }
        public Boolean AllowFormsEdit { get => AllowFormsRead && get_Access(97); set => set_Access(97, value); }
        public Boolean AllowOperationalAlerts { get => get_Access(98); set => set_Access(98, value); }
        
        public Boolean AllowMemberSubFreeStop { get => get_Access(99); set => set_Access(99, value); }
        /// <summary>
        /// When the string is too short, this defaults to AllowCoach, which is the last special
        /// case in DefaultAccess.
        /// </summary>
        public Boolean AllowHealthData { get => get_Access(100); set => set_Access(100, value); }

        #endregion
    }

    /// <summary>
    /// One weekday and time-window entry for an access group, optionally tied to an owner.
    /// AccessGroup.AccessList and the two access checks read these from the connected user's shared
    /// list.
    /// </summary>
    public class AccessGroupClubAccess : BusinessObject, IEntity
    {
        /// <summary>
        /// The typed STACCESSCLUB row behind every property here.
        /// </summary>
        DLEmployee.STACCESSCLUBRow mData;

        /// <summary>
        /// Id for this access entry
        /// </summary>
        public int Id { get => mData.accessclub_id; }

        /// <summary>
        /// Always false, so nothing here reports the entry as being in use.
        /// </summary>
        public bool IsInUse => false;

        public AccessGroupClubAccess(ConnectedUser aConnectedUser, DLEmployee.STACCESSCLUBRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mData = aRow;
        }
        /// <summary>
        /// Casts the stored int to DayType without a range check. A value outside the enum matches
        /// no branch in the access checks.
        /// </summary>
        public DayType DayOfWeek { get => (DayType)mData.day_of_week; set => mData.day_of_week =(int)value; }
        public int AccessId { get => mData.access_id; set => mData.access_id = value; }
        /// <summary>
        /// An owner id of 0 makes AccessList apply this entry to every owner.
        /// </summary>
        public int OwnerId { get => mData.owner_id; set => mData.owner_id = value; }
        public TimeSpan? StartTime
        {
            // A null column maps to null, which the access checks treat as having no start limit.
            get => mData.Isstart_timeNull() ? (TimeSpan?)null : mData.start_time;
            set
            {
                // Null is written as a database null rather than a zero TimeSpan, because 00:00
                // would act as a real start limit.
                if (value == null)
                    mData.Setstart_timeNull();
                else
                    mData.start_time = value.Value;
            }
        }
        public TimeSpan? EndTime
        {
            // Same null mapping as StartTime. Null means the entry has no end limit.
            get => mData.Isend_timeNull() ? (TimeSpan?)null : mData.end_time;
            set
            {
                if (value == null)
                    mData.Setend_timeNull();
                else
                    mData.end_time = value.Value;
            }
        }
        /// <summary>
        /// Both accessors throw NotSupportedException, so code that uses this type through IEntity
        /// must not read or assign Description.
        /// </summary>
        public string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        /// <summary>
        /// Writes mData through the STACCESSCLUB adapter and returns a default ReturnModel.
        /// </summary>
        public ReturnModel Update(string aEmployee = "")
        {
            // update this row
            using (DLEmployeeTableAdapters.STACCESSCLUBTableAdapter lTableAdapter = this.TableAdapters.EmployeeAccessClubTableAdapter)
            {
                lTableAdapter.Update(mData);
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            // delete this row
            using (DLEmployeeTableAdapters.STACCESSCLUBTableAdapter lTableAdapter = this.TableAdapters.EmployeeAccessClubTableAdapter)
            {
                // Deletes the row by id in the database. The connected user's shared entry list is
                // not changed here.
                lTableAdapter.Delete(this.Id);
                return true;
            }
        }
    }
}
