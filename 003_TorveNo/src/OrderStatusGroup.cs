namespace TorveNo
{
    // The groups the web order statuses fall in.
    public enum OrderStatusGroup { Open, Paid, Failed }
}
