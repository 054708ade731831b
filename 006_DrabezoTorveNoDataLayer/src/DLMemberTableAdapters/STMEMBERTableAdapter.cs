/*
 * Builds the full set of SQL statements that the member table adapter can run against
 * Member.STMEMBER, from full-row reads and counts to single-column updates, inserts and deletes.
 * One method fills an indexed array of 44 SqlCommand objects. Each is bound to the adapter's
 * Connection as it stands when the method runs and gets literal T-SQL text plus typed input
 * parameters whose values start out null. Callers pick a command by slot number, assign parameter
 * values and then execute it, so slot numbers and parameter names are the contract with the rest
 * of the adapter. Nothing is executed here; the array is the only state written.
 */
namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    [global::System.ComponentModel.DesignerAttribute("Microsoft.VSDesigner.DataSource.Design.TableAdapterDesigner, Microsoft.VSDesigner" +
        ", Version=10.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.TableAdapter")]
    public partial class STMEMBERTableAdapter : global::System.ComponentModel.Component {
        /// <summary>
        /// Fills the adapter's command array in one pass and replaces any earlier array; it opens
        /// no connection and sends no SQL. Each command stores the reference that Connection
        /// returns at this moment, so the adapter's connection must be resolvable before this runs.
        /// The slots fall into groups: full-row reads (0, 13, 14, 16), counts and aggregates that
        /// return one value, lookups that return one column, and write statements.
        /// DebuggerNonUserCode makes the debugger step over the body by default.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        private void InitCommandCollection() {
            // The array length must equal the highest slot used plus one. Slots 0 through 43 are
            // each assigned below, so a new command means growing this size and appending at index
            // 44. Inserting one mid-array would shift every later slot that callers reach by
            // number.
            this._commandCollection = new global::Microsoft.Data.SqlClient.SqlCommand[44];
            this._commandCollection[0] = new global::Microsoft.Data.SqlClient.SqlCommand();
            // Every command in the array is tied to this same connection object, so all of them
            // share its open or closed state.
            this._commandCollection[0].Connection = this.Connection;
            // Slot 0 reads every member row with no filter and lists the columns in table order.
            // The picture column is absent here and from every other row-returning select in this
            // method, so filled rows never carry image bytes; those travel only through slots 22
            // and 38.
            this._commandCollection[0].CommandText = @"SELECT        member_id, name, surname, street, city, zip, birthday, created_on, telephone_nbr, mobile_nbr, email_address, note, barcode, male, last_visit, credit, fin_dom_nbr, fin_account_nbr, fin_company, fin_vat_nbr, owner, password, 
                         created_by, last_web_session, block_reservations_end, count_visits, info_1, info_2, info_3, info_4, info_5, status_id, block, block_message, lang_id, message, message_type, message_end, points, reminder, first_sepa, 
                         sepa_mandate_id, sepa_signature, national_id, newsletter, company_name, parent_member_id, interfaced_member_id, info_6, info_7, info_8, info_9, info_10, country_code, fb_id, last_app_session, app_os_info, salt, 
                         sepa_amendment, tgs_interface_status, sportmed_number, company_address, company_city, company_zip, Guid, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_20, online_status, 
                         online_activated, settings, length, last_modified, picture_hash, webshop_id, company_email, retention_status_id, mobile_validated, email_validated, sepa_mandate_status, sepa_mandate_code, 
                         sepa_mandate_status_timestamp, terms_agreement, tgs_user_id, company_info, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_30
FROM            Member.STMEMBER";
            // Text type sends the string as a batch to run as written, not as a stored procedure
            // name. Every command in this method uses it, which is what allows the DECLARE plus
            // SELECT batches in later slots.
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[1] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[1].Connection = this.Connection;
            // Slot 1 counts active members of one gender. The owner test has two modes. A nonzero
            // @owner_id counts only that owner. @owner_id = 0 counts members whose owner appears
            // in General.STDBPROFILE with active = 1. For example, owner 7 counts rows with owner
            // 7, while owner 0 with active profiles for owners 2 and 5 counts rows of owners 2 and
            // 5 together. COUNT(*) yields 0, not NULL, when nothing matches.
            this._commandCollection[1].CommandText = @"SELECT COUNT(*) AS Expr1
FROM Member.STMEMBER
WHERE male = @gender and  (owner=@owner_id or (@owner_id = 0 and owner IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1))) 
and is_active = 1
";
            this._commandCollection[1].CommandType = global::System.Data.CommandType.Text;
            // The value stays null until the caller sets it. The source column and DataRowVersion
            // arguments only matter when a DataAdapter pulls values from a DataRow; a command run
            // directly sends whatever Value holds. @gender is typed Int and compared with the male
            // column, while slot 3 types its gender parameter as Bit.
            this._commandCollection[1].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@gender", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "male", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[1].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[2] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[2].Connection = this.Connection;
            // Slot 2 counts active members for one owner or, with @owner_id = 0, across all
            // owners. It skips the profile check that slot 1 applies, so for a zero owner the two
            // totals can differ.
            this._commandCollection[2].CommandText = "SELECT COUNT(*) AS Expr1\r\nFROM Member.STMEMBER\r\nWHERE (owner=@owner_id or @owner_" +
                "id = 0)\r\nand is_active = 1";
            this._commandCollection[2].CommandType = global::System.Data.CommandType.Text;
            // Only @owner_id is bound; a value of 0 switches the owner test off entirely.
            this._commandCollection[2].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[3] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[3].Connection = this.Connection;
            // Slot 3 counts members of one gender, for one owner or all when @owner_id is 0, who
            // hold a payment row for @sub_id that covers today, or whose parent member holds one.
            // Dates are compared after conversion to date, so a subscription ending today still
            // counts, and a NULL sub_end is treated as open-ended. Subscriptions of sub_type 3 are
            // left out. Because the test uses IN, a member with several qualifying payments counts
            // once. A qualifying parent with two child members gives 3 if all three pass the
            // gender and owner filters.
            this._commandCollection[3].CommandText = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();
SELECT COUNT(*) AS Expr1
FROM Member.STMEMBER
WHERE (male = @male) and (owner=@owner_id or @owner_id = 0) and ((member_id IN
(SELECT distinct member_id FROM Member.STMEMBERPAY P1, member.stsub S1
 WHERE p1.sub_id = @sub_id and P1.sub_id = S1.sub_id and is_member_active = 1 and S1.sub_type <> 3 and (convert(date, @clubnow)>= P1.sub_begin And (convert(date, @clubnow)<=P1.sub_end or P1.sub_end is null)))
or 
(parent_member_id IN (SELECT distinct member_id
                      FROM Member.STMEMBERPAY P1, member.stsub S1
                      WHERE p1.sub_id = @sub_id and P1.sub_id = S1.sub_id and is_member_active = 1 and S1.sub_type <> 3 and (convert(date, @clubnow)>= P1.sub_begin And (convert(date, @clubnow)<=P1.sub_end or P1.sub_end is null))))))";
            this._commandCollection[3].CommandType = global::System.Data.CommandType.Text;
            // @male is a Bit here, so the caller passes a boolean or 0/1. Gender and owner are
            // tested on the outer query only, so a child is counted by its own gender and owner
            // even when its match comes through the parent's payment.
            this._commandCollection[3].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@male", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "male", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[3].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @sub_id has an empty source column, so no DataRow column can feed it, and it needs
            // an explicit value before execution.
            this._commandCollection[3].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sub_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[4] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[4].Connection = this.Connection;
            // Slot 4 uses the same member-or-parent test as slot 3, but it accepts any
            // subscription of sub_type 2 instead of one @sub_id and has no gender filter. A
            // payment that began today counts; one whose sub_end was yesterday does not. As
            // before, @owner_id 0 means every owner.
            this._commandCollection[4].CommandText = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();
SELECT COUNT(*) AS Expr1
FROM Member.STMEMBER
WHERE (owner =@owner_id or @owner_id = 0) and ((member_id IN
(SELECT distinct member_id FROM Member.STMEMBERPAY P1, member.stsub S1
 WHERE P1.sub_id = S1.sub_id and is_member_active = 1 and S1.sub_type = 2 and (convert(date, @clubnow)>= P1.sub_begin And (convert(date, @clubnow)<=P1.sub_end or P1.sub_end is null)))
or 
(parent_member_id IN (SELECT distinct member_id
FROM Member.STMEMBERPAY P1, member.stsub S1
WHERE P1.sub_id = S1.sub_id and is_member_active = 1 and S1.sub_type = 2 and (convert(date, @clubnow)>= P1.sub_begin And (convert(date, @clubnow)<=P1.sub_end or P1.sub_end is null))))))";
            this._commandCollection[4].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[4].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[5].Connection = this.Connection;
            // Slot 5 counts active members whose app_os_info equals @app_os_info. Plain equality
            // means rows with NULL app_os_info are never counted, and passing NULL as the
            // parameter gives 0 rather than counting those rows. The NVarChar size of 20 caps the
            // text sent for comparison.
            this._commandCollection[5].CommandText = "SELECT COUNT(*) AS Expr1\r\nFROM Member.STMEMBER\r\nWHERE (owner=@owner_id or @owner_" +
                "id = 0)\r\nand is_active = 1\r\nand app_os_info = @app_os_info";
            this._commandCollection[5].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[5].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[5].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@app_os_info", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "app_os_info", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[6] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[6].Connection = this.Connection;
            // Slot 6 counts active members whose last_visit is at or after @date. @date is a
            // DateTime, so its time part matters: midnight counts the whole day, while noon skips
            // that day's morning visits. Members with no recorded last_visit never count.
            this._commandCollection[6].CommandText = "SELECT COUNT(*) FROM Member.STMEMBER\r\nwhere \r\n(owner = @owner_id  or @owner_id" +
                " = 0)\r\nand is_active = 1\r\nand last_visit >= @date";
            this._commandCollection[6].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[6].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // If Value is left null, SqlClient treats the parameter as not supplied and execution
            // fails. DBNull.Value instead makes the comparison unknown for every row, so the count
            // is 0.
            this._commandCollection[6].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@date", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_visit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[7] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[7].Connection = this.Connection;
            // Slot 7 counts the members that name @member_id as their parent. It has no owner or
            // activity filter, so a member with no dependents gives 0.
            this._commandCollection[7].CommandText = "SELECT COUNT(*) FROM member.STMEMBER where parent_member_id = @member_id";
            this._commandCollection[7].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[7].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "parent_member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[8] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[8].Connection = this.Connection;
            // Slot 8 counts members created on or after @date, for one owner or all owners when
            // @owner_id is 0, who have a current subscription row, not of sub_type 3, that passes
            // the visit test. The visit test passes when max_visits and max_visits_left are both
            // NULL or 0, or when max_visits_left is above 0. For example, 10 visits with 3 left
            // counts, 10 with 0 left does not, and 0 with NULL left counts. Unlike slot 6, there
            // is no is_active filter.
            this._commandCollection[8].CommandText = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
-- OPTION (RECOMPILE): with @clubnow unknown at compile time SQL Server guessed the date range and scanned
-- (Harborview Gym 4k/28k reads instead of 0.6k/1.1k); the query runs rarely, so a compile per call is cheap.
DECLARE @clubnow datetime = dbo.datenow();
SELECT COUNT(*) FROM Member.STMEMBER
where 
(owner = @owner_id  or @owner_id = 0) and
member_id IN (
select member_id from Member.stmemberpay where sub_type <> 3 and
((convert(date, @clubnow) between convert(date, sub_begin) and convert(date, sub_end)) 
OR (convert(date, @clubnow) >=  convert(date, sub_begin) and convert(date, sub_end) is null))
AND (((max_visits IS NULL or max_visits = 0) AND (max_visits_LEFT IS NULL or max_visits_LEFT = 0)) OR max_visits_left > 0))
AND (convert(date, created_on) >= @date)
OPTION (RECOMPILE)";
            this._commandCollection[8].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[8].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @date is typed Date and compared with created_on converted to date, so the time of
            // creation is ignored and a member created late on @date is included. The empty source
            // column means the caller must set the value directly.
            this._commandCollection[8].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@date", global::System.Data.SqlDbType.Date, 8, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[9] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[9].Connection = this.Connection;
            // Slot 9 counts members with the given status_id across all owners. There is no
            // is_active or owner filter, so inactive members and every owner are included.
            this._commandCollection[9].CommandText = "SELECT COUNT(*) FROM member.STMEMBER\r\nwhere status_id = @status_id";
            this._commandCollection[9].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[9].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@status_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "status_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[10] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[10].Connection = this.Connection;
            // Slot 10 has no WHERE clause, so executing it removes every row of Member.STMEMBER.
            // ExecuteNonQuery returns the number of rows deleted.
            this._commandCollection[10].CommandText = "DELETE FROM Member.STMEMBER";
            this._commandCollection[10].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[11] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[11].Connection = this.Connection;
            // Slot 11 deletes members by key and reports how many rows were removed, 0 when no row
            // has that id. Callers can therefore tell a missing member from a completed delete.
            this._commandCollection[11].CommandText = "DELETE FROM [Member].[STMEMBER] WHERE [member_id] = @Original_member_id";
            this._commandCollection[11].CommandType = global::System.Data.CommandType.Text;
            // Through a DataAdapter the value comes from DataRowVersion.Original. A row whose key
            // was edited in memory is therefore deleted under the key it was loaded with.
            this._commandCollection[11].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@Original_member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[12] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[12].Connection = this.Connection;
            // Slot 12 is an existence check that returns 0 when no member has @member_id; any
            // nonzero result means the id is already in use.
            this._commandCollection[12].CommandText = "SELECT COUNT(*) FROM Member.STMEMBER where member_id = @member_id";
            this._commandCollection[12].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[12].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[13] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[13].Connection = this.Connection;
            // Slot 13 returns the full column set for a single member, or no row for an unknown
            // id. The columns are listed alphabetically rather than in slot 0's order. Filling a
            // DataTable maps result columns by name, so the order has no effect on the filled row.
            this._commandCollection[13].CommandText = @"SELECT Guid, app_os_info, barcode, birthday, block, block_message, block_reservations_end, city, company_address, company_city, company_email, company_info, company_name, company_zip, count_visits, country_code, created_by, created_on, credit, email_address, email_validated, fb_id, fin_account_nbr, fin_company, fin_dom_nbr, fin_vat_nbr, first_sepa, info_1, info_10, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_2, info_20, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_3, info_30, info_4, info_5, info_6, info_7, info_8, info_9, interfaced_member_id, lang_id, last_app_session, last_modified, last_visit, last_web_session, length, male, member_id, message, message_end, message_type, mobile_nbr, mobile_validated, name, national_id, newsletter, note, online_activated, online_status, owner, parent_member_id, password, picture_hash, points, reminder, retention_status_id, salt, sepa_amendment, sepa_mandate_code, sepa_mandate_id, sepa_mandate_status, sepa_mandate_status_timestamp, sepa_signature, settings, sportmed_number, status_id, street, surname, telephone_nbr, terms_agreement, tgs_interface_status, tgs_user_id, webshop_id, zip FROM Member.STMEMBER WHERE (member_id = @member_id)";
            this._commandCollection[13].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[13].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[14] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[14].Connection = this.Connection;
            // Slot 14 returns every member whose parent_member_id equals the argument, with the
            // same column list as slot 13; it is the row-returning partner of the count in slot 7.
            // A NULL argument matches nothing, since = NULL is never true.
            this._commandCollection[14].CommandText = @"SELECT Guid, app_os_info, barcode, birthday, block, block_message, block_reservations_end, city, company_address, company_city, company_email, company_info, company_name, company_zip, count_visits, country_code, created_by, created_on, credit, email_address, email_validated, fb_id, fin_account_nbr, fin_company, fin_dom_nbr, fin_vat_nbr, first_sepa, info_1, info_10, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_2, info_20, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_3, info_30, info_4, info_5, info_6, info_7, info_8, info_9, interfaced_member_id, lang_id, last_app_session, last_modified, last_visit, last_web_session, length, male, member_id, message, message_end, message_type, mobile_nbr, mobile_validated, name, national_id, newsletter, note, online_activated, online_status, owner, parent_member_id, password, picture_hash, points, reminder, retention_status_id, salt, sepa_amendment, sepa_mandate_code, sepa_mandate_id, sepa_mandate_status, sepa_mandate_status_timestamp, sepa_signature, settings, sportmed_number, status_id, street, surname, telephone_nbr, terms_agreement, tgs_interface_status, tgs_user_id, webshop_id, zip FROM Member.STMEMBER WHERE (parent_member_id = @parent_member_id)";
            this._commandCollection[14].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[14].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@parent_member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "parent_member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[15] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[15].Connection = this.Connection;
            // Slot 15 lists email domains shared by more than five members. For each address
            // containing '@', it takes up to 100 characters after the first '@' from the
            // uppercased address, so case variants group together. If '@' is at position 4, the
            // domain starts at position 5. A domain with 6 or more rows is kept and one with 5 is
            // dropped, and the most common domain comes first. There are no parameters and no
            // owner filter.
            this._commandCollection[15].CommandText = @"select substring(upper(email_address), charindex('@', email_address) + 1, 100)
from member.stmember
where email_address like('%@%')
group by substring(upper(email_address), charindex('@', email_address) + 1, 100)
having count(*) > 5
order by count(*)  desc";
            this._commandCollection[15].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[16] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[16].Connection = this.Connection;
            // Slot 16 returns full rows for members whose sepa_mandate_status is exactly 4. It
            // covers all owners and takes no parameters; slot 39 is the statement that writes this
            // status.
            this._commandCollection[16].CommandText = @"SELECT Guid, app_os_info, barcode, birthday, block, block_message, block_reservations_end, city, company_address, company_city, company_email, company_info, company_name, company_zip, count_visits, country_code, created_by, created_on, credit, email_address, email_validated, fb_id, fin_account_nbr, fin_company, fin_dom_nbr, fin_vat_nbr, first_sepa, info_1, info_10, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_2, info_20, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_3, info_30, info_4, info_5, info_6, info_7, info_8, info_9, interfaced_member_id, lang_id, last_app_session, last_modified, last_visit, last_web_session, length, male, member_id, message, message_end, message_type, mobile_nbr, mobile_validated, name, national_id, newsletter, note, online_activated, online_status, owner, parent_member_id, password, picture_hash, points, reminder, retention_status_id, salt, sepa_amendment, sepa_mandate_code, sepa_mandate_id, sepa_mandate_status, sepa_mandate_status_timestamp, sepa_signature, settings, sportmed_number, status_id, street, surname, telephone_nbr, terms_agreement, tgs_interface_status, tgs_user_id, webshop_id, zip FROM Member.STMEMBER WHERE (sepa_mandate_status = 4)";
            this._commandCollection[16].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[17] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[17].Connection = this.Connection;
            // Slot 17 resolves a barcode to a member id. When several members share the barcode,
            // MAX returns the highest id. When none has it, MAX returns one NULL row, which
            // ExecuteScalar hands back as DBNull.Value rather than null.
            this._commandCollection[17].CommandText = "SELECT max(member_id) FROM Member.STMEMBER WHERE (barcode = @barcode)";
            this._commandCollection[17].CommandType = global::System.Data.CommandType.Text;
            // The 50-character size matches the barcode parameter of the insert and the profile
            // update, so lookups send at most the length those statements write.
            this._commandCollection[17].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@barcode", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "barcode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[18] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[18].Connection = this.Connection;
            // Slot 18 also resolves a barcode to the highest matching id. Each side of the UNION
            // yields the same maximum, UNION reduces them to one row, and the outer MAX returns
            // it. With no matching barcode, both sides yield NULL and the result reads as
            // DBNull.Value. Unlike slot 17's parameter, this one has no source column.
            this._commandCollection[18].CommandText = @"select max(a.b) as member_id from 
(SELECT max(member_id) b FROM Member.STMEMBER WHERE (barcode = @barcode)
union
SELECT max(member_id) b FROM Member.STMEMBER WHERE (barcode = @barcode))  a";
            this._commandCollection[18].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[18].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@barcode", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[19] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[19].Connection = this.Connection;
            // Slot 19 picks one member for an email address and prefers the most recent
            // last_visit. A descending sort puts NULL last_visit values at the end, so a member
            // who never visited is chosen only when no other match exists; ties leave the choice
            // to the server. With no match there is no row, and ExecuteScalar returns null, not
            // DBNull.Value.
            this._commandCollection[19].CommandText = "SELECT TOP (1) member_id FROM Member.STMEMBER WHERE (email_address = @email) ORDE" +
                "R BY last_visit DESC";
            this._commandCollection[19].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[19].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@email", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "email_address", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[20] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[20].Connection = this.Connection;
            // Slot 20 proposes the next member id as one more than the current maximum across all
            // owners; with 1500 as the highest id, it returns 1501. On an empty table, MAX is NULL
            // and NULL + 1 stays NULL, so the result is DBNull.Value.
            this._commandCollection[20].CommandText = "SELECT MAX(member_id) + 1 FROM Member.STMEMBER";
            this._commandCollection[20].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[21] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[21].Connection = this.Connection;
            // Slot 21 does the same within one owner's id range: one more than that owner's
            // largest id at or above @min_member_id. With @min_member_id 20000 and a highest id of
            // 20417, it returns 20418. If the owner has no id from 20000 up, the result is NULL
            // even when lower ids exist. Other owners' ids in the same range are not considered.
            this._commandCollection[21].CommandText = "SELECT MAX(member_id) + 1 FROM Member.STMEMBER where member_id >= @min_member_id" +
                "\r\nand owner = @owner_id";
            this._commandCollection[21].CommandType = global::System.Data.CommandType.Text;
            // Both parameters must be set. With @owner_id 0, only rows stored with owner 0
            // qualify, since this query has no zero wildcard.
            this._commandCollection[21].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@min_member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[21].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[22] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[22].Connection = this.Connection;
            // Slot 22 fetches only the picture bytes for one member. ExecuteScalar yields null
            // when the id is unknown and DBNull.Value when the member exists without a picture, so
            // callers must handle both.
            this._commandCollection[22].CommandText = "SELECT picture FROM Member.STMEMBER WHERE (member_id = @member_id)";
            this._commandCollection[22].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[22].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[23].Connection = this.Connection;
            // Slot 23 inserts a member with an explicit member_id, so the id must be chosen
            // beforehand, for instance with slot 20 or 21. Columns not listed get whatever the
            // table defines on insert; these include picture, password, salt, the sepa_mandate
            // fields, the company fields and last_modified. Each listed column has a parameter of
            // the same name in VALUES.
            this._commandCollection[23].CommandText = @"INSERT INTO Member.STMEMBER
                         (member_id, name, surname, street, city, zip, birthday, created_on, telephone_nbr, mobile_nbr, email_address, note, barcode, male, last_visit, credit, created_by, block_reservations_end, count_visits, info_1, info_2, info_3, 
                         info_4, info_5, status_id, lang_id, points, national_id, owner, newsletter, parent_member_id, info_6, info_7, info_8, info_9, info_10, sepa_amendment, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19,
                          info_20, country_code, retention_status_id,info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29,info_30)
VALUES        (@member_id,@name,@surname,@street,@city,@zip,@birthday,@created_on,@telephone_nbr,@mobile_nbr,@email_address,@note,@barcode,@male,@last_visit,@credit,@created_by,@block_reservations_end,@count_visits,@info_1,@info_2,@info_3,@info_4,@info_5,@status_id,@lang_id,@points,@national_id,@owner,@newsletter,@parent_member_id,@info_6,@info_7,@info_8,@info_9,@info_10,@sepa_amendment,@info_11,@info_12,@info_13,@info_14,@info_15,@info_16,@info_17,@info_18,@info_19,@info_20,@country_code,@retention_status_id,@info_21,@info_22,@info_23,@info_24,@info_25,@info_26,@info_27,@info_28,@info_29,@info_30)";
            this._commandCollection[23].CommandType = global::System.Data.CommandType.Text;
            // SqlClient binds these parameters by name, so their order in the collection need not
            // match the VALUES list. A parameter left with a null Value is treated as not supplied
            // and the insert fails; to store SQL NULL, the caller sets DBNull.Value.
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@name", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@surname", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "surname", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@street", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "street", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@city", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "city", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@zip", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "zip", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@birthday", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "birthday", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@telephone_nbr", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "telephone_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@mobile_nbr", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "mobile_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@email_address", global::System.Data.SqlDbType.NVarChar, 500, global::System.Data.ParameterDirection.Input, 0, 0, "email_address", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The size int.MaxValue lets the note carry text of any length, unlike the 50- and
            // 250-character limits on the other text parameters.
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@barcode", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "barcode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @male is declared Int here and in slot 41, so the value goes to the server as an
            // integer, whereas slot 3 reads the same column through a Bit parameter.
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@male", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "male", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@last_visit", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_visit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@credit", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "credit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_by", global::System.Data.SqlDbType.NVarChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "created_by", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@block_reservations_end", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "block_reservations_end", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@count_visits", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "count_visits", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@status_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "status_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@lang_id", global::System.Data.SqlDbType.NVarChar, 5, global::System.Data.ParameterDirection.Input, 0, 0, "lang_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@points", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "points", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@national_id", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "national_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@newsletter", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "newsletter", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@parent_member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "parent_member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_6", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_7", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_8", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_9", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_9", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_10", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_10", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sepa_amendment", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "sepa_amendment", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_11", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_11", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_12", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_12", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_13", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_13", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_14", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_14", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_15", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_15", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_16", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_16", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_17", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_17", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_18", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_18", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_19", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_19", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_20", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_20", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@country_code", global::System.Data.SqlDbType.NVarChar, 3, global::System.Data.ParameterDirection.Input, 0, 0, "country_code", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@retention_status_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "retention_status_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_21", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_21", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_22", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_22", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_23", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_23", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_24", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_24", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_25", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_25", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_26", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_26", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_27", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_27", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_28", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_28", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_29", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_29", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[23].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_30", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_30", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[24] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[24].Connection = this.Connection;
            // Slot 24 adjusts credit on the server in a single statement, so two increments
            // applied at the same time both take effect. A negative @extra_credit subtracts: 12.50
            // plus -2.50 leaves 10.00. If credit is NULL, NULL plus any amount stays NULL, so a
            // missing balance is not started from zero. An unknown id affects 0 rows.
            this._commandCollection[24].CommandText = @"UPDATE Member.STMEMBER
SET credit =credit  +  @extra_credit
WHERE (member_id = @member_id)";
            this._commandCollection[24].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[24].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@extra_credit", global::System.Data.SqlDbType.Money, 8, global::System.Data.ParameterDirection.Input, 0, 0, "credit", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The key parameter uses DataRowVersion.Original, as does every keyed UPDATE in this
            // method. This only affects adapter binding; when the command is run directly, the
            // caller sets the value.
            this._commandCollection[24].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[25] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[25].Connection = this.Connection;
            // Slot 25 returns a member's barcode; the leading space in the text has no effect. An
            // unknown id gives null from ExecuteScalar, and a member without a barcode gives
            // DBNull.Value.
            this._commandCollection[25].CommandText = " select barcode from member.stmember where member_id = @member_id";
            this._commandCollection[25].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[25].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[26] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[26].Connection = this.Connection;
            // Slot 26 returns the lowest member id of one owner, or NULL when the owner has none.
            // Owner 0 is not a wildcard here and matches only rows stored with owner 0. Together
            // with slots 29 and 30, it lets a caller walk one owner's ids in order.
            this._commandCollection[26].CommandText = "SELECT MIN(member_id)  FROM Member.STMEMBER\r\nwhere owner = @owner_id";
            this._commandCollection[26].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[26].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[27] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[27].Connection = this.Connection;
            // Slot 27 finds a member by one string made of surname, a single space and name, so
            // searching for surname X and name Y means passing 'X Y'. Duplicates resolve to the
            // highest id and no match gives NULL. A row with a NULL surname or name never matches,
            // since concatenation with NULL yields NULL under default settings.
            this._commandCollection[27].CommandText = "SELECT        MAX(member_id) AS Expr1\r\nFROM            Member.STMEMBER\r\nWHERE   " +
                "     (surname + \' \' + name = @fullname)";
            this._commandCollection[27].CommandType = global::System.Data.CommandType.Text;
            // @fullname allows 1024 characters, which exceeds two 50-character name parts plus the
            // space. It has no source column and is set directly.
            this._commandCollection[27].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fullname", global::System.Data.SqlDbType.NVarChar, 1024, global::System.Data.ParameterDirection.Input, 0, 0, "", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[28] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[28].Connection = this.Connection;
            // Slot 28 returns the highest member id for @owner, or across all owners when @owner
            // is 0, and NULL when nothing matches. Unlike slot 20, it does not add 1.
            this._commandCollection[28].CommandText = @"SELECT        MAX(member_id) AS Expr1
FROM            Member.STMEMBER
WHERE        (owner = @owner) OR
                         (@owner = 0)";
            this._commandCollection[28].CommandType = global::System.Data.CommandType.Text;
            // This parameter is named @owner rather than @owner_id as in most other slots, so
            // values must be assigned under that name.
            this._commandCollection[28].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[29].Connection = this.Connection;
            // Slot 29 steps forward to the smallest id of the same owner above @member_id. With
            // ids 5, 9 and 14 for that owner, starting from 9 gives 14 and starting from 14 gives
            // NULL. The starting id need not exist, so 10 also gives 14.
            this._commandCollection[29].CommandText = @"select min(member_id) from member.stmember where member_id > @member_id
and owner = @owner_id";
            this._commandCollection[29].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[29].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[30] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[30].Connection = this.Connection;
            // Slot 30 steps backward to the largest id of the owner below @member_id. With the
            // same ids, 9 gives 5 and 5 gives NULL. Like slots 26 and 29, it has no zero-owner
            // wildcard.
            this._commandCollection[30].CommandText = @"select max(member_id) from member.stmember where member_id < @member_id and owner =@owner_id";
            this._commandCollection[30].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[30].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[30].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[31] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[31].Connection = this.Connection;
            // Slot 31 totals credit for one owner, or for all owners when @owner_id is 0. SUM
            // skips NULL credits and returns NULL rather than 0 when no row matches or every
            // matching credit is NULL.
            this._commandCollection[31].CommandText = "SELECT sum (credit) FROM member.STMEMBER where (@owner_id = 0 or owner =@owner_i" +
                "d)";
            this._commandCollection[31].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[31].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[32] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[32].Connection = this.Connection;
            // Slot 32 overwrites the three address columns together and stamps last_modified with
            // @datenow. A DBNull.Value for any address part clears that column, and an id that
            // matches no row changes nothing.
            this._commandCollection[32].CommandText = @"UPDATE Member.STMEMBER SET   street = @street, city = @city, zip = @zip, last_modified = @datenow
WHERE  member_id = @member_id";
            this._commandCollection[32].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[32].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@street", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "street", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[32].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@city", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "city", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[32].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@zip", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "zip", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // Each UPDATE here that sets last_modified takes the timestamp as a DateTime parameter
            // like this one. The stored time therefore comes from the caller's clock and time
            // zone, not the server's.
            this._commandCollection[32].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@datenow", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[32].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[33] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[33].Connection = this.Connection;
            // Slot 33 writes the company details. The parameter @company_vat is stored in the
            // fin_vat_nbr column, not in a company_ column. Unlike the address and profile
            // updates, it does not touch last_modified.
            this._commandCollection[33].CommandText = @"UPDATE       Member.STMEMBER
SET                company_name = @company_name, fin_vat_nbr = @company_vat, company_address = @company_address, company_city = @company_city, company_zip = @company_zip, company_email = @company_email
WHERE        (member_id = @member_id)";
            this._commandCollection[33].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[33].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@company_name", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "company_name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[33].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@company_vat", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "fin_vat_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[33].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@company_address", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "company_address", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[33].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@company_city", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "company_city", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[33].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@company_zip", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "company_zip", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[33].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@company_email", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "company_email", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[33].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[34] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[34].Connection = this.Connection;
            // Slot 34 links a member to an external id held as text, up to 50 characters. It
            // leaves last_modified unchanged, and a row count of 0 means the member id was not
            // found.
            this._commandCollection[34].CommandText = "UPDATE [Member].[STMEMBER] SET interfaced_member_id= @interfaced_member_id WHER" +
                "E [member_id] = @member_id";
            this._commandCollection[34].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[34].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@interfaced_member_id", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "interfaced_member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[34].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[35] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[35].Connection = this.Connection;
            // Slot 35 changes only the language code and the modification stamp. The 5-character
            // size matches the lang_id parameter in slots 23 and 41.
            this._commandCollection[35].CommandText = @"UPDATE Member.STMEMBER
 SET lang_id= @lang_id , last_modified = @datenow WHERE (member_id = @member_id)";
            this._commandCollection[35].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[35].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@lang_id", global::System.Data.SqlDbType.NVarChar, 5, global::System.Data.ParameterDirection.Input, 0, 0, "lang_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @datenow is bound like the other modification stamps and must be set to the intended
            // time; leaving it unset makes execution fail.
            this._commandCollection[35].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@datenow", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[35].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[36] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[36].Connection = this.Connection;
            // Slot 36 stores the length as an integer together with a new last_modified stamp and
            // leaves every other column untouched.
            this._commandCollection[36].CommandText = @"UPDATE  Member.STMEMBER
SET length = @length, last_modified = @datenow
where member_id = @member_id";
            this._commandCollection[36].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[36].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@length", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "length", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[36].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@datenow", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[36].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[37] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[37].Connection = this.Connection;
            // Slot 37 replaces the mobile number and resets mobile_validated to NULL in the same
            // statement, so a validation recorded for the previous number does not carry over.
            // Slot 41 also writes mobile_nbr but leaves mobile_validated as it is.
            this._commandCollection[37].CommandText = @"UPDATE Member.STMEMBER
 SET mobile_nbr = @new_mobile, last_modified = @datenow, mobile_validated = null WHERE (member_id = @member_id)";
            this._commandCollection[37].CommandType = global::System.Data.CommandType.Text;
            // @new_mobile has the same 50-character size as mobile_nbr in slots 23 and 41.
            this._commandCollection[37].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@new_mobile", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "mobile_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[37].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@datenow", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[37].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[38] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[38].Connection = this.Connection;
            // Slot 38 writes the picture, its hash and last_modified in one statement, so no
            // reader sees the new bytes next to the old hash. Passing DBNull.Value for picture and
            // hash clears both.
            this._commandCollection[38].CommandText = "UPDATE Member.STMEMBER SET picture = @new_picture, last_modified = @last_modifie" +
                "d, picture_hash = @picture_hash WHERE member_id = @member_id";
            this._commandCollection[38].CommandType = global::System.Data.CommandType.Text;
            // VarBinary with size int.MaxValue lets the whole image travel in one parameter; the
            // bytes are read back only through slot 22.
            this._commandCollection[38].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@new_picture", global::System.Data.SqlDbType.VarBinary, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "picture", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[38].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@last_modified", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[38].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@picture_hash", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "picture_hash", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[38].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[39] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[39].Connection = this.Connection;
            // Slot 39 writes first_sepa, the mandate id and signature date, the fin_ account
            // fields, sepa_amendment and sepa_mandate_status in one statement. It does not set
            // sepa_mandate_code, sepa_mandate_status_timestamp or last_modified, so those columns
            // keep their values when the status changes here.
            this._commandCollection[39].CommandText = @"UPDATE       Member.STMEMBER
SET                first_sepa = @first_sepa, 
sepa_mandate_id = @sepa_mandate_id, 
sepa_signature = @sepa_signature, 
fin_account_nbr = @fin_account_nbr, 
fin_company = @fin_company,
sepa_amendment = @sepa_amendment,
sepa_mandate_status = @sepa_mandate_status
WHERE        (member_id = @member_id)";
            this._commandCollection[39].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@first_sepa", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "first_sepa", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sepa_mandate_id", global::System.Data.SqlDbType.NVarChar, 35, global::System.Data.ParameterDirection.Input, 0, 0, "sepa_mandate_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sepa_signature", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "sepa_signature", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fin_account_nbr", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "fin_account_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@fin_company", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "fin_company", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sepa_amendment", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "sepa_amendment", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @sepa_mandate_status is an Int, and 4 is the value that slot 16 selects on.
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sepa_mandate_status", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "sepa_mandate_status", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[39].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[40] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[40].Connection = this.Connection;
            // Slot 40 changes only sepa_amendment and leaves the other fields written by slot 39
            // unchanged.
            this._commandCollection[40].CommandText = @"UPDATE       Member.STMEMBER
SET                sepa_amendment= @sepa_amendment
WHERE        (member_id = @member_id)";
            this._commandCollection[40].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[40].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sepa_amendment", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "sepa_amendment", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[40].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[41] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[41].Connection = this.Connection;
            // Slot 41 rewrites the editable profile in one statement. Every column in the SET list
            // takes its parameter's value, so a field the caller does not mean to change must
            // still be passed with its current value; otherwise it is overwritten, with NULL when
            // DBNull.Value is sent. Compared with the insert in slot 23, it leaves last_visit,
            // credit, count_visits, points, sepa_amendment and retention_status_id untouched and
            // adds last_modified.
            this._commandCollection[41].CommandText = @"UPDATE Member.STMEMBER
SET 
    name = @name,
    surname = @surname,
    street = @street,
    city = @city,
    zip = @zip,
    birthday = @birthday,
    telephone_nbr = @telephone,
    mobile_nbr = @mobile_nbr,
    email_address = @email,
    note = @note,
    male = @male,
    barcode = @barcode,
    created_on = @created_on,
    block_reservations_end = @block_reservations_end,
    info_1 = @info_1,
    info_2 = @info_2,
    info_3 = @info_3,
    info_4 = @info_4,
    info_5 = @info_5,
    status_id = @status_id,
    lang_id = @lang_id,
    national_id = @national_id,
    owner = @owner,
    newsletter = @newsletter,
    parent_member_id = @parent_member_id,
    info_6 = @info_6,
    info_7 = @info_7,
    info_8 = @info_8,
    info_9 = @info_9,
    info_10 = @info_10,
    info_11 = @info_11,
    info_12 = @info_12,
    info_13 = @info_13,
    info_14 = @info_14,
    info_15 = @info_15,
    info_16 = @info_16,
    info_17 = @info_17,
    info_18 = @info_18,
    info_19 = @info_19,
    info_20 = @info_20,

    info_21 = @info_21,
    info_22 = @info_22,
    info_23 = @info_23,
    info_24 = @info_24,
    info_25 = @info_25,
    info_26 = @info_26,
    info_27 = @info_27,
    info_28 = @info_28,
    info_29 = @info_29,
    info_30 = @info_30,
    created_by = @created_by,
    country_code = @country_code,
    last_modified = @datenow
WHERE (member_id = @member_id)";
            this._commandCollection[41].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@name", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "name", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@surname", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "surname", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@street", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "street", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@city", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "city", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@zip", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "zip", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@birthday", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "birthday", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // The parameter names @telephone and @email differ from their columns telephone_nbr
            // and email_address, so code that sets values must use these names.
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@telephone", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "telephone_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@mobile_nbr", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "mobile_nbr", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@email", global::System.Data.SqlDbType.NVarChar, 500, global::System.Data.ParameterDirection.Input, 0, 0, "email_address", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@note", global::System.Data.SqlDbType.NVarChar, 2147483647, global::System.Data.ParameterDirection.Input, 0, 0, "note", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@male", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "male", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@barcode", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "barcode", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_on", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "created_on", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@block_reservations_end", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "block_reservations_end", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_1", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_1", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_2", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_2", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_3", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_3", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_4", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_4", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_5", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_5", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@status_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "status_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@lang_id", global::System.Data.SqlDbType.NVarChar, 5, global::System.Data.ParameterDirection.Input, 0, 0, "lang_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@national_id", global::System.Data.SqlDbType.NVarChar, 20, global::System.Data.ParameterDirection.Input, 0, 0, "national_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@owner", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "owner", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@newsletter", global::System.Data.SqlDbType.Bit, 1, global::System.Data.ParameterDirection.Input, 0, 0, "newsletter", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@parent_member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "parent_member_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_6", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_6", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_7", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_7", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_8", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_8", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_9", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_9", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_10", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_10", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_11", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_11", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_12", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_12", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_13", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_13", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_14", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_14", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_15", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_15", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_16", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_16", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_17", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_17", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_18", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_18", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_19", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_19", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_20", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_20", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_21", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_21", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_22", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_22", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_23", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_23", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_24", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_24", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_25", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_25", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_26", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_26", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_27", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_27", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_28", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_28", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_29", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_29", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@info_30", global::System.Data.SqlDbType.NVarChar, 250, global::System.Data.ParameterDirection.Input, 0, 0, "info_30", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@created_by", global::System.Data.SqlDbType.NVarChar, 100, global::System.Data.ParameterDirection.Input, 0, 0, "created_by", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@country_code", global::System.Data.SqlDbType.NVarChar, 3, global::System.Data.ParameterDirection.Input, 0, 0, "country_code", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@datenow", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            // @member_id comes last in the collection but binds by name, so its position has no
            // effect. An id that matches no row makes the update affect 0 rows without an error.
            this._commandCollection[41].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[42] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[42].Connection = this.Connection;
            // Slot 42 sets sportmed_number without changing last_modified.
            this._commandCollection[42].CommandText = "UPDATE [Member].[STMEMBER] SET sportmed_number =@sportmed_number WHERE [member_" +
                "id] = @member_id";
            this._commandCollection[42].CommandType = global::System.Data.CommandType.Text;
            // sportmed_number is bound as Int, so only a numeric value can be passed here.
            this._commandCollection[42].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@sportmed_number", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "sportmed_number", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[42].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
            this._commandCollection[43] = new global::Microsoft.Data.SqlClient.SqlCommand();
            this._commandCollection[43].Connection = this.Connection;
            // Slot 43 records the webshop id as text, up to 50 characters, and stamps
            // last_modified. Like the other partial updates, it changes nothing else on the row.
            this._commandCollection[43].CommandText = @"UPDATE  Member.STMEMBER
SET webshop_id = @webshop_id, last_modified = @datenow
where member_id = @member_id";
            this._commandCollection[43].CommandType = global::System.Data.CommandType.Text;
            this._commandCollection[43].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@webshop_id", global::System.Data.SqlDbType.NVarChar, 50, global::System.Data.ParameterDirection.Input, 0, 0, "webshop_id", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[43].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@datenow", global::System.Data.SqlDbType.DateTime, 8, global::System.Data.ParameterDirection.Input, 0, 0, "last_modified", global::System.Data.DataRowVersion.Current, false, null, "", "", ""));
            this._commandCollection[43].Parameters.Add(new global::Microsoft.Data.SqlClient.SqlParameter("@member_id", global::System.Data.SqlDbType.Int, 4, global::System.Data.ParameterDirection.Input, 0, 0, "member_id", global::System.Data.DataRowVersion.Original, false, null, "", "", ""));
        }
    }
}
