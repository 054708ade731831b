using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer;

public class RevenueOverviewModel
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public DateTime PreviousFrom { get; set; }
    public DateTime PreviousTo { get; set; }
    public int OwnerId { get; set; }

    public List<RevenueGroupLine> Groups { get; set; } = new();
    public List<RevenueVatLine> VatLines { get; set; } = new();
    public List<RevenuePayLine> PayLines { get; set; } = new();
    public List<RevenueBankBatchLine> BankBatches { get; set; } = new();
    public RevenueSeriesView View { get; set; }
    public RevenueKpi Kpi { get; set; }
    public RevenueReconciliation Reconciliation { get; set; }
    public RevenueCashBlock Cash { get; set; }
    // Balance of the cash registers.
    public RevenueBalanceBlock Balance { get; set; }
    public RevenueDoubleCount DoubleCount { get; set; }
    // Sales split by whether an invoice or receipt exists for them.
    public RevenueInvoicedBlock Invoiced { get; set; }
    // Refunds and credit notes booked in the period.
    public RevenueRefundBlock Refunds { get; set; }
    // What has been booked onto member balances, what has been spent from
    // them, and what is left.
    public RevenueClubBalanceBlock ClubBalance { get; set; }
    // Gift vouchers: what sold, what has come in for them since and what is
    // still open.
    public RevenueCouponBlock Coupons { get; set; }
    public bool HasSales
    {
        // Counts as having sales when there are group lines or pay lines, or when the headline
        // figure is non-zero even though both lists are empty.
        get { return Groups.Count > 0 || PayLines.Count > 0 || (Kpi != null && Kpi.Incl != 0); }
    }
}

public class RevenueInvoicedBlock
{
    public decimal Invoiced { get; set; }
    public decimal NotInvoiced { get; set; }
    public int InvoicedCount { get; set; }
    public int NotInvoicedCount { get; set; }
    public decimal Total { get { return Invoiced + NotInvoiced; } }
    public decimal InvoicedShare
    {
        // Percentage rounded to one decimal, zero when nothing was sold. For example 750 invoiced
        // out of 1,000 gives 75.0.
        get { return Total == 0 ? 0 : Math.Round(Invoiced / Total * 100, 1); }
    }
}

public class RevenueDoubleCount
{
    public int Count { get; set; }
    public decimal Amount { get; set; }
}

public class RevenueRefundBlock
{
    // What the sales behind the refunds came to, so the figure can be read
    // against turnover.
    public decimal Gross { get; set; }
    public decimal RefundAmount { get; set; }
    public int RefundCount { get; set; }
    public decimal CreditNoteAmount { get; set; }
    public int CreditNoteCount { get; set; }
    // Refunds plus credit notes.
    public decimal Net { get; set; }
}

public class RevenueClubBalanceBlock
{
    // Money that went onto balances in the period.
    public decimal LoadedIn { get; set; }
    // What was taken off them in the same period.
    public decimal Used { get; set; }
    // What the balances hold now.
    public decimal Outstanding { get; set; }
}

public class RevenueCouponBlock
{
    public int SoldCount { get; set; }
    public decimal SoldAmount { get; set; }
    public decimal Redeemed { get; set; }
    // What expired unused in the period.
    public decimal Expired { get; set; }
    // What the open vouchers are still worth.
    public decimal Outstanding { get; set; }
}

public class RevenueCouponSales
{
    public int WebshopCount { get; set; }
    public decimal WebshopAmount { get; set; }
    public int DeskCount { get; set; }
    public decimal DeskAmount { get; set; }
    public int RedeemedLines { get; set; }
    /// <summary>
    /// Each entry holds a day, the number sold and the amount.
    /// </summary>
    public List<ValueTuple<DateTime, int, decimal>> PerDay { get; set; }
        = new List<ValueTuple<DateTime, int, decimal>>();
    /// <summary>
    /// Each entry holds a face value and how many were sold at it.
    /// </summary>
    public List<ValueTuple<decimal, int>> PerFaceValue { get; set; }
        = new List<ValueTuple<decimal, int>>();
    // The same window a year earlier.
    public int PreviousSoldCount { get; set; }
    public decimal PreviousSoldAmount { get; set; }
    public RevenueCouponBlock Block { get; set; } = new RevenueCouponBlock();
}

public class RevenueBankBatchLine
{
    public int Id { get; set; }
    public string Reference { get; set; } = string.Empty;
    public DateTime ExecutedOn { get; set; }
    public decimal Offered { get; set; }
    public int OfferedMembers { get; set; }
    public decimal Rejected { get; set; }
    public int RejectedMembers { get; set; }
    /// <summary>
    /// Whatever the bank rejected is taken off what was offered. Offering 5,000 with 300 rejected
    /// gives 4,700 collected.
    /// </summary>
    public decimal Collected { get { return Offered - Rejected; } }
    /// <summary>
    /// Clamped at zero, so a rejected count above the offered count never shows a negative number
    /// of members.
    /// </summary>
    public int CollectedMembers { get { return Math.Max(0, OfferedMembers - RejectedMembers); } }
    public bool IsOpen { get; set; }
}

public class RevenueSaleLine
{
    public int Id { get; set; }
    public DateTime CreatedOn { get; set; }
    public decimal Amount { get; set; }
    public int PayId { get; set; }
    /// <summary>
    /// Null when no invoice is linked to the sale.
    /// </summary>
    public int? InvoiceId { get; set; }
    public int RevenueId { get; set; }
    public string MemberName { get; set; } = string.Empty;
    public string ItemName { get; set; } = string.Empty;
    public string PayName { get; set; } = string.Empty;
    public string InvoicedVia { get; set; } = string.Empty;
    public string RevenueName { get; set; } = string.Empty;
}
