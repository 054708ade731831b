/*
 * Plain data holders for a monthly Mollie invoicing flow: client selection entries, import counts,
 * transaction totals with per-client margins, a preview of invoice lines, and the outcome of
 * writing invoices. Most classes only carry values set by their callers. The preview's counts and
 * totals are not stored; they are recomputed from Lines on every read, so they follow any change
 * to the list or its lines. Only lines whose WillBeInvoiced is true feed InvoiceCount,
 * TotalInclVat and TotalTransactions.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    // =====================================================================
    //  Result / data models
    // =====================================================================

    public class MollieInvoiceClient
    {
        public int MemberId { get; set; }
        public string ClientId { get; set; } = string.Empty;
        // Preselected in the selection list.
        public bool Selected { get; set; } = true;
    }
    public class MollieImportResult
    {
        public int ReadCount { get; set; }
        public int InsertedCount { get; set; }
        public int SkippedCount { get; set; }
    }

    public class MollieTransactionTotals
    {
        public int TransactionCount { get; set; }
        public int InvoiceCount { get; set; }
        public decimal InvoicedAmountInclVat { get; set; }
        public int ClientCount { get; set; }
        public decimal NetRevenue { get; set; }
        /// <summary>
        /// Get-only and created empty, so callers add clients to this list rather than replacing
        /// it.
        /// </summary>
        public List<MollieClientMargin> TopClients { get; } = new List<MollieClientMargin>();
    }

    // Net revenue of one client, with the fees and their payment-method detail.
    public class MollieClientMargin
    {
        public string ClientId { get; set; } = string.Empty;
        public string ClientName { get; set; } = string.Empty;
        public int TransactionCount { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal ApplicationFee { get; set; }
        public decimal MollieCost { get; set; }
        public decimal NetRevenue { get; set; }
        public int BancontactCount { get; set; }
        public int CardCount { get; set; }
        public int TerminalCount { get; set; }
        public int DirectDebitCount { get; set; }
        // E.g. "210 Bancontact, 5 kaart".
        public string MethodMix
        {
            get
            {
                // Adds only the non-zero counts, in the fixed order Bancontact, card, terminal,
                // SEPA. For example, Bancontact 210 and Card 5 with the others at 0 gives "210
                // Bancontact, 5 kaart". When all four counts are zero the result is an empty
                // string.
                List<string> lParts = new List<string>();
                if (BancontactCount > 0) lParts.Add(string.Format("{0} Bancontact", BancontactCount));
                if (CardCount > 0) lParts.Add(string.Format("{0} kaart", CardCount));
                if (TerminalCount > 0) lParts.Add(string.Format("{0} terminal", TerminalCount));
                if (DirectDebitCount > 0) lParts.Add(string.Format("{0} SEPA", DirectDebitCount));
                return string.Join(", ", lParts);
            }
        }
        public string CountryCode { get; set; } = string.Empty;
    }

    // One line of the preview — or, when Problem is set, a client skipped with a reason.
    public class MollieInvoiceLine
    {
        public MollieInvoiceClient Client { get; set; }
        public int TransactionCount { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal MarginInclVat { get; set; }
        public bool AlreadyInvoiced { get; set; }
        public string Problem { get; set; } = string.Empty;
        /// <summary>
        /// A line is billable only if it was not invoiced before and its margin is strictly
        /// positive. A margin of 0 or below excludes it, and Problem plays no part in this test.
        /// </summary>
        public bool WillBeInvoiced { get { return !AlreadyInvoiced && MarginInclVat > 0m; } }
        public string Name { get; set; } = string.Empty;
    }

    public class MollieInvoicePreview
    {
        public System.DateTime PeriodStart { get; set; }
        public System.DateTime PeriodEnd { get; set; }
        // Count/total cover the invoices that will actually be written.
        public int InvoiceCount
        {
            // A line that is not already invoiced but has a margin of zero or below counts here
            // and in AlreadyInvoicedCount neither.
            get { int lCount = 0; foreach (MollieInvoiceLine lLine in Lines) if (lLine.WillBeInvoiced) lCount++; return lCount; }
        }
        public int AlreadyInvoicedCount
        {
            get { int lCount = 0; foreach (MollieInvoiceLine lLine in Lines) if (lLine.AlreadyInvoiced) lCount++; return lCount; }
        }
        public decimal TotalInclVat
        {
            // Example: lines with margins 10 (new), 5 (already invoiced) and -2 (new) give a total
            // of 10.
            get { decimal lTotal = 0m; foreach (MollieInvoiceLine lLine in Lines) if (lLine.WillBeInvoiced) lTotal += lLine.MarginInclVat; return lTotal; }
        }
        public int TotalTransactions
        {
            get { int lTotal = 0; foreach (MollieInvoiceLine lLine in Lines) if (lLine.WillBeInvoiced) lTotal += lLine.TransactionCount; return lTotal; }
        }
        public List<MollieInvoiceLine> Lines { get; } = new List<MollieInvoiceLine>();
    }

    public class MollieInvoiceResult
    {
        public int CreatedCount { get; set; }
        public int SkippedCount { get; set; }
        public decimal TotalInclVat { get; set; }
        /// <summary>
        /// Both lists are get-only and start empty; callers append text lines to them.
        /// </summary>
        public List<string> Messages { get; } = new List<string>();
        public List<string> Problems { get; } = new List<string>();
    }
}
