using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// 004's member jobs that write or read through 006's member adapters: check-in log, access groups,
    /// the waiting list and class bookings; and 004's saves of new exercises, jobs, coupons, help items and
    /// copied clubs, its outstanding balance and its processing of stored Ponto batches.
    /// </summary>
    [Collection("Database")]
    public class MemberDataTests
    {
        private readonly ConnectedUser mUser;

        public MemberDataTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private object Sql(string aSql, params object[] aNamesAndValues)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                for (int i = 0; i < aNamesAndValues.Length; i += 2)
                    lCommand.Parameters.AddWithValue((string)aNamesAndValues[i], aNamesAndValues[i + 1]);
                return lCommand.ExecuteScalar();
            }
        }

        private Member AddMember(string aFirstName, string aName)
        {
            int? lId = null;
            mUser.MemberFactory.AddMember(ref lId, "", aFirstName, aName, "Street 1", "9000", "Gent", new DateTime(1990, 5, 1),
                "", "0470000000", aFirstName.ToLower() + "." + aName.ToLower() + "@example.org", "", "nl", GenderType.Male, "tests", 1);
            return new Member(mUser, lId.Value, false);
        }

        /// <summary>Members with a card of 5 visits and a class group open to it; returns the group id.</summary>
        private int BookableGroup(params Member[] aMembers)
        {
            int lSubId = (int)Sql("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES ('Card of 5', 1, '3', 30, 2, 21, 5, 0); SELECT CAST(SCOPE_IDENTITY() AS int)");
            foreach (Member lMember in aMembers)
            {
                var lAdd = lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null, 5, 5);
                Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);
            }
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, days_upfront, owner_id) VALUES ('Spinning', 5, 7, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            Sql("INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) VALUES (@g, @s)", "@g", lGroupId, "@s", lSubId);
            return lGroupId;
        }

        private int AddClass(int aGroupId, DateTime aStart, int aPlaces, int aRoomId)
        {
            return (int)Sql("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Spinning', 'Spinning', @g, @s, @e, @m, 1, @r, ''); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@g", aGroupId, "@s", aStart, "@e", aStart.AddHours(1), "@m", aPlaces, "@r", aRoomId);
        }

        [Fact]
        public void DeskCheckIn_IsLogged_WithItsMessagePointAndSubscription()
        {
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            Member lMember = AddMember("Lotte", "Logged");
            mUser.Clubs.FindByClubId(1).InsertCheckIn(lMember.Id, "Welcome", CheckInResultType.Success, "Desk", null, "Fitness month");

            MemberCheckIn lVisit = new MemberCheckIns(mUser, DateTime.Today, DateTime.Today.AddDays(1), 1, lMember.Id).Single();
            Assert.Equal("Welcome", lVisit.CheckInMessage);
            Assert.Equal("Desk", lVisit.PointName);
            Assert.Equal(DateTime.Today, lVisit.CheckInTime.Date);
        }

        [Fact]
        public void Visits_AreReadForTheirPeriod_AndTheDeskRemovesOnlyTheOneVisit()
        {
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            Member lMember = AddMember("Vera", "Visits");
            Sql("INSERT INTO Member.STMEMBERLOG (member_id, owner_id, visit_date, fullname) VALUES (@m, 1, @v, 'Vera Visits')", "@m", lMember.Id, "@v", DateTime.Today.AddDays(-10));
            mUser.Clubs.FindByClubId(1).InsertCheckIn(lMember.Id, "Welcome", CheckInResultType.Success, "Desk", null, "Fitness month");

            // MemberVisitsWindow and the desk's today list keep to their period.
            Assert.Single(new MemberCheckIns(mUser, DateTime.Today, DateTime.Today, 1, lMember.Id));
            var lDesk = new CheckInDesk(mUser);
            Assert.Single(lDesk.GetToday(1), c => c.MemberId == lMember.Id);

            // An entry without its id is matched on member and check-in time: that visit goes, the member's others stay.
            var lTable = new Drabezo.TorveNo.DataLayer.DLMember.STMEMBERLOGDataTable();
            lTable.Constraints.Clear();
            using (var lAdapter = new Drabezo.TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERLOGTableAdapter(mUser.ConnectionString))
                lAdapter.FillToday(lTable, 1, DateTime.Today);
            var lRow = lTable.Single(r => r.member_id == lMember.Id);
            lRow.sequence_no = 0;
            lDesk.Delete(new MemberCheckIn(mUser, lRow));
            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Member.STMEMBERLOG WHERE member_id = @m", "@m", lMember.Id)));
        }

        [Fact]
        public void AccessGroups_AreReset_WithTheirNamesAndRights()
        {
            new AccessGroups(mUser).ResetAccessGroups();

            AccessGroup lAdmin = new AccessGroups(mUser).Single(g => g.Description == "Administrator");
            Assert.StartsWith("0111111111", lAdmin.AccessLevel);
        }

        [Fact]
        public void WaitingListPlace_TakesANewGroupSize()
        {
            Member lFirst = AddMember("Wim", "Booked");
            Member lSecond = AddMember("Wout", "Waiting");
            int lCalId = AddClass(BookableGroup(lFirst, lSecond), DateTime.Today.AddDays(2).AddHours(18), 1, 0);
            Assert.Equal(ReturnCodes.OK, lFirst.Reservations.Add(lCalId, 1, LogType.ClientDisplay, "tests", false).ReturnCode);
            Assert.Equal(ReturnCodes.OK, lSecond.Reservations.AddWaitingList(lCalId, LogType.ClientDisplay).ReturnCode);
            int lWaitId = Convert.ToInt32(Sql("SELECT MAX(set_sequence_no) FROM Member.STMEMBERSETWAIT WHERE member_id = @m", "@m", lSecond.Id));

            new WaitingListItem(mUser, lWaitId).Quantity = 2;

            Assert.Equal(2, new WaitingListItem(mUser, lWaitId).Quantity);
        }

        [Fact]
        public void Booking_AtTheSameTimeAsAnother_IsRefusedWhenTheClubForbidsIt()
        {
            Member lMember = AddMember("Tine", "Twice");
            int lGroupId = BookableGroup(lMember);
            DateTime lStart = DateTime.Today.AddDays(3).AddHours(10);
            int lFirst = AddClass(lGroupId, lStart, 5, 0);
            int lOverlap = AddClass(lGroupId, lStart.AddMinutes(30), 5, 0);
            mUser.Parameters.Update("0", "booking_same_time");
            try
            {
                Assert.Equal(ReturnCodes.OK, lMember.Reservations.Add(lFirst, 1, LogType.ClientDisplay, "tests", false).ReturnCode);
                Assert.Equal(ReturnCodes.AlreadyBookingAtSametime, lMember.Reservations.Add(lOverlap, 1, LogType.ClientDisplay, "tests", false).ReturnCode);
            }
            finally { mUser.Parameters.Update("1", "booking_same_time"); }
        }

        [Fact]
        public void RoomOccupation_CountsThePlacesBookedInTheRoom()
        {
            Member lMember = AddMember("Rob", "Room");
            int lRoomId = (int)Sql("INSERT INTO Planner.STROOM (room_name, owner_id, max_capacity) VALUES ('Studio', 1, 20); SELECT CAST(SCOPE_IDENTITY() AS int)");
            int lCalId = AddClass(BookableGroup(lMember), DateTime.Today.AddDays(4).AddHours(9), 5, lRoomId);
            Assert.Equal(ReturnCodes.OK, lMember.Reservations.Add(lCalId, 2, LogType.ClientDisplay, "tests", false).ReturnCode);

            Assert.Equal(2, new CalendarItem(mUser, lCalId, 0).CountCurrentReservationsRoomId);
        }

        [Fact]
        public void Attachment_WhoseDescriptionIsChanged_KeepsItsStoredContent()
        {
            Member lMember = AddMember("Anna", "Attached");
            byte[] lContent = System.Text.Encoding.UTF8.GetBytes("Medical certificate, valid until June.");
            new MemberAttachments(mUser, lMember.Id).AddAttachment(lContent, "certificate.txt", "tests");
            int lId = Convert.ToInt32(Sql("SELECT MAX(attachment_sequence_id) FROM Member.STMEMBERATTACHMENT WHERE member_id = @m", "@m", lMember.Id));

            // The description is changed and saved without the content being read first.
            MemberAttachment lAttachment = new MemberAttachment(mUser, lId);
            lAttachment.Description = "Certificate 2025";
            lAttachment.Update();

            Assert.Equal(lContent, (byte[])Sql("SELECT attachment FROM Member.STMEMBERATTACHMENT WHERE attachment_sequence_id = @a", "@a", lId));
        }

        [Fact]
        public void Member_WhoseBookingBlockIsLifted_IsSavedWithItsChanges()
        {
            Member lMember = AddMember("Bert", "Blocked");
            lMember.ReservationsBlockedEndDate = DateTime.Today.AddDays(7);
            // The reservations window saves the block unchecked; the member file is saved after it.
            lMember.ReservationsBlockedEndDate = null;
            lMember.City = "Brugge";
            lMember.Update("tests");

            Assert.Equal("Brugge", Sql("SELECT city FROM Member.STMEMBER WHERE member_id = @m", "@m", lMember.Id));
            Assert.Equal(DBNull.Value, Sql("SELECT block_reservations_end FROM Member.STMEMBER WHERE member_id = @m", "@m", lMember.Id));
        }

        [Fact]
        public void ReservationTicket_OfAnEndedUnpaidClass_IsRefusedAsEnded()
        {
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            int lDisplayId = (int)Sql("INSERT INTO General.STCLIENTDISPLAY (display_name, check_in_member, show_status) VALUES ('Entrance', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            Member lMember = AddMember("Eva", "Ended");
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, owner_id) VALUES ('Spinning', 1, @o); SELECT CAST(SCOPE_IDENTITY() AS int)", "@o", mUser.CurrentClub.Id);
            int lCalId = (int)Sql("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Spinning', 'Spinning', @g, @s, @e, 10, @o, 0, ''); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@g", lGroupId, "@s", DateTime.Now.AddMinutes(-90), "@e", DateTime.Now.AddMinutes(-30), "@o", mUser.CurrentClub.Id);
            // A booking of 15 that is not paid yet.
            int lSetId = (int)Sql("INSERT INTO Member.STMEMBERSET (member_id, quantity, cal_id, cal_group_id, amount, amount_charged) VALUES (@m, 1, @c, @g, 15, 0); SELECT CAST(SCOPE_IDENTITY() AS int)", "@m", lMember.Id, "@c", lCalId, "@g", lGroupId);
            string lTicket = new Reservation(mUser, lSetId).GetQrText(1);

            // 005 ScannerDispatch -> MainWindow.ScanCheckInCode: the ticket is scanned after the class.
            CheckInProcessResult lOutcome = new CheckInProcessor(mUser).ProcessCheckin(mUser.CurrentClub, lTicket, lDisplayId, mUser.CurrentClub.Id, 0, 0, -1, "tests").Result;

            Assert.True(lOutcome.IsSuccess, lOutcome.Error);
            Assert.Equal(CheckInResultType.ReservationEnded, lOutcome.Result.CheckInResultId);
        }

        [Fact]
        public void Booking_RefusedForAnOpenRemainder_KeepsTheVisitsOfTheCard()
        {
            Member lMember = AddMember("Rita", "Remainder");
            // A card of 5 bookings, not paid yet by a payment method that checks remainders, and a
            // class group that takes a visit at booking.
            int lPayId = (int)Sql("INSERT INTO General.STPAY (description, check_remainder) VALUES ('Transfer', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            mUser.PayMethods.Refresh();
            int lSubId = (int)Sql("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES ('Card of 5 bookings', 1, '3', 30, 2, 21, 5, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            var lAdd = lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", lPayId, "tests", false, null, 5, 5);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, days_upfront, owner_id, substract_visit) VALUES ('Yoga', 5, 7, 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            Sql("INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) VALUES (@g, @s)", "@g", lGroupId, "@s", lSubId);
            int lCalId = AddClass(lGroupId, DateTime.Today.AddDays(2).AddHours(19), 5, 0);
            mUser.Parameters.Update("3", "sub_active_mand_reservation");
            try
            {
                // 014 Main.Reservations: a confirmed booking at the check-in screen.
                ReturnModel lBooked = new Member(mUser, lMember.Id, false).Reservations.Add(lCalId, 1, LogType.ClientDisplay, "Club Check-In", true);
                Assert.Equal(ReturnCodes.OpenRemainderCannotMakeReservation, lBooked.ReturnCode);
            }
            finally { Sql("DELETE FROM General.STPARAMETER WHERE name = 'sub_active_mand_reservation'"); }

            Assert.Equal(5, Convert.ToInt32(Sql("SELECT max_visits_left FROM Member.STMEMBERPAY WHERE member_id = @m", "@m", lMember.Id)));
        }

        [Fact]
        public void NewExercises_SavedByTwoCoachesAtOnce_EachGetTheirOwnId()
        {
            // Two coaches, each in their own session, save new exercises at the same time.
            var lSaved = new System.Collections.Concurrent.ConcurrentBag<Exercise>();
            System.Threading.Tasks.Task[] lCoaches = Enumerable.Range(0, 2).Select(c => System.Threading.Tasks.Task.Run(() =>
            {
                var lCoach = new ConnectedUser(mUser.ConnectionString, "Tests");
                for (int i = 0; i < 25; i++)
                {
                    var lExercise = new Exercise(lCoach) { Description = "Squat " + c + "." + i };
                    lExercise.Update();
                    lSaved.Add(lExercise);
                }
            })).ToArray();
            System.Threading.Tasks.Task.WaitAll(lCoaches);

            foreach (Exercise lExercise in lSaved)
                Assert.Equal(lExercise.Description, Sql("SELECT description FROM Fitness.STEXERCISE WHERE exercise_id = @e", "@e", lExercise.Id));
        }

        [Fact]
        public void NewJob_EditedAndSavedAgain_IsStoredOnceWithTheEdit()
        {
            var lJob = new Job(mUser) { Description = "Saved twice tests", JobContent = "dbo.sp_update_retention", Active = false, RunTimestamp = TimeSpan.Zero,
                Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true, Saturday = true, Sunday = true };
            lJob.Interval = null;
            lJob.Update("Club Maintenance");
            lJob.Active = true;
            lJob.Update("Club Maintenance");

            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM General.STJOB WHERE job_name = 'Saved twice tests'")));
            Assert.Equal(true, Sql("SELECT active FROM General.STJOB WHERE job_name = 'Saved twice tests'"));
        }

        [Fact]
        public void NewCoupons_SoldAtTwoTillsAtOnce_EachLinkTheirOwnBill()
        {
            // Two tills, each in their own session, sell unnumbered coupons on their bills at the same time.
            var lSold = new System.Collections.Concurrent.ConcurrentBag<(Coupon Coupon, int BillId)>();
            System.Threading.Tasks.Task[] lTills = Enumerable.Range(0, 2).Select(t => System.Threading.Tasks.Task.Run(() =>
            {
                var lTill = new ConnectedUser(mUser.ConnectionString, "Tests");
                for (int i = 0; i < 25; i++)
                {
                    int lBillId = 880000 + t * 100 + i;
                    lSold.Add((lTill.CouponFactory.Add(20m, "tests", "Gift " + lBillId, aOwnerId: 1, aBillId: lBillId), lBillId));
                }
            })).ToArray();
            System.Threading.Tasks.Task.WaitAll(lTills);

            Assert.Equal(lSold.Count, lSold.Select(s => s.Coupon.Id).Distinct().Count());
            foreach (var lSale in lSold)
                Assert.Equal(lSale.BillId, lSale.Coupon.BillId);
        }

        [Fact]
        public void NewHelpItem_SavedForAClientDisplay_IsStored()
        {
            int lDisplayId = (int)Sql("INSERT INTO General.STCLIENTDISPLAY (display_name, check_in_member, show_status) VALUES ('Lobby', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            var lItem = new ClientDisplayHelpItem(mUser) { DisplayId = lDisplayId, Title = "Lockers", Description = "Where the lockers are", LongDescription = "" };
            lItem.Update();

            Assert.Equal("Lockers", Sql("SELECT title FROM General.STCLIENTDISPLAYHELPITEM WHERE display_id = @d", "@d", lDisplayId));
        }

        [Fact]
        public void OutstandingBalance_OfASubscriptionWhoseLatestInstallmentIsPaid_IsNotListed()
        {
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            Member lMember = AddMember("Piet", "Paid");
            int lSubId = (int)Sql("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat) VALUES ('Month', 1, '3', 40, 1, 21); SELECT CAST(SCOPE_IDENTITY() AS int)");
            // The month's first installment still shows its remainder; the latest one for the same month is paid off.
            Sql("INSERT INTO Member.STMEMBERPAY (member_id, sub_id, owner_id, sub_type, sub_begin, sub_end, amount, remainder) VALUES (@m, @s, 1, 1, @b, @e, 40, 40); " +
                "INSERT INTO Member.STMEMBERPAY (member_id, sub_id, owner_id, sub_type, sub_begin, sub_end, amount, remainder) VALUES (@m, @s, 1, 1, @b, @e, 40, 0)",
                "@m", lMember.Id, "@s", lSubId, "@b", DateTime.Today.AddDays(-10), "@e", DateTime.Today.AddDays(20));

            System.Data.DataTable lDetail = mUser.Clubs.FindByClubId(1).GetOutstandingBalanceDetail();

            Assert.DoesNotContain(lDetail.Rows.Cast<System.Data.DataRow>(), r => Convert.ToInt32(r["MemberId"]) == lMember.Id);
        }

        [Fact]
        public void Club_CopiedBeforeSaving_KeepsTheUnsavedEditOfAnotherClub()
        {
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            int lAnnex = Convert.ToInt32(Sql("DECLARE @o int = (SELECT MAX(owner) + 1 FROM General.STDBPROFILE); INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (@o, 'Annex', 1); SELECT @o"));
            // DbProfilesWindow: the annex is renamed in the grid, club 1 is copied, then the clubs are saved.
            mUser.Clubs.FindByClubId(lAnnex).Description = "Annex North";
            Assert.True(mUser.Clubs.CopyClub(1, lAnnex + 1));
            mUser.Clubs.Update();

            Assert.Equal("Annex North", Sql("SELECT name FROM General.STDBPROFILE WHERE owner = @o", "@o", lAnnex));
        }

        [Fact]
        public void PontoAccount_ProcessingStoredBatches_LeavesTheBatchesOfTheClubsOtherAccount()
        {
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            var lAccounts = new Drabezo.TorveNo.BusinessLayer.Integrations.Ponto.PontoAccounts(mUser, "org-ponto-batches");
            lAccounts.Add("Current account", "org-ponto-batches", "acc-current", "BE71096123456769", "", (int)FinancialInterfaceMode.NoImportAutomaticProcessing, 1, new DateTime(2032, 1, 1));
            lAccounts.Add("Savings account", "org-ponto-batches", "acc-savings", "BE68539007547034", "", (int)FinancialInterfaceMode.Manual, 1, new DateTime(2032, 1, 1));
            // Each account's last import, stored and not processed yet.
            BankBatch lCurrent = mUser.BankBatchFactory.Add("Current account", "BE71096123456769", "", "", "PONTO", BankBatch.BankBatchType.PONTO_IN, 1);
            BankBatch lSavings = mUser.BankBatchFactory.Add("Savings account", "BE68539007547034", "", "", "PONTO", BankBatch.BankBatchType.PONTO_IN, 1);
            lCurrent.UpdateFileContent("[]");
            lSavings.UpdateFileContent("[]");

            new Drabezo.TorveNo.BusinessLayer.Interfaces.PontoInterface(mUser).ImportTransactions(lAccounts.FindById("acc-current")).Wait();

            Assert.Equal("PAID", new BankBatch(mUser, lCurrent.Id).Status);
            Assert.Equal("CREATED", new BankBatch(mUser, lSavings.Id).Status);
        }

        [Fact]
        public void Merge_ThatFails_LeavesTheOtherMemberHisCard()
        {
            Member lKept = AddMember("Mona", "Twice");
            Member lOther = AddMember("Mona", "Twice");
            lOther.Barcode = "CARD-" + lOther.Id;
            lOther.Update("tests");
            // Both records hold the same extra card, so moving the other's cards to the kept member fails.
            Sql("INSERT INTO Member.STMEMBERBARCODE (member_id, barcode) VALUES (@k, @c); INSERT INTO Member.STMEMBERBARCODE (member_id, barcode) VALUES (@o, @c)",
                "@k", lKept.Id, "@o", lOther.Id, "@c", "EXTRA-" + lOther.Id);

            Assert.Equal(ReturnCodes.Error, lKept.Merge(lOther.Id, "tests").ReturnCode);
            Assert.Equal("CARD-" + lOther.Id, Sql("SELECT barcode FROM Member.STMEMBER WHERE member_id = @m", "@m", lOther.Id));
        }

        [Fact]
        public void Invite_OfAMemberWithoutClub_WhileNoClubIsActive_IsSent()
        {
            Member lMember = AddMember("Ivo", "Invited");
            // The member's club was removed.
            Sql("UPDATE Member.STMEMBER SET owner = 9999 WHERE member_id = @m", "@m", lMember.Id);
            int lMailId = (int)Sql("INSERT INTO General.STEMAIL (description, subject, message) VALUES ('Invite', 'Welcome', 'Join us online'); SELECT CAST(SCOPE_IDENTITY() AS int)");
            Sql("INSERT INTO General.STPARAMETER (name, owner_id, value) VALUES ('invite_pwd_mail_id', 0, @v)", "@v", lMailId.ToString());
            try
            {
                var lUser = new ConnectedUser(mUser.ConnectionString, "Tests");
                foreach (Club lClub in lUser.Clubs)
                    lClub.Active = false;

                new Member(lUser, lMember.Id, false).Invite();
            }
            finally { Sql("DELETE FROM General.STPARAMETER WHERE name = 'invite_pwd_mail_id'"); }

            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Planner.STOUTBOX WHERE member_id = @m", "@m", lMember.Id)));
        }

        [Fact]
        public void NewPaymentJob_EditedAndSavedAgain_IsStoredOnceWithTheEdit()
        {
            var lJob = new PayJob(mUser) { Description = "Pay job saved twice", OwnerId = 1, DayOfMonthRun = 1, MailRecipients = "", JobType = PayJobType.SddFileMail };
            lJob.Update();
            lJob.Active = false;
            lJob.Update();

            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM General.STPAYJOB WHERE job_name = 'Pay job saved twice'")));
            Assert.Equal(false, Sql("SELECT active FROM General.STPAYJOB WHERE job_name = 'Pay job saved twice'"));
        }

        [Fact]
        public void NewWebPage_EditedAndSavedAgain_IsStoredWithTheEdit_AndIsDeleted()
        {
            var lPage = new WebView(mUser) { Description = "Sign up" };
            lPage.Update();
            lPage.Description = "Sign up now";
            lPage.Update();
            Assert.Equal("Sign up now", Sql("SELECT page_name FROM General.STWEBPAGE WHERE page_id = @p", "@p", lPage.Id));

            lPage.Delete();
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM General.STWEBPAGE WHERE page_name LIKE 'Sign up%'")));
        }
    }
}
