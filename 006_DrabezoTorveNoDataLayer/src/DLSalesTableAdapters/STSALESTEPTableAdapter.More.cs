namespace Drabezo.TorveNo.DataLayer.DLSalesTableAdapters {

    public partial class STSALESTEPTableAdapter {

        // A new step of a sale, with who planned it and when.
        public virtual int Insert(int sale_id, int step_id, int? result_id, int? planned_for_emp_id, global::System.DateTime? planned_date, global::System.DateTime? finished_date, int? finished_by_emp_id, string created_by, global::System.DateTime created_on, global::System.DateTime? planned_date_end, bool cancelled, int color, string note) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Sales.STSALESTEP ([sale_id], [step_id], [result_id], [planned_for_emp_id], [planned_date], [finished_date], [finished_by_emp_id], [created_by], [created_on], [planned_date_end], [cancelled], [color], [note]) VALUES (@sale_id, @step_id, @result_id, @planned_for_emp_id, @planned_date, @finished_date, @finished_by_emp_id, @created_by, @created_on, @planned_date_end, @cancelled, @color, @note)", "@sale_id", sale_id, "@step_id", step_id, "@result_id", result_id, "@planned_for_emp_id", planned_for_emp_id, "@planned_date", planned_date, "@finished_date", finished_date, "@finished_by_emp_id", finished_by_emp_id, "@created_by", created_by, "@created_on", created_on, "@planned_date_end", planned_date_end, "@cancelled", cancelled, "@color", color, "@note", note));
        }
    }
}
