/*
 * Loads client display rows from the database into a typed table and wraps each row not marked
 * deleted in a ClientDisplay item, then offers lookups by id and by description plus a check-in
 * notification sent to a web API. The table is either filled fresh by Refresh or handed in by the
 * caller, and in both cases BuildItems rebuilds the item list from it under the shared Lock.
 * Signalling reads base URL and token parameters, posts a request model, and turns the HTTP
 * outcome into a ReturnModel, logging failures. It can be awaited, waited on synchronously, or
 * started without waiting.
 */
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClientDisplays : BaseEnumerable<ClientDisplay>
    {
        /// <summary>
        /// Backing table that Items are built from; Contains reads it directly, so it still sees
        /// rows marked deleted that BuildItems skipped.
        /// </summary>
        private STCLIENTDISPLAYDataTable _data = null;
        public STCLIENTDISPLAYDataTable GetData()
        {
            return _data;
        }
        protected override string TitleKey
        {
            get
            {
                return "lblcheckinpoints";
            }
        }
        protected override string SubtitleKey
        {
            get
            {
                return "lbladdeditcheckinpoints";
            }
        }
        public ClientDisplays(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }
        public ClientDisplays(ConnectedUser aConnectedUser, ref STCLIENTDISPLAYDataTable aData) : base(aConnectedUser)
        {
            _data = aData;
            BuildItems();  
        }
        private void BuildItems()
        {
            lock (Lock)
            {
                // Clearing first means repeated calls replace the list rather than appending
                // duplicate items.
                Items.Clear();
                foreach (STCLIENTDISPLAYRow record in _data.Rows)
                {
                    // Rows marked deleted stay in the table until changes are accepted, so they
                    // are skipped here and never become items.
                    if (record.RowState.Equals(DataRowState.Deleted)) continue;
                    Items.Add(new ClientDisplay(ConnectedUser, record));
                }
            }
        }
        public void Refresh()
        {
            // The new table is filled first and swapped in only after Fill returns, so a failing
            // query leaves the previous data and items in place.
            STCLIENTDISPLAYDataTable lData = new STCLIENTDISPLAYDataTable();
            using (STCLIENTDISPLAYTableAdapter lAdapter = new STCLIENTDISPLAYTableAdapter(ConnectedUser.ConnectionString ))
            {
                lAdapter.Fill(lData);
                _data = lData;
                BuildItems();
            }
        }

        public ClientDisplay FindById(int id)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.Id == id);
            }
        }
        public ClientDisplay FindByName(string name)
        {
            // Null is treated as empty, and both sides are trimmed and upper-cased, so " Front
            // desk " matches a description "FRONT DESK"; a null description matches a null or
            // blank name.
            name = name ?? string.Empty;
            name = name.Trim().ToUpper();
            lock (Lock)
            {
                return Items.FirstOrDefault(x => (x.Description ?? string.Empty).Trim().ToUpper()==name);
            }
        }
        public bool Contains(int checkinPointId)
        {
            // A deleted row's current values cannot be read, so its id comes from the Original
            // version; a row with id 5 that is marked for deletion still makes Contains(5) true.
            return _data.Rows.Cast<STCLIENTDISPLAYRow>().Any(x => (x.RowState == DataRowState.Deleted
                ? (int)x[_data.display_idColumn, DataRowVersion.Original]
                : x.display_id) == checkinPointId);
        }
        public ReturnModel SignalCheckin(string message, int checkInPointId = 0, int clubId = 0)
        {
            // Runs the core on a thread-pool task and blocks for its result so non-async callers
            // get a ReturnModel; the core catches its own exceptions, so the wait normally yields
            // a result instead of throwing.
            return Task.Run(() => SignalCheckinCore(message, checkInPointId, clubId)).Result;
        }
        public void SignalCheckinInBackground(string message, int checkInPointId = 0, int clubId = 0)
        {
            // The task is not kept or awaited, so any exception escaping the core is logged here
            // with its type and message.
            Task.Run(async () =>
            {
                try
                {
                    await SignalCheckinCore(message, checkInPointId, clubId);
                }
                catch (System.Exception ex)
                {
                    InsertLoggingError(
                        "SignalCheckinInBackground failed: " + ex.GetType().FullName + ": " + ex.Message,
                        "SignalCheckinInBackground");
                }
            });
        }

        public async Task<ReturnModel> SignalCheckinCore(string message, int checkInPointId = 0, int clubId = 0)
        {
            try
            {
                // Without a base URL parameter the method returns an error before building or
                // sending any request.
                if (GetParameterValue("web_baseurl_core", 0).Length == 0)
                {
                    return new ReturnModel("web_baseurl_core not defined", ReturnCodes.Error);
                }
                var requestModel = new CheckinSignalRRequestModel()
                {
                    Token = GetParameterValue("web_interface_token", 0),
                    From = this.ComputerName,
                    Data = message,
                    CheckInPointId = checkInPointId,
                    Owner = clubId
                };
                var httpClient = new System.Net.Http.HttpClient();
                HttpClientHelper server = new HttpClientHelper(httpClient, this.ConnectedUser.GetBaseUrlCore(clubId, true));
                HttpAPIResponse<CoreAPIResponseDT> response = await server.GenericAPICallHandler<CoreAPIResponseDT>(
                    endpoint: "/api/v1/notification/signalcheckin",
                    RequestTypeDT.POST,
                    requestModel);
                // A non-success status is logged and returned as an error; when the response has
                // no message the text falls back to the code, e.g. a 404 gives "SignalCheckinCore
                // failed (404)".
                if (!response.IsSuccessStatusCode)
                {
                    InsertLoggingError(
                        $"SignalCheckinCore failed ({(int)response.StatusCode}): {response.Message}",
                        "SignalCheckinCore");
                    return new ReturnModel(response.Message
                                           ?? $"SignalCheckinCore failed ({(int)response.StatusCode})", ReturnCodes.Error);
                }
                // Success carries the message from the response body, or "OK" when the body or its
                // message is missing.
                return new ReturnModel(response.Data?.Message ?? "OK", ReturnCodes.Success);
            }
            catch(Exception ex)
            {
                // Any exception, such as a failed connection, is logged and wrapped in a
                // ReturnModel rather than propagated to the caller.
                InsertLoggingError(ex, "SignalCheckinCore");
                return new ReturnModel(ex);
            }
        }
    }

    /// <summary>
    /// Body posted to the signal check-in endpoint; the defaults of 1 and -1 apply only when unset,
    /// and SignalCheckinCore sets both, so its own defaults of 0 are what get sent.
    /// </summary>
    public class CheckinSignalRRequestModel
    {
        public string Data { get; set; }
        public int CheckInPointId { get; set; } = 1;
        public string From { get; set; }
        public string Token { get; set; }
        public int Owner { get; set; } = -1;
    }
}
