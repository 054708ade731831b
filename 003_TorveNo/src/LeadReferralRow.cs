namespace TorveNo
{
    /// <summary>A lead referred by the open lead: its id, name, status text, result and whether it is finished.</summary>
    public class LeadReferralRow
    {
        public int SaleId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Status { get; set; }
        public string Result { get; set; }
        public bool Finished { get; set; }

        public string Name => ((FirstName ?? string.Empty) + " " + (LastName ?? string.Empty)).Trim();
    }
}
