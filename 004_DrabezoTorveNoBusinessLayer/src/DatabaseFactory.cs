/*
 * Reports size figures for the current database and lists its largest user tables by reserved
 * space. Each member opens its own connection from the ConnectedUser set in the constructor, so no
 * connection state is shared and members can be called in any order. Size lookups go through the
 * data layer; the table list runs a catalog query directly and maps each row to a
 * DatabaseTableInfo.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using DL = Drabezo.TorveNo.DataLayer.DLDatabase;

namespace Drabezo.TorveNo.BusinessLayer
{
	public class DatabaseFactory : BusinessObject
	{
		public DatabaseFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Returns the size of the current database, or 0 when unknown.
        /// </summary>
        public decimal DatabaseSize
        {
            get
            {
                using var connection = this.ConnectedUser.GetConnection();
                var result = DL.GetDatabaseSize(connection);
                // A null from the data layer becomes 0, so callers cannot tell an unknown size
                // from a reported zero.
                return result ?? 0;
            }
        }

        /// <summary>
        /// Returns the maximum database size, or 0 when unknown.
        /// </summary>
        public decimal DatabaseMaxSize
        {
            get
            {
                using var connection = this.ConnectedUser.GetConnection();
                var result = DL.SelectMaxSize(connection);
                return result ?? 0;
            }
        }

        /// <summary>
        /// Returns the largest tables in the current database, ordered by total space used.
        /// </summary>
        public List<DatabaseTableInfo> GetTopDatabaseTables(int aTop = 10)
        {
            var results = new List<DatabaseTableInfo>();

            // Only heaps (index_id 0) and clustered indexes (1) are joined, so nonclustered index
            // pages are left out. RowCount adds rows only from type 1 (in-row data) allocation
            // units. Space sums 8 KB pages over all unit types, so 1280 total pages give 1280 * 8
            // / 1024 = 10 MB.
            using (var connection = this.ConnectedUser.GetConnection())
            using (var command = new SqlCommand(@"
SELECT TOP (@top)
    s.name AS SchemaName,
    t.name AS TableName,
    SUM(CASE WHEN a.type = 1 THEN p.rows ELSE 0 END) AS [RowCount],
    SUM(a.total_pages) * 8.0 / 1024.0 AS TotalSpaceMB,
    SUM(a.used_pages)  * 8.0 / 1024.0 AS UsedSpaceMB
FROM sys.tables t
INNER JOIN sys.schemas s        ON t.schema_id = s.schema_id
INNER JOIN sys.indexes i        ON t.object_id = i.object_id
INNER JOIN sys.partitions p     ON i.object_id = p.object_id AND i.index_id = p.index_id
INNER JOIN sys.allocation_units a ON p.partition_id = a.container_id
WHERE t.is_ms_shipped = 0
  AND i.index_id IN (0, 1)
GROUP BY s.name, t.name
ORDER BY TotalSpaceMB DESC;", connection))
            {
                command.CommandTimeout = 600;
                // aTop caps the row count through TOP (@top); with the default of 10, at most the
                // ten largest tables come back, biggest first.
                command.Parameters.AddWithValue("@top", aTop);

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Null numeric columns become 0, while the name columns are read with "as
                        // string" and stay null instead.
                        results.Add(new DatabaseTableInfo
                        {
                            SchemaName = reader["SchemaName"] as string,
                            TableName = reader["TableName"] as string,
                            RowCount = reader["RowCount"] == DBNull.Value ? 0 : Convert.ToInt64(reader["RowCount"]),
                            TotalSpaceMB = reader["TotalSpaceMB"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["TotalSpaceMB"]),
                            UsedSpaceMB = reader["UsedSpaceMB"] == DBNull.Value ? 0 : Convert.ToDecimal(reader["UsedSpaceMB"])
                        });
                    }
                }
            }

            return results;
        }
    }
}
