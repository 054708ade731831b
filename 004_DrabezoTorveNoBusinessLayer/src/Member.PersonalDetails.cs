/*
 * Holds the member's personal, check-in, SEPA, POS-table and picture details, which mostly read
 * and write the typed database row `_row` and treat null columns as empty strings, null or
 * defaults. Update methods change `_row`, write the same values through `DLMembers` or table
 * adapters, and some also refresh check-in state or caches. `FilterByFirstTurncard` narrows the
 * payment rows in `mMemberPay` and caches the chosen subscription in `mCurrentMemberSubscription`,
 * which `GetCurrentOptions` reads later. `TableItems` loads lazily and stays cached until
 * `RefreshTableItems` clears it, so any code that changes table items must call it, as
 * `DeleteTableItem` does.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using DataTable = System.Data.DataTable;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member : BaseImageEntity, IImageEntity
    {
        /// <summary>
        /// Narrows `mMemberPay` in up to three passes (Subscription-type rows, rows with no visits
        /// left, rows the calendar item does not allow), then sets the current subscription fields
        /// from what remains. Each pass ends with `AcceptChanges`, so the next pass indexes only
        /// surviving rows. If no rows survive, the cached current subscription is cleared.
        /// </summary>
        public void FilterByFirstTurncard(CalendarItem calendarItem = null)
        {
            STMEMBERPAYRow row;
            
            // First remove the turncards, keeping at least one row
            var rowsRemoved = 0;
            // `Rows.Count - rowsRemoved` is the number of rows this pass leaves. Example: three
            // Subscription rows. Rows 0 and 1 are deleted, and at row 2 the count is 3-2=1, so the
            // loop breaks and the last row is kept.
            for (var i = 0; i <= mMemberPay.Rows.Count - 1; i++)
            {
                row = (STMEMBERPAYRow)mMemberPay.Rows[i];
                if (row.sub_type == (int)SubType.Subscription)
                {
                    // Try to keep one in...
                    if (mMemberPay.Rows.Count - rowsRemoved == 1)
                        break;

                    row.Delete();
                    rowsRemoved++;
                }
            }
            // Commits the deletions so that the later index-based loops and `Select` calls work
            // only on the remaining rows.
            mMemberPay.AcceptChanges();

            // Runs only when at least two rows remain, so a single row is never removed for having
            // no visits left.
            if (mMemberPay.Rows.Count > 1)
            {
                // Remove all subscriptions with zero max_visits_left
                for (var i = mMemberPay.Rows.Count - 1; i >= 0; i--)
                {
                    // The row is wrapped in a `MemberSubscription` to get its computed
                    // `MaxVisitsLeft`, which is not a raw column. The loop runs backwards so
                    // deleting does not disturb the indexes still to visit.
                    var ms = new MemberSubscription(ConnectedUser, (STMEMBERPAYRow)mMemberPay.Rows[i], this);
                    if (ms.MaxVisitsLeft <= 0)
                        mMemberPay.Rows[i].Delete();
                }
                mMemberPay.AcceptChanges();
            }

            // Filter by calendar item
            if (calendarItem != null)
            {
                // Unlike the passes above, this filter can remove every row. That leaves no
                // current subscription, and the end of the method clears the cache.
                for (var i = mMemberPay.Rows.Count - 1; i >= 0 ; i--)
                {
                    var ms = new MemberSubscription(ConnectedUser, (STMEMBERPAYRow)mMemberPay.Rows[i], this);
                    if (!calendarItem.HasAccessReservation(ms))
                        mMemberPay.Rows[i].Delete();
                }
                mMemberPay.AcceptChanges();
            }

            // With zero or one row left, only the flag is set here, and control falls through to
            // the block that uses the first row.
            if (mMemberPay.Rows.Count < 2)
            {
                HasDifferentKindsOfSubs = false;
            }
            else if (mMemberPay.Select("sub_type=2").Length > 0)
            {
                // With several rows and at least one of `sub_type` 2, the rows of that type are
                // sorted by `sub_end` and the first one, the earliest end date, becomes the
                // current subscription.
                row = (STMEMBERPAYRow)mMemberPay.Select("sub_type=2", mMemberPay.sub_endColumn.ColumnName)[0];
                mVisitsLimitedType = GetSubscription(row.sub_id).TurncardType;
                VisitsLeft = row.Ismax_visits_leftNull() ? 0 : row.max_visits_left;
                mCurrentSub = GetSubscription(row.sub_id).Description;
                mCurrentMemberSubscription = new MemberSubscription(ConnectedUser, row, null);
                HasDifferentKindsOfSubs = false;

                // Keep only the rows of the selected subscription
                for (var i = 0; i <= mMemberPay.Rows.Count - 1; i++)
                {
                    row = (STMEMBERPAYRow)mMemberPay.Rows[i];
                    // The earliest-ending `sub_type` 2 row is selected again on each pass. It is
                    // never deleted, because its `pay_sequence` equals itself, so every row with a
                    // different `pay_sequence` is dropped.
                    if (row.pay_sequence != ((STMEMBERPAYRow)mMemberPay.Select("sub_type=2", mMemberPay.sub_endColumn.ColumnName)[0]).pay_sequence)
                        row.Delete();
                }
                mMemberPay.AcceptChanges();
                return;
            }

            // Covers the case of rows left with no `sub_type` 2 among them: the first remaining
            // row becomes the current subscription.
            if (mMemberPay.Rows.Count > 0)
            {
                row = (STMEMBERPAYRow)mMemberPay.Rows[0];
                mVisitsLimitedType = GetSubscription(row.sub_id).TurncardType;
                VisitsLeft = row.Ismax_visits_leftNull() ? 0 : row.max_visits_left;
                mCurrentSub = GetSubscription(row.sub_id).Description;
                mCurrentMemberSubscription = new MemberSubscription(ConnectedUser, row, null);
                return;
            }

            // Clear cache when no subscriptions on this member found.
            mCurrentMemberSubscription = null;
        }

        /// <summary>
        /// Looks the id up in the subscriptions cached on `ConnectedUser`. `IsPeriodCreditsLine`
        /// checks the result for null before using it.
        /// </summary>
        public Subscription GetSubscription(int aId)
        {
            return ConnectedUser.Subscriptions.FindSubscriptionById(aId);
        }

        /// <summary>
        /// True only for a Subscription-type row whose subscription is found and has period credits
        /// for the row's `owner_id`. Any other row gives false.
        /// </summary>
        private bool IsPeriodCreditsLine(STMEMBERPAYRow aRow)
        {
            if (aRow.sub_type == (int)SubType.Subscription)
            {
                var subscription = GetSubscription(aRow.sub_id);
                if (subscription != null)
                {
                    return subscription.HasPeriodCredits(aRow.owner_id);
                }
            }
            return false;
        }

        /// <summary>
        /// Sums `max_visits_left` over VisitsLimited rows. Rows marked deleted are skipped, since
        /// their current values cannot be read. If `subid` is a Credits turncard, every row counts
        /// whatever its `sub_id`. Example: rows sub 5 with 3 visits and sub 7 with 4 visits give 3
        /// for a non-Credits sub 5, and 7 if sub 5 is Credits.
        /// </summary>
        private int GetTotalVisits(int subid, STMEMBERPAYDataTable data)
        {
            int num = 0;
            for (int i = 0; i <= data.Rows.Count - 1; i++)
            {
                STMEMBERPAYRow sTMEMBERPAYRow = (STMEMBERPAYRow)data.Rows[i];
                if (sTMEMBERPAYRow.RowState != DataRowState.Deleted)
                {
                    if (sTMEMBERPAYRow.sub_id == subid || GetSubscription(subid).TurncardType == TurnCardType.Credits)
                    {
                        if (sTMEMBERPAYRow.sub_type == (int)SubType.VisitsLimited && !sTMEMBERPAYRow.Ismax_visits_leftNull())
                        {
                            num += sTMEMBERPAYRow.max_visits_left;
                        }
                    }
                }
            }
            return num;
        }

        /// <summary>
        /// Marks the member's reservations as present. A configured SQL text takes precedence;
        /// otherwise the table adapter checks in the reservations that fall in a minute window
        /// around `Now`. The outer catch logs any failure, so callers never see an exception.
        /// </summary>
        public void SetReservationsPresent(int CheckInOwnerId, int CheckInPointId)
        {
            try
            {
                // Use procedures for checkin reservations when available and continue to old procedures otherwise.
                var procReservationsPresent = GetParameterValue("proc_reservations_present", CheckInOwnerId);

                try
                {
                    // The configured text is a template: `{0}` becomes the member id, `{1}` the
                    // check-in owner and `{2}` the check-in point, and after it runs the method
                    // returns. An exception is logged, and execution then continues into the
                    // built-in path below.
                    if (procReservationsPresent.Length > 0)
                    {
                        // replace parameters
                        procReservationsPresent = procReservationsPresent.Replace("{0}", this.Id.ToString());
                        procReservationsPresent = procReservationsPresent.Replace("{1}", CheckInOwnerId.ToString());
                        procReservationsPresent = procReservationsPresent.Replace("{2}", CheckInPointId.ToString());

                        ConnectedUser.ExecuteSQL(procReservationsPresent, true);
                        return;
                    }
                    
                }
                catch (Exception exception)
                {
                    InsertLoggingError(exception, true, "SetReservationsPresent", procReservationsPresent);
                }

                // Minutes before and after `Now` within which a reservation counts for check-in.
                // Both are passed to the points query and to the bulk `CheckIn`.
                int checkinReservationMinutesBefore = GetParameterValueNumeric("checkin_reservation_minutes", CheckInOwnerId);
                int checkinReservationMinutesAfter = GetParameterValueNumeric("checkin_reservation_minutes_after", CheckInOwnerId);
                
                using (var ta = this.TableAdapters.MemberSetTableAdapter)
                {
                    // When member points are enabled and `member_points_reservation` is non-zero,
                    // each reservation in the window is checked in through `Reservation.CheckIn`
                    // before the adapter's bulk `CheckIn` call below. A non-numeric parameter
                    // makes `Convert.ToInt32` throw, and the outer catch logs it.
                    if (GetParameterValue("enable_member_points", CheckInOwnerId) == "1" && Convert.ToInt32(GetParameterValue("member_points_reservation", CheckInOwnerId)) != 0)
                    {
                        var reservationsTable = new STMEMBERSETDataTable();
                        ta.FillByReservationsForPoints(reservationsTable, this.Id, this.Now, checkinReservationMinutesBefore, checkinReservationMinutesAfter);
                        foreach (STMEMBERSETRow row in reservationsTable.Rows) {
                            var reservation = new Reservation(ConnectedUser, row, this);
                            reservation.CheckIn();
                        }
                        
                    }

                    // Runs in every case that reaches this point, including after the
                    // per-reservation points handling above.
                    ta.CheckIn(Id, Now, checkinReservationMinutesBefore, checkinReservationMinutesAfter);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, nameof(SetReservationsPresent), "");
            }
        }

        /// <summary>
        /// Asks the member log whether the member is checked in at `Now` for `CheckInOwnerId`. Any
        /// positive count means yes.
        /// </summary>
        public bool IsCheckedIn
        {
            get
            {
                using (var ta = this.TableAdapters.MemberLogTableAdapter)
                    return Convert.ToInt32(ta.IsCheckedIn(Id, Now, CheckInOwnerId)) > 0;
            }
        }

        /// <summary>
        /// Asks `DLMemberCheckIns` whether the member is checked out at `Now`, using a fresh
        /// connection. Any positive result counts as checked out.
        /// </summary>
        public bool IsCheckedOut
        {
            get
            {
                using (var cn = ConnectedUser.GetConnection())
                    return Convert.ToInt32(DLMemberCheckIns.IsCheckedOut(cn, Id, Now)) > 0;
            }
        }

        /// <summary>
        /// Uses the check-in owner's parameter when `CheckInOwnerId` is non-zero, else the member's
        /// own `OwnerId`. A missing or unparsable value becomes 0.
        /// </summary>
        private decimal GetCheckinNegativeWithRemainderAmount
        {
            get
            {
                var ownerId = CheckInOwnerId != 0 ? CheckInOwnerId : OwnerId;
                return ClubUtilities.ParameterToDecimal(GetParameterValue("checkin_negative_with_remainder_amount", ownerId)).GetValueOrDefault();
            }
        }

        /// <summary>
        /// Kept nullable, because check-in code branches on whether this gate amount is configured
        /// at all, not on its value.
        /// </summary>
        private decimal? GetCheckinNegativeWithRemainderAmountGate
        {
            get
            {
                var ownerId = CheckInOwnerId != 0 ? CheckInOwnerId : OwnerId;
                return ClubUtilities.ParameterToDecimal(GetParameterValue("checkin_negative_with_remainder_amount_gate", ownerId));
            }
        }

        /// <summary>
        /// Checks for a successful check-in today. The fourth argument is 0 when the gate amount
        /// parameter is set and 10 otherwise.
        /// </summary>
        public bool IsCheckedInSuccess
        {
            get
            {
                using (var cn = ConnectedUser.GetConnection())
                    return GetCheckinNegativeWithRemainderAmountGate != null ?
                            Convert.ToInt32(DLMemberCheckIns.IsCheckedInSuccess(cn, Id, Now.Date, 0)) > 0 :
                            Convert.ToInt32(DLMemberCheckIns.IsCheckedInSuccess(cn, Id, Now.Date, 10)) > 0;
            }
        }

        /// <summary>
        /// Returns the last successful visit time at the given point, using the same 0 or 10
        /// argument rule as `IsCheckedInSuccess`. The parameter is read with owner id -1.
        /// </summary>
        public DateTime? LastCheckedInSuccess(int aCheckInPointId)
        {
            // 2 Means no seperation between points.
            if (GetParameterValue("checkin_gate_min_seconds_between_type", -1) == "2")
                aCheckInPointId = 0;

            using (var cn = ConnectedUser.GetConnection())
            {
                return GetCheckinNegativeWithRemainderAmountGate != null ? (DateTime?)DLMemberCheckIns.GetLastVisitSuccessByLocationMemberId(cn, aCheckInPointId, MemberId, 0) : 
                    (DateTime?)DLMemberCheckIns.GetLastVisitSuccessByLocationMemberId(cn, aCheckInPointId, MemberId, 10);
            }
        }

        /// <summary>
        /// Joins the trimmed descriptions of the subscriptions behind the member's current cost
        /// rows with ", ". Rows whose `sub_id` has no subscription row are skipped, duplicates are
        /// kept, and no rows give an empty string.
        /// </summary>
        public string GetCurrentCosts()
        {
            using (var t = AdapterPay.GetDataByCurrentCosts(MemberId))
            {
                var l = new List<string>();
                using (var tadapter = this.TableAdapters.SubTableAdapter)
                {
                    foreach (STMEMBERPAYRow dr in t.Rows)
                    {
                        var sub = tadapter.GetDataBySubId(dr.sub_id);
                        if (sub.Rows.Count > 0)
                        {
                            var subDescription = ((STSUBRow)sub.Rows[0])
                                .description.Trim();
                            l.Add(subDescription);
                        }
                    }

                    return String.Join(", ", l);
                }
            }
        }

        /// <summary>
        /// Reads the subscription cached by `FilterByFirstTurncard`, so it returns an empty string
        /// until that has run and found a row.
        /// </summary>
        public string GetCurrentOptions()
        {
            if (mCurrentMemberSubscription == null 
                || mCurrentMemberSubscription.Options == null 
                || mCurrentMemberSubscription.Options.Count == 0)
            {
                return string.Empty;
            }

            return String.Join(", ", mCurrentMemberSubscription.Options.Select(option => option.Description));
        }

        /// <summary>
        /// When a `MemberLoader` is set, its preloaded data answers. Otherwise the database is
        /// asked with zero grace days, and a positive count means the cost is active.
        /// </summary>
        public bool CheckCost(int aSubId, int aMemberId)
        {
            if (MemberLoader != null)
                return MemberLoader.HasActiveSubscription(aSubId, aMemberId);

            if ((int)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.IsCostAvailable(cn, aMemberId, 0, aSubId)) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Same split as `CheckCost`: the loader when set, otherwise a database count that also
        /// includes past assignments.
        /// </summary>
        public bool CheckWasCostEverAssigned(int aSubId, int aMemberId)
        {
            if (MemberLoader != null)
                return MemberLoader.CheckWasSubscriptionEverAssigned(aSubId, aMemberId);

            if (AdapterPay.WasCostAvailable(aMemberId, aSubId) > 0)
                return true;
            return false;
        }

        /// <summary>
        /// The result is inverted: in the database branch, true means no subscription is active
        /// even with `checkin_grace_period_days` added. In the loader branch,
        /// `HasActiveSubscriptionInGrace` is returned as is.
        /// </summary>
        public bool CheckCostInGrace(int aSubId, int aMemberId)
        {
            int mGracePeriodDays = GetParameterValueNumeric("checkin_grace_period_days", 0);

            if (MemberLoader != null)
                return MemberLoader.HasActiveSubscriptionInGrace(aSubId, mGracePeriodDays,aMemberId);

            if ((int)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.IsCostAvailable(cn, aMemberId, mGracePeriodDays, aSubId)) > 0)
                return false;  // Still active subscription, so not in grace
            return true;
        }
        
        /// <summary>
        /// True when the member has any zero-recurrency subscription. Errors, including the
        /// database call failing, give false.
        /// </summary>
        public bool CheckZeroRecurrency()
        {
            try
            {
                var nrOfZeroRec = ConnectedUser.WithConnection<int?>(cn => DLMemberSubscriptions.CheckForZeroRecurrency(cn, MemberId));
                return nrOfZeroRec > 0;
            }
            catch {
                return false;
            }
        }
        
        /// <summary>
        /// Compares on the date part only. A null result or any exception counts as not suspended.
        /// </summary>
        public bool IsSuspendedAtDate(DateTime date)
        {
            try
            {
                int? suspended;
                using (var cn = ConnectedUser.GetConnection())
                    suspended = (int?)DLMemberSuspensions.IsSuspendedAtDate(cn, date.Date, Id);

                return suspended.HasValue && suspended.Value > 0;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// A null Guid is reported through `SendClubError` with the member id before the column is
        /// read.
        /// </summary>
        public Guid Guid
        {
            get
            {
                if (_row.IsGuidNull())
                    ConnectedUser.SendClubError(string.Format("Guid IS NULL for member id {0}", MemberId), "");
                return _row.Guid;
            }
        }

        /// <summary>
        /// Returns the highest check-in sequence number today for this member and `CheckInOwnerId`,
        /// or 0 when there is none yet.
        /// </summary>
        public int LastCheckInSequenceNoToday
        {
            get
            {
                using (var ta = this.TableAdapters.MemberLogTableAdapter)
                {
                    var sequenceNo = ta.GetLastSequenceNo(CheckInOwnerId, MemberId, Now.Date);
                    return (int?)sequenceNo ?? 0;
                }
            }
        }

        /// <summary>
        /// The getter maps a null column to an empty string. The setter writes to the row only, not
        /// to the database.
        /// </summary>
        public string InterfacedMemberId
        {
            get
            {
                if (!_row.Isinterfaced_member_idNull())
                    return _row.interfaced_member_id;
                return string.Empty;
            }
            set => _row.interfaced_member_id  = value;
        }

        /// <summary>
        /// Nullable in both directions: null clears the column, and a null column reads as null.
        /// </summary>
        public int? SportMedNumber
        {
            get
            {
                if (!_row.Issportmed_numberNull())
                    return _row.sportmed_number;
                return null;
            }
            set
            {
                if (value.HasValue)
                    _row.sportmed_number = value.Value;
                else
                    _row.Setsportmed_numberNull();
            }
        }

        public int? TGSInterfaceStatus
        {
            get
            {
                if (!_row.Istgs_interface_statusNull())
                    return _row.tgs_interface_status;
                return null;
            }
            set
            {
                if (value.HasValue)
                    _row.tgs_interface_status = value.Value;
                else
                    _row.Settgs_interface_statusNull();
            }
        }

        /// <summary>
        /// An empty string means no TGS user id is stored. `UpdateTGSInterface` compares against
        /// this value.
        /// </summary>
        public string TGSUserId
        {
            get
            {
                if (!_row.Istgs_user_idNull())
                    return _row.tgs_user_id;
                return string.Empty;
            }
            set => _row.tgs_user_id  = value;
        }

        /// <summary>
        /// Does nothing if the user id is unchanged. Otherwise it writes status 1 and the id to the
        /// database, then mirrors both into `_row` so later reads agree without a reload.
        /// </summary>
        public void UpdateTGSInterface(string userId)
        {
            if (TGSUserId == userId)
                return;

            ConnectedUser.WithConnection<int>(cn => DLMembers.UpdateTGSInterface(cn, 1, userId, Id));

            _row.tgs_user_id = userId;
            _row.tgs_interface_status = 1;
        }

        public string Name
        {
            get
            {
                if (!_row.IsnameNull())
                    return _row.name.Trim();
                return string.Empty;
            }
            set
            {
                // Truncates to 50 characters and then replaces two letter-plus-mark sequences with
                // the single letters ë and ï. `Firstname`'s getter also applies these
                // replacements, but this getter only trims.
                _row.name = Truncate(value, 50).Replace("e̎", "ë").Replace("i̎", "ï");
            }
        }

        public string Firstname
        {
            get
            {
                if (!_row.IssurnameNull())
                    return _row.surname.Trim().Replace("e̎", "ë").Replace("i̎", "ï");
                return string.Empty;
            }
            set
            {
                _row.surname = Truncate(value, 50).Replace("e̎", "ë").Replace("i̎", "ï");
            }
        }

        public int Age
        {
            get
            {
                return ClubUtilities.GetAge(BirthDate);
            }
        }

        /// <summary>
        /// The outer `Trim` removes the joining space when one part is empty. Example: empty first
        /// name and name "B" give "B", not " B".
        /// </summary>
        public string FullName
        {
            get
            {
                return (Firstname + " " + Name).Trim();
            }
        }

        public string FullNameStartWithFamily
        {
            get
            {
                return (Name + " " + Firstname).Trim();
            }
        }

        /// <summary>
        /// Read-only alias of `FullName`. Setting it throws.
        /// </summary>
        public override string Description
        {
            get { return FullName; }
            set { throw new NotSupportedException();}
        }

        public string FullNameANSI
        {
            get { return ClubUtilities.MakeAnsi(FullName); }
        }

        /// <summary>
        /// Joins only the non-empty trimmed parts with ", ". Example: no street, zip "1234" and
        /// city "X" give "1234, X", and all three empty give an empty string.
        /// </summary>
        public string FullAddress
        {
            get
            {
                string streetName = AddressLine?.Trim();
                string zipCode = Zip?.Trim();
                string cityName = City?.Trim();
                if (string.IsNullOrEmpty(streetName) && string.IsNullOrEmpty(zipCode) && string.IsNullOrEmpty(cityName))
                    return string.Empty;
                var parts = new List<string>();
                if (!string.IsNullOrEmpty(streetName)) parts.Add(streetName);
                if (!string.IsNullOrEmpty(zipCode)) parts.Add(zipCode);
                if (!string.IsNullOrEmpty(cityName)) parts.Add(cityName);
                return string.Join(", ", parts);
            }
        }

        public bool Blocked
        {
            get { return _row.block; }
            set { _row.block = value; }
        }

        /// <summary>
        /// The message is truncated to 250 before the no-change check, so the comparison uses the
        /// stored form, and null counts the same as empty. A real change is saved, logged to member
        /// history with the old and new labels, and then sets the Blocked check-in state or reruns
        /// `CheckIn`, before token caching is refreshed.
        /// </summary>
        public void UpdateBlocked(bool aBlocked, string aMessage, string aEmployee)
        {
            aMessage = Truncate(aMessage, 250);
            if (Blocked == aBlocked && (aMessage ?? "") == (BlockMessage ?? ""))
                return;

            Blocked = aBlocked;
            BlockMessage = aMessage;

            ConnectedUser.WithConnection<int>(cn => DLMembers.UpdateBlocked(cn, aBlocked, aMessage, Now, MemberId));

            var labelText = Translate("lblblocked");

            using (var ta = this.TableAdapters.MemberHistoryTableAdapter)
            {
                if (Blocked)
                    ta.InsertLog(MemberId, aEmployee, labelText, "", labelText, OwnerId, Now);
                else
                    ta.InsertLog(MemberId, aEmployee, labelText, labelText, Translate("lblUnBlocked"), OwnerId, Now);

                if (Blocked)
                {
                    mCheckInColor = Colors.GetColor(CheckInResultType.Blocked);
                    mCheckInMessage = BlockMessage;
                    mCheckinResult = CheckInResultType.Blocked;
                }
                else
                    CheckIn();

                RefreshTokenCaching();
            }
        }

        public override int OwnerId
        {
            get { return _row.owner; }
            set { _row.owner = value; }
        }

        /// <summary>
        /// With `member_use_parent` set to "1" and a parent present, the parent's subscriptions are
        /// checked instead. `subId` 0 asks about any subscription and passes `removeVisitsEmpty` as
        /// a "0"/"1" flag; a specific `subId` ignores that flag. A null or zero result means none.
        /// </summary>
        public bool get_HasSubscription(DateTime date, int subId = 0, bool removeVisitsEmpty = true)
        {
            string checkMaxVisitsLeft = removeVisitsEmpty ? "0" : "1";
            var memberId = HasParentMemberId && GetParameterValue("member_use_parent", -1) == "1"
                ? ParentMemberId.Value 
                : MemberId;

            date = date.Date;

            int? nrOfSubscription;
            if (subId == 0)
                nrOfSubscription = (int?)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.HasSubscription(cn, date, memberId, checkMaxVisitsLeft));
            else
                nrOfSubscription = (int?)ConnectedUser.WithConnection<object>(cn => DLMemberSubscriptions.HasSubscriptionById(cn, date, memberId, subId));

            return nrOfSubscription.HasValue && nrOfSubscription.Value != 0;
        }
        
        /// <summary>
        /// Calls the database function `F_HasAccessFunction`, passing a null function name as
        /// `DBNull`. Only a scalar result whose string form is "1" gives true.
        /// </summary>
        public bool HasAccessFunction(string aFunction)
        {
            using (var cn = ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand("SELECT dbo.F_HasAccessFunction(@member_id, @function)", cn))
            {
                cmd.Parameters.AddWithValue("@member_id", MemberId);
                cmd.Parameters.AddWithValue("@function", aFunction ?? (object)DBNull.Value);
                return Convert.ToString(cmd.ExecuteScalar()) == "1";
            }
            
        }

        public bool SepaFirst
        {
            get => _row.first_sepa;
            set => _row.first_sepa = value;
        }

        /// <summary>
        /// A null column reads as false.
        /// </summary>
        public bool SepaAmendment
        {
            get => !_row.Issepa_amendmentNull() && _row.sepa_amendment;
            set => _row.sepa_amendment = value;
        }

        public bool HasSepaSignatureDate
        {
            get { return !_row.Issepa_signatureNull(); }
        }

        public bool HasSepaMandateId
        {
            // True only for a non-empty stored id. `SepaMandateId` can still return text when this
            // is false, because it falls back to the member id when the column is null.
            get { return !_row.Issepa_mandate_idNull() && _row.sepa_mandate_id.Length > 0; }
        }

        public DateTime SepaSignatureDate
        {
            // A null signature reads as `default(DateTime)`, so check `HasSepaSignatureDate`
            // first.
            get { return _row.Issepa_signatureNull() ? default(DateTime) : _row.sepa_signature; }
            set { _row.sepa_signature = value; }
        }

        public string SepaMandateId
        {
            get { return _row.Issepa_mandate_idNull() ? MemberId.ToString() : _row.sepa_mandate_id.Trim(); }
            set { _row.sepa_mandate_id = value.Trim(); }
        }

        public string SepaMandateCode
        {
            get { return _row.Issepa_mandate_codeNull() ? string.Empty : _row.sepa_mandate_code.Trim(); }
            set { _row.sepa_mandate_code = value.Trim(); }
        }

        public SepaStatusType SepaMandateStatus
        {
            // A null status reads as `NoMandate`. Other values are cast straight from the stored
            // int.
            get { return _row.Issepa_mandate_statusNull() ? SepaStatusType.NoMandate : (SepaStatusType)_row.sepa_mandate_status; }
            set { _row.sepa_mandate_status = (int) value; }
        }

        public DateTime? SepaMandateStatusTimestamp
        {
            get { return !_row.Issepa_mandate_status_timestampNull() ? (DateTime?) _row.sepa_mandate_status_timestamp : null; }
            set 
            {
                if (!value.HasValue)
                    _row.Setsepa_mandate_status_timestampNull();
                else
                    _row.sepa_mandate_status_timestamp = value.Value;
            }
        }

        /// <summary>
        /// Sets the status, a timestamp of `Now` and the code truncated to 20 characters on the
        /// row. It then writes the status, code and that same timestamp to the database.
        /// </summary>
        public void UpdateSepaMandateStatus(int aStatusId, string aStatusCode = "")
        {
            _row.sepa_mandate_status = aStatusId;
            _row.sepa_mandate_status_timestamp = Now;
            _row.sepa_mandate_code = Truncate(aStatusCode, 20);

            ConnectedUser.WithConnection<int>(cn => DLMembers.UpdateSepaStatus(cn, aStatusId, aStatusCode, _row.sepa_mandate_status_timestamp, MemberId));
        }

        /// <summary>
        /// Lazy loading of table items. Use RefreshTableItems when having modified table items hereafter.
        /// </summary>
        public STPOSTABLEITEMDataTable TableItems {
            // The data is loaded once and cached in `_tableItems`. A table adapter is still
            // created and disposed on every access.
            get
            {
                using (var ta = this.TableAdapters.PosTableItemTableAdapter)
                {
                    if (_tableItems == null)
                        _tableItems = ta.GetDataByMemberId(MemberId);
                    return _tableItems;
                }
            }
        }

        public List<PosTableLine> GetTableLines()
        {
            // Projects each cached row into a `PosTableLine`, so these lines are only as current
            // as `TableItems`.
            return TableItems.Cast<STPOSTABLEITEMRow>().Select(PosTableLine.From).ToList();
        }

        /// <summary>
        /// Sum of amount × quantity over the cached items. Example: 2 × 3.50 plus 1 × 1.00 gives
        /// 8.00, and no items give 0.
        /// </summary>
        public decimal TableItemsTotal
        {
            get
            {
                decimal result = default(decimal);
                foreach (var tableItem in TableItems)
                {
                    result += tableItem.amount * tableItem.quantity;
                }

                return result;
            }
        }

        /// <summary>
        /// Cause lazy loading of table items to reload in TableItems.
        /// </summary>
        public void RefreshTableItems()
        {
            // Disposes the cached table before dropping it, so the next `TableItems` read queries
            // again.
            _tableItems?.Dispose();
            _tableItems = null;
        }

        /// <summary>
        /// Return a message id like "lblpleaseselectarticle" or null when allowed.
        /// </summary>
        public static string TableItemRemoveBlockedMessageId(STPOSTABLEITEMRow aRow)
        {
            return TableItemRemoveBlockedMessageId(PosTableLine.From(aRow));
        }

        /// <summary>
        /// Return a message id like "lblpleaseselectarticle" or null when allowed.
        /// </summary>
        public static string TableItemRemoveBlockedMessageId(PosTableLine aLine)
        {
            // Checks run in this order and the first match wins. A null line asks the user to
            // select an article, and only a line that passes every check returns null (removal
            // allowed).
            if (aLine == null)
                return "lblpleaseselectarticle";
            if (PosTableLine.IsUnitouch(aLine))
                return "msgUnitouchLineReadOnly";
            if (PosTableLine.IsUnitouchCounterbook(aLine))
                return "msgReversalsCannotDelete";
            if (PosTableLine.IsPartial(aLine))
                return "msgPartialPaymentCannotDelete";
            if (PosTableLine.IsCoupon(aLine))
                return "msgRemoveCouponInClubDesk";
            if (PosTableLine.IsActivity(aLine))
                return "msgRemoveActivityInClubDesk";
            return null;
        }

        /// <summary>
        /// On a block, returns false with the message id and deletes nothing. Otherwise the row's
        /// sequence number and item name are used for the delete and its history entry.
        /// </summary>
        public bool TryDeleteTableItem(STPOSTABLEITEMRow aRow, Employee aEmployee, out string aBlockedMessageId)
        {
            aBlockedMessageId = TableItemRemoveBlockedMessageId(aRow); 
            if (aBlockedMessageId != null)
                return false;
            DeleteTableItem(aRow.sequence_no, aRow.item_name, aEmployee);
            return true;
        }

        /// <summary>
        /// Writes the employee history entry first, then deletes by sequence number, then clears
        /// the cached items so `TableItems` reloads.
        /// </summary>
        public void DeleteTableItem(int aSequenceNo, string aArticle, Employee aEmployee)
        {
            using (var historyTa = this.TableAdapters.EmployeeHistoryTableAdapter)
            {
                historyTa.Insert(aEmployee.FullName, Translate("lblTables") + " - " + Translate("lblRemove"), aArticle, "", Now);
            }

            using (var ta = this.TableAdapters.PosTableItemTableAdapter)
            {
                ta.DeleteTableItem(aSequenceNo);
            }
            RefreshTableItems();   
        }

        public string BlockMessage
        {
            get
            {
                if (!_row.Isblock_messageNull())
                    return _row.block_message;
                return string.Empty;
            }
            set => _row.block_message  = value;
        }
        
        /// <summary>
        /// Sets the property and writes the new language id to the database with `Now` as the
        /// change time.
        /// </summary>
        public void UpdateLanguageId(string aLangId)
        {
            LanguageId = aLangId;
            Adapter.UpdateLanguageId(aLangId, Now, MemberId);
        }

        public string Note
        {
            get
            {
                if (!_row.IsnoteNull())
                    return _row.note;
                return string.Empty;
            }
            set => _row.note  = value;
        }
        
        /// <summary>
        /// Tries the picture cache by `ImageHash` first. On a miss it loads the picture from the
        /// database, calls `UpdateImage` to store a missing hash, or to clear the hash when there
        /// is no picture (returning without caching). Otherwise it stores the image in the cache.
        /// </summary>
        public override void LoadImage()
        {
            // First lookup in the cache.
            if (HasImage)
            {
                var img = ClubUtilities.GetPictureFromCache(ImageHash, "Member", ImageFormatExtension);

                if (img != null)
                {
                    Image = img;
                    mPictureLoaded = true;
                    return;
                }
            }

            _picture = Adapter.GetPicture(MemberId);
            mPictureLoaded = true;

            // If still no hash found, store the image hash...
            if (_picture != null && _row.Ispicture_hashNull())
            {
                UpdateImage();
            }

            // If no picture at all then clear out the image hash as well.
            if (_picture == null && HasImage)
            {
                UpdateImage();
                return;
            }

            // Store in cache if image data was received...
            ClubUtilities.StorePictureInCache(ImageHash, "Member", Image, ImageFormat);
        }

    }
}
