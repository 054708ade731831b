/*
 * Runs data access for point-of-sale table items in Pos.STPOSTABLEITEM, with one fixed
 * parameterized statement per method, all executed through Dapper. Fill methods clear the caller's
 * typed table, load the reader into it and return its row count. Delete and update methods return
 * the number of affected rows. GetFloorChangeKey builds a string from row counts and checksums of
 * items, tables and rooms, so two keys taken at different times can be compared instead of
 * reloading the floor. Printing is driven by FillNotPrinted, the three SetPrinted variants and
 * ticket numbers drawn from a database sequence.
 */
namespace Drabezo.TorveNo.DataLayer {
    using System;
    using System.Data;
    using Dapper;
    using Microsoft.Data.SqlClient;
    
    
    /// <summary>
    ///Represents the DataAccessLayer class workwith database.
    ///</summary>
    public static class DLPosTableItems {
        
        /// <summary>
        /// Selects every item on any table of the given room and adds full_name, computed by
        /// dbo.GETNAME from member_id. Sorting by table, then member, then creation time keeps each
        /// member's items on a table together.
        /// </summary>
        private const string FillByRoomSql = @"SELECT sequence_no, table_id, item_id, item_name, amount, member_id, quantity, created_on, created_by, vat, revenue_id, set_id, cal_id, popup, printer, dbo.GETNAME(member_id) AS full_name, printed, print_wait, ticket_no, extra_info, reduction_perc, cost2, vat2, cost3, vat3, cost1, coupon_id, coupon_invoice_id, pay_sequence_no, pos_source, owner_id, emp_id, valid_date, action_id, bill_id FROM Pos.STPOSTABLEITEM WHERE table_id IN (SELECT table_id FROM Pos.STPOSTABLE WHERE room_id = @room_id) ORDER BY table_id, member_id, created_on";

        /// <summary>
        /// The key has four parts joined by '|': the item row count, then CHECKSUM_AGG over item
        /// columns, table columns and room columns, for example "12|-4512|883|17". CHECKSUM_AGG of
        /// an empty table is NULL, which CONCAT treats as empty text, giving a key like
        /// "0||883|17".
        /// </summary>
        private const string FloorChangeKeySql = @"SELECT CONCAT((SELECT COUNT_BIG(*) FROM Pos.STPOSTABLEITEM), '|', (SELECT CHECKSUM_AGG(CHECKSUM(sequence_no, table_id, member_id, emp_id, item_id, quantity, amount, reduction_perc)) FROM Pos.STPOSTABLEITEM), '|', (SELECT CHECKSUM_AGG(CHECKSUM(table_id, room_id, table_name, active, pos_x, pos_y, width, length, layout_type, color, rotation, seats)) FROM Pos.STPOSTABLE), '|', (SELECT CHECKSUM_AGG(CHECKSUM(room_id, room_name, width, length, owner_id)) FROM Pos.STPOSROOM))";
        
        private const string DeleteEmpSql = @"DELETE FROM [Pos].[STPOSTABLEITEM] WHERE emp_id = @emp_id";

        private const string DeleteEmpByTableSql = @"DELETE FROM [Pos].[STPOSTABLEITEM] WHERE emp_id = @emp_id and table_id = @table_id";

        /// <summary>
        /// Rows with emp_id NULL are the only ones hit by the member and table deletes. Employee
        /// rows on the same table therefore survive DeleteMemberId, DeleteMemberIdByTable and
        /// DeleteTable.
        /// </summary>
        private const string DeleteMemberIdSql = @"DELETE FROM [Pos].[STPOSTABLEITEM] WHERE member_id = @member_id and emp_id is null";

        private const string DeleteMemberIdByTableSql = @"DELETE FROM [Pos].[STPOSTABLEITEM] WHERE member_id = @member_id and emp_id is null and table_id = @table_id";

        private const string DeleteTableSql = @"DELETE FROM [Pos].[STPOSTABLEITEM] WHERE table_id = @table_id and emp_id is null";

        private const string DeleteBySubscriptionSql = @"DELETE FROM [Pos].[STPOSTABLEITEM] WHERE pay_sequence_no = @pay_sequence_no";

        private const string CapAmountBySubscriptionSql = @"UPDATE [Pos].[STPOSTABLEITEM] SET amount = @amount, quantity = 1 WHERE pay_sequence_no = @pay_sequence_no AND amount > @amount";

        /// <summary>
        /// Each call consumes the next value of the sequence TicketNoSequence, even if the number
        /// is never stored.
        /// </summary>
        private const string SelectNextTicketNoSql = @"select next value for TicketNoSequence";

        private const string SetPrintedByTicketNoSql = @"UPDATE [Pos].[STPOSTABLEITEM] SET printed = 1 where table_id = @table_id and ticket_no = @ticket_no ";

        private const string UpdateQuantitySql = @"UPDATE [Pos].[STPOSTABLEITEM] SET quantity = @quantity, amount = @amount where sequence_no = @sequence_no ";

        private const string UpdateReductionSql = @"UPDATE [Pos].[STPOSTABLEITEM] SET reduction_perc = @reduction_perc where sequence_no = @sequence_no ";

        private const string SetPrintedSql = @"UPDATE [Pos].[STPOSTABLEITEM] SET printed = 1 where sequence_no = @sequence_no ";

        /// <summary>
        /// Unlike SetPrinted, the row is marked only when print_wait is 0, so an item on hold keeps
        /// printed = 0.
        /// </summary>
        private const string SetTicketPrintedSql = @"UPDATE [Pos].[STPOSTABLEITEM] SET printed= 1 where print_wait = 0 and sequence_no = @sequence_no";

        /// <summary>
        /// These are the pending print jobs: unprinted items that name a printer, oldest first.
        /// LEN(printer) &gt; 0 excludes both NULL and empty printer values.
        /// </summary>
        private const string FillNotPrintedSql = @"SELECT action_id, amount, bill_id, cal_id, cost1, cost2, cost3, coupon_id, coupon_invoice_id, created_by, created_on, emp_id, extra_info, item_id, item_name, member_id, owner_id, pay_sequence_no, popup, pos_source, print_wait, printed, printer, quantity, reduction_perc, revenue_id, sequence_no, set_id, table_id, ticket_no, valid_date, vat, vat2, vat3 FROM Pos.STPOSTABLEITEM WHERE (printed = 0) AND (LEN(printer) > 0) ORDER BY created_on";

        private const string FillByTicketNoSql = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();
SELECT action_id, amount, bill_id, cal_id, cost1, cost2, cost3, coupon_id, coupon_invoice_id, created_by, created_on, emp_id, extra_info, item_id, item_name, member_id, owner_id, pay_sequence_no, popup, pos_source, print_wait, printed, printer, quantity, reduction_perc, revenue_id, sequence_no, set_id, table_id, ticket_no, valid_date, vat, vat2, vat3 FROM Pos.STPOSTABLEITEM WHERE (ticket_no = @ticket_no) AND (member_id = @member_id) AND (created_on > dbo.Trunc(@clubnow)) ORDER BY printed DESC, print_wait, created_on";

        public static string GetFloorChangeKey(SqlConnection aConnection) {
            // The scalar is the single CONCAT result. COUNT_BIG always gives a number, so the
            // string is never NULL.
            return aConnection.ExecuteScalar<string>(FloorChangeKeySql, null, null, null, CommandType.Text);
        }

        public static int FillByRoom(SqlConnection aConnection, DLPos.STPOSTABLEITEMDataTable aTable, int room_id) {
            // Clearing the table first makes the returned count reflect this room alone.
            aTable.Clear();
            using (var data = aConnection.ExecuteReader(FillByRoomSql, new AdapterParameters().Add("@room_id", SqlDbType.Int, 4, room_id), null, null, CommandType.Text)) {
                aTable.Load(data);
                return aTable.Rows.Count;
            }
        }

        public static int DeleteEmp(SqlConnection aConnection, System.Nullable<int> emp_id) {
            return aConnection.Execute(DeleteEmpSql, new AdapterParameters().Add("@emp_id", SqlDbType.Int, 4, emp_id), null, null, CommandType.Text);
        }

        /// <summary>
        /// Removes the items of one employee on one table only and returns how many were deleted.
        /// </summary>
        public static int DeleteEmpByTable(SqlConnection aConnection, int emp_id, int table_id) {
            return aConnection.Execute(DeleteEmpByTableSql, new AdapterParameters().Add("@emp_id", SqlDbType.Int, 4, emp_id).Add("@table_id", SqlDbType.Int, 4, table_id), null, null, CommandType.Text);
        }

        public static int DeleteMemberId(SqlConnection aConnection, int member_id) {
            return aConnection.Execute(DeleteMemberIdSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id), null, null, CommandType.Text);
        }

        public static int DeleteMemberIdByTable(SqlConnection aConnection, int member_id, int table_id) {
            return aConnection.Execute(DeleteMemberIdByTableSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id).Add("@table_id", SqlDbType.Int, 4, table_id), null, null, CommandType.Text);
        }

        public static int DeleteTable(SqlConnection aConnection, int table_id) {
            return aConnection.Execute(DeleteTableSql, new AdapterParameters().Add("@table_id", SqlDbType.Int, 4, table_id), null, null, CommandType.Text);
        }

        /// <summary>
        /// Removes every item that carries this pay_sequence_no, whatever its table, member or
        /// employee.
        /// </summary>
        public static int DeleteBySubscription(SqlConnection aConnection, int pay_sequence_no) {
            return aConnection.Execute(DeleteBySubscriptionSql, new AdapterParameters().Add("@pay_sequence_no", SqlDbType.Int, 4, pay_sequence_no), null, null, CommandType.Text);
        }

        public static int CapAmountBySubscription(SqlConnection aConnection, int pay_sequence_no, decimal amount) {
            // The cap is sent as Money. The return value counts only the items that were above the
            // cap.
            return aConnection.Execute(CapAmountBySubscriptionSql, new AdapterParameters().Add("@pay_sequence_no", SqlDbType.Int, 4, pay_sequence_no).Add("@amount", SqlDbType.Money, 8, amount), null, null, CommandType.Text);
        }

        public static object SelectNextTicketNo(SqlConnection aConnection) {
            // A null or DBNull result becomes null; otherwise the boxed sequence value is returned
            // unchanged.
            var result = aConnection.ExecuteScalar(SelectNextTicketNoSql, null, null, null, CommandType.Text);
            if ((result != null) 
                        && (result.GetType() != typeof(DBNull))) {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Marks all items of the ticket on that table as printed, regardless of print_wait.
        /// </summary>
        public static int SetPrintedByTicketNo(SqlConnection aConnection, int table_id, int ticket_no) {
            return aConnection.Execute(SetPrintedByTicketNoSql, new AdapterParameters().Add("@table_id", SqlDbType.Int, 4, table_id).Add("@ticket_no", SqlDbType.Int, 4, ticket_no), null, null, CommandType.Text);
        }

        /// <summary>
        /// Quantity and amount are written together from the caller's values, and nothing is
        /// recalculated here.
        /// </summary>
        public static int UpdateQuantity(SqlConnection aConnection, int quantity, decimal amount, int sequence_no) {
            return aConnection.Execute(UpdateQuantitySql, new AdapterParameters().Add("@quantity", SqlDbType.Int, 4, quantity).Add("@amount", SqlDbType.Money, 8, amount).Add("@sequence_no", SqlDbType.Int, 4, sequence_no), null, null, CommandType.Text);
        }

        public static int UpdateReduction(SqlConnection aConnection, System.Nullable<decimal> reduction_perc, int sequence_no) {
            return aConnection.Execute(UpdateReductionSql, new AdapterParameters().Add("@reduction_perc", SqlDbType.Decimal, 9, reduction_perc, 10, 2).Add("@sequence_no", SqlDbType.Int, 4, sequence_no), null, null, CommandType.Text);
        }

        public static int SetPrinted(SqlConnection aConnection, int sequence_no) {
            return aConnection.Execute(SetPrintedSql, new AdapterParameters().Add("@sequence_no", SqlDbType.Int, 4, sequence_no), null, null, CommandType.Text);
        }

        public static int SetTicketPrinted(SqlConnection aConnection, int sequence_no) {
            return aConnection.Execute(SetTicketPrintedSql, new AdapterParameters().Add("@sequence_no", SqlDbType.Int, 4, sequence_no), null, null, CommandType.Text);
        }

        /// <summary>
        /// Takes no parameters and reloads the whole pending print list on each call.
        /// </summary>
        public static int FillNotPrinted(SqlConnection aConnection, DLPos.STPOSTABLEITEMDataTable aTable) {
            aTable.Clear();
            using (var data = aConnection.ExecuteReader(FillNotPrintedSql, null, null, null, CommandType.Text)) {
                aTable.Load(data);
                return aTable.Rows.Count;
            }
        }

        /// <summary>
        /// The ticket and member filters plus the time bound come from FillByTicketNoSql. Clearing
        /// first keeps only this ticket's rows in the table.
        /// </summary>
        public static int FillByTicketNo(SqlConnection aConnection, DLPos.STPOSTABLEITEMDataTable aTable, int ticket_no, int member_id) {
            aTable.Clear();
            using (var data = aConnection.ExecuteReader(FillByTicketNoSql, new AdapterParameters().Add("@ticket_no", SqlDbType.Int, 4, ticket_no).Add("@member_id", SqlDbType.Int, 4, member_id), null, null, CommandType.Text)) {
                aTable.Load(data);
                return aTable.Rows.Count;
            }
        }
    }
}
