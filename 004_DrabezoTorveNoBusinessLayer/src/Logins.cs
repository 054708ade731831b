/*
 * Loads the login rows in a date window starting at aDateFrom and lasting aDays days, one day by
 * default. Each row that is not deleted is wrapped in a Login item. DeleteAll empties the whole
 * stored table, then clears the in-memory table and the items.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;




namespace Drabezo.TorveNo.BusinessLayer
{
    public class Logins : BaseEnumerable<Login>
    {
        private readonly STLOGINDataTable _data;
        private readonly int _days;

        public STLOGINDataTable GetData()
        {
            return _data;
        }

        public Logins(ConnectedUser aConnectedUser, DateTime aDateFrom, int aDays = 1) : base(aConnectedUser)
        {
            _days = aDays;
            
            using (STLOGINTableAdapter tableAdapter = new STLOGINTableAdapter(ConnectedUser.ConnectionString))
            {
                // The window ends aDays after the start; for example, aDays 7 queries up to seven
                // days after aDateFrom.
                _data = tableAdapter.GetDataByDates(aDateFrom, aDateFrom.AddDays(_days));

                Refresh();
            }
        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();

                foreach (STLOGINRow row in _data.Rows)
                {
                    // Deleted rows cannot be read, so they are skipped.
                    if (row.RowState != System.Data.DataRowState.Deleted)
                    {
                        Items.Add(new Login(ConnectedUser, row));
                    }
                }
            }
        }

        public bool DeleteAll()
        {
            // Truncates every login row, not only those in this window; the local table and items
            // are cleared after.
            this.ConnectedUser.ExecuteSQL("TRUNCATE TABLE GENERAL.STLOGIN", true);
            _data.Clear();
            lock (Lock)
            {
                Items.Clear();
            }
            return true;
        }
    }
}
