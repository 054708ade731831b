namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
  /// <summary>
  /// A member this campaign was sent to, with what the member did afterwards.
  /// </summary>
  public class MailCampaignRecipient
  {
    /// <summary>
    /// Filled from the third result set, which is only read when recipients were requested.
    /// </summary>
    public int MemberId { get; set; }
    public string FullName { get; set; }
    public string EmailAddress { get; set; }
    public System.DateTime? SentOn { get; set; }

    /// <summary>
    /// Null means no open was recorded; HasOpened is derived from this.
    /// </summary>
    public System.DateTime? ReadOn { get; set; }

    public bool WasOnline { get; set; }

    public bool DidCheckIn { get; set; }
    public bool DidReserve { get; set; }

    public bool DidSubscribe { get; set; }

    /// <summary>Brand new subscription only.</summary>
    public bool DidSubscribeNew { get; set; }

    public bool DidPurchase { get; set; }
    public bool DidWebshop { get; set; }
    /// <summary>
    /// A null spent column reads as 0, so this is never null.
    /// </summary>
    public decimal Spent { get; set; }

    /// <summary>
    /// Only known when the mailing carries a web form; null when the column was not returned.
    /// </summary>
    public bool? DidOpenForm { get; set; }

    /// <summary>
    /// Null both when the column is absent and when the stored value is null.
    /// </summary>
    public bool? DidFillForm { get; set; }

    public bool HasOpened => this.ReadOn.HasValue;
  }
}
