/*
 * Deletes reservation or waiting-list rows through one parameterised T-SQL batch and, in the same
 * round trip, writes calendar, member and sale history for the removed rows. Each Delete method
 * supplies a fixed WHERE filter and binds its own parameters through a callback, then calls the
 * short Run. The short Run retries without the sale_id column when the database reports that
 * column missing. The long Run builds the batch, binds the shared parameters, reads back the
 * deleted count and any history error, and logs that error. Each call opens and disposes its own
 * connection.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer {

    /// <summary>
    /// Single choke point for deleting reservations (STMEMBERSET) and
    /// waiting-list places (STMEMBERSETWAIT).
    ///
    /// The whole operation runs in ONE T-SQL batch, which sets the
    /// SESSION_CONTEXT keys for the delete itself and clears them afterwards.
    /// A failure while writing the history does not undo the deletion; it is
    /// logged instead.
    /// </summary>
    public class ReservationDeletion : BusinessObject {

        // Parameters are bound by NAME (Microsoft.Data.SqlClient binds named
        // @parameters to the batch text) so a caller cannot misnumber them.
        private const string ContextSql = @"
EXEC sp_set_session_context N'cp_deleted_by', @deleted_by;
EXEC sp_set_session_context N'cp_delete_source', @delete_source;
EXEC sp_set_session_context N'cp_visits_returned', @visits_returned;";

        /// <summary>
        /// Run inserts this text twice, in the CATCH block before THROW and again after END CATCH,
        /// so the three keys are reset whether the DELETE succeeds or fails; the history inserts
        /// that follow run with the keys already NULL.
        /// </summary>
        private const string ClearContextSql = @"
EXEC sp_set_session_context N'cp_deleted_by', NULL;
EXEC sp_set_session_context N'cp_delete_source', NULL;
EXEC sp_set_session_context N'cp_visits_returned', NULL;";

        /// <summary>
        /// Run opens every connection through the stored ConnectedUser.
        /// </summary>
        public ReservationDeletion(ConnectedUser aConnectedUser) {
            ConnectedUser = aConnectedUser;
        }

        // The delete, the calendar history and the STMEMBERHISTORY /
        // STSALEHISTORY rows run in ONE T-SQL batch (see the class remark).
        private int Run(Boolean aWaitList, String aWhere, Action<SqlCommand> aParameters,
                        String aDeletedBy, ReservationDeleteSource aSource,
                        Int32? aVisitsReturned, Boolean aHistory, String aValueType,
                        String aDetail = null) {
            // Databases without the sale_id column report an invalid column name
            // (207); the delete is then repeated without that column, unless the
            // filter itself needs it.
            try {
                // The first attempt copies deleted.sale_id into the table variable.
                return Run(aWaitList, aWhere, aParameters, aDeletedBy, aSource,
                           aVisitsReturned, aHistory, aValueType, aDetail, true);
            } catch (SqlException ex) when (ex.Number == 207 && !aWhere.Contains("sale_id")) {
                // In the fallback the OUTPUT clause writes NULL for sale_id, so no STSALEHISTORY
                // row can join and every deleted row qualifies for STMEMBERHISTORY. A filter that
                // names sale_id is not retried, because dropping the column from OUTPUT would
                // leave the filter itself failing.
                return Run(aWaitList, aWhere, aParameters, aDeletedBy, aSource,
                           aVisitsReturned, aHistory, aValueType, aDetail, false);
            }
        }

        /// <summary>
        /// Builds and executes the batch and returns the number of rows the DELETE removed, counted
        /// from the table variable, or 0 if the reader yields no row. A SqlException from the
        /// DELETE propagates after the context is cleared, while a history failure is only logged.
        /// </summary>
        private int Run(Boolean aWaitList, String aWhere, Action<SqlCommand> aParameters,
                        String aDeletedBy, ReservationDeleteSource aSource,
                        Int32? aVisitsReturned, Boolean aHistory, String aValueType,
                        String aDetail, Boolean aWithSale) {
            // With aWithSale false the table variable keeps its sale_id column, filled with NULL,
            // so the history statements need no second form.
            String sale = aWithSale ? "deleted.sale_id" : "CAST(NULL AS int)";
            String table = aWaitList ? "Member.STMEMBERSETWAIT" : "Member.STMEMBERSET";
            // Waiting-list rows get visits_used NULL and cancelled 0, so the not-returned branch
            // of the history CASE never applies to them and their new_value is always @detail.
            String visitCols = aWaitList ? "NULL, CAST(0 AS bit)"
                                         : "deleted.visits_used, deleted.cancelled";
            // Example old_value in the calendar history: name Anna with quantity 3 gives 'Anna
            // (3)', quantity 1 gives 'Anna'. new_value is @text_not_returned only when no visits
            // count was passed and the row used visits and was not cancelled; otherwise it is
            // @detail. Member history skips rows with member_id of 0 or less that carry a sale,
            // and sale history gets only rows matching an STSALE row. Both texts start with the
            // calendar start as dd-MM-yyyy HH:mm plus a space, or nothing without a calendar row.
            String sql = @"SET NOCOUNT ON;
DECLARE @t TABLE (set_sequence_no int, member_id int, name nvarchar(50), cal_id int, quantity int, visits_used int NULL, cancelled bit NULL, sale_id int NULL);
DECLARE @history_error nvarchar(4000) = NULL;
" + ContextSql + @"
BEGIN TRY
    DELETE FROM " + table + @"
    OUTPUT deleted.set_sequence_no, deleted.member_id, deleted.name, deleted.cal_id, deleted.quantity, " + visitCols + ", " + sale + @" INTO @t
    WHERE " + aWhere + @";
END TRY
BEGIN CATCH
    " + ClearContextSql + @"
    THROW;
END CATCH
" + ClearContextSql + @"
IF @history = 1 AND EXISTS (SELECT 1 FROM @t)
BEGIN TRY
    INSERT INTO Planner.STCALENDARHISTORY (cal_id, emp_name, value_type, old_value, new_value, logged_on, member_id)
        SELECT t.cal_id, @deleted_by, @value_type,
               ISNULL(t.name, N'') + CASE WHEN t.quantity > 1 THEN N' (' + CAST(t.quantity AS nvarchar(10)) + N')' ELSE N'' END,
               CASE WHEN @visits_returned IS NULL AND ISNULL(t.visits_used, 0) > 0 AND ISNULL(t.cancelled, 0) = 0 THEN @text_not_returned ELSE @detail END,
               @now, t.member_id
        FROM @t t;

    INSERT INTO Member.STMEMBERHISTORY (member_id, emp_name, value_type, old_value, new_value, logged_on, owner_id)
        SELECT t.member_id, @deleted_by, @value_type,
               LEFT(ISNULL(FORMAT(c.start_date, 'dd-MM-yyyy HH:mm') + N' ', N'') + ISNULL(c.cal_description, N''), 100),
               LEFT(CASE WHEN @visits_returned IS NULL AND ISNULL(t.visits_used, 0) > 0 AND ISNULL(t.cancelled, 0) = 0 THEN @text_not_returned ELSE @detail END, 100),
               @now, m.owner
        FROM @t t
        JOIN Member.STMEMBER m ON m.member_id = t.member_id
        LEFT JOIN Planner.STCALENDAR c ON c.cal_id = t.cal_id
        WHERE t.member_id > 0 OR t.sale_id IS NULL;

    INSERT INTO Sales.STSALEHISTORY (sale_id, emp_name, value_type, old_value, new_value, logged_on, owner_id)
        SELECT t.sale_id, @deleted_by, @value_type,
               LEFT(ISNULL(FORMAT(c.start_date, 'dd-MM-yyyy HH:mm') + N' ', N'') + ISNULL(c.cal_description, N''), 250),
               LEFT(CASE WHEN @visits_returned IS NULL AND ISNULL(t.visits_used, 0) > 0 AND ISNULL(t.cancelled, 0) = 0 THEN @text_not_returned ELSE @detail END, 250),
               @now, s.owner_id
        FROM @t t
        JOIN Sales.STSALE s ON s.sale_id = t.sale_id
        LEFT JOIN Planner.STCALENDAR c ON c.cal_id = t.cal_id;
END TRY
BEGIN CATCH
    SET @history_error = ERROR_MESSAGE();
END CATCH
SELECT (SELECT COUNT(*) FROM @t) AS deleted_count, @history_error AS history_error;";
            // The detail falls back to the translated wait-list label only for a waiting-list
            // delete without its own value type, e.g. DeleteWaitListPlace with aBecauseBooked
            // false; with a value type, or for reservations, it is an empty string.
            String eDetail = aDetail ?? (aWaitList && aValueType == null ? Translate("lblWaitList") : String.Empty);
            // A null or blank deleter is recorded as '?'; any other value is trimmed and cut to
            // 100 characters to fit the NVarChar(100) parameter.
            String deleter = Left(String.IsNullOrWhiteSpace(aDeletedBy) ? "?" : aDeletedBy.Trim(), 100);
            using (SqlConnection sqlConnection = ConnectedUser.GetConnection()) {
                using (SqlCommand cmd = new SqlCommand(sql, sqlConnection)) {
                    // Sixty seconds covers the delete and all three history inserts, which share
                    // this one command.
                    cmd.CommandTimeout = 60;
                    cmd.Parameters.Add("@deleted_by", SqlDbType.NVarChar, 100).Value = deleter;
                    cmd.Parameters.Add("@delete_source", SqlDbType.NVarChar, 30).Value = aSource.ToString();
                    // Null means no visits count was given, which lets the history CASE pick the
                    // not-returned text.
                    cmd.Parameters.Add("@visits_returned", SqlDbType.Int).Value = (Object)aVisitsReturned ?? DBNull.Value;
                    cmd.Parameters.Add("@history", SqlDbType.Bit).Value = aHistory;
                    // Cut to 20 characters to match the parameter size; a null value type falls
                    // back to the translated deleted label.
                    cmd.Parameters.Add("@value_type", SqlDbType.NVarChar, 20).Value = Left(aValueType ?? Translate("lbldeleted"), 20);
                    cmd.Parameters.Add("@detail", SqlDbType.NVarChar, -1).Value = eDetail;
                    cmd.Parameters.Add("@text_not_returned", SqlDbType.NVarChar, -1).Value = Translate("lblCancelVisitNotReturned");
                    cmd.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    // The callback adds the filter's own parameters last; their names must match
                    // those used in aWhere.
                    aParameters(cmd);
                    using (SqlDataReader reader = cmd.ExecuteReader()) {
                        int aCount = 0;
                        // The batch ends with a single SELECT of the count and the history error,
                        // so one Read is enough.
                        if (reader.Read()) {
                            aCount = reader.GetInt32(0);
                            if (!reader.IsDBNull(1)) // a failed history insert must not vanish into the void
                                InsertLoggingError("Delete history (" + table + ", " + aWhere + "): " + reader.GetString(1), "Run");
                        }
                        return aCount;
                    }
                }
            }
        }

        /// <summary>
        /// Returns at most aLength characters: a 25-character value with length 20 becomes its
        /// first 20, and shorter values come back unchanged.
        /// </summary>
        private static String Left(String aValue, Int32 aLength) {
            return aValue.Length <= aLength ? aValue : aValue.Substring(0, aLength);
        }

        // --- reservations (STMEMBERSET) -----------------------------------

        internal int DeleteReservation(int aSetSequenceNo, String aDeletedBy,
                                       ReservationDeleteSource aSource, Int32? aVisitsReturned,
                                       String aVisitsText) {
            // aVisitsText becomes the history detail, unless no visits count is passed and the row
            // used visits without being cancelled, in which case the not-returned text replaces
            // it.
            return Run(false, "set_sequence_no = @id", cmd => {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = aSetSequenceNo;
            }, aDeletedBy, aSource, aVisitsReturned, true, null, aVisitsText);
        }

        /// <summary>
        /// Removes every reservation of one member on one calendar item, each with its own history
        /// rows and no visits count.
        /// </summary>
        internal int DeleteReservations(int aCalId, int aMemberId, String aDeletedBy, ReservationDeleteSource aSource) {
            return Run(false, "cal_id = @cal_id AND member_id = @member_id", cmd => {
                cmd.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
                cmd.Parameters.Add("@member_id", SqlDbType.Int).Value = aMemberId;
            }, aDeletedBy, aSource, null, true, null);
        }

        internal int DeleteReservationsOfCalendarItem(int aCalId, String aDeletedBy, ReservationDeleteSource aSource) {
            return Run(false, "cal_id = @cal_id", cmd => {
                cmd.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
            }, aDeletedBy, aSource, null, true, null);
        }

        // --- waiting list (STMEMBERSETWAIT) -------------------------------

        // Waiting-list deletions write their history as well by default; an
        // explicit aHistory=false skips it.
        internal int DeleteWaitListPlace(int aSetSequenceNo, String aDeletedBy, ReservationDeleteSource aSource,
                                         Boolean aHistory = true, Boolean aBecauseBooked = false) {
            // With aBecauseBooked the value type becomes an arrow plus the wait-list label and the
            // detail stays empty; otherwise the detail carries the label.
            return Run(true, "set_sequence_no = @id", cmd => {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = aSetSequenceNo;
            }, aDeletedBy, aSource, null, aHistory, aBecauseBooked ? "<- " + Translate("lblWaitList") : null);
        }

        internal int DeleteWaitListPlaces(int aCalId, int aMemberId, String aDeletedBy,
                                          ReservationDeleteSource aSource, Boolean aBecauseBooked) {
            return Run(true, "cal_id = @cal_id AND member_id = @member_id", cmd => {
                cmd.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
                cmd.Parameters.Add("@member_id", SqlDbType.Int).Value = aMemberId;
            }, aDeletedBy, aSource, null, true, aBecauseBooked ? "<- " + Translate("lblWaitList") : null);
        }

        internal int DeleteWaitListPlacesOfLead(int aCalId, int aSaleId, String aDeletedBy,
                                                ReservationDeleteSource aSource) {
            // This filter names sale_id, so on a database without that column the SqlException
            // reaches the caller instead of being retried.
            return Run(true, "cal_id = @cal_id AND sale_id = @sale_id", cmd => {
                cmd.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
                cmd.Parameters.Add("@sale_id", SqlDbType.Int).Value = aSaleId;
            }, aDeletedBy, aSource, null, true, "<- " + Translate("lblWaitList"));
        }

        internal int DeleteWaitListOfCalendarItem(int aCalId, String aDeletedBy, ReservationDeleteSource aSource) {
            return Run(true, "cal_id = @cal_id", cmd => {
                cmd.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
            }, aDeletedBy, aSource, null, true, null);
        }

        // Removes the member from every waiting list it is on, with history.
        internal int DeleteWaitListOfMember(int aMemberId, String aDeletedBy, ReservationDeleteSource aSource) {
            return Run(true, "member_id = @member_id", cmd => {
                cmd.Parameters.Add("@member_id", SqlDbType.Int).Value = aMemberId;
            }, aDeletedBy, aSource, null, true, null);
        }

        // --- no-history deletes -------------------------------------------

        internal int DeleteReservationWithoutHistory(int aSetSequenceNo, String aDeletedBy) {
            // aHistory false makes the batch skip all three history inserts; the session-context
            // keys are still set for the DELETE, with source Automatic.
            return Run(false, "set_sequence_no = @id", cmd => {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = aSetSequenceNo;
            }, aDeletedBy, ReservationDeleteSource.Automatic, null, false, null);
        }
    }
}
