/*
 * Wraps one revenue-group row from the data layer and exposes its columns as properties, so every
 * edit goes straight into that row. A group is built either around a row an existing table already
 * holds or by loading a single row by id through the table adapter. Update writes the row back
 * through the adapter. Delete first calls IsInUse, which treats id 1 as always in use and
 * otherwise counts references in items, subscriptions and member purchases.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class RevenueGroup : BaseEntity, IEntity
    {
        /// <summary>
        /// Every property reads and writes this row, so changes stay in its DataTable until Update
        /// here or the owning collection saves them.
        /// </summary>
        private readonly DLPos.STREVENUERow _row;

        public int Id { get { return _row.revenue_id; } }

        public RevenueGroup(ConnectedUser aConnectedUser, DLPos.STREVENUERow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public RevenueGroup(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (STREVENUETableAdapter ta = TableAdapters.RevenueGroupTableAdapter)
            {
                DLPos.STREVENUEDataTable dataById = ta.GetDataById(aId);
                // An empty result raises RevenueGroupNotFound rather than leaving _row null.
                if (dataById.Rows.Count == 0) throw new BLException(ReturnCodes.RevenueGroupNotFound);
                _row = dataById.FindByrevenue_id(aId);
            }
        }

        public override string Description
        {
            get { return _row.description; }
            // Values longer than 50 characters are cut by BusinessObject.Truncate before being
            // stored.
            set { _row.description = BusinessObject.Truncate(value, 50); }
        }

        public string GLAccount
        {
            // A database null reads back as an empty string; the setter stores whatever it is
            // given.
            get { return !_row.Isgl_accountNull() ? _row.gl_account : string.Empty; }
            set { _row.gl_account = value; }
        }

        public int RevenueType
        {
            get { return _row.revenue_type; }
            set { _row.revenue_type = value; }
        }

        public override int SequenceNo
        {
            get { return _row.sequence_no; }
            set { _row.sequence_no = value; }
        }

        public override bool Active
        {
            get { return _row.active; }
            set { _row.active = value; }
        }

        public override int OwnerId
        {
            get { return _row.owner_id; }
            set { _row.owner_id = value; }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (STREVENUETableAdapter ta = TableAdapters.RevenueGroupTableAdapter)
            {
                ta.Update(_row);
                return new ReturnModel();
            }
        }

        public override bool IsInUse()
        {
            // Id 1 counts as in use without any query, so this method and Delete never remove it.
            if (Id == 1) return true;
            int? total;
            using (Microsoft.Data.SqlClient.SqlConnection conn = ConnectedUser.GetConnection())
            {
                total = DLPosItems.CountByRevenueId(conn, Id);
            }

            // A positive item count returns at once, so the subscription and member-purchase
            // counts run only when no item uses this group.
            if (total.Value > 0) return true;

            using (Microsoft.Data.SqlClient.SqlConnection conn = ConnectedUser.GetConnection())
            {
                if (DLSubscriptions.CountByRevenueId(conn, Id).Value > 0) return true;
                if (DLMemberPurchases.CountByRevenueId(conn, Id).Value > 0) return true;
            }

            return false;
        }

        public override bool Delete(string aEmployee = "")
        {
            if (!IsInUse())
            {
                using (STREVENUETableAdapter ta = TableAdapters.RevenueGroupTableAdapter)
                {
                    // Removes the row in the database by Id through the adapter and reports true;
                    // a group still in use is left alone and false is returned.
                    ta.Delete(Id);
                    return true;
                }
            }
            return false;
        }
    }
}
