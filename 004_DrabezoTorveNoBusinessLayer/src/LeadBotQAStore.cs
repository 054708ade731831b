/*
 * Stores and reads LeadBot question-and-answer rows in General.STCHATBOTQA, each scoped to one
 * club through owner_id. Visitor questions enter through Add and club-written pairs through
 * AddManual; SaveAnswer later fills in or corrects an answer and sets the use-in-prompt flag.
 * GetOverview feeds the Q&A page and MailAnswerToVisitor, which mails an answer and then stamps
 * mailed_on through MarkMailed. BuildPromptSection turns flagged, answered rows into Q/A text
 * within the row and character caps. Deletion is soft: a timestamp in deleted hides a row from the
 * overview, the open count, answering and the prompt.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Persistence for LeadBot Q&amp;A entries: questions logged from website conversations,
    /// manual entries created by the club, and the club's answers. Answered entries marked
    /// as "use in prompt" are collected into a prompt section.
    /// </summary>
    public class LeadBotQAStore : BusinessObject
    {
        // Caps on the prompt section so a busy club cannot bloat every conversation.
        public const int MaxPromptRows = 50;
        /// <summary>
        /// BuildPromptSection checks this character limit before appending each entry, so the
        /// section never grows past it.
        /// </summary>
        public const int MaxPromptChars = 8000;

        /// <summary>
        /// Every database method below opens its own connection from this user, and timestamps come
        /// from its Now.
        /// </summary>
        public LeadBotQAStore(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        // Logs a question asked by a website visitor.
        public int Add(int aClubId, string aConversationId, string aQuestion, string aVisitorName, string aEmail, string aPhone, string aLangId)
        {
            // The new row's id comes back through OUTPUT INSERTED.id and is read with
            // ExecuteScalar. The answer and use_in_prompt columns are not set here, so the
            // question starts out open.
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
INSERT INTO General.STCHATBOTQA (owner_id, conversation_id, created_on, question, visitor_name, visitor_email, visitor_phone, lang_id)
OUTPUT INSERTED.id
VALUES (@owner, @conv, @now, @question, @name, @email, @phone, @lang)", connection))
            {
                command.Parameters.AddWithValue("@owner", aClubId);
                // Truncate trims the value and turns blank input into null. The null-coalescing
                // then stores SQL NULL instead of an empty string.
                command.Parameters.AddWithValue("@conv", (object)Truncate(aConversationId, LeadBotQAStore.MaxPromptRows) ?? DBNull.Value);
                command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
                command.Parameters.AddWithValue("@question", Truncate(aQuestion, 1000));
                command.Parameters.AddWithValue("@name", (object)Truncate(aVisitorName, 200) ?? DBNull.Value);
                command.Parameters.AddWithValue("@email", (object)Truncate(aEmail, 320) ?? DBNull.Value);
                command.Parameters.AddWithValue("@phone", (object)Truncate(aPhone, LeadBotQAStore.MaxPromptRows) ?? DBNull.Value);
                command.Parameters.AddWithValue("@lang", (object)Truncate(aLangId, 10) ?? DBNull.Value);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        // A club question they want to answer in advance, before any visitor asks.
        public int AddManual(int aClubId, string aQuestion, string aAnswer, string aEmployeeName)
        {
            // Both created_on and answered_on get the same @now, so the entry is born answered. It
            // has no conversation or visitor fields, and use_in_prompt is left to the column
            // default until SaveAnswer sets it.
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
INSERT INTO General.STCHATBOTQA (owner_id, created_on, question, answer, answered_on, answered_by)
OUTPUT INSERTED.id
VALUES (@owner, @now, @question, @answer, @now, @by)", connection))
            {
                command.Parameters.AddWithValue("@owner", aClubId);
                command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
                command.Parameters.AddWithValue("@question", Truncate(aQuestion, 1000));
                command.Parameters.AddWithValue("@answer", Truncate(aAnswer, 2000));
                command.Parameters.AddWithValue("@by", (object)Truncate(aEmployeeName, 100) ?? DBNull.Value);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        // Saves (or corrects) the club's answer to a Q&A entry.
        public bool SaveAnswer(int aId, int aClubId, string aAnswer, bool aUseInPrompt, string aEmployeeName)
        {
            // The owner_id and deleted filters make this return false when the id belongs to
            // another club or was soft-deleted. Nothing is changed in either case.
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
UPDATE General.STCHATBOTQA
   SET answer = @answer, answered_on = @now, answered_by = @by, use_in_prompt = @use
 WHERE id = @id AND owner_id = @owner AND deleted IS NULL", connection))
            {
                command.Parameters.AddWithValue("@id", aId);
                command.Parameters.AddWithValue("@owner", aClubId);
                command.Parameters.AddWithValue("@answer", Truncate(aAnswer, 2000));
                command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
                command.Parameters.AddWithValue("@by", (object)Truncate(aEmployeeName, 100) ?? DBNull.Value);
                command.Parameters.AddWithValue("@use", aUseInPrompt);
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Sets the deleted timestamp only on a live row. A second call for the same id finds no
        /// match and returns false.
        /// </summary>
        public bool SoftDelete(int aId, int aClubId)
        {
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("UPDATE General.STCHATBOTQA SET deleted = @now WHERE id = @id AND owner_id = @owner AND deleted IS NULL", connection))
            {
                command.Parameters.AddWithValue("@id", aId);
                command.Parameters.AddWithValue("@owner", aClubId);
                command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
                return command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Unlike the other updates, this one does not filter on deleted. It only stamps mailed_on
        /// and reports nothing back.
        /// </summary>
        public void MarkMailed(int aId, int aClubId)
        {
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("UPDATE General.STCHATBOTQA SET mailed_on = @now WHERE id = @id AND owner_id = @owner", connection))
            {
                command.Parameters.AddWithValue("@id", aId);
                command.Parameters.AddWithValue("@owner", aClubId);
                command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Counts live rows that have no answer yet. This matches LeadBotQAItem.IsOpen, because
        /// GetOverview maps a NULL answer to "".
        /// </summary>
        public int CountOpen(int aClubId)
        {
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM General.STCHATBOTQA WHERE owner_id = @owner AND answer IS NULL AND deleted IS NULL", connection))
            {
                command.Parameters.AddWithValue("@owner", aClubId);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        // Number of logged questions for a conversation.
        public int CountForConversation(string aConversationId)
        {
            // Blank or null ids short-circuit to 0 without touching the database.
            if (string.IsNullOrWhiteSpace(aConversationId))
            {
                return 0;
            }

            // The filter is conversation_id alone, so soft-deleted rows and rows of every club
            // count as well.
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM General.STCHATBOTQA WHERE conversation_id = @conv", connection))
            {
                // Add stores the id trimmed by Truncate, so the lookup trims too in order to match
                // it.
                command.Parameters.AddWithValue("@conv", aConversationId.Trim());
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        public List<LeadBotQAItem> GetOverview(int aClubId)
        {
            List<LeadBotQAItem> items = new List<LeadBotQAItem>();
            // Unanswered rows sort first, then newest first within each group. NULL columns become
            // "" or a null DateTime, so callers can test Length instead of null.
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
SELECT id, conversation_id, created_on, question, visitor_name, visitor_email, visitor_phone,
       lang_id, answer, answered_on, answered_by, use_in_prompt, mailed_on
  FROM General.STCHATBOTQA
 WHERE owner_id = @owner AND deleted IS NULL
 ORDER BY CASE WHEN answer IS NULL THEN 0 ELSE 1 END, created_on DESC", connection))
            {
                command.Parameters.AddWithValue("@owner", aClubId);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        items.Add(new LeadBotQAItem
                        {
                            Id = Convert.ToInt32(reader["id"]),
                            ConversationId = reader["conversation_id"] == DBNull.Value ? "" : Convert.ToString(reader["conversation_id"]),
                            Created = Convert.ToDateTime(reader["created_on"]),
                            Question = Convert.ToString(reader["question"]),
                            VisitorName = reader["visitor_name"] == DBNull.Value ? "" : Convert.ToString(reader["visitor_name"]),
                            VisitorEmail = reader["visitor_email"] == DBNull.Value ? "" : Convert.ToString(reader["visitor_email"]),
                            VisitorPhone = reader["visitor_phone"] == DBNull.Value ? "" : Convert.ToString(reader["visitor_phone"]),
                            LangId = reader["lang_id"] == DBNull.Value ? "" : Convert.ToString(reader["lang_id"]),
                            Answer = reader["answer"] == DBNull.Value ? "" : Convert.ToString(reader["answer"]),
                            AnsweredOn = reader["answered_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader["answered_on"]),
                            AnsweredBy = reader["answered_by"] == DBNull.Value ? "" : Convert.ToString(reader["answered_by"]),
                            UseInPrompt = Convert.ToBoolean(reader["use_in_prompt"]),
                            MailedOn = reader["mailed_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(reader["mailed_on"])
                        });
                    }
                }
            }
            return items;
        }

        // The approved-answers section for the system prompt.
        public string BuildPromptSection(int aClubId)
        {
            StringBuilder sb = new StringBuilder();
            // Rows come newest answer first, so the caps drop the oldest approved answers. TOP is
            // parameterised with MaxPromptRows, which limits the result to 50 rows.
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
SELECT TOP (@top) question, answer
  FROM General.STCHATBOTQA
 WHERE owner_id = @owner AND answer IS NOT NULL AND use_in_prompt = 1 AND deleted IS NULL
 ORDER BY answered_on DESC", connection))
            {
                command.Parameters.AddWithValue("@top", LeadBotQAStore.MaxPromptRows);
                command.Parameters.AddWithValue("@owner", aClubId);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each entry looks like "Q: question\nA: answer\n", with both parts
                        // trimmed.
                        string entry = "Q: " + Convert.ToString(reader["question"]).Trim() + "\nA: " + Convert.ToString(reader["answer"]).Trim() + "\n";
                        // Reading stops at the first entry that would overflow the limit, and
                        // later shorter entries are not tried. For example, if the builder holds
                        // 7,900 characters and the next entry has 150, then 8,050 > 8,000 and the
                        // section ends at 7,900.
                        if (sb.Length + entry.Length > LeadBotQAStore.MaxPromptChars)
                        {
                            break;
                        }
                        sb.Append(entry);
                    }
                }
            }
            return sb.ToString();
        }

        // Mails the answer to the visitor who asked, if they left an e-mail address.
        public bool MailAnswerToVisitor(int aId, int aClubId)
        {
            // The item is looked up in GetOverview, so a deleted row or one owned by another club
            // comes back null and the method returns false.
            LeadBotQAItem item = this.GetOverview(aClubId).Find(x => x.Id == aId);
            // Only a non-empty address containing "@" passes this check, and an entry with no
            // answer is never mailed.
            if (item == null || item.Answer.Length == 0 || item.VisitorEmail.Length == 0 || !item.VisitorEmail.Contains("@"))
            {
                return false;
            }

            Club club = this.ConnectedUser.Clubs.FindByClubId(aClubId);
            string clubName = this.ConnectedUser.LeadBotFactory.GetDisplayClubName(aClubId);
            // The visitor's conversation language comes first. If there is none, the club's
            // club_culture parameter is used, and "" if that is null.
            string lang = item.LangId.Length > 0 ? item.LangId : (this.ConnectedUser.GetParameterValue("club_culture", aClubId) ?? "");
            string subject = Translate("msgChatbotAnswerMailSubject", lang, clubName);
            // The body joins the translated greeting, the original question, a translated answer
            // label, the answer and the club name, separated by blank lines.
            string body = Translate("msgChatbotAnswerMailBody", lang, item.VisitorName)
                + System.Environment.NewLine + item.Question
                + System.Environment.NewLine + System.Environment.NewLine + Translate("lblOurAnswer", lang) + ":"
                + System.Environment.NewLine + item.Answer
                + System.Environment.NewLine + System.Environment.NewLine + clubName;

            // The mail is queued first and the row is stamped afterwards. The return value only
            // reflects the checks above, not delivery.
            this.ConnectedUser.OutboxFactory.Add(subject, body, item.VisitorEmail, true, 0, aClubId, null, club?.Email ?? "");
            this.MarkMailed(aId, aClubId);
            return true;
        }

        /// <summary>
        /// Trims, returns null for empty or whitespace input and otherwise cuts to aMax characters.
        /// For example, "  abcdef " with aMax 4 gives "abcd", and "   " gives null.
        /// </summary>
        private static string Truncate(string aValue, int aMax)
        {
            string value = (aValue ?? "").Trim();
            if (value.Length == 0)
            {
                return null;
            }
            return value.Length <= aMax ? value : value.Substring(0, aMax);
        }
    }

    // One row of LeadBotQAStore, as shown on the Q&A page.
    public class LeadBotQAItem
    {
        public int Id { get; set; }
        public string ConversationId { get; set; } = "";
        public DateTime Created { get; set; }
        public string Question { get; set; } = "";
        public string VisitorName { get; set; } = "";
        public string VisitorEmail { get; set; } = "";
        public string VisitorPhone { get; set; } = "";
        public string LangId { get; set; } = "";
        public string Answer { get; set; } = "";
        public DateTime? AnsweredOn { get; set; }
        public string AnsweredBy { get; set; } = "";
        public bool UseInPrompt { get; set; }
        public DateTime? MailedOn { get; set; }

        /// <summary>
        /// An entry is open when its answer is empty, which includes an answer that was NULL in the
        /// database.
        /// </summary>
        public bool IsOpen
        {
            get { return this.Answer.Length == 0; }
        }
    }
}
