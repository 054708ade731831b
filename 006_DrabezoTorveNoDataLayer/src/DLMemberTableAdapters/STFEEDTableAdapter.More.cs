namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STFEEDTableAdapter {

        // A message or comment with the moment it was posted.
        public virtual int Insert(int? parent_feed_id, int? emp_id, int? member_id, int owner_id, int feed_type, string feed_message, string feed_link, global::System.DateTime created_on, string created_by) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Member.STFEED ([parent_feed_id], [emp_id], [member_id], [owner_id], [feed_type], [feed_message], [feed_link], [created_on], [created_by]) VALUES (@parent_feed_id, @emp_id, @member_id, @owner_id, @feed_type, @feed_message, @feed_link, @created_on, @created_by)", "@parent_feed_id", parent_feed_id, "@emp_id", emp_id, "@member_id", member_id, "@owner_id", owner_id, "@feed_type", feed_type, "@feed_message", feed_message, "@feed_link", feed_link, "@created_on", created_on, "@created_by", created_by));
        }
    }
}
