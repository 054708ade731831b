/*
 * Handles calendar groups as a whole: reading all groups, finding an owner's last group id,
 * listing soft-deleted groups and restoring one. A group counts as soft-deleted when its deleted
 * column is not null. GetDeleted reads those rows, newest first. Undelete clears the column and
 * then drops the user's cached group list. Two plain data classes describe a deleted group and the
 * counts of what a delete would remove.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CalendarGroupFactory : BusinessObject
    {
        public CalendarGroupFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public STCALENDARGROUPDataTable GetData()
        {
            using (STCALENDARGROUPTableAdapter tableAdapter = TableAdapters.CalendarGroupTableAdapter)
            {
                return tableAdapter.GetData();
            }
        }

        public int GetLastId(int aOwnerId)
        {
            using (var connection = ConnectedUser.GetConnection())
            {
                // A null result becomes 0, so an owner with no groups gets 0.
                return DLCalendarGroups.SelectLastCalGroupId(connection, aOwnerId) ?? 0;
            }
        }

        /// <summary>Soft-deleted calendar groups, newest first.</summary>
        public List<DeletedCalendarGroup> GetDeleted()
        {
            var result = new List<DeletedCalendarGroup>();
            // Builds and opens its own connection from ConnectionString instead of using
            // GetConnection.
            using (var connection = new SqlConnection(ConnectedUser.ConnectionString))
            using (var command = new SqlCommand(@"
            SELECT cal_group_id, cal_group_description, deleted
            FROM   [Planner].[STCALENDARGROUP]
            WHERE  deleted IS NOT NULL
            ORDER BY deleted DESC", connection))
            {
                connection.Open();
                using (SqlDataReader r = command.ExecuteReader())
                {
                    while (r.Read())
                    {
                        // A null description becomes an empty string; deleted needs no null check
                        // because the WHERE clause excludes nulls.
                        result.Add(new DeletedCalendarGroup
                        {
                            Id = r.GetInt32(0),
                            Description = r.IsDBNull(1) ? string.Empty : r.GetString(1),
                            Deleted = r.GetDateTime(2)
                        });
                    }
                    return result;
                }
            }
        }

        /// <summary>Restores a soft-deleted calendar group.</summary>
        public ReturnModel Undelete(int aCalGroupId, Employee aEmployee)
        {
            // Only an employee with AllowPlannerSettings may restore a group; a null employee gets
            // the no-access result.
            if (aEmployee == null || !aEmployee.AllowPlannerSettings) return ReturnModelNoAccessEmployee;
            using (var connection = new SqlConnection(ConnectedUser.ConnectionString))
            using (var command = new SqlCommand(@"UPDATE [Planner].[STCALENDARGROUP] SET deleted = NULL WHERE cal_group_id = @id", connection))
            {
                command.Parameters.AddWithValue("@id", aCalGroupId);
                connection.Open();
                // An unknown id updates zero rows, and success is still returned.
                command.ExecuteNonQuery();
            }
            // The cached group list no longer matches the table after the restore, so it is
            // cleared.
            ConnectedUser.CalendarGroups = null;
            return ReturnModelSuccess;
        }
    }

    /// <summary>
    /// One row returned by GetDeleted: the id, the description and the time it was deleted.
    /// </summary>
    public sealed class DeletedCalendarGroup
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public System.DateTime Deleted { get; set; }
    }

    /// <summary>What deleting a calendar group would remove.</summary>
    public sealed class CalendarGroupDeleteImpact
    {
        public int Lessons { get; set; }
        public int PlannedLessons { get; set; }
        public int Reservations { get; set; }
        public int WaitingList { get; set; }
    }
}
