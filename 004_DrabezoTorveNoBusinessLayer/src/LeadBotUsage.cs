using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The tokens that the model calls of one turn used, summed from each answer's "usage" block,
    /// and what they cost.
    /// </summary>
    public class LeadBotUsageTotals
    {
        public int Calls { get; private set; }
        public long InputTokens { get; private set; }
        public long OutputTokens { get; private set; }
        public long CacheWriteTokens { get; private set; }
        public long CacheReadTokens { get; private set; }

        public void Add(JObject aUsage)
        {
            if (aUsage == null)
                return;
            Calls++;
            InputTokens += (long?)aUsage["input_tokens"] ?? 0;
            OutputTokens += (long?)aUsage["output_tokens"] ?? 0;
            CacheWriteTokens += (long?)aUsage["cache_creation_input_tokens"] ?? 0;
            CacheReadTokens += (long?)aUsage["cache_read_input_tokens"] ?? 0;
        }

        /// <summary>The cost in US dollars at the model family's price per million tokens.</summary>
        public decimal CostUsd(string aModel)
        {
            string lModel = (aModel ?? "").ToLowerInvariant();
            decimal lInput = lModel.Contains("opus") ? 15m : lModel.Contains("sonnet") ? 3m : 1m;
            decimal lOutput = lInput * 5m;
            decimal lCost = InputTokens * lInput + OutputTokens * lOutput
                + CacheWriteTokens * lInput * 1.25m + CacheReadTokens * lInput * 0.1m;
            return lCost / 1000000m;
        }
    }

    /// <summary>One visitor or agent conversation in the mailbox's chat folder.</summary>
    public class LeadBotChatOverview
    {
        public string ConversationId { get; set; } = "";
        public DateTime Created { get; set; }
        /// <summary>The visitor's first message.</summary>
        public string Preview { get; set; } = "";
        /// <summary>Questions the bot could not answer and passed to the club.</summary>
        public int Questions { get; set; }
        /// <summary>The conversation belongs to a reactivation agent thread.</summary>
        public bool IsAgentThread { get; set; }
        /// <summary>The thread's AgentOutcome; 0 while open or for a website chat.</summary>
        public int Outcome { get; set; }
    }

    /// <summary>
    /// The log of the chatbot's model use per conversation (General.STLEADBOTUSAGE) and the
    /// periods its statistics are shown for.
    /// </summary>
    public class LeadBotUsageStore : BusinessObject
    {
        public LeadBotUsageStore(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>The first day of a period: "today", "week", "month" (the default), "year" or "all".</summary>
        public static DateTime PeriodStart(string aPeriod, DateTime aNow)
        {
            switch ((aPeriod ?? "").ToLowerInvariant())
            {
                case "today": return aNow.Date;
                case "week": return aNow.Date.AddDays(-(((int)aNow.DayOfWeek + 6) % 7));
                case "year": return new DateTime(aNow.Year, 1, 1);
                case "all": return new DateTime(2000, 1, 1);
                default: return new DateTime(aNow.Year, aNow.Month, 1);
            }
        }

        public void Record(string aConversationId, int aOwnerId, string aModel, LeadBotUsageTotals aUsage)
        {
            if (aUsage == null || aUsage.Calls == 0)
                return;
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(
                "INSERT INTO General.STLEADBOTUSAGE (conversation_id, owner_id, model, calls, input_tokens, output_tokens, cache_write_tokens, cache_read_tokens, cost, created_on) "
                + "VALUES (@conversation, @owner, @model, @calls, @input, @output, @cachewrite, @cacheread, @cost, @now)", lConnection);
            lCommand.Parameters.AddWithValue("@conversation", aConversationId ?? "");
            lCommand.Parameters.AddWithValue("@owner", aOwnerId);
            lCommand.Parameters.AddWithValue("@model", aModel ?? "");
            lCommand.Parameters.AddWithValue("@calls", aUsage.Calls);
            lCommand.Parameters.AddWithValue("@input", aUsage.InputTokens);
            lCommand.Parameters.AddWithValue("@output", aUsage.OutputTokens);
            lCommand.Parameters.AddWithValue("@cachewrite", aUsage.CacheWriteTokens);
            lCommand.Parameters.AddWithValue("@cacheread", aUsage.CacheReadTokens);
            lCommand.Parameters.AddWithValue("@cost", aUsage.CostUsd(aModel));
            lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
            lCommand.ExecuteNonQuery();
        }
            private const string ChatsFrom = @"
FROM General.STASSISTANTCONV c
OUTER APPLY (SELECT TOP 1 t.outcome FROM Automation.STAGENTTHREAD t WHERE t.conversation_id = c.conversation_id) a
WHERE c.employee_id = 0 AND (@owner = 0 OR c.club_id = @owner)
  AND c.created >= @from AND c.created < DATEADD(day, 1, CAST(@to AS date))
  AND (@agent = 0 OR a.outcome IS NOT NULL)";

        private static void ChatParameters(SqlCommand aCommand, int aOwnerId, DateTime aFrom, DateTime aTo, bool aAgentOnly)
        {
            aCommand.Parameters.AddWithValue("@owner", aOwnerId);
            aCommand.Parameters.AddWithValue("@from", aFrom.Date);
            aCommand.Parameters.AddWithValue("@to", aTo.Date);
            aCommand.Parameters.AddWithValue("@agent", aAgentOnly);
        }

        /// <summary>The chats (conversations without an employee) started from aFrom to aTo, newest first; only agent threads when aAgentOnly.</summary>
        public List<LeadBotChatOverview> GetChatOverviews(int aOwnerId, DateTime aFrom, DateTime aTo, bool aAgentOnly)
        {
            List<LeadBotChatOverview> lChats = new List<LeadBotChatOverview>();
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(
                "SELECT c.conversation_id, c.created, c.messages, "
                + "(SELECT COUNT(*) FROM General.STCHATBOTQA q WHERE q.conversation_id = c.conversation_id), a.outcome"
                + ChatsFrom + " ORDER BY c.created DESC", lConnection);
            ChatParameters(lCommand, aOwnerId, aFrom, aTo, aAgentOnly);
            using SqlDataReader lReader = lCommand.ExecuteReader();
            while (lReader.Read())
            {
                lChats.Add(new LeadBotChatOverview
                {
                    ConversationId = Convert.ToString(lReader.GetValue(0)),
                    Created = lReader.IsDBNull(1) ? DateTime.MinValue : lReader.GetDateTime(1),
                    Preview = FirstUserText(lReader.IsDBNull(2) ? "" : lReader.GetString(2)),
                    Questions = Convert.ToInt32(lReader.GetValue(3)),
                    IsAgentThread = !lReader.IsDBNull(4),
                    Outcome = lReader.IsDBNull(4) ? 0 : Convert.ToInt32(lReader.GetValue(4))
                });
            }
            return lChats;
        }

        public int CountChats(int aOwnerId, DateTime aFrom, DateTime aTo, bool aAgentOnly)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand("SELECT COUNT(*)" + ChatsFrom, lConnection);
            ChatParameters(lCommand, aOwnerId, aFrom, aTo, aAgentOnly);
            return Convert.ToInt32(lCommand.ExecuteScalar());
        }

        // The text of the first user message of the stored message array.
        private static string FirstUserText(string aMessages)
        {
            try
            {
                foreach (JToken lMessage in JArray.Parse(aMessages))
                {
                    if ((string)lMessage["role"] != "user")
                        continue;
                    JToken lContent = lMessage["content"];
                    if (lContent is JValue)
                        return (string)lContent;
                }
            }
            catch (Newtonsoft.Json.JsonException)
            {
            }
            return "";
        }
    }
}
