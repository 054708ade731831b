using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer;

// Three calendar years of the same window, one column per year. The point is
// that a dip stands out against the years on either side instead of against a
// single number that might itself be unusual.
public class RevenueComparisonModel
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public bool YearToDate { get; set; }
    /// <summary>
    /// Three columns, ordered the same way as every per-year array below, so index i means the same
    /// year everywhere.
    /// </summary>
    public int[] Years { get; set; } = new int[3];
    // The date range that is actually compared, per year.
    public (DateTime, DateTime)[] Windows { get; set; } = new (DateTime, DateTime)[3];
    public List<RevenueComparisonRow> Rows { get; set; } = new();
    // Column totals.
    public decimal[] Totals { get; set; } = new decimal[3];
    /// <summary>
    /// Null when there is no comparable figure to measure against.
    /// </summary>
    public decimal? TotalDelta { get; set; }
    public List<RevenueMonthCompare> Months { get; set; } = new();
    /// <summary>
    /// Only the rows decide this, so all-zero totals with rows present still count as data.
    /// </summary>
    public bool HasData { get { return Rows.Count > 0; } }
}

public class RevenueComparisonRow
{
    public int Id { get; set; }
    public string Description { get; set; } = string.Empty;
    // Sales only, no VAT: what the club actually earned in the period.
    public decimal[] Excl { get; set; } = new decimal[3];
    // Newest against the two years before it.
    public decimal? Delta { get; set; }
}

// One month of the last two windows laid out the same way.
public class RevenueMonthCompare
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int FirstDay { get; set; }
    public int LastDay { get; set; }
    /// <summary>
    /// Set when the month is only partly covered by the window, so that from FirstDay to LastDay is
    /// less than a full month.
    /// </summary>
    public bool IsPartial { get; set; }
    public decimal Previous { get; set; }
    public decimal Current { get; set; }
}

// Turnover per club over three years.
public class RevenueClubsModel
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int[] Years { get; set; } = new int[3];
    public List<RevenueClubRow> Clubs { get; set; } = new();
    /// <summary>
    /// Indexed the same way as Years.
    /// </summary>
    public decimal[] Totals { get; set; } = new decimal[3];
    public decimal? TotalDelta { get; set; }
    public decimal VatTotal { get; set; }
    // The strongest rise on the year before and the sharpest fall.
    public RevenueClubRow Strongest { get; set; }
    /// <summary>
    /// Either of these may be null when no club rose or fell.
    /// </summary>
    public RevenueClubRow BiggestDrop { get; set; }
    public bool HasData { get { return Clubs.Count > 0; } }
}

public class RevenueClubRow
{
    public int Id { get; set; }
    public int Rank { get; set; }
    // Palette position shared with the legend, the bars and the pie.
    public int ColourIndex { get; set; }
    public string Name { get; set; } = string.Empty;
    public decimal[] Excl { get; set; } = new decimal[3];
    // Whether the club sold anything.
    public bool[] HasData { get; set; } = new bool[3];
    public decimal Vat { get; set; }
    public decimal? Delta { get; set; }
    /// <summary>
    /// The club's part of the total turnover.
    /// </summary>
    public decimal Share { get; set; }
    // The groups that drove it.
    public List<RevenueGroupLine> TopGroups { get; set; } = new();
}

// The columns mirror the book headings, which is why the details are flat
// rather than nested.
public class RevenueExportRow
{
    public DateTime Month { get; set; }
    public string Club { get; set; } = string.Empty;
    public int ClubId { get; set; }
    public string Section { get; set; } = string.Empty;
    public int SectionOrder { get; set; }
    public string Item { get; set; } = string.Empty;
    /// <summary>
    /// Nullable so a heading row can carry no amounts at all.
    /// </summary>
    public decimal? Excl { get; set; }
    public decimal? Incl { get; set; }
    public decimal? Vat { get; set; }
}

// A month of sales, one row per bookkeeping entry.
public class RevenueLedgerBooking
{
    public DateTime Month { get; set; }
    public string Club { get; set; } = string.Empty;
    public int ClubId { get; set; }
    public string SalesDocNo { get; set; } = string.Empty;
    public string MemorialDocNo { get; set; } = string.Empty;
    public DateTime BookingDate { get; set; }
    public decimal Excl { get; set; }
    public decimal Vat { get; set; }
    public decimal Incl { get; set; }
    public decimal PaySum { get; set; }
    /// <summary>
    /// Positive when the sales come to more than the payments booked against them. Zero means the
    /// two sides of the booking agree.
    /// </summary>
    public decimal Difference { get { return Incl - PaySum; } }
    // What was sold, and how it split by VAT rate on the invoice lines.
    public List<RevenueLedgerSalesLine> SalesLines { get; set; } = new();
    public List<RevenueLedgerVatLine> VatLines { get; set; } = new();
    // How it was paid, the side that has to match the sales.
    public List<RevenueLedgerPayLine> PayLines { get; set; } = new();
}

public class RevenueLedgerSalesLine
{
    public string Description { get; set; } = string.Empty;
    public string Account { get; set; } = string.Empty;
    public bool Invoiced { get; set; }
    public int GroupId { get; set; }
    public decimal Rate { get; set; }
    public decimal Excl { get; set; }
    public decimal Vat { get; set; }
    public decimal Incl { get; set; }
    /// <summary>
    /// Set for lines whose group has no ledger account linked to it.
    /// </summary>
    public bool Unmapped { get; set; }
}

public class RevenueLedgerVatLine
{
    public decimal Rate { get; set; }
    public decimal Base { get; set; }
    public decimal Vat { get; set; }
}

// Membership revenue split by the type attached to the membership itself,
// rather than by the price group the line was booked against.
public class RevenueMembershipTypesModel
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int[] Years { get; set; } = new int[3];
    public List<RevenueMembershipTypeRow> Rows { get; set; } = new();
    // Lines with no membership type at all, kept apart rather than dropped.
    public RevenueMembershipTypeRow Unassigned { get; set; }
    public decimal[] TotalExcl { get; set; } = new decimal[3];
    public int[] TotalCount { get; set; } = new int[3];
    public decimal? TotalDeltaExcl { get; set; }
    /// <summary>
    /// Nullable because a delta cannot be given when the earlier years have nothing to compare
    /// with.
    /// </summary>
    public decimal? TotalDeltaCount { get; set; }
    // What the unassigned lines are made of, one row per article.
    public List<RevenueUnassignedArticle> UnassignedArticles { get; set; } = new();

    public bool HasData
    {
        get
        {
            // Unassigned lines alone count as data only when one of the years holds a non-zero
            // amount, so an empty placeholder row does not make the page look filled.
            return Rows.Count > 0 || (Unassigned != null && Unassigned.Excl
                .Any(v => v != 0));
        }
    }
}

// An article sold with nothing in the membership type field.
public class RevenueUnassignedArticle
{
    public int ItemId { get; set; }
    public int RevenueId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string RevenueName { get; set; } = string.Empty;

    public decimal[] Excl { get; set; } = new decimal[3];
    /// <summary>
    /// Line count per year, indexed like the Excl amounts next to it.
    /// </summary>
    public int[] Lines { get; set; } = new int[3];
}

public class RevenueMembershipTypeRow
{
    public int Id { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal[] Excl { get; set; } = new decimal[3];
    public int[] Count { get; set; } = new int[3];
    public decimal? DeltaExcl { get; set; }
    public decimal? DeltaCount { get; set; }
}

// What was sold, rather than what was booked against an account.
public class RevenueItemSale
{
    public int ItemId { get; set; }
    public string Name { get; set; } = string.Empty;
    public int RevenueId { get; set; }
    public string RevenueName { get; set; } = string.Empty;
    public int Quantity { get; set; }
    public decimal Incl { get; set; }
    public decimal Excl { get; set; }
    public int Lines { get; set; }
    /// <summary>
    /// Null when the lines do not share a single rate.
    /// </summary>
    public decimal? VatRate { get; set; }
    // Month or week start for the series, null for the plain total.
    public DateTime? BucketDate { get; set; }
    /// <summary>
    /// Week or month number that goes with BucketDate, null in the same cases.
    /// </summary>
    public int? BucketNumber { get; set; }
    // Who entered the lines.
    public string Seller { get; set; } = string.Empty;
}

public class RevenueMembershipTypeOption
{
    public int Id { get; set; }
    public string Description { get; set; } = string.Empty;
    public int SubType { get; set; }
}

// The numbers at the top of the page: the period's turnover and the same
// window a year ago, so what is shown is not just a figure with nothing to
// weigh it against.
public class RevenueKpi
{
    public decimal Excl { get; set; }
    public decimal Incl { get; set; }
    public decimal Vat { get; set; }
    public int Days { get; set; }
    public decimal DayAverage { get; set; }

    // The same window a year earlier.
    public decimal PreviousExcl { get; set; }
    public decimal PreviousIncl { get; set; }
    public decimal PreviousVat { get; set; }
    public decimal PreviousDayAverage { get; set; }
    /// <summary>
    /// Marks a period short enough that the day average says little.
    /// </summary>
    public bool ShortPeriod { get; set; }
    public decimal? DeltaExcl { get; set; }
    public decimal? DeltaIncl { get; set; }
    public decimal? DeltaVat { get; set; }
    /// <summary>
    /// Each delta stays null when the year before has no figure to compare with.
    /// </summary>
    public decimal? DeltaDay { get; set; }
    public List<RevenueSeriesPoint> Sparkline { get; set; } = new();
}

public class RevenueSeriesPoint
{
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public decimal Incl { get; set; }
    public decimal Excl { get; set; }
    public decimal Vat { get { return Incl - Excl; } }
    /// <summary>
    /// Both ends count, so a window from the 1st to the 7th is 7 days.
    /// </summary>
    public int Days { get { return (To - From).Days + 1; } }
    public decimal DayAverage
    {
        // Rounded to cents. For example 700 incl over 7 days gives 100.00, and an inverted range
        // gives 0.
        get { return Days <= 0 ? 0 : Math.Round(Incl / Days, 2); }
    }
    // The period itself, as opposed to the same week a year ago or the rest
    // of the table.
    public bool Current { get; set; }
}

public class RevenueGroupLine
{
    public int Id { get; set; }
    public string Description { get; set; } = string.Empty;
    // Sales only. This is what is sold during the period, not money taken.
    public decimal Total { get; set; }
    // Difference against the same date range one year earlier. Null when
    // there is no comparable figure.
    public decimal? Delta { get; set; }
    // Part of the total that has an invoice or receipt behind it.
    public decimal Invoiced { get; set; }
    /// <summary>
    /// Always derived, so it never drifts out of step with Total and Invoiced.
    /// </summary>
    public decimal NotInvoiced { get { return Total - Invoiced; } }
}

public class RevenueVatLine
{
    public decimal Rate { get; set; }
    public decimal Incl { get; set; }
    public decimal Excl { get; set; }
    public decimal Vat { get; set; }
    public decimal Share { get; set; }
}

public class RevenuePayLine
{
    public int PayId { get; set; }
    public string Description { get; set; } = string.Empty;
    public string ImageHash { get; set; } = string.Empty;
    public decimal Total { get; set; }
    public int Count { get; set; }
    public bool IsRevenue { get; set; }
    public bool IsCoupon { get; set; }
    public bool OpensDrawer { get; set; }
}

public class RevenueReconciliation
{
    public decimal Incl { get; set; }
    public decimal PaySum { get; set; }
    public decimal Diff { get; set; }

    /// <summary>
    /// Exact match only; even one cent of difference fails.
    /// </summary>
    public bool IsOk { get { return Diff == 0; } }
}

public class RevenueCashBlock
{
    public decimal In { get; set; }
    public decimal Out { get; set; }
    public int Count { get; set; }
    /// <summary>
    /// Out is added rather than subtracted, so outgoing amounts are expected to be stored as
    /// negatives. In 500 with Out −120 gives a net of 380.
    /// </summary>
    public decimal Net { get { return In + Out; } }
}

public class RevenueBalanceBlock
{
    public decimal? Start { get; set; }
    public DateTime? StartDate { get; set; }
    public decimal CashReceived { get; set; }
    public decimal Mutations { get; set; }
    public decimal? End { get; set; }
    public DateTime? EndDate { get; set; }

    // What the drawer should come to: where it stood, what went in and what
    // was taken out or put back by hand.
    public decimal Expected { get {
        // A missing start count is taken as zero. Start 200, cash 350 and mutations −50 give 500
        // expected.
        return Start.GetValueOrDefault() + CashReceived + Mutations; } }
    /// <summary>
    /// True when there is a count at either the start or the end. The end figure can then be
    /// checked against Expected.
    /// </summary>
    public bool HasRegister { get { return StartDate.HasValue || EndDate.HasValue; } }
    public List<RevenueRegisterBalance> Registers { get; set; }
        = new List<RevenueRegisterBalance>();
    public List<RevenueBalanceDay> Days { get; set; } = new List<RevenueBalanceDay>();
    // More than one register row in the period, in which case the header
    // figures above are a sum.
    public bool PerRegister { get { return Registers.Count > 1; } }
    public decimal CashOutsideRegisters { get; set; }
    public decimal MutationsOutsideRegisters { get; set; }
    public bool HasOutsideRegisters { get {
        // Cash and mutations that were not tied to any register, shown apart from the register
        // rows.
        return CashOutsideRegisters != 0 || MutationsOutsideRegisters != 0; } }
}

// One day of register activity.
public class RevenueBalanceDay
{
    public DateTime Date { get; set; }
    public List<RevenueRegisterBalance> Registers { get; set; }
        = new List<RevenueRegisterBalance>();
    public decimal CashOutsideRegisters { get; set; }
    public decimal MutationsOutsideRegisters { get; set; }
    public bool HasOutsideRegisters { get {
        return CashOutsideRegisters != 0 || MutationsOutsideRegisters != 0; } }
}

// One day of sales with the registers underneath it.
public class RevenueStatementDay
{
    public DateTime Date { get; set; }
    public decimal Total { get; set; }
    public decimal MoneyIn { get; set; }
    public decimal MoneyOut { get; set; }
    public List<RevenuePayLine> PayLines { get; set; } = new();
    public List<RevenuePayLine> NonRevenuePayLines { get; set; } = new();
    // Null when nothing was counted on the day.
    public RevenueBalanceDay Registers { get; set; }
}

public class RevenueRegisterBalance
{
    public int PosPointId { get; set; }
    public string Name { get; set; }
    public decimal? Start { get; set; }
    public DateTime? StartDate { get; set; }
    public decimal CashReceived { get; set; }
    public decimal Mutations { get; set; }
    public decimal? End { get; set; }
    public DateTime? EndDate { get; set; }

    public decimal Expected { get {
        // Same rule as the overall block, worked out for a single register.
        return Start.GetValueOrDefault() + CashReceived + Mutations; } }
}

// One payment method over the period, for the drill-down behind the payment totals.
public class RevenuePayDetailModel
{
    public int PayId { get; set; }
    public DateTime From { get; set; }
    public DateTime To { get; set; }
    public int OwnerId { get; set; }
    public string Description { get; set; } = string.Empty;
    public string ImageHash { get; set; } = string.Empty;
    public bool IsCoupon { get; set; }
    public int Count { get; set; }
    public decimal Total { get; set; }
    public decimal Average { get; set; }
    // The revenue groups paid with it, largest first.
    public List<RevenueGroupLine> Groups { get; set; } = new();
    public List<RevenueSaleLine> LastLines { get; set; } = new();
}

// The journal bookings of a period, with what could not be mapped to an account.
public class RevenueLedgerResult
{
    public List<RevenueLedgerBooking> Bookings { get; set; } = new();
    public int BookingCount { get; set; }
    public List<string> UnmappedGroups { get; set; } = new();
    public List<string> UnmappedPayMethods { get; set; } = new();
    // The VAT rates that occur in the bookings, ascending.
    public List<decimal> Rates { get; set; } = new();
}
