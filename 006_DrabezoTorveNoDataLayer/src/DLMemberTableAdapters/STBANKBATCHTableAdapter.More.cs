namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STBANKBATCHTableAdapter {

        /// <summary>The one batch with this id (an empty table when there is none).</summary>
        public virtual DLMember.STBANKBATCHDataTable GetDataById(int batch_id) {
            DLMember.STBANKBATCHDataTable dataTable = new DLMember.STBANKBATCHDataTable();
            this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Member.STBANKBATCH WHERE ([batch_id] = @batch_id)", "@batch_id", batch_id));
            return dataTable;
        }
    }
}
