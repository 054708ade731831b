using System;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The jobs of the check-in (014) and the kiosk (013) behind the logon, with the arguments their
    /// screens pass to 004: a check-in point of General.STCLIENTDISPLAY and the club of this workstation. 014's Main holds
    /// the WPF ClubLogon field and 013's screens are WPF: Mono loads neither, so a test makes the calls of their steps.
    /// </summary>
    [Collection("Database")]
    public class CheckInTests
    {
        private readonly ConnectedUser mUser;
        private readonly ClientDisplay mDisplay;

        public CheckInTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
            Sql("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            int lDisplayId = (int)Sql("INSERT INTO General.STCLIENTDISPLAY (display_name, check_in_member, show_status) VALUES ('Entrance', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            mDisplay = mUser.ClientDisplays.FindById(lDisplayId);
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

        /// <summary>A subscription type: sub_type 1 a period subscription, 2 a card of aVisits visits.</summary>
        private int AddSubscriptionType(string aDescription, int aSubType, int aVisits = 0)
        {
            return (int)Sql("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES (@d, 1, '3', 30, @t, 21, @v, 0); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@d", aDescription, "@t", aSubType, "@v", aVisits);
        }

        private void GiveSubscription(Member aMember, int aSubId, int aVisits = -1)
        {
            var lAdd = aMember.Subscriptions.AddSubscription(aSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null, aVisits, aVisits);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);
        }

        /// <summary>
        /// Main.CheckIn: the member of a scanned id (a short one is a member id, a longer one a card or barcode)
        /// is loaded and checked in at this display for the workstation's club.
        /// </summary>
        private CheckInResultType CheckInAtGate(string aId)
        {
            var lLoader = aId.Length <= 8 ? new MemberLoader(mUser, 0, Convert.ToInt32(aId)) : new MemberLoader(mUser, 0, 0, aId);
            var lMember = new Member(mUser, lLoader);
            if (lMember.OwnerId != mUser.CurrentClub.Id)
                lMember.CheckInOwnerId = mUser.CurrentClub.Id;
            return lMember.CheckIn(!mDisplay.CheckInMember, 0, mDisplay, mUser.CurrentClub);
        }

        private CheckInResultType CheckInAtGate(int aMemberId)
        {
            return CheckInAtGate(aMemberId.ToString());
        }

        [Fact]
        public void VisitsCard_DebitsAVisitPerCheckIn_AndRefusesWhenNoneLeft()
        {
            Member lMember = AddMember("Vera", "Visits");
            GiveSubscription(lMember, AddSubscriptionType("Card of 1", 2, 1), 1);
            Sql("UPDATE Member.STMEMBER SET barcode = @b WHERE member_id = @m", "@b", "CARD-000" + lMember.Id, "@m", lMember.Id);

            Assert.Equal(CheckInResultType.Success, CheckInAtGate("CARD-000" + lMember.Id));
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT max_visits_left FROM Member.STMEMBERPAY WHERE member_id = @m", "@m", lMember.Id)));

            Assert.Equal(CheckInResultType.NoTurnsLeft, CheckInAtGate(lMember.Id));
            Assert.Equal(2, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Member.STMEMBERLOG WHERE member_id = @m", "@m", lMember.Id)));
        }

        [Fact]
        public void BlockedMember_IsRefusedWithTheBlockMessage()
        {
            Member lMember = AddMember("Bob", "Blocked");
            GiveSubscription(lMember, AddSubscriptionType("Month", 1));
            lMember.UpdateBlocked(true, "Unpaid invoice", "tests");

            var lCheckIn = new Member(mUser, lMember.Id, false);
            Assert.Equal(CheckInResultType.Blocked, lCheckIn.CheckIn(!mDisplay.CheckInMember, 0, mDisplay, mUser.CurrentClub));
            Assert.Equal("Unpaid invoice", lCheckIn.CheckInMessage);
            Assert.False(lCheckIn.OpenGate);
        }

        [Fact]
        public void SuspendedMember_IsRefused()
        {
            Member lMember = AddMember("Sam", "Suspended");
            GiveSubscription(lMember, AddSubscriptionType("Month", 1));
            Sql("INSERT INTO Member.STMEMBERSUSPEND (member_id, suspend_from, suspend_to, created_by) VALUES (@m, @f, @t, 'tests')",
                "@m", lMember.Id, "@f", DateTime.Today.AddDays(-1), "@t", DateTime.Today.AddDays(7));

            Assert.Equal(CheckInResultType.Suspended, CheckInAtGate(lMember.Id));
        }

        [Fact]
        public void CheckIn_DuringABookedClass_CountsTheReservationPresent()
        {
            Member lMember = AddMember("Rita", "Reserved");
            GiveSubscription(lMember, AddSubscriptionType("Month", 1));
            int lCalId = (int)Sql("INSERT INTO Planner.STCALENDAR (cal_description, start_date, stop_date) VALUES ('Spinning', @s, @e); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@s", DateTime.Now.AddMinutes(-10), "@e", DateTime.Now.AddMinutes(50));
            int lSetId = (int)Sql("INSERT INTO Member.STMEMBERSET (member_id, quantity, cal_id) VALUES (@m, 1, @c); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@m", lMember.Id, "@c", lCalId, "@s", DateTime.Now.AddMinutes(-10), "@e", DateTime.Now.AddMinutes(50));

            Assert.Equal(CheckInResultType.Success, CheckInAtGate(lMember.Id));
            Assert.True(Convert.ToBoolean(Sql("SELECT present FROM Member.STMEMBERSET WHERE set_sequence_no = @s", "@s", lSetId)));
        }

        [Fact]
        public void Employee_ChecksInByBarcode_AndOut()
        {
            int lEmpId = (int)Sql("INSERT INTO Employee.STEMP (name, firstname, barcode, active, open_gate) VALUES ('Claes', 'Eva', 'EMP-4711', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");

            // Main.CheckIn: a scanned code that is an employee's barcode goes to CheckInEmployee.
            int? lFound = mUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode("EMP-4711");
            Assert.Equal(lEmpId, lFound);
            Employee lEmployee = mUser.Employees.FindById(lFound.Value);
            // MaskId_KeyDown: the barcode typed in the id field.
            Assert.Equal(lEmpId, mUser.Employees.FindByBarcode("EMP-4711").Id);
            var lResult = lEmployee.CheckIn(mDisplay.Description, mDisplay.Id, mUser.CurrentClub.Id);
            Assert.Equal(CheckInResultType.Success, lResult.CheckInResult);
            Assert.True(lResult.OpenGate);
            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Employee.STEMPLOYEELOG WHERE emp_id = @e AND check_out IS NULL AND checkin_point_name = 'Entrance'", "@e", lEmpId)));

            // btnEmpCheckOut_Click
            lEmployee.CheckOut();
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Employee.STEMPLOYEELOG WHERE emp_id = @e AND check_out IS NULL", "@e", lEmpId)));
        }
        [Fact]
        public void Member_ChecksOutAtTheGate_ClosingTodaysVisit()
        {
            Member lMember = AddMember("Otto", "Out");
            GiveSubscription(lMember, AddSubscriptionType("Month", 1));
            Assert.Equal(CheckInResultType.Success, CheckInAtGate(lMember.Id));

            // Main.CheckOut: the scanned id, a short one read as a member id.
            var lOut = new Member(mUser, lMember.Id.ToString(), IdType.Id);
            if (lOut.OwnerId != mUser.CurrentClub.Id)
                lOut.CheckInOwnerId = mUser.CurrentClub.Id;
            lOut.CheckOut();
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Member.STMEMBERLOG WHERE member_id = @m AND check_out IS NULL", "@m", lMember.Id)));
        }

        [Fact]
        public void Member_BooksAClassAtTheScreen_PrintsItsTicket_AndCancelsIt()
        {
            Member lMember = AddMember("Carla", "Class");
            int lSubId = AddSubscriptionType("Month", 1);
            GiveSubscription(lMember, lSubId);
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, days_upfront, visible_customer, owner_id) VALUES ('Group lessons', 1, 7, 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            Sql("INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) VALUES (@g, @s)", "@g", lGroupId, "@s", lSubId);
            DateTime lStart = DateTime.Today.AddDays(1).AddHours(18);
            int lCalId = (int)Sql("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Yoga', 'Yoga', @g, @s, @e, 10, 1, 0, ''); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@g", lGroupId, "@s", lStart, "@e", lStart.AddHours(1));

            // btnReservation_Click: a class of another day is booked unconfirmed.
            var lItem = new CalendarItem(mUser, lCalId, 0);
            lMember.FilterByCalendarItem(lItem);
            ReturnModel lBooked = lMember.Reservations.Add(lItem.Id, 1, LogType.ClientDisplay, "Club Check-In", false);
            Assert.True(lBooked.ReturnCode == ReturnCodes.OK, lBooked.ReturnCode + " " + lBooked.Message);
            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Member.STMEMBERSET WHERE member_id = @m AND cal_id = @c AND cancelled = 0", "@m", lMember.Id, "@c", lCalId)));

            // The member's bookings list: cancel with refund.
            Reservation lReservation = null;
            foreach (Reservation r in new Member(mUser, lMember.Id, false).Reservations)
                if (r.CalendarId == lCalId)
                    lReservation = r;
            Assert.NotNull(lReservation);
            Assert.Equal(1, lItem.CountMemberReservations(lMember));

            // Its ticket, once printed, is not printed again.
            lReservation.PrintTicket();
            Assert.True(Convert.ToBoolean(Sql("SELECT ticket_printed FROM Member.STMEMBERSET WHERE set_sequence_no = @s", "@s", lReservation.Id)));

            lReservation.Cancel("Club Check-In", ReservationCancelRefundType.AlwaysRefund, true, true, Drabezo.TorveNo.BusinessLayer.Automation.ReservationCancelledBy.Member);
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Member.STMEMBERSET WHERE member_id = @m AND cal_id = @c AND cancelled = 0", "@m", lMember.Id, "@c", lCalId)));
        }

        [Fact]
        public void Kiosk_BuysAVisitsCard_PaidAndUsableAtTheGate()
        {
            Member lMember = AddMember("Kim", "Kiosk");
            int lSubId = AddSubscriptionType("Ten visits", 2, 10);
            int lPayId = (int)Sql("INSERT INTO General.STPAY (description) VALUES ('Kiosk card'); SELECT CAST(SCOPE_IDENTITY() AS int)");
            mUser.PayMethods.Refresh();

            // PaymentSuccessScreen.CommitPurchase -> AddAndPay
            int lOwnerId = mUser.CurrentClub.Id;
            PayMethod lPayMethod = mUser.PayMethods.FindById(lPayId);
            Subscription lSub = mUser.Subscriptions.FindSubscriptionById(lSubId);
            DateTime lBegin = (lSub.FixedStartDate ?? DateTime.Now).Date;
            decimal lAmount = lSub.get_WebCostDisplayed(lMember.StatusId);
            int lVisits = lSub.HasMaximumVisits ? lSub.MaximumVisits.GetValueOrDefault() : 0;
            ReturnModel lAdded = lMember.Subscriptions.AddSubscription(lSub.Id, lOwnerId, lAmount, new MemberOptions(0m), 0m, lBegin,
                lSub.CalculateEndDate(lBegin, lOwnerId), string.Empty, "WEBSHOP WIZARD", lPayId, "WEBSHOP WIZARD", lSub.HasPayPeriod, lSub.CalculateAutoEndDate(lBegin), lVisits, lVisits);
            Assert.True(lAdded.ReturnCode == ReturnCodes.NoError && lAdded.IdCreated > 0, lAdded.Message);
            new MemberSubscription(mUser, lAdded.IdCreated).SetPaid(lPayMethod, lOwnerId, "WEBSHOP WIZARD", DateTime.Now, "");

            Assert.Equal(0m, new MemberSubscription(mUser, lAdded.IdCreated).Remainder);
            Assert.Equal(CheckInResultType.Success, CheckInAtGate(lMember.Id));
            Assert.Equal(9, Convert.ToInt32(Sql("SELECT max_visits_left FROM Member.STMEMBERPAY WHERE pay_sequence = @p", "@p", lAdded.IdCreated)));
        }
        [Fact]
        public void Kiosk_RegistersFromTheEidCard_AndKnowsTheCardNextTime()
        {
            // RegistrationScreen.CreateNewMember with the card's data.
            int? lNewId = null;
            Member lCreated = mUser.MemberFactory.AddMember(ref lNewId, "", "Eva", "Eidson", "Kerkstraat 1", "9000", "Gent", new DateTime(1985, 3, 2),
                "", "", "eva.eidson@example.org", "", "nl", GenderType.Female, "Kiosk", 1, null, null, null, null,
                "85.03.02-123.45", "", true, null, false)?.BusinessObjectCreated;
            Assert.NotNull(lCreated);

            // EidScreen.OnEidCardRead: the next read of the card finds the member, loaded with the check-in information the welcome shows.
            int? lFound = mUser.MemberFactory.GetMemberIdByNationalId("85030212345");
            Assert.Equal(lCreated.Id, lFound);
            var lSession = new Member(mUser, lFound.Value, true, 0);
            Assert.Equal("Eva", lSession.Firstname);
            Assert.Equal(CheckInResultType.NoSubScription, lSession.mCheckinResult);
        }
        [Fact]
        public void RoomDisplay_BooksTheNextActivityInTheRoom_AndChecksTheMemberIn()
        {
            Member lMember = AddMember("Paul", "Planner");
            int lSubId = AddSubscriptionType("Month", 1);
            GiveSubscription(lMember, lSubId);
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, days_upfront, owner_id) VALUES ('Cycling', 1, 7, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            Sql("INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) VALUES (@g, @s)", "@g", lGroupId, "@s", lSubId);
            int lRoomId = (int)Sql("INSERT INTO Planner.STROOM (room_name, owner_id) VALUES ('Cycling room', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            DateTime lStart = DateTime.Now.AddMinutes(10);
            Sql("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Earlier', 'Earlier', @g, @s, @e, 10, 1, @r, '')",
                "@g", lGroupId, "@s", DateTime.Now.AddHours(-2), "@e", DateTime.Now.AddHours(-1), "@r", lRoomId);
            int lCalId = (int)Sql("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Cycling', 'Cycling', @g, @s, @e, 10, 1, @r, ''); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@g", lGroupId, "@s", lStart, "@e", lStart.AddHours(1), "@r", lRoomId);
            int lDisplayId = (int)Sql("INSERT INTO General.STCLIENTDISPLAY (display_name, check_in_member, auto_planner_room_id) VALUES ('Cycling room', 1, @r); SELECT CAST(SCOPE_IDENTITY() AS int)", "@r", lRoomId);
            mUser.ClientDisplays.Refresh();
            ClientDisplay lDisplay = mUser.ClientDisplays.FindById(lDisplayId);

            // Main.CheckIn with a display bound to a room.
            var lMember2 = new Member(mUser, new MemberLoader(mUser, 0, lMember.Id));
            var lNext = new Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARDataTable();
            mUser.TableAdapters.CalendarTableAdapter.FillByRoomIdNextActivity(lNext, lDisplay.AutoPlannerRoomId, DateTime.Now);
            Assert.Equal(lCalId, lNext[0].cal_id);
            var lItem = new CalendarItem(mUser, lNext[0]);
            var lAccess = new Drabezo.TorveNo.DataLayer.DLPlanner().STCALENDAR;
            mUser.TableAdapters.CalendarTableAdapter.FillByCalGroupDateWithAccess(lAccess, lItem.CalendarGroup.Id, DateTime.Today, lMember2.MemberId);
            Assert.NotNull(lAccess.FindBycal_id(lItem.Id));

            ReturnModel lBooked = lMember2.Reservations.Add(lCalId, 1, LogType.ClientDisplay, "Auto-Checkin", false, null);
            Assert.True(lBooked.ReturnCode == ReturnCodes.OK, lBooked.ReturnCode + " " + lBooked.Message);
            Assert.Equal(CheckInResultType.Success, lMember2.CheckIn(!lDisplay.CheckInMember, 0, lDisplay, null, lItem));
            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Member.STMEMBERSET WHERE member_id = @m AND cal_id = @c AND cancelled = 0", "@m", lMember.Id, "@c", lCalId)));
        }
        [Fact]
        public void InactiveEmployee_IsRefusedAtTheGate_WithoutAClockEntry()
        {
            int lEmpId = (int)Sql("INSERT INTO Employee.STEMP (name, firstname, barcode, active, open_gate) VALUES ('Gone', 'Gert', 'EMP-0815', 0, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");

            // CheckInEmployee reads -1 as refused: no gate, no greeting.
            var lResult = mUser.Employees.FindById(lEmpId).CheckIn(mDisplay.Description, mDisplay.Id, mUser.CurrentClub.Id);
            Assert.Equal(-1, (int)lResult.CheckInResult);
            Assert.False(lResult.OpenGate);
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Employee.STEMPLOYEELOG WHERE emp_id = @e", "@e", lEmpId)));
        }
        [Fact]
        public void ClassGroupScreen_ListsTheGroupsComingClassesOfToday()
        {
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, owner_id) VALUES ('Pilates', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            int lOtherGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, owner_id) VALUES ('Boxing', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            const string cInsert = "INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id, cancelled) VALUES (@d, @d, @g, @s, @e, 10, 1, 0, '', @c); SELECT CAST(SCOPE_IDENTITY() AS int)";
            DateTime lLater = DateTime.Now.AddSeconds(30);
            int lComing = (int)Sql(cInsert, "@d", "Pilates", "@g", lGroupId, "@s", lLater, "@e", lLater.AddMinutes(30), "@c", false);
            Sql(cInsert, "@d", "Pilates cancelled", "@g", lGroupId, "@s", lLater, "@e", lLater.AddMinutes(30), "@c", true);
            Sql(cInsert, "@d", "Pilates tomorrow", "@g", lGroupId, "@s", DateTime.Today.AddDays(1).AddHours(10), "@e", DateTime.Today.AddDays(1).AddHours(11), "@c", false);
            Sql(cInsert, "@d", "Boxing", "@g", lOtherGroupId, "@s", lLater, "@e", lLater.AddMinutes(30), "@c", false);

            // CalendarGroupDetailScreen: today's classes of the group from now on, cancelled ones left out.
            var lItems = new CalendarItems(mUser, DateTime.Today, lGroupId, true, false).GetAvailableData();
            var lIds = new System.Collections.Generic.List<int>();
            foreach (Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARRow lRow in lItems.Rows)
                if (lRow.RowState != System.Data.DataRowState.Deleted)
                    lIds.Add(lRow.cal_id);
            Assert.Equal(new[] { lComing }, lIds);
        }
        [Fact]
        public void FullClass_OffersTheWaitingList_OnceAndLeavesIt()
        {
            int lSubId = AddSubscriptionType("Month", 1);
            int lCardId = AddSubscriptionType("Card of 5", 2, 5);
            Member lFirst = AddMember("Fien", "First");
            Member lSecond = AddMember("Sven", "Second");
            GiveSubscription(lFirst, lSubId);
            GiveSubscription(lSecond, lCardId, 5);
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, days_upfront, owner_id) VALUES ('Crossfit', 1, 7, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            Sql("INSERT INTO Planner.STCALENDARGROUPACCESS (cal_group_id, sub_id) VALUES (@g, @s), (@g, @c)", "@g", lGroupId, "@s", lSubId, "@c", lCardId);
            DateTime lStart = DateTime.Today.AddDays(2).AddHours(9);
            int lCalId = (int)Sql("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Crossfit', 'Crossfit', @g, @s, @e, 1, 1, 0, ''); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@g", lGroupId, "@s", lStart, "@e", lStart.AddHours(1));

            // btnReservation_Click: the one place goes to the first member; the second is offered the waiting list.
            ReturnModel lBooked = lFirst.Reservations.Add(lCalId, 1, LogType.ClientDisplay, "Club Check-In", false);
            Assert.True(lBooked.ReturnCode == ReturnCodes.OK, lBooked.ReturnCode + " " + lBooked.Message);
            Assert.Equal(0, new CalendarItem(mUser, lCalId, 0).MaxReservations - new CalendarItem(mUser, lCalId, 0).CountCurrentReservations);
            Assert.Equal(ReturnCodes.MaxPlacesReached, lSecond.Reservations.Add(lCalId, 1, LogType.ClientDisplay, "Club Check-In", false).ReturnCode);
            ReturnModel lWaiting = lSecond.Reservations.AddWaitingList(lCalId, LogType.ClientDisplay);
            Assert.True(lWaiting.ReturnCode == ReturnCodes.OK, lWaiting.ReturnCode + " " + lWaiting.Message);
            Assert.Equal(ReturnCodes.AllReadyAddedWaitingList, lSecond.Reservations.AddWaitingList(lCalId, LogType.ClientDisplay).ReturnCode);

            // btnCancel_Click on the waiting-list line.
            int lWaitId = Convert.ToInt32(Sql("SELECT MAX(set_sequence_no) FROM Member.STMEMBERSETWAIT WHERE member_id = @m AND cal_id = @c", "@m", lSecond.Id, "@c", lCalId));
            lSecond.Reservations.DeleteFromWaitList(lWaitId, ReservationDeleteSource.Desktop);
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Member.STMEMBERSETWAIT WHERE member_id = @m AND cal_id = @c", "@m", lSecond.Id, "@c", lCalId)));
        }

        [Fact]
        public void PartyCheck_CountsTheHostWhoEnteredToday_AsNeedingAPlace()
        {
            Sql("INSERT INTO General.STPARAMETER (name, value, owner_id) VALUES (@n, '1', 0)", "@n", CheckinAccessCheck.Parameter);
            Member lHost = AddMember("Hanna", "Host");
            Member lFriend = AddMember("Fred", "Friend");
            GiveSubscription(lHost, AddSubscriptionType("Month", 1));
            Assert.Equal(CheckInResultType.Success, CheckInAtGate(lHost.Id));

            // 005 CheckinFlow.Run: the desk checks the party (host and friend) against today's access places.
            CheckinAccessCheck lAccess = CheckinAccessCheck.For(mUser, lHost.Id, new[] { lFriend.Id });
            Sql("DELETE FROM General.STPARAMETER WHERE name = @n", "@n", CheckinAccessCheck.Parameter);
            Assert.Equal(new[] { lHost.Id }, lAccess.EnteredToday);
            Assert.Equal(2, lAccess.Shortfall(new[] { lFriend.Id }, new int[0]));
        }

        [Fact]
        public void ReservationTicket_ScannedTwiceAtTheDesk_IsAlreadyCheckedInTheSecondTime()
        {
            Member lMember = AddMember("Tina", "Ticket");
            int lGroupId = (int)Sql("INSERT INTO Planner.STCALENDARGROUP (cal_group_description, max_reservations, owner_id) VALUES ('Spinning', 1, @o); SELECT CAST(SCOPE_IDENTITY() AS int)", "@o", mUser.CurrentClub.Id);
            int lCalId = (int)Sql("INSERT INTO Planner.STCALENDAR (cal_description, description, cal_group_id, start_date, stop_date, max_items, owner_id, room_id, plan_set_id) VALUES ('Spinning', 'Spinning', @g, @s, @e, 10, @o, 0, ''); SELECT CAST(SCOPE_IDENTITY() AS int)",
                "@g", lGroupId, "@s", DateTime.Now.AddMinutes(-10), "@e", DateTime.Now.AddMinutes(50), "@o", mUser.CurrentClub.Id);
            int lSetId = (int)Sql("INSERT INTO Member.STMEMBERSET (member_id, quantity, cal_id, cal_group_id) VALUES (@m, 1, @c, @g); SELECT CAST(SCOPE_IDENTITY() AS int)", "@m", lMember.Id, "@c", lCalId, "@g", lGroupId);
            string lTicket = new Reservation(mUser, lSetId).GetQrText(1);

            // 005 ScannerDispatch -> MainWindow.ScanCheckInCode: the ticket's code, the desk's club and check-in point.
            Func<CheckInResultType> lScan = () =>
            {
                CheckInProcessResult lOutcome = new CheckInProcessor(mUser).ProcessCheckin(mUser.CurrentClub, lTicket, mDisplay.Id, mUser.CurrentClub.Id, 0, 0, -1, "tests").Result;
                Assert.True(lOutcome.IsSuccess, lOutcome.Error);
                return lOutcome.Result.CheckInResultId;
            };
            Assert.Equal(CheckInResultType.Success, lScan());
            Assert.Equal(CheckInResultType.AlreadyCheckedIn, lScan());
        }

        [Fact]
        public void AppButton_IsRefused_WhenTheClubsAccessCheckFunctionFails()
        {
            const int lClub = 37;
            // The club names an access check function that the database does not have.
            Sql("INSERT INTO General.STPARAMETER (name, value, owner_id) VALUES ('check_app_item_access', 'dbo.app_access_check', @o)", "@o", lClub);
            int lEmpId = (int)Sql("INSERT INTO Employee.STEMP (name, firstname, owner) VALUES ('Gate', 'Gert', @o); SELECT CAST(SCOPE_IDENTITY() AS int)", "@o", lClub);
            var lUser = new ConnectedUser(mUser.ConnectionString, "Tests");

            Assert.False(new App(lUser).CheckCustomAccess(null, new Employee(lUser, lEmpId)));
        }

        [Fact]
        public void CheckInPoint_WithTheClubsOwnFunction_LetsThatFunctionRefuseEntry()
        {
            // The club's own check-in function, stored with its placeholders as the check-in point's settings hold it.
            Sql("CREATE FUNCTION dbo.fn_sauna_closed(@member int, @owner int) RETURNS nvarchar(10) AS BEGIN RETURN '3' END");
            int lSaunaId = (int)Sql("INSERT INTO General.STCLIENTDISPLAY (display_name, check_in_member, show_status, checkin_function) VALUES ('Sauna', 1, 1, 'dbo.fn_sauna_closed({0},{1})'); SELECT CAST(SCOPE_IDENTITY() AS int)");
            mUser.ClientDisplays.Refresh();
            Member lMember = AddMember("Saskia", "Sauna");
            GiveSubscription(lMember, AddSubscriptionType("Month", 1));

            Assert.Equal(CheckInResultType.NoSubScription, new Member(mUser, lMember.Id, false).CheckIn(false, 0, mUser.ClientDisplays.FindById(lSaunaId), mUser.CurrentClub));
        }
    }
}
