using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    // Result of a read-only evaluation of a journey's entry criteria: the number of candidates,
    // how many would enter and how many are skipped at each admission step (subject -> filter ->
    // count -> segment -> re-entry), plus the evaluated rows.
    public class AutomationDryRunResult
    {
        /// <summary>
        /// Whether the dry run could be evaluated; the counters below mean nothing when this is
        /// false.
        /// </summary>
        public bool Supported { get; set; }
        public int Days { get; set; }
        /// <summary>
        /// Candidates should equal Entered plus the five Skipped counters, one per admission step.
        /// </summary>
        public int Candidates { get; set; }
        public int Entered { get; set; }
        public int SkippedSubject { get; set; }
        public int SkippedFilter { get; set; }
        public int SkippedCount { get; set; }
        public int SkippedSegment { get; set; }
        public int SkippedReentry { get; set; }
        public List<AutomationDryRunRow> Rows { get; set; } = new List<AutomationDryRunRow>();
    }

    public class AutomationDryRunRow
    {
        public DateTime When { get; set; }
        public string Name { get; set; }
        public int MemberId { get; set; }
        public int SaleId { get; set; }
        public string Activity { get; set; }
        public DateTime? Start { get; set; }
        /// <summary>
        /// The step that admitted or skipped this row.
        /// </summary>
        public string Outcome { get; set; }
    }

    // One historical candidate event of the evaluation.
    public class AutomationDryRunCandidate
    {
        public DateTime When;
        public int MemberId;
        public int SaleId;
        public string Name;
        public string Activity;
        public DateTime? Start;
        /// <summary>
        /// Raw event payload of the candidate.
        /// </summary>
        public string Payload;
    }
}
