namespace Drabezo.TorveNo.DataLayer.DLSalesTableAdapters {

    public partial class STSALESTEPTableAdapter {

        // The steps planned in the range for one employee (0: everyone), cancelled ones left out; owner 0 takes
        // the leads of every active profile.
        public virtual int FillByDates(DLSales.STSALESTEPDataTable dataTable, global::System.DateTime @from, global::System.DateTime to, int planned_for_emp_id, int owner_id) {
            return this.FillWith(dataTable, this.NewQueryCommand("SELECT * FROM Sales.STSALESTEP WHERE (planned_date BETWEEN @from AND @to) AND (@planned_for_emp_id = 0 OR planned_for_emp_id = @planned_for_emp_id) AND (cancelled = 0) AND sale_id IN (SELECT sale_id FROM Sales.STSALE WHERE owner_id = @owner_id OR (@owner_id = 0 AND owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))", "@from", @from, "@to", to, "@planned_for_emp_id", planned_for_emp_id, "@owner_id", owner_id));
        }
    }
}
