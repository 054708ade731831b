namespace Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters {
    
    public partial class STOUTBOXTableAdapter {
        
        /// <summary>
        /// Claims up to 100 due, unfailed rows whose address matches either filter (an empty filter matches all) by
        /// stamping them with now; FillBySending reads the same rows back. A claim older than 15 minutes is free again.
        /// </summary>
        public virtual int UpdateTop100Sending(global::System.DateTime now, string address_filter, string address_filter2) {
            return this.RunNonQuery(this.NewQueryCommand("UPDATE Planner.STOUTBOX SET sending = @now WHERE message_id IN (SELECT TOP (100) message_id FROM Planner.STOUTBOX WHERE (failed = 0) AND (recipient_address LIKE '%' + @address_filter + '%' OR recipient_address LIKE '%' + @address_filter2 + '%') AND (send_on IS NULL OR send_on < @now) AND (sending IS NULL OR sending < DATEADD(MINUTE, - 15, @now)) ORDER BY priority DESC, message_id)", "@now", now, "@address_filter", address_filter, "@address_filter2", address_filter2));
        }
    }
}
