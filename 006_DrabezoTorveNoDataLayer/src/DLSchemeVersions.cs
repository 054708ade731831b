/*
 * Adds one version row to [Fitness].[STSCHEMEVERSION] through a single Dapper command on the
 * caller's SqlConnection. The row holds a scheme's JSON snapshot together with its number, label
 * and creator data.
 */
using System;
using System.Data;

using Dapper;


namespace Drabezo.TorveNo.DataLayer
{
    public static class DLSchemeVersions
    {
        private const string InsertSql =
            "INSERT INTO [Fitness].[STSCHEMEVERSION] ([scheme_id], [version_no], [label], [snapshot_json], [emp_id], [created_by], [created_on]) VALUES (@scheme_id, @version_no, @label, @snapshot_json, @emp_id, @created_by, @created_on);\r\nSELECT version_id, scheme_id, version_no, label, snapshot_json, emp_id, created_by, created_on FROM Fitness.STSCHEMEVERSION WHERE (version_id = SCOPE_IDENTITY())";


        public static int Insert(Microsoft.Data.SqlClient.SqlConnection aConnection, int scheme_id, int version_no, string label, string snapshot_json, int? emp_id, string created_by, DateTime created_on)
        {
            // snapshot_json is the only argument checked; label, emp_id and created_by may be
            // null.
            if (snapshot_json == null)
            {
                throw new ArgumentNullException("snapshot_json");
            }
            Microsoft.Data.SqlClient.SqlConnection connection = aConnection;
            const string sql = InsertSql;
            // version_no is taken as given and not computed here, so the caller decides which
            // number the new version gets.
            AdapterParameters aParameters = new AdapterParameters()
                .Add("@scheme_id", System.Data.SqlDbType.Int, 0, scheme_id)
                .Add("@version_no", System.Data.SqlDbType.Int, 0, version_no)
                .Add("@label", System.Data.SqlDbType.NVarChar, 0, label)
                .Add("@snapshot_json", System.Data.SqlDbType.NVarChar, 0, snapshot_json)
                .Add("@emp_id", System.Data.SqlDbType.Int, 0, emp_id)
                .Add("@created_by", System.Data.SqlDbType.NVarChar, 0, created_by)
                .Add("@created_on", System.Data.SqlDbType.DateTime, 0, created_on)
                ;
            // Execute returns the number of rows affected, so 1 means the version row was
            // inserted.
            return connection.Execute(sql, aParameters, commandType: CommandType.Text);
        }
    }
}
