using System;
using Microsoft.Data.SqlClient;
using System.Data;
using Drabezo.TorveNo.DataLayer;


namespace Drabezo.TorveNo.BusinessLayer
{
	public partial class Member : BaseImageEntity, IImageEntity
	{
		public bool PushNotifications
		{
			get
			{
				if (Settings.Length < 1)
					_row.settings = "0100000000";
				if (Settings.Length < 2)
					return true;
				return _row.settings.Substring(1, 1) == "1";
			}
			set
			{
				if (Settings.Length < 1)
					_row.settings = "0100000000";
				if (Settings.Length < 2)
					_row.settings += "1";
				var settingStr = "0";
				if (value)
					settingStr = "1";
				settingStr = AutoSaveReservationInCalendar ? "1" + settingStr : "0" + settingStr;
				_row.settings = settingStr + _row.settings.Substring(2);
				ConnectedUser.WithConnection<int>(cn =>
				{
					return DLMembers.UpdateSettings(cn, _row.settings, Id);
				});
			}
		}

		public bool NoEmailWaitingList
		{
			get
			{
				if (Settings.Length < 1)
					_row.settings = "0100000000";
				if (Settings.Length < 3)
					return false;
				return _row.settings.Substring(2, 1) == "1";
			}
			set
			{
				if (Settings.Length < 1)
					_row.settings = "0100000000";
				if (Settings.Length < 3)
					_row.settings += "0";
				var settingStr = "0";
				if (value)
					settingStr = "1";
				if (AutoSaveReservationInCalendar == true && PushNotifications == true)
					settingStr = "11" + settingStr;
				else if (AutoSaveReservationInCalendar == true && PushNotifications == false)
					settingStr = "10" + settingStr;
				else if (AutoSaveReservationInCalendar == false && PushNotifications == true)
					settingStr = "01" + settingStr;
				else if (AutoSaveReservationInCalendar == false && PushNotifications == false)
					settingStr = "00" + settingStr;
				_row.settings = settingStr + _row.settings.Substring(3);
				ConnectedUser.WithConnection<int>(cn =>
				{
					return DLMembers.UpdateSettings(cn, _row.settings, Id);
				});
			}
		}

		/// <summary>
		/// returns true when the member opted out of waiting list e-mails and the opt-out is no longer ignored
		/// </summary>
		public bool SkipWaitingListEmail
		{
			get
			{
				if (NoEmailWaitingList)
				{
					if (Now.Date >= cWaitingListOptOutIgnoredUntil)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets or sets a indication of this member is athletic.
		/// </summary>
		public bool Athletic
		{
			get
			{
				// set a member as atlethic, if the 4th position of the setting string is 1, otherwise the member is not atlethic

				if (_row.IssettingsNull() || _row.settings.Length < 4)
					return false;
				if (_row.settings.Substring(3, 1) == "0")
					return false;
				return true;
			}
			set
			{
				SetSettings(3, value ? "1" : "0");
			}
		}

		/// <summary>
		/// Gets or sets the member's reminder status.
		/// </summary>
		public MemberReminderStatus ReminderStatus
		{
			get
			{
				// is the 11th position not available or empty, return default status
				if (_row.IssettingsNull() || _row.settings.Length < 11)
					return MemberReminderStatus.Default;
				if (_row.settings.Substring(10, 1) != "1")
					return MemberReminderStatus.Default;

				// is the 11th position equal to 1, return NoReminders
				return MemberReminderStatus.NoReminders;
			}
			set
			{
				SetSettings(10, ((int)value).ToString());
			}
		}

		// *** setting string ***
		// <notification reservation saved in calendar>       'reservation_saved_in_calendar'
		// <notification per push notification>               'push_notifications'
		// <notification E-mail waitinglist>                  'no_email_waiting_list'
		// <athlete pos=1>                                    'meta_athletic_id'
		// <not assigned>
		// <not assigned>
		// <not assigned>
		// <not assigned>
		// <not assigned>
		// <not assigned>
		// <none=0 - no reminders=1 prefix=2 - postfix=3      'meta_body_reminder_option'
		private void SetSettings(int aPosition, string value)
		{
			if (_row.IssettingsNull())
				_row.settings = "0100000000";
			if (_row.settings.Length < aPosition + 1)
				_row.settings = _row.settings.PadRight(aPosition + 1);
			_row.settings = _row.settings.Substring(0, aPosition) + value + _row.settings.Substring(aPosition + 1);
			ConnectedUser.WithConnection<int>(cn => DLMembers.UpdateSettings(cn, _row.settings, Id));
		}

		public void AddFitTest(DateTime aDate, int aTestType, string aNote, string aCreatedBy, decimal aVO2Max, int aLength, decimal aWeight, decimal aFat, decimal aBMI, string aInfo1, string aInfo2, string aInfo3, string aInfo4, string aInfo5, decimal aNum1, decimal aNum2, decimal aNum3, decimal aNum4, decimal aNum5, decimal aNum6, decimal aNum7, decimal aNum8, decimal aNum9, decimal aNum10, int aExerciseId, int aEmployeeId, decimal aMuscle = 0m, decimal aFluid = 0m, decimal aVisceralFat = 0m, int aMetabolicAge = 0, decimal aNum11 = 0m, decimal aNum12 = 0m, decimal aNum13 = 0m, decimal aNum14 = 0m, decimal aNum15 = 0m, decimal aNum16 = 0m, decimal aNum17 = 0m, decimal aNum18 = 0m, decimal aNum19 = 0m, decimal aNum20 = 0m, string aDeviceString = "")
		{
			// if no length passed then use length of member record instead
			if (aLength == 0)
				if (Length > 50)
					aLength = Length;

			using (DLMemberTableAdapters.STMEMBERTESTTableAdapter lAdapter = TableAdapters.MemberTestTableAdapter)
			{
				lAdapter.Insert(MemberId, aTestType, aNote, aDate, aCreatedBy, aVO2Max, aLength, aWeight, aFat, aBMI, 0, 0, 0, aInfo1, aInfo2, aInfo3, aInfo4, aInfo5, aNum1, aNum2, aNum3, aNum4, aNum5, aNum6, aNum7, aNum8, aNum9, aNum10, aExerciseId, aEmployeeId, aMuscle, aFluid, aVisceralFat, aMetabolicAge, aNum11, aNum12, aNum13, aNum14, aNum15, aNum16, aNum17, aNum18, aNum19, aNum20, aDeviceString);

				if (aLength > 50 && Length < 50)
					UpdateLength(aLength);
			}
		}

		public MemberSubscription LastSubscription
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable dt = AdapterPay.GetDataByLastSub(MemberId);
					if (dt.Count == 0)
						return null;
					mLastSubRow = (DLMember.STMEMBERPAYRow)dt.Rows[0];
				}
				return new MemberSubscription(ConnectedUser, mLastSubRow, null);
			}
		}

		/// <summary>
		/// re-loads LastSubscription by a new row; the previous LastSubscription row is returned and can later be restored using this same function once calculation relying on LastSubscription is done
		/// </summary>
		internal DLMember.STMEMBERPAYRow OverruleLastSubscriptionRow(DLMember.STMEMBERPAYRow aRow)
		{
			DLMember.STMEMBERPAYRow lOldRow = mLastSubRow;
			mLastSubRow = aRow;
			return lOldRow;
		}

		/// <summary>
		/// returns the ID of the last subscription payment record
		/// </summary>
		public int LastSubscriptionId
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return 0;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				return mLastSubRow.sub_id;
			}
		}

		/// <summary>
		/// returns the ID of the payway used in the last subscription
		/// </summary>
		public int LastSubscriptionPayWay
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return 0;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				return mLastSubRow.pay_id;
			}
		}

		/// <summary>
		/// returns the amount of visits left in the last subscription
		/// </summary>
		public int LastSubscriptionVisitsLeft
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return 0;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				if (mLastSubRow.Ismax_visits_leftNull())
					return 0;

				return mLastSubRow.max_visits_left;
			}
		}

		public DLMember.STMEMBERSUSPENDRow LastSuspension
		{
			get
			{
				using (DLMemberTableAdapters.STMEMBERSUSPENDTableAdapter lAdapter = TableAdapters.MemberSuspendTableAdapter)
				{
					DLMember.STMEMBERSUSPENDDataTable lTable = lAdapter.GetDataByCurrentOrFuture(MemberId);
					if (lTable.Count > 0)
						return (DLMember.STMEMBERSUSPENDRow)lTable.Rows[0];
					else
						return null;
				}
			}
		}

		/// <summary>
		/// returns the amount paid in to the last subscription payment
		/// </summary>
		public decimal LastSubscriptionAmount
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return 0;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				return ConnectedUser.RoundMoneyNoRule(mLastSubRow.amount);
			}
		}

		/// <summary>
		/// returns the pro rata amount of the last subscription
		/// </summary>
		public decimal LastSubscriptionProrata
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return 0;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				return ConnectedUser.RoundMoneyNoRule(mLastSubRow.pro_rata);
			}
		}

		/// <summary>
		/// returns the option amount of the last subscription payment
		/// </summary>
		public decimal LastSubscriptionOption
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return 0;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				if (mLastSubRow.Isoptions_amountNull())
					return 0;

				return ConnectedUser.RoundMoneyNoRule(mLastSubRow.options_amount);
			}
		}

		/// <summary>
		/// returns the remainder of the last subscription
		/// </summary>
		public decimal LastSubscriptionRemainder
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return 0;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				return ConnectedUser.RoundMoneyNoRule(mLastSubRow.remainder);
			}
		}

		/// <summary>
		/// returns the validity of the last subscription
		/// </summary>
		public DateTime LastSubscriptionValidUntil
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return DateTime.Today;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				if (mLastSubRow.Issub_endNull())
					return default;

				return mLastSubRow.sub_end;
			}
		}

		/// <summary>
		/// returns the valid from date of the last subscription
		/// </summary>
		public DateTime LastSubscriptionValidStart
		{
			get
			{
				// cache it - also it will be very likely that you want to know more about the subscription as well
				if (mLastSubRow is null)
				{
					DLMember.STMEMBERPAYDataTable lStMemberPay = AdapterPay.GetDataByLastSub(MemberId);
					if (lStMemberPay.Count == 0)
						return default;
					else
						mLastSubRow = (DLMember.STMEMBERPAYRow)lStMemberPay.Rows[0];
				}

				return mLastSubRow.sub_begin;
			}
		}

		public DateTime NextSubscriptionIncassoDate
		{
			get
			{
				int lPaywayId = GetParameterValueNumeric("auto_extend_pay_id", 0);
				if (lPaywayId > 0)
				{
					using (DLMember.STMEMBERPAYDataTable lDataTable = new DLMember.STMEMBERPAYDataTable())
					{
						AdapterPay.FillByOpenIncasso(lDataTable, MemberId, lPaywayId);
						if (lDataTable.Count > 0)
							return ((DLMember.STMEMBERPAYRow)lDataTable.Rows[0]).sub_begin;
						else
							return Convert.ToDateTime("2000/1/1");
					}
				}
				else
				{
					return Convert.ToDateTime("2000/1/1");
				}
			}
		}

		public decimal NextSubscriptionIncassoAmount
		{
			get
			{
				int lPaywayId = GetParameterValueNumeric("auto_extend_pay_id", 0);
				if (lPaywayId > 0)
				{
					using (DLMember.STMEMBERPAYDataTable lDataTable = new DLMember.STMEMBERPAYDataTable())
					{
						AdapterPay.FillByOpenIncasso(lDataTable, MemberId, lPaywayId);
						if (lDataTable.Count > 0)
						{
							DLMember.STMEMBERPAYRow lStMemberPAY = (DLMember.STMEMBERPAYRow)lDataTable.Rows[0];
							return ConnectedUser.RoundMoneyNoRule(lStMemberPAY.amount);
						}
						else
							return default;
					}
				}
				else
				{
					return default;
				}
			}
		}

		/// <summary>
		/// Gets the available subscriptions.
		/// </summary>
		public DLMember.STMEMBERPAYDataTable AvailableSubscriptions
		{
			get
			{
				if (mMemberPay is null)
					CheckIn(true);

				if (mMemberPay is null)
					LoadSubscriptions(Now.Date);

				return mMemberPay;
			}
		}

		public override string GetParameterValue(string aParameterName, int aOwnerId = -1)
		{
			int lOwnerId = OwnerId;
			if (aOwnerId > 0)
				lOwnerId = aOwnerId;
			return ConnectedUser.Parameters.GetParameterValue(aParameterName, lOwnerId);
		}

		/// <summary>
		/// Determines whether the member has parent and is on the same address.
		/// </summary>
		public bool HasActiveParentAndIsOnSameAddress
		{
			get
			{
				// check if parent member id is missing
				if (!HasParentMemberId)
					return false;

				// get parent member
				using var ParentMember = new Member(ConnectedUser, ParentMemberId.Value);

				// check if the parent member has subscription
				if (ParentMember.get_HasSubscription(DateTime.Today) == false)
					return false;

				// check if the address of the parent member is the same as the address of the current member
				if (ParentMember.AddressLine.ToUpper().Trim() == AddressLine.ToUpper().Trim())
					return true;

				return false;
			}
		}

		public bool HasParentMemberId
		{
			get
			{
				if (_row.Isparent_member_idNull())
					return false;

				if (_row.parent_member_id == MemberId)
					return false;

				return true;
			}
		}

		public int MainClubId
		{
			get
			{
				if (HasParentMemberId == false)
					return MemberId;

				return ParentMemberId.Value;
			}
		}

		public int? ParentMemberId
		{
			get
			{
				if (HasParentMemberId)
				{
					// sometime in the past, the parent member id has been set to the own member id, when that is the cause; return null
					if (_row.parent_member_id == MemberId)
						return null;

					return _row.parent_member_id;
				}
				else
					return null;
			}
			set
			{
				if (value.HasValue)
					_row.parent_member_id = value.Value;
				else
					_row.Setparent_member_idNull();
			}
		}

		public MemberSchemes Schemes
		{
			get
			{
				// only initiate when needed
				if (mSchemes is null)
					mSchemes = new MemberSchemes(ConnectedUser, MemberId, aOnlyActive: false);

				return mSchemes;
			}
		}

		public MemberSchemes ActiveSchemes
		{
			get
			{
				// only initiate when needed
				if (mActiveSchemes is null)
					mActiveSchemes = new MemberSchemes(ConnectedUser, MemberId, aOnlyActive: true);

				return mActiveSchemes;
			}
		}

		public void ClearActiveSchemes()
		{
			mActiveSchemes = null;
		}

		public void ClearSchemes()
		{
			mSchemes = null;
			mActiveSchemes = null;
		}

		public MemberTests get_Tests(bool aOnline)
		{
			if (aOnline)
			{
				// only initiate when needed
				if (mTestOnline is null)
					mTestOnline = new MemberTests(ConnectedUser, MemberId, true);

				return mTestOnline;
			}
			else
			{
				// only initiate when needed
				if (mTest is null)
					mTest = new MemberTests(ConnectedUser, MemberId);

				return mTest;
			}
		}

		public void SetTestNULL()
		{
			mTest = null;
			mTestOnline = null;
		}

		public bool NeedsToAgree
		{
			get
			{
				if (!Owner.LastTermsAgreement.HasValue)
					return false;
				if (Owner.LastTermsAgreement.Value > ConnectedUser.Today)
					return false;
				if (!TermsAgreement.HasValue)
					return true;
				if (TermsAgreement.Value < Owner.LastTermsAgreement.Value)
					return true;
				return false;
			}
		}

		public DateTime? TermsAgreement
		{
			get
			{
				if (!_row.Isterms_agreementNull())
					return _row.terms_agreement;
				else
					return null;
			}
		}

		public void SetTermsAgreement()
		{
			if (TermsAgreement.HasValue)
			{
				if (TermsAgreement.Value.Date == Now.Date)
					return;
			}

			string lOldValue = string.Empty;
			if (TermsAgreement.HasValue)
				lOldValue = TermsAgreement.Value.ToString("dd/MM/yyyy H:mm");

			ConnectedUser.WithConnection<int>(cn => DLMembers.UpdateTermsAgreement(cn, Now, Id));
			_row.terms_agreement = Now;

			InsertHistory(FullName, Translate("lblTermsAndConditions"), lOldValue, Translate("lblCustomerAgreed"));
		}

		public string WebshopUnpaidUrl
		{
			get
			{
				// first: Mollie
				try
				{
					var lMollieCard = new Integrations.Mollie.CardRecurring(ConnectedUser);
					if (lMollieCard.CardPayId > 0 && lMollieCard.GetActiveMandate(MemberId) != null && lMollieCard.OpenMemberCardLines(MemberId).Count > 0)
					{
						string lLink = lMollieCard.SwitchLink(this, OwnerId);
						if (lLink.Length > 0)
							return lLink;
					}
				}
				catch (Exception ex)
				{
					InsertLoggingWarning("WebshopUnpaidUrl card page: " + ex.Message, "WebshopUnpaidUrl");
				}

				return RegularWebshopUnpaidUrl;
			}
		}

#pragma warning disable CA1064 // intentionally the Exception class is not used on last resource
		public string RegularWebshopUnpaidUrl
		{
			get
			{
				if (ConnectedUser.HasWebshopInstalled(OwnerId) == false)
					return AutoLogonFallbackUrl;

				try
				{
					return MakeCoreAutoLogonUrl("WEBSHOPUNPAID", "Member");
				}
				catch (System.Security.Cryptography.CryptographicException ex)
				{
					ConnectedUser.SendClubError(ex, "WebshopUnpaidUrl", MemberId.ToString());
					return AutoLogonFallbackUrl;
				}
			}
		}
#pragma warning restore CA1064

		public string WebshopUrl
		{
			get
			{
				if (ConnectedUser.HasWebshopInstalled(OwnerId) == false)
					return AutoLogonFallbackUrl;

				return MakeCoreAutoLogonUrl("WebshopUrl", "Member");
			}
		}

		public string TableBookerUrl
		{
			get
			{
				if ((int.TryParse(GetParameterValue("tablebooker_layout_id"), out int layoutid) == false) || (int.TryParse(GetParameterValue("tablebooker_table_id"), out int tableid) == false))
				{
					ConnectedUser.InsertLoggingWarning("TableBookerUrl: the parameters [tablebooker_layout_id] and [tablebooker_table_id] must be configured first before the [TABLEBOOKERURL] superlink can be used, the link was replaced with an empty value", "TableBookerUrl");
					return string.Empty;
				}
				try
				{
					return MakeCoreAutoLogonUrl($"TABLEBOOKER:{layoutid}:{tableid}", "TableBooker");
				}
				catch (System.Security.Cryptography.CryptographicException ex)
				{
					ConnectedUser.SendClubError(ex, "TableBookerUrl", MemberId.ToString());
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Generates a URL containing an encrypted string of the MemberId with the option of security check value as param.
		/// </summary>
		/// <param name="aRouteName">The route name to be used in the URL e.g. Shop, Member, Community, etc</param>
		/// <param name="aRouteUrl">The route url or superlink value to be used in the URL e.g. WebshopUrl, WEBSHOPUNPAID, etc</param>
		/// <param name="aUseDateSecurity">Flag to determine if a security check should be added as a param (optional), default is not</param>
		/// <param name="aDaysValid">The number of days the link will be valid from today (optional), default is 1</param>
		/// <returns>a hyperlink with the encrypted text as a param</returns>
		private string GenerateEncryptedUrl(string aRouteName, string aRouteUrl, bool aUseDateSecurity = false, int aDaysValid = 1)
		{
			string lBaseUrl = ConnectedUser.GetBaseUrl(OwnerId);
			string lSeperateChar;
			if (Convert.ToString(lBaseUrl[(lBaseUrl.Length - 1)]) == "/")
				lSeperateChar = "";
			else
				lSeperateChar = "/";
			try
			{
				byte[] lEncrypted;
				byte[] lDateEncrypted = null;
				string lEncryptedStr;
				using (System.Security.Cryptography.RSACryptoServiceProvider lRSACryptoService = new System.Security.Cryptography.RSACryptoServiceProvider())
				{
					lRSACryptoService.FromXmlString("RSA_KEY_XML_PLACEHOLDER");
					string lEncryptString = "";
					if (HasPassword)
					{
						string lInnerPassword = PasswordOrNew;
						if (lInnerPassword.Length > 50)
							lInnerPassword = PasswordOrNew.Substring(0, 50);
						lEncryptString = string.Format("{0}/{1}/{2}", MemberId, aRouteUrl, lInnerPassword.Replace("/", "-"));
					}
					else
					{
						lEncryptString = string.Format("{0}/{1}/", MemberId, aRouteUrl);
					}
					lEncrypted = lRSACryptoService.Encrypt(System.Text.Encoding.UTF8.GetBytes(lEncryptString), false);
					if (aUseDateSecurity)
						lDateEncrypted = lRSACryptoService.Encrypt(System.Text.Encoding.UTF8.GetBytes(Now.AddDays(aDaysValid).ToString("dd-MM-yyyy HH:mm:ss")), false);
				}
				{
					lEncryptedStr = ClubUtilities.EncodeURL(lEncrypted);
					if (aUseDateSecurity)
						return lBaseUrl + lSeperateChar + aRouteName + "?id=" + lEncryptedStr + "&securityCheck=" + ClubUtilities.EncodeURL(lDateEncrypted);
					else
						return lBaseUrl + lSeperateChar + aRouteName + "?id=" + lEncryptedStr;
				}
			}
			catch (System.Security.Cryptography.CryptographicException ex)
			{
				ConnectedUser.SendClubError(ex, "GenerateEncryptedUrl", MemberId.ToString());
				return string.Empty;
			}
		}


		public string CommunityUrl
		{
			get
			{
				return MakeCoreAutoLogonUrl("CommunityUrl", "Member");
			}
		}

		public string MemberTestsUrl
		{
			get
			{
				return MakeCoreAutoLogonUrl("MemberTestsUrl", "Member");
			}
		}

		public string MemberStopSubscriptionUrl
		{
			get
			{
				return MakeCoreAutoLogonUrl("AutoLogonStopSubscription", "Member");
			}
		}

		public string CreateCorePasswordChangeChecksum
		{
			get
			{
				long lUnixDate = new DateTimeOffset(ConnectedUser.Now).ToUnixTimeSeconds();
				string lStringToEncode = $"{MemberId}#{lUnixDate}#{Guid}";
				var lRSACryptoService = new System.Security.Cryptography.RSACryptoServiceProvider();
				using (lRSACryptoService)
				{
					lRSACryptoService.FromXmlString("RSA_KEY_XML_PLACEHOLDER");
					var lEncryptedBytes = lRSACryptoService.Encrypt(System.Text.Encoding.UTF8.GetBytes(lStringToEncode), false);
					return ClubUtilities.EncodeURL(lEncryptedBytes);
				}
			}
		}

		/// <summary>
		/// The base url of the owner, used when no auto-logon url can be made
		/// </summary>
		private string AutoLogonFallbackUrl => ConnectedUser.GetBaseUrl(OwnerId);
	}
}
