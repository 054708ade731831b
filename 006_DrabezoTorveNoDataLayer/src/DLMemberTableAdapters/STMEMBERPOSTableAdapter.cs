/*
 * Builds the fixed set of SQL commands run against the Member.STMEMBERPOS table of point-of-sale
 * lines. These cover row reads (by bill, calendar entry, web order, member, owner and date range,
 * or pos point), deletes by bill, calendar entry or row id, one insert, updates keyed on
 * pos_sequence_id, and scalar sums for revenue reporting. Each command sits at a fixed slot of
 * _commandCollection, shares the adapter's Connection, and gets its parameters declared with no
 * value, so whatever runs a command has to set each of its parameter values first. A line can
 * carry up to three VAT parts: vat applies to amount minus amount2 and amount3, which carry vat2
 * and vat3, and the report sums take this split apart. Most report sums take @d1, @d2 and
 * @owner_id, and in all but the last of them an @owner_id of 0 reaches every owner.
 */
namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {
    public partial class STMEMBERPOSTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Fills _commandCollection from scratch each time it runs by assigning a new array, so
        /// commands built earlier, along with any parameter values set on them, are no longer
        /// reached through the field. Every command gets whatever this.Connection returns at that
        /// moment. All of them are plain text statements (CommandType.Text), not stored procedures.
        /// The SQL below therefore is the whole behaviour, apart from what the database functions
        /// dbo.GETNAME, dbo.datenow and dbo.Trunc return.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // Slots 0 to 30 are all filled below. The length and the slot numbers go together. A
            // new command needs a larger length, or storing it throws IndexOutOfRangeException.
            // Moving a command to another slot changes which statement that slot number runs.
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[31];
            // Slot 0 reads the whole table with no filter, so its cost grows with the full history
            // of all owners. full_name is computed per row by dbo.GETNAME(member_id). Unlike the
            // insert in slot 12, it reads no cal_id, terminal_trans_id or reduction_perc column,
            // so rows filled from it carry none of those three.
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[0])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[0])).CommandText = @"SELECT        pos_sequence_id, member_id, amount, created_on, credit_sequence_no, pay_id, pos_point_id, item_id, item_name, quantity, note, created_by, revenue, sub_pay_sequence, revenue_id, vat, dbo.GETNAME(member_id) 
                         AS full_name, extra_info, owner_id, batch_id, invoice_id, planned_bank_date, bank_date, amount1, amount2, vat2, coupon_id, coupon_buy_id, set_sequence_no, web_order_id, table_id, bill_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account
FROM            Member.STMEMBERPOS";
            ((global::System.Data.IDbCommand)(this._commandCollection[0])).CommandType = global::System.Data.CommandType.Text;
            // Slot 1 removes every line of one bill, zero or more rows. A NULL @bill_id deletes
            // nothing, because bill_id = NULL is never true in SQL; the same holds for the other
            // plain equality filters below.
            this._commandCollection[1] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[1])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[1])).CommandText = "DELETE FROM Member.STMEMBERPOS WHERE bill_id = @bill_id";
            ((global::System.Data.IDbCommand)(this._commandCollection[1])).CommandType = global::System.Data.CommandType.Text;
            // Parameters are built with the 13-argument SqlParameter constructor: name, type,
            // size, direction, precision, scale, source column, source row version, null mapping,
            // value, then three empty XML schema names. The value argument is null, and SqlClient
            // treats a null Value as not supplied and fails the statement, so the value must be
            // set before running; DBNull.Value sends SQL NULL. Source column and row version only
            // come into play when a DataAdapter takes values from a DataRow.
            this._commandCollection[1].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bill_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "bill_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Slot 2 deletes the lines of one calendar entry by way of Member.STMEMBERSET: a line
            // goes only if its set_sequence_no belongs to a set with that cal_id. A line whose own
            // cal_id column matches but whose set_sequence_no is NULL or points to another set
            // stays in place. Slot 4, by contrast, also reads lines by their own cal_id. A NULL
            // set_sequence_no never satisfies IN.
            this._commandCollection[2] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[2])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[2])).CommandText = @"DELETE FROM [Member].[STMEMBERPOS] WHERE 
set_sequence_no in (select set_sequence_no from member.stmemberset where cal_id = @cal_id)";
            ((global::System.Data.IDbCommand)(this._commandCollection[2])).CommandType = global::System.Data.CommandType.Text;
            // No source column is mapped here, so this value never comes from a DataRow and has to
            // be set by hand.
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cal_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Slot 3 deletes the row or rows whose pos_sequence_id equals @pos_sequence_id. An id
            // not in the table deletes nothing, which SQL Server reports as zero rows affected
            // rather than as an error.
            this._commandCollection[3] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[3])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[3])).CommandText = "DELETE FROM [Member].[STMEMBERPOS] WHERE pos_sequence_id = @pos_sequence_id";
            ((global::System.Data.IDbCommand)(this._commandCollection[3])).CommandType = global::System.Data.CommandType.Text;
            // Bound to the Original row version. When a DataAdapter draws from a DataRow, the key
            // as it was before in-memory edits selects the stored row, so a changed key value
            // still deletes the stored one.
            this._commandCollection[3].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_sequence_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Slot 4 reads the lines of one calendar entry, matching either through the set table
            // or through the line's own cal_id. A line meeting both tests still comes back once,
            // because the WHERE is evaluated per row. full_name comes from dbo.GETNAME.
            this._commandCollection[4] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[4])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[4])).CommandText = "SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, " +
                "coupon_id, created_by, created_on, credit_sequence_no, extra_info, dbo.GETNAME(" +
                "member_id) AS full_name, invoice_id, item_id, item_name, member_id, note, owner" +
                "_id, pay_id, planned_bank_date, pos_point_id, pos_sequence_id, quantity, revenu" +
                "e, revenue_id, set_sequence_no, sub_pay_sequence, table_id, vat, vat2, web_order" +
                "_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_ac" +
                "count FROM Member.STMEMBERPOS WHERE (set_sequence_no IN (SELECT set_sequence_no " +
                "FROM Member.STMEMBERSET WHERE (cal_id = @cal_id))) OR (cal_id = @cal_id)";
            ((global::System.Data.IDbCommand)(this._commandCollection[4])).CommandType = global::System.Data.CommandType.Text;
            // One parameter serves both @cal_id placeholders in the text, since SqlClient binds
            // parameters by name, not by position. It uses the Current row version, unlike the
            // delete in slot 2.
            this._commandCollection[4].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cal_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "cal_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 5 lists one owner's lines created between @d1 and @d2, newest first. BETWEEN
            // includes both ends at full datetime precision. With @d2 at midnight at the start of
            // the last day, a line created at 09:30 on that day is left out, so the end must be
            // the last moment of the day or later. No full_name column is returned.
            this._commandCollection[5] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[5])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[5])).CommandText = @"SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, coupon_id, created_by, created_on, credit_sequence_no, extra_info, invoice_id, item_id, item_name, member_id, note, owner_id, pay_id, planned_bank_date, pos_point_id, pos_sequence_id, quantity, revenue, revenue_id, set_sequence_no, sub_pay_sequence, table_id, vat, vat2, web_order_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account FROM Member.STMEMBERPOS WHERE (created_on BETWEEN @d1 AND @d2) AND (owner_id = @owner_id) ORDER BY created_on DESC";
            ((global::System.Data.IDbCommand)(this._commandCollection[5])).CommandType = global::System.Data.CommandType.Text;
            // SQL datetime has a lower bound far above DateTime.MinValue, so passing MinValue as
            // an open start fails with a SqlDateTime overflow.
            this._commandCollection[5].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // A @d2 earlier than @d1 makes BETWEEN false for every row, so the result is empty
            // rather than an error.
            this._commandCollection[5].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Plain equality: unlike the report sums further down, an @owner_id of 0 here matches
            // only lines stored with owner 0, not every owner.
            this._commandCollection[5].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 6 returns the line with the highest pos_sequence_id booked today, in club time,
            // at one pos point for one owner. Example: today's lines at point 3 for owner 1 have
            // ids 10 and 14, and yesterday's has 20; MAX gives 14 and that row is returned. With
            // no line today, MAX yields NULL, the outer equality fails and the result is empty.
            // Today is judged by the date part of both created_on and @clubnow, so the time of day
            // plays no role.
            this._commandCollection[6] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[6])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[6])).CommandText = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();
SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, coupon_id, created_by, created_on, credit_sequence_no, extra_info, invoice_id, item_id, item_name, member_id, note, owner_id, pay_id, planned_bank_date, pos_point_id, pos_sequence_id, quantity, revenue, revenue_id, set_sequence_no, sub_pay_sequence, table_id, vat, vat2, web_order_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account FROM Member.STMEMBERPOS WHERE (pos_sequence_id = (SELECT MAX(pos_sequence_id) AS Expr1 FROM Member.STMEMBERPOS AS STMEMBERPOS_1 WHERE (pos_point_id = @pos_point_id) AND (CONVERT (date, created_on) = CONVERT (date, @clubnow)) AND (owner_id = @owner_id)))";
            ((global::System.Data.IDbCommand)(this._commandCollection[6])).CommandType = global::System.Data.CommandType.Text;
            // Both filters are equalities inside the MAX subquery; the outer query matches on
            // pos_sequence_id alone.
            this._commandCollection[6].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_point_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_point_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Equality only, so 0 reaches only lines stored with owner 0.
            this._commandCollection[6].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 7 lists one member's lines with created_on from @from to @to, both ends
            // included at full datetime precision. There is no ORDER BY, so the rows come in no
            // set order. No full_name column is returned.
            this._commandCollection[7] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[7])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[7])).CommandText = "SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, c" +
                "oupon_id, created_by, created_on, credit_sequence_no, extra_info, invoice_id, it" +
                "em_id, item_name, member_id, note, owner_id, pay_id, planned_bank_date, pos_poin" +
                "t_id, pos_sequence_id, quantity, revenue, revenue_id, set_sequence_no, sub_pay_s" +
                "equence, table_id, vat, vat2, web_order_id, amount3, vat3, pos_source, book_date" +
                ", set_id, action_id, action_name, gl_account FROM Member.STMEMBERPOS WHERE (memb" +
                "er_id = @member_id) AND (created_on >= @from) AND (created_on <= @to)";
            ((global::System.Data.IDbCommand)(this._commandCollection[7])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @from and @to are both typed DateTime, and a @to at midnight cuts off the rest of
            // that day, as in slot 5.
            this._commandCollection[7].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@from", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[7].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@to", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 8 reads the lines tied to one web order, with full_name from dbo.GETNAME. A
            // line with a NULL web_order_id is never returned.
            this._commandCollection[8] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[8])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[8])).CommandText = @"SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, coupon_id, created_by, created_on, credit_sequence_no, extra_info, dbo.GETNAME(member_id) AS full_name, invoice_id, item_id, item_name, member_id, note, owner_id, pay_id, planned_bank_date, pos_point_id, pos_sequence_id, quantity, revenue, revenue_id, set_sequence_no, sub_pay_sequence, table_id, vat, vat2, web_order_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account FROM Member.STMEMBERPOS WHERE (web_order_id = @order_id)";
            ((global::System.Data.IDbCommand)(this._commandCollection[8])).CommandType = global::System.Data.CommandType.Text;
            // The SQL placeholder is @order_id while the mapped column is web_order_id. The
            // placeholder and this parameter name must change together, because binding is by
            // name.
            this._commandCollection[8].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@order_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "web_order_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 9 reads a line by pos_sequence_id, without full_name. An unknown id gives an
            // empty result, not an error.
            this._commandCollection[9] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[9])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[9])).CommandText = "SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, c" +
                "oupon_id, created_by, created_on, credit_sequence_no, extra_info, invoice_id, it" +
                "em_id, item_name, member_id, note, owner_id, pay_id, planned_bank_date, pos_poin" +
                "t_id, pos_sequence_id, quantity, revenue, revenue_id, set_sequence_no, sub_pay_s" +
                "equence, table_id, vat, vat2, web_order_id, amount3, vat3, pos_source, book_date" +
                ", set_id, action_id, action_name, gl_account FROM Member.STMEMBERPOS WHERE (pos_" +
                "sequence_id = @sequence_no)";
            ((global::System.Data.IDbCommand)(this._commandCollection[9])).CommandType = global::System.Data.CommandType.Text;
            // Named @sequence_no, not @pos_sequence_id as in the delete and the updates, so
            // setting the value by name must use this spelling.
            this._commandCollection[9].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sequence_no", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 10 reads the lines of one sub-payment sequence whose revenue bit equals either
            // of two given values. No full_name column is returned. Lines with a NULL revenue
            // never match, whatever the two bits are.
            this._commandCollection[10] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[10])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[10])).CommandText = "SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, c" +
                "oupon_id, created_by, created_on, credit_sequence_no, extra_info, invoice_id, it" +
                "em_id, item_name, member_id, note, owner_id, pay_id, planned_bank_date, pos_poin" +
                "t_id, pos_sequence_id, quantity, revenue, revenue_id, set_sequence_no, sub_pay_s" +
                "equence, table_id, vat, vat2, web_order_id, amount3, vat3, pos_source, book_date" +
                ", set_id, action_id, action_name, gl_account FROM Member.STMEMBERPOS WHERE (sub_" +
                "pay_sequence = @sub_pay_sequence) AND (revenue = @revenue1 OR revenue = @revenue" +
                "2)";
            ((global::System.Data.IDbCommand)(this._commandCollection[10])).CommandType = global::System.Data.CommandType.Text;
            // sub_pay_sequence must match exactly; a NULL parameter returns no rows.
            this._commandCollection[10].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_pay_sequence", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "sub_pay_sequence", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The two bits act as a set of allowed values. Example: @revenue1 = true and @revenue2
            // = false return lines with revenue 1 or 0, while passing true twice returns revenue 1
            // only.
            this._commandCollection[10].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue1", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Must be set even when a single bit is wanted; repeating the value of @revenue1 is
            // how this command filters on one bit.
            this._commandCollection[10].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue2", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 11 reads one bill's lines with full_name. It uses the same bill_id test as the
            // delete in slot 1, so it returns the rows that delete would remove at that moment.
            this._commandCollection[11] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[11])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[11])).CommandText = @"SELECT amount, amount1, amount2, bank_date, batch_id, bill_id, coupon_buy_id, coupon_id, created_by, created_on, credit_sequence_no, extra_info, dbo.GETNAME(member_id) AS full_name, invoice_id, item_id, item_name, member_id, note, owner_id, pay_id, planned_bank_date, pos_point_id, pos_sequence_id, quantity, revenue, revenue_id, set_sequence_no, sub_pay_sequence, table_id, vat, vat2, web_order_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account FROM Member.STMEMBERPOS WHERE (bill_id = @bill_id)";
            ((global::System.Data.IDbCommand)(this._commandCollection[11])).CommandType = global::System.Data.CommandType.Text;
            // Current row version here, while the delete in slot 1 binds @bill_id to the Original
            // version; the two only differ when values come from an edited DataRow.
            this._commandCollection[11].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bill_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "bill_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 12 inserts one line, naming 40 columns. pos_sequence_id is not among them, so
            // its value comes from the table definition, not from this statement, and the
            // statement returns no new id, only the affected-row count. amount2 and amount3 pass
            // through NULLIF, which turns 0 into NULL: amount2 = 0 is stored as NULL, and amount2
            // = 12.50 as 12.50. amount1 has no such wrapping, so a 0 there is kept as 0.
            this._commandCollection[12] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[12])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[12])).CommandText = @"INSERT INTO Member.STMEMBERPOS
                         (member_id, amount, created_on, credit_sequence_no, pay_id, pos_point_id, item_id, item_name, quantity, note, created_by, revenue, sub_pay_sequence, revenue_id, vat, extra_info, owner_id, batch_id, invoice_id, 
                         planned_bank_date, bank_date, amount1, amount2, vat2, set_sequence_no, cal_id, web_order_id, coupon_id, coupon_buy_id, terminal_trans_id, bill_id, amount3, vat3, pos_source, book_date, set_id, action_id, action_name, gl_account, reduction_perc)
VALUES        (@member_id,@amount,@created_on,@credit_sequence_no,@pay_id,@pos_point_id,@item_id,@item_name,@quantity,@note,@created_by,@revenue,@sub_pay_sequence,@revenue_id,@vat,@extra_info,@owner_id,@batch_id,@invoice_id,@planned_bank_date,@bank_date,@amount1,NULLIF(@amount2, 0),@vat2,@set_sequence_no,@cal_id,@web_order_id,@coupon_id,@coupon_buy_id,@transaction_id,@bill_id,NULLIF(@amount3, 0),@vat3,@pos_source,@book_date,@set_id,@action_id,@action_name,@gl_account,@reduction_perc)";
            ((global::System.Data.IDbCommand)(this._commandCollection[12])).CommandType = global::System.Data.CommandType.Text;
            // Parameter order here does not have to follow the column list, because SqlClient
            // matches each placeholder to the parameter of the same name. Each of the 40 must
            // still carry a value, with DBNull.Value for columns left empty.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // amount is the total that the VAT sums split into parts. The share at vat is amount
            // minus amount2 and amount3, with each taken off only when its rate is set.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // created_on is taken as given; nothing here stamps the current time, so the sent
            // value decides which day every date-filtered read and sum counts the line in.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // credit_sequence_no decides which side of the credit split the line falls on. NULL
            // counts in slots 18, 22 and 24, and a value counts in slots 19, 23 and 25.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@credit_sequence_no", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "credit_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // pay_id is stored as sent. Slots 16 to 18 treat a NULL pay_id like 0, but slot 24
            // does not.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_point_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_point_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "item_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // For variable-length input, SqlClient sends at most Size characters, so an item_name
            // over 50 characters is cut to 50 before it reaches the server; slot 29 declares 250
            // for the same column.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_name", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "item_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@quantity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "quantity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_by", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "created_by", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // revenue is the bit the report sums filter on with revenue = 1. A line inserted with
            // revenue false or NULL counts in none of slots 13 and 17 to 25. The coupon sums in
            // slots 15 and 16 and the total in slot 26 ignore the bit.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_pay_sequence", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "sub_pay_sequence", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // revenue_id groups lines for the per-revenue sums in slots 17 to 21. Slot 17 counts a
            // line only while its revenue_id is active in pos.strevenue.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Decimal with precision 5 and scale 2 covers rates up to 999.99 with two decimals,
            // such as 21.00. A rate needing more digits before the point does not fit.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 5, global::System.Data.ParameterDirection.Input, 5, 2, "vat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@extra_info", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "extra_info", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // owner_id decides which owner's reads and sums include the line. The report sums also
            // reach it when run with @owner_id = 0, which takes every owner.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@batch_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "batch_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@invoice_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "invoice_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@planned_bank_date", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "planned_bank_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // bank_date is written here and again by slot 30. planned_bank_date has no update in
            // this set, so it keeps its inserted value.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bank_date", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "bank_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount1", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // A 0 here becomes NULL in the table through NULLIF. vat2 is stored as given, so a
            // line can end up with vat2 set and amount2 NULL; the VAT sums then treat the missing
            // amount2 as 0 through ISNULL and leave the whole amount at vat.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount2", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The sums test vat2 with IS NOT NULL, and amount2 is taken off the vat share only
            // when vat2 is set. Example: amount 100, vat 21, amount2 30 and vat2 6 give 70 at 21
            // and 30 at 6. With vat2 NULL, the full 100 stays at 21.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat2", global::System.Data.SqlDbType.Decimal, 5, global::System.Data.ParameterDirection.Input, 5, 2, "vat2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // set_sequence_no links the line to a Member.STMEMBERSET row, which is how the
            // calendar delete in slot 2 and the calendar read in slot 4 find it.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_sequence_no", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "set_sequence_no", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // cal_id is written here and tested by slot 4, but none of the row reads return it as
            // a column.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@cal_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "cal_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // web_order_id is the key slot 8 reads lines back by.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@web_order_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "web_order_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@coupon_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "coupon_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@coupon_buy_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "coupon_buy_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The placeholder is @transaction_id, but the column written, and its source column,
            // is terminal_trans_id.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@transaction_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "terminal_trans_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // bill_id ties the line to the bill that slot 11 reads and slot 1 deletes.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bill_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "bill_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Size 0 lets SqlClient size the parameter from its value; for a fixed-size type such
            // as Money the size has no effect.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount3", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 5, 2, "vat3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // NVarChar with size 0 is sized from the length of the value, so unlike item_name it
            // is not cut short by this parameter.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_source", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "pos_source", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // book_date is stored here and returned by the row reads, but none of the sums filter
            // on it; they all go by created_on.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@book_date", global::System.Data.SqlDbType.DateTime, 0, global::System.Data.ParameterDirection.Input, 0, 0, "book_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@set_id", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "set_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@action_id", global::System.Data.SqlDbType.Int, 0, global::System.Data.ParameterDirection.Input, 0, 0, "action_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@action_name", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "action_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@gl_account", global::System.Data.SqlDbType.NVarChar, 0, global::System.Data.ParameterDirection.Input, 0, 0, "gl_account", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // reduction_perc is written only here. None of the reads in this set return it, and
            // none of the updates change it.
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@reduction_perc", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 5, 2, "reduction_perc", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 13 returns one row per distinct VAT rate used on revenue lines in the date
            // range, shaped like a full line with fixed fillers. pos_sequence_id carries the rate
            // times 100, so 21.00 gives 2100. The three SELECTs gather rates from vat, vat2 and
            // vat3, and UNION, not UNION ALL, merges a rate found in more than one place into one
            // row. Result column names come from the first SELECT, so the rate column is named vat
            // throughout.
            this._commandCollection[13] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[13])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[13])).CommandText = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club t" +
                "ime. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\n-- On" +
                "e club gets its own statement (and cached plan) without the OR on @owner_id = 0," +
                " so it can seek on the\r\n-- club\'s own rows instead of scanning those of every " +
                "club. All clubs: the original statement.\r\nIF @owner_id = 0\r\nSELECT DISTINCT vat" +
                " * 100 AS pos_sequence_id, 1 AS member_id, 1 AS amount, dbo.Trunc(@clubnow) AS c" +
                @"reated_on, 0 AS credit_sequence_no, 0 AS pay_id, 0 AS pos_point_id, 0 AS item_id, '' AS item_name, 0 AS quantity, '' AS note, '' AS created_by, 0 AS revenue, 0 AS sub_pay_sequence, 0 AS revenue_id, vat, '' AS full_name, '' AS extra_info, 0 AS owner_id, 0 as bill_id FROM Member.STMEMBERPOS WHERE (CONVERT (date, created_on) BETWEEN @d1 AND @d2) AND (owner_id = @owner_id OR @owner_id = 0) AND (revenue = 1) 
UNION 
SELECT DISTINCT vat2 * 100 AS pos_sequence_id, 1 AS member_id, 1 AS amount, dbo.Trunc(@clubnow) AS created_on, 0 AS credit_sequence_no, 0 AS pay_id, 0 AS pos_point_id, 0 AS item_id, '' AS item_name, 0 AS quantity, '' AS note, '' AS created_by, 0 AS revenue, 0 AS sub_pay_sequence, 0 AS revenue_id, vat2, '' AS full_name, '' AS extra_info, 0 AS owner_id, 0 as bill_id FROM Member.STMEMBERPOS AS STMEMBERPOS_1 WHERE (CONVERT (date, created_on) BETWEEN @d1 AND @d2) AND (owner_id = @owner_id OR @owner_id = 0) AND (revenue = 1) AND (vat2 IS NOT NULL)
  UNION
  SELECT DISTINCT vat3 * 100 AS pos_sequence_id, 1 AS member_id, 1 AS amount, dbo.Trunc(@clubnow) AS created_on, 0 AS credit_sequence_no, 0 AS pay_id, 0 AS pos_point_id, 0 AS item_id, '' AS item_name, 0 AS quantity, '' AS note, '' AS created_by, 0 AS revenue, 0 AS sub_pay_sequence, 0 AS revenue_id, vat3, '' AS full_name, '' AS extra_info, 0 AS owner_id, 0 as bill_id FROM Member.STMEMBERPOS AS STMEMBERPOS_2 WHERE (CONVERT (date, created_on) BETWEEN @d1 AND @d2) AND (owner_id = @owner_id OR @owner_id = 0) AND (revenue = 1) AND (vat3 IS NOT NULL);
ELSE
SELECT DISTINCT vat * 100 AS pos_sequence_id, 1 AS member_id, 1 AS amount, dbo.Trunc(@clubnow) AS created_on, 0 AS credit_sequence_no, 0 AS pay_id, 0 AS pos_point_id, 0 AS item_id, '' AS item_name, 0 AS quantity, '' AS note, '' AS created_by, 0 AS revenue, 0 AS sub_pay_sequence, 0 AS revenue_id, vat, '' AS full_name, '' AS extra_info, 0 AS owner_id, 0 as bill_id FROM Member.STMEMBERPOS WHERE (CONVERT (date, created_on) BETWEEN @d1 AND @d2) AND (owner_id = @owner_id) AND (revenue = 1) 
UNION 
SELECT DISTINCT vat2 * 100 AS pos_sequence_id, 1 AS member_id, 1 AS amount, dbo.Trunc(@clubnow) AS created_on, 0 AS credit_sequence_no, 0 AS pay_id, 0 AS pos_point_id, 0 AS item_id, '' AS item_name, 0 AS quantity, '' AS note, '' AS created_by, 0 AS revenue, 0 AS sub_pay_sequence, 0 AS revenue_id, vat2, '' AS full_name, '' AS extra_info, 0 AS owner_id, 0 as bill_id FROM Member.STMEMBERPOS AS STMEMBERPOS_1 WHERE (CONVERT (date, created_on) BETWEEN @d1 AND @d2) AND (owner_id = @owner_id) AND (revenue = 1) AND (vat2 IS NOT NULL)
  UNION
  SELECT DISTINCT vat3 * 100 AS pos_sequence_id, 1 AS member_id, 1 AS amount, dbo.Trunc(@clubnow) AS created_on, 0 AS credit_sequence_no, 0 AS pay_id, 0 AS pos_point_id, 0 AS item_id, '' AS item_name, 0 AS quantity, '' AS note, '' AS created_by, 0 AS revenue, 0 AS sub_pay_sequence, 0 AS revenue_id, vat3, '' AS full_name, '' AS extra_info, 0 AS owner_id, 0 as bill_id FROM Member.STMEMBERPOS AS STMEMBERPOS_2 WHERE (CONVERT (date, created_on) BETWEEN @d1 AND @d2) AND (owner_id = @owner_id) AND (revenue = 1) AND (vat3 IS NOT NULL);";
            ((global::System.Data.IDbCommand)(this._commandCollection[13])).CommandType = global::System.Data.CommandType.Text;
            // @d1 and @d2 are datetime, while CONVERT(date, created_on) is a date, so SQL Server
            // lifts the date to datetime at midnight for the comparison. Example: @d1 at 10:00 on
            // the first day puts that day's midnight below @d1 and drops the whole first day,
            // while @d1 at midnight keeps it. Any time on @d2 keeps the last day. The size 1024
            // has no effect on a DateTime parameter.
            this._commandCollection[13].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Together with @d1, this bound is compared against each line's date; the filler
            // created_on column of the result does not depend on either bound.
            this._commandCollection[13].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Only the first SELECT lacks an IS NOT NULL test, so revenue lines with a NULL vat
            // add one row whose rate is NULL. The two IF branches differ only in the owner filter
            // and have to be edited together.
            this._commandCollection[13].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 14 sets pay_id and invoice_id of one line found by pos_sequence_id and leaves
            // every other column as it was. Passing DBNull.Value clears either one.
            this._commandCollection[14] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[14])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[14])).CommandText = "UPDATE [Member].[STMEMBERPOS] SET   [pay_id] = @pay_id, [invoice_id] = @invoic" +
                "e_id WHERE pos_sequence_id = @pos_sequence_id";
            ((global::System.Data.IDbCommand)(this._commandCollection[14])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[14].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[14].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@invoice_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "invoice_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Original row version, as for the keys of the other deletes and updates here; with
            // values set directly it makes no difference.
            this._commandCollection[14].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_sequence_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Slot 15 sums amount over the lines in the date range that have a coupon_buy_id,
            // whatever their revenue bit. SUM over no rows gives NULL, which the reader receives
            // as DBNull.Value, not 0; the same holds for each sum below. In the IF branch
            // @owner_id is 0, so the OR kept there passes every row.
            this._commandCollection[15] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[15])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[15])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and coupon_buy_id is not null
and (owner_id = @owner_id or  @owner_id=0);
ELSE
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and coupon_buy_id is not null
and (owner_id = @owner_id);";
            ((global::System.Data.IDbCommand)(this._commandCollection[15])).CommandType = global::System.Data.CommandType.Text;
            // Same date handling as slot 13: datetime bounds against the date of created_on, so
            // @d1 has to sit at midnight for its first day to count.
            this._commandCollection[15].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[15].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // 0 means every owner here; any other value restricts the sum to that owner.
            this._commandCollection[15].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 16 is the coupon sum of slot 15 narrowed by payment: lines in the date range
            // that have a coupon_buy_id, for the chosen pay_id.
            this._commandCollection[16] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[16])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[16])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it seeks on
-- (owner_id, revenue, created_on) instead of scanning the whole POS history of every club.
IF @owner_id = 0
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id = @pay_id or (@pay_id =0 and pay_id is null))
and (owner_id = @owner_id or  @owner_id=0) 
and coupon_buy_id is not null;
ELSE
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id = @pay_id or (@pay_id =0 and pay_id is null))
and owner_id = @owner_id 
and coupon_buy_id is not null;";
            ((global::System.Data.IDbCommand)(this._commandCollection[16])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[16].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[16].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @pay_id 0 selects lines whose pay_id is 0 or NULL; any other value selects that
            // pay_id only. Example: for lines with pay_id 3, NULL and 0, @pay_id = 0 sums the NULL
            // and 0 lines, and @pay_id = 3 sums the first one only.
            this._commandCollection[16].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[16].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 17 sums revenue lines for one payment, with the same 0-or-NULL rule on pay_id
            // as slot 16. It counts only lines whose revenue_id is marked active = 1 in
            // pos.strevenue, and a line whose revenue_id is NULL or inactive is left out. A line's
            // share of this total can therefore change when its revenue is switched off, without
            // the line itself being edited.
            this._commandCollection[17] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[17])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[17])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it seeks on
-- (owner_id, revenue, created_on) instead of scanning the whole POS history of every club.
IF @owner_id = 0
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id = @pay_id or (@pay_id =0 and pay_id is null))
and (owner_id = @owner_id or  @owner_id=0) 
and revenue = 1
and revenue_id in (select revenue_id from pos.strevenue where active = 1);
ELSE
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id = @pay_id or (@pay_id =0 and pay_id is null))
and owner_id = @owner_id 
and revenue = 1
and revenue_id in (select revenue_id from pos.strevenue where active = 1);";
            ((global::System.Data.IDbCommand)(this._commandCollection[17])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[17].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[17].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Same pay_id rule as in slot 16: 0 also gathers lines with no pay_id.
            this._commandCollection[17].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[17].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 18 sums, for one revenue_id and payment, the revenue lines not tied to a credit
            // (credit_sequence_no IS NULL). Unlike slot 17, it does not consult pos.strevenue, so
            // lines of inactive revenues still count. Slot 19 covers the credited lines and takes
            // no payment filter.
            this._commandCollection[18] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[18])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[18])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it seeks on
-- (owner_id, revenue, created_on) instead of scanning the whole POS history of every club.
IF @owner_id = 0
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id = @pay_id or (@pay_id = 0 and pay_id is null))
and revenue_id = @revenue_id
and (owner_id = @owner_id or  @owner_id=0)
and credit_sequence_no is null
and revenue = 1;
ELSE
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id = @pay_id or (@pay_id = 0 and pay_id is null))
and revenue_id = @revenue_id
and owner_id = @owner_id
and credit_sequence_no is null
and revenue = 1;";
            ((global::System.Data.IDbCommand)(this._commandCollection[18])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[18].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[18].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 19 has no pay_id parameter, so credited lines are summed across all payments
            // there.
            this._commandCollection[18].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Equality only: there is no all-revenues value, and a NULL @revenue_id matches
            // nothing.
            this._commandCollection[18].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[18].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 19 sums, for one revenue_id, the revenue lines that carry a credit_sequence_no,
            // across all payments. Together with slot 18 run for each payment, it covers that
            // revenue's lines with and without a credit.
            this._commandCollection[19] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[19])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[19])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue_id = @revenue_id
and (owner_id = @owner_id or  @owner_id=0)
and credit_sequence_no is not null
and revenue = 1;
ELSE
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue_id = @revenue_id
and (owner_id = @owner_id)
and credit_sequence_no is not null
and revenue = 1;";
            ((global::System.Data.IDbCommand)(this._commandCollection[19])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[19].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[19].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[19].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[19].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 20 gives the amount of one revenue_id booked at one VAT rate, splitting each
            // line into up to three parts. The first SELECT takes lines whose vat equals @vat and
            // counts amount minus amount2 and amount3 where vat2 and vat3 are set. The second adds
            // amount2 of lines whose vat2 equals @vat, and the third adds amount3 where vat3 does.
            // Example: amount 100, vat 21, amount2 30, vat2 6 gives 70 for @vat 21 and 30 for @vat
            // 6. UNION ALL keeps two equal part sums from collapsing into one.
            this._commandCollection[20] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[20])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[20])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
select sum(Expr1) from
(SELECT     SUM(amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and vat =@vat
and revenue_id = @revenue_id
and (owner_id = @owner_id  or  @owner_id=0)
and (credit_sequence_no is null or @credit = 1)
and revenue = 1
UNION ALL
SELECT     SUM(amount2) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and vat2 =@vat
and revenue_id = @revenue_id
and (owner_id = @owner_id  or  @owner_id=0)
and (credit_sequence_no is null or @credit = 1)
and revenue = 1
UNION ALL
SELECT     SUM(amount3) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and vat3 =@vat
and revenue_id = @revenue_id
and (owner_id = @owner_id  or  @owner_id=0)
and (credit_sequence_no is null or @credit = 1)
and revenue = 1) as a;
ELSE
select sum(Expr1) from
(SELECT     SUM(amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and vat =@vat
and revenue_id = @revenue_id
and (owner_id = @owner_id)
and (credit_sequence_no is null or @credit = 1)
and revenue = 1
UNION ALL
SELECT     SUM(amount2) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and vat2 =@vat
and revenue_id = @revenue_id
and (owner_id = @owner_id)
and (credit_sequence_no is null or @credit = 1)
and revenue = 1
UNION ALL
SELECT     SUM(amount3) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and vat3 =@vat
and revenue_id = @revenue_id
and (owner_id = @owner_id)
and (credit_sequence_no is null or @credit = 1)
and revenue = 1) as a;";
            ((global::System.Data.IDbCommand)(this._commandCollection[20])).CommandType = global::System.Data.CommandType.Text;
            // Date-typed bounds: the time of day is dropped before sending, so both boundary days
            // count in full, unlike in the datetime-bounded sums.
            this._commandCollection[20].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[20].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Compared by numeric value, so 21 and 21.00 match. A rate on no line gives NULL from
            // all three parts and therefore NULL overall.
            this._commandCollection[20].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 5, global::System.Data.ParameterDirection.Input, 5, 2, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[20].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The branches must agree apart from the owner test; 0 takes all owners.
            this._commandCollection[20].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @credit is VarChar but compared with the integer 1, so SQL Server converts it to
            // int. '1' adds credited lines to the uncredited ones, '0' leaves only lines without a
            // credit_sequence_no, and a value that is not a number fails the statement with a
            // conversion error. DBNull.Value makes the test unknown, which acts like '0'.
            this._commandCollection[20].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@credit", global::System.Data.SqlDbType.VarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 21 gives the VAT-exclusive amount of one revenue_id over the date range, across
            // payments and credits, by applying 100 / (100 + rate) to each part. Example: amount
            // 121 with vat 21 and no other parts gives 100 * 121 / 121 = 100. With amount2 30 at
            // vat2 6 as well, the parts give 100 * 91 / 121 ≈ 75.21 and 100 * 30 / 106 ≈ 28.30.
            // The second and third SELECTs need no IS NOT NULL test, because a NULL rate or amount
            // makes the term NULL and SUM skips it.
            this._commandCollection[21] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[21])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[21])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
SELECT        SUM(exvat) AS Expr1
FROM            (SELECT        SUM((100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END)) / (100 + vat)) AS exvat
                          FROM            Member.STMEMBERPOS
                          WHERE        (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (revenue = 1) AND (owner_id = @owner_id OR
                                                    @owner_id = 0) AND (revenue_id = @revenue_id)
                          UNION ALL
                          SELECT        SUM((100 * amount2) / (100 + vat2)) AS exvat
                          FROM            Member.STMEMBERPOS AS STMEMBERPOS_1
                          WHERE        (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (revenue = 1) AND (owner_id = @owner_id OR
                                                   @owner_id = 0) AND (revenue_id = @revenue_id)
                          UNION ALL
                          SELECT        SUM((100 * amount3) / (100 + vat3)) AS exvat
                          FROM            Member.STMEMBERPOS AS STMEMBERPOS_2
                          WHERE        (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (revenue = 1) AND (owner_id = @owner_id OR
                                                   @owner_id = 0) AND (revenue_id = @revenue_id)) AS a;
ELSE
SELECT        SUM(exvat) AS Expr1
FROM            (SELECT        SUM((100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END)) / (100 + vat)) AS exvat
                          FROM            Member.STMEMBERPOS
                          WHERE        (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (revenue = 1) AND (owner_id = @owner_id) AND (revenue_id = @revenue_id)
                          UNION ALL
                          SELECT        SUM((100 * amount2) / (100 + vat2)) AS exvat
                          FROM            Member.STMEMBERPOS AS STMEMBERPOS_1
                          WHERE        (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (revenue = 1) AND (owner_id = @owner_id) AND (revenue_id = @revenue_id)
                          UNION ALL
                          SELECT        SUM((100 * amount3) / (100 + vat3)) AS exvat
                          FROM            Member.STMEMBERPOS AS STMEMBERPOS_2
                          WHERE        (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (revenue = 1) AND (owner_id = @owner_id) AND (revenue_id = @revenue_id)) AS a;";
            ((global::System.Data.IDbCommand)(this._commandCollection[21])).CommandType = global::System.Data.CommandType.Text;
            // Date-typed bounds, as in slot 20, so whole days count at both ends.
            this._commandCollection[21].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[21].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[21].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The parameter order differs from slot 20 (owner before revenue), which has no
            // effect, since binding is by name.
            this._commandCollection[21].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 22 sums the revenue lines not yet paid and not credited, meaning pay_id NULL or
            // 0 and no credit_sequence_no. Its bounds are datetime, so the midnight rule of slot
            // 13 applies to @d1.
            this._commandCollection[22] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[22])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[22])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
SELECT     SUM(amount)
FROM         Member.STMEMBERPOS
WHERE     (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id is null or pay_id = 0)
and credit_sequence_no is null
and (owner_id = @owner_id  or  @owner_id=0)
and revenue = 1;
ELSE
SELECT     SUM(amount)
FROM         Member.STMEMBERPOS
WHERE     (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and (pay_id is null or pay_id = 0)
and credit_sequence_no is null
and (owner_id = @owner_id)
and revenue = 1;";
            ((global::System.Data.IDbCommand)(this._commandCollection[22])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[22].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[22].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[22].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 23 sums all credited revenue lines in the range, over every revenue_id and
            // payment; slot 19 filters the same lines further by revenue_id.
            this._commandCollection[23] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[23])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[23])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and credit_sequence_no is not null
and (owner_id = @owner_id or  @owner_id=0)
and revenue = 1;
ELSE
SELECT     SUM(amount) AS Expr1
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and credit_sequence_no is not null
and (owner_id = @owner_id)
and revenue = 1;";
            ((global::System.Data.IDbCommand)(this._commandCollection[23])).CommandType = global::System.Data.CommandType.Text;
            // Pass @d1 at midnight. Any later time drops the whole first day, since each line is
            // compared by its date lifted to midnight.
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.DateTime, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 24 gives the VAT-exclusive amount of uncredited revenue lines paid with one
            // pay_id, using the same three-part split and 100 / (100 + rate) as slot 21. Lines
            // with a credit_sequence_no are left out; slot 25 covers them.
            this._commandCollection[24] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[24])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[24])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
select sum(exvat) from
(SELECT     SUM( 100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) / (100 + vat)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id or @owner_id  = 0)
and pay_id = @pay_id
and (credit_sequence_no is null)
union all
SELECT     SUM( 100 * amount2 / (100 + vat2)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id or @owner_id  = 0)
and pay_id = @pay_id
and (credit_sequence_no is null)
union all
SELECT     SUM( 100 * amount3 / (100 + vat3)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id or @owner_id  = 0)
and pay_id = @pay_id
and (credit_sequence_no is null)) as a;
ELSE
select sum(exvat) from
(SELECT     SUM( 100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) / (100 + vat)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id)
and pay_id = @pay_id
and (credit_sequence_no is null)
union all
SELECT     SUM( 100 * amount2 / (100 + vat2)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id)
and pay_id = @pay_id
and (credit_sequence_no is null)
union all
SELECT     SUM( 100 * amount3 / (100 + vat3)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id)
and pay_id = @pay_id
and (credit_sequence_no is null)) as a;";
            ((global::System.Data.IDbCommand)(this._commandCollection[24])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[24].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[24].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[24].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Plain equality on pay_id: unlike slots 16 to 18, @pay_id = 0 does not gather lines
            // with a NULL pay_id, and NULL matches nothing. Example: for lines with pay_id NULL
            // and 0, @pay_id = 0 counts only the 0 line.
            this._commandCollection[24].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 25 gives the VAT-exclusive amount of credited revenue lines across all
            // payments, with the split and formula of slot 21. Adding slot 24 over every pay_id to
            // this total leaves out uncredited lines whose pay_id is NULL, because slot 24 never
            // matches them.
            this._commandCollection[25] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[25])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[25])).CommandText = @"-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
-- club's own rows instead of scanning those of every club. All clubs: the original statement.
IF @owner_id = 0
select sum(exvat) from
(SELECT     SUM( 100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) / (100 + vat)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id or @owner_id  = 0)
and (credit_sequence_no is not null)
union all
SELECT     SUM( 100 * amount2 / (100 + vat2)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id or @owner_id  = 0)
and (credit_sequence_no is not null)
union all
SELECT     SUM( 100 * amount3 / (100 + vat3)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id or @owner_id  = 0)
and (credit_sequence_no is not null)) as a;
ELSE
select sum(exvat) from
(SELECT     SUM( 100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) / (100 + vat)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id)
and (credit_sequence_no is not null)
union all
SELECT     SUM( 100 * amount2 / (100 + vat2)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id)
and (credit_sequence_no is not null)
union all
SELECT     SUM( 100 * amount3 / (100 + vat3)) AS exvat
FROM         Member.STMEMBERPOS
WHERE   (CONVERT(date, created_on) BETWEEN @d1 AND @d2)
and revenue = 1
and (owner_id = @owner_id)
and (credit_sequence_no is not null)) as a;";
            ((global::System.Data.IDbCommand)(this._commandCollection[25])).CommandType = global::System.Data.CommandType.Text;
            // Date bounds, so whole boundary days count.
            this._commandCollection[25].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d1", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[25].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@d2", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[25].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 26 sums amount for one owner from the day of @date onward, with no upper bound,
            // over every line whatever its revenue bit, credit or payment. It has no @owner_id = 0
            // case, so 0 reaches only lines stored with owner 0. convert(date, @date) leaves a
            // Date parameter unchanged.
            this._commandCollection[26] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[26])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[26])).CommandText = @"select sum(amount) from member.stmemberpos
where 
convert(date, created_on) >=convert(date, @date)
and owner_id = @owner_id";
            ((global::System.Data.IDbCommand)(this._commandCollection[26])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[26].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@date", global::System.Data.SqlDbType.Date, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Equality only, so there is no all-owners value here.
            this._commandCollection[26].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Slot 27 rewrites the editable fields of one line found by pos_sequence_id.
            // created_on, owner_id, member_id, the VAT columns and amount2/amount3 are not
            // touched, so the line's VAT split stays as stored even when amount changes. Example:
            // a line stored as amount 100 with amount2 30 at vat2 6, updated to amount 80, shows
            // 50 at vat in the sums.
            this._commandCollection[27] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[27])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[27])).CommandText = @"UPDATE    Member.STMEMBERPOS
SET              amount = @amount, pay_id = @pay_id, pos_point_id = @pos_point_id, item_id = @item_id, item_name = @item_name, quantity = @quantity, 
                      note = @note, revenue = @revenue, sub_pay_sequence = @sub_pay_sequence, revenue_id = @revenue_id, invoice_id = @invoice_id
WHERE     (pos_sequence_id = @pos_sequence_id)";
            ((global::System.Data.IDbCommand)(this._commandCollection[27])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_point_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_point_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "item_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_name", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "item_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@quantity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "quantity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_pay_sequence", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "sub_pay_sequence", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@invoice_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "invoice_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The key is bound to the Original row version, and the other eleven parameters to
            // Current.
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_sequence_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Slot 28 rewrites a line's amounts and full VAT split, plus its date, owner, payment
            // and item name, keyed on pos_sequence_id. amount2 and amount3 go through NULLIF as in
            // the insert, so 0 clears them. member_id, item_id, note, created_by and extra_info
            // are among the columns left as stored.
            this._commandCollection[28] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[28])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[28])).CommandText = @"UPDATE       Member.STMEMBERPOS
SET                amount = @amount, created_on = @created_on, pay_id = @pay_id, item_name = @item_name, quantity = @quantity, revenue = @revenue, revenue_id = @revenue_id, owner_id = @owner_id, vat = @vat, 
                         invoice_id = @invoice_id, pos_point_id = @pos_point_id, amount1 =@amount1 ,amount2 =NULLIF(@amount2, 0), vat2 =@vat2, amount3 =NULLIF(@amount3, 0), vat3 =@vat3
WHERE        (pos_sequence_id = @pos_sequence_id)";
            ((global::System.Data.IDbCommand)(this._commandCollection[28])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_name", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "item_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@quantity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "quantity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @vat is declared here with precision 4 and scale 2, so two digits before the point,
            // up to 99.99; the other VAT parameters in this class use precision 5.
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 5, global::System.Data.ParameterDirection.Input, 4, 2, "vat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@invoice_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "invoice_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_point_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_point_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount1", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // A 0 here clears amount2 to NULL through NULLIF, while the vat2 passed alongside is
            // written as given.
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount2", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat2", global::System.Data.SqlDbType.Decimal, 5, global::System.Data.ParameterDirection.Input, 5, 2, "vat2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount3", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 5, 2, "vat3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_sequence_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Slot 29 is the broadest update, covering member, amounts, date, texts, owner,
            // payment and the full VAT split of one line, keyed on @id. It leaves item_id,
            // sub_pay_sequence, bill_id, set_sequence_no and cal_id as stored. amount2 and amount3
            // pass through NULLIF as in the insert.
            this._commandCollection[29] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[29])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[29])).CommandText = "UPDATE [Member].[STMEMBERPOS] SET [member_id] = @member_id, [amount] = @amount" +
                ", [created_on] = @created_on, [pay_id] = @pay_id, [pos_point_id] = @pos_point_id" +
                ",[item_name] = @item_name, [quantity] = @quantity, [note] = @note, [created_by] " +
                "= @created_by, [revenue] = @revenue, [revenue_id] = @revenue_id, [vat] = @vat, [e" +
                "xtra_info] = @extra_info, [owner_id] = @owner_id, [invoice_id] = @invoice_id, [a" +
                "mount1] = @amount1, [amount2] = NULLIF(@amount2, 0), [vat2] = @vat2, [amount3] =" +
                " NULLIF(@amount3, 0), [vat3] = @vat3 WHERE pos_sequence_id = @id";
            ((global::System.Data.IDbCommand)(this._commandCollection[29])).CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // created_on can be moved by this update, which shifts the line into another day for
            // every date-filtered read and sum.
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pay_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pay_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_point_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_point_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // item_name is sized 250 here but 50 in slots 12, 27 and 28, so this update sends up
            // to 250 characters where those send 50.
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@item_name", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "item_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@quantity", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "quantity", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // created_by is sized 100 here against 50 in the insert, and SqlClient cuts longer
            // input to Size before sending.
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_by", global::System.Data.SqlDbType.NVarChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "created_by", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "revenue_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat", global::System.Data.SqlDbType.Decimal, 5, global::System.Data.ParameterDirection.Input, 5, 2, "vat", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@extra_info", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "extra_info", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@invoice_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "invoice_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount1", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount2", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "amount2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat2", global::System.Data.SqlDbType.Decimal, 5, global::System.Data.ParameterDirection.Input, 5, 2, "vat2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@amount3", global::System.Data.SqlDbType.Money, 0, global::System.Data.ParameterDirection.Input, 0, 0, "amount3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@vat3", global::System.Data.SqlDbType.Decimal, 0, global::System.Data.ParameterDirection.Input, 5, 2, "vat3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The key placeholder is @id, not @pos_sequence_id as in slots 3, 14, 27, 28 and 30;
            // it maps to pos_sequence_id with the Original row version.
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            // Slot 30 changes only the revenue bit and bank_date of one line. Setting revenue to
            // false takes the line out of the sums that test revenue = 1 (slots 13 and 17 to 25),
            // while the coupon sums and slot 26 still count it.
            this._commandCollection[30] = new global::Microsoft.Data.SqlClient.SqlCommand();
            ((global::System.Data.IDbCommand)(this._commandCollection[30])).Connection = this.Connection;
            ((global::System.Data.IDbCommand)(this._commandCollection[30])).CommandText = @"UPDATE    Member.STMEMBERPOS
SET           revenue = @revenue, bank_date = @bank_date
WHERE     (pos_sequence_id = @pos_sequence_id)";
            ((global::System.Data.IDbCommand)(this._commandCollection[30])).CommandType = global::System.Data.CommandType.Text;
            // DBNull.Value here leaves the line outside both the revenue = 1 and the revenue = 0
            // tests, such as the one in slot 10.
            this._commandCollection[30].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@revenue", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "revenue", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // bank_date is written as sent, with no NULLIF, so DBNull.Value is the way to clear
            // it.
            this._commandCollection[30].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@bank_date", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "bank_date", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[30].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@pos_sequence_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "pos_sequence_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
    }
}
#pragma warning restore 1591
