/*
 * Wraps client log rows: ClientLogging exposes read-only properties over one row, and
 * ClientLoggings loads the rows from a start date onward and builds one ClientLogging per row. The
 * constructor loads today's entries, and Refresh can be called again with any earlier date. The
 * table and the item list are swapped together under the shared Lock, so readers never see one
 * updated without the other.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    // typed objects
    public class ClientLogging : BusinessObject
    {
        private readonly STCLIENTLOGGINGRow _row = null;
        public ClientLogging(ConnectedUser aConnectedUser, STCLIENTLOGGINGRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }
        public int Id
        {
            get { return _row.log_id; }
        }
        public DateTime CreatedOn
        {
            get { return _row.created_on; }
        }
        public string ClientName
        {
            get { return _row.client_name; }
        }
        public string Application
        {
            get { return _row.application; }
        }
        public string Version
        {
            get { return _row.version; }
        }
        public string Path
        {
            get { return _row.path; }
        }
        public int OwnerId
        {
            // A null owner is reported as 0 instead of throwing on the null column.
            get { return _row.Isowner_idNull() ? 0 : _row.owner_id; }
        }

    }
    public class ClientLoggings : BaseEnumerable<ClientLogging>
    {
        private STCLIENTLOGGINGDataTable _data = null;
        public STCLIENTLOGGINGDataTable GetData()
        {
            lock (Lock)
            {
                return _data;
            }
        }
        public ClientLoggings(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh(DateTime.Today);
        }
        public void Refresh(DateTime aFrom)
        {
            using (STCLIENTLOGGINGTableAdapter tableAdapter = new STCLIENTLOGGINGTableAdapter(ConnectedUser.ConnectionString))
            {
                STCLIENTLOGGINGDataTable data = new STCLIENTLOGGINGDataTable();
                // Querying and building items happen outside the lock, so readers keep seeing the
                // old data while the database is read.
                tableAdapter.FillByFromDate(data, aFrom);
                // items
                List<ClientLogging> items = (from r in data.Cast<STCLIENTLOGGINGRow>() select new ClientLogging(ConnectedUser, r)).ToList();
                // update
                lock (Lock)
                {
                    _data = data;
                    // The list is replaced rather than cleared, so lists handed out earlier keep
                    // their old contents.
                    Items = items;
                }
            }
        }
    }
}
