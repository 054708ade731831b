/*
 * Exposes the member row's info columns 14 to 30, app session data, newsletter flag and salt as
 * properties. It also adds fingerprint, deletion, home-club, history and SEPA mandate operations
 * for the same member. Plain property setters only change the shared in-memory _row, while
 * NewsLetter, SetAppInfo and the SEPA, owner and delete methods write to the database at once
 * through ConnectedUser connections or table adapters. Both Delete overloads apply the same guards
 * before calling DeleteMember, which clears dependent records before the member row itself. Update
 * copies Info1 to Info30 into an array and hands them, with the other member fields, to a wider
 * Update overload, then refreshes the caches.
 */
using System;
using Newtonsoft.Json;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Automation;

namespace Drabezo.TorveNo.BusinessLayer
{
	public partial class Member : BaseImageEntity, IImageEntity
	{
        /// <summary>
        /// A null column reads as an empty string, and a stored value comes back trimmed, so "abc
        /// " set here reads back as "abc". The setter only changes the in-memory row.
        /// </summary>
        public string Info14
        {
            get
            {
                if (!_row.Isinfo_14Null())
                {
                    return _row.info_14.Trim();
                }
                return string.Empty;
            }            
            set { _row.info_14 = value; }
        }
        /// <summary>
        /// Info15 through Info30 follow the same rules as Info14: null reads as empty, values are
        /// trimmed on read, and the setter writes the raw value into the row.
        /// </summary>
        public string Info15
        {
            get
            {
                if (!_row.Isinfo_15Null())
                {
                    return _row.info_15.Trim();
                }
                return string.Empty;
            }
            set { _row.info_15 = value; }
        }
        public string Info16
        {
            get
            {
                if (!_row.Isinfo_16Null())
                {
                    return _row.info_16.Trim();
                }
                return string.Empty;
            }
            set { _row.info_16 = value; }
        }
        public string Info17
        {
            get
            {
                if (!_row.Isinfo_17Null())
                {
                    return _row.info_17.Trim();
                }
                return string.Empty;
            }
            set { _row.info_17 = value; }
        }

        public string Info18
        {
                get
            {
                if (!_row.Isinfo_18Null())
                {
                    return _row.info_18.Trim();
                }
                return string.Empty;
            }
                set { _row.info_18 = value; }
        }

        public string Info19
        {
            get
            {
                if (!_row.Isinfo_19Null())
                {
                    return _row.info_19.Trim();
                }
                return string.Empty;
            }
            set { _row.info_19 = value; }
        }

        public string Info20
        {
            get
            {
                if (!_row.Isinfo_20Null())
                {
                    return _row.info_20.Trim();
                }
                return string.Empty;
            }
            set { _row.info_20 = value; }
        }

        public string Info21
        {
            get
            {
                if (!_row.Isinfo_21Null())
                {
                    return _row.info_21.Trim();
                }
                return string.Empty;
            }
            set { _row.info_21 = value; }
        }

        public string Info22
        {
            get
            {
                if (!_row.Isinfo_22Null())
                {
                    return _row.info_22.Trim();
                }
                return string.Empty;
            }
            set { _row.info_22 = value; }
        }

        public string Info23
        {
            get
            {
                if (!_row.Isinfo_23Null())
                {
                    return _row.info_23.Trim();
                }
                return string.Empty;
            }
            set { _row.info_23 = value; }
        }

        public string Info24
        {
            get
            {
                if (!_row.Isinfo_24Null())
                {
                    return _row.info_24.Trim();
                }
                return string.Empty;
            }
            set { _row.info_24 = value; }
        }

        public string Info25
        {
            get
            {
                if (!_row.Isinfo_25Null())
                {
                    return _row.info_25.Trim();
                }
                return string.Empty;
            }
            set { _row.info_25 = value; }
        }

        public string Info26
        {
            get
            {
                if (!_row.Isinfo_26Null())
                {
                    return _row.info_26.Trim();
                }
                return string.Empty;
            }
            set { _row.info_26 = value; }
        }

        public string Info27
        {
            get
            {
                if (!_row.Isinfo_27Null())
                {
                    return _row.info_27.Trim();
                }
                return string.Empty;
            }
            set { _row.info_27 = value; }
        }

        public string Info28
        {
            get
            {
                if (!_row.Isinfo_28Null())
                {
                    return _row.info_28.Trim();
                }
                return string.Empty;
            }
            set { _row.info_28 = value; }
        }

        public string Info29
        {
            get
            {
                if (!_row.Isinfo_29Null())
                {
                    return _row.info_29.Trim();
                }
                return string.Empty;
            }
            set { _row.info_29 = value; }
        }

        public string Info30
        {
            get
            {
                if (!_row.Isinfo_30Null())
                {
                    return _row.info_30.Trim();
                }
                return string.Empty;
            }
            set { _row.info_30 = value; }
        }

        /// <summary>
        /// Maps the nullable property onto the column's null flag. Assigning null calls
        /// Setlast_app_sessionNull instead of storing a value, and a null column reads back as null
        /// rather than as a default date.
        /// </summary>
        public DateTime? LastAppSession
		{
			get
			{
				if (!_row.Islast_app_sessionNull())
				{
					return _row.last_app_session;
				}

				return null;
			}
			set
			{
				if (value.HasValue)
				{
					_row.last_app_session = value.Value;
				}
				else
				{
					_row.Setlast_app_sessionNull();
				}
			}
		}
        /// <summary>
        /// Trimmed on read like the info fields. SetAppInfo is the method that normalises the value
        /// and persists it.
        /// </summary>
        public string AppOSInfo
        {
            get
            {
				if (!_row.Isapp_os_infoNull())
				{
                    return _row.app_os_info.Trim();
				}
				return string.Empty;
            }
            set { _row.app_os_info = value; }
        }
        public bool NewsLetter
        {
            get { return _row.newsletter; }
            // Unlike the other setters, this one also saves the flag straight away through
            // UpdateNewsletter, so the change is stored even if Update is never called. MemberId
            // must already identify the saved member.
            set 
            {
                _row.newsletter = value;
                ConnectedUser.WithConnection(x => DataLayer.DLMembers.UpdateNewsletter(x, value, MemberId));
            }
        }
        /// <summary>
        /// Read-only. A missing salt reads as an empty string rather than null.
        /// </summary>
        public string Salt
		{
			get
			{
				if (!_row.IssaltNull())
				{
					return _row.salt;
				}
				return string.Empty;
			}
		}

        /// <summary>
        /// Templates longer than 1000 bytes are not stored, and the caller gets no result to tell
        /// it so. A null array throws when Length is read.
        /// </summary>
        public void AddFingerPrint(byte[] aTemplate)
        {
            if (aTemplate.Length <= 1000)
            {
                using (var lAdapter = TableAdapters.MemberFingerPrintTableAdapter)
                {
                    lAdapter.Insert(MemberId, aTemplate);
                }
            }
        }

        /// <summary>
        /// Removes every fingerprint stored for this MemberId in one data-layer call. The
        /// connection is disposed when the call returns.
        /// </summary>
        public void DeleteFingerPrints()
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DataLayer.DLMemberFingerprints.DeleteFingerPrintsByMemberId(lConnection, MemberId);
            }
        }

        public int CountFingerPrints()
        {
            using (var lAdapter = TableAdapters.MemberFingerPrintTableAdapter)
            {
                // The adapter's scalar count can come back null, for example when the member has
                // no stored prints. The nullable cast with ?? turns that into 0, so callers always
                // get a number.
                return Convert.ToInt32((int?)lAdapter.CountPrintsByMemberId(MemberId) ?? 0);
            }
        }

        /// <summary>
        /// Created on first read and cached after that. Assigning null through the setter makes the
        /// next read build a fresh MemberSubscriptions for this member.
        /// </summary>
        public MemberSubscriptions Subscriptions
        {
            get {
                    if (mMemberSubscriptions == null)
                    {
						mMemberSubscriptions = new MemberSubscriptions(this.ConnectedUser, this);
					} return mMemberSubscriptions; 
				}
            set {mMemberSubscriptions = value; }
        }
        /// <summary>
        /// Same lazy caching as Subscriptions. The collection is built from the connected user and
        /// this member object.
        /// </summary>
        public MemberSuspensions Suspensions
        {
            get
            {
                if (mSuspensions == null)
                {
                    mSuspensions = new MemberSuspensions(this.ConnectedUser, this);
                }
                return mSuspensions;
            }
            set { mSuspensions = value; }
        }
        /// <summary>
        /// Built from MemberId alone, not from the member object. There is no setter, so the cached
        /// instance lasts as long as this object.
        /// </summary>
        public MemberAttachments Attachments
		{
			get
			{
				if (mMemberAttachments == null)
				{
					mMemberAttachments = new MemberAttachments(this.ConnectedUser, MemberId);
				}
				return mMemberAttachments;
			}
		}

        /// <summary>
        /// The employee's permission is checked before anything else, so a refused employee gets
        /// ReturnModelNoAccessEmployee even for an unsaved member. An Id of 0 means the member has
        /// no stored row to delete.
        /// </summary>
        public ReturnModel Delete(Employee employee)
        {
            if (!employee.AllowMemberDelete)
                return ReturnModelNoAccessEmployee;

            var lReturnModel = new ReturnModel();

			if (Id == 0)
			{
				lReturnModel.Message = "Cannot delete this member.";
				lReturnModel.ReturnCode = ReturnCodes.Error;
				return lReturnModel;
			}

			// When the interface API key parameter is configured and this member carries an
			// InterfacedMemberId, deletion is refused with a translated message and nothing is
			// removed.
			if (this.GetParameterValue("interface_egym_api_key",-1).Length > 0)
			{
				if (this.InterfacedMemberId.Length > 0)
				{
					lReturnModel.Message = Translate("msgCannotDeleteInterfacedMember","eGym","","") ;
					lReturnModel.ReturnCode = ReturnCodes.Error;
					return lReturnModel;
				}
			}
			DeleteMember();

			// The log entry runs after DeleteMember but still reads MemberId and FullName from
			// this in-memory object, so the removed member's details are recorded.
			InsertLoggingWarning(string.Format("Removed MemberId: {0} Name: {1} Employee: {2}", MemberId, FullName, employee.FullName), "Delete");

            // On success, ReturnCode keeps whatever default the new ReturnModel has, and only the
            // translated confirmation message is set.
            lReturnModel.Message = employee.Translate("msgmemberdeleted", employee.LanguageId, Id.ToString());
            return lReturnModel;
		}

		/// <summary>
		/// Applies the same Id and interfaced-member guards as the Employee overload but does no
		/// permission check, and it returns false instead of a message. aEmployee only appears in
		/// the log text.
		/// </summary>
		public override bool Delete(string aEmployee = "")
		{
            if (Id == 0)
                return false;

			if (this.GetParameterValue("interface_egym_api_key", -1).Length > 0)
			{
				if (this.InterfacedMemberId.Length > 0)
				{
					return false;
				}
			}

			DeleteMember();

            InsertLoggingWarning(string.Format("Removed MemberId: {0} Name: {1} Employee: {2}", MemberId, FullName, aEmployee), "Delete");

            return true;
		}

        /// <summary>
        /// The automation event fires first, while the member's records still exist, and every
        /// delete step after it runs in a fixed order. That order is planner items, points, links,
        /// payment records, the member row, and then parent references.
        /// </summary>
        private void DeleteMember()
        {
            AutomationEventHub.MemberDeleted(ConnectedUser, OwnerId, MemberId);

            try
            {
                var lCurrentId = MemberId;
                // Planner messages are kept but detached by negating member_id, so member 42's
                // rows become -42 and no longer match the member. The > 0 guard stops a
                // non-positive id from being flipped back.
                if (lCurrentId > 0)
                {
                    ConnectedUser.ExecuteSQL($"UPDATE Planner.STSENTITEMS SET member_id = -member_id WHERE member_id = {lCurrentId}", false);
                    ConnectedUser.ExecuteSQL($"UPDATE Planner.STOUTBOX SET member_id = -member_id WHERE member_id = {lCurrentId}", false);
                    ConnectedUser.ExecuteSQL($"UPDATE Planner.STINBOX SET member_id = -member_id WHERE member_id = {lCurrentId}", false);
                }
            }
            catch (Exception e)
            {
                // A failure in the planner updates is only logged, and the deletion continues with
                // the steps below.
                InsertLoggingError(e, "DeleteMember", "");
            }

            using (var lConnection = ConnectedUser.GetConnection())
            {
                DataLayer.DLMemberPoints.DeleteByMemberId(lConnection, MemberId);
            }
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DataLayer.DLMemberLinks.DeleteLinkedMember(lConnection, MemberId);
            }

            AdapterPay.DeleteByMemberId(Id);
            Adapter.DeleteMember(MemberId);
            // Clears the parent id on any member that referenced this one as parent, so no member
            // points at a removed record.
            ConnectedUser.WithConnection(x=> DataLayer.DLMembers.RemoveDeletedParentMemberIds(x, Id));

            // Refreshes the token cache after the row is gone, so cached data for this member is
            // rebuilt.
            RefreshTokenCaching();
        }

		/// <summary>
		/// The home-club permission is only enforced when an employee is given. When one is given,
		/// the employee's full name replaces aUpdatedBy in the history entry.
		/// </summary>
		public ReturnModel UpdateClubOwner(int aNewOwnerId,string aUpdatedBy = "",Employee employee = null)
		{
            if (employee != null)
            {
				if (!employee.AllowMemberChangeHomeClub)
				{
					return ReturnModelNoAccessEmployee;
				}
			}

            if (employee != null)
            {
                aUpdatedBy = employee.FullName;
            }

            // The member's owner and its subscriptions are both written to the database before the
            // in-memory OwnerId changes.
            ConnectedUser.WithConnection(x => DataLayer.DLMembers.UpdateOwner(x, aNewOwnerId, Now, MemberId));
            ConnectedUser.WithConnection(x => DataLayer.DLMemberSubscriptions.UpdateOwneractivefuture(x, aNewOwnerId, Id));

            // Owner.Description is read once before and once after OwnerId is assigned, so the
            // history entry records the old and the new club descriptions.
            var lOldValue = Owner.Description;
            OwnerId = aNewOwnerId;
			var lNewValue = Owner.Description;
            var lValueType = Translate("LBLCLUBNAME");

			InsertHistory(aUpdatedBy, lValueType, lOldValue, lNewValue);
            return ReturnModelSuccess;
		}

		/// <summary>
		/// Writes one history row stamped with the current OwnerId and Now. Called from
		/// UpdateClubOwner after the owner has changed, so that row carries the new owner.
		/// </summary>
		public void InsertHistory(string aUpdatedBy, string ValueType, string oldValue, string newValue)
		{
			using (var tadpter = TableAdapters.MemberHistoryTableAdapter)
			{
                tadpter.InsertLog(Id, aUpdatedBy, ValueType, oldValue, newValue, OwnerId, Now);
			}
		}

		/// <summary>
		/// Index n of the array holds Info(n+1), for example lInfo[13] = Info14. Because the
		/// getters trim and turn null into empty, the saved info values are trimmed and never null.
		/// </summary>
		public override ReturnModel Update(string aUpdatedBy)
		{
			var lInfo = new string[30];
			lInfo [0] = Info1;
			lInfo [1] = Info2;
			lInfo [2] = Info3;
			lInfo [3] = Info4;
			lInfo [4] = Info5;
			lInfo [5] = Info6;
			lInfo [6] = Info7;
			lInfo [7] = Info8;
			lInfo [8] = Info9;
			lInfo [9] = Info10;
			lInfo [10] = Info11;
			lInfo [11] = Info12;
			lInfo [12] = Info13;
			lInfo [13] = Info14;
			lInfo [14] = Info15;
			lInfo [15] = Info16;
			lInfo [16] = Info17;
			lInfo [17] = Info18;
			lInfo [18] = Info19;
			lInfo [19] = Info20;
			lInfo [20] = Info21;
			lInfo [21] = Info22;
			lInfo [22] = Info23;
			lInfo [23] = Info24;
			lInfo [24] = Info25;
			lInfo [25] = Info26;
			lInfo [26] = Info27;
			lInfo [27] = Info28;
			lInfo [28] = Info29;
			lInfo [29] = Info30;

			Update(Name, Firstname, AddressLine, this.City, Zip, BirthDate, TelephoneNumber, MobileNumber, EmailAddress, Note, Gender, Barcode, aUpdatedBy, CreatedOn, CountVisits, lInfo,StatusId,LanguageId,NationalId,OwnerId,NewsLetter,ParentMemberId,CreatedBy,CountryCode);
            // Both caches are refreshed only after the save call, so they are rebuilt from the
            // updated values.
            RefreshTokenCaching();
            UpdateAppCaching();
            return new ReturnModel();
		}

        /// <summary>
        /// Each changed SEPA field is logged with its old and new value before the property is
        /// overwritten. All values are then written together by the final Adapter.UpdateSepa call.
        /// </summary>
        public void UpdateSepa(string aMandateId, string aIban, string aBIC, bool aSMNDA, DateTime aSignatureDate,bool aFirst, string aUpdatedBy,int aSepaMandateStatusId = -1)
        {
            using (var tadpter = TableAdapters.MemberHistoryTableAdapter)
            {
                // An explicit status (0 or above) that differs from the current one is logged
                // here. The status itself is changed further down.
                if (aSepaMandateStatusId >=0 && SepaMandateStatus != (SepaStatusType)aSepaMandateStatusId)
                {
                    var lLabelValue = "SEPA " + Translate("lblStatus");
                    InsertHistory(aUpdatedBy, lLabelValue, SepaMandateStatus.ToString(), ((SepaStatusType)aSepaMandateStatusId).ToString());                    
                }

                // When no status is passed (-1) and the member is not in debt collection, a status
                // is derived. An empty stored IBAN gives NoMandate. Otherwise a stored IBAN "A"
                // with aIban "B", or a differing mandate id, gives NewMandate, and unchanged
                // values leave -1. These comparisons use the stored values because they are only
                // overwritten below.
                if (aSepaMandateStatusId == -1 && SepaMandateStatus != SepaStatusType.DebtCollection)
                {
                    if (IBAN == string.Empty)
                        aSepaMandateStatusId = (int)SepaStatusType.NoMandate;
                    else if (IBAN != aIban || SepaMandateId != aMandateId)
                        aSepaMandateStatusId = (int)SepaStatusType.NewMandate;
                }

                // A null argument means leave the field unchanged. A non-null value is compared
                // with null treated as an empty string, so "" against a null stored id counts as
                // no change.
                if (aMandateId != null && (aMandateId ?? "") != (SepaMandateId ?? ""))
                {
                    var lLabelValue = Translate("lblmandate");
                    tadpter.InsertLog(MemberId, aUpdatedBy, lLabelValue, SepaMandateId, aMandateId, OwnerId, Now);
                    SepaMandateId = aMandateId;
                }

                if (aIban != null && (aIban ?? "") != (IBAN ?? ""))
                {
                    tadpter.InsertLog(MemberId, aUpdatedBy, "IBAN", IBAN, aIban, OwnerId, Now);
                    IBAN = aIban;
                    // A changed IBAN also clears the stored webshop id.
                    Adapter.UpdateWebshopId("", Now, Id);
                }

                if (aBIC != null && (aBIC ?? "") != (BIC ?? ""))
                {
                    tadpter.InsertLog(MemberId, aUpdatedBy, "BIC", BIC, aBIC, OwnerId, Now);
                    BIC = aBIC;
                }

                if (aSepaMandateStatusId != -1 && SepaMandateStatus != (SepaStatusType)aSepaMandateStatusId)
                {
                    UpdateSepaMandateStatus(aSepaMandateStatusId, "");
                }

                // Since the two values differ, only two logs are possible: "1" to "0" when the
                // amendment flag is currently set, and "0" to "1" otherwise.
                if (SepaAmendment != aSMNDA)
                {
                    var Value1 = "1";
                    var Value2 = "0";
                    if (!SepaAmendment)
                    {
                        Value1 = "0";
                        Value2 = "1";
                    }
                    tadpter.InsertLog(MemberId, aUpdatedBy, "Amendment", Value1, Value2, OwnerId, Now);
                    SepaAmendment = aSMNDA;
                }

                if (SepaSignatureDate != aSignatureDate)
                {
                    var lLabelValue = Translate("lblsignature");
                    // When the member has no signature date yet, the old value is logged as an
                    // empty string instead of a placeholder date.
                    var lOldValue = HasSepaSignatureDate ? SepaSignatureDate.ToShortDateString() : "";
                    tadpter.InsertLog(MemberId, aUpdatedBy, lLabelValue, lOldValue, aSignatureDate.ToShortDateString(), OwnerId, Now);
                    SepaSignatureDate = aSignatureDate;
                }

                // A member still without a signature date gets today's date before saving.
                if (!HasSepaSignatureDate)
                {
                    SepaSignatureDate = DateTime.Today;
                }

                Adapter.UpdateSepa(aFirst, SepaMandateId, SepaSignatureDate, IBAN, BIC, SepaAmendment, (int)SepaMandateStatus, MemberId);
            }
        }

		/// <summary>
		/// Follows the same change-then-log pattern as UpdateSepa but on CompanyAccount. It
		/// prefixes each label with the translated company name and does no status handling.
		/// </summary>
		public void UpdateSepaCompany(string aMandateId, string aIban, string aBIC, bool aSMNDA, DateTime aSignatureDate,string aUpdatedBy)
		{
			using (var tadpter = TableAdapters.MemberHistoryTableAdapter)
			{
				if (aMandateId != null && (aMandateId ?? "") != (CompanyAccount.MandateId ?? ""))
				{
                    var lLabelValue = Translate("lblcompanyname")+ " - " + Translate("lblmandate");
					tadpter.InsertLog(MemberId, aUpdatedBy, lLabelValue, CompanyAccount.MandateId, aMandateId, OwnerId, Now);
					CompanyAccount.MandateId = aMandateId;
				}

				if (aIban != null && (aIban ?? "") != (CompanyAccount.Iban ?? ""))
				{
					tadpter.InsertLog(MemberId, aUpdatedBy, Translate("lblcompanyname") +" - IBAN", CompanyAccount.Iban, aIban, OwnerId, Now);
					CompanyAccount.Iban = aIban;
				}

				if (aBIC != null && (aBIC ?? "") != (CompanyAccount.Bic ?? ""))
				{
					tadpter.InsertLog(MemberId, aUpdatedBy, Translate("lblcompanyname") +" - BIC", CompanyAccount.Bic, aBIC, OwnerId, Now);
					CompanyAccount.Bic = aBIC;
				}

				if (CompanyAccount.SMNDA != aSMNDA)
				{
					var Value1 = "1";
					var Value2 = "0";
					if (!CompanyAccount.SMNDA)
					{
                        Value1 = "0";
						Value2 = "1";
					}
					tadpter.InsertLog(MemberId, aUpdatedBy, Translate("lblcompanyname") +" - Amendment", Value1, Value2, OwnerId, Now);
					CompanyAccount.SMNDA = aSMNDA;
				}

				// Signature is nullable, so a missing date always counts as changed and its old
				// value is logged as empty.
				if (CompanyAccount.Signature != aSignatureDate)
				{
					var lLabelValue = Translate("lblcompanyname") +" - "+ Translate("lblsignature");
                    var lOldValue = CompanyAccount.Signature.HasValue ? CompanyAccount.Signature.Value.ToShortDateString() : "";
					tadpter.InsertLog(MemberId, aUpdatedBy, lLabelValue, lOldValue, aSignatureDate.ToShortDateString(), OwnerId, Now);
					CompanyAccount.Signature = aSignatureDate;
				}

                if (!CompanyAccount.Signature.HasValue)
                {
                    CompanyAccount.Signature = DateTime.Today;
                }

				// The whole CompanyAccount is serialised to JSON into company_info and saved with
				// a single data-layer call.
				_row.company_info = JsonConvert.SerializeObject(CompanyAccount);
                ConnectedUser.WithConnection(x=> DataLayer.DLMembers.UpdateCompanySepa(x, _row.company_info, MemberId));
            }

		}

		/// <summary>
		/// A null input becomes empty and is lowercased. "android" or "gcm", after trimming, is
		/// stored as "gcm", so " Android " becomes "gcm". Other values keep their whitespace, which
		/// the AppOSInfo getter trims when read.
		/// </summary>
		public void SetAppInfo(string aOSinfo)
		{
            if (aOSinfo == null)
                aOSinfo = string.Empty;

            aOSinfo = aOSinfo.ToLower();
			if (aOSinfo.Trim().ToLower() == "gcm" || aOSinfo.Trim().ToLower() == "android")
			{
				aOSinfo = "gcm";
			}

			// The session time and OS info are set on the row first and then saved together
			// straight away, independently of Update.
			LastAppSession = Now;
			AppOSInfo = aOSinfo;
            ConnectedUser.WithConnection(x => DataLayer.DLMembers.UpdateAppInfo(x, AppOSInfo, LastAppSession, MemberId));
		}
		/// <summary>
		/// Reads the Original row version, meaning the value as loaded or last accepted, not a
		/// pending edit. DBNull becomes an empty string. A newly added row has no Original version,
		/// and ADO.NET throws on that read.
		/// </summary>
		private string GetOriginalProperty(string aField)
		{
			if (_row[aField, System.Data.DataRowVersion.Original] == DBNull.Value)
			{
				return string.Empty;
			}
			return Convert.ToString(_row[aField, System.Data.DataRowVersion.Original]);
		}
		/// <summary>
		/// Same Original-version read as GetOriginalProperty, but DBNull maps to false, so a null
		/// column cannot be told apart from a stored false.
		/// </summary>
		private bool GetOriginalPropertyBool(string aField)
		{
			if (_row[aField, System.Data.DataRowVersion.Original] == DBNull.Value)
			{
				return false;
			}
			return Convert.ToBoolean(_row[aField, System.Data.DataRowVersion.Original]);
		}
		/// <summary>
		/// DBNull maps to DateTime.MinValue.Date, so a null column cannot be told apart from a
		/// stored minimum date.
		/// </summary>
		private DateTime GetOriginalPropertyDate(string aField)
		{
			if (_row[aField, System.Data.DataRowVersion.Original] == DBNull.Value)
			{
				return DateTime.MinValue.Date;
			}
			return Convert.ToDateTime(_row[aField, System.Data.DataRowVersion.Original]);
		}
	}
}
