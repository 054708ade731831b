/*
 * Reads waiting-list entries of calendar items. The methods count a member's entries, work out how
 * many people are queued ahead of an entry and find a member's highest sequence number. They also
 * load all entries for the calendar items that touch a date range into a typed DataTable.
 */
using Dapper;
using System;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer {
    public static class DLMemberWaitingList {

        /// <summary>
        /// A result of 0 means the member is not yet on the waiting list of that calendar item. A
        /// value above 0 means one or more entries already exist.
        /// </summary>
        private const string CountByMemberIdSql = @"SELECT COUNT(*) FROM member.STMEMBERSETWAIT
where member_id = @member_id and cal_id = @cal_id";

        public static int? CountByMemberId(SqlConnection aConnection
            , int member_id
            , int cal_id
        ) {
            var result = aConnection.ExecuteScalar(CountByMemberIdSql,
                new AdapterParameters()
                .Add("@member_id", SqlDbType.Int, 4, member_id)
                .Add("@cal_id", SqlDbType.Int, 4, cal_id)
            );
            return result == null || result is DBNull ? (int?)null : (int)result;
        }

        /// <summary>
        /// Gives the position in the queue as the number of entries on the same calendar item with
        /// a lower sequence number. With sequences 3, 7 and 9, passing 9 gives 2.
        /// </summary>
        private const string CountUntilMeSql = @"select count(*) from member.STMEMBERSETWAIT where cal_id = @cal_id and set_sequence_no < @wait_seq_no";

        public static int? CountUntilMe(SqlConnection aConnection
            , int cal_id
            , int wait_seq_no
        ) {
            var result = aConnection.ExecuteScalar(CountUntilMeSql,
                new AdapterParameters()
                .Add("@cal_id", SqlDbType.Int, 4, cal_id)
                .Add("@wait_seq_no", SqlDbType.Int, 4, wait_seq_no)
            );
            return result == null || result is DBNull ? (int?)null : (int)result;
        }

        /// <summary>
        /// The maximum is taken over all of the member's entries on every calendar item, not just
        /// one.
        /// </summary>
        private const string SelectLastSequenceNoSql = @"SELECT max(set_sequence_no) FROM Member.STMEMBERSETWAIT where member_id = @member_id";

        public static int? SelectLastSequenceNo(SqlConnection aConnection
            , int member_id
        ) {
            var result = aConnection.ExecuteScalar(SelectLastSequenceNoSql,
                new AdapterParameters()
                .Add("@member_id", SqlDbType.Int, 4, member_id)
            );
            return result == null || result is DBNull ? (int?)null : (int)result;
        }
        /// <summary>
        /// AND binds tighter than OR, so a calendar item qualifies in three ways: it starts between
        /// d1 and d2 in the exact group, it stops between d1 and d2, or it starts before d1 and
        /// stops after d2. Only the last two branches treat cal_group_id 0 as any group.
        /// </summary>
        private const string FillByStartCalGroupSql = @"SELECT        set_sequence_no, booked_on, member_id, name, quantity, cal_id, log_type, popup_answer, popup_id
FROM            Member.STMEMBERSETWAIT
WHERE (STMEMBERSETWAIT.cal_id IN (SELECT cal_id FROM Planner.STCALENDAR AS STCALENDAR_1 WHERE (start_date BETWEEN @d1 AND @d2) AND (cal_group_id = @cal_group_id) OR (cal_group_id = @cal_group_id OR @cal_group_id = 0) AND (stop_date BETWEEN @d1 AND @d2) OR (start_date < @d1) AND (cal_group_id = @cal_group_id OR @cal_group_id = 0) AND (stop_date > @d2)))";

        public static int FillByStartCalGroup(SqlConnection aConnection
            , DLMember.STMEMBERSETWAITDataTable aTable
            , DateTime d1
            , DateTime d2
            , int cal_group_id
        ) {
            // DataTable.Load merges into existing rows, so the table is cleared first to keep
            // earlier fills out.
            aTable.Clear();
            using (var reader = aConnection.ExecuteReader(FillByStartCalGroupSql
                , new AdapterParameters()
                .Add("@d1", SqlDbType.DateTime, 8, d1)
                .Add("@d2", SqlDbType.DateTime, 8, d2)
                .Add("@cal_group_id", SqlDbType.Int, 4, cal_group_id)
            )) {
                aTable.Load(reader);
                // The count is taken after loading, so it equals the number of entries just read.
                return aTable.Rows.Count;
            }
        }
    }
}
