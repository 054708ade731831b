using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The planner's calendar settings as the calendar group window saves them, through 004 on the SQL Server stand-in.
    /// 003's windows and view models hold WPF fields, which Mono can't load: a test of one of their steps makes its calls.
    /// </summary>
    [Collection("Database")]
    public class PlannerDataTests
    {
        private readonly ConnectedUser mUser;

        public PlannerDataTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private CalendarGroup NewCalendar(string aName)
        {
            new CalendarGroup(mUser, 0) { Description = aName, OwnerId = 1 }.Update("tests");
            return new CalendarGroup(mUser, new CalendarGroupFactory(mUser).GetLastId(1));
        }

        [Fact]
        public void BookingRules_AreStoredForTheCalendar_WithTheirDaysUpfront()
        {
            CalendarGroup lGroup = NewCalendar("Pool");
            lGroup.SetAccess(new[] { (11, (int?)7, (int?)2, (int?)1, (int?)3, (int?)60), (12, (int?)14, (int?)null, (int?)null, (int?)null, (int?)null) },
                new[] { (21, (int?)5), (22, (int?)3) });

            var lSaved = new CalendarGroup(mUser, lGroup.Id);
            Assert.Equal(new[] { 7, 14 }, lSaved.CalendarGroupSubscriptions.OrderBy(s => s.SubscriptionId).Select(s => s.DaysUpfront ?? 0));
            Assert.Equal(new[] { 5, 3 }, new CalendarGroupOptions(mUser, lGroup.Id).OrderBy(o => o.OptionId).Select(o => o.DaysUpfront ?? 0));
        }

        [Fact]
        public void HidingOneCoach_LeavesTheCalendarsOtherCoachesVisible()
        {
            CalendarGroup lGroup = NewCalendar("Boxing");
            lGroup.SetEmployees(new[] { 901, 902 });

            new CalendarGroupEmployees(mUser, lGroup.Id).SetVisible(901, false);

            mUser.CalendarGroupEmps = null;
            var lEmployees = new CalendarGroupEmployees(mUser, lGroup.Id);
            Assert.False(lEmployees.GetVisible(901));
            Assert.True(lEmployees.GetVisible(902));
        }

        [Fact]
        public void PlannerView_IsSavedPerCalendar_AndChangedAgain()
        {
            // The planner stores its view per calendar in the employee's planner settings.
            new EmployeeSettings(mUser, 931).UpdatePlannerCurrentView(5, "week", "tests");
            new EmployeeSettings(mUser, 931).UpdatePlannerCurrentView(5, "day", "tests");
            new EmployeeSettings(mUser, 931).UpdatePlannerCurrentView(6, "month", "tests");

            var lSettings = new EmployeeSettings(mUser, 931);
            Assert.Equal("day", lSettings.GetPlannerSettingEntityById(5).CurrentView);
            Assert.Equal("month", lSettings.GetPlannerSettingEntityById(6).CurrentView);
        }

        [Fact]
        public void Tag_IsDeletedOnlyWhenNoArrangementUsesIt()
        {
            // The tags window names two new tags and saves them; one is put on an arrangement.
            var lTags = new Tags(mUser);
            lTags.AddNew().Description = "Pool outdoor";
            lTags.AddNew().Description = "Pool indoor";
            lTags.Update();
            lTags = new Tags(mUser);
            int lUsed = lTags.FindByDescription("Pool indoor").Id;
            using (var lConnection = mUser.GetConnection())
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand("INSERT INTO Planner.STMULTISETTAG (multi_set_id, tag_id) VALUES (1, @t)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@t", lUsed);
                lCommand.ExecuteNonQuery();
            }

            Assert.False(lTags.Delete(lUsed));
            Assert.True(lTags.Delete(lTags.FindByDescription("Pool outdoor").Id));
        }

        [Fact]
        public void BookingDays_ShowWhichDaysOfTheCalendarHaveActivities()
        {
            CalendarGroup lGroup = NewCalendar("Squash");
            DateTime lStart = DateTime.Today.AddDays(1).AddHours(10);
            new CalendarItem(mUser, 0, lStart, lStart.AddHours(1), "Squash", "", 4, 4, false, null, "", 0, null, null, 0m, lGroup).Update("tests");

            lGroup = new CalendarGroup(mUser, lGroup.Id);
            Assert.True(lGroup.HasItems(lStart.Date));
            Assert.False(lGroup.HasItems(DateTime.Today));
        }

        [Fact]
        public void ClassRatings_OfThePeriod_AreListedWithTheirComment()
        {
            // A member's rating of yesterday's class, as the rating page stores it.
            using (var lConnection = mUser.GetConnection())
            using (var lCommand = new Microsoft.Data.SqlClient.SqlCommand("INSERT INTO Planner.STSETRATING (member_id, set_id, emp_id, rating, activity_date, comment, owner_id) VALUES (1, 'RATEDCLASS', NULL, 3, @d, 'Good pace', 1)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@d", DateTime.Today.AddDays(-1).AddHours(9));
                lCommand.ExecuteNonQuery();
            }

            var lRating = Assert.Single(new ClassRatingReport(mUser).GetRatings(new[] { 1 }, DateTime.Today.AddDays(-2), DateTime.Today), r => r.ClassName == "RATEDCLASS");
            Assert.Equal(3, lRating.Rating);
            Assert.Equal("Good pace", lRating.Comment);
        }

        [Fact]
        public void MirroredCalendars_AreKeptForTheirHost_AndRemovedOneByOne()
        {
            CalendarGroup lHost = NewCalendar("Gym floor");
            // The calendar group window shows two other calendars' classes in this one.
            lHost.AddMirror(MirrorSourceType.Planner, 41);
            lHost.AddMirror(MirrorSourceType.Planner, 42);
            lHost = new CalendarGroup(mUser, lHost.Id);
            lHost.RemoveMirror(MirrorSourceType.Planner, 41);

            lHost = new CalendarGroup(mUser, lHost.Id);
            Assert.False(lHost.Mirrors.Contains(MirrorSourceType.Planner, 41));
            Assert.True(lHost.Mirrors.Contains(MirrorSourceType.Planner, 42));
        }

        [Fact]
        public void ActivityStatus_ChangedToAnotherStatus_IsSavedUnderIt()
        {
            // The activity's status tab adds a member status with its reduction and saves it.
            var lStatuses = new ActivityStatuses(mUser, "STATUSACT");
            var lStatus = lStatuses.AddNew();
            lStatus.StatusId = 3;
            lStatuses.Update();
            // The status is then changed to another one and saved again.
            lStatuses.FindById(3).StatusId = 4;
            lStatuses.Update();

            lStatuses = new ActivityStatuses(mUser, "STATUSACT");
            Assert.Null(lStatuses.FindById(3));
            Assert.NotNull(lStatuses.FindById(4));
        }

        [Fact]
        public void ClassHistory_ShowsWhoChangedWhat()
        {
            CalendarGroup lGroup = NewCalendar("Cycling");
            DateTime lStart = DateTime.Today.AddDays(1).AddHours(19);
            new CalendarItem(mUser, 0, lStart, lStart.AddHours(1), "Cycling", "", 12, 12, false, null, "", 0, null, null, 0m, lGroup).Update("tests");
            int lCalId = new PlannerCalendarFeed(mUser).LoadActivities(lGroup, DateTime.Today, DateTime.Today.AddDays(7)).Single().Item.Id;

            var lItem = new CalendarItem(mUser, lCalId, 0);
            lItem.InsertLogging("Ann Coach", "lblMax", "12", "14", 0);

            var lRow = Assert.Single(lItem.GetHistory(), r => r.value_type == "lblMax");
            Assert.Equal("Ann Coach", lRow.emp_name);
            Assert.Equal("14", lRow.new_value);
        }
    
        [Fact]
        public void PlannerView_IsSaved_OverAPlannerSettingStillHoldingTheOlderText()
        {
            // An employee whose planner setting still holds the plain text an older version stored.
            new EmployeeSettings(mUser, 932).AddSetting(EmployeeSettingsType.PlannerSettings, "timeGridWeek", "tests");

            new EmployeeSettings(mUser, 932).UpdatePlannerCurrentView(5, "day", "tests");

            Assert.Equal("day", new EmployeeSettings(mUser, 932).GetPlannerSettingEntityById(5).CurrentView);
        }
    }
}
