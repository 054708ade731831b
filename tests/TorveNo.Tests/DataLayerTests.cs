using System;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The data layer's own SQL against the SQL Server stand-in, through Microsoft.Data.SqlClient as the programs use it.
    /// </summary>
    [Collection("Database")]
    public class DataLayerTests
    {
        private readonly SqlServerFixture mDatabase;

        public DataLayerTests(SqlServerFixture aDatabase)
        {
            mDatabase = aDatabase;
        }

        [Fact]
        public void Coupons_GetTheNextNumber_AndKeepTheirPosItemLink()
        {
            using (var lConnection = new SqlConnection(mDatabase.ConnectionString))
            {
                lConnection.Open();
                var lFirst = DLCoupons.InsertNumbered(lConnection, DateTime.Today, "tests", 25m, "gift", DateTime.Today.AddYears(1), null, 1, "k1", null);
                var lSecond = DLCoupons.InsertNumbered(lConnection, DateTime.Today, "tests", 10m, "gift", DateTime.Today.AddYears(1), null, 1, "k2", null);

                Assert.Equal(lFirst.coupon_nbr + 1, lSecond.coupon_nbr);
                Assert.Equal(lSecond.coupon_id, DLCoupons.SelectLastCouponId(lConnection));

                Assert.Equal(1, DLCoupons.UpdatePosItemId(lConnection, 77, lFirst.coupon_id));
                Assert.Equal(77, DLCoupons.SelectPosItemId(lConnection, lFirst.coupon_id));
                Assert.Null(DLCoupons.SelectPosItemId(lConnection, lSecond.coupon_id));
            }
        }

        [Fact]
        public void MemberMovedToAnotherClub_TakesItsOpenEndedSubscriptionAlong()
        {
            using (var lConnection = new SqlConnection(mDatabase.ConnectionString))
            {
                lConnection.Open();
                // One subscription that ended last month, one without an end date.
                using (var lCommand = new SqlCommand("INSERT INTO Member.STMEMBERPAY (member_id, sub_begin, sub_end, owner_id) VALUES (9101, @b, @e, 1); " +
                    "INSERT INTO Member.STMEMBERPAY (member_id, sub_begin, sub_end, owner_id) VALUES (9101, @b, NULL, 1)", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@b", DateTime.Today.AddYears(-1));
                    lCommand.Parameters.AddWithValue("@e", DateTime.Today.AddMonths(-1));
                    lCommand.ExecuteNonQuery();
                }

                DLMemberSubscriptions.UpdateOwneractivefuture(lConnection, 2, 9101);

                using (var lCommand = new SqlCommand("SELECT owner_id FROM Member.STMEMBERPAY WHERE member_id = 9101 AND sub_end IS NULL", lConnection))
                    Assert.Equal(2, Convert.ToInt32(lCommand.ExecuteScalar()));
                using (var lCommand = new SqlCommand("SELECT owner_id FROM Member.STMEMBERPAY WHERE member_id = 9101 AND sub_end IS NOT NULL", lConnection))
                    Assert.Equal(1, Convert.ToInt32(lCommand.ExecuteScalar()));
            }
        }

        [Fact]
        public void ClubServerOutboxFill_LeavesRowsTheMailerClaimed_AndTakesStaleClaims()
        {
            using (var lConnection = new SqlConnection(mDatabase.ConnectionString))
            {
                lConnection.Open();
                // The rows are rolled back afterwards, so the outbox ids of the other tests stay as they were.
                using (var lCommand = new SqlCommand("BEGIN TRANSACTION", lConnection))
                    lCommand.ExecuteNonQuery();
                try
                {
                    DateTime lNow = DateTime.Now;
                    // One row claimed by the mailer's pass a minute ago, one whose claim is an hour old.
                    DLOutbox.Insert(lConnection, null, "Claimed", "now", "claimed.now@outbox.example.org", lNow, string.Empty, "tests", false, 0, string.Empty, 1, sending: lNow.AddMinutes(-1));
                    DLOutbox.Insert(lConnection, null, "Claimed", "stale", "claimed.stale@outbox.example.org", lNow, string.Empty, "tests", false, 0, string.Empty, 1, sending: lNow.AddHours(-1));

                    var lTable = new DLPlanner().STOUTBOX;
                    DLOutbox.FillByTop100ClubServer(lConnection, lTable, "@outbox.example.org", "@outbox.example.org", lNow);

                    Assert.Equal("claimed.stale@outbox.example.org", Assert.Single(lTable).recipient_address);
                }
                finally
                {
                    using (var lCommand = new SqlCommand("ROLLBACK TRANSACTION", lConnection))
                        lCommand.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void LastRating_OfAClassWithoutCoach_IsFound()
        {
            using (var lConnection = new SqlConnection(mDatabase.ConnectionString))
            {
                lConnection.Open();
                DateTime lRatedOn = DateTime.Today.AddDays(-2).AddHours(10);
                using (var lCommand = new SqlCommand("INSERT INTO Planner.STSETRATING (member_id, set_id, emp_id, rating, activity_date, owner_id) VALUES (9102, 'NOCOACHCLASS', NULL, 4, @d, 1)", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@d", lRatedOn);
                    lCommand.ExecuteNonQuery();
                }

                Assert.Equal(lRatedOn, DLActivityRatings.SelectLastRating(lConnection, 9102, "NOCOACHCLASS", null));
            }
        }
    }
}
