/*
 * Plain data shapes for a membership quote. Quote lines carry a kind, label, amount, part, day
 * counts, period dates and an optional percentage. Each card describes one membership, with its
 * list, status and charged price, a pro-rata amount with its day counts, the chosen options, and a
 * discount, including one for the next period.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class MembershipQuoteLine
  {
    public MembershipQuoteLineKind Kind { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public MembershipQuotePart Part { get; set; }
    public int DaysLeft { get; set; }
    public int DaysInPeriod { get; set; }
    public DateTime? From { get; set; }
    public DateTime? To { get; set; }
    public decimal? Percentage { get; set; }
  }

  public class MembershipQuoteOption
  {
    public string Name { get; set; } = string.Empty;
    public decimal Price { get; set; }
  }

  /// <summary>
  /// DaysLeft and DaysInPeriod hold the same kind of day counts as the quote line fields, next to
  /// the ProRata amount.
  /// </summary>
  public class MembershipQuoteCard
  {
    public string Name { get; set; } = string.Empty;
    public bool IsMain { get; set; }
    public bool Recurring { get; set; }
    public decimal ListPrice { get; set; }
    public decimal StatusPrice { get; set; }
    public decimal Price { get; set; }
    public decimal ProRata { get; set; }
    public bool ProRataIncludesOptions { get; set; }
    public int DaysLeft { get; set; }
    public int DaysInPeriod { get; set; }
    public DateTime Begin { get; set; }
    /// <summary>
    /// Initialised to an empty list, so code can add options to a new card without creating the
    /// list.
    /// </summary>
    public List<MembershipQuoteOption> Options { get; set; } = new List<MembershipQuoteOption>();
    public decimal Option { get; set; }
    public decimal Discount { get; set; }
    public decimal? DiscountPercentage { get; set; }
    public string DiscountName { get; set; } = string.Empty;
    public decimal Total { get; set; }
    public bool DiscountAlsoOnFirstFullPeriod { get; set; }
    public decimal NextDiscount { get; set; }
  }
}
