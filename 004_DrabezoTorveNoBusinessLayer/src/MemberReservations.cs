/*
 * Keeps one member's reservation rows in a typed table and mirrors them as Reservation objects in
 * the inherited Items list; on top of that it books, waitlists, counts and refunds reservations
 * for that member. Member bookings go through Add or AddViaBookingWizard, and both end in
 * AddInternal. AddInternal runs a fixed sequence of refusal checks, then chooses how the booking
 * is paid: subscription, turncard visits, credits, club balance, pay per use or free. It inserts
 * the row and then runs follow-up work such as the item refresh, stamps, waitlist cleanup, emails
 * and automation events. AddAsEmployee is a separate, shorter path for planner bookings, and
 * AddWaitingList inserts waiting-list places. The _data table, the Items list and mVisitsUsedText
 * are shared state: the Refresh overloads and RefreshItem rebuild Items from _data, and every add
 * call overwrites mVisitsUsedText.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Microsoft.Data.SqlClient;


namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Reservations of a single member, enumerable as Reservation objects through the base class.
    /// Every constructor except the bare one and the one with aLoadData false queries the database
    /// straight away. The bare constructor leaves _member unset, so only members that never read
    /// the member, such as GetBartenderReservations, make sense on such an instance.
    /// </summary>
    public class MemberReservations : BaseEnumerable<Reservation>
    {
        /// <summary>
        /// The member whose reservations are held here, assigned once by a constructor. Booking
        /// methods change its live state (VisitsLeft, credit, subscription filters), so callers
        /// that pass in their own Member see those changes.
        /// </summary>
        private readonly Member _member;
        /// <summary>
        /// Read-through alias of the inherited ConnectedUser, evaluated on every access, so it can
        /// never differ from the base value.
        /// </summary>
        private ConnectedUser _connectedUser => ConnectedUser;
        /// <summary>
        /// Rows of the member's reservations for the loaded date or range. Refresh replaces the
        /// whole table, while RefreshItem and UpdateQuantity change single rows in place. Items is
        /// always rebuilt from this table, never the other way round.
        /// </summary>
        private DLMember.STMEMBERSETDataTable _data;

        // Variables
        private string mVisitsUsedText = "";
        /// <summary>
        /// Text describing how the last booking was paid or counted. AddInternal and AddAsEmployee
        /// overwrite it on every call, including calls that are refused, so read it right after the
        /// call it belongs to.
        /// </summary>
        public string GetVisitsUsedText
        {
            get
            {
                return mVisitsUsedText;
            }
        }

        /// <summary>
        /// Returns the same instance as _member; the class uses Member and _member interchangeably
        /// for that one object.
        /// </summary>
        public Member Member
        {
            get
            {
                return _member;
            }
        }

        // Constructors
        public MemberReservations(ConnectedUser aConnectedUser, int aMemberId, DateTime aDate = default(DateTime)) : base(aConnectedUser)
        {
            // Loads the member by id, then the reservations from aDate. The default date is turned
            // into today inside Refresh.
            _member = new Member(aConnectedUser, aMemberId);
            Refresh(aDate);
        }

        /// <summary>
        /// Reuses the caller's Member object as is. There is no default for aDate here, but passing
        /// default(DateTime) still loads from today.
        /// </summary>
        public MemberReservations(ConnectedUser aConnectedUser, Member aMember, DateTime aDate) : base(aConnectedUser)
        {
            _member = aMember;
            Refresh(aDate);
        }

        /// <summary>
        /// Loads the member by id and then only the reservations whose dates fall between the two
        /// bounds, through the between-dates query.
        /// </summary>
        public MemberReservations(ConnectedUser aConnectedUser, int aMemberId, DateTime aFromDate, DateTime aToDate) : base(aConnectedUser)
        {
            _member = new Member(aConnectedUser, aMemberId);
            Refresh(aFromDate, aToDate);
        }

        public MemberReservations(ConnectedUser aConnectedUser, Member aMember, DateTime aFromDate, DateTime aToDate) : base(aConnectedUser)
        {
            // The null check runs before anything is assigned or loaded, so a null member fails
            // with a plain Exception rather than inside a query.
            if (aMember == null)
            {
                throw new Exception("Member cannot be null");
            }

            _member = aMember;
            Refresh(aFromDate, aToDate);
        }

        /// <summary>
        /// With aLoadData false no query runs. _data becomes an empty typed table, so the counting
        /// and find members work on zero rows and Items stays empty.
        /// </summary>
        public MemberReservations(ConnectedUser aConnectedUser, Member aMember, bool aLoadData = true) : base(aConnectedUser)
        {
            if (aMember == null)
            {
                throw new Exception("Member cannot be null");
            }

            _member = aMember;
            if (aLoadData)
            {
                Refresh();
            }
            else
            {
                _data = new DLMember.STMEMBERSETDataTable();
            }
        }

        /// <summary>
        /// Holds no member and an empty table; meant for calls that need only the connected user,
        /// such as the bartender list.
        /// </summary>
        public MemberReservations(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            _data = new DLMember.STMEMBERSETDataTable();
        }


        // Methods
        public List<Reservation> GetBartenderReservations(int ownerId)
        {
            // Look-back window in hours, used when bar_show_checkin_hours is missing or not
            // numeric.
            int checkInHours = 3;
            if (IsNum(GetParameterValue("bar_show_checkin_hours", ownerId)))
            {
                checkInHours = GetParameterValueNumeric("bar_show_checkin_hours", ownerId);
            }

            // The exact value "0" for multi_club_bar passes club id 0 to the query. Any other
            // value, empty included, passes ownerId.
            int barClubId = GetParameterValue("multi_club_bar", ownerId) == "0" ? 0 : ownerId;

            using (var Adapter = TableAdapters.MemberSetTableAdapter)
            {
                // The query starts at Now minus the window; for example, at 14:00 with the default
                // 3 hours it starts at 11:00.
                var Data = Adapter.GetDataByBartenderReservations(Now.AddHours(-checkInHours), barClubId);
                var Reservations = new List<Reservation>();
                foreach (DLMember.STMEMBERSETRow Row in Data.Rows)
                {
                    // Wraps every returned row. The list is built fresh and is not linked to Items
                    // or _data, so it does not change this instance.
                    Reservations.Add(new Reservation(_connectedUser, Row));
                }

                return Reservations;
            }
        }

        /// <summary>
        /// Builds the whole UnpaidItems list on each read just to test whether it is empty.
        /// </summary>
        public bool HasUnpaidItems
        {
            get {return UnpaidItems.Count > 0;}
        }

        /// <summary>
        /// Queries the waiting list live for the member at the current time instead of reading
        /// _data, so it reflects places added after loading.
        /// </summary>
        public DLMember.STMEMBERSETWAITDataTable GetWaitlist()
        {
            using var waitlistAdapter = new DLMemberTableAdapters.STMEMBERSETWAITTableAdapter(ConnectedUser.ConnectionString);
            return waitlistAdapter.GetDataByMemberId(_member.MemberId, this.Now);
        }

        /// <summary>
        /// Scans Items for bookings that cost money and carry no payment. A reservation made on a
        /// subscription or turncard has a PaySequence and is left out, and so is one with a
        /// non-zero AmountCharged.
        /// </summary>
        public List<Reservation> UnpaidItems
        {
            get
            {
                var items = new List<Reservation>();
                foreach (Reservation item in this)
                {
                    // The single & evaluates both cancellation flags; the item qualifies only if
                    // neither the calendar item nor the reservation is cancelled.
                    if (!item.CalendarItem.Cancelled & !item.Cancelled)
                    {
                        if (item.CalendarItem.HasCost)
                        {
                            if (item.AmountCharged == 0)
                            {
                                if (!item.PaySequence.HasValue)
                                {
                                    items.Add(item);
                                }
                            }
                        }
                    }
                }

                return items;
            }
        }

        public DLMember.STMEMBERSETDataTable Data
        {
            get { return _data; }
            // Replacing the table does not rebuild Items, so enumeration keeps showing the old
            // rows until one of the Refresh overloads runs.
            set {_data=value;}
        }

        // When only a popup id is given, use the description of the popup value;
        // otherwise keep the submitted text as-is.
        private string ResolvePopupAnswer(CalendarItem aCalendarItem, string aPopupAnswer, int? aPopupId)
        {
            // Any typed answer wins. So does a missing popup id, a missing item or an item without
            // a program; in all these cases the given text is returned unchanged.
            if (!string.IsNullOrWhiteSpace(aPopupAnswer) || !aPopupId.HasValue || aCalendarItem == null || !aCalendarItem.HasProgram)
            {
                return aPopupAnswer;
            }

            // Only list-of-values popups have descriptions to look up; other popup types keep the
            // submitted text.
            if (aCalendarItem.Program.PopupType != PopupType.ListOfValues)
            {
                return aPopupAnswer;
            }

            // The id must belong to the program's own value set. An id from another set leaves the
            // answer as given, even if the id exists globally.
            if (aCalendarItem.Program.PopupValues.FindById(aCalendarItem.Program.SetId, aPopupId.Value) == null)
            {
                return aPopupAnswer;
            }

            // The description comes from the connected user's global popup values. A missing value
            // or a null description falls back to the submitted text, which here is empty or
            // whitespace.
            var popupValue = ConnectedUser.PopupValues.FindById(aPopupId.Value);
            return popupValue?.Description ?? aPopupAnswer;
        }

        /// <summary>
        /// Public booking entry. It runs AddInternal, logs any refusal, and on a committed success
        /// records the item in the member's recent check-ins.
        /// </summary>
        public ReturnModel Add(int aCalId, int aQuantity, LogType aType, string aCreatedBy, bool aPresent = false, CalendarItem aCalendarItem = null, bool aOverrideAccessViaActivitySubs = false, string aFullName = "", int? aOrderId = null, bool aDontUseClubBalance = false, bool aFreeReservation = false, string aPopupAnswer = "", int? aPopupId = null, bool aCheckOnly = false, bool aOverruleAndUsePPU = false, bool aSendEmail = true, bool aIs2ndPlayer = false, string aNote = "", bool aMandatoryEmpty = false, decimal? aOverruledAmount = null, bool aSubstractOverruledAmountViaCB = false, int? aSetPriceId = null, Guid? aBookingGroupId = null, bool aSkipSameTimeCheck = false, bool aWizardAsMember = false, bool aIgnoreCapacity = false,bool aSeriesSibling=false)
        {
            var Result = AddInternal(aCalId, aQuantity, aType, aCreatedBy, aPresent, aCalendarItem, aOverrideAccessViaActivitySubs, aFullName, aOrderId, aDontUseClubBalance, aFreeReservation, aPopupAnswer, aPopupId, aCheckOnly, aOverruleAndUsePPU, aSendEmail, aIs2ndPlayer, aNote, aMandatoryEmpty, aOverruledAmount, aSubstractOverruledAmountViaCB, aSetPriceId, aBookingGroupId, aSkipSameTimeCheck, aWizardAsMember, aIgnoreCapacity,aSeriesSibling);

            // Log refusals
            if (Result != null && Result.ReturnCode != ReturnCodes.Success)
            {
                // Refusals are logged for check-only calls too, with the check-only flag passed
                // along, so a dry run that fails still leaves a log entry.
                new ReservationLog(ConnectedUser).InsertRefused(_member, aCalId, aCalendarItem, aQuantity, aType, aCreatedBy, Result, aCheckOnly);
            }

            if (Result != null && Result.ReturnCode == ReturnCodes.Success && !aCheckOnly)
            {
                // Only a real, successful booking is recorded; check-only calls stop before this.
                _member?.AddReservationToRecentCheckIn(aCalId);
            }

            return Result;
        }

        public bool BookingWizardUsesMembership
        {
            // Only the exact value "1" turns on the membership-first wizard flow; anything else
            // keeps the legacy path.
            get { return Member.GetParameterValue("bookingwizard_use_membership", -1) == "1"; }
        }

        public static bool IsCoveredByMembership(ReturnModel aResult)
        {
            // A failure or null result is never covered. A success counts as covered only for the
            // sub codes this file sets for subscription (1), turncard (2) and credits (3). Club
            // balance (4), pay per use (5), manual or free (6) and "no subscription needed" (7)
            // are not covered.
            bool Covered = aResult != null && aResult.ReturnCode == ReturnCodes.Success;
            if (Covered)
            {
                switch (aResult.SubReturnCode)
                {
                    case 1:
                    case 2:
                    case 3:
                        Covered = true;
                        break;
                    default:
                        Covered = false;
                        break;
                }
            }

            return Covered;
        }

        public ReturnModel AddViaBookingWizard(int aCalId, int aQuantity, string aCreatedBy, CalendarItem aCalendarItem, int? aOrderId, decimal? aOverruledAmount, string aPopupAnswer = "", int? aPopupId = null, string aNote = "", int? aSetPriceId = null, Guid? aBookingGroupId = null, bool aCheckOnly = false, List<ReturnModel> aSplitCovered = null, bool aPayInstead = false)
        {
            // Membership not used by the booking wizard: keep the legacy path.
            if (!BookingWizardUsesMembership)
            {
                // Legacy path: one plain Add call, which logs its own refusals, so the logging at
                // the end of this method does not run for it.
                return Add(aCalId, aQuantity, LogType.ReservationWizard, aCreatedBy, false, aCalendarItem, false, "", aOrderId, false, false, aPopupAnswer, aPopupId, aCheckOnly, false, true, false, aNote, false, aOverruledAmount, false, aSetPriceId, aBookingGroupId);
            }

            // The item is loaded once here and handed to every later call, so the filter, the
            // booking attempts and the paid fallback all see the same object.
            CalendarItem lCalendarItem = aCalendarItem ?? new CalendarItem(ConnectedUser, aCalId);

            // Pay first when requested.
            if (aPayInstead)
            {
                // When the caller prefers to pay, the paid path is tried first. A null or failed
                // result falls through to the membership attempt instead of being returned.
                var Paid = AddPaidViaBookingWizard(aCalId, aQuantity, aCreatedBy, lCalendarItem, aOrderId, aOverruledAmount, aPopupAnswer, aPopupId, aNote, aSetPriceId, aBookingGroupId, aCheckOnly);
                if (Paid != null && Paid.ReturnCode == ReturnCodes.Success)
                {
                    return Paid;
                }
            }

            // Filtering happens before the first attempt and before VisitsLeft is read further
            // down, so both work on the member state filtered for this item.
            _member.FilterByCalendarItem(lCalendarItem);
            // Club balance is switched off and aWizardAsMember is on. AddInternal therefore logs
            // the attempt as App, which makes it run the activity-sub and calendar-group checks
            // and deduct visits as a normal member booking would.
            var WithTurncard = AddInternal(aCalId, aQuantity, LogType.ReservationWizard, aCreatedBy, false, lCalendarItem, false, "", aOrderId, true, false, aPopupAnswer, aPopupId, aCheckOnly, false, true, false, aNote, false, aOverruledAmount, false, aSetPriceId, aBookingGroupId, aWizardAsMember: true);

            ReturnModel Result = WithTurncard;
            // Only refusals that IsBlockedBySubscription reports lead to the payment fallback; any
            // other refusal is returned as it is.
            if (WithTurncard.ReturnCode != ReturnCodes.Success && WithTurncard.ReturnCode.IsBlockedBySubscription())
            {
                // Credits per person is at least 1, so the division below never divides by zero.
                // For example, a program with HasCreditsUsed and CreditsUsed 0 counts as 1 credit
                // per person.
                int CreditsPerPerson = lCalendarItem.HasProgram && lCalendarItem.Program.HasCreditsUsed ? Math.Max(lCalendarItem.Program.CreditsUsed, 1) : 1;
                // People the remaining turncard can still cover, computed only when the turncard
                // is exhausted. For example, VisitsLeft 5 and 2 credits per person gives 2 people;
                // a negative VisitsLeft is clamped to 0.
                int CoveredByTurncard = WithTurncard.ReturnCode.IsTurncardExhausted() ? Math.Max(_member.VisitsLeft, 0) / CreditsPerPerson : 0;

                // A split needs a list from the caller, a group booking, and a turncard that
                // covers some but not all people. For example, quantity 4 with 2 covered splits
                // into 2 covered and 2 paid.
                if (aSplitCovered != null && aQuantity > 1 && CoveredByTurncard > 0 && CoveredByTurncard < aQuantity)
                {
                    // An overruled total is split in proportion to the people covered. The paid
                    // part is the remainder, so the two parts always add up to the total. For
                    // example, 10 for 3 people with 1 covered gives 3.333… covered and 6.666…
                    // paid.
                    decimal? AmountCoveredCost = aOverruledAmount.HasValue ? aOverruledAmount.Value * CoveredByTurncard / aQuantity : (decimal?)null;
                    decimal? AmountPaidCost = aOverruledAmount.HasValue ? aOverruledAmount.Value - AmountCoveredCost.Value : (decimal?)null;

                    // The covered part is booked first, so its visits are already taken when the
                    // paid part is tried.
                    var CoveredPart = AddInternal(aCalId, CoveredByTurncard, LogType.ReservationWizard, aCreatedBy, false, lCalendarItem, false, "", aOrderId, true, false, aPopupAnswer, aPopupId, aCheckOnly, false, true, false, aNote, false, AmountCoveredCost, false, aSetPriceId, aBookingGroupId, aWizardAsMember: true);
                    if (IsCoveredByMembership(CoveredPart))
                    {
                        // The rest of the group is booked through the paid path with its share of
                        // any overruled amount.
                        var Paid = AddPaidViaBookingWizard(aCalId, aQuantity - CoveredByTurncard, aCreatedBy, lCalendarItem, aOrderId, AmountPaidCost, aPopupAnswer, aPopupId, aNote, aSetPriceId, aBookingGroupId, aCheckOnly);
                        if (Paid != null && Paid.ReturnCode == ReturnCodes.Success)
                        {
                            // Remember the part that is covered by the membership.
                            CoveredPart.Count = CoveredByTurncard;
                            // On success the covered booking is handed back through the caller's
                            // list with its head count. The paid result is what the method
                            // returns, so the caller sees both parts.
                            aSplitCovered.Add(CoveredPart);
                            return Paid;
                        }

                        // If the paid part fails, the covered reservation that was just made is
                        // deleted with its visits returned, so no half-booked group remains.
                        if (CoveredPart.BusinessObjectCreated is Reservation AlreadyBooked)
                        {
                            AlreadyBooked.DeleteReturningVisits();
                        }
                        // Reports the paid path's refusal, or the original turncard refusal when
                        // the paid path returned null.
                        Result = Paid ?? WithTurncard;
                    }
                    else
                    {
                        // When the covered attempt did not count as membership-covered, for
                        // example a success through club balance with sub code 4, any reservation
                        // it made is deleted with its visits returned. The whole group is then
                        // tried on the paid path.
                        if (CoveredPart.BusinessObjectCreated is Reservation AlreadyBooked)
                        {
                            AlreadyBooked.DeleteReturningVisits();
                        }
                        Result = AddPaidViaBookingWizard(aCalId, aQuantity, aCreatedBy, lCalendarItem, aOrderId, aOverruledAmount, aPopupAnswer, aPopupId, aNote, aSetPriceId, aBookingGroupId, aCheckOnly) ?? WithTurncard;
                    }
                }
                else
                {
                    // No split applies, so the whole quantity goes to the paid path. A null
                    // result, meaning no paid option exists, keeps the turncard refusal.
                    Result = AddPaidViaBookingWizard(aCalId, aQuantity, aCreatedBy, lCalendarItem, aOrderId, aOverruledAmount, aPopupAnswer, aPopupId, aNote, aSetPriceId, aBookingGroupId, aCheckOnly) ?? WithTurncard;
                }
            }
            // The only refusal log for the membership flow; AddInternal does not log itself.
            if (Result.ReturnCode != ReturnCodes.Success)
            {
                new ReservationLog(ConnectedUser).InsertRefused(_member, aCalId, lCalendarItem, aQuantity, LogType.ReservationWizard, aCreatedBy, Result, aCheckOnly);
            }

            return Result;
        }

        /// <summary>
        /// Returns null when no paid way applies, which callers treat differently from a refusal.
        /// It books either as pay per use or against the member's credit.
        /// </summary>
        private ReturnModel AddPaidViaBookingWizard(int aCalId, int aQuantity, string aCreatedBy, CalendarItem aCalendarItem, int? aOrderId, decimal? aOverruledAmount, string aPopupAnswer, int? aPopupId, string aNote, int? aSetPriceId, Guid? aBookingGroupId, bool aCheckOnly)
        {
            // The ?? binds looser than *, so an overruled value replaces the whole total.
            // Otherwise the total is cost with reduction times quantity, for example 12.50 × 2 =
            // 25.
            decimal Amount = aOverruledAmount ?? aCalendarItem.CostWithReduction(_member) * aQuantity;
            if (!aCalendarItem.HasProgram)
            {
                return null;
            }

            if (Amount <= 0)
            {
                // An overruled zero amount on a priced item still books as pay per use.
                if (aOverruledAmount.HasValue && aCalendarItem.CostWithReduction(_member) > 0)
                {
                    return AddInternal(aCalId, aQuantity, LogType.ReservationWizard, aCreatedBy, false, aCalendarItem, false, "", aOrderId, true, false, aPopupAnswer, aPopupId, aCheckOnly, true, true, false, aNote, false, aOverruledAmount, false, aSetPriceId, aBookingGroupId, aWizardAsMember: true);
                }
                return null;
            }
            // Pay-per-use programs are booked with the pay-per-use override; no credit check
            // happens here.
            if (aCalendarItem.Program.PayPerUse)
            {
                return AddInternal(aCalId, aQuantity, LogType.ReservationWizard, aCreatedBy, false, aCalendarItem, false, "", aOrderId, true, false, aPopupAnswer, aPopupId, aCheckOnly, true, true, false, aNote, false, aOverruledAmount, false, aSetPriceId, aBookingGroupId, aWizardAsMember: true);
            }

            // Programs that neither charge per use nor deduct credit have no paid path, so null
            // sends the caller back to its fallback.
            if (!aCalendarItem.Program.DeductCredit)
            {
                return null;
            }

            _member.RefreshCredit();
            // Credit is refreshed first so the comparison uses the current balance. The value "0"
            // for bookingwizard_use_credit refuses just as a low balance does.
            if (Member.GetParameterValue("bookingwizard_use_credit", -1) == "0" || _member.Credit < Amount)
            {
                return new ReturnModel(Member.Translate("msgCreditNeeded"), ReturnCodes.NotEnoughCreditForReservations);
            }

            // AddInternal gets club balance off and pay-per-use on, so it does not subtract credit
            // itself.
            var Result = AddInternal(aCalId, aQuantity, LogType.ReservationWizard, aCreatedBy, false, aCalendarItem, false, "", aOrderId, true, false, aPopupAnswer, aPopupId, aCheckOnly, true, true, false, aNote, false, aOverruledAmount, false, aSetPriceId, aBookingGroupId, aWizardAsMember: true);
            if (Result.ReturnCode == ReturnCodes.Success)
            {
                // A successful booking is marked with sub code 4 (credit), so
                // IsCoveredByMembership does not count it as covered.
                Result.SubReturnCode = 4;
            }

            return Result;
        }

        private bool RemainderWithinGraceDays(int aOwnerId)
        {
            int OwnerDays;
            // A missing or non-numeric grace-day setting means there is no grace, so the remainder
            // rules apply in full.
            if (!int.TryParse(GetParameterValue("sub_active_mand_reservation_remainder_days", aOwnerId), out OwnerDays))
            {
                return false;
            }

            using var Connection = ConnectedUser.GetConnection();
            var OldestRemainderDate = DLMemberSubscriptions.SelectOldestRemainderDate(Connection, Member.Id);
            // With no open remainder the member is always within grace. Otherwise the whole-day
            // age of the oldest remainder is compared; TimeSpan.Days truncates, so 3 days and 23
            // hours counts as 3.
            return OldestRemainderDate == null || Now.Subtract((DateTime)OldestRemainderDate).Days <= OwnerDays;
        }
        
        /// <summary>
        /// Books one calendar item for the member or, with aCheckOnly, only reports how it would be
        /// paid. Checks run in a fixed order and the first refusal returns. The payment choice is
        /// recorded in SubReturnCode (1 subscription, 2 turncard, 3 credits, 4 club balance, 5 pay
        /// per use, 6 manual or free, 7 no subscription needed) and drives how the row is inserted.
        /// </summary>
        private ReturnModel AddInternal(int aCalId, int aQuantity, LogType aType, string aCreatedBy, bool aPresent = false, CalendarItem aCalendarItem = null, bool aOverrideAccessViaActivitySubs = false, string aFullName = "", int? aOrderId = null, bool aDontUseClubBalance = false, bool aFreeReservation = false, string aPopupAnswer = "", int? aPopupId = null, bool aCheckOnly = false, bool aOverruleAndUsePPU = false, bool aSendEmail = true, bool aIs2ndPlayer = false, string aNote = "", bool aMandatoryEmpty = false, decimal? aOverruledAmount = null, bool aSubstractOverruledAmountViaCB = false, int? aSetPriceId = null, Guid? aBookingGroupId = null, bool aSkipSameTimeCheck=false, bool aWizardAsMember = false, bool aIgnoreCapacity = false, bool aSeriesSibling=false)
        {
            // IdCreated 0 means no id is known yet; after the insert, 0 triggers a lookup of the
            // member's last reservation.
            var rm = new ReturnModel
            {
                SubReturnCode = 0, IdCreated = 0
            };
            // Wizard bookings made as a member are treated as App from here on. The wizard-only
            // shortcuts below then do not apply and visits are deducted normally.
            var reservationLogType = aWizardAsMember && aType == LogType.ReservationWizard ? LogType.App : aType;
            // A gate is taken per calendar item for real, non-manual bookings. Check-only and
            // manual calls use a null gate, which using allows. Every early return disposes it
            // through the using block.
            using (ReservationGate Gate = aCheckOnly || aType == LogType.Manual ? null : ReservationGate.Enter(ConnectedUser, aCalId))
            {
                bool HasAddedVisits = false;
                int? lPaySequence = null;
                // A name given by the caller is stored on the row; otherwise the member's own full
                // name is used.
                String lFullName = !String.IsNullOrEmpty(aFullName) ? aFullName : _member.FullName;
                bool isPpu = false;
                // Clears the text from any previous call; only registrations start with a text.
                mVisitsUsedText = (aType == LogType.Registration)?Member.Translate("lblusedSubscription", "Web Registration", "", ""):string.Empty;

                // Use parent member if configured
                int lParentMemberId;
                // The parent id is used only for the calendar-group access check further down. It
                // applies only when the member has a parent and member_use_parent is "1".
                if (_member.HasParentMemberId && Member.GetParameterValue("member_use_parent", -1) == "1")
                {
                    lParentMemberId = _member.ParentMemberId.Value;
                }else{
                    lParentMemberId = _member.MemberId;
                }

                // Check member blocked
                if (aType != LogType.Manual)
                {
                    // Reservation blocks are ignored for manual bookings. The message uses
                    // ReservationsBlockedEndDate, formatted as day/month/year.
                    if (_member.IsReservationBlocked)
                    {
                        rm.Message = Member.Translate("msgWarningReservationsBlocked", _member.ReservationsBlockedEndDate.Value.ToString("dd/MM/yyyy"), "", "");
                        rm.ReturnCode = ReturnCodes.MemberBlocked;
                        return rm;
                    }
                }

                // The general block applies to every log type, manual included, unless
                // planner_allow_blocked is exactly "1".
                if (_member.Blocked && Member.GetParameterValue("planner_allow_blocked", -1) != "1")
                {
                    // Use the member's block message; fall back to the generic label.
                    return new ReturnModel(
                        string.IsNullOrWhiteSpace(_member.BlockMessage) ? Member.Translate("msgBlockedMessage") : _member.BlockMessage,
                        ReturnCodes.MemberBlocked);
                }

                // A caller-supplied item is used as is; otherwise it is loaded by id.
                CalendarItem lCalendarItem = aCalendarItem ?? new CalendarItem(ConnectedUser, aCalId);
                aPopupAnswer = ResolvePopupAnswer(lCalendarItem, aPopupAnswer, aPopupId);
                // Private items are refused only for Mobile and Web; other log types such as
                // Manual, App or the wizard can still book them.
                if (lCalendarItem.IsEffectivelyPrivate)
                {
                    if (aType == LogType.Mobile || aType == LogType.Web)
                    {
                        rm.Message = Member.Translate("msgNotavailable", lCalendarItem.Description, "", "");
                        rm.ReturnCode = ReturnCodes.CannotBookPrivateItem;
                        return rm;
                    }
                }
                using var dlMember = new DLMemberTableAdapters.STMEMBERSETTableAdapter(ConnectedUser.ConnectionString);
                using var dlMemberWaitlist = new DLMemberTableAdapters.STMEMBERSETWAITTableAdapter(ConnectedUser.ConnectionString);

                // Base total is cost with reduction times people, for example 12.50 × 2 = 25. An
                // overruled amount replaces the whole total, not the per-person price.
                decimal lAmount = lCalendarItem.CostWithReduction(_member) * aQuantity;
                if (aOverruledAmount.HasValue)
                {
                    lAmount = aOverruledAmount.Value;
                }

                // In a series only the first item, whose SeriesId equals its own Id, carries the
                // cost. Every other item gets amount 0, which makes the credit and pay checks
                // below treat it as free.
                if (lCalendarItem.SeriesId != null)
                {
                    if (lCalendarItem.SeriesId != lCalendarItem.Id)
                    {
                        // Cost checks for series sibling are only performed on first occurence
                        lAmount = 0;
                    }
                }
                // isPpu marks a free pay-per-use item: no subscription, no credits and a zero
                // amount. A non-first series item of a priced pay-per-use program also qualifies
                // because its amount was set to 0.
                if (lCalendarItem.HasProgram)
                {
                    // Pay per use without cost counts as a free activity
                    isPpu = lCalendarItem.Program.PayPerUse && !lCalendarItem.Program.UseSubscription && !lCalendarItem.Program.HasCreditsUsed && lAmount == 0;

                    // Credit
                    if (!aDontUseClubBalance && lAmount > 0)
                    {
                        // Credit is refreshed only when the owner has member credit enabled.
                        // Otherwise Credit keeps whatever value the member object already held.
                        if (lCalendarItem.CalendarGroup.Owner.EnableMemberCredit)
                        {
                            _member.RefreshCredit();
                        }
                    }

                    if (!aOverruleAndUsePPU)
                    {
                        // A pay-per-use program without subscription or credits is forced onto the
                        // pay-per-use override. The only exception is a positive amount that can
                        // be paid from enough enabled member credit, which is why the first branch
                        // is empty. Once forced, the suspension, access and same-time checks below
                        // are skipped.
                        if (lCalendarItem.Program.PayPerUse && !lCalendarItem.Program.UseSubscription && !lCalendarItem.Program.HasCreditsUsed)
                        {
                            if (lAmount > 0 && lCalendarItem.Program.DeductCredit && _member.Credit>=lAmount && lCalendarItem.CalendarGroup.Owner.EnableMemberCredit)
                            {}
                            else
                            {
                                aOverruleAndUsePPU = true;
                            }
                        }
                    }
                }




                // Getting member subscription
                int lSubscriptionId;
                // Id 0 means no current subscription. CheckMandatoryCost then returns at once and
                // the per-family booking limit is skipped.
                if (_member.CurrentSubscription != null)
                {
                    lSubscriptionId = _member.CurrentSubscription.SubscriptionId;
                }
                else
                {
                    lSubscriptionId = 0;
                }

                bool lAccess = true;
                bool lIsCredits = false;
                // Everything in this block is skipped for manual bookings: custom pre-function,
                // points, popup limits, capacity, access and member limits.
                if (aType != LogType.Manual)
                {
                    // The custom pre-function can answer "USE TURNCARD" to force the member's
                    // first turncard or "OVERRULE" to bypass the access checks. Any other
                    // non-empty text is returned as the refusal message.
                    String lCustomResult = lCalendarItem.CheckCustomPreReservationFunction(Member, aQuantity, aType);
                    if (!String.IsNullOrEmpty(lCustomResult))
                    {
                        if (lCustomResult == "USE TURNCARD")
                        {
                            _member.FilterByFirstTurncard(lCalendarItem);
                            HasAddedVisits = true;
                        }
                        else if (lCustomResult == "OVERRULE")
                        {
                            aOverrideAccessViaActivitySubs = true;
                        }
                        else
                        {
                            return new ReturnModel(lCustomResult, ReturnCodes.CustomCheckError);
                        }
                    }


                    // CHeck mimimum points
                    int lMinPoints;
                    // The points minimum applies only when member_points_reservation_mandatory is
                    // numeric and the calendar group uses points.
                    if (int.TryParse(Member.GetParameterValue("member_points_reservation_mandatory", -1), out lMinPoints) && lCalendarItem.CalendarGroup.Points)
                    {
                        if (_member.Points < lMinPoints)
                        {
                            return new ReturnModel(Member.Translate("lblNotEnoughPointsForReservations"), ReturnCodes.NotEnoughPointsForReservations);
                        }
                    }

                    // Check popup Max per day/period
                    if (lCalendarItem.HasProgram)
                    {
                        if (lCalendarItem.Program.PopupType == PopupType.ListOfValues)
                        {
                            if (aPopupId.HasValue)
                            {
                                ActivityPopupValue lPopValue = lCalendarItem.Program.PopupValues.FindById(lCalendarItem.Program.SetId, aPopupId.Value);
                                if (lPopValue != null)
                                {
                                    if (lPopValue.MaxAvailable != null)
                                    {
                                        // A popup value with a limit is full once existing
                                        // reservations plus waiting-list places reach the limit;
                                        // with limit 10 and count 10 the booking is refused.
                                        int lMaxCnt =   (int )lPopValue.MaxAvailable;
                                        // Count existing reservations and waitinglist
                                        if (lCalendarItem.CountPopup(aPopupId.Value) >= lMaxCnt)
                                        {
                                            rm.Message = Member.Translate("msgNotavailable", ConnectedUser.PopupValues.FindById(aPopupId.Value).DescriptionTranslation(Member.LanguageId), "", "");
                                            rm.ReturnCode = ReturnCodes.PopupValueNotAvailable;
                                            return rm;
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Check Calendar Max quantity
                    if (!(aIgnoreCapacity && lCalendarItem.MaxReservations > 0))
                    {
                        // Capacity is skipped only when the caller asks to ignore it and the item
                        // has a positive MaxReservations. An item with capacity 0 is always
                        // checked. Here and below a ReturnCode greater than zero counts as a
                        // refusal.
                        ReturnModel ValidateCalMaxQuantity = lCalendarItem.CheckMaxQuantityAndRoomCapacity(Member, aQuantity);
                        if (ValidateCalMaxQuantity.ReturnCode > 0)
                        {
                            return ValidateCalMaxQuantity;
                        }
                    }
                }

                // Check calendar item exists
                using (var lCountCn = ConnectedUser.GetConnection())
                {
                    // Runs for every log type, manual included. A missing item throws BLException
                    // instead of returning a model, and the gate is still disposed by the using
                    // block.
                    if (Convert.ToInt32(DLCalendarItems.CountCalId(lCountCn, aCalId)) == 0)
                    {
                        throw new BLException(ReturnCodes.CalenderItemNotFound);
                    }
                }

                // Check suspensions
                if (_member.IsSuspendedAtDate(lCalendarItem.StartTime) && !aOverruleAndUsePPU)
                {
                    // Suspension on the item's date refuses the booking unless the pay-per-use
                    // override is active.
                    rm.Message = Member.Translate("msgSuspendedAt", lCalendarItem.StartTime.Date, "", "");
                    rm.ReturnCode = ReturnCodes.StopPeriodeNotPossibleReservation;
                    return rm;
                }

                // Check Max1ItemPerTimeSlot
                if (lCalendarItem.CalendarGroup.ReservationMode == ReservationMode.Max1ItemMode && lCalendarItem.HasReservationsSameTimeOtherItem)
                {
                    // In Max1ItemMode the member may hold only one item per time slot. This
                    // applies to manual bookings as well.
                    return new ReturnModel(Member.Translate("msgNotpossible2ressametime"), ReturnCodes.AlreadyBookingAtSametime);
                }


                // Access checks are skipped for manual bookings, explicit overrides, the
                // pay-per-use override and registrations.
                if (aType != LogType.Manual && !aOverrideAccessViaActivitySubs && !aOverruleAndUsePPU && aType != LogType.Registration)
                {
                    // Check access via item access restrictions
                    // Not for manual and not for payperuse items without subscription (isppu=true)
                    if ((lCalendarItem.CalendarGroup.ReservationMode == ReservationMode.MultiSelectModeWithOnlinePayment))
                    {
                        // No access check (booking wizard has own check before)
                    }
                    else {
                        // The value "-1" for sub_active_mand_reservation turns off the
                        // mandatory-subscription rules; any other value, empty included, keeps
                        // them on.
                        if (Member.GetParameterValue("sub_active_mand_reservation", -1) != "-1")
                        {
                            bool hasSubscriptionToday = _member.get_HasSubscription(lCalendarItem.StartTime.Date, 0, lCalendarItem.CalendarGroup.SubstractVisitImmediate);

                            if (!lCalendarItem.HasAccessReservation(_member) || !hasSubscriptionToday)
                            {
                                lAccess = false;

                                if (!isPpu)
                                {
                                    if (hasSubscriptionToday)
                                    {
                                        // The member has a subscription on the date, but it does
                                        // not open this calendar, so the booking is refused
                                        // outright.
                                        rm.Message = Member.Translate("msgNoAccessCalendar", lCalendarItem.StartTime.ToString("dd-MM"), "", "");
                                        rm.ReturnCode = ReturnCodes.NoAccessViaCalendarGroupSub;
                                        return rm;
                                    }

                                    // Check if memberhas visits
                                    int lValidVisitsCnt = 0;
                                    // Counts active visits-limited subscriptions that have exactly
                                    // 0 visits left but do give access to this item. With delayed
                                    // subtraction each one counts as valid. With immediate
                                    // subtraction the first such subscription refuses the booking.
                                    foreach (MemberSubscription lMemberSubscription in Member.Subscriptions.GetActiveSubscription)
                                    {
                                        if (lMemberSubscription.SubscriptionType == SubType.VisitsLimited)
                                        {
                                            if (lMemberSubscription.MaxVisitsLeft == 0)
                                            {
                                                if (lCalendarItem.HasAccessReservation(lMemberSubscription))
                                                {
                                                    if (!lCalendarItem.CalendarGroup.SubstractVisitImmediate)
                                                    {
                                                        lValidVisitsCnt = lValidVisitsCnt + 1;
                                                    }
                                                    else
                                                    {
                                                        return new ReturnModel(Member.Translate("msgNoVisitsLeftReservation"), ReturnCodes.NotEnoughVisitsLeftForReservations);
                                                    }

                                                }
                                            }
                                        }
                                    }

                                    if (lValidVisitsCnt == 0)
                                    {
                                        // No usable subscription and no counted turncard means no
                                        // valid subscription on the date.
                                        rm.Message = Member.Translate("msgnovalidsubfoundondate", lCalendarItem.StartTime.ToString("dd-MM"), "", "");
                                        rm.ReturnCode = ReturnCodes.SubscriptionNotActive;
                                        return rm;
                                    }
                                }

                                // chech also on remainders if required
                                bool hasDays = IsNum(GetParameterValue("sub_active_mand_reservation_remainder_days", lCalendarItem.CalendarGroup.OwnerId));
                                // Mode "2" without numeric grace days refuses the booking as soon
                                // as any subscription has an open remainder.
                                if ((Member.GetParameterValue("sub_active_mand_reservation", -1) == "2") && (!hasDays))
                                {
                                    _member.MemberLoader = null;
                                    if (_member.get_GetRemainderAllSubscriptions(0) > 0)
                                    {
                                        rm.Message = Member.Translate("msgRemainderNoReservation");
                                        rm.ReturnCode = ReturnCodes.OpenRemainderCannotMakeReservation;
                                        return rm;
                                    }
                                }
                            }

                            // Grace days for remainder
                            int lReservationRemainderDays;
                            // Runs whenever the mandatory rules are on, even if access was granted
                            // above. For example, with 14 grace days and an oldest remainder 20
                            // days old, the booking is refused.
                            if (int.TryParse(GetParameterValue("sub_active_mand_reservation_remainder_days", lCalendarItem.CalendarGroup.OwnerId), out lReservationRemainderDays))
                            {
                                using var lCn = ConnectedUser.GetConnection();
                                var lOldestRemainderDate = DLMemberSubscriptions.SelectOldestRemainderDate(lCn, Member.Id);
                                if (lOldestRemainderDate != null)
                                {
                                    if (Now.Subtract((DateTime)lOldestRemainderDate).Days > lReservationRemainderDays)
                                    {
                                        var lCustomMsg = GetParameterValue("checkin_negative_with_remainder_days_msg", lCalendarItem.CalendarGroup.OwnerId).Trim();
                                        // A non-blank owner message from
                                        // checkin_negative_with_remainder_days_msg takes priority;
                                        // it is trimmed before the emptiness test.
                                        rm.Message = lCustomMsg.Length > 0 ? lCustomMsg : Member.Translate("msgRemainderNoReservation");
                                        rm.ReturnCode = ReturnCodes.OpenRemainderCannotMakeReservation;
                                        return rm;
                                    }
                                }
                            }
                        }

                        // Via program
                        if (!lAccess)
                        {
                            // Reached with lAccess false when isPpu or a counted turncard let the
                            // earlier block continue. Items whose program has activity subs or
                            // options still need a subscription on the date.
                            if (lCalendarItem.HasProgram)
                            {
                                if (lCalendarItem.Program.HasActivitySubs || lCalendarItem.Program.HasActivityOptions)
                                {
                                    if (!_member.get_HasSubscription(lCalendarItem.StartTime.Date, 0, lCalendarItem.CalendarGroup.SubstractVisitImmediate))
                                    {
                                        rm.Message = Member.Translate("msgnovalidsubfoundondate", lCalendarItem.StartTime.ToString("dd-MM"), "", "");
                                        rm.ReturnCode = ReturnCodes.SubscriptionNotActive;
                                        return rm;
                                    }
                                }
                            }
                        }
                    }

                    // Check max places per member
                    ReturnModel lReturn = lCalendarItem.CheckMaxPlacesMember(Member, aQuantity);
                    // Per-member place limit for this item, checked for every non-manual booking
                    // including overridden ones.
                    if (lReturn.ReturnCode > 0)
                    {
                        return lReturn;
                    }

                    // Check max places per member per period
                    lReturn = lCalendarItem.CheckMaxPlacesMemberPeriod(_member, aQuantity);
                    // Per-member limit over a period, checked right after the per-item limit.
                    if (lReturn.ReturnCode > 0)
                    {
                        return lReturn;
                    }

                    // Skipped for wizard bookings (the wizard checks on its own), explicit
                    // overrides and the pay-per-use override. A failure clears lAccess but refuses
                    // the booking only when the item is not free pay per use.
                    if (!aOverrideAccessViaActivitySubs && reservationLogType != LogType.ReservationWizard && !aOverruleAndUsePPU)
                    {
                        // Check access via activitysub, options and payments
                        lReturn = lCalendarItem.CheckAccessViaActivitySubs(_member);
                        if (lReturn.ReturnCode > 0)
                        {
                            lAccess = false;
                            if (!isPpu)
                            {
                                return lReturn;
                            }
                        }
                    }

                    // Check access via calserie membership
                    if (lCalendarItem.CalendarGroup.HasCalendarGroupSubs && reservationLogType != LogType.ReservationWizard && !aOverruleAndUsePPU)
                    {
                        // --hascalserie 
                        if (!lCalendarItem.HasAccessCalGroup(lParentMemberId) || !lAccess)
                        {
                            // Without calendar-group access, or with access already lost, the
                            // booking can still go ahead as a credit payment (sub code 4) when the
                            // item is priced, deducts credit and the balance covers the amount. A
                            // check-only call returns that result at once; otherwise the group
                            // refuses.
                            if (lCalendarItem.HasCost && lCalendarItem.HasProgram && lCalendarItem.Program.DeductCredit && _member.Credit >= lAmount)
                            {
                                rm.ReturnCode = ReturnCodes.Success;
                                rm.SubReturnCode = 4;
                                if (aCheckOnly)
                                {
                                    rm.Message = Member.Translate("msgDeductCredit", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");
                                    return rm;
                                }
                            }
                            else
                            {
                                rm.Message = Member.Translate("msgMultiClubNotAllowed", lCalendarItem.CalendarGroup.Description.ToLower(), "", "");
                                rm.ReturnCode = ReturnCodes.NoAccessViaCalendarGroupSub;
                                return rm;
                            }
                        }

                        // --check bookings per family member
                        if (lSubscriptionId > 0)
                        {
                            // The per-family booking limit applies only when the member has a
                            // current subscription id.
                            ReturnModel lSubReturn = lCalendarItem.CheckMaxPlacesMemberPeriodSubscription(Member, aQuantity, lSubscriptionId);
                            if (lSubReturn.ReturnCode > 0)
                            {
                                return lSubReturn;
                            }
                        }
                    }
                }



                // Cancelled items are refused for every log type, including manual ones.
                if (lCalendarItem.Cancelled)
                {
                    rm.Message = Member.Translate("LBLCANCELLED");
                    rm.ReturnCode = ReturnCodes.CannotBookCalItemCancelled;
                    return rm;
                }

                // Check age via item age restrictions
                if (aType != LogType.Manual && !aOverrideAccessViaActivitySubs)
                {
                    // Age limits are skipped for manual bookings and explicit overrides.
                    ReturnModel lReturn = lCalendarItem.CheckAge(_member);
                    if (lReturn.ReturnCode > 0)
                    {
                        return lReturn;
                    }
                }

                // Autopresent?
                if (Member.GetParameterValue("checkin_set_auto_present", -1) != "0")
                {
                    // Auto-present is on unless checkin_set_auto_present is "0". The check-in
                    // window in minutes stays 0 when checkin_reservation_minutes is not numeric.
                    int lCheckInMinutes = 0;
                    double lCIMins = 0;
                    if (IsNum(GetParameterValue("checkin_reservation_minutes", 0), ref lCIMins))
                    {
                        lCheckInMinutes = GetParameterValueNumeric("checkin_reservation_minutes", 0);
                    }

                    if (_member.CountVisits > 0)
                    {
                        // A member whose last visit plus the window reaches the start time counts
                        // as present. For example, a last visit at 9:50 with 15 minutes gives
                        // 10:05, which is at or after a 10:00 start. Being present is what later
                        // lets the delayed visit deduction run.
                        if (_member.LastVisit.AddMinutes(lCheckInMinutes) >= lCalendarItem.StartTime)
                        {
                            aPresent = true;
                        }
                    }
                }

                // Check member already has a reservation at the same time if "Allow booking the same session more then once at the same time" is unchecked
                if (aType != LogType.Manual && !aSkipSameTimeCheck && !aOverruleAndUsePPU)
                {
                    // The count stays 0, so nothing is refused, unless booking_same_time is
                    // exactly "0". The range passed ends one minute before the item's stop time.
                    int memberReservationCount = 0;
                    if (Member.GetParameterValue("booking_same_time", -1) == "0")
                    {
                        memberReservationCount = Convert.ToInt32(ConnectedUser.WithConnection((SqlConnection cn) =>
                            DLMemberReservations.CountOtherReservationsBetweenDatesByMemberId(cn, _member.MemberId, lCalendarItem.Id, lCalendarItem.StartTime, lCalendarItem.StopTime.AddMinutes(-1))));
                    }

                    if (memberReservationCount > 0)
                    {
                        return new ReturnModel(Member.Translate("msgNotpossible2ressametime"), ReturnCodes.AlreadyBookingAtSametime);
                    }
                }

                
                // Deduct credit
                if (!aDontUseClubBalance && lAmount > 0 && lCalendarItem.HasProgram && lCalendarItem.Program.DeductCredit && aType != LogType.Registration)
                {
                    // Club-balance stage for priced credit items. Too little credit refuses only
                    // when the activity cannot fall back on a subscription or access was lost;
                    // otherwise the subscription logic below still gets its chance.
                    if (_member.Credit < lAmount)
                    {
                        if (!lCalendarItem.Activity.UseSubscription || !lAccess)
                        {
                            // Not enough club balance
                            return new ReturnModel(Member.Translate("msgNoCredit"), ReturnCodes.NotEnoughCreditForReservations);
                        }
                    }

                    if (_member.Credit >= lAmount)
                    {
                        // Enough credit marks the booking as a credit payment (sub code 4). A
                        // check-only call where credit is the only way returns the amount now;
                        // otherwise the subscription logic may still replace it.
                        rm.ReturnCode = ReturnCodes.Success;
                        rm.SubReturnCode = 4;
                        if ((!lCalendarItem.Activity.UseSubscription || !lAccess) & aCheckOnly)
                        {
                            rm.Message = Member.Translate("msgDeductCredit", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");
                            return rm;
                        }
                    }
                }

                // Reservation moves from waitinglist?
                int lMoveVisitsUsed = 0;

                if (aType != LogType.Manual)
                {
                    // The form expected an empty item; any existing reservation means the page is
                    // stale, so the member is told to refresh.
                    if (aMandatoryEmpty && lCalendarItem.CountCurrentReservations>0)
                    {
                        // OutOfDate reservation form; refresh calendar month and inform user 
                        return new ReturnModel(Member.Translate("msgResChangedRefresh"), ReturnCodes.MaxPlacesReached);
                    }

                    // The first matching branch decides the payment: free booking (6), pay-per-use
                    // override (nothing recorded here), free pay per use (5), wizard (text only,
                    // the wizard deducts on its own), and otherwise the subscription logic.
                    if (aFreeReservation)
                    {
                        rm.SubReturnCode = 6; // Manual add
                        mVisitsUsedText = Member.Translate("msgFreeActivity");
                    }
                    else if (aOverruleAndUsePPU)
                    {
                        // Pay per use: nothing is deducted here
                    }
                    else if (isPpu)
                    {
                        rm.SubReturnCode = 5; // payperuse
                        mVisitsUsedText = Member.Translate("msgFreeActivity");
                    }
                    else if (reservationLogType == LogType.ReservationWizard)
                    {
                        string lSetting = lCalendarItem.CalendarGroup.BookingWizardType == BookingWizardType.SlotWizard?"SlotWizard":"BookingWizard";
                        mVisitsUsedText = Member.Translate("lblusedSubscription", lSetting , "", "");
                    }
                    else
                    {
                        // The subscription logic runs for items without an activity, or for
                        // activities that use subscriptions while access is still granted.
                        if (!lCalendarItem.HasActivity || (lCalendarItem.Activity.UseSubscription && lAccess != false))
                        {
                            // Visits to take start at one per person. Credit programs use people
                            // times credits, for example 2 people × 3 credits = 6.
                            int lCreatedVisits = aQuantity;

                            // Check item credit visits
                            bool lHasCreditsUsed = false;
                            if (lCalendarItem.HasProgram && lCalendarItem.Program.HasCreditsUsed)
                            {
                                lCreatedVisits = aQuantity * lCalendarItem.Program.CreditsUsed;
                                lHasCreditsUsed = true;
                                if (!HasAddedVisits)
                                {
                                    // Filtering to this item's subscriptions is skipped when "USE
                                    // TURNCARD" already chose the first turncard.
                                    _member.FilterByCalendarItem(lCalendarItem);
                                }
                            }

                            // "USE TURNCARD" was requested but the member has no turncard, so the
                            // booking is refused.
                            if (HasAddedVisits && _member.VisitsLimited == TurnCardType.None)
                            {
                                return new ReturnModel(Member.Translate("msgNoVisitsLeftReservation"), ReturnCodes.NotEnoughVisitsLeftForReservations);
                            }

                            // CheckIn is used to pick a subscription when the member has no
                            // turncard, when the turncard or credit card is empty, or when a
                            // reservations turncard must be picked first because
                            // checkin_turncard_pick_first is "1". A turncard forced by the
                            // pre-function is left alone.
                            if ((_member.VisitsLimited == TurnCardType.None || ((_member.VisitsLimited == TurnCardType.Reservations || _member.VisitsLimited == TurnCardType.Credits) & _member.VisitsLeft == 0  || (_member.VisitsLimited == TurnCardType.Reservations && Member.GetParameterValue("checkin_turncard_pick_first", -1) == "1"))))
                            {
                                if (!HasAddedVisits)
                                {
                                    _member.CheckIn(true, 0, null, null, lCalendarItem, true, "");
                                }
                            }

                            // A credit card used on an item that does not consume credits deducts
                            // nothing; the created count drops to 0.
                            if (_member.VisitsLimited == TurnCardType.Credits & lHasCreditsUsed == false)
                            {
                                lCreatedVisits = 0;
                            }

                            // Check if different kinds of subscriptions are used; if so, switch subscription
                            if (_member.VisitsLimited == TurnCardType.None && _member.HasDifferentKindsOfSubs)
                            {
                                // Automatically switch to the most suitable subscription
                                _member.CheckIn(true, 0, null, null, lCalendarItem, true, "");
                            }

                            // Check for prefunctions;deduct visits; via subscriptions
                            MemberSubscription lUsedSubscription;
                            // A plain subscription is only considered when no turncard type is
                            // active on the member.
                            if (_member.VisitsLimited == TurnCardType.None)
                            {
                                lUsedSubscription = _member.CurrentSubscription;
                            }
                            else
                            {
                                lUsedSubscription = null;
                            }

                            if (lUsedSubscription != null && lUsedSubscription.SubscriptionType == SubType.Subscription)
                            {
                                // A regular subscription with a visit maximum on an
                                // immediate-subtraction group takes visits only if the
                                // subscription has period credits; that result becomes
                                // HasAddedVisits.
                                if (lUsedSubscription.MaxVisits != null && lCalendarItem.CalendarGroup.SubstractVisitImmediate)
                                {
                                    // Autosubtract visists
                                    HasAddedVisits = lUsedSubscription.Subscription.HasPeriodCredits(lUsedSubscription.OwnerId);
                                }
                            }

                            if (HasAddedVisits && lUsedSubscription != null)
                            {
                                // Uses the current subscription's remaining visits as the figure
                                // to check against, when there is a current subscription.
                                _member.VisitsLeft = lUsedSubscription.MaxVisitsLeft.GetValueOrDefault();
                            }

                            // Check Visits
                            if ((((_member.VisitsLimited == TurnCardType.Reservations || _member.VisitsLimited == TurnCardType.Credits) & lCalendarItem.CalendarGroup.SubstractVisit) & aPresent != false))
                            {
                                // Delayed-subtraction path: it needs a turncard or credit card, a
                                // group that subtracts visits, and a member who is present. Not
                                // enough visits refuses, with the credit message showing the
                                // needed count and the turn message always showing "1".
                                if (_member.VisitsLeft < lCreatedVisits)
                                {
                                    if (lHasCreditsUsed)
                                    {
                                        rm.Message = Member.Translate(_member.VisitsLeft == 0 ? "msgNoCreditsLeft" : "msgNotEnoughCreditForRes", lCreatedVisits, "", "") ;
                                        rm.ReturnCode = ReturnCodes.NotEnoughCreditsLeftForReservations;
                                        return rm;
                                    }
                                    rm.Message =Member.Translate(_member.VisitsLeft == 0 ? "msgNoVisitsLeftReservation" : "msgNotEnoughTurnsForRes",  "1", "", "");
                                    rm.ReturnCode = ReturnCodes.NotEnoughVisitsLeftForReservations;
                                    return rm;
                                }
                                mVisitsUsedText = Member.Translate("msgvisitssubstracted",  lCreatedVisits, "", "");
                                DLMember.STMEMBERPAYRow lMemberSubscription;
                                if (aCheckOnly)
                                {
                                    // Just return the result of the check, without committing (subtracting) anything; 
                                    string lSubDescription = string.Empty;
                                    if (Member.CurrentSubscription != null)
                                    {
                                        lSubDescription = Member.CurrentSubscription.Subscription.CommercialDescription(Member.LanguageId);
                                    }

                                    // On this path a check-only call reports sub code 3 for both
                                    // credits and turncard visits.
                                    rm.ReturnCode = ReturnCodes.Success;
                                    if (lHasCreditsUsed)
                                    {
                                        rm.Message = Member.Translate("msgCreditsUsedToBook", lCreatedVisits, lSubDescription, "");
                                        rm.SubReturnCode = 3;
                                    }
                                    else
                                    {
                                        rm.Message = Member.Translate("msgTurncardUsedToBook", lCreatedVisits, lSubDescription, "");
                                        rm.SubReturnCode = 3;
                                    }
                                    return rm;
                                }
                                
                                // Visits are taken from the member's subscriptions, preferring the
                                // current subscription id, or 0 when there is none. The returned
                                // row identifies the subscription actually used.
                                lMemberSubscription = _member.Subscriptions.SubstractVisits(lCreatedVisits,true, lCalendarItem.Description, 0, Member.CurrentSubscription?.Id ?? 0);
                                if (lMemberSubscription != null)
                                {
                                    if (Member.GetParameterValue("sub_active_mand_reservation", -1) == "2" || Member.GetParameterValue("sub_active_mand_reservation", -1) == "3")
                                    {
                                        // In modes "2" and "3" an open remainder on the used
                                        // subscription refuses the booking. This applies only
                                        // outside the grace period, for non-manual bookings, once
                                        // that subscription has started, and when its pay method
                                        // is unknown or checks remainders.
                                        if (aType != LogType.Manual && !RemainderWithinGraceDays(lCalendarItem.CalendarGroup.OwnerId) && lMemberSubscription.remainder > 0)
                                        {
                                            if (lMemberSubscription.sub_begin.Date <= Now.Date)
                                            {
                                                // PayMethod openresult=false result to a failure to reserve
                                                if (_connectedUser.PayMethods.FindById(lMemberSubscription.pay_id) == null || _connectedUser.PayMethods.FindById(lMemberSubscription.pay_id).CheckRemainder)
                                                {
                                                    rm.Message = Member.Translate("msgRemainderNoReservationOn", _connectedUser.Subscriptions.FindSubscriptionById(lMemberSubscription.sub_id).Description, "", "");
                                                    rm.ReturnCode = ReturnCodes.OpenRemainderCannotMakeReservation;
                                                    rm.SubReturnCode = 0;
                                                    // The visits just deducted are put back; VisitsLeft was not lowered yet.
                                                    RefundVisitsAfterFailedInsert(lCalendarItem, lCreatedVisits, lMemberSubscription.pay_sequence, lHasCreditsUsed, rm);
                                                    // VisitsLeft had not been lowered yet, and the
                                                    // refund raised it. For example, 3 becomes 5 after a
                                                    // refund of 2 and goes back to 3 here, so the member
                                                    // ends where it started.
                                                    _member.VisitsLeft -= lCreatedVisits;
                                                    return rm;
                                                }
                                            }
                                        }
                                    }
                                    // The pay sequence links the reservation row to the
                                    // subscription that paid for it.
                                    lPaySequence = lMemberSubscription.pay_sequence;
                                    if (lHasCreditsUsed == true)
                                    {
                                        mVisitsUsedText = Member.Translate("lblusedcredits",  lCreatedVisits, _connectedUser.Subscriptions.FindSubscriptionById(lMemberSubscription.sub_id).Description, "");
                                    }
                                    else
                                    {
                                        mVisitsUsedText = Member.Translate("lblusedturncard",  lCreatedVisits, _connectedUser.Subscriptions.FindSubscriptionById(lMemberSubscription.sub_id).Description, "");
                                    }
                                }

                                mVisitsUsedText = ClubUtilities.ResolvePlural(mVisitsUsedText, lCreatedVisits);
                                // VisitsLeft is lowered only after the deduction succeeded.
                                // lMoveVisitsUsed is stored on the row and lets a failed insert
                                // give the visits back.
                                _member.VisitsLeft -= lCreatedVisits;
                                lMoveVisitsUsed = lCreatedVisits;
                            }
                            else if (((_member.VisitsLimited == TurnCardType.Reservations || _member.VisitsLimited == TurnCardType.Credits) | HasAddedVisits) & lCalendarItem.CalendarGroup.SubstractVisitImmediate)
                            {
                                // Immediate-subtraction path. When credit (sub code 4) was already
                                // chosen, too few visits do not refuse: a check-only call returns
                                // the credit result, and a real booking drops access so that it is
                                // charged to credit. Without credit the booking is refused.
                                if (_member.VisitsLeft < lCreatedVisits)
                                {
                                    if (aCheckOnly)
                                    {
                                        if (rm.SubReturnCode == 4)
                                        {
                                            return rm;
                                        }
                                    }
                                    if (rm.SubReturnCode == 4)
                                    {
                                        lAccess = false;
                                    }
                                    else
                                    {
                                        rm.ReturnCode = ReturnCodes.NotEnoughVisitsLeftForReservations;
                                        rm.SubReturnCode = 0;
                                        if (_member.VisitsLeft == 0)
                                        {
                                            rm.Message = Member.Translate(lHasCreditsUsed ? "msgNoCreditsLeft" : "msgNoVisitsLeftReservation");
                                        }
                                        else
                                        {
                                            rm.Message = Member.Translate(lHasCreditsUsed ? "msgNotEnoughCreditForRes" :  "msgNotEnoughTurnsForRes", lCreatedVisits, "", "");
                                        }
                                        return rm;
                                    }
                                }
                                else
                                {
                                    // The remainder rule in modes "2" and "3" also runs on this
                                    // path, for non-manual bookings outside grace days.
                                    if (Member.GetParameterValue("sub_active_mand_reservation", -1) == "2" || Member.GetParameterValue("sub_active_mand_reservation", -1) == "3")
                                    {
                                        // Valid subscriptions are also checked by calendaritem method (max_visits_leftIsNull or max_visits_left>0)
                                        // Here, we ignore (add with) any empty subscriptions (no more visits)
                                        if (aType != LogType.Manual && !RemainderWithinGraceDays(lCalendarItem.CalendarGroup.OwnerId))
                                        {
                                            // Each pass sorts AvailableSubscriptions by sub_begin
                                            // and takes row lIx, so rows are checked earliest
                                            // start first. A started subscription with a visit
                                            // counter and an open remainder refuses unless its pay
                                            // method skips remainder checks. Rows without a
                                            // counter or without a remainder are checked for
                                            // mandatory cost items.
                                            for (int lIx = 0, loopTo = _member.AvailableSubscriptions.Rows.Count - 1; lIx <= loopTo; lIx++)
                                            {
                                                // Order by earliest subtract candidate
                                                var lCheckSubscription = (DLMember.STMEMBERPAYRow)_member.AvailableSubscriptions.Select("", _member.AvailableSubscriptions.sub_beginColumn.ColumnName)[lIx];
                                                if (!lCheckSubscription.Ismax_visits_leftNull() && lCheckSubscription.remainder > 0)
                                                {
                                                    if (lCheckSubscription.sub_begin.Date <= Now.Date)
                                                    {
                                                        // PayMethod openresult=false result to a failure to reserve
                                                        if (_connectedUser.PayMethods.FindById(lCheckSubscription.pay_id) == null || _connectedUser.PayMethods.FindById(lCheckSubscription.pay_id).CheckRemainder)
                                                        {
                                                            if (aCheckOnly)
                                                            {
                                                                if (rm.SubReturnCode == 4)
                                                                {
                                                                    return rm;
                                                                }
                                                            }
                                                            rm.Message = Member.Translate("msgRemainderNoReservationOn", _connectedUser.Subscriptions.FindSubscriptionById(lCheckSubscription.sub_id).Description, "", "");
                                                            rm.ReturnCode = ReturnCodes.OpenRemainderCannotMakeReservation;
                                                            rm.SubReturnCode = 0;
                                                            return rm;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    ReturnModel lMandatoryCostReturn = CheckMandatoryCost(lCheckSubscription.sub_id, lCalendarItem.StartTime);
                                                    if (lMandatoryCostReturn.ReturnCode > 0)
                                                    {
                                                        return lMandatoryCostReturn;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Check-only results on this path: priced pay-per-use items
                                    // report sub code 5 with a confirmation text; otherwise the
                                    // credit text (3) or the turncard text (2) is reported.
                                    // Nothing is deducted.
                                    if (aCheckOnly)
                                    {
                                        // Just return the result of the check, without committing (subtracting) anything; 
                                        if (lCalendarItem.HasProgram && lCalendarItem.Program.PayPerUse && lCalendarItem.HasCost && !lCalendarItem.Activity.UseSubscription)
                                        {
                                            if (aIs2ndPlayer)
                                            {
                                                mVisitsUsedText = Member.Translate("msgpaidbybooker");
                                            }
                                            else if (lCalendarItem.Activity.UseSubscription)
                                            {
                                                mVisitsUsedText = Member.Translate("msgNoSubFoundUsePPU", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");
                                            }
                                            else
                                            {
                                                mVisitsUsedText = Member.Translate("msgUsePPUConfirm", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");
                                            }
                                            rm.SubReturnCode = 5; //ppu
                                            return rm;
                                        }

                                        string lSubDescription = Member.CurrentSubscription?.Subscription?.Description ?? string.Empty;
                                        rm.ReturnCode = ReturnCodes.Success;
                                        if (lHasCreditsUsed)
                                        {
                                            rm.Message = Member.Translate("msgCreditsUsedToBook", lCreatedVisits, lSubDescription, "");
                                            rm.SubReturnCode = 3;
                                        }
                                        else
                                        {
                                            rm.Message = Member.Translate("msgTurncardUsedToBook", lCreatedVisits, lSubDescription, "");
                                            rm.SubReturnCode = 2;
                                        }
                                        return rm;
                                    }

                                    mVisitsUsedText = Member.Translate("msgvisitssubstracted",  lCreatedVisits, "", "");
                                    // The deduction description puts the item's date and time in
                                    // front of its name, for example "05/03/2024 9:30 Spinning".
                                    DLMember.STMEMBERPAYRow lMemberSubscription = _member.Subscriptions.SubstractVisits(lCreatedVisits,false, lCalendarItem.StartTime.ToString("dd/MM/yyyy H:mm") + " " + lCalendarItem.Description, 0, Member.CurrentSubscription?.Id ?? 0);
                                    _member.VisitsLeft -= lCreatedVisits;
                                    lPaySequence = null;
                                    if (lMemberSubscription != null)
                                    {
                                        lPaySequence = lMemberSubscription.pay_sequence;
                                        // The cached available-subscription row gets the new
                                        // VisitsLeft, so later checks on this instance see the
                                        // reduced count.
                                        if (_member.AvailableSubscriptions.FindBypay_sequence(lMemberSubscription.pay_sequence) != null) {
                                            _member.AvailableSubscriptions.FindBypay_sequence(lMemberSubscription.pay_sequence).max_visits_left = _member.VisitsLeft;
                                        }

                                        if (lHasCreditsUsed == true)
                                        {
                                            mVisitsUsedText = Member.Translate("lblusedcredits", lCreatedVisits, _connectedUser.Subscriptions.FindSubscriptionById(lMemberSubscription.sub_id).Description, "");
                                            rm.SubReturnCode = 3;
                                        }
                                        else
                                        {
                                            mVisitsUsedText = Member.Translate("lblusedturncard", lCreatedVisits, _connectedUser.Subscriptions.FindSubscriptionById(lMemberSubscription.sub_id).Description, "");
                                            rm.SubReturnCode = 2;
                                        }
                                    }

                                    mVisitsUsedText = ClubUtilities.ResolvePlural(mVisitsUsedText, lCreatedVisits);
                                    lMoveVisitsUsed = lCreatedVisits;
                                }
                            }
                            else if ((!lCalendarItem.HasProgram || lCalendarItem.Program.UseSubscription) & lAccess && Member.CurrentSubscription != null)
                            {
                                // Subscription used
                                string lUsed = Member.CurrentSubscription.Subscription.CommercialDescription(Member.LanguageId);
                                mVisitsUsedText = Member.Translate("lblusedSubscription",  lUsed, "", "");
                                // Subscription path: no visits are taken. An open remainder in
                                // modes "2" and "3" refuses, with the same grace, start-date and
                                // pay-method rules as the turncard paths.
                                if (Member.GetParameterValue("sub_active_mand_reservation", -1) == "2" || Member.GetParameterValue("sub_active_mand_reservation", -1) == "3")
                                {
                                    if (aType != LogType.Manual && !RemainderWithinGraceDays(lCalendarItem.CalendarGroup.OwnerId) && Member.CurrentSubscription.Remainder > 0)
                                    {
                                        if (Member.CurrentSubscription.BeginDate.Date <= Now.Date)
                                        {
                                            // PayMethod openresult=false result to a failure to reserve
                                            if (Member.CurrentSubscription.PayMethod == null || Member.CurrentSubscription.PayMethod.CheckRemainder)
                                            {
                                                rm.Message = Member.Translate("msgRemainderNoReservationOn", lUsed, "", "");
                                                rm.ReturnCode = ReturnCodes.OpenRemainderCannotMakeReservation;
                                                rm.SubReturnCode = 0;
                                                return rm;
                                            }
                                        }
                                    }
                                }
                                // Cost items the subscription requires must themselves be held on
                                // the item's date.
                                ReturnModel lMandatoryCostReturn = CheckMandatoryCost(lSubscriptionId, lCalendarItem.StartTime);
                                if (lMandatoryCostReturn.ReturnCode > 0)
                                {
                                    return lMandatoryCostReturn;
                                }

                                // Sub code 1 marks a booking made on a regular subscription; a
                                // check-only call stops here with that message.
                                rm.SubReturnCode = 1;
                                if (aCheckOnly)
                                {
                                    rm.Message = Member.Translate("msgSubUsedToBook",  lUsed, "", "");
                                    rm.ReturnCode = ReturnCodes.Success;
                                    return rm;
                                }
                            }

                            // When access stands and no turncard row was used, the reservation is
                            // linked to the member's subscription if there is one.
                            if (lPaySequence == null & lAccess)
                            {
                                if (_member.Subscription != null)
                                {
                                    lPaySequence = _member.Subscription.Id;
                                }
                            }
                        }
                    }


                    // Special check for bookingwizard, where only credits are deducted; when set as Paytype; reservation is done for credless; inform member 
                    if (aCheckOnly && (rm.SubReturnCode == 4))
                    {
                        return rm;
                    }

                    // Runs only when rm already reports success and no payment text was set, to
                    // fill in the text and sub code. Credit (4) and free or manual (6) results
                    // keep what they have.
                    if (rm.ReturnCode == ReturnCodes.Success && mVisitsUsedText == string.Empty)
                    {
                        if (rm.SubReturnCode != 4 && rm.SubReturnCode != 6) // visit already substracted; because user does not have a subscription
                        {
                            if (lCalendarItem.HasProgram)
                            {
                                // A priced pay-per-use item, or a wizard booking with the
                                // pay-per-use override, becomes sub code 5 with a confirmation
                                // text. A second player is told the booker pays. A custom price
                                // description is added in brackets after the amount.
                                if (lCalendarItem.Program.PayPerUse || (aWizardAsMember && aOverruleAndUsePPU))
                                {
                                    if (lCalendarItem.HasCost)
                                    {
                                        if (aIs2ndPlayer)
                                        {
                                            mVisitsUsedText = Member.Translate("msgpaidbybooker");
                                        }
                                        else
                                        {
                                            string lCostDetails = lCalendarItem.CostWithReductionDescription(_member);
                                            if (lCostDetails != string.Empty)
                                            {
                                                // For calendaritems with a custom price by status
                                                if (lCalendarItem.Activity.UseSubscription)
                                                {
                                                    mVisitsUsedText = Member.Translate("msgNoSubFoundUsePPU", ConnectedUser.RoundMoneyCurrency(lAmount) + " [" + lCostDetails + "]", "", "");
                                                }
                                                else
                                                {
                                                    mVisitsUsedText = Member.Translate("msgUsePPUConfirm", ConnectedUser.RoundMoneyCurrency(lAmount) + " [" + lCostDetails + "]", "", "");
                                                }
                                            }
                                            else
                                            {
                                                if (lCalendarItem.Activity.UseSubscription)
                                                {
                                                    mVisitsUsedText = Member.Translate("msgNoSubFoundUsePPU", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");
                                                }
                                                else
                                                {
                                                    mVisitsUsedText = Member.Translate("msgUsePPUConfirm", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");
                                                }
                                            }
                                        }

                                        rm.SubReturnCode = 5;
                                        // Jumps past the free-item branches to the shared exit
                                        // point; every other path reaches that point by falling
                                        // through.
                                        goto SkipReservation;
                                    }
                                }
                            }

                            // No subscription at all --> Free item 
                            if (isPpu)
                            {
                                // With no subscription used at all: a free pay-per-use item
                                // becomes 5. With no calendar-group subs or options, a program
                                // without subs or options becomes 7, a manual booking becomes 6,
                                // and anything else becomes 1 with no text.
                                rm.SubReturnCode = 5;
                                mVisitsUsedText = Member.Translate("msgFreeActivity");
                            }
                            else if (!lCalendarItem.CalendarGroup.HasCalendarGroupSubs && !lCalendarItem.CalendarGroup.HasCalendarGroupOptions)
                            {
                                if (lCalendarItem.HasProgram && !(lCalendarItem.Program.HasActivitySubs || lCalendarItem.Program.HasActivityOptions))
                                {
                                    mVisitsUsedText = Member.Translate("msgNoSubNeededforbooking");
                                    rm.SubReturnCode = 7;
                                }
                                else if (aType == LogType.Manual)
                                {
                                    mVisitsUsedText = Member.Translate("lbladdedmanually", aCreatedBy, "", "");
                                    rm.SubReturnCode = 6;
                                }
                                else
                                {
                                    mVisitsUsedText = string.Empty;
                                    rm.SubReturnCode = 1;
                                }
                            }
                        }

                    }
                }

                SkipReservation:
                if (aCheckOnly)
                {
                    // Check-only calls that passed every check return plain success with the text
                    // built so far; nothing is inserted.
                    return new ReturnModel(mVisitsUsedText, ReturnCodes.Success);
                }


                try
                {
                    // Multi-select online-payment groups insert a row with charged amount 0 and
                    // the computed total in amountCalculated, marked as pay per use.
                    if (lCalendarItem.HasCost && lCalendarItem.CalendarGroup.ReservationMode == ReservationMode.MultiSelectModeWithOnlinePayment)
                    {
                        // Multilselectmode
                        rm.SubReturnCode = 5; //ppu
                        rm.Message = mVisitsUsedText;
                        dlMember.InsertReservation(Now, _member.MemberId, lFullName, aQuantity, aCalId, (int)aType, aPresent, amount: 0, stopWaitingList: null, opened_on: null, visits_used: lMoveVisitsUsed, pay_sequence: lPaySequence, order_id: aOrderId, created_by: aCreatedBy, message: rm.Message, popup_description: aPopupAnswer, popup_id:aPopupId, amountCalculated:lAmount,note: aNote, setPriceId : aSetPriceId, bookingGroupId: aBookingGroupId);
                    }
                    else if (lCalendarItem.HasCost && lCalendarItem.HasProgram && lCalendarItem.Program.DeductCredit && rm.SubReturnCode != 2 && rm.SubReturnCode != 1 && rm.SubReturnCode != 3 && rm.SubReturnCode != 6)
                    {
                        // Pay per use or manual add
                        if (aType != LogType.Registration && reservationLogType != LogType.ReservationWizard && !aDontUseClubBalance && !aOverruleAndUsePPU)
                        {
                            // Club-balance charge, used when the item is priced, deducts credit,
                            // and was not paid by subscription, turncard, credits or a manual
                            // entry. Credit is checked again because the earlier check could be
                            // bypassed. The order matters: the row is inserted first, its id is
                            // looked up, credit is subtracted against that id, and the returned
                            // fee goes onto the point-of-sale line of a bill that is opened and
                            // closed around it.
                            if (_member.Credit < lAmount)
                            {
                                // Not enough club balance 
                                return new ReturnModel(Member.Translate("msgNoCredit"), ReturnCodes.NotEnoughCreditForReservations);
                            }

                            rm.SubReturnCode = 4;
                            rm.Message = Member.Translate("msgReservationWithCreditAmount", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");


                            dlMember.InsertReservation(Now, _member.MemberId, lFullName, aQuantity, aCalId, (int)aType, aPresent, lAmount, null, null, lMoveVisitsUsed, lPaySequence, aOrderId, aCreatedBy, rm.Message, popup_description:aPopupAnswer, popup_id: aPopupId, amountCalculated: lAmount, note: aNote, setPriceId : aSetPriceId, bookingGroupId: aBookingGroupId);
                            rm.IdCreated = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberReservations.SelectLastReservationId(cn, _member.MemberId)).Value;
                            
                            int lFee = _member.SubstractCredit(lAmount, lCalendarItem.CreditNote, aCreatedBy, 0, _member.OwnerId, rm.IdCreated);

                            // Create bill
                            Bill lBill = ConnectedUser.BillFactory.OpenBill(_member.MemberId, 1, lCalendarItem.CalendarGroup.OwnerId, aCreatedBy);
                            ConnectedUser.PaymentFactory.PayPosItem(_member.MemberId, lCalendarItem.Description, aQuantity, lAmount, lCalendarItem.Program.RevenueId, lCalendarItem.Program.Vat, lCalendarItem.CalendarGroup.OwnerId, ConnectedUser.CreditPurchasePayId, aCreatedBy, 1, lCalendarItem.Id, aOrderId, null, null,true, lFee, null, lCalendarItem.CreditNote, lBill?.Id??0); //true=updatedynamicstatus
                            ConnectedUser.BillFactory.CloseBill(lBill, aCreatedBy);
                        }
                        else
                        {
                            // Registrations, wizard bookings, bookings with club balance off and
                            // the pay-per-use override all insert an unpaid row (sub code 5) with
                            // charged amount 0; no credit is taken.
                            rm.SubReturnCode = 5;
                            if (aIs2ndPlayer)
                            {
                                dlMember.InsertReservation(Now, _member.MemberId, lFullName, aQuantity, aCalId, (int)aType, aPresent, 0, null, null, lMoveVisitsUsed, lPaySequence, aOrderId, aCreatedBy, Member.Translate("msgpaidbybooker"), aPopupAnswer, aPopupId, 0, note: aNote, setPriceId: aSetPriceId, bookingGroupId: aBookingGroupId);
                            }
                            else
                            {
                                decimal? lAmountCalculated = lAmount;
                                if (aOverruledAmount.HasValue)
                                {
                                    // An overruled amount is recorded even for a non-first series
                                    // item, whose lAmount was zeroed above.
                                    lAmountCalculated = aOverruledAmount.Value;
                                }
                                dlMember.InsertReservation(Now, _member.MemberId, lFullName, aQuantity, aCalId, (int)aType, aPresent, 0, null, null, lMoveVisitsUsed, lPaySequence, aOrderId, aCreatedBy, Member.Translate("CHKNOTPAYED"), aPopupAnswer, aPopupId, lAmountCalculated, note: aNote, setPriceId: aSetPriceId, bookingGroupId: aBookingGroupId);
                            }
                        }
                    }
                    else
                    {
                        
                        // Manual or free activity

                        decimal? lAmountCalculated = lAmount;
                        // The computed amount is kept only for subscription, turncard, credit and
                        // manual results; for example, free pay per use (5) stores 0.
                        if (rm.SubReturnCode != 2 && rm.SubReturnCode != 1 && rm.SubReturnCode != 3 && rm.SubReturnCode != 6)
                        {
                            lAmountCalculated = 0;
                        }
                        decimal lAmountCharged = 0;
                        
                        // Via bookingwizard, only wizard deducts credit, thus amount must be zero; but must be shown
                        if (aOverruledAmount.HasValue & aSubstractOverruledAmountViaCB)
                        {
                            // Wizard bookings on a membership that are also paid from club credit
                            // record the overruled amount as charged and append the paid amount to
                            // the text, adding a period first if the text has none.
                            lAmountCalculated = aOverruledAmount.Value; 
                            lAmountCharged = lAmountCalculated.Value;
                            if (!mVisitsUsedText.EndsWith("."))
                            {
                                mVisitsUsedText += ".";
                            }
                            mVisitsUsedText += " " + Member.Translate("lblPaidWithCreditAmount", ConnectedUser.RoundMoneyCurrency(lAmountCharged));
                        }
                        dlMember.InsertReservation(Now, _member.MemberId, lFullName, aQuantity, aCalId, (int)aType, aPresent, lAmountCharged, null, null, lMoveVisitsUsed, lPaySequence, aOrderId, aCreatedBy,  mVisitsUsedText, aPopupAnswer, aPopupId, lAmountCalculated, note: aNote, setPriceId : aSetPriceId, bookingGroupId: aBookingGroupId);

                        // The new id is read as the member's last reservation; the credit
                        // subtraction below needs it.
                        rm.IdCreated = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberReservations.SelectLastReservationId(cn, _member.MemberId)).Value;
                        
                        // Credit is subtracted only in that wizard case, with the same bill
                        // sequence as the club-balance branch.
                        if (aOverruledAmount.HasValue & aSubstractOverruledAmountViaCB)
                        {
                            // Bookingwizard Bought via bookingwizard, via membership but additionally payed via clubcreditbalance
                            int lFee = _member.SubstractCredit(aOverruledAmount.Value, lCalendarItem.CreditNote, aCreatedBy, 0, _member.OwnerId, rm.IdCreated);

                            // Create bill
                            Bill lBill = ConnectedUser.BillFactory.OpenBill(_member.MemberId, 1, lCalendarItem.CalendarGroup.OwnerId, aCreatedBy);
                            ConnectedUser.PaymentFactory.PayPosItem(_member.MemberId, lCalendarItem.Description, aQuantity, aOverruledAmount.Value, lCalendarItem.Program.RevenueId, lCalendarItem.Program.Vat, lCalendarItem.CalendarGroup.OwnerId, ConnectedUser.CreditPurchasePayId, aCreatedBy, 1, lCalendarItem.Id, aOrderId, null,null, true, lFee, null, lCalendarItem.CreditNote, lBill?.Id??0); //true=updatedynamicstatus
                            ConnectedUser.BillFactory.CloseBill(lBill, aCreatedBy);
                        }
                    }

                    // With waitlist_delete_after_reservation set to "1" the member's waiting-list
                    // places for the item are removed. The group-based removal after the insert
                    // can run as well.
                    if (_member.GetParameterValue("waitlist_delete_after_reservation", -1) == "1")
                    {
                        new ReservationDeletion(ConnectedUser).DeleteWaitListPlaces(lCalendarItem.Id, _member.MemberId, aCreatedBy, ReservationDeleteSource.Automatic, true);
                    }
                }
                catch (Exception Ex)
                {
                    // SQL business refusals (error 50000) are not logged; see
                    // LogReservationException.
                    LogReservationException(Ex, string.Format("Add member {0} cal {1} type {2} qty {3} by {4}", _member.MemberId, aCalId, aType, aQuantity, aCreatedBy));
                    rm.Message = Ex.Message;
                    // Visits taken for this attempt are given back through the stored pay
                    // sequence. They are reported as credits when the sub code is 3, and as visits
                    // otherwise.
                    RefundVisitsAfterFailedInsert(lCalendarItem, lMoveVisitsUsed, lPaySequence, rm.SubReturnCode == 3, rm);

                    // Return custom error
                    rm.ReturnCode = ReturnCodes.CustomCheckError;
                    rm.SubReturnCode = 0;
                    rm.Exception = Ex;
                    return rm;
                }

                // The gate is released right after the insert so the follow-up work runs outside
                // it. The using block calls Dispose on it again on exit.
                Gate?.Dispose();

                // Update last modified of calitem to signal other connection that updates
                lCalendarItem.UpdateLastModified();

                // Branches that did not fetch the new id leave 0, so it is looked up here as the
                // member's last reservation.
                if (rm.IdCreated == 0)
                {
                    rm.IdCreated = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberReservations.SelectLastReservationId(cn, Member.MemberId)).Value;
                }

                // Update item to reflect count of reservationset
                lCalendarItem.Update("");

                // Outside try to be sure to report back the reservation (without causing exceptions)
                Reservation inserted = RefreshItem(rm.IdCreated);
                // RefreshItem reloads the new row into _data and rebuilds Items. The returned
                // object is used for the stamps, emails and result below.
                rm.BusinessObjectCreated = inserted;

                new Spots.SpotEngine(ConnectedUser)
                    .AfterReservationCreated(lCalendarItem, inserted, aType == LogType.Manual, aCreatedBy);

                new Levels.LevelStore(ConnectedUser).StampReservation(rm.IdCreated, lCalendarItem);
                new ClassLanguages.ClassLanguageStore(ConnectedUser).StampReservation(rm.IdCreated, lCalendarItem);

                // Inform member
                if (String.IsNullOrEmpty(rm.Message))
                {
                    // Prevent overrule of specific messages
                    rm.Message = !String.IsNullOrEmpty(mVisitsUsedText) ? mVisitsUsedText : Member.Translate("msgResAdded",  aQuantity,  lCalendarItem.Description, "");
                }

                // Unless hide_namaste is "1", text is appended when the item or group description
                // contains "YOGA" in any letter case, since ToUpper is used.
                if (GetParameterValue("hide_namaste", 0) != "1")
                {
                    if (lCalendarItem.Description.ToUpper().Contains("YOGA") || lCalendarItem.CalendarGroup.Description.ToUpper().Contains("YOGA"))
                    {
                        rm.Message += " Namaste ♥";
                    }
                }
                // Delete from waiting list
                if (lCalendarItem.CalendarGroup.WaitingListMember & !lCalendarItem.CalendarGroup.AutoShiftWaitingList)
                {
                    //  If autoshift waitinglist is on, then waiting list is already on top
                    new ReservationDeletion(ConnectedUser).DeleteWaitListPlaces(lCalendarItem.Id, _member.MemberId, aCreatedBy, ReservationDeleteSource.Automatic, true);
                }

                // Member email follows aSendEmail. The employee email and the automation event are
                // skipped for series siblings, so a series sends them once.
                if (aSendEmail)
                {
                    inserted.SendMemberEmail();
                }
                if (!aSeriesSibling)
                {
                    inserted.SendEmployeeEmail();
                }


                if (Member.RetentionStatusId != RetentionStatusType.LowRisk)
                {
                    // Every successful booking moves the member to low retention risk.
                    Member.UpdateRetentionStatus(RetentionStatusType.LowRisk);
                }

                if (!aSeriesSibling)
                {
                    AutomationReservationEvents.Booked(ConnectedUser, rm.IdCreated);
                }

                rm.ReturnCode = ReturnCodes.Success;
                return rm;
            }
        }

        /// <summary>
        /// Checks every open sibling of a series before booking; it books nothing. Cancelled
        /// siblings and siblings the member already booked are skipped. The first full sibling is
        /// returned with a message showing its date.
        /// </summary>
        public ReturnModel CheckSeriesSiblingsCapacity(CalendarItem aBookedItem, int aQuantity)
        {
            var Result = new ReturnModel { ReturnCode = ReturnCodes.Success };
            if (aBookedItem == null || aBookedItem.SeriesId == null)
            {
                return Result;
            }

            foreach (var Sibling in aBookedItem.GetSeriesSiblings())
            {
                if (Sibling.Cancelled || HasReservationOn(Sibling))
                {
                    continue;
                }

                ReturnModel SiblingCheck = Sibling.CheckMaxQuantityAndRoomCapacity(_member, aQuantity);
                if (SiblingCheck.ReturnCode != ReturnCodes.Success)
                {
                    SiblingCheck.Message = Member.Translate("msgSeriesSiblingFullyBooked", Sibling.StartTime.ToString("dd/MM/yyyy"), "", "");
                    return SiblingCheck;
                }
            }

            return Result;
        }

        /// <summary>
        /// Books the remaining siblings of a series through Add with overruled amount 0, the
        /// same-time check skipped and the series-sibling flag set, so no sibling is charged again.
        /// It stops at the first refusal; siblings booked before it stay booked and are listed in
        /// aCreated when given.
        /// </summary>
        public ReturnModel EnrollSeriesSiblings(CalendarItem aBookedItem, int aQuantity, LogType aType, string aCreatedBy, string aPopupAnswer = "", int? aPopupId = null, int? aOrderId = null, string aNote = "", List<Reservation> aCreated = null,bool aSendSiblingEmails = true)
        {
            var Result = new ReturnModel { ReturnCode = ReturnCodes.Success };
            if (aBookedItem == null || aBookedItem.SeriesId == null)
            {
                return Result;
            }

            foreach (var Sibling in aBookedItem.GetSeriesSiblings())
            {
                if (Sibling.Cancelled || HasReservationOn(Sibling))
                {
                    continue;
                }

                ReturnModel SiblingResult = Add(Sibling.Id, aQuantity, aType, aCreatedBy, false, Sibling, false, "", aOrderId, false, false, aPopupAnswer, aPopupId, false, false, aSendSiblingEmails, false, aNote, false, 0, false, null, null, true, false, false, true);
                if (SiblingResult.ReturnCode != ReturnCodes.Success)
                {
                    return SiblingResult;
                }
                if (aCreated != null && SiblingResult.BusinessObjectCreated is Reservation Created)
                {
                    aCreated.Add(Created);
                }
            }

            return Result;
        }

        private bool HasReservationOn(CalendarItem aCalendarItem)
        {
            // True when this member holds a non-cancelled reservation on the item, read from the
            // item's own reservation list.
            return aCalendarItem.Reservations.ListOrderById.Any(x => x.MemberId == _member.MemberId && !x.Cancelled);
        }

        private void RefundVisitsAfterFailedInsert(CalendarItem aCalendarItem, int aVisitsUsed, int? aPaySequence, bool aCreditsUsed, ReturnModel aReturn)
        {
            // Nothing is refunded when no visits were used, no subscription sequence is known or
            // no item is given.
            if (aVisitsUsed <= 0 || aPaySequence == null || aCalendarItem == null)
            {
                return;
            }

            try
            {
                var Subscription = new MemberSubscription(ConnectedUser, aPaySequence.Value, _member);
                // The visits go back onto the subscription and onto the member's VisitsLeft, so
                // both counters move together.
                Subscription.UpdateMaxVisitsLeft((Subscription.MaxVisitsLeft + aVisitsUsed).Value);
                _member.VisitsLeft += aVisitsUsed;

                using (var Adapter = TableAdapters.MemberPayhistoryTableAdapter)
                {
                    // The pay-history line names the cancelled item with its date and logs
                    // MaxVisitsLeft minus the refund next to MaxVisitsLeft itself, under a credits
                    // or visits label.
                    Adapter.InsertLog(_member.MemberId, Translate("BTNCANCEL") + " " + aCalendarItem.StartTime.ToString("dd/MM/yyyy H:mm") + " " + aCalendarItem.Description, Subscription.Id, aCreditsUsed ? Translate("lblcredits") : Translate("lblvisitsleft"), ((Subscription.MaxVisitsLeft ?? 0) - aVisitsUsed).ToString(), Subscription.MaxVisitsLeft.ToString(), Subscription.OwnerId, Now);
                }

                if (aCreditsUsed)
                {
                    aReturn.Message += " " + Member.Translate("msgcreditsReturned", aCalendarItem.Description, aVisitsUsed.ToString());
                }
                else
                {
                    aReturn.Message += " " + Member.Translate("msgVisitsReturned", aCalendarItem.Description, aVisitsUsed.ToString());
                }
            }
            catch (Exception Ex)
            {
                // A failed refund is only logged, so the caller still returns its original failure
                // result.
                LogReservationException(Ex, string.Format("Refund {0} visit(s) on pay_sequence {1} for member {2} after failed insert", aVisitsUsed, aPaySequence, _member.MemberId));
            }
        }

        private void LogReservationException(Exception ex, string aContext, [System.Runtime.CompilerServices.CallerMemberName] string aCaller = "")
        {
            // Business-rule refusals (SQL 50000) are expected, not faults; keep them out of the error log.
            if (ex is SqlException Sql && Sql.Number == 50000)
            {
                // SQL error number 50000 is treated as an expected business refusal and not
                // written to the error log.
                return;
            }

            try
            {
                // The caller's name is added to the source, for example
                // "MemberReservations.AddInternal". A failure while logging is swallowed so it
                // cannot hide the original error.
                InsertLoggingError(ex, true, "MemberReservations." + aCaller, aContext);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Planner booking by an employee, without the member-side access checks. The reservation
        /// type chooses the payment: free entry, unpaid, club balance or a given subscription. Rows
        /// are always inserted with log type Manual and the employee's name.
        /// </summary>
        public ReturnModel AddAsEmployee(ReservationByEmployeeType reservationByEmployeeType, CalendarItem lCalendarItem, int aQuantity, Employee employee, bool aPresent = false, string aFullName = "", string aPopupAnswer = "", int? aPopupId = null, bool aSendEmail = true, MemberSubscription memberSubscription = null, string aNote="" , ActivityPrice activityPrice = null, bool aIgnoreCapacity = false)
        {
            ReturnModel returnModel = new ReturnModel();
            returnModel.SubReturnCode = 0;

            // Check authorisation
            if (!employee.AllowPlannerAddFree && reservationByEmployeeType == ReservationByEmployeeType.ManualFreeEntry)
            {
                // Permissions are checked before anything else; each of these two types needs its
                // own planner right.
                returnModel.Message = employee.Translate("msgEmployeeNoAccess");
                returnModel.ReturnCode = ReturnCodes.NoAccessEmployee;
                return returnModel;
            }

            if (!employee.AllowPlannerAddUnpaid && reservationByEmployeeType == ReservationByEmployeeType.AddAsUnpaid)
            {
                returnModel.Message = employee.Translate("msgEmployeeNoAccess");
                returnModel.ReturnCode = ReturnCodes.NoAccessEmployee;
                return returnModel;
            }

            // Clears the previous call's text, because this method builds its own.
            mVisitsUsedText = string.Empty;
            int? lSubscriptionSequence = null;
            aPopupAnswer = ResolvePopupAnswer(lCalendarItem, aPopupAnswer, aPopupId);
            String lFullName;
            if (aFullName.Length > 0)
            {
                lFullName = aFullName;
            }
            else
            {
                lFullName = _member.FullName;
            }

            // Check member blocked
            if (_member.Blocked && Member.GetParameterValue("planner_allow_blocked", -1) != "1")
            {
                returnModel.Message = string.IsNullOrWhiteSpace(_member.BlockMessage) ? Member.Translate("msgBlockedMessage") : _member.BlockMessage;
                returnModel.ReturnCode = ReturnCodes.MemberBlocked;
                return returnModel;
            }

            // Ignoring capacity still needs a published capacity. Setting
            // planner_allow_emp_max_capacity to "1" skips both the zero-capacity test and the
            // capacity check.
            if (aIgnoreCapacity)
            {
                // Still require a published capacity even when the room-capacity check is skipped
                if (lCalendarItem.MaxReservations == 0)
                {
                    returnModel.Message = Member.Translate("msgCalItemNoCapacity");
                    returnModel.ReturnCode = ReturnCodes.MaxPlacesReached;
                    return returnModel;
                }
            }
            else if (GetParameterValue("planner_allow_emp_max_capacity", 0) != "1")
            {
                // Check calendar Max quantity
                if (lCalendarItem.MaxReservations == 0)
                {
                    returnModel.Message = Member.Translate("msgCalItemNoCapacity");
                    returnModel.ReturnCode = ReturnCodes.MaxPlacesReached;
                    return returnModel;
                }

                ReturnModel lReturn = lCalendarItem.CheckMaxQuantityAndRoomCapacity(Member, aQuantity);
                if (lReturn.ReturnCode > 0)
                {
                    return lReturn;
                }
            }

            // Check suspensions
            if (_member.IsSuspendedAtDate(lCalendarItem.StartTime) && reservationByEmployeeType == ReservationByEmployeeType.UseGivenSubscription)
            {
                // Suspension refuses only bookings on a given subscription; the other types ignore
                // it.
                returnModel.Message = Member.Translate("msgSuspendedAt", lCalendarItem.StartTime.Date, "", "");
                returnModel.ReturnCode = ReturnCodes.StopPeriodeNotPossibleReservation;
                return returnModel;
            }

            if (lCalendarItem.Cancelled)
            {
                returnModel.Message = Member.Translate("LBLCANCELLED");
                returnModel.ReturnCode = ReturnCodes.CannotBookCalItemCancelled;
                return returnModel;
            }

            bool lPresent = aPresent;
            // Deduct credit
            decimal lAmount = lCalendarItem.CostWithReduction(_member) * aQuantity;
            if (activityPrice != null)
            {
                // A chosen price replaces the item cost per person, with the status reduction
                // applied when there is a program. For example, 10 × 3 people = 30.
                lAmount = (lCalendarItem.HasProgram ? lCalendarItem.Program.ApplyStatusReduction(activityPrice.Cost, _member) : activityPrice.Cost) * aQuantity;
            }

            using (var dlMember = new DLMemberTableAdapters.STMEMBERSETTableAdapter(ConnectedUser.ConnectionString))
            using (var dlMemberWaitlist = new DLMemberTableAdapters.STMEMBERSETWAITTableAdapter(ConnectedUser.ConnectionString))
            {

                if (Member.GetParameterValue("checkin_set_auto_present", -1) != "0")
                {
                    int lCheckInMinutes = 0;
                    double lCIMins = 0;
                    if (IsNum(GetParameterValue("checkin_reservation_minutes", 0), ref lCIMins))
                    {
                        lCheckInMinutes = GetParameterValueNumeric("checkin_reservation_minutes", 0);
                    }

                    if (_member.CountVisits > 0)
                    {
                        if (_member.LastVisit.AddMinutes(lCheckInMinutes) >= lCalendarItem.StartTime)
                        {
                            lPresent = true;
                        }
                    }
                }

                int lVisitsUsed = 0;

                // A free entry records sub code 6 and zero amount.
                if (reservationByEmployeeType == ReservationByEmployeeType.ManualFreeEntry)
                {
                    // Manual entry via employee planner
                    returnModel.SubReturnCode = 6; // Manual add
                    mVisitsUsedText = Member.Translate("msgFreeActivity");
                    lAmount = 0;
                }
                else if (reservationByEmployeeType == ReservationByEmployeeType.AddAsUnpaid)
                {
                    // Added as unpaid; not deducting visits

                    mVisitsUsedText = Member.Translate("lbladdedmanually", employee.FullName, "", "");
                }
                else if (reservationByEmployeeType == ReservationByEmployeeType.UseClubBalance)
                {
                    // Pay per use
                    if (!lCalendarItem.HasProgram)
                    {
                        returnModel.SubReturnCode = 0;
                        returnModel.Message = Member.Translate("msgNotavailable", Member.Translate("lbluseclubbalance"), "", "");
                        returnModel.ReturnCode = ReturnCodes.Error;
                        return returnModel;
                    }
                    else
                    {
                        // Club balance needs a program; credit is refreshed and must cover the
                        // total before anything is inserted.
                        _member.RefreshCredit();
                        if (_member.Credit < lAmount)
                        {
                            returnModel.SubReturnCode = 0;
                            // Not enough club balance
                            returnModel.Message = Member.Translate("msgNoCredit");
                            returnModel.ReturnCode = ReturnCodes.NotEnoughCreditForReservations;
                            return returnModel;
                        }
                    }
                }
                else if (reservationByEmployeeType == ReservationByEmployeeType.UseGivenSubscription)
                {
                    // Use given subscription; as the Planner is used employees can still add reservation on unpaid items

                    if (memberSubscription == null)
                    {
                        // A given-subscription booking without a subscription is refused with a
                        // fixed message.
                        returnModel.SubReturnCode = 0;
                        returnModel.Message = "Missing memberSubscription";
                        returnModel.ReturnCode = ReturnCodes.Error;
                        return returnModel;
                    }

                    if (memberSubscription != null)
                    {
                        lAmount = 0;

                        int lCreatedVisits = aQuantity;

                        // Check item credit visits
                        bool lHasCreditsUsed = false;
                        // Credits apply only when the program consumes credits and the given
                        // subscription is a credit turncard; 2 people × 3 credits would need 6.
                        if (lCalendarItem.HasProgram && lCalendarItem.Program.HasCreditsUsed && memberSubscription.SubscriptionType == SubType.VisitsLimited && memberSubscription.Subscription.TurncardType == TurnCardType.Credits)
                        {
                            lCreatedVisits = aQuantity * lCalendarItem.Program.CreditsUsed;
                            lHasCreditsUsed = true;
                        }

                        // Delayed path: it needs a turncard or credit card, a group that subtracts
                        // visits, and a present member.
                        if ((memberSubscription.Subscription.TurncardType == TurnCardType.Reservations || memberSubscription.Subscription.TurncardType == TurnCardType.Credits) && lCalendarItem.CalendarGroup.SubstractVisit && lPresent)
                        {
                            MemberSubscription lUsedSubscription = null;

                            if (lHasCreditsUsed)
                            {
                                // Credits may be drawn from several credit subscriptions; a
                                // shortfall refuses and deducts nothing.
                                var Result = SubstractCreditsAcrossSubs(memberSubscription, lCalendarItem, lCreatedVisits, true, lCalendarItem.Description);
                                if (!Result.Ok)
                                {
                                    returnModel.Message = Member.Translate(Result.Total == 0 ? "msgNoCreditsLeft" : "msgNotEnoughCreditForRes", lCreatedVisits, "", "");
                                    returnModel.ReturnCode = ReturnCodes.NotEnoughCreditsLeftForReservations;
                                    return returnModel;
                                }
                                lUsedSubscription = Result.Subscription;
                            }
                            else
                            {
                                // The turn check uses the member's VisitsLeft, not the given
                                // subscription's counter.
                                if (_member.VisitsLeft < lCreatedVisits)
                                {
                                    returnModel.Message = Member.Translate("msgNotEnoughTurnsForRes", "1", "", "");
                                    returnModel.ReturnCode = ReturnCodes.NotEnoughVisitsLeftForReservations;
                                    return returnModel;
                                }

                                // The subscription is recorded as used only when SubstractVisits
                                // reports success.
                                if (memberSubscription.SubstractVisits(lCreatedVisits, true, lCalendarItem.Description))
                                {
                                    lUsedSubscription = memberSubscription;
                                }
                            }
                            mVisitsUsedText = Member.Translate("msgvisitssubstracted", lCreatedVisits, "", "");
                            if (lUsedSubscription != null)
                            {
                                lSubscriptionSequence = lUsedSubscription.Id;

                                if (lHasCreditsUsed)
                                {
                                    mVisitsUsedText = Member.Translate("lblusedcredits", lCreatedVisits, lUsedSubscription.Subscription.CommercialDescription(Member.LanguageId), "");
                                }
                                else
                                {
                                    mVisitsUsedText = Member.Translate("lblusedturncard", lCreatedVisits, lUsedSubscription.Subscription.CommercialDescription(Member.LanguageId), "");
                                }
                            }

                            // Fits the text to the count, for example one visit versus several.
                            mVisitsUsedText = ClubUtilities.ResolvePlural(mVisitsUsedText, lCreatedVisits);

                            lVisitsUsed = lCreatedVisits;
                        }
                        else
                        {
                            // Immediate path on a turncard or credit card; the description starts
                            // with the item's date and time.
                            if ((memberSubscription.Subscription.TurncardType == TurnCardType.Reservations || memberSubscription.Subscription.TurncardType == TurnCardType.Credits) && lCalendarItem.CalendarGroup.SubstractVisitImmediate)
                            {
                                MemberSubscription lUsedSubscription = null;
                                string lDescription = lCalendarItem.StartTime.ToString("dd/MM/yyyy H:mm") + " " + lCalendarItem.Description;

                                if (lHasCreditsUsed)
                                {
                                    var Result = SubstractCreditsAcrossSubs(memberSubscription, lCalendarItem, lCreatedVisits, false, lDescription);
                                    if (!Result.Ok)
                                    {
                                        if (returnModel.SubReturnCode == 4)
                                        {
                                            return returnModel;
                                        }

                                        returnModel.Message = Member.Translate(Result.Total == 0 ? "msgNoCreditsLeft" : "msgNotEnoughCreditForRes", lCreatedVisits, "", "");
                                        returnModel.ReturnCode = ReturnCodes.NotEnoughCreditsLeftForReservations;
                                        returnModel.SubReturnCode = 0;
                                        return returnModel;
                                    }
                                    lUsedSubscription = Result.Subscription;
                                }
                                else
                                {
                                    // Here the given subscription's own counter is checked. A null
                                    // MaxVisitsLeft compares false, so an unlimited counter
                                    // passes.
                                    if (memberSubscription.MaxVisitsLeft < lCreatedVisits)
                                    {
                                        if (returnModel.SubReturnCode == 4)
                                        {
                                            return returnModel;
                                        }

                                        returnModel.Message = Member.Translate(memberSubscription.MaxVisitsLeft == 0 ? "msgNoVisitsLeftReservation" : "msgNotEnoughTurnsForRes", "1", "", "");
                                        returnModel.ReturnCode = ReturnCodes.NotEnoughVisitsLeftForReservations;
                                        returnModel.SubReturnCode = 0;
                                        return returnModel;
                                    }

                                    if (memberSubscription.SubstractVisits(lCreatedVisits, false, lDescription))
                                    {
                                        lUsedSubscription = memberSubscription;
                                    }
                                }

                                if (lUsedSubscription != null)
                                {
                                    lSubscriptionSequence = lUsedSubscription.Id;

                                    if (lHasCreditsUsed)
                                    {
                                        mVisitsUsedText = Member.Translate("lblusedcredits", lCreatedVisits, lUsedSubscription.Subscription.CommercialDescription(Member.LanguageId), "");
                                        returnModel.SubReturnCode = 3;
                                    }
                                    else
                                    {
                                        mVisitsUsedText = Member.Translate("lblusedturncard", lCreatedVisits, lUsedSubscription.Subscription.CommercialDescription(Member.LanguageId), "");
                                        returnModel.SubReturnCode = 2;
                                    }
                                }

                                mVisitsUsedText = ClubUtilities.ResolvePlural(mVisitsUsedText, lCreatedVisits);

                                lVisitsUsed = lCreatedVisits;
                            }
                            else if (memberSubscription.SubscriptionType == SubType.Subscription)
                            {
                                // A regular subscription takes no visits and records sub code 1.
                                mVisitsUsedText = Member.Translate("lblusedSubscription", memberSubscription.Subscription.CommercialDescription(Member.LanguageId), "", "");
                                returnModel.SubReturnCode = 1;
                            }
                            else
                            {
                                if (memberSubscription.Subscription.TurncardType == TurnCardType.None)
                                {
                                    // A subscription whose turncard type is None records 0 turns
                                    // used with sub code 1.
                                    mVisitsUsedText = Member.Translate("lblusedturncard", "0", memberSubscription.Subscription.CommercialDescription(Member.LanguageId), "");
                                    returnModel.SubReturnCode = 1;
                                }
                            }
                        }

                        // No subscription at all
                        if (lSubscriptionSequence == null)
                        {
                            if (memberSubscription != null)
                            {
                                // When no deduction recorded a subscription, the given one is
                                // linked, so the row always names a subscription in this branch.
                                lSubscriptionSequence = memberSubscription.Id;
                            }
                        }
                    }
                }

                // Insert reservation           
                try
                {
                    if (reservationByEmployeeType == ReservationByEmployeeType.UseClubBalance)
                    {
                        // Use club balance; as the Planner is used employees can still add reservation on unpaid items
                        returnModel.Message = Member.Translate("msgReservationWithCreditAmount", ConnectedUser.RoundMoneyCurrency(lAmount), "", "");

                        // Club-balance sequence: insert the row with the amount, look up its id,
                        // subtract credit against it, then bill the point-of-sale line with the
                        // returned fee.
                        dlMember.InsertReservation(Now, _member.MemberId, lFullName, aQuantity, lCalendarItem.Id, (int)LogType.Manual, lPresent, lAmount, null, null, lVisitsUsed, lSubscriptionSequence, null, employee.FullName, returnModel.Message, aPopupAnswer, aPopupId, lAmount, note: aNote, setPriceId : activityPrice != null ? activityPrice.Id : (int?)null);
                        returnModel.IdCreated = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberReservations.SelectLastReservationId(cn, _member.MemberId)).Value;

                        int lFee = _member.SubstractCredit(lAmount, lCalendarItem.CreditNote , employee.FullName, 1, _member.OwnerId, returnModel.IdCreated);

                        // Create bill
                        Bill lBill = ConnectedUser.BillFactory.OpenBill(_member.MemberId, 1, lCalendarItem.CalendarGroup.OwnerId, employee.FullName);
                        ConnectedUser.PaymentFactory.PayPosItem(_member.MemberId, lCalendarItem.Description, aQuantity, lAmount, lCalendarItem.Program.RevenueId, lCalendarItem.Program.Vat, lCalendarItem.CalendarGroup.OwnerId, ConnectedUser.CreditPurchasePayId, employee.FullName, 1, lCalendarItem.Id, null, null, null, true, lFee, null, lCalendarItem.CreditNote , lBill?.Id??0); //true=updatedynamicstatus
                        ConnectedUser.BillFactory.CloseBill(lBill, employee.FullName);
                    }
                    else
                    {
                        // Manual or free activity
                        dlMember.InsertReservation(Now, _member.MemberId, lFullName, aQuantity, lCalendarItem.Id, (int)LogType.Manual, lPresent, 0, null, null, lVisitsUsed, lSubscriptionSequence, null, employee.FullName, mVisitsUsedText, aPopupAnswer, aPopupId, lAmount, note: aNote, setPriceId : activityPrice != null ? activityPrice.Id : (int?)null);
                    }

                    if (_member.GetParameterValue("waitlist_delete_after_reservation", -1) == "1")
                    {
                        new ReservationDeletion(ConnectedUser).DeleteWaitListPlaces(lCalendarItem.Id, _member.MemberId, employee.FullName, ReservationDeleteSource.Automatic, true);
                    }
                }
                catch (Exception Ex)
                {
                    // Logged with the employee id; visits are refunded as in AddInternal before
                    // the failure is returned.
                    LogReservationException(Ex, string.Format("AddAsEmployee member {0} cal {1} type {2} qty {3} emp {4}", _member.MemberId, lCalendarItem.Id, reservationByEmployeeType, aQuantity, employee?.EmployeeId));
                    returnModel.Message = Ex.Message;
                    RefundVisitsAfterFailedInsert(lCalendarItem, lVisitsUsed, lSubscriptionSequence, returnModel.SubReturnCode == 3, returnModel);

                    // Return custom error
                    returnModel.ReturnCode = ReturnCodes.CustomCheckError;
                    returnModel.SubReturnCode = 0;
                    returnModel.Exception = Ex;
                    return returnModel;
                }
            
                // Update last modified of calitem to signal other connection that updates
                lCalendarItem.UpdateLastModified();

                // Outside try to be sure to report back the reservation (without causing exceptions
                returnModel.IdCreated = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberReservations.SelectLastReservationId(cn, _member.MemberId)).Value;
                lCalendarItem.Update(""); // Update item to reflect count of reservations
                // Unlike AddInternal, the id is always looked up after the insert, then the row is
                // reloaded into _data and Items.
                Reservation inserted = RefreshItem(returnModel.IdCreated);
                returnModel.BusinessObjectCreated = inserted;

                new Spots.SpotEngine(ConnectedUser)
                    .AfterReservationCreated(lCalendarItem, inserted, true, employee.FullName);

                new Levels.LevelStore(ConnectedUser).StampReservation(returnModel.IdCreated, lCalendarItem);
                new ClassLanguages.ClassLanguageStore(ConnectedUser).StampReservation(returnModel.IdCreated, lCalendarItem);

                // Inform member
                if (returnModel.Message == string.Empty)
                {
                    if (mVisitsUsedText.Length > 0)
                    {
                        returnModel.Message = mVisitsUsedText;
                    }
                    else
                    {
                        returnModel.Message = Member.Translate("msgResAdded",  aQuantity,  lCalendarItem.Description, "");
                    }
                }




                // Delete from waiting list
                if (lCalendarItem.CalendarGroup.WaitingListMember & !lCalendarItem.CalendarGroup.AutoShiftWaitingList)
                {
                    // If autoshift waitinglist is on, then waiting list is already on top
                    new ReservationDeletion(ConnectedUser).DeleteWaitListPlaces(lCalendarItem.Id, _member.MemberId, employee.FullName, ReservationDeleteSource.Automatic, true);
                }

                if (aSendEmail)
                {
                    inserted.SendMemberEmail();
                }
                // The employee email is always sent here; only the member email depends on
                // aSendEmail.
                inserted.SendEmployeeEmail();

                if (Member.RetentionStatusId != RetentionStatusType.LowRisk)
                {
                    Member.UpdateRetentionStatus(RetentionStatusType.LowRisk);
                }

                // The booked event is raised for every planner booking; this method has no
                // series-sibling flag.
                AutomationReservationEvents.Booked(ConnectedUser, returnModel.IdCreated);
                returnModel.ReturnCode = ReturnCodes.Success;
                return returnModel;
            }
        }




        /// <summary>
        /// Takes credits from the chosen subscription first, then from other credit turncards
        /// active on the item's date that still hold credits and give access. Those are ordered by
        /// soonest end, open-ended ones last, then by begin date. It returns whether the total
        /// sufficed, the last subscription drawn from, and the total available.
        /// </summary>
        private (bool Ok, MemberSubscription Subscription, int Total) SubstractCreditsAcrossSubs(MemberSubscription chosenSub, CalendarItem calendarItem, int creditsNeeded, bool updateEndDateWhenEmpty, string description)
        {
            DateTime lDate = calendarItem.StartTime.Date;

            var lSubscriptions = new List<MemberSubscription> { chosenSub };
            foreach (MemberSubscription s in _member.Subscriptions.Items.Where(s => s.Id != chosenSub.Id && s.SubscriptionType == SubType.VisitsLimited && s.Subscription.TurncardType == TurnCardType.Credits && s.BeginDate <= lDate && (!s.EndDate.HasValue || s.EndDate.Value >= lDate) && s.MaxVisitsLeft > 0 && calendarItem.HasAccessReservation(s))
                         .OrderBy(s => s.EndDate ?? DateTime.MaxValue).ThenBy(s => s.BeginDate))
            {
                lSubscriptions.Add(s);
            }

            // A null counter counts as 0 in the total. The chosen subscription is included
            // whatever its type or balance.
            int lTotal = lSubscriptions.Sum(s => s.MaxVisitsLeft ?? 0);
            // A shortfall returns before any deduction, so credits are never partly taken.
            if (lTotal < creditsNeeded)
            {
                return (false, null, lTotal);
            }

            int lStillNeeded = creditsNeeded;
            MemberSubscription lUsedSub = null;
            foreach (MemberSubscription lSub in lSubscriptions)
            {
                if (lStillNeeded == 0)
                {
                    break;
                }

                int lAvailable = lSub.MaxVisitsLeft ?? 0;
                if (lAvailable > 0)
                {
                    // Greedy split: with 2 left on the chosen subscription, 5 on the next, and 4
                    // needed, 2 come from the first and 2 from the next. The next one is returned
                    // as the used subscription.
                    int lFromThisSub = Math.Min(lAvailable, lStillNeeded);
                    lSub.SubstractVisits(lFromThisSub, updateEndDateWhenEmpty, description);
                    lStillNeeded -= lFromThisSub;
                    lUsedSub = lSub;
                }
            }

            return (true, lUsedSub, lTotal);
        }

        #region "Delete"

        // Delete
        public ReturnModel Delete(int aReservationNo, string aDeletedBy, ReservationDeleteSource aSource, bool aReturnVisits)
        {
            // The reservation object loads its row on its own and performs the deletion.
            var LDelete = new Reservation(ConnectedUser, aReservationNo, _member);
            var Result = LDelete.Delete(aDeletedBy, aSource, aReturnVisits);
            // Reloads from today afterwards, whatever date or range the instance was built with.
            Refresh();
            return Result;
        }
        #endregion

        // Check Mandatory cost items
        public ReturnModel CheckMandatoryCost(int subscriptionId, DateTime date)
        {
            // An untouched ReturnModel means no objection; callers treat only a ReturnCode above
            // zero as a refusal.
            ReturnModel returnModel = new ReturnModel();

            if (subscriptionId == 0)
            {
                return returnModel;
            }

            Subscription contract = ConnectedUser.Subscriptions.FindSubscriptionById(subscriptionId);
            if (contract == null)
            {
                return returnModel;
            }

            // Check prerequisites for booking an activity
            if (GetParameterValue("reservation_check_costs", 0) == "0")
            {
                // No check happens for subscription id 0, for an unknown subscription, or when
                // reservation_check_costs is "0".
                return returnModel;
            }

            if (contract.HasMandatoryCost1)
            {
                // Up to three required cost items are checked in order, and the first one the
                // member lacks on the date refuses. A cost item whose own subscription skips
                // access checks is ignored.
                if (!SkipsAccessCheck(contract.MandatoryCost1.Value))
                {
                    if (!Member.get_HasSubscription(date, contract.MandatoryCost1.Value, true))
                    {
                        string leads = ConnectedUser.Subscriptions.FindSubscriptionById(contract.MandatoryCost1.Value).Description;
                        returnModel.Message = Member.Translate("msgMissingMandatoryCost", leads, "", "");
                        returnModel.ReturnCode = ReturnCodes.CannotBookActivityLeads;
                        returnModel.SubReturnCode = 0;
                        return returnModel;
                    }
                }
            }

            if (contract.HasMandatoryCost2)
            {
                if (!SkipsAccessCheck(contract.MandatoryCost2.Value))
                {
                    if (!Member.get_HasSubscription(date, contract.MandatoryCost2.Value, true))
                    {
                        string leads = ConnectedUser.Subscriptions.FindSubscriptionById(contract.MandatoryCost2.Value).Description;
                        returnModel.Message = Member.Translate("msgMissingMandatoryCost", leads, "", "");
                        returnModel.ReturnCode = ReturnCodes.CannotBookActivityLeads;
                        returnModel.SubReturnCode = 0;
                        return returnModel;
                    }
                }
            }

            if (contract.HasMandatoryCost3)
            {
                if (!SkipsAccessCheck(contract.MandatoryCost3.Value))
                {
                    if (!Member.get_HasSubscription(date, contract.MandatoryCost3.Value, true))
                    {
                        string leads = ConnectedUser.Subscriptions.FindSubscriptionById(contract.MandatoryCost3.Value).Description;
                        returnModel.Message = Member.Translate("msgMissingMandatoryCost", leads, "", "");
                        returnModel.ReturnCode = ReturnCodes.CannotBookActivityLeads;
                        returnModel.SubReturnCode = 0;
                        return returnModel;
                    }
                }
            }

            return returnModel;
        }

        private bool SkipsAccessCheck(int aCostId)
        {
            // An unknown cost id gives false, so that item is still required.
            return ConnectedUser.Subscriptions.FindSubscriptionById(aCostId)?.SkipsAccessCheck ?? false;
        }

        public void UpdateQuantity(int aReservationNo, int aQuantity)
        {
            using (var Adapter = new DLMemberTableAdapters.STMEMBERSETTableAdapter(ConnectedUser.ConnectionString))
            {
                DLMember.STMEMBERSETRow memberSetRow = _data.FindByset_sequence_no(aReservationNo);
                // Only a cached row with an amount and a positive quantity that actually changes
                // is rescaled. For example, 30 for 3 people becomes 20 for 2, rounded with
                // RoundMoney.
                if (memberSetRow != null && !memberSetRow.IsamountNull() && memberSetRow.quantity > 0 && memberSetRow.quantity != aQuantity)
                {
                    decimal lAmount = ConnectedUser.RoundMoney((memberSetRow.amount / memberSetRow.quantity) * aQuantity);
                    Adapter.UpdateAmount(lAmount, aReservationNo);
                    memberSetRow.amount = lAmount;
                }

                // The new quantity is written to the database even if the row is not in _data; the
                // cached row is updated only when found.
                ConnectedUser.WithConnection((SqlConnection cn) => DLMemberReservations.UpdateQuantity(cn, aQuantity, aReservationNo));
                if (memberSetRow != null)
                {
                    memberSetRow.quantity = aQuantity;
                }
            }
        }
        #region "Refresh"
        public void Refresh(DateTime aDate = default)
        {
            if (aDate == default)
            {
                aDate = DateTime.Today;
            }

            using (var Adapter = new DLMemberTableAdapters.STMEMBERSETTableAdapter(ConnectedUser.ConnectionString))
            {
                // Loads the member's rows from the given date onward; the rows become the single
                // source for Items.
                _data = Adapter.GetDataMemberId(aDate, _member.MemberId);
                ResetList();
            }
        }

        // Refresh
        public void Refresh(DateTime aFromDate, DateTime aToDate)
        {
            using (var Adapter = new DLMemberTableAdapters.STMEMBERSETTableAdapter(ConnectedUser.ConnectionString))
            {
                _data = Adapter.GetDataByMemberIdBetween(aFromDate, aToDate, _member.MemberId);
                ResetList();
            }
        }

        // Reset itemslist
        private void ResetList()
        {
            // Rebuilds Items under the base lock, skipping rows marked as deleted, so readers
            // never see a half-built list.
            lock (Lock)
            {
                Items.Clear();
                foreach (DLMember.STMEMBERSETRow Row in _data.Rows)
                {
                    if ((Row.RowState != DataRowState.Deleted))
                    {
                        Items.Add(new Reservation(ConnectedUser, Row));
                    }
                }
            }
        }

        // Refresh item
        public Reservation RefreshItem(int id)
        {
            Reservation ReservationNew;
            // Locks the table itself, while ResetList takes the base Lock inside; the two locks
            // are separate.
            lock (_data)
            {
                if (_data.FindByset_sequence_no(id) != null)
                {
                    // Removes any cached copy first, so the row imported below does not duplicate
                    // it.
                    _data.FindByset_sequence_no(id).Delete();
                    _data.AcceptChanges();
                }

                using (var Adapter = new DLMemberTableAdapters.STMEMBERSETTableAdapter(ConnectedUser.ConnectionString))
                {
                    DLMember.STMEMBERSETDataTable Data = Adapter.GetDataById(id);
                    // Data[0] assumes the id exists; a missing id throws before _data is touched
                    // further.
                    ReservationNew = new Reservation(ConnectedUser, Data[0]);
                    _data.ImportRow(Data[0]);
                    _data.AcceptChanges();
                    ResetList();
                }
            }

            return ReservationNew;
        }
        #endregion
        public int CountReservationsToday
        {
            get
            {
                int lCount = 0;
                foreach (DLMember.STMEMBERSETRow lSetRow in _data.Rows)
                {
                    // Counts people, not rows, for rows that start today and have not yet ended.
                    // For example, two rows of quantity 2 and 1 give 3.
                    if (lSetRow.start_date.Date == DateTime.Today & lSetRow.stop_date > Now)
                    {
                        lCount = lCount + lSetRow.quantity;
                    }
                }

                return lCount;
            }
        }

        public int CountReservationsNowShouldPrint
        {
            get
            {
                // The check-in window comes from checkin_reservation_minutes through
                // Convert.ToInt32.
                int lCheckInMinutes = Convert.ToInt32(Member.GetParameterValue("checkin_reservation_minutes", -1));
                int lCount = 0;
                CalendarItem lCalendarItem;
                foreach (DLMember.STMEMBERSETRow lSetRow in _data.Rows)
                {
                    // Rows starting within the window from now and not yet ended qualify. At 9:40
                    // with 30 minutes, a 10:10 start counts and a 10:15 start does not.
                    if (lSetRow.start_date <= Now.AddMinutes(lCheckInMinutes) & lSetRow.stop_date > Now)
                    {
                        lCalendarItem = new CalendarItem(ConnectedUser, lSetRow.cal_id);
                        // Only groups that print tickets and rows whose ticket is not yet printed
                        // add their quantity.
                        if (lCalendarItem.CalendarGroup.PrintTicket && !lSetRow.ticket_printed)
                        {
                            lCount = lCount + lSetRow.quantity;
                        }
                    }
                }

                return lCount;
            }
        }

        public int CountToSubstractVisits(MemberSubscription aSubscription, int aMinutes)
        {
            int lCount = 0;
            foreach (DLMember.STMEMBERSETRow lSetRow in _data.Rows)
            {
                if ((lSetRow.RowState != DataRowState.Deleted))
                {
                    // Counts people on rows that are not cancelled and not yet present, start
                    // within aMinutes from now, have not ended, and are in a group that subtracts
                    // visits.
                    if (lSetRow.cancelled != true & lSetRow.present != true)
                    {
                        if (lSetRow.start_date <= Now.AddMinutes(aMinutes) & lSetRow.stop_date > Now)
                        {
                            CalendarGroup lCalGroup = ConnectedUser.CalendarGroups.FindById(lSetRow.cal_group_id);
                            if (lCalGroup != null && lCalGroup.SubstractVisit == true)
                            {
                                // Without a subscription every such row counts; with one, only
                                // items that subscription gives access to.
                                if (aSubscription == null)
                                {
                                    lCount = lCount + lSetRow.quantity;
                                }
                                else
                                {
                                    if (new CalendarItem(ConnectedUser, lSetRow.cal_id).HasAccessReservation(aSubscription))
                                    {
                                        lCount = lCount + lSetRow.quantity;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return lCount;
        }

        public ReturnModel AddWaitingList(int aCalId, LogType aType, string aPopupAnswer = "", int? aPopupId = null)
        {
            ReturnModel returnModel = new ReturnModel();
            bool lOverrule = false;

            // Insert member in waitinglist
            string lPrefunctionWaitList = Member.GetParameterValue("pre_function_waitlist", -1);
            // An optional custom SQL function can vet waiting-list requests. An empty setting
            // skips it.
            if (lPrefunctionWaitList.Length > 0)
            {
                try
                {
                    // The function name is placed into the SQL text, so it must consist only of
                    // letters, digits, underscores, dots and square brackets. The three inputs are
                    // bound as parameters.
                    if (!Regex.IsMatch(lPrefunctionWaitList, @"^[A-Za-z0-9_\.\[\]]+$"))
                    {
                        throw new ArgumentException("Invalid waitlist pre-function name");
                    }

                    using (var lCn = ConnectedUser.GetConnection())
                    using (var lCommand = new SqlCommand(string.Format("SELECT {0}(@CalId,@MemberId,@Type)", lPrefunctionWaitList), lCn))
                    {
                        lCommand.Parameters.AddWithValue("@CalId", aCalId);
                        lCommand.Parameters.AddWithValue("@MemberId", _member.MemberId);
                        lCommand.Parameters.AddWithValue("@Type", (int)aType);
                        var lCustomResult = Convert.ToString(lCommand.ExecuteScalar());

                        if (lCustomResult.Length > 0)
                        {
                            // "OVERRULE" bypasses the block, duplicate, age, suspension,
                            // subscription and already-booked checks below. Any other non-empty
                            // result is the refusal message.
                            if (lCustomResult == "OVERRULE")
                            {
                                lOverrule = true;
                            }
                            else
                            {
                                return new ReturnModel(lCustomResult, ReturnCodes.CustomCheckError);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any failure, the rejected name included, is only logged, and the request
                    // goes on as if no function were set.
                    InsertLoggingError(ex, true, "AddWaitingList", lPrefunctionWaitList);
                }
            }

            // Check member blocked
            if (!lOverrule && _member.IsReservationBlocked)
            {
                // The reservation block is reported with its own return code here, unlike
                // AddInternal.
                return new ReturnModel(Member.Translate("msgWarningReservationsBlocked", _member.ReservationsBlockedEndDate.Value, "", ""), ReturnCodes.ReservationsBlockedForMember);
            }

            if (!lOverrule && _member.Blocked)
            {
                return new ReturnModel(string.IsNullOrWhiteSpace(_member.BlockMessage) ? Member.Translate("msgBlockedMessage") : _member.BlockMessage, ReturnCodes.MemberBlocked);
            }

            // Check already added to waitinglist
            if (!lOverrule && IsAddedWaitingList(aCalId))
            {
                // One waiting-list place per member per item.
                return new ReturnModel(Member.Translate("msgAlreadyAddedWaitingList"), ReturnCodes.AllReadyAddedWaitingList);
            }


            CalendarItem lCalendarItem = new CalendarItem(ConnectedUser, aCalId);
            aPopupAnswer = ResolvePopupAnswer(lCalendarItem, aPopupAnswer, aPopupId);
            // Age, cancellation and end-time checks are skipped for manual requests and overrules.
            if (aType != LogType.Manual && !lOverrule) {
                ReturnModel lReturn = lCalendarItem.CheckAge(_member);
                if (lReturn.ReturnCode > 0)
                {
                    return lReturn;
                }

                if (lCalendarItem.Cancelled)
                {
                    return new ReturnModel(Member.Translate("LBLCANCELLED"), ReturnCodes.CannotBookCalItemCancelled);
                }

                // Items that already ended cannot take waiting-list places.
                if (lCalendarItem.StopTime < Now)
                {
                    return new ReturnModel(Member.Translate("msgCalItemEnded"), ReturnCodes.AllReadyEnded);
                }
            }


            using (var dlMember = new DLMemberTableAdapters.STMEMBERSETTableAdapter(ConnectedUser.ConnectionString))
            using (var dlMemberWaitlist = new DLMemberTableAdapters.STMEMBERSETWAITTableAdapter(ConnectedUser.ConnectionString))
            {
                int? lSuspensions;
                using (var lCn = ConnectedUser.GetConnection())
                {
                    // Suspension is read straight from the data layer for the item's date; a null
                    // or zero result means not suspended.
                    lSuspensions = (int?)DLMemberSuspensions.IsSuspendedAtDate(lCn, lCalendarItem.StartTime.Date, _member.MemberId);
                }
                if (!lOverrule && lSuspensions.HasValue && lSuspensions.Value > 0)
                {
                    returnModel.Message = Member.Translate("msgSuspendedAt", lCalendarItem.StartTime.Date, "", "");
                    returnModel.ReturnCode = ReturnCodes.StopPeriodeNotPossibleReservation;
                    return returnModel;
                }

                // A credit item is one whose activity deducts credit, has a cost, and whose cost
                // the member's credit covers for one person. It lets a member without a
                // subscription still join the list.
                bool lCreditCalItem = lCalendarItem.HasActivity && lCalendarItem.Activity.DeductCredit && lCalendarItem.HasCost && _member.Credit >= lCalendarItem.Cost;
                // Priced pay-per-use activities skip the subscription checks.
                bool lPayPerUse = lCalendarItem.HasActivity && lCalendarItem.Activity.PayPerUse && lCalendarItem.HasCost;
                // If waitlist_check_subscription = 0 then do not demand a subscription for adding a reservation to the waiting list.
                if (!lOverrule && GetParameterValue("waitlist_check_subscription", 0) != "0" && !lPayPerUse)
                {
                    // Unless waitlist_check_subscription is "0", the same subscription and access
                    // tests as a booking apply. Only the missing-subscription refusal can be
                    // excused by a credit item.
                    bool hasSubscriptionToday = _member.get_HasSubscription(lCalendarItem.StartTime.Date, 0, lCalendarItem.CalendarGroup.SubstractVisitImmediate);
                    if (!lCalendarItem.HasAccessReservation(_member) || !hasSubscriptionToday)
                    {
                        if (hasSubscriptionToday)
                        {
                            returnModel.Message = Member.Translate("msgNoAccessCalendar", lCalendarItem.StartTime.ToString("dd-MM"), "", "");
                            returnModel.ReturnCode = ReturnCodes.NoAccessViaCalendarGroupSub;
                            return returnModel;
                        }

                        if (!lCreditCalItem)
                        {
                            returnModel.Message = Member.Translate("msgnovalidsubfoundondate", lCalendarItem.StartTime.ToString("dd-MM"), "", "");
                            returnModel.ReturnCode = ReturnCodes.SubscriptionNotActive;
                            return returnModel;
                        }
                    }

                    // Check access via activitysub, options and payments
                    ReturnModel lReturn = lCalendarItem.CheckAccessViaActivitySubs(_member);
                    if (lReturn.ReturnCode > 0)
                    {
                        return lReturn;
                    }

                    // Item credit visits
                    int lCreatedVisits = 1;
                    bool lHasCreditsUsed = false;
                    // A waiting-list place counts as one person. Credit programs need their
                    // credits-used amount, and the member is filtered to this item's subscriptions
                    // first.
                    if (lCalendarItem.HasProgram && lCalendarItem.Program.HasCreditsUsed)
                    {
                        lCreatedVisits = lCalendarItem.Program.CreditsUsed;
                        lHasCreditsUsed = true;
                        _member.FilterByCalendarItem(lCalendarItem);
                    }

                    // Check if different kinds of subscriptions are used; if so, switch subscription
                    if (_member.VisitsLimited == TurnCardType.None && _member.HasDifferentKindsOfSubs)
                    {
                        // Automatically switch to the most suitable subscription
                        _member.CheckIn(true, 0, null, null, lCalendarItem, true, "");
                    }

                    // A credit card on an item that does not consume credits needs nothing.
                    if (_member.VisitsLimited == TurnCardType.Credits & lHasCreditsUsed == false)
                    {
                        lCreatedVisits = 0;
                    }

                    // Visits are checked here but not deducted. A credit item skips the refusal.
                    if (_member.VisitsLimited != TurnCardType.None && _member.VisitsLeft < lCreatedVisits)
                    {
                        if (!lCreditCalItem)
                        {
                            if (lHasCreditsUsed)
                            {
                                returnModel.Message = Member.Translate(_member.VisitsLeft == 0 ? "msgNoCreditsLeft" : "msgNotEnoughCreditForRes", lCreatedVisits, "", "");
                                returnModel.ReturnCode = ReturnCodes.NotEnoughCreditsLeftForReservations;
                            }
                            else
                            {
                                returnModel.Message = Member.Translate(_member.VisitsLeft == 0 ? "msgNoVisitsLeftReservation" : "msgNotEnoughTurnsForRes", "1", "", "");
                                returnModel.ReturnCode = ReturnCodes.NotEnoughVisitsLeftForReservations;
                            }

                            return returnModel;
                        }
                    }
                }

                // Check not already booked
                int lAlreadyAdded = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberReservations.CountReservationsByCalIdMemberId(cn, aCalId, _member.MemberId)).Value;
                // A member who already holds a reservation on the item cannot also be waitlisted,
                // unless overruled.
                if (!lOverrule && lAlreadyAdded > 0)
                {
                    returnModel.Message = Member.Translate("msgAlreadyBooked", lAlreadyAdded, "", "");
                    returnModel.ReturnCode = ReturnCodes.AllReadyBooked;
                    return returnModel;
                }

                // Always inserts a single place; the new place's sequence number is read back as
                // the member's last waiting-list entry.
                dlMemberWaitlist.InsertSet(Now, _member.MemberId, _member.FullName, 1, aCalId, (int)aType, aPopupAnswer, aPopupId);
                returnModel.IdCreated = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberWaitingList.SelectLastSequenceNo(cn, _member.MemberId)).Value;
                AutomationReservationEvents.Waitlisted(ConnectedUser, returnModel.IdCreated);

                using (var Adapter = TableAdapters.CalendarHistoryTableAdapter)
                {
                    // A calendar history entry records the waiting-list move under the member's
                    // name.
                    Adapter.Insert(aCalId, (aType).ToString(), Translate("lblWaitList"), _member.FullName, "", Now, _member.MemberId);
                }
                // The message includes the item's waiting-list count as reloaded through the item.
                returnModel.Message = Member.Translate("lblactivitymovedwaitlist", lCalendarItem.WaitingList.Count, "", "");
                returnModel.ReturnCode = ReturnCodes.Success;
                return returnModel;
            }
        }

        public bool IsAddedWaitingList(int aCalId)
        {
            using (var lTa = new DLMemberTableAdapters.STMEMBERSETWAITTableAdapter(ConnectedUser.ConnectionString))
            {
                // Counts the member's places for this item in the database, so it sees places
                // added by other instances.
                int lCount = ConnectedUser.WithConnection((SqlConnection cn) => DLMemberWaitingList.CountByMemberId(cn, _member.MemberId, aCalId)).Value;
                return lCount > 0;
            }
        }

        public ReturnModel DeleteFromWaitList(int aSetSequenceNo, ReservationDeleteSource aSource)
        {
            // Removes one waiting-list place by its sequence number, recorded under the member's
            // name, and always reports success.
            new ReservationDeletion(ConnectedUser).DeleteWaitListPlace(aSetSequenceNo, _member.FullName, aSource, true);
            return new ReturnModel(Member.Translate("lblreservationremovedwaitlist"), ReturnCodes.Success);
        }

        public ReturnModel DeleteMemberFromWaitingList(int aCalId, ReservationDeleteSource aSource)
        {
            // Removes every place the member holds on the item; the last flag is false here,
            // unlike the single-place removal.
            new ReservationDeletion(ConnectedUser).DeleteWaitListPlaces(aCalId, _member.MemberId, _member.FullName, aSource, false);
            return new ReturnModel(Member.Translate("lblreservationremovedwaitlist"), ReturnCodes.Success);
        }

        public List<Reservation> GetAllReservations(DateTime dateFrom, DateTime dateTo)
        {
            lock (Lock)
            {
                // Filters only what Items holds, so rows outside the loaded date or range are
                // never returned.
                return Items.Where(x => x != null && x.StartTime >= dateFrom && x.EndDate <= dateTo).ToList();
            }
        }

        public bool HasReservation(DateTime aDate)
        {
            // The window runs from midnight of the given day to the same time of day on the next
            // day, because AddDays is applied to aDate itself. For example, 14:00 on the 5th
            // covers up to 14:00 on the 6th.
            return GetAllReservations(aDate.Date, aDate.AddDays(1)).Any();
        }

        public List<Reservation> GetReservations(int setSequenceNo)
        {
            lock (Lock)
            {
                // Set sequence numbers are unique per reservation, so the list holds at most one
                // entry unless Items holds duplicates.
                return Items.Where(x => x != null && x.Id == setSequenceNo).ToList();
            }
        }

        public Reservation FindPaidDuplicate(DateTime aStart, int aCalendarItemId = 0, int aMinutes = 30)
        {
            List<Reservation> Candidates;
            lock (Lock)
            {
                // Candidates are non-cancelled reservations with a positive order id, matched by
                // calendar item when an id is given and by exact start time otherwise.
                Candidates = Items.Where(r => r != null && !r.Cancelled && r.OrderId.HasValue && r.OrderId.Value > 0 && (aCalendarItemId > 0 ? r.CalendarId == aCalendarItemId : r.StartTime == aStart)).ToList();
            }

            // Only orders created within the last aMinutes count, 30 by default.
            var lCutoff = ConnectedUser.Now.AddMinutes(-aMinutes);
            foreach (Reservation lRes in Candidates)
            {
                try
                {
                    var lOrder = new Order(ConnectedUser, lRes.OrderId.Value);
                    // Returns the first candidate whose order is PAID and recent enough; orders
                    // that fail to load with BLException are skipped.
                    if (lOrder.Status == Order.OrderStatus.PAID.ToString() && lOrder.CreatedOn >= lCutoff)
                    {
                        return lRes;
                    }
                }
                catch (BLException)
                {
                }
            }

            return null;
        }
    }
}
