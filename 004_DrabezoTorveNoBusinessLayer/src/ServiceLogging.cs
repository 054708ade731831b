/*
 * Wraps rows of the service-logging data table as business objects. ServiceLogging exposes one
 * row's columns as properties and can mark that row deleted. ServiceLoggings loads a date window
 * of rows through DLServiceLogging and builds one item per non-deleted row under the base class
 * lock. Deleting through an item only changes the row state, so Refresh has to run before the item
 * leaves the list; DeleteAll instead truncates the whole database table with SQL and empties the
 * list.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class ServiceLogging: BusinessObject
	{
		private readonly STSERVICELOGGINGRow mRow;

		public ServiceLogging(ConnectedUser aConnectedUser, STSERVICELOGGINGRow aRow)
		{
			ConnectedUser = aConnectedUser;
			mRow = aRow;
		}

		public int SequenceNo => mRow.sequence_no;
		public string ClientName
		{
			get => mRow.client_name;
			set => mRow.client_name = value;
		}
        public string LogMessage
        {
            get => mRow.log_message;
            set => mRow.log_message = value;
        }
        public string CreatedBy
        {
            get => mRow.created_by;
            set => mRow.created_by = value;
        }
        public DateTime CreatedOn
        {
            get => mRow.created_on;
			set => mRow.created_on = value;
        }


		// Delete
		public bool Delete()
		{
			// Changes the row's state but leaves the wrapper in ServiceLoggings.Items until
			// Refresh rebuilds them.
			mRow.Delete();
			return false;
		}
	}


	public class ServiceLoggings: BaseEnumerable<ServiceLogging>
	{
        // --------------------------------------------------
		private readonly STSERVICELOGGINGDataTable _serviceLoggings;

		public STSERVICELOGGINGDataTable GetData()
        {
			return _serviceLoggings;
		}
        // --------------------------------------------------


		private readonly int _days = 1;
        public ServiceLoggings(ConnectedUser aConnectedUser, int days = 1) : base(aConnectedUser)
        {
            _days = days;

            // We need to get data incl. days upfront
            _serviceLoggings = new STSERVICELOGGINGDataTable();
            using var connection = ConnectedUser.GetConnection();
            // The date passed is midnight of today minus days, so the default of 1 passes
            // yesterday's date.
            DLServiceLogging.FillByCreatedOnDate(connection, _serviceLoggings, DateTime.Today.AddDays(-1 * _days));
            BuildItems();
        }
        public ServiceLoggings(ConnectedUser aConnectedUser, DateTime dateFrom, int days) : base(aConnectedUser)
        {
            // ServiceLoggings load is based on given From, but user is still capable to add days added to From

            _days = days;

            // We need to get data incl. days upfront
            _serviceLoggings = new STSERVICELOGGINGDataTable();
            using var connection = ConnectedUser.GetConnection();
            // Starts one day before dateFrom and trims the end below; e.g. dateFrom on day 10 with
            // days 3 passes day 9 here and keeps only rows created before midnight of day 13.
            DLServiceLogging.FillByCreatedOnDate(connection, _serviceLoggings, dateFrom.Date.AddDays(-1));

            DateTime lComputeUntil = dateFrom.Date.AddDays(days);

            // Walks backwards so RemoveAt does not shift the indexes still to be visited.
            for (int i = _serviceLoggings.Rows.Count - 1; i >= 0; i--)
            {
                if (((STSERVICELOGGINGRow)_serviceLoggings.Rows[i]).created_on >= lComputeUntil)
                {
                    _serviceLoggings.Rows.RemoveAt(i);
                }
            }
            _serviceLoggings.AcceptChanges();

            BuildItems();
        }
        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
				foreach (STSERVICELOGGINGRow row in _serviceLoggings.Rows)
                {
                    // Skips rows deleted through ServiceLogging.Delete, which is how Refresh hides
                    // them.
                    if (row.RowState != DataRowState.Deleted)
                    {
						Items.Add(new ServiceLogging(ConnectedUser, row));
					}
				}
            }
        }
        public void Refresh()
        {
			BuildItems();
		
        }


		// Delete all
		public bool DeleteAll()
		{
			ConnectedUser.ExecuteSQL("TRUNCATE TABLE GENERAL.STSERVICELOGGING", true);
			lock (Lock)
			{
				Items.Clear();
			}
			return true;
		}
	}
}
