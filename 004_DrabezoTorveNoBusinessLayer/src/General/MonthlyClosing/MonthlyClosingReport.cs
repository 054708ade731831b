/*
 * Collects month-end figures from several database queries and from MollieTransactionService into
 * a MonthlyClosingSummary, renders that summary as HTML and queues two outbox mails: one carrying
 * the run month's SEPA batch files and one with the internal summary. Every query opens its own
 * connection and takes its period from the shared MonthlyClosingContext. The SEPA, licence, SMS
 * and invoice queries catch their own errors, so a partial summary can still be built. Only the
 * SMS and invoice failures are recorded in Problems, where the HTML lists them. QueueSummaryMail
 * expects a summary produced by BuildSummary.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    /// <summary>
    /// Bouwt de maandelijkse SEPA-mail en de samenvattingsmail voor het eigen team.
    /// </summary>
    public class MonthlyClosingReport : BusinessObject
    {
        /// <summary>
        /// Parameter keys read through GetParameterValue; when the stored value is null or empty,
        /// the recipient properties fall back to built-in addresses.
        /// </summary>
        public const string SepaMailParameterName = "monthclose_mail_sepa";
        public const string SummaryMailParameterName = "monthclose_mail_summary";

        /// <summary>
        /// Supplies the run date and every period boundary used by the queries and labels; it is
        /// set once in the constructor and never replaced.
        /// </summary>
        private readonly MonthlyClosingContext mContext;

        public MonthlyClosingReport(ConnectedUser aConnectedUser, MonthlyClosingContext aContext)
        {
            // ConnectedUser is the inherited property that provides the connection string, outbox,
            // parameter lookup and money formatting used throughout the class.
            ConnectedUser = aConnectedUser;
            mContext = aContext;
        }

        public string SepaRecipient
        {
            get
            {
                // Read on every access rather than stored in this class.
                string lRecipient = GetParameterValue(SepaMailParameterName, 0);
                return lRecipient != null && lRecipient.Length > 0 ? lRecipient : "sepa@mail.example";
            }
        }

        public string SummaryRecipients
        {
            get
            {
                // The value may hold several addresses separated by semicolons; SplitFirst and
                // SplitRest divide it when the mail is queued.
                string lRecipients = GetParameterValue(SummaryMailParameterName, 0);
                return lRecipients != null && lRecipients.Length > 0 ? lRecipients : "finance@mail.example;accounting@mail.example;reports@mail.example";
            }
        }

        /// <summary>
        /// Bundelt de totalen van alle stappen tot één overzicht.
        /// </summary>
        public MonthlyClosingSummary BuildSummary(MonthlyClosingRunResults aResults)
        {
            // Period fields are copied from the context so that each summary row can carry its own
            // period label.
            MonthlyClosingSummary lSummary = new MonthlyClosingSummary
            {
                RunDate = mContext.RunDate,
                PreviousMonthStart = mContext.PreviousMonthStart,
                PreviousMonthEnd = mContext.PreviousMonthEnd,
                MirorelPeriodEnd = mContext.MirorelPeriodEnd,
                TorveNoPeriodEnd = mContext.TorveNoPeriodEnd
            };

            // Owner 2 is labelled Mirorel and owner 1 TorveNo elsewhere in this class; keep these
            // ids in step with LoadMonthBatches and QueueSepaMail.
            SepaTotals lMirorel = GetSepaTotals(2);
            lSummary.MirorelDirectDebitCount = lMirorel.TransactionCount;
            lSummary.MirorelDirectDebitAmount = lMirorel.TotalAmount;
            lSummary.MirorelCollectionDates.AddRange(lMirorel.CollectionDates);

            SepaTotals lTorveNo = GetSepaTotals(1);
            lSummary.TorveNoDirectDebitCount = lTorveNo.TransactionCount;
            lSummary.TorveNoDirectDebitAmount = lTorveNo.TotalAmount;
            lSummary.TorveNoCollectionDates.AddRange(lTorveNo.CollectionDates);

            // Licence counts compare the run month with the month before it; AddMonths(-1) crosses
            // year boundaries, so a January run compares with December of the previous year.
            DateTime lThisMonth = new DateTime(mContext.RunDate.Year, mContext.RunDate.Month, 1);
            DateTime lLastMonth = lThisMonth.AddMonths(-1);
            lSummary.TorveNoLicencesThisMonth = CountActiveLicences(1, lThisMonth);
            lSummary.TorveNoLicencesLastMonth = CountActiveLicences(1, lLastMonth);
            lSummary.MirorelLicencesThisMonth = CountActiveLicences(2, lThisMonth);
            lSummary.MirorelLicencesLastMonth = CountActiveLicences(2, lLastMonth);

            // SMS, Mollie and invoice totals each use their own period: SMS and Mollie cover the
            // previous month from the context, while invoices cover the run month.
            FillSmsTotals(lSummary);

            // Unlike the local queries, this call has no try/catch here, so an exception from the
            // Mollie service ends BuildSummary without returning a summary.
            MollieTransactionTotals lMollieTotals = new MollieTransactionService(ConnectedUser).GetTotals(mContext.PreviousMonthStart, mContext.PreviousMonthEnd);
            lSummary.MollieTransactionCount = lMollieTotals.TransactionCount;
            lSummary.MollieInvoiceCount = lMollieTotals.InvoiceCount;
            lSummary.MollieInvoicedAmountInclVat = lMollieTotals.InvoicedAmountInclVat;
            lSummary.MollieClientCount = lMollieTotals.ClientCount;
            lSummary.MollieNetRevenue = lMollieTotals.NetRevenue;
            lSummary.MollieTopClients.AddRange(lMollieTotals.TopClients);

            FillInvoiceTotals(lSummary);

            return lSummary;
        }

        /// <summary>
        /// Sums the direct-debit batches of one owner created in the run month. The window is
        /// half-open: a run on the 14th queries from the 1st of that month up to, but excluding,
        /// the 1st of the next. Any failure returns whatever was accumulated so far, possibly all
        /// zeros, and adds nothing to Problems.
        /// </summary>
        private SepaTotals GetSepaTotals(int aOwnerId)
        {
            SepaTotals lTotals = new SepaTotals();
            try
            {
                using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    lConnection.Open();
                    using (SqlCommand lCommand = new SqlCommand(@"
                SELECT tx_count, total_amount, convert(date, executed_on)
                FROM Member.STBANKBATCH
                WHERE owner_id = @owner AND batch_type = 0
                  AND created_on >= @from AND created_on < @to
                ORDER BY executed_on;", lConnection))
                    {
                        lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                        lCommand.Parameters.AddWithValue("@from", new DateTime(mContext.RunDate.Year, mContext.RunDate.Month, 1));
                        lCommand.Parameters.AddWithValue("@to", new DateTime(mContext.RunDate.Year, mContext.RunDate.Month, 1).AddMonths(1));
                        // The same 120-second timeout is set on every query in this class.
                        lCommand.CommandTimeout = 120;
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                            while (lReader.Read())
                            {
                                lTotals.TransactionCount += lReader.GetInt32(0);
                                lTotals.TotalAmount += lReader.GetDecimal(1);
                                // The column is date-only, so batches executed on the same day
                                // collapse into one collection date; rows arrive ordered by
                                // executed_on, so the list stays chronological.
                                DateTime lDebitDate = lReader.GetDateTime(2);
                                if (!lTotals.CollectionDates.Contains(lDebitDate))
                                    lTotals.CollectionDates.Add(lDebitDate);
                            }
                    }
                }
            }
            catch (Exception)
            {
                // De mail moet ook verzonden worden als de totalen niet beschikbaar zijn.
            }
            return lTotals;
        }

        /// <summary>
        /// Counts distinct members with an undeleted subscription of sub_type 1 whose period
        /// overlaps the given month. A subscription overlaps when it starts on or before the month
        /// end and ends on or after the 1st; a null end is treated as a far-future date. Returns 0
        /// on any error, which the summary cannot tell apart from a real zero.
        /// </summary>
        private int CountActiveLicences(int aOwnerId, DateTime aMonth)
        {
            try
            {
                // Normalises aMonth to its 1st, so callers may pass any date within the month.
                DateTime lFrom = new DateTime(aMonth.Year, aMonth.Month, 1);
                DateTime lTo = MonthlyClosingContext.EndOfMonth(lFrom);
                using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    lConnection.Open();
                    using (SqlCommand lCommand = new SqlCommand(@"
                SELECT COUNT(DISTINCT member_id)
                FROM Member.STMEMBERPAY
                WHERE owner_id = @owner AND DELETED is null AND sub_type = 1
                  AND convert(date, sub_begin) <= @to
                  AND ISNULL(convert(date, sub_end), '2099-12-31') >= @from;", lConnection))
                    {
                        lCommand.Parameters.AddWithValue("@owner", aOwnerId);
                        lCommand.Parameters.AddWithValue("@from", lFrom);
                        lCommand.Parameters.AddWithValue("@to", lTo);
                        lCommand.CommandTimeout = 120;
                        return Convert.ToInt32(lCommand.ExecuteScalar());
                    }
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Formats a count with its change from last month. Positive changes get an explicit plus,
        /// negative ones carry their own minus and zero shows bare: 105 and 100 give "105 (vorige
        /// maand 100, +5)", 95 and 100 give "-5", equal counts give "0".
        /// </summary>
        private static string DescribeLicences(int aThisMonth, int aLastMonth)
        {
            int lDifference = aThisMonth - aLastMonth;
            string lSign = lDifference > 0 ? "+" : string.Empty;
            return string.Format("{0} (vorige maand {1}, {2}{3})", aThisMonth, aLastMonth, lSign, lDifference);
        }

        /// <summary>
        /// Counts distinct members and the summed amount for one fixed subscription id whose start
        /// date falls in the previous month; both bounds are inclusive because only the date part
        /// is compared. ISNULL turns the sum into 0 when no rows match, so GetDecimal never reads a
        /// null.
        /// </summary>
        private void FillSmsTotals(MonthlyClosingSummary aSummary)
        {
            try
            {
                using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    lConnection.Open();
                    using (SqlCommand lCommand = new SqlCommand(@"
                SELECT COUNT(DISTINCT member_id), ISNULL(SUM(amount), 0)
                FROM Member.STMEMBERPAY
                WHERE sub_id = @sub AND DELETED is null
                  AND convert(date, sub_begin) >= @from AND convert(date, sub_begin) <= @to;", lConnection))
                    {
                        lCommand.Parameters.AddWithValue("@sub", 69);
                        lCommand.Parameters.AddWithValue("@from", mContext.PreviousMonthStart);
                        lCommand.Parameters.AddWithValue("@to", mContext.PreviousMonthEnd);
                        lCommand.CommandTimeout = 120;
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                            if (lReader.Read())
                            {
                                aSummary.SmsClubCount = lReader.GetInt32(0);
                                aSummary.SmsAmountInclVat = lReader.GetDecimal(1);
                            }
                    }
                }
            }
            catch (Exception lException)
            {
                // The message ends up in the Aandachtspunten list of the summary mail.
                aSummary.Problems.Add("SMS-totalen konden niet opgehaald worden: " + lException.Message);
            }
        }

        /// <summary>
        /// Builds the suffix appended to a direct-debit row: empty when there are no dates, a
        /// single date as is, and otherwise a comma list whose last item is joined with "en", so
        /// three dates give "d1, d2 en d3".
        /// </summary>
        private static string DescribeCollectionDates(List<DateTime> aDates)
        {
            if (aDates.Count == 0)
                return string.Empty;

            List<string> lDates = aDates.Select(d => d.ToString("dd/MM/yyyy")).ToList();
            string lDescription = lDates.Count == 1
                ? lDates[0]
                : string.Join(", ", lDates.Take(lDates.Count - 1)) + " en " + lDates.Last();
            return " — op rekening op " + lDescription;
        }

        /// <summary>
        /// Counts invoices of invoice_type 0 created in the run month, using the same half-open
        /// window as the SEPA totals, and sums their amount and vat columns.
        /// </summary>
        private void FillInvoiceTotals(MonthlyClosingSummary aSummary)
        {
            try
            {
                using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
                {
                    lConnection.Open();
                    using (SqlCommand lCommand = new SqlCommand(@"
                SELECT COUNT(*), ISNULL(SUM(amount), 0), ISNULL(SUM(vat), 0)
                FROM Pos.STINVOICE
                WHERE created_on >= @from AND created_on < @to AND invoice_type = 0;", lConnection))
                    {
                        lCommand.Parameters.AddWithValue("@from", new DateTime(mContext.RunDate.Year, mContext.RunDate.Month, 1));
                        lCommand.Parameters.AddWithValue("@to", new DateTime(mContext.RunDate.Year, mContext.RunDate.Month, 1).AddMonths(1));
                        lCommand.CommandTimeout = 120;
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                            if (lReader.Read())
                            {
                                // An aggregate query without GROUP BY always returns one row, so
                                // Read succeeds even for a month without invoices and the totals
                                // become 0.
                                aSummary.InvoiceCount = lReader.GetInt32(0);
                                aSummary.InvoiceTotalInclVat = lReader.GetDecimal(1);
                                aSummary.InvoiceTotalVat = lReader.GetDecimal(2);
                            }
                    }
                }
            }
            catch (Exception lException)
            {
                aSummary.Problems.Add("Factuurtotalen konden niet opgehaald worden: " + lException.Message);
            }
        }

        /// <summary>
        /// Zet de SEPA-bestanden van de aangemaakte batches in de uitgaande mail.
        /// </summary>
        public string QueueSepaMail(MonthlyClosingRunResults aResults, string aEmployee)
        {
            // Batches are loaded outside any try/catch, so a database error propagates to the
            // caller instead of producing an empty mail.
            List<BankBatch> lBatches = LoadMonthBatches();
            // When the run month has no batches nothing is queued; the exception message names the
            // month.
            if (lBatches.Count == 0)
                throw new MonthlyClosingException(string.Format("Er zijn geen SEPA-bestanden van {0:MMMM yyyy} om te versturen.", mContext.RunDate));

            List<EmailAttachment> lAttachments = new List<EmailAttachment>();
            StringBuilder lBody = new StringBuilder();
            lBody.AppendLine(string.Format("<p>Hier zijn de domiciliëringsbestanden van {0:MMMM yyyy}.</p>", mContext.RunDate));
            lBody.AppendLine("<ul>");
            foreach (BankBatch lBatch in lBatches)
            {
                // Batches with empty stored file content are skipped silently; the method throws
                // below only when all of them are empty.
                string lContent = lBatch.FileContent;
                if (string.IsNullOrEmpty(lContent))
                    continue;

                // Owner 2 is shown as Mirorel and any other owner as TorveNo; LoadMonthBatches
                // only returns owners 1 and 2.
                string lName = lBatch.OwnerId == 2 ? "Mirorel" : "TorveNo";
                // Attachment names combine batch name and id, keeping them distinct when two
                // batches share a name; the XML text is encoded with the platform's default
                // encoding.
                lAttachments.Add(new EmailAttachment
                {
                    FileName = lBatch.Name + "-" + lBatch.Id + ".xml",
                    Content = Encoding.Default.GetBytes(lContent)
                });
                lBody.AppendLine(string.Format("<li>{0}: batch {1}, {2} transacties, ", lName, lBatch.Id, lBatch.CountTransactions) +
                                 string.Format("{0}, verwerkdatum {1:dd/MM/yyyy}</li>", Money(lBatch.TotalAmount), lBatch.ExecutedOn));
            }

            if (lAttachments.Count == 0)
                throw new MonthlyClosingException("De SEPA-batches van deze maand hebben geen bestandsinhoud meer in de database.");

            lBody.AppendLine("</ul>");
            // The timestamp is the local time of queuing, not the run date.
            lBody.AppendLine(string.Format("<p>Aangemaakt door {0} op {1:dd/MM/yyyy HH:mm}.</p>", aEmployee, DateTime.Now));

            // The recipient string is read once, so the same value is split for the mail and
            // returned to the caller.
            string lRecipient = SepaRecipient;
            // The first address goes into the recipient argument and the remaining addresses into
            // the final argument; the attachment list is passed by reference because the outbox
            // method declares it ref.
            ConnectedUser.OutboxFactory.Add(
                string.Format("SEPA domiciliëringen {0:MM/yyyy}", mContext.RunDate),
                lBody.ToString(),
                SplitFirst(lRecipient),
                ref lAttachments,
                ConnectedUser.ComputerName,
                true,
                0,
                1,
                null,
                "",
                null,
                null,
                null,
                null,
                SplitRest(lRecipient));

            return lRecipient;
        }

        /// <summary>
        /// Zet de interne samenvatting in de uitgaande mail.
        /// </summary>
        public string QueueSummaryMail(MonthlyClosingSummary aSummary, string aEmployee)
        {
            // Unlike the SEPA mail, this one carries no attachments and uses the outbox overload
            // without an attachment list; recipients are split the same way.
            string lRecipients = SummaryRecipients;
            ConnectedUser.OutboxFactory.Add(
                string.Format("Maandafsluiting {0:MMMM yyyy}", mContext.RunDate),
                BuildSummaryHtml(aSummary, aEmployee),
                SplitFirst(lRecipients),
                true,
                0,
                1,
                null,
                "",
                null,
                null,
                null,
                null,
                SplitRest(lRecipients));
            return lRecipients;
        }

        /// <summary>
        /// Renders the summary as an HTML table in a fixed row order (licences, direct debits, SMS,
        /// Mollie, then all invoices), followed by the Mollie top-client table and any recorded
        /// problems. Each row's month label comes from the period field its figures were queried
        /// for, such as PreviousMonthStart for SMS and Mollie.
        /// </summary>
        public string BuildSummaryHtml(MonthlyClosingSummary aSummary, string aEmployee)
        {
            StringBuilder lBody = new StringBuilder();
            // Uses the context's run date rather than aSummary.RunDate; both hold the same value
            // when the summary came from BuildSummary.
            lBody.AppendLine(string.Format("<p>Maandafsluiting van {0:dd/MM/yyyy}, uitgevoerd door {1}.</p>", mContext.RunDate, aEmployee));
            lBody.AppendLine("<table cellpadding='4' cellspacing='0' border='0'>");
            AppendRow(lBody, string.Format("Actieve licenties TorveNo ({0:MM/yyyy})", aSummary.RunDate), DescribeLicences(aSummary.TorveNoLicencesThisMonth, aSummary.TorveNoLicencesLastMonth));
            AppendRow(lBody, string.Format("Actieve licenties Mirorel ({0:MM/yyyy})", aSummary.RunDate), DescribeLicences(aSummary.MirorelLicencesThisMonth, aSummary.MirorelLicencesLastMonth));
            lBody.AppendLine("<tr><td colspan='2'><hr/></td></tr>");
            AppendRow(lBody, string.Format("Mirorel domiciliëringen ({0:MM/yyyy})", aSummary.MirorelPeriodEnd),
                      string.Format("{0} lijnen — {1}", aSummary.MirorelDirectDebitCount, Money(aSummary.MirorelDirectDebitAmount)) +
                      DescribeCollectionDates(aSummary.MirorelCollectionDates));
            AppendRow(lBody, string.Format("TorveNo domiciliëringen ({0:MM/yyyy})", aSummary.TorveNoPeriodEnd),
                      string.Format("{0} lijnen — {1}", aSummary.TorveNoDirectDebitCount, Money(aSummary.TorveNoDirectDebitAmount)) +
                      DescribeCollectionDates(aSummary.TorveNoCollectionDates));
            AppendRow(lBody, string.Format("SMS verkocht ({0:MM/yyyy})", aSummary.PreviousMonthStart),
                      string.Format("{0} clubs — {1}", aSummary.SmsClubCount, Money(aSummary.SmsAmountInclVat)));
            AppendRow(lBody, string.Format("Mollie transacties ({0:MM/yyyy})", aSummary.PreviousMonthStart),
                      string.Format("{0} transacties bij {1} klanten — netto {2} — ", aSummary.MollieTransactionCount, aSummary.MollieClientCount, Money(aSummary.MollieNetRevenue)) +
                      string.Format("{0} facturen voor {1}", aSummary.MollieInvoiceCount, Money(aSummary.MollieInvoicedAmountInclVat)));
            lBody.AppendLine("<tr><td colspan='2'><hr/></td></tr>");
            AppendRow(lBody, string.Format("Alle facturen van {0:MM/yyyy}", aSummary.RunDate),
                      string.Format("{0} stuks — {1} incl. btw / {2} excl. btw", aSummary.InvoiceCount, Money(aSummary.InvoiceTotalInclVat), Money(aSummary.InvoiceTotalExclVat)));
            lBody.AppendLine("</table>");

            AppendMollieTopClients(lBody, aSummary);

            // The section appears only when something was added to Problems.
            if (aSummary.Problems.Count > 0)
            {
                lBody.AppendLine("<p><b>Aandachtspunten</b></p><ul>");
                foreach (string lProblem in aSummary.Problems)
                    lBody.AppendLine("<li>" + lProblem + "</li>");
                lBody.AppendLine("</ul>");
            }

            return lBody.ToString();
        }

        /// <summary>
        /// Writes nothing when the Mollie service returned no top clients. Otherwise it states how
        /// much of the total net revenue the listed clients account for: clients with 120 and 80
        /// net out of 500 give "Samen 200 van 500", with amounts formatted by Money. It then writes
        /// one ranked row per client, in list order.
        /// </summary>
        private void AppendMollieTopClients(StringBuilder aBody, MonthlyClosingSummary aSummary)
        {
            if (aSummary.MollieTopClients.Count == 0)
                return;

            decimal lTopNetRevenue = aSummary.MollieTopClients.Sum(c => c.NetRevenue);
            aBody.AppendLine(string.Format("<p><b>Mollie top {0} klanten van {1:MM/yyyy} op netto opbrengst</b><br/>", aSummary.MollieTopClients.Count, aSummary.PreviousMonthStart) +
                             "Netto = application fee min de inhouding van Mollie, ex btw (het bedrag \"Uitbetaald\" per fee op de Mollie-balans). " +
                             string.Format("Samen {0} van {1} over {2} klanten.</p>", Money(lTopNetRevenue), Money(aSummary.MollieNetRevenue), aSummary.MollieClientCount));
            aBody.AppendLine("<table cellpadding='4' cellspacing='0' border='1' style='border-collapse:collapse'>");
            aBody.AppendLine("<tr><th>#</th><th align='left'>Klant</th><th>Tx</th><th>Omzet klant</th><th>App fee</th><th>Mollie-kost</th><th>Netto</th><th align='left'>Mix</th></tr>");
            int lRank = 0;
            foreach (MollieClientMargin lClient in aSummary.MollieTopClients)
            {
                lRank++;
                // Only the client name or id is HTML-encoded, and the id is used when the name is
                // empty. A country code other than BE is appended in brackets; an empty code adds
                // nothing.
                string lName = System.Net.WebUtility.HtmlEncode(lClient.ClientName.Length > 0 ? lClient.ClientName : lClient.ClientId);
                if (lClient.CountryCode.Length > 0 && lClient.CountryCode != "BE")
                    lName += " (" + lClient.CountryCode + ")";
                aBody.AppendLine(string.Format("<tr><td align='right'>{0}</td><td>{1}</td>", lRank, lName) +
                                 string.Format("<td align='right'>{0}</td>", lClient.TransactionCount) +
                                 "<td align='right'>" + Money(lClient.TransactionAmount) + "</td>" +
                                 "<td align='right'>" + Money(lClient.ApplicationFee) + "</td>" +
                                 "<td align='right'>" + Money(lClient.MollieCost) + "</td>" +
                                 "<td align='right'><b>" + Money(lClient.NetRevenue) + "</b></td>" +
                                 "<td>" + lClient.MethodMix + "</td></tr>");
            }
            aBody.AppendLine("</table>");
            aBody.AppendLine("<p style='font-size:smaller'>Niet in deze cijfers: de Connect-kosten die enkel op de maandfactuur van Mollie staan en de 5-cent partnercommissies van klanten op een directe API-key (aparte factuur).</p>");
        }

        /// <summary>
        /// Rounding and currency formatting are delegated to the connected user, so every amount in
        /// both mails follows its settings.
        /// </summary>
        private string Money(decimal aAmount)
        {
            return ConnectedUser.RoundMoneyCurrency(aAmount);
        }

        /// <summary>
        /// Label and value are inserted as raw HTML, so callers may pass markup in either.
        /// </summary>
        private static void AppendRow(StringBuilder aBody, string aLabel, string aValue)
        {
            aBody.AppendLine("<tr><td><b>" + aLabel + "</b></td><td>" + aValue + "</td></tr>");
        }

        /// <summary>
        /// Returns the direct-debit batches of owners 1 and 2 created in the run month, ordered by
        /// batch id. All ids are read and the connection is disposed before any BankBatch is
        /// constructed, so no reader stays open while each batch is loaded.
        /// </summary>
        private List<BankBatch> LoadMonthBatches()
        {
            List<BankBatch> lBatches = new List<BankBatch>();
            List<int> lBatchIds = new List<int>();
            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                lConnection.Open();
                using (SqlCommand lCommand = new SqlCommand(@"
                SELECT batch_id FROM Member.STBANKBATCH
                WHERE owner_id IN (@mirorel, @torveno) AND batch_type = 0
                  AND created_on >= @from AND created_on < @to
                ORDER BY batch_id;", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@mirorel", 2);
                    lCommand.Parameters.AddWithValue("@torveno", 1);
                    lCommand.Parameters.AddWithValue("@from", new DateTime(mContext.RunDate.Year, mContext.RunDate.Month, 1));
                    lCommand.Parameters.AddWithValue("@to", new DateTime(mContext.RunDate.Year, mContext.RunDate.Month, 1).AddMonths(1));
                    lCommand.CommandTimeout = 120;
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                        while (lReader.Read())
                            lBatchIds.Add(lReader.GetInt32(0));
                }
            }

            foreach (int lBatchId in lBatchIds)
                lBatches.Add(new BankBatch(ConnectedUser, lBatchId));
            return lBatches;
        }

        /// <summary>
        /// Takes the first semicolon-separated entry, trimmed; an empty string yields an empty
        /// string.
        /// </summary>
        private static string SplitFirst(string aRecipients)
        {
            return aRecipients.Split(';').First().Trim();
        }

        /// <summary>
        /// Joins the remaining entries, trimmed and with empty ones dropped: "a; b;;c" gives "b;c",
        /// and a single address gives an empty string.
        /// </summary>
        private static string SplitRest(string aRecipients)
        {
            return string.Join(";", aRecipients.Split(';').Skip(1).Select(a => a.Trim()).Where(a => a.Length > 0));
        }

        /// <summary>
        /// Accumulator for GetSepaTotals; the fields start at zero, which is what BuildSummary
        /// receives when the query fails before any row is read.
        /// </summary>
        private sealed class SepaTotals
        {
            public int TransactionCount;
            public decimal TotalAmount;
            public readonly List<DateTime> CollectionDates = new List<DateTime>();
        }
    }
}
