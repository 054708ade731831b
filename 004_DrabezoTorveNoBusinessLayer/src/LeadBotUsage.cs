using System;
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
            if (lConnection.State != System.Data.ConnectionState.Open)
                lConnection.Open();
            lCommand.ExecuteNonQuery();
        }
    }
}
