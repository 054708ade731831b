namespace Drabezo.TorveNo.DataLayer.DLSalesTableAdapters {

    public partial class STSALESTEPTableAdapter {

        // The steps planned in the period, for one employee (0: all) and one club (0: all).
        public virtual int FillByDates(DLSales.STSALESTEPDataTable dataTable, global::System.DateTime @from, global::System.DateTime to, int emp_id, int owner_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT s.* FROM Sales.STSALESTEP s WHERE (s.[planned_date] >= @from) AND (s.[planned_date] < DATEADD(day, 1, CONVERT(date, @to))) AND (@emp_id = 0 OR s.[planned_for_emp_id] = @emp_id) AND (@owner_id = 0 OR s.[sale_id] IN (SELECT [sale_id] FROM Sales.STSALE WHERE [owner_id] = @owner_id))", "@from", @from, "@to", to, "@emp_id", emp_id, "@owner_id", owner_id));
        }

        // A new step of a sale, with who planned it and when.
        public virtual int Insert(int sale_id, int step_id, int? result_id, int? planned_for_emp_id, global::System.DateTime? planned_date, global::System.DateTime? finished_date, int? finished_by_emp_id, string created_by, global::System.DateTime created_on, global::System.DateTime? planned_date_end, bool cancelled, int color, string note) {
            return this.RunNonQuery(this.NewQueryCommand("INSERT INTO Sales.STSALESTEP ([sale_id], [step_id], [result_id], [planned_for_emp_id], [planned_date], [finished_date], [finished_by_emp_id], [created_by], [created_on], [planned_date_end], [cancelled], [color], [note]) VALUES (@sale_id, @step_id, @result_id, @planned_for_emp_id, @planned_date, @finished_date, @finished_by_emp_id, @created_by, @created_on, @planned_date_end, @cancelled, @color, @note)", "@sale_id", sale_id, "@step_id", step_id, "@result_id", result_id, "@planned_for_emp_id", planned_for_emp_id, "@planned_date", planned_date, "@finished_date", finished_date, "@finished_by_emp_id", finished_by_emp_id, "@created_by", created_by, "@created_on", created_on, "@planned_date_end", planned_date_end, "@cancelled", cancelled, "@color", color, "@note", note));
        }
    }
}
