using System;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The front desk's (005) sign-up from an eID card, through 004's AddMember as EidDispatch.CreateMemberFromEid calls it.
    /// </summary>
    [Collection("Database")]
    public class SignUpTests
    {
        private readonly ConnectedUser mUser;

        public SignUpTests(SqlServerFixture aDatabase)
        {
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private object Sql(string aSql, string aName, object aValue)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                lCommand.Parameters.AddWithValue(aName, aValue);
                return lCommand.ExecuteScalar();
            }
        }

        [Fact]
        public void EidSignUp_RegistersTheMemberWithTheDesksOptions_AndLogsAConfirmationThatCannotBeSealed()
        {
            // The options ChildInfoCombinator.NoneOptionIds gives: the eID holds no consent, member or partner number.
            string[] lChildren = new string[0];
            int? lNewId = null;
            ReturnModel<Member> lRet = mUser.MemberFactory.AddMember(
                ref lNewId, string.Empty, "Eline", "Eidkaart", "Kerkstraat 7", "9000", "Gent",
                new DateTime(1988, 4, 9), string.Empty, string.Empty,
                aEmail: "eline.eidkaart@example.org",
                aMobileTel: string.Empty, aCultureId: mUser.CultureId, aGender: GenderType.Female,
                aEmployee: "Desk", aClubId: 1, aChildren: lChildren,
                aNationalId: "88.04.09-222.33", aNationalIdType: "BE", aConfirmEmail: true,
                aImage: null);

            Assert.True(lRet.ReturnCode == ReturnCodes.OK && lNewId.HasValue, lRet.Message);
            var lMember = new Member(mUser, lNewId.Value, false);
            Assert.Equal("88.04.09-222.33", lMember.NationalId);
            Assert.Equal(string.Empty, lMember.InfoField(1));
            // The portal's key is not held here: the link is not sealed, nothing is queued and the failure is logged.
            Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM Planner.STOUTBOX WHERE recipient_address = @a", "@a", "eline.eidkaart@example.org")));
            Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM General.STLOGGING WHERE source = 'AddMember' AND log_message LIKE @m", "@m", "%eline.eidkaart@example.org%")));
        }
    }
}
