namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERPAYTableAdapter {

        /// <summary>
        /// Books an amount on a subscription payment: what is still due (remainder) goes down by
        /// the amount, so a negative amount (an undone sale) puts it back as due.
        /// </summary>
        public virtual int InsertMoney(decimal amount, int pay_sequence) {
            return this.RunNonQuery(this.NewQueryCommand("UPDATE Member.STMEMBERPAY SET [remainder] = ISNULL([remainder], 0) - @amount WHERE ([pay_sequence] = @pay_sequence)", "@amount", amount, "@pay_sequence", pay_sequence));
        }
    }
}
