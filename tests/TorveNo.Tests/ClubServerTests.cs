using System;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The rows ClubServer (010) writes for its SMS jobs, with the argument lists its Main calls
    /// the data layer with (010's Main holds the WPF ClubLogon field, so Mono can't load it).
    /// </summary>
    [Collection("Database")]
    public class ClubServerTests
    {
        private readonly SqlServerFixture mDatabase;

        public ClubServerTests(SqlServerFixture aDatabase)
        {
            mDatabase = aDatabase;
        }

        [Fact]
        public void ReceivedAndSentSms_AreStoredForTheMember()
        {
            using (var lConnection = new SqlConnection(mDatabase.ConnectionString))
            {
                lConnection.Open();
                // CheckMessage: a message from a known member's mobile goes to the inbox.
                Assert.Equal(1, DLInbox.Insert(lConnection, "+32470112233", "STOP", string.Empty, DateTime.Now, false, "Jan Peeters", false, 1, 42, null));
                // SendMessage with StoreSMSOut: the sent SMS is kept under the member.
                Assert.Equal(1, DLSentItems.Insert(lConnection, "+32470112233", "See you tonight", string.Empty, DateTime.Now, 7, string.Empty, 42, 1, null));

                using (var lCommand = new SqlCommand("SELECT member_id, sale_id FROM Planner.STINBOX WHERE originator_address = @a", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@a", "+32470112233");
                    using (var lReader = lCommand.ExecuteReader())
                    {
                        Assert.True(lReader.Read());
                        Assert.Equal(42, lReader.GetInt32(0));
                        Assert.True(lReader.IsDBNull(1));
                    }
                }
                using (var lCommand = new SqlCommand("SELECT original_message_id, member_id, emp_id FROM Planner.STSENTITEMS WHERE recipient_address = @a", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@a", "+32470112233");
                    using (var lReader = lCommand.ExecuteReader())
                    {
                        Assert.True(lReader.Read());
                        Assert.Equal(7, lReader.GetInt32(0));
                        Assert.Equal(42, lReader.GetInt32(1));
                        Assert.True(lReader.IsDBNull(2));
                    }
                }
            }
        }
    }
}
