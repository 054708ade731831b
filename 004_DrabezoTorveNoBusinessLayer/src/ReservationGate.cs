/*
 * Serialises booking changes per calendar id by taking a SQL Server application lock on a
 * connection held for the gate's lifetime. Enter returns either a gate that owns the lock or null,
 * so callers can wrap either in a using block. Dispose releases the lock and drops the thread's
 * claim, so a later Enter on that thread locks again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer {
    // Per-schedule serialisation around booking changes:
    //  - local: a per-thread set makes a nested booking on the same
    //    schedule run without a second acquisition;
    //  - application lock: an sp_getapplock Session lock on its own
    //    connection, released on Dispose. Reservations wait for it for at
    //    most LockTimeoutMs and continue unlocked otherwise.
    internal sealed class ReservationGate : IDisposable {
        const Int32 LockTimeoutMs = 15000;

        /// <summary>
        /// One set per thread, created lazily in Enter because a ThreadStatic field initializer
        /// would run for only one thread; it holds the calendar ids this thread has locked.
        /// </summary>
        [ThreadStatic]
        private static HashSet<Int32> mHeld;

        /// <summary>
        /// Holds the session lock; it is set to null after Dispose, so a second Dispose does
        /// nothing.
        /// </summary>
        private SqlConnection mConnection;
        private readonly Int32 mCalId;

        private ReservationGate(SqlConnection aConnection, Int32 aCalId) {
            mConnection = aConnection;
            mCalId = aCalId;
        }

        public static ReservationGate Enter(ConnectedUser aConnectedUser, Int32 aCalId) {
            // Every path without a lock returns null: missing user, non-positive id, re-entrant
            // call, refused lock or exception.
            if (aConnectedUser == null || aCalId <= 0)
                return null;
            if (mHeld == null)
                mHeld = new HashSet<Int32>();
            if (mHeld.Contains(aCalId))
                return null; // re-entrant booking: the outer scenario holds the lock
            SqlConnection aConnection = null;
            try {
                aConnection = aConnectedUser.GetConnection();
                // The resource name is per calendar, e.g. id 42 gives CPRES_42; Dispose builds the
                // same name to release it.
                String aResource = "CPRES_" + aCalId.ToString();
                using (SqlCommand aCommand = new SqlCommand("sp_getapplock", aConnection)) {
                    aCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // 15000 / 1000 + 10 = 25 seconds, so the client does not abort the call before
                    // the server's 15-second lock wait ends.
                    aCommand.CommandTimeout = LockTimeoutMs / 1000 + 10;
                    aCommand.Parameters.AddWithValue("@Resource", aResource);
                    aCommand.Parameters.AddWithValue("@LockMode", "Exclusive");
                    aCommand.Parameters.AddWithValue("@LockOwner", "Session");
                    aCommand.Parameters.AddWithValue("@LockTimeout", LockTimeoutMs);
                    SqlParameter aReturnValue = aCommand.Parameters.Add("@rc", System.Data.SqlDbType.Int);
                    aReturnValue.Direction = System.Data.ParameterDirection.ReturnValue;
                    aCommand.ExecuteNonQuery();
                    // sp_getapplock returns 0 or 1 when the lock is granted and a negative code
                    // otherwise; a missing or non-integer return value counts as -1.
                    if ((aReturnValue.Value as Int32? ?? -1) < 0) {
                        // lock timeout or error: continue unlocked; logged, not swallowed
                        aConnectedUser.InsertLoggingError(String.Format(
                            "reservation lock cal {0} not taken (rc {1}), booking continues unlocked", aCalId, aReturnValue.Value),
                            "ReservationGate.Enter", false);
                        aConnection.Dispose();
                        return null;
                    }
                    // The id is recorded only after the lock is granted, so a nested Enter on this
                    // thread skips locking.
                    mHeld.Add(aCalId);
                    return new ReservationGate(aConnection, aCalId);
                }
            } catch (Exception ex) {
                // An error while disposing the connection must not hide the original exception,
                // which is logged next.
                try { aConnection?.Dispose(); } catch { }
                aConnectedUser.InsertLoggingError(String.Format(
                    "reservation lock cal {0}: {1}", aCalId, ex.Message), "ReservationGate.Enter", false);
                return null;
            }
        }

        public void Dispose() {
            if (mConnection == null)
                return;
            // This removes the id from the calling thread's set, so the gate must be disposed on
            // the thread that entered it.
            mHeld?.Remove(mCalId);
            try {
                using (SqlCommand aCommand = new SqlCommand("sp_releaseapplock", mConnection)) {
                    aCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    aCommand.CommandTimeout = 10;
                    aCommand.Parameters.AddWithValue("@Resource", "CPRES_" + mCalId.ToString());
                    aCommand.Parameters.AddWithValue("@LockOwner", "Session");
                    aCommand.ExecuteNonQuery();
                }
            } catch {
                // the connection close below releases the session lock anyway
            }
            // Errors while closing are ignored, and the field is cleared either way.
            try { mConnection.Dispose(); } catch { }
            mConnection = null;
        }
    }
}
