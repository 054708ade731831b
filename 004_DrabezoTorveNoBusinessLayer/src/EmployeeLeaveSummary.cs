/*
 * Plain holder for the yearly totals that EmployeeLeaves.GetSummary fills in.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Totals of one employee's leave for a single year.
    public class EmployeeLeaveSummary
    {
        public int Year { get; set; }
        public decimal Allowance { get; set; }
        public decimal UsedDays { get; set; }
        public decimal SickDays { get; set; }
        public decimal PendingDays { get; set; }

        /// <summary>
        /// Only approved leave is subtracted and pending or sick days are not, e.g. allowance 20,
        /// used 5.5 and pending 3 gives 14.5; the result can go below zero.
        /// </summary>
        public decimal Remaining { get { return Allowance - UsedDays; } }

        public DateTime? LastLeaveDay { get; set; }
    }
}
