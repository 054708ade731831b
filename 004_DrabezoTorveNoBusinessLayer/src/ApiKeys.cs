using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Data;
using System.Threading.Tasks;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
   #region ------ ApiKeys -------

   /// <summary>
   /// The club's partner-API keys (table STAPIKEY).
   /// A key is stored as a hash only — the raw key is returned once on create.
   /// Each key holds an access level per area (general, employee, members, planner, leads,
   /// financial, checkin, io, chat and coach).
   /// </summary>
   public class ApiKeys : BaseEntities<ApiKey>
   {
      // ------ Members -------

      private STAPIKEYDataTable _data;
      /// <summary>
      /// EnsureFresh re-reads keys from the database at most this often per instance. A key revoked
      /// or edited on another instance can still resolve here for up to 60 seconds.
      /// </summary>
      private static readonly TimeSpan CacheDuration = TimeSpan.FromSeconds(60);

      protected override string TitleKey => "lblPartnerApi";
      protected override string SubtitleKey => "lblAddEditApiKeys";

      // ------ Constructor -------

      public ApiKeys(ConnectedUser aConnectedUser)
         : base(aConnectedUser)
      {
         // The list is loaded, and seeded if needed, at construction, so lookups work without an
         // explicit Refresh.
         Refresh();
      }

      // ------ Methods -------

      /// <summary>
      /// Reloads from the database. The store is seeded once from the legacy
      /// &apos;web_interface_token&apos; parameter (full access) and stamped &apos;apikeys_seeded&apos;
      /// so an empty list afterwards is the operator&apos;s deliberate choice.
      /// </summary>
      public override void Refresh()
      {
         // The lock statement is reentrant for the same thread. The nested locks in ResetList and
         // FindById, and the Refresh call made from EnsureFresh, therefore do not block
         // themselves.
         lock (Lock)
         {
            RefreshLocked();
         }
      }

      private DateTime _loadedAt = DateTime.MinValue;

      /// <summary>Caller must hold <c>Lock</c>.</summary>
      private void RefreshLocked()
      {
         using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
         {
            _data = ta.GetData();
         }
         // Once the flag is stamped this block is skipped for good, so emptying the table later
         // never brings the legacy keys back.
         if (ConnectedUser.GetParameterValue("apikeys_seeded", 0) != "1")
         {
            bool seedFailed = false;
            // Seeding only runs against an empty table. If keys already exist, the flag is stamped
            // without seeding.
            if (_data.Count == 0)
            {
               // One-time fallback: full-access keys from the legacy token.
               try { SeedFromLegacyToken(); }
               catch (Exception exc)
               {
                  seedFailed = true;
                  ConnectedUser.InsertLoggingError(exc, "ApiKeys.SeedFromLegacyToken");
               }
               // Re-read after seeding so the list holds the rows as the database stored them,
               // also when seeding threw halfway.
               using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
               {
                  _data = ta.GetData();
               }
            }
            // After a failed seed the flag stays unset, so the next refresh tries again. A failed
            // stamp is ignored and retried on the next refresh; by then any seeded rows keep the
            // seed from running twice.
            if (!seedFailed)
            {
               try { ConnectedUser.Parameters.Update("1", "apikeys_seeded"); } catch { }
            }
         }
         ResetList();
         // Restarts the 60 second cache window.
         _loadedAt = ConnectedUser.Now;
      }

      private void ResetList()
      {
         lock (Lock)
         {
            Items.Clear();
            // Rows marked deleted stay in _data until Update saves them, so they are skipped here.
            foreach (STAPIKEYRow row in _data.Rows)
            {
               if (row.RowState != DataRowState.Deleted)
                  Items.Add(new ApiKey(ConnectedUser, row, Lock));
            }
         }
      }

      /// <summary>Flat view for a manage grid.</summary>
      public override DataTable GetData(bool aWithBlank = false)
      {
         return _data;
      }

      public override ApiKey FindById(int aId)
      {
         lock (Lock)
         {
            return Items.FirstOrDefault(x => x.Id == aId);
         }
      }

      /// <summary>True when a key with this id is loaded.</summary>
      public override bool Contains(int aId)
      {
         lock (Lock)
         {
            return Items.Any(x => x.Id == aId);
         }
      }

      /// <summary>
      /// Resolves the club key by the hash of the raw presented value; null when no
      /// stored key matches.
      /// </summary>
      public ApiKey FindByRawKey(string aRawKey)
      {
         if (string.IsNullOrEmpty(aRawKey))
            return null;
         EnsureFresh();
         // Only the hash is ever compared, and letter case is ignored.
         string hash = ApiKey.ComputeHash(aRawKey);
         lock (Lock)
         {
            return Items.FirstOrDefault(k =>
               string.Equals(k.Hash, hash, StringComparison.OrdinalIgnoreCase));
         }
      }

      /// <summary>
      /// Re-reads the shared key table when the cached list is older than a minute — catches
      /// rotations/revocations made by another instance.
      /// </summary>
      public void EnsureFresh()
      {
         // The first check runs without the lock to keep the common path cheap. The second check
         // under the lock stops several threads that saw a stale list from each reloading it.
         if (ConnectedUser.Now - _loadedAt <= CacheDuration)
            return;
         lock (Lock)
         {
            if (ConnectedUser.Now - _loadedAt > CacheDuration)
               Refresh();
         }
      }

      /// <summary>Blank row with column defaults.</summary>
      public override ApiKey AddNew()
      {
         lock (Lock)
         {
            STAPIKEYRow newRow = NewRowWithDefaults();
            newRow.api_key_hash = string.Empty; // NOT NULL; the real hash is set on create
            // The row is added to _data but not saved; a later Update writes it. The returned
            // wrapper is a separate instance from the one in Items.
            _data.Rows.Add(newRow);
            ResetList();
            return new ApiKey(ConnectedUser, newRow, Lock);
         }
      }

      /// <summary>
      /// Creates a hashed key. Returns the row and the raw key — the raw key cannot be shown again later.
      /// </summary>
      public (ApiKey key, string rawKey) CreateKey(string description, int ownerId,
         ApiAccessLevel general, ApiAccessLevel employee, ApiAccessLevel members,
         ApiAccessLevel planner, ApiAccessLevel leads, ApiAccessLevel financial,
         ApiAccessLevel checkin, ApiAccessLevel io, ApiAccessLevel chat,
         ApiAccessLevel coach,
         LoggingMode loggingMode, int maxCalls, int callsPeriod, DateTime? validUntil,
         string createdBy)
      {
         lock (Lock)
         {
         string rawKey = GenerateRawKey();
         STAPIKEYRow row = NewRowWithDefaults();
         row.api_key_hash = ApiKey.ComputeHash(rawKey);
         // The hint is "cp_" plus the first 5 token characters. That is enough to recognise a key
         // in a list.
         row.api_key_hint = rawKey.Length <= 8 ? rawKey : rawKey.Substring(0, 8);
         row.max_calls = maxCalls;
         row.calls_period = callsPeriod;
         // The description is cut to 100 characters, and null becomes empty.
         row.description = string.IsNullOrEmpty(description) ? string.Empty : (description.Length <= 100 ? description : description.Substring(0, 100));
         row.owner_id = ownerId;
         row.logging_mode = (int)loggingMode;
         row.general_access = (int)general;
         row.employee_access = (int)employee;
         row.members_access = (int)members;
         row.planner_access = (int)planner;
         row.leads_access = (int)leads;
         row.financial_access = (int)financial;
         row.checkin_access = (int)checkin;
         row.io_access = (int)io;
         row.chat_access = (int)chat;
         row.coach_access = (int)coach;
         // Without validUntil the column keeps the new-row default, whereas UpdateKey clears it.
         if (validUntil.HasValue)
            row.valid_until = validUntil.Value;
         row.created_by = string.IsNullOrEmpty(createdBy) ? "system" : createdBy;
         _data.Rows.Add(row);
         using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
         {
            // Update writes every pending change in _data, including rows added by AddNew or
            // marked by Delete.
            ta.Update(_data);
         }
         ResetList();
         // The table was just written, so the cache window restarts without a re-read.
         _loadedAt = ConnectedUser.Now;
         // Falls back to a fresh wrapper when the row id is not in the rebuilt list.
         ApiKey created = FindById(row.api_key_id) ?? new ApiKey(ConnectedUser, row, Lock);
         return (created, rawKey);
         }
      }

      private static string GenerateRawKey()
      {
         // 24 bytes encode to exactly 32 Base64 characters with no padding. Removing '+' and '/'
         // can shorten the token, so a key is "cp_" plus at most 32 characters.
         byte[] bytes = new byte[24];
         using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
         {
            rng.GetBytes(bytes);
         }
         string token = Convert.ToBase64String(bytes).Replace("+", string.Empty).Replace("/", string.Empty).Replace("=", string.Empty);
         return "cp_" + token;
      }

      /// <summary>
      /// Updates editable fields. The raw key is not re-set.
      /// </summary>
      public bool UpdateKey(int id, string description, int ownerId,
         ApiAccessLevel general, ApiAccessLevel employee, ApiAccessLevel members,
         ApiAccessLevel planner, ApiAccessLevel leads, ApiAccessLevel financial,
         ApiAccessLevel checkin, ApiAccessLevel io, ApiAccessLevel chat,
         ApiAccessLevel coach,
         LoggingMode loggingMode, int maxCalls, int callsPeriod, DateTime? validUntil, bool active)
      {
         lock (Lock)
         {
         STAPIKEYRow row = _data.FindByapi_key_id(id);
         if (row == null)
            return false;
         row.description = string.IsNullOrEmpty(description) ? string.Empty : (description.Length <= 100 ? description : description.Substring(0, 100));
         row.owner_id = ownerId;
         row.active = active;
         row.max_calls = maxCalls;
         row.calls_period = callsPeriod;
         row.logging_mode = (int)loggingMode;
         row.general_access = (int)general;
         row.employee_access = (int)employee;
         row.members_access = (int)members;
         row.planner_access = (int)planner;
         row.leads_access = (int)leads;
         row.financial_access = (int)financial;
         row.checkin_access = (int)checkin;
         row.io_access = (int)io;
         row.chat_access = (int)chat;
         row.coach_access = (int)coach;
         // A null validUntil clears the expiry here, unlike in CreateKey.
         if (validUntil.HasValue)
            row.valid_until = validUntil.Value;
         else
            row.Setvalid_untilNull();
         using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
         {
            ta.Update(_data);
         }
         ResetList();
         _loadedAt = ConnectedUser.Now;
         return true;
         }
      }

      /// <summary>
      /// Counts one API request against the key&apos;s per-period rate limit. Per-key windows
      /// (max_calls/calls_period): 1=day, 2=month, 3=per 5 min, 4=per 15 min, 5=per hour.
      /// Returns false when the window is full. The counter and the window boundary are
      /// time-based here instead of started at key creation.
      /// </summary>
      public bool TryConsumeCall(int id)
      {
         lock (Lock)
         {
            STAPIKEYRow row = _data.FindByapi_key_id(id);
            // A max_calls of zero or less means no limit.
            if (row == null || row.max_calls <= 0)
               return true; // unknown key is rejected elsewhere; unlimited passes
            DateTime now = ConnectedUser.Now;
            // Windows follow the clock, not the first call. With period 3, a first call at 10:07
            // opens a window ending at 10:10. A period of zero or less never expires, so the count
            // only grows until max_calls.
            bool windowExpired = row.calls_period > 0 && (row.Iscalls_reset_onNull() || now >= row.calls_reset_on);
            int count = windowExpired ? 0 : row.call_count;
            // A refused call is neither counted nor written.
            if (count >= row.max_calls)
               return false;
            row.call_count = count + 1;
            // The boundary moves only when the window starts over, so calls within a window keep
            // its end.
            if (windowExpired)
               row.calls_reset_on = NextResetBoundary(now, row.calls_period);
            using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
            {
               // Only this row is written; other pending changes in _data wait for Update.
               ta.Update(row);
            }
            return true;
         }
      }

      /// <summary>Stamps the last-used time; throttled to once a minute to avoid write spam.</summary>
      public void MarkUsed(int id)
      {
         lock (Lock)
         {
            STAPIKEYRow row = _data.FindByapi_key_id(id);
            if (row == null)
               return;
            DateTime now = ConnectedUser.Now;
            // The first use, with no stamp yet, is always written.
            if (!row.Islast_used_onNull() && now - row.last_used_on < TimeSpan.FromMinutes(1))
               return;
            row.last_used_on = now;
            using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
            {
               ta.Update(row);
            }
         }
      }

      /// <summary>Start of the next rate-limit window after aNow.</summary>
      private static DateTime NextResetBoundary(DateTime aNow, int aPeriod)
      {
         switch (aPeriod)
         {
            case 1: // day
               return aNow.Date.AddDays(1);
            case 2: // month
               // For example, 31 January 10:00 gives 1 February 00:00.
               return new DateTime(aNow.Year, aNow.Month, 1).AddMonths(1);
            case 3: // 5 minutes
               return NextMinuteBoundary(aNow, 5);
            case 4: // 15 minutes
               return NextMinuteBoundary(aNow, 15);
            case 5: // hour
               return new DateTime(aNow.Year, aNow.Month, aNow.Day, aNow.Hour, 0, 0).AddHours(1);
            // An unlisted period returns aNow itself. The next call then already finds the window
            // expired, and the count starts over.
            default:
               return aNow;
         }
      }

      private static DateTime NextMinuteBoundary(DateTime aNow, int aMinutes)
      {
         DateTime minutePart = new DateTime(aNow.Year, aNow.Month, aNow.Day, aNow.Hour, aNow.Minute, 0);
         // Rounds up to the next multiple of aMinutes past the hour, always later than aNow. With
         // 5, 10:07:42 gives 10:07 plus 3 = 10:10, and 10:10:30 gives 10:15. With 15, 10:52 gives
         // 11:00.
         return minutePart.AddMinutes(aMinutes - minutePart.Minute % aMinutes);
      }

      public override bool Delete(int aId)
      {
         lock (Lock)
         {
         STAPIKEYRow row = _data.FindByapi_key_id(aId);
         if (row == null)
            return false;
         // This only marks the row; the database changes on the next Update call.
         row.Delete();
         ResetList();
         return true;
         }
      }

      public override void Update()
      {
         lock (Lock)
         {
         using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
         {
            ta.Update(_data);
         }
         }
      }

      /// <summary>Blank row with defaults.</summary>
      private STAPIKEYRow NewRowWithDefaults()
      {
         STAPIKEYRow row = _data.NewSTAPIKEYRow();
         row.description = string.Empty;
         row.active = true;
         row.logging_mode = (int)LoggingMode.Disabled;
         row.owner_id = 0;
         // A new key can read general data only and is limited to 25 calls per 5 minutes until set
         // otherwise.
         row.general_access = (int)ApiAccessLevel.Read;
         row.employee_access = (int)ApiAccessLevel.None;
         row.members_access = (int)ApiAccessLevel.None;
         row.planner_access = (int)ApiAccessLevel.None;
         row.leads_access = (int)ApiAccessLevel.None;
         row.financial_access = (int)ApiAccessLevel.None;
         row.checkin_access = (int)ApiAccessLevel.None;
         row.io_access = (int)ApiAccessLevel.None;
         row.chat_access = (int)ApiAccessLevel.None;
         row.coach_access = (int)ApiAccessLevel.None;
         row.max_calls = 25;
         row.calls_period = 3; // per 5 minutes
         row.call_count = 0;
         row.created_on = ConnectedUser.Now;
         row.created_by = "system";
         return row;
      }

      /// <summary>
      /// Migrates the legacy web interface tokens into full-access keys. Runs only once
      /// (guarded by &apos;apikeys_seeded&apos;) and only on a refresh that finds no rows.
      /// </summary>
      private void SeedFromLegacyToken()
      {
         // Several legacy tokens can be held, separated by ';'. Blanks are dropped and duplicates
         // collapsed, compared case-sensitively.
         List<string> tokens = (ConnectedUser.GetParameterValue("web_interface_token") ?? string.Empty)
            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(t => t.Trim())
            .Where(t => t.Length > 0)
            .Distinct()
            .ToList();
         if (tokens.Count == 0)
            return;
         foreach (string raw in tokens)
         {
            STAPIKEYRow row = NewRowWithDefaults();
            // The legacy token is hashed as is, so clients presenting it keep resolving through
            // FindByRawKey.
            row.api_key_hash = ApiKey.ComputeHash(raw);
            // Legacy hints use 6 characters where new keys use 8.
            row.api_key_hint = raw.Length <= 6 ? raw : raw.Substring(0, 6);
            row.description = "Migrated from web_interface_token";
            row.general_access = (int)ApiAccessLevel.Write;
            row.employee_access = (int)ApiAccessLevel.Write;
            row.members_access = (int)ApiAccessLevel.Write;
            row.planner_access = (int)ApiAccessLevel.Write;
            row.leads_access = (int)ApiAccessLevel.Write;
            row.financial_access = (int)ApiAccessLevel.Write;
            row.checkin_access = (int)ApiAccessLevel.Write;
            row.io_access = (int)ApiAccessLevel.Write;
            // chat and coach stay None for the legacy token.
            row.chat_access = (int)ApiAccessLevel.None;
            row.coach_access = (int)ApiAccessLevel.None;
            _data.Rows.Add(row);
         }
         using (STAPIKEYTableAdapter ta = TableAdapters.ApiKeyTableAdapter)
         {
            // All tokens are saved in one Update. If it throws, the caller logs the error and
            // leaves the seeded flag unset.
            ta.Update(_data);
         }
      }

      /// <summary>
      /// Asks the central service whether a quota override code is valid. Any failure
      /// returns false, so the key keeps its configured limit.
      /// </summary>
      public bool IsQuotaOverrideCode(string aCode)
      {
         if (string.IsNullOrWhiteSpace(aCode))
            return false;
         try
         {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            ConnectedUser.AddGenapiClubIdentity(headers);
            // The code is trimmed before sending, and a blank code never reaches the service.
            headers["x-quota-override-code"] = aCode.Trim();
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) })
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post,
               ConnectedUser.GetGenapiUrl().TrimEnd('/') + "/api/administration/CheckQuotaOverride"))
            {
               foreach (KeyValuePair<string, string> header in headers)
                  request.Headers.TryAddWithoutValidation(header.Key, header.Value);

               // Task.Run runs SendAsync on the thread pool before .Result blocks. This keeps its
               // continuations off the caller's synchronization context, which blocking directly
               // could deadlock.
               using (HttpResponseMessage response = Task.Run(() => client.SendAsync(request)).Result)
               {
                  if (!response.IsSuccessStatusCode)
                     return false;
                  string body = Task.Run(() => response.Content.ReadAsStringAsync()).Result;
                  Newtonsoft.Json.Linq.JToken valid = Newtonsoft.Json.Linq.JObject.Parse(body)
                     .GetValue("Valid", StringComparison.OrdinalIgnoreCase);
                  // Only a JSON boolean true counts. A string "true" or a missing field returns
                  // false, and so does a non-object body, which throws and is caught.
                  return valid != null && valid.Type == Newtonsoft.Json.Linq.JTokenType.Boolean && (bool)valid;
               }
            }
         }
         catch (Exception exc)
         {
            ConnectedUser.InsertLoggingError(exc, "ApiKeys.IsQuotaOverrideCode");
            return false;
         }
      }
   }

   #endregion
}
