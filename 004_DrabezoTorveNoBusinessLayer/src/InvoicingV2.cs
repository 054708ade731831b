/*
 * Holds shared definitions for invoicing. InvoiceChannel names the outgoing channels and checks
 * them. InvoiceV2 holds static helpers for draft ids and numbers, document-type groups and the
 * default due date, plus SQL CASE fragments that derive an invoice's status code and channel.
 * These fragments use the aliases i, cr and ms and the parameter @today, so any query that embeds
 * them must provide those. The remaining classes are property bags for list queries and results,
 * rows, details, lines, payments, advances, history, list preferences, VAT rates, work statuses
 * and dossiers.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Uitgaand factuurkanaal.</summary>
    public static class InvoiceChannel
    {
        /// <summary>
        /// These values are the same strings that ChannelSql produces, so a derived channel can be
        /// checked with IsValid.
        /// </summary>
        public const string Peppol   = "peppol";
        public const string Email    = "email";
        public const string Codabox  = "codabox";
        public const string None     = "none";

        /// <summary>
        /// The match is exact and case-sensitive against the four constants. Null or "Email"
        /// returns false.
        /// </summary>
        public static bool IsValid(string aChannel) => aChannel is Peppol or Email or Codabox or None;
    }

    /// <summary>Zuivere helpers zonder eigen opslag: nummering, documentsoorten en het parametertraject.</summary>
    public static class InvoiceV2
    {
        /// <summary>
        /// The value is negative, so IsDraftId treats it as a draft id.
        /// </summary>
        public const int FirstDraftId = -1001;
        /// <summary>
        /// The threshold is kept as text because it is concatenated into SQL. Amounts within 0.005
        /// of the limit count as equal.
        /// </summary>
        internal const string OpenThreshold = "0.005";
        internal const string SystemStatusSql = "CASE\n            WHEN i.invoice_id < 0 THEN 0\n            WHEN i.invoice_type = 1 THEN CASE WHEN i.remainder <= -" + OpenThreshold + " THEN 6 ELSE 7 END\n            WHEN i.amount > 0 AND ISNULL(cr.credited, 0) >= i.amount - " + OpenThreshold + " THEN 5\n            WHEN ABS(i.remainder) < " + OpenThreshold + " THEN 3\n            WHEN i.invoice_type IN (0, 2) AND i.remainder > 0 AND i.valid_to < @today THEN 4\n            WHEN i.remainder > 0 AND i.remainder < i.amount - " + OpenThreshold + " THEN 2\n            ELSE 1 END";

        /// <summary>
        /// Drafts get NULL and a stored channel always wins. Otherwise a Peppol send date or a
        /// non-empty Peppol id gives 'peppol', interfaced = 1 gives 'codabox', a mailed value from
        /// ms gives 'email', and anything else gives 'none'.
        /// </summary>
        internal const string ChannelSql = "CASE\n            WHEN i.invoice_id < 0 THEN NULL\n            WHEN i.channel IS NOT NULL THEN i.channel\n            WHEN i.peppol_sent_on IS NOT NULL OR ISNULL(i.peppol_id, '') <> '' THEN 'peppol'\n            WHEN i.interfaced = 1 THEN 'codabox'\n            WHEN ms.mailed IS NOT NULL THEN 'email'\n            ELSE 'none' END";

        /// <summary>
        /// Any negative id is a draft, while 0 and positive ids are not.
        /// </summary>
        public static bool IsDraftId(int aInvoiceId) => aInvoiceId < 0;

        /// <summary>
        /// The reference is padded to at least four digits, so 7 becomes "C-0007" and 12345 stays
        /// "C-12345".
        /// </summary>
        public static string DraftNumber(int aDraftRef) => "C-" + aDraftRef.ToString("0000");

        /// <summary>
        /// Types 0, 1 and 2 are fiscal; IsReceivable below narrows this to 0 and 2, leaving out
        /// type 1.
        /// </summary>
        public static bool IsFiscal(int aDocType) => aDocType is 0 or 1 or 2;

        public static bool IsReceivable(int aDocType) => aDocType is 0 or 2;

        /// <summary>Vervaldatum volgens de parameter `invoice_days_valid_until` van de club; zonder geldige
        /// waarde één maand na de factuurdatum.</summary>
        public static DateTime DefaultDueDate(ConnectedUser aConnectedUser, int aOwnerId, DateTime aDate)
        {
            // The time of day is dropped first. With the parameter set to 30, the due date is the
            // invoice date plus 30 days. Without a usable value it is one calendar month later,
            // and AddMonths clamps the 31st to the last day of a shorter month.
            int? lDays = DefaultTermDays(aConnectedUser, aOwnerId);
            return lDays == null ? aDate.Date.AddMonths(1) : aDate.Date.AddDays(lDays.Value);
        }

        public static int? DefaultTermDays(ConnectedUser aConnectedUser, int aOwnerId)
        {
            // A null, empty, non-numeric or negative parameter gives null. Zero is accepted and
            // makes the due date equal to the invoice date.
            return int.TryParse(aConnectedUser.GetParameterValue("invoice_days_valid_until", aOwnerId), out int lDays) && lDays >= 0
                ? lDays
                : null;
        }

        /// <summary>
        /// There are five colour names, and the first, "grey", is also the default of
        /// InvoiceWorkStatus.Color.
        /// </summary>
        public static readonly string[] WorkColors = ["grey", "darkgrey", "lightblue", "blue", "indigo"];
    }

    public class InvoiceWorkStatus
    {
        public int       Id         { get; set; }
        public int       OwnerId    { get; set; }
        public string    Name       { get; set; } = string.Empty;
        /// <summary>
        /// A new status starts as "grey" until a colour is set.
        /// </summary>
        public string    Color      { get; set; } = "grey";
        public InvoiceWorkPhase Phase  { get; set; }
        public bool      IsDefault  { get; set; }
        public int       Sort       { get; set; }
        public int       UsageCount { get; set; }
    }

    /// <summary>
    /// Search criteria for the invoice list, with paging through Skip and Take. When untouched it
    /// asks for the "all" tab, sorted by "date" descending, from offset 0 with 25 rows.
    /// </summary>
    public class InvoiceListQuery
    {
        public List<int>    OwnerIds     { get; set; } = [];
        public List<int>    DocTypes     { get; set; } = [];
        /// <summary>
        /// A single nullable DocType sits beside the DocTypes list, and RelationId likewise sits
        /// beside RelationIds.
        /// </summary>
        public int?         DocType      { get; set; }
        public int?         RelationId   { get; set; }
        public List<int>    RelationIds  { get; set; } = [];
        public List<int>    WorkStatusIds{ get; set; } = [];
        public List<string> Channels     { get; set; } = [];
        public bool         OverdueView  { get; set; }
        public string? Customer    { get; set; }
        public string? Due         { get; set; }
        public decimal? AmountMin  { get; set; }
        public decimal? AmountMax  { get; set; }
        public DateTime? From      { get; set; }
        public DateTime? To        { get; set; }
        public string Tab          { get; set; } = "all";
        public string? Search      { get; set; }
        public string? CreatedBy   { get; set; }
        public string? Reminders   { get; set; }
        public string Sort         { get; set; } = "date";
        public bool Desc           { get; set; } = true;
        public int Skip            { get; set; }
        public int Take            { get; set; } = 25;
        public bool IdsOnly        { get; set; }
    }

    public class InvoiceTabTotal
    {
        public int     Count   { get; set; }
        public decimal Amount  { get; set; }
        public decimal Refund  { get; set; }
    }

    /// <summary>
    /// One result can carry full Rows or just Ids, together with counts keyed by string for tabs,
    /// document types and dossiers.
    /// </summary>
    public class InvoiceListResult
    {
        public int Total { get; set; }
        public List<InvoiceListRow> Rows { get; set; } = [];
        public List<int> Ids { get; set; } = [];
        public Dictionary<string, InvoiceTabTotal> Tabs { get; set; } = [];
        public Dictionary<string, int> DocTypeCounts { get; set; } = [];
        public Dictionary<string, int> DossierCounts { get; set; } = [];
        public int OverdueCount { get; set; }
        public decimal OverdueAmount { get; set; }
    }

    /// <summary>
    /// InvoiceReminderV2.Send reads IsDraft, DocType, Remainder and Reminders from this row to
    /// decide whether a reminder may go out.
    /// </summary>
    public class InvoiceListRow
    {
        public int Id { get; set; }
        public bool IsDraft { get; set; }
        public int DocType { get; set; }
        public int RelationId { get; set; }
        public int? MemberId { get; set; }
        public string Number { get; set; } = string.Empty;
        public string Customer { get; set; } = string.Empty;
        public string ContactName { get; set; } = string.Empty;
        public string VatNumber { get; set; } = string.Empty;
        public System.DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Amount { get; set; }
        public decimal Vat { get; set; }
        public decimal Remainder { get; set; }
        public InvoiceSystemStatus Status { get; set; }
        public bool PartlyPaid { get; set; }
        public System.Nullable<System.DateTime> PaidOn { get; set; }
        public int Reminders { get; set; }
        /// <summary>
        /// Unlike the other strings it has no initializer, so it stays null unless filled;
        /// ChannelSql yields NULL for drafts.
        /// </summary>
        public string Channel { get; set; }
        public bool Printed { get; set; }
        public bool Mailed { get; set; }
        public string StructuredMsg { get; set; } = string.Empty;
        public int OwnerId { get; set; }
        public string Note { get; set; } = string.Empty;
        public int? WorkStatusId { get; set; }
        public decimal ToTransfer { get; set; }
        public string PeppolStatus { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public string CreatedByName { get; set; } = string.Empty;
    }

    public class InvoiceV2Line
    {
        public string        Name           { get; set; } = string.Empty;
        public string        ExtraDescription { get; set; } = string.Empty;
        public string        ShortCode      { get; set; } = string.Empty;
        public string        GlAccount      { get; set; } = string.Empty;
        /// <summary>
        /// The amount fields are nullable, so a line can leave quantity, price, VAT or discount
        /// unset. Discount is a whole number.
        /// </summary>
        public decimal?      Quantity       { get; set; }
        public decimal?      PriceIncl      { get; set; }
        public decimal?      Vat            { get; set; }
        public int?          Discount       { get; set; }
        public int?          AdvanceInvoiceId { get; set; }
    }

    public class InvoiceAdvance
    {
        /// <summary>
        /// A new advance defaults to the kind "line".
        /// </summary>
        public string   Kind           { get; set; } = "line";
        public int      SourceInvoiceId { get; set; }
        public int      SourceDocType   { get; set; }
        public string   SourceNumber   { get; set; } = string.Empty;
        public string   Description    { get; set; } = string.Empty;
        public string   ShortCode      { get; set; } = string.Empty;
        public string   PayMethod      { get; set; } = string.Empty;
        public int?     PaymentId      { get; set; }
        public decimal  Vat            { get; set; }
        public decimal  Amount         { get; set; }
        public DateTime? ReceivedOn    { get; set; }
        public bool     AppliedHere    { get; set; }
    }

    public class InvoiceHistoryDoc
    {
        public int      Id          { get; set; }
        public string   Number      { get; set; } = string.Empty;
        public int      DocType     { get; set; }
        public DateTime Date        { get; set; }
        public decimal Amount       { get; set; }
        public decimal Remainder    { get; set; }
        public InvoiceSystemStatus Status { get; set; }
        public bool HasOpenAdvance  { get; set; }
        public bool Transferred     { get; set; }
        public string   Summary     { get; set; } = string.Empty;
    }

    public class InvoiceV2Payment
    {
        public int      Id        { get; set; }
        public DateTime PaidOn    { get; set; }
        public decimal  Amount    { get; set; }
        public string   Note      { get; set; } = string.Empty;
        public string   CreatedBy { get; set; } = string.Empty;
        public int?     SourceInvoiceId { get; set; }
        public string   Method          { get; set; } = string.Empty;
        public DateTime? SourceReceivedOn { get; set; }
    }

    public class InvoiceListPrefs
    {
        public List<InvoiceSavedView> Views   { get; set; } = [];
        public Dictionary<string, object?> Filters { get; set; } = [];
        /// <summary>
        /// Columns has no initializer, so it is null until assigned, unlike the other collections
        /// here.
        /// </summary>
        public List<string> Columns { get; set; }
        /// <summary>
        /// The default page size of 25 matches the default Take of InvoiceListQuery.
        /// </summary>
        public int PageSize { get; set; } = 25;
        public bool PresetsSeeded { get; set; }
    }

    public class InvoiceSavedView
    {
        public string Name { get; set; } = string.Empty;
        public Dictionary<string, object?> Filters { get; set; } = [];
    }

    public class InvoiceV2VatRate
    {
        /// <summary>
        /// Each entry pairs a VAT rate with its base and VAT amounts.
        /// </summary>
        public decimal Rate { get; set; }
        public decimal Base  { get; set; }
        public decimal Vat   { get; set; }
    }

    public class InvoiceV2Detail
    {
        /// <summary>
        /// Row has no initializer and is null until set, while the lists start empty.
        /// </summary>
        public InvoiceListRow Row           { get; set; }
        public List<InvoiceV2Line> Lines     { get; set; } = [];
        public List<InvoiceV2Payment> Payments { get; set; } = [];
        public List<InvoiceV2HistoryItem> History { get; set; } = [];
        public List<InvoiceV2VatRate> VatRates { get; set; } = [];
        public string RefYours { get; set; } = string.Empty;
        public string RefOurs  { get; set; } = string.Empty;
        public decimal TotalExcl { get; set; }
        public decimal Paid      { get; set; }
        public DateTime? SentOn  { get; set; }
        public List<int> CreditedBy  { get; set; } = [];
        public string Email { get; set; } = string.Empty;
        public string Street { get; set; } = string.Empty;
        public string Zip    { get; set; } = string.Empty;
        public string City   { get; set; } = string.Empty;
        public string PeppolStatus { get; set; } = string.Empty;
        public int? CreditForInvoiceId { get; set; }
    }

    public class InvoiceV2Dossier
    {
        public int       Id       { get; set; }
        public string    Name     { get; set; } = string.Empty;
        public bool      Active   { get; set; }
        public int       Next     { get; set; }
        public List<int> DocTypes { get; set; } = [];
    }
}
