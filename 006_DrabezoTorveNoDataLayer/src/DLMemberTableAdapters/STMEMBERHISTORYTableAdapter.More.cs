namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERHISTORYTableAdapter {

        /// <summary>The change history of one member, newest first.</summary>
        public virtual DLMember.STMEMBERHISTORYDataTable GetData(int member_id) {
            DLMember.STMEMBERHISTORYDataTable dataTable = new DLMember.STMEMBERHISTORYDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STMEMBERHISTORY WHERE ([member_id] = @member_id) ORDER BY [logged_on] DESC", "@member_id", member_id));
            return dataTable;
        }
    }
}
