using System;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Data.SqlClient;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The bar's gift card sold from 009's coupon form: the 004 calls of Main.SellItem's coupon branch (item -1), with
    /// the arguments the form's pay button passes, on a ConnectedUser over the SQL Server stand-in.
    /// </summary>
    [Collection("Database")]
    public class BarTenderWpfTests
    {
        private readonly SqlServerFixture mDatabase;
        private readonly ConnectedUser mUser;

        public BarTenderWpfTests(SqlServerFixture aDatabase)
        {
            mDatabase = aDatabase;
            mUser = new ConnectedUser(aDatabase.ConnectionString, "Tests");
        }

        private int Scalar(string aSql, params object[] aValues)
        {
            using (SqlConnection lConnection = mUser.GetConnection())
            using (var lCommand = new SqlCommand(aSql, lConnection))
            {
                for (int i = 0; i < aValues.Length; i++)
                    lCommand.Parameters.AddWithValue("@p" + i, aValues[i] ?? DBNull.Value);
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }

        [Fact]
        public void GiftCard_SoldWithAPayButton_IsPaidWithThatMethodOnTheCouponItem()
        {
            const int lClubId = 93;
            const int lPosPoint = 43;
            int lItemId = Scalar("INSERT INTO Pos.STPOSITEM (pos_name, cost, cost1, vat1, revenue_id, revenue, active) VALUES ('Gift card', 0, 0, 6, 3, 0, 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            int lPayId = Scalar("INSERT INTO General.STPAY (description, pos) VALUES ('Bar card', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            mUser.Parameters.Insert("webshop_coupon_item_id", lItemId.ToString(), lClubId, "", "tests");
            var lBar = new ConnectedUser(mDatabase.ConnectionString, "Tests");

            // CouponForm.BtnPay_Click -> Main.SellItem(25, now, null, pay id, -1, note, ...), its coupon branch with
            // the coupon item of the club: the card, then its sale on that item with the button's pay method, no bill given.
            Coupon lCoupon = lBar.CouponFactory.Add(25m, "Bar Tapper", "Birthday", null, lClubId);
            var lItem = new PosItem(lBar, int.Parse(lBar.Parameters.GetParameterValue("webshop_coupon_item_id", lClubId, false)));
            lBar.PaymentFactory.PayPosItem(0, $"{lItem.Description} {lCoupon.Id}", 1, 25m, lItem.RevenueId, lItem.Vat1, lClubId, lPayId, "Bar Tapper", lPosPoint,
                null, null, null, lCoupon.Id, lItem.Revenue, null, null, $"coupon {lCoupon.Id}", 0);

            // The sale line is the coupon item's, paid with the button's method, on a bill of its own paid the same way.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM Member.STMEMBERPOS WHERE coupon_buy_id = @p0 AND item_name = @p1 AND amount = 25 AND revenue_id = 3 AND vat = 6 AND pos_point_id = @p2",
                lCoupon.Id, "Gift card " + lCoupon.Id, lPosPoint));
            Assert.Equal(lPayId, Scalar("SELECT pay_id FROM Member.STMEMBERPOS WHERE coupon_buy_id = @p0", lCoupon.Id));
            int lBillId = Scalar("SELECT bill_id FROM Member.STMEMBERPOS WHERE coupon_buy_id = @p0", lCoupon.Id);
            Assert.Equal(lPayId, Scalar("SELECT pay_id FROM Pos.STBILLITEMS WHERE bill_id = @p0 AND amount = 25", lBillId));
            // The card holds its whole value until it is spent.
            Assert.Equal(25m, new Coupon(lBar, lCoupon.Key).Remainder);
        }
    }
}
