namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERSETTableAdapter {

        // Deletes every booking of one calendar item.
        public virtual int DeleteByCalId(int cal_id) {
            return this.RunNonQuery(this.NewQueryCommand("DELETE FROM Member.STMEMBERSET WHERE ([cal_id] = @cal_id)", "@cal_id", cal_id));
        }
    }
}
