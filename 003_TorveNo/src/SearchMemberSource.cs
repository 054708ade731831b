namespace TorveNo
{
    // The searches whose results can filter another search on their members.
    public enum SearchMemberSource { Members, Subscriptions, CheckIns, Reservations, Invoices, Sales }
}
