/*
 * Loads per-member analytics rows for one owner over a 30-day window at construction and turns
 * them into a pie-chart payload. The constructor fills a private data table through the analytics
 * adapter. ResetList then wraps every non-deleted row as a MemberReservationsAnalytic in Items
 * under Lock. GetReservationsPieChartData snapshots Items and asks the member adapter for the
 * owner's active-member count. It groups the rows' count values into fixed ranges and hands the
 * points, with the member total, to CommonHelper.SerializeObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberReservationsAnalytics : BaseEnumerable<MemberReservationsAnalytic>
    {
        #region private fields

        private readonly DLMember.STMEMBERSETAnalyticsDataTable mData;

        #endregion

        #region public fields

        public Int32 mOwnerId;

        #endregion

        #region constructor


        /// <summary>
        /// mOwnerId must be set before Fill30days runs, because it is passed as the owner filter;
        /// the adapter is disposed once the list is built.
        /// </summary>
        public MemberReservationsAnalytics(ConnectedUser aConnectedUser, int aOwnerId ) : base(aConnectedUser)
        {
            mOwnerId = aOwnerId;
            mData = new DLMember.STMEMBERSETAnalyticsDataTable();

            using (var adapter = TableAdapters.MemberSetAnalyticsTableAdapter)
            {
                adapter.Fill30days(mData, mOwnerId);
                ResetList();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Rebuilds Items from mData and skips rows in Deleted state, whose current column values
        /// can no longer be read.
        /// </summary>
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLMember.STMEMBERSETAnalyticsRow row in mData.Rows)
                {
                    if (row.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new MemberReservationsAnalytic(ConnectedUser, row));
                    }
                }
            }
        }

        #endregion

        #region public methods

        public object GetReservationsPieChartData(ChartDateFilterEnum aFilter)
        {
            List<dynamic> data = new List<dynamic>();

            using (var adapter = TableAdapters.MemberTableAdapter)
            {
                int allActiveMembers = adapter.CountActiveMembers(mOwnerId);
                List<MemberReservationsAnalytic> memberAttedances;
                lock (Lock)
                {
                    // Copies Items under the lock, so the grouping below works on a stable
                    // snapshot without holding Lock during the adapter call.
                    memberAttedances = Items.ToList();
                }
                if (aFilter == ChartDateFilterEnum.last30days)
                {
                    // Each loaded row counts as one member with reservations: with 50 active
                    // members and 20 rows, the "0" slice is 30.
                    int cntNone = memberAttedances.Count();
                    int cntNoneReserv = allActiveMembers - cntNone;

                    data.Add(new { x = "0", y = cntNoneReserv });

                    var plotList = memberAttedances.Select(x => x.VisitDay);

                    // The loop advances by reassigning i, which produces slices 1-3, 4-5, 6-7,
                    // 8-12 and 13+. For example, after the i == 1 branch sets i to 3, the
                    // increment moves it to 4. Each Count runs immediately, so the lambdas read i
                    // before it is changed.
                    for (int i = 1; i < 14; i++)
                    {
                        if (i == 1)
                        {
                            data.Add(new
                            {
                                x = $"{i}-3",
                                y = plotList.Where(x => x == i || x == 2 || x == 3).Count()
                            });
                            i = 3;
                        }
                        else if (i == 4)
                        {
                            data.Add(new
                            {
                                x = $"{i}-5",
                                y = plotList.Where(x => x == i || x == 5).Count()
                            });
                            i = 5;
                        }
                        else if (i == 6)
                        {
                            data.Add(new
                            {
                                x = $"{i}-7",
                                y = plotList.Where(x => x == i || x == 7).Count()
                            });
                            i = 7;
                        }
                        else if (i == 8)
                        {
                            data.Add(new
                            {
                                x = $"{i}-12",
                                y = plotList.Where(x => x > 7 && x < 13).Count()
                            });
                            i = 12;
                        }
                        else if(i == 13)
                        {
                            data.Add(new
                            {
                                x = $"13+ {Translate("lblreservations")}",
                                y = plotList.Where(x => x > 12).Count()
                            });
                            break;
                        }
                    }
                }
                
                // For any other filter, data stays empty and only cntMembers carries a value; the
                // result is returned in the Data property of an ExpandoObject.
                dynamic chartDataAmcharts = new System.Dynamic.ExpandoObject();
                chartDataAmcharts.Data = CommonHelper.SerializeObject(new
                {
                    cntMembers = allActiveMembers,
                    chartData = data
                });
                return chartDataAmcharts;
            }
        }
        #endregion
    }
}
