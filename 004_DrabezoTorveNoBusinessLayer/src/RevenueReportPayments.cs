using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Description and amount of a start or end balance row; the two flags tell which of the
    /// balances the row carries.
    /// </summary>
    public class RevenueStartAndEndBalanceModel
    {
        public string Description { get; set; }
        public decimal? Amount { get; set; }
        public bool HasStartBalance { get; set; }
        public bool HasEndBalance { get; set; }
    }
    /// <summary>
    /// Revenue of one owner between two dates, split by pay method, for a report.
    /// </summary>
    public class RevenueReportPayments : BusinessObject
    {
        private readonly DateTime mFrom;
        private readonly DateTime mTo;
        private readonly int mOwnerId;

        public RevenueReportPayments(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, int aOwnerId)
        {
            this.ConnectedUser = aConnectedUser;
            mFrom = aFrom;
            mTo = aTo;
            mOwnerId = aOwnerId;
        }
        /// <summary>
        /// Rows come in a fixed order: configured methods first, then unconfigured ids, then sales
        /// without a pay method. Rows that sum to zero are left out, so an empty list means no
        /// revenue.
        /// </summary>
        public List<RevenuePayment> GetPaymentsTotal
        {
            get
            {
                using DLMemberTableAdapters.STMEMBERPOSTableAdapter _MemberPosTableAdapter = this.TableAdapters.MemberPosTableAdapter;
                List<RevenuePayment> result = new List<RevenuePayment>();

                // Configured paymethods, in their configured order.
                foreach (PayMethod aPayMethod in this.ConnectedUser.PayMethods)
                {
                    // Convert.ToDecimal turns a DBNull or null sum into 0, so a method with no
                    // sales ends up with a zero total and is dropped below.
                    RevenuePayment aRevenuePayment =
                        new RevenuePayment(aPayMethod.Description, Convert.ToDecimal(_MemberPosTableAdapter.SumAmountByPayId(mFrom, mTo, aPayMethod.Id, mOwnerId)));

                    //only show non zero results
                    if (aRevenuePayment.Total != null && aRevenuePayment.Total != 0)
                    {
                        result.Add(aRevenuePayment);
                    }
                }

                // Pay methods that appear in revenue but are not configured. These would
                // otherwise be counted in the totals but never displayed.
                foreach (int lUnconfiguredPayId in GetUnconfiguredPayIds(this.ConnectedUser, mFrom, mTo, mOwnerId))
                {
                    // This uses the three-argument constructor so the row keeps the real pay id
                    // instead of the -1 default.
                    RevenuePayment lRevenuePayment = new RevenuePayment(
                        UnknownPayMethodLabel(lUnconfiguredPayId),
                        Convert.ToDecimal(_MemberPosTableAdapter.SumAmountByPayId(mFrom, mTo, lUnconfiguredPayId, mOwnerId)),
                        lUnconfiguredPayId);

                    if (lRevenuePayment.Total != null && lRevenuePayment.Total != 0)
                    {
                        result.Add(lRevenuePayment);
                    }
                }

                // The two-argument constructor gives this row PayId -1. A configured method whose
                // id is -1 would look the same.
                RevenuePayment aRevenuePayment2 =
                    new RevenuePayment(Translate("lblNoPaymethod"), Convert.ToDecimal(_MemberPosTableAdapter.SumAmountNoPayIdNoCredit(mFrom, mTo, mOwnerId)));
                //only show non zero results
                if (aRevenuePayment2.Total != null && aRevenuePayment2.Total != 0)
                {
                    result.Add(aRevenuePayment2);
                }

                return result;
            }
        }

        // Resolves the display name for a paymethod id. Negative ids are resolved
        // from the configured list; other ids get a generic label.
        private string UnknownPayMethodLabel(int aPayId)
        {
            // Negative ids are looked up in the configured list. If that id is not in the list,
            // FindById may give no match, and then the generic label is used.
            if (aPayId < 0)
            {
                return this.ConnectedUser.PayMethods.FindById(aPayId)?.Description ?? Translate("lblPayMethod") + " " + aPayId;
            }
            return Translate("lblPayMethod") + " " + aPayId;
        }

        // Returns the pay ids that appear in revenue within the period but are
        // missing from the configured pay methods.
        public static List<int> GetUnconfiguredPayIds(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, int aOwnerId)
        {
            // The connection is disposed when this method returns, including the early return for
            // an empty list.
            using (Microsoft.Data.SqlClient.SqlConnection aConnection = aConnectedUser.GetConnection())
            {
                string lIdList = DLMemberPurchases.SelectPayIdsWithRevenue(aConnection, aFrom, aTo, aOwnerId) as string;
                List<int> result = new List<int>();
                if (string.IsNullOrWhiteSpace(lIdList))
                {
                    return result;
                }
                // The list comes back from the query as one comma-separated string. A token that
                // is not an integer is skipped without error, so "3,x,5" yields only 3 and 5
                // before the configured filter.
                foreach (string lToken in lIdList.Split(','))
                {
                    if (int.TryParse(lToken, out int lPayId) && !aConnectedUser.PayMethods.Contains(lPayId))
                    {
                        result.Add(lPayId);
                    }
                }
                return result;
            }
        }
    }
    /// <summary>
    /// This is a struct, so each copy carries its own Total. Setting Total on a copy does not
    /// change the element stored in the list.
    /// </summary>
    public struct RevenuePayment
    {
        public string Description { get; private set; }
        public decimal? Total { get; set; }
        // The pay method id this row belongs to. -1 for "no pay method".
        public int PayId { get; private set; }

        public RevenuePayment(string aDescription, decimal aTotal)
        {
            this.Description = aDescription;
            Total = aTotal;
            this.PayId = -1;
        }

        public RevenuePayment(string aDescription, decimal? aTotal, int aPayId)
        {
            this.Description = aDescription;
            Total = aTotal;
            this.PayId = aPayId;
        }

    }
}
