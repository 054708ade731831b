using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// 004's jobs behind the logon: a ConnectedUser on the SQL Server stand-in, as the programs hold it after ClubLogon.
    /// 003's windows and view models hold WPF fields, which Mono can't load: a test of one of their steps makes its calls.
    /// </summary>
    [Collection("Database")]
    public class BusinessLayerTests
    {
        private readonly ConnectedUser mUser;

        public BusinessLayerTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private int AddMember(string aFirstName, string aName, string aEmail)
        {
            int? lId = null;
            var lResult = mUser.MemberFactory.AddMember(ref lId, "", aFirstName, aName, "Street 1", "9000", "Gent", new DateTime(1990, 5, 1),
                "", "0470000000", aEmail, "", "nl", GenderType.Male, "tests", 1);
            return lId.Value;
        }

        [Fact]
        public void Member_IsRegisteredOnce_Updated_AndCheckedInOnlyWithASubscription()
        {
            int lId = AddMember("Ann", "Peeters", "ann@example.org");
            var lMember = new Member(mUser, lId, false);
            Assert.Equal("Peeters", lMember.Name);
            lMember.UpdateAddress("Kerkstraat 2", "Brugge", "8000", "tests");
            Assert.Equal("Brugge", new Member(mUser, lId, false).City);

            Assert.Equal(ReturnCodes.Error, mUser.MemberFactory.CheckRegistration("Ann", "Other", "ann@example.org", 1).ReturnCode);
            Assert.Equal(CheckInResultType.NoSubScription, lMember.CheckIn(false));

            int lSubId;
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat) VALUES (@d, 1, '3', 30, 1, 21); SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@d", "Fitness month");
                lSubId = (int)lCommand.ExecuteScalar();
            }
            var lAdd = lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);

            lMember = new Member(mUser, lId, false);
            Assert.Equal(CheckInResultType.Success, lMember.CheckIn(false));
        }
        [Fact]
        public void EmployeeClubs_AreReplacedOnSave_AndLimitTheClubsTheEmployeeMayWorkFor()
        {
            int lEmpId;
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Employee.STEMP (name, firstname) VALUES ('Claes', 'Jan'); SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                lEmpId = (int)lCommand.ExecuteScalar();
            // EmployeeViewModel's save: the stored club links are replaced by the ticked clubs.
            var lEmployee = new Employee(mUser, lEmpId);
            lEmployee.AddClub(3);
            lEmployee.RemoveAllClubs();
            lEmployee.AddClub(1);
            lEmployee.AddClub(2);

            lEmployee = new Employee(mUser, lEmpId);
            Assert.Equal(new[] { 1, 2 }, lEmployee.Clubs.OrderBy(c => c));
            Assert.True(lEmployee.HasClubAccess(2));
            Assert.False(lEmployee.HasClubAccess(3));
        }

        [Fact]
        public void BarSale_IsBilledOnce_WithEveryLineOnTheBill()
        {
            int lMemberId = AddMember("Bart", "Janssens", "bart@example.org");
            Bill lBill = mUser.BillFactory.AddNewBill(7.5m, lMemberId, 1, 1, "tests");
            lBill.InsertItem(lBill.Amount, "tests", 0, DateTime.Today, null, "", 1, null);
            mUser.PaymentFactory.SellPosItem(lMemberId, 5m, null, 1, 1, 0, "Cola", 2, true, 1, 21m, 1, "tests", lBill.Id);
            mUser.PaymentFactory.SellPosItem(lMemberId, 2.5m, null, 1, 1, 0, "Water", 1, true, 1, 21m, 1, "tests", lBill.Id);

            lBill = new Bill(mUser, lBill.Id);
            Assert.Equal(2, lBill.SaleLineCount);
            Assert.Equal(lBill.Amount, lBill.SaleLineRows.Sum(x => x.amount));
            Assert.Single(mUser.BillFactory.GetBills(1, DateTime.Today, DateTime.Today.AddDays(1), lMemberId));
        }

        [Fact]
        public void SaleStepSearch_FindsTheDaysSteps_ByResultTypeAndClub()
        {
            int Scalar(string aSql)
            {
                using (SqlConnection lConnection = mUser.GetConnection())
                using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                    return (int)lCommand.ExecuteScalar();
            }
            var lDay = new DateTime(2031, 3, 5);
            int lEmp = Scalar("INSERT INTO Employee.STEMP (name, firstname) VALUES ('Maes', 'Eva')");
            int lSale = Scalar("INSERT INTO Sales.STSALE (firstname, lastname, owner_id) VALUES ('Lea', 'Dams', 2)");
            int lStep = Scalar("INSERT INTO Sales.STSTEP (description) VALUES ('Bellen')");
            int lResult = Scalar($"INSERT INTO Sales.STSTEPRESULT (description, result_type, step_id) VALUES ('Bereikt', 3, {lStep})");
            Scalar($"INSERT INTO Sales.STSALESTEP (sale_id, step_id, result_id, planned_for_emp_id, created_on) VALUES ({lSale}, {lStep}, {lResult}, {lEmp}, '2031-03-05T14:00:00')");

            var lFactory = mUser.SaleSaleFactory;
            var lFound = lFactory.GetDataStepsByQuery(lDay, lDay, 2, 3);
            Assert.Equal("Bellen", Assert.Single(lFound)._step);
            Assert.Equal("Eva Maes", lFound[0].planned_for_emp);
            Assert.Empty(lFactory.GetDataStepsByQuery(lDay, lDay, 2, 4));
            Assert.Empty(lFactory.GetDataStepsByQuery(lDay, lDay, 5, 0));
            Assert.Empty(lFactory.GetDataStepsByQuery(lDay.AddDays(-1), lDay.AddDays(-1), 0, 0));
        }

        [Fact]
        public void LeadsByType_CountsLeadsUnderTheirResultTypeName_AsTheDashboardReadsThem()
        {
            int Scalar(string aSql)
            {
                using (SqlConnection lConnection = mUser.GetConnection())
                using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                {
                    object lId = lCommand.ExecuteScalar();
                    return lId is DBNull ? 0 : (int)lId;
                }
            }
            Scalar("INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (43, 'Leads club', 1)");
            int lType = Scalar("INSERT INTO Sales.STSTEPRESULTTYPE (description) VALUES ('Walk-in')");
            Scalar($"INSERT INTO Sales.STSALE (firstname, owner_id, created_on, sale_source) VALUES ('A', 43, '2032-04-02', {lType}), ('B', 43, '2032-04-03', {lType})");

            object lData = ((System.Collections.Generic.IDictionary<string, object>)new Club(mUser, 43).GetLeadsByType(new DateTime(2032, 4, 1), new DateTime(2032, 5, 1)))["data"];
            Newtonsoft.Json.Linq.JToken lItem = Assert.Single(Newtonsoft.Json.Linq.JToken.FromObject(lData)["Items"]);
            Assert.Equal("Walk-in", (string)lItem["name"]);
            Assert.Equal(2, (int)lItem["value"]);
        }

        [Fact]
        public void Lead_KeepsItsHistory_StepsBackToItsLastStep_AndIsDeleted()
        {
            int Scalar(string aSql)
            {
                using (SqlConnection lConnection = mUser.GetConnection())
                using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                    return (int)lCommand.ExecuteScalar();
            }
            int lBegin = Scalar("INSERT INTO Sales.STSTEP (description, is_begin, step_type) VALUES ('Nieuwe lead', 1, 1)");
            mUser.Steps = null;
            var lSale = mUser.SaleSaleFactory.Add("Lea", "Dams", "", "", "", null, "", "0470000000", "lea@example.org", GenderType.Female, 1,
                "Eva", "", "", mUser.Steps.FindById(lBegin), false);
            lSale.InsertStep(mUser.Steps.FindById(lBegin), null, "Eva");
            int lSecond = lSale.GetLastSaleStep().Id;

            lSale.StepBack();
            Assert.NotEqual(lSecond, lSale.GetLastSaleStep().Id);
            Assert.Equal(1, new Drabezo.TorveNo.BusinessLayer.Sales.Sale(mUser, lSale.Id).SaleSteps().Count());
            Assert.NotEmpty(new SaleLoggings(mUser, lSale.Id).GetData().Rows);
            Assert.True(mUser.SaleSaleFactory.Delete(lSale.Id, "Eva"));
            Assert.False(mUser.SaleSaleFactory.ExistsId(lSale.Id));
        }

        [Fact]
        public void SalesAppointment_IsStoredInItsCalendar_ShownForEveryEmployee_AndReadBackById()
        {
            var lFeed = new Drabezo.TorveNo.BusinessLayer.Sales.SalesCalendarFeed(mUser);
            var lCalendar = mUser.SalesCalendarFactory.Add("Sales club", 46);
            var lItem = new Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem(mUser)
            {
                CalendarId = lCalendar.Id,
                StartTime = new DateTime(2032, 6, 8, 10, 0, 0),
                StopTime = new DateTime(2032, 6, 8, 10, 30, 0),
                EmployeeId = 7,
                CreatedBy = "Eva",
                Description = "Rondleiding"
            };
            lItem.Update("Eva");

            Assert.Equal("Rondleiding", new Drabezo.TorveNo.BusinessLayer.Sales.CalendarItem(mUser, lItem.Id).Description);
            string lShown = Newtonsoft.Json.JsonConvert.SerializeObject(lFeed.Load(lCalendar, 46, 0, new DateTime(2032, 6, 7), new DateTime(2032, 6, 9), false));
            Assert.Contains("Rondleiding", lShown);
        }

        [Fact]
        public void SalesCalendar_HasOnlyItsOwnEmployees()
        {
            var lFirst = mUser.SalesCalendarFactory.Add("Team A", 49);
            var lSecond = mUser.SalesCalendarFactory.Add("Team B", 49);
            lFirst.AddEmployee(8);

            Assert.Equal(8, Assert.Single(new Drabezo.TorveNo.BusinessLayer.Sales.CalendarEmployees(mUser, lFirst.Id).GetData()).emp_id);
            Assert.Empty(new Drabezo.TorveNo.BusinessLayer.Sales.CalendarEmployees(mUser, lSecond.Id).GetData());
        }

        [Fact]
        public void SentFolder_ListsTheClubsMessagesSentInThePeriod()
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Planner.STSENTITEMS (member_id, owner_id, recipient_address, sent_on, subject, message) VALUES " +
                "(0, 47, 'ann@example.org', '2032-07-01T09:00:00', 'Welkom', '<p>Hallo</p>'), (0, 47, 'bo@example.org', '2032-06-01T09:00:00', 'Oud', ''), " +
                "(0, 48, 'cas@example.org', '2032-07-01T10:00:00', 'Andere club', '')", lConnection))
                lCommand.ExecuteNonQuery();

            var lSent = mUser.SentItemsFactory.GetOverviewTableByDate(new DateTime(2032, 7, 1), new DateTime(2032, 7, 1), 47);
            Assert.Equal("Welkom", Assert.Single(lSent).text);
            Assert.Equal(1, mUser.SentItemsFactory.CountByDate(new DateTime(2032, 7, 1), new DateTime(2032, 7, 1), 47));
        }

        [Fact]
        public void InboxMessage_IsStoredWithSenderAndBody_AndListedForItsClubToday()
        {
            var lItem = mUser.InboxFactory.AddMessage("Vraag", "Mag ik proberen?", "lea@example.org", 51, "Lea Dams");

            Assert.Equal("Mag ik proberen?", new Drabezo.TorveNo.BusinessLayer.General.Mail.InboxItem(mUser, lItem.Id).Body);
            var lRow = Assert.Single(mUser.InboxFactory.GetTableByDate(DateTime.Today, DateTime.Today, 51));
            Assert.Equal(lItem.Id, lRow.message_id);
            Assert.Equal("lea@example.org", lRow.originator_address);
        }

        [Fact]
        public void OpeningHours_AreStored_AndReadBackForTheirClub()
        {
            var lAccesses = new ClubAccesses(mUser);
            lAccesses.AddNew();
            System.Data.DataRow lRow = lAccesses.GetData(false).Rows.Cast<System.Data.DataRow>().Last(r => r.RowState == System.Data.DataRowState.Added);
            lRow["owner_id"] = 7;
            lRow["day_of_week"] = 2;
            lRow["start_time"] = new TimeSpan(7, 0, 0);
            lRow["end_time"] = new TimeSpan(22, 30, 0);
            lAccesses.Update();

            var lBack = new ClubAccesses(mUser);
            lBack.Refresh(7);
            System.Data.DataRow lStored = Assert.Single(lBack.GetData(false).Rows.Cast<System.Data.DataRow>());
            Assert.Equal(2, lStored["day_of_week"]);
            Assert.Equal(new TimeSpan(22, 30, 0), lStored["end_time"]);
        }

        [Fact]
        public void BankBatchLines_TickedProcessed_SaveOnlyTheirOwnLine()
        {
            BankBatch lSepa = mUser.BankBatchFactory.Add("sepa", "BE00", "BIC", "", "tests", BankBatch.BankBatchType.BankBatchOut, 901);
            BankBatch lCoda = mUser.BankBatchFactory.Add("coda", "BE00", "BIC", "", "tests", BankBatch.BankBatchType.BankBatchIn, 902);
            // The same payment is exported in one batch and refused in the other.
            foreach (var lLine in new[] { new[] { lSepa.Id, 1, 55 }, new[] { lCoda.Id, 1, 55 }, new[] { lCoda.Id, 2, 0 } })
            {
                using (SqlConnection lConnection = mUser.GetConnection())
                using (var lCommand = new SqlCommand("INSERT INTO Member.STBANKBATCHLINE (batch_id, line_seq_no, line_type, line_total, owner_id, pay_sequence_no, processed) VALUES (@b, @s, 1, 10, 1, @p, 0)", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@b", lLine[0]);
                    lCommand.Parameters.AddWithValue("@s", lLine[1]);
                    lCommand.Parameters.AddWithValue("@p", lLine[2]);
                    lCommand.ExecuteNonQuery();
                }
            }

            var lLines = mUser.BankBatchFactory.GetLines(lCoda);
            lLines.Single(r => r.line_seq_no == 1).processed = true;
            mUser.BankBatchFactory.SaveLines(lCoda, lLines);

            var lCodaRead = mUser.BankBatchFactory.GetLines(lCoda);
            Assert.True(lCodaRead.Single(r => r.line_seq_no == 1).processed);
            Assert.False(lCodaRead.Single(r => r.line_seq_no == 2).processed);
            Assert.False(mUser.BankBatchFactory.GetLines(lSepa).Single().processed);
        }

        private object Scalar(string aSql, params object[] aArgs)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                for (int i = 0; i < aArgs.Length; i++) lCommand.Parameters.AddWithValue("@p" + i, aArgs[i]);
                return lCommand.ExecuteScalar();
            }
        }

        /// <summary>A month subscription of 30 for the member; returns its unpaid line (pay sequence).</summary>
        private int AddOpenSubscriptionLine(int aMemberId)
        {
            int lSubId = Convert.ToInt32(Scalar("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat) VALUES ('Fitness month', 1, '3', 30, 1, 21); SELECT CAST(SCOPE_IDENTITY() AS int)"));
            new Member(mUser, aMemberId, false).Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null);
            int lSeq = Convert.ToInt32(Scalar("SELECT MAX(pay_sequence) FROM Member.STMEMBERPAY WHERE member_id = @p0", aMemberId));
            Scalar("UPDATE Member.STMEMBERPAY SET remainder = 30 WHERE pay_sequence = @p0", lSeq);
            return lSeq;
        }

        [Fact]
        public void CodaImport_PaysTheSubscriptionItsStructuredMessageNames()
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club One', 1)");
            Scalar("UPDATE General.STDBPROFILE SET bank_account_nbr = 'BE68539007547034', bank_bic = 'GKCCBEBB', bank_creditor_id = 'BE12ZZZ0123456789' WHERE owner = 1");
            int lSeq = AddOpenSubscriptionLine(AddMember("Koen", "Peeters", "koen@example.org"));
            // One CODA movement of 30.000 with structured message 101 + the line's +++.../.../...+++ digits.
            string lMessage = ClubUtilities.CalculatedStructuredMsg(lSeq).Replace("+", "").Replace("/", "");
            string lCoda = "0000012\n21000100000" + new string(' ', 20) + "0000000000030000" + DateTime.Today.ToString("ddMMyy") + "001500001101" + lMessage + "\n";

            // CodaSearchView's import: the file becomes an incoming batch, which is processed.
            var lUser = new ConnectedUser(mUser.ConnectionString, "Tests");
            BankBatch lBatch = lUser.BankBatchFactory.Add("coda-1.cod", lUser.Clubs.FindByClubId(1), "tests", BankBatch.BankBatchType.BankBatchIn);
            lBatch.UpdateFileContent(lCoda);
            Assert.Single(lBatch.Process("Import CODA").PaidLines);
            Assert.Equal(0m, Convert.ToDecimal(Scalar("SELECT remainder FROM Member.STMEMBERPAY WHERE pay_sequence = @p0", lSeq)));
        }

        [Fact]
        public void SepaSelection_IsCollected_WrittenToTheFile_AndSettled()
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club One', 1)");
            Scalar("UPDATE General.STDBPROFILE SET bank_account_nbr = 'BE68539007547034', bank_bic = 'GKCCBEBB', bank_creditor_id = 'BE12ZZZ0123456789' WHERE owner = 1");
            int lId = AddMember("Sofie", "Wouters", "sofie@example.org");
            Scalar("UPDATE Member.STMEMBER SET fin_account_nbr = 'BE71096123456769', fin_company = 'GKCCBEBB', sepa_mandate_id = 'M-1', sepa_signature = '2024-01-02', owner = 1 WHERE member_id = @p0", lId);
            int lSeq = AddOpenSubscriptionLine(lId);

            // SubscriptionSepaWindow: preview of the selected lines, batch, file, then marked as paid.
            var lUser = new ConnectedUser(mUser.ConnectionString, "Tests");
            Club lClub = lUser.Clubs.FindByClubId(1);
            var lService = new SepaCollectionService(lUser);
            var lRequest = new SepaCollectionRequest { OwnerId = 1, PeriodEnd = DateTime.Today, CollectionDate = DateTime.Today.AddDays(3), PosDate = DateTime.Today, BatchName = "Batch 1", Employee = "tests", PosPointId = 1, ReferencePrefix = "", CommentSuffix = "", ClubNameANSI = "Club One" };
            SepaCollectionPreview lPreview = lService.PreviewSelection(new[] { lSeq }, lRequest);
            Assert.Equal(30m, Assert.Single(lPreview.Lines).Amount);
            BankBatch lBatch = lService.CreateSelectionBatch(lClub, lRequest, lPreview);
            SepaCollectionResult lResult = lService.WriteSelectionBatch(lBatch, lClub, lRequest, lPreview);
            Assert.Contains("BE71096123456769", System.Text.Encoding.UTF8.GetString(lResult.FileContent));
            lService.SettleSelectionBatch(lBatch, lClub, lRequest, lPreview, lResult);
            Assert.Equal(0m, Convert.ToDecimal(Scalar("SELECT remainder FROM Member.STMEMBERPAY WHERE pay_sequence = @p0", lSeq)));
        }

        [Fact]
        public void CodaSearch_WithoutATypeChoice_FindsTheClubsBatches()
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club One', 1)");
            BankBatch lBatch = mUser.BankBatchFactory.Add("coda-search", "BE00", "BIC", "", "tests", BankBatch.BankBatchType.BankBatchIn, 1);
            // CodaSearchView's empty type choice passes -1.
            var lFound = new ConnectedUser(mUser.ConnectionString, "Tests").BankBatchFactory.Search(DateTime.Today.AddDays(-1), DateTime.Today, 1, -1);
            Assert.Contains(lFound, r => r.batch_id == lBatch.Id);
        }

        [Fact]
        public void BillsAndPayments_FindTheBillAndItsPayment()
        {
            Bill lBill = mUser.BillFactory.AddNewBill(5m, AddMember("Bea", "Claes", "bea@example.org"), 1, 1, "tests");
            lBill.InsertItem(5m, "tests", 1, DateTime.Today, null, "", 1, null);
            // BillsAndPaymentsView: the bill search and the payment search of one bill.
            var lFilters = new[] { new FilterKeyValueOperator("BILLID", lBill.Id, FilterOperatorType.Equals) };
            Assert.Single(SearchQueries.Bills(mUser, 1, lFilters));
            Assert.Equal(5m, Assert.Single(SearchQueries.BillItems(mUser, 1, lFilters)).amount);
        }

            [Fact]
        public void HomeCheckIns_CompareWithTheTrendOfAWeekAgo()
        {
            int lId = AddMember("Wim", "Smets", "wim@example.org");
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1); " +
                "INSERT INTO Member.STMEMBERLOG (member_id, owner_id, visit_date) VALUES (@m, 1, @v); EXEC dbo.sp_update_trends @owner_id = 1, @days = 8", lConnection))
            {
                lCommand.Parameters.AddWithValue("@m", lId);
                lCommand.Parameters.AddWithValue("@v", mUser.Now.Date.AddDays(-7));
                lCommand.ExecuteNonQuery();
            }

            Assert.True(StartSummary.CheckInsToday(mUser, 1).CompareTo >= 1);
        }

            [Fact]
        public void HomeRegistrations_ShowTheDashboardPostsWithTheirMember()
        {
            int lId = AddMember("Noor", "Wouters", "noor@example.org");
            mUser.FeedFactory.Add("New member", lId, null, "", "tests", Feed.FeedType.Dashboard, 1);

            Feed lFeed = new Feeds(mUser, Feed.FeedType.Dashboard, 1, 7).Cast<Feed>().Single(f => f.MemberId == lId);
            Assert.Equal("Wouters Noor", lFeed.FullNameStartWithFamily);
        }

            [Fact]
        public void MemberLinks_AreSavedAndRemovedOneByOne()
        {
            int lMember = AddMember("Lea", "Maes", "lea@example.org");
            int lFirst = AddMember("Tom", "Maes", "tom@example.org");
            int lSecond = AddMember("Eva", "Maes", "eva@example.org");
            var lLinks = new MemberLinks(mUser, lMember);
            lLinks.AddNew(lFirst, "", "tests");
            lLinks.AddNew(lSecond, "", "tests");
            lLinks.Update();

            var lSaved = new MemberLinks(mUser, lMember);
            lSaved.Delete(lFirst);
            lSaved.Update();

            Assert.Equal(lSecond, new MemberLinks(mUser, lMember).GetData.Single().linked_member_id);
        }

            [Fact]
        public void MemberSuspension_IsStoredWithItsPeriod()
        {
            int lId = AddMember("Jan", "Goossens", "jan@example.org");
            int lSubId;
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, active) VALUES ('Suspend month', 3, '3', 30, 1, 21, 1); SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                lSubId = (int)lCommand.ExecuteScalar();
            var lMember = new Member(mUser, lId, false);
            lMember.Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(3), "", "", 1, "tests", false, null);
            int lSequence = SearchQueries.Subscriptions(mUser, 0, new[] { new FilterKeyValueOperator("MEMBERID", lId, FilterOperatorType.Equals) }).Single().pay_sequence;

            var lResult = lMember.Suspensions.AddSuspension(DateTime.Today.AddDays(10), DateTime.Today.AddDays(20), "holiday", new MemberSubscription(mUser, lSequence));

            Assert.True(lResult.ReturnCode == ReturnCodes.Success, lResult.Message);
            var lSuspension = new MemberSuspension(mUser, lResult.IdCreated);
            Assert.Equal(DateTime.Today.AddDays(10), lSuspension.BeginDate);
            Assert.Equal(DateTime.Today.AddDays(20), lSuspension.EndDate);
        }

            [Fact]
        public void StartLayout_IsKeptPerEmployeeSetting()
        {
            int lEmployeeId;
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Employee.STEMP (name, firstname, fullname, active) VALUES ('Home', 'Hanne', 'Hanne Home', 1); SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                lEmployeeId = (int)lCommand.ExecuteScalar();
            var lSettings = new Employee(mUser, lEmployeeId).EmployeeSettings;
            lSettings.AddSetting(EmployeeSettingsType.DesktopStartLayout, "{\"v\":1}", "tests");
            lSettings.AddSetting(EmployeeSettingsType.DesktopStartLayout, "{\"v\":2}", "tests");
            lSettings.AddSetting(EmployeeSettingsType.CalendarFeed, "{}", "tests");
            lSettings.DeleteSetting(EmployeeSettingsType.CalendarFeed);

            var lRead = new Employee(mUser, lEmployeeId).EmployeeSettings;
            Assert.Equal("{\"v\":2}", lRead.FindByType(EmployeeSettingsType.DesktopStartLayout).Value);
            Assert.Null(lRead.FindByType(EmployeeSettingsType.CalendarFeed));
        }

            [Fact]
        public void SubscriptionAction_NewOne_IsSaved()
        {
            var lActions = new Actions(mUser);
            int lBefore = lActions.GetData.Count;
            ClubAction lAction = lActions.AddNew("tests");
            lAction.FixedPerPlace = false;
            lActions.Update();

            Assert.Equal(lBefore + 1, new Actions(mUser).GetData.Count);
        }

            [Fact]
        public void SubscriptionAction_UsedByAMember_CountsForThatMemberOnly()
        {
            int lUser = AddMember("Ine", "Claes", "ine@example.org");
            int lOther = AddMember("Bram", "Claes", "bram@example.org");
            var lActions = new Actions(mUser);
            ClubAction lNew = lActions.AddNew("tests");
            lActions.Update();
            ClubAction lAction = new Actions(mUser).FindById(lNew.Id);

            lAction.SetUsedOn(lUser);
            lAction.SetUsedOn(lUser);

            Assert.True(lAction.IsUsedByMember(lUser));
            Assert.False(lAction.IsUsedByMember(lOther));
            Assert.Equal(2, lAction.GetUses().Count);
        }

        [Fact]
        public void SubscriptionClubs_KeepTheirCheckInChoice()
        {
            Subscription lSubscription = mUser.SubscriptionFactory.Add("Club choice", 1, "3", true, 30m, false, null, 1, 21m, null, "3", null, null, null, "", 0, true, 0, 1, 0, true, 0, 0, null, null, null, 0, false, false, 0, "", "", null, null, null, 1, true, null, 0, "");
            lSubscription.SetClubs(new[] { (1, true, true), (2, true, false) }, "tests");

            Assert.True(new Subscription(mUser, lSubscription.Id).get_HasClubAccessCheckIn(1));
            Assert.False(new Subscription(mUser, lSubscription.Id).get_HasClubAccessCheckIn(2));
        }

            [Fact]
        public void SubscriptionSearch_FindsTheMembersLine()
        {
            int lId = AddMember("Sam", "Claes", "sam@example.org");
            int lSubId;
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat) VALUES (@d, 1, '3', 30, 1, 21); SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@d", "Search month");
                lSubId = (int)lCommand.ExecuteScalar();
            }
            var lAdd = new Member(mUser, lId, false).Subscriptions.AddSubscription(lSubId, 1, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);

            var lFound = SearchQueries.Subscriptions(mUser, 0, new[] { new FilterKeyValueOperator("MEMBERID", lId, FilterOperatorType.Equals) });
            Assert.Equal(lSubId, lFound.Single().sub_id);
        }

            [Fact]
        public void SubscriptionType_KeepsItsLinkedActions()
        {
            Subscription lSubscription = mUser.SubscriptionFactory.Add("Action month", 1, "3", true, 30m, false, null, 1, 21m, null, "3", null, null, null, "", 0, true, 0, 1, 0, true, 0, 0, null, null, null, 0, false, false, 0, "", "", null, null, null, 1, true, null, 0, "");
            var lActions = new Actions(mUser);
            ClubAction lFirst = lActions.AddNew("tests");
            ClubAction lSecond = lActions.AddNew("tests");
            lActions.Update();

            var lTable = lSubscription.get_Actions(1);
            foreach (int lActionId in new[] { lFirst.Id, lSecond.Id })
            {
                var lRow = lTable.NewSTSUBACTIONRow();
                lRow.sub_id = lSubscription.Id;
                lRow.owner_id = 1;
                lRow.action_id = lActionId;
                lTable.Rows.Add(lRow);
            }
            lSubscription.set_Actions(1, lTable);

            Assert.Equal(new[] { lFirst.Id, lSecond.Id }.OrderBy(i => i), new Subscription(mUser, lSubscription.Id).get_Actions(1).Select(r => r.action_id).OrderBy(i => i));
        }

        [Fact]
        public void SubscriptionEndingYearlyOn29February_GetsTheLastDayOfFebruary()
        {
            int lSubId = Convert.ToInt32(Scalar("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, fixed_enddate) VALUES (@p0, 1, '3', 30, 1, 21, '2020-02-29'); SELECT CAST(SCOPE_IDENTITY() AS int)", "Season to February"));

            DateTime lEnd = new Subscription(mUser, lSubId).FixedEndDate.Value;
            Assert.Equal(new DateTime(lEnd.Year, 2, DateTime.DaysInMonth(lEnd.Year, 2)), lEnd);
        }

        [Fact]
        public void Discount_AddedBeforeAnotherIsDeleted_IsStillSaved()
        {
            // The discounts window: a discount is added, another one is deleted, then the window saves.
            var lActions = new Actions(mUser);
            ClubAction lOld = lActions.AddNew("tests");
            lOld.Description = "Spring 37E";
            lActions.Update();
            int lOldId = Convert.ToInt32(Scalar("SELECT action_id FROM Member.STACTION WHERE action_name = 'Spring 37E'"));

            lActions.AddNew("tests").Description = "Summer 37E";
            lActions.Delete(lOldId);
            lActions.Update();

            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM Member.STACTION WHERE action_name = 'Summer 37E'")));
        }

        [Fact]
        public void ClubWithACompanyNameButNoVatNumber_IsLinkedToItsOwnCompany_NotToAnotherWithoutVatNumber()
        {
            Scalar("INSERT INTO General.STCOMPANYPROFILE (company_name, vat_number, country, bank_account_nbr) VALUES ('Other Gym BV', '', 'BE', 'BE68539007547034')");
            Scalar("INSERT INTO General.STCOMPANYPROFILE (company_name, vat_number, country, bank_account_nbr) VALUES ('Gym 61 BV', '', 'BE', 'BE71096123456769')");
            Scalar("INSERT INTO General.STDBPROFILE (owner, name, active, company_name, country) VALUES (61, 'Gym 61', 1, 'Gym 61 BV', 'BE')");

            // The clubs as the programs load them after the logon.
            Club lClub = new ConnectedUser(mUser.ConnectionString, "Tests").Clubs.FindByClubId(61);

            Assert.Equal("Gym 61 BV", lClub.CompanyProfile.Description);
        }

        [Fact]
        public void BilledAmountTrend_CountsAnOpenMembershipOnAPlanWithoutPayPeriod_AtItsAmount()
        {
            // A plan without a pay period (0) and one member on it since January, with no end date.
            int lSubId = Convert.ToInt32(Scalar("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, is_member_active, pay_period_months) VALUES ('Open plan 9411', 1, '3', 40, 1, 1, 0); SELECT CAST(SCOPE_IDENTITY() AS int)"));
            int lMember = AddMember("Olga", "Open", "olga9411@example.org");
            Scalar("INSERT INTO Member.STMEMBERPAY (member_id, sub_id, owner_id, sub_type, sub_begin, amount) VALUES (@p0, @p1, 9411, 1, @p2, 40)", lMember, lSubId, new DateTime(2031, 1, 1));

            // The subscriptions dashboard reads the average billed amount per month of the club.
            DateTime lFrom = new DateTime(2031, 2, 1), lTo = new DateTime(2031, 3, 31);
            MonthlyBilledAmountResult lBilled = new Trends(mUser, lFrom, lTo, 9411, false, true).GetMonthlyBilledAmountData(lFrom, lTo, 9411);

            Assert.Equal(new[] { 40m, 40m }, lBilled.AvgAmounts);
        }

        [Fact]
        public void CreditNoteDraft_OfAnInvoiceWithASettledAdvance_StillCreditsTheInvoiceTotalWhenSavedAgain()
        {
            Scalar("INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (71, 'Club 71', 1)");
            int lRelationId = Convert.ToInt32(Scalar("INSERT INTO Pos.STINVOICERELATION (description, active, owner_id, invoice_type, creditnote_type) VALUES ('Dossier 71', 1, 0, 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)"));
            // The credit note draft of invoice 710002 (121 incl. vat less a settled advance of 60.50): the advance line is credited back positive.
            Scalar("INSERT INTO Pos.STINVOICE (invoice_id, customer, valid_from, valid_to, amount, remainder, vat, relation_id, invoice_type, owner_id, draft_ref, credit_for_invoice_id) VALUES (-710001, 'Lea Dams', '2031-03-01', '2031-03-01', -60.50, -60.50, -10.50, @p0, 1, 71, 1, 710002)", lRelationId);
            Scalar("INSERT INTO Pos.STINVOICELINE (invoice_id, line_seq_no, description, quantity, unit_price, reduction_perc, vat, line_total) VALUES (-710001, 1, 'Personal training', 1, -100, 0, 21, -100)");
            Scalar("INSERT INTO Pos.STINVOICELINE (invoice_id, line_seq_no, description, quantity, unit_price, reduction_perc, vat, line_total, advance_invoice_id) VALUES (-710001, 2, 'Advance', 1, 50, 0, 21, 50, 710001)");

            var lDrafts = new InvoiceDrafts(mUser);
            InvoiceDraftModel lDraft = lDrafts.Load(-710001);
            lDraft.Note = "Credited in full";
            lDrafts.Save(lDraft, null);

            Assert.Equal(-60.50m, Convert.ToDecimal(Scalar("SELECT amount FROM Pos.STINVOICE WHERE invoice_id = -710001")));
        }

        [Fact]
        public void NewHtmlText_EditedAfterItsFirstSave_KeepsTheEdit()
        {
            var lText = new Html(mUser) { HtmlId = "welcome71", LanguageId = "nl", Description = "Welcome", HTML = "<p>Hallo</p>", OwnerId = 71 };
            lText.Update("Eva");

            lText.HTML = "<p>Welkom</p>";
            lText.Update("Eva");

            Assert.Equal("<p>Welkom</p>", Scalar("SELECT html FROM General.STHTML WHERE html_id = 'welcome71' AND lang_id = 'nl' AND owner_id = 71"));
        }

        [Fact]
        public void LoggedRequest_WithSecretsInArrays_KeepsThemOutOfTheLog()
        {
            string lLine = LogRedactor.SerializeForLog(new { user = "eva", passwords = new[] { "Hunter2x" }, notes = new[] { "first login", "password=Hunter3x" } });

            Assert.DoesNotContain("Hunter2x", lLine);
            Assert.DoesNotContain("Hunter3x", lLine);
            Assert.Contains("first login", lLine);
        }

        [Fact]
        public void PontoAccountAdded_ToAnOrganisation_ListsOnlyThatOrganisationsAccounts()
        {
            Scalar("INSERT INTO General.STPONTOACCOUNT (org_id, account_id, account_name, status, interface_type, owner_id) VALUES ('org-72b', 'acc-72b', 'Other club bank', 'new', 1, 72)");
            var lAccounts = new Drabezo.TorveNo.BusinessLayer.Integrations.Ponto.PontoAccounts(mUser, "org-72a");

            lAccounts.Add("Club bank", "org-72a", "acc-72a", "BE68539007547034", "", 1, 72, new DateTime(2032, 1, 1));

            Assert.Equal(new[] { "acc-72a" }, lAccounts.Select(a => a.AccountId));
        }

        [Fact]
        public void NewInvoiceDraft_IsSavedInTheInitialStatus()
        {
            Scalar("INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (73, 'Club 73', 1)");
            int lRelationId = Convert.ToInt32(Scalar("INSERT INTO Pos.STINVOICERELATION (description, active, owner_id, invoice_type, creditnote_type) VALUES ('Dossier 73', 1, 0, 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)"));
            int lStatusId = Convert.ToInt32(Scalar("INSERT INTO Pos.STINVOICESTATUS (status_name, active, initial, auto_codabox) VALUES ('New', 1, 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)"));

            var lModel = new InvoiceDraftModel { DocType = 1, OwnerId = 73, RelationId = lRelationId, Customer = "Tom Vos", Date = new DateTime(2031, 4, 1), DueDate = new DateTime(2031, 4, 30) };
            InvoiceDraftSaved lSaved = new InvoiceDrafts(mUser).Save(lModel, null);

            Assert.Equal(lStatusId, Convert.ToInt32(Scalar("SELECT status FROM Pos.STINVOICE WHERE invoice_id = @p0", lSaved.Id)));
            Assert.True(mUser.InvoiceStatusses.Items.Single(s => s.Id == lStatusId).AutoCodabox);
        }

        [Fact]
        public void ActionAllowedZipCode_WithASpace_LetsAMemberWithThatZipThrough()
        {
            var lRequirements = new ActionRequirements(mUser);
            lRequirements.Save(9417, ActionRequirements.FieldZip, "SW1, SW11 1AA", "tests");

            Assert.True(ActionRequirements.ZipAllowed("SW11 1AA", lRequirements.Get(9417).AllowedZipCodes));
        }

        [Fact]
        public void OldAppMenu_CopiedIntoTheNewMenus_KeepsItsChildrenUnderTheirCopiedParents()
        {
            Scalar("DELETE FROM General.STAPP");
            const string cInsert = "INSERT INTO General.STAPP (parent_item_id, position, title, content, app_type, menu_icon_url, dashboard_icon_url, favorite, login_needed, owner_id, emp_login, show_on_toolbar, user_type) VALUES (@p0, 1, @p1, '', @p2, '', '', 0, 1, 0, 0, 0, 0); SELECT CAST(SCOPE_IDENTITY() AS int)";
            int lClub = Convert.ToInt32(Scalar(cInsert, DBNull.Value, "Club 18", (int)Apps.AppType.AppHTML));
            Scalar(cInsert, lClub, "Hours 18", (int)Apps.AppType.AppHTML);
            // A main menu is left out of the new menus; its child comes along at the top.
            int lMain = Convert.ToInt32(Scalar(cInsert, DBNull.Value, "Main 18", (int)Apps.AppType.MainMenu));
            Scalar(cInsert, lMain, "Shop 18", (int)Apps.AppType.Webshop);

            mUser.Apps = null;
            mUser.Apps.AddDefaultMenusCore(0);

            Assert.Equal(Scalar("SELECT item_id FROM General.STAPP WHERE title = 'Club 18' AND user_type = 1"), Scalar("SELECT parent_item_id FROM General.STAPP WHERE title = 'Hours 18' AND user_type = 1"));
            Assert.Equal(DBNull.Value, Scalar("SELECT parent_item_id FROM General.STAPP WHERE title = 'Shop 18' AND user_type = 1"));
        }

        [Fact]
        public void BillItem_LoadedByItsId_IsThatItem_AndSavesItsOwnAmount()
        {
            Bill lBill = mUser.BillFactory.AddNewBill(12m, AddMember("Bo", "Items", "bo19@example.org"), 1, 1, "tests");
            lBill.InsertItem(5m, "tests", 1, DateTime.Today, null, "", 1, null);
            lBill.InsertItem(7m, "tests", 1, DateTime.Today, null, "", 1, null);
            int lSecond = Convert.ToInt32(Scalar("SELECT MAX(bill_item_id) FROM Pos.STBILLITEMS WHERE bill_id = @p0", lBill.Id));

            var lItem = new BillItem(mUser, lSecond);
            Assert.Equal(7m, lItem.Amount);
            lItem.Amount = 8m;
            lItem.Save();

            Assert.Equal(new[] { 5m, 8m }, SearchQueries.BillItems(mUser, 1, new[] { new FilterKeyValueOperator("BILLID", lBill.Id, FilterOperatorType.Equals) }).Select(r => r.amount).OrderBy(a => a));
        }

        [Fact]
        public void Coupon_NoteSetBeforeARedemption_IsStillSavedByUpdate()
        {
            Coupon lCoupon = mUser.CouponFactory.Add(20m, "tests", "", null, 0, null, null, null);
            lCoupon.Note = "Birthday 20";
            Assert.True(lCoupon.SubstractAmount(5m));
            lCoupon.Update();

            var lStored = new Coupon(mUser, lCoupon.Id);
            Assert.Equal("Birthday 20", lStored.Note);
            Assert.Equal(15m, lStored.Remainder);
        }

        [Fact]
        public void NewClosedDay_EditedAndSavedAgain_KeepsTheEdit()
        {
            var lDay = new Day(mUser) { OwnerId = 2117, DayType = ClubClosedType.Holiday, ValidFrom = new DateTime(2031, 12, 25), ValidUntil = new DateTime(2031, 12, 25) };
            lDay.Update("tests");
            lDay.ValidUntil = new DateTime(2031, 12, 26);
            lDay.Update("tests");

            Assert.Equal(new DateTime(2031, 12, 26), Convert.ToDateTime(Scalar("SELECT valid_to FROM General.STDAY WHERE owner_id = 2117")));
        }

        [Fact]
        public void LeadAppointment_OpenedByItsStepId_IsReplannedOnThatStep()
        {
            int lBegin = Convert.ToInt32(Scalar("INSERT INTO Sales.STSTEP (description, is_begin, step_type) VALUES ('Intake', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)"));
            mUser.Steps = null;
            var lSale = mUser.SaleSaleFactory.Add("Nele", "Maes", "", "", "", null, "", "0470000000", "nele@example.org", GenderType.Female, 1,
                "Eva", "", "", mUser.Steps.FindById(lBegin), false);
            lSale.InsertStep(mUser.Steps.FindById(lBegin), null, "Eva", new DateTime(2032, 9, 1, 10, 0, 0));
            int lAppointment = lSale.GetLastSaleStep().Id;

            // LeadViewModel.OpenAgendaRow: the agenda row carries the step id of the appointment.
            var lStep = new Drabezo.TorveNo.BusinessLayer.Sales.SaleStep(mUser, lAppointment);
            lStep.PlannedDate = new DateTime(2032, 9, 2, 14, 0, 0);
            lStep.Update("Eva");

            Assert.Equal(lSale.Id, lStep.SaleId);
            Assert.Equal(new DateTime(2032, 9, 2, 14, 0, 0), Convert.ToDateTime(Scalar("SELECT planned_date FROM Sales.STSALESTEP WHERE salestep_id = @p0", lAppointment)));
        }

        [Fact]
        public void NewSalesCalendars_SavedByTwoUsersAtOnce_EachGetTheirOwnId()
        {
            // Two users, each in their own session, save new sales calendars at the same time.
            var lSaved = new System.Collections.Concurrent.ConcurrentBag<Drabezo.TorveNo.BusinessLayer.Sales.Calendar>();
            System.Threading.Tasks.Task[] lUsers = Enumerable.Range(0, 2).Select(u => System.Threading.Tasks.Task.Run(() =>
            {
                var lUser = new ConnectedUser(mUser.ConnectionString, "Tests");
                for (int i = 0; i < 25; i++)
                {
                    var lCalendar = new Drabezo.TorveNo.BusinessLayer.Sales.Calendar(lUser) { Description = "Team " + u + "." + i, OwnerId = 50, StartHour = 9, StartMinute = 0, StopHour = 22, StopMinute = 0 };
                    lCalendar.Update();
                    lSaved.Add(lCalendar);
                }
            })).ToArray();
            System.Threading.Tasks.Task.WaitAll(lUsers);

            foreach (var lCalendar in lSaved)
                Assert.Equal(lCalendar.Description, Scalar("SELECT description FROM Sales.STCALENDAR WHERE sale_cal_id = @p0", lCalendar.Id));
        }

        [Fact]
        public void NewWorkout_EditedAfterItsFirstSave_KeepsTheEdit()
        {
            var lScheme = new Scheme(mUser) { Description = "Legs 31", OwnerId = 51 };
            lScheme.Update();
            lScheme.Description = "Legs and core 31";
            lScheme.Update();

            Assert.Equal("Legs and core 31", Scalar("SELECT description FROM Fitness.STSCHEME WHERE scheme_id = @p0", lScheme.Id));
        }

        [Fact]
        public void CopiedWorkout_KeepsItsWeeksAndProgression()
        {
            int lCoachId = Convert.ToInt32(Scalar("INSERT INTO Employee.STEMP (name, firstname, fullname, active) VALUES ('Coach', 'Cas', 'Cas Coach', 1); SELECT CAST(SCOPE_IDENTITY() AS int)"));
            var lScheme = new Scheme(mUser) { Description = "Strength 12", OwnerId = 53, Weeks = 12, Progression = "linear" };
            lScheme.Update();

            Scheme lCopy = lScheme.CopyWorkout("Strength 12 (copy)", new Employee(mUser, lCoachId));
            Assert.Equal(12, lCopy.Weeks);
            Assert.Equal("linear", lCopy.Progression);
        }

        [Fact]
        public void NewWorkouts_SavedByTwoCoachesAtOnce_EachGetTheirOwnId()
        {
            // Two coaches, each in their own session, save new workouts at the same time.
            var lSaved = new System.Collections.Concurrent.ConcurrentBag<Scheme>();
            System.Threading.Tasks.Task[] lCoaches = Enumerable.Range(0, 2).Select(c => System.Threading.Tasks.Task.Run(() =>
            {
                var lCoach = new ConnectedUser(mUser.ConnectionString, "Tests");
                for (int i = 0; i < 25; i++)
                {
                    var lScheme = new Scheme(lCoach) { Description = "Workout " + c + "." + i, OwnerId = 52 };
                    lScheme.Update();
                    lSaved.Add(lScheme);
                }
            })).ToArray();
            System.Threading.Tasks.Task.WaitAll(lCoaches);

            foreach (Scheme lScheme in lSaved)
                Assert.Equal(lScheme.Description, Scalar("SELECT description FROM Fitness.STSCHEME WHERE scheme_id = @p0", lScheme.Id));
        }

        [Fact]
        public void ClubOrders_OfTheLastHours_WithoutASource_AreOnlyThatClubsOrders()
        {
            int lMemberId = AddMember("Olga", "Orders", "olga26@example.org");
            Order lOwn = mUser.OrderFactory.Add(lMemberId, 2601, string.Empty, "Eva", "Tafel 1");
            Order lOwnBooker = mUser.OrderFactory.Add(lMemberId, 2601, string.Empty, "TABLEBOOKER", "Tafel 2");
            Order lOther = mUser.OrderFactory.Add(lMemberId, 2602, string.Empty, "Eva", "Tafel 3");

            var lIds = new Orders(mUser, 2601, 24).Items.Select(o => o.Id).ToList();
            Assert.Contains(lOwn.Id, lIds);
            Assert.Contains(lOwnBooker.Id, lIds);
            Assert.DoesNotContain(lOther.Id, lIds);
        }

        [Fact]
        public void TillArticle_WithAPartWithoutVat_CountsThatPartInFullExVat()
        {
            // 121 at 21% is 100 ex VAT; the 10 deposit at 0% holds no VAT.
            var lItem = new PosItem(mUser) { Cost1 = 121m, Vat1 = 21m, Cost2 = 10m, Vat2 = 0m };

            Assert.Equal(110m, lItem.TotalCostExVat);
        }

        [Fact]
        public void SubscriptionLine_HiddenWithoutADate_IsHiddenInTheDatabase()
        {
            int lSeq = AddOpenSubscriptionLine(AddMember("Hilde", "Hidden", "hilde65@example.org"));

            new MemberSubscription(mUser, lSeq).MarkForRemoval(true);

            Assert.IsType<DateTime>(Scalar("SELECT deleted FROM Member.STMEMBERPAY WHERE pay_sequence = @p0", lSeq));
        }

        [Fact]
        public void SubSource_WithALongDescription_IsAddedOnce()
        {
            var lSources = new Drabezo.TorveNo.BusinessLayer.Sales.SubConfigItems(mUser);
            string lLong = "Flyer handed out at the spring open day in the city park 66";

            var lFirst = lSources.GetOrAddSubSource(6601, lLong, "tests");

            Assert.Equal(lFirst.Id, lSources.GetOrAddSubSource(6601, lLong, "tests").Id);
        }

        [Fact]
        public void InactiveMembersChart_CountsJoinersOfAWeeksLastDay_InThatWeek()
        {
            Scalar("INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (67, 'Club 67', 1)");
            // Three joiners counted at 10 o'clock on 8 May, the last day of the month's first week.
            Scalar("INSERT INTO General.STTRENDS (created_on, owner_id, total_members, active_members, active_members_turncard, nbr_checkins, joiners, leavers) VALUES ('2031-05-08T10:00:00', 67, 0, 0, 0, 0, 3, 0)");

            DateTime lFrom = new DateTime(2031, 5, 1), lTo = new DateTime(2031, 5, 31);
            object lChart = new Trends(new ConnectedUser(mUser.ConnectionString, "Tests"), lFrom, lTo, 67).GetInActiveMemberAnalyticData(lFrom, lTo, ChartDateFilterEnum.thismonth);

            var lData = Newtonsoft.Json.Linq.JToken.Parse((string)Newtonsoft.Json.Linq.JToken.FromObject(lChart)["Data"]);
            Assert.Equal(3, (int?)lData["datasub"]?[0]);
        }

        [Fact]
        public void InactiveMembersChart_OfADay_CountsATrendStoredWithoutJoiners()
        {
            Scalar("INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (69, 'Club 69', 1)");
            Scalar("INSERT INTO General.STTRENDS (created_on, owner_id, total_members, active_members, active_members_turncard, nbr_checkins, leavers) VALUES ('2031-05-20', 69, 0, 0, 0, 0, 2)");

            DateTime lDay = new DateTime(2031, 5, 20);
            object lChart = new Trends(new ConnectedUser(mUser.ConnectionString, "Tests"), lDay, lDay, 69).GetInActiveMemberAnalyticData(lDay, lDay, ChartDateFilterEnum.today);

            var lData = Newtonsoft.Json.Linq.JToken.Parse((string)Newtonsoft.Json.Linq.JToken.FromObject(lChart)["Data"]);
            Assert.Equal(2, (int?)lData["dataunsub"]?[0]);
        }

        [Fact]
        public void ReservationsPie_CountsEachTrendUnderItsReservationRange()
        {
            Scalar("INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (68, 'Club 68', 1)");
            Scalar("INSERT INTO General.STTRENDS (created_on, owner_id, total_members, active_members, active_members_turncard, nbr_checkins, reservations) VALUES ('2031-06-02', 68, 0, 0, 0, 0, 2), ('2031-06-03', 68, 0, 0, 0, 0, 2), ('2031-06-04', 68, 0, 0, 0, 0, 5)");

            DateTime lFrom = new DateTime(2031, 6, 1), lTo = new DateTime(2031, 6, 30);
            object lChart = new Trends(new ConnectedUser(mUser.ConnectionString, "Tests"), lFrom, lTo, 68).GetReservationsPieChartData(lFrom, lTo, ChartDateFilterEnum.last30days);

            var lSlices = Newtonsoft.Json.Linq.JToken.Parse((string)Newtonsoft.Json.Linq.JToken.FromObject(lChart)["Data"])["lDoughnutData"];
            Assert.Equal(new[] { 2, 1 }, new[] { (int)lSlices[1]["text"], (int)lSlices[2]["text"] });
        }
    }
}
