/*
 * Lists member suspensions that overlap a date range, optionally narrowed to one member or one
 * owner. Each row is mapped by Dapper into a flat MemberSuspensionListRow.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    // Flat suspension row for the member suspension list.
    public class MemberSuspensionListRow {
        public int Id { get; set; }
        public int MemberId { get; set; }
        public int? PaySequence { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        /// <summary>
        /// Both the empty-string default and the ISNULL in the query keep Note and CreatedBy
        /// non-null.
        /// </summary>
        public string Note { get; set; } = string.Empty;
        public int? Type { get; set; }
        public string CreatedBy { get; set; } = string.Empty;
    }

    public static class DLMemberSuspensionList {
        /// <summary>
        /// The overlap test is inclusive and works on whole days. A range from the 1st to the 10th
        /// matches a suspension from the 10th to the 20th. A member_id or owner of 0 switches that
        /// filter off.
        /// </summary>
        private const string GetRowsSql = @"
SELECT s.suspend_sequence AS Id, s.member_id AS MemberId, s.pay_sequence AS PaySequence,
       s.suspend_from AS [From], s.suspend_to AS [To], ISNULL(s.suspend_note, '') AS Note,
       s.suspend_type AS Type, ISNULL(s.created_by, '') AS CreatedBy
FROM Member.STMEMBERSUSPEND s
JOIN Member.STMEMBER m ON m.member_id = s.member_id
WHERE CONVERT(date, s.suspend_from) <= @date_to AND CONVERT(date, s.suspend_to) >= @date_from
  AND (@member_id = 0 OR s.member_id = @member_id)
  AND (@owner = 0 OR m.owner = @owner)
ORDER BY s.suspend_sequence";

        // Suspensions overlapping the range.
        public static List<MemberSuspensionListRow> GetRows(SqlConnection aConnection, DateTime aDateFrom, DateTime aDateTo, int aMemberId, int aOwnerId) {
            // The .Date calls strip the time, matching the CONVERT(date) on the columns. The
            // command timeout is 120 seconds.
            return aConnection.Query<MemberSuspensionListRow>(GetRowsSql, new { date_from = aDateFrom.Date, date_to = aDateTo.Date, member_id = aMemberId, owner = aOwnerId }, commandTimeout: 120).ToList();
        }
    }
}
