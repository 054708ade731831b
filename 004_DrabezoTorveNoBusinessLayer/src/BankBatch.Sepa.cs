using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class BankBatch
    {
        /// <summary>When the batch was made.</summary>
        public DateTime CreatedOn => _row.IsNull("created_on") ? DateTime.MinValue : _row.created_on;

        /// <summary>
        /// The first date a new direct debit can be collected: the next working day (Monday to
        /// Friday) after today.
        /// </summary>
        public static DateTime GetDefaultCollectionDate(ConnectedUser aConnectedUser)
        {
            DateTime lDate = aConnectedUser.Today.AddDays(1);
            while (lDate.DayOfWeek == DayOfWeek.Saturday || lDate.DayOfWeek == DayOfWeek.Sunday)
                lDate = lDate.AddDays(1);
            return lDate;
        }

        private static readonly Dictionary<string, string> UnpaidSepaReasons = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "AC01", "Account identifier incorrect" },
            { "AC04", "Account closed" },
            { "AC06", "Account blocked" },
            { "AC13", "Debtor account is a consumer account" },
            { "AG01", "Transaction forbidden on this account" },
            { "AG02", "Invalid bank operation code" },
            { "AM04", "Insufficient funds" },
            { "AM05", "Duplicate collection" },
            { "BE05", "Creditor identifier incorrect" },
            { "CNOR", "Creditor bank is not registered" },
            { "DNOR", "Debtor bank is not registered" },
            { "FF01", "Invalid file format" },
            { "MD01", "No valid mandate" },
            { "MD02", "Mandate data missing or incorrect" },
            { "MD06", "Refund request by the debtor" },
            { "MD07", "Debtor deceased" },
            { "MS02", "Refused by the debtor" },
            { "MS03", "Reason not specified" },
            { "RC01", "Bank identifier (BIC) incorrect" },
            { "RR01", "Debtor identification missing" },
            { "RR02", "Debtor name or address missing" },
            { "RR03", "Creditor name or address missing" },
            { "RR04", "Regulatory reason" },
            { "SL01", "Specific service of the debtor bank" },
        };

        /// <summary>
        /// The description of a SEPA return reason code; "UNKOWN" when the code is not known.
        /// </summary>
        public static string GetUnpaidSepaDescription(string aCode)
        {
            string lDescription;
            return aCode != null && UnpaidSepaReasons.TryGetValue(aCode.Trim(), out lDescription) ? lDescription : "UNKOWN";
        }
    }
}
