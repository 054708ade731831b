using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;
using System.Threading.Tasks;
using Xunit;

namespace TorveNo.Tests
{
    [Collection("Database")]
    public class WorkstationTests
    {
        private readonly ConnectedUser mUser;

        public WorkstationTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        [Fact]
        public async Task Workstation_IsRegisteredOnce_AndKeepsItsAccessMode()
        {
            mUser.ComputerName = "DESK-WS-TEST";
            WorkstationRegistry.MachineId = "machine-1";
            await mUser.RegisterWorkstation(1, ClubWorkstationClient.TorveNo);
            await mUser.RegisterWorkstation(1, ClubWorkstationClient.TorveNo, true);

            Assert.Single(mUser.GetWorkstations(), w => w.Station == "DESK-WS-TEST");
            Assert.Equal(ReturnCodes.Ok, mUser.SetWorkstationAccessMode(mUser.UniqueDatabaseKey, "DESK-WS-TEST", 3).ReturnCode);
            ClubWorkstationInfo lOwn = mUser.GetOwnWorkstation();
            Assert.Equal("machine-1", lOwn.MachineId);
            Assert.Equal(3, lOwn.AccessMode);
            Assert.Empty(mUser.GetWorkstationSessions("DESK-WS-TEST", 30, mUser.UniqueDatabaseKey));
            Assert.Equal(ReturnCodes.Error, mUser.SetWorkstationAccessMode(mUser.UniqueDatabaseKey, "UNKNOWN-PC", 3).ReturnCode);
        }
    }
}
