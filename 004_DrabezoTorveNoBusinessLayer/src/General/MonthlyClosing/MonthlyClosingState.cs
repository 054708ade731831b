/*
 * Tracks how far a monthly closing run has progressed, as one state entry per MonthlyClosingStep
 * value. The states are persisted as JSON in a database parameter named after the run month. Load
 * overlays any stored states onto the entries built by the constructor, then DetectFromData
 * queries the database for each step not yet Done and marks it Done when matching records are
 * found. MarkDone, MarkFailed and MarkSkipped each change one step and save the whole list at
 * once. FirstOpenStep and IsComplete tell the caller where to resume. All detection queries go
 * through QuerySingleRow, which turns any error into null, so a failed query leaves the step as it
 * was.
 */
using Drabezo.TorveNo.BusinessLayer.General;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Newtonsoft.Json;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    /// <summary>
    /// Persisted state of a monthly closing run. Serialized as JSON and stored as a
    /// database parameter (parameter name = ParameterName, clubId = 0).
    /// </summary>
    public class MonthlyClosingState : BusinessObject
    {
        /// <summary>
        /// Supplies RunDate, the previous month bounds and the per-owner period end used by the
        /// detection queries.
        /// </summary>
        private readonly MonthlyClosingContext mContext;

        public List<MonthlyClosingStepState> Steps { get; } = new List<MonthlyClosingStepState>();

        /// <summary>
        /// Creates one entry per enum value, in ascending enum value order, so the indexer always
        /// finds a step and FirstOpenStep follows that order.
        /// </summary>
        public MonthlyClosingState(ConnectedUser aConnectedUser, MonthlyClosingContext aContext)
        {
            this.ConnectedUser = aConnectedUser;
            this.mContext = aContext;
            foreach (MonthlyClosingStep lStep in Enum.GetValues(typeof(MonthlyClosingStep)))
            {
                this.Steps.Add(new MonthlyClosingStepState { Step = lStep });
            }
        }

        /// <summary>Parameter name of the stored state, one run per period (yyyyMM).</summary>
        public string ParameterName
        {
            // Depends only on the year and month of RunDate, so every run within the same calendar
            // month reads and overwrites the same stored state.
            get { return string.Format("monthclose_run_{0:yyyyMM}", this.mContext.RunDate); }
        }

        public MonthlyClosingStepState this[MonthlyClosingStep aStep]
        {
            // First throws only for a value that is not a defined enum member, because the
            // constructor adds every defined one.
            get { return this.Steps.First(s => s.Step == aStep); }
        }

        /// <summary>The first step that still needs work (NotStarted or Failed), or Close when all are done.</summary>
        public MonthlyClosingStep FirstOpenStep
        {
            get
            {
                // Returns the earliest step in list order that is Open or Failed; when none is, it
                // falls back to Close, which is also the result when Close itself is the only open
                // step.
                return this.Steps.FirstOrDefault(s => s.Status == MonthlyClosingStepStatus.Open || s.Status == MonthlyClosingStepStatus.Failed)?.Step
                    ?? MonthlyClosingStep.Close;
            }
        }

        /// <summary>True when every step is Done or Skipped.</summary>
        public bool IsComplete
        {
            // Skipped counts as finished, so a run with skipped steps can still be complete.
            get { return this.Steps.All(s => s.Status == MonthlyClosingStepStatus.Done || s.Status == MonthlyClosingStepStatus.Skipped); }
        }

        /// <summary>Load the persisted state and reconcile it with the actual data in the database.</summary>
        public void Load()
        {
            string lJson = this.GetParameterValue(this.ParameterName, 0);
            if (!string.IsNullOrWhiteSpace(lJson))
            {
                try
                {
                    // Stored entries are matched by Step. Entries for unknown steps are ignored,
                    // and steps missing from the JSON keep their constructor defaults.
                    List<MonthlyClosingStepState> lStored = JsonConvert.DeserializeObject<List<MonthlyClosingStepState>>(lJson);
                    if (lStored != null)
                    {
                        foreach (MonthlyClosingStepState lStoredStep in lStored)
                        {
                            MonthlyClosingStepState lTarget = this.Steps.FirstOrDefault(s => s.Step == lStoredStep.Step);
                            if (lTarget != null)
                            {
                                lTarget.Status = lStoredStep.Status;
                                lTarget.CompletedOn = lStoredStep.CompletedOn;
                                lTarget.Summary = lStoredStep.Summary;
                                lTarget.Employee = lStoredStep.Employee;
                                // A stored null list becomes an empty list, so later code can rely
                                // on Ids not being null.
                                lTarget.Ids = lStoredStep.Ids ?? new List<int>();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Corrupt state - ignore and rebuild from the data below
                }
            }

            // Runs even when there was no stored JSON or it could not be read, so the state can be
            // rebuilt from the database alone.
            this.DetectFromData();
        }

        public void Save(string aEmployee)
        {
            // The whole list is written each time, so saving one step also writes any changes made
            // in memory to the other steps.
            this.ConnectedUser.Parameters.SetParameterValueInDatabase(this.ParameterName, JsonConvert.SerializeObject(this.Steps), aEmployee);
        }

        public void MarkDone(MonthlyClosingStep aStep, string aSummary, string aEmployee, IEnumerable<int> aIds = null)
        {
            MonthlyClosingStepState lState = this[aStep];
            lState.Status = MonthlyClosingStepStatus.Done;
            // Local time of the machine running the code, not the database server's time.
            lState.CompletedOn = DateTime.Now;
            lState.Summary = aSummary;
            lState.Employee = aEmployee;
            // When no ids are passed, any ids recorded earlier for the step are kept.
            if (aIds != null)
            {
                lState.Ids = aIds.ToList();
            }
            this.Save(aEmployee);
        }

        /// <summary>
        /// CompletedOn is left untouched, so a step that fails after an earlier success keeps its
        /// old timestamp.
        /// </summary>
        public void MarkFailed(MonthlyClosingStep aStep, string aMessage, string aEmployee)
        {
            MonthlyClosingStepState lState = this[aStep];
            lState.Status = MonthlyClosingStepStatus.Failed;
            lState.Summary = aMessage;
            lState.Employee = aEmployee;
            this.Save(aEmployee);
        }

        public void MarkSkipped(MonthlyClosingStep aStep, string aReason, string aEmployee)
        {
            MonthlyClosingStepState lState = this[aStep];
            lState.Status = MonthlyClosingStepStatus.Skipped;
            lState.CompletedOn = DateTime.Now;
            lState.Summary = aReason;
            lState.Employee = aEmployee;
            this.Save(aEmployee);
        }

        /// <summary>
        /// Check the database for artifacts of steps that are not yet marked Done:
        /// e.g. a collection batch that was created before a crash. Keeps the registry honest.
        /// </summary>
        public void DetectFromData()
        {
            // Owner 2 is used for the Mirorel steps and owner 1 for the TorveNo steps; the
            // same pairing appears in the invoice checks.
            this.DetectSepa(MonthlyClosingStep.MirorelSepa, 2);
            this.DetectSepa(MonthlyClosingStep.TorveNoSepa, 1);
            this.DetectInvoices(MonthlyClosingStep.MirorelInvoices, 2);
            this.DetectInvoices(MonthlyClosingStep.TorveNoInvoices, 1);
            // The SMS and Mollie checks look at the previous month, while the SEPA check uses
            // RunDate's own month.
            this.DetectSmsUsage();
            this.DetectMollieImport();
            this.DetectMollieInvoices();
        }

        private void DetectSepa(MonthlyClosingStep aStep, int aOwnerId)
        {
            MonthlyClosingStepState lState = this[aStep];
            // Steps already Done are not queried again. Failed, Skipped or Open steps are
            // overwritten to Done when matching records exist.
            if (lState.Status == MonthlyClosingStepStatus.Done)
            {
                return;
            }

            // A collection batch for this run is created inside the closing period
            string lSql = @"
            SELECT COUNT(*), ISNULL(SUM(tx_count), 0), ISNULL(SUM(total_amount), 0), MIN(created_on)
            FROM Member.STBANKBATCH
            WHERE owner_id = @owner AND batch_type = 0
              AND created_on >= @from AND created_on < @to;";

            Dictionary<string, object> lParams = new Dictionary<string, object>();
            lParams["@owner"] = aOwnerId;
            // Half-open range from the first of RunDate's month up to the first of the next month;
            // AddMonths carries December over into January of the next year.
            lParams["@from"] = new DateTime(this.mContext.RunDate.Year, this.mContext.RunDate.Month, 1);
            lParams["@to"] = new DateTime(this.mContext.RunDate.Year, this.mContext.RunDate.Month, 1).AddMonths(1);

            object[] lRow = this.QuerySingleRow(lSql, lParams);
            // No batch, or a failed query, leaves the step's status unchanged.
            if (lRow == null || Convert.ToInt32(lRow[0]) == 0)
            {
                return;
            }

            int lCount = Convert.ToInt32(lRow[0]);
            lState.Status = MonthlyClosingStepStatus.Done;
            // The earliest batch's creation time is used; it is present because at least one row
            // was counted.
            lState.CompletedOn = Convert.ToDateTime(lRow[3]);
            // For example, 3 batches with 120 transactions give "3 batches - 120 transacties - "
            // followed by the rounded total.
            lState.Summary = (lCount == 1 ? "1 batch" : string.Format("{0} batches", lCount))
                + string.Format(" - {0} transacties - {1}", lRow[1], this.ConnectedUser.RoundMoneyCurrency(Convert.ToDecimal(lRow[2])));
        }

        private void DetectInvoices(MonthlyClosingStep aStep, int aOwnerId)
        {
            MonthlyClosingStepState lState = this[aStep];
            if (lState.Status == MonthlyClosingStepStatus.Done)
            {
                return;
            }

            // The invoice period runs from the first of the month containing the owner's period
            // end up to that end, inclusive of both dates.
            DateTime lEnd = this.mContext.PeriodEndFor(aOwnerId);
            DateTime lFrom = new DateTime(lEnd.Year, lEnd.Month, 1);

            // Invoices are found through their lines, whose description is the note prefix
            // followed by the payment's pay sequence; IN counts each invoice once even when
            // several lines match.
            object[] lRow = this.QuerySingleRow(
                @"SELECT COUNT(*), ISNULL(SUM(i.amount), 0), MIN(i.created_on)
                FROM Pos.STINVOICE i
                WHERE i.invoice_id IN (
                    SELECT DISTINCT l.invoice_id
                    FROM Member.STMEMBERPAY p
                    JOIN Pos.STINVOICELINE l ON l.description = @prefix + CAST(p.pay_sequence AS varchar(20))
                    WHERE p.owner_id = @owner AND p.DELETED IS NULL
                      AND convert(date, p.sub_begin) >= @from AND convert(date, p.sub_begin) <= @to);",
                new Dictionary<string, object> { { "@owner", aOwnerId }, { "@from", lFrom }, { "@to", lEnd }, { "@prefix", this.InvoiceNotePrefix } });

            if (lRow == null || Convert.ToInt32(lRow[0]) == 0)
            {
                return;
            }

            lState.Status = MonthlyClosingStepStatus.Done;
            // MIN can still be NULL when every matched invoice lacks a creation time, so DBNull is
            // mapped to null.
            lState.CompletedOn = lRow[2] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(lRow[2]);
            lState.Summary = string.Format("{0} facturen - {1} over {2:MM/yyyy}", lRow[0], this.ConnectedUser.RoundMoneyCurrency(Convert.ToDecimal(lRow[1])), lFrom);
        }

        /// <summary>Prefix van de notes op onze eigen facturen, met spatie.</summary>
        private string InvoiceNotePrefix
        {
            // For example, a stored value of "abc" gives "ABC " with a trailing space, matching
            // how the invoice line descriptions are built in the query above.
            get { return GetParameterValue("data_export_ref_prefix", 0).ToUpper() + " "; }
        }

        private void DetectMollieInvoices()
        {
            MonthlyClosingStepState lState = this[MonthlyClosingStep.MollieInvoices];
            if (lState.Status == MonthlyClosingStepStatus.Done)
            {
                return;
            }

            // The gateway-invoice procedure marks its invoices with created_by and the period string
            object[] lRow = this.QuerySingleRow(
                @"SELECT COUNT(*), ISNULL(SUM(amount), 0), MIN(created_on)
                FROM Pos.STINVOICE
                WHERE created_by = 'sp_create_invoice_mollie'
                  AND ref_yours = 'MOLLIE ' + FORMAT(@from, 'dd-MMM-yy') + ' / ' + FORMAT(@to, 'dd-MMM-yy');",
                new Dictionary<string, object> { { "@from", this.mContext.PreviousMonthStart }, { "@to", this.mContext.PreviousMonthEnd } });

            if (lRow == null || Convert.ToInt32(lRow[0]) == 0)
            {
                return;
            }

            lState.Status = MonthlyClosingStepStatus.Done;
            lState.CompletedOn = lRow[2] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(lRow[2]);
            lState.Summary = string.Format("{0} facturen - {1}", lRow[0], this.ConnectedUser.RoundMoneyCurrency(Convert.ToDecimal(lRow[1])));
        }

        private void DetectSmsUsage()
        {
            MonthlyClosingStepState lState = this[MonthlyClosingStep.SmsUsage];
            if (lState.Status == MonthlyClosingStepStatus.Done)
            {
                return;
            }

            // Counts the non-deleted payment rows of subscription 69 whose begin date falls in the
            // previous month, inclusive of both ends.
            object[] lRow = this.QuerySingleRow(
                @"SELECT COUNT(*), ISNULL(SUM(amount), 0)
                FROM Member.STMEMBERPAY
                WHERE sub_id = @sub AND convert(date, sub_begin) >= @from AND convert(date, sub_begin) <= @to
                  AND DELETED is null;",
                new Dictionary<string, object>
                {
                    { "@sub", 69 },
                    { "@from", this.mContext.PreviousMonthStart },
                    { "@to", this.mContext.PreviousMonthEnd }
                });

            if (lRow == null || Convert.ToInt32(lRow[0]) == 0)
            {
                return;
            }

            // CompletedOn is not set here, so it keeps whatever value was loaded.
            lState.Status = MonthlyClosingStepStatus.Done;
            lState.Summary = string.Format("{0} clubs - {1}", lRow[0], this.ConnectedUser.RoundMoneyCurrency(Convert.ToDecimal(lRow[1])));
        }

        private void DetectMollieImport()
        {
            MonthlyClosingStepState lState = this[MonthlyClosingStep.MollieImport];
            if (lState.Status == MonthlyClosingStepStatus.Done)
            {
                return;
            }

            object[] lRow = this.QuerySingleRow(
                @"SELECT COUNT(*)
                FROM General.ATMOLLIETRANSACTIONS
                WHERE convert(date, paid_at) >= @from AND convert(date, paid_at) <= @to;",
                new Dictionary<string, object> { { "@from", this.mContext.PreviousMonthStart }, { "@to", this.mContext.PreviousMonthEnd } });

            if (lRow == null || Convert.ToInt32(lRow[0]) == 0)
            {
                return;
            }

            // Only the presence of imported transactions is checked; no completion time is set.
            lState.Status = MonthlyClosingStepStatus.Done;
            lState.Summary = string.Format("{0} transacties ingelezen", lRow[0]);
        }

        /// <summary>Run a single-row query; returns null when no row is found or the query fails.</summary>
        private object[] QuerySingleRow(string aSql, Dictionary<string, object> aParameters)
        {
            try
            {
                // Each query opens its own connection and disposes it before returning.
                using (SqlConnection lConnection = new SqlConnection(this.ConnectedUser.ConnectionString))
                {
                    lConnection.Open();
                    using (SqlCommand lCommand = new SqlCommand(aSql, lConnection))
                    {
                        // Allows up to 120 seconds for a single query.
                        lCommand.CommandTimeout = 120;
                        foreach (KeyValuePair<string, object> lParam in aParameters)
                        {
                            // AddWithValue infers the SQL type from each .NET value.
                            lCommand.Parameters.AddWithValue(lParam.Key, lParam.Value);
                        }
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            // The aggregate queries used here always return one row, so null in
                            // practice comes from the catch below.
                            if (!lReader.Read())
                            {
                                return null;
                            }
                            object[] lValues = new object[lReader.FieldCount];
                            lReader.GetValues(lValues);
                            return lValues;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any connection or query error is swallowed, and callers treat it the same as
                // finding no data.
                return null;
            }
        }
    }
}
