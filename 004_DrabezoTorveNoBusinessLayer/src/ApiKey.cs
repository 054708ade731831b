/*
 * ApiKey exposes one stored API-key row as typed properties, with every field read and write
 * routed through the Read and Write helpers. Those helpers hold a lock object that callers may
 * share between instances. Computed members build on the raw fields: a readable limit text, a
 * validity check against the connected user's clock, and a lookup of the access level per
 * namespace. ComputeHash is static and produces the form stored in Hash. Update writes the row to
 * the database, while Delete only marks it deleted in its table.
 */
using System;
using System.Text;
using System.Data;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A row in GENERAL.STAPIKEY — one API key issued to a portal application.
    ///
    /// Wraps the DataRow directly rather than caching field values. Every read and write goes through a shared lock,
    /// so concurrent updates of the same row never work on stale copies.
    /// </summary>
    public class ApiKey : BaseEntity, IEntity
    {
        private readonly DataLayer.DLGeneral.STAPIKEYRow mRow;
        private readonly object mSync;

        public ApiKey(ConnectedUser aConnectedUser, DataLayer.DLGeneral.STAPIKEYRow aRow, object aSync)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
            // With a null aSync a private object is created, so the lock then guards only this
            // instance and not others wrapping the same row.
            mSync = aSync ?? new object();
        }

        /// <summary>
        /// Each property call takes the lock on its own, so two reads in a row can see different
        /// states; code that needs consistent fields locks once, as LimitDescription does.
        /// </summary>
        private T Read<T>(Func<DataLayer.DLGeneral.STAPIKEYRow, T> aGetter)
        {
            lock (mSync) { return aGetter(mRow); }
        }

        private void Write(Action<DataLayer.DLGeneral.STAPIKEYRow> aSetter)
        {
            lock (mSync) { aSetter(mRow); }
        }

        public int Id => Read(r => r.api_key_id);
        public string Hash => Read(r => r.api_key_hash);

        /// <summary>Short recognisable hint of the key, empty when none is stored. Display-only: Hash is still the sole
        /// authentication factor.</summary>
        public string Hint
        {
            // A null column comes back as an empty string so callers never get null, while the
            // setter stores the value as given.
            get => Read(r => r.Isapi_key_hintNull() ? string.Empty : r.api_key_hint);
            set => Write(r => r.api_key_hint = value);
        }
        public override string Description
        {
            get => Read(r => r.description);
            set => Write(r => r.description = BusinessObject.Truncate(value, 100));
        }
        public override bool Active
        {
            get => Read(r => r.active);
            set => Write(r => r.active = value);
        }
        public LoggingMode LoggingMode => Read(r => (LoggingMode)r.logging_mode);
        public int OwnerId => Read(r => r.owner_id);

        /// <summary>
        /// The stored integer is cast straight to the enum, so a number with no named member yields
        /// an unnamed enum value rather than an error.
        /// </summary>
        public ApiAccessLevel GeneralAccess => Read(r => (ApiAccessLevel)r.general_access);
        public ApiAccessLevel EmployeeAccess => Read(r => (ApiAccessLevel)r.employee_access);
        public ApiAccessLevel MembersAccess => Read(r => (ApiAccessLevel)r.members_access);
        public ApiAccessLevel PlannerAccess => Read(r => (ApiAccessLevel)r.planner_access);
        public ApiAccessLevel LeadsAccess => Read(r => (ApiAccessLevel)r.leads_access);
        public ApiAccessLevel FinancialAccess => Read(r => (ApiAccessLevel)r.financial_access);
        public ApiAccessLevel CheckinAccess => Read(r => (ApiAccessLevel)r.checkin_access);
        public ApiAccessLevel IoAccess => Read(r => (ApiAccessLevel)r.io_access);
        public ApiAccessLevel ChatAccess => Read(r => (ApiAccessLevel)r.chat_access);
        public ApiAccessLevel CoachAccess => Read(r => (ApiAccessLevel)r.coach_access);

        public int MaxCalls => Read(r => r.max_calls);
        public int CallsPeriod => Read(r => r.calls_period);
        public int CallCount => Read(r => r.call_count);
        /// <summary>
        /// The null check runs first because the typed row accessor cannot return a database null.
        /// </summary>
        public DateTime? CallsResetOn => Read(r => r.Iscalls_reset_onNull() ? null : (DateTime?)r.calls_reset_on);
        public DateTime? ValidUntil => Read(r => r.Isvalid_untilNull() ? null : (DateTime?)r.valid_until);
        public DateTime? LastUsedOn => Read(r => r.Islast_used_onNull() ? null : (DateTime?)r.last_used_on);
        public DateTime CreatedOn => Read(r => r.created_on);
        public string CreatedBy => Read(r => r.created_by);

        public string LimitDescription
        {
            get
            {
                int max; int period;
                // Both fields are copied under one lock so the text never mixes a limit and period
                // from different updates.
                lock (mSync) { max = mRow.max_calls; period = mRow.calls_period; }
                // Zero or a negative limit means unlimited, whatever the period holds.
                if (max <= 0) return "no limit";
                var unit = max == 1 ? "call" : "calls";
                string period_desc;
                // For example, max 10 with period 5 gives "max 10 calls per hour", and max 1 with
                // period 0 or any unlisted code gives "max 1 call total".
                switch (period)
                {
                    case 1: period_desc = "per day"; break;
                    case 2: period_desc = "per month"; break;
                    case 3: period_desc = "per 5 minutes"; break;
                    case 4: period_desc = "per 15 minutes"; break;
                    case 5: period_desc = "per hour"; break;
                    default: period_desc = "total"; break;
                }
                return $"max {max} {unit} {period_desc}";
            }
        }

        /// <summary>True if this key is switched on and hasn't expired (or has no expiry).</summary>
        public bool IsCurrentlyValid
        {
            get
            {
                if (!Active) return false;
                // A key with no expiry never expires here, and one whose ValidUntil equals Now
                // still counts as valid because only a strictly earlier time fails.
                if (ValidUntil.HasValue && ValidUntil.Value < this.ConnectedUser.Now) return false;
                return true;
            }
        }

        /// <summary>Access level this key has for aNamespace; any other namespace gets None.</summary>
        public ApiAccessLevel AccessFor(ApiNamespace aNamespace)
        {
            // Any namespace outside these ten cases falls to None, so a new namespace gets no
            // access until it is mapped here.
            switch (aNamespace)
            {
                case ApiNamespace.General: return GeneralAccess;
                case ApiNamespace.Employee: return EmployeeAccess;
                case ApiNamespace.Members: return MembersAccess;
                case ApiNamespace.Planner: return PlannerAccess;
                case ApiNamespace.Leads: return LeadsAccess;
                case ApiNamespace.Financial: return FinancialAccess;
                case ApiNamespace.Checkin: return CheckinAccess;
                case ApiNamespace.Io: return IoAccess;
                case ApiNamespace.Chat: return ChatAccess;
                case ApiNamespace.Coach: return CoachAccess;
                default: return ApiAccessLevel.None;
            }
        }

        /// <summary>Stamp last-use metadata of this key through the key collection.</summary>
        public void MarkUsed()
        {
            // The stamp goes through the key collection by Id rather than writing this row
            // directly.
            ConnectedUser.ApiKeys.MarkUsed(Id);
        }

        /// <summary>SHA-256 of a raw key, as uppercase hex without separators.</summary>
        public static string ComputeHash(string aRawKey)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                // A null key is hashed as an empty string, and the text is turned into UTF-8 bytes
                // before hashing.
                var bytes = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(aRawKey ?? string.Empty));
                // BitConverter gives uppercase pairs joined by dashes, so removing them turns the
                // 32-byte digest into 64 hex characters.
                return System.BitConverter.ToString(bytes).Replace("-", string.Empty);
            }
        }

        // --- BusinessObject contract ---

        public override bool IsInUse() => false;

        public override ReturnModel Update(string aEmployee = "")
        {
            // The lock is held for the whole database write, so no other access on the same lock
            // changes the row mid-save.
            lock (mSync)
            {
                using (var ta = TableAdapters.ApiKeyTableAdapter)
                {
                    ta.Update(mRow);
                }
            }
            // Every call that does not throw returns a fresh ReturnModel, and any exception from
            // the adapter reaches the caller.
            return new ReturnModel();
        }

        public override bool Delete(string aEmployee = "")
        {
            lock (mSync)
            {
                // A second call on an already deleted row returns false and changes nothing.
                if (mRow.RowState == DataRowState.Deleted) return false;
                // This only marks the row as deleted in its table; the database row is removed
                // only when the row is later passed to a table adapter update.
                mRow.Delete();
                return true;
            }
        }
    }
}
