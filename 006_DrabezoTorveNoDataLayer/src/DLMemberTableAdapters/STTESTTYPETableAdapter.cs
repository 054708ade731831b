/*
 * Reads and writes rows of the Member.STTESTTYPE table through one SqlDataAdapter. The adapter's
 * delete, insert and update commands and a stored select are built only when first used. All
 * commands share one SqlConnection, which is created on first access to Connection; assigning
 * Connection or Transaction later re-points every command that already exists. Callers either move
 * whole typed tables or row sets with Fill, GetData and the Update overloads, letting the adapter
 * choose a command per row state, or call Delete, Insert and the long Update directly. Those
 * direct methods fill command parameters by position and open the connection only for that one
 * call when it was closed.
 */
namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {
    /// <summary>
    /// Component that pairs the typed table DLMember.STTESTTYPEDataTable with SQL text for
    /// Member.STTESTTYPE. Its state is four fields filled on demand plus the ClearBeforeFill flag,
    /// and every public method goes through the shared adapter and connection. The DataObject
    /// attribute, together with the DataObjectMethod attributes on Fill, GetData, Delete, Insert
    /// and the long Update overloads, marks those methods as the default operations that
    /// data-source controls bind to.
    /// </summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class STTESTTYPETableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Created on the first read of Adapter by InitAdapter and not replaced by any code here
        /// afterwards. It carries the table mapping and the insert, update and delete commands. Its
        /// SelectCommand stays null until Fill or GetData installs the stored select, so reads
        /// through the adapter must go through one of those two methods.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;
        
        /// <summary>
        /// Shared by every command this class builds. It stays null until Connection is read, at
        /// which point InitConnection creates it. The Connection setter can swap it for another
        /// connection, and that connection is then pushed into the existing commands as well.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        
        /// <summary>
        /// Only stored and returned by the Transaction property; no method here reads it to run
        /// anything. Its effect comes from the setter copying it onto each command, so the field
        /// and the commands agree only while changes go through that setter.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;
        
        /// <summary>
        /// Holds the stored queries, here one entry at index 0 that Fill and GetData install as the
        /// adapter's SelectCommand. It is built on the first read of CommandCollection, so the
        /// Connection and Transaction setters force its creation when they walk it.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        
        /// <summary>
        /// Backing value for ClearBeforeFill. Both constructors set it to true, so by default Fill
        /// discards the rows already in the target table before it loads.
        /// </summary>
        private bool _clearBeforeFill;
        
        /// <summary>
        /// Lets callers supply the database target instead of the built-in default. Reading
        /// Connection here goes through the getter, not the setter: InitConnection first creates
        /// the connection with its built-in string, and this line then overwrites that string.
        /// Every command built later picks up this same SqlConnection object, so they all use the
        /// supplied string.
        /// </summary>
        public STTESTTYPETableAdapter(string aConnectionString) {
            this.ClearBeforeFill = true;
            ((global::System.Data.Common.DbConnection)(Connection)).ConnectionString = aConnectionString;
        }
        
        /// <summary>
        /// Without an argument, the connection keeps the string set in InitConnection unless a
        /// caller assigns Connection or edits its ConnectionString before first use. Nothing is
        /// created here beyond the flag, so the adapter, the connection and the commands all wait
        /// until a method needs them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public STTESTTYPETableAdapter() {
            this.ClearBeforeFill = true;
        }
        
        /// <summary>
        /// Adapter shared by every data-access method here. The first read runs InitAdapter, which
        /// itself reads Connection, so the first call to almost any public method may create both
        /// objects. The accessor is protected internal, so subclasses and code in the same assembly
        /// can reach and alter the commands that Delete, Insert and Update rely on by index.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter {
            get {
                // Only the first read pays for building the adapter with its 65 column mappings
                // and three commands; later reads return the stored instance.
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        /// <summary>
        /// Internal accessor for the shared SqlConnection. Reading it creates the connection on
        /// demand. Writing it replaces the connection and re-targets commands that already exist,
        /// so the order in which commands are built and the connection is set does not matter for
        /// them.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection {
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            // Assigning a connection does more than set the field. Reading Adapter and
            // CommandCollection below builds both if they do not exist yet. Those builders read
            // Connection, which by then returns the new value, so fresh commands are wired to it
            // from the start.
            set {
                // Stored first, so that any build set off by the reads below picks up this
                // connection instead of creating the default one. If value is null and the adapter
                // was not yet built, InitAdapter's read of Connection finds null and creates a
                // default connection, so the field ends up non-null while the write commands are
                // then set to null by the lines below.
                this._connection = value;
                // The three write commands are updated one by one. InitAdapter always creates all
                // three, so these null checks matter only for an adapter whose commands were
                // removed through the protected Adapter property.
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // The stored query is updated too. Fill and GetData hand CommandCollection[0] to
                // the adapter as its SelectCommand, so this loop keeps reads on the same
                // connection as writes.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        ((global::Microsoft.Data.SqlClient.SqlCommand)(this.CommandCollection[i])).Connection = value;
                    }
                }
            }
        }
        
        /// <summary>
        /// Internal hook for running this class's commands inside a caller's SqlTransaction.
        /// SqlClient requires a command's transaction to belong to the command's own connection, so
        /// Connection should be set to the transaction's connection before this property; otherwise
        /// running a command throws.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction {
            get {
                return this._transaction;
            }
            set {
                this._transaction = value;
                // Unlike the Connection setter, this loop has no null test per entry. It depends
                // on InitCommandCollection filling every slot of the array, which it does for its
                // single entry.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                // The Adapter getter builds the adapter on demand and so never returns null here;
                // these checks therefore guard only the individual commands. Assigning null to the
                // property clears the transaction from all commands in the same way.
                if (((this.Adapter != null) 
                            && (this.Adapter.DeleteCommand != null))) {
                    this.Adapter.DeleteCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.InsertCommand != null))) {
                    this.Adapter.InsertCommand.Transaction = this._transaction;
                }
                if (((this.Adapter != null) 
                            && (this.Adapter.UpdateCommand != null))) {
                    this.Adapter.UpdateCommand.Transaction = this._transaction;
                }
            }
        }
        
        /// <summary>
        /// Stored queries, picked by position: index 0 is the only entry and selects the whole
        /// table. The property is protected, so a subclass can read or adjust it. The first read
        /// runs InitCommandCollection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        /// <summary>
        /// Controls whether Fill empties the target table first. With true, filling a table that
        /// holds 5 rows from a database table holding 3 leaves 3 rows. With false, the loaded rows
        /// are added to the rows already present, and whether they replace matching rows or sit
        /// beside them depends on whether the typed table defines a primary key.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        /// <summary>
        /// Builds the adapter once. It first maps the result set's default source table name to the
        /// data-set table STTESTTYPE, then creates the delete, insert and update commands, with
        /// parameters bound to data-row columns. The order in which parameters are added here
        /// matters, because Delete, Insert and the long Update overload assign values by index, not
        /// by name.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            // A plain SqlDataAdapter: its SelectCommand starts null, and its MissingMappingAction
            // defaults to passthrough, so columns the mapping below does not list are still loaded
            // under their own names.
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            // One mapping object covers all 65 columns. Each source column maps to a data-table
            // column of the same name, so the mapping renames nothing; it only ties the result to
            // the typed table.
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // A SqlDataAdapter names the first result set of a fill Table by default, so this
            // source name is what lets the mapping apply when no other source table name is given.
            tableMapping.SourceTable = "Table";
            // Rows from the source land in the data-set table named STTESTTYPE, the same name that
            // the Update(DLMember) overload passes to pick its table.
            tableMapping.DataSetTable = "STTESTTYPE";
            // test_type_id is mapped first. The insert and update commands below never write this
            // column: the insert leaves it to the database, and the update uses it only to find
            // and re-read the row.
            tableMapping.ColumnMappings.Add("test_type_id", "test_type_id");
            tableMapping.ColumnMappings.Add("description", "description");
            tableMapping.ColumnMappings.Add("vo2max", "vo2max");
            tableMapping.ColumnMappings.Add("fat", "fat");
            tableMapping.ColumnMappings.Add("weight", "weight");
            tableMapping.ColumnMappings.Add("bmi", "bmi");
            tableMapping.ColumnMappings.Add("info_1", "info_1");
            tableMapping.ColumnMappings.Add("info_2", "info_2");
            tableMapping.ColumnMappings.Add("info_3", "info_3");
            tableMapping.ColumnMappings.Add("info_4", "info_4");
            tableMapping.ColumnMappings.Add("info_5", "info_5");
            tableMapping.ColumnMappings.Add("info_1_caption", "info_1_caption");
            tableMapping.ColumnMappings.Add("info_2_caption", "info_2_caption");
            tableMapping.ColumnMappings.Add("info_3_caption", "info_3_caption");
            tableMapping.ColumnMappings.Add("info_4_caption", "info_4_caption");
            tableMapping.ColumnMappings.Add("info_5_caption", "info_5_caption");
            tableMapping.ColumnMappings.Add("info_1_type", "info_1_type");
            tableMapping.ColumnMappings.Add("info_2_type", "info_2_type");
            tableMapping.ColumnMappings.Add("info_3_type", "info_3_type");
            tableMapping.ColumnMappings.Add("info_4_type", "info_4_type");
            tableMapping.ColumnMappings.Add("info_5_type", "info_5_type");
            tableMapping.ColumnMappings.Add("info_1_width", "info_1_width");
            tableMapping.ColumnMappings.Add("info_2_width", "info_2_width");
            tableMapping.ColumnMappings.Add("info_3_width", "info_3_width");
            tableMapping.ColumnMappings.Add("info_4_width", "info_4_width");
            tableMapping.ColumnMappings.Add("info_5_width", "info_5_width");
            // length is carried as a Bit parameter below and as a bool argument in Insert and
            // Update. It sits between the info and num groups, here and in the command text alike.
            tableMapping.ColumnMappings.Add("length", "length");
            tableMapping.ColumnMappings.Add("num_1_caption", "num_1_caption");
            tableMapping.ColumnMappings.Add("num_2_caption", "num_2_caption");
            tableMapping.ColumnMappings.Add("num_3_caption", "num_3_caption");
            tableMapping.ColumnMappings.Add("num_4_caption", "num_4_caption");
            tableMapping.ColumnMappings.Add("num_5_caption", "num_5_caption");
            tableMapping.ColumnMappings.Add("num_1_formula", "num_1_formula");
            tableMapping.ColumnMappings.Add("num_2_formula", "num_2_formula");
            tableMapping.ColumnMappings.Add("num_3_formula", "num_3_formula");
            tableMapping.ColumnMappings.Add("num_4_formula", "num_4_formula");
            tableMapping.ColumnMappings.Add("num_5_formula", "num_5_formula");
            tableMapping.ColumnMappings.Add("num_6_caption", "num_6_caption");
            tableMapping.ColumnMappings.Add("num_7_caption", "num_7_caption");
            tableMapping.ColumnMappings.Add("num_8_caption", "num_8_caption");
            tableMapping.ColumnMappings.Add("num_9_caption", "num_9_caption");
            tableMapping.ColumnMappings.Add("num_10_caption", "num_10_caption");
            tableMapping.ColumnMappings.Add("num_6_formula", "num_6_formula");
            tableMapping.ColumnMappings.Add("num_7_formula", "num_7_formula");
            tableMapping.ColumnMappings.Add("num_8_formula", "num_8_formula");
            tableMapping.ColumnMappings.Add("num_9_formula", "num_9_formula");
            tableMapping.ColumnMappings.Add("num_10_formula", "num_10_formula");
            // online_visible, note and online_edit appear here in a different order than in the
            // command text. Column mappings are matched by name, so their order in this list has
            // no effect.
            tableMapping.ColumnMappings.Add("online_visible", "online_visible");
            tableMapping.ColumnMappings.Add("note", "note");
            tableMapping.ColumnMappings.Add("online_edit", "online_edit");
            tableMapping.ColumnMappings.Add("exercise", "exercise");
            tableMapping.ColumnMappings.Add("num_11_caption", "num_11_caption");
            tableMapping.ColumnMappings.Add("num_12_caption", "num_12_caption");
            tableMapping.ColumnMappings.Add("num_13_caption", "num_13_caption");
            tableMapping.ColumnMappings.Add("num_14_caption", "num_14_caption");
            tableMapping.ColumnMappings.Add("num_15_caption", "num_15_caption");
            tableMapping.ColumnMappings.Add("num_16_caption", "num_16_caption");
            tableMapping.ColumnMappings.Add("num_17_caption", "num_17_caption");
            tableMapping.ColumnMappings.Add("num_18_caption", "num_18_caption");
            tableMapping.ColumnMappings.Add("num_19_caption", "num_19_caption");
            tableMapping.ColumnMappings.Add("num_20_caption", "num_20_caption");
            // The last four mapped columns are also written by both commands as Bit values, at
            // parameter indices 60 to 63.
            tableMapping.ColumnMappings.Add("visceral_fat", "visceral_fat");
            tableMapping.ColumnMappings.Add("fluid", "fluid");
            tableMapping.ColumnMappings.Add("muscle", "muscle");
            tableMapping.ColumnMappings.Add("metabolic_age", "metabolic_age");
            // Adding the mapping to the adapter's TableMappings is what makes Fill and Update use
            // it.
            this._adapter.TableMappings.Add(tableMapping);
            // The delete command removes rows whose test_type_id equals the original key, and no
            // other column takes part. A row that someone else has edited since it was loaded is
            // therefore still deleted.
            this._adapter.DeleteCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            // Reading Connection here creates the shared connection if it does not exist yet, so
            // no command built by this method is left without one.
            this._adapter.DeleteCommand.Connection = this.Connection;
            this._adapter.DeleteCommand.CommandText = @"DELETE FROM [Member].[STTESTTYPE] WHERE (([test_type_id] = @Original_test_type_id))";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // The parameter reads the Original version of test_type_id, so when the adapter
            // deletes a row it targets the key the row was loaded with. For a DataRow marked
            // Deleted, only the original version exists in any case.
            this._adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_test_type_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "test_type_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // The insert command writes every column except test_type_id, then selects the new row
            // back in the same batch.
            this._adapter.InsertCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            // SCOPE_IDENTITY() returns the identity value produced in this scope, so the trailing
            // SELECT re-reads exactly the inserted row. When the adapter runs this command for an
            // Added DataRow, the command's default UpdatedRowSource copies the returned values,
            // including the new test_type_id, into that DataRow.
            this._adapter.InsertCommand.CommandText = @"INSERT INTO [Member].[STTESTTYPE] ([description], [vo2max], [fat], [weight], [bmi], [info_1], [info_2], [info_3], [info_4], [info_5], [info_1_caption], [info_2_caption], [info_3_caption], [info_4_caption], [info_5_caption], [info_1_type], [info_2_type], [info_3_type], [info_4_type], [info_5_type], [info_1_width], [info_2_width], [info_3_width], [info_4_width], [info_5_width], [num_6_caption], [num_7_caption], [num_8_caption], [num_9_caption], [num_10_caption], [num_6_formula], [num_7_formula], [num_8_formula], [num_9_formula], [num_10_formula], [num_1_formula], [num_2_formula], [num_3_formula], [num_4_formula], [num_5_formula], [length], [num_1_caption], [num_2_caption], [num_3_caption], [num_4_caption], [num_5_caption], [exercise], [online_edit], [online_visible], [note], [num_11_caption], [num_12_caption], [num_13_caption], [num_14_caption], [num_15_caption], [num_16_caption], [num_17_caption], [num_18_caption], [num_19_caption], [num_20_caption], [visceral_fat], [fluid], [muscle], [metabolic_age]) VALUES (@description, @vo2max, @fat, @weight, @bmi, @info_1, @info_2, @info_3, @info_4, @info_5, @info_1_caption, @info_2_caption, @info_3_caption, @info_4_caption, @info_5_caption, @info_1_type, @info_2_type, @info_3_type, @info_4_type, @info_5_type, @info_1_width, @info_2_width, @info_3_width, @info_4_width, @info_5_width, @num_6_caption, @num_7_caption, @num_8_caption, @num_9_caption, @num_10_caption, @num_6_formula, @num_7_formula, @num_8_formula, @num_9_formula, @num_10_formula, @num_1_formula, @num_2_formula, @num_3_formula, @num_4_formula, @num_5_formula, @length, @num_1_caption, @num_2_caption, @num_3_caption, @num_4_caption, @num_5_caption, @exercise, @online_edit, @online_visible, @note, @num_11_caption, @num_12_caption, @num_13_caption, @num_14_caption, @num_15_caption, @num_16_caption, @num_17_caption, @num_18_caption, @num_19_caption, @num_20_caption, @visceral_fat, @fluid, @muscle, @metabolic_age);
SELECT test_type_id, description, vo2max, fat, weight, bmi, info_1, info_2, info_3, info_4, info_5, info_1_caption, info_2_caption, info_3_caption, info_4_caption, info_5_caption, info_1_type, info_2_type, info_3_type, info_4_type, info_5_type, info_1_width, info_2_width, info_3_width, info_4_width, info_5_width, num_6_caption, num_7_caption, num_8_caption, num_9_caption, num_10_caption, num_6_formula, num_7_formula, num_8_formula, num_9_formula, num_10_formula, num_1_formula, num_2_formula, num_3_formula, num_4_formula, num_5_formula, length, num_1_caption, num_2_caption, num_3_caption, num_4_caption, num_5_caption, exercise, online_edit, online_visible, note, num_11_caption, num_12_caption, num_13_caption, num_14_caption, num_15_caption, num_16_caption, num_17_caption, num_18_caption, num_19_caption, num_20_caption, visceral_fat, fluid, muscle, metabolic_age FROM Member.STTESTTYPE WHERE (test_type_id = SCOPE_IDENTITY())";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // Index 0. Each insert parameter reads the Current row version and names its source
            // column, so the adapter fills it from the DataRow on its own, while the direct Insert
            // method overwrites Value at the same index. The order must therefore match Insert's
            // assignments: for example note is the 50th parameter added, which is index 49 there.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@description", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vo2max", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vo2max", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fat", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "weight", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bmi", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "bmi", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_6_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_6_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_7_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_7_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_8_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_8_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_9_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_9_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_10_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_10_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_6_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_6_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_7_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_7_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_8_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_8_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_9_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_9_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_10_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_10_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_1_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_1_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_2_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_2_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_3_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_3_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_4_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_4_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_5_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_5_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Index 40: length, typed Bit. It is placed between the formula and caption groups,
            // exactly as in the column list of the INSERT text, since the order of adds is what
            // fixes each index.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@length", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "length", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_1_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_1_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_2_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_2_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_3_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_3_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_4_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_4_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_5_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_5_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@online_edit", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "online_edit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@online_visible", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "online_visible", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Index 49: note. It is the one string whose Insert and Update arguments accept null,
            // which they send as DBNull instead of throwing.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_11_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_11_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_12_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_12_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_13_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_13_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_14_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_14_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_15_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_15_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_16_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_16_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_17_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_17_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_18_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_18_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_19_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_19_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_20_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_20_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@visceral_fat", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "visceral_fat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fluid", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fluid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@muscle", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "muscle", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Index 63, the last insert parameter, which makes 64 in total; Insert assigns
            // Parameters[63] from metabolic_age.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@metabolic_age", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "metabolic_age", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The update command overwrites every non-key column of the row matched by the
            // original key, then re-selects that row in the same batch.
            this._adapter.UpdateCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            // The SET list leaves out test_type_id, so an update never changes the key.
            // @test_type_id appears only in the trailing SELECT, which fetches the row so the
            // adapter can refresh the DataRow. Only @Original_test_type_id is compared, not the
            // other original values, so an update overwrites whatever another session wrote since
            // the row was loaded.
            this._adapter.UpdateCommand.CommandText = @"UPDATE [Member].[STTESTTYPE] SET [description] = @description, [vo2max] = @vo2max, [fat] = @fat, [weight] = @weight, [bmi] = @bmi, [info_1] = @info_1, [info_2] = @info_2, [info_3] = @info_3, [info_4] = @info_4, [info_5] = @info_5, [info_1_caption] = @info_1_caption, [info_2_caption] = @info_2_caption, [info_3_caption] = @info_3_caption, [info_4_caption] = @info_4_caption, [info_5_caption] = @info_5_caption, [info_1_type] = @info_1_type, [info_2_type] = @info_2_type, [info_3_type] = @info_3_type, [info_4_type] = @info_4_type, [info_5_type] = @info_5_type, [info_1_width] = @info_1_width, [info_2_width] = @info_2_width, [info_3_width] = @info_3_width, [info_4_width] = @info_4_width, [info_5_width] = @info_5_width, [num_6_caption] = @num_6_caption, [num_7_caption] = @num_7_caption, [num_8_caption] = @num_8_caption, [num_9_caption] = @num_9_caption, [num_10_caption] = @num_10_caption, [num_6_formula] = @num_6_formula, [num_7_formula] = @num_7_formula, [num_8_formula] = @num_8_formula, [num_9_formula] = @num_9_formula, [num_10_formula] = @num_10_formula, [num_1_formula] = @num_1_formula, [num_2_formula] = @num_2_formula, [num_3_formula] = @num_3_formula, [num_4_formula] = @num_4_formula, [num_5_formula] = @num_5_formula, [length] = @length, [num_1_caption] = @num_1_caption, [num_2_caption] = @num_2_caption, [num_3_caption] = @num_3_caption, [num_4_caption] = @num_4_caption, [num_5_caption] = @num_5_caption, [exercise] = @exercise, [online_edit] = @online_edit, [online_visible] = @online_visible, [note] = @note, [num_11_caption] = @num_11_caption, [num_12_caption] = @num_12_caption, [num_13_caption] = @num_13_caption, [num_14_caption] = @num_14_caption, [num_15_caption] = @num_15_caption, [num_16_caption] = @num_16_caption, [num_17_caption] = @num_17_caption, [num_18_caption] = @num_18_caption, [num_19_caption] = @num_19_caption, [num_20_caption] = @num_20_caption, [visceral_fat] = @visceral_fat, [fluid] = @fluid, [muscle] = @muscle, [metabolic_age] = @metabolic_age WHERE (([test_type_id] = @Original_test_type_id));
SELECT test_type_id, description, vo2max, fat, weight, bmi, info_1, info_2, info_3, info_4, info_5, info_1_caption, info_2_caption, info_3_caption, info_4_caption, info_5_caption, info_1_type, info_2_type, info_3_type, info_4_type, info_5_type, info_1_width, info_2_width, info_3_width, info_4_width, info_5_width, num_6_caption, num_7_caption, num_8_caption, num_9_caption, num_10_caption, num_6_formula, num_7_formula, num_8_formula, num_9_formula, num_10_formula, num_1_formula, num_2_formula, num_3_formula, num_4_formula, num_5_formula, length, num_1_caption, num_2_caption, num_3_caption, num_4_caption, num_5_caption, exercise, online_edit, online_visible, note, num_11_caption, num_12_caption, num_13_caption, num_14_caption, num_15_caption, num_16_caption, num_17_caption, num_18_caption, num_19_caption, num_20_caption, visceral_fat, fluid, muscle, metabolic_age FROM Member.STTESTTYPE WHERE (test_type_id = @test_type_id)";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // The same 64 value parameters, in the same order as the insert command, take indices
            // 0 to 63, so the long Update overload can mirror Insert's index assignments. The two
            // key parameters follow.
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@description", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "description", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vo2max", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "vo2max", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fat", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@weight", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "weight", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bmi", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "bmi", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_1_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_2_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_3_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_4_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5_width", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "info_5_width", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_6_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_6_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_7_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_7_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_8_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_8_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_9_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_9_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_10_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_10_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_6_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_6_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_7_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_7_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_8_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_8_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_9_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_9_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_10_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_10_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_1_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_1_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_2_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_2_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_3_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_3_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_4_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_4_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_5_formula", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_5_formula", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@length", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "length", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_1_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_1_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_2_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_2_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_3_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_3_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_4_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_4_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_5_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_5_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@exercise", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "exercise", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@online_edit", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "online_edit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@online_visible", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "online_visible", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_11_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_11_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_12_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_12_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_13_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_13_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_14_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_14_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_15_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_15_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_16_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_16_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_17_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_17_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_18_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_18_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_19_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_19_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@num_20_caption", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "num_20_caption", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@visceral_fat", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "visceral_fat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fluid", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fluid", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@muscle", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "muscle", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@metabolic_age", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "metabolic_age", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Index 64 binds the Original version of test_type_id, the key used in the WHERE
            // clause. If the key of a Modified DataRow was edited in memory, the old key still
            // finds the database row.
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_test_type_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "test_type_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Index 65 binds the Current version and feeds only the refresh SELECT. Example: a row
            // loaded with id 7 and edited to id 9 in memory updates database row 7, but the
            // re-select then looks for row 9.
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@test_type_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "test_type_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        }
        
        /// <summary>
        /// Creates the shared connection with a fixed built-in connection string. It does not open
        /// it: Delete, Insert and the long Update open it only for the length of one call, and the
        /// adapter does the same during Fill and Update.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // Only the object is created here. The string assigned next is the default target, and
            // the constructor that takes a connection string overwrites it right after this runs.
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            ((global::System.Data.Common.DbConnection)(this._connection)).ConnectionString = @"Data Source=sqlserver.example\;Initial Catalog=Demo;Persist Security Info=True;User ID=dbuser;Password=<password>";
        }
        
        /// <summary>
        /// Built independently of InitAdapter, so reading CommandCollection creates only this array
        /// and its command, not the adapter. It still reads Connection, which may create the shared
        /// connection.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array size of 1 matches the single query. Adding a query means enlarging this
            // array and assigning the new slot, because the Transaction setter walks every slot
            // without a null check.
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[1];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            // Selects every column with *, so the result carries whatever columns the table has
            // when the query runs, and the table mapping then places them by name. The CR LF
            // inside the string is only whitespace in the SQL.
            this._commandCollection[0].CommandText = "SELECT   *\r\nFROM            Member.STTESTTYPE";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
        }
        
        /// <summary>
        /// Loads all table rows into a typed table owned by the caller and returns the number of
        /// rows the adapter added or refreshed. The SelectCommand is assigned on every call because
        /// InitAdapter never sets one, and without it the adapter cannot fill.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(DLMember.STTESTTYPEDataTable dataTable) {
            // Index 0 is the query over the whole table. The assignment stays on the adapter, so
            // later Fill or GetData calls on this instance find it already in place.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            // Clearing first makes the result mirror the database. Clear removes rows without
            // marking them Deleted, so a later Update sends no deletes for them. If dataTable is
            // null, this call fails before any query runs.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // An empty database table yields 0 and, with ClearBeforeFill true, an empty data
            // table.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        /// <summary>
        /// Returns a new typed table holding all rows. Because the table is new, ClearBeforeFill
        /// has no effect here and nothing is merged with earlier data.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual DLMember.STTESTTYPEDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            DLMember.STTESTTYPEDataTable dataTable = new DLMember.STTESTTYPEDataTable();
            // The count returned by Fill is dropped; callers read Rows.Count instead, for example
            // 0 for an empty database table.
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        /// <summary>
        /// Sends every pending change in the table to the database, picking the insert, update or
        /// delete command from each row's RowState; Unchanged rows send nothing. It returns the
        /// number of rows written. If an update or delete for a row affects 0 rows, for example
        /// because another session already deleted id 7, the adapter raises DBConcurrencyException.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLMember.STTESTTYPEDataTable dataTable) {
            // The adapter opens the shared connection for the call if it is closed and closes it
            // again afterwards. Rows it writes successfully have their changes accepted, so
            // running Update twice in a row sends nothing the second time.
            return this.Adapter.Update(dataTable);
        }
        
        /// <summary>
        /// Works like the table overload, but takes the whole DLMember data set and writes only its
        /// STTESTTYPE table; other tables in the set are left untouched.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLMember dataSet) {
            // The string names the table to write. It matches the DataSetTable name given in the
            // mapping that InitAdapter builds.
            return this.Adapter.Update(dataSet, "STTESTTYPE");
        }
        
        /// <summary>
        /// Sends a single row's change. Wrapping the row in a one-element array reuses the
        /// adapter's array form, so the row's RowState still decides which command runs.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            // An empty array sends nothing and returns 0; otherwise each row is handled by the
            // command that matches its RowState.
            return this.Adapter.Update(dataRows);
        }
        
        /// <summary>
        /// Deletes by key without needing a DataRow. It sets the one parameter, runs the delete
        /// command directly and returns the number of rows removed, which is 0 when no row has that
        /// id. Unlike Update with a deleted row, a result of 0 raises nothing here.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(int Original_test_type_id) {
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((int)(Original_test_type_id));
            // The state is captured before opening so the finally block can restore it: a
            // connection the caller opened stays open, and one that was closed is closed again.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags value, so masking with Open tests the Open bit alone; a
            // connection that is open while executing or fetching still counts as open and is not
            // reopened.
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // Opening can throw, for example when the server cannot be reached. That happens
                // before the try block, so no close is attempted.
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            // The try/finally closes the connection even when the server rejects the statement.
            try {
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // Any prior state other than Closed leaves the connection as it was found, for the
                // caller who opened it.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        /// <summary>
        /// Inserts one row from 64 explicit values, bypassing any DataTable. It assigns parameters
        /// by index in the order set up in InitAdapter, checks strings for null as it goes, opens
        /// the connection if needed and returns the rows affected by the INSERT, normally 1. The
        /// new test_type_id is selected by the batch, but ExecuteNonQuery discards result sets, so
        /// this method does not return it.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string description, bool vo2max, bool fat, bool weight, bool bmi, bool info_1, bool info_2, bool info_3, bool info_4, bool info_5, string info_1_caption, string info_2_caption, string info_3_caption, string info_4_caption, string info_5_caption, int info_1_type, int info_2_type, int info_3_type, int info_4_type, int info_5_type, int info_1_width, int info_2_width, int info_3_width, int info_4_width, int info_5_width, string num_6_caption, string num_7_caption, string num_8_caption, string num_9_caption, string num_10_caption, string num_6_formula, string num_7_formula, string num_8_formula, string num_9_formula, string num_10_formula, string num_1_formula, string num_2_formula, string num_3_formula, string num_4_formula, string num_5_formula, bool length, string num_1_caption, string num_2_caption, string num_3_caption, string num_4_caption, string num_5_caption, bool exercise, bool online_edit, bool online_visible, string note, string num_11_caption, string num_12_caption, string num_13_caption, string num_14_caption, string num_15_caption, string num_16_caption, string num_17_caption, string num_18_caption, string num_19_caption, string num_20_caption, bool visceral_fat, bool fluid, bool muscle, bool metabolic_age) {
            // Every string argument except note is required: null throws ArgumentNullException
            // naming that argument. The checks run in parameter order, so if num_6_caption is
            // null, parameters 0 to 24 have already received this call's values and keep them on
            // the shared command until they are next assigned. Nothing is sent to the database in
            // that case.
            if ((description == null)) {
                throw new global::System.ArgumentNullException("description");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((string)(description));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((bool)(vo2max));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((bool)(fat));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((bool)(weight));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((bool)(bmi));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((bool)(info_1));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((bool)(info_2));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = ((bool)(info_3));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = ((bool)(info_4));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = ((bool)(info_5));
            // info_1_caption to info_5_caption fill indices 10 to 14. An empty string is accepted
            // and stored as empty text; only null is rejected.
            if ((info_1_caption == null)) {
                throw new global::System.ArgumentNullException("info_1_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = ((string)(info_1_caption));
            }
            if ((info_2_caption == null)) {
                throw new global::System.ArgumentNullException("info_2_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = ((string)(info_2_caption));
            }
            if ((info_3_caption == null)) {
                throw new global::System.ArgumentNullException("info_3_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = ((string)(info_3_caption));
            }
            if ((info_4_caption == null)) {
                throw new global::System.ArgumentNullException("info_4_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = ((string)(info_4_caption));
            }
            if ((info_5_caption == null)) {
                throw new global::System.ArgumentNullException("info_5_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = ((string)(info_5_caption));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = ((int)(info_1_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = ((int)(info_2_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = ((int)(info_3_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = ((int)(info_4_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = ((int)(info_5_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = ((int)(info_1_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = ((int)(info_2_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = ((int)(info_3_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = ((int)(info_4_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = ((int)(info_5_width));
            // Indices 25 to 34 take the num_6 to num_10 captions, then the matching formulas, in
            // the same order as the INSERT column list. Keeping each index in line with
            // InitAdapter is what puts each value in its column.
            if ((num_6_caption == null)) {
                throw new global::System.ArgumentNullException("num_6_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = ((string)(num_6_caption));
            }
            if ((num_7_caption == null)) {
                throw new global::System.ArgumentNullException("num_7_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = ((string)(num_7_caption));
            }
            if ((num_8_caption == null)) {
                throw new global::System.ArgumentNullException("num_8_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = ((string)(num_8_caption));
            }
            if ((num_9_caption == null)) {
                throw new global::System.ArgumentNullException("num_9_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = ((string)(num_9_caption));
            }
            if ((num_10_caption == null)) {
                throw new global::System.ArgumentNullException("num_10_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = ((string)(num_10_caption));
            }
            if ((num_6_formula == null)) {
                throw new global::System.ArgumentNullException("num_6_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = ((string)(num_6_formula));
            }
            if ((num_7_formula == null)) {
                throw new global::System.ArgumentNullException("num_7_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = ((string)(num_7_formula));
            }
            if ((num_8_formula == null)) {
                throw new global::System.ArgumentNullException("num_8_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = ((string)(num_8_formula));
            }
            if ((num_9_formula == null)) {
                throw new global::System.ArgumentNullException("num_9_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = ((string)(num_9_formula));
            }
            if ((num_10_formula == null)) {
                throw new global::System.ArgumentNullException("num_10_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = ((string)(num_10_formula));
            }
            // The num_1 to num_5 formulas take indices 35 to 39, after the higher-numbered group,
            // again following the column order of the command rather than numeric order.
            if ((num_1_formula == null)) {
                throw new global::System.ArgumentNullException("num_1_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = ((string)(num_1_formula));
            }
            if ((num_2_formula == null)) {
                throw new global::System.ArgumentNullException("num_2_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = ((string)(num_2_formula));
            }
            if ((num_3_formula == null)) {
                throw new global::System.ArgumentNullException("num_3_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = ((string)(num_3_formula));
            }
            if ((num_4_formula == null)) {
                throw new global::System.ArgumentNullException("num_4_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = ((string)(num_4_formula));
            }
            if ((num_5_formula == null)) {
                throw new global::System.ArgumentNullException("num_5_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = ((string)(num_5_formula));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = ((bool)(length));
            // The num_1 to num_5 captions come after length, at indices 41 to 45.
            if ((num_1_caption == null)) {
                throw new global::System.ArgumentNullException("num_1_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[41])).Value = ((string)(num_1_caption));
            }
            if ((num_2_caption == null)) {
                throw new global::System.ArgumentNullException("num_2_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[42])).Value = ((string)(num_2_caption));
            }
            if ((num_3_caption == null)) {
                throw new global::System.ArgumentNullException("num_3_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[43])).Value = ((string)(num_3_caption));
            }
            if ((num_4_caption == null)) {
                throw new global::System.ArgumentNullException("num_4_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[44])).Value = ((string)(num_4_caption));
            }
            if ((num_5_caption == null)) {
                throw new global::System.ArgumentNullException("num_5_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[45])).Value = ((string)(num_5_caption));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[46])).Value = ((bool)(exercise));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[47])).Value = ((bool)(online_edit));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[48])).Value = ((bool)(online_visible));
            // note is the one optional string: null becomes DBNull, so the column is written as
            // SQL NULL and no exception is thrown.
            if ((note == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[49])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[49])).Value = ((string)(note));
            }
            // The num_11 to num_20 captions take indices 50 to 59; the four bool flags after them
            // end at index 63.
            if ((num_11_caption == null)) {
                throw new global::System.ArgumentNullException("num_11_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[50])).Value = ((string)(num_11_caption));
            }
            if ((num_12_caption == null)) {
                throw new global::System.ArgumentNullException("num_12_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[51])).Value = ((string)(num_12_caption));
            }
            if ((num_13_caption == null)) {
                throw new global::System.ArgumentNullException("num_13_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[52])).Value = ((string)(num_13_caption));
            }
            if ((num_14_caption == null)) {
                throw new global::System.ArgumentNullException("num_14_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[53])).Value = ((string)(num_14_caption));
            }
            if ((num_15_caption == null)) {
                throw new global::System.ArgumentNullException("num_15_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[54])).Value = ((string)(num_15_caption));
            }
            if ((num_16_caption == null)) {
                throw new global::System.ArgumentNullException("num_16_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[55])).Value = ((string)(num_16_caption));
            }
            if ((num_17_caption == null)) {
                throw new global::System.ArgumentNullException("num_17_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[56])).Value = ((string)(num_17_caption));
            }
            if ((num_18_caption == null)) {
                throw new global::System.ArgumentNullException("num_18_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[57])).Value = ((string)(num_18_caption));
            }
            if ((num_19_caption == null)) {
                throw new global::System.ArgumentNullException("num_19_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[58])).Value = ((string)(num_19_caption));
            }
            if ((num_20_caption == null)) {
                throw new global::System.ArgumentNullException("num_20_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[59])).Value = ((string)(num_20_caption));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[60])).Value = ((bool)(visceral_fat));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[61])).Value = ((bool)(fluid));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[62])).Value = ((bool)(muscle));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[63])).Value = ((bool)(metabolic_age));
            // Same open-if-needed pattern as Delete: a caller who opened Connection, for instance
            // to run several calls on one open connection or inside a transaction, finds it still
            // open afterwards.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                // Runs the INSERT and its trailing SELECT as one batch. The selected row is read
                // and thrown away, and the count returned is the INSERT's, normally 1.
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
        /// Updates one row from explicit values. Arguments 0 to 63 mirror Insert exactly, with the
        /// same null rules. The last two supply the key: Original_test_type_id picks the row in the
        /// WHERE clause, and test_type_id only steers the refresh SELECT, whose result
        /// ExecuteNonQuery discards. It returns the rows affected, 0 when no row has the original
        /// id, and nothing else signals that case.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string description, bool vo2max, bool fat, bool weight, bool bmi, bool info_1, bool info_2, bool info_3, bool info_4, bool info_5, string info_1_caption, string info_2_caption, string info_3_caption, string info_4_caption, string info_5_caption, int info_1_type, int info_2_type, int info_3_type, int info_4_type, int info_5_type, int info_1_width, int info_2_width, int info_3_width, int info_4_width, int info_5_width, string num_6_caption, string num_7_caption, string num_8_caption, string num_9_caption, string num_10_caption, string num_6_formula, string num_7_formula, string num_8_formula, string num_9_formula, string num_10_formula, string num_1_formula, string num_2_formula, string num_3_formula, string num_4_formula, string num_5_formula, bool length, string num_1_caption, string num_2_caption, string num_3_caption, string num_4_caption, string num_5_caption, bool exercise, bool online_edit, bool online_visible, string note, string num_11_caption, string num_12_caption, string num_13_caption, string num_14_caption, string num_15_caption, string num_16_caption, string num_17_caption, string num_18_caption, string num_19_caption, string num_20_caption, bool visceral_fat, bool fluid, bool muscle, bool metabolic_age, int Original_test_type_id, int test_type_id) {
            // Same validation as Insert, applied to UpdateCommand's parameters, whose first 64
            // indices line up with InsertCommand's. A null required string throws before the
            // statement runs, after the earlier indices have already been assigned.
            if ((description == null)) {
                throw new global::System.ArgumentNullException("description");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((string)(description));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((bool)(vo2max));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((bool)(fat));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((bool)(weight));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((bool)(bmi));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((bool)(info_1));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((bool)(info_2));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((bool)(info_3));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((bool)(info_4));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((bool)(info_5));
            if ((info_1_caption == null)) {
                throw new global::System.ArgumentNullException("info_1_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((string)(info_1_caption));
            }
            if ((info_2_caption == null)) {
                throw new global::System.ArgumentNullException("info_2_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((string)(info_2_caption));
            }
            if ((info_3_caption == null)) {
                throw new global::System.ArgumentNullException("info_3_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((string)(info_3_caption));
            }
            if ((info_4_caption == null)) {
                throw new global::System.ArgumentNullException("info_4_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((string)(info_4_caption));
            }
            if ((info_5_caption == null)) {
                throw new global::System.ArgumentNullException("info_5_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((string)(info_5_caption));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((int)(info_1_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((int)(info_2_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((int)(info_3_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((int)(info_4_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((int)(info_5_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = ((int)(info_1_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = ((int)(info_2_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = ((int)(info_3_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = ((int)(info_4_width));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = ((int)(info_5_width));
            if ((num_6_caption == null)) {
                throw new global::System.ArgumentNullException("num_6_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = ((string)(num_6_caption));
            }
            if ((num_7_caption == null)) {
                throw new global::System.ArgumentNullException("num_7_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = ((string)(num_7_caption));
            }
            if ((num_8_caption == null)) {
                throw new global::System.ArgumentNullException("num_8_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = ((string)(num_8_caption));
            }
            if ((num_9_caption == null)) {
                throw new global::System.ArgumentNullException("num_9_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = ((string)(num_9_caption));
            }
            if ((num_10_caption == null)) {
                throw new global::System.ArgumentNullException("num_10_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = ((string)(num_10_caption));
            }
            if ((num_6_formula == null)) {
                throw new global::System.ArgumentNullException("num_6_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = ((string)(num_6_formula));
            }
            if ((num_7_formula == null)) {
                throw new global::System.ArgumentNullException("num_7_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = ((string)(num_7_formula));
            }
            if ((num_8_formula == null)) {
                throw new global::System.ArgumentNullException("num_8_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = ((string)(num_8_formula));
            }
            if ((num_9_formula == null)) {
                throw new global::System.ArgumentNullException("num_9_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = ((string)(num_9_formula));
            }
            if ((num_10_formula == null)) {
                throw new global::System.ArgumentNullException("num_10_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = ((string)(num_10_formula));
            }
            if ((num_1_formula == null)) {
                throw new global::System.ArgumentNullException("num_1_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = ((string)(num_1_formula));
            }
            if ((num_2_formula == null)) {
                throw new global::System.ArgumentNullException("num_2_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = ((string)(num_2_formula));
            }
            if ((num_3_formula == null)) {
                throw new global::System.ArgumentNullException("num_3_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = ((string)(num_3_formula));
            }
            if ((num_4_formula == null)) {
                throw new global::System.ArgumentNullException("num_4_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = ((string)(num_4_formula));
            }
            if ((num_5_formula == null)) {
                throw new global::System.ArgumentNullException("num_5_formula");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = ((string)(num_5_formula));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = ((bool)(length));
            if ((num_1_caption == null)) {
                throw new global::System.ArgumentNullException("num_1_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = ((string)(num_1_caption));
            }
            if ((num_2_caption == null)) {
                throw new global::System.ArgumentNullException("num_2_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = ((string)(num_2_caption));
            }
            if ((num_3_caption == null)) {
                throw new global::System.ArgumentNullException("num_3_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = ((string)(num_3_caption));
            }
            if ((num_4_caption == null)) {
                throw new global::System.ArgumentNullException("num_4_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[44])).Value = ((string)(num_4_caption));
            }
            if ((num_5_caption == null)) {
                throw new global::System.ArgumentNullException("num_5_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[45])).Value = ((string)(num_5_caption));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[46])).Value = ((bool)(exercise));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[47])).Value = ((bool)(online_edit));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[48])).Value = ((bool)(online_visible));
            // As in Insert, a null note sets the column to SQL NULL, so passing null here erases
            // an existing note instead of leaving it unchanged.
            if ((note == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[49])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[49])).Value = ((string)(note));
            }
            if ((num_11_caption == null)) {
                throw new global::System.ArgumentNullException("num_11_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[50])).Value = ((string)(num_11_caption));
            }
            if ((num_12_caption == null)) {
                throw new global::System.ArgumentNullException("num_12_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[51])).Value = ((string)(num_12_caption));
            }
            if ((num_13_caption == null)) {
                throw new global::System.ArgumentNullException("num_13_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[52])).Value = ((string)(num_13_caption));
            }
            if ((num_14_caption == null)) {
                throw new global::System.ArgumentNullException("num_14_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[53])).Value = ((string)(num_14_caption));
            }
            if ((num_15_caption == null)) {
                throw new global::System.ArgumentNullException("num_15_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[54])).Value = ((string)(num_15_caption));
            }
            if ((num_16_caption == null)) {
                throw new global::System.ArgumentNullException("num_16_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[55])).Value = ((string)(num_16_caption));
            }
            if ((num_17_caption == null)) {
                throw new global::System.ArgumentNullException("num_17_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[56])).Value = ((string)(num_17_caption));
            }
            if ((num_18_caption == null)) {
                throw new global::System.ArgumentNullException("num_18_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[57])).Value = ((string)(num_18_caption));
            }
            if ((num_19_caption == null)) {
                throw new global::System.ArgumentNullException("num_19_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[58])).Value = ((string)(num_19_caption));
            }
            if ((num_20_caption == null)) {
                throw new global::System.ArgumentNullException("num_20_caption");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[59])).Value = ((string)(num_20_caption));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[60])).Value = ((bool)(visceral_fat));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[61])).Value = ((bool)(fluid));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[62])).Value = ((bool)(muscle));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[63])).Value = ((bool)(metabolic_age));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[64])).Value = ((int)(Original_test_type_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[65])).Value = ((int)(test_type_id));
            // Both key parameters, at indices 64 and 65, are set just above this line. With
            // Original_test_type_id 7 and test_type_id 7, the statement updates row 7 and re-reads
            // it.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                // The UPDATE and the refresh SELECT run as one batch. The count returned comes
                // from the UPDATE, so 1 means a row with the original id existed and was
                // overwritten.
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
        /// Shorter overload for the case where the key does not change. It takes one id and
        /// forwards it as both Original_test_type_id and test_type_id, so the refresh SELECT reads
        /// the same row the UPDATE wrote. It carries the same default Update marker as the longer
        /// overload.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string description, bool vo2max, bool fat, bool weight, bool bmi, bool info_1, bool info_2, bool info_3, bool info_4, bool info_5, string info_1_caption, string info_2_caption, string info_3_caption, string info_4_caption, string info_5_caption, int info_1_type, int info_2_type, int info_3_type, int info_4_type, int info_5_type, int info_1_width, int info_2_width, int info_3_width, int info_4_width, int info_5_width, string num_6_caption, string num_7_caption, string num_8_caption, string num_9_caption, string num_10_caption, string num_6_formula, string num_7_formula, string num_8_formula, string num_9_formula, string num_10_formula, string num_1_formula, string num_2_formula, string num_3_formula, string num_4_formula, string num_5_formula, bool length, string num_1_caption, string num_2_caption, string num_3_caption, string num_4_caption, string num_5_caption, bool exercise, bool online_edit, bool online_visible, string note, string num_11_caption, string num_12_caption, string num_13_caption, string num_14_caption, string num_15_caption, string num_16_caption, string num_17_caption, string num_18_caption, string num_19_caption, string num_20_caption, bool visceral_fat, bool fluid, bool muscle, bool metabolic_age, int Original_test_type_id) {
            // Example: calling this with id 12 runs the full overload with 12 in both key slots,
            // so row 12 is updated. The return value, 1 or 0, passes through unchanged, and any
            // ArgumentNullException from a missing string surfaces from the inner call.
            return this.Update(description, vo2max, fat, weight, bmi, info_1, info_2, info_3, info_4, info_5, info_1_caption, info_2_caption, info_3_caption, info_4_caption, info_5_caption, info_1_type, info_2_type, info_3_type, info_4_type, info_5_type, info_1_width, info_2_width, info_3_width, info_4_width, info_5_width, num_6_caption, num_7_caption, num_8_caption, num_9_caption, num_10_caption, num_6_formula, num_7_formula, num_8_formula, num_9_formula, num_10_formula, num_1_formula, num_2_formula, num_3_formula, num_4_formula, num_5_formula, length, num_1_caption, num_2_caption, num_3_caption, num_4_caption, num_5_caption, exercise, online_edit, online_visible, note, num_11_caption, num_12_caption, num_13_caption, num_14_caption, num_15_caption, num_16_caption, num_17_caption, num_18_caption, num_19_caption, num_20_caption, visceral_fat, fluid, muscle, metabolic_age, Original_test_type_id, Original_test_type_id);
        }
    }
}
