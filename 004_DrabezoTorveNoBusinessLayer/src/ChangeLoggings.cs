/*
 * Loads the change-log rows of one entity type and id into a table kept for the object's lifetime,
 * and mirrors its live rows as ChangeLogging entries in Items. The constructor fills the table and
 * then builds the list. Delete marks one row deleted, writes the table back through the adapter
 * and rebuilds the list, so Items follows the table after each change.
 */
using System.Data;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The change history of one object, readable and erasable from the management pages.
    /// </summary>
    public class ChangeLoggings : BaseEnumerable<ChangeLogging>
    {
        private readonly DLGeneral.STCHANGELOGDataTable _data;

        public string EntityType { get; }

        public int EntityId { get; }

        public DLGeneral.STCHANGELOGDataTable GetData()
        {
            return _data;
        }

        public ChangeLoggings(ConnectedUser aConnectedUser, string aEntityType, int aEntityId) : base(aConnectedUser)
        {
            EntityType = aEntityType;
            EntityId = aEntityId;

            using (var lAdapter = this.TableAdapters.ChangeLogTableAdapter)
            {
                _data = lAdapter.GetData(EntityType, EntityId);
                Refresh();
            }
        }

        public bool Delete(int aHistoryId)
        {
            // Rows that are added or already deleted are never matched, and an unknown id returns
            // false before anything is written.
            DataRow lRow = FindHistoryRow(_data, "logging_seq_no", aHistoryId);
            if (lRow == null)
            {
                return false;
            }

            lRow.Delete();
            using (var lAdapter = this.TableAdapters.ChangeLogTableAdapter)
            {
                lAdapter.Update(_data);
                Refresh();
                return true;
            }
        }

        public void Refresh()
        {
            lock (Lock)
            {
                // Items is cleared before the null check, so a missing table leaves an empty list.
                Items.Clear();
                if (_data == null)
                {
                    return;
                }
                foreach (DataRow lRow in _data.Rows)
                {
                    if (lRow.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new ChangeLogging(this.ConnectedUser, lRow));
                    }
                }
            }
        }
    }
}
