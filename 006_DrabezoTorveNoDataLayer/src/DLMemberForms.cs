using System.Collections.Generic;
using Dapper;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// Forms overview for one member - one row per form on record: a questionnaire the member filled in, or one
    /// sent and left unanswered, also when it was sent to the lead the member came from. When the Forms tables
    /// are not installed nothing runs and an empty list comes back.
    /// </summary>
    public static class DLMemberForms
    {
        /// <summary>
        /// The whole batch is guarded by OBJECT_ID and run through sp_executesql, so it compiles
        /// even where the Forms tables are missing; without the guard a missing table would fail
        /// the batch. Quotes inside are doubled twice: '''' becomes an empty string in the inner
        /// statement.
        /// </summary>
        private const string GetRowsSql = @"
IF OBJECT_ID('Forms.STFORMSUBMISSION', 'U') IS NOT NULL AND OBJECT_ID('Forms.STFORMINVITE', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT s.submission_id AS SubmissionId, 0 AS InviteId, s.form_id AS FormId, ISNULL(f.name, '''') AS FormName,
               s.created_on AS [On], ISNULL(s.channel, '''') AS Channel,
               (SELECT COUNT(*) FROM Forms.STFORMANSWER a WHERE a.submission_id = s.submission_id) AS Answers,
               (SELECT TOP 1 CONVERT(int, a.value_num) FROM Forms.STFORMANSWER a JOIN Forms.STFORMVERSION v ON v.version_id = s.version_id
                WHERE a.submission_id = s.submission_id AND a.value_num IS NOT NULL
                  AND v.tree_json LIKE ''%""type"":""nps"",""key"":""'' + a.field_key + ''""%'') AS Nps
        FROM Forms.STFORMSUBMISSION s
        LEFT JOIN Forms.STFORM f ON f.form_id = s.form_id
        WHERE s.member_id = @member_id AND s.anonymous = 0 AND s.deleted_on IS NULL AND s.purged_on IS NULL
        UNION ALL
        SELECT 0, i.invite_id, i.form_id, ISNULL(f.name, ''''), ISNULL(i.reminded_on, i.sent_on), '''', 0, NULL
        FROM Forms.STFORMINVITE i
        JOIN Forms.STFORM f ON f.form_id = i.form_id AND f.deleted_on IS NULL AND f.status = 1
        WHERE i.person_type = 1 AND i.person_id = @member_id AND i.completed_on IS NULL
        UNION ALL
        -- A form sent to the lead this member came from and not filled in yet (Dana 10/11/2026); it steps aside
        -- once the same form was sent to the member itself (Resend), so it never shows twice
        SELECT 0, i.invite_id, i.form_id, ISNULL(f.name, ''''), ISNULL(i.reminded_on, i.sent_on), '''', 0, NULL
        FROM Forms.STFORMINVITE i
        JOIN Forms.STFORM f ON f.form_id = i.form_id AND f.deleted_on IS NULL AND f.status = 1
        JOIN Sales.STSALE sa ON sa.sale_id = i.person_id AND sa.member_id = @member_id
        WHERE @member_id > 0 AND i.person_type = 2 AND i.completed_on IS NULL
          AND NOT EXISTS (SELECT 1 FROM Forms.STFORMINVITE m WHERE m.form_id = i.form_id AND m.person_type = 1 AND m.person_id = @member_id)',
        N'@member_id int', @member_id;";

        /// <summary>Forms of a lead - submission and invites carry sale_id there and link to no member</summary>
        private const string GetLeadRowsSql = @"
IF OBJECT_ID('Forms.STFORMSUBMISSION', 'U') IS NOT NULL AND OBJECT_ID('Forms.STFORMINVITE', 'U') IS NOT NULL
    EXEC sp_executesql N'
        SELECT s.submission_id AS SubmissionId, 0 AS InviteId, s.form_id AS FormId, ISNULL(f.name, '''') AS FormName,
               s.created_on AS [On], ISNULL(s.channel, '''') AS Channel,
               (SELECT COUNT(*) FROM Forms.STFORMANSWER a WHERE a.submission_id = s.submission_id) AS Answers,
               CONVERT(int, NULL) AS Nps
        FROM Forms.STFORMSUBMISSION s
        LEFT JOIN Forms.STFORM f ON f.form_id = s.form_id
        WHERE s.sale_id = @sale_id AND s.anonymous = 0 AND s.deleted_on IS NULL AND s.purged_on IS NULL
        UNION ALL
        SELECT 0, i.invite_id, i.form_id, ISNULL(f.name, ''''), ISNULL(i.reminded_on, i.sent_on), '''', 0, NULL
        FROM Forms.STFORMINVITE i
        JOIN Forms.STFORM f ON f.form_id = i.form_id AND f.deleted_on IS NULL AND f.status = 1
        WHERE i.person_type = 2 AND i.person_id = @sale_id AND i.completed_on IS NULL',
        N'@sale_id int', @sale_id;";

        /// <summary>
        /// Rows come back in no set order because the query has no ORDER BY. Callers sort them if
        /// they need to.
        /// </summary>
        public static List<MemberFormRow> GetRows(SqlConnection aConnection, int aMemberId)
        {
            // The parameter name member_id has to match @member_id in the SQL. The longer 60
            // second timeout covers the NPS subquery, which does a LIKE over tree_json for every
            // numeric answer.
            return aConnection.Query<MemberFormRow>(GetRowsSql, new { member_id = aMemberId }, commandTimeout: 60).AsList();
        }

        /// <summary>The forms of a lead - submissions and invites are linked to the sale, no member</summary>
        public static List<MemberFormRow> GetLeadRows(SqlConnection aConnection, int aSaleId)
        {
            // Only invites with person_type 2 that are still open are listed. Nps is always NULL
            // here.
            return aConnection.Query<MemberFormRow>(GetLeadRowsSql, new { sale_id = aSaleId }, commandTimeout: 60).AsList();
        }
    }
}
