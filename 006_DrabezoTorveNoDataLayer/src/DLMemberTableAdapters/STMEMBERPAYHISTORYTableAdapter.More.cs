namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERPAYHISTORYTableAdapter {

        /// <summary>Fills the change history of one member subscription, newest first.</summary>
        public virtual int Fill(DLMember.STMEMBERPAYHISTORYDataTable dataTable, int pay_sequence_no) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERPAYHISTORY WHERE ([pay_sequence_no] = @pay_sequence_no) ORDER BY [logged_on] DESC", "@pay_sequence_no", pay_sequence_no));
        }

        /// <summary>The change history of one member subscription, newest first.</summary>
        public virtual DLMember.STMEMBERPAYHISTORYDataTable GetData(int pay_sequence_no) {
            DLMember.STMEMBERPAYHISTORYDataTable dataTable = new DLMember.STMEMBERPAYHISTORYDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERPAYHISTORY WHERE ([pay_sequence_no] = @pay_sequence_no) ORDER BY [logged_on] DESC", "@pay_sequence_no", pay_sequence_no));
            return dataTable;
        }
    }
}
