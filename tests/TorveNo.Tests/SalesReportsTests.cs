using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The sales timeline with its drill-downs (SalesReports) and the mailing statistics (MailCampaignStats) of 004,
    /// through the procedures of 006 on the SQL Server stand-in. Each test keeps to its own club and period.
    /// </summary>
    [Collection("Database")]
    public class SalesReportsTests
    {
        private readonly ConnectedUser mUser;

        public SalesReportsTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private int Insert(string aSql, params object[] aValues)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
            {
                for (int i = 0; i < aValues.Length; i++)
                    lCommand.Parameters.AddWithValue("@p" + i, aValues[i] ?? DBNull.Value);
                object lId = lCommand.ExecuteScalar();
                return lId is int lInt ? lInt : 0;
            }
        }

        private int AddMember(string aFirstName, string aName)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("DECLARE @id int = (SELECT ISNULL(MAX(member_id), 0) + 1 FROM Member.STMEMBER); "
                + "INSERT INTO Member.STMEMBER (member_id, name, surname) VALUES (@id, @n, @s); SELECT @id", lConnection))
            {
                lCommand.Parameters.AddWithValue("@n", aFirstName);
                lCommand.Parameters.AddWithValue("@s", aName);
                return (int)lCommand.ExecuteScalar();
            }
        }

        // A club of its own in March 2031: two leads of which one became a member after a tour, and one shift.
        private (int Type, int Reached, int SignedUp) AddLeads(int aClub)
        {
            int lType = Insert("INSERT INTO Sales.STSTEPRESULTTYPE (description) VALUES (@p0)", "Leads 9301");
            int lCall = Insert("INSERT INTO Sales.STSTEP (description) VALUES (@p0)", "Call 9301");
            int lTour = Insert("INSERT INTO Sales.STSTEP (description, is_tour_execution) VALUES (@p0, 1)", "Tour 9301");
            int lReached = Insert("INSERT INTO Sales.STSTEPRESULT (description, result_type, is_reached, is_appointment) VALUES (@p0, @p1, 1, 1)", "Reached 9301", lType);
            int lSigned = Insert("INSERT INTO Sales.STSTEPRESULT (description, result_type, is_show_up, is_signup) VALUES (@p0, @p1, 1, 1)", "Signed 9301", lType);
            int lMember = AddMember("Ann", "Lead9301");
            int lAnn = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id, created_on, prospect_source, member_id) VALUES ('Ann', 'Lead9301', @p2, @p0, 'Web', @p1)", new DateTime(2031, 3, 3), lMember, aClub);
            int lBob = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id, created_on, prospect_source) VALUES ('Bob', 'Lead9301', @p1, @p0, 'Walk-in')", new DateTime(2031, 3, 4), aClub);
            Insert("INSERT INTO Sales.STSALESTEP (sale_id, step_id, result_id, finished_date, finished_by_emp_id) VALUES (@p0, @p1, @p2, @p3, 1)", lAnn, lCall, lReached, new DateTime(2031, 3, 3, 10, 0, 0));
            Insert("INSERT INTO Sales.STSALESTEP (sale_id, step_id, result_id, finished_date, finished_by_emp_id) VALUES (@p0, @p1, @p2, @p3, 1)", lBob, lCall, lReached, new DateTime(2031, 3, 4, 10, 0, 0));
            Insert("INSERT INTO Sales.STSALESTEP (sale_id, step_id, result_id, finished_date, finished_by_emp_id) VALUES (@p0, @p1, @p2, @p3, 1)", lAnn, lTour, lSigned, new DateTime(2031, 3, 6, 11, 0, 0));
            Insert("INSERT INTO Member.STMEMBERPAY (member_id, sub_type, sub_begin, amount, created_on, description) VALUES (@p0, 1, @p1, 240, @p1, 'Year 9301')", lMember, new DateTime(2031, 3, 6));
            Insert("INSERT INTO Employee.STSCHEDULE (emp_id, schedule_type, start_date, stop_date, owner_id, description) VALUES (1, 1, @p0, @p1, @p2, 'Shift 9301')", new DateTime(2031, 3, 3, 9, 0, 0), new DateTime(2031, 3, 3, 13, 30, 0), aClub);
            return (lType, lReached, lSigned);
        }

        [Fact]
        public void SalesReport_CountsTheStepsOfEachResultPerDay_WithPlannedHoursAndTheFunnel()
        {
            var lIds = AddLeads(9301);
            DataTable lReport = new SalesReports(mUser).GetSalesReport(new List<int>(), new List<int> { 9301 }, new List<int>(),
                new DateTime(2031, 3, 1), new DateTime(2031, 4, 1));

            decimal Total(int aType, int aResult) => lReport.Rows.Cast<DataRow>()
                .Where(r => Convert.ToInt32(r["result_type"]) == aType && (r["result_id"] == DBNull.Value ? 0 : Convert.ToInt32(r["result_id"])) == aResult && r["cnt"] != DBNull.Value)
                .Sum(r => Convert.ToDecimal(r["cnt"]));
            Assert.Equal(3m, Total(lIds.Type, 0));
            Assert.Equal(2m, Total(lIds.Type, lIds.Reached));
            Assert.Equal(4.5m, Total(-1, -1));
            Assert.Equal(2m, Total(-4, -4));
            Assert.Equal(1m, Total(-5, -51));
            Assert.Equal(1m, Total(-7, -7));
        }

        [Fact]
        public void SalesDrilldowns_ListTheStepsTheMembersAndTheShiftsBehindAFigure()
        {
            var lIds = AddLeads(9302);
            var lReports = new SalesReports(mUser);
            var lClub = new List<int> { 9302 };
            DateTime lFrom = new DateTime(2031, 3, 1), lTo = new DateTime(2031, 4, 1);

            DataTable lSteps = lReports.GetLeadsDrilldown(lIds.Type, lIds.Reached, null, lFrom, lTo, lClub, new List<int>());
            Assert.Equal(new[] { "Ann Lead9301", "Bob Lead9301" }, lSteps.Rows.Cast<DataRow>().Select(r => (string)r["lead_name"]));
            Assert.Single(lReports.GetLeadsDrilldown(lIds.Type, null, new DateTime(2031, 3, 4), lFrom, lTo, lClub, new List<int>()).Rows);

            DataTable lMembers = lReports.GetInscriptionsDrilldown(lIds.Type, null, null, lFrom, lTo, lClub, new List<int>());
            Assert.Equal(240m, Convert.ToDecimal(lMembers.Rows.Cast<DataRow>().Single()["subscription_amount"]));
            Assert.Empty(lReports.GetInscriptionsDrilldown(lIds.Type, null, null, lFrom, lTo, lClub, new List<int>(), "Walk-in").Rows);

            DataTable lShifts = lReports.GetPlannedHoursDrilldown(null, lFrom, lTo, lClub, new List<int>());
            Assert.Equal("Shift 9301", lShifts.Rows.Cast<DataRow>().Single()["description"]);
        }

        [Fact]
        public void MailCampaignStats_CountsRecipientsOpensAndWhatTheyDidAfterwards()
        {
            DateTime lSent = new DateTime(2019, 5, 1, 10, 0, 0);
            int lAnn = AddMember("Ann", "Mail9303");
            int lBob = AddMember("Bob", "Mail9303");
            int lFirst = Insert("INSERT INTO Planner.STSENTITEMS (member_id, subject, sent_on, read_on, message) VALUES (@p0, 'Offer+9303', @p1, @p2, @p3)",
                lAnn, lSent, lSent.AddHours(2), "<img src=\"http://club/api/General/EmailBeacon?id=1\" />");
            Insert("INSERT INTO Planner.STSENTITEMS (member_id, subject, sent_on) VALUES (@p0, 'Offer+9303', @p1)", lBob, lSent.AddMinutes(1));
            Insert("INSERT INTO Member.STMEMBERLOG (member_id, visit_date) VALUES (@p0, @p1)", lAnn, lSent.AddDays(1));
            Insert("INSERT INTO Pos.STBILL (member_id, amount, created_on) VALUES (@p0, 12.5, @p1)", lBob, lSent.AddDays(2));

            var lStats = new MailCampaignStats(mUser);
            lStats.Load(lFirst, null, true);

            Assert.Equal("Offer 9303", lStats.Subject);
            Assert.Equal(2, lStats.Members);
            Assert.True(lStats.Tracked);
            Assert.Equal(1, lStats.Opened);
            Assert.Equal(120, lStats.AverageOpenMinutes);
            var lCheckIn = lStats.Find("CHECKIN");
            Assert.Equal((1, 1, 0), (lCheckIn.Members, lCheckIn.Opened, lCheckIn.NotOpened));
            Assert.Equal(12.5m, lStats.Find("PURCHASE").Amount);
            Assert.Equal(2, lStats.Recipients.Count);
            Assert.True(lStats.Recipients.Single(r => r.MemberId == lBob).DidPurchase);
        }

        [Fact]
        public void Planner_ShowsTheSalesStepsAndAppointmentsOfItsOwnEmployeesInItsClub()
        {
            new CalendarGroup(mUser, 0) { Description = "Sales 9304", OwnerId = 9304, ShowMirrorSales = true }.Update("Tests");
            var lGroup = new CalendarGroup(mUser, new CalendarGroupFactory(mUser).GetLastId(9304));
            Insert("INSERT INTO Planner.STCALENDARGROUPEMPLOYEE (cal_group_id, emp_id) VALUES (@p0, 9304)", lGroup.Id);
            int lStep = Insert("INSERT INTO Sales.STSTEP (description) VALUES (@p0)", "Call 9304");
            int lLead = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id, sale_status) VALUES ('Cas', 'Lead9304', 9304, 1)");
            int lElsewhere = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id, sale_status) VALUES ('Dirk', 'Lead9304', 9305, 1)");
            DateTime lAt = new DateTime(2031, 5, 6, 10, 0, 0);
            string lStepSql = "INSERT INTO Sales.STSALESTEP (sale_id, step_id, planned_date, planned_for_emp_id) VALUES (@p0, @p1, @p2, @p3)";
            Insert(lStepSql, lElsewhere, lStep, lAt, 9304);
            Insert(lStepSql, lLead, lStep, lAt, 9399);
            Insert(lStepSql, lLead, lStep, lAt.AddDays(1), 9304);
            Insert(lStepSql, lLead, lStep, lAt, 9304);
            int lCalendar = Insert("INSERT INTO Sales.STCALENDAR (description, owner_id) VALUES ('Sales 9304', 9304)");
            string lItemSql = "INSERT INTO Sales.STCALENDARITEM (sale_cal_id, emp_id, start_date, stop_date, description, name) VALUES (@p0, @p1, @p2, @p3, @p4, 'Cas Lead9304')";
            Insert(lItemSql, lCalendar, 9399, lAt, lAt.AddHours(1), "Call 9304");
            Insert(lItemSql, lCalendar, 9304, lAt.AddHours(2), lAt.AddHours(3), "Tour 9304");

            PlannerFeed lFeed = new PlannerCalendarFeed(mUser).Load(lGroup, lAt.Date, lAt.Date.AddDays(1), false);

            Assert.Equal("Cas Lead9304", Assert.Single(lFeed.Items, i => i.Kind == PlannerFeedKind.SaleStep).LeadName);
            Assert.Equal("Tour 9304", Assert.Single(lFeed.Items, i => i.Kind == PlannerFeedKind.SalesCalendarItem).Description);
        }

        [Fact]
        public void LeadsAnalytics_CountTheLeadsOfTheirClubAndPeriodOnly()
        {
            string lSql = "INSERT INTO Sales.STSALE (firstname, lastname, owner_id, created_on, prospect_source) VALUES ('Eva', 'Lead9306', @p0, @p1, @p2)";
            int lFirst = Insert(lSql, 9306, new DateTime(2031, 6, 2, 9, 0, 0), "Web");
            Insert(lSql, 9306, new DateTime(2031, 6, 3), "Web");
            Insert(lSql, 9306, new DateTime(2031, 7, 3), "Web");
            Insert(lSql, 9307, new DateTime(2031, 6, 3), "Web");
            Insert("INSERT INTO Sales.STSALESTEP (sale_id, step_id, finished_date) VALUES (@p0, 1, @p1)", lFirst, new DateTime(2031, 6, 2, 11, 0, 0));
            DateTime lFrom = new DateTime(2031, 6, 1), lTo = new DateTime(2031, 7, 1);

            var lSources = new SalesLeadsAnalytics(mUser, lFrom, lTo, 9306, "leads_bysource");
            Assert.Equal(2, lSources.Single(x => x.item_description == "Web").Count);
            var lFirstAction = new SalesLeadsAnalytics(mUser, lFrom, lTo, 9306, "leads_timetofirstaction");
            Assert.Equal(120, lFirstAction.Single(x => x.item_description == "2031-06").Count);
        }

        [Fact]
        public void SalesDashboard_ShowsFinishedLeadsOnlyWithinItsDayCount()
        {
            int lOpen = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id, sale_status) VALUES ('Fien', 'Lead9308', 9308, 1)");
            int lDone = Insert("INSERT INTO Sales.STSALE (firstname, lastname, owner_id, sale_status) VALUES ('Gert', 'Lead9308', 9308, 2)");
            Insert("INSERT INTO Sales.STSALESTEP (sale_id, step_id, planned_date) VALUES (@p0, 1, @p1)", lOpen, DateTime.Today.AddDays(3).AddHours(10));
            Insert("INSERT INTO Sales.STSALESTEP (sale_id, step_id, finished_date) VALUES (@p0, 1, @p1)", lDone, DateTime.Today.AddDays(-10));

            var lShort = new SaleDashboards(mUser, 9308, 3, 0).BindDashboardData(false, null);
            Assert.Equal(lOpen, Assert.Single(lShort.Planned).SaleId);
            Assert.Empty(lShort.Finished);
            Assert.Equal(lDone, Assert.Single(new SaleDashboards(mUser, 9308, 30, 0).BindDashboardData(false, null).Finished).SaleId);
        }

        [Fact]
        public void RevenueReport_SplitsASaleWithoutPayMethodIntoExVatAndVat()
        {
            int lGroup = Insert("INSERT INTO Pos.STREVENUE (description, active, sequence_no, owner_id) VALUES ('Drinks 9311', 1, 1, 9311)");
            Insert("INSERT INTO Member.STMEMBERPOS (owner_id, created_on, revenue, amount, vat, revenue_id, item_name, quantity) VALUES (9311, @p0, 1, 121, 21, @p1, 'Water 9311', 1)",
                new DateTime(2031, 8, 5, 10, 0, 0), lGroup);

            // RevenueReportViewModel with VAT on, which adds the ex-VAT column.
            var lReport = new RevenueReport(mUser, new DateTime(2031, 8, 1), new DateTime(2031, 8, 31), "9311", true, false, false, false, false, false, "1", true);
            DataTable lTable = lReport.GetClubRevenueReportTotal;

            // The payments listing has one plain line for the sales without a pay method.
            DataRow lLine = lTable.Rows.Cast<DataRow>().Single(r => (string)r["revenue_id"] == "0" && (r["FontStyle"] as string) == "" && Convert.ToDecimal(r["total"]) == 121m);
            Assert.Equal(100m, Convert.ToDecimal(lLine[RevenueReport.ExVatColumn]));
        }

        [Fact]
        public void ClubSetting_IsSavedForThatClubOnly()
        {
            // The member settings window saves a setting for the club it shows.
            mUser.Parameters.Save("setting_9312", "1", 9312, "Tester");

            Assert.Equal("1", mUser.Parameters.GetParameterValue("setting_9312", 9312));
            Assert.Equal("", new Parameters(mUser).GetParameterValue("setting_9312", 9313));
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("SELECT last_modified_by FROM General.STPARAMETER WHERE name = 'setting_9312' AND owner_id = 9312", lConnection))
                Assert.Equal("Tester", lCommand.ExecuteScalar());
        }

        [Fact]
        public void NewTable_KeepsItsStateAndLaterChanges()
        {
            // The tables layout adds an inactive table, saves it, moves it and saves again.
            var lTable = new PosTable(mUser, "Table 9314", 1, 80, 80, 10, 10, false) { LayoutType = 0, Rotation = 0, Seats = 4 };
            lTable.Update();
            lTable.X = 200;
            lTable.Update();

            var lStored = new PosTable(mUser, lTable.Id);
            Assert.Equal(200, lStored.X);
            Assert.False(lStored.Active);
            Assert.Equal(lStored.Guid, lTable.Guid);
        }

        [Fact]
        public void FixedRoster_ChangedFromBeyondItsHorizon_LeavesNoWeekWithoutShift()
        {
            var lFactory = mUser.RosterPatternFactory;
            var lPattern = new RosterPatternModel
            {
                EmployeeId = 9315, OwnerId = 1, Name = "Mondays 9315", StartDate = RosterPatternFactory.MondayOf(DateTime.Today), CycleWeeks = 1,
                Blocks = { new RosterPatternBlockModel { Week = 1, Day = 1, StartMinutes = 540, EndMinutes = 720 } }
            };
            lFactory.Save(lPattern, lPattern.StartDate, "Tests");

            // The shift gets longer from a day three weeks past the generated horizon; later the planner looks further ahead.
            DateTime lHorizon = DateTime.Today.AddDays(RosterPatternFactory.HorizonWeeks * 7);
            lPattern.Blocks[0].EndMinutes = 780;
            lFactory.Save(lPattern, lHorizon.AddDays(21), "Tests");
            lFactory.EnsureGenerated(new List<int> { 9315 }, lHorizon.AddDays(42));

            var lDays = new List<DateTime>();
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("SELECT start_date FROM Employee.STSCHEDULE WHERE pattern_id = @p ORDER BY start_date", lConnection))
            {
                lCommand.Parameters.AddWithValue("@p", lPattern.Id);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                    while (lReader.Read()) lDays.Add(lReader.GetDateTime(0).Date);
            }
            Assert.True(lDays.Last() > lHorizon.AddDays(21));
            Assert.Equal(Enumerable.Range(0, lDays.Count).Select(i => lDays[0].AddDays(7 * i)), lDays);
        }

        [Fact]
        public void PriceSubsidy_OfACounterBookingWithoutQuantity_CancelsTheBookedSubsidy()
        {
            Insert("INSERT INTO General.STPARAMETER (name, value, owner_id, logging) VALUES ('subsidy_invoicing_enabled', '1', 9316, 0)");
            // The snapshots the booking trigger keeps: a sale of 2 at 5, and its counter-booking without a quantity.
            string lSql = "INSERT INTO Pos.STPRICESUBSIDYLINE (pos_sequence_id, unit_amount, quantity, amount, vat, source_pos_sequence_id, created_on) VALUES (@p0, 5, @p1, @p2, 6, @p3, @p4)";
            Insert(lSql, 931601, 2, 10m, null, new DateTime(2031, 9, 1));
            Insert(lSql, 931602, 0, -10m, 931601, new DateTime(2031, 9, 2));

            List<PriceSubsidyInvoiceLine> lLines = new PriceSubsidies(mUser).InvoiceLinesForPosLine(931602, "Swim 9316", 9316);

            Assert.Equal(2, lLines.Count);
            Assert.Equal(10m, lLines[0].UnitPriceExVat * lLines[0].Quantity);
            Assert.Equal(-10m, Math.Round(lLines[1].UnitPriceExVat * (1 + lLines[1].Vat / 100m) * lLines[1].Quantity, 2));
        }
    }
}
