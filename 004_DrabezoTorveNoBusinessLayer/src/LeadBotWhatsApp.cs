using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Integrations.WhatsApp;
using Drabezo.TorveNo.BusinessLayer.Interfaces;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

// The club's website chatbot, reachable from WhatsApp.
//
// Messages from one number are batched: after a short pause, every unanswered message is answered at
// once. The bot stays silent while the agent owns the number, when the number opted out, or when someone
// from the club wrote to it recently. Replies go out through the outbox. Memory of the conversation lives
// in the database, so it survives a restart.

namespace Drabezo.TorveNo.BusinessLayer
{
    public static class LeadBotWhatsApp
    {
        public const string ConversationPrefix = "wa_";
        public const int HumanQuietHours = 24;
        public const int ConversationHours = 24;

        // Pause before answering, so messages sent in quick succession are answered together.
        private const int DebounceMs = 4000;

        // One queue per number. While one message is being answered, later messages from the same number
        // are collected and answered in the next round.
        private sealed class NumberQueue
        {
            public readonly object Lock = new object();
            public readonly System.Text.StringBuilder Pending = new System.Text.StringBuilder();
            public bool Busy;
        }

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, NumberQueue> sQueues =
            new System.Collections.Concurrent.ConcurrentDictionary<string, NumberQueue>();

        // True when the id is a WhatsApp assistant conversation, "wa_<ownerId>_<number>_...".
        public static bool IsWhatsAppConversation(string aConversationId)
        {
            return (aConversationId ?? "").StartsWith(ConversationPrefix, StringComparison.Ordinal);
        }

        // "31612345678" from "wa_1_31612345678_...".
        public static string NumberOf(string aConversationId)
        {
            if (!IsWhatsAppConversation(aConversationId))
            {
                return null;
            }
            var lParts = aConversationId.Split(new char[] { '_' });
            if (lParts.Length < 3 || lParts[2].Length == 0)
            {
                return null; // null: there is none
            }
            return lParts[2];
        }

        // Called by the WhatsApp webhook for every new incoming message. Runs outside the request: the
        // answer goes back through the outbox.
        public static void TryHandle(ConnectedUser aConnectedUser, int aOwnerId, string aFrom, string aText,
            int? aMemberId, int? aSaleId)
        {
            if (aConnectedUser is null || String.IsNullOrWhiteSpace(aText))
            {
                return;
            }

            string lNumber = AgentThreadStore.NormalizeAddress(aFrom);
            // A normalized address shorter than 9 characters is dropped; this also keeps the
            // Substring in PersonRepliedRecently in range.
            if (lNumber.Length < 9)
            {
                return; // short code, not a phone number
            }

            int lOwnerId = ResolveClub(aConnectedUser, aOwnerId);
            if (lOwnerId <= 0)
            {
                return; // no club to answer for
            }

            LeadBotFactory lFactory = aConnectedUser.LeadBotFactory;
            if (!lFactory.AllowWhatsApp(lOwnerId)
                || !lFactory.IsConfigured(lOwnerId)
                || lFactory.IsDemo(lOwnerId))
            {
                return; // no assistant WhatsApp on this plan, or not configured
            }

            if (AgentRouter.IsStopKeyword(aText))
            {
                return; // stop keywords are left to the WhatsApp agent
            }

            _ = Task.Run(async () =>
            {
                try
                {
                    await HandleBatchedAsync(aConnectedUser, lOwnerId, lNumber, aText.Trim(), aMemberId, aSaleId);
                }
                catch (Exception lEx)
                {
                    aConnectedUser.InsertLoggingError(lEx, false, "TryHandle", "LeadBotWhatsApp " + lNumber);
                }
            });
        }

        // Without a club, the first active club that allows WhatsApp is used.
        private static int ResolveClub(ConnectedUser aConnectedUser, int aOwnerId)
        {
            if (aOwnerId > 0)
            {
                return aOwnerId;
            }
            // Returns 0 when no club qualifies; TryHandle then gives up.
            return aConnectedUser.Clubs.Cast<Club>().FirstOrDefault(c => c.Active && aConnectedUser.LeadBotFactory.AllowWhatsApp(c.Id))?.Id ?? 0;
        }

        // Answers the number once, with every unanswered message in that time.
        private static async Task HandleBatchedAsync(ConnectedUser aConnectedUser, int aOwnerId, string aNumber,
            string aText, int? aMemberId, int? aSaleId)
        {
            // The key includes the club, so the same number writing to two clubs gets two separate
            // queues and two answers.
            string lKey = aOwnerId + "_" + aNumber;
            NumberQueue lQueue = sQueues.GetOrAdd(lKey, _ => new NumberQueue());
            lock (lQueue.Lock)
            {
                if (lQueue.Pending.Length > 0)
                {
                    lQueue.Pending.Append('\n');
                }
                lQueue.Pending.Append(aText);
                if (lQueue.Busy)
                {
                    return; // this number is being answered; the message goes with the next answer
                }
                // Only the first caller per key reaches the loop below; later callers only append
                // and return, so one task answers every round.
                lQueue.Busy = true;
            }

            // Whatever happens, Busy is reset: once it stays set, the number never gets another answer.
            // The queue leaves the dictionary only under the same lock.
            try
            {
                while (true)
                {
                    // Each round waits the full pause again, so messages that arrived while the
                    // previous answer was being produced are collected before the next one.
                    await Task.Delay(DebounceMs);

                    string lAll;
                    lock (lQueue.Lock)
                    {
                        lAll = lQueue.Pending.ToString().Trim();
                        lQueue.Pending.Clear();
                        // The queue is removed under its own lock, so a message appended at the
                        // same moment either lands before the empty check or finds Busy still set
                        // and is picked up in the round that follows.
                        if (lAll.Length == 0)
                        {
                            lQueue.Busy = false;
                            sQueues.TryRemove(lKey, out NumberQueue _);
                            return;
                        }
                    }

                    await AnswerAsync(aConnectedUser, aOwnerId, aNumber, lAll, aMemberId, aSaleId);
                }
            }
            catch
            {
                // Logs what was left unanswered, with the number, so someone can follow up.
                lock (lQueue.Lock)
                {
                    if (lQueue.Pending.Length > 0)
                    {
                        aConnectedUser.InsertLoggingError(
                            "WhatsApp chatbot: a message was not answered after an error for " + aNumber + ": " + lQueue.Pending,
                            "LeadBotWhatsApp");
                    }
                    lQueue.Pending.Clear();
                    lQueue.Busy = false;
                    sQueues.TryRemove(lKey, out NumberQueue _);
                }
                // Rethrown so TryHandle logs the exception itself; the unanswered text was logged
                // above.
                throw;
            }
        }

        // One answer to the collected messages.
        private static async Task AnswerAsync(ConnectedUser aConnectedUser, int aOwnerId, string aNumber,
            string aText, int? aMemberId, int? aSaleId)
        {
            // Checked again every round, so a takeover by the agent or staff during the pause
            // silences the reply.
            if (BelongsToAgent(aConnectedUser, aOwnerId, aNumber) || PersonRepliedRecently(aConnectedUser, aNumber))
            {
                return; // the agent or someone from the club handles this number
            }

            string lPrevious = FindRecentConversation(aConnectedUser, aOwnerId, aNumber);

            // WhatsApp has no session of its own: the id carries the club, the number and the time.
            string lConversationId = LeadBotWhatsApp.ConversationPrefix + aOwnerId + "_" + aNumber + "_"
                + aConnectedUser.Now.ToString("yyyyMMddHHmm");

            LeadBotResult lResult = await aConnectedUser.LeadBotFactory.HandleMessageAsync(aOwnerId, lPrevious,
                aText, false, lConversationId);

            if (!String.IsNullOrEmpty(lResult.Error) || String.IsNullOrWhiteSpace(lResult.Reply))
            {
                // Nothing to send; logged.
                aConnectedUser.InsertLoggingError("WhatsApp chatbot gave no reply to " + aNumber + ": " + lResult.Error,
                    "LeadBotWhatsApp");
                return;
            }

            string lMessage = ToWhatsAppText(lResult.Reply, lResult.Suggestions);
            // A member id of 0 stands for no member.
            aConnectedUser.OutboxFactory.Add("", lMessage,
                WhatsAppFactory.ToOutboxAddress(aNumber), true, aMemberId ?? 0, aOwnerId,
                SaleId: aSaleId);
            MessagingInterface.Kick();
        }

        // WhatsApp formats differently from the website: Markdown is converted, and a [text](url) link is
        // not clickable on WhatsApp.
        public static string ToWhatsAppText(string aReply, System.Collections.Generic.List<string> aSuggestions)
        {
            string lText = aReply ?? "";

            // [text](url): both identical -> the link; otherwise text: url.
            lText = System.Text.RegularExpressions.Regex.Replace(lText, @"\[([^\]]+)\]\((https?://[^)\s]+)\)",
                m => String.Equals(m.Groups[1].Value.Trim(), m.Groups[2].Value, StringComparison.OrdinalIgnoreCase)
                    ? m.Groups[2].Value
                    : m.Groups[1].Value + ": " + m.Groups[2].Value);

            // **Bold** -> *Bold*.
            lText = System.Text.RegularExpressions.Regex.Replace(lText, @"\*\*(.+?)\*\*", "*$1*");

            // ## Headings
            lText = System.Text.RegularExpressions.Regex.Replace(lText, @"^#{1,6}\s*", "",
                System.Text.RegularExpressions.RegexOptions.Multiline);

            // The suggestions go along as a "•" list.
            if (aSuggestions is not null && aSuggestions.Count > 0)
            {
                lText = lText.TrimEnd() + "\n\n" + String.Join("\n", aSuggestions.Select(s => "• " + s));
            }

            return lText.Trim();
        }

        // An active agent thread or an opt-out keeps the bot silent.
        private static bool BelongsToAgent(ConnectedUser aConnectedUser, int aOwnerId, string aNumber)
        {
            try
            {
                var lThreads = new AgentThreadStore(aConnectedUser);
                return lThreads.FindActive(aOwnerId, aNumber) is not null
                    || lThreads.IsOptedOut(aOwnerId, aNumber, AgentChannel.WhatsApp);
            }
            catch (Exception lEx)
            {
                // An error here fails closed, like PersonRepliedRecently.
                aConnectedUser.InsertLoggingError("WhatsApp chatbot agent check failed: " + lEx.Message,
                    "LeadBotWhatsApp.BelongsToAgent");
                return true; // the chatbot stays silent while there is doubt
            }
        }

        // True when someone from the club wrote to this number recently, queued or sent.
        private static bool PersonRepliedRecently(ConnectedUser aConnectedUser, string aNumber)
        {
            // The earlier of the two clocks is used, which only widens the window and so errs
            // toward silence.
            DateTime lSince = (aConnectedUser.Now < DateTime.Now ? aConnectedUser.Now : DateTime.Now).
                AddHours(-HumanQuietHours);
            // The last 9 digits are matched, so country prefixes written differently still hit the
            // same number; TryHandle only passes numbers of 9 or more characters.
            string lTail = "%" + aNumber.Substring(aNumber.Length - 9);
            try
            {
                using (SqlConnection lConn = aConnectedUser.GetConnection())
                using (SqlCommand lCmd = new SqlCommand(@"
SELECT CASE WHEN EXISTS (SELECT 1 FROM Planner.STOUTBOX WHERE created_on >= @since AND recipient_address LIKE 'whatsapp:' + @tail AND ISNULL(sender, '') <> '')
              OR EXISTS (SELECT 1 FROM Planner.STSENTITEMS WHERE sent_on >= @since AND recipient_address LIKE 'whatsapp:' + @tail AND ISNULL(sender, '') <> '')
            THEN 1 ELSE 0 END", lConn))
                {
                    lCmd.CommandTimeout = 120;
                    lCmd.Parameters.AddWithValue("@since", lSince);
                    lCmd.Parameters.AddWithValue("@tail", lTail);
                    return (int)lCmd.ExecuteScalar() == 1;
                }
            }
            catch (Exception lEx)
            {
                aConnectedUser.InsertLoggingError("WhatsApp chatbot hand-over check failed: " + lEx.Message,
                    "LeadBotWhatsApp.PersonRepliedRecently");
                return true; // fail closed: the chatbot stays silent while there is doubt
            }
        }

        // The latest bot conversation with this number updated within the last day, or null.
        private static string FindRecentConversation(ConnectedUser aConnectedUser, int aOwnerId, string aNumber)
        {
            using (SqlConnection lConn = aConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(@"
SELECT TOP 1 conversation_id FROM General.STASSISTANTCONV
 WHERE conversation_id LIKE @prefix AND employee_id = 0 AND updated >= @since
 ORDER BY updated DESC", lConn))
            {
                lCmd.CommandTimeout = 120;
                // [_] escapes the LIKE wildcard, so "_" matches only a literal underscore; without
                // it, other numbers of the same length could match.
                lCmd.Parameters.AddWithValue("@prefix", "wa[_]" + aOwnerId + "[_]" + aNumber + "[_]%");
                lCmd.Parameters.AddWithValue("@since", aConnectedUser.Now.AddHours(-ConversationHours));
                return lCmd.ExecuteScalar() as string;
            }
        }
    }
}
