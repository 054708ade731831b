using System;
using System.IO;
using System.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// What ClubCheckIn (014) does right behind the logon, on a database made from the schema alone, through the
    /// calls its App_DoneEvent and Main.CheckIn make to 004; and ClubAssist's (011) modes.
    /// </summary>
    [Collection("Database")]
    public class BehindLogonTests
    {
        private readonly SqlServerFixture mDatabase;

        public BehindLogonTests(SqlServerFixture aDatabase)
        {
            mDatabase = aDatabase;
        }

        private object Sql(ConnectedUser aUser, string aSql, params object[] aNamesAndValues)
        {
            using (SqlConnection lConnection = aUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                for (int i = 0; i < aNamesAndValues.Length; i += 2)
                    lCommand.Parameters.AddWithValue((string)aNamesAndValues[i], aNamesAndValues[i + 1]);
                return lCommand.ExecuteScalar();
            }
        }

        [Fact]
        public void CheckIn_RunsForTheWorkstationsClub_AndAdmitsItsMember()
        {
            var lUser = new ConnectedUser(mDatabase.ConnectionString, "Tests");
            Sql(lUser, "IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            Sql(lUser, "IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 2) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (2, 'Second club', 1)");
            int lDisplayId = (int)Sql(lUser, "INSERT INTO General.STCLIENTDISPLAY (display_name, check_in_member, show_status, standby_text) VALUES ('Entrance 2', 1, 1, 'Welcome'); SELECT CAST(SCOPE_IDENTITY() AS int)");
            int lSubId = (int)Sql(lUser, "INSERT INTO Member.STSUB (description, quantity, duration_unit, default_cost, sub_type, vat, max_visits, turncard_type) VALUES ('Month club 2', 1, '3', 30, 1, 21, 0, 0); SELECT CAST(SCOPE_IDENTITY() AS int)");
            int? lMemberId = null;
            lUser.MemberFactory.AddMember(ref lMemberId, "", "Clara", "Second", "Street 2", "9000", "Gent", new DateTime(1991, 3, 1),
                "", "0470000002", "clara.second@example.org", "", "nl", GenderType.Female, "tests", 2);
            var lAdd = new Member(lUser, lMemberId.Value, false).Subscriptions.AddSubscription(lSubId, 2, 30m, new MemberOptions(0), 0, DateTime.Today, DateTime.Today.AddMonths(1), "", "", 1, "tests", false, null);
            Assert.True(lAdd.ReturnCode == ReturnCodes.Success, lAdd.Message);

            // App_DoneEvent: the club of the workstation (ClientSettings.DbOwner 2), then its display.
            lUser.InitGeneralDatatables(2);
            ClientDisplay lDisplay = lUser.ClientDisplays.FindById(lDisplayId);
            // Main.CheckIn: the member id typed at the entrance.
            var lMember = new Member(lUser, new MemberLoader(lUser, 0, lMemberId.Value));
            if (lMember.OwnerId != lUser.CurrentClub.Id)
                lMember.CheckInOwnerId = lUser.CurrentClub.Id;
            Assert.Equal(CheckInResultType.Success, lMember.CheckIn(!lDisplay.CheckInMember, 0, lDisplay, lUser.CurrentClub));
        }

        [Fact]
        public void ClubAssist_UpgradeMode_ReportsThatNoDatabaseIsKnownHere()
        {
            string lBase = ProgramRun.NewFolder();
            ProgramRun.CopyBuild("011_TorveNo", lBase);
            string lClients = Path.Combine(lBase, "clients");
            Directory.CreateDirectory(lClients);
            try
            {
                using (var lRun = ProgramRun.Start(Path.Combine(lBase, "ClubAssist.exe"), "/upgrade \"" + lClients + "\""))
                {
                    Assert.True(lRun.WaitForExit(60000), "the upgrade mode did not end");
                    Assert.Equal(1, lRun.ExitCode);
                }
                Assert.Contains("Upgrade runner: no TorveNo database known here", File.ReadAllText(Path.Combine(lBase, "ClubAssist.log")));
            }
            finally
            {
                ProgramRun.KillRunning(Path.Combine(lBase, "ClubAssist.exe"));
                ProgramRun.Remove(lBase);
            }
        }

        [Fact]
        public void ClubAssist_Helper_LinksToTheRelayItsSettingNames()
        {
            string lBase = ProgramRun.NewFolder();
            ProgramRun.CopyBuild("011_TorveNo", lBase);
            // The relay broker of this machine: a port nothing listens on.
            string lConfig = Path.Combine(lBase, "ClubAssist.exe.config");
            File.WriteAllText(lConfig, File.ReadAllText(lConfig).Replace("https://relay-broker.example/hub", "http://127.0.0.1:9/hub"));
            string lLog = Path.Combine(lBase, "ClubAssist.log");
            try
            {
                using (var lRun = ProgramRun.Start(Path.Combine(lBase, "ClubAssist.exe"), "/helper"))
                {
                    for (int lWait = 0; lWait < 60 && !(File.Exists(lLog) && File.ReadAllText(lLog).Contains("connect failed on relay")); lWait++)
                        Thread.Sleep(1000);
                    Assert.False(lRun.HasExited, "the helper ended");
                }
                string lText = File.Exists(lLog) ? File.ReadAllText(lLog) : string.Empty;
                Assert.Contains("CoreSignalR connecting to http://127.0.0.1:9/hub?machine=", lText);
                Assert.Contains("kind=support", lText);
                Assert.Contains("CoreSignalR connect failed on relay", lText);
            }
            finally
            {
                ProgramRun.KillRunning(Path.Combine(lBase, "ClubAssist.exe"));
                ProgramRun.Remove(lBase);
            }
        }
    }
}
