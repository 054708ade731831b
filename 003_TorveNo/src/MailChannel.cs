namespace TorveNo
{
    // The channel a message goes out on.
    public enum MailChannel { Email, Sms, Push }
}
