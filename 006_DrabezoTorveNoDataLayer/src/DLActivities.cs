/*
 * Reads and changes planner.STSET rows through Dapper on a SqlConnection that the caller supplies.
 * It can count the rows of a group, delete rows or replace their picture by program_id, and read a
 * picture by set_id. Each method builds one parameterized statement in AdapterParameters and
 * returns either the affected row count or a scalar cast to a nullable type.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.DataLayer
{
    public static class DLActivities
    {
        #region Members
        #endregion

        #region Methods

        public static int? CountByGroupId(SqlConnection aConnection, int group_id)
        {
            // COUNT(*) yields one row even when no set has the group, so a miss gives 0, not null.
            string SqlCmd = "SELECT COUNT(*) FROM planner.STSET where group_id = @group_id";
            AdapterParameters parms = new();
            parms.Add("@group_id", SqlDbType.Int, 4, group_id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            if (result != null && result != DBNull.Value)
            {
                return (int?)result;
            }
            else
            {
                return default(int?);
            }
        }

        public static int DeleteById(SqlConnection aConnection, int id)
        {
            // The id argument is matched against program_id, so every set row of that program is
            // deleted and the return value can exceed 1.
            string SqlCmd = "DELETE FROM [Planner].[STSET] WHERE program_id = @id";
            AdapterParameters parms = new();
            parms.Add("@id", SqlDbType.Int, 4, id);
            return aConnection.Execute(SqlCmd, parms);
        }

        public static byte[]? GetPicture(SqlConnection aConnection, string set_id)
        {
            if (set_id == null)
                throw new ArgumentNullException("set_id");

            string SqlCmd = "select picture from planner.stset where set_id = @set_id";
            AdapterParameters parms = new();
            parms.Add("@set_id", SqlDbType.NVarChar, 50, set_id);
            object result = aConnection.ExecuteScalar(SqlCmd, parms);
            // Null means no row has this set_id, while DBNull means the row exists with a NULL
            // picture. Both come back as null, so callers cannot tell them apart.
            if (result != null && result != DBNull.Value)
            {
                return (byte[]?)result;
            }
            else
            {
                return default(byte[]?);
            }
        }

        public static int UpdatePicture(SqlConnection aConnection, byte[]? picture, string picture_hash, int id)
        {
            // Keyed on program_id like DeleteById, so every set of the program gets the same
            // picture and picture_hash.
            string SqlCmd = "UPDATE [Planner].[STSET] SET picture = @picture, picture_hash = @picture_hash WHERE (program_id = @id)";
            AdapterParameters parms = new();
            parms.Add("@picture", SqlDbType.VarBinary, int.MaxValue, picture)
                .Add("@picture_hash", SqlDbType.NVarChar, 50, picture_hash)
                .Add("@id", SqlDbType.Int, 4, id);
            return aConnection.Execute(SqlCmd, parms);
        }
        #endregion
    }
}
