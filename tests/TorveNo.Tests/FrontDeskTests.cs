using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// 005 Club Desk's jobs behind the logon, through the 004 calls the desk makes with the arguments it passes
    /// (EmployeeLoginViewModel, SellViewModel, MemberDetailWindow, MemberSearchWindow, MainWindow, CounterbookWindow).
    /// 005's code logs through DebugLog, which holds a WPF window field, so Mono can't run it: a test makes its calls.
    /// </summary>
    [Collection("Database")]
    public class FrontDeskTests
    {
        private const int Club = 1;
        private const int PosPoint = 1;
        private readonly string mConnectionString;
        private readonly ConnectedUser mUser;

        public FrontDeskTests(SqlServerFixture aDatabase)
        {
            mConnectionString = aDatabase.ConnectionString;
            mUser = new ConnectedUser(mConnectionString, "Tests");
        }

        private int Insert(string aSql, params (string, object)[] aParameters)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
            {
                foreach (var (lName, lValue) in aParameters)
                    lCommand.Parameters.AddWithValue(lName, lValue ?? DBNull.Value);
                return lCommand.ExecuteScalar() is int lId ? lId : 0;
            }
        }

        private int AddEmployee(string aFirstName, string aName, int? aLoginCode)
        {
            return AddEmployee(aFirstName, aName, aLoginCode, true);
        }

        /// <summary>An employee in an access group of its own, with every right or none (the bar/desk right is position 22).</summary>
        private int AddEmployee(string aFirstName, string aName, int? aLoginCode, bool aBarTender)
        {
            int lAccess = Insert("INSERT INTO Employee.STACCESS (access_level, description) VALUES (@l, 'Desk')",
                ("@l", aBarTender ? new string('1', 60) : new string('0', 60)));
            return Insert("INSERT INTO Employee.STEMP (firstname, name, fullname, owner, active, access_id, login_code) VALUES (@f, @n, @fn, @o, 1, @a, @c)",
                ("@f", aFirstName), ("@n", aName), ("@fn", aFirstName + " " + aName), ("@o", Club), ("@a", lAccess), ("@c", aLoginCode));
        }

        private int AddMember(string aFirstName, string aName)
        {
            int? lId = null;
            mUser.MemberFactory.AddMember(ref lId, "", aFirstName, aName, "Street 1", "9000", "Gent", new DateTime(1990, 5, 1),
                "", "0470000000", aFirstName.ToLower() + "." + aName.ToLower() + "@example.org", "", "nl", GenderType.Female, "tests", Club);
            return lId.Value;
        }

        /// <summary>A desk user as App holds it after ClubLogon, the club choice and the employee login.</summary>
        private ConnectedUser DeskUser(int aEmployeeId)
        {
            Insert("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = @o) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (@o, 'Club', 1)", ("@o", Club));
            var lUser = new ConnectedUser(mConnectionString, "Tests");
            lUser.CurrentClub = lUser.Clubs?.FindByClubId(Club) ?? new Club(lUser, Club);
            lUser.CurrentEmployee = lUser.Employees.FindById(aEmployeeId);
            return lUser;
        }

        [Fact]
        public void EmployeeLogin_ByPasswordOrPin_IsLogged_AndOnlyASuccessCountsAsRecent()
        {
            int lLotte = AddEmployee("Lotte", "Maes", 4711);
            int lJan = AddEmployee("Jan", "Wuyts", 1357);
            mUser.Employees.FindById(lLotte).SetPassword("geheim");
            var lUser = new ConnectedUser(mConnectionString, "Tests");
            Employee lEmployee = lUser.Employees.FindById(lLotte);

            // EmployeeLoginViewModel.SignIn: password mode, then PIN mode, under the employee's own club
            Assert.False(lEmployee.LoginEmployee("fout", lEmployee.OwnerId, AppType.BARTENDER, lUser.ComputerName, "", "7.0.0.90"));
            Assert.True(lEmployee.LoginEmployee("geheim", lEmployee.OwnerId, AppType.BARTENDER, lUser.ComputerName, "", "7.0.0.90"));
            Assert.True(lEmployee.VerifyLoginCode(4711));
            Assert.True(lEmployee.LoginEmployeeCode(4711, lEmployee.OwnerId, AppType.BARTENDER, lUser.ComputerName, "", "7.0.0.90"));
            Employee lOther = lUser.Employees.FindById(lJan);
            Assert.False(lOther.LoginEmployeeCode(4711, lOther.OwnerId, AppType.BARTENDER, lUser.ComputerName, "", "7.0.0.90"));

            // LoadRecent: the accounts signed in within the last 8 hours
            List<int> lRecent = lUser.LoginFactory.GetEmployeeIdsLoggedInSince(lUser.Now.AddHours(-8));
            Assert.Contains(lLotte, lRecent);
            Assert.DoesNotContain(lJan, lRecent);
        }

        [Fact]
        public void MemberTab_KeptOnTheBarTable_IsCheckedOutIntoOneBill()
        {
            Insert("IF NOT EXISTS (SELECT 1 FROM Pos.STPOSTABLE WHERE table_id = 1) BEGIN SET IDENTITY_INSERT Pos.STPOSTABLE ON; INSERT INTO Pos.STPOSTABLE (table_id, table_name, active) VALUES (1, 'Bar', 1); SET IDENTITY_INSERT Pos.STPOSTABLE OFF; END");
            int lEmpId = AddEmployee("Tom", "Claes", null);
            int lMemberId = AddMember("Eva", "Smets");
            ConnectedUser lUser = DeskUser(lEmpId);
            string lEmp = lUser.CurrentEmployee.FullName;

            // SellViewModel.SendToBarTab: every cart line onto bar table 1 under the member
            PosTable lBar = lUser.PosTables.FindById(1);
            lBar.AddItem(0, "Cola", 2, 5m, lMemberId, lEmp, 21m, 0, string.Empty, string.Empty, Club, null, 0, string.Empty, null, null, null, null, null, null);
            lBar.AddItem(0, "Sandwich", 1, 4.5m, lMemberId, lEmp, 6m, 0, string.Empty, string.Empty, Club, null, 0, string.Empty, null, null, null, null, null, null);
            if (!lBar.Active) lBar.Active = true;
            lBar.Update();

            // PosTabsLoader.LoadOpenTabs, then SellViewModel.LoadTab: the member's lines come back and leave the table
            lBar = new ConnectedUser(mConnectionString, "Tests").PosTables.FindById(1);
            List<PosTableLine> lTab = lBar.GetLines().Where(l => !l.EmpId.HasValue && l.MemberId == lMemberId).ToList();
            Assert.Equal(new[] { "Cola", "Sandwich" }, lTab.Select(l => l.ItemName).OrderBy(x => x));
            Assert.Equal(9.5m, lTab.Sum(l => l.Amount));
            lBar.DeleteMemberId(lMemberId, lUser.CurrentEmployee, "Tab naar kassa", Club);
            lBar.RefreshItems();
            Assert.DoesNotContain(lBar.GetLines(), l => l.MemberId == lMemberId);

            // SellViewModel.Pay: one bill, its payment line and a sale line per tab line
            Bill lBill = lUser.BillFactory.AddNewBill(9.5m, lMemberId, PosPoint, Club, lEmp);
            lBill.InsertItem(9.5m, lEmp, 1, DateTime.Today, null, string.Empty, Club, null);
            foreach (PosTableLine lLine in lTab)
                lUser.PaymentFactory.SellPosItem(lMemberId, lLine.Amount, null, 1, PosPoint, 0, lLine.ItemName, lLine.Quantity, true, 0, lLine.Vat,
                    Club, lEmp, lBill.Id, null, null, "", "", null, null, null, null, null, null, null);
            lBill = new Bill(lUser, lBill.Id);
            Assert.Equal(2, lBill.SaleLineCount);
            Assert.Equal(9.5m, lBill.SaleLineRows.Sum(x => x.amount));
        }

        [Fact]
        public void GiftVoucher_SoldAtTheDesk_IsFoundByItsCode_GivenBackWhenASaleIsAbandoned_AndExpiresWhenSpent()
        {
            int lEmpId = AddEmployee("Ines", "Peeters", null);
            int lMemberId = AddMember("Sara", "Goossens");
            ConnectedUser lUser = DeskUser(lEmpId);
            string lEmp = lUser.CurrentEmployee.FullName;

            // SellViewModel.BookCouponSale on the sale's bill
            Bill lBill = lUser.BillFactory.AddNewBill(25m, lMemberId, PosPoint, Club, lEmp);
            Coupon lSold = lUser.CouponFactory.Add(25m, lEmp, "Cadeaubon", null, Club, lBill.Id, lMemberId, null, null);

            // CouponWindow reads the code on the voucher; Pay deducts, RefundCoupons gives it back when the sale stops
            Coupon lScanned = new Coupon(lUser, lSold.CustomerCode);
            Assert.Equal(lSold.Id, lScanned.Id);
            Assert.True(lScanned.SubstractAmount(20m));
            Assert.True(new Coupon(lUser, lSold.Id).SubstractAmount(-1m * 20m));
            Assert.Equal(25m, new Coupon(lUser, lSold.Id).Remainder);

            // Pay spends it all; ExpireEmptyCoupons ends an empty voucher today
            Assert.True(new Coupon(lUser, lSold.Id).SubstractAmount(25m));
            var lEmpty = new Coupon(lUser, lSold.Id);
            Assert.Equal(0m, lEmpty.Remainder);
            lEmpty.ValidTo = DateTime.Today;
            lEmpty.Update();
            Assert.Equal(DateTime.Today, new Coupon(lUser, lSold.CustomerCode).ValidTo.Date);
            Assert.False(new Coupon(lUser, lSold.Id).SubstractAmount(0.01m));
        }

        [Fact]
        public void MemberCard_Linked_FindsTheMemberByBarcode_AndATakeOverLeavesThePreviousOwnerItsDefaultCard()
        {
            int lEmpId = AddEmployee("Wim", "Jacobs", null);
            int lFirst = AddMember("Lien", "Mertens");
            int lSecond = AddMember("Bram", "Willems");
            ConnectedUser lUser = DeskUser(lEmpId);
            const string lCard = "04A1B2C3D4";

            // MemberDetailWindow.LinkCard_Click
            var lMember = new Member(lUser, lFirst, false);
            lMember.Barcode = lCard;
            lMember.Update(lUser.CurrentEmployee.FullName);
            Assert.Equal(lFirst, new Member(lUser, lCard, IdType.Barcode).MemberId);
            // MemberSearchWindow.SearchHits
            Assert.Equal(new[] { lFirst }, lUser.MemberFactory.Search(lCard, 0, 20, false).Select(m => m.Id));

            // the card taken over by another member
            var lExisting = new Member(lUser, lCard, IdType.Barcode);
            lExisting.Barcode = (lExisting.GetParameterValue("idcard_barcode_prefix", lExisting.OwnerId) ?? string.Empty) + lExisting.MemberId;
            lExisting.Update(lUser.CurrentEmployee.FullName);
            var lNew = new Member(lUser, lSecond, false);
            lNew.Barcode = lCard;
            lNew.Update(lUser.CurrentEmployee.FullName);
            Assert.Equal(lSecond, new Member(lUser, lCard, IdType.Barcode).MemberId);
            Assert.Equal(lFirst.ToString(), new Member(lUser, lFirst, false).Barcode);
        }

        [Fact]
        public void CashInAndOut_AndACashSale_AreWhatTheDrawerShouldHold()
        {
            int lCash = Insert("INSERT INTO General.STPAY (description, pos, open_drawer, is_revenue) VALUES ('Cash', 1, 1, 1)");
            int lCard = Insert("INSERT INTO General.STPAY (description, pos, open_drawer, is_revenue) VALUES ('Bancontact', 1, 0, 1)");
            const int lPoint = 57;
            int lEmpId = AddEmployee("Els", "Dubois", null);
            int lMemberId = AddMember("Kim", "Lambert");
            ConnectedUser lUser = DeskUser(lEmpId);
            string lEmp = lUser.CurrentEmployee.FullName;

            // MainWindow cash in / cash out
            Assert.Equal(ReturnCodes.Success, lUser.MoneyFactory.AddMoney(50m, lUser.CurrentEmployee, lUser.CurrentClub, lPoint, "wisselgeld").ReturnCode);
            Assert.Equal(ReturnCodes.Success, lUser.MoneyFactory.AddMoney(-20m, lUser.CurrentEmployee, lUser.CurrentClub, lPoint, "afroming").ReturnCode);
            // SellViewModel.Pay: one sale in cash, one by card
            foreach (var (lPayId, lAmount) in new[] { (lCash, 12m), (lCard, 30m) })
            {
                Bill lBill = lUser.BillFactory.AddNewBill(lAmount, lMemberId, lPoint, Club, lEmp);
                lBill.InsertItem(lAmount, lEmp, lPayId, DateTime.Today, null, string.Empty, Club, null);
                lUser.PaymentFactory.SellPosItem(lMemberId, lAmount, null, lPayId, lPoint, 0, "Drank", 1, true, 0, 21m, Club, lEmp, lBill.Id,
                    null, null, "", "", null, null, null, null, null, null, null);
            }

            // MainWindow.RefreshCashHeader and the day state on top of the POS pages
            Assert.Equal(42m, lUser.DayStateFactory.CashInDrawer(lPoint, Club));
            DayStateModel lDay = lUser.DayStateFactory.Get(lPoint, Club, DateTime.Today, null);
            Assert.Equal(12m, lDay.CashSales);
            Assert.Equal(30m, lDay.Pays.Single(p => p.PayId == lCard).Amount);
        }

        [Fact]
        public void CashMovement_ByAnEmployeeWithoutBarAccess_IsRefusedAndNotCounted()
        {
            const int lPoint = 58;
            int lEmpId = AddEmployee("Guest", "Coach", null, false);
            ConnectedUser lUser = DeskUser(lEmpId);

            Assert.Equal(ReturnCodes.NoAccessEmployee, lUser.MoneyFactory.AddMoney(100m, lUser.CurrentEmployee, lUser.CurrentClub, lPoint, "").ReturnCode);
            Assert.Equal(0m, lUser.DayStateFactory.CashInDrawer(lPoint, Club));
        }

        [Fact]
        public void Counterbook_OfOneLineOfASale_RefundsItOnce()
        {
            int lCash = Insert("INSERT INTO General.STPAY (description, pos, open_drawer, is_revenue) VALUES ('Cash', 1, 1, 1)");
            int lEmpId = AddEmployee("Nina", "Hermans", null);
            int lMemberId = AddMember("Joris", "Aerts");
            ConnectedUser lUser = DeskUser(lEmpId);
            string lEmp = lUser.CurrentEmployee.FullName;

            Bill lBill = lUser.BillFactory.AddNewBill(13m, lMemberId, PosPoint, Club, lEmp);
            lBill.InsertItem(13m, lEmp, lCash, DateTime.Today, null, string.Empty, Club, null);
            lUser.PaymentFactory.SellPosItem(lMemberId, 9m, null, lCash, PosPoint, 0, "Shake", 3, true, 0, 6m, Club, lEmp, lBill.Id,
                null, null, "", "", null, null, null, null, null, null, null);
            lUser.PaymentFactory.SellPosItem(lMemberId, 4m, null, lCash, PosPoint, 0, "Reep", 2, true, 0, 6m, Club, lEmp, lBill.Id,
                null, null, "", "", null, null, null, null, null, null, null);
            int lShake = lUser.PaymentFactory.GetCounterbookBill(new Bill(lUser, lBill.Id).SaleLineRows.First(r => r.item_name == "Shake").pos_sequence_id, Club)
                .Lines.Single(l => l.ItemName == "Shake").PosSequenceId;

            // CounterbookWindow.Open, then Confirm_Click for one shake back in cash
            CounterbookBillModel lSource = lUser.PaymentFactory.GetCounterbookBill(lShake, Club);
            Assert.True(lSource.SourceLine.CanCounterbook);
            var lRequest = new CounterbookRequest
            {
                RefundToCredit = false, RefundPayId = lCash, RefundCouponId = 0, Reason = "Te warm",
                EmployeeName = lEmp, OwnerId = Club, PosPointId = PosPoint
            };
            lRequest.Lines.Add(new KeyValuePair<int, int>(lShake, 1));
            CounterbookResult lResult = lUser.PaymentFactory.Counterbook(lRequest);
            Assert.Equal(3m, lResult.Amount);

            CounterbookLineModel lAfter = lUser.PaymentFactory.GetCounterbookBill(lShake, Club).SourceLine;
            Assert.Equal(2, lAfter.RemainingQuantity);
            Assert.Equal(-3m, new Bill(lUser, lResult.BillId).Amount);
        }

        [Fact]
        public void UndoTransaction_OfALinePaidByTheSecondOfTwoVouchers_CreditsThatVoucher()
        {
            int lVoucherPay = Insert("INSERT INTO General.STPAY (description, pos, open_drawer, is_revenue, is_coupon) VALUES ('Cadeaubon', 1, 0, 0, 1)");
            int lEmpId = AddEmployee("Lien", "Jacobs", null);
            int lMemberId = AddMember("Bram", "Willems");
            ConnectedUser lUser = DeskUser(lEmpId);
            string lEmp = lUser.CurrentEmployee.FullName;
            Coupon lFirst = lUser.CouponFactory.Add(20m, lEmp, "Cadeaubon", null, Club, null, lMemberId, null, null);
            Coupon lSecond = lUser.CouponFactory.Add(20m, lEmp, "Cadeaubon", null, Club, null, lMemberId, null, null);

            // the bar's sale: the shake on the first voucher, the snack bar on the second, one payment and one sale line per voucher
            Bill lBill = lUser.BillFactory.AddNewBill(10m, lMemberId, PosPoint, Club, lEmp);
            foreach (var (lCoupon, lName, lAmount) in new[] { (lFirst, "Shake", 6m), (lSecond, "Reep", 4m) })
            {
                Assert.True(new Coupon(lUser, lCoupon.Id).SubstractAmount(lAmount));
                lBill.InsertItem(lAmount, lEmp, lVoucherPay, DateTime.Today, null, string.Empty, Club, lCoupon.Id);
                lUser.PaymentFactory.SellPosItem(lMemberId, lAmount, null, lVoucherPay, PosPoint, 0, lName, 1, false, 0, 6m, Club, lEmp, lBill.Id,
                    null, null, "", "", null, null, lCoupon.Id, null, null, null, null);
            }
            int lReep = new Bill(lUser, lBill.Id).SaleLineRows.First(r => r.item_name == "Reep").pos_sequence_id;

            lUser.PaymentFactory.UndoTransaction(lReep, lEmp, Club);

            Assert.Equal(14m, new Coupon(lUser, lFirst.Id).Remainder);
            Assert.Equal(20m, new Coupon(lUser, lSecond.Id).Remainder);
        }

        [Fact]
        public void TerminalPayment_WaitedFor_IsCancelledWhenLeft_AndAManualConfirmationMarksItPaid()
        {
            int lEmpId = AddEmployee("Lars", "Peeters", null);
            int lMemberId = AddMember("Nele", "Janssens");
            ConnectedUser lUser = DeskUser(lEmpId);
            const string lDesk = "DESK-TESTS";

            // BanksysWaitWindow: an open transaction for the terminal, left (closed or timed out) with CancelOpen
            int lLeft = lUser.TransactionFactory.Create(lMemberId, 30m, Club, lDesk, "T-0042", string.Empty);
            Assert.True(lUser.TransactionFactory.Get(lLeft).IsPending);
            lUser.TransactionFactory.CancelOpen(lDesk);
            Assert.True(lUser.TransactionFactory.Get(lLeft).IsRejected);

            // ManualTerminalConfirm.Run: a new transaction confirmed by the employee who saw the receipt
            int lConfirmed = lUser.TransactionFactory.Create(lMemberId, 30m, Club, lDesk, "T-0042", "A920");
            lUser.TransactionFactory.WriteResult(lConfirmed, Transaction.TransactionStatus.OK, string.Empty, string.Empty,
                "MANUEEL BEVESTIGD door " + lUser.CurrentEmployee.FullName, "T-0042", "A920");
            Transaction lPaid = lUser.TransactionFactory.Get(lConfirmed);
            Assert.True(lPaid.IsPaid);
            Assert.Equal(30m, lPaid.Amount);
            Assert.Equal("MANUEEL BEVESTIGD door Lars Peeters", lPaid.ResultMessage);
            // a later cancel of the desk's open transactions leaves the paid one alone
            lUser.TransactionFactory.CancelOpen(lDesk);
            Assert.True(lUser.TransactionFactory.Get(lConfirmed).IsPaid);
        }
        [Fact]
        public void FailedSale_IsRolledBack_AndListedAsAVoidedBillInTheHistory()
        {
            int lCash = Insert("INSERT INTO General.STPAY (description, pos, open_drawer, is_revenue) VALUES ('Cash', 1, 1, 1)");
            const int lPoint = 59;
            int lEmpId = AddEmployee("Bert", "Hendrickx", null);
            int lMemberId = AddMember("Lore", "Verbeke");
            ConnectedUser lUser = DeskUser(lEmpId);
            string lEmp = lUser.CurrentEmployee.FullName;

            Bill lBill = lUser.BillFactory.AddNewBill(6m, lMemberId, lPoint, Club, lEmp);
            lBill.InsertItem(6m, lEmp, lCash, DateTime.Today, null, string.Empty, Club, null);
            lUser.PaymentFactory.SellPosItem(lMemberId, 6m, null, lCash, lPoint, 0, "Koffie", 2, true, 0, 6m, Club, lEmp, lBill.Id,
                null, null, "", "", null, null, null, null, null, null, null);

            // SellViewModel.Pay, catch: nothing else booked yet, so the bill is rolled back
            lUser.PaymentFactory.DeleteByBillId(lBill.Id);
            lBill.SetRevenue(false, "Afrekenen mislukt");

            Assert.Equal(0, new Bill(lUser, lBill.Id).SaleLineCount);
            // PosHistoryLoader lists it among today's voided bills with its reason
            VoidedBill lVoided = lUser.BillFactory.GetVoidedBills(Club, lPoint, DateTime.Today).Single();
            Assert.Equal(lBill.Id, lVoided.Id);
            Assert.Equal("Afrekenen mislukt", lVoided.Reason);
            Assert.Equal(6m, lVoided.Amount);
            Assert.Equal(0m, lUser.DayStateFactory.Get(lPoint, Club, DateTime.Today, null).CashSales);
        }
        [Fact]
        public void SaleWithAnInvoice_GetsTheNetLines_ThePaymentAndIsLinkedToTheBill()
        {
            int lCash = Insert("INSERT INTO General.STPAY (description, pos, open_drawer, is_revenue) VALUES ('Cash', 1, 1, 1)");
            Insert("IF NOT EXISTS (SELECT 1 FROM Pos.STINVOICERELATION WHERE relation_id = 1) BEGIN SET IDENTITY_INSERT Pos.STINVOICERELATION ON; INSERT INTO Pos.STINVOICERELATION (relation_id, invoice_name, invoice_nbr_format) VALUES (1, 'Club', 'N'); SET IDENTITY_INSERT Pos.STINVOICERELATION OFF; END");
            int lEmpId = AddEmployee("Sofie", "Wouters", null);
            int lMemberId = AddMember("Dirk", "Martens");
            ConnectedUser lUser = DeskUser(lEmpId);
            string lEmp = lUser.CurrentEmployee.FullName;

            Bill lBill = lUser.BillFactory.AddNewBill(121m, lMemberId, PosPoint, Club, lEmp);
            lBill.InsertItem(121m, lEmp, lCash, DateTime.Today, null, string.Empty, Club, null);
            lUser.PaymentFactory.SellPosItem(lMemberId, 121m, null, lCash, PosPoint, 0, "Personal training", 1, true, 0, 21m, Club, lEmp, lBill.Id,
                null, null, "", "", null, null, null, null, null, null, null);

            // InvoiceDetails.Create, then SellViewModel.CreateSaleInvoice for the one cart line at 21 %
            var lFactory = new InvoiceFactory(lUser, 1);
            Invoice lInvoice = lFactory.Add(lFactory.GetNextId(), 0, "Martens BV", string.Empty, "Markt 1", "9000", "Gent", "BE0123456749", string.Empty,
                DateTime.Today, DateTime.Today, lEmp, string.Empty, "PO-7", 0m, 0m, 0m, "dirk@example.org", string.Empty, "BE", lMemberId, InvoiceType.Invoice, Club);
            lInvoice.InsertLine(100m, 21m, 1m, "Personal training", "", 0, "");
            var lSaved = new Bill(lUser, lBill.Id);
            decimal lPaid = 0m;
            foreach (BillInvoicePayment lPayment in lSaved.GetInvoicePayments(lSaved.Amount))
            {
                lInvoice.InsertPayment(lEmp, lPayment.Amount, lPayment.Note, lPayment.PayMethodId, lPayment.CreatedOn);
                lPaid += lPayment.Amount;
            }
            lInvoice.Amount = lSaved.Amount;
            lInvoice.VatAmount = 21m;
            lInvoice.Remainder = Math.Max(0m, lSaved.Amount - lPaid);
            lInvoice.RefOurs = "Bon Nr. " + lSaved.Id;
            lInvoice.Update(lEmp);
            lSaved.LinkToInvoice(lInvoice.Id);

            var lRead = new Invoice(lUser, lInvoice.Id);
            Assert.Equal(121m, lRead.Amount);
            Assert.Equal(0m, lRead.Remainder);
            Assert.Equal(100m, lRead.Lines.Single().UnitPriceExVat);
            Assert.Equal(121m, lRead.Payments.Sum(p => p.Amount));
            Assert.Equal(lInvoice.Id, new Bill(lUser, lBill.Id).InvoiceId);
        }
        [Fact]
        public void WebOrder_FromTheTableBooker_IsOnTheOrdersBoard_AndMarkedPaidOrCancelled()
        {
            int lEmpId = AddEmployee("Jens", "Wauters", null);
            int lMemberId = AddMember("Emma", "Vos");
            ConnectedUser lUser = DeskUser(lEmpId);
            Order lPaid = lUser.OrderFactory.Add(lMemberId, Club, string.Empty, "TABLEBOOKER", "Tafel 4");
            Order lCancelled = lUser.OrderFactory.Add(AddMember("Tim", "Vos"), Club, string.Empty, "TABLEBOOKER", "Tafel 5");

            // PosOrdersLoader.LoadWebOrders: the last 24 hours of the club's table-booker orders
            List<int> lBoard = new Orders(lUser, Club, 24, "TABLEBOOKER").Items.Select(o => o.Id).ToList();
            Assert.Contains(lPaid.Id, lBoard);
            Assert.Contains(lCancelled.Id, lBoard);

            // OrdersViewModel: paid without a recorded pay method counts as cash; cancel
            lPaid.SetPaid(string.IsNullOrWhiteSpace(lPaid.PaymentMethod) ? "CASH" : lPaid.PaymentMethod);
            lCancelled.SetCancelled();
            var lRead = new Orders(lUser, Club, 24, "TABLEBOOKER").Items;
            Assert.Equal("PAID", lRead.Single(o => o.Id == lPaid.Id).Status);
            Assert.Equal("CASH", lRead.Single(o => o.Id == lPaid.Id).PaymentMethod);
            Assert.Equal("CANCELLED", lRead.Single(o => o.Id == lCancelled.Id).Status);
        }
    }
}
