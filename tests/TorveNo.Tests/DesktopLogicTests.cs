extern alias desktop;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using Drabezo.TorveNo.BusinessLayer;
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
    }
}
