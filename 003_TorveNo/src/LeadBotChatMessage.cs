namespace TorveNo
{
    /// <summary>One message of a lead bot conversation as shown on screen: by the visitor or by the bot.</summary>
    public sealed class LeadBotChatMessage
    {
        public bool IsVisitor { get; set; }
        public string Text { get; set; } = string.Empty;
    }
}
