namespace TorveNo
{
    // The date ranges the mail screen offers.
    public enum MailRange { Today, Yesterday, ThisWeek, ThisMonth, LastMonth, Custom }
}
