/*
 * Holds one subscription payment row for a search result list, covering the member, amounts,
 * period, mandate and bank details. Remainder is the only property that raises change
 * notifications, and changing it also notifies RemainderOpen so bound views refresh both. Total is
 * computed from the four amount fields on each read.
 */
using System;

namespace TorveNo
{
  public class SubscriptionSearchRow : ObservableObject
  {
    decimal mRemainder;

    public int PaySequence { get; set; }
    public int MemberId { get; set; }
    public int? ParentMemberId { get; set; }
    public string FullName { get; set; }
    public decimal Amount { get; set; }
    public decimal Options { get; set; }
    public decimal ProRata { get; set; }
    public decimal Discount { get; set; }
    public decimal Remainder
    {
      get { return mRemainder; }
      // RemainderOpen is only notified when Set reports that the value actually changed.
      set { if (Set(ref mRemainder, value, "Remainder")) OnPropertyChanged("RemainderOpen"); }
    }
    /// <summary>
    /// True for any remainder other than zero, negative amounts included.
    /// </summary>
    public bool RemainderOpen { get { return mRemainder != 0m; } }
    public string Subscription { get; set; }
    public DateTime? Begin { get; set; }
    public DateTime? End { get; set; }
    public string Mandate { get; set; }
    public string AccountNumber { get; set; }
    public string BankCompany { get; set; }
    public string VatNumber { get; set; }
    public string Note { get; set; }
    public DateTime? CreatedOn { get; set; }
    public string PayName { get; set; }
    public string Reference { get; set; }
    public DateTime? LastModifiedOn { get; set; }
    public bool AutoExtend { get; set; }
    public DateTime? AutoEnd { get; set; }
    public int? VisitsLeft { get; set; }
    public string CreatedBy { get; set; }
    public int? ContractId { get; set; }
    public string ClubName { get; set; }
    public string Telephone { get; set; }
    public string Mobile { get; set; }
    /// <summary>
    /// Recomputed on each read and never notified, e.g. Amount 50 + Options 10 + ProRata 5 -
    /// Discount 15 = 50.
    /// </summary>
    public decimal Total { get { return Amount + Options + ProRata - Discount; } }
  }
}
