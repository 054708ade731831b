/*
 * Reads mail history with Dapper and returns each result as a list of row objects. A static
 * constructor registers column-to-property maps for both row types before any query runs. The
 * three sent-item lookups share one SELECT text and differ only in the WHERE filter. The member
 * timeline merges sent, queued, received and notification rows into one date-ordered list.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using System.Linq;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Sent mail and the member's full correspondence timeline. Read only.
    /// </summary>
    public static class DLMessages
    {
        // When the sent item has no body of its own, the body of the linked e-mail is used:
        // ISNULL(s.message, e.message).
        private const string SentItemsSelect =
            "SELECT s.attachment_name, s.bcc_recipients, s.cc_recipients, s.email_id, s.emp_id, s.file_id, s.invoice_id, s.member_id, ISNULL(s.message, e.message) AS message, s.message_out_id, s.order_id, s.original_message_id, s.owner_id, s.read_on, s.recipient_address, s.sale_id, s.sent_on, s.subject, s.sender, s.cal_id, s.set_sequence_no " +
            "FROM Planner.STSENTITEMS s LEFT JOIN General.STEMAIL e ON e.message_id = s.email_id ";

        /// <summary>
        /// The runtime runs this once, before any static member is first used, so the maps exist
        /// before any query materialises rows. SetTypeMap is process-wide, so these maps also
        /// govern every other Dapper query that reads these two types.
        /// </summary>
        static DLMessages()
        {
            // Only these five columns bind to properties. The other columns of SentItemsSelect
            // resolve to no property and stay unset on the row.
            MapColumns(typeof(SentItemListRow), new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["message_out_id"] = nameof(SentItemListRow.MessageOutId),
                ["sent_on"]        = nameof(SentItemListRow.SentOn),
                ["recipient_address"] = nameof(SentItemListRow.RecipientAddress),
                ["subject"]        = nameof(SentItemListRow.Subject),
                ["message"]        = nameof(SentItemListRow.Message)
            });
            // The keys must match the aliases in GetMemberMessages: if an alias there is renamed
            // without changing it here, that property keeps its default value.
            MapColumns(typeof(MemberMessageRecord), new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["box"] = nameof(MemberMessageRecord.Box),
                ["id"] = nameof(MemberMessageRecord.Id),
                ["addr"] = nameof(MemberMessageRecord.Addr),
                ["subject"] = nameof(MemberMessageRecord.Subject),
                ["body"] = nameof(MemberMessageRecord.Body),
                ["dt"] = nameof(MemberMessageRecord.Dt),
                ["opened"] = nameof(MemberMessageRecord.Opened),
                ["failed"] = nameof(MemberMessageRecord.Failed),
                ["error_text"] = nameof(MemberMessageRecord.ErrorText),
                ["sender"] = nameof(MemberMessageRecord.Sender),
                ["journey"] = nameof(MemberMessageRecord.Journey)
            });
        }

        private static void MapColumns(Type aType, Dictionary<string, string> aColumns)
        {
            // The lambda looks up each result column in the dictionary, ignoring case. For an
            // unknown column it returns null, which leaves that column unmapped.
            SqlMapper.SetTypeMap(aType, new CustomPropertyTypeMap(aType,
                (t, column) => aColumns.TryGetValue(column, out var property) ? t.GetProperty(property) : null));
        }

        public static List<SentItemListRow> GetSentItemsByMember(SqlConnection aConnection, int aMemberId)
        {
            // The filter is appended to the shared SELECT, whose trailing space keeps it apart
            // from the join.
            return aConnection.Query<SentItemListRow>(
                SentItemsSelect + "WHERE (member_id = @member_id)", new { member_id = aMemberId }).ToList();
        }

        /// <summary>
        /// Runs the same query as GetSentItemsByMember but filters on emp_id. An id with no rows
        /// gives an empty list, not null.
        /// </summary>
        public static List<SentItemListRow> GetSentItemsByEmployee(SqlConnection aConnection, int aEmployeeId)
        {
            return aConnection.Query<SentItemListRow>(
                SentItemsSelect + "WHERE (emp_id = @emp_id)", new { emp_id = aEmployeeId }).ToList();
        }

        public static List<SentItemListRow> GetSentItemsBySale(SqlConnection aConnection, int aSaleId)
        {
            return aConnection.Query<SentItemListRow>(
                SentItemsSelect + "WHERE (sale_id = @sale_id)", new { sale_id = aSaleId }).ToList();
        }

        /// <summary>
        /// The whole correspondence with a member as a timeline, newest first.
        /// Box 1 = sent, 2 = received, 3 = queued for sending (a failed send shows), 4 = notification.
        /// Bodies are cut to 400 characters.
        /// With <paramref name="aWithJourney"/> sent and queued rows also carry the name of the automation
        /// that arranged them, found via the outbox id stored with the run step.
        /// </summary>
        public static List<MemberMessageRecord> GetMemberMessages(SqlConnection aConnection, int aMemberId, int aTop,
            bool aWithJourney)
        {
            // Returns either a correlated subquery that names the automation for one outbox id, or
            // the literal NULL, so the journey column exists either way. The argument is spliced
            // into the SQL text, and only the two fixed column names below are passed in.
            string Journey(string aOutboxIdColumn) => aWithJourney
                ? "(SELECT TOP 1 a.name FROM Automation.STAUTOMATIONRUNSTEP rs\r\n" +
                  "                  JOIN Automation.STAUTOMATIONRUN r ON r.run_id = rs.run_id AND r.member_id = @member_id\r\n" +
                  "                  JOIN Automation.STAUTOMATION a ON a.automation_id = r.automation_id\r\n" +
                  "                  WHERE rs.outbox_id = " + aOutboxIdColumn + ")"
                : "NULL";

            // UNION ALL takes its column names from the first branch, so each later branch must
            // keep the same column count and order. TOP (@top) applies after ORDER BY m.dt DESC
            // across the merged set. For example, with aTop 20 and 15 sent plus 10 received rows,
            // the 20 newest of those 25 come back, whatever their box.
            string sql =
@"
SELECT TOP (@top) * FROM (
    SELECT 1 AS box, s.message_out_id AS id, s.recipient_address AS addr, ISNULL(s.subject, '') AS subject, LEFT(ISNULL(s.message, ''), 400) AS body,
           s.sent_on AS dt, CASE WHEN s.read_on IS NULL THEN 0 ELSE 1 END AS opened, 0 AS failed, '' AS error_text, ISNULL(s.sender, '') AS sender,
           " + Journey("s.original_message_id") + @" AS journey
    FROM Planner.STSENTITEMS s WHERE s.member_id = @member_id
    UNION ALL
    SELECT 3, o.message_id, o.recipient_address, ISNULL(o.subject, ''), LEFT(ISNULL(o.message, ''), 400),
           ISNULL(o.send_on, o.created_on), 0, CASE WHEN o.failed = 1 THEN 1 ELSE 0 END, ISNULL(o.error_text, ''), ISNULL(o.sender, ''),
           " + Journey("o.message_id") + @"
    FROM Planner.STOUTBOX o WHERE o.member_id = @member_id
    UNION ALL
    SELECT 2, i.message_id, i.originator_address, ISNULL(i.subject, ''), LEFT(ISNULL(i.message, ''), 400),
           i.received_on, 0, 0, '', '', NULL
    FROM Planner.STINBOX i WHERE i.member_id = @member_id
    UNION ALL
    SELECT 4, n.notification_id, '', ISNULL(n.notification_title, ''), LEFT(ISNULL(n.notification_message, ''), 400),
           n.created_on, CASE WHEN n.read_status = 1 THEN 1 ELSE 0 END, 0, '', '', NULL
    FROM General.STNOTIFICATION n WHERE n.member_id = @member_id
) m
ORDER BY m.dt DESC";
            // commandTimeout is in seconds, so the query may run for a minute before the call
            // throws.
            return aConnection.Query<MemberMessageRecord>(sql, new { member_id = aMemberId, top = aTop }, commandTimeout: 60).ToList();
        }
    }
}
