namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERCREDITTableAdapter {

        // Credit added in the period with one pay method (owner 0 is every club); null when there is none.
        public virtual object SumAmountByPayId(global::System.DateTime d1, global::System.DateTime d2, int pay_id, int owner_id) {
            object returnValue = this.RunQuery(this.NewQueryCommand("SELECT SUM(amount) FROM Member.STMEMBERCREDIT WHERE (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (pay_id = @pay_id) AND (owner_id = @owner_id OR @owner_id = 0)", "@d1", d1, "@d2", d2, "@pay_id", pay_id, "@owner_id", owner_id), true);
            return (returnValue == null || returnValue is global::System.DBNull) ? null : returnValue;
        }

        // Credit added in the period without a pay method (owner 0 is every club); null when there is none.
        public virtual object SumAmountNoPayId(global::System.DateTime d1, global::System.DateTime d2, int owner_id) {
            object returnValue = this.RunQuery(this.NewQueryCommand("SELECT SUM(amount) FROM Member.STMEMBERCREDIT WHERE (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (pay_id IS NULL) AND (owner_id = @owner_id OR @owner_id = 0)", "@d1", d1, "@d2", d2, "@owner_id", owner_id), true);
            return (returnValue == null || returnValue is global::System.DBNull) ? null : returnValue;
        }
    }
}
