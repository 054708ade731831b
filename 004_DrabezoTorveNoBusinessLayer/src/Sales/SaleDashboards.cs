/*
 * Loads a sale dashboard table for an owner, optionally narrowed to one employee, into in-memory
 * SaleDashboard items and turns them into dashboard card groups. Each constructor fills mData
 * through the connected user's sale factory, then calls ResetList, which rebuilds Items under Lock
 * and skips deleted rows. BindDashboardData filters the items by creation date and employee, then
 * sorts each sale by status and by dates relative to Now into six lists with display text and a
 * pill colour. It keeps one card per sale id and orders the planned lists by date.
 */
namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Drabezo.TorveNo.BusinessLayer.Sales;
    using static Drabezo.TorveNo.DataLayer.DLSales;

    /// <summary>
    /// SaleDashboards liste des données de business en RAM
    /// </summary>
    public class SaleDashboards : BaseEnumerable<SaleDashboard>
    {
        // Variables
        private readonly STSALEDASHBOARDDataTable mData;

        /// <summary>
        /// Passes 0 as the employee argument, while the overload below passes the given employee
        /// id. Both then build Items from the filled table.
        /// </summary>
        public SaleDashboards(ConnectedUser aConnectedUser, int aOwnerId, int SalesDashboardFinishedDays) : base(aConnectedUser)
        {
            this.mData = new STSALEDASHBOARDDataTable();
            // The table is handed over by reference to be filled. ResetList has to run afterwards,
            // because Items is built only from mData.
            this.ConnectedUser.SaleSaleFactory.LoadDashBoard(ref this.mData, aOwnerId, SalesDashboardFinishedDays, 0);
            this.ResetList();
        }
        public SaleDashboards(ConnectedUser aConnectedUser, int aOwnerId, int SalesDashboardFinishedDays, int aEmployeeId) : base(aConnectedUser)
        {
            this.mData = new STSALEDASHBOARDDataTable();
            this.ConnectedUser.SaleSaleFactory.LoadDashBoard(ref this.mData, aOwnerId, SalesDashboardFinishedDays, aEmployeeId);
            this.ResetList();
        }

        /// <summary>
        /// Items is cleared first so that a repeat call does not duplicate entries. Rows in the
        /// Deleted state are skipped because their field values can no longer be read.
        /// </summary>
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STSALEDASHBOARDRow row in this.mData)
                {
                    if (row.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new SaleDashboard(this.ConnectedUser, row));
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy made while holding Lock. Callers can iterate it without the lock, and
        /// changes to the returned list leave Items untouched.
        /// </summary>
        public List<SaleDashboard> List
        {
            get
            {
                lock (Lock)
                {
                    return this.Items.ToList();
                }
            }
        }
        /// <summary>
        /// With hasThisWeek, only records created within the last seven days of the clock are kept.
        /// A non-empty lEmps keeps only records whose employee id is in the array and drops records
        /// with no employee. A null or empty lEmps applies no employee filter.
        /// </summary>
        public SaleDashboardCardsViewModel BindDashboardData(bool hasThisWeek = false, int[] lEmps = null)
        {
            SaleDashboardCardsViewModel lModel = new SaleDashboardCardsViewModel();
            lModel.Finished = new List<SaleDashboardCardModel>();
            lModel.New = new List<SaleDashboardCardModel>();
            lModel.Planned = new List<SaleDashboardCardModel>();
            lModel.PlannedLate = new List<SaleDashboardCardModel>();
            lModel.PlannedToday = new List<SaleDashboardCardModel>();
            lModel.Interrupted = new List<SaleDashboardCardModel>();

            List<SaleDashboard> records;

            if (hasThisWeek)
            {
                // For example, run on a Friday at 10:00, a record from the previous Friday at
                // 09:00 is dropped and one from 11:00 that day is kept.
                records = this.Where(x => x.CreatedOn > DateTime.Now.AddDays(-7)).ToList();
            }
            else
            {
                records = this.ToList();
            }

            if (lEmps != null && lEmps.Length > 0)
            {
                records = records.Where(x => x.EmpId.HasValue && lEmps.Contains(x.EmpId.Value)).ToList();
            }

            // Only the first record of a sale id that lands in a group becomes a card. The id is
            // stored only when a card was placed, so a row with an unhandled status or a planned
            // row without a date does not block a later row of the same sale.
            var distinctSaleIds = new HashSet<int>();

            foreach (var record in records)
            {
                if (!distinctSaleIds.Contains(record.Id))
                {
                    int count_before = lModel.CountNew + lModel.CountInterrupted + lModel.CountPlannedToday + lModel.CountPlanned + lModel.CountPlannedLate + lModel.CountFinished;

                    string t_last_step = "";
                    if (record.HasLastStepId)
                    {
                        // An unknown step id gives an empty description instead of failing.
                        t_last_step = this.ConnectedUser.Steps.FindById(record.LastStepId.Value)?.Description ?? "";
                    }

                    SaleDashboardCardModel cardModel = new SaleDashboardCardModel(record.Firstname, record.LastName, record.Description, record.Id, record.CreatedOn)
                    {
                        Status = record.Status,
                        LastStepDescription = t_last_step,
                    };

                    // Today and yesterday are decided by calendar date, while the day count below
                    // uses the full elapsed time.
                    if (record.Status == SaleStatusType.Created)
                    {
                        cardModel.LastStepDescription = string.Empty;

                        if (record.CreatedOn.Date == this.Now.Date) // Today
                        {
                            cardModel.Message = string.Format("[{0}] {1} {2}{3}({4})", record.Id, record.Firstname, record.LastName, Environment.NewLine, this.Translate("lbltoday").ToLower());
                            cardModel.Days = this.Translate("lbltoday").ToLower() ?? "";
                            cardModel.PillText = cardModel.Days;
                            cardModel.PillKind = "green";

                            lModel.New.Add(cardModel);
                        }
                        else if (record.CreatedOn.Date == this.Now.Date.AddDays(-1)) // Yesterday
                        {
                            cardModel.Message = string.Format("[{0}] {1} {2}{3}({4})", record.Id, record.Firstname, record.LastName, Environment.NewLine, this.Translate("lblyesterday").ToLower());
                            cardModel.Days = this.Translate("lblyesterday").ToLower() ?? "";
                            cardModel.PillText = cardModel.Days;
                            cardModel.PillKind = "amber";

                            lModel.New.Add(cardModel);
                        }
                        else
                        {
                            // The elapsed time is cut to whole days. With Now at 10 Mar 09:00, a
                            // sale created 7 Mar 18:00 gives 2.6, which becomes 2, shown as "2
                            // days" in red. A sale created 8 Mar 23:00 gives 1.4, which becomes 1,
                            // shown as "1 day" in grey.
                            int days = (int)(this.Now - record.CreatedOn).TotalDays;
                            string t_day = this.Translate(days == 1 ? "lblday" : "lbldays").ToLower();
                            cardModel.Message = string.Format("[{0}] {1} {2}{3}({4} {5})", record.Id, record.Firstname, record.LastName, Environment.NewLine, days, t_day);
                            cardModel.Days = string.Format("{0} {1}", days, t_day);
                            cardModel.PillText = cardModel.Days;
                            cardModel.PillKind = days > 1 ? "red" : "grey";

                            lModel.New.Add(cardModel);
                        }

                        lModel.CountNew++;
                    }
                    else if (record.Status == SaleStatusType.Interrupted)
                    {
                        cardModel.Message = string.Format("[{0}] {1} {2}{3} {4}", record.Id, record.Firstname, record.LastName, Environment.NewLine, t_last_step);
                        lModel.Interrupted.Add(cardModel);
                        lModel.CountInterrupted++;
                    }
                    else if (record.Status == SaleStatusType.Planned)
                    {
                        // A planned sale without a date gets no card and no count.
                        if (!record.HasPlannedDateNull)
                        {
                            cardModel.PlannedDate = record.PlannedDate.Value;

                            // The group depends only on the date part, so a time earlier today
                            // still counts as today and not as late.
                            if (record.PlannedDate.Value.Date == this.Now.Date) // Today
                            {
                                cardModel.Message = string.Format("[{0}] {1} {2}{3} {4}", record.Id, record.Firstname, record.LastName, Environment.NewLine, t_last_step);
                                // The pill shows day and month, with the time on a second line,
                                // formatted in the current culture.
                                cardModel.PillText = record.PlannedDate.Value.ToString("d MMM") + "\n" + record.PlannedDate.Value.ToString("H:mm");
                                cardModel.PillKind = "green";

                                lModel.PlannedToday.Add(cardModel);
                                lModel.CountPlannedToday++;
                            }
                            else if (record.PlannedDate.Value.Date > this.Now.Date) // Future
                            {
                                cardModel.Message = string.Format("[{0}] {1} {2}{3} {4}{5}{6}", record.Id, record.Firstname, record.LastName, Environment.NewLine, t_last_step, Environment.NewLine, record.PlannedDate.Value.ToString("dddd d MMMM H:mm"));
                                cardModel.PillText = record.PlannedDate.Value.ToString("d MMM") + "\n" + record.PlannedDate.Value.ToString("H:mm");
                                cardModel.PillKind = "orange";

                                lModel.Planned.Add(cardModel);
                                lModel.CountPlanned++;
                            }
                            else // Past
                            {
                                cardModel.Message = string.Format("[{0}] {1} {2}{3} {4}", record.Id, record.Firstname, record.LastName, Environment.NewLine, t_last_step);

                                // Whole calendar days between the planned date and today, always
                                // at least 1 in this branch. For example, planned 7 Mar 16:00 with
                                // Now at 10 Mar 08:00 gives 3, shown as "3 days".
                                int days = (int)(this.Now.Date - record.PlannedDate.Value.Date).TotalDays;
                                string t_day = this.Translate(days == 1 ? "lblday" : "lbldays").ToLower();
                                cardModel.PillText = string.Format("{0} {1}", days, t_day);
                                cardModel.PillKind = "red";

                                lModel.PlannedLate.Add(cardModel);
                                lModel.CountPlannedLate++;
                            }
                        }
                    }
                    else if (record.Status == SaleStatusType.Finished)
                    {
                        cardModel.Message = string.Format("[{0}] {1} {2}{3} {4}", record.Id, record.Firstname, record.LastName, Environment.NewLine, t_last_step);

                        // SaleResult is turned into a nullable int so the switch can match plain
                        // numbers. A missing result falls to the default case.
                        int? v = record.SaleResult.HasValue ? (int?)(int)record.SaleResult.Value : null;
                        switch (v)
                        {
                            case 6:
                            case 7:
                            case 13:
                                cardModel.IsInscribed = true;
                                break;
                            default:
                                cardModel.IsInscribed = false;
                                break;
                        }

                        lModel.Finished.Add(cardModel);
                        lModel.CountFinished++;
                    }

                    int count_after = lModel.CountNew + lModel.CountInterrupted + lModel.CountPlannedToday + lModel.CountPlanned + lModel.CountPlannedLate + lModel.CountFinished;
                    // The card counts as placed only if one of the totals rose, which is the only
                    // case where the sale id is marked as seen.
                    if (count_after != count_before)
                    {
                        distinctSaleIds.Add(record.Id);
                    }
                }
            }

            // Only these two lists are reordered, by planned date. The other groups keep the order
            // of the records.
            lModel.PlannedToday = lModel.PlannedToday.OrderBy(x => x.PlannedDate).ToList();
            lModel.Planned = lModel.Planned.OrderBy(x => x.PlannedDate).ToList();

            return lModel;
        }
    }
}
