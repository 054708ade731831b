using System;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member
    {
        /// <summary>
        /// Loads into mMemberPay the subscription lines of the check-in member that are current on
        /// the given date at the check-in club: not deleted, started, and not yet ended.
        /// </summary>
        public void LoadSubscriptions(DateTime aDate)
        {
            int lOwnerId = CheckInOwnerId > 0 ? CheckInOwnerId : OwnerId;
            using (var lAdapter = TableAdapters.Create<DLMemberTableAdapters.STMEMBERPAYTableAdapter>())
            {
                var lData = lAdapter.GetDataByCurrentSub(aDate.Date, CheckinMemberId);
                foreach (var lRow in lData.ToList())
                {
                    if (!lRow.IsdeletedNull() || lRow.owner_id != lOwnerId || lRow.sub_begin.Date > aDate.Date
                        || (!lRow.Issub_endNull() && lRow.sub_end.Date < aDate.Date))
                        lRow.Delete();
                }
                lData.AcceptChanges();
                mMemberPay?.Dispose();
                mMemberPay = lData;
            }
        }

        /// <summary>
        /// True when the member holds a current subscription on the date (see get_HasSubscription).
        /// </summary>
        public bool HasSubscription(DateTime date, int subId = 0, bool removeVisitsEmpty = true)
        {
            return get_HasSubscription(date, subId, removeVisitsEmpty);
        }

        /// <summary>
        /// A class booked after the member checked in today is added to the information of that
        /// visit, so the check-in lists show it. Errors are logged, not thrown.
        /// </summary>
        public void AddReservationToRecentCheckIn(int aCalId)
        {
            try
            {
                var lItem = new CalendarItem(ConnectedUser, aCalId);
                string lText = string.Format("{0} {1:H:mm}", lItem.Description, lItem.StartTime);
                using (var cn = ConnectedUser.GetConnection())
                using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(@"
UPDATE Member.STMEMBERLOG SET checkin_info = CASE WHEN ISNULL(checkin_info, '') = '' THEN @text ELSE checkin_info + ', ' + @text END
WHERE sequence_no = (SELECT MAX(sequence_no) FROM Member.STMEMBERLOG WHERE member_id = @member_id AND visit_date >= @today);", cn))
                {
                    cmd.Parameters.AddWithValue("@text", lText);
                    cmd.Parameters.AddWithValue("@member_id", MemberId);
                    cmd.Parameters.AddWithValue("@today", Now.Date);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex) { InsertLoggingError(ex, "AddReservationToRecentCheckIn", ""); }
        }

        /// <summary>
        /// The check-in rules. With aCheckInprocess true only the check-in information is worked out
        /// (result, visits left, validity, costs, message); with false the check-in is also carried
        /// out: the visit is counted, a visit is debited from a visit card unless aNoVisitDebit, and
        /// the visit is written to the visit log of the check-in point. A calendar item narrows the
        /// subscriptions to those that give access to it; aForReservation marks an entry for a
        /// booked class, whose visit the booking already counted, so none is debited at the door.
        /// </summary>
        public CheckInResultType CheckIn(bool aCheckInprocess = true, int aSubscriptionId = 0, ClientDisplay aClientDisplayRow = null, Club aCheckClub = null, CalendarItem aCalendarItem = null, bool aForReservation = false, string aCreatedBy = "", int? aNbrPersons = null, int? aChildMemberId = null, bool aNoVisitDebit = false)
        {
            bool lInfoOnly = aCheckInprocess;
            if (aCheckClub != null)
                CheckInOwnerId = aCheckClub.Id;
            _checkInNbrPersons = aNbrPersons;
            _checkInChildMemberId = aChildMemberId;
            OpenGate = false;
            CheckInViaAccess = false;
            mCheckInMessage = string.Empty;
            mCheckinResult = CheckInResultType.NotCheckedIn;

            // A check-in point with its own program decides by itself when it gives an answer.
            if (!lInfoOnly && aClientDisplayRow != null)
            {
                string lPrefix = string.Empty, lPostfix = string.Empty;
                var lCustom = ExecuteCustomCheckInFunction(aClientDisplayRow, aCreatedBy, ref aSubscriptionId, ref lPrefix, ref lPostfix);
                if (lCustom.HasValue)
                {
                    mCheckinResult = lCustom.Value;
                    mCheckInColor = Colors.GetColor(mCheckinResult);
                    RecordEngagementVisit(aClientDisplayRow.Id);
                    return mCheckinResult;
                }
            }

            LoadSubscriptions(Now.Date);
            if (aSubscriptionId > 0)
            {
                foreach (var lRow in mMemberPay.Where(x => x.sub_id != aSubscriptionId).ToList())
                    lRow.Delete();
                mMemberPay.AcceptChanges();
            }
            HasDifferentKindsOfSubs = mMemberPay.Select(x => x.sub_type).Distinct().Count() > 1;
            FilterByFirstTurncard(aCalendarItem);
            var lSub = mCurrentMemberSubscription;

            if (CheckInBlocked)
            {
                mCheckinResult = CheckInResultType.Blocked;
                mCheckInMessage = CheckInBlockMessage;
            }
            else if (lSub == null)
            {
                mVisitsLimitedType = TurnCardType.None;
                VisitsLeft = 0;
                mCheckinResult = CheckInResultType.NoSubScription;
                mCheckInMessage = Translate("msgNoSubscription");
            }
            else if (IsSuspendedAtDate(Now.Date))
            {
                mCheckinResult = CheckInResultType.Suspended;
                mCheckInMessage = Translate("msgSuspendedAt", Now.Date, "", "");
            }
            else
            {
                mDateValidFrom = lSub.BeginDate;
                mDateValidTo = lSub.EndDate ?? DateTime.MaxValue;
                mValidUntilIsStandIn = !lSub.EndDate.HasValue;
                bool lVisitCard = lSub.HoldsVisits && mVisitsLimitedType != TurnCardType.None;
                if (lVisitCard && VisitsLeft <= 0)
                {
                    mCheckinResult = mVisitsLimitedType == TurnCardType.Credits ? CheckInResultType.NoCreditsLeft : CheckInResultType.NoTurnsLeft;
                    mCheckInMessage = mVisitsLimitedType == TurnCardType.Credits ? Translate("msgNoCreditsLeft") : Translate("msgNoVisitsLeft");
                }
                else
                {
                    mCheckinResult = CheckInResultType.Success;
                    mCheckInMessage = lVisitCard
                        ? (mVisitsLimitedType == TurnCardType.Credits ? Translate("msgCreditsLeft") : Translate("msgVisitsLeft")) + " " + VisitsLeft
                        : (lSub.EndDate.HasValue ? Translate("msgSubValidUntil") + " " + string.Format("{0:dd/MM/yy}", lSub.EndDate.Value) : Translate("msgSubAlwaysValid"));

                    var lType = lSub.Subscription;
                    if (lType != null)
                    {
                        SetCheckInCosts(lType, CheckinMemberId);
                        if (mCheckinResult == CheckInResultType.Success &&
                            ((Cost1Available && !Cost1Valid && !Cost1InGrace) || (Cost2Available && !Cost2Valid && !Cost2InGrace) || (Cost3Available && !Cost3Valid && !Cost3InGrace)))
                            mCheckinResult = CheckInResultType.NotAllCostsFound;
                        // A check-in point that the subscription does not open is let through only by an option.
                        if (aClientDisplayRow != null && mCheckinResult.IsAccepted() && !lType.HasAccessDisplayToday(aClientDisplayRow.Id))
                        {
                            CheckAccessViaOptions(lSub, aClientDisplayRow.Id, CheckInResultType.NoSubScription, Translate("lblNoEntrance"));
                            CheckInViaAccess = mCheckinResult.IsAccepted();
                        }
                    }
                }
            }

            if (!lInfoOnly)
            {
                if (mCheckinResult.IsAccepted())
                {
                    OpenGate = true;
                    if (aClientDisplayRow != null)
                        SetReservationsPresent(CheckInOwnerId, aClientDisplayRow.Id);
                    UpdateVisitInfo();
                    if (!aNoVisitDebit && !aForReservation && lSub != null && lSub.HoldsVisits
                        && (mVisitsLimitedType == TurnCardType.Visits || mVisitsLimitedType == TurnCardType.Scans))
                    {
                        Subscriptions.SubstractVisits(aNbrPersons ?? 1, false, aCreatedBy, lSub.SubscriptionId, lSub.Id);
                        VisitsLeft = Math.Max(0, VisitsLeft - (aNbrPersons ?? 1));
                    }
                }
                InsertCheckin(mCheckInMessage, mCheckinResult, string.Empty,
                              aClientDisplayRow?.Id ?? 0, aClientDisplayRow?.Description ?? string.Empty, aCreatedBy);
                RecordEngagementVisit(aClientDisplayRow?.Id ?? 0);
            }
            mCheckInColor = Colors.GetColor(mCheckinResult);
            return mCheckinResult;
        }
    }
}
