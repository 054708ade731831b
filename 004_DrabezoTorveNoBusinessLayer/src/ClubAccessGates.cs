/*
 * Keeps club gate-opening rules as typed data rows, lets callers edit them in memory and save
 * them, and decides whether a gate is open at a given moment. ClubAccessGate wraps one row and
 * turns database nulls into nullable values. ClubAccessGates holds the loaded table with one
 * wrapper per row, and swaps both together under the shared lock whenever it reloads. Deletes and
 * additions stay pending in the table until Update writes them and reloads. Rules fetched from a
 * web API are also split around each club's closed periods and posted to a device manager service.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer.API.Models.General;
using Drabezo.TorveNo.BusinessLayer.General.Models;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Wraps one gate rule row. Every property reads and writes that row directly, so changes show
    /// up in the owning table and are saved by either this object's Update or the collection's
    /// Update.
    /// </summary>
    public class ClubAccessGate : BusinessObject, IEntity
    {
        /// <summary>This entity has no description of its own.</summary>
        public string Description { get => string.Empty; set { } }

        private readonly STCLUBACCESSGATERow _row;

        public int Id => _row.club_access_gate_id;
        public bool IsInUse => false;
        public ClubAccessGate(ConnectedUser aConnectedUser, STCLUBACCESSGATERow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        public int OwnerId
        {
            get => _row.owner_id;
            set => _row.owner_id = value;
        }

        public int DisplayId
        {
            get => _row.display_id;
            set => _row.display_id = value;
        }

        public DateTime? DateAccessStart
        {
            // A database null comes back as null, and assigning null writes a database null rather
            // than a default date.
            get => _row.Isdate_access_startNull() ? (DateTime?)null : _row.date_access_start;
            set
            {
                if (!value.HasValue) _row.Setdate_access_startNull();
                else _row.date_access_start = value.Value;
            }
        }

        public DateTime? DateAccessEnd
        {
            get => _row.Isdate_access_endNull() ? (DateTime?)null : _row.date_access_end;
            set
            {
                if (!value.HasValue) _row.Setdate_access_endNull();
                else _row.date_access_end = value.Value;
            }
        }

        /// <summary>
        /// Stored as the integer value of DayType and read by IsRuleActiveAt; a value outside the
        /// cases DayMatches handles never matches any day.
        /// </summary>
        public DayType DayOfWeek
        {
            get => (DayType)_row.day_of_week;
            set => _row.day_of_week = (int)value;
        }

        public TimeSpan? StartTime
        {
            get => _row.Isstart_timeNull() ? (TimeSpan?)null : _row.start_time;
            set
            {
                if (!value.HasValue) _row.Setstart_timeNull();
                else _row.start_time = value.Value;
            }
        }

        public TimeSpan? EndTime
        {
            get => _row.Isend_timeNull() ? (TimeSpan?)null : _row.end_time;
            set
            {
                if (!value.HasValue) _row.Setend_timeNull();
                else _row.end_time = value.Value;
            }
        }

        /// <summary>
        /// IsGateOpenAt treats null as closed.
        /// </summary>
        public bool? OpenGate
        {
            get => _row.Isopen_gateNull() ? (bool?)null : _row.open_gate;
            set
            {
                if (!value.HasValue) _row.Setopen_gateNull();
                else _row.open_gate = value.Value;
            }
        }

        public ReturnModel Update(string aEmployee = "")
        {
            using (var adapter = new STCLUBACCESSGATETableAdapter(ConnectedUser.ConnectionString))
            {
                // Writes only this row's pending change through a short-lived adapter; the
                // collection's cached table and Items are not reloaded.
                adapter.Update(_row); 
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            using (var adapter = new STCLUBACCESSGATETableAdapter(ConnectedUser.ConnectionString))
            {
                // Deletes by Id directly in the database without marking the row in the cached
                // table, so the collection still holds it until a refresh.
                adapter.Delete(Id);
                return true;
            }
        }
    }

    /// <summary>
    /// Collection over the gate rule table. Items and the cached table always come from the same
    /// load or the same caller-supplied table.
    /// </summary>
    public class ClubAccessGates : BaseEntities<ClubAccessGate>
    {
        private STCLUBACCESSGATEDataTable _data;
        protected override string TitleKey
        {
            get { return "lblaccessgatecontrol"; }
        }

        protected override string SubtitleKey
        {
            get { return "lblAccessGateNoRuleInfo"; }
        }

        public ClubAccessGates(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            // Loads all rules right away, so the object can be used as soon as it is constructed.
            Refresh();
        }

        public ClubAccessGates(ConnectedUser aConnectedUser, ref STCLUBACCESSGATEDataTable data) : base(aConnectedUser)
        {
            // Uses the caller's table as the backing store, so row edits made through Items appear
            // in that table too.
            _data = data;
            Items = data.Cast<STCLUBACCESSGATERow>().Select(row => new ClubAccessGate(aConnectedUser, row)).ToList();
        }

        public override void Refresh()
        {
            var data = new STCLUBACCESSGATEDataTable();
            using (var adapter = new STCLUBACCESSGATETableAdapter(ConnectedUser.ConnectionString))
            {
                // The table and the wrapper list are built outside the lock and then swapped in
                // together, so code holding Lock never sees a table paired with wrappers from a
                // different load.
                adapter.Fill(data);
                var items = data.Cast<STCLUBACCESSGATERow>().Select(r => new ClubAccessGate(ConnectedUser, r)).ToList();
                lock (Lock)
                {
                    _data = data;
                    Items = items;
                }
            }
        }

        public override System.Data.DataTable GetData(bool aWithBlank)
        {
            if (aWithBlank)
            {
                // With a blank row, this returns a copy with a default row at index 0 and leaves
                // the cached table untouched; without one, it returns the live table itself.
                var data = (STCLUBACCESSGATEDataTable)_data.Copy();
                var newRow = data.NewSTCLUBACCESSGATERow();
                InitDefaults(newRow);
                data.Rows.InsertAt(newRow, 0);
                return data;
            }
            return _data;
        }

        private static void InitDefaults(STCLUBACCESSGATERow r)
        {
            // In IsGateOpenAt, an owner or display id of zero matches any owner or display.
            r.owner_id = 0;
            r.display_id = 0;
            r.day_of_week = 0;
        }

        public override bool Delete(int id)
        {
            var row = _data.FindByclub_access_gate_id(id);
            // An id that is not in the cached table gives false and changes nothing.
            if (row == null) return false;
            lock (Lock)
            {
                var item = Items.FirstOrDefault(i => i.Id == id);
                if (item != null) Items.Remove(item);
            }
            // Only marks the row deleted, or drops it if it was never saved; the database row is
            // removed when Update is called.
            row.Delete();
            return true;
        }

        public override void Update()
        {
            using (var adapter = new STCLUBACCESSGATETableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Update(_data);
                // Reloads after saving so the cache matches the database; this replaces Items, so
                // wrappers obtained earlier no longer belong to the cached table.
                Refresh();
            }
        }

        /// <summary>
        /// A holiday for the owner keeps the gate closed whatever the rules say. Otherwise the
        /// first open rule that matches owner, display and moment opens it, and no match means
        /// closed.
        /// </summary>
        public bool IsGateOpenAt(DateTime aMoment, int aOwnerId, int aDisplayId)
        {
            if (ConnectedUser.Days.IsHolidayAt(aMoment, aOwnerId))
            {
                return false;
            }

            foreach (var gate in Items)
            {
                // A rule with an owner or display id of zero matches any requested value.
                if (gate.OwnerId != 0 && gate.OwnerId != aOwnerId) continue;
                if (gate.DisplayId != 0 && gate.DisplayId != aDisplayId) continue;
                if (!gate.OpenGate.GetValueOrDefault()) continue;
                if (IsRuleActiveAt(gate, aMoment)) return true;
            }
            return false;
        }

        /// <summary>
        /// Dates are compared by calendar day and include both ends. The time window includes its
        /// start but not its end, so with 08:00–22:00, 21:59 is active and 22:00 is not. A missing
        /// bound means no limit on that side.
        /// </summary>
        public static bool IsRuleActiveAt(ClubAccessGate aGate, DateTime aMoment)
        {
            var date = aMoment.Date;
            var time = aMoment.TimeOfDay;

            if (aGate.DateAccessStart.HasValue && date < aGate.DateAccessStart.Value.Date) return false;
            if (aGate.DateAccessEnd.HasValue && date > aGate.DateAccessEnd.Value.Date) return false;

            if (!DayMatches(aGate.DayOfWeek, aMoment.DayOfWeek)) return false;

            if (aGate.StartTime.HasValue && time < aGate.StartTime.Value) return false;
            if (aGate.EndTime.HasValue && time >= aGate.EndTime.Value) return false;

            return true;
        }

        private static bool DayMatches(DayType aRule, DayOfWeek aDay)
        {
            switch (aRule)
            {
                case DayType.AllDays: return true;
                case DayType.Monday: return aDay == DayOfWeek.Monday;
                case DayType.Tuesday: return aDay == DayOfWeek.Tuesday;
                case DayType.Wednessday: return aDay == DayOfWeek.Wednesday;
                case DayType.Thursday: return aDay == DayOfWeek.Thursday;
                case DayType.Friday: return aDay == DayOfWeek.Friday;
                case DayType.Saturday: return aDay == DayOfWeek.Saturday;
                case DayType.Sunday: return aDay == DayOfWeek.Sunday;
                // DayOfWeek numbers Sunday as 0 and Saturday as 6, so Monday to Friday form the
                // unbroken range 1–5.
                case DayType.Weekdays: return aDay >= DayOfWeek.Monday && aDay <= DayOfWeek.Friday;
                case DayType.Weekend: return aDay == DayOfWeek.Saturday || aDay == DayOfWeek.Sunday;
                default: return false;
            }
        }

        /// <summary>
        /// Closed periods are looked up from today to this many years ahead; holidays beyond that
        /// do not split any rule.
        /// </summary>
        private const int HolidayHorizonYears = 10;
        /// <summary>
        /// Within one ApplyClosedPeriods call, fragments that need a new id are numbered upward
        /// from this value.
        /// </summary>
        private const int FragmentIdBase = 100000;

        /// <summary>
        /// One date range with a daily time range: a piece of a rule left after closed periods are
        /// subtracted.
        /// </summary>
        private sealed class GateWindow
        {
            public DateTime? From { get; set; }
            public DateTime? Until { get; set; }
            public TimeSpan? Start { get; set; }
            public TimeSpan? End { get; set; }
        }

        public override ClubAccessGate AddNew()
        {
            // The row joins the table as added and is saved on the next Update.
            var row = _data.NewSTCLUBACCESSGATERow();
            InitDefaults(row);
            _data.Rows.Add(row);
            var item = new ClubAccessGate(ConnectedUser, row);
            lock (Lock)
            {
                Items.Add(item);
            }
            return item;
        }

        /// <summary>
        /// Fetches the rules for the token, splits them around closed periods and pushes them.
        /// Returns true whenever the fetch succeeded, since SendToDeviceManager logs its own
        /// failures instead of throwing.
        /// </summary>
        public async Task<bool> GetClubAccessGates(string token = "")
        {
            bool result = false;
            string requestUri = ConnectedUser.GetBaseUrlCore(0, true) + $"/api/General/GetClubAccessGates?token=" + token;
            HttpResponseMessage response = await httpClient.GetAsync(requestUri);
            string jsonResponse = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                List<ClubAccessGateResult> gatesResult = JsonConvert.DeserializeObject<List<ClubAccessGateResult>>(jsonResponse);
                gatesResult = ApplyClosedPeriods(gatesResult);
                await SendToDeviceManager(gatesResult);
                result = true;
            }
            else
            {
                result = false;
                // A failed fetch logs the response body, and nothing is sent.
                InsertLoggingError(jsonResponse, "GetClubAccessGates");
            }
            return result;
        }

        /// <summary>
        /// Null or empty input is returned as it is. Each rule is expanded to one copy per owner
        /// from GetOwnersToSplit. Each copy starts as a single window, and every closed period of
        /// that owner is subtracted from it in turn. Each remaining window becomes one result rule,
        /// so a rule fully covered by closed periods produces no output.
        /// </summary>
        public List<ClubAccessGateResult> ApplyClosedPeriods(List<ClubAccessGateResult> aRules)
        {
            if (aRules == null || aRules.Count == 0) return aRules;

            var today = ConnectedUser.Today;
            var until = today.AddYears(HolidayHorizonYears);

            var closedPeriodsPerOwner = new Dictionary<int, List<ClubClosedPeriod>>();
            var result = new List<ClubAccessGateResult>();
            var fragmentId = FragmentIdBase;

            foreach (var rule in aRules)
            {
                foreach (var ownerId in GetOwnersToSplit(rule))
                {
                    // Closed periods are fetched once per owner and reused for every later rule of
                    // that owner.
                    if (!closedPeriodsPerOwner.TryGetValue(ownerId, out var periods))
                    {
                        periods = ConnectedUser.Days.GetClosedPeriods(ownerId, today, until);
                        closedPeriodsPerOwner.Add(ownerId, periods);
                    }

                    var windows = new List<GateWindow>
                    {
                        new GateWindow
                        {
                            From = rule.DateAccessStart,
                            Until = rule.DateAccessEnd,
                            Start = rule.StartTime,
                            End = rule.EndTime,
                        }
                    };
                    foreach (var period in periods)
                    {
                        windows = Subtract(windows, period);
                    }

                    var first = true;
                    foreach (var w in windows)
                    {
                        // The first window keeps the rule's own id only when the owner was not
                        // expanded; copies expanded from owner 0 to clubs get fresh ids for every
                        // fragment. For example, rule 7 for owner 3 split into two windows gives
                        // ids 7 and 100000.
                        result.Add(new ClubAccessGateResult
                        {
                            Id = first && ownerId == rule.OwnerId ? rule.Id : fragmentId++,
                            OwnerId = ownerId,
                            DisplayId = rule.DisplayId,
                            DateAccessStart = w.From,
                            DateAccessEnd = w.Until,
                            DayOfWeek = rule.DayOfWeek,
                            StartTime = w.Start,
                            EndTime = w.End,
                            OpenGate = rule.OpenGate,
                        });
                        first = false;
                    }
                }
            }
            return result;
        }

        private IEnumerable<int> GetOwnersToSplit(ClubAccessGateResult aRule)
        {
            // A specific owner is kept as it is. A wildcard rule stays a wildcard when no club has
            // holidays; otherwise it is copied once per club, so each copy can be cut by that
            // club's periods.
            if (aRule.OwnerId != 0) return new[] { aRule.OwnerId };
            if (!ConnectedUser.Days.HasClubHolidays) return new[] { 0 };
            return ConnectedUser.Clubs.Select(c => c.Id).ToList();
        }

        /// <summary>
        /// Removes one closed period from every window and returns the pieces; windows that do not
        /// touch the period pass through unchanged.
        /// </summary>
        private static List<GateWindow> Subtract(List<GateWindow> aWindows, ClubClosedPeriod aPeriod)
        {
            var result = new List<GateWindow>();
            foreach (var w in aWindows)
            {
                // No overlap between the rule and the closed period → keep the rule unchanged.
                if (w.Until.HasValue && w.Until.Value.Date < aPeriod.From ||
                    w.From.HasValue && w.From.Value.Date > aPeriod.Until)
                {
                    result.Add(w);
                    continue;
                }

                // from and until narrow the overlap of window and period to calendar days; a
                // missing window bound takes the period's bound.
                var from = w.From.HasValue && w.From.Value.Date > aPeriod.From ? w.From.Value.Date : aPeriod.From;
                var until = w.Until.HasValue && w.Until.Value.Date < aPeriod.Until ? w.Until.Value.Date : aPeriod.Until;

                // Left remainder.
                if (!w.From.HasValue || w.From.Value.Date < from)
                {
                    // The piece before the overlap ends the day before it. For example, Jan 1–Dec
                    // 31 minus Mar 10–12 leaves Jan 1–Mar 9 here and Mar 13–Dec 31 below.
                    result.Add(new GateWindow
                    {
                        From = w.From,
                        Until = from.AddDays(-1),
                        Start = w.Start,
                        End = w.End,
                    });
                }

                // Right remainder.
                if ((!w.Until.HasValue || w.Until.Value.Date > until) && until < DateTime.MaxValue.Date)
                {
                    // The MaxValue check stops AddDays(1) from overflowing when the overlap runs
                    // to the last day DateTime can hold.
                    result.Add(new GateWindow
                    {
                        From = until.AddDays(1),
                        Until = w.Until,
                        Start = w.Start,
                        End = w.End,
                    });
                }

                // Middle (if the closed period is a time range, not an entire day).
                if (!aPeriod.IsWholeDay)
                {
                    // Only a time-of-day period leaves part of the overlap days open; missing
                    // times mean 00:00 to 24:00. A whole-day period adds nothing here, so its
                    // overlap days are dropped.
                    var mStart = w.Start ?? TimeSpan.Zero;
                    var mEnd = w.End ?? TimeSpan.FromDays(1);
                    var cStart = aPeriod.StartTime ?? TimeSpan.Zero;
                    var cEnd = aPeriod.EndTime ?? TimeSpan.FromDays(1);

                    // When the times do not intersect, the overlap days keep the full window.
                    if (cEnd <= mStart || cStart >= mEnd)
                    {
                        result.Add(new GateWindow { From = from, Until = until, Start = w.Start, End = w.End });
                        continue;
                    }
                    // Keeps the hours before and after the closed range. For example, window
                    // 08:00–22:00 minus 12:00–14:00 gives 08:00–12:00 and 14:00–22:00 on the
                    // overlap days.
                    if (cStart > mStart)
                    {
                        result.Add(new GateWindow { From = from, Until = until, Start = w.Start, End = aPeriod.StartTime });
                    }
                    if (cEnd < mEnd)
                    {
                        result.Add(new GateWindow { From = from, Until = until, Start = aPeriod.EndTime, End = w.End });
                    }
                }
            }
            return result;
        }
        private async Task SendToDeviceManager(List<ClubAccessGateResult> rules)
        {
            var httpClient = new HttpClient();
            try
            {
                var url = "https://devicemanager.example";
                string lUrl = "/api/desktop/send-gate-access";

                // The device manager learns which platform the rules belong to from the first host
                // label of the core API URL.
                var baseUrl = GetPlatformKey(ConnectedUser.GetBaseUrlCore(0, true));

                var request = new SendGateAccessRequest
                {
                    ApiUrl = baseUrl,
                    Rules = rules
                };

                // The post is awaited directly.
                var client = new HttpClientHelper(new HttpClient(), url);
                var response = await client.Post(request, lUrl);

                var responseContent = await response.Content.ReadAsStringAsync();
                // A non-success response is logged as a warning, not thrown.
                if (!response.IsSuccessStatusCode)
                {
                    InsertLoggingWarning(
                        $"Gate rules not pushed to the device manager ({(int)response.StatusCode}): {responseContent}",
                        "SendToDeviceManager");
                    return;
                }

                int desktopCount = -1;
                try
                {
                    JObject json = JObject.Parse(responseContent);
                    // The sent count is read under either casing; a missing value or an
                    // unparseable body leaves -1, which the log shows as "?".
                    desktopCount = json.Value<int?>("sentDesktopCount")
                        ?? json.Value<int?>("SentDesktopCount")
                        ?? -1;
                }
                catch (JsonException)
                {
                }

                InsertLoggingInformation(
                    $"Gate rules pushed: {rules?.Count ?? 0} rule(s) to {(desktopCount < 0 ? "?" : desktopCount.ToString())} check-in app(s) of '{baseUrl}'",
                    "SendToDeviceManager");
            }
            catch (Exception ex)
            {
                // Any failure during the push is logged as a warning, so callers never get an
                // exception from this method.
                InsertLoggingWarning(
                    $"Gate rules not pushed to the device manager: {ex.Message}",
                    "SendToDeviceManager");
            }
            finally
            {
                httpClient.Dispose();
            }
        }
        public static HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Returns the lowercased first label of the host, so a host a.b.c gives "a". Blank input
        /// gives an empty string, and a string that is not an absolute URI is returned whole in
        /// lower case.
        /// </summary>
        public static string GetPlatformKey(string apiUrl)
        {
            if (string.IsNullOrWhiteSpace(apiUrl))
                return "";

            try
            {
                // Make sure it’s a valid URI
                var uri = new Uri(apiUrl);

                // Split on '.' and grab the first segment
                var host = uri.Host;
                var segments = host.Split('.');

                if (segments.Length > 0)
                    return segments[0].ToLower();
            }
            catch
            {
                // If it’s not a valid URI, fall back to the whole string
                return apiUrl.ToLower();
            }

            return apiUrl.ToLower();
        }
    }

    /// <summary>
    /// A span of days when a club is closed, both ends included and compared by calendar date in
    /// Subtract. With neither time set it covers whole days; otherwise it covers only the time
    /// range on each day.
    /// </summary>
    public class ClubClosedPeriod
    {
        public DateTime From { get; set; }

        public DateTime Until { get; set; }

        public TimeSpan? StartTime { get; set; }

        public TimeSpan? EndTime { get; set; }

        public bool IsWholeDay => !StartTime.HasValue && !EndTime.HasValue;
    }
}
