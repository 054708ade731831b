/*
 * Reads and writes rows of the Planner.STSET table on SQL Server and moves them between the
 * database and the typed STSETDataTable of the DLPlanner data set. One lazily built SqlDataAdapter
 * holds the INSERT, UPDATE and DELETE commands, and a lazily built array holds three SELECT
 * commands that the Fill and GetData methods swap into the adapter before each read. Every command
 * is given the one shared SqlConnection, so a connection string or transaction set on this
 * component reaches all of them. Writes go either through the adapter, which picks a command per
 * changed row, or through the Insert, Update and Delete methods, which fill parameters by position
 * and execute one statement.
 */
namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public class STSETTableAdapter : global::System.ComponentModel.Component {
        
        /// <summary>
        /// Created on first use by InitAdapter. It owns the insert, update and delete commands,
        /// while its SelectCommand is reassigned by every Fill or GetData call. A single instance
        /// is therefore not meant to run two reads at once: the second call would replace the first
        /// one's query and parameter values.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlDataAdapter _adapter;
        /// <summary>
        /// The one connection object that all six commands hold. It is created on first read of
        /// Connection, so every command built afterwards takes this same instance, and changing its
        /// ConnectionString changes where every command runs.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlConnection _connection;
        /// <summary>
        /// The transaction last given to the Transaction setter. It is kept only so the getter can
        /// return it; the setter also copies it onto each command.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlTransaction _transaction;
        /// <summary>
        /// Holds exactly three SELECT commands after InitCommandCollection runs. Index 0 reads
        /// every row, index 1 filters by program_id and index 2 filters by set_id, and the read
        /// methods address them by these fixed positions.
        /// </summary>
        private global::Microsoft.Data.SqlClient.SqlCommand[] _commandCollection;
        /// <summary>
        /// Decides whether Fill, FillById and FillBySetId empty the target table before loading.
        /// Both constructors set it to true; the GetData methods never look at it because they
        /// always fill a new, empty table.
        /// </summary>
        private bool _clearBeforeFill;

        /// <summary>
        ///Constructor that sets the connection string of the data access layer
        ///</summary>
        public STSETTableAdapter(string aConnectionString) {
            // Clears by default so that a repeated Fill replaces the table's contents instead of
            // adding the same rows again.
            this.ClearBeforeFill = true;
            // Reading Connection here runs InitConnection, which creates the connection with its
            // default string, and this line then overwrites that string. Because the adapter and
            // query commands are created later and take the same connection object, every command
            // ends up using the string passed in. The connection is new and closed at this point,
            // so setting the string cannot fail for being open.
            this.Connection.ConnectionString = aConnectionString;
        }


        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public STSETTableAdapter() {
            // Keeps the default connection string from InitConnection; callers can still change it
            // later through Connection.
            this.ClearBeforeFill = true;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected internal global::Microsoft.Data.SqlClient.SqlDataAdapter Adapter {
            // Builds the adapter and its three write commands on first access, so merely creating
            // this component opens nothing and prepares no SQL.
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlConnection Connection {
            // Creates the default connection on first access; every command built by InitAdapter
            // and InitCommandCollection reads this getter and so shares the result.
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                // The field is stored before the commands are touched, because reading Adapter or
                // CommandCollection below may build them for the first time, and those builders
                // read Connection; storing first makes freshly built commands pick up the new
                // connection too.
                this._connection = value;
                // Each command keeps its own Connection reference, so replacing the field alone
                // would leave the existing commands on the old connection. The three write
                // commands are updated here and the query commands in the loop below.
                if ((this.Adapter.InsertCommand != null)) {
                    this.Adapter.InsertCommand.Connection = value;
                }
                if ((this.Adapter.DeleteCommand != null)) {
                    this.Adapter.DeleteCommand.Connection = value;
                }
                if ((this.Adapter.UpdateCommand != null)) {
                    this.Adapter.UpdateCommand.Connection = value;
                }
                // Walks all three query commands and points each one at the new connection,
                // skipping any slot that is null.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    if ((this.CommandCollection[i] != null)) {
                        this.CommandCollection[i].Connection = value;
                    }
                }
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        internal global::Microsoft.Data.SqlClient.SqlTransaction Transaction {
            get {
                return this._transaction;
            }
            set {
                // Each command keeps its own Transaction, and SqlClient refuses to run a command
                // on a connection that has a pending local transaction unless the command carries
                // that transaction. Setting this property once therefore enlists all six commands,
                // and setting it to null releases them.
                this._transaction = value;
                // Reading CommandCollection builds the three query commands if they do not exist
                // yet, so after this loop each of them carries the transaction.
                for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
                    this.CommandCollection[i].Transaction = this._transaction;
                }
                // The Adapter getter never returns null because it builds the adapter on demand,
                // so each of these checks comes down to whether that particular write command
                // exists.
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
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        protected global::Microsoft.Data.SqlClient.SqlCommand[] CommandCollection {
            // Builds the three SELECT commands the first time any read method or the Connection or
            // Transaction setter needs them.
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        public bool ClearBeforeFill {
            get {
                // Read by the three Fill methods just before they load; changing it affects only
                // fills made after the change.
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitAdapter() {
            // Sets up the adapter's table mapping and its DELETE, INSERT and UPDATE statements.
            // Each parameter names a source column and a row version, which lets the adapter pull
            // values straight from a DataRow when Update is given tables or rows. The Insert and
            // Update methods further down instead set these same parameters by index, so the order
            // in which they are added here is part of the contract with those methods.
            this._adapter = new global::Microsoft.Data.SqlClient.SqlDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            // The adapter names the first result set of a query "Table"; this mapping routes that
            // result into the STSET table of the typed data set.
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "STSET";
            // Each database column maps to a data set column of the same name. The list has 45
            // entries and includes program_id, which the SELECT statements read.
            tableMapping.ColumnMappings.Add("set_id", "set_id");
            tableMapping.ColumnMappings.Add("min_items", "min_items");
            tableMapping.ColumnMappings.Add("check_min_items", "check_min_items");
            tableMapping.ColumnMappings.Add("reminder_hours", "reminder_hours");
            tableMapping.ColumnMappings.Add("lookup_date", "lookup_date");
            tableMapping.ColumnMappings.Add("duration_minutes", "duration_minutes");
            tableMapping.ColumnMappings.Add("max_available", "max_available");
            tableMapping.ColumnMappings.Add("vat", "vat");
            tableMapping.ColumnMappings.Add("deduct_credit", "deduct_credit");
            tableMapping.ColumnMappings.Add("cancel_until", "cancel_until");
            tableMapping.ColumnMappings.Add("contact_nbr", "contact_nbr");
            tableMapping.ColumnMappings.Add("contact_minutes", "contact_minutes");
            tableMapping.ColumnMappings.Add("color", "color");
            tableMapping.ColumnMappings.Add("revenue_id", "revenue_id");
            tableMapping.ColumnMappings.Add("item_type", "item_type");
            tableMapping.ColumnMappings.Add("cost_1", "cost_1");
            tableMapping.ColumnMappings.Add("cost_2", "cost_2");
            tableMapping.ColumnMappings.Add("cost_3", "cost_3");
            tableMapping.ColumnMappings.Add("mandatory_2nd_member", "mandatory_2nd_member");
            tableMapping.ColumnMappings.Add("group_id", "group_id");
            tableMapping.ColumnMappings.Add("visits_used", "visits_used");
            tableMapping.ColumnMappings.Add("fixed_start_hour", "fixed_start_hour");
            tableMapping.ColumnMappings.Add("fixed_start_min", "fixed_start_min");
            tableMapping.ColumnMappings.Add("owner_id", "owner_id");
            tableMapping.ColumnMappings.Add("active", "active");
            tableMapping.ColumnMappings.Add("picture_hash", "picture_hash");
            tableMapping.ColumnMappings.Add("web_visible", "web_visible");
            tableMapping.ColumnMappings.Add("web_title", "web_title");
            tableMapping.ColumnMappings.Add("web_note", "web_note");
            tableMapping.ColumnMappings.Add("program_id", "program_id");
            tableMapping.ColumnMappings.Add("auto_cancel_minutes", "auto_cancel_minutes");
            tableMapping.ColumnMappings.Add("popup_type", "popup_type");
            tableMapping.ColumnMappings.Add("popup_question", "popup_question");
            tableMapping.ColumnMappings.Add("popup_values", "popup_values");
            tableMapping.ColumnMappings.Add("cost_type", "cost_type");
            tableMapping.ColumnMappings.Add("pay_per_use", "pay_per_use");
            tableMapping.ColumnMappings.Add("use_subscription", "use_subscription");
            tableMapping.ColumnMappings.Add("emp_mail_id", "emp_mail_id");
            tableMapping.ColumnMappings.Add("private_item", "private_item");
            tableMapping.ColumnMappings.Add("rating_days", "rating_days");
            tableMapping.ColumnMappings.Add("min_age", "min_age");
            tableMapping.ColumnMappings.Add("max_age", "max_age");
            tableMapping.ColumnMappings.Add("allow_leads", "allow_leads");
            tableMapping.ColumnMappings.Add("reservation_mail_id", "reservation_mail_id");
            tableMapping.ColumnMappings.Add("cancel_mail_id", "cancel_mail_id");
            this._adapter.TableMappings.Add(tableMapping);
            // Used both by Update for rows whose RowState is Deleted and directly by the Delete
            // method.
            this._adapter.DeleteCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.DeleteCommand.Connection = this.Connection;
            // The row is located only by its key, with no check of the other columns, so a delete
            // removes the row whatever its other values are now.
            this._adapter.DeleteCommand.CommandText = @"DELETE FROM [Planner].[STSET] WHERE (([set_id] = @Original_set_id))";
            this._adapter.DeleteCommand.CommandType = global::System.Data.CommandType.Text;
            // DataRowVersion.Original makes the adapter take set_id as it was when the row was
            // loaded, so a deleted row whose key was edited beforehand still deletes the stored
            // key. A size of 0 leaves the length to be taken from the value.
            this._adapter.DeleteCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_set_id", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Used by Update for rows whose RowState is Added and directly by the Insert method.
            this._adapter.InsertCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.InsertCommand.Connection = this.Connection;
            // Lists 44 columns; program_id is not among them, so neither Insert nor an adapter
            // insert writes that column.
            this._adapter.InsertCommand.CommandText = @"INSERT INTO [Planner].[STSET] ([set_id], [min_items], [check_min_items], [reminder_hours], [lookup_date], [duration_minutes], [max_available], [vat], [deduct_credit], [cancel_until], [contact_nbr], [contact_minutes], [color], [revenue_id], [item_type], [cost_1], [cost_2], [cost_3], [mandatory_2nd_member], [group_id], [visits_used], [fixed_start_hour], [fixed_start_min], [owner_id], [active], [picture_hash], [web_visible], [web_title], [web_note], [auto_cancel_minutes], [popup_type], [popup_question], [popup_values], [cost_type], [pay_per_use], [use_subscription], [private_item], [emp_mail_id], [rating_days], [min_age], [max_age], [allow_leads], [reservation_mail_id], [cancel_mail_id]) VALUES (@set_id, @min_items, @check_min_items, @reminder_hours, @lookup_date, @duration_minutes, @max_available, @vat, @deduct_credit, @cancel_until, @contact_nbr, @contact_minutes, @color, @revenue_id, @item_type, @cost_1, @cost_2, @cost_3, @mandatory_2nd_member, @group_id, @visits_used, @fixed_start_hour, @fixed_start_min, @owner_id, @active, @picture_hash, @web_visible, @web_title, @web_note, @auto_cancel_minutes, @popup_type, @popup_question, @popup_values, @cost_type, @pay_per_use, @use_subscription, @private_item, @emp_mail_id, @rating_days, @min_age, @max_age, @allow_leads, @reservation_mail_id, @cancel_mail_id)";
            this._adapter.InsertCommand.CommandType = global::System.Data.CommandType.Text;
            // The 44 insert parameters are added in the same order as the column list, and Insert
            // sets them as Parameters[0] to Parameters[43]; inserting or moving one here shifts
            // every index the Insert method relies on. DataRowVersion.Current makes the adapter
            // send each row's present values.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_id", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@min_items", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "min_items", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@check_min_items", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "check_min_items", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@reminder_hours", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "reminder_hours", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@lookup_date", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "lookup_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@duration_minutes", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "duration_minutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@max_available", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "max_available", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Decimal with precision 4 and scale 2 holds at most four digits, two of them after
            // the point, so a value such as 21.00 fits while 100.00 does not.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 4, 2, "vat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@deduct_credit", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "deduct_credit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cancel_until", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cancel_until", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@contact_nbr", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "contact_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@contact_minutes", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "contact_minutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@color", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "color", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "item_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The three cost columns go as SQL Server money, which stores four decimal places.
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_1", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_2", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_3", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@mandatory_2nd_member", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "mandatory_2nd_member", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@group_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "group_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@visits_used", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "visits_used", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fixed_start_hour", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fixed_start_hour", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fixed_start_min", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fixed_start_min", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@active", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "active", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@picture_hash", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "picture_hash", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_visible", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_visible", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_title", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_title", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@auto_cancel_minutes", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "auto_cancel_minutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@popup_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "popup_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@popup_question", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "popup_question", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@popup_values", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "popup_values", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_per_use", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pay_per_use", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@use_subscription", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "use_subscription", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@private_item", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "private_item", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@emp_mail_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "emp_mail_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@rating_days", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "rating_days", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@min_age", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "min_age", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@max_age", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "max_age", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@allow_leads", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "allow_leads", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@reservation_mail_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "reservation_mail_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.InsertCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cancel_mail_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cancel_mail_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Used by Update for rows whose RowState is Modified and directly by the two Update
            // overloads with many parameters.
            this._adapter.UpdateCommand = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._adapter.UpdateCommand.Connection = this.Connection;
            // The SET list writes set_id as well, while the WHERE clause finds the row by its
            // original key; a row loaded with set_id A and edited to B therefore becomes UPDATE
            // ... SET set_id = B ... WHERE set_id = A. As in the insert, program_id is not
            // written.
            this._adapter.UpdateCommand.CommandText = @"UPDATE [Planner].[STSET] SET [set_id] = @set_id, [min_items] = @min_items, [check_min_items] = @check_min_items, [reminder_hours] = @reminder_hours, [lookup_date] = @lookup_date, [duration_minutes] = @duration_minutes, [max_available] = @max_available, [vat] = @vat, [deduct_credit] = @deduct_credit, [cancel_until] = @cancel_until, [contact_nbr] = @contact_nbr, [contact_minutes] = @contact_minutes, [color] = @color, [revenue_id] = @revenue_id, [item_type] = @item_type, [cost_1] = @cost_1, [cost_2] = @cost_2, [cost_3] = @cost_3, [mandatory_2nd_member] = @mandatory_2nd_member, [group_id] = @group_id, [visits_used] = @visits_used, [fixed_start_hour] = @fixed_start_hour, [fixed_start_min] = @fixed_start_min, [owner_id] = @owner_id, [active] = @active, [picture_hash] = @picture_hash, [web_visible] = @web_visible, [web_title] = @web_title, [web_note] = @web_note, [auto_cancel_minutes] = @auto_cancel_minutes, [popup_type] = @popup_type, [popup_question] = @popup_question, [popup_values] = @popup_values, [cost_type] = @cost_type, [pay_per_use] = @pay_per_use, [use_subscription] = @use_subscription, [private_item] = @private_item, [emp_mail_id] = @emp_mail_id, [rating_days] = @rating_days, [min_age] = @min_age, [max_age] = @max_age, [allow_leads] = @allow_leads, [reservation_mail_id] = @reservation_mail_id, [cancel_mail_id] = @cancel_mail_id WHERE (([set_id] = @Original_set_id))";
            this._adapter.UpdateCommand.CommandType = global::System.Data.CommandType.Text;
            // Parameters 0 to 43 follow the same order as the insert parameters and take Current
            // row values; the Update method with 45 parameters sets them by these indices.
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_id", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@min_items", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "min_items", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@check_min_items", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "check_min_items", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@reminder_hours", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "reminder_hours", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@lookup_date", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "lookup_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@duration_minutes", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "duration_minutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@max_available", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "max_available", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 4, 2, "vat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@deduct_credit", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "deduct_credit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cancel_until", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cancel_until", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@contact_nbr", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "contact_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@contact_minutes", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "contact_minutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@color", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "color", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "item_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_1", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_2", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_3", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@mandatory_2nd_member", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "mandatory_2nd_member", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@group_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "group_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@visits_used", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "visits_used", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fixed_start_hour", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fixed_start_hour", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fixed_start_min", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "fixed_start_min", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@active", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "active", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@picture_hash", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "picture_hash", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_visible", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_visible", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_title", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_title", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_note", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "web_note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@auto_cancel_minutes", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "auto_cancel_minutes", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@popup_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "popup_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@popup_question", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "popup_question", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@popup_values", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "popup_values", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cost_type", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cost_type", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_per_use", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pay_per_use", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@use_subscription", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "use_subscription", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@private_item", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "private_item", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@emp_mail_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "emp_mail_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@rating_days", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "rating_days", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@min_age", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "min_age", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@max_age", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "max_age", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@allow_leads", global::System.Data.SqlDbType.Bit, 0, global::System.Data.ParameterDirection.Input, 0, 0, "allow_leads", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@reservation_mail_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "reservation_mail_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cancel_mail_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "cancel_mail_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The 45th parameter, at index 44, carries the key as loaded (DataRowVersion.Original)
            // and feeds only the WHERE clause, so it must stay last for the Update method's
            // Parameters[44] assignment.
            this._adapter.UpdateCommand.Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_set_id", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitConnection() {
            // Runs once, the first time Connection is read, when no connection has been set from
            // outside.
            this._connection = new global::Microsoft.Data.SqlClient.SqlConnection();
            // A fixed default string; the constructor that takes a connection string replaces it
            // immediately after this runs.
            this._connection.ConnectionString = @"Data Source=planner-db.example\;Initial Catalog=Demo;Persist Security Info=True;User ID=db_user;Password=";
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The three slots match the read methods by position: Fill and GetData use 0, FillById
            // and GetDataById use 1, FillBySetId and GetDataBySetId use 2. Reordering them would
            // make those methods run the wrong query.
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[3];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[0].Connection = this.Connection;
            // Returns every row of the table sorted by set_id, with no filter.
            this._commandCollection[0].CommandText = @"SELECT        set_id, min_items, check_min_items, reminder_hours, lookup_date, duration_minutes, max_available, vat, deduct_credit, cancel_until, contact_nbr, contact_minutes, color, revenue_id, item_type, cost_1, cost_2, cost_3,
                         mandatory_2nd_member, group_id, visits_used, fixed_start_hour, fixed_start_min, owner_id, active, picture_hash, web_visible, web_title, web_note, program_id, auto_cancel_minutes, popup_type, popup_question,
                         popup_values, cost_type, pay_per_use, use_subscription, private_item, emp_mail_id, rating_days, min_age, max_age, allow_leads, reservation_mail_id, cancel_mail_id
FROM            Planner.STSET
ORDER BY set_id";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Returns the same columns as index 0 in a different order, restricted to one
            // program_id and with no ORDER BY, so the row order is left to the server.
            this._commandCollection[1].CommandText = "SELECT active, auto_cancel_minutes, cancel_until, check_min_items, color, contact" +
                "_minutes, contact_nbr, cost_1, cost_2, cost_3, cost_type, deduct_credit, duratio" +
                "n_minutes, emp_mail_id, fixed_start_hour, fixed_start_min, group_id, item_type," +
                " lookup_date, mandatory_2nd_member, max_age, max_available, min_age, min_items," +
                " owner_id, pay_per_use, picture_hash, popup_question, popup_type, popup_values," +
                " private_item, program_id, rating_days, reminder_hours, revenue_id, set_id, use" +
                "_subscription, vat, visits_used, web_note, web_title, web_visible, allow_leads, " +
                "reservation_mail_id, cancel_mail_id FROM Planner.STSET WHERE (program_id = @id)" +
                "";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // The single parameter is set by position (Parameters[0]) in FillById and GetDataById.
            // An int with size 4 matches the four bytes of a SQL int.
            this._commandCollection[1].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "program_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Same column list as index 1, restricted to one set_id and again without ORDER BY.
            this._commandCollection[2].CommandText = "SELECT active, auto_cancel_minutes, cancel_until, check_min_items, color, contact" +
                "_minutes, contact_nbr, cost_1, cost_2, cost_3, cost_type, deduct_credit, duratio" +
                "n_minutes, emp_mail_id, fixed_start_hour, fixed_start_min, group_id, item_type," +
                " lookup_date, mandatory_2nd_member, max_age, max_available, min_age, min_items," +
                " owner_id, pay_per_use, picture_hash, popup_question, popup_type, popup_values," +
                " private_item, program_id, rating_days, reminder_hours, revenue_id, set_id, use" +
                "_subscription, vat, visits_used, web_note, web_title, web_visible, allow_leads, " +
                "reservation_mail_id, cancel_mail_id FROM Planner.STSET WHERE (set_id = @set_id)" +
                "";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // Unlike the write commands, this key parameter has a fixed size of 50 characters.
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_id", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(DLPlanner.STSETDataTable dataTable) {
            // Installs the unfiltered query; the adapter keeps it as its SelectCommand until
            // another read method replaces it.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true)) {
                // Without this clear, loading into a table that already holds rows adds the
                // fetched rows to them instead of replacing them.
                dataTable.Clear();
            }
            // SqlDataAdapter.Fill opens the connection if it is closed and closes it again
            // afterwards, and returns the number of rows it added or refreshed, so an empty table
            // in the database yields 0.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual DLPlanner.STSETDataTable GetData() {
            // Always loads into a brand new table, so ClearBeforeFill plays no part here and the
            // caller owns the returned table.
            this.Adapter.SelectCommand = this.CommandCollection[0];
            DLPlanner.STSETDataTable dataTable = new DLPlanner.STSETDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillById(DLPlanner.STSETDataTable dataTable, int id) {
            // Installs the program_id query; the next statement puts id into its only parameter
            // before the fill.
            this.Adapter.SelectCommand = this.CommandCollection[1];
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((int)(id));
            // Clears only after the parameter is set; the clear happens before any database call,
            // so a failing query leaves the table empty rather than holding its old rows.
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // Returns how many rows were loaded for that program_id; 0 means none matched.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLPlanner.STSETDataTable GetDataById(int id) {
            // Same query and parameter as FillById, but loaded into a new table that is returned.
            this.Adapter.SelectCommand = this.CommandCollection[1];
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((int)(id));
            DLPlanner.STSETDataTable dataTable = new DLPlanner.STSETDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, false)]
        public virtual int FillBySetId(DLPlanner.STSETDataTable dataTable, string set_id) {
            // The set_id query is installed before the null check, so even a call that throws
            // leaves it as the adapter's SelectCommand.
            this.Adapter.SelectCommand = this.CommandCollection[2];
            // A null key is refused with ArgumentNullException before the target table is touched,
            // so the table keeps its rows; an empty string is accepted and simply matches rows
            // whose set_id is empty.
            if ((set_id == null)) {
                throw new global::System.ArgumentNullException("set_id");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((string)(set_id));
            }
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // Returns the number of rows loaded, which for a key lookup is normally 0 or 1.
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, false)]
        public virtual DLPlanner.STSETDataTable GetDataBySetId(string set_id) {
            // Same query as FillBySetId, with the same null rule, but loaded into a new table.
            this.Adapter.SelectCommand = this.CommandCollection[2];
            // A null key throws here, before any table is created or the database is contacted.
            if ((set_id == null)) {
                throw new global::System.ArgumentNullException("set_id");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.SelectCommand.Parameters[0])).Value = ((string)(set_id));
            }
            DLPlanner.STSETDataTable dataTable = new DLPlanner.STSETDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLPlanner.STSETDataTable dataTable) {
            // The adapter goes through the table's changed rows and runs InsertCommand for Added
            // rows, UpdateCommand for Modified rows and DeleteCommand for Deleted rows, then
            // returns how many rows succeeded. If an update or delete affects no row, the adapter
            // raises DBConcurrencyException unless it was told to continue on errors.
            return this.Adapter.Update(dataTable);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(DLPlanner dataSet) {
            // Works like the table overload on the data set's STSET table, passing the name so the
            // adapter finds that table.
            return this.Adapter.Update(dataSet, "STSET");
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow dataRow) {
            // Wraps the single row in an array so it follows the same path as the array overload;
            // only that row is written.
            return this.Adapter.Update(new global::System.Data.DataRow[] {
                        dataRow});
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual int Update(global::System.Data.DataRow[] dataRows) {
            // Writes only the rows passed in, each according to its RowState, and returns how many
            // were written.
            return this.Adapter.Update(dataRows);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Delete, true)]
        public virtual int Delete(string Original_set_id) {
            // A null key is refused before any parameter is set or the connection is touched.
            if ((Original_set_id == null)) {
                throw new global::System.ArgumentNullException("Original_set_id");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.DeleteCommand.Parameters[0])).Value = ((string)(Original_set_id));
            }
            // Records whether the caller had already opened the connection, so the finally block
            // can leave it as it was found.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.DeleteCommand.Connection.State;
            // ConnectionState is a flags enum, so this masks the Open bit rather than comparing
            // the whole value; the connection is opened only when that bit is clear.
            if (((this.Adapter.DeleteCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.DeleteCommand.Connection.Open();
            }
            int returnValue;
            try {
                // Returns the number of rows the DELETE removed: 1 when the key existed, 0 when it
                // did not. Unlike an adapter update, 0 here raises no exception, so the caller
                // must check it.
                returnValue = this.Adapter.DeleteCommand.ExecuteNonQuery();
            }
            finally {
                // Closes only a connection that this method opened itself; one the caller opened,
                // for example to run several statements under a transaction, stays open for
                // further commands.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.DeleteCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Insert, true)]
        public virtual int Insert(string set_id, int min_items, System.Nullable<System.DateTime> check_min_items, System.Nullable<int> reminder_hours, bool lookup_date, int duration_minutes, int max_available, decimal vat, bool deduct_credit, System.Nullable<int> cancel_until, int contact_nbr, int contact_minutes, int color, System.Nullable<int> revenue_id, int item_type, decimal cost_1, decimal cost_2, decimal cost_3, bool mandatory_2nd_member, int group_id, System.Nullable<int> visits_used, System.Nullable<int> fixed_start_hour, System.Nullable<int> fixed_start_min, int owner_id, bool active, string picture_hash, bool web_visible, string web_title, string web_note, System.Nullable<int> auto_cancel_minutes, System.Nullable<int> popup_type, string popup_question, string popup_values, System.Nullable<int> cost_type, System.Nullable<bool> pay_per_use, System.Nullable<bool> use_subscription, bool private_item, System.Nullable<int> emp_mail_id, System.Nullable<int> rating_days, System.Nullable<int> min_age, System.Nullable<int> max_age, bool allow_leads, System.Nullable<int> reservation_mail_id, System.Nullable<int> cancel_mail_id) {
            // Each argument is placed into InsertCommand by the parameter index assigned in
            // InitAdapter, so the argument list and that order have to agree. set_id is required:
            // null throws ArgumentNullException before anything is sent.
            if ((set_id == null)) {
                throw new global::System.ArgumentNullException("set_id");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[0])).Value = ((string)(set_id));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[1])).Value = ((int)(min_items));
            // Nullable arguments without a value are sent as DBNull, so the column is stored as
            // SQL NULL; the same pattern repeats for every Nullable argument below.
            if ((check_min_items.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = ((System.DateTime)(check_min_items.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((reminder_hours.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = ((int)(reminder_hours.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[4])).Value = ((bool)(lookup_date));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[5])).Value = ((int)(duration_minutes));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[6])).Value = ((int)(max_available));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[7])).Value = ((decimal)(vat));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[8])).Value = ((bool)(deduct_credit));
            if ((cancel_until.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = ((int)(cancel_until.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[10])).Value = ((int)(contact_nbr));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[11])).Value = ((int)(contact_minutes));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[12])).Value = ((int)(color));
            if ((revenue_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = ((int)(revenue_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[14])).Value = ((int)(item_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[15])).Value = ((decimal)(cost_1));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[16])).Value = ((decimal)(cost_2));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[17])).Value = ((decimal)(cost_3));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[18])).Value = ((bool)(mandatory_2nd_member));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[19])).Value = ((int)(group_id));
            if ((visits_used.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = ((int)(visits_used.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            if ((fixed_start_hour.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = ((int)(fixed_start_hour.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            if ((fixed_start_min.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = ((int)(fixed_start_min.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[23])).Value = ((int)(owner_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[24])).Value = ((bool)(active));
            // For the optional string columns null becomes DBNull, and an empty string is sent as
            // an empty string, not as NULL.
            if ((picture_hash == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[25])).Value = ((string)(picture_hash));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[26])).Value = ((bool)(web_visible));
            if ((web_title == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[27])).Value = ((string)(web_title));
            }
            if ((web_note == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[28])).Value = ((string)(web_note));
            }
            if ((auto_cancel_minutes.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = ((int)(auto_cancel_minutes.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            if ((popup_type.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = ((int)(popup_type.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            if ((popup_question == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[31])).Value = ((string)(popup_question));
            }
            if ((popup_values == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[32])).Value = ((string)(popup_values));
            }
            if ((cost_type.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = ((int)(cost_type.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            if ((pay_per_use.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = ((bool)(pay_per_use.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            if ((use_subscription.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = ((bool)(use_subscription.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[36])).Value = ((bool)(private_item));
            if ((emp_mail_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = ((int)(emp_mail_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            if ((rating_days.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = ((int)(rating_days.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            if ((min_age.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = ((int)(min_age.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            if ((max_age.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = ((int)(max_age.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[41])).Value = ((bool)(allow_leads));
            if ((reservation_mail_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[42])).Value = ((int)(reservation_mail_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            if ((cancel_mail_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[43])).Value = ((int)(cancel_mail_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.InsertCommand.Parameters[43])).Value = global::System.DBNull.Value;
            }
            // The same open-if-needed, close-if-we-opened handling as Delete, so a caller's open
            // connection and its transaction are left in place.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.InsertCommand.Connection.State;
            if (((this.Adapter.InsertCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.InsertCommand.Connection.Open();
            }
            int returnValue;
            try {
                // Returns the number of rows inserted, normally 1; a duplicate set_id or another
                // server-side failure surfaces as a SqlException, and the finally block still
                // closes a connection this method opened.
                returnValue = this.Adapter.InsertCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.InsertCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(string set_id, int min_items, System.Nullable<System.DateTime> check_min_items, System.Nullable<int> reminder_hours, bool lookup_date, int duration_minutes, int max_available, decimal vat, bool deduct_credit, System.Nullable<int> cancel_until, int contact_nbr, int contact_minutes, int color, System.Nullable<int> revenue_id, int item_type, decimal cost_1, decimal cost_2, decimal cost_3, bool mandatory_2nd_member, int group_id, System.Nullable<int> visits_used, System.Nullable<int> fixed_start_hour, System.Nullable<int> fixed_start_min, int owner_id, bool active, string picture_hash, bool web_visible, string web_title, string web_note, System.Nullable<int> auto_cancel_minutes, System.Nullable<int> popup_type, string popup_question, string popup_values, System.Nullable<int> cost_type, System.Nullable<bool> pay_per_use, System.Nullable<bool> use_subscription, bool private_item, System.Nullable<int> emp_mail_id, System.Nullable<int> rating_days, System.Nullable<int> min_age, System.Nullable<int> max_age, bool allow_leads, System.Nullable<int> reservation_mail_id, System.Nullable<int> cancel_mail_id, string Original_set_id) {
            // Fills all 45 UpdateCommand parameters by index and runs the statement once.
            // Arguments 0 to 43 become the new column values, including set_id itself, and
            // Original_set_id selects which row changes; a null set_id throws here before any
            // other parameter is set.
            if ((set_id == null)) {
                throw new global::System.ArgumentNullException("set_id");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[0])).Value = ((string)(set_id));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[1])).Value = ((int)(min_items));
            // Same nullable-to-DBNull rule as in Insert, applied to the update's parameter at the
            // same index.
            if ((check_min_items.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = ((System.DateTime)(check_min_items.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((reminder_hours.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = ((int)(reminder_hours.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[3])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[4])).Value = ((bool)(lookup_date));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[5])).Value = ((int)(duration_minutes));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[6])).Value = ((int)(max_available));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[7])).Value = ((decimal)(vat));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[8])).Value = ((bool)(deduct_credit));
            if ((cancel_until.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = ((int)(cancel_until.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[9])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[10])).Value = ((int)(contact_nbr));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[11])).Value = ((int)(contact_minutes));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[12])).Value = ((int)(color));
            if ((revenue_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = ((int)(revenue_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[13])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[14])).Value = ((int)(item_type));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[15])).Value = ((decimal)(cost_1));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[16])).Value = ((decimal)(cost_2));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[17])).Value = ((decimal)(cost_3));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[18])).Value = ((bool)(mandatory_2nd_member));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[19])).Value = ((int)(group_id));
            if ((visits_used.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = ((int)(visits_used.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[20])).Value = global::System.DBNull.Value;
            }
            if ((fixed_start_hour.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = ((int)(fixed_start_hour.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[21])).Value = global::System.DBNull.Value;
            }
            if ((fixed_start_min.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = ((int)(fixed_start_min.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[22])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[23])).Value = ((int)(owner_id));
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[24])).Value = ((bool)(active));
            // As in Insert, null strings become SQL NULL while empty strings are stored as empty.
            if ((picture_hash == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[25])).Value = ((string)(picture_hash));
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[26])).Value = ((bool)(web_visible));
            if ((web_title == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[27])).Value = ((string)(web_title));
            }
            if ((web_note == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[28])).Value = ((string)(web_note));
            }
            if ((auto_cancel_minutes.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = ((int)(auto_cancel_minutes.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[29])).Value = global::System.DBNull.Value;
            }
            if ((popup_type.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = ((int)(popup_type.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[30])).Value = global::System.DBNull.Value;
            }
            if ((popup_question == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[31])).Value = ((string)(popup_question));
            }
            if ((popup_values == null)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[32])).Value = ((string)(popup_values));
            }
            if ((cost_type.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = ((int)(cost_type.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[33])).Value = global::System.DBNull.Value;
            }
            if ((pay_per_use.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = ((bool)(pay_per_use.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[34])).Value = global::System.DBNull.Value;
            }
            if ((use_subscription.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = ((bool)(use_subscription.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[35])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[36])).Value = ((bool)(private_item));
            if ((emp_mail_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = ((int)(emp_mail_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[37])).Value = global::System.DBNull.Value;
            }
            if ((rating_days.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = ((int)(rating_days.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[38])).Value = global::System.DBNull.Value;
            }
            if ((min_age.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = ((int)(min_age.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[39])).Value = global::System.DBNull.Value;
            }
            if ((max_age.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = ((int)(max_age.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[40])).Value = global::System.DBNull.Value;
            }
            ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[41])).Value = ((bool)(allow_leads));
            if ((reservation_mail_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = ((int)(reservation_mail_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[42])).Value = global::System.DBNull.Value;
            }
            if ((cancel_mail_id.HasValue == true)) {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = ((int)(cancel_mail_id.Value));
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[43])).Value = global::System.DBNull.Value;
            }
            // Checked last, after every other parameter already holds a new value; if it throws,
            // nothing has been executed, but those values stay on UpdateCommand until the next
            // call overwrites them.
            if ((Original_set_id == null)) {
                throw new global::System.ArgumentNullException("Original_set_id");
            }
            else {
                ((global::Microsoft.Data.SqlClient.SqlParameter)(this.Adapter.UpdateCommand.Parameters[44])).Value = ((string)(Original_set_id));
            }
            // Same connection handling as Insert and Delete: open only if needed, and close
            // afterwards only if it was closed before.
            global::System.Data.ConnectionState previousConnectionState = this.Adapter.UpdateCommand.Connection.State;
            if (((this.Adapter.UpdateCommand.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                this.Adapter.UpdateCommand.Connection.Open();
            }
            int returnValue;
            try {
                // Returns how many rows matched Original_set_id and were changed, 0 when no such
                // key exists; no exception is raised for 0 on this path.
                returnValue = this.Adapter.UpdateCommand.ExecuteNonQuery();
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    this.Adapter.UpdateCommand.Connection.Close();
                }
            }
            return returnValue;
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, true)]
        public virtual int Update(int min_items, System.Nullable<System.DateTime> check_min_items, System.Nullable<int> reminder_hours, bool lookup_date, int duration_minutes, int max_available, decimal vat, bool deduct_credit, System.Nullable<int> cancel_until, int contact_nbr, int contact_minutes, int color, System.Nullable<int> revenue_id, int item_type, decimal cost_1, decimal cost_2, decimal cost_3, bool mandatory_2nd_member, int group_id, System.Nullable<int> visits_used, System.Nullable<int> fixed_start_hour, System.Nullable<int> fixed_start_min, int owner_id, bool active, string picture_hash, bool web_visible, string web_title, string web_note, System.Nullable<int> auto_cancel_minutes, System.Nullable<int> popup_type, string popup_question, string popup_values, System.Nullable<int> cost_type, System.Nullable<bool> pay_per_use, System.Nullable<bool> use_subscription, bool private_item, System.Nullable<int> emp_mail_id, System.Nullable<int> rating_days, System.Nullable<int> min_age, System.Nullable<int> max_age, bool allow_leads, System.Nullable<int> reservation_mail_id, System.Nullable<int> cancel_mail_id, string Original_set_id) {
            // Takes no new set_id and passes Original_set_id in its place, so the key is written
            // back unchanged while every other column is replaced; for a row with key A the
            // statement becomes SET set_id = A ... WHERE set_id = A. A null Original_set_id throws
            // at the first null check of the called overload.
            return this.Update(Original_set_id, min_items, check_min_items, reminder_hours, lookup_date, duration_minutes, max_available, vat, deduct_credit, cancel_until, contact_nbr, contact_minutes, color, revenue_id, item_type, cost_1, cost_2, cost_3, mandatory_2nd_member, group_id, visits_used, fixed_start_hour, fixed_start_min, owner_id, active, picture_hash, web_visible, web_title, web_note, auto_cancel_minutes, popup_type, popup_question, popup_values, cost_type, pay_per_use, use_subscription, private_item, emp_mail_id, rating_days, min_age, max_age, allow_leads, reservation_mail_id, cancel_mail_id, Original_set_id);
        }
    }
}
