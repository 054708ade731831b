namespace TorveNo
{
    // The folders of the mail screen.
    public enum MailFolder { Inbox, Sent, Outbox, Chats }
}
