/*
 * Decides and logs reservation check-ins for a member, updates visit counters, points, first-visit
 * pushes and automation events, and fills the mandatory-cost fields that other check-in code
 * reads. CheckInReservation and the CheckIn(Reservation, ...) overload run the same chain of
 * tests: cancelled, blocked, later day, the access window before the start, and the grace window
 * after the end. An accepted check-in calls UpdateVisitInfo and Reservation.CheckIn, and an unpaid
 * cost above a configured limit can then turn the result into HasRemainderLeft. Both write the
 * shared mCheckinResult, mCheckInMessage, mCheckInColor and OpenGate fields and add a row through
 * the member log table adapter. CheckInForReservation picks the path from a club parameter, and
 * SetNotAllCostsFound reads the Cost1-3 fields that SetCheckInCosts fills.
 */
using System;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.BusinessLayer.Notifications;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Engagement;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    #region Member
    public partial class Member : BaseImageEntity, IImageEntity
    {
        #region Properties

        /// <summary>
        /// Holds the engagement visit recorded by the latest call to RecordEngagementVisit. It is
        /// null when that call recorded nothing, so an older visit never survives a skipped or
        /// rejected check-in.
        /// </summary>
        public VisitResult LastEngagementVisit { get; private set; }

        /// <summary>
        /// Must run after mCheckinResult and OpenGate are decided, because it reads both. It
        /// records a visit only for accepted results, an open gate, HasRemainderLeft or
        /// HasBarTableItems, and only when no child member is set and the engagement service is
        /// enabled for the club.
        /// </summary>
        private void RecordEngagementVisit(int aCheckInPointId)
        {
            // Cleared before any test so that each early return below leaves null.
            LastEngagementVisit = null;
            // Alleen echte toegangen: Accepted, OpenGate, HasRemainderLeft, HasBarTableItems.
            if (!(mCheckinResult.IsAccepted()
                  || OpenGate
                  || mCheckinResult == CheckInResultType.HasRemainderLeft
                  || mCheckinResult == CheckInResultType.HasBarTableItems))
            {
                return;
            }
            // Geen dubbeltelling bij een gast op een hoofdlid’s check-in.
            if (_checkInChildMemberId.HasValue)
            {
                return;
            }
            // Falls back to OwnerId when CheckInOwnerId is not positive. For example,
            // CheckInOwnerId 0 and OwnerId 12 give club 12.
            int club = CheckInOwnerId > 0 ? CheckInOwnerId : OwnerId;
            EngagementService svc = new EngagementService(ConnectedUser);
            if (!svc.IsEnabled(club))
            {
                return;
            }
            // The visit is tagged as a CheckIn source with the check-in point and the member's
            // language, and whatever RecordVisit returns becomes the public LastEngagementVisit.
            LastEngagementVisit = svc.RecordVisit(MemberId, club, VisitSource.CheckIn, aCheckInPointId, LanguageId);
        }

        /// <summary>
        /// Updates visit data for a check-in that passed. Points come first, then either just the
        /// last-visit time (repeat today) or the counter plus last-visit time (first today). A
        /// welcome push can follow, and an automation event is published at the end.
        /// </summary>
        private void UpdateVisitInfo()
        {
            // last_visit & count_visit
            AddPointsCheckIn();

            // A second check-in on the same day only moves the timestamp and leaves the counter
            // alone, so CountVisits grows once per visiting day. The CountVisits > 0 test sends a
            // member with today's date but a zero counter through the increment path.
            if (LastVisit.Date == DateTime.Today && CountVisits > 0)
            {
                ConnectedUser.WithConnection(cn => { return DLMembers.UpdatelastVisit(cn, Now, MemberId); });
            }
            else
            {
                ConnectedUser.WithConnection(cn => { return DLMembers.IncrementCounterLastVisit(cn, Now, MemberId); });
                // Keeps the in-memory counter in step with the database increment. The automation
                // event below uses it to choose FirstCheckIn when it equals 1 and CheckInMilestone
                // otherwise.
                CountVisits++;
                // Stuur welkomstmelding op eerste bezoek (niet bij bestaande leden die opnieuw comen)
                if (_row.count_visits == 1 &&
                    ConnectedUser.Clubs.FindByClubId(CheckInOwnerId) != null &&
                    GetParameterValue("checkin_send_push_visit_1", -1) != "0"
                    && !AutomationFactory.HasLivePushJourney(ConnectedUser, CheckInOwnerId > 0 ? CheckInOwnerId : OwnerId, AutomationTriggerType.FirstCheckIn))
                {
                    // The club lookup repeats the one tested in the condition above, so its
                    // Description is read from a club known to be found.
                    string title = Translate("msgFirstVisitClub", Firstname, ConnectedUser.Clubs.FindByClubId(CheckInOwnerId).Description, "");
                    string message = Translate("LBLCHECKIN");
                    // Sound 7 is passed on unchanged with the general text notification type.
                    int notificationSound = 7;
                    int notificationType = (int)NotificationType.TextNotification;
                    // The push data is a small JSON object with the member and owner ids, for
                    // example {"memberId":5,"ownerId":12}.
                    var dataString = JsonConvert.SerializeObject(
                        new
                        {
                            memberId = MemberId,
                            ownerId = OwnerId
                        }
                    );
                    SendPushMessage(title, message, notificationSound, (NotificationType)notificationType, data: dataString);
                }
            }
            // Laatste bezoek op de klant
            _row.last_visit = Now;

            // Hook een event in voor de Automatisering, de eerste of herhaalde check-in van een lid
            AutomationEventHub.Publish(ConnectedUser, CheckInOwnerId > 0 ? CheckInOwnerId : OwnerId,
                                      CountVisits == 1 ? AutomationTriggerType.FirstCheckIn : AutomationTriggerType.CheckInMilestone,
                                      MemberId, $"{{\"param\":{CountVisits}}}");
        }

        // add points on member_id
        private void AddPointsCheckIn()
        {
            // True when the stored last visit falls on another day than today, which marks the
            // first check-in of the day. It must be read before UpdateVisitInfo sets
            // _row.last_visit to Now.
            var updateLastVisit = _row.last_visit.Date != DateTime.Today;

            // Points need member points enabled for the check-in club, and either a first visit
            // today or member_points_checkin_max_1_per_day set to "0". For example, a second
            // check-in today with that parameter at "1" adds no points.
            if (GetParameterValue("enable_member_points", CheckInOwnerId) == "1" &&
                (updateLastVisit || GetParameterValue("member_points_checkin_max_1_per_day", CheckInOwnerId) == "0"))
            {

                // The amount comes from member_points_checkin for the check-in club and is booked
                // as PointsViaCheckin with the label "Check-In".
                var points = GetParameterValueNumeric("member_points_checkin", CheckInOwnerId);
                AddPoints(points, PointsType.PointsViaCheckin, string.Empty, "Check-In");
            }
        }

        /// <summary>
        /// Checks a member in on reservation aReservationId for seat number aNumber and returns the
        /// result, which is also kept in mCheckinResult. The tests run in order: cancelled,
        /// blocked, later day, not yet open, ended, already checked in with this number, QR
        /// calendar group. Only if all of them pass is the check-in a plain success.
        /// </summary>
        public CheckInResultType CheckInReservation(int aReservationId, int aNumber, ClientDisplay aCheckInPoint,
                                                   string aCreatedBy)
        {
            // Loads the reservation by id in the context of this member.
            Reservation reservation = new Reservation(this.ConnectedUser, aReservationId, this);

            var reservationRef = "";
            var isQrCheckIn = false;

            // The gate starts closed. Only the success branch opens it here, and the QR branch
            // leaves it to the general CheckIn call.
            OpenGate = false;

            // The adapter and the connection are disposed when the method returns, and the
            // connection is used only for the count query.
            using (var ta = TableAdapters.MemberLogTableAdapter)
            {
                using (var cn = ConnectedUser.GetConnection())
                {
                    if (reservation.Cancelled)
                    {
                        mCheckinResult = CheckInResultType.ReservationCancelled;
                        mCheckInMessage =
                            string.Format(
                                "{0}: {1} {2:H:mm}", Translate("LBLCANCELLED"),
                                reservation.CalendarItem.Description,
                                reservation.CalendarItem.StartTime);
                    }
                    else if (CheckInBlocked)
                    {
                        mCheckInMessage = CheckInBlockMessage;
                        mCheckinResult = CheckInResultType.Blocked;
                    }
                    else
                    {
                        // Counts today's check-ins on this reservation under the reference "#"
                        // plus the number, so aNumber 2 looks for "#2". That is the same reference
                        // the log row gets on success, so each seat number is counted separately.
                        int countReservationCheckIn =
                            Convert.ToInt32(DLMemberCheckIns.CountReservationCheckIn(cn, this.ConnectedUser.Today,
                                                                                    aReservationId,
                                                                                    string.Format("#{0}",
                                                                                                  aNumber)));

                        int reservationMinutes = 0;
                        // Minutes before the start at which access opens. A missing or non-numeric
                        // value leaves 0, so access opens only at the start time.
                        if (IsNum(GetParameterValue("checkin_reservation_minutes_access", CheckInOwnerId)))
                        {
                            reservationMinutes =
                                Convert.ToInt32(GetParameterValue("checkin_reservation_minutes_access", CheckInOwnerId));
                        }

                        int reservationMinutesAfter = 0;
                        // Minutes after the reservation end during which access is still granted.
                        // A non-numeric value gives 0.
                        if (IsNum(GetParameterValue("checkin_reservation_minutes_access_after", CheckInOwnerId)))
                        {
                            reservationMinutesAfter =
                                Convert.ToInt32(GetParameterValue("checkin_reservation_minutes_access_after",
                                                                 CheckInOwnerId));
                        }

                        // Compares dates only. A reservation on a later day is reported with its
                        // weekday, full date and time.
                        if (reservation.StartTime.Date > System.DateTime.Today)
                        {
                            mCheckinResult = CheckInResultType.ReservationOtherDay;
                            mCheckInMessage = Translate("msgReservationOtherDay",
                                                        reservation.CalendarItem.Description,
                                                        string.Format("{0:dddd dd/MM/yy H:mm}",
                                                                     reservation.CalendarItem.StartTime), "");
                        }
                        else if (reservation.StartTime > Now.AddMinutes(reservationMinutes))
                        {
                            // Example: a start of 10:00 with 15 access minutes rejects at 9:40,
                            // because 10:00 is after 9:55, and accepts from 9:45.
                            mCheckinResult = CheckInResultType.ReservationNotStarted;
                            mCheckInMessage = Translate("msgReservationNotStarted",
                                                        reservation.CalendarItem.Description + string.Format(" {0:H:mm}",
                                                                     reservation.CalendarItem.StartTime), "", "");
                        }
                        else if (Now >= reservation.EndDate.AddMinutes(reservationMinutesAfter))
                        {
                            // The end test is inclusive. With an end of 11:00 and 10 minutes
                            // after, 11:09 still passes and 11:10 gives ReservationEnded.
                            mCheckinResult = CheckInResultType.ReservationEnded;
                            mCheckInMessage = Translate("msgReservationEnded",
                                                        reservation.CalendarItem.Description + string.Format(" {0:H:mm}",
                                                                     reservation.CalendarItem.StartTime), "", "");
                        }
                        else if (GetParameterValue("checkin_reservation_multiple", CheckInOwnerId) != "1" &&
                                 countReservationCheckIn > 0)
                        {
                            // Only reached when checkin_reservation_multiple is not "1" and the
                            // number was already used today. The reference is still set so the
                            // rejection is logged against the seat.
                            mCheckinResult = CheckInResultType.AlreadyCheckedIn;
                            mCheckInMessage = Translate("msgAllreadyCheckedIn");
                            reservationRef = string.Format("#{0}", aNumber);
                        }
                        // afwijkende procedure, item met qr code erin
                        else if (reservation.CalendarGroup.QRCalendarType ==
                                 QRCalendarType.CheckInQR)
                        {
                            // A QR-type calendar group goes to the general CheckIn with the
                            // calendar item. That call supplies result and message, and
                            // isQrCheckIn skips the log insert below.
                            mCheckinResult = CheckIn(
                                false,
                                0,
                                aCheckInPoint,
                                null,
                                reservation.CalendarItem,
                                true,
                                "");
                            isQrCheckIn = true;
                        }
                        else
                        {
                            // The visit update runs before the reservation is marked as checked
                            // in. The message shows number over quantity, so seat 2 of 4 reads "
                            // 2/4" followed by the item and its start time.
                            UpdateVisitInfo();
                            reservationRef = string.Format("#{0}", aNumber);
                            reservation.CheckIn();
                            mCheckinResult = CheckInResultType.Success;
                            OpenGate = true;
                            mCheckInMessage = Translate("btnreservation") +
                                              string.Format(" {0}/{1} {2} {3:H:mm}",
                                                            aNumber, reservation.Quantity,
                                                            reservation.CalendarItem.Description,
                                                            reservation.CalendarItem.StartTime);
                        }
                        // Starts from the calendar item cost with this member's reduction, and a
                        // fixed Amount on the reservation replaces it. It is computed for every
                        // branch but only counts in the accepted test below.
                        decimal lCost = reservation.CalendarItem.CostWithReduction(this);
                        if (reservation.Amount.HasValue)
                        {
                            lCost = reservation.Amount.Value;
                        }

                        // An unpaid cost above the allowed negative amount turns an accepted
                        // result into HasRemainderLeft.
                        if (mCheckinResult.IsAccepted() &&
                            reservation.AmountCharged == 0 &&
                            lCost > 0 &&
                            lCost > GetCheckinNegativeWithRemainderAmount)
                        {
                            // With checkin_negative_with_remainder_show_details at "1", the
                            // rounded open amount is added to the message. Otherwise the text
                            // stays the same.
                            if (GetParameterValue("checkin_negative_with_remainder_show_details",
                                                  CheckInOwnerId) == "1")
                            {
                                mCheckInMessage = mCheckInMessage + " " + Translate("lblOpenRemainder") + " " +
                                                  ConnectedUser.RoundMoneyNoRuleCurrency(lCost);
                            }
                            // The gate closes only when a separate gate limit is configured and
                            // the cost is above it. With a gate limit of 20 and a cost of 12.50,
                            // the gate stays open although the result becomes HasRemainderLeft.
                            if (GetCheckinNegativeWithRemainderAmountGate.HasValue && lCost > GetCheckinNegativeWithRemainderAmountGate.Value)
                            {
                                OpenGate = false;
                            }
                            // Example: nothing charged yet (AmountCharged 0), cost 12.50 and an
                            // allowed negative amount of 10 give HasRemainderLeft. A cost equal to
                            // the limit keeps the accepted result because the test is strictly
                            // greater.
                            mCheckinResult = CheckInResultType.HasRemainderLeft;
                        }
                    }
                    // The colour comes from the final result, after any remainder downgrade.
                    mCheckInColor = Colors.GetColor(mCheckinResult);

                    if (!isQrCheckIn)
                    {
                        // Logs result code, message, seat reference (empty for rejections other
                        // than AlreadyCheckedIn), check-in point, picture, club and reservation
                        // id. The check-in point must be non-null here because its Id and
                        // Description are read.
                        ta.Insert(MemberId, Now, null, mCheckInMessage,
                                 (int)mCheckinResult,
                                 null,
                                 reservationRef,
                                 aCheckInPoint.Id,
                                 aCheckInPoint.Description,
                                 mCheckInPicture, CheckInOwnerId, "",
                                 reservation.Id,
                                 aCreatedBy, string.Empty);


                    }
                    // Returned inside both using blocks, so the adapter and the connection are
                    // disposed after the value is taken.
                    return mCheckinResult;
                }

            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// True only when checkin_reservation_type is exactly "1" for the given owner.
        /// CheckInForReservation uses this to choose the reservation-type path.
        /// </summary>
        public bool UseReservationCheckIn(int aOwnerId)
        {
            return GetParameterValue("checkin_reservation_type", aOwnerId) == "1";
        }

        /// <summary>
        /// Checks in on an already loaded reservation and returns a message with a return code.
        /// CheckInOwnerId is set from the calendar group first, so every parameter lookup in the
        /// calls below uses that club.
        /// </summary>
        public ReturnModel CheckInForReservation(Reservation aReservation, ClientDisplay aCheckInPoint, string aCreatedBy)
        {
            CheckInOwnerId = aReservation.CalendarGroup.OwnerId;
            var returnModel = new ReturnModel();

            // A reservation from an earlier day is only marked as checked in. There is no access
            // test, visit update or log row, and the message is msgupdated.
            if (aReservation.StartTime.Date < ConnectedUser.Today)
            {
                aReservation.CheckIn();
                returnModel.Message = Translate("msgupdated", aReservation.Description, "", "");
                return returnModel;
            }

            // The reservation-type path needs a check-in point, because CheckInReservation reads
            // its Id when logging. It reloads the reservation by id with seat number 1.
            if (UseReservationCheckIn(CheckInOwnerId) && aCheckInPoint != null)   // checkin type member
            {
                var result = CheckInReservation(aReservation.Id, 1, aCheckInPoint, aCreatedBy);
                returnModel.Message = CheckInMessage;

                // Only Success and HasRemainderLeft mark the passed reservation as checked in.
                // Every other result, including those from the QR branch, returns a Warning code
                // with the check-in message.
                if (result == CheckInResultType.Success || result == CheckInResultType.HasRemainderLeft)
                {
                    aReservation.CheckIn();
                }
                else
                {
                    returnModel.ReturnCode = ReturnCodes.Warning;
                }
                return returnModel;
            }

            // Otherwise the general CheckIn runs with the calendar item and its result is
            // discarded. The reservation is marked as checked in whatever the outcome, and
            // ReturnCode is left at its default.
            CheckIn(false, 0, aCheckInPoint, null, aReservation.CalendarItem, true, aCreatedBy);
            aReservation.CheckIn();

            returnModel.Message = CheckInMessage;
            return returnModel;
        }

        /// <summary>
        /// Runs the same access tests as CheckInReservation on a loaded reservation, but without
        /// the per-number count or the QR branch. It welcomes with msgReservationFoundWelcome,
        /// keeps the log reference empty and always writes a log row.
        /// </summary>
        public CheckInResultType CheckIn(Reservation reservation, ClientDisplay aCheckInPoint, string aCreatedBy)
        {

            using (var ta = TableAdapters.MemberLogTableAdapter)
            {
                var reservationRef = "";
                // The gate stays closed unless the success branch below opens it.
                OpenGate = false;
                if (reservation.Cancelled)
                {
                    mCheckinResult = CheckInResultType.ReservationCancelled;
                    mCheckInMessage =
                        string.Format("{0}: {1} {2:H:mm}", Translate("LBLCANCELLED"), reservation.CalendarItem.Description,
                                      reservation.CalendarItem.StartTime);

                }
                else if (CheckInBlocked)
                {
                    mCheckInMessage = CheckInBlockMessage;
                    mCheckinResult = CheckInResultType.Blocked;
                }
                else
                {
                    // Same parameter parsing as in CheckInReservation: a non-numeric or missing
                    // value counts as 0 minutes.
                    int reservationMinutes = 0;
                    if (IsNum(GetParameterValue("checkin_reservation_minutes_access", CheckInOwnerId)))
                    {
                        reservationMinutes =
                            Convert.ToInt32(GetParameterValue("checkin_reservation_minutes_access", CheckInOwnerId));
                    }
                    int reservationMinutesAfter = 0;
                    if (IsNum(GetParameterValue("checkin_reservation_minutes_access_after", CheckInOwnerId)))
                    {
                        reservationMinutesAfter =
                            Convert.ToInt32(GetParameterValue("checkin_reservation_minutes_access_after",
                                                             CheckInOwnerId));
                    }

                    if (reservation.StartTime.Date > DateTime.Today)
                    {
                        mCheckinResult = CheckInResultType.ReservationOtherDay;
                        mCheckInMessage = Translate("msgReservationOtherDay",
                                                    reservation.CalendarItem.Description,
                                                    string.Format("{0:dddd dd/MM/yy H:mm}",
                                                                 reservation.CalendarItem.StartTime), "");
                    }
                    else if (reservation.StartTime > Now.AddMinutes(reservationMinutes))
                    {
                        mCheckinResult = CheckInResultType.ReservationNotStarted;
                        mCheckInMessage = Translate("msgReservationNotStarted",
                                                    reservation.CalendarItem.Description + string.Format(" {0:H:mm}",
                                                                 reservation.CalendarItem.StartTime), "", "");
                    }
                    else if (Now >= reservation.EndDate.AddMinutes(reservationMinutesAfter))
                    {
                        mCheckinResult = CheckInResultType.ReservationEnded;
                        mCheckInMessage = Translate("msgReservationEnded",
                                                    reservation.CalendarItem.Description + string.Format(" {0:H:mm}",
                                                                 reservation.CalendarItem.StartTime), "", "");

                    }
                    else
                    {
                        // Visit info is updated before the reservation is marked, then the gate
                        // opens.
                        UpdateVisitInfo();
                        reservation.CheckIn();
                        mCheckinResult = CheckInResultType.Success;
                        OpenGate = true;
                        mCheckInMessage = Translate("msgReservationFoundWelcome", reservation.CalendarItem.Description, string.Format("{0:H:mm}", reservation.CalendarItem.StartTime), "");
                    }
                    // The cost rule is the same as above: the reduced item cost, replaced by the
                    // reservation Amount when one is set.
                    decimal lCost = reservation.CalendarItem.CostWithReduction(this);

                    if (reservation.Amount.HasValue)
                    {
                        lCost = reservation.Amount.Value;
                    }


                    // The downgrade starts only from Success here. Example: AmountCharged 0, cost
                    // 8 and a negative amount of 5 give HasRemainderLeft, while a cost of 5 stays
                    // Success.
                    if (mCheckinResult == CheckInResultType.Success &&
                        reservation.AmountCharged == 0 &&
                        lCost > 0 &&
                        lCost > GetCheckinNegativeWithRemainderAmount)
                    {
                        if (GetParameterValue("checkin_negative_with_remainder_show_details", CheckInOwnerId) == "1")
                        {
                            mCheckInMessage = mCheckInMessage + " " + Translate("lblOpenRemainder") + " " +
                                              ConnectedUser.RoundMoneyNoRuleCurrency(lCost);
                        }
                        if (GetCheckinNegativeWithRemainderAmountGate.HasValue && lCost > GetCheckinNegativeWithRemainderAmountGate.Value)
                        {
                            OpenGate = false;
                        }
                        mCheckinResult = CheckInResultType.HasRemainderLeft;
                    }
                }
                // Colour follows the final result, after any remainder downgrade.
                mCheckInColor = Colors.GetColor(mCheckinResult);

                // Written for every outcome, rejections included, so aCheckInPoint must not be
                // null.
                ta.Insert(MemberId, Now, null, mCheckInMessage,
                         (int)mCheckinResult,
                         null,
                         reservationRef,
                         aCheckInPoint.Id,
                         aCheckInPoint.Description,
                         mCheckInPicture, CheckInOwnerId, "", reservation.Id,
                         aCreatedBy, string.Empty);
                return mCheckinResult;

            }
        }

        /// <summary>
        /// Fills the three mandatory-cost slots of lSubscription for member lCheckinMemberId, which
        /// may differ from MemberId. Per slot: a missing cost subscription sets CostNotFound and
        /// leaves the slot available; SkipsAccessCheck clears it; otherwise description, validity,
        /// grace, sums and text are set. No field is reset first, so earlier values remain in
        /// skipped slots.
        /// </summary>
        public void SetCheckInCosts(Subscription lSubscription, int lCheckinMemberId)
        {
            // Both translations are used as format patterns with the cost description as {0}.
            string lValid = Translate("msgValid");
            string lInValid = Translate("msgInValid");
            //Cost1, 2 en 3
            Cost1Available = lSubscription.HasMandatoryCost1;
            if (Cost1Available)
            {
                Subscription lCost = GetSubscription(lSubscription.MandatoryCost1.Value);
                if (lCost == null)
                {
                    mCheckinResult = CheckInResultType.CostNotFound;
                }
                else if (lCost.SkipsAccessCheck)
                {
                    Cost1Available = false;
                }
                else
                {
                    Cost1 = lCost.Description;
                    Cost1Valid = CheckCost(lCost.Id, lCheckinMemberId);
                    Cost1InGrace = CheckCostInGrace(lCost.Id, lCheckinMemberId);
                    decimal? lAmount;
                    if (Cost1Valid)
                    {
                        // Sums come from MemberLoader when one is present and from a database
                        // query otherwise. A null sum counts as 0 before rounding.
                        lAmount = MemberLoader != null
                            ? MemberLoader.GetSumAmountBySub(lCost.Id, lCheckinMemberId)
                            : (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumAmountBySub(cn, lCheckinMemberId, lCost.Id));
                        Cost1Amount = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);

                        lAmount = MemberLoader != null
                            ? MemberLoader.GetSumRemainderBySubId(lCost.Id, lCheckinMemberId)
                            : (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumRemainderBySubId(cn, lCheckinMemberId, lCost.Id));
                        Cost1Remainder = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);
                    }
                    // The text is set for valid and invalid costs alike, but amount and remainder
                    // only for valid ones.
                    Cost1Text = string.Format(Cost1Valid ? lValid : lInValid, Cost1);
                }
            }

            Cost2Available = lSubscription.HasMandatoryCost2;
            if (Cost2Available)
            {
                // Same steps as slot 1. A CostNotFound from any slot overwrites mCheckinResult,
                // and nothing later in this method restores it.
                Subscription lCost = GetSubscription(lSubscription.MandatoryCost2.Value);
                if (lCost == null)
                {
                    mCheckinResult = CheckInResultType.CostNotFound;
                }
                else if (lCost.SkipsAccessCheck)
                {
                    Cost2Available = false;
                }
                else
                {
                    Cost2 = lCost.Description;
                    Cost2Valid = CheckCost(lCost.Id, lCheckinMemberId);
                    Cost2InGrace = CheckCostInGrace(lCost.Id, lCheckinMemberId);
                    decimal? lAmount;
                    if (Cost2Valid)
                    {
                        lAmount = MemberLoader != null
                            ? MemberLoader.GetSumAmountBySub(lCost.Id, lCheckinMemberId)
                            : (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumAmountBySub(cn, lCheckinMemberId, lCost.Id));
                        Cost2Amount = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);

                        lAmount = MemberLoader != null
                            ? MemberLoader.GetSumRemainderBySubId(lCost.Id, lCheckinMemberId)
                            : (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumRemainderBySubId(cn, lCheckinMemberId, lCost.Id));
                        Cost2Remainder = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);
                    }
                    Cost2Text = string.Format(Cost2Valid ? lValid : lInValid, Cost2);
                }
            }

            Cost3Available = lSubscription.HasMandatoryCost3;
            if (Cost3Available)
            {
                // Same steps as slot 1, for the third mandatory cost.
                Subscription lCost = GetSubscription(lSubscription.MandatoryCost3.Value);
                if (lCost == null)
                {
                    mCheckinResult = CheckInResultType.CostNotFound;
                }
                else if (lCost.SkipsAccessCheck)
                {
                    Cost3Available = false;
                }
                else
                {
                    Cost3 = lCost.Description;
                    Cost3Valid = CheckCost(lCost.Id, lCheckinMemberId);
                    Cost3InGrace = CheckCostInGrace(lCost.Id, lCheckinMemberId);
                    decimal? lAmount;
                    if (Cost3Valid)
                    {
                        lAmount = MemberLoader != null
                            ? MemberLoader.GetSumAmountBySub(lCost.Id, lCheckinMemberId)
                            : (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumAmountBySub(cn, lCheckinMemberId, lCost.Id));
                        Cost3Amount = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);

                        lAmount = MemberLoader != null
                            ? MemberLoader.GetSumRemainderBySubId(lCost.Id, lCheckinMemberId)
                            : (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumRemainderBySubId(cn, lCheckinMemberId, lCost.Id));
                        Cost3Remainder = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);
                    }
                    Cost3Text = string.Format(Cost3Valid ? lValid : lInValid, Cost3);
                }
            }
        }
        /// <summary>
        /// Fills slot 1 for MemberId from subscription aSubId and always queries the database
        /// rather than MemberLoader. It expects GetSubscription to return a subscription for both
        /// ids, and it does not set Cost1Text.
        /// </summary>
        public void SetCost1Texts(int aSubId)
        {
            Cost1Available = GetSubscription(aSubId).HasMandatoryCost(1);
            if (Cost1Available)
            {
                Subscription lCost = GetSubscription(GetSubscription(aSubId).MandatoryCost(1).Value);
                Cost1 = lCost.Description;
                Cost1Valid = CheckCost(lCost.Id, MemberId);
                Cost1InGrace = CheckCostInGrace(lCost.Id, MemberId);
                if (Cost1Valid)
                {
                    decimal? lAmount = (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumAmountBySub(cn, MemberId, lCost.Id));
                    Cost1Amount = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);

                    lAmount = (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumRemainderBySubId(cn, MemberId, lCost.Id));
                    Cost1Remainder = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);
                }
            }
        }

        /// <summary>
        /// Fills slot 2 for MemberId the same way through the MandatoryCost2 properties, looking up
        /// aSubId again at each use.
        /// </summary>
        public void SetCost2Texts(int aSubId)
        {
            Cost2Available = GetSubscription(aSubId).HasMandatoryCost2;
            if (Cost2Available)
            {
                Subscription lCost = GetSubscription(GetSubscription(aSubId).MandatoryCost2.Value);
                Cost2 = lCost.Description;
                Cost2Valid = CheckCost(GetSubscription(aSubId).MandatoryCost2.Value, MemberId);
                Cost2InGrace = CheckCostInGrace(GetSubscription(aSubId).MandatoryCost2.Value, MemberId);
                if (Cost2Valid)
                {
                    decimal? lAmount = (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumAmountBySub(cn, MemberId, GetSubscription(aSubId).MandatoryCost2));
                    Cost2Amount = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);

                    lAmount = (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumRemainderBySubId(cn, MemberId, GetSubscription(aSubId).MandatoryCost2));
                    Cost2Remainder = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);
                }
            }
        }

        /// <summary>
        /// Fills slot 3 for MemberId through the MandatoryCost3 properties, in the same way as slot
        /// 2.
        /// </summary>
        public void SetCost3Texts(int aSubId)
        {
            Cost3Available = GetSubscription(aSubId).HasMandatoryCost3;
            if (Cost3Available)
            {
                Subscription lCost = GetSubscription(GetSubscription(aSubId).MandatoryCost3.Value);
                Cost3 = lCost.Description;
                Cost3Valid = CheckCost(GetSubscription(aSubId).MandatoryCost3.Value, MemberId);
                Cost3InGrace = CheckCostInGrace(GetSubscription(aSubId).MandatoryCost3.Value, MemberId);
                if (Cost3Valid)
                {
                    decimal? lAmount = (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumAmountBySub(cn, MemberId, GetSubscription(aSubId).MandatoryCost3));
                    Cost3Amount = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);

                    lAmount = (decimal?)ConnectedUser.WithConnection(cn => DLMemberSubscriptions.GetSumRemainderBySubId(cn, MemberId, GetSubscription(aSubId).MandatoryCost3));
                    Cost3Remainder = ConnectedUser.RoundMoneyNoRule(lAmount ?? 0);
                }
            }
        }
        /// <summary>
        /// Resets every slot first, so a slot without a mandatory cost ends empty, zero and false.
        /// Then it fills the slots in order. The Text fields are not reset.
        /// </summary>
        public void SetCostTexts(int aSubId)
        {
            Cost1 = Cost2 = Cost3 = string.Empty;
            Cost1Amount = Cost2Amount = Cost3Amount = 0;
            Cost1Remainder = Cost2Remainder = Cost3Remainder = 0;
            Cost1Available = Cost2Available = Cost3Available = false;
            Cost1Valid = Cost2Valid = Cost3Valid = false;
            Cost1InGrace = Cost2InGrace = Cost3InGrace = false;

            SetCost1Texts(aSubId);
            SetCost2Texts(aSubId);
            SetCost3Texts(aSubId);
        }

        /// <summary>
        /// Acts only when checkin_negative_without_cost is "1" and relies on the Cost fields
        /// already being filled. The first available but invalid slot, checked in order 1, 2, 3,
        /// supplies the message, and checkin_cost_check_only_1 can cancel the override. A remaining
        /// NotAllCostsFound closes the gate, unless checkin_open_gate_without_cost is "1", which
        /// gives NotAllCostsFoundWitAccess.
        /// </summary>
        private void SetNotAllCostsFound()
        {
            // Saved so the cost_check_only_1 rule can restore the earlier result and message.
            CheckInResultType tempResult = mCheckinResult;
            string tempMessage = mCheckInMessage;

            if (GetParameterValue("checkin_negative_without_cost", CheckInOwnerId) == "1")
            {
                if (!Cost1Valid && Cost1Available)
                {
                    mCheckInMessage = Cost1Text;
                    mCheckinResult = CheckInResultType.NotAllCostsFound;
                }
                else if (!Cost2Valid && Cost2Available)
                {
                    mCheckInMessage = Cost2Text;
                    mCheckinResult = CheckInResultType.NotAllCostsFound;
                }
                else if (!Cost3Valid && Cost3Available)
                {
                    mCheckInMessage = Cost3Text;
                    mCheckinResult = CheckInResultType.NotAllCostsFound;
                }

                if (mCheckinResult == CheckInResultType.NotAllCostsFound)
                {
                    // Example: cost 1 invalid and cost 2 valid with checkin_cost_check_only_1 at
                    // "1" restores the saved result, because one valid cost is enough.
                    if (GetParameterValue("checkin_cost_check_only_1", CheckInOwnerId) == "1" &&
                       (Cost1Valid || Cost2Valid || Cost3Valid))
                    {
                        mCheckinResult = tempResult;
                        mCheckInMessage = tempMessage;
                    }
                }
                if (mCheckinResult == CheckInResultType.NotAllCostsFound)
                {
                    if (GetParameterValue("checkin_open_gate_without_cost", CheckInOwnerId) != "1")
                    {
                        // The gate is closed, and the result is set to the value it already holds.
                        OpenGate = false;
                        mCheckinResult = CheckInResultType.NotAllCostsFound;
                    }
                    else
                    {
                        mCheckinResult = CheckInResultType.NotAllCostsFoundWitAccess;
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any option of the member subscription grants access to the display. A
        /// subscription with no options gives false.
        /// </summary>
        private bool HasAccessViaOptions(MemberSubscription memberSubscription, int displayId)
        {
            foreach (var item in memberSubscription.Options)
            {
                if (item.HasAccessDisplay(displayId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Leaves result and message unchanged when an option grants access to the display.
        /// Otherwise it replaces both with the values passed in.
        /// </summary>
        private void CheckAccessViaOptions(MemberSubscription memberSubscription, int aDisplayId, CheckInResultType aCheckinResult, string aMessage)
        {
            if (HasAccessViaOptions(memberSubscription, aDisplayId))
            {
                return;
            }

            mCheckinResult = aCheckinResult;
            mCheckInMessage = aMessage;
        }

        /// <summary>
        /// Records a check-out at Now for this member through the data layer.
        /// </summary>
        public void CheckOut()
        {
            ConnectedUser.WithConnection(cn => DLMemberCheckIns.CheckOut(cn, Now, MemberId));
        }

        public void FilterByCheckinPoint(ClientDisplay checkinpoint)
        {
            // Calls the general CheckIn with its first flag set to true and only the check-in
            // point, discarding the returned value.
            CheckIn(true, 0, checkinpoint, null, null, false, "");
        }

        public void FilterByCalendarItem(CalendarItem aCalendarItem)
        {
            // Same call as FilterByCheckinPoint, but with only the calendar item and no check-in
            // point.
            CheckIn(true, 0, null, null, aCalendarItem, true, "");
        }
        #endregion
    }
    #endregion
}
