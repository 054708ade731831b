/*
 * Loads exercise rows and exercise link data through the SQL connection passed to the constructor.
 * FillByParms appends a caller-supplied clause to a fixed SELECT and fills a typed table through a
 * lazily built adapter and single command. CountSchemesUsingExercise and GetLinkedIdsByExercise
 * run their own parameterized commands on the same connection. GetLinkedIdsByExercise accepts only
 * the link tables listed in ExerciseLinkTables.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.DataLayer
{
    public class DLExerciseSearch : System.ComponentModel.Component
    {
        private Microsoft.Data.SqlClient.SqlDataAdapter __adapter;
        private Microsoft.Data.SqlClient.SqlConnection _connection;
        private Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        private bool _clearBeforeFill;
        private Microsoft.Data.SqlClient.SqlConnection mConnection;
        /// <summary>
        /// Maps each accepted link table name to the column holding the linked id. Any other table
        /// name is rejected before SQL is built.
        /// </summary>
        private static readonly Dictionary<string, string> ExerciseLinkTables = new Dictionary<string, string>
        {
            { "STEXERCISEGROUP", "group_id" },
            { "STEXERCISEMATERIAL", "material_id" },
            { "STEXERCISEMUSCLE", "muscle_id" },
        };

        private Microsoft.Data.SqlClient.SqlDataAdapter _adapter
        {
            // Synchronized locks on this instance for each get and set of the backing field.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return this.__adapter;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this.__adapter = value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public DLExerciseSearch(Microsoft.Data.SqlClient.SqlConnection aConnection)
        {
            this.ClearBeforeFill = true;
            // The connection is kept as given. Every command built here uses it.
            this.mConnection = aConnection;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private Microsoft.Data.SqlClient.SqlDataAdapter Adapter
        {
            get
            {
                // The adapter and its table mapping are created on first use.
                if ((this._adapter == null))
                {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        internal Microsoft.Data.SqlClient.SqlConnection Connection
        {
            get
            {
                return this.mConnection;
            }
            set
            {
                this._connection = value;
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
                {
                    if ((this.CommandCollection[i] != null))
                    {
                        ((Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected Microsoft.Data.SqlClient.SqlCommand[] CommandCollection
        {
            get
            {
                if ((this._commandCollection == null))
                {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public bool ClearBeforeFill
        {
            get
            {
                return this._clearBeforeFill;
            }
            set
            {
                this._clearBeforeFill = value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void InitAdapter()
        {
            this._adapter = new Microsoft.Data.SqlClient.SqlDataAdapter();
            System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            // Maps the reader's default result name "Table" to the typed table name.
            tableMapping.DataSetTable = "Fitness.STEXERCISE";
            this._adapter.TableMappings.Add(tableMapping);
        }

        private void InitCommandCollection()
        {
            this._commandCollection = new Microsoft.Data.SqlClient.SqlCommand[1];
            this._commandCollection[0] = new Microsoft.Data.SqlClient.SqlCommand();
            // Goes through the Connection getter, so the command uses the constructor's
            // connection.
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "SELECT * FROM Fitness.STEXERCISE ";
            this._commandCollection[0].CommandType = System.Data.CommandType.Text;
        }

        public virtual int FillByParms(string aWhereClauseSql, DLFitness.STEXERCISEDataTable dataTable)
        {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // The clause is appended directly after the trailing space of the base text. For
            // example, "WHERE active = 1" yields "SELECT * FROM Fitness.STEXERCISE WHERE active =
            // 1". An empty string selects every row.
            this._commandCollection[0].CommandText = "SELECT * FROM Fitness.STEXERCISE " + aWhereClauseSql;
            // With ClearBeforeFill at its default of true, earlier rows are dropped. When it is
            // false, Fill adds the new rows to the rows already in the table.
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            // Returns the number of rows Fill added or refreshed. Fill opens a closed connection
            // and closes it again afterwards.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }

        public virtual int CountSchemesUsingExercise(int aExerciseId)
        {
            using (Microsoft.Data.SqlClient.SqlCommand command = new Microsoft.Data.SqlClient.SqlCommand(
                "SELECT COUNT(DISTINCT scheme_id) FROM Fitness.STSCHEMEEXERCISE WHERE exercise_id = @exercise_id",
                this.mConnection))
            {
                command.Parameters.AddWithValue("@exercise_id", aExerciseId);
                // ExecuteScalar needs the connection to be open already. COUNT returns an int, and
                // an exercise used by no scheme gives 0.
                return (int)command.ExecuteScalar();
            }
        }

        public virtual System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> GetLinkedIdsByExercise(string aLinkTable, System.Collections.Generic.List<int> aExerciseIds)
        {
            string idColumn;
            // The table name is checked before the empty-list shortcut. An unknown name therefore
            // throws even when there are no ids.
            if (!ExerciseLinkTables.TryGetValue(aLinkTable, out idColumn))
            {
                throw new System.ArgumentException("Unknown exercise link table: " + aLinkTable, "aLinkTable");
            }

            var result = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
            // Null or empty input returns an empty dictionary without querying.
            if (aExerciseIds == null || aExerciseIds.Count == 0)
            {
                return result;
            }

            // SQL Server caps a single command at 2100 parameters, so feed the query
            // in chunks and merge the results back together.
            const int ChunkSize = 2000;
            // For 4500 ids the offsets are 0, 2000 and 4000, giving chunks of 2000, 2000 and 500
            // parameters.
            for (int offset = 0; offset < aExerciseIds.Count; offset += ChunkSize)
            {
                var paramNames = new System.Collections.Generic.List<string>();
                using (Microsoft.Data.SqlClient.SqlCommand command = new Microsoft.Data.SqlClient.SqlCommand() { Connection = this.mConnection })
                {
                    for (int i = offset; i < System.Math.Min(offset + ChunkSize, aExerciseIds.Count); i++)
                    {
                        // Parameter names restart at @id0 in each chunk because each chunk gets a
                        // new command.
                        string paramName = "@id" + (i - offset);
                        paramNames.Add(paramName);
                        command.Parameters.AddWithValue(paramName, aExerciseIds[i]);
                    }

                    // aLinkTable and idColumn are fixed whitelist values, safe to interpolate
                    command.CommandText = "SELECT exercise_id, " + idColumn
                        + " FROM Fitness." + aLinkTable
                        + " WHERE exercise_id IN (" + string.Join(",", paramNames) + ")";

                    // ExecuteReader needs the connection to be open.
                    using (Microsoft.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int exerciseId = reader.GetInt32(0);
                            System.Collections.Generic.List<int> linkedIds;
                            // The first row for an exercise creates its list. Exercises with no
                            // link rows get no key in the result.
                            if (!result.TryGetValue(exerciseId, out linkedIds))
                            {
                                linkedIds = new System.Collections.Generic.List<int>();
                                result[exerciseId] = linkedIds;
                            }
                            // Linked ids are appended in reader order. The query has no ORDER BY.
                            linkedIds.Add(reader.GetInt32(1));
                        }
                    }
                }
            }

            return result;
        }
    }
}
