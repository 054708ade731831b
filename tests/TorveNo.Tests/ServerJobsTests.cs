using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The background jobs of ClubServer (010) and ClubMaintenance (007), behind the logon, with the arguments those
    /// programs pass to the business and data layers. 010's jobs live in its Main, which holds the WPF ClubLogon field, and
    /// 007's in WPF windows: Mono loads neither, so a test makes the calls of the job (the mail goes out through 010's SMTP).
    /// </summary>
    [Collection("Database")]
    public class ServerJobsTests
    {
        private readonly ConnectedUser mUser;

        public ServerJobsTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private object Scalar(string aSql, params (string, object)[] aParameters)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                foreach (var (lName, lValue) in aParameters)
                    lCommand.Parameters.AddWithValue(lName, lValue ?? DBNull.Value);
                return lCommand.ExecuteScalar();
            }
        }

        /// <summary>A one-message SMTP server on 127.0.0.1 that answers RCPT TO with aRcptReply.</summary>
        private static Task<string> SmtpListener(string aRcptReply, out int aPort)
        {
            var lListener = new TcpListener(IPAddress.Loopback, 0);
            lListener.Start();
            aPort = ((IPEndPoint)lListener.LocalEndpoint).Port;
            return Task.Run(() =>
            {
                var lData = new System.Text.StringBuilder();
                using (TcpClient lClient = lListener.AcceptTcpClient())
                using (NetworkStream lStream = lClient.GetStream())
                using (var lReader = new StreamReader(lStream))
                using (var lWriter = new StreamWriter(lStream) { AutoFlush = true, NewLine = "\r\n" })
                {
                    lWriter.WriteLine("220 localhost");
                    bool lInData = false;
                    string lLine;
                    while ((lLine = lReader.ReadLine()) != null)
                    {
                        if (lInData)
                        {
                            if (lLine == ".") { lInData = false; lWriter.WriteLine("250 queued"); }
                            else lData.AppendLine(lLine);
                            continue;
                        }
                        string lVerb = lLine.Split(' ')[0].ToUpperInvariant();
                        if (lVerb == "EHLO" || lVerb == "HELO") lWriter.WriteLine("250 localhost");
                        else if (lVerb == "RCPT") lWriter.WriteLine(aRcptReply);
                        else if (lVerb == "DATA") { lInData = true; lWriter.WriteLine("354 go ahead"); }
                        else if (lVerb == "QUIT") { lWriter.WriteLine("221 bye"); break; }
                        else lWriter.WriteLine("250 ok");
                    }
                }
                lListener.Stop();
                return lData.ToString();
            });
        }

        private void AddClubOne()
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club One', 1)");
        }

        /// <summary>InfoJob's insert, then ProcessMessagesOutBox's fill without a modem: the e-mail rows of the outbox.</summary>
        private DLPlanner.STOUTBOXRow QueueAndFill(string aRecipient)
        {
            var lTable = new DLPlanner().STOUTBOX;
            mUser.WithConnection(cn => DLOutbox.Insert(cn, null, "Club Info", "Members today: 12", aRecipient, DateTime.Now, string.Empty, Environment.MachineName, true, 0, string.Empty, 1));
            mUser.WithConnection(cn => DLOutbox.FillByTop100ClubServer(cn, lTable, "@", "@", DateTime.Now));
            return lTable.Rows.Cast<DLPlanner.STOUTBOXRow>().Single(r => r.recipient_address == aRecipient);
        }

        /// <summary>ProcessEmails for one row: the mail the server builds from the outbox item.</summary>
        private static ClubServer.Main.PlannerMailMessage Mail(OutboxItem aItem)
        {
            var lMail = new ClubServer.Main.PlannerMailMessage { From = new MailAddress("club@example.org"), Subject = aItem.Subject, Body = aItem.Body };
            lMail.To.Add(aItem.RecipientAddress);
            return lMail;
        }

        [Fact]
        public void OutboxEmail_IsSent_RemovedFromTheOutbox_AndKeptInSentItems()
        {
            DLPlanner.STOUTBOXRow lRow = QueueAndFill("info.sent@example.org");
            // Member.SendEmail writes an attachment onto the newest outbox row of the address.
            byte[] lPdf = { 37, 80, 68, 70, 45, 49 };
            using (var lAdapter = new Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters.STOUTBOXTableAdapter(mUser.ConnectionString))
                lAdapter.UpdateAttachment(lPdf, Convert.ToInt32(lAdapter.SelectMaxMessageId("info.sent@example.org", 0)));

            var lItem = new OutboxItem(mUser, lRow.message_id);
            Assert.True(lItem.StoreMessage);
            ClubServer.Main.PlannerMailMessage lMail = Mail(lItem);
            lMail.Attachments.Add(new Attachment(new MemoryStream(lItem.Attachment), "invoice.pdf"));

            Task<string> lServer = SmtpListener("250 ok", out int lPort);
            Assert.Equal(string.Empty, new ClubServer.SMTP().SendMail(new SmtpClient("127.0.0.1", lPort), lMail));
            Assert.Contains("Members today: 12", lServer.Result);
            Assert.Contains("@example.org>", lServer.Result);
            Assert.Contains("invoice.pdf", lServer.Result);

            // ProcessEmails after a successful send.
            lItem.Body = mUser.ApplyEmailBeacon(lItem.Body, lItem.Id, false);
            mUser.OutboxFactory.DeleteItem(lItem.Id);
            mUser.WithConnection(cn => DLSentItems.Insert(cn, lItem.RecipientAddress, lItem.Body, lItem.Subject, DateTime.Now, lItem.Id, lItem.AttachmentName, lItem.MemberId, lItem.OwnerId, lItem.InvoiceId, lItem.EmployeeId, lItem.SaleId, lItem.FileId, null, lItem.TemplateEmailId));
            int lSentId = (int)mUser.WithConnection(cn => DLSentItems.SelectLastMsgId(cn, lItem.RecipientAddress));
            mUser.WithConnection(cn => DLSentItems.UpdateAttachment(cn, lItem.Attachment, lSentId));

            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Planner.STOUTBOX WHERE message_id = @id", ("@id", lItem.Id))));
            Assert.Equal("Club Info", Scalar("SELECT subject FROM Planner.STSENTITEMS WHERE original_message_id = @id", ("@id", lItem.Id)));
            Assert.Equal(lPdf, (byte[])Scalar("SELECT attachment FROM Planner.STSENTITEMS WHERE message_out_id = @id", ("@id", lSentId)));
        }

        [Fact]
        public void OutboxEmail_RejectedRecipient_IsMarkedFailed_AndNotPickedUpAgain()
        {
            DLPlanner.STOUTBOXRow lRow = QueueAndFill("nobody.here@example.org");
            var lItem = new OutboxItem(mUser, lRow.message_id);

            Task<string> lServer = SmtpListener("550 5.1.1 user unknown", out int lPort);
            // SendMail gives the error back; for a "5.1" reply ProcessEmails marks the item failed instead of trying it again.
            string lError = new ClubServer.SMTP().SendMail(new SmtpClient("127.0.0.1", lPort), Mail(lItem));
            Assert.NotEqual(string.Empty, lError);
            mUser.OutboxFactory.SetFailed(lItem.Id, lError, true);

            var lTable = new DLPlanner().STOUTBOX;
            mUser.WithConnection(cn => DLOutbox.FillByTop100ClubServer(cn, lTable, "@", "@", DateTime.Now));
            Assert.DoesNotContain(lTable.Rows.Cast<DLPlanner.STOUTBOXRow>(), r => r.message_id == lItem.Id);
            Assert.True(new OutboxItem(mUser, lItem.Id).Failed);
        }

        [Fact]
        public void InfoJob_QueuesTheClubInfoForEachRecipient()
        {
            AddClubOne();
            mUser.Parameters.Insert("clubsms_function", "CAST({0} AS nvarchar(10)) + ' visits'", 0, "", "tests");
            string lResult = new Club(mUser, 1).GetSMSInfo();
            Assert.Equal("1 visits", lResult);
            foreach (string lRecipient in "manager.info@example.org;+32470999888;".Split(';'))
                if (lRecipient.Length > 3)
                    mUser.WithConnection(cn => DLOutbox.Insert(cn, null, "Club Info", lResult, lRecipient, DateTime.Now, string.Empty, Environment.MachineName, true, 0, string.Empty, 1));

            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Planner.STOUTBOX WHERE message = '1 visits' AND subject = 'Club Info'")));
        }

        [Fact]
        public void QueuedSms_IsPickedUpByTheModemsFill()
        {
            // Queued by the desktop; ProcessMessagesOutBox with the modem on a local COM port.
            Assert.Equal(OutboxFactory.QueueResult.Queued, mUser.OutboxFactory.QueueMessage("Your class starts at 19:00", "+32 470 55 66 77", 1));
            var lTable = new DLPlanner().STOUTBOX;
            mUser.WithConnection(cn => DLOutbox.FillByCustomFunction(cn, lTable, string.Empty, DateTime.Now, "COM3"));
            DLPlanner.STOUTBOXRow lRow = lTable.Rows.Cast<DLPlanner.STOUTBOXRow>().Single(r => r.recipient_address == "+32470556677");
            Assert.Equal("Your class starts at 19:00", lRow.message);
        }

        [Fact]
        public void Sms_PastTheDailyLimitOfAMobile_IsNotQueued()
        {
            for (int i = 0; i < 21; i++)
                mUser.WithConnection(cn => DLSentItems.Insert(cn, "+32470000021", "Reminder", string.Empty, DateTime.Now, 0, string.Empty, 0, 1, null));
            Assert.Equal(OutboxFactory.QueueResult.DailyLimitReached, mUser.OutboxFactory.QueueMessage("One more", "+32470000021", 1));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Planner.STOUTBOX WHERE recipient_address = '+32470000021'")));
            // The held-back text is kept in sent items, once per attempt.
            Assert.Equal(OutboxFactory.QueueResult.DailyLimitReached, mUser.OutboxFactory.QueueMessage("One more", "+32470000021", 1));
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Planner.STSENTITEMS WHERE recipient_address = '+32470000021' AND message = 'One more'")));
        }

        [Fact]
        public void CourtLights_OngoingBookingOfACourtWithARelay_IsRead()
        {
            Scalar("INSERT INTO Planner.STSET (set_id, contact_nbr) VALUES ('SQUASH3', 3)");
            Scalar("INSERT INTO Planner.STCALENDAR (cal_description, plan_set_id, start_date, stop_date, max_items, cancelled) VALUES ('Squash court 3', 'SQUASH3', @a, @b, 2, 0)",
                ("@a", DateTime.Now.AddMinutes(-10)), ("@b", DateTime.Now.AddMinutes(50)));

            // RunSportcentrumZalvinix: what is booked now, and the relay contact of its court.
            var lCalItems = new DLPlanner.STCALENDARDataTable();
            mUser.WithConnection(cn => DLCalendarItems.FillByOngoing(cn, lCalItems, DateTime.Now, DateTime.Now));
            var lCalItem = new CalendarItem(mUser, lCalItems.Rows.Cast<DLPlanner.STCALENDARRow>().Single(r => r.plan_set_id == "SQUASH3"));
            Assert.True(lCalItem.HasProgram);
            Assert.Equal(3, lCalItem.Program.ContactNumber);

            // A timed bar item started on gate 5 (a billiard table) keeps its light on.
            Scalar("INSERT INTO Pos.STPOSITEM (pos_name, timer, started, started_gate_nbr, started_member_id) VALUES ('Billiard 1', 1, @s, 5, 0)", ("@s", DateTime.Now.AddMinutes(-5)));
            var lPosItems = new DLPos.STPOSITEMDataTable();
            mUser.WithConnection(cn => DLPosItems.FillByStarted(cn, lPosItems));
            Assert.Equal(5, lPosItems.Rows.Cast<DLPos.STPOSITEMRow>().Single(r => r.pos_name == "Billiard 1").started_gate_nbr);
        }

        [Fact]
        public void Backup_IsWrittenToTheRegisteredDevice()
        {
            string lFolder = Path.Combine(Path.GetTempPath(), "torveno-backup-" + Guid.NewGuid().ToString("N"));
            var lBackup = new DatabaseBackup(mUser);
            // Registered once in the desktop's backup window; BackupDatabase runs it at start-up and every night.
            string lPhysical = lBackup.AddDevice("ClubBackup", lFolder, "club.bak");
            try
            {
                Assert.Contains("ClubBackup", lBackup.GetDevices());
                string lFile = lBackup.Backup("ClubBackup");
                Assert.EndsWith("_" + mUser.Now.DayOfWeek.ToString().ToLower() + ".bak", lFile);
                Assert.True(new FileInfo(lFile).Length > 0);
                File.Delete(lFile);
            }
            finally
            {
                lBackup.DropDevice("ClubBackup");
                Directory.Delete(lFolder, true);
            }
            Assert.DoesNotContain("ClubBackup", lBackup.GetDevices());
        }

        [Fact]
        public void KitchenTicket_IsListedUntilPrinted()
        {
            int lTicketNo = 9001;
            Scalar("INSERT INTO Pos.STPOSTABLEITEM (table_id, item_id, item_name, quantity, amount, member_id, owner_id, ticket_no, printer, printed, print_wait, created_on, created_by) VALUES (3, 1, 'Spaghetti', 2, 24, 0, 1, @t, 'KITCHEN', 0, 0, @d, 'tests')", ("@t", lTicketNo), ("@d", DateTime.Now));

            var lPos = new DLPos();
            mUser.WithConnection(cn => DLPosTableItems.FillNotPrinted(cn, lPos.STPOSTABLEITEM));
            DLPos.STPOSTABLEITEMRow lRow = lPos.STPOSTABLEITEM.Rows.Cast<DLPos.STPOSTABLEITEMRow>().Single(r => r.ticket_no == lTicketNo);
            Assert.Equal("KITCHEN", lRow.printer);

            // PrintTicketKitchen_PrintPage reads the ticket's lines, then PrintTickets marks them printed.
            var lTicketRows = new DLPos().STPOSTABLEITEM;
            mUser.WithConnection(cn => DLPosTableItems.FillByTicketNo(cn, lTicketRows, lTicketNo, lRow.member_id));
            Assert.Equal("Spaghetti", lTicketRows.Rows.Cast<DLPos.STPOSTABLEITEMRow>().Single().item_name);
            mUser.WithConnection(cn => DLPosTableItems.SetTicketPrinted(cn, lRow.sequence_no));

            mUser.WithConnection(cn => DLPosTableItems.FillNotPrinted(cn, lPos.STPOSTABLEITEM));
            Assert.DoesNotContain(lPos.STPOSTABLEITEM.Rows.Cast<DLPos.STPOSTABLEITEMRow>(), r => r.ticket_no == lTicketNo);
        }

        [Fact]
        public void Trends_AreInsertedForTheActiveClubs()
        {
            AddClubOne();
            Assert.True(mUser.Clubs.InsertTrends(true));
            Assert.True(Convert.ToInt32(Scalar("SELECT COUNT(*) FROM General.STTRENDS WHERE owner_id = 1")) > 0);
        }

        [Fact]
        public void AutoCancelJob_MarksTheClassesThatReachedTheirMinimum()
        {
            AddClubOne();
            int lSet = 9901;
            Scalar("INSERT INTO Planner.STSET (set_id, auto_cancel_minutes, min_items) VALUES (@s, 600, 1)", ("@s", lSet));
            int lClass = Convert.ToInt32(Scalar("INSERT INTO Planner.STCALENDAR (cal_description, description, start_date, stop_date, owner_id, plan_set_id) VALUES ('Yoga', 'Yoga', @b, @e, 1, @s); SELECT CAST(SCOPE_IDENTITY() AS int)",
                ("@b", DateTime.Now.AddHours(1)), ("@e", DateTime.Now.AddHours(2)), ("@s", lSet)));
            Scalar("INSERT INTO Member.STMEMBERSET (member_id, cal_id, quantity) VALUES (1, @c, 1)", ("@c", lClass));

            new ConnectedUser(mUser.ConnectionString, "Tests").Clubs.AutoCancelJob();

            Assert.NotEqual(DBNull.Value, Scalar("SELECT auto_cancel_timestamp FROM Planner.STCALENDAR WHERE cal_id = @c", ("@c", lClass)));
        }

        [Fact]
        public void ScheduledJob_IsDue_RunsItsProcedure_AndLogsTheRun()
        {
            var lJob = new Job(mUser)
            {
                Description = "Retention tests",
                JobContent = "dbo.sp_update_retention",
                Active = true,
                RunTimestamp = TimeSpan.Zero,
                Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true, Saturday = true, Sunday = true,
            };
            lJob.Interval = null;
            lJob.SetValidFromEmpty();
            lJob.SetValidUntilEmpty();
            lJob.Update("Club Maintenance");

            // ClubServer's ProcessJobs: every job that is due runs once.
            Job lSaved = new Jobs(mUser).Single(j => j.Description == "Retention tests");
            Assert.True(lSaved.ShouldRunNow);
            lSaved.RunJob(Environment.MachineName);

            lSaved = new Jobs(mUser).Single(j => j.Description == "Retention tests");
            Assert.False(lSaved.LastRunFailed);
            Assert.False(lSaved.ShouldRunNow);
            // JobsView lists the history newest first.
            System.Data.DataView lHistory = lSaved.GetHistory.DefaultView;
            lHistory.Sort = "logged_on DESC";
            Assert.StartsWith("Executed", Convert.ToString(lHistory[0]["log_text"]));
        }

        [Fact]
        public void DailyDatabaseJob_CleansOldOutbox_AndStampsItsRun()
        {
            AddClubOne();
            mUser.WithConnection(cn => DLOutbox.Insert(cn, null, "Old", "Old", "old.mail@example.org", DateTime.Now.AddDays(-30), string.Empty, "tests", false, 0, string.Empty, 1, failed: true));

            DateTime lStart = mUser.Now;
            new Club(mUser, 1).DailyDatabaseJob("Club Server");
            // JobsView reports the errors the nightly steps logged (the licence heartbeat aside: no licence server here).
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM General.STLOGGING WHERE log_type = 1 AND logged_on >= @s AND source NOT LIKE '%Heartbeat%' AND source NOT LIKE 'SendClubError%'", ("@s", lStart))));

            // ServiceLoggingForm shows the run.
            Assert.Contains(new ServiceLoggings(mUser, 1).GetData().Rows.Cast<System.Data.DataRow>(), r => r.ItemArray.Contains("DailyDatabaseJob"));

            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Planner.STOUTBOX WHERE recipient_address = 'old.mail@example.org'")));
            Assert.Equal(DateTime.Today.ToString("dd/MM/yyyy"), mUser.Parameters.GetParameterValueFromDatabase("daily_jobs_last_run"));
        }

        [Fact]
        public void MaintenanceParameter_IsRenamed_MovedToAClub_AndRemoved()
        {
            AddClubOne();
            // ParametersView's grid edits of the name and club columns, then Remove.
            Assert.True(mUser.Parameters.Insert("tests_rename", "x", 0, "", "tests", false));
            Assert.True(mUser.Parameters.Rename("tests_rename", "tests_renamed", 0));
            mUser.Parameters.UpdateOwnerId("tests_renamed", 0, 1);
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT owner_id FROM General.STPARAMETER WHERE name = 'tests_renamed'")));
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM General.STPARAMETER WHERE name = 'tests_rename'")));

            mUser.Parameters.Remove("tests_renamed", 1);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM General.STPARAMETER WHERE name = 'tests_renamed'")));
        }

        [Fact]
        public void MaintenanceClubAdded_IsStored_AndListed()
        {
            AddClubOne();
            // ClubEditWindow.Save for a new club.
            var lTable = (DLGeneral.STDBPROFILEDataTable)mUser.Clubs.GetData(false);
            DLGeneral.STDBPROFILERow lRow = lTable.NewSTDBPROFILERow();
            lRow.owner = lTable.Rows.Cast<DLGeneral.STDBPROFILERow>().Max(r => r.owner) + 1;
            lRow.url = ""; lRow.email_display_name = ""; lRow.allow_add_members = true; lRow.allow_remove_members = true;
            lRow.bank_account_nbr = ""; lRow.bank_bic = ""; lRow.bank_creditor_id = ""; lRow.fin_code = ""; lRow.vat = ""; lRow.allow_ticketdesk = false;
            lRow.name = "Club Two"; lRow.address = "Dorp 1"; lRow.zip = "9000"; lRow.country = "BE"; lRow.telephone_nbr = ""; lRow.email_address = "two@example.org";
            lRow.member_id_start = 20000; lRow.active = true;
            lRow.allow_members = true; lRow.allow_checkin = true; lRow.allow_subs = true; lRow.allow_member_pays = true; lRow.allow_invoices = false;
            lRow.allow_planner = true; lRow.allow_pos = true; lRow.allow_sales = false; lRow.allow_chatbot = false;
            lTable.Rows.Add(lRow);
            mUser.Clubs.Update();

            Club lClub = new ConnectedUser(mUser.ConnectionString, "Tests").Clubs.FindByClubId(lRow.owner);
            Assert.Equal("Club Two", lClub.Description);
        }

        [Fact]
        public void MaintenanceSignIn_IsListedInTheLoginHistory()
        {
            AddClubOne();
            int lEmpId = Convert.ToInt32(Scalar("INSERT INTO Employee.STEMP (name, firstname, active, password, allow_settings) VALUES ('Verhulst', 'Lore', 1, 'secret', 1); SELECT CAST(SCOPE_IDENTITY() AS int)"));
            Employee lEmployee = mUser.Employees.FindById(lEmpId);

            // SignInWindow: a wrong password, then the right one; LoginsView lists both.
            Assert.False(lEmployee.LoginEmployee("guess", 1, AppType.CLUBMAINTENANCE, Environment.MachineName, "password", "1.0"));
            Assert.True(lEmployee.LoginEmployee("secret", 1, AppType.CLUBMAINTENANCE, Environment.MachineName, "password", "1.0"));

            System.Data.DataView lView = new Logins(mUser, DateTime.Today.AddDays(-14), 16).GetData().DefaultView;
            lView.Sort = "seq_no DESC";
            lView.RowFilter = "fullname LIKE '*Verhulst*' OR app_name LIKE '*Verhulst*' OR device_id LIKE '*Verhulst*' OR login_used LIKE '*Verhulst*' OR error_msg LIKE '*Verhulst*'";
            Assert.Equal(2, lView.Count);
            Assert.Equal("wrong password", lView[1]["error_msg"]);
        }

        [Fact]
        public void MaintenanceClubCopied_IsStoredUnderTheNextNumber()
        {
            AddClubOne();
            // ClubsView.Copy_Click: the copy takes the next free club number.
            int lNew = mUser.Clubs.GetData(includeMultiClub: false).Rows.Cast<System.Data.DataRow>().Max(r => Convert.ToInt32(r["owner"])) + 1;
            Assert.True(mUser.Clubs.CopyClub(1, lNew));
            string lName = Convert.ToString(Scalar("SELECT name FROM General.STDBPROFILE WHERE owner = 1"));
            Assert.Contains(lName, Convert.ToString(Scalar("SELECT name FROM General.STDBPROFILE WHERE owner = @o", ("@o", lNew))));
        }

        [Fact]
        public void MaintenanceHealthCheck_ReportsAFailedDatabaseJob()
        {
            var lJob = new Job(mUser) { Description = "Missing procedure tests", JobContent = "dbo.sp_no_such_job", Active = true, RunTimestamp = TimeSpan.Zero,
                Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true, Saturday = true, Sunday = true };
            lJob.Interval = null;
            lJob.SetValidFromEmpty();
            lJob.SetValidUntilEmpty();
            lJob.Update("Club Maintenance");
            Job lSaved = new Jobs(mUser).Single(j => j.Description == "Missing procedure tests");
            Assert.ThrowsAny<Exception>(() => lSaved.RunJob(Environment.MachineName));

            // DatabaseView's check: every check runs, and the failed job is named.
            List<HealthCheck> lChecks = new DatabaseHealth(mUser).RunDatabaseChecks();
            HealthCheck lJobs = lChecks.Single(c => c.Key == "database_jobs");
            Assert.Equal(HealthStatus.Error, lJobs.Status);
            Assert.Contains("Missing procedure tests", lJobs.Detail);
            Assert.Contains(lChecks, c => c.Key == "modules");
        }

        [Fact]
        public void DatabaseJobsCheck_FindsTheJobsProcedure_WhateverItsCase()
        {
            // DatabaseJobsWindow.TestProcedures: the job names its procedure; the check looks it up upper-cased.
            Scalar("CREATE OR ALTER PROCEDURE dbo.sp_tests_job_exists AS SELECT 1");
            var lJob = new Job(mUser) { JobContent = "dbo.sp_tests_job_exists" };
            Assert.True(lJob.ExistsProcedure());
            Assert.False(lJob.LastRunFailed);
        }

        [Fact]
        public void MaintenanceDatabaseView_ShowsWhenTheDatabaseWasCreated()
        {
            // DatabaseView shows ConnectedUser.CreatedOn; the desktop's start-up treats the default as unreadable.
            DateTime lCreated = mUser.CreatedOn;
            Assert.NotEqual(default(DateTime), lCreated);
            Assert.True(lCreated <= DateTime.Now);
        }

        [Fact]
        public void MaintenanceParameterChange_IsStored_AndShownInTheHistory()
        {
            // NewParameterWindow adds it with logging on, ParametersView's grid edit changes it.
            Assert.True(mUser.Parameters.Insert("tests_history", "old", 0, "tests", "tests", true));
            mUser.Parameters.Update("new", "tests_history", "Club Maintenance", 0);

            Assert.Equal("new", mUser.Parameters.GetParameterValueFromDatabase("tests_history"));
            Assert.Contains(mUser.Parameters.GetHistory(), h => h.Name == "tests_history" && h.OldValue == "old" && h.NewValue == "new");
        }
    }
}
