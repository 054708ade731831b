using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Context carried through LeadBot's tool calls and prompt building: the responding club,
    // whether several clubs are involved, and the state of the conversation.
    public class LeadBotToolContext
    {
        public ConnectedUser ConnectedUser;
        public int ClubId;
        public LeadBotFactory Factory;
        /// <summary>
        /// MultiClub is true when several clubs are involved in the conversation.
        /// </summary>
        public bool MultiClub;
        // True once the visitor has chosen a specific location.
        public bool LocationConfirmed;

        /// <summary>
        /// The visitor's conversation.
        /// </summary>
        public AssistantConversation Conversation;

        /// <summary>
        /// Clubs already handled in this conversation.
        /// </summary>
        public HashSet<int> HandledClubIds;

        public bool IsPreview;

        /// <summary>
        /// When set, the club's chatbot-leads switch is skipped and only AllowSales counts.
        /// </summary>
        public bool IgnoreChatbotLeadSwitch;

        /// <summary>True if this club accepts chatbot leads - the club's own on/off
        /// switch plus the general AllowSales gate, except when IgnoreChatbotLeadSwitch
        /// is set, where only AllowSales counts.</summary>
        public bool LeadsAllowed()
        {
            // In this branch the club's own chatbot-leads switch is not checked. An unknown club
            // id counts as not allowed.
            if (this.IgnoreChatbotLeadSwitch)
            {
                Club club = this.ConnectedUser.Clubs.FindByClubId(this.ClubId);
                return club != null && club.AllowSales;
            }
            // In the normal case the factory decides, combining the club's switch with AllowSales.
            return this.Factory.AllowLeads(this.ClubId);
        }
    }
}
