/*
 * Wraps one ST_MEMBER row as a business entity and holds the state that check-in logic reads and
 * fills for that member. Each constructor finds the row: from a member id, from a given row, from
 * a MemberLoader, or from a barcode, mobile number, Facebook id, e-mail address or id string. It
 * then sets CheckInOwnerId and, when check-in info is asked for, calls the ten-argument CheckIn
 * with true as its first argument. The public CheckIn(int ...) overload runs a check-in and then
 * writes the badge and reservation onto the newest visit log row. Other members read visit
 * history, entrance texts, party size and reserved places, and translate texts in the member's
 * language.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;


namespace Drabezo.TorveNo.BusinessLayer
{
	[Description("Lid")]
	[Entity(EntityID=6
	, AppdefTabelname = "ST_MEMBER"
	, AppdefAliasnaam = "Lid"
	, SpAlleenLezen = false
	, Rights = "Leden"
	, HelpPage = ""
	, GUIDescription = ""
	, ReplicationId = ""
	, TableStorageType = TableStorageType.SharedWrite
	, UseTransaction = false
	, UseXMLToHistory = false
	, DeleteLogging = false
	, TreeImage = "MemberSmall.gif"
	, FormTypeCode = "MEMB"
	)]
	public partial class Member : BaseImageEntity, IImageEntity
	{
		/// <summary>
		/// Holds the id of the thread that built the object, so the cached table adapters are only
		/// reused on that thread.
		/// </summary>
		private readonly int _adapterThreadId = Environment.CurrentManagedThreadId;

		/// <summary>
		/// Set once by every constructor; Id and MemberId both read member_id from it.
		/// </summary>
		public readonly DLMember.STMEMBERRow _row;
		private DLMemberTableAdapters.STMEMBERTableAdapter _adapter;
		private DLMemberTableAdapters.STMEMBERPAYTableAdapter _adapterpay;
		private DateTime mDateValidFrom;
		private DateTime mDateValidTo;
		/// <summary>
		/// Backing field, read through mCurrentMemberSubscription so that a subscription whose row
		/// was removed reads as none.
		/// </summary>
		private MemberSubscription _currentMemberSubscription;
		private int mVisitsLeft;
		/// <summary>
		/// Owner whose parameters drive check-in decisions; constructors copy OwnerId into it
		/// unless a positive override is passed.
		/// </summary>
		public int CheckInOwnerId;
		private string mCurrentSub = string.Empty;
		private TurnCardType mVisitsLimitedType = TurnCardType.None;
		private string mCheckInMessage = string.Empty;
		public System.Drawing.Color mCheckInColor = System.Drawing.Color.White;
		public CheckInResultType mCheckinResult = CheckInResultType.NotCheckedIn;
		/// <summary>
		/// Badge presented at check-in; it is stored on the visit log entry of the check-in.
		/// </summary>
		public string CheckInBadge { get; set; } = string.Empty;
		DLMember.STMEMBERPAYRow mLastSubRow;
		private MemberReservations mReservations;
		private MemberFiles mFiles;	
		private MemberSubscriptions mMemberSubscriptions;
		private MemberAttachments mMemberAttachments;
		private MemberSuspensions mSuspensions;
		private MemberCompanyAccountModel _companyaccount;
		private MemberSchemes mSchemes;
		private MemberSchemes mActiveSchemes;
		private MemberTests mTest;
		private MemberSettings mSettings;
		public decimal Cost1Amount;
		public decimal Cost2Amount;
		public decimal Cost3Amount;
		public decimal Cost1Remainder;
		public decimal Cost2Remainder;
		public decimal Cost3Remainder;
		public bool Cost1Available;
		public bool Cost2Available;
		public bool Cost3Available;
		public string Cost1 = string.Empty;
		public string Cost2 = string.Empty;
		public string Cost3 = string.Empty;
		public string Cost1Text = string.Empty;
		public string Cost2Text = string.Empty;
		public string Cost3Text = string.Empty;
		public bool HasDifferentKindsOfSubs;
		public bool OpenGate;
		public MemberLoader MemberLoader;

		private bool OnAdapterThread
		{
			get { return _adapterThreadId == Environment.CurrentManagedThreadId; }
		}

		/// <summary>
		/// On the constructing thread the adapter is created once and kept in _adapter. On any
		/// other thread a new adapter is returned on every call and is not cached, so the cached
		/// instance is only used from one thread.
		/// </summary>
		private DLMemberTableAdapters.STMEMBERTableAdapter Adapter
		{ 
			get
			{
				if (!this.OnAdapterThread)
					return new DLMemberTableAdapters.STMEMBERTableAdapter(this.ConnectedUser.ConnectionString);
				else
					return _adapter ?? (_adapter = new DLMemberTableAdapters.STMEMBERTableAdapter(this.ConnectedUser.ConnectionString));
			}
		}

		/// <summary>
		/// Same thread rule as Adapter, applied to the STMEMBERPAY adapter.
		/// </summary>
		private DLMemberTableAdapters.STMEMBERPAYTableAdapter AdapterPay
		{
			get
			{
				if (!this.OnAdapterThread)
					return new DLMemberTableAdapters.STMEMBERPAYTableAdapter(this.ConnectedUser.ConnectionString);
				else
					return _adapterpay ?? (_adapterpay = new DLMemberTableAdapters.STMEMBERPAYTableAdapter(this.ConnectedUser.ConnectionString));
			}
		}

		/// <summary>
		/// Returns null only when a subscription is stored and its IsRowRemoved is true; otherwise
		/// it returns the stored value, which may itself be null.
		/// </summary>
		private MemberSubscription mCurrentMemberSubscription 
		{
			get
			{
				var css = _currentMemberSubscription;
				if (css == null || !css.IsRowRemoved)
					return _currentMemberSubscription;
				return null;
			}
			set
			{
				_currentMemberSubscription = value;
			}
		}

		private bool MemberloaderSubsUsed;
		public DLMember.STMEMBERPAYDataTable mMemberPay;
		public DLMember.STMEMBERPAYDataTable mMemberPayAllCurrent;
		public bool Cost1Valid;
		public bool Cost2Valid;
		public bool Cost3Valid;
		public bool Cost1InGrace;
		public bool Cost2InGrace;
		public bool Cost3InGrace;
		/// <summary>
		/// <para>null     : no preference set</para>
		/// <para>[value>] : subscriptions of member id are used to check in</para>
		/// </summary>
		private int? _subscriptionOwnerMemberId;
		/// <summary>
		/// Setting the same value does nothing. A different value sets both pay tables to null, so
		/// none of their earlier rows stay in them after the owner changes.
		/// </summary>
		public int? SubscriptionOwnerMemberId
		{
			get { return _subscriptionOwnerMemberId; }
			set
			{
				if (_subscriptionOwnerMemberId == value)
					return;

				_subscriptionOwnerMemberId = value;
				mMemberPay = null;
				mMemberPayAllCurrent = null;
			}
		}

		private DLPos.STPOSTABLEITEMDataTable _tableItems;

		private byte[] mCheckInPicture;
		private int? _checkInNbrPersons;
		private int? _checkInChildMemberId;

		private bool mValidUntilIsStandIn;

		private string _badgeBlockedFor;
		private bool _badgeBlocked;
		public bool IsAppLayout;
		private MemberTests mTestOnline;
		private List<int> _CalendarGroupsOnlineIds;

		/// <summary>
		/// The member to use for check-in logic.
		/// If a subscription owner is set, that member is used; with parameter member_use_parent=1
		/// and a parent member present, the parent member is used.
		/// </summary>
		public int CheckinMemberId
		{
			// Checked in order: an explicit subscription owner wins, then the parent member when
			// member_use_parent is "1" for CheckInOwnerId, else the member itself. Example: owner
			// null, parent 12 and parameter "1" gives 12; with the parameter "0" it gives
			// MemberId.
			get
			{
				if (SubscriptionOwnerMemberId != null)
					return SubscriptionOwnerMemberId.GetValueOrDefault();
				if (HasParentMemberId && GetParameterValue("member_use_parent", CheckInOwnerId) == "1")
					return ParentMemberId.Value;
				return MemberId;
			}
		}

		protected override ImageFormat _imageFormat { get { return ImageFormat; } }
		protected override int _imageMaxSize { get { return ImageMaxSize; } }

		public override bool IsInUse()
		{
			return false;
		}
		#region Navigation get-only attributes


		public int MemberId
		{
			get { return Id; }
		}

		public override int Id
		{
			get { return _row.member_id; }
		}

		/// <summary>
		/// Reservation to link to the visit log entry on check-in.
		/// </summary>
		public int? CheckInOnReservationId { get; set; }

		/// <summary>
		/// Does nothing without a reservation id. It updates one row: the member's log row with the
		/// highest sequence_no dated at or after aSince minus one second and with no reservation
		/// yet. The one-second margin still matches a row stamped at the same moment as aSince.
		/// Errors are logged and swallowed, so a failure here never undoes the check-in.
		/// </summary>
		private void StoreCheckInReservation(DateTime aSince)
		{
			if (!CheckInOnReservationId.HasValue)
				return;
			try
			{
				using (var cn = this.ConnectedUser.GetConnection())
				using (var cmd = new SqlCommand(
					@"
UPDATE Member.STMEMBERLOG SET reservation_id = @reservation_id
WHERE member_id = @member_id
  AND sequence_no = (SELECT MAX(sequence_no) FROM Member.STMEMBERLOG
                     WHERE member_id = @member_id AND visit_date >= @since AND reservation_id IS NULL);", cn))
				{
					cmd.CommandTimeout = 30;
					cmd.Parameters.AddWithValue("@reservation_id", CheckInOnReservationId.Value);
					cmd.Parameters.AddWithValue("@member_id", MemberId);
					cmd.Parameters.AddWithValue("@since", aSince.AddSeconds(-1));
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex) { InsertLoggingError(ex, "StoreCheckInReservation", ""); }
		}

		public IReadOnlyCollection<int> PartnerSubscriptionIds { get; set; }

		/// <summary>True when the presented badge is blocked for this member.</summary>
		public bool BadgeBlocked
		{
			get
			{
				if (string.IsNullOrWhiteSpace(CheckInBadge))
					return false;
				if (_badgeBlockedFor != CheckInBadge)
				{
					// The block lookup runs only when the badge text differs from the one last
					// checked; the result is cached per badge string.
					_badgeBlocked = MemberBadges.IsBlocked(this.ConnectedUser, MemberId, CheckInBadge);
					_badgeBlockedFor = CheckInBadge;
				}
				return _badgeBlocked;
			}
		}
		/// <summary>Member-level or badge-level block.</summary>
		private bool CheckInBlocked { get { return Blocked || BadgeBlocked; } }
		/// <summary>
		/// A member-level block message takes precedence. Otherwise the msgBadgeBlocked translation
		/// is used, and the fixed text is the fallback when that translation is empty or comes back
		/// as the key itself.
		/// </summary>
		private string CheckInBlockMessage {
			get
			{
				if (Blocked)
					return BlockMessage;
				var text = Translate("msgBadgeBlocked");
				return (((!(string.IsNullOrEmpty(text) || string.Equals(text, "msgBadgeBlocked", System.StringComparison.OrdinalIgnoreCase)))) ? text : "Deze badge is geblokkeerd.");
			}
		}

		/// <summary>
		/// Nothing happens without a badge. COL_LENGTH guards against a log table that lacks a
		/// badge column, and the UPDATE runs through sp_executesql so it is only compiled when that
		/// column exists. Row matching uses the same one-second margin as StoreCheckInReservation.
		/// The badge is trimmed and cut to 50 characters to fit nvarchar(50).
		/// </summary>
		private void StoreCheckInBadge(DateTime aSince)
		{
			if (string.IsNullOrWhiteSpace(CheckInBadge))
				return;
			try
			{
				using (var cn = this.ConnectedUser.GetConnection())
				using (var cmd = new SqlCommand(
					@"
IF COL_LENGTH('Member.STMEMBERLOG', 'badge') IS NOT NULL
    EXEC sp_executesql N'
        UPDATE Member.STMEMBERLOG SET badge = @badge
        WHERE member_id = @member_id
          AND sequence_no = (SELECT MAX(sequence_no) FROM Member.STMEMBERLOG
                             WHERE member_id = @member_id AND visit_date >= @since AND badge IS NULL)',
        N'@badge nvarchar(50), @member_id int, @since datetime', @badge, @member_id, @since;", cn))
				{
					cmd.CommandTimeout = 30;
					cmd.Parameters.AddWithValue("@badge", BusinessObject.Truncate(CheckInBadge.Trim(), 50));
					cmd.Parameters.AddWithValue("@member_id", MemberId);
					cmd.Parameters.AddWithValue("@since", aSince.AddSeconds(-1));
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex) { InsertLoggingError(ex, "StoreCheckInBadge", ""); }
		}
		/// <summary>Current group size (family/chip size), minimum 1.</summary>
		public int PartySize
		{
			// Counts the member's chips. Zero chips, or any exception while loading them, gives 1,
			// so callers always get at least one person.
			get
			{
				try
				{
					var n = new MemberChips(this.ConnectedUser, MemberId).Items.Count;
					return n > 0 ? n : 1;
				}
				catch { return 1; }
			}
		}

		public ImageInfo ImageInfo
		{
			// Null when there is no image. Otherwise it returns a query string with the id and the
			// image format extension, plus the image hash, so a client can fetch the image and
			// check it against the hash.
			get { return !HasImage ? null : new ImageInfo {Url = String.Format("type=login&data={0}&format={1}", Id, ImageFormatExtension), HashSha1 = ImageHash}; }
		}


		#endregion

		/// <summary>
		/// With check-in info, the MemberLoader loads the row (aDetails is passed on to it);
		/// without it, the row is read by id through Adapter. Both paths throw MemberNotFound when
		/// no row comes back.
		/// </summary>
		public Member(ConnectedUser aConnectedUser, int aMemberId, bool aCheckInInfoNeeded = true, int aDetails = 0)
		{
			this.ConnectedUser = aConnectedUser;
			if (aCheckInInfoNeeded)
			{
				this.MemberLoader = new MemberLoader(this.ConnectedUser, aDetails, aMemberId);
				if (!this.MemberLoader.Exists)
					throw new BLException(ReturnCodes.MemberNotFound);
				_row = this.MemberLoader.Dataset().STMEMBER[0];
			}
			else
			{
				DLMember.STMEMBERDataTable mt = Adapter.GetDataByMemberId(aMemberId);
				if (mt.Count == 0)
					throw new BLException(ReturnCodes.MemberNotFound);	
				_row = mt[0];
			}
			// Must be set before CheckIn runs, because check-in parameter lookups are keyed on
			// CheckInOwnerId.
			CheckInOwnerId = OwnerId;
			if (aCheckInInfoNeeded)
				CheckIn(true, 0, null, null, null, false, "", null, null, false);
		}

		public Member(ConnectedUser aConnectedUser, DLMember.STMEMBERRow aRow, bool aCheckInInfoNeeded = true)
		{
			this.ConnectedUser = aConnectedUser;
			_row = aRow;
			CheckInOwnerId = OwnerId;
			if (aCheckInInfoNeeded)
				CheckIn(true, 0, null, null, null, false, "", null, null, false);
		}

		/// <summary>
		/// The loader is checked before any field is set. A positive aCheckInOwnerid replaces the
		/// member's own OwnerId.
		/// </summary>
		public Member(ConnectedUser aConnectedUser, MemberLoader aMemberLoader, bool aCheckInInfoNeeded = true, ClientDisplay aDisplayRow = null, int aCheckInOwnerid = 0)
		{
			if (!aMemberLoader.Exists)
				throw new BLException(ReturnCodes.MemberNotFound);
			this.ConnectedUser = aConnectedUser;
			this.MemberLoader = aMemberLoader;
			_row = this.MemberLoader.Dataset().STMEMBER[0];
			CheckInOwnerId = aCheckInOwnerid > 0 ? aCheckInOwnerid : OwnerId;
			if (aCheckInInfoNeeded)
				CheckIn(true, 0, aDisplayRow, null, null, false, "", null, null, false);
		}
		public Member(ConnectedUser aConnectedUser, string aId, IdType aType, bool aCheckInInfoNeeded = true, ClientDisplay aDisplayRow = null)
		{
			this.ConnectedUser = aConnectedUser;
			DLMember.STMEMBERDataTable mt;
			int? mid = null;
			// An Id longer than nine characters is treated as a barcode; for example, "1234567890"
			// has ten characters and is looked up as a barcode.
			if (aType == IdType.Id & aId.ToString().Length > 9)
				aType = IdType.Barcode;
			if (aType == IdType.Barcode)
			{
				// The scanned code is unwrapped first, and a blank result throws UIDNotFound. The
				// member table is tried before STMEMBERBARCODE, whose first matching row supplies
				// the member.
				aId = ScanCode.Unwrap(aConnectedUser, aId);
				if (string.IsNullOrWhiteSpace(aId))
					throw new BLException(ReturnCodes.UIDNotFound);

				mid = Adapter.GetMemberIdByBarcode(aId.Trim());
				if (mid == null)
				{
					//Member has barcode for more than one badge in table STMEMBERBARCODE
					using (var memberbarcodetableadapter = TableAdapters.MemberBarcodeTableAdapter)
					{
						var mb = memberbarcodetableadapter.GetDataByBarcode(aId.Trim());
						if (mb.Rows.Count > 0)
						{
							var mbrow = (DLMember.STMEMBERBARCODERow)mb.Rows[0];
							mid = mbrow.member_id;
						}
						else
							throw new BLException(ReturnCodes.UIDNotFound);
					}
				}
			}
			else if (aType == IdType.Mobile)
			{
				//primary current mobile phone unique
				if (aId.Length > 9)
				{
					// Numbers longer than nine characters lose their international prefix and get
					// a leading % for a suffix match. "0031612345678" drops four characters and
					// becomes "%612345678"; "+31612345678" drops three and gives the same value.
					aId = (aId.StartsWith("00")) ? "%" + aId.Substring(4) : "%" + aId.Substring(3);
				}
				mid = this.ConnectedUser.WithConnection(x => TorveNo.DataLayer.DLMembers.GetMemberIdByMobile(x, aId.Trim()));
				// Throws when no member matched or the id is empty.
				if (mid == null | (aId ?? "") == (string.Empty ?? ""))
					throw new BLException(ReturnCodes.MobileNbrNotFound);
			}
			else if (aType == IdType.FacebookId)
			{
				mid = this.ConnectedUser.WithConnection(x => DLMembers.SelectMemberIdByFacebookId(x, aId));
				if (mid == null)
					throw new BLException(ReturnCodes.FacebookIdNotFound);
			}
			else if (aType == IdType.Email || aId.Contains("@"))
			{
				//primary and secondary e-mail address unique
				mid = (int?)Adapter.GetMemberIdByEmail(aId.Trim());
				if (mid == null)
					throw new BLException(ReturnCodes.MemberViaEmailNotFound);
			}
			else if (aType == IdType.Id && int.TryParse(aId, out var _))
			{
				mid = System.Convert.ToInt32(aId);
			}

			if (mid == null)
				throw new BLException(ReturnCodes.MemberNotFound);
			mt = Adapter.GetDataByMemberId((int)mid);
			if (mt.Count == 0)
				throw new BLException(ReturnCodes.MemberNotFound);
			_row = mt[0];

			// Only barcode lookups remember the badge, as the unwrapped and trimmed value, so
			// BadgeBlocked and StoreCheckInBadge act on it.
			if (aType == IdType.Barcode)
				CheckInBadge = aId.Trim();

			CheckInOwnerId = OwnerId;
			if (aCheckInInfoNeeded)
				CheckIn(true, 0, aDisplayRow, null, null, false, "", null, null, false);
		}

		/// <summary>
		/// The moment is captured before the check-in, so the log row that the check-in writes is
		/// dated at or after it. Badge and reservation are stored only afterwards, because both
		/// updates search for that row.
		/// </summary>
		public CheckInResultType CheckIn(int aCheckInPointId, int aSubscriptionId = 0, Club aCheckClub = null, string aCreatedBy = "", int? aNbrPersons = null, int? aChildMemberId = null, bool aNoVisitDebit = false)
		{
			var clientDisplay = ConnectedUser.ClientDisplays.FindById(aCheckInPointId);
			var checkInMoment = Now;
			var result = CheckIn(aCheckInprocess: false, aSubscriptionId: aSubscriptionId, aClientDisplayRow: clientDisplay, aCheckClub: aCheckClub, aCreatedBy: aCreatedBy, aNbrPersons: aNbrPersons, aChildMemberId: aChildMemberId, aNoVisitDebit: aNoVisitDebit);
			StoreCheckInBadge(checkInMoment);
			StoreCheckInReservation(checkInMoment);
			return result;
		}

		/// <summary>
		/// A group booking text for the reservation wins. Otherwise today's entrances are read for
		/// the member and for the child, or for the member twice when there is no child. Bookings
		/// for the child come first, then the start closest to now: at 10:40, an 11:00 booking (20
		/// minutes away) beats a 9:00 one (100 minutes away). Without bookings, all descriptions
		/// are joined with commas and "(3x)"-style counts. Errors give null.
		/// </summary>
		private string AccessEntranceText()
		{
			try
			{
				if (CheckInOnReservationId.HasValue)
				{
					var groupText = CheckinAccessCheck.GroupBookingText(ConnectedUser, CheckInOnReservationId.Value);
					if (groupText != null) return groupText;
				}
				var lPerson = _checkInChildMemberId ?? MemberId;
				var entries = CheckinAccessCheck.EntrancesToday(ConnectedUser, new[] { MemberId, lPerson });
				if (entries.Count == 0) return null;
				var e = entries.Where(x => x.IsBooking).OrderByDescending(x => x.MemberId == lPerson)
				                             .ThenBy(x => Math.Abs((x.Start.Value - Now).TotalMinutes)).FirstOrDefault();
				if (e != null)
				{
					var s = string.Format("{0} {1:H:mm}", e.Description, e.Start.Value);
					if (e.Quantity > 1) s += " · " + Translate("lblNeoPersonsCount", e.Quantity, "", "");
					return s;
				}
				return string.Join(", ", entries.Select(x => x.Quantity > 1 ? string.Format("{0} ({1}x)", x.Description, x.Quantity) : x.Description));
			}
			catch (Exception ex)
			{
				InsertLoggingError(ex, "AccessEntranceText", "");
				return null;
			}
		}

		/// <summary>
		/// Writes the moment to the database and to the in-memory row, so reads of _row agree with
		/// the database.
		/// </summary>
		public void StampLastVisit()
		{
			ConnectedUser.WithConnection(cn => TorveNo.DataLayer.DLMembers.UpdatelastVisit(cn, Now, MemberId));
			_row.last_visit = Now;
		}

		/// <summary>
		/// Moment of the most recent previous workout day (business timezone via visit_day), null if never visited before today.
		/// Favours the exact timestamp from the visit log; falls back to member.last_visit.
		/// </summary>
		public DateTime? PreviousVisit()
		{
			var today = Now.Date;
			try
			{
				using (var cn = ConnectedUser.GetConnection())
				using (var cmd = new SqlCommand(@"
SELECT MAX(x.visit_date)
FROM (
    SELECT MAX(l.visit_date) AS visit_date FROM Member.STMEMBERLOG AS l
    WHERE l.member_id = @member_id AND l.visit_day < CONVERT(date, @today)
    UNION ALL
    SELECT MAX(l.visit_date) FROM Member.STMEMBERLOG AS l
    WHERE l.child_member_id = @member_id AND l.child_member_id IS NOT NULL AND l.visit_day < CONVERT(date, @today)
) AS x;", cn))
				{
					cmd.CommandTimeout = 60;
					cmd.Parameters.AddWithValue("@member_id", MemberId);
					cmd.Parameters.AddWithValue("@today", today);
					var value = cmd.ExecuteScalar();
					if (value is DateTime dt)
						return dt;
				}
			}
			catch (Exception ex) { InsertLoggingError(ex, "PreviousVisit", ""); return null; }
			if (CountVisits >= 1 && LastVisit.Date < today)
				return LastVisit;
			return null;
		}

		/// <summary>
		/// Opens its own connection and disposes it after the update.
		/// </summary>
		public void UpdatePartySize(int aNbrPersons)
		{
			using (var cn = ConnectedUser.GetConnection())
				TorveNo.DataLayer.DLMemberCheckIns.UpdateNbrOfPersons(cn, aNbrPersons, MemberId);
		}

		/// <summary>Number of places paid upon reservation now (checkin_reservation_minutes).</summary>
		public int PlacesPaidUponReservationNow()
		{
			try
			{
				var reservationMinutes = GetParameterValueNumeric("checkin_reservation_minutes", CheckInOwnerId);
				var beforeMinutes = GetParameterValueNumeric("checkin_reservation_minutes_after", CheckInOwnerId);
				using (var cn = ConnectedUser.GetConnection())
				{
					var count = TorveNo.DataLayer.DLMemberReservations.CountVisitsSubtractedUponReservation(cn, MemberId, reservationMinutes, Now, beforeMinutes);
					return count == null || count == DBNull.Value ? 0 : System.Convert.ToInt32(count);
				}
			}
			catch (Exception ex)
			{
				InsertLoggingError(ex, "PlacesPaidUponReservationNow", "");
				return 0;
			}
		}
		/// <summary>
		/// All overloads translate into this member's LanguageId, not the user's.
		/// </summary>
		public override string Translate(string aId)
		{
			return this.ConnectedUser.LanguageResources.Translate(aId, this.LanguageId);
		}

		public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
		{
			return this.ConnectedUser.LanguageResources.Translate(aId, this.LanguageId, aArg1, aArg2, aArg3);
		}
		public string Translate(string aId, int aArg1, string aArg2 = "", string aArg3 = "")
		{
			return this.ConnectedUser.LanguageResources.Translate(aId, this.LanguageId, aArg1.ToString(), aArg2, aArg3);
		}

		public string Translate(string aId, decimal aArg1, string aArg2 = "", string aArg3 = "")
		{
			return this.ConnectedUser.LanguageResources.Translate(aId, this.LanguageId, aArg1.ToString(), aArg2, aArg3);
		}

		/// <summary>
		/// The date becomes day/month/year, so day 5 of month 3 is written as 05/03/ followed by
		/// the four-digit year.
		/// </summary>
		public string Translate(string aId, DateTime aArg1, string aArg2 = "", string aArg3 = "")
		{
			return this.ConnectedUser.LanguageResources.Translate(aId, this.LanguageId, aArg1.ToString("dd/MM/yyyy"), aArg2, aArg3);
		}

		#region Retention / personal data (AVG)

		private (string Retention, string Score, string Reason)? mRetentionTokens;

		#endregion
	}
}
