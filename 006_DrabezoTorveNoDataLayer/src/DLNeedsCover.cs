using System;
using System.Data;

using Microsoft.Data.SqlClient;

using Dapper;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.DataLayer {
    /// <summary>
    /// Static data-access class for Employee.STNEEDSCOVER, which links items to an absence. Each
    /// method runs one parameterized statement on the caller's connection.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules","SA1201:Elements must appear in the correct order", Justification = "<Pending>")]
    public static class DLNeedsCover {
        /// <summary>
        /// Run DeleteByAbsence query
        /// </summary>
        /// <param name="absence_id">The absence id to delete</param>
        [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static int DeleteByAbsence(SqlConnection aConnection, int absence_id) {
      // This removes every cover item of the absence at once and returns how many were deleted. It
      // returns 0 when the absence has none.
      const string deleteByAbsenceSql = @"DELETE FROM [Employee].[STNEEDSCOVER] WHERE ([absence_id] = @absence_id)";

      return aConnection.Execute(deleteByAbsenceSql, new AdapterParameters()
        .Add("@absence_id", SqlDbType.Int, 4, absence_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run DeleteItem query
    /// </summary>
    /// <param name="item_type">The type of item</param>
    /// <param name="item_id">The id of the item</param>
    [SuppressMessage("Security", "CA2100:Review SQL queries for security vulnerabilities", Justification = "Parameterized, MS-approved use of dynamic SQL + dynamic WHERE clauses")]
        public static int DeleteItem(SqlConnection aConnection, int item_type, int item_id) {
      // Items are identified by the pair of item_type and item_id. The same item_id under another
      // type is left alone, and every absence row for this pair is removed.
      const string deleteItemSql = @"DELETE FROM [Employee].[STNEEDSCOVER] WHERE ([item_type] = @item_type) AND ([item_id] = @item_id)";

      return aConnection.Execute(deleteItemSql, new AdapterParameters()
        .Add("@item_type", SqlDbType.Int, 4, item_type)
        .Add("@item_id", SqlDbType.Int, 4, item_id)
        , null, null, CommandType.Text);
    }

    /// <summary>
    /// Run InsertItem query
    /// </summary>
    /// <param name="item_type">The type of item</param>
    /// <param name="item_id">The item id</param>
    /// <param name="absence_id">The absense ID for which the item should be executed</param>
    /// <param name="created_by">The employee who created the absense item</param>
    /// <param name="created_on">The timstamp that the absense was created</param>
    public static int InsertItem(SqlConnection aConnection, int item_type, int item_id, int absence_id, int created_by, DateTime created_on) {
      // Nothing here prevents inserting the same item twice for one absence. Any uniqueness must
      // come from the table itself.
      const string insertItemSql = @"INSERT INTO Employee.STNEEDSCOVER
                         (item_type, item_id, absence_id, created_by, created_on)
VALUES        (@item_type,@item_id,@absence_id,@created_by,@created_on)";

      return aConnection.Execute(insertItemSql, new AdapterParameters()
        .Add("@item_type", SqlDbType.Int, 4, item_type)
        .Add("@item_id", SqlDbType.Int, 4, item_id)
        .Add("@absence_id", SqlDbType.Int, 4, absence_id)
        .Add("@created_by", SqlDbType.Int, 4, created_by)
        .Add("@created_on", SqlDbType.DateTime, 8, created_on)
        , null, null, CommandType.Text);
    }
    }
}
