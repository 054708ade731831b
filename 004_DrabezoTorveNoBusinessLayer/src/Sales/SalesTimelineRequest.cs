/*
 * Plain data carriers for a sales timeline: SalesTimelineRequest holds the filter and period
 * choices a caller sends, and SalesTimelineData, SalesTimelineColumn and SalesTimelineRow hold the
 * result. The result is a list of columns and a list of rows, where each row carries a Total next
 * to the string-keyed Cells and CellTooltips maps. No type here computes or checks anything.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SalesTimelineRequest
    {
        public DateTime? From { get; set; }

        public DateTime? To { get; set; }

        public string Operator { get; set; }

        public int? Month { get; set; }

        public int? Weeks { get; set; }

        public int? MonthsN { get; set; }

        /// <summary>
        /// These request lists stay null unless a caller sets them, unlike the collections on the
        /// result types, so readers of a request must handle a missing list.
        /// </summary>
        public List<int> ResultTypes { get; set; }

        public List<int> OwnerIds { get; set; }

        public List<int> EmployeeIds { get; set; }

        public string ProspectSource { get; set; }

        public int? SaleSource { get; set; }

        public string FunnelStage { get; set; }

        /// <summary>
        /// Defaults to true, so a request that never sets this flag carries true.
        /// </summary>
        public bool ShowPlannedHours { get; set; } = true;
    }

    public class SalesTimelineData
    {
        public string PeriodLabel { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string ClubLabel { get; set; }
        /// <summary>
        /// Mode starts as "DAY" and both lists start empty, so a new instance has no null in these
        /// members until a caller assigns one.
        /// </summary>
        public string Mode { get; set; } = "DAY";
        public List<SalesTimelineColumn> Columns { get; set; } = new List<SalesTimelineColumn>();
        public List<SalesTimelineRow> Rows { get; set; } = new List<SalesTimelineRow>();
    }

    public class SalesTimelineColumn
    {
        public string Key { get; set; }
        public string HeaderTop { get; set; }
        public string HeaderSub { get; set; }
        public bool IsCurrent { get; set; }
        public bool IsBoldHeader { get; set; }
    }

    public class SalesTimelineRow
    {
        public int ResultType { get; set; }
        public int ResultId { get; set; }
        /// <summary>
        /// An int, not a bool, even though the name reads like a flag.
        /// </summary>
        public int IsChild { get; set; }
        public string Description { get; set; }
        public decimal Total { get; set; }
        public string Unit { get; set; } = "count";

        public Dictionary<string, decimal> Cells { get; set; } = new Dictionary<string, decimal>();

        public Dictionary<string, string> CellTooltips { get; set; } = new Dictionary<string, string>();

        public string TooltipKey { get; set; }

        public bool IsApptSource { get; set; }

        public int? ParentResultId { get; set; }
    }
}
