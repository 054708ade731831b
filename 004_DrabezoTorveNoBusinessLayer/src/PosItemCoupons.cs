/*
 * Reads, tests and writes the voucher flag of a POS item through the data layer, opening a new
 * connection for each call. Find logs any failure and returns null, so IsVoucherArticle reports
 * false both for items without a voucher row and when the lookup fails. Save calls the data-layer
 * save or delete depending on the flag.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosItemCoupons : BusinessObject
    {
        public PosItemCoupons(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public PosItemCouponRecord Find(int aPosItemId)
        {
            try
            {
                using (var myConnection = ConnectedUser.GetConnection())
                {
                    return DLPosItemCoupons.Get(myConnection, aPosItemId);
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "Find", string.Format("PosItemCoupons.Find {0}", aPosItemId));
                return null;
            }
        }

        public bool IsVoucherArticle(int aPosItemId)
        {
            return Find(aPosItemId) != null;
        }

        public void Save(int aPosItemId, bool aIsVoucherArticle, DateTime? aValidTill)
        {
            using (var myConnection = ConnectedUser.GetConnection())
            {
                if (aIsVoucherArticle)
                {
                    // Only the date part of the validity limit is passed on, so a limit given at
                    // 15:30 becomes midnight of that day.
                    DLPosItemCoupons.Save(myConnection, aPosItemId, aValidTill != null ? aValidTill.Value.Date : (DateTime?)null);
                }
                else
                {
                    DLPosItemCoupons.Delete(myConnection, aPosItemId);
                }
            }
        }
    }
}
