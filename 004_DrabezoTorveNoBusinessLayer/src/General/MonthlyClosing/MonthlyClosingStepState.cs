/*
 * Holds the status of one month-end step with its summary, employee, completion time and related
 * ids; the strings start empty and Ids starts as an empty list rather than null.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    /// <summary>
    /// Status van één stap van de maandelijkse taken.
    /// </summary>
    public class MonthlyClosingStepState
    {
        public MonthlyClosingStep Step { get; set; }
        public MonthlyClosingStepStatus Status { get; set; }
        public string Summary { get; set; } = string.Empty;
        public string Employee { get; set; } = string.Empty;
        public DateTime? CompletedOn { get; set; }
        public List<int> Ids { get; set; } = new List<int>();
    }
}
