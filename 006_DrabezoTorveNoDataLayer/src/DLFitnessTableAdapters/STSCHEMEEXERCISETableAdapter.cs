/*
 * Reads and writes rows of the Fitness.STSCHEMEEXERCISE SQL Server table through the typed
 * DLFitness.STSCHEMEEXERCISEDataTable, using one SqlDataAdapter that is built lazily. The
 * connection, the adapter with its insert, update and delete commands, and an array of three
 * select commands are each created on first use, and all of them share one SqlConnection and one
 * optional SqlTransaction. The Fill and GetData methods pick one select command, bind its
 * arguments by position, and let the adapter load rows. The Update overloads that take a table, a
 * data set or rows let the adapter send each changed row to the matching command. Insert, Delete
 * and the long Update overloads instead write values straight into those commands and run them
 * once, opening the connection only for that call. Rows are identified by scheme_id, sequence_no
 * and program_sequence_no taken together.
 */
#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class STSCHEMEEXERCISETableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Created by InitAdapter on the first read of Adapter. It holds the table mapping and the
        /// insert, update and delete commands. Its SelectCommand is swapped in by each Fill or
        /// GetData method just before loading, so whichever query ran last stays attached until the
        /// next one replaces it.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;
        
        /// <summary>
        /// Shared by every command this class builds. It stays null until Connection is read or
        /// set. The parameterless constructor leaves it null, so the first read creates it with the
        /// connection string built into InitConnection.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        
        /// <summary>
        /// Optional transaction that the Transaction setter copies onto every command. While it is
        /// null, commands run without an explicit transaction.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;
        
        /// <summary>
        /// Three select commands, built together by InitCommandCollection. Index 0 reads the whole
        /// table, index 1 filters on scheme_id, and index 2 filters on the three key columns. The
        /// fill methods refer to them by these fixed indexes, so reordering the array changes which
        /// query each method runs.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        
        /// <summary>
        /// Read by the Fill methods to decide whether the target table is emptied before loading.
        /// Both constructors set it to true.
        /// </summary>
        private bool _clearBeforeFill;
        
        /// <summary>
        /// Builds the adapter for a connection string supplied by the caller instead of the
        /// built-in one. ClearBeforeFill is set first. Reading Connection then creates the
        /// connection through InitConnection, and its string is replaced at once, so no command
        /// ever runs with the built-in value. The adapter and select commands are still created
        /// later, on demand, and they attach to this same connection object when they are built.
        /// </summary>
        public STSCHEMEEXERCISETableAdapter(string aConnectionString) {
            ClearBeforeFill = true;
            // Reading Connection here forces the connection into existence. Assigning
            // ConnectionString on that object, rather than going through the Connection setter,
            // avoids building the adapter and the select commands at construction time.
            Connection.ConnectionString = aConnectionString;
        }        

        /// <summary>
        /// The parameterless form only turns ClearBeforeFill on. Nothing touches the database until
        /// a method reads Connection. At that point the connection string from InitConnection is
        /// used, unless code in this assembly has assigned Connection first.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public STSCHEMEEXERCISETableAdapter()
        {
            ClearBeforeFill = true;
        }
        
        /// <summary>
        /// The adapter is built lazily. The first read calls InitAdapter, which reads Connection,
        /// so the connection exists before any adapter command does. Every later read returns the
        /// same instance, so commands and their parameter collections are reused, and values bound
        /// by one call stay on them until the next call overwrites them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter
        {
            get
            {
                if ((_adapter == null))
                {
                    this.InitAdapter();
                }
                return _adapter;
            }
        }
        
        /// <summary>
        /// Returns the shared connection, creating it with the built-in string on the first read
        /// when nothing has been assigned yet.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection
        {
            get
            {
                if ((_connection == null))
                {
                    this.InitConnection();
                }
                return _connection;
            }
            // Replaces the connection on every command that already exists or is about to be
            // built. The field is assigned before Adapter is read. If the adapter does not exist
            // yet, InitAdapter reads Connection and so wires its insert, update and delete
            // commands to the new value. The loop below reads CommandCollection, which builds the
            // select commands on demand with the same connection. Any SelectCommand in use is one
            // of those array entries, so it is covered as well.
            set
            {
                _connection = value;
                if ((Adapter.InsertCommand != null))
                {
                    Adapter.InsertCommand.Connection = value;
                }
                if ((Adapter.DeleteCommand != null))
                {
                    Adapter.DeleteCommand.Connection = value;
                }
                if ((Adapter.UpdateCommand != null))
                {
                    Adapter.UpdateCommand.Connection = value;
                }
                // Walks all three select commands. The null check lets the loop skip an entry that
                // holds no command.
                for (int i = 0; (i < CommandCollection.Length); i = (i + 1))
                {
                    if ((CommandCollection[i] != null))
                    {
                        ((global::Microsoft.Data.SqlClient.SqlCommand)(CommandCollection[i])).Connection = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Setting the transaction copies it onto all select commands and the three adapter
        /// commands, so the fills, inserts, updates and deletes that follow run inside it.
        /// SqlClient requires a command's transaction to belong to that command's connection, so it
        /// must come from the SqlConnection this class uses. That connection must already be open;
        /// the write methods then leave it open. Setting null detaches every command again.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction
        {
            get
            {
                return _transaction;
            }
            set
            {
                _transaction = value;
                // Reading CommandCollection here builds the select commands if they do not exist
                // yet, so even queries that have not run still receive the transaction.
                for (int i = 0; (i < CommandCollection.Length); i = (i + 1))
                {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                // Reading Adapter may create it at this point. That also wires its commands to the
                // current connection before they receive the transaction.
                if (((this.Adapter != null) 
                            && (this.Adapter.DeleteCommand != null)))
                {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.InsertCommand != null)))
                {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.UpdateCommand != null)))
                {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }
        
        /// <summary>
        /// Built by InitCommandCollection on the first read. The array always has three entries,
        /// and the fill methods choose among them by index.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection
        {
            get
            {
                if ((_commandCollection == null))
                {
                    this.InitCommandCollection();
                }
                return _commandCollection;
            }
        }
        
        /// <summary>
        /// When true, Fill, FillBySchemeID and FillBySequenceNo empty the given table first, so it
        /// ends up holding only the rows of that query. When false, fetched rows are added to what
        /// the table already holds. If the typed table defines a primary key, a fetched row with a
        /// matching key refreshes the existing row instead of duplicating it. The GetData methods
        /// ignore this flag because they always load into a fresh table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill
        {
            get
            {
                return _clearBeforeFill;
            }
            set
            {
                _clearBeforeFill = value;
            }
        }
        
        /// <summary>
        /// Creates the adapter, maps the first result set onto the typed table, and builds the
        /// three write commands. Insert and update parameters read the row's Current values. The
        /// key parameters of update and delete read its Original values, so a row whose key columns
        /// were edited in memory is still found by its old key. Each write command receives
        /// this.Connection, which returns the shared connection and creates it first if needed.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter()
        {
            // A new adapter is created each time this runs. The Adapter getter calls it only while
            // the field is null, so in practice it runs once per instance.
            _adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            // A data adapter names the first result set of a query Table by default. This mapping
            // sends those rows into the typed STSCHEMEEXERCISE table during Fill.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "STSCHEMEEXERCISE";
            // Each column keeps its own name. The order of the listing is irrelevant because
            // mappings match columns by name, not by position.
            tableMapping.ColumnMappings.Add("scheme_id", "scheme_id");
            tableMapping.ColumnMappings.Add("exercise_id", "exercise_id");
            tableMapping.ColumnMappings.Add("sets", "sets");
            tableMapping.ColumnMappings.Add("number", "number");
            tableMapping.ColumnMappings.Add("time_rest", "time_rest");
            tableMapping.ColumnMappings.Add("weight", "weight");
            tableMapping.ColumnMappings.Add("sequence_no", "sequence_no");
            tableMapping.ColumnMappings.Add("duration", "duration");
            tableMapping.ColumnMappings.Add("level", "level");
            tableMapping.ColumnMappings.Add("cardio_zone", "cardio_zone");
            tableMapping.ColumnMappings.Add("note", "note");
            tableMapping.ColumnMappings.Add("program_sequence_no", "program_sequence_no");
            tableMapping.ColumnMappings.Add("sets_2", "sets_2");
            tableMapping.ColumnMappings.Add("number_2", "number_2");
            tableMapping.ColumnMappings.Add("weight_2", "weight_2");
            tableMapping.ColumnMappings.Add("sets_3", "sets_3");
            tableMapping.ColumnMappings.Add("number_3", "number_3");
            tableMapping.ColumnMappings.Add("weight_3", "weight_3");
            tableMapping.ColumnMappings.Add("sets_4", "sets_4");
            tableMapping.ColumnMappings.Add("number_4", "number_4");
            tableMapping.ColumnMappings.Add("weight_4", "weight_4");
            tableMapping.ColumnMappings.Add("sets_5", "sets_5");
            tableMapping.ColumnMappings.Add("number_5", "number_5");
            tableMapping.ColumnMappings.Add("weight_5", "weight_5");
            tableMapping.ColumnMappings.Add("sets_6", "sets_6");
            tableMapping.ColumnMappings.Add("number_6", "number_6");
            tableMapping.ColumnMappings.Add("weight_6", "weight_6");
            tableMapping.ColumnMappings.Add("sets_7", "sets_7");
            tableMapping.ColumnMappings.Add("number_7", "number_7");
            tableMapping.ColumnMappings.Add("weight_7", "weight_7");
            tableMapping.ColumnMappings.Add("sets_8", "sets_8");
            tableMapping.ColumnMappings.Add("number_8", "number_8");
            tableMapping.ColumnMappings.Add("weight_8", "weight_8");
            tableMapping.ColumnMappings.Add("superset", "superset");
            tableMapping.ColumnMappings.Add("type", "type");
            tableMapping.ColumnMappings.Add("type_2", "type_2");
            tableMapping.ColumnMappings.Add("type_3", "type_3");
            tableMapping.ColumnMappings.Add("type_4", "type_4");
            tableMapping.ColumnMappings.Add("type_5", "type_5");
            tableMapping.ColumnMappings.Add("type_6", "type_6");
            tableMapping.ColumnMappings.Add("type_7", "type_7");
            tableMapping.ColumnMappings.Add("type_8", "type_8");
            tableMapping.ColumnMappings.Add("time_rest_2", "time_rest_2");
            tableMapping.ColumnMappings.Add("time_rest_3", "time_rest_3");
            tableMapping.ColumnMappings.Add("time_rest_4", "time_rest_4");
            tableMapping.ColumnMappings.Add("time_rest_5", "time_rest_5");
            tableMapping.ColumnMappings.Add("time_rest_6", "time_rest_6");
            tableMapping.ColumnMappings.Add("time_rest_7", "time_rest_7");
            tableMapping.ColumnMappings.Add("time_rest_8", "time_rest_8");
            tableMapping.ColumnMappings.Add("superset_rounds", "superset_rounds");
            tableMapping.ColumnMappings.Add("superset_rest", "superset_rest");
            tableMapping.ColumnMappings.Add("rep_unit", "rep_unit");
            tableMapping.ColumnMappings.Add("weight_unit", "weight_unit");
            _adapter.TableMappings.Add(tableMapping);
            // Delete command. Update uses it for rows in the Deleted state, and Delete(int, int,
            // int) runs it directly.
            _adapter.DeleteCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            _adapter.DeleteCommand.Connection = this.Connection;
            // The row is found by its three key columns together, and no other column is compared,
            // so a delete goes through whatever else has changed in that row. If nothing matches,
            // ExecuteNonQuery reports zero rows. During Update the adapter treats zero affected
            // rows as a concurrency failure.
            _adapter.DeleteCommand.CommandText = "DELETE FROM [Fitness].[STSCHEMEEXERCISE] WHERE (([scheme_id] = @Original_scheme_" +
                "id) AND ([sequence_no] = @Original_sequence_no) AND ([program_sequence_no] = @Or" +
                "iginal_program_sequence_no))";
            _adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // The three delete parameters read DataRowVersion.Original, so during Update they take
            // the key as it was loaded, not as it was later edited. Delete(int, int, int) fills
            // them by index in this same order: scheme_id, sequence_no, program_sequence_no.
            _adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_scheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "scheme_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            _adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            _adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Insert command. Update uses it for rows in the Added state, and Insert(...) runs it
            // directly.
            _adapter.InsertCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            _adapter.InsertCommand.Connection = this.Connection;
            // The trailing SELECT reads the new row back by its three key columns. During Update,
            // under the command's default UpdatedRowSource setting, the adapter copies that
            // returned record into the DataRow, so values set by the server show up in memory.
            // When Insert(...) runs the command through ExecuteNonQuery, the returned record is
            // discarded.
            _adapter.InsertCommand.CommandText = @"INSERT INTO [Fitness].[STSCHEMEEXERCISE] ([scheme_id], [exercise_id], [sequence_no], [program_sequence_no], [sets], [number], [time_rest], [duration], [level], [cardio_zone], [weight], [note], [sets_2], [number_2], [weight_2], [sets_3], [number_3], [weight_3], [sets_4], [number_4], [weight_4], [sets_5], [number_5], [weight_5], [sets_6], [number_6], [weight_6], [sets_7], [number_7], [weight_7], [sets_8], [number_8], [weight_8], [superset], [type], [type_2], [type_3], [type_4], [type_5], [type_6], [type_7], [type_8], [time_rest_2], [time_rest_3], [time_rest_4], [time_rest_5], [time_rest_6], [time_rest_7], [time_rest_8], [superset_rounds], [superset_rest], [rep_unit], [weight_unit]) VALUES (@scheme_id, @exercise_id, @sequence_no, @program_sequence_no, @sets, @number, @time_rest, @duration, @level, @cardio_zone, @weight, @note, @sets_2, @number_2, @weight_2, @sets_3, @number_3, @weight_3, @sets_4, @number_4, @weight_4, @sets_5, @number_5, @weight_5, @sets_6, @number_6, @weight_6, @sets_7, @number_7, @weight_7, @sets_8, @number_8, @weight_8, @superset, @type, @type_2, @type_3, @type_4, @type_5, @type_6, @type_7, @type_8, @time_rest_2, @time_rest_3, @time_rest_4, @time_rest_5, @time_rest_6, @time_rest_7, @time_rest_8, @superset_rounds, @superset_rest, @rep_unit, @weight_unit);
SELECT scheme_id, exercise_id, sequence_no, program_sequence_no, sets, number, time_rest, duration, level, cardio_zone, weight, note, sets_2, number_2, weight_2, sets_3, number_3, weight_3, sets_4, number_4, weight_4, sets_5, number_5, weight_5, sets_6, number_6, weight_6, sets_7, number_7, weight_7, sets_8, number_8, weight_8, superset, type, type_2, type_3, type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, time_rest_8, superset_rounds, superset_rest, rep_unit, weight_unit FROM Fitness.STSCHEMEEXERCISE WHERE (program_sequence_no = @program_sequence_no) AND (scheme_id = @scheme_id) AND (sequence_no = @sequence_no)";
            _adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // The order of these parameters fixes the indexes that Insert(...) writes to. Index 0
            // is scheme_id, 1 is exercise_id, 2 is sequence_no and 3 is program_sequence_no, and 4
            // through 52 follow the order of the column list. Inserting or removing a parameter
            // shifts every later index, so this list and Insert(...) must change together.
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@scheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "scheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The number columns are sent as NVarChar with size 20, so SqlClient cuts longer text
            // to 20 characters on input. The other text parameters use size 0, which lets the size
            // follow the value.
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // TimeSpan values are sent as the SQL time type, which only holds values from zero up
            // to just under 24 hours. A negative span, or one of a day or more, cannot be
            // represented.
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@duration", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "duration", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@level", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "level", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cardio_zone", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cardio_zone", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Weights are sent as decimal with precision 10 and scale 2. That allows at most eight
            // digits before the point and two after, for example 12345678.90.
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_2", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_3", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_3", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_4", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_4", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_4", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_5", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_5", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_5", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_6", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_6", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_6", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_7", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_7", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_7", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_8", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_8", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_8", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_2", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_3", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_4", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_5", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_6", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_7", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_8", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_2", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_3", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_4", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_5", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_6", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_7", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_8", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rounds", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rounds", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@rep_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "rep_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "weight_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Update command. Update uses it for rows in the Modified state, and the long Update
            // overloads run it directly.
            _adapter.UpdateCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            _adapter.UpdateCommand.Connection = this.Connection;
            // SET writes all 53 columns, key columns included, from the row's new values, while
            // WHERE matches the three key columns by their original values. This is what allows a
            // row's key to be changed. For example, moving an entry from sequence_no 3 to 4 sets
            // @sequence_no to 4 and @Original_sequence_no to 3. The trailing SELECT looks the row
            // up by the new key values, so it finds the row after the change.
            _adapter.UpdateCommand.CommandText = "UPDATE [Fitness].[STSCHEMEEXERCISE] SET [scheme_id] = @scheme_id, [exercise_id] " +
                "= @exercise_id, [sequence_no] = @sequence_no, [program_sequence_no] = @program_s" +
                "equence_no, [sets] = @sets, [number] = @number, [time_rest] = @time_rest, [durat" +
                "ion] = @duration, [level] = @level, [cardio_zone] = @cardio_zone, [weight] = @we" +
                "ight, [note] = @note, [sets_2] = @sets_2, [number_2] = @number_2, [weight_2] = @" +
                "weight_2, [sets_3] = @sets_3, [number_3] = @number_3, [weight_3] = @weight_3, [s" +
                "ets_4] = @sets_4, [number_4] = @number_4, [weight_4] = @weight_4, [sets_5] = @se" +
                "ts_5, [number_5] = @number_5, [weight_5] = @weight_5, [sets_6] = @sets_6, [numbe" +
                "r_6] = @number_6, [weight_6] = @weight_6, [sets_7] = @sets_7, [number_7] = @numb" +
                "er_7, [weight_7] = @weight_7, [sets_8] = @sets_8, [number_8] = @number_8, [weigh" +
                "t_8] = @weight_8, [superset] = @superset, [type] = @type, [type_2] = @type_2, [t" +
                "ype_3] = @type_3, [type_4] = @type_4, [type_5] = @type_5, [type_6] = @type_6, [t" +
                "ype_7] = @type_7, [type_8] = @type_8, [time_rest_2] = @time_rest_2, [time_rest_3" +
                "] = @time_rest_3, [time_rest_4] = @time_rest_4, [time_rest_5] = @time_rest_5, [tim" +
                "e_rest_6] = @time_rest_6, [time_rest_7] = @time_rest_7, [time_rest_8] = @time_res" +
                "t_8, [superset_rounds] = @superset_rounds, [superset_rest] = @superset_rest, [re" +
                "p_unit] = @rep_unit, [weight_unit] = @weight_unit WHERE (([scheme_id] = @Origina" +
                "l_scheme_id) AND ([sequence_no] = @Original_sequence_no) AND ([program_sequence_" +
                "no] = @Original_program_sequence_no));\r\nSELECT scheme_id, exercise_id, sequence_" +
                "no, program_sequence_no, sets, number, time_rest, duration, level, cardio_zone, " +
                "weight, note, sets_2, number_2, weight_2, sets_3, number_3, weight_3, sets_4, nu" +
                "mber_4, weight_4, sets_5, number_5, weight_5, sets_6, number_6, weight_6, sets_7" +
                ", number_7, weight_7, sets_8, number_8, weight_8, superset, type, type_2, type_3" +
                ", type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4," +
                " time_rest_5, time_rest_6, time_rest_7, time_rest_8, superset_rounds, superset_r" +
                "est, rep_unit, weight_unit FROM Fitness.STSCHEMEEXERCISE WHERE (program_sequence" +
                "_no = @program_sequence_no) AND (scheme_id = @scheme_id) AND (sequence_no = @sequ" +
                "ence_no)";
            _adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // Indexes 0 to 52 match the insert command's parameters exactly. The long Update
            // method relies on this when it binds values by index.
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@scheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "scheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@duration", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "duration", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@level", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "level", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cardio_zone", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cardio_zone", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_2", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_3", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_3", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_4", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_4", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_4", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_5", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_5", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_5", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_6", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_6", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_6", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_7", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_7", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_7", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_8", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_8", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_8", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_2", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_3", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_4", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_5", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_6", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_7", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_8", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_2", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_3", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_4", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_5", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_6", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_7", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_8", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rounds", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rounds", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@rep_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "rep_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "weight_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Indexes 53 to 55 hold the original key, read from DataRowVersion.Original, in the
            // order scheme_id, sequence_no, program_sequence_no. These feed only the WHERE clause.
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_scheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "scheme_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            _adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
        
        /// <summary>
        /// Creates the shared connection with a connection string fixed in the code. The
        /// constructor that takes a string replaces it immediately. On the parameterless path, it
        /// stays in use unless Connection is assigned.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            this._connection.ConnectionString = "Data Source=dbserver01.example\\;Initial Catalog=Demo;Persist Secur" +
                "ity Info=True;User ID=dbuser;Password=";
        }
        
        /// <summary>
        /// Builds the three select commands, each bound to the shared connection. The fill methods
        /// set parameters by index, so the order of Parameters.Add in each command defines the
        /// order in which method arguments are bound.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[3];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            // Index 0 returns every row and every column of the table, with no filter. Fill and
            // GetData use it.
            this._commandCollection[0].CommandText = @"SELECT        scheme_id, exercise_id, sequence_no, program_sequence_no, sets, number, time_rest, duration, level, cardio_zone, weight, note, sets_2, number_2, weight_2, sets_3, number_3, weight_3, sets_4, number_4, weight_4, 
                         sets_5, number_5, weight_5, sets_6, number_6, weight_6, sets_7, number_7, weight_7, sets_8, number_8, weight_8, superset, type, type_2, type_3, type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, time_rest_8, superset_rounds, superset_rest, rep_unit, weight_unit
FROM            Fitness.STSCHEMEEXERCISE";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Index 1 returns the rows of one scheme. Its column order differs from index 0, which
            // does no harm because the table mapping matches columns by name.
            this._commandCollection[1].CommandText = "SELECT cardio_zone, duration, exercise_id, level, note, number, number_2, number_" +
                "3, number_4, number_5, number_6, number_7, number_8, program_sequence_no, scheme" +
                "_id, sequence_no, sets, sets_2, sets_3, sets_4, sets_5, sets_6, sets_7, sets_8, " +
                "superset, time_rest, weight, weight_2, weight_3, weight_4, weight_5, weight_6, w" +
                "eight_7, weight_8, type, type_2, type_3, type_4, type_5, type_6, type_7, type_8," +
                " time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, t" +
                "ime_rest_8, superset_rounds, superset_rest, rep_unit, weight_unit FROM Fitness.S" +
                "TSCHEMEEXERCISE WHERE (scheme_id = @scheme_id)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // Its only parameter, index 0, takes the scheme id. Size 4 is the byte width of an
            // int, and size does not change how a fixed-size type like int is sent.
            this._commandCollection[1].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@scheme_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "scheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Index 2 selects by sequence_no, scheme_id and program sequence number, passed as
            // @program. Delete and Update treat these three columns as the key, so this query
            // returns at most one row if they are unique in the table.
            this._commandCollection[2].CommandText = "SELECT cardio_zone, duration, exercise_id, level, note, number, number_2, number_" +
                "3, number_4, number_5, number_6, number_7, number_8, program_sequence_no, scheme" +
                "_id, sequence_no, sets, sets_2, sets_3, sets_4, sets_5, sets_6, sets_7, sets_8, " +
                "superset, time_rest, weight, weight_2, weight_3, weight_4, weight_5, weight_6, w" +
                "eight_7, weight_8, type, type_2, type_3, type_4, type_5, type_6, type_7, type_8," +
                " time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, t" +
                "ime_rest_8, superset_rounds, superset_rest, rep_unit, weight_unit FROM Fitness.S" +
                "TSCHEMEEXERCISE WHERE (sequence_no = @sequence_no) AND (scheme_id = @scheme_id)" +
                " AND (program_sequence_no = @program)";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // The parameters are added in the order sequence_no, scheme_id, program.
            // FillBySequenceNo and GetDataBySequenceNo bind their arguments by index in that
            // order.
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sequence_no", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@scheme_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "scheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@program", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        }

        /// <summary>
        /// Loads every row of the table into the given table. The shared SelectCommand is switched
        /// to the unfiltered query first, because an earlier filtered call may have left another
        /// query on the adapter. The adapter opens the connection for the call if it is closed and
        /// closes it again afterwards. Returns the number of rows the adapter added or refreshed,
        /// for example 0 when the database table is empty.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(DLFitness.STSCHEMEEXERCISEDataTable dataTable) {
            // Assigning SelectCommand is what chooses the query. The array entry keeps its own
            // parameter values, so switching commands resets nothing.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // With ClearBeforeFill true, a table that already holds 10 rows ends up with exactly
            // the 4 rows the database returns. With it false, those 4 rows are loaded alongside
            // the existing ones.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Runs the same query as Fill but always into a new table, so ClearBeforeFill plays no
        /// part and the row count from the adapter is dropped. An empty database table yields an
        /// empty table, not null.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual DLFitness.STSCHEMEEXERCISEDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // Each call makes a new table, so tables returned earlier are never changed by later
            // calls.
            DLFitness.STSCHEMEEXERCISEDataTable dataTable = new DLFitness.STSCHEMEEXERCISEDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        /// <summary>
        /// Loads the rows of one scheme. The parameter value stays on the shared command after the
        /// call, so every call must set it again before filling, which this method does.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillBySchemeID(DLFitness.STSCHEMEEXERCISEDataTable dataTable, int scheme_id) {
            this.Adapter.SelectCommand = this.CommandCollection[1];
            // Index 0 is @scheme_id, the only parameter of the index 1 command.
            this.Adapter.SelectCommand.Parameters[0].Value = ((int)(scheme_id));
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Returns a new table holding only the rows whose scheme_id equals the argument. A scheme
        /// id with no rows gives an empty table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLFitness.STSCHEMEEXERCISEDataTable GetDataBySchemeID(int scheme_id) {
            this.Adapter.SelectCommand = this.CommandCollection[1];
            this.Adapter.SelectCommand.Parameters[0].Value = ((int)(scheme_id));
            DLFitness.STSCHEMEEXERCISEDataTable dataTable = new DLFitness.STSCHEMEEXERCISEDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        /// Loads the entry identified by sequence number, scheme id and program sequence number.
        /// Arguments are bound by index in the command's own order: sequence_no, then scheme_id,
        /// then program. That differs from the order Delete and the write commands use. Swapping
        /// two int arguments still compiles but matches different rows, so callers must keep this
        /// order.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillBySequenceNo(DLFitness.STSCHEMEEXERCISEDataTable dataTable, int sequence_no, int scheme_id, int program) {
            this.Adapter.SelectCommand = this.CommandCollection[2];
            this.Adapter.SelectCommand.Parameters[0].Value = ((int)(sequence_no));
            this.Adapter.SelectCommand.Parameters[1].Value = ((int)(scheme_id));
            this.Adapter.SelectCommand.Parameters[2].Value = ((int)(program));
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Runs the same lookup as FillBySequenceNo but into a fresh table. The table has no rows
        /// when nothing matches, so its Count must be checked before reading the first row.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLFitness.STSCHEMEEXERCISEDataTable GetDataBySequenceNo(int sequence_no, int scheme_id, int program) {
            this.Adapter.SelectCommand = this.CommandCollection[2];
            this.Adapter.SelectCommand.Parameters[0].Value = ((int)(sequence_no));
            this.Adapter.SelectCommand.Parameters[1].Value = ((int)(scheme_id));
            this.Adapter.SelectCommand.Parameters[2].Value = ((int)(program));
            DLFitness.STSCHEMEEXERCISEDataTable dataTable = new DLFitness.STSCHEMEEXERCISEDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }

        /// <summary>
        /// Sends every pending change in the table to the database. The adapter runs the insert
        /// command for Added rows, the update command for Modified rows and the delete command for
        /// Deleted rows, and accepts the changes of each row that succeeds. If one of these
        /// commands reports zero affected rows, the adapter raises a concurrency exception and
        /// stops, leaving the remaining rows pending. Returns the number of rows saved.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLFitness.STSCHEMEEXERCISEDataTable dataTable) {
            return this.Adapter.Update(dataTable);
        }
        
        /// <summary>
        /// Saves the changes of the table named STSCHEMEEXERCISE inside the given data set. The
        /// other tables of the data set are not touched.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLFitness dataSet) {
            return this.Adapter.Update(dataSet, "STSCHEMEEXERCISE");
        }
        
        /// <summary>
        /// Saves one row by wrapping it in a one-element array. The row's RowState picks which
        /// command runs, and a row with no pending change runs nothing and counts as 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        /// <summary>
        /// Saves only the given rows, in array order, with the same per-state dispatch and
        /// concurrency check as the table overload. An empty array saves nothing and returns 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            return this.Adapter.Update(dataRows);
        }

        /// <summary>
        /// Deletes the row that matches all three key values directly, without any DataTable. The
        /// values are written into the adapter's delete command and stay there afterwards; a later
        /// Update of Deleted rows overwrites them from each row. Returns the number of rows
        /// deleted: 1 when the key exists and 0 when it does not. No exception is raised for 0,
        /// because the adapter's concurrency check only applies during Update.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_scheme_id, int Original_sequence_no, int Original_program_sequence_no) {
            this.Adapter.DeleteCommand.Parameters[0].Value = ((int)(Original_scheme_id));
            this.Adapter.DeleteCommand.Parameters[1].Value = ((int)(Original_sequence_no));
            this.Adapter.DeleteCommand.Parameters[2].Value = ((int)(Original_program_sequence_no));
            // Records whether the connection was closed on entry, so the finally block can restore
            // that state. A connection the caller opened, for example to use a transaction, stays
            // open afterwards. One opened here is closed again, even when the command throws.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags value, so the test masks out the Open bit rather than
            // comparing the whole state. Any state without that bit leads to Open being called.
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // Closes the connection only when its state was exactly Closed on entry. Any other
                // starting state leaves the connection as it is.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Inserts one row from individual values instead of a DataRow. The four leading values are
        /// required ints; every other value is a nullable struct or a string, and null becomes SQL
        /// NULL. The values go into the insert command by fixed index, and the command runs once
        /// through ExecuteNonQuery. The echoing SELECT returns the new row, but that result is
        /// discarded here, so server-set values must be read back separately, for example with
        /// GetDataBySequenceNo.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(int scheme_id, int exercise_id, int sequence_no, int program_sequence_no, global::System.Nullable<int> sets, string number, global::System.Nullable<global::System.TimeSpan> time_rest, global::System.Nullable<global::System.TimeSpan> duration, global::System.Nullable<int> level, string cardio_zone, global::System.Nullable<decimal> weight, string note, global::System.Nullable<int> sets_2, string number_2, global::System.Nullable<decimal> weight_2, global::System.Nullable<int> sets_3, string number_3, global::System.Nullable<decimal> weight_3, global::System.Nullable<int> sets_4, string number_4, global::System.Nullable<decimal> weight_4, global::System.Nullable<int> sets_5, string number_5, global::System.Nullable<decimal> weight_5, global::System.Nullable<int> sets_6, string number_6, global::System.Nullable<decimal> weight_6, global::System.Nullable<int> sets_7, string number_7, global::System.Nullable<decimal> weight_7, global::System.Nullable<int> sets_8, string number_8, global::System.Nullable<decimal> weight_8, global::System.Nullable<int> superset, string type, string type_2, string type_3, string type_4, string type_5, string type_6, string type_7, string type_8, global::System.Nullable<global::System.TimeSpan> time_rest_2, global::System.Nullable<global::System.TimeSpan> time_rest_3, global::System.Nullable<global::System.TimeSpan> time_rest_4, global::System.Nullable<global::System.TimeSpan> time_rest_5, global::System.Nullable<global::System.TimeSpan> time_rest_6, global::System.Nullable<global::System.TimeSpan> time_rest_7, global::System.Nullable<global::System.TimeSpan> time_rest_8, global::System.Nullable<int> superset_rounds, global::System.Nullable<global::System.TimeSpan> superset_rest, string rep_unit, string weight_unit) {
            // The first four parameters are plain ints and are always sent as values, so the key
            // columns and exercise_id of a new row can never be NULL through this method.
            this.Adapter.InsertCommand.Parameters[0].Value = ((int)(scheme_id));
            this.Adapter.InsertCommand.Parameters[1].Value = ((int)(exercise_id));
            this.Adapter.InsertCommand.Parameters[2].Value = ((int)(sequence_no));
            this.Adapter.InsertCommand.Parameters[3].Value = ((int)(program_sequence_no));
            // A nullable without a value becomes DBNull.Value. A SqlParameter whose Value is null
            // counts as not supplied, so the command would fail rather than store NULL.
            if ((sets.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[4].Value = ((int)(sets.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            // Strings are tested against null instead of HasValue. Only a null reference becomes
            // SQL NULL; any other string is sent as given.
            if ((number == null)) {
                this.Adapter.InsertCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[5].Value = ((string)(number));
            }
            if ((time_rest.HasValue == true)) {
                // TimeSpan and decimal values are boxed as object here. The parameter's declared
                // SqlDbType, Time or Decimal, decides how SqlClient sends them.
                this.Adapter.InsertCommand.Parameters[6].Value = ((object)(time_rest.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((duration.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[7].Value = ((object)(duration.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((level.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[8].Value = ((int)(level.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((cardio_zone == null)) {
                this.Adapter.InsertCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[9].Value = ((string)(cardio_zone));
            }
            if ((weight.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[10].Value = ((object)(weight.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((note == null)) {
                this.Adapter.InsertCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[11].Value = ((string)(note));
            }
            // The blocks from here repeat the same rule for numbered groups 2 to 8. Each group
            // uses three consecutive indexes for sets, number and weight: group 2 uses 12 to 14,
            // group 5 uses 21 to 23, and group 8 uses 30 to 32.
            if ((sets_2.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[12].Value = ((int)(sets_2.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((number_2 == null)) {
                this.Adapter.InsertCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[13].Value = ((string)(number_2));
            }
            if ((weight_2.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[14].Value = ((object)(weight_2.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((sets_3.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[15].Value = ((int)(sets_3.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((number_3 == null)) {
                this.Adapter.InsertCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[16].Value = ((string)(number_3));
            }
            if ((weight_3.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[17].Value = ((object)(weight_3.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((sets_4.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[18].Value = ((int)(sets_4.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((number_4 == null)) {
                this.Adapter.InsertCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[19].Value = ((string)(number_4));
            }
            if ((weight_4.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[20].Value = ((object)(weight_4.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((sets_5.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[21].Value = ((int)(sets_5.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((number_5 == null)) {
                this.Adapter.InsertCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[22].Value = ((string)(number_5));
            }
            if ((weight_5.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[23].Value = ((object)(weight_5.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((sets_6.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[24].Value = ((int)(sets_6.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((number_6 == null)) {
                this.Adapter.InsertCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[25].Value = ((string)(number_6));
            }
            if ((weight_6.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[26].Value = ((object)(weight_6.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((sets_7.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[27].Value = ((int)(sets_7.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((number_7 == null)) {
                this.Adapter.InsertCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[28].Value = ((string)(number_7));
            }
            if ((weight_7.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[29].Value = ((object)(weight_7.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((sets_8.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[30].Value = ((int)(sets_8.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((number_8 == null)) {
                this.Adapter.InsertCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[31].Value = ((string)(number_8));
            }
            if ((weight_8.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[32].Value = ((object)(weight_8.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            // superset sits at index 33, right after the eighth group. The eight type columns
            // follow at indexes 34 to 41.
            if ((superset.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[33].Value = ((int)(superset.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((type == null)) {
                this.Adapter.InsertCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[34].Value = ((string)(type));
            }
            if ((type_2 == null)) {
                this.Adapter.InsertCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[35].Value = ((string)(type_2));
            }
            if ((type_3 == null)) {
                this.Adapter.InsertCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[36].Value = ((string)(type_3));
            }
            if ((type_4 == null)) {
                this.Adapter.InsertCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[37].Value = ((string)(type_4));
            }
            if ((type_5 == null)) {
                this.Adapter.InsertCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[38].Value = ((string)(type_5));
            }
            if ((type_6 == null)) {
                this.Adapter.InsertCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[39].Value = ((string)(type_6));
            }
            if ((type_7 == null)) {
                this.Adapter.InsertCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[40].Value = ((string)(type_7));
            }
            if ((type_8 == null)) {
                this.Adapter.InsertCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[41].Value = ((string)(type_8));
            }
            // The seven numbered rest times take indexes 42 to 48. The first rest time, time_rest,
            // sits apart at index 6, next to duration.
            if ((time_rest_2.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[42].Value = ((object)(time_rest_2.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((time_rest_3.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[43].Value = ((object)(time_rest_3.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            if ((time_rest_4.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[44].Value = ((object)(time_rest_4.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            if ((time_rest_5.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[45].Value = ((object)(time_rest_5.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            if ((time_rest_6.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[46].Value = ((object)(time_rest_6.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            if ((time_rest_7.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[47].Value = ((object)(time_rest_7.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            if ((time_rest_8.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[48].Value = ((object)(time_rest_8.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            if ((superset_rounds.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[49].Value = ((int)(superset_rounds.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            // superset_rest at index 50 is a time value and follows the same rules as the rest
            // times. superset_rounds just before it, at index 49, is an integer.
            if ((superset_rest.HasValue == true)) {
                this.Adapter.InsertCommand.Parameters[50].Value = ((object)(superset_rest.Value));
            }
            else {
                this.Adapter.InsertCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            if ((rep_unit == null)) {
                this.Adapter.InsertCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[51].Value = ((string)(rep_unit));
            }
            // weight_unit at index 52 is the last insert parameter. The command has exactly 53
            // parameters, so any higher index would throw.
            if ((weight_unit == null)) {
                this.Adapter.InsertCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.InsertCommand.Parameters[52].Value = ((string)(weight_unit));
            }
            // Uses the same open-and-restore handling as Delete. The connection is opened only if
            // closed, and closed again only if it was closed on entry.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Updates one row from individual values, addressed by its original key. All 53 new
        /// values, key columns included, go into SET. Passing a scheme_id, sequence_no or
        /// program_sequence_no that differs from the matching Original_ argument moves the row to a
        /// new key. Returns the number of rows changed, which is 0 when no row has the original
        /// key. As with Delete, 0 raises no exception on this direct path.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(int scheme_id, int exercise_id, int sequence_no, int program_sequence_no, global::System.Nullable<int> sets, string number, global::System.Nullable<global::System.TimeSpan> time_rest, global::System.Nullable<global::System.TimeSpan> duration, global::System.Nullable<int> level, string cardio_zone, global::System.Nullable<decimal> weight, string note, global::System.Nullable<int> sets_2, string number_2, global::System.Nullable<decimal> weight_2, global::System.Nullable<int> sets_3, string number_3, global::System.Nullable<decimal> weight_3, global::System.Nullable<int> sets_4, string number_4, global::System.Nullable<decimal> weight_4, global::System.Nullable<int> sets_5, string number_5, global::System.Nullable<decimal> weight_5, global::System.Nullable<int> sets_6, string number_6, global::System.Nullable<decimal> weight_6, global::System.Nullable<int> sets_7, string number_7, global::System.Nullable<decimal> weight_7, global::System.Nullable<int> sets_8, string number_8, global::System.Nullable<decimal> weight_8, global::System.Nullable<int> superset, string type, string type_2, string type_3, string type_4, string type_5, string type_6, string type_7, string type_8, global::System.Nullable<global::System.TimeSpan> time_rest_2, global::System.Nullable<global::System.TimeSpan> time_rest_3, global::System.Nullable<global::System.TimeSpan> time_rest_4, global::System.Nullable<global::System.TimeSpan> time_rest_5, global::System.Nullable<global::System.TimeSpan> time_rest_6, global::System.Nullable<global::System.TimeSpan> time_rest_7, global::System.Nullable<global::System.TimeSpan> time_rest_8, global::System.Nullable<int> superset_rounds, global::System.Nullable<global::System.TimeSpan> superset_rest, string rep_unit, string weight_unit, int Original_scheme_id, int Original_sequence_no, int Original_program_sequence_no) {
            // Indexes 0 to 52 are bound at the same positions, with the same null rules, as in
            // Insert.
            this.Adapter.UpdateCommand.Parameters[0].Value = ((int)(scheme_id));
            this.Adapter.UpdateCommand.Parameters[1].Value = ((int)(exercise_id));
            this.Adapter.UpdateCommand.Parameters[2].Value = ((int)(sequence_no));
            this.Adapter.UpdateCommand.Parameters[3].Value = ((int)(program_sequence_no));
            if ((sets.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[4].Value = ((int)(sets.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[4].Value = global::System.DBNull.Value;
            }
            if ((number == null)) {
                this.Adapter.UpdateCommand.Parameters[5].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[5].Value = ((string)(number));
            }
            if ((time_rest.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[6].Value = ((object)(time_rest.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[6].Value = global::System.DBNull.Value;
            }
            if ((duration.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[7].Value = ((object)(duration.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[7].Value = global::System.DBNull.Value;
            }
            if ((level.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[8].Value = ((int)(level.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[8].Value = global::System.DBNull.Value;
            }
            if ((cardio_zone == null)) {
                this.Adapter.UpdateCommand.Parameters[9].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[9].Value = ((string)(cardio_zone));
            }
            if ((weight.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[10].Value = ((object)(weight.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[10].Value = global::System.DBNull.Value;
            }
            if ((note == null)) {
                this.Adapter.UpdateCommand.Parameters[11].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[11].Value = ((string)(note));
            }
            if ((sets_2.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[12].Value = ((int)(sets_2.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[12].Value = global::System.DBNull.Value;
            }
            if ((number_2 == null)) {
                this.Adapter.UpdateCommand.Parameters[13].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[13].Value = ((string)(number_2));
            }
            if ((weight_2.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[14].Value = ((object)(weight_2.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[14].Value = global::System.DBNull.Value;
            }
            if ((sets_3.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[15].Value = ((int)(sets_3.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[15].Value = global::System.DBNull.Value;
            }
            if ((number_3 == null)) {
                this.Adapter.UpdateCommand.Parameters[16].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[16].Value = ((string)(number_3));
            }
            if ((weight_3.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[17].Value = ((object)(weight_3.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[17].Value = global::System.DBNull.Value;
            }
            if ((sets_4.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[18].Value = ((int)(sets_4.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[18].Value = global::System.DBNull.Value;
            }
            if ((number_4 == null)) {
                this.Adapter.UpdateCommand.Parameters[19].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[19].Value = ((string)(number_4));
            }
            if ((weight_4.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[20].Value = ((object)(weight_4.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[20].Value = global::System.DBNull.Value;
            }
            if ((sets_5.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[21].Value = ((int)(sets_5.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[21].Value = global::System.DBNull.Value;
            }
            if ((number_5 == null)) {
                this.Adapter.UpdateCommand.Parameters[22].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[22].Value = ((string)(number_5));
            }
            if ((weight_5.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[23].Value = ((object)(weight_5.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[23].Value = global::System.DBNull.Value;
            }
            if ((sets_6.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[24].Value = ((int)(sets_6.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[24].Value = global::System.DBNull.Value;
            }
            if ((number_6 == null)) {
                this.Adapter.UpdateCommand.Parameters[25].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[25].Value = ((string)(number_6));
            }
            if ((weight_6.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[26].Value = ((object)(weight_6.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[26].Value = global::System.DBNull.Value;
            }
            if ((sets_7.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[27].Value = ((int)(sets_7.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[27].Value = global::System.DBNull.Value;
            }
            if ((number_7 == null)) {
                this.Adapter.UpdateCommand.Parameters[28].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[28].Value = ((string)(number_7));
            }
            if ((weight_7.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[29].Value = ((object)(weight_7.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[29].Value = global::System.DBNull.Value;
            }
            if ((sets_8.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[30].Value = ((int)(sets_8.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[30].Value = global::System.DBNull.Value;
            }
            if ((number_8 == null)) {
                this.Adapter.UpdateCommand.Parameters[31].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[31].Value = ((string)(number_8));
            }
            if ((weight_8.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[32].Value = ((object)(weight_8.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[32].Value = global::System.DBNull.Value;
            }
            if ((superset.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[33].Value = ((int)(superset.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[33].Value = global::System.DBNull.Value;
            }
            if ((type == null)) {
                this.Adapter.UpdateCommand.Parameters[34].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[34].Value = ((string)(type));
            }
            if ((type_2 == null)) {
                this.Adapter.UpdateCommand.Parameters[35].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[35].Value = ((string)(type_2));
            }
            if ((type_3 == null)) {
                this.Adapter.UpdateCommand.Parameters[36].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[36].Value = ((string)(type_3));
            }
            if ((type_4 == null)) {
                this.Adapter.UpdateCommand.Parameters[37].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[37].Value = ((string)(type_4));
            }
            if ((type_5 == null)) {
                this.Adapter.UpdateCommand.Parameters[38].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[38].Value = ((string)(type_5));
            }
            if ((type_6 == null)) {
                this.Adapter.UpdateCommand.Parameters[39].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[39].Value = ((string)(type_6));
            }
            if ((type_7 == null)) {
                this.Adapter.UpdateCommand.Parameters[40].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[40].Value = ((string)(type_7));
            }
            if ((type_8 == null)) {
                this.Adapter.UpdateCommand.Parameters[41].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[41].Value = ((string)(type_8));
            }
            if ((time_rest_2.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[42].Value = ((object)(time_rest_2.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[42].Value = global::System.DBNull.Value;
            }
            if ((time_rest_3.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[43].Value = ((object)(time_rest_3.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[43].Value = global::System.DBNull.Value;
            }
            if ((time_rest_4.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[44].Value = ((object)(time_rest_4.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[44].Value = global::System.DBNull.Value;
            }
            if ((time_rest_5.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[45].Value = ((object)(time_rest_5.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[45].Value = global::System.DBNull.Value;
            }
            if ((time_rest_6.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[46].Value = ((object)(time_rest_6.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[46].Value = global::System.DBNull.Value;
            }
            if ((time_rest_7.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[47].Value = ((object)(time_rest_7.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[47].Value = global::System.DBNull.Value;
            }
            if ((time_rest_8.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[48].Value = ((object)(time_rest_8.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[48].Value = global::System.DBNull.Value;
            }
            if ((superset_rounds.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[49].Value = ((int)(superset_rounds.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[49].Value = global::System.DBNull.Value;
            }
            if ((superset_rest.HasValue == true)) {
                this.Adapter.UpdateCommand.Parameters[50].Value = ((object)(superset_rest.Value));
            }
            else {
                this.Adapter.UpdateCommand.Parameters[50].Value = global::System.DBNull.Value;
            }
            if ((rep_unit == null)) {
                this.Adapter.UpdateCommand.Parameters[51].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[51].Value = ((string)(rep_unit));
            }
            if ((weight_unit == null)) {
                this.Adapter.UpdateCommand.Parameters[52].Value = global::System.DBNull.Value;
            }
            else {
                this.Adapter.UpdateCommand.Parameters[52].Value = ((string)(weight_unit));
            }
            // The original key goes into indexes 53 to 55 for the WHERE clause. Example: to
            // renumber an entry of scheme 7, program 1 from sequence 3 to sequence 4, pass
            // sequence_no 4 and Original_sequence_no 3, with scheme_id and Original_scheme_id both
            // 7.
            this.Adapter.UpdateCommand.Parameters[53].Value = ((int)(Original_scheme_id));
            this.Adapter.UpdateCommand.Parameters[54].Value = ((int)(Original_sequence_no));
            this.Adapter.UpdateCommand.Parameters[55].Value = ((int)(Original_program_sequence_no));
            // Uses the same open-and-restore handling as Delete and Insert, so a connection opened
            // by the caller is left open.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Overload that keeps the key unchanged. It takes no new key values and forwards the three
        /// Original_ arguments both as the new key and as the WHERE key, so SET rewrites the key
        /// columns with the values they already hold. For scheme 7, sequence 3, program 1, the row
        /// keeps that key, and only exercise_id and the other columns change.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(int exercise_id, global::System.Nullable<int> sets, string number, global::System.Nullable<global::System.TimeSpan> time_rest, global::System.Nullable<global::System.TimeSpan> duration, global::System.Nullable<int> level, string cardio_zone, global::System.Nullable<decimal> weight, string note, global::System.Nullable<int> sets_2, string number_2, global::System.Nullable<decimal> weight_2, global::System.Nullable<int> sets_3, string number_3, global::System.Nullable<decimal> weight_3, global::System.Nullable<int> sets_4, string number_4, global::System.Nullable<decimal> weight_4, global::System.Nullable<int> sets_5, string number_5, global::System.Nullable<decimal> weight_5, global::System.Nullable<int> sets_6, string number_6, global::System.Nullable<decimal> weight_6, global::System.Nullable<int> sets_7, string number_7, global::System.Nullable<decimal> weight_7, global::System.Nullable<int> sets_8, string number_8, global::System.Nullable<decimal> weight_8, global::System.Nullable<int> superset, string type, string type_2, string type_3, string type_4, string type_5, string type_6, string type_7, string type_8, global::System.Nullable<global::System.TimeSpan> time_rest_2, global::System.Nullable<global::System.TimeSpan> time_rest_3, global::System.Nullable<global::System.TimeSpan> time_rest_4, global::System.Nullable<global::System.TimeSpan> time_rest_5, global::System.Nullable<global::System.TimeSpan> time_rest_6, global::System.Nullable<global::System.TimeSpan> time_rest_7, global::System.Nullable<global::System.TimeSpan> time_rest_8, global::System.Nullable<int> superset_rounds, global::System.Nullable<global::System.TimeSpan> superset_rest, string rep_unit, string weight_unit, int Original_scheme_id, int Original_sequence_no, int Original_program_sequence_no) {
            // Argument order matters here. Original_scheme_id fills the scheme_id slot,
            // exercise_id passes through, and the other two originals fill sequence_no and
            // program_sequence_no. After that come the remaining values and then the original key
            // again for the WHERE clause.
            return this.Update(Original_scheme_id, exercise_id, Original_sequence_no, Original_program_sequence_no, sets, number, time_rest, duration, level, cardio_zone, weight, note, sets_2, number_2, weight_2, sets_3, number_3, weight_3, sets_4, number_4, weight_4, sets_5, number_5, weight_5, sets_6, number_6, weight_6, sets_7, number_7, weight_7, sets_8, number_8, weight_8, superset, type, type_2, type_3, type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, time_rest_8, superset_rounds, superset_rest, rep_unit, weight_unit, Original_scheme_id, Original_sequence_no, Original_program_sequence_no);
        }
    }
}

#pragma warning restore 1591
