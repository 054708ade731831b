namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
  /// <summary>
  /// One column of the comparison. Null days means the whole period since sending.
  /// </summary>
  public class MailCampaignPeriod
  {
    /// <summary>
    /// Days is passed as null for the whole period since sending, otherwise a count of days.
    /// </summary>
    public MailCampaignPeriod(System.Nullable<int> aDays, string aResourceKey, string aFallback)
    {
      this.Days = aDays;
      this.ResourceKey = aResourceKey;
      this.Fallback = aFallback;
    }

    public System.Nullable<int> Days { get; }
    public string ResourceKey { get; }
    public string Fallback { get; }
  }
}
