using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One logged API call, a row in General.STAPIKEYLOGGING.
    /// </summary>
    public class ApiKeyLog : BusinessObject
    {
        private readonly DataLayer.DLGeneral.STAPIKEYLOGGINGRow mRow;

        public ApiKeyLog(ConnectedUser aConnectedUser, DataLayer.DLGeneral.STAPIKEYLOGGINGRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public int Id => mRow.apilog_seq_no;
        public int? ApiKeyId => mRow.Isapi_key_idNull() ? null : (int?)mRow.api_key_id;
        public int OwnerId => mRow.owner_id;
        public DateTime CreatedOn => mRow.created_on;
        public string Method => mRow.IsmethodNull() ? string.Empty : mRow.method;
        public string Path => mRow.IspathNull() ? string.Empty : mRow.path;
        public string QueryString => mRow.Isquery_stringNull() ? string.Empty : mRow.query_string;
        public int? StatusCode => mRow.Isstatus_codeNull() ? null : (int?)mRow.status_code;
        public int? DurationMs => mRow.Isduration_msNull() ? null : (int?)mRow.duration_ms;
        public string IpAddress => mRow.Isip_addressNull() ? string.Empty : mRow.ip_address;
        public string UserAgent => mRow.Isuser_agentNull() ? string.Empty : mRow.user_agent;
        public string RequestBody => mRow.Isrequest_bodyNull() ? string.Empty : mRow.request_body;
        public string ErrorMessage => mRow.Iserror_messageNull() ? string.Empty : mRow.error_message;
    }

    /// <summary>
    /// Collection of logged API calls (GENERAL.STAPIKEYLOGGING). The listing is limited to a date range rather than
    /// the whole table; the default range is today only.
    /// </summary>
    public class ApiKeyLogs : BaseEnumerable<ApiKeyLog>
    {
        private DLGeneral.STAPIKEYLOGGINGDataTable _data;

        public DLGeneral.STAPIKEYLOGGINGDataTable GetData()
        {
            return _data;
        }

        /// <summary>Number of days covered by the loaded range (at least 1).</summary>
        private readonly int _days = 1;

        /// <summary>Empty collection; nothing is loaded.</summary>
        public ApiKeyLogs(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
        }
        public ApiKeyLogs(ConnectedUser aConnectedUser, int days) : base(aConnectedUser)
        {
            // Zero or negative day counts are raised to 1, so a load always covers at least one
            // day.
            _days = Math.Max(1, days);

            _data = new DLGeneral.STAPIKEYLOGGINGDataTable();

            using (var data = TableAdapters.ApiKeyLoggingTableAdapter)
            {
                // With days = 3 this starts two days before today at midnight, so today counts as
                // one of the days.
                var dateFrom = DateTime.Today.AddDays(-1 * (_days - 1));      // today, plus the previous days, of incoming API calls
                // The upper bound is tomorrow at midnight so all of today is included in the
                // half-open range.
                var dateTo = DateTime.Today.AddDays(1);
                data.FillByDateRange(_data, dateFrom, dateTo);

                BuildItems();
            }
        }

        /// <summary>Range-limited variant: loads the entries from the start of dateFrom over the given number of
        /// days.</summary>
        public ApiKeyLogs(ConnectedUser aConnectedUser, DateTime dateFrom, int days) : base(aConnectedUser)
        {
            // Same clamp as above; dateFrom's time of day is dropped below, so the range always
            // starts at midnight.
            _days = Math.Max(1, days);

            _data = new DLGeneral.STAPIKEYLOGGINGDataTable();

            using (var data = TableAdapters.ApiKeyLoggingTableAdapter)
            {
                // With dateFrom at 10:30 and days = 2 the range runs from midnight of that day to
                // midnight two days later.
                data.FillByDateRange(_data, dateFrom.Date, dateFrom.Date.AddDays(_days));     // same half-open date range as the constructor above
                BuildItems();
            }
        }

        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DLGeneral.STAPIKEYLOGGINGRow row in _data.Rows)
                {
                    // Rows flagged for deletion stay in the table until saved; they are skipped so
                    // they never show as entries.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new ApiKeyLog(this.ConnectedUser, row));
                    }
                }
            }
        }

        /// <summary>Empties the whole log table with TRUNCATE TABLE rather than deleting row by row, and clears the
        /// loaded entries.</summary>
        public bool DeleteAll()
        {
            // TRUNCATE removes every row for all keys and owners, not only the loaded range, and
            // it ignores filters.
            this.ConnectedUser.ExecuteSQL("TRUNCATE TABLE General.STAPIKEYLOGGING", true);

            lock (Lock)
            {
                Items.Clear();
                // The table is null when the collection was built with the empty constructor.
                _data?.Clear();
            }
            return true;
        }

        /// <summary>Inserts one log entry, with secrets in the query string and request body masked.
        /// Wraps the whole insert in try/catch: a logging failure must never surface as an error on the logged
        /// request.</summary>
        public void Add(int? aApiKeyId, int aOwnerId, string aMethod, string aPath, string aQueryString,
            int? aStatusCode, int? aDurationMs, string aIpAddress, string aUserAgent, string aRequestBody,
            string aErrorMessage)
        {
            try
            {
                // A fresh table per call keeps the new row apart from the loaded listing, so
                // logging never saves pending edits in _data.
                var data = new DLGeneral.STAPIKEYLOGGINGDataTable();
                var row = data.NewSTAPIKEYLOGGINGRow();

                if (aApiKeyId.HasValue) row.api_key_id = aApiKeyId.Value;
                row.owner_id = aOwnerId;
                // The timestamp comes from the connected user's clock, matching the clock used for
                // key expiry.
                row.created_on = this.ConnectedUser.Now;
                // Null or empty inputs leave the column as DBNull, which the ApiKeyLog properties
                // read back as an empty string.
                if (!string.IsNullOrEmpty(aMethod)) row.method = Cap(aMethod, 10);
                if (!string.IsNullOrEmpty(aPath)) row.path = Cap(aPath, 400);
                // Masking runs before capping, so a secret cut off at the 1000-character limit is
                // already masked.
                if (!string.IsNullOrEmpty(aQueryString)) row.query_string = Cap(LogRedactor.MaskSecrets(aQueryString), 1000);
                if (aStatusCode.HasValue) row.status_code = aStatusCode.Value;
                if (aDurationMs.HasValue) row.duration_ms = aDurationMs.Value;
                if (!string.IsNullOrEmpty(aIpAddress)) row.ip_address = Cap(aIpAddress, 45);
                if (!string.IsNullOrEmpty(aUserAgent)) row.user_agent = Cap(aUserAgent, 400);
                // The request body is masked but not capped.
                if (!string.IsNullOrEmpty(aRequestBody)) row.request_body = LogRedactor.MaskSecrets(aRequestBody);
                if (!string.IsNullOrEmpty(aErrorMessage)) row.error_message = Cap(aErrorMessage, 1000);

                data.Rows.Add(row);

                using (var ta = TableAdapters.ApiKeyLoggingTableAdapter)
                {
                    ta.Update(data);
                }
            }
            catch
            {
                // intentionally swallowed — see summary
            }
        }

        /// <summary>Log entries of one specific API key between aFrom and aTo.</summary>
        public System.Collections.Generic.List<ApiKeyLog> GetByApiKeyId(int aApiKeyId, DateTime aFrom, DateTime aTo)
        {
            using (var ta = TableAdapters.ApiKeyLoggingTableAdapter)
            {
                // The result comes straight from the adapter and is neither added to Items nor
                // kept in _data.
                var data = ta.GetDataByDates(aApiKeyId, aFrom, aTo);
                return data.Rows.Cast<DLGeneral.STAPIKEYLOGGINGRow>()
                    .Select(row => new ApiKeyLog(ConnectedUser, row))
                    .ToList();
            }
        }

        private static string Cap(string aValue, int aMax)
        {
            // A value exactly aMax long is kept whole; a longer one keeps its first aMax
            // characters.
            return aValue.Length > aMax ? aValue.Substring(0, aMax) : aValue;
        }
    }
}
