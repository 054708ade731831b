/*
 * Reads, counts and deletes the sent-mail records of an owner, and stamps them as read. Each
 * method takes an adapter from TableAdapters and disposes it when done. Date-range reads come in
 * three shapes: SentItem objects, SentItemOverView objects, or the raw typed DataTables. The
 * member, employee and sale lists go through DLMessages instead, on a connection opened from
 * ConnectedUser. Only the overview list catches errors; every other method lets exceptions reach
 * the caller.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    public class SentItemsFactory : BusinessObject
    {
        /// <summary>
        /// Stores the user that SentItem construction, error logging and connection opening all
        /// rely on, so it must be set before any other call.
        /// </summary>
        public SentItemsFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Get all sent items between dates for owner
        /// </summary>
        public List<SentItem> GetByDateList(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            var result = new List<SentItem>();
            using (var daSentItems = TableAdapters.SentItemsTableAdapter)
            {
                var dtSentItems = daSentItems.GetDataByDates(aFromDate, aToDate, aOwnerId);
                // Builds one SentItem per row in the table's order, so an empty range gives an
                // empty list rather than null.
                foreach (var row in dtSentItems)
                {
                    SentItem Item = new SentItem(ConnectedUser, row);
                    result.Add(Item);
                }
                return result;
            }
        }

        public List<SentItemOverView> GetByDateSentItemOverViewList(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            try
            {
                using (var daSentItems = TableAdapters.SENTITEMSOVERVIEWTableAdapter)
                {
                    // Uses the overview adapter, not the sent-items adapter used by GetByDateList,
                    // so rows come back as STSENTITEMSOVERVIEWRow and are projected into
                    // SentItemOverView.
                    var dtSentItems = daSentItems.GetDataByDates(10000, aFromDate, aToDate, aOwnerId);
                    return dtSentItems.Select(row => new SentItemOverView(row)).ToList();
                }
            }
            catch (Exception ex)
            {
                // The query parameters are serialized into the log entry so the failing range and
                // owner can be traced. The empty list that follows hides the failure from callers.
                ConnectedUser.InsertLoggingError(ex, true, nameof(GetByDateSentItemOverViewList), JsonConvert.SerializeObject(new { aFromDate, aToDate, aOwnerId }));
                return new List<SentItemOverView>();
            }
        }

        /// <summary>
        /// Gets the overview sent items as a DataTable.
        /// </summary>
        public STSENTITEMSOVERVIEWDataTable GetOverviewTableByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            var dtSentItems = new STSENTITEMSOVERVIEWDataTable();
            
            using (var daSentItems = TableAdapters.SENTITEMSOVERVIEWTableAdapter)
            {
                // Fills a table created here with the same arguments as the overview list, but
                // returns it unwrapped for callers that bind a DataTable directly.
                daSentItems.FillByDates(dtSentItems, 10000, aFromDate, aToDate, aOwnerId);
                
                return dtSentItems;
            }
        }

        /// <summary>
        /// Get all sent items in a datatable between dates for owner
        /// </summary>
        public STSENTITEMSDataTable GetByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            using (var daSentItems = TableAdapters.SentItemsTableAdapter)
            {
                return daSentItems.GetDataByDates(aFromDate, aToDate, aOwnerId);
            }
        }

        /// <summary>
        /// Returns number of sent items between dates for owner
        /// </summary>
        public int CountByDate(DateTime aFromDate, DateTime aToDate, int aOwnerId)
        {
            using (var daSentItems = TableAdapters.SENTITEMSOVERVIEWTableAdapter)
            {
                // A null count from the adapter becomes 0 through GetValueOrDefault before
                // conversion. The count comes from the overview adapter, like the overview lists.
                return Convert.ToInt32(daSentItems.CountByDates(aFromDate, aToDate, aOwnerId).GetValueOrDefault());
            }
        }

        /// <summary>
        /// Delete sent item with provided Id
        /// </summary>
        public int DeleteItem(int aId)
        {
            using (var daSentItems = TableAdapters.SentItemsTableAdapter)
            {
                daSentItems.DeleteMessage(aId);
                // Reports 1 without checking how many rows DeleteMessage removed, including when
                // none matched.
                return 1;
            }
        }

        /// <summary>
        /// Delete all sent items for owner
        /// </summary>
        public void RemoveAll(int aOwnerId)
        {
            using (var daSentItems = TableAdapters.SentItemsTableAdapter)
            {
                // The range from 1900-01-01 to DateTime.MaxValue stands for every date, so this
                // overload reuses the dated DeleteAll.
                daSentItems.DeleteAll(new DateTime(1900, 1, 1), DateTime.MaxValue, aOwnerId);
            }
        }

        /// <summary>
        /// Delete all sent items with a datestamp between provided dates for owner
        /// </summary>
        public void RemoveAll(DateTime aFrom, DateTime aTo, int aOwnerId)
        {
            using (var daSentItems = TableAdapters.SentItemsTableAdapter)
            {
                daSentItems.DeleteAll(aFrom, aTo, aOwnerId);
            }
        }

        /// <summary>
        /// Set date/time received datestamp for sent item with provided Id
        /// </summary>
        public void SetRead(int aId)
        {
            using (var daSentItems = TableAdapters.SentItemsTableAdapter)
            {
                // The read stamp is the value of Now at call time. Calling again overwrites an
                // earlier stamp.
                daSentItems.UpdateReadOn(Now, aId);
            }
        }

        /// <summary>
        /// Get all sent items by member
        /// </summary>
        public List<SentItem> GetByMemberId(int aMemberId)
        {
            List<SentItem> result = new List<SentItem>();
            using (var daSentItems = TableAdapters.SentItemsTableAdapter)
            {
                var dtSentItems = daSentItems.GetDataByMemberId(aMemberId);
                foreach (var row in dtSentItems)
                {
                    // Each row becomes a SentItem bound to the same ConnectedUser, as in
                    // GetByDateList.
                    SentItem sentItem = new SentItem(ConnectedUser, row);
                    result.Add(sentItem);
                }
                return result;
            }
        }

        public List<SentItemListRow> GetListByMemberId(int aMemberId)
        {
            // The connection is disposed after DLMessages returns, so the list must be fully built
            // by then.
            using (var conn = ConnectedUser.GetConnection())
                return DLMessages.GetSentItemsByMember(conn, aMemberId);
        }

        public List<SentItemListRow> GetListByEmployeeId(int aEmployeeId)
        {
            using (var conn = ConnectedUser.GetConnection())
                return DLMessages.GetSentItemsByEmployee(conn, aEmployeeId);
        }

        public List<SentItemListRow> GetListBySaleId(int aSaleId)
        {
            using (var conn = ConnectedUser.GetConnection())
                return DLMessages.GetSentItemsBySale(conn, aSaleId);
        }
    }
}
