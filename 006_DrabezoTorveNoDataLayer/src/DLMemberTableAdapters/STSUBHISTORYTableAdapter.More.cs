namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STSUBHISTORYTableAdapter {

        /// <summary>The change history of one subscription, newest first.</summary>
        public virtual DLMember.STSUBHISTORYDataTable GetData(int sub_id) {
            DLMember.STSUBHISTORYDataTable dataTable = new DLMember.STSUBHISTORYDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STSUBHISTORY WHERE ([sub_id] = @sub_id) ORDER BY [logged_on] DESC", "@sub_id", sub_id));
            return dataTable;
        }
    }
}
