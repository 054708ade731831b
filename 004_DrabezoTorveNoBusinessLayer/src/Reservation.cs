/*
 * Wraps one member's booking on a calendar item (an STMEMBERSET row) and carries the workflows
 * that touch it: payment and pay links, check-in with points and visit debits, refunds, partial
 * and full cancellation, deletion, moving, and the emails, SMS, push messages, ICS files and PDF
 * documents sent about it. The row is loaded once, either handed in or fetched by id. Getters read
 * the row; most changing methods first write the database through the table adapters or
 * DLMemberReservations and then mirror the new value into the row, so later reads agree. The
 * calendar item and the member are loaded lazily and cached in fields, and the delete methods
 * clear the row, so an instance cannot be used after deletion. Refunds go through Refund, which
 * validates, dispatches to one of four refund routes, then persists and logs; cancellations go
 * through Cancel into InternalCancelReservation, which settles money, visits and messages in one
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using Drabezo.TorveNo.BusinessLayer.API.Models.Mollie;
using Drabezo.TorveNo.BusinessLayer.Integrations.Mollie;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using Mollie.Api.Client;
using Mollie.Api.Models;
using Mollie.Api.Models.Refund.Request;
using Mollie.Api.Models.Refund.Response;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// ConnectedUser, Now, Translate, GetParameterValue, Truncate and the logging helpers are not
	/// declared in this class and come from BusinessObject. Every database call goes through
	/// ConnectedUser's connection or the shared TableAdapters.
	/// </summary>
	public class Reservation : BusinessObject
    {
        /// <summary>
        /// Backing row for every property. Setters that only assign to the row (Present, Note,
        /// Amount, PayRemainderUrl and similar) change memory alone. Methods that persist write the
        /// database first and then update this row. Delete and DeleteReturningVisits set it to
        /// null, after which any property read fails.
        /// </summary>
        private DLMember.STMEMBERSETRow _row;

        /// <summary>
        /// Cached calendar item. The CalendarItem getter creates it from CalendarId on first use,
        /// and Move replaces it with the target item, so the instance follows the move without
        /// reloading.
        /// </summary>
        private CalendarItem _calendarItem;

        /// <summary>
        /// Cached member, either passed to a constructor or loaded on first use by the Member
        /// getter. UpdateMember clears it so the next access loads the member for the new id.
        /// ReplaceSuperlinks fills member placeholders only while this field is set.
        /// </summary>
        private Member _member;

        /// <summary>
        /// Club parameter read by PlacesCancellableOnline; only the value "1" lets members cancel
        /// part of their places online.
        /// </summary>
        public const string CancelPlacesOnlineParameter = "reservation_cancel_places_online";

	    /// <summary>
	    /// The lock is static, so one lock is shared by every Reservation instance in the process.
	    /// Concurrent CancelPlacesOnline calls run one after another even for different
	    /// reservations, which keeps the reload-and-compare check in that method from interleaving
	    /// with another partial cancellation.
	    /// </summary>
	    private static readonly object _cancelPlacesLock = new object();

        /// <summary>
        /// Short description the reservation
        /// </summary>
        public string Description => _row.cal_description;

        /// <summary>
        /// Description including price category if used.
        /// </summary>
        public string DescriptionWithPriceCategory
        {
            get
            {
                // The price category is appended only when the reservation stores a price id, the
                // item has a program, and that program still has a price with that id; otherwise
                // the bare description is returned. Example: description "Swim" with a price
                // described "Child" gives "Swim - Child".
                if (SetPriceId.HasValue && CalendarItem.HasProgram)
                {
                    ActivityPrice lActivityPrice = CalendarItem.Program.Prices.FindById(SetPriceId.Value);
                    if (lActivityPrice != null)
                    {
                        return Description + " - " + lActivityPrice.Description;
                    }
                }

                return Description;
            }
        }

        /// <summary>
        /// Same text with the quantity prefix added by WithQuantity, for instance "3 x Swim -
        /// Child" for three places.
        /// </summary>
        public string DescriptionWithPriceCategoryAndQuantity => WithQuantity(DescriptionWithPriceCategory);

        /// <summary>
        /// Description the reservation plus the price category and quantity on the web
        /// </summary>
        /// <param name="aLanguageId"></param>
        /// <returns></returns>
        public string WebDescriptionWithPriceCategoryAndQuantity(string aLanguageId)
        {
            // Uses the program's web title in the requested language as the base text. Without a
            // program, or when that title is empty or whitespace, it falls back on the desktop
            // text with price category and quantity, so a missing translation never leaves the
            // text empty.
            string lDescription = CalendarItem.HasProgram ? CalendarItem.Program.WebTitleTranslation(aLanguageId) : string.Empty;

            if (string.IsNullOrWhiteSpace(lDescription))
            {
                return DescriptionWithPriceCategoryAndQuantity;
            }

            if (SetPriceId.HasValue)
            {
                // This line is reached only with a non-empty program title, which requires
                // HasProgram, so CalendarItem.Program is available here.
                ActivityPrice lActivityPrice = CalendarItem.Program.Prices.FindById(SetPriceId.Value);
                if (lActivityPrice != null)
                {
                    lDescription = lDescription + " - " + lActivityPrice.Description;
                }
            }

            return WithQuantity(lDescription);
        }

        private string WithQuantity(string aDescription)
        {
            // A quantity of 0 or 1 leaves the text unchanged; higher values add the count in
            // front, e.g. quantity 4 and "Swim" give "4 x Swim".
            return Quantity <= 1
                       ? aDescription
                       : string.Format("{0} x {1}", Quantity,
                                       aDescription);
        }

        /// <summary>
        /// Key of reservation
        /// </summary>
        public int Id => _row.set_sequence_no;

        /// <summary>
        /// Id of member
        /// </summary>
        public int MemberId => _row.member_id;

        public DateTime StartTime => _row.start_date;

        public DateTime StopTime => _row.stop_date;

        public DateTime StartDate => StartTime;

        public DateTime EndDate => StopTime;

        public DateTime BookedOn => _row.booked_on;

        public bool TicketPrinted => _row.ticket_printed;

        /// <summary>
        /// Key of calendar item
        /// </summary>
        public int CalendarId => _row.cal_id;

        public LogType LogType => (LogType)_row.log_type;

        /// <summary>
        /// True once a refund date is stored; PersistRefund and the refunding branches of
        /// InternalCancelReservation write that date.
        /// </summary>
        public bool IsRefunded => !_row.IsrefundedNull();

        /// <summary>
        /// Full name of member
        /// </summary>
        public string FullName => _row.name;

        public string CreatedBy => _row.created_by;

        public bool HasProgram => CalendarItem.HasProgram;

        public string CheckInMessage => Member.CheckInMessage;

        /// <summary>
        /// These contact and free-text fields read columns of the row, and a database null becomes
        /// an empty string, so callers never receive null from them.
        /// </summary>
        public string Street => !_row.IsstreetNull() ? _row.street : string.Empty;

        public string City => !_row.IscityNull() ? _row.city : string.Empty;

        public string Zip => !_row.IszipNull() ? _row.zip : string.Empty;

        public DateTime? Birthday => !_row.IsbirthdayNull() ? _row.birthday : (DateTime?)null;

        public string TelephoneNbr => !_row.Istelephone_nbrNull() ? _row.telephone_nbr : string.Empty;

        public string MobileNbr => !_row.Ismobile_nbrNull() ? _row.mobile_nbr : string.Empty;

        public string EmailAddress => !_row.Isemail_addressNull() ? _row.email_address : string.Empty;

        public string Info1 => !_row.Isinfo_1Null() ? _row.info_1 : string.Empty;

        public string Info2 => !_row.Isinfo_2Null() ? _row.info_2 : string.Empty;

        public string Info3 => !_row.Isinfo_3Null() ? _row.info_3 : string.Empty;

        public string Info4 => !_row.Isinfo_4Null() ? _row.info_4 : string.Empty;

        public string Info5 => !_row.Isinfo_5Null() ? _row.info_5 : string.Empty;

        public string Info6 => !_row.Isinfo_6Null() ? _row.info_6 : string.Empty;

        public string Info7 => !_row.Isinfo_7Null() ? _row.info_7 : string.Empty;

        public string Info8 => !_row.Isinfo_8Null() ? _row.info_8 : string.Empty;

        public string Info9 => !_row.Isinfo_9Null() ? _row.info_9 : string.Empty;

        public string Info10 => !_row.Isinfo_10Null() ? _row.info_10 : string.Empty;

        public string Info11 => !_row.Isinfo_11Null() ? _row.info_11 : string.Empty;

        public string Info12 => !_row.Isinfo_12Null() ? _row.info_12 : string.Empty;

        public string Info13 => !_row.Isinfo_13Null() ? _row.info_13 : string.Empty;

        public string Info14 => !_row.Isinfo_14Null() ? _row.info_14 : string.Empty;

        public string Info15 => !_row.Isinfo_15Null() ? _row.info_15 : string.Empty;

        public string Info16 => !_row.Isinfo_16Null() ? _row.info_16 : string.Empty;

        public string Info17 => !_row.Isinfo_17Null() ? _row.info_17 : string.Empty;

        public string Info18 => !_row.Isinfo_18Null() ? _row.info_18 : string.Empty;

        public string Info19 => !_row.Isinfo_19Null() ? _row.info_19 : string.Empty;

        public string Info20 => !_row.Isinfo_20Null() ? _row.info_20 : string.Empty;

        public string Info21 => !_row.Isinfo_21Null() ? _row.info_21 : string.Empty;

        public string Info22 => !_row.Isinfo_22Null() ? _row.info_22 : string.Empty;

        public string Info23 => !_row.Isinfo_23Null() ? _row.info_23 : string.Empty;

        public string Info24 => !_row.Isinfo_24Null() ? _row.info_24 : string.Empty;

        public string Info25 => !_row.Isinfo_25Null() ? _row.info_25 : string.Empty;

        public string Info26 => !_row.Isinfo_26Null() ? _row.info_26 : string.Empty;

        public string Info27 => !_row.Isinfo_27Null() ? _row.info_27 : string.Empty;

        public string Info28 => !_row.Isinfo_28Null() ? _row.info_28 : string.Empty;

        public string Info29 => !_row.Isinfo_29Null() ? _row.info_29 : string.Empty;

        public string Info30 => !_row.Isinfo_30Null() ? _row.info_30 : string.Empty;

        /// <summary>
        /// Maps a 1-based index onto Info1 to Info30 so callers can loop over the free fields. Any
        /// index outside 1..30, including 0 and negatives, yields an empty string instead of an
        /// error.
        /// </summary>
        public string GetInfoValue(int index)
        {
            switch (index)
            {
                case 1:
                {
                    return Info1;
                }

                case 2:
                {
                    return Info2;
                }

                case 3:
                {
                    return Info3;
                }

                case 4:
                {
                    return Info4;
                }

                case 5:
                {
                    return Info5;
                }

                case 6:
                {
                    return Info6;
                }

                case 7:
                {
                    return Info7;
                }

                case 8:
                {
                    return Info8;
                }

                case 9:
                {
                    return Info9;
                }

                case 10:
                {
                    return Info10;
                }

                case 11:
                {
                    return Info11;
                }

                case 12:
                {
                    return Info12;
                }

                case 13:
                {
                    return Info13;
                }

                case 14:
                {
                    return Info14;
                }

                case 15:
                {
                    return Info15;
                }

                case 16:
                {
                    return Info16;
                }

                case 17:
                {
                    return Info17;
                }

                case 18:
                {
                    return Info18;
                }

                case 19:
                {
                    return Info19;
                }

                case 20:
                {
                    return Info20;
                }

                case 21:
                {
                    return Info21;
                }

                case 22:
                {
                    return Info22;
                }

                case 23:
                {
                    return Info23;
                }

                case 24:
                {
                    return Info24;
                }

                case 25:
                {
                    return Info25;
                }

                case 26:
                {
                    return Info26;
                }

                case 27:
                {
                    return Info27;
                }

                case 28:
                {
                    return Info28;
                }

                case 29:
                {
                    return Info29;
                }

                case 30:
                {
                    return Info30;
                }

                default:
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Used internally for single access by Id with member
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aRow"></param>
        /// <param name="aMember"></param>
        public Reservation(ConnectedUser aConnectedUser, DLMember.STMEMBERSETRow aRow, Member aMember = null)
        {
            // Wraps an already loaded row without touching the database. The member is optional;
            // when it is left null, the Member getter loads it lazily.
            ConnectedUser = aConnectedUser;
            _row = aRow;
            _member = aMember;
        }

        /// <summary>
        /// Loads the row by id through its own table adapter. Anything other than exactly one row
        /// raises a BLException with ReservationNotFound. CancelPlacesOnline uses this constructor
        /// to get the current database state rather than a cached row.
        /// </summary>
        public Reservation(ConnectedUser aConnectedUser, int aId, Member aMember = null)
        {
            ConnectedUser = aConnectedUser;
            using (STMEMBERSETTableAdapter lTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                DLMember.STMEMBERSETDataTable lTable = lTableAdapter.GetDataById(aId);
                if (lTable.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.ReservationNotFound);
                }

                _row = (DLMember.STMEMBERSETRow)lTable.Rows[0];
                _member = aMember;
            }
        }

        /// <summary>
        /// Description followed by the start time in dd-MM-yyyy HH:mm. It serves as the text for
        /// point history, refund notes, logs, pay descriptions and the default QR mail subject.
        /// </summary>
        public string FullDescription => $"{Description} {StartTime:dd-MM-yyyy HH:mm}";

        public Member Member
        {
            get
            {
                // Lazy load: the first access creates the member from MemberId, and later accesses
                // reuse it. The setter lets callers share an already loaded member and avoid a
                // second load.
                if (_member == null)
                {
                    _member = new Member(ConnectedUser, MemberId);
                }

                return _member;
            }
            set
            {
                _member = value;
            }
        }

        /// <summary>
        /// True if the member has been present at the reservation
        /// </summary>
        public bool Present
        {
            get
            {
                // Getter and setter only touch the row. The presence flag reaches the database
                // through SetPresent, CheckPresentAbsent and CheckIn.
                return _row.present;
            }
            set
            {
                _row.present = value;
            }
        }

        public string Note
        {
            get
            {
                // A null note reads as an empty string; the setter changes memory only.
                return !_row.IsnoteNull() ? _row.note : "";
            }
            set
            {
                _row.note = value;
            }
        }

        /// <summary>
        /// Date
        /// </summary>
        public DateTime? CancelledOn => !_row.Iscancelled_onNull() ? _row.cancelled_on : (DateTime?)null;

        public int? SetPriceId => !_row.Isset_price_idNull() ? _row.set_price_id : (int?)null;

        public Guid? BookingGroupId => !_row.Isbooking_group_idNull() ? _row.booking_group_id : (Guid?)null;

        public string PriceCategory
        {
            get
            {
                // The set_price_description column exists only when the row came from a query that
                // provides it, so the column is checked before it is read. Rows from other queries
                // give an empty string instead of an exception.
                if (_row.Table.Columns.Contains("set_price_description") && !_row.IsNull("set_price_description"))
                {
                    return Convert.ToString(_row["set_price_description"]);
                }

                return string.Empty;
            }
        }

        public DateTime? ReminderSent => !_row.Isreminder_sentNull() ? _row.reminder_sent : (DateTime?)null;

        /// <summary>
        /// Date
        /// </summary>
        public DateTime? ConfirmationReceived => !_row.IsconfirmationNull() ? _row.confirmation : (DateTime?)null;

        /// <summary>
        /// Confirm that member reservation is confirmed via external action
        /// </summary>
        public bool ConfirmReservation()
        {
            // Only a reservation that is not cancelled and has not yet ended can be confirmed. The
            // confirmation time is written to the row and the database. Otherwise false is
            // returned and nothing is written.
            if (!Cancelled && EndDate > Now)
            {
                _row.confirmation = Now;
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberReservations.UpdateConfirmation(lConnection, Now, Id);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Persists the presence flag in either direction. Only marking present records an
        /// engagement visit and raises the Attended automation event; marking absent does neither.
        /// The flag passed in is returned as the result.
        /// </summary>
        public bool CheckPresentAbsent(bool present)
        {
            using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                lSetTableAdapter.SetPresent(present, Id);
                if (present)
                {
                    RecordEngagementVisit();
                    Drabezo.TorveNo.BusinessLayer.Automation.AutomationReservationEvents.Attended(
                        ConnectedUser, Id);
                }

                return present;
            }
        }

        /// <summary>
        /// Check in the member for this reservation
        /// </summary>
        public void CheckIn()
        {
            // Points are awarded only when the club's member_points_reservation parameter is
            // non-zero, member points are enabled for the club, and the calendar group grants
            // points.
            int lPoints = GetParameterValueNumeric("member_points_reservation", CalendarGroup.OwnerId);
            if (lPoints != 0 && ConnectedUser.EnableMemberPoints(CalendarGroup.OwnerId) && CalendarGroup.Points)
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    // The stored points are reloaded from the database before the check below. A
                    // second check-in, even from another instance holding a stale row, then sees
                    // the points already given and does not award them twice.
                    int? lSelectPoints = DLMemberReservations.SelectPoints(lConnection, Id);
                    if (!lSelectPoints.HasValue)
                    {
                        _row.SetpointsNull();
                    }
                    else
                    {
                        _row.points = lSelectPoints.Value;
                    }

                    // Points are given once per reservation, scaled by quantity. With 5 points per
                    // reservation and quantity 3, the member receives 15 points with the history
                    // text "3 x " plus FullDescription, and 15 is stored on the reservation.
                    if (Points == 0)
                    {
                        string lPointHistoryDescription = FullDescription;
                        if (Quantity != 1)
                        {
                            lPointHistoryDescription = $"{Quantity} x {FullDescription}";
                        }

                        Member.AddPoints(lPoints * Quantity, PointsType.PointsViaReservation, lPointHistoryDescription, Translate("LBLPRESENT"));
                        Points = lPoints * Quantity;
                    }
                }
            }

            // Presence is written whether or not points were awarded, followed by the engagement
            // visit and the Attended event, as SetPresent does.
            using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                lSetTableAdapter.SetPresent(true, Id);
                RecordEngagementVisit();
                Drabezo.TorveNo.BusinessLayer.Automation.AutomationReservationEvents.Attended(
                    ConnectedUser, Id);
            }
        }

        /// <summary>
        /// Returns the subscription a visit should be debited from for
        /// this reservation, or null when no debit is due or possible.
        /// Respects package quotas (max_visits_left), reservation-priced
        /// cards and per-subscription access restrictions.
        /// </summary>
        public (MemberSubscription Subscription, int Quantity)? PendingVisitDebit
        {
            get
            {
                // No debit for a cancelled, present or already debited reservation, for a row
                // without a member, or for a reservation starting today or later. Only
                // reservations on earlier days can qualify.
                if (Cancelled || Present || VisitsUsed > 0 || MemberId <= 0 || StartTime.Date >= ConnectedUser.Today)
                {
                    return null;
                }

                // Any member log row for that member on the reservation day means a visit was
                // already registered for that day, so no second visit is taken.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("SELECT COUNT(*) FROM Member.STMEMBERLOG WHERE member_id = @member AND visit_day = @day", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@member", MemberId);
                    lCommand.Parameters.AddWithValue("@day", StartTime.Date);
                    if (Convert.ToInt32(lCommand.ExecuteScalar()) > 0)
                    {
                        return null;
                    }
                }

                // Candidates are limited-visit subscriptions with visits left that are active on
                // the reservation day: begun by then, and with no end or an end on or after it.
                // Subscriptions not blocked by an open remainder come first, because false sorts
                // before true. Then comes the one ending soonest, with open-ended ones last, then
                // the earliest begun.
                DateTime lDay = StartTime.Date;
                foreach (DLMember.STMEMBERPAYRow lRow in Member.Subscriptions.GetData
                    .Where(row => row.sub_type == (int)SubType.VisitsLimited &&
                          !row.Ismax_visits_leftNull() && row.max_visits_left > 0 &&
                          row.sub_begin.Date <= lDay && (row.Issub_endNull() || row.sub_end.Date >= lDay))
                    .OrderBy(row => Member.Subscriptions.IsBlockedByRemainder(row))
                    .ThenBy(row => row.Issub_endNull() ? DateTime.MaxValue : row.sub_end)
                    .ThenBy(row => row.sub_begin))
                {
                    MemberSubscription lSubscription = new MemberSubscription(ConnectedUser, lRow, Member);
                    int lQuantity;
                    // Visit and scan cards take one visit whatever the quantity. Reservation cards
                    // take one per place, but only in groups that subtract visits and do not
                    // subtract them at booking time. Any other card type is skipped.
                    switch (lSubscription.Subscription.TurncardType)
                    {
                        case TurnCardType.Visits:
                        case TurnCardType.Scans:
                            lQuantity = 1;
                            break;
                        case TurnCardType.Reservations:
                            if (!CalendarGroup.SubstractVisit || CalendarGroup.SubstractVisitImmediate)
                            {
                                continue;
                            }
                            lQuantity = Quantity;
                            break;
                        default:
                            continue;
                    }

                    // The first candidate with enough visits left and access to this calendar item
                    // wins. Example: for quantity 2 on reservation cards, a card with 1 visit left
                    // is skipped, and a later card with 5 left is returned with quantity 2. If
                    // none fits, the result is null.
                    if (lQuantity <= (lSubscription.MaxVisitsLeft ?? 0) && CalendarItem.HasAccessReservation(lSubscription))
                    {
                        return (lSubscription, lQuantity);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Debits the pending visit triggered by checking in for a reservation
        /// purchased with an additional pass. Returns null when nothing
        /// is debited so the admin front end shows no balloon.
        /// </summary>
        public string DebitVisitAfterwards(string aEmployee)
        {
            (MemberSubscription lSubscription, int lQuantity)? lDebit = PendingVisitDebit;
            // Nothing is written when no pending debit exists.
            if (lDebit == null)
            {
                return null;
            }

            MemberSubscription lMemberPayment = lDebit.Value.lSubscription;
            int lMaxVisits = lDebit.Value.lQuantity;
            // Note attached to the debit: the check-in label, the reservation start as dd/MM
            // HH:mm, and the employee name in brackets.
            string lCheckInDate =
                $"{Translate("LBLCHECKIN")} {StartTime:dd/MM HH:mm} ({aEmployee})";
            // When the subscription refuses the debit, no member log row is written and the visit
            // count stays unchanged.
            if (!lMemberPayment.SubstractVisits(lMaxVisits, false, lCheckInDate))
            {
                return null;
            }

            int lClubId = CalendarGroup.OwnerId;
            string lPassName =
                lMemberPayment.Subscription.DescriptionTranslation(Member.LanguageId);
            using (STMEMBERLOGTableAdapter lTableAdapter = TableAdapters.MemberLogTableAdapter)
            {
                // Records the debit in the member's visit log, linked to the subscription, the
                // club, the pass name and this reservation. The text is the count plus the
                // translated visit label for one, or the reservations label for more.
                lTableAdapter.Insert(MemberId, StartTime, null, lMemberPayment.GetStatusDescription, 0,
                                     lMemberPayment.Id, $"{lMaxVisits} {Translate(lMaxVisits == 1 ? "lblVisit" : "lblReservations")}", 0, string.Empty, null, lClubId, lPassName,
                                     Id, aEmployee, string.Empty);
            }

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                       @"UPDATE Member.STMEMBER
SET count_visits = ISNULL(count_visits, 0) + 1,
    last_visit = CASE WHEN last_visit IS NULL OR last_visit < @visit THEN @visit ELSE last_visit END
WHERE member_id = @member", lConnection))
            {
                lCommand.Parameters.AddWithValue("@visit", StartTime);
                lCommand.Parameters.AddWithValue("@member", MemberId);
                lCommand.ExecuteNonQuery();
            }

            // Result shown to staff: the pass name in the member's language and the visits left
            // after the debit, for example "Pass: 4".
            return $"{lPassName}: {lMemberPayment.MaxVisitsLeft}";
        }

        /// <summary>
        /// Records this reservation as one unique visit in the
        /// engagement module when the module is enabled. Never throws.
        /// </summary>
        private void RecordEngagementVisit()
        {
            try
            {
                // Members with an id below 1 and reservations on future days are not recorded;
                // today and past days are.
                if (MemberId <= 0 || StartTime.Date > ConnectedUser.Today)
                {
                    return;
                }

                // A missing calendar group yields club 0, and the service decides whether the
                // module is enabled for that club. Any exception is logged and swallowed, so
                // check-in and presence updates never fail because of this step.
                int lClubId = CalendarGroup?.OwnerId ?? 0;
                Engagement.EngagementService lService = new Engagement.EngagementService(ConnectedUser);
                if (lService.IsEnabled(lClubId))
                {
                    lService.RecordVisit(MemberId, lClubId,
                        Engagement.VisitSource.Reservation, aVisitDate: StartTime.Date);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "RecordEngagementVisit", "");
            }
        }

        /// <summary>
        /// Update quantity on reservation
        /// </summary>
        /// <param name="quantity"></param>
        public void UpdateReservationQuantity(int quantity)
        {
            // The amount is recalculated before the quantity is stored. UpdateAmountForQuantity
            // compares the new quantity with the one still in the row and returns early when they
            // match, so storing the quantity first would leave the amount at the old total.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                UpdateAmountForQuantity(quantity);
                DLMemberReservations.UpdateQuantity(lConnection, quantity, Id);
                _row.quantity = quantity;
            }
        }

        /// <summary>
        /// Update reservation as eInvoiced
        /// </summary>
        /// <param name="aInvoiceId"></param>
        public void SetInvoiced(int aInvoiceId)
        {
            using (STMEMBERSETTableAdapter lTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                // Stores the invoice id in the database and mirrors it in the row.
                lTableAdapter.SetInvoiced(aInvoiceId, Id);
                _row.invoice_id = aInvoiceId;
            }
        }

        /// <summary>
        /// Number of persons booked with this reservation
        /// </summary>
        public int Quantity
        {
            get
            {
                // The setter follows the same order as UpdateReservationQuantity: first the
                // amount, while the row still holds the old quantity, then the new quantity in the
                // database, then in the row.
                return _row.quantity;
            }
            set
            {
                UpdateAmountForQuantity(value);
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberReservations.UpdateQuantity(lConnection, value, Id);
                }

                _row.quantity = value;
            }
        }

        /// <summary>
        /// Total reservatiion cost
        /// </summary>
        public decimal TotalCost => (Amount ?? ConnectedUser.RoundMoney(CostPrice.GetValueOrDefault() * Quantity));

        /// <summary>
        /// Changes the reservation amount to the new P X Q value.
        /// </summary>
        /// <param name="aNewQuantity"></param>
        private void UpdateAmountForQuantity(int aNewQuantity)
        {
            // Scales the stored amount to the new quantity instead of recalculating from the price
            // list, so a discounted amount keeps its per-place value. Example: amount 30 for 3
            // places reduced to 2 gives 30 / 3 * 2 = 20. With no amount, or with a stored quantity
            // of 0 (which would divide by zero), the item cost with the member's reduction times
            // the new quantity is used.
            int lCurrentQuantity = _row.quantity;
            if (lCurrentQuantity == aNewQuantity)
            {
                return;
            }
            
            decimal lAmount = Amount.HasValue && lCurrentQuantity > 0 ? ConnectedUser.RoundMoney(Amount.Value / lCurrentQuantity * aNewQuantity) : ConnectedUser.RoundMoney(CalendarItem.CostWithReduction(Member) * aNewQuantity);

            using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                lSetTableAdapter.UpdateAmount(lAmount, Id);
                _row.amount = lAmount;
            }
        }

        /// <summary>
        /// Visits used on reservation
        /// </summary>
        public int VisitsUsed
        {
            get
            {
                // A null column counts as zero visits used. The setter writes the database before
                // the row.
                return _row.Isvisits_usedNull() ? 0 : _row.visits_used;
            }
            set
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberReservations.UpdateVisitsUsed(lConnection, value, Id);
                }

                _row.visits_used = value;
            }
        }

        /// <summary>
        /// Sequence number of payment on member that was user
        /// </summary>
        public int? PaySequence => !_row.Ispay_sequenceNull() ? _row.pay_sequence : (int?)null;

        public int CalendarGroupId => _row.cal_group_id;

        /// <summary>
        /// Looked up by CalendarGroupId in the connected user's group list on every access; it is
        /// not cached on this instance.
        /// </summary>
        public CalendarGroup CalendarGroup => ConnectedUser.CalendarGroups.FindById(CalendarGroupId);

        /// <summary>
        /// Webshop order for this reservation, if avaialble
        /// </summary>
        public int? OrderId
        {
            get
            {
                // The setter assigns the row only and reads value.Value, so it must be given a
                // non-null id. UpdateOrder is what persists an order id.
                return !_row.Isweb_order_idNull() ? _row.web_order_id : (int?)null;
            }

            set
            {
                _row.web_order_id = value.Value;
            }
        }

        /// <summary>
        /// Points for this reservation
        /// </summary>
        public int Points
        {
            get
            {
                // Null points read as 0, which CheckIn treats as "not yet awarded". The setter
                // writes the database first, then the row.
                return (_row.IspointsNull() ? 0 : _row.points);
            }
            set
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberReservations.UpdatePoints(lConnection, value, Id);
                }

                _row.points = value;
            }
        }

        /// <summary>
        /// Monetary amount that is to be charged to pay the remainder for this reservation
        /// </summary>
        public decimal Remainder
        {
            get
            {
                // The amount still to pay. With an amount set, it is Amount minus charged.
                // Otherwise it is the stored cost price minus charged, and zero when neither is
                // present. Example: amount 40 with 25 charged gives 15. An overpayment gives a
                // negative value, which HasOpenRemainder treats as settled.
                decimal lAmountCharged = default(decimal);
                if (!_row.Isamount_chargedNull())
                {
                    lAmountCharged = _row.amount_charged;
                }

                if (Amount != null)
                {
                    return Amount.Value - lAmountCharged;
                }

                if (CostPrice != null && CostPrice != default(decimal))
                {
                    return CostPrice.Value - lAmountCharged;
                }

                return Decimal.Zero;
            }
        }

        public void ClearPayRemainderUrl()
        {
            // Writes the current order id back with a null pay URL in the database, so a new link
            // can be generated later. The URL held in the row is left as it was.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                DLMemberReservations.UpdateOrderId(lConnection, OrderId, null, Id);
            }
        }

        /// <summary>
        /// Url to pay remainder of reservation
        /// </summary>
        public string PayRemainderUrl
        {
            get
            {
                // The getter turns null into an empty string. The setter only changes the row;
                // UpdateOrder sets it and persists it as well.
                return (_row.Ispay_order_urlNull() ? string.Empty : _row.pay_order_url);
            }
            set
            {
                _row.pay_order_url = value;
            }
        }

        /// <summary>
        /// Create special pay link
        /// </summary>
        /// <returns></returns>
        public Order GeneratePayRemainderUrl(decimal amount, string paymentEndPointUrl = "", bool hasMobileAppRequest = false, bool hasWidgetRequest = false, List<Reservation> aCategoryReservations = null, ReservationActionCodeResult aActionCode = null)
        {
            // No new link is made when the reservation already has an order with a stored pay URL,
            // or when the club has no webshop. A null result tells the caller that no order was
            // created.
            if (OrderId.HasValue && !_row.Ispay_order_urlNull() && _row.pay_order_url.Length > 0)
            {
                return null;
            }

            if (!ConnectedUser.HasWebshopInstalled(CalendarGroup.OwnerId))
            {
                return null;
            }

            // A promo code applies only to a single-reservation order. With category reservations
            // the discount is ignored and each reservation keeps its own amount.
            bool    lApplyActionCode = aActionCode != null && aActionCode.Accepted && (aCategoryReservations == null || aCategoryReservations.Count == 0);
            decimal lDiscount        = lApplyActionCode ? aActionCode.Discount : Decimal.Zero;
            // The amount passed in includes the transaction cost, and what remains after
            // subtracting it must be positive or no order is created. Example: 10.00 with a 0.50
            // cost leaves 9.50.
            if (amount - ConnectedUser.TransactionCost(CalendarGroup.OwnerId) <= Decimal.Zero)
            {
                return null;
            }

            // The order is created empty and its amount is set afterwards. The transaction cost is
            // looked up again by the order's owner, which is the same club.
            Order   lCoreOrder     = ConnectedUser.OrderFactory.Add(MemberId, CalendarGroup.OwnerId, "", "PPU", "", "");
            decimal lBaseAmount    = amount - ConnectedUser.TransactionCost(lCoreOrder.OwnerId);
            // The discount is taken off the base amount and floored at zero: base 9.50 with a
            // discount of 12.00 gives 0.
            lCoreOrder.Amount = Math.Max(Decimal.Zero, lBaseAmount - lDiscount);
            lCoreOrder.Update();

            // With category reservations, the order gets one item per reservation, each with its
            // own quantity, amount and start time, and this reservation's Amount is left
            // unchanged.
            if (aCategoryReservations != null && aCategoryReservations.Count > 0)
            {
                foreach (Reservation lCategoryReservation in aCategoryReservations)
                {
                    string lItemDescription = lCategoryReservation.Quantity != 1
                                                  ? $"#{lCategoryReservation.Quantity} {lCategoryReservation.DescriptionWithPriceCategory} {lCategoryReservation.StartTime:dd-MM-yyyy HH:mm}"
                                                  : $"{lCategoryReservation.DescriptionWithPriceCategory} {lCategoryReservation.StartTime:dd-MM-yyyy HH:mm}";
                    lCoreOrder.AddOrderItem(Order.OrderItemType.RESERVATION, lCategoryReservation.Id, lCategoryReservation.Quantity,
                                            lCategoryReservation.Amount.GetValueOrDefault(), lItemDescription);
                }
            }
            else
            {
                // The single-reservation item uses the price-category text when a price id is set,
                // and a "#n " prefix for more than one place, for example "#3 Swim - Child"
                // followed by the start time.
                string lDescription = SetPriceId.HasValue ? $"{DescriptionWithPriceCategory} {StartTime:dd-MM-yyyy HH:mm}" : FullDescription;
                if (Quantity != 1)
                {
                    lDescription = $"#{Quantity} {lDescription}";
                }

                // The reservation amount becomes the order amount and is persisted before the
                // items are added. With a promo code, the item carries the base amount and a
                // negative promo line carries the difference. Base 9.50 and order 7.50 give a 9.50
                // item and a -2.00 promo line, which add up to the order amount.
                Amount = lCoreOrder.Amount;
                using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
                {
                    lSetTableAdapter.UpdateAmount(Amount, Id);
                    lCoreOrder.AddOrderItem(Order.OrderItemType.RESERVATION, Id, Quantity, lApplyActionCode ? lBaseAmount : Amount.Value, lDescription);
                    if (lApplyActionCode)
                    {
                        lCoreOrder.AddOrderItem(Order.OrderItemType.PROMOCODE, aActionCode.Action.Id, 1, (lBaseAmount - lCoreOrder.Amount) * Decimal.MinusOne,
                                                Translate("lblpromocode") + " " + aActionCode.Action.PromoCode);
                    }
                }
            }

            // Transaction cost is added only to orders with something to pay, so a fully
            // discounted order carries no extra cost.
            if (lCoreOrder.Amount > Decimal.Zero)
            {
                lCoreOrder.AddTransactionCost();
            }

            // The order id is set on the row before the request because it is sent in the request
            // body. Within this method it reaches the database only through UpdateOrder, once a
            // payment URL comes back.
            OrderId = lCoreOrder.Id;
            if (string.IsNullOrWhiteSpace(paymentEndPointUrl))
            {
                // Without an endpoint from the caller, the club's core-site createpaymentlink API
                // is called.
                paymentEndPointUrl = ConnectedUser.GetBaseUrlCore(CalendarGroup.OwnerId, true) + "/api/v1/purchase/order/createpaymentlink";
            }

            // Synchronous JSON POST. Nothing here catches network or HTTP errors, so a
            // WebException from GetResponse reaches the caller after the order has already been
            // created.
            HttpWebRequest lHttpWebRequest = (HttpWebRequest)WebRequest.Create(paymentEndPointUrl);
            lHttpWebRequest.ContentType = "application/json";
            lHttpWebRequest.Method = "POST";
            string lJsonRequest =
                JsonConvert.SerializeObject(new
                                        {
                                            OrderId = OrderId,
                                            MemberId = MemberId,
                                            HasMobileAppRequest = hasMobileAppRequest,
                                            HasWidgetRequest = hasWidgetRequest
                                        });

            using (StreamWriter lStreamWriter = new StreamWriter(lHttpWebRequest.GetRequestStream()))
            {
                lStreamWriter.Write(lJsonRequest);
                lStreamWriter.Flush();
            }

            using (HttpWebResponse lHttpWebResponse = (HttpWebResponse)lHttpWebRequest.GetResponse())
            using (Stream lStream = lHttpWebResponse.GetResponseStream())
            using (StreamReader lStreamReader = new StreamReader(lStream))
            {
                // The body is parsed as a Mollie response model. Only the MolliePaymentUrl status
                // carries a link in Message. That link is stored on the row and, through
                // UpdateOrder, on this reservation and every other category reservation. Any other
                // status still returns the order, but no link is stored.
                MollieResponseModelDT lMollieResponseModelDT = JsonConvert.DeserializeObject<MollieResponseModelDT>(lStreamReader.ReadToEnd());
                if (lMollieResponseModelDT.StatusCode == MollieResponseCodeEnum.MolliePaymentUrl)
                {
                    _row.pay_order_url = lMollieResponseModelDT.Message;
                    UpdateOrder(lCoreOrder.Id, lMollieResponseModelDT.Message);
                    UpdateCategoryReservationOrders(aCategoryReservations, lCoreOrder.Id, lMollieResponseModelDT.Message);
                }

                return lCoreOrder;
            }
        }

        /// <summary>
        /// Links the other reservations of a multi-category booking to the same order and pay URL.
        /// This reservation is skipped because it was updated just before, and a null list means a
        /// single booking.
        /// </summary>
        private void UpdateCategoryReservationOrders(List<Reservation> aCategoryReservations, int aOrderId, string aPayUrl)
        {
            if (aCategoryReservations == null)
            {
                return;
            }

            foreach (Reservation lReservation in aCategoryReservations)
            {
                if (lReservation.Id != Id)
                {
                    lReservation.UpdateOrder(aOrderId, aPayUrl);
                }
            }
        }

        public void UpdateOrder(int orderId, string payUrl)
        {
            // Memory first, then the database with the same values, so row and table agree.
            PayRemainderUrl = payUrl;
            OrderId         = orderId;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                DLMemberReservations.UpdateOrderId(lConnection, OrderId, PayRemainderUrl, Id);
            }
        }

        /// <summary>
        /// Url to pay reservation remainder is valid until
        /// </summary>
        public DateTime PayUrlValidUntil => BookedOn.AddMinutes(60);

        /// <summary>
        /// PayUrlValidUntil is fixed at 60 minutes after the booking moment. This property converts
        /// what is left into whole seconds, clamped at zero once that time has passed: booked 45
        /// minutes ago gives 900, booked 70 minutes ago gives 0.
        /// </summary>
        public int PayUrlValidUntilSeconds
        {
            get
            {
                var validTimeSeconds = (int)PayUrlValidUntil.Subtract(Now).TotalSeconds;
                if (validTimeSeconds <= 0)
                {
                    validTimeSeconds = 0;
                }

                return validTimeSeconds;
            }
        }

        /// <summary>
        /// Amount of money for reservation to charge
        /// </summary>
        public decimal? Amount
        {
            get
            {
                // The getter maps a null column to no amount. The setter changes the row only;
                // callers such as UpdateAmount and GeneratePayRemainderUrl write the database
                // themselves.
                return (!_row.IsamountNull() ? _row.amount : (decimal?)null);
            }
            set
            {
                if (value == null)
                {
                    _row.SetamountNull();
                }
                else
                {
                    _row.amount = value.Value;
                }
            }
        }

        public ReturnModel UpdateAmount(decimal? aAmount, string aUpdatedBy)
        {
            try
            {
                // Negative amounts are refused with an error model; null is accepted and clears
                // the amount.
                if (aAmount.HasValue && aAmount.Value < 0)
                {
                    return new ReturnModel("Amount cannot be negative", ReturnCodes.Error);
                }

                decimal? lOldAmount = Amount;
                // An unchanged value, including null to null, returns success without a database
                // write or history line.
                if (lOldAmount == aAmount)
                {
                    return new ReturnModel();
                }

                using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
                {
                    // Writes the database first, then the row, then a history line on the calendar
                    // item with the old and new amount formatted without currency rule. A missing
                    // amount is logged as empty, and the field label is cut to 20 characters.
                    lSetTableAdapter.UpdateAmount(aAmount, Id);
                    Amount = aAmount;

                    CalendarItem.InsertLogging(aUpdatedBy, Truncate(TranslateOr("lblamount", "Bedrag"), 20),
                        lOldAmount.HasValue ? ConnectedUser.RoundMoneyNoRuleCurrency(lOldAmount.Value) : string.Empty,
                        aAmount.HasValue ? ConnectedUser.RoundMoneyNoRuleCurrency(aAmount.Value) : string.Empty, MemberId);

                    return new ReturnModel();
                }
            }
            catch (Exception ex)
            {
                // Any exception is returned as an error model rather than thrown.
                return new ReturnModel(ex);
            }
        }

        /// <summary>
        /// Amount that was loaded onto the card
        /// </summary>
        public decimal? AmountCharged
        {
            get
            {
                // Maps null both ways; the setter changes the row only, while Pay and the
                // cancellation and refund paths persist the charged amount.
                return (!_row.Isamount_chargedNull() ? _row.amount_charged : (decimal?)null);
            }
            set
            {
                if (value == null)
                {
                    _row.Setamount_chargedNull();
                }
                else
                {
                    _row.amount_charged = value.Value;
                }
            }
        }

        /// <summary>
        /// Amount refunded
        /// </summary>
        public decimal? AmountRefunded
        {
            get
            {
                // Running total refunded so far. PersistRefund and the club-balance branch of
                // InternalCancelReservation raise it, and AmountRefundable subtracts it from the
                // amount charged.
                return (!_row.Isamount_refundedNull() ? _row.amount_refunded : (decimal?)null);
            }
            set
            {
                if (value == null)
                {
                    _row.Setamount_refundedNull();
                }
                else
                {
                    _row.amount_refunded = value.Value;
                }
            }
        }

        /// <summary>
        /// True if reservation is not paid 
        /// </summary>
        public bool NeedsToBePaid
        {
            get
            {
                // Example with cost 20 and nothing charged: with no amount override the
                // reservation must be paid; with an amount of 0 it is free and need not be; with
                // amount 15 it must be paid. Any non-zero charged amount means it is not to be
                // paid, even when it is less than the cost.
                if (CostPrice != null && CostPrice > default(decimal) && AmountCharged.GetValueOrDefault() == default(decimal)) // Reservation needs to be paid for if it has cost set but nothing paid yet
                {
                    if (!_row.IsamountNull()) // Reservation has an amount set, it needs to be paid when that amount is positive
                    {
                        return Amount > default(decimal);
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True if reservation has not been completely paid
        /// </summary>
        public bool HasOpenRemainder
        {
            get
            {
                // Only a positive remainder is open; zero or an overpayment counts as settled.
                return Remainder > Decimal.Zero;
            }
        }

        /// <summary>
        /// Every log type except Manual carries a payment deadline.
        /// </summary>
        public bool HasPaymentDeadline => (LogType != LogType.Manual);

        /// <summary>
        /// The cost of the reservation (before possible reductions through receivingMemberCategories)
        /// </summary>
        public decimal? CostPrice
        {
            get
            {
                // Stored cost before reductions, null when the row has none. Remainder,
                // NeedsToBePaid and TotalCost fall back on it when no Amount is set.
                return (!_row.IscostNull() ? _row.cost : (decimal?)null);
            }
            set
            {
                if (value == null)
                {
                    _row.SetcostNull();
                }
                else
                {
                    _row.cost = value.Value;
                }
            }
        }

        /// <summary>
        /// Description of booking status of the reservation
        /// </summary>
        public string BookingStatus
        {
            get
            {
                // Free text such as the "paid with" status written by Pay. Null reads as empty,
                // and the setter changes the row only.
                return (!_row.Isbooking_statusNull() ? _row.booking_status : string.Empty);
            }
            set
            {
                _row.booking_status = value;
            }
        }

        /// <summary>
        /// Answer on reservation popup
        /// </summary>
        public string PopupAnswer
        {
            get
            {
                return (!_row.Ispopup_answerNull() ? _row.popup_answer : string.Empty);
            }
            set
            {
                _row.popup_answer = value;
            }
        }

        /// <summary>
        /// Id of reservation popup
        /// </summary>
        public int? PopupId
        {
            get
            {
                return (!_row.Ispopup_idNull() ? _row.popup_id : (int?)null);
            }
            set
            {
                if (value == null)
                {
                    _row.Setpopup_idNull();
                }
                else
                {
                    _row.popup_id = value.Value;
                }
            }
        }

        /// <summary>
        /// key of web order
        /// </summary>
        public int? WebOrderId
        {
            get
            {
                // Read-only view of the same column as OrderId; CanRefundOnline, RefundOnline,
                // HasActionCodeOnOrder and the POS refund line use it.
                return (!_row.Isweb_order_idNull() ? _row.web_order_id : (int?)null);
            }
        }

        /// <summary>
        /// Date the reservation has been refunded
        /// </summary>
        public DateTime Refunded
        {
            get
            {
                // Returns DateTime's default value when no refund date is stored; IsRefunded tells
                // the two cases apart.
                return (!_row.IsrefundedNull() ? _row.refunded : default(DateTime));
            }
        }

        /// <summary>
        /// Set/Get whether reservation is cancelled by member
        /// </summary>
        public bool Cancelled
        {
            get
            {
                return _row.cancelled;
            }
            set
            {
                // Writes only the cancelled flag with Now as cancellation date, passing through
                // the stored charged and refunded amounts and no reason. Money, visits, the
                // waiting list and emails are not handled here; Cancel does that.
                using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
                {
                    DateTime? lRefunded = !_row.IsrefundedNull() ? _row.refunded : (DateTime? )null;
                    lSetTableAdapter.CancelReservation(value, Now, AmountCharged, lRefunded, AmountRefunded, null, string.Empty, Id);
                    _row.cancelled = value;
                }
            }
        }

        /// <summary>
        /// Short name of member
        /// </summary>
        public string ShortName
        {
            get
            {
                // Read at the global level (owner 0). "0" gives the full name, "2" the first word,
                // and anything else the first word plus the initial of what follows. Example "Ann
                // Peeters": "2" gives "Ann", the default gives "Ann P.". A name without a space
                // comes back whole and trimmed for every setting.
                string shortNameType = GetParameterValue("planner_shortname_type", 0);

                if (shortNameType == "0")
                {
                    return FullName.Trim();
                }

                if (shortNameType == "2" && FullName.Contains(" "))
                {
                    return FullName.Substring(0, FullName.IndexOf(" ") + 1).Trim();
                }

                if (FullName.Contains(" "))
                {
                    var tempName = FullName.Substring(0, FullName.IndexOf(" ") + 1);
                    // A name ending in its first space has nothing after it, so no initial is
                    // added.
                    if (FullName.Length > FullName.IndexOf(" ") + 1)
                    {
                        tempName += FullName.Substring(FullName.IndexOf(" ") + 1, 1) + ".";
                    }

                    return tempName.Trim();
                }

                return FullName.Trim();
            }
        }
                
		#region method for cancelling
		internal void SaveVisitsReturned(int aVisitsReturned)
        {
            // Stores how many visits went back to the member on cancellation. A failure is logged
            // and swallowed, so the cancellation already written is not undone by this write.
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "UPDATE Member.STMEMBERSET SET visits_returned = @visits WHERE set_sequence_no = @id",
                    lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.Add("@visits", SqlDbType.Int).Value = aVisitsReturned;
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = Id;
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SaveVisitsReturned", "");
            }
        }

        public string CancelVisitsText(int? aVisitsReturned, string aLanguageId)
        {
            // Null means the visit question did not apply and yields no text. 0 means the member
            // got nothing back. A positive count is inserted into the credits or visits text, and
            // its plural is resolved for that number.
            if (!aVisitsReturned.HasValue)
            {
                return string.Empty;
            }

            if (aVisitsReturned.Value == 0)
            {
                return Translate("lblCancelVisitNotReturned", aLanguageId);
            }

            bool hasProgram = HasProgram && CalendarItem.Program.HasCreditsUsed;
            return ClubUtilities.ResolvePlural(Translate(hasProgram ? "lblCancelCreditsReturned" : "lblCancelVisitsReturned", aLanguageId,
                                                     aVisitsReturned.Value.ToString(),
                                                     string.Empty, string.Empty, string.Empty),
                                 aVisitsReturned.Value);
        }

        public ReturnModel AskReturnVisitsOrCredit(string aLanguageId)
        {
            // Answers No with an empty message unless the group takes visits at booking time. In
            // that case, used visits lead to a question about credits (when the program uses
            // credits) or visits. Without used visits, a non-zero charged amount leads to a
            // question about giving that amount back as credit.
            ReturnModel lReturnModel = new ReturnModel { ReturnCode = ReturnCodes.No, Message = string.Empty };
            if (CalendarGroup.SubstractVisitImmediate && VisitsUsed != 0)
            {
                lReturnModel.ReturnCode = ReturnCodes.Yes;
                if (HasProgram && CalendarItem.Program.HasCreditsUsed)
                {
                    lReturnModel.Message = Translate("msgCreditsCancelReservationAdd", aLanguageId, VisitsUsed.ToString(), string.Empty, string.Empty, string.Empty);
                }
                else
                {
                    lReturnModel.Message = Translate("msgVisitCancelReservationAdd", aLanguageId);
                }
            }
            else if (CalendarGroup.SubstractVisitImmediate)
            {
                if (AmountCharged.HasValue && AmountCharged.Value != Decimal.Zero)
                {
                    lReturnModel.ReturnCode = ReturnCodes.Yes;
                    lReturnModel.Message = Translate("msgCreditBack", aLanguageId, ConnectedUser.RoundMoneyCurrency(AmountCharged.Value), string.Empty, string.Empty, string.Empty);
                }
            }

            return lReturnModel;
        }

        #region EVC refund

        /// <summary>
        /// Amount charged that can still be given back as refund
        /// </summary>
        public decimal AmountRefundable => AmountCharged.GetValueOrDefault() - AmountRefunded.GetValueOrDefault();

        /// <summary>
        /// True when parameter reservation_refund_type selects creditnote as refund method
        /// </summary>
        public bool RefundsAsCreditNote => GetParameterValue("reservation_refund_type", 0) == "2";

        /// <summary>
        /// True when payment went through online payment provider
        /// </summary>
        public bool CanRefundOnline => ConnectedUser.HasWebshopInstalled(CalendarGroup.OwnerId) && WebOrderId is > 0;

        /// <summary>
        /// True when parameter enable_member_credit selects club balance as refund method
        /// </summary>
        public bool CanRefundToClubBalance => GetParameterValue("enable_member_credit", CalendarGroup.OwnerId) == "1";

        /// <summary>
        /// True when there is still an amount to refund and at least one safe refund method available
        /// </summary>
        public bool IsRefundable => AmountRefundable > decimal.Zero && (RefundsAsCreditNote || CanRefundOnline || CanRefundToClubBalance);

        /// <summary>
        /// Sends reservation amount back to the member, either via payment provider or club balance,
        /// optionally cancels the reservation afterwards.
        /// </summary>
        public ReturnModel SendRefundRequest(decimal amount, bool cancelReservation, int? cancelReasonId, Employee employee = null)
        {
            // The route follows the reservation_refund_type parameter: credit note when it is "2",
            // otherwise online. Cancelling refunds against all places; otherwise no places change.
            // AmountRefundable is charged minus refunded, e.g. 50 charged with 20 refunded leaves
            // 30. IsRefundable also needs a credit-note setting, a webshop order, or club balance
            // enabled.
            return Refund(amount, RefundsAsCreditNote ? ReservationRefundMethod.CreditNote : ReservationRefundMethod.Online, cancelReservation ? Quantity : 0, cancelReasonId, employee);
        }

        public ReturnModel CreateCreditNote(decimal amount, bool cancelReservation, int? cancelReasonId, Employee employee = null)
        {
            // Forces the credit-note route; RefundAsCreditNote still refuses it when the parameter
            // does not select credit notes.
            return Refund(amount, ReservationRefundMethod.CreditNote, cancelReservation ? Quantity : 0, cancelReasonId, employee);
        }

        public ReturnModel Refund(decimal aAmount, ReservationRefundMethod aMethod, int aPlacesToCancel, int? aCancelReasonId, Employee aEmployee = null, int aPayId = 0)
        {
            try
            {
                // An employee without planner reservation rights is refused. A null employee means
                // the member acts, and no rights are checked.
                if (aEmployee != null && !aEmployee.AllowPlannerReservation)
                {
                    return ReturnModelNoAccessEmployee;
                }

                // Nothing charged means nothing to refund, whichever route is asked for.
                if (!AmountCharged.HasValue || AmountCharged.Value == Decimal.Zero)
                {
                    return new ReturnModel("No amount available to refund", ReturnCodes.Error);
                }

                // A refund on a chosen pay method only needs a refundable amount left. Every other
                // route also needs IsRefundable, which requires at least one configured refund
                // route.
                if (aMethod == ReservationRefundMethod.PayMethod ? AmountRefundable <= Decimal.Zero : !IsRefundable)
                {
                    return new ReturnModel("Amount not refundable", ReturnCodes.Error);
                }

                // The chosen pay method must exist in the connected user's list.
                if (aMethod == ReservationRefundMethod.PayMethod && ConnectedUser.PayMethods.FindById(aPayId) == null)
                {
                    return new ReturnModel("Unknown payment method", ReturnCodes.Error);
                }

                // The requested amount must be positive and at most what is left. Example: with 50
                // charged and 20 refunded, asking 40 is refused because only 30 remains.
                if (aAmount <= Decimal.Zero)
                {
                    return new ReturnModel("Refundamount must be higher than zero", ReturnCodes.Error);
                }

                if (aAmount > AmountRefundable)
                {
                    return new ReturnModel("Refundamount cannot be bigger then amount charged for reservation", ReturnCodes.Error);
                }

                // Places are clamped into 0..Quantity: asking 5 places on 3 gives 3, and a
                // negative count gives 0.
                int lPlaces = Math.Max(0, Math.Min(aPlacesToCancel, Quantity));
                // The language and the refunder name come from the employee when one acts,
                // otherwise from the member; the name is cut to 50 characters for the logs.
                string  lLanguageId = aEmployee != null ? aEmployee.LanguageId : Member.LanguageId;
                string  lRefundedBy = Truncate(aEmployee != null ? aEmployee.FullName : Member.FullName, 50);
                ReturnModel lReturnModel;
                switch (aMethod)
                {
                    case ReservationRefundMethod.CreditNote:
                        lReturnModel = RefundAsCreditNote(aAmount, aCancelReasonId, lRefundedBy, lLanguageId);
                        break;
                    case ReservationRefundMethod.ClubBalance:
                        lReturnModel = RefundToClubBalance(aAmount, lRefundedBy, lLanguageId);
                        break;
                    case ReservationRefundMethod.PayMethod:
                        lReturnModel = RefundOnPayMethod(aAmount, aPayId, lRefundedBy, lLanguageId);
                        break;
                    default:
                        lReturnModel = RefundOnline(aAmount, lRefundedBy, lLanguageId);
                        break;
                }

                // An error from the refund route stops here, before the reservation row, quantity
                // or logs change.
                if (lReturnModel.ReturnCode == ReturnCodes.Error)
                {
                    return lReturnModel;
                }

                int lQuantityBefore = Quantity;
                // Decided before PersistRefund, which may cancel the reservation and lower the
                // quantity. Only a refund that cancels every place of a still-active reservation
                // on a package anchor releases the unpaid sibling reservations.
                bool lSeriesAnchorReleased = lPlaces > 0 && lPlaces >= Quantity && !Cancelled && IsSeriesAnchor;
                PersistRefund(aAmount, lPlaces, aCancelReasonId);
                LogRefund(aAmount, lQuantityBefore, lPlaces, aMethod, aCancelReasonId, lRefundedBy, lReturnModel.Message, aPayId);
                if (lSeriesAnchorReleased)
                {
                    CancelFreeSeriesSiblings(CalendarItem, MemberId, lRefundedBy);
                }

                return lReturnModel;
            }
            catch (Exception ex)
            {
                // Exceptions, including those raised while calling the payment provider, become an
                // error model.
                return new ReturnModel(ex);
            }
        }

        // Places the member can cancel themselves online on this reservation
        public int PlacesCancellableOnline
        {
            get
            {
                try
                {
                    // The feature is off unless the club parameter is "1".
                    if (GetParameterValue(CancelPlacesOnlineParameter, CalendarGroup.OwnerId) != "1")
                    {
                        return 0;
                    }

                    // A full cancellation doesn't need partial logic
                    if (Cancelled || CalendarItem.Cancelled || Quantity <= 1 || VisitsUsed > 0)
                    {
                        // Only active reservations on active items with more than one place and no
                        // used visits can shrink. A single place means a full cancellation, which
                        // Cancel handles.
                        return 0;
                    }

                    if (CalendarItem.SeriesId.HasValue || BookingGroupId.HasValue)
                    {
                        // Package items and group bookings are never partly cancellable online.
                        return 0;
                    }

                    if (HasProgram && CalendarItem.Program.Mandatory2ndMember)
                    {
                        // Programs that require a second member are excluded.
                        return 0;
                    }

                    if (HasActionCodeOnOrder)
                    {
                        // A reservation whose web order carries a promo code is excluded.
                        return 0;
                    }

                    if (new Spots.SpotEngine(ConnectedUser).SpotNumberText(Id).Length > 0)
                    {
                        // A reservation with an assigned spot number is excluded.
                        return 0;
                    }

                    // Online partial cancellation refunds only to club balance. When cancelling
                    // one place would earn a refund and club balance is off, nothing can be
                    // cancelled.
                    if (RefundForPlaces(1) > Decimal.Zero && !CanRefundToClubBalance)
                    {
                        return 0;
                    }

                    // At least one place always remains: quantity 4 allows up to 3, and the last
                    // place goes only through a full cancellation. Any exception in the checks
                    // above is logged and yields 0.
                    return Quantity - 1;
                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex, "PlacesCancellableOnline", "");
                    return 0;
                }
            }
        }

        private bool HasActionCodeOnOrder
        {
            get
            {
                // Without a web order there is no promo code. Otherwise the order is loaded and
                // its items are searched for the PROMOCODE type, compared by enum name.
                if (!WebOrderId.HasValue || WebOrderId.Value <= 0)
                {
                    return false;
                }

                Order lOrder = new Order(ConnectedUser, WebOrderId.Value);
                return lOrder.Items.Any(i => i.ItemType == Order.OrderItemType.PROMOCODE.ToString());
            }
        }

        // The refund is based on the amount per place, that's only used
        // when a refund is due through the cancellation policy below.
        private bool PlacesRefundDue => HasProgram && CalendarItem.HasCost && AmountRefundable > Decimal.Zero && Now.AddMinutes(CalendarItem.Program.CancelUntilMinutes) <= CalendarItem.StartTime && GetParameterValue("enable_credit_return_cancel", CalendarItem.CalendarGroup.OwnerId) != "0";

        /// <summary>
        /// A refund per place is due only with a program, a cost on the item, a refundable amount,
        /// a moment at or before the program's cancel deadline (Now plus its cancel minutes not
        /// after the start), and enable_credit_return_cancel not "0". The refund is the refundable
        /// amount per place times the places, rounded to cents away from zero and capped at the
        /// refundable amount. Example: 45 refundable over 3 places, cancelling 2 gives 30; 10 over
        /// 3, cancelling 1 gives 3.33.
        /// </summary>
        public decimal RefundForPlaces(int aPlaces)
        {
            if (aPlaces <= 0 || Quantity <= 0 || !PlacesRefundDue)
            {
                return Decimal.Zero;
            }

            return Math.Min(Math.Round(AmountRefundable / Quantity * aPlaces, 2, MidpointRounding.AwayFromZero), AmountRefundable);
        }

        public ReturnModel CancelPlacesOnline(int aPlaces, int aExpectedQuantity)
        {
            // The reload, the checks and the change all run inside the lock.
            lock (_cancelPlacesLock)
            {
                try
                {
                    // A fresh copy from the database guards against stale screens. If the quantity
                    // differs from what the member saw, or the reservation is already cancelled,
                    // the member is asked to refresh and nothing changes.
                    Reservation lFresh = new Reservation(ConnectedUser, Id, Member);
                    if (lFresh.Quantity != aExpectedQuantity || lFresh.Cancelled)
                    {
                        return new ReturnModel(Member.Translate("msgResChangedRefresh"), ReturnCodes.Error);
                    }

                    // The normal cancellation deadline applies; any answer other than Yes is
                    // returned with its message as CannotBeCancelled.
                    ReturnModel lCanBeCancelled = lFresh.CanBeCancelled();
                    if (lCanBeCancelled.ReturnCode != ReturnCodes.Yes)
                    {
                        return new ReturnModel(lCanBeCancelled.Message, ReturnCodes.CannotBeCancelled);
                    }

                    // The number of places must lie between 1 and what PlacesCancellableOnline
                    // allows for the fresh copy.
                    if (aPlaces < 1 || aPlaces > lFresh.PlacesCancellableOnline)
                    {
                        return new ReturnModel(Member.Translate("msgCannotcancel"), ReturnCodes.CannotBeCancelled);
                    }

                    // The work runs on the fresh copy, so this instance keeps its old row and
                    // quantity.
                    return lFresh.InternalCancelPlacesOnline(aPlaces);
                }
                catch (Exception ex)
                {
                    return new ReturnModel(ex);
                }
            }
        }

        private ReturnModel InternalCancelPlacesOnline(int aPlaces)
        {
            int lQuantityBefore = Quantity;
            int lRemaining = lQuantityBefore - aPlaces;
            // When a refund is due, Refund with ClubBalance does the reduction itself:
            // PersistRefund lowers the quantity, refreshes the member's reservations and checks
            // the waiting list. Example: cancelling 1 of 4 places with 10 refundable gives 2.50 to
            // club balance and leaves 3 places.
            decimal lRefund = RefundForPlaces(aPlaces);
            string lRefundInfo = string.Empty;

            if (lRefund > Decimal.Zero)
            {
                // No employee is passed, so the member is logged as refunder and no employee
                // rights are checked.
                ReturnModel lRefundModel = Refund(lRefund, ReservationRefundMethod.ClubBalance, aPlaces, null);
                if (lRefundModel.ReturnCode == ReturnCodes.Error)
                {
                    return lRefundModel;
                }

                lRefundInfo = Member.Translate("msgClubBalanceChargeback", ConnectedUser.RoundMoneyNoRuleCurrency(lRefund), string.Empty, string.Empty);
            }
            else
            {
                // Without a refund, the quantity is lowered directly. The setter rescales the
                // amount, then quantity history is written on the item and on the member, and the
                // freed places go to the waiting list.
                Quantity = lRemaining;
                CalendarItem.InsertLogging(Truncate(Member.FullName, 50), Truncate(TranslateOr("LBLQUANTITY", "Aantal"), 20),
                    lQuantityBefore.ToString(), lRemaining.ToString(), MemberId);
                Member.AddHistoryLog(Truncate(Member.FullName, 50), Truncate(TranslateOr("lblCancelPlaces", "Plaatsen annuleren"), 20),
                    lQuantityBefore.ToString(), Truncate($"{lRemaining} | {FullDescription}", 100));
                Member.Reservations.Refresh();
                CalendarItem.CheckWaitingListAndUpdateItems();
            }

            // Both paths mark the calendar item as modified and end with the same confirmation
            // text, extended with the club-balance note when money went back.
            CalendarItem.UpdateLastModified();

            string lBaseDescription = Description + " " + CalendarItem.StartTimeString(Member.LanguageId);
            string lMessage = Member.Translate("msgPlacesCancelled", aPlaces, lBaseDescription, lRemaining.ToString());
            if (lRefundInfo.Length > 0)
            {
                lMessage = lMessage + " " + lRefundInfo;
            }

            SendPlacesCancelledEmail(lMessage);
            if (ConnectedUser.LoggingMode == LoggingMode.Full)
            {
                InsertLoggingInformation($"reservationId: {Id} places cancelled online: {lQuantityBefore} -> {lRemaining}, refund {lRefund}", "InternalCancelPlacesOnline");
            }

            return new ReturnModel(lMessage);
        }

        private void SendPlacesCancelledEmail(string aMessage)
        {
            try
            {
                // Only members with a valid email get the confirmation. Errors are logged, not
                // thrown, so the cancellation stands even when mail fails.
                if (!Member.HasValidEmail)
                {
                    return;
                }

                string lSubject = Member.Translate("lblPlacesCancelledSubject", Description, string.Empty, string.Empty);
                Member.SendEmail(lSubject, aMessage, string.Empty, null, string.Empty, null, CalendarItem.CalendarGroup.OwnerId, true, string.Empty, null, false, string.Empty, Id, null, CalendarItem.Id, "");
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SendPlacesCancelledEmail", "");
            }
        }

        private ReturnModel RefundOnline(decimal aAmount, string aRefundedBy, string aLanguageId)
        {
            // Only reservations paid through the webshop, with a web order, can be refunded
            // online.
            if (!CanRefundOnline || WebOrderId == null || WebOrderId <= 0)
            {
                return new ReturnModel("Reservation not paid with mollie", ReturnCodes.Error);
            }

            // The API key is per club; an empty key means the webshop is not set up for payments.
            MollieApiKeyModelDT lMollieApiKeyModelDT = new BusinessLayer.Integrations.Mollie.Terminals(ConnectedUser).GetApiKey(CalendarGroup.OwnerId);
            if (string.IsNullOrEmpty(lMollieApiKeyModelDT.ApiKey))
            {
                return new ReturnModel("Webshop not configured", ReturnCodes.Error);
            }

            Order lMollieOrder = new Order(ConnectedUser, WebOrderId.Value);
            // The refund targets the provider payment on the original order, so an order without a
            // payment id cannot be refunded this way.
            if (lMollieOrder.PaymentId.Length == 0)
            {
                return new ReturnModel("Order is missing PaymentId, was not paid by payment provider", ReturnCodes.Error);
            }

            // A REFUND order is recorded before the provider is called, carrying the reservation
            // id, amount and refunder.
            ConnectedUser.OrderFactory.Add(MemberId, CalendarGroup.OwnerId, "", "REFUND", 
                $"Reservation {Id} | {ConnectedUser.RoundMoneyNoRuleCurrency(aAmount)} | {aRefundedBy}", "");

            // The request states the amount in euro and a description naming the reservation.
            RefundRequest lRefundRequest = new RefundRequest
            {
                Amount = new Mollie.Api.Models.Amount(Mollie.Api.Models.Currency.EUR, aAmount),
                Description = $"Refund for reservation {Id} - {Description}",
            };

            RefundClient lRefundClient = new RefundClient(lMollieApiKeyModelDT.ApiKey, null);
            // The asynchronous client call is waited on synchronously. A failing call throws from
            // Result, and Refund turns that into an error model.
            RefundResponse lRefundResponse = Task.Run(() => lRefundClient.CreatePaymentRefundAsync(lMollieOrder.PaymentId, lRefundRequest)).Result;
            // Only the status "failed", in any letter case, counts as an error. Other statuses,
            // such as pending, are accepted, booked in POS and reported back with the status text.
            if (lRefundResponse.Status.ToLower() == "failed")
            {
                return new ReturnModel("Refund failed", ReturnCodes.Error);
            }

            BookRefundInPos(aAmount, ConnectedUser.GetOnlinePurchasePayId, null, aRefundedBy, Translate("lblRefund") + ": " + lRefundResponse.Status);

            return new ReturnModel(ConnectedUser.LanguageResources.Translate("msgRefundstatus", aLanguageId, lRefundResponse.Status, string.Empty, string.Empty, string.Empty));
        }

        private ReturnModel RefundToClubBalance(decimal aAmount, string aRefundedBy, string aLanguageId)
        {
            // Club balance must be enabled for the club that owns the group.
            if (!CanRefundToClubBalance)
            {
                return new ReturnModel("Club balance not enabled", ReturnCodes.Error);
            }

            string lNote = Translate("lblRefund") + ": " + FullDescription;
            // The credit is added for the club owning the calendar group and linked to this
            // reservation; its sequence number ties the negative POS line to that credit.
            int lCreditSequenceNo = Member.AddCredit(aAmount, null, lNote, aRefundedBy, 0, CalendarItem.CalendarGroup.OwnerId, null, Id);

            BookRefundInPos(aAmount, ConnectedUser.CreditPurchasePayId, lCreditSequenceNo, aRefundedBy, lNote);

            return new ReturnModel(Translate("lblCreditReAdded", aLanguageId, ConnectedUser.RoundMoneyNoRuleCurrency(aAmount), string.Empty, string.Empty, string.Empty));
        }

        private ReturnModel RefundOnPayMethod(decimal aAmount, int aPayId, string aRefundedBy, string aLanguageId)
        {
            // No money moves through any provider on this route; the refund is only booked in POS
            // on the chosen pay method. A pay method that cannot be found is shown by its id.
            PayMethod lPayMethod = ConnectedUser.PayMethods.FindById(aPayId);
            string lPayMethodName = lPayMethod?.Description ?? aPayId.ToString();

            BookRefundInPos(aAmount, aPayId, null, aRefundedBy, Translate("lblRefund") + ": " + lPayMethodName);

            return new ReturnModel(ConnectedUser.RoundMoneyNoRuleCurrency(aAmount) + " " + Translate("lblRefunded", aLanguageId) + " (" + lPayMethodName + ")");
        }

        private ReturnModel RefundAsCreditNote(decimal aAmount, int? aCancelReasonId, string aRefundedBy, string aLanguageId)
        {
            // Refused unless reservation_refund_type selects credit notes. Otherwise the invoice
            // factory creates the credit note, and its id appears in the returned message.
            if (!RefundsAsCreditNote)
            {
                return new ReturnModel("Creditnote creation not enabled", ReturnCodes.Error);
            }

            Invoice lInvoice = ConnectedUser.InvoiceFactory.AddReservationCreditNote(this, aAmount, aCancelReasonId, aRefundedBy);

            return new ReturnModel(Translate("msgCreditNoteCreatedForReservation", aLanguageId, lInvoice.Id.ToString(), ConnectedUser.RoundMoneyCurrency(aAmount), string.Empty, string.Empty));
        }

        private void PersistRefund(decimal aAmount, int aPlaces, int? aCancelReasonId)
        {
            // New running total: the previous refunded amount plus this refund.
            decimal lNewAmountRefunded = AmountRefunded.GetValueOrDefault() + aAmount;

            // Partial cancellation on a quantity higher than the places to cancel reduces the reservation
            bool lFullCancellation = aPlaces > 0 && aPlaces >= Quantity;
            // Cancelling fewer places than booked lowers the quantity through the setter, which
            // also rescales the amount. Cancelling all places instead marks the whole reservation
            // cancelled and keeps the quantity. Example: 4 places minus 1 leaves 3; 4 minus 4
            // cancels.
            if (aPlaces > 0 && !lFullCancellation)
            {
                Quantity -= aPlaces;
            }

            // A full cancellation stamps Now; otherwise any earlier cancellation date is kept.
            DateTime? lCancelledOn = lFullCancellation ? Now : (!_row.Iscancelled_onNull() ? _row.cancelled_on : (DateTime?)null);

            using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                // The cancelled flag is raised here and never cleared. The refund date becomes
                // Now, and the reason is stored only when one is given.
                lSetTableAdapter.CancelReservation(lFullCancellation || Cancelled, lCancelledOn, AmountCharged, Now, lNewAmountRefunded, aCancelReasonId, string.Empty, Id);

                if (lCancelledOn.HasValue)
                {
                    _row.cancelled_on = lCancelledOn.Value;
                }

                if (aCancelReasonId.HasValue)
                {
                    _row.cancel_reason_id = aCancelReasonId.Value;
                }

                _row.refunded = Now;
                _row.amount_refunded = lNewAmountRefunded;
                _row.cancelled = lFullCancellation || _row.cancelled;

                // When no places changed there is nothing to free, so the reservation list and
                // waiting list are left alone.
                if (aPlaces <= 0)
                {
                    return;
                }

                Member.Reservations.Refresh();
                CalendarItem.CheckWaitingListAndUpdateItems();
            }
        }

        private void LogRefund(decimal aAmount, int aQuantityBefore, int aPlaces, ReservationRefundMethod aMethod, int? aCancelReasonId, string aRefundedBy, string aResultMessage, int aPayId = 0)
        {
            try
            {
                // Logging never throws: a failure is logged as an error and the refund already
                // done stands.
                string lRefundMethod = RefundMethodName(aMethod, aPayId);
                string lAmount = ConnectedUser.RoundMoneyNoRuleCurrency(aAmount);
                // Quantity after the refund, never below 0: 4 places with 1 cancelled is logged as
                // "4 → 3".
                int lQuantityAfter = Math.Max(0, aQuantityBefore - aPlaces);
                string lQuantityFieldName = TranslateOr("LBLQUANTITY", "Aantal");
                string lQuantityChange = aPlaces > 0 ? $"{lQuantityFieldName} {aQuantityBefore} → {lQuantityAfter}" : string.Empty;

                // A technical log line with route, places and result message, followed by item
                // history lines: the negative amount with the route name, a quantity line when
                // places changed, and a cancel line with the reason when no places remain.
                InsertLoggingInformation($"reservationId: {Id} amount: {aAmount} via {aMethod} places: {aQuantityBefore} -> {lQuantityAfter} by {aRefundedBy} | {aResultMessage}", "LogRefund");
                CalendarItem.InsertLogging(aRefundedBy, Truncate(TranslateOr("lblRefund", "Terugstorten"), 20),
                    "-" + lAmount, lRefundMethod, MemberId);

                if (aPlaces > 0)
                {
                    CalendarItem.InsertLogging(aRefundedBy, Truncate(lQuantityFieldName, 20),
                        aQuantityBefore.ToString(), lQuantityAfter.ToString(), MemberId);
                }

                if (aPlaces > 0 && lQuantityAfter == 0)
                {
                    string lCancelReason = aCancelReasonId.HasValue ? ConnectedUser.CancelTypes.FindById(aCancelReasonId.Value)?.Description ?? string.Empty : string.Empty;
                    CalendarItem.InsertLogging(aRefundedBy, Truncate(TranslateOr("BTNCANCEL", "Annuleer"), 20),
                        string.Empty, lCancelReason, MemberId);
                }

                string lDescription = aPlaces > 0
                    ? FullDescription + " | " + lRefundMethod + " | " + lQuantityChange
                    : FullDescription + " | " + lRefundMethod;
                // Member history gets the amount and a description of reservation, route and
                // quantity change, each cut to 100 characters.
                Member.AddHistoryLog(aRefundedBy, Truncate(TranslateOr("lblRefund", "Terugstorten"), 20), Truncate(lAmount, 100), Truncate(lDescription, 100));
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "LogRefund", "");
            }
        }

        private string RefundMethodName(ReservationRefundMethod aMethod, int aPayId = 0)
        {
            // Label for the refund route in history. Online refunds fall to the default case.
            switch (aMethod)
            {
                case ReservationRefundMethod.ClubBalance:
                    return TranslateOr("LBLCREDIT", "Clubsaldo");
                case ReservationRefundMethod.CreditNote:
                    return TranslateOr("lblCreditNote", "Kredietnota");
                case ReservationRefundMethod.PayMethod:
                    PayMethod lPayMethod = ConnectedUser.PayMethods.FindById(aPayId);
                    return lPayMethod?.Description ?? aPayId.ToString();
                default:
                    return TranslateOr("lblMollie", "Mollie");
            }
        }

        // When a key is missing from the language tables Translate returns
        // the key itself, so fall back on the readable base value
        private string TranslateOr(string aKey, string aFallback)
        {
            // Example: for a missing key "lblRefund", Translate returns "lblRefund" itself, so
            // "Terugstorten" is used. An empty or whitespace translation falls back too.
            string lTranslation = Translate(aKey);
            return !string.IsNullOrWhiteSpace(lTranslation) && lTranslation != aKey ? lTranslation : aFallback;
        }

        /// <summary>
        /// Registers the amount given back as negative sales item in POS, mirroring how reservation payments were booked.
        /// </summary>
        private void BookRefundInPos(decimal aAmount, int aPayId, int? aCreditSequenceNo, string aCreatedBy, string aNote)
        {
            try
            {
                // Zero or negative refunds and reservations without a program book nothing in POS.
                if (aAmount <= decimal.Zero || !HasProgram)
                {
                    return;
                }

                if (CalendarItem.Program.RevenueId == 0)
                {
                    // Falls back on the first revenue group when the program has none.
                    CalendarItem.Program.RevenueId = ConnectedUser.RevenueGroups[0].Id;
                }

                int lClubId = CalendarItem.CalendarGroup.OwnerId;
                // The POS quantity is the reservation's quantity when the whole charged amount
                // goes back, and 1 for a partial refund. With 30 charged for 3 places, refunding
                // 30 books 3; refunding 10 books 1.
                int lPosAmount = AmountCharged == aAmount ? Quantity : 1;
                // The negative line goes on its own bill, opened for the member and club and
                // closed right after insertion, and is linked to the reservation, calendar item
                // and web order.
                Bill lBill = ConnectedUser.BillFactory.OpenBill(MemberId, 0, lClubId, aCreatedBy);
                using (STMEMBERPOSTableAdapter lPosSalesTableAdapter = TableAdapters.MemberPosTableAdapter)
                {
                    lPosSalesTableAdapter.InsertItem(MemberId, -aAmount, Now, aCreditSequenceNo, aPayId, 0, 0, DescriptionWithPriceCategory, lPosAmount, aNote, aCreatedBy, true, null,
                                               CalendarItem.Program.RevenueId, CalendarItem.Program.Vat, "", lClubId, null, null, null,
                                               null, -aAmount, null, null, Id, CalendarId, WebOrderId, null, null, null, lBill?.Id ?? 0, null, null, null,
                                               null, CalendarItem.Program.SetId, null);
                    ConnectedUser.BillFactory.CloseBill(lBill, aCreatedBy);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a refund already made is not reported as
                // failed because its POS booking failed.
                InsertLoggingError(ex, "BookRefundInPos", "");
            }
        }

        /// <summary>
        /// Prints ticket for reservation
        /// </summary>
        public void PrintTicket()
        {
            using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                // Marks the ticket as printed in the database and in the row.
                lSetTableAdapter.PrintTicket(Id);
                _row.ticket_printed = true;
            }
        }

        /// <summary>
        /// Updates member present on STMEMBERSET.
        /// </summary>
        public void SetPresent(bool aPresent=true)
        {
            using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                // Same effect as CheckPresentAbsent without returning the flag: only marking
                // present records the engagement visit and raises Attended.
                lSetTableAdapter.SetPresent(aPresent, Id);
                if (aPresent)
                {
                    RecordEngagementVisit();
                    Drabezo.TorveNo.BusinessLayer.Automation.AutomationReservationEvents.Attended(
                        ConnectedUser, Id);
                }
            }
        }

        /// <summary>
        /// Visits that would be returned when deleting this reservation.
        /// Zero when nothing to return.
        /// </summary>
        public int VisitsReturnableOnDelete =>
            !Cancelled && VisitsUsed > 0 && PaySequence.HasValue && CalendarGroup.SubstractVisitImmediate
                ? VisitsUsed
                : 0;

        [Obsolete("Use Delete(aDeletedBy, aSource, aReturnVisits): it logs who deleted the reservation and answers the visit question.")]
        public void Delete()
        {
            // Uses the current employee's name as deleter and the desktop source, and never
            // returns visits.
            Delete(ConnectedUser.CurrentEmployee?.FullName, ReservationDeleteSource.Desktop, false);
        }

        /// <summary>
        /// Deletes a single reservation, optionally giving the visits
        /// used back to the member.
        /// </summary>
        public ReturnModel Delete(string aDeletedBy, ReservationDeleteSource aSource, bool aReturnVisits)
        {
            // VisitsReturnableOnDelete equals the used visits only for an active reservation that
            // took visits at booking time from a known subscription, and is 0 otherwise. The
            // result is three-way: null when no visits were at stake, 0 when the caller declined
            // or returning failed, otherwise the number returned. CancelVisitsText turns it into
            // the matching message.
            int lVisitsReturnable = VisitsReturnableOnDelete;
            int? lVisitsToReturn = lVisitsReturnable > 0 ? (aReturnVisits ? ReturnVisitsForDelete() : 0) : (int?)null;
            string lCancelVisitsText = CancelVisitsText(lVisitsToReturn, null);
            // The item is captured now because the row and member are cleared after the deletion.
            CalendarItem lCalendarItem = CalendarItem;

            new ReservationDeletion(ConnectedUser).DeleteReservation(Id, aDeletedBy, aSource, lVisitsToReturn, lCancelVisitsText);

            // From here on the instance has no row; any property read after Delete fails.
            _row = null;
            _member = null;

            try
            {
                // Marking the item modified is best effort: a failure is logged and the deletion
                // still reports success.
                lCalendarItem.UpdateLastModified();
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "Delete", "");
            }

            return new ReturnModel(lCancelVisitsText) { ReturnCode = ReturnCodes.Success };
        }

        /// <summary>
        /// Gives the visits used back to the subscription when the
        /// reservation is going to be deleted. Returns the amount given back.
        /// </summary>
        private int ReturnVisitsForDelete()
        {
            try
            {
                Member lMember = Member;
                CalendarItem lCalendarItem = CalendarItem;
                lMember.CheckIn(true, 0, null, null, lCalendarItem);
                bool lIsCredits = HasProgram && lCalendarItem.Program.HasCreditsUsed;

                MemberSubscription lMemberPayment;
                // Reservation and credit cards load the subscription together with the member.
                // Other card types load it alone and give nothing back unless the subscription
                // holds visits.
                if (lMember.VisitsLimited == TurnCardType.Reservations || lMember.VisitsLimited == TurnCardType.Credits)
                {
                    lMemberPayment = new MemberSubscription(ConnectedUser, PaySequence.Value, lMember);
                }
                else
                {
                    lMemberPayment = new MemberSubscription(ConnectedUser, PaySequence.Value);
                    if (!lMemberPayment.HoldsVisits)
                    {
                        return 0;
                    }
                }

                // The used visits go back onto the subscription. The history line logs
                // MaxVisitsLeft minus the returned visits as the old balance and MaxVisitsLeft as
                // the new one. Any failure in this method is logged and counts as 0 returned.
                lMemberPayment.UpdateMaxVisitsLeft((lMemberPayment.MaxVisitsLeft + VisitsUsed).Value);

                string lSubscriptionName = Translate(lIsCredits ? "lblcredits" : "lblvisitsleft");
                using (STMEMBERPAYHISTORYTableAdapter lMemberPayHistoryTA = TableAdapters.MemberPayhistoryTableAdapter)
                {
                    lMemberPayHistoryTA.InsertLog(lMember.MemberId,
                        Translate("btndelete") + " " + lCalendarItem.StartTime.ToString("dd/MM/yyyy H:mm") + " " + lCalendarItem.Description,
                        lMemberPayment.Id, lSubscriptionName,
                        (lMemberPayment.MaxVisitsLeft - VisitsUsed).ToString(), lMemberPayment.MaxVisitsLeft.ToString(), lMemberPayment.OwnerId, Now);
                }

                return VisitsUsed;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "ReturnVisitsForDelete", $"reservation {Id}");
                return 0;
            }
        }

        /// <summary>
        /// Wrapper that is easy to expose through ADO.NET generic SQL client code
        /// Updates reservation and generates logging
        /// </summary>
        public void UpdateMember(int aMemberId, string aName, int aQuantity, bool aPresent, decimal? aAmountCharged, DateTime? aRefunded, string aPopupAnswer, string aNote)
        {
            using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
            {
                // Writes member, name, quantity, presence, charged amount, refund date, popup
                // answer and note in one update, with null texts sent as empty strings. The row
                // mirrors member, name, quantity, presence and charged amount. The cached member
                // is cleared so it reloads for the new id.
                lSetTableAdapter.UpdateMemberId(aMemberId, aName ?? string.Empty, aQuantity, aPresent, aAmountCharged, aRefunded, aPopupAnswer ?? string.Empty, aNote ?? string.Empty, Id);
                _row.member_id = aMemberId;
                _row.name = aName ?? string.Empty;
                _row.quantity = aQuantity;
                _row.present = aPresent;
                AmountCharged = aAmountCharged;
                _member = null;
            }
        }

        /// <summary>
        /// Force delete from reservation overview when TDU is missing
        /// Does not contribute to member history
        /// returns possibly added visits back to the member if when this reservation was checked-in using a turncard
        /// </summary>
        public void DeleteReturningVisits()
        {
            int lVisitsUsed = VisitsUsed;
            int? lPaySequence = PaySequence;
            // Visits go back only when visits were used from a known subscription that holds
            // visits. A failure in returning them is logged, and the reservation is still deleted.
            if (lVisitsUsed > 0 && lPaySequence.HasValue)
            {
                try
                {
                    MemberSubscription lMemberSubscription = new MemberSubscription(ConnectedUser, lPaySequence.Value, Member);
                    if (lMemberSubscription.HoldsVisits)
                    {
                        lMemberSubscription.UpdateMaxVisitsLeft((lMemberSubscription.MaxVisitsLeft + lVisitsUsed).Value);

                        bool lIsCredits = HasProgram && CalendarItem.Program.HasCreditsUsed;
                        using (STMEMBERPAYHISTORYTableAdapter lMemberPayHistoryTA = TableAdapters.MemberPayhistoryTableAdapter)
                        {
                            lMemberPayHistoryTA.InsertLog(MemberId,
                                Translate("BTNCANCEL") + " " + CalendarItem.StartTime.ToString("dd/MM/yyyy H:mm") + " " + CalendarItem.Description,
                                lMemberSubscription.Id, lIsCredits ? Translate("lblcredits") : Translate("lblvisitsleft"),
                                (lMemberSubscription.MaxVisitsLeft - lVisitsUsed).ToString(), lMemberSubscription.MaxVisitsLeft.ToString(),
                                lMemberSubscription.OwnerId, Now);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex, "DeleteReturningVisits", "");
                }
            }

            // Deletes without member history under the reservation creator's name; the row and
            // member cache are cleared afterwards.
            new ReservationDeletion(ConnectedUser).DeleteReservationWithoutHistory(Id, CreatedBy);
            _row = null;
            _member = null;
        }

        /// <summary>
        /// When a reservation on the anchor of a package is released, the unpaid
        /// reservations of the same member on the other items of the package
        /// are released as well.
        /// When <paramref name="aDelete"/> is true then these reservations are
        /// removed rather than cancelled.
        /// </summary>
        public int ReleaseUnpaidSeriesSiblings(string aCancelledBy, bool aDelete)
        {
            CalendarItem lAnchor = CalendarItem;
            // Only the anchor of a package, the item whose series id equals its own id, releases
            // siblings; any other reservation returns 0.
            if (lAnchor == null || !lAnchor.SeriesId.HasValue || lAnchor.SeriesId.Value != lAnchor.Id)
            {
                return 0;
            }

            int lMemberId = MemberId;
            int lCancelledCount = 0;
            foreach (CalendarItem lItem in lAnchor.GetSeriesSiblings())
            {
                // Matches this member's active reservations with nothing charged on every other
                // package item; paid ones stay. The list is copied first so that cancelling or
                // deleting does not change the collection being enumerated.
                foreach (Reservation lReservation in lItem.Reservations.ListOrderById
                    .Where(x => x.MemberId == lMemberId && !x.Cancelled && x.AmountCharged.GetValueOrDefault() == Decimal.Zero)
                    .ToList())
                {
                    // Deleting also returns visits and leaves no history. Cancelling runs the
                    // normal cancellation without member email, as staff, with waiting-list moves.
                    // The count covers both cases.
                    if (aDelete)
                    {
                        lReservation.DeleteReturningVisits();
                    }
                    else
                    {
                        lReservation.Cancel(aCancelledBy, ReservationCancelRefundType.Automatic, aSendEmail: false, hasAutoMoveWaitingToReservation: true, Automation.ReservationCancelledBy.Staff);
                    }

                    lCancelledCount++;
                }
            }

            return lCancelledCount;
        }

        /// <summary>
        /// True when this reservation is on the anchor of a package
        /// </summary>
        public bool IsSeriesAnchor => CalendarItem != null && CalendarItem.SeriesId.HasValue && CalendarItem.SeriesId.Value == CalendarItem.Id;

        private int CancelFreeSeriesSiblings(CalendarItem aAnchor, int aMemberId, string aCancelledBy)
        {
            // Same selection as ReleaseUnpaidSeriesSiblings, but it always cancels. Errors are
            // logged so the caller's refund or cancellation is not undone, and the count returned
            // covers the siblings handled before any error. Refund and Cancel pass the item and
            // member captured before the anchor changed.
            int lCancelledCount = 0;

            try
            {
                if (aAnchor == null || !aAnchor.SeriesId.HasValue || aAnchor.SeriesId.Value != aAnchor.Id)
                {
                    return 0;
                }

                foreach (CalendarItem lItem in aAnchor.GetSeriesSiblings())
                {
                    foreach (Reservation lReservation in lItem.Reservations.ListOrderById
                        .Where(x => x.MemberId == aMemberId && !x.Cancelled && x.AmountCharged.GetValueOrDefault() == Decimal.Zero)
                        .ToList())
                    {
                        lReservation.Cancel(aCancelledBy, ReservationCancelRefundType.Automatic, aSendEmail: false, hasAutoMoveWaitingToReservation: true, Automation.ReservationCancelledBy.Staff);
                        lCancelledCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "CancelFreeSeriesSiblings", "");
            }

            return lCancelledCount;
        }
        #endregion
        #endregion

        #region calendarItem            
        public CalendarItem CalendarItem
        {
            get
            {
                // Loaded on first use from CalendarId and cached afterwards; Move replaces the
                // cache with the target item.
                if (_calendarItem == null)
                {
                    _calendarItem = new CalendarItem(ConnectedUser, CalendarId, 0);
                }
                return _calendarItem;
            }
        }

        public ReturnModel Pay(decimal aAmount, int aPayId, string aCreatedBy, string aNote, int? aWebOrder = null, int? aCouponId = null, int aPosPointId = 1, int aBillId = 0, string aLanguageId = null, int? aCreditSequenceNo = null)
        {
            // The pay method name shown is "/" unless the id is known. Negative ids are looked up
            // without the Contains check that other ids go through.
            string lPayName = "/";
            if (aPayId < 0)
            {
                lPayName = ConnectedUser.PayMethods.FindById(aPayId).Description;
            }
            else if (ConnectedUser.PayMethods.Contains(aPayId))
            {
                lPayName = ConnectedUser.PayMethods.FindById(aPayId).Description;
            }

            // The booking status records the amount and the method, and is persisted together with
            // the charged amount below.
            BookingStatus = Member.Translate("lblPaidWith", ConnectedUser.RoundMoneyNoRuleCurrency(aAmount), lPayName, string.Empty);

            // The reservation cost is the stored amount when set, otherwise the item cost with
            // member reduction times the quantity. Example: with cost 40, a payment of 25 stores
            // 40 as charged, and a payment of 50 stores 50.
            decimal lCostOfReservation = CalendarItem.CostWithReduction(Member) * Quantity;
            if (Amount != null)
            {
                lCostOfReservation = Amount.Value;
            }

            // The charged amount is never below the reservation cost: a payment of a part of it
            // (a split checkout pays each part through Pay) stores the cost, while overpaying
            // stores the amount paid.
            if (lCostOfReservation >= aAmount)
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberReservations.UpdateAmountCharged(lConnection, lCostOfReservation, BookingStatus, Id);
                }

                _row.amount_charged = lCostOfReservation;
            }
            else
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLMemberReservations.UpdateAmountCharged(lConnection, aAmount, BookingStatus, Id);
                }

                _row.amount_charged = aAmount;
            }

            // A POS sale line is booked only for program items. The bill is ensured for this line
            // and payment, and the item history logs the amount.
            if (HasProgram)
            {
                // Falls back on the first revenue group when the program has none.
                if (CalendarItem.Program.RevenueId == 0)
                {                    CalendarItem.Program.RevenueId = ConnectedUser.RevenueGroups[0].Id;                }

                aBillId = ConnectedUser.BillFactory.EnsureBillForLine(aBillId, MemberId, aPosPointId, CalendarItem.CalendarGroup.OwnerId, aCreatedBy, aAmount, aPayId);
                using (STMEMBERPOSTableAdapter lPosSalesTableAdapter = TableAdapters.MemberPosTableAdapter)
                {
                    lPosSalesTableAdapter.InsertItem(MemberId, aAmount, Now, aCreditSequenceNo, aPayId, aPosPointId, 0, DescriptionWithPriceCategory, Quantity, aNote, aCreatedBy, true, null,
                                               CalendarItem.Program.RevenueId, CalendarItem.Program.Vat, "", CalendarItem.CalendarGroup.OwnerId, null, null, null,
                                               null, aAmount, null, null, Id, CalendarId, aWebOrder, aCouponId, null, null, aBillId, null, null, null,
                                               null, CalendarItem.Program.SetId);
                    CalendarItem.InsertLogging(aCreatedBy, Translate("LBLTHEPAY"), ConnectedUser.RoundMoney(aAmount).ToString(), string.Empty, MemberId);
                }
            }

            // The balloon text uses the requested language, or the user's culture when none is
            // given.
            return new ReturnModel { ReturnCode = ReturnCodes.Success, BalloonInfo = Translate("msgPayedWithBy", aLanguageId ?? ConnectedUser.CultureId, ConnectedUser.RoundMoneyCurrency(aAmount), Member.FullName, lPayName, string.Empty) };
        }

        public void UndoPayment(int aPosSequenceNo)
        {
            // A fiscally locked sale line throws here, before anything is changed.
            new GksFiscalLock(ConnectedUser).ThrowIfSaleLineLocked(aPosSequenceNo);
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // The charged amount goes back to 0 with an empty status in the database, and then
                // the POS line is removed; the in-memory row is not updated.
                DLMemberReservations.UpdateAmountCharged(lConnection, 0, string.Empty, Id);
            }

            using (STMEMBERPOSTableAdapter lTableAdapter = TableAdapters.MemberPosTableAdapter)
            {
                lTableAdapter.DeletePositem(aPosSequenceNo);
            }
        }
        #endregion

        public void Move(ref CalendarItem aCalendarItem, Drabezo.TorveNo.BusinessLayer.Sales.MailMode aMailMode = Drabezo.TorveNo.BusinessLayer.Sales.MailMode.Auto, System.Collections.Generic.List<Drabezo.TorveNo.BusinessLayer.Sales.ComposedMail> aMailCollector = null)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // The source item id is read before the move because the spot engine needs both
                // the source and the target.
                int lSourceCalendarId = _row.cal_id;
                DLMemberReservations.MoveReservation(lConnection, aCalendarItem.Id, Id);
                // The cached item becomes the target, so the mail and events describe the new
                // slot. The ref parameter itself is not reassigned.
                _calendarItem = aCalendarItem;
                new Spots.SpotEngine(ConnectedUser).AfterReservationMoved(lSourceCalendarId, this, aCalendarItem, "move");
                // The mail is sent or collected as the mode says, and then the Moved automation
                // event fires.
                SendMovedReservationMail(aMailMode, aMailCollector);
                Drabezo.TorveNo.BusinessLayer.Automation.AutomationReservationEvents.Moved(
                    ConnectedUser, Id);
            }
        }

        // Mailt de lid na een verplaatsing van de reservatie.
        private void SendMovedReservationMail(
            Drabezo.TorveNo.BusinessLayer.Sales.MailMode aMailMode,
            System.Collections.Generic.List<Drabezo.TorveNo.BusinessLayer.Sales.ComposedMail> aMailCollector)
        {
            // The template is chosen for the member's language and the club. Without a template
            // id, a valid member email, or a known template, nothing is sent.
            int lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId(
                "reservation_moved_mail_id", Member.LanguageId, false,
                CalendarItem.CalendarGroup.OwnerId);

            if (lTemplateId == 0 || !Member.HasValidEmail ||
                !ConnectedUser.EmailTemplates.Contains(lTemplateId))
            {
                return;
            }

            Template lTemplate = ConnectedUser.EmailTemplates.FindById(lTemplateId);

            string lMessage = ReplaceSuperlinks(
                lTemplate.GetMessageForLanguage(Member.LanguageId));
            string lSubject = ReplaceSuperlinks(
                lTemplate.GetSubjectForLanguage(Member.LanguageId));

            int? lFileId = lTemplate.FileId;
            // The ICS is the request kind, not a cancellation, and is attached only when the group
            // adds calendar files.
            byte[] lFileContent = CalendarGroup.AddICSToEmail
                ? CreateICSFile(false)
                : null;
            string lFileName = lFileContent == null
                ? string.Empty
                : Translate("btnReservation") + ".ics";

            // In Collect mode with a collector, the mail is handed back for the caller to send
            // later. Collect without a collector sends immediately, as Auto does.
            if (aMailMode == Drabezo.TorveNo.BusinessLayer.Sales.MailMode.Collect &&
                aMailCollector != null)
            {
                aMailCollector.Add(new Drabezo.TorveNo.BusinessLayer.Sales.ComposedMail
                {
                    Subject = lSubject,
                    Body = lMessage,
                    FileId = lFileId,
                    FileName = lFileName,
                    FileContent = lFileContent,
                    TemplateEmailId = lTemplateId
                });
                return;
            }

            // The direct send passes owner 0 rather than the group owner.
            Member.SendEmail(lSubject, lMessage, string.Empty, lFileId, lFileName, lFileContent, 0, true, "", lTemplateId, false, "", Id, null, CalendarItem.Id, "");
        }

        public bool MoveToWaitingList(string aModifiedBy)
        {
            // Cancelled reservations are not moved; the result tells whether the move happened.
            if (Cancelled)
            {
                return false;
            }

            using (STMEMBERSETWAITTableAdapter lTableAdapter = TableAdapters.MemberSetWaitTableAdapter)
            {
                // Copies booking time, member, name, quantity, item, log type and popup data into
                // a waiting-list row, then deletes the reservation without member history. The
                // instance still holds its old row.
                lTableAdapter.InsertSet(BookedOn, MemberId, FullName, Quantity, CalendarId, Convert.ToInt32(LogType), PopupAnswer, PopupId);
                new ReservationDeletion(ConnectedUser).DeleteReservationWithoutHistory(Id, aModifiedBy);
                try
                {
                    // The item history line is best effort; its failure is logged and does not
                    // undo the move.
                    using (STCALENDARHISTORYTableAdapter lCalendarHistoryTableAdapter = TableAdapters.CalendarHistoryTableAdapter)
                    {
                        lCalendarHistoryTableAdapter.Insert(CalendarId, aModifiedBy, Translate("lblWaitList") + " ->",
                            FullName, string.Empty, Now, MemberId);
                    }
                }
                catch (Exception ex)
                {
                    ConnectedUser.InsertLoggingError(ex);
                }

                return true;
            }
        }

        public System.Drawing.Image GetQrImage(int aNumber)
        {
            // Image of the same text that GetQrText builds.
            return ClubUtilities.GetQrImage(GetQrText(aNumber));
        }

        /// <summary>
        /// Package reservation
        /// </summary>
        public int? SeriesId => CalendarItem.SeriesId;

        public string GetQrText(int aNumber)
        {
            // Regular reservations encode reservation id, member id and ticket number. Package
            // items encode the series id instead, so one code covers the whole package. Example:
            // reservation 12, member 5 and number 1 give
            // "#RESERVATIONID12#MEMBERID5#NUMBER1#CHECKSUM490".
            if (!CalendarItem.SeriesId.HasValue)
            {
                return $"#RESERVATIONID{Id}#MEMBERID{MemberId}#NUMBER{aNumber}#CHECKSUM{CalculateCheckSum(aNumber)}";
            }

            return $"#SERIESID{CalendarItem.SeriesId.Value}#MEMBERID{MemberId}#NUMBER{aNumber}#CHECKSUM{CalculateSeriesCheckSum(CalendarItem.SeriesId.Value, MemberId, aNumber)}";
        }

        public int CalculateCheckSum(int aNumber)
        {
            // Every 0 becomes 3 and every 1 becomes 7, then the digits 2, 3, 4, 5, 7, 8 and 9 are
            // multiplied starting from 1; 6 is ignored. Example:
            // "#RESERVATIONID12#MEMBERID5#NUMBER1" becomes "...ID72...ID5...NUMBER7", and its
            // digits 7, 2, 5, 7 give 490. Once the product passes 10000000 it is returned, which
            // keeps it within int range.
            string lText = $"#RESERVATIONID{Id}#MEMBERID{MemberId}#NUMBER{aNumber}".Replace("0", "3").Replace("1", "7");
            string lValidationChars = "2345789";
            char[] lCharArray = lText.ToCharArray();
            int lChecksum = 1;
            foreach (char c in lCharArray)
            {
                if (lValidationChars.IndexOf(c)!=-1)
                {
                    lChecksum = lChecksum * Convert.ToInt32(c.ToString());
                    if (lChecksum > 10000000)
                    {
                        return lChecksum;
                    }
                }
            }

            return lChecksum;
        }

        public static int CalculateSeriesCheckSum(int aSeriesId, int aMemberId, int aNumber)
        {
            // Same algorithm as CalculateCheckSum over the series text. It is static, so the
            // checksum can be computed without a reservation instance.
            string lText = $"#SERIESID{aSeriesId}#MEMBERID{aMemberId}#NUMBER{aNumber}".Replace("0", "3").Replace("1", "7");
            string lValidationChars = "2345789";
            char[] lCharArray = lText.ToCharArray();
            int lChecksum = 1;
            foreach (char c in lCharArray)
            {
                if (lValidationChars.IndexOf(c) != -1)
                {
                    lChecksum = lChecksum * Convert.ToInt32(c.ToString());
                    if (lChecksum > 10000000)
                    {
                        return lChecksum;
                    }
                }
            }

            return lChecksum;
        }

        public void SendQRCode()
        {
            // The club's online reservation template is the default, and the item's own
            // confirmation template overrides it when set. When the chosen template does not
            // exist, the subject stays the reservation label plus FullDescription and the body
            // stays empty.
            int    lTemplateId    = ConnectedUser.EmailTemplates.GetTemplateId("online_reservation_mail_id", Member.LanguageId, false, CalendarGroup?.OwnerId ?? 0);
            string lMessage       = string.Empty;
            string lSubject       = Member.Translate("BTNRESERVATION") + " " + FullDescription;
            string lFileName      = $"{Member.Translate("BTNRESERVATION")}-{Id}.pdf";
            int?   lFileId        = null;
            byte[] lFileContent   = null;
            if (CalendarItem.MemberReservationEmailId > 0)
            {
                lTemplateId = CalendarItem.MemberReservationEmailId;
            }

            if (ConnectedUser.EmailTemplates.Contains(lTemplateId))
            {
                Template lTemplate = ConnectedUser.EmailTemplates.FindById(lTemplateId);
                lMessage           = lTemplate.GetMessageForLanguage(Member.LanguageId);
                lSubject           = lTemplate.GetSubjectForLanguage(Member.LanguageId);

                lFileId   = lTemplate.FileId;
            }

            lMessage = ReplaceSuperlinks(lMessage);
            lSubject = ReplaceSuperlinks(lSubject);

            // With calendar files on, a new attachment set is built: the template's files are
            // copied under a new file id with their sequence numbers, and the ICS gets the next
            // number. Template files 1 and 2 give the ICS number 3; no template files give number
            // 1.
            if (CalendarGroup.AddICSToEmail)
            {
                int lNewEmailFileId = ConnectedUser.EmailFileFactory.SelectNextFileId();
                int lSeqNbr         = 1;
                if (lFileId.HasValue)
                {
                    foreach (EmailFile lEMailFile in new EmailFiles(ConnectedUser, lFileId.Value))
                    {
                        ConnectedUser.EmailFileFactory.Insert(lNewEmailFileId, lEMailFile.SequenceNo, lEMailFile.FileName,
                                                              lEMailFile.Attachment);
                        if (lEMailFile.SequenceNo > lSeqNbr)
                        {
                            lSeqNbr = lEMailFile.SequenceNo;
                        }
                    }

                    // Incremented only after copying, so the ICS follows the highest copied
                    // number.
                    lSeqNbr++;
                }

                ConnectedUser.EmailFileFactory.Insert(lNewEmailFileId, lSeqNbr, Translate("btnReservation") + ".ics",
                                                      CreateICSFile());
                lFileId = lNewEmailFileId;
            }

            using (MemoryStream lMs = new MemoryStream())
            {
                // A4 PDF ticket: a header with club name, member, id and creation time, the club
                // logo when present, a line, then ticket #1 with description, start time and a QR
                // code for number 1, whatever the quantity.
                iTextSharp.text.Document lDocument = new iTextSharp.text.Document(PageSize.A4, 40f, 40f, 40f, 30f);
                try
                {
                    Font lBoldFont      = FontFactory.GetFont("Helvetica-Bold", 10);
                    Font lBoldFontTitle = FontFactory.GetFont("Helvetica-Bold", 28);

                    PdfWriter lWriter = PdfWriter.GetInstance(lDocument, lMs);
                    lDocument.Open();
                    PdfPTable lTotalTable   = new PdfPTable(2);
                    lTotalTable.WidthPercentage = 100;
                    lTotalTable.SetWidths(new float[] { 4f, 1f });
                    PdfPCell lLeftCellTable = new PdfPCell { PaddingLeft = 0, PaddingTop = 0, PaddingBottom = 0, PaddingRight = 0, HorizontalAlignment = Element.ALIGN_LEFT };
                    lLeftCellTable.AddElement(new Paragraph(Member.Owner.Description, lBoldFontTitle));
                    lLeftCellTable.BorderWidth = 0;

                    lLeftCellTable.AddElement(new Paragraph(Member.FullName + Environment.NewLine + Id + Environment.NewLine + Now.ToString("dd/MM/yyyy HH:mm"), lBoldFont));
                    lLeftCellTable.BorderWidth = 0;
                    lTotalTable.AddCell(lLeftCellTable);
                    if (Member.Owner.HasImage)
                    {
                        Image lLogo = Image.GetInstance(Member.Owner.ImageRaw);
                        lLogo.ScaleToFit(70f, 60f);
                        lLogo.Alignment = Image.RIGHT_ALIGN;
                        PdfPCell lImageCell = new PdfPCell { PaddingLeft = 5, PaddingTop = 5, PaddingBottom = 5, PaddingRight = 5 };
                        lImageCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                        lImageCell.AddElement(lLogo);
                        lImageCell.BorderWidth = 0;
                        lTotalTable.AddCell(lImageCell);
                    }

                    lTotalTable.SpacingAfter = 10;
                    lDocument.Add(lTotalTable);

                    LineSeparator lLineSeparator2 = new LineSeparator(1f, 100f, BaseColor.Black, Element.ALIGN_LEFT, 1);
                    lDocument.Add(lLineSeparator2);


                    string    lQrText = GetQrText(1);
                    Paragraph lCompleteText = new Paragraph($"{Translate("BTNRESERVATION")}: #{1}" + Environment.NewLine + Description + Environment.NewLine + StartTime.ToString("dd/MM/yyyy HH:mm"), lBoldFont);
                    PdfPTable lTable = new PdfPTable(2);
                    PdfPCell lLeftCell = new PdfPCell { PaddingLeft = 0, PaddingTop = 25, PaddingBottom = 0, PaddingRight = 0};
                    lLeftCell.HorizontalAlignment = Element.ALIGN_LEFT;
                    lLeftCell.AddElement(lCompleteText);
                    lLeftCell.BorderWidth = 0;
                    lTable.AddCell(lLeftCell);

                    PdfPCell lRightCell = new PdfPCell { PaddingLeft = 5, PaddingTop = 5, PaddingBottom = 5, PaddingRight = 5 };
                    Image lImageQR = Image.GetInstance(ClubUtilities.GetQrImageRaw(lQrText));
                    lImageQR.ScaleToFit(125f, 125f);
                    lImageQR.SpacingAfter  = 60f;
                    lImageQR.SpacingBefore = 5f;
                    lRightCell.BorderWidth = 0;
                    lRightCell.HorizontalAlignment = Element.ALIGN_LEFT;
                    lRightCell.AddElement(lImageQR);
                    lTable.AddCell(lRightCell);
                    // The first column is 150 points wide and the second takes the rest of the
                    // page width.
                    lTable.SetWidths(new float[] { 150f, lDocument.PageSize.Width - 150f });
                    lDocument.Add(lTable);

                    lDocument.Close();
                    // Any failure while building the PDF is swallowed; the email still goes out,
                    // then without PDF content but with the file name.
                    lFileContent = lMs.ToArray();
                }
                catch
                {
                    // Ignore
                }
            }

            // The template id is passed along only when it is positive.
            Member.SendEmail(lSubject, lMessage, string.Empty, lFileId, lFileName, lFileContent, CalendarItem.CalendarGroup.OwnerId, true, string.Empty, lTemplateId > 0 ? lTemplateId : null, true, string.Empty, Id, null, CalendarItem.Id, "");
        }

        /// <summary>
        /// The certificate year is the calendar year of the reservation start.
        /// </summary>
        public int CertificateIncomeYear => StartTime.Year;

        /// <summary>
        /// All reservations of this member inside the certificate year
        /// </summary>
        private List<Reservation> GetCertificateBookings()
        {
            try
            {
                // Covers 1 January to 31 December 23:59:59 of that year. When nothing is found, or
                // the query fails, the certificate covers this reservation alone.
                DateTime lFirst = new DateTime(CertificateIncomeYear, 1, 1);
                DateTime lLast  = new DateTime(CertificateIncomeYear, 12, 31, 23, 59, 59);
                List<Reservation> lBookings = new MemberReservations(ConnectedUser, Member, lFirst, lLast).ToList();
                if (lBookings.Count > 0)
                {
                    return lBookings;
                }
            }
            catch
            {
                // Fallback on this reservation only
            }

            return new List<Reservation> { this };
        }

        /// <summary>
        /// Generates a certificate of the amount payed for the reservations of this year
        /// </summary>
        public byte[] GenerateReservationCertificate()
        {
            using (MemoryStream lMs = new MemoryStream())
            {
                try
                {
                    // Errors are swallowed and the method returns whatever the stream holds, which
                    // may be an incomplete or empty document.
                    iTextSharp.text.Document lDocument = new iTextSharp.text.Document(PageSize.A4, 40f, 40f, 40f, 40f);
                    PdfWriter lWriter = PdfWriter.GetInstance(lDocument, lMs);

                    lDocument.Open();
                    // Helvetica in the Cp1252 encoding, not embedded, is used for all text and for
                    // the footer.
                    var lFontTahoma = BaseFont.CreateFont("Helvetica", "Cp1252", false);
                    Font lBoldFontTitle = new Font(lFontTahoma, 18f, Font.BOLD, BaseColor.Black);
                    Font lBoldFont = new Font(lFontTahoma, 13f, Font.NORMAL, BaseColor.Black);
                    Font lFontText = new Font(lFontTahoma, 11f, Font.NORMAL, BaseColor.Black);
                    Font lFontSmall = new Font(lFontTahoma, 10f, Font.NORMAL, BaseColor.Black);

                    // Footer pagina
                    var lTahoma = BaseFont.CreateFont("Helvetica", "Cp1252", false);
                    Font lFontFoot = new Font(lTahoma, 9f, Font.NORMAL, BaseColor.Gray);

                    // logo
                    byte[] lLogo = null;
                    // The club logo is written to bytes in its own format for the footer.
                    if (ConnectedUser.CurrentClub.Image != null)
                    {
                        using (MemoryStream lStream = new MemoryStream())
                        {
                            ConnectedUser.CurrentClub.Image.Save(lStream, ConnectedUser.CurrentClub.Image.RawFormat);
                            lLogo = lStream.ToArray();
                        }
                    }

                    // The footer page event repeats logo, club name, address and company number on
                    // each page.
                    lWriter.PageEvent = new CertificateFooterService(lLogo, ConnectedUser.CurrentClub.Description,
                                                ConnectedUser.CurrentClub.Address + " " + ConnectedUser.CurrentClub.Zip +
                                                " " + ConnectedUser.CurrentClub.City,
                                                ConnectedUser.CurrentClub.CompanyProfile?.CompanyNumber,
                                                lTahoma);

                    lDocument.Add(new Paragraph(
                                        $"{Translate("lblCertificateNbr")}:{Id} ",
                                        lFontSmall));
                    lDocument.Add(new Paragraph("\n"));

                    Paragraph lParagraph = new Paragraph(Member.Translate("lblReservationCertificate"), lBoldFontTitle);
                    lParagraph.Alignment = Element.ALIGN_LEFT;
                    lParagraph.SpacingAfter = 20f;
                    lDocument.Add(lParagraph);

                    string lJaar = CertificateIncomeYear.ToString();

                    lDocument.Add(new Paragraph(Translate("msgCertificateLegalText", Member.LanguageId, Id.ToString(), lJaar.ToString(), string.Empty, string.Empty), lFontText) { SpacingAfter = 20f });

                    PdfPTable lTable = new PdfPTable(1) { WidthPercentage = 100f, SpacingBefore = 10f, SpacingAfter = 12f };
                    PdfPCell lLeftCell = new PdfPCell { Padding = 10f, BorderWidth = 0.75f, BorderColor = new BaseColor(200, 200, 200)};
                    Chunk lHeaderChunk = new Chunk(Translate("lblAuthority") + " :", lBoldFont);
                    lHeaderChunk.SetUnderline(0.75f, -2f);

                    Paragraph lHeaderParagraph = new Paragraph(lHeaderChunk) { SpacingAfter = 6f };
                    lLeftCell.AddElement(lHeaderParagraph);
                    lLeftCell.AddElement(new Paragraph(Translate("LBLNAME")+": "+ ConnectedUser.CurrentClub.Description, lFontText));

                    lLeftCell.AddElement(new Paragraph(Member.Translate("LBLCOMPANYNUMBER")+": "+ConnectedUser.CurrentClub.CompanyProfile?.CompanyNumber, lFontText));
                    lLeftCell.AddElement(new Paragraph(Member.Translate("LBLADDRESS")+": "+ ConnectedUser.CurrentClub.Address + ", " + ConnectedUser.CurrentClub.Zip + " " + ConnectedUser.CurrentClub.City, lFontText));
                    lTable.AddCell(lLeftCell);
                    lDocument.Add(lTable);

                    PdfPTable lBookingTable = new PdfPTable(1) { WidthPercentage = 100f, SpacingBefore = 6f, SpacingAfter = 12f };
                    PdfPCell lLeftBookingCell = new PdfPCell { Padding = 10f, BorderWidth = 0.75f, BorderColor = new BaseColor(200, 200, 200) };
                    Chunk lBookingHeaderChunk = new Chunk(Member.Translate("LBLPROGRAM") + " :", lBoldFont);
                    lBookingHeaderChunk.SetUnderline(0.75f, -2f);
                    lLeftBookingCell.AddElement(new Paragraph(lBookingHeaderChunk) { SpacingAfter = 6f });

                    // Each booking with a charged amount adds that amount minus its refunds;
                    // bookings without a charged amount add nothing, even when they have refunds.
                    // Example: 30 charged, plus 20 charged with 5 refunded, totals 45.
                    List<Reservation> lBookings = GetCertificateBookings();
                    decimal lTotalPayed = 0;
                    bool lHasPayed = false;
                    foreach (Reservation lBooking in lBookings)
                    {
                        if (lBooking.AmountCharged != null)
                        {
                            lHasPayed = true;
                            lTotalPayed += lBooking.AmountCharged.Value;
                            if (lBooking.AmountRefunded != null)
                            {
                                lTotalPayed -= lBooking.AmountRefunded.Value;
                            }
                        }
                    }

                    for (int i = 0; i < lBookings.Count; i++)
                    {
                        Reservation lBooking = lBookings[i];
                        lLeftBookingCell.AddElement(new Paragraph(Member.Translate("LBLNAME") + ": " + lBooking.DescriptionWithPriceCategory, lFontText));

                        Paragraph lPeriodParagraph = new Paragraph($"{Member.Translate("LBLPERIOD")}: {lBooking.StartTime:dd-MM-yyyy HH:mm} - {lBooking.StopTime:dd-MM-yyyy HH:mm}", lFontText);
                        // When no paid line follows, the last period line gets the closing
                        // spacing.
                        if (!lHasPayed && i == lBookings.Count - 1)
                        {
                            lPeriodParagraph.SpacingAfter = 20F;
                        }

                        lLeftBookingCell.AddElement(lPeriodParagraph);
                    }

                    // The paid line appears only when at least one booking has a charged amount.
                    if (lHasPayed)
                    {
                        lLeftBookingCell.AddElement(new Paragraph(Member.Translate("LBLPAYED") + ": " + $"{lTotalPayed:0.00}" + ConnectedUser.Currency, lFontText) { SpacingAfter = 20F });
                    }

                    lBookingTable.AddCell(lLeftBookingCell);
                    lDocument.Add(lBookingTable);

                    PdfPTable lPersonTable = new PdfPTable(1) { WidthPercentage = 100f, SpacingBefore = 6f, SpacingAfter = 12f };
                    PdfPCell lLeftPersonCell = new PdfPCell { Padding = 10f, BorderWidth = 0.75f, BorderColor = new BaseColor(200, 200, 200) };
                    Chunk lPersHeaderChunk = new Chunk(Member.Translate("LBLPRESENT") + " :", lBoldFont);
                    lPersHeaderChunk.SetUnderline(0.75f, -2f);
                    lLeftPersonCell.AddElement(new Paragraph(lPersHeaderChunk) { SpacingAfter = 6f });
                    lLeftPersonCell.AddElement(new Paragraph(Member.Translate("LBLNAME")+": "+ Member.Name, lFontText));
                    lLeftPersonCell.AddElement(new Paragraph(Member.Translate("LBLFIRSTNAME")+": "+ Member.Firstname, lFontText));
                    string lNatID = Member.HasNationalId ? Member.NationalId.ToString() : "";
                    lLeftPersonCell.AddElement(new Paragraph(Member.Translate("lblNationalIDNbr")+":" + lNatID, lFontText));
                    lLeftPersonCell.AddElement(new Paragraph(Member.Translate("LBLDAYOFBIRTH") + $": {Member.BirthDate}", lFontText));
                    lLeftPersonCell.AddElement(new Paragraph(Member.Translate("LBLADDRESS")+": "+Member.FullAddress + " " + Member.Zip + " " + Member.City, lFontText));

                    lPersonTable.AddCell(lLeftPersonCell);
                    lDocument.Add(lPersonTable);

                    lDocument.Add(new Paragraph(Translate("msgAccreditationDeclaration", Member.LanguageId, lJaar, string.Empty, string.Empty, string.Empty), lFontText) { SpacingAfter = 20f });

                    // Debiteur (booker) when the member has a parent member, otherwise prepared by the employee
                    string lPreparedBy = string.Empty;
                    // With a parent member, the parent's details are printed as debtor and the
                    // parent is named as preparer. Otherwise the reservation's employee is named,
                    // when there is one; if neither exists, the name stays empty.
                    if (Member.HasParentMemberId)
                    {
                        using (Member lParentMember = new Member(ConnectedUser, Member.ParentMemberId.Value))
                        {
                            PdfPTable lParentTable = new PdfPTable(1) { WidthPercentage = 100f, SpacingBefore = 6f, SpacingAfter = 14f };
                            PdfPCell lParentCell = new PdfPCell { Padding = 10f, BorderWidth = 0.75f, BorderColor = new BaseColor(200, 200, 200) };
                            Chunk lParentHeaderChunk = new Chunk(Translate("lblDebtorBookerDetails") + " :", lBoldFont);
                            lParentHeaderChunk.SetUnderline(0.75f, -2f);
                            lParentCell.AddElement(new Paragraph(lParentHeaderChunk) { SpacingAfter = 6f });
                            lParentCell.AddElement(new Paragraph(Member.Translate("LBLNAME") + ": " + lParentMember.Name, lFontText));
                            lParentCell.AddElement(new Paragraph(Member.Translate("LBLFIRSTNAME") + ": " + lParentMember.Firstname, lFontText));
                            lParentCell.AddElement(new Paragraph(Member.Translate("lblNationalIDNbr") + ": " + lParentMember.NationalId, lFontText));
                            lParentCell.AddElement(new Paragraph(Member.Translate("LBLADDRESS") + ": " + lParentMember.FullAddress + " " + lParentMember.Zip + " " + lParentMember.City, lFontText));
                            lParentTable.AddCell(lParentCell);
                            lDocument.Add(lParentTable);
                            lPreparedBy = lParentMember.FullName;
                        }
                    }
                    else if (HasEmployee)
                    {
                        lPreparedBy = Employee.FullName;
                    }

                    CompanyProfile lResponsibleCompanyProfile = null;
                    if (ConnectedUser.CurrentClub.CompanyId.HasValue)
                    {
                        lResponsibleCompanyProfile = ConnectedUser.CompanyProfiles.FindByCompanyId(ConnectedUser.CurrentClub.CompanyId.Value);
                    }

                    lDocument.Add(new Paragraph(Translate("msgDeclarationOfAccuracy", Member.LanguageId), lFontText));
                    lDocument.Add(new Paragraph(Translate("msgDoneAtOnDateDeclaration", Member.LanguageId, ConnectedUser.CurrentClub.City, $"{Now:dd-MM-yyyy}", string.Empty, string.Empty), lFontText) { SpacingAfter = 30f });
                    lDocument.Add(new Paragraph(Translate("msgAuthorizedPersonDeclaration", Member.LanguageId), lFontText));
                    lDocument.Add(new Paragraph(Translate("lblResponsiblePersonName", Member.LanguageId, lPreparedBy, string.Empty, string.Empty, string.Empty), lFontText));
                    lDocument.Add(new Paragraph(Translate("lblResponsiblePersonSignature", Member.LanguageId), lFontText));

                    // The signature image comes from the club's company profile, when the club has
                    // a company whose profile has an image.
                    if (lResponsibleCompanyProfile != null && lResponsibleCompanyProfile.HasImage)
                    {
                        Image lSignature = Image.GetInstance(lResponsibleCompanyProfile.ImageRaw);
                        lSignature.ScaleToFit(120f, 60f);
                        lSignature.Alignment = Element.ALIGN_LEFT;
                        lDocument.Add(lSignature);
                    }

                    lDocument.Add(new Paragraph(" ") { SpacingAfter = 30f });
                    lDocument.Close();
                }
                catch
                {
                        // Ignore
                }

                return lMs.ToArray();
            }
        }

        public void SendPushMessage()
        {
            // Skipped when the automation module owns confirmation messages for this calendar
            // group.
            if (Automation.PlannerMessageOwnership.IsHandledByAutomation(
                ConnectedUser, CalendarItem.CalendarGroupId,
                Automation.PlannerMessageMoment.Confirmation))
            {
                return;
            }

            string lSubject = FullDescription;
            string lMessage = Translate("msg2ndPlayerPush", Member.LanguageId, Description, CalendarItem.StartTimeString(Member.LanguageId), string.Empty, string.Empty);
            // Payload serialized to JSON and sent with the push message, identifying group, item,
            // start time, member and club.
            object lData = new
                           {
                               calendarGroupId = CalendarItem.CalendarGroupId,
                               calendarItemId  = CalendarItem.Id,
                               startTime       = CalendarItem.StartTime,
                               memberId        = MemberId,
                               clubId          = Member.OwnerId
                           };
            Member.SendPushMessage(lMessage, lSubject, -1, Notifications.NotificationType.ConfirmReservation, null, JsonConvert.SerializeObject(lData), -1, null);
        }

        public byte[] CreateICSFile(bool aCancellation = false)
        {
            // Global timezone parameter. An empty value or the Windows name "W.Europe Standard
            // Time" becomes the IANA name Europe/Brussels; any other value is used as given.
            string lTimeZone = GetParameterValue("timezone", 0);
            string lTimeZoneIana = string.IsNullOrEmpty(lTimeZone) || lTimeZone == "W.Europe Standard Time"
                                       ? "Europe/Brussels" : lTimeZone;
            StringBuilder lICS = new StringBuilder();

            // Every line goes through FoldLine before being appended with a line ending.
            void Append(string line)
            {
                lICS.AppendLine(FoldLine(line));
            }

            Append("BEGIN:VCALENDAR");
            Append("PRODID:-//TorveNo//EN");
            Append("VERSION:2.0");
            // A cancellation file uses METHOD:CANCEL, SEQUENCE 1 and STATUS:CANCELLED with the
            // same UID as the request, so calendar programs update the event they already hold.
            Append(aCancellation ? "METHOD:CANCEL" : "METHOD:REQUEST");

            // Tijdzone definitie
            Append("BEGIN:VTIMEZONE");
            // The VTIMEZONE block has fixed rules, whatever TZID was chosen: +01:00 standard from
            // the last Sunday of October and +02:00 daylight from the last Sunday of March.
            Append("TZID:" + lTimeZoneIana);

            Append("BEGIN:STANDARD");
            Append("TZOFFSETFROM:+0200");
            Append("TZOFFSETTO:+0100");
            Append("TZNAME:STD");
            Append("DTSTART:19701025T030000");
            Append("RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=10");
            Append("END:STANDARD");

            Append("BEGIN:DAYLIGHT");
            Append("TZOFFSETFROM:+0100");
            Append("TZOFFSETTO:+0200");
            Append("TZNAME:DST");
            Append("DTSTART:19700329T020000");
            Append("RRULE:FREQ=YEARLY;BYDAY=-1SU;BYMONTH=3");
            Append("END:DAYLIGHT");
            Append("END:VTIMEZONE");

            // Event
            Append("BEGIN:VEVENT");

            // Gebruik VTIMEZONE-definitie en geef tijd zonder Z
            Append(
                $"DTSTART;TZID={lTimeZoneIana}:{CalendarItem.StartTime:yyyyMMddTHHmmss}");
            // Start and end are the item's local times, without Z, under that TZID; only DTSTAMP
            // is in UTC.
            Append($"DTEND;TZID={lTimeZoneIana}:{CalendarItem.StopTime:yyyyMMddTHHmmss}");

            // Optioneel, maar geeft moment van aanmaak van ICS-bestand
            Append($"DTSTAMP:{DateTime.UtcNow:yyyyMMddTHHmmssZ}");

            // The UID depends only on the reservation id, so every file for one reservation
            // describes one event.
            Append($"UID:CPRES-{Id}@torveno.local");
            Append("SUMMARY:" + EscapeIcs(DescriptionWithPriceCategory));
            Append("DESCRIPTION:" + EscapeIcs(DescriptionWithPriceCategory));
            Club lClub = ConnectedUser.Clubs.FindByClubId(CalendarItem.CalendarGroup.OwnerId);
            // When the item has a room but the group hides rooms on the web, the club description
            // is used as location; otherwise the room or employee description is used.
            string lLocationDescription = CalendarItem.Room != null && !CalendarItem.CalendarGroup.WebShowRooms
                                              ? lClub?.Description
                                              : CalendarItem.RoomOrEmployeeDescription;
            Append("LOCATION:" + EscapeIcs(lLocationDescription ?? ""));
            string lOrganizerEmail = lClub?.Email;
            string lOrganizerName  = string.IsNullOrWhiteSpace(lClub?.Description) ? "Club" : lClub.Description;
            // Organizer and attendee names are quoted and escaped; the email addresses are taken
            // from club and member as they are.
            Append("ORGANIZER;CN=\"" + EscapeIcs(lOrganizerName) + "\":MAILTO:" + lOrganizerEmail);
            Append("ATTENDEE;CN=\"" + EscapeIcs(Member.FullName) + "\";RSVP=FALSE;PARTSTAT=ACCEPTED:MAILTO:" + Member.EmailAddress);
            Append($"SEQUENCE:{(aCancellation ? 1 : 0)}");

            if (aCancellation)
            {
                Append("STATUS:CANCELLED");
            }

            // Herinnering
            Append("BEGIN:VALARM");
            // Display reminder one hour before the start.
            Append("TRIGGER:-PT60M");
            Append("ACTION:DISPLAY");
            Append("DESCRIPTION:Reminder");
            Append("END:VALARM");

            Append("END:VEVENT");
            Append("END:VCALENDAR");

            // Encoded as UTF-8 bytes for use as an email attachment.
            return System.Text.Encoding.UTF8.GetBytes(lICS.ToString());
        }

        private string EscapeIcs(string input)
        {
            // Null or empty input yields empty. Backslashes are escaped first so the backslashes
            // added for semicolons, commas and newlines are not doubled, and CRLF is handled
            // before LF so it becomes a single \n. Example: "a;b,c" becomes "a\;b\,c".
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            return input
                   .Replace("\\", "\\\\")
                   .Replace(";", "\\;")
                   .Replace(",", "\\,")
                   .Replace("\r\n", "\\n")
                   .Replace("\n", "\\n");
        }

        /// <summary>
        /// Folds a line to maximum 75 characters, continuing lines start with space
        /// </summary>
        private string FoldLine(string line)
        {
            // Lines up to 75 characters pass unchanged. Longer ones are cut into 75-character
            // pieces, each continuation starting with CRLF and a space. Example: 160 characters
            // give pieces of 75, 75 and 10.
            if (line.Length <= 75)
            {
                return line;
            }

            StringBuilder lResult = new StringBuilder();
            int lPos = 0;
            while (lPos < line.Length)
            {
                int lChunk = Math.Min(75, line.Length - lPos);
                lResult.Append(line.Substring(lPos, lChunk));
                lPos += lChunk;
                if (lPos < line.Length)
                {
                    lResult.Append("\r\n ");
                }
            }

            return lResult.ToString();
        }

        public bool SendCancellationEmail(bool aFromAutoCancelJob = false)
        {
            int         lTemplateId = 0;
            // Template order: the auto-cancel template for job cancellations; for manual ones, the
            // late-cancel template when inside the late window; then the item's own cancellation
            // template; then the club's default cancellation template.
            if (aFromAutoCancelJob)
            {
                lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("cancellation_auto_job_mail_id", Member.LanguageId, false, CalendarGroup?.OwnerId ?? 0);
            }

            if (lTemplateId == 0 && !aFromAutoCancelJob)
            {
                int lReservationLateCancelMailId = ConnectedUser.EmailTemplates.GetTemplateId("reservation_late_cancel_mail_id", Member.LanguageId, false, CalendarItem.CalendarGroup.OwnerId);
                if (lReservationLateCancelMailId > 0)
                {
                    // The window defaults to 24 hours, overridden by a numeric global parameter.
                    // Example: with 24 hours, a start 10 hours away uses the late template, while
                    // a start 30 hours away does not.
                    int lHours = 24;
                    if (ConnectedUser.Parameters.IsParameterNumeric("reservation_late_cancel_hours", 0, false))
                    {
                        lHours = ConnectedUser.Parameters.GetParameterValueNumeric("reservation_late_cancel_hours", 0);
                    }

                    if (Now >= StartTime.AddHours(-lHours))
                    {
                        lTemplateId = lReservationLateCancelMailId;
                    }
                }
            }

            if (lTemplateId == 0)
            {
                lTemplateId = CalendarItem.MemberCancellationEmailId;
            }

            if (lTemplateId == 0)
            {
                lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("cancellation_mail_id", Member.LanguageId, false, CalendarGroup?.OwnerId ?? 0);
            }

            // Sends only with a valid email and a known template, and returns the send result;
            // otherwise it returns false.
            if (Member.HasValidEmail && lTemplateId > 0 && ConnectedUser.EmailTemplates.Contains(lTemplateId))
            {
                Template lTemplate = ConnectedUser.EmailTemplates.FindById(lTemplateId);
                string   lMessage  = lTemplate.GetMessageForLanguage(Member.LanguageId);
                lMessage = ReplaceSuperlinks(lMessage);
                string lSubject    = lTemplate.GetSubjectForLanguage(Member.LanguageId);
                lSubject = ReplaceSuperlinks(lSubject);
                // With calendar files on, a cancellation ICS with the same UID is attached so the
                // event leaves the member's calendar.
                if (!CalendarItem.CalendarGroup.AddICSToEmail)
                {
                    return Member.SendEmail(lSubject, lMessage, string.Empty, lTemplate.FileId, string.Empty, null,
                                            CalendarItem.CalendarGroup.OwnerId, true, string.Empty, lTemplateId, false,
                                            string.Empty, Id, null, CalendarItem.Id, "");
                }

                return Member.SendEmail(lSubject, lMessage, string.Empty, lTemplate.FileId,
                                        Translate("btnReservation") + ".ics", CreateICSFile(true),
                                        CalendarItem.CalendarGroup.OwnerId, true, string.Empty,
                                        lTemplateId, false, string.Empty, Id, null, CalendarItem.Id, "");
            }

            return false;
        }

        public bool SendCancellationSMS()
        {
            // Needs a valid mobile number. True means the SMS was handed over, not that it was
            // delivered.
            if (!Member.HasValidMobileNbr)
            {
                return false;
            }

            string lMessage = Member.Translate("msgCancelled", Description, StartTime.ToString("dd/MM/yyyy H:mm"), string.Empty);
            lMessage = ReplaceSuperlinks(lMessage);
            Member.SendSMS(lMessage, string.Empty);
            return  true;
        }

        /// <summary>
        /// An employee id that is null or 0 means no employee.
        /// </summary>
        public bool HasEmployee => !_row.Iscal_emp_idNull() && _row.cal_emp_id > 0;

        public Room Room => ConnectedUser.Rooms.FindById(RoomId);

        public int RoomId => _row.room_id;

        public int? EmployeeId
        {
            get
            {
                return !_row.Iscal_emp_idNull() ? _row.cal_emp_id : (int?)null;
            }
            set
            {
                if (value.HasValue)
                {
                    _row.cal_emp_id = value.Value;
                }
                else
                {
                    _row.Setcal_emp_idNull();
                }
            }
        }

        public Employee Employee
        {
            get
            {
                if (!HasEmployee)
                {
                    return null;
                }

                // Looked up in the user's employee list; null when the reservation has no
                // employee.
                return ConnectedUser.Employees.FindById(_row.cal_emp_id);
            }
        }

        /// <summary>
        /// Resolves the spot number and spot label of this reservation
        /// </summary>
        private string ReplaceSpotSuperlinks(string aText)
        {
            // Spot lookup errors are logged and leave the spot values empty. The label is shown
            // only when there is a spot number, and the room name comes from the item.
            string lSpotNumber = string.Empty;
            string lSpotLabel = string.Empty;
            try
            {
                Spots.SpotEngine lEngine = new Spots.SpotEngine(ConnectedUser);
                lSpotNumber = lEngine.SpotNumberText(Id);
                lSpotLabel = lEngine.LabelFor(CalendarItem, Member?.LanguageId);
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, false, "Reservation.ReplaceSpotSuperlinks", $"reservation {Id}");
            }

            return aText
                 .Replace("[SPOTNUMBER]", lSpotNumber)
                 .Replace("[SPOTLABEL]", string.IsNullOrEmpty(lSpotNumber) ? string.Empty : lSpotLabel)
                 .Replace("[ROOMNAME]", CalendarItem?.Room?.Description ?? string.Empty);
        }

        public string ReplaceSuperlinks(string aText)
        {
            // Price-category placeholders are resolved here only when the reservation has a price
            // id; otherwise they are still in the text when the item's replacement runs below.
            if (SetPriceId.HasValue) // If program has more then 1 price
            {
                string lActivityName = DescriptionWithPriceCategory;
                aText = aText.Replace("[ONLINEPURCHASEDESCRIPTION]", $"{lActivityName} {CalendarItem.StartTime:dd/MM/yyyy HH:mm}"); // [ONLINEPURCHASEDESCRIPTION] is the activity with pricecategory and date
                aText = aText.Replace("[ACTIVITY]", lActivityName); // [ACTIVITY] is same as calendaritem description but has appended activity price description
            }

            if (aText.Contains("[CLASSLANGUAGES]"))
            {
                aText = aText.Replace("[CLASSLANGUAGES]", CalendarItem.ClassLanguagesText(Member?.LanguageId));
            }

            // Order of replacement: reservation-specific price placeholders first, then the item's
            // placeholders, then popup answer, spot and room, status, person count and amount.
            aText = CalendarItem.ReplaceSuperlinks(aText);
            aText = aText.Replace("[POPUPANSWER]", PopupAnswer);

            if (aText.Contains("[SPOTNUMBER]") || aText.Contains("[SPOTLABEL]") || aText.Contains("[ROOMNAME]"))
            {
                aText = ReplaceSpotSuperlinks(aText);
            }

            aText = aText.Replace("[BOOKINGSTATUS]", BookingStatus);
            aText = aText.Replace("[NUMBEROFPERSONS]", Quantity.ToString());

            // [AMOUNTCHARGED] shows charged minus refunded, rounded: 50 charged with 20 refunded
            // shows 30, and nothing charged shows 0.
            if (AmountCharged.HasValue)
            {
                decimal lRemainingAmount = AmountCharged.Value;
                if (AmountRefunded.HasValue)
                {
                    lRemainingAmount -= AmountRefunded.Value;
                }

                aText =
                    aText.Replace("[AMOUNTCHARGED]",
                                  ConnectedUser.RoundMoney(lRemainingAmount).ToString());
            }
            else
            {
                aText = aText.Replace("[AMOUNTCHARGED]","0");
            }


            // Member placeholders are replaced only when the member object is already cached;
            // otherwise [MEMBER...] tags remain in the text.
            if (_member != null && aText.Contains("[MEMBER"))
            {
                aText = Member.ReplaceWithMemberInfo(aText, null, CalendarGroup.Owner);
            }

            // The confirm link is built on every call, even for texts without that placeholder.
            return aText.Replace(@"[CONFIRMRESERVATION]", ConfirmReservationUrl());
        }

        public string ConfirmReservationUrl()
        {
            // The link carries the member and reservation ids, encrypted with the RSA key given
            // inline as XML.
            string lClubLink = ConnectedUser.GetBaseUrl(CalendarGroup.OwnerId);
            string lClubLinkUrl = "/AutoLogon";
            string lClubLinkCode = "/ConfirmReservation";
            string lReservationLink;
            try
            {
                string lLinkData = $"{MemberId}#{Id}";
                // For the core site, the current Unix time is added, the data is encrypted with
                // RSA using PKCS#1 v1.5 padding (the false argument), and the result is
                // URL-encoded into /client/member/reservation/confirm.
                if (ConnectedUser.HasCoreProjectRequest || ConnectedUser.GetBaseUrlCore(CalendarGroup.OwnerId, true).Length > 0)
                {
                    long lUnixTimeSecs = new DateTimeOffset(ConnectedUser.Now).ToUnixTimeSeconds();
                    lLinkData = $"{MemberId}#{Id}#{lUnixTimeSecs}";
                    
                    using RSACryptoServiceProvider lRsaCryptoServiceProvider = new RSACryptoServiceProvider(); 
                    lRsaCryptoServiceProvider.FromXmlString("<RSAKeyValue>YOUR_RSA_KEY_XML</RSAKeyValue>");
                    byte[] lRsaEncryptedValue = lRsaCryptoServiceProvider.Encrypt(System.Text.Encoding.UTF8.GetBytes(lLinkData), false);

                    string lBaseUrl = ConnectedUser.GetBaseUrlCore(CalendarGroup.OwnerId, true);
                    // Avoids a double slash when the base URL already ends with one.
                    lReservationLink = Convert.ToString(lBaseUrl[lBaseUrl.Length - 1]) == "/"
                                           ? ConnectedUser.GetBaseUrlCore(CalendarGroup.OwnerId, true) +
                                             "client/member/reservation/confirm?id=" +
                                             ClubUtilities.EncodeURL(lRsaEncryptedValue)
                                           : ConnectedUser.GetBaseUrlCore(CalendarGroup.OwnerId, true) +
                                             "/client/member/reservation/confirm?id=" +
                                             ClubUtilities.EncodeURL(lRsaEncryptedValue);
                }
                else
                {
                    // Without a core site, the AutoLogon/ConfirmReservation path is used with the
                    // helper's RSA encoding.
                    string lQueryStringUrl = ClubUtilities.UrlEncryptDataRSA("<RSAKeyValue>YOUR_RSA_KEY_XML</RSAKeyValue>", lLinkData);

                    lReservationLink = lClubLink + lClubLinkUrl + lClubLinkCode + "/" + lQueryStringUrl;    
                }
            }
            catch (CryptographicException e)
            {
                // On a cryptographic failure, the club error is sent and the exception message
                // takes the place of the link in the text.
                ConnectedUser.SendClubError(e, "ConfirmReservationUrl", MemberId.ToString());
                lReservationLink = e.Message;
            }
            
            return lReservationLink;
            
        }
        #region Cancel
        public ReturnModel Cancel(string aCreatedBy, ReservationCancelRefundType aReservationCancelRefundType = ReservationCancelRefundType.Automatic, bool aSendEmail = true, bool hasAutoMoveWaitingToReservation = true, Drabezo.TorveNo.BusinessLayer.Automation.ReservationCancelledBy aCancelledBy = Drabezo.TorveNo.BusinessLayer.Automation.ReservationCancelledBy.Staff)
        {
            // Programs requiring a second member first cancel every other active reservation on
            // the item, with the same options.
            if (HasProgram && CalendarItem.Program.Mandatory2ndMember)
            {
                foreach (Reservation lReservation in CalendarItem.Reservations)
                {
                    if (lReservation.Cancelled == false && lReservation.Id != Id)
                    {
                        lReservation.InternalCancelReservation(aCreatedBy, aReservationCancelRefundType, aSendEmail, hasAutoMoveWaitingToReservation, aCancelledBy);
                    }
                }
            }

            // Cancelling the anchor of a package frees the other unpaid places
            bool lClubCancelSeriesReleased = !Cancelled && !CalendarItem.Cancelled && IsSeriesAnchor;
            // The anchor check, the item and the member are captured before the cancellation
            // changes Cancelled.
            CalendarItem lClubCancelCalendarItem = CalendarItem;
            int lClubCancelMemberId = MemberId;

            string lMessage = InternalCancelReservation(aCreatedBy, aReservationCancelRefundType, aSendEmail, hasAutoMoveWaitingToReservation, aCancelledBy);

            // Only an active anchor on an active item releases its unpaid package siblings
            // afterwards.
            if (lClubCancelSeriesReleased)
            {
                CancelFreeSeriesSiblings(lClubCancelCalendarItem, lClubCancelMemberId, aCreatedBy);
            }

            // Success is returned in every case, including an already cancelled reservation, with
            // a message describing what happened.
            return new ReturnModel(lMessage, ReturnCodes.Success);
        }

        private string InternalCancelReservation(string aCreatedBy, ReservationCancelRefundType aReservationCancelRefundType = ReservationCancelRefundType.Automatic, bool aSendEmail = true, bool hasAutoMoveWaitingToReservation = true, Automation.ReservationCancelledBy aCancelledBy = Automation.ReservationCancelledBy.Staff)
        {
            // Remembered before any change, so the Cancelled automation event fires only for a
            // reservation that was active.
            bool lReservationWasActive = !CalendarItem.Cancelled && !Cancelled;
            bool lCreditAdded          = false;

            string lResultMessage;
            // lCanBeRefunded is true only for program items when Now plus the program's cancel
            // minutes is at or before the start. lLastAmountRefunded holds the charged amount and
            // is passed on as the charged value.
            decimal lLastAmountRefunded = default(decimal);
            // If this is false the reservation will not be refunded
            bool lCanBeRefunded         = HasProgram && Now.AddMinutes(CalendarItem.Program.CancelUntilMinutes) <= CalendarItem.StartTime;
            int? lVisitsUsed            = null;
            
            if (AmountCharged != null)
            {
                lLastAmountRefunded = AmountCharged.Value;
            }

            // The refundable amount is taken before any write changes it.
            decimal lAmountRefundable = AmountRefundable;
            // An already cancelled reservation or item skips every write, but still runs the post
            // function, spot engine, waiting list and messages below.
            if (!CalendarItem.Cancelled && !Cancelled)
            {
                using (STMEMBERSETTableAdapter lSetTableAdapter = TableAdapters.MemberSetTableAdapter)
                {
                    lResultMessage = Member.Translate("msgCancelled", CalendarItem.Description, CalendarItem.StartTime.ToString("dd/MM/yyyy H:mm"), string.Empty);

                    decimal lAmountCharged = default(decimal);
                    decimal lAmountRefunded = default(decimal);
                    
                    if (AmountRefunded != null)
                    {
                        lAmountRefunded = AmountRefunded.GetValueOrDefault();
                    }

                    // Money goes back when refunds are not forbidden, the item has a cost, the
                    // cancellation is forced or on time, and something was charged.
                    if (aReservationCancelRefundType != ReservationCancelRefundType.NeverRefund && CalendarItem.HasCost && (aReservationCancelRefundType == ReservationCancelRefundType.AlwaysRefund || lCanBeRefunded) && lLastAmountRefunded != Decimal.Zero)
                    {
                        string lRefundInfo = Translate("BTNCANCEL") + ": " + CalendarItem.CreditNote;
                        // With a program, a refundable amount, and the parameter not "0", the
                        // refundable amount goes to club balance. Example: 30 charged and 10
                        // already refunded: 20 is credited, the refunded total becomes 30, and a
                        // -20 POS line is booked on its own bill with the credit pay method.
                        if (HasProgram && lAmountRefundable > Decimal.Zero && GetParameterValue("enable_credit_return_cancel", CalendarItem.CalendarGroup.OwnerId) != "0")
                        {
                            lAmountRefunded = lAmountRefunded + lAmountRefundable;
                            int lCredit = _member.AddCredit(lAmountRefundable, null, lRefundInfo, aCreatedBy, 0, _member.OwnerId, null, Id);
                            lSetTableAdapter.CancelReservation(true, Now, lLastAmountRefunded, Now, lAmountRefunded, null, string.Empty, Id);
                            lAmountCharged = lLastAmountRefunded;

                            // Insert CreditPurchasePayId into POS for refund
                            Bill   lBill          = ConnectedUser.BillFactory.OpenBill(_member.MemberId, 1, CalendarItem.CalendarGroup.OwnerId, aCreatedBy);
                            ConnectedUser.PaymentFactory.PayPosItem(_member.MemberId, CalendarItem.Description, Quantity, decimal.MinusOne * lAmountRefundable, CalendarItem.Program.RevenueId, CalendarItem.Program.Vat, CalendarItem.CalendarGroup.OwnerId, ConnectedUser.CreditPurchasePayId, aCreatedBy, 1, CalendarItem.Id, null, null, null, true, lCredit, null, lRefundInfo, lBill?.Id ?? 0);
                            ConnectedUser.BillFactory.CloseBill(lBill, aCreatedBy);
                            lCreditAdded = true;
                            lResultMessage = Member.Translate("lblCreditReAdded", ConnectedUser.RoundMoneyNoRuleCurrency(lAmountRefundable), string.Empty, string.Empty);
                        }
                        else
                        {
                            // Otherwise the reservation is cancelled with a refund date, while the
                            // refunded total stays as it was.
                            lSetTableAdapter.CancelReservation(true, Now, lLastAmountRefunded, Now, AmountRefunded.GetValueOrDefault(), null, string.Empty, Id);
                            lAmountCharged      = lLastAmountRefunded;
                            lAmountRefunded     = AmountRefunded.GetValueOrDefault();
                        }
                    }
                    // Visits come back only in groups that take visits at booking time, when
                    // visits were used and refunds are not forbidden.
                    if (aReservationCancelRefundType != ReservationCancelRefundType.NeverRefund && CalendarItem.CalendarGroup.SubstractVisitImmediate && VisitsUsed > 0)
                    {
                        bool lReturnVisits = true;
                        string lMinutesBeforeToReturnVisitsOnCancel = GetParameterValue("cancel_visit_readd_minutes", CalendarGroup.OwnerId);
                        // The late rule applies only without a cancel deadline. When the numeric
                        // cancel_visit_readd_minutes parameter exceeds the minutes left, visits
                        // are kept unless the cancellation is forced. Example: parameter 120 and a
                        // start in 90 minutes: visits are not returned.
                        if (GetCancelUntilMinutes() == 0)
                        {
                            double lTestVal = 0;
                            if (IsNum(lMinutesBeforeToReturnVisitsOnCancel, ref lTestVal) && Convert.ToInt32(lMinutesBeforeToReturnVisitsOnCancel) > Convert.ToInt32(CalendarItem.StartTime.Subtract(Now).TotalMinutes) && aReservationCancelRefundType != ReservationCancelRefundType.AlwaysRefund)
                            {
                                // If this is set to false then a limited visit or credit will not be added extra for this reservation
                                lReturnVisits = false;
                                lResultMessage = Member.Translate("msgVisitsNotReturned", CalendarItem.Description, string.Empty, string.Empty);

                                if (lCreditAdded)
                                {
                                    lResultMessage = lResultMessage + " " + Member.Translate("msgCreditChargeback", ConnectedUser.RoundMoneyNoRuleCurrency(lAmountRefundable), string.Empty, string.Empty);
                                }
                            }
                        }

                        // && binds tighter than ||: forced cancellations return visits, and other
                        // cancellations return them only when CanBeCancelled answers Yes and the
                        // late rule allowed it.
                        if (aReservationCancelRefundType == ReservationCancelRefundType.AlwaysRefund || CanBeCancelled().ReturnCode == ReturnCodes.Yes && lReturnVisits)
                        {
                            _member.CheckIn(true, 0, null, null, CalendarItem);
                            int lFreedVisits      = VisitsUsed;
                            bool lIsCredits       = false;
                            if (HasProgram && CalendarItem.Program.HasCreditsUsed)
                            {
                                lIsCredits = true;
                            }

                            // For reservation and credit cards, the used visits go back onto the
                            // paying subscription with a history line. Errors are logged, but the
                            // cancellation is still written.
                            if (_member.VisitsLimited == TurnCardType.Reservations || _member.VisitsLimited == TurnCardType.Credits)
                            {
                                string lSubscriptionName = Translate("lblvisitsleft");
                                lResultMessage = Member.Translate("msgVisitsReturned", CalendarItem.Description, lFreedVisits.ToString(), string.Empty);

                                if (lCreditAdded)
                                {
                                    lResultMessage = lResultMessage + " " + Member.Translate("msgClubBalanceChargeback", ConnectedUser.RoundMoneyNoRuleCurrency(lAmountRefundable), string.Empty, string.Empty);
                                }

                                if (lFreedVisits != 0)
                                {
                                    try
                                    {
                                        MemberSubscription lMemberPayment = new MemberSubscription(ConnectedUser, PaySequence.Value, _member);
                                        lMemberPayment.UpdateMaxVisitsLeft((lMemberPayment.MaxVisitsLeft + lFreedVisits).Value);
                                        lVisitsUsed = lFreedVisits;
                                        if (lIsCredits)
                                        {
                                            lSubscriptionName = Translate("lblcredits");
                                            lResultMessage = Member.Translate("msgcreditsReturned", CalendarItem.Description, lFreedVisits.ToString(), string.Empty);
                                            if (lCreditAdded)
                                            {
                                                lResultMessage = lResultMessage + " " + Member.Translate("msgClubBalanceChargeback", ConnectedUser.RoundMoneyNoRuleCurrency(lAmountRefundable), string.Empty, string.Empty);
                                            }
                                        }

                                        using (STMEMBERPAYHISTORYTableAdapter lMemberPayHistoryTA = TableAdapters.MemberPayhistoryTableAdapter)
                                        {
                                            lMemberPayHistoryTA.InsertLog(_member.MemberId, Translate("BTNCANCEL") + " " + CalendarItem.StartTime.ToString("dd/MM/yyyy H:mm") + " " + CalendarItem.Description, lMemberPayment.Id, lSubscriptionName, (lMemberPayment.MaxVisitsLeft - lFreedVisits).ToString(), lMemberPayment.MaxVisitsLeft.ToString(), lMemberPayment.OwnerId, Now);
                                        }

                                        lSetTableAdapter.CancelReservation(true, Now, lAmountCharged, Now, lAmountRefunded, null, string.Empty, Id);
                                    }
                                    catch (Exception ex)
                                    {
                                        InsertLoggingError(ex, "InternalCancelReservation", "");
                                        lSetTableAdapter.CancelReservation(true, Now, lAmountCharged, Now, lAmountRefunded, null, string.Empty, Id);
                                    }
                                }
                                else
                                {
                                    lSetTableAdapter.CancelReservation(true, Now, lAmountCharged, Now, lAmountRefunded, null, string.Empty, Id);
                                }
                            }
                            else
                            {
                                // Other card types return visits only when the subscription holds
                                // visits. Any error is ignored, and the cancellation is written
                                // afterwards.
                                try
                                {
                                    if (VisitsUsed > 0)
                                    {
                                        if (PaySequence.HasValue)
                                        {
                                            MemberSubscription lMemberPayment = new MemberSubscription(ConnectedUser, PaySequence.Value);
                                            if (lMemberPayment.HoldsVisits)
                                            {
                                                lMemberPayment.UpdateMaxVisitsLeft((lMemberPayment.MaxVisitsLeft + VisitsUsed).Value);
                                                lVisitsUsed = VisitsUsed;
                                                using (STMEMBERPAYHISTORYTableAdapter lMemberPayHistoryTA = TableAdapters.MemberPayhistoryTableAdapter)
                                                {
                                                    string lSubscriptionName;
                                                    if (lIsCredits)
                                                    {
                                                        lSubscriptionName = Translate("lblcredits");
                                                        lResultMessage = Member.Translate("msgcreditsReturned", CalendarItem.Description, VisitsUsed.ToString(), string.Empty);
                                                        if (lCreditAdded)
                                                        {
                                                            lResultMessage = lResultMessage + " " + Member.Translate("msgClubBalanceChargeback", ConnectedUser.RoundMoneyNoRuleCurrency(lAmountRefundable), string.Empty, string.Empty);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lSubscriptionName = Translate("lblvisitsleft");
                                                        lResultMessage = Member.Translate("msgVisitsReturned", CalendarItem.Description, VisitsUsed.ToString(), string.Empty);
                                                        if (lCreditAdded)
                                                        {
                                                            lResultMessage = lResultMessage + " " + Member.Translate("msgClubBalanceChargeback", ConnectedUser.RoundMoneyNoRuleCurrency(lAmountRefundable), string.Empty, string.Empty);
                                                        }
                                                    }

                                                    lMemberPayHistoryTA.InsertLog(_member.MemberId, Translate("BTNCANCEL") + " " + CalendarItem.StartTime.ToString("dd/MM/yyyy H:mm") + " " + CalendarItem.Description, lMemberPayment.Id, lSubscriptionName, Convert.ToString(lMemberPayment.MaxVisitsLeft - VisitsUsed), lMemberPayment.MaxVisitsLeft.ToString(), lMemberPayment.OwnerId, Now);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // Ignore errors when visit does not exists anymore etc.
                                }

                                lSetTableAdapter.CancelReservation(true, Now, lAmountCharged, Now, lAmountRefunded, null, string.Empty, Id);
                            }
                        }
                        else // reservation cannot be cancelled anymore so visits stay with
                        {
                            // Too late to cancel: the visits stay used and 0 is recorded as
                            // returned.
                            lVisitsUsed = 0;
                            lSetTableAdapter.CancelReservation(true, Now, lAmountCharged, Now, lAmountRefunded, null, string.Empty, Id);
                        }
                    }
                    else
                    {
                        lSetTableAdapter.CancelReservation(true, Now, lAmountCharged, Now, lAmountRefunded, null, string.Empty, Id);
                    }

                    // A cancellation that forbids refunds in a group taking visits at booking time
                    // records 0 returned.
                    if (lVisitsUsed == null && aReservationCancelRefundType == ReservationCancelRefundType.NeverRefund && CalendarItem.CalendarGroup.SubstractVisitImmediate && VisitsUsed > 0)
                        lVisitsUsed = 0;
                    // visits_returned is written only when a decision about visits was made;
                    // otherwise the column is left untouched.
                    if (lVisitsUsed != null)
                        SaveVisitsReturned(lVisitsUsed.Value);

                    CalendarItem.UpdateLastModified();
                }
            }
            else
            {
                lResultMessage = Member.Translate("msgCancelledAlready", Description, string.Empty, string.Empty);
            }

            // A club may define SQL to run after cancellation; {0} is replaced by the reservation
            // id before execution.
            string lPostFunction = Member.GetParameterValue("post_reservation_cancel");
            if (lPostFunction.Length > 0)
            {
                lPostFunction = lPostFunction.Replace("{0}", Id.ToString());
                ConnectedUser.ExecuteSQL(lPostFunction, true);
            }

            // The spot engine runs whether or not the reservation was active.
            new Spots.SpotEngine(ConnectedUser).AfterReservationCancelled(this, aCreatedBy);

            // A single-place slot booked through the slot wizard is cancelled as a whole item.
            if (CalendarItem.CalendarGroup.BookingWizardType == BookingWizardType.SlotWizard && CalendarItem.MaxReservations == 1)
            {
                CalendarItem.Cancel(false, aCreatedBy, false, true);
            }

            Member.Reservations.Refresh();
            // A late cancellation of a paid program item that deducts credit, without refund,
            // replaces the message with the "too late" text naming the deadline. Example: 2880
            // minutes give "2" plus the days label; 90 minutes give 1 plus the hours abbreviation,
            // then " 30min.".
            if (aReservationCancelRefundType != ReservationCancelRefundType.AlwaysRefund && CalendarItem.HasCost && lCanBeRefunded == false && !lCreditAdded && HasProgram && CalendarItem.Program.DeductCredit && aReservationCancelRefundType != ReservationCancelRefundType.AlwaysRefund && lLastAmountRefunded != Decimal.Zero)
            {
                TimeSpan lIntervalOfDeduct = new TimeSpan(0, CalendarItem.Program.CancelUntilMinutes, 0);
                string   lResult           = string.Empty;
                if (lIntervalOfDeduct.Days == 1)
                {
                    lResult = string.Format("{0} {1}", lIntervalOfDeduct.Days, Member.Translate("lblDay"));
                }

                if (lIntervalOfDeduct.Days > 1)
                {
                    lResult = string.Format("{0} {1}", lIntervalOfDeduct.Days, Member.Translate("lblDays"));
                }

                if (lIntervalOfDeduct.Hours > 0)
                {
                    lResult = $"{lIntervalOfDeduct.Hours}{Member.Translate("msgHoursAbbrevation")}";
                }

                if (lIntervalOfDeduct.Minutes > 0)
                {
                    lResult += $" {lIntervalOfDeduct.Minutes}min.";
                }

                lResultMessage = Member.Translate("lblCancelUntilTolateCredit", lResult, string.Empty, string.Empty);
            }

            // Adjusts plural wording in the translated texts to the singular when the count is 1,
            // for the supported languages.
            lResultMessage = lResultMessage.Replace("1 beurt(en)", "1 beurt");
            lResultMessage = lResultMessage.Replace("1 turns(s)", "1 turn");
            lResultMessage = lResultMessage.Replace("1 visit(s)", "1 visit");
            lResultMessage = lResultMessage.Replace("1 visit(es)", "1 visit");
            lResultMessage = lResultMessage.Replace("1 beurt werden", "1 beurt werd");
            lResultMessage = lResultMessage.Replace("1 turn were", "1 turn is");
            lResultMessage = lResultMessage.Replace("1 visit ont été", "1 visit a été");
            lResultMessage = lResultMessage.Replace("1 séance(s) a/ont été réattribuée(s)", "1 séance a été réattribuée");
            lResultMessage = lResultMessage.Replace("1 Platz(e)", "1 Platz");
            
            CalendarItem.InsertLogging(aCreatedBy, Translate("BTNCANCEL"), lResultMessage, "", MemberId);

            // Freeing a place: the member's waiting-list entries on other items are rechecked
            // first, then this item's waiting list.
            if (hasAutoMoveWaitingToReservation)
            {
                // When reservations are cancelled from an item, we check whether the member is in the waitlist
                // of other items. If so this person is not needed anymore here so if there is place on other
                // items the member is moved from waitlist to the reservations.
                foreach (DLMember.STMEMBERSETWAITRow r in Member.Reservations.GetWaitlist())
                {
                    WaitingListItem lItem = new WaitingListItem(ConnectedUser, r);
                    lItem.CalendarItem.CheckWaitingListAndUpdateItems();
                }

                CalendarItem.CheckWaitingListAndUpdateItems();
            }

            // A member email on cancellation is handed over to the automated
            // planner message when the moment exists on one of those channels
            if (aSendEmail && Automation.PlannerMessageOwnership.IsHandledByAutomation(
                    ConnectedUser, CalendarItem.CalendarGroupId, Automation.PlannerMessageMoment.Cancellation))
            {
                // When automation owns the cancellation message for this group, the member email
                // is suppressed.
                aSendEmail = false;
            }

            if (aSendEmail)
            {
                SendCancellationEmail();
            }

            // The employee notification is attempted on every cancellation; its own checks decide
            // whether anything is sent.
            SendEmployeeCancellationEmail();
            if (ConnectedUser.LoggingMode == LoggingMode.Full)
            {
                InsertLoggingInformation(lResultMessage, "InternalCancelReservation");
            }

            if (lReservationWasActive)
            {
                Drabezo.TorveNo.BusinessLayer.Automation.AutomationReservationEvents.Cancelled(
                    ConnectedUser, Id, aCancelledBy);
            }

            return lResultMessage;
        }

        /// <summary>
        /// When the start has minutes, the colon is replaced by the hours abbreviation; for a whole
        /// hour, the abbreviation follows the hour.
        /// </summary>
        public string WebshopStartDateTimeDescription(string langid)
        {
            if (StartTime.Minute != 0)
            {
                return StartTime.ToString("dd/MM/yyyy H:mm").Replace(":", Translate("msgHoursAbbrevation", langid));
            }

            return StartTime.ToString("dd/MM/yyyy H") + Translate("msgHoursAbbrevation", langid);
        }

        /// <summary>
        /// Confirms the reservation by the planner's own SMS template
        /// when an SMS provider is available
        /// </summary>
        private void SendConfirmationSms(int aTemplateId)
        {
            try
            {
                // Needs an SMS provider. The template is rendered with this reservation's
                // placeholders, turned into plain text, filled with member info, and queued.
                // Errors are logged and not thrown.
                if (!ConnectedUser.HasSMSProvider)
                {
                    return;
                }

                (string Subject, string Message)? lRendered = CalendarGroupMessageSettings.Render(
                    ConnectedUser, aTemplateId, Member.LanguageId, ReplaceSuperlinks);
                if (lRendered.HasValue)
                {
                    Member.SendSMSQueued(
                        Member.ReplaceWithMemberInfo(
                            CalendarGroupMessageSettings.PlainText(lRendered.Value.Message), null, null),
                        "", false, "");
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, false, "SendConfirmationSms", "SendConfirmationSms reservation " + Id);
            }
        }

        public void SendWizardConfirmationSms()
        {
            // Skipped for cancelled reservations or when automation owns confirmations; otherwise
            // it is sent only when the group confirms by SMS.
            if (Cancelled || Automation.PlannerMessageOwnership.IsHandledByAutomation(
                    ConnectedUser, CalendarItem.CalendarGroupId,
                    Automation.PlannerMessageMoment.Confirmation))
            {
                return;
            }

            CalendarGroupMessageSettings lMessageSettings = CalendarGroupMessageSettings.Get(ConnectedUser, CalendarItem.CalendarGroupId);
            if (lMessageSettings.ConfirmBySms)
            {
                SendConfirmationSms(lMessageSettings.ConfirmSmsId);
            }
        }

        public void SendMemberEmail()
        {
            if (Automation.PlannerMessageOwnership.IsHandledByAutomation(
                    ConnectedUser, CalendarItem.CalendarGroupId,
                    Automation.PlannerMessageMoment.Confirmation))
            {
                return;
            }

            CalendarGroupMessageSettings lMessageSettings = CalendarGroupMessageSettings.Get(ConnectedUser, CalendarItem.CalendarGroupId);
            // The SMS confirmation goes out here except for wizard and waiting-list bookings;
            // email follows only when the group confirms by mail.
            if (lMessageSettings.ConfirmBySms
                && LogType != LogType.ReservationWizard
                && LogType != LogType.WaitingList)
            {
                // Confirmation by planner sms template
                SendConfirmationSms(lMessageSettings.ConfirmSmsId);
            }

            if (!lMessageSettings.ConfirmByMail)
            {
                return;
            }

            int lMemberConfirmMailId   = CalendarItem.MemberReservationEmailId;
            int lWaitListConfirmMailId = ConnectedUser.EmailTemplates.GetTemplateId("waitlist_auto_mail_id", Member.LanguageId, false, CalendarGroup?.OwnerId ?? 0);
            // Email requires a valid address and an item confirmation template, and wizard
            // bookings are excluded. Waiting-list placements get this mail only when the club has
            // no waiting-list mail of its own.
            if (
                // Member has an email address - to confirm to
                Member.HasValidEmail &&
                // Reservation has an email confirm to member set
                lMemberConfirmMailId > 0 &&
                //Not a mail for a wizard that has been completed - in that case a single summary mail is sent
                LogType != LogType.ReservationWizard)
            {
                // Send confirm mail only when member is reserving, not when a member is automatically placed in a program from the waiting list OR a mail is available for moving from waitlist to reservation
                if ((LogType != LogType.WaitingList) || (lWaitListConfirmMailId == 0))
                {
                    if (ConnectedUser.EmailTemplates.Contains(lMemberConfirmMailId))
                    {
                        // QR calendars send the PDF ticket mail through SendQRCode, which chooses
                        // its own template.
                        if (CalendarItem.CalendarGroup.QRCalendarType != QRCalendarType.Disabled)
                        {
                            SendQRCode();
                        }
                        else
                        {
                            string lMessage, lSubject;

                            Template lTemplate = ConnectedUser.EmailTemplates.FindById(lMemberConfirmMailId);
                            lMessage = ReplaceSuperlinks(lTemplate.GetMessageForLanguage(Member.LanguageId));
                            lSubject = ReplaceSuperlinks(lTemplate.GetSubjectForLanguage(Member.LanguageId));
                            // The request ICS is attached only when the group adds calendar files.
                            if (CalendarGroup.AddICSToEmail)
                            {
                                Member.SendEmail(lSubject, lMessage, string.Empty, lTemplate.FileId, Translate("btnReservation") + ".ics", CreateICSFile(false), CalendarItem.CalendarGroup.OwnerId, true, string.Empty, lMemberConfirmMailId, false,
                                                 string.Empty, Id, null, CalendarItem.Id, "");
                            }
                            else
                            {
                                Member.SendEmail(lSubject, lMessage, string.Empty, lTemplate.FileId, string.Empty, null, CalendarItem.CalendarGroup.OwnerId, true, string.Empty, lMemberConfirmMailId, false,
                                                 string.Empty, Id, null, CalendarItem.Id, "");
                            }
                        }
                    }
                }
            }
        }

        public void SendEmployeeEmail()
        {
            // Needs an employee and an activity on the item, and only Reservation or Both
            // notification types send anything.
            if (CalendarItem.Employee == null || !CalendarItem.HasActivity)
            {
                return;
            }

            switch (CalendarItem.Activity.EmployeeNotification)
            {
                case EmployeeNotificationType.Reservation:
                case EmployeeNotificationType.Both:
                    // Send email to employee
                    if (CalendarItem.Employee.HasValidEmail) // Employee has a valid email address
                    {
                        // The club's employee reservation template comes first, with the group's
                        // reservation template as fallback.
                        int lEmpReservationMailId = ConnectedUser.EmailTemplates.GetTemplateId("emp_reservation_mail_id", Member.LanguageId, false, CalendarGroup.OwnerId);

                        if (lEmpReservationMailId == 0)
                        {
                            lEmpReservationMailId = CalendarItem.CalendarGroup.ReservationEmailId;
                        }

                        if (lEmpReservationMailId > 0 && ConnectedUser.EmailTemplates.Contains(lEmpReservationMailId))
                        {
                            string     lMessage, lSubject;
                            Template   lTemplate = ConnectedUser.EmailTemplates.FindById(lEmpReservationMailId);

                            lMessage = ReplaceSuperlinks(lTemplate.GetMessageForLanguage(Member.LanguageId));
                            lSubject = ReplaceSuperlinks(lTemplate.GetSubjectForLanguage(Member.LanguageId));
                            if (CalendarItem.CalendarGroup.AddICSToEmail)
                            {
                                List<Drabezo.TorveNo.BusinessLayer.General.Mail.EmailAttachment> lAttachmentList =
                                    new();
                                var lEmailAttachmentItem = new Drabezo.TorveNo.BusinessLayer.General.Mail.
                                                                EmailAttachment
                                                            {
                                                                Content = CreateICSFile(false),
                                                                FileName = Translate("btnReservation") + ".ics"
                                                            };
                                lAttachmentList.Add(lEmailAttachmentItem);
                                CalendarItem.Employee.SendEmail(lSubject, lMessage, CalendarGroup.Owner, string.Empty, true, string.Empty, string.Empty, lEmpReservationMailId, lAttachmentList, CalendarItem.Id, Id);
                            }
                            else
                            {
                                CalendarItem.Employee.SendEmail(lSubject, lMessage, CalendarGroup.Owner, string.Empty, true, string.Empty, string.Empty, lEmpReservationMailId, null, CalendarItem.Id, Id);
                            }
                        }
                    }
                
                    // The app notification is sent even when no email could be sent.
                    SendEmployeeAppNotification(aCancellation: false);
                    break;
            }
        }

        /// <summary>
        /// Employee confirmation email on cancellation
        /// </summary>
        public void SendEmployeeCancellationEmail()
        {
            if (CalendarItem.Employee == null || !CalendarItem.HasActivity)
            {
                return;
            }

            // Only Cancellation or Both notification types send anything.
            EmployeeNotificationType lType = CalendarItem.Activity.EmployeeNotification;
            if (lType != EmployeeNotificationType.Cancellation && lType != EmployeeNotificationType.Both)
            {
                return;
            }

            if (CalendarItem.Employee.HasValidEmail)
            {
                // The order here is the reverse of SendEmployeeEmail: the group's cancellation
                // template first, then the club's default.
                int lCancellationMailId = CalendarItem.CalendarGroup.CancellationEmailId;

                if (lCancellationMailId == 0)
                {
                    lCancellationMailId = ConnectedUser.EmailTemplates.GetTemplateId("cancellation_mail_id", Member.LanguageId, false, CalendarGroup?.OwnerId ?? 0);
                }

                if (lCancellationMailId > 0 && ConnectedUser.EmailTemplates.Contains(lCancellationMailId))
                {
                    Template lTemplate = ConnectedUser.EmailTemplates.FindById(lCancellationMailId);
                    string   lMessage  = ReplaceSuperlinks(lTemplate.GetMessageForLanguage(Member.LanguageId));
                    string   lSubject  = ReplaceSuperlinks(lTemplate.GetSubjectForLanguage(Member.LanguageId));
                    CalendarItem.Employee.SendEmail(lSubject, lMessage, CalendarGroup.Owner, string.Empty, true, string.Empty, string.Empty, lCancellationMailId, null, CalendarItem.Id, Id);
                }
            }

            SendEmployeeAppNotification(aCancellation: true);
        }

        /// <summary>
        /// Sends a push notification to the employee's mobile apps
        /// </summary>
        private void SendEmployeeAppNotification(bool aCancellation = false)
        {
            try
            {
                Employee lEmployee = CalendarItem.Employee;
                // Employees without an app registration get nothing; errors are logged.
                if (lEmployee.AppOSInfo.Length == 0)
                {
                    return;
                }

                string lSubject;
                string lMessage;
                if (aCancellation)
                {
                    lSubject = Translate("lblReservationCancelled", lEmployee.LanguageId);
                    lMessage = Translate("msgEmpCancelReservation", lEmployee.LanguageId,
                                          Member.FullName, Description, CalendarItem.StartTimeString(lEmployee.LanguageId), string.Empty);
                }
                else
                {
                    lSubject = Translate("lblNewReservation", lEmployee.LanguageId);
                    lMessage = Translate("msgEmpNewReservation", lEmployee.LanguageId,
                                          Member.FullName, Description, CalendarItem.StartTimeString(lEmployee.LanguageId), string.Empty);
                }

                lEmployee.SendPushMessage(lMessage, lSubject, -1, Notifications.NotificationType.TextNotification, CalendarItem.Id);
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SendEmployeeAppNotification", "");
            }
        }

        /// <summary>
        /// Checks whether this reservation can still be cancelled
        /// </summary>
        public ReturnModel CanBeCancelled()
        {
            // An optional SQL function named by a club parameter is called with the item id and
            // member id. Non-empty text from it blocks cancellation with CustomCheckError;
            // failures are logged and the checks continue.
            string lCheckFunction = GetParameterValue("pre_function_cancel", CalendarGroup.OwnerId);
            if (lCheckFunction.Length > 0)
            {
                try
                {
                    using (SqlConnection lConnection = ConnectedUser.GetConnection())
                    using (SqlCommand lCommand = new SqlCommand($"SELECT {lCheckFunction}({CalendarItem.Id},{MemberId})", lConnection))
                    {
                        string lResult = Convert.ToString(lCommand.ExecuteScalar());
                        if (lResult.Length > 0)
                        {
                            return new ReturnModel(lResult, ReturnCodes.CustomCheckError);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex, true, "CanBeCancelled", lCheckFunction);
                }
            }

            // Groups visible in no channel and without a booking wizard cannot be cancelled.
            if (!CalendarGroup.VisibleMobile && !CalendarGroup.VisibleWeb && !CalendarGroup.VisibleTouchscreen && CalendarGroup.BookingWizardType == BookingWizardType.Disabled)
            {
                return new ReturnModel(Translate("msgCannotcancel", Member.LanguageId), ReturnCodes.CannotBeCancelled);    
            }
            
            // A reservation that has ended cannot be cancelled.
            if (StopTime < Now)
            {
                return new ReturnModel(Member.Translate("msgCalItemEnded"), ReturnCodes.AllReadyEnded);
            }
            int lMinutesRequired = GetCancelUntilMinutes();
            TimeSpan lSpan = new TimeSpan(0, lMinutesRequired, 0);
            // Minutes until the start, rounded to a whole number, compared with the required
            // minutes below.
            int lMinutesSubtracted = Convert.ToInt32(StartTime.Subtract(Now).TotalMinutes);
            string lMessage;
            decimal lAmountCharged = default(decimal);
            bool lCanBeRefunded = (HasProgram && Now.AddMinutes(CalendarItem.Program.CancelUntilMinutes) <= CalendarItem.StartTime);
            if (AmountCharged != null)
            {
                lAmountCharged = AmountCharged.Value;
            }

            // A paid program item that deducts credit, after its refund deadline, may still be
            // cancelled, with a warning that the credit is not returned; this is checked before
            // the deadline rule.
            if (HasProgram && lAmountCharged > Decimal.Zero && GetParameterValue("enable_credit_return_cancel", CalendarItem.CalendarGroup.OwnerId) != "0" && CalendarItem.Program.DeductCredit && !lCanBeRefunded && lAmountCharged != decimal.Zero)
            {
                return new ReturnModel(Translate("lblyoucancancelcbnotreturned", Member.LanguageId), ReturnCodes.Yes);
            }

            // Too late: the message states the deadline. Example: 1440 minutes required with 600
            // left gives "1 day 0 h" plus minutes, and the replacements strip zero hours and zero
            // minutes.
            if (lMinutesRequired > lMinutesSubtracted)
            {
                if (lSpan.Days > 1)
                {
                    lMessage = string.Format(Member.Translate("lblCancelNotAllowed"), lSpan.Days + " " + Translate("lblDays") + " " + lSpan.Hours, lSpan.Minutes);
                }
                else if (lSpan.Days == 1)
                {
                    lMessage = string.Format(Member.Translate("lblCancelNotAllowed"), "1 " + Translate("lblDay") + " " + lSpan.Hours, lSpan.Minutes);
                }
                else if (lMinutesSubtracted <= 0)
                {
                    lMessage = Member.Translate("msgCancelAlreadyStarted");
                }
                else
                {
                    lMessage = Member.Translate("lblCancelNotAllowed", lSpan.Hours, lSpan.Minutes.ToString());
                }

                lMessage = lMessage.Replace(" 0 min.", "").Replace("Dag 0 u", "dag").Replace("Dagen 0 u", "dagen")
                                   .Replace("Jour 0 h", "jour").Replace("Jours 0 h", "jours").Replace("Day 0 h", "day")
                                   .Replace("Days 0 h", "days").Replace(" 0 min", "");

                return new ReturnModel(lMessage, ReturnCodes.CannotBeCancelled);
            }
            else if (lMinutesRequired > 0)
            {
                // Allowed with a deadline: the message shows the latest cancel moment, with time
                // only when the start is today.
                if (StartTime.Date == Now.Date)
                {
                    lMessage = Translate("lblyoucancanceltime", Member.LanguageId);
                    lMessage = string.Format(lMessage, StartTime.Subtract(lSpan).ToString("H:mm"));
                }
                else
                {
                    lMessage = Translate("lblyoucancanceltime", Member.LanguageId);
                    lMessage = string.Format(lMessage, StartTime.Subtract(lSpan).ToString("dd/MM/yyyy H:mm"));
                }

                return new ReturnModel(lMessage, ReturnCodes.Yes);
            }
            else
            {
                // If visits will be returned to the member then inform the member
                string lMinutesBeforeToReturnVisitsOnCancel = GetParameterValue("cancel_visit_readd_minutes", CalendarGroup.OwnerId);
                // Without a deadline, the member is warned when visits were used and fewer minutes
                // remain than cancel_visit_readd_minutes.
                double lTestVal = 0;
                if (IsNum(lMinutesBeforeToReturnVisitsOnCancel, ref lTestVal) && Convert.ToInt32(lMinutesBeforeToReturnVisitsOnCancel) > lMinutesSubtracted)
                {
                    if (VisitsUsed > 0)
                    {
                        return new ReturnModel(Translate("lblyoucancancelvisitsnotreturned", Member.LanguageId), ReturnCodes.Yes);
                    }
                }

                return new ReturnModel(Translate("lblyoucancancel", Member.LanguageId), ReturnCodes.Yes);
            }
        }

        public int GetCancelUntilMinutes()
        {
            // A positive result from the optional function wins; null, zero, negative or an error
            // falls back to the group's minutes.
            string lFunction = GetParameterValue("pre_function_cancel_minutes", CalendarGroup.OwnerId);
            if (lFunction.Length > 0)
            {
                try
                {
                    using (SqlConnection lConnection = ConnectedUser.GetConnection())
                    using (SqlCommand lCommand = new SqlCommand($"SELECT {lFunction}({CalendarItem.Id},{MemberId})", lConnection))
                    {
                        object lObject = lCommand.ExecuteScalar();
                        if (lObject != null && lObject != DBNull.Value && Convert.ToInt32(lObject) > 0)
                        {
                            return Convert.ToInt32(lObject);
                        }
                    }
                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex, true, "GetCancelUntilMinutes", lFunction);
                }
            }
            
            return CalendarGroup.CancelUntilMinutes;
        }
        #endregion
    }
}
