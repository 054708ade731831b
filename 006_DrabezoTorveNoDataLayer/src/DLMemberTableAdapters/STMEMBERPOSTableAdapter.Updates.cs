/*
 * Runs five fixed database commands, each taken by a fixed index (26 to 30) from the adapter's
 * shared CommandCollection: one returns a single value for a date and owner, and four are
 * non-query commands that report a row count. Each method copies its arguments into the command's
 * Parameters list by position. Absent nullable values and null strings become DBNull.Value. Then
 * it executes the command. The commands and their connection are shared by all methods, and
 * parameter values stay on the command objects until the next call overwrites them. Every method
 * uses the same connection rule: open only if not already open, and in a finally block close only
 * if it was Closed before, so a caller who opens the connection first keeps it open across several
 * calls.
 */
namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {
    
    
    /// <summary>
    ///Represents the connection and commands used to retrieve and save data.
    ///</summary>
    public partial class STMEMBERPOSTableAdapter : global::System.ComponentModel.Component {

        /// <summary>
        /// Runs the command at index 26 with a date and an owner id and returns the first column of
        /// the first row as a boxed object. It returns null when there is no row or the value is a
        /// database NULL, so callers must check for null and cast the result to the column's type
        /// themselves.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        public virtual object SumToday(System.DateTime date, int owner_id) {
            // Values are assigned by position in the Parameters list, so the date must go to
            // Parameters[0] and the owner id to Parameters[1]; reordering that list would send
            // each value to the wrong parameter without any error here.
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[26];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((object)(date));
            ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((object)(owner_id));
            // The state is recorded before any Open so the finally block can restore it: a
            // connection the caller left open stays open, and one that was Closed is closed again.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            // Masking with Open tests only the Open flag; any state without that flag, such as
            // Closed, leads to Open being called below.
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                // If Open throws, the try block has not started yet, so no Close is attempted and
                // the exception reaches the caller directly.
                command.Connection.Open();
            }
            object returnValue;
            try {
                // ExecuteScalar reads only the first column of the first row and ignores
                // everything else; when the result has no rows it returns null.
                returnValue = command.ExecuteScalar();
            }
            finally {
                // This runs whether or not ExecuteScalar threw. Because it closes only when the
                // earlier state was Closed, a caller who opened the connection beforehand finds it
                // still open afterwards.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
            // A missing row (null) and a database NULL (DBNull) both end as the same null return,
            // so callers cannot tell them apart; for example, a query that yields no row comes
            // back as null here, not 0.
            if (((returnValue == null) 
                        || (returnValue.GetType() == typeof(global::System.DBNull)))) {
                return null;
            }
            else {
                // Any other value is returned exactly as the provider boxed it, for example a
                // decimal or an int depending on the column's type.
                return ((object)(returnValue));
            }
        }
        
        /// <summary>
        /// Fills the twelve parameters of the command at index 27 in the same order as the method's
        /// arguments, executes it, and returns the row count that ExecuteNonQuery reports.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateItem(global::System.Nullable<decimal> amount, global::System.Nullable<int> pay_id, global::System.Nullable<int> pos_point_id, int item_id, string item_name, int quantity, string note, bool revenue, global::System.Nullable<int> sub_pay_sequence, int revenue_id, global::System.Nullable<int> invoice_id, int pos_sequence_id) {
            // Parameters 0 to 11 follow the argument order exactly, ending with pos_sequence_id at
            // index 11; adding or moving an argument means keeping both orders in step.
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[27];
            // Each nullable argument is written either as its value or as DBNull.Value. ADO.NET
            // treats a plain null Value as "not supplied" rather than as NULL, so this branch is
            // what makes amount = null send a database NULL.
            if ((amount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((decimal)(amount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((pay_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((int)(pay_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((pos_point_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((int)(pos_point_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = ((int)(item_id));
            // Strings are checked only for null: null becomes DBNull.Value, while an empty string
            // "" is sent as an empty string, not as NULL.
            if ((item_name == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = ((string)(item_name));
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = ((int)(quantity));
            // note follows the same rule as item_name, so passing null and passing "" send two
            // different values to the database.
            if ((note == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = ((string)(note));
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = ((bool)(revenue));
            // sub_pay_sequence and invoice_id may be absent; item_id, quantity, revenue,
            // revenue_id and pos_sequence_id are non-nullable and always sent as real values.
            if ((sub_pay_sequence.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = ((int)(sub_pay_sequence.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[9])).Value = ((int)(revenue_id));
            if ((invoice_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[10])).Value = ((int)(invoice_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[10])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[11])).Value = ((int)(pos_sequence_id));
            // Same open-if-needed rule as SumToday: the state is recorded first so that only a
            // connection that was Closed gets closed again.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            try {
                // ExecuteNonQuery returns the count of affected rows the command reports. The
                // count is passed straight through unchecked, so a caller who must know that
                // nothing changed has to test for 0 itself.
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // The finally runs after the count is taken but before the caller receives it, and
                // also when ExecuteNonQuery throws, so the connection never stays open because of
                // this call when it was Closed before.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
        }
        
        /// <summary>
        /// Binds seventeen values to the command at index 28, executes it, and returns the reported
        /// row count. Besides amount and vat it carries created_on, owner_id and the extra money
        /// fields amount1, amount2, vat2, amount3 and vat3.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateItemSimple(global::System.Nullable<decimal> amount, global::System.Nullable<System.DateTime> created_on, global::System.Nullable<int> pay_id, string item_name, int quantity, bool revenue, int revenue_id, int owner_id, global::System.Nullable<decimal> vat, global::System.Nullable<int> invoice_id, global::System.Nullable<int> pos_point_id, global::System.Nullable<decimal> amount1, global::System.Nullable<decimal> amount2, global::System.Nullable<decimal> vat2, global::System.Nullable<decimal> amount3, global::System.Nullable<decimal> vat3, int pos_sequence_id) {
            // The index map differs from UpdateItem: created_on sits at index 1 and pushes pay_id
            // to 2. Code copied between the two methods must follow each method's own order.
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[28];
            if ((amount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((decimal)(amount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            // A created_on with no value is sent as DBNull.Value; a present DateTime is passed as
            // it is, with no time-zone conversion or rounding in this method.
            if ((created_on.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((System.DateTime)(created_on.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((pay_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((int)(pay_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            // item_name is the only string here; null becomes DBNull.Value, and "" is sent
            // unchanged.
            if ((item_name == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = ((string)(item_name));
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = ((int)(quantity));
            ((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = ((bool)(revenue));
            ((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = ((int)(revenue_id));
            ((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = ((int)(owner_id));
            // vat is optional while quantity, revenue, revenue_id and owner_id before it are
            // always bound, so only the nullable money and link fields can be sent as NULL.
            if ((vat.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = ((decimal)(vat.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
            }
            if ((invoice_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[9])).Value = ((int)(invoice_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[9])).Value = global::System.DBNull.Value;
            }
            if ((pos_point_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[10])).Value = ((int)(pos_point_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[10])).Value = global::System.DBNull.Value;
            }
            // amount1 through vat3 fill indexes 11 to 15 in the order amount1, amount2, vat2,
            // amount3, vat3. There is no vat1, so the pairs are uneven and an index cannot be
            // worked out from a name.
            if ((amount1.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[11])).Value = ((decimal)(amount1.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((amount2.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[12])).Value = ((decimal)(amount2.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[12])).Value = global::System.DBNull.Value;
            }
            if ((vat2.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[13])).Value = ((decimal)(vat2.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[13])).Value = global::System.DBNull.Value;
            }
            if ((amount3.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[14])).Value = ((decimal)(amount3.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[14])).Value = global::System.DBNull.Value;
            }
            if ((vat3.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[15])).Value = ((decimal)(vat3.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[15])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[16])).Value = ((int)(pos_sequence_id));
            // The connection is opened only if it is not already open; the recorded state decides
            // the Close in the finally block.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            try {
                // The reported row count is returned unchanged; the finally block still runs
                // before the caller gets it.
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
        }
        
        /// <summary>
        /// Binds twenty-one values, the most of any method here, to the command at index 29, runs
        /// it, and returns the reported row count. It is the only method that carries member_id,
        /// created_by and extra_info, and the only one that ends with id instead of
        /// pos_sequence_id.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateLine(global::System.Nullable<int> member_id, global::System.Nullable<decimal> amount, global::System.Nullable<System.DateTime> created_on, global::System.Nullable<int> pay_id, global::System.Nullable<int> pos_point_id, string item_name, int quantity, string note, string created_by, bool revenue, int revenue_id, global::System.Nullable<decimal> vat, string extra_info, int owner_id, global::System.Nullable<int> invoice_id, global::System.Nullable<decimal> amount1, global::System.Nullable<decimal> amount2, global::System.Nullable<decimal> vat2, global::System.Nullable<decimal> amount3, global::System.Nullable<decimal> vat3, int id) {
            // Indexes run 0 to 20 in exactly the order of the arguments, from member_id at 0 to id
            // at 20; for example, vat is at 11 and owner_id at 13.
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[29];
            // A member_id with no value is sent as DBNull.Value, so a caller passing null sends a
            // database NULL in this slot.
            if ((member_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((int)(member_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = global::System.DBNull.Value;
            }
            if ((amount.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((decimal)(amount.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            if ((created_on.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((System.DateTime)(created_on.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = global::System.DBNull.Value;
            }
            if ((pay_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = ((int)(pay_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[3])).Value = global::System.DBNull.Value;
            }
            if ((pos_point_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = ((int)(pos_point_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[4])).Value = global::System.DBNull.Value;
            }
            // item_name, note, created_by and extra_info all follow the string rule: null becomes
            // DBNull.Value, and any other string, "" included, is sent unchanged.
            if ((item_name == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[5])).Value = ((string)(item_name));
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[6])).Value = ((int)(quantity));
            if ((note == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[7])).Value = ((string)(note));
            }
            // created_by is optional here even though the argument list places it among required
            // values such as quantity and revenue.
            if ((created_by == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[8])).Value = ((string)(created_by));
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[9])).Value = ((bool)(revenue));
            ((global::System.Data.Common.DbParameter)(command.Parameters[10])).Value = ((int)(revenue_id));
            // vat at index 11 sits between revenue_id and extra_info, so it is not next to the
            // other vat fields at 17 and 19.
            if ((vat.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[11])).Value = ((decimal)(vat.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[11])).Value = global::System.DBNull.Value;
            }
            if ((extra_info == null)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[12])).Value = global::System.DBNull.Value;
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[12])).Value = ((string)(extra_info));
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[13])).Value = ((int)(owner_id));
            // invoice_id with no value becomes DBNull.Value, the same as in the other update
            // methods.
            if ((invoice_id.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[14])).Value = ((int)(invoice_id.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[14])).Value = global::System.DBNull.Value;
            }
            // amount1, amount2, vat2, amount3 and vat3 take indexes 15 to 19 here, four slots
            // higher than in UpdateItemSimple.
            if ((amount1.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[15])).Value = ((decimal)(amount1.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[15])).Value = global::System.DBNull.Value;
            }
            if ((amount2.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[16])).Value = ((decimal)(amount2.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[16])).Value = global::System.DBNull.Value;
            }
            if ((vat2.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[17])).Value = ((decimal)(vat2.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[17])).Value = global::System.DBNull.Value;
            }
            if ((amount3.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[18])).Value = ((decimal)(amount3.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[18])).Value = global::System.DBNull.Value;
            }
            if ((vat3.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[19])).Value = ((decimal)(vat3.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[19])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[20])).Value = ((int)(id));
            // The state is recorded before opening, so the finally block can close a connection
            // that was Closed and leave an already open one alone.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            try {
                // The count from ExecuteNonQuery is returned without checks, and the finally block
                // runs first.
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // Close runs only when the connection was Closed on entry, whether the command
                // succeeded or threw.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
        }
        
        /// <summary>
        /// Sets the revenue flag and an optional bank_date on the command at index 30, with
        /// pos_sequence_id as the third value, and returns the reported row count.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Update, false)]
        public virtual int UpdateRevenue(bool revenue, global::System.Nullable<System.DateTime> bank_date, int pos_sequence_id) {
            global::Microsoft.Data.SqlClient.SqlCommand command = this.CommandCollection[30];
            ((global::System.Data.Common.DbParameter)(command.Parameters[0])).Value = ((bool)(revenue));
            // bank_date is the only optional value here; with no value it is sent as DBNull.Value,
            // while revenue and pos_sequence_id are always bound.
            if ((bank_date.HasValue == true)) {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = ((System.DateTime)(bank_date.Value));
            }
            else {
                ((global::System.Data.Common.DbParameter)(command.Parameters[1])).Value = global::System.DBNull.Value;
            }
            ((global::System.Data.Common.DbParameter)(command.Parameters[2])).Value = ((int)(pos_sequence_id));
            // Same connection rule as the other methods: the connection is opened only if it is
            // not already open, and it is closed afterwards only if it was Closed before.
            global::System.Data.ConnectionState previousConnectionState = command.Connection.State;
            if (((command.Connection.State & global::System.Data.ConnectionState.Open) 
                        != global::System.Data.ConnectionState.Open)) {
                command.Connection.Open();
            }
            try {
                // ExecuteNonQuery's count is returned directly; a result of 0 is not treated as an
                // error here.
                int returnValue = command.ExecuteNonQuery();
                return returnValue;
            }
            finally {
                // This Close also runs when ExecuteNonQuery throws, so a connection that was
                // Closed on entry is closed again before the exception leaves the method.
                if ((previousConnectionState == global::System.Data.ConnectionState.Closed)) {
                    command.Connection.Close();
                }
            }
        }
    }
}
