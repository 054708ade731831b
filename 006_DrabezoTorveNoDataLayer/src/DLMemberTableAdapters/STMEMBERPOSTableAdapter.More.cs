namespace Drabezo.TorveNo.DataLayer.DLMemberTableAdapters {

    public partial class STMEMBERPOSTableAdapter {

        // One row per VAT rate sold as revenue in the period (owner 0 is every club).
        public virtual int SelectVATs(DLMember.STMEMBERPOSDataTable dataTable, global::System.DateTime d1, global::System.DateTime d2, int owner_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT MIN(pos_sequence_id) AS pos_sequence_id, vat FROM Member.STMEMBERPOS WHERE (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (owner_id = @owner_id OR @owner_id = 0) AND revenue = 1 AND vat IS NOT NULL GROUP BY vat ORDER BY vat", "@d1", d1, "@d2", d2, "@owner_id", owner_id));
        }

        // Coupons bought in the period (owner 0 is every club); null when there are none.
        public virtual object SumAmountBuyCoupon(global::System.DateTime d1, global::System.DateTime d2, int owner_id) {
            object returnValue = this.RunQuery(this.NewQueryCommand("SELECT SUM(amount) FROM Member.STMEMBERPOS WHERE (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (coupon_buy_id IS NOT NULL) AND (owner_id = @owner_id OR @owner_id = 0)", "@d1", d1, "@d2", d2, "@owner_id", owner_id), true);
            return (returnValue == null || returnValue is global::System.DBNull) ? null : returnValue;
        }

        // Coupons bought in the period with one pay method (owner 0 is every club); null when there are none.
        public virtual object SumAmountBuyCouponPayId(global::System.DateTime d1, global::System.DateTime d2, int pay_id, int owner_id) {
            object returnValue = this.RunQuery(this.NewQueryCommand("SELECT SUM(amount) FROM Member.STMEMBERPOS WHERE (CONVERT(date, created_on) BETWEEN @d1 AND @d2) AND (coupon_buy_id IS NOT NULL) AND (pay_id = @pay_id) AND (owner_id = @owner_id OR @owner_id = 0)", "@d1", d1, "@d2", d2, "@pay_id", pay_id, "@owner_id", owner_id), true);
            return (returnValue == null || returnValue is global::System.DBNull) ? null : returnValue;
        }
    }
}
