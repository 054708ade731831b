using System;
using System.Linq;
using System.Reflection;
using ClubTablet.Helpers;
using ClubTablet.Utilities;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;
using PayMethod = ClubTablet.Helpers.PayMethod;

namespace TorveNo.Tests
{
    /// <summary>
    /// The sign-up tablet's jobs behind its logon (TorveNoUtility.Login), calling 004 as the tablet's pages do. The
    /// pages and their view models are WPF and do not load here, so the calls repeat the arguments the tablet joins.
    /// </summary>
    [Collection("Database")]
    public class TabletTests
    {
        private const string CreatedBy = "Club Tablet";
        private const int Owner = 1;
        private readonly SqlServerFixture mDatabase;

        public TabletTests(SqlServerFixture aDatabase)
        {
            mDatabase = aDatabase;
        }

        // The state TorveNoUtility.Login leaves; Login itself is not JIT-compiled under Mono, as its error prompt goes
        // through WPF's Dispatcher.Invoke(Action).
        private ConnectedUser Login()
        {
            TorveNoUtility.user = new ConnectedUser(mDatabase.ConnectionString, "Club Tablet");
            typeof(TorveNoUtility).GetField("isconnected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
            return TorveNoUtility.user;
        }

        private int Scalar(string aSql, params (string, object)[] aParameters)
        {
            using (SqlConnection lConnection = new SqlConnection(mDatabase.ConnectionString))
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                lConnection.Open();
                foreach (var (lName, lValue) in aParameters) lCommand.Parameters.AddWithValue(lName, lValue);
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }

        // TorveNoUtility.CreateMember as NewMemberViewModel.btnSave calls it for a new member (it reads the WPF page's GlobalValues).
        private Member SignUp(ConnectedUser aUser, string aFirstName, string aName, string aEmail)
        {
            int? lId = null;
            var lResult = aUser.MemberFactory.AddMember(ref lId, null, aFirstName, aName, "Kerkstraat 12", "9000", "Gent", new DateTime(1991, 3, 4),
                Validate.GetInternationalNumber(""), Validate.GetInternationalNumber("0470 12 34 56"), aEmail, "", ClubTablet.Helpers.Language.NL.ToString(),
                GenderType.Female, CreatedBy, Owner, new string[] { }, null, null, null, "", "BE", false, null, false);
            Assert.True(lResult.ReturnCode == ReturnCodes.Ok, lResult.Message);
            return lResult.BusinessObjectCreated;
        }

        // A monthly subscription sold in club 1 (the tablet's club) with one option of 5 a month.
        private (int SubId, int OptionId) MonthlySubscriptionWithOption(string aName)
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club 1', 1); SELECT 0");
            int lSubId = Scalar("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, pay_period_months) VALUES (@d, 12, '3', 40, 1, 21, 1); SELECT CAST(SCOPE_IDENTITY() AS int)", ("@d", aName));
            Scalar("INSERT INTO Member.STSUBOWNER (sub_id, owner_id, sales, checkin) VALUES (@s, 1, 1, 1); SELECT 0", ("@s", lSubId));
            int lOptionId = Scalar("INSERT INTO Member.STOPTION (option_name) VALUES (@n); SELECT CAST(SCOPE_IDENTITY() AS int)", ("@n", aName + " sauna"));
            Scalar("INSERT INTO Member.STSUBOPTION (sub_id, option_id, amount, owner_id) VALUES (@s, @o, 5, 0); SELECT 0", ("@s", lSubId), ("@o", lOptionId));
            return (lSubId, lOptionId);
        }

        [Fact]
        public void NewMember_IsSignedUp_AndFoundByItsEmail()
        {
            ConnectedUser lUser = Login();
            Member lMember = SignUp(lUser, "Lies", "Tabletlid", "lies.tablet@example.org");

            Member lFound = TorveNoUtility.GetMember("lies.tablet@example.org");
            Assert.NotNull(lFound);
            Assert.Equal(lMember.MemberId, lFound.MemberId);
            Assert.Equal("Tabletlid", lFound.Name);
            Assert.Equal("Lies", lFound.Firstname);
            Assert.Equal("+32 470 12 34 56", lFound.MobileNumber);
        }

        [Fact]
        public void MemberSearch_FindsByNameAndFirstName_AndById()
        {
            ConnectedUser lUser = Login();
            Member lMember = SignUp(lUser, "Wout", "Zoekertje", "wout.zoek@example.org");

            Assert.Contains(TorveNoUtility.GetMembersByName("Zoekertje"), r => r.member_id == lMember.MemberId);
            Assert.Contains(TorveNoUtility.GetMembersByName("Wout Zoekertje"), r => r.member_id == lMember.MemberId);
            Member lFound = TorveNoUtility.GetMember(lMember.MemberId);
            Assert.Equal("Zoekertje", lFound.Name);

            // NewMemberViewModel.btnSave for the member found: the changed fields, the rest passed back as they were.
            string[] lInfo = { lFound.Info1, lFound.Info2, lFound.Info3, lFound.Info4, lFound.Info5, lFound.Info6, lFound.Info7, lFound.Info8, lFound.Info9, lFound.Info10,
                lFound.Info11, lFound.Info12, lFound.Info13, lFound.Info14, lFound.Info15, lFound.Info16, lFound.Info17, lFound.Info18, lFound.Info19, lFound.Info20 };
            lFound.Update("Zoekertje", "Wout", "Veldstraat 3", "Gent", "9000", lFound.BirthDate, lFound.TelephoneNumber, "0471 22 33 44", "wout.nieuw@example.org",
                lFound.Note, GenderType.Male, lFound.Barcode, CreatedBy, lFound.CreatedOn, lFound.CountVisits, lInfo, lFound.StatusId,
                ClubTablet.Helpers.Language.FR.ToString(), "", Owner, lFound.NewsLetter, lFound.ParentMemberId, lFound.CreatedBy, "BE");

            Member lRead = TorveNoUtility.GetMember("wout.nieuw@example.org");
            Assert.Equal(lMember.MemberId, lRead.MemberId);
            Assert.Equal("Veldstraat 3", lRead.AddressLine);
            Assert.Equal("FR", lRead.LanguageId);
        }

        [Fact]
        public void SepaMandate_IsStoredOnTheMember()
        {
            ConnectedUser lUser = Login();
            Member lMember = SignUp(lUser, "Sep", "Mandaat", "sep.mandaat@example.org");

            // SubscriptionConfirmationViewModel.AskIBAN with the IBAN the member typed and the bank's BIC.
            lMember.UpdateSepa(lMember.MemberId.ToString(), "BE68539007547034", "GKCCBEBB", false, DateTime.Now, true, CreatedBy);

            Member lRead = TorveNoUtility.GetMember(lMember.MemberId);
            Assert.Equal("BE68539007547034", lRead.IBAN);
            Assert.Equal("GKCCBEBB", lRead.BIC);
            Assert.Equal(lMember.MemberId.ToString(), lRead.SepaMandateId);
        }

        [Fact]
        public void ChosenSubscription_IsAddedWithItsOptionsAndPayMethod_AndItsContractSaved()
        {
            var (lSubId, lOptionId) = MonthlySubscriptionWithOption("Tablet monthly");
            ConnectedUser lUser = Login();
            Member lMember = SignUp(lUser, "Abo", "Nement", "abo.nement@example.org");

            // NewSubscriptionViewModel.FillAbos/FillOptions: a subscription sold in the tablet's club (the rule
            // GetMinimumSubscription lists by), and the chosen one's options.
            Subscription lSub = TorveNoUtility.GetSubscription(lSubId);
            Assert.True(lSub.get_HasClubAccessSales(GlobalValues.currentClub.Id) && lSub.get_Amount(false) > 0);
            SubscriptionOption lOption = Assert.Single(lSub.GetOptions(), o => o.OptionId == lOptionId);

            // SubscriptionConfirmationViewModel.RecordConfirmedSubscriptions, promo month paid by direct debit.
            DateTime lBegin = DateTime.Today;
            var lValues = lMember.Subscriptions.AddSubscription(lSub.Id, Owner, 0, new MemberOptions(0), 0, lBegin, lBegin.AddMonths(1).AddDays(-1),
                "Promo", "", (int)PayMethod.Dom, CreatedBy, false, null);
            Assert.True(lValues.ReturnCode == ReturnCodes.Ok, lValues.Message);
            MemberSubscription lNewSub = new MemberSubscription(lUser, lValues.IdCreated);
            lNewSub.Contract();
            lMember.Subscriptions.AddOption(lValues.IdCreated, Owner, 0, lOption.OptionId, CreatedBy);

            // ContractViewModel.AddImageToPDF once the contract is signed.
            lNewSub.InsertContract(lNewSub.BeginDate, lNewSub.Subscription.CalculateContractEndDate(lNewSub.BeginDate), "SignContract", null, "");

            MemberSubscription lRead = new MemberSubscription(lUser, lValues.IdCreated);
            Assert.Equal(lSubId, lRead.SubscriptionId);
            Assert.Equal((int)PayMethod.Dom, lRead.PayMethodId);
            Assert.Equal(lBegin.AddMonths(1).AddDays(-1), lRead.EndDate);
            Assert.Contains(lRead.Options, o => o.OptionId == lOptionId);
            Assert.True(lRead.ContractId.HasValue);
        }

        [Fact]
        public void CashPayment_SettlesTheNewSubscription()
        {
            Scalar("IF NOT EXISTS (SELECT 1 FROM General.STPAY WHERE pay_id = 4) BEGIN SET IDENTITY_INSERT General.STPAY ON; INSERT INTO General.STPAY (pay_id, description, immediate, is_revenue) VALUES (4, 'Cash', 1, 1); SET IDENTITY_INSERT General.STPAY OFF; END; SELECT 0");
            var (lSubId, _) = MonthlySubscriptionWithOption("Tablet cash");
            ConnectedUser lUser = Login();
            Member lMember = SignUp(lUser, "Cas", "Betaler", "cas.betaler@example.org");
            DateTime lBegin = DateTime.Today;
            var lValues = lMember.Subscriptions.AddSubscription(lSubId, Owner, 40, new MemberOptions(0), 0, lBegin, lBegin.AddMonths(1).AddDays(-1),
                "", "", (int)PayMethod.Cash, CreatedBy, false, null);
            Assert.True(lValues.ReturnCode == ReturnCodes.Ok, lValues.Message);

            // PaymentViewModel.PaymentSucceeded: the total paid now spread over the lines from subbegin on.
            decimal lTotal = 40m;
            lMember = TorveNoUtility.GetMember(lMember.MemberId);
            foreach (MemberSubscription lAbo in lMember.Subscriptions.Items.Where(t => t.BeginDate >= lBegin).OrderBy(t => t.SubscriptionType == SubType.Subscription).ThenBy(t => t.BeginDate))
            {
                Assert.Equal(40m, lAbo.Remainder);
                decimal lAmountToPay = lAbo.Remainder < lTotal ? lAbo.Remainder : lTotal;
                lTotal -= lAmountToPay;
                if (lTotal >= 0)
                    lAbo.AddPayment(ClubTablet.Helpers.PayMethods.ToTorveNo(PayMethod.Cash), Owner, CreatedBy, lAmountToPay, DateTime.Now, CreatedBy);
            }

            MemberSubscription lRead = new MemberSubscription(lUser, lValues.IdCreated);
            Assert.Equal(0m, lRead.Remainder);
            Assert.Equal(40m, lRead.PaidAmount);
            Assert.Equal(2, Scalar("SELECT COUNT(*) FROM Member.STMEMBERPAYHISTORY WHERE pay_sequence_no = @id", ("@id", lValues.IdCreated)));
        }

        [Fact]
        public void Upgrade_AddsAndRemovesAnOption_WithTheOptionsAmount()
        {
            var (lSubId, lOptionId) = MonthlySubscriptionWithOption("Tablet upgrade");
            ConnectedUser lUser = Login();
            Member lMember = SignUp(lUser, "Up", "Grade", "up.grade@example.org");
            var lValues = lMember.Subscriptions.AddSubscription(lSubId, Owner, 40, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1).AddDays(-1),
                "", "", (int)PayMethod.Dom, CreatedBy, false, null);
            Assert.True(lValues.ReturnCode == ReturnCodes.Ok, lValues.Message);
            SubscriptionOption lOption = TorveNoUtility.GetSubscription(lSubId).GetOptions().Single(o => o.OptionId == lOptionId);

            // UpgradeWindowViewModel.btnNext_Click: the options chosen are added ...
            MemberSubscription lSub = new MemberSubscription(lUser, lValues.IdCreated);
            lSub.AddOption(lOption.Amount, lOption.OptionId, CreatedBy, false);
            decimal lOptAmount = lOption.Amount;
            lMember.Subscriptions.AddFutureOption(lSubId, lOption.OptionId, lOptAmount, lSub.BeginDate, CreatedBy);
            lOptAmount += lSub.OptionsAmount;
            lSub.UpdateSubscription(lSub.SubscriptionAmount, lOptAmount, lSub.ProRataAmount, lSub.BeginDate, lSub.EndDate, lSub.Note, lSub.Reference, lSub.PayMethodId,
                CreatedBy, lSub.AutoExtend, lSub.AutoEndDate, lSub.MaxVisitsLeft, lSub.ActionDiscount, lSub.ActionId);

            MemberSubscription lRead = new MemberSubscription(lUser, lValues.IdCreated);
            Assert.Contains(lRead.Options, o => o.OptionId == lOptionId);
            Assert.Equal(5m, lRead.OptionsAmount);

            // ... and the ones taken off are deleted.
            lOptAmount = lRead.OptionsAmount;
            lRead.DeleteOption(lOption.OptionId);
            lOptAmount -= lOption.Amount;
            lMember.Subscriptions.DeleteFutureOptions(lSubId, lOption.OptionId, lRead.BeginDate, CreatedBy);
            lRead.UpdateSubscription(lRead.SubscriptionAmount, lOptAmount, lRead.ProRataAmount, lRead.BeginDate, lRead.EndDate, lRead.Note, lRead.Reference, lRead.PayMethodId,
                CreatedBy, lRead.AutoExtend, lRead.AutoEndDate, lRead.MaxVisitsLeft, lRead.ActionDiscount, lRead.ActionId);

            lRead = new MemberSubscription(lUser, lValues.IdCreated);
            Assert.DoesNotContain(lRead.Options, o => o.OptionId == lOptionId);
            Assert.Equal(0m, lRead.OptionsAmount);
        }

        [Fact]
        public void UpgradeOverview_NamesAOneYearContractAYear()
        {
            // UpgradeWindowViewModel's overview labels the member's current subscription by its begin and end date.
            Assert.Equal("Year", LSAboConversion.PeriodNotation(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31)));
            Assert.Equal("2 Years", LSAboConversion.PeriodNotation(new DateTime(2025, 1, 1), new DateTime(2026, 12, 31)));
        }
    }
}
