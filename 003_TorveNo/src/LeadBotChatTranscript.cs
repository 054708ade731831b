using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace TorveNo
{
    /// <summary>
    /// Turns a stored conversation (the messages exactly as sent to the model: role and content, the content a text
    /// or a list of blocks) into the messages a reader sees: the text of each visitor and bot turn, tool calls and
    /// tool results left out.
    /// </summary>
    public static class LeadBotChatTranscript
    {
        public static List<LeadBotChatMessage> ToDisplayMessages(JArray aMessages)
        {
            var lResult = new List<LeadBotChatMessage>();
            if (aMessages == null) return lResult;
            foreach (JObject lMessage in aMessages.OfType<JObject>())
            {
                string lText = TextOf(lMessage["content"]);
                if (string.IsNullOrWhiteSpace(lText)) continue;
                lResult.Add(new LeadBotChatMessage
                {
                    IsVisitor = (string)lMessage["role"] == "user",
                    Text = lText.Trim()
                });
            }
            return lResult;
        }

        private static string TextOf(JToken aContent)
        {
            if (aContent == null) return string.Empty;
            if (aContent.Type == JTokenType.String) return (string)aContent;
            if (aContent is JArray lBlocks)
            {
                return string.Join("\n", lBlocks.OfType<JObject>()
                    .Where(b => (string)b["type"] == "text")
                    .Select(b => (string)b["text"] ?? string.Empty));
            }
            return string.Empty;
        }
    }
}
