using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The desktop's staff and planner jobs behind the logon: employee record, worked time, fixed rosters and
    /// calendars, through 004 on the SQL Server stand-in. 003's windows and view models hold WPF fields, which Mono can't
    /// load: a test of one of their steps makes its calls.
    /// </summary>
    [Collection("Database")]
    public class StaffPlannerTests
    {
        private readonly ConnectedUser mUser;

        public StaffPlannerTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private int Scalar(string aSql, params (string, object)[] aParameters)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
            {
                foreach (var (lName, lValue) in aParameters) lCommand.Parameters.AddWithValue(lName, lValue);
                return (int)lCommand.ExecuteScalar();
            }
        }

        /// <summary>An employee with every right, signed in at club 1, as after the employee login.</summary>
        private Employee SignedInManager()
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active, country) VALUES (1, 'Club', 1, 'BE'); UPDATE General.STDBPROFILE SET country = 'BE' WHERE owner = 1 AND country IS NULL", lConnection))
                lCommand.ExecuteNonQuery();
            int lAccess = Scalar("INSERT INTO Employee.STACCESS (access_level, description) VALUES (@l, 'Manager')", ("@l", new string('1', 200)));
            int lId = Scalar("INSERT INTO Employee.STEMP (name, firstname, barcode, active, access_id) VALUES ('Manager', 'Mia', @b, 1, @a)",
                ("@b", "MGR" + lAccess), ("@a", lAccess));
            mUser.Clubs = null;
            mUser.CurrentClub = mUser.Clubs?.FindByClubId(1) ?? new Club(mUser, 1);
            mUser.Employees = null;
            mUser.CurrentEmployee = mUser.Employees.FindById(lId);
            return mUser.CurrentEmployee;
        }

        [Fact]
        public void NewEmployee_IsSaved_AndItsWorkedTimeIsListedForItsDay()
        {
            Employee lManager = SignedInManager();
            // EmployeeViewModel.Save on a new record.
            var lResult = mUser.EmployeeFactory.AddEmployee(null, "", "Jan", "Smet", "Kerkstraat 1", "9000", "Gent", new DateTime(1990, 1, 1),
                "", "0470000000", "jan.smet@example.org", "", "nl", 0, GenderType.Male, lManager, true, 1);
            Assert.True(lResult.ReturnCode == ReturnCodes.NoError, lResult.Message);
            int lId = lResult.BusinessObjectCreated.Id;
            Assert.Equal("Smet", new Employee(mUser, lId).Name);

            // EmployeeViewModel.SaveTimeLines adds a line, LoadTime lists the period.
            DateTime lIn = DateTime.Today.AddHours(9);
            new EmployeePresences(mUser, lId).AddPresence(lIn, lIn.AddHours(8), "", 0, 1, "early shift");
            EmployeePresence lLine = Assert.Single(new EmployeePresences(mUser, lId, DateTime.Today, DateTime.Today.AddDays(1)));
            Assert.Equal(lIn, lLine.CheckIn);
            Assert.Equal("early shift", lLine.Message);
        }

        [Fact]
        public void TimeTab_MonthListsNoLineOfTheNextMonthsFirstDay()
        {
            Employee lManager = SignedInManager();
            // EmployeeViewModel.LoadTime asks for the month with its end as the day after it.
            var lMonth = new DateTime(2024, 3, 1);
            var lPresences = new EmployeePresences(mUser, lManager.Id);
            lPresences.AddPresence(lMonth.AddDays(30).AddHours(9), null, "", 0, 1, "last day");
            lPresences.AddPresence(lMonth.AddMonths(1).AddHours(9), null, "", 0, 1, "next month");
            EmployeePresence lLine = Assert.Single(new EmployeePresences(mUser, lManager.Id, lMonth, lMonth.AddMonths(1)));
            Assert.Equal("last day", lLine.Message);
        }

        [Fact]
        public void EmployeeSheet_PreviousGoesToTheEmployeeBefore()
        {
            Employee lFirst = SignedInManager();
            Employee lSecond = SignedInManager();
            // EmployeeViewModel.GoPrevious without a list.
            Assert.Equal(lFirst.Id, mUser.EmployeeFactory.SelectPreviousEmpId(lSecond.Id));
        }

        [Fact]
        public void FixedRoster_IsSavedWithItsShifts()
        {
            Employee lManager = SignedInManager();
            // RosterPatternEditWindow.Save, then RosterPatternsWindow lists it with its blocks.
            var lPattern = new RosterPatternModel
            {
                EmployeeId = lManager.Id, OwnerId = 1, Name = "Mornings", StartDate = RosterPatternFactory.MondayOf(DateTime.Today), CycleWeeks = 1,
                Blocks = { new RosterPatternBlockModel { Week = 1, Day = 1, StartMinutes = 540, EndMinutes = 720 },
                           new RosterPatternBlockModel { Week = 1, Day = 3, StartMinutes = 540, EndMinutes = 720, Bookable = false } }
            };
            mUser.RosterPatternFactory.Save(lPattern, lPattern.StartDate, lManager.FullName);

            RosterPatternModel lSaved = mUser.RosterPatternFactory.GetPatterns(lManager.Id, false, true).Single();
            Assert.Equal(new[] { 1, 3 }, lSaved.Blocks.Select(b => b.Day));
            Assert.False(lSaved.Blocks[1].Bookable);
        }

        [Fact]
        public void NewCalendar_KeepsItsName_AndItsActivitiesCanBeRemoved()
        {
            Employee lManager = SignedInManager();
            // CalendarGroupWindow saves a new calendar.
            new CalendarGroup(mUser, 0) { Description = "Studio", OwnerId = 1 }.Update(lManager.FullName);
            int lGroupId = new CalendarGroupFactory(mUser).GetLastId(1);
            var lGroup = new CalendarGroup(mUser, lGroupId);
            Assert.Equal("Studio", lGroup.Description);

            // The planner adds an activity and removes it again.
            DateTime lStart = DateTime.Today.AddDays(2).AddHours(10);
            new CalendarItem(mUser, 0, lStart, lStart.AddHours(1), "Yoga", "", 10, 10, false, null, "", 0, null, null, 0m, lGroup).Update(lManager.FullName);
            var lFeed = new PlannerCalendarFeed(mUser);
            PlannerFeedItem lItem = Assert.Single(lFeed.LoadActivities(lGroup, DateTime.Today, DateTime.Today.AddDays(7)));
            lFeed.Delete(new CalendarItem(mUser, lItem.Item.Id, 0), lGroup, lManager.FullName);
            Assert.Empty(lFeed.LoadActivities(lGroup, DateTime.Today, DateTime.Today.AddDays(7)));
        }

        [Fact]
        public void ReservationSearch_FindsAMembersBooking()
        {
            Employee lManager = SignedInManager();
            new CalendarGroup(mUser, 0) { Description = "Courts", OwnerId = 1 }.Update(lManager.FullName);
            var lGroup = new CalendarGroup(mUser, new CalendarGroupFactory(mUser).GetLastId(1));
            DateTime lStart = DateTime.Today.AddDays(1).AddHours(18);
            new CalendarItem(mUser, 0, lStart, lStart.AddHours(1), "Spinning", "", 10, 10, false, null, "", 0, null, null, 0m, lGroup).Update(lManager.FullName);
            int lCalId = new PlannerCalendarFeed(mUser).LoadActivities(lGroup, DateTime.Today, DateTime.Today.AddDays(7)).Single().Item.Id;
            int? lMemberId = null;
            mUser.MemberFactory.AddMember(ref lMemberId, "", "Els", "Peeters", "Markt 1", "9000", "Gent", new DateTime(1985, 3, 1),
                "", "0470000001", "els.peeters@example.org", "", "nl", GenderType.Female, "tests", 1);
            Scalar("INSERT INTO Member.STMEMBERSET (member_id, quantity, cal_id) VALUES (@m, 1, @c)",
                ("@m", lMemberId.Value), ("@c", lCalId), ("@s", lStart), ("@e", lStart.AddHours(1)));

            // ReservationSearchViewModel.PrepareQuery with a member number.
            var lRows = SearchQueries.Reservations(mUser, new List<FilterKeyValueOperator>
            {
                new FilterKeyValueOperator("MEMBERID", lMemberId.Value, FilterOperatorType.Equals),
                new FilterKeyValueOperator("CANCELLED", 0, FilterOperatorType.Equals)
            });
            Assert.Equal(lCalId, Assert.Single(lRows).cal_id);
        }

        [Fact]
        public void RoomAddedAtTheClub_IsListedAgainInItsRoomsWindow()
        {
            SignedInManager();
            // RoomWindow: Rooms of the current club, a new row named, saved.
            var lRooms = new Rooms(mUser, 0, mUser.CurrentClub.Id);
            lRooms.AddNew().Description = "Studio B";
            lRooms.Update();
            Assert.Contains(new Rooms(mUser, 0, mUser.CurrentClub.Id), r => r.Description == "Studio B");
        }

        [Fact]
        public void NewActivity_IsSavedWithItsStatusPrices_AndReopensById()
        {
            Employee lManager = SignedInManager();
            // ActivityProgramViewModel.Save: the record first, then the reductions per member status.
            var lActivity = new Activity(mUser) { SetId = "BODYPUMP", Maximum = 20, DurationMinutes = 45, Active = true, OwnerId = 1, Cost1 = 9m };
            lActivity.Update(lManager.FullName);
            var lStatuses = new ActivityStatuses(mUser, "BODYPUMP");
            var lStudent = lStatuses.AddNew();
            lStudent.StatusId = 2;
            lStudent.ReductionPercentage = 20m;
            lStatuses.Update();

            Assert.Equal("BODYPUMP", new Activity(mUser, lActivity.Id).SetId);
            Assert.Equal(20m, new ActivityStatuses(mUser, "BODYPUMP").FindById(2).ReductionPercentage);
        }

        [Fact]
        public void Arrangement_KeepsItsActivitiesAndArticles()
        {
            Employee lManager = SignedInManager();
            // MultiActivityViewModel.Save: the record, then its lines.
            var lArrangement = new MultiActivity(mUser) { Description = "Summer camp", TotalDays = 5, Cost1 = 120m };
            lArrangement.Update(lManager.FullName);
            lArrangement.UpdateLines(new[] { new MultiActivity.ActivityLine { SetId = "TENNIS", Quantity = 5, DurationMinutes = 60, Cost = 20m, Vat = 6m } },
                new[] { new MultiActivity.PosItemLine { ItemId = 31, Amount = 15m } });

            var lSaved = new MultiActivity(mUser, lArrangement.Id);
            Assert.Equal("TENNIS", Assert.Single(lSaved.GetActivityLines()).SetId);
            Assert.Equal(31, Assert.Single(lSaved.GetPosItemLines()).ItemId);
        }

        [Fact]
        public void RequestedLeave_IsApproved_AndTheYearsAllowanceIsKept()
        {
            Employee lManager = SignedInManager();
            int lYear = DateTime.Today.Year;
            int lId = new EmployeeAbsences(mUser, new DateTime(lYear, 1, 1), new DateTime(lYear, 12, 31)).Add(lManager.Id, 1,
                new DateTime(lYear, 8, 3), new DateTime(lYear, 8, 7), EmployeeAbsence.AbsenceTypeType.Leave, lManager.Id,
                aStatus: EmployeeAbsence.AbsenceStatusType.Pending);

            // EmployeeViewModel.DecideAbsence and SetAllowance on the leave tab.
            mUser.TaskOverviewFactory.ApproveAbsence(lId, lManager.Id, 1, null);
            new EmployeeLeaves(mUser, lManager.Id).SetAllowance(lYear, 25m, 1, lManager.Id);
            new EmployeeChangeLog(mUser, lManager.Id).Log("leave_allowance", "0", "25", lManager.Id, 1);

            EmployeeAbsence lLeave = Assert.Single(EmployeeAbsences.GetForEmployee(mUser, lManager.Id, new DateTime(lYear, 1, 1), new DateTime(lYear, 12, 31)));
            Assert.Equal(EmployeeAbsence.AbsenceStatusType.Approved, lLeave.Status);
            Assert.Equal(25m, new EmployeeLeaves(mUser, lManager.Id).AllowanceFor(lYear, 1));
        }

        [Fact]
        public void CalendarAndActivity_KeepTheirEmployeesRoomsAndActivities()
        {
            Employee lManager = SignedInManager();
            new CalendarGroup(mUser, 0) { Description = "Gym floor", OwnerId = 1 }.Update(lManager.FullName);
            int lGroupId = new CalendarGroupFactory(mUser).GetLastId(1);
            var lRooms = new Rooms(mUser, 0, 1);
            lRooms.AddNew().Description = "Hall 1";
            lRooms.AddNew().Description = "Hall 2";
            lRooms.Update();
            List<int> lRoomIds = new Rooms(mUser, 0, 1).Where(r => r.Description.StartsWith("Hall")).Select(r => r.Id).ToList();

            // CalendarGroupViewModel.Save: the calendar's links.
            var lGroup = new CalendarGroup(mUser, lGroupId);
            lGroup.SetRooms(lRoomIds.Take(1).ToList());
            lGroup.SetEmployees(new List<int> { lManager.Id });
            lGroup.SetSets(new List<string> { "CIRCUIT", "BOXING" });
            lGroup.SetAuthorisations(new List<int> { lManager.AccessGroupId.Value });
            lGroup.SetSets(new List<string> { "BOXING" });
            // ActivityProgramViewModel.Save: the activity's rooms and coaches.
            var lActivity = new Activity(mUser) { SetId = "BOXING", Maximum = 12, DurationMinutes = 60, Active = true, OwnerId = 1 };
            lActivity.Update(lManager.FullName);
            lActivity.SetActivityRoom(lRoomIds.Select(r => r.ToString()).ToArray());
            lActivity.SetActivityEmployee(new[] { lManager.Id.ToString() });

            mUser.CalendarGroups = null;
            Assert.Equal(lRoomIds[0], Assert.Single(new CalendarGroup(mUser, lGroupId).Rooms).Id);
            Assert.Equal(lRoomIds, new Rooms(mUser, "BOXING").Select(r => r.Id).OrderBy(i => i));
            Assert.Equal(lRoomIds.Take(1), new Rooms(mUser, lGroupId, "BOXING").Select(r => r.Id));
        }

        [Fact]
        public void EmployeeTasksTab_CarriesYesterdaysOpenTaskOverToToday()
        {
            Employee lManager = SignedInManager();
            int lTask = Scalar("INSERT INTO Employee.STEMPTASK (emp_id, subject, task, task_type, task_status, start_date, created_on) VALUES (@e, 'Call back', '', 0, 0, @d, @d)",
                ("@e", lManager.Id), ("@d", DateTime.Today.AddDays(-1)));

            // EmployeeViewModel.LoadTasks.
            lManager.ExtendTasks();
            EmployeeTask lOpen = EmployeeTasks.ForEmployee(mUser, lManager.Id).Single(t => t.Id == lTask);
            Assert.Equal(DateTime.Today, lOpen.StartDate);
        }
    }
}
