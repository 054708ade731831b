using System;
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    /// Static data-access class for training groups in Fitness.STGROUP.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLFitnessGroups {
        /// <summary>
        /// Run UpdateByGroupId query
        /// </summary>
        /// <param name="description">The description of the group</param>
        /// <param name="note">A memo about the group</param>
        /// <param name="group_id">The unique ID of the group</param>
        public static int UpdateByGroupId(SqlConnection aConnection, string description, string note, int group_id) {
      // description is required. A null note is stored as NULL, because both columns are always
      // overwritten.
      if (description == null) {
        throw new System.ArgumentNullException("description");
      }
      const string updateByGroupIdSql = @"UPDATE    Fitness.STGROUP
SET             description = @description, note =@note
WHERE     (group_id = @group_id)";

      return aConnection.Execute(updateByGroupIdSql, new AdapterParameters()
        .Add("@description", SqlDbType.NVarChar, 100, description)
        .Add("@note", SqlDbType.NVarChar, 255, note)
        .Add("@group_id", SqlDbType.Int, 4, group_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run DeleteByGroupID query
    /// </summary>
    /// <param name="group_id">The group ID to delete</param>
    public static int DeleteByGroupID(SqlConnection aConnection, int group_id) {
      // This deletes only the group row. Links in STEXERCISEGROUP are not removed here, and
      // foreign keys may reject the delete while links remain.
      const string deleteByGroupIDSql = @"DELETE FROM [Fitness].[STGROUP] WHERE group_id = @group_id";

      return aConnection.Execute(deleteByGroupIDSql, new AdapterParameters()
        .Add("@group_id", SqlDbType.Int, 4, group_id)
        , null, null, CommandType.Text);
    }
    }
}
