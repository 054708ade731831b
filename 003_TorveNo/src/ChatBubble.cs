/*
 * Turns chat messages into display bubbles. Each message's text has its [[options:...]] and
 * [[form:...]] markers cut out by a regex, the pipe-separated items inside them become chips, and
 * runs of leftover blank lines are collapsed. From skips null or blank messages and drops any
 * bubble left with neither text nor chips. Form items are shown as labels, with underscores turned
 * into spaces and the first letter capitalised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The message with the structured markers stripped out and the chips
    /// they carried collected alongside it.
    /// </summary>
    public sealed class ChatBubble
    {
        /// <summary>[[options:English|Nederlands]] / [[form:name|E-mail]]</summary>
        private static readonly Regex mMarker = new Regex(
            @"\[\[\s*(options|form)\s*:([^\]]*)\]\]",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public string Text { get; private set; } = string.Empty;

        public List<string> Chips { get; } = new List<string>();

        public bool IsVisitor { get; private set; }

        public bool HasChips
        {
            get { return Chips.Count > 0; }
        }

        public static List<ChatBubble> From(IEnumerable<LeadBotChatMessage> aMessages)
        {
            // Null input gives an empty list. A message made only of a marker with no usable items
            // strips down to nothing and is dropped by the last filter.
            return (aMessages ?? Enumerable.Empty<LeadBotChatMessage>())
                .Where(m => !String.IsNullOrWhiteSpace(m?.Text))
                .Select(Create)
                .Where(b => b.Text.Length > 0 || b.HasChips)
                .ToList();
        }

        private static ChatBubble Create(LeadBotChatMessage aMessage)
        {
            ChatBubble lBubble = new ChatBubble() { IsVisitor = aMessage.IsVisitor };

            string lText = mMarker.Replace(aMessage.Text, m =>
            {
                // The evaluator returns an empty string, so each marker disappears from the text
                // while its items are added in order of appearance, across every marker in the
                // message. Blank items such as the one in "[[options:A| |B]]" are skipped.
                bool lForm = m.Groups[1].Value.Equals("form", StringComparison.OrdinalIgnoreCase);
                foreach (string s in m.Groups[2].Value.Split('|').Select(s => s.Trim()).Where(s => s.Length > 0))
                {
                    lBubble.Chips.Add(lForm ? FieldLabel(s) : s);
                }
                return String.Empty;
            });

            //removing whole marker lines leaves their newlines behind
            lBubble.Text = Regex.Replace(lText, @"\n{3,}", "\n\n").Trim();
            return lBubble;
        }

        private static string FieldLabel(string aKey)
        {
            // Example: "first_name" becomes "First name". A key made only of underscores trims to
            // empty and is returned unchanged.
            string lText = aKey.Replace('_', ' ').Trim();
            return lText.Length == 0 ? aKey : Char.ToUpper(lText[0]) + lText.Substring(1);
        }
    }
}
