using System;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using System.Data;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.BusinessLayer.Notifications;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// One place on an activity's waiting list, held by a member or, when MemberId is 0, by a trial
	/// lead tied to a sale. Most members read the loaded row directly, so after Delete only
	/// IsDeleted and SaleId remain usable.
	/// </summary>
	public class WaitingListItem : BusinessObject
	{
		DLMember.STMEMBERSETWAITRow _row;
		CalendarItem _calendarItem;

		/// <summary>
		/// get the id of the waiting list spot
		/// </summary>
		public int Id { get { return _row.set_sequence_no; } }

		/// <summary>
		/// get the id of the member
		/// </summary>
		public int MemberId { get { return _row.member_id; } }
		Member _member;
		/// <summary>
		/// Date that the reservation was done
		/// </summary>
		public DateTime BookedOn { get { return _row.booked_on; } }


		/// <summary>
		/// the id of the calendar item
		/// </summary>
		public int CalendarId { get { return _row.cal_id; } }

		/// <summary>
		/// get the log type
		/// </summary>
		public LogType LogType { get { return (LogType)_row.log_type; } }

		/// <summary>
		/// Check if the reservation is deleted
		/// </summary>
		public bool IsDeleted
		{
			get
			{
				// Delete clears the row, so a null row is the only marker of a removed place.
				return _row == null;
			}
		}

		/// <summary>
		/// get the full name of the member
		/// </summary>
		public string FullName { get => _row.name; }


		int? _saleId;
		/// <summary>
		/// the id of the Sale, possible trial visitor
		/// </summary>
		public int SaleId
		{
			get
			{
				if (_saleId == null)
				{
					// Looked up only for rows without a member; member rows and deleted items
					// cache 0, so the query runs at most once per instance.
					_saleId = _row == null || MemberId != 0 ? 0 :
						LookupSaleId(Id);
				}
				return _saleId.Value;
			}
		}

		/// <summary>
		/// is this a trial visitor
		/// </summary>
		public bool IsLead
		{
			get
			{
				return SaleId > 0;
			}
		}

		/// <summary>
		/// find if the reservation is a trial visitor
		/// </summary>
		/// <returns></returns>
		int LookupSaleId(int aSetSequenceNo)
		{
			const string tQuery = @"SELECT sale_id FROM Member.STMEMBERSETWAIT WHERE set_sequence_no = @id";
			using (SqlConnection tCon = ConnectedUser.GetConnection())
			{
				using (SqlCommand tCmd = new SqlCommand(tQuery, tCon))
				{
					tCmd.Parameters.Add("@id", System.Data.SqlDbType.Int).Value = aSetSequenceNo;
					try
					{
						object tV = tCmd.ExecuteScalar();
						// A missing row and a NULL sale_id both map to 0, which IsLead reads as
						// "not a lead".
						return (tV == null || tV == DBNull.Value) ? 0 : Convert.ToInt32(tV);
					}
					catch (SqlException)
					{
						// A database error also reads as "no sale", so the item is then treated as
						// a member entry.
						return 0;
					}
				}
			}
		}

		/// <summary>
		/// retrieve a reservation from the database
		/// </summary>
		/// <param name="aConnectedUser"></param>
		/// <param name="aId"></param>
		public WaitingListItem(TorveNo.BusinessLayer.ConnectedUser aConnectedUser, int aId)
		{
			this.ConnectedUser = aConnectedUser;
			using (DLMemberTableAdapters.STMEMBERSETWAITTableAdapter tTA = TableAdapters.MemberSetWaitTableAdapter)
			{
				DLMember.STMEMBERSETWAITDataTable tData =
					tTA.GetDataById(aId);
				// Zero rows and more than one row both count as not found.
				if (tData.Rows.Count != 1)
				{
					throw new BLException(ReturnCodes.WaitListItemNotFound);
				}
				_row = (DLMember.STMEMBERSETWAITRow)tData.Rows[0];
			}
		}

		/// <summary>
		/// retreive from a datarow
		/// </summary>
		/// <param name="aConnectedUser"></param>
		/// <param name="aRow"></param>
		public WaitingListItem(TorveNo.BusinessLayer.ConnectedUser aConnectedUser, DLMember.STMEMBERSETWAITRow aRow)
		{
			this.ConnectedUser = aConnectedUser;
			_row = aRow;
		}

		/// <summary>
		/// get the member from the database
		/// the member will be loaded only one time
		/// </summary>
		public Member Member
		{
			get
			{
				if (_member == null)
				{
					_member = new Member(ConnectedUser, this.MemberId, true, 0);
				}
				return _member;
			}
			set { _member = value; }
		}

		/// <summary>
		/// get or set the quantity/groupsize
		/// </summary>
		public int Quantity
		{
			get
			{
				return _row.quantity;
			}
			set
			{
				// This is written to the database at once, unlike PopupAnswer and PopupId, which
				// only change the in-memory row.
				_row.quantity = value;
				//directe update want dit kun je in andere programmers wijzigen gesprek
				using (DLMemberTableAdapters.STMEMBERSETWAITTableAdapter tTA = TableAdapters.MemberSetWaitTableAdapter)
				{
					tTA.Update(_row);
				}

			}
		}


		/// <summary>
		/// the answer in the popup popup do
		/// </summary>
		public string PopupAnswer
		{
			get
			{
				if (!_row.Ispopup_answerNull())
				{
					return _row.popup_answer;
				}
				return string.Empty;
			}
			set
			{
				_row.popup_answer = value;
			}
		}

		/// <summary>
		/// the id of the Popup
		/// </summary>
		public int? PopupId
		{
			get
			{
				if (!_row.Ispopup_idNull())
				{
					return _row.popup_id;
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					_row.popup_id = value.Value;
				}
				else
				{
					_row.Setpopup_idNull();
				}
			}
		}


		/// <summary>
		/// get the name so that planner xpress and website use the same method. NON TRANSLATABLE
		/// </summary>
		public string ShortName
		{
			get
			{
				//full name
				if (GetParameterValue("planner_shortname_type", 0) == "0")
				{
					return this.FullName.Trim();
				}
				//Firstname shortname
				if (GetParameterValue("planner_shortname_type", 0) == "2" && this.FullName.Contains(" "))
				{
					// The substring keeps the trailing space, so Trim is needed. For "Anna Smit"
					// this gives "Anna".
					return this.FullName.Substring(0, this.FullName.IndexOf(" ") + 1).Trim();
				}
				//Firstname Lastname initial
				if (this.FullName.Contains(" "))
				{
					string tS = this.FullName.Substring(0, this.FullName.IndexOf(" ") + 1);
					// A name ending in its first space has no letter to use as an initial. "Anna
					// Smit" becomes "Anna S.", while "Anna " becomes "Anna".
					if (this.FullName.Length > this.FullName.IndexOf(" ") + 1)
					{
						tS += this.FullName.Substring(this.FullName.IndexOf(" ") + 1, 1) + ".";
					}
					return tS.Trim();
				}
				return this.FullName.Trim();
			}
		}

		[Obsolete("Use Delete(aDeletedBy, aSource): it logs who removed the waiting-list place.")]
		public void Delete()
		{
			Delete(ConnectedUser.CurrentEmployee?.FullName, ReservationDeleteSource.Desktop);
		}

		/// <summary>
		/// Deletes the members reservation
		/// </summary>
		public void Delete(string aDeletedBy, ReservationDeleteSource aSource)
		{
			// The cached row is cleared only after the deletion call returns, so if that call
			// throws, the item still reads as present.
			new ReservationDeletion(ConnectedUser).DeleteWaitListPlace(Id, aDeletedBy, aSource);
			_row = null;
		}


		/// <summary>
		/// update the member and te name of the entry
		/// </summary>
		/// <param name="aMemberId"></param>
		/// <param name="aName"></param>
		public void UpdateMember(int aMemberId, string aName, int aQuantity)
		{
			using (DLMemberTableAdapters.STMEMBERSETWAITTableAdapter tTA = TableAdapters.MemberSetWaitTableAdapter)
			{
				// The database is written before the cached row, so a failed update leaves the
				// cached fields unchanged. The cached member is dropped so the next read of Member
				// reloads it for the new id.
				tTA.UpdateSet(aMemberId, aName ?? string.Empty, aQuantity, this.Id);
				_row.member_id = aMemberId;
				_row.name = aName ?? string.Empty;
				_row.quantity = aQuantity;
				_member = null;
			}
		}

		/// <summary>
		/// get the number of place that is on the waitinglist before me
		/// </summary>
		public int CountUntilMe
		{
			get
			{
				using (SqlConnection tCon = ConnectedUser.GetConnection())
				{
					// A null count from the data layer is reported as 0.
					int? tCount = DLMemberWaitingList.CountUntilMe(tCon, this.CalendarItem.Id, this.Id);
					return tCount == null ? 0 : tCount.Value;
				}
			}
		}

		/// <summary>
		/// answer on this question: Moet je uit wachtlijst aanwezig?
		/// </summary>
		/// <param name="aEmployee"></param>
		/// <param name="aForceInsert">ook al zijn er geen plaatsen beschikbaar op de bestemmingsreservering</param>
		/// <returns></returns>
		public ReturnModel MoveToReservation(Employee aEmployee, bool aForceInsert = false)
		{
			if (!aEmployee.AllowPlannerUpdate)
			{
				return new ReturnModel(Translate("msgEmployeeNoAccess"),
					ReturnCodes.NoAccessEmployee);
			}

			// Leads have no member record and take a separate path through their sale.
			if (this.IsLead)
			{
				return MoveLeadToReservation(aEmployee.FullName, aForceInsert);
			}

			ReturnModel tReturn;
			using (Member tMember = new Member(this.ConnectedUser, this.MemberId, false, 0))
			{
				bool tShowPopups = false;
				//poppen alleen voor vandaag
				if (tMember.LastVisit.Date == this.Now.Date &&
					this.CalendarItem.StartTime.Date == this.Now.Date)
				{
					tShowPopups = true;
				}


				//-----------------------------------
				//veldnamen waren oorspronkelijk 
				//variabelenamen in de memberreservations.add
				//objecten variabelen van wachtlijst
				//-----------------------------------
				tReturn = tMember.Reservations
					.Add(
						this.CalendarId,
						this.Quantity,
						LogType.WaitingList,
						aEmployee.FullName,
						aPresent: tShowPopups,
						aPopupAnswer: this.PopupAnswer,
						aPopupId: this.PopupId,
						aIgnoreCapacity: aForceInsert
						);
				// A failed reservation leaves the waiting-list place in place, and the attempt is
				// logged in the calendar history.
				if (tReturn.ReturnCode != ReturnCodes.Success)
				{
					//log de mislukte poging: source = huidige wachtlijst plaats
					try
					{
						string tMsg = tReturn.Message ?? string.Empty;
						// The message is cut to 50 characters before being stored in the history
						// row.
						if (tMsg.Length > 50) tMsg = tMsg.Substring(0, 50);
						using (var tTA = TableAdapters.CalendarHistoryTableAdapter)
						{
							tTA.Insert(this.CalendarId, aEmployee.FullName,
								"<- " + Translate("lblWaitList"), this.FullName, tMsg,
								Now, MemberId);
						}
					}
					catch { /* never break the promote path */ }
					return tReturn;
				}
			}

			// The place is deleted only after the reservation has succeeded; its history tells of
			// the move into the booking.
			new ReservationDeletion(ConnectedUser).DeleteWaitListPlace(Id, aEmployee.FullName,
				ReservationDeleteSource.Automatic, aBecauseBooked: true);

			using (Member tMem = new Member(this.ConnectedUser, this.MemberId, false, 0))
			{
				if (tMem.RetentionStatusId != RetentionStatusType.LowRisk)
				{
					tMem.UpdateRetentionStatus(RetentionStatusType.LowRisk);
				}
				try
				{
					using (var tTa = this.TableAdapters.CalendarHistoryTableAdapter)
					{
						tTa.Insert(this.CalendarId, aEmployee.FullName, "<- " + Translate("lblWaitList"), this.FullName, "",
							Now, this.MemberId);
					}
				}
				catch
				{
					//no need to show an error message
				}

				string tEmailSubject = tMem.Translate("lblWaitList") + " " + this.CalendarItem.Description;
				string tMessage = Translate("msgActivityMovedFromWaitinglist",
					tMem.LanguageId,
					this.CalendarItem.Description,
					this.CalendarItem.StartTimeString(tMem.LanguageId),
					"",
					"");
				// An SMS is sent only when a provider is configured, the member has a valid mobile
				// number, and the owner's parameter is not "0".
				if (this.ConnectedUser.HasSMSProvider
					&& tMem.HasValidMobileNbr && GetParameterValue("waitinglist_send_sms", this.CalendarItem.CalendarGroup.OwnerId) != "0")
				{
					tMem.SendSMS(tMessage, string.Empty, false);
				}
				//send mailmessage
				if (tMem.HasValidEmail && !tMem.SkipWaitingListEmail)
				{
					int tTemplateId = ConnectedUser.EmailTemplates.GetTemplateId(
						"waitlist_auto_mail_id",
						tMem.LanguageId,
						false,
						CalendarItem.CalendarGroup.OwnerId
					);
					// When no usable template is found, the plain translated message is mailed
					// instead.
					if (tTemplateId > 0 && ConnectedUser.EmailTemplates.Contains(tTemplateId))
					{
						string tMailMessage = ConnectedUser.EmailTemplates.FindById(tTemplateId).
							  GetMessageForLanguage(tMem.LanguageId);
						tMailMessage = CalendarItem.ReplaceSuperlinks(tMailMessage);
						tEmailSubject = CalendarItem.ReplaceSuperlinks(tEmailSubject);
						tMem.SendEmail(tEmailSubject, tMailMessage, string.Empty,
							null, string.Empty, null, 0, true, "", tTemplateId,
							false, "", null, null, CalendarItem.Id);
					}
					else
					{
						tMem.SendEmail(tEmailSubject, tMessage, string.Empty,
						null, string.Empty, null, 0, true, string.Empty, null, false,
						string.Empty, null, null, CalendarItem.Id);
					}
				}

				//trainer push message
				var tDays = CalendarItem.StartTime.Date.Subtract(DateTime.Today).TotalDays + 7;
				var tData = new
				{
					calGroup = CalendarItem.CalendarGroupId,
					CalId = CalendarItem.Id,
					CalStart = CalendarItem.StartTime,
					MemberId = this.MemberId,
					OwnerId = Member.OwnerId
				};
				tMem.SendPushMessage(tMessage, tEmailSubject, (int)tDays, NotificationType.ConfirmReservation,
					null, Newtonsoft.Json.JsonConvert.SerializeObject(tData), -1);
				// This overwrites the reservation's own return code, even though the notification
				// steps above may not all have completed.
				tReturn.ReturnCode = ReturnCodes.Success;
				return tReturn;
			}//end member
		}

		/// <summary>
		/// Promotes a trial lead by booking the place on its sale. Unlike the member path, it does
		/// not delete the waiting-list place here.
		/// </summary>
		internal ReturnModel MoveLeadToReservation(string aBy, bool aForce = false)
		{
			Sales.Sale tSale;
			try
			{
				tSale = new Sales.Sale(this.ConnectedUser, this.SaleId);
			}
			catch (Exception tExc)
			{
				InsertLoggingError(tExc, false, "WaitingListItem.MoveLeadToReservation",
					$"sale {SaleId}, cal {CalendarId}");
				return new ReturnModel(Translate("msgErrorOccured"),
					ReturnCodes.Error);
			}

			// This is read before booking. Only places with the Web log type start the
			// trial-lesson steps.
			bool tTrial = this.LogType == LogType.Web;
			var tReserveReturn = new Sales.SaleReservations(this.ConnectedUser, tSale)
				.Add(this.CalendarId, this.Quantity, null, "", aBy, aForce);
			if (tReserveReturn.ReturnCode != ReturnCodes.Success)
			{
				try
				{
					string tMsg = tReserveReturn.Message ?? string.Empty;
					using (var tTA = TableAdapters.CalendarHistoryTableAdapter)
					{
						tTA.Insert(this.CalendarId, aBy,
							"<- " + Translate("lblWaitList"), this.FullName,
							tMsg.Length > 50 ? tMsg.Substring(0, 50) : tMsg,
							Now, 0);
					}
				}
				catch { }
				return new ReturnModel(tReserveReturn.Message, tReserveReturn.ReturnCode);
			}
			Automation.AutomationReservationEvents.Promoted(ConnectedUser, tReserveReturn.IdCreated);

			if (tTrial)
			{
				ConnectedUser.LeadBotFactory.PlanTrialLessonSteps(
					tSale, this.CalendarItem.CalendarGroup.OwnerId);
			}

			return new ReturnModel(Translate("msgActivityMovedFromWaitinglist",
							tSale.LanguageId,
							this.CalendarItem.Description,
							this.CalendarItem.StartTimeString(tSale.LanguageId),
							"", ""),
							 ReturnCodes.Success);
		}

		/// <summary>
		/// get the record that is connected to the row
		/// </summary>
		public CalendarItem CalendarItem
		{
			get
			{
				if (_calendarItem == null)
				{
					_calendarItem = new CalendarItem(ConnectedUser, this.CalendarId, 0);
				}

				return _calendarItem;
			}
		}


	}
}
