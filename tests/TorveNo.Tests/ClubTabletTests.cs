using System.Collections.Generic;
using ClubTablet.Utilities;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// The sign-up tablet's option pricing, as the subscription and confirmation pages show it.
    /// </summary>
    public class ClubTabletTests
    {
        private static Subscription MonthlySubscription(decimal aCost)
        {
            var lRow = new DLMember.STSUBDataTable().NewSTSUBRow();
            lRow.sub_id = 1;
            lRow.default_cost = aCost;
            lRow.duration_unit = ((int)TimeTypes.Type.Months).ToString();
            return new Subscription(null, lRow);
        }

        private static SubscriptionOption Option(DLMember.STSUBOPTIONDataTable aTable, decimal? aAmount, decimal? aPercentage)
        {
            var lRow = aTable.NewSTSUBOPTIONRow();
            if (aAmount.HasValue) lRow.amount = aAmount.Value;
            if (aPercentage.HasValue) lRow.perc = aPercentage.Value;
            return new SubscriptionOption(null, lRow);
        }

        [Fact]
        public void OptionsPrice_AppliesPercentagesAfterFixedAmounts()
        {
            var lTable = new DLMember.STSUBOPTIONDataTable();
            // The percentage option comes first in the list; it must still apply to 40 + 10.
            var lOptions = new List<SubscriptionOption> { Option(lTable, null, 10m), Option(lTable, 10m, null) };

            Assert.Equal(15m, LSAboConversion.OptionsPrice(MonthlySubscription(40m), lOptions));
        }
    }
}
