/*
 * Reads and changes the reservations of one sale. GetReservations merges three sources into one
 * list of LeadReservationItem sorted by start time: member sets found by sale id or member id,
 * waiting list rows, and sales-step appointments. It runs all three queries on one connection. Add
 * and AddToWaitingList first run a similar chain of checks on the calendar item: employee rights,
 * cancelled, ended, and whether leads may book it. They then write the row, record sale history
 * and raise an automation event. Add also clears the lead's waiting list places for that item and
 * mails a confirmation with an ICS attachment built by CreateICSFile, EscapeIcs and FoldLine.
 */
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SaleReservations : BusinessObject
    {
        /// <summary>
        /// The sale every method works on; its Id, FullName and LanguageId feed the queries,
        /// history entries and translated messages.
        /// </summary>
        private readonly Sale _sale;

        /// <summary>
        /// Only GetReservations checks for a null or unsaved sale; every other method dereferences
        /// _sale directly.
        /// </summary>
        public SaleReservations(ConnectedUser aConnectedUser, Sale aSale)
        {
            ConnectedUser = aConnectedUser;
            _sale = aSale;
        }

        /// <summary>
        /// Update the set with the new sale_id and name.
        /// </summary>
        public ReturnModel ChangeReservationSale(int aSetSequenceNo)
        {
            // Moves an existing member set to this sale by overwriting its sale_id and its stored
            // name with the sale's current full name.
            string aSqlCommand = "UPDATE [Member].[STMEMBERSET] SET sale_id = @sale_id, name = @name WHERE set_sequence_no = @seq";
            using (SqlConnection aConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                aConnection.Open();
                using (SqlCommand aCommand = new SqlCommand(aSqlCommand, aConnection))
                {
                    aCommand.Parameters.AddWithValue("@sale_id", _sale.Id);
                    // A null FullName is sent as DBNull, because AddWithValue cannot bind a plain
                    // null.
                    aCommand.Parameters.AddWithValue("@name", (object)_sale.FullName ?? DBNull.Value);
                    aCommand.Parameters.AddWithValue("@seq", aSetSequenceNo);
                    // When no set has that sequence number, zero rows are affected and the result
                    // is Error, yet IdCreated still echoes the sequence number passed in.
                    int affected = aCommand.ExecuteNonQuery();
                    return new ReturnModel()
                    {
                        ReturnCode = affected > 0 ? ReturnCodes.Success : ReturnCodes.Error,
                        IdCreated = aSetSequenceNo
                    };
                }
            }
        }

        /// <summary>
        /// Caps each query's row count and also the final merged list of GetReservations.
        /// </summary>
        private const int MaxReservationRows = 200;

        /// <summary>
        /// Template parameter name looked up first when SendConfirmationEmail picks the lead
        /// reservation mail.
        /// </summary>
        public const string LeadReservationMailParameter = "lead_reservation_mail_id";

        /// <summary>
        /// All reservations of the sale: by sale_id and by member_id, together with
        /// its waiting list places and appointments.
        /// </summary>
        public List<LeadReservationItem> GetReservations()
        {
            List<LeadReservationItem> aResult = new List<LeadReservationItem>();
            // A missing or unsaved sale yields an empty list without touching the database.
            if (_sale == null || _sale.Id <= 0)
            {
                return aResult;
            }
            // The calendar table's schema is resolved at run time and spliced into the SQL text;
            // if it cannot be resolved there is nothing to join against, so the empty list is
            // returned.
            string aCalSchema = ConnectedUser.ReservationWizardFactory.ResolveTableSchema("STCALENDAR");
            if (string.IsNullOrEmpty(aCalSchema))
            {
                return aResult;
            }
            // When the sale has no member, @member_id becomes 0 and the `@member_id > 0` guard in
            // the second SELECT returns nothing. Only sets linked by sale_id are then found.
            int? aMemberId = _sale.MemberId;
            // The table variable with a primary key plus UNION removes duplicates, so a set that
            // matches both sale_id and member_id is listed once before the join to the calendar.
            string aSqlCommand = $@"
SET NOCOUNT ON;
DECLARE @ids TABLE (set_sequence_no int PRIMARY KEY);
INSERT INTO @ids (set_sequence_no)
SELECT set_sequence_no FROM [Member].[STMEMBERSET] WHERE sale_id = @sale_id
UNION
SELECT set_sequence_no FROM [Member].[STMEMBERSET] WHERE @member_id > 0 AND member_id = @member_id;
SELECT TOP ({MaxReservationRows}) ms.set_sequence_no, ms.cal_id, ms.booked_on, ms.booking_status, ms.cancelled, ms.present,
       c.cal_description, c.start_date, c.stop_date, c.cancelled AS cal_cancelled
FROM @ids ids
JOIN [Member].[STMEMBERSET] ms ON ms.set_sequence_no = ids.set_sequence_no
JOIN [{aCalSchema}].[STCALENDAR] c ON c.cal_id = ms.cal_id
ORDER BY c.start_date DESC";
            using (SqlConnection aConnection = ConnectedUser.GetConnection())
            using (SqlCommand aCommand = new SqlCommand(aSqlCommand, aConnection)
            {
                CommandTimeout = 60
            })
            {
                aCommand.Parameters.AddWithValue("@sale_id", _sale.Id);
                aCommand.Parameters.AddWithValue("@member_id", aMemberId ?? 0);
                using (SqlDataReader aReader = aCommand.ExecuteReader())
                {
                    while (aReader.Read())
                    {
                        // A set counts as cancelled when either the set row or its calendar item
                        // is cancelled; NULL flags read as false.
                        bool aSetCancelled = aReader["cancelled"] != DBNull.Value && Convert.ToBoolean(aReader["cancelled"]);
                        bool aCalCancelled = aReader["cal_cancelled"] != DBNull.Value && Convert.ToBoolean(aReader["cal_cancelled"]);
                        LeadReservationItem aItem = new LeadReservationItem()
                        {
                            SetSequenceNo = Convert.ToInt32(aReader["set_sequence_no"]),
                            CalendarItemId = Convert.ToInt32(aReader["cal_id"]),
                            Description = aReader["cal_description"] as string ?? "",
                            StartTime = Convert.ToDateTime(aReader["start_date"]),
                            StopTime = aReader["stop_date"] == DBNull.Value ? Convert.ToDateTime(aReader["start_date"]) : Convert.ToDateTime(aReader["stop_date"]),
                            BookedOn = aReader["booked_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aReader["booked_on"]),
                            BookingStatus = aReader["booking_status"] as string ?? "",
                            Cancelled = aSetCancelled || aCalCancelled,
                            Present = aReader["present"] != DBNull.Value && Convert.ToBoolean(aReader["present"])
                        };
                        // Upcoming is only true for items that are not cancelled and start at or
                        // after the connected user's current time.
                        aItem.Upcoming = !aItem.Cancelled && aItem.StartTime >= ConnectedUser.Now;
                        aResult.Add(aItem);
                    }
                    // The reader is closed before the same connection runs the waiting list and
                    // appointment queries, since a second command cannot execute while this reader
                    // still holds the connection.
                    aReader.Close();
                    aResult.AddRange(GetWaitingListPlaces(aConnection, aCalSchema));
                    aResult.AddRange(GetAppointments(aConnection));
                    // Each of the three queries returns up to 200 rows, so up to 600 items can be
                    // merged. For example, 150 sets, 30 waiting places and 100 appointments give
                    // 280 items, and only the newest 200 by start time are kept.
                    return aResult.OrderByDescending(x => x.StartTime).Take(MaxReservationRows).ToList();
                }
            }
        }

        /// <summary>
        /// Waiting places (STMEMBERSETWAIT) of this sale, enriched with calendar item data.
        /// </summary>
        private List<LeadReservationItem> GetWaitingListPlaces(SqlConnection aConnection, string aSchema)
        {
            List<LeadReservationItem> aResult = new List<LeadReservationItem>();
            // Unlike GetReservations, only rows linked by sale_id are read here; member_id is not
            // consulted.
            string aSqlCommand = $@"
SELECT TOP ({MaxReservationRows}) w.set_sequence_no, w.cal_id, w.booked_on, c.cal_description, c.start_date, c.stop_date, c.cancelled AS cal_cancelled
FROM [Member].[STMEMBERSETWAIT] w
JOIN [{aSchema}].[STCALENDAR] c ON c.cal_id = w.cal_id
WHERE w.sale_id = @sale_id
ORDER BY c.start_date DESC";
            // A SqlException is caught and ignored, so rows read before the failure are still
            // returned and the caller's reservation list is not lost.
            try
            {
                using (SqlCommand aCommand = new SqlCommand(aSqlCommand, aConnection)
                {
                    CommandTimeout = 60
                })
                {
                    aCommand.Parameters.AddWithValue("@sale_id", _sale.Id);
                    using (SqlDataReader aReader = aCommand.ExecuteReader())
                    {
                        // Waiting list rows have no booking status column, so the translated
                        // waiting-list label is shown as their status instead.
                        string aWaitListTxt = Translate("lblWaitList", _sale.LanguageId);
                        while (aReader.Read())
                        {
                            LeadReservationItem aItem = new LeadReservationItem()
                            {
                                IsWaitingList = true,
                                SetSequenceNo = Convert.ToInt32(aReader["set_sequence_no"]),
                                CalendarItemId = Convert.ToInt32(aReader["cal_id"]),
                                Description = aReader["cal_description"] as string ?? "",
                                StartTime = Convert.ToDateTime(aReader["start_date"]),
                                StopTime = aReader["stop_date"] == DBNull.Value ? Convert.ToDateTime(aReader["start_date"]) : Convert.ToDateTime(aReader["stop_date"]),
                                BookedOn = aReader["booked_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aReader["booked_on"]),
                                BookingStatus = aWaitListTxt,
                                Cancelled = aReader["cal_cancelled"] != DBNull.Value && Convert.ToBoolean(aReader["cal_cancelled"])
                            };
                            aItem.Upcoming = !aItem.Cancelled && aItem.StartTime >= ConnectedUser.Now;
                            aResult.Add(aItem);
                        }
                    }
                }
            }
            catch (SqlException)
            {
            }
            return aResult;
        }

        /// <summary>
        /// Add this sale to the waiting list of a calendar item.
        /// </summary>
        public ReturnModel AddToWaitingList(int aCalId, Employee aEmployee, string aLoggedBy = null, LogType aType = LogType.Manual)
        {
            // A null employee skips the access check, so calls logged by name only (aLoggedBy) are
            // not restricted here.
            if (aEmployee != null && !aEmployee.AllowPlannerReservation)
            {
                return new ReturnModel(Translate("msgEmployeeNoAccess", _sale.LanguageId), ReturnCodes.NoAccessEmployee);
            }
            BusinessLayer.CalendarItem aCalendarItem = new BusinessLayer.CalendarItem(ConnectedUser, aCalId, 0);
            if (aCalendarItem.Cancelled)
            {
                return new ReturnModel(Translate("LBLCANCELLED", _sale.LanguageId), ReturnCodes.CannotBookCalItemCancelled);
            }
            // Unlike Add, which rejects only items whose stop time has passed, this refuses any
            // item that has already started.
            if (aCalendarItem.StartTime < Now)
            {
                return new ReturnModel(Translate("msgCalItemEnded", _sale.LanguageId), ReturnCodes.AllReadyEnded);
            }
            // An empty SetId skips the lead-bookable check altogether.
            if (aCalendarItem.SetId.Length > 0 && !ConnectedUser.ReservationWizardFactory.IsActivityLeadBookable(aCalendarItem.SetId))
            {
                return new ReturnModel(Translate("msgActivityNotForLeads", _sale.LanguageId), ReturnCodes.CannotBookActivityLeads);
            }
            // The log name prefers the employee's full name, then aLoggedBy, then an empty string.
            string aByName = aEmployee?.FullName ?? aLoggedBy ?? "";
            // One batch decides the outcome: -1 means the sale is already on this item's waiting
            // list, -2 means it already holds a non-cancelled reservation on it. Otherwise it
            // inserts a waiting row with member_id 0 and quantity 1 and returns the new identity.
            const string aSqlCommand = @"
SET NOCOUNT ON;
IF EXISTS (SELECT 1 FROM Member.STMEMBERSETWAIT WHERE cal_id = @cal_id AND sale_id = @sale_id)
    SELECT -1;
ELSE IF EXISTS (SELECT 1 FROM Member.STMEMBERSET WHERE cal_id = @cal_id AND sale_id = @sale_id AND ISNULL(cancelled, 0) = 0)
    SELECT -2;
ELSE
BEGIN
    INSERT INTO Member.STMEMBERSETWAIT (booked_on, member_id, name, quantity, cal_id, log_type, created_by, sale_id)
    VALUES (@now, 0, @name, 1, @cal_id, @log_type, @by, @sale_id);
    SELECT CAST(SCOPE_IDENTITY() AS int);
END";
            int aResult;
            using (SqlConnection aConnection = ConnectedUser.GetConnection())
            using (SqlCommand aCommand = new SqlCommand(aSqlCommand, aConnection)
            {
                CommandTimeout = 60
            })
            {
                aCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
                aCommand.Parameters.Add("@sale_id", SqlDbType.Int).Value = _sale.Id;
                aCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                // Names are cut to 50 characters to match the declared NVarChar(50) parameter
                // size.
                aCommand.Parameters.Add("@name", SqlDbType.NVarChar, 50).Value = Truncate(_sale.FullName ?? "", 50);
                aCommand.Parameters.Add("@log_type", SqlDbType.Int).Value = (int)aType;
                aCommand.Parameters.Add("@by", SqlDbType.NVarChar, 50).Value = Truncate(aByName, 50);
                aResult = Convert.ToInt32(aCommand.ExecuteScalar());
            }
            if (aResult == -1)
            {
                return new ReturnModel(Translate("msgAlreadyAddedWaitingList", _sale.LanguageId), ReturnCodes.AllReadyAddedWaitingList);
            }
            if (aResult == -2)
            {
                return new ReturnModel(Translate("msgAlreadyBooked", _sale.LanguageId, "1", "", "", ""), ReturnCodes.AllReadyBooked);
            }
            // Any exception from the calendar history insert is caught and ignored, so the waiting
            // list entry already written still goes on to sale history, the automation event and a
            // success result.
            try
            {
                using (STCALENDARHISTORYTableAdapter aCalendarHistory = TableAdapters.CalendarHistoryTableAdapter)
                {
                    aCalendarHistory.Insert(aCalId, Truncate(aByName, 50), Translate("lblWaitList"), _sale.FullName, "", Now, 0);
                }
            }
            catch
            {
            }
            _sale.InsertHistory(aByName, Translate("lblWaitList"), "",
                $"{aCalendarItem.Description} {aCalendarItem.StartTime:dd/MM/yyyy HH:mm}");
            // The automation event receives the new STMEMBERSETWAIT identity, not a reservation
            // id.
            AutomationReservationEvents.Waitlisted(ConnectedUser, aResult);
            // The success message is filled with the calendar item's waiting list count as read
            // through aCalendarItem.
            int aNumberOfWaitListPlaces = aCalendarItem.WaitingList.Count;
            return new ReturnModel(Translate("lblactivitymovedwaitlist", _sale.LanguageId, aNumberOfWaitListPlaces.ToString(), "", "", ""), ReturnCodes.Success)
            {
                IdCreated = aResult
            };
        }

        /// <summary>
        /// Expects a non-null value; the callers pass "" in place of a null name.
        /// </summary>
        private static string Truncate(string aValue, int aLength)
        {
            return aValue.Length <= aLength ? aValue : aValue.Substring(0, aLength);
        }

        /// <summary>
        /// Sales-step appointments with a planned date are mapped onto LeadReservationItem.
        /// SetSequenceNo holds the salestep_id, BookingStatus holds the note and Result holds the
        /// step result description.
        /// </summary>
        private List<LeadReservationItem> GetAppointments(SqlConnection aConnection)
        {
            List<LeadReservationItem> aResult = new List<LeadReservationItem>();
            // Here the row cap is passed as the @max parameter instead of being written into the
            // SQL text.
            string aSqlCommand = @"
SELECT TOP (@max) ss.salestep_id, ss.planned_date, ss.planned_date_end, ss.planned_for_emp_id, ss.cancelled, ss.note,
       ss.result_id, ss.created_on, st.description AS step_description, sr.description AS result_description
FROM [Sales].[STSALESTEP] ss
LEFT JOIN [Sales].[STSTEP] st ON st.step_id = ss.step_id
LEFT JOIN [Sales].[STSTEPRESULT] sr ON sr.result_id = ss.result_id
WHERE ss.sale_id = @sale_id
  AND ss.planned_date IS NOT NULL
ORDER BY ss.planned_date DESC";
            using (SqlCommand aCommand = new SqlCommand(aSqlCommand, aConnection)
            {
                CommandTimeout = 60
            })
            {
                aCommand.Parameters.AddWithValue("@sale_id", _sale.Id);
                aCommand.Parameters.AddWithValue("@max", MaxReservationRows);
                using (SqlDataReader aReader = aCommand.ExecuteReader())
                {
                    while (aReader.Read())
                    {
                        DateTime aPlannedDate = Convert.ToDateTime(aReader["planned_date"]);
                        string aEmployeeName = "";
                        if (aReader["planned_for_emp_id"] != DBNull.Value)
                        {
                            // The employee name is looked up in the connected user's employee
                            // list; an unknown id leaves it empty.
                            aEmployeeName = ConnectedUser.Employees.FindById(Convert.ToInt32(aReader["planned_for_emp_id"]))?.FullName ?? "";
                        }
                        LeadReservationItem aItem = new LeadReservationItem()
                        {
                            IsAppointment = true,
                            SetSequenceNo = Convert.ToInt32(aReader["salestep_id"]),
                            Description = aReader["step_description"] as string ?? "",
                            StartTime = aPlannedDate,
                            StopTime = aReader["planned_date_end"] == DBNull.Value ? aPlannedDate : Convert.ToDateTime(aReader["planned_date_end"]),
                            BookedOn = aReader["created_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aReader["created_on"]),
                            BookingStatus = aReader["note"] as string ?? "",
                            EmployeeName = aEmployeeName,
                            Result = aReader["result_description"] as string ?? "",
                            Cancelled = aReader["cancelled"] != DBNull.Value && Convert.ToBoolean(aReader["cancelled"])
                        };
                        // An appointment only counts as upcoming when it is not cancelled, has no
                        // result yet and is planned for now or later.
                        aItem.Upcoming = !aItem.Cancelled && aReader["result_id"] == DBNull.Value && aPlannedDate >= ConnectedUser.Now;
                        aResult.Add(aItem);
                    }
                    return aResult;
                }
            }
        }

        /// <summary>
        /// Books aQuantity places for the sale on a calendar item and returns the created
        /// Reservation. Every refused check returns early with a translated message and its own
        /// return code, and nothing is written.
        /// </summary>
        public ReturnModel<Reservation> Add(int aCalId, int aQuantity, Employee aEmployee, string aNote = "", string aLoggedBy = null, bool aIgnoreCapacity = false)
        {
            ReturnModel<Reservation> aResult = new ReturnModel<Reservation>();
            if (aEmployee != null && !aEmployee.AllowPlannerReservation)
            {
                aResult.Message = Translate("msgEmployeeNoAccess", _sale.LanguageId);
                aResult.ReturnCode = ReturnCodes.NoAccessEmployee;
                return aResult;
            }
            BusinessLayer.CalendarItem aCalendarItem = new BusinessLayer.CalendarItem(ConnectedUser, aCalId, 0);
            if (aCalendarItem.Cancelled)
            {
                aResult.Message = Translate("LBLCANCELLED", _sale.LanguageId);
                aResult.ReturnCode = ReturnCodes.CannotBookCalItemCancelled;
                return aResult;
            }
            if (aCalendarItem.StopTime < Now)
            {
                aResult.Message = Translate("msgCalItemEnded", _sale.LanguageId);
                aResult.ReturnCode = ReturnCodes.AllReadyEnded;
                return aResult;
            }
            if (aCalendarItem.SetId.Length > 0 && !ConnectedUser.ReservationWizardFactory.IsActivityLeadBookable(aCalendarItem.SetId))
            {
                aResult.Message = Translate("msgActivityNotForLeads", _sale.LanguageId);
                aResult.ReturnCode = ReturnCodes.CannotBookActivityLeads;
                return aResult;
            }
            // The capacity check is skipped when the caller passes aIgnoreCapacity or when the
            // planner_allow_emp_max_capacity parameter equals "1".
            if (!aIgnoreCapacity && GetParameterValue("planner_allow_emp_max_capacity", 0) != "1")
            {
                ReturnModel aCapacity = aCalendarItem.CheckMaxQuantityAndRoomCapacity(_sale.LanguageId, aQuantity);
                if (aCapacity.ReturnCode != ReturnCodes.Success)
                {
                    aResult.Message = aCapacity.Message;
                    aResult.ReturnCode = aCapacity.ReturnCode;
                    return aResult;
                }
            }
            using (var aDataAccess = ConnectedUser.GetConnection())
            {
                // The insert is handed the same connection for the whole booking; a null id from
                // it is treated as a failed insert.
                object aReservationId = DLMemberReservations.InsertLeadReservation(
                    aDataAccess,
                    Now,
                    _sale.Id,
                    _sale.FullName,
                    aQuantity,
                    aCalId,
                    0,
                    false,
                    aEmployee?.FullName ?? "",
                    Translate("lblFreeTrialRegistration", _sale.LanguageId),
                    "",
                    null,
                    aNote);

                if (aReservationId == null)
                {
                    aResult.Message = Translate("msgErrorOccured", _sale.LanguageId);
                    aResult.ReturnCode = ReturnCodes.Error;
                    return aResult;
                }
                int aReservationIdInt = Convert.ToInt32(aReservationId);
                Reservation aReservation = new Reservation(ConnectedUser, aReservationIdInt);
                // History, the automation event, waiting list cleanup and the mail run only after
                // the row exists, so a failed insert triggers none of them.
                _sale.InsertHistory(aEmployee?.FullName ?? aLoggedBy ?? "", "Reservation", "",
                    $"{aCalendarItem.Description} {aCalendarItem.StartTime:dd/MM/yyyy HH:mm}");
                AutomationReservationEvents.Booked(ConnectedUser, aReservationIdInt);
                // Once booked, the lead's waiting places on the same calendar item are removed; a
                // SqlException there is not rethrown, so the booking still succeeds.
                try
                {
                    new ReservationDeletion(ConnectedUser).DeleteWaitListPlacesOfLead(aCalId, _sale.Id, aEmployee?.FullName ?? aLoggedBy ?? "", ReservationDeleteSource.Automatic);
                }
                catch (SqlException e)
                {
                    // Errors with number 207 are dropped silently; every other SQL error number is
                    // written to the error log and the method carries on.
                    if (e.Number != 207)
                    {
                        InsertLoggingError(e, false, "SaleReservations.Add", $"waiting list of sale {_sale.Id}, cal {aCalId}");
                    }
                }
                SendConfirmationEmail(aReservationIdInt, aCalendarItem);
                aResult.IdCreated = aReservationIdInt;
                aResult.BusinessObjectCreated = aReservation;
                aResult.ReturnCode = ReturnCodes.Success;
                return aResult;
            }
        }

        /// <summary>
        /// Send the reservation confirmation mail to the lead.
        /// </summary>
        private void SendConfirmationEmail(int aReservationId, BusinessLayer.CalendarItem aCalendarItem)
        {
            // No mail is sent when the sale has no valid email address.
            if (!_sale.HasValidEmail)
            {
                return;
            }
            // The template id is tried from four sources in turn, stopping at the first non-zero
            // one. The order is: the lead reservation mail parameter for the club, the activity's
            // reservation mail, the generic reservation_mail_id parameter, and the calendar
            // group's reservation mail.
            int aTemplateId = ConnectedUser.EmailTemplates.GetTemplateId(LeadReservationMailParameter, _sale.LanguageId, false, aCalendarItem.CalendarGroup.OwnerId);
            if (aTemplateId == 0)
            {
                aTemplateId = aCalendarItem.Activity?.ReservationEmailId ?? 0;
            }
            if (aTemplateId == 0)
            {
                aTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("reservation_mail_id", _sale.LanguageId, false, aCalendarItem.CalendarGroup.OwnerId);
            }
            if (aTemplateId == 0)
            {
                aTemplateId = aCalendarItem.CalendarGroup.ReservationEmailId;
            }
            string aSubject;
            string aMessage;
            int? aFileId = null;
            // A template is only used when it is known in the connected user's template list;
            // otherwise a plain subject of the translated reservation label plus the description,
            // and a one-line body, are sent.
            if (aTemplateId > 0 && ConnectedUser.EmailTemplates.Contains(aTemplateId))
            {
                Template aTemplate = ConnectedUser.EmailTemplates.FindById(aTemplateId);
                aSubject = aTemplate.GetSubjectForLanguage(_sale.LanguageId);
                aMessage = aTemplate.GetMessageForLanguage(_sale.LanguageId);
                aFileId = aTemplate.FileId;
                aSubject = ReplaceWithReservationInfo(aSubject, aCalendarItem);
                aMessage = ReplaceWithReservationInfo(aMessage, aCalendarItem);
            }
            else
            {
                aSubject = Translate("btnReservation", _sale.LanguageId) + " - " + aCalendarItem.Description;
                aMessage = $"{aCalendarItem.Description} {aCalendarItem.StartTime:dd-MM-yyyy HH:mm}";
            }
            string aBcc = GetParameterValue("sale_send_mail_bcc", aCalendarItem.CalendarGroup.OwnerId);
            // A BCC value without "@", or a null one, is replaced by an empty string so no invalid
            // address is passed on.
            if (aBcc?.Contains("@") != true)
            {
                aBcc = string.Empty;
            }
            byte[] aIcs = CreateICSFile(aReservationId, aCalendarItem);
            // The positive template id is passed to SendEmail even when the plain fallback text
            // was used.
            _sale.SendEmail(aSubject, aMessage, "", aFileId, Translate("btnReservation", _sale.LanguageId) + ".ics", aIcs, aTemplateId > 0 ? aTemplateId : (int?)null, "", aBcc);
        }

        /// <summary>
        /// Fills the bracketed placeholders such as [RESERVATIONDATE] or [reservationtime] in a
        /// template subject or body, matching them without regard to case.
        /// </summary>
        private static string ReplaceWithReservationInfo(string aText, BusinessLayer.CalendarItem aCalendarItem)
        {
            if (string.IsNullOrEmpty(aText))
            {
                return string.Empty;
            }
            Dictionary<string, string> aReplacements = new Dictionary<string, string>()
            {
                { "RESERVATIONDESCRIPTION", aCalendarItem.Description ?? string.Empty },
                { "RESERVATIONDATE", aCalendarItem.StartTime.ToString("dd-MM-yyyy") },
                { "RESERVATIONTIME", aCalendarItem.StartTime.ToString("HH:mm") },
                { "RESERVATIONENDTIME", aCalendarItem.StopTime.ToString("HH:mm") },
                { "RESERVATIONLOCATION", aCalendarItem.RoomOrEmployeeDescription ?? string.Empty }
            };
            foreach (KeyValuePair<string, string> aReplacement in aReplacements)
            {
                // The key is regex-escaped so the brackets match literally, and each "$" in the
                // value is doubled so that a description such as "Fee $5" is inserted as text
                // rather than read as a group reference.
                aText = Regex.Replace(aText, Regex.Escape("[" + aReplacement.Key + "]"), aReplacement.Value.Replace("$", "$$"), RegexOptions.IgnoreCase);
            }
            return aText;
        }

        /// <summary>
        /// Create a valid RFC 5545 calendar event (ICS file)
        /// </summary>
        private byte[] CreateICSFile(int aReservationId, BusinessLayer.CalendarItem aCalendarItem)
        {
            // An empty timezone parameter or the Windows name "W.Europe Standard Time" becomes the
            // TZID "Europe/Brussels"; any other value is used as the TZID as it stands.
            string aTimeZone = GetParameterValue("timezone", 0);
            string aTimezoneId = string.IsNullOrEmpty(aTimeZone) || aTimeZone == "W.Europe Standard Time" ? "Europe/Brussels" : aTimeZone;
            StringBuilder sb = new StringBuilder();
            // Every line is passed through FoldLine before AppendLine adds the line break.
            void Append(string line) => sb.AppendLine(FoldLine(line));

            Append("BEGIN:VCALENDAR");
            Append("PRODID:-//TorveNo//EN");
            Append("VERSION:2.0");
            Append("METHOD:REQUEST");

            // TIMEZONE (inline definition for Europe/Brussels)
            Append("BEGIN:VTIMEZONE");
            // The TZID line takes the configured id, while the rule lines below keep the fixed
            // offsets and switch dates they spell out.
            Append("TZID:" + aTimezoneId);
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

            // EVENT
            Append("BEGIN:VEVENT");

            // Start and end are written as local times tied to the TZID above, whereas DTSTAMP is
            // written in UTC with a trailing Z.
            Append($"DTSTART;TZID={aTimezoneId}:{aCalendarItem.StartTime:yyyyMMddTHHmmss}");
            Append($"DTEND;TZID={aTimezoneId}:{aCalendarItem.StopTime:yyyyMMddTHHmmss}");

            Append($"DTSTAMP:{DateTime.UtcNow:yyyyMMddTHHmmssZ}");
            // The UID is built from the reservation id alone, so mails for the same reservation
            // carry the same event id.
            Append($"UID:CPRES-{aReservationId}@torveno.local");

            Append("SUMMARY:" + EscapeIcs(aCalendarItem.Description));
            Append("DESCRIPTION:" + EscapeIcs(aCalendarItem.Description));
            Append("LOCATION:" + EscapeIcs(aCalendarItem.RoomOrEmployeeDescription));

            // The organizer comes from the club that owns the calendar group; a blank club
            // description falls back to "Club".
            Club aClub = ConnectedUser.Clubs.FindByClubId(aCalendarItem.CalendarGroup.OwnerId);
            string aMailAddress = aClub.Email;
            string aClubName = string.IsNullOrWhiteSpace(aClub.Description) ? "Club" : aClub.Description;

            Append("ORGANIZER;CN=\"" + EscapeIcs(aClubName) + "\":MAILTO:" + aMailAddress);
            // The lead is listed as an attendee who has already accepted and is not asked to
            // reply.
            Append("ATTENDEE;CN=\"" + EscapeIcs(_sale.FullName) + "\";RSVP=FALSE;PARTSTAT=ACCEPTED:MAILTO:" + _sale.EmailAddress);

            Append("SEQUENCE:0");

            // Outlook reminder (60 min before)
            Append("BEGIN:VALARM");
            Append("TRIGGER:-PT60M");
            Append("ACTION:DISPLAY");
            Append("DESCRIPTION:Reminder");
            Append("END:VALARM");

            Append("END:VEVENT");
            Append("END:VCALENDAR");

            // The whole calendar text is returned as UTF-8 bytes for use as the mail attachment.
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        /// <summary>
        /// RFC5545: Escape all occurrences of one of the following: "," (comma), "\" (back-slash), ";" (semi-colon) or Newlines. No markup or base64 encoding necessary
        /// </summary>
        private static string EscapeIcs(string input)
        {
            // Null and empty input both become an empty string, so the SUMMARY, DESCRIPTION and
            // LOCATION lines never carry null.
            if (string.IsNullOrEmpty(input)) return string.Empty;

            // Backslashes are escaped first so the backslashes added by the later replacements are
            // not doubled. "\r\n" is replaced before "\n" so a Windows line break becomes one "\n"
            // with no stray carriage return; for example "a;b,c" becomes "a\;b\,c".
            return input
                .Replace("\\", "\\\\")
                .Replace(";", "\\;")
                .Replace(",", "\\,")
                .Replace("\r\n", "\\n")
                .Replace("\n", "\\n");
        }

        /// <summary>
        /// RFC5545: Fold lines longer than 75 char 
        /// </summary>
        private static string FoldLine(string line)
        {
            // Lines of 75 characters or fewer are returned unchanged.
            if (line.Length <= 75) return line;

            StringBuilder sb = new StringBuilder();
            int index = 0;
            // The line is cut into pieces of at most 75 characters, with a CRLF plus one space
            // between pieces. A 160-character line becomes pieces of 75, 75 and 10 characters
            // joined by two such breaks.
            while (index < line.Length)
            {
                int length = Math.Min(75, line.Length - index);
                sb.Append(line.Substring(index, length));
                index += length;
                if (index < line.Length)
                    sb.Append("\r\n ");
            }
            return sb.ToString();
        }
    }
}
