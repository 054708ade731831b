namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STFEEDLIKETableAdapter {

        // A like of one feed by an employee or a member.
        public virtual int Insert(int feed_id, int? emp_id, int? member_id, global::System.DateTime created_on, string created_by) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Member.STFEEDLIKE ([feed_id], [emp_id], [member_id], [created_on], [created_by]) VALUES (@feed_id, @emp_id, @member_id, @created_on, @created_by)", "@feed_id", feed_id, "@emp_id", emp_id, "@member_id", member_id, "@created_on", created_on, "@created_by", created_by));
        }
    }
}
