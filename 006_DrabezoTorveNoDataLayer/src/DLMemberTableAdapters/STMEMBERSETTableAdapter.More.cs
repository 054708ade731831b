namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERSETTableAdapter {

        // Cancelling while keeping a refund date and amount that may still be empty.
        public virtual int CancelReservation(bool cancelled, global::System.DateTime? cancelled_on, decimal? amount_charged, global::System.DateTime? refunded, decimal? amount_refunded, int? cancel_reason_id, string empty, int id) {
            return this.RunNonQuery(this.NewQueryCommand("UPDATE Member.STMEMBERSET SET [cancelled] = @cancelled, [cancelled_on] = @cancelled_on, [amount_charged] = @amount_charged, [refunded] = @refunded, [amount_refunded] = @amount_refunded, [cancel_reason_id] = @cancel_reason_id WHERE ([set_sequence_no] = @id)", "@cancelled", cancelled, "@cancelled_on", cancelled_on, "@amount_charged", amount_charged, "@refunded", refunded, "@amount_refunded", amount_refunded, "@cancel_reason_id", cancel_reason_id, "@id", id));
        }

        // A reservation booked from a calendar item's own list, without visits moved, price or note.
        public virtual int InsertReservation(global::System.DateTime p0, int member_id, string full_name, int quantity, int cal_id, int log_type, bool present, decimal amount, string p8, string p9, int? move_visits_used, int? pay_sequence, int? web_order_id, string created_by, string message, string popup_answer = null, int? popup_id = null) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Member.STMEMBERSET ([member_id], [quantity], [cal_id], [log_type], [present], [amount], [pay_sequence], [web_order_id], [created_by], [popup_answer], [popup_id], [cal_group_id]) SELECT @member_id, @quantity, @cal_id, @log_type, @present, @amount, @pay_sequence, @web_order_id, @created_by, @popup_answer, @popup_id, [cal_group_id] FROM Planner.STCALENDAR WHERE [cal_id] = @cal_id", "@member_id", member_id, "@quantity", quantity, "@cal_id", cal_id, "@log_type", log_type, "@present", present, "@amount", amount, "@pay_sequence", pay_sequence, "@web_order_id", web_order_id, "@created_by", created_by, "@popup_answer", popup_answer, "@popup_id", popup_id));
        }

        // A reservation as the member's booking writes it: visits used, price and booking group may be empty;
        // the booking keeps its class's description and group.
        public virtual int InsertReservation(global::System.DateTime p0, int member_id, string full_name, int quantity, int cal_id, int log_type, bool present, decimal? amount, string stopWaitingList, string opened_on, int? visits_used, int? pay_sequence, int? order_id, string created_by, string message, string popup_description, int? popup_id, decimal? amountCalculated, string note, int? setPriceId, global::System.Guid? bookingGroupId = null) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Member.STMEMBERSET ([booked_on], [member_id], [name], [quantity], [cal_id], [log_type], [present], [amount], [visits_used], [pay_sequence], [web_order_id], [created_by], [popup_answer], [popup_id], [note], [set_price_id], [booking_group_id], [cal_description], [cal_group_id]) SELECT @booked_on, @member_id, @name, @quantity, @cal_id, @log_type, @present, @amount, @visits_used, @pay_sequence, @web_order_id, @created_by, @popup_answer, @popup_id, @note, @set_price_id, @booking_group_id, [cal_description], [cal_group_id] FROM Planner.STCALENDAR WHERE [cal_id] = @cal_id", "@booked_on", p0, "@member_id", member_id, "@name", full_name, "@quantity", quantity, "@cal_id", cal_id, "@log_type", log_type, "@present", present, "@amount", amount, "@visits_used", visits_used, "@pay_sequence", pay_sequence, "@web_order_id", order_id, "@created_by", created_by, "@popup_answer", popup_description, "@popup_id", popup_id, "@note", note, "@set_price_id", setPriceId, "@booking_group_id", bookingGroupId));
        }
    }
}
