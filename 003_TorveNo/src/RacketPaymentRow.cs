namespace TorveNo;

/// <summary>One row of the racket panel's payment history.</summary>
internal sealed class RacketPaymentRow
{
    /// <summary>
    /// Null when the row is not tied to a stored payment; the text properties then carry what is
    /// shown.
    /// </summary>
    public Drabezo.TorveNo.BusinessLayer.MemberPayment? Payment { get; set; }
    public string Method { get; set; } = "";
    public string AmountText { get; set; } = "";
    public string Detail { get; set; } = "";
    public string MemberLabel { get; set; } = "";
}
