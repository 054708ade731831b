/*
 * Builds the data for one leads chart. The constructor fills a table for the date range and owner
 * through the fill query that matches the chart id, then wraps each row. GetLeadsAnalyticalData
 * turns those rows into x/y points and translates status numbers into labels for the new_leads
 * chart. Both methods use the chart id to pick a branch.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesLeadsAnalytics : BaseEnumerable<SalesLeadsAnalytic>
    {
        private readonly DLSales.STSALEANALYTICSDataTable mData;

        public SalesLeadsAnalytics(ConnectedUser aConnectedUser, DateTime aFromDate, DateTime aToDate,int aOwnerId, string aChartId) : base(aConnectedUser)
        {
            mData = new DLSales.STSALEANALYTICSDataTable();            
            using (DLSalesTableAdapters.STSALEANALYTICSTableAdapter ta = TableAdapters.SaleAnalyticsTableAdapter)
            {
				// An unknown chart id runs no query, leaving the table and the list empty.
				if (aChartId == "new_leads")
					ta.FillByStatus(mData, aFromDate, aToDate, aOwnerId);
				else if(aChartId == "leads_bysource")
                    ta.FillBySource(mData, aFromDate, aToDate, aOwnerId);
                else if (aChartId == "appointments_bycoach")
                    ta.FillByAppoinments(mData, aFromDate, aToDate, aOwnerId);
				else if (aChartId == "leads_results")
					ta.FillByResults(mData, aFromDate, aToDate, aOwnerId);
				else if (aChartId == "leads_timetofirstaction")
					ta.FillByTimeToFirstAction(mData, aFromDate, aToDate, aOwnerId);
				else if (aChartId == "leads_bytype")
					ta.FillByType(mData, aFromDate, aToDate, aOwnerId);
				ResetList();
            }
        }
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLSales.STSALEANALYTICSRow row in mData.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                        Items.Add(new SalesLeadsAnalytic(ConnectedUser, row));
                }
            }
        }

		public object GetLeadsAnalyticalData(string chartId)
		{						
			List<object> pieData = new List<object>();
			// With no items the result is null, not an empty list.
			if (Count > 0)
			{	
				foreach (SalesLeadsAnalytic sale in this)
				{
					// For these chart ids each row becomes one point, with its label as x and its
					// count as y.
					if (chartId == "leads_timetofirstaction")
						pieData.Add(new { x = sale.item_description, y =  sale.Count });
					else if(chartId == "leads_bysource" || chartId == "appointments_bycoach" || chartId == "leads_results" || chartId == "leads_bytype")
						pieData.Add(new { x = sale.item_description, y = sale.Count });
					else if (chartId == "new_leads")
					{
						int result;
						// new_leads rows carry a status number in the label; rows whose label is
						// not an integer are left out of the chart.
						bool isNumber = int.TryParse(sale.item_description, out result);
						if (isNumber)
						{   // -1 is New
							// e.g. a row labelled -1 with count 4 yields the point x =
							// Translate("lblNew"), y = 4; any other number is cast to a status
							// type and translated.
							if (result.Equals(-1))
								pieData.Add(new { x = Translate("lblNew"), y = sale.Count });
							else
								pieData.Add(new { x = GetLeadTranslations((Drabezo.TorveNo.BusinessLayer.Sales.SaleStatusType)result), y = sale.Count });
						}
					}
				}
				return pieData;
			}
			return null;
		}
		/// <summary>
		/// Maps a status to a translation key; Created and any unlisted value both give the lblNew
		/// text.
		/// </summary>
		public string GetLeadTranslations(Drabezo.TorveNo.BusinessLayer.Sales.SaleStatusType type)
		{
			string leadStatusType = "";
			switch (type)
			{
				case Drabezo.TorveNo.BusinessLayer.Sales.SaleStatusType.Created:
					leadStatusType = Translate("lblNew");
					break;
				case Drabezo.TorveNo.BusinessLayer.Sales.SaleStatusType.Interrupted:
					leadStatusType = Translate("lblInterrupted");
					break;
				case Drabezo.TorveNo.BusinessLayer.Sales.SaleStatusType.Planned:
					leadStatusType = Translate("lblplanned");
					break;
				case Drabezo.TorveNo.BusinessLayer.Sales.SaleStatusType.Finished:
					leadStatusType = Translate("lblFinished");
					break;
				default:
					leadStatusType = Translate("lblNew");
					break;
			}
			return leadStatusType;
		}
	}
}
