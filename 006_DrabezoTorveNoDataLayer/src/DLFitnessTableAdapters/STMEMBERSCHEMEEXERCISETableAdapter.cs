/*
 * Reads and writes rows of the fitness.stmemberschemeexercise table for the typed DLFitness data
 * set. One lazily built SqlDataAdapter holds the column mapping and the insert, update and delete
 * commands. Three stored select commands serve the Fill and GetData pairs, each of which makes one
 * of them the adapter's SelectCommand. The Update overloads that take tables, rows or a data set
 * push DataRow changes through the adapter. The Insert, Update and Delete overloads that take
 * plain values fill the same commands by parameter index and run them directly. Every command
 * shares one connection and, once set, one transaction, and rows are matched on memberscheme_id,
 * exercise_sequence_no and program_sequence_no.
 */
namespace Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters
{
    /// <summary>
    /// Table adapter component for a single table. The adapter, the connection and the command
    /// array are created by their property getters on first access, never eagerly, so constructing
    /// an instance opens nothing and builds no SQL. Every Fill, GetData, Insert, Update and Delete
    /// call writes SelectCommand or parameter values on these shared command objects. Calls on one
    /// instance must therefore not overlap: two threads filling with different ids would overwrite
    /// each other's parameter values.
    /// </summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class STMEMBERSCHEMEEXERCISETableAdapter : global::System.ComponentModel.Component
    {
        
        /// <summary>
        /// Created once by InitAdapter on the first read of Adapter. Holds the table mapping and
        /// the three write commands. Its SelectCommand is replaced by an entry of
        /// _commandCollection on every Fill or GetData call, so it always reflects the most recent
        /// query.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;
        
        /// <summary>
        /// The single SqlConnection used by every command this class builds. Each command stores a
        /// reference to this same object, so a connection string changed here later reaches all of
        /// them. SqlConnection accepts a new string only while the connection is closed.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        
        /// <summary>
        /// Stays null until the Transaction setter runs. The setter then copies it into every
        /// command, so all statements run inside the caller's transaction.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;
        
        /// <summary>
        /// Three select commands, built together by InitCommandCollection. Index 0 reads the whole
        /// table, index 1 filters by memberscheme_id and index 2 filters by the full three-part
        /// key. The Fill and GetData methods address them by these fixed positions, so inserting or
        /// reordering entries changes which query each method runs.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;

        /// <summary>
        /// Read only by the three Fill methods. Both constructors set it to true, so clearing is
        /// the default unless a caller turns it off.
        /// </summary>
        private bool _clearBeforeFill;

        /// <summary>
        /// Constructor for callers that supply the database. The given string is placed on the
        /// shared connection before any command exists, and every command built later is bound to
        /// that connection, so all of them use it.
        /// </summary>
        public STMEMBERSCHEMEEXERCISETableAdapter(string aConnectionString)
        {
            // Set before anything else so that a Fill on a freshly made instance replaces the
            // target table's rows instead of appending to them.
            ClearBeforeFill = true;
            // Reading Connection runs InitConnection, which creates the connection with a fixed
            // default string. This assignment immediately overwrites that string, so an instance
            // made this way never connects with the default. Only the getter runs here, not the
            // Connection setter, so the adapter and the select commands are still not built.
            this.Connection.ConnectionString = aConnectionString;
        }
        /// <summary>
        /// Parameterless constructor, usable by designers and data-source tools. The connection is
        /// created on first use from the fixed default string in InitConnection, unless a caller
        /// assigns Connection before any command runs.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public STMEMBERSCHEMEEXERCISETableAdapter()
        {
            // Same default as the other constructor: Fill methods clear the target table unless
            // the caller sets ClearBeforeFill to false.
            ClearBeforeFill = true;
        }
        
        /// <summary>
        /// Lazily builds the adapter on its first read. Every member that touches the insert,
        /// update or delete commands goes through this getter, so those commands exist before they
        /// are used, and the getter never hands back null. It is protected internal, so subclasses
        /// and code in the same assembly can reach the raw adapter.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter
        {
            get
            {
                // The null test makes InitAdapter run only once per instance. Later reads return
                // the same adapter, with the commands and parameters built earlier.
                if ((this._adapter == null))
                {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        /// <summary>
        /// Gives access to the shared connection. The getter creates the connection on demand. The
        /// setter swaps in another connection and rebinds every command to it, so no command keeps
        /// running against the old one.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection
        {
            get
            {
                // When no connection has been assigned, the fixed default from InitConnection is
                // created here. Any caller that needs another database must set Connection, or use
                // the string constructor, before this first read.
                if ((this._connection == null))
                {
                    this.InitConnection();
                }
                return this._connection;
            }
            set
            {
                // The field is stored first on purpose. If the adapter or the select array does
                // not exist yet, the getters used below build them, and their Init methods read
                // Connection. They therefore already pick up the new value.
                this._connection = value;
                // InitAdapter creates all three write commands, so on an adapter nobody has
                // altered all three are rebound. Each one is tested separately, so a command
                // missing from the adapter is skipped without an exception.
                if ((this.Adapter.InsertCommand != null))
                {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null))
                {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null))
                {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // SelectCommand is not rebound by itself because it is always one of these array
                // entries, assigned by the Fill and GetData methods. Rebinding the array therefore
                // covers it. Reading CommandCollection in the loop condition also builds the array
                // if it did not exist yet.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
                {
                    if ((this.CommandCollection[i] != null))
                    {
                        ((global::Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Puts every command into a transaction the caller began on this same connection.
        /// SqlClient refuses to run a command on a connection with a pending local transaction
        /// unless the command's Transaction is set, so all commands are updated together. Assigning
        /// null detaches them again. The property only stores and spreads the transaction;
        /// committing or rolling back is left to the caller.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction
        {
            get
            {
                // Returns only what was last assigned. The getter creates nothing, so it is null
                // until a caller sets it.
                return this._transaction;
            }
            set
            {
                this._transaction = value;
                // The select commands are updated first, then the write commands. Reading
                // CommandCollection and Adapter here builds them if needed, so after this setter
                // has run, every command this class uses carries the transaction, including ones
                // that did not exist before the call.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
                {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.DeleteCommand != null)))
                {
                    // The delete command needs the transaction as much as the others: in a
                    // transaction, Delete and the adapter's batch Update would otherwise fail on
                    // the pending local transaction.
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
        /// Protected getter that builds the three select commands on first use. Derived classes can
        /// read and change the entries but cannot replace the array itself.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection
        {
            get
            {
                // As with Adapter, the array is built once and then reused, so parameter values
                // set by one call remain on its commands until a later call overwrites them.
                if ((this._commandCollection == null))
                {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }

        /// <summary>
        /// When true, Fill, FillByMemberSchemeId and FillBySequenceNo empty the passed table before
        /// loading. When false, loaded rows join what the table already holds. If the typed table
        /// defines a primary key, a loaded row whose key is already present refreshes that row
        /// rather than adding a second copy; without a key, rows are appended. The GetData methods
        /// ignore this flag because they always fill a new table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill
        {
            get
            {
                // Plain backing field with no side effects; changing it affects only Fill calls
                // that start afterwards.
                return this._clearBeforeFill;
            }
            set
            {
                this._clearBeforeFill = value;
            }
        }
        
        /// <summary>
        /// Builds the adapter with its column mapping and its delete, insert and update commands.
        /// It runs once, from the Adapter getter. It reads Connection for each command, so if the
        /// adapter is first built during the Connection setter, the new connection is used. No
        /// SelectCommand is set here, because each Fill and GetData call assigns its own.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter()
        {
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            // The mapping ties the result set that the adapter names "Table" by default to the
            // typed table STMEMBERSCHEMEEXERCISE, and each source column to the data column of the
            // same name. All 53 columns are listed, in the same order as the insert command's
            // parameters below, which keeps the three lists easy to compare when a column is
            // added.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "STMEMBERSCHEMEEXERCISE";
            // The first four pairs cover the three key columns used by the delete and update WHERE
            // clauses, plus exercise_id between them. A returned column that has no pair here is
            // still loaded under its own name, because unmapped names pass through by default.
            tableMapping.ColumnMappings.Add("memberscheme_id", "memberscheme_id");
            tableMapping.ColumnMappings.Add("exercise_id", "exercise_id");
            tableMapping.ColumnMappings.Add("exercise_sequence_no", "exercise_sequence_no");
            tableMapping.ColumnMappings.Add("program_sequence_no", "program_sequence_no");
            // sets, number and weight form the first of eight triples per row. The later seven are
            // numbered _2 to _8 and listed from here on, in the order sets_k, number_k, weight_k.
            tableMapping.ColumnMappings.Add("sets", "sets");
            tableMapping.ColumnMappings.Add("number", "number");
            tableMapping.ColumnMappings.Add("time_rest", "time_rest");
            tableMapping.ColumnMappings.Add("duration", "duration");
            tableMapping.ColumnMappings.Add("level", "level");
            tableMapping.ColumnMappings.Add("cardio_zone", "cardio_zone");
            tableMapping.ColumnMappings.Add("weight", "weight");
            tableMapping.ColumnMappings.Add("note", "note");
            // The numbered triples for k from 2 to 8 follow without gaps. Each k adds exactly
            // three columns, so the list grows from 12 entries before sets_2 to 33 entries after
            // weight_8.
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
            // superset comes right after the last weight triple. Then come the eight type columns,
            // the unnumbered type first. This order is repeated in the SQL column lists and in the
            // parameter arrays.
            tableMapping.ColumnMappings.Add("superset", "superset");
            tableMapping.ColumnMappings.Add("type", "type");
            tableMapping.ColumnMappings.Add("type_2", "type_2");
            tableMapping.ColumnMappings.Add("type_3", "type_3");
            tableMapping.ColumnMappings.Add("type_4", "type_4");
            tableMapping.ColumnMappings.Add("type_5", "type_5");
            tableMapping.ColumnMappings.Add("type_6", "type_6");
            tableMapping.ColumnMappings.Add("type_7", "type_7");
            tableMapping.ColumnMappings.Add("type_8", "type_8");
            // time_rest_2 to time_rest_8 pair with the unnumbered time_rest mapped near the top.
            // Together with sets, number, weight and type, this gives eight slots of each kind per
            // row.
            tableMapping.ColumnMappings.Add("time_rest_2", "time_rest_2");
            tableMapping.ColumnMappings.Add("time_rest_3", "time_rest_3");
            tableMapping.ColumnMappings.Add("time_rest_4", "time_rest_4");
            tableMapping.ColumnMappings.Add("time_rest_5", "time_rest_5");
            tableMapping.ColumnMappings.Add("time_rest_6", "time_rest_6");
            tableMapping.ColumnMappings.Add("time_rest_7", "time_rest_7");
            tableMapping.ColumnMappings.Add("time_rest_8", "time_rest_8");
            // The last four mappings close the list. A new column must be added here, in the
            // insert and update column lists, in both parameter arrays and in the value methods,
            // because those methods address parameters by index.
            tableMapping.ColumnMappings.Add("superset_rounds", "superset_rounds");
            tableMapping.ColumnMappings.Add("superset_rest", "superset_rest");
            tableMapping.ColumnMappings.Add("rep_unit", "rep_unit");
            tableMapping.ColumnMappings.Add("weight_unit", "weight_unit");
            // Registered once. The adapter uses it both when loading results into the typed table
            // and when reading row values for its write commands.
            this._adapter.TableMappings.Add(tableMapping);
            // The delete command removes a row by the three-part key. Its parameters read the
            // Original version of each key column, so when the batch Update deletes a row whose
            // keys were edited after loading, it still targets the row as it was loaded.
            this._adapter.DeleteCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            // No other column is compared, so a delete goes through even if another user changed
            // the row's other values after it was loaded. If no row has these keys, zero rows are
            // affected. The adapter's batch Update reports that as a DBConcurrencyException, while
            // the Delete method below just returns 0.
            this._adapter.DeleteCommand.CommandText = "DELETE FROM [fitness].[stmemberschemeexercise] WHERE (([memberscheme_id] = @Origin" +
                "al_memberscheme_id) AND ([exercise_sequence_no] = @Original_exercise_sequence_n" +
                "o) AND ([program_sequence_no] = @Original_program_sequence_no))";
            // Plain SQL text, not a stored procedure, so the statement is exactly the string
            // above.
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // The SqlParameter arguments are, in order: name, SQL type, size, direction,
            // precision, scale, source column, row version, source-column null-mapping flag,
            // value, and three schema names left empty. A size of 0 lets each value decide its own
            // length. The source column and the row version tell the adapter which DataRow value
            // to copy in during a batch Update.
            this._adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_memberscheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "memberscheme_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_exercise_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // The parameter order, memberscheme_id, exercise_sequence_no, program_sequence_no, is
            // the order the Delete method writes by index 0, 1 and 2.
            this._adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // The insert command writes every column from the row's Current values. Its trailing
            // SELECT then reads the new row back by its three key values.
            this._adapter.InsertCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            // Two statements in one command, separated by a line break. During the adapter's batch
            // Update, the first row returned by the SELECT is copied back into the DataRow, which
            // is a command's default row-source behaviour, so the row then mirrors what the table
            // holds. When the Insert method below runs this command with ExecuteNonQuery, that
            // result is discarded.
            this._adapter.InsertCommand.CommandText = "INSERT INTO [fitness].[stmemberschemeexercise] ([memberscheme_id], [exercise_id]" +
                ", [exercise_sequence_no], [program_sequence_no], [sets], [number], [time_rest]," +
                " [duration], [level], [cardio_zone], [weight], [note], [sets_2], [number_2], [w" +
                "eight_2], [sets_3], [number_3], [weight_3], [sets_4], [number_4], [weight_4], [" +
                "sets_5], [number_5], [weight_5], [sets_6], [number_6], [weight_6], [sets_7], [nu" +
                "mber_7], [weight_7], [sets_8], [number_8], [weight_8], [superset], [type], [typ" +
                "e_2], [type_3], [type_4], [type_5], [type_6], [type_7], [type_8], [time_rest_2]," +
                " [time_rest_3], [time_rest_4], [time_rest_5], [time_rest_6], [time_rest_7], [tim" +
                "e_rest_8], [superset_rounds], [superset_rest], [rep_unit], [weight_unit]) VALUES" +
                " (@memberscheme_id, @exercise_id, @exercise_sequence_no, @program_sequence_no, @" +
                "sets, @number, @time_rest, @duration, @level, @cardio_zone, @weight, @note, @set" +
                "s_2, @number_2, @weight_2, @sets_3, @number_3, @weight_3, @sets_4, @number_4, @w" +
                "eight_4, @sets_5, @number_5, @weight_5, @sets_6, @number_6, @weight_6, @sets_7, @" +
                "number_7, @weight_7, @sets_8, @number_8, @weight_8, @superset, @type, @type_2, @" +
                "type_3, @type_4, @type_5, @type_6, @type_7, @type_8, @time_rest_2, @time_rest_3," +
                " @time_rest_4, @time_rest_5, @time_rest_6, @time_rest_7, @time_rest_8, @superset" +
                "_rounds, @superset_rest, @rep_unit, @weight_unit);\r\nSELECT memberscheme_id, exer" +
                "cise_id, exercise_sequence_no, program_sequence_no, sets, number, time_rest, dur" +
                "ation, level, cardio_zone, weight, note, sets_2, number_2, weight_2, sets_3, num" +
                "ber_3, weight_3, sets_4, number_4, weight_4, sets_5, number_5, weight_5, sets_6," +
                " number_6, weight_6, sets_7, number_7, weight_7, sets_8, number_8, weight_8, sup" +
                "erset, type, type_2, type_3, type_4, type_5, type_6, type_7, type_8, time_rest_2" +
                ", time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, time_rest_8, " +
                "superset_rounds, superset_rest, rep_unit, weight_unit FROM Fitness.STMEMBERSCHEM" +
                "EEXERCISE WHERE (exercise_sequence_no = @exercise_sequence_no) AND (memberschem" +
                "e_id = @memberscheme_id) AND (program_sequence_no = @program_sequence_no)";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // The order of these parameters defines indices 0 to 52, which the Insert method
            // writes by position: 0 memberscheme_id through 3 program_sequence_no, then 4 sets.
            // Adding or moving a parameter shifts every later index and sends values into the
            // wrong column without any error.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@memberscheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "memberscheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // number is declared NVarChar with size 20, so a longer string is sent as at most 20
            // characters rather than in full. The same holds for number_2 to number_8.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // time_rest and duration travel as SQL time values, which the value methods fill from
            // TimeSpan. The SQL time type only covers 00:00:00 to 23:59:59.9999999, so a TimeSpan
            // of a day or more, or a negative one, falls outside it.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@duration", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "duration", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@level", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "level", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // cardio_zone, note, the type columns and the two unit columns are NVarChar with size
            // 0, so each value's own length decides how much is sent.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cardio_zone", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cardio_zone", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // weight is Decimal with precision 10 and scale 2, so it carries up to 8 digits before
            // the point and 2 after: 12345678.99 fits, while 123456789.00 has 9 integer digits and
            // does not. The seven weight_k parameters use the same settings.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // sets_2, number_2 and weight_2 start the repeated triples at index 12. Triple k
            // starts at 12 + 3 × (k − 2), so sets_5 is 12 + 9 = 21, number_5 is 22 and weight_5 is
            // 23, which are the indices the Insert method uses.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_2", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_3", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_3", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_4", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_4", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_4", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_5", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_5", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_5", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_6", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_6", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_6", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_7", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_7", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_7", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_8", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_8", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_8", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // superset sits at index 33, right after weight_8 at 32. Then type is at 34 and type_k
            // at 33 + k, so type_8 lands on 41.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_2", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_3", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_4", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_5", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_6", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_7", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_8", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // time_rest_k sits at index 40 + k, so time_rest_2 is 42 and time_rest_8 is 48. The
            // unnumbered time_rest stays back at index 6, next to duration.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_2", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_3", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_4", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_5", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_6", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_7", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_8", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // superset_rounds at 49, superset_rest at 50, rep_unit at 51 and weight_unit at 52
            // complete the 53 parameters, one for each mapped column.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rounds", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rounds", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@rep_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "rep_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "weight_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The update command sets all 53 columns, keys included, from Current values. It finds
            // the target row by the three Original key values, so a row whose key was edited in
            // memory is moved to its new key in the table, not copied to a second row.
            this._adapter.UpdateCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            // Like the insert command, it ends with a SELECT that reads the row back. The SELECT
            // uses the new key values, the Current ones, because after the UPDATE the row lives
            // under them. Example: a row loaded as (7, 2, 1) and edited to program_sequence_no 3
            // is found with program_sequence_no = 1 and read back with program_sequence_no = 3.
            this._adapter.UpdateCommand.CommandText = "UPDATE [fitness].[stmemberschemeexercise] SET [memberscheme_id] = @memberscheme_i" +
                "d, [exercise_id] = @exercise_id, [exercise_sequence_no] = @exercise_sequence_no" +
                ", [program_sequence_no] = @program_sequence_no, [sets] = @sets, [number] = @numb" +
                "er, [time_rest] = @time_rest, [duration] = @duration, [level] = @level, [cardio_" +
                "zone] = @cardio_zone, [weight] = @weight, [note] = @note, [sets_2] = @sets_2, [n" +
                "umber_2] = @number_2, [weight_2] = @weight_2, [sets_3] = @sets_3, [number_3] = @" +
                "number_3, [weight_3] = @weight_3, [sets_4] = @sets_4, [number_4] = @number_4, [w" +
                "eight_4] = @weight_4, [sets_5] = @sets_5, [number_5] = @number_5, [weight_5] = @" +
                "weight_5, [sets_6] = @sets_6, [number_6] = @number_6, [weight_6] = @weight_6, [s" +
                "ets_7] = @sets_7, [number_7] = @number_7, [weight_7] = @weight_7, [sets_8] = @se" +
                "ts_8, [number_8] = @number_8, [weight_8] = @weight_8, [superset] = @superset, [ty" +
                "pe] = @type, [type_2] = @type_2, [type_3] = @type_3, [type_4] = @type_4, [type_5" +
                "] = @type_5, [type_6] = @type_6, [type_7] = @type_7, [type_8] = @type_8, [time_r" +
                "est_2] = @time_rest_2, [time_rest_3] = @time_rest_3, [time_rest_4] = @time_rest_" +
                "4, [time_rest_5] = @time_rest_5, [time_rest_6] = @time_rest_6, [time_rest_7] = @t" +
                "ime_rest_7, [time_rest_8] = @time_rest_8, [superset_rounds] = @superset_rounds, " +
                "[superset_rest] = @superset_rest, [rep_unit] = @rep_unit, [weight_unit] = @weigh" +
                "t_unit WHERE (([memberscheme_id] = @Original_memberscheme_id) AND ([exercise_sequ" +
                "ence_no] = @Original_exercise_sequence_no) AND ([program_sequence_no] = @Origina" +
                "l_program_sequence_no));\r\nSELECT memberscheme_id, exercise_id, exercise_sequence" +
                "_no, program_sequence_no, sets, number, time_rest, duration, level, cardio_zone, " +
                "weight, note, sets_2, number_2, weight_2, sets_3, number_3, weight_3, sets_4, num" +
                "ber_4, weight_4, sets_5, number_5, weight_5, sets_6, number_6, weight_6, sets_7, " +
                "number_7, weight_7, sets_8, number_8, weight_8, superset, type, type_2, type_3, " +
                "type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4, ti" +
                "me_rest_5, time_rest_6, time_rest_7, time_rest_8, superset_rounds, superset_rest" +
                ", rep_unit, weight_unit FROM Fitness.STMEMBERSCHEMEEXERCISE WHERE (exercise_seque" +
                "nce_no = @exercise_sequence_no) AND (memberscheme_id = @memberscheme_id) AND (pr" +
                "ogram_sequence_no = @program_sequence_no)";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // Indices 0 to 52 repeat the insert layout exactly, which lets the value-based Update
            // method use the same index scheme as Insert. The three Original key parameters follow
            // at 53, 54 and 55.
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@memberscheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "memberscheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@duration", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "duration", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@level", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "level", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cardio_zone", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cardio_zone", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_2", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_2", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_2", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_3", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_3", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_4", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_4", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_4", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_5", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_5", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_5", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_6", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_6", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_6", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_7", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_7", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_7", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sets_8", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "sets_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@number_8", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "number_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_8", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 10, 2, "weight_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_2", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_3", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_4", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_5", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_6", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_7", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@type_8", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "type_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_2", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_3", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_4", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_5", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_6", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_7", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@time_rest_8", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "time_rest_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rounds", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rounds", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@superset_rest", global::System.Data.SqlDbType.Time, 0, global::System.Data.ParameterDirection.Input, 0, 0, "superset_rest", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@rep_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "rep_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight_unit", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "weight_unit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // These read DataRowVersion.Original, the value as loaded or as last accepted, which
            // is what lets the WHERE clause find the stored row after its keys were edited. Rows
            // that were added and never saved have no Original version, but the adapter sends
            // those through the insert command, not this one.
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_memberscheme_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "memberscheme_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_exercise_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_program_sequence_no", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
        
        /// <summary>
        /// Creates the shared connection from a connection string fixed in the code. It runs only
        /// when Connection is read before any connection was assigned: from the string constructor,
        /// whose string then replaces it at once, or on first use of an instance made with the
        /// parameterless constructor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection()
        {
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            this._connection.ConnectionString = "Data Source=sqlhost01.example\\;Initial Catalog=Demo;Persist Secu" +
                "rity Info=True;User ID=dbuser;Password=";
        }
        
        /// <summary>
        /// Builds the three select commands, all bound to the shared connection. They are kept and
        /// reused: each Fill or GetData call only sets parameter values and makes one of them the
        /// adapter's SelectCommand.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection()
        {
            // The array size of 3 must match the highest index the Fill and GetData methods use,
            // which is 2.
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[3];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            // Index 0 uses select *, so it returns whatever columns the table has at run time, in
            // table order. The mapping binds columns by name, so that order does not matter, but a
            // column added to the table later also arrives through this query.
            this._commandCollection[0].CommandText = "select  *  from fitness.stmemberschemeexercise";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Index 1 names the 53 columns explicitly and keeps only the rows of one member
            // scheme. For a scheme without rows the result is empty and Fill adds nothing.
            this._commandCollection[1].CommandText = @"SELECT cardio_zone, duration, exercise_id, exercise_sequence_no, level, memberscheme_id, note, number, number_2, number_3, number_4, number_5, number_6, number_7, number_8, program_sequence_no, sets, sets_2, sets_3, sets_4, sets_5, sets_6, sets_7, sets_8, superset, time_rest, weight, weight_2, weight_3, weight_4, weight_5, weight_6, weight_7, weight_8,
type, type_2, type_3, type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, time_rest_8,
superset_rounds, superset_rest, rep_unit, weight_unit
FROM            Fitness.STMEMBERSCHEMEEXERCISE
WHERE        (memberscheme_id = @memberscheme_id)";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // Int parameters are given size 4, the byte width of an int. The value is written just
            // before each use by FillByMemberSchemeId or GetDataByMemberSchemeId, as the command's
            // only parameter at index 0.
            this._commandCollection[1].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@memberscheme_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "memberscheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));            
            this._commandCollection[2] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Index 2 narrows the query to the rows matching all three values that the delete and
            // update commands also match on.
            this._commandCollection[2].CommandText = @"SELECT cardio_zone, duration, exercise_id, exercise_sequence_no, level, memberscheme_id, note, number, number_2, number_3, number_4, number_5, number_6, number_7, number_8, program_sequence_no, sets, sets_2, sets_3, sets_4, sets_5, sets_6, sets_7, sets_8, superset, time_rest, weight, weight_2, weight_3, weight_4, weight_5, weight_6, weight_7, weight_8,
type, type_2, type_3, type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, time_rest_8,
superset_rounds, superset_rest, rep_unit, weight_unit
FROM            Fitness.STMEMBERSCHEMEEXERCISE
WHERE        (memberscheme_id = @memberscheme_id) AND (exercise_sequence_no = @sequence_no) AND (program_sequence_no = @program_sequence_no)";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@memberscheme_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "memberscheme_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // In the SQL this parameter is named @sequence_no, although its source column is
            // exercise_sequence_no. The three parameters are filled by position 0, 1 and 2 in the
            // order memberscheme_id, sequence number, program sequence number, so this order must
            // stay in step with FillBySequenceNo and GetDataBySequenceNo.
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sequence_no", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "exercise_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@program_sequence_no", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "program_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        }
        
        /// <summary>
        /// Fetch all data from target table.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(DLFitness.STMEMBERSCHEMEEXERCISEDataTable dataTable)
        {
            // Makes the full-table query the adapter's select before loading. The adapter opens
            // the connection if it is closed and closes it again afterwards, so callers need not
            // open it, and a connection that was already open stays open. The return value counts
            // the rows added to or refreshed in the table.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // With the flag off, calling Fill twice on one table keeps the first load's rows, and
            // the second load merges in as described at ClearBeforeFill.
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            // The count comes straight from the adapter. An empty table in the database yields 0,
            // with no exception.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual DLFitness.STMEMBERSCHEMEEXERCISEDataTable GetData()
        {
            // Same query as Fill, but it always returns a new, separate table, so ClearBeforeFill
            // plays no part. The row count from Fill is dropped; callers read the table's
            // Rows.Count instead.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            DLFitness.STMEMBERSCHEMEEXERCISEDataTable dataTable = new DLFitness.STMEMBERSCHEMEEXERCISEDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillByMemberSchemeId(DLFitness.STMEMBERSCHEMEEXERCISEDataTable dataTable, int memberscheme_id)
        {
            // Switches the adapter to the member-scheme query and writes the id into parameter 0
            // before loading. Because the command is shared, the id stays on it until the next
            // call replaces it. The method returns how many rows were loaded, 0 for a scheme
            // without exercises.
            this.Adapter.SelectCommand = this.CommandCollection[1];
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((int)(memberscheme_id));
            // The table is cleared after the parameter is set but before the query runs, so if the
            // query throws, the passed table is already empty.
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLFitness.STMEMBERSCHEMEEXERCISEDataTable GetDataByMemberSchemeId(int memberscheme_id)
        {
            // Same query as FillByMemberSchemeId, loaded into a new table that it returns. An
            // unknown id gives an empty table, not null.
            this.Adapter.SelectCommand = this.CommandCollection[1];
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((int)(memberscheme_id));
            DLFitness.STMEMBERSCHEMEEXERCISEDataTable dataTable = new DLFitness.STMEMBERSCHEMEEXERCISEDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillBySequenceNo(DLFitness.STMEMBERSCHEMEEXERCISEDataTable dataTable, int memberscheme_id, int sequence_no, int program_sequence_no)
        {
            // Loads the rows matching a member scheme id, an exercise sequence number and a
            // program sequence number. Arguments (7, 2, 1) bind @memberscheme_id = 7, @sequence_no
            // = 2 and @program_sequence_no = 1. The return value is the number of rows loaded, 0
            // when nothing matches.
            this.Adapter.SelectCommand = this.CommandCollection[2];
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((int)(memberscheme_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[1])).Value = ((int)(sequence_no));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[2])).Value = ((int)(program_sequence_no));
            // With ClearBeforeFill left true, the table ends up holding only the rows just
            // matched. With it false, the match is merged into rows already present, for example
            // rows from an earlier FillByMemberSchemeId on the same table.
            if ((this.ClearBeforeFill == true))
            {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLFitness.STMEMBERSCHEMEEXERCISEDataTable GetDataBySequenceNo(int memberscheme_id, int sequence_no, int program_sequence_no)
        {
            // Runs the three-part lookup into a fresh table. An empty table, not null, signals
            // that no row has those three values.
            this.Adapter.SelectCommand = this.CommandCollection[2];
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((int)(memberscheme_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[1])).Value = ((int)(sequence_no));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[2])).Value = ((int)(program_sequence_no));
            DLFitness.STMEMBERSCHEMEEXERCISEDataTable dataTable = new DLFitness.STMEMBERSCHEMEEXERCISEDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        /// <summary>
        /// Sends every pending change in the table to the database: added rows through the insert
        /// command, modified rows through update and deleted rows through delete. Unchanged rows
        /// are skipped. Returns the number of rows saved; saved rows have their changes accepted,
        /// so a second call sends nothing for them. If an update or delete touches no row, because
        /// no stored row has the Original keys, the adapter throws DBConcurrencyException.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLFitness.STMEMBERSCHEMEEXERCISEDataTable dataTable)
        {
            return this.Adapter.Update(dataTable);
        }
        
        /// <summary>
        /// Saves changes only from the data set's table named STMEMBERSCHEMEEXERCISE. Other tables
        /// in the data set are left alone, so the order in which related tables are saved is up to
        /// the caller.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLFitness dataSet)
        {
            return this.Adapter.Update(dataSet, "STMEMBERSCHEMEEXERCISE");
        }
        
        /// <summary>
        /// Wraps the single row in a one-element array for the adapter, so only that row's pending
        /// change, if it has one, is saved. A row without changes returns 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow)
        {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        /// <summary>
        /// Saves only the given rows, which lets a caller push part of a table, for example deleted
        /// rows in one call and added rows in another. An empty array saves nothing and returns 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows)
        {
            return this.Adapter.Update(dataRows);
        }
        
        /// <summary>
        /// Deletes by the three key values directly, without a DataTable. The arguments go into
        /// parameters 0, 1 and 2 in declaration order. Returns the number of rows removed; 0 means
        /// no row matched, and this method does not treat that as an error.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_memberscheme_id, int Original_exercise_sequence_no, int Original_program_sequence_no)
        {
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((int)(Original_memberscheme_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.DeleteCommand.Parameters[1])).Value = ((int)(Original_exercise_sequence_no));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.DeleteCommand.Parameters[2])).Value = ((int)(Original_program_sequence_no));
            // The state is saved before opening so the finally block can restore it. A connection
            // this method opened is closed again, while one the caller already held open, for
            // example for a transaction set through Transaction, stays open.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags enum, so masking with Open asks whether the connection is
            // open at all, rather than whether its state equals Open exactly.
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open))
            {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try
            {
                // If the database raises a SqlException here, it still passes through the finally
                // block, so a connection opened by this method is closed before the exception
                // reaches the caller.
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally
            {
                // Only a connection that was Closed before the call is closed again. Any other
                // earlier state leaves the connection as it is.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Inserts one row from individual values instead of a DataRow. The four int arguments are
        /// required; every other argument may be null, and a null is sent as DBNull so the column
        /// stores SQL NULL. Each argument goes into the insert command's parameter at the fixed
        /// index set up in InitAdapter, then the command runs on the shared connection. Returns the
        /// rows affected by the INSERT, as the trailing SELECT's result is discarded.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(int memberscheme_id, int exercise_id, int exercise_sequence_no, int program_sequence_no, global::System.Nullable<int> sets, string number, global::System.Nullable<global::System.TimeSpan> time_rest, global::System.Nullable<global::System.TimeSpan> duration, global::System.Nullable<int> level, string cardio_zone, global::System.Nullable<decimal> weight, string note, global::System.Nullable<int> sets_2, string number_2, global::System.Nullable<decimal> weight_2, global::System.Nullable<int> sets_3, string number_3, global::System.Nullable<decimal> weight_3, global::System.Nullable<int> sets_4, string number_4, global::System.Nullable<decimal> weight_4, global::System.Nullable<int> sets_5, string number_5, global::System.Nullable<decimal> weight_5, global::System.Nullable<int> sets_6, string number_6, global::System.Nullable<decimal> weight_6, global::System.Nullable<int> sets_7, string number_7, global::System.Nullable<decimal> weight_7, global::System.Nullable<int> sets_8, string number_8, global::System.Nullable<decimal> weight_8, global::System.Nullable<int> superset, string type, string type_2, string type_3, string type_4, string type_5, string type_6, string type_7, string type_8, global::System.Nullable<global::System.TimeSpan> time_rest_2, global::System.Nullable<global::System.TimeSpan> time_rest_3, global::System.Nullable<global::System.TimeSpan> time_rest_4, global::System.Nullable<global::System.TimeSpan> time_rest_5, global::System.Nullable<global::System.TimeSpan> time_rest_6, global::System.Nullable<global::System.TimeSpan> time_rest_7, global::System.Nullable<global::System.TimeSpan> time_rest_8, global::System.Nullable<int> superset_rounds, global::System.Nullable<global::System.TimeSpan> superset_rest, string rep_unit, string weight_unit)
        {
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((int)(memberscheme_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((int)(exercise_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((int)(exercise_sequence_no));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((int)(program_sequence_no));
            // Nullable numbers are tested with HasValue: sets = 5 sends 5 to index 4, and sets =
            // null sends DBNull. Passing 0 is not the same as null; it stores 0.
            if ((sets.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((int)(sets.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // Strings are tested against null only. An empty string is sent as an empty string,
            // not as NULL.
            if ((number == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((string)(number));
            }
            // TimeSpan values go to the SQL time parameter at index 6. A 90-second rest is
            // TimeSpan.FromSeconds(90) and is stored as 00:01:30.
            if ((time_rest.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((global::System.TimeSpan)(time_rest.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            // duration follows the same rule at index 7; null leaves the column NULL.
            if ((duration.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = ((global::System.TimeSpan)(duration.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            // level is a nullable int at index 8, handled exactly like sets.
            if ((level.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = ((int)(level.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            // cardio_zone is the first free-length string, at index 9.
            if ((cardio_zone == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = ((string)(cardio_zone));
            }
            // weight at index 10 is sent as a decimal with scale 2, so 82.5 travels as 82.50.
            if ((weight.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = ((decimal)(weight.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // note at index 11 is the last single field before the repeated triples begin.
            if ((note == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = ((string)(note));
            }
            // From here the triples sets_k, number_k, weight_k fill indices 12 to 32, three for
            // each k. For k = 2 these are 12, 13 and 14.
            if ((sets_2.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = ((int)(sets_2.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            if ((number_2 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = ((string)(number_2));
            }
            if ((weight_2.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = ((decimal)(weight_2.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            // For k = 3 the triple starts at 12 + 3 × (3 − 2) = 15, so sets_3, number_3 and
            // weight_3 use 15, 16 and 17.
            if ((sets_3.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = ((int)(sets_3.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = global::System.DBNull.Value;
            }
            if ((number_3 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = ((string)(number_3));
            }
            if ((weight_3.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = ((decimal)(weight_3.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            // For k = 4 the start is 12 + 3 × 2 = 18, giving 18, 19 and 20.
            if ((sets_4.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = ((int)(sets_4.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            if ((number_4 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = ((string)(number_4));
            }
            if ((weight_4.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = ((decimal)(weight_4.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            // For k = 5 the start is 21, giving 21, 22 and 23.
            if ((sets_5.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = ((int)(sets_5.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            if ((number_5 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = ((string)(number_5));
            }
            if ((weight_5.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = ((decimal)(weight_5.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = global::System.DBNull.Value;
            }
            // For k = 6 the start is 24, giving 24, 25 and 26.
            if ((sets_6.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = ((int)(sets_6.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            if ((number_6 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = ((string)(number_6));
            }
            if ((weight_6.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = ((decimal)(weight_6.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            // For k = 7 the start is 27, giving 27, 28 and 29.
            if ((sets_7.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = ((int)(sets_7.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            if ((number_7 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = ((string)(number_7));
            }
            if ((weight_7.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = ((decimal)(weight_7.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            // For k = 8 the start is 30, so weight_8 ends the triples at 32.
            if ((sets_8.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = ((int)(sets_8.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            if ((number_8 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = ((string)(number_8));
            }
            if ((weight_8.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = ((decimal)(weight_8.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            // superset at index 33 closes the numeric block. It is nullable and stored as NULL
            // when no value is given.
            if ((superset.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = ((int)(superset.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            // The eight type strings fill indices 34 to 41: type at 34, then type_k at 33 + k, so
            // type_5 is 38.
            if ((type == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = ((string)(type));
            }
            if ((type_2 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = ((string)(type_2));
            }
            if ((type_3 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = ((string)(type_3));
            }
            if ((type_4 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = ((string)(type_4));
            }
            if ((type_5 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = ((string)(type_5));
            }
            if ((type_6 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = ((string)(type_6));
            }
            if ((type_7 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = ((string)(type_7));
            }
            // type_8 at 41 is the last string before the group of rest times.
            if ((type_8 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[41])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[41])).Value = ((string)(type_8));
            }
            // The seven extra rest times fill indices 42 to 48 at 40 + k, so time_rest_2 is 42.
            // Each TimeSpan must fall inside the SQL time range, below 24 hours.
            if ((time_rest_2.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[42])).Value = ((global::System.TimeSpan)(time_rest_2.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_3.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[43])).Value = ((global::System.TimeSpan)(time_rest_3.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[43])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_4.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[44])).Value = ((global::System.TimeSpan)(time_rest_4.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[44])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_5.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[45])).Value = ((global::System.TimeSpan)(time_rest_5.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[45])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_6.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[46])).Value = ((global::System.TimeSpan)(time_rest_6.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[46])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_7.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[47])).Value = ((global::System.TimeSpan)(time_rest_7.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[47])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_8.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[48])).Value = ((global::System.TimeSpan)(time_rest_8.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[48])).Value = global::System.DBNull.Value;
            }
            // superset_rounds at 49 is a nullable int. superset_rest at 50, just below, is another
            // TimeSpan sent as SQL time.
            if ((superset_rounds.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[49])).Value = ((int)(superset_rounds.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[49])).Value = global::System.DBNull.Value;
            }
            if ((superset_rest.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[50])).Value = ((global::System.TimeSpan)(superset_rest.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[50])).Value = global::System.DBNull.Value;
            }
            // rep_unit at 51 and weight_unit at 52 are the last values; their null handling
            // matches the other strings.
            if ((rep_unit == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[51])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[51])).Value = ((string)(rep_unit));
            }
            if ((weight_unit == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[52])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[52])).Value = ((string)(weight_unit));
            }
            // Same pattern as Delete: open the connection if needed, and close it in finally only
            // if this method opened it. The insert command's connection is the shared one.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open))
            {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try
            {
                // Any SqlException from the database passes out after the finally block has
                // restored the connection state. The parameter values stay on the command until
                // the next call overwrites them.
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Updates one stored row from individual values. The first 53 arguments are the new values
        /// of every column, keys included, written to indices 0 to 52 exactly as in Insert. The
        /// last three are the key values that locate the row. Returns the number of rows changed, 0
        /// when no row has the original keys, which this method does not report as an error.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(int memberscheme_id, int exercise_id, int exercise_sequence_no, int program_sequence_no, global::System.Nullable<int> sets, string number, global::System.Nullable<global::System.TimeSpan> time_rest, global::System.Nullable<global::System.TimeSpan> duration, global::System.Nullable<int> level, string cardio_zone, global::System.Nullable<decimal> weight, string note, global::System.Nullable<int> sets_2, string number_2, global::System.Nullable<decimal> weight_2, global::System.Nullable<int> sets_3, string number_3, global::System.Nullable<decimal> weight_3, global::System.Nullable<int> sets_4, string number_4, global::System.Nullable<decimal> weight_4, global::System.Nullable<int> sets_5, string number_5, global::System.Nullable<decimal> weight_5, global::System.Nullable<int> sets_6, string number_6, global::System.Nullable<decimal> weight_6, global::System.Nullable<int> sets_7, string number_7, global::System.Nullable<decimal> weight_7, global::System.Nullable<int> sets_8, string number_8, global::System.Nullable<decimal> weight_8, global::System.Nullable<int> superset, string type, string type_2, string type_3, string type_4, string type_5, string type_6, string type_7, string type_8, global::System.Nullable<global::System.TimeSpan> time_rest_2, global::System.Nullable<global::System.TimeSpan> time_rest_3, global::System.Nullable<global::System.TimeSpan> time_rest_4, global::System.Nullable<global::System.TimeSpan> time_rest_5, global::System.Nullable<global::System.TimeSpan> time_rest_6, global::System.Nullable<global::System.TimeSpan> time_rest_7, global::System.Nullable<global::System.TimeSpan> time_rest_8, global::System.Nullable<int> superset_rounds, global::System.Nullable<global::System.TimeSpan> superset_rest, string rep_unit, string weight_unit, int Original_memberscheme_id, int Original_exercise_sequence_no, int Original_program_sequence_no)
        {
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((int)(memberscheme_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((int)(exercise_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((int)(exercise_sequence_no));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((int)(program_sequence_no));
            // Nullable handling matches Insert: a value with HasValue goes in as given, while null
            // becomes DBNull and clears the column. Passing null for a field the caller meant to
            // keep therefore erases it.
            if ((sets.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((int)(sets.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // Every column is overwritten, so to change one field the caller must pass the current
            // values of all the others, for example read first with GetDataBySequenceNo.
            if ((number == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((string)(number));
            }
            if ((time_rest.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((global::System.TimeSpan)(time_rest.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = global::System.DBNull.Value;
            }
            if ((duration.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((global::System.TimeSpan)(duration.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = global::System.DBNull.Value;
            }
            if ((level.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((int)(level.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = global::System.DBNull.Value;
            }
            if ((cardio_zone == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((string)(cardio_zone));
            }
            // weight is sent with scale 2, as in Insert, so 100 travels as 100.00.
            if ((weight.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((decimal)(weight.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = global::System.DBNull.Value;
            }
            if ((note == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((string)(note));
            }
            // The triples use the same indices as Insert: for k = 6 the start is 12 + 3 × 4 = 24.
            if ((sets_2.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((int)(sets_2.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = global::System.DBNull.Value;
            }
            if ((number_2 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((string)(number_2));
            }
            if ((weight_2.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((decimal)(weight_2.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = global::System.DBNull.Value;
            }
            if ((sets_3.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((int)(sets_3.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = global::System.DBNull.Value;
            }
            if ((number_3 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((string)(number_3));
            }
            if ((weight_3.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((decimal)(weight_3.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = global::System.DBNull.Value;
            }
            if ((sets_4.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((int)(sets_4.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = global::System.DBNull.Value;
            }
            if ((number_4 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((string)(number_4));
            }
            if ((weight_4.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = ((decimal)(weight_4.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            if ((sets_5.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = ((int)(sets_5.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            if ((number_5 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = ((string)(number_5));
            }
            if ((weight_5.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = ((decimal)(weight_5.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = global::System.DBNull.Value;
            }
            if ((sets_6.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = ((int)(sets_6.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = global::System.DBNull.Value;
            }
            if ((number_6 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = ((string)(number_6));
            }
            if ((weight_6.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = ((decimal)(weight_6.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = global::System.DBNull.Value;
            }
            if ((sets_7.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = ((int)(sets_7.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            if ((number_7 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = ((string)(number_7));
            }
            if ((weight_7.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = ((decimal)(weight_7.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            if ((sets_8.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = ((int)(sets_8.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            if ((number_8 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = ((string)(number_8));
            }
            if ((weight_8.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = ((decimal)(weight_8.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            // superset again sits at 33, between weight_8 at 32 and type at 34.
            if ((superset.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = ((int)(superset.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            // The type strings fill indices 34 to 41, with type_k at 33 + k.
            if ((type == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = ((string)(type));
            }
            if ((type_2 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = ((string)(type_2));
            }
            if ((type_3 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = ((string)(type_3));
            }
            if ((type_4 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = ((string)(type_4));
            }
            if ((type_5 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = ((string)(type_5));
            }
            if ((type_6 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = ((string)(type_6));
            }
            if ((type_7 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = ((string)(type_7));
            }
            if ((type_8 == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = ((string)(type_8));
            }
            // The rest times fill indices 42 to 48 at 40 + k, with the same 24-hour limit as
            // Insert.
            if ((time_rest_2.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = ((global::System.TimeSpan)(time_rest_2.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_3.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = ((global::System.TimeSpan)(time_rest_3.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_4.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[44])).Value = ((global::System.TimeSpan)(time_rest_4.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[44])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_5.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[45])).Value = ((global::System.TimeSpan)(time_rest_5.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[45])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_6.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[46])).Value = ((global::System.TimeSpan)(time_rest_6.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[46])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_7.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[47])).Value = ((global::System.TimeSpan)(time_rest_7.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[47])).Value = global::System.DBNull.Value;
            }
            if ((time_rest_8.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[48])).Value = ((global::System.TimeSpan)(time_rest_8.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[48])).Value = global::System.DBNull.Value;
            }
            if ((superset_rounds.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[49])).Value = ((int)(superset_rounds.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[49])).Value = global::System.DBNull.Value;
            }
            if ((superset_rest.HasValue == true))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[50])).Value = ((global::System.TimeSpan)(superset_rest.Value));
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[50])).Value = global::System.DBNull.Value;
            }
            // rep_unit at 51 is the second-to-last data value.
            if ((rep_unit == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[51])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[51])).Value = ((string)(rep_unit));
            }
            // weight_unit at 52 ends the new values. The three Original keys then go to 53, 54 and
            // 55. If the new key values equal them, the row keeps its key; if they differ, the row
            // is moved to the new key.
            if ((weight_unit == null))
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[52])).Value = global::System.DBNull.Value;
            }
            else
            {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[52])).Value = ((string)(weight_unit));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[53])).Value = ((int)(Original_memberscheme_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[54])).Value = ((int)(Original_exercise_sequence_no));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[55])).Value = ((int)(Original_program_sequence_no));
            // Connection handling is the same as in Delete and Insert: opened only if needed, and
            // closed in finally only if it was closed on entry.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open))
            {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try
            {
                // The UPDATE's row count is the result; the SELECT that reads the row back adds
                // nothing to it.
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally
            {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed))
                {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Overload for changing a row's data without moving it. It takes no new key values and
        /// passes the three Original keys both as the new keys and as the locating keys. Example:
        /// Original (7, 2, 1) with new sets 4 rewrites the row (7, 2, 1) and leaves its keys at (7,
        /// 2, 1).
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(int exercise_id, global::System.Nullable<int> sets, string number, global::System.Nullable<global::System.TimeSpan> time_rest, global::System.Nullable<global::System.TimeSpan> duration, global::System.Nullable<int> level, string cardio_zone, global::System.Nullable<decimal> weight, string note, global::System.Nullable<int> sets_2, string number_2, global::System.Nullable<decimal> weight_2, global::System.Nullable<int> sets_3, string number_3, global::System.Nullable<decimal> weight_3, global::System.Nullable<int> sets_4, string number_4, global::System.Nullable<decimal> weight_4, global::System.Nullable<int> sets_5, string number_5, global::System.Nullable<decimal> weight_5, global::System.Nullable<int> sets_6, string number_6, global::System.Nullable<decimal> weight_6, global::System.Nullable<int> sets_7, string number_7, global::System.Nullable<decimal> weight_7, global::System.Nullable<int> sets_8, string number_8, global::System.Nullable<decimal> weight_8, global::System.Nullable<int> superset, string type, string type_2, string type_3, string type_4, string type_5, string type_6, string type_7, string type_8, global::System.Nullable<global::System.TimeSpan> time_rest_2, global::System.Nullable<global::System.TimeSpan> time_rest_3, global::System.Nullable<global::System.TimeSpan> time_rest_4, global::System.Nullable<global::System.TimeSpan> time_rest_5, global::System.Nullable<global::System.TimeSpan> time_rest_6, global::System.Nullable<global::System.TimeSpan> time_rest_7, global::System.Nullable<global::System.TimeSpan> time_rest_8, global::System.Nullable<int> superset_rounds, global::System.Nullable<global::System.TimeSpan> superset_rest, string rep_unit, string weight_unit, int Original_memberscheme_id, int Original_exercise_sequence_no, int Original_program_sequence_no)
        {
            // The argument order has to line up with the full Update signature.
            // Original_memberscheme_id fills memberscheme_id, exercise_id passes through, and the
            // two Original sequence numbers fill exercise_sequence_no and program_sequence_no.
            // Then follow the 49 data values and the three locating keys.
            return this.Update(Original_memberscheme_id, exercise_id, Original_exercise_sequence_no, Original_program_sequence_no, sets, number, time_rest, duration, level, cardio_zone, weight, note, sets_2, number_2, weight_2, sets_3, number_3, weight_3, sets_4, number_4, weight_4, sets_5, number_5, weight_5, sets_6, number_6, weight_6, sets_7, number_7, weight_7, sets_8, number_8, weight_8, superset, type, type_2, type_3, type_4, type_5, type_6, type_7, type_8, time_rest_2, time_rest_3, time_rest_4, time_rest_5, time_rest_6, time_rest_7, time_rest_8, superset_rounds, superset_rest, rep_unit, weight_unit, Original_memberscheme_id, Original_exercise_sequence_no, Original_program_sequence_no);
        }
    }
}

#pragma warning restore 1591
