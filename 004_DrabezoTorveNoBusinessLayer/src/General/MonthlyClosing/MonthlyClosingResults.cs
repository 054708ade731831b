/*
 * Holds the output of a monthly closing run. The first class keeps the result object of each step,
 * with the SEPA collection and subscription invoice steps held separately for the Mirorel and
 * TorveNo sides, plus SMS usage and the Mollie import and invoicing. The second class gathers the
 * run's period dates, counts and totals into one summary. Its list properties are get-only and
 * created with the object, so they are never null and callers add to them rather than assign them.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    /// <summary>
    /// The results of every step produced during the run.
    /// </summary>
    public class MonthlyClosingRunResults
    {
        /// <summary>
        /// Each property stays null until code elsewhere assigns the result of the matching step;
        /// nothing in this class sets them.
        /// </summary>
        public SepaCollectionResult MirorelSepa { get; set; }
        public SepaCollectionResult TorveNoSepa { get; set; }
        public SubscriptionInvoiceResult MirorelInvoices { get; set; }
        public SubscriptionInvoiceResult TorveNoInvoices { get; set; }
        public SmsUsageResult SmsUsage { get; set; }
        public MollieImportResult MollieImport { get; set; }
        public MollieInvoiceResult MollieInvoices { get; set; }
    }

    /// <summary>
    /// Flat set of figures collected from the step results, with each total kept per side where the
    /// steps are per side.
    /// </summary>
    public class MonthlyClosingSummary
    {
        public DateTime RunDate { get; set; }
        /// <summary>
        /// The previous month's bounds are the period used for the SMS and Mollie figures.
        /// </summary>
        public DateTime PreviousMonthStart { get; set; }
        public DateTime PreviousMonthEnd { get; set; }
        /// <summary>
        /// The Mirorel and TorveNo invoice periods can end on different dates, so each side keeps
        /// its own end date.
        /// </summary>
        public DateTime MirorelPeriodEnd { get; set; }
        public DateTime TorveNoPeriodEnd { get; set; }

        // SEPA collections
        public List<DateTime> MirorelCollectionDates { get; } = new List<DateTime>();
        /// <summary>
        /// A side may have several collection dates when more than one batch was made.
        /// </summary>
        public List<DateTime> TorveNoCollectionDates { get; } = new List<DateTime>();
        public int MirorelDirectDebitCount { get; set; }
        public decimal MirorelDirectDebitAmount { get; set; }
        public int TorveNoDirectDebitCount { get; set; }
        public decimal TorveNoDirectDebitAmount { get; set; }

        // Licences
        public int TorveNoLicencesThisMonth { get; set; }
        public int TorveNoLicencesLastMonth { get; set; }
        public int MirorelLicencesThisMonth { get; set; }
        public int MirorelLicencesLastMonth { get; set; }

        // SMS usage
        public int SmsClubCount { get; set; }
        public decimal SmsAmountInclVat { get; set; }

        // Gateway
        public int MollieTransactionCount { get; set; }
        public int MollieInvoiceCount { get; set; }
        public decimal MollieInvoicedAmountInclVat { get; set; }
        public int MollieClientCount { get; set; }
        public decimal MollieNetRevenue { get; set; }
        public List<MollieClientMargin> MollieTopClients { get; } = new List<MollieClientMargin>();

        // Invoices
        public int InvoiceCount { get; set; }
        public decimal InvoiceTotalInclVat { get; set; }
        public decimal InvoiceTotalVat { get; set; }
        /// <summary>
        /// Computed on every read rather than stored, so it always matches the two stored totals:
        /// for example, 121.00 including VAT minus 21.00 VAT gives 100.00.
        /// </summary>
        public decimal InvoiceTotalExclVat { get { return this.InvoiceTotalInclVat - this.InvoiceTotalVat; } }

        // Anything that still needs attention
        public List<string> Problems { get; } = new List<string>();
    }
}
