/*
 * Holds the data for one sale card on a dashboard, and the grouped card lists with their counts
 * that SaleDashboards.BindDashboardData fills. The card model carries names, status, date-derived
 * text and a pill label with a colour key. The view model keeps one list per dashboard group, and
 * each count is raised next to every add to its list.
 */
namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    using System;
    using System.Collections.Generic;

    public class SaleDashboardCardModel
    {
        public SaleDashboardCardModel()
        { }
        /// <summary>
        /// BindDashboardData passes the record's creation time as the DateTime argument, so
        /// TotalDays holds that moment rather than a number of days.
        /// </summary>
        public SaleDashboardCardModel(string firstName, string lastName, string description, int saleId, DateTime totalDays)
        {
            this.FirstName = firstName;
            this.TotalDays = totalDays;
            this.Description = description;
            this.LastName = lastName;
            this.SaleId = saleId;
        }
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Description { get; set; }

        public int SaleId { get; set; }

        public DateTime TotalDays { get; set; }

        /// <summary>
        /// Set only for planned sales that have a date. BindDashboardData sorts the Planned and
        /// PlannedToday lists by this value.
        /// </summary>
        public DateTime? PlannedDate { get; set; }

        public SaleStatusType Status { get; set; }

        public string LastStepDescription { get; set; }

        public string Message { get; set; }
        public string Days { get; set; }
        /// <summary>
        /// PillText and PillKind stay null for interrupted and finished cards. For the other groups
        /// they carry a short label and one of "green", "amber", "red", "grey" or "orange".
        /// </summary>
        public string PillText { get; set; }
        public string PillKind { get; set; }
        /// <summary>
        /// True only for finished sales whose result code is 6, 7 or 13. Every other case,
        /// including a missing result, gives false.
        /// </summary>
        public bool IsInscribed { get; set; }
        public string DisplayName
        {
            get
            {
                // A null part concatenates as empty, and Trim drops the joining space when a part
                // is missing. If both parts are empty the card falls back to the sale id, so
                // SaleId 42 gives "#42".
                string name = (this.FirstName + " " + this.LastName).Trim();
                if (string.IsNullOrEmpty(name))
                {
                    return string.Format("#{0}", this.SaleId);
                }

                return name;
            }
        }
    }

    public class SaleDashboardCardsViewModel
    {
        public List<SaleDashboardCardModel> New { get; set; }
        public List<SaleDashboardCardModel> Interrupted { get; set; }
        public List<SaleDashboardCardModel> PlannedLate { get; set; }
        public List<SaleDashboardCardModel> Planned { get; set; }
        public List<SaleDashboardCardModel> PlannedToday { get; set; }
        public List<SaleDashboardCardModel> Finished { get; set; }
        public SalesSettingsViewModel SalesDashboardSettings { get; set; }
        public int CountNew { get; set; }
        public int CountInterrupted { get; set; }
        public int CountFinished { get; set; }
        public int CountPlannedToday { get; set; }
        public int CountPlannedLate { get; set; }
        public int CountPlanned { get; set; }

    }
}
