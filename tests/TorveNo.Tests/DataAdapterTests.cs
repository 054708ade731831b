using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// 006's table adapters as 004 reaches them: each link, day or target stored under its own columns.
    /// </summary>
    [Collection("Database")]
    public class DataAdapterTests
    {
        private readonly ConnectedUser mUser;

        public DataAdapterTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private int Scalar(string aSql)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                return (int)lCommand.ExecuteScalar();
        }

        private Scheme NewSchemeWithDay(string aDescription, string aDay)
        {
            var lScheme = new Scheme(mUser) { Description = aDescription };
            lScheme.Update();
            lScheme.SchemeProgramDays.Add(1, aDay);
            return lScheme;
        }

        [Fact]
        public void ActionTargets_AreKeptPerAction()
        {
            var lFirst = new ClubAction(mUser, Scalar("INSERT INTO Member.STACTION (action_name) VALUES ('Promo A')"));
            var lSecond = new ClubAction(mUser, Scalar("INSERT INTO Member.STACTION (action_name) VALUES ('Promo B')"));
            lFirst.SetTargetIds(ActionTargetType.Article, new[] { 7, 9 });
            lSecond.SetTargetIds(ActionTargetType.Article, new[] { 7 });
            lFirst.SetTargetIds(ActionTargetType.Article, new[] { 9 });

            Assert.Equal(new[] { 9 }, lFirst.GetTargetIds(ActionTargetType.Article));
            Assert.Equal(new[] { 7 }, lSecond.GetTargetIds(ActionTargetType.Article));
            Assert.Empty(lSecond.GetTargetIds(ActionTargetType.Activity));
        }

        [Fact]
        public void ExerciseCopy_KeepsItsGroupsMusclesAndMaterials()
        {
            var lExercise = new Exercise(mUser) { Description = "Squat" };
            lExercise.Update();
            lExercise.SetGroups(new[] { "3" });
            lExercise.SetMuscles(new[] { "4", "5" });
            lExercise.SetMaterials(new[] { "6" });

            Exercise lCopy = lExercise.CopyExercise("Squat (copy)");

            Assert.Equal(3, Assert.Single(lCopy.Groups).group_id);
            Assert.Equal(new[] { 4, 5 }, lCopy.Muscles.Select(x => x.muscle_id).OrderBy(x => x));
            Assert.Equal(6, Assert.Single(lCopy.Materials).material_id);
        }

        [Fact]
        public void SchemeDays_AreNumberedPerScheme()
        {
            Scheme lLegs = NewSchemeWithDay("Legs", "Day legs");
            Scheme lArms = NewSchemeWithDay("Arms", "Day arms");
            lLegs.SchemeProgramDays.Add(2, "Day calves");
            lLegs.SchemeProgramDays.Delete(1);

            Assert.Equal("Day calves", Assert.Single(new Scheme(mUser, lLegs.Id).SchemeProgramDays).Description);
            Assert.Equal("Day arms", Assert.Single(new Scheme(mUser, lArms.Id).SchemeProgramDays).Description);
        }

        [Fact]
        public void MemberMax_TestedTwice_IsCurrentAtItsLatestValue()
        {
            var lExercise = new Exercise(mUser) { Description = "Bench press" };
            lExercise.Update();
            var lMaxes = new MemberMaxes(mUser);
            lMaxes.AddTested(41, 1, lExercise.Id, 80m, 8, false, DateTime.Today.AddDays(-7));
            MemberMax lLatest = lMaxes.AddTested(41, 1, lExercise.Id, 90m, 8, false);

            Assert.Equal(80m, lLatest.PreviousValueKg);
            Assert.Equal(90m, lMaxes.GetCurrent(41)[lExercise.Id].ValueKg);
            Assert.Equal(2, lMaxes.GetHistory(41, lExercise.Id).Count);
        }

        [Fact]
        public void SchemeVersions_AreKeptSideBySide()
        {
            Scheme lScheme = NewSchemeWithDay("Full body", "Day one");
            var lStore = new WorkoutBuilderStore(mUser);
            lStore.SaveSchemeVersion(lScheme.Id, "first", 8, "tests");
            lStore.SaveSchemeVersion(lScheme.Id, "second", 8, "tests");

            Assert.Equal(2, lStore.GetSchemeVersions(lScheme.Id).Count);
        }

        [Fact]
        public void ReservationGuests_AreAllKept()
        {
            int? lBooker = null;
            mUser.MemberFactory.AddMember(ref lBooker, "", "Tom", "Wouters", "Street 2", "9000", "Gent", new DateTime(1985, 6, 1),
                "", "0470000002", "tom@example.org", "", "nl", GenderType.Male, "tests", 1);
            string lKey = Guid.NewGuid().ToString();
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Planner.STCALENDAR (cal_description, description, start_date, stop_date, owner_id, plan_set_id) VALUES ('Spinning', 'Spinning', @s, @s, 1, ''); " +
                "INSERT INTO Member.STMEMBERSET (member_id, cal_id, quantity, guest_key, cal_description) VALUES (@m, CAST(SCOPE_IDENTITY() AS int), 3, @k, 'Spinning')", lConnection))
            {
                lCommand.Parameters.AddWithValue("@s", DateTime.Today.AddDays(2));
                lCommand.Parameters.AddWithValue("@m", lBooker.Value);
                lCommand.Parameters.AddWithValue("@k", lKey);
                lCommand.ExecuteNonQuery();
            }
            var lGuests = new[]
            {
                new ReservationGuestList.Person { FirstName = "Eva", LastName = "Claes", Email = "eva@example.org", BirthDate = new DateTime(1990, 1, 1) },
                new ReservationGuestList.Person { FirstName = "Wim", LastName = "Claes", Email = "wim@example.org", BirthDate = new DateTime(1991, 1, 1) },
            };

            var lResult = ReservationGuestList.Open(mUser, lKey).Save(null, lGuests);

            Assert.True(lResult.Ok, lResult.Error);
            Assert.Equal(2, ReservationGuestList.Open(mUser, lKey).GetView().Guests.Count);
        }

        [Fact]
        public void FeedPost_KeepsTheLikesOfSeveralMembers()
        {
            int lFeedId = Scalar("INSERT INTO Member.STFEED (created_by) VALUES ('tests')");
            new Feed(mUser, lFeedId).LikeMessage(51, "Ann", true, true);
            new Feed(mUser, lFeedId).LikeMessage(52, "Bart", true, true);
            new Feed(mUser, lFeedId).LikeMessage(51, "Ann", false, true);

            Assert.Equal(52, Assert.Single(new Feed(mUser, lFeedId).FeedLikes).MemberId);
        }

        [Fact]
        public void CalendarGroup_KeepsEachOptionsAccess()
        {
            new CalendarGroup(mUser, 0) { Description = "Yoga 7301", OwnerId = 7301 }.Update("Tests");
            var lGroup = new CalendarGroup(mUser, new CalendarGroupFactory(mUser).GetLastId(7301));
            lGroup.AddCalendarGroupOptions(3, 7);
            lGroup.AddCalendarGroupOptions(4, null);

            var lOptions = mUser.TableAdapters.CalendarGroupOptionAccessTableAdapter.GetDataByCalGroupId(lGroup.Id);
            Assert.Equal(new[] { 3, 4 }, lOptions.Select(x => x.option_id).OrderBy(x => x));
            Assert.Equal(7, lOptions.Single(x => x.option_id == 3).days_upfront);
        }

        [Fact]
        public void CalendarGroup_KeepsEachSubscriptionsAccess()
        {
            new CalendarGroup(mUser, 0) { Description = "Pilates 7302", OwnerId = 7302 }.Update("Tests");
            var lGroup = new CalendarGroup(mUser, new CalendarGroupFactory(mUser).GetLastId(7302));
            lGroup.AddCalendarGroupSubs(5, 3, 2, null, null, 60);
            lGroup.AddCalendarGroupSubs(6, null, null, null, null, null);

            var lAccess = new Drabezo.TorveNo.DataLayer.DLPlanner.STCALENDARGROUPACCESSDataTable();
            mUser.TableAdapters.CalendarGroupAccessTableAdapter.FillByCalGroupId(lAccess, lGroup.Id);
            Assert.Equal(new[] { 5, 6 }, lAccess.Select(x => x.sub_id).OrderBy(x => x));
            Assert.Equal(3, lAccess.Single(x => x.sub_id == 5).days_upfront);
        }

        [Fact]
        public void MemberScheme_FromAScheme_GetsTheSchemesDays()
        {
            int? lMemberId = null;
            mUser.MemberFactory.AddMember(ref lMemberId, "", "Lies", "Maes", "Street 1", "9000", "Gent", new DateTime(1992, 3, 1),
                "", "0470000001", "lies@example.org", "", "nl", GenderType.Female, "tests", 1);
            var lSchemes = new MemberSchemes(mUser, lMemberId.Value);
            int lFirst = lSchemes.AddScheme(NewSchemeWithDay("Core", "Day core").Id, "tests");
            int lSecond = lSchemes.AddScheme(NewSchemeWithDay("Back", "Day back").Id, "tests");

            Assert.Equal("Day core", Assert.Single(new MemberScheme(mUser, lFirst).MemberProgramDays).Description);
            Assert.Equal("Day back", Assert.Single(new MemberScheme(mUser, lSecond).MemberProgramDays).Description);
        }

        [Fact]
        public void SchemeExercise_MovedToItsOwnPlace_StaysWhereItWas()
        {
            var lPress = new Exercise(mUser) { Description = "Bench press" };
            lPress.Update();
            var lRow = new Exercise(mUser) { Description = "Cable row" };
            lRow.Update();
            Scheme lScheme = NewSchemeWithDay("Chest and back", "Day chest");
            var lExercises = new SchemeExercises(mUser, lScheme.Id);
            lExercises.AddExercise(lPress.Id, 1);
            lExercises.AddExercise(lRow.Id, 1);
            lExercises.Update();

            // The coach drops the second exercise back on its own place.
            Assert.True(new Scheme(mUser, lScheme.Id).MoveExercise(2, 1, 2));

            Assert.Equal(new[] { (1, lPress.Id), (2, lRow.Id) },
                new SchemeExercises(mUser, lScheme.Id).GetList.OrderBy(x => x.SequenceNo).Select(x => (x.SequenceNo, x.ExerciseId)));
        }
    }
}
