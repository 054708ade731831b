using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Manual member tags (Member.STMEMBERTAG). Manual tags are permanent (expires_on IS
    /// NULL); automation tagging is modelled in the same table with an optional expiry.
    /// </summary>
    public class MemberTags : BusinessObject
    {
        public const int MaxTagLength = 100;
        public const int MaxBulkMembers = 5000;

        public MemberTags(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>Trims the tag and collapses inner whitespace; null when invalid/empty.</summary>
        public static string Normalize(string aTag)
        {
            if (string.IsNullOrWhiteSpace(aTag)) { return null; }
            // Example: "  gold   member " becomes "gold member"; the length is checked after
            // collapsing.
            string lTag = Regex.Replace(aTag.Trim(), @"\s+", " ");
            // Longer labels are rejected rather than cut, because the tag parameter is sized to
            // MaxTagLength.
            return lTag.Length <= MaxTagLength ? lTag : null;
        }

        /// <summary>Active tags of one member (expired automation tags are hidden).</summary>
        public List<MemberTag> GetForMember(int aOwnerId, int aMemberId)
        {
            List<MemberTag> lTags = new List<MemberTag>();
            if (aMemberId <= 0) { return lTags; }
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                SqlCommand lCommand = new SqlCommand(@"
SELECT tag, expires_on, created_on, created_by
FROM Member.STMEMBERTAG
WHERE owner_id = @owner_id AND member_id = @member_id
  AND (expires_on IS NULL OR expires_on > @now)
ORDER BY tag", lConnection);
                lCommand.CommandTimeout = 60;
                using (SqlCommand lSqlCommand = lCommand)
                {
                    lSqlCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                    lSqlCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    // Expiry is compared with the application clock (this.Now), not the database
                    // clock, so both sides agree on what counts as expired.
                    lSqlCommand.Parameters.AddWithValue("@now", this.Now);
                    using (SqlDataReader lReader = lSqlCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            MemberTag lTag = new MemberTag
                            {
                                Tag = lReader.GetString(0),
                                ExpiresOn = lReader.IsDBNull(1) ? null : (DateTime?)lReader.GetDateTime(1),
                                CreatedOn = lReader.GetDateTime(2),
                                CreatedBy = lReader.IsDBNull(3) ? null : (int?)lReader.GetInt32(3)
                            };
                            // Rows with no creator keep CreatedByName null; an unknown employee id
                            // also gives null.
                            if (lTag.CreatedBy != null)
                            {
                                lTag.CreatedByName = this.ConnectedUser.Employees.FindById(lTag.CreatedBy.Value)?.FullName;
                            }
                            lTags.Add(lTag);
                        }
                        return lTags;
                    }
                }
            }
        }

        /// <summary>
        /// Distinct tag labels the club has ever used: stored on member rows plus, because
        /// tags only exist once applied, every literal tag name configured in the club's
        /// automation flows. Powers the autocomplete/dropdown.
        /// </summary>
        public List<string> GetClubTags(IEnumerable<int> aOwnerIds)
        {
            List<int> lOwnerIds = (aOwnerIds ?? System.Array.Empty<int>()).Distinct().ToList();
            // Case-insensitive set: "VIP" and "vip" count as one entry, and the first spelling
            // read is the one kept.
            SortedSet<string> lTags = new SortedSet<string>(System.StringComparer.OrdinalIgnoreCase);
            // An empty or null owner list returns before any SQL is built, so the IN clause is
            // never empty and never invalid.
            if (lOwnerIds.Count == 0) { return new List<string>(); }
            // Only ints are joined here, so inlining the ids cannot carry text into the statement.
            string lInIds = string.Join(",", lOwnerIds);

            // Tag Action steps (cfg.tag) plus any flow step matching rules on a literal tag
            // name (field "tag" with a string value).
            string lSql = @"
SELECT DISTINCT tag FROM Member.STMEMBERTAG WHERE owner_id IN (" + lInIds + @");

SELECT v.flow_json
FROM Automation.STAUTOMATIONVERSION v
JOIN Automation.STAUTOMATION a ON a.automation_id = v.automation_id
WHERE a.owner_id IN (" + lInIds + @") AND a.deleted_on IS NULL
  AND (v.version_nr = 0 OR v.version_id = a.live_version_id);";
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                SqlCommand lCommand = new SqlCommand(lSql, lConnection);
                lCommand.CommandTimeout = 60;
                using (SqlCommand lSqlCommand = lCommand)
                using (SqlDataReader lReader = lSqlCommand.ExecuteReader())
                {
                    while (lReader.Read()) { AddTag(lTags, lReader.GetString(0)); }
                    // The batch returns two result sets in order: stored tags first, then flow
                    // JSON from draft (version 0) and live versions of non-deleted automations.
                    if (lReader.NextResult())
                    {
                        while (lReader.Read())
                        {
                            if (lReader.IsDBNull(0)) { continue; }
                            // One unparsable flow is skipped, so it cannot stop the whole dropdown
                            // list from loading.
                            try { CollectFlowTags(JToken.Parse(lReader.GetString(0)), lTags); }
                            catch { /* malformed flow JSON: ignore */ }
                        }
                    }
                    return lTags.ToList();
                }
            }
        }

        /// <summary>
        /// Walks the whole JSON tree, so tag steps nested at any depth are found; strings and
        /// numbers end the recursion.
        /// </summary>
        private static void CollectFlowTags(JToken aToken, SortedSet<string> aTags)
        {
            if (aToken is JObject lObject)
            {
                if ((string)lObject["type"] == "tag")
                {
                    JObject lCfg = lObject["cfg"] as JObject;
                    if (lCfg != null) { AddTag(aTags, (string)lCfg["tag"]); }
                }
                if ((string)lObject["field"] == "tag")
                {
                    // Only string values count; a numeric or object value under field "tag" adds
                    // nothing.
                    AddTag(aTags, lObject["value"]?.Type == JTokenType.String ? (string)lObject["value"] : null);
                }
                foreach (JProperty lProperty in lObject.Properties())
                {
                    CollectFlowTags(lProperty.Value, aTags);
                }
            }
            else if (aToken is JArray lArray)
            {
                foreach (JToken lItem in lArray) { CollectFlowTags(lItem, aTags); }
            }
        }

        private static void AddTag(SortedSet<string> aTags, string aTag)
        {
            // Flow and stored labels pass through the same normalization as user input, so their
            // spellings match.
            string lNormalized = Normalize(aTag);
            if (lNormalized != null) { aTags.Add(lNormalized); }
        }

        /// <summary>
        /// Adds a (manual) tag to several members of the club; members that already hold it
        /// keep their state. Logs a history entry ("Tag" | old "" | new tag) per affected
        /// member like the other member edit paths. Returns the number of affected members.
        /// </summary>
        public int Add(IEnumerable<int> aMemberIds, string aTag, Employee aEmployee)
        {
            string lTag = Normalize(aTag);
            List<int> lIds = ValidIds(aMemberIds);
            // A null, blank or too long tag, or no positive ids, returns 0 without opening a
            // connection.
            if (lTag == null || lIds.Count == 0) { return 0; }

            // An expired automation tag becomes a permanent manual tag; members that already
            // hold an active (manual or automation) tag are left untouched.
            List<(int MemberId, int OwnerId)> lDone = Execute(@"
DECLARE @ids TABLE (member_id int PRIMARY KEY);
INSERT INTO @ids (member_id) SELECT member_id FROM Member.STMEMBER WHERE member_id IN ({ids});

DECLARE @done TABLE (member_id int, owner_id int);

-- an expired row (automation tag that aged out) becomes a manual tag
UPDATE t SET expires_on = NULL, created_on = @now, created_by = @emp_id
OUTPUT inserted.member_id, inserted.owner_id INTO @done
FROM Member.STMEMBERTAG t
JOIN Member.STMEMBER m ON m.member_id = t.member_id AND m.owner = t.owner_id
JOIN @ids i ON i.member_id = m.member_id
WHERE t.tag = @tag AND t.expires_on IS NOT NULL AND t.expires_on <= @now;

INSERT INTO Member.STMEMBERTAG (owner_id, member_id, tag, expires_on, created_on, created_by)
OUTPUT inserted.member_id, inserted.owner_id INTO @done
SELECT m.owner, m.member_id, @tag, NULL, @now, @emp_id
FROM Member.STMEMBER m
JOIN @ids i ON i.member_id = m.member_id
WHERE NOT EXISTS (SELECT 1 FROM Member.STMEMBERTAG t WHERE t.owner_id = m.owner AND t.member_id = m.member_id AND t.tag = @tag);

SELECT member_id, owner_id FROM @done;", lIds, lTag, aEmployee);

            // Both revived and newly inserted members appear in @done, and each gets exactly one
            // history entry.
            WriteHistory(lDone, aEmployee, string.Empty, lTag);
            return lDone.Count;
        }

        /// <summary>
        /// Removes a tag from members. Members without the tag are untouched.
        /// Returns the number of members whose active tag was removed.
        /// </summary>
        public int Remove(IEnumerable<int> aMemberIds, string aTag, Employee aEmployee)
        {
            string lTag = Normalize(aTag);
            List<int> lIds = ValidIds(aMemberIds);
            if (lTag == null || lIds.Count == 0) { return 0; }

            // The join on m.owner = t.owner_id limits deletion to the tag row under the member's
            // own club.
            List<(int MemberId, int OwnerId)> lDone = Execute(@"
DECLARE @ids TABLE (member_id int PRIMARY KEY);
INSERT INTO @ids (member_id) SELECT member_id FROM Member.STMEMBER WHERE member_id IN ({ids});

DECLARE @done TABLE (member_id int, owner_id int, active bit);

DELETE t
OUTPUT deleted.member_id, deleted.owner_id,
       CASE WHEN deleted.expires_on IS NULL OR deleted.expires_on > @now THEN 1 ELSE 0 END INTO @done
FROM Member.STMEMBERTAG t
JOIN Member.STMEMBER m ON m.member_id = t.member_id AND m.owner = t.owner_id
JOIN @ids i ON i.member_id = m.member_id
WHERE t.tag = @tag;

SELECT member_id, owner_id FROM @done WHERE active = 1;", lIds, lTag, aEmployee);

            // Deleting an already expired tag removes the row but writes no history and is not
            // counted.
            WriteHistory(lDone, aEmployee, lTag, string.Empty);
            return lDone.Count;
        }

        private static List<int> ValidIds(IEnumerable<int> aMemberIds)
        {
            // Ids of zero or less and duplicates are dropped; anything past the first 5000
            // distinct ids is silently ignored.
            return (aMemberIds ?? System.Array.Empty<int>()).Where(lId => lId > 0).Distinct().Take(MaxBulkMembers).ToList();
        }

        /// <summary>Runs one batch statement with the id list inlined (server-side integers) and the tag as a parameter.</summary>
        private List<(int MemberId, int OwnerId)> Execute(string aSql, List<int> aIds, string aTag, Employee aEmployee)
        {
            List<(int MemberId, int OwnerId)> lRows = new List<(int MemberId, int OwnerId)>();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            {
                // "{ids}" is replaced with joined ints, never with user text; the list is never
                // empty here because the callers return first.
                SqlCommand lCommand = new SqlCommand(aSql.Replace("{ids}", string.Join(",", aIds)), lConnection);
                lCommand.CommandTimeout = 120;
                using (SqlCommand lSqlCommand = lCommand)
                {
                    // Typed NVarChar(100) so the parameter matches MaxTagLength, which Normalize
                    // has already enforced.
                    lSqlCommand.Parameters.Add("@tag", SqlDbType.NVarChar, MaxTagLength).Value = aTag;
                    lSqlCommand.Parameters.AddWithValue("@now", this.Now);
                    // A missing employee or a non-positive id is stored as 0, never NULL.
                    lSqlCommand.Parameters.AddWithValue("@emp_id", aEmployee != null && aEmployee.Id > 0 ? aEmployee.Id : 0);
                    using (SqlDataReader lReader = lSqlCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lRows.Add((lReader.GetInt32(0), lReader.GetInt32(1)));
                        }
                        return lRows;
                    }
                }
            }
        }

        /// <summary>One history entry per affected member, labelled with the translation of "lblTag" (fallback "Tag").</summary>
        private void WriteHistory(List<(int MemberId, int OwnerId)> aDone, Employee aEmployee, string aOldValue, string aNewValue)
        {
            if (aDone.Count == 0) { return; }
            string lLabel = this.Translate("lblTag");
            // If the translation is missing, Translate returns either empty or the key itself;
            // both fall back to "Tag".
            if (string.IsNullOrEmpty(lLabel) || lLabel == "lblTag") { lLabel = "Tag"; }
            string lChangedBy = aEmployee?.FullName ?? string.Empty;
            using (STMEMBERHISTORYTableAdapter lHistory = this.TableAdapters.MemberHistoryTableAdapter)
            {
                foreach ((int MemberId, int OwnerId) lRow in aDone)
                {
                    lHistory.InsertLog(lRow.MemberId, lChangedBy, lLabel, aOldValue, aNewValue, lRow.OwnerId, this.Now);
                }
            }
        }
    }
}
