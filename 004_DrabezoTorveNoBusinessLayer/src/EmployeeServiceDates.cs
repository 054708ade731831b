using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Dienstverband van een medewerker: in dienst vanaf de start-datum (employed_since)
    /// t/m de eind-datum (employed_until). Is de eind-datum verstreken, dan wordt de
    /// medewerker automatisch inactief; begint het dienstverband, dan wordt hij weer actief.
    /// Zonder eind-datum blijft de medewerker in dienst.
    /// </summary>
    public class EmployeeServiceDates : BusinessObject
    {
        /// <summary>
        /// Only a positive answer is stored per connection string, so a database where the column
        /// is still missing is asked again on every call until the column appears.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> mHasColumn = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Day of the last attempt per connection string; it stops repeated claims within one
        /// process but does not coordinate between processes, which is what TryClaimRun is for.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DateTime> mLastRunDay = new ConcurrentDictionary<string, DateTime>();

        /// <summary>Is de medewerker op de gegeven dag in dienst?</summary>
        public static bool InService(DateTime? aSince, DateTime? aUntil, DateTime aDay)
        {
            // Both bounds are inclusive and compared by date only; a missing bound is open, so
            // with neither date set the employee is always in service.
            return (!aSince.HasValue || aSince.Value.Date <= aDay.Date) && (!aUntil.HasValue || aUntil.Value.Date >= aDay.Date);
        }

        public EmployeeServiceDates(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>Cache per database (verbindingsstring).</summary>
        private string CacheKey
        {
            get { return ConnectedUser.ConnectionString ?? string.Empty; }
        }

        /// <summary>Bestaat de kolom employed_until al in deze database? Alleen een positief resultaat wordt gecachet.</summary>
        private bool HasColumn()
        {
            // A cached false is never trusted, so the COL_LENGTH check runs again.
            if (mHasColumn.TryGetValue(CacheKey, out bool column) && column) return true;
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("SELECT COL_LENGTH('Employee.STEMP', 'employed_until')", connection))
            {
                command.CommandTimeout = 30;
                object value = command.ExecuteScalar();
                // COL_LENGTH returns NULL when the table or column does not exist, which reads as
                // no column.
                column = value != null && value != DBNull.Value;
                if (column) mHasColumn[CacheKey] = true;
                return column;
            }
        }

        /// <summary>Eind van het dienstverband; null = voor onbepaalde tijd in dienst.</summary>
        public DateTime? GetUntil(int aEmpId)
        {
            if (!HasColumn()) return null;
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("SELECT employed_until FROM Employee.STEMP WHERE emp_id = @emp", connection) { CommandTimeout = 30 })
            {
                command.Parameters.AddWithValue("@emp", aEmpId);
                object value = command.ExecuteScalar();
                return value != null && value != DBNull.Value ? Convert.ToDateTime(value).Date : (DateTime?)null;
            }
        }

        /// <summary>Alle medewerkers met een eind-datum, met hun eind-datum — voor de lijsten (zonder per rij te tikken).</summary>
        public Dictionary<int, DateTime> UntilByEmployee()
        {
            var result = new Dictionary<int, DateTime>();
            if (!HasColumn()) return result;
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("SELECT emp_id, employed_until FROM Employee.STEMP WHERE employed_until IS NOT NULL", connection) { CommandTimeout = 30 })
            using (SqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    result[reader.GetInt32(0)] = reader.GetDateTime(1).Date;
            return result;
        }

        /// <summary>
        /// Stelt de eind-datum van het dienstverband in en logt dit, alleen bij wijziging.
        /// Ligt de eind-datum vóór vandaag, dan wordt de medewerker direct inactief.
        /// </summary>
        public void SetUntil(int aEmpId, DateTime? aUntil, int aChangedByEmpId, int aOwnerId)
        {
            // Reading first lets an unchanged date skip both the update and the log entry; null
            // equals null, so clearing an already empty date is a no-op.
            DateTime? oldValue = GetUntil(aEmpId);
            DateTime? newValue = aUntil.HasValue ? aUntil.Value.Date : (DateTime?)null;
            if (oldValue == newValue) return;

            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("UPDATE Employee.STEMP SET employed_until = @until WHERE emp_id = @emp", connection) { CommandTimeout = 30 })
            {
                // Typed as Date so the time part is never stored; a null end date is written as
                // NULL.
                command.Parameters.Add("@until", System.Data.SqlDbType.Date).Value = (object)newValue ?? DBNull.Value;
                command.Parameters.AddWithValue("@emp", aEmpId);
                command.ExecuteNonQuery();
            }

            // The log stores dates as yyyy-MM-dd and an empty string for no end date.
            new EmployeeChangeLog(ConnectedUser, aEmpId).Log("employed_until", oldValue?.ToString("yyyy-MM-dd") ?? string.Empty, newValue?.ToString("yyyy-MM-dd") ?? string.Empty, aChangedByEmpId, aOwnerId);

            // De eind-datum is verstreken: nu direct uit actiefheid halen, zonder
            // op de dagelijkse run te wachten.
            if (newValue.HasValue && newValue.Value < ConnectedUser.Today)
                SetActive(aEmpId, false, aChangedByEmpId, aOwnerId);
        }

        /// <summary>
        /// Open (niet geannuleerde, niet verwijderde) afspraken van deze medewerker vanaf `aFromDay`,
        /// maar niet vóór nu; hooguit 500, op starttijd gesorteerd.
        /// </summary>
        public List<EmployeeFutureClass> FutureClasses(int aEmpId, DateTime aFromDay)
        {
            var result = new List<EmployeeFutureClass>();
            DateTime now = Now;
            // The lower bound is the later of the requested day and the current moment, so asking
            // for a past day never returns appointments that already started.
            DateTime from = aFromDay.Date > now ? aFromDay.Date : now;
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
SELECT TOP 500 cal_id, cal_description, start_date, stop_date, cal_group_id
FROM Planner.STCALENDAR
WHERE cal_emp_id = @emp AND ISNULL(cancelled, 0) = 0 AND deleted IS NULL AND start_date >= @from
ORDER BY start_date", connection) { CommandTimeout = 30 })
            {
                command.Parameters.AddWithValue("@emp", aEmpId);
                command.Parameters.AddWithValue("@from", from);
                using (SqlDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        result.Add(new EmployeeFutureClass
                        {
                            CalendarItemId = reader.GetInt32(0),
                            Title = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                            Start = reader.GetDateTime(2),
                            End = reader.GetDateTime(3),
                            CalendarGroupId = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),
                        });
            }
            return result;
        }

        /// <summary>De dagelijkse controle: hooguit één poging per dag per database; alleen wie de run claimt, voert hem uit.</summary>
        public void RunIfDue()
        {
            DateTime today = ConnectedUser.Today;
            // Returns at once if this process already tried today for this database.
            if (mLastRunDay.TryGetValue(CacheKey, out DateTime lastRun) && lastRun == today) return;
            if (!HasColumn()) return; // kolom bestaat nog niet — volgende keer opnieuw
            // The previous run date is read before the claim overwrites it, so the starting window
            // covers every day since that run; an unreadable value falls back to yesterday.
            DateTime? last = DateTime.TryParseExact(ConnectedUser.Parameters.GetParameterValueFromDatabase("employee_service_dates_last_run", 0), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lastDate) ? lastDate : (DateTime?)null;
            bool claimed = ConnectedUser.Parameters.TryClaimRun("employee_service_dates_last_run", today.ToString("yyyy-MM-dd"), "ServiceDates");
            // Set even when the claim fails, so a lost claim is not retried the same day.
            mLastRunDay[CacheKey] = today; // vandaag niet nog eens proberen
            if (!claimed) return; // de run van vandaag is al door een ander geclaimd
            // Example: last run on the 3rd, today the 6th, so employees whose start date is the
            // 4th, 5th or 6th are activated.
            Apply(last ?? today.AddDays(-1));
        }

        /// <summary>
        /// Zet medewerkers met een verstreken eind-datum op inactief en medewerkers van wie het
        /// dienstverband na `aStartedAfter` begonnen is op actief; geeft het aantal terug.
        /// Fouten per medewerker worden gelogd.
        /// </summary>
        public int Apply(DateTime aStartedAfter)
        {
            if (!HasColumn()) return 0; // kolom bestaat nog niet
            DateTime today = ConnectedUser.Today;
            var expired = new List<(int EmpId, int OwnerId)>();
            var starting = new List<(int EmpId, int OwnerId)>();
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand(@"
SELECT emp_id, ISNULL(home_owner_id, 0) FROM Employee.STEMP
WHERE active = 1 AND employed_until IS NOT NULL AND employed_until < @today;

SELECT emp_id, ISNULL(home_owner_id, 0) FROM Employee.STEMP
WHERE active = 0 AND employed_since IS NOT NULL AND employed_since > @after AND employed_since <= @today
  AND (employed_until IS NULL OR employed_until >= @today);", connection) { CommandTimeout = 60 })
            {
                command.Parameters.AddWithValue("@today", today);
                command.Parameters.AddWithValue("@after", aStartedAfter.Date);
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read()) expired.Add((reader.GetInt32(0), reader.GetInt32(1)));
                    // The two SELECT statements come back as two result sets in this order.
                    reader.NextResult();
                    while (reader.Read()) starting.Add((reader.GetInt32(0), reader.GetInt32(1)));
                }
            }
            foreach ((int EmpId, int OwnerId) in expired)
            {
                // Copies the tuple parts into locals before the lambda captures them.
                int lEmpId = EmpId;
                int lOwnerId = OwnerId;
                // Changed-by is 0 because the daily run does the change, not an employee.
                Guarded(lEmpId, () => SetActive(lEmpId, false, 0, lOwnerId));
            }
            foreach ((int EmpId, int OwnerId) in starting)
            {
                int lEmpId = EmpId;
                int lOwnerId = OwnerId;
                Guarded(lEmpId, () => SetActive(lEmpId, true, 0, lOwnerId));
            }
            // The count is the number of candidates found, not the number of rows actually
            // changed.
            return expired.Count + starting.Count;
        }

        private void Guarded(int aEmpId, Action aAction)
        {
            // One failing employee is logged and does not stop the rest of the batch.
            try { aAction(); }
            catch (Exception lException) { InsertLoggingError(lException, false, "Guarded", "Service dates of employee " + aEmpId); }
        }

        /// <summary>
        /// Zet `Employee.STEMP.active`; alleen bij een echte wijziging wordt die gelogd en
        /// de gecachete medewerker ververst.
        /// </summary>
        private void SetActive(int aEmpId, bool aActive, int aChangedByEmpId, int aOwnerId)
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            using (SqlCommand command = new SqlCommand("UPDATE Employee.STEMP SET active = @active WHERE emp_id = @emp AND active <> @active", connection) { CommandTimeout = 30 })
            {
                command.Parameters.AddWithValue("@active", aActive);
                command.Parameters.AddWithValue("@emp", aEmpId);
                if (command.ExecuteNonQuery() != 1) return; // niet (meer) gewijzigd — geen logregel, geen hercache
            }
            // Old and new values are logged as "0" and "1", always opposite to each other.
            new EmployeeChangeLog(ConnectedUser, aEmpId).Log("active", aActive ? "0" : "1", aActive ? "1" : "0", aChangedByEmpId, aOwnerId);
            // Anders houdt de gecachete medewerker de oude status.
            ConnectedUser.Employees.UpdateById(aEmpId, new Employee(ConnectedUser, aEmpId));
        }

    }
}
