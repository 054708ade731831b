namespace TorveNo
{
    /// <summary>
    /// What a terminal payment through TerminalGateway gave: paid or not, the card brand and number,
    /// and the id of the terminal transaction that was booked.
    /// </summary>
    public class TerminalResult
    {
        public bool Paid { get; set; }
        public string Brand { get; set; } = string.Empty;
        public string Card { get; set; } = string.Empty;
        public int? TransactionId { get; set; }
    }
}
