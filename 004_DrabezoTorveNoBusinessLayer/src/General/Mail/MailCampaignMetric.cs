namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
  /// <summary>
  /// One statistic for one mailing, as returned by the stored procedure.
  /// </summary>
  public class MailCampaignMetric
  {
    public string Code { get; set; }
    public int Members { get; set; }
    public int Opened { get; set; }
    public int NotOpened { get; set; }
    public System.Nullable<decimal> Amount { get; set; }

    /// <summary>Share of the mailed members, in percent.</summary>
    public double Share { get; set; }

    /// <summary>
    /// Example: code "CHECKIN" gives key "lblmailstatscheckin".
    /// </summary>
    public string LabelResourceKey => "lblmailstats" + (this.Code ?? string.Empty).ToLowerInvariant();
    /// <summary>
    /// For check-ins and reservations Amount holds a count, not money.
    /// </summary>
    public bool AmountIsCount => string.Equals(this.Code, "CHECKIN", System.StringComparison.OrdinalIgnoreCase) || string.Equals(this.Code, "RESERVATION", System.StringComparison.OrdinalIgnoreCase);
  }
}
