using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Interfaces;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// Jobs of 004 whose first-commit SQL runs against the schema of 006: coach replacements, member notes,
    /// a booking paid at the bar, exercise pictures and the CodaBox problem mail.
    /// </summary>
    [Collection("Database")]
    public class SchemaJobsTests
    {
        private readonly string mConnectionString;
        private readonly ConnectedUser mUser;

        public SchemaJobsTests(SqlServerFixture aDatabase)
        {
            mConnectionString = aDatabase.ConnectionString;
            mUser = new ConnectedUser(mConnectionString, "Tests");
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
        }

        private object Sql(string aSql, params object[] aNamesAndValues)
        {
            using (var lConnection = new SqlConnection(mConnectionString))
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                lConnection.Open();
                for (int i = 0; i < aNamesAndValues.Length; i += 2)
                    lCommand.Parameters.AddWithValue((string)aNamesAndValues[i], aNamesAndValues[i + 1]);
                return lCommand.ExecuteScalar();
            }
        }

        private int Insert(string aSql, params object[] aNamesAndValues)
        {
            return Convert.ToInt32(Sql(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", aNamesAndValues));
        }

        private Member AddMember(string aFirstName, string aName)
        {
            int? lId = null;
            mUser.MemberFactory.AddMember(ref lId, "", aFirstName, aName, "Street 1", "9000", "Gent", new DateTime(1990, 5, 1),
                "", "0470000000", aFirstName.ToLower() + "." + aName.ToLower() + "@example.org", "", "nl", GenderType.Male, "tests", 1);
            return new Member(mUser, lId.Value, false);
        }

        [Fact]
        public void CoachReplacement_AsksTheFirstWave_AndADeclineSendsTheNextWave()
        {
            // A club of its own whose replacements go in waves of one coach.
            const int lClub = 21;
            Sql("INSERT INTO General.STDBPROFILE (owner, name, active, url) VALUES (@o, 'Wave club', 1, 'https://club.example.org')", "@o", lClub);
            foreach (var (lName, lValue) in new[] { ("replacement_mode", "2"), ("replacement_wave_size", "1") })
                Sql("INSERT INTO General.STPARAMETER (name, value, owner_id) VALUES (@n, @v, @o)", "@n", lName, "@v", lValue, "@o", lClub);
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, owner_id) VALUES ('Cycling', @o)", "@o", lClub);
            int Coach(string aName) => Insert("INSERT INTO Employee.STEMP (name, firstname, fullname, owner, active, email_address, cal_group_id) VALUES (@n, 'Coach', @f, @o, 1, @e, @g)",
                "@n", aName, "@f", "Coach " + aName, "@o", lClub, "@e", aName.ToLower() + "@example.org", "@g", lGroup);
            int lSick = Coach("Sick"), lFirst = Coach("Anna"), lSecond = Coach("Bert");
            DateTime lStart = DateTime.Today.AddDays(2).AddHours(18);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id, cal_emp_id) VALUES ('Cycling', 'Cycling', @g, @s, @e, 10, @o, 0, '', @c)",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1), "@o", lClub, "@c", lSick);

            var lFactory = new ReplacementFactory(new ConnectedUser(mConnectionString, "Tests"));
            ReplacementRequest lRequest = lFactory.Create(lCalId, ReplacementTrigger.CoachRequest, lSick, "Sick");

            Assert.NotNull(lRequest);
            Assert.Equal(1, lRequest.Wave);
            Assert.NotNull(lRequest.NextWaveAt);
            ReplacementOffer lAsked = Assert.Single(lRequest.Offers);
            Assert.Equal(1, lAsked.Wave);
            Assert.Contains(lAsked.EmployeeId, new[] { lFirst, lSecond });

            Assert.Equal(ReplacementRespondResult.Declined, lFactory.Respond(lRequest.Id, lAsked.EmployeeId, false));
            ReplacementRequest lAfter = lFactory.Get(lRequest.Id);
            Assert.Equal(2, lAfter.Wave);
            ReplacementOffer lNext = Assert.Single(lAfter.Offers, o => o.Wave == 2);
            Assert.Equal(lAsked.EmployeeId == lFirst ? lSecond : lFirst, lNext.EmployeeId);

            // Each wave mails its coach in the background; the server sends them, leaving the outbox to the other jobs.
            const string lMails = "SELECT COUNT(*) FROM Planner.STOUTBOX WHERE recipient_address IN ('anna@example.org', 'bert@example.org')";
            for (int i = 0; i < 100 && Convert.ToInt32(Sql(lMails)) < 2; i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal(2, Convert.ToInt32(Sql(lMails)));
            Sql("DELETE FROM Planner.STOUTBOX WHERE recipient_address IN ('anna@example.org', 'bert@example.org')");
        }

        [Fact]
        public void MemberNotes_TwoNotesOfOneMember_AreKept_AndOneIsRemovedAlone()
        {
            Member lMember = AddMember("Nora", "Notes");
            // The member window loads the member with its details (files and attachments).
            Member lLoaded = new Member(mUser, lMember.Id, true, 1);
            lLoaded.Files.AddNew("Desk", null).Description = "Knee injury";
            lLoaded.Files.AddNew("Desk", null).Description = "Prefers mornings";
            lLoaded.Files.Update();

            Member lReloaded = new Member(mUser, lMember.Id, true, 1);
            Assert.Equal(new[] { "Knee injury", "Prefers mornings" }, lReloaded.Files.Select(f => f.Description).OrderBy(d => d));
            lReloaded.Files.Delete(lReloaded.Files.Single(f => f.Description == "Knee injury").Id);
            lReloaded.Files.Update();

            Assert.Equal(new[] { "Prefers mornings" }, new MemberFiles(mUser, lMember.Id).Select(f => f.Description));
        }

        [Fact]
        public void BookingPaidAtTheBar_IsMarkedPaid_AndBookedOnItsOwnSaleLine()
        {
            Sql("INSERT INTO Planner.STSET (set_id, cost_1, vat, revenue_id, use_subscription) VALUES ('BARSPIN', 12.5, 21, 1, 1)");
            int lPayId = Insert("INSERT INTO General.STPAY (description, pos, immediate) VALUES ('Cash', 1, 1)");
            int lSubId = Insert("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES ('Month', 1, '3', 30, 1, 21, 0, 0)");
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, days_upfront, owner_id) VALUES ('Bar classes', 5, 7, 1)");
            Sql("INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) VALUES (@g, @s)", "@g", lGroup, "@s", lSubId);
            DateTime lStart = DateTime.Today.AddDays(1).AddHours(19);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Spinning', 'Spinning', @g, @s, @e, 10, 1, 0, 'BARSPIN')",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1));
            Member lMember = AddMember("Bart", "Bar");
            var lAdd = lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null, -1, -1);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);
            ReturnModel lBooked = lMember.Reservations.Add(lCalId, 1, LogType.ClientDisplay, "tests", false);
            Assert.True(lBooked.ReturnCode == ReturnCodes.OK, lBooked.ReturnCode + " " + lBooked.Message);
            int lBookingId = Convert.ToInt32(Sql("SELECT MAX(set_sequence_no) FROM Member.STMEMBERSET WHERE member_id = @m AND cal_id = @c", "@m", lMember.Id, "@c", lCalId));

            // Main.AddReservation -> SellItem: the booking is paid with the bar's pay method at its point of sale.
            var lUser = new ConnectedUser(mConnectionString, "Tests");
            var lReservation = new Reservation(lUser, lBookingId);
            ReturnModel lPaid = lReservation.Pay(aAmount: 12.5m, aPayId: lPayId, aCreatedBy: "Barkeeper", aNote: "", aPosPointId: 1, aBillId: 0);

            Assert.Equal(ReturnCodes.Success, lPaid.ReturnCode);
            Assert.Equal(12.5m, Convert.ToDecimal(Sql("SELECT amount_charged FROM Member.STMEMBERSET WHERE set_sequence_no = @b", "@b", lBookingId)));
            using (var lConnection = new SqlConnection(mConnectionString))
            using (var lCommand = new SqlCommand("SELECT pos_sequence_id, item_name, amount, pos_point_id, cal_id FROM Member.STMEMBERPOS WHERE set_sequence_no = @b", lConnection))
            {
                lConnection.Open();
                lCommand.Parameters.AddWithValue("@b", lBookingId);
                using (var lReader = lCommand.ExecuteReader())
                {
                    Assert.True(lReader.Read(), "no sale line carries the booking");
                    Assert.Equal(lReservation.DescriptionWithPriceCategory, lReader.GetString(1));
                    Assert.Equal(12.5m, lReader.GetDecimal(2));
                    Assert.Equal(1, lReader.GetInt32(3));
                    Assert.Equal(lCalId, lReader.GetInt32(4));
                    Assert.False(lReader.Read());
                }
            }
        }

        [Fact]
        public void NewExercisePicture_IsStoredUnderItsSequenceNumber()
        {
            var lExercise = new Exercise(mUser) { Description = "Plank" };
            lExercise.Update();
            byte[] lImage;
            using (var lBitmap = new Bitmap(8, 8))
            using (var lStream = new MemoryStream())
            {
                lBitmap.Save(lStream, ImageFormat.Png);
                lImage = lStream.ToArray();
            }
            int lSequence = lExercise.Pictures.AddPicture(lImage);
            lExercise.Update();

            Assert.Equal(1, lSequence);
            var lStored = new ExercisePicture(mUser, lExercise.Id, lSequence);
            Assert.NotEmpty(lStored.ImageRaw);
            Assert.Equal(1, new Exercise(mUser, lExercise.Id).Pictures.Count);
        }

        [Fact]
        public void CodaBoxProblemMail_IsNotSentTwiceInAWeek()
        {
            new CodaboxInterfaces(mUser).Add("Bank feed", "feed-21", "coda-user", "secret", "codabox.notice@example.org", null, 1, 1);
            int Mails() => Convert.ToInt32(Sql("SELECT COUNT(*) FROM Planner.STOUTBOX WHERE recipient_address = 'codabox.notice@example.org'"));

            // Every run of the CodaBox job reads the interfaces anew; CodaBox answers 401 twice.
            CodaboxMailText.SendReauthorization(mUser, new CodaboxInterfaces(mUser).Single(i => i.FeedId == "feed-21"));
            Assert.Equal(1, Mails());
            CodaboxMailText.SendReauthorization(mUser, new CodaboxInterfaces(mUser).Single(i => i.FeedId == "feed-21"));
            Assert.Equal(1, Mails());
            // The server sends it: the outbox is left as the other jobs find it.
            Sql("DELETE FROM Planner.STOUTBOX WHERE recipient_address = 'codabox.notice@example.org'");
        }

        [Fact]
        public void FingerPrintManager_LoadsTheEnrolledPrintOfAMemberOfTheClub()
        {
            Member lMember = AddMember("Fiona", "Finger");
            byte[] lTemplate = { 1, 2, 3, 4, 5 };
            lMember.AddFingerPrint(lTemplate);

            // FingerPrintReader.Connect: the templates of the current club.
            var lPrints = new FingerPrintManager(mUser, mUser.CurrentClub?.Id ?? 0);

            var lRow = lPrints.mFingerPrints.Single(r => r.member_id == lMember.Id);
            Assert.Equal(lTemplate, lRow.template);
            Assert.True(lPrints.mMaxFingerPrintSequenceNo >= lRow.finger_sequence_no);
        }

        [Fact]
        public void MembershipStopAtTheDesk_IsReadBackAsTheOpenRequest_AndANewOneCancelsTheFirst()
        {
            int lSubId = Insert("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES ('Stop month', 1, '3', 30, 1, 21, 0, 0)");
            Member lMember = AddMember("Stella", "Stop");
            var lAdd = lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null, -1, -1);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);
            MemberSubscription lLine = new Member(mUser, lMember.Id, true).Subscriptions.Items.Single();

            // StopSignatureWindow: the request is made at the desk for the line's stop form, then shown as the line's open request.
            var lSignature = new MembershipStopSignature(mUser);
            MembershipStopRequest lFirst = lSignature.Create(lLine, new Drabezo.TorveNo.BusinessLayer.Forms.FormRecord { FormId = 7 }, DateTime.Today.AddDays(14), "desk", "Desk");
            MembershipStopRequest lSecond = lSignature.Create(lLine, new Drabezo.TorveNo.BusinessLayer.Forms.FormRecord { FormId = 7 }, DateTime.Today.AddDays(20), "desk", "Desk");

            MembershipStopRequest lOpen = lSignature.OpenFor(lLine.Id);
            Assert.Equal(lSecond.RequestId, lOpen.RequestId);
            Assert.Equal(new object[] { lMember.Id, lSubId, 7, DateTime.Today.AddDays(20), "desk", 0, "Desk" },
                new object[] { lOpen.MemberId, lOpen.SubscriptionId, lOpen.FormId, lOpen.StopDate, lOpen.Channel, lOpen.Status, lOpen.CreatedBy });
            Assert.Equal(lOpen.RequestId, lSignature.GetByKey(lOpen.RequestKey).RequestId);
            Assert.Equal(3, lSignature.Get(lFirst.RequestId).Status);
        }

        [Fact]
        public void HealthFromAForm_IsSavedWithItsParq_AndReadBackWithItsVersion()
        {
            Member lMember = AddMember("Hanna", "Health");
            var lStore = new MemberCoachingStore(mUser);
            // FormActions.SaveHealth: the answers of a health form with two PAR-Q questions, one answered yes.
            lStore.SaveHealthFromForm(lMember.Id, new MemberHealth
            {
                Injuries = "Left knee", Goals = "Run 10 km", AvoidMovements = new System.Collections.Generic.List<string> { "impact" }, ParqJson = "{\"q1\":\"yes\",\"q2\":\"no\"}", ParqYes = 1
            }, 42, "Hanna Health");

            MemberHealth lHealth = lStore.GetHealth(lMember.Id);
            Assert.Equal(new object[] { "Left knee", "", "Run 10 km", "impact", "{\"q1\":\"yes\",\"q2\":\"no\"}", 1, "form", 42, "Hanna Health" },
                new object[] { lHealth.Injuries, lHealth.Medication, lHealth.Goals, string.Join(",", lHealth.AvoidMovements), lHealth.ParqJson, lHealth.ParqYes, lHealth.Source, lHealth.SubmissionId, lHealth.ChangedBy });
            Assert.NotNull(lHealth.AnsweredOn);
            MemberHealthVersion lVersion = Assert.Single(lStore.GetHealthHistory(lMember.Id));
            Assert.Equal(new object[] { "Left knee", 1, "form", 42 }, new object[] { lVersion.Injuries, lVersion.ParqYes, lVersion.Source, lVersion.SubmissionId });
        }

        [Fact]
        public void MollieImport_StoresTheReportsRows_ForTheClientMargins()
        {
            // The report as the monthly closing reads it (003's MonthlyClosingFileReaders, internal), then imports it.
            string lFile = Path.GetTempFileName();
            File.WriteAllText(lFile,
                "transaction_type,id,paid_at,created_at,description,method,client_id,client_name,currency,amount,transaction_fee_amount,application_fee_amount,application_fee_source\r\n" +
                "payment,tr_m30a,2024-05-03T10:00:00+02:00,2024-05-03T09:59:00+02:00,Abonnement mei,creditcard,org_m30,Gym 30,EUR,50.00,0.29,1.50,resell_pricing\r\n" +
                "payment,tr_m30b,2024-05-20T18:30:00+02:00,2024-05-20T18:29:00+02:00,Drankkaart,mistercash,org_m30,Gym 30,EUR,20.00,0.25,0.75,resell_pricing\r\n");
            object[] lArguments = { lFile, null };
            var lTable = (System.Data.DataTable)Type.GetType("TorveNo.MonthlyClosingFileReaders, TorveNo", true)
                .GetMethod("ReadMollieCsv").Invoke(null, lArguments);
            File.Delete(lFile);

            var lService = new Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing.MollieTransactionService(mUser);
            var lResult = lService.Import(lTable);

            Assert.Equal(2, lResult.InsertedCount);
            var lClient = Assert.Single(lService.GetTopClients(new DateTime(2024, 5, 1), new DateTime(2024, 5, 31), 20), c => c.ClientId == "org_m30");
            Assert.Equal(2, lClient.TransactionCount);
            Assert.Equal(70.00m, lClient.TransactionAmount);
            Assert.Equal(1.71m, lClient.NetRevenue);
            Assert.Equal("Drankkaart", Sql("SELECT description FROM General.ATMOLLIETRANSACTIONS WHERE id = 'tr_m30b'"));
        }

        [Fact]
        public void LeadOnTheWaitingList_IsKeptWithTheEmployeeWhoAddedIt()
        {
            int lAccess = Insert("INSERT INTO Employee.STACCESS (access_level, description) VALUES ('', 'Desk')");
            int lEmpId = Insert("INSERT INTO Employee.STEMP (name, firstname, fullname, access_id) VALUES ('Wouters', 'Wim', 'Wim Wouters', @a)", "@a", lAccess);
            int lSaleId = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id) VALUES ('Lena', 'Lead', 1)");
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, owner_id) VALUES ('Yoga', 1)");
            DateTime lStart = DateTime.Today.AddDays(3).AddHours(10);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Yoga', 'Yoga', @g, @s, @e, 1, 1, 0, '')",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1));

            // ActivityWindow.AddLead_Click: the lead is put on the waiting list of the class.
            var lSale = new Drabezo.TorveNo.BusinessLayer.Sales.Sale(mUser, lSaleId);
            ReturnModel lWait = new Drabezo.TorveNo.BusinessLayer.Sales.SaleReservations(mUser, lSale).AddToWaitingList(lCalId, new Employee(mUser, lEmpId));

            Assert.True(lWait.ReturnCode == ReturnCodes.Ok, lWait.ReturnCode + " " + lWait.Message);
            Assert.Equal("Wim Wouters", Sql("SELECT created_by FROM Member.STMEMBERSETWAIT WHERE set_sequence_no = @w AND sale_id = @s AND cal_id = @c",
                "@w", lWait.IdCreated, "@s", lSaleId, "@c", lCalId));
        }

        [Fact]
        public void PlannerBooking_QueuesItsReservationAutomationEvent()
        {
            const int lClub = 24;
            Sql("INSERT INTO General.STPARAMETER (name, value, owner_id) VALUES ('automations_enabled', '1', 0)");
            Sql("INSERT INTO Automation.STAUTOMATION (name, owner_id, status, trigger_type) VALUES ('After booking', @o, 1, 600)", "@o", lClub);
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, owner_id) VALUES ('Padel', @o)", "@o", lClub);
            DateTime lStart = DateTime.Today.AddDays(2).AddHours(20);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Padel', 'Padel', @g, @s, @e, 4, @o, 0, '')",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1), "@o", lClub);
            Member lMember = AddMember("Rita", "Racket");

            // The racket sport window books a member on the court with its planner reservation.
            var lUser = new ConnectedUser(mConnectionString, "Tests");
            new CalendarItem(lUser, lCalId).Reservations.Add(lMember.Id, "Rita Racket", 1, LogType.Manual, false, 0m, "Desk", "", "");
            Sql("DELETE FROM General.STPARAMETER WHERE name = 'automations_enabled'");

            object lBooking = Sql("SELECT set_sequence_no FROM Member.STMEMBERSET WHERE member_id = @m AND cal_id = @c", "@m", lMember.Id, "@c", lCalId);
            Assert.Equal(lBooking, Sql("SELECT ref_id FROM Automation.STAUTOMATIONTRIGGERQUEUE WHERE member_id = @m AND owner_id = @o AND trigger_type = 600", "@m", lMember.Id, "@o", lClub));
            // The reservation keeps its class's group, which its messages' links are made from.
            Assert.Equal(lGroup, new Reservation(lUser, (int)lBooking).CalendarGroupId);
        }

        [Fact]
        public void TwoAutomations_AreListedWithTheirTrigger_PriorityAndJourneyGroup()
        {
            const int lClub = 41;
            Sql("INSERT INTO General.STPARAMETER (name, value, owner_id) VALUES ('automations_enabled', '1', 0)");
            // The reactivation agent makes and lists its journey through the factory of the logged-on user.
            var lFactory = new Drabezo.TorveNo.BusinessLayer.Automation.AutomationFactory(new ConnectedUser(mConnectionString, "Tests"));
            string Flow(int aEvent) => "{\"nodes\":[{\"id\":\"n1\",\"type\":\"trigger\",\"cfg\":{\"event\":" + aEvent + "}},{\"id\":\"n2\",\"type\":\"end\",\"cfg\":{}}],\"edges\":[{\"from\":\"n1\",\"to\":\"n2\"}]}";
            int lBirthday = lFactory.Create(lClub, "Birthday wishes", Flow(203), 7, null, null, 2, 2);
            int lWelcome = lFactory.Create(lClub, "Welcome", Flow(100), 7, null, null, 0, 1);
            Sql("DELETE FROM General.STPARAMETER WHERE name = 'automations_enabled'");

            var lRows = lFactory.GetListRows(lClub);
            Assert.Equal(new[] { ("Birthday wishes", 203), ("Welcome", 100) },
                lRows.Where(r => r.AutomationId == lBirthday || r.AutomationId == lWelcome).Select(r => (r.Name, (int)r.TriggerType)).OrderBy(r => r.Item1));
            // Each listed journey is opened (as FindReactivationAutomation does) with its priority, journey group and editor.
            var lOpened = lRows.Select(r => lFactory.Get(lClub, r.AutomationId)).ToDictionary(d => d.AutomationId);
            Assert.Equal((2, 2, 7), (lOpened[lBirthday].Priority, lOpened[lBirthday].JourneyGroup, lOpened[lBirthday].EditedBy));
            Assert.Equal((0, 1), (lOpened[lWelcome].Priority, lOpened[lWelcome].JourneyGroup));
        }

        [Fact]
        public void DefaultBadges_AreReadBackWithTheirRuleTypes()
        {
            var lService = new Drabezo.TorveNo.BusinessLayer.Engagement.EngagementService(mUser);
            lService.EnsureDefaultBadges("Tests");

            // The defaults (owner 0) as club 42 sees them; badges saved by other jobs get a custom_ code.
            var lRules = lService.GetBadges(42, true).Where(b => b.OwnerId == 0 && !b.Code.StartsWith("custom_")).ToDictionary(b => b.Code, b => b.RuleType);
            Assert.Equal(14, lRules.Count);
            Assert.Equal(new[] { "VisitsTotal", "StreakLength", "FirstReservation", "ReferralsConverted", "MemberYears" },
                new[] { "visits_500", "streak_4", "first_class", "referral_1", "years_5" }.Select(c => lRules[c].ToString()));
        }

        [Fact]
        public void BuddyPassSettingsOfASubscription_AreSavedAndReadBack()
        {
            int lSubId = Insert("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type, owner_id) VALUES ('Buddy year', 1, '4', 300, 1, 21, 0, 0, '42')");
            var lService = new Drabezo.TorveNo.BusinessLayer.Engagement.BuddyPassService(mUser);
            lService.SaveSubSettings(new Drabezo.TorveNo.BusinessLayer.Engagement.SubBuddySettings
            {
                SubId = lSubId, Passes = 3, Period = Drabezo.TorveNo.BusinessLayer.Engagement.BuddyPassPeriod.Year, AccessLevel = 2, TogetherRequired = true
            }, "Tests");

            var lSettings = lService.GetSubSettings(lSubId);
            Assert.Equal(new object[] { 3, "Year", 2, true }, new object[] { lSettings.Passes, lSettings.Period.ToString(), lSettings.AccessLevel, lSettings.TogetherRequired });
        }

        [Fact]
        public void FormCreatedAndPublished_IsReadBackWithItsVersion()
        {
            var lStore = new Drabezo.TorveNo.BusinessLayer.Forms.FormStore(mUser);
            var lForm = lStore.Create(46, "Intake", "nl", "{\"questions\":[]}", "{}", 7);
            Assert.NotNull(lForm);

            var lVersion = lStore.Publish(46, lForm.FormId, 7);
            Assert.Equal(new object[] { 1, DateTime.Today, 7 }, new object[] { lVersion.VersionNo, lVersion.PublishedOn.Date, lVersion.PublishedBy });
            var lPublished = lStore.Get(46, lForm.FormId);
            Assert.Equal(new object[] { lVersion.VersionId, "Published" }, new object[] { lPublished.PublishedVersionId, lPublished.Status.ToString() });
        }

        [Fact]
        public void FormInviteSentAndReminded_IsListedWithItsCount()
        {
            int lFormId = Insert("INSERT INTO Forms.STFORM (owner_id, public_id, name, status, draft_revision) VALUES (46, 'inv46', 'Survey', 1, 1)");
            var lStore = new Drabezo.TorveNo.BusinessLayer.Forms.FormStore(mUser);
            lStore.RecordInvite("inv46", 1, 4601);
            var lSent = Assert.Single(lStore.Invites(46, lFormId));
            Assert.Equal(new object[] { 4601, DateTime.Today, 0 }, new object[] { lSent.PersonId, lSent.SentOn.Date, lSent.ReminderCount });

            lStore.MarkReminded(lSent.InviteId);
            Assert.Equal(1, Assert.Single(lStore.Invites(46, lFormId)).ReminderCount);
        }

        [Fact]
        public void ReferralAddedByStaffForALead_IsListed()
        {
            Member lReferrer = AddMember("Rob", "Referrer");
            int lSaleId = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id) VALUES ('Fien', 'Friend', 46)");
            var lService = new Drabezo.TorveNo.BusinessLayer.Engagement.ReferralService(mUser);

            // "Toevoegen via derden": the admin names the referrer of the lead.
            var lReferral = lService.AttachLead(lSaleId, null, Drabezo.TorveNo.BusinessLayer.Engagement.ReferralChannel.Staff, 46, null, lReferrer.Id);
            Assert.NotNull(lReferral);
            var lListed = Assert.Single(lService.List(46, aReferrerMemberId: lReferrer.Id));
            Assert.Equal(new object[] { lSaleId, "Lead", 0, 0, 0 },
                new object[] { lListed.SaleId, lListed.Status.ToString(), lListed.ReviewState, lListed.ReferrerPoints, lListed.ReferredPoints });
        }

        [Fact]
        public void PartnerClubCardScan_IsRefusedForAClosedPartner_AndNotForAnOpenOne()
        {
            const int lClub = 43;
            var lPartners = new CheckInPartnerFactory(mUser);
            lPartners.Add(new CheckInPartnerModel { OwnerId = lClub, PartnerClubNr = 4711, PartnerName = "Closed gym", AcceptTheirMembers = false }, "Desk");
            lPartners.Add(new CheckInPartnerModel { OwnerId = lClub, PartnerClubNr = 4712, PartnerName = "Open gym" }, "Desk");

            // CardScanRouter: a card of a partner club is checked against the partner before the outbound check-in.
            Assert.NotNull(new CheckInPartnerFactory(mUser).Refusal(lClub, 4711));
            Assert.Null(new CheckInPartnerFactory(mUser).Refusal(lClub, 4712));
        }

        [Fact]
        public void CalendarAccessSavedInTheCalendarWindow_IsReadBackInTheAccessHistory()
        {
            const int lClub = 45;
            int lSubId = Insert("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES ('Boxing month', 1, '3', 30, 1, 21, 0, 0)");
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, owner_id) VALUES ('Boxing', @o)", "@o", lClub);

            // CalendarGroupViewModel.Save: the calendar is limited to one subscription, booked up to a week ahead.
            new CalendarGroup(new ConnectedUser(mConnectionString, "Tests"), lGroup) { ChangedBy = "Desk" }
                .SetAccess(new[] { (lSubId, (int?)7, (int?)null, (int?)null, (int?)null, (int?)null) }, new (int, int?)[0]);

            BookingAccessLogEntry lLine = Assert.Single(new BookingAccess(mUser).History(BookingAccessItemType.Calendar, lGroup));
            Assert.Equal(new object[] { BookingAccessItemType.Calendar, lGroup, "Desk", true, null },
                new object[] { lLine.ItemType, lLine.ItemId, lLine.Employee, lLine.CanUndo, lLine.UndoOf });
            Assert.NotEqual(Guid.Empty, lLine.SaveId);
            Assert.Empty(lLine.Previous.Subs);
            Assert.Equal(7, Assert.Single(lLine.Current.Subs, s => s.SubId == lSubId).DaysUpfront);
        }

        [Fact]
        public void ExerciseHistory_ReadsTheDoneSetsOfAWorkout_WithTheirPerSideFlag()
        {
            const int lClub = 45;
            Member lMember = AddMember("Pieter", "Persides");
            var lExercise = new Exercise(mUser) { Description = "Lunge" };
            lExercise.Update();
            int lSession = Insert("INSERT INTO Fitness.STWORKOUTSESSION (member_id, owner_id, status, started_on, ended_on, scheme_description, day_description) VALUES (@m, @o, 'COMPLETED', @d, @d, 'Legs', 'Day 1')",
                "@m", lMember.Id, "@o", lClub, "@d", DateTime.Today.AddHours(9));
            void Set(int aSetNo) => Sql("INSERT INTO Fitness.STWORKOUTSESSIONSET (session_id, exercise_sequence_no, exercise_id, exercise_description, set_no, done, planned_type, actual_number, rep_unit, actual_weight, weight_unit) VALUES (@s, 1, @x, 'Lunge', @n, 1, 'N', 10, 'reps', 20, 'kg')",
                "@s", lSession, "@x", lExercise.Id, "@n", aSetNo);
            Set(1);
            Set(2);
            // WorkoutSessions.InsertSets: the first set was done per side.
            using (var lConnection = new SqlConnection(mConnectionString))
            {
                lConnection.Open();
                Drabezo.TorveNo.DataLayer.DLWorkoutPerSide.SaveSessionSets(lConnection, lSession, new[] { (1, 1) });
            }

            ExerciseHistorySession lWorkout = Assert.Single(ExerciseHistory.Get(mUser, lMember.Id, lExercise.Id));
            Assert.Equal(new object[] { lSession, "Legs", "Day 1" }, new object[] { lWorkout.SessionId, lWorkout.Workout, lWorkout.Day });
            Assert.Equal(new[] { (1, true, 10m, 20m), (2, false, 10m, 20m) }, lWorkout.Sets.Select(s => (s.SetNo, s.PerSide, s.Number.Value, s.Weight.Value)));
        }

        [Fact]
        public void ReservationCancelledWithoutRefund_ReadsBackItsVisitsReturned()
        {
            const int lClub = 44;
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, owner_id, substract_visit_immediate) VALUES ('Spinning', @o, 1)", "@o", lClub);
            DateTime lStart = DateTime.Today.AddDays(4).AddHours(19);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Spinning', 'Spinning', @g, @s, @e, 10, @o, 0, '')",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1), "@o", lClub);
            Member lMember = AddMember("Vera", "Visits");
            // A booking that took one visit when it was made.
            int lBooking = Insert("INSERT INTO Member.STMEMBERSET (member_id, name, quantity, cal_id, cal_group_id, visits_used, owner_id) VALUES (@m, 'Vera Visits', 1, @c, @g, 1, @o)",
                "@m", lMember.Id, "@c", lCalId, "@g", lGroup, "@o", lClub);

            // Cancelled without refund: the visit stays used, which the reservation keeps as 0 visits returned.
            var lUser = new ConnectedUser(mConnectionString, "Tests");
            new Reservation(lUser, lBooking).Cancel("Desk", ReservationCancelRefundType.NeverRefund, false, false);

            Assert.Equal(0, new CalendarItem(lUser, lCalId).Reservations.GetVisitsReturned()[lBooking]);
        }

        [Fact]
        public void BookingOfTwoPlaces_InARoomWithAFloorPlan_GetsTwoSpots()
        {
            const int lClub = 47;
            int lRoom = Insert("INSERT INTO Planner.STROOM (room_name, owner_id) VALUES ('Reformer studio', @o)", "@o", lClub);
            string lLayout = Drabezo.TorveNo.BusinessLayer.Spots.FloorPlanStore.Template("reformer8").ToJson();
            int lPlan = Insert("INSERT INTO Planner.STFLOORPLAN (owner_id, room_id, name, fill_order, draft_layout, draft_revision) VALUES (@o, @r, 'Reformers', 0, @l, 1)", "@o", lClub, "@r", lRoom, "@l", lLayout);
            int lVersion = Insert("INSERT INTO Planner.STFLOORPLANVERSION (floorplan_id, version_no, layout, spot_count, published_on, published_by) VALUES (@p, 1, @l, 8, GETDATE(), 'Coach')", "@p", lPlan, "@l", lLayout);
            Sql("UPDATE Planner.STFLOORPLAN SET current_version_id = @v WHERE floorplan_id = @p", "@v", lVersion, "@p", lPlan);
            Sql("INSERT INTO Planner.STSET (set_id, cost_1, vat, revenue_id, use_subscription) VALUES ('REFORM47', 12.5, 21, 1, 1)");
            // The class's spots are switched on (this also drops the cached plans, so the room's plan is found).
            new Drabezo.TorveNo.BusinessLayer.Spots.FloorPlanStore(mUser).SaveSettings(new Drabezo.TorveNo.BusinessLayer.Spots.ActivitySpotSettings { SetId = "REFORM47", Mode = Drabezo.TorveNo.BusinessLayer.Spots.SpotMode.Required }, "Desk");
            int lSubId = Insert("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES ('Reformer month', 1, '3', 30, 1, 21, 0, 0)");
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, days_upfront, owner_id) VALUES ('Reformer', 5, 7, @o)", "@o", lClub);
            Sql("INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) VALUES (@g, @s)", "@g", lGroup, "@s", lSubId);
            DateTime lStart = DateTime.Today.AddDays(1).AddHours(18);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Reformer', 'Reformer', @g, @s, @e, 8, @o, @r, 'REFORM47')",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1), "@o", lClub, "@r", lRoom);
            Member lMember = AddMember("Rena", "Reformer");
            var lAdd = lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null, -1, -1);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);

            // Club Check-In books two places; each gets its spot, and the booking's mails name them (Reservation.ReplaceSpotSuperlinks).
            ReturnModel lBooked = lMember.Reservations.Add(lCalId, 2, LogType.ClientDisplay, "Club Check-In");
            Assert.True(lBooked.ReturnCode == ReturnCodes.OK, lBooked.ReturnCode + " " + lBooked.Message);
            int lBookingId = Convert.ToInt32(Sql("SELECT MAX(set_sequence_no) FROM Member.STMEMBERSET WHERE member_id = @m AND cal_id = @c", "@m", lMember.Id, "@c", lCalId));
            Assert.Equal("2, 3", new Drabezo.TorveNo.BusinessLayer.Spots.SpotEngine(mUser).SpotNumberText(lBookingId));
        }

        [Fact]
        public void FillBoost_LoadsAnUpcomingClassOfAVisibleCalendar_AsBookable()
        {
            const int lClub = 47;
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, owner_id, visible_web) VALUES ('Boost yoga', @o, 1)", "@o", lClub);
            DateTime lStart = DateTime.Today.AddDays(2).AddHours(9);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Boost yoga', 'Boost yoga', @g, @s, @e, 12, @o, 0, '')",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1), "@o", lClub);

            var lClasses = new Drabezo.TorveNo.BusinessLayer.Automation.FillBoostEngine(mUser).LoadClasses(lClub, DateTime.Now, DateTime.Now.AddDays(3));
            var lClass = Assert.Single(lClasses, c => c.CalId == lCalId);
            Assert.Equal(new object[] { lGroup, "Boost yoga", 12, 0, true, false }, new object[] { lClass.CalGroupId, lClass.Activity, lClass.Capacity, lClass.Booked, lClass.Bookable, lClass.Cancelled });
        }

        [Fact]
        public void FloorPlanDraft_IsSavedAndPublished_AsTheRoomsCurrentPlan()
        {
            int lRoom = Insert("INSERT INTO Planner.STROOM (room_name, owner_id) VALUES ('Spin room', 47)");
            var lStore = new Drabezo.TorveNo.BusinessLayer.Spots.FloorPlanStore(new ConnectedUser(mConnectionString, "Tests"));
            int lPlanId = lStore.Create(lRoom, "Spin 30", "spin30", "Coach");
            var lDraft = lStore.Get(lPlanId);

            Assert.Equal(2, lStore.SaveDraft(lPlanId, lDraft.DraftLayout, "Spin 30", Drabezo.TorveNo.BusinessLayer.Spots.SpotFillOrder.Spread, lDraft.DraftRevision, "Coach"));
            var lPublished = lStore.Publish(lPlanId, false, "Coach", "nl");
            Assert.True(lPublished.Published);
            var lPlan = lStore.Get(lPlanId);
            Assert.Equal(new object[] { lPublished.VersionId, 1, 30, Drabezo.TorveNo.BusinessLayer.Spots.SpotFillOrder.Spread, false },
                new object[] { lPlan.CurrentVersionId, lPlan.CurrentVersionNo, lPlan.CurrentSpotCount, lPlan.FillOrder, lPlan.HasUnpublishedChanges });
            Assert.Equal(30, lStore.GetVersion(lPublished.VersionId).Parsed.BookableSpots.Count());
        }

        [Fact]
        public void CompletedWorkoutLogged_IsFoundAgainByItsKey_WithItsSetsAndTheirPerSideFlag()
        {
            const int lClub = 48;
            Member lMember = AddMember("Wout", "Workout");
            var lExercise = new Exercise(mUser) { Description = "Step-up" };
            lExercise.Update();
            WorkoutSessionSet Set(int aSetNo, bool aPerSide) => new WorkoutSessionSet { ExerciseSequenceNo = 1, ExerciseId = lExercise.Id,
                ExerciseDescription = "Step-up", SetNo = aSetNo, ActualNumber = 10, ActualWeight = 20, Done = true, PerSide = aPerSide };
            DateTime lStart = DateTime.Today.AddDays(-1).AddHours(9);

            var lSessions = new WorkoutSessions(mUser);
            LogSessionResult lLogged = lSessions.LogCompletedSession(lMember.Id, lClub, null, "Legs", 2, "Day 2", lStart, lStart.AddMinutes(40), 7, "",
                new[] { Set(1, true), Set(2, false) }.ToList(), "session-48");

            MemberRecord lRecord = Assert.Single(lLogged.NewRecords);
            Assert.Equal(("maxWeightKg", 20m, 10m, true, lLogged.Session.SessionId), (lRecord.Metric, lRecord.Value, lRecord.Reps.Value, lRecord.PerSide, lRecord.SessionId.Value));
            Assert.True(lRecord.RecordId > 0);
            WorkoutSession lFound = lSessions.FindByIdempotencyKey(lMember.Id, "session-48");
            Assert.Equal(new object[] { lLogged.Session.SessionId, 2, "Day 2", 2 }, new object[] { lFound.SessionId, lFound.ProgramSequenceNo, lFound.DayDescription, lFound.SetsDone });
            ExerciseHistorySession lRead = Assert.Single(ExerciseHistory.Get(mUser, lMember.Id, lExercise.Id));
            Assert.Equal(lFound.SessionId, lRead.SessionId);
            Assert.Equal(new[] { (1, true), (2, false) }, lRead.Sets.Select(s => (s.SetNo, s.PerSide)));
            // The member's history holds the completed session since its day, and none since the day after.
            Assert.Equal(lFound.SessionId, Assert.Single(lSessions.GetHistory(lMember.Id, lStart.Date)).SessionId);
            Assert.Empty(lSessions.GetHistory(lMember.Id, lStart.Date.AddDays(1)));
        }

        [Fact]
        public void PerSideFlagsOfAnExercise_AreSavedAndReadBack_InAWorkoutAndInAMembersCopy()
        {
            var lExercise = new Exercise(mUser) { Description = "Single-leg press" };
            lExercise.Update();
            var lScheme = new Scheme(mUser) { Description = "One side", OwnerId = 48 };
            lScheme.Update();
            var lTemplate = new SchemeExercises(mUser, lScheme.Id);
            lTemplate.AddExercise(lExercise.Id, 1, aSets: new int?[] { 3, 3 }.ToList(), aPerSideList: new[] { false, true }.ToList());
            lTemplate.Update();
            int lMemberScheme = new MemberSchemes(mUser, AddMember("Sid", "Sides").Id).AddScheme(lScheme.Id, "tests");
            var lCopy = new MemberSchemeExercises(mUser, lMemberScheme);
            lCopy.Single().set_PerSide(1, true);
            lCopy.Update();

            Assert.Equal(new[] { false, true, false, false, false, false, false, false }, new SchemeExercises(mUser, lScheme.Id).GetList.Single().PerSideList);
            Assert.Equal(new[] { true, true, false, false, false, false, false, false }, new MemberSchemeExercises(mUser, lMemberScheme).Single().PerSideList);
        }

        [Fact]
        public void ClassLanguagesOfACoach_AreSavedAndReadBackInTheirOrder()
        {
            int lCoach = Insert("INSERT INTO Employee.STEMP (name, firstname, home_owner_id) VALUES ('Lang', 'Lena', @o)", "@o", 48);
            new Drabezo.TorveNo.BusinessLayer.ClassLanguages.ClassLanguageStore(mUser).SaveEmployeeLanguages(lCoach, new[] { "fr", "en" });

            Assert.Equal(new[] { "FR", "EN" }, new Drabezo.TorveNo.BusinessLayer.ClassLanguages.ClassLanguageStore(mUser).EmployeeLanguages(lCoach));
        }

        [Fact]
        public void AutomationTestPicker_ListsTheMembersBookedClass()
        {
            const int lClub = 37;
            int lGroup = Insert("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, owner_id) VALUES ('Spinning', @o)", "@o", lClub);
            DateTime lStart = DateTime.Today.AddDays(2).AddHours(19);
            int lCalId = Insert("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Spinning', 'Spinning', @g, @s, @e, 4, @o, 0, '')",
                "@g", lGroup, "@s", lStart, "@e", lStart.AddHours(1), "@o", lClub);
            Member lMember = AddMember("Pia", "Picker");
            new CalendarItem(mUser, lCalId).Reservations.Add(lMember.Id, "Pia Picker", 1, LogType.Manual, false, 0m, "Desk", "", "");

            // The journey editor's test picker lists the member's sessions for a booking trigger.
            var (lName, lTargets) = Drabezo.TorveNo.BusinessLayer.Automation.AutomationTestTools.GetTargets(mUser,
                Drabezo.TorveNo.BusinessLayer.Automation.AutomationTriggerType.ReservationMade, lMember.Id, 0);

            Assert.Equal("Pia Picker", lName);
            Assert.Equal(Convert.ToInt32(Sql("SELECT set_sequence_no FROM Member.STMEMBERSET WHERE member_id = @m AND cal_id = @c", "@m", lMember.Id, "@c", lCalId)),
                Assert.Single(lTargets).Id);
        }

        [Fact]
        public void MollieImport_OfAReportListingAPaymentTwice_CountsItsMarginOnce()
        {
            // A report that lists one payment on two rows, read as the monthly closing reads it.
            string lFile = Path.GetTempFileName();
            string lPayment = "payment,tr_m31a,2024-06-03T10:00:00+02:00,2024-06-03T09:59:00+02:00,Abonnement juni,creditcard,org_m31,Gym 31,EUR,50.00,0.29,1.50,resell_pricing\r\n";
            File.WriteAllText(lFile,
                "transaction_type,id,paid_at,created_at,description,method,client_id,client_name,currency,amount,transaction_fee_amount,application_fee_amount,application_fee_source\r\n" + lPayment + lPayment);
            object[] lArguments = { lFile, null };
            var lTable = (System.Data.DataTable)Type.GetType("TorveNo.MonthlyClosingFileReaders, TorveNo", true)
                .GetMethod("ReadMollieCsv").Invoke(null, lArguments);
            File.Delete(lFile);

            var lService = new Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing.MollieTransactionService(mUser);
            Assert.Equal(1, lService.Import(lTable).SkippedCount);
            var lClient = Assert.Single(lService.GetTopClients(new DateTime(2024, 6, 1), new DateTime(2024, 6, 30), 20), c => c.ClientId == "org_m31");
            Assert.Equal(1.21m, lClient.NetRevenue);
        }

        [Fact]
        public void FingerPrintEnrolledAtAnotherDesk_IsKeptForMatching_WhenThisDeskEnrolsOne()
        {
            // FingerPrintReader.Connect at this desk, then another desk enrols a member's print.
            var lPrints = new FingerPrintManager(mUser, mUser.CurrentClub?.Id ?? 0);
            Member lOther = AddMember("Otto", "Elsewhere");
            new FingerPrintManager(mUser, mUser.CurrentClub?.Id ?? 0).AddMemberPrint(lOther, new byte[] { 7, 7, 7 });

            lPrints.AddMemberPrint(AddMember("Hilde", "Here"), new byte[] { 8, 8, 8 });

            Assert.Contains(lPrints.mFingerPrints, r => r.member_id == lOther.Id);
        }

        [Fact]
        public void NewMultiActivities_SavedByTwoUsersAtOnce_EachGetTheirOwnId()
        {
            // Two users, each in their own session, save new arrangements at the same time.
            var lSaved = new System.Collections.Concurrent.ConcurrentBag<(MultiActivity Activity, string Description)>();
            System.Threading.Tasks.Task[] lUsers = Enumerable.Range(0, 2).Select(u => System.Threading.Tasks.Task.Run(() =>
            {
                var lUser = new ConnectedUser(mConnectionString, "Tests");
                for (int i = 0; i < 25; i++)
                {
                    var lActivity = new MultiActivity(lUser) { Description = "Camp " + u + "." + i };
                    lActivity.Update("tests");
                    lSaved.Add((lActivity, "Camp " + u + "." + i));
                }
            })).ToArray();
            System.Threading.Tasks.Task.WaitAll(lUsers);

            foreach (var lSave in lSaved)
                Assert.Equal(lSave.Description, Sql("SELECT description FROM Planner.STMULTISET WHERE multi_set_id = @i", "@i", lSave.Activity.Id));
        }

        [Fact]
        public void CheckBeforeMemberPay_RunForEachPayment_GivesItsConnectionBack()
        {
            // The club's own check before a payment is a procedure named in pre_function_memberpay; this one notes
            // the session it runs in.
            Sql("CREATE TABLE dbo.PAYCHECKSESSIONS (spid int)");
            Sql("CREATE PROCEDURE dbo.pay_check @member_id int, @sub_id int, @pay_sequence int, @return int OUTPUT, @message varchar(2048) OUTPUT AS INSERT INTO dbo.PAYCHECKSESSIONS (spid) VALUES (@@SPID)");
            Sql("INSERT INTO General.STPARAMETER (name, value, owner_id) VALUES ('pre_function_memberpay', 'dbo.pay_check', 0)");
            int lSubId = Insert("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat) VALUES ('Check month', 1, '3', 30, 1, 21)");
            Member lMember = AddMember("Paul", "Checked");
            var lAdd = lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null);
            var lLine = new MemberSubscription(new ConnectedUser(mConnectionString, "Tests"), lAdd.IdCreated);

            for (int i = 0; i < 3; i++)
                Assert.True(lLine.CheckBeforeMemberPayUpdate(lSubId).Item1);
            Sql("DELETE FROM General.STPARAMETER WHERE name = 'pre_function_memberpay'");

            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(DISTINCT spid) FROM dbo.PAYCHECKSESSIONS")));
        }

        [Fact]
        public void CopiedMemberWorkout_KeepsItsWeeksAndProgression()
        {
            int lSource = Insert("INSERT INTO Fitness.STMEMBERSCHEME (member_id, valid_from, description, note, level, duration_minutes, group_id, template_id, weeks, progression, created_by) VALUES (0, @f, 'Legs', '', 1, 60, 0, 2, 8, 'linear', 'tests')",
                "@f", DateTime.Today);

            MemberScheme lCopy = new MemberScheme(new ConnectedUser(mConnectionString, "Tests"), lSource).CopyWorkout("Legs (copy)", "tests");
            Assert.Equal(8, lCopy.Weeks);
            Assert.Equal("linear", lCopy.Progression);
        }

        [Fact]
        public void MemberWorkouts_CopiedByTwoCoachesAtOnce_EachCopyGetsItsOwnId()
        {
            int lSource = Insert("INSERT INTO Fitness.STMEMBERSCHEME (member_id, valid_from, description, note, level, duration_minutes, group_id, template_id, created_by) VALUES (0, @f, 'Strength', '', 1, 60, 0, 1, 'tests')",
                "@f", DateTime.Today);
            // Two coaches, each in their own session, copy a member's workout at the same time.
            var lCopies = new System.Collections.Concurrent.ConcurrentBag<(MemberScheme Copy, string Description)>();
            System.Threading.Tasks.Task[] lCoaches = Enumerable.Range(0, 2).Select(c => System.Threading.Tasks.Task.Run(() =>
            {
                var lScheme = new MemberScheme(new ConnectedUser(mConnectionString, "Tests"), lSource);
                for (int i = 0; i < 25; i++)
                    lCopies.Add((lScheme.CopyWorkout("Strength " + c + "." + i, "tests"), "Strength " + c + "." + i));
            })).ToArray();
            System.Threading.Tasks.Task.WaitAll(lCoaches);

            foreach (var lCopy in lCopies)
                Assert.Equal(lCopy.Description, Sql("SELECT description FROM Fitness.STMEMBERSCHEME WHERE memberscheme_id = @i", "@i", lCopy.Copy.Id));
        }
    }
}
