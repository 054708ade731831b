using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Mollie;

/// <summary>
/// One scheduled card charge for a member.
/// </summary>
public sealed class CardChargeRow
{
    /// <summary>
    /// Rows are charged per member and pay sequence; OwnerId records which location sells the item,
    /// so charges can be split per location.
    /// </summary>
    public int Id { get; set; }
    public int PaySequence { get; set; }
    public int MemberId { get; set; }
    /// <summary>multi-location: the location that sells this package/course/membership (paysequence.ownerid).</summary>
    public int OwnerId { get; set; }
    public int? MandateRowId { get; set; }
    public decimal Amount { get; set; }
    public DateTime ChargeDate { get; set; }
    public DateTime? NotifiedOn { get; set; }
    /// <summary>
    /// Attempt counts charge tries; byte caps it at 255, and RetryOn holds the time of the next
    /// try.
    /// </summary>
    public byte Attempt { get; set; }
    public DateTime? RetryOn { get; set; }
    public string PaymentId { get; set; }
    public CardChargeStatus Status { get; set; }
    public string FailureReason { get; set; }
}
