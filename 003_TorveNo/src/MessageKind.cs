namespace TorveNo
{
    // What MessageComposer sends: an e-mail or an SMS.
    public enum MessageKind { Email, Sms }
}
