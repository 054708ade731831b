namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERPAYHISTORYTableAdapter {

        /// <summary>The change history of one member subscription, newest first.</summary>
        public virtual DLMember.STMEMBERPAYHISTORYDataTable GetData(int pay_sequence_no) {
            DLMember.STMEMBERPAYHISTORYDataTable dataTable = new DLMember.STMEMBERPAYHISTORYDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERPAYHISTORY WHERE ([pay_sequence_no] = @pay_sequence_no) ORDER BY [logged_on] DESC", "@pay_sequence_no", pay_sequence_no));
            return dataTable;
        }
    }
}
