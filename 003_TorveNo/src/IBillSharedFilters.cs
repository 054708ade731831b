namespace TorveNo
{
    /// <summary>
    /// The filters that the receipt search and the payment search share, so switching between the two keeps them.
    /// </summary>
    public interface IBillSharedFilters
    {
        string BillId { get; set; }
        string MemberOp { get; set; }
        string MemberId { get; set; }
        string MemberId2 { get; set; }
        PeriodSelection BookDate { get; }
        bool HasSearched { get; }
        bool HasRowEdits { get; }
    }
}
