using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The bar's jobs (016 ClubBarTenderWpf, 009 ClubBarTender) behind the logon: the 004 calls their view models and
    /// forms make, with the arguments they pass, on a ConnectedUser over the SQL Server stand-in. 016's view models derive
    /// from a BaseViewModel with a WPF field and 009's Main holds the WPF ClubLogon field: Mono loads neither.
    /// </summary>
    [Collection("Database")]
    public class BarTenderTests
    {
        private readonly SqlServerFixture mDatabase;
        private readonly ConnectedUser mUser;

        public BarTenderTests(SqlServerFixture aDatabase)
        {
            mDatabase = aDatabase;
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private int Scalar(string aSql, params object[] aValues)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                for (int i = 0; i < aValues.Length; i++)
                    lCommand.Parameters.AddWithValue("@p" + i, aValues[i] ?? DBNull.Value);
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }

        private int AddEmployee(string aName, bool aBarTender, int? aLoginCode = null)
        {
            // Rights are one character per position of access_level; position 22 is the bar.
            int lAccessId = Scalar("INSERT INTO Employee.STACCESS (access_level, description) VALUES (@p0, @p1); SELECT CAST(SCOPE_IDENTITY() AS int)",
                new string('0', 22) + (aBarTender ? "1" : "0"), aName);
            return Scalar("INSERT INTO Employee.STEMP (name, firstname, fullname, access_id, active, login_code) VALUES (@p0, 'Bar', @p1, @p2, 1, @p3); SELECT CAST(SCOPE_IDENTITY() AS int)",
                aName, "Bar " + aName, lAccessId, aLoginCode);
        }

        private int AddMember(string aFirstName, string aName)
        {
            int? lId = null;
            mUser.MemberFactory.AddMember(ref lId, "", aFirstName, aName, "Street 1", "9000", "Gent", new DateTime(1985, 3, 2),
                "", "0470000001", aFirstName.ToLower() + "." + aName.ToLower() + "@example.org", "", "nl", GenderType.Female, "tests", 1);
            return lId.Value;
        }

        /// <summary>A club of its own for the drawer tests (inactive, so the stock of the others stays per item).</summary>
        private Club BarClub(ConnectedUser aUser)
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = @p0) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (@p0, 'Bar club', 0); SELECT 0", BarClubId);
            return new Club(aUser, BarClubId);
        }

        private const int BarClubId = 91;

        private int AddPosItem(string aName, decimal aPrice, int aStock)
        {
            return Scalar("INSERT INTO Pos.STPOSITEM (pos_name, cost, cost1, vat1, revenue_id, stock, min_stock, stock_mode, active) VALUES (@p0, @p1, @p1, 21, 1, @p2, 0, 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)",
                aName, aPrice, aStock);
        }

        [Fact]
        public void Bartender_LogsInWithPasswordOrLoginCode_OnlyWithTheBarRight()
        {
            int lBarId = AddEmployee("Tapper", true, 4711);
            int lDeskId = AddEmployee("Desk", false);
            mUser.Employees.FindById(lBarId).SetPassword("tap-2024");
            mUser.Employees.FindById(lDeskId).SetPassword("desk-2024");

            // EmployeeLoginFormUserControlViewModel.CheckPassword / MainViewModel.CheckInEmployee with what was typed.
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            Assert.Equal(lBarId, lBar.Employees.FindByPasswordBartender("tap-2024")?.EmployeeId);
            Assert.Equal(lBarId, lBar.Employees.FindByPasswordBartender("4711")?.EmployeeId);
            Assert.Null(lBar.Employees.FindByPasswordBartender("tap-2025"));
            Assert.Null(lBar.Employees.FindByPasswordBartender("desk-2024"));
        }

        [Fact]
        public void Credit_ToppedUp_ThenSpentOnASale_LeavesTheRest()
        {
            int lMemberId = AddMember("Lien", "Claes");
            // CalculationViewModel (add-credit line paid with a pay method): the top-up.
            var lMember = new Member(mUser, lMemberId);
            lMember.AddCredit(25m, 1, " ", "Bar Tapper", 1, 1);

            // MainViewModel.PayItemsWithCredit: the bill, a debit per article and its sale line on that credit sequence.
            lMember = new Member(mUser, lMemberId);
            Bill lBill = mUser.BillFactory.AddNewBill(7.5m, lMemberId, 1, 1, "Bar Tapper");
            lBill.InsertItem(lBill.Amount, "Bar Tapper", 0, DateTime.Today, null, "", 1);
            int lSequence = lMember.AddCredit(-7.5m, null, "Spritz", "Bar Tapper", 1, 1);
            mUser.TableAdapters.MemberPosTableAdapter.InsertItem(lMemberId, 7.5m, DateTime.Now, lSequence, null, 1, 0, "Spritz", 1, "", "Bar Tapper", true, null, 1, 21m, "", 1,
                null, null, null, null, 7.5m, null, null, null, null, null, null, null, null, lBill.Id, null, null, null, null, null, null, null, null, null);

            Assert.Equal(17.5m, new Member(mUser, lMemberId).Credit);
            Assert.Equal(new[] { 25m, -7.5m }, new MemberCredits(mUser, lMemberId).Items.OrderBy(c => c.Id).Select(c => c.Amount));
            Assert.Equal(lSequence, Scalar("SELECT credit_sequence_no FROM Member.STMEMBERPOS WHERE member_id = @p0 AND bill_id = @p1", lMemberId, lBill.Id));
        }

        [Fact]
        public void GiftCard_Bought_ThenSpentUntilItIsEmpty()
        {
            int lMemberId = AddMember("Tom", "Wouters");
            // CalculationViewModel, gift-card line: the coupon, then its sale booked with the coupon as coupon_buy_id.
            Bill lBill = mUser.BillFactory.AddNewBill(20m, lMemberId, 1, 1, "Bar Tapper");
            Coupon lCoupon = mUser.CouponFactory.Add(20m, "Bar Tapper", "", null, 0, null, null, null);
            mUser.PaymentFactory.PayPosItem(0, "Gift card", 1, 20m, 1, 0, 1, 1, "Bar Tapper", 1, null, null, null, lCoupon.Id, true, null, null, "coupon #" + lCoupon.Id, lBill.Id);
            Assert.Equal("Gift card", Scalar("SELECT COUNT(*) FROM Member.STMEMBERPOS WHERE coupon_buy_id = @p0 AND item_name = 'Gift card' AND amount = 20", lCoupon.Id) == 1 ? "Gift card" : "no sale line");

            // CouponUseFormUserControlViewModel.Verify reads the typed key; SellItemAsync spends it on a sale.
            var lUsed = new Coupon(mUser, lCoupon.Key);
            Assert.True(lUsed.ValidTo.Date >= DateTime.Today && lUsed.Remainder == 20m);
            Assert.True(lUsed.SubstractAmount(7.5m));
            int lCouponPay = mUser.PayMethods.GetPayMethodCoupon().Id;
            mUser.TableAdapters.MemberPosTableAdapter.InsertItem(lMemberId, 7.5m, DateTime.Now, null, lCouponPay, 1, 0, "Spritz", 1, "", "Bar Tapper", true, null, 1, 21m, "", 1,
                null, null, null, null, 7.5m, null, null, null, null, null, lUsed.Id, null, null, lBill.Id, null, null, null, null, null, null, null, null, null);

            Assert.Equal(12.5m, new Coupon(mUser, lCoupon.Key).Remainder);
            Assert.False(new Coupon(mUser, lCoupon.Key).SubstractAmount(15m));
            Assert.Equal(lCouponPay, Scalar("SELECT pay_id FROM Member.STMEMBERPOS WHERE coupon_id = @p0", lCoupon.Id));
        }

        [Fact]
        public void TableOrder_KeptOnTheTableWithStockTaken_ThenMovedToTheCashier()
        {
            int lItemId = AddPosItem("Tripel", 4.5m, 24);
            int lTableId = Scalar("INSERT INTO Pos.STPOSTABLE (table_name, room_id, active) VALUES ('T4', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            int lEmpId = AddEmployee("Tables", true);
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            Employee lEmployee = lBar.Employees.FindById(lEmpId);

            // MainViewModel.SendToTable on a table button: the line, then the stock of the item.
            var lTable = new PosTable(lBar, lTableId);
            PosItem lItem = lBar.PosItems.FindById(lItemId);
            lTable.AddItem(lItemId, "Tripel", 2, 4.5m * 2, 0, lEmployee.FullName, 21m, 1, "", "", 1, null, 7, "", null);
            lItem.SubstractStock(2, 1);
            Assert.Equal(22, new ConnectedUser(mDatabase.ConnectionString, "Tests").PosItems.FindById(lItemId).Stock);

            // ChooseTableOptionsFormUserControlViewModel, to the cashier: the kept lines come back, then the table is cleared.
            var lKept = new PosTable(lBar, lTableId);
            Assert.True(lKept.HasItems);
            var lLine = lKept.Items.Single();
            Assert.Equal(new object[] { lItemId, "Tripel", 2, 9m }, new object[] { lLine.item_id, lLine.item_name, lLine.quantity, lLine.amount });
            lKept.DeleteItems(lEmployee, "Tables - cashier");
            Assert.False(new PosTable(lBar, lTableId).HasItems);
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM Employee.STEMPHISTORY WHERE emp_name = @p0 AND description = 'Tables - cashier' AND old_value = @p1", lEmployee.FullName, lBar.RoundMoneyNoRuleCurrency(9m)));
        }

        [Fact]
        public void MemberAndEmployeeTab_ClearedOnTheBarTable_KeepTheirLinesOnAnotherTable()
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM Pos.STPOSTABLE WHERE table_id = 1) BEGIN SET IDENTITY_INSERT Pos.STPOSTABLE ON; INSERT INTO Pos.STPOSTABLE (table_name, table_id, active) VALUES ('Bar', 1, 1); SET IDENTITY_INSERT Pos.STPOSTABLE OFF; END; SELECT 0");
            int lOtherId = Scalar("INSERT INTO Pos.STPOSTABLE (table_name, room_id, active) VALUES ('T7', 1, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            int lMemberId = AddMember("Joke", "Peeters");
            int lEmpId = AddEmployee("Tabs", true);
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            Employee lEmployee = lBar.Employees.FindById(lEmpId);

            // Main.Handlers: a member line and an employee line on bar table 1 and on another table.
            foreach (int lTableId in new[] { 1, lOtherId })
            {
                var lTable = new PosTable(lBar, lTableId);
                lTable.AddItem(0, "Cola", 1, 2.5m, lMemberId, lEmployee.FullName, 21m, 1, "", "", 1, null, 0, "");
                lTable.AddItem(0, "Tripel", 1, 4.5m, 0, lEmployee.FullName, 21m, 1, "", "", 1, lEmpId, 0, "");
            }

            // ChooseTableOptionsForm, clear on the member tab and on the employee tab: both act on table 1.
            lBar.PosTables.FindById(1).DeleteMemberId(lMemberId, lEmployee, "Tables - Clear", 1);
            lBar.PosTables.FindById(1).DeleteEmpId(lEmpId, lEmployee, "Tables - Clear [Bar Tabs]", true);

            Assert.Equal(0, Scalar("SELECT COUNT(*) FROM Pos.STPOSTABLEITEM WHERE table_id = 1 AND (member_id = @p0 OR emp_id = @p1)", lMemberId, lEmpId));
            Assert.Equal(new[] { "Cola", "Tripel" }, new PosTable(lBar, lOtherId).Items.Select(i => i.item_name).OrderBy(n => n));
        }

        [Fact]
        public void DayBalance_StartedAndEnded_WithTheDaysSalesAndMoneyOnTheDayState()
        {
            const int lPosPoint = 41;
            int lEmpId = AddEmployee("Closing", true);
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            Employee lEmployee = lBar.Employees.FindById(lEmpId);
            var lClub = BarClub(lBar);
            var lBalances = lBar.TableAdapters.BalanceTableAdapter;

            // CashBalanceFormUserControlViewModel.Ok, start: only while no balance of this point is open.
            Assert.Empty(lBalances.GetDataByNoEndDate(lPosPoint, BarClubId));
            lBalances.InsertStartAmount(lPosPoint, BarClubId, 150m, DateTime.Now, lEmployee.FullName);
            var lOpen = lBalances.GetDataByNoEndDate(lPosPoint, BarClubId).Single();

            // A sale on this point and money in and out of the drawer (FreeFormUserControlViewModel).
            int lMemberId = AddMember("Dag", "Staat");
            Bill lBill = lBar.BillFactory.AddNewBill(9m, lMemberId, lPosPoint, BarClubId, lEmployee.FullName);
            lBar.TableAdapters.MemberPosTableAdapter.InsertItem(lMemberId, 9m, DateTime.Now, null, 1, lPosPoint, 0, "Tripel", 2, "", lEmployee.FullName, true, null, 1, 21m, "", BarClubId,
                null, null, null, null, 9m, null, null, null, null, null, null, null, null, lBill.Id, null, null, null, null, null, null, null, null, null);
            Assert.Equal(ReturnCodes.Success, lBar.MoneyFactory.AddMoney(50m, lEmployee, lClub, lPosPoint, "Money in").ReturnCode);
            Assert.Equal(ReturnCodes.Success, lBar.MoneyFactory.AddMoney(-20m, lEmployee, lClub, lPosPoint, "Money out").ReturnCode);

            // TableOrderViewmodel.SetTodayData and the day-state ticket: today's lines of this point, money rows as credit sequence -2.
            var lToday = new MemberPaymentFactory(lBar).GetDataByQuery(SearchPosMode.SalesAndCreditAndCashInOut, new System.Collections.Generic.List<FilterKeyValueOperator>
            {
                new FilterKeyValueOperator("OWNERID", BarClubId, FilterOperatorType.Equals),
                new FilterKeyValueOperator("CREATEDONFROM", DateTime.Today, FilterOperatorType.Equals),
                new FilterKeyValueOperator("POSPOINTID", lPosPoint, FilterOperatorType.Equals),
            });
            Assert.Equal(30m, lToday.Where(r => !r.Iscredit_sequence_noNull() && r.credit_sequence_no == -2).Sum(r => r.amount));
            Assert.Equal(9m, lToday.Where(r => !r.Ispay_idNull() && r.pay_id == 1 && r.Iscredit_sequence_noNull()).Sum(r => r.amount));
            // MainViewModel.SetSalesToday / 009 Main: the club's sales of the day.
            Assert.Equal(9m, (decimal?)lBar.TableAdapters.MemberPosTableAdapter.SumToday(DateTime.Today, BarClubId));

            // End: the open balance is closed and the day's balances list it with both counts.
            lBalances.UpdateEndAmount(189m, DateTime.Now, lEmployee.FullName, lOpen.balance_id);
            Assert.Empty(lBalances.GetDataByNoEndDate(lPosPoint, BarClubId));
            lBalances.UseDatum = false;
            var lDay = lBalances.GetDataByStartDate(DateTime.Today, DateTime.Today.AddDays(1), lPosPoint, BarClubId).Single();
            Assert.Equal(new object[] { 150m, 189m, lEmployee.FullName }, new object[] { lDay.start_amount, lDay.end_amount, lDay.end_created_by });
        }

        [Fact]
        public void Stock_AddedOnTheStockScreen_LessTheSale_ShowsOnTheStockLists()
        {
            int lItemId = AddPosItem("Kriek", 3.5m, 10);
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            PosItem lItem = lBar.PosItems.FindById(lItemId);

            // StockViewModel after AddStockUserControl: the value read before the popup plus what was added.
            lItem.UpdateStockWithHistory("Bar Tapper", lItem.Stock + 12, 1, lItem.MinimumStock);
            // SellItemAsync of three with stock kept.
            lItem.SubstractStock(3, 1);

            // 016 StockViewModel and 009 BarLayoutCtrl (FillStockList) read the stock back.
            var lLine = new StockLines(new ConnectedUser(mDatabase.ConnectionString, "Tests"), 1).List.Single(l => l.ItemId == lItemId);
            Assert.Equal(19, lLine.StockValue);
            var lList = new Drabezo.TorveNo.DataLayer.DLPos.STPOSITEMDataTable();
            lBar.TableAdapters.PosItemTableAdapter.FillStockList(lList, 1);
            Assert.Equal(19, lList.Single(r => r.item_id == lItemId).stock);
        }

        [Fact]
        public void Undo_TakesBackOnlyTheLastSaleOfThePoint_WithItsCreditAndStock()
        {
            const int lPosPoint = 42;
            int lItemId = AddPosItem("Duvel", 4m, 30);
            int lMemberId = AddMember("Undo", "Janssen");
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            var lMember = new Member(lBar, lMemberId);
            lMember.AddCredit(20m, 1, " ", "Bar Tapper", lPosPoint, 1);
            PosItem lItem = lBar.PosItems.FindById(lItemId);

            // Two sales paid with credit (PayItemsWithCredit / SellItemAsync), a minute apart.
            int lFirst = 0, lLast = 0;
            foreach (var lTime in new[] { DateTime.Now.AddMinutes(-1), DateTime.Now })
            {
                Bill lBill = lBar.BillFactory.AddNewBill(8m, lMemberId, lPosPoint, 1, "Bar Tapper");
                int lSequence = lMember.AddCredit(-8m, null, "Duvel", "Bar Tapper", lPosPoint, 1);
                lBar.TableAdapters.MemberPosTableAdapter.InsertItem(lMemberId, 8m, lTime, lSequence, null, lPosPoint, lItemId, "Duvel", 2, "", "Bar Tapper", true, null, 1, 21m, "", 1,
                    null, null, null, null, 8m, null, null, null, null, null, null, null, null, lBill.Id, null, null, null, null, null, null, null, null, null);
                lItem.SubstractStock(2, 1);
                if (lFirst == 0) lFirst = lSequence; else lLast = lSequence;
            }
            Assert.Equal(4m, new Member(lBar, lMemberId).Credit);

            // MainViewModel.Undo: the latest transaction of this point; UndoItem per line: the line, its credit back, the stock back.
            var lLatest = new MemberPaymentFactory(lBar).GetDataByLatestTransaction(lPosPoint, 1);
            var lRow = Assert.Single(lLatest);
            Assert.Equal(lLast, lRow.credit_sequence_no);
            lBar.TableAdapters.MemberPosTableAdapter.DeletePositem(lRow.pos_sequence_id);
            lBar.TableAdapters.MemberCreditTableAdapter.DeleteCredit(lRow.credit_sequence_no);
            lBar.TableAdapters.MemberTableAdapter.RaiseCredit(lRow.amount, lRow.member_id);
            lBar.PosItems.FindById(lRow.item_id).SubstractStock(-1 * lRow.quantity, 1);

            Assert.Equal(12m, new Member(lBar, lMemberId).Credit);
            Assert.Equal(28, new ConnectedUser(mDatabase.ConnectionString, "Tests").PosItems.FindById(lItemId).Stock);
            Assert.Equal(lFirst, Assert.Single(new MemberPaymentFactory(lBar).GetDataByLatestTransaction(lPosPoint, 1)).credit_sequence_no);
        }

        [Fact]
        public void TablesScreen_ListsTheMembersCheckedInWithinTheLastHours_OfTheBarsClubOrAll()
        {
            int lRecent = AddMember("Recent", "Visit"), lEarlier = AddMember("Earlier", "Visit"), lOther = AddMember("Other", "Club");
            foreach (var lVisit in new[] { (lRecent, -1, 1), (lEarlier, -6, 1), (lOther, -1, 77) })
                Scalar("INSERT INTO Member.STMEMBERLOG (member_id, owner_id, visit_date, fullname) VALUES (@p0, @p1, @p2, 'x'); SELECT 0", lVisit.Item1, lVisit.Item3, DateTime.Now.AddHours(lVisit.Item2));
            var lLog = new Drabezo.TorveNo.DataLayer.DLMember.STMEMBERLOGDataTable();

            // MainTableViewModel / BarLayoutCtrl: bar_show_checkin_hours back (3 by default), for the client's club or, with multi_club_bar 0, all.
            mUser.TableAdapters.MemberLogTableAdapter.FillByLastHours(lLog, DateTime.Now.AddHours(-3), 1);
            Assert.Contains(lRecent, lLog.Select(r => r.member_id));
            Assert.DoesNotContain(lEarlier, lLog.Select(r => r.member_id));
            Assert.DoesNotContain(lOther, lLog.Select(r => r.member_id));
            lLog.Clear();
            mUser.TableAdapters.MemberLogTableAdapter.FillByLastHours(lLog, DateTime.Now.AddHours(-3), 0);
            Assert.Contains(lOther, lLog.Select(r => r.member_id));
        }

        [Fact]
        public void MemberIdentified_ByTheBadgeOnTheMemberOrASecondBadge_UnknownBadgeIsUidNotFound()
        {
            int lId = AddMember("Badge", "Holder");
            Scalar("UPDATE Member.STMEMBER SET barcode = '0400112233' WHERE member_id = @p0; SELECT 0", lId);
            Scalar("INSERT INTO Member.STMEMBERBARCODE (member_id, barcode) VALUES (@p0, 'WATCH-77'); SELECT 0", lId);

            // MainViewModel.CheckIn with a scanned code (a leading 0 or not a number counts as a badge).
            Assert.Equal(lId, new Member(mUser, "0400112233", IdType.Barcode).MemberId);
            Assert.Equal(lId, new Member(mUser, "WATCH-77", IdType.Barcode).MemberId);
            // The check-in processor loads a scanned badge in one call (GetMemberDetails by uid).
            Assert.Equal(lId, new Member(mUser, new MemberLoader(mUser, 0, 0, "WATCH-77"), false).MemberId);
            // Not a member's badge: the bar tries it as an employee's barcode next.
            Assert.Equal(ReturnCodes.UIDNotFound, Assert.Throws<BLException>(() => new Member(mUser, "0499999999", IdType.Barcode)).ErrorCode);
        }

        [Fact]
        public void CardPayment_ThroughTheMaster_OpenRowCancelledFirst_ThenPaidRowReadBack()
        {
            int lMemberId = AddMember("Card", "Payer");
            var lTransactions = mUser.TableAdapters.TRANSACTIONTableAdapter;
            // MainViewModel.PayByTerminal (no terminal of its own): earlier open requests of this machine are cancelled, the new one is stored.
            lTransactions.Insert(lMemberId, 5m, DateTime.Now, "Bar Tapper", "BAR-PC-7", 1, null, "", "", "", "", 0, "", "T-1");
            int lEarlier = lTransactions.SelectLastTransactionId().Value;
            lTransactions.UpdateSetCancelled("BAR-PC-7");
            lTransactions.Insert(lMemberId, 12.5m, DateTime.Now, "Bar Tapper", "BAR-PC-7", 1, null, "", "", "", "", 0, "", "T-1");
            int lId = lTransactions.SelectLastTransactionId().Value;
            Assert.NotEqual(lEarlier, lId);

            // The master's terminal form books the result on the row; BanksysMessageFormViewModel.CheckTransaction reads it.
            lTransactions.UpdateTransaction(DateTime.Now, "DESK-1", "Bancontact", "6703", "OK", 2, "T-1", "Yomani", lId);
            var lRows = new Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONDataTable();
            lTransactions.FillById(lRows, lId);
            Assert.Equal(new object[] { 2, "Bancontact", 12.5m }, new object[] { lRows.Single().transaction_status, lRows.Single().brand_name, lRows.Single().amount });
            lRows.Clear();
            lTransactions.FillById(lRows, lEarlier);
            Assert.Equal(-1, lRows.Single().transaction_status);
        }

        [Fact]
        public void CardPayments_EachRequest_TakesTheIdOfItsOwnRow()
        {
            int lMemberId = AddMember("Two", "Requests");
            // The till cancels its open request and stores the new one; the insert gives the id of its own row, on
            // which the till then books the terminal's answer.
            var lTransactions = mUser.TableAdapters.TRANSACTIONTableAdapter;
            for (int lAmount = 12; lAmount <= 13; lAmount++)
            {
                lTransactions.UpdateSetCancelled("TILL-1");
                int lId = lTransactions.Insert(lMemberId, lAmount, DateTime.Now, "Bar Tapper", "TILL-1", 1, null, "TILL-1", "", "", "", 0, "Yomani", "T-1");
                Assert.Equal(lAmount, Scalar("SELECT amount FROM Pos.STTRANSACTION WHERE transaction_id = @p0", lId));
            }
        }

        [Fact]
        public void ArticleEdited_AtTheBar_KeepsItsNewNameAndPrice()
        {
            int lItemId = AddPosItem("Cola", 2.5m, 0);
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            // EditArticleUserControlViewModel: description and total price, saved with the employee's name.
            PosItem lItem = lBar.PosItems.FindById(lItemId);
            lItem.Description = "Cola zero";
            lItem.TotalCost = 2.8m;
            lItem.Update("Bar Tapper");

            PosItem lRead = new ConnectedUser(mDatabase.ConnectionString, "Tests").PosItems.FindById(lItemId);
            Assert.Equal(new object[] { "Cola zero", 2.8m }, new object[] { lRead.Description, lRead.TotalCost });
        }
    }
}
