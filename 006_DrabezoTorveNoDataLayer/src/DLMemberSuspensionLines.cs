/*
 * Writes one row into Member.STMEMBERSUSPENDPAY for a payment line touched by a suspension. The
 * row records the line's end date and amounts before and after the change. It is tied to a
 * suspension by suspend_sequence, the value DLMemberSuspensions uses to update and delete
 * suspension rows.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLMemberSuspensionLines
    {
        #region Members
        #endregion

        #region Methods

        public static int InsertPay(SqlConnection aConnection, int suspend_sequence, int pay_sequence, DateTime? endate, decimal? org_amount, decimal? org_prorata, decimal? org_options_amount, DateTime? new_endate, decimal? new_amount, decimal? new_prorata, decimal? new_options_amount)
        {
            // Parameter names differ from the columns: @endate feeds original_enddate, and each
            // org_ value feeds the matching original_ column, while the new_ values feed the new_
            // columns.
            string SqlCmd = "INSERT INTO Member.STMEMBERSUSPENDPAY\r\n" +
                         "                         (suspend_sequence, pay_sequence, original_enddate, original_amount, original_prorata_amount, original_options_amount, new_enddate, new_amount, new_prorata_amount, new_options_amount)\r\n" +
                         "VALUES        (@suspend_sequence,@pay_sequence,@endate,@org_amount,@org_prorata,@org_options_amount,@new_endate,@new_amount,@new_prorata,@new_options_amount)";
            AdapterParameters parms = new();
            // Dates are sent as SqlDbType.Date, so any time of day on endate or new_endate is not
            // stored; all six amounts are sent as Money.
            parms.Add("@suspend_sequence", SqlDbType.Int, 4, suspend_sequence)
                .Add("@pay_sequence", SqlDbType.Int, 4, pay_sequence)
                .Add("@endate", SqlDbType.Date, 3, endate)
                .Add("@org_amount", SqlDbType.Money, 8, org_amount)
                .Add("@org_prorata", SqlDbType.Money, 8, org_prorata)
                .Add("@org_options_amount", SqlDbType.Money, 8, org_options_amount)
                .Add("@new_endate", SqlDbType.Date, 3, new_endate)
                .Add("@new_amount", SqlDbType.Money, 8, new_amount)
                .Add("@new_prorata", SqlDbType.Money, 8, new_prorata)
                .Add("@new_options_amount", SqlDbType.Money, 8, new_options_amount);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
