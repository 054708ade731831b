namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The total of one pay method in a ledger line, with the account it is booked on; Unmapped
    /// when the pay method has no account and the suspense account is used.
    /// </summary>
    public class RevenueLedgerPayLine
    {
        public int PayId { get; set; }
        public string Description { get; set; } = string.Empty;
        public string Account { get; set; } = string.Empty;
        public decimal Amount { get; set; }
        public bool Unmapped { get; set; }
    }

    /// <summary>
    /// Count and total of the lines of one revenue group.
    /// </summary>
    public class RevenueInvoicedGroupCount
    {
        public int RevenueId { get; set; }
        public string Name { get; set; } = string.Empty;
        public int Count { get; set; }
        public decimal Amount { get; set; }
    }
}
