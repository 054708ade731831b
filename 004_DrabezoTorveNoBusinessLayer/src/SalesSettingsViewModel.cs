/*
 * Holds sales settings as plain properties with no logic: five dashboard flags start true, while
 * SalesDashboardNewLead starts false and both integers start at zero.
 */
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesSettingsViewModel
    {
        public int SalesLastId { get; set; }
        public bool SalesDashboardFinished { get; set; } = true;
        public bool SalesDashboardInterrupted { get; set; } = true;
        public bool SalesDashboardPlanned { get; set; } = true;
        public bool SalesDashboardToLate { get; set; } = true;
        public bool SalesDashboardToday { get; set; } = true;
        public bool SalesDashboardNewLead { get; set; }
        public int SalesDashboardFinishedDays { get; set; }
    }
}
