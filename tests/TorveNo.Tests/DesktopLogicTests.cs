extern alias desktop;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The desktop's (003) jobs whose logic runs without WPF: the gate's release time and the monthly closing's
    /// Mollie CSV. Their classes are internal and reached by reflection: Mono cannot read the friend assemblies of a
    /// WPF assembly (its assembly attributes need PresentationCore).
    /// </summary>
    [Collection("Database")]
    public class DesktopLogicTests
    {
        private readonly ConnectedUser mUser;

        public DesktopLogicTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private static object Call(string aClass, string aMethod, object[] aArguments)
        {
            MethodInfo lMethod = typeof(desktop::TorveNo.T).Assembly.GetType(aClass, true).GetMethod(aMethod);
            try { return lMethod.Invoke(null, aArguments); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        private static int GateTimeMs(ConnectedUser aUser) =>
            (int)Call("TorveNo.Helpers.GateController", "GateTimeMs", new object[] { aUser });

        [Fact]
        public void GateRelease_TakesTheClubsGateTime()
        {
            Assert.Equal(1500, GateTimeMs(mUser));

            mUser.Parameters.Update("800", "checkin_gate_time_ms", "tests");
            try
            {
                Assert.Equal(800, GateTimeMs(mUser));
            }
            finally
            {
                mUser.Parameters.Update("1500", "checkin_gate_time_ms", "tests");
            }
        }

        [Fact]
        public void MollieImport_ReadsTheCsvIntoTypedColumns()
        {
            string lFile = Path.GetTempFileName();
            try
            {
                File.WriteAllText(lFile,
                    "id,payment_id,paid_at,description,amount,transaction_fee_amount\r\n" +
                    "tr_1,pay_1,2024-05-01T10:00:00+02:00,\"Abonnement, mei\",\"1,234.50\",0.29\r\n" +
                    "\r\n");

                object[] lArguments = { lFile, null };
                var lTable = (DataTable)Call("TorveNo.MonthlyClosingFileReaders", "ReadMollieCsv", lArguments);
                var lProblems = (List<string>)lArguments[1];

                Assert.Equal(1, lTable.Rows.Count);
                DataRow lRow = lTable.Rows[0];
                Assert.Equal("tr_1", lRow["id"]);
                Assert.Equal("Abonnement, mei", lRow["description"]);
                Assert.Equal(1234.50m, lRow["amount"]);
                Assert.Equal(new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.FromHours(2)), lRow["paid_at"]);
                Assert.Equal(DBNull.Value, lRow["client_id"]);
                Assert.Contains(lProblems, p => p.Contains("\"client_id\""));
            }
            finally
            {
                File.Delete(lFile);
            }
        }

        [Fact]
        public void InvoicePrefill_SubscriptionWithoutDefaultCost_InvoicesItsOptionOnce()
        {
            int lSubId, lOptionId;
            using (SqlConnection lConnection = mUser.GetConnection())
            {
                using (var lCommand = new SqlCommand("INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat) VALUES ('Prefill month', 1, '3', 0, 1, 21); SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                    lSubId = (int)lCommand.ExecuteScalar();
                using (var lCommand = new SqlCommand("INSERT INTO Member.STOPTION (option_name) VALUES ('Prefill towel'); SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
                    lOptionId = (int)lCommand.ExecuteScalar();
            }
            int? lId = null;
            mUser.MemberFactory.AddMember(ref lId, "", "Prefill", "Options", "Street 1", "9000", "Gent", new DateTime(1990, 5, 1),
                "", "0470000001", "prefill.options@example.org", "", "nl", GenderType.Male, "tests", 1);
            var lMember = new Member(mUser, lId.Value, false);
            lMember.Subscriptions.AddSubscription(lSubId, 1, 121m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null);
            int lSequence = SearchQueries.Subscriptions(mUser, 0, new[] { new FilterKeyValueOperator("MEMBERID", lId.Value, FilterOperatorType.Equals) }).Single().pay_sequence;
            new MemberSubscription(mUser, lSequence).AddOption(24.2m, lOptionId, "tests", true);

            // InvoiceCreate's prefill of a member's subscription line.
            var lPrefill = new desktop::TorveNo.InvoicePrefill(mUser, lMember);
            lPrefill.AddMemberSubscriptions(new[] { new MemberSubscription(mUser, lSequence) });

            // 121 + 24.20 including 21% VAT is 120 net: 100 for the subscription, 20 for its option.
            Assert.Equal(120m, Math.Round(lPrefill.Lines.Sum(l => l.UnitPrice * l.Quantity), 2));
        }
    }
}
