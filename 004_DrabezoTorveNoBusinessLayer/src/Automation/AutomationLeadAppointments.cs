using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// Booked guest tours. "Fires when a booked guest tour is this far away." Nothing new is
    /// captured — a tour's date is already planned, so an appointment is found rather than
    /// reported.
    /// </summary>
    public static class AutomationLeadAppointments
    {
        /// <summary>
        /// The sale steps joined with their sale and step type.
        /// </summary>
        internal const string AppointmentFrom = @"Sales.STSALESTEP ss
INNER JOIN Sales.STSALE sa ON sa.sale_id = ss.sale_id
INNER JOIN Sales.STSTEP st ON st.step_id = ss.step_id";

        /// <summary>
        /// A tour is still planned only while uncancelled, without a result and not finished.
        /// </summary>
        internal const string StillPlanned = @"st.is_tour_execution = 1 AND ss.planned_date IS NOT NULL
  AND ISNULL(ss.cancelled, 0) = 0 AND ss.result_id IS NULL AND ss.finished_date IS NULL";

        internal const string PayloadSelect = @"(SELECT ss.salestep_id AS saleStepId, ss.step_id AS stepId,
        CONVERT(varchar(16), ss.planned_date, 126) AS startsAt, CONVERT(varchar(16), ss.planned_date_end, 126) AS endsAt,
        ss.planned_for_emp_id AS empId, @param AS param
    FOR JSON PATH, WITHOUT_ARRAY_WRAPPER)";

        /// <summary>How far ahead to look by default.</summary>
        public const int HoursBeforeStartDefault = 24;

        /// <summary>Indexed column tokens in order 0..4: date, time, end time, staff, location.</summary>
        public static readonly string[] FieldCodes = new string[] { "[APPOINTMENTDATE]", "[APPOINTMENTTIME]", "[APPOINTMENTENDTIME]", "[APPOINTMENTSTAFF]", "[APPOINTMENTLOCATION]" };

        /// <summary>The appointment's id in a payload, or 0.</summary>
        public static int SaleStepId(JObject aAppointment)
        {
            return aAppointment?.Value<int?>("saleStepId") ?? 0;
        }

        /// <summary>
        /// Returns 0 for an empty or unparseable payload instead of throwing.
        /// </summary>
        public static int SaleStepId(string aPayload)
        {
            if (string.IsNullOrEmpty(aPayload))
                return 0;
            try { return SaleStepId(JObject.Parse(aPayload)); }
            catch { return 0; }
        }

        /// <summary>The tour's current start time, or null when it is no longer booked.</summary>
        public static DateTime? GetStart(ConnectedUser aConnectedUser, int aSaleStepId)
        {
            // Ids of 0 or less never match a step, so the query is skipped.
            if (aSaleStepId <= 0)
                return null;

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"SELECT ss.planned_date FROM " + AppointmentFrom + @" WHERE ss.salestep_id = @id AND " + StillPlanned, lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@id", aSaleStepId);
                object lValue = lCommand.ExecuteScalar();
                return lValue == null || lValue == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(lValue);
            }
        }

        /// <summary>
        /// The stored payload for an appointment; without an id, for the sale's next planned tour.
        /// </summary>
        public static string PayloadFor(ConnectedUser aConnectedUser, int aSaleStepId, int aSaleId)
        {
            // With an id of 0 or less, picks the earliest future planned tour of the sale; with an
            // id, only that step, even if its date has passed.
            const string sSql = "SELECT TOP 1 " + PayloadSelect + " FROM " + AppointmentFrom + @"
WHERE ss.sale_id = @sale_id AND " + StillPlanned + @" AND (ss.salestep_id = @id OR (@id <= 0 AND ss.planned_date > @now))
ORDER BY ss.planned_date";

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(sSql, lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@id", aSaleStepId);
                lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
                lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                // Stored payloads here always carry param 0.
                lCommand.Parameters.AddWithValue("@param", 0);
                return lCommand.ExecuteScalar() as string;
            }
        }

        /// <summary>
        /// The column values of an appointment: date, times, staff and club.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> ResolveFieldCodes(ConnectedUser aConnectedUser, int aSaleStepId)
        {
            // Every token, answered or not: one that cannot be resolved is emptied.
            System.Collections.Generic.Dictionary<string, string> lValues = System.Linq.Enumerable.ToDictionary(FieldCodes, c => c, _ => "");
            // Unlike GetStart, cancelled or finished steps still resolve as long as a planned date
            // exists.
            if (aSaleStepId <= 0)
                return lValues;

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT ss.planned_date, ss.planned_date_end, sa.owner_id, LTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))
FROM " + AppointmentFrom + @"
LEFT JOIN Employee.STEMP e ON e.emp_id = ss.planned_for_emp_id
WHERE ss.salestep_id = @id AND ss.planned_date IS NOT NULL", lConnection) { CommandTimeout = 30 })
            {
                lCommand.Parameters.AddWithValue("@id", aSaleStepId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    if (!lReader.Read())
                        return lValues;

                    DateTime lStart = lReader.GetDateTime(0);
                    string lLocation = "";
                    try
                    {
                        // A club lookup failure leaves the location empty instead of failing the
                        // whole resolve.
                        Club lClub = aConnectedUser.Clubs.FindByClubId(lReader.GetInt32(2));
                        lLocation = lClub?.Description ?? "";
                    }
                    catch { }

                    // The date format is fixed, not taken from the culture.
                    lValues["[APPOINTMENTDATE]"] = lStart.ToString("dd/MM/yyyy");
                    lValues["[APPOINTMENTTIME]"] = lStart.ToString("HH:mm");
                    lValues["[APPOINTMENTENDTIME]"] = lReader.IsDBNull(1) ? "" : lReader.GetDateTime(1).ToString("HH:mm");
                    lValues["[APPOINTMENTSTAFF]"] = lReader.IsDBNull(3) ? "" : lReader.GetString(3).Trim();
                    lValues["[APPOINTMENTLOCATION]"] = lLocation;
                    return lValues;
                }
            }
        }

        /// <summary>
        /// Queues every planned tour that starts within the given hours and has no trigger row for
        /// that lead time yet.
        /// </summary>
        internal static int ScanBeforeStart(ConnectedUser aConnectedUser, int aOwnerId, int aHours)
        {
            // A tour qualifies only if it was created at least the lead time before it starts:
            // with 24 hours, a tour booked 5 hours ahead is never queued. The LIKE on "param":N}
            // keeps a 24-hour and a 2-hour reminder as separate rows.
            const string sSql = @"
INSERT INTO Automation.STAUTOMATIONTRIGGERQUEUE (owner_id, trigger_type, member_id, sale_id, payload, created_on, ref_id)
SELECT sa.owner_id, @trigger_type, 0, sa.sale_id, " + PayloadSelect + @", @now, ss.salestep_id
FROM " + AppointmentFrom + @"
WHERE sa.owner_id = @owner_id AND " + StillPlanned + @"
  AND ss.planned_date > @now AND ss.planned_date <= DATEADD(hour, @param, @now)
  AND ss.created_on <= DATEADD(hour, -@param, ss.planned_date)
  AND NOT EXISTS (SELECT 1 FROM Automation.STAUTOMATIONTRIGGERQUEUE q
                  WHERE q.ref_id = ss.salestep_id AND q.trigger_type = @trigger_type AND q.payload LIKE @param_like);";

            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(sSql, lConnection) { CommandTimeout = 120 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@trigger_type", (int)AutomationTriggerType.LeadAppointmentBeforeStart);
                lCommand.Parameters.AddWithValue("@now", aConnectedUser.Now);
                lCommand.Parameters.AddWithValue("@param", aHours);
                lCommand.Parameters.AddWithValue("@param_like", "%\"param\":" + aHours + "}");
                return lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>Tours planned over the last 90 days, averaged per month.</summary>
        internal static int CountPerMonth(ConnectedUser aConnectedUser, int aOwnerId)
        {
            using (SqlConnection lConnection = aConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"SELECT COUNT(*) FROM " + AppointmentFrom + @"
WHERE sa.owner_id = @owner_id AND st.is_tour_execution = 1 AND ss.planned_date IS NOT NULL AND ISNULL(ss.cancelled, 0) = 0
  AND ss.planned_date >= DATEADD(day, -90, @today) AND ss.planned_date < @today", lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@today", aConnectedUser.Now.Date);
                // Integer division: 10 tours in 90 days report as 3 per month.
                return (int)lCommand.ExecuteScalar() / 3;
            }
        }
    }
}
