namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STSUBOPTIONTableAdapter {

        /// <summary>The options of a subscription plan; owner 0 takes the options of every club.</summary>
        public virtual DLMember.STSUBOPTIONDataTable GetData(int sub_id, int owner_id) {
            DLMember.STSUBOPTIONDataTable dataTable = new DLMember.STSUBOPTIONDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STSUBOPTION WHERE ([sub_id] = @sub_id) AND (@owner_id = 0 OR [owner_id] = @owner_id) ORDER BY [sequence_no]", "@sub_id", sub_id, "@owner_id", owner_id));
            return dataTable;
        }
    }
}
