/*
 * Narrows the connected user's calendar group set rows to a single calendar group and exposes them
 * both as a private DataTable copy and as wrapped CalendarGroupSet items. The constructor builds
 * both views and then publishes them together under Lock, which the getters and Contains also
 * take. GetActiveList and GetActiveData filter out sets whose activity is missing or inactive,
 * while always keeping the set given as aKeepSetId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLPlanner;

namespace Drabezo.TorveNo.BusinessLayer;

public class CalendarGroupSets : BaseEnumerable<CalendarGroupSet>
{
    /// <summary>
    /// The keep id is matched ignoring case and skips the activity check, and a null or empty keep
    /// id keeps only active sets; a set with a null Activity is dropped.
    /// </summary>
    public List<CalendarGroupSet> GetActiveList(string aKeepSetId = null)
    {
        List<CalendarGroupSet> result = new List<CalendarGroupSet>();
        foreach (CalendarGroupSet calendarGroupSet in this)
        {
            if (!string.IsNullOrEmpty(aKeepSetId) && string.Equals(calendarGroupSet.SetId, aKeepSetId, StringComparison.OrdinalIgnoreCase))
            {
                result.Add(calendarGroupSet);
                continue;
            }

            Activity activity = calendarGroupSet.Activity;
            if (activity != null && activity.Active)
            {
                result.Add(calendarGroupSet);
            }
        }
        return result;
    }

    public STCALENDARGROUPSETDataTable GetActiveData(string aKeepSetId = null)
    {
        // Rows are deleted from a copy so the shared _data is not touched, and AcceptChanges at
        // the end removes those rows so the returned table holds only the kept ones.
        STCALENDARGROUPSETDataTable dataCopy = (STCALENDARGROUPSETDataTable)GetData().Copy();
        // Runs backwards so the loop stays correct even when deleting a row removes it from Rows.
        for (int i = dataCopy.Rows.Count - 1; i >= 0; i--)
        {
            STCALENDARGROUPSETRow row = (STCALENDARGROUPSETRow)dataCopy.Rows[i];
            // Rows that are already deleted are skipped because reading their fields throws; the
            // keep id is compared here with ==, so the match is case-sensitive.
            if (row.RowState != System.Data.DataRowState.Deleted && (string.IsNullOrEmpty(aKeepSetId) || !(row.set_id == aKeepSetId)))
            {
                Activity activity = ConnectedUser.Activities.FindById(row.set_id);
                if (activity == null || !activity.Active)
                {
                    row.Delete();
                }
            }
        }
        dataCopy.AcceptChanges();
        return dataCopy;
    }

    public STCALENDARGROUPSETDataTable GetData()
    {
        lock (Lock)
        {
            // The shared table itself is returned, and the lock only covers reading the field.
            return _data;
        }
    }

    private readonly int _calendarGroupId;

    private STCALENDARGROUPSETDataTable _data;
    public CalendarGroupSets(ConnectedUser connectedUser, int calendarGroupId)
        : base(connectedUser)
    {
        _calendarGroupId = calendarGroupId;
        STCALENDARGROUPSETDataTable table = new STCALENDARGROUPSETDataTable();
        foreach (STCALENDARGROUPSETRow calendarGroupSet in connectedUser.CalendarGroupSets)
        {
            if (calendarGroupSet.cal_group_id == calendarGroupId)
            {
                STCALENDARGROUPSETRow newRow = table.NewSTCALENDARGROUPSETRow();
                // Values are copied through ItemArray because a DataRow can belong to only one
                // table.
                newRow.ItemArray = calendarGroupSet.ItemArray;
                table.AddSTCALENDARGROUPSETRow(newRow);
            }
        }
        table.AcceptChanges();
        List<CalendarGroupSet> items = (from r in table.Cast<STCALENDARGROUPSETRow>()
                                        select new CalendarGroupSet(ConnectedUser, r)).ToList();
        // The table and the items are assigned together so readers never see one without the
        // other.
        lock (Lock)
        {
            _data = table;
            base.Items = items;
        }
    }

    public bool Contains(string setId)
    {
        lock (Lock)
        {
            // Exact match on set_id, scanned linearly.
            return _data.Cast<STCALENDARGROUPSETRow>().Any((STCALENDARGROUPSETRow r) => r.set_id == setId);
        }
    }
}
