/*
 * Keeps an edit lock for each scheme in the lock_emp_id and lock_expires_on columns of
 * Fitness.STSCHEME, as an employee id plus a lease expiry. Acquire reads the row, asks
 * EditLock.Evaluate for a decision, then writes with a guarded UPDATE. Heartbeat extends the
 * current holder's lease, and Release clears it. When a write affects no row, Refused rereads the
 * row to report the holder's name, the expiry and whether a takeover is possible. Each helper
 * opens its own connection, so the read and the write in Acquire are separate round trips.
 */
using System;
using System.Data;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Advisory edit lock on a scheme. This is a coordination aid, not a
    /// safety control.
    /// </summary>
    public static class SchemeEditLocks
    {
        /// <summary>
        /// Returns two nulls when no row matches the scheme id, the same shape as a row whose lock
        /// columns are NULL, so callers cannot tell a missing scheme from a free lock.
        /// </summary>
        private static (int? lockedBy, DateTime? expiresOn) Read(ConnectedUser aConnectedUser, int aSchemeId)
        {
            using var conn = aConnectedUser.GetConnection();
            using var command = new SqlCommand(
                "SELECT lock_emp_id, lock_expires_on FROM Fitness.STSCHEME WHERE scheme_id = @id", conn);
            command.Parameters.AddWithValue("@id", aSchemeId);
            using var reader = command.ExecuteReader();
            if (!reader.Read()) return (null, null);
            int? lockedBy = reader.IsDBNull(0) ? null : reader.GetInt32(0);
            DateTime? expires = reader.IsDBNull(1) ? null : reader.GetDateTime(1);
            return (lockedBy, expires);
        }

        /// <summary>
        /// Binds all four parameters on every call, even for statements that use fewer. Returns the
        /// rows affected, which callers compare against 1.
        /// </summary>
        private static int Execute(ConnectedUser aConnectedUser, string aSql,
            int aSchemeId, int aEmployeeId, DateTime aNow, DateTime? aExpiresOn)
        {
            using var conn = aConnectedUser.GetConnection();
            using var command = new SqlCommand(aSql, conn);
            command.Parameters.AddWithValue("@id", aSchemeId);
            command.Parameters.AddWithValue("@emp", aEmployeeId);
            command.Parameters.AddWithValue("@now", aNow);
            // A null expiry is sent as DBNull.Value because AddWithValue with a plain null would
            // not bind SQL NULL; Release relies on this.
            command.Parameters.AddWithValue("@expires", (object)aExpiresOn ?? DBNull.Value);
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Gives an empty string for a null id or when loading the Employee throws, so a failed
        /// name lookup never breaks the lock reply.
        /// </summary>
        private static string Name(ConnectedUser aConnectedUser, int? aEmployeeId)
        {
            if (aEmployeeId == null) return "";
            try { return new Employee(aConnectedUser, aEmployeeId.Value).FullName; }
            catch (Exception) { return ""; }
        }

        private static SchemeEditLockResult Refused(ConnectedUser aConnectedUser, int aSchemeId, int aEmployeeId)
        {
            // Rereads instead of reusing the caller's earlier read, so the reply reflects whoever
            // won a concurrent write.
            var (lockedBy, expires) = Read(aConnectedUser, aSchemeId);
            return new SchemeEditLockResult
            {
                Granted = false,
                TakeoverEligible = EditLock.Evaluate(
                    lockedBy, expires, aEmployeeId, aConnectedUser.Now, aIsTakeover: false)
                    == LockDecision.TakeoverEligible,
                LockedBy = Name(aConnectedUser, lockedBy),
                ExpiresAt = expires,
            };
        }

        /// <summary>
        /// Atomic: the UPDATE's WHERE clause is the same state-machine predicate
        /// (free, my own, or takeover-with-flag), so two concurrent clicks cannot
        /// both win. Rows affected == 0 means another holder got in.
        /// </summary>
        public static SchemeEditLockResult Acquire(ConnectedUser aConnectedUser,
            int aSchemeId, int aEmployeeId, bool aTakeover)
        {
            var now = aConnectedUser.Now;
            var (lockedBy, expires) = Read(aConnectedUser, aSchemeId);
            if (EditLock.Evaluate(lockedBy, expires, aEmployeeId, now, aTakeover)
                != LockDecision.Granted)
            {
                return Refused(aConnectedUser, aSchemeId, aEmployeeId);
            }

            // The lease starts from the same now used for evaluation. For example, with a
            // five-minute LeaseDuration, a grant at 10:00 expires at 10:05.
            var newExpiry = now.Add(EditLock.LeaseDuration);
            // With the takeover flag, the guard also matches a lock whose lease ended at or before
            // now. Without it, only a free row or one this employee already holds can be updated.
            var takeoverClause = aTakeover ? " OR lock_expires_on <= @now" : "";
            int rows = Execute(aConnectedUser,
                "UPDATE Fitness.STSCHEME SET lock_emp_id = @emp, lock_expires_on = @expires\n" +
                "WHERE scheme_id = @id AND (lock_emp_id IS NULL OR lock_expires_on IS NULL OR lock_emp_id = @emp" + takeoverClause + ")",
                aSchemeId, aEmployeeId, now, newExpiry);
            // Zero rows means the guard stopped matching between the read and the write, because
            // another employee got in first.
            if (rows != 1) return Refused(aConnectedUser, aSchemeId, aEmployeeId);

            return new SchemeEditLockResult { Granted = true, ExpiresAt = newExpiry };
        }

        public static SchemeEditLockResult Heartbeat(ConnectedUser aConnectedUser,
            int aSchemeId, int aEmployeeId)
        {
            var now = aConnectedUser.Now;
            var newExpiry = now.Add(EditLock.LeaseDuration);
            // Only the current holder can extend the lease. The holder is matched by id alone, not
            // by expiry, so a lapsed lease still owned by this employee is renewed.
            int rows = Execute(aConnectedUser,
                "UPDATE Fitness.STSCHEME SET lock_expires_on = @expires WHERE scheme_id = @id AND lock_emp_id = @emp",
                aSchemeId, aEmployeeId, now, newExpiry);
            if (rows != 1) return Refused(aConnectedUser, aSchemeId, aEmployeeId);

            return new SchemeEditLockResult { Granted = true, ExpiresAt = newExpiry };
        }

        /// <summary>
        /// Owner-only release; harmless if the lock was already taken over.
        /// </summary>
        public static void Release(ConnectedUser aConnectedUser, int aSchemeId, int aEmployeeId)
        {
            // Matching on lock_emp_id makes a release by a former holder affect no row, and the
            // row count is ignored.
            Execute(aConnectedUser,
                "UPDATE Fitness.STSCHEME SET lock_emp_id = NULL, lock_expires_on = NULL WHERE scheme_id = @id AND lock_emp_id = @emp",
                aSchemeId, aEmployeeId, aConnectedUser.Now, null);
        }

        /// <summary>
        /// Non-null display name when another employee validly holds the lock;
        /// null otherwise (free, expired, own, or a new scheme). Advisory only,
        /// mutation is not gated here.
        /// </summary>
        public static string HeldByOther(ConnectedUser aConnectedUser, int aSchemeId, int aEmployeeId)
        {
            // An id of zero or below is treated as an unsaved scheme, so the database read is
            // skipped.
            if (aSchemeId <= 0) return null;
            var (lockedBy, expires) = Read(aConnectedUser, aSchemeId);
            return EditLock.Evaluate(lockedBy, expires, aEmployeeId, aConnectedUser.Now, aIsTakeover: false)
                   == LockDecision.HeldByOther
                ? Name(aConnectedUser, lockedBy)
                : null;
        }
    }
}
