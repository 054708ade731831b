using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{

   /*  BR-side of the block-members tool. Finder and actor kept separate:
   *  the match is a deliberately plain SQL.
   *
   *  "Failed-debit member" here means someone whose direct debits came back refused: in
   *  STBANKBATCHLINE a refusal is recorded as line_type 1 (payment) or 6 (subscription
   *  start), against a STBANKBATCH that has an executed_on.
   */

   public class AssistantMemberBlock : BusinessObject
   {

      public AssistantMemberBlock(ConnectedUser aConnectedUser)
      {
         ConnectedUser = aConnectedUser;
      }

      // members whose direct debits were refused at least aMinFailures times in the last
      // aMonths. Plain SQL, no optimisation by design - this is the finder, and it reports
      // what is really there.
      public List<FailedDebitMember> FindRepeatFailures(
         int aOwnerId, int aMinFailures, int aMonths)
      {

         List<FailedDebitMember> rList = new List<FailedDebitMember>();

         // Values below 1 fall back to the defaults rather than failing: 0 or a negative becomes 2
         // failures, the same way 0 months becomes 12.
         if (aMinFailures < 1)
            aMinFailures = 2;
         if (aMonths < 1)
            aMonths = 12;

         // The connection comes from ConnectedUser and is disposed with the command, so nothing is
         // held open once the reader is drained.
         using (SqlConnection vConnection = ConnectedUser.GetConnection())
         using (SqlCommand vCommand = new SqlCommand(
            "SELECT l.member_id, " +
            "       m.surname, " +
            "       m.name, " +
            "       m.block, " +
            "       COUNT(*) AS fails, " +
            "       SUM(ABS(l.line_total)) AS amount, " +
            "       MAX(b.executed_on) AS last_fail, " +
               // payments in the last week - a member who just paid will have left the
               // debiting stream already, so a flag is worth more than auto-excluding
            "       (SELECT COUNT(*) FROM Member.STMEMBERPOS p " +
            "         WHERE p.member_id = l.member_id AND p.owner_id = @owner " +
            "           AND p.created_on >= @recent) AS recent_payments " +
            "  FROM Member.STBANKBATCHLINE l " +
            "  JOIN Member.STBANKBATCH b ON b.batch_id = l.batch_id " +
            "  JOIN Member.STMEMBER m ON m.member_id = l.member_id " +
            " WHERE l.owner_id = @owner " +
            "   AND l.line_type IN (1, 6) " +
            "   AND b.executed_on >= @from " +
            " GROUP BY l.member_id, m.surname, m.name, m.block " +
            "HAVING COUNT(*) >= @minfails " +
            " ORDER BY COUNT(*) DESC, SUM(ABS(l.line_total)) DESC",
            vConnection))
         {

            // The query scans batch lines with no optimisation, so the timeout is raised above the
            // 30-second default to give it room.
            vCommand.CommandTimeout = 90;
            vCommand.Parameters.AddWithValue("@owner", aOwnerId);
            vCommand.Parameters.AddWithValue("@minfails", aMinFailures);
            // @from and @recent are typed as DateTime explicitly so the comparison with
            // executed_on and created_on is not left to AddWithValue's inference. With aMonths 12
            // and today at 15 Mar, lines from 15 Mar of the previous year onward are counted.
            vCommand.Parameters.Add("@from", System.Data.SqlDbType.DateTime).Value =
               DateTime.Now.AddMonths(-aMonths);
            vCommand.Parameters.Add("@recent", System.Data.SqlDbType.DateTime).Value =
               DateTime.Now.AddDays(-7);

            using (SqlDataReader vReader = vCommand.ExecuteReader())
            {
               while (vReader.Read())
               {
                  // Either name part may be null; an empty part is dropped by the Trim on the
                  // joined name, so a missing first name gives "Smith" rather than "Smith ".
                  string vLast = vReader["surname"] == DBNull.Value ?
                     "" : Convert.ToString(vReader["surname"]).Trim();
                  string vFirst = vReader["name"] == DBNull.Value ?
                     "" : Convert.ToString(vReader["name"]).Trim();

                  // Amount sums ABS(line_total), so refusals stored as negative lines still add up
                  // as a positive figure.
                  FailedDebitMember vItem = new FailedDebitMember
                  {
                     MemberId = Convert.ToInt32(vReader["member_id"]),
                     FullName = (vLast + " " + vFirst).Trim(),
                     Failures = Convert.ToInt32(vReader["fails"]),
                     Amount = vReader["amount"] == DBNull.Value ?
                        0M : Convert.ToDecimal(vReader["amount"]),
                     LastFailure = vReader["last_fail"] == DBNull.Value ?
                        (DateTime?)null : Convert.ToDateTime(vReader["last_fail"]),
                     AlreadyBlocked = (vReader["block"] != DBNull.Value &&
                        Convert.ToBoolean(vReader["block"]))
                  };

                  // Rows are flagged rather than filtered, so the staff member sees every match
                  // and decides. Block skips these members anyway.
                  if (vItem.AlreadyBlocked)
                     vItem.Exceptions.Add("already blocked");

                  if (vReader["recent_payments"] != DBNull.Value &&
                     Convert.ToInt32(vReader["recent_payments"]) > 0)
                     vItem.Exceptions.Add("paid something in the last 7 days — may not be settled yet");

                  // Under half a cent counts as zero, so rounding residue does not pass as a real
                  // debt.
                  if (vItem.Amount <= 0.005M)
                     vItem.Exceptions.Add("amount is zero — looks like a data issue, not a real non-payment");

                  rList.Add(vItem);
               }
            }
         }

         return rList;

      }

      // blocks the given members. not optimised for volume on purpose - every one goes
      // through Member.UpdateBlocked, so the audit trail is the ordinary one.
      public MemberBlockOutcome Block(IEnumerable<int> aMemberIds, int aOwnerId, string aReason, string aBy)
      {

         MemberBlockOutcome rResult = new MemberBlockOutcome();
         // A null list gives an all-zero outcome rather than an exception.
         if (aMemberIds == null)
            return rResult;

         // An empty or blank reason falls back to the default text, so a block is never stored
         // without a reason.
         string vReason = string.IsNullOrWhiteSpace(aReason) ?
            "Repeated failed direct debits" : aReason.Trim();

         // Distinct means a member listed twice is counted once, and not once as blocked and once
         // as already blocked.
         foreach (int vId in aMemberIds.Distinct())
         {

            // Ids of zero or below are skipped silently and do not show up in any counter.
            if (vId <= 0)
               continue;

            try
            {

               using (Member vMember = new Member(ConnectedUser, vId, true, 0))
               {

                  // A member id that does not load comes back with a different MemberId, which is
                  // taken as not found.
                  if (vMember == null || vMember.MemberId != vId)
                  {
                     rResult.NotFound++;
                     continue;
                  }

                  // never touch somebody else's club, even with the right member id
                  if (vMember.OwnerId != aOwnerId)
                  {
                     // A member of another owner counts as not found, so the reply gives away
                     // nothing about them.
                     rResult.NotFound++;
                     continue;
                  }

                  if (vMember.Blocked)
                  {
                     rResult.AlreadyBlocked++;
                     continue;
                  }

                  // The name is only added after UpdateBlocked returns; if it throws, the member
                  // goes to Failed and never appears among the blocked names.
                  vMember.UpdateBlocked(true, vReason, aBy);
                  rResult.Blocked++;
                  rResult.BlockedNames.Add(vMember.FullName);

               }
            }
            catch (Exception vError)
            {
               // One failing member is logged and counted, and the loop goes on with the rest.
               rResult.Failed++;
               InsertLoggingWarning(
                  "Assistant could not block member " + vId.ToString() + ": " + vError.Message,
                  "AssistantMemberBlock.Block");
            }
         }

         return rResult;

      }

   }

}
