/*
 * Caches all needs-cover rows, keyed by item type and item id, and answers lookups from that
 * cache. Each write goes straight to the database through DLNeedsCover and is followed by Refresh,
 * which reloads the whole table, so lookups match the database as of the last write or refresh.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLEmployee;
using Drabezo.TorveNo.DataLayer.DLEmployeeTableAdapters;

using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class NeedsCoverItems : BusinessObject
    {
        private STNEEDSCOVERDataTable _data;

        public NeedsCoverItems(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            Refresh();
        }

        public void Refresh()
        {
            using (STNEEDSCOVERTableAdapter vTA = TableAdapters.NeedsCoverTableAdapter)
                _data = vTA.GetData();
        }

        public bool IsFlagged(NeedsCoverItemType aType, int aItemId)
        {
            return _data.FindByitem_typeitem_id((int)aType, aItemId) != null;
        }

        public int? GetAbsenceId(NeedsCoverItemType aType, int aItemId)
        {
            return _data.FindByitem_typeitem_id((int)aType, aItemId)?.absence_id;
        }

        public void Add(NeedsCoverItemType aType, int aItemId, int aAbsenceId, int aCreatedByEmpId)
        {
            // The duplicate check reads the cache, so a second Add for the same type and item does
            // nothing and keeps the first absence id.
            if (IsFlagged(aType, aItemId))
                return;

            using (var vCn = ConnectedUser.GetConnection())
                DLNeedsCover.InsertItem(vCn, (int)aType, aItemId, aAbsenceId, aCreatedByEmpId, ConnectedUser.Now);
            Refresh();
        }

        public void RemoveItem(NeedsCoverItemType aType, int aItemId)
        {
            using (var vCn = ConnectedUser.GetConnection())
                DLNeedsCover.DeleteItem(vCn, (int)aType, aItemId);
            Refresh();
        }

        public List<int> ItemIdsOfAbsence(NeedsCoverItemType aType, int aAbsenceId)
        {
            // Scans the cached rows and skips those marked Deleted; an absence with no matching
            // items gives an empty list.
            return _data.Where(r => r.RowState != DataRowState.Deleted
                && r.item_type == (int)aType
                && r.absence_id == aAbsenceId)
                .Select(r => r.item_id)
                .ToList();
        }

        public void RemoveByAbsence(int aAbsenceId)
        {
            using (var vCn = ConnectedUser.GetConnection())
                DLNeedsCover.DeleteByAbsence(vCn, aAbsenceId);
            Refresh();
        }
    }
}
