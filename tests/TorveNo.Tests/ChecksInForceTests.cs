using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The checks of the first commit that added code feeds: the database key a licence is made for, and the
    /// administrator gate of 003's menu.
    /// </summary>
    [Collection("Database")]
    public class ChecksInForceTests
    {
        private readonly string mConnectionString;
        private readonly ConnectedUser mUser;

        public ChecksInForceTests(SqlServerFixture aDatabase)
        {
            mConnectionString = aDatabase.ConnectionString;
            mUser = new ConnectedUser(mConnectionString, "Tests");
        }

        private int Insert(string aSql, params (string, object)[] aParameters)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql + "; SELECT CAST(SCOPE_IDENTITY() AS int)", lConnection))
            {
                foreach (var (lName, lValue) in aParameters) lCommand.Parameters.AddWithValue(lName, lValue);
                return lCommand.ExecuteScalar() is int lId ? lId : 0;
            }
        }

        [Fact]
        public void DatabaseKey_IsTwelveLettersOrDigits_OneForEachDatabase_AndAWrongLicenceStaysRefused()
        {
            // LicenseWindow/LicenseMaintainWindow show the key as six pairs; License.IsLicenseValid compares 12 characters.
            string lKey = mUser.UniqueDatabaseKey;
            Assert.Matches("^[A-Za-z0-9]{12}$", lKey);
            Assert.Equal(lKey, new ConnectedUser(mConnectionString, "Tests").UniqueDatabaseKey);
            var lOther = new SqlConnectionStringBuilder(mConnectionString) { InitialCatalog = "OtherClub" };
            Assert.NotEqual(lKey, new ConnectedUser(lOther.ConnectionString, "Tests").UniqueDatabaseKey);

            // The licence window's check of a new code.
            Insert("IF NOT EXISTS (SELECT 1 FROM General.STDBPROFILE WHERE owner = 1) INSERT INTO General.STDBPROFILE (owner, name, active) VALUES (1, 'Club', 1)");
            Assert.Null(new Club(mUser, 1).CheckLicense("12345-ABCDE-67890-FGHIJ-KLMNOP"));
        }

        [Fact]
        public void SettingsRight_InAnotherGroup_IsNoAdministrator()
        {
            int lManagers = Insert("INSERT INTO Employee.STACCESS (access_level, description) VALUES (@l, 'Manager')", ("@l", new string('1', 200)));
            int lAdmins = Insert("INSERT INTO Employee.STACCESS (access_level, description) VALUES (@l, 'Administrator')", ("@l", new string('1', 200)));
            int lManager = Insert("INSERT INTO Employee.STEMP (name, firstname, active, access_id) VALUES ('Manager', 'Mona', 1, @a)", ("@a", lManagers));
            int lAdmin = Insert("INSERT INTO Employee.STEMP (name, firstname, active, access_id) VALUES ('Admin', 'Ada', 1, @a)", ("@a", lAdmins));
            var lUser = new ConnectedUser(mConnectionString, "Tests");

            Employee lEmployee = lUser.Employees.FindById(lManager);
            Assert.True(lEmployee.AllowSettings);
            Assert.False(lEmployee.IsAdministrator);
            Assert.True(lUser.Employees.FindById(lAdmin).IsAdministrator);
        }
    }
}
