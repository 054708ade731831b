/*
 * ClientSettings pairs a settings row with its JSON content deserialized into DBClientSettings;
 * callers change Settings and then call Update to serialize them back and write the row.
 * ClientSettingsFactory looks up a row by client name and application id, or inserts one and then
 * reads it back. Content that fails to parse, or parses to null, falls back to default settings,
 * so construction never fails on bad JSON.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Newtonsoft.Json;
using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClientSettings : BusinessObject
    {
        private readonly STCLIENTSETTINGSRow mRow = null;
        private DBClientSettings mValues = null;
        public int Id
        {
            get { return mRow.client_id; }
        }
        public AppId AppId
        {
            get { return (AppId)mRow.app_id; }
        }
        public DateTime CreatedOn
        {
            get { return mRow.created_on; }
        }
        public DateTime LastModifiedOn
        {
            get { return mRow.last_modified_on; }
        }
        public string ClientName
        {
            get { return mRow.client_name; }
        }
        public string Content
        {
            get { return mRow.content; }
        }
        public ClientSettings(ConnectedUser aConnectedUser, STCLIENTSETTINGSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
            // Parse errors are swallowed on purpose; the null check below then supplies defaults.
            try
            {
                // json 
                mValues = JsonConvert.DeserializeObject<DBClientSettings>(Content);
            }
            catch
            {
                // ignored
            }
            if (mValues == null)
            {
                // never mind, set generic settings
                mValues = new DBClientSettings();
            }
        }
        /// <summary>
        /// The setter replaces the whole object in memory only; nothing reaches the database until
        /// Update is called.
        /// </summary>
        public DBClientSettings Settings
        {
            get
            {
                return mValues;
            }
            set
            { 
                mValues = value; 
            }
        }
        public void Update()
        {
            // Stamps the modification time from ConnectedUser.Now, serializes the current Settings
            // over the whole content column, and writes just this one row.
            mRow.last_modified_on = ConnectedUser.Now;
            mRow.content = JsonConvert.SerializeObject(mValues);
            using (STCLIENTSETTINGSTableAdapter adapter = new STCLIENTSETTINGSTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Update(mRow);
            }
        }   
    }    
    /// <summary>
    /// Serialized as JSON through its public fields; keys missing from stored JSON keep these
    /// initial values, and the object-typed screen ids come back from JSON as Json.NET values, not
    /// as int.
    /// </summary>
    public class DBClientSettings
    {
        public Int32 OwnerId = 1;
        public object ScreenId = -1;
        public object ClientCheckinScreenId = -1;
        public int DebugMode;
        public bool ShowCheckinOnStartup = true;
        public string ComPort = "";
        public string ComPortDrawer = "";
        public string ComPortBankTerminal = "";
        public int PosPointId = 1;
        public int CheckInPointId = 3;
        public int CheckinDisplayId = 1;
        public bool CheckinAutoTicket = false;
        public int AdminSetting = 0;
    }
    public class ClientSettingsFactory : BusinessObject
    {
        // constructor
        public ClientSettingsFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }
        public ClientSettings Add(string aClientName, AppId aAppId)
        {
            using (STCLIENTSETTINGSTableAdapter adapter = new STCLIENTSETTINGSTableAdapter(ConnectedUser.ConnectionString))
            {
                // Inserts with both dates set to now and empty content, then re-reads by name and
                // application id so the returned object wraps a row as stored in the database.
                adapter.Insert((int)aAppId, aClientName, ConnectedUser.Now, ConnectedUser.Now, string.Empty);
                return Settings(aClientName, aAppId);
            }
        }
        public ClientSettings Settings(string aClientName, AppId aAppId)
        {
            STCLIENTSETTINGSDataTable data = new STCLIENTSETTINGSDataTable();
            // fill
            using (STCLIENTSETTINGSTableAdapter adapter = new STCLIENTSETTINGSTableAdapter(ConnectedUser.ConnectionString))
            {
                // fill and get
                adapter.FillByClientName(data, aClientName, (int)aAppId);
                // null if not found
                if (data.Rows.Count == 0)
                {
                    // Callers must handle null, which is also what Add passes on if the re-read
                    // finds nothing.
                    return null;
                }
                // If several rows match the name and application id, only the first one returned
                // is used.
                return new ClientSettings(ConnectedUser, data.Rows[0] as STCLIENTSETTINGSRow);
            }
        }
    }
}
