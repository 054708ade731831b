using System;
using System.Data;

using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLMember;

using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Drabezo.TorveNo.BusinessLayer.Integrations.Heartbeat;
using System.Threading;
using Drabezo.TorveNo.BusinessLayer.Retention;
using Drabezo.TorveNo.BusinessLayer.Engagement;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity, IImageEntity
    {
        /// <summary>
        /// Deletes temporary and historical database records to ease data load
        /// </summary>
        public void CleanDatabaseJob()
        {
            mCleanFailures = NewJobFailures("CleanDatabaseJob");
            try
            {
                int lDaysEmailItems = GetParameterValueNumeric("deletion_days_mails", 0);
                
                if (lDaysEmailItems == 0) { lDaysEmailItems = 365; }

                // E-mail Outbox (sent)
                CleanStepBatched("planner.stsentitems", string.Format("sent_on < getdate() - {0}", lDaysEmailItems));
                // E-mail Inbox (incoming)
                CleanStepBatched("planner.stinbox", string.Format("received_on < getdate() - {0}", lDaysEmailItems));
                // Expired outbox entries
                RunJobStep("CleanOutboxJob", CleanOutboxJob);
                // Email Attachments no longer referenced by any e-mail
                CleanStep("DELETE TOP (1000) f FROM General.STEMAILFILE f LEFT JOIN General.STEMAIL e ON e.file_id = f.file_id LEFT JOIN Planner.STSENTITEMS s ON s.file_id = f.file_id LEFT JOIN Planner.STOUTBOX o ON o.file_id = f.file_id WHERE e.file_id IS NULL AND s.file_id IS NULL AND o.file_id IS NULL");
                // History tables, keep everything for a year in history
                // Logging History Tables
                lDaysEmailItems = GetParameterValueNumeric("deletion_days_logging", 0);           
                if (lDaysEmailItems == 0) { lDaysEmailItems = 365; }

                CleanStepBatched("general.stlogging", string.Format("logged_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("employee.stemployeelog", string.Format("visit_date < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("employee.stemphistory", string.Format("logged_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("POS.STSTOCKHISTORY", string.Format("logged_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("member.stmemberpoints", string.Format("created_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("General.STPARAMETERHISTORY", string.Format("created_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("General.stclientlogging", string.Format("created_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("General.STSERVICELOGGING", string.Format("created_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("General.STJOBLOG", string.Format("logged_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("General.STAPIKEYLOGGING", string.Format("created_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);

                // Reservation attempt log: dedicated retention, defaults to the logging retention
                int lDaysReservationLog = GetParameterValueNumeric("deletion_days_reservationlog", 0);
                if (lDaysReservationLog == 0) { lDaysReservationLog = lDaysEmailItems; }
                CleanStepBatched("Member.STRESERVATIONLOG", string.Format("attempt_on < dbo.datenow() - {0}", lDaysReservationLog), LogBatchSize, LogBudgetSeconds);
                CleanStepBatched("Member.STRESERVATIONDELETELOG", string.Format("deleted_on < dbo.datenow() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);

                // POS transactions (caching mode 2)
                CleanStepBatched("POS.STTRANSACTION", "created_on < getdate() - 5", LogBatchSize, LogBudgetSeconds);

                // Login logging 
                CleanStepBatched("general.STLOGIN", string.Format("created_on < getdate() - {0}", lDaysEmailItems), LogBatchSize, LogBudgetSeconds);

                // Tokens
                CleanStepBatched("General.STTOKEN", "valid_until < getdate() - 1", LogBatchSize, LogBudgetSeconds);

                // QR codes expire shortly after validity
                CleanStepBatched("General.STQRCODE", "valid_to < getdate() - 1", LogBatchSize, LogBudgetSeconds);

                // Clear the health data (and health questionnaire answers) of members whose
                // health consent was revoked longer ago than the retention window, and the
                // health answers of submissions without an accepted health consent.
                int lConsentRetentionDays = new Drabezo.TorveNo.BusinessLayer.MemberConsents(ConnectedUser).RevokedRetentionDays(0);
                CleanStep(string.Format(
                    @"if object_id('Member.STMEMBERCONSENT', 'U') is not null and col_length('Member.STMEMBERHEALTH', 'parq_json') is not null and object_id('Member.STMEMBERHEALTHHISTORY', 'U') is not null
begin
    declare @revoked table (member_id int primary key);
    insert into @revoked (member_id)
    select distinct c.member_id from Member.STMEMBERCONSENT c
    where c.kind = 'health' and c.revoked_on < dbo.datenow() - {0}
      and not exists (select 1 from Member.STMEMBERCONSENT n where n.member_id = c.member_id and n.kind = 'health' and n.consent_id > c.consent_id);
    update h set injuries = null, contra_indications = null, medication = null, goals = null, avoid_movements = null, parq_json = null, parq_yes = null
    from Member.STMEMBERHEALTH h join @revoked r on r.member_id = h.member_id
    where h.injuries is not null or h.contra_indications is not null or h.medication is not null or h.goals is not null or h.avoid_movements is not null or h.parq_json is not null or h.parq_yes is not null;
    update h set injuries = null, contra_indications = null, medication = null, goals = null, avoid_movements = null, parq_json = null, parq_yes = null
    from Member.STMEMBERHEALTHHISTORY h join @revoked r on r.member_id = h.member_id
    where h.injuries is not null or h.contra_indications is not null or h.medication is not null or h.goals is not null or h.avoid_movements is not null or h.parq_json is not null or h.parq_yes is not null;
    if object_id('Forms.STFORMANSWER', 'U') is not null
    begin
        declare @subs table (submission_id int primary key);
        insert into @subs (submission_id)
        select distinct a.submission_id from Forms.STFORMANSWER a
        join Forms.STFORMSUBMISSION s on s.submission_id = a.submission_id
        where a.field_key like 'hq[_]%' and a.field_key not in ('hq_consent', 'hq_truth', 'hq_sign')
          and (a.value_json is not null or a.value_text is not null or a.value_num is not null)
          and (s.member_id in (select member_id from @revoked)
               or not exists (select 1 from Forms.STFORMANSWER k where k.submission_id = a.submission_id and k.field_key = 'hq_consent' and k.value_json like '%""accepted"":true%'));
        update a set value_json = null, value_text = null, value_num = null
        from Forms.STFORMANSWER a join @subs x on x.submission_id = a.submission_id
        where a.field_key like 'hq[_]%' and a.field_key not in ('hq_consent', 'hq_truth', 'hq_sign');
        update s set search_text = null from Forms.STFORMSUBMISSION s join @subs x on x.submission_id = s.submission_id;
    end
end",
                    lConsentRetentionDays));

                // Member Fingerprint information
                RunJobStep("CleanFingerPrintsJob", CleanFingerPrintsJob);
                // WebShop Job
                RunJobStep("CleanWebShop", CleanWebShop);

                int lDays = GetParameterValueNumeric("deletion_days_calendar", 0);
                if (lDays == 0) { lDays = 365; }
                CleanStep("delete from planner.stcalendar where start_date < getdate() - " + lDays.ToString());

                // calendargroups marked as deleted
                RunJobStep("CleanCalendarsJob", CleanCalendarsJob);

            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "CleanDatabaseJob", "");
            }
            finally
            {
                mCleanFailures.Report();
                mCleanFailures = null;
            }

        }
        /// <summary>
        /// Runs a cleanup statement; failures are logged and the job continues with the next step.
        /// </summary>
        private void CleanStep(string aSql)
        {
            // Share the job-wide failure set when running under the daily job;
            // standalone calls keep the log-and-continue behaviour.
            if (mCleanFailures != null)
            {
                mCleanFailures.Run(aSql, () => ConnectedUser.ExecuteSQL(aSql, true));
                return;
            }
            try
            {
                ConnectedUser.ExecuteSQL(aSql, true);
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "CleanDatabaseJob", aSql);
            }
        }

        // Bounded batch retention: delete TOP (@n) rows per statement (SQL Server has no
        // DELETE LIMIT) in a loop until nothing matches or the time budget is spent, so
        // one pass can drain an enormous table without one long, blocking transaction.
        private void CleanStepBatched(string aTable, string aWhere, int aBatchSize = 200, int aBudgetSeconds = 300)
        {
            CleanStep(
                "if object_id('" + aTable + "', 'U') is null return; " +
                "declare @start datetime2 = sysutcdatetime(); " +
                "while 1 = 1 begin " +
                "delete top (" + aBatchSize + ") from " + aTable + " where " + aWhere + "; " +
                "if @@rowcount < " + aBatchSize + " or datediff(second, @start, sysutcdatetime()) >= " + aBudgetSeconds + " break; " +
                "end");
        }

        /// <summary>
        /// Removes expired outbox entries: older than 7 days and either
        /// marked failed, without send time or past their send time.
        /// </summary>
        public void CleanOutboxJob()
        {
            try
            {
                ConnectedUser.ExecuteSQL(
                    "delete from planner.stoutbox where created_on < getdate() - 7 and " +
                    "(failed = 1 or send_on is null or send_on < getdate())", true);
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "CleanOutboxJob", "");
            }
        }

        public void CleanNotificationsJob()
        {
            try
            {
                int lDays = GetParameterValueNumeric("deletion_days_notifications", 0); if (lDays == 0) { lDays = 90; }
                this.ConnectedUser.ExecuteSQL(string.Format(@"delete from general.stnotification where valid_until < convert(date, dbo.datenow()) or created_on < convert(date, dbo.datenow()-{0})", lDays), true);
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "CleanNotificationsJob", "");
            }
        }
        public void CleanCalendarsJob()
        {
            JobFailures lFailures = NewJobFailures("CleanCalendarsJob");
            try
            {
                using (STCALENDARGROUPTableAdapter da = TableAdapters.CalendarGroupTableAdapter)
                {
                    foreach (STCALENDARGROUPRow lRow in da.GetDataByDeleted())
                    {
                        lFailures.Run(string.Format("Calendargroup {0}", lRow.cal_group_id), () =>
                        {
                            CalendarGroup lCalendarGroup = new CalendarGroup(ConnectedUser, lRow);
                            if (!lRow.IsdeletedNull())
                            {
                                if (Now.Subtract(lRow.deleted).TotalHours > 72)
                                {
                                    lCalendarGroup.Delete("CleanCalendarsJob");
                                }
                            }
                        });

                    }
                }
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "CleanCalendarsJob", "");
            }
            finally
            {
                lFailures.Report();
            }
        }

        public void CleanWebShop()
        {
            try
            {
                int lHours = GetParameterValueNumeric("webshop_cleanup_hours", 0); if (lHours <= 0) { lHours = 4; }

                // Remove web shop memberships that were marked deleted longer ago than the
                // configured number of hours and record the removal in the pay history.
                this.ConnectedUser.ExecuteSQL(string.Format(@"declare @removed table (pay_sequence int, member_id int, owner_id int, sub_id int)

delete mp
output deleted.pay_sequence, deleted.member_id, deleted.owner_id, deleted.sub_id into @removed
from MEMBER.STMEMBERPAY mp
where mp.deleted is not null and mp.deleted < dateadd(hour, -{0}, dbo.datenow())

insert into Member.STMEMBERPAYHISTORY (member_id, emp_name, pay_sequence_no, value_type, old_value, new_value, logged_on, owner_id)
select r.member_id, 'WebShop Timeout', r.pay_sequence, dbo.f_translate('lblRemove'), isnull(s.description, ''), '', dbo.datenow(), r.owner_id
from @removed r
left join Member.STSUB s on s.sub_id = r.sub_id
where r.member_id is not null", lHours), true);

                // Also cancel the orders that are due to be cancelled
                this.ConnectedUser.OrderFactory.ProcessToBeCancelledOrders();
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "CleanWebShop", "");
            }
        }

        public void DailyDatabaseJob(string aFrom, bool aAlwaysInsertTrends = false)
        {
            RunJobStep("CleanNotificationsJob", CleanNotificationsJob);

            // Retention first and on its own, so a failure in a later job cannot skip it.
            RunJobStep("UpdateRetentionStatus", () => ConnectedUser.Clubs.UpdateRetentionStatus(aAlwaysInsertTrends));

            // Nightly retention scoring
            RunJobStep("RetentionScore", () => new Retention.RetentionScoring(ConnectedUser).RunNightly());

            // Keep the employee service dates current
            RunJobStep("EmployeeServiceDates", () => new Drabezo.TorveNo.BusinessLayer.EmployeeServiceDates(ConnectedUser).RunIfDue());

            string lDailyJobsEnabled = "";
            RunJobStep("DailyDatabaseJob", () => { lDailyJobsEnabled = GetParameterValue("club_daily_jobs", 0); });

            if (lDailyJobsEnabled == "0")
            {
                return;
            }

            RunJobStep("DailyDatabaseJob", () => ConnectedUser.InsertServiceLoggingInformation("DailyDatabaseJob", aFrom));

            RunJobStep("CleanDatabaseJob", CleanDatabaseJob);
            RunJobStep("IndexMaintenanceJob", IndexMaintenanceJob);
            RunJobStep("HoistTemplateImagesJob", HoistTemplateImagesJob);
            RunJobStep("SubstractPointsReservationsNotPresent", SubstractPointsReservationsNotPresent);
            // Daily engagement run
            RunJobStep("Engagement", () => new Engagement.EngagementService(ConnectedUser).RunDaily());
            // Nightly run over the roster patterns
            RunJobStep("RosterPatterns", () => ConnectedUser.RosterPatternFactory.RunNightly());
            RunJobStep("SendHeartbeat", () => SendHeartbeat());

            // Now do the client jobs update all custommers
            RunJobStep("InsertTrends", () => ConnectedUser.Clubs.InsertTrends(aAlwaysInsertTrends));

            // Close turn cards whose end date was left empty
            RunJobStep("SetEndDateEmptyTurnCards", SetEndDateEmptyTurnCards);
            
            // Unload all member objects/data to avoid OutOfMemory
            ConnectedUser.Clubs = null;

            // Set Runningdates
            RunJobStep("DailyDatabaseJob", () => ConnectedUser.Parameters.Update(ConnectedUser.Today.ToString("dd/MM/yyyy"), "daily_jobs_last_run", aFrom, 0));
        }

        /// <summary>
        /// Sends the invoice reminders via dbo.sp_invoice_reminders when that procedure exists
        /// and at least one relation has reminders switched on.
        /// </summary>
        public void SendInvoiceReminders()
        {
            try
            {
                // the invoicing procedure may not be provisioned: skip cleanly, no errors
                if (!ConnectedUser.ObjectExists("dbo.sp_invoice_reminders")) { return; }
                // only run when relations have reminders switched on
                if (Drabezo.TorveNo.BusinessLayer.InvoiceRelation.GetRelationIdsWithRemindersOn(ConnectedUser).Count == 0)
                { return; }
                ConnectedUser.ExecuteSQL("EXEC dbo.sp_invoice_reminders @test = 0", true);
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "SendInvoiceReminders", "");
            }
        }

        public STTRENDSDataTable GetTrends(DateTime aFrom, DateTime aTo)
        {

            using (STTRENDSTableAdapter da = TableAdapters.TrendsTableAdapter)
            {
                return da.GetDataByInterval(aFrom, aTo, this.Id);
            }
        }
        /// <summary>
        /// Subtracts points of members who did not show up for their reservation
        /// </summary>
        public void SubstractPointsReservationsNotPresent()
        {
            JobFailures lFailures = NewJobFailures("SubstractPointsReservationsNotPresent");
            try
            {

                if (this.ConnectedUser.EnableMemberPoints(this.Id))
                {
                    using (STMEMBERSETDataTable lTable = new STMEMBERSETDataTable())
                    {
                        // get the points to substract
                        int lPoints = GetParameterValueNumeric("member_points_reservation_not_present", 0);

                        using (STMEMBERSETTableAdapter da = TableAdapters.MemberSetTableAdapter)
                        {
                            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                            {
                                da.FillByPointsToBeSubstracted(lTable, this.Now);
                                foreach (STMEMBERSETRow lRow in lTable.Rows)
                                {
                                    lFailures.Run(string.Format("Member {0}, memberset {1}",
                                        lRow.member_id, lRow.set_sequence_no), () =>
                                    {
                                        string lNote = string.Format("{0} {1:dd-MM-yyyy HH:mm}", lRow.cal_description, lRow.start_date);
                                        if (lRow.quantity != 1)
                                        {
                                            lNote = string.Format("{0} x {1} {2:dd-MM-yyyy HH:mm}", lRow.quantity, lRow.cal_description, lRow.start_date);
                                        }

                                        using (Member lMember = new Member(this.ConnectedUser, lRow.member_id, false, 0))
                                        {
                                            lMember.AddPoints(-1 * lPoints * lRow.quantity, PointsType.PointsViaReservation, lNote,
                                                base.Translate("lblabsent"));

                                            // Register the subtracted points on this membership set
                                            DLMemberReservations.UpdatePoints(lConnection, -1 * lPoints * lRow.quantity, lRow.set_sequence_no);

                                        }
                                    });
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "SubstractPointsReservationsNotPresent", "");
            }
            finally
            {
                lFailures.Report();
            }
        }


        /// <summary>
        /// Cleans the finger sets with no usage anymore (for example when fingerprints are deleted from the tablet)
        /// </summary>
        public void CleanFingerPrintsJob()
        {
            int lDays = GetParameterValueNumeric("deletion_days_fingerprints", 0);
            if (lDays == 0) { lDays = 365; }

            // Delete the unused fingersets older than the newest fingerset not used for ...days
            ConnectedUser.ExecuteSQL(string.Format(
                  @"delete from member.stmemberfingerprint where last_used is null and finger_sequence_no < 
                    (select max(finger_sequence_no) from member.stmemberfingerprint where  last_used < (getdate()-{0}))", lDays), true);

            // Delete other ones
            ConnectedUser.ExecuteSQL(string.Format("delete from member.stmemberfingerprint where last_used < (getdate()-{0})", lDays), true);
        }
        /// <summary>
        /// Sets the end date of turn cards whose end date is empty
        /// </summary>
        public void SetEndDateEmptyTurnCards()
        {
            try
            {
                // Use sqlccommand so timeout can be put at 10000 (stored procedures takes long ...)
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                {
                    using (SqlCommand lCommand = new SqlCommand("dbo.sp_set_enddate_turncards", lConnection))
                    {
                        lCommand.CommandType = CommandType.StoredProcedure;
                        lCommand.CommandTimeout = 10000; // 10000 seconds -- almost three hours
                        lCommand.Parameters.Clear();
                        
                        // Execute the stored procedure
                        lCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception exception)
            {
                InsertLoggingError(exception, true, "SetEndDateEmptyTurnCards", "");
            }
        }
        public ClubInfoReturn SendHeartbeat()
        {
            try
            {
                Club lClub = this;
                if (this.Id == 0) { lClub = new Club(ConnectedUser, 1); }
                int lId = lClub.Id;

                // Prepare the heartbeat
                ClubHeartbeat lClubInfo = new()
                {
                    DbId = lClub.Id > 1 ? string.Format("{0}-{1}", ConnectedUser.UniqueDatabaseKey, lClub.Id) : ConnectedUser.UniqueDatabaseKey,
                    ClubMemberId = lClub.ClubMemberId,
                    CompanyName = lClub.Description,
                    ClientPc = ComputerName,
                    TorveNoVersion = ClubUtilities.Version(),
                    ActiveMembers = lClub.ActiveUsers(false),
                    TotalMembers = lClub.TotalUsers(),
                    LicenseKey = lClub.LicenseKey,
                    LicenseEndDate = this.LicenseValid
                        ? License.GetEndLicense(lClub.LicenseKey)
                        : new DateTime(2000, 1, 1),
                    DbServer = ConnectedUser.DatabaseServer,
                    DbName = ConnectedUser.DatabaseName,
                    DbUser = ConnectedUser.User,
                    DbPwd = ClubUtilities.EncryptData(ConnectedUser.Password),
                    WebBaseUrl = GetParameterValue("web_baseurl_core", this.Id),
                    WebToken = GetParameterValue("web_interface_token", this.Id),
                    ThemeColor = ConnectedUser.GetAppThemeColor(lClub.Id, false),
                };

                // Construct the full URL of the heartbeat endpoint
                string lGenapiUrl = ConnectedUser.GetGenapiUrl();
                string sharePointUrl = $"{lGenapiUrl}/api/heartbeat/Report";

                // Use a timeout to avoid indefinite waits when the endpoint is silent.
                using var lCts = new CancellationTokenSource(TimeSpan.FromSeconds(30));

                using var request = new HttpRequestMessage(HttpMethod.Post, sharePointUrl);
                request.Content = new StringContent(
                    JsonConvert.SerializeObject(lClubInfo),
                    Encoding.UTF8,
                    "application/json"
                );
                request.Headers.Add("x_auth_token", "YOUR_HEARTBEAT_TOKEN");

                using var response = ConnectedUser.httpClient
                    .SendAsync(request, lCts.Token)
                    .GetAwaiter().GetResult();

                if (!response.IsSuccessStatusCode)
                {
                    return ClubInfoReturn.Fail;
                }

                // Parse API response; a new license date renews the license key
                var lResult = JsonConvert.DeserializeObject<HeartbeatResponse>(
                    response.Content.ReadAsStringAsync().GetAwaiter().GetResult()
                );
                if (lResult?.NewLicenseDate.HasValue == true)
                {
                    // Automatically regenerate and set the new license key on the server
                    var newEndDate = lResult.NewLicenseDate.Value;
                    string lOwner = "13254789";
                    string newLicense = License.CalculateLicense(
                        lOwner,
                        newEndDate,
                        ConnectedUser.UniqueDatabaseKey,
                        this.LicenseKey == "CLUBMEN" || string.IsNullOrEmpty(this.LicenseKey) || License.IsMemberLicensed(this.LicenseKey),
                        this.LicenseKey == "CLUBMEN" || string.IsNullOrEmpty(this.LicenseKey) || License.IsPlannerLicensed(this.LicenseKey),
                        this.LicenseKey == "CLUBMEN" || string.IsNullOrEmpty(this.LicenseKey) || License.IsMemberLicensed(this.LicenseKey),
                        this.LicenseKey == "CLUBMEN" || string.IsNullOrEmpty(this.LicenseKey) || License.IsMemberLicensed(this.LicenseKey),
                        License.GetMaxUsersLicensed(this.LicenseKey));
                    lClub.SetLicense(newLicense);
                    // Notify all connected clients to refresh their license state
                    ConnectedUser.SignalClients("LICENSE", this.Id);
                    return ClubInfoReturn.LicenseDateChanged;
                }

                return ClubInfoReturn.Success;
            }
            catch (Exception ex)
            {
                // Transient network errors are not reported as errors
                InsertLoggingError(ex, !ClubUtilities.IsTransientNetworkError(ex), "SendHeartbeat", "");
                return ClubInfoReturn.Fail;
            }
        }
        /// <summary>
        /// This method is used to log the startup of a Windows client
        /// </summary>
        /// <param name="aClientName">name of the computer</param>
        /// <param name="aApplication">Calling Application</param>
        /// <param name="aPath">Path on the server</param>
        /// <param name="aVersion">Version of the codes</param>
        /// <param name="aOwner">Club id</param>
        public void InsertClientLogon(string aClientName, string aApplication, string aPath, string aVersion = "", int aOwner = -1)
        {
            string lVersion = aVersion;
            int lOwner = aOwner;
            if (lVersion.Length == 0) { lVersion = "7.0.0.90"; }
            if (lOwner == -1) { lOwner = Id; }
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                DLClientLogging.InsertLog(lConnection, aClientName, aApplication, lVersion, aPath, lOwner, this.Now);
            }
            return;
        }

        /// <summary>
        /// This method is used to get more club specific data which is returned in the dlg credentials.
        /// The original goal is to show the amount of members in the credentials dialog.
        /// </summary>
        /// <returns>Extra Information split with |</returns>
        public string GetClubInfo(int aEmployeeId = 0)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                string lSQL = GetParameterValue("clubinfo_function", Id);
                if (lSQL.Length == 0) { lSQL = "Select dbo.ClubInfo()"; }
                else
                {
                    lSQL = "Select " + lSQL;
                }

                // Check if it has parameters
                lSQL = lSQL.Replace("{0}", Id.ToString());
                lSQL = lSQL.Replace("{1}", aEmployeeId.ToString());

                try
                {
                    DateTime lStartOfQuery = this.Now;
                    using (SqlCommand lCommand = new SqlCommand(lSQL, lConnection))
                    {
                        lCommand.CommandType = CommandType.Text;
                        string lResult = lCommand.ExecuteScalar().ToString();
                        int lQueryMs = (int)Math.Round(this.Now.Subtract(lStartOfQuery).TotalMilliseconds, 0);
                        if (lQueryMs > 10000)
                        {
                            // Query takes more than ten seconds inform the service supplier
                            ConnectedUser.SendClubInfo("Slow query warning",
                                    string.Format("{0} takes {1}ms on {2}", lSQL, lQueryMs, this.Description));

                        }
                        return lResult;
                    }
                }
                catch (System.Exception exception)
                {
                    InsertLoggingError(exception, true, "GetClubInfo", "");
                    return exception.Message;
                }

            }

        }

        /// <summary>
        /// This method is used to get the SMS Information via SQL
        /// </summary>
        /// <returns>Smsinformation split with |</returns>

        public string GetSMSInfo()
        {
            string lSQL = "";
            lSQL = GetParameterValue("clubsms_function", Id);
            if (lSQL.Length == 0) { return GetClubInfo(); }
            lSQL = "Select " + lSQL;
            lSQL = lSQL.Replace("{0}", Id.ToString());

            try
            {

                DateTime lStartOfQuery = this.Now;
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    using (SqlCommand lCommand = new SqlCommand(lSQL, lConnection))
                    {
                        lCommand.CommandType = CommandType.Text;
                        string lResult = lCommand.ExecuteScalar().ToString().Trim();
                        double lQueryMs = this.Now.Subtract(lStartOfQuery).TotalMilliseconds;
                        if (lQueryMs > 10000)
                        {
                            // Query takes more than ten seconds inform the service supplier
                            ConnectedUser.SendClubInfo("Slow query warning",
                                lSQL + " takes " + lQueryMs.ToString() + "ms on " + this.Description);

                        }
                        return lResult;

                    }

                }
            }
            catch (System.Exception ex)
            {
                string lMessage = "Exception for: " + lSQL + Environment.NewLine + "Error: " + ex.Message;
                ConnectedUser.SendClubError(lMessage, ComputerName);
                return lMessage;
            }
        }
        public Parameters Parameters
        {
            get { return ConnectedUser.Parameters; }
        }
        public string GetQrText(int aSeqNo, DateTime aFrom, DateTime aTo, int aCheckInPoint = 0, int aMemberId = 0, PosItem aPosItem = null)
        {
            if (aPosItem == null)
            {
                return string.Format("#CLUBLOGIN{0}#SEQNO{1}#CHECKINPOINT{2}#FROM{3:ddMMyyyyHHmm}#TO{4:ddMMyyyyHHmm}#MEMBERID{5}#CHECKSUM{6}",
                    this.Id, aSeqNo, aCheckInPoint, aFrom, aTo, aMemberId, CalculateCheckSum(aSeqNo, aFrom, aTo, aCheckInPoint));
            }
            else
            {
                return string.Format("#CLUBLOGIN{0}#SEQNO{1}#CHECKINPOINT{2}#FROM{3:ddMMyyyyHHmm}#TO{4:ddMMyyyyHHmm}#MEMBERID{5}#POSITEM{6}#CHECKSUM{7}",
                    this.Id, aSeqNo, aCheckInPoint, aFrom, aTo, aMemberId, aPosItem.Id, CalculateCheckSum(aSeqNo, aFrom, aTo, aCheckInPoint));
            }

        }
        public int CalculateCheckSum(int aSeqNo, DateTime aFrom, DateTime aTo, int aCheckInPoint = 0)
        {
            string lNumbersToCheck = string.Format("#CLUBLOGIN{0}#SEQNO{1}#CHECKINPOINT{2}#FROM{3:ddMMyyyyHHmm}#TO{4:ddMMyyyyHHmm}",
                    this.Id, aSeqNo, aCheckInPoint, aFrom, aTo);
            // Hide the 0 and 1 so that no conclusions can be made
            lNumbersToCheck = lNumbersToCheck.Replace("0", "3").Replace("1", "7");

            // Seperate check only makes sense if there are numbers
            string lNumbersToMultiply = "2345789";

            char[] lPart = lNumbersToCheck.ToCharArray();
            int lResult = 1;
            foreach (char lChar in lPart)
            {
                if (lNumbersToMultiply.IndexOf(lChar) != -1)
                {
                    lResult *= Convert.ToInt32(lChar.ToString());
                    if (lResult > 10000000)
                    {
                        return lResult;
                    }
                }
            }
            return lResult;

        }
        public string GetLastUnknownUID()
        {
            return ConnectedUser.Parameters.GetParameterValue("last_unknown_uid", this.Id, true);
        }
        public string LicenseKey
        {
            get
            {
                if (_row.Islicense_keyNull()) { return string.Empty; }
                return _row.license_key;
            }
        }
        public string RefreshLicense()
        {
            Refresh(Id);
            return this.LicenseKey;
        }
        public void SetLicense(string aLicense)
        {
            try
            {
                // Detect if we are running in a test environment (not on the official cloud server)
                bool isLiveEnvironment = !ConnectedUser.DatabaseServer.ToLower().Contains("sqlhost01.example");

                // If the license is the special "CLUBMEN" keyword, auto-generate a valid 1-year key
                if (aLicense.ToUpper() == "CLUBMEN")
                {
                    DateTime lMidnight = DateTime.Today.AddYears(1);
                    string lOwner = "13254789";
                    aLicense = License.CalculateLicense(
                        lOwner,
                        lMidnight,
                        ConnectedUser.UniqueDatabaseKey,
                        true,
                        true,
                        true,
                        true, 
                        0);
                }

                LicenseValid = License.IsLicenseValid(aLicense, ConnectedUser.UniqueDatabaseKey, isLiveEnvironment);

                // A valid overruled key makes the license open-ended
                LicenseOpenEnded = LicenseValid && License.IsOverruled(aLicense);
                if (LicenseValid)
                {
                    // Check License end date
                    this.LicenseDate = License.GetEndLicense(aLicense);
                    if (this.LicenseDate < DateTime.Today)
                    {
                        LicenseExpired = true;
                    }
                    else
                    {
                        LicenseExpired = false;
                    }
                    this.MaxMembersLicensed = License.GetMaxUsersLicensed(aLicense);
                }
                if ((LicenseKey ?? "") != (aLicense ?? ""))
                {
                    ConnectedUser.InsertLoggingInformation("License Update:  " + aLicense, "SetLicense");
                    _row.license_key = aLicense;
                    Update("");
                }
            }
            catch
            {
                LicenseValid = false;
            }
        }


        public int MaxMembersLicensed { get; private set; }

        /// <summary>
        /// Validates a proposed license key without persisting anything. Returns the
        /// embedded end date when the key is valid for this club's database key,
        /// otherwise null. Unlike SetLicense this changes no stored row or license
        /// state, so the caller decides explicitly before invoking SetLicense.
        /// </summary>
        public DateTime? CheckLicense(string aLicense)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(aLicense) || aLicense.ToUpper() == "CLUBMEN")
                {
                    return null;
                }

                // Identical environment switch to SetLicense, so a check accepts a key
                // exactly when SetLicense would.
                bool isLiveEnvironment = !ConnectedUser.DatabaseServer.ToLower().Contains("sqlhost01.example");
                if (!License.IsLicenseValid(aLicense, ConnectedUser.UniqueDatabaseKey, isLiveEnvironment))
                {
                    return null;
                }
                return License.GetEndLicense(aLicense);
            }
            catch
            {
                return null;
            }
        }
    }
}
