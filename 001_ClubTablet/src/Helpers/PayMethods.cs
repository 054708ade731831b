/*
 * Lists the methods offered for paying at once and converts a PayMethod to the business layer's
 * PayMethod by its integer value.
 */
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubTablet.Helpers
{
    public static class PayMethods
    {
        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public static List<PayMethod> PayNowMethods => new List<PayMethod>
        {
            PayMethod.Bancontact,
            PayMethod.Cash
        };

        public static Drabezo.TorveNo.BusinessLayer.PayMethod ToTorveNo(PayMethod method)
        {
            return ClubTablet.Utilities.TorveNoUtility.GetPayMethod((int)method);
        }
    }
}
