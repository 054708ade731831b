namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERPAYTableAdapter {

        // The member's subscriptions that run on the given day (begun, not ended, not deleted).
        public virtual int FillByCurrentSub(DLMember.STMEMBERPAYDataTable dataTable, global::System.DateTime day, int member_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERPAY WHERE ([member_id] = @member_id) AND ([deleted] IS NULL) AND ([sub_begin] < DATEADD(day, 1, CONVERT(date, @day))) AND ([sub_end] IS NULL OR [sub_end] >= CONVERT(date, @day))", "@member_id", member_id, "@day", day));
        }
    }
}
