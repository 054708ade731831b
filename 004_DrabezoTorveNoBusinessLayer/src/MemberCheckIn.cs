/*
 * Holds one row of the member check-in log, built either from a log row the caller has already
 * loaded or by loading the row with a given sequence number through the member-log table adapter.
 * Both constructors map the same columns the same way. A database null becomes an empty string or
 * zero, except a missing check-out time, which stays null. Most values are fixed after
 * construction; only FullName, ReservationStatus and Badge can be changed later. The stored status
 * picks the display colours, and the owner id is resolved to a club name through the connected
 * user's club list.
 */
using System;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberCheckIn : BusinessObject
    {
        private readonly int _id;
        private readonly int _memberId;
        private readonly int _ownerId;
        private readonly string _subscription;
        /// <summary>
        /// _reservations and _reservationStatus are both filled from the checkin_info column; only
        /// _reservationStatus can be replaced later, through ReservationStatus.
        /// </summary>
        private readonly string _reservations;
        private readonly int _status;
        private readonly int _paySequence;
        private readonly string _checkInMessage;
        private readonly int _pointId;
        private readonly DateTime _checkInTime;
        /// <summary>
        /// Picture hash with reserved characters stripped on load. It is empty when the column is
        /// null, which makes ImageInfo return null.
        /// </summary>
        private readonly string _imageHash;
        /// <summary>
        /// Null means no check-out has been recorded for this visit.
        /// </summary>
        private readonly DateTime? _checkOutTime;
        private readonly string _bookingStatus;
        private readonly string _createdBy;
        private readonly int _childMemberId;
        private readonly int _nbrPersons;
        private string _fullName;
        private string _reservationStatus = "";
        private string _pointName;
        /// <summary>
        /// Starts empty; neither constructor sets it.
        /// </summary>
        public string Badge { get; set; } = string.Empty;

        /// <summary>
        /// Copies the given row without touching the database.
        /// </summary>
        public MemberCheckIn(ConnectedUser aConnectedUser, TorveNo.DataLayer.DLMember.STMEMBERLOGRow row)
        {
            ConnectedUser = aConnectedUser;
            this._id = row.sequence_no;
            this._memberId = row.member_id;
            this._ownerId = row.owner_id;
            this._subscription = row.IssubscriptionNull() ? string.Empty : row.subscription;
            this._reservations = row.Ischeckin_infoNull() ? string.Empty : row.checkin_info;
            this._status = row.checkin_status;
            this._paySequence = row.Ispay_sequenceNull() ? 0 : row.pay_sequence;
            this._checkInMessage = row.Ischeckin_messageNull() ? string.Empty : row.checkin_message;
            this._pointId = row.checkin_point_id;
            this._checkInTime = row.visit_date;
            this._fullName = row.IsfullnameNull() ? string.Empty : row.fullname;
            this._imageHash = row.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(row.picture_hash);
            this._pointName = row.Ischeckin_point_nameNull() ? string.Empty : row.checkin_point_name;
            this._checkOutTime = row.Ischeck_outNull() ? null : (DateTime?)row.check_out;
            this._bookingStatus = row.booking_status;
            this._createdBy = row.Iscreated_byNull() ? string.Empty : row.created_by;
            this._reservationStatus = row.Ischeckin_infoNull() ? string.Empty : row.checkin_info;
            this._childMemberId = row.Ischild_member_idNull() ? 0 : row.child_member_id;
            this._nbrPersons = row.Isnbr_personsNull() ? 0 : row.nbr_persons;
        }

        /// <summary>
        /// Loads the log row whose sequence number equals aId. It throws BLException with
        /// CheckInIdNotFound when the query returns no rows, and uses the first row if more come
        /// back.
        /// </summary>
        public MemberCheckIn(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            // The adapter is disposed when the block ends, after every column has been copied into
            // the readonly fields.
            using (TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERLOGTableAdapter ta = TableAdapters.MemberLogTableAdapter)
            {
                DataTable r = ta.GetDataBySequenceNo(aId);
                if (r.Rows.Count == 0)
                {
                    // not found...
                    throw new BLException(ReturnCodes.CheckInIdNotFound);
                }
                TorveNo.DataLayer.DLMember.STMEMBERLOGRow row = (TorveNo.DataLayer.DLMember.STMEMBERLOGRow)r.Rows[0];
                this._id = row.sequence_no;
                this._memberId = row.member_id;
                this._ownerId = row.owner_id;
                this._subscription = row.IssubscriptionNull() ? string.Empty : row.subscription;
                this._reservations = row.Ischeckin_infoNull() ? string.Empty : row.checkin_info;
                this._status = row.checkin_status;
                this._paySequence = row.Ispay_sequenceNull() ? 0 : row.pay_sequence;
                this._checkInMessage = row.Ischeckin_messageNull() ? string.Empty : row.checkin_message;
                this._pointId = row.checkin_point_id;
                this._checkInTime = row.visit_date;
                this._fullName = row.IsfullnameNull() ? string.Empty : row.fullname;
                this._imageHash = row.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(row.picture_hash);
                this._pointName = row.Ischeckin_point_nameNull() ? string.Empty : row.checkin_point_name;
                this._checkOutTime = row.Ischeck_outNull() ? null : (DateTime?)row.check_out;
                this._bookingStatus = row.booking_status;
                this._createdBy = row.Iscreated_byNull() ? string.Empty : row.created_by;
                this._reservationStatus = row.Ischeckin_infoNull() ? string.Empty : row.checkin_info;
                this._childMemberId = row.Ischild_member_idNull() ? 0 : row.child_member_id;
                this._nbrPersons = row.Isnbr_personsNull() ? 0 : row.nbr_persons;
            }
        }

        public string ReservationStatus
        {
            get { return _reservationStatus; }
            set { _reservationStatus = value; }
        }

        public int Id
        {
            get { return this._id; }
        }

        public int MemberId
        {
            get { return this._memberId; }
        }

        public int OwnerId
        {
            get { return this._ownerId; }
        }

        public string Subscription
        {
            get { return this._subscription; }
        }

        public string Reservations
        {
            get { return this._reservations; }
        }

        public int Status
        {
            get { return this._status; }
        }

        public int PaySequence
        {
            get { return this._paySequence; }
        }

        /// <summary>
        /// Casts the stored integer status to CheckInResultType. The three colour properties below
        /// all derive their values from it.
        /// </summary>
        private CheckInResultType ResultType
        {
            get { return (CheckInResultType)this._status; }
        }

        public string CheckInMessage
        {
            get { return this._checkInMessage; }
        }

        public System.Drawing.Color CheckInColor
        {
            get { return Colors.GetColor(this.ResultType); }
        }

        /// <summary>
        /// Converts the web variant of the background colour to an HTML colour string;
        /// CheckInTextColor does the same with the web foreground colour.
        /// </summary>
        public string CheckInColorHtml
        {
            get { return System.Drawing.ColorTranslator.ToHtml(Colors.GetColorWeb(this.ResultType)); }
        }

        public string CheckInTextColor
        {
            get { return System.Drawing.ColorTranslator.ToHtml(Colors.GetForeColorWeb(this.ResultType)); }
        }

        public int PointId
        {
            get { return this._pointId; }
        }

        public DateTime CheckInTime
        {
            get { return this._checkInTime; }
        }

        public string FullName
        {
            get { return this._fullName; }
            set { this._fullName = value; }
        }

        public string ImageHash
        {
            get { return this._imageHash; }
        }

        /// <summary>
        /// Returns null when there is no picture hash. Otherwise the Url is a query string keyed by
        /// the member id, not the check-in id, and the stored hash goes into HashSha1.
        /// </summary>
        public ImageInfo ImageInfo
        {
            get
            {
                if (!String.IsNullOrEmpty(this._imageHash))
                {
                    return new ImageInfo() { Url = string.Format("type=login&data={0}&format=jpg", this._memberId), HashSha1 = this._imageHash };
                }
                return null;
            }
        }

        public string PointName
        {
            get { return this._pointName; }
        }

        public DateTime? CheckOutTime
        {
            get { return this._checkOutTime; }
        }

        public string BookingStatus
        {
            get { return this._bookingStatus; }
        }

        public string CreatedBy
        {
            get { return this._createdBy; }
        }

        public int ChildMemberId
        {
            get { return this._childMemberId; }
        }

        public int NbrPersons
        {
            get { return this._nbrPersons; }
        }

        /// <summary>
        /// Looks the owner id up in the connected user's clubs. It returns an empty string when no
        /// club matches or the matching club's description is null.
        /// </summary>
        public string ClubName
        {
            get
            {
                return ConnectedUser.Clubs.FindByClubId(this._ownerId)?.Description ?? string.Empty;
            }
        }
    }
}
