namespace TorveNo
{
    // A search period: named periods, the Separator label between them and the dated ones, and the
    // periods that carry FROM/TO dates.
    public enum SearchPeriod
    {
        None, Today, Yesterday, ThisWeek, ThisMonth, LastMonth, ThisYear, Month, Expired, Separator,
        Before, Since, OnDate, Custom
    }
}
