using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Assistant agent — the lasting conversation log.
    /// 
    /// Each conversation is stored in General.STASSISTANTCONV: one row per conversation, the whole
    /// message array as NVARCHAR(MAX) JSON, together with the employee, the club and the cost.
    /// An unknown or foreign id simply starts fresh.
    /// </summary>
    public class AssistantConversationStore : BusinessObject
    {
        public AssistantConversationStore(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Load a conversation's messages if it exists AND belongs to this caller. Knowing (or guessing)
        /// an id must never hand out someone else's conversation.
        /// </summary>
        public AssistantConversation Load(string aConversationId, int aEmployeeId)
        {
            if (string.IsNullOrWhiteSpace(aConversationId)) return null;
            using (SqlConnection lCon = ConnectedUser.GetConnection())
            using (SqlCommand lCom = new SqlCommand(
                "SELECT employee_id, club_id, messages, cost FROM General.STASSISTANTCONV WHERE conversation_id = @id", lCon))
            {
                // The id is trimmed both for the lookup and on the returned object, so padded ids
                // resolve to the stored row.
                lCom.Parameters.AddWithValue("@id", aConversationId.Trim());
                using (SqlDataReader lRdr = lCom.ExecuteReader())
                {
                    if (!lRdr.Read()) return null;
                    int lOwner = lRdr["employee_id"] == DBNull.Value ? 0 : Convert.ToInt32(lRdr["employee_id"]);
                    // A row owned by another employee comes back as null, the same as a missing
                    // row, so a caller cannot tell the two apart. Rows stored with employee 0 load
                    // only for a caller whose id is 0.
                    if (lOwner != aEmployeeId) return null;
                    AssistantConversation c = new AssistantConversation();
                    c.Id = aConversationId.Trim();
                    c.EmployeeId = lOwner;
                    c.ClubId = lRdr["club_id"] == DBNull.Value ? 0 : Convert.ToInt32(lRdr["club_id"]);
                    c.Messages = ParseMessages(lRdr["messages"]);
                    c.CostUsd = lRdr["cost"] == DBNull.Value ? 0m : Convert.ToDecimal(lRdr["cost"]);
                    return c;
                }
            }
        }

        /// <summary>Upsert the conversation. Returns the stored id (a new guid if the caller sent none).</summary>
        public string Save(AssistantConversation aConversation)
        {
            if (aConversation == null) return "";
            // The generated id is written back onto the object, so saving the same object again
            // updates the row instead of inserting a second one.
            if (string.IsNullOrWhiteSpace(aConversation.Id))
                aConversation.Id = Guid.NewGuid().ToString("N");
            // Null messages are stored as an empty JSON array, never as NULL.
            string lMessages = (aConversation.Messages == null ? new JArray() : aConversation.Messages).ToString(Formatting.None);
            DateTime lNow = ConnectedUser.Now;
            using (SqlConnection lCon = ConnectedUser.GetConnection())
            using (SqlCommand lCom = new SqlCommand(
                "IF EXISTS (SELECT 1 FROM General.STASSISTANTCONV WHERE conversation_id = @id) "
                + "UPDATE General.STASSISTANTCONV SET messages = @messages, club_id = @club, cost = @cost, updated = @now WHERE conversation_id = @id "
                + "ELSE INSERT INTO General.STASSISTANTCONV (conversation_id, employee_id, club_id, messages, cost, created, updated) "
                + "VALUES (@id, @employee, @club, @messages, @cost, @now, @now)", lCon))
            {
                lCom.Parameters.AddWithValue("@id", aConversation.Id);
                lCom.Parameters.AddWithValue("@employee", aConversation.EmployeeId);
                lCom.Parameters.AddWithValue("@club", aConversation.ClubId);
                // A length of -1 sends NVARCHAR(MAX), so long message arrays are not cut to a
                // fixed size.
                lCom.Parameters.Add("@messages", System.Data.SqlDbType.NVarChar, -1).Value = lMessages;
                lCom.Parameters.Add("@cost", System.Data.SqlDbType.Decimal).Value = aConversation.CostUsd;
                lCom.Parameters.AddWithValue("@now", lNow);
                lCom.ExecuteNonQuery();
            }
            return aConversation.Id;
        }

        /// <summary>
        /// Links a conversation without an employee (employee_id = 0) to the sale or member it was about.
        /// A link that is already there is kept. No-op when neither a sale nor a member is given.
        /// </summary>
        public void LinkPerson(string aConversationId, int aSaleId, int aMemberId)
        {
            // Zero or negative ids count as not given; a call is skipped only when both are
            // absent.
            if (string.IsNullOrWhiteSpace(aConversationId) || (aSaleId <= 0 && aMemberId <= 0)) return;
            using (SqlConnection lCon = ConnectedUser.GetConnection())
            using (SqlCommand lCom = new SqlCommand(
                // dynamic SQL so the update is only compiled when the link columns exist.
                // ISNULL keeps whichever link is already there.
                "IF COL_LENGTH('General.STASSISTANTCONV', 'sale_id') IS NOT NULL AND COL_LENGTH('General.STASSISTANTCONV', 'member_id') IS NOT NULL "
                + "EXEC sp_executesql N'UPDATE General.STASSISTANTCONV SET sale_id = ISNULL(sale_id, @sale), member_id = ISNULL(member_id, @member) WHERE conversation_id = @id AND employee_id = 0', "
                + "N'@id varchar(50), @sale int, @member int', @id = @id, @sale = @sale, @member = @member", lCon))
            {
                lCom.Parameters.Add("@id", System.Data.SqlDbType.VarChar, 50).Value = aConversationId.Trim();
                // Ids of zero or below are sent as NULL, and ISNULL on the column then leaves that
                // link as it is.
                lCom.Parameters.Add("@sale", System.Data.SqlDbType.Int).Value = aSaleId > 0 ? (object)aSaleId : DBNull.Value;
                lCom.Parameters.Add("@member", System.Data.SqlDbType.Int).Value = aMemberId > 0 ? (object)aMemberId : DBNull.Value;
                lCom.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Conversations without an employee at this club, updated since aSince, that are linked to the
        /// sale, to the member, or to a sale of the member, and that are not yet part of an agent thread.
        /// At most the ten most recent.
        /// </summary>
        public List<AssistantConversation> GetLinked(int aClubId, int aMemberId, int aSaleId, DateTime aSince)
        {
            List<AssistantConversation> lOut = new List<AssistantConversation>();
            if (aMemberId <= 0 && aSaleId <= 0) return lOut;
            using (SqlConnection lCon = ConnectedUser.GetConnection())
            using (SqlCommand lCom = new SqlCommand(
                // dynamic SQL so the query is only compiled when the link columns exist
                "IF COL_LENGTH('General.STASSISTANTCONV', 'sale_id') IS NOT NULL AND COL_LENGTH('General.STASSISTANTCONV', 'member_id') IS NOT NULL "
                + "EXEC sp_executesql N'SELECT TOP 10 c.conversation_id, c.club_id, c.messages, c.cost, c.created, c.updated "
                + "  FROM General.STASSISTANTCONV c "
                + " WHERE c.employee_id = 0 AND c.club_id = @club AND c.updated >= @since "
                + "   AND (c.sale_id = @sale OR c.member_id = @member "
                + "        OR (@member > 0 AND c.sale_id IN (SELECT s.sale_id FROM Sales.STSALE s WHERE s.member_id = @member))) "
                + "   AND NOT EXISTS (SELECT 1 FROM Automation.STAGENTTHREAD t WHERE t.conversation_id = c.conversation_id) "
                + " ORDER BY c.updated DESC', "
                + "N'@club int, @sale int, @member int, @since datetime', @club = @club, @sale = @sale, @member = @member, @since = @since", lCon))
            {
                // Longer timeout than the other queries here, since the sale subquery and the
                // thread check run per row.
                lCom.CommandTimeout = 120;
                lCom.Parameters.AddWithValue("@club", aClubId);
                // A missing id is sent as -1 so that it matches no stored link; the member
                // subquery is also turned off by the @member > 0 test.
                lCom.Parameters.AddWithValue("@sale", aSaleId > 0 ? (object)aSaleId : (object)(-1));
                lCom.Parameters.AddWithValue("@member", aMemberId > 0 ? (object)aMemberId : (object)(-1));
                lCom.Parameters.AddWithValue("@since", aSince);
                using (SqlDataReader lRdr = lCom.ExecuteReader())
                {
                    while (lRdr.Read())
                    {
                        lOut.Add(new AssistantConversation
                        {
                            Id = Convert.ToString(lRdr["conversation_id"]),
                            EmployeeId = 0,
                            ClubId = lRdr["club_id"] == DBNull.Value ? 0 : Convert.ToInt32(lRdr["club_id"]),
                            Messages = ParseMessages(lRdr["messages"]),
                            CostUsd = lRdr["cost"] == DBNull.Value ? 0m : Convert.ToDecimal(lRdr["cost"]),
                            Created = Convert.ToDateTime(lRdr["created"]),
                            Updated = Convert.ToDateTime(lRdr["updated"])
                        });
                    }
                }
            }
            return lOut;
        }

        private static JArray ParseMessages(object aValue)
        {
            if (aValue == null || aValue == DBNull.Value) return new JArray();
            // Stored JSON that cannot be parsed gives an empty message list instead of failing the
            // load.
            try { return JArray.Parse(aValue.ToString()); }
            catch { return new JArray(); }
        }
    }
}
