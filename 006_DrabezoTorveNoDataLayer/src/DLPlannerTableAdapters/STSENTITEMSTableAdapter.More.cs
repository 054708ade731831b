namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {

    public partial class STSENTITEMSTableAdapter {

        // A sent item that came from no outbox mail (a notification): the outbox id is empty.
        public virtual int Insert(string recipient_address, string body, string subject, global::System.DateTime sent_on, int? outbox_email, string empty2, int member_id, int owner_id, string p8, int? emp_id, int? sale_id, string p11, string p12, int? template_email_id, string p14, string p15, int? order_id, string sender, int? cal_id, int? reservation_id) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Planner.STSENTITEMS ([recipient_address], [message], [subject], [sent_on], [original_message_id], [member_id], [owner_id], [emp_id], [sale_id], [email_id], [order_id], [sender], [cal_id], [set_sequence_no]) VALUES (@recipient_address, @message, @subject, @sent_on, @original_message_id, @member_id, @owner_id, @emp_id, @sale_id, @email_id, @order_id, @sender, @cal_id, @reservation_id)", "@reservation_id", reservation_id, "@recipient_address", recipient_address, "@message", body, "@subject", subject, "@sent_on", sent_on, "@original_message_id", outbox_email, "@member_id", member_id, "@owner_id", owner_id, "@emp_id", emp_id, "@sale_id", sale_id, "@email_id", template_email_id, "@order_id", order_id, "@sender", sender, "@cal_id", cal_id));
        }
    }
}
