using System;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// One reactivation conversation: the opening win back message and everything
    /// after it, on whatsapp or on sms in a natural dialogue.
    /// </summary>
    public class AgentThread
    {
        public int ThreadId { get; set; }
        public int OwnerId { get; set; }
        public AgentChannel Channel { get; set; }
        public string Address { get; set; } = "";
        public int? MemberId { get; set; }
        public int? SaleId { get; set; }
        public string ConversationId { get; set; }
        public int? AutomationId { get; set; }
        public int? RunId { get; set; }
        public string NodeId { get; set; }
        public AgentThreadStatus Status { get; set; }
        public AgentOutcome Outcome { get; set; }
        public DateTime OpenedOn { get; set; }
        public DateTime? LastInboundOn { get; set; }
        public DateTime? LastOutboundOn { get; set; }
        public DateTime? WindowUntil { get; set; }
        public int Turns { get; set; }
        public int? HandedOverEmpId { get; set; }
        public DateTime? HandedOverOn { get; set; }
        public DateTime? ClosedOn { get; set; }
        public string CloseReason { get; set; }
        public string PendingReply { get; set; }
        public DateTime? PendingReplyOn { get; set; }

        /// <summary>
        /// Only Open counts. Any other status, such as handed over or closed, is not open.
        /// </summary>
        public bool IsOpen => Status == AgentThreadStatus.Open;

        /// <summary>
        /// Whether the conversation is a chatbot WhatsApp conversation.
        /// </summary>
        public bool FromChatbot => LeadBotWhatsApp.IsWhatsAppConversation(ConversationId);

        /// <summary>
        /// A free text message only counts when the 24 hour window is open. A sms
        /// never needs one.
        /// </summary>
        public bool FreeTextAllowed(DateTime aNow)
        {
            // The window end is exclusive. At exactly WindowUntil, free text is no longer allowed,
            // and without any inbound message it is never allowed.
            if (Channel == AgentChannel.WhatsApp)
                return WindowUntil.HasValue && WindowUntil.Value > aNow;

            // Every channel other than WhatsApp always allows free text.
            return true;
        }
    }

    /// <summary>
    /// A conversation as shown on the overview page.
    /// </summary>
    public class AgentThreadOverview
    {
        public int ThreadId { get; set; }
        public AgentChannel Channel { get; set; }
        public string Address { get; set; } = "";
        public int? MemberId { get; set; }
        public string MemberName { get; set; } = "";
        public int? SaleId { get; set; }
        public string ConversationId { get; set; }
        public string AutomationName { get; set; } = "";
        public AgentThreadStatus Status { get; set; }
        public AgentOutcome Outcome { get; set; }
        public DateTime OpenedOn { get; set; }
        public DateTime? LastInboundOn { get; set; }
        public int Turns { get; set; }
        /// <summary>
        /// The cost is summed per conversation for the overview.
        /// </summary>
        public decimal CostUsd { get; set; }
    }

    /// <summary>
    /// One bubble of the conversation view.
    /// </summary>
    public class AgentThreadMessage
    {
        public DateTime On { get; set; }
        public AgentMessageFrom From { get; set; }
        public string Text { get; set; } = "";
        public string Sender { get; set; } = "";
        public AgentChannel Channel { get; set; }
        public int? EmployeeId { get; set; }
        /// <summary>
        /// Pending and Failed mark the delivery state of an outbound bubble. IsOpening marks the
        /// stored opening so the view can show it apart.
        /// </summary>
        public bool Pending { get; set; }
        public bool Failed { get; set; }
        public bool IsOpening { get; set; }
    }
}
