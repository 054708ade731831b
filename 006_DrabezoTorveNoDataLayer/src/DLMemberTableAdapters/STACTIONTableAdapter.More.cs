namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STACTIONTableAdapter {

        /// <summary>The one action with this id (an empty table when there is none).</summary>
        public virtual DLMember.STACTIONDataTable GetDataById(int action_id) {
            DLMember.STACTIONDataTable dataTable = new DLMember.STACTIONDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STACTION WHERE ([action_id] = @action_id)", "@action_id", action_id));
            return dataTable;
        }
    }
}
