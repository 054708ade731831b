/*
 * Counts how many set-equipment rows use a given equipment id, a non-zero result meaning the
 * equipment is still in use.
 */
using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLEquipment
    {
        const string CountUsageSql = "SELECT COUNT(*) FROM Planner.STSETEQUIPMENT WHERE equipment_id = @id";

        public static int? CountUsage(SqlConnection aConnection, int id)
        {
            object aObject = aConnection.ExecuteScalar(CountUsageSql, new AdapterParameters().Add("@id", SqlDbType.Int, 4, id, 0, 0));
            return (aObject is DBNull) ? null : (int?)aObject;
        }
    }
}
